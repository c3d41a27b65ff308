/*
 * Exercises the media REST service over HTTP with Site.Get and Site.Post against a fresh
 * OldMapService, checking its XML and JSON replies. Small helpers build hand-made multipart
 * uploads, turn list and search replies into comparable strings, and find files under a BufFile
 * folder of any letter case. Each test records what it leaves on disk: a GUID upload name, plus
 * the download folders the service names in its replies. It removes them in finally while the map
 * service is still open. Within a test the order of calls matters, because each step checks what
 * the previous one changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 314's media service (Services/Peldavia_MapGISCitySvr_Media/REST/MediaREST.svc) through 130's plug-in: the files of a
    /// map service's features kept by the GIS server stand-in (uploaded into BufFile/OutFiles/UpLoadFiles, downloaded into
    /// BufFile/OutFiles/DownLoadFiles/&lt;folder&gt;), found by area, key word and feature; the mobile pictures and their thumbnails.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PeldaviaMediaTests
    {
        /// <summary>
        /// Ends in a slash, so a map name or an operation name is appended directly.
        /// </summary>
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_Media/REST/MediaREST.svc/";
        /// <summary>
        /// Two levels above the test directory; BufFile folders are looked for only directly under
        /// it.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));

        /// <summary>
        /// Percent-encodes a value so Chinese names, commas, quotes and backslashes survive the
        /// query string; "a,b" becomes "a%2Cb".
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>A path under the program's BufFile folder, which the host may have made in another case.</summary>
        private static string Buf(params string[] parts)
        {
            // Every folder directly under Root whose name is BufFile in any case is a candidate.
            // The first candidate under which the path exists wins. If none has it, the answer is
            // Root/BufFile/parts, so a missing file still yields a path: reading it fails and
            // Directory.Exists on it is false.
            IEnumerable<string> roots = Directory.GetDirectories(Root).Where(d => string.Equals(Path.GetFileName(d), "BufFile", StringComparison.OrdinalIgnoreCase));
            List<string> paths = roots.Select(r => Path.Combine(new[] { r }.Concat(parts).ToArray())).ToList();
            return paths.FirstOrDefault(p => File.Exists(p) || Directory.Exists(p)) ?? Path.Combine(new[] { Root, "BufFile" }.Concat(parts).ToArray());
        }

        private static string Field(string xml, string name)
        {
            // Takes the first element anywhere with that local name, ignoring XML namespaces, and
            // fails the test with the whole reply when it is absent.
            XElement found = XDocument.Parse(xml).Descendants().FirstOrDefault(e => e.Name.LocalName == name);
            Assert.That(found, Is.Not.Null, name + " is not in the answer: " + xml);
            return found.Value;
        }

        private static string Upload(string service, int oid, string uid, string name, string text)
        {
            // A fresh boundary per call keeps it from occurring inside the file text.
            string boundary = "b" + Guid.NewGuid().ToString("N");
            // One form part named filedata carries the file name and its text, closed by the final
            // boundary with trailing dashes.
            string body = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"filedata\"; filename=\"" + name + "\"\r\nContent-Type: text/plain\r\n\r\n" + text + "\r\n--" + boundary + "--\r\n";
            // Always layer 0. The finally blocks expect the stored copy as UpLoadFiles/<uid>.txt.
            string reply = Site.Post(Svc + "UpLoadMedia?mapServerName=" + service + "&strLayerID=0&strOID=" + oid + "&cityServerIp=127.0.0.1&strUID=" + uid, body, "multipart/form-data; boundary=" + boundary);
            // Joins flag and message, for example "true|" followed by the success text, so one
            // equality checks both.
            return Field(reply, "m_strToGISServerSuccess") + "|" + Field(reply, "m_strToGISServerMsgInfo");
        }

        private static Dictionary<string, string> List(string service)
        {
            // The reply's List array holds Key/Value pairs, mapped here to file GUID → file name;
            // a repeated key makes ToDictionary throw.
            return JToken.Parse(Site.Get(Svc + service + "/MediaServer/?layerid=0&tag=1&f=json"))["List"].ToDictionary(p => (string)p["Key"], p => (string)p["Value"]);
        }

        private static string Common(string reply)
        {
            // Update and delete replies name their flag and message fields differently from upload
            // replies.
            return Field(reply, "m_strSuccess") + "|" + Field(reply, "m_strMsgInfo");
        }

        private static List<string> Found(string service, string query)
        {
            XDocument reply = XDocument.Parse(Site.Get(Svc + service + "/MediaServer/" + query));
            // Flattens each MediaDataItem to its child values joined by '|' in document order,
            // dropping upLoadTime because it changes every run. The expected strings therefore
            // depend on the order of the reply's elements.
            return reply.Descendants().Where(e => e.Name.LocalName == "MediaDataItem")
                .Select(i => string.Join("|", i.Elements().Where(e => e.Name.LocalName != "upLoadTime").Select(e => e.Value))).ToList();
        }

        /// <summary>Copies the file by cp: under Mono's MONO_IOMAP the test's own file calls may put it in the other
        /// case of BufFile than the one named.</summary>
        private static void Copy(string from, string to)
        {
            // Runs cp without a shell and waits for it, so the copy exists before the service is
            // asked for it.
            using (var cp = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("cp", "\"" + from + "\" \"" + to + "\"") { UseShellExecute = false }))
                cp.WaitForExit();
        }

        private static void Remove(string path)
        {
            // A directory goes with all its contents; a path that is neither is left alone.
            if (Directory.Exists(path)) Directory.Delete(path, true);
            else if (File.Exists(path)) File.Delete(path);
        }

        [Test]
        public void AFeaturesFilesAreUploadedListedDownloadedRenamedAndDeleted()
        {
            // folder stays null until the download reply names it, so finally removes a download
            // folder only if one was made.
            string uid = Guid.NewGuid().ToString("N"), folder = null;
            using (var map = new OldMapService())
            {
                try
                {
                    Assert.That(Upload(map.Name, 1, uid, "阀门照片.txt", "管道照片"), Is.EqualTo("true|媒体文件上传至GISServer成功"));
                    // OID 99 has no feature, so the upload is refused and stores nothing; the
                    // Single() below depends on that.
                    Assert.That(Upload(map.Name, 99, uid, "阀门照片.txt", "x"), Is.EqualTo("false|GIS Sever 已将本次请求置为失败, 原因是:ErrFeatureNotExist"));
                    KeyValuePair<string, string> file = List(map.Name).Single();
                    Assert.That(file.Value, Is.EqualTo("阀门照片.txt"));

                    // Asks for the file by its GUID alone. Pathroot names the folder under
                    // DownLoadFiles that the file was written into.
                    JToken got = JToken.Parse(Site.Get(Svc + map.Name + "/MediaServer/download?layerid=0&tag=1&filename=&fileguid=" + file.Key + "&filepath=&iszip=false&isproject=false&f=json"));
                    folder = (string)got["Pathroot"];
                    Assert.That((bool)got["Success"] && (bool)got["HasFolder"], Is.True);
                    Assert.That(got["Zipfilenames"].Select(n => (string)n), Is.EqualTo(new[] { "阀门照片.txt" }));
                    Assert.That(File.ReadAllText(Buf("OutFiles", "DownLoadFiles", folder, "阀门照片.txt")), Is.EqualTo("管道照片"));
                    // An unknown GUID gives Success false instead of an error page.
                    Assert.That((bool)JToken.Parse(Site.Get(Svc + map.Name + "/MediaServer/download?layerid=0&tag=1&filename=no.txt&fileguid=999&filepath=&iszip=false&isproject=false&f=json"))["Success"], Is.False);

                    // A file is named as "name,GUID"; the same list serves the rename and both
                    // deletes.
                    string files = Q("阀门照片.txt," + file.Key);
                    Assert.That(Common(Site.Get(Svc + "UpdateMediaFile?mapServerName=" + map.Name + "&strLayerID=0&strOID=1&strFileName=" + Q("新阀门.txt") + "&strFileList=" + files + "&strFileRemark=" + Q("已更换"))),
                        Is.EqualTo("true|图片更新成功"));
                    // The rename keeps the file's GUID and changes only the listed name.
                    Assert.That(List(map.Name)[file.Key], Is.EqualTo("新阀门.txt"));
                    Assert.That(Common(Site.Get(Svc + "DeleteMediaFile?mapServerName=" + map.Name + "&strLayerID=0&strOID=1&strFiles=" + files)), Is.EqualTo("true|图片删除成功"));
                    Assert.That(List(map.Name), Is.Empty);
                    // Deleting the same file again reports ErrMediaNotExist, which shows the first
                    // delete removed it.
                    Assert.That(Common(Site.Get(Svc + "DeleteMediaFile?mapServerName=" + map.Name + "&strLayerID=0&strOID=1&strFiles=" + files)),
                        Is.EqualTo("false|GIS Sever 已将本次请求置为失败, 原因是:ErrMediaNotExist"));
                }
                finally
                {
                    // Removes the uploaded copy even when an assertion above failed.
                    Remove(Buf("OutFiles", "UpLoadFiles", uid + ".txt"));
                    if (folder != null) Remove(Buf("OutFiles", "DownLoadFiles", folder));
                }
            }
            // An unknown map name is answered with plain text, not JSON.
            Assert.That(Site.Get(Svc + "nosuchmap/MediaServer/?layerid=0&tag=1&f=json"), Is.EqualTo("服务名nosuchmap无效"));
        }

        [Test]
        public void FilesAreFoundByAreaKeyWordAndFeature()
        {
            string uid = Guid.NewGuid().ToString("N");
            using (var map = new OldMapService())
            {
                try
                {
                    Assert.That(Upload(map.Name, 1, uid, "井盖.txt", "x"), Does.StartWith("true|"));
                    // An empty new name sets only the remark. The reply is not checked; the
                    // searches by remark below show whether it took.
                    Site.Get(Svc + "UpdateMediaFile?mapServerName=" + map.Name + "&strLayerID=0&strOID=1&strFileName=&strFileList=" + Q("井盖.txt,1") + "&strFileRemark=" + Q("井盖破损"));

                    // The envelope 50,50–150,150 encloses feature 1. The fields are the layer ID,
                    // layer name, OID, file name, an empty value, the remark, 1 and an empty
                    // value.
                    Assert.That(Found(map.Name, "GetMediaDataList?layerID=0&mediaKeyWord=&devCon=&geometryType=Envelope&geometry=50,50,150,150"),
                        Is.EqualTo(new[] { "0|阀门|1|井盖.txt||井盖破损|1|" }));
                    Assert.That(Found(map.Name, "GetMediaDataList?layerID=0&mediaKeyWord=&devCon=&geometryType=Envelope&geometry=1000,1000,1100,1100"), Is.Empty);
                    // The key word matches the remark, and devCon filters on the feature's own
                    // number field; layerID -1 below searches every layer.
                    Assert.That(Found(map.Name, "GetMediaDataList?layerID=0&mediaKeyWord=" + Q("破损") + "&devCon=" + Q("编号='V1'") + "&geometryType=&geometry=").Count, Is.EqualTo(1));
                    Assert.That(Found(map.Name, "GetMediaDataList?layerID=-1&mediaKeyWord=" + Q("破损") + "&devCon=&geometryType=&geometry=").Count, Is.EqualTo(1));
                    // A condition selecting another feature, or a key word absent from the remark,
                    // finds nothing.
                    Assert.That(Found(map.Name, "GetMediaDataList?layerID=0&mediaKeyWord=" + Q("破损") + "&devCon=" + Q("编号='V2'") + "&geometryType=&geometry="), Is.Empty);
                    Assert.That(Found(map.Name, "GetMediaDataList?layerID=-1&mediaKeyWord=" + Q("完好") + "&devCon=&geometryType=&geometry="), Is.Empty);
                    // The project query returns the same item, but its last two fields are empty
                    // and the extension "txt".
                    Assert.That(Found(map.Name, "QueryProjectMediaFile?layerID=0&OID=1"), Is.EqualTo(new[] { "0|阀门|1|井盖.txt||井盖破损||txt" }));
                    Assert.That(Found(map.Name, "QueryProjectMediaFile?layerID=0&OID=2"), Is.Empty);
                }
                finally
                {
                    Remove(Buf("OutFiles", "UpLoadFiles", uid + ".txt"));
                }
            }
            Assert.That(Site.Get(Svc + "nosuchmap/MediaServer/QueryProjectMediaFile?layerID=0&OID=1"), Is.EqualTo("服务名nosuchmap无效"));
        }

        [Test]
        public void MobilePicturesAreUploadedThumbnailedDownloadedAndTheirFoldersDeleted()
        {
            // Random names keep reruns apart, and the finally block removes exactly these files.
            string a = "m" + Guid.NewGuid().ToString("N") + ".png", b = "m" + Guid.NewGuid().ToString("N") + ".png";
            // The host finds BufFile in any case, and a tree may hold it twice (BufFile, buffile): the pictures go into each.
            Directory.CreateDirectory(Path.Combine(Root, "BufFile", "OutFiles", "UpLoadFiles"));
            // Collects UpLoadFiles in every case-variant of BufFile. The CreateDirectory above
            // makes the list non-empty, which uploads[0] below relies on.
            List<string> uploads = Directory.GetDirectories(Root).Where(d => string.Equals(Path.GetFileName(d), "BufFile", StringComparison.OrdinalIgnoreCase))
                .Select(d => Path.Combine(d, "OutFiles", "UpLoadFiles")).Where(Directory.Exists).ToList();
            var folders = new List<string>();
            using (var map = new OldMapService())
            {
                try
                {
                    // Pictures of 400×300 and 40×30 pixels, each made in the temp folder, copied
                    // into every upload folder, then deleted.
                    foreach (var picture in new[] { Tuple.Create(a, 400, 300), Tuple.Create(b, 40, 30) })
                        using (var image = new Bitmap(picture.Item2, picture.Item3))
                        {
                            string made = Path.Combine(Path.GetTempPath(), picture.Item1);
                            image.Save(made, ImageFormat.Png);
                            foreach (string uploadFolder in uploads)
                                Copy(made, Path.Combine(uploadFolder, picture.Item1));
                            File.Delete(made);
                        }
                    // Identifies the feature by layer name, field name and the field's value V2;
                    // upload, query and download share it.
                    string element = "layerName=" + Q("阀门") + "&fldName=" + Q("编号") + "&elemGuid=V2";
                    // path lists both picture names, separated by a comma.
                    string uploaded = Site.Get(Svc + map.Name + "/MediaServer/UpLoadMobileMediaFile?" + element + "&cityServerIp=127.0.0.1&path=" + a + "," + b + "&uploader=" + Q("张工"));
                    // On failure the message lists the upload folders that do hold the picture,
                    // which shows a BufFile case mismatch.
                    Assert.That(uploaded, Does.Contain("<m_strToGISServerSuccess>true<"),
                        "the pictures are in " + string.Join(", ", uploads.Where(u => File.Exists(Path.Combine(u, a))).ToArray()));

                    string query = Site.Get(Svc + map.Name + "/MediaServer/QueryMobileMediaFile?" + element);
                    Assert.That(Field(query, "ResultCode"), Is.EqualTo("200"));
                    // Each string is "path|thumbnail" for one picture.
                    List<string> pictures = XDocument.Parse(query).Descendants().Where(e => e.Name.LocalName == "string").Select(e => e.Value).ToList();
                    Assert.That(pictures.Count, Is.EqualTo(2));
                    // A path such as BufFile\OutFiles\DownLoadFiles\<folder>\<picture> splits into
                    // five parts, the folder being index 3.
                    string[] first = pictures[0].Split('|'), path = first[0].Split('\\');
                    // Recorded at once, so finally removes it even if a later assertion fails.
                    folders.Add(path[3]);
                    Assert.That(new[] { path[0], path[1], path[2], path[4], first[1] }, Is.EqualTo(new[] { "BufFile", "OutFiles", "DownLoadFiles", a, "small" + Path.GetFileNameWithoutExtension(a) + ".jpg" }));
                    // The 400×300 picture's thumbnail is expected at 200×150, half of each side.
                    using (var thumbnail = Image.FromFile(Buf("OutFiles", "DownLoadFiles", path[3], first[1])))
                        Assert.That(thumbnail.Width + "x" + thumbnail.Height, Is.EqualTo("200x150"));

                    // Downloading b alone makes another folder. Its copy must match the uploaded
                    // bytes in uploads[0].
                    string down = Site.Get(Svc + map.Name + "/MediaServer/DownMobileMediaFile?" + element + "&fileNames=" + b + "&isproject=false&iszip=false");
                    folders.Add(Field(down, "Pathroot"));
                    Assert.That(File.ReadAllBytes(Buf("OutFiles", "DownLoadFiles", folders[1], b)), Is.EqualTo(File.ReadAllBytes(Path.Combine(uploads[0], b))));

                    // dirPath is the Windows-style relative path the query returned, encoded.
                    string dir = Q("BufFile\\OutFiles\\DownLoadFiles\\" + folders[0]);
                    Assert.That(Field(Site.Get(Svc + map.Name + "/MediaServer/DeleteMobileMediaTempDir?dirPath=" + dir), "ResultMessage"), Is.EqualTo("删除成功"));
                    Assert.That(Directory.Exists(Buf("OutFiles", "DownLoadFiles", folders[0])), Is.False);
                    // Deleting the removed folder again, or a path leaving DownLoadFiles, each
                    // gives its own refusal message.
                    Assert.That(Field(Site.Get(Svc + map.Name + "/MediaServer/DeleteMobileMediaTempDir?dirPath=" + dir), "ResultMessage"), Is.EqualTo("目录不存在，删除失败"));
                    Assert.That(Field(Site.Get(Svc + map.Name + "/MediaServer/DeleteMobileMediaTempDir?dirPath=" + Q("..\\ConfCenter")), "ResultMessage"), Is.EqualTo("目录无效，删除失败"));

                    // The {0} and {1} slots are filled with Replace, not string.Format, because
                    // the JSON's own braces would break Format.
                    string device = "{\"mapServerName\":\"" + map.Name + "\",\"layerName\":\"阀门\",\"fldName\":\"编号\",\"elemGuid\":\"{0}\",\"cityServerIp\":\"127.0.0.1\",\"path\":\"{1}\",\"uploader\":\"李工\",\"isDelete\":false}";
                    Assert.That(Field(Site.Post(Svc + map.Name + "/MediaServer/UpLoadDeviceMediaFile", device.Replace("{0}", "V1").Replace("{1}", b)), "ResultCode"), Is.EqualTo("200"));
                    // V9 names no feature, and none.png is not in the upload folders; each gets a
                    // different message.
                    Assert.That(Field(Site.Post(Svc + map.Name + "/MediaServer/UpLoadDeviceMediaFile", device.Replace("{0}", "V9").Replace("{1}", b)), "ResultMessage"),
                        Is.EqualTo("GIS Sever 已将本次请求置为失败, 原因是:ErrFeatureNotExist"));
                    Assert.That(Field(Site.Post(Svc + map.Name + "/MediaServer/UpLoadDeviceMediaFile", device.Replace("{0}", "V1").Replace("{1}", "none.png")), "ResultMessage"), Is.EqualTo("上报失败"));
                }
                finally
                {
                    // Clears both pictures from every upload folder and every recorded download
                    // folder.
                    foreach (string uploadFolder in uploads)
                    {
                        Remove(Path.Combine(uploadFolder, a));
                        Remove(Path.Combine(uploadFolder, b));
                    }
                    foreach (string folder in folders) Remove(Buf("OutFiles", "DownLoadFiles", folder));
                }
            }
        }
    }
}
