/*
 * Serializable group of file entries sharing one folder: a path string and a list of FileInfoBase
 * items, each with a name and an integer existence flag.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 文件路径描述类
    /// </summary>
    [DataContract]
    public class FilePathInfo
    {
        /// <summary>
        /// 文件路径描述类
        /// </summary>
        public FilePathInfo() 
        {
            // Default folder, which EventDetail's BigImg and Sound keep unless it is reassigned.
            FilePath = "/BufFile/OutFiles/UpLoadFiles/temp/";
            FileNames = new List<FileInfoBase>();
        }


        /// <summary>
        /// 文件路径
        /// </summary>
        [DataMember(Order = 1)]
        public string FilePath { get; set; }

        /// <summary>
        /// 该文件路径下的文件名称
        /// </summary>
        [DataMember(Order = 2)]
        public List<FileInfoBase> FileNames { get; set; }
    }
}
