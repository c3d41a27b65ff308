/*
 * Builds summary figures for a dashboard from three sources. The first is six monthly patrol
 * results from the patrol module. The second is per-type totals of work-order retrofits read from
 * SQL. The third is pipe statistics for each administrative area. QueryName reads area polygons
 * from a GIS map service and, for each polygon, runs SimpleStatistics twice and an equipment query
 * against a fixed service. It then merges the serialized results into the 资产汇总表 table with
 * needSync set to 0. GetCollectData reads back the rows whose needSync is 0 and turns the stored
 * JSON into FeatureSet objects. Status codes use "0000" for success and "-1001" for a caught
 * failure.
 */
using CityServer.DataTypes;
using CityServer.IntegratedServer;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.MapServer.supportClasses;
using MapGISCitySvr_Patrol_Standard.Entity;
using Newtonsoft.Json;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CityServer.Maintenance.Zallato.DAL
{
    public class OneMap
    {
        /// <summary>
        /// Returns six entries, one per consecutive month, each holding online count, arrival rate,
        /// patrol mileage and month number. statusCode and errMsg are always "0000" and empty, so
        /// failures inside the loop surface as exceptions.
        /// </summary>
        public List<LineAnalysis> GetOneMapLineAnalysis(string dateFrom,string dateTo, string userID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<LineAnalysis> list = new List<LineAnalysis>();
            ResultsEx<PersonnelWorkSumInfo> personWork;
            ResultsEx<TaskStatisticalSum> taskWork;

            LineAnalysis lineAnalysis;
            for (int i = 0; i < 6; i++)
            {
              DateTime  dateFromTime=new DateTime();
                DateTime dateToTime = new DateTime();
                // Both ends of every window are parsed from dateFrom. If parsing fails, TryParse
                // leaves DateTime.MinValue, and the windows then start from that value.
                DateTime.TryParse(dateFrom, out dateFromTime);
                DateTime.TryParse(dateFrom, out dateToTime);
                // Window i covers calendar month i after the start. With i = 2, the start moves
                // forward two months and the end is the start plus three months minus one second,
                // so the end is inclusive to the second.
                if (i == 0)
                {
                    dateToTime = dateToTime.AddMonths(1).AddSeconds(-1);
                  
                }
                else
                {
                    dateFromTime = dateFromTime.AddMonths(i);
                    dateToTime = dateToTime.AddMonths(i + 1).AddSeconds(-1);
                }

                lineAnalysis = new LineAnalysis();
                // Both reports receive the window as DateTime.ToString() text, which is formatted
                // with the current culture. Every other filter argument is empty, and only the
                // personnel report is filtered by userID.
                personWork= MapGISCitySvr_Patrol_Standard.Module.MyPlan.PersonnelWorkReportByStation("", dateFromTime.ToString(), dateToTime.ToString(), "",userID,"", "", "", "", "");
                taskWork= MapGISCitySvr_Patrol_Standard.Module.MyPlan.TaskStatisticalReport("", "", "",dateFromTime.ToString(), dateToTime.ToString(), "", "", "", "", "");

                // Only the first element of each report result is read. The online figure is the
                // number of entries in its list, not a value taken from the report.
                lineAnalysis.online = personWork.getMe[0].list.Count;
               
                lineAnalysis.arriveRate =taskWork.getMe[0].arriveRateSum;
                lineAnalysis.patrolMileage = personWork.getMe[0].onLineRoadSumAllTotal;
                // month records only the month number, so windows from different years cannot be
                // told apart by this field alone.
                lineAnalysis.month = dateFromTime.Month;
                list.Add(lineAnalysis);
            }
            return list;
        }

        /// <summary>
        /// Returns null, not an empty list, when the query yields no table or no rows; callers must
        /// handle both outcomes. errMsg carries whatever ExecuteDataTable reported.
        /// </summary>
        public List<Transform> GetTransformAnalysis(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<Transform> list = new List<Transform>();
            Transform transform;
            // Rows flagged with ISDELETE = 1 are excluded, while NULL flags count as live.
            // count(PRODUCENAME) counts only non-null names per PROTYPES group.
            DataTable dt= CityServer.Lawer.DataBaseHelper.ExecuteDataTable(@"select PROTYPES, count(PRODUCENAME) as typeNum,  sum(PEOPLENUM)as peopleNum, sum(MONEY)as money from 工单改造情况表 where ISDELETE is null or ISDELETE <> 1 group by PROTYPES ", out errMsg);
            if (dt == null || dt.Rows.Count < 1)
            {
                return null;
            }
            foreach (DataRow dr in dt.Rows)
            {
                transform = new Transform();
                // All four values are passed to the client as strings, including the numeric sums.
                transform.money = DBTool.ToString(dr["money"]);
                transform.peopleNum = DBTool.ToString(dr["peopleNum"]);
                transform.typeNum = DBTool.ToString(dr["typeNum"]);
                transform.name = DBTool.ToString(dr["PROTYPES"]);
                list.Add(transform);
            }
            return list;
        }
        /// <summary>
        /// 获取行政区面要素，做预先汇总
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <returns></returns>
        public string QueryName(string mapServerName, string layerId)
        {
            try
            {
                //查询图层信息//获取到服务信息
                MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
              LayerDetails ld = msi.GetLayerDetails(int.Parse(layerId));
                //按名称筛选字段列表
                List<Field> flds = GISServerK9ClientUtils.GetFieldsByFilter("",ld.fields);
                // The empty where clause asks for all features of the layer, each of which is then
                // processed as one area.
                List<Feature> features= (new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP())).AttQuery(
               msi.mapName, int.Parse(layerId),
               ld.geometryType,
               "", flds, null, null, true);
                if (features == null || features.Count == 0)
                {
                    return null;
                }
              
                foreach (Feature item in features)
                {
                    string cityName = "";
                   // Layer "0" names its areas through the 行政区 attribute; every other layer uses
                   // 乡镇. That name becomes the merge key companyName.
                   if(layerId == "0")
                    {
                        cityName = DBTool.ToString(item.attributes["行政区"]);
                    }
                    else
                    {
                        cityName = DBTool.ToString(item.attributes["乡镇"]);
                    }
                    
                    // The area geometry is serialized to JSON once. The same text is used as the
                    // spatial filter for each statistic and stored in the geometry column.
                    string geometry = JsonConvert.SerializeObject(item.geometry);
                    //材质统计
                    FeatureSet materialStatisticInfo = new FeatureSet() { features = new List<Feature>() };
                    //管径统计
                    FeatureSet diameterStatisticInfo = new FeatureSet() { features = new List<Feature>() };
                    //资产补录
                    FeatureSet equipmentCollectInfo = new FeatureSet() { features = new List<Feature>() };

                    // The statistics always run against service "wjgwx", layer 1, summing 管长. The
                    // first run groups by 管材 and the second by 管径.
                    string statMapServerName = "wjgwx";
                    string statLayerId = "1";
                    string statisticField = "管长";
                    string statisticType = "sum";
                    string groupField = "管材";
                    // The geometry type passed along is that of the area layer, because it
                    // describes the filter polygon, not the statistics layer.
                    string geometryType = ld.geometryType;
                    string where = "";
                    materialStatisticInfo = SimpleStatistics(statMapServerName, statLayerId, statisticField, statisticType, groupField, geometry, geometryType, where);
                    
                    groupField = "管径";
                    diameterStatisticInfo = SimpleStatistics(statMapServerName, statLayerId, statisticField, statisticType, groupField, geometry, geometryType, where);

                    // Equipment collection failures are swallowed, which leaves
                    // equipmentCollectInfo as the empty set created above.
                    try
                    {
                        //根据工区获取设备统计
                        MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(statMapServerName);
                        // This client is built from the area service name and the client IP. The
                        // service info it queries comes from the statistics service.
                        QueryOperClient clientQ = new QueryOperClient(mapServerName, ClientInfo.GetClientIP());
                        Geometry geo = GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType);
                        equipmentCollectInfo = clientQ.EquipmentCollect(
                       mapService.mapName,
                       int.Parse(statLayerId),geo,
                        geometryType);
                    }
                    catch (Exception)
                    {
                    }
                    //插入数据库
                    SqlParameter[] sps = new SqlParameter[]
                    {
                        new SqlParameter("@materialStatisticInfo", JsonConvert.SerializeObject(materialStatisticInfo)),
                        new SqlParameter("@diameterStatisticInfo", JsonConvert.SerializeObject(diameterStatisticInfo)),
                        new SqlParameter("@equipmentCollectInfo", JsonConvert.SerializeObject(equipmentCollectInfo)),
                        new SqlParameter("@companyName", cityName ?? ""),
                        new SqlParameter("@geometry", geometry ?? ""),
                        new SqlParameter("@mapServerName", mapServerName ?? ""),
                        new SqlParameter("@layerId", layerId ?? "")
                    };
                    // The MERGE has only a WHEN MATCHED branch, so it updates an existing row with
                    // the same companyName and never inserts a new one.
                    string sql = @"merge into 资产汇总表 local
                             using(
                                select @companyName companyName,
                                    @materialStatisticInfo materialStatisticInfo,@diameterStatisticInfo diameterStatisticInfo,@equipmentCollectInfo equipmentCollectInfo, 0 needSync 
                             ) remote
                            on  remote.companyName = local.companyName
                            when matched then update set";
                    // Only non-empty result sets are added to the SET list, so an empty statistic
                    // does not overwrite stored data. Each fragment ends with a comma, and the
                    // fixed tail below closes the list.
                    bool isExecute = false;
                    if (materialStatisticInfo.features != null && materialStatisticInfo.features.Count > 0)
                    {
                        sql += " materialStatisticInfo = remote.materialStatisticInfo,";
                        isExecute = true;
                    }
                    if (diameterStatisticInfo.features != null && diameterStatisticInfo.features.Count > 0)
                    {
                        sql += " diameterStatisticInfo = remote.diameterStatisticInfo,";
                        isExecute = true;
                    }
                    if (equipmentCollectInfo.features != null && equipmentCollectInfo.features.Count > 0)
                    {
                        sql += "equipmentCollectInfo = remote.equipmentCollectInfo,";
                        isExecute = true;
                    }
                    // When all three sets are empty, no statement runs for this area and the loop
                    // moves on.
                    if (isExecute)
                    {
                        sql = sql +"geometry = @geometry,mapServerName = @mapServerName,layerId = @layerId, needSync = remote.needSync;";
                        try
                        {
                            string id;
                            CityServer.Lawer.DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString, sps, out id);
                            // A non-blank scalar ends the whole method at once, and any later
                            // areas are not processed.
                            if (!string.IsNullOrWhiteSpace(id))
                            {
                                return id;
                            }
                        }
                        catch (Exception ex)
                        {
                            return ex.Message;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                return ex.Message;
            }
          

            return null;
        }

        /// <summary>
        /// Returns grouped statistics for features inside the geometry. Any exception is swallowed,
        /// so the caller receives either an empty FeatureSet or whatever had been filled in before
        /// the failure.
        /// </summary>
        public static FeatureSet SimpleStatistics(string mapServerName, string layerId, string statisticField, string statisticType, string groupField, string geometry, string geometryType, string where)
        {
            FeatureSet featureSet = new FeatureSet();
            //按名称获取到服务信息
            try
            {
                MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
                //获取到图层的信息
                LayerDetails ld = msi.GetLayerDetails(int.Parse(layerId));

                // The server call expects a numeric code: "3" for a sum and "1" for a count. Any
                // other value throws, and the catch below absorbs that exception.
                if (statisticType == "sum" || statisticType == "求和")
                {
                    statisticType = "3";
                }
                else if (statisticType == "count" || statisticType == "计数")
                {
                    statisticType = "1";
                }
                else
                {
                    throw new Exception("简单统计只支持计数与求和的统计");
                }

                // The group field's definition is taken from the layer metadata. Find returns null
                // when no field of that name exists.
                Field field = ld.fields.Find(f =>
                {
                    return f.name == groupField;
                });

                StatOperClient clientS = new StatOperClient(
                msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
                Geometry geom = GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType);

                featureSet = clientS.TotalStat(
                   msi.mapName, int.Parse(layerId), geom, geometryType, where, statisticField, statisticType, groupField, ld.geometryType);
                //读取一次字段
                featureSet.layerId = ld.id;
                featureSet.layerName = ld.name;

                // The first result column is replaced with the layer's field definition for the
                // group field. The loop below reads the group value from column 0 and the
                // statistic from column 1.
                featureSet.fields[0] = field;

                double infactCount = 0;
                List<Feature> unSure = new List<Feature>();
                foreach (Feature item in featureSet.features)
                {
                    // Rows with an empty group value are collected and their statistics added up.
                    // Each value is parsed with double.Parse, so non-numeric text throws.
                    if (item.attributes[featureSet.fields[0].name].ToString() == "")
                    {
                        infactCount += double.Parse(item.attributes[featureSet.fields[1].name].ToString());
                        unSure.Add(item);
                    }
                }
                //合并为不明确的统计数量
                if (unSure.Count > 1)
                {
                    unSure[0].attributes[featureSet.fields[1].name] = infactCount;
                    for (int i = 1; i < unSure.Count; i++)
                    {
                        featureSet.features.Remove(unSure[i]);
                    }
                }
            }
            catch (Exception)
            {

            }
            return featureSet;

        }

        /// <summary>
        /// Reads every summary row still marked needSync = 0. A null table or a bad JSON cell lands
        /// in the catch, which sets success false and status "-1001". Rows added before the failure
        /// stay in data.
        /// </summary>
        public ProductResults<SummaryData> GetCollectData()
        {
            string errMsg = "";
            ProductResults<SummaryData> products = new ProductResults<SummaryData>();
            try
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from 资产汇总表 where needSync = 0",out errMsg);
                var tableRows = dt.Rows;
                foreach (DataRow item in tableRows)
                {
                    SummaryData sd = new SummaryData();
                    // A DBNull cell converts to an empty string, so that column's FeatureSet is
                    // left unset rather than deserialized.
                    string materialStatisticInfo = item["materialStatisticInfo"].ToString();
                    string diameterStatisticInfo = item["diameterStatisticInfo"].ToString();
                    string equipmentCollectInfo = item["equipmentCollectInfo"].ToString();
                    
                    sd.mapServerName = item["mapServerName"].ToString();
                    sd.layerId = item["layerId"].ToString();
                    sd.companyName = item["companyName"].ToString();
                    if (!string.IsNullOrEmpty(materialStatisticInfo))
                    {
                        sd.materialStatisticInfo = JsonConvert.DeserializeObject<FeatureSet>(item["materialStatisticInfo"].ToString());
                    }
                    if (!string.IsNullOrEmpty(diameterStatisticInfo))
                    {
                        sd.diameterStatisticInfo = JsonConvert.DeserializeObject<FeatureSet>(item["diameterStatisticInfo"].ToString());
                    }
                    if (!string.IsNullOrEmpty(equipmentCollectInfo))
                    {
                        sd.equipmentCollectInfo = JsonConvert.DeserializeObject<FeatureSet>(item["equipmentCollectInfo"].ToString());
                    }
                    products.data.Add(sd);

                }
            }
            catch (Exception ex)
            {
                products.success = false;
                products.statusCode = "-1001";
                products.errMsg = ex.Message;
                return products;
            }
            products.success = true;
            products.statusCode = "0000";
            return products;
        }
    }
}
