/*
 * Data access for three-level safety education. It lists and pages labour worker records, reads
 * and saves the participant list stored on a safety education ledger row, imports participants
 * from an uploaded Excel workbook by matching ID card numbers, and builds a per-worker
 * registration card that it exports as an .xlsx file. Every SQL statement is a string with
 * EscapeSql applied to each interpolated value, run through DataBaseHelper on either the
 * SxgcProjectDB connection (worker table) or the helper's default connection (ledger, user and
 * contract tables). Participants live in one ledger column as a comma list wrapped in leading and
 * trailing commas: SaveParticipantsInfo writes it, and the list, paging and card methods split it
 * or match it with LIKE. Most failures come back through statusCode and errMsg, while the export
 * rethrows.
 */
using CityServer.Lawer;
using CityServer.IxreDex.Model;

using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.CodeDom.Compiler;
using System.Data;
using System.IO;
using System.Web;
using System.Xml;
using System.Diagnostics;
using CityServer.FileDownload;
namespace CityServer.IxreDex.DAL
{
    /// <summary>
    /// Stateless apart from the connection string field, so one instance can serve several calls;
    /// each method runs its own queries and builds a fresh result object.
    /// </summary>
    public class SafetyEDUTOper
    {
        /// <summary>
        /// Read once per instance; it is passed explicitly whenever 劳务人员信息记录表 is queried, while
        /// DataBaseHelper calls without it reach the ledger, FLOW_USERS and 合同信息表 tables.
        /// </summary>
        public string SxgcProjectDB = ConnectionStringManager.GetConnString("SxgcProjectDB");

        /// <summary>
        /// Doubles every single quote so the value stays inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil; null becomes an empty string instead of throwing. The same
        /// doubling is what DataTable.Select expects, which is why the import reuses it there.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Tells whether path resolves to a location inside dirPath after normalising both, so a
        /// relative name containing .. segments that climbs out of the directory is rejected.
        /// </summary>
        private static bool IsPathUnder(string dirPath, string path)
        {
            try
            {
                string baseFull = Path.GetFullPath(dirPath);
                // The trailing separator stops a sibling that shares a prefix, such as
                // ...\UpLoadFilesX\a.xlsx, from passing as being inside ...\UpLoadFiles.
                if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseFull += Path.DirectorySeparatorChar;
                }
                // The comparison ignores case, matching the Windows file system; a path equal to
                // the directory itself without a trailing separator does not count as inside it.
                return Path.GetFullPath(path).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // GetFullPath throws on malformed input such as illegal characters; that is
                // treated as "not inside" so callers reject the path without handling exceptions.
                return false;
            }
        }

