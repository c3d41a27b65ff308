/*
 * Reads patrol plans, execution cycles, patrol areas with their key points, and plan equipment or
 * point lists from the database through DatabaseHelper, and maps each row into the Entity types.
 * GetPlanInfo is the main composite read. For each plan row it looks up the cycle name and the
 * area, calls GetfilterEquipmentInfo for the linked equipment layers, and attaches the plan's
 * imported points. GetPlanInfo, FetchAreaList and GetExoprtEqumentList add a missing column before
 * they read it, so the first call can change the schema. Numeric ids pass through ToSqlIdList
 * before they are concatenated into SQL, and the methods double single quotes in text values.
 * GetPlanInfo, FetchPlanCycleList and both FetchAreaList methods catch exceptions and report them
 * as say.errMsg with statusCode "1004"; the other methods let exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Robot;
using MapGISCitySvr_Patrol_Standard.Entity;
using System.Linq;
using MapGISCitySvr_Patrol_Standard.Util;
using System.Web;
using CityServer.DataTypes.Entity;
using Peldavia.MapGISCitySvr.Lawer;
using Newtonsoft.Json;
using CityServer.Lawer;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan
    {

        /// <summary>
        /// Turns a comma-separated id string into a list that is safe to splice into an SQL IN list
        /// or equality test: each piece that parses as a long is written back as digits, and any
        /// other piece becomes the SQL literal NULL.
        /// </summary>
        private static string ToSqlIdList(string ids)
        {
            // A null input is treated as empty, and splitting "" still yields one empty piece, so
            // null or "" gives "NULL". For example, "12, 7,abc" becomes "12,7,NULL", because
            // long.TryParse accepts surrounding whitespace but rejects "abc".
            return string.Join(",", (ids ?? "").Split(',').Select(s =>
            {
                long id;
                return long.TryParse(s, out id) ? id.ToString() : "NULL";
            }));
        }

        /// <summary>
        /// Returns the equipment feedback configuration rows whose IDs are in filterIDs and that
        /// are also linked to planId in CIV_PATROL_PLAN_LAYERS. filterIDs must not be null, because
        /// Trim is called on it directly.
        /// </summary>
        public static List<工单设备反馈配置表> GetfilterEquipmentInfo(string planId, string filterIDs)
        {
            var result = new List<工单设备反馈配置表>();
            // Stray leading or trailing commas are removed first, so ",3,5," becomes "3,5". A
            // string made only of commas then counts as empty and returns the empty list without
            // querying.
            filterIDs = filterIDs.Trim(',');
            if (string.IsNullOrWhiteSpace(filterIDs))
            {
                return result;
            }
            // The inner join keeps only configuration rows that have a layer link for this plan. A
            // layer linked to the plan more than once would appear once per link.
            var sql = string.Format(@"select T.* from 工单设备反馈配置表 T 
                            join [CIV_PATROL_PLAN_LAYERS] T1 on T.ID=T1.[LayerID]
                            where T.ID  in ({0}) and T1.[PlanID]={1}", ToSqlIdList(filterIDs), ToSqlIdList(planId));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            foreach (DataRow row in dt.Rows)
            {
                var item = new 工单设备反馈配置表();
                item.ID = Convert.ToInt32(row["ID"]);
                item.Name = row["图层名称"].ToString();
                item.流程名称 = row["流程名称"].ToString();
                item.节点名称 = row["节点名称"].ToString();
                item.反馈表名 = row["反馈表名"].ToString();
                // Each row costs one more lookup, FetchFeedbackItem keyed by the row ID, whose
                // getMe list becomes the item's feedback dictionary entries.
                item.FeedbackDicItems = FetchFeedbackItem(row["ID"].ToString()).getMe;

                // LayerName and LayerFilter come from the GIS layer and GIS filter columns, while
                // Name comes from the 图层名称 column, so Name and LayerName are different values.
                item.LayerName = row["GIS图层"].ToString();
                item.LayerFilter = row["GIS过滤条件"].ToString();

                result.Add(item);
            }

            return result;
        }

            public static ResultsEx<PlanInfo> GetPlanInfo(string planID)
            {
                // Builds a complete PlanInfo for one plan id. It chains several queries, and any
                // failure in them is turned into an error result rather than thrown.
                var results = new ResultsEx<PlanInfo>();
                try
                {
                    string error = "";
                    // The Condition column is added as VarChar(50) when absent, because the
                    // mapping below reads dr["Condition"] and would throw on a table without it.
                    if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_PLAN", "Condition", out error))
                    {
                        DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_PLAN" }, new string[] { "Condition" },
                            new string[] { "VarChar(50)" }, ref error);
                    }

                    // Only live plans (IsExist = 1) are returned, so a deleted plan yields an
                    // empty list with no error.
                    string sql = "select * from CIV_PATROL_PLAN where ID = " + ToSqlIdList(planID) + " and IsExist = 1";
                    DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (dt == null || error != "")
                        throw new System.Exception("查询计划模板详细信息出错");
                    // Imported points are fetched once, before the loop, and the same set is
                    // attached to every plan row returned.
                    sql = "select * from CIV_PATROL_PLAN_POINT where PlanID = " + ToSqlIdList(planID);
                    DataTable pointDt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                    if (error != "")
                        throw new System.Exception("查询计划模板的导入设备详细信息出错");
                    List<PlanInfo> list = new List<PlanInfo>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        PlanInfo info = new PlanInfo();
                        // Convert.ToInt32 throws on a DBNull value, so a null ID, CycleID, SeedID,
                        // UseFlag or AreaID makes the whole call fail with status "1004".
                        info.ID = Convert.ToInt32(dr["ID"]);
                        info.Name = dr["Name"].ToString();
                        info.CycleID = Convert.ToInt32(dr["CycleID"]);
                        // The cycle name is read with a separate scalar query per plan row, using
                        // the integer CycleID already parsed above.
                        sql = "select Name from CIV_PATROL_CYCLE where ID = " + info.CycleID;
                        info.CycleName = DatabaseHelper.Instance.ExecuteScalar(sql).ToString();
                        info.Travel = dr["Travel"].ToString();
                        info.CreatorName = dr["Creator"].ToString();
                        info.Station = dr["Station"].ToString();
                        info.CreateTime = dr["CreateTime"].ToString();
                        info.StartTime = dr["StartTime"].ToString();
                        info.Where = DBTool.ToString(dr["Condition"]);
                        info.EndTime = dr["EndTime"].ToString();
                        info.StartMonth = dr["StartMonth"].ToString();
                        info.StartWeek = dr["StartWeek"].ToString();
                        info.StartWeekday = dr["StartWeekday"].ToString();
                        info.UserIDs = dr["UserIDs"].ToString();
                        info.UserNames = dr["UserNames"].ToString();
                        info.SeedID = Convert.ToInt32(dr["SeedID"]);
                        info.Description = dr["Description"].ToString();
                        info.UseFlag = Convert.ToInt32(dr["UseFlag"]);
                        info.time1 = dr["time1"].ToString();
                        info.time2 = dr["time2"].ToString();
                        info.NeedFeedBack = DBTool.ToString(dr["NeedFeedBack"]);
                        info.WeekEndTask = DBTool.ToString(dr["WeekEndTask"]);
                        // fangxunLevel and TimeSapnForTwoOnDay are read only if the column exists,
                        // so tables without them still map; TimeSapnForTwoOnDay then defaults to
                        // "".
                        if (dt.Columns.Contains("fangxunLevel"))
                        {
                            info.fangxunLevel = DBTool.ToString(dr["fangxunLevel"]);
                        }

                        // The area is looked up by the plan's AreaID.
                        sql = "select * from CIV_PATROL_AREA where ID = " + Convert.ToInt32(dr["AreaID"]);
                        DataTable areaDt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                        if (areaDt == null || error != "")
                            throw new System.Exception("查询区域信息出错");
                        foreach (DataRow drArea in areaDt.Rows)
                        {
                            AreaInfo item = new AreaInfo();
                            item.ID = Convert.ToInt32(drArea["ID"]);
                            item.Name = drArea["Name"].ToString();
                            item.PathPolygon = drArea["PathPolygon"].ToString();
                            item.AreaPolygon = drArea["AreaPolygon"].ToString();
                            item.AreaType = drArea["AreaType"].ToString();
                            item.UserIDs = drArea["UserIDs"].ToString();
                            item.UserNames = drArea["UserNames"].ToString();
                            item.ParentID = Convert.ToInt32(drArea["ParentID"]);
                            item.Station = drArea["Station"].ToString();
                            item.Area = DBTool.ToFloat(drArea["Area"]);
                            // Each area row overwrites info.Area, so if several rows came back the
                            // last one would win. With no row, Area keeps whatever default
                            // PlanInfo gives it.
                            info.Area = item;
                        }

                        // Equipment is resolved through GetfilterEquipmentInfo, so only stored
                        // filter IDs that are numeric, exist in the configuration table and are
                        // linked to this plan survive.
                        info.Equipment = GetfilterEquipmentInfo(planID, DBTool.ToString(dr["FilterIDs"]));

                        List<string> ids = new List<string>();
                        List<string> names = new List<string>();
                        foreach (var item in info.Equipment)
                        {
                            ids.Add(item.ID.ToString());
                            names.Add(item.Name);
                        }

                        // FilterIDs and FilterNames are rebuilt from the resolved equipment rather
                        // than copied from the row. For example, a stored "3,5,9" where only 3 and
                        // 9 are linked to the plan comes back as "3,9", in the order the database
                        // returned the rows.
                        info.FilterIDs = string.Join(",", ids);
                        info.FilterNames = string.Join(",", names);

                        List<PlanPointInfo> points = new List<PlanPointInfo>();
                        
                        // The point query only threw when error was set, so pointDt is checked for
                        // null here; a null table leaves Point as an empty list.
                        if (pointDt != null)
                        {
                            foreach (DataRow pointRow in pointDt.Rows)
                            {
                                var item = new PlanPointInfo();
                                item.ID = DBTool.ToString(pointRow["ID"]);
                                item.PlanID = DBTool.ToString(pointRow["PlanID"]);
                                item.LayerName = DBTool.ToString(pointRow["LayerName"]);
                                item.GisLayer = DBTool.ToString(pointRow["GisLayer"]);
                                item.FieldName = DBTool.ToString(pointRow["FieldName"]);
                                item.FieldValue = DBTool.ToString(pointRow["FieldValue"]);
                                item.Position = DBTool.ToString(pointRow["Position"]);
                                item.Remark = DBTool.ToString(pointRow["Remark"]);
                                points.Add(item);
                            }
                        }
                        info.Point = points;

                        info.TimeSapnForTwoOnDay = dt.Columns.Contains("TimeSapnForTwoOnDay") ? DBTool.ToString(dr["TimeSapnForTwoOnDay"]) : "";


                        list.Add(info);
                    }
                    results.getMe = list;
                }
                catch(System.Exception e)
                {
                    // Every failure above, including the thrown messages and conversion errors,
                    // ends up here with the exception text appended and status code "1004".
                    results.say.errMsg = "查询出错" + e.Message;
                    results.say.statusCode = "1004";
                }
                return results;
            }

        /// <summary>
        /// 查找执行周期
        /// </summary>
        public static ResultsEx<CycleInfo> FetchPlanCycleList(string userID)
        {
            // Lists every execution cycle with IsExist = 1. All fields are copied as strings, with
            // no filtering by the userID argument in this query.
            var results = new ResultsEx<CycleInfo>();
            try
            {
                string error = "";
                string sql = string.Format("select * from CIV_PATROL_CYCLE where IsExist=1");
                DataTable ds = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (ds == null || error != "")
                    throw new System.Exception("查询失败");
                List<CycleInfo> infos = new List<CycleInfo>();
                foreach (DataRow dr in ds.Rows)
                {
                    CycleInfo item = new CycleInfo();
                    item.ID = dr["ID"].ToString();
                    item.Name = dr["Name"].ToString();
                    item.CycleLen = dr["CycleLen"].ToString();
                    item.Unit = dr["Unit"].ToString();
                    item.Frequency = dr["Frequency"].ToString();
                    infos.Add(item);
                }
                results.getMe = infos;
            }
            catch (System.Exception e)
            {
                // A null table or a reported database error is turned into this error result with
                // status "1004".
                results.say.errMsg = "查询失败:" + e.Message;
                results.say.statusCode = "1004";
            }
            return results;
        }

        /// <summary>
        /// 获取访巡路线列表
        /// </summary>
        public static ResultsEx<AreaInfo> FetchAreaList(string userID, string areaType, bool flag, string AreaIDs, bool findNoExist, string station = "", string patrolType = "")
        {
            // Returns patrol areas filtered by user, type, ids, station and patrol type. The flag
            // argument chooses between a light listing (true) and one that also carries path,
            // aggregated key point geometry and per-area key point objects (false).
            var results = new ResultsEx<AreaInfo>();
            string error = "";
            // The PatrolType column is added before the query because the filter below always
            // references areas.PatrolType. This step runs outside the try block, so an exception
            // here reaches the caller.
            if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_AREA", "PatrolType",out error))
            {
                DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_AREA" }, new string[] { "PatrolType" }
                         , new string[] { "VarChar(50)" }, ref error);
            }
            try
            {
                error = "";
                // DISTINCT is needed because one area can match several groups or user roles in
                // the joins below and would otherwise repeat.
                string sql = " select distinct areas.ID,areas.Name,areas.AreaPolygon,areas.Area,areas.AreaType,\r\n" +
                    "                areas.station,areas.UserIDs,areas.UserNames,areas.ParentID,areas.IsExist,areas1.Name as ParentName";
                if (!flag)
                {
                    // Points and PointIDs come from the two aggregate subqueries appended further
                    // down, so these columns and those joins must be added under the same flag
                    // check.
                    sql += ",areas.PathPolygon,point.Geometry as Points,pointIds.GeometryID as PointIDs";
                }
                // The station column is matched as a comma-wrapped list, so an area belongs to a
                // group when its station text contains ",groupname," and the group's 类型 is 2.
                // Areas with no matching group are excluded entirely.
                sql += " from CIV_PATROL_AREA areas join FLOW_GROUPS groups on areas.station like '%,'+groups.名称+',%' and groups.类型 = 2 ";
                if (!findNoExist)
                {
                    // This condition is attached to the group join's ON clause rather than the
                    // WHERE clause. For an inner join the effect is the same: deleted areas are
                    // dropped unless findNoExist is true.
                    sql += " and areas.IsExist = 1 ";
                }
                if (!string.IsNullOrEmpty(userID))
                {
                    // When a user is given, areas are further limited to groups whose 机构ID matches
                    // one of that user's roles. A non-numeric userID becomes NULL and matches no
                    // user.
                    sql += string.Format("join FLOW_USER_ROLE roles on groups.机构ID = roles.机构ID " +
                        " join FLOW_USERS users on users.用户ID = roles.用户ID and users.用户ID = {0} ", ToSqlIdList(userID));
                }
                if (!flag)
                {
                    // Each subquery concatenates all key points of an area with FOR XML PATH,
                    // appending '|' after each value, and LEFT(..., LEN - 1) drops the final
                    // separator. For example, geometries A and B give "A|B|" and then "A|B". Areas
                    // with no key points get NULL through the left join.
                    sql += "left join \r\n" +
        "                ( \r\n" +
        "\t                SELECT AreaID, LEFT(Geometrys, LEN(Geometrys)-1) as Geometry\r\n" +
        "\t                from\r\n" +
        "\t                (\r\n" +
        "\t\t                SELECT AreaID,\r\n" +
        "\t\t                (\r\n" +
        "\t\t\t                SELECT\r\n" +
        "\t\t\t\t                Geometry + '|'\r\n" +
        "\t\t\t                FROM\r\n" +
        "\t\t\t\t                CIV_PATROL_KEYPOINT a\r\n" +
        "\t\t\t                WHERE\r\n" +
        "\t\t\t\t                a.AreaID = b.AreaID FOR xml path ('')\r\n" +
        "\t\t                ) as Geometrys\r\n" +
        "\t\t                from CIV_PATROL_KEYPOINT b\r\n" +
        "\t\t                group by AreaID\r\n" +
        "\t                ) result\r\n" +
        "                ) point on areas.ID=point.AreaID\r\n" +
        "                left join \r\n" +
        "                ( \r\n" +
        "\t                SELECT AreaID, LEFT(GeometryIDs, LEN(GeometryIDs)-1) as GeometryID\r\n" +
        "\t                from\r\n" +
        "\t                (\r\n" +
        "\t\t                SELECT AreaID,\r\n" +
        "\t\t                (\r\n" +
        "\t\t\t                SELECT\r\n" +
        "\t\t\t\t                convert(varchar,ID) + '|'\r\n" +
        "\t\t\t                FROM\r\n" +
        "\t\t\t\t                CIV_PATROL_KEYPOINT a\r\n" +
        "\t\t\t                WHERE\r\n" +
        "\t\t\t\t                a.AreaID = b.AreaID FOR xml path ('')\r\n" +
        "\t\t                ) as GeometryIDs\r\n" +
        "\t\t                from CIV_PATROL_KEYPOINT b\r\n" +
        "\t\t                group by AreaID\r\n" +
        "\t                ) result\r\n" +
        "                ) pointIds on areas.ID=pointIds.AreaID ";
                }

                // The self join supplies the parent area's name. It is a left join so top-level
                // areas are kept.
                sql += " left join CIV_PATROL_AREA areas1 on areas.ParentID = areas1.ID";
                // "where 1=1" lets every later filter start with " and " regardless of which
                // filters are present.
                sql += " where 1=1";
                if (!string.IsNullOrEmpty(areaType))
                {
                    sql += " and areas.AreaType = " + ToSqlIdList(areaType);
                }
                if (!string.IsNullOrWhiteSpace(AreaIDs))
                {
                    // Area ids are quoted as text literals with single quotes doubled, so this
                    // list is not passed through ToSqlIdList.
                    var temp = string.Join(",", AreaIDs.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                    sql += " and areas.ID in (" + temp + ")";
                }

                if (!string.IsNullOrWhiteSpace(station))
                {
                    // A comma-separated station list becomes an OR of patterns against the raw
                    // station column. This relies on stored values already carrying leading and
                    // trailing commas, while the single-station branch adds them itself.
                    if (station.Contains(","))
                    {
                        sql += " and (";
                        List<string> tables = new List<string>();
                        for (int i = 0; i < station.Split(',').Length; i++)
                        {
                            tables.Add(" areas.station like '%," + station.Split(',')[i].Replace("'", "''") + ",%'");
                        }
                        sql += string.Join(" or ", tables.ToArray());
                        sql += ")";
                    }
                    else
                    {
                        sql += " and ',' + areas.station + ',' like '%," + station.Replace("'", "''") + ",%'";
                    }
                }

                //增加巡检报表
                if(DatabaseHelper.Instance.ExistColumn("CIV_PATROL_AREA", "巡检", out error))
                {
                    // When the 巡检 column exists, only areas with 巡检 = 1 are listed. The check runs
                    // on every call.
                    sql += @" and areas.巡检=1";
                }

                if (!string.IsNullOrWhiteSpace(patrolType))
                {
                    sql += " and areas.PatrolType = '"+ patrolType.Replace("'", "''") + "'";
                }
                else
                {
                    // Without a patrolType, only areas whose PatrolType is NULL or empty are
                    // returned, so typed areas are never mixed into the default listing.
                    sql += " and (areas.PatrolType is NULL or areas.PatrolType = '')";
                }
                sql += " order by areas.Name";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (dt == null || error != "")
                    throw new System.Exception(error);

                // Whether key points have a PointName column is checked once, not per row, and the
                // result decides below whether PointName is read.
                bool bHasPointName = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_KEYPOINT", "PointName", out error);

                List<AreaInfo> areas = new List<AreaInfo>();
                foreach (DataRow dr in dt.Rows)
                {
                    AreaInfo item = new AreaInfo();
                    item.ID = Convert.ToInt32(dr["ID"]);
                    item.Name = dr["Name"].ToString();
                    item.AreaPolygon = dr["AreaPolygon"].ToString();
                    item.Area = DBTool.ToFloat(dr["Area"]);
                    item.AreaType = dr["AreaType"].ToString();
                    item.Station = dr["station"].ToString();
                    // Station, UserIDs and UserNames are stored comma-wrapped and are trimmed for
                    // output, so ",a,b," is returned as "a,b".
                    if (!string.IsNullOrEmpty(item.Station))
                        item.Station = item.Station.Trim(',');
                    item.UserIDs = dr["UserIDs"].ToString();
                    if (!string.IsNullOrEmpty(item.UserIDs))
                        item.UserIDs = item.UserIDs.Trim(',');
                    item.UserNames = dr["UserNames"].ToString();
                    if (!string.IsNullOrEmpty(item.UserNames))
                        item.UserNames = item.UserNames.Trim(',');
                    item.ParentID = Convert.ToInt32(dr["ParentID"]);
                    item.ParentName = Convert.ToString(dr["ParentName"]);
                    item.IsExist = Convert.ToInt32(dr["IsExist"]);
                    // The light listing stops here. The full listing also loads each area's key
                    // points as objects with one query per area, in addition to the concatenated
                    // Points and PointIDs strings.
                    if (!flag)
                    {
                        item.PathPolygon = dr["PathPolygon"].ToString();
                        item.Points = dr["Points"].ToString();
                        item.PointIDs = dr["PointIDs"].ToString();

                        sql = "select * from CIV_PATROL_KEYPOINT where AreaID =" + item.ID;
                        DataTable pointDt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                        if (pointDt == null || error != "")
                            throw new System.Exception("查询CIV_PATROL_KEYPOINT信息失败:" + error);

                        foreach (DataRow pointRow in pointDt.Rows)
                        {
                            PatrolKeyPointInfo keyPoint = new PatrolKeyPointInfo();
                            keyPoint.ID = DBTool.ToString(pointRow["ID"]);
                            keyPoint.Geometry = DBTool.ToString(pointRow["Geometry"]);
                            keyPoint.Class = DBTool.ToString(pointRow["Class"]);
                            keyPoint.LayerName = DBTool.ToString(pointRow["LayerName"]);
                            // A key point with no layer name is labelled "关键点", the same layer
                            // name that GetCheckKeyPointEqmentList compares against.
                            if (string.IsNullOrEmpty(keyPoint.LayerName))
                            {
                                keyPoint.LayerName = "关键点";
                            }
                            keyPoint.Remark = DBTool.ToString(pointRow["Remark"]);

                            if (bHasPointName)
                                keyPoint.PointName = DBTool.ToString(pointRow["PointName"]);
                            item.KeyPoints.Add(keyPoint);
               
                        }
                    }
                    areas.Add(item);
                }
                results.getMe = areas;
            }
            catch (System.Exception ec)
            {
                // The message carries the database error text from the main query, prefixed, with
                // status "1004".
                results.say.errMsg = "查询失败:" + ec.Message;
                results.say.statusCode = "1004";
            }
            return results;
        }


        #region ========巡检出表========
        /// <summary>
        /// 获取巡检关键点，设备表
        /// </summary>
        internal static Results<CheckEqment> GetCheckKeyPointEqmentList(string planId)
        {
            // Starts as a success result ("0000", empty message), so an absent table or a null
            // query result returns an empty list that still reports success.
            var result = new Results<CheckEqment>();
            result.say.errMsg = "";
            result.say.statusCode = "0000";
            List<CheckEqment> outputs = new List<CheckEqment>();
            string error = "";
            if (!DatabaseHelper.Instance.ExistTable("CIV_PATROL_CHECKEQMENT", out error))
            {
                return result;
            }
            // Lists the check equipment recorded for the plan. There is no try/catch here, so
            // query or conversion errors reach the caller.
            string sql = "select * from [CIV_PATROL_CHECKEQMENT] where [PlanId]=" + ToSqlIdList(planId);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null)
            {
                return result;
            }

            // The plan's area is looked up so that key point rows can be checked against the
            // area's current key points. A missing plan or an area id of 0 or below skips that
            // check.
            sql = "select [AreaID] from [CIV_PATROL_PLAN] where ID=" + ToSqlIdList(planId);
            int tempAreaId = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql));
            DataTable kdt = null;
            if (tempAreaId > 0)
            {
                sql = string.Format("select * from [CIV_PATROL_KEYPOINT] where [AreaID]={0}", tempAreaId);
                kdt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            }


            foreach (DataRow row in dt.Rows)
            {
                CheckEqment item = new CheckEqment();
                item.OID = DBTool.ToString(row["OID"]);
                item.GIS图层 = DBTool.ToString(row["GIS图层"]);
                item.LayerID = DBTool.ToString(row["LayerID"]);
                item.横坐标 = DBTool.ToString(row["横坐标"]);
                item.纵坐标 = DBTool.ToString(row["纵坐标"]);
                item.ElemID = DBTool.ToString(row["ElemID"]);
                item.巡检对象 = DBTool.ToString(row["巡检对象"]);
                // 如果kdt的结果不存在此关键点，略过
                if(kdt != null && item.GIS图层 == "关键点")
                {
                    // A row in the 关键点 layer is kept only if its OID matches a key point ID of the
                    // plan's area. For example, with area key points 4 and 7, OID 4 is kept, OID 9
                    // in 关键点 is skipped, and OID 9 in any other layer is kept.
                    var rows = kdt.Select("ID=" + item.OID);
                    if(rows == null || rows.Length == 0)
                    {
                        continue;
                    }
                }
                outputs.Add(item);
            }

            // result.getMe is filled in place with AddRange rather than replaced.
            result.getMe.AddRange(outputs);
            return result;
        }

        /// <summary>
        /// 获取导出设备日志
        /// </summary>
        public static Results<PlanPointInfo> GetExoprtEqumentList(string planId)
        {
            // Lists the plan's imported points together with their selected flag. The result
            // starts as success, so a null query result returns an empty successful list.
            var result = new Results<PlanPointInfo>();

            result.say.errMsg = "";
            result.say.statusCode = "0000";

            string error = "";
            // The 是否选中 column is added with a direct ALTER TABLE when missing, because every row
            // below reads it into IsCheck.
            if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_PLAN_POINT","是否选中", out error))
            {
                string sqlUpdate = @"alter Table CIV_PATROL_PLAN_POINT add 是否选中 varchar(50)";
                DatabaseHelper.Instance.ExecuteNonQuery(sqlUpdate);
            }
            List<Entity.PlanPointInfo> outputs = new List<PlanPointInfo>();

            // The same point columns are mapped as in GetPlanInfo, plus IsCheck. Nothing here
            // catches exceptions, so failures reach the caller.
            string sql = "select * from [CIV_PATROL_PLAN_POINT] where [PlanId]=" + ToSqlIdList(planId);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null)
            {
                return result;
            }

            foreach (DataRow row in dt.Rows)
            {
                Entity.PlanPointInfo item = new PlanPointInfo();
                item.ID = DBTool.ToString(row["ID"]);
                item.PlanID = DBTool.ToString(row["PlanID"]);
                item.LayerName = DBTool.ToString(row["LayerName"]);
                item.GisLayer = DBTool.ToString(row["GisLayer"]);
                item.FieldName = DBTool.ToString(row["FieldName"]);
                item.FieldValue = DBTool.ToString(row["FieldValue"]);
                item.Position = DBTool.ToString(row["Position"]);
                item.Remark = DBTool.ToString(row["Remark"]);
                item.IsCheck = DBTool.ToString(row["是否选中"]);
                outputs.Add(item);
            }

            result.getMe.AddRange(outputs);
            return result;

        }


        #endregion
        /// <summary>
        /// 获取访巡路线列表
        /// </summary>
        public static ResultsEx<AreaInfo> FetchAreaList2(string areaType, bool flag, string AreaIDs, bool findNoExist, string station = "")
        {
            // A variant of FetchAreaList with no user, group, PatrolType or 巡检 restriction. Any
            // area in CIV_PATROL_AREA can be returned, and key points are loaded without
            // PointName.
            var results = new ResultsEx<AreaInfo>();
            try
            {
                string error = "";
                string sql = " select distinct areas.ID,areas.Name,areas.AreaPolygon,areas.Area,areas.AreaType,\r\n" +
                    "                areas.station,areas.UserIDs,areas.UserNames,areas.ParentID,areas.IsExist,areas1.Name as ParentName";
                if (!flag)
                {
                    sql += ",areas.PathPolygon,point.Geometry as Points,pointIds.GeometryID as PointIDs";
                }
                // Without the group join there is no DISTINCT-causing fan-out apart from the left
                // joins, which match at most one aggregate row and one parent per area.
                sql += string.Format(" from CIV_PATROL_AREA areas ");
                if (!flag)
                {
                    sql += "left join \r\n" +
        "                ( \r\n" +
        "\t                SELECT AreaID, LEFT(Geometrys, LEN(Geometrys)-1) as Geometry\r\n" +
        "\t                from\r\n" +
        "\t                (\r\n" +
        "\t\t                SELECT AreaID,\r\n" +
        "\t\t                (\r\n" +
        "\t\t\t                SELECT\r\n" +
        "\t\t\t\t                Geometry + '|'\r\n" +
        "\t\t\t                FROM\r\n" +
        "\t\t\t\t                CIV_PATROL_KEYPOINT a\r\n" +
        "\t\t\t                WHERE\r\n" +
        "\t\t\t\t                a.AreaID = b.AreaID FOR xml path ('')\r\n" +
        "\t\t                ) as Geometrys\r\n" +
        "\t\t                from CIV_PATROL_KEYPOINT b\r\n" +
        "\t\t                group by AreaID\r\n" +
        "\t                ) result\r\n" +
        "                ) point on areas.ID=point.AreaID\r\n" +
        "                left join \r\n" +
        "                ( \r\n" +
        "\t                SELECT AreaID, LEFT(GeometryIDs, LEN(GeometryIDs)-1) as GeometryID\r\n" +
        "\t                from\r\n" +
        "\t                (\r\n" +
        "\t\t                SELECT AreaID,\r\n" +
        "\t\t                (\r\n" +
        "\t\t\t                SELECT\r\n" +
        "\t\t\t\t                convert(varchar,ID) + '|'\r\n" +
        "\t\t\t                FROM\r\n" +
        "\t\t\t\t                CIV_PATROL_KEYPOINT a\r\n" +
        "\t\t\t                WHERE\r\n" +
        "\t\t\t\t                a.AreaID = b.AreaID FOR xml path ('')\r\n" +
        "\t\t                ) as GeometryIDs\r\n" +
        "\t\t                from CIV_PATROL_KEYPOINT b\r\n" +
        "\t\t                group by AreaID\r\n" +
        "\t                ) result\r\n" +
        "                ) pointIds on areas.ID=pointIds.AreaID ";
                }

                sql += " left join CIV_PATROL_AREA areas1 on areas.ParentID = areas1.ID";
                sql += " where 1=1";
                // Here the IsExist filter is part of the WHERE clause, so findNoExist set to true
                // lists deleted areas as well.
                if (!findNoExist)
                {
                    sql += " and areas.IsExist = 1";
                }
                if (!string.IsNullOrEmpty(areaType))
                {
                    sql += " and areas.AreaType = " + ToSqlIdList(areaType);
                }
                if (!string.IsNullOrWhiteSpace(AreaIDs))
                {
                    var temp = string.Join(",", AreaIDs.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                    sql += " and areas.ID in (" + temp + ")";
                }

                if (!string.IsNullOrWhiteSpace(station))
                {
                    // Only one pattern is built, even when station contains commas. For example,
                    // "A,B" matches a stored ",A,B," but not ",B,A,".
                    sql += " and ',' + areas.station + ',' like '%," + station.Replace("'", "''") + ",%'";
                }
                sql += " order by areas.Name";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                if (dt == null || error != "")
                    throw new System.Exception("查询失败");
                List<AreaInfo> areas = new List<AreaInfo>();
                foreach (DataRow dr in dt.Rows)
                {
                    AreaInfo item = new AreaInfo();
                    item.ID = Convert.ToInt32(dr["ID"]);
                    item.Name = dr["Name"].ToString();
                    item.AreaPolygon = dr["AreaPolygon"].ToString();
                    item.Area = DBTool.ToFloat(dr["Area"]);
                    item.AreaType = dr["AreaType"].ToString();
                    item.Station = dr["station"].ToString();
                    if (!string.IsNullOrEmpty(item.Station))
                        item.Station = item.Station.Trim(',');
                    item.UserIDs = dr["UserIDs"].ToString();
                    if (!string.IsNullOrEmpty(item.UserIDs))
                        item.UserIDs = item.UserIDs.Trim(',');
                    item.UserNames = dr["UserNames"].ToString();
                    if (!string.IsNullOrEmpty(item.UserNames))
                        item.UserNames = item.UserNames.Trim(',');
                    item.ParentID = Convert.ToInt32(dr["ParentID"]);
                    item.ParentName = Convert.ToString(dr["ParentName"]);
                    item.IsExist = Convert.ToInt32(dr["IsExist"]);
                    if (!flag)
                    {
                        item.PathPolygon = dr["PathPolygon"].ToString();
                        item.Points = dr["Points"].ToString();
                        item.PointIDs = dr["PointIDs"].ToString();

                        // Only the five columns mapped below are selected.
                        sql = "select ID, Geometry,Class,LayerName,Remark from CIV_PATROL_KEYPOINT where AreaID =" + item.ID;
                        DataTable pointDt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
                        if (pointDt == null || error != "")
                            throw new System.Exception("查询CIV_PATROL_KEYPOINT信息失败");

                        foreach (DataRow pointRow in pointDt.Rows)
                        {
                            PatrolKeyPointInfo keyPoint = new PatrolKeyPointInfo();
                            keyPoint.ID = DBTool.ToString(pointRow["ID"]);
                            keyPoint.Geometry = DBTool.ToString(pointRow["Geometry"]);
                            keyPoint.Class = DBTool.ToString(pointRow["Class"]);
                            keyPoint.LayerName = DBTool.ToString(pointRow["LayerName"]);
                            // Missing layer names default to "关键点", the same default FetchAreaList
                            // uses.
                            if (string.IsNullOrEmpty(keyPoint.LayerName))
                            {
                                keyPoint.LayerName = "关键点";
                            }
                            keyPoint.Remark = DBTool.ToString(pointRow["Remark"]);
                            item.KeyPoints.Add(keyPoint);
                        }
                    }
                    areas.Add(item);
                }
                results.getMe = areas;
            }
            catch (System.Exception ec)
            {
                results.say.errMsg = "查询失败:" + ec.Message;
                results.say.statusCode = "1004";
            }
            return results;
        }




    }
}
