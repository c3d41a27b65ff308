/*
 * Builds the JSON statistics behind a water-network dashboard: supply and water-balance overviews,
 * hydrant and valve counts and repair totals, pipe-network overviews, grouped or sectioned layer
 * statistics, hotline work-order counts and leak analysis. Data comes from the local database,
 * from linked servers reached through openquery with a server name read from data-dictionary
 * configuration, from per-area repair databases whose connection names end in "_repair", and from
 * the GIS server through the GISServerK9 clients. No state is shared between calls, and every
 * method re-reads its configuration each time. UpdateWaterSupplyBaseInfo creates and fills the
 * waterSupplySurvey table, and GetWaterSupplyBaseInfo only reads it. GetLayerID and Query are the
 * shared GIS path used by the hydrant and valve counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using CityServer.Lawer;
using CityServer.DataTypes;
using Newtonsoft.Json.Linq;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using CityServer.Lawer.GISServerK9;
using Newtonsoft.Json;
using CityServer.ExportExcel;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.IntegratedServer.supportClasses;

namespace CityServer.IntegratedServer
{
    /// <summary>
    /// Every member is static and stateless, so methods can be called in any order. The only
    /// dependency between them is that the waterSupplySurvey table must be filled before it is
    /// read.
    /// </summary>
    public static class RenmeVexBi
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Null passes through unchanged. Otherwise each single quote is doubled, so "a'b"
            // becomes "a''b" and can sit between single quotes in a SQL literal without ending it.
            // Values placed inside an openquery string are passed through twice, because that
            // string is itself a quoted literal.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Reads every stored area row of waterSupplySurvey, rescales its figures for display,
        /// fetches each area's water figure live, and appends one "集团" row that totals all areas.
        /// </summary>
        public static object GetWaterSupplyBaseInfo(string areaName)
        {
            // These defaults are what the caller gets if the query throws: success is then set
            // false and data stays an empty array.
            JObject jo = new JObject();
            jo["success"] = true;
            jo["data"] = new JArray();
            jo["errMsg"] = "";

            JObject col = new JObject();
            try
            {
                // The table is created by UpdateWaterSupplyBaseInfo. If that has never run, this
                // query fails and the catch below reports the failure instead of returning empty
                // data.
                string sql = "select * from waterSupplySurvey";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                JArray newData = new JArray();
                JObject jg = new JObject();
                jg["name"] = "集团";
                // The totals are kept in raw units and converted only once at the end, so rounding
                // errors from the per-row values do not pile up in the 集团 row.
                int userCount = 0;
                float pipLength = 0;
                float areaSpcae = 0;
                float waterTotal = 0;
                foreach (DataRow row in dt.Rows)
                {
                    JObject tempObj = new JObject();
                    tempObj["name"] = DBTool.ToString(row["areaName"]);
                    // The user count is shown in units of ten thousand with one decimal, e.g.
                    // 123456 becomes 12.3.
                    tempObj["userCount"] = Math.Round(DBTool.ToInt(row["userCount"]) / 10000.0, 1);
                    userCount += DBTool.ToInt(row["userCount"]);
                    // The pipe length is divided by 1000 and rounded to one decimal, e.g. 45678
                    // becomes 45.7.
                    tempObj["pipLength"] = Math.Round(DBTool.ToFloat(row["pipLength"]) / 1000.0F, 1);
                    pipLength += DBTool.ToFloat(row["pipLength"]);
                    // The area value is passed through unscaled, both per row and in the total.
                    tempObj["areaSpace"] = DBTool.ToFloat(row["areaSpace"]);
                    areaSpcae += DBTool.ToFloat(row["areaSpace"]);

                    // Each row costs one extra linked-server query keyed by the area name. When no
                    // data-center server is configured the water figure is 0.
                    float water = GetWaterSupply(tempObj["name"].ToString());
                    // The water figure uses the same ten-thousand scale as the user count, e.g.
                    // 85000 becomes 8.5.
                    tempObj["water"] = Math.Round(water / 10000.0F, 1);
                    waterTotal += water;
                    newData.Add(tempObj);
                }
                // Totals are rounded from the raw sums. For two rows of 60000 and 63456 users the
                // total is 12.3, whereas adding the rounded 6.0 and 6.3 would also give 12.3 here
                // but can drift by 0.1 in other cases.
                jg["userCount"] = Math.Round(userCount / 10000.0, 1);
                jg["pipLength"] = Math.Round(pipLength / 1000.0, 1);
                jg["areaSpace"] = areaSpcae;
                jg["water"] = Math.Round(waterTotal / 10000.0, 1);
                // The summary row is always the last element. It is added even when the table has
                // no rows, in which case every value in it is 0.
                newData.Add(jg);

                jo["data"] = newData;
            }
            catch (Exception ce)
            {
                jo["success"] = false;
                jo["errMsg"] = "异常，" + ce.Message;
            }
            return jo;
        }

        /// <summary>
        /// 计算供水基本概况
        /// </summary>
        public static object UpdateWaterSupplyBaseInfo()
        {
            JObject jo = new JObject();
            jo["errMsg"] = "";

            try
            {
                // The table is created on first use so that the merge statement below always has a
                // target.
                if (!DataBaseHelper.ExistTable("waterSupplySurvey"))
                {
                    string createSql = @"CREATE TABLE [waterSupplySurvey](
	                                            [areaName] [varchar](50) NULL,
	                                            [pipLength] [float] NULL,
	                                            [userCount] [int] NULL,
	                                            [areaSpace] [float] NULL)";
                    DataBaseHelper.ExecuteNonQuery(createSql);
                }

                // One dictionary group holds both the settings and the areas. Entries whose name
                // contains "_" or "IP" are settings; every other entry is an area whose value has
                // the form "mapName:layer1,layer2".
                List<DataDict> dicts = WorkFlowSupport.getDataDict("大屏供水概况区域配置信息");

                JArray ja = new JArray();
             
                // An empty server name switches off the user-count and area lookups, and those
                // values then stay 0 for every area.
                string dataCenterIp = dicts.Find(item => item.NODENAME == "大数据中心IP") != null ? dicts.Find(item => item.NODENAME == "大数据中心IP").NODEVALUE : "";
           
                for (int i = 0; i < dicts.Count; i++)
                {
                    string name = dicts[i].NODENAME;
                    // This skips the data-center IP entry and the "<area>_对应区域名" mapping entries,
                    // so only plain area entries are processed.
                    if (name.Contains("_") || name.Contains("IP"))
                        continue;

                    string nodeValue = dicts[i].NODEVALUE;
                    // The value is split on ':'. A value without ':' throws at index 1, and the
                    // outer catch then stops the loop. Areas already merged stay updated; later
                    // areas keep their old rows.
                    string mapName = nodeValue.Split(':')[0];
                    string layerNames = nodeValue.Split(':')[1];
                    // This is a GIS call per area that sums 管长 over the listed layers. An unknown
                    // layer name throws out of GetPipLength and also ends the loop.
                    float pipLength = GetPipLength(mapName, layerNames);
                    
                    int userCount = 0;
                    float areaCount = 0;
                    if (!string.IsNullOrWhiteSpace(dataCenterIp))
                    {
                        // The "<area>_对应区域名" entry gives the division name used by the remote
                        // view. Without it, user count and area stay 0 for this area.
                        string areaCString = dicts.Find(item => item.NODENAME == name + "_对应区域名") == null ? "" : dicts.Find(item => item.NODENAME == name + "_对应区域名").NODEVALUE;
                        if (!string.IsNullOrWhiteSpace(areaCString))
                        {
                            // Quotes around the division name are doubled because the inner query
                            // is a string literal inside openquery. Only the first returned row is
                            // used, and a name with no match throws at Rows[0].
                            string sql1 = @"select * from openquery([" + dataCenterIp + @"], 'select * from v_leak_basic_division where level in (2,3) and NAME = ''" + areaCString + @"''')";
                            DataTable dtArea = DataBaseHelper.ExecuteDataTable(sql1);
                            userCount = DBTool.ToInt(dtArea.Rows[0]["USER_COUNT"]);
                            areaCount = DBTool.ToFloat(dtArea.Rows[0]["AREA"]);
                        }
                    }

                   
                    // The merge works as an upsert keyed on areaName: a matching row is updated,
                    // otherwise a row is inserted. Repeated runs therefore never duplicate areas.
                    // The numbers are written as quoted strings and converted to the column types
                    // by the database.
                    string sql = string.Format(@"merge into waterSupplySurvey A using (select '{0}' as areaName,'{1}' as pipLength,'{2}' as userCount,'{3}' as areaSpace) B 
                                          on A.areaName = B.areaName when matched then update set A.pipLength=B.pipLength,A.userCount=B.userCount,A.areaSpace=B.areaSpace
                                          when not matched then insert(areaName, pipLength,userCount,areaSpace) values(B.areaName,B.pipLength,B.userCount,B.areaSpace);", name, pipLength, userCount, areaCount);
                    DataBaseHelper.ExecuteNonQuery(sql);
                }
            }
            catch (Exception ce)
            {
                jo["errMsg"] = "异常:" + ce.Message;
            }
            return jo;
        }

        /// <summary>
        /// Sums 管长 over every comma-separated layer name of the map service. For each layer it asks
        /// the GIS statistic service for a grouped sum and adds all group sums into one total.
        /// </summary>
        public static float GetPipLength(string mapName, string layerNames)
        {
            // The total is accumulated as a double and narrowed to float only on return.
            double count = 0;
            MapServiceInfo info = GISServerK9ClientUtils.GetMapServiceInfoByName(mapName);
            for (int i1 = 0; i1 < layerNames.Split(',').Length; i1++)
            {
                string layerName = layerNames.Split(',')[i1];
                // A layer name not present in the map service makes Find return null. The .id
                // access then throws, and because this is outside the try the exception reaches
                // the caller.
                int layerId = info.layers.Find(item => item.name == layerName).id;
                LayerDetails layerInfo = info.GetLayerDetails(layerId);
                List<Field> displayFields = GISServerK9ClientUtils.GetFieldsByFilter("", layerInfo.fields);

                string caliber = "";
                // The group-by field is chosen in this order of preference: 管径, 口径, 材质, then the
                // first visible field. If no field is visible, Find returns null and reading .name
                // throws.
                if (displayFields.Find(item => item.name == "管径") != null)
                {
                    caliber = "管径";
                }
                else if (displayFields.Find(item => item.name == "口径") != null)
                {
                    caliber = "口径";
                }
                else if (displayFields.Find(item => item.name == "材质") != null)
                {
                    caliber = "材质";
                }
                else
                {
                    caliber = displayFields.Find(item => item.visible).name;
                }
                // The statistic client is pointed at the server and port recorded for this map
                // service.
                StatOperClient qryOper = new StatOperClient(info.GetGISServerIP(), info.GetGISServerPort(), DBTool.GetClientIP());
          
                try
                {
                    // The statistic JSON asks for the sum of 管长 under the output name 管长, grouped
                    // by the field chosen above.
                    FeatureSet featureSet = qryOper.TotalStat(mapName, layerId, null, "",
                       "", "[{\"statisticType\":\"sum\",\"onStatisticField\":\"管长\",\"outStatisticFieldName\":\"管长\"}]",
                        caliber, null);
                    //合计
                    if (featureSet != null)
                    {
                        // The statistic column is taken to be the last field of the result. With
                        // fields [管径, 管长], each feature is one 管径 group and its 管长 value is added
                        // to the total.
                        string fieled = featureSet.fields[featureSet.fields.Count - 1].name;
                        for (int j = 0; j < featureSet.features.Count; j++)
                        {
                            count += DBTool.ToDouble(featureSet.features[j].attributes[fieled]);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return (float)count;
        }

        /// <summary>
        /// Returns the "昨日流量" sensor value of the station named after the area. It returns 0 when
        /// no data-center linked server is configured.
        /// </summary>
        public static float GetWaterSupply(string areaName)
        {
            float waterSupply = 0;
            List<DataDict> dicts = WorkFlowSupport.getDataDict("大屏供水概况区域配置信息");
            string dataCenterIp = dicts.Find(item => item.NODENAME == "大数据中心IP") == null ? "" : dicts.Find(item => item.NODENAME == "大数据中心IP").NODEVALUE;
            
            if (!string.IsNullOrWhiteSpace(dataCenterIp))
            {
                // The station is matched by the area name plus the suffix "供水量", so area "A" reads
                // station "A供水量". The extra like condition requires the same suffix.
                string sql = @"select v from openquery([" + dataCenterIp + @"], 'select * from v_leakcon_scada_realtime where zdname like ''%供水量%'' and sensorname = ''昨日流量'' and zdname = ''" + areaName + @"供水量''')";
                waterSupply = DBTool.ToFloat(DataBaseHelper.ExecuteScalar(sql));
            }
            return waterSupply;
        }

        /// <summary>
        /// Builds a water-balance tree for one area. Each child division gets gsl (summed
        /// SUPPLY_EDIT) and ssl (summed SELL_EDIT) over the selected month or year, plus the lsl
        /// and cxc percentages. The parent node carries the sums of its children.
        /// </summary>
        public static object GetWaterSupplySurvey(string areaName, string year, string month)
        {
            JObject jo = new JObject();
            jo["success"] = true;
            jo["data"] = new JObject();
            jo["errMsg"] = "";
            // When neither year nor month is given, the current year is used, which selects the
            // year mode below.
            if (string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(month))
            {
                year = DateTime.Now.Year + "";
            }
            try
            {
                JArray ja = new JArray();
                List<DataDict> config = WorkFlowSupport.getDataDict("大屏供水概况区域配置信息");
                List<DataDict> dicts = WorkFlowSupport.getDataDict("大屏供水概况数据配置");
   
                string dataCenterIp = config.Find(item => item.NODENAME == "大数据中心IP") == null ? "" : config.Find(item => item.NODENAME == "大数据中心IP").NODEVALUE;
                string fStart = ""; string fEnd = "";
                if (!string.IsNullOrWhiteSpace(year))
                {
                    // The year window uses exclusive bounds on 'yyyy-MM' strings. For year Y the
                    // filter is MONTH_STRING > (Y-1)-12 and < (Y+1)-01, which keeps exactly the
                    // twelve months of Y.
                    fStart = (DBTool.ToInt(year) - 1) + "-12";
                    fEnd = (DBTool.ToInt(year) + 1) + "-01";
                }
                // With no data-center server configured, the else branch builds the tree from
                // fixed values stored in the "大屏供水概况数据配置" dictionary.
                if (!string.IsNullOrWhiteSpace(dataCenterIp))
                {
                    //当前区域数据信息
                    string areaCString = config.Find(item => item.NODENAME == areaName + "_对应区域名") == null ? "" : config.Find(item => item.NODENAME == areaName + "_对应区域名").NODEVALUE;
                    JObject data = new JObject();
                    data["name"] = areaName;
                    float gsl1 = 0;
                    float ssl1 = 0;
                    if (!string.IsNullOrWhiteSpace(areaCString))
                    {
                        
                        // Resolves the division ID from its name. The ID then serves as the parent
                        // filter for the child divisions.
                        string sqlAreaVersion = @"select ID from openquery([" + dataCenterIp + @"], 'select * from v_leak_basic_division where NAME = ''" + areaCString + @"''')";

                        string areaVersion = DBTool.ToString(DataBaseHelper.ExecuteScalar(sqlAreaVersion));
                       
                        // Normally the children are LEVEL 4 rows under DV3. For "集团" they are the
                        // LEVEL 3 rows under DV2 instead.
                        string sql1 = @"select * from openquery([" + dataCenterIp + @"], 'select * from v_leak_basic_division where DV3 = " + areaVersion + @" and LEVEL = 4')";
                        if (areaName == "集团")
                            sql1 = @"select * from openquery([" + dataCenterIp + @"], 'select * from v_leak_basic_division where DV2 = " + areaVersion + @" and LEVEL = 3')";
                        DataTable dt = DataBaseHelper.ExecuteDataTable(sql1);
                        
                        foreach (DataRow dr in dt.Rows)
                        {
                            JObject newData = new JObject();
                            string divition = DBTool.ToString(dr["ID"]);
                            string nameStr = DBTool.ToString(dr["NAME"]);
                            int level = DBTool.ToInt(dr["LEVEL"]);
                            // A level-3 child is kept only if some config entry has its name as
                            // value. It is then shown under the part of that entry's name before
                            // "_", so "X_对应区域名" shows as "X". Unmapped children are skipped and
                            // add nothing to the totals.
                            if (level < 4)
                            {
                                string n = config.Find(it => it.NODEVALUE == nameStr) == null ? "" : config.Find(it => it.NODEVALUE == nameStr).NODENAME;
                                if (string.IsNullOrWhiteSpace(n))
                                    continue;
                                newData["name"] = n.Split('_')[0];
                            }
                            else
                            {
                                newData["name"] = nameStr;
                            }
                            // In month mode, MONTH_STRING must match exactly. The month is escaped
                            // twice because it sits inside the openquery literal.
                            string sql2 = @"select * from openquery([" + dataCenterIp + @"], 'select * from v_leakreport_month where MONTH_STRING = ''" + SqlText(SqlText(month)) + @"'' 
                                            and DIVISION_ID = " + divition + @"')";
                            // Year mode replaces the month query whenever year is set, so a month
                            // passed together with a year is ignored.
                            if (!string.IsNullOrWhiteSpace(year))
                            {
                                sql2 = @"select * from openquery([" + dataCenterIp + @"], 'select * from v_leakreport_month where MONTH_STRING > ''" + fStart + @"''
                                            and MONTH_STRING < ''" + fEnd + @"'' and DIVISION_ID = " + divition + @"')";
                            }
                            DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql2);

                            float gsl = 0;
                            float ssl = 0;
                            foreach (DataRow dr1 in dt1.Rows)
                            {
                                gsl += DBTool.ToFloat(dr1["SUPPLY_EDIT"]);
                                ssl += DBTool.ToFloat(dr1["SELL_EDIT"]);
                            }
                            newData["gsl"] = gsl;
                            newData["ssl"] = ssl;
                            // The percentage is the share of gsl not matched by ssl, rounded to
                            // two decimals: gsl 200 and ssl 150 give 25. lsl and cxc always hold
                            // the same value, and a zero gsl yields 0 instead of a division by
                            // zero.
                            if (gsl > 0)
                            {
                                newData["lsl"] = Math.Round(((gsl - ssl) * 100 / gsl), 2);
                                newData["cxc"] = Math.Round(((gsl - ssl) * 100 / gsl), 2);
                            }
                            else
                            {
                                newData["lsl"] = 0;
                                newData["cxc"] = 0;
                            }
                            // The parent totals are sums of the children that were kept.
                            gsl1 += gsl;
                            ssl1 += ssl;
                            ja.Add(newData);
                        }
                    }

                    data["gsl"] = gsl1;
                    data["ssl"] = ssl1;
                    // The parent ratio is recomputed from the summed totals, not averaged.
                    // Children (100, 80) and (300, 270) give 400 and 350, so the ratio is 12.5
                    // rather than the mean of 20 and 10.
                    data["lsl"] = gsl1 > 0 ? Math.Round(((gsl1 - ssl1) * 100 / gsl1), 2) : 0;
                    data["cxc"] = gsl1 > 0 ? Math.Round(((gsl1 - ssl1) * 100 / gsl1), 2) : 0;
               
                    data["children"] = ja;
                    jo["data"] = data;
                }
                else//演示用
                {
                    // Each demo value is a "gsl,ssl,lsl,cxc" string. A missing "集团-供水概况" entry
                    // makes Find return null and throws, which the catch reports.
                    if (dicts != null && dicts.Count > 0)
                    {
                        JObject newData = new JObject();
                        string jitu = dicts.Find(item => item.NODENAME == "集团-供水概况").NODEVALUE;
                        // One child is created for every config entry, including the IP and
                        // mapping entries, and each needs a "<NODENAME>-供水概况" entry. These
                        // children carry no name, and their lsl and cxc stay strings.
                        for (int i = 0; i < config.Count; i++)
                        {
                            JObject obj2 = new JObject();
                            string nn = dicts.Find(it => it.NODENAME == config[i].NODENAME + "-供水概况").NODEVALUE;
                            obj2["gsl"] = DBTool.ToDouble(nn.Split(',')[0]);
                            obj2["ssl"] = DBTool.ToDouble(nn.Split(',')[1]);
                            obj2["lsl"] = nn.Split(',')[2];
                            obj2["cxc"] = nn.Split(',')[3];

                            ja.Add(obj2);
                        }
                        newData["name"] = "集团";
                        newData["children"] = ja;
                        newData["gsl"] = DBTool.ToDouble(jitu.Split(',')[0]);
                        newData["ssl"] = DBTool.ToDouble(jitu.Split(',')[1]);
                        newData["lsl"] = jitu.Split(',')[2];
                        newData["cxc"] = jitu.Split(',')[3];

                        jo["data"] = newData;
                    }
                }
            }
            catch (Exception ce)
            {
                jo["errMsg"] = "异常：" + ce.Message;
                jo["success"] = false;
            }
            return jo;
        }

        /// <summary>
        /// 获取所有图层ID
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerNames"></param>
        /// <returns></returns>
        public static List<int> GetLayerID(string mapServerName, string layerNames, string areaName, out string errMsg)
        {
            List<int> allLayerIDs = new List<int>();
            errMsg = "";
            try
            {
                List<string> layerNamesArr = layerNames.Split(',').ToList();
                // An empty area keeps every configured name.
                if (!string.IsNullOrWhiteSpace(areaName))
                {
                    List<string> arrBoo = new List<string>();
                    // "市区" keeps names without "_", and any other area keeps names that contain
                    // the area text. For "阀门,阀门_A", "市区" keeps [阀门] and "A" keeps [阀门_A].
                    if (areaName == "市区")
                    {
                        foreach (string filter in layerNamesArr)
                        {
                            if (filter.IndexOf("_") == -1)
                            {
                                arrBoo.Add(filter);
                            }
                        }
                    }
                    else
                    {
                        foreach (string filter in layerNamesArr)
                        {
                            if (filter.IndexOf(areaName) > -1)
                            {
                                arrBoo.Add(filter);
                            }
                        }
                    }
                    layerNamesArr = arrBoo;
                }
                MapServiceInfo mapServ = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                // IDs come out in the map service's layer order, not in configuration order. A
                // name with no matching layer simply adds nothing.
                for (int i = 0; i < mapServ.layers.Count; i++)
                {
                    //如果在指定图层内，放入图层编号集合
                    if (layerNamesArr.IndexOf(mapServ.layers[i].name) > -1)
                    {
                        allLayerIDs.Add(mapServ.layers[i].id);
                    }
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return allLayerIDs;
            }
            return allLayerIDs;
        }

        /// <summary>
        /// 查询设备
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layerId">图层ID</param>
        /// <param name="f">返回格式（非必填）</param>
        /// <param name="text">文本信息（为空时取geometry、geometryType、spatialRel，或者取where、objectIds，两者做or关系）</param>
        /// <param name="geometry">查询图形（非必填）</param>
        /// <param name="geometryType">图形类型（非必填）</param>
        /// <param name="inSR">Geometry的空间参考编号（非必填）</param>
        /// <param name="spatialRel">空间关系（非必填）</param>
        /// <param name="relationParam">空间关系描述参数（非必填）</param>
        /// <param name="where">属性查询条件（为空时取geometry、geometryType、spatialRel，或者取where、objectIds，两者做or关系）</param>
        /// <param name="objectIds">要素对象ID列表（为空时取geometry、geometryType、spatialRel，或者取where、objectIds，两者做or关系）</param>
        /// <param name="time">查询时间（非必填）</param>
        /// <param name="outFields">需返回的字段列表（为空取全部字段，以JSON数组形式的字符串表示，每个字段用[ ]标记，字段间以半角逗号隔开）</param>
        /// <param name="returnGeometry">是否返回图形数据（非必填）</param>
        /// <param name="maxAllowableOffset">显示最大偏移值（非必填）</param>
        /// <param name="geometryPrecision">小数精度（非必填）</param>
        /// <param name="outSR">输出图形的空间参考编号（非必填）</param>
        /// <param name="returnIdsOnly">是否只返回Id（非必填）</param>
        /// <param name="returnCountOnly">是否只返回Count（非必填）</param>
        /// <param name="orderByFields">排序字段（非必填）</param>
        /// <param name="outStatistics">统计字段（非必填，示例：[{"statisticType":"count","onStatisticField":"管径","outStatisticFieldName":"管径统计"}]）</param>
        /// <param name="groupByFieldsForStatistics">统计分组字段（非必填，示例：材质）</param>
        /// <param name="subsectionFieldsForStatistics">统计分段字段（非必填，示例：管径:[('',200),[200,300],[300,'']]）</param>
        /// <param name="returnZ">返回的要素对象是否包含有Z值（非必填）</param>
        /// <param name="returnM">返回的要素对象是否包含有M值（非必填）</param>
        /// <param name="gdbVersion">gdb查询版本（非必填）</param>
        /// <param name="returnDistinctValues">返回的要素对象是否移除重复的属性值（非必填）</param>
        /// <param name="encryption">服务端字符串（q/0/q=）解密配置(为1时开启解密)</param>
        /// <param name="sortType">Query分页查询排序方式[FID:desc,asc]，为空时走原来方式，排序效率低</param>
        /// <returns>要素集</returns>
        public static Results<Feature> Query(string mapServerName, string layerId, string f, string text, string geometry, string geometryType, string inSR, string spatialRel,
            string relationParam, string where, string objectIds, string time, string outFields, string returnGeometry, string maxAllowableOffset, string geometryPrecision,
            string outSR, string returnIdsOnly, string returnCountOnly, string orderByFields, string outStatistics, string groupByFieldsForStatistics, string subsectionFieldsForStatistics,
            string returnZ, string returnM, string gdbVersion, string returnDistinctValues, string encryption, string getAll, string sortType)
        {
            Results<Feature> result = new Results<Feature>();
            //获取地图服务
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            //结果判断
            if (msi == null)//如果地图服务名不存在
            {
                // A missing map service is reported through the result object rather than by
                // throwing, so callers must check say.errMsg.
                result.say.errMsg = "地图服务名" + mapServerName + "不存在";
                result.say.statusCode = "0001";
                return result;
            }
            else
            {
                //初始化查询类
                QueryOperClient qryOper = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), MapServer.supportClasses.ClientInfo.GetClientIP());
                StatOperClient qryOper2 = new StatOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), MapServer.supportClasses.ClientInfo.GetClientIP());

                //处理参数
                //查询图形
                Geometry g = GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType);
                string newwhere = "";
                // int.Parse throws on a non-numeric layerId, and that exception is not caught
                // here.
                LayerDetails layerDetail = msi.GetLayerDetails(int.Parse(layerId));
                // text takes priority over where. It matches the layer's display field exactly, or
                // OID when the layer has no display field. where is used only when text is empty,
                // and an empty result means no attribute filter.
                if (!string.IsNullOrEmpty(text))
                {
                    if (!string.IsNullOrEmpty(layerDetail.displayField))
                    {
                        newwhere = layerDetail.displayField + " = '" + text + "'";
                    }
                    else
                    {
                        newwhere = "OID = " + text;
                    }
                }
                else if (!string.IsNullOrEmpty(where))
                {
                    newwhere = where;
                }

                FeatureSet fs = null;
                try
                {
                    //调用查询方法
                    fs = qryOper2.TotalStat(mapServerName, int.Parse(layerId), g, geometryType,
                        newwhere, outStatistics, groupByFieldsForStatistics, subsectionFieldsForStatistics);
                    //根据layerID判断图层类型
                    fs.layerId = Convert.ToInt32(layerId);
                    fs.layerName = layerDetail.name;

                    //移除下拉菜单，计数为0的图层
                    Field countField = fs.fields.Find(fie => fie.name.Contains("_计数") || fie.name.Contains("_求和"));
                    if (countField != null)
                    {
                        // The loop runs backwards so that RemoveAt does not shift entries still to
                        // be visited. A group whose statistic is "0" is removed.
                        for (int i = fs.features.Count - 1; i >= 0; i--)
                        {
                            Feature f1 = fs.features[i];
                            if (f1.attributes[countField.name].ToString() == "0")
                            {
                                fs.features.RemoveAt(i);
                            }
                        }
                    }
                }
                catch (GISServerException GISServerException)
                {
                    // Only GISServerException is turned into a result here. Any other exception
                    // propagates to the caller.
                    result.say.errMsg = GISServerException.ToJSONFault();
                    result.say.statusCode = "0001";
                    return result;
                }

                if (fs != null)
                {
                    // Each result field takes its type from the layer field of the same name.
                    // Generated statistic fields have no such match and keep the type the server
                    // sent.
                    foreach (Field field in fs.fields)
                    {
                        Field templayerField = layerDetail.fields.Find(_f => _f.name == field.name);
                        if (templayerField != null)//如果已经找到图层定义的字段，将类型信息复制出来
                        {
                            field.type = templayerField.type;
                        }
                    }
                    // Only the feature list is returned; the field list with the copied types
                    // stays in fs.
                    result.getMe = fs.features;
                    return result;
                }
                else
                {
                    result.say.errMsg = "无符合条件的设备";
                    result.say.statusCode = "0001";
                    return result;
                }
            }
        }

        /// <summary>
        /// Counts hydrants per 设备状态 group across the configured hydrant layers of the area. Groups
        /// whose state is "故障" count as faults, and the intact rate is the non-faulty share of all
        /// counted hydrants, in percent with two decimals.
        /// </summary>
        public static object GetHydrantTotalData(string areaName)
        {
            JObject jo = new JObject();
            jo["success"] = true;
            jo["message"] = "";
            jo["data"] = new JObject();

            JObject jd = new JObject();
            // The keys start at 0, so an area with no layers still returns all three figures.
            jd["在线消防栓数量"] = 0;
            jd["消防栓故障数量"] = 0;
            jd["消防栓完好率"] = 0;

            string errMsg = "";
            try
            {
                List<DataDict> dicts = WorkFlowSupport.getDataDict("统计配置");
                string mapServerName = dicts.Find(item => item.NODENAME == "运行管网名称").NODEVALUE;
                string layerNames = dicts.Find(item => item.NODENAME == "消防栓统计图层").NODEVALUE;

                List<int> allLayerIDs = GetLayerID(mapServerName, layerNames, areaName, out errMsg);
                // An error from GetLayerID marks the response as failed, but counting continues
                // with whatever IDs came back.
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    jo["success"] = false;
                    jo["message"] = errMsg;
                }

                // The server returns this count as the column "编号_计数", which is read below.
                string statSql = @"[{ ""onStatisticField"":""编号"",""outStatisticFieldName"":""编号"",""statisticType"":""count""}]";
                
                foreach (int layerId in allLayerIDs)
                {
                    // The arguments are positional: where is empty, returnGeometry is "true",
                    // outStatistics is statSql, and the grouping field is 设备状态.
                    Results<Feature> result = Query(mapServerName, layerId.ToString(), "", "", "", "", "", "", "", "",
                       "", "", "", "true", "", "", "", "",
                       "", "", statSql, "设备状态", "", "", "", "", "", "", "", "");
                    // A failed layer is reported but does not stop the loop, and the last
                    // failure's message wins.
                    if (!string.IsNullOrWhiteSpace(result.say.errMsg))
                    {
                        jo["success"] = false;
                        jo["message"] = result.say.errMsg;
                    }

                    foreach(Feature f1 in result.getMe)
                    {
                        if (DBTool.ToString(f1.attributes["设备状态"]) == "故障")
                        {
                            // A faulty group is added to the fault count here and to the online
                            // count below, so the online total includes faulty hydrants.
                            jd["消防栓故障数量"] = DBTool.ToInt(jd["消防栓故障数量"]) + DBTool.ToInt(f1.attributes["编号_计数"]);
                        }
                        jd["在线消防栓数量"] = DBTool.ToInt(jd["在线消防栓数量"]) + DBTool.ToInt(f1.attributes["编号_计数"]);
                    }
                }
                double totalCount = DBTool.ToDouble(jd["在线消防栓数量"]);
                double errCount = DBTool.ToDouble(jd["消防栓故障数量"]);
                // The result is rounded to two decimals through ×10000 then ÷100. A total of 200
                // with 7 faults gives 193/200×10000 = 9650, which becomes 96.5.
                jd["消防栓完好率"] = totalCount == 0 ? 0 : Math.Round((totalCount - errCount) / totalCount * 10000) / 100;
            }
            catch (Exception ce)
            {
                // After an exception, data stays the empty object set at the start, not the
                // partial counts.
                jo["success"] = false;
                jo["message"] = ce.Message;
                return jo;
            }
            jo["data"] = jd;
            return jo;
        }

        /// <summary>
        /// Counts finished, non-deleted hydrant work orders per month of one year, or per year,
        /// across the configured repair databases.
        /// </summary>
        public static object GetHydrantRepairData(string areaName, string year, string type)
        {
            JObject jo = new JObject();
            jo["success"] = true;
            jo["message"] = "";
            jo["data"] = new JObject();

            JObject jd = new JObject();
            // Month mode pre-fills the keys "1月" to "12月" with 0, so months without work orders
            // still appear.
            if (type == "month")
            {
                for (int i = 1; i < 13; i++)
                {
                    jd[i + "月"] = 0;
                }
            }

            List<DataDict> dicts = WorkFlowSupport.getDataDict("统计配置");
            // This is a comma-separated list of connection names, one per area, of the form
            // "<area>_repair".
            string repairConns = dicts.Find(item => item.NODENAME == "维修系统数据库").NODEVALUE;

            // A missing year in month mode is flagged, but the query still runs over all years.
            // Counts of the same month in different years are then combined.
            if (string.IsNullOrWhiteSpace(year) && type == "month")
            {
                jo["success"] = false;
                jo["message"] = "按月统计时需传所属年份";
            }
            // type is inserted into the SQL as a column name, so only "month" and "year" are
            // allowed to reach it.
            if (type != "month" && type != "year")
            {
                jo["success"] = false;
                jo["message"] = "统计类型不正确";
                return jo;
            }
            string sqlap = "";
            string errMsg = "";
            if (!string.IsNullOrWhiteSpace(year) && type == "month")
            {
                // The date range covers the whole calendar year, from 01-01 00:00:00 to 12-31
                // 23:59:59.
                sqlap += " and 维护日期 between '" + SqlText(year) + "-01-01 00:00:00' and '" + SqlText(year) + "-12-31 23:59:59'";
            }

            string[] conns = repairConns.Split(',');
            // An area with no listed repair database returns at once, with data still the empty
            // object rather than the zero months.
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                string temp = areaName + "_repair";
                if (conns.ToList().IndexOf(temp) == -1)
                    return jo;

                conns = new string[] { temp };
            }
                

            foreach (string conn in conns)
            {
                // The inner query derives month and year columns from 维护日期, and the outer query
                // groups by the chosen one. Only 设施类别 '消防栓' rows whose workflow has ended (是否结束=1)
                // and that are not deleted are counted.
                string sql = "select " + type + ",count(*) as total from(select t.工单编号,month(t.维护日期) as month,year(t.维护日期) as year from 附属设施工单表 t join 工单流程状态表 t1 on t.工单编号=t1.工单编号 " +
                " where 设施类别='消防栓' and t1.是否结束=1  and 维护日期 is not null and (是否删除<>1 or 是否删除 is null)" + sqlap + ")t group by " + type + " order by " + type;

                // A per-database error marks the response as failed, and the loop moves on.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString(conn), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    jo["success"] = false;
                    jo["message"] = errMsg;
                }

                foreach (DataRow dr in dt.Rows)
                {
                    string str = type == "month" ? "月" : "年";
                    // The key is the group value plus "月" or "年", so month 3 becomes "3月" and
                    // matches the pre-filled key.
                    jd[DBTool.ToString(dr[type]) + str] = DBTool.ToInt(dr["total"]);
                }
            }
            jo["data"] = jd;
            return jo;
        }

        /// <summary>
        /// Merges the construction areas of all custody projects in the time range into one polygon
        /// with Polybool. It then asks the GIS server to summarise the equipment of the first
        /// monitored-pipe layer inside that polygon, summing 统计结果 per 统计内容.
        /// </summary>
        public static object GetProjectCustodyTotalData(string startTime, string endTime)
        {
            JObject jo = new JObject();
            string errMsg = "";
            try
            {
                jo["success"] = true;
                jo["message"] = "";
                jo["data"] = new JObject();

                JObject jd = new JObject();

                List<DataDict> dicts = WorkFlowSupport.getDataDict("统计配置");
                string mapServerName = dicts.Find(item => item.NODENAME == "运行管网名称").NODEVALUE;
                string layerNames = dicts.Find(item => item.NODENAME == "监护管网管段图层").NODEVALUE;

                List<int> allLayerIDs = GetLayerID(mapServerName, layerNames, "", out errMsg);
                // Without a layer ID there is nothing to summarise, so the method fails early.
                if (!string.IsNullOrWhiteSpace(errMsg)|| allLayerIDs.Count == 0)
                {
                    jo["success"] = false;
                    jo["message"] = "未找到图层ID" + errMsg;
                    return jo;
                }

                REST remot = new REST();
                // Projects are fetched with page arguments of 0, ordered by id descending, limited
                // to the startTime–endTime window.
                Results<ProjectCustodyInfoModel> tab = remot.GetProjectCustodyWithPaging(0, 0, "id", "desc", "", "", "", startTime, endTime);
                if (!string.IsNullOrWhiteSpace(tab.say.errMsg))
                {
                    jo["success"] = false;
                    jo["message"] = tab.say.errMsg;
                    return jo;
                }

                MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);

                //初始化查询类
                QueryOperClient qryOper = new QueryOperClient(mapServerName, MapServer.supportClasses.ClientInfo.GetClientIP());
               
                // old holds the running union. The first polygon seeds it, and each later one is
                // merged into it.
                Polybool.Net.Objects.Polygon old = null;
                foreach (ProjectCustodyInfoModel pcm in tab.getMe)
                {
                    Geometry geo = GISServerK9ClientUtils.GetGeometryFromJSON(pcm.constructionArea, "civGeometryPolygon");
                    CityServer.DataTypes.Polygon temp = geo as CityServer.DataTypes.Polygon;
                    Polybool.Net.Objects.Polygon polygon1 = new Polybool.Net.Objects.Polygon();
                    polygon1.Regions = new List<Polybool.Net.Objects.Region>();
                    Polybool.Net.Objects.Region polygon1Markers = new Polybool.Net.Objects.Region();
                    polygon1Markers.Points = new List<Polybool.Net.Objects.Point>();
                    // Only the first ring of each project area is used. Coordinates become
                    // decimals because the Polybool points take decimal values.
                    foreach(List<double> ls in temp.rings[0])
                    {
                        polygon1Markers.Points.Add(new Polybool.Net.Objects.Point(DBTool.ToDecimal(ls[0]), DBTool.ToDecimal(ls[1])));
                    }
                    polygon1.Regions.Add(polygon1Markers);
                    if (old == null)
                    {
                        old = polygon1;
                    }
                    else
                    {
                        old = Polybool.Net.Logic.SegmentSelector.Union(old, polygon1);
                    }
                }
                // With no projects the method returns success with empty data.
                if (old == null)
                {
                    return jo;
                }

                // Each region of the union becomes one ring [[x,y],…]. The rings are joined into
                // {"rings":[…]} JSON so that the server-side Geometry parser can read them back.
                List<List<decimal[]>> polygons = new List<List<decimal[]>>();
                foreach (Polybool.Net.Objects.Region region in old.Regions)
                {
                    List<decimal[]> points = new List<decimal[]>();
                    foreach (Polybool.Net.Objects.Point point in region.Points)
                    {
                        points.Add(new decimal[] { point.X, point.Y });
                    }
                    polygons.Add(points);
                }

                List<string> rings = new List<string>();
                foreach (List<decimal[]> ring in polygons)
                {
                    rings.Add(JsonConvert.SerializeObject(ring));
                }

                string polygonRing = "{\"rings\":[" + string.Join(",", rings) + "]}";
                Geometry tempGeo = GISServerK9ClientUtils.GetGeometryFromJSON(polygonRing, "civGeometryPolygon");
                //设备汇总
                FeatureSet  fs = qryOper.EquipmentCollect(msi.mapName, allLayerIDs[0], tempGeo, "civGeometryPolygon");

                foreach(Feature f2 in fs.features)
                {
                    IDictionary<string, object> att = f2.attributes;
                    // Features that share the same 统计内容 are added into one entry.
                    jd[att["统计内容"]] = DBTool.ToDouble(jd[att["统计内容"]]) + DBTool.ToDouble(att["统计结果"]);
                }

                jo["data"] = jd;
            }
            catch (Exception ce)
            {
                jo["success"] = false;
                jo["message"] = ce.Message;
                return jo;
            }

            return jo;
        }

        /// <summary>
        /// The online valve count is the GIS count of 本点号 with 口径 &gt;= '100' across the area's
        /// valve layers. The fault count is the number of unfinished valve work orders in the
        /// area's repair databases. The intact rate is derived from both.
        /// </summary>
        public static object GetValveTotalData(string areaName)
        {
            JObject jo = new JObject();
            jo["success"] = true;
            jo["message"] = "";
            jo["data"] = new JObject();

            JObject jd = new JObject();
            jd["在线阀门数量"] = 0;
            jd["阀门故障数量"] = 0;
            jd["阀门完好率"] = 0;

            string errMsg = "";
            try
            {
                List<DataDict> dicts = WorkFlowSupport.getDataDict("统计配置");
                string mapServerName = dicts.Find(item => item.NODENAME == "运行管网名称").NODEVALUE;
                string layerNames = dicts.Find(item => item.NODENAME == "阀门统计图层").NODEVALUE;
                string repairConns = dicts.Find(item => item.NODENAME == "维修系统数据库").NODEVALUE;

                List<int> allLayerIDs = GetLayerID(mapServerName, layerNames, areaName, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    jo["success"] = false;
                    jo["message"] = errMsg;
                }

                string[] conns = repairConns.Split(',');
                if (!string.IsNullOrWhiteSpace(areaName))
                {
                    // The area maps to its "<area>_repair" database. An unlisted area gets an
                    // empty list, so the fault count stays 0.
                    string temp = areaName + "_repair";
                    if (conns.ToList().IndexOf(temp) > -1)
                    {
                        conns = new string[] { temp };
                    }
                    else 
                    {
                        conns = new string[] {  };
                    }
                }

                string statSql = @"[{ ""onStatisticField"":""本点号"",""outStatisticFieldName"":""本点号"",""statisticType"":""count""}]";

                foreach (int layerId in allLayerIDs)
                {
                    //公称直径100以上的阀门
                    string where = "口径 >= '100' ";
                    Results<Feature> result = Query(mapServerName, layerId.ToString(), "", "", "", "", "", "", "", where,
                        "", "", "", "true", "", "", "", "",
                        "", "", statSql, "材料厂家", "", "", "", "", "", "", "", "");
                    if (!string.IsNullOrWhiteSpace(result.say.errMsg))
                    {
                        jo["success"] = false;
                        jo["message"] = result.say.errMsg;
                    }

                    foreach(Feature f1 in result.getMe)
                    {
                        jd["在线阀门数量"] = DBTool.ToInt(jd["在线阀门数量"]) + DBTool.ToInt(f1.attributes["本点号_计数"]);
                    }
                }

                foreach (string conn in conns)
                {
                    // Every valve work order whose workflow has not ended (是否结束=0) counts as a
                    // fault, whatever its date or deleted flag.
                    string sql = "select count(*) as total from 附属设施工单表 t join 工单流程状态表 t1 on t.工单编号=t1.工单编号 " +
                    " where t.设施类别='阀门' and t1.是否结束=0";
                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString(conn), out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        jo["success"] = false;
                        jo["message"] = errMsg;
                    }

                    // count(*) always returns one row, so reading Rows[0] is valid.
                    jd["阀门故障数量"] = DBTool.ToInt(jd["阀门故障数量"]) + DBTool.ToInt(dt.Rows[0]["total"]);
                }

                double totalCount = DBTool.ToDouble(jd["在线阀门数量"]);
                double errCount = DBTool.ToDouble(jd["阀门故障数量"]);
                // The rate formula matches the hydrant one. If faults exceed online valves the
                // rate goes negative: 50 online with 60 faults gives -20.
                jd["阀门完好率"] = totalCount == 0 ? 0 : Math.Round((totalCount - errCount) / totalCount * 10000) / 100;

                jo["data"] = jd;
            }
            catch (Exception ce)
            {
                jo["success"] = false;
                jo["message"] = ce.Message;
                return jo;
            }
            return jo;
        }

        /// <summary>
        /// Counts finished valve work orders per month or year. Unlike the hydrant version, an area
        /// without a repair database leaves the connection list empty instead of returning early,
        /// so month mode still returns the twelve zero months.
        /// </summary>
        public static object GetValveRepairData(string areaName, string year, string type)
        {
            JObject jo = new JObject();
            jo["success"] = true;
            jo["message"] = "";
            jo["data"] = new JObject();

            JObject jd = new JObject();
            if (type == "month")
            {
                for (int i = 1; i < 13; i++)
                {
                    jd[i + "月"] = 0;
                }
            }

            List<DataDict> dicts = WorkFlowSupport.getDataDict("统计配置");
            string repairConns = dicts.Find(item => item.NODENAME == "维修系统数据库").NODEVALUE;

            if (string.IsNullOrWhiteSpace(year) && type == "month")
            {
                jo["success"] = false;
                jo["message"] = "按月统计时需传所属年份";
            }
            if (type != "month" && type != "year")
            {
                jo["success"] = false;
                jo["message"] = "统计类型不正确";
                return jo;
            }
            string sqlap = "";
            string errMsg = "";
            if (!string.IsNullOrWhiteSpace(year) && type == "month")
            {
                // The whole calendar year of the given year is matched.
                sqlap += " and 维护日期 between '" + SqlText(year) + "-01-01 00:00:00' and '" + SqlText(year) + "-12-31 23:59:59'";
            }

            string[] conns = repairConns.Split(',');
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                string temp = areaName + "_repair";
                if (conns.ToList().IndexOf(temp) > -1)
                {
                    conns = new string[] { temp };
                }
                else
                {
                    conns = new string[] { };
                }
            }

            foreach (string conn in conns)
            {
                // The filters match the hydrant query, with 设施类别 '阀门' instead.
                string sql = "select " + type + ",count(*) as total from(select t.工单编号,month(t.维护日期) as month,year(t.维护日期) as year from 附属设施工单表 t join 工单流程状态表 t1 on t.工单编号=t1.工单编号 " +
                " where 设施类别='阀门' and t1.是否结束=1  and 维护日期 is not null and (是否删除<>1 or 是否删除 is null)" + sqlap + ")t group by " + type + " order by " + type;

                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString(conn), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    jo["success"] = false;
                    jo["message"] = errMsg;
                }

                foreach (DataRow dr in dt.Rows)
                {
                    string str = type == "month" ? "月" : "年";
                    jd[DBTool.ToString(dr[type]) + str] = DBTool.ToInt(dr["total"]);
                }
            }
            jo["data"] = jd;
            return jo;
        }

        /// <summary>
        /// Builds four fixed dashboard sections and fills them by walking the pipe-network
        /// configuration table. For each network it resolves the database, the network class and
        /// its feature classes. Line classes add length, old-pipe lengths and monthly new lengths;
        /// valve and hydrant classes add device counts. A configured scrapped network adds monthly
        /// removed lengths.
        /// </summary>
        public static object GetGISPipeOverview()
        {

            // Each negative statusCode marks the step that failed, and the method stops at the
            // first failure.
            ProductResults<JObject> result = new ProductResults<JObject>();
            string statusCode = "0000";
            string errMsg = "";
            string sql = "";

            // 在线管网 carries per-network lengths under "line" and device counts under "point". The
            // JObjects are added to result.data now and filled in place later.
            JObject _cxgw = new JObject();
            _cxgw["name"] = "在线管网";
            JArray _l = new JArray();
            _cxgw["line"] = _l;
            JObject _p = new JObject();
            _p["在线设施数量"] = 0;
            _p["故障设施数量"] = 0;
            _p["设施完好率"] = 0;
            _cxgw["point"] = _p;
            result.data.Add(_cxgw);

            // 危旧管网 holds one list for pipes older than 30 years and one for older than 50 years.
            JObject _wnjw = new JObject();
            _wnjw["name"] = "危旧管网";
            JArray _s3 = new JArray();
            _wnjw["30年以上"] = _s3;
            JArray _b5 = new JArray();
            _wnjw["50年以上"] = _b5;
            result.data.Add(_wnjw);

            JObject _gwgx = new JObject();
            _gwgx["name"] = "管网更新";
            JObject _xz = new JObject();
            _gwgx["新装"] = _xz;
            JObject _cc = new JObject();
            _gwgx["拆除"] = _cc;
            // Both monthly maps start at 0 for "1月" to "12月". The monthly sums below add into
            // these keys.
            for (int x = 1; x < 13; x++)
            {
                _xz[string.Format("{0}月", x)] = 0;
                _cc[string.Format("{0}月", x)] = 0;
            }
            result.data.Add(_gwgx);

            JObject _qsmzq = new JObject();
            _qsmzq["name"] = "全生命周期";
            result.data.Add(_qsmzq);

            try
            {
                // Each configuration row names a network: 标签 is the connection name, 管网名称 the
                // network, and 报废管网 its scrapped counterpart.
                sql = string.Format(@"SELECT [ID],[Name],[标签],[管网名称],[报废管网],[是否包含危旧字段] FROM [管网数据库配置表]");

                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.success = false;
                    result.statusCode = "-1001";
                    result.errMsg = errMsg;
                    return result;
                }

                // sbts counts every valve and hydrant row of all networks and is the denominator
                // of the intact rate.
                int sbts = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    string label = dr["标签"].ToString();
                    string name = dr["管网名称"].ToString();
                    string name2 = dr["Name"].ToString();
                    //失效管网名称
                    string unName = dr["报废管网"].ToString();
                    //危旧字段
                    string weijiu = dr["是否包含危旧字段"].ToString();

                    string conn = ConnectionStringManager.GetConnString(label);
                    // A label with no connection string skips that network silently.
                    if (string.IsNullOrEmpty(conn)) continue;
                    // The database name is the text after "database" plus one character, up to the
                    // next ";", with quotes trimmed. "…;database='gis';…" gives gis. The key must
                    // be lowercase and followed by a ";".
                    int ipindex = conn.IndexOf("database");
                    string database = conn.Substring(ipindex + 9, conn.IndexOf(";", ipindex + 9) - (ipindex + 9));
                    database = database.Trim('\'');
                    // An unknown network name returns no rows, and Rows[0] then throws into the
                    // catch, which reports -1006.
                    sql = string.Format("select NClsID from [{0}].[MPDB_NCLS] where Name = '{1}'", database, name);
                    DataTable dtClsID = DataBaseHelper.ExecuteDataTable(sql, conn, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        result.success = false;
                        result.statusCode = "-1002";
                        result.errMsg = errMsg;
                        return result;
                    }

                    sql = string.Format(@"select a.FCLSID,a.Name,FType from [{0}].[MPDB_FCLS] a where a.[GNETID] = {1}", database,
                        dtClsID.Rows[0]["NClsID"]);
                    DataTable dt3 = DataBaseHelper.ExecuteDataTable(sql, conn, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        result.success = false;
                        result.statusCode = "-1003";
                        result.errMsg = errMsg;
                        return result;
                    }
                    List<string> arSql = new List<string>();
                    foreach (DataRow dr1 in dt3.Rows)
                    {
                        // Each feature class is stored in a table named "MA" followed by its
                        // FCLSID.
                        string tableNmae = "MA" + dr1["FCLSID"].ToString();
                        string FName = dr1["Name"].ToString();
                        // FType "2" is treated as a line class whose 管长 is summed. Every other
                        // class is a point class, counted only when it is a valve or hydrant.
                        if (dr1["FType"].ToString() == "2")
                        {
                            sql = "select isnull(sum(管长),0) len from " + tableNmae;

                            DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, conn, out errMsg);
                            if (!string.IsNullOrEmpty(errMsg))
                            {
                                result.success = false;
                                result.statusCode = "-1004";
                                result.errMsg = errMsg;
                                return result;
                            }
                            JObject jocx = new JObject();
                            jocx["name"] = name2;
                            jocx["value"] = dt1.Rows.Count > 0 ? dt1.Rows[0]["len"].ToString() : "0";
                            _l.Add(jocx);

                            // Old-pipe lengths are computed only when the table has 安装日期 and the
                            // row's 是否包含危旧字段 is "是". The year is the first four characters of the
                            // style-120 text, and len(安装日期) >= 4 excludes shorter values.
                            if (DataBaseHelper.ExistColumn(tableNmae, "安装日期", conn, out errMsg)
                                && weijiu == "是")
                            {
                                string sqlap = " and (是否为危旧管线 = '1' or 是否为危旧管线 = '是')";
                                // With current year Y, pipes installed before Y-30 and flagged as
                                // old count. The 50-year figure below uses Y-50, so it is always a
                                // subset of this one.
                                string sqlap1 = string.Format(@"select isnull(sum(管长),0) len from {0} where len(安装日期) >= 4 and convert(int,CONVERT(varchar(4),CONVERT(varchar,安装日期,120))) < {1} {2}", tableNmae, DateTime.Now.Year - 30, sqlap);
                                DataTable dt10 = DataBaseHelper.ExecuteDataTable(sqlap1, conn, out errMsg);
                                if (!string.IsNullOrEmpty(errMsg))
                                {
                                    result.success = false;
                                    result.statusCode = "-1006";
                                    result.errMsg = errMsg;
                                    return result;
                                }
                                JObject _30 = new JObject();
                                _30["name"] = name2;
                                _30["value"] = dt10.Rows.Count > 0 ? dt10.Rows[0]["len"].ToString() : "0";
                                _s3.Add(_30);

                                string sqlap2 = string.Format(@"select isnull(sum(管长),0) len from {0} where len(安装日期) >= 4 and convert(int,CONVERT(varchar(4),CONVERT(varchar,安装日期,120))) < {1} {2}", tableNmae, DateTime.Now.Year - 50, sqlap);
                                DataTable dt11 = DataBaseHelper.ExecuteDataTable(sqlap2, conn, out errMsg);
                                if (!string.IsNullOrEmpty(errMsg))
                                {
                                    result.success = false;
                                    result.statusCode = "-1007";
                                    result.errMsg = errMsg;
                                    return result;
                                }
                                JObject _50 = new JObject();
                                _50["name"] = name2;
                                _50["value"] = dt11.Rows.Count > 0 ? dt11.Rows[0]["len"].ToString() : "0";
                                _b5.Add(_50);
                            }
                            else
                            {
                                // Networks without old-pipe data still get a "0" entry in both
                                // lists, which keeps both lists aligned with the line list.
                                JObject _50 = new JObject();
                                _50["name"] = name2;
                                _50["value"] = "0";
                                _s3.Add(_50);
                                JObject _30 = new JObject();
                                _30["name"] = name2;
                                _30["value"] = "0";
                                _b5.Add(_30);
                            }

                            // Pipes recorded since 1 January of the current year are summed per
                            // month into 新装. The "n月" key format matches the pre-filled keys.
                            if (DataBaseHelper.ExistColumn(tableNmae, "录入时间", conn, out errMsg))
                            {
                                string sqlap6 = string.Format(@"select isnull(sum(管长),0) len,month(录入时间) [month] from {0} where 录入时间 >= '{1}-01-01' group by month(录入时间)", tableNmae, DateTime.Now.Year);
                                DataTable dt6 = DataBaseHelper.ExecuteDataTable(sqlap6, conn, out errMsg);
                                if (!string.IsNullOrEmpty(errMsg))
                                {
                                    result.success = false;
                                    result.statusCode = "-1008";
                                    result.errMsg = errMsg;
                                    return result;
                                }
                                foreach (DataRow dr6 in dt6.Rows)
                                {
                                    _xz[string.Format("{0}月", dr6["month"])] = Convert.ToDouble(_xz[string.Format("{0}月", dr6["month"])]) + Convert.ToDouble(dr6["len"]);
                                }
                            }
                        }
                        else
                        {
                            sql = " select count(*) num from " + tableNmae + " ";
                            arSql.Add(sql);
                            //将阀门和消防栓设备统计
                            if ((FName.Contains("减压阀") || FName.Contains("泄水阀")
                                || FName.Contains("排气阀") || FName.Contains("阀门"))
                                || FName.Contains("消防栓"))
                            {
                                //在线设备数量
                                DataTable dt2 = DataBaseHelper.ExecuteDataTable(sql, conn, out errMsg);
                                // This total has no caliber filter, so small valves enter the
                                // denominator of the rate.
                                sbts += Convert.ToInt32(dt2.Rows.Count > 0 ? dt2.Rows[0]["num"] : "0");


                                //故障设备数量
                                sql = " select count(*)num from " + tableNmae + " where 设备状态 = '故障' " + (FName.Contains("阀门") ? "and 口径 >= 100" : "") + " ";
                                dt2 = DataBaseHelper.ExecuteDataTable(sql, conn, out errMsg);
                                _p["故障设施数量"] = Convert.ToInt32(_p["故障设施数量"]) + Convert.ToInt32(dt2.Rows.Count > 0 ? dt2.Rows[0]["num"] : 0);

                                //在线设备数量
                                sql = " select count(*)num from " + tableNmae + " " + (FName.Contains("阀门") ? "where 口径 >= 100" : "") + " ";
                                DataTable dt5 = DataBaseHelper.ExecuteDataTable(sql, conn, out errMsg);
                                if (!string.IsNullOrEmpty(errMsg))
                                {
                                    // A failed online count skips only this class's online figure;
                                    // the earlier totals keep their additions.
                                    continue;
                                }
                                _p["在线设施数量"] = Convert.ToInt32(_p["在线设施数量"]) + Convert.ToInt32(dt5.Rows.Count > 0 ? dt5.Rows[0]["num"] : "0");
                            }

                        }
                    }

                    // When a scrapped network is configured, its first line class supplies the
                    // monthly removed lengths. A scrapped network without a line class throws at
                    // Rows[0].
                    if (!string.IsNullOrEmpty(unName))
                    {
                        sql = string.Format("select NClsID from [{0}].[MPDB_NCLS] where Name = '{1}'", database, unName);
                        dtClsID = DataBaseHelper.ExecuteDataTable(sql, conn, out errMsg);
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            result.success = false;
                            result.statusCode = "-1002";
                            result.errMsg = errMsg;
                            return result;
                        }
                        if (dtClsID.Rows.Count > 0)
                        {
                            sql = string.Format(@"select a.FCLSID,a.Name from [{0}].[MPDB_FCLS] a where a.[GNETID] = {1} and FType = 2", database,
                            dtClsID.Rows[0]["NClsID"]);
                            dt3 = DataBaseHelper.ExecuteDataTable(sql, conn, out errMsg);
                            if (!string.IsNullOrEmpty(errMsg))
                            {
                                result.success = false;
                                result.statusCode = "-1003";
                                result.errMsg = errMsg;
                                return result;
                            }
                            string tableNmae1 = "MA" + dt3.Rows[0]["FCLSID"].ToString();
                            if (DataBaseHelper.ExistColumn(tableNmae1, "录入时间", conn, out errMsg))
                            {
                                string sqlap6 = string.Format(@"select isnull(sum(管长),0) len,month(录入时间) [month] from {0} where 录入时间 >= '{1}-01-01' group by month(录入时间)", tableNmae1, DateTime.Now.Year);
                                DataTable dt6 = DataBaseHelper.ExecuteDataTable(sqlap6, conn, out errMsg);
                                if (!string.IsNullOrEmpty(errMsg))
                                {
                                    result.success = false;
                                    result.statusCode = "-1008";
                                    result.errMsg = errMsg;
                                    return result;
                                }
                                foreach (DataRow dr6 in dt6.Rows)
                                {
                                    _cc[string.Format("{0}月", dr6["month"])] = Convert.ToDouble(_cc[string.Format("{0}月", dr6["month"])]) + Convert.ToDouble(dr6["len"]);
                                }
                            }
                        }
                    }
                }

                //设施完好率
                _p["设施完好率"] = sbts == 0 ? 0 :
                    ((double)(sbts - Convert.ToInt32(_p["故障设施数量"]))) * 100 / (double)sbts;
            }
            catch (Exception ce)
            {
                result.success = false;
                // An unexpected exception reuses the code -1006.
                result.statusCode = "-1006";
                result.errMsg = ce.Message;
                return result;
            }

            result.success = true;
            result.statusCode = statusCode;
            return result;
        }

        /// <summary>
        /// Runs one aggregate over one layer of every configured network, or of one area's network,
        /// either grouped by a field or split into numeric sections. Results from all networks are
        /// merged by category, so the same category is summed across networks. The category names
        /// are also listed once each in "fields".
        /// </summary>
        public static object Statistics(string areaName,string gfld, string sfld, string stype, string sections, string layerName, string where,
            string encryption,bool isBaoFei)
        {
            JObject jo = new JObject();
            string errMsg = "";
            string sql = "";

            jo["datas"] = new JObject();
            JArray categories = new JArray();
            jo["fields"] = categories;

            // With encryption "1", where is Base64-decoded, read as UTF-8 and URL-decoded. Every
            // occurrence of the two-byte sequence below is then replaced with a space.
            if ("1" == encryption && !string.IsNullOrEmpty(where))
            {
                byte[] aa = Convert.FromBase64String(where);
                where = Encoding.UTF8.GetString(aa);
                where = HttpUtility.UrlDecode(where);

                byte[] b1 = new byte[] { 0xc2, 0xa0 };
                string b2 = Encoding.GetEncoding("UTF-8").GetString(b1);
                where = where.Replace(b2, " ");
            }

            // stype is inserted into the SQL as a function name, so only these aggregates are
            // accepted. An empty stype is let through.
            string[] stypes = { "count", "sum", "avg", "max", "min" };
            if (!string.IsNullOrEmpty(stype) && !stypes.Contains(stype.ToLower()))
            {
                jo["success"] = false;
                jo["statusCode"] = "-1001";
                jo["errMsg"] = "统计类型不正确";
                return jo;
            }

            //拼接sql
            string areaWhere1 = string.IsNullOrEmpty(areaName) || areaName == "集团" ? "" : " and Name = '" + SqlText(areaName) + "'";
            sql = @"SELECT [ID],[Name],[标签],[管网名称],[报废管网],[是否包含危旧字段] FROM [管网数据库配置表] where 1=1 " + areaWhere1;

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                jo["success"] = false;
                jo["statusCode"] = "-1001";
                jo["errMsg"] = errMsg;
                return jo;
            }

            foreach (DataRow row in dt.Rows)
            {
                List<string> sqls = new List<string>();

                string label = row["标签"].ToString();
                // isBaoFei switches the lookup to the scrapped network of each row.
                string name = isBaoFei ? row["报废管网"].ToString() : row["管网名称"].ToString();
                string name2 = row["Name"].ToString();
                string conn = ConnectionStringManager.GetConnString(label);
                if (string.IsNullOrEmpty(conn)) continue;
                int ipindex = conn.IndexOf("database");
                string database = conn.Substring(ipindex + 9, conn.IndexOf(";", ipindex + 9) - (ipindex + 9));
                database = database.Trim('\'');
                //消防栓特殊处理
                if (layerName == "市政消防栓" || layerName == "园区消防栓")
                {
                    areaWhere1 = " and (Name like '%市政消防栓%' or Name like '%消防栓%')";
                }
                else if (layerName == "户用消防栓")
                {
                    areaWhere1 = " and Name = '户用消防'";
                }
                else if (string.IsNullOrEmpty(layerName))
                {
                    areaWhere1 = "and FType = 2";
                }
                else
                {
                    areaWhere1 = "and Name like '%" + SqlText(layerName) + "%'";
                }
                //获取图层表名
                sql = @"select a.FCLSID,a.Name,FType from [" + database + "].[MPDB_FCLS] a where a.[GNETID] = (select NClsID from [" + database + "].[MPDB_NCLS] where Name = '" + name + "') " + areaWhere1;

                DataTable dt1 = DataBaseHelper.ExecuteDataTable(sql, conn, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    jo["success"] = false;
                    jo["statusCode"] = "-1001";
                    jo["errMsg"] = errMsg;
                    return jo;
                }

                List<string> fields = new List<string>();
                if (!string.IsNullOrEmpty(sfld))
                    fields.Add(sfld);
                if (!string.IsNullOrEmpty(gfld))
                    fields.Add(gfld);

                // A network without a matching class is skipped. When several classes match, only
                // the first is queried.
                if (dt1.Rows.Count == 0)
                    continue;

                string gfldTemp = gfld;
                string tableName = "MA" + dt1.Rows[0]["FCLSID"].ToString();

                // A missing field is dropped and the index is stepped back to revisit the shifted
                // slot. 管径 instead falls back to 口径 and also becomes the group field. With sfld 管长
                // absent and gfld 管径 absent, fields ends as [口径], and the sfld check below then
                // skips the network.
                for (int i = 0; i < fields.Count; i++)
                {
                    string tempField = fields[i];
                    bool isExist = DataBaseHelper.ExistColumn(tableName, tempField, conn, out errMsg);
                    if (!isExist)
                    {
                        if (tempField == "管径")
                        {
                            fields[i] = "口径";
                            gfldTemp = "口径";
                        }
                        else
                        {
                            fields.RemoveAt(i);
                            i--;
                        }
                    }
                }

                //如果不存在该字段，跳过此次循环
                if (!DataBaseHelper.ExistColumn(tableName, gfldTemp, conn, out errMsg)) continue;
                if (!string.IsNullOrEmpty(sfld) && !fields.Contains(sfld)) continue;

                if (gfld == "安装日期")
                {
                    //如果不存在该字段，跳过此次循环
                    if (DataBaseHelper.ExistColumn(tableName, "安装日期", conn, out errMsg))
                    {
                        // Grouping by 安装日期 uses the first four characters of its style-120 text,
                        // which is the year.
                        gfldTemp = "convert(varchar(4),安装日期,120)";
                    }
                    else
                    {
                        continue;
                    }
                }

                if (fields.Count > 0)
                {
                    if (layerName == "园区消防栓" && DataBaseHelper.ExistColumn(tableName, "点类型", conn, out errMsg))
                    {
                        // For 园区消防栓 the rows are narrowed by the 点类型 column when it exists.
                        // Otherwise the filter is cleared, because areaWhere1 still holds the
                        // class-name filter.
                        areaWhere1 = " and 点类型 = '园区消防栓'";
                    }
                    else
                    {
                        areaWhere1 = "";
                    }
                    // The caller's where is appended unchanged. A column it names must exist in
                    // every queried table, or that network's query fails and is skipped.
                    sqls.Add(@"select " + string.Join(",", fields) + " from " + tableName + " where 1=1 "
                        + areaWhere1 + " " +
                         (string.IsNullOrEmpty(where) ? "" : " and " + where + " "));
                }
                //分段
                if (!string.IsNullOrEmpty(sections))
                {
                    // sections is JSON such as [[200],[200,300],[300]]. A single value first gives
                    // "<200", a single value last gives ">=300", and pairs give half-open ranges
                    // "200~300". A single value in a middle slot falls to the pair branch and
                    // throws at index 1.
                    List<List<int>> sectionArr = JsonConvert.DeserializeObject<List<List<int>>>(sections);
                    for (int k = 0; k < sectionArr.Count; k++)
                    {
                        List<int> tempSetion = sectionArr[k];
                        // Without sfld the aggregate runs over the constant 1, e.g. count(1)
                        // counts rows.
                        sql = "select " + stype + "(" + (string.IsNullOrEmpty(sfld) ? "1" : sfld) + ") value from (" + string.Join(" union all ", sqls) + ")t where 1=1 ";
                        string tempStr = "";
                        if (tempSetion.Count == 1 && k == 0)
                        {
                            sql += string.Format("and {0} < {1} ", gfldTemp, tempSetion[0]);
                            tempStr = "<" + tempSetion[0];
                        }
                        else if (tempSetion.Count == 1 && k == sectionArr.Count - 1)
                        {
                            sql += string.Format("and {0} >= {1}", gfldTemp, tempSetion[0]);
                            tempStr = ">=" + tempSetion[0];
                        }
                        else
                        {
                            sql += string.Format("and {0} >= {1} and {2} < {3}", gfldTemp, tempSetion[0], gfldTemp, tempSetion[1]);
                            tempStr = tempSetion[0] + "~" + tempSetion[1];
                        }

                        object tempObj = DataBaseHelper.ExecuteScalar(sql, conn, out errMsg);
                        if (!string.IsNullOrEmpty(errMsg))
                            continue;
                        // A category is listed in "fields" only the first time it appears; later
                        // networks add to its value.
                        if (jo["datas"][tempStr] != null)
                        {
                            jo["datas"][tempStr] = Convert.ToDouble(jo["datas"][tempStr]) +
                                (string.IsNullOrEmpty(tempObj.ToString()) ? 0 : Convert.ToDouble(tempObj.ToString()));
                        }
                        else
                        {
                            categories.Add(tempStr);
                            jo["datas"][tempStr] = string.IsNullOrEmpty(tempObj.ToString()) ? "0" : tempObj.ToString();
                        }
                        //强制转换
                        jo["datas"][tempStr] = Convert.ToDouble(jo["datas"][tempStr]);
                        if (stype == "count")
                        {
                            jo["datas"][tempStr] = Convert.ToInt32(jo["datas"][tempStr]);
                        }
                    }
                }
                //不分段
                else
                {
                    // Without sections, the query groups by the group field and replaces null
                    // statistic values with 0. Grouping by 材质 yields one row per material, named
                    // by that material.
                    sql = "select " + stype + "(isnull(" + (string.IsNullOrEmpty(sfld) ? "1" : sfld) + ",0)) value," + gfldTemp + " name from (" + string.Join(" union all ", sqls) + ")t group by " + gfldTemp;

                    // Reassigning dt does not disturb the outer loop, because foreach already
                    // holds the original row collection.
                    dt = DataBaseHelper.ExecuteDataTable(sql, conn, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                        continue;

                    foreach (DataRow dt2 in dt.Rows)
                    {
                        string tempName = dt2["name"].ToString();
                        if (jo["datas"][tempName] != null)
                        {
                            jo["datas"][tempName] = Convert.ToDouble(jo["datas"][tempName]) +
                                (string.IsNullOrEmpty(dt2["value"].ToString()) ? 0 : Convert.ToDouble(dt2["value"]));
                        }
                        else
                        {
                            categories.Add(tempName);
                            jo["datas"][tempName] = string.IsNullOrEmpty(dt2["value"].ToString()) ? 0 : Convert.ToDouble(dt2["value"]);
                        }
                        jo["datas"][tempName] = stype == "count" ? Convert.ToInt32(jo["datas"][tempName]) : Convert.ToDouble(jo["datas"][tempName]);
                    }
                }
            }

            // A successful response has no success key. Only the error paths set success,
            // statusCode and errMsg.
            return jo;
        }

        /// <summary>
        /// For each network with a leak-repair event name and a matching repair database, counts
        /// dispatched work orders of every workflow of that event type, per year or per year and
        /// month, for two chosen periods. Workflows are split into 暗漏 and 明漏, and 合计 sums them all.
        /// </summary>
        public static object GetRepairCaseTotal(string area, string type, string fisrtTime, string secondTime)
        {
            JObject jo = new JObject();
            jo["success"] = true;
            jo["message"] = "";
            jo["data"] = new JObject();

            JObject jd = new JObject();
            string errMsg = "";

            List<DataDict> dicts = WorkFlowSupport.getDataDict("统计配置");
            string repairConns = dicts.Find(item => item.NODENAME == "维修系统数据库").NODEVALUE;
            List<string> allConns = repairConns.Split(',').ToList();

            string sql1 = "";
            if (!string.IsNullOrWhiteSpace(area))
            {
                // An empty area includes every configured network.
                sql1 += " and Name='" + SqlText(area) + "'";
            }
            string sql = "select * from 管网数据库配置表 where 1=1 and (检漏维修事件名称<>'' and 检漏维修事件名称 is not null) " + sql1;
            DataTable dtlog = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                jo["success"] = false;
                jo["message"] = errMsg;
                return jo;
            }

            string sqlap = "";
            string group = "year";
            if (type == "year")
            {
                // Year mode compares against the two given years. Any type other than "year" or
                // "month" leaves the filter empty and groups by year over all years.
                sqlap += " and year in ('" + SqlText(fisrtTime) + "','" + SqlText(secondTime) + "')";
                group = "year";
            }
            if (type == "month")
            {
                // Month mode expects values of the form "Y-MM": each is split on '-' into year and
                // month. A value without '-' throws, and this method has no catch.
                sqlap += " and ((year='" + SqlText(fisrtTime.Split('-')[0]) + "' and month='" + SqlText(fisrtTime.Split('-')[1]) + "')or (year='" + SqlText(secondTime.Split('-')[0]) + "' and month='" + SqlText(secondTime.Split('-')[1]) + "'))";
                group = "year,month";
            }
            foreach (DataRow dr in dtlog.Rows)
            {
                string conn = DBTool.ToString(dr["Name"]) + "_repair";
                if (allConns.IndexOf(conn) > -1)
                {
                    jd[DBTool.ToString(dr["Name"])] = new JObject();
                    JObject jd1 = new JObject();
                    jd1["暗漏"] = new JObject();
                    jd1["明漏"] = new JObject();
                    jd1["合计"] = new JObject();
                    JObject jd1Total = new JObject();
                    //工单多个流程合起来，统计数据
                    string sql3 = @"select t1.流程名称,t1.表名 from 工单事件流程配置表 t join (select * from (select *,ROW_NUMBER() over(partition by 流程名称 order by 节点名称)as r from 工单流程节点配置表)tt where r=1) t1 
                                    on t.流程名称=t1.流程名称 where t.业务类型='" + DBTool.ToString(dr["检漏维修事件名称"]) + "'";

                    DataTable dtlog1 = DataBaseHelper.ExecuteDataTable(sql3, ConnectionStringManager.GetConnString(conn), out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        jo["success"] = false;
                        jo["message"] = errMsg;
                        return jo;
                    }

                    foreach (DataRow dr1 in dtlog1.Rows)
                    {
                        JObject jd1Temp = new JObject();
                        // Orders are counted by 派工时间, excluding deleted ones and ones without a
                        // dispatch time.
                        string sql2 = "select " + group + ",count(*) as total from(select month(派工时间) as month,year(派工时间) as year from " + DBTool.ToString(dr1["表名"]) +
                            " where (是否删除 <> 1 or 是否删除 is null) and 派工时间 is not null) t where 1=1 " + sqlap + " group by " + group + " order by " + group;
                        
                        DataTable dt = DataBaseHelper.ExecuteDataTable(sql2, ConnectionStringManager.GetConnString(conn), out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            jo["success"] = false;
                            jo["message"] = errMsg;
                            return jo;
                        }

                        foreach (DataRow dr2 in dt.Rows)
                        {
                            if (type == "year")
                            {
                                // Keys are "Y年" in year mode and "Y年M月" in month mode. jd1Total
                                // adds every workflow's count under the same key.
                                string str = DBTool.ToString(dr2["year"]) + "年";
                                jd1Temp[str] = Math.Round(DBTool.ToDouble(dr2["total"]) * 100) / 100;
                                jd1Total[str] = Math.Round((DBTool.ToDouble(jd1Total[str]) + DBTool.ToDouble(dr2["total"])) * 100) / 100;
                            }
                            else if (type == "month")
                            {
                                string str = DBTool.ToString(dr2["year"]) + "年" + DBTool.ToString(dr2["month"]) + "月";
                                jd1Temp[str] = Math.Round(DBTool.ToDouble(dr2["total"]) * 100) / 100;
                                jd1Total[str] = Math.Round((DBTool.ToDouble(jd1Total[str]) + DBTool.ToDouble(dr2["total"])) * 100) / 100;
                            }
                        }
                        // A workflow whose name contains "暗漏" fills 暗漏; every other workflow fills
                        // 明漏.
                        if (DBTool.ToString(dr1["流程名称"]).IndexOf("暗漏") == -1)
                        {
                            jd1["明漏"] = jd1Temp;
                        }
                        else
                        {
                            jd1["暗漏"] = jd1Temp;
                        }
                    }
                    jd1["合计"] = jd1Total;

                    jd[DBTool.ToString(dr["Name"])] = jd1;
                }
            }
            jo["data"] = jd;
            return jo;
        }

        /// <summary>
        /// Like GetRepairCaseTotal, but groups leak work orders by material or caliber bucket and
        /// reports count (处数) and summed leak volume (漏水量). Results are given per workflow kind,
        /// plus a 总计 that merges the buckets of every workflow.
        /// </summary>
        public static object GetRepairCaseTotalOfHiddenLeak(string area, string startTime, string endTime,string type)
        {
            JObject jo = new JObject();
            jo["success"] = true;
            jo["message"] = "";
            jo["data"] = new JObject();
            JObject jd = new JObject();
            string errMsg = "";

            // type "材质" groups by the kind bucket; any other value groups by the caliber bucket.
            string bCaseType = "caliber";
            if (type == "材质")
            {
                bCaseType = "kind";
            }
            if (type == "口径")
            {
                bCaseType = "caliber";
            }

            List<DataDict> dicts = WorkFlowSupport.getDataDict("统计配置");
            string repairConns = dicts.Find(item => item.NODENAME == "维修系统数据库").NODEVALUE;
            List<string> allConns = repairConns.Split(',').ToList();

            string sql1 = "";
            if (!string.IsNullOrWhiteSpace(area))
            {
                sql1 += " and Name='" + SqlText(area) + "'";
            }
            string sql = "select * from 管网数据库配置表 where 1=1 and (检漏维修事件名称<>'' and 检漏维修事件名称 is not null) " + sql1;
            DataTable dtlog = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                jo["success"] = false;
                jo["message"] = errMsg;
                return jo;
            }

            foreach (DataRow dr in dtlog.Rows)
            {
                string conn = DBTool.ToString(dr["Name"]) + "_repair";
                if (allConns.IndexOf(conn) > -1)
                {
                    jd[DBTool.ToString(dr["Name"])] = new JObject();
                    JObject jd1 = new JObject();
                    jd1["明漏"] = new JObject();
                    jd1["暗漏"] = new JObject();
                    jd1["总计"] = new JObject();

                    string sql3 = @"select t1.流程名称,t1.表名 from 工单事件流程配置表 t join (select * from (select *,ROW_NUMBER() over(partition by 流程名称 order by 节点名称)as r from 工单流程节点配置表)tt where r=1) t1 
                                    on t.流程名称=t1.流程名称 where t.业务类型='" + DBTool.ToString(dr["检漏维修事件名称"]) + "'";
                    DataTable dtlog1 = DataBaseHelper.ExecuteDataTable(sql3, ConnectionStringManager.GetConnString(conn), out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        jo["success"] = false;
                        jo["message"] = errMsg;
                        return jo;
                    }

                    JObject zongJi = new JObject();
                    int zongCount = 0;
                    double zongWaterTotal = 0;
                    foreach (DataRow dr1 in dtlog1.Rows)
                    {
                        JObject jd1Temp = new JObject();
                        string sqlWhere = "";
                        if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
                        {
                            // The time filter applies only when both bounds are given; otherwise
                            // all dates count.
                            sqlWhere += " and 派工时间 between '" + SqlText(startTime) + "' and '" + SqlText(endTime) + "'";
                        }

                        // 漏水量 counts as a number only when ISNUMERIC, otherwise 0. Blank materials
                        // and ones containing 其他 or 其它 become '其他'. 管径 below 300 is '300以下';
                        // everything else is '300以上', which includes a null 管径, because the CASE
                        // then falls to ELSE.
                        string sql2 = "select " + bCaseType + ",count(*) as num,sum(water) as waterSum from(select *,(case when  ISNUMERIC(漏水量)=1 then cast(漏水量 as float) else 0 end) as water,(case when 材质 is null or 材质='' or 材质 like '%其他%' or 材质 like '%其它%' then '其他' else 材质 end) as kind,\r\n                                            (case when 管径<300 then '300以下' else '300以上' end) as caliber from " + DBTool.ToString(dr1["表名"]) + " where (是否删除 <> 1 or 是否删除 is null))t where 1=1 " + sqlWhere + " group by " + bCaseType + " order by " + bCaseType;
                        //存在管道口径字段和管材字段时，按管道口径和管材统计
                        if (DataBaseHelper.ExistColumn(DBTool.ToString(dr1["表名"]), "管道口径", ConnectionStringManager.GetConnString(conn), out errMsg)
                            && DataBaseHelper.ExistColumn(DBTool.ToString(dr1["表名"]), "管材", ConnectionStringManager.GetConnString(conn), out errMsg))
                        {
                            sql2 = "select " + bCaseType + ",count(*) as num,sum(water) as waterSum from(select *,(case when  ISNUMERIC(漏水量)=1 then cast(漏水量 as float) else 0 end) as water,(case when 管材 is null or 管材='' or 管材 like '%其他%' or 管材 like '%其它%' then '其他' else 管材 end) as kind,\r\n                                            (case when 管道口径<300 then '300以下' else '300以上' end) as caliber from " + DBTool.ToString(dr1["表名"]) + " where (是否删除 <> 1 or 是否删除 is null))t where 1=1 " + sqlWhere + " group by " + bCaseType + " order by " + bCaseType;
                        }

                        DataTable dt = DataBaseHelper.ExecuteDataTable(sql2, ConnectionStringManager.GetConnString(conn), out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            jo["success"] = false;
                            jo["message"] = errMsg;
                            return jo;
                        }

                        int total = 0;
                        double waterSum = 0;
                        foreach (DataRow dr2 in dt.Rows)
                        {
                            JObject obj = new JObject();
                            obj["处数"] = DBTool.ToInt(dr2["num"]);
                            obj["漏水量"] = Math.Round(DBTool.ToDouble(dr2["waterSum"]) * 100) / 100;

                            total += DBTool.ToInt(dr2["num"]);
                            waterSum += DBTool.ToDouble(dr2["waterSum"]);
                            jd1Temp[DBTool.ToString(dr2[bCaseType])] = obj;

                            // The first occurrence stores the same obj that jd1Temp holds. Later
                            // occurrences replace it with a new object rather than changing it, so
                            // the per-workflow figures stay intact.
                            if (zongJi[DBTool.ToString(dr2[bCaseType])] != null)
                            {
                                JObject tempObj = new JObject();
                                tempObj["处数"] = DBTool.ToInt(zongJi[DBTool.ToString(dr2[bCaseType])]["处数"]) + DBTool.ToInt(dr2["num"]);
                                tempObj["漏水量"] = Math.Round((DBTool.ToDouble(zongJi[DBTool.ToString(dr2[bCaseType])]["漏水量"]) + DBTool.ToDouble(dr2["waterSum"])) * 100) / 100;
                                zongJi[DBTool.ToString(dr2[bCaseType])] = tempObj;
                            }
                            else
                            {
                                zongJi[DBTool.ToString(dr2[bCaseType])] = obj;
                            }
                        }
                        JObject obj1 = new JObject();
                        obj1["处数"] = total;
                        obj1["漏水量"] = Math.Round(waterSum * 100) / 100;
                        jd1Temp["合计"] = obj1;

                        zongCount += total;
                        zongWaterTotal += waterSum;

                        if (DBTool.ToString(dr1["流程名称"]).IndexOf("暗漏") == -1)
                        {
                            jd1["明漏"] = jd1Temp;
                        }
                        else
                        {
                            jd1["暗漏"] = jd1Temp;
                        }
                    }
                    JObject zongji1 = new JObject();
                    zongji1["处数"] = zongCount;
                    zongji1["漏水量"] = Math.Round(zongWaterTotal * 100) / 100;
                    // 总计's 合计 holds the count and volume of all workflows together.
                    zongJi["合计"] = zongji1;
                    jd1["总计"] = zongJi;

                    jd[DBTool.ToString(dr["Name"])] = jd1;
                }
            }
            jo["data"] = jd;
            return jo;
        }

        /// <summary>
        /// For each repair database, or only the area's one, sums local network-renovation events
        /// by 改管原因. It reports the count and length inside the startTime–endTime window and over
        /// the whole year of startTime, plus a 总计 row.
        /// </summary>
        public static object GetPartPipeNetworkTotal(string area, string startTime, string endTime)
        {
            JObject jo = new JObject();
            jo["success"] = true;
            jo["message"] = "";
            jo["data"] = new JObject();
            JObject jd = new JObject();
            string errMsg = "";

            List<DataDict> dicts = WorkFlowSupport.getDataDict("统计配置");
            string repairConns = dicts.Find(item => item.NODENAME == "维修系统数据库").NODEVALUE;
            List<string> allConns = repairConns.Split(',').ToList();
            if (!string.IsNullOrWhiteSpace(area))
            {
                string temp = area + "_repair";
                if (allConns.IndexOf(temp) > -1)
                {
                    allConns = new List<string>() { temp };
                }
                else
                {
                    allConns = new List<string>() { };
                }                     
            }

            string sqlap = "";
            // Without a complete window, the year defaults to the current year.
            string year = DateTime.Now.ToString("yyyy");
            if(!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
            {
                // This filter restricts the whole query, so with a window set the year figures
                // num2 and long2 include only rows that also lie in the window.
                sqlap += " and 上报时间 between '" + SqlText(startTime) + "' and '" + SqlText(endTime) + "'";
                year = DateTime.Parse(startTime).ToString("yyyy");
            }

            foreach (string conn in allConns)
            {
                // The output key is the connection name before "_", i.e. the area.
                jd[conn.Split('_')[0]] = new JObject();
                JObject j1 = new JObject();

                // 长度 is summed only when ISNUMERIC, so non-numeric lengths count as 0 while their
                // rows still count as events.
                string sql = @"SELECT 改管原因,SUM(CASE WHEN 上报时间 >= '" + SqlText(startTime) + "' AND 上报时间 < '" + SqlText(endTime) + "' THEN 1 ELSE 0 END) AS num, SUM(CASE WHEN 上报时间 >= '" + year + "-01-01 00:00:00' AND 上报时间 < '" + year + "-12-31 23:59:59' THEN 1 ELSE 0 END) AS num2,sum((case when ISNUMERIC(长度) = 1 and 上报时间 >= '" + SqlText(startTime) + "' AND 上报时间 < '" + SqlText(endTime) + "' then cast(长度 as float) else 0 end)) as long,sum((case when ISNUMERIC(长度) = 1 and 上报时间 >= '" + year + "-01-01 00:00:00' AND 上报时间 < '" + year + "-12-31 23:59:59' then cast(长度 as float) else 0 end)) as long2 from 局部管网改造事件表 where 1=1 " + sqlap + " group by 改管原因 order by 改管原因";

                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.GetConnString(conn), out errMsg);

                double num = 0;
                double long1 = 0;
                double num21 = 0;
                double long21 = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    JObject obj = new JObject();
                    obj["改造工程数量"] = DBTool.ToInt(dr["num"]);
                    obj["改造管网长度"] = Math.Round(DBTool.ToDouble(dr["long"]) * 100) / 100;
                    obj["累计改造工程数量"] = DBTool.ToInt(dr["num2"]);
                    obj["累计改造管网长度"] = Math.Round(DBTool.ToDouble(dr["long2"]) * 100) / 100;
                    j1[DBTool.ToString(dr["改管原因"])] = obj;
                    num += DBTool.ToInt(dr["num"]);
                    // The total length adds the per-reason values after each was rounded to two
                    // decimals.
                    long1 += Math.Round(DBTool.ToDouble(dr["long"]) * 100) / 100;
                    num21 += DBTool.ToInt(dr["num2"]);
                    long21 += Math.Round(DBTool.ToDouble(dr["long2"]) * 100) / 100;
                }
                JObject j2 = new JObject();
                j2["改造工程数量"] = num;
                j2["改造管网长度"] = Math.Round(long1 * 100) / 100;
                j2["累计改造工程数量"] = num21;
                j2["累计改造管网长度"] = Math.Round(long21 * 100) / 100;
                j1["总计"] = j2;
                jd[conn.Split('_')[0]] = j1;
            }
            jo["data"] = jd;
            return jo;
        }

        /// <summary>
        /// Counts hotline work orders per FaultName over the completed year, with a grand total,
        /// and again for one month of that year.
        /// </summary>
        public static object GetHotlineDataTotal(string year, string month)
        {
            JObject jo = new JObject();
            jo["success"] = true;
            jo["message"] = "";
            jo["data"] = new JObject();
            JObject jd = new JObject();

            string errMsg = "";
            if (string.IsNullOrWhiteSpace(year) || string.IsNullOrWhiteSpace(month))
            {
                jo["success"] = false;
                jo["message"] = "参数缺失";
                return jo;
            }

            List<DataDict> dicts = WorkFlowSupport.getDataDict("统计配置");
            string conn = dicts.Find(item => item.NODENAME == "热线工单链接数据库IP").NODEVALUE;

            // The subquery returns only FaultName, so "select *" grouped by FaultName is valid.
            // The year is escaped twice because it sits inside the openquery literal.
            string sql = @"select *,count(*) as total from (select FaultName from openQuery([" + conn +
            @"],'select * from v_whzd_gwgd where CompleteTime 
                            between ''" + SqlText(SqlText(year)) + "-01-01 00:00:00'' and ''" + SqlText(SqlText(year)) + "-12-31 23:59:59'''))t group by FaultName order by FaultName";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                jo["success"] = false;
                jo["message"] = errMsg;
                return jo;
            }
            JObject jdd = new JObject();
            int totalNum = 0;
            foreach (DataRow row in dt.Rows)
            {
                jdd[DBTool.ToString(row["FaultName"])] = DBTool.ToInt(row["total"]);
                totalNum += DBTool.ToInt(row["total"]);
            }
            jd["年度累计"] = jdd;
            jd["合计"] = totalNum;

            //月度统计
            DateTime first = new DateTime(DBTool.ToInt(year), DBTool.ToInt(month), 1);
            // Adding a month and stepping back one day gives the month's last day; February of a
            // leap year ends on the 29th.
            DateTime end = first.AddMonths(1).AddDays(-1);
            sql = @"select *,count(*) as total from (select FaultName from openQuery([" + conn +
            @"],'select * from v_whzd_gwgd where CompleteTime 
                            between ''" + first.ToString("yyyy-MM-dd 00:00:00") + "'' and ''" + end.ToString("yyyy-MM-dd 23:59:59") + "'''))t group by FaultName order by FaultName";
            dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                jo["success"] = false;
                jo["message"] = errMsg;
                return jo;
            }
            JObject jdd1 = new JObject();
            foreach (DataRow row in dt.Rows)
            {
                jdd1[DBTool.ToString(row["FaultName"])] = DBTool.ToInt(row["total"]);
            }

            jd["月度统计"] = jdd1;
            jo["data"] = jd;
            return jo;
        }

        /// <summary>
        /// Returns, for each of two years, the twelve monthly hotline counts as a comma-separated
        /// string, optionally limited to one FaultName.
        /// </summary>
        public static object GetHotlineContrastData(string caseType, string firstYear, string secondYear)
        {
            JObject jo = new JObject();
            jo["success"] = true;
            jo["message"] = "";
            jo["data"] = new JObject();
            JObject jd = new JObject();

            string errMsg = "";

            List<DataDict> dicts = WorkFlowSupport.getDataDict("统计配置");
            string conn = dicts.Find(item => item.NODENAME == "热线工单链接数据库IP").NODEVALUE;
            if (string.IsNullOrWhiteSpace(firstYear) || string.IsNullOrWhiteSpace(secondYear))
            {
                jo["success"] = false;
                jo["message"] = "参数缺失";
                return jo;
            }

            string sqlap = "";
            if (!string.IsNullOrWhiteSpace(caseType))
            {
                sqlap += " and FaultName='" + SqlText(caseType) + "'";
            }

            // The linked-server query returns the whole view, and the year and fault filters run
            // locally on the result.
            string sql = @"select year,month ,count(*) as total from (select *,month(CompleteTime) as month,year(CompleteTime) as year from openQuery([" + 
                conn + @"],'select * from v_whzd_gwgd'))t 
                        where year in ('" + SqlText(firstYear) + "','" + SqlText(secondYear) + "')" + sqlap + " group by year,month order by year,month";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                jo["success"] = false;
                jo["message"] = errMsg;
                return jo;
            }

            // DataTable.Select uses the same quote-doubling rule, so SqlText also protects this
            // filter.
            DataRow[] dr1 = dt.Select("year='" + SqlText(firstYear) + "'");
            int[] years1 = new int[12];
            foreach (DataRow dr in dr1)
            {
                // Months index the twelve slots as month-1; months without rows stay 0, giving
                // strings like "0,0,5,…".
                years1[DBTool.ToInt(dr["month"]) - 1] = DBTool.ToInt(dr["total"]);
            }
            jd[firstYear + "年"] = string.Join(",", years1);
            DataRow[] dr2 = dt.Select("year='" + SqlText(secondYear) + "'");
            int[] years2 = new int[12];
            foreach (DataRow dr in dr2)
            {
                years2[DBTool.ToInt(dr["month"]) - 1] = DBTool.ToInt(dr["total"]);
            }
            jd[secondYear + "年"] = string.Join(",", years2);

            jo["data"] = jd;
            return jo;
        }

        /// <summary>
        /// Returns every distinct FaultName of the hotline view as one comma-separated string.
        /// </summary>
        public static object GetHotlineType()
        {
            JObject jo = new JObject();
            jo["success"] = true;
            jo["message"] = "";
            jo["data"] = new JObject();
            string errMsg = "";

            List<DataDict> dicts = WorkFlowSupport.getDataDict("统计配置");
            string conn = dicts.Find(item => item.NODENAME == "热线工单链接数据库IP").NODEVALUE;

            string sql = @"select * from openQuery([" + conn + @"],'select FaultName from v_whzd_gwgd group by FaultName')";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                jo["success"] = false;
                jo["message"] = errMsg;
                return jo;
            }

            List<string> types = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                types.Add(DBTool.ToString(dr["FaultName"]));
            }
            jo["data"] = string.Join(",", types);
            return jo;
        }

        /// <summary>
        /// Finds the generated-pipe layer and the high-risk-pipe layer of the leak database by
        /// their configured names. It joins their tables on 管线编号 and lists each pipe's length, leak
        /// density, leak count and high-density length.
        /// </summary>
        public static object GetLeakAnalysisData()
        {
            JObject jo = new JObject();
            jo["success"] = true;
            jo["message"] = "";

            JArray ja = new JArray();
            jo["data"] = ja;

            string sql = "";
            // The database name is parsed the same way as in GetGISPipeOverview, so the connection
            // string needs a lowercase "database" key followed by ";".
            string connStr = ConnectionStringManager.GetConnString("leak");
            int ipindex = connStr.IndexOf("database");
            string database = connStr.Substring(ipindex + 9, connStr.IndexOf(";", ipindex + 9) - (ipindex + 9));
            database = database.Trim('\'');

            List<DataDict> dicts = WorkFlowSupport.getDataDict("通用配置");
            string layerName = dicts.Find(item => item.NODENAME == "生成管线图层名").NODEVALUE;
            if (string.IsNullOrEmpty(layerName))
            {
                jo["success"] = false;
                jo["statusCode"] = "-1001";
                jo["message"] = "未配置生成管线图层名";
                return jo;
            }
            string errMsg = "";
            sql = "select a.FCLSID,a.Name,FType from [" + database + "].[MPDB_FCLS] a where Name = '" + layerName + "'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, connStr, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                jo["success"] = false;
                jo["statusCode"] = "-1001";
                jo["errMsg"] = errMsg;
                return jo;
            }
            // When either layer name has no feature class, the method returns success with an
            // empty list.
            if (dt.Rows.Count > 0)
            {
                string tableName1 = dt.Rows[0]["FCLSID"].ToString();

                string layerName2 = dicts.Find(item => item.NODENAME == "高危管线图层名").NODEVALUE;
                if (string.IsNullOrEmpty(layerName2))
                {
                    jo["success"] = false;
                    jo["statusCode"] = "-1001";
                    jo["message"] = "未配置高危管线图层名";
                    return jo;
                }
                sql = "select a.FCLSID,a.Name,FType from [" + database + "].[MPDB_FCLS] a where Name = '" + layerName2 + "'";
                dt = DataBaseHelper.ExecuteDataTable(sql, connStr, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    jo["success"] = false;
                    jo["statusCode"] = "-1001";
                    jo["errMsg"] = errMsg;
                    return jo;
                }
                if (dt.Rows.Count > 0)
                {
                    string tableName2 = dt.Rows[0]["FCLSID"].ToString();

                    // The inner join keeps only pipes present in both layer tables.
                    sql = @"select t.管线编号,t.管长 总长度,t.漏点密集,t.漏点数量 管线漏点个数,t1.管长 高密度漏点分布长度 from MA" + tableName1 + " t,MA" + tableName2 + @" t1
 where t.管线编号 = t1.管线编号";
                    DataTable dt2 = DataBaseHelper.ExecuteDataTable(sql, connStr, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        jo["success"] = false;
                        jo["statusCode"] = "-1002";
                        jo["errMsg"] = errMsg;
                        return jo;
                    }

                    foreach (DataRow dr2 in dt2.Rows)
                    {
                        JObject joo = new JObject();
                        joo["管线编号"] = dr2["管线编号"].ToString();
                        joo["总长度"] = dr2["总长度"].ToString();
                        joo["漏点密集"] = dr2["漏点密集"].ToString();
                        // The alias 管线漏点个数 is renamed back to 漏点数量 in the output.
                        joo["漏点数量"] = dr2["管线漏点个数"].ToString();
                        joo["高密度漏点分布长度"] = dr2["高密度漏点分布长度"].ToString();
                        ja.Add(joo);
                    }
                }
            }
            return jo;
        }

        /// <summary>
        /// Reads the work-order list stored with one high-risk pipe. Each order number is looked up
        /// in the configured leak business table of the "市区_repair" database, and the order is
        /// returned with its 坐标位置.
        /// </summary>
        public static object GetLeakDetailData(string lineCode)
        {
            JObject jo = new JObject();
            jo["success"] = true;
            jo["message"] = "";

            JArray ja = new JArray();
            jo["data"] = ja;

            string sql = "";
            string errMsg = "";
            string connStr = ConnectionStringManager.GetConnString("leak");
            string conn1 = ConnectionStringManager.GetConnString("市区_repair");
            string tableName2 = "";
            if (string.IsNullOrEmpty(lineCode))
            {
                jo["success"] = false;
                jo["statusCode"] = "-1001";
                jo["errMsg"] = "请传入管线编号";
                return jo;
            }

            int ipindex = connStr.IndexOf("database");
            string database = connStr.Substring(ipindex + 9, connStr.IndexOf(";", ipindex + 9) - (ipindex + 9));
            database = database.Trim('\'');

            List<DataDict> dicts = WorkFlowSupport.getDataDict("通用配置");

            string layerName = dicts.Find(item => item.NODENAME == "高危管线图层名").NODEVALUE;
            if (string.IsNullOrEmpty(layerName))
            {
                jo["success"] = false;
                jo["statusCode"] = "-1001";
                jo["message"] = "未配置高危管线图层名";
                return jo;
            }
            sql = "select a.FCLSID,a.Name,FType from [" + database + "].[MPDB_FCLS] a where Name = '" + layerName + "'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, connStr, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                jo["success"] = false;
                jo["statusCode"] = "-1002";
                jo["errMsg"] = errMsg;
                return jo;
            }
            if (dt.Rows.Count > 0)
            {
                tableName2 = dt.Rows[0]["FCLSID"].ToString();

                // lineCode is quote-doubled because it sits between single quotes.
                sql = @"select 工单信息 from MA" + tableName2 + " t where 管线编号 = '" + SqlText(lineCode) + "'";
                DataTable dt2 = DataBaseHelper.ExecuteDataTable(sql, connStr, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    jo["success"] = false;
                    jo["statusCode"] = "-1003";
                    jo["errMsg"] = errMsg;
                    return jo;
                }
                string table1 = dicts.Find(item => item.NODENAME == "漏点业务信息表名").NODEVALUE;
                foreach (DataRow dr2 in dt2.Rows)
                {
                    // 工单信息 is read as a byte array, decoded with the platform default encoding,
                    // and split on ','. A value that is not a byte array throws
                    // InvalidCastException, which is not caught here.
                    string work = System.Text.Encoding.Default.GetString((byte[])dr2["工单信息"]);
                    string[] works = work.Split(',');
                    foreach (string str in works)
                    {
                        sql = @"select 坐标位置 from " + table1 + @" where 工单编号 = '" + str + "'";
                        // Reassigning dt2 does not affect the outer loop, because foreach already
                        // holds the original row collection.
                        dt2 = DataBaseHelper.ExecuteDataTable(sql, conn1, out errMsg);
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            jo["success"] = false;
                            jo["statusCode"] = "-1004";
                            jo["errMsg"] = errMsg;
                            return jo;
                        }
                        JObject joo = new JObject();
                        joo["工单编号"] = str;
                        // An order with no matching record is still listed, with an empty
                        // position.
                        joo["坐标位置"] = dt2.Rows.Count > 0 ? dt2.Rows[0]["坐标位置"].ToString() : "";
                        ja.Add(joo);
                    }
                }
            }
            return jo;
        }
    }
}
