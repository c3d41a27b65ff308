/*
 * Reads and writes patrol areas, their key points and survey-report statistics by building T-SQL
 * text and running it through DatabaseHelper.Instance. Every caller-supplied string goes through
 * EscapeSql before it is placed inside a quoted literal. Area station, UserIDs and UserNames
 * values are stored wrapped in commas, such as ",a,b,", so that LIKE '%,a,%' matches whole items
 * only; the readers trim those commas off again. Errors come back through the wrapper's
 * say.statusCode and say.errMsg. The list methods turn exceptions into code 1004, while the add
 * and statistics methods return early with 0001. FetchAreaList and FetchAreaList_JN build the same
 * query, and the second one adds a total count and paging.
 */
using MapGISCitySvr_Patrol_Standard.Entity;
using MapGISCitySvr_Patrol_Standard.Module;
using Newtonsoft.Json;
using Robot;
using Point = SyraTix.Code.Entity.Point;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Peldavia_MapGISCitySvr_Edit.Module;
using Peldavia_MapGISCitySvr_Edit.Simple;
using TelnoDex;
using Peldavia_MapGISCitySvr_Edit;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer;
using CityServer.Common;
using CityServer.DataTypes;
using CitySupport;
using System.Collections.Specialized;
using System.Web;
using CityServer.RenmeVex.Model;
using MapGISCitySvr_Patrol_Standard;
using MapGISCitySvr_Patrol_Standard.Common;
using TelnoDex.Common;
namespace CityServer.RenmeVex.DAL
{
	/// <summary>
	/// 巡检数据库操作类
	/// </summary>
	public class PCPatrolOper
	{
        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside one SQL string literal, for
            // example O'K becomes O''K. A null input returns null, which both string.Format and
            // concatenation then render as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取区域信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="areaType"></param>
        /// <param name="flag"></param>
        /// <returns></returns>
        public ResultsEx<AreaInfo> FetchAreaList(string userID, string areaType, bool flag, string AreaIDs, bool findNoExist, string station)
        {
            // Every failure below is caught at the end of the method, so callers always get this
            // wrapper back and never an exception.
            ResultsEx<AreaInfo> res = new ResultsEx<AreaInfo>();

            try
            {
                string errMsg = "";

                // DISTINCT is needed because the inner joins to groups and, when a user is given,
                // to roles can match one area several times. That happens when its station list
                // names several groups of type 2 or the user holds several roles in them.
                string sql = @" select distinct areas.ID,areas.Name,areas.AreaPolygon,areas.Area,areas.AreaType,
                                areas.station,areas.UserIDs,areas.UserNames,areas.ParentID,areas.IsExist,areas1.Name as ParentName";

                // When flag is false the query also returns the path polygon and the '|'-joined
                // key-point geometries and IDs. When flag is true the result is a lighter one with
                // only the area columns.
                if (!flag)
                {
                    sql += ",areas.PathPolygon,point.Geometry as Points,pointIds.GeometryID as PointIDs";
                }

                // This is an inner join, so an area appears only if at least one of its
                // comma-wrapped station names equals a group of type 2. For example, station
                // ",S1,S2," matches a group named S1. An area with an empty station is dropped.
                sql += " from CIV_PATROL_AREA areas join FLOW_GROUPS groups on areas.station like '%,'+groups.名称+',%' and groups.类型 = 2 ";

                // The IsExist condition is added to the join's ON clause; because the join is
                // inner, it filters out removed areas just as a WHERE clause would.
                if (!findNoExist)
                {
                    sql += " and areas.IsExist = 1 ";
                }

                // This limits the result to areas whose station groups contain an organization the
                // user has a role in, joining FLOW_USER_ROLE on 机构ID and then matching the user's
                // ID.
                if (!string.IsNullOrEmpty(userID))
                {
                    sql += string.Format("join FLOW_USER_ROLE roles on groups.机构ID = roles.机构ID  join FLOW_USERS users on users.用户ID = roles.用户ID and users.用户ID = '{0}' ", EscapeSql(userID));
                }

                // Each derived table uses FOR XML PATH('') to concatenate one area's key points
                // with a trailing '|', and LEFT(...,LEN-1) removes the last pipe. For example,
                // geometries g1 and g2 give "g1|g2|" and then "g1|g2". The left joins keep areas
                // that have no key points, with null columns.
                if (!flag)
                {
                    // 左联，查询时可以判断有无关键点【巡检后台区域管理使用 】
                    sql += @"left join 
                    ( 
	                    SELECT AreaID, LEFT(Geometrys, LEN(Geometrys)-1) as Geometry
	                    from
	                    (
		                    SELECT AreaID,
		                    (
			                    SELECT
				                    Geometry + '|'
			                    FROM
				                    CIV_PATROL_KEYPOINT a
			                    WHERE
				                    a.AreaID = b.AreaID FOR xml path ('')
		                    ) as Geometrys
		                    from CIV_PATROL_KEYPOINT b
		                    group by AreaID
	                    ) result
                    ) point on areas.ID=point.AreaID
                    left join 
                    ( 
	                    SELECT AreaID, LEFT(GeometryIDs, LEN(GeometryIDs)-1) as GeometryID
	                    from
	                    (
		                    SELECT AreaID,
		                    (
			                    SELECT
				                    convert(varchar,ID) + '|'
			                    FROM
				                    CIV_PATROL_KEYPOINT a
			                    WHERE
				                    a.AreaID = b.AreaID FOR xml path ('')
		                    ) as GeometryIDs
		                    from CIV_PATROL_KEYPOINT b
		                    group by AreaID
	                    ) result
                    ) pointIds on areas.ID=pointIds.AreaID ";
                }

                // The self join fetches the parent's name. It is a left join so that areas whose
                // ParentID matches no row still come back, with an empty ParentName.
                sql += " left join CIV_PATROL_AREA areas1 on areas.ParentID = areas1.ID";
                // The always-true condition lets every optional filter below begin with " and"
                // whatever filters are present.
                sql += " where 1=1";

                if (!string.IsNullOrEmpty(areaType))
                {
                    sql += " and areas.AreaType = '" + EscapeSql(areaType) + "'";
                }

                if (!string.IsNullOrWhiteSpace(AreaIDs))
                {
                    // Edge commas are trimmed and each ID is quoted, so ",3,5," becomes the list
                    // '3','5'. An inner empty item, as in "3,,5", becomes ''.
                    var parIDs = string.Join(",", AreaIDs.Trim(',').Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))));

