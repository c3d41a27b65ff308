/*
 * The tests drive a water meter reading service over HTTP. Workbooks are posted as raw bytes to a
 * handler and read back through a SOAP operation, and every other operation is called through
 * Call, which builds a SOAP 1.1 envelope by hand and returns the operation's Response element.
 * Small helpers wrap each operation and read children by local name, so the reply's namespace
 * prefixes do not matter. Tests add their own plans and use the returned IDs from then on; where
 * rows are seeded with fixed keys, earlier copies are deleted first. Plans of item type Resource
 * are the templates, and Execution plans are copies assigned to a reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using NPOI.HSSF.UserModel;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 331's water meter copy-out: a workbook of meters uploaded through its handler
    /// (Services/Peldavia_MapGISCitySvr_WatermeterCopyoutService/Handler.ashx) and read back by its SOAP service's
    /// ImportExcelWaterMeters (WatermeterCopyoutService.svc; the Koogra reader's stand-in on NPOI); the plans, their
    /// meters, their assignment to a reader, the readers' feedback and statistics, on Oracle (the stand-in, stubs/Oci).
    /// </summary>
    [TestFixture]
    public class WatermeterCopyoutTests
    {
        /// <summary>
        /// Relative path under Site.Root, shared by the upload handler and the .svc endpoint.
        /// </summary>
        private const string Folder = "/Services/Peldavia_MapGISCitySvr_WatermeterCopyoutService/";
        /// <summary>
        /// Namespace of the operation elements, also the prefix of the SOAPAction header built in
        /// Call.
        /// </summary>
        private const string Tempuri = "http://tempuri.org/";
        /// <summary>
        /// Data contract namespace bound to the m: prefix in Call's envelope; members of the
        /// service's types such as plans and meters are written in it.
        /// </summary>
        private const string Model = "http://schemas.datacontract.org/2004/07/Peldavia.MapGISCitySvr.WatermeterCopyoutService";
        /// <summary>
        /// Serialization arrays namespace bound to a:, used for the a:int and a:double items of ID
        /// lists.
        /// </summary>
        private const string Arrays = "http://schemas.microsoft.com/2003/10/Serialization/Arrays";

        /// <summary>
        /// Posts the workbook as the raw request body and returns the status code. An error status
        /// that carries a response is returned rather than thrown, so tests can assert a rejection;
        /// a WebException without a response still propagates.
        /// </summary>
        private static HttpStatusCode Upload(string uploader, byte[] workbook)
        {
            // The uploader name goes into the query string as given, so one test can pass an
            // already percent-encoded path.
            var request = (HttpWebRequest)WebRequest.Create(Site.Root + Folder + "Handler.ashx?Uploader=" + uploader);
            request.Method = "POST";
            request.ContentType = "application/octet-stream";
            using (var stream = request.GetRequestStream())
                stream.Write(workbook, 0, workbook.Length);
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                    return response.StatusCode;
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // GetResponse throws on 4xx and 5xx statuses, but the response attached to the
                // exception still carries the status code.
                using (var response = (HttpWebResponse)ex.Response)
                    return response.StatusCode;
            }
        }

        /// <summary>Calls the SOAP operation with its parameter elements (the members of the service's types as m:, of arrays as a:).</summary>
        private static XElement Call(string operation, string parameters)
        {
            // parameters is spliced in verbatim, so callers must pass well-formed, already escaped
            // XML. The operation element declares tempuri as the default namespace, so unprefixed
            // parameter elements land in it, and it also declares m: and a: for nested members.
            string body = "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + operation + " xmlns=\"" + Tempuri +
                          "\" xmlns:m=\"" + Model + "\" xmlns:a=\"" + Arrays + "\">" + parameters + "</" + operation + "></s:Body></s:Envelope>";
            var request = (HttpWebRequest)WebRequest.Create(Site.Root + Folder + "WatermeterCopyoutService.svc");
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            // The quoted action is the contract namespace, then the interface name, then the
            // operation.
            request.Headers.Add("SOAPAction", "\"" + Tempuri + "IWatermeterCopyoutService/" + operation + "\"");
            byte[] data = Encoding.UTF8.GetBytes(body);
            using (var stream = request.GetRequestStream())
                stream.Write(data, 0, data.Length);
            // Unlike Upload, an error status throws here and fails the test. The single element
            // named operation plus "Response" is returned, and the helpers below read its
            // children.
            using (var response = (HttpWebResponse)request.GetResponse())
                return XElement.Parse(Site.Read(response)).Descendants().Single(e => e.Name.LocalName == operation + "Response");
        }

        /// <summary>
        /// Reads direct children only and takes the first match by local name; an absent member
        /// throws and fails the test.
        /// </summary>
        private static string Field(XElement e, string name)
        {
            return e.Elements().First(c => c.Name.LocalName == name).Value;
        }

        /// <summary>
        /// The return value sits in an element named after the operation with "Result" in place of
        /// "Response", e.g. AddOrModifyWaterMeterPlanResponse holds
        /// AddOrModifyWaterMeterPlanResult, which is parsed as an int.
        /// </summary>
        private static int Result(XElement answer)
        {
            return int.Parse(Field(answer, answer.Name.LocalName.Replace("Response", "Result")));
        }

        /// <summary>
        /// Returns the children of a named out-parameter or list element, e.g. the WaterMeter items
        /// under waterMeters.
        /// </summary>
        private static List<XElement> Items(XElement answer, string name)
        {
            return answer.Elements().First(e => e.Name.LocalName == name).Elements().ToList();
        }

        /// <summary>
        /// Members are written in alphabetical order, which the data contract serializer expects
        /// when no explicit order is set. An id of 0 is used when adding.
        /// </summary>
        private static string PlanFields(string code, string name, int id = 0)
        {
            return "<m:AddMan>录入331</m:AddMan><m:Description>" + name + "的描述</m:Description><m:ID>" + id + "</m:ID><m:PlanCode>" + code +
                   "</m:PlanCode><m:PlanName>" + name + "</m:PlanName>";
        }

        /// <summary>
        /// Add returns the new plan's ID, which the tests use as the key for that plan's meters and
        /// areas.
        /// </summary>
        private static int AddPlan(string code, string name)
        {
            return Result(Call("AddOrModifyWaterMeterPlan", "<waterMeterPlan>" + PlanFields(code, name) + "</waterMeterPlan><itemType>Resource</itemType><addOrModify>Add</addOrModify>"));
        }

        /// <summary>
        /// The ID in the body picks the row; the result is that ID, or -1 when no plan has it.
        /// </summary>
        private static int ModifyPlan(int id, string code, string name)
        {
            return Result(Call("AddOrModifyWaterMeterPlan", "<waterMeterPlan>" + PlanFields(code, name, id) + "</waterMeterPlan><itemType>Resource</itemType><addOrModify>Modify</addOrModify>"));
        }

        private static List<XElement> Plans(string itemType)
        {
            return Items(Call("GetWaterMeterPlan", "<itemType>" + itemType + "</itemType>"), "waterMeterPlans");
        }

        /// <summary>
        /// area is a string of "x,y" pairs joined by semicolons. With toResource true, the area is
        /// also written to the resource plan an execution plan came from, so the result counts both
        /// rows.
        /// </summary>
        private static int UpdatePlanArea(int plan, string area, string itemType, bool toResource)
        {
            return Result(Call("UpdatePlanArea", "<planID>" + plan + "</planID><planArea>" + area + "</planArea><itemType>" + itemType +
                               "</itemType><UpdateToResource>" + (toResource ? "true" : "false") + "</UpdateToResource>"));
        }

        /// <summary>
        /// Alphabetical order again. id stays "0" for a new meter and carries the record's ID on
        /// Modify. The marker, supply number and location are built from point and user, so tests
        /// can check them after a round trip.
        /// </summary>
        private static string MeterFields(int plan, string serial, string point, string user, string id = "0")
        {
            return "<m:ID>" + id + "</m:ID><m:OriginalNo>" + point + "</m:OriginalNo><m:PlanID>" + plan + "</m:PlanID><m:Price>2.5</m:Price><m:SerialNO>" + serial +
                   "</m:SerialNO><m:WMPipeRound>20</m:WMPipeRound><m:WaterMeterMarker>钢" + point + "</m:WaterMeterMarker><m:WaterSurpportNo>给" + point +
                   "</m:WaterSurpportNo><m:WaterUsername>" + user + "</m:WaterUsername><m:WhereItis>" + user + "家</m:WhereItis><m:XPos>114.5</m:XPos><m:YPos>30.5</m:YPos>";
        }

        /// <summary>
        /// Wraps each field set in m:WaterMeter inside the waterMeters array; the result counts the
        /// meters written.
        /// </summary>
        private static int AddMeters(string addOrModify, params string[] meters)
        {
            return Result(Call("AddOrModifyWaterMeter", "<waterMeters>" + string.Concat(meters.Select(m => "<m:WaterMeter>" + m + "</m:WaterMeter>")) +
                               "</waterMeters><itemType>Resource</itemType><addOrModify>" + addOrModify + "</addOrModify>"));
        }

        /// <summary>
        /// meters is the pipe-separated string a handheld sends. At the call sites the first field
        /// is the plan ID and the sixth and seventh are the serial and the user, which the tests
        /// read back. UpdateToResource is always true here.
        /// </summary>
        private static int Receive(string meters, string itemType)
        {
            return Result(Call("ReceiveSerializedWaterMeter", "<WaterMetersString>" + meters + "</WaterMetersString><itemType>" + itemType +
                               "</itemType><UpdateToResource>true</UpdateToResource>"));
        }

        /// <summary>
        /// Sorted ordinally by serial, so positional assertions do not depend on the order the
        /// database returns rows in.
        /// </summary>
        private static List<XElement> Records(int plan, string itemType)
        {
            return Items(Call("GetWaterMeterRecord", "<PlanID>" + plan + "</PlanID><itemType>" + itemType + "</itemType>"), "waterMeters")
                .OrderBy(m => Field(m, "SerialNO"), StringComparer.Ordinal).ToList();
        }

        /// <summary>
        /// planID is fixed at 1; userName picks which uploaded workbook is read.
        /// </summary>
        private static XElement Import(string userName)
        {
            return Call("ImportExcelWaterMeters", "<userName>" + userName + "</userName><planID>1</planID>");
        }

        /// <summary>
        /// HSSF writes the legacy .xls format. There is a header row and then two meters; the
        /// second has empty X and Y cells.
        /// </summary>
        private static byte[] Workbook()
        {
            var book = new HSSFWorkbook();
            var sheet = book.CreateSheet("水表");
            string[][] rows =
            {
                new[] { "表号", "X", "Y", "原表号", "供水编号", "口径", "位置", "用户", "表标识", "单价" },
                new[] { "WM331-1", "114.5", "30.25", "O-1", "S-1", "20", "一楼", "张三", "M-1", "2.5" },
                new[] { "WM331-2", "", "", "O-2", "S-2", "25", "二楼", "李四", "M-2", "3" },
            };
            // Every cell, numbers included, is written as a string, so the import has to parse
            // text.
            for (int r = 0; r < rows.Length; r++)
            {
                var row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                    row.CreateCell(c).SetCellValue(rows[r][c]);
            }
            using (var memory = new MemoryStream())
            {
                // The workbook is serialized into memory, and ToArray copies out the bytes that
                // Upload posts.
                book.Write(memory);
                return memory.ToArray();
            }
        }

        [Test]
        public void UploadedWorkbookIsImportedAsMeters()
        {
            // An OK status means the handler stored the workbook under the uploader name meter331.
            Assert.That(Upload("meter331", Workbook()), Is.EqualTo(HttpStatusCode.OK));
            // The result is the number of meters read, and the meters come back in an
            // out-parameter list.
            XElement answer = Import("meter331");
            Assert.That(answer.Elements().First(e => e.Name.LocalName == "ImportExcelWaterMetersResult").Value, Is.EqualTo("2"));
            // Descendants are used because the WaterMeter items sit inside the array element, not
            // directly under the Response element.
            var meters = answer.Descendants().Where(e => e.Name.LocalName == "WaterMeter").ToList();
            // Meters keep the workbook's row order, and the header row is not counted as a meter.
            Assert.That(meters.Select(m => m.Elements().Single(e => e.Name.LocalName == "SerialNO").Value), Is.EqualTo(new[] { "WM331-1", "WM331-2" }));
            Assert.That(meters[0].Elements().Single(e => e.Name.LocalName == "XPos").Value, Is.EqualTo("114.5"));
            // An empty X cell comes back as 0.
            Assert.That(meters[1].Elements().Single(e => e.Name.LocalName == "XPos").Value, Is.EqualTo("0"), "no place given");
            Assert.That(meters[1].Elements().Single(e => e.Name.LocalName == "WaterUsername").Value, Is.EqualTo("李四"));

            // With no upload under the name, the import reports 0 meters instead of an error
            // reply, since Call would throw on one.
            Assert.That(Import("nobody331").Elements().First(e => e.Name.LocalName == "ImportExcelWaterMetersResult").Value, Is.EqualTo("0"));
            // The encoded name decodes to a parent-directory path, and the test expects the
            // handler to refuse it.
            Assert.That(Upload("..%2F..%2Fmeter331", Workbook()), Is.Not.EqualTo(HttpStatusCode.OK), "a name outside the upload folder");
            // The same escaping name is sent through the SOAP upload operation. Only a normal
            // reply is required here, and the import below must then find nothing.
            Call("UploadExcelFile", "<uploader>../meter331</uploader><fileBytes>" + Convert.ToBase64String(Workbook()) + "</fileBytes>");
            Assert.That(Result(Import("../meter331")), Is.EqualTo(0), "a name outside the upload folder");
        }

        [Test]
        public void AnotherUsersUploadLeavesAWorkbookWaitingForItsImport()
        {
            Assert.That(Upload("first331", Workbook()), Is.EqualTo(HttpStatusCode.OK));
            // A second upload under another name comes between the first upload and its import.
            Assert.That(Upload("second331", Workbook()), Is.EqualTo(HttpStatusCode.OK));
            // The first workbook is still found with its two meters, so one user's upload does not
            // replace another's.
            Assert.That(Result(Import("first331")), Is.EqualTo(2));
        }

        [Test]
        public void PlanIsAddedListedAndChanged()
        {
            int id = AddPlan("331-01", "331计划甲");
            Assert.That(id, Is.GreaterThan(0));
            // The sequence's current value must equal the ID just added, so no other plan insert
            // may run between the two calls.
            Assert.That(Result(Call("GetNewPlanId", "<tableName>移动抄表计划</tableName>")), Is.EqualTo(id), "the plans' sequence");
            Assert.That(ModifyPlan(id, "331-01", "331计划乙"), Is.EqualTo(id));
            // The result 1 is the one updated row; toResource is false, so only this plan changes.
            Assert.That(UpdatePlanArea(id, "114,30;114.1,30.1", "Resource", false), Is.EqualTo(1));

            XElement plan = Plans("Resource").Single(p => Field(p, "ID") == id.ToString());
            Assert.That(Field(plan, "PlanCode") + "|" + Field(plan, "PlanName") + "|" + Field(plan, "PlanArea") + "|" + Field(plan, "AddMan"),
                Is.EqualTo("331-01|331计划乙|114,30;114.1,30.1|录入331"));
            // AddTime is set by the service on insert and compared by date only; its time part is
            // not checked.
            Assert.That(DateTime.Parse(Field(plan, "AddTime")).Date, Is.EqualTo(DateTime.Today), "entered now");

            // A negative ID matches no plan, so the modify returns -1.
            Assert.That(ModifyPlan(-331, "331-00", "331无此计划"), Is.EqualTo(-1), "no such plan");
            // The result is -1 for a table name that has no sequence.
            Assert.That(Result(Call("GetNewPlanId", "<tableName>抄表反馈</tableName>")), Is.EqualTo(-1), "a table no sequence numbers");
        }

        [Test]
        public void PlansAreDeletedWithTheirMeters()
        {
            // Three plans: one kept, one deleted through DeletePlanItem, and one deleted through
            // DeletePlans by table name.
            int kept = AddPlan("331-02", "331计划丙"), gone = AddPlan("331-03", "331计划丁"), byTable = AddPlan("331-04", "331计划戊");
            // One meter goes in the deleted plan and one in the kept plan, so the counts show
            // meters are removed only with their own plan.
            Assert.That(AddMeters("Add", MeterFields(gone, "331-03-001", "P331-31", "王五"), MeterFields(kept, "331-02-001", "P331-21", "赵六")), Is.EqualTo(2));

            // 2 is the plan row plus its one meter; the IDs travel as a:int items of the PlanIDs
            // array.
            Assert.That(Result(Call("DeletePlanItem", "<PlanIDs><a:int>" + gone + "</a:int></PlanIDs><itemType>Resource</itemType>")), Is.EqualTo(2), "the plan and its meter");
            Assert.That(Records(gone, "Resource"), Is.Empty);
            Assert.That(Records(kept, "Resource").Select(m => Field(m, "WaterUsername")), Is.EqualTo(new[] { "赵六" }));
            // DeletePlans takes IDs as doubles together with a table name and reports one deleted
            // row.
            Assert.That(Result(Call("DeletePlans", "<planIDs><a:double>" + byTable + "</a:double></planIDs><tableName>移动抄表计划</tableName>")), Is.EqualTo(1));
            // A table name that carries extra SQL text is answered with -1, and the list check
            // below shows the kept plan survived.
            Assert.That(Result(Call("DeletePlans", "<planIDs><a:double>" + kept + "</a:double></planIDs><tableName>移动抄表计划 where 1=1 or ID</tableName>")),
                Is.EqualTo(-1), "not a table's name");
            Assert.That(Plans("Resource").Select(p => Field(p, "ID")), Does.Contain(kept.ToString()).And.Not.Contain(gone.ToString()).And.Not.Contain(byTable.ToString()));
        }

        [Test]
        public void MetersOfAPlanAreAddedChangedAndDeleted()
        {
            int plan = AddPlan("331-05", "331计划己");
            Assert.That(AddMeters("Add", MeterFields(plan, "331-05-001", "P331-51", "钱七"), MeterFields(plan, "331-05-002", "P331-52", "孙八")), Is.EqualTo(2));
            // A received string adds a third meter; it sorts last because its serial is highest.
            Assert.That(Receive(plan + "|给P331-53|P331-53|周九家|25|331-05-003|周九|钢P331-53|3|114.6|30.6", "Resource"), Is.EqualTo(1), "sent from the handheld");
            List<XElement> meters = Records(plan, "Resource");
            Assert.That(meters.Select(m => Field(m, "SerialNO") + "|" + Field(m, "WaterUsername")), Is.EqualTo(new[] { "331-05-001|钱七", "331-05-002|孙八", "331-05-003|周九" }));
            // Diameter, price, X and supply number come back as MeterFields wrote them.
            Assert.That(Field(meters[0], "WMPipeRound") + "|" + Field(meters[0], "Price") + "|" + Field(meters[0], "XPos") + "|" + Field(meters[0], "WaterSurpportNo"),
                Is.EqualTo("20|2.5|114.5|给P331-51"));

            // Modify passes the existing record's ID with the same serial and a changed user, and
            // one row changes.
            Assert.That(AddMeters("Modify", MeterFields(plan, "331-05-001", "P331-51", "钱七改", Field(meters[0], "ID"))), Is.EqualTo(1));
            Assert.That(Result(Call("DeleteRecordItem", "<RecordIDs><a:int>" + Field(meters[1], "ID") + "</a:int></RecordIDs><itemType>Resource</itemType>")), Is.EqualTo(1));
            Assert.That(Records(plan, "Resource").Select(m => Field(m, "SerialNO") + "|" + Field(m, "WaterUsername")), Is.EqualTo(new[] { "331-05-001|钱七改", "331-05-003|周九" }));

            // A string with only three fields is refused with -1, and the list above stays as it
            // was.
            Assert.That(Receive(plan + "|给P331-54|P331-54", "Resource"), Is.EqualTo(-1), "a meter without its fields");
        }

        [Test]
        public void AMeterPutAmongOthersMovesTheOnesAfterIt()
        {
            int plan = AddPlan("331-06", "331计划庚");
            AddMeters("Add", MeterFields(plan, "331-06-001", "P331-61", "甲331"), MeterFields(plan, "331-06-002", "P331-62", "乙331"));
            // This body holds a single waterMeter rather than an array, and its serial 001 is
            // already taken in this plan.
            string single = "<waterMeter>" + MeterFields(plan, "331-06-001", "P331-60", "新331") + "</waterMeter><itemType>Resource</itemType><UpdatetoResource>false</UpdatetoResource><addOrModify>Add</addOrModify>";
            // With the serial taken, the first call only shifts the meters from 001 on (001 to
            // 002, 002 to 003), and 2 is the count moved.
            Assert.That(Result(Call("AddOrUpdateSingleRecord", single)), Is.EqualTo(2), "the meters from 001 on move one on");
            // The same body again finds 001 free and inserts the new meter, so putting a meter at
            // a taken number takes two calls.
            Assert.That(Result(Call("AddOrUpdateSingleRecord", single)), Is.EqualTo(1), "then the new one takes 001");
            Assert.That(Records(plan, "Resource").Select(m => Field(m, "SerialNO") + "|" + Field(m, "WaterUsername")),
                Is.EqualTo(new[] { "331-06-001|新331", "331-06-002|甲331", "331-06-003|乙331" }));

            string other = "<waterMeter>" + MeterFields(plan, "331-99-001", "P331-69", "外331") + "</waterMeter><itemType>Resource</itemType><UpdatetoResource>false</UpdatetoResource><addOrModify>Add</addOrModify>";
            // A serial whose prefix belongs to another plan is answered with 0, and nothing is
            // added.
            Assert.That(Result(Call("AddOrUpdateSingleRecord", other)), Is.EqualTo(0), "a number of another plan");
            Assert.That(Records(plan, "Resource"), Has.Count.EqualTo(3));
        }

        [Test]
        public void PlanIsAssignedToAReaderOnceWithItsMeters()
        {
            int plan = AddPlan("331-07", "331计划辛");
            UpdatePlanArea(plan, "114,30;114.2,30.2", "Resource", false);
            AddMeters("Add", MeterFields(plan, "331-07-001", "P331-71", "甲332"), MeterFields(plan, "331-07-002", "P331-72", "乙332"));
            // CheckerCode and CheckerName reappear as PatrolManCode and PatrolManName on the
            // execution plan; ResourceID points at the resource plan being assigned.
            string assign = "<assignPlan><m:AssignMan>分配331</m:AssignMan><m:CheckerCode>cb331</m:CheckerCode><m:CheckerID>33101</m:CheckerID><m:CheckerName>抄表员331</m:CheckerName>" +
                            "<m:Description>十二月</m:Description><m:ExecuteTime>2026-12-20T00:00:00</m:ExecuteTime><m:PlanCode>331-07</m:PlanCode><m:PlanID>" + plan +
                            "</m:PlanID><m:PlanName>331计划辛</m:PlanName><m:ResourceID>" + plan + "</m:ResourceID><m:YearMonth>2026-12</m:YearMonth></assignPlan>";
            // 2 is the number of the plan's meters copied into the execution plan.
            Assert.That(Result(Call("AssignPlan", assign)), Is.EqualTo(2), "the plan's meters copied");

            // The execution plan is found by its ResourceID, since its own ID is new; the area is
            // copied from the resource plan.
            XElement execution = Plans("Execution").Single(p => Field(p, "ResourceID") == plan.ToString());
            Assert.That(Field(execution, "PatrolManCode") + "|" + Field(execution, "PatrolManName") + "|" + Field(execution, "AssignMan") + "|" + Field(execution, "YearMonth") + "|" + Field(execution, "PlanArea"),
                Is.EqualTo("cb331|抄表员331|分配331|2026-12|114,30;114.2,30.2"));
            Assert.That(DateTime.Parse(Field(execution, "ExecuteTime")), Is.EqualTo(new DateTime(2026, 12, 20)));
            int id = int.Parse(Field(execution, "ID"));
            // Meters of the execution plan are looked up by its own ID and carry the reader's
            // code, name and execute time.
            List<XElement> meters = Records(id, "Execution");
            Assert.That(meters.Select(m => Field(m, "SerialNO") + "|" + Field(m, "PatrolManCode") + "|" + Field(m, "PatrolManName")),
                Is.EqualTo(new[] { "331-07-001|cb331|抄表员331", "331-07-002|cb331|抄表员331" }));
            Assert.That(DateTime.Parse(Field(meters[0], "ExecuteTime")), Is.EqualTo(new DateTime(2026, 12, 20)));

            // Assigning the same reader, month and plan again returns 0 and makes no second copy.
            Assert.That(Result(Call("AssignPlan", assign)), Is.EqualTo(0), "the same reader, month and plan again");
            // Given the execution plan's ID and toResource true, both it and its resource plan are
            // updated; the next line checks the resource side.
            Assert.That(UpdatePlanArea(id, "114,30;114.3,30.3", "Execution", true), Is.EqualTo(2), "the assigned plan and its plan");
            Assert.That(Field(Plans("Resource").Single(p => Field(p, "ID") == plan.ToString()), "PlanArea"), Is.EqualTo("114,30;114.3,30.3"));
        }

        [Test]
        public void MetersReadOnTheRoundAreKeptWithTheirFeedbackAndExceptions()
        {
            int plan = AddPlan("331-08", "331计划壬");
            // An execution plan is added directly, without AssignPlan; ResourceID links it to the
            // resource plan.
            string assigned = "<waterMeterPlan><m:AssignMan>分配332</m:AssignMan><m:Description>巡抄</m:Description><m:ExecuteTime>2026-12-21T00:00:00</m:ExecuteTime>" +
                              "<m:PatrolManCode>cb332</m:PatrolManCode><m:PatrolManName>抄表员332</m:PatrolManName><m:PlanCode>331-08</m:PlanCode><m:PlanName>331计划壬</m:PlanName>" +
                              "<m:ResourceID>" + plan + "</m:ResourceID><m:YearMonth>2026-12</m:YearMonth></waterMeterPlan><itemType>Execution</itemType><addOrModify>Add</addOrModify>";
            int execution = Result(Call("AddOrModifyWaterMeterPlan", assigned));
            Assert.That(execution, Is.GreaterThan(0));
            // The first field is the execution plan's ID. Because Receive sends UpdateToResource
            // true, the meter is also stored under the resource plan, as the next line checks.
            Assert.That(Receive(execution + "|给P331-81|P331-81|吴十家|20|331-08-001|吴十|钢P331-81|2|114.7|30.7", "Execution"), Is.EqualTo(1));
            Assert.That(Records(plan, "Resource").Select(m => Field(m, "OriginalNo")), Is.EqualTo(new[] { "P331-81" }), "kept in the plan too");
            XElement meter = Records(execution, "Execution").Single();
            // The reader code and date come from the execution plan, since the received string
            // carries neither.
            Assert.That(Field(meter, "PatrolManCode") + "|" + DateTime.Parse(Field(meter, "ExecuteTime")).ToString("yyyy-MM-dd"), Is.EqualTo("cb332|2026-12-21"), "the assigned plan's");

            // The execution record's ID is the key for the feedback and exception rows seeded
            // below.
            string record = Field(meter, "ID");
            OracleData.Execute("DELETE FROM 抄表反馈 WHERE ID = 33181");
            OracleData.Execute("DELETE FROM 抄表异常 WHERE ID = 33181");
            // Values bind positionally to :p0 and :p1, and the time is passed as text and
            // converted by to_date in the given format.
            OracleData.Execute("INSERT INTO 抄表反馈 (ID, 执行记录ID, 给水号, 水表读数, 抄表时间, 估数, 水量) VALUES (33181, :p0, '给P331-81', 123.5, to_date(:p1, 'yyyy-mm-dd hh24:mi:ss'), 0, 12.5)",
                record, "2026-12-21 09:30:00");
            OracleData.Execute("INSERT INTO 抄表异常 (ID, 执行记录ID, 异常描述, 备注, 给水号, 上报时间) VALUES (33181, :p0, '表盘模糊', '已拍照', '给P331-81', to_date(:p1, 'yyyy-mm-dd hh24:mi:ss'))",
                record, "2026-12-21 09:40:00");

            // GetFeedBack returns a single feedBack object rather than a list; the reading maps to
            // WMValue and the volume to WaterWeight.
            XElement feedback = Call("GetFeedBack", "<executeID>" + record + "</executeID>").Elements().Single(e => e.Name.LocalName == "feedBack");
            Assert.That(Field(feedback, "WMValue") + "|" + Field(feedback, "WaterWeight") + "|" + Field(feedback, "WaterSurpportNo"), Is.EqualTo("123.5|12.5|给P331-81"));
            Assert.That(DateTime.Parse(Field(feedback, "ReadTime")), Is.EqualTo(new DateTime(2026, 12, 21, 9, 30, 0)));
            XElement exception = Items(Call("GetWaterMeterExceptions", "<waterMeterID>" + record + "</waterMeterID>"), "waterMeterExceptions").Single();
            // ReportTime is compared as the raw XML text.
            Assert.That(Field(exception, "Description") + "|" + Field(exception, "Remark") + "|" + Field(exception, "ReportTime"), Is.EqualTo("表盘模糊|已拍照|2026-12-21T09:40:00"));
            meter = Records(execution, "Execution").Single();
            // The reread record now shows the feedback volume, the reading as StopNumber, and the
            // exception remark.
            Assert.That(Field(meter, "WaterWeight") + "|" + Field(meter, "StopNumber") + "|" + Field(meter, "ExcpExplain"), Is.EqualTo("12.5|123.5|已拍照"));

            // 2 is the execution plan plus its one meter record; the next check shows the feedback
            // went with them.
            Assert.That(Result(Call("DeletePlanItem", "<PlanIDs><a:int>" + execution + "</a:int></PlanIDs><itemType>Execution</itemType>")), Is.EqualTo(2), "the assigned plan and its meter");
            // The feedBack element is still returned but has no members.
            Assert.That(Call("GetFeedBack", "<executeID>" + record + "</executeID>").Elements().Single(e => e.Name.LocalName == "feedBack").Elements(), Is.Empty, "its feedback is gone");
            Assert.That(Items(Call("GetWaterMeterExceptions", "<waterMeterID>-331</waterMeterID>"), "waterMeterExceptions"), Is.Empty);
        }

        [Test]
        public void ReadersAreListedWithTheirDayCounted()
        {
            // Rows keyed by the test's reader IDs are removed from each table seeded below, so
            // reruns start from the same state.
            OracleData.Execute("DELETE FROM PATROLMEN WHERE PATROLMANID IN (33191, 33192)");
            OracleData.Execute("DELETE FROM PHONE WHERE PHONE_ID = 33191");
            OracleData.Execute("DELETE FROM ERRORTYPE WHERE CHECKERR_TYPEID = 33191");
            OracleData.Execute("DELETE FROM PATROLERROR WHERE PATROLERID = 33191");
            OracleData.Execute("DELETE FROM PATROLHISTORY WHERE PATROLERID = 33191");
            OracleData.Execute("DELETE FROM 抄表计划 WHERE 巡检员编号 = 33191");
            OracleData.Execute("INSERT INTO PHONE (PHONE_ID, PHONE_NUMBER) VALUES (33191, '13900033191')");
            // The first reader has a phone and EXIST 1; the second, inserted next, has no phone
            // and EXIST 0.
            OracleData.Execute("INSERT INTO PATROLMEN (PATROLMANID, PHONEID, PATROLMANNAME, PATROLDETAIL, EXIST, DEPARTMENT, PATROLERCODE) VALUES (33191, 33191, '巡检331', '东片', 1, '管网所331', 'xj331')");
            OracleData.Execute("INSERT INTO PATROLMEN (PATROLMANID, PATROLMANNAME, EXIST, DEPARTMENT, PATROLERCODE) VALUES (33192, '巡检331乙', 0, '管网所331', 'xj332')");
            OracleData.Execute("INSERT INTO ERRORTYPE (CHECKERR_TYPEID, CHECKERR_DETAIL) VALUES (33191, '漏水331')");
            // Three errors of one type: two on the first day and one on the next, so the first day
            // counts 2.
            foreach (var error in new[] { "33191|2026-05-04 09:00:00", "33192|2026-05-04 10:00:00", "33193|2026-05-05 09:00:00" })
                OracleData.Execute("INSERT INTO PATROLERROR (PATROLERRID, PATROLERID, PATROLERRTYPEID, ERRTIMESTART) VALUES (:p0, 33191, 33191, to_date(:p1, 'yyyy-mm-dd hh24:mi:ss'))",
                    error.Split('|')[0], error.Split('|')[1]);
            // Taking the last two numbers of each point as x,y, the steps (0,0) to (3,4) to (6,8)
            // are 5 each, giving the distance 10 asserted below.
            OracleData.Execute("INSERT INTO PATROLHISTORY (PATROLERID, PATROLTIME, TRACESTR) VALUES (33191, to_date('2026-05-04 08:00:00', 'yyyy-mm-dd hh24:mi:ss'), :p0)", "1,0,0|2,3,4|3,6,8|");
            // Two plans for the reader, only one with a feedback time, give the "1/2" count; the
            // total is not limited to the day, so an idle day shows "0/2".
            OracleData.Execute("INSERT INTO 抄表计划 (ID, 巡检员编号, 反馈时间) VALUES (33191, 33191, to_date('2026-05-04 11:00:00', 'yyyy-mm-dd hh24:mi:ss'))");
            OracleData.Execute("INSERT INTO 抄表计划 (ID, 巡检员编号) VALUES (33192, 33191)");

            // GetPatrolMen lists readers whatever their EXIST value, since the second reader is
            // found in this list.
            List<XElement> men = Items(Call("GetPatrolMen", ""), "patrolMen");
            XElement man = men.Single(m => Field(m, "PTMen_ID") == "33191");
            Assert.That(Field(man, "PTMen_Name") + "|" + Field(man, "PTMen_PhoneNum") + "|" + Field(man, "PTMen_Dept") + "|" + Field(man, "PTMen_Code") + "|" + Field(man, "PTMen_Exist"),
                Is.EqualTo("巡检331|13900033191|管网所331|xj331|1"));
            // A reader without a phone row gets an empty phone number.
            Assert.That(Field(men.Single(m => Field(m, "PTMen_ID") == "33192"), "PTMen_PhoneNum"), Is.Empty, "no phone");

            // Start and end are the same date, giving a one-day window; the entry for the first
            // reader is picked out.
            Func<string, XElement> day = date => Call("GetPatrolManStatistics", "<start>" + date + "T00:00:00</start><end>" + date + "T00:00:00</end>")
                .Descendants().Where(e => e.Name.LocalName == "PatrolManStatistics").Single(m => Field(m, "PATROLMANID") == "33191");
            XElement worked = day("2026-05-04");
            Assert.That(Field(worked, "PATROLMANNAME") + "|" + Field(worked, "ERRORCOUNT") + "|" + Field(worked, "TRACEDISTANCE") + "|" + Field(worked, "EQUIPMENTCOUNT"),
                Is.EqualTo("巡检331|漏水331:2次|10|1/2"));
            XElement idle = day("2026-05-06");
            Assert.That(Field(idle, "ERRORCOUNT") + "|" + Field(idle, "TRACEDISTANCE") + "|" + Field(idle, "EQUIPMENTCOUNT"), Is.EqualTo("0|0|0/2"));
            // The reader with EXIST 0 is left out of the statistics though GetPatrolMen lists
            // them.
            Assert.That(Call("GetPatrolManStatistics", "<start>2026-05-04T00:00:00</start><end>2026-05-04T00:00:00</end>").Descendants()
                .Where(e => e.Name.LocalName == "PATROLMANID").Select(e => e.Value), Does.Not.Contain("33192"), "no longer a reader");
        }

        [Test]
        public void TableColumnsAreListedWithTheirTypes()
        {
            List<XElement> columns = Items(Call("GetTableColumns", "<tableName>移动抄表执行记录</tableName>"), "tableColumns");
            Dictionary<string, string> types = columns.ToDictionary(c => Field(c, "Name"), c => Field(c, "DataType"));
            // The ID column is left out of the list.
            Assert.That(types.ContainsKey("ID"), Is.False, "numbered by the database");
            // Types are reported as SQL type names rather than the database's own.
            Assert.That(new[] { types["编码"], types["口径"], types["是否缓抄"], types["执行日期"] }, Is.EqualTo(new[] { "varchar", "int", "smallint", "datetime" }));
            Assert.That(Field(columns.First(), "CanBeNull"), Is.EqualTo("true"));
            // An unknown table gives an empty list, not an error reply.
            Assert.That(Items(Call("GetTableColumns", "<tableName>无此表331</tableName>"), "tableColumns"), Is.Empty);
        }

        [Test]
        public void MetersChosenOnTheMapAreFilledFromTheGisTable()
        {
            // The fixed point's row is removed first so the insert can run again on reruns.
            OracleData.Execute("DELETE FROM 在线总表091113总TBL WHERE 本点号 = 'GIS331-1'");
            OracleData.Execute("INSERT INTO 在线总表091113总TBL (本点号, 给水号, 地址, 口径, 编码, 户名, 钢印, 单价) VALUES ('GIS331-1', 'G331', '解放路331号', 25, '331-09-001', '郑十一', 'S331', 3.5)");

            // receivedPlans holds "plan,point,x,y" entries separated by semicolons, here with a
            // trailing one; the second point has no row in the table.
            XElement answer = Call("GenerateWatermeterInfos", "<tableName>在线总表091113总TBL</tableName><receivedPlans>9,GIS331-1,114.5,30.25;9,GIS331-X,114.6,30.3;</receivedPlans>");
            // The result is the plan number taken from the entries, 9.
            Assert.That(Result(answer), Is.EqualTo(9), "the plan");
            XElement meter = Items(answer, "waterMeters").Single();
            // Fields come from the table row, while X and the plan come from the received entry.
            Assert.That(Field(meter, "OriginalNo") + "|" + Field(meter, "XPos") + "|" + Field(meter, "SerialNO") + "|" + Field(meter, "WaterUsername") + "|" + Field(meter, "WMPipeRound") + "|" + Field(meter, "Price") + "|" + Field(meter, "PlanID"),
                Is.EqualTo("GIS331-1|114.5|331-09-001|郑十一|25|3.5|9"));
            // Points with no row in the table are returned in noAuxDataBDHs instead of as meters.
            Assert.That(Items(answer, "noAuxDataBDHs").Select(e => e.Value), Is.EqualTo(new[] { "GIS331-X" }), "not in the GIS table");

            XElement none = Call("GenerateWatermeterInfos", "<tableName>在线总表091113总TBL</tableName><receivedPlans>0,GIS331-1,114.5,30.25</receivedPlans>");
            // Plan 0 yields a result of 0 and no meters, even though the point has a row.
            Assert.That(Result(none), Is.EqualTo(0), "no plan");
            Assert.That(Items(none, "waterMeters"), Is.Empty);
        }
    }
}
