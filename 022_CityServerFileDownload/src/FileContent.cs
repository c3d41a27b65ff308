/*
 * Plain data for one row of the file tree. isFolder is 1 for folders, path is empty for folders
 * and uses forward slashes, and both times are formatted text.
 */
namespace CityServer.FileDownload
{
    /// <summary>
    /// 文件管理中的一个文件或文件夹（FILECONTENT表的一行）；parentid为0时在根下，path为文件在文件中心的存储名
    /// </summary>
    public class FileContent
    {
        public int id { get; set; }

        public int parentid { get; set; }

        public string name { get; set; }

        public int isFolder { get; set; }

        public string path { get; set; }

        public long size { get; set; }

        public int version { get; set; }

        public int createUser { get; set; }

        public string createTime { get; set; }

        public string updateTime { get; set; }
    }
}
