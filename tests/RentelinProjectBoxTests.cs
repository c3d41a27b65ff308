/*
 * Exercises the project box REST service over HTTP. Each test builds a query string, parses the
 * XML reply through Get and reads named fields with Value. Every test makes its own rows under a
 * GUID-derived suffix so repeated runs never match each other's data, and most remove them at the
 * end. The later tests first write business rows straight into the database with
 * WorkflowData.Execute, then check through the service how users are bound, listed, paged and
 * messaged. Within a test the calls depend on order: create, read back, change, refuse, delete.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 307's project box (Services/Peldavia_MapGISCitySvr_RENTELINProjectBox/REST/RENTELINProjectBoxREST.svc): the service
    /// places and the meter books in the database its settings name (ConfCenter/CityInterface/conf/ZalroRio/rentelin.xml).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class RentelinProjectBoxTests
    {
        /// <summary>
        /// Ends with a slash, so operation names and their query strings are appended directly.
        /// </summary>
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_RENTELINProjectBox/REST/RENTELINProjectBoxREST.svc/";

        /// <summary>
        /// Prefixes the operation with Svc and parses the whole reply as one element; a reply that
        /// is not XML throws in Parse and fails the test.
        /// </summary>
        private static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(Svc + path));
        }

        /// <summary>
        /// Hands the lookup to OldMapService.Find and returns the element's text, so callers pass
        /// bare field names such as IsSuccess or Msg.
        /// </summary>
        private static string Value(XElement reply, string name)
        {
            return OldMapService.Find(reply, name).Value;
        }

        [Test]
        public void ServicePlacesAreCreatedListedMovedAndDeleted()
        {
            // The prefix plus six hex characters of a GUID, e.g. h19b3f2a9c, is unique enough that
            // the Single lookup below finds only this test's place.
            string name = "h19b" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The state is escaped because it is non-ASCII; ID=0 goes with creat, and the service
            // assigns the real ID.
            Assert.That(Value(Get("ServicePlaceOper?ID=0&Name=" + name + "&Geometry=1,1,2,2&State=" + Uri.EscapeDataString("在用") + "&oper=creat"), "IsSuccess"), Is.EqualTo("true"));
            // Re-queries the full list on every call, so later calls see the changes; Single
            // throws if no place or several places carry the name.
            Func<XElement> mine = () => Get("GetServicePlaceInfos").Descendants().Single(p => p.Name.LocalName == "ServicePlaceInfo" && Value(p, "Name") == name);
            XElement place = mine();
            // Joining the two fields checks state and shape in one assertion, here "在用|1,1,2,2".
            Assert.That(Value(place, "State") + "|" + Value(place, "Geometry"), Is.EqualTo("在用|1,1,2,2"));

            // From here on the service-assigned ID, not the name, selects the place for modify,
            // move and delete.
            string id = Value(place, "ID");
            // Name and State are sent empty and only the geometry changes, so only the geometry is
            // checked afterwards.
            Assert.That(Value(Get("ServicePlaceOper?ID=" + id + "&Name=&Geometry=3,3,4,4&State=&oper=modify"), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(Value(mine(), "Geometry"), Is.EqualTo("3,3,4,4"));

            // A place is created only with its name, shape and state; an unknown operation does nothing.
            Assert.That(Value(Get("ServicePlaceOper?ID=0&Name=" + name + "&Geometry=&State=x&oper=creat"), "Msg"), Does.StartWith("参入参数有误"));
            // An operation name outside the known set answers with a message rather than a success
            // flag.
            Assert.That(Value(Get("ServicePlaceOper?ID=" + id + "&Name=&Geometry=&State=&oper=move"), "Msg"), Is.EqualTo("操作错误"));

            Assert.That(Value(Get("ServicePlaceOper?ID=" + id + "&Name=&Geometry=&State=&oper=delete"), "IsSuccess"), Is.EqualTo("true"));
            // Counts matching Name elements instead of using Single, because none should remain
            // after the delete.
            Assert.That(Get("GetServicePlaceInfos").Descendants().Count(p => p.Name.LocalName == "Name" && p.Value == name), Is.EqualTo(0));
        }

        [Test]
        public void ProjectsAreAddedListedByStateChangedAndDeleted()
        {
            // The AssignmentID, used as the project's task number; unique per run so the where
            // clause below matches only this project.
            string id = "P19b" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Sends every project field on each call; only the operation and ProjectName vary, so
            // an update shows up through the name.
            Func<string, string, XElement> oper = (type, name) => Get("ProjectOperation?type=" + type + "&AssignmentID=" + id + "&AssignmentContent=c&ProjectName=" + name
                + "&AssBeginTime=2024-05-01&Construction=k&ProjectManager=m&Linkman=l&LinkmanNum=1&AssignmentPrjMan=a&ProjectContent=pc&Remark=r&mapServerName=");
            // Filters with a SQL where clause on the AssignmentID, quoted and escaped into the
            // query string.
            Func<string, XElement> list = type => Get("GetProjectData?paging=&type=" + type + "&where=" + Uri.EscapeDataString("AssignmentID='" + id + "'"));
            // Reads the ProjectName entries out of the serialized string-to-string dictionary
            // rows.
            Func<XElement, string[]> names = reply => reply.Descendants().Where(e => e.Name.LocalName == "KeyValueOfstringstring" && Value(e, "Key") == "ProjectName")
                .Select(e => Value(e, "Value")).ToArray();

            Assert.That(Value(oper("insert", "first"), "IsSuccess"), Is.EqualTo("true"));
            // The same task number is not added twice.
            Assert.That(Value(oper("insert", "again"), "IsSuccess"), Is.EqualTo("false"));
            // Keeps the same AssignmentID, so "first" is replaced by "second" rather than a second
            // project being added.
            Assert.That(Value(oper("update", "second"), "IsSuccess"), Is.EqualTo("true"));
            // Exactly one name under type new, which also shows the refused duplicate insert left
            // no row.
            Assert.That(names(list("new")), Is.EqualTo(new[] { "second" }));
            // An existing project under the wrong type yields the empty-result message, not a
            // failure flag.
            Assert.That(Value(list("completed"), "Msg"), Is.EqualTo("查询结果为0"));
            // An empty type is refused outright with a parameter message.
            Assert.That(Value(list(""), "Msg"), Is.EqualTo("参数不能为空"));

            // Deleting needs only the AssignmentID; the name is sent empty.
            Assert.That(Value(oper("delete", ""), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(Value(list("new"), "Msg"), Is.EqualTo("查询结果为0"));
        }

        [Test]
        public void MeterBooksAreCreatedFoundChangedAndDeleted()
        {
            // Book number with a B prefix and a GUID suffix.
            string book = "B19b" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Ends at "type=", so each call appends the operation name and then its own geometry
            // parameter.
            string oper = "OperateMeterBook?bookNumber=" + book + "&reporter=r1&centerPoint=5,5&area=12&type=";
            // Creates the book with a 10-unit square; the modify below widens it to 20.
            Assert.That(Value(Get(oper + "creat&geometry=0,0,10,10"), "IsSuccess"), Is.EqualTo("true"));
            Assert.That(Value(Get(oper + "modify&geometry=0,0,20,20"), "IsSuccess"), Is.EqualTo("true"));

            // Drops the first character and queries a partial number; the unique suffix still
            // keeps the count at one.
            XElement found = Get("QueryList?MeterBook=" + book.Substring(1));
            Assert.That(Value(found, "RcdNum"), Is.EqualTo("1"));
            // Reports the geometry from the modify, not from the create.
            Assert.That(Value(found, "区域点"), Is.EqualTo("0,0,20,20"));

            // Without its book number no book is touched.
            Assert.That(Value(Get("OperateMeterBook?bookNumber=&reporter=&centerPoint=&area=&geometry=&type=delete"), "Msg"), Does.StartWith("输入的参数不正确"));
            // The first delete succeeds.
            Assert.That(Value(Get(oper + "delete&geometry="), "IsSuccess"), Is.EqualTo("true"));
            // The repeated delete reports false because the book is already gone.
            Assert.That(Value(Get(oper + "delete&geometry="), "IsSuccess"), Is.EqualTo("false"));
        }
    
        /// <summary>A project published: its task number the line parameters' 项目编号 (the map's table T_Linpara, through the GIS
        /// server's G_UpdateLinParaByTaskNo) and the project no longer new; an unknown map service refused (the Lawer's map lookup).</summary>
        [Test]
        public void AProjectIsPublishedIntoTheMapsLineParameters()
        {
            // A separate task-number prefix keeps this project apart from the other project test's
            // rows.
            string id = "P19p" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The map service object lives for the whole test and is disposed at the end of the
            // using; its Name is what publish is given.
            using (var map = new OldMapService("linpara"))
            {
                Func<string, string, XElement> oper = (type, service) => Get("ProjectOperation?type=" + type + "&AssignmentID=" + id + "&AssignmentContent=c&ProjectName=n"
                    + "&AssBeginTime=2024-05-01&Construction=k&ProjectManager=m&Linkman=l&LinkmanNum=1&AssignmentPrjMan=a&ProjectContent=pc&Remark=r&mapServerName=" + service);
                // Inserted with an empty map service name; only publish names a service.
                Assert.That(Value(oper("insert", ""), "IsSuccess"), Is.EqualTo("true"));
                // The finally deletes the project even when a publish assertion fails.
                try
                {
                    // Sent through Site.Send and read as raw text, not parsed as XML; appending x
                    // to the real name yields a service the server cannot find.
                    using (var refused = Site.Send("GET", Svc + "ProjectOperation?type=publish&AssignmentID=" + id + "&mapServerName=" + map.Name + "x"))
                        StringAssert.Contains(map.Name + "x服务名无效", Site.Read(refused));
                    XElement published = oper("publish", map.Name);
                    // Passes the whole reply as the failure message, so a refused publish shows
                    // its reason.
                    Assert.That(Value(published, "IsSuccess"), Is.EqualTo("true"), published.ToString());
                    // Reads the first record of the first table the map service holds for linpara;
                    // publishing must have written this task number there.
                    Assert.That((string)Newtonsoft.Json.Linq.JObject.Parse(GisMaps.Read("linpara"))["tables"][0]["records"][0]["项目编号"], Is.EqualTo(id));
                    // Once published the project no longer lists under type new.
                    Assert.That(Value(Get("GetProjectData?paging=&type=new&where=" + Uri.EscapeDataString("AssignmentID='" + id + "'")), "Msg"), Is.EqualTo("查询结果为0"));
                }
                finally
                {
                    // The reply is ignored here; this only cleans up.
                    oper("delete", "");
                }
            }
        }

        /// <summary>The users of a reply's UserList, each as its fields.</summary>
        private static string[] Users(XElement reply, string field)
        {
            // Each ArrayOfKeyValueOfstringstring element is one user; for each comma-separated
            // field the first matching Key's Value is taken and the values are joined with commas,
            // e.g. "yqdz_id,yqdz_ic" gives "Aab12cd34,IC卡表". A missing field gives null, which
            // string.Join writes as empty.
            return reply.Descendants().Where(e => e.Name.LocalName == "ArrayOfKeyValueOfstringstring")
                .Select(u => string.Join(",", field.Split(',').Select(f => u.Elements().Where(kv => Value(kv, "Key") == f).Select(kv => Value(kv, "Value")).FirstOrDefault()))).ToArray();
        }

        [Test]
        public void BusinessDatabaseUsersAreBoundToAStandpipeQueriedAndUnboundAndTheClassesListed()
        {
            // The business database's tables, which the service names through its linked server (rentelin.xml), stand in the stand-in's database.
            string k = Guid.NewGuid().ToString("N").Substring(0, 8), book = "CB" + k, pipe = "LG" + k;
            // A six-digit department id drawn at random, used as both the book's owner and the
            // class id listed later.
            int dept = new Random().Next(100000, 999999);
            // The department row; the class list and overview at the end find it by this id and
            // name.
            WorkflowData.Execute("INSERT INTO bumen (bm_id, bm_mc, bm_sfhqz) VALUES (@p0, @p1, '1')", dept, "班组" + k);
            // The meter book, tied to the department through rh_yys_id, with the description the
            // user query later returns.
            WorkflowData.Execute("INSERT INTO ruhujihua (rh_id, rh_yys_id, rh_jhsm) VALUES (@p0, @p1, N'东区册')", book, dept);
            // Two addresses in the book: A with flags 1 and 1 on 东路, B with 0 and 0 on 西路; the
            // query later shows these flags as text labels.
            WorkflowData.Execute("INSERT INTO yongqidizhi (yqdz_id, yqdz_sm, yqdz_cbc_id, yqdz_fwz_id, yqdz_ic, yqdz_kh_lx) VALUES (@p0, N'东路1号', @p2, @p3, 1, 1), (@p1, N'西路2号', @p2, @p3, 0, 0)", "A" + k, "B" + k, book, dept);

            // The address filter 东路 matches only A, so exactly one user is bound.
            Assert.That(Value(Get("BindAllUserToEquip?EquipID=" + pipe + "&loginName=tester&cbcNum=" + book + "&cbcAddress=&yqAddress=" + Uri.EscapeDataString("东路")), "Msg"), Is.EqualTo("本次成功挂接1条"));
            string query = "QueryUserInfo?cbcNum=" + book + "&cbcAddress=&yqAddress=&whereStr=";
            // Only A is bound; its flags come back as labels and the book's description is joined
            // in.
            Assert.That(Users(Get(query + "&isBinded=true&paging="), "yqdz_id,yqdz_ic,yqdz_kh_lx,rh_jhsm,IsBinded"), Is.EqualTo(new[] { "A" + k + ",IC卡表,工商用户,东区册,true" }));
            // B stays unbound, and the paging form "top:5" is accepted.
            Assert.That(Users(Get(query + "&isBinded=false&paging=top:5"), "yqdz_id,yqdz_ic,yqdz_kh_lx"), Is.EqualTo(new[] { "B" + k + ",普表,民用户" }));
            // The paging form "all:5" is refused.
            Assert.That(Value(Get(query + "&isBinded=false&paging=all:5"), "IsSuccess"), Is.EqualTo("false"));
            // Binding without an EquipID is refused.
            Assert.That(Value(Get("BindAllUserToEquip?EquipID=&loginName=tester&cbcNum=" + book + "&cbcAddress=&yqAddress="), "IsSuccess"), Is.EqualTo("false"));

            // Unbinds by user ID; the message counts one attempted and one succeeded.
            Assert.That(Value(Get("UnbindUserToEquip?UserIDs=A" + k), "Msg"), Is.EqualTo("本次执行解除挂接1条，成功1条"));
            // After unbinding, the book has no bound users left.
            Assert.That(Value(Get(query + "&isBinded=true&paging="), "Msg"), Is.EqualTo("查询结果为0"));

            // Concatenates ID and Name, e.g. "123456班组ab12cd34", so one Contains checks both.
            Assert.That(Get("QueryClassName").Descendants().Where(e => e.Name.LocalName == "ClassInfo").Select(c => Value(c, "ID") + Value(c, "Name")), Does.Contain(dept + "班组" + k));
            // Single throws unless exactly one overview row carries this department's class name.
            XElement overview = Get("QueryOverviewInfo").Descendants().Single(e => e.Name.LocalName == "OverviewInfo" && Value(e, "className") == "班组" + k);
            // Trimmed because the returned book number may carry padding.
            Assert.That(Value(overview, "bookNumber").Trim(), Is.EqualTo(book));
        }

        [Test]
        public void TheUsersOfChosenStandpipesArePagedAndTheirSmsNumbersWritten()
        {
            string k = Guid.NewGuid().ToString("N").Substring(0, 8), pipe = "LG" + k;
            // A points at personal customer P and B at company customer C, so each SMS number
            // comes from a different table.
            WorkflowData.Execute("INSERT INTO yongqidizhi (yqdz_id, yqdz_sm, yqdz_kh_id) VALUES (@p0, N'东路1号', @p2), (@p1, N'东路2号', @p3)", "A" + k, "B" + k, "P" + k, "C" + k);
            WorkflowData.Execute("INSERT INTO gerenkehu (gr_id, gr_sj_for_sms) VALUES (@p0, '13800000001')", "P" + k);
            WorkflowData.Execute("INSERT INTO danweikehu (kh_id, kh_sj_for_sms) VALUES (@p0, '13800000002')", "C" + k);
            // Binds both users to the pipe in one call; the message counts two attempted and two
            // bound.
            Assert.That(Value(Get("BindUserToEquip?UserIDs=A" + k + ",B" + k + "&EquipID=" + pipe + "&loginName=tester"), "Msg"), Is.EqualTo("本次执行挂接2条，成功2条"));

            // Both bound users count under the pipe.
            Assert.That(Value(Get("QueryEffectUserIds?StandpipeNos=" + pipe), "IdRcdNum"), Is.EqualTo("2"));
            // The info queries name no standpipe and return the users of the pipe queried just
            // before: record 2 alone shows the pipe in its 所属立管 field, and records 1 to 5 give
            // both ids, sorted so the service's order does not matter.
            Assert.That(Users(Get("QueryEffectUserInfo?startRcd=2&endRcd=2"), "所属立管").Concat(Users(Get("QueryEffectUserInfo?startRcd=1&endRcd=5"), "yqdz_id").OrderBy(u => u)),
                Is.EqualTo(new[] { pipe, "A" + k, "B" + k }));
            // One message per user with an SMS number, so two.
            Assert.That(Value(Get("CreatMailFile?Mail=" + Uri.EscapeDataString("明日停气")), "Msg"), Is.EqualTo("共生成短信2条短信"));

            // A start record after the end record is refused.
            Assert.That(Value(Get("QueryEffectUserInfo?startRcd=3&endRcd=1"), "Msg"), Is.EqualTo("没有可以供查询的有效参数"));
            // An unknown pipe number finds no users.
            Assert.That(Value(Get("QueryEffectUserIds?StandpipeNos=" + pipe + "X"), "Msg"), Is.EqualTo("查询结果为0"));
        }
    }
}
