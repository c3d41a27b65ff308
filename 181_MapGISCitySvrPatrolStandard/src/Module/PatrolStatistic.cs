/*
 * Builds patrol statistics for departments and inspectors: it lists the departments to report on,
 * reads login and logout records, and runs stored procedures for online duration and mileage per
 * person and per period. Query methods go through the DatabaseHelper.Instance singleton and wrap
 * rows in Results<T>, setting say.statusCode and say.errMsg on failure. The two export methods
 * call the same per-person procedures as their query counterparts. They write the rows to an .xls
 * workbook with NPOI under a fresh GUID folder and return a relative path for download. The
 * online-duration export also calls GetWorkTimeLength to cap the effective hours for single-day
 * queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using MapGISCitySvr_Patrol_Standard.Entity;
using System.Configuration;
using Robot;
using System.Xml.Linq;
using CityServer.Lawer;
namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// 巡检统计业务处理类
    /// </summary>
    public class PatrolStatistic
    {
        /// <summary>
        /// 获取在线巡检机构
        /// </summary>
        /// <returns></returns>
        public static Results<Departsinfo> GetDeparts()
        {
            // as feedback information
            string errMsg = "";
            // data return 
            Results<Departsinfo> result = new Results<Departsinfo>();
            //获取配置表指定的统计机构
            string staticDeparts = "";
            // Every failure while reading the config is swallowed, including a malformed XML file
            // and a missing staticOrgan element (whose null Element makes .Value throw). In each
            // case staticDeparts stays empty and the query falls back to all departments.
            try
            {
                // The config path is fixed relative to the application base directory, so moving
                // the product folder means changing this line.
                string patrolXmlPath = AppDomain.CurrentDomain.BaseDirectory + @"Product\Patrol\cityfw\CityPatrol\xml\CityPatrol.xml";//配置文件路径
                if (File.Exists(patrolXmlPath))//如果存在
                {
                    XElement _root = XElement.Load(patrolXmlPath);
                    // The value is read as a comma-separated list of department names that must
                    // match FLOW_GROUPS.名称 exactly.
                    staticDeparts = _root.Element("staticOrgan").Value;//从配置文件中取出staticOrgan的值
                }
            }
            catch { }
            string strSql = "";
            // An empty or whitespace-only staticOrgan is treated the same as a missing file: every
            // group of 类型=1 is returned.
            if (string.IsNullOrWhiteSpace(staticDeparts))
            {
                strSql = string.Format("select * from FLOW_GROUPS where 类型=1");//否则取出来所有的机构
            }
            else
            {
                string groupsname = "";
                // Names are not trimmed, so "A, B" yields "A" and " B", and the leading space must
                // then be present in the stored name.
                string[] departs = staticDeparts.Split(',');//拆分机构存储到数组
                for (int i = 0; i < departs.Length; i++)
                {
                    // Each name has single quotes doubled and is wrapped in quotes; for example, A
                    // and O'B become 'A','O''B' inside the IN list.
                    if (i == 0)
                        groupsname += "'" + departs[i].Replace("'", "''") + "'";
                    else
                        groupsname += ",'" + departs[i].Replace("'", "''") + "'";
                }
                strSql = string.Format("select * from FLOW_GROUPS where 类型=1 and 名称 in ({0})", groupsname);//根据拆分的机构通过切割查询
            }
            // A non-empty errMsg counts as failure even if a table came back, and getMe is then
            // left untouched.
            DataTable dataResult = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.say.errMsg = errMsg;
                return result;
            }

            // A null table without an error message returns the result with getMe as Results<T>
            // initialised it.
            if (dataResult != null)
            {
                List<Departsinfo> listRoutes = new List<Departsinfo>();
                foreach (DataRow row in dataResult.Rows)
                {
                    Departsinfo info = new Departsinfo();
                    // Only the ID and name columns are mapped; other FLOW_GROUPS columns fetched
                    // by select * are ignored.
                    info.pid = row["机构ID"].ToString();
                    info.pname = row["名称"].ToString();
                    listRoutes.Add(info);
                }
                result.getMe = listRoutes;
            }
            return result;
        }
        #region 按机构查询
        /// <summary>
        /// 查询巡检人员登录/退出记录
        /// </summary>
        /// <param name="userid">用户编号</param>
        /// <param name="stime">起始时间</param>
        /// <param name="endtime">终止时间</param>
        /// <returns></returns>
        public Results<LogTimeInfo> StaticLog(string userid, string stime, string endtime)
        {
            string errMsg = "";
            Results<LogTimeInfo> result = new Results<LogTimeInfo>();
            // The inner join on 用户编号 = 用户ID drops log rows whose user no longer exists in
            // FLOW_USERS.
            string sql = "select t1.用户编号,t2.名称,t1.操作时间,t1.操作类型 from PATROLMANLOG t1,FLOW_USERS t2 where t1.用户编号=t2.用户ID";
            if (!string.IsNullOrWhiteSpace(userid))
            {
                // An empty or whitespace userid adds no filter, so logs of all users are returned;
                // otherwise quotes are doubled before the ID is embedded in the SQL.
                sql += " and t1.用户编号='" + userid.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrWhiteSpace(stime))
            {
                // Convert.ToDateTime throws FormatException on unparsable text, and this method
                // has no catch, so the exception reaches the caller. Both time bounds are
                // inclusive.
                DateTime startTime = Convert.ToDateTime(stime);
                sql += " and t1.操作时间 >= " + DatabaseHelper.Instance.Oper.ConvertDate(startTime);
            }
            if (!string.IsNullOrWhiteSpace(endtime))
            {
                DateTime endTime = Convert.ToDateTime(endtime);
                sql += " and t1.操作时间 <= " + DatabaseHelper.Instance.Oper.ConvertDate(endTime);
            }
            // Any error reported by the helper is copied into say.errMsg and the partially built
            // result is returned without rows.
            DataTable dataResult = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.say.errMsg = errMsg;
                return result;
            }

            if (dataResult != null)
            {
                List<LogTimeInfo> listRoutes = new List<LogTimeInfo>();
                foreach (DataRow row in dataResult.Rows)
                {
                    LogTimeInfo info = new LogTimeInfo();
                    // The row's state comes straight from 操作类型 as text; this method does not
                    // interpret which value means login or logout.
                    info.name = row["名称"].ToString();
                    info.time = row["操作时间"].ToString();
                    info.state = row["操作类型"].ToString();
                    listRoutes.Add(info);
                }
                result.getMe = listRoutes;
            }
            return result;
        }
        /// <summary>
        /// 统计巡检在线时长按机构
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="sttime"></param>
        /// <param name="endtime"></param>
        /// <param name="departID"></param>
        /// <returns></returns>
        public Results<StaticRealTime> StaticRealTimeLenByPer3(string unit, string sttime, string endtime, string departID)
        {
            string errMsg = "";
            Results<StaticRealTime> result = new Results<StaticRealTime>();

            // Any exception inside, including a bad column index while mapping rows, is turned
            // into statusCode "-400" with the message appended.
            try
            {
                // All rows go into one StaticRealTime container, so on success getMe receives a
                // single element holding the whole per-person table.
                StaticRealTime list = new StaticRealTime();

                #region  执行统计

                // The procedure receives the unit, the start and end strings, the department ID,
                // and an integer oRtn parameter, in that order. The same set is rebuilt in
                // Export2ExcelRealTimeLen3.
                DbParameter[] parameter = new DbParameter[5];
                parameter[0] = DatabaseHelper.Instance.Oper.GetStringDbParameter("iunit", 100);
                parameter[0].Value = unit;
                parameter[1] = DatabaseHelper.Instance.Oper.GetStringDbParameter("istdt", 20);
                parameter[1].Value = sttime;
                parameter[2] = DatabaseHelper.Instance.Oper.GetStringDbParameter("ieddt", 20);
                parameter[2].Value = endtime;
                parameter[3] = DatabaseHelper.Instance.Oper.GetStringDbParameter("departID", 20);
                parameter[3].Value = departID;
                parameter[4] = DatabaseHelper.Instance.Oper.GetIntDbParameter("oRtn");
                parameter[4].Value = 4;//返回值

                // errMsg is filled by reference, but only a null DataSet or one with no tables is
                // treated as "no data" below.
                DataSet datasetResult = DatabaseHelper.Instance.ParameterExecuteDataSet("StaticRealTimeLenByPer3", parameter, CommandType.StoredProcedure, ref errMsg);
                // "-200" with 暂无数据 marks an empty result, as distinct from "-400" for an
                // exception.
                if (datasetResult == null || datasetResult.Tables.Count == 0)
                {
                    result.say.statusCode = "-200";
                    result.say.errMsg = "暂无数据";
                    return result;
                }

                #endregion

                if (datasetResult != null || datasetResult.Tables.Count == 0)
                {
                    // Only the first table is read, and columns are taken by position: 0 ID, 1
                    // name, 2 phone, 3 online time, 4 effective time, 5 log count. The procedure
                    // must keep that order.
                    DataTable tableResult = datasetResult.Tables[0];
                    for (int i = 0; i < tableResult.Rows.Count; i++)
                    {
                        TableRealTimes info = new TableRealTimes();
                        info.pid = tableResult.Rows[i][0].ToString();
                        info.pname = tableResult.Rows[i][1].ToString();
                        info.pphone = tableResult.Rows[i][2].ToString();
                        info.ptime = tableResult.Rows[i][3].ToString();
                        info.prealtime = tableResult.Rows[i][4].ToString();
                        info.log = tableResult.Rows[i][5].ToString();//返回值
                        list.TableRealTimes.Add(info);
                    }
                    result.getMe.Add(list);
                }
                return result;
            }
            catch (Exception ex)
            {
                result.say.statusCode = "-400";
                result.say.errMsg = "异常可能原因:\n" + ex.Message;
                return result;
            }
        }

        /// <summary>
        /// 统计每天的有效巡检在线时间长度
        /// </summary>
        /// <returns></returns>
        public int GetWorkTimeLength()
        {
            // The result is the number of configured work hours in a day, summed over all
            // WORKTIMESET rows. It returns -1 for an unrecognised server type and 0 when the query
            // fails.
            int length = 0;
            // The SQL Server form puts today's date in front of TIMESTART and TIMEEND, so both
            // must be time-of-day text. DATEDIFF(hour) counts hour boundaries crossed: 08:30 to
            // 17:00 gives 9.
            string sql = "select sum(datediff(hour,convert(datetime,convert(varchar(10),getdate(),120)+' '+TIMESTART),convert(datetime,convert(varchar(10),getdate(),120)+' '+TIMEEND))) from WORKTIMESET";
            // DataServerType selects the SQL dialect; only SQLSERVER and ORACLE are recognised.
            string rdbttypecode = ConfigurationManager.AppSettings["DataServerType"];//读取配置
            if (rdbttypecode == "SQLSERVER")
            {
                //连接SQLSERVER
            }
            else if (rdbttypecode == "ORACLE")//连接Oracle
            {
                // The Oracle form subtracts two dates, which gives days, and multiplies by 24, so
                // 08:30 to 17:00 gives 8.5 rather than the 9 from SQL Server.
                sql = "select sum(24*(to_date(to_char(sysdate,'yyyy-mm-dd')||' '||TIMEEND,'yyyy-mm-dd hh24:mi:ss')-to_date(to_char(sysdate,'yyyy-mm-dd')||' '||TIMESTART,'yyyy-mm-dd hh24:mi:ss'))) from WORKTIMESET";
            }
            else
            {
                // Any other server type returns -1 without querying. Export2ExcelRealTimeLen3
                // would then cap effective hours at -1 for single-day ranges.
                return -1;
            }
            try
            {
                // Convert.ToInt32 rounds a fractional sum to the nearest even integer, so 8.5
                // becomes 8 and 9.5 becomes 10.
                length = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql));
            }
            catch (Exception)
            {
                // Any failure, including a non-numeric scalar, yields 0 work hours.
                return 0;
            }
            return length;
        }


        /// <summary>
        /// 导出工单真实在线时间到Excel（按机构查询）
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="sttime"></param>
        /// <param name="endtime"></param>
        /// <param name="departID"></param>
        /// <returns></returns>
        public string Export2ExcelRealTimeLen3(string unit, string sttime, string endtime, string departID)
        {
            //获取巡检统计数据
            DbParameter[] parameter = new DbParameter[5];
            // These are the same procedure and parameters as StaticRealTimeLenByPer3, so the sheet
            // holds the rows that method returns.
            parameter[0] = DatabaseHelper.Instance.Oper.GetStringDbParameter("iunit", 100);
            parameter[0].Value = unit;
            parameter[1] = DatabaseHelper.Instance.Oper.GetStringDbParameter("istdt", 20);
            parameter[1].Value = sttime;
            parameter[2] = DatabaseHelper.Instance.Oper.GetStringDbParameter("ieddt", 20);
            parameter[2].Value = endtime;
            parameter[3] = DatabaseHelper.Instance.Oper.GetStringDbParameter("departID", 20);
            parameter[3].Value = departID;
            parameter[4] = DatabaseHelper.Instance.Oper.GetIntDbParameter("oRtn");
            parameter[4].Value = 4;//返回值
            // This overload reports no error text. A null DataSet simply produces a sheet with
            // only the title and header rows.
            DataSet dataResult = DatabaseHelper.Instance.ParameterExecuteDataSet("StaticRealTimeLenByPer3", parameter, CommandType.StoredProcedure);

            // The work length is fetched once and applied to every row of the sheet below.
            int worktimelength = GetWorkTimeLength();//获取有效登录时常（每天登录时间长度）

            //计算文件保存地址
            string savePath = "";

            //输出文件存储路径
            savePath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\DownLoadFiles\ExportExcel";

            // The export root sits two GetParent steps above the base directory. Because the base
            // directory ends with a separator, the first step returns that same folder without it.
            // For a base of C:\web\app\, files land under C:\web\BufFile\....
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }

            //唯一标识符
            string guid = Guid.NewGuid().ToString();
            // A new GUID folder per export keeps files from concurrent exports with the same
            // timestamp from overwriting each other.
            if (!Directory.Exists(savePath + @"\" + guid))
            {
                Directory.CreateDirectory(savePath + @"\" + guid);
            }

            //< 导出统计结果文件到Excel源数据 >
            string sDate = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss").Replace(':', '_');

            // Colons in the timestamp are replaced with underscores because ':' is not allowed in
            // Windows file names.
            string savefile = savePath + @"\" + guid + @"\巡检在线时长 " + sDate + ".xls";
            HSSFWorkbook book = new HSSFWorkbook();

            // These summary properties are stored in the .xls metadata only and do not affect the
            // sheet contents.
            DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
            dsi.Company = "TalsaRa";
            SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
            si.Author = "TalsaRa";
            si.LastAuthor = "TalsaRa";
            si.CreateDateTime = System.DateTime.Now;
            book.DocumentSummaryInformation = dsi;
            book.SummaryInformation = si;

            HSSFSheet sheet = book.CreateSheet("Sheet1") as HSSFSheet;

            // Row 0 holds the title, row 1 the headers, and data starts at row 2.
            HSSFCell topCell = (sheet.CreateRow(0).CreateCell(0)) as HSSFCell;
            topCell.SetCellValue("巡检在线时长表");
            HSSFCellStyle topCellStyle = book.CreateCellStyle() as HSSFCellStyle;
            topCellStyle.Alignment = HorizontalAlignment.Center;
            HSSFFont topCellFont = book.CreateFont() as HSSFFont;
            // NPOI font height is in twentieths of a point, so 18 * 18 = 324 gives a 16.2 pt
            // title.
            topCellFont.FontHeight = 18 * 18;
            topCellFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
            topCellStyle.SetFont(topCellFont);
            topCell.CellStyle = topCellStyle;
            // The title cell is merged across row 0, columns 0 to 4, spanning the five data
            // columns.
            sheet.AddMergedRegion(new NPOI.SS.Util.Region(0, 0, 0, 4));

            HSSFCellStyle cellStyle = book.CreateCellStyle() as HSSFCellStyle;
            HSSFFont cellFont = book.CreateFont() as HSSFFont;
            cellFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
            cellStyle.SetFont(cellFont);

            //在第二行输入表头
            sheet.CreateRow(1).CreateCell(0).SetCellValue("巡检人员");
            sheet.GetRow(1).CreateCell(1).SetCellValue("巡检设备号");
            sheet.GetRow(1).CreateCell(2).SetCellValue("在线时长(小时)");
            sheet.GetRow(1).CreateCell(3).SetCellValue("有效在线时长(小时)");
            sheet.GetRow(1).CreateCell(4).SetCellValue("登录/退出(次)");
            // Column width is in 1/256 of a character, so 6400 makes each of the five columns 25
            // characters wide.
            for (int j = 0; j < 5; j++)
            {
                sheet.GetRow(1).GetCell(j).CellStyle = cellStyle;
                sheet.SetColumnWidth(j, 6400);
            }
            // Tables[0] is indexed directly, so a DataSet with no tables throws here rather than
            // producing an empty sheet.
            if (dataResult != null && dataResult.Tables[0].Rows.Count > 0)
            {
                DataTable dt = dataResult.Tables[0];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The offset of 2 skips the title and header rows. CreateRow runs only when
                    // the row does not exist yet.
                    int row = i + 2;
                    if (sheet.GetRow(row) == null)
                    {
                        sheet.CreateRow(row);
                    }
                    // Procedure column 0, the person ID, is not exported. Columns 1 to 5 fill
                    // sheet columns 0 to 4.
                    sheet.GetRow(row).CreateCell(0).SetCellValue(dt.Rows[i][1].ToString());
                    sheet.GetRow(row).CreateCell(1).SetCellValue(dt.Rows[i][2].ToString());
                    double val = Convert.ToDouble(dt.Rows[i][3]);
                    // Dividing by 36, rounding, then dividing by 100 is a division by 3600 kept to
                    // two decimals. For example, 5400 becomes 150 and then 1.5, which is written
                    // under the hours header.
                    val = Math.Round(val / 36) / 100;/*除以36保留小数点后两位*/
                    double val1 = Convert.ToDouble(dt.Rows[i][4]);
                    // The cap applies when unit is "day" or when both bounds are given and at most
                    // 24 hours apart. The short-circuit means the date strings are parsed only
                    // when unit is not "day" and both are non-empty.
                    if (unit == "day" || (sttime != "" && endtime != ""
                        && (Convert.ToDateTime(endtime) - Convert.ToDateTime(sttime)).TotalHours <= 24))
                    {
                        // The rounded hours are capped at the daily work length. With
                        // worktimelength 8, a value of 33300 becomes 9.25 and is written as 8,
                        // while 27000 becomes 7.5 and stays 7.5.
                        val1 = Math.Round(val1 / 36) / 100 <= worktimelength ? Math.Round(val1 / 36) / 100 : worktimelength;
                    }
                    else
                    {
                        // For multi-day ranges the effective time is only converted and rounded,
                        // with no cap.
                        val1 = Math.Round(val1 / 36) / 100;
                    }

                    sheet.GetRow(row).CreateCell(2).SetCellValue(val);
                    sheet.GetRow(row).CreateCell(3).SetCellValue(val1);
                    // The login/logout count from column 5 is written as text, not as a number.
                    sheet.GetRow(row).CreateCell(4).SetCellValue(dt.Rows[i][5].ToString());
                }
            }

            //写Excel文件 并且保存
            FileStream file = new FileStream(savefile, FileMode.Create);
            // The workbook is serialised in full to the GUID folder before the stream is closed.
            book.Write(file);
            file.Close();

            // The returned path is relative to the web root and lets the client download the file
            // just written.
            string savefileClient = @"/BufFile/OutFiles/DownLoadFiles/ExportExcel/" + guid + @"\巡检在线时长 " + sDate + ".xls";
            return savefileClient;
        }
        /// <summary>
        /// 统计巡检时长
        /// </summary>
        /// <param name="unit">统计单位（min,hour,day,month）</param>
        /// <param name="sttime">起始时间</param>
        /// <param name="endtime">终止时间</param>
        /// <param name="step">步长</param>
        /// <param name="departID">机构id</param>
        /// <returns></returns>
        public Results<StaticParameter> StaticRealTimeLenSum3(string unit, string sttime, string endtime, int step, string departID)
        {
            // errMsg starts as null here, unlike the query methods that start it empty, and it is
            // not read after the call.
            string errMsg = null;
            Results<StaticParameter> result = new Results<StaticParameter>();

            try
            {
                DbParameter[] parameter = new DbParameter[6];
                parameter[0] = DatabaseHelper.Instance.Oper.GetStringDbParameter("iunit", 100);
                parameter[0].Value = unit;
                parameter[1] = DatabaseHelper.Instance.Oper.GetStringDbParameter("istdt", 20);
                parameter[1].Value = sttime;
                parameter[2] = DatabaseHelper.Instance.Oper.GetStringDbParameter("ieddt", 20);
                parameter[2].Value = endtime;
                parameter[3] = DatabaseHelper.Instance.Oper.GetIntDbParameter("istep");
                parameter[3].Value = 1;//按天进行巡检在线时间统计
                parameter[4] = DatabaseHelper.Instance.Oper.GetStringDbParameter("departID", 20);
                parameter[4].Value = departID;
                parameter[5] = DatabaseHelper.Instance.Oper.GetIntDbParameter("oRtn");
                parameter[5].Value = 4;//返回值
                // The procedure's error text goes into errMsg but is not copied into the result.
                // Only an exception sets say.statusCode.
                DataSet datasetResult = DatabaseHelper.Instance.ParameterExecuteDataSet("StaticRealTimeLenSum3", parameter, CommandType.StoredProcedure, ref errMsg);
                if (datasetResult != null || datasetResult.Tables.Count == 0)
                {
                    // Columns are read by position: 0 is the period label, 1 the online time and 2
                    // the effective time, all kept as text.
                    DataTable tableResult = datasetResult.Tables[0];
                    List<StaticParameter> list = new List<StaticParameter>();
                    for (int i = 0; i < tableResult.Rows.Count; i++)
                    {
                        StaticParameter info = new StaticParameter();
                        info.day = tableResult.Rows[i][0].ToString();
                        info.onlineTime = tableResult.Rows[i][1].ToString();
                        info.realTime = tableResult.Rows[i][2].ToString();
                        list.Add(info);
                    }
                    result.getMe = list;

                }
                return result;
            }
            catch (Exception ex)
            {
                // "-400" plus the exception message is the only error signal this method sets.
                result.say.statusCode = "-400";
                result.say.errMsg = "异常可能原因:\n" + ex.Message;
                return result;
            }
        }

        /// <summary>
        /// 按机构统计里程
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="stime"></param>
        /// <param name="endtime"></param>
        /// <param name="departID"></param>
        /// <returns></returns>
        public Results<StaticRealMil> StaticRealMilByPer3(string unit, string stime, string endtime, string departID)
        {
            string errMsg = "";
            Results<StaticRealMil> result = new Results<StaticRealMil>();

            try
            {
                #region  执行统计

                // The parameter set mirrors the online-time procedure, with the unit, start and
                // end strings, department ID and oRtn in the same order.
                DbParameter[] parameter = new DbParameter[5];
                parameter[0] = DatabaseHelper.Instance.Oper.GetStringDbParameter("iunit", 100);
                parameter[0].Value = unit;
                parameter[1] = DatabaseHelper.Instance.Oper.GetStringDbParameter("istdt", 20);
                parameter[1].Value = stime;
                parameter[2] = DatabaseHelper.Instance.Oper.GetStringDbParameter("ieddt", 20);
                parameter[2].Value = endtime;
                parameter[3] = DatabaseHelper.Instance.Oper.GetStringDbParameter("departID", 20);
                parameter[3].Value = departID;
                parameter[4] = DatabaseHelper.Instance.Oper.GetIntDbParameter("oRtn");
                parameter[4].Value = 4;//返回值

                // This is the per-person mileage procedure. Export2ExcelRealMil3 calls it too, so
                // both produce the same rows.
                DataSet datasetResult = DatabaseHelper.Instance.ParameterExecuteDataSet("StaticRealMilByPer3", parameter, CommandType.StoredProcedure, ref errMsg);
                if (datasetResult == null || datasetResult.Tables.Count == 0)
                {
                    // A missing DataSet or one with no tables is reported as "-200" 暂无数据 instead
                    // of an empty list.
                    result.say.statusCode = "-200";
                    result.say.errMsg = "暂无数据";
                    return result;
                }

                #endregion

                if (datasetResult != null || datasetResult.Tables.Count == 0)
                {
                    // Columns are read by position: 0 ID, 1 name, 2 phone, 3 mileage and 4
                    // effective mileage, all as raw strings with no unit conversion.
                    DataTable tableResult = datasetResult.Tables[0];
                    List<StaticRealMil> list = new List<StaticRealMil>();
                    for (int i = 0; i < tableResult.Rows.Count; i++)
                    {
                        StaticRealMil info = new StaticRealMil();
                        info.pid = tableResult.Rows[i][0].ToString();
                        info.pname = tableResult.Rows[i][1].ToString();
                        info.pphone = tableResult.Rows[i][2].ToString();
                        info.pmil = tableResult.Rows[i][3].ToString();
                        info.prealmil = tableResult.Rows[i][4].ToString();
                        list.Add(info);
                    }
                    result.getMe = list;

                }
                return result;
            }
            catch (Exception ex)
            {
                result.say.statusCode = "-400";
                result.say.errMsg = "异常可能原因:\n" + ex.Message;
                return result;
            }
        }

        /// <summary>
        /// 统计巡检里程按机构
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="stime"></param>
        /// <param name="endtime"></param>
        /// <param name="step"></param>
        /// <param name="departID"></param>
        /// <returns></returns>
        public Results<StaticParameter> StaticRealMilSum3(string unit, string stime, string endtime, int step, string departID)
        {
            string errMsg = null;
            Results<StaticParameter> result = new Results<StaticParameter>();
            try
            {
                #region  执行统计

                // This differs from StaticRealMilByPer3 by the integer istep parameter in fourth
                // place, which takes the caller's step.
                DbParameter[] parameter = new DbParameter[6];
                parameter[0] = DatabaseHelper.Instance.Oper.GetStringDbParameter("iunit", 100);
                parameter[0].Value = unit;
                parameter[1] = DatabaseHelper.Instance.Oper.GetStringDbParameter("istdt", 20);
                parameter[1].Value = stime;
                parameter[2] = DatabaseHelper.Instance.Oper.GetStringDbParameter("ieddt", 20);
                parameter[2].Value = endtime;
                parameter[3] = DatabaseHelper.Instance.Oper.GetIntDbParameter("istep");
                parameter[3].Value = step;
                parameter[4] = DatabaseHelper.Instance.Oper.GetStringDbParameter("departID", 20);
                parameter[4].Value = departID;
                parameter[5] = DatabaseHelper.Instance.Oper.GetIntDbParameter("oRtn");
                parameter[5].Value = 4;//返回值
                // The error text from the procedure is not inspected, so success is judged only by
                // the DataSet read below.
                DataSet datasetResult = DatabaseHelper.Instance.ParameterExecuteDataSet("StaticRealMilSum3", parameter, CommandType.StoredProcedure, ref errMsg);

                #endregion

                if (datasetResult != null || datasetResult.Tables.Count == 0)
                {
                    // Only the first table is used: column 0 is the period label, 1 the mileage
                    // and 2 the effective mileage, filling the onlineMil and realMil fields.
                    DataTable tableResult = datasetResult.Tables[0];
                    List<StaticParameter> list = new List<StaticParameter>();
                    for (int i = 0; i < tableResult.Rows.Count; i++)
                    {
                        StaticParameter info = new StaticParameter();
                        info.day = tableResult.Rows[i][0].ToString();
                        info.onlineMil = tableResult.Rows[i][1].ToString();
                        info.realMil = tableResult.Rows[i][2].ToString();
                        list.Add(info);
                    }
                    result.getMe = list;

                }
                return result;
            }
            catch (Exception ex)
            {
                // Exceptions, including those raised while reading rows, end in "-400" and any
                // rows gathered so far are discarded.
                result.say.statusCode = "-400";
                result.say.errMsg = "异常可能原因:\n" + ex.Message;
                return result;
            }
        }

        /// <summary>
        /// 导出巡检里程根据人员更新
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="stime"></param>
        /// <param name="endtime"></param>
        /// <param name="departID"></param>
        /// <returns></returns>
        public string Export2ExcelRealMil3(string unit, string stime, string endtime, string departID)
        {
            // These are the same procedure and parameters as StaticRealMilByPer3, so the sheet
            // lists the per-person mileage that method returns.
            DbParameter[] parameter = new DbParameter[5];
            parameter[0] = DatabaseHelper.Instance.Oper.GetStringDbParameter("iunit", 100);
            parameter[0].Value = unit;
            parameter[1] = DatabaseHelper.Instance.Oper.GetStringDbParameter("istdt", 20);
            parameter[1].Value = stime;
            parameter[2] = DatabaseHelper.Instance.Oper.GetStringDbParameter("ieddt", 20);
            parameter[2].Value = endtime;
            parameter[3] = DatabaseHelper.Instance.Oper.GetStringDbParameter("departID", 20);
            parameter[3].Value = departID;
            parameter[4] = DatabaseHelper.Instance.Oper.GetIntDbParameter("oRtn");
            parameter[4].Value = 4;//返回值
            DataSet dataResult = DatabaseHelper.Instance.ParameterExecuteDataSet("StaticRealMilByPer3", parameter, CommandType.StoredProcedure);
            //计算文件保存地址
            string savePath = "";

            //输出文件存储路径
            savePath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\DownLoadFiles\ExportExcel";

            // The export root is worked out as in Export2ExcelRealTimeLen3, two GetParent steps
            // above the base directory, and created on first use.
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }

            //唯一标识符
            string guid = Guid.NewGuid().ToString();
            if (!Directory.Exists(savePath + @"\" + guid))
            {
                Directory.CreateDirectory(savePath + @"\" + guid);
            }

            //< 导出统计结果文件到Excel源数据 >
            string sDate = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss").Replace(':', '_');

            // The file name combines the GUID folder with a timestamp whose colons are replaced,
            // so it is valid on Windows.
            string savefile = savePath + @"\" + guid + @"\巡检里程 " + sDate + ".xls";
            HSSFWorkbook book = new HSSFWorkbook();

            DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
            dsi.Company = "TalsaRa";
            SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
            si.Author = "TalsaRa";
            si.LastAuthor = "TalsaRa";
            si.CreateDateTime = System.DateTime.Now;
            book.DocumentSummaryInformation = dsi;
            book.SummaryInformation = si;

            HSSFSheet sheet = book.CreateSheet("Sheet1") as HSSFSheet;

            HSSFCell topCell = (sheet.CreateRow(0).CreateCell(0)) as HSSFCell;
            topCell.SetCellValue("巡检里程表");
            HSSFCellStyle topCellStyle = book.CreateCellStyle() as HSSFCellStyle;
            topCellStyle.Alignment = HorizontalAlignment.Center;
            HSSFFont topCellFont = book.CreateFont() as HSSFFont;
            topCellFont.FontHeight = 18 * 18;
            topCellFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
            topCellStyle.SetFont(topCellFont);
            topCell.CellStyle = topCellStyle;
            // The title is merged across row 0, columns 0 to 3, matching the four mileage columns.
            sheet.AddMergedRegion(new NPOI.SS.Util.Region(0, 0, 0, 3));

            HSSFCellStyle cellStyle = book.CreateCellStyle() as HSSFCellStyle;
            HSSFFont cellFont = book.CreateFont() as HSSFFont;
            cellFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
            cellStyle.SetFont(cellFont);

            //在第二行输入表头
            sheet.CreateRow(1).CreateCell(0).SetCellValue("巡检人员");
            sheet.GetRow(1).CreateCell(1).SetCellValue("巡检设备号");
            sheet.GetRow(1).CreateCell(2).SetCellValue("巡检里程数(公里)");
            sheet.GetRow(1).CreateCell(3).SetCellValue("有效巡检里程(公里)");
            // Each header cell gets the bold style, and each column is set to 6400/256 = 25
            // characters wide.
            sheet.GetRow(1).GetCell(0).CellStyle = cellStyle;
            sheet.GetRow(1).GetCell(1).CellStyle = cellStyle;
            sheet.GetRow(1).GetCell(2).CellStyle = cellStyle;
            sheet.GetRow(1).GetCell(3).CellStyle = cellStyle;
            sheet.SetColumnWidth(0, 6400);
            sheet.SetColumnWidth(1, 6400);
            sheet.SetColumnWidth(2, 6400);
            sheet.SetColumnWidth(3, 6400);
            // As in the time export, Tables[0] is indexed directly when the DataSet is not null.
            if (dataResult != null && dataResult.Tables[0].Rows.Count > 0)
            {
                DataTable dt = dataResult.Tables[0];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    int row = i + 2;
                    if (sheet.GetRow(row) == null)
                    {
                        sheet.CreateRow(row);
                    }
                    sheet.GetRow(row).CreateCell(0).SetCellValue(dt.Rows[i][1].ToString());
                    sheet.GetRow(row).CreateCell(1).SetCellValue(dt.Rows[i][2].ToString());
                    double val1 = 0;
                    // TryParse leaves 0 when the text is not a number, so a DBNull, which becomes
                    // an empty string, is exported as 0 instead of throwing.
                    double.TryParse(dt.Rows[i][3].ToString(), out val1);
                    double val2 = 0;
                    double.TryParse(dt.Rows[i][4].ToString(), out val2);
                    // Both mileage values are divided by 1000 for the kilometre headers; for
                    // example, 12500 becomes 12.5.
                    val1 /= 1000;
                    val2 /= 1000;
                    sheet.GetRow(row).CreateCell(2).SetCellValue(val1);
                    sheet.GetRow(row).CreateCell(3).SetCellValue(val2);
                }
            }

            //写Excel文件 并且保存
            FileStream file = new FileStream(savefile, FileMode.Create);
            book.Write(file);
            file.Close();
            // The returned relative path uses forward slashes throughout and points to the file
            // just written in the GUID folder.
            string savefileClient = @"/BufFile/OutFiles/DownLoadFiles/ExportExcel/" + guid + @"/巡检里程 " + sDate + ".xls";
            return savefileClient;
        }


        #endregion

    }

}
