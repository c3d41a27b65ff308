/*
 * Builds a per-zone cumulative flow report and exports a report list as an .xls workbook, lists
 * SCADA stations and sensors, and reads and writes DMA settings kept in CIV_DMA_SYS_SET. The
 * report query reads zones and their cumulative flow sensors from the DMA database, and station
 * and sensor names from the SCADA database through a second connection string. The export does not
 * call the report query: it rebuilds the sheet from a JSON list sent in the request body. Settings
 * form a two-level tree, with a root row under parent ID -1 named by a BaseParam label and child
 * rows holding named values under it. The Query methods read children by joining them to the root
 * name. Each Set method first gets or creates the root through GetRootParamIDByName and then
 * upserts its children, and the Post wrappers only parse a URL-encoded form body and forward its
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Text;
using CityServer.DMA.SupportClasses;
using CityServer.Lawer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System.Web;

namespace CityServer.DMA
{
    public partial class REST : IREST
    {
        /// <summary>
        /// 查询累计流量统计报表
        /// @param filterOffice 筛选分区的营业所
        /// </summary>
        private List<CumFlowSta> QueryCumFlowReport(string level,string searchValue, string from, string to, string buildStatus, string filterOffice)
        {
            // One entry per zone. Each entry carries the zone's ID, its name and a list of its
            // cumulative flow sensors with their start, end and volume values.
            var data= new List<CumFlowSta>();
            try
            {
                // This variable is the out parameter of every query below and is overwritten by
                // each call, so it must be checked right after the call that set it.
                string errMsg = "";
                //查询分区信息
                string where = "";
                // Each optional filter is added only when it has text. Single quotes are doubled
                // so the value stays inside its SQL literal.
                if (!string.IsNullOrWhiteSpace(buildStatus))
                {
                    where += " and cte.完成状态='" + buildStatus.Replace("'", "''") + "'";
                }
                // searchValue matches anywhere in the zone name, because it is wrapped in % on
                // both sides.
                if (!string.IsNullOrWhiteSpace(searchValue))
                {
                    where += " and cte.区域名称 like '%" + searchValue.Replace("'", "''") + "%'";
                }
                if (!string.IsNullOrWhiteSpace(filterOffice))
                {
                    where += " and cte.营业所='" + filterOffice.Replace("'", "''") + "'";
                }
                //区域关联了累流表
                where += " and exists (select 1 from CIV_DMA_SENSOR s where cte.id=s.区域ID and s.FlowType='累计' and s.SensorType='流量')";
                // FormatSqlByLevel builds the zone query for the given level, and the where text
                // is appended to it. Its conditions refer to the cte alias.
                var regionDt = DataBaseHelper.ExecuteDataTable(FormatSqlByLevel(level, where), out errMsg);
                // The helper reports database errors as text in errMsg rather than by throwing, so
                // this check turns the text into an exception that stops the report.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                // An empty zone result returns an empty list without querying sensors. A null
                // table skips this check and fails at the loop below.
                if (regionDt != null && regionDt.Rows.Count <= 0)
                {
                    return data;
                }

                //查询关联的累流表
                var sensorDt = DataBaseHelper.ExecuteDataTable("select 区域ID,SensorID,计量方位 from CIV_DMA_SENSOR where FlowType='累计' and SensorType='流量'", out errMsg);
                // All cumulative flow sensors are loaded in one query, with no zone filter, and
                // are matched to zones in memory below rather than being queried per zone.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }

                //查询水量统计信息
                for (int i = 0; i < regionDt.Rows.Count; i++)
                {
                    // An entry is added for every zone row, even one that matches no sensor. The
                    // zone query's exists filter uses the same FlowType and SensorType conditions
                    // as the sensor query, so each zone normally has at least one sensor.
                    var cumStat = new CumFlowSta
                    {
                        id = DBTool.ToString(regionDt.Rows[i]["ID"]),
                        areaName = DBTool.ToString(regionDt.Rows[i]["区域名称"])
                    };
                    //根据区域id查询对应的累流表
                    foreach (DataRow row in sensorDt.Rows)
                    {
                        // Sensors are matched to a zone by comparing their string forms. A zone
                        // with several cumulative flow sensors gets one entry for each, and the
                        // SCADA lookup and volume query below run once per sensor.
                        if (DBTool.ToString(regionDt.Rows[i]["ID"]) == DBTool.ToString(row["区域ID"]))
                        {
                            // Each matched sensor row yields one CumFlow. Its ID and measuring
                            // direction come straight from CIV_DMA_SENSOR, and its names and
                            // volume come from the two queries that follow.
                            var cum = new CumFlow
                            {
                                sensorID = DBTool.ToString(row["SensorID"]),
                                meterDirect =  DBTool.ToString(row["计量方位"])
                            };
                            // The sensor ID is looked up in the SCADA database, joining station to
                            // sensor on the station id. Only the first result row is used.
                            var sensorStation = DataBaseHelper.ExecuteDataTable("select a.name stationName,b.name sensorName from station a,sensor b where a.id=b.stationid and b.id='" + DBTool.ToString(row["SensorID"]) + "'", ConnectionStringManager.SCADAConnectionString, out errMsg);
                            if (!string.IsNullOrEmpty(errMsg))
                            {
                                throw new Exception(errMsg);
                            }
                            // With no matching station or sensor row, stationName and sensorName
                            // are left unset, but the volume is still computed.
                            if (sensorStation.Rows.Count > 0)
                            {
                                cum.stationName = DBTool.ToString(sensorStation.Rows[0]["stationName"]);
                                cum.sensorName = DBTool.ToString(sensorStation.Rows[0]["sensorName"]);
                            }

                            // The from and to strings are passed through unchanged. The min and
                            // max fields of the result become the start and end values, and the
                            // volume below is derived from them.
                            var stat = BaseQuery.QueryWaterBySensorID2(DBTool.ToString(row["SensorID"]), from, to);
                            cum.startValue = stat.min;
                            cum.endValue = stat.max;
                            // The period's volume is the last cumulative reading minus the first,
                            // rounded to two places. For example, a start of 1203.456 and an end
                            // of 1350.1 give 146.64.
                            cum.waterFlow = Math.Round(stat.max - stat.min, 2);

                            cumStat.cumFlowList.Add(cum);

                        }
                    }
                    data.Add(cumStat);

                }
            }
            catch (Exception ex)
            {

                // Any failure, including the errMsg exceptions above, reaches the caller, and no
                // partial list is returned.
                throw ex;
            }
            return data;
        }

        /// <summary>
        /// 导出累计流量统计报表为excel
        /// </summary>
        public Stream ExportCumFlowReport(Stream stream)
        {
            try
            {
                // The rows come from the client's listDataStr field, not from QueryCumFlowReport,
                // so the file holds exactly the list the client sends, in its order.
                List<CumFlowSta> objData = new List<CumFlowSta>();
                // The body is read with the system default encoding and parsed as a URL-encoded
                // form.
                using (StreamReader inputStream2Str = new StreamReader(stream, System.Text.Encoding.Default))
                {
                    string data = inputStream2Str.ReadToEnd();
                    NameValueCollection nvc = System.Web.HttpUtility.ParseQueryString(data);
                    // If listDataStr is missing or not valid JSON, the exception leaves the method
                    // before any workbook is built.
                    objData = JsonConvert.DeserializeObject<List<CumFlowSta>>(nvc["listDataStr"]);
                }

                // Summary and document summary property sets are attached, so the saved file
                // carries author, company and creation time metadata. The creation time is server
                // local time.
                DocumentSummaryInformation dsi = NPOI.HPSF.PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                SummaryInformation si = NPOI.HPSF.PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";
                si.LastAuthor = "ExampleSoft";
                si.CreateDateTime = DateTime.Now;
                // HSSFWorkbook writes the binary .xls format, which matches the .xls file name and
                // the ms-excel content type set below.
                HSSFWorkbook hssfworkbook = new HSSFWorkbook();
                hssfworkbook.DocumentSummaryInformation = dsi;
                hssfworkbook.SummaryInformation = si;
                var sheet = hssfworkbook.CreateSheet("Sheet1") as HSSFSheet;
                // cellStyle1 is used only for the header row: bold, centered horizontally, with
                // thin borders on all four sides.
                HSSFCellStyle cellStyle1 = hssfworkbook.CreateCellStyle() as HSSFCellStyle; //创建样式对象  
                HSSFFont font = hssfworkbook.CreateFont() as HSSFFont;   //创建一个字体样式对象  
                font.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);//设置字体加粗样式  
                cellStyle1.SetFont(font);   //使用SetFont方法将字体样式添加到单元格样式中   
                cellStyle1.Alignment = HorizontalAlignment.Center;//设置对齐方式  
                cellStyle1.BorderTop = BorderStyle.Thin;
                cellStyle1.BorderBottom = BorderStyle.Thin;
                cellStyle1.BorderLeft = BorderStyle.Thin;
                cellStyle1.BorderRight = BorderStyle.Thin;

                // cellStyle2 is used for every data cell: text data format, a 10-point font,
                // vertical centering and thin borders.
                var cellStyle2 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                // The "@" format marks cells as text.
                cellStyle2.DataFormat = HSSFDataFormat.GetBuiltinFormat("@");
                IFont font2 = hssfworkbook.CreateFont();//创建一个字体样式对象 
                font2.FontHeightInPoints = 10;//设置字体大小  
                font2.Boldweight = 500;//设置字体加粗样式  
                font2.FontName = "宋体";
                cellStyle2.SetFont(font2);
                cellStyle2.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;//设置垂直居中
                cellStyle2.BorderTop = BorderStyle.Thin;
                cellStyle2.BorderBottom = BorderStyle.Thin;
                cellStyle2.BorderLeft = BorderStyle.Thin;
                cellStyle2.BorderRight = BorderStyle.Thin;


                // The header is row 0 with seven columns. Their order must match the cell indexes
                // 0 to 6 that each data row writes below, or values land under the wrong headings.
                var headerRow = sheet.CreateRow(0);
                headerRow.CreateCell(0).SetCellValue("分区");
                headerRow.GetCell(0).CellStyle = cellStyle1;
                // Column widths are in 1/256 of a character width, so 20 * 320 = 6400 is 25
                // characters. All seven columns use the same width.
                sheet.SetColumnWidth(0, 20 * 320);
                headerRow.CreateCell(1).SetCellValue("设备名称");
                headerRow.GetCell(1).CellStyle = cellStyle1;
                sheet.SetColumnWidth(1, 20 * 320);
                headerRow.CreateCell(2).SetCellValue("指标名称");
                headerRow.GetCell(2).CellStyle = cellStyle1;
                sheet.SetColumnWidth(2, 20 * 320);
                headerRow.CreateCell(3).SetCellValue("计量方位");
                headerRow.GetCell(3).CellStyle = cellStyle1;
                sheet.SetColumnWidth(3, 20 * 320);
                headerRow.CreateCell(4).SetCellValue("开始值(m³)");
                headerRow.GetCell(4).CellStyle = cellStyle1;
                sheet.SetColumnWidth(4, 20 * 320);
                headerRow.CreateCell(5).SetCellValue("结束值(m³)");
                headerRow.GetCell(5).CellStyle = cellStyle1;
                sheet.SetColumnWidth(5, 20 * 320);
                headerRow.CreateCell(6).SetCellValue("水量(m³)");
                headerRow.GetCell(6).CellStyle = cellStyle1;
                sheet.SetColumnWidth(6, 20 * 320);
                // rowCount counts only data rows. The header occupies row 0, which is why every
                // row index below adds 1.
                int rowCount = 0;
                for (int i = 0; i < objData.Count; i++)
                {
                    var item = objData[i];
                    // A zone whose cumFlowList is empty writes no data rows and adds nothing to
                    // rowCount.
                    for (int j = 0; j < item.cumFlowList.Count; j++)
                    {
                        var sub = item.cumFlowList[j];
                        // Each zone takes a block of rows, one per sensor, and starts after the
                        // header row and all rows written for earlier zones. With two zones of 3
                        // and 2 sensors, the first fills rows 1 to 3, rowCount becomes 3, and the
                        // second fills rows 4 to 5.
                        var row = sheet.CreateRow(j + rowCount + 1);
                        
                        // The zone name is written into every row of the block, but once the first
                        // column is merged for the zone, only the top cell's value shows.
                        row.CreateCell(0).SetCellValue(item.areaName);
                        sheet.GetRow(j + rowCount + 1).GetCell(0).CellStyle = cellStyle2;

                        sheet.GetRow(j + rowCount + 1).CreateCell(1).SetCellValue(sub.stationName);
                        sheet.GetRow(j + rowCount + 1).GetCell(1).CellStyle = cellStyle2;

                        sheet.GetRow(j + rowCount + 1).CreateCell(2).SetCellValue(sub.sensorName);
                        sheet.GetRow(j + rowCount + 1).GetCell(2).CellStyle = cellStyle2;

                        sheet.GetRow(j + rowCount + 1).CreateCell(3).SetCellValue(sub.meterDirect);
                        sheet.GetRow(j + rowCount + 1).GetCell(3).CellStyle = cellStyle2;

                        sheet.GetRow(j + rowCount + 1).CreateCell(4).SetCellValue(sub.startValue);
                        sheet.GetRow(j + rowCount + 1).GetCell(4).CellStyle = cellStyle2;

                        sheet.GetRow(j + rowCount + 1).CreateCell(5).SetCellValue(sub.endValue);
                        sheet.GetRow(j + rowCount + 1).GetCell(5).CellStyle = cellStyle2;

                        sheet.GetRow(j + rowCount + 1).CreateCell(6).SetCellValue(sub.waterFlow);
                        sheet.GetRow(j + rowCount + 1).GetCell(6).CellStyle = cellStyle2;


                    }
                    //第一列的单元格合并
                    sheet.AddMergedRegion(new NPOI.SS.Util.
                        CellRangeAddress(rowCount + 1, rowCount + 1 + item.cumFlowList.Count - 1, 0, 0));
                    // rowCount holds the number of data rows written so far. It must grow only
                    // after the merge above has used it, or the merged range would point at the
                    // next zone's rows.
                    rowCount += item.cumFlowList.Count;
                }
                // The workbook is serialized into memory in full before any response header is
                // set.
                MemoryStream ms = new MemoryStream();
                hssfworkbook.Write(ms);
                // The date in the file name follows server local time. The name is URL-encoded so
                // that the Chinese characters can be carried in the RFC 5987 filename* form below.
                string fileName = System.Web.HttpUtility.UrlEncode(Path.GetFileName("DMA挂接累计流量统计报表_" + System.DateTime.Now.ToString("yyyy-MM-dd") + ".xls"), System.Text.Encoding.UTF8);
                // filename* carries the percent-encoded UTF-8 name, so clients that read RFC 5987
                // show the Chinese file name and date as written.
                WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + fileName);
                WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
                // The workbook is written to one stream and copied into a new one, so the returned
                // stream starts at position 0.
                return new MemoryStream(ms.ToArray());
            }
            catch (Exception ex)
            {
                // Failures in parsing, building or writing propagate to the service layer, and no
                // partial file is returned.
                throw ex;
            }
        }

        /// <summary>
        /// Returns a fixed string and reads no data.
        /// </summary>
        public string test()
        {
            return "hello";
        }

        /// <summary>
        /// Lists SCADA stations whose type name is in a comma-separated list. A blank list returns
        /// an empty list without a query. Items are not trimmed, so a space after a comma becomes
        /// part of the name.
        /// </summary>
        public List<D_Station> GetStationsByTypes(string stationTypes)
        {
            // Stays empty when stationTypes is blank or when no station has one of the given type
            // names.
            var list = new List<D_Station>();
            try
            {
                if (string.IsNullOrWhiteSpace(stationTypes))
                {
                    return list;
                }
                // Splitting keeps empty items. For example, "A,,B" yields three items, and the
                // empty one becomes '' in the IN list.
                string[] arr = stationTypes.Split(',');
                var errMs = "";
                // Each type name is quoted into an IN list. For "A,B" the condition is b.name in
                // ('A','B'). The query runs against the SCADA database, and each station row is
                // joined with its type's id and name.
                var stationDt = DataBaseHelper.ExecuteDataTable("select a.*,b.id stationtypeid,b.name stationtypename from station a,stationtype b where a.stationtypeid=b.id and b.name in ('" + string.Join("','", arr.Select(s => s.Replace("'", "''"))) + "')", ConnectionStringManager.SCADAConnectionString, out errMs);
                if (!string.IsNullOrEmpty(errMs))
                {
                    throw new Exception(errMs);
                }
                foreach (DataRow dr in stationDt.Rows)
                {
                    // ExternalID supplies a suffix for the display name. An empty value adds no
                    // suffix.
                    var zondyid = DBTool.ToString(dr["ExternalID"]);
                    // When ExternalID holds an underscore after its first character, only the part
                    // after the first underscore is kept. For "A_12_3" that is "12". An underscore
                    // in first place leaves the value whole.
                    if (zondyid.IndexOf("_") > 0)
                    {
                        zondyid = zondyid.Split('_')[1];
                    }

                    // The display name is Name, plus "-" and the ExternalID part when that part is
                    // not empty. For Name "P1" and ExternalID "A_12", the name is "P1-12". X and Y
                    // are read as doubles.
                    list.Add(new D_Station
                    {
                        stationID = DBTool.ToString(dr["ID"]),
                        stationName = DBTool.ToString(dr["Name"]) +(string.IsNullOrEmpty(zondyid)?"": "-"+ zondyid),
                        x = DBTool.ToDouble(dr["X"]),
                        y = DBTool.ToDouble(dr["Y"]),
                        stationTypeID = DBTool.ToString(dr["stationtypeid"]),
                        stationTypeName = DBTool.ToString(dr["stationtypename"])
                    });
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return list;
        }
        /// <summary>
        /// Lists a station's sensors whose type name contains pressure, flow or cumulative flow,
        /// ordered by sensor type id. A blank stationID returns an empty list.
        /// </summary>
        public List<D_Sensor> GetSensorsByStationID(string stationID)
        {
            // Stays empty when stationID is blank or when the station has no matching sensor.
            var list = new List<D_Sensor>();
            try
            {
                if (string.IsNullOrWhiteSpace(stationID))
                {
                    return list;
                }
                var errorMsg = "";
                // The sensor type name is matched against three substrings, so a type name that
                // holds any of them is included. The station id is quoted with single quotes
                // doubled, and rows come back ordered by sensor type id, then in database order.
                var sensorDt = DataBaseHelper.ExecuteDataTable("select a.*,b.id sensortypeid,b.name sensortypename from sensor a,sensortype b where a.stationid='" + stationID.Replace("'", "''") + "' and a.SensorTypeID=b.id and (b.name like '%压力%' or b.name like '%流量%' or b.name like '%累流%') order by b.id", ConnectionStringManager.SCADAConnectionString, out errorMsg);
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    throw new Exception(errorMsg);
                }

                // Only ID, name, station ID and type name are copied. The type id selected in the
                // query is not used.
                foreach (DataRow dr in sensorDt.Rows)
                {
                    list.Add(new D_Sensor
                    {
                        sensorID = DBTool.ToString(dr["ID"]),
                        sensorName = DBTool.ToString(dr["Name"]),
                        stationID = DBTool.ToString(dr["StationID"]),
                        sensorTypeName = DBTool.ToString(dr["sensortypename"])
                    });
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }

            return list;
        }
        /// <summary>
        /// 根据名称查询ID,找不到则新增
        /// </summary>
        private int GetRootParamIDByName(string nodeName)
        {
            // Returns 0 when the insert reports no affected rows and no error, or when the
            // follow-up lookup finds no row.
            int id = 0;
            try
            {
                string errMsg = "";
                // Root settings are identified by parent ID -1 and their name. If several rows
                // match, the first returned is used.
                var dt = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA_SYS_SET where 配置名称='" + nodeName + "' and 上级配置ID=-1", out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                if (dt.Rows.Count > 0)
                {
                    id = DBTool.ToInt(dt.Rows[0]["ID"]);
                }
                else
                {
                    // The insert supplies only the parent ID and name, with no ID and no value, so
                    // the new root's ID has to be read back with a second query.
                    if (DataBaseHelper.ExecuteNonQuery("insert into CIV_DMA_SYS_SET(上级配置ID,配置名称) values(-1,'" + nodeName + "')", out errMsg) > 0)
                    {
                        // This lookup drops the parent ID condition, so a child setting with the
                        // same name could be read instead of the new root row.
                        dt = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA_SYS_SET where 配置名称='" + nodeName + "'", out errMsg);
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            throw new Exception(errMsg);
                        }
                        if (dt.Rows.Count > 0)
                        {
                            id = DBTool.ToInt(dt.Rows[0]["ID"]);
                        }
                    }
                    else if (!string.IsNullOrEmpty(errMsg))
                    {
                        // The insert affected no rows and reported an error. With no error, the
                        // method falls through and returns 0.
                        throw new Exception(errMsg);
                    }
                }
            }
            catch (Exception ex)
            {

                // Errors from any of the three statements reach the caller of the setter, whose
                // catch turns them into a -1002 status.
                throw ex;
            }
            return id;
        }
        /// <summary>
        /// 查询白天时段配置
        /// </summary>
        public DayTimeRange QueryDayTimeRange()
        {
            // If the root or its children are missing, start and end keep whatever a new
            // DayTimeRange holds.
            var res = new DayTimeRange();
            try
            {
                var errMsg = "";
                // Child rows (a) are joined to any row (b) whose name equals the day range label.
                // The query does not require b to have parent ID -1.
                var dt = DataBaseHelper.ExecuteDataTable("select a.* from CIV_DMA_SYS_SET a,CIV_DMA_SYS_SET b where a.上级配置ID=b.ID and b.配置名称='"+ BaseParam.DayRangeLbl + "'", out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                if (dt.Rows.Count > 0)
                {
                    // Rows are matched by name against the begin and end labels. Other child names
                    // are ignored, and if a name is repeated, the later row wins.
                    foreach(DataRow row in dt.Rows)
                    {
                        if (DBTool.ToString(row["配置名称"]) == BaseParam.Cycle_BeginLbl)
                        {
                            res.start = DBTool.ToString(row["配置值"]);
                        }
                        else if (DBTool.ToString(row["配置名称"]) == BaseParam.Cycle_EndLbl)
                        {
                            res.end= DBTool.ToString(row["配置值"]);
                        }
                    }
                }
              
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return res;
        }
        /// <summary>
        /// 查询最小流量时段配置
        /// </summary>
        public MnfTimeRange QueryMnfTimeRange()
        {
            // Follows the same pattern as QueryDayTimeRange under the MNF root label. Begin and
            // end come from the children named by the shared cycle labels.
            var res = new MnfTimeRange();
            try
            {
                var errMsg = "";
                // Only the parent label differs from the day range query. The begin and end child
                // names are shared by all four time-range settings.
                var dt = DataBaseHelper.ExecuteDataTable("select a.* from CIV_DMA_SYS_SET a,CIV_DMA_SYS_SET b where a.上级配置ID=b.ID and b.配置名称='" + BaseParam.MNFRangeLbl + "'", out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        if (DBTool.ToString(row["配置名称"]) == BaseParam.Cycle_BeginLbl)
                        {
                            res.start = DBTool.ToString(row["配置值"]);
                        }
                        else if (DBTool.ToString(row["配置名称"]) == BaseParam.Cycle_EndLbl)
                        {
                            res.end = DBTool.ToString(row["配置值"]);
                        }
                    }
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return res;
        }
        /// <summary>
        /// 月供水周期
        /// </summary>
        public MonthSupplyCycle QueryMonthSupplyCycle()
        {
            // Reads the monthly supply cycle's begin and end strings from the children of its root
            // label. The strings are returned as stored, without parsing.
            var res = new MonthSupplyCycle();
            try
            {
                var errMsg = "";
                // The self-join selects the children of the monthly supply cycle root by root
                // name.
                var dt = DataBaseHelper.ExecuteDataTable("select a.* from CIV_DMA_SYS_SET a,CIV_DMA_SYS_SET b where a.上级配置ID=b.ID and b.配置名称='" + BaseParam.MonthSupplyCycLbl + "'", out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        if (DBTool.ToString(row["配置名称"]) == BaseParam.Cycle_BeginLbl)
                        {
                            res.start = DBTool.ToString(row["配置值"]);
                        }
                        else if (DBTool.ToString(row["配置名称"]) == BaseParam.Cycle_EndLbl)
                        {
                            res.end = DBTool.ToString(row["配置值"]);
                        }
                    }
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return res;
        }
        /// <summary>
        /// 月售水周期
        /// </summary>
        public MonthSaleCycle QueryMonthSaleCycle()
        {
            // Reads the monthly sales cycle's begin and end strings in the same way. With no
            // matching rows, the defaults of a new MonthSaleCycle are returned.
            var res = new MonthSaleCycle();
            try
            {
                var errMsg = "";
                var dt = DataBaseHelper.ExecuteDataTable("select a.* from CIV_DMA_SYS_SET a,CIV_DMA_SYS_SET b where a.上级配置ID=b.ID and b.配置名称='" + BaseParam.MonthSaleCycLbl + "'", out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        if (DBTool.ToString(row["配置名称"]) == BaseParam.Cycle_BeginLbl)
                        {
                            res.start = DBTool.ToString(row["配置值"]);
                        }
                        else if (DBTool.ToString(row["配置名称"]) == BaseParam.Cycle_EndLbl)
                        {
                            res.end = DBTool.ToString(row["配置值"]);
                        }
                    }
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return res;
        }
        /// <summary>
        /// 漏损评估参数
        /// </summary>
        public LeakEvalParam QueryLeakEvalParam()
        {
            // Four numeric leakage parameters are read from the children of their root label. Any
            // child that is missing leaves its field at the default of a new LeakEvalParam.
            var res = new LeakEvalParam();
            try
            {
                var errMsg = "";
                var dt = DataBaseHelper.ExecuteDataTable("select a.* from CIV_DMA_SYS_SET a,CIV_DMA_SYS_SET b where a.上级配置ID=b.ID and b.配置名称='" + BaseParam.LeakEvalParamLbl + "'", out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        if (DBTool.ToString(row["配置名称"]) == BaseParam.YearAvgFacPressLbl)
                        {
                            res.yearAvgFacPress = DBTool.ToDouble(row["配置值"]);
                        }
                        else if (DBTool.ToString(row["配置名称"]) == BaseParam.DN75LengthLbl)
                        {
                            res.dN75AboveLength = DBTool.ToDouble(row["配置值"]);
                        }
                        else if (DBTool.ToString(row["配置名称"]) == BaseParam.MaxFrozenDepthLbl)
                        {
                            res.maxFrozenDepth = DBTool.ToDouble(row["配置值"]);
                        }
                        else if (DBTool.ToString(row["配置名称"]) == BaseParam.NightUseQuotaLbl)
                        {
                            res.nightUseQuota = DBTool.ToDouble(row["配置值"]);
                        }
                    }
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return res;
        }
        /// <summary>
        /// 设置白天时段(表单提交Post)
        /// </summary>
        public Status DayTimeRangeSetPost(Stream stream)
        {
            // The form body is read with the system default encoding. A missing start or end field
            // arrives as null.
            using (StreamReader inputStream2Str = new StreamReader(stream, System.Text.Encoding.Default))
            {
               string data = inputStream2Str.ReadToEnd();
                NameValueCollection nvc = System.Web.HttpUtility.ParseQueryString(data);
                // DayTimeRangeSet catches its own errors and reports them in the returned Status,
                // so this wrapper does not throw for database failures.
                return DayTimeRangeSet(nvc["start"], nvc["end"]);
            }
        }
        /// <summary>
        /// 设置白天时段
        /// </summary>
        Status DayTimeRangeSet(string start, string end)
        {
            // A successful save returns this Status with only the changes made below, so success
            // is whatever a new Status holds.
            Status result = new Status();
            try
            {
                // errMsg is filled only by the batch below. Errors from the root lookup arrive as
                // exceptions and are handled in the catch.
                var errMsg = "";
                // The root is found or created first, so both merges below attach to an existing
                // parent ID.
                int id = GetRootParamIDByName(BaseParam.DayRangeLbl);
                // Two MERGE statements run in one batch and upsert the begin and end values by
                // name under this parent. A null start or end becomes an empty string in SQL.
                string sqlInsert = "merge into CIV_DMA_SYS_SET x " +
                    $"using (select {id} 上级配置ID,'{BaseParam.Cycle_BeginLbl}' 配置名称,'{start?.Replace("'", "''")}' 配置值) y " +
                     $"on x.配置名称=y.配置名称 and x.上级配置ID={id} " +
                    "when matched then update set x.配置值=y.配置值 when not matched then insert" +
                    "(上级配置ID,配置名称,配置值) values(y.上级配置ID,y.配置名称,y.配置值);";
                sqlInsert += "merge into CIV_DMA_SYS_SET x " +
                    $"using (select {id} 上级配置ID,'{BaseParam.Cycle_EndLbl}' 配置名称,'{end?.Replace("'", "''")}' 配置值) y " +
                   $"on x.配置名称=y.配置名称 and x.上级配置ID={id} " +
                    "when matched then update set x.配置值=y.配置值 when not matched then insert" +
                    "(上级配置ID,配置名称,配置值) values(y.上级配置ID,y.配置名称,y.配置值);";
                // A total of zero affected rows counts as failure (-1001). Any thrown error is
                // reported as -1002 and is not rethrown.
                if (DataBaseHelper.ExecuteNonQuery(sqlInsert, out errMsg) <= 0)
                {
                    // ExecuteNonQuery returns the combined count for both MERGE statements. For
                    // example, updating both existing values gives 2, and any positive total
                    // counts as success.
                    result.statusCode = "-1001";
                    result.errMsg = errMsg;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the root lookup as well as from the batch end up here, so
                // callers always get a Status and never an exception.
                result.errMsg = ex.Message;
                result.statusCode = "-1002";
            }
            return result;
        }

        /// <summary>
        /// 设置最小流量时段(表单提交Post)
        /// </summary>
        public Status MnfTimeRangeSetPost(Stream stream)
        {
            // Parses the same start and end form fields as the day range form, using the system
            // default encoding.
            using (StreamReader inputStream2Str = new StreamReader(stream, System.Text.Encoding.Default))
            {
                string data = inputStream2Str.ReadToEnd();
                NameValueCollection nvc = System.Web.HttpUtility.ParseQueryString(data);
                return MnfTimeRangeSet(nvc["start"], nvc["end"]);
            }
        }
        /// <summary>
        /// 设置最小流量时段
        /// </summary>
        Status MnfTimeRangeSet(string start, string end)
        {
            // Saves the MNF time range in the same way as the day range, but under the MNF root
            // label.
            Status result = new Status();
            try
            {
                var errMsg = "";
                // Finds or creates the MNF root, so both children attach to it even on the first
                // save.
                int id = GetRootParamIDByName(BaseParam.MNFRangeLbl);
                string sqlInsert = "merge into CIV_DMA_SYS_SET x " +
                    $"using (select {id} 上级配置ID,'{BaseParam.Cycle_BeginLbl}' 配置名称,'{start?.Replace("'", "''")}' 配置值) y " +
                     $"on x.配置名称=y.配置名称 and x.上级配置ID={id} " +
                    "when matched then update set x.配置值=y.配置值 when not matched then insert" +
                    "(上级配置ID,配置名称,配置值) values(y.上级配置ID,y.配置名称,y.配置值);";
                sqlInsert += "merge into CIV_DMA_SYS_SET x " +
                    $"using (select {id} 上级配置ID,'{BaseParam.Cycle_EndLbl}' 配置名称,'{end?.Replace("'", "''")}' 配置值) y " +
                   $"on x.配置名称=y.配置名称 and x.上级配置ID={id} " +
                    "when matched then update set x.配置值=y.配置值 when not matched then insert" +
                    "(上级配置ID,配置名称,配置值) values(y.上级配置ID,y.配置名称,y.配置值);";
                // Zero affected rows gives -1001 with the helper's message, and an exception gives
                // -1002, as in the day range setter.
                if (DataBaseHelper.ExecuteNonQuery(sqlInsert, out errMsg) <= 0)
                {
                    result.statusCode = "-1001";
                    result.errMsg = errMsg;
                }
            }
            catch (Exception ex)
            {
                result.errMsg = ex.Message;
                result.statusCode = "-1002";
            }
            return result;
        }
        /// <summary>
        /// 设置月供水周期(表单提交Post)
        /// </summary>
        public Status MonthSupplyCycleSetPost(Stream stream)
        {
            // Passes the form's start and end fields to MonthSupplyCycleSet. A missing field
            // arrives as null.
            using (StreamReader inputStream2Str = new StreamReader(stream, System.Text.Encoding.Default))
            {
                string data = inputStream2Str.ReadToEnd();
                NameValueCollection nvc = System.Web.HttpUtility.ParseQueryString(data);
                return MonthSupplyCycleSet(nvc["start"], nvc["end"]);
            }
        }
        /// <summary>
        /// 设置月供水周期
        /// </summary>
        Status MonthSupplyCycleSet(string start, string end)
        {
            // Saves the monthly supply cycle's begin and end under its own root with the same
            // two-MERGE batch.
            Status result = new Status();
            try
            {
                var errMsg = "";
                // The begin and end child names are shared across roots, so the MERGE conditions
                // include this root's ID to keep each setting's children apart.
                int id = GetRootParamIDByName(BaseParam.MonthSupplyCycLbl);
                string sqlInsert = "merge into CIV_DMA_SYS_SET x " +
                    $"using (select {id} 上级配置ID,'{BaseParam.Cycle_BeginLbl}' 配置名称,'{start?.Replace("'", "''")}' 配置值) y " +
                     $"on x.配置名称=y.配置名称 and x.上级配置ID={id} " +
                    "when matched then update set x.配置值=y.配置值 when not matched then insert" +
                    "(上级配置ID,配置名称,配置值) values(y.上级配置ID,y.配置名称,y.配置值);";
                sqlInsert += "merge into CIV_DMA_SYS_SET x " +
                    $"using (select {id} 上级配置ID,'{BaseParam.Cycle_EndLbl}' 配置名称,'{end?.Replace("'", "''")}' 配置值) y " +
                   $"on x.配置名称=y.配置名称 and x.上级配置ID={id} " +
                    "when matched then update set x.配置值=y.配置值 when not matched then insert" +
                    "(上级配置ID,配置名称,配置值) values(y.上级配置ID,y.配置名称,y.配置值);";
                if (DataBaseHelper.ExecuteNonQuery(sqlInsert, out errMsg) <= 0)
                {
                    result.statusCode = "-1001";
                    result.errMsg = errMsg;
                }
            }
            catch (Exception ex)
            {
                result.errMsg = ex.Message;
                result.statusCode = "-1002";
            }
            return result;
        }

        /// <summary>
        /// 设置月售水周期(表单提交Post)
        /// </summary>
        public Status MonthSaleCycleSetPost(Stream stream)
        {
            // Passes the form's start and end fields to MonthSaleCycleSet.
            using (StreamReader inputStream2Str = new StreamReader(stream, System.Text.Encoding.Default))
            {
                string data = inputStream2Str.ReadToEnd();
                NameValueCollection nvc = System.Web.HttpUtility.ParseQueryString(data);
                return MonthSaleCycleSet(nvc["start"], nvc["end"]);
            }
        }
        /// <summary>
        /// 设置月售水周期
        /// </summary>
        Status MonthSaleCycleSet(string start, string end)
        {
            // Saves the monthly sales cycle's begin and end under its root, creating the root and
            // the children when they are missing.
            Status result = new Status();
            try
            {
                var errMsg = "";
                // The root ID is inlined as a number, so a 0 from GetRootParamIDByName makes the
                // children attach under parent 0.
                int id = GetRootParamIDByName(BaseParam.MonthSaleCycLbl);
                string sqlInsert = "merge into CIV_DMA_SYS_SET x " +
                    $"using (select {id} 上级配置ID,'{BaseParam.Cycle_BeginLbl}' 配置名称,'{start?.Replace("'", "''")}' 配置值) y " +
                     $"on x.配置名称=y.配置名称 and x.上级配置ID={id} " +
                    "when matched then update set x.配置值=y.配置值 when not matched then insert" +
                    "(上级配置ID,配置名称,配置值) values(y.上级配置ID,y.配置名称,y.配置值);";
                sqlInsert += "merge into CIV_DMA_SYS_SET x " +
                    $"using (select {id} 上级配置ID,'{BaseParam.Cycle_EndLbl}' 配置名称,'{end?.Replace("'", "''")}' 配置值) y " +
                   $"on x.配置名称=y.配置名称 and x.上级配置ID={id} " +
                    "when matched then update set x.配置值=y.配置值 when not matched then insert" +
                    "(上级配置ID,配置名称,配置值) values(y.上级配置ID,y.配置名称,y.配置值);";
                if (DataBaseHelper.ExecuteNonQuery(sqlInsert, out errMsg) <= 0)
                {
                    result.statusCode = "-1001";
                    result.errMsg = errMsg;
                }
            }
            catch (Exception ex)
            {
                result.errMsg = ex.Message;
                result.statusCode = "-1002";
            }
            return result;
        }
        /// <summary>
        /// 设置漏损评估参数(表单提交Post)
        /// </summary>
        public Status LeakEvalParamSetPost(Stream stream)
        {
            // Reads the leakage parameter form with the system default encoding. Any field the
            // form lacks is passed as null.
            using (StreamReader inputStream2Str = new StreamReader(stream, System.Text.Encoding.Default))
            {
                string data = inputStream2Str.ReadToEnd();
                NameValueCollection nvc = System.Web.HttpUtility.ParseQueryString(data);
                // The four leakage values are passed as the raw strings from the form, with no
                // parsing here.
                return LeakEvalParamSet(nvc["yearAvgFacPress"], nvc["dN75AboveLength"], nvc["maxFrozenDepth"], nvc["nightUseQuota"]);
            }
        }
    }
}
