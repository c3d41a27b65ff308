/*
 * Summary node for one folder: name, full name, file count and total length. The constructor
 * starts children as an empty list so callers can add to it without a null check.
 */
using System.Collections.Generic;

namespace CityServer.FileDownload
{
    /// <summary>
    /// MongoDB（GridFS）存储名中的一级目录：其下文件数与大小（含子目录），目录树时带子目录
    /// </summary>
    public class MongoFileFolders
    {
        public MongoFileFolders()
        {
            children = new List<MongoFileFolders>();
        }

        public string folderName { get; set; }

        public string folderFullName { get; set; }

        public int fileCount { get; set; }

        public long length { get; set; }

        public List<MongoFileFolders> children { get; set; }
    }
}
