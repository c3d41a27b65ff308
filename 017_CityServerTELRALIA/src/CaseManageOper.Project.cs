/*
 * Builds per-user export folders, writes NPOI .xls workbooks with one text-formatted sheet per
 * layer, lists engineering-management work orders page by page, and moves project work orders
 * through their workflow. The paging query runs its count query and its page query on two threads
 * that share one CaseThreadMethod object. It then adds summaries, delay, overtime, read-time and
 * project details to each row. CommitProject and WareHousingUpdateProcessNode both re-read the
 * project state after an update. When that state matches, they look up the user's current work
 * order and post it through CaseManageREST to move the flow to its next node.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Robot;
using CityServer.Lawer;
using System.Data;
using TelnoDex;
using CityServer.TELRALIA.Model;
using System.Threading;
using CityServer.DataTypes;
using PeldaviaCom.AICares.Utils;
using CityServer.TELRALIA.WGS;
using System.IO;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.POIFS;
using NPOI.HPSF;
using CityServer.GISProject;
using System.Data.Odbc;
using MapGISCitySvr_Patrol_Standard;
using Status = CityServer.Lawer.Status;

namespace CityServer.TELRALIA
{
    /// <summary>
    /// 案件办理相关操作类
    /// </summary>
    public partial class CaseManageOper
    {
        /// <summary>
        /// 获取导出excel的路径
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private static string CreateExcelPath(string userId)
        {
            // Resolves the user's display name from FLOW_USERS, then creates a folder named after
            // a fresh GUID with a flag_<name>_<year>_<month>_<day>_<hour>_<minute>_<second> leaf.
            // Any failure returns an empty string, so callers must check for it before writing
            // files. This includes a user ID with no FLOW_USERS row, because Rows[0] then throws.
            try
            {
                string sql = "select 名称 from FLOW_USERS where 用户ID=@userId";//拿到用户姓名字
                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@userId", userId);
                string strErrMsg = "";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.WorkflowConnectionString, param, out strErrMsg);
                string guid = Guid.NewGuid().ToString();
                // The GUID segment keeps folders distinct even when the same user exports twice in
                // the same second. Time parts are not zero-padded, so 9:05 gives _9_5.
                string relativePath = "/工程管理事件表/工作量成果资料/" + guid+ "/flag_"+ dt.Rows[0]["名称"] + "_" + DateTime.Now.Year + "_" + DateTime.Now.Month + "_" + DateTime.Now.Day + "_" + DateTime.Now.Hour+ "_" + DateTime.Now.Minute+ "_" + DateTime.Now.Second;
                // Path.Combine joins the base directory with backslashes, and the relative part is
                // appended with forward slashes; Windows accepts the mixed separators.
                string fullPath = Path.Combine(AppHome.BaseDirectory, "buffile\\OutFiles\\UpLoadFiles") + relativePath;
                // CreateDirectory also creates every missing parent folder, so the whole chain
                // appears in one call.
                if (!Directory.Exists(fullPath))
                {
                    Directory.CreateDirectory(fullPath);
                }
                return fullPath;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 获取导出excel的路径
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private static string CreateReviewExcelPath(string userId)
        {
            // Same name lookup and folder layout as CreateExcelPath, but under the 复核工作量资料
            // subfolder; it returns an empty string on any failure.
            try
            {
                string sql = "select 名称 from FLOW_USERS where 用户ID=@userId";//拿到用户姓名字
                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@userId", userId);
                string strErrMsg = "";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.WorkflowConnectionString, param, out strErrMsg);
                string guid = Guid.NewGuid().ToString();
                string relativePath = "/工程管理事件表/复核工作量资料/" + guid+ "/flag_"+ dt.Rows[0]["名称"] + "_" + DateTime.Now.Year + "_" + DateTime.Now.Month + "_" + DateTime.Now.Day + "_" + DateTime.Now.Hour+ "_" + DateTime.Now.Minute+ "_" + DateTime.Now.Second;
                string fullPath = Path.Combine(AppHome.BaseDirectory, "buffile\\OutFiles\\UpLoadFiles") + relativePath;
                if (!Directory.Exists(fullPath))
                {
                    Directory.CreateDirectory(fullPath);
                }
                return fullPath;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 获取导出excel的路径（验收）
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private static string CreateAcceptanceExcelPath(string userId)
        {
            // Same as CreateExcelPath, but under the 竣工验收资料 subfolder used for acceptance exports;
            // it returns an empty string on any failure.
            try
            {
                string sql = "select 名称 from FLOW_USERS where 用户ID=@userId";//拿到用户姓名字
                SqlParameter[] param = new SqlParameter[1];
                param[0] = new SqlParameter("@userId", userId);
                string strErrMsg = "";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.WorkflowConnectionString, param, out strErrMsg);
                string guid = Guid.NewGuid().ToString();
                string relativePath = "/工程管理事件表/竣工验收资料/" + guid+ "/flag_"+ dt.Rows[0]["名称"] + "_" + DateTime.Now.Year + "_" + DateTime.Now.Month + "_" + DateTime.Now.Day + "_" + DateTime.Now.Hour+ "_" + DateTime.Now.Minute+ "_" + DateTime.Now.Second;
                string fullPath = Path.Combine(AppHome.BaseDirectory, "buffile\\OutFiles\\UpLoadFiles") + relativePath;
                if (!Directory.Exists(fullPath))
                {
                    Directory.CreateDirectory(fullPath);
                }
                return fullPath;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 写excel表格
        /// </summary>
        /// <param name="excelName">表格名</param>
        /// <param name="list">数据</param>
        /// <param name="parentPath">文件保存位置</param>
        /// <returns></returns>
        public static string Export2Excel(string excelName, List<Gather2GisData> list, string parentPath)
        {
            try
            {
                // The file gets an .xls extension because HSSFWorkbook writes the older binary
                // Excel format.
                string path = parentPath + @"\"+excelName+".xls";

                // Document and summary properties are attached before any sheet is added; they
                // only fill in the file's metadata.
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation() as DocumentSummaryInformation;
                dsi.Company = "SampleCompany";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation() as SummaryInformation;
                si.Author = "SampleCompany";
                si.LastAuthor = "SampleCompany";
                si.CreateDateTime = DateTime.Now;
                HSSFWorkbook workbook = new HSSFWorkbook();
                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si;

                // Each Gather2GisData becomes its own sheet, named after its layerName. A
                // duplicate or invalid sheet name makes CreateSheet throw, and the outer catch
                // turns that into an empty return.
                for (int i = 0; i < list.Count; i++)
                {
                    string name = list[i].layerName;
                    List<string> headlist = list[i].headList;
                    List<List<string>> dataList = list[i].dataList;
                    HSSFSheet sheet = workbook.CreateSheet(name) as HSSFSheet;
                    // The header style is bold and uses the built-in "@" text format, so Excel
                    // does not read header values as numbers or dates.
                    HSSFCellStyle headStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                    HSSFFont headFont = workbook.CreateFont() as HSSFFont;
                    headFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                    headStyle.SetFont(headFont);
                    headStyle.DataFormat = HSSFDataFormat.GetBuiltinFormat("@");
                    for (int i2 = 0; i2 < headlist.Count; i2++)
                    {
                        // Row 0 is fetched, or created if missing, once per header column, so it
                        // is built only once and then reused for every header cell.
                        HSSFRow rowTitle = sheet.GetRow(0) as HSSFRow;
                        if (rowTitle == null)
                        {
                            rowTitle = sheet.CreateRow(0) as HSSFRow;
                        }
                        HSSFCell cellTitle = rowTitle.GetCell(i2) as HSSFCell;
                        if (cellTitle == null)
                        {
                            cellTitle = rowTitle.CreateCell(i2) as HSSFCell;
                        }
                        // Column width is counted in 1/256 of a character, so 256 * 25 sets each
                        // header column to 25 characters.
                        cellTitle.SetCellValue(headlist[i2]);
                        cellTitle.CellStyle = headStyle;
                        //固定列宽 
                        sheet.SetColumnWidth(i2, 256 * 25);
                    }

                    #region sheet1 其他数据   
                    // One text-format style per sheet is shared by all data cells. Values are
                    // written as strings and shown as text, so a code such as 00123 keeps its
                    // leading zeros.
                    HSSFCellStyle cellstyle = workbook.CreateCellStyle() as HSSFCellStyle;
                    cellstyle.DataFormat = HSSFDataFormat.GetBuiltinFormat("@");
                    // Data row i3 goes to sheet row i3 + 1 because row 0 holds the headers. A data
                    // row may have more or fewer cells than there are headers, and each cell is
                    // placed at its own index.
                    for (int i3 = 0; i3 < dataList.Count; i3++)
                    {
                        List<string> rowTempValue = dataList[i3];

                        for (int j = 0; j < rowTempValue.Count; j++)
                        {
                            HSSFRow row = sheet.GetRow(i3 + 1) as HSSFRow;
                            if (row == null)
                            {
                                row = sheet.CreateRow(i3 + 1) as HSSFRow;
                            }
                            HSSFCell cell = row.GetCell(j) as HSSFCell;
                            if (cell == null)
                            {
                                cell = row.CreateCell(j) as HSSFCell;
                            }

                            cell.SetCellValue(rowTempValue[j].ToString());

                            cell.CellStyle = cellstyle;
                        }
                    }
                    #endregion
                }
                // FileMode.Create overwrites an existing file of the same name. The workbook is
                // written only after every sheet is filled.
                using (FileStream fileStream = new FileStream(path, FileMode.Create))
                {
                    workbook.Write(fileStream);
                }
                // The returned path uses forward slashes; an empty string means something failed
                // while building or writing the file.
                return path.Replace(@"\", @"/");
            }
            catch (Exception)
            {
                return "";
            }
        }


        /// <summary>
        /// 获取工单信息（工程）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <param name="belongBusiness"></param>
        /// <param name="reporDateFrom"></param>
        /// <param name="reporDateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CaseItemProjcet> GetCaseOverviewBoxWithPagingForProject(int pageSize, int pageIndex, string sortFields, string direction,
            string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo,
            string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string belongBusiness, string reporDateFrom, string reporDateTo,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // The defaults report success with no rows. Only a missing data table switches the
            // result to statusCode 1004 and a null return; an empty table gives an empty list.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItemProjcet> caseList = new List<CaseItemProjcet>();
            // The unpaged filter query is stored in caseThreadMethod.sqlCount before sqlCount is
            // overwritten. That way the total counts every match while only the requested page is
            // fetched.
            string sqlCount = GetCaseOverviewBoxSqlV2ZL(sysType, eventType, businessType, operType, station, eventState, eventInfo,
                dateFrom, dateTo, flowName, flowNodeName, caseState, userId, belongBusiness, reporDateFrom, reporDateTo);
            CaseThreadMethod caseThreadMethod = new CaseThreadMethod();
            caseThreadMethod.sqlCount = sqlCount;
            // Paging applies only when the page size and page index are positive and a sort field
            // is given; otherwise the full unpaged query is fetched. Example: pageSize 20 and
            // pageIndex 3 give pageStart 41 and pageEnd 61, which go to GetPagedQuerySql2 together
            // with the sort direction.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int pageStart = pageSize * (pageIndex - 1) + 1;
                int pageEnd = pageSize * (pageIndex) + 1;
                sqlCount = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlCount, sortFields, pageStart, pageEnd, (direction == "desc"));
            }
            caseThreadMethod.sqlDt = sqlCount;
            // The count and the page run on two threads against the same CaseThreadMethod. Both
            // Joins must finish before count and dt are read, or those fields could still be
            // unset.
            Thread thCount = new Thread(caseThreadMethod.GetRecordCount);
            thCount.Start(caseThreadMethod);
            Thread thDt = new Thread(caseThreadMethod.GetDataTable);
            thDt.Start(caseThreadMethod);
            thCount.Join();
            thDt.Join();
            totalNum = caseThreadMethod.count;
            DataTable dt = caseThreadMethod.dt;
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Delay applications for every work order on the page are fetched in one call, then
            // filtered per row by case number.
            List<DelayInfo> DelayList = EventMethod.ApplyDelayQuery(dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList());
            // Caches summary field labels by event name, so GetSummaryFieldName runs once per
            // distinct event name on the page. The key leaves out the business type, so the first
            // row seen for a name decides its labels.
            Dictionary<string, List<string>> DictEventField = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                CaseItemProjcet item = new CaseItemProjcet();
                item.CaseNo = DBTool.ToString(dr["工单编号"]);
                item.EventCode = DBTool.ToString(dr["事件编号"]);
                item.EventName = DBTool.ToString(dr["事件名称"]);
                item.IsOver = DBTool.ToString(dr["是否结束"]);
                item.EventState = DBTool.ToString(dr["事件状态"]);
                item.Station = DBTool.ToString(dr["处理站点"]);
                item.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                item.ReporterName = DBTool.ToString(dr["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                item.XY = DBTool.ToString(dr["坐标位置"]);
                item.StepID = DBTool.ToString(dr["ID0"]);
                item.FlowName = DBTool.ToString(dr["流程名称"]);
                item.FlowID = DBTool.ToString(dr["流程ID"]);
                item.ActiveID = DBTool.ToString(dr["活动ID"]);
                // The favourite flag is read only when a user ID was given; otherwise IsFav keeps
                // its default value.
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    item.IsFav = DBTool.ToInt(dr["关注"]);
                }
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(dr["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                item.Direction = DBTool.ToString(dr["移交方向"]);
                item.Opinion = DBTool.ToString(dr["承办意见"]);
                item.BusinessType = DBTool.ToString(dr["业务类型"]);
                item.caseState = DBTool.ToString(dr["工单当前状态"]);

                List<string> labels = new List<string>();
                if (!DictEventField.ContainsKey(item.EventName))
                {
                    labels = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    DictEventField.Add(item.EventName, labels);
                }
                else
                {
                    labels = DictEventField[item.EventName];
                }
                // labels[0] is a comma-separated list of field labels whose positions match the
                // columns 摘要0, 摘要1 and so on; blank values are skipped. Example: labels "A,B" with
                // 摘要0 = x and 摘要1 = y build Summary "x — y — " and SummaryDetail
                // "A：x&emsp;B：y&emsp;".
                string[] lbs = labels[0].Split(',');
                for (int j = 0; j < lbs.Length; j++)
                {
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + j].ToString()))
                    {
                        item.Summary += dt.Rows[i]["摘要" + j].ToString() + " — ";
                        item.SummaryDetail += lbs[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                // Drops the trailing separator. The last '&' is cut only when the text after it is
                // exactly six characters, the length of "&emsp;", so the example becomes
                // "A：x&emsp;B：y".
                int k_i1 = item.SummaryDetail.Trim().LastIndexOf('&');
                if (k_i1 >= 0 && item.SummaryDetail.Trim().Substring(k_i1).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(k_i1).Trim();
                }
                // Likewise cuts the final dash when it ends the trimmed text, so "x — y — "
                // becomes "x — y".
                int k_i = item.Summary.Trim().LastIndexOf('—');
                if (k_i >= 0 && item.Summary.Trim().Substring(k_i).Length == 1)
                {
                    item.Summary = item.Summary.Remove(k_i).Trim();
                }
                item.DoingPage = DBTool.ToString(dr["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                item.OperType = DBTool.ToString(dr["操作类型"]);
                // OverTimeQuery returns a two-element list: element 0 fills IsOverTime and element
                // 1 fills OverTimeInfo.
                List<string> OverTime = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = OverTime[0];
                item.OverTimeInfo = OverTime[1];
                item.delayInfo = DelayList.Where(d => d.caseNo == item.CaseNo).ToList();
                // IsApplyDelay is "1" when at least one delay record matches the case number,
                // otherwise "0".
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, "");
                item.BusinessCode = DBTool.ToString(dr["业务编码"]);
                item.EventMainTable = DBTool.ToString(dr["事件主表"]);
                item.FieldGroup = DBTool.ToString(dr["字段集"]);
                item.SummaryField = DBTool.ToString(dr["摘要字段"]);
                item.EventPurview = DBTool.ToString(dr["事件权限"]);
                item.IsCreate = DBTool.ToString(dr["是否发起"]);
                item.IsReport = DBTool.ToString(dr["是否上报"]);
                // Project details come from a separate query for each row. The event code is
                // placed in a quoted literal with its single quotes doubled, and the first
                // returned row is used.
                string sql = "select 工程编号,工程名称,工程类型,所属营业分公司,最大管径,建设单位,转递部门 from 工程管理事件表 where 事件编号 = '" + item.EventCode.Replace("'", "''") + "'";
                DataRow drT = DatabaseHelper.Instance.ExecuteDataTable(sql).Rows[0];
                item.projectBH = DBTool.ToString(drT["工程编号"]);
                item.projectMC = DBTool.ToString(drT["工程名称"]);
                item.projectLX = DBTool.ToString(drT["工程类型"]);
                item.projectGS = DBTool.ToString(drT["所属营业分公司"]);
                item.projectGJ = DBTool.ToString(drT["最大管径"]);
                item.projectDW = DBTool.ToString(drT["建设单位"]);
                item.projectBM = DBTool.ToString(drT["转递部门"]);
                // xuhao numbers rows from 1 within the returned page, not across pages, so the
                // third row of page 2 still gets 3.
                item.xuhao = i+1;
                caseList.Add(item);
            }
            return caseList;
        }
        /// <summary>
        /// 案件发起人提交审核
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pojNo"></param>
        public Status CommitProject(string userId, string pojNo)
        {
            // A user ID that is not a positive integer, or a blank project number, is rejected
            // with status 1001 before any database access.
            Status res = new Status();
            List<SqlParameter> paramList = new List<SqlParameter>();
            paramList.Add(new SqlParameter("@pojNo", pojNo));
            int intUserId = 0;
            if (!int.TryParse(userId, out intUserId) || intUserId < 1 || string.IsNullOrWhiteSpace(pojNo))
            {
                res.statusCode = "1001";
                res.errMsg = "参数有误";
                return res;
            }
            else
            {
                // Marks the project record as awaiting review. If no row changes, the status
                // records 1004, but the method still goes on to the flow step.
                if (DataBaseHelper.ExecuteNonQuery("update CIV_PATROL_ATT_PROJECT set 工程状态 = '待审核' where 事件编号 = @pojNo ", paramList.ToArray()) <= 0)
                {
                    res.errMsg = "提交失败";
                    res.statusCode = "1004";
                }
            }
            // A fresh parameter list is needed because an SqlParameter already added to one
            // command's collection cannot be added to another.
            List<SqlParameter> paramList2 = new List<SqlParameter>();
            paramList2.Add(new SqlParameter("@pojNo", pojNo));
            // Joins the project record to its engineering event, its work-order status and the
            // FLOW_USERS row whose name equals the collector name. This yields the collector's
            // user ID, which is used to act on the flow.
            string str = "select t1.事件编号 as pNo,t1.工程状态,t1.审批人,t1.审批时间,t1.审批意见,t1.工程事件编号,t2.工单编号,t3.用户ID from 工程管理事件表 t join CIV_PATROL_ATT_PROJECT t1 on t.事件编号=t1.工程事件编号 " +
                           "join 工单流程状态表 t2 on t.事件编号=t2.事件编号 join FLOW_USERS t3 on t3.名称=t1.采集人名称 where t1.事件编号=@pojNo";
            string strErrMsg;
            DataTable dt = DataBaseHelper.ExecuteDataTable(str, ConnectionStringManager.WorkflowConnectionString, paramList2.ToArray(), out strErrMsg);
            if (dt.Rows.Count > 0 && string.IsNullOrWhiteSpace(strErrMsg))
            {
                // The flow is advanced only when the re-read state is 待审核, meaning the update
                // above took effect.
                if (DBTool.ToString(dt.Rows[0]["工程状态"]) == "待审核")
                {
                    CaseManageREST cmrest = new CaseManageREST();
                    Results<CaseItem> myres = new Results<CaseItem>();//查询单个工单
                    // Loads the first page of up to 20 doing-box items for that user, sorted by
                    // ID0 descending and filtered to 工程管理 and the engineering event code.
                    myres = cmrest.GetStardEventDoingBox(DBTool.ToString(dt.Rows[0]["用户ID"]), "20", "1", "ID0", "desc", "业务系统", "", "", "", "", "工程管理", "", DBTool.ToString(dt.Rows[0]["工程事件编号"]), "", "", "", "");
                    FlowInfoPostParam xml = new FlowInfoPostParam();
                    // Copies the matching work order into the post parameters; if several items
                    // match, the last one wins. The undertake-man value is the next node ID and
                    // the user ID joined by a slash.
                    foreach (CaseItem cs in myres.getMe)
                    {
                        if (cs.EventCode == DBTool.ToString(dt.Rows[0]["工程事件编号"]))
                        {
                            xml.caseInfo.CaseNo = cs.CaseNo;
                            xml.caseInfo.CloseEvent = cs.CloseEvent;
                            xml.caseInfo.EventCode = cs.EventCode;
                            xml.caseInfo.EventMainTable = cs.EventMainTable;
                            xml.caseInfo.EventName = cs.EventName;
                            xml.caseInfo.FlowName = cs.FlowName;
                            xml.caseInfo.NodeName = cs.ActiveName;
                            xml.caseInfo.OperType = cs.OperType;
                            xml.caseInfo.Opinion = "";
                            xml.caseInfo.Station = cs.Station;
                            xml.caseInfo.StepID = DBTool.ToInt(cs.StepID);
                            xml.caseInfo.Undertakeman = cs.NextNodeID + "/" + DBTool.ToString(dt.Rows[0]["用户ID"]);
                            xml.caseInfo.UserID = DBTool.ToInt(dt.Rows[0]["用户ID"]);
                        }
                    }
                    // The result of PostFlowNodeData is not checked, so the returned status
                    // reflects only the parameter check and the update.
                    cmrest.PostFlowNodeData(xml, "");//触发流程转往下一步节点
                }
            }
            return res;
        }

        /// <summary>
        /// 变动工单节点（案件审核后，若审核同意（工程竣工资料录入入库），变动到工程竣工入库节点 超长任务类型：预设办理）
        /// </summary>
        /// <param name="pojNo">工程事件编号</param>
        /// <returns></returns>
        public Status WareHousingUpdateProcessNode(string pojNo)
        {
            // Unlike CommitProject, this method sets no status codes and always returns a default
            // Status. It does nothing unless the project is found with state 已入库.
            Status res = new Status();
            List<SqlParameter> paramList2 = new List<SqlParameter>();
            paramList2.Add(new SqlParameter("@pojNo", pojNo));
            // Same joins as in CommitProject, except that FLOW_USERS is matched on the approver
            // name, so the flow is advanced as the approver.
            string str = "select t1.事件编号 as pNo,t1.工程状态,t1.审批人,t1.审批时间,t1.审批意见,t1.工程事件编号,t2.工单编号,t3.用户ID from 工程管理事件表 t join CIV_PATROL_ATT_PROJECT t1 on t.事件编号=t1.工程事件编号 " +
                           "join 工单流程状态表 t2 on t.事件编号=t2.事件编号 join FLOW_USERS t3 on t3.名称=t1.审批人 where t1.事件编号=@pojNo";
            string strErrMsg;
            DataTable dt = DataBaseHelper.ExecuteDataTable(str, ConnectionStringManager.WorkflowConnectionString, paramList2.ToArray(), out strErrMsg);
            if (dt.Rows.Count > 0 && string.IsNullOrWhiteSpace(strErrMsg))
            {
                if (DBTool.ToString(dt.Rows[0]["工程状态"]) == "已入库")
                {
                    // The approval time and approver are copied into the event table as the input
                    // date and input person. @pojNo stays in the list, but the update uses only
                    // @eNo, @inputDate and @inputMan.
                    paramList2.Add(new SqlParameter("@eNo", DBTool.ToString(dt.Rows[0]["工程事件编号"])));
                    paramList2.Add(new SqlParameter("@inputDate", DBTool.ToString(dt.Rows[0]["审批时间"])));
                    paramList2.Add(new SqlParameter("@inputMan", DBTool.ToString(dt.Rows[0]["审批人"])));
                    //更新工程管理事件表录入人信息
                    DataBaseHelper.ExecuteNonQuery("update 工程管理事件表 set 录入日期=@inputDate,录入人员=@inputMan,成功入库情况='成功入库' where 事件编号=@eNo", paramList2.ToArray());

                    //触发“工程采集资料提交入库”节点「 录入入库节点」
                    CaseManageREST cmrest = new CaseManageREST();
                    Results<CaseItem> myres = new Results<CaseItem>();//查询单个工单
                    // Finds the approver's current work order for the event in the same way as
                    // CommitProject, then posts it to move the flow on to the warehousing node.
                    myres = cmrest.GetStardEventDoingBox(DBTool.ToString(dt.Rows[0]["用户ID"]), "20", "1", "ID0", "desc", "业务系统", "", "", "", "", "工程管理", "", DBTool.ToString(dt.Rows[0]["工程事件编号"]), "", "", "", "");
                    FlowInfoPostParam xml = new FlowInfoPostParam();
                    foreach (CaseItem cs in myres.getMe)
                    {
                        if (cs.EventCode == DBTool.ToString(dt.Rows[0]["工程事件编号"]))
                        {
                            xml.caseInfo.CaseNo = cs.CaseNo;
                            xml.caseInfo.CloseEvent = cs.CloseEvent;
                            xml.caseInfo.EventCode = cs.EventCode;
                            xml.caseInfo.EventMainTable = cs.EventMainTable;
                            xml.caseInfo.EventName = cs.EventName;
                            xml.caseInfo.FlowName = cs.FlowName;
                            xml.caseInfo.NodeName = cs.ActiveName;
                            xml.caseInfo.OperType = cs.OperType;
                            xml.caseInfo.Opinion = "";
                            xml.caseInfo.Station = cs.Station;
                            xml.caseInfo.StepID = DBTool.ToInt(cs.StepID);
                            xml.caseInfo.Undertakeman = cs.NextNodeID + "/" + DBTool.ToString(dt.Rows[0]["用户ID"]);
                            xml.caseInfo.UserID = DBTool.ToInt(dt.Rows[0]["用户ID"]);
                        }
                    }
                    cmrest.PostFlowNodeData(xml, "");//触发流程转往下一步节点
                }
            }
            return res;
        }
    }
}
