/*
 * Builds three summary reports, each as a JSON object with success, errMsg and a data array,
 * returned as a UTF-8 JSON text response through the current WCF web operation context. The two
 * counting methods run one SQL query and count the rows in memory with DataTable.Select, once per
 * category. The third method loops over station groups and copies each station's figures from two
 * MyPlan reports. A time filter is added only when both bounds are non-blank; otherwise every row
 * is counted. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CityServer.Lawer;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using Robot;
using MapGISCitySvr_Patrol_Standard.Entity;
using MapGISCitySvr_Patrol_Standard.Module;
using DbPara = CityServer.Lawer.DbPara;

namespace CityServer.TorroTia.DAL
{
    public class SummaryOper
    {
        public Message GetEventCountByType(string startTime, string endTime, string eventType)
        {
            JObject result = new JObject();
            result["success"] = true;
            result["errMsg"] = "";

            // Rows whose 是否删除 is NULL are kept on purpose, because a plain <> '1' comparison in
            // SQL would drop NULL rows.
            string eventSql = "select ID,事件类型 from 巡检维修事件表 where (是否删除 is NULL or 是否删除 <> '1')";

            
            if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
            {
                // Each bound has its single quotes doubled so it stays one SQL string literal, and
                // both bounds are inclusive.
                eventSql += " and 上报时间 >= '" + startTime.Replace("'", "''") + "' and 上报时间 <= '" + endTime.Replace("'", "''") + "'";
            }


            //获取事件类型
            List<DataDict> dataDicts = WorkFlowSupport.getDataDict("维修工单上报类型");
            // The filtered table is loaded once, and every dictionary value is counted against it
            // in memory.
            DataTable dt_event = DataBaseHelper.ExecuteDataTable(eventSql, new DbPara[0]);
            JArray data = new JArray();
            for (int i = 0; i < dataDicts.Count; i++)
            {
                JObject record = new JObject();
                record["name"] = dataDicts[i].NODEVALUE;

                // Select matches the dictionary value exactly, so a type with no rows gives 0 and
                // rows whose type is not in the dictionary are never counted. For example,
                // dictionary [A, B] with rows A, A, C gives A:2 and B:0.
                record["count"] = dt_event.Select("事件类型 = '" + dataDicts[i].NODEVALUE + "'").Length;

                data.Add(record);
            }

            result["data"] = data;

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        public Message GetCaseCountByArea(string startTime, string endTime, string eventType)
        {
            JObject result = new JObject();
            result["success"] = true;
            result["errMsg"] = "";

            //表里已存在重复案件编号
            string case_sql = "(SELECT *  FROM (SELECT\r\n"
                            + "                                    *, Row_Number() OVER(\r\n"
                            + "                                        partition BY landEx.案件编号\r\n"
                            + "                                        ORDER BY\r\n"
                            + "                                            landEx.ID0 DESC\r\n"
                            + "                                    ) AS b\r\n"
                            + "                                FROM  LANDFLOWGLOB landEx\r\n"
                            + "                                where (历史标志 = 1 and 已办事件 IS NOT NULL)\r\n"
                            + "                                      or (历史标志 = 0 and 已办事件 IS NULL)\r\n"
                            + "                                      or (历史标志 = 16 and 已办事件 is NULL)\r\n"
                            + "                                ) t21 where b = 1) ";

            // The inner query numbers the rows of each 案件编号 by descending ID0 and keeps only b =
            // 1. Each case number therefore joins once, through its highest-ID0 row, and only rows
            // matching one of the three 历史标志/已办事件 combinations take part.
            string eventSql = "select A.ID,A.事件区域 from 巡检维修事件表 A join 工单流程状态表 B on A.事件编号 = B.事件编号 \r\n"
                            + "                            join (" + case_sql + ") C on B.工单编号 = C.案件编号";

            if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
            {
                // The time filter is appended to the last join's ON condition. Because this is an
                // inner join, it still removes events whose case 承办时间 falls outside the range.
                eventSql += " and C.承办时间 >= '" + startTime.Replace("'", "''") + "' and C.承办时间 <= '" + endTime.Replace("'", "''") + "'";
            }

            DataTable dt_event = DataBaseHelper.ExecuteDataTable(eventSql, new DbPara[0]);

            JArray data = new JArray();
            //城区
            JObject record1 = new JObject();
            record1["name"] = "城区";
            // Only the two fixed area values are counted, so rows with any other or NULL 事件区域
            // appear in neither total.
            record1["count"] = dt_event.Select("事件区域 = '城区'").Length;

            data.Add(record1);

            //乡镇
            JObject record2 = new JObject();
            record2["name"] = "乡镇";
            record2["count"] = dt_event.Select("事件区域 = '乡镇'").Length;

            data.Add(record2);

            result["data"] = data;

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        public Message GetPatrolData(string startTime, string endTime)
        {
            JObject result = new JObject();
            result["success"] = true;
            result["errMsg"] = "";

            // In LIKE, the _ matches any single character, so this selects names containing 站点
            // followed by at least one character, except the group named exactly 站点_全部.
            string station_sql = "select * from flow_groups where 名称 like '%站点_%' and 名称 <> '站点_全部'";

            DataTable dt_station = DataBaseHelper.ExecuteDataTable(station_sql, new DbPara[0]);

            JArray data = new JArray();
            foreach (DataRow rowStation in dt_station.Rows)
            {
                JObject record = new JObject();

                string stationName = DBTool.ToString(rowStation["名称"]);

                record["name"] = stationName;

                //巡检路程总里程
                ResultsEx<PersonnelWorkSumInfo> personRes = MyPlan.PersonnelWorkReportByStation(stationName, startTime, endTime, "", "", "", "", "", "", "");
                // Only the first element of each report result is read, so both reports must
                // return at least one row for the station.
                record["onLineRoadSumAllTotal"] = personRes.getMe[0].onLineRoadSumAllTotal;

                //计划任务-到位率和反馈率
                ResultsEx<TaskStatisticalSum> statisRes = MyPlan.TaskStatisticalReport("", "", stationName, startTime, endTime, "", "", "", "", "");
                // The rates are percentages rounded to two places. For example, 45 arrived out of
                // 60 total gives 45 * 100 / 60 = 75.
                record["arriveRate"] = Math.Round((DBTool.ToDouble(statisRes.getMe[0].arriveNumSum) * 100) / DBTool.ToDouble(statisRes.getMe[0].totalNumSum), 2);
                record["feedbackRate"] = Math.Round((DBTool.ToDouble(statisRes.getMe[0].feedbackNumSum) * 100) / DBTool.ToDouble(statisRes.getMe[0].feedbackTotalNumSum), 2);

                //巡检线路长度与未巡线路长度
                record["coverLineLengthSum"] = Math.Round(DBTool.ToDouble(statisRes.getMe[0].coverLineLengthSum), 2);
                record["totalLineLengthSum"] = Math.Round(DBTool.ToDouble(statisRes.getMe[0].totalLineLengthSum), 2);
                // The uncovered length is computed from the unrounded values and only then
                // rounded. For example, 12.5 - 10.25 gives 2.25.
                record["unCoverLineLengthSum"] = Math.Round(DBTool.ToDouble(statisRes.getMe[0].totalLineLengthSum) - DBTool.ToDouble(statisRes.getMe[0].coverLineLengthSum), 2);

                data.Add(record);
            }

            result["data"] = data;

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
    }
}
