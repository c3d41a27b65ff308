/*
 * Carries the result of a point-tip query as a serializable data contract, holding a success flag,
 * an error message and a list of PointTip entries.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Peldavia.MapGISCitySvr.Lawer;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Locator
{
    /// <summary>
    /// 将点位提示结果声明为类
    /// </summary>
    [DataContract]
    public class PointTipsResult
    {
        /// <summary>
        /// 查询是否成功
        /// </summary>
        [DataMember]
        public bool isSuccess;

        /// <summary>
        /// 如果查询失败 返回相关的错误消息
        /// </summary>
        [DataMember]
        public string errMsg;

        /// <summary>
        /// 返回点位提示结果中交叉口的集合
        /// </summary>
        [DataMember]
        public List<PointTip> list;

        /// <summary>
        /// Each new instance starts as failed, with an empty message and an empty but non-null
        /// list, so isSuccess stays false until it is set to true.
        /// </summary>
        public PointTipsResult()
        {
            isSuccess = false;
            errMsg = "";
            list = new List<PointTip>();
        }
    }
}
