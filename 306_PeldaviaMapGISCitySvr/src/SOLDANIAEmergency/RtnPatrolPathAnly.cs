/*
 * Data contract result for a patrol path analysis, holding a success flag, an error message, a
 * user name, a date and a JSON payload string, serialized in DataMember Order 1 to 5.
 */
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.EFModel;

namespace Peldavia.MapGISCitySvr.SOLDANIAEmergency
{
    /// <summary>
    /// 巡线轨迹分析
    /// </summary>
    [DataContract]
    public class RtnPatrolPathAnly
    {
        /// <summary>
        /// A new instance reads as a failure with every string empty, so a result sent before
        /// anything succeeds carries empty strings, not nulls.
        /// </summary>
        public RtnPatrolPathAnly()
        {
            isSuccess    = false;
            strErrMsg    = string.Empty;
            strName      = string.Empty;
            // strDate is kept as text, and nothing here parses or checks its format.
            strDate      = string.Empty;
            strRtn       = string.Empty;
        }

        /// <summary>
        /// 操作状态
        /// </summary>
        [DataMember(Order = 1)]
        public bool isSuccess { get; set; }
        /// <summary>
        /// 操作结果，错误信息
        /// </summary>
        [DataMember(Order = 2)]
        public string strErrMsg { get; set; }
        /// <summary>
        /// 用户名称
        /// </summary>
        [DataMember(Order = 3)]
        public string strName { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        [DataMember(Order = 4)]
        public string strDate { get; set; }
        /// <summary>
        /// 返回JSON字符串，如：{'path':coors}
        /// </summary>
        [DataMember(Order = 5)]
        public string strRtn { get; set; }

    }
}
