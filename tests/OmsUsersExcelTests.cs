/*
 * Tests the OMS service's workbook and directory operations over HTTP. Workbooks fetched from the
 * service are opened with NPOI's HSSF reader, so they must be in the older .xls format; they are
 * then inspected or filled cell by cell, and files go back as hand-built multipart uploads.
 * Departments and users come from the OmsUsersTests helpers, brought in by the static using, and
 * each name carries a GUID fragment so repeated runs on one database don't trip the uniqueness
 * checks. The directory test adds a data-dictionary node inside try and removes it in finally, so
 * later tests start without directory settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NUnit.Framework;
using static CityInterface.Tests.OmsUsersTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 062's OMS service: users in workbooks (template, import, export, the login log) and the
    /// directory (LDAP) settings, bind, login and unit copy (U_).
    /// </summary>
    [TestFixture]
    public class OmsUsersExcelTests
    {
        /// <summary>
        /// Runs once before the fixture's tests, because AddOU needs department 1; EnsureTopOU
        /// inserts it only when absent, so running it here and in OmsUsersTests still leaves one
        /// row.
        /// </summary>
        [OneTimeSetUp]
        public void TopDepartment()
        {
            EnsureTopOU();
        }

        /// <summary>
        /// Reads only the first sheet; bytes that are not an HSSF workbook make the constructor
        /// throw, which fails the calling test.
        /// </summary>
        private static ISheet Sheet(byte[] workbook)
        {
            return new HSSFWorkbook(new MemoryStream(workbook)).GetSheetAt(0);
        }

        /// <summary>
        /// Builds one form-data part named filedata, sent as u.xls, framed by a random boundary so
        /// the file bytes are unlikely to contain it. The body is the head, the raw bytes, then the
        /// closing delimiter with its trailing double dash. GetResponse throws WebException on an
        /// error status, so this serves only calls whose replies, failures included, come back as
        /// JSON with a success status.
        /// </summary>
        private static JToken Upload(string operation, byte[] content)
        {
            string boundary = "----oms" + Guid.NewGuid().ToString("N");
            byte[] head = Encoding.ASCII.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"filedata\"; filename=\"u.xls\"\r\nContent-Type: application/vnd.ms-excel\r\n\r\n");
            byte[] tail = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
            var request = (HttpWebRequest)WebRequest.Create(Site.Root + Service + operation);
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(head, 0, head.Length);
                stream.Write(content, 0, content.Length);
                stream.Write(tail, 0, tail.Length);
            }
            using (var response = (HttpWebResponse)request.GetResponse())
                return JToken.Parse(Site.Read(response));
        }

        [Test]
        public void UsersAreImportedFromTheFilledTemplate()
        {
            // The import reads columns by position, so the header's first three cells are checked
            // before rows are written under them.
            ISheet template = Sheet(Site.GetBytes(Service + "U_GetUserListTemplet"));
            Assert.That(template.GetRow(0).Cells.Select(c => c.StringCellValue).Take(3), Is.EqualTo(new[] { "部门名称", "登录名", "用户名" }));

            string ouName = "导入部" + Guid.NewGuid().ToString("N").Substring(0, 6);
            string ou = AddOU(ouName);
            string taken = "taken" + ou;
            AddUser(ou, taken, "已有");
            // Three rows cover the three outcomes in order: a new login that imports, the login
            // just taken by AddUser, and a department name that exists nowhere; failures must come
            // back in that same row order.
            string[][] rows =
            {
                new[] { ouName, "new" + ou, "新人", "pw", "139" },
                new[] { ouName, taken, "重名", "pw", "" },
                new[] { "没有的部门" + ou, "lost" + ou, "无部门", "pw", "" }
            };
            for (int r = 0; r < rows.Length; r++)
            {
                // Row 0 is the header, so data starts at row 1, and every value, the phone
                // included, is written as a string cell.
                IRow row = template.CreateRow(r + 1);
                for (int c = 0; c < rows[r].Length; c++) row.CreateCell(c).SetCellValue(rows[r][c]);
            }
            var filled = new MemoryStream();
            // The sheet was changed in place, so writing its parent workbook yields the template
            // plus the three new rows.
            template.Workbook.Write(filled);

            JToken imported = Upload("U_ImportUserList", filled.ToArray());
            Assert.That((string)imported["message"], Is.EqualTo("成功导入1个用户"));
            Assert.That(imported["failures"].Select(f => (string)f["reason"]), Is.EqualTo(new[] { "登录名已存在", "部门不存在" }));
            Assert.That((string)Get("U_GetUserByKey?key=new" + ou)["root"].Single()["OUID"], Is.EqualTo(ou));
            // Bytes that are not a workbook must get a JSON message, not an HTTP error, or Upload
            // would throw.
            Assert.That((string)Upload("U_ImportUserList", Encoding.ASCII.GetBytes("not a workbook"))["message"], Does.StartWith("不是Excel文件"));
        }

        [Test]
        public void ADepartmentsUsersAreExported()
        {
            string ou = AddOU("导出部" + Guid.NewGuid().ToString("N").Substring(0, 6));
            AddUser(ou, "ex" + ou, "导出员");
            // OUName carries only the fixed prefix, not the full unique name, so the expected rows
            // must come from OUID alone.
            ISheet sheet = Sheet(Site.GetBytes(Service + "U_ExportUserList?OUID=" + ou + "&OUName=" + Q("导出部")));
            Assert.That(sheet.GetRow(1).GetCell(1).StringCellValue, Is.EqualTo("ex" + ou));
            // Column 4 is the phone, which AddUser always sets to 138.
            Assert.That(sheet.GetRow(1).GetCell(4).StringCellValue, Is.EqualTo("138"));
            // LastRowNum is zero-based: 1 means the header plus exactly one user.
            Assert.That(sheet.LastRowNum, Is.EqualTo(1));
            // An unknown department answers 404 instead of an empty sheet, so the raw response is
            // kept to read its status.
            using (var response = Site.Send("GET", Service + "U_ExportUserList?OUID=999999&OUName=x"))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.NotFound));
        }

        [Test]
        public void TheLoginLogIsExportedByItsFilters()
        {
            // Three rows go straight into the log table: two fall on the filtered day, one for
            // each login, and a third for log.a lies two days later, outside the range.
            string insert = "INSERT INTO 用户登录记录表 (用户登录名, 用户名, 系统类型, 终端, IP, 登录时间) VALUES (@p0, @p1, 'webgis', 'pc', '10.0.0.1', @p2)";
            WorkflowData.Execute(insert, "log.a", "甲", new DateTime(2031, 3, 5, 9, 0, 0));
            WorkflowData.Execute(insert, "log.b", "乙", new DateTime(2031, 3, 5, 10, 0, 0));
            WorkflowData.Execute(insert, "log.a", "甲", new DateTime(2031, 3, 7, 9, 0, 0));
            // The window spans the whole of one day; each call appends its own loginName filter.
            string query = "U_ExportLoginLog?startDate=2031-03-05&startTime=00:00&endDate=2031-03-05&endTime=23:59&userName=&systemType=&terminal=&IP=&start=0&limit=10";
            ISheet sheet = Sheet(Site.GetBytes(Service + query + "&loginName=log.a"));
            // Only one row passes for log.a: its later row lies outside the window and log.b fails
            // the name filter.
            Assert.That(sheet.LastRowNum, Is.EqualTo(1));
            Assert.That(sheet.GetRow(1).GetCell(0).StringCellValue, Is.EqualTo("log.a"));
            // The name given as 全部 acts as no name filter, so both rows of the day come back.
            Assert.That(Sheet(Site.GetBytes(Service + query + "&loginName=" + Q("全部"))).LastRowNum, Is.EqualTo(2));
            // A non-numeric start is answered with 400.
            using (var response = Site.Send("GET", Service + query.Replace("start=0", "start=x") + "&loginName="))
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.BadRequest));
        }

        [Test]
        public void TheDirectorysSettingsAreKeptAndABindWithoutADirectoryIsRefused()
        {
            // The top-level node gets a fixed ID so the finally block can delete it together with
            // any row placed directly under it.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (96231, -1, N'通用配置', '')");
            try
            {
                // Before any add, reading and updating both report the missing-settings message,
                // so an update never creates settings.
                Assert.That((string)Get("U_GetLDAPInfo")["message"], Is.EqualTo("没有LDAP配置"));
                Assert.That((string)Post("U_UpdLDAPRecord", "{\"ip\":\"127.0.0.1\"}")["message"], Is.EqualTo("没有LDAP配置"));
                string settings = "{\"ip\":\"127.0.0.1\",\"port\":\"1\",\"userName\":\"cn=admin\",\"password\":\"pw\",\"rootOU\":\"城市\"}";
                Assert.That((bool)Post("U_AddLDAPRecord", settings)["success"], Is.True);
                // The same add a second time is refused.
                Assert.That((string)Post("U_AddLDAPRecord", settings)["message"], Is.EqualTo("LDAP配置已存在"));
                // The update changes rootOU, and the read below shows userName kept alongside it.
                Assert.That((bool)Post("U_UpdLDAPRecord", settings.Replace("城市", "水务"))["success"], Is.True);
                JToken ldap = Get("U_GetLDAPInfo");
                Assert.That((string)ldap["rootOU"], Is.EqualTo("水务"));
                Assert.That((string)ldap["userName"], Is.EqualTo("cn=admin"));

                // Nothing listens at 127.0.0.1:1: the bind fails, and so do the login and the copy.
                Assert.That((string)Post("U_LDAPVerification", settings)["message"], Is.EqualTo("不能连接到域,请确认输入是否正确!"));
                Assert.That((string)Post("U_Authenticate", "{\"userName\":\"zs\",\"password\":\"pw\"}")["message"], Is.EqualTo("用户名或密码错误"));
                // With ldapInfo left empty the copy still fails to connect, as the stored settings
                // point at port 1.
                Assert.That((string)Get("U_SyncOUInfo?ldapInfo=")["message"], Is.EqualTo("不能连接到域,请确认输入是否正确!"));
            }
            finally
            {
                // Runs even when an assertion fails, so the next run again starts without
                // directory settings.
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = 96231 OR PARENTID = 96231");
            }
        }
    }
}