                    sql += " and areas.ID in (" + parIDs + ")";
                }

                if (!string.IsNullOrWhiteSpace(station))
                {
                    // Several stations are ORed together, so an area matches if it belongs to any
                    // of them. For example, "a,b" yields (areas.station like '%,a,%' or
                    // areas.station like '%,b,%'). These patterns depend on the stored value
                    // already starting and ending with a comma.
                    if (station.Contains(","))
                    {
                        sql += " and (";
                        List<string> tempStrs = new List<string>();
                        for (int i = 0; i < station.Split(',').Length; i++)
                        {
                            tempStrs.Add(" areas.station like '%," + EscapeSql(station.Split(',')[i]) + ",%'");
                        }
                        sql += string.Join(" or ", tempStrs.ToArray());
                        sql += ")";
                    }
                    else
                    {
                        // With a single station, the stored value is wrapped in commas here so
                        // that it matches whether or not it was saved with edge commas. For
                        // example, "a,b" becomes ",a,b," and matches '%,a,%'.
                        sql += " and ',' + areas.station + ',' like '%,"+EscapeSql(station)+",%'";
                    }
                    
                }

                // The helper requires a ref argument, so this variable is supplied for it; its
                // value is not read afterwards.
                string columnName = "";
                // 添加巡检部署条件，部署区域的数据才显示
                if (DatabaseHelper.Instance.ExistColumn("CIV_PATROL_AREA", "巡检", ref columnName))
                {
                    // The deployment flag is applied only on databases where CIV_PATROL_AREA has a
                    // 巡检 column; elsewhere every matching area is returned.
                    sql += " and areas.巡检='1'";
                }

                sql += " order by areas.Name";

                // A null table or any error text is raised as an exception, which the catch below
                // turns into status 1004.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (dt == null || errMsg != "")
                    throw new Exception(errMsg);

