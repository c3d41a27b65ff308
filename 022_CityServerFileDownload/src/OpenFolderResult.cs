/*
 * Reply for opening a folder: success and message report the outcome. The constructor starts both
 * lists empty, so even a failed reply carries empty lists.
 */
using System.Collections.Generic;

namespace CityServer.FileDownload
{
    /// <summary>
    /// 打开上传目录下的一个文件夹：其子文件夹与文件（相对路径）
    /// </summary>
    public class OpenFolderResult
    {
        public OpenFolderResult()
        {
            folders = new List<string>();
            files = new List<string>();
        }

        public bool success { get; set; }

        public string message { get; set; }

        public List<string> folders { get; set; }

        public List<string> files { get; set; }
    }
}
