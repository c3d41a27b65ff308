/*
 * Plain data for one stored file: id, name, full stored name, containing folder, type, byte length
 * and upload date as text.
 */
namespace CityServer.FileDownload
{
    /// <summary>
    /// MongoDB（GridFS）中的一个文件；fileFullName为存储名（如\巡检\拍照\a.jpg），folderFullName为其所在目录
    /// </summary>
    public class MongoFileInfo
    {
        public string id { get; set; }

        public string fileName { get; set; }

        public string fileFullName { get; set; }

        public string folderFullName { get; set; }

        public string fileType { get; set; }

        public long length { get; set; }

        public string uploadDate { get; set; }
    }
}
