/*
 * Edits temporary patrol tasks, creates temporary patrol areas with their key points, and builds
 * name lists of stations, flood levels, plan creators, patrol staff and departments. EditTempPlan
 * and AddTempArea both take the user's stations from FetchPlanStationList. The list methods either
 * filter query rows in memory against that station list or build SQL IN clauses from it.
 * Multi-value columns hold comma-wrapped text such as ",A,B,", and queries match one entry with
 * LIKE '%,' + name + ',%'. Results come back in ResultsEx: data in getMe, and status in
 * say.statusCode and say.errMsg. Most failures are caught and recorded there rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Linq;
using System.Text;
using Robot;
using MapGISCitySvr_Patrol_Standard.Entity;
using System.Data.SqlClient;
using System.Web;
using TelnoDex;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;
using MapGIS_City_Server.plugController;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan    
    {
        /// <summary>
        /// 编辑计划1
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="cycleID"></param>
        /// <param name="areaID"></param>
        /// <param name="filterIDs"></param>
        /// <param name="travel"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="userIDs"></param>
        /// <param name="creatorID"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public static ResultsEx<string> EditTempPlan(string id, string name, int cycleID, int areaID, string filterIDs,
            string travel, string startTime, string endTime, string userIDs, int creatorID, string description)
        {
            // Each failed step below overwrites say.statusCode and say.errMsg but does not stop
            // the method, so only the last recorded failure is returned.
            ResultsEx<string> results = new ResultsEx<string>();
            // errorMsg is reused as the out/ref slot for the database calls that follow.
            string errorMsg = results.say.errMsg;

            // Finds other live tasks (IsExist = 1) with the same name, excluding the task being
            // edited by its own id.
            string selectSql = "select ID from CIV_PATROL_TASK where Name= '" + SqlText(name) + "' and IsExist = 1 and ID not in ('" + SqlText(id) + "')";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(selectSql, out errorMsg);
            if (dt.Rows.Count > 0)
            {
            }
            string creator = "";
            // creatorID is an int, so it is concatenated without quotes.
            selectSql = "select 名称 from FLOW_USERS where 用户ID = " + creatorID;
            // If the lookup throws, creator stays empty, the error is recorded and the edit goes
            // on.
            try
            {
                creator = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(selectSql));
            }
            catch (Exception)
            {
                results.say.statusCode = "1004";
                results.say.errMsg = "查询创建人姓名失败";
            }
            // Station names are collected in comma-wrapped form, e.g. stations A and B give
            // ",A,B,".
            string stations = ",";
            ResultsEx<string> retTemp = new ResultsEx<string>();
            // An empty sysType makes FetchPlanStationList skip its VISIBLE filter.
            retTemp = FetchPlanStationList(creatorID + "", "");
            foreach (string temp in retTemp.getMe)
            {
                stations += temp + ",";
            }
            // filterIDs is expected to end with a comma, e.g. "3,5,". With the leading comma
            // added, filterID becomes ",3,5,", the form stored in the FilterID column.
            string filterID = "," + filterIDs;
            string filterName = ",";
            // With no filters, both FilterID and FilterName are stored as empty strings.
            if (string.IsNullOrEmpty(filterIDs))
            {
                filterName = "";
                filterID = "";
            }
            else
            {
                // Drops the trailing separator, so "3,5," becomes "3,5". The later layer inserts
                // and the change check use this stripped form.
                filterIDs = filterIDs.Substring(0, filterIDs.Length - 1);
                // A one-character ID such as "3" takes this branch. A longer single ID such as
                // "12" goes through Split as one element and gives the same result.
                if (filterIDs.Length == 1)
                {
                    selectSql = "select 图层名称 from 工单设备反馈配置表 where ID = '" + SqlText(filterIDs) + "'";
                    try
                    {
                        string fname = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(selectSql));
                        // Layer names are appended in ID order, e.g. ",Pipes,".
                        filterName += fname + ",";
                    }
                    catch (Exception ex)
                    {
                        results.say.errMsg = "查询设备名称出错:" + ex.Message;
                        results.say.statusCode = "1004";
                    }
                }
                else
                {
                    string[] arrFilter = filterIDs.Split(',');
                    // A failed lookup for one ID records the error and moves on, so FilterName can
                    // end up with fewer names than FilterID has IDs.
                    foreach (string temp in arrFilter)
                    {
                        selectSql = "select 图层名称 from 工单设备反馈配置表 where ID = '" + SqlText(temp) + "'";
                        try
                        {
                            string fname = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(selectSql));
                            filterName += fname + ",";
                        }
                        catch (Exception ex)
                        {
                            results.say.errMsg = "查询设备名称出错:" + ex.Message;
                            results.say.statusCode = "1004";
                        }
                    }
                }
            }
            // The two strings are built together so that position n in userNames belongs to
            // position n in userIDsSave.
            string userNames = ",";//按顺序保存的巡检员姓名
            string userIDsSave = ",";//按顺序保存的巡检员ID
            // The one-character path does not skip "0", unlike the split path below.
            if (userIDs.Length == 1)
            {
                selectSql = "select 名称 from FLOW_USERS where 用户ID = '" + SqlText(userIDs) + "'";
                try
                {
                    string uName = (DatabaseHelper.Instance.ExecuteScalar(selectSql)).ToString();
                    userNames += uName + ",";
                    userIDsSave += userIDs + ",";
                }
                catch (Exception ex)
                {
                    results.say.statusCode = "1004";
                    results.say.errMsg = "查询巡检员姓名失败:" + ex.Message;
                }
            }
            else
            {
                string[] uID = userIDs.Split(',');
                foreach (string temp in uID)
                {
                    // Skips "0" and empty entries, so a trailing comma in userIDs ("4,7,") adds
                    // nothing.
                    if (temp == "0" || temp == "")
                        continue;
                    selectSql = "select 名称 from FLOW_USERS where 用户ID = '" + SqlText(temp) + "'";
                    try
                    {
                        string uName = (DatabaseHelper.Instance.ExecuteScalar(selectSql)).ToString();
                        // A user with an empty name is left out of both lists, which keeps them
                        // aligned.
                        if (string.IsNullOrEmpty(uName))
                            continue;
                        userNames += uName + ",";
                        userIDsSave += temp + ",";
                    }
                    catch (Exception ex)
                    {
                        results.say.statusCode = "1004";
                        results.say.errMsg = "查询巡检员姓名失败:" + ex.Message;
                    }
                }
            }
            string oldErrMsg = "";
            // The old AreaID and FilterID are read before the UPDATE. The change check after it
            // needs the values from before the edit, and a later read would only see the new ones.
            DataTable dtOld = DatabaseHelper.Instance.ExecuteDataTable("select AreaID,FilterID from CIV_PATROL_TASK where ID='" + SqlText(id) + "'", out oldErrMsg);
            //允许临时计划名会重复
            string strSqlInsert = "update CIV_PATROL_TASK set " +
				"Name = '" + SqlText(name) + "'," +
				"AreaID =" + areaID  + "," +
				"FilterID ='" + SqlText(filterID)  + "'," +
				"FilterName='" + SqlText(filterName)  + "'," +
				"Travel ='" + SqlText(travel) + "'," +
				"StartTime='" + SqlText(startTime) + "'," +
				"EndTime='" + SqlText(endTime) + "'," +
				"UserIDs='" + SqlText(userIDsSave) + "'," +
				"UserNames='" + SqlText(userNames) + "'," +
				"Description ='" + SqlText(description) + "'" +
				" where ID='" + SqlText(id) + "'";

            // ret is the affected row count. Zero means no task has this id, and the method
            // reports "1001" with nothing else changed.
            int ret = DatabaseHelper.Instance.ExecuteNonQuery(strSqlInsert, ref errorMsg);
            if (ret > 0)
            {
                // Layer links are replaced wholesale: all rows for the task are deleted and then
                // reinserted from the stripped filterIDs.
                string strSql = "delete from CIV_PATROL_PLAN_LAYERS where TaskID ='" + SqlText(id) + "'";
                DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref errorMsg);
                if (!string.IsNullOrEmpty(filterIDs) && filterIDs.Length == 1)
                {
                    strSql = string.Format(@"insert into CIV_PATROL_PLAN_LAYERS(TaskID,LayerID) values ('{0}','{1}')", SqlText(id), SqlText(filterIDs));
                    DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref errorMsg);
                }
                else if (!string.IsNullOrEmpty(filterIDs))
                {
                    string[] arrFilter = filterIDs.Split(',');
                    foreach (string temp in arrFilter)
                    {
                        strSql = string.Format(@"insert into CIV_PATROL_PLAN_LAYERS(TaskID,LayerID) values ('{0}','{1}')", SqlText(id), SqlText(temp));
                        DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref errorMsg);
                    }
                }

                // Key points are rebuilt only when the area or the filter set differs from the row
                // read before the update.
                try
                {
                    DataTable dtt = dtOld;
                    errorMsg = oldErrMsg;
                    // If the old row could not be read, the throw lands in the outer catch. The
                    // key point rebuild is skipped, but UpdateTaskStation still runs.
                    if (dtt == null || !string.IsNullOrEmpty(errorMsg))
                        throw new Exception(errorMsg);

                    foreach (DataRow dr in dtt.Rows)
                    {
                        int rAreaID = Convert.ToInt32(dr["AreaID"]);
                        // The stored ",3,5," is trimmed to "3,5" so it compares with the stripped
                        // filterIDs. The comparison is by text, so "5,3" against "3,5" counts as a
                        // change.
                        string sFilterIDs = dr["FilterID"].ToString().Trim(',');

                        // Example: old area 2 with ",3,", new area 2 with filterIDs "3": both
                        // sides read "3" and nothing is rebuilt. Changing the area to 4 triggers
                        // the rebuild.
                        if (areaID != rAreaID || !sFilterIDs.Equals(filterIDs ?? ""))
                        {
                            try
                            {
                                List<KeyPointInfo> spoints = new List<KeyPointInfo>();
                                PatrolOper patrolOper = new PatrolOper();

                                // Empty entries from the leading and trailing commas are dropped.
                                // Each remaining ID is parsed with Convert.ToInt32, and a
                                // non-numeric one throws into the catch below.
                                string[] arrFilterIds = filterID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                foreach (string filt in arrFilterIds)
                                {
                                    List<KeyPointInfo> tpoints = new List<KeyPointInfo>();
                                    tpoints = patrolOper.GetTaskPoints(areaID, Convert.ToInt32(filt), Convert.ToInt32(id), "", DBTool.ToString(creatorID));

                                    // Layers that return no point list are skipped rather than
                                    // failing the rebuild.
                                    if (tpoints == null)
                                        continue;

                                    spoints.AddRange(tpoints);
                                }

                                // The old points are deleted only after every layer's points have
                                // been gathered, so a failure while gathering leaves the previous
                                // points in place.
                                strSql = "delete from CIV_PATROL_TASK_POINT where TaskID ='" + SqlText(id) + "'";
                                DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref errorMsg);
                                // Each KeyPointInfo carries its own list of KeyPointEx records,
                                // and each record is inserted one by one.
                                foreach (KeyPointInfo kinfo in spoints)
                                {
                                    List<KeyPointEx> det = kinfo.keyPointList;
                                    foreach (KeyPointEx dk in det)
                                    {
                                        patrolOper.InsertKeyPointRcd(dk);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                results.say.errMsg = "插入KeyPoint信息出错: " + ex.Message;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    results.say.errMsg = "插入KeyPoint信息出错1: " + ex.Message;
                }

                // Runs after every successful update, whether or not the key point rebuild
                // succeeded.
                UpdateTaskStation(id.ToString());
            }
            else
            {
                results.say.statusCode = "1001";
                results.say.errMsg = "编辑失败";
            }
            return results;
        }

        /// <summary>
        /// 新版临时计划0904
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static ResultsEx<AreaInfo> AddTempArea(Stream stream)
        {
            ResultsEx<AreaInfo> results = new ResultsEx<AreaInfo>();
            string errMsg = "";
            AreaInfo tempInfo = new AreaInfo();
            // The body is read as a URL-encoded form using Encoding.Default. A missing key gives
            // null for that field.
            StreamReader sr = new StreamReader(stream, Encoding.Default);
            var dicRes = HttpUtility.ParseQueryString(sr.ReadToEnd());
            tempInfo.PathPolygon = dicRes["PathPolygon"];
            tempInfo.AreaPolygon = dicRes["AreaPolygon"];
            tempInfo.AreaType = dicRes["AreaType"];
            tempInfo.Points = dicRes["Points"];
            string userID = dicRes["UserID"];
            // Stored in comma-wrapped form, e.g. user 7 gives ",7,", so the LIKE '%,name,%'
            // matching used elsewhere works.
            tempInfo.UserIDs = "," + userID + ",";
            tempInfo.UserNames = "," + dicRes["UserName"] + ",";
            tempInfo.Station = ",";
            // The user's station names are joined into ",A,B,", in the same way as in
            // EditTempPlan.
            List<string> userInfo = FetchPlanStationList(userID).getMe;
            foreach (string s in userInfo)
            {
                tempInfo.Station = tempInfo.Station + s + ",";
            }
            // One hidden parent area (IsExist = 0) named 临时区域 is shared by all temporary areas. It
            // is looked up here and created only if the lookup yields 0 or less.
            string strSql = "select ID from CIV_PATROL_AREA where Name = '临时区域' and IsExist = 0";
            int tempAreaID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(strSql, out errMsg));
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "1001";
                return results;
            }
            if (tempAreaID <= 0)
            {
                // The INSERT and SELECT @@IDENTITY run as one batch, so ExecuteScalar returns the
                // new row's ID.
                strSql = string.Format(@"insert into CIV_PATROL_AREA(Name,AreaType,ParentID,IsExist) values ('临时区域',0,0,0);select @@IDENTITY");
                tempAreaID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(strSql, out errMsg));
                // An insert error is recorded, but the method continues with whatever ID came
                // back.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.say.errMsg = "插入出错:" + errMsg;
                    results.say.statusCode = "1001";
                }
            }
            List<SyraTix.Code.Entity.Point> points = new List<SyraTix.Code.Entity.Point>();
            string areaPolygon = tempInfo.AreaPolygon;

            if (!string.IsNullOrWhiteSpace(areaPolygon))
            {
                // Drops the first 12 characters and cuts at the first "]]]". It then turns each
                // "],[" into "|", so each piece is one "x,y" pair.
                areaPolygon = areaPolygon.Substring(12);
                // Example: "1,2],[3,4]]]" left after the prefix becomes "1,2|3,4", which gives
                // points (1,2) and (3,4).
                areaPolygon = areaPolygon.Substring(0, areaPolygon.IndexOf("]]]"));
                areaPolygon = areaPolygon.Replace("],[", "|");
                string[] pointsArr = areaPolygon.Split(new char[] { '|' });
                foreach (string tempPoint in pointsArr)
                {
                    // Pieces without a comma cannot hold a coordinate pair and are skipped.
                    if (!tempPoint.Contains(","))
                        continue;

                    points.Add(new SyraTix.Code.Entity.Point(Convert.ToDouble(tempPoint.Split(new char[] { ',' })[0]),
                    Convert.ToDouble(tempPoint.Split(new char[] { ',' })[1])));
                }
                // Area is computed only when a polygon was sent. Otherwise it keeps its default
                // and that value is inserted.
                tempInfo.Area = CalculateArea(points);
            }
            // The name includes DateTime.Now.ToString(), so its format follows the server's
            // culture.
            string name = "临时区域-" + DateTime.Now.ToString();
            // The new area points at the shared parent through ParentID and is inserted with
            // IsExist = 0. Area is written unquoted as a number.
            strSql = string.Format(@"insert into CIV_PATROL_AREA(Name,PathPolygon,AreaPolygon,AreaType,UserIDs,UserNames,ParentID,Area,IsExist,station) 
                values('{0}','{1}','{2}','{3}','{4}','{5}',{6},{7},0,'{8}');select @@IDENTITY", name, SqlText(tempInfo.PathPolygon), SqlText(tempInfo.AreaPolygon), SqlText(tempInfo.AreaType), SqlText(tempInfo.UserIDs), SqlText(tempInfo.UserNames), tempAreaID, tempInfo.Area, SqlText(tempInfo.Station));
            tempInfo.ID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(strSql, out errMsg));
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "1001";
                return results;
            }
            // Name is assigned only after the insert has returned an ID.
            tempInfo.Name = name;//插入区域后才有ID，重写AreaInfo的Name属性
            if (tempInfo.Points != "")
            {
                // Each "|"-separated geometry becomes one key point linked to the new area ID.
                string[] arrPnts = tempInfo.Points.Split(new char[] { '|' });
                List<int> keyPointIDs = new List<int>();//保存跟区域管理相关的keypoint的ID
                for (int i = 0; i < arrPnts.Length; i++)
                {
                    strSql = string.Format(@"insert into CIV_PATROL_KEYPOINT(Geometry,AreaID,AreaName) values('{0}','{1}','{2}')select @@IDENTITY", SqlText(arrPnts[i]), tempInfo.ID, name);
                    int keyPointID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(strSql, out errMsg));
                    //这应该存储的是keypoint的ID不是mapid
                    if (errMsg == "")
                    {
                        // Only key points whose insert reported no error are listed in PointIDs.
                        keyPointIDs.Add(keyPointID);
                    }
                }
                // Example: two successful inserts with IDs 101 and 102 give "101,102".
                tempInfo.PointIDs = string.Join(",", keyPointIDs.ToArray());
            }
            results.getMe.Add(tempInfo);
            return results;
		}

		/// <summary>
		/// 根据用户ID获取该用户下所有巡检站点名称列表
		/// </summary>
		/// <param name="userID"></param>
		/// <param name="sysType"></param>
		/// <returns></returns>
		public static ResultsEx<string> FetchPlanStationList(string userID, string sysType = "")
		{
            // A non-null fixed station list overrides the query completely, ignoring userID and
            // sysType, and returns with statusCode "0000".
            List<string> fixStations = TelnoDex.WorkFlowManageOper.GetFixStations();
            if (fixStations != null)
            {
                ResultsEx<string> fixResults = new ResultsEx<string>();
                fixResults.getMe.AddRange(fixStations);
                fixResults.say.errMsg = "";
                fixResults.say.statusCode = "0000";
                return fixResults;
            }
            // On the query path the status is not set on success, so ret keeps the ResultsEx
            // defaults unless the catch below runs.
            ResultsEx<string> ret = new ResultsEx<string>();
            try
            {
                string err = "";
                string sql = "";
                if (!string.IsNullOrEmpty(userID))
                {
                    // The LIKE pattern uses [_] to match a literal underscore, so only type-2
                    // groups named 站点_… qualify, limited to groups the user belongs to through
                    // FLOW_USER_ROLE.
                    sql = string.Format(@"
                    select 
                        distinct groups.INDEXORDER,groups.名称
                    from 
                        FLOW_USERS users
	                    join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
	                    join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                    where 
	                    users.用户ID = '{0}'
	                    and groups.类型 = 2
	                    and groups.名称 like '站点[_]%'", SqlText(userID));
                }
                else
                {
                    // With no userID, the station groups of every user with a role are returned.
                    sql = @"
                    select 
                        distinct groups.INDEXORDER,groups.名称
                    from 
                        FLOW_USERS users
	                    join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
	                    join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                    where 
	                    1=1
	                    and groups.类型 = 2
	                    and groups.名称 like '站点[_]%'";
                }
                // A blank sysType or "all" applies no filter. Any other value keeps groups whose
                // VISIBLE is 'all' or equals sysType.
                if (!string.IsNullOrWhiteSpace(sysType) && !"all".Equals(sysType))
                {
                    // The {0} placeholder is appended and then filled by string.Format, giving "
                    // and (groups.VISIBLE = 'all'  or groups.VISIBLE = 'x')".
                    sql += " and (groups.VISIBLE = 'all' {0})";
                    sql = string.Format(sql, " or groups.VISIBLE = '" + SqlText(sysType) + "'");
                }
                // When this data dictionary entry is "1", the catch-all station 站点_全部 is excluded.
                string dictKey = "巡检任务统计不显示站点_全部";
                string hideAll = WorkFlowSupport.getDataDictValue(dictKey);
                if (hideAll == "1")
                {
                    sql += " and groups.名称 != '站点_全部' ";
                }
                // INDEXORDER is in the DISTINCT select list because SQL Server requires ORDER BY
                // columns to be selected when DISTINCT is used.
                sql += " order by groups.INDEXORDER,groups.名称";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
                // A query error throws into the catch, which leaves getMe untouched and sets
                // "1004".
                if (dt == null || err != "")
                    throw new Exception("查询失败");

                List<string> stationNames = new List<string>();
                foreach (DataRow dr in dt.Rows)
                {
                    stationNames.Add(dr["名称"].ToString());
                }
                ret.getMe = stationNames;
            }
            catch (Exception ex)
            {
                ret.say.errMsg = "查询失败:" + ex.Message;
                ret.say.statusCode = "1004";
            }
            return ret;
        }

		/// <summary>
        /// 获取突发类型列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        public static ResultsEx<string> FetchFangXunLevel(string userID, string sysType = "")
        {
            ResultsEx<string> ret = new ResultsEx<string>();
            try
            {
                // Returns the node names of the 防汛级别 dictionary in the order the dictionary
                // returns them.
                List<DataDict> dicts = WorkFlowSupport.GetSysDictionary("防汛级别");
                List<string> levels = new List<string>();
                foreach (DataDict dict in dicts)
                {
                    levels.Add(dict.NODENAME);
                }
                ret.getMe = levels;
            }
            catch (Exception)
            {
            }
            // Any exception is swallowed, so on failure the caller gets ret with its default
            // status.
            return ret;
        }

        /// <summary>
        /// 根据用户姓名以及所属站点获取他创建的计划[名称列表]
        /// </summary>
        /// <param name="station"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static ResultsEx<string> FetchPlanMenList(string station, string userID, string sysType = "")
        {
            ResultsEx<string> ret = new ResultsEx<string>();
            try
            {
                string err = "";
                DataTable dt = null;

                // Fetches station/creator pairs for every existing plan, joining the plan's
                // Creator text to the user name. Station filtering happens in memory below, not in
                // SQL.
                string sql = string.Format(@"
                select 
                     distinct groups.名称 station, users.名称 名称
                from 
	                CIV_PATROL_PLAN plans
                    join FLOW_USERS users on plans.Creator=users.名称 
	                join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
	                join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                where plans.IsExist >= 1 and
                    groups.类型 = 2");

				dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);

				if (dt == null)
				{
					throw new Exception("查询失败:" + err + ";sql:" + sql);
				}
				List<string> stationNames = new List<string>();
				// An explicit station list such as ",A,B," is trimmed and split. Otherwise the
				// stations visible to userID are used.
				if (!string.IsNullOrEmpty(station))
				{
					stationNames.AddRange(station.Trim(',').Split(','));
				}
				else
				{
					ResultsEx<string> stations = FetchPlanStationList(userID, sysType);
					if (stations != null && stations.getMe != null)
					{
						stationNames.AddRange(stations.getMe);
					}
				}

                List<string> lstName = new List<string>();
                foreach(string sName in stationNames)
                {
                    // DataTable.Select applies a filter expression to the rows already loaded,
                    // with no further database call.
                    DataRow[] dRows = dt.Select("station='" + SqlText(sName) + "'");
                    if (dRows == null)
                        continue;
                    foreach(DataRow dr in dRows)
                    {
                        string navName = dr["名称"].ToString();
                        // A creator who belongs to several stations would otherwise be listed once
                        // per station.
                        if (lstName.Contains(navName))
                            continue;
                        lstName.Add(navName);
                    }
                }
                // Sorted with the default string comparer, which is culture-sensitive.
                lstName.Sort();
                ret.getMe = lstName;
            }
            catch(Exception ex)
            {
                ret.say.errMsg = "查询失败:" + ex.Message;
                ret.say.statusCode = "1004";
            }
            return ret;
        }

		/// <summary>
		/// 获取指定站点 或登陆用户下有过巡检记录的人员名称
		/// </summary>
		/// <param name="station"></param>
		/// <param name="dept"></param>
		/// <param name="userID"></param>
		/// <param name="sysType"></param>
		/// <returns></returns>
		public static ResultsEx<string> FetchTaskPatrolList(string station, string dept, string userID, string sysType = "")
        {
            ResultsEx<string> ret = new ResultsEx<string>();

            try
            {
                // The user's task stations are fetched up front but only used when station is
                // empty.
                List<string> stations = FetchTaskStationList(userID, sysType).getMe;
                string err = "";

                DataTable dt = null;
                // Names users who appear in the comma-wrapped UserNames of any live task, e.g.
                // ",A,B," matches users A and B but not AB.
                string sql = string.Format(@"
                select 
                     distinct users.名称
                from 
	                (select distinct UserNames from CIV_PATROL_TASK where IsExist=1 and UserNames != '') T
                    join FLOW_USERS users on T.UserNames like '%,' + users.名称 + ',%' 
	                join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
	                join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                where groups.类型 = 2 ");
                if (!string.IsNullOrEmpty(station))
                {
                    string[] stArr = station.Split(',');
                    // Each station name is quoted, giving e.g. 'A','B' for the IN list.
                    string strArr = string.Join(",", stArr.ToArray().Select(a => string.Format("'{0}'", SqlText(a))).ToList());
                    sql += " and groups.名称 in ("+ strArr + ")";
                }
                else
                {
                    // With no explicit station and an empty station list, no group name filter is
                    // added, so every type-2 group qualifies.
                    if (stations.Count > 0)
                    {
                        station = string.Join(",", stations.ToArray().Select(a => string.Format("'{0}'", SqlText(a))).ToList());
                        sql += " and groups.名称 in ("+ station + ")";
                    }
                }
                // The department filter wraps the station query and keeps names that also belong
                // to the type-1 group named dept. ORDER BY moves to the outer query because SQL
                // Server rejects it inside a derived table without TOP.
                if (!string.IsNullOrWhiteSpace(dept))
                {
                    sql = @"select t1.名称 from ("+sql+@")t1
		         join FLOW_USERS users1 on t1.名称 = users1.名称
		         join FLOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                 join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID 
		         where 1=1 and groups1.名称='"+SqlText(dept)+ "' and groups1.类型=1 order by t1.名称";
                }
                else
                {
                    sql += string.Format(" order by users.名称");
                }
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
                //执行结果判定错误直接返回
                if (dt == null || err != "")
                    throw new Exception("查询失败");

                List<string> names = new List<string>();
                foreach(DataRow dr in dt.Rows)
                {
                    string userName = dr["名称"].ToString();
					names.Add(userName);
                }
                
                ret.getMe = names;
            }
            catch(Exception ex)
            {
                ret.say.errMsg = "查询失败:" + ex.Message;
                ret.say.statusCode = "1004";
            }
            return ret;
        }
        /// <summary>
        /// 根据任务的站点查询部门负责人列表
        /// </summary>
        /// <param name="station"></param>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        public static ResultsEx<string> GetDeptByStationWithPatrol(string station, string userID, string sysType = "")
        {
            ResultsEx<string> resultsEx = new ResultsEx<string>();
            // Patrol staff names are fetched first and then mapped to the type-1 groups those
            // users belong to.
            resultsEx = FetchTaskPatrolList(station, "", userID, sysType);
            // Only a result with "0000" and no message goes on. Any other result is returned as it
            // is, which means it holds staff names, not departments.
            if (resultsEx.say.statusCode == "0000" && resultsEx.say.errMsg == "")
            {
                string err = "";
                string sql = @"select distinct groups.名称 from FLOW_GROUPS groups
				                join FLOW_USER_ROLE roles on groups.机构ID = roles.机构ID 
				                join FLOW_USERS users on users.用户ID = roles.用户ID
				                where 1=1  and groups.类型 = 1  and users.名称 in (" + string.Join(",", resultsEx.getMe.ToArray().Select(a => string.Format("'{0}'", SqlText(a))).ToList()) + ")";
                // Failure shows up here only as a null table; err is passed by value and stays
                // empty.
                DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, err);
                // getMe is cleared before branching so the staff names are never returned as
                // department names.
                resultsEx.getMe = new List<string>();
                if (dataTable == null || err != "")
                {
                    resultsEx.say.statusCode = "1004";
                    resultsEx.say.errMsg = "查询失败:" + err;
                }
                else
                {
                    List<string> list = new List<string>();
                    foreach(DataRow dataRow in dataTable.Rows)
                    {
                        string item = dataRow["名称"].ToString();
                        list.Add(item);
                    }
                    resultsEx.getMe = list;
                }
                
            }
            return resultsEx;
        }

        /// <summary>
        /// 获取所有没有巡检配置的人员名称(这里特指子账号)
        /// </summary>
        /// <param name="station"></param>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        public static ResultsEx<string> FetchTaskPatrolListNoConfig(string station, string userID, string sysType = "")
        {
            ResultsEx<string> ret = new ResultsEx<string>();
            try
            {
                string err = "";
                // Uses the same base query as FetchTaskPatrolList, but filters on at most one
                // exact station name and has no fallback to the user's stations.
                string sql = string.Format(@"
                select 
                     distinct users.名称
                from 
	                (select distinct UserNames from CIV_PATROL_TASK where IsExist=1 and UserNames != '') T
                    join FLOW_USERS users on T.UserNames like '%,' + users.名称 + ',%' 
	                join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
	                join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                where groups.类型 = 2 ");
                if (!string.IsNullOrEmpty(station))
                {
                    // An empty station adds no filter, so patrol staff from all type-2 groups are
                    // listed.
                    sql+=" and groups.名称 = '"+SqlText(station)+"'";
                }
                sql += string.Format(" order by users.名称");
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
                //执行结果判定错误直接返回
                if (dt == null || err != "")
                    throw new Exception("查询失败");

                List<string> names = new List<string>();
                foreach (DataRow dr in dt.Rows)
                {
                    string userName = dr["名称"].ToString();
                    names.Add(userName);
                }
                ret.getMe = names;
            }
            catch (Exception ex)
            {
                ret.say.errMsg = "查询失败:" + ex.Message;
                ret.say.statusCode = "1004";
            }
            return ret;
        }

        /// <summary>
        /// 根据站点名字获取他创建的计划[名称列表]
        /// </summary>
        /// <param name="station"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
		public static ResultsEx<string> FetchPlanPatrolList(string station, string userID, string sysType = "")
		{
			ResultsEx<string> ret = new ResultsEx<string>();
			try
			{
				string err = "";
				DataTable dt = null;

				// Unlike FetchPlanMenList, this joins on the plan's comma-wrapped UserNames, so it
				// lists assigned patrol staff rather than creators.
				string sql = string.Format(@"
                select 
                     distinct groups.名称 station , users.名称 名称
                from 
	                CIV_PATROL_PLAN plans
                    join FLOW_USERS users on  plans.UserNames like '%,' + users.名称 + ',%'
	                join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
	                join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                where  plans.IsExist >= 1 and
                    groups.类型 = 2 and plans.UserNames != '' ");

				// err is passed by value here, so the exception message below carries it
				// unchanged.
				dt = DatabaseHelper.Instance.ExecuteDataTable(sql, err);

				if (dt == null)
				{
					throw new Exception("查询失败:" + err + ";sql:" + sql);
				}
				List<string> stationNames = new List<string>();
				// A comma-wrapped station list is trimmed and split. With none given, the stations
				// visible to userID are used, as in FetchPlanMenList.
				if (!string.IsNullOrEmpty(station))
				{
					stationNames.AddRange(station.Trim(',').Split(','));
				}
				else
				{
					ResultsEx<string> stations = FetchPlanStationList(userID, sysType);
					if (stations != null && stations.getMe != null)
					{
						stationNames.AddRange(stations.getMe);
					}
				}

				List<string> lstName = new List<string>();
				foreach (string sName in stationNames)
				{
					// Rows are filtered by station in memory. Names are deduplicated across
					// stations and then sorted.
					DataRow[] dRows = dt.Select("station='" + SqlText(sName) + "'");
					if (dRows == null)
						continue;
					foreach (DataRow dr in dRows)
					{
						string navName = dr["名称"].ToString();
						if (lstName.Contains(navName))
							continue;
						lstName.Add(navName);

					}
				}
				lstName.Sort();
				ret.getMe = lstName;
			}
			catch (Exception ex)
			{
				ret.say.errMsg = "查询失败:" + ex.Message;
				ret.say.statusCode = "1004";
			}
			return ret;
		}
    }

}