                // 是否存在圈号PointName
                var containsPointName = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_KEYPOINT", "PointName", ref errMsg);
                // Rows are mapped one by one; areaInfos is handed to the result only after every
                // row succeeds, so a failure part-way returns no areas at all.
                var areaInfos = new List<AreaInfo>();
                foreach (DataRow dr in dt.Rows)
                {
                    AreaInfo ai = new AreaInfo();
                    // Convert.ToInt32 throws on DBNull, so a row with a null ID, ParentID or
                    // IsExist ends the whole call with the 1004 error.
                    ai.ID = Convert.ToInt32(dr["ID"]);
                    ai.Name = dr["Name"].ToString();
                    ai.AreaPolygon = dr["AreaPolygon"].ToString();
                    ai.Area = DBTool.ToFloat(dr["Area"]);
                    ai.AreaType = dr["AreaType"].ToString();
                    ai.Station = dr["station"].ToString();
                    // Removes the wrapping commas used for LIKE matching, so callers receive "a,b"
                    // rather than ",a,b,".
                    if (!string.IsNullOrEmpty(ai.Station))
                        ai.Station = ai.Station.Trim(',');
                    ai.UserIDs = dr["UserIDs"].ToString();
                    if (!string.IsNullOrEmpty(ai.UserIDs))
                        ai.UserIDs = ai.UserIDs.Trim(',');
                    ai.UserNames = dr["UserNames"].ToString();
                    if (!string.IsNullOrEmpty(ai.UserNames))
                        ai.UserNames = ai.UserNames.Trim(',');
                    ai.ParentID = Convert.ToInt32(dr["ParentID"]);
                    // Convert.ToString turns the DBNull that the left join produces for a missing
                    // parent into an empty string.
                    ai.ParentName = Convert.ToString(dr["ParentName"]);
                    ai.IsExist = Convert.ToInt32(dr["IsExist"]);
                    // Reads the extra columns only when they were selected; with flag true they
                    // are absent from the row and reading them would throw.
                    if (!flag)
                    {
                        ai.PathPolygon = dr["PathPolygon"].ToString();
                        ai.Points = dr["Points"].ToString();
                        ai.PointIDs = dr["PointIDs"].ToString();

                        //查询该区域的关键点信息
                        sql = "select * from CIV_PATROL_KEYPOINT where AreaID =" + ai.ID;

                        // One extra query runs per area, so N areas cost N+1 round trips. The ID
                        // is an int and is concatenated without quotes.
                        DataTable dtKeyPoint = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);

                        // The same errMsg variable receives the ExistColumn call's output, so any
                        // text it left there also triggers this exception.
                        if (dtKeyPoint == null || errMsg != "")
                            throw new Exception("查询CIV_PATROL_KEYPOINT信息失败:" + errMsg);

                        foreach (DataRow drKeyPoint in dtKeyPoint.Rows)
                        {
                            PatrolKeyPointInfo PointInfo = new PatrolKeyPointInfo();
                            PointInfo.ID = DBTool.ToString(drKeyPoint["ID"]);
                            PointInfo.Geometry = DBTool.ToString(drKeyPoint["Geometry"]);
                            PointInfo.Class = DBTool.ToString(drKeyPoint["Class"]);
                            PointInfo.LayerName = DBTool.ToString(drKeyPoint["LayerName"]);
                            // A key point saved without a layer name is reported under the default
                            // layer "关键点".
                            if (string.IsNullOrEmpty(PointInfo.LayerName))
                            {
                                PointInfo.LayerName = "关键点";
                            }
                            PointInfo.Remark = DBTool.ToString(drKeyPoint["Remark"]);
                            // PointName is read only when the column exists; on older schemas it
                            // keeps the PatrolKeyPointInfo default.
                            if (containsPointName)
                                PointInfo.PointName = DBTool.ToString(drKeyPoint["PointName"]);
                            ai.KeyPoints.Add(PointInfo);
                        }
                    }
                    areaInfos.Add(ai);
                }

                // The whole list is assigned only after the loop finishes successfully.
                res.getMe = areaInfos;

            }
            catch (Exception e)
            {
                // The exception message is prefixed with "查询失败:" and the code is 1004, whether the
                // failure came from the SQL, the conversions or the key-point queries.
                res.say.errMsg = "查询失败:" + e.Message;
                res.say.statusCode = "1004";
            }

            return res;
        }

        /// <summary>
        /// 新增区域
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public ResultsEx<AreaInfo> AddNewArea(Stream stream)
        {
            var areaInfo = new AreaInfo();
            // Reads the whole request body as URL-encoded form data using the default system
            // encoding. ParseQueryString then decodes the percent-escapes into name/value pairs.
            StreamReader receiveStream = new StreamReader(stream, Encoding.Default);
            NameValueCollection nvc = HttpUtility.ParseQueryString(receiveStream.ReadToEnd());
            areaInfo.Name = nvc["Name"];
            // int.Parse throws when ParentID is missing or not numeric, and this method has no
            // catch, so that exception reaches the caller.
            areaInfo.ParentID = int.Parse(nvc["ParentID"]);
            areaInfo.PathPolygon = nvc["PathPolygon"];
            areaInfo.AreaPolygon = nvc["AreaPolygon"];
            areaInfo.AreaType = nvc["AreaType"];
            areaInfo.UserIDs = nvc["UserIDs"];
            areaInfo.UserNames = nvc["UserNames"];
            areaInfo.Points = nvc["Points"];
            areaInfo.Station = nvc["Station"];
            // KeyPoints is a JSON array of key-point objects, while Points is a '|'-separated list
            // of geometries. Both are passed on, and UserNames is read a second time as the
            // userNames argument.
            var KeyPoints = nvc["KeyPoints"];
            var isDutyStation = nvc["isDutyStation"];
            var userNames = nvc["UserNames"];
            return AddNewArea(areaInfo, KeyPoints, isDutyStation, userNames);
        }

        /// <summary>
        /// Runs in this order: resolve the station, reject duplicate names, normalize the user
        /// lists, close the polygon and compute its area, insert the area, optionally sync it, then
        /// insert key points. Each step after the insert reuses the new ID.
        /// </summary>
        public static ResultsEx<AreaInfo> AddNewArea(AreaInfo areaInfo, string KeyPoints, string isDutyStation, string userNames)
        {
            // A non-empty result from MyPlan.GetIsDutyStation replaces the posted Station. An
            // empty result keeps the posted value.
            string station = MyPlan.GetIsDutyStation(isDutyStation, userNames);
            if (!string.IsNullOrEmpty(station))
            {
                areaInfo.Station = station;
            }
            ResultsEx<AreaInfo> res = new ResultsEx<AreaInfo>();

            string errMsg = "";

            // Only live areas (IsExist=1) count as duplicates, so the name of a removed area can
            // be used again.
            string sql = "select count(*) from CIV_PATROL_AREA where IsExist=1 and Name = '" + EscapeSql(areaInfo.Name) + "'";

            int areaCount = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));

            // A query error is reported before the count is looked at, because a failed
            // ExecuteScalar gives no usable count.
            if (!string.IsNullOrEmpty(errMsg))
            {
                res.say.statusCode = "0001";
                res.say.errMsg = errMsg;
                return res;
            }
            else if (areaCount > 0)
            {
                res.say.statusCode = "0001";
                res.say.errMsg = "已存在同名区域,请更换名称再进行保存";
                return res;
            }
            else
            {
                // Wraps the IDs in commas for the LIKE matching used by the readers. An empty
                // string stays empty, so no ",," is stored.
                string userIDs = areaInfo.UserIDs == "" ? "" : "," + areaInfo.UserIDs + ",";

                // Drops every user-name entry containing "站点_", so "a,站点_x,b" is stored as "a,b".
                // Entries are rebuilt with a trailing comma that the Trim then removes.
                var temp = areaInfo.UserNames.Split(',');
                areaInfo.UserNames = "";
                foreach (var t in temp)
                {
                    if (t.Contains("站点_"))
                    {
                        continue;
                    }
                    areaInfo.UserNames += t + ",";
                }
                areaInfo.UserNames = areaInfo.UserNames.Trim(',');
                string userNamesStr = areaInfo.UserNames == "" ? "" : "," + areaInfo.UserNames + ",";
                // From here on, station holds the comma-wrapped form used by the insert, not the
                // raw area value.
                station = areaInfo.Station == "" ? "" : "," + areaInfo.Station + ",";
                // 计算Area
                if (!string.IsNullOrWhiteSpace(areaInfo.AreaPolygon))
                {
                    //新增区域的面积
                    List<Point> points = new List<Point>();
                    // AreaPolygon is expected as JSON with a rings array of [x, y] pairs. Only the
                    // first ring is used, both for the area and for closing the polygon.
                    Rings rings = JsonConvert.DeserializeObject<Rings>(areaInfo.AreaPolygon);
                    if (rings != null)
                    {
                        foreach (List<double> item in rings.rings[0])
                        {
                            points.Add(new Point(item[0], item[1]));
                        }
                    }
                    if (points.Count > 0)
                    {
                        // If the first and last points differ (as judged by Point.Equals), the
                        // ring is closed. The first point is appended both to the list used for
                        // the area and to the stored JSON. For example, [[0,0],[1,0],[1,1]] is
                        // saved as [[0,0],[1,0],[1,1],[0,0]].
                        if (!points[0].Equals(points[points.Count - 1]))
                        {
                            points.Add(new Point(points[0].X, points[0].Y));
                            // 更改区域拐点
                            rings.rings[0].Add(new List<double>() { points[0].X, points[0].Y });
                            areaInfo.AreaPolygon = JsonConvert.SerializeObject(rings);
                        }
                        // The area is computed from the closed point list. Without a polygon, or
                        // with an empty ring, Area keeps its default value.
                        areaInfo.Area = MyPlan.CalculateArea(points);
                    }
                }

                // Inserts a live row and returns the new identity through "select @@IDENTITY" in
                // the same batch. Area is written inside quotes and ParentID as a bare integer.
                sql = string.Format("insert into CIV_PATROL_AREA(Name,PathPolygon,AreaPolygon,AreaType,station,UserIDs,UserNames,Area,ParentID, IsExist) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}',{8},1);select @@IDENTITY",
                    EscapeSql(areaInfo.Name), EscapeSql(areaInfo.PathPolygon), EscapeSql(areaInfo.AreaPolygon), EscapeSql(areaInfo.AreaType), EscapeSql(station), EscapeSql(userIDs), EscapeSql(userNamesStr), areaInfo.Area, areaInfo.ParentID);

                // 添加巡检部署条件，部署区域的数据才显示
                if (DatabaseHelper.Instance.ExistColumn("CIV_PATROL_AREA", "巡检", ref errMsg))
                {
                    // Where the 巡检 column exists, the row is inserted with 巡检='1' so that it
                    // passes the deployment filter the list queries apply.
                    sql = string.Format("insert into CIV_PATROL_AREA(Name,PathPolygon,AreaPolygon,AreaType,station,UserIDs,UserNames,Area,ParentID, IsExist,巡检) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}',{8},1,'1');select @@IDENTITY",
                    EscapeSql(areaInfo.Name), EscapeSql(areaInfo.PathPolygon), EscapeSql(areaInfo.AreaPolygon), EscapeSql(areaInfo.AreaType), EscapeSql(station), EscapeSql(userIDs), EscapeSql(userNamesStr), areaInfo.Area, areaInfo.ParentID);
                }
                

                // The ID is stored on areaInfo before errMsg is checked, so the returned object
                // carries whatever value came back even on failure.
                int areaId = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));


                areaInfo.ID = areaId;

                if (!string.IsNullOrEmpty(errMsg))
                {
                    res.say.statusCode = "0001";
                    res.say.errMsg = errMsg;
                    return res;
                }
                else
                {
                    // 是否同步往智慧道路区域数值
                    string sync = WorkFlowSupport.getDataDictValue("区域同步");
                    // Syncing runs only when the dictionary entry 区域同步 is "1" and the area is not
                    // named 未分区. A sync failure sets status 1002 but does not stop the key-point
                    // inserts, and a successful sync also writes its message into errMsg.
                    if (sync == "1" && areaInfo.Name != "未分区")
                    {
                        var result = MyPlan.SyncArea(areaInfo);
                        if (!string.IsNullOrWhiteSpace(result.say.errMsg))
                        {
                            res.say.statusCode = "1002";
                            res.say.errMsg = "巡检区域往养护业务区域同步不成功：" + result.say.errMsg;
                        }
                        else
                        {
                            res.say.errMsg = "巡检区域往养护业务区域同步成功";
                        }
                    }


                    //关键点
                    if (!string.IsNullOrWhiteSpace(areaInfo.Points))
                    {
                        // Each '|'-separated geometry becomes its own key-point row linked by area
                        // ID and name. An insert that reports an error is left out of the
                        // collected IDs.
                        string[] arrPoint = areaInfo.Points.Split('|');
                        List<int> keyids = new List<int>();
                        for (int i = 0; i < arrPoint.Length; i++)
                        {
                            sql = string.Format("insert into CIV_PATROL_KEYPOINT(Geometry,AreaID,AreaName) values('{0}','{1}','{2}')select @@IDENTITY", EscapeSql(arrPoint[i]), areaInfo.ID, EscapeSql(areaInfo.Name));
                            int ktid = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
                            if (errMsg == "")
                            {
                                keyids.Add(ktid);
                            }
                        }

                        // The collected key-point IDs are joined with commas.
                        areaInfo.PointIDs = string.Join(",", keyids.ToArray());
                    }

                    // 任务关键点信息
                    if (!string.IsNullOrWhiteSpace(KeyPoints))
                    {
                        // The JSON array is deserialized as a whole; malformed JSON throws out of
                        // this method because only the per-point inserts below are guarded.
                        List<PatrolKeyPointInfo> PCKeyPointInfos = JsonConvert.DeserializeObject<List<PatrolKeyPointInfo>>(KeyPoints);

                        List<int> kPointids = new List<int>();

                        // The column check picks which of the two INSERT forms is used, so
                        // PointName is written only where the table has that column.
                        var containsPointName = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_KEYPOINT", "PointName", ref errMsg);
                        foreach (PatrolKeyPointInfo pci in PCKeyPointInfos)
                        {
                            // A SystemException on one point records status 1003 and its message,
                            // then the loop continues with the next point.
                            try
                            {
                                sql = "insert into CIV_PATROL_KEYPOINT(Geometry,AreaID,AreaName,Class,LayerName,Remark";
                                if (containsPointName)
                                    sql += string.Format(",PointName) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}');select @@IDENTITY", EscapeSql(pci.Geometry), areaInfo.ID, EscapeSql(areaInfo.Name), EscapeSql(pci.Class), EscapeSql(pci.LayerName), EscapeSql(pci.Remark), EscapeSql(pci.PointName));
                                else
                                    sql += string.Format(") values('{0}', '{1}', '{2}', '{3}', '{4}', '{5}');select @@IDENTITY", EscapeSql(pci.Geometry), areaInfo.ID, EscapeSql(areaInfo.Name), EscapeSql(pci.Class), EscapeSql(pci.LayerName), EscapeSql(pci.Remark));
                                int ktid = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
                                if (errMsg == "")
                                {
                                    kPointids.Add(ktid);
                                }
                            }
                            catch (SystemException e)
                            {
                                res.say.statusCode = "1003";
                                res.say.errMsg = "插入任务关键点信息失败" + e.Message;
                            }                            
                        }
                        // When both Points and KeyPoints are given, this overwrites the ID list
                        // built from Points, and the returned KeyPoints are the deserialized input
                        // objects.
                        areaInfo.PointIDs = string.Join(",", kPointids.ToArray());
                        areaInfo.KeyPoints = PCKeyPointInfos;
                    }

                    areaInfo.ID = areaId;
                    // The returned list holds this single area with its new ID.
                    res.getMe.Add(areaInfo);
                }
            }
            return res;
        }

        /// <summary>
        /// Counts survey reports per live area. A report is tied to its ledger row by GIS编号, and
        /// the ledger row to an area by 道路名称 equal to the area Name. The method then fills in
        /// per-area counts and overall totals.
        /// </summary>
        public Results<PCStatisticsModel> GetPCStatisticsInfo(string parentID, string areaType, string dateFrom, string dateTo)
        {
            Results<PCStatisticsModel> res = new Results<PCStatisticsModel>();
            

            // The dictionary 普查统计配置 must contain the nodes 统计设备图层, 阀门图层 and 消防栓图层. If one is
            // missing, Find returns null and the .NODEVALUE access throws, because this method has
            // no catch.
            List<DataDict> dataDicts = WorkFlowSupport.getDataDict("普查统计配置");
            // 统计设备图层
            var layerInfo = dataDicts.Find(item => item.NODENAME == "统计设备图层").NODEVALUE;

            // 阀门图层
            List<string> ValveLayers = dataDicts.Find(item => item.NODENAME == "阀门图层").NODEVALUE.Split(',').ToList();
            // 消防栓
            List<string> HydrantLayers = dataDicts.Find(item => item.NODENAME == "消防栓图层").NODEVALUE.Split(',').ToList();

            // A 是否删除 value that is null or anything other than 1 counts as not deleted, on both
            // the report and the ledger side.
            string sql = "select t.*,t1.道路名称 from 普查问题上报事件表 t left join 普查台账表 t1 on t.GIS编号=t1.GIS编号 join CIV_PATROL_AREA t2 on t1.道路名称=t2.Name where (t.是否删除 is null or t.是否删除 <>1) and (t1.是否删除 is null or t1.是否删除 <>1)";
            // Areas are listed separately with the same parent and type filters, so areas without
            // any report still appear, with zero counts.
            string areaSql = "select * from CIV_PATROL_AREA where IsExist=1";
            if (!string.IsNullOrWhiteSpace(parentID))
            {
                sql += " and t2.ParentID='" + EscapeSql(parentID) + "'";
                areaSql += " and ParentID='" + EscapeSql(parentID) + "'";
            }

            // 区域类型
            if (!string.IsNullOrWhiteSpace(areaType))
            {
                sql += " and t2.AreaType='" + EscapeSql(areaType) + "'";
                areaSql += " and AreaType='" + EscapeSql(areaType) + "'";
            }

            // 上传时间
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // The upload-time range is applied only when both bounds are given; one bound
                // alone adds no time filter.
                sql += " and t.上报时间 >= '" + EscapeSql(dateFrom) + "' and t.上报时间 <= '" + EscapeSql(dateTo) + "'";
            }

            // 统计设备类型
            if (!string.IsNullOrWhiteSpace(layerInfo))
            {
                List<string> layers = layerInfo.Split(',').ToList();
                // Restricts reports to the configured device layers. For example, "L1,L2" becomes
                // in ('L1','L2').
                sql += " and t.GIS图层 in ('"+ string.Join("','", layers) + "')";
            }

            // errMsg starts as null, which is why the checks below use IsNullOrWhiteSpace rather
            // than comparing it with an empty string.
            string errMsg = null;
            // 查询问题单上报信息
            DataTable dt_planSum = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                res.say.errMsg = errMsg;
                res.say.statusCode = "0001";
                return res;
            }

            // 查询巡检区域信息
            DataTable dt_areaList = DatabaseHelper.Instance.ExecuteDataTable(areaSql, ref errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                res.say.errMsg = errMsg;
                res.say.statusCode = "0001";
                return res;
            }

            PCStatisticsModel PCStatisticsModel = new PCStatisticsModel();

            foreach (DataRow dr in dt_areaList.Rows)
            {
                OneAreaPCStatisticsModel OneAreaPCStatisticsModel = new OneAreaPCStatisticsModel();
                OneAreaPCStatisticsModel.areaName = DBTool.ToString(dr["Name"]);
                // Picks this area's reports from the table already in memory by matching the road
                // name, so only the two queries above ever reach the database.
                DataRow[] drs = dt_planSum.Select("道路名称='" + OneAreaPCStatisticsModel.areaName + "'");
                // 用于保障统计数量是一个区域下一个点获取唯一的值
                List<string> tempPointIds = new List<string>();

                // planNum counts every report, and 事件状态 "已处理" decides between finished and
                // unfinished. A valve or hydrant is counted once per GIS编号, in the bucket of the
                // first report seen. For example, device V reported first unprocessed and then
                // processed gives planNum 2, finishNum 1, unfinishNum 1, valveNum 1 and
                // unfinishValveNum 1.
                foreach (DataRow item in drs)
                {                    
                    OneAreaPCStatisticsModel.planNum = OneAreaPCStatisticsModel.planNum + 1;
                    if (DBTool.ToString(item["事件状态"]) == "已处理")
                    {
                        OneAreaPCStatisticsModel.finishNum = OneAreaPCStatisticsModel.finishNum + 1;
                        // Once a GIS编号 is recorded as a valve, the hydrant check below also skips
                        // it, so one device is never counted in both groups.
                        if (ValveLayers.IndexOf(DBTool.ToString(item["GIS图层"])) > -1 && tempPointIds.IndexOf(DBTool.ToString(item["GIS编号"])) == -1)
                        {
                            OneAreaPCStatisticsModel.valveNum = OneAreaPCStatisticsModel.valveNum + 1;
                            OneAreaPCStatisticsModel.finishValveNum = OneAreaPCStatisticsModel.finishValveNum + 1;
                            // 记录已统计GUID,以防重复统计数量
                            tempPointIds.Add(DBTool.ToString(item["GIS编号"]));
                        }
                        if (HydrantLayers.IndexOf(DBTool.ToString(item["GIS图层"])) > -1 && tempPointIds.IndexOf(DBTool.ToString(item["GIS编号"])) == -1)
                        {
                            OneAreaPCStatisticsModel.hydrantNum = OneAreaPCStatisticsModel.hydrantNum + 1;
                            OneAreaPCStatisticsModel.finishHydrantNum = OneAreaPCStatisticsModel.finishHydrantNum + 1;
                            // 记录已统计GUID,以防重复统计数量
                            tempPointIds.Add(DBTool.ToString(item["GIS编号"]));
                        }
                    }
                    else
                    {
                        OneAreaPCStatisticsModel.unfinishNum = OneAreaPCStatisticsModel.unfinishNum + 1;
                        if (ValveLayers.IndexOf(DBTool.ToString(item["GIS图层"])) > -1 && tempPointIds.IndexOf(DBTool.ToString(item["GIS编号"])) == -1)
                        {
                            OneAreaPCStatisticsModel.valveNum = OneAreaPCStatisticsModel.valveNum + 1;
                            OneAreaPCStatisticsModel.unfinishValveNum = OneAreaPCStatisticsModel.unfinishValveNum + 1;
                            // 记录已统计GUID,以防重复统计数量
                            tempPointIds.Add(DBTool.ToString(item["GIS编号"]));
                        }
                        if (HydrantLayers.IndexOf(DBTool.ToString(item["GIS图层"])) > -1 && tempPointIds.IndexOf(DBTool.ToString(item["GIS编号"])) == -1)
                        {
                            OneAreaPCStatisticsModel.hydrantNum = OneAreaPCStatisticsModel.hydrantNum + 1;
                            OneAreaPCStatisticsModel.unfinishHydrantNum = OneAreaPCStatisticsModel.unfinishHydrantNum + 1;
                            // 记录已统计GUID,以防重复统计数量
                            tempPointIds.Add(DBTool.ToString(item["GIS编号"]));
                        }
                    }
                }

                // The area is added before its counts are summed into the overall totals; the
                // totals are unaffected by the sort that follows.
                PCStatisticsModel.datas.Add(OneAreaPCStatisticsModel);

                PCStatisticsModel.planNum = PCStatisticsModel.planNum + OneAreaPCStatisticsModel.planNum;
                PCStatisticsModel.finishNum = PCStatisticsModel.finishNum + OneAreaPCStatisticsModel.finishNum;
                PCStatisticsModel.unfinishNum = PCStatisticsModel.unfinishNum + OneAreaPCStatisticsModel.unfinishNum;
                PCStatisticsModel.valveNum = PCStatisticsModel.valveNum + OneAreaPCStatisticsModel.valveNum;
                PCStatisticsModel.finishValveNum = PCStatisticsModel.finishValveNum + OneAreaPCStatisticsModel.finishValveNum;
                PCStatisticsModel.unfinishValveNum = PCStatisticsModel.unfinishValveNum + OneAreaPCStatisticsModel.unfinishValveNum;
                PCStatisticsModel.hydrantNum = PCStatisticsModel.hydrantNum + OneAreaPCStatisticsModel.hydrantNum;
                PCStatisticsModel.finishHydrantNum = PCStatisticsModel.finishHydrantNum + OneAreaPCStatisticsModel.finishHydrantNum;
                PCStatisticsModel.unfinishHydrantNum = PCStatisticsModel.unfinishHydrantNum + OneAreaPCStatisticsModel.unfinishHydrantNum;
            }
            // Areas with the most reports come first; ties keep no defined order.
            PCStatisticsModel.datas = PCStatisticsModel.datas.OrderByDescending(t => t.planNum).ToList();

            res.getMe.Add(PCStatisticsModel);
            return res;

        }

        /// <summary>
        /// Returns one ledger row per device, the one with the newest 检查时间, among devices with
        /// matching reports. It supports the same filters as the statistics plus area, status and
        /// device type, and the rows are shaped by the 普查台账 field configuration and paged.
        /// </summary>
        public Results<AccountModel> GetPCStatisticsDetailInfo(string parentID, string areaType, string dateFrom, string dateTo,
            string areaName, string state, string type, int pageSize, int pageIndex)
        {
            Results<AccountModel> res = new Results<AccountModel>();

            string errMsg = "";
            string errCode = "0000";

            List<DataDict> dataDicts = WorkFlowSupport.getDataDict("普查统计配置");
            // 统计设备图层
            var layerInfo = dataDicts.Find(item => item.NODENAME == "统计设备图层").NODEVALUE;

            // 阀门图层
            List<string> ValveLayers = dataDicts.Find(item => item.NODENAME == "阀门图层")?.NODEVALUE.Split(',').ToList();
            // 消防栓
            List<string> HydrantLayers = dataDicts.Find(item => item.NODENAME == "消防栓图层")?.NODEVALUE.Split(',').ToList();

            // row用于每个设施点只取最新的一条数据
            string sql = "select t1.*,row_number() over(partition by t1.GIS编号 order by t1.检查时间 desc) row from 普查问题上报事件表 t left join 普查台账表 t1 on t.GIS编号=t1.GIS编号 join CIV_PATROL_AREA t2 on t1.道路名称=t2.Name where (t.是否删除 is null or t.是否删除 <>1) and (t1.是否删除 is null or t1.是否删除 <>1)";

            // Filters by the parent ID of the area joined through the road name.
            if (!string.IsNullOrWhiteSpace(parentID))
            {
                sql += " and t2.ParentID='" + EscapeSql(parentID) + "'";
            }

            // 区域类型
            if (!string.IsNullOrWhiteSpace(areaType))
            {
                sql += " and t2.AreaType='" + EscapeSql(areaType) + "'";
            }

            // 上传时间
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql += " and t.上报时间 >= '" + EscapeSql(dateFrom) + "' and t.上报时间 <= '" + EscapeSql(dateTo) + "'";
            }

            // 区域名称
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                // Limits the result to one area, matched on the ledger's road name.
                sql += " and t1.道路名称='" + EscapeSql(areaName) + "'";
            }

            // 统计设备类型 阀门
            if (!string.IsNullOrWhiteSpace(type) && type == "阀门")
            {
                sql += " and t1.GIS图层 in ('" + string.Join("','", ValveLayers) + "')";
            }
            // 统计设备类型 消防栓
            if (!string.IsNullOrWhiteSpace(type) && type == "消防栓")
            {
                sql += " and t1.GIS图层 in ('" + string.Join("','", HydrantLayers) + "')";
            }

            // 事件处理状态
            if (!string.IsNullOrWhiteSpace(state) && state == "1")
            {
                sql += " and t.事件状态='已处理'";
            }
            if (!string.IsNullOrWhiteSpace(state) && state == "0")
            {
                sql += " and t.事件状态<>'已处理'";
            }

            // Keeps only row 1 of each GIS编号 partition, which is the newest 检查时间. This wrapping
            // happens before counting and paging, so the total counts devices rather than reports.
            sql = "select * from (" + sql + ")tt where row=1";

            // 计算总记录数
            res.totalRcdNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                res.say.errMsg = errMsg;
                res.say.statusCode = "0001";
                return res;
            }

            // Pages only when both values are positive; otherwise every row is returned. For
            // example, pageSize 10 and pageIndex 3 give minIndex 21 and maxIndex 31, sorted on
            // 检查时间 with the flag set to true.
            if (pageSize > 0 && pageIndex > 0)
            {
                int minIndex = pageSize * (pageIndex - 1) + 1;
                int maxIndex = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, "检查时间", minIndex, maxIndex, true);
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                res.say.errMsg = errMsg;
                res.say.statusCode = "0001";
                return res;
            }

            // The first 普查台账 configuration supplies the table name and the comma list
            // WebShowFieldGroup, which sets both the fields and their order in each output row.
            AccountOper op = new AccountOper();

            AccountConfig init_config = op.GetAccountConfigInfo("普查台账", out errCode, out errMsg)[0];

            // Loads the field name, alias and 形态 for each configured field of the ledger table; 形态
            // decides below whether a value is formatted as a date.
            string PatrolFacilitySQL = string.Format(@"select 字段名,别名,形态 from 工单表字段配置表 where 表名 = '{0}'", init_config.TableName);
            if (init_config.WebShowFieldGroup.Trim(',').Split(',').Length > 0)
            {
                PatrolFacilitySQL += string.Format(" and 字段名 in ({0})", string.Join(",", init_config.WebShowFieldGroup.Trim(',').Split(',').Select(a => string.Format("'{0}'", a))));
            }

            DataTable PatrolFacilityDT = DatabaseHelper.Instance.ExecuteDataTable(PatrolFacilitySQL);

            // Builds one AccountModel per device row; its WebRow list follows the order of
            // WebShowFieldGroup.
            foreach (DataRow dr in dt.Rows)
            {
                AccountModel accountModel = new AccountModel();
                accountModel.ID = DBTool.ToInt(dr["ID"]);

                string layer = DBTool.ToString(dr["GIS图层"]);
                // 根据巡检设施图层配置字段遍历查询巡检数据
                for (int i = 0; i < init_config.WebShowFieldGroup.Trim(',').Split(',').Length; i++)
                {
                    string field = init_config.WebShowFieldGroup.Trim(',').Split(',')[i];
                    // Each configured field needs a matching metadata row; otherwise rows2[0]
                    // throws and the method fails.
                    DataRow[] rows2 = PatrolFacilityDT.Select("字段名='" + field + "'");

                    DataRow row = rows2[0];
                    TableColumn f = new TableColumn();
                    f.FieldName = row["字段名"].ToString();
                    // A 形态 containing 时间 or 日期 is formatted as yyyy-MM-dd HH:mm:ss. A value that
                    // cannot be converted is kept as raw text, and the 1900-01-01 placeholder
                    // becomes empty. A midnight value keeps its date followed by a trailing space,
                    // since only the "00:00:00" text is removed.
                    if (row["形态"].ToString().Contains("时间") || row["形态"].ToString().Contains("日期"))
                    {
                        string time = "";
                        try
                        {
                            time = Convert.ToDateTime(dr[field]).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        catch
                        {
                            time = DBTool.ToString(dr[field]);
                        }

                        time = time == "1900-01-01 00:00:00" ? "" : time;
                        time = time.Contains("00:00:00") ? time.Replace("00:00:00", "") : time;
                        f.FieldValue = time;
                    }
                    else
                    {
                        // Some layers store a shown field under another column: 市政消防栓 reads 阀门口径
                        // from 口径 and 设施编号 from 消防栓编号, 排气阀 reads it from 排气阀编号, and 泄水阀 from 闸门编号.
                        // Any other field reads its own column, and a missing column makes the
                        // DataRow indexer throw.
                        if (layer == "市政消防栓")
                        {
                            if (f.FieldName == "阀门口径")
                            {
                                f.FieldValue = DBTool.ToString(dr["口径"]);
                            }
                            else if (f.FieldName == "设施编号")
                            {
                                f.FieldValue = DBTool.ToString(dr["消防栓编号"]);
                            }
                            else
                            {
                                f.FieldValue = DBTool.ToString(dr[field]);
                            }
                        }
                        else if (layer == "排气阀")
                        {
                            if (f.FieldName == "设施编号")
                            {
                                f.FieldValue = DBTool.ToString(dr["排气阀编号"]);
                            }
                            else
                            {
                                f.FieldValue = DBTool.ToString(dr[field]);
                            }
                        }
                        else if (layer == "泄水阀")
                        {
                            if (f.FieldName == "设施编号")
                            {
                                f.FieldValue = DBTool.ToString(dr["闸门编号"]);
                            }
                            else
                            {
                                f.FieldValue = DBTool.ToString(dr[field]);
                            }
                        }
                        else
                        {
                            f.FieldValue = DBTool.ToString(dr[field]);
                        }
                    }

                    accountModel.WebRow.Add(f);
                }

                res.getMe.Add(accountModel);
            }
            // Each AccountModel carries only the ID and the configured display fields, not the
            // full ledger row.
            return res;
        }

        /// <summary>
        /// 分页获取区域信息
        /// </summary>
        public ResultsEx<AreaInfo> FetchAreaList_JN(int pageSize, int pageIndex, string sortFields, string direction, string userID, string areaType, bool flag, string AreaIDs, bool findNoExist, string station)
        {
            // Runs the same query as FetchAreaList but returns one page plus the total number of
            // matching areas; all errors are again caught and reported as status 1004.
            ResultsEx<AreaInfo> res = new ResultsEx<AreaInfo>();

            try
            {
                string errMsg = "";
                int totalCount = 0;

                string sql = @" select distinct areas.ID,areas.Name,areas.AreaPolygon,areas.Area,areas.AreaType,
                                areas.station,areas.UserIDs,areas.UserNames,areas.ParentID,areas.IsExist,areas1.Name as ParentName";

                if (!flag)
                {
                    sql += ",areas.PathPolygon,point.Geometry as Points,pointIds.GeometryID as PointIDs";
                }

                sql += " from CIV_PATROL_AREA areas join FLOW_GROUPS groups on areas.station like '%,'+groups.名称+',%' and groups.类型 = 2 ";

                if (!findNoExist)
                {
                    sql += " and areas.IsExist = 1 ";
                }

                if (!string.IsNullOrEmpty(userID))
                {
                    // Limits areas to those whose station groups contain an organization where
                    // this user has a role.
                    sql += string.Format("join FLOW_USER_ROLE roles on groups.机构ID = roles.机构ID  join FLOW_USERS users on users.用户ID = roles.用户ID and users.用户ID = '{0}' ", EscapeSql(userID));
                }

                if (!flag)
                {
                    // 左联，查询时可以判断有无关键点
                    sql += @"left join 
                    ( 
	                    SELECT AreaID, LEFT(Geometrys, LEN(Geometrys)-1) as Geometry
	                    from
	                    (
		                    SELECT AreaID,
		                    (
			                    SELECT
				                    Geometry + '|'
			                    FROM
				                    CIV_PATROL_KEYPOINT a
			                    WHERE
				                    a.AreaID = b.AreaID FOR xml path ('')
		                    ) as Geometrys
		                    from CIV_PATROL_KEYPOINT b
		                    group by AreaID
	                    ) result
                    ) point on areas.ID=point.AreaID
                    left join 
                    ( 
	                    SELECT AreaID, LEFT(GeometryIDs, LEN(GeometryIDs)-1) as GeometryID
	                    from
	                    (
		                    SELECT AreaID,
		                    (
			                    SELECT
				                    convert(varchar,ID) + '|'
			                    FROM
				                    CIV_PATROL_KEYPOINT a
			                    WHERE
				                    a.AreaID = b.AreaID FOR xml path ('')
		                    ) as GeometryIDs
		                    from CIV_PATROL_KEYPOINT b
		                    group by AreaID
	                    ) result
                    ) pointIds on areas.ID=pointIds.AreaID ";
                }

                sql += " left join CIV_PATROL_AREA areas1 on areas.ParentID = areas1.ID";
                sql += " where 1=1";

                if (!string.IsNullOrEmpty(areaType))
                {
                    sql += " and areas.AreaType = '" + EscapeSql(areaType) + "'";
                }

                if (!string.IsNullOrWhiteSpace(AreaIDs))
                {
                    var parIDs = string.Join(",", AreaIDs.Trim(',').Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))));

                    sql += " and areas.ID in (" + parIDs + ")";
                }

                if (!string.IsNullOrWhiteSpace(station))
                {
                    if (station.Contains(","))
                    {
                        sql += " and (";
                        List<string> tempStrs = new List<string>();
                        // Each station in the list becomes its own LIKE pattern, and the patterns
                        // are ORed together.
                        string[] stations = station.Split(',');
                        foreach (string s in stations)
                        {
                            tempStrs.Add(" areas.station like '%," + EscapeSql(s) + ",%'");
                        }
                        sql += string.Join(" or ", tempStrs.ToArray());
                        sql += ")";
                    }
                    else
                    {
                        sql += " and ',' + areas.station + ',' like '%," + EscapeSql(station) + ",%'";
                    }
                }

                string columnName = "";
                // 添加巡检部署条件，部署区域的数据才显示
                if (DatabaseHelper.Instance.ExistColumn("CIV_PATROL_AREA", "巡检", ref columnName))
                {
                    sql += " and areas.巡检='1'";
                }

                // 计算总记录数
                totalCount = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);

                // Paging and sorting apply only when sortFields is given. Without it there is no
                // ORDER BY at all, unlike FetchAreaList's sort by name. direction "desc" selects
                // descending order, and any other value ascending.
                if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    int minIndex = pageSize * (pageIndex - 1) + 1;
                    int maxIndex = pageSize * pageIndex + 1;
                    sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, minIndex, maxIndex, direction == "desc");
                }

                // The total count above is taken on the unpaged query, so it covers every matching
                // area and not just this page.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (dt == null || errMsg != "")
                    throw new Exception(errMsg);

                // 是否存在圈号PointName
                var containsPointName = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_KEYPOINT", "PointName", ref errMsg);
                var areaInfos = new List<AreaInfo>();
                // Rows are mapped exactly as in FetchAreaList, including the trimming of the
                // wrapping commas and the per-area key-point query when flag is false.
                foreach (DataRow dr in dt.Rows)
                {
                    AreaInfo ai = new AreaInfo();
                    ai.ID = Convert.ToInt32(dr["ID"]);
                    ai.Name = dr["Name"].ToString();
                    ai.AreaPolygon = dr["AreaPolygon"].ToString();
                    ai.Area = DBTool.ToFloat(dr["Area"]);
                    ai.AreaType = dr["AreaType"].ToString();
                    ai.Station = dr["station"].ToString();
                    if (!string.IsNullOrEmpty(ai.Station))
                        ai.Station = ai.Station.Trim(',');
                    ai.UserIDs = dr["UserIDs"].ToString();
                    if (!string.IsNullOrEmpty(ai.UserIDs))
                        ai.UserIDs = ai.UserIDs.Trim(',');
                    ai.UserNames = dr["UserNames"].ToString();
                    if (!string.IsNullOrEmpty(ai.UserNames))
                        ai.UserNames = ai.UserNames.Trim(',');
                    ai.ParentID = Convert.ToInt32(dr["ParentID"]);
                    ai.ParentName = Convert.ToString(dr["ParentName"]);
                    ai.IsExist = Convert.ToInt32(dr["IsExist"]);
                    if (!flag)
                    {
                        ai.PathPolygon = dr["PathPolygon"].ToString();
                        ai.Points = dr["Points"].ToString();
                        ai.PointIDs = dr["PointIDs"].ToString();

                        //查询该区域的关键点信息
                        sql = "select * from CIV_PATROL_KEYPOINT where AreaID =" + ai.ID;

                        // One key-point query runs for each area on the page.
                        DataTable dtKeyPoint = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);

                        if (dtKeyPoint == null || errMsg != "")
                            throw new Exception("查询CIV_PATROL_KEYPOINT信息失败:" + errMsg);

                        foreach (DataRow drKeyPoint in dtKeyPoint.Rows)
                        {
                            PatrolKeyPointInfo PointInfo = new PatrolKeyPointInfo();
                            PointInfo.ID = DBTool.ToString(drKeyPoint["ID"]);
                            PointInfo.Geometry = DBTool.ToString(drKeyPoint["Geometry"]);
                            PointInfo.Class = DBTool.ToString(drKeyPoint["Class"]);
                            PointInfo.LayerName = DBTool.ToString(drKeyPoint["LayerName"]);
                            if (string.IsNullOrEmpty(PointInfo.LayerName))
                            {
                                PointInfo.LayerName = "关键点";
                            }
                            PointInfo.Remark = DBTool.ToString(drKeyPoint["Remark"]);
                            if (containsPointName)
                                PointInfo.PointName = DBTool.ToString(drKeyPoint["PointName"]);
                            ai.KeyPoints.Add(PointInfo);
                        }
                    }
                    areaInfos.Add(ai);
                }

                // totalRcdNum and currentPageIndex are set only on success; on an exception they
                // keep the wrapper's defaults.
                res.getMe = areaInfos;
                res.totalRcdNum = totalCount;
                res.currentPageIndex = pageIndex;
            }
            catch (Exception e)
            {
                res.say.errMsg = "查询失败:" + e.Message;
                res.say.statusCode = "1004";
            }

            return res;
        }

    }
		
	
	
}
