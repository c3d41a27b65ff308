/*
 * Tests the water analysis service of a map against the SQL Server tables behind it. It covers
 * meter projects, water users and their binding, field lookups, yearly water-use tables, SCADA
 * readings, arrears and blacklist states, and meter states in an area. Most tests write their rows
 * under a random key cut from a GUID and remove them in finally, so runs do not depend on one
 * another. Calls go through Post for form bodies or Get for query strings, both under Svc with the
 * map service's name first, and replies are read by element local name through Value and Values.
 */
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 330's water analysis service (Services/Peldavia_MapGISCitySvr_WaterAnalysis/REST/WaterAnalysisREST.svc/{service}/WaterAnalysis/...)
    /// through 109's WaterAnalysis plug-in (Assembly.xml): the meter projects (METER_PROJECT) of a map service.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PeldaviaWaterAnalysisTests
    {
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_WaterAnalysis/REST/WaterAnalysisREST.svc/";

        /// <summary>
        /// Sends the form as the request body and parses the reply; callers escape the values
        /// themselves.
        /// </summary>
        private static XElement Post(string path, string form)
        {
            return XElement.Parse(Site.Post(Svc + path, form, "application/x-www-form-urlencoded"));
        }

        private static string Value(XElement reply, string name)
        {
            return OldMapService.Find(reply, name).Value;
        }

        [Test]
        public void MeterProjectsAreAddedAndChanged()
        {
            // Six hex digits of a GUID give a name that other runs do not use, so the rows can be
            // found by name.
            string name = "h19b" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (var map = new OldMapService())
            {
                string form = "Name=" + Uri.EscapeDataString(name + "小区") + "&Type=A&UserNum=30&BoxNum=3&Area=0,0,1,1&Schedule=" + Uri.EscapeDataString("施工");
                Assert.That(Value(Post(map.Name + "/WaterAnalysis/AddMeterProject", form), "IsSuccess"), Is.EqualTo("true"));
                // The add reply is not read for an ID; the row is found by its name instead.
                object id = WorkflowData.Scalar("SELECT ID FROM METER_PROJECT WHERE 名称 = @p0", name + "小区");
                Assert.That(WorkflowData.Scalar("SELECT 户数 FROM METER_PROJECT WHERE ID = @p0", id), Is.EqualTo(30));

                // A change sets only the fields given.
                Assert.That(Value(Post(map.Name + "/WaterAnalysis/EditMeterProject", "ID=" + id + "&BoxNum=5&Schedule=" + Uri.EscapeDataString("完工")), "IsSuccess"), Is.EqualTo("true"));
                Assert.That(WorkflowData.Scalar("SELECT 采集盒数 FROM METER_PROJECT WHERE ID = @p0", id), Is.EqualTo(5));
                Assert.That(WorkflowData.Scalar("SELECT 进度 FROM METER_PROJECT WHERE ID = @p0", id), Is.EqualTo("完工"));
                Assert.That(WorkflowData.Scalar("SELECT 户数 FROM METER_PROJECT WHERE ID = @p0", id), Is.EqualTo(30));

                // A project without its type is not added; a change without its ID is refused.
                XElement refused = Post(map.Name + "/WaterAnalysis/AddMeterProject", "Name=" + name + "x&Type=&UserNum=1&BoxNum=1&Area=0");
                Assert.That(Value(refused, "Msg"), Is.EqualTo("参数不能为空"));
                // A count of zero shows the refusal came before any insert.
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM METER_PROJECT WHERE 名称 = @p0", name + "x"), Is.EqualTo(0));
                Assert.That(Value(Post(map.Name + "/WaterAnalysis/EditMeterProject", "Name=y"), "Msg"), Is.EqualTo("参数ID不能为空"));
                WorkflowData.Execute("DELETE FROM METER_PROJECT WHERE ID = @p0", id);
            }
        }

        [Test]
        public void WaterUsersAreFoundByTheirIdsAndWhetherTheyAreBoundPaged()
        {
            // Eight hex digits make a user prefix unique to this run, and the finally block
            // removes every user that starts with it.
            string user = "w" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Users 1 and 2 have a layer and a device and count as bound; user 3 has empty ones
            // and counts as unbound.
            WorkflowData.Execute("INSERT INTO WaterUserInfo (用户号, 用户名, 图层名, 设备编号) VALUES (@p0, N'甲', N'水表', 'S1'), (@p1, N'乙', N'水表', 'S2'), (@p2, N'丙', '', '')",
                user + "1", user + "2", user + "3");
            try
            {
                using (var map = new OldMapService())
                {
                    // Every query filters on the run's prefix and sorts by user number descending;
                    // form adds the binding filter and the paging.
                    Func<string, XElement> query = form => Post(map.Name + "/WaterAnalysis/QueryUserInfo", "UserID=" + user + "&OrderBy=" + Uri.EscapeDataString("用户号")
                        + "&SortType=desc&" + form);
                    // User fields come back as key and value pairs; this takes the value of each
                    // pair keyed 用户号, in reply order.
                    Func<XElement, string[]> ids = reply => reply.Descendants().Where(e => e.Name.LocalName == "KeyValueOfstringstring" && Value(e, "Key") == "用户号")
                        .Select(e => Value(e, "Value")).ToArray();
                    Assert.That(ids(query("IsBinded=true&Paging=")), Is.EqualTo(new[] { user + "2", user + "1" }));
                    Assert.That(ids(query("IsBinded=false&Paging=")), Is.EqualTo(new[] { user + "3" }));

                    // With no binding filter all three users match, so RcdNum is 3, while top:2
                    // returns only the first two of 3, 2, 1.
                    XElement page = query("IsBinded=&Paging=top:2");
                    Assert.That(Value(page, "RcdNum"), Is.EqualTo("3"));
                    Assert.That(ids(page), Is.EqualTo(new[] { user + "3", user + "2" }));
                    // page2, without a colon, is not a paging form the service accepts.
                    Assert.That(Value(query("IsBinded=&Paging=page2"), "Msg"), Does.StartWith("分页参数不正确"));
                }
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM WaterUserInfo WHERE 用户号 LIKE @p0", user + "%");
            }
        }

        [Test]
        public void AServiceNameThatNoMapServiceHasIsRefused()
        {
            // The service segment names no map service, so the reply has a non-OK status and a
            // body that names it.
            using (var response = Site.Send("POST", Svc + "nosuch19b/WaterAnalysis/AddMeterProject", "Name=a&Type=b&UserNum=1&BoxNum=1&Area=0", "application/x-www-form-urlencoded"))
            {
                Assert.That(response.StatusCode, Is.Not.EqualTo(HttpStatusCode.OK));
                StringAssert.Contains("服务名nosuch19b无效", Site.Read(response));
            }
        }

        /// <summary>
        /// Calls op with a query string under the map's WaterAnalysis path; the query must already
        /// be escaped.
        /// </summary>
        private static XElement Get(OldMapService map, string op, string query)
        {
            return XElement.Parse(Site.Get(Svc + map.Name + "/WaterAnalysis/" + op + "?" + query));
        }

        /// <summary>
        /// Collects every match in document order, so the asserts check order.
        /// </summary>
        private static string[] Values(XElement reply, string name)
        {
            return reply.Descendants().Where(e => e.Name.LocalName == name).Select(e => e.Value).ToArray();
        }

        [Test]
        public void StagingTablesFieldsAndAFieldsMatchingValuesAreRead()
        {
            string key = "m" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Rows: users 1 and 3 are both named key+a, user 2 key+b, and user 4 x+key+c, which
            // holds the key without starting with it.
            WorkflowData.Execute("INSERT INTO WaterUserInfo (用户号, 用户名) VALUES (@p0, @p1), (@p2, @p3), (@p4, @p1), (@p5, @p6)",
                key + "1", key + "a", key + "2", key + "b", key + "3", key + "4", "x" + key + "c");
            try
            {
                using (var map = new OldMapService())
                {
                    // RealtimeScadaData is read for its columns, not for its rows.
                    XElement fields = Get(map, "GetTableFieldInfo", "TableName=RealtimeScadaData");
                    Assert.That(Values(fields, "FieldName"), Does.Contain("sitename").And.Contain("checkvalue"));
                    Assert.That(Value(Get(map, "GetTableFieldInfo", "TableName="), "Msg"), Is.EqualTo("参数不能为空"));

                    // Values that start with the input come first, then those that hold it, each once.
                    string query = "TableName=WaterUserInfo&FieldName=" + Uri.EscapeDataString("用户名") + "&InputValue=" + key + "&TopNum=";
                    // Three distinct values exist, with key+a only once despite its two rows, so
                    // TopNum 3 returns all three.
                    Assert.That(Values(Get(map, "GetMatching", query + "3"), "string"), Is.EquivalentTo(new[] { key + "a", key + "b", "x" + key + "c" }));
                    // TopNum 1 keeps one value, and it is not x+key+c, since values that start
                    // with the key come first.
                    Assert.That(Values(Get(map, "GetMatching", query + "1"), "string"), Has.Length.EqualTo(1).And.Not.Contains("x" + key + "c"));
                    Assert.That(Value(Get(map, "GetMatching", query + "two"), "Msg"), Is.EqualTo("TopNum参数不合法，必须为整形数字"));
                }
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM WaterUserInfo WHERE 用户号 LIKE @p0", key + "%");
            }
        }

        [Test]
        public void UsersWaterUseIsReadTotalledAndSummedByMonth()
        {
            // The billing system's sync makes one table a year; this test makes a year of its own.
            WorkflowData.Execute("CREATE TABLE WASTEWATER_2047 (用户号 nvarchar(50), 抄表日期 datetime, 用水量 float, 抄表员 nvarchar(50), 水表起度 float, 水表止度 float)");
            try
            {
                // U1 reads 12 and then 8, with end readings 112 and 120; U2 reads 5 in the second
                // month.
                WorkflowData.Execute("INSERT INTO WASTEWATER_2047 VALUES ('U1', '2047-01-05', 12, N'张', 100, 112), ('U1', '2047-02-05', 8, N'张', 112, 120), ('U2', '2047-02-06', 5, N'李', 10, 15)");
                using (var map = new OldMapService())
                {
                    XElement use = Get(map, "QueryWaterUseInfo", "startTime=2047-01-01&endTime=2047-12-31&userId=U1");
                    Assert.That(Values(use, "Use"), Is.EqualTo(new[] { "12", "8" }));
                    Assert.That(Values(use, "EndNum"), Is.EqualTo(new[] { "112", "120" }));
                    // A year with no table of its own gives a message rather than an empty list.
                    Assert.That(Value(Get(map, "QueryWaterUseInfo", "startTime=2046-01-01&endTime=2046-12-31&userId=U1"), "Msg"), Is.EqualTo("数据库中不存在水量表"));
                    Assert.That(Value(Get(map, "QueryWaterUseInfo", "startTime=2047-01-01&endTime=2047-12-31&userId="), "Msg"), Is.EqualTo("输入的参数不合法，参数不能为空"));

                    // Each meter's latest reading, and their sum.
                    Assert.That(Value(Get(map, "QueryMetersTotalWaterUse", "startTime=2047-01-01&endTime=2047-12-31&userIds=U1,U2"), "TotalUse"), Is.EqualTo("13"));

                    // The first month holds only U1's 12; the second adds U1's 8 and U2's 5 to
                    // make 13.
                    XElement months = Get(map, "StatisticsTotalWaterUseByMonth", "userIds=U1,U2&startDate=2047-01-01&endDate=2047-02-01");
                    Assert.That(Values(months, "Date"), Is.EqualTo(new[] { "2047/01", "2047/02" }));
                    Assert.That(Values(months, "Use"), Is.EqualTo(new[] { "12", "13" }));
                    Assert.That(Value(Get(map, "StatisticsTotalWaterUseByMonth", "userIds=&startDate=2047-01-01&endDate=2047-02-01"), "Msg"), Is.EqualTo("参数不能为空"));
                }
            }
            finally
            {
                // Dropped in finally, so a failed assert leaves no year table for the next run's
                // CREATE to collide with.
                WorkflowData.Execute("DROP TABLE WASTEWATER_2047");
            }
        }

        [Test]
        public void ScadaSitesMarksRealtimeValuesAndHistoryAreRead()
        {
            string site = "s" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // @p0 is used for every row, so both marks and all history belong to the one site.
            WorkflowData.Execute("INSERT INTO RealtimeScadaData (siteid, areaname, sitename, sname, checktime, checkvalue, minvalue, maxvalue, maxdifference) VALUES "
                + "(@p0, N'东区', N'一号站', N'压力', '2047-01-01 08:00:00', 0.35, 0.2, 0.5, 0.1), (@p0, N'东区', N'一号站', N'流量', '2047-01-01 08:00:00', 120.5, 0, 300, 50)", site);
            // History rows are inserted out of time order, with one null value and one reading on
            // the next day.
            WorkflowData.Execute("INSERT INTO historyscadadata (siteid, sname, checktime, checkvalue) VALUES "
                + "(@p0, N'压力', '2047-01-01 09:00:00', 0.4), (@p0, N'压力', '2047-01-01 08:00:00', 0.3), (@p0, N'压力', '2047-01-01 08:30:00', NULL), (@p0, N'压力', '2047-01-02 08:00:00', 0.5)", site);
            try
            {
                using (var map = new OldMapService())
                {
                    // GetScadaInfo with an empty query lists every site, and First picks the one
                    // this test wrote.
                    XElement info = Get(map, "GetScadaInfo", "").Descendants().First(e => e.Name.LocalName == "OneScadaInfo" && Value(e, "SiteId") == site);
                    Assert.That(Value(info, "SiteName"), Is.EqualTo("一号站"));
                    Assert.That(Values(info, "string"), Is.EquivalentTo(new[] { "压力", "流量" }));

                    XElement real = Get(map, "QueryScadaRealtimeData", "siteIds=" + site + "&layerNames=" + Uri.EscapeDataString("泵站") + "&policeIsAllShow=1");
                    XElement values = OldMapService.Find(real, "MarkValues");
                    // The area name comes from the rows and the layer name from the request.
                    Assert.That(Value(real, "Areaname"), Is.EqualTo("东区"));
                    Assert.That(Value(real, "LayerName"), Is.EqualTo("泵站"));
                    // Realtime values are shown with three decimals: 0.35 becomes 0.350 and 120.5
                    // becomes 120.500.
                    Assert.That(values.Elements().Select(e => Value(e, "Key") + "=" + Value(e, "Value")), Is.EquivalentTo(new[] { "压力=0.350", "流量=120.500" }));
                    Assert.That(Value(Get(map, "QueryScadaRealtimeData", "siteIds=&layerNames=&policeIsAllShow=1"), "Msg"), Is.EqualTo("siteIds参数不能为空"));

                    // A mark's values of the period in time order, those without a value left out; the POST form takes the same.
                    string form = "siteId=" + site + "&sName=" + Uri.EscapeDataString("压力") + "&startTime=2047-01-01 00:00:00&endTime=2047-01-01 23:59:59";
                    // The times contain spaces, which the GET URL carries as %20; the same form
                    // goes unchanged as the POST body below.
                    XElement history = Get(map, "QueryScadaHistorySingleData", form.Replace(" ", "%20"));
                    // Of the four rows, the null one and the next day's are left out, and 08:00
                    // comes before 09:00 although it was inserted after it.
                    Assert.That(Values(history, "Time"), Is.EqualTo(new[] { "2047/01/01 08:00:00", "2047/01/01 09:00:00" }));
                    Assert.That(Values(history, "Value"), Is.EqualTo(new[] { "0.3", "0.4" }));
                    Assert.That(Values(Post(map.Name + "/WaterAnalysis/QueryScadaHistorySingleData", form), "Value"), Is.EqualTo(new[] { "0.3", "0.4" }));
                    // A form that gives only the site is refused.
                    Assert.That(Value(Post(map.Name + "/WaterAnalysis/QueryScadaHistorySingleData", "siteId=" + site), "Msg"), Is.EqualTo("所有参数必须完整"));
                }
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM RealtimeScadaData WHERE siteid = @p0", site);
                WorkflowData.Execute("DELETE FROM historyscadadata WHERE siteid = @p0", site);
            }
        }

        [Test]
        public void MeterProjectsAreAddedListedChangedAndDeletedByTheirGetForms()
        {
            string name = "g" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (var map = new OldMapService())
            {
                // Each listing filters by the run's name prefix, and q adds the user range and the
                // paging.
                Func<string, XElement> list = q => Get(map, "QueryMeterProject", "Name=" + name + "&Type=&BoxNum=&" + q);
                Assert.That(Value(Get(map, "AddMeterProject", "Name=" + name + "a&Type=A&UserNum=30&BoxNum=3&Area=0,0,1,1&Schedule=s"), "IsSuccess"), Is.EqualTo("true"));
                Assert.That(Value(Get(map, "AddMeterProject", "Name=" + name + "b&Type=A&UserNum=50&BoxNum=5&Area=0,0,1,1&Schedule=s"), "IsSuccess"), Is.EqualTo("true"));
                // The third project has no type and is refused, so only two exist.
                Assert.That(Value(Get(map, "AddMeterProject", "Name=" + name + "c&Type=&UserNum=1&BoxNum=1&Area=0&Schedule=s"), "Msg"), Is.EqualTo("参数不能为空"));

                // By name, a range of users, paged.
                Assert.That(Value(list("UserNum=&Paging="), "RcdNum"), Is.EqualTo("2"));
                // The range 40,60 takes project b with 50 users and leaves out a with 30.
                Assert.That(Values(list("UserNum=40,60&Paging="), "Name"), Is.EqualTo(new[] { name + "b" }));
                Assert.That(Values(list("UserNum=&Paging=top:1"), "Name"), Has.Length.EqualTo(1));
                Assert.That(Value(list("UserNum=&Paging=page2"), "Msg"), Does.StartWith("分页参数不正确"));

                // The IDs are read from the list, since the add replies are not used for them.
                string[] ids = Values(list("UserNum=&Paging="), "ID");
                Assert.That(Value(Get(map, "EditMeterProject", "ID=" + ids[0] + "&Name=&Type=B&UserNum=&BoxNum=&Area=&Schedule="), "IsSuccess"), Is.EqualTo("true"));
                Assert.That(WorkflowData.Scalar("SELECT 类型 FROM METER_PROJECT WHERE ID = @p0", int.Parse(ids[0])), Is.EqualTo("B"));
                Assert.That(Value(Get(map, "EditMeterProject", "ID=&Name=x"), "Msg"), Is.EqualTo("参数ID不能为空"));

                Assert.That(Value(Get(map, "DeleteMeterProject", "IDs="), "Msg"), Is.EqualTo("IDs密码不能为空"));
                // The IDs are joined by commas, and a count of zero shows both rows were removed.
                Assert.That(Value(Get(map, "DeleteMeterProject", "IDs=" + string.Join(",", ids)), "IsSuccess"), Is.EqualTo("true"));
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM METER_PROJECT WHERE 名称 LIKE @p0", name + "%"), Is.EqualTo(0));
            }
        }

        /// <summary>
        /// A meter's users are grouped by their state: the periods they owe in the billing system (QFWater), blacklisted
        /// users apart; a user's arrears moved to the blacklist and taken off it again; a user who owes nothing cannot be
        /// blacklisted.
        /// </summary>
        [Test]
        public void AMetersUsersAreGroupedByArrearsAndBlacklisted()
        {
            // The meter id is the user prefix plus M, so the three users share a meter that no
            // other run uses.
            string user = "q" + Guid.NewGuid().ToString("N").Substring(0, 8), meter = user + "M";
            WorkflowData.Execute("INSERT INTO WaterUserInfo (用户号, 用户名, 图层名, 设备编号, 抄表本号) VALUES (@p0, N'欠', N'水表', @p3, 'B1'), (@p1, N'清', N'水表', @p3, 'B1'), (@p2, N'黑', N'水表', @p3, 'B1')",
                user + "1", user + "2", user + "3", meter);
            // The third column of each row is the user: user 1 owes two periods and user 3 is
            // blacklisted, while user 2 owes nothing.
            WorkflowData.Execute("INSERT INTO QFWater VALUES ('u1', 'f1', @p0), ('u1', 'f2', @p0); INSERT INTO Blacklist VALUES ('u3', 'f3', @p1)", user + "1", user + "3");
            try
            {
                using (var map = new OldMapService())
                {
                    string state = map.Name + "/WaterAnalysis/QueryUserStateInfo?LayerName=" + Uri.EscapeDataString("水表") + "&MeterId=" + meter;
                    // Collects the UserID values inside the named group list, sorted and joined by
                    // commas, reading the state afresh on every call.
                    Func<string, string> groups = list => string.Join(",", XElement.Parse(Site.Get(Svc + state)).Descendants().Where(e => e.Name.LocalName == list)
                        .SelectMany(e => e.Descendants().Where(d => d.Name.LocalName == "UserID")).Select(d => d.Value).OrderBy(v => v));
                    // The lists follow the states: user 2 owes nothing, user 1 owes two periods,
                    // and user 3 is blacklisted.
                    Assert.That(new[] { groups("usersListZero"), groups("usersListTwo"), groups("usersListFour") }, Is.EqualTo(new[] { user + "2", user + "1", user + "3" }));

                    Func<string, string, XElement> modify = (id, oper) => XElement.Parse(Site.Get(Svc + map.Name + "/WaterAnalysis/ModifyUserState?UserId=" + id + "&Oper=" + Uri.EscapeDataString(oper)));
                    // Blacklisting user 1 returns the user's name and takes the arrears rows out
                    // of QFWater.
                    XElement added = modify(user + "1", "添加");
                    Assert.That(Value(added, "IsSuccess") + " " + Value(added, "UserName"), Is.EqualTo("true 欠"));
                    Assert.That(groups("usersListFour"), Is.EqualTo(user + "1," + user + "3"));
                    Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM QFWater WHERE User_ID = @p0", user + "1"), Is.EqualTo(0));
                    // Taking user 1 off the blacklist puts the user in the zero group, not back
                    // among those owing two periods.
                    Assert.That(Value(modify(user + "1", "删除"), "IsSuccess"), Is.EqualTo("true"));
                    Assert.That(groups("usersListZero"), Is.EqualTo(user + "1," + user + "2"));
                    // User 2 owes nothing, so blacklisting is refused.
                    Assert.That(Value(modify(user + "2", "添加"), "IsSuccess"), Is.EqualTo("false"));
                }
            }
            finally
            {
                // Cleanup clears all three tables by the run's prefix, which covers the rows moved
                // between QFWater and Blacklist.
                WorkflowData.Execute("DELETE FROM WaterUserInfo WHERE 用户号 LIKE @p0; DELETE FROM QFWater WHERE User_ID LIKE @p0; DELETE FROM Blacklist WHERE User_ID LIKE @p0", user + "%");
            }
        }

        /// <summary>
        /// The meters of a map layer in an area are listed with their worst user's state (blacklisted 4, else the periods
        /// owed, at most 3); a meter whose users owe nothing and one outside the area are not; an unknown layer is refused.
        /// </summary>
        [Test]
        public void TheMetersOfAnAreaAreListedByTheirUsersWorstState()
        {
            string user = "s" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // These meter ids are fixed rather than made per run, so leftovers from earlier runs
            // are removed first.
            WorkflowData.Execute("DELETE FROM WaterUserInfo WHERE 设备编号 LIKE 'WA330-%'");
            WorkflowData.Execute("INSERT INTO WaterUserInfo (用户号, 图层名, 设备编号) VALUES (@p0, N'水表', 'WA330-1'), (@p1, N'水表', 'WA330-1'), (@p2, N'水表', 'WA330-2'), (@p3, N'水表', 'WA330-3'), (@p4, N'水表', 'WA330-4')",
                user + "1", user + "2", user + "3", user + "4", user + "5");
            // Arrears: user 1 owes one period, user 2 two and user 4 one; user 3 is blacklisted
            // and user 5 owes nothing.
            WorkflowData.Execute("INSERT INTO QFWater VALUES ('u', 'f', @p0), ('u', 'f', @p1), ('u', 'f', @p1), ('u', 'f', @p3); INSERT INTO Blacklist VALUES ('u', 'f', @p2)",
                user + "1", user + "2", user + "3", user + "4");
            try
            {
                using (var map = new OldMapService("wateranalysis"))
                {
                    string query = map.Name + "/WaterAnalysis/QueryMeterState?Geometry=0,0,100,100&GeometryType=Envelope&InSR=1&LayerName=";
                    XElement meters = XElement.Parse(Site.Get(Svc + query + Uri.EscapeDataString("水表")));
                    Assert.That(Value(meters, "isSuccess"), Is.EqualTo("true"), meters.ToString());
                    // WA330-1 takes the worse of users 1 and 2, which is 2, and WA330-2 is 4 for
                    // its blacklisted user. WA330-3 owes yet is absent, as it lies outside the
                    // envelope, and WA330-4 owes nothing.
                    Assert.That(meters.Descendants().Where(e => e.Name.LocalName == "MeterInfo").Select(m => Value(m, "MeterId") + ":" + Value(m, "MeterState")),
                        Is.EqualTo(new[] { "WA330-1:2", "WA330-2:4" }));
                    // An unknown layer name gives isSuccess false; this reply spells it with a
                    // lower-case i.
                    Assert.That(Value(XElement.Parse(Site.Get(Svc + query + Uri.EscapeDataString("无此图层"))), "isSuccess"), Is.EqualTo("false"));
                }
            }
            finally
            {
                // Cleanup by the run's prefix covers all five users and their arrears and
                // blacklist rows.
                WorkflowData.Execute("DELETE FROM WaterUserInfo WHERE 用户号 LIKE @p0; DELETE FROM QFWater WHERE User_ID LIKE @p0; DELETE FROM Blacklist WHERE User_ID LIKE @p0", user + "%");
            }
        }
    }
}
