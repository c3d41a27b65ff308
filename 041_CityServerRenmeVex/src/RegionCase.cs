/*
 * Lists maintenance events from four event tables, each with start and end times taken from the
 * work-order flow table. When rings holds a polygon as JSON, only events whose "x,y" location lies
 * inside it are kept. The code tests this by casting a ray and counting edge crossings. When rings
 * is empty, all events are returned. In both paths each event number appears once, and the first
 * row read wins. A failed query sets status "1008" and returns null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;
using CityServer.RenmeVex.Model;
using Newtonsoft.Json;

namespace CityServer.RenmeVex
{
    public class RegionCase
    {

        /// <summary>
        /// 日志查询模块接口3.9 【区域案件分析】   
        /// </summary>
        /// <param name="rings"></param>
        public List<RegionAnalysisCase> GetRegionAnalysisCase(string rings, out string statusCode, out string errMsg)
        {
            if (rings != "")
            {
                // The expected form is an array of [x, y] pairs, such as
                // [[0,0],[10,0],[10,10],[0,10]].
                List<List<double>> dlarr = JsonConvert.DeserializeObject<List<List<double>>>(rings);
                // Repeating the first vertex adds a zero-length closing edge. Its two ends have
                // equal y, so it never straddles and leaves the crossing count unchanged.
                dlarr.Add(dlarr[0]);
                statusCode = "0000";
                errMsg = "";
                // UNION drops rows that are identical across tables. The LEFT JOIN can still give
                // one event several rows, one per flow-state row, and those are removed later by
                // event number.
                string sql = @"SELECT T.*, T1.开始时间, T1.结束时间 FROM (
                                 SELECT [事件名称], 坐标位置, 事件编号  FROM [管道维修事件表]
                                 WHERE [坐标位置] IS NOT NULL AND [坐标位置] <> ''AND (是否删除 = 0 OR 是否删除 IS NULL)
                                 UNION SELECT [事件名称], 坐标位置, 事件编号 FROM 局部管网改造事件表 
                                 WHERE [坐标位置] IS NOT NULL AND [坐标位置] <> ''AND (是否删除 = 0 OR 是否删除 IS NULL)
                                 UNION SELECT [事件名称], 坐标位置, 事件编号 FROM 附属设施事件表 
                                 WHERE [坐标位置] IS NOT NULL AND [坐标位置] <> ''AND (是否删除 = 0 OR 是否删除 IS NULL)
                                 UNION SELECT [事件名称], 坐标位置, 事件编号 FROM 暗漏维修事件表 
                                 WHERE [坐标位置] IS NOT NULL AND [坐标位置] <> ''AND (是否删除 = 0 OR 是否删除 IS NULL))T 
                                 LEFT JOIN 工单流程状态表 T1 ON T.事件编号 = T1.事件编号";
                DataTable oTable = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.PatrolConnectionString, out errMsg);
                // On failure the method leaves this if and returns null below, with the helper's
                // error text in errMsg.
                if (oTable == null || errMsg != "")
                {
                    statusCode = "1008";
                }
                else
                {
                    List<RegionAnalysisCase> list = new List<RegionAnalysisCase>();
                    int boundVert = dlarr.Count;
                    List<string> eveNo = new List<string>();
                    for (int j = 0; j < oTable.Rows.Count; j++)
                    {
                        RegionAnalysisCase rac = new RegionAnalysisCase();
                        // The location is read as "x,y". The first two parts become the point's
                        // coordinates.
                        string[] locStr = oTable.Rows[j]["坐标位置"].ToString().Split(',');
                        string str1 = locStr[0];
                        string str2 = locStr[1];
                        double i_x = Convert.ToDouble(str1);
                        double i_y = Convert.ToDouble(str2);

                        int intersectCount = 0;//cross points count of x  
                        // j1 trails i, starting at the last vertex, so every edge (j1, i) is
                        // visited once. An edge counts when it straddles the point's y and crosses
                        // that height to the right of the point. Take the square above and the
                        // point (5,5): the right edge crosses at x=10, which is greater than 5, so
                        // it counts. The left edge crosses at x=0, which does not. The count is 1.
                        for (int i = 0, j1 = boundVert - 1; i < boundVert; j1 = i++)
                        {
                            if (((dlarr[i][1] > i_y) != (dlarr[j1][1] > i_y)) && (i_x < (dlarr[j1][0] - dlarr[i][0]) * (i_y - dlarr[i][1]) / (dlarr[j1][1] - dlarr[i][1]) + dlarr[i][0]))
                            {
                                intersectCount++;
                            }
                        }
                        // An odd count means the point is inside, so (5,5) is kept. The point
                        // (15,5) has 0 crossings and is skipped.
                        if (intersectCount % 2 != 0)
                        {
                            // A repeated event has the same location, so it passes this test
                            // again. Here only its first row is kept.
                            if (!eveNo.Contains(oTable.Rows[j]["事件编号"].ToString()))
                                eveNo.Add(oTable.Rows[j]["事件编号"].ToString());
                            else
                            {
                                continue;
                            }
                            rac.caseName = DBTool.ToString(oTable.Rows[j]["事件名称"]);
                            rac.caseNo = DBTool.ToString(oTable.Rows[j]["事件编号"]);
                            rac.location = DBTool.ToString(oTable.Rows[j]["坐标位置"]);
                            rac.startTime = DBTool.ToString(oTable.Rows[j]["开始时间"]);
                            rac.endTime = DBTool.ToString(oTable.Rows[j]["结束时间"]);
                            list.Add(rac);
                        }
                    }
                    return list;
                }
                return null;
            }
            else
            {
                // With no polygon, every event from the query is returned. rings must be exactly
                // "" to reach this path.
                statusCode = "0000";
                errMsg = "";
                string sql = @"SELECT T.*, T1.开始时间, T1.结束时间 FROM (
                                 SELECT [事件名称], 坐标位置, 事件编号  FROM [管道维修事件表]
                                 WHERE [坐标位置] IS NOT NULL AND [坐标位置] <> ''AND (是否删除 = 0 OR 是否删除 IS NULL)
                                 UNION SELECT [事件名称], 坐标位置, 事件编号 FROM 局部管网改造事件表 
                                 WHERE [坐标位置] IS NOT NULL AND [坐标位置] <> ''AND (是否删除 = 0 OR 是否删除 IS NULL)
                                 UNION SELECT [事件名称], 坐标位置, 事件编号 FROM 附属设施事件表 
                                 WHERE [坐标位置] IS NOT NULL AND [坐标位置] <> ''AND (是否删除 = 0 OR 是否删除 IS NULL)
                                 UNION SELECT [事件名称], 坐标位置, 事件编号 FROM 暗漏维修事件表 
                                 WHERE [坐标位置] IS NOT NULL AND [坐标位置] <> ''AND (是否删除 = 0 OR 是否删除 IS NULL))T 
                                 LEFT JOIN 工单流程状态表 T1 ON T.事件编号 = T1.事件编号";
                DataTable oTable = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.PatrolConnectionString, out errMsg);
                if (oTable == null || errMsg != "")
                {
                    statusCode = "1008";
                }
                else
                {
                    List<RegionAnalysisCase> list = new List<RegionAnalysisCase>();
                    List<string> eveNo = new List<string>();
                    foreach (DataRow oRow in oTable.Rows)
                    {
                        // This is the same first-row-wins dedupe by event number as in the polygon
                        // path.
                        if (eveNo.Contains(oRow["事件编号"].ToString()))
                            continue;
                        eveNo.Add(oRow["事件编号"].ToString());
                        RegionAnalysisCase rac = new RegionAnalysisCase();
                        rac.caseName = DBTool.ToString(oRow["事件名称"]);
                        rac.caseNo = DBTool.ToString(oRow["事件编号"]);
                        rac.location = DBTool.ToString(oRow["坐标位置"]);
                        rac.startTime = DBTool.ToString(oRow["开始时间"]);
                        rac.endTime = DBTool.ToString(oRow["结束时间"]);
                        list.Add(rac);
                    }
                    return list;
                }
                return null;
            }

        }
    }
}
