using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Peldavia.MapGISCitySvr.Edit
{
    /// <summary>
    /// 外部数据检查操作异常报告文件检查
    /// </summary>
    [DataContract]
    public class OuterDataCheckResult
    {
        /// <summary>
        /// 检查是否成功， 成功为true, 失败为false
        /// </summary>
        [DataMember(Order = 1)]
        public bool success;
        /// <summary>
        /// 成功或失败的message信息
        /// </summary>
        [DataMember(Order = 2)]
        public string message;
        /// <summary>
        /// 检查是否通过
        /// </summary>
        [DataMember(Order = 3)]
        public bool checkResult;
        /// <summary>
        /// 检查中存在的错误项字符串列表
        /// </summary>
        [DataMember(Order = 4)]
        public List<string> checkErrList;
        public OuterDataCheckResult()
        {
            // Starts empty so errors can be appended during a check. An empty list on
            // deserialization only holds if the payload carries the member, since
            // DataContractSerializer runs no constructor.
            checkErrList = new List<string>();
        }
    }
}
