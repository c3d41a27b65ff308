using System.Runtime.Serialization;


namespace Peldavia.MapGISCitySvr.Edit
{
    /// <summary>
    /// 外部数据导入结果
    /// </summary>
    [DataContract]
    public class OuterDataImportResult
    {
        /// <summary>
        /// 导入是否成功， 成功为true, 失败为false
        /// </summary>
        [DataMember(Order = 1)]
        public bool success;
        /// <summary>
        /// 成功或失败的message信息
        /// </summary>
        [DataMember(Order = 2)]
        public string message;
    }
}
