/*
 * Serializable time window with an integer ID, start and end times as strings, and a remark.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 工作时间基础类
    /// </summary>
    [DataContract]
    public class WorkTimeBase
    {
        /// <summary>
        /// 工作时间基础类
        /// </summary>
        public WorkTimeBase()
        {
            TimeID = 0;
            // The defaults span the whole day. Because they are zero-padded 24-hour strings,
            // ordinal text comparison orders them correctly; for example, "08:30:00" sorts before
            // "17:00:00". Nothing here checks that EndTime is later than StartTime.
            StartTime = "00:00:00";
            EndTime = "23:59:59";
            Remark = "";
        }


        /// <summary>
        /// 时间ID号
        /// </summary>
        [DataMember(Order = 1)]
        public int TimeID { get; set; }

        /// <summary>
        /// 开始时间：例如：00:00:00
        /// </summary>
        [DataMember(Order = 2)]
        public string StartTime { get; set; }

        /// <summary>
        /// 结束时间：例如：23:59:59
        /// </summary>
        [DataMember(Order = 3)]        
        public string EndTime { get; set; }

        /// <summary>
        /// 时间备注
        /// </summary>
        [DataMember(Order = 4)]
        public string Remark { get; set; }
    }
}
