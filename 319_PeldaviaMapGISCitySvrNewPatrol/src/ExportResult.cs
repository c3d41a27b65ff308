using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 导出为本地文件结果
    /// </summary>
    [DataContract]
    public class ExportResult
    {
        /// <summary>
        /// 导出为本地文件结果
        /// </summary>
        public ExportResult() 
        {
            // Status and path are both set up front, so a failure reply sends an empty path, not
            // nil.
            Say = new Status();
            // An empty path is the default, so callers should check Say before using GetMe as a
            // file location.
            GetMe = "";
        }


        /// <summary>
        /// 状态描述对象
        /// </summary>
        [DataMember(Order = 1)]
        public Status Say { get; set; }

        /// <summary>
        /// 导出为本地文件的路径
        /// </summary>
        [DataMember(Order = 2)]
        public string GetMe { get; set; }
    }
}
