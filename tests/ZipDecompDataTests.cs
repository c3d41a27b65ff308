/*
 * Uploads one text file to a fresh map service's layer 0, object 1, finds its key in the media
 * list, asks for it zipped, then opens the archive on disk and checks its single entry's path and
 * content. A second download with an unknown guid must fail. The finally block deletes the
 * archive, its unzipped folder and this run's uploads, so reruns start clean.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 291's program (web/bin/ZipDecompData.exe) as 130's media download runs it: a feature's files asked for zipped
    /// come as one archive beside the download folder (BufFile/OutFiles/DownLoadFiles/&lt;folder&gt;.zip).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ZipDecompDataTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_Media/REST/MediaREST.svc/";
        private static readonly string Downloads = Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "BufFile", "OutFiles", "DownLoadFiles");

        [Test]
        public void AFeaturesFileAskedZippedComesAsAnArchive()
        {
            // The uid tags the upload, so cleanup can find exactly this run's files by prefix; zip
            // stays null until a download reports a path.
            string uid = Guid.NewGuid().ToString("N"), zip = null;
            using (var map = new OldMapService())
            {
                try
                {
                    // Building the boundary from the uid keeps it from clashing with the body
                    // text.
                    string boundary = "b" + uid;
                    string body = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"filedata\"; filename=\"井盖.txt\"\r\nContent-Type: text/plain\r\n\r\n井盖照片\r\n--" + boundary + "--\r\n";
                    StringAssert.Contains("<m_strToGISServerSuccess>true<", Site.Post(Svc + "UpLoadMedia?mapServerName=" + map.Name + "&strLayerID=0&strOID=1&cityServerIp=127.0.0.1&strUID=" + uid, body, "multipart/form-data; boundary=" + boundary));
                    // Single throws unless exactly one media item is listed, so a leftover upload
                    // on the same object fails the test here.
                    string key = (string)JToken.Parse(Site.Get(Svc + map.Name + "/MediaServer/?layerid=0&tag=1&f=json"))["List"].Single()["Key"];

                    JToken got = JToken.Parse(Site.Get(Svc + map.Name + "/MediaServer/download?layerid=0&tag=1&filename=&fileguid=" + key + "&filepath=&iszip=true&isproject=false&f=json"));
                    zip = (string)got["Pathroot"];
                    Assert.That((bool)got["Success"] && !(bool)got["HasFolder"] && zip.EndsWith(".zip"), Is.True, got.ToString());
                    using (var archive = new ZipArchive(File.OpenRead(Path.Combine(Downloads, zip))))
                    {
                        ZipArchiveEntry entry = archive.Entries.Single();
                        // The entry sits under a folder named after the archive without ".zip", so
                        // "x.zip" gives "x/井盖.txt"; backslashes are normalised first.
                        Assert.That(entry.FullName.Replace('\\', '/'), Is.EqualTo(zip.Substring(0, zip.Length - 4) + "/井盖.txt"));
                        using (var reader = new StreamReader(entry.Open()))
                            Assert.That(reader.ReadToEnd(), Is.EqualTo("井盖照片"));
                    }
                    Assert.That((bool)JToken.Parse(Site.Get(Svc + map.Name + "/MediaServer/download?layerid=0&tag=1&filename=no.txt&fileguid=999&filepath=&iszip=true&isproject=false&f=json"))["Success"], Is.False);
                }
                finally
                {
                    if (zip != null)
                    {
                        File.Delete(Path.Combine(Downloads, zip));
                        // The folder removed is the archive name with its four-character ".zip"
                        // cut off, deleted recursively.
                        Directory.Delete(Path.Combine(Downloads, zip.Substring(0, zip.Length - 4)), true);
                    }
                    foreach (string up in Directory.GetFiles(Path.Combine(Downloads, "..", "UpLoadFiles"), uid + "*"))
                        File.Delete(up);
                }
            }
        }
    }
}
