/*
 * Builds the third-party construction report as an .xls workbook, and finishes open GIS
 * attribute-update flow steps for a work order. ExportCSThirdPartyReport takes rows from
 * FetchThirdPartyConstructReport under nine filters. With NPOI's HSSF model it writes a merged
 * title row, a header row and one row per record into a new GUID-named folder found from the
 * application base directory. It returns that file's path relative to the root.
 * HandOverAttUpdateFlow queries FLOWDOINGCASE rows joined to CIV_PATROL_ATT_REPORT and passes each
 * to FlowMethod.WorkFlowFinish. The two methods share no state and can run in any order.
 */
namespace MapGISCitySvr_Patrol_Standard.Module
{
    using NPOI.HPSF;
    using NPOI.HSSF.UserModel;
    using NPOI.SS.UserModel;
    using NPOI.SS.Util;
    using Robot;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using TelnoDex;
    using DBTool = CityServer.Lawer.DBTool;
    using NPOI;

    public partial class MyPlan
    {
        /// <summary>
        /// Returns a one-item list holding the workbook's path relative to the site root on
        /// success, and an empty list when there are no rows or anything inside the try fails. On
        /// such a failure statusCode is 13002 and errMsg carries the exception message; otherwise
        /// statusCode stays 0000.
        /// </summary>
        public static List<string> ExportCSThirdPartyReport(string reportDepartment, string status, string constructType, string constructStatus, string whetherReal, string whetherVerifyPipeline, string whetherAlert, string whetherMakeProtectPlan, string constructProgress, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> list = new List<string>();
            ResultsEx<ThirdPartyReportInfo> resultsEx = FetchThirdPartyConstructReport(reportDepartment, status, constructType, constructStatus, whetherReal, whetherVerifyPipeline, whetherAlert, whetherMakeProtectPlan, constructProgress);
            // errMsg has only been set to empty above, so in practice only an empty result list
            // returns early, with statusCode still 0000. A null resultsEx or getMe would throw
            // here, outside the try, and reach the caller as an exception.
            if ((resultsEx.getMe.Count == 0) || (errMsg != ""))
            {
                return list;
            }
            List<ThirdPartyReportInfo> getMe = resultsEx.getMe;
            string path = "";
            // A fresh GUID folder per call keeps concurrent exports from writing the same file
            // name into the same place.
            string str2 = Guid.NewGuid().ToString();
            string str3 = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + str2;
            // Directory.GetParent returns the directory itself when the path ends with a
            // separator. For a base directory such as D:\site\bin\ the first call gives
            // D:\site\bin and the second D:\site, so the file lands under
            // D:\site\BufFile\OutFiles\DownLoadFiles\ExportExcel\<guid>.
            path = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + str3;
            // CreateDirectory makes every missing folder on the way; it runs before the try, so a
            // permission or disk error here escapes the method instead of setting 13002.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string filename = path + @"\第三方施工报表.xls";
            // item is the path below the root, beginning with a backslash, and is what the caller
            // receives; the absolute filename never leaves this method.
            string item = str3 + @"\第三方施工报表.xls";
            try
            {
                HSSFCellStyle style6;
                FileStream stream;
                HSSFWorkbook workbook = new HSSFWorkbook();
                ((POIDocument)workbook).DocumentSummaryInformation = PropertySetFactory.CreateDocumentSummaryInformation();
                ((POIDocument)workbook).DocumentSummaryInformation.Company = "TalsaRa";
                ((POIDocument)workbook).SummaryInformation = PropertySetFactory.CreateSummaryInformation();
                ((POIDocument)workbook).SummaryInformation.Author = "TalsaRa";
                ((POIDocument)workbook).SummaryInformation.LastAuthor = "TalsaRa";
                ((POIDocument)workbook).SummaryInformation.CreateDateTime = new DateTime?(DateTime.Now);
                HSSFSheet sheet = (HSSFSheet)workbook.CreateSheet("Sheet1");
                // style2 is the bold, 12 point, centred, wrapping style used for the title and the
                // header row; assigning 0 to the borders selects no border.
                HSSFCellStyle style2 = (HSSFCellStyle)workbook.CreateCellStyle();
                HSSFFont font3 = (HSSFFont)workbook.CreateFont();
                font3.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                font3.FontName = "宋体";
                font3.FontHeightInPoints = 12;
                style2.Alignment = HorizontalAlignment.Center;
                style2.VerticalAlignment = VerticalAlignment.Center;
                style2.WrapText = true;
                style2.SetFont(font3);
                style2.BorderTop = style2.BorderRight = style2.BorderBottom = style2.BorderLeft = 0;
                HSSFCellStyle style3 = (HSSFCellStyle)workbook.CreateCellStyle();
                HSSFFont font2 = (HSSFFont)workbook.CreateFont();
                font2.FontName = "宋体";
                font2.FontHeightInPoints = 10;
                // style4, style5 and style6 all refer to the same object as style3, so the chained
                // assignment below sets all four borders of the one body style to none, as for
                // style2.
                HSSFCellStyle style4 = style3;
                HSSFCellStyle style5 = style3;
                style6 = style3;
                style3.BorderTop = style4.BorderRight = style5.BorderBottom = style6.BorderLeft = 0;
                style3.WrapText = true;
                style3.Alignment = HorizontalAlignment.Center;
                style3.VerticalAlignment = VerticalAlignment.Center;
                style3.SetFont(font2);
                // num is the next row to write: 0 for the title, 1 for the header, then one per
                // record from 2 on.
                int num = 0;
                sheet.CreateRow(0).CreateCell(0).CellStyle = style2;
                sheet.GetRow(0).GetCell(0).SetCellValue("第三方施工报表");
                // The title cell is merged across columns 0 to 0x1b, that is 28 columns, matching
                // the 28 header cells written below.
                sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, 0x1b));
                num++;
                sheet.CreateRow(num).CreateCell(0).CellStyle = style2;
                sheet.GetRow(num).GetCell(0).SetCellValue("序号");
                sheet.GetRow(num).CreateCell(1).CellStyle = style2;
                sheet.GetRow(num).GetCell(1).SetCellValue("事件编号");
                sheet.GetRow(num).CreateCell(2).CellStyle = style2;
                sheet.GetRow(num).GetCell(2).SetCellValue("所属公司");
                sheet.GetRow(num).CreateCell(3).CellStyle = style2;
                sheet.GetRow(num).GetCell(3).SetCellValue("监护状态");
                sheet.GetRow(num).CreateCell(4).CellStyle = style2;
                sheet.GetRow(num).GetCell(4).SetCellValue("施工类型");
                sheet.GetRow(num).CreateCell(5).CellStyle = style2;
                sheet.GetRow(num).GetCell(5).SetCellValue("施工点名称");
                sheet.GetRow(num).CreateCell(6).CellStyle = style2;
                sheet.GetRow(num).GetCell(6).SetCellValue("施工地点");
                sheet.GetRow(num).CreateCell(7).CellStyle = style2;
                sheet.GetRow(num).GetCell(7).SetCellValue("施工周期");
                sheet.GetRow(num).CreateCell(8).CellStyle = style2;
                sheet.GetRow(num).GetCell(8).SetCellValue("巡线员");
                sheet.GetRow(num).CreateCell(9).CellStyle = style2;
                sheet.GetRow(num).GetCell(9).SetCellValue("管保队员");
                sheet.GetRow(num).CreateCell(10).CellStyle = style2;
                sheet.GetRow(num).GetCell(10).SetCellValue("施工方单位");
                sheet.GetRow(num).CreateCell(11).CellStyle = style2;
                sheet.GetRow(num).GetCell(11).SetCellValue("施工方联系人");
                sheet.GetRow(num).CreateCell(12).CellStyle = style2;
                sheet.GetRow(num).GetCell(12).SetCellValue("施工方联系人电话");
                sheet.GetRow(num).CreateCell(13).CellStyle = style2;
                sheet.GetRow(num).GetCell(13).SetCellValue("建设方单位");
                sheet.GetRow(num).CreateCell(14).CellStyle = style2;
                sheet.GetRow(num).GetCell(14).SetCellValue("建设方联系人");
                sheet.GetRow(num).CreateCell(15).CellStyle = style2;
                sheet.GetRow(num).GetCell(15).SetCellValue("建设方联系人电话");
                // From here most column indices are hexadecimal: 0x10 to 0x16 are columns 16 to
                // 22, the seven yes-or-no checks, and 0x17 to 0x1b are 23 to 27.
                sheet.GetRow(num).CreateCell(0x10).CellStyle = style2;
                sheet.GetRow(num).GetCell(0x10).SetCellValue("是否有GIS图");
                sheet.GetRow(num).CreateCell(0x11).CellStyle = style2;
                sheet.GetRow(num).GetCell(0x11).SetCellValue("是否有竣工图");
                sheet.GetRow(num).CreateCell(0x12).CellStyle = style2;
                sheet.GetRow(num).GetCell(0x12).SetCellValue("是否签订告知书");
                sheet.GetRow(num).CreateCell(0x13).CellStyle = style2;
                sheet.GetRow(num).GetCell(0x13).SetCellValue("是否制定应急预案");
                sheet.GetRow(num).CreateCell(20).CellStyle = style2;
                sheet.GetRow(num).GetCell(20).SetCellValue("是否探明管道");
                sheet.GetRow(num).CreateCell(0x15).CellStyle = style2;
                sheet.GetRow(num).GetCell(0x15).SetCellValue("是否制定保护方案");
                sheet.GetRow(num).CreateCell(0x16).CellStyle = style2;
                sheet.GetRow(num).GetCell(0x16).SetCellValue("是否交底");
                sheet.GetRow(num).CreateCell(0x17).CellStyle = style2;
                // The last five headers are dates, not names: column 23 holds today and each later
                // column the day before, back four days, in the current culture's short date form.
                // They are worked out when the file is built, and each row's FirstDay to FiveDay
                // values sit beneath them in that order.
                sheet.GetRow(num).GetCell(0x17).SetCellValue(DateTime.Now.ToShortDateString().ToString());
                sheet.GetRow(num).CreateCell(0x18).CellStyle = style2;
                sheet.GetRow(num).GetCell(0x18).SetCellValue(DateTime.Now.AddDays(-1.0).ToShortDateString().ToString());
                sheet.GetRow(num).CreateCell(0x19).CellStyle = style2;
                sheet.GetRow(num).GetCell(0x19).SetCellValue(DateTime.Now.AddDays(-2.0).ToShortDateString().ToString());
                sheet.GetRow(num).CreateCell(0x1a).CellStyle = style2;
                sheet.GetRow(num).GetCell(0x1a).SetCellValue(DateTime.Now.AddDays(-3.0).ToShortDateString().ToString());
                sheet.GetRow(num).CreateCell(0x1b).CellStyle = style2;
                sheet.GetRow(num).GetCell(0x1b).SetCellValue(DateTime.Now.AddDays(-4.0).ToShortDateString().ToString());
                num++;
                // Each record takes the next row, with a serial number counted from 1: the first
                // record, i = 0, goes to row 2 with 1, and the tenth to row 11 with 10.
                for (int i = 0; i < getMe.Count; i++)
                {
                    string str4 = (i + 1).ToString();
                    ThirdPartyReportInfo info = getMe[i];
                    sheet.CreateRow(num).CreateCell(0).CellStyle = style3;
                    // The serial was turned into a string above, so it is stored as text and a
                    // spreadsheet sorts it as text.
                    sheet.GetRow(num).GetCell(0).SetCellValue(str4);
                    sheet.GetRow(num).CreateCell(1).CellStyle = style3;
                    sheet.GetRow(num).GetCell(1).SetCellValue(info.eventCode);
                    sheet.GetRow(num).CreateCell(2).CellStyle = style3;
                    sheet.GetRow(num).GetCell(2).SetCellValue(info.Department);
                    sheet.GetRow(num).CreateCell(3).CellStyle = style3;
                    sheet.GetRow(num).GetCell(3).SetCellValue(info.gkLevel);
                    sheet.GetRow(num).CreateCell(4).CellStyle = style3;
                    sheet.GetRow(num).GetCell(4).SetCellValue(info.constructType);
                    sheet.GetRow(num).CreateCell(5).CellStyle = style3;
                    sheet.GetRow(num).GetCell(5).SetCellValue(info.constructName);
                    sheet.GetRow(num).CreateCell(6).CellStyle = style3;
                    sheet.GetRow(num).GetCell(6).SetCellValue(info.constructLocation);
                    sheet.GetRow(num).CreateCell(7).CellStyle = style3;
                    sheet.GetRow(num).GetCell(7).SetCellValue(info.constructCycle);
                    sheet.GetRow(num).CreateCell(8).CellStyle = style3;
                    sheet.GetRow(num).GetCell(8).SetCellValue(info.patrolMan);
                    sheet.GetRow(num).CreateCell(9).CellStyle = style3;
                    sheet.GetRow(num).GetCell(9).SetCellValue(info.guanBaoplayer);
                    sheet.GetRow(num).CreateCell(10).CellStyle = style3;
                    sheet.GetRow(num).GetCell(10).SetCellValue(info.constructionSideCompany);
                    sheet.GetRow(num).CreateCell(11).CellStyle = style3;
                    sheet.GetRow(num).GetCell(11).SetCellValue(info.constructionSideLinkman);
                    sheet.GetRow(num).CreateCell(12).CellStyle = style3;
                    sheet.GetRow(num).GetCell(12).SetCellValue(info.constructionSideLinkmanTel);
                    sheet.GetRow(num).CreateCell(13).CellStyle = style3;
                    sheet.GetRow(num).GetCell(13).SetCellValue(info.developmentSideCompany);
                    sheet.GetRow(num).CreateCell(14).CellStyle = style3;
                    sheet.GetRow(num).GetCell(14).SetCellValue(info.developmentSideLinkman);
                    sheet.GetRow(num).CreateCell(15).CellStyle = style3;
                    sheet.GetRow(num).GetCell(15).SetCellValue(info.developmentSideLinkmanTel);
                    sheet.GetRow(num).CreateCell(0x10).CellStyle = style3;
                    sheet.GetRow(num).GetCell(0x10).SetCellValue(info.whetherHasGIS);
                    sheet.GetRow(num).CreateCell(0x11).CellStyle = style3;
                    sheet.GetRow(num).GetCell(0x11).SetCellValue(info.whetherHasFinish);
                    sheet.GetRow(num).CreateCell(0x12).CellStyle = style3;
                    sheet.GetRow(num).GetCell(0x12).SetCellValue(info.whetherSignNotice);
                    sheet.GetRow(num).CreateCell(0x13).CellStyle = style3;
                    sheet.GetRow(num).GetCell(0x13).SetCellValue(info.whetherMakeEmergencyPlan);
                    sheet.GetRow(num).CreateCell(20).CellStyle = style3;
                    sheet.GetRow(num).GetCell(20).SetCellValue(info.whetherVerifyPipe);
                    sheet.GetRow(num).CreateCell(0x15).CellStyle = style3;
                    sheet.GetRow(num).GetCell(0x15).SetCellValue(info.whetherMakeProtectPlan);
                    sheet.GetRow(num).CreateCell(0x16).CellStyle = style3;
                    sheet.GetRow(num).GetCell(0x16).SetCellValue(info.whetherReal);
                    sheet.GetRow(num).CreateCell(0x17).CellStyle = style3;
                    sheet.GetRow(num).GetCell(0x17).SetCellValue(info.FirstDay);
                    sheet.GetRow(num).CreateCell(0x18).CellStyle = style3;
                    sheet.GetRow(num).GetCell(0x18).SetCellValue(info.SecondDay);
                    sheet.GetRow(num).CreateCell(0x19).CellStyle = style3;
                    sheet.GetRow(num).GetCell(0x19).SetCellValue(info.ThirdDay);
                    sheet.GetRow(num).CreateCell(0x1a).CellStyle = style3;
                    sheet.GetRow(num).GetCell(0x1a).SetCellValue(info.FourDay);
                    sheet.GetRow(num).CreateCell(0x1b).CellStyle = style3;
                    sheet.GetRow(num).GetCell(0x1b).SetCellValue(info.FiveDay);
                    num++;
                }
                // FileMode.Create makes the file or overwrites one of the same name; the folder is
                // new for this call, so nothing is overwritten. Closing inside the using is
                // repeated by its Dispose and does no harm.
                using (stream = new FileStream(filename, FileMode.Create))
                {
                    ((POIDocument)workbook).Write(stream);
                    stream.Close();
                }
                // The path is added only after the write finished, so a failure while building or
                // saving leaves the returned list empty.
                list.Add(item);
            }
            catch (Exception exception)
            {
                // Any exception raised while building or writing the workbook ends here, and the
                // list comes back empty.
                statusCode = "13002";
                errMsg = exception.Message;
            }
            return list;
        }

        /// <summary>
        /// Finishes the GIS attribute-update step of every open row tied to a work order and
        /// returns whether any row was found. A true result does not depend on WorkFlowFinish
        /// succeeding. statusCode and errMsg hold only the last finish's outcome, or the query's
        /// message when nothing was found.
        /// </summary>
        public static bool HandOverAttUpdateFlow(string caseNO, string userID, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            // Doubling single quotes keeps a quote in caseNO or userID from ending the SQL
            // literal, and a null becomes empty text. This first query keeps only rows with
            // isupdate = 1 whose handler, 承办人ID, is the given user.
            string sql = string.Format("select t1.事件编号, t2.* from CIV_PATROL_ATT_REPORT t1 join\r\n              FLOWDOINGCASE t2 on t1.工单编号 = t2.案件编号 where isupdate = 1 and t2.案件编号='{0}' and 承办人ID = '{1}'", (caseNO ?? "").Replace("'", "''"), (userID ?? "").Replace("'", "''"));
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (((table == null) || (table.Rows == null)) || (table.Rows.Count < 1))
            {
                // When the given user has no such row, the query runs again without the handler
                // filter, so the rows of any handler on that order are finished instead; errMsg is
                // replaced by this second query's message.
                sql = string.Format("select t1.事件编号, t2.* from CIV_PATROL_ATT_REPORT t1 join\r\n                        FLOWDOINGCASE t2 on t1.工单编号 = t2.案件编号 where isupdate = 1 and t2.案件编号='{0}'", (caseNO ?? "").Replace("'", "''"));
                table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            }
            // A null table, null rows or no rows after both tries gives false with nothing
            // finished.
            if ((((table == null) || (table.Rows == null)) || (table.Rows.Count < 1)))
            {
                return false;
            }
            for (int i = 0; i < table.Rows.Count; i++)
            {
                // Each row is finished as its own step. The handler and StepID come from the row's
                // 承办人ID and ID0 columns through DBTool.ToInt, and the case and event numbers from
                // its 案件编号 and 事件编号.
                FlowInfoPostParam param = new FlowInfoPostParam();
                param.caseInfo.FlowName = "GIS属性更新流程";
                param.caseInfo.NodeName = "GIS属性更新";
                param.caseInfo.UserID = DBTool.ToInt(table.Rows[i]["承办人ID"]);
                param.caseInfo.StepID = DBTool.ToInt(table.Rows[i]["ID0"]);
                param.caseInfo.EventMainTable = "CIV_PATROL_ATT_REPORT";
                param.caseInfo.CloseEvent = 1;
                param.caseInfo.CaseNo = table.Rows[i]["案件编号"].ToString();
                param.caseInfo.EventCode = table.Rows[i]["事件编号"].ToString();
                // statusCode and errMsg are overwritten on each pass, so a failure on an earlier
                // row is hidden by a later success, and the loop goes on after a failure.
                FlowMethod.WorkFlowFinish(param, out statusCode, out errMsg, "", null);
            }
            return true;
        }
    }
}
