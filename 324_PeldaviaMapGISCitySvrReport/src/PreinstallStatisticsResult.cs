using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Report
{
    /// <summary>
    /// 预装结果返回实体
    /// </summary>
    [DataContract]
    public class PreinstallStatisticsResult
    {
        public PreinstallStatisticsResult()
        {
            // Starts as a failure with empty lists, so a result returned early still serializes
            // with an IsSuccess flag and non-null collections.
            this.IsSuccess=false;
            this.Msg="";
            this.PipeNetResult = new List<SingleResult>();
            this.ThemeMapResults = new List<ThemeMapResult>();
        }

        /// <summary>
        /// 是否成功
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsSuccess;

        /// <summary>
        /// 返回消息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg;

        /// <summary>
        /// 管网信息统计
        /// </summary>
        [DataMember(Order = 3)]
        public List<SingleResult> PipeNetResult;

        /// <summary>
        /// 专题图统计信息
        /// </summary>
        [DataMember(Order = 4)]
        public List<ThemeMapResult> ThemeMapResults;
    }

    /// <summary>
    /// 单个结果实体
    /// </summary>
    public class SingleResult
    {
        /// <summary>
        /// 类型
        /// </summary>
        public string key;
        /// <summary>
        /// 数目
        /// </summary>
        public int count;
        /// <summary>
        /// 长度
        /// </summary>
        public double length;
    }

    /// <summary>
    /// 专题图结果实体
    /// </summary>
    public class ThemeMapResult
    {
        /// <summary>
        /// 图名字
        /// </summary>
        public string ThemeName;
        /// <summary>
        /// 类型0管点,1管线
        /// </summary>
        public int type;
        /// <summary>
        /// 类型结果
        /// </summary>
        public List<SingleResult> ClassifyResult;
        public ThemeMapResult()
        {
            // Set up non-null so that callers can add results right away.
            this.ClassifyResult = new List<SingleResult>();
        }
    }
}
