/*
 * Manages patrol areas: it lists the areas a user may see, creates areas from form-encoded POST
 * bodies, edits and deletes them through MyPlan, and switches an area's patrol (巡检) and leak-check
 * (检漏) flags. Every query is built as a string, and values pass through SqlText or SqlNumber
 * first. Station and user lists are stored wrapped in commas (",A,B,"), so whole-name LIKE matches
 * work, and they are trimmed again when read back. Leak plans in SX_LEAK_PLAN are found by area
 * name and PlanType 1. Because of that, edit and delete read the area's current name before
 * changing anything, then keep the plan in step. Results travel in ResultsEx or Status objects,
 * whose say.statusCode/errMsg carry codes such as "0000", "0001", "1003" and "1004".
 */
using System.ServiceModel.Web;

namespace CityServer.SOLDAFEN
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Web;
    using Newtonsoft.Json;
    using MapGISCitySvr_Patrol_Standard.Entity;
    using MapGISCitySvr_Patrol_Standard.Module;
    using Robot;
    using Peldavia.MapGISCitySvr.Leak_SX;
    using CityServer.Lawer;
    using TelnoDex;
    using Peldavia;
    using DBTool = CityServer.Lawer.DBTool;
    using Status = CityServer.Lawer.Status;
    using Point = SyraTix.Code.Entity.Point;

    //巡检区域管理
    public class AreaManageOper
    {
        /// <summary>
        /// 查询区域
        /// </summary>
        /// <returns></returns>
        internal static ResultsEx<AreaInfo_SX> FetchAreaList(string userID, string station, string areaType)
        {
            // Builds one SQL string in stages: columns, joins that limit rows to areas in the
            // user's stations, key-point aggregates, optional filters and ordering. It then maps
            // each row to AreaInfo_SX and loads that area's key-point details with one extra query
            // per row.
            ResultsEx<AreaInfo_SX> results = new ResultsEx<AreaInfo_SX>();
            try
            {
                string sErrMessage = "";
                // DISTINCT is needed because the user may belong to several groups whose names all
                // appear in an area's station list, and each match adds a joined row. The join's
                // LIKE '%,name,%' depends on station being stored with leading and trailing
                // commas.
                string strSql = @" select distinct areas.ID,areas.Name,areas.AreaPolygon,areas.Area,areas.AreaType,
                                areas.station,areas.UserIDs,areas.UserNames,areas.ParentID,areas.IsExist,areas.巡检,areas.检漏 ,users.用户ID,areas1.Name as ParentName";
                // Points and PointIDs come from the two derived tables below. Each one
                // concatenates an area's key points with '|' through FOR XML PATH, then uses
                // LEFT(..., LEN-1) to drop the trailing '|'. Example: geometries g1 and g2 give
                // "g1|g2|", which becomes "g1|g2"; IDs 5 and 7 give "5|7".
                strSql += @",areas.PathPolygon,point.Geometry as Points,pointIds.GeometryID as PointIDs";
                // SqlNumber emits a plain integer for numeric input and a quoted, escaped literal
                // otherwise, so userID can be spliced straight into the join condition.
                strSql += string.Format(
                    @" from [CIV_PATROL_AREA] areas
                join FLOW_GROUPS groups on areas.station like '%,'+groups.名称+',%' and groups.类型 = 2 and areas.IsExist = 1
                join FLOW_USER_ROLE roles on groups.机构ID = roles.机构ID
                join FLOW_USERS users on users.用户ID = roles.用户ID and users.用户ID = {0} ", SqlNumber(userID));
                strSql += @"left join 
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
		                from [CIV_PATROL_KEYPOINT] b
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
				                [CIV_PATROL_KEYPOINT] a
			                WHERE
				                a.AreaID = b.AreaID FOR xml path ('')
		                ) as GeometryIDs
		                from [CIV_PATROL_KEYPOINT] b
		                group by AreaID
	                ) result
                ) pointIds on areas.ID=pointIds.AreaID ";
                // Self-join that supplies ParentName. It is a LEFT join, so areas whose ParentID
                // matches no row are still returned, with a null ParentName.
                strSql += @" left join [CIV_PATROL_AREA] areas1 on areas.ParentID = areas1.ID";
                // "1=1" lets each optional filter below be appended as "and ..." without checking
                // whether it is the first condition.
                strSql += " where 1=1";
                if (!String.IsNullOrEmpty(areaType))
                {
                    strSql += " and areas.AreaType = " + SqlNumber(areaType);
                }
                if (!String.IsNullOrWhiteSpace(station))
                {
                    // The stored station is wrapped in commas again before matching, so only whole
                    // entries match. Example: station "S1" matches ",S1,S2," but not ",S10,".
                    strSql += " and ',' + areas.station + ',' like '%," + SqlText(station) + ",%'";
                }
                strSql += " order by areas.Name";
                DataTable dtProperty = DataBaseHelper.ExecuteDataTable(strSql, out sErrMessage);
                // A null table or any non-empty error message counts as failure; the exception is
                // caught below and reported as status 1004.
                if (dtProperty == null || sErrMessage != "") throw new Exception(sErrMessage);
                List<AreaInfo_SX> lstAreaInfo = new List<AreaInfo_SX>();
                foreach (DataRow dr in dtProperty.Rows)
                {
                    AreaInfo_SX areaInfo = new AreaInfo_SX();
                    areaInfo.ID = Convert.ToInt32(dr["ID"]);
                    areaInfo.Name = dr["Name"].ToString();
                    areaInfo.AreaPolygon = dr["AreaPolygon"].ToString();
                    areaInfo.Area = DBTool.ToFloat(dr["Area"]);
                    areaInfo.AreaType = dr["AreaType"].ToString();
                    areaInfo.Station = dr["station"].ToString();
                    // Removes the wrapping commas for the client: ",A,B," becomes "A,B". UserIDs
                    // and UserNames below get the same treatment.
                    if (!String.IsNullOrEmpty(areaInfo.Station))
                        areaInfo.Station = areaInfo.Station.Trim(new[] { ',' });
                    areaInfo.UserIDs = dr["UserIDs"].ToString();
                    if (!String.IsNullOrEmpty(areaInfo.UserIDs))
                        areaInfo.UserIDs = areaInfo.UserIDs.Trim(new[] { ',' });
                    areaInfo.UserNames = dr["UserNames"].ToString();
                    if (!String.IsNullOrEmpty(areaInfo.UserNames))
                        areaInfo.UserNames = areaInfo.UserNames.Trim(new[] { ',' });
                    areaInfo.ParentID = Convert.ToInt32(dr["ParentID"]);
                    areaInfo.ParentName = Convert.ToString(dr["ParentName"]);
                    areaInfo.IsExist = Convert.ToInt32(dr["IsExist"]);
                    areaInfo.PathPolygon = dr["PathPolygon"].ToString();
                    areaInfo.Points = dr["Points"].ToString();
                    areaInfo.PointIDs = dr["PointIDs"].ToString();
                    // Second lookup per area that fills KeyPoints with geometry, class, layer and
                    // remark. It goes through DatabaseHelper.Instance, which reports errors
                    // through a ref string. A failure for any single area aborts the whole list.
                    strSql = @"select Geometry,Class,LayerName,Remark from CIV_PATROL_KEYPOINT where AreaID =" + areaInfo.ID;
                    DataTable dkeyPoints = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref sErrMessage);
                    if (dkeyPoints == null || sErrMessage != "") throw new Exception("查询CIV_PATROL_KEYPOINT信息失败");
                    foreach (DataRow drr in dkeyPoints.Rows)
                    {
                        PatrolKeyPointInfo info = new PatrolKeyPointInfo();
                        info.Geometry = DBTool.ToString(drr["Geometry"]);
                        info.Class = DBTool.ToString(drr["Class"]);
                        info.LayerName = DBTool.ToString(drr["LayerName"]);
                        // Key points with no layer name are given the default layer "关键点".
                        if (String.IsNullOrEmpty(info.LayerName))
                        {
                            info.LayerName = "关键点";
                        }

                        info.Remark = DBTool.ToString(drr["Remark"]);
                        areaInfo.KeyPoints.Add(info);
                    }

                    areaInfo.isPatrol = DBTool.ToInt(dr["巡检"]);
                    areaInfo.isLeak = DBTool.ToInt(dr["检漏"]);
                    lstAreaInfo.Add(areaInfo);
                }
                results.getMe = lstAreaInfo;
            }
            catch (Exception exp)
            {
                // Every failure, from either query or from a conversion, ends here: the message is
                // prefixed with "查询失败:" and the status code set to 1004.
                results.say.errMsg = "查询失败:" + exp.Message;
                results.say.statusCode = "1004";
            }
            return results;
        }


        internal static ResultsEx<AreaInfo> FetchAreaListForPlan(string userID, string areaType, bool flag,
            string areaIDs, bool findNoExist, string station)
        {
            // Same approach as FetchAreaList, plus three switches. When flag is true, the path,
            // point and key-point data are left out. When findNoExist is true, areas with IsExist
            // = 0 are kept. When areaIDs is given, the result is limited to those IDs.
            var results = new ResultsEx<AreaInfo>();
            try
            {
                string sErrMessage = "";
                string strSql = @" select distinct areas.ID,areas.Name,areas.AreaPolygon,areas.Area,areas.AreaType,
                                areas.station,areas.UserIDs,areas.UserNames,areas.ParentID,areas.IsExist,users.用户ID,areas1.Name as ParentName";
                // This flag check, the one that adds the derived tables and the one in the row
                // loop must stay aligned. The row loop reads PathPolygon, Points and PointIDs only
                // when these columns were selected.
                if (!flag)
                {
                    strSql += ",areas.PathPolygon,point.Geometry as Points,pointIds.GeometryID as PointIDs";
                }

                if (findNoExist)
                {
                    // This join is the same as the one in the else branch except that it lacks
                    // "areas.IsExist = 1", so deleted areas are returned too.
                    strSql += string.Format(@" from CIV_PATROL_AREA areas 
                    join FLOW_GROUPS groups on areas.station like '%,'+groups.名称+',%' and groups.类型 = 2
                    join FLOW_USER_ROLE roles on groups.机构ID = roles.机构ID
                    join FLOW_USERS users on users.用户ID = roles.用户ID and users.用户ID = {0} ", SqlNumber(userID));
                }
                else
                {
                    strSql += string.Format(
                        @" from CIV_PATROL_AREA areas
                    join FLOW_GROUPS groups on areas.station like '%,'+groups.名称+',%' and groups.类型 = 2 and areas.IsExist = 1
                    join FLOW_USER_ROLE roles on groups.机构ID = roles.机构ID
                    join FLOW_USERS users on users.用户ID = roles.用户ID and users.用户ID = {0} ", SqlNumber(userID));
                }

                if (!flag)
                {
                    strSql += @"left join 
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

                strSql += " left join CIV_PATROL_AREA areas1 on areas.ParentID = areas1.ID";
                strSql += " where 1=1";
                if (!string.IsNullOrEmpty(areaType))
                {
                    strSql += " and areas.AreaType = " + SqlNumber(areaType);
                }

                if (!string.IsNullOrWhiteSpace(areaIDs))
                {
                    // Turns a comma list into quoted literals. Example: "3,5," is trimmed to
                    // "3,5", then becomes "'3','5'", giving "areas.ID in ('3','5')".
                    var areaIdStr = string.Join(",",
                        areaIDs.Trim(',').Split(',').Select(a => string.Format("'{0}'", SqlText(a))));
                    strSql += " and areas.ID in (" + areaIdStr + ")";
                }

                if (!string.IsNullOrWhiteSpace(station))
                {
                    strSql += " and ',' + areas.station + ',' like '%," + SqlText(station) + ",%'";
                }

                strSql += " order by areas.Name";

                DataTable dtProperty =
                    CityServer.Lawer.DataBaseHelper.ExecuteDataTable(strSql, out sErrMessage);
                // Unlike FetchAreaList, the database message is replaced with a generic text
                // before the exception is thrown.
                if (dtProperty == null || sErrMessage != "") throw new Exception("查询失败");
                List<AreaInfo> lstAreaInfo = new List<AreaInfo>();
                foreach (DataRow dr in dtProperty.Rows)
                {
                    AreaInfo areaInfo = new AreaInfo();
                    areaInfo.ID = Convert.ToInt32(dr["ID"]);
                    areaInfo.Name = dr["Name"].ToString();
                    areaInfo.AreaPolygon = dr["AreaPolygon"].ToString();
                    areaInfo.Area = DBTool.ToFloat(dr["Area"]);
                    areaInfo.AreaType = dr["AreaType"].ToString();
                    areaInfo.Station = dr["station"].ToString();
                    if (!String.IsNullOrEmpty(areaInfo.Station))
                        areaInfo.Station = areaInfo.Station.Trim(new[] {','});
                    areaInfo.UserIDs = dr["UserIDs"].ToString();
                    if (!String.IsNullOrEmpty(areaInfo.UserIDs))
                        areaInfo.UserIDs = areaInfo.UserIDs.Trim(new[] {','});
                    areaInfo.UserNames = dr["UserNames"].ToString();
                    if (!String.IsNullOrEmpty(areaInfo.UserNames))
                        areaInfo.UserNames = areaInfo.UserNames.Trim(new[] {','});
                    areaInfo.ParentID = Convert.ToInt32(dr["ParentID"]);
                    areaInfo.ParentName = Convert.ToString(dr["ParentName"]);
                    areaInfo.IsExist = Convert.ToInt32(dr["IsExist"]);
                    // Reading these columns without the flag check would throw, because the query
                    // selected them only when flag is false.
                    if (!flag)
                    {
                        areaInfo.PathPolygon = dr["PathPolygon"].ToString();
                        areaInfo.Points = dr["Points"].ToString();
                        areaInfo.PointIDs = dr["PointIDs"].ToString();
                        strSql = @"select Geometry,Class,LayerName,Remark from CIV_PATROL_KEYPOINT where AreaID =" +
                                 areaInfo.ID;
                        DataTable dkeyPoints = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref sErrMessage);
                        if (dkeyPoints == null || sErrMessage != "") throw new Exception("查询CIV_PATROL_KEYPOINT信息失败");
                        foreach (DataRow drr in dkeyPoints.Rows)
                        {
                            PatrolKeyPointInfo info = new PatrolKeyPointInfo();
                            info.Geometry = DBTool.ToString(drr["Geometry"]);
                            info.Class = DBTool.ToString(drr["Class"]);
                            info.LayerName = DBTool.ToString(drr["LayerName"]);
                            if (String.IsNullOrEmpty(info.LayerName))
                            {
                                info.LayerName = "关键点";
                            }

                            info.Remark = DBTool.ToString(drr["Remark"]);
                            areaInfo.KeyPoints.Add(info);
                        }
                    }

                    lstAreaInfo.Add(areaInfo);
                }

                results.getMe = lstAreaInfo;
            }
            catch (Exception exp)
            {
                results.say.errMsg = "查询失败:" + exp.Message;
                results.say.statusCode = "1004";
            }
            return results;
        }

        /// <summary>
        /// 区域同步到巡检管理平台
        /// </summary>
        internal static void SyncAreaInfo()
        {
            // Mirrors CIV_PATROL_AREA into SX_AREA_MANAGE by emptying the target and copying every
            // row. IDENTITY_INSERT keeps the source IDs, which is why the delete must run first.
            // "select *,1" relies on CIV_PATROL_AREA having exactly the eleven listed columns in
            // that order, with 巡检 supplied as the constant 1.
            string deleteSql = @"delete SX_AREA_MANAGE";
            string insertSql = @"set IDENTITY_INSERT [SX_AREA_MANAGE] on;
                                insert into [SX_AREA_MANAGE]([ID]
                                      ,[Name]
                                      ,[PathPolygon]
                                      ,[AreaPolygon]
                                      ,[AreaType]
                                      ,[station]
                                      ,[UserIDs]
                                      ,[UserNames]
                                      ,[ParentID]
                                      ,[IsExist]
                                      ,[Area],巡检)  select *,1 from [dbo].[CIV_PATROL_AREA]
                                set IDENTITY_INSERT [SX_AREA_MANAGE] on;";
            DataBaseHelper.ExecuteNonQuery(deleteSql);
            DataBaseHelper.ExecuteNonQuery(insertSql);
        }

        internal static ResultsEx<int> GetAreaHasChild(string id, string type)
        {
            // The type picks which table to count child areas in. "巡检" uses
            // SX_AREA_MANAGE.ParentID and "养护" uses 设备养护区域表.上级区域ID; only rows with IsExist = 1
            // count.
            ResultsEx<int> results = new ResultsEx<int>();
            string strSql = "";
            string errMsg = "";
            if (!String.IsNullOrWhiteSpace(type))
            {
                if (type == "巡检")
                {
                    strSql = @"select CASE when COUNT(*) > 0 then 1 else 0 end as 是否有下级区域 from [SX_AREA_MANAGE] where ParentID = " +
                             SqlNumber(id) + " and IsExist =1";
                }
                else if (type == "养护")
                {
                    strSql =
                        @"select CASE when COUNT(*) > 0 then 1 else 0 end as 是否有下级区域 from 设备养护区域表 where 上级区域ID = " +
                        SqlNumber(id) + " and IsExist =1";
                }
            }

            int isHasChild = 0;
            // On a database error the method returns status 0001 with the message. On success
            // getMe receives the single 0/1 value from the CASE expression.
            DataTable dtChild = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (dtChild == null || errMsg != "")
            {
                results.say.statusCode = "0001";
                results.say.errMsg = errMsg;
                return results;
            }

            foreach (DataRow dr in dtChild.Rows)
            {
                isHasChild = Convert.ToInt32(dr["是否有下级区域"]);
                results.getMe.Add(isHasChild);
            }

            return results;
        }

        public static ResultsEx<AreaInfo> AddNewArea(Stream stream)
        {
            // Reads the body as URL-encoded form fields, decoded with the system default encoding.
            // An empty or missing ParentID becomes 0; a non-numeric value makes int.Parse throw.
            // KeyPoints arrives as a JSON array and is handed on unparsed.
            AreaInfo areaInfo = new AreaInfo();
            StreamReader streamReader = new StreamReader(stream, Encoding.Default);
            NameValueCollection postBody = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
            areaInfo.Name = postBody["Name"];
            areaInfo.ParentID = string.IsNullOrEmpty(postBody["ParentID"]) ? 0 : int.Parse(postBody["ParentID"]);
            areaInfo.PathPolygon = postBody["PathPolygon"];
            areaInfo.AreaPolygon = postBody["AreaPolygon"];
            areaInfo.AreaType = postBody["AreaType"];
            areaInfo.UserIDs = postBody["UserIDs"];
            areaInfo.UserNames = postBody["UserNames"];
            areaInfo.Points = postBody["Points"];
            areaInfo.Station = postBody["Station"];
            string keyPointsInfo = postBody["KeyPoints"];
            string isDutyStation = postBody["isDutyStation"];
            string userNames = postBody["UserNames"];
            return AddNewArea(areaInfo, keyPointsInfo, isDutyStation, userNames);
        }

        /// <summary>
        /// 根据点集合计算面积
        /// </summary>
        /// <param name="vectorPoints"></param>
        /// <returns></returns>
        public static float CalculateArea(List<Point> vectorPoints)
        {
            // Shoelace formula. The index (i+1)%pointCount wraps the last point back to the first,
            // so the ring need not repeat its start. If it does repeat it, the extra term is zero.
            // Abs makes the result independent of winding direction. Example:
            // (0,0),(2,0),(2,2),(0,2) gives terms 0+4+4+0 = 8, so the area is 0.5*8 = 4. An empty
            // list gives 0.
            int i = 0;
            int pointCount = 0;
            double area = 0;
            pointCount = vectorPoints.Count;
            for (i = 0; i < pointCount; i++)
            {
                area += vectorPoints[i].X*vectorPoints[(i + 1)%pointCount].Y -
                        vectorPoints[(i + 1)%pointCount].X*vectorPoints[i].Y;
            }
            return (float) Math.Abs(0.5*area);
        }


        public static ResultsEx<AreaInfo> AddNewArea(AreaInfo areaInfo, string KeyPoints, string isDutyStation,
            string userNames)
        {
            // The order is: reject a duplicate name, normalize the comma lists, compute the area,
            // insert the area row, then insert the two kinds of key points against the new ID.
            ResultsEx<AreaInfo> results = new ResultsEx<AreaInfo>();
            string sErrMessage = "";
            // Only live areas (IsExist = 1) in SX_AREA_MANAGE count as duplicates, so the name of
            // a deleted area can be reused.
            string strSql = "select count(*) from [SX_AREA_MANAGE] where IsExist=1 and Name = '" + SqlText(areaInfo.Name) + "'";
            int nAreaCount = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(strSql, ref sErrMessage));
            if (!String.IsNullOrEmpty(sErrMessage))
            {
                results.say.statusCode = "0001";
                results.say.errMsg = sErrMessage;
                return results;
            }
            if (nAreaCount > 0)
            {
                results.say.statusCode = "0001";
                results.say.errMsg = @"已存在同名区域,请更换名称再进行保存";
                return results;
            }
            // Wraps the IDs in commas (",1,2,") to match the stored list format that the
            // whole-entry LIKE filters depend on.
            string userIds = areaInfo.UserIDs != "" ? "," + areaInfo.UserIDs + "," : "";
            // Drops every name containing "站点_" before storing. Example: "a,站点_X,b" is rebuilt as
            // "a,b," and trimmed to "a,b", then stored as ",a,b,".
            string[] userNameSp = areaInfo.UserNames.Split(',');//避免出现“站点_”的空站
            areaInfo.UserNames = "";
            foreach (string u in userNameSp)
            {
                if (u.Contains("站点_"))
                {
                    continue;
                }
                areaInfo.UserNames += u + ",";
            }
            areaInfo.UserNames = areaInfo.UserNames.Trim(',');
            string areaUserNames = areaInfo.UserNames != "" ? "," + areaInfo.UserNames + "," : "";
            // Station must be stored comma-wrapped. The join in FetchAreaList matches "%,group
            // name,%" against the raw column.
            string stationIds = areaInfo.Station != "" ? "," + areaInfo.Station + "," : "";
            List<Point> vectorPoints = new List<Point>();
            string areaPolygon = areaInfo.AreaPolygon;
            if (!String.IsNullOrWhiteSpace(areaPolygon))
            {
                // Parses the polygon text: it drops the first 12 characters and everything from
                // the first "]]]", then turns each "],[" into "|". Example: "1,2],[3,4],[5,6"
                // becomes "1,2|3,4|5,6", which gives three points. The text must contain "]]]"
                // after its 12th character, or Substring throws.
                areaPolygon = areaPolygon.Substring(12);
                areaPolygon = areaPolygon.Substring(0, areaPolygon.IndexOf("]]]"));
                areaPolygon = areaPolygon.Replace("],[", "|");
                foreach (string st in areaPolygon.Split('|'))
                {
                    // Fragments without a comma cannot be an x,y pair and are skipped rather than
                    // parsed.
                    if (!st.Contains(","))
                        continue;

                    vectorPoints.Add(new Point(Convert.ToDouble(st.Split(',')[0]), Convert.ToDouble(st.Split(',')[1])));
                }
                areaInfo.Area = CalculateArea(vectorPoints);
            }
            // Inserts the live area and returns the new key with "select @@IDENTITY" in the same
            // batch. Area stays unchanged when no polygon was posted.
            strSql = String.Format(
                @"insert into [SX_AREA_MANAGE](Name,PathPolygon,AreaPolygon,AreaType,station,UserIDs,UserNames,Area,ParentID, IsExist) values('{0}','{1}','{2}',{3},'{4}','{5}','{6}','{7}',{8},1);select @@IDENTITY",
                SqlText(areaInfo.Name), SqlText(areaInfo.PathPolygon), SqlText(areaInfo.AreaPolygon),
                SqlNumber(areaInfo.AreaType), SqlText(stationIds), SqlText(userIds),
                SqlText(areaUserNames), areaInfo.Area, areaInfo.ParentID);
            int nAreaID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(strSql, ref sErrMessage));
            areaInfo.ID = nAreaID;
            // The error check comes after ID is assigned, but on failure the method still returns
            // status 0001 before any key point is written.
            if (!String.IsNullOrEmpty(sErrMessage))
            {
                results.say.statusCode = "0001";
                results.say.errMsg = sErrMessage;
                return results;
            }

            //插入巡检区域关键点
            if (!String.IsNullOrWhiteSpace(areaInfo.Points))
            {
                string[] points = areaInfo.Points.Split('|');
                List<int> pointIds = new List<int>();
                for (int i = 0; i < points.Length; i++)
                {
                    strSql =
                        String.Format(
                            @"insert into [SX_AREA_KEYPOINT](Geometry,AreaID,AreaName) values('{0}','{1}','{2}')select @@IDENTITY",
                            SqlText(points[i]),
                            areaInfo.ID, SqlText(areaInfo.Name));
                    int id = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(strSql, ref sErrMessage));
                    if (sErrMessage == "")
                    {
                        pointIds.Add(id);
                    }
                }

                areaInfo.PointIDs = String.Join(",", pointIds.ToArray());
            }

            //插入任务关键点
            if (!String.IsNullOrWhiteSpace(KeyPoints))
            {
                List<PatrolKeyPointInfo> points = JsonConvert.DeserializeObject<List<PatrolKeyPointInfo>>(KeyPoints);
                List<int> pointIds = new List<int>();
                foreach (var curPoint in points)
                {
                    try
                    {
                        strSql =
                            String.Format(
                                @"insert into [SX_AREA_KEYPOINT](Geometry,AreaID,AreaName,Class,LayerName,Remark) values('{0}','{1}','{2}','{3}','{4}','{5}')select @@IDENTITY",
                                SqlText(curPoint.Geometry), areaInfo.ID, SqlText(areaInfo.Name), SqlText(curPoint.Class),
                                SqlText(curPoint.LayerName), SqlText(curPoint.Remark));
                        int id = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(strSql, ref sErrMessage));
                        if (sErrMessage == "")
                        {
                            pointIds.Add(id);
                        }
                    }
                    catch (SystemException sysexp)
                    {
                        results.say.statusCode = "1003";
                        results.say.errMsg = "插入任务关键点信息失败" + sysexp.Message;
                    }
                }

                areaInfo.PointIDs = String.Join(",", pointIds.ToArray());
                areaInfo.KeyPoints = points;
            }

            areaInfo.ID = nAreaID;
            results.getMe.Add(areaInfo);

            return results;
        }

        public static ResultsEx<AreaInfo> DeleteOneArea(Stream stream)
        {
            // The ID must be present and numeric, or int.Parse throws before anything is deleted.
            StreamReader streamReader = new StreamReader(stream, Encoding.Default);
            NameValueCollection postBody = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
            int areaInfo = int.Parse(postBody["ID"]);

            // The name is read before MyPlan deletes the area, because the matching leak plan is
            // looked up by name afterwards.
            string sql = string.Format(@"select Name from [CIV_PATROL_AREA] where ID={0}", areaInfo);
            string areaName = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));

            var rst = MyPlan.DeleteOneArea(areaInfo);
            // If MyPlan reports an error, its result is returned as-is and the leak plan is left
            // untouched.
            if(!string.IsNullOrWhiteSpace(rst.say.errMsg))
                return rst;

            if (isLeakArea(areaInfo))
            {
                // For leak-check areas, the PlanType 1 plan with the same name is deactivated
                // (IsExist = 0) rather than deleted.
                string strSql = "update [SX_LEAK_PLAN] set [IsExist]=0 where [Name]='" + SqlText(areaName) + "' and [PlanType]=1";
                DataBaseHelper.ExecuteNonQuery(strSql);
            }

            return rst;
        }


        /// <summary>
        /// 设置区域检漏，检漏的id作用areaId
        /// </summary>
        /// <param name="areaId"></param>
        /// <param name="checkedflag"></param>
        /// <returns></returns>
        internal static Status SetArea2Type(string areaId, bool checkedflag, string type, string uid, string userName)
        {
            // Status starts out as an error; only the end of the try block sets "0000". Any thrown
            // message, including an unknown type, is returned with code "0001".
            Status status = new Status();
            try
            {
                if (String.IsNullOrWhiteSpace(areaId))
                {
                    throw new Exception("网络异常");
                }
                string sql = @"select * from [CIV_PATROL_AREA] 
                                where [ID]=" + SqlNumber(areaId) + " and [IsExist]=1";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                // The area must exist, be live and match exactly one row, or the whole operation
                // fails.
                if (dt == null || dt.Rows.Count != 1)
                {
                    throw new Exception("当前区域异常");
                }
                DataRow dr = dt.Rows[0];


                int curAreaId = DBTool.ToInt(areaId);
                string curAreaName = DBTool.ToString(dr["name"]);
                string areaPolygon = DBTool.ToString(dr["AreaPolygon"]);
                int areaParentId = DBTool.ToInt(dr["ParentID"]);
                bool status1 = false;
                switch (type)
                {
                    case "巡检":
                        int pitrol = checkedflag ? 1 : 0;
                        string sql1 = string.Format(@"update CIV_PATROL_AREA 
                                                     set 巡检={0} 
                                                     where ID={1}", pitrol, curAreaId);
                        // Success requires exactly one updated row.
                        status1 = DataBaseHelper.ExecuteNonQuery(sql1) == 1;
                        break;
                    case "检漏":
                        // Collects the geometries of the area's key points as LeakPlanKeyPointBase
                        // positions. The JSON list is passed as an empty string when there are
                        // none.
                        string strKeyPoints = string.Format(@"select * from [CIV_PATROL_KEYPOINT]
                                                     where [AreaID]={0}", curAreaId);
                        DataTable dtKeypoints = DataBaseHelper.ExecuteDataTable(strKeyPoints);
                        List<Peldavia.MapGISCitySvr.Leak_SX.LeakPlanKeyPointBase>  planKeyPoints= new List<LeakPlanKeyPointBase>();
                        if (dtKeypoints != null)
                        {
                            if (dtKeypoints.Rows.Count > 0)
                            {
                                foreach (DataRow dr1 in dtKeypoints.Rows)
                                {
                                    LeakPlanKeyPointBase item = new LeakPlanKeyPointBase();
                                    item.Position = DBTool.ToString(dr1["Geometry"]);
                                    planKeyPoints.Add(item);
                                }
                            }
                        }
                        string strKeypoints = planKeyPoints.Count > 0 ? JsonConvert.SerializeObject(planKeyPoints):"";
                        status1 = SetArea2Leak(checkedflag, curAreaId, 1, curAreaName, userName, uid, areaPolygon, strKeypoints);
                        break;
                }

                // Also catches a type that is neither "巡检" nor "检漏": status1 stays false, so the
                // message becomes "<type>设置失败".
                if (!status1)
                {
                    throw new Exception(type + "设置失败");
                }

            }
            catch (Exception exp)
            {
                status.statusCode = "0001";
                status.errMsg = exp.Message;
                return status;
            }
            status.statusCode = "0000";
            status.errMsg = "";
            return status;
        }

        private static bool SetArea2PatrolForIsExist(DataRow dr, int areaId)
        {
            // Marks the area, and its parent when ParentID > 0, as live, and sets 巡检 = 1 in
            // SX_AREA_MANAGE. All statements run in one transaction, so either all apply or none
            // do.
            int curAreaId = DBTool.ToInt(dr["ID"]);
            int areaParentId = DBTool.ToInt(dr["ParentID"]);
            ArrayList arrSql = new ArrayList();
            string sql1 = string.Format(@"update CIV_PATROL_AREA set isExist=1 where ID={0}", curAreaId);
            arrSql.Add(sql1);
            if (areaParentId > 0)
            {
                sql1 = string.Format(@"update CIV_PATROL_AREA set isExist=1 where ID={0}", areaParentId);
                arrSql.Add(sql1);
            }
            sql1 = string.Format(@"update [SX_AREA_MANAGE] set [巡检]=1 where ID={0}", areaId);
            arrSql.Add(sql1);
            return DataBaseHelper.ExecuteTransation(arrSql);
        }

        private static bool SetArea2Leak(bool checkedflag, int areaId, int planType, string areaName, string userName,
            string uid, string rings, string pointList)
        {
            // Turning the flag off deactivates the area's PlanType 1 plan and clears 检漏 in one
            // transaction. Turning it on reuses a live plan, then an inactive one, and creates a
            // new plan only when neither exists.
            string sql;
            if (!checkedflag)
            {
                string sql1 = "update [SX_LEAK_PLAN] set [IsExist]=0 where [Name]='" + SqlText(areaName) + "' and [PlanType]=1";
                sql = string.Format(@"update [CIV_PATROL_AREA] set [检漏]=0 where ID={0}", areaId);
                ArrayList arr = new ArrayList();
                arr.Add(sql1);
                arr.Add(sql);
                return DataBaseHelper.ExecuteTransation(arr);
            }
            sql = "select ID from  [SX_LEAK_PLAN] where [Name]='" + SqlText(areaName) + "' and IsExist=1 and [PlanType]=1";
            // A scalar read as 0 is treated as "no such plan"; plan IDs are expected to be
            // positive.
            int leakId = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));
            if (leakId > 0)
            {
                return SetArea2LeakForExist(leakId, areaId);
            }
            sql = "select ID from  [SX_LEAK_PLAN] where [Name]='" + SqlText(areaName) + "' and IsExist=0 and [PlanType]=1";
            int leakIdForInexistence = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));
            if (leakIdForInexistence == 0)
            {
                Peldavia.MapGISCitySvr.Plug.ServiceManage.Leak_SX plan = new Peldavia.MapGISCitySvr.Plug.ServiceManage.Leak_SX();
                // The new plan takes the area name for both name arguments, and rings carries the
                // area polygon. The flag update below runs only after InsertLeakPlan reports
                // success.
                InsertLeakPlanResult results = plan.InsertLeakPlan(planType, areaName,areaName, userName, uid, rings,
                    "0", "3381759", pointList, false);
                if (results == null)
                {
                    return false;
                }
                if (!results.rnt.IsSuccess)
                {
                    return false;
                }
                sql = string.Format(@"update [CIV_PATROL_AREA] set [检漏]=1 where ID={0}", areaId);
                // Not part of a transaction with the plan insert; success means at least one row
                // was updated.
                return DataBaseHelper.ExecuteNonQuery(sql) > 0;
            }
            return SetArea2LeakForExist(leakIdForInexistence, areaId);
        }

        private static bool SetArea2LeakForExist(int leakId, int areaId)
        {
            // Reactivating the plan and setting the area's 检漏 flag run in one transaction, so the
            // two stay consistent.
            ArrayList arrSql = new ArrayList();
            string sql = string.Format(@"update SX_LEAK_PLAN set IsExist=1 where ID={0}", leakId);
            arrSql.Add(sql);
            sql = string.Format(@"update [CIV_PATROL_AREA] set [检漏]=1 where ID={0}", areaId);
            arrSql.Add(sql);
            return DataBaseHelper.ExecuteTransation(arrSql);
        }

        /// <summary>
        /// 判断是否为检漏区域
        /// </summary>
        /// <param name="areaID"></param>
        /// <returns></returns>
        public static bool isLeakArea(int areaID)
        {
            // True only when the 检漏 column reads as 1; any other value counts as false.
            string strSql = string.Format(@"select 检漏 from [CIV_PATROL_AREA] where ID={0}", areaID);
            return DBTool.ToInt(DataBaseHelper.ExecuteScalar(strSql)) == 1;
        }

        public static ResultsEx<AreaInfo> EditAreaInfo(Stream stream)
        {
            ResultsEx<AreaInfo> results = new ResultsEx<AreaInfo>();
            AreaInfo areaInfo = new AreaInfo();
            StreamReader streamReader = new StreamReader(stream, Encoding.Default);
            NameValueCollection postBody = HttpUtility.ParseQueryString(streamReader.ReadToEnd());
            // ID must be numeric. ParentID "" becomes 0, but unlike AddNewArea a missing ParentID
            // makes int.Parse throw.
            areaInfo.ID = int.Parse(postBody["ID"]);
            areaInfo.Name = postBody["Name"];
            areaInfo.ParentID = postBody["ParentID"]=="" ? 0 : int.Parse(postBody["ParentID"]);
            areaInfo.PathPolygon = postBody["PathPolygon"];
            areaInfo.AreaPolygon = postBody["AreaPolygon"];
            areaInfo.UserIDs = postBody["UserIDs"];
            areaInfo.UserNames = postBody["UserNames"];
            areaInfo.isDutyStation = postBody["isDutyStation"];
            areaInfo.Points = postBody["Points"];
            string keyPoints = postBody["KeyPoints"];
            if (!string.IsNullOrWhiteSpace(keyPoints))
            {
                areaInfo.KeyPoints = JsonConvert.DeserializeObject<List<PatrolKeyPointInfo>>(keyPoints);
            }
            // The current name is captured before MyPlan.EditAreaInfo runs. The leak plan is still
            // stored under the old name, so it is found by that name and renamed after the edit.
            // Example: renaming area "A" to "B" finds plan "A" and renames it "B".
            string sql = string.Format(@"select name from [CIV_PATROL_AREA] where ID={0}", areaInfo.ID);
            string areaName = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
            results = MyPlan.EditAreaInfo(areaInfo);
            if (!string.IsNullOrWhiteSpace(results.say.errMsg))
            {
                return results;
            }


            //检漏计划
            if (isLeakArea(areaInfo.ID))
            {
                // Only a live PlanType 1 plan is synchronized; an inactive plan keeps its old name
                // and data.
                string strSql = "select ID from SX_LEAK_PLAN where name='" + SqlText(areaName) +
                                "' and IsExist=1 and  [PlanType]=1";
                int leakId = DBTool.ToInt(DataBaseHelper.ExecuteScalar(strSql));
                if (leakId > 0)
                {
                    ArrayList arrSql = new ArrayList();
                    // One transaction renames the plan and copies the new polygon into the plan's
                    // newest SX_LEAK_PLAN_REG_LINE row, the one with the highest ID. It also
                    // replaces all of the plan's key points, so posting no KeyPoints leaves the
                    // plan with none.
                    string stritem = string.Format(@"update SX_LEAK_PLAN set Name ='{0}' where ID={1}", SqlText(areaInfo.Name),
                        leakId);
                    arrSql.Add(stritem);
                    string stritem2 = string.Format(@"update SX_LEAK_PLAN_REG_LINE set AreaRange='{0}' 
                                        where ID in (select max(ID) from SX_LEAK_PLAN_REG_LINE where PlanID = {1})",
                        SqlText(areaInfo.AreaPolygon),
                        leakId);
                    arrSql.Add(stritem2);
                    string stritem3 = string.Format(@"delete SX_LEAK_PLAN_KEYPOINT where PlanID={0}", leakId);
                    arrSql.Add(stritem3);
                    if (areaInfo.KeyPoints != null && areaInfo.KeyPoints.Count > 0)
                    {
                        foreach (var point in areaInfo.KeyPoints)
                        {
                            try
                            {
                                string stritem4 = string.Format(@"insert into SX_LEAK_PLAN_KEYPOINT(PlanID,Position,Remark) 
                                values ({0},'{1}','{2}')", leakId, SqlText(point.Geometry), SqlText(point.Remark));
                                arrSql.Add(stritem4);
                            }
                            catch (SystemException sysexp)
                            {
                                //do nothing
                            }
                        }
                    }
                    DataBaseHelper.ExecuteTransation(arrSql);
                }

            }
            return results;
        }

        public static string GetIsDutyStation(string isDutyStation, string userNames)
        {
            // Returns "" unless isDutyStation is exactly "1" and userNames is non-empty.
            string rtnDutyStation = "";
            string sErrMessage = "";
            if (!String.IsNullOrEmpty(isDutyStation) && isDutyStation.Equals("1") && !String.IsNullOrEmpty(userNames))
            {
                // In the LIKE pattern, "[_]" matches a literal underscore, so only group names
                // beginning with "站点_" qualify. A plain "_" would match any single character.
                string strSql = @"select distinct g.名称 站点 from FLOW_USERS u join FLOW_USER_ROLE r on u.用户ID = r.用户ID
                              join FLOW_GROUPS g on r.机构ID = g.机构ID
                              where g.类型 = 2 and g.名称 like '站点[_]%'";
                // Each comma-separated user name becomes a quoted literal for the IN list.
                // Example: "a,b" becomes "'a','b'".
                strSql += string.Format(@" and u.名称 in ({0}) ",
                    string.Join(",", userNames.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
                // A query error is not reported; the method then returns an empty string, just as
                // when nothing matches.
                DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, out sErrMessage);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        // Joins the station names with commas and no trailing comma. Example: rows
                        // "站点_A" and "站点_B" give "站点_A,站点_B".
                        rtnDutyStation += DBTool.ToString(dr["站点"]);
                        if ((i + 1) < dt.Rows.Count)
                        {
                            rtnDutyStation += ",";
                        }
                    }
                }
            }
            return rtnDutyStation;
        }

        private static string SqlText(string value)
        {
            // Doubles single quotes so the value can sit inside a '...' literal; for example a'b
            // becomes a''b. Null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            long number;
            // Integer input is re-emitted in canonical form, so " 007" becomes "7". Anything else
            // is returned as an escaped quoted literal: x'y becomes 'x''y'.
            if (long.TryParse(value, out number))
            {
                return number.ToString();
            }
            return "'" + SqlText(value) + "'";
        }
    }
}
