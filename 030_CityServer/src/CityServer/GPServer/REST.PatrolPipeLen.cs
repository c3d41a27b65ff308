/*
 * Serves HTTP endpoints for a pipe network: break (repair) analysis, topology degree checks and
 * patrol coverage statistics, each returned as JSON text. Every main method has a Post twin that
 * decodes a URL-encoded form body and forwards its fields unchanged, so both routes share one code
 * path. The break analyses hand their work to a client built from the named map service and the
 * caller's IP, and can either return incident results or write an .xls file into a per-analysis
 * temp folder and return its relative name. The two patrol endpoints first pick pipe layers by
 * feature type and turn layer ids into layer names, which are then used to find per-month result
 * tables or statistics.
 */
using CityServer.DataTypes;
using CityServer.GPServer.supportClasses;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.directOperateGISDatabase;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.AttCheckOper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;

namespace CityServer.GPServer
{
    public partial class REST : IREST
    {
        #region = 抢修分析 =
        // 低压环控开关定位 
        public System.ServiceModel.Channels.Message LowPressBreakAnly(string mapServerName, string breakPointGeometry, int layerId, int objectId, string invalidateValves, string isExport)
        {
            // The map service is looked up by name, and the operation client is built with that
            // service and the caller's IP, which it receives with every request.
            MapServiceInfo mapServerInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            VeldaNiaOperClient gasOperClient = new VeldaNiaOperClient(mapServerInfo, ClientInfo.GetClientIP());
            MapPoint breakPoint = MapPoint.fromJSON(breakPointGeometry);

            // Export mode is used only when isExport is exactly the lowercase string "true". Any
            // other value, including "True" or null, returns the incident list as JSON instead.
            if (!string.IsNullOrEmpty(isExport) && isExport == "true")
            {
                byte[] datas = gasOperClient.LowPressBreakAnly_ExportXls(mapServerInfo, breakPoint, layerId, objectId, invalidateValves);
                // A "N"-format GUID is 32 hex digits without hyphens, so each export gets its own
                // file name and concurrent requests do not overwrite each other.
                string fileName = Guid.NewGuid().ToString("N") + ".xls";
                // The output folder is created on first use. Later exports reuse it.
                if (!Directory.Exists(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\LowPressBreakAnly"))
                {
                    Directory.CreateDirectory(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\LowPressBreakAnly");
                }
                File.WriteAllBytes(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\LowPressBreakAnly\\" + fileName, datas);
                // The returned name is relative to the solution's temp folder and uses a forward
                // slash, while the file on disk was written with backslash separators.
                return WebOperationContext.Current.CreateTextResponse("{\"fileName\":\"LowPressBreakAnly/" + fileName + "\"}", "application/json; charset=utf-8");
            }
            else
            {
                // The non-export path runs the same analysis, but the client returns structured
                // results, which are serialized as they are.
                List<IncidentResult> incidentResults =
                gasOperClient.LowPressBreakAnly(mapServerInfo, breakPoint, layerId, objectId, invalidateValves);
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(incidentResults), "application/json; charset=utf-8");
            }
        }

        //低压环控关阀定位（post）
        public Message LowPressBreakAnlyPost(string mapServerName, Stream requestStream)
        {
            // The body is decoded with the system default code page and parsed as a query string.
            // layerId and objectId go through int.Parse, so a missing or non-numeric value throws
            // before the analysis runs.
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection p = HttpUtility.ParseQueryString(reader.ReadToEnd());
                return LowPressBreakAnly(mapServerName, p["breakPointGeometry"], int.Parse(p["layerId"]), int.Parse(p["objectId"]), p["invalidateValves"], p["isExport"]);
            }
        }

        //多抢修点压力影响分析
        public System.ServiceModel.Channels.Message MutPntPressBreakAnly(string mapServerName, string breakLineInfo, string isExport)
        {
            // breakLineInfo must be a JSON array of objects with layerId and objectIds. Each entry
            // is flattened into "layerId:id,id|". For example,
            // [{"layerId":3,"objectIds":[5,7]},{"layerId":4,"objectIds":[9]}] becomes
            // "3:5,7|4:9|", keeping the trailing bar. Input that is not an array leaves configs
            // null, and the loop then throws.
            JArray configs = JsonConvert.DeserializeObject(breakLineInfo) as JArray;
            string s = "";
            foreach (JObject config in configs)
            {
                s += config["layerId"];
                s += ":" + string.Join(",", config["objectIds"] as JArray);
                s += "|";
            }

            // The client is built only after the input has been flattened, so malformed JSON fails
            // before the map service is looked up.
            MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            VeldaNiaOperClient gasOperClient = new VeldaNiaOperClient(mapServiceInfo, ClientInfo.GetClientIP());

            if (!string.IsNullOrEmpty(isExport) && isExport == "true")
            {
                // The export follows the same pattern as the single-point analysis, but writes
                // into its own MutPntPressBreakAnly subfolder.
                byte[] datas = gasOperClient.MutPntPressBreakAnly_ExportXls(mapServiceInfo, s);
                string fileName = Guid.NewGuid().ToString("N") + ".xls";
                if (!Directory.Exists(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\MutPntPressBreakAnly"))
                {
                    Directory.CreateDirectory(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\MutPntPressBreakAnly");
                }
                File.WriteAllBytes(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\MutPntPressBreakAnly\\" + fileName, datas);
                return WebOperationContext.Current.CreateTextResponse("{\"fileName\":\"MutPntPressBreakAnly/" + fileName + "\"}", "application/json; charset=utf-8");
            }
            else
            {
                // The flattened string is the only description of the break lines that the client
                // receives, for both the export and JSON paths.
                List<IncidentResult> ret = gasOperClient.MutPntPressBreakAnly(mapServiceInfo, s);
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(ret), "application/json; charset=utf-8");
            }
        }

        public Message MutPntPressBreakAnlyPost(string mapServerName, Stream requestStream)
        {
            // The form fields breakLineInfo and isExport are forwarded unchanged. Parsing errors
            // in breakLineInfo surface in MutPntPressBreakAnly.
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection p = HttpUtility.ParseQueryString(reader.ReadToEnd());
                return MutPntPressBreakAnly(mapServerName, p["breakLineInfo"], p["isExport"]);
            }
        }
        #endregion
        #region = 质检管理 =

        /// <summary>
        /// The layer id and object id are parsed as long and the level as int, so non-numeric
        /// strings throw before the check client is used. The map server name is passed both to the
        /// client constructor and to the call.
        /// </summary>
        public System.ServiceModel.Channels.Message TopoDegreeCheck(string mapServerName, string nLayerId, string nOID, string nLevel)
        {
            TopoDegreeCheckClient topoDegreeCheckClient = new TopoDegreeCheckClient(mapServerName);
            List<TopoDegreeCheckResult> result = topoDegreeCheckClient.TopoDegreeCheck(mapServerName, long.Parse(nLayerId), long.Parse(nOID), int.Parse(nLevel));

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        public Message TopoDegreeCheckPost(string mapServerName, Stream requestStream)
        {
            // The body is read with the system default code page and parsed as form fields, the
            // same way as in the other Post handlers.
            StreamReader reader = new StreamReader(requestStream, Encoding.Default);
            NameValueCollection p = HttpUtility.ParseQueryString(reader.ReadToEnd());
            return TopoDegreeCheck(mapServerName, p["nLayerId"], p["nOID"], p["nLevel"]);
        }
        #endregion

        #region = 巡检管理 =
        /// <summary>
        /// Builds a polygon feature set with one feature per patrol area and a final whole-network
        /// feature. Each feature holds the total pipe length, the pipe length patrolled within the
        /// date range and their ratio as a percentage.
        /// </summary>
        public Message TotalPatrolPipeLen(string mapServerName, string startDate, string endDate)
        {
            MapServiceInfo map = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            // Pipe layers of type civFeatureTypeJSLine are preferred. civFeatureTypeRQLine is used
            // only when none exist. With neither type, the request fails with an exception.
            List<LayerInfo> pipeLayerInfos = map.GetLayerInfosByCivFeatureType("civFeatureTypeJSLine");
            if (pipeLayerInfos == null || pipeLayerInfos.Count < 1)
            {
                pipeLayerInfos = map.GetLayerInfosByCivFeatureType("civFeatureTypeRQLine");
            }
            if (pipeLayerInfos == null || pipeLayerInfos.Count < 1)
            {
                throw new Exception("没有可支持的管网图层");
            }

            List<string> pipelayerNames = new List<string>();
            foreach (var pipeLayerInfo in pipeLayerInfos)
            {
                pipelayerNames.Add(pipeLayerInfo.id.ToString());
            }

            List<string> coveragedLines = new List<string>();
            foreach (var pipelayerName in pipelayerNames)
            {
                // Layer ids are turned back into integers to fetch each layer's details. The layer
                // name is what the monthly result table names are built from.
                LayerDetails details = ((DataSource)map).GetLayerDetails(int.Parse(pipelayerName));
                coveragedLines.Add(details.name);
            }

            // The result schema is declared up front with four fields whose names match the
            // attribute keys added below. The schema is returned even when no statistics are
            // found.
            FeatureSet newResult = new FeatureSet();
            newResult.layerId = 0;
            newResult.displayFieldName = "分区";
            newResult.features = new List<Feature>();
            newResult.geometryType = "civGeometryPolygon";
            newResult.layerName = "巡检分区";
            newResult.fieldAliases = new Dictionary<string, string>();
            newResult.fieldAliases.Add("分区", "分区");
            newResult.fields = new List<Field>();
            newResult.fields.Add(new Field
            {
                alias = "分区",
                name = "分区",
                visible = true,
                type = "civFieldTypeString"
            });

            newResult.fieldAliases.Add("总管长", "总管长");
            newResult.fields.Add(new Field
            {
                alias = "总管长",
                name = "总管长",
                visible = true,
                type = "civFieldTypeString"
            });
            newResult.fieldAliases.Add("本期已巡管长", "本期已巡管长");
            newResult.fields.Add(new Field
            {
                alias = "本期已巡管长",
                name = "本期已巡管长",
                visible = true,
                type = "civFieldTypeString"
            });
            newResult.fieldAliases.Add("巡线覆盖率", "巡线覆盖率");
            newResult.fields.Add(new Field
            {
                alias = "巡线覆盖率",
                name = "巡线覆盖率",
                visible = true,
                type = "civFieldTypeString"
            });

            List<PatrolArea> patrolAreas = new List<PatrolArea>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.PatrolConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    // Only patrol areas with ISEXIST = 1 and AREATYPE = 0 are loaded. Each area's
                    // polygon is stored as JSON text and parsed into a geometry.
                    cmd.CommandText = @"select [ID], [NAME], [AREAPOLYGON] from [CIV_PATROL_AREA] where [ISEXIST] = 1 and AREATYPE = 0";

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            PatrolArea patrolArea = new PatrolArea();
                            patrolArea.id = int.Parse(dr["ID"].ToString());
                            patrolArea.areaName = dr["NAME"].ToString();
                            patrolArea.area = Polygon.fromJSON(dr["AREAPOLYGON"].ToString());
                            patrolAreas.Add(patrolArea);
                        }
                    }
                }
            }

            // Both dates are split on '-' and the first three parts are read as year, month and
            // day, so they must be plain numbers such as "2024-3-5". A trailing time part would
            // make int.Parse throw.
            string[] ss = startDate.Split(new char[] { '-' });
            DateTime start = new DateTime(int.Parse(ss[0]), int.Parse(ss[1]), int.Parse(ss[2]));
            int startYear = start.Year;
            int startMonth = start.Month;
            int startDay = start.Day;

            string[] ee = endDate.Split(new char[] { '-' });
            DateTime end = new DateTime(int.Parse(ee[0]), int.Parse(ee[1]), int.Parse(ee[2]));
            int endYear = end.Year;
            int endMonth = end.Month;
            int endDay = end.Day;

            DataSet resultDS = null;
            using (GisDataHelp sH = new GisDataHelp())
            {
                string sql = "";
                string tableName1 = "";
                string tableName2 = "";

                foreach (var layerName in coveragedLines)
                {
                    // For each layer, the loop visits every month from the start month to the end
                    // month inclusive, across year boundaries. For example, 2023-11-20 to
                    // 2024-01-10 visits 2023-11, 2023-12 and 2024-01.
                    for (int year = startYear; year <= endYear; year++)
                    {
                        int month1 = 0;
                        int month2 = 0;
                        if (year == startYear)
                        {
                            month1 = startMonth;
                        }
                        else
                        {
                            month1 = 1;
                        }

                        if (year == endYear)
                        {
                            month2 = endMonth;
                        }
                        else
                        {
                            month2 = 12;
                        }

                        while (month1 <= month2)
                        {
                            int day1 = 0;
                            int day2 = 0;
                            // Only the first month starts at startDay and only the last month
                            // stops at endDay. Every other month spans days 1 to 31, whatever its
                            // real length. In the example above, November covers Day20 to Day31
                            // and January covers Day1 to Day10.
                            if (year == startYear && month1 == startMonth)
                            {
                                day1 = startDay;
                            }
                            else
                            {
                                day1 = 1;
                            }

                            if (year == endYear && month1 == endMonth)
                            {
                                day2 = endDay;
                            }
                            else
                            {
                                day2 = 31;
                            }

                            string s = "";
                            for (int day = day1; day <= day2; day++)
                            {
                                // This builds a column sum such as "Day20+Day21+…+Day31", which
                                // becomes dayCount: the number of patrols each pipe received
                                // within that month's part of the range.
                                s += "Day" + day.ToString() + "+";
                            }
                            s = s.TrimEnd(new char[] { '+' });

                            // The logical table name combines the year, the month and the layer
                            // name. GetTableName turns it into the real pipe-length table name,
                            // and an empty result means that month has no table.
                            tableName2 = year.ToString() + "年" + month1.ToString() + "月" + layerName + "巡线结果";
                            tableName1 = sH.GetTableName(tableName2, ClsType.管线, TableType.管长表);

                            if (string.IsNullOrEmpty(tableName1))
                            {
                                // The month counter has to be advanced before continue. Otherwise
                                // the while loop would never end for a month without a table.
                                month1++;
                                continue;
                            }

                            if (!string.IsNullOrEmpty(sql))
                            {
                                sql += " union all ";
                            }
                            // The monthly selects are joined with UNION ALL, so the same pipe GUID
                            // can appear once per month.
                            sql += "select GUID, 管长 ,分区名称, " + s + " as dayCount from " + tableName1;
                            month1++;
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(sql))
                {
                    // 按分区、管段统计
                    sql = "SELECT GUID, 管长, 分区名称, (CASE WHEN SUM(dayCount) > 0 THEN 1 ELSE 0 END) AS isDone FROM (" + sql + ") tb1 GROUP BY GUID, 管长, 分区名称";
                    resultDS = sH.Query(sql);
                }
            }

            // When no monthly table exists, resultDS stays null and the response carries the
            // schema with no features.
            if (resultDS != null && resultDS.Tables[0] != null)
            {
                double completeness = 0;
                double totalLen = 0;
                double donelen = 0;

                foreach (var patrolArea in patrolAreas)
                {
                    // 巡线覆盖率
                    completeness = 0;

                    // 总管长
                    totalLen = 0;
                    // DataTable.Compute sums the lengths for one area. With no matching rows the
                    // sum is DBNull, which gives an empty string and leaves the total at 0. The
                    // area name is inserted between single quotes in the filter expression.
                    string re = resultDS.Tables[0].Compute("SUM(管长)", "分区名称 = '" + patrolArea.areaName + "'").ToString();
                    if (!string.IsNullOrEmpty(re))
                    {
                        totalLen = double.Parse(re);
                    }

                    // 本期已巡管长
                    donelen = 0;
                    // The same area filter with isDone = 1 gives the patrolled length.
                    re = resultDS.Tables[0].Compute("SUM(管长)", "分区名称 = '" + patrolArea.areaName + "' AND isDone = 1").ToString();
                    if (!string.IsNullOrEmpty(re))
                    {
                        donelen = double.Parse(re);
                    }

                    // The zero check keeps an area with no pipes at 0% instead of dividing by
                    // zero. For example, 750 patrolled out of 1000 gives 75.
                    if (totalLen != 0)
                    {
                        completeness = Math.Round(donelen / totalLen * 100, 2);
                    }

                    Feature feature = new Feature();
                    feature.geometry = patrolArea.area;
                    feature.attributes = new Dictionary<string, object>();
                    feature.attributes.Add("分区", patrolArea.areaName);
                    // Lengths are divided by 1000 and rounded to two decimals, so 12340 becomes
                    // 12.34. The coverage rate is computed from the unscaled values.
                    feature.attributes.Add("总管长", Math.Round(totalLen / 1000, 2));
                    feature.attributes.Add("本期已巡管长", Math.Round(donelen / 1000, 2));
                    feature.attributes.Add("巡线覆盖率", completeness);
                    newResult.features.Add(feature);
                }

                // 全区统计
                completeness = 0;
                // The whole-network totals use no area filter, so they also include pipes whose
                // area name matches none of the loaded patrol areas. This feature has no geometry
                // and is always added last.
                string total = resultDS.Tables[0].Compute("SUM(管长)", "").ToString();
                string donellen = resultDS.Tables[0].Compute("SUM(管长)", "isDone = 1").ToString();
                totalLen = string.IsNullOrWhiteSpace(total) ? 0 : double.Parse(total);
                donelen = string.IsNullOrWhiteSpace(donellen) ? 0 : double.Parse(donellen);
                if (totalLen != 0)
                {
                    completeness = Math.Round(donelen / totalLen * 100, 2);
                }
                Feature feature2 = new Feature();
                feature2.geometry = null;
                feature2.attributes = new Dictionary<string, object>();
                feature2.attributes.Add("分区", "全区");
                feature2.attributes.Add("总管长", Math.Round(totalLen / 1000, 2));
                feature2.attributes.Add("本期已巡管长", Math.Round(donelen / 1000, 2));
                feature2.attributes.Add("巡线覆盖率", completeness);
                newResult.features.Add(feature2);
            }

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(newResult), "application/json; charset=utf-8");
        }

        public Message TotalPatrolPipeLenPost(string mapServerName, Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection p = HttpUtility.ParseQueryString(reader.ReadToEnd());
                return TotalPatrolPipeLen(mapServerName, p["startDate"], p["endDate"]);
            }
        }
        #endregion

        #region = 巡检统计 =
        /// <summary>
        /// Returns a series of coverage figures for one area over time. The bucket size depends on
        /// the span: daily when the end is at most 6 days after the start, weekly up to 30 days,
        /// and monthly beyond that.
        /// </summary>
        public Message TotalPatrolPipeLen2(string mapServerName, string startDate, string endDate, string areaName)
        {
            List<Dictionary<string, object>> retInfos = new List<Dictionary<string, object>>();
            DateTime startTime = DateTime.Parse(startDate);
            DateTime endTime = DateTime.Parse(endDate);

            // type=1 按照日统计； type=2 按照周统计；type=3 按照月统计
            int type = 0;
            // 根据时间范围获取查询时间段
            List<DateTime> statisticsDateTimes = new List<DateTime>();
            // Daily buckets: one entry per day from start to end inclusive. For example, the 1st
            // to the 5th gives five dates. The do-while adds the start date even if it falls after
            // the end date.
            if (endTime.AddDays(-6) <= startTime)
            {
                type = 1;
                do
                {
                    statisticsDateTimes.Add(startTime);
                    startTime = startTime.AddDays(1);
                } while (startTime <= endTime);
            }
            else if (endTime.AddDays(-30) <= startTime)
            {
                type = 2;
                int beginMonth = startTime.Month;
                int beginYear = startTime.Year;
                // DayOfWeek numbers Sunday as 0, so it is mapped to 7 and weeks start on Monday. A
                // Wednesday start moves back two days to that Monday.
                int duQi = (int)startTime.DayOfWeek;
                if (duQi == 0)
                {
                    duQi = 7;
                }
                startTime = startTime.AddDays(-duQi + 1);// 第一个统计日期
                // Weeks are added while the week's Monday falls in or before the start month; the
                // end date is not used. For example, a start of 2024-03-20 gives Mondays 03-18 and
                // 03-25 and stops at 04-01.
                while (startTime.Year < beginYear || (startTime.Year == beginYear && startTime.Month <= beginMonth))
                {
                    statisticsDateTimes.Add(startTime);
                    startTime = startTime.AddDays(7);
                }
            }
            else
            {
                type = 3;
                int beginYear = startTime.Year;
                // Monthly buckets always cover January to December of the start year, whatever the
                // end date.
                for (int i = 1; i <= 12; i++)
                {
                    string sDate = beginYear.ToString() + "-" + i.ToString() + "-" + "1";
                    statisticsDateTimes.Add(DateTime.Parse(sDate));
                }
            }

            // 用于统计的管线
            MapServiceInfo map = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            List<LayerInfo> pipeLayerInfos = map.GetLayerInfosByCivFeatureType("civFeatureTypeJSLine");
            if (pipeLayerInfos == null || pipeLayerInfos.Count < 1)
            {
                pipeLayerInfos = map.GetLayerInfosByCivFeatureType("civFeatureTypeRQLine");
            }
            if (pipeLayerInfos == null || pipeLayerInfos.Count < 1)
            {
                throw new Exception("没有可支持的管网图层");
            }
            List<string> pipelayerNames = new List<string>();
            foreach (var pipeLayerInfo in pipeLayerInfos)
            {
                pipelayerNames.Add(pipeLayerInfo.id.ToString());
            }
            List<string> coveragedLines = new List<string>();
            foreach (var pipelayerName in pipelayerNames)
            {
                LayerDetails details = ((DataSource)map).GetLayerDetails(int.Parse(pipelayerName));
                coveragedLines.Add(details.name);
            }

            for (int i = 0; i < statisticsDateTimes.Count; i++)
            {
                Dictionary<string, object> retInfo = new Dictionary<string, object>();
                string statisDate1 = "";
                string statisDate2 = "";
                // type=1 按照日统计； type=2 按照周统计；type=3 按照月统计
                DataTable statisticsData = null;
                DateTime tempDate = statisticsDateTimes[i];
                // Each bucket's end date starts equal to its start date, which is the correct
                // range for daily buckets. Weekly and monthly buckets widen it below.
                statisDate1 = tempDate.ToString("yyyy-MM-dd");
                statisDate2 = statisDate1;
                if (type == 1)
                {
                    retInfo.Add("dateDay", statisDate1);
                    statisticsData = GetStatisticsData(statisDate1, statisDate2, coveragedLines, areaName);
                }
                else if (type == 2)
                {
                    // Weeks are labelled by their position in the list, with the ordinal converted
                    // by NumberToChinese, rather than by date.
                    retInfo.Add("dateDay", "第" + NumberToChinese(i + 1) + "周");
                    tempDate = statisticsDateTimes[i];
                    // A weekly bucket ends six days after its Monday, so the range covers Monday
                    // to Sunday inclusive.
                    tempDate = tempDate.AddDays(6);
                    statisDate2 = tempDate.ToString("yyyy-MM-dd");
                    statisticsData = GetStatisticsData(statisDate1, statisDate2, coveragedLines, areaName);
                }
                if (type == 3)
                {
                    retInfo.Add("dateDay", statisDate1);
                    tempDate = statisticsDateTimes[i];
                    // Adding one month and then subtracting a day gives the month's last day. For
                    // example, 2024-02-01 gives 2024-02-29.
                    tempDate = tempDate.AddMonths(1);
                    tempDate = tempDate.AddDays(-1);
                    statisDate2 = tempDate.ToString("yyyy-MM-dd");
                    statisticsData = GetStatisticsData(statisDate1, statisDate2, coveragedLines, areaName);
                }

                // Only the first row's totallen and donelen columns are read. Buckets that return
                // no data are left out, so the series can have gaps.
                if (statisticsData != null && statisticsData.Rows.Count > 0)
                {
                    double finishedRate = 0;
                    string total = statisticsData.Rows[0]["totallen"].ToString();
                    string donellen = statisticsData.Rows[0]["donelen"].ToString();
                    double totalLen = string.IsNullOrWhiteSpace(total) ? 0 : double.Parse(total);
                    double donelen = string.IsNullOrWhiteSpace(donellen) ? 0 : double.Parse(donellen);

                    // As in TotalPatrolPipeLen, a zero total keeps the rate at 0. The lengths are
                    // then divided by 1000 and rounded to two decimals.
                    if (totalLen != 0)
                    {
                        finishedRate = Math.Round(donelen / totalLen * 100, 2);
                    }
                    retInfo.Add("totalPipeLen", Math.Round(totalLen / 1000, 2));
                    retInfo.Add("donePipeLen", Math.Round(donelen / 1000, 2));
                    retInfo.Add("coverRate", finishedRate);
                    retInfos.Add(retInfo);

                }
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(retInfos), "application/json; charset=utf-8");
        }

        public Message TotalPatrolPipeLen2Post(string mapServerName, Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection p = HttpUtility.ParseQueryString(reader.ReadToEnd());
                // areaName is forwarded as posted. No parsing happens here, so date format errors
                // surface in TotalPatrolPipeLen2's DateTime.Parse.
                return TotalPatrolPipeLen2(mapServerName, p["startDate"], p["endDate"], p["areaName"]);
            }
        }
        #endregion
    }
}
