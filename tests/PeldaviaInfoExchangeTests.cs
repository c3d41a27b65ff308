/*
 * Covers messages, projects, drawings and SOAP uploads through their HTTP endpoints. Message and
 * Project build GET query strings and return the result array from the JSON reply, whose first
 * entry carries Success or Message. The plug-in's stores and project folders outlive the map
 * service, so each test removes them in a finally block: RemoveStores deletes the files named
 * after the map service, and the project test also deletes its project folder. Steps run in order
 * because each one reads what the previous one wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 108's messages, projects and drawings (Services/Peldavia_MapGISCitySvr_InfoExchange/REST/InfoExchangeREST.svc) through
    /// 254's plug-in: a map service's messages and projects kept in ConfCenter/CityInterface/Conf/CityInterface, the projects'
    /// files under BufFile/OutFiles/UpLoadFiles/ProjectManager, the drawings in DYNAMICPAINTING; and its file upload service
    /// (UploadService.svc, SOAP), which writes beside the program.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PeldaviaInfoExchangeTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_InfoExchange/REST/InfoExchangeREST.svc/";
        /// <summary>
        /// Two folders above the test binaries; ConfCenter, BufFile and web are all found under it.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));
        private static readonly string Stores = Path.Combine(Root, "ConfCenter", "CityInterface", "Conf", "CityInterface");

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>
        /// geometryType is sent as Point only when a geometry is given; inSR 1 and complete 0 are
        /// fixed. The geometry is not escaped, so it must be digits and commas.
        /// </summary>
        private static JToken Message(string service, string type, string send, string receive, string datetime, string text = "", string geometry = "", string read = "", string media = "")
        {
            return JToken.Parse(Site.Get(Svc + service + "/InfoExchange/?sendname=" + Q(send) + "&receivename=" + Q(receive) + "&datetime=" + Q(datetime)
                + "&text=" + Q(text) + "&geometryType=" + (geometry == "" ? "" : "Point") + "&geometry=" + geometry + "&inSR=1&read=" + read + "&complete=0&type=" + type
                + "&media=" + Q(media) + "&f=json"))["infoexchangeresult"];
        }

        /// <summary>
        /// The phone, project number and area are fixed for every call; guid is sent unescaped. The
        /// time range for Query is passed in datetime.
        /// </summary>
        private static JToken Project(string service, string type, string guid, string person, string datetime, string name = "", string state = "", string upload = "")
        {
            return JToken.Parse(Site.Get(Svc + service + "/ProjectManager/?guid=" + guid + "&sendpersonname=" + Q(person) + "&sendpersontel=139&datetime=" + Q(datetime)
                + "&projectno=P1&projectname=" + Q(name) + "&projectstate=" + Q(state) + "&projectinfor=&projectnote=&uploadfilename=" + Q(upload)
                + "&deleteuploadfilename=&type=" + type + "&projectarea=1,1,2,2&f=json"))["projectManagerResult"];
        }

        private static void RemoveStores(string service)
        {
            // The plug-in names each store file after the map service followed by an underscore,
            // so this pattern catches every store this map service made and no other's.
            foreach (string file in Directory.GetFiles(Stores, service + "_*"))
                File.Delete(file);
        }

        [Test]
        public void MessagesAreSentFoundByTheirSenderOrReceiverChangedAndDeleted()
        {
            using (var map = new OldMapService())
            {
                try
                {
                    // Receivers are a comma-separated list; the message goes to both names.
                    Assert.That((string)Message(map.Name, "Add", "王工", "李工,赵工", "2024-01-02 10:00:00", "阀门漏水", "1,2")[0]["Success"], Is.EqualTo("true"));
                    // This second message is stored as read ("1"), which the receiver query below
                    // relies on.
                    Assert.That((string)Message(map.Name, "Add", "李工", "王工", "2024-01-05 09:00:00", "已处理", "", "1")[0]["Success"], Is.EqualTo("true"));

                    // A query time is a range written "from,to"; this range holds only the first
                    // message's time.
                    JToken sent = Message(map.Name, "Query", "王工", "", "2024-01-01,2024-01-03");
                    Assert.That(sent.Select(m => (string)m["text"]), Is.EqualTo(new[] { "阀门漏水" }));
                    Assert.That((string)sent[0]["receivename"], Is.EqualTo("李工,赵工"));
                    // A receiver is matched inside the comma-separated list, and read 0 keeps
                    // unread messages only.
                    Assert.That(Message(map.Name, "Query", "", "赵工", "2024-01-01,2024-01-31", read: "0").Select(m => (string)m["sendname"]), Is.EqualTo(new[] { "王工" }));
                    // The only message to this receiver is read, so the read 0 filter finds
                    // nothing and Success is "false".
                    Assert.That((string)Message(map.Name, "Query", "", "王工", "2024-01-01,2024-01-31", read: "0")[0]["Success"], Is.EqualTo("false"));

                    // The message is picked by its sender and exact time; text, read flag and
                    // media are all replaced.
                    Assert.That((string)Message(map.Name, "Modify", "王工", "", "2024-01-02 10:00:00", "已派工", "1,2", "1", "a.jpg")[0]["Success"], Is.EqualTo("true"));
                    JToken changed = Message(map.Name, "Query", "王工", "", "2024-01-01,2024-01-03")[0];
                    Assert.That((string)changed["text"] + "|" + (string)changed["read"] + "|" + (string)changed["media"], Is.EqualTo("已派工|1|a.jpg"));

                    Assert.That((string)Message(map.Name, "Delete", "王工", "", "2024-01-02 10:00:00", geometry: "1,2")[0]["Success"], Is.EqualTo("true"));
                    // Deleted above, so the same range now finds nothing; an empty time and an
                    // unknown type give their own messages.
                    Assert.That((string)Message(map.Name, "Query", "王工", "", "2024-01-01,2024-01-03")[0]["Message"], Is.EqualTo("查询交互信息失败,按所选条件无法查到信息"));
                    Assert.That((string)Message(map.Name, "Query", "李工", "", "")[0]["Message"], Is.EqualTo("查询交互信息失败,请填入查询时间"));
                    Assert.That((string)Message(map.Name, "Send", "李工", "", "")[0]["Message"], Is.EqualTo("类型错误"));
                }
                finally
                {
                    RemoveStores(map.Name);
                }
            }
            // An unknown service name is answered with plain text, not JSON, so the reply is
            // compared whole.
            Assert.That(Site.Get(Svc + "nosuchmap/InfoExchange/?sendname=a&receivename=&datetime=&text=&geometryType=&geometry=&inSR=1&read=&complete=&type=Query&media=&f=json"),
                Is.EqualTo("服务名nosuchmap无效"));
        }

        [Test]
        public void ProjectsAreKeptWithTheirFilesAndFoundByTimeAndState()
        {
            // A fresh guid per run keeps this project's folder apart from any left by other runs.
            string guid = "pm" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string files = Path.Combine(Root, "BufFile", "OutFiles", "UpLoadFiles", "ProjectManager", guid);
            using (var map = new OldMapService())
            {
                try
                {
                    JToken added = Project(map.Name, "Add", guid, "王工", "2024-02-01", "管网改造", "在建", "图纸.txt");
                    // The reply names each upload by its path relative to OutFiles:
                    // UpLoadFiles/ProjectManager, the guid, then the file name.
                    Assert.That(added[0]["upLoadFile"].Select(f => (string)f), Is.EqualTo(new[] { "UpLoadFiles/ProjectManager/" + guid + "/图纸.txt" }));

                    string boundary = "b" + Guid.NewGuid().ToString("N");
                    // A hand-built multipart body with one part named filedata holding the text
                    // "管线"; the closing boundary ends with "--".
                    string body = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"filedata\"; filename=\"图纸.txt\"\r\nContent-Type: text/plain\r\n\r\n管线\r\n--" + boundary + "--\r\n";
                    // Uploads are keyed by ProjectUID and not by map service, so the file lands in
                    // this project's folder.
                    Assert.That((bool)JToken.Parse(Site.Post(Svc + "UpLoad?ProjectUID=" + guid + "&f=json", body, "multipart/form-data; boundary=" + boundary))["success"], Is.True);
                    Assert.That(File.ReadAllText(Path.Combine(files, "图纸.txt")), Is.EqualTo("管线"));
                    // A ProjectUID of ".." is refused with an Errmsg instead of being used as a
                    // folder.
                    Assert.That((string)JToken.Parse(Site.Post(Svc + "UpLoad?ProjectUID=..&f=json", body, "multipart/form-data; boundary=" + boundary))["Errmsg"], Is.EqualTo("项目标识无效"));

                    // Project queries write the time range with "|" rather than the comma used for
                    // messages, and filter by state.
                    JToken found = Project(map.Name, "Query", "", "", "2024-01-01|2024-03-01", state: "在建");
                    Assert.That((string)found[0]["GUID"] + "|" + (string)found[0]["projectName"], Is.EqualTo(guid + "|管网改造"));
                    Assert.That(found[0]["upLoadFile"].Select(f => (string)f), Is.EqualTo(new[] { "UpLoadFiles/ProjectManager/" + guid + "/图纸.txt" }));
                    Assert.That((string)Project(map.Name, "Query", "", "", "2024-01-01|2024-03-01", state: "完工")[0]["Success"], Is.EqualTo("false"));

                    // Modify with the new state "完工" makes the query by that state, which found
                    // nothing before, return this project.
                    Assert.That((string)Project(map.Name, "Modify", guid, "王工", "", "管网改造", "完工")[0]["Success"], Is.EqualTo("true"));
                    Assert.That((string)Project(map.Name, "Query", "", "", "2024-01-01|2024-03-01", state: "完工")[0]["GUID"], Is.EqualTo(guid));

                    Assert.That((bool)JToken.Parse(Site.Get(Svc + "DeleteAccessory?ProjectUID=" + guid + "&FileName=" + Q("图纸.txt") + "&f=json"))["success"], Is.True);
                    Assert.That(File.Exists(Path.Combine(files, "图纸.txt")), Is.False);
                    // The file is already gone, so the second delete reports that it does not
                    // exist.
                    Assert.That((string)JToken.Parse(Site.Get(Svc + "DeleteAccessory?ProjectUID=" + guid + "&FileName=" + Q("图纸.txt") + "&f=json"))["Errmsg"], Is.EqualTo("文件不存在"));

                    Assert.That((string)Project(map.Name, "Delete", guid, "", "")[0]["Success"], Is.EqualTo("true"));
                    // Deleting the project also removes its upload folder.
                    Assert.That(Directory.Exists(files), Is.False);
                    Assert.That((string)Project(map.Name, "Check", guid, "", "")[0]["Message"], Is.EqualTo("类型不存在"));
                }
                finally
                {
                    RemoveStores(map.Name);
                    // Removes the folder when a failure stopped the test before the project was
                    // deleted.
                    if (Directory.Exists(files)) Directory.Delete(files, true);
                }
            }
        }

        [Test]
        public void DrawingsAreKeptByNameForTheirUser()
        {
            // A random user keeps drawings from other runs out of this user's list.
            string user = "u" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (var map = new OldMapService())
            {
                Assert.That(Site.Get(Svc + map.Name + "/InsertDynamicPainting?name=" + Q("方案一") + "&graphics=" + Q("{\"x\":1}") + "&userID=" + user), Does.Contain("<IsSuccess>true</IsSuccess>"));
                // A second drawing with the same name for the same user is refused.
                Assert.That(Site.Get(Svc + map.Name + "/InsertDynamicPainting?name=" + Q("方案一") + "&graphics=g&userID=" + user), Does.Contain("该方案名已存在"));
                // The insert takes a form POST as well as a GET.
                Assert.That(Site.Post(Svc + map.Name + "/InsertDynamicPainting", "name=" + Q("方案二") + "&graphics=g2&userID=" + user, "application/x-www-form-urlencoded"), Does.Contain("<IsSuccess>true</IsSuccess>"));

                string list = Site.Get(Svc + map.Name + "/GetDynamicPaintings?userID=" + user);
                // The reply is XML read as text; each drawing's ID is taken from its <ID> element
                // by a regular expression.
                string[] ids = System.Text.RegularExpressions.Regex.Matches(list, "<ID>(\\d+)</ID>").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).ToArray();
                Assert.That(ids.Length, Is.EqualTo(2));
                // The drawing added last is expected first in the list.
                Assert.That(list.IndexOf("方案二"), Is.LessThan(list.IndexOf("方案一")), "the newest first");

                Assert.That(Site.Post(Svc + map.Name + "/DeleteDynamicPainting", "ids=" + ids[0], "application/x-www-form-urlencoded"), Does.Contain("<IsSuccess>true</IsSuccess>"));
                Assert.That(Site.Get(Svc + map.Name + "/DeleteDynamicPainting?ids=" + ids[1]), Does.Contain("<IsSuccess>true</IsSuccess>"));
                Assert.That(Site.Get(Svc + map.Name + "/GetDynamicPaintings?userID=" + user), Does.Not.Contain("<ID>"));
            }
            Assert.That(Site.Get(Svc + "nosuchmap/GetDynamicPaintings?userID=" + user), Is.EqualTo("服务名nosuchmap无效"));
        }

        /// <summary>
        /// Sends a hand-built SOAP 1.1 envelope whose content is the base64 of the text's UTF-8
        /// bytes; filePath goes into the XML unescaped. A fault comes back with an error status, so
        /// the WebException branch reads its body as well; an exception with no response is not
        /// caught.
        /// </summary>
        private static string Upload(string filePath, string text, bool append)
        {
            var request = (HttpWebRequest)WebRequest.Create(Site.Root + "/Services/Peldavia_MapGISCitySvr_InfoExchange/UploadService.svc");
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers.Add("SOAPAction", "\"http://tempuri.org/IUploadService/ActionUpload\"");
            byte[] data = Encoding.UTF8.GetBytes("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><ActionUpload xmlns=\"http://tempuri.org/\"><filePath>"
                + filePath + "</filePath><fileContext>" + Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) + "</fileContext><isAppend>" + (append ? "true" : "false")
                + "</isAppend></ActionUpload></s:Body></s:Envelope>");
            using (var stream = request.GetRequestStream())
                stream.Write(data, 0, data.Length);
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                    return Site.Read(response);
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (var response = (HttpWebResponse)ex.Response)
                    return Site.Read(response);
            }
        }

        [Test]
        public void FilesAreUploadedBesideTheProgramAndAppended()
        {
            string name = "up" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".txt";
            // The upload path is relative to the web folder, so "App_Data\\" plus the name lands
            // here.
            string file = Path.Combine(Root, "web", "App_Data", name);
            try
            {
                Assert.That(Upload("App_Data\\" + name, "一", false), Does.Contain("ActionUploadResponse"));
                // isAppend true adds to the file, giving "一二"; the call after it with false
                // replaces the content with "三".
                Assert.That(Upload("App_Data\\" + name, "二", true), Does.Contain("ActionUploadResponse"));
                Assert.That(File.ReadAllText(file), Is.EqualTo("一二"));
                Assert.That(Upload("App_Data\\" + name, "三", false), Does.Contain("ActionUploadResponse"));
                Assert.That(File.ReadAllText(file), Is.EqualTo("三"));
                // A path leading out of the program's folder is refused.
                Assert.That(Upload("..\\" + name, "x", false), Does.Contain("文件路径无效"));
            }
            finally
            {
                if (File.Exists(file)) File.Delete(file);
            }
        }
    }
}
