/*
 * Reads, saves and exports daily production-cost records for one month: electricity and chemical
 * use for the second and third water plants and for the sewage plant. The Select methods load the
 * month's rows from the cost tables through GetTable and build one item per calendar day, filling
 * it from rows whose date matches that day. The Report methods take a JSON list, delete the
 * month's stored rows and insert the replacements inside one transaction. The Post variants parse
 * a form-encoded body and pass year, month and table on. The Export methods call the matching
 * Select, write the items into an .xls template with NPOI and return the workbook as an attachment
 * on the current WCF web response.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using CityServer.Lawer;
using Newtonsoft.Json;
using CityServer.IntegratedServer.GarteRel.supportClasses;

namespace CityServer.IntegratedServer.GarteRel
{
    public partial class REST : IREST
    {
        #region 供水——公司生产成本
        /// <summary>
        /// Returns one item per day of the month with both water plants' usage figures. When perT
        /// is "1" it also queries meter history for each day's flow totals and derives per-unit
        /// ratios from them. Any other value, such as the "0" that ExportToExcel passes, skips the
        /// history queries, so the supply and ratio fields come out empty.
        /// </summary>
        public List<FactoryCostResultItem> FactoryCostResultSelect(string year, string month, string perT)
        {
            List<FactoryCostResultItem> result = new List<FactoryCostResultItem>();
            FactoryCostResultItem item = null;
            // year and month are concatenated and parsed as the first of the month. Later range
            // bounds and day lookups are all offsets from this midnight value.
            DateTime start = Convert.ToDateTime(year + "-" + month + "-01");
            // A single query loads every cost row in the half-open range [start, start + 1 month).
            // The per-day loop then filters this in-memory table and makes no further cost
            // queries.
            string sql = "SELECT [ID],[日期],[耗电量],[盐酸],[亚氯酸钠],[聚合氯化铝铁],[水厂名称] FROM [dbo].[制水成本信息表] where [日期] >='" + start + "' and [日期] < '" + start.AddMonths(1) + "'";
            DataTable dt = this.GetTable(sql);
            // Runs once for each calendar day, because the bound is the first of the next month. A
            // 30-day month gives i = 0..29 and 30 items, and days with no stored rows still get an
            // item.
            for (int i = 0; start.AddDays(i) < start.AddMonths(1); i++)
            {
                item = new FactoryCostResultItem();
                // The day number is not zero-padded, so i = 4 gives "year-month-5" with month
                // exactly as passed in.
                item.time = year + "-" + month + "-" + (i + 1).ToString();
                try
                {
                    // These hold the day's flow totals as strings. An empty string means no value,
                    // and they stay empty unless perT is "1".
                    string sc2Sp = "";
                    string sc3Sp = "";
                    //查询历史出厂总流量
                    if (perT == "1")
                    {
                        // The flow window runs from 08:00 on the day to 08:00 the next day. The
                        // cost rows, by contrast, are matched on the midnight date.
                        DateTime start8 = Convert.ToDateTime(year + "-" + month + "-01 8:00");//日汇总从早上8点开始
                        // For each of tags 354, 350 and 514, the inner query finds the first and
                        // last sample times in the window. The outer query takes the PV values at
                        // those two times and returns MAX − MIN as pvCount, the change in the
                        // reading across the window. A tag with a single sample in the window
                        // yields 0, and a tag with no samples yields no row.
                        string sp_sql = "SELECT  MAX(t.PV)-MIN(t.PV) pvCount,temp.TagID   FROM [dbo].[CIV_MONITOR_HISTORYDATA] t,(   select MAX(Time)maxTime,MIN(Time)minTime,TagID from [dbo].[CIV_MONITOR_HISTORYDATA] where TagID in (354,350,514) and Time>='" + start8.AddDays(i) + "' and Time<'" + start8.AddDays(i + 1) + "' group by TagID ) temp where t.TagID=temp.TagID and (t.Time=temp.maxTime or t.Time=temp.minTime) group by temp.TagID";
                        DataTable sp_dt = this.GetTable(sp_sql);
                        //附加历史累计流量
                        for (int k = 0; k < sp_dt.Rows.Count; k++)
                        {
                            // A database NULL turns into "" through ToString, so the empty-string
                            // test skips tags whose difference is NULL.
                            if (sp_dt.Rows[k]["pvCount"].ToString() != "" && sp_dt.Rows[k]["pvCount"] != null)
                            {
                                // Tags 350 and 354 are added together for the second plant. For
                                // example, 1200 and 800 give sc2Sp = "2000", and the order of the
                                // rows does not matter.
                                if (sp_dt.Rows[k]["TagID"].ToString() == "350" || sp_dt.Rows[k]["TagID"].ToString() == "354")
                                {
                                    if (sc2Sp == "")
                                    {
                                        sc2Sp = sp_dt.Rows[k]["pvCount"].ToString();
                                    }
                                    else
                                    {
                                        sc2Sp = (Convert.ToDouble(sc2Sp) + Convert.ToDouble(sp_dt.Rows[k]["pvCount"].ToString())).ToString();
                                    }
                                }
                                // Only tag 514 feeds the third plant, and its value is assigned
                                // rather than added.
                                if (sp_dt.Rows[k]["TagID"].ToString() == "514")
                                {
                                    sc3Sp = sp_dt.Rows[k]["pvCount"].ToString();
                                }
                            }
                        }
                    }
                    // DataTable.Select compares 日期 with the day's midnight value rendered as a
                    // string, so only rows stored at exactly midnight of that day match.
                    DataRow[] rows = dt.Select("日期= '" + start.AddDays(i) + "'");
                    if (rows.Length != 0)
                    {
                        for (int j = 0; j < rows.Length; j++)
                        {
                            // Rows are routed by plant name, and rows with any other name are
                            // ignored. If one plant has two rows on the same day, the later row's
                            // values overwrite the earlier ones.
                            if (rows[j]["水厂名称"].ToString() == "第二水厂")
                            {
                                item.time = year + "-" + month + "-" + (i + 1).ToString();
                                item.sc2ELEC = rows[j]["耗电量"].ToString();
                                item.sc2HA = rows[j]["盐酸"].ToString();
                                item.sc2SH = rows[j]["亚氯酸钠"].ToString();
                                item.sc2PAFC = rows[j]["聚合氯化铝铁"].ToString();
                                item.sc2Supply = sc2Sp;
                                // Ratios are computed only when there is a flow total and it is
                                // not the literal string "0". Otherwise the else branch blanks all
                                // four ratios, and sc2Supply keeps the raw string.
                                if (sc2Sp != "" && sc2Sp != "0")
                                {
                                    if (item.sc2ELEC != "")
                                    {
                                        // The flow is divided by 1000 before it is used as the
                                        // divisor. Electricity 5000 with sc2Sp 2000000 gives 5000
                                        // / 2000 = 2.5, rounded to 2 places. The chemical ratios
                                        // below use the same formula but round to 3 places.
                                        item.sc2ELECperT = Math.Round(Convert.ToDouble(item.sc2ELEC) / (Convert.ToDouble(sc2Sp) / 1000), 2).ToString();
                                    }
                                    else
                                    {
                                        item.sc2ELECperT = "";
                                    }
                                    if (item.sc2HA != "")
                                    {
                                        item.sc2HAperT = Math.Round(Convert.ToDouble(item.sc2HA) / (Convert.ToDouble(sc2Sp) / 1000), 3).ToString();
                                    }
                                    else
                                    {
                                        item.sc2HAperT = "";
                                    }
                                    if (item.sc2SH != "")
                                    {
                                        item.sc2SHperT = Math.Round(Convert.ToDouble(item.sc2SH) / (Convert.ToDouble(sc2Sp) / 1000), 3).ToString();
                                    }
                                    else
                                    {
                                        item.sc2SHperT = "";
                                    }
                                    if (item.sc2PAFC != "")
                                    {
                                        item.sc2PAFCperT = Math.Round(Convert.ToDouble(item.sc2PAFC) / (Convert.ToDouble(sc2Sp) / 1000), 3).ToString();
                                    }
                                    else
                                    {
                                        item.sc2PAFCperT = "";
                                    }
                                    // The supply figure is replaced by its scaled value only after
                                    // every ratio has been computed from the raw sc2Sp; 2000000
                                    // becomes "2000".
                                    item.sc2Supply = Math.Round(Convert.ToDouble(sc2Sp) / 1000, 3).ToString();
                                }
                                else
                                {
                                    item.sc2ELECperT = "";
                                    item.sc2HAperT = "";
                                    item.sc2SHperT = "";
                                    item.sc2PAFCperT = "";
                                }
                            }
                            else if (rows[j]["水厂名称"].ToString() == "第三水厂")
                            {
                                item.time = year + "-" + month + "-" + (i + 1).ToString();
                                item.sc3ELEC = rows[j]["耗电量"].ToString();
                                item.sc3HA = rows[j]["盐酸"].ToString();
                                item.sc3SH = rows[j]["亚氯酸钠"].ToString();
                                item.sc3PAFC = rows[j]["聚合氯化铝铁"].ToString();
                                item.sc3Supply = sc3Sp;
                                // Applies the same ratio rules as the second-plant branch, using
                                // tag 514's total with the same 2- and 3-place rounding.
                                if (sc3Sp != "" && sc3Sp != "0")
                                {
                                    if (item.sc3ELEC != "")
                                    {
                                        item.sc3ELECperT = Math.Round(Convert.ToDouble(item.sc3ELEC) / (Convert.ToDouble(sc3Sp) / 1000), 2).ToString();
                                    }
                                    else
                                    {
                                        item.sc3ELECperT = "";
                                    }
                                    if (item.sc3HA != "")
                                    {
                                        item.sc3HAperT = Math.Round(Convert.ToDouble(item.sc3HA) / (Convert.ToDouble(sc3Sp) / 1000), 3).ToString();
                                    }
                                    else
                                    {
                                        item.sc3HAperT = "";
                                    }
                                    if (item.sc3SH != "")
                                    {
                                        item.sc3SHperT = Math.Round(Convert.ToDouble(item.sc3SH) / (Convert.ToDouble(sc3Sp) / 1000), 3).ToString();
                                    }
                                    else
                                    {
                                        item.sc3SHperT = "";
                                    }
                                    if (item.sc3PAFC != "")
                                    {
                                        item.sc3PAFCperT = Math.Round(Convert.ToDouble(item.sc3PAFC) / (Convert.ToDouble(sc3Sp) / 1000), 3).ToString();
                                    }
                                    else
                                    {
                                        item.sc3PAFCperT = "";
                                    }
                                    item.sc3Supply = Math.Round(Convert.ToDouble(sc3Sp) / 1000, 3).ToString();
                                }
                                else
                                {
                                    item.sc3ELECperT = "";
                                    item.sc3HAperT = "";
                                    item.sc3SHperT = "";
                                    item.sc3PAFCperT = "";
                                }
                            }
                        }
                    }
                    // Every day's item is added, including days with no cost rows, which carry
                    // only time.
                    result.Add(item);
                }
                catch (Exception exc)
                {
                    // Callers receive a plain Exception that carries only the original failure's
                    // message.
                    throw new Exception(exc.Message);
                }
            }
            return result;
        }

        private static string AddParam(SqlCommand comm, string value)
        {
            string name = "@p" + comm.Parameters.Count;
            comm.Parameters.AddWithValue(name, value ?? "");
            return name;
        }

        /// <summary>
        /// Replaces all stored water-plant rows for the month with the contents of table, a JSON
        /// array of FactoryCostResultItem. Each item becomes two rows, one per plant. It returns
        /// false if the insert fails and true once the transaction commits.
        /// </summary>
        public bool FactoryCostResultReport(string year, string month, string table)
        {
            List<FactoryCostResultItem> receives = JsonConvert.DeserializeObject<List<FactoryCostResultItem>>(table);
            DateTime start = Convert.ToDateTime(year + "-" + month + "-01");
            string sql = string.Empty;
            #region 事务处理
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                conn.Open();
                using (SqlTransaction tran = conn.BeginTransaction())
                {
                    using (SqlCommand comm = conn.CreateCommand())
                    {
                        comm.Transaction = tran;
                        // The delete runs inside the transaction, so a failed insert that is
                        // rolled back restores the month's previous rows.
                        sql = "DELETE FROM [dbo].[制水成本信息表] where [日期] >= '" + start + "' and [日期] < '" + start.AddMonths(1) + "'";
                        comm.CommandText = sql;
                        comm.ExecuteNonQuery();
                        // All new rows go into one multi-row INSERT statement. Each item adds two
                        // value tuples, for the second and third plants, with the plant name
                        // written as a literal. With 30 items this gives 60 tuples and 300
                        // parameters.
                        sql = "insert into [dbo].[制水成本信息表](日期,耗电量 ,盐酸 ,亚氯酸钠 ,聚合氯化铝铁 ,水厂名称) values";
                        for (int i = 0; i < receives.Count; i++)
                        {
                            sql = sql + "(" + AddParam(comm, receives[i].time) + "," + AddParam(comm, receives[i].sc2ELEC) + "," + AddParam(comm, receives[i].sc2HA) + "," + AddParam(comm, receives[i].sc2SH) + "," + AddParam(comm, receives[i].sc2PAFC) + ",'第二水厂'),";
                            sql = sql + "(" + AddParam(comm, receives[i].time) + "," + AddParam(comm, receives[i].sc3ELEC) + "," + AddParam(comm, receives[i].sc3HA) + "," + AddParam(comm, receives[i].sc3SH) + "," + AddParam(comm, receives[i].sc3PAFC) + ",'第三水厂'),";
                        }
                        // Removes the trailing comma after the last tuple. With an empty list
                        // there is no comma, so the cut removes the final letter of "values"
                        // instead. The statement then fails, and the catch rolls back the delete
                        // and returns false.
                        sql = sql.Substring(0, sql.Length - 1);
                        comm.CommandText = sql;
                        // Only the insert is inside the try. If the delete throws, the exception
                        // leaves the method, and disposing the uncommitted transaction rolls it
                        // back.
                        try
                        {
                            comm.ExecuteNonQuery();
                        }
                        catch
                        {
                            tran.Rollback();
                            return false;
                        }
                        // The commit is reached only after the insert succeeds, so the delete and
                        // the insert take effect together.
                        tran.Commit();
                    }
                }
            }
            #endregion
            return true;
        }

        public bool FactoryCostResultReportPost(Stream stream)
        {
            // The body is read with the system default encoding and then parsed as form data.
            // ParseQueryString URL-decodes the values, so table must arrive URL-encoded, and a
            // missing key is passed on as null.
            StreamReader streamReader = new StreamReader(stream, System.Text.Encoding.Default);
            string postData = streamReader.ReadToEnd();
            streamReader.Close();
            NameValueCollection bodyValue = HttpUtility.ParseQueryString(postData);
            return FactoryCostResultReport(bodyValue["year"], bodyValue["month"], bodyValue["table"]);
        }

        /// <summary>
        /// Calls the Select method with perT "0", so no meter history is queried. The sheet gets
        /// only the raw usage figures and leaves out supply and ratios.
        /// </summary>
        public Stream ExportToExcel(string year, string month)
        {
            List<FactoryCostResultItem> receives = FactoryCostResultSelect(year, month, "0");
            string templetUrl = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ExcelTemplet\\生产成本";
            // The template is opened read-only and closed once NPOI has loaded it. All later edits
            // affect only the in-memory workbook, never the template file.
            HSSFWorkbook hssfworkbook = null; using (FileStream file = new FileStream(templetUrl + "\\二三水厂成本运行记录表.xls", FileMode.Open, FileAccess.Read)) { hssfworkbook = new HSSFWorkbook(file); }
            HSSFSheet sheet = (HSSFSheet)hssfworkbook.GetSheetAt(0);
            // One shared style is applied to every written cell: thin borders on all four sides, a
            // white fill, and an 11-point font named 宋体.
            HSSFCellStyle celstyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
            celstyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin; celstyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin; celstyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin; celstyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin; celstyle.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index;
            IFont hssfFontStyle = (IFont)hssfworkbook.CreateFont(); hssfFontStyle.FontHeightInPoints = 11; hssfFontStyle.Boldweight = 500; celstyle.SetFont(hssfFontStyle); hssfFontStyle.FontName = "宋体";
            try
            {
                // Data starts at row index 3, leaving the template's first three rows as headers.
                // Column 0 holds the date, columns 1–4 the second plant's values and columns 5–8
                // the third plant's. CreateRow replaces any template row that already exists at
                // that index.
                for (int i = 0; i < receives.Count; i++)
                {
                    sheet.CreateRow(i + 3).CreateCell(0).SetCellValue(receives[i].time); sheet.GetRow(i + 3).GetCell(0).CellStyle = celstyle;
                    sheet.GetRow(i + 3).CreateCell(1).SetCellValue(receives[i].sc2ELEC); sheet.GetRow(i + 3).GetCell(1).CellStyle = celstyle;
                    sheet.GetRow(i + 3).CreateCell(2).SetCellValue(receives[i].sc2HA); sheet.GetRow(i + 3).GetCell(2).CellStyle = celstyle;
                    sheet.GetRow(i + 3).CreateCell(3).SetCellValue(receives[i].sc2SH); sheet.GetRow(i + 3).GetCell(3).CellStyle = celstyle;
                    sheet.GetRow(i + 3).CreateCell(4).SetCellValue(receives[i].sc2PAFC); sheet.GetRow(i + 3).GetCell(4).CellStyle = celstyle;
                    sheet.GetRow(i + 3).CreateCell(5).SetCellValue(receives[i].sc3ELEC); sheet.GetRow(i + 3).GetCell(5).CellStyle = celstyle;
                    sheet.GetRow(i + 3).CreateCell(6).SetCellValue(receives[i].sc3HA); sheet.GetRow(i + 3).GetCell(6).CellStyle = celstyle;
                    sheet.GetRow(i + 3).CreateCell(7).SetCellValue(receives[i].sc3SH); sheet.GetRow(i + 3).GetCell(7).CellStyle = celstyle;
                    sheet.GetRow(i + 3).CreateCell(8).SetCellValue(receives[i].sc3PAFC); sheet.GetRow(i + 3).GetCell(8).CellStyle = celstyle;
                }
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message);
            }

            // The workbook is written to a memory stream and then copied through ToArray into a
            // new stream, which is positioned at 0 so the caller reads from the start.
            MemoryStream ms = new MemoryStream();
            hssfworkbook.Write(ms);
            // Path.GetFileName removes any directory parts that year or month might bring into the
            // name. The UTF-8 URL-encoding suits the filename*=UTF-8'' form used in the header.
            string filename = HttpUtility.UrlEncode(Path.GetFileName("二三水厂成本运行记录表_" + year + "年" + month + "月.xls"), System.Text.Encoding.UTF8);
            System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + filename);
            System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
            return new MemoryStream(ms.ToArray());
        }

        public Stream ExportToExcelPost(Stream requestStream)
        {
            // Disposing the reader here does not affect the result, because ExportToExcel returns
            // its own independent memory stream.
            using (StreamReader sr = new StreamReader(requestStream, System.Text.Encoding.Default))
            {
                string postData = sr.ReadToEnd();
                NameValueCollection bodyValue = HttpUtility.ParseQueryString(postData);
                Stream stream = ExportToExcel(bodyValue["year"], bodyValue["month"]);
                return stream;
            }
        }
        #endregion

        #region 排水——污水处理厂生产成本

        /// <summary>
        /// Returns one sewage-plant item per day of the month. Only the first row matching a day is
        /// used, and the plant-name column is neither read nor checked.
        /// </summary>
        public List<DirtyFactoryCostResultItem> DirtyFactoryCostSelect(string year, string month)
        {
            List<DirtyFactoryCostResultItem> result = new List<DirtyFactoryCostResultItem>();
            DirtyFactoryCostResultItem item = null;
            DateTime start = Convert.ToDateTime(year + "-" + month + "-01");
            string sql = "SELECT [ID],[日期],[耗电量],[聚合硫酸铁],[聚合氯化铝],[聚丙烯酰胺],[污水厂名称] FROM [dbo].[污水处理成本信息表] where [日期] >='" + start + "' and [日期] < '" + start.AddMonths(1) + "'";
            DataTable dt = this.GetTable(sql);
            for (int i = 0; start.AddDays(i) < start.AddMonths(1); i++)
            {
                item = new DirtyFactoryCostResultItem();
                try
                {
                    // As in the water-plant select, only rows whose 日期 is exactly midnight of the
                    // day match.
                    DataRow[] rows = dt.Select("日期= '" + start.AddDays(i) + "'");
                    if (rows.Length != 0)
                    {
                        item.time = year + "-" + month + "-" + (i + 1).ToString();
                        item.wscELEC = rows[0]["耗电量"].ToString();
                        item.wscPFS = rows[0]["聚合硫酸铁"].ToString();
                        item.wscPAC = rows[0]["聚合氯化铝"].ToString();
                        item.wscPAM = rows[0]["聚丙烯酰胺"].ToString();
                    }
                    else
                    {
                        // A day without a row still gets an item, with time set and every usage
                        // field left unset.
                        item.time = year + "-" + month + "-" + (i + 1).ToString();
                    }
                }
                catch (Exception exc)
                {
                    throw new Exception(exc.Message);
                }
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Replaces the month's sewage rows with the contents of table, a JSON array of
        /// DirtyFactoryCostResultItem. Each item becomes one row tagged 污水处理厂. The
        /// delete-then-insert transaction, the empty-list behaviour and the return values match
        /// FactoryCostResultReport.
        /// </summary>
        public bool DirtyFactoryCostResultReport(string year, string month, string table)
        {
            List<DirtyFactoryCostResultItem> receives = JsonConvert.DeserializeObject<List<DirtyFactoryCostResultItem>>(table);
            DateTime start = Convert.ToDateTime(year + "-" + month + "-01");
            string sql = string.Empty;
            #region 事务处理
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
            {
                conn.Open();
                using (SqlTransaction tran = conn.BeginTransaction())
                {
                    using (SqlCommand comm = conn.CreateCommand())
                    {
                        comm.Transaction = tran;
                        sql = "DELETE FROM [dbo].[污水处理成本信息表] where [日期] >= '" + start + "' and [日期] < '" + start.AddMonths(1) + "'";
                        comm.CommandText = sql;
                        comm.ExecuteNonQuery();
                        sql = "insert into [dbo].[污水处理成本信息表] (日期,耗电量 ,聚合硫酸铁 ,聚合氯化铝 ,聚丙烯酰胺 ,污水厂名称) values";
                        for (int i = 0; i < receives.Count; i++)
                        {
                            // Each item contributes one five-parameter tuple, so 31 items give 31
                            // tuples and 155 parameters.
                            sql = sql + "(" + AddParam(comm, receives[i].time) + "," + AddParam(comm, receives[i].wscELEC) + "," + AddParam(comm, receives[i].wscPFS) + "," + AddParam(comm, receives[i].wscPAC) + "," + AddParam(comm, receives[i].wscPAM) + ",'污水处理厂'),";
                        }
                        sql = sql.Substring(0, sql.Length - 1);
                        comm.CommandText = sql;
                        try
                        {
                            comm.ExecuteNonQuery();
                        }
                        catch
                        {
                            tran.Rollback();
                            return false;
                        }
                        tran.Commit();
                    }
                }
            }
            #endregion
            return true;
        }

        public bool DirtyFactoryCostResultReportPost(Stream stream)
        {
            // Parses the form body the same way as FactoryCostResultReportPost, reading the year,
            // month and table keys.
            StreamReader streamReader = new StreamReader(stream, System.Text.Encoding.Default);
            string postData = streamReader.ReadToEnd();
            streamReader.Close();
            NameValueCollection bodyValue = HttpUtility.ParseQueryString(postData);
            return DirtyFactoryCostResultReport(bodyValue["year"], bodyValue["month"], bodyValue["table"]);
        }

        /// <summary>
        /// Fills the sewage template starting at row index 3. Column 0 holds the date and columns
        /// 1–4 hold electricity followed by the three chemicals. Styling and response handling
        /// match ExportToExcel.
        /// </summary>
        public Stream DirtyFactoryExportToExcel(string year, string month)
        {
            List<DirtyFactoryCostResultItem> receives = DirtyFactoryCostSelect(year, month);
            string templetUrl = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ExcelTemplet\\生产成本";
            HSSFWorkbook hssfworkbook = null; using (FileStream file = new FileStream(templetUrl + "\\污水厂成本运行记录表.xls", FileMode.Open, FileAccess.Read)) { hssfworkbook = new HSSFWorkbook(file); }
            HSSFSheet sheet = (HSSFSheet)hssfworkbook.GetSheetAt(0);
            HSSFCellStyle celstyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
            celstyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin; celstyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin; celstyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin; celstyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin; celstyle.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index;
            IFont hssfFontStyle = (IFont)hssfworkbook.CreateFont(); hssfFontStyle.FontHeightInPoints = 11; hssfFontStyle.Boldweight = 500; celstyle.SetFont(hssfFontStyle); hssfFontStyle.FontName = "宋体";
            try
            {
                for (int i = 0; i < receives.Count; i++)
                {
                    sheet.CreateRow(i + 3).CreateCell(0).SetCellValue(receives[i].time); sheet.GetRow(i + 3).GetCell(0).CellStyle = celstyle;
                    sheet.GetRow(i + 3).CreateCell(1).SetCellValue(receives[i].wscELEC); sheet.GetRow(i + 3).GetCell(1).CellStyle = celstyle;
                    sheet.GetRow(i + 3).CreateCell(2).SetCellValue(receives[i].wscPFS); sheet.GetRow(i + 3).GetCell(2).CellStyle = celstyle;
                    sheet.GetRow(i + 3).CreateCell(3).SetCellValue(receives[i].wscPAC); sheet.GetRow(i + 3).GetCell(3).CellStyle = celstyle;
                    sheet.GetRow(i + 3).CreateCell(4).SetCellValue(receives[i].wscPAM); sheet.GetRow(i + 3).GetCell(4).CellStyle = celstyle;
                }
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message);
            }
            MemoryStream ms = new MemoryStream();
            hssfworkbook.Write(ms);
            string filename = HttpUtility.UrlEncode(Path.GetFileName("污水厂成本运行记录表_" + year + "年" + month + "月.xls"), System.Text.Encoding.UTF8);
            System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + filename);
            System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
            return new MemoryStream(ms.ToArray());
        }
        #endregion

        #region 供水排水——生产成本(水厂和污水厂合并)

        /// <summary>
        /// Merges both cost tables into one item per day: second- and third-plant usage from the
        /// water table, and sewage-plant usage from the first sewage row for that day. It makes no
        /// flow queries and computes no ratios.
        /// </summary>
        public List<CostResultItem> CostResultSelect(string year, string month)
        {
            List<CostResultItem> result = new List<CostResultItem>();
            CostResultItem item = null;
            DateTime start = Convert.ToDateTime(year + "-" + month + "-01");

            string sql = "SELECT [ID],[日期],[耗电量] ,[盐酸] ,[亚氯酸钠] ,[聚合氯化铝铁] ,[水厂名称] FROM [dbo].[制水成本信息表] where [日期] >='" + start + "' and [日期] < '" + start.AddMonths(1) + "'";
            DataTable dt = this.GetTable(sql);

            string sql2 = "SELECT [ID],[日期],[耗电量],[聚合硫酸铁],[聚合氯化铝],[聚丙烯酰胺],[污水厂名称] FROM [dbo].[污水处理成本信息表] where [日期] >='" + start + "' and [日期] < '" + start.AddMonths(1) + "'";
            DataTable dt2 = this.GetTable(sql2);

            for (int i = 0; start.AddDays(i) < start.AddMonths(1); i++)
            {
                item = new CostResultItem();
                try
                {
                    #region 供水部分
                    // time is set before either lookup, so days with no rows in either table still
                    // carry their date.
                    item.time = year + "-" + month + "-" + (i + 1).ToString();
                    DataRow[] rows = dt.Select("日期= '" + start.AddDays(i) + "'");
                    if (rows.Length != 0)
                    {
                        for (int j = 0; j < rows.Length; j++)
                        {
                            if (rows[j]["水厂名称"].ToString() == "第二水厂")
                            {
                                item.sc2ELEC = rows[j]["耗电量"].ToString();
                                item.sc2HA = rows[j]["盐酸"].ToString();
                                item.sc2SH = rows[j]["亚氯酸钠"].ToString();
                                item.sc2PAFC = rows[j]["聚合氯化铝铁"].ToString();
                            }
                            else if (rows[j]["水厂名称"].ToString() == "第三水厂")
                            {
                                item.sc3ELEC = rows[j]["耗电量"].ToString();
                                item.sc3HA = rows[j]["盐酸"].ToString();
                                item.sc3SH = rows[j]["亚氯酸钠"].ToString();
                                item.sc3PAFC = rows[j]["聚合氯化铝铁"].ToString();
                            }
                        }
                    }
                    #endregion

                    #region 排水部分
                    // rows is reused for the sewage table, and only its first match is read, as in
                    // DirtyFactoryCostSelect.
                    rows = dt2.Select("日期= '" + start.AddDays(i) + "'");
                    if (rows.Length != 0)
                    {
                        item.wscELEC = rows[0]["耗电量"].ToString();
                        item.wscPFS = rows[0]["聚合硫酸铁"].ToString();
                        item.wscPAC = rows[0]["聚合氯化铝"].ToString();
                        item.wscPAM = rows[0]["聚丙烯酰胺"].ToString();
                    }
                    #endregion

                }
                catch (Exception exc)
                {
                    throw new Exception(exc.Message);
                }
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// Fills the combined template starting at row index 5, leaving five header rows. Columns
        /// 0–8 follow the water-plant layout of ExportToExcel, and columns 9–12 hold the sewage
        /// plant's electricity and three chemicals.
        /// </summary>
        public Stream CostResultExportToExcel(string year, string month)
        {
            List<CostResultItem> receives = CostResultSelect(year, month);
            string templetUrl = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ExcelTemplet\\生产成本";
            HSSFWorkbook hssfworkbook = null; using (FileStream file = new FileStream(templetUrl + "\\成本运行记录表.xls", FileMode.Open, FileAccess.Read)) { hssfworkbook = new HSSFWorkbook(file); }
            HSSFSheet sheet = (HSSFSheet)hssfworkbook.GetSheetAt(0);
            HSSFCellStyle celstyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
            celstyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin; celstyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin; celstyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin; celstyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin; celstyle.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index;
            IFont hssfFontStyle = (IFont)hssfworkbook.CreateFont(); hssfFontStyle.FontHeightInPoints = 11; hssfFontStyle.Boldweight = 500; celstyle.SetFont(hssfFontStyle); hssfFontStyle.FontName = "宋体";
            try
            {
                for (int i = 0; i < receives.Count; i++)
                {
                    sheet.CreateRow(i + 5).CreateCell(0).SetCellValue(receives[i].time); sheet.GetRow(i + 5).GetCell(0).CellStyle = celstyle;
                    sheet.GetRow(i + 5).CreateCell(1).SetCellValue(receives[i].sc2ELEC); sheet.GetRow(i + 5).GetCell(1).CellStyle = celstyle;
                    sheet.GetRow(i + 5).CreateCell(2).SetCellValue(receives[i].sc2HA); sheet.GetRow(i + 5).GetCell(2).CellStyle = celstyle;
                    sheet.GetRow(i + 5).CreateCell(3).SetCellValue(receives[i].sc2SH); sheet.GetRow(i + 5).GetCell(3).CellStyle = celstyle;
                    sheet.GetRow(i + 5).CreateCell(4).SetCellValue(receives[i].sc2PAFC); sheet.GetRow(i + 5).GetCell(4).CellStyle = celstyle;
                    sheet.GetRow(i + 5).CreateCell(5).SetCellValue(receives[i].sc3ELEC); sheet.GetRow(i + 5).GetCell(5).CellStyle = celstyle;
                    sheet.GetRow(i + 5).CreateCell(6).SetCellValue(receives[i].sc3HA); sheet.GetRow(i + 5).GetCell(6).CellStyle = celstyle;
                    sheet.GetRow(i + 5).CreateCell(7).SetCellValue(receives[i].sc3SH); sheet.GetRow(i + 5).GetCell(7).CellStyle = celstyle;
                    sheet.GetRow(i + 5).CreateCell(8).SetCellValue(receives[i].sc3PAFC); sheet.GetRow(i + 5).GetCell(8).CellStyle = celstyle;

                    sheet.GetRow(i + 5).CreateCell(9).SetCellValue(receives[i].wscELEC); sheet.GetRow(i + 5).GetCell(9).CellStyle = celstyle;
                    sheet.GetRow(i + 5).CreateCell(10).SetCellValue(receives[i].wscPFS); sheet.GetRow(i + 5).GetCell(10).CellStyle = celstyle;
                    sheet.GetRow(i + 5).CreateCell(11).SetCellValue(receives[i].wscPAC); sheet.GetRow(i + 5).GetCell(11).CellStyle = celstyle;
                    sheet.GetRow(i + 5).CreateCell(12).SetCellValue(receives[i].wscPAM); sheet.GetRow(i + 5).GetCell(12).CellStyle = celstyle;
                }
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message);
            }
            MemoryStream ms = new MemoryStream();
            hssfworkbook.Write(ms);
            // The download name follows the same URL-encoded filename* pattern as the other two
            // exports.
            string filename = HttpUtility.UrlEncode(Path.GetFileName("成本运行记录表_" + year + "年" + month + "月.xls"), System.Text.Encoding.UTF8);
            System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + filename);
            System.ServiceModel.Web.WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
            return new MemoryStream(ms.ToArray());
        }
        #endregion
    }
}
