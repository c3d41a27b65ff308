using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.WelriTra
{
    /// <summary>
    /// 数据导出返回结果对象
    /// </summary>
    [DataContract]
    public class ExportResult
    {
        /// <summary>
        /// 操作是否成功
        /// </summary>
        [DataMember]
        public bool success { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        [DataMember]
        public string msg { get; set; }
        /// <summary>
        /// 导出的压缩文件目录
        /// </summary>
        [DataMember]
        public string file { get; set; }
    }
}
