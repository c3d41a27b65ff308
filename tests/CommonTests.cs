/*
 * Tests the common service's jobs that keep their data in the main database or in files under the
 * server's temporary folder. Each test inserts its own rows with unique names, then checks the
 * answers, the stored files and the error messages. The internal helpers build requests on the
 * shared service path, parse every answer as JSON and read the message of a fault. CommonSyncTests
 * imports these helpers statically, so changes to them affect both fixtures. Coordinate transforms
 * run asynchronously and are awaited by polling their status.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using CityServer.Common.supportClasses;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 012_CityServerCommon at rest/services/common.svc: the jobs kept in the main database and in
    /// files (map marks, complex items, show areas, saved conditions, knowledge, project management,
    /// meter books, special places and meter projects, equipment info, rolling display, coordinate
    /// transform), on data each test puts in itself.
    /// </summary>
    [TestFixture]
    public class CommonTests
    {
        /// <summary>
        /// Path of the service under the site; every request helper prefixes it.
        /// </summary>
        internal const string Service = "/rest/services/common.svc";

        /// <summary>
        /// Folder two levels above the test directory where the server writes exports, uploads and
        /// coordinate files. Tests open the files the server reports relative to it.
        /// </summary>
        internal static readonly string CityTemp = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "CityTemp", "default"));

        /// <summary>
        /// Appends the first 8 of the 32 hex digits of a new GUID, for example u followed by eight
        /// hex digits. Data from repeated runs against the same database therefore does not
        /// collide.
        /// </summary>
        internal static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// Percent-encodes a value, such as Chinese text or JSON, for use in a query string or form
        /// body.
        /// </summary>
        internal static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>
        /// Sends a GET and parses the body as JSON. A body that is not JSON throws here, so plain
        /// answers must come back as JSON strings or numbers.
        /// </summary>
        internal static JToken Get(string operation)
        {
            return JToken.Parse(Site.Get(Service + "/" + operation));
        }

        /// <summary>
        /// Posts the form as application/x-www-form-urlencoded, so values inside it need Q wherever
        /// they contain reserved characters.
        /// </summary>
        internal static JToken Post(string operation, string form)
        {
            return JToken.Parse(Site.Post(Service + "/" + operation, form, "application/x-www-form-urlencoded"));
        }

        /// <summary>
        /// Reads error.message from a fault answer; it yields null when the answer has no such
        /// token.
        /// </summary>
        internal static string Fault(JToken answer)
        {
            return (string)answer.SelectToken("error.message");
        }

        [Test]
        public void MarksInTheDatabaseAreAddedSeenByRangeAndPermissionPagedAndRemoved()
        {
            string owner = Unique("u"), other = Unique("u");
            // Adding the same name again for the same owner is refused, and an empty name is
            // refused as incomplete.
            Assert.That((string)Get("AddMapMark?gonghao=" + owner + "&markName=a&geometry=" + Q("{\"x\":1,\"y\":1}") + "&geometryType=civGeometryPoint"), Is.EqualTo("添加成功"));
            Assert.That((string)Post("AddMapMark", "gonghao=" + owner + "&markName=a"), Is.EqualTo("添加失败，标注名称已存在"));
            Assert.That((string)Get("AddMapMark?gonghao=" + owner + "&markName="), Is.EqualTo("添加失败，信息不完整"));
            // Marks added through AddMapMark3 carry a permission. pub is public at (10,10); own is
            // private, a line from (20,20) to (90,90); far is public at (500,500).
            int shared = (int)Get("AddMapMark3?gonghao=" + owner + "&markName=pub&station=s1&geometry=" + Q("{\"x\":10,\"y\":10}") + "&geometryType=civGeometryPoint&symbol=red&permission=" + Q("公有"))["data"];
            Get("AddMapMark3?gonghao=" + owner + "&markName=own&station=s1&geometry=" + Q("{\"paths\":[[[20,20],[90,90]]]}") + "&geometryType=civGeometryPolyline&permission=" + Q("私有"));
            Get("AddMapMark3?gonghao=" + owner + "&markName=far&station=s1&geometry=" + Q("{\"x\":500,\"y\":500}") + "&geometryType=civGeometryPoint&permission=" + Q("公有"));

            // The envelope spans 0 to 50 on both axes. It holds a, pub and part of own's line, but
            // not far.
            string envelope = Q("{\"xmin\":0,\"ymin\":0,\"xmax\":50,\"ymax\":50}");
            // Another user sees only public marks inside the envelope: a, added without a
            // permission, and the private own are hidden. The owner sees all three, in order of
            // creation.
            JToken seen = Get("GetMapMarkList3?gonghao=" + owner + "&currentUser=" + other + "&geometry=" + envelope + "&geometryType=civGeometryEnvelope");
            Assert.That(seen.Select(m => (string)m["name"]), Is.EqualTo(new[] { "pub" }));
            Assert.That(Get("GetMapMarkList3?gonghao=" + owner + "&currentUser=" + owner + "&geometry=" + envelope + "&geometryType=civGeometryEnvelope").Select(m => (string)m["name"]), Is.EqualTo(new[] { "a", "pub", "own" }));
            // The owner has four marks in total, including far, which lies outside the envelope.
            Assert.That(Get("GetMapMarkList?gonghao=" + owner).Count(), Is.EqualTo(4));

            // Four marks at three per page leave one row on page 2; page index 0 is refused.
            JToken page = Get("GetMapMarkListByPaging?gonghao=" + owner + "&pageIndex=2&pageSize=3&markType=&keyWords=&createMan=");
            Assert.That((int)page["total"], Is.EqualTo(4));
            Assert.That(page["rows"].Count(), Is.EqualTo(1));
            Assert.That(Fault(Get("GetMapMarkListByPaging?gonghao=" + owner + "&pageIndex=0&pageSize=3")), Is.EqualTo("分页参数无效"));
            // For another user, the full local list includes the public marks regardless of range,
            // far included, but not the private one.
            Assert.That(Get("GetAllMapMarkToLocal?gonghao=" + other).Select(m => (string)m["name"]), Does.Contain("pub").And.Contain("far").And.No.Contain("own"));

            // Removing by id succeeds once; a second removal reports that the mark no longer
            // exists.
            Assert.That((bool)Get("RemoveMapMark3?id=" + shared)["success"], Is.True);
            Assert.That(Fault(Get("RemoveMapMark3?id=" + shared)), Is.EqualTo("删除失败，标注不存在"));
            Assert.That((string)Get("RemoveMapMark?gonghao=" + owner + "&markName=a"), Is.EqualTo("删除成功"));
        }

        [Test]
        public void MarksInTheServerFileAreAddedFoundExportedAndRemoved()
        {
            string owner = Unique("u"), station = Unique("s");
            // AddMapMark2 keeps marks in a per-user file on the server; the returned data is the
            // new mark's id.
            int id = (int)Post("AddMapMark2", "gonghao=" + owner + "&markName=" + Q("阀门1") + "&station=" + station + "&geometry=" + Q("{\"x\":3,\"y\":4}") + "&geometryType=civGeometryPoint&symbol=v&permission=" + Q("公有"))["data"];
            Get("AddMapMark2?gonghao=" + owner + "&markName=b&station=" + station + "&geometry=" + Q("{\"x\":30,\"y\":40}") + "&geometryType=civGeometryPoint&permission=" + Q("私有"));
            // A job number containing ../ is refused as invalid.
            Assert.That(Fault(Get("AddMapMark2?gonghao=" + Q("../x") + "&markName=b")), Is.EqualTo("添加失败，工号无效"));

            // A user other than the owner sees only the station's public mark, and admin finds it
            // by keyword.
            Assert.That(Get("GetMapMarkList2?station=" + station + "&currentUser=someone").Select(m => (string)m["name"]), Is.EqualTo(new[] { "阀门1" }));
            Assert.That(Get("GetMapMarkList2?station=" + station + "&keyWords=" + Q("阀门") + "&currentUser=admin").Count(), Is.EqualTo(1));
            // The owner's config file lists both marks.
            Assert.That(Get("GetAllMapMarkConfigFile").First(f => (string)f["gonghao"] == owner)["marks"].Count(), Is.EqualTo(2));

            // The export goes under CityTemp, in the reported subfolder and file name. The sheet
            // has a header row plus one row per mark, so LastRowNum is 2, and column 1 holds the
            // station.
            JToken export = Get("GetMapMarkListExport?station=" + station + "&currentUser=admin");
            Assert.That((bool)export["success"], Is.True);
            using (var fs = File.OpenRead(Path.Combine(CityTemp, (string)export["subFolder"], (string)export["fileName"])))
            {
                var sheet = new HSSFWorkbook(fs).GetSheetAt(0);
                Assert.That(sheet.LastRowNum, Is.EqualTo(2));
                Assert.That(sheet.GetRow(1).GetCell(1).StringCellValue, Is.EqualTo(station));
            }
            // A station with no marks gives success false rather than an empty file.
            Assert.That((bool)Get("GetMapMarkListExport?station=" + Unique("none"))["success"], Is.False);

            Assert.That((bool)Post("RemoveMapMark2", "id=" + id)["success"], Is.True);
            Assert.That(Fault(Get("RemoveMapMark2?id=" + id)), Is.EqualTo("删除失败，标注不存在"));
            // A non-numeric id gets its own error, separate from the one for a missing mark.
            Assert.That(Fault(Get("RemoveMapMark2?id=x")), Is.EqualTo("删除失败，标注ID无效"));
        }

        [Test]
        public void ComplexItemsKeepTheirFloorPicturesAndFiles()
        {
            string name = Unique("楼");
            // AddComplexItem answers the new id as a bare number; an empty name gives -1 rather
            // than a fault.
            int id = (int)Get("AddComplexItem?name=" + Q(name) + "&floor=12&underground=2&geometry=" + Q("{\"x\":1,\"y\":2}") + "&userId=7&userName=u&address=a&organization=o&master=m&description=d");
            Assert.That((int)Get("AddComplexItem?name=&floor=1"), Is.EqualTo(-1));
            // The POST body becomes the file's content, and the path in data.path is relative to
            // CityTemp.
            JToken picture = Post("UploadFloorPicture?id=" + id + "&floor=3&title=" + Q("三层") + "&fileName=f3.png&userName=u", "PICTURE");
            JToken file = Post("UploadComplexFile?id=" + id + "&type=doc&size=4&userName=u&fileName=plan.txt", "PLAN");
            Assert.That(File.ReadAllText(Path.Combine(CityTemp, (string)picture["data"]["path"])), Is.EqualTo("PICTURE"));
            // An unknown complex id is refused with an error.
            Assert.That(Fault(Post("UploadFloorPicture?id=999999&floor=3&title=t&fileName=f.png&userName=u", "x")), Is.EqualTo("上传失败，复合体不存在或没有文件名"));

            // The update answers 1. The item then shows the new floor count together with its
            // picture and file.
            Assert.That((int)Post("UpdateComplexItemPost", "id=" + id + "&name=" + Q(name) + "&floor=13&underground=2"), Is.EqualTo(1));
            JToken item = JArray.Parse(Site.Get(Service + "/GetComplexItems?id=" + id)).Single();
            Assert.That((string)item["floor"], Is.EqualTo("13"));
            Assert.That((string)item["pictures"][0]["title"], Is.EqualTo("三层"));
            Assert.That((string)item["files"][0]["fileName"], Is.EqualTo("plan.txt"));

            // Deleting a picture removes its file, and deleting the item removes its remaining
            // files. A second delete answers false, and the item list is then empty.
            Assert.That((bool)Get("DelFloorPicture?id=" + picture["data"]["id"]), Is.True);
            Assert.That(File.Exists(Path.Combine(CityTemp, (string)picture["data"]["path"])), Is.False);
            Assert.That((bool)Get("DelComplexItem?id=" + id), Is.True);
            Assert.That(File.Exists(Path.Combine(CityTemp, (string)file["data"]["path"])), Is.False);
            Assert.That((bool)Get("DelComplexItem?id=" + id), Is.False);
            Assert.That(Get("GetComplexItems?id=" + id).Count(), Is.EqualTo(0));
        }

        [Test]
        public void ShowAreasAreKeptPerUserWithTheirLayers()
        {
            string user = Unique("u");
            // A closed ring. The area must be a polygon with rings; the point shape below is
            // refused.
            string area = Q("{\"rings\":[[[0,0],[10,0],[10,10],[0,0]]]}");
            // Layers keep their where clause, and the list returns it unchanged.
            Assert.That((bool)Get("AddMapShowArea?name=" + Q("城区") + "&gonghao=" + user + "&area=" + area + "&layers=" + Q("[{\"id\":3,\"name\":\"管线\",\"where\":\"管径>100\"}]"))["success"], Is.True);
            // A show area's name must be unique per user.
            Assert.That(Fault(Post("AddMapShowArea", "name=" + Q("城区") + "&gonghao=" + user + "&area=" + area)), Is.EqualTo("该名称的显示范围已存在"));
            Assert.That(Fault(Get("AddMapShowArea?name=b&gonghao=" + user + "&area=" + Q("{\"x\":1}"))), Is.EqualTo("显示范围格式不正确"));

            JToken areas = Get("GetMapShowAreaList?gonghao=" + user);
            // The second vertex of the first ring is (10,0), so its X is 10.
            Assert.That((double)areas[0]["area"]["rings"][0][1][0], Is.EqualTo(10));
            Assert.That((string)areas[0]["layers"][0]["where"], Is.EqualTo("管径>100"));
            // Removing works once; removing again reports the area missing.
            Assert.That((bool)Post("RemoveMapShowArea", "gonghao=" + user + "&name=" + Q("城区"))["success"], Is.True);
            Assert.That(Fault(Get("RemoveMapShowArea?gonghao=" + user + "&name=" + Q("城区"))), Is.EqualTo("显示范围不存在"));
        }

        [Test]
        public void SqlAndStatisticsConditionsAreSavedOverwrittenAndDeleted()
        {
            string user = Unique("u");
            // Saving under the same name replaces the condition, so only the second one remains.
            Get("SaveSqlConditionData?gonghao=" + user + "&name=big&condition=" + Q("管径 > 100 and 材质 = 'PE'"));
            Post("SaveSqlConditionData", "gonghao=" + user + "&name=big&condition=" + Q("管径 > 200"));
            JToken conditions = Get("GetSqlConditionData?gonghao=" + user);
            Assert.That(conditions.Select(c => (string)c["condition"]), Is.EqualTo(new[] { "管径 > 200" }));
            // An empty condition is refused.
            Assert.That(Fault(Get("SaveSqlConditionData?gonghao=" + user + "&name=x&condition=")), Is.EqualTo("工号、名称和条件不能为空"));
            Assert.That((bool)Get("DelSqlConditionData?gonghao=" + user + "&name=big")["success"], Is.True);
            // Deleting works once; a second delete reports the condition missing.
            Assert.That(Fault(Get("DelSqlConditionData?gonghao=" + user + "&name=big")), Is.EqualTo("查询表达式不存在"));

            // Statistics conditions keep the layer, the statistics JSON and the group-by fields.
            // Leaving out the statistics is refused.
            Post("SaveStatisticsConditionData", "gonghao=" + user + "&name=s&layerName=" + Q("管线") + "&outStatistics=" + Q("[{\"field\":\"长度\",\"type\":\"sum\"}]") + "&groupByFieldsForStatistics=" + Q("材质"));
            JToken statistics = Get("GetStatisticsConditionData?gonghao=" + user).Single();
            Assert.That((string)statistics["groupByFieldsForStatistics"], Is.EqualTo("材质"));
            Assert.That(Fault(Get("SaveStatisticsConditionData?gonghao=" + user + "&name=s&layerName=" + Q("管线"))), Is.EqualTo("工号、名称、图层和统计字段不能为空"));
            Assert.That((bool)Get("DelStatisticsConditionData?gonghao=" + user + "&name=s")["success"], Is.True);
        }

        [Test]
        public void KnowledgeIsFiledUnderClassesFoundAndReadInTheOrderAsked()
        {
            string client = Unique("c"), user = Unique("g");
            // The job number is registered with a name in FLOW_USERS, and knowledge answers show
            // that name as author.
            Execute("insert into FLOW_USERS(名称, 工号) values(@p0, @p1)", "张工", user);
            // Classes are unique per client; the id in data files the knowledge below.
            int classify = (int)Get("AddKnowledgeClassify?classify=" + Q("抢修") + "&client=" + client)["data"];
            Assert.That(Fault(Post("AddKnowledgeClassify", "classify=" + Q("抢修") + "&client=" + client)), Is.EqualTo("知识类型已存在"));
            // Attachment ids and names are paired by position, here 11 with a.pdf and 12 with
            // b.pdf. A count mismatch is refused.
            int first = (int)Get("AddKnowledge?classifyId=" + classify + "&gonghao=" + user + "&title=" + Q("关阀") + "&content=" + Q("先关上游阀门") + "&attechmentIds=11,12&attechments=a.pdf,b.pdf")["data"];
            int second = (int)Post("AddKnowledge", "classifyId=" + classify + "&gonghao=" + user + "&title=" + Q("排气") + "&content=x")["data"];
            Assert.That(Fault(Get("AddKnowledge?classifyId=" + classify + "&title=t&attechmentIds=1,2&attechments=a.pdf")), Is.EqualTo("附件ID与附件名称不对应"));
            // A class id that does not exist is refused.
            Assert.That(Fault(Get("AddKnowledge?classifyId=999999&title=t")), Is.EqualTo("知识类型不存在"));

            // The keyword matches only the first item's content, 先关上游阀门.
            Assert.That(Get("GetKnowledgeIds?client=" + client + "&keywords=" + Q("阀门")).Select(i => (int)i), Is.EqualTo(new[] { first }));
            // Items come back in the order of the ids asked, second first. The first item's
            // attachments are keyed by id.
            JToken read = Get("GetKnowledgeByIds?knowledgeIds=" + second + "," + first);
            Assert.That(read.Select(k => (int)k["id"]), Is.EqualTo(new[] { second, first }));
            Assert.That((string)read[1]["author"], Is.EqualTo("张工"));
            Assert.That((string)read[1]["attechment"]["12"], Is.EqualTo("b.pdf"));

            Get("UpdateKnowledge?knowledgeId=" + second + "&classifyId=" + classify + "&title=" + Q("排气阀") + "&content=y");
            Assert.That((string)Get("GetKnowledgeByIds?knowledgeIds=" + second)[0]["title"], Is.EqualTo("排气阀"));
            // A class that still holds knowledge cannot be deleted. Once both items are deleted
            // and the class is renamed, deletion succeeds.
            Assert.That(Fault(Get("DeleteKnowledgeClassify?classifyId=" + classify)), Is.EqualTo("该类型下还有知识，不能删除"));
            Get("DeleteKnowledge?knowledgeId=" + first);
            Post("DeleteKnowledge", "knowledgeId=" + second);
            Get("UpdateKnowledgeClassify?classifyId=" + classify + "&classify=" + Q("维修"));
            Assert.That((string)Get("GetKnowledgeClassifyList?client=" + client).Single()["classify"], Is.EqualTo("维修"));
            Assert.That((bool)Get("DeleteKnowledgeClassify?classifyId=" + classify)["success"], Is.True);
        }

        [Test]
        public void ProjectsAreCreatedListedByStateChangedAndRefusedPublishingWithoutTheirMapService()
        {
            string no = Unique("P");
            // Inserting with an empty map service name succeeds; a second insert with the same
            // task number is refused.
            Assert.That((bool)Get("ProjectOperation?type=insert&AssignmentID=" + no + "&ProjectName=" + Q("东路改管") + "&AssBeginTime=2026-05-01&Construction=c&ProjectManager=m&Linkman=l&LinkmanNum=1&AssignmentPrjMan=a&ProjectContent=p&Remark=r&mapServerName=")["IsSuccess"], Is.True);
            Assert.That((string)Get("ProjectOperation?type=insert&AssignmentID=" + no)["Msg"], Is.EqualTo("该任务编号已存在，请更换"));
            Get("ProjectOperation?type=update&AssignmentID=" + no + "&ProjectName=" + Q("东路换管"));
            // Paging top:5 with a where clause finds the renamed project; a non-numeric mid page
            // is refused.
            JToken found = Get("GetProjectData?Paging=top:5&Type=new&Where=" + Q("AssignmentID = '" + no + "'"));
            Assert.That((string)found["listInfo"][0]["ProjectName"], Is.EqualTo("东路换管"));
            Assert.That((string)Get("GetProjectData?Paging=mid:x&Type=new&Where=")["Msg"], Does.StartWith("分页参数不正确"));
            // Publishing needs an existing map service, and the failure message carries the
            // reason.
            Assert.That((string)Get("ProjectOperation?type=publish&AssignmentID=" + no + "&mapServerName=nosuch")["Msg"], Is.EqualTo("任务发布失败,原因：数据服务不存在：nosuch"));
            Assert.That((bool)Get("ProjectOperation?type=delete&AssignmentID=" + no)["IsSuccess"], Is.True);
            // After deletion, the query answers with a message rather than an empty list.
            Assert.That((string)Get("GetProjectData?Type=new&Where=" + Q("AssignmentID = '" + no + "'"))["Msg"], Is.EqualTo("查询结果为0"));
        }

        [Test]
        public void MeterBooksAreKeptOverviewedAndTheirReadingWorkloadCounted()
        {
            string book1 = Unique("B"), book2 = Unique("B"), team = Unique("班");
            // A random department id keeps this run's team apart from earlier rows in bumen.
            int teamId = new Random().Next(100000, 999999);
            // The operation type is spelled creat; any other type, such as move, is refused.
            Assert.That((bool)Get("OperateMeterBook?type=creat&bookNumber=" + book1 + "&reporter=r&centerPoint=1,1&geometry=g&area=2.5")["IsSuccess"], Is.True);
            Get("OperateMeterBook?type=creat&bookNumber=" + book2 + "&reporter=r&centerPoint=&geometry=&area=1.5");
            Assert.That((string)Get("OperateMeterBook?type=creat&bookNumber=" + book1)["Msg"], Is.EqualTo("该抄表册号已存在"));
            Assert.That((string)Get("OperateMeterBook?type=move&bookNumber=" + book1)["Msg"], Does.StartWith("操作类型不正确"));
            // The center point is returned under 区域中心坐标.
            Assert.That((string)Get("QueryList?MeterBook=" + book1)["List"][0]["区域中心坐标"], Is.EqualTo("1,1"));
            // The book with a geometry reads 已绘制 and the one without reads 未绘制, in the order of
            // the ids asked.
            Assert.That(Get("QueryDetailInfo?IDs=" + book1 + "," + book2)["list"].Select(b => (string)b["state"]), Is.EqualTo(new[] { "已绘制", "未绘制" }));

            // Both books are assigned to the team through ruhujihua's rh_yys_id, which the
            // overview groups by.
            Execute("insert into bumen(bm_id, bm_mc, bm_sfhqz) values(@p0, @p1, '1')", teamId, team);
            Execute("insert into ruhujihua(rh_id, rh_yys_id) values(@p0, @p1)", book1, teamId);
            Execute("insert into ruhujihua(rh_id, rh_yys_id) values(@p0, @p1)", book2, teamId);
            Assert.That(Get("QueryOverviewInfo")["list"].First(t => (string)t["className"] == team)["bookNumber"].Select(b => (string)b), Is.EquivalentTo(new[] { book1, book2 }));
            // Readings: 李 reads h1 and h2 in book1 (30 and 10). 王 reads h3 in book2 on March 31
            // (20) and again on April 1 (99), which falls outside March.
            string reading = "insert into 抄表记录(抄表册号, 户号, 抄表员, 抄表日期, 用气量) values(@p0, @p1, @p2, @p3, @p4)";
            Execute(reading, book1, "h1", "李", "2026-03-02 10:00:00", 30.0);
            Execute(reading, book1, "h2", "李", "2026-03-02 11:00:00", 10.0);
            Execute(reading, book2, "h3", "王", "2026-03-31 09:00:00", 20.0);
            Execute(reading, book2, "h3", "王", "2026-04-01 09:00:00", 99.0);

            // For the team in March: area 2.5 + 1.5 = 4.0, households h1, h2 and h3 = 3, and
            // average usage (30 + 10 + 20) / 3 = 20. The 09:00 reading on the end date counts, so
            // the end date covers the whole day.
            JToken teams = Get("StatWorkload?ClassName=&startDate=2026-03-01&endDate=2026-03-31")["list"].First(t => (string)t["名称"] == team);
            Assert.That((double)teams["抄表区域面积"], Is.EqualTo(4.0));
            Assert.That((int)teams["抄表户数"], Is.EqualTo(3));
            Assert.That((double)teams["平均用气量"], Is.EqualTo(20.0));
            // Naming the team lists its readers: 李 with 30 + 10 = 40 and 王 with 20, the April
            // reading left out.
            JToken readers = Get("StatWorkload?ClassName=" + Q(team) + "&startDate=2026-03-01&endDate=2026-03-31")["list"];
            Assert.That(readers.Select(r => (string)r["名称"] + (double)r["总用气量"]), Is.EquivalentTo(new[] { "李40", "王20" }));
            // An unparseable start date is refused.
            Assert.That((string)Get("StatWorkload?startDate=x&endDate=2026-03-31")["Msg"], Is.EqualTo("起止日期不正确"));
            Assert.That((bool)Get("OperateMeterBook?type=delete&bookNumber=" + book2)["IsSuccess"], Is.True);
        }

        [Test]
        public void OrdersAreCountedByTheServicePlaceTheyLieIn()
        {
            string place = Unique("所"), type = Unique("T");
            // A square service place from (1000,1000) to (1010,1010).
            Execute("insert into ServicePlaceInfo(Name, State, Geometry) values(@p0, '1', @p1)", place, "{\"rings\":[[[1000,1000],[1010,1000],[1010,1010],[1000,1010]]]}");
            string order = "insert into OrderDetailInfo(工单编号, 工单类型, 工单创建日期, X, Y) values(@p0, @p1, @p2, @p3, @p4)";
            // o1 and o2 lie inside the square and o3 outside. The count is therefore 2, and the
            // coordinates are joined as x,y pairs separated by semicolons.
            Execute(order, "o1", type, "2026-06-01 10:00:00", 1005.0, 1005.0);
            Execute(order, "o2", type, "2026-06-02 10:00:00", 1001.0, 1002.0);
            Execute(order, "o3", type, "2026-06-02 10:00:00", 2000.0, 2000.0);
            JToken result = Get("StatOrderService?startTime=2026-06-01&endTime=2026-06-30&servicePlace=" + Q(place) + "&type=" + type)["resultList"].Single();
            Assert.That((int)result["数量"], Is.EqualTo(2));
            Assert.That((string)result["坐标"], Is.EqualTo("1005,1005;1001,1002"));
            // A range with no orders gives a message rather than a zero count.
            Assert.That((string)Get("StatOrderService?startTime=2026-07-01&endTime=2026-07-30&servicePlace=" + Q(place) + "&type=" + type)["Msg"], Is.EqualTo("所选日期内没有工单信息,请更改条件后重试"));
        }

        [Test]
        public void SpecialPlacesAndMeterProjectsAreAddedFoundChangedAndDeleted()
        {
            string place = Unique("医院");
            // For add, fields are separated by commas and values by colons.
            Assert.That((bool)Get("SpecialPlaceOper?fields=" + Q("名称,类型,地址") + "&values=" + Q(place + ":医院:东路1号") + "&operType=add")["isSuccess"], Is.True);
            // For modify, fields and values are both colon-separated, and the test expects the
            // named place to get the new address.
            Get("SpecialPlaceOper?fields=" + Q("名称:地址") + "&values=" + Q(place + ":东路2号") + "&operType=modify");
            JToken found = Get("QuerySpecialPlace?key=" + Q(place));
            // The query answers a comma-separated field list and rows as arrays, so the address
            // column is found by name.
            int address = Array.IndexOf(((string)found["fields"]).Split(','), "地址");
            Assert.That((string)found["list"][0][address], Is.EqualTo("东路2号"));
            // A field list containing anything other than a field name, such as ;drop, is refused.
            Assert.That((string)Get("SpecialPlaceOper?fields=" + Q("名称;drop") + "&values=x&operType=delete")["msg"], Is.EqualTo("错误的字段名，请重试"));
            Assert.That((bool)Get("SpecialPlaceOper?fields=" + Q("名称") + "&values=" + Q(place) + "&operType=delete")["isSuccess"], Is.True);
            // After deletion, the query answers with a message.
            Assert.That((string)Get("QuerySpecialPlace?key=" + Q(place))["msg"], Is.EqualTo("没有查询到相应结果"));

            string name = Unique("项目");
            // The new project's ID is returned. A second project with the same name but 20 users
            // is added next to test range filtering.
            int id = (int)Get("AddMeterProject?Name=" + Q(name) + "&Type=t&UserNum=120&BoxNum=6&Area=" + Q("1,1,2,2") + "&Schedule=10%")["ID"];
            Get("AddMeterProject?Name=" + Q(name) + "&Type=t&UserNum=20&BoxNum=1&Area=a&Schedule=");
            // Non-integer user or box counts are refused.
            Assert.That((string)Get("AddMeterProject?Name=" + Q(name) + "&Type=t&UserNum=many&BoxNum=1&Area=a")["Msg"], Is.EqualTo("参数不能为空，户数和采集盒数应为整数"));
            // UserNum=100,200 is a range, which matches 120 but not 20.
            Assert.That(Get("QueryMeterProject?Name=" + Q(name) + "&UserNum=100,200&Paging=")["ResultList"].Select(p => (int)p["ID"]), Is.EqualTo(new[] { id }));
            // The schedule edit applies to one id; the box count of 6 then finds only the first
            // project.
            Get("EditMeterProject?ID=" + id + "&Schedule=50%");
            Assert.That((string)Get("QueryMeterProject?Name=" + Q(name) + "&BoxNum=6")["ResultList"][0]["Schedule"], Is.EqualTo("50%"));
            // Paging without a number is refused. Deleting one id answers a count of 1, while an
            // id list with a non-number is refused.
            Assert.That((string)Get("QueryMeterProject?Name=" + Q(name) + "&Paging=top")["Msg"], Does.StartWith("分页参数不正确"));
            Assert.That((int)Get("DeleteMeterProjects?IDs=" + id)["RcdNum"], Is.EqualTo(1));
            Assert.That((string)Get("DeleteMeterProjects?IDs=1,x")["Msg"], Is.EqualTo("IDs不能为空"));
        }

        [Test]
        public void EquipmentInfoOfAnEventIsReplacedListedExportedAndItsLifeCycleKept()
        {
            string eventNum = Unique("E"), pipe = Unique("p"), valve = Unique("v");
            // Two devices for one event: a pipe with a material, and a valve.
            string infos = "[{\"id\":\"" + pipe + "\",\"name\":\"管\",\"type\":\"管道\",\"pipeMaterial\":\"PE\"},{\"id\":\"" + valve + "\",\"name\":\"阀\",\"type\":\"阀门\"}]";
            // The first sync stores both and answers 2. Syncing again with just the renamed pipe
            // replaces the event's list, leaving only 新管.
            JToken status = Post("SyncEquitmentInfo", "eventNum=" + eventNum + "&infos=" + Q(infos) + "&pipeLine=" + Q("[{\"layerName\":\"给水管线\",\"oid\":\"" + pipe + "\"}]") + "&nonPipeLine=");
            Assert.That((string)status["info"], Is.EqualTo("2"));
            Get("SyncEquitmentInfo?eventNum=" + eventNum + "&infos=" + Q("[{\"id\":\"" + pipe + "\",\"name\":\"新管\",\"type\":\"管道\"}]"));
            Assert.That(Get("GetEquitmentInfoList?eventNum=" + eventNum)["getMe"].Select(e => (string)e["name"]), Is.EqualTo(new[] { "新管" }));
            // A device without an id is refused.
            Assert.That((string)Get("SyncEquitmentInfo?eventNum=" + eventNum + "&infos=" + Q("[{\"name\":\"x\"}]"))["errMsg"], Is.EqualTo("没有设备信息或设备没有编号"));
            // Each sync of the pipe adds a life-cycle entry, so the two syncs leave two 入库
            // entries.
            Assert.That(Get("LifeCycleQuery?guid=" + pipe)["getMe"].Select(l => (string)l["oprType"]), Is.EqualTo(new[] { "入库", "入库" }));
            // The export's first data row shows the current device name.
            using (var stream = new MemoryStream(Site.GetBytes(Service + "/ExportEquitmentInfo?eventNum=" + eventNum)))
                Assert.That(new HSSFWorkbook(stream).GetSheetAt(0).GetRow(1).GetCell(1).StringCellValue, Is.EqualTo("新管"));
        }

        [Test]
        public void RollingDisplayShowsTheClientsCurrentMessagesInOrder()
        {
            string client = Unique("c");
            string sql = "insert into CIV_ROLLINGDISPLAY(CLIENT, CONTENT, STARTTIME, ENDTIME, ORDERID) values(@p0, @p1, @p2, @p3, @p4)";
            // second started yesterday with no end; first has no start and ends tomorrow; over
            // ended yesterday. Only the first two are current, ordered by ORDERID 1 then 2.
            Execute(sql, client, "second", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"), null, 2);
            Execute(sql, client, "first", null, DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"), 1);
            Execute(sql, client, "over", null, DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"), 0);
            Assert.That(Get("GetRollingDisplay?client=" + client).Select(m => (string)m["content"]), Is.EqualTo(new[] { "first", "second" }));
        }

        [Test]
        public void CoordinateFilesAreProjectedAndBack()
        {
            // Input files go into the transformer's folder under CityTemp, where the service looks
            // them up by name.
            string folder = Path.Combine(CityTemp, CityServer.Common.CoordsFileTransformer.Folder);
            Directory.CreateDirectory(folder);
            string name = Unique("pts");
            File.WriteAllText(Path.Combine(folder, name + ".csv"), "名称,X,Y\nA,114.5,30.6\nB,113.8,30.1\n");
            // The request only starts the job; Finished waits for its result.
            Assert.That((bool)Get("CoordsTransformation?fileName=" + name + ".csv&ellipsoidType=CGCS2000&middleLine=114&xoffset=0&yoffset=0&to=xy")["success"], Is.True);
            JToken state = Finished(name + ".csv");
            Assert.That((bool)state["success"], Is.True, (string)state["message"]);
            string[] projected = File.ReadAllLines(Path.Combine(folder, (string)state["resultFile"]));
            Assert.That(projected[0], Is.EqualTo("名称,X,Y,转换X,转换Y"));
            string[] a = projected[1].Split(',');
            // Point A lies half a degree east of the central meridian 114. At latitude 30.6 that
            // is about 111.32 × 0.5 × cos 30.6° ≈ 47.9 km, added to the 500000 m false easting.
            // The 300 m tolerance allows for the projection's scale.
            Assert.That(double.Parse(a[3]), Is.EqualTo(500000 + 47900).Within(300));

            // The projected X and Y of both points form a new file, which is transformed back to
            // longitude and latitude.
            File.WriteAllLines(Path.Combine(folder, name + "b.csv"), new[] { "X,Y" }.Concat(projected.Skip(1).Select(l => l.Split(',')[3] + "," + l.Split(',')[4])));
            Get("CoordsTransformation?fileName=" + name + "b.csv&ellipsoidType=CGCS2000&middleLine=114&xoffset=0&yoffset=0&to=bl");
            // Line index 2 is point B. Its result columns 2 and 3 must give back 113.8 and 30.1 to
            // within 1e-6.
            string[] back = File.ReadAllLines(Path.Combine(folder, (string)Finished(name + "b.csv")["resultFile"]))[2].Split(',');
            Assert.That(double.Parse(back[2]), Is.EqualTo(113.8).Within(1e-6));
            Assert.That(double.Parse(back[3]), Is.EqualTo(30.1).Within(1e-6));

            // An unknown ellipsoid is refused by name, and a path leaving the folder is answered
            // as a missing file.
            Assert.That(Fault(Get("CoordsTransformation?fileName=" + name + ".csv&ellipsoidType=Mars&middleLine=114&xoffset=0&yoffset=0&to=xy")), Is.EqualTo("未知的椭球类型Mars"));
            Assert.That(Fault(Get("CoordsTransformation?fileName=" + Q("../x.csv") + "&ellipsoidType=CGCS2000&middleLine=114&xoffset=0&yoffset=0&to=xy")), Is.EqualTo("文件不存在：../x.csv"));
            File.WriteAllText(Path.Combine(folder, name + "c.csv"), "X,Y\n114,abc\n");
            Get("CoordsTransformation?fileName=" + name + "c.csv&ellipsoidType=WGS84&middleLine=114&xoffset=0&yoffset=0&to=xy");
            Assert.That((string)Finished(name + "c.csv")["message"], Is.EqualTo("转换失败：第2行的坐标不是数：abc"));
            // A file name with no transform job is refused.
            Assert.That(Fault(Get("IsCoodsTransformationSuccess?fileName=" + Unique("none"))), Is.EqualTo("没有该文件的转换"));
        }

        /// <summary>
        /// Polls the job status every 100 ms, up to 100 times (about 10 seconds), and returns the
        /// first finished status. If none finishes, it throws a TimeoutException carrying the file
        /// name.
        /// </summary>
        private static JToken Finished(string fileName)
        {
            for (int i = 0; i < 100; i++)
            {
                JToken state = Get("IsCoodsTransformationSuccess?fileName=" + Q(fileName));
                if ((bool)state["finished"])
                    return state;
                Thread.Sleep(100);
            }
            throw new TimeoutException(fileName);
        }

        [Test]
        public void APointIsInsideAPolygonWhenARayFromItCrossesTheEdgesAnOddNumberOfTimes()
        {
            // A square from (0,0) to (10,10) in ring JSON; the ring is not closed explicitly.
            string square = "{\"rings\":[[[0,0],[10,0],[10,10],[0,10]]]}";
            Assert.That(RangeTools.IsPtInPoly(square, 5, 5), Is.True);
            Assert.That(RangeTools.IsPtInPoly(square, 15, 5), Is.False);
            // A ring of two points encloses nothing, and an empty string gives false rather than
            // an error.
            Assert.That(RangeTools.IsPtInPoly("{\"rings\":[[[0,0],[10,0]]]}", 5, 0), Is.False);
            Assert.That(RangeTools.IsPtInPoly("", 5, 5), Is.False);
        }
    }
}
