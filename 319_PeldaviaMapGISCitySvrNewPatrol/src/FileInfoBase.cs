using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 文件信息基础描述类
    /// </summary>
    [DataContract]
    public class FileInfoBase
    {
        /// <summary>
        /// 文件信息基础描述类
        /// </summary>
        public FileInfoBase() 
        {
            // FileName starts empty so a fresh entry sends no nil string.
            FileName = "";
            // Here 0 means the file exists and 1 means it does not, so a new entry defaults to
            // "exists" before any check runs.
            Exist = 0;
        }


        /// <summary>
        /// 文件名称
        /// </summary>
        [DataMember(Order = 1)]
        public string FileName { get; set; }

        /// <summary>
        /// 0代表文件存在，1代表文件不存在
        /// </summary>
        [DataMember(Order = 2)]
        public int Exist { get; set; }
    }
}
