/*
 * Serializable result of an Excel export. The constructor sets failure and empty strings, so an
 * unfilled result reports no file.
 */
using System.Runtime.Serialization;

namespace CityServer.Common
{
    /// <summary>
    /// 导出Excel的结果：是否成功、信息，以及写在 CityTemp\方案名\ 下的文件（子目录和文件名）
    /// </summary>
    [DataContract]
    public class ExportResultExcel
    {
        public ExportResultExcel()
        {
            success = false;
            message = "";
            fileName = "";
            subFolder = "";
        }

        /// <summary>
        /// The Order values fix the serialized member order.
        /// </summary>
        [DataMember(Order = 0)]
        public bool success;

        [DataMember(Order = 1)]
        public string message;

        [DataMember(Order = 2)]
        public string fileName;

        [DataMember(Order = 3)]
        public string subFolder;
    }
}
