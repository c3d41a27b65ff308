/*
 * Plain data for one earlier version of a file: fileid holds the FileContent id, and path is
 * returned with forward slashes.
 */
namespace CityServer.FileDownload
{
    /// <summary>
    /// 文件的一个历史版本（FILEHISTORY表的一行）：更新文件时旧版本的存储名与大小
    /// </summary>
    public class FileHistory
    {
        public int id { get; set; }

        public int fileid { get; set; }

        public int version { get; set; }

        public string path { get; set; }

        public long size { get; set; }

        public string time { get; set; }
    }
}
