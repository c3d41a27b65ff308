// Stand-in for the Downloader package (an HTTP file download library), which no registry here
// serves. Only what 023_CityServerFileDownloader calls: a DownloadService that fetches a URL
// into a file, or into a folder under the name the reply's Content-Disposition gives, else the
// URL's last path segment; then raises DownloadFileCompleted with the DownloadPackage (the saved
// file's path) as UserState, or with the error. The download goes over one connection.
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Mime;
using System.Threading.Tasks;

namespace Downloader
{
    public class DownloadConfiguration
    {
        public bool ParallelDownload { get; set; }
    }

    public class DownloadPackage
    {
        public string FileName { get; set; }
    }

    public class DownloadService
    {
        private readonly DownloadConfiguration options;

        public DownloadService(DownloadConfiguration options)
        {
            this.options = options ?? new DownloadConfiguration();
        }

        public event EventHandler<AsyncCompletedEventArgs> DownloadFileCompleted;

        public Task DownloadFileTaskAsync(string address, string fileName)
        {
            return Download(address, response => fileName);
        }

        public Task DownloadFileTaskAsync(string address, DirectoryInfo folder)
        {
            return Download(address, response =>
            {
                string name = null;
                string disposition = response.Headers["Content-Disposition"];
                if (!string.IsNullOrEmpty(disposition))
                    name = new ContentDisposition(disposition).FileName;
                if (string.IsNullOrEmpty(name))
                    name = Path.GetFileName(Uri.UnescapeDataString(response.ResponseUri.AbsolutePath));
                if (string.IsNullOrEmpty(name))
                    throw new InvalidOperationException("the address names no file: " + address);
                return Path.Combine(folder.FullName, Path.GetFileName(name));
            });
        }

        private async Task Download(string address, Func<HttpWebResponse, string> target)
        {
            var package = new DownloadPackage();
            Exception error = null;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(address);
                using (var response = (HttpWebResponse)await request.GetResponseAsync().ConfigureAwait(false))
                {
                    package.FileName = target(response);
                    Directory.CreateDirectory(Path.GetDirectoryName(package.FileName));
                    using (var input = response.GetResponseStream())
                    using (var output = File.Create(package.FileName))
                        await input.CopyToAsync(output).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                error = e;
            }
            DownloadFileCompleted?.Invoke(this, new AsyncCompletedEventArgs(error, false, package));
        }
    }
}
