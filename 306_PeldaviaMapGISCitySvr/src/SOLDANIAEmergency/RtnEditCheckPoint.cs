/*
 * Data contract result for adding or editing a check point, holding a success flag, an error
 * message and a returned JSON string.
 */
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.EFModel;

namespace Peldavia.MapGISCitySvr.SOLDANIAEmergency
{
    /// <summary>
    /// 巡检点增加/编辑结果
    /// </summary>
    [DataContract]
    public class RtnEditCheckPoint
    {
        /// <summary>
        /// Defaults make a new instance read as a failure with an empty message and payload until
        /// code sets isSuccess to true.
        /// </summary>
        public RtnEditCheckPoint()
        {
            isSuccess    = false;
            strErrMsg    = string.Empty;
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
        /// 返回JSON字符串，如：{'path':coors}
        /// </summary>
        [DataMember(Order = 3)]
        public string strRtn { get; set; }
    }
}
