/*
 * Integration tests that call the maintenance service's REST endpoints with Site.Get and
 * Site.Post, after seeding the database with Execute and reading it back with Scalar. In the calls
 * shown, the extra arguments of Execute and Scalar fill @p0, @p1 and onward in order. Each test
 * inserts its own rows under a key with a random suffix, so its assertions find only what this run
 * made. It then parses the answer, usually JSON and XML for a few endpoints, and checks both the
 * answer and the rows the service changed. Tests that switch on shared configuration, such as
 * flows, dictionary entries or the 3H billing route, take it away again in a finally block.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 055_CityServerMaintenanceLORROVEX at rest/services/maintenance/lorrovex.svc: the office system's staff synced into
    /// the OMS's users (through the linked server OAORCL), and a table's records read as JSON.
    /// </summary>
    [TestFixture]
    public class LorrovexTests
    {
        /// <summary>
        /// Every request path is appended to this prefix, so the endpoint name and its query string
        /// follow the trailing slash directly.
        /// </summary>
        private const string Service = "/rest/services/maintenance/lorrovex.svc/";

        /// <summary>
        /// The office sync has three cases: an active member becomes a user, a member with STATUS 4
        /// is skipped, and a login already held as an existing user's 工号 is reported and linked to
        /// that user. A second sync must not add anyone twice.
        /// </summary>
        [Test]
        public void TheOfficeStaffBecomeUsersOnce()
        {
            // One six-digit suffix is shared by the three logins, so each assertion below matches
            // exactly the rows this run inserted.
            string k = new Random().Next(100000, 999999).ToString();
            // This is the active member (STATUS 0) with a phone number. The test expects a
            // FLOW_USERS row keyed by OA登录名 that carries the same name and phone.
            Execute("insert into WV_hrmresource (LOGINID, LASTNAME, MOBILE, EMAIL, STATUS, DSPORDER) values (@p0, N'新员工', N'13800000000', N'a@b.c', N'0', 1)", "oa" + k);
            // STATUS 4 is the status the sync must skip. The count on 工号 below expects zero rows
            // for this login.
            Execute("insert into WV_hrmresource (LOGINID, LASTNAME, STATUS, DSPORDER) values (@p0, N'离职者', N'4', 2)", "oaleft" + k);
            // This member is inserted as active, but an existing user already holds the same login
            // as a 工号 on the next line.
            Execute("insert into WV_hrmresource (LOGINID, LASTNAME, STATUS, DSPORDER) values (@p0, N'老员工', N'0', 3)", "oaold" + k);
            // This is the existing user whose 工号 equals the third member's login. The sync must
            // not create a second user for it and must link the office login to this row.
            Execute("insert into FLOW_USERS (名称, 工号) values (N'老员工', @p0)", "oaold" + k);
            // The department new users join.
            Execute("insert into FLOW_GROUPS (名称, 类型) select N'临时部门', 1 where not exists (select 1 from FLOW_GROUPS where 名称 = N'临时部门' and 类型 = 1)");

            // The sync endpoint takes no arguments and reads the whole staff table, so members
            // left by other runs are synced as well. Only this run's logins are checked.
            JObject synced = JObject.Parse(Site.Get(Service + "GLProject_SynUserInfo"));
            // -1003 is the only status this test treats as a failed sync. Any other code passes,
            // including answers that list individual refusals in errMsg.
            Assert.That((string)synced["statusCode"], Is.Not.EqualTo("-1003"), synced.ToString());
            // Name and PHONE are joined with '|', so one scalar query checks both copied fields at
            // once.
            Assert.That(Scalar("select 名称 + '|' + PHONE from FLOW_USERS where OA登录名 = @p0", "oa" + k), Is.EqualTo("新员工|13800000000"));
            // The member with STATUS 4 must leave no user row behind.
            Assert.That(Scalar("select count(*) from FLOW_USERS where 工号 = @p0", "oaleft" + k), Is.EqualTo(0));
            // The login that an existing user holds is refused as a new user; that user gets the office login by his number.
            Assert.That((string)synced["errMsg"], Does.Contain("oaold" + k));
            // Exactly one row holds the login: the existing user, who received it through his
            // number, not a new duplicate.
            Assert.That(Scalar("select count(*) from FLOW_USERS where OA登录名 = @p0", "oaold" + k), Is.EqualTo(1));

            // A second sync adds no one twice.
            JObject.Parse(Site.Get(Service + "GLProject_SynUserInfo"));
            // The second sync still leaves one row for the new member's number. A count of 2 would
            // mean the sync did not recognise a user it had already added.
            Assert.That(Scalar("select count(*) from FLOW_USERS where 工号 = @p0", "oa" + k), Is.EqualTo(1));
        }

        /// <summary>
        /// Paging of the water-loss statistic: with one record per page, the last page holds the
        /// remaining record followed by a 合计 row that sums all matching records, not only the ones
        /// on that page.
        /// </summary>
        [Test]
        public void TheWaterLossStatisticIsPagedWithItsTotalOnTheLastPage()
        {
            // The builder name is both the 施工单位 filter and the prefix of the two order numbers, so
            // the query sees only this run's two projects.
            string builder = "LV施工" + new Random().Next();
            // The two projects are suffix -1 with a loss of 100.5 and suffix -2 with 20. Their
            // total, 120.5, is what the 合计 row must show.
            foreach (var project in new[] { new object[] { "-1", 100.5m }, new object[] { "-2", 20m } })
            {
                // The order number is also used as its 受理号 (@p0 twice), and 受理号 is the statistic's
                // sort key.
                Execute("insert into 户表报装工单表 (工单编号, 受理号, 工程名称, 施工单位, 水损总价) values (@p0, @p0, N'工程', @p1, @p2)", builder + project[0], builder, project[1]);
                // Each order gets an event row with an acceptance time. The acceptance-period test
                // further down shows that the period filters work on this 受理时间; here both bounds
                // are empty.
                Execute("insert into 户表报装事件表 (工单编号, 受理时间) values (@p0, '2033-03-01')", builder + project[0]);
            }
            // pageSize=1 with descending 受理号 puts builder-2 on page 1 and builder-1 on page 2.
            // builder= is left open at the end, so the same prefix also serves the no-data probe.
            string ask = Service + "Statistic/1/GCSSSLStatistic?areaID=&stationID=&projectTypeID=&acceptNo=&settlementerID=&SlstartDate=&SlendDate=&pageSize=1&sortFields=" + Uri.EscapeDataString("受理号") + "&direction=desc&builder=";
            JObject first = JObject.Parse(Site.Get(ask + Uri.EscapeDataString(builder) + "&pageIndex=1"));
            // totalRcdNum counts the two projects only; the 合计 row is not a record.
            Assert.That((int)first["totalRcdNum"], Is.EqualTo(2), first.ToString());
            // Page 1 holds a single record, the higher 受理号 under descending order.
            Assert.That((string)first["getMe"].Single()["受理号"], Is.EqualTo(builder + "-2"));
            JObject last = JObject.Parse(Site.Get(ask + Uri.EscapeDataString(builder) + "&pageIndex=2"));
            // The last page is the remaining record followed by 合计: 100.5 + 20 = 120.5. The sums
            // are parsed as double, so a string such as "100.50" still compares equal to 100.5.
            Assert.That(last["getMe"].Select(r => (string)r["受理号"] + "/" + double.Parse((string)r["水损总价"])), Is.EqualTo(new[] { builder + "-1/100.5", "合计/120.5" }), last.ToString());
            // A builder that no order has gives the 无数据 message inside say rather than an empty
            // getMe list.
            JObject none = JObject.Parse(Site.Get(ask + "LV-none&pageIndex=1"));
            Assert.That((string)none["say"]["errMsg"], Is.EqualTo("无数据"));
        }

        /// <summary>
        /// Generic table read: GetRecordsFromTable returns the chosen fields of the rows where key
        /// equals value, and refuses a call that names no table.
        /// </summary>
        [Test]
        public void ATablesRecordsAreReadByAKey()
        {
            string caseNo = "LV" + new Random().Next();
            // 台账编号 holds a comma-separated value; it must come back unchanged.
            Execute("insert into 下井申请表 (工单编号, 台账编号) values (@p0, N'5,6')", caseNo);
            // showFields, tableName and key carry Chinese names and a comma, so they are
            // URL-escaped. An empty sortFields is accepted.
            JObject found = JObject.Parse(Site.Get(Service + "GetRecordsFromTable?showFields=" + Uri.EscapeDataString("工单编号,台账编号") + "&tableName=" + Uri.EscapeDataString("下井申请表") + "&key=" + Uri.EscapeDataString("工单编号") + "&value=" + caseNo + "&sortFields="));
            // getMe[0] is a string that itself holds the rows as JSON, so it is parsed a second
            // time.
            JArray rows = JArray.Parse((string)found["getMe"][0]);
            Assert.That((string)rows[0]["台账编号"], Is.EqualTo("5,6"));
            // With every parameter empty, the call is refused with status 1001.
            JObject refused = JObject.Parse(Site.Get(Service + "GetRecordsFromTable?showFields=&tableName=&key=&value=&sortFields="));
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1001"));
        }

        /// <summary>
        /// AcceptProjectInterface refuses an application whose number an event already holds. The
        /// refusal is stored in 三高接口业务受理失败信息表, listed with the applicant, and can be marked dealt
        /// with by its ID.
        /// </summary>
        [Test]
        public void AnApplicationThe3HInterfaceRefusesIsKeptListedAndDealtWith()
        {
            string applyNo = "SQ3H" + new Random().Next();
            // An undeleted event (是否删除 0) holding the application number is what makes the
            // acceptance below refuse it.
            Execute("insert into 户表报装事件表 (事件编号, 申请号, 是否删除) values (@p0, @p0, 0)", applyNo);
            // 218's AcceptProject refuses an application number that an event holds already, and keeps the refusal.
            JObject refused = JObject.Parse(Site.Post(Service + "AcceptProjectInterface", new JObject
            {
                ["acceptedInfo"] = new JObject { ["ApplyNo"] = applyNo, ["ApplyMan"] = "张三", ["SuggestType"] = "06" },
                ["listMaterialInfo"] = new JArray(), ["operTime"] = "2024-06-01 09:00:00"
            }.ToString()));
            // This endpoint answers with IsResult and ErrorMsg at the top level, not with the
            // say/getMe shape the other endpoints use.
            Assert.That((bool)refused["IsResult"], Is.False);
            Assert.That((string)refused["ErrorMsg"], Does.Contain("申请号已存在"));

            // fields is matched against the stored refusals, so passing the application number
            // narrows the list to this one. The list is checked only as raw text.
            string list = Site.Get(Service + "GET3HErrorMessageList?pageIndex=1&pageSize=10&dateFrom=&dateTo=&fields=" + applyNo);
            Assert.That(list, Does.Contain(applyNo).And.Contain("张三"));
            // The refusal's row ID is read from the database because the list is not parsed.
            int id = Convert.ToInt32(Scalar("select ID from 三高接口业务受理失败信息表 where ApplyNo = @p0", applyNo));
            // Marking the refusal dealt with answers 0000 and sets DealStatus to 1.
            Assert.That(Site.Get(Service + "ChangeDealStatus?id=" + id), Does.Contain("0000"));
            Assert.That(Scalar("select DealStatus from 三高接口业务受理失败信息表 where ID = @p0", id), Is.EqualTo(1));
            // ID 0, which no refusal row holds, answers 1008.
            Assert.That(Site.Get(Service + "ChangeDealStatus?id=0"), Does.Contain("1008"));
        }

        /// <summary>
        /// The water-loss statistic filters by the event's acceptance time. An order accepted
        /// inside SlstartDate..SlendDate is listed with its own figures; the same order under an
        /// earlier end bound is not.
        /// </summary>
        [Test]
        public void AnOrdersWaterLossIsCountedInItsAcceptancePeriod()
        {
            string order = "GD" + new Random().Next(), accept = "SL" + new Random().Next();
            // The acceptance time falls a few days into the month. It lies inside the first
            // query's period and after the end bound of the second.
            Execute("insert into 户表报装事件表 (工单编号, 受理时间) values (@p0, '2024-03-05 09:00:00')", order);
            // A loss of 10 at a unit price of 2.5 gives the stored total 10 × 2.5 = 25, which the
            // statistic returns as stored.
            Execute("insert into 户表报装工单表 (工单编号, 受理号, 工程名称, 损失水量, 水损单价, 水损总价) values (@p0, @p1, N'东路户表', 10, 2.5, 25)", order, accept);
            // {0} is the acceptance number and {1} the period's end. The start bound is fixed, so
            // only the end decides whether the order is counted.
            string query = "Statistic/1/GCSSSLStatistic?areaID=&stationID=&projectTypeID=&acceptNo={0}&settlementerID=&builder=&SlstartDate=2024-03-01&SlendDate={1}&pageIndex=1&pageSize=10&sortFields=" + Uri.EscapeDataString("受理号") + "&direction=asc";
            JObject found = JObject.Parse(Site.Get(Service + string.Format(query, accept, "2024-03-31")));
            Assert.That((string)found["getMe"][0]["工程名称"], Is.EqualTo("东路户表"), found.ToString());
            // 水损总价 is read as decimal, so 25 and 25.0 in the JSON compare equal.
            Assert.That((decimal)found["getMe"][0]["水损总价"], Is.EqualTo(25m));
            // Refused: accepted after the period's end, it has no data.
            JObject none = JObject.Parse(Site.Get(Service + string.Format(query, accept, "2024-03-04")));
            // With the shorter period the answer carries 无数据 in say rather than an empty page.
            Assert.That((string)none["say"]["errMsg"], Is.EqualTo("无数据"), none.ToString());
        }

        /// <summary>
        /// Meters for an order: taking meters from the library creates a record priced from it,
        /// that record can be changed, and returning meters adds a second record. The 水表维护 list
        /// shows both records; the 水表预算 list shows neither.
        /// </summary>
        [Test]
        public void MetersAreTakenChangedAndReturnedForAnOrder()
        {
            string order = "GDM" + new Random().Next(), meter = "水表" + new Random().Next();
            // This library meter is priced 120, stored as text. Taking 2 must give totalPrice 2 ×
            // 120 = 240.
            Execute("insert into CIV_GCGL_METERPRO_METER_LIB (MATERIALNAME, SPEC, PRICE, MAKER, SUREPRICETIME) values (@p0, 'DN20', '120', N'厂甲', '2024-05')", meter);
            // The library row's ID is the ID sent when taking meters. The taken record gets its
            // own ID, read from the answer on the next lines.
            object lib = Scalar("select ID from CIV_GCGL_METERPRO_METER_LIB where MATERIALNAME = @p0", meter);
            JObject taken = JObject.Parse(Site.Get(Service + "InsertMeterInfo?ID=" + lib + "&count=2&caseNo=" + order + "&name=admin"));
            Assert.That((string)taken["say"]["statusCode"], Is.EqualTo("0000"), taken.ToString());
            Assert.That(new[] { (int)taken["getMe"][0]["num"], (int)taken["getMe"][0]["totalPrice"] }, Is.EqualTo(new[] { 2, 240 }));
            // From here on, ID means the taken record, not the library row.
            int id = (int)taken["getMe"][0]["ID"];
            // Changing the record to 3 meters with a total of 360 keeps the unit price at 120. The
            // answer echoes the new num.
            JObject changed = JObject.Parse(Site.Get(Service + "UpdateMeterInfo?ID=" + id + "&caseNo=" + order + "&count=3&totalPrice=360"));
            Assert.That((int)changed["getMe"][0]["num"], Is.EqualTo(3), changed.ToString());
            // Returning one meter leaves two records in the answer: the taken one and the return.
            JObject back = JObject.Parse(Site.Get(Service + "BackMeterInfo?ID=" + id + "&count=1&name=admin"));
            Assert.That(back["getMe"].Count(), Is.EqualTo(2), back.ToString());
            // nodeName selects which list is read. Under 水表维护 the order's taken and returned
            // records count 2.
            JObject used = JObject.Parse(Site.Get(Service + "GetUsedMeterInfoList?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&caseNo=" + order + "&nodeName=" + Uri.EscapeDataString("水表维护")));
            Assert.That((int)used["totalRcdNum"], Is.EqualTo(2), used.ToString());
            // The budget's list does not hold the meters taken.
            JObject budget = JObject.Parse(Site.Get(Service + "GetUsedMeterInfoList?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&caseNo=" + order + "&nodeName=" + Uri.EscapeDataString("水表预算")));
            // The budget node's list is separate from the taken meters, so it counts 0 for this
            // order.
            Assert.That((int)budget["totalRcdNum"], Is.EqualTo(0));
        }

        /// <summary>
        /// Hooking up a customer's meter by bar code: the first report marks the user hooked, with
        /// the bar code and the hooking user. Reporting the same bar code for another customer of
        /// the order is refused with 1004.
        /// </summary>
        [Test]
        public void ACustomersMeterIsHookedUpOnceByItsBarCode()
        {
            // One random number is the hooking user's 用户ID and the suffix of both the order and
            // the bar code, which ties the three together.
            int hookMan = new Random().Next(7000000, 7999999);
            string order = "GDH" + hookMan, code = "TXM" + hookMan;
            // The hooking user must exist in FLOW_USERS. The report sends his ID, and the list
            // later shows his name, 挂接员.
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PASSWORD, INDEXORDER) VALUES (@p0, N'挂接员', @p1, '', 1)", hookMan, "gj" + hookMan);
            Execute("insert into 户表_用户信息整合表 (工单编号, 客户号, 客户名称, 表务类型, 是否挂接) values (@p0, 'C1', N'张三', N'新装', N'否')", order);
            Execute("insert into 户表_用户信息整合表 (工单编号, 客户号, 客户名称, 表务类型, 是否挂接) values (@p0, 'C2', N'李四', N'新装', N'否')", order);
            // Both customers are listed unhooked and sorted by ID, so users[0] is C1 and users[1]
            // is C2, in the order they were inserted.
            JArray users = (JArray)JObject.Parse(Site.Get(Service + "GetHookUserList?caseNo=" + order + "&sortFields=ID&direction=asc"))["getMe"];
            Assert.That(users.Count, Is.EqualTo(2), users.ToString());
            // Doubled braces come out of string.Format as literal JSON braces. {0} takes the list
            // row's ID and {1} the customer number; everything else, the bar code included, is the
            // same in both reports.
            string hook = "{{\"ID\":{0},\"CaseNo\":\"" + order + "\",\"S_CID\":\"{1}\",\"NewBarCode\":\"" + code + "\",\"NewGYH\":\"G1\",\"NewDS\":\"3\",\"IsSupplyWaterNow\":\"是\",\"MeterEditType\":\"新装\",\"HookMan\":\"" + hookMan + "\"}}";
            // First report: row C1 with the new bar code.
            JObject hooked = JObject.Parse(Site.Post(Service + "ReportHook", string.Format(hook, (int)users[0]["ID"], "C1")));
            Assert.That((string)hooked["statusCode"], Is.EqualTo("0000"), hooked.ToString());
            JToken first = JObject.Parse(Site.Get(Service + "GetHookUserList?caseNo=" + order + "&sortFields=ID&direction=asc"))["getMe"][0];
            // After hooking, C1 shows 是, the bar code, and the hooking user's name resolved from
            // the ID that was sent.
            Assert.That(new[] { (string)first["IsHooked"], (string)first["NewBarCode"], (string)first["HookMan"] }, Is.EqualTo(new[] { "是", code, "挂接员" }));
            // Refused: the same bar code on the order's other customer.
            JObject twice = JObject.Parse(Site.Post(Service + "ReportHook", string.Format(hook, (int)users[1]["ID"], "C2")));
            // The second report sends the same bar code for C2 and must be refused with 1004.
            Assert.That((string)twice["statusCode"], Is.EqualTo("1004"), twice.ToString());
        }

        /// <summary>
        /// IsAdbleLinkWaterMeter answers XML. An order that needs hook-up verification answers 否
        /// until AbleLinkMeter is called for it. An order that needs secondary pressurisation
        /// without an accepted one also answers 否.
        /// </summary>
        [Test]
        public void MetersAreFittedOnlyWhenAllowedAndPressurisationIsAccepted()
        {
            string order = "GDL" + new Random().Next(), pressurised = order + "P";
            // 是否需要挂表验证 is 是, so fitting stays blocked until the order is allowed explicitly.
            Execute("insert into 户表报装工单表 (工单编号, 是否需要挂表验证) values (@p0, N'是')", order);
            // The answer is a serialised XML string array, so the check looks for the item element
            // with its text.
            Assert.That(Site.Get(Service + "IsAdbleLinkWaterMeter?caseNo=" + order), Does.Contain("<a:string>否</a:string>"));
            // AbleLinkMeter records the permission and answers statusCode 0000 in XML.
            Assert.That(Site.Get(Service + "AbleLinkMeter?caseNo=" + order), Does.Contain("<statusCode>0000</statusCode>"));
            // The same query now answers 是.
            Assert.That(Site.Get(Service + "IsAdbleLinkWaterMeter?caseNo=" + order), Does.Contain("<a:string>是</a:string>"));
            // Refused: secondary pressurisation needed and not yet accepted.
            Execute("insert into 户表报装工单表 (工单编号, 是否需要二次加压) values (@p0, N'是')", pressurised);
            // The second order only needs secondary pressurisation (是否需要二次加压 是), with no
            // acceptance recorded, and still answers 否.
            Assert.That(Site.Get(Service + "IsAdbleLinkWaterMeter?caseNo=" + pressurised), Does.Contain("<a:string>否</a:string>"));
        }

        /// <summary>
        /// The users of an order stay editable only while the partial acceptance they point to is
        /// being handled.
        /// </summary>
        [Test]
        public void AnOrdersUsersAreNoLongerEditedOnceAPartialAcceptanceIsDone()
        {
            string order = "GDA" + new Random().Next(), partial = order + "J";
            // The user row points at the partial-acceptance order through 局验工单编号.
            Execute("insert into 户表_用户信息整合表 (工单编号, 客户号, 表务类型, 局验工单编号) values (@p0, 'C1', N'新装', @p1)", order, partial);
            // The partial acceptance links back to the main order and is still 处理中, so editing is
            // allowed (true).
            Execute("insert into 户表局部验收事件工单表 (工单编号, 主工单编号, 事件状态) values (@p0, @p1, N'处理中')", partial, order);
            Assert.That(Site.Get(Service + "DesignChange/AllowEditUserInfo?caseNo=" + order), Does.Contain(">true<"));
            // Refused once the partial acceptance is dealt with.
            Execute("update 户表局部验收事件工单表 set 事件状态 = N'已处理' where 工单编号 = @p0", partial);
            // Once the partial acceptance's state is 已处理, the same query answers false.
            Assert.That(Site.Get(Service + "DesignChange/AllowEditUserInfo?caseNo=" + order), Does.Contain(">false<"));
        }

        /// <summary>
        /// The payment list for an order returns the order's fields together with its payment
        /// records and a derived remaining amount. A flowName whose order table the service doesn't
        /// know is refused with 1008.
        /// </summary>
        [Test]
        public void AnOrdersPaymentsAreListedWithItsSums()
        {
            string order = "GDP" + new Random().Next();
            // Receivable 1000, received 600 and outstanding 300 leave 1000 − 600 − 300 = 100 as
            // 剩余总金额, the figure checked below.
            Execute("insert into 户表报装工单表 (工单编号, 工程名称, 应收工程款, 签订合同工程款, 已收总金额, 未收总金额) values (@p0, N'西路户表', 1000, 1000, 600, 300)", order);
            Execute("insert into 户表报装事件表 (工单编号) values (@p0)", order);
            // Two payments in one multi-row insert: F1 paid 600 and F2 unpaid 300.
            Execute("insert into 户表_用户付费信息表 (工单编号, 付费编号, 付费状态, 总计, 项目工程款) values (@p0, 'F1', N'已付费', 600, 600), (@p0, 'F2', N'未付费', 300, 300)", order);
            // flowName picks the order table. 户表报装 is a flow the service knows, and nodeName may
            // stay empty.
            JObject paid = JObject.Parse(Site.Get(Service + "GetPayRecordInfoList?caseNo=" + order + "&nodeName=&flowName=" + Uri.EscapeDataString("户表报装")));
            JToken record = paid["getMe"][0];
            // The records come back F2 before F1, the order this assertion fixes.
            Assert.That(record["付费记录"].Select(r => (string)r["付费编号"]), Is.EqualTo(new[] { "F2", "F1" }), paid.ToString());
            Assert.That(new[] { (string)record["工程名称"], (string)record["剩余总金额"] }, Is.EqualTo(new[] { "西路户表", "100" }));
            // Refused: a flow whose order table the code does not know.
            Assert.That((string)JObject.Parse(Site.Get(Service + "GetPayRecordInfoList?caseNo=" + order + "&nodeName=&flowName=" + Uri.EscapeDataString("其他")))["say"]["statusCode"], Is.EqualTo("1008"));
        }

        /// <summary>
        /// AddPayRecordInfo enters an unpaid payment notice. The flow's node configuration names
        /// the order table, and the order's sums are updated from the receivable. An order that the
        /// table doesn't hold reports 失败.
        /// </summary>
        [Test]
        public void APaymentNoticeIsEnteredAndTheOrdersSumsKept()
        {
            // The flow name has its own suffix, so its single node configuration names exactly
            // this table for this run.
            string r = new Random().Next(100000, 999999).ToString(), order = "FF" + r, flow = "户表流程" + r;
            // The configuration maps the flow's 通知缴费 node to 户表报装工单表, the table whose sums the
            // notice updates.
            Execute("insert into 工单流程节点配置表 (流程名称, 节点名称, 表名) values (@p0, N'通知缴费', '户表报装工单表')", flow);
            // Only the receivable, 1000, is set; both sums checked below follow from it.
            Execute("insert into 户表报装工单表 (工单编号, 应收工程款) values (@p0, 1000)", order);
            string path = Service + "AddPayRecordInfo?nodeName=" + Uri.EscapeDataString("通知缴费") + "&flowName=" + Uri.EscapeDataString(flow);
            // A notice of 300 makes 未收总金额 300 and 剩余总金额 1000 − 300 = 700.
            JObject added = JObject.Parse(Site.Post(path, "{\"工单编号\":\"" + order + "\",\"项目工程款\":300,\"总计\":300,\"付费截止日期\":\"2024-06-01\",\"付费说明\":\"\",\"操作人\":\"admin\"}"));
            // Success is 0000 with an empty errMsg, not a missing one.
            Assert.That(new[] { (string)added["statusCode"], (string)added["errMsg"] }, Is.EqualTo(new[] { "0000", "" }), added.ToString());
            // The new payment's number begins with 2, and the record is created as 未付费.
            Assert.That(Scalar("select 付费状态 from 户表_用户付费信息表 where 工单编号 = @p0 and 付费编号 like '2%'", order), Is.EqualTo("未付费"));
            // Both sums are cast to int and joined, so one scalar checks them whatever the stored
            // decimal scale.
            Assert.That(Scalar("select cast(cast(未收总金额 as int) as varchar) + '|' + cast(cast(剩余总金额 as int) as varchar) from 户表报装工单表 where 工单编号 = @p0", order), Is.EqualTo("300|700"));
            // Refused: an order the flow's table does not hold keeps no sums.
            Assert.That((string)JObject.Parse(Site.Post(path, "{\"工单编号\":\"无" + order + "\",\"总计\":1}"))["errMsg"], Does.Contain("失败"));
        }

        /// <summary>
        /// The meter budget counts an order's meters by type and size, prices them from the meter
        /// library, and stores the total on the order. A different nodeName lists taken and
        /// returned meters instead of the budget.
        /// </summary>
        [Test]
        public void AnOrdersMeterBudgetIsPricedFromTheMeterLibrary()
        {
            string r = new Random().Next(100000, 999999).ToString(), order = "YS" + r, meter = "表型" + r;
            Execute("insert into 户表报装工单表 (工单编号) values (@p0)", order);
            // Two library rows share the same name and size, one at 40 and one at 50.
            Execute("insert into CIV_GCGL_METERPRO_METER_LIB (MATERIALNAME, SPEC, PRICE) values (@p0, 'DN20', '40')", meter);
            // The budget must use 50 as unitPrice, as the assertion below expects.
            Execute("insert into CIV_GCGL_METERPRO_METER_LIB (MATERIALNAME, SPEC, PRICE) values (@p0, 'DN20', '50')", meter);
            // One user row is inserted per kind of meter work. Only two of the three count, so num
            // is 2 and totalPrice is 2 × 50 = 100.
            foreach (string kind in new[] { "新装", "换表", "拆表" })
                Execute("insert into 户表_用户信息整合表 (工单编号, 水表类型, 表径, 表务类型, 是否删除) values (@p0, @p1, 'DN20', @p2, 0)", order, meter, kind);
            // nodeName comes last, so the same path reads both the budget and the 水表领用 list.
            string path = Service + "GetMeterBudgetInfo?caseNo=" + order + "&name=admin&nodeName=";
            JObject budget = JObject.Parse(Site.Get(path + Uri.EscapeDataString("水表预算")));
            // All counted meters share type and size, so they form a single budget row.
            Assert.That(budget["getMe"].Count(), Is.EqualTo(1), budget.ToString());
            Assert.That(new[] { (double)budget["getMe"][0]["num"], (double)budget["getMe"][0]["unitPrice"], (double)budget["getMe"][0]["totalPrice"] }, Is.EqualTo(new[] { 2.0, 50, 100 }));
            // The same total, 100, is written to the order as 水表预算汇总价格.
            Assert.That(Convert.ToDouble(Scalar("select 水表预算汇总价格 from 户表报装工单表 where 工单编号 = @p0", order)), Is.EqualTo(100));
            // Another step lists the meters taken and returned, not the budget.
            Assert.That(JObject.Parse(Site.Get(path + Uri.EscapeDataString("水表领用")))["getMe"], Is.Empty);
        }

        /// <summary>
        /// A budget with a single new meter saves with status 0000. Printing the user table with no
        /// exportFields still returns the order's rows.
        /// </summary>
        [Test]
        public void AnOrdersMeterBudgetIsSavedWithoutErrorAndItsUsersPrintWithoutAFieldList()
        {
            string r = new Random().Next(100000, 999999).ToString(), order = "YE" + r, meter = "表型" + r;
            Execute("insert into 户表报装工单表 (工单编号) values (@p0)", order);
            Execute("insert into CIV_GCGL_METERPRO_METER_LIB (MATERIALNAME, SPEC, PRICE) values (@p0, 'DN20', '40')", meter);
            Execute("insert into 户表_用户信息整合表 (工单编号, 客户名称, 水表类型, 表径, 表务类型, 是否删除) values (@p0, N'赵六', @p1, 'DN20', N'新装', 0)", order, meter);
            // One 新装 meter priced 40 in the library is enough for the budget to succeed.
            JObject budget = JObject.Parse(Site.Get(Service + "GetMeterBudgetInfo?caseNo=" + order + "&name=admin&nodeName=" + Uri.EscapeDataString("水表预算")));
            Assert.That((string)budget["say"]["statusCode"], Is.EqualTo("0000"), budget.ToString());
            // exportFields is empty and type=print. getMe[0] is the printed text, which must
            // include the customer's name.
            JObject printed = JObject.Parse(Site.Get(Service + "ExportRecordsFromTable?exportFields=&tableName=" + Uri.EscapeDataString("户表_用户信息整合表") + "&fileName=&caseNo=" + order + "&sortFields=&sort=&type=print"));
            Assert.That((string)printed["getMe"][0], Does.Contain("赵六"), printed.ToString());
        }

        /// <summary>
        /// Customers are imported from an .xls workbook into 户表_用户信息整合表 and exported again, as
        /// printed text or as a generated .xlsx file. A workbook with one customer lacking an
        /// address is refused as a whole, and an export without a table is refused.
        /// </summary>
        [Test]
        public void AnOrdersCustomersAreImportedFromAWorkbookAndExported()
        {
            string order = "DR" + new Random().Next(100000, 999999);
            // Local helper: writes the header and data rows to a workbook in the upload folder and
            // returns the import URL for it. The row count is part of the file name, so the test's
            // two uploads don't overwrite each other.
            string upload(params string[][] rows)
            {
                string name = "customers" + order + rows.Length + ".xls";
                // The folder lies two levels above the test's output directory, under
                // BufFile/OutFiles/UpLoadFiles. CreateDirectory leaves an existing folder
                // untouched.
                string folder = System.IO.Path.Combine(System.IO.Path.GetFullPath(System.IO.Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), "BufFile", "OutFiles", "UpLoadFiles");
                System.IO.Directory.CreateDirectory(folder);
                // HSSFWorkbook writes the binary .xls format. The first row passed in is the
                // header that names the columns.
                var book = new NPOI.HSSF.UserModel.HSSFWorkbook();
                var sheet = book.CreateSheet("用户");
                // GetRow returns null for a row not yet created, so each row is created when its
                // first cell is written.
                for (int r = 0; r < rows.Length; r++)
                    for (int c = 0; c < rows[r].Length; c++)
                        (sheet.GetRow(r) ?? sheet.CreateRow(r)).CreateCell(c).SetCellValue(rows[r][c]);
                // The using block closes the file before the service is asked to read it.
                using (var file = System.IO.File.Create(System.IO.Path.Combine(folder, name)))
                    book.Write(file);
                // filePath carries only the file name, relative to the upload folder. operUid=1 is
                // the operator.
                return Service + "ImportRecordsToTable?filePath=" + name + "&tableName=" + Uri.EscapeDataString("户表_用户信息整合表") + "&caseNo=" + order + "&operUid=1";
            }
            // The ID column stays empty on every data row.
            string[] head = { "ID", "客户名称", "客户地址", "水表类型" };
            // A single customer with name, address and meter type is imported and answers 0000.
            JObject imported = JObject.Parse(Site.Get(upload(head, new[] { "", "张三", "东街1号", "LXS-20" })));
            Assert.That((string)imported["say"]["statusCode"], Is.EqualTo("0000"), imported.ToString());
            // type is appended last: print returns the rows as text, and export returns the name
            // of a written file.
            string export = Service + "ExportRecordsFromTable?exportFields=" + Uri.EscapeDataString("客户名称,客户地址") + "&tableName=" + Uri.EscapeDataString("户表_用户信息整合表") + "&fileName=&caseNo=" + order + "&sortFields=&sort=&type=";
            JObject printed = JObject.Parse(Site.Get(export + "print"));
            Assert.That((string)printed["getMe"][0], Does.Contain("张三").And.Contain("东街1号"), printed.ToString());
            // The exported file is .xlsx, even though the import read .xls.
            Assert.That((string)JObject.Parse(Site.Get(export + "export"))["getMe"][0], Does.EndWith(".xlsx"));
            // Refused: a customer without address, an export without table.
            Assert.That((string)JObject.Parse(Site.Get(upload(head, new[] { "", "李四", "", "" }, new[] { "", "王五", "西街", "" })))["say"]["statusCode"], Is.EqualTo("1008"));
            // An export without a table name is refused with 1001. The upload just before it fails
            // with 1008 because one of its two customers has no address.
            Assert.That((string)JObject.Parse(Site.Get(Service + "ExportRecordsFromTable?exportFields=&tableName=&fileName=&caseNo=&sortFields=&sort=&type=print"))["say"]["statusCode"], Is.EqualTo("1001"));
        }

        /// <summary>
        /// The secondary-pressure check statistic counts an order whose 二次加压确认 and 二供验收 steps fall
        /// in the period. It shows the examiner and acceptor from the history records and the
        /// order's pressurisation form.
        /// </summary>
        [Test]
        public void TheSecondPressureChecksAreCountedWithTheirExaminerAndAcceptor()
        {
            string r = new Random().Next(100000, 999999).ToString(), order = "EG" + r, accept = "SL" + r;
            // 变频 is the order's form, which the statistic reports as 核定加压形式.
            Execute("insert into 户表报装工单表 (工单编号, 受理号, 工程名称, 二次加压形式, 二供设备厂家) values (@p0, @p1, N'花园小区', N'变频', N'甲厂')", order, accept);
            // The examiner is recorded at 二次加压确认 and the acceptor two days later at 二供验收, both
            // handed forward (移交方向 1).
            Execute("insert into 工单历史操作记录表 (工单编号, 节点名称, 操作人名称, 操作时间, 移交方向) values (@p0, N'二次加压确认', N'审核员', '2024-05-01 09:00:00', 1), (@p0, N'二供验收', N'验收员', '2024-05-03 09:00:00', 1)", order);
            // {0} and {1} bound the period, and caseInfo narrows the count to this acceptance
            // number.
            string path = Service + "GetCheckStatisticsInfo?dateFrom={0}&dateTo={1}&form=&manufactor=&examinePer=&checkPer=&pageIndex=1&pageSize=10&sortFields=&direction=&caseInfo=" + accept;
            // This endpoint answers XML, not JSON.
            var found = System.Xml.Linq.XElement.Parse(Site.Get(string.Format(path, "2024-05-01", "2024-05-31")));
            // Matches by local name, so element namespaces are ignored. It returns null when no
            // element has that name.
            string field(System.Xml.Linq.XElement e, string name) => e.Descendants().Where(d => d.Name.LocalName == name).Select(d => d.Value).FirstOrDefault();
            // Exactly one order is counted, with the examiner, the acceptor and the form taken
            // from the two tables.
            Assert.That(new[] { field(found, "totalRcdNum"), field(found, "审核人"), field(found, "验收负责人"), field(found, "核定加压形式") }, Is.EqualTo(new[] { "1", "审核员", "验收员", "变频" }), found.ToString());
            // Accepted outside the period: not counted.
            Assert.That(field(System.Xml.Linq.XElement.Parse(Site.Get(string.Format(path, "2024-06-01", "2024-06-30"))), "totalRcdNum"), Is.EqualTo("0"));
        }

        /// <summary>
        /// Meter hook-up lists of an order: all rows, or filtered by isHook. The partial-acceptance
        /// list offers hooked meters that are not yet put forward. ReportPartialAcceptInfo gives a
        /// distinct message for each missing precondition.
        /// </summary>
        [Test]
        public void AnOrdersMetersAreListedByHookUpExportedAndTheHookedOnesOfferedForPartialAcceptance()
        {
            string order = "HK" + new Random().Next(100000, 999999);
            // C1 is hooked and not yet in a partial acceptance, C2 is unhooked, and C3 is hooked
            // but already put forward. Only C1 is offered for partial acceptance.
            Execute("insert into 户表_用户信息整合表 (工单编号, 客户号, 客户名称, 表务类型, 是否挂接, 是否发起局部验收, 水表度数) values (@p0, 'C1', N'张三', N'新装', N'是', N'否', '12'), (@p0, 'C2', N'李四', N'换表', N'否', N'否', ''), (@p0, 'C3', N'王五', N'新装', N'是', N'是', '')", order);
            // {0} is the endpoint name, and isHook is left open at the end so a filter value can
            // be appended.
            string list = Service + "{0}?pageSize=10&pageIndex=1&sortFields=ID&direction=&caseNo=" + order + "&isHook=";
            JObject all = JObject.Parse(Site.Get(string.Format(list, "GetWaterMeterHookInfoList")));
            // With isHook empty, all three rows are listed.
            Assert.That((int)all["totalRcdNum"], Is.EqualTo(3), all.ToString());
            // isHook=否 leaves only the unhooked C2.
            Assert.That(JObject.Parse(Site.Get(string.Format(list, "GetWaterMeterHookInfoList") + Uri.EscapeDataString("否")))["getMe"].Select(m => (string)m["客户号"]), Is.EqualTo(new[] { "C2" }));
            // Of the hooked meters, C3 is already in a partial acceptance, so only C1 is offered.
            Assert.That(JObject.Parse(Site.Get(string.Format(list, "GetPartialAcceptInfoList")))["getMe"].Select(m => (string)m["客户号"]), Is.EqualTo(new[] { "C1" }));
            // getMe[0] is the name of the exported .xlsx file.
            Assert.That((string)JObject.Parse(Site.Get(Service + "ExportWaterMeterHookInfoList?caseNo=" + order + "&isHook="))["getMe"][0], Does.EndWith(".xlsx"));
            // Refused: a report without order, an order with no hooked meter left to accept, one whose installation event is missing.
            string report = Service + "ReportPartialAcceptInfo?userID=1&undertakeman=a&caseNo=";
            // With caseNo empty, the message is 工单编号为空！.
            Assert.That((string)JObject.Parse(Site.Get(report))["errMsg"], Is.EqualTo("工单编号为空！"));
            // An order with no meter rows answers 没有需要验收的水表！.
            Assert.That((string)JObject.Parse(Site.Get(report + "HK-none"))["errMsg"], Is.EqualTo("没有需要验收的水表！"));
            // This order has C1 to accept but no row in 户表报装事件表, so the report fails with 1008.
            Assert.That((string)JObject.Parse(Site.Get(report + order))["statusCode"], Is.EqualTo("1008"));
        }

        /// <summary>
        /// The depositor list returns the names of users who have a deposit record.
        /// </summary>
        [Test]
        public void TheDepositorsOfCasesAreListed()
        {
            int user = new Random().Next(700000, 799999);
            Execute("insert into FLOW_USERS (用户ID, 名称) values (@p0, @p1)", user, "沉淀人" + user);
            // 沉淀ID is the table's current maximum plus one, or 1 on an empty table. The user's ID
            // fills both 案件记录 and 沉淀人.
            Execute("insert into FLOW_DEPOIST (沉淀ID, 案件记录, 沉淀人, 沉淀时间, 沉淀状态) select isnull(max(沉淀ID), 0) + 1, @p0, @p0, getdate(), 1 from FLOW_DEPOIST", user);
            // getMe is a plain array of names, so each item is read as a string.
            Assert.That(JObject.Parse(Site.Get(Service + "GetDepositManList"))["getMe"].Select(n => (string)n), Does.Contain("沉淀人" + user));
        }

        /// <summary>
        /// Payment details are listed per payment with a 合计 row. With no designer they come from
        /// the order with the given 受理号; with a designer they come from the simple-flow order he
        /// designed; with payStatus only payments in that state count.
        /// </summary>
        [Test]
        public void PaymentDetailsAreListedWithTheirTotalByDesignerAndState()
        {
            string r = new Random().Next(100000, 999999).ToString(), order = "PD" + r, accept = "PDSL" + r;
            Execute("insert into 户表报装工单表 (工单编号, 受理号, 工程名称) values (@p0, @p1, N'付费工程')", order, accept);
            // The simple-flow order has its own 受理号, the main one plus J, and the designer 设计员.
            Execute("insert into 户表简易流程工单表 (工单编号, 受理号, 工程名称, 设计人姓名) values (@p0, @p1, N'简易工程', N'设计员')", order + "J", accept + "J");
            // Payments of 100 (paid) and 50 (unpaid) belong to the main order, and one of 30
            // (paid) to the simple-flow order.
            Execute("insert into 户表_用户付费信息表 (工单编号, 付费编号, 付费状态, 总计, 项目工程款) values (@p0, 'F1', N'已付费', 100, 100), (@p0, 'F2', N'未付费', 50, 50), (@p1, 'F3', N'已付费', 30, 30)", order, order + "J");
            // acceptNo is the main order's. payStatus and singerName are appended per query.
            string ask = Service + "GetPaymentDetailInfoList?pageSize=10&pageIndex=1&sortFields=" + Uri.EscapeDataString("付费编号") + "&direction=&subCenter=&station=&acceptNo=" + accept + "&suggestType=&payIndex=&dateFrom=&dateTo=&dateFrom1=&dateTo1=&operMan=&type=";
            // Each row becomes 受理号/总计, and the rows are sorted, so the comparison doesn't depend
            // on the answer's order. The 合计 row is among them.
            string[] rows(string query) => JObject.Parse(Site.Get(ask + query))["getMe"].Select(p => (string)p["受理号"] + "/" + (double)p["总计"]).OrderBy(p => p).ToArray();
            // Without designer: the order's own; by designer: the simple-flow order's; by state.
            Assert.That(rows("&payStatus=&singerName="), Is.EqualTo(new[] { accept + "/100", accept + "/50", "合计/150" }));
            // Filtering by designer switches to the simple-flow order: its one payment of 30, so
            // the total is also 30.
            Assert.That(rows("&payStatus=&singerName=" + Uri.EscapeDataString("设计员")), Is.EqualTo(new[] { accept + "J/30", "合计/30" }));
            // Only the unpaid payment of 50 remains, and the total is 50.
            Assert.That(rows("&singerName=&payStatus=" + Uri.EscapeDataString("未付费")), Is.EqualTo(new[] { accept + "/50", "合计/50" }));
        }

        /// <summary>
        /// The survey statistic counts, per handler and node, the orders each survey-group member
        /// moved forward at a station. The builders' statistic counts a builder's orders per nature
        /// of works, or their customer meters.
        /// </summary>
        [Test]
        public void TheSurveyAndBuildersWorkIsCountedByUserAndBuilder()
        {
            string k = new Random().Next(100000, 999999).ToString(), order = "KS" + k, station = "站" + k, surveyor = "勘察员" + k;
            // This adds a 设计勘察 group of type 2. The surveyor is linked to it on the next lines.
            Execute("insert into FLOW_GROUPS (名称, 类型) values (N'设计勘察', 2)");
            Execute("insert into FLOW_USERS (名称) values (@p0)", surveyor);
            // max(用户ID) picks the user just added under that name, and max(机构ID) picks the newest
            // group with that name.
            Execute("insert into FLOW_USER_ROLE (用户ID, 机构ID) select max(用户ID), (select max(机构ID) from FLOW_GROUPS where 名称 = N'设计勘察') from FLOW_USERS where 名称 = @p0", surveyor);
            // Station, builder and nature carry the run's suffix, so both statistics can be
            // narrowed to this order.
            Execute("insert into 户表报装工单表 (工单编号, 站点, 施工单位, 建议性质) values (@p0, @p1, @p2, @p3)", order, station, "施工队" + k, "性质" + k);
            // The history holds one 勘察资料 record, two 现场勘察 records on the same order, and a 设计图纸
            // record handed back (移交方向 0).
            Execute("insert into 工单历史操作记录表 (工单编号, 节点名称, 操作人名称, 操作时间, 移交方向) values (@p0, N'勘察资料', @p1, '2024-05-01', 1), (@p0, N'现场勘察', @p1, '2024-05-02', 1), (@p0, N'现场勘察', @p1, '2024-05-03', 1), (@p0, N'设计图纸', @p1, '2024-05-04', 0)", order, surveyor);
            // Only the station filter is set; area and dates are left empty.
            JObject survey = JObject.Parse(Site.Get(Service + "KCSJWorksStatistic?area=&startDate=&endDate=&station=" + Uri.EscapeDataString(station)));
            // getMe[0] is a JSON string holding the table, so it is parsed again.
            JArray counts = JArray.Parse((string)survey["getMe"][0]);
            // A node counts once an order, a handover back not at all.
            Assert.That(counts.Where(c => (string)c["处理人"] == surveyor || (string)c["处理人"] == "合计").Select(c => (string)c["勘察资料"] + (string)c["现场勘察"] + (string)c["设计图纸"] + "/" + (string)c["合计"]), Is.EqualTo(new[] { "110/2", "110/2" }), survey.ToString());

            // The builders' orders by the nature of the works (dictionaries 户表工程性质 and 工程施工单位).
            foreach (string parent in new[] { "户表工程性质", "工程施工单位" })
                Execute("insert into SYSDATADICTIONARY (NODENAME, PARENTID) select @p0, 0 where not exists (select 1 from SYSDATADICTIONARY where NODENAME = @p0)", parent);
            // The nature is added under the 户表工程性质 parent. The builders' table has one row per
            // nature, keyed by 工程性质.
            Execute("insert into SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) select @p0, @p0, NODEID from SYSDATADICTIONARY where NODENAME = N'户表工程性质'", "性质" + k);
            // The builder is added under 工程施工单位. Its name becomes a column of the builders' table.
            Execute("insert into SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) select @p0, @p0, NODEID from SYSDATADICTIONARY where NODENAME = N'工程施工单位'", "施工队" + k);
            // Two customer rows on the order; the 用户水表数 count below expects 2.
            Execute("insert into 户表_用户信息整合表 (工单编号, 客户号) values (@p0, 'C1'), (@p0, 'C2')", order);
            string builders = Service + "Statistic/1/SGDWWorksStatistic?area=&station=&startDate=&endDate=&builder=" + Uri.EscapeDataString("施工队" + k) + "&type=";
            // Reads this run's nature row under this builder's column. jsonOrSql holds the table
            // as a JSON string, and Single fails if the nature appears twice.
            string count(string type) => (string)JArray.Parse((string)JObject.Parse(Site.Get(builders + type))["jsonOrSql"]).Single(t => (string)t["工程性质"] == "性质" + k)["施工队" + k];
            // Without type, the one order is counted. With 用户水表数, its two customer rows are
            // counted.
            Assert.That(new[] { count(""), count(Uri.EscapeDataString("用户水表数")) }, Is.EqualTo(new[] { "1", "2" }));
        }

        /// <summary>
        /// The budget statistic lists orders budgeted in the period with their budget person. The
        /// contract statistic shows what has been charged and what is still owed against the signed
        /// contract sum.
        /// </summary>
        [Test]
        public void TheOrdersBudgetsAndTheirUnpaidContractSumsAreListed()
        {
            string r = new Random().Next(100000, 999999).ToString(), order = "YS" + r, accept = "YSSL" + r;
            // Budget 500 by 预算员, budgeted inside the queried month, with a signed contract sum of
            // 300.
            Execute("insert into 户表报装工单表 (工单编号, 受理号, 工程名称, 预算工程款, 预算人姓名, 预算时间, 签订合同工程款, 联系人) values (@p0, @p1, N'预算工程', 500, N'预算员', '2024-05-02', 300, N'联系人甲')", order, accept);
            Execute("insert into 户表报装事件表 (工单编号, 受理时间) values (@p0, '2024-05-01')", order);
            // A paid payment of 120 counts toward 收费总金额.
            Execute("insert into 户表_用户付费信息表 (工单编号, 付费编号, 付费状态, 总计) values (@p0, 'F1', N'已付费', 120)", order);
            JObject budgets = JObject.Parse(Site.Get(Service + "Statistic/1/GCYSStatistic?areaID=&stationID=&builderID=&YsStartDate=2024-05-01&YsEndDate=2024-05-31&projectTypeID=&acceptNo=" + accept + "&designerID=&pageIndex=1&pageSize=10&sortFields=&direction="));
            Assert.That(budgets["getMe"].Select(b => (string)b["AcceptNo"] + "/" + (string)b["YsMan"]), Does.Contain(accept + "/预算员"), budgets.ToString());
            JObject signed = JObject.Parse(Site.Get(Service + "Statistic/1/GCQFYHStatistic?areaID=&stationID=&projectTypeID=&acceptNo=" + accept + "&projectStatus=&SlstartDate=&SlendDate=&pageIndex=1&pageSize=10&sortFields=&direction=&workState=&sendStartDate=&sendEndDate="));
            // 120 charged against a contract of 300 leaves 300 − 120 = 180 owed.
            Assert.That((string)signed["getMe"][0]["收费总金额"] + "/" + (string)signed["getMe"][0]["欠费总金额"], Is.EqualTo("120/180"), signed.ToString());
            // Budgeted outside the period: not listed.
            Assert.That((int)JObject.Parse(Site.Get(Service + "Statistic/1/GCYSStatistic?areaID=&stationID=&builderID=&YsStartDate=2024-06-01&YsEndDate=2024-06-30&projectTypeID=&acceptNo=" + accept + "&designerID=&pageIndex=1&pageSize=10&sortFields=&direction="))["totalRcdNum"], Is.EqualTo(0));
        }

        /// <summary>
        /// An application's material budget sums the quotation lines of its project per inventory
        /// item. Its used materials list only issues and returns, and their sum is issued less
        /// returned. pageSize 0 returns a single summed row.
        /// </summary>
        [Test]
        public void AnApplicationsMaterialBudgetAndItsMaterialsIssuedAndReturnedAreSummed()
        {
            // Multiplying by ten keeps k, k + 1 and k + 2 apart from another run's IDs, which are
            // also multiples of ten.
            int k = new Random().Next(10000, 99999) * 10;
            string apply = "MA" + k;
            // Code, Name and 申请号 all take the application number. The project ID k links the
            // quotation and stock lines to it.
            Execute("insert into AA_Project (id, Code, Name, 申请号) values (@p0, @p1, @p1, @p1)", k, apply);
            Execute("insert into AA_Department (id, name) values (@p0, N'材料部')", k);
            Execute("insert into AA_Unit (id, name) values (@p0, N'米')", k);
            // The two inventory items are steel pipe k and valve k + 1.
            Execute("insert into AA_Inventory (id, name, specification) values (@p0, N'钢管', 'DN100'), (@p1, N'阀门', 'DN50')", k, k + 1);
            Execute("insert into SA_SaleQuotation (id, iddepartment) values (@p0, @p0)", k);
            // The quotation lines are steel 2 and 3 at 10, which group to 5 and 50, and one valve
            // at 7.5.
            Execute("insert into SA_SaleQuotation_b (idSaleQuotationDTO, idinventory, idunit, idproject, quantity, origDiscountPrice) values (@p0, @p0, @p0, @p0, 2, 10), (@p0, @p0, @p0, @p0, 3, 10), (@p0, @p1, @p0, @p0, 1, 7.5)", k, k + 1);
            // The business types are issue, return and transfer. Only the first two count as
            // material use.
            Execute("insert into AA_BusiType (id, name) values (@p0, N'材料领料'), (@p1, N'材料退料'), (@p2, N'调拨')", k, k + 1, k + 2);
            Execute("insert into ST_RDRecord (id, idbusitype) values (@p0, @p0), (@p1, @p1), (@p2, @p2)", k, k + 1, k + 2);
            // The stock lines issue 5 steel for 50 and return 1 for −10. The valve transfer for
            // 7.5 must stay out of the used list.
            Execute("insert into ST_RDRecord_b (idRDRecordDTO, idinventory, idunit, idproject, quantity, price, amount) values (@p0, @p0, @p0, @p0, 5, 10, 50), (@p1, @p0, @p0, @p0, -1, 10, -10), (@p2, @p1, @p0, @p0, 1, 7.5, 7.5)", k, k + 1, k + 2);
            // pageSize is appended last: 10 returns the rows, and 0 returns one row holding the
            // sum.
            string ask = Service + "{0}?sortFields=&direction=&applyNo={1}&pageIndex=1&pageSize=";
            JObject budget = JObject.Parse(Site.Get(string.Format(ask, "GetMaterialBudgetInfoList", apply) + "10"));
            Assert.That(budget["getMe"].Select(m => (string)m["名称"] + "/" + (double)m["数量"] + "/" + (double)m["总价"]).OrderBy(m => m), Is.EqualTo(new[] { "钢管/5/50", "阀门/1/7.5" }), budget.ToString());
            // The budget sum is 50 + 7.5 = 57.5.
            Assert.That((double)JObject.Parse(Site.Get(string.Format(ask, "GetMaterialBudgetInfoList", apply) + "0"))["getMe"][0]["总价"], Is.EqualTo(57.5));
            // Issued and returned, not other stock movements; their sum is issued less returned.
            JObject used = JObject.Parse(Site.Get(string.Format(ask, "GetMaterialUsedInfoList", apply) + "10"));
            // 领退料类型 is 1 for an issue and −1 for a return. The transfer is absent.
            Assert.That(used["getMe"].Select(m => (string)m["领退料类型"] + "/" + (double)m["总价"]).OrderBy(m => m), Is.EqualTo(new[] { "-1/-10", "1/50" }), used.ToString());
            // The used sum is 50 + (−10) = 40, with the transfer excluded.
            Assert.That((double)JObject.Parse(Site.Get(string.Format(ask, "GetMaterialUsedInfoList", apply) + "0"))["getMe"][0]["总价"], Is.EqualTo(40));
            // An application the materials system does not hold: nothing.
            Assert.That((double)JObject.Parse(Site.Get(string.Format(ask, "GetMaterialBudgetInfoList", "MA-none") + "0"))["getMe"][0]["总价"], Is.EqualTo(0));
        }

        /// <summary>
        /// The deposit box lists a deposited 户表报装 case with its opinion, current step and the
        /// event's summary, filtered by the event's reporter.
        /// </summary>
        [Test]
        public void ADepositedInstallationCaseIsListedInTheDepositBoxByItsDepositor()
        {
            // The flow 户表报装 as 029's hook test makes it (the same flow ID), an event of 户表报装事件表 and its case left deposited.
            CaseFlows.Make(2910, "户表报装", new[] { "用户申请", "设计院派工", "归档" }, "ABA");
            // Event name and code carry the run's suffix, so the event type added here can be
            // deleted by name afterwards.
            string k = new Random().Next(100000, 999999).ToString(), eventName = "户表报装沉淀" + k, eventCode = "HC" + k;
            // This event type sends the business 户表报装 to 户表报装事件表, with 工程名称 as the summary the box
            // shows.
            Execute("insert into 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段) values (@p0, N'户表报装', N'户表报装事件表', N'工程名称')", eventName);
            // Added only when missing, so it may already be in place from another test and is left
            // in place here.
            Execute("insert into 工单流程配置表 (流程名称, 办理页面) select N'户表报装', 'case.html' where not exists (select 1 from 工单流程配置表 where 流程名称 = N'户表报装')");
            Execute("insert into 工单流程节点配置表 (流程名称, 节点名称, 操作类型) select N'户表报装', N'用户申请', N'处理' where not exists (select 1 from 工单流程节点配置表 where 流程名称 = N'户表报装' and 节点名称 = N'用户申请')");
            // Opens a case in flow 2910 for this event and returns its case number.
            string caseNo = CaseFlows.Open(2910, eventCode, eventName, "户表报装");
            // The reporter 测试甲 is the name the box's depositMan filter matches, and 沉淀工程 becomes
            // the summary.
            Execute("insert into 户表报装事件表 (事件编号, 事件名称, 工单编号, 事件状态, 上报人名称, 处理站点, 工程名称, 上报时间, 是否删除) values (@p0, @p1, @p2, N'处理中', N'测试甲', N'一站', N'沉淀工程', getdate(), 0)", eventCode, eventName, caseNo);
            // The deposit record takes the case's highest ID0 from LANDFLOWGLOB, with UserA as
            // depositor and 等资料 as opinion.
            Execute("insert into FLOW_DEPOIST (沉淀ID, 案件记录, 沉淀人, 沉淀时间, 沉淀状态, 沉淀意见) select (select isnull(max(沉淀ID), 0) + 1 from FLOW_DEPOIST), max(ID0), @p1, getdate(), 1, N'等资料' from LANDFLOWGLOB where 案件编号 = @p0", caseNo, UserA);
            // depositMan comes last: 测试甲 matches the event's reporter, and 测试乙 matches nothing.
            string box = Service + "CaseManage/GetCaseDepositBoxWithPagingForGL?pageSize=10&pageIndex=1&sortFields=ID0&direction=&businessType=&station=&projectState=&dateFrom=&dateTo=&eventInfo=" + caseNo + "&depositMan=";
            try
            {
                JObject found = JObject.Parse(Site.Get(box + Uri.EscapeDataString("测试甲")));
                // ActiveName is the case's current step, the flow's first node 用户申请.
                Assert.That(found["getMe"].Select(c => (string)c["CaseNo"] + "/" + (string)c["DepositOpinion"] + "/" + (string)c["ActiveName"] + "/" + (string)c["Summary"]), Is.EqualTo(new[] { caseNo + "/等资料/用户申请/沉淀工程" }), found.ToString());
                // Another depositor's: not listed.
                Assert.That(JObject.Parse(Site.Get(box + Uri.EscapeDataString("测试乙")))["getMe"], Is.Empty);
            }
            finally
            {
                // Its event type goes, so the business 户表报装's case queries of other tests do not read 户表报装事件表.
                Execute("delete from 工单事件配置表 where 事件名称 = @p0", eventName);
            }
        }

        /// <summary>
        /// An order whose case is not at 通知缴费 sends nothing to the billing system, and SyncUser3H
        /// and FixSyncUser3H both answer 200.
        /// </summary>
        [Test]
        public void AnOrdersUsersAreNotSentTo3HBeforeItsCaseAsksForPayment()
        {
            string order = "SY" + new Random().Next(100000, 999999);
            Execute("insert into 户表_用户信息整合表 (工单编号, 客户号, 表务类型) values (@p0, 'C1', N'新装')", order);
            // No case of 户表报装 at 通知缴费: nothing is sent to the billing system; the sync and its repair answer success.
            Assert.That((int)JObject.Parse(Site.Get(Service + "SyncUser3H?operUid=1&caseNo=" + order))["ResultCode"], Is.EqualTo(200));
            // FixSyncUser3H also answers 200 when there is nothing to remove.
            Assert.That((int)JObject.Parse(Site.Get(Service + "FixSyncUser3H?caseNo=" + order))["ResultCode"], Is.EqualTo(200));
        }

        /// <summary>
        /// An order whose 户表报装 case is at 通知缴费 sends its users to the 3H billing system (SyncUser3H, on the HTTP stand-in's
        /// ThreeHBilling route): a new install is added and keeps the customer number the billing system gives, a changed user is sent
        /// with its own, both confirmed; a user the billing system does not hold is refused. FixSyncUser3H removes from the billing
        /// system a user of 三高用户信息临时表 no longer among the order's, then drops the order's deleted users.
        /// </summary>
        [Test]
        public void AnOrdersUsersAreSentTo3HWhenItsCaseAsksForPayment()
        {
            // This flow ID is shared by FLOWCTRLTBL, FLOWNODE and the case. Its 通知缴费 node has
            // activity ID 5593 × 100 + 2 = 559302.
            const int Flow = 5593;
            // known is a customer the billing set already holds. gone sits only in 三高用户信息临时表 and
            // is what the removal step must take out of the set.
            string r = new Random().Next(100000, 999999).ToString(), order = "SH" + r, known = "C" + r, gone = "D" + r;
            // This set is handed to ThreeHBilling, and the test reads it afterwards to see what
            // the billing route added and removed.
            var customers = new System.Collections.Generic.HashSet<string> { known, gone };
            Execute("insert into FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) values (@p0, N'户表报装', @p0, 5, 1, 'SH', N'测试', 0, 1, 2026)", Flow);
            // Node 2, named 通知缴费. The case below sits at this activity, which is the condition for
            // sending users.
            Execute("insert into FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                    "values (@p0, @p1, 2, N'通知缴费', 0, 1, 1, 2, 0, 0, 0, 0, 0, 2, 1)", Flow * 100 + 2, Flow);
            // The case row puts the order at the 通知缴费 activity, with a random ID0 from a high
            // range.
            Execute("insert into LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办时间) values (@p0, @p1, @p2, @p3, getdate())", new Random().Next(990000000, 999999999), order, Flow, Flow * 100 + 2);
            Execute("insert into 户表报装工单表 (工单编号, 申请号, 受理号) values (@p0, @p1, @p2)", order, "SQ" + r, "SL" + r);
            Execute("insert into 户表报装事件表 (事件编号, 工单编号, 分中心, 站点) values (@p0, @p0, N'一中心', N'一站')", order);
            // A new install without a customer number. It is sent as 1/ with an empty number and
            // must come back with a number the billing set adds.
            Execute("insert into 户表_用户信息整合表 (工单编号, 客户名称, 表务类型) values (@p0, N'新户', N'新装')", order);
            // An existing, confirmed user with known's number, sent as 0/known.
            Execute("insert into 户表_用户信息整合表 (工单编号, 客户名称, 客户号, 表务类型, IsConfirm, 是否删除) values (@p0, N'老户', @p1, N'新装', 1, 0)", order, known);
            // gone is in the temporary table but is not one of the order's users.
            Execute("insert into 三高用户信息临时表 (客户号, USERID) values (@p0, '1')", gone);
            try
            {
                // The billing route is disposed when the using block ends.
                using (var gateway = new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").ThreeHBilling(customers))
                {
                    string synced = Site.Get(Service + "SyncUser3H?operUid=1&caseNo=" + order);
                    // The answer must begin with ResultCode 200 as its first member, so the raw
                    // text is checked.
                    Assert.That(synced, Does.StartWith("{\"ResultCode\":200"));
                    // One call carries both users as flag/number pairs, in either order.
                    Assert.That(gateway.ThreeHCalls.Single().Value.Select(u => u[0] + "/" + u[1]), Is.EquivalentTo(new[] { "1/", "0/" + known }));
                    string added = (string)Scalar("select 客户号 from 户表_用户信息整合表 where 工单编号 = @p0 and 客户名称 = N'新户'", order);
                    // The number written back to the new user is in the set, which has grown from
                    // 2 to 3.
                    Assert.That(customers, Does.Contain(added).And.Count.EqualTo(3));
                    // Both users of the order are marked IsConfirm 1.
                    Assert.That(Scalar("select count(*) from 户表_用户信息整合表 where 工单编号 = @p0 and IsConfirm = 1", order), Is.EqualTo(2));

                    // Refused: a changed user whose number the billing system does not hold.
                    Execute("update 户表_用户信息整合表 set 客户号 = @p1 where 工单编号 = @p0 and 客户名称 = N'老户'", order, "X" + r);
                    // The changed user's number is no longer in the set, so the sync answers a
                    // code other than 200.
                    Assert.That((int)JObject.Parse(Site.Get(Service + "SyncUser3H?operUid=1&caseNo=" + order))["ResultCode"], Is.Not.EqualTo(200));

                    // Deleting 老户 leaves 新户 as the order's only live user.
                    Execute("update 户表_用户信息整合表 set 是否删除 = 1 where 工单编号 = @p0 and 客户名称 = N'老户'", order);
                    // FixSyncUser3H compares the temporary table with the order's users and
                    // answers 200.
                    Assert.That((int)JObject.Parse(Site.Get(Service + "FixSyncUser3H?caseNo=" + order))["ResultCode"], Is.EqualTo(200));
                    // Its last call removes gone with flag −1.
                    Assert.That(gateway.ThreeHCalls.Last().Value.Select(u => u[0] + "/" + u[1]), Is.EqualTo(new[] { "-1/" + gone }));
                    // The set no longer holds gone.
                    Assert.That(customers, Does.Not.Contain(gone));
                    // The deleted row is dropped, so one row remains on the order.
                    Assert.That(Scalar("select count(*) from 户表_用户信息整合表 where 工单编号 = @p0", order), Is.EqualTo(1));
                }
            }
            finally
            {
                // Removes the temporary row and the flow's node and definition by flow ID.
                Execute("delete from 三高用户信息临时表 where 客户号 = @p0; delete from FLOWNODE where 流程ID = @p1; delete from FLOWCTRLTBL where 流程ID = @p1", gone, Flow);
            }
        }

        /// <summary>
        /// An order's hooked meters are put to a partial acceptance: a 户表局部验收 case opens on the order's fields and the meters
        /// carry its number; a second report finds none left.
        /// </summary>
        [Test]
        public void AnOrdersHookedMetersArePutToAPartialAcceptanceCase()
        {
            string r = new Random().Next(100000, 999999).ToString(), order = "JY" + r;
            // Flow 5501 has two steps. CaseFlows.Activity(5501, 1) below names the step the new
            // case is handed to.
            CaseFlows.Make(5501, "户表局部验收", new[] { "发起局部验收", "验收" }, "AB");
            // The last argument lists the fields copied from the order and its event to the
            // partial-acceptance event.
            CaseFlows.Configure("局部验收", "户表局部验收事件工单表", "户表局部验收", "", "户表局部验收事件工单表", "发起局部验收",
                "主事件编号,主工单编号,申请号,受理号,联系人,联系电话,建议性质,工程区域,工程名称,工程地址,分中心,设计图纸");
            // Its summary is the project's address (the table has no 地址): every flow's box unions the configured events' summaries.
            Execute("UPDATE 工单事件配置表 SET 摘要字段 = N'工程地址' WHERE 事件名称 = N'局部验收'");
            // The first node becomes a 上报 node, the node from which the case is opened.
            Execute("UPDATE 工单流程节点配置表 SET 操作类型 = N'上报' WHERE 流程名称 = N'户表局部验收' AND 节点名称 = N'发起局部验收'");
            // The installation event supplies 申请号 to the partial acceptance.
            Execute("insert into 户表报装事件表 (事件编号, 工单编号, 申请号) values (@p0, @p1, @p2)", "E" + order, order, "SQ" + r);
            // The order supplies 受理号 and 工程地址.
            Execute("insert into 户表报装工单表 (工单编号, 受理号, 工程名称, 工程地址) values (@p0, @p1, N'局验工程', N'甲路1号')", order, "SL" + r);
            // One hooked meter that has not been put forward is the meter to accept.
            Execute("insert into 户表_用户信息整合表 (工单编号, 客户号, 表务类型, 是否挂接, 是否发起局部验收) values (@p0, 'C1', N'新装', N'是', N'否')", order);
            // undertakeman is the next step's activity and a user joined by '/', so the case is
            // handed to UserB.
            string report = Service + "ReportPartialAcceptInfo?userID=" + WorkflowData.UserA + "&undertakeman=" + CaseFlows.Activity(5501, 1) + "/" + WorkflowData.UserB + "&caseNo=" + order;
            JObject done = JObject.Parse(Site.Get(report));
            // Success leaves errMsg empty.
            Assert.That((string)done["errMsg"], Is.Empty, done.ToString());
            // The meter now carries the partial-acceptance order's number.
            string partial = Convert.ToString(Scalar("select 局验工单编号 from 户表_用户信息整合表 where 工单编号 = @p0", order));
            // The four fields are joined with '|' and checked against the order and event values
            // in one scalar.
            Assert.That(Scalar("select 主工单编号 + '|' + 申请号 + '|' + 受理号 + '|' + 工程地址 from 户表局部验收事件工单表 where 工单编号 = @p0", partial), Is.EqualTo(order + "|SQ" + r + "|SL" + r + "|甲路1号"));
            // The meter is already in a partial acceptance, so a second report finds none left.
            Assert.That((string)JObject.Parse(Site.Get(report))["errMsg"], Is.EqualTo("没有需要验收的水表！"));
        }

        /// <summary>Runs the action with the dictionary's 开通接口 at 1 (the 3H interface calls on) and the HTTP stand-in's 3H billing route
        /// holding the customers given; the dictionary entry taken out again after.</summary>
        private static void With3H(System.Collections.Generic.HashSet<string> customers, Action<CityInterface.Stubs.SmsGateway> action)
        {
            // Records whether 通用配置 was missing, so the finally block removes the parent only when
            // this method added it.
            bool madeParent = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'")) == 0;
            if (madeParent)
                Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (5580, N'通用配置', '', -1)");
            // The code's own operator of the 3H jobs is the user 1.
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称) SELECT 1, N'管理员' WHERE NOT EXISTS (SELECT 1 FROM FLOW_USERS WHERE 用户ID = 1)");
            // Removing any row with ID 5581 first keeps the insert below from clashing with one
            // already present.
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = 5581");
            // 开通接口 is set to 1 under the first 通用配置 node, whichever ID that node has.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (5581, N'开通接口', '1', (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'))");
            try
            {
                // The billing route lives only for the action's call and is disposed before the
                // dictionary entry goes.
                using (var gateway = new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").ThreeHBilling(customers))
                    action(gateway);
            }
            finally
            {
                // The entry is always removed; the parent is removed only when madeParent is true.
                Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = 5581");
                if (madeParent)
                    Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = 5580");
            }
        }

        /// <summary>With the 3H interface on, a payment notice is sent to the 3H billing system with its application number and sum;
        /// one whose order's event has no application number is refused.</summary>
        [Test]
        public void APaymentNoticeIsSentTo3HWhenItsInterfaceIsOn()
        {
            // The flow name has its own suffix, as in the earlier payment-notice test, so its node
            // maps only to this table.
            string r = new Random().Next(100000, 999999).ToString(), order = "FP" + r, flow = "户表流程" + r;
            Execute("insert into 工单流程节点配置表 (流程名称, 节点名称, 表名) values (@p0, N'通知缴费', '户表报装工单表')", flow);
            // Two orders with a receivable of 1000: the run's order and the one prefixed N.
            Execute("insert into 户表报装工单表 (工单编号, 应收工程款) values (@p0, 1000), (@p1, 1000)", order, "N" + order);
            // The N order's event holds an empty 申请号, which is what makes its notice fail.
            Execute("insert into 户表报装事件表 (工单编号, 申请号) values (@p0, @p1), (@p2, '')", order, "SQ" + r, "N" + order);
            string path = Service + "AddPayRecordInfo?nodeName=" + Uri.EscapeDataString("通知缴费") + "&flowName=" + Uri.EscapeDataString(flow);
            // The same notice of 300 for either order, with the state 未付费 set explicitly.
            string body(string o) => "{\"工单编号\":\"" + o + "\",\"项目工程款\":300,\"总计\":300,\"付费截止日期\":\"2024-06-01\",\"付费状态\":\"未付费\",\"付费说明\":\"\",\"操作人\":\"admin\"}";
            // An empty customer set is enough, since a payment notice carries no customer number.
            With3H(new System.Collections.Generic.HashSet<string>(), gateway =>
            {
                JObject added = JObject.Parse(Site.Post(path, body(order)));
                Assert.That(new[] { (string)added["statusCode"], (string)added["errMsg"] }, Is.EqualTo(new[] { "0000", "" }), added.ToString());
                // The single operation recorded begins with its name and the application number.
                Assert.That(gateway.ThreeHOperations.Single().Take(2), Is.EqualTo(new[] { "PayingDetail", "SQ" + r }));
                // Refused: the order's event holds no application number, so nothing is sent.
                Assert.That((string)JObject.Parse(Site.Post(path, body("N" + order)))["errMsg"], Does.Contain("失败"));
                // The refused notice adds no operation, so the count stays at 1.
                Assert.That(gateway.ThreeHOperations.Count, Is.EqualTo(1));
            });
        }

        /// <summary>The design confirmed (DesignConfirm): the order's new customers sent to the 3H system get its customer numbers and the
        /// order and its customers are marked confirmed; a customer without address refuses the whole order.</summary>
        [Test]
        public void AnOrdersDesignIsConfirmedTo3HAndItsNewCustomersNumbered()
        {
            // A good order and a bad one, each with its own application and acceptance numbers
            // built from the order number.
            string r = new Random().Next(100000, 999999).ToString(), order = "HBBZ" + r, bad = "HBBZX" + r;
            foreach (string o in new[] { order, bad })
            {
                Execute("insert into 户表报装工单表 (工单编号, 申请号, 受理号, 分中心, 站点) values (@p0, @p1, @p2, N'一中心', N'一站')", o, "SQ" + o, "SL" + o);
                Execute("insert into 户表报装事件表 (事件编号, 工单编号, 申请号) values (@p0, @p0, @p1)", o, "SQ" + o);
            }
            // The good order's customer has an address; the bad order's customer has none.
            Execute("insert into 户表_用户信息整合表 (工单编号, 客户名称, 客户地址, 身份证号, 表务类型) values (@p0, N'新户', N'甲路2号', '', N'新装'), (@p1, N'无址户', '', '', N'新装')", order, bad);
            With3H(new System.Collections.Generic.HashSet<string>(), gateway =>
            {
                // Success answers a JSON empty string, so the whole body is exactly two quote
                // marks.
                Assert.That(Site.Get(Service + "DesignConfirm?eventCode=" + order), Is.EqualTo("\"\""));
                // One ConfirmDesign operation is sent, with the order's application number.
                Assert.That(gateway.ThreeHOperations.Single().Take(2), Is.EqualTo(new[] { "ConfirmDesign", "SQ" + order }));
                // The customer got a number beginning with 3H and IsConfirm 1, both read in one
                // scalar.
                Assert.That(Scalar("select 客户号 + '|' + cast(IsConfirm as varchar) from 户表_用户信息整合表 where 工单编号 = @p0", order), Does.StartWith("3H").And.EndWith("|1"));
                Assert.That(Scalar("select IsConfirm from 户表报装工单表 where 工单编号 = @p0", order), Is.EqualTo(1));
                // Refused: a customer without address; nothing sent, the order not confirmed.
                Assert.That(Site.Get(Service + "DesignConfirm?eventCode=" + bad), Does.Contain("客户地址为空"));
                // The count is still 1, so nothing was sent for the bad order.
                Assert.That(gateway.ThreeHOperations.Count, Is.EqualTo(1));
                // The bad order keeps IsConfirm 0.
                Assert.That(Scalar("select IsConfirm from 户表报装工单表 where 工单编号 = @p0", bad), Is.EqualTo(0));
            });
        }

        /// <summary>The installed meters confirmed (ConfirmInstalledInfo): the order's hooked, design-confirmed meters are sent to the 3H
        /// system and marked, the order marked installed; a meter of a customer the 3H system does not hold is refused.</summary>
        [Test]
        public void AnOrdersInstalledMetersAreConfirmedTo3H()
        {
            // Two orders: one whose customer the 3H set holds and one whose customer it doesn't.
            string r = new Random().Next(100000, 999999).ToString(), order = "ZB" + r, other = "ZBX" + r;
            Execute("insert into 户表报装工单表 (工单编号, 申请号) values (@p0, @p1), (@p2, @p3)", order, "SQ" + r, other, "SQX" + r);
            // Both meters are hooked and design-confirmed with their own bar codes. Only C + r is
            // in the set passed below.
            Execute("insert into 户表_用户信息整合表 (工单编号, 客户号, 条形码, 是否挂接, IsConfirm) values (@p0, @p1, 'TM1', N'是', 1), (@p2, @p3, 'TM2', N'是', 1)", order, "C" + r, other, "X" + r);
            With3H(new System.Collections.Generic.HashSet<string> { "C" + r }, gateway =>
            {
                JObject done = JObject.Parse(Site.Get(Service + "ConfirmInstalledInfo?caseNo=" + order + "&applyNo=SQ" + r + "&userId=1"));
                Assert.That((string)done["say"]["statusCode"], Is.EqualTo("0000"), done.ToString());
                // The single operation carries its name, the application number and the customer
                // number.
                Assert.That(gateway.ThreeHOperations.Single(), Is.EqualTo(new[] { "ConfirmInstalled", "SQ" + r, "C" + r }));
                // The order's meter is marked IsEnsure 1.
                Assert.That(Scalar("select IsEnsure from 户表_用户信息整合表 where 工单编号 = @p0", order), Is.EqualTo(1));
                // The order is marked as installed (是否装表确认 1).
                Assert.That(Scalar("select 是否装表确认 from 户表报装工单表 where 工单编号 = @p0", order), Is.EqualTo(1));
                // Refused by the 3H system: its customer is unknown there; the order stays unconfirmed.
                JObject refused = JObject.Parse(Site.Get(Service + "ConfirmInstalledInfo?caseNo=" + other + "&applyNo=SQX" + r + "&userId=1"));
                // The unknown customer makes the billing route refuse, and the answer is 3001.
                Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("3001"));
                // Convert.ToString turns a null column into an empty string, so the check holds
                // whether the flag is null or 0.
                Assert.That(Convert.ToString(Scalar("select 是否装表确认 from 户表报装工单表 where 工单编号 = @p0", other)), Is.Not.EqualTo("1"));
            });
        }

        /// <summary>An application accepted from the 3H system (AcceptProjectInterface, 218's AcceptProject) opens a 户表报装 case through
        /// 302's case manager, handed to the next step's users, its event holding the application's fields; a second acceptance of it is
        /// refused.</summary>
        [Test]
        public void AnAcceptedApplicationOpensAnInstallationCase()
        {
            // The application number carries a random suffix, so the failure and case rows can be
            // found and removed by it.
            string applyNo = "SQA" + new Random().Next(100000, 999999);
            // Same flow ID and steps as the deposit-box test.
            CaseFlows.Make(2910, "户表报装", new[] { "用户申请", "设计院派工", "归档" }, "ABA");
            // Links the business 户表报装 to its event table and the LORROVEX assembly, with 用户申请 as
            // the start node and 申请号 as the field it carries.
            CaseFlows.Configure("户表报装", "户表报装事件表", "户表报装", "CityServer.Maintenance.LORROVEX.dll", "户表报装事件表", "用户申请", "申请号");
            // 用户申请 becomes a 上报 node, so the accepted application opens its case there.
            Execute("UPDATE 工单流程节点配置表 SET 操作类型 = N'上报' WHERE 流程名称 = N'户表报装' AND 节点名称 = N'用户申请'");
            // The code's own operator of the accepted applications is the user 1.
            Execute("INSERT INTO FLOW_USERS (用户ID, 名称) SELECT 1, N'管理员' WHERE NOT EXISTS (SELECT 1 FROM FLOW_USERS WHERE 用户ID = 1)");
            // Local function that posts an identical application each time it is called, so the
            // second call repeats the first.
            string accept() => Site.Post(Service + "AcceptProjectInterface", new JObject
            {
                ["acceptedInfo"] = new JObject { ["ApplyNo"] = applyNo, ["ApplyMan"] = "李四", ["SuggestType"] = "06", ["CustomerName"] = "东苑", ["Address"] = "乙路3号", ["LinkMan"] = "李四" },
                ["listMaterialInfo"] = new JArray(), ["operTime"] = "2024-06-01 09:00:00"
            }.ToString());
            try
            {
                JObject accepted = JObject.Parse(accept());
                // IsResult true means the case was opened.
                Assert.That((bool)accepted["IsResult"], Is.True, accepted.ToString());
                // The case is found through its event's 申请号. It has moved on to 设计院派工, with UserB
                // as handler.
                Assert.That(Scalar("select d.活动名称 + '|' + cast(d.承办人ID as varchar) from 户表报装事件表 e join FLOWDOINGCASE d on d.案件编号 = e.工单编号 where e.申请号 = @p0", applyNo),
                    Is.EqualTo("设计院派工|" + WorkflowData.UserB));
                // The second acceptance finds the application number already held by an event.
                Assert.That((string)JObject.Parse(accept())["ErrorMsg"], Does.Contain("申请号已存在"));
            }
            finally
            {
                // Takes away the flow, node, event and event-flow configuration of 户表报装 that this
                // test set up.
                Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = N'户表报装'; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'户表报装'; DELETE FROM 工单事件配置表 WHERE 事件名称 = N'户表报装'; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = N'户表报装'");
                // Deletes the case's running, global and info rows, found through the event that
                // holds the application number.
                Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 IN (SELECT 工单编号 FROM 户表报装事件表 WHERE 申请号 = @p0); DELETE FROM LANDFLOWGLOB WHERE 案件编号 IN (SELECT 工单编号 FROM 户表报装事件表 WHERE 申请号 = @p0); DELETE FROM FLOW_CASEINFO WHERE 案件编号 IN (SELECT 工单编号 FROM 户表报装事件表 WHERE 申请号 = @p0)", applyNo);
            }
        }

        /// <summary>A pipe network measurement application read by its ID (its valve brand among its fields); an ID no application holds answers none.</summary>
        [Test]
        public void APipeMeasureApplicationIsReadByItsId()
        {
            // An eight-character slice of a Guid gives the row a unique 编号.
            string no = "GW" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Execute("INSERT INTO 户表_管网测量申请表 (编号, 受理号, 提出单位, 工程名称, 阀门品牌, 录入时间) VALUES (@p0, N'SL-1', N'一所', N'甲路管网', N'某牌', '2024-06-01')", no);
            try
            {
                // The row's ID is read back so the request can use it.
                string id = Convert.ToString(Scalar("SELECT ID FROM 户表_管网测量申请表 WHERE 编号 = @p0", no));
                JObject read = JObject.Parse(Site.Get(Service + "GetPipeMeasureApplyInfo?id=" + id));
                Assert.That((string)read["say"]["statusCode"], Is.EqualTo("0000"), read.ToString());
                // Single requires exactly one application for the ID.
                JToken apply = read["getMe"].Single();
                // ID, number, acceptance number, project name and valve brand are joined with '|'
                // and compared in one string.
                Assert.That(string.Join("|", (int)apply["ID"], (string)apply["编号"], (string)apply["受理号"], (string)apply["工程名称"], (string)apply["阀门品牌"]),
                    Is.EqualTo(id + "|" + no + "|SL-1|甲路管网|某牌"));
                // Negating the ID gives one that no row holds. getMe is then empty rather than an
                // error.
                Assert.That(JObject.Parse(Site.Get(Service + "GetPipeMeasureApplyInfo?id=-" + id))["getMe"], Is.Empty);
            }
            finally
            {
                // The row is removed by its unique 编号 even when an assertion failed.
                Execute("DELETE FROM 户表_管网测量申请表 WHERE 编号 = @p0", no);
            }
        }
    }
}
