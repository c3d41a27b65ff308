/*
 * Holds one uploaded trace point and turns it into the text that is saved for it: the point's
 * Time, a comma, the position string, and a closing '|' separator.
 */
using System;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    /// <summary>
    /// 上传轨迹点格式
    /// {TraceTime},{Time,位置}
    /// </summary>
    public class TracePoint
    {
        private DateTime traceTime;
        /// <summary>
        /// 轨迹点TraceTime
        /// </summary>
        public DateTime TraceTime
        {
            get { return traceTime; }
            set { traceTime = value; }
        }
        private DateTime time;
        /// <summary>
        /// 轨迹点的时间
        /// </summary>
        public DateTime Time
        {
            get { return time; }
            set { time = value; }
        }
        private string position;
        /// <summary>
        /// 轨迹点的位置
        /// “x坐标,y坐标” 单位 度
        /// </summary>
        public string Position
        {
            get { return position; }
            set { position = value; }
        }
        /// <summary>
        /// 将当前轨迹点转成字符串
        /// 用于保存到数据库
        /// “{Time,position}|”
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Only Time is written, and TraceTime is left out. In this custom format ':' is the
            // current culture's time separator, and HH gives a 24-hour clock.
            string s = Time.ToString("yyyy-MM-dd HH:mm:ss");
            // Each point ends with '|', so joining several strings gives a list that can be split
            // on '|'. A null position adds nothing, because string concatenation treats null as
            // empty.
            s = s + "," + position + "|";
            return s;
        }
    }
}
