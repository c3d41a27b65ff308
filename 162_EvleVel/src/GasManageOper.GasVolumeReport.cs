/*
 * Keeps a table that maps companies to their stations and sensors, reads per-sensor gas volumes
 * for a date range, and exports them to an Excel workbook. The station-list, add, update and
 * delete methods work directly on the mapping table. The report methods first find a company's
 * stations and each station's sensors in that table. They then query the daily-volume table once
 * per sensor per day and build one row model per sensor, plus a subtotal or total model for each
 * group. ExportGasVolumeReportList calls ExportGasStation for each company, writes one sheet per
 * company into a single workbook, and saves the file only after the last sheet is done. Every
 * filter value goes into SQL text through EscapeSql.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using EvleVel;
using Robot;
using Peldavia_MapGISCitySvr_NewPatrol;
using CityServer.DataTypes;
using TelnoDex;
using DBTool = CityServer.Lawer.DBTool;

namespace EvleVel
{
    public partial class GasManageOper
    {

        /// <summary>
        /// 获取站点列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="company"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<GasStationModel> GetGasStationListWithPaging(int pageSize, int pageNum, string sortFields,
            string direction, string company, out int totalNum, out string statusCode, out string errMsg)
        {
            // The out values start as success and are set again on every path, because the calls
            // below overwrite errMsg.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<GasStationModel> list = new List<GasStationModel>();
            string strSql = "select * from dbo.燃气站点对应表 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(company))
            {
                // Every other filter is the constant "1=1", so the optional company clause can
                // simply be appended with "and".
                strSql += string.Format(" and 所属公司 = '{0}'", EscapeSql(company));

            }

            // The count is taken from the unpaged query, so totalNum is the full match count and
            // not the size of the returned page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSql, ref errMsg);
            DataTable table = null;
            // Paging applies only when size, page number and sort fields are all given. Otherwise
            // the whole filtered table is returned unsorted.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Sort fields are spliced into SQL text, so they are checked against the column
                // whitelist before use.
                if (!IsStationSortFields(sortFields))
                {
                    statusCode = "1001";
                    errMsg = "EX1001:排序字段无效";
                    return null;
                }
                // Row bounds are 1-based. For example, pageSize 20 and pageNum 3 give startRow 41
                // and endRow 61, and GetPagedQuerySql2 gets both.
                int startRow = pageSize * (pageNum - 1) + 1;
                int endRow = pageSize * pageNum + 1;
                strSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, sortFields, startRow, endRow, direction == "desc");
            }
            table = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            // A non-empty errMsg counts as failure even when a table came back.
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            // Each row maps to one model. DBTool conversions turn the raw column values into int
            // or string.
            foreach (DataRow dr in table.Rows)
            {
                GasStationModel model = new GasStationModel();
                model.ID = DBTool.ToInt(dr["ID"]);
                model.Company = DBTool.ToString(dr["所属公司"]);
                model.StationName = DBTool.ToString(dr["站点名称"]);
                model.Sensor = DBTool.ToString(dr["传感器"]);
                list.Add(model);
            }
            statusCode = "0000";
            errMsg = "";
            return list;
        }

        /// <summary>
        /// 添加站点
        /// </summary>
        /// <param name="Info"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int AddGasStationInfo(GasStationModel Info,
            out string statusCode, out string errMsg)
        {
            int iRet = 0;

            // The ID column is left out of the insert, so the database assigns it.
            string sql = "insert into 燃气站点对应表(所属公司,站点名称,传感器) values('{0}','{1}','{2}')";
            // Each text value is quote-escaped before formatting, so a value such as a'b becomes
            // a''b inside the literal.
            sql = string.Format(sql, EscapeSql(Info.Company), EscapeSql(Info.StationName), EscapeSql(Info.Sensor));

            iRet = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            // The affected-row count is the result. Zero rows is reported as status 2001 with a
            // fixed message that replaces the database message.
            if (iRet > 0)
            {
                statusCode = "0000";
                return iRet;
            }
            else
            {
                statusCode = "2001";
                errMsg = "EX2001:数据库数据维护失败，请联系DBA";
                return iRet;
            }
        }

        /// <summary>
        /// 编辑站点
        /// </summary>
        /// <param name="Info"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdateGasStationInfo(GasStationModel Info,
            out string statusCode, out string errMsg)
        {
            int iRet = 0;

            // Rows are matched by Info.ID alone. All three text columns are overwritten even if
            // only one changed.
            string sql = "update 燃气站点对应表 set 所属公司 = '{0}', 站点名称 = '{1}', 传感器 = '{2}'where ID = {3}";
            sql = string.Format(sql, EscapeSql(Info.Company), EscapeSql(Info.StationName), EscapeSql(Info.Sensor), Info.ID);

            iRet = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            // When no row has that ID, zero rows are affected and the call reports 2001 like a
            // database failure.
            if (iRet > 0)
            {
                statusCode = "0000";
                return iRet;
            }
            else
            {
                statusCode = "2001";
                errMsg = "EX2001:数据库数据维护失败，请联系DBA";
                return iRet;
            }
        }

        /// <summary>
        /// 删除站点
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int DeleteGasStationInfo(int ID)
        {
            // ID is an int, so it can be formatted into the statement without escaping.
            string sql = string.Format("delete from dbo.燃气站点对应表 where ID = {0}", ID);
            // No status is set here. Callers get only the affected-row count, and zero means
            // nothing matched.
            int num = DatabaseHelper.Instance.ExecuteNonQuery(sql);
            return num;
        }

        /// <summary>
        /// Builds one model per sensor for each station of a company, followed by a "小计" model per
        /// station. Each model holds one date and one daily volume per day from dateFrom to dateTo
        /// inclusive. The models come out station by station, with sensors in sorted order and the
        /// subtotal last. ExportGasVolumeReportList relies on that order when it merges station
        /// header cells.
        /// </summary>
        public List<ExportGasModel> ExportGasStation
            (string dateFrom, string dateTo, string depart, out string statusCode, out string errMsg)
        {
            List<ExportGasModel> outInfoList = new List<ExportGasModel>();
            statusCode = "0000";
            errMsg = "";
            // Without a company nothing is queried. Status 1001 is returned with an empty list.
            if (string.IsNullOrWhiteSpace(depart))
            {
                statusCode = "1001";
                return outInfoList;
            }
            // GROUP BY gives each station name once, even when the mapping table has one row per
            // sensor.
            string strSqlStation = string.Format("select 站点名称 from 燃气站点对应表  where 所属公司 = '{0}' GROUP BY 站点名称", EscapeSql(depart));
            DataTable dtStation = DatabaseHelper.Instance.ExecuteDataTable(strSqlStation, out errMsg);
            long iRecordCountStation = dtStation.Rows.Count;
            for (int i = 0; i < iRecordCountStation; i++)
            {
                string strSqlSensor = string.Format("select 传感器 from 燃气站点对应表  where 站点名称= '{0}' and 所属公司='{1}' order by 传感器", EscapeSql(Convert.ToString(dtStation.Rows[i][0])), EscapeSql(depart));
                DataTable dtSensor = DatabaseHelper.Instance.ExecuteDataTable(strSqlSensor, out errMsg);
                long iRecordCountSensor = dtSensor.Rows.Count;
                // The loop runs one step past the last sensor (j == count). That extra step builds
                // the station's "小计" model. A station with no sensors still gets a subtotal whose
                // volumes are all zero.
                for (int j = 0; j <= iRecordCountSensor; j++)
                {
                    ExportGasModel model = new ExportGasModel();
                   
                    // The dates are parsed again for each model, because the day loops below move
                    // qStart forward.
                    DateTime qStart = Convert.ToDateTime(dateFrom);
                    DateTime qEnd = Convert.ToDateTime(dateTo);
                    model.Company = depart;
                    model.Station = Convert.ToString(dtStation.Rows[i][0]);
                    if (j < iRecordCountSensor)
                    {
                        model.Sensor = Convert.ToString(dtSensor.Rows[j][0]);
                        // Both ends are inclusive. A range from day D to day D+2 yields three
                        // dates and three volumes.
                        while (qStart <= qEnd)
                        {
                            
                            model.PT.Add(qStart.ToString("yyyy-MM-dd"));
                            float PV = 0;
                         
                            string strSql = string.Format("select PV from 传感器日气量表  where PT = '{0}'and 传感器='{1}'", qStart.ToString("yyyy-MM-dd"), EscapeSql(Convert.ToString(dtSensor.Rows[j][0])));
                           
                            // A missing or empty reading becomes 0, so every model has one PV
                            // entry per date even when data is absent.
                            string temp =Convert.ToString( DatabaseHelper.Instance.ExecuteScalar(strSql, ref errMsg));
                            if (!string.IsNullOrWhiteSpace(temp))
                            {
                                PV = float.Parse(temp);
                            }
                            model.PV.Add(PV);
                            qStart = qStart.AddDays(+1);
                        }
                    }
                    else
                    {
                        model.Sensor = "小计";
                        while (qStart <= qEnd)
                        {
                            model.PT.Add(qStart.ToString("yyyy-MM-dd"));
                            float PV = 0;
                            // The subtotal for a day is the sum of that day's stored readings for
                            // each sensor of the station. Sensors with no reading add nothing.
                            for (int k = 0; k < iRecordCountSensor; k++)
                            {
                                

                                string strSql = string.Format("select PV from 传感器日气量表  where PT = '{0}'and 传感器='{1}'",  qStart.ToString("yyyy-MM-dd"), EscapeSql(Convert.ToString(dtSensor.Rows[k][0])));
                                
                                string temp = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql, ref errMsg));
                                if (!string.IsNullOrWhiteSpace(temp))
                                {
                                    PV += float.Parse(temp);
                                }
                             }
                                model.PV.Add(PV);
                            
                            qStart = qStart.AddDays(+1);
                        }
                        
                    }
                    outInfoList.Add(model);
                }
            }
            // errMsg here holds whatever the last database calls left in it. If it is not empty,
            // status 1004 is set, but the partly built list is still returned.
            if (outInfoList == null || errMsg != "")
            {
                statusCode = "1004";
                return outInfoList;
            }
            return outInfoList;
        }

      

        /// <summary>
        /// Like ExportGasStation, returns one model per sensor plus a "小计" model per station. Here,
        /// though, each day's volume is a difference of two readings: the reading at the next day's
        /// 08:00 minus the reading at that day's 08:00.
        /// </summary>
        public List<GasVolumeModel> GetGasVolumeListInfo(string dateFrom, string dateTo, string depart, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
           
            
            List<GasVolumeModel> outInfoList = new List<GasVolumeModel>();


            if (string.IsNullOrWhiteSpace(depart))
            {
                statusCode = "1001";
                return outInfoList;
            }
            // Distinct station names for the company, one outer loop step each.
            string strSql = string.Format("select 站点名称 from 燃气站点对应表 t1  where 所属公司='{0}' GROUP BY 站点名称", EscapeSql(depart));

            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            long iRecordCount = table.Rows.Count;
            for (int i = 0; i < iRecordCount; i++)
            {
                //查询传感器
                string strS = string.Format("select 传感器 from 燃气站点对应表  where 站点名称 = '{0}' and 所属公司='{1}' GROUP BY 传感器 ", EscapeSql(Convert.ToString(table.Rows[i][0])), EscapeSql(depart));
                DataTable tab = DatabaseHelper.Instance.ExecuteDataTable(strS, out errMsg);
                long rec = tab.Rows.Count;
                // The step where j equals the sensor count builds the station's "小计" model.
                for (int j = 0; j <= rec; j++)
                {

                    
                    // Days are shifted to 08:00. qEnd is 08:00 on the day after dateTo, and the
                    // loop below uses a strict less-than. For dateFrom D and dateTo D+1 this gives
                    // the days D and D+1, which is two entries.
                    DateTime qStart = Convert.ToDateTime(dateFrom).AddHours(+8);
                    DateTime qEnd = Convert.ToDateTime(dateTo).AddDays(+1).AddHours(+8);
                    GasVolumeModel model = new GasVolumeModel();
                    model.Company = depart;
                    model.Station = Convert.ToString(table.Rows[i][0]);
                    // The subtotal step comes last, after all the sensor models of the station.
                    if (j == rec)
                    {
                        model.Sensor = "小计";
                        while (qStart < qEnd)
                        {
                            

                            model.Date.Add(qStart.ToString("yyyy-MM-dd"));
                            float PV = 0;
                            // For each sensor, the 08:00 reading of this day and of the next day
                            // are both fetched. Their difference is added to the total only when
                            // both exist, so a sensor missing either reading adds nothing to that
                            // day.
                            for (int f = 0; f < rec; f++)
                            {
                                string strSql2 = string.Format("select PV from 传感器日气量表  where PT = '{0}'and 传感器='{1}'", qStart.ToString("yyyy-MM-dd HH:mm:ss"), EscapeSql(Convert.ToString(tab.Rows[f][0])));
                                // strSql is reused here for the next-day query. It no longer holds
                                // the station query.
                                string strSql3 = "select PV from 传感器日气量表  where PT = '{0}'and 传感器='{1}'";
                                strSql = string.Format(strSql3, qStart.AddDays(+1).ToString("yyyy-MM-dd HH:mm:ss"), EscapeSql(Convert.ToString(tab.Rows[f][0])));
                               
                                // num is the next-day reading and num2 is the same-day reading, so
                                // the volume is num minus num2.
                                string num =Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql, ref errMsg));
                                string num2 = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql2, ref errMsg));
                                if (!string.IsNullOrWhiteSpace(num2) && !string.IsNullOrWhiteSpace(num))
                                {
                                    PV += float.Parse(num) - float.Parse(num2);
                                }
                               
                            }
                            model.PV.Add(PV);
                            qStart = qStart.AddDays(+1);
                        }
                    }
                    else
                    {
                        model.Sensor = Convert.ToString(tab.Rows[j][0]);
                        
                        // tableTemp is the same table as tab under another name.
                        DataTable tableTemp = tab;
                        while (qStart < qEnd)
                        {
                            float PV1 = 0;
                            model.Date.Add(qStart.ToString("yyyy-MM-dd"));
                            
                            // The query for the start of the day uses a full timestamp, so it
                            // matches readings stored exactly at 08:00:00.
                            string strSql2 = string.Format("select PV from 传感器日气量表  where PT = '{0}'and 传感器='{1}'", qStart.ToString("yyyy-MM-dd HH:mm:ss"), EscapeSql(Convert.ToString(tableTemp.Rows[j][0])));
                            string strSql3 = "select PV from 传感器日气量表  where PT = '{0}'and 传感器='{1}'";
                            strSql = string.Format(strSql3, qStart.AddDays(+1).ToString("yyyy-MM-dd HH:mm:ss"), EscapeSql(Convert.ToString(tableTemp.Rows[j][0])));
                            
                            string num = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql, ref errMsg));
                            
                            string num2 = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql2, ref errMsg));
                            // If either reading is missing, this day's volume stays 0.
                            if (!string.IsNullOrWhiteSpace(num2) && !string.IsNullOrWhiteSpace(num))
                            {
                                PV1 = float.Parse(num) - float.Parse(num2);
                            }
                            model.PV.Add(PV1);
                            qStart = qStart.AddDays(+1);
                        }
                    }
                    // Sensor models and the subtotal model are added in loop order, so the
                    // subtotal follows its station's sensors.
                    outInfoList.Add(model);
                }
            }
            if (outInfoList == null || errMsg != "")
            {
                statusCode = "1004";
                return outInfoList;
            }
            return outInfoList;
        }


        /// <summary>
        /// Builds one model per station for every company, plus a "合计" model per company. Each
        /// day's value is the sum of that day's stored readings over the sensors in scope. The
        /// sensor list is fetched again for every day inside the date loop.
        /// </summary>
        public List<GasVolumeModel> GetGasVolumeReportListInfo(string dateFrom, string dateTo, string depart, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<GasVolumeModel> outInfoList = new List<GasVolumeModel>();

            if (!string.IsNullOrWhiteSpace(depart))
            {
                statusCode = "1001";
                return outInfoList;
            }

            // Distinct company names across the whole mapping table. "1=1" is only a placeholder
            // filter.
            string strSql = "select 所属公司 from 燃气站点对应表 t1  where 1=1 GROUP BY 所属公司";

            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            long iRecordCount = table.Rows.Count;
            for (int i = 0; i < iRecordCount; i++)
            {
                string strS = string.Format("select 站点名称 from 燃气站点对应表  where 所属公司 = '{0}' GROUP BY 站点名称", EscapeSql(Convert.ToString(table.Rows[i][0])));
                DataTable tab = DatabaseHelper.Instance.ExecuteDataTable(strS, out errMsg);
                long rec = tab.Rows.Count;
                // The extra step where j equals the station count builds the company's "合计" model.
                for (int j = 0; j <= rec; j++)
                {

                    // Both dates are parsed anew for each model, and the range is inclusive of
                    // dateTo.
                    DateTime qStart = Convert.ToDateTime(dateFrom);
                    DateTime qEnd = Convert.ToDateTime(dateTo);
                    GasVolumeModel model = new GasVolumeModel();
                    model.Company = Convert.ToString(table.Rows[i][0]);
                    if (j == rec)
                    {
                        model.Station = "合计";
                        while (qStart <= qEnd)
                        {
                            model.Date.Add(qStart.ToString("yyyy-MM-dd"));

                            // For the company total, every sensor row of the company is summed.
                            // There is no GROUP BY, so a sensor listed twice would be counted
                            // twice.
                            string strS1 = string.Format("select 传感器 from 燃气站点对应表  where 所属公司= '{0}'", EscapeSql(Convert.ToString(table.Rows[i][0])));
                            DataTable taS = DatabaseHelper.Instance.ExecuteDataTable(strS1, out errMsg);
                            long reS = taS.Rows.Count;
                            float SPV = 0;
                            for (int x = 0; x < reS; x++)
                            {
                                string strSql2 = string.Format("select PV from 传感器日气量表  where PT = '{0}'and 传感器='{1}'", qStart.ToString("yyyy-MM-dd"), EscapeSql(Convert.ToString(taS.Rows[x][0])));
                               
                                string num2 = Convert.ToString( DatabaseHelper.Instance.ExecuteScalar(strSql2, ref errMsg));
                                if (!string.IsNullOrWhiteSpace(num2))
                                {
                                    // Missing readings add nothing. SPV starts at 0 each day.
                                    SPV = SPV + float.Parse(num2);
                                }
                            }
                            model.PV.Add(SPV);
                            qStart = qStart.AddDays(+1);
                        }
                    }
                    else
                    {

                        model.Station = Convert.ToString(tab.Rows[j][0]);
                        while (qStart <= qEnd)
                        {
                            model.Date.Add(qStart.ToString("yyyy-MM-dd"));

                            // For a station row, only the sensors mapped to that station and
                            // company are summed.
                            string strS1 = string.Format("select 传感器 from 燃气站点对应表  where 站点名称='{0}' and 所属公司='{1}'", EscapeSql(Convert.ToString(tab.Rows[j][0])), EscapeSql(Convert.ToString(table.Rows[i][0])));
                            DataTable taS = DatabaseHelper.Instance.ExecuteDataTable(strS1, out errMsg);
                            long reS = taS.Rows.Count;
                            float SPV = 0;
                            for (int x = 0; x < reS; x++)
                            {
                                string strSql2 = string.Format("select PV from 传感器日气量表  where PT = '{0}'and 传感器='{1}'", qStart.ToString("yyyy-MM-dd"), EscapeSql(Convert.ToString(taS.Rows[x][0])));
                                string num2 = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql2, ref errMsg));
                                if (!string.IsNullOrWhiteSpace(num2))
                                {
                                    SPV = SPV + float.Parse(num2);
                                }
                            }
                            model.PV.Add(SPV);
                            qStart = qStart.AddDays(+1);
                        }
                    }
                    // Station models come first, then the company's "合计" model.
                    outInfoList.Add(model);
                }
            }
            if (outInfoList == null || errMsg != "")
            {
                statusCode = "1004";
                return outInfoList;
            }
            return outInfoList;
        }

        /// <summary>
        /// Writes one sheet per company, using data from ExportGasStation, into a single .xls file
        /// under a new GUID folder. It returns a list holding the download-relative path of that
        /// file. The list is empty if any company has no data.
        /// </summary>
        public List<string> ExportGasVolumeReportList(string dateFrom, string dateTo, string depart, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> ListFileName = new List<string>();

            string fileName = Guid.NewGuid().ToString();
            string relativePath = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\"
                + fileName;
            // The output folder is placed two levels above the application base directory, in a
            // folder named by a new GUID. This gives each export its own folder.
            string AbsolutePath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + relativePath;

            if (!Directory.Exists(AbsolutePath))
            {
                Directory.CreateDirectory(AbsolutePath);
            }

            string excelTotalPath = AbsolutePath + "\\下游单位报表.xls";
            // The absolute path is used for writing. The relative path is what callers get back to
            // build a download link.
            string downloadTotalPath = relativePath + @"\下游单位报表.xls";


            string tableName = "燃气站点对应表";
            string field = "所属公司";
            string filter = "";
            EventManageOper EMOper = new EventManageOper();
            // The company names from the mapping table set the sheet order. Each name becomes both
            // a sheet name and the filter passed to ExportGasStation.
            List<string> order = EMOper.GetFieldValueFromTable(tableName, field, filter, out statusCode, out errMsg);

            string year = Convert.ToDateTime(dateFrom).Year.ToString();
            string month = Convert.ToDateTime(dateFrom).Month.ToString();
            string day = Convert.ToDateTime(dateFrom).Day.ToString();

            // The end of the range is shown as 08:00 on the day after dateTo, which matches the
            // daily periods used in the title row below.
            string year1 = Convert.ToDateTime(dateTo).AddDays(+1).Year.ToString();
            string month1 = Convert.ToDateTime(dateTo).AddDays(+1).Month.ToString();
            string day1 = Convert.ToDateTime(dateTo).AddDays(+1).Day.ToString();



            /*-----------将List<ExportGasModel>对象的数据集合转化成Excel-------------*/ /*-----------自己制作Excel-------------*/
            NPOI.HSSF.UserModel.HSSFWorkbook hssfworkbook = new NPOI.HSSF.UserModel.HSSFWorkbook();
            NPOI.HPSF.DocumentSummaryInformation documentSummaryInformation = NPOI.HPSF.PropertySetFactory.CreateDocumentSummaryInformation();
            documentSummaryInformation.Company = "ExampleCorp";
            NPOI.HPSF.SummaryInformation summaryInformation = NPOI.HPSF.PropertySetFactory.CreateSummaryInformation();
            summaryInformation.Author = "ExampleCorp";
            summaryInformation.LastAuthor = "ExampleCorp";
            summaryInformation.CreateDateTime = DateTime.Now;
            hssfworkbook.DocumentSummaryInformation = documentSummaryInformation;
            hssfworkbook.SummaryInformation = summaryInformation;
            string sheetErr = null;
            // All sheets share one workbook, and it is written to disk only on the last step of
            // this loop.
            for (int ss = 0; ss < order.Count; ss++)
            {
                string company = order[ss];
                // ExportGasStation overwrites statusCode and errMsg on every company, so a sheet
                // error is kept separately in sheetErr.
                List<ExportGasModel> lists = ExportGasStation(dateFrom, dateTo, company, out statusCode, out errMsg);
                // If one company returns no models, the export stops with status 0001. Sheets
                // already built are dropped, and no file is written.
                if (lists.Count == 0)
                {
                    statusCode = "0001";
                    return ListFileName;
                }
                try
                {
                    NPOI.HSSF.UserModel.HSSFSheet sheet1 = hssfworkbook.CreateSheet(company) as NPOI.HSSF.UserModel.HSSFSheet;

                    // There are lists.Count + 1 columns: the date column plus one per sensor or
                    // subtotal model. NPOI widths are in 1/256 of a character, so 12 * 256 means
                    // about 12 characters.
                    for (int j = 0; j < lists.Count + 1; j++)
                    {
                        sheet1.SetColumnWidth(j, 12 * 256);
                    }
                    // The styles are created again for each sheet. Each call adds new style and
                    // font records to the workbook.
                    NPOI.HSSF.UserModel.HSSFCellStyle titleStyle = hssfworkbook.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                    NPOI.HSSF.UserModel.HSSFFont Tfont = hssfworkbook.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                    Tfont.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                    Tfont.FontName = "宋体";
                    Tfont.FontHeightInPoints = 12;
                    titleStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                    titleStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                    titleStyle.WrapText = true;
                    titleStyle.SetFont(Tfont);
                    titleStyle.BorderLeft = titleStyle.BorderBottom = titleStyle.BorderRight = titleStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                    NPOI.HSSF.UserModel.HSSFCellStyle style = hssfworkbook.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                    style.CloneStyleFrom(titleStyle);
                    style.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                    NPOI.HSSF.UserModel.HSSFCellStyle yellowStyle = hssfworkbook.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                    yellowStyle.CloneStyleFrom(titleStyle);
                    yellowStyle.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index;
                    yellowStyle.FillPattern = NPOI.SS.UserModel.FillPattern.LeastDots;
                    yellowStyle.FillBackgroundColor = NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index;
                    NPOI.HSSF.UserModel.HSSFCellStyle nYellowStyle = hssfworkbook.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                    nYellowStyle.CloneStyleFrom(yellowStyle);
                    nYellowStyle.BorderLeft = nYellowStyle.BorderBottom = nYellowStyle.BorderRight = nYellowStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                    NPOI.HSSF.UserModel.HSSFCellStyle wrap = hssfworkbook.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                    NPOI.HSSF.UserModel.HSSFFont cfont = hssfworkbook.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                    cfont.FontName = "宋体";
                    cfont.FontHeightInPoints = 10;
                    wrap.BorderLeft = wrap.BorderBottom = wrap.BorderRight = wrap.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                    wrap.WrapText = true;
                    wrap.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                    wrap.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                    wrap.SetFont(cfont);
                    NPOI.HSSF.UserModel.HSSFCellStyle cwrap = hssfworkbook.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                    cwrap.CloneStyleFrom(wrap);
                    cwrap.BorderLeft = cwrap.BorderBottom = cwrap.BorderRight = cwrap.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                    int mm = 0; //行数

                    //插入标题
                    sheet1.CreateRow(0).CreateCell(0).CellStyle = yellowStyle;
                    // The title follows the length of the range in days. More than 7 days gives
                    // the monthly title, 0 gives the daily title, and 1 to 7 gives the weekly
                    // title. For example, a range from D to D+6 is 6 days, so the sheet gets the
                    // weekly title.
                    if ((Convert.ToDateTime(dateTo) - Convert.ToDateTime(dateFrom)).Days > 7)
                    {
                        sheet1.GetRow(0).GetCell(0).SetCellValue("天然气气量月报表");
                    }
                    else if ((Convert.ToDateTime(dateTo) - Convert.ToDateTime(dateFrom)).Days == 0)
                    {
                        sheet1.GetRow(0).GetCell(0).SetCellValue("天然气气量日报表");
                    }
                    else
                    {
                        sheet1.GetRow(0).GetCell(0).SetCellValue("天然气气量周报表");
                    }
                    // The title covers rows 0 to 2 and columns 0 to lists.Count, so it spans the
                    // full table width.
                    NPOI.SS.Util.CellRangeAddress linefirst = new NPOI.SS.Util.CellRangeAddress(mm, mm + 2, 0, lists.Count);
                    sheet1.AddMergedRegion(linefirst);
                    sheet1.SetEnclosedBorderOfRegion(linefirst, NPOI.SS.UserModel.BorderStyle.Thin, 8);
                    mm = mm + 3;

                    //插入时间范围
                    sheet1.CreateRow(mm).CreateCell(0).CellStyle = wrap;
                    string context = year + "年" + month + "月" + day + "日8:00-" + year1 + "年" + month1 + "月" + day1 + "日8:00";
                    sheet1.GetRow(mm).GetCell(0).SetCellValue(context);
                    // The time-range line covers rows 3 and 4 across all columns. mm then moves to
                    // row 5, where the header starts.
                    NPOI.SS.Util.CellRangeAddress linetime = new NPOI.SS.Util.CellRangeAddress(mm, mm + 1, 0, lists.Count);
                    sheet1.AddMergedRegion(linetime);
                    sheet1.SetEnclosedBorderOfRegion(linetime, NPOI.SS.UserModel.BorderStyle.Thin, 8);//竖着一条线方式
                    mm = mm + 2;

                    //插入第一行属性
                    sheet1.CreateRow(mm).CreateCell(0).CellStyle = wrap;
                    sheet1.GetRow(mm).GetCell(0).SetCellValue("日期");
                    //日期单元格合并
                    NPOI.SS.Util.CellRangeAddress line1 = new NPOI.SS.Util.CellRangeAddress(mm, mm + 2, 0, 0);
                    sheet1.AddMergedRegion(line1);
                    sheet1.SetEnclosedBorderOfRegion(line1, NPOI.SS.UserModel.BorderStyle.Thin, 8);//竖着一条线方式
                    sheet1.GetRow(mm).CreateCell(1).CellStyle = wrap;
                    sheet1.GetRow(mm).GetCell(1).SetCellValue("下游用气量");
                    // The group title is merged over every data column on the first header row.
                    NPOI.SS.Util.CellRangeAddress line2 = new NPOI.SS.Util.CellRangeAddress(mm, mm, 1, lists.Count);
                    sheet1.AddMergedRegion(line2);
                    sheet1.SetEnclosedBorderOfRegion(line2, NPOI.SS.UserModel.BorderStyle.Thin, 8);
                    mm++;
                    sheet1.CreateRow(mm);

                    //插入站点行，相同站点合并
                    int start = 0;
                    while (start < lists.Count)
                    {
                        int span = 1;
                        // span grows while the next model has the same station. The break stops it
                        // when the run reaches the end of the list.
                        while (lists[span + start].Station == lists[span + start - 1].Station)
                        {
                            span++;
                            if (start + span == lists.Count)
                            {
                                break;
                            }
                        }
                        sheet1.GetRow(mm).CreateCell(start + 1).CellStyle = wrap;
                        sheet1.GetRow(mm).GetCell(start + 1).SetCellValue(lists[span + start - 1].Station);
                        // The merged cell covers columns start+1 to start+span. Column 0 is the
                        // date column, so model k is always in column k+1.
                        NPOI.SS.Util.CellRangeAddress lineStation = new NPOI.SS.Util.CellRangeAddress(mm, mm, start + 1, span + start);
                        sheet1.AddMergedRegion(lineStation);
                        sheet1.SetEnclosedBorderOfRegion(lineStation, NPOI.SS.UserModel.BorderStyle.Thin, 8);
                        start = span + start;
                    }
                    mm++;
                    sheet1.CreateRow(mm);

                    //插入第二行
                    for (int j = 0; j < lists.Count; j++)
                    {
                        sheet1.GetRow(mm).CreateCell(j + 1).CellStyle = wrap;
                        sheet1.GetRow(mm).GetCell(j + 1).SetCellValue(lists[j].Sensor);
                    }
                    mm++;
                    float SCPV = 0;
                    //插入数据
                    for (int j = 0; j <= lists[0].PT.Count + 1; j++)
                    {
                        if (j < lists[0].PT.Count)
                        {
                            sheet1.CreateRow(mm).CreateCell(0).CellStyle = wrap;
                            sheet1.GetRow(mm).GetCell(0).SetCellValue(lists[0].PT[j]);

                            //遍历没行的数据，插入Excel
                            for (int k = 0; k < lists.Count; k++)
                            {
                                ExportGasModel value = lists[k];
                                sheet1.GetRow(mm).CreateCell(k + 1).CellStyle = wrap;
                                // Values are rounded to whole numbers for display. The sums below
                                // use the unrounded floats.
                                sheet1.GetRow(mm).GetCell(k + 1).SetCellValue(Math.Round(value.PV[j], 0));
                            }
                            mm++;
                        }
                        else if (j == lists[0].PT.Count)
                        {
                            sheet1.CreateRow(mm).CreateCell(0).CellStyle = wrap;
                            sheet1.GetRow(mm).GetCell(0).SetCellValue("合计");
                            //统计每个站点的统计值
                            for (int k = 0; k < lists.Count; k++)
                            {
                                float PV = 0;
                                ExportGasModel value = lists[k];
                                for (int n = 0; n < lists[0].PV.Count; n++)
                                {
                                    PV += value.PV[n];
                                }
                                SCPV += PV;
                                sheet1.GetRow(mm).CreateCell(k + 1).CellStyle = wrap;
                                sheet1.GetRow(mm).GetCell(k + 1).SetCellValue(Math.Round(PV, 0));
                            }
                        }
                        else
                        {
                            // The "合计" step does not advance mm, so the grand total goes on the
                            // row right after it.
                            sheet1.CreateRow(mm + 1).CreateCell(0).CellStyle = wrap;
                            sheet1.GetRow(mm + 1).GetCell(0).SetCellValue("总计");
                            sheet1.GetRow(mm + 1).CreateCell(1).CellStyle = wrap;
                            // SCPV holds every sensor column plus every "小计" column. Each subtotal
                            // equals the sum of its station's sensor readings, so every reading is
                            // counted twice and halving gives the grand total. For example,
                            // sensors with totals 10 and 20 plus their subtotal of 30 give SCPV
                            // 60, and 60 / 2 is 30.
                            sheet1.GetRow(mm + 1).GetCell(1).SetCellValue(Math.Round(SCPV / 2, 0));
                            NPOI.SS.Util.CellRangeAddress lineLast = new NPOI.SS.Util.CellRangeAddress(mm + 1, mm + 1, 1, lists.Count);
                            sheet1.AddMergedRegion(lineLast);
                            sheet1.SetEnclosedBorderOfRegion(lineLast, NPOI.SS.UserModel.BorderStyle.Thin, 8);
                        }
                    }
                    

                    //写文件流
                    if (ss == order.Count-1)
                    {
                       
                        FileStream filestreamT = new FileStream(excelTotalPath, FileMode.Create);//保存下载的文件
                        hssfworkbook.Write(filestreamT);
                        filestreamT.Close();
                        ListFileName.Add(downloadTotalPath);
                    }
                }
                catch (Exception ec)
                {
                    statusCode = "13002";
                    errMsg = ec.Message;
                    sheetErr = ec.Message;
                }
            }
            // The remembered sheet error takes priority over whatever status the last
            // ExportGasStation call set.
            if (sheetErr != null)
            {
                statusCode = "13002";
                errMsg = sheetErr;
            }
            return ListFileName;
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its SQL string literal. null becomes
        /// an empty literal.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Splits on commas, trims each name, and accepts it only if it matches a whitelisted
        /// column, ignoring case. "id, 站点名称" passes, while "ID desc" fails because the direction is
        /// a separate argument.
        /// </summary>
        private static bool IsStationSortFields(string sortFields)
        {
            string[] columns = { "ID", "所属公司", "站点名称", "传感器" };
            foreach (string field in sortFields.Split(','))
            {
                if (!columns.Contains(field.Trim(), StringComparer.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
