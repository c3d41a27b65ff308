/*
 * Downloads a file from a web URL into a local directory with the Downloader library's
 * DownloadService, with parallel download turned on, and reports the outcome as a Status object or
 * through a callback. The synchronous entry point checks its arguments and URL-unescapes them,
 * then blocks on the shared private download task and turns the callback's success flag into a
 * status code. The callback overloads check their arguments without unescaping them and pass the
 * caller's callback straight to the same private method.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CityServer.Lawer;
using Downloader;

namespace CityServer.FileDownloader
{
    public class FileDownloader
    {
        /// <summary>
        /// Returns code "1000" for blank or unparsable arguments, "0000" with the completion
        /// message on success, and "1001" on cancellation or failure. A blank fileName stays null,
        /// so the downloader names the file.
        /// </summary>
        public static Status DownLoadFileToLocalDirectory(string fileWebUrl, string fileParentDirectory, string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileWebUrl) || string.IsNullOrWhiteSpace(fileParentDirectory))
            {
                return new Status("1000", "参数不能为空");
            }
            string fileWebUrl2 = null;
            string fileParentDirectory2 = null;
            string fileName2 = null;
            try
            {
                fileWebUrl2 = Uri.UnescapeDataString(fileWebUrl);
                fileParentDirectory2 = Uri.UnescapeDataString(fileParentDirectory);
                if (!string.IsNullOrWhiteSpace(fileName))
                {
                    fileName2 = Uri.UnescapeDataString(fileName);
                }
            }
            catch(Exception e)
            {
                return new Status("1000", "参数格式有误:" + e.Message + "|" + fileWebUrl + "|" + fileParentDirectory);
            }
            
            DirectoryInfo fileDirectoryInfo = null;
            try
            {
                fileDirectoryInfo = new DirectoryInfo(fileParentDirectory2);

            }
            catch(Exception e)
            {
                return new Status("1000", "文件路径错误：" + e.Message);
            }

            // Filled in only by the completion callback below, and read only after Wait returns.
            Status status = null;

            // Wait blocks the calling thread until the async download task ends. An exception
            // thrown by that task comes out here as an AggregateException, not as a Status.
            DownloadFile(fileWebUrl2, fileDirectoryInfo, fileName2, (isSuccess, message) =>{
                if (isSuccess)
                {
                    status = new Status("0000", message);
                }
                else
                {
                    status = new Status("1001", message);
                }
            }).Wait();

            return status;
        }

        /// <summary>
        /// Passes an empty file name, so DownloadFile takes the directory overload of
        /// DownloadFileTaskAsync and the library picks the file name.
        /// </summary>
        public static void DownloadFileAsync(string fileWebUrl, string fileParentDirectory, Action<bool, string> action)
        {
            DownloadFileAsync(fileWebUrl, fileParentDirectory, "", action);
        }

        public static void DownloadFileAsync(string fileWebUrl, string fileParentDirectory, string fileName, Action<bool, string> action)
        {
            // A null callback throws instead of returning, because every other outcome is reported
            // through the callback.
            if(action == null)
            {
                throw new Exception("回调接口不能为空");
            }

            if (string.IsNullOrWhiteSpace(fileWebUrl) || string.IsNullOrWhiteSpace(fileParentDirectory))
            {
                action(false, "参数不能为空");
                return;
            }
            
            DirectoryInfo fileDirectoryInfo = null;
            try
            {
                // Unlike the synchronous path, the URL and directory are used exactly as given,
                // with no unescaping.
                fileDirectoryInfo = new DirectoryInfo(fileParentDirectory);

            }
            catch(Exception e)
            {
                action(false, "文件路径错误：" + e.Message);
                return;
            }

            DownloadFile(fileWebUrl, fileDirectoryInfo, fileName, action);
        }

        private static async Task DownloadFile(string fileWebUrl, DirectoryInfo fileParentDirectory, string fileName, Action<bool, string> action)
        {
            var downLoadConfiguration = new DownloadConfiguration
            {
                ParallelDownload = true,
            };
            
            var downloader = new DownloadService(downLoadConfiguration);
            
            // Cancellation is checked before Error. On success the message is the
            // DownloadPackage's FileName when UserState carries one, otherwise it is empty.
            downloader.DownloadFileCompleted += (sender, asyncCompletedEventArgs) =>
            {

                if (asyncCompletedEventArgs.Cancelled)
                {
                    action(false, "文件下载取消");
                }
                else if (asyncCompletedEventArgs.Error != null)
                {
                    action(false, "文件下载失败：" + asyncCompletedEventArgs.Error.Message);
                }
                else
                {
                    string message = "";
                    if(asyncCompletedEventArgs.UserState is DownloadPackage)
                    {
                        message = ((DownloadPackage)asyncCompletedEventArgs.UserState).FileName;
                    }
                    action(true, message);
                }

            };

            if (string.IsNullOrWhiteSpace(fileName))
            {
                await downloader.DownloadFileTaskAsync(fileWebUrl, fileParentDirectory);
            }
            else
            {
                // Path.GetFileName keeps only the last segment of fileName, so "sub/report.pdf" is
                // saved as report.pdf directly in the parent directory.
                var fileFullPath = Path.Combine(fileParentDirectory.FullName, Path.GetFileName(fileName));
                await downloader.DownloadFileTaskAsync(fileWebUrl, fileFullPath);
            }
        }
    }
}
