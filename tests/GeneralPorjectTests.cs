/*
 * Drives the generalporject REST service and its ASMX endpoint over HTTP, seeding rows with
 * WorkflowData and reading XML or JSON answers through Site. Tests keep apart by giving every key
 * a fresh GUID- or random-based suffix, so they clean up only where rows would leak into other
 * tests' counts or configuration, and those deletes sit in finally blocks. Outside platforms are
 * answered by CityInterface.Stubs objects served through SmsGateway only inside a using block,
 * each given the credentials and data it accepts, so most tests check both an accepted and a
 * refused call. Dictionary rebuilds the SYSDATADICTIONARY configuration node that names where such
 * a platform is reached.
 */
using System;
using System.Linq;
using System.Net;
using System.Xml;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 026's general project service (rest/services/generalporject.svc): the burst pipes' frequency colours
    /// (BURST_SHOW_SETTING), the valves of a valve open/close request event (阀门启闭申请事件表, its valves in 阀门开关信息表
    /// with the event's order), a job whose classes no file holds (501), and its empty ASMX service.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class GeneralPorjectTests
    {
        /// <summary>
        /// Every endpoint name is appended to this path, so it has to keep its trailing slash.
        /// </summary>
        private const string Service = "/rest/services/generalporject.svc/";

        /// <summary>
        /// Uri.EscapeDataString throws on null, so a null value becomes an empty parameter here
        /// instead.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value ?? "");
        }

        /// <summary>The burst colours' answer (XML).</summary>
        private static XmlDocument Burst(string path)
        {
            // Used for every endpoint that answers in XML, not only the burst colours; the
            // workflow sync test reads its answers through it too.
            var doc = new XmlDocument();
            doc.LoadXml(Site.Get(Service + path));
            return doc;
        }

        /// <summary>
        /// The data-contract namespace the list's elements are in; the lookups in Item match
        /// elements only when this namespace matches.
        /// </summary>
        private const string Model = "http://schemas.datacontract.org/2004/07/CityServer.GeneralPorject.Model";

        /// <summary>
        /// Returns the inner text of the first element with that name, or null when there is none,
        /// so a missing statusCode fails the comparison instead of throwing.
        /// </summary>
        private static string Text(XmlDocument doc, string name)
        {
            var nodes = doc.GetElementsByTagName(name);
            return nodes.Count > 0 ? nodes[0].InnerText : null;
        }

        /// <summary>
        /// Finds the BurstShowBG element whose min and max are the pair this run made unique; null
        /// means it is gone, which is how the delete is checked.
        /// </summary>
        private static XmlElement Item(XmlDocument doc, string min, string max)
        {
            foreach (XmlElement item in doc.GetElementsByTagName("BurstShowBG", Model))
            {
                if (item["burstmin", Model].InnerText == min && item["burstmax", Model].InnerText == max)
                    return item;
            }
            return null;
        }

        [Test]
        public void BurstColourIsAddedListedChangedAndDeleted()
        {
            // Seeding Random from a GUID's hash keeps quick reruns from drawing the same six
            // digits; max is min with a 9 appended, so with min 123456, max is 1234569 and always
            // larger.
            string min = new Random(Guid.NewGuid().GetHashCode()).Next(100000, 999999).ToString(), max = min + "9";
            // Status 0 means the item was added.
            Assert.AreEqual("0", Text(Burst("AddBurstShowItem?burstmax=" + max + "&burstmin=" + min + "&color=" + Q("#ff0000") + "&remark=r"), "statusCode"));
            XmlElement item = Item(Burst("GetBurstShowList"), min, max);
            Assert.IsNotNull(item);
            Assert.AreEqual("#ff0000", item["color", Model].InnerText);
            // The ID the service gave the item is what update and delete take.
            string id = item["ID", Model].InnerText;

            // The update keeps the range and changes only the colour and the remark.
            Assert.AreEqual("0", Text(Burst("UpdateBurstShowItem?ID=" + id + "&burstmax=" + max + "&burstmin=" + min + "&color=blue&remark=r2"), "statusCode"));
            Assert.AreEqual("blue", Item(Burst("GetBurstShowList"), min, max)["color", Model].InnerText);

            // Deleting by ID removes the item from the list.
            Assert.AreEqual("0", Text(Burst("DeleteBurstShowItem?ID=" + id), "statusCode"));
            Assert.IsNull(Item(Burst("GetBurstShowList"), min, max));
            // Refused: an item no longer there, and a colour left empty.
            Assert.AreEqual("-1", Text(Burst("DeleteBurstShowItem?ID=" + id), "statusCode"));
            Assert.AreEqual("-1", Text(Burst("AddBurstShowItem?burstmax=" + max + "&burstmin=" + min + "&color=&remark=r"), "statusCode"));
        }

        [Test]
        public void ValvesOfARequestEventAreKeptWithItsOrder()
        {
            // A unique event code, and a case number made from it.
            string code = "GPV" + Guid.NewGuid().ToString("N").Substring(0, 10), caseNo = "C" + code;
            // Only the event number is set; the ID is generated.
            WorkflowData.Execute("INSERT INTO 阀门启闭申请事件表 (事件编号) VALUES (@p0)", code);
            // Links the event code to its case number, which GetValveInfo looks up below.
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号) VALUES (@p0, @p1)", code, caseNo);
            // AddValveOrderInfo takes the event's ID, while the reads below take its code or case
            // number.
            string id = Convert.ToString(WorkflowData.Scalar("SELECT ID FROM 阀门启闭申请事件表 WHERE 事件编号 = @p0", code));

            // A JSON array of valve objects with Chinese field names, posted as the request body.
            var status = JObject.Parse(Site.Post(Service + "AddValveOrderInfo?eventid=" + id,
                "[{\"编号\":\"FM-1\",\"GIS图层\":\"阀门\",\"口径\":\"DN200\",\"阀门类型\":\"闸阀\",\"操作类型\":\"关阀\",\"开度要求\":\"全关\"}]"));
            // 0000 means the valves were stored.
            Assert.AreEqual("0000", (string)status["statusCode"]);

            // Read by event code, the valves come back under getMe with the same field names as
            // posted.
            var order = JObject.Parse(Site.Get(Service + "GetValveOrderInfo?eventCode=" + Q(code)));
            Assert.AreEqual("FM-1", (string)order["getMe"][0]["编号"]);
            Assert.AreEqual("DN200", (string)order["getMe"][0]["口径"]);
            // Read by case number alone, the same valve comes back with English names: 编号 as
            // valveNo and 操作类型 as operateType.
            var byCase = JObject.Parse(Site.Get(Service + "GetValveInfo?eventCode=&caseNo=" + Q(caseNo)));
            Assert.AreEqual("FM-1", (string)byCase["getMe"][0]["valveNo"]);
            Assert.AreEqual("关阀", (string)byCase["getMe"][0]["operateType"]);

            // Refused: an event that is not there, and a query with neither event nor order.
            status = JObject.Parse(Site.Post(Service + "AddValveOrderInfo?eventid=-1", "[{\"编号\":\"FM-2\"}]"));
            // An event ID that does not exist is refused with 1004.
            Assert.AreEqual("1004", (string)status["statusCode"]);
            // With neither event code nor case number the answer is 1001, nested under say rather
            // than at the top level.
            Assert.AreEqual("1001", (string)JObject.Parse(Site.Get(Service + "GetValveInfo?eventCode=&caseNo="))["say"]["statusCode"]);
        }

        [Test]
        public void MeterBoxDevicesAreListedCountedAndDeleted()
        {
            // A unique box code; the meters and the valve are named from it.
            string box = "GPB" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // NewAtt holds the box's attributes as comma-separated name:value pairs, here with one
            // meter and no valve count.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_REPORT (业务编码, NewAtt) VALUES (@p0, @p1)", box, "口径:100,水表数量:1");
            // The box's two meters, both naming it as their parent.
            WorkflowData.Execute("INSERT INTO 表箱内水表属性信息 (业务编码, 父级业务编码, 水表口径) VALUES (@p0, @p1, 'DN20')", box + "-M1", box);
            WorkflowData.Execute("INSERT INTO 表箱内水表属性信息 (业务编码, 父级业务编码, 水表口径) VALUES (@p0, @p1, 'DN25')", box + "-M2", box);
            // The valve names both the box and meter M1, to which it belongs.
            WorkflowData.Execute("INSERT INTO 表箱内阀门属性信息 (业务编码, 父级业务编码, 水表业务编码, 阀门口径) VALUES (@p0, @p1, @p2, 'DN20')", box + "-V1", box, box + "-M1");

            // The meters, each followed by its valves.
            var devices = (JArray)JObject.Parse(Site.Get(Service + "GetMeterBoxInnerDevice?meterBoxBizNo=" + Q(box)))["getMe"];
            // The order is M1, then its valve V1, then M2.
            CollectionAssert.AreEqual(new[] { box + "-M1", box + "-V1", box + "-M2" }, devices.Select(d => (string)d["bizNo"]).ToArray());
            // The valve's parentBizNo is its meter, not the box.
            Assert.AreEqual(box + "-M1", (string)devices[1]["parentBizNo"]);

            // The counts are passed in the query string, and the body is empty.
            var status = JObject.Parse(Site.Post(Service + "UpdateMeterBoxInnerDeviceCount?meterBoxBizNo=" + Q(box) + "&meterCount=2&valveCount=1", ""));
            Assert.AreEqual("0000", (string)status["statusCode"]);
            // The text is rewritten in place: 水表数量:1 becomes 2, 阀门数量:1 is appended because it was
            // absent, and 口径:100 is kept.
            Assert.AreEqual("口径:100,水表数量:2,阀门数量:1", WorkflowData.Scalar("SELECT NewAtt FROM CIV_PATROL_ATT_REPORT WHERE 业务编码 = @p0", box));

            // A meter goes with its valves.
            Assert.AreEqual("0000", (string)JObject.Parse(Site.Post(Service + "DeleteWaterMeterDevice?bizNo=" + Q(box + "-M1"), ""))["statusCode"]);
            devices = (JArray)JObject.Parse(Site.Get(Service + "GetMeterBoxInnerDevice?meterBoxBizNo=" + Q(box)))["getMe"];
            // Deleting M1 removed V1 with it, so only M2 is left.
            CollectionAssert.AreEqual(new[] { box + "-M2" }, devices.Select(d => (string)d["bizNo"]).ToArray());

            // Refused: a negative count, a box that is not there, a meter already deleted, no box named.
            Assert.AreEqual("1001", (string)JObject.Parse(Site.Post(Service + "UpdateMeterBoxInnerDeviceCount?meterBoxBizNo=" + Q(box) + "&meterCount=-1&valveCount=1", ""))["statusCode"]);
            Assert.AreEqual("1004", (string)JObject.Parse(Site.Post(Service + "UpdateMeterBoxInnerDeviceCount?meterBoxBizNo=" + Q(box + "X") + "&meterCount=1&valveCount=1", ""))["statusCode"]);
            Assert.AreEqual("1004", (string)JObject.Parse(Site.Post(Service + "DeleteWaterMeterDevice?bizNo=" + Q(box + "-M1"), ""))["statusCode"]);
            // An empty box name is refused with a code nested under say, unlike the update's
            // top-level statusCode.
            Assert.AreEqual("1001", (string)JObject.Parse(Site.Get(Service + "GetMeterBoxInnerDevice?meterBoxBizNo="))["say"]["statusCode"]);
        }

        [Test]
        public void JobWhoseClassesNoFileHoldsAnswers501()
        {
            // The service answers 501 Not Implemented for this job.
            using (var response = Site.Send("GET", Service + "GetCCTVImages?road=a&sdh=b&bdh=c"))
                Assert.AreEqual(HttpStatusCode.NotImplemented, response.StatusCode);
        }

        [Test]
        public void AsmxServiceDescribesItself()
        {
            // The WSDL of the ASMX service holds a definitions element.
            StringAssert.Contains("definitions", Site.Get("/GeneralPorject/WebService.asmx?wsdl"));
            // An operation the service does not have is not answered with OK.
            using (var response = Site.Send("GET", "/GeneralPorject/WebService.asmx/Nothing"))
                Assert.AreNotEqual(HttpStatusCode.OK, response.StatusCode);
        }

        [Test]
        public void ReportedEventsGetTheWorkflowPlatformsBillsAndTheirStatesAndAnUnknownBillIsRefused()
        {
            // A unique event number, so only this event's bill is checked.
            string eventNo = "SJ026-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // A reported event, not deleted, carrying the type, address and reporter that the push
            // must send.
            WorkflowData.Execute("INSERT INTO 巡检维修事件表 (事件编号, 事件名称, 事件类型, 事件内容, 事发地址, 上报人名称, 上报时间, 是否删除) VALUES (@p0, N'事件上报', N'漏水', N'管道漏水', N'海景路26号', N'巡检员026', '2026-01-02 08:00:00', 0)", eventNo);
            // Records the bills it receives and the finish times it reports back.
            var platform = new CityInterface.Stubs.WorkFlowPlatform();
            // The workflow platform is served at this path only within the block.
            using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").WorkFlowWs("/workflow/services/WorkFlowWsService", platform))
            {
                // Resubmits the waiting events to the workflow platform; the answer is XML.
                var submitted = Burst("AgainSubmitFlowInfoOfEldeTor");
                Assert.AreEqual("0000", Text(submitted, "statusCode"), submitted.OuterXml);
                // The bill number the platform gave is written back into the event.
                string bill = (string)WorkflowData.Scalar("SELECT 单据编号 FROM 巡检维修事件表 WHERE 事件编号 = @p0", eventNo);
                JObject sent = platform.Bills[bill];
                // The bill is sent with flow code eventreportwork, followed by the event's type,
                // address and reporter.
                Assert.AreEqual("eventreportwork|漏水|海景路26号|巡检员026", sent["flowcode"] + "|" + sent["eventType"] + "|" + sent["eventIncidAddr"] + "|" + sent["eventReportName"]);

                // The event is set back to pending, so the sync has a state to change.
                WorkflowData.Execute("UPDATE 巡检维修事件表 SET 事件状态 = N'待处理' WHERE 事件编号 = @p0", eventNo);
                // The platform now reports this bill as finished at that time.
                platform.Finished[bill] = "2026-01-03 09:00:00";
                Assert.AreEqual("0000", Text(Burst("SyncPatrolTaskInfoOfEldeTor"), "statusCode"));
                // The sync marks the event processed and takes the platform's finish time as 更新时间;
                // CONVERT style 120 prints it as yyyy-mm-dd hh:mi:ss for the comparison.
                Assert.AreEqual("已处理|2026-01-03 09:00:00", WorkflowData.Scalar("SELECT 事件状态 + '|' + CONVERT(varchar(19), 更新时间, 120) FROM 巡检维修事件表 WHERE 事件编号 = @p0", eventNo));

                // An event whose bill the platform does not know.
                WorkflowData.Execute("INSERT INTO 巡检维修事件表 (事件编号, 事件名称, 事件状态, 单据编号) VALUES (@p0, N'事件上报', N'待处理', 'X026none')", eventNo + "x");
                var refused = Burst("SyncPatrolTaskInfoOfEldeTor");
                // The row is deleted before the assert, so a failing check cannot leave it behind
                // to break later syncs.
                WorkflowData.Execute("DELETE FROM 巡检维修事件表 WHERE 事件编号 = @p0", eventNo + "x");
                // The refusal is -0001, and the message names the unknown bill.
                Assert.AreEqual("-0001|单据X026none不存在", Text(refused, "statusCode") + "|" + Text(refused, "errMsg"));
            }
        }

        [Test]
        public void EventsAreCountedByStationAndTypeAndAnUnknownStationFieldIsRefused()
        {
            // A unique event type and two stations named from it.
            string type = "GP026统计" + Guid.NewGuid().ToString("N").Substring(0, 6), a = type + "甲", b = type + "乙";
            // Registers the type with CIV_PATROL_ATT_REPORT as its event table, so the count reads
            // that table.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表) VALUES (@p0, N'测试业务', 'CIV_PATROL_ATT_REPORT')", type);
            // Three events: one handled by both stations and finished, one pending at station a,
            // and one pending at a but reported after the queried month.
            foreach (var row in new[] { new[] { a + "," + b, "已结束", "2093-03-02" }, new[] { a, "待处理", "2093-03-03" }, new[] { a, "待处理", "2093-04-09" } })
                WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_REPORT (事件编号, 事件名称, 处理站点, 事件状态, 上报时间) VALUES (@p0, @p1, @p2, @p3, @p4)", Guid.NewGuid().ToString("N"), type, row[0], row[1], row[2]);
            // An empty stationField leaves the counting to the default station column.
            string query = "QDManage/GetEventCount?eventTypes=" + Q(type) + "&stations=" + Q(a + "," + b) + "&startTime=2093-03-01&endTime=2093-03-31&stationField=";

            try
            {
                var counts = JObject.Parse(Site.Get(Service + query));
                Assert.AreEqual("0000", (string)counts["say"]["statusCode"], counts.ToString());
                // Station a counts the shared event and its own pending one (2, of which 1
                // finished); station b counts only the shared one (1, finished); the event outside
                // the month is not counted.
                CollectionAssert.AreEquivalent(new[] { a + "|" + type + "|2|1", b + "|" + type + "|1|1" },
                    counts["getMe"].Select(c => c["station"] + "|" + c["type"] + "|" + c["count"] + "|" + c["finishCount"]).ToArray());
                // totalRcdNum adds the station counts, 2 + 1 = 3, even though only two events lie
                // in the month.
                Assert.AreEqual(3, (int)counts["totalRcdNum"]);
                // Refused: a station field the event tables lack.
                Assert.AreEqual("1002", (string)JObject.Parse(Site.Get(Service + query + "NoSuchField"))["say"]["statusCode"]);
            }
            finally
            {
                // Its type and rows go: other tests' counts read every configured event table by day.
                WorkflowData.Execute("DELETE FROM CIV_PATROL_ATT_REPORT WHERE 事件名称 = @p0; DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", type);
            }
        }

        [Test]
        public void AReportedGisPointIsFoundNearItsPositionAndATakenBizNoIsRefused()
        {
            // The user whose ID goes into caseInfo below.
            WorkflowData.EnsureUsers();
            string name = "GP026上报" + Guid.NewGuid().ToString("N").Substring(0, 6), bizNo = "GPG" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // x lies between 26000.01 and 34999.99, so points left by earlier runs are unlikely to
            // fall near this one.
            double x = 26000 + new Random(Guid.NewGuid().GetHashCode()).Next(1, 900000) / 100.0;
            // The event is configured with 是否发起 0 and 是否上报 1.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 是否发起, 是否上报) VALUES (@p0, N'测试业务', 'CIV_PATROL_ATT_REPORT', 0, 1)", name);
            // The body names the event and table, and passes the fields as FieldName/FieldValue
            // pairs; NewGeom is the point x,3000.
            string body = "{\"EventName\":\"" + name + "\",\"TableName\":\"CIV_PATROL_ATT_REPORT\",\"DataParam\":{\"caseInfo\":{\"UserID\":" + WorkflowData.UserA + "}," +
                "\"flowNodeMeta\":{\"Values\":[{\"FieldName\":\"业务编码\",\"FieldValue\":\"" + bizNo + "\"},{\"FieldName\":\"Operation\",\"FieldValue\":\"新增\"}," +
                "{\"FieldName\":\"LayerName\",\"FieldValue\":\"阀门\"},{\"FieldName\":\"OldGeom\",\"FieldValue\":\"\"},{\"FieldName\":\"NewGeom\",\"FieldValue\":\"" + x + ",3000\"}]}}}";

            var reported = JObject.Parse(Site.Post(Service + "GisUpdateReport", body));
            // An empty errMsg means the report was accepted.
            Assert.AreEqual("", (string)reported["errMsg"], reported.ToString());
            // On success statusCode holds the ID of the new report row.
            Assert.AreEqual(WorkflowData.Scalar("SELECT ID FROM CIV_PATROL_ATT_REPORT WHERE 业务编码 = @p0", bizNo).ToString(), (string)reported["statusCode"]);

            // A point 0.3 away from the report is found.
            var near = JObject.Parse(Site.Get(Service + "QueryGisUpdateData?x=" + (x + 0.3) + "&y=3000"));
            Assert.AreEqual("0000", (string)near["say"]["statusCode"], near.ToString());
            // The found point carries its 业务编码 and LayerName.
            CollectionAssert.AreEqual(new[] { bizNo + "|阀门" }, near["getMe"].Select(g => g["业务编码"] + "|" + g["LayerName"]).ToArray());
            // A point 0.7 away finds nothing, so the search reaches further than 0.3 but not as
            // far as 0.7.
            Assert.IsEmpty(JObject.Parse(Site.Get(Service + "QueryGisUpdateData?x=" + (x + 0.7) + "&y=3000"))["getMe"]);
            // Refused: the same 业务编码 again, and a position without y.
            Assert.AreEqual("1001", (string)JObject.Parse(Site.Post(Service + "GisUpdateReport", body))["statusCode"]);
            Assert.AreEqual("1001", (string)JObject.Parse(Site.Get(Service + "QueryGisUpdateData?x=1&y="))["say"]["statusCode"]);
        }

        /// <summary>A top node of the data dictionary made afresh with its children (name, value, ...).</summary>
        private static void Dictionary(string top, params string[] children)
        {
            // Children are deleted first because they are found through the top node's NODEID; the
            // top node is deleted after them.
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = @p0 AND PARENTID = -1); DELETE FROM SYSDATADICTIONARY WHERE NODENAME = @p0 AND PARENTID = -1", top);
            // The new top node has PARENTID -1 and an empty value.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES (@p0, '', -1)", top);
            // children has to alternate name and value; each pair gets an ORDERID of its index, 0,
            // 2, 4 and so on.
            for (int i = 0; i < children.Length; i += 2)
                WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID, ORDERID) SELECT @p1, @p2, NODEID, @p3 FROM SYSDATADICTIONARY WHERE NODENAME = @p0 AND PARENTID = -1", top, children[i], children[i + 1], i);
        }

        [Test]
        public void TodaysPatrolTasksArePushedToTheGasPlatformWithTheirPointsAndABadSignIsRefused()
        {
            // A unique task code, used to find what was pushed.
            string code = "ZLB026-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The push reads its address, app ID, secret and enterprise code from this node.
            Dictionary("推送任务配置信息", "IP", "http://127.0.0.1:8120", "appId", "zlb026", "appSecret", "secret026", "entCode", "E026");
            // The task runs from an hour ago to an hour ahead, so it counts as today's.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_TASK (Code, CycleName, IsExist, StartTime, EndTime) VALUES (@p0, N'一日一次', 1, @p1, @p2)", code, DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1));
            object task = WorkflowData.Scalar("SELECT ID FROM CIV_PATROL_TASK WHERE Code = @p0", code);
            // A type 1 point with a field value, and a type 2 line of two points.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_TASK_POINT (TaskID, Type, FieldValue, Geom) VALUES (@p0, 1, 'FM026', '500000,3500000'), (@p0, 2, NULL, '500000,3500000|500100,3500000')", task);
            // The secret does not match the configured one, so the platform refuses the sign.
            var platform = new CityInterface.Stubs.GasPushPlatform { AppId = "zlb026", Secret = "another" };
            using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").GasPush(platform))
            {
                // The refusal answers success False and 签名错误.
                var refused = JObject.Parse(Site.Get(Service + "ZLB/SendPatrolTaskInfo"));
                Assert.AreEqual("False|签名错误", refused["success"] + "|" + refused["errMsg"]);
            }
            // Nothing was pushed on refusal.
            Assert.IsFalse(platform.Tasks.ContainsKey(code));
            // With the secret matching, the same task is pushed next.
            platform.Secret = "secret026";
            using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").GasPush(platform))
            {
                var pushed = JObject.Parse(Site.Get(Service + "ZLB/SendPatrolTaskInfo"));
                Assert.AreEqual("True", (string)pushed["success"], pushed.ToString());
            }
            JObject sent = platform.Tasks[code];
            // The enterprise code comes from configuration, and the planned trail is a
            // MultiLineString.
            Assert.AreEqual("E026|巡检|MultiLineString", sent["entCode"] + "|" + sent["type"] + "|" + sent["planTrailId"]["type"]);
            // The trail's first line has the two coordinates of the type 2 point.
            Assert.AreEqual(2, sent["planTrailId"]["coordinates"][0].Count());
            // Only the type 1 point becomes an item, with code FM026 and itemType 2.
            Assert.AreEqual("FM026|2", platform.Items[code].Single()["itemCode"] + "|" + platform.Items[code].Single()["itemType"]);
            // The task is marked as pushed.
            Assert.AreEqual("1", WorkflowData.Scalar("SELECT 已推送 FROM CIV_PATROL_TASK WHERE Code = @p0", code));
        }

        [Test]
        public void PatrolCarsAndTheirTracksAreReadFromTheGpsPlatformAndABadKeyIsRefused()
        {
            // The car platform's address, user name and key are read from this node.
            Dictionary("车辆轨迹配置信息", "请求IP", "http://127.0.0.1:8120", "用户名", "car026", "key", "key026");
            // An hour ago, in the text format the platform uses for times.
            string now = DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss");
            var platform = new CityInterface.Stubs.CarGpsPlatform { User = "car026", Key = "key026" };
            // C1 is at state 5 with speed 0.
            platform.Cars.Add(new JObject { ["carId"] = "C1", ["carName"] = "巡检一号", ["carPlate"] = "浙D026", ["teamId"] = 7, ["teamName"] = "巡检班", ["time"] = now, ["speed"] = "0", ["state"] = "5", ["lat"] = 29.7, ["lng"] = 120.2 });
            // C2 is at state 0 with speed 30.
            platform.Cars.Add(new JObject { ["carId"] = "C2", ["carName"] = "巡检二号", ["carPlate"] = "浙D027", ["teamId"] = 7, ["teamName"] = "巡检班", ["time"] = now, ["speed"] = "30", ["state"] = "0", ["lat"] = 29.7, ["lng"] = 120.2 });
            // C2 has three track points: one long before now, and two at now, the last at 29.72.
            platform.Tracks["C2"] = new[] { "2020-01-01 08:00:00|29.6|120.1", now + "|29.71|120.21", now + "|29.72|120.22" }
                .Select(t => t.Split('|')).Select(t => new JObject { ["time"] = t[0], ["lat"] = double.Parse(t[1]), ["lng"] = double.Parse(t[2]) }).ToList();
            using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").CarGps(platform))
            {
                var cars = JObject.Parse(Site.Get(Service + "GetAllPatrolCarInfoForZJ"));
                Assert.IsNull((string)cars["msg"], cars.ToString());
                // A stopped car (state 5-8) keeps its position; a moving one takes its last track point.
                CollectionAssert.AreEqual(new[] { "浙D026|C1|2|29.7", "浙D027|C2|1|29.72" }, cars["data"].Select(c => c["imei"] + "|" + c["keyForCar"] + "|" + c["carStatus"] + "|" + c["lat"]).ToArray());
                // x is filled from the position, not left at zero.
                Assert.AreNotEqual(0.0, (double)cars["data"][0]["x"]);

                // The window covers only the early track point.
                var track = JObject.Parse(Site.Get(Service + "GetSingleCarTraceForZJ?carCode=C2&startTime=" + Q("2019-12-31 00:00:00") + "&endTime=" + Q("2020-01-02 00:00:00")));
                Assert.AreEqual("29.6|120.1", track["data"].Single()["lat"] + "|" + track["data"].Single()["lng"], track.ToString());
            }
            // A key the platform does not accept.
            platform.Key = "other";
            using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").CarGps(platform))
                Assert.AreEqual("获取sessionID失败，用户名或密码错误", (string)JObject.Parse(Site.Get(Service + "GetAllPatrolCarInfoForZJ"))["msg"]);
        }

        [Test]
        public void WaitingMessagesAreSentToTheSmsPlatformAndOneToABadNumberIsLeftWaiting()
        {
            string text = "GP026短信" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Two waiting messages with the same text: one to a valid number, one to a bad one.
            WorkflowData.Execute("INSERT INTO SMSDATA (电话号码, 短信内容, 发送状态) VALUES ('13800000026', @p0, 0), ('026', @p0, 0)", text);
            // Collects every message that reaches the SMS handler.
            var taken = new System.Collections.Generic.List<JObject>();
            try
            {
                JObject status;
                using (new CityInterface.Stubs.SmsGateway("http://*:8121/").ZdInterfaceSms(taken))
                    status = JObject.Parse(Site.Get(Service + "SMSSend?phoneNumberField=&content=&objectIds=26"));
                // Picks this run's message by its unique text.
                JObject sent = taken.Single(m => (string)m["sms_content"] == text);
                Assert.AreEqual("13800000026|26", sent["sms_mobile"] + "|" + sent["sms_cid"]);
                // The sent message is set to state 1, with the platform's OK stored as its result.
                Assert.AreEqual("1|OK", WorkflowData.Scalar("SELECT CAST(发送状态 AS varchar(5)) + '|' + 短信平台返回结果 FROM SMSDATA WHERE 短信内容 = @p0 AND 电话号码 = '13800000026'", text));
                // Refused by the platform: the bad number's message stays waiting and is named.
                string bad = WorkflowData.Scalar("SELECT ID FROM SMSDATA WHERE 短信内容 = @p0 AND 电话号码 = '026' AND 发送状态 = 0", text).ToString();
                // -205 reports that a message failed.
                Assert.AreEqual("-205", (string)status["statusCode"]);
                // The error text names the failed message's ID and its number.
                StringAssert.Contains("ID：" + bad + " 发送失败,026;", (string)status["errMsg"]);
            }
            finally
            {
                // Both messages are removed, so the waiting one is not sent by a later run.
                WorkflowData.Execute("DELETE FROM SMSDATA WHERE 短信内容 = @p0", text);
            }
        }

        [Test]
        public void AUnifiedPlatformsTokenGivesItsUsersOwnTokenAndAnUnknownOneIsRefused()
        {
            string login = "GPU" + Guid.NewGuid().ToString("N").Substring(0, 8), unified = "T" + login;
            // Creates the 通用配置 node only if it is not there yet.
            WorkflowData.Execute("IF NOT EXISTS (SELECT 1 FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置') INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) VALUES (N'通用配置', '', -1)");
            // Removes any 统一平台IP left behind, so the insert below is the only one.
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME = N'统一平台IP'");
            // The address goes under the first 通用配置 node.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID) SELECT N'统一平台IP', 'http://127.0.0.1:8120', (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置')");
            // A user with this login and no token yet.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (名称, 工号) VALUES (N'统一平台用户', @p0)", login);
            try
            {
                // The platform maps the unified token to the user's login.
                using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").UnifiedAuth(new System.Collections.Generic.Dictionary<string, string> { [unified] = login }))
                {
                    var first = JObject.Parse(Site.Get(Service + "GetTokenByThreeTokenForEldeTor?token=" + unified));
                    // The returned token is the one now stored for the user.
                    Assert.AreEqual(WorkflowData.Scalar("SELECT token FROM FLOW_USERS WHERE 工号 = @p0", login), (string)first["token"], first.ToString());
                    // The token is 32 characters long.
                    Assert.AreEqual(32, ((string)first["token"]).Length);
                    // A second call returns the same token, so it is reused rather than made
                    // again.
                    Assert.AreEqual((string)first["token"], (string)JObject.Parse(Site.Get(Service + "GetTokenByThreeTokenForEldeTor?token=" + unified))["token"]);
                    // Refused: a token the platform does not know.
                    var refused = JObject.Parse(Site.Get(Service + "GetTokenByThreeTokenForEldeTor?token=X" + unified));
                    // An unknown token gives an empty token and a message.
                    Assert.AreEqual("|获取统一平台对应的工号失败！", refused["token"] + "|" + refused["message"]);
                }
            }
            finally
            {
                // Only the address node is removed; the user row stays.
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME = N'统一平台IP'");
            }
        }

        [Test]
        public void PushedEventsGetTheirOrderNumbersFromTheWorkSheetPlatformAndAnUnknownOrderGetsNone()
        {
            // Two event codes from one key: one known to the platform and one not.
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), known = "QD-" + key, unknown = "QX-" + key;
            // The URL, app key and system names the lookup reads.
            Dictionary("工单对接配置", "获取工单编号URL", "http://127.0.0.1:8120/worksheet/wsId", "AppKey", "qd026", "sourceSystem", "gis", "targetSystem", "ws", "serviceNameCaseNumber", "getWsId");
            // Each event's 对接工单ID is its own code.
            WorkflowData.Execute("INSERT INTO 巡检维修事件表 (事件编号, 事件名称, 对接工单ID) VALUES (@p0, N'事件上报', @p0), (@p1, N'事件上报', @p1)", known, unknown);
            using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").WorkSheetPlatform("qd026", new System.Collections.Generic.Dictionary<string, string> { [known] = "WS" + key }))
                Assert.AreEqual("\"\"", Site.Get(Service + "QDProject/GetCaseNumberByEventNo"));
            // The known order's number is stored.
            Assert.AreEqual("WS" + key, WorkflowData.Scalar("SELECT 对接工单编号 FROM 巡检维修事件表 WHERE 事件编号 = @p0", known));
            // The unknown one stays NULL.
            Assert.AreEqual(DBNull.Value, WorkflowData.Scalar("SELECT 对接工单编号 FROM 巡检维修事件表 WHERE 事件编号 = @p0", unknown));
        }

        [Test]
        public void TheWorkSheetPlatformsStateOfAnOrderIsTakenAndAnUnknownOrderIsRefused()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8);
            // A pending event whose 对接工单ID is its own code.
            WorkflowData.Execute("INSERT INTO 巡检维修事件表 (事件编号, 事件名称, 事件状态, 对接工单ID) VALUES (@p0, N'事件上报', N'待处理', @p0)", "QS-" + key);
            // Status 3 for the order, which names the event in originData.
            var taken = JObject.Parse(Site.Post(Service + "QDProject/CaseStatusUpdate", "{\"id\":\"WS" + key + "\",\"status\":\"3\",\"originData\":\"QS-" + key + "\"}"));
            Assert.AreEqual("1", (string)taken["result"], taken.ToString());
            // The event becomes 已结束 and keeps the order's ID as its number.
            Assert.AreEqual("已结束|WS" + key, WorkflowData.Scalar("SELECT 事件状态 + '|' + 对接工单编号 FROM 巡检维修事件表 WHERE 事件编号 = @p0", "QS-" + key));
            var refused = JObject.Parse(Site.Post(Service + "QDProject/CaseStatusUpdate", "{\"id\":\"none" + key + "\",\"status\":\"3\",\"originData\":\"none" + key + "\"}"));
            // An order with no event is refused with result 0 and a message.
            Assert.AreEqual("0|未查询到具体的工单！", refused["result"] + "|" + refused["message"]);
        }

        [Test]
        public void OrganisationsAreSyncedFromTheMasterDataServiceAndAnotherKeyIsRefused()
        {
            // Codes for a root, a child and a revoked organisation, all from one key.
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), root = "R" + key, child = "C" + key, gone = "G" + key;
            // The revoked one already exists, so the sync has something to remove.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (名称, 类型, ECODE) VALUES (@p0, 1, @p1)", "撤销机构" + key, gone);
            // Status 1 marks the revoked one; the child names the root as parent.
            var organisations = new System.Collections.Generic.List<JObject>
            {
                new JObject { ["code"] = root, ["status"] = 0, ["C0003"] = "总公司" + key, ["parent_code"] = "" },
                new JObject { ["code"] = child, ["status"] = 0, ["C0003"] = "分公司" + key, ["parent_code"] = root },
                new JObject { ["code"] = gone, ["status"] = 1, ["C0003"] = "撤销机构" + key, ["parent_code"] = root },
            };
            // Another key, so the request is not authorised.
            using (new CityInterface.Stubs.SmsGateway("http://*:8121/").MasterData("gis", "other-key-16byte", organisations))
            {
                var refused = JObject.Parse(Site.Get(Service + "QDProject/SyncGroups"));
                // The refusal is 1006 with 系统未授权.
                Assert.AreEqual("1006|系统未授权", refused["statusCode"] + "|" + refused["errMsg"]);
            }
            using (new CityInterface.Stubs.SmsGateway("http://*:8121/").MasterData("gis", "YOUR_AES_KEY_16B", organisations))
            {
                // With the right key the sync succeeds and the error text is empty.
                var synced = JObject.Parse(Site.Get(Service + "QDProject/SyncGroups"));
                Assert.AreEqual("0000|", synced["statusCode"] + "|" + synced["errMsg"], synced.ToString());
            }
            // The root's own ID, as given to it here.
            object rootId = WorkflowData.Scalar("SELECT 机构ID FROM FLOW_GROUPS WHERE ECODE = @p0 AND 名称 = @p1", root, "总公司" + key);
            // The child's 编码 holds the root's ID between dashes, so it was placed under the root.
            Assert.AreEqual("分公司" + key, WorkflowData.Scalar("SELECT 名称 FROM FLOW_GROUPS WHERE ECODE = @p0 AND 编码 LIKE '%-' + CAST(@p1 AS varchar(10)) + '-%'", child, rootId));
            // The revoked organisation was removed.
            Assert.AreEqual(0, Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_GROUPS WHERE ECODE = @p0", gone)));
        }

        /// <summary>An organisation the master data service lists as revoked, and that was never synced, is not added (QDProject/SyncGroups).</summary>
        [Test]
        public void ARevokedOrganisationNeverSyncedIsNotAdded()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), gone = "G" + key;
            // A single revoked organisation that was never synced.
            var organisations = new System.Collections.Generic.List<JObject> { new JObject { ["code"] = gone, ["status"] = 1, ["C0003"] = "撤销机构" + key, ["parent_code"] = "" } };
            using (new CityInterface.Stubs.SmsGateway("http://*:8121/").MasterData("gis", "YOUR_AES_KEY_16B", organisations))
            {
                var synced = JObject.Parse(Site.Get(Service + "QDProject/SyncGroups"));
                Assert.AreEqual("0000|", synced["statusCode"] + "|" + synced["errMsg"], synced.ToString());
            }
            // It is not added.
            Assert.AreEqual(0, Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_GROUPS WHERE ECODE = @p0", gone)));
        }

        [Test]
        public void ASingleSignOnCodeGivesItsUsersTokenAndAnUnknownCodeIsRefused()
        {
            string login = "GPS" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The sign-on's address, client ID and secret.
            Dictionary("单点登陆对接配置", "IP", "http://127.0.0.1:8120", "client_id", "gis026", "client_secret", "secret026");
            // A user who already has a token.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (名称, 工号, token) VALUES (N'单点用户', @p0, @p1)", login, "tk-" + login);
            // Maps one code to the user's login.
            using (new CityInterface.Stubs.SmsGateway("http://127.0.0.1:8120/").OAuthLogin("gis026", "secret026", new System.Collections.Generic.Dictionary<string, string> { ["code-" + login] = login }))
            {
                var signedIn = JObject.Parse(Site.Get(Service + "QDProject/SingleLogin?code=code-" + login));
                // The user's stored token is returned, not a new one.
                Assert.AreEqual("True|tk-" + login, signedIn["success"] + "|" + signedIn["token"], signedIn.ToString());
                var refused = JObject.Parse(Site.Get(Service + "QDProject/SingleLogin?code=other-" + login));
                // An unknown code answers 授权码无效.
                Assert.AreEqual("False|授权码无效", refused["success"] + "|" + refused["errMsg"]);
            }
        }

        [Test]
        public void TheUnifiedPlatformsOrganisationsAndUsersAreAddedAndATestOrganisationIsLeftOut()
        {
            string key = Guid.NewGuid().ToString("N").Substring(0, 8);
            // n is a multiple of 10, so the IDs n to n + 2 stay inside this run's own block of
            // ten.
            int n = new Random(Guid.NewGuid().GetHashCode()).Next(100000, 900000) * 10;
            // The top has parent 0; the branch and the test organisation sit under it.
            WorkflowData.Execute("INSERT INTO tb_sys_org (id, name, parent_id, remark) VALUES (@p0, @p1, 0, ''), (@p0 + 1, @p2, @p0, ''), (@p0 + 2, @p3, @p0, '')", n, "统一总部" + key, "统一分部" + key, "测试部" + key);
            WorkflowData.Execute("INSERT INTO tb_sys_user (id, username, real_name, mobile, email, remark) VALUES (@p0, @p1, N'统一用户', '13800000026', 'u@example.com', '')", n, "GPY" + key);
            // The user belongs to the branch, n + 1.
            WorkflowData.Execute("INSERT INTO tb_sys_org_user (org_id, user_id) VALUES (@p0 + 1, @p0)", n);

            // The sync answers an empty JSON string.
            Assert.AreEqual("\"\"", Site.Get(Service + "SyncUserAddData"));
            string top = Convert.ToString(WorkflowData.Scalar("SELECT 编码 FROM FLOW_GROUPS WHERE 名称 = @p0", "统一总部" + key));
            // The branch's 编码 starts with the top's 编码 and a dash, so it is placed under the top.
            object branch = WorkflowData.Scalar("SELECT 机构ID FROM FLOW_GROUPS WHERE 名称 = @p0 AND 编码 LIKE @p1", "统一分部" + key, top + "-%");
            Assert.IsNotNull(branch);
            // The user is added and given a role in the branch.
            Assert.AreEqual(1, Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_USERS u JOIN FLOW_USER_ROLE r ON r.用户ID = u.用户ID WHERE u.工号 = @p0 AND u.名称 = N'统一用户' AND r.机构ID = @p1", "GPY" + key, branch)));
            // Left out: an organisation named as a test one.
            Assert.AreEqual(0, Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_GROUPS WHERE 名称 = @p0", "测试部" + key)));
        }

        /// <summary>A gathering project is listed by its ID (QDProject/GisPorject/GetProjectList) in a table without the column of its
        /// point and line import's reviewer, which only that import adds.</summary>
        [Test]
        public void AGatheringProjectIsListedByItsId()
        {
            // A unique code used as both event number and station.
            string code = "GPP" + Guid.NewGuid().ToString("N").Substring(0, 10);
            WorkflowData.Execute("INSERT INTO CIV_PATROL_ATT_PROJECT (事件编号, 工程名称, 工程状态, 处理站点, 是否删除) VALUES (@p0, @p1, N'采集中', @p0, 0)", code, "工程" + code);
            object id = WorkflowData.Scalar("SELECT ID FROM CIV_PATROL_ATT_PROJECT WHERE 事件编号 = @p0", code);
            // Only the station and the project ID are set; the other filters are empty.
            var list = JObject.Parse(Site.Get(Service + "QDProject/GisPorject/GetProjectList?userId=&station=" + code + "&gisGatherMan=&gisProjectStatus=&gisProjectIds=" + id +
                "&gisProjectInfo=&dateFrom=&dateTo=&pageIndex=&pageSize=&isDXB=false&type="));
            Assert.AreEqual("0000", (string)list["say"]["statusCode"], list.ToString());
            // Each project comes as pojNo and pojName.
            CollectionAssert.AreEqual(new[] { code + "|工程" + code }, list["getMe"].Select(p => p["pojNo"] + "|" + p["pojName"]).ToArray());
        }

        /// <summary>The finished bursts of each pipe are counted (sample/StatisticsSquibData, the table of the event 爆管上报) and
        /// filtered by a range of counts: a pipe burst twice is of 2 and above, one burst once of 1 and below.</summary>
        [Test]
        public void BurstsAreCountedByPipeAndFilteredByTheirNumber()
        {
            GisMaps.Put("sample");
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8), table = "GP026爆管" + tag;
            // A fresh table per run, so the counts see only its rows.
            WorkflowData.Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 上报时间 datetime, 上报人名称 varchar(50), 上报人部门 varchar(50), " +
                "上报站点 varchar(50), 处理站点 varchar(50), 坐标位置 varchar(100), 是否删除 int, " +
                "GIS编号 varchar(50), 管径 varchar(20), 所属道路 varchar(100), 建设时间 varchar(50), 设备空间信息 varchar(200), GIS图层 varchar(50), 爆管时间 datetime, 爆管类型 varchar(50))");
            // Pipe G1 bursts twice and G2 once; the type of burst is the tag, which the query
            // filters on.
            foreach (var row in new[] { new[] { "A", "G1" + tag, "2093-05-01" }, new[] { "B", "G1" + tag, "2093-05-02" }, new[] { "C", "G2" + tag, "2093-05-03" } })
            {
                WorkflowData.Execute("INSERT INTO " + table + " (事件编号, 事件名称, GIS编号, 管径, 爆管时间, 爆管类型) VALUES (@p0, N'爆管上报', @p1, 'DN100', @p2, @p3)", row[0] + tag, row[1], row[2], tag);
                // Each burst's workflow row is finished, so it counts.
                WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 是否结束) VALUES (@p0, @p1, 1)", row[0] + tag, "C" + row[0] + tag);
            }
            // Each pipe comes as gisCode|squibNumber.
            Func<string, string[]> pipes = frequency => JObject.Parse(Site.Get(Service + "sample/StatisticsSquibData?dateFrom=2093-01-01&dateTo=2093-12-31&frequency=" + Q(frequency) +
                "&type=" + tag + "&pageIndex=&pageSize="))["getMe"].Select(p => p["gisCode"] + "|" + p["squibNumber"]).ToArray();
            // Links 爆管上报 to the table, and the finally block below removes the link.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表) VALUES (N'爆管上报', N'测试业务', @p0)", table);
            try
            {
                // Only G1, with 2, reaches 2 and above.
                CollectionAssert.AreEqual(new[] { "G1" + tag + "|2" }, pipes(">=2"));
                // Only G2, with 1, is at 1 and below.
                CollectionAssert.AreEqual(new[] { "G2" + tag + "|1" }, pipes("<=1"));
            }
            finally
            {
                // Removes the link, because other counts read every configured event table.
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件主表 = @p0", table);
            }
        }
    }
}