        #region 三级安全教育
        /// <summary>
        /// 获取劳务人员信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="info">姓名或者身份证号</param>
        /// <returns></returns>
        public Results<LaoWuManInfoModal> GetLaoWuUserInfoListOfSafety(int pageSize, int pageIndex, string sortFields, string direction, string info)
        {
            Results<LaoWuManInfoModal> re = new Results<LaoWuManInfoModal>();
            // The 是否删除 test keeps rows whose flag is NULL or anything other than '1', so records
            // never marked as deleted are still listed.
            string sql = "select * from 劳务人员信息记录表 where (是否删除 is NULL or 是否删除 <> '1')";
            if (!string.IsNullOrWhiteSpace(info))
            {
                // The same text is matched as a substring of either the name or the ID card
                // number, so a partial ID number also finds the worker.
                sql += " and (姓名 like '%" + EscapeSql(info) + "%' or 身份证号 like '%" + EscapeSql(info) + "%')";
            }

            string err = null;
            // The total is counted on the unpaged, filtered query so the client can compute the
            // page count before the paging wrapper narrows the SQL.
            re.totalRcdNum = DataBaseHelper.GetRecordCount(sql, SxgcProjectDB, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                re.say.statusCode = "0001";
                re.say.errMsg = err;
                return re;
            }

            // Paging is applied only when size, index and a sort field are all given; otherwise
            // every matching row is returned while totalRcdNum still holds the full count.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {

                // Row bounds are 1-based: pageSize 10 and pageIndex 3 give fromIndex 21 and
                // toIndex 31, which GetPagedQuerySql2 receives together with the sort column and a
                // descending flag true only for the exact string "desc".
                int fromIndex = pageSize * (pageIndex - 1) + 1;
                int toIndex = pageSize * pageIndex + 1;
                sql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromIndex, toIndex, direction == "desc");
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, SxgcProjectDB, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                re.say.statusCode = "0001";
                re.say.errMsg = err;
                return re;
            }
            // Each result row is mapped column by column into the model; DBTool converts DBNull
            // and mismatched types, so a missing age or phone does not stop the loop.
            foreach (DataRow dr in dt.Rows)
            {
                LaoWuManInfoModal infoModal = new LaoWuManInfoModal();
                infoModal.userId = DBTool.ToString(dr["用户ID"]);
                infoModal.name = DBTool.ToString(dr["姓名"]);
                infoModal.sex = DBTool.ToString(dr["性别"]);
                infoModal.age = DBTool.ToInt(dr["年龄"]);
                infoModal.IDCard = DBTool.ToString(dr["身份证号"]);
                infoModal.address = DBTool.ToString(dr["户籍地址"]);
                infoModal.date = DBTool.ToString(dr["录入日期"]);
                infoModal.imgUrl = DBTool.ToString(dr["人脸照片"]);
                infoModal.mobile = DBTool.ToString(dr["联系电话"]);

                re.getMe.Add(infoModal);
            }

            return re;
        }
        /// <summary>
        /// 获取三级安全教育参加人员
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Results<LaoWuManInfoModal> GetSafetyEDUTParticipantsList(string ID)
        {
            Results<LaoWuManInfoModal> re = new Results<LaoWuManInfoModal>();
            // The ledger row is read on the default connection by its ID; the deleted test uses a
            // numeric 1 here, unlike the quoted '1' in the paging query.
            string sql = "select * from 安全教育台账表 where (是否删除 <> 1 or 是否删除 is null) and ID='" + EscapeSql(ID) + "'";
            string err = null;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                re.say.errMsg = err;
                re.say.statusCode = "0001";
                return re;
            }
            // An ID that matches no live ledger row returns an error status with an empty list, so
            // the participants column below is only read when a row exists.
            if (dt.Rows.Count == 0)
            {
                re.say.errMsg = "未查询到该记录";
                re.say.statusCode = "0001";
                return re;
            }
            // The stored form ",u1,u2," is trimmed of its outer commas and split, giving
            // ["u1","u2"]; an empty column gives a single empty entry.
            string[] userIds = DBTool.ToString(dt.Rows[0]["参加人员"]).Trim(',').Split(',');
            // Each ID is escaped and re-quoted, so ["u1","u2"] becomes IN ('u1','u2'); deleted
            // workers are left out even if they are still listed on the ledger row.
            sql = "select * from 劳务人员信息记录表 where 用户ID in ('" + string.Join("','", userIds.Select(EscapeSql)) + "') and (是否删除 <> 1 or 是否删除 is null)";
            // Worker rows are read from SxgcProjectDB while the ledger came from the default
            // connection, so the two tables are joined here in code rather than in SQL.
            dt = DataBaseHelper.ExecuteDataTable(sql, SxgcProjectDB, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                re.say.errMsg = err;
                re.say.statusCode = "0001";
                return re;
            }
            foreach (DataRow dr in dt.Rows)
            {
                LaoWuManInfoModal infoModal = new LaoWuManInfoModal();
                infoModal.userId = DBTool.ToString(dr["用户ID"]);
                infoModal.name = DBTool.ToString(dr["姓名"]);
                infoModal.sex = DBTool.ToString(dr["性别"]);
                infoModal.age = DBTool.ToInt(dr["年龄"]);
                infoModal.IDCard = DBTool.ToString(dr["身份证号"]);
                infoModal.address = DBTool.ToString(dr["户籍地址"]);
                infoModal.mobile = DBTool.ToString(dr["联系电话"]);
                infoModal.date = DBTool.ToString(dr["录入日期"]);
                infoModal.imgUrl = DBTool.ToString(dr["人脸照片"]);
                re.getMe.Add(infoModal);
            }
            return re;
        }
        /// <summary>
        /// 保存三级教育参加人员
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Status SaveParticipantsInfo(string userID, string ID)
        {
            Status re = new Status();
            // The ledger row is read without a deleted filter, so participants can still be
            // written to a row that has been flagged as deleted.
            string sql = "select * from 安全教育台账表 where ID='" + EscapeSql(ID) + "'";
            string err = null;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                re.statusCode = "0001";
                re.errMsg = err;
                return re;
            }
            if (dt.Rows.Count == 0)
            {
                re.statusCode = "0001";
                re.errMsg = "未查询到该记录";
                return re;
            }
            // The initiator is stored by display name only; the matching user ID is looked up in
            // FLOW_USERS below and written back next to the participants.
            string userName = DBTool.ToString(dt.Rows[0]["发起人"]);
            // If several users share the initiator's name, the first row returned supplies the ID.
            sql = "select * from FLOW_USERS where 名称='" + EscapeSql(userName) + "'";
            DataTable dtUser = DataBaseHelper.ExecuteDataTable(sql, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                re.statusCode = "0001";
                re.errMsg = err;
                return re;
            }
            if (dtUser.Rows.Count == 0)
            {
                re.statusCode = "0001";
                re.errMsg = "未查询到发起人信息";
                return re;
            }
            // userID is wrapped in leading and trailing commas, so "u1,u2" is stored as ",u1,u2,";
            // this wrapping is what lets GetSafetyCardInfo match one worker with LIKE '%,u1,%'
            // without also matching u10. The whole list is replaced, not merged with earlier
            // participants.
            sql = "update 安全教育台账表 set 参加人员='," + EscapeSql(userID) + ",',发起人ID='" + EscapeSql(DBTool.ToString(dtUser.Rows[0]["用户ID"])) + "' where ID='" + EscapeSql(ID) + "'";
            int count = DataBaseHelper.ExecuteNonQuery(sql, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                re.statusCode = "0001";
                re.errMsg = err;
                return re;
            }
            return re;
        }
        /// <summary>
        /// 导入报名人员
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public Results<string> ImportRepoetManFile(string filePath)
        {
            #region 检查关键输入参数
            Results<string> re = new Results<string>();
            string err = "";
            // The extension test uses a case-insensitive Contains, so any name containing ".xls"
            // anywhere passes; a .xls file that is not OpenXML will still fail when
            // SpreadsheetDocument opens it and end in the catch below.
            if (string.IsNullOrWhiteSpace(filePath) || (!filePath.ToLower().Contains(".xlsx") && !filePath.ToLower().Contains(".xls")))
            {
                re.say.errMsg = "路径不能为空，且只支持xlsx及xls文件";
                re.say.statusCode = "0002";
                return re;
            }
            #endregion
            #region 检查文件
            string excelPath = "";
            // filePath is treated as relative to the upload folder two levels above the
            // application base directory, then checked with IsPathUnder so a name such as
            // ..\..\x.xlsx is refused with status 0002.
            string uploadDirPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UpLoadFiles\\";
            string uploadFilePath = uploadDirPath + filePath;
            if (!IsPathUnder(uploadDirPath, uploadFilePath))
            {
                re.say.errMsg = "文件路径无效";
                re.say.statusCode = "0002";
                return re;
            }
            string appFilePath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\ConfCenter\\app.xml";
            // GetXmlValue runs outside the try block, so a missing app.xml or missing solutionname
            // node throws to the caller instead of returning an error status.
            string solutionName = GetXmlValue(appFilePath, "/configuration/solutionname");
            // A copy under CityTemp\<solution name> with the same relative name takes precedence
            // over the upload folder when it exists and passes the same containment check.
            string tempFileDirPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\CityTemp\\" + solutionName + "\\";
            string tempFilePath = tempFileDirPath + filePath;
            excelPath = uploadFilePath;
            if (IsPathUnder(tempFileDirPath, tempFilePath) && File.Exists(tempFilePath))
            {
                excelPath = tempFilePath;
            }
            #endregion

            List<string> manIdList = new List<string>();
            try
            {
                // One DataTable collects the rows of every sheet in the workbook; each sheet's
                // header row can add new columns, so the sheets are read as one combined table.
                DataTable dt = new DataTable();
                Stopwatch sw = new Stopwatch();
                sw.Start();
                //载入excel  
                using (DocumentFormat.OpenXml.Packaging.SpreadsheetDocument spreadSheerDocument =
                    DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(excelPath, false))
                {
                    //找到WorkbookPart的引用  
                    DocumentFormat.OpenXml.Packaging.WorkbookPart workbookPart = spreadSheerDocument.WorkbookPart;
                    //找到需要的Sheet，并获取该Sheet的Id  
                    IEnumerable<DocumentFormat.OpenXml.Spreadsheet.Sheet> sheets = spreadSheerDocument.WorkbookPart.Workbook.GetFirstChild<DocumentFormat.OpenXml.Spreadsheet.Sheets>().Elements<DocumentFormat.OpenXml.Spreadsheet.Sheet>();
                    // Each Sheet element carries a relationship ID that resolves to its
                    // WorksheetPart; this casting assumes every sheet is a worksheet and not a
                    // chart sheet.
                    foreach (DocumentFormat.OpenXml.Spreadsheet.Sheet sheetId in sheets)
                    {
                        string relationshipId = sheetId.Id.Value;
                        //取得WorksheetPart的引用  
                        DocumentFormat.OpenXml.Packaging.WorksheetPart sheetPart = (DocumentFormat.OpenXml.Packaging.WorksheetPart)spreadSheerDocument.WorkbookPart.GetPartById(relationshipId);
                        DocumentFormat.OpenXml.Spreadsheet.Worksheet workSheet = sheetPart.Worksheet;
                        DocumentFormat.OpenXml.Spreadsheet.SheetData sheetDataReader = (DocumentFormat.OpenXml.Spreadsheet.SheetData)workSheet.GetFirstChild<DocumentFormat.OpenXml.Spreadsheet.SheetData>();
                        DocumentFormat.OpenXml.Spreadsheet.Row[] sheetRows = sheetDataReader.Descendants<DocumentFormat.OpenXml.Spreadsheet.Row>().ToArray<DocumentFormat.OpenXml.Spreadsheet.Row>();

                        int cellCount = sheetRows.Count();
                        sw.Restart();
                        // Empty sheets are skipped before ElementAt(0) would fail on the header
                        // row.
                        if (sheetRows.Length == 0)
                        {
                            continue;
                        }

                        //取得所有的column  
                        foreach (DocumentFormat.OpenXml.Spreadsheet.Cell cell in sheetRows.ElementAt(0))
                        {
                            // Header cells go through GetCellValue so shared-string headers yield
                            // their text; a repeated header name is added only once, and later
                            // sheets reuse existing columns.
                            string columnName = GetCellValue(spreadSheerDocument, cell);
                            if (!dt.Columns.Contains(columnName))
                            {
                                dt.Columns.Add(columnName);
                            }
                        }
                        //取得值  
                        for (int i = 1; i < sheetRows.Count(); i++)
                        {
                            // Data starts at the sheet's second row; every data row becomes one
                            // DataTable row even when all of its cells are blank.
                            DataRow tempRow = dt.NewRow();
                            // Values are placed by the cell's position among the row's stored
                            // cells, not by its column reference, so the j-th stored cell fills
                            // column j; a row with more stored cells than columns throws and is
                            // reported by the catch as an error status.
                            for (int j = 0; j < sheetRows[i].Descendants<DocumentFormat.OpenXml.Spreadsheet.Cell>().Count(); j++)
                            {
                                tempRow[j] = GetCellValue(spreadSheerDocument, sheetRows[i].Descendants<DocumentFormat.OpenXml.Spreadsheet.Cell>().ElementAt(j));
                            }
                            dt.Rows.Add(tempRow);
                        }
                    }
                }
                #region 处理导入excel数据
                // dt is never null here; the test fails when every sheet was empty or held only a
                // header row.
                if (dt == null || dt.Rows.Count < 1)
                {
                    re.say.statusCode = "0001";
                    re.say.errMsg = "获取数据失败！";
                    return re;
                }
                // All live workers are loaded once and matched in memory, avoiding one query per
                // spreadsheet row.
                string selectManSql = "select * from 劳务人员信息记录表 where 是否删除 is null or 是否删除<>1";
                DataTable manIdDt = DataBaseHelper.ExecuteDataTable(selectManSql, SxgcProjectDB, out err);
                if (!string.IsNullOrWhiteSpace(err))
                {
                    re.say.errMsg = err;
                    re.say.statusCode = "0001";
                    return re;
                }

                foreach (DataRow sheetDr in dt.Rows)
                {
                    #region 校验必填
                    //身份证号
                    string idCard = DBTool.ToString(sheetDr["身份证号"]);
                    // Reading 身份证号 throws when no sheet has that header, which the catch reports;
                    // rows with a blank ID card are skipped.
                    if (!string.IsNullOrWhiteSpace(idCard))
                    {
                        // DataTable.Select uses expression syntax, in which a doubled quote also
                        // escapes a quote, so EscapeSql works here too; matching is by the exact
                        // ID card text.
                        DataRow[] manDrs = manIdDt.Select("身份证号='" + EscapeSql(idCard) + "'");
                        if (manDrs.Length > 0)
                        {
                            // Only the first match is taken; a worker listed twice in the workbook
                            // is added twice, and unknown ID cards are dropped without notice.
                            manIdList.Add(DBTool.ToString(manDrs[0]["用户ID"]));
                        }
                    }
                }
                // The result is a list of user IDs, not worker models; callers are expected to
                // pass them on, for example joined into SaveParticipantsInfo.
                re.getMe = manIdList;
                #endregion
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure while opening or parsing the workbook, or a missing column, becomes
                // status 0001 with the exception message.
                re.say.statusCode = "0001";
                re.say.errMsg = ex.Message;
                return re;
            }
            return re;
        }

        /// <summary>
        /// Loads the XML file at path and returns the inner XML of the first node matched by the
        /// XPath expression in xmlStr.
        /// </summary>
        public string GetXmlValue(string path, string xmlStr)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Comments are skipped while loading so they cannot be read as part of the returned
            // value.
            var settings = new XmlReaderSettings() { IgnoreComments = true };
            XmlReader reader = XmlReader.Create(path, settings);
            xmlDoc.Load(reader);
            XmlNode nodes = xmlDoc.SelectSingleNode(xmlStr);
            // When the XPath matches nothing, SelectSingleNode returns null and this line throws a
            // NullReferenceException.
            return nodes.InnerXml;
        }
        /// <summary>
        /// Returns a cell's display text as a string: shared-string cells are resolved through the
        /// workbook's shared string table, and every other type comes back as the raw stored value.
        /// </summary>
        public static string GetCellValue(DocumentFormat.OpenXml.Packaging.SpreadsheetDocument document, DocumentFormat.OpenXml.Spreadsheet.Cell cell)
        {
            //获得SharedStringTablePart，如果这个工作表没有包含任何的string，那么它将为Null
            DocumentFormat.OpenXml.Packaging.SharedStringTablePart stringTablePart = document.WorkbookPart.SharedStringTablePart;
            // A cell with no value element, such as a styled but empty cell, yields an empty
            // string.
            string value = cell.CellValue != null ? cell.CellValue.InnerXml : "";

            if (cell.DataType != null && cell.DataType.Value == DocumentFormat.OpenXml.Spreadsheet.CellValues.SharedString)
            {
                // For shared strings the stored value is an index into the table: a value of 3
                // returns the text of the fourth entry. A non-numeric value makes Int32.Parse
                // throw.
                return stringTablePart.SharedStringTable.ChildElements[Int32.Parse(value)].InnerText;
            }
            else
            {
                // Numbers, booleans and formulas' cached results come back as stored, so a date
                // cell returns its serial number rather than formatted text.
                return value;
            }
        }
        /// <summary>
        /// 获取报名人员信息
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public Results<LaoWuManInfoModal> GetRepoetManInfo(string ID, int pageIndex, int pageSize, string info)
        {
            Results<LaoWuManInfoModal> re = new Results<LaoWuManInfoModal>();
            string err = "";
            // The ledger row is read without a deleted filter, and the list below also includes
            // workers marked as deleted, unlike GetSafetyEDUTParticipantsList.
            string sql = "select * from 安全教育台账表 where ID='" + EscapeSql(ID) + "'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                re.say.statusCode = "0001";
                re.say.errMsg = err;
                return re;
            }
            string manIdStr = DBTool.ToString(dt.Rows[0]["参加人员"]);
            // Same decoding as in GetSafetyEDUTParticipantsList: ",u1,u2," gives ["u1","u2"].
            string[] manIds = manIdStr.Trim(',').Split(',');
            // The optional text filter is appended below with AND, so it narrows within the
            // ledger's participants and never reaches other workers.
            sql = "select * from 劳务人员信息记录表 where 用户ID in ('" + string.Join("','", manIds.Select(EscapeSql)) + "')";
            if (!string.IsNullOrWhiteSpace(info))
            {
                sql += " and (姓名 like '%" + EscapeSql(info) + "%' or 身份证号 like '%" + EscapeSql(info) + "%')";
            }
            // The count is taken before paging, so totalRcdNum covers all matching participants.
            re.totalRcdNum = DataBaseHelper.GetRecordCount(sql, SxgcProjectDB, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                re.say.statusCode = "0001";
                re.say.errMsg = err;
                return re;
            }
            // Unlike the first list method, no sort field is required from the caller; pages are
            // always ordered by name ascending.
            if (pageSize > 0 && pageIndex > 0)
            {
                int fromIndex = pageSize * (pageIndex - 1) + 1;
                int toIndex = pageSize * pageIndex + 1;
                // pageIndex 2 with pageSize 20 requests bounds 21 and 41 from GetPagedQuerySql2.
                sql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, "姓名", fromIndex, toIndex, false);
            }

            // The page is read from SxgcProjectDB like the count, so both come from the same
            // worker table.
            DataTable manDt = DataBaseHelper.ExecuteDataTable(sql, SxgcProjectDB, out err);
            foreach (DataRow dr in manDt.Rows)
            {
                LaoWuManInfoModal infoModal = new LaoWuManInfoModal();
                infoModal.userId = DBTool.ToString(dr["用户ID"]);
                infoModal.name = DBTool.ToString(dr["姓名"]);
                infoModal.sex = DBTool.ToString(dr["性别"]);
                infoModal.age = DBTool.ToInt(dr["年龄"]);
                infoModal.IDCard = DBTool.ToString(dr["身份证号"]);
                infoModal.address = DBTool.ToString(dr["户籍地址"]);
                infoModal.imgUrl = DBTool.ToString(dr["人脸照片"]);
                infoModal.mobile = DBTool.ToString(dr["联系电话"]);
                re.getMe.Add(infoModal);
            }
            return re;
        }
        /// <summary>
        /// 获取三级安全教育登记卡信息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public Results<SafetyCardModal> GetSafetyCardInfo(string userID)
        {
            Results<SafetyCardModal> re = new Results<SafetyCardModal>();
            SafetyCardModal safetyCard = new SafetyCardModal();
            string err = "";
            //①先查询用户信息
            string sql = "select * from 劳务人员信息记录表 where 用户ID='" + EscapeSql(userID) + "' and (是否删除 is null or 是否删除 <> 1)";
            // Step one reads the worker itself; the card's header and the later lookups both
            // depend on this row.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, SxgcProjectDB, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                re.say.statusCode = "0001";
                re.say.errMsg = err;
                return re;
            }
            LaoWuManInfoModal laoWuMan = new LaoWuManInfoModal();
            // The first matching row supplies the worker details; user IDs are expected to be
            // unique in this table.
            laoWuMan.userId = DBTool.ToString(dt.Rows[0]["用户ID"]);
            laoWuMan.name = DBTool.ToString(dt.Rows[0]["姓名"]);
            laoWuMan.sex = DBTool.ToString(dt.Rows[0]["性别"]);
            laoWuMan.age = DBTool.ToInt(dt.Rows[0]["年龄"]);
            laoWuMan.IDCard = DBTool.ToString(dt.Rows[0]["身份证号"]);
            laoWuMan.address = DBTool.ToString(dt.Rows[0]["户籍地址"]);
            laoWuMan.date = DBTool.ToString(dt.Rows[0]["录入日期"]);
            laoWuMan.imgUrl = DBTool.ToString(dt.Rows[0]["人脸照片"]);
            laoWuMan.mobile = DBTool.ToString(dt.Rows[0]["联系电话"]);
            safetyCard.userInfo = laoWuMan;
            //②查询教育记录
            sql = "select * from 安全教育台账表 where 教育日期 is not null and 教育日期 <> ''" +
                " and (是否删除 <> 1 or 是否删除 is null) and 参加人员 like '%," + EscapeSql(laoWuMan.userId) + ",%' ";
            // Ledger rows count only when they have an education date and list this user between
            // commas, so ",u1,u12," matches u1 and u12 separately.
            DataTable eduDt = DataBaseHelper.ExecuteDataTable(sql, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                re.say.statusCode = "0001";
                re.say.errMsg = err;
                return re;
            }
            // Records are sorted into three lists by the ledger's 安全教育级别 text, which the export
            // prints as separate sections in this order.
            List<EDUTRecordModal> companyLevel = new List<EDUTRecordModal>();
            List<EDUTRecordModal> projectLevel = new List<EDUTRecordModal>();
            List<EDUTRecordModal> teamLevel = new List<EDUTRecordModal>();

            foreach (DataRow dr in eduDt.Rows)
            {
                EDUTRecordModal record = new EDUTRecordModal();
                record.man = DBTool.ToString(dr["教育主体"]);
                record.date = DBTool.ToString(dr["教育日期"]);
                record.duration = DBTool.ToDouble(dr["教育时长"]);
                record.sheet = DBTool.ToString(dr["签到表"]);
                record.photo = DBTool.ToString(dr["现场图片"]);

                // Only the three exact level texts are recognised; a record with any other or
                // empty level is left out of the card.
                switch (DBTool.ToString(dr["安全教育级别"]))
                {
                    case "公司级":
                        companyLevel.Add(record);
                        break;
                    case "项目级":
                        projectLevel.Add(record);
                        break;
                    case "班组级":
                        teamLevel.Add(record);
                        break;
                }
            }
            // Any level with no records keeps an empty list rather than null, which the export
            // relies on when counting and looping.
            safetyCard.companyLevel = companyLevel;
            safetyCard.projectLevel = projectLevel;
            safetyCard.teamLevel = teamLevel;
            //②查询证件
            string docSql = "select * from 合同信息表 where 用户名称='" + EscapeSql(laoWuMan.name) + "' and 文件类型='证件'";
            // Certificates are found by the worker's name, not by user ID, so two workers with the
            // same name share the same certificate entries.
            DataTable docDt = DataBaseHelper.ExecuteDataTable(docSql, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                re.say.statusCode = "0001";
                re.say.errMsg = err;
                return re;
            }
            // Type and path lists are filled together, so the n-th entry of documents belongs with
            // the n-th entry of documentsPath.
            List<string> docType = new List<string>();
            List<string> docPath = new List<string>();
            foreach (DataRow dr in docDt.Rows)
            {
                docType.Add(DBTool.ToString(dr["证件类型"]));
                docPath.Add(DBTool.ToString(dr["文件"]));
            }
            // Both lists are flattened to comma-joined strings; the export splits them again, so a
            // comma inside a certificate type or path would shift the pairing.
            safetyCard.documents = string.Join(",", docType);
            safetyCard.documentsPath = string.Join(",", docPath);
            re.getMe.Add(safetyCard);
            return re;
        }
        /// <summary>
        /// 导出三级安全教育登记表
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public Results<string> ExportSafetyCard(string userID)
        {
            // Writes the registration card for one worker into an .xlsx file under the download
            // folder and returns the file's path relative to the application's parent directory.
            Results<string> re = new Results<string>();
            // Errors from GetSafetyCardInfo leave this list empty, so indexing it below throws and
            // reaches the catch at the end.
            List<SafetyCardModal> safetyCardList = this.GetSafetyCardInfo(userID).getMe;
            try
            {
                // The card layout uses seven columns, 0 to 6, throughout; merged regions and
                // picture anchors all assume that width.
                NPOI.XSSF.UserModel.XSSFWorkbook workBook = new NPOI.XSSF.UserModel.XSSFWorkbook();
                NPOI.SS.UserModel.ISheet sheet = workBook.CreateSheet("labelName");

                // This centered, wrapping style is applied later to every cell from row 1 onward
                // during the column-width pass.
                NPOI.SS.UserModel.ICellStyle cellStyle = sheet.Workbook.CreateCellStyle();
                cellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center; //水平居中  
                cellStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center; //垂直居中
                cellStyle.WrapText = true;

                #region 设置列标题
                NPOI.SS.UserModel.IRow row = sheet.CreateRow(0);
                row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("建筑工人三级安全教育登记卡");     //设置字符串
                // The title spans the full card width of columns 0 to 6.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(0, 0, 0, 6));
                row.Height = 600;

                row = sheet.CreateRow(1);
                row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("编号：");
                row.CreateCell(1, NPOI.SS.UserModel.CellType.String).SetCellValue("1111111");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(1, 1, 1, 6));
                #endregion

                // All later sections read the single card at index 0.
                LaoWuManInfoModal userInfo = safetyCardList[0].userInfo;
                #region 设置基本信息
                row = sheet.CreateRow(2);
                row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("姓名");
                row.CreateCell(1, NPOI.SS.UserModel.CellType.String).SetCellValue(userInfo.name);
                row.CreateCell(2, NPOI.SS.UserModel.CellType.String).SetCellValue("性别");
                row.CreateCell(3, NPOI.SS.UserModel.CellType.String).SetCellValue(userInfo.sex);
                row.CreateCell(4, NPOI.SS.UserModel.CellType.String).SetCellValue("年龄");
                row.CreateCell(5, NPOI.SS.UserModel.CellType.String).SetCellValue(userInfo.age);
                row.CreateCell(6, NPOI.SS.UserModel.CellType.String).SetCellValue("照片");
                // Column 6 of rows 2 to 5 is merged into one tall cell beside the basic details.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(2, 5, 6, 6));

                row = sheet.CreateRow(3);
                row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("户籍");
                row.CreateCell(1, NPOI.SS.UserModel.CellType.String).SetCellValue(userInfo.address);
                // Address, ID card number and card date each span columns 1 to 5, stopping at the
                // merged column 6.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(3, 3, 1, 5));

                row = sheet.CreateRow(4);
                row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("身份证号码");
                row.CreateCell(1, NPOI.SS.UserModel.CellType.String).SetCellValue(userInfo.IDCard);
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(4, 4, 1, 5));

                row = sheet.CreateRow(5);
                row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("建卡日期");
                row.CreateCell(1, NPOI.SS.UserModel.CellType.String).SetCellValue(userInfo.date);
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(5, 5, 1, 5));

                // The held certificates span columns 1 to 6, since the merged column 6 ends at row
                // 5.
                row = sheet.CreateRow(6);
                row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("持有证件");
                row.CreateCell(1, NPOI.SS.UserModel.CellType.String).SetCellValue(safetyCardList[0].documents);
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(6, 6, 1, 6));
                #endregion

                #region 设置教育记录
                #region 先设置标题
                // Columns 1 to 3 hold the fixed course content, and 4 to 6 the date, hours and
                // trainer of each record.
                row = sheet.CreateRow(7);
                row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("三级教育");
                row.CreateCell(1, NPOI.SS.UserModel.CellType.String).SetCellValue("内容");
                row.CreateCell(4, NPOI.SS.UserModel.CellType.String).SetCellValue("教育日期");
                row.CreateCell(5, NPOI.SS.UserModel.CellType.String).SetCellValue("教育时长");
                row.CreateCell(6, NPOI.SS.UserModel.CellType.String).SetCellValue("教育主体");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(7, 7, 1, 3));
                #endregion
                // rowIndex always points at the row currently being filled; each level section
                // moves it forward by its record count plus its total row.
                int rowIndex = 8;
                #region 公司级
                row = sheet.CreateRow(8);
                row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("公司级");
                row.CreateCell(1, NPOI.SS.UserModel.CellType.String).SetCellValue("1、《建筑法》、《安全生产法》、《建设施工安全生产管理条例》等安全生产法规、标准；" +
                    " 2、本单位施工过程及安全生产规章制度，安全纪律； 3、本单位安全生产形势及历史上发生的重大事故及应吸取的教训；" +
                    " 4、发生事故后如何抢救伤员、排险、保护现场和及时进行报告； 5、其它相关内容。");
                // The level label and content are merged down over one row per record plus the
                // total row: with 2 company records, rows 8 to 10 are merged.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(8, 8 + safetyCardList[0].companyLevel.Count, 1, 3));
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(8, 8 + safetyCardList[0].companyLevel.Count, 0, 0));
                // Each level collects its total hours and the site photo URLs of its records, used
                // for the total row and the picture blocks further down.
                double totalHour1 = 0;
                List<string> photoUrl1 = new List<string>();
                foreach (EDUTRecordModal record in safetyCardList[0].companyLevel)
                {
                    // Every comma-separated entry is kept, including empty ones from an empty
                    // column; those are passed on to FetchFile later.
                    string[] photo = record.photo.Split(',');
                    foreach (string url in photo)
                    {
                        photoUrl1.Add(url);
                    }
                    totalHour1 += record.duration;
                    // Records go into columns 4 to 6 of the current row, which is also the row
                    // where the merged label begins.
                    row.CreateCell(4, NPOI.SS.UserModel.CellType.String).SetCellValue(record.date);
                    row.CreateCell(5, NPOI.SS.UserModel.CellType.String).SetCellValue(record.duration + "小时");
                    row.CreateCell(6, NPOI.SS.UserModel.CellType.String).SetCellValue(record.man);
                    // A new row is created after every record, so the loop always ends on a fresh
                    // row that becomes the total row; with no records the total sits on the
                    // label's own row.
                    rowIndex++;
                    row = sheet.CreateRow(rowIndex);
                }
                // With records of 1.5 and 2 hours this writes 合计：3.5小时, merged across columns 4 to
                // 6.
                row.CreateCell(4, NPOI.SS.UserModel.CellType.String).SetCellValue("合计：" + totalHour1 + "小时");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex, 4, 6));
                #endregion
                // The next level starts on the row after the previous total row.
                rowIndex++;

                #region 项目级
                row = sheet.CreateRow(rowIndex);
                row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("项目部级");
                row.CreateCell(1, NPOI.SS.UserModel.CellType.String).SetCellValue("1、本单位施工特点及施工安全基本知识；" +
                    " 2、本单位（包括施工、生产现场）安全生产制度、规定及安全注意事项； 3、本工种的安全技术操作规程；" +
                    " 4、高处作业、机械设备、电气安全基础知识； 5、防火、防毒、防尘、防爆知识及紧急情况安全处置和安全疏散知识；" +
                    " 6、防护用品发放标准及防护用品、用具使用的基本知识； 7、其它相关内容。");
                // Same merging as the company level, starting at the current rowIndex instead of
                // the fixed row 8.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex + safetyCardList[0].projectLevel.Count, 1, 3));
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex + safetyCardList[0].projectLevel.Count, 0, 0));
                // The project level repeats the company-level steps on its own totals and photo
                // list.
                double totalHour2 = 0;
                List<string> photoUrl2 = new List<string>();
                foreach (EDUTRecordModal record in safetyCardList[0].projectLevel)
                {
                    string[] photo = record.photo.Split(',');
                    foreach (string url in photo)
                    {
                        photoUrl2.Add(url);
                    }
                    totalHour2 += record.duration;
                    row.CreateCell(4, NPOI.SS.UserModel.CellType.String).SetCellValue(record.date);
                    row.CreateCell(5, NPOI.SS.UserModel.CellType.String).SetCellValue(record.duration + "小时");
                    row.CreateCell(6, NPOI.SS.UserModel.CellType.String).SetCellValue(record.man);
                    rowIndex++;
                    row = sheet.CreateRow(rowIndex);
                }
                row.CreateCell(4, NPOI.SS.UserModel.CellType.String).SetCellValue("合计：" + totalHour2 + "小时");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex, 4, 6));
                #endregion
                rowIndex++;

                #region 班组级
                // The team level repeats the same pattern once more and leaves rowIndex on its
                // total row.
                row = sheet.CreateRow(rowIndex);
                row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("班组级");
                row.CreateCell(1, NPOI.SS.UserModel.CellType.String).SetCellValue("1、本班组作业特点及安全操作规程；" +
                    " 2、班组安全活动制度及纪律； 3、爱护和正确使用安全防护装置（设施）及个人劳动防护用品；" +
                    " 4、本岗位易发生事故的不安全因素及其防护对策； 5、本岗位的作业环境及使用机械设备、工具的安全要求； 6、其它相关内容。");
                // Label and content span the team records plus their total row, as in the two
                // sections above.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex + safetyCardList[0].teamLevel.Count, 1, 3));
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex + safetyCardList[0].teamLevel.Count, 0, 0));
                double totalHour3 = 0;
                List<string> photoUrl3 = new List<string>();
                foreach (EDUTRecordModal record in safetyCardList[0].teamLevel)
                {
                    string[] photo = record.photo.Split(',');
                    foreach (string url in photo)
                    {
                        photoUrl3.Add(url);
                    }
                    totalHour3 += record.duration;
                    row.CreateCell(4, NPOI.SS.UserModel.CellType.String).SetCellValue(record.date);
                    row.CreateCell(5, NPOI.SS.UserModel.CellType.String).SetCellValue(record.duration + "小时");
                    row.CreateCell(6, NPOI.SS.UserModel.CellType.String).SetCellValue(record.man);
                    rowIndex++;
                    row = sheet.CreateRow(rowIndex);
                }
                row.CreateCell(4, NPOI.SS.UserModel.CellType.String).SetCellValue("合计：" + totalHour3 + "小时");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex, 4, 6));
                #endregion
                // Moves past the team total to the remarks row.
                rowIndex++;
                #endregion

                #region 生成备注和证件
                // The remarks row is left empty and spans columns 1 to 6.
                row = sheet.CreateRow(rowIndex);
                row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("备注");
                row.CreateCell(1, NPOI.SS.UserModel.CellType.String).SetCellValue("");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex, 1, 6));
                rowIndex++;

                // Two empty rows separate the remarks from the certificate pictures.
                row = sheet.CreateRow(rowIndex);
                row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("");
                rowIndex++;
                row = sheet.CreateRow(rowIndex);
                row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("");
                rowIndex++;
                row = sheet.CreateRow(rowIndex);
                row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("证件照片");
                // documents and documentsPath come from the same rows in GetSafetyCardInfo, so
                // their entries stay in the same order.
                string[] docs = safetyCardList[0].documents.Split(',');
                // Empty paths are removed here but empty document types are not, so docs can be
                // longer than docPaths.
                string[] docPaths = safetyCardList[0].documentsPath.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // Integer division sizes the block: 7 documents give 7/6 = 1, so the label merge
                // spans two rows and the row height becomes 200 points.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex + DBTool.ToInt(docs.Length / 6), 1, 1));
                row.HeightInPoints = 100 * (DBTool.ToInt(docs.Length / 6) + 1);

                // Pictures are laid out by their order: startColum is (i+1) mod 7, so i = 0 to 5
                // land in columns 1 to 6, i = 6 lands in column 0, and then rowIndex moves to the
                // next row.
                for (int i = 0; i < docPaths.Length; i++)
                {
                    int startColum = (i + 1) % 7;
                    // The stored path is appended directly to ...\UpLoadFiles, so it must begin
                    // with a backslash; a missing file makes ReadAllBytes throw, which ends the
                    // whole export.
                    byte[] buffer = File.ReadAllBytes(Directory.GetParent(Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UpLoadFiles" + docPaths[i]);//通过路径读出这个文件
                    // Every picture is registered as PNG whatever the file actually contains.
                    int index = workBook.AddPicture(buffer, NPOI.SS.UserModel.PictureType.PNG);//读取并添加到excel文档中
                    // CreateDrawingPatriarch is called on each picture and returns the sheet's
                    // drawing, so all pictures are placed on the same drawing layer.
                    NPOI.XSSF.UserModel.XSSFDrawing drawing = (NPOI.XSSF.UserModel.XSSFDrawing)sheet.CreateDrawingPatriarch();//初始化
                    //前四个参数表示到单元格边框的边距
                    //(i + 1) % 7 表示起始列，每7张换一行，控制图片大小
                    //rowIndex, rowIndex + 1 表示起始行和结束行
                    NPOI.XSSF.UserModel.XSSFClientAnchor anchor = new NPOI.XSSF.UserModel.XSSFClientAnchor(0, 0, 100, 100, startColum, rowIndex, startColum + 1, rowIndex + 1);
                    NPOI.XSSF.UserModel.XSSFPicture pict = (NPOI.XSSF.UserModel.XSSFPicture)drawing.CreatePicture(anchor, index);//OK，将图片添加到excel对象中.完成.
                    // After the seventh picture of a row the anchor row moves down, matching the
                    // column wrap described above.
                    if ((i + 1) % 7 == 0)
                        rowIndex++;
                }
                // Moves past the last picture row, even when that row is only partly filled.
                rowIndex++;
                #endregion

                #region 生成公司级教育签到表图片
                // Each sign-in picture block is written only when its level has at least one photo
                // entry, so an empty level adds no rows.
                if (photoUrl1.Count > 0)
                {
                    row = sheet.CreateRow(rowIndex);
                    row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("公司级教育签到表");
                    // Sized like the certificate block: 13 photos give 13/6 = 2, a three-row merge
                    // and a height of 300 points.
                    sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex + DBTool.ToInt(photoUrl1.Count / 6), 1, 1));
                    row.HeightInPoints = 100 * (DBTool.ToInt(photoUrl1.Count / 6) + 1);
                    for (int i = 0; i < photoUrl1.Count; i++)
                    {
                        int startColum = (i + 1) % 7;
                        // Photos are fetched through FileCenter by their stored URL rather than
                        // from the local upload folder; a null stream skips that photo.
                        Stream buffer = FileCenter.FetchFile(photoUrl1[i]);
                        if (buffer != null)
                        {
                            // The stream's Length sizes the buffer, so the stream must report its
                            // length, and the whole image is read in one Read call.
                            byte[] imgbyte = new byte[buffer.Length];
                            buffer.Read(imgbyte, 0, imgbyte.Length);
                            int index = workBook.AddPicture(imgbyte, NPOI.SS.UserModel.PictureType.PNG);//读取并添加到excel文档中
                            NPOI.XSSF.UserModel.XSSFDrawing drawing = (NPOI.XSSF.UserModel.XSSFDrawing)sheet.CreateDrawingPatriarch();//初始化
                            // These anchors use offsets of 100 in both start and end, unlike the
                            // certificate pictures, which begin at 0,0.
                            NPOI.XSSF.UserModel.XSSFClientAnchor anchor = new NPOI.XSSF.UserModel.XSSFClientAnchor(100, 100, 100, 100, startColum, rowIndex, startColum + 1, rowIndex + 1);
                            NPOI.XSSF.UserModel.XSSFPicture pict = (NPOI.XSSF.UserModel.XSSFPicture)drawing.CreatePicture(anchor, index);//OK，将图片添加到excel对象中.完成.
                            if ((i + 1) % 7 == 0)
                                rowIndex++;
                        }
                    }
                    // The project and team sign-in blocks below repeat this block with their own
                    // photo lists and labels.
                    rowIndex++;
                }
                #endregion

                #region 生成项目级级教育签到表图片
                // Same layout as the company block, for the project-level photos.
                if (photoUrl2.Count > 0)
                {
                    row = sheet.CreateRow(rowIndex);
                    row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("项目部级教育签到表");
                    sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex + DBTool.ToInt(photoUrl2.Count / 6), 1, 1));
                    row.HeightInPoints = 100 * (DBTool.ToInt(photoUrl2.Count / 6) + 1);
                    for (int i = 0; i < photoUrl2.Count; i++)
                    {
                        int startColum = (i + 1) % 7;
                        Stream buffer = FileCenter.FetchFile(photoUrl2[i]);
                        if (buffer != null)
                        {
                            byte[] imgbyte = new byte[buffer.Length];
                            buffer.Read(imgbyte, 0, imgbyte.Length);
                            int index = workBook.AddPicture(imgbyte, NPOI.SS.UserModel.PictureType.PNG);//读取并添加到excel文档中
                            NPOI.XSSF.UserModel.XSSFDrawing drawing = (NPOI.XSSF.UserModel.XSSFDrawing)sheet.CreateDrawingPatriarch();//初始化
                            NPOI.XSSF.UserModel.XSSFClientAnchor anchor = new NPOI.XSSF.UserModel.XSSFClientAnchor(100, 100, 100, 100, startColum, rowIndex, startColum + 1, rowIndex + 1);
                            NPOI.XSSF.UserModel.XSSFPicture pict = (NPOI.XSSF.UserModel.XSSFPicture)drawing.CreatePicture(anchor, index);//OK，将图片添加到excel对象中.完成.
                            if ((i + 1) % 7 == 0)
                                rowIndex++;
                        }
                    }
                    rowIndex++;
                }
                #endregion

                #region 生成班组级教育签到表图片
                // Same layout as the company block, for the team-level photos.
                if (photoUrl3.Count > 0)
                {
                    row = sheet.CreateRow(rowIndex);
                    row.CreateCell(0, NPOI.SS.UserModel.CellType.String).SetCellValue("班组级教育签到表");
                    sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(rowIndex, rowIndex + DBTool.ToInt(photoUrl3.Count / 6), 1, 1));
                    row.HeightInPoints = 100 * (DBTool.ToInt(photoUrl3.Count / 6) + 1);
                    for (int i = 0; i < photoUrl3.Count; i++)
                    {
                        int startColum = (i + 1) % 7;
                        Stream buffer = FileCenter.FetchFile(photoUrl3[i]);
                        if (buffer != null)
                        {
                            byte[] imgbyte = new byte[buffer.Length];
                            buffer.Read(imgbyte, 0, imgbyte.Length);
                            int index = workBook.AddPicture(imgbyte, NPOI.SS.UserModel.PictureType.PNG);//读取并添加到excel文档中
                            NPOI.XSSF.UserModel.XSSFDrawing drawing = (NPOI.XSSF.UserModel.XSSFDrawing)sheet.CreateDrawingPatriarch();//初始化
                            NPOI.XSSF.UserModel.XSSFClientAnchor anchor = new NPOI.XSSF.UserModel.XSSFClientAnchor(100, 100, 100, 100, startColum, rowIndex, startColum + 1, rowIndex + 1);
                            NPOI.XSSF.UserModel.XSSFPicture pict = (NPOI.XSSF.UserModel.XSSFPicture)drawing.CreatePicture(anchor, index);//OK，将图片添加到excel对象中.完成.
                            if ((i + 1) % 7 == 0)
                                rowIndex++;
                        }
                    }
                    rowIndex++;
                }
                #endregion

                #region 格式设置
                //单元格样式和字体设置 
                NPOI.SS.UserModel.ICellStyle cellStyleTitle = sheet.Workbook.CreateCellStyle();
                // The title gets its own centered, wrapping style with a larger bold font so it
                // stands out from the body cells.
                cellStyleTitle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center; //水平居中  
                cellStyleTitle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center; //垂直居中
                cellStyleTitle.WrapText = true;
                //创建格式
                NPOI.SS.UserModel.IFont fontTitle = sheet.Workbook.CreateFont();
                // short.MaxValue is passed as the font weight.
                fontTitle.Boldweight = short.MaxValue;
                fontTitle.FontHeightInPoints = 16;
                cellStyleTitle.SetFont(fontTitle);
                // Row 0 is skipped by the width loop below, so this title style is not
                // overwritten.
                sheet.GetRow(0).GetCell(0).CellStyle = cellStyleTitle;
                //自适应列宽度 
                for (int columnNum = 0; columnNum < 7; columnNum++)     // 设置自动列宽, 需要循环每一列
                {
                    // Column widths are stored in 1/256ths of a character, so dividing by 256
                    // gives the width in characters to compare with the measured text length.
                    int columnWidth = sheet.GetColumnWidth(columnNum) / 256;
                    // Rows from 1 to the last row are scanned; rows or cells never created are
                    // skipped.
                    for (int rowNum = 1; rowNum <= sheet.LastRowNum; rowNum++)
                    {
                        NPOI.SS.UserModel.IRow currentRow = sheet.GetRow(rowNum);
                        if (currentRow != null && currentRow.GetCell(columnNum) != null)
                        {
                            NPOI.SS.UserModel.ICell currentCell = currentRow.GetCell(columnNum);
                            // Every existing cell from row 1 on gets the centered, wrapping style
                            // made at the start.
                            currentCell.CellStyle = cellStyle;
                            // The length is counted in bytes of the system default encoding, so in
                            // a double-byte code page a Chinese character counts as two, roughly
                            // matching its display width.
                            int length = Encoding.Default.GetBytes(currentCell.ToString()).Length;
                            if (columnWidth < length)
                            {
                                columnWidth = length;
                            }
                        }
                    }
                    if (columnNum < 18)
                    {
                        columnWidth = 18;
                    }
                    // The final width is converted back to 1/256-character units.
                    sheet.SetColumnWidth(columnNum, columnWidth * 256);
                }
                #endregion

                // The worker's name makes up the file name, so exporting the same worker again
                // overwrites the earlier file.
                string fileName = safetyCardList[0].userInfo.name + "三级安全教育登记卡.xlsx";
                // The ExportExcel folder must already exist; File.Create does not create missing
                // directories and throws otherwise.
                string filePath = Directory.GetParent(Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + fileName;
                // The stream is disposed after Write so the file is closed before its path is
                // returned.
                using (Stream output = File.Create(filePath))
                {
                    //句柄释放。
                    workBook.Write(output);
                }

                // The returned path is relative to the application's parent directory and starts
                // with a backslash, matching the folder written above.
                re.getMe.Add("\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + fileName);
            }
            catch (Exception err)
            {
                // Callers receive a plain Exception carrying only the original message, without
                // the original type or stack trace.
                throw new Exception(err.Message);
            }

            // On success the list holds exactly one entry, the relative path of the written file.
            return re;
        }
        #endregion
    }
}
