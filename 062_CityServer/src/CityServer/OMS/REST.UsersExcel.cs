using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.Lawer;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace CityServer.OMS
{
    /// <summary>
    /// The users in workbooks (U_): the import template, the import of a filled template, the
    /// export of a department's users and of the login log (用户登录记录表).
    /// </summary>
    public partial class REST
    {
        private static readonly string[] UserColumns = { "部门名称", "登录名", "用户名", "密码", "手机号", "邮箱", "钉钉ID", "微信ID", "备注" };

        private static Stream Workbook(string fileName, string[] header, IEnumerable<string[]> rows)
        {
            var workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet(Path.GetFileNameWithoutExtension(fileName));
            IRow first = sheet.CreateRow(0);
            for (int c = 0; c < header.Length; c++)
                first.CreateCell(c).SetCellValue(header[c]);
            int r = 1;
            foreach (string[] values in rows)
            {
                IRow row = sheet.CreateRow(r++);
                for (int c = 0; c < values.Length; c++)
                    row.CreateCell(c).SetCellValue(values[c] ?? "");
            }
            var stream = new MemoryStream();
            workbook.Write(stream);
            var response = WebOperationContext.Current.OutgoingResponse;
            response.ContentType = "application/vnd.ms-excel";
            response.Headers.Add("Content-Disposition", "attachment; filename=" + Uri.EscapeDataString(fileName));
            return new MemoryStream(stream.ToArray());
        }

        /// <summary>
        /// The workbook to fill in for an import: its columns, no rows.
        /// </summary>
        public Stream U_GetUserListTemplet()
        {
            return Workbook("用户导入模板.xls", UserColumns, new string[0][]);
        }

        /// <summary>
        /// Adds the users of a filled template (the filedata part of a form): each row's user in
        /// the department of that name, unless its login name is taken; the rows that are not
        /// added are listed with why.
        /// </summary>
        public Message U_ImportUserList(Stream requestStream)
        {
            return Run(() =>
            {
                var upload = new HttpMultipartParser(requestStream, "filedata");
                IWorkbook workbook;
                try
                {
                    workbook = WorkbookFactory.Create(new MemoryStream(upload.FileContents));
                }
                catch (Exception ex)
                {
                    return Refuse("不是Excel文件：" + ex.Message);
                }
                ISheet sheet = workbook.GetSheetAt(0);
                var failures = new List<object>();
                int added = 0;
                for (int r = 1; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null)
                        continue;
                    string[] v = Enumerable.Range(0, UserColumns.Length).Select(c => row.GetCell(c) == null ? "" : row.GetCell(c).ToString().Trim()).ToArray();
                    if (v.All(s => s == ""))
                        continue;
                    string ou = DbOper.GetOUID(v[0]);
                    BaseResult result = ou == "" ? Refuse("部门不存在") : AddUser(ou, v[1], v[3], v[2], v[4], v[5], v[6], v[7], v[8], "");
                    if (result.success)
                        added++;
                    else
                        failures.Add(new { row = r + 1, loginName = v[1], reason = result.message });
                }
                return new { success = failures.Count == 0, message = "成功导入" + added + "个用户", added, failures };
            });
        }

        /// <summary>
        /// A department's users as a workbook named after the department.
        /// </summary>
        public Stream U_ExportUserList(string OUID, string OUName)
        {
            if (DbOper.GetOneOUInfo(OUID ?? "").Rows.Count == 0)
                throw new WebFaultException(HttpStatusCode.NotFound);
            var rows = DbOper.GetOneOUUserList(OUID).Rows.Cast<DataRow>().Select(r => new[]
            {
                OUName, Cell(r, "工号"), Cell(r, "名称"), "", Cell(r, "phone"), Cell(r, "email"), Cell(r, "ddid"), Cell(r, "wxid"), Cell(r, "mark")
            });
            return Workbook((string.IsNullOrEmpty(OUName) ? "用户" : OUName) + ".xls", UserColumns, rows);
        }

        /// <summary>
        /// A page of the login log (between two dates and times, by login name, user name, system,
        /// terminal and address; 全部 or nothing: any) as a workbook.
        /// </summary>
        public Stream U_ExportLoginLog(string startDate, string startTime, string endDate, string endTime, string loginName, string userName, string systemType, string terminal, string IP, string start, string limit)
        {
            int s, l;
            DateTime from, to;
            if (!int.TryParse(start, out s) || !int.TryParse(limit, out l)
                || !DateTime.TryParse(startDate + " " + startTime, out from) || !DateTime.TryParse(endDate + " " + endTime, out to))
                throw new WebFaultException(HttpStatusCode.BadRequest);
            DataTable dt = DbOper.GetLogTable(startDate, startTime, endDate, endTime, loginName, userName, systemType, terminal, IP, start, limit);
            var rows = dt.Rows.Cast<DataRow>().Select(r => new[]
            {
                Cell(r, "用户登录名"), Cell(r, "用户名"), Cell(r, "系统类型"), Cell(r, "终端"), Cell(r, "IP"), Cell(r, "登录时间")
            });
            return Workbook("用户登录日志.xls", new[] { "登录名", "用户名", "系统类型", "终端", "IP", "登录时间" }, rows);
        }
    }
}
