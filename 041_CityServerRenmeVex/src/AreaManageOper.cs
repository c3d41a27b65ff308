/*
 * Merges the secondary patrol areas whose IDs are listed in a comma-separated string into one new
 * top-level area, then files copies of those areas and their key points beneath it. The source
 * areas and their key points are read first. The new area's polygon, summed area and station list
 * are built from the source rows. Its identity becomes the ParentID of a copy of each source area,
 * and each copy's identity becomes the AreaID of copies of that source's key points. Results come
 * back through statusCode ("0000" or "1001") and errMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Peldavia.MapGISCitySvr.JN;
using Robot;
using TordaNia;
using Peldavia.MapGISCitySvr.JN.MapService;

namespace CityServer.RenmeVex
{
    public class AreaManageOper
    {
        /// <summary>
        /// Doubles each single quote so the value cannot close the quoted SQL literal it is placed
        /// in; null becomes an empty string.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return (value ?? "").Replace("'", "''");
        }
        public void setAreaMergeInfo(string areaName, string changeId, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // Leading and trailing commas are dropped, so ",12,15," becomes "12,15" before the
            // format check.
            changeId = changeId.Trim(',');

            // Only digit groups joined by single commas pass, which is what lets changeId be
            // pasted unquoted into the IN lists below; an empty string fails the match.
            if (!Regex.IsMatch(changeId, @"^\d+(,\d+)*$"))
            {
                statusCode = "1001";
                errMsg = "区域编号格式错误:" + changeId;
                return;
            }

            string safeAreaName = (areaName ?? "").Replace("'", "''");

            #region 
            int area1 = 0;
            string  area_polygon = "{\"rings\":[";
            string station = "";
            List<string> ll_station = new List<string>();

            // Key points for all source areas are loaded in one query before anything is inserted,
            // then filtered per area inside the copy loop.
            string sql5 = "select * from CIV_PATROL_KEYPOINT where AreaID in (" + changeId + ")";
            System.Data.DataTable dt5 = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql5, ref errMsg);
            if (errMsg != "")
            {

                statusCode = "1001";
                errMsg = "获取二级区域关键点失败:" + errMsg;
                return;
            }


            string sql = "select * from CIV_PATROL_AREA where AreaType = 1 and ID in (" + changeId + ")";
            System.Data.DataTable dt_area = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (errMsg != "")
            {

                statusCode = "1001";
                errMsg = "获取二级区域信息失败:" + errMsg;
                return;
            }
            // When the table has the 巡检 column, the new area sets it to 1; otherwise the insert
            // leaves it out.
            bool isEvent = Robot.DatabaseHelper.Instance.ExistColumn("CIV_PATROL_AREA", "巡检", ref errMsg);
            foreach (DataRow dr in dt_area.Rows)
            {
                // Expects AreaPolygon shaped like {"rings":[[...]]}: the text after the first
                // colon, up to any second colon, is taken. Its first '[' and last three characters
                // "]]}" are removed and "]" is added back, leaving one ring plus a comma. Two
                // source areas with rings R1 and R2 give {"rings":[R1,R2]}.
                string strPolygon = CityServer.Lawer.DBTool.ToString(dr["AreaPolygon"]).Split(':')[1];

                area_polygon += strPolygon.Substring(1, strPolygon.Length - 1).Substring(0, strPolygon.Substring(1, strPolygon.Length - 1).Length - 3) + "],";
                area1 += CityServer.Lawer.DBTool.ToInt(dr["Area"]);

                station += CityServer.Lawer.DBTool.ToString(dr["station"]).Trim(',') + ",";
            }

            area_polygon = area_polygon.Trim(',');
            area_polygon += "]}";

            station = station.Trim(',');

            // Stations of all source rows are split and deduplicated in first-seen order. For
            // example ",3,5," and ",5,7," give "3,5,7", which is stored wrapped in commas as
            // ",3,5,7,".
            string[] arr_station = station.Split(',');
            for (int i = 0; i < arr_station.Length; i++)
            {
                if (!ll_station.Contains(arr_station[i]))
                {
                    ll_station.Add(arr_station[i]);
                }
            }

            string station1 = "";

            for (int i = 0; i < ll_station.Count; i++)
            {

                station1 += ll_station[i] + ",";
            }

            station1 = station1.Trim(',');

            if (isEvent)
            {
                sql = string.Format(@"insert into CIV_PATROL_AREA(name,AreaPolygon,AreaType,ParentID,IsExist,Area,station,巡检) 
                                          values('{0}','{1}',0,0,1,'{2}',',{3},',1)
                     select @@IDENTITY;", safeAreaName, EscapeSqlLiteral(area_polygon), area1, EscapeSqlLiteral(station1));
            }
            else
            {

                sql = string.Format(@"insert into CIV_PATROL_AREA(name,AreaPolygon,AreaType,ParentID,IsExist,Area,station) 
                                          values('{0}','{1}',0,0,1,'{2}',',{3},')
                     select @@IDENTITY;", safeAreaName, EscapeSqlLiteral(area_polygon), area1, EscapeSqlLiteral(station1));
            }

            
            // The trailing select @@IDENTITY returns the new row's identity, which becomes
            // ParentID for the copies below.
            object parentID = Robot.DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg);
            #endregion

            #region
            if (errMsg != "")
            {

                statusCode = "1001";
                errMsg = "创建新区域失败:" + errMsg;
                return;
            }
            else
            {
                // Each source area is copied with its fields unchanged except ParentID. Failures
                // here and for key points only change errMsg and the loop goes on, so statusCode
                // stays "0000".
                foreach (DataRow dr in dt_area.Rows)
                {
                    sql = string.Format(@"insert into CIV_PATROL_AREA(Name,PathPolygon,AreaPolygon,AreaType,station,UserIDs,UserNames,ParentID,IsExist,Area,PipeLen,CoverPipeLen) 
                                          values('{0}','{1}','{2}',
                                                  {3},'{4}','{5}',
                                                 '{6}',{7},1,'{8}','{9}',
                                                 '{10}') select @@IDENTITY;", EscapeSqlLiteral(CityServer.Lawer.DBTool.ToString(dr["Name"])), EscapeSqlLiteral(CityServer.Lawer.DBTool.ToString(dr["PathPolygon"])), EscapeSqlLiteral(CityServer.Lawer.DBTool.ToString(dr["AreaPolygon"])),
        CityServer.Lawer.DBTool.ToString(dr["AreaType"]), EscapeSqlLiteral(CityServer.Lawer.DBTool.ToString(dr["station"])), EscapeSqlLiteral(CityServer.Lawer.DBTool.ToString(dr["UserIDs"])),
        EscapeSqlLiteral(CityServer.Lawer.DBTool.ToString(dr["UserNames"])), CityServer.Lawer.DBTool.ToInt(parentID), EscapeSqlLiteral(CityServer.Lawer.DBTool.ToString(dr["Area"])), EscapeSqlLiteral(CityServer.Lawer.DBTool.ToString(dr["PipeLen"])),
        EscapeSqlLiteral(CityServer.Lawer.DBTool.ToString(dr["CoverPipeLen"])));

                    object areaID = Robot.DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg);
                    if (errMsg != "")
                    {

                        errMsg =  "二级区域" + CityServer.Lawer.DBTool.ToString(dr["Name"]) + "同步失败," + errMsg;
                    }

                    DataRow[] drr = null;

                    try
                    {
                        // A failing Select is swallowed, leaving drr null so this area's key
                        // points are skipped.
                        drr = dt5.Select(string.Format(" AreaID = {0}", CityServer.Lawer.DBTool.ToInt(dr["ID"])));
                    }
                    catch
                    {

                    }

                    if (drr != null)
                    {
                        if (drr.Length > 0)
                        {
                            foreach (DataRow dr1 in drr)
                            {
                                // Each copied key point is linked to the new copy's ID and takes
                                // the merged area's name, not the source area's.
                                sql = string.Format(@"insert into CIV_PATROL_KEYPOINT(Geometry,AreaID,AreaName,Class,LayerName,Remark) 
                                                  values('{0}',{1},'{2}',1,'关键点','{3}')", EscapeSqlLiteral(CityServer.Lawer.DBTool.ToString(dr1["Geometry"])),
                     CityServer.Lawer.DBTool.ToInt(areaID), safeAreaName, EscapeSqlLiteral(CityServer.Lawer.DBTool.ToString(dr1["Remark"])));

                                int iresult = Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql);

                                // Zero or fewer rows affected counts as a failure; the message is
                                // appended so several can accumulate.
                                if (iresult <= 0)
                                {
                                    errMsg += "关键点 " + CityServer.Lawer.DBTool.ToString(dr1["Geometry"]) + "插入失败,";

                                }
                            }

                        }

                    }
                }
            }
            #endregion            
        }
    }
}
