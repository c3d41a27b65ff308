/*
 * Manages upkeep areas stored in 设备养护区域表: it lists the areas a user can see through group and role
 * joins, creates, edits and soft-deletes areas from URL-encoded request bodies, and writes GIS
 * binding data onto ledger rows. Create and edit first reject a live area with the same name in
 * the same business, then write the row. When the data-dictionary value "区域同步" is "1" and the name
 * is not "未分区", they call MaintainSyncArea, which mirrors the area into CIV_PATROL_AREA and into
 * every other business name, inserting a missing parent before its child. Delete mirrors this by
 * setting IsExist to 0 in both tables. Multi-value fields such as user IDs and stations are stored
 * wrapped in commas, e.g. ",3,7,", so that a LIKE '%,name,%' test can match one member; every
 * string value is passed through SqlSafe before it is concatenated into SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using MapGISCitySvr_Patrol_Standard.Entity;
using Robot;
using System.IO;
using System.Collections.Specialized;
using System.Web;
using Point = SyraTix.Code.Entity.Point;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{

    /// <summary>
    /// Has only static methods and holds no state of its own; all reads and writes go through
    /// DatabaseHelper.Instance, and outcomes are reported through the statusCode and errMsg of the
    /// returned object rather than by throwing, except where parsing throws in the methods that
    /// have no try block.
    /// </summary>
    class UpkeepOper
    {
        //查询当前用户的养护区域
        public static ResultsEx<AreaInfo> FetchUpkeepAreaList(string userID,string areaType,string upkeepType)
        {
            // Any failure inside the try, including a failed query, becomes statusCode "1004" with
            // the message appended. On success getMe holds the areas, which may be an empty list.
            ResultsEx<AreaInfo> results = new ResultsEx<AreaInfo>();
            try
            {
                string errMsg = "";
                // The three meter-related business names are folded into "工商户安检", so they all read
                // the same rows. AddNewUpkeepArea applies the same mapping before it writes, and
                // MaintainSyncArea removes these three names from its sync list when the business
                // is "工商户安检".
                if(upkeepType == "工商户表具养护" || upkeepType == "工商户表具" || upkeepType =="工商户表具台账")
                {
                    upkeepType = "工商户安检";
                }
                //20210623 巡检端从人员权限系统获取
                string sqlStr = string.Format(@"select distinct areas.*,users.用户ID as 用户ID1,areas1.区域名称 as 上级区域名称
                                                             from 设备养护区域表 areas
                                                             join FLOW_GROUPS groups on areas.站点 like '%,'+groups.名称+',%' and groups.类型 = 2 and areas.IsExist = 1
                                                             join FLOW_USER_ROLE roles on groups.机构ID = roles.机构ID
                                                             join FLOW_USERS users on users.用户ID = roles.用户ID and users.用户ID = '{0}'
                                                             left join 设备养护区域表 areas1 on areas.上级区域ID = areas1.ID
                                                             where areas.业务名称='{1}' and areas.IsExist = 1", SqlSafe(userID), SqlSafe(upkeepType));
                // The query above keeps a live area only when its comma-wrapped 站点 list contains
                // the name of a type-2 group whose 机构ID the given user holds a role in. DISTINCT
                // collapses the duplicates that appear when several of the user's groups match the
                // same area. A null or empty areaType adds no filter and returns every type.
                if (!string.IsNullOrEmpty(areaType))
                {
                    sqlStr += " and areas.区域类型 = '" + SqlSafe(areaType) + "'";
                }
                // The name order is the order of the returned list, because rows are appended in
                // the order read.
                sqlStr += " order by areas.区域名称";
                // A null table or any non-empty errMsg raises an exception, which the catch below
                // turns into statusCode 1004.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
                if (dt == null || errMsg != "")
                    throw new Exception("查询失败");
                List<AreaInfo> areas = new List<AreaInfo>();
                foreach (DataRow datarw in dt.Rows)
                {   
                    AreaInfo area = new AreaInfo();
                    area.ID = Convert.ToInt32(datarw["ID"]);
                    area.Name = datarw["区域名称"].ToString();
                    // Rows named "未分区" are never returned, even though the query selected them.
                    if (area.Name == "未分区")
                    {
                        continue;
                    }
                    area.PathPolygon = datarw["路径坐标"].ToString();
                    area.AreaPolygon = datarw["区域坐标"].ToString();
                    area.AreaType = datarw["区域类型"].ToString();
                    area.Station = datarw["站点"].ToString();//添加站点字段
                    // Strips the wrapping commas kept in storage, e.g. ",A,B," becomes "A,B". The
                    // same is done for user IDs and user names below.
                    if (!string.IsNullOrEmpty(area.Station))
                        area.Station = area.Station.Trim(',');
                    area.UserIDs = datarw["用户ID"].ToString();
                    if (!string.IsNullOrEmpty(area.UserIDs))
                        area.UserIDs = area.UserIDs.Trim(',');
                    area.UserNames = datarw["用户名称"].ToString();
                    if (!string.IsNullOrEmpty(area.UserNames))
                        area.UserNames = area.UserNames.Trim(',');
                    // Convert.ToInt32 throws on a database NULL, so a row without a parent ID
                    // sends the whole call to the 1004 branch. Top-level areas are expected to
                    // store 0 here.
                    area.ParentID = Convert.ToInt32(datarw["上级区域ID"]);
                    area.ParentName = datarw["上级区域名称"].ToString();
                    area.BizName = datarw["业务名称"].ToString();
                    area.IsExist = Convert.ToInt32(datarw["IsExist"]);
                    areas.Add(area);
                }

                results.getMe = areas;
            }
            catch (Exception exc)
            {
                results.say.errMsg = "查询失败:" + exc.Message;
                results.say.statusCode = "1004";
            }

            return results;
        }

        //新建养护区域
        public static ResultsEx<AreaInfo> AddNewUpkeepArea(Stream stream)
        {
            // The body is read as a URL-encoded form using Encoding.Default, which is the system
            // code page, so clients must encode the Chinese text to match it.
            AreaInfo area = new AreaInfo();
            StreamReader reader = new StreamReader(stream, Encoding.Default);
            NameValueCollection collection = HttpUtility.ParseQueryString(reader.ReadToEnd());
            area.Name = collection["Name"];
            // ParentID must be present and numeric. int.Parse throws otherwise, and there is no
            // try block here, so the exception reaches the caller. 0 marks a top-level area.
            area.ParentID = int.Parse(collection["ParentID"]);
            area.PathPolygon = collection["PathPolygon"];
            area.AreaPolygon = collection["AreaPolygon"];
            area.AreaType = collection["AreaType"];
            area.UserIDs = collection["UserIDs"];
            area.UserNames = collection["UserNames"];
            area.Station = collection["Station"];
            area.UpkeepType = collection["UpkeepType"];
            ResultsEx<AreaInfo> results = new ResultsEx<AreaInfo>();
            string errMsg = "";
            // Folds the meter business aliases into "工商户安检" before the duplicate check, so the
            // check and the insert both use the merged name.
            if(area.UpkeepType == "工商户表具养护" || area.UpkeepType == "工商户表具" || area.UpkeepType == "工商户表具台账")
            {
                area.UpkeepType = "工商户安检";
            }
            //1.先检测是否存在
            string strSql = string.Format("select count(*) from 设备养护区域表 where IsExist=1 and 区域名称 = '{0}' and 业务名称 = '{1}'", SqlSafe(area.Name), SqlSafe(area.UpkeepType));
            // Counts live areas with the same name in the same business. A database error or a
            // count above zero returns statusCode "0001" before anything is written.
            int count = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(strSql,out errMsg));
            if(!string.IsNullOrEmpty(errMsg))
            {
                results.say.statusCode = "0001";
                results.say.errMsg = errMsg;
                return results;
            }
            else
            {
                if (count > 0)
                {
                    results.say.statusCode = "0001";
                    results.say.errMsg = "已存在同名区域,请更换名称再进行保存";
                    return results;
                }
            }
            // Wraps the lists for storage, e.g. "3,7" becomes ",3,7,". An empty string stays
            // empty. A field missing from the form is null, and it becomes ",," because only "" is
            // tested.
            string userIDs = area.UserIDs == "" ? "" : "," + area.UserIDs + ",";
            string userNames = area.UserNames == "" ? "" : "," + area.UserNames + ",";
            string station = area.Station == "" ? "" : "," + area.Station + ",";


            //2.1插入养护区域
            strSql = string.Format("insert into 设备养护区域表(区域名称,路径坐标,区域坐标,区域类型,站点,用户ID,用户名称,上级区域ID,业务名称,IsExist) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}',{7},'{8}',1);select @@IDENTITY", SqlSafe(area.Name), SqlSafe(area.PathPolygon), SqlSafe(area.AreaPolygon), SqlSafe(area.AreaType), SqlSafe(station), SqlSafe(userIDs), SqlSafe(userNames), area.ParentID, SqlSafe(area.UpkeepType));
            // The insert batch ends with SELECT @@IDENTITY, so the scalar returned is the ID of
            // the new row. That ID is what becomes the parent key for later child areas.
            int areaID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(strSql, out errMsg));
            area.ID = areaID;
            // errMsg is checked only after the conversion. On failure the insert is reported with
            // statusCode "0001" and no area is returned.
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.say.statusCode = "0001";
                results.say.errMsg = errMsg;
                return results;
            }
            //2.2 同步插入巡检区域
            string areaSync = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("区域同步");
            if (areaSync == "1" && area.Name != "未分区")
            {
                ResultsEx<AreaInfo> error = MaintainSyncArea(area);
                if (!string.IsNullOrWhiteSpace(error.say.errMsg))
                {
                    results.say.statusCode = "1002";
                    results.say.errMsg = "养护业务区域同步不成功:" + error.say.errMsg;
                }
                else
                {
                    results.say.errMsg = "养护业务区域同步成功";
                }
            }

            // Restores the upkeep-table ID, because MaintainSyncArea overwrites areaInfo.ID with
            // the patrol-table ID when it inserts a top-level patrol area.
            area.ID = areaID;
            results.getMe.Add(area);
            return results;
        }

        //修改养护区域
        public static ResultsEx<AreaInfo> EditUpkeepAreaInfo(Stream stream)
        {
            AreaInfo area = new AreaInfo();
            StreamReader reader = new StreamReader(stream, Encoding.Default);
            NameValueCollection collection = HttpUtility.ParseQueryString(reader.ReadToEnd());
            // ID is required and must parse, or int.Parse throws to the caller.
            area.ID = int.Parse(collection["ID"]);
            area.Name = collection["Name"];
            // An empty ParentID means top level (0). A missing field is null rather than "", so it
            // reaches int.Parse and throws.
            area.ParentID = collection["ParentID"] == "" ? 0 : int.Parse(collection["ParentID"]);
            area.PathPolygon = collection["PathPolygon"];
            area.AreaPolygon = collection["AreaPolygon"];
            area.UserIDs = collection["UserIDs"];
            area.UserNames = collection["UserNames"];
            ResultsEx<AreaInfo> results = new ResultsEx<AreaInfo>();
            string errMsg = "";
            // Looks for another live area with the new name in the same business as the row being
            // edited, taking that business from the stored row through the subquery. The row
            // itself is excluded by ID, so keeping an unchanged name passes.
            string exitStr = "select count(*) from 设备养护区域表 where IsExist =1 and 区域名称 = '" + SqlSafe(area.Name) + "' and ID != '" + area.ID + "' and 业务名称 = (select 业务名称 from 设备养护区域表 where ID = " + area.ID + ")";
            int isExit = 0;
            // The scalar is read as text; if it does not parse, isExit stays 0 and the check
            // passes.
            int.TryParse(DatabaseHelper.Instance.ExecuteScalar(exitStr, out errMsg).ToString(), out isExit);
            if (errMsg != "")
            {
                results.say.statusCode = "0001";
                results.say.errMsg = errMsg;
                return results;
            }
            if (isExit > 0)
            {
                results.say.statusCode = "0001";
                results.say.errMsg = "已存在同名区域,请更换名称再进行保存";
                return results;
            }
            // The form does not carry the station or the business, so both are read from the
            // stored row. An edit therefore never changes 站点, 业务名称 or 区域类型.
            string exStation = "select 站点,业务名称 from 设备养护区域表 where ID = " + area.ID;
            DataTable dtStation = DatabaseHelper.Instance.ExecuteDataTable(exStation, out errMsg);
            if (dtStation == null || errMsg != "")
            {
                results.say.statusCode = "0001";
                results.say.errMsg = errMsg;
                return results;
            }
            // The station keeps its stored comma-wrapped form, e.g. ",A,". MaintainSyncArea
            // recognises this by the leading comma and does not wrap it again.
            area.Station = DBTool.ToString(dtStation.Rows[0]["站点"]);
            area.UpkeepType = DBTool.ToString(dtStation.Rows[0]["业务名称"]);


            //----------------------------封装 插入数据库的 String 字符串
            string userIDs = area.UserIDs == "" ? "" : "," + area.UserIDs + ",";
            string userNames = area.UserNames == "" ? "" : "," + area.UserNames + ",";
            //修改字段区域名称、路径坐标、区域坐标、用户ID 、用户名称、上级区域ID
            string sqlStr = string.Format("update 设备养护区域表 set 区域名称='{1}',路径坐标='{2}',区域坐标='{3}',用户ID='{4}',用户名称='{5}',上级区域ID={6} where ID={0}",
                                                                                    area.ID, SqlSafe(area.Name), SqlSafe(area.PathPolygon), SqlSafe(area.AreaPolygon),
                                                                                    SqlSafe(userIDs), SqlSafe(userNames), area.ParentID);
            // The return value is used as the affected-row count. Zero means no row has this ID,
            // which is reported as "0001".
            int nQueryCount = DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg);
            if (errMsg != "")
            {
                results.say.statusCode = "0001";
                results.say.errMsg = errMsg;
                return results;
            }
            if (nQueryCount <= 0)
            {
                results.say.statusCode = "0001";
                results.say.errMsg = "请检查区域ID是否正确";
                return results;
            }
            // Same sync rule as in AddNewUpkeepArea. The upkeep update has already happened
            // whatever the sync outcome is.
            string areaSync = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("区域同步");
            if (areaSync == "1" && area.Name != "未分区")
            {
                ResultsEx<AreaInfo> error = MaintainSyncArea(area);
                if (!string.IsNullOrWhiteSpace(error.say.errMsg))
                {
                    results.say.statusCode = "1002";
                    results.say.errMsg = "养护业务区域同步不成功:" + error.say.errMsg;
                }
                else
                {
                    results.say.errMsg = "养护业务区域同步成功";
                }
            }
            // On success getMe carries the edited area. Its ID may now be the patrol-table ID if
            // the sync inserted a top-level patrol row.
            results.getMe.Add(area);
            return results;
        }
        /// <summary>
        /// 养护业务区域同步巡检区域设置
        /// </summary>
        /// <param name="areaInfo"></param>
        /// <returns></returns>
        public static ResultsEx<AreaInfo> MaintainSyncArea(AreaInfo areaInfo)
        {
            // Stops at the first failing step and returns with errMsg set; statusCode is set only
            // on some paths. Callers therefore test errMsg alone. Writes made before a failure are
            // not rolled back.
            ResultsEx<AreaInfo> results = new ResultsEx<AreaInfo>();
            string errMsg = string.Empty;
            string sqlStr = string.Empty;
            int retRows = 0;
            MaintainTaskMng taskExe = new MaintainTaskMng();
            // Names of all businesses. Later the current business, or its merged aliases, is
            // removed, and the area is copied into each remaining one.
            var bizNames = taskExe.GetBizNameList();
            string userIDs = areaInfo.UserIDs == "" ? "" : "," + areaInfo.UserIDs + ",";
            string userNames = areaInfo.UserNames == "" ? "" : "," + areaInfo.UserNames + ",";

            // Normalises the station. A value already starting with a comma, as passed from
            // EditUpkeepAreaInfo, is kept as it is. Other values are wrapped, e.g. "A,B" becomes
            // ",A,B,". Null or whitespace gives "".
            string station = "";
            //添加站点字段  安全巡检站点字段在iphone端传值是已经处理了。 
            //处理iphone传值的问题
            if (!string.IsNullOrWhiteSpace(areaInfo.Station))
            {
                if (areaInfo.Station.IndexOf(',') == 0)
                {
                    station = areaInfo.Station;
                }
                else
                {
                    station = areaInfo.Station == "" ? "" : "," + areaInfo.Station + ",";
                }
            }

            #region 巡检区域
            // 插入巡检业务模块的数据表区域医用插入操作
            //首先计算图斑面积
            List<Point> PointArray = new List<Point>();
            // Builds the point list used for the area figure. When the polygon is blank no points
            // are built and areaInfo.Area keeps whatever value it had.
            string tempAreaPolygon = areaInfo.AreaPolygon;
            if (!string.IsNullOrWhiteSpace(tempAreaPolygon))
            {
                // Drops the first 12 characters, cuts the text at the first "]]]", and turns each
                // "],[" into "|". For example "1,2],[3,4]]]" becomes "1,2|3,4", which yields the
                // points (1,2) and (3,4). IndexOf returns -1 when "]]]" is absent, and Substring
                // then throws.
                tempAreaPolygon = tempAreaPolygon.Substring(12);
                tempAreaPolygon = tempAreaPolygon.Substring(0, tempAreaPolygon.IndexOf("]]]"));
                tempAreaPolygon = tempAreaPolygon.Replace("],[", "|");
                string[] polygons = tempAreaPolygon.Split('|');
                foreach (var item in polygons)
                {
                    if (!item.Contains(","))
                        continue;

                    PointArray.Add(new Point(System.Convert.ToDouble(item.Split(',')[0]), System.Convert.ToDouble(item.Split(',')[1])));
                }

                // The computed value is written to the Area column of CIV_PATROL_AREA; it is never
                // written to the upkeep table.
                areaInfo.Area = MyPlan.CalculateArea(PointArray);

            }

            // Patrol areas are matched by name only, across all businesses. When several live rows
            // share the name, only the first returned row is used below.
            sqlStr = $"select ID,Name,ParentID from CIV_PATROL_AREA where IsExist=1 and Name='{SqlSafe(areaInfo.Name)}'";
            DataTable dtTemp = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
            if (errMsg != "")
            {
                results.say.statusCode = "1005";
                results.say.errMsg = "获取巡检区域信息失败:" + errMsg;
                return results;
            }
            // Top-level branch: with no same-named patrol area a new one is inserted with AreaType
            // 0 and ParentID 0; otherwise the first match is updated.
            if (areaInfo.ParentID == 0)//表示修改的 顶级区域
            {
                if (dtTemp.Rows.Count == 0)//根据区域名称判断巡检是否存在相同名称的区域，如果不存在就插入，否则就修改
                {
                    // Mutates the caller's object. The AreaType value is written into the SQL
                    // without quotes.
                    areaInfo.AreaType = "0";
                    sqlStr = $"insert into CIV_PATROL_AREA(Name,PathPolygon,AreaPolygon,AreaType,station,UserIDs,UserNames,Area,ParentID, IsExist) values('{SqlSafe(areaInfo.Name)}','{SqlSafe(areaInfo.PathPolygon)}','{SqlSafe(areaInfo.AreaPolygon)}',{areaInfo.AreaType},'{SqlSafe(station)}','{SqlSafe(userIDs)}','{SqlSafe(userNames)}','{areaInfo.Area}',{areaInfo.ParentID},1);select @@IDENTITY";
                    // Overwrites areaInfo.ID with the new patrol-table ID; AddNewUpkeepArea
                    // restores its own ID afterwards.
                    areaInfo.ID = (Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlStr, out errMsg)));
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        results.say.errMsg = errMsg;
                        return results;
                    }
                }
                else
                {
                    // The update keeps the patrol row's existing ParentID and does not touch its
                    // station. A zero affected-row count is reported as "请检查区域ID是否正确".
                    sqlStr = String.Format("update CIV_PATROL_AREA set Name='{1}',PathPolygon='{2}',AreaPolygon='{3}',UserIDs='{4}',UserNames='{5}',ParentID={6}, Area={7} where ID={0}", DBTool.ToInt(dtTemp.Rows[0]["ID"]), SqlSafe(areaInfo.Name), SqlSafe(areaInfo.PathPolygon), SqlSafe(areaInfo.AreaPolygon), SqlSafe(userIDs), SqlSafe(userNames), DBTool.ToInt(dtTemp.Rows[0]["ParentID"]), areaInfo.Area);
                    retRows = DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg);
                    if (errMsg != "")
                    {
                        results.say.errMsg = errMsg;
                        return results;
                    }
                    if (retRows <= 0)
                    {
                        results.say.errMsg = "请检查区域ID是否正确";
                        return results;
                    }
                }
            }
            else
            {
                // Child branch with no patrol row of this name: the parent is located in the
                // patrol table by the name of the upkeep parent (ParentID refers to 设备养护区域表).
                if (dtTemp.Rows.Count == 0)
                {
                    sqlStr = "select ID,Name,ParentID from CIV_PATROL_AREA where IsExist=1 and Name =(select 区域名称 from 设备养护区域表 where IsExist = 1 and ID =" + areaInfo.ParentID + ")";
                    DataTable dtTempC = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
                    if (dtTempC == null || errMsg != "")
                    {
                        results.say.statusCode = "1005";
                        results.say.errMsg = "获取同名的巡检一级区域信息失败:" + errMsg;
                        return results;
                    }
                    // No patrol parent yet: the upkeep parent row is copied into the patrol table
                    // as a top-level area, and then the child is inserted under the new parent ID.
                    // This order is required because the child needs that ID.
                    if (dtTempC.Rows.Count == 0)
                    {
                        sqlStr = "select * from 设备养护区域表 where IsExist = 1 and ID = " + areaInfo.ParentID;
                        DataTable dataArea = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
                        if (dataArea == null || dataArea.Rows.Count < 1 || errMsg != "")
                        {
                            results.say.statusCode = "1005";
                            results.say.errMsg = "获取养护一级区域信息失败:" + errMsg;
                            return results;
                        }
                        AreaInfo areaMaintain = new AreaInfo();
                        areaMaintain.Name = dataArea.Rows[0]["区域名称"].ToString();
                        areaMaintain.PathPolygon = dataArea.Rows[0]["路径坐标"].ToString();
                        areaMaintain.AreaPolygon = dataArea.Rows[0]["区域坐标"].ToString();
                        areaMaintain.AreaType = dataArea.Rows[0]["区域类型"].ToString();
                        areaMaintain.Station = dataArea.Rows[0]["站点"].ToString();

                        //添加站点字段  安全巡检站点字段在iphone端传值是已经处理了。 
                        //处理iphone传值的问题
                        if (!string.IsNullOrWhiteSpace(areaMaintain.Station))
                        {
                            // Wraps a stored station that lacks a leading comma, e.g. "A" becomes
                            // ",A,"; a value already starting with a comma is left as it is.
                            if (areaMaintain.Station.IndexOf(',') != 0)
                            {
                                areaMaintain.Station = areaMaintain.Station == "" ? "" : "," + areaMaintain.Station + ",";
                            }
                        }
                        areaMaintain.UserIDs = dataArea.Rows[0]["用户ID"].ToString();
                        areaMaintain.UserNames = dataArea.Rows[0]["用户名称"].ToString();
                        areaMaintain.UpkeepType = dataArea.Rows[0]["业务名称"].ToString();
                        // The copied parent always becomes top level (ParentID 0) in the patrol
                        // table, whatever its own upkeep parent is.
                        areaMaintain.ParentID = 0;

                        //首先计算图斑面积
                        List<Point> PointArrayMain = new List<Point>();
                        string tempAreaPolygonMain = areaMaintain.AreaPolygon;
                        if (!string.IsNullOrWhiteSpace(tempAreaPolygonMain))
                        {
                            // Same polygon parsing as for the child, applied to the parent's
                            // polygon, so the same format rules and exceptions apply.
                            tempAreaPolygonMain = tempAreaPolygonMain.Substring(12);
                            tempAreaPolygonMain = tempAreaPolygonMain.Substring(0, tempAreaPolygonMain.IndexOf("]]]"));
                            tempAreaPolygonMain = tempAreaPolygonMain.Replace("],[", "|");
                            string[] polygons = tempAreaPolygonMain.Split('|');
                            foreach (var item in polygons)
                            {
                                if (!item.Contains(","))
                                    continue;

                                PointArrayMain.Add(new Point(System.Convert.ToDouble(item.Split(',')[0]), System.Convert.ToDouble(item.Split(',')[1])));
                            }

                            areaMaintain.Area = MyPlan.CalculateArea(PointArrayMain);

                        }
                        //插入父级
                        sqlStr = $"insert into CIV_PATROL_AREA(Name,PathPolygon,AreaPolygon,AreaType,station,UserIDs,UserNames,Area,ParentID, IsExist) values('{SqlSafe(areaMaintain.Name)}','{SqlSafe(areaMaintain.PathPolygon)}','{SqlSafe(areaMaintain.AreaPolygon)}',{areaMaintain.AreaType},'{SqlSafe(areaMaintain.Station)}','{SqlSafe(areaMaintain.UserIDs)}','{SqlSafe(areaMaintain.UserNames)}','{areaMaintain.Area}',{areaMaintain.ParentID},1);select @@IDENTITY";
                        // The new patrol parent ID from @@IDENTITY is taken before the child
                        // insert, which uses it as ParentID.
                        areaMaintain.ID = (Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlStr, out errMsg)));
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            results.say.errMsg = errMsg;
                            return results;
                        }
                        //插入自己
                        sqlStr = $"insert into CIV_PATROL_AREA(Name,PathPolygon,AreaPolygon,AreaType,station,UserIDs,UserNames,Area,ParentID, IsExist) values('{SqlSafe(areaInfo.Name)}','{SqlSafe(areaInfo.PathPolygon)}','{SqlSafe(areaInfo.AreaPolygon)}',{"1"},'{SqlSafe(station)}','{SqlSafe(userIDs)}','{SqlSafe(userNames)}','{areaInfo.Area}',{areaMaintain.ID},1);select @@IDENTITY";
                        int lastAreaID = (Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlStr, out errMsg)));
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            results.say.errMsg = errMsg;
                            return results;
                        }
                    }
                    else
                    {

                        // The patrol parent already exists, so only the child is inserted, under
                        // the first matching parent's ID.
                        sqlStr = $"insert into CIV_PATROL_AREA(Name,PathPolygon,AreaPolygon,AreaType,station,UserIDs,UserNames,Area,ParentID, IsExist) values('{SqlSafe(areaInfo.Name)}','{SqlSafe(areaInfo.PathPolygon)}','{SqlSafe(areaInfo.AreaPolygon)}',{"1"},'{SqlSafe(station)}','{SqlSafe(userIDs)}','{SqlSafe(userNames)}','{areaInfo.Area}',{DBTool.ToInt(dtTempC.Rows[0]["ID"])},1);select @@IDENTITY";
                        int lastAreaID = (Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlStr, out errMsg)));
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            results.say.errMsg = errMsg;
                            return results;
                        }
                    }
                }
                else
                {
                    // A same-named patrol area exists. It is updated only when the name of its
                    // patrol parent equals the name of the upkeep parent of a same-named live area
                    // in this business. If the names differ, or the parent was changed, nothing is
                    // written and the call continues.
                    if (DBTool.ToString(dtTemp.Rows[0]["Name"]) == areaInfo.Name)//如果父级区域相同 则修改当前区域的参数
                    {
                        int selfID = DBTool.ToInt(dtTemp.Rows[0]["ID"]);
                        int selfPID = DBTool.ToInt(dtTemp.Rows[0]["ParentID"]);
                        // The comma join pairs the patrol parent row (ID selfPID) with every live
                        // upkeep parent of a same-named area in this business; DISTINCT reduces
                        // that to name pairs. Only the first pair is compared.
                        sqlStr = string.Format(@"select distinct Name as 巡检父区域,区域名称 as 养护父区域 from CIV_PATROL_AREA,设备养护区域表
                                              where CIV_PATROL_AREA.ID = {0} and CIV_PATROL_AREA.IsExist=1
                                              and 设备养护区域表.ID in (select 上级区域ID from 设备养护区域表 where 区域名称='{1}' and IsExist=1) 
                                              and 设备养护区域表.IsExist=1 and 设备养护区域表.业务名称 = '{2}'", selfPID, SqlSafe(areaInfo.Name), SqlSafe(areaInfo.UpkeepType));//养护父区域和巡检父区域一致了
                        DataTable dtTempP = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
                        if (dtTempP == null || errMsg != "" || dtTempP.Rows.Count <= 0)
                        {
                            results.say.statusCode = "1005";
                            results.say.errMsg = "获取巡检和养护区域的父区域信息失败:" + errMsg;
                            return results;
                        }
                        string dataNameP1 = DBTool.ToString(dtTempP.Rows[0]["巡检父区域"]);
                        string dataNameP2 = DBTool.ToString(dtTempP.Rows[0]["养护父区域"]);
                        //根据是否相等来判断是否修改
                        if (dataNameP1 == dataNameP2)
                        {
                            // The update keeps the existing patrol ParentID, so the parent link
                            // itself is never changed by an edit.
                            sqlStr = String.Format("update CIV_PATROL_AREA set Name='{1}',PathPolygon='{2}',AreaPolygon='{3}',UserIDs='{4}',UserNames='{5}',ParentID={6}, Area ={7} where ID={0}", selfID, SqlSafe(areaInfo.Name), SqlSafe(areaInfo.PathPolygon), SqlSafe(areaInfo.AreaPolygon), SqlSafe(userIDs), SqlSafe(userNames), DBTool.ToInt(selfPID), areaInfo.Area);
                            retRows = DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg);
                            if (errMsg != "")
                            {
                                results.say.errMsg = errMsg;
                                return results;
                            }
                            if (retRows <= 0)
                            {
                                results.say.errMsg = "请检查区域ID是否正确";
                                return results;
                            }
                        }
                    }
                }
            }

            // Removes the current business so that it is not copied onto itself. For "工商户安检" only
            // its three alias names are removed; for any other business its own name is removed.
            if (areaInfo.UpkeepType == "工商户安检")//合并后
            {
                bizNames.Remove("工商户表具养护");
                bizNames.Remove("工商户表具台账");
                bizNames.Remove("工商户表具");
            }
            else
            {
                bizNames.Remove(areaInfo.UpkeepType);
            }

            //下面是 SYNC 同步存储到区域业务类型中
            foreach (var item in bizNames)
            {
                // For each remaining business, looks for a live area with the same name. The first
                // found row is the one updated.
                sqlStr = $"select * from 设备养护区域表 where IsExist=1 and 区域名称='{SqlSafe(areaInfo.Name)}' and 业务名称='{SqlSafe(item)}'";
                DataTable dtTemp1 = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
                if (dtTemp1 == null || errMsg != "")
                {
                    results.say.statusCode = "1001";
                    results.say.errMsg = "获取养护区域信息失败:" + errMsg;
                    return results;
                }
                // Top-level copies: a missing one is inserted with 区域类型 0 and parent 0, and an
                // existing one is updated while keeping its stored parent ID and station.
                if (areaInfo.ParentID == 0)
                {
                    if (dtTemp1.Rows.Count == 0)
                    {
                        // The {'0'} interpolates the character 0, giving the same unquoted 0
                        // literal as the other inserts.
                        sqlStr = $"insert into 设备养护区域表(区域名称,路径坐标,区域坐标,区域类型,站点,用户ID,用户名称,上级区域ID,业务名称,IsExist) values('{SqlSafe(areaInfo.Name)}','{SqlSafe(areaInfo.PathPolygon)}','{SqlSafe(areaInfo.AreaPolygon)}',{'0'},'{SqlSafe(station)}','{SqlSafe(userIDs)}','{SqlSafe(userNames)}',{areaInfo.ParentID},'{SqlSafe(item)}',1);select @@IDENTITY";
                        // The value read here is the new row ID, not a row count; it is only used
                        // to carry errMsg.
                        retRows = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlStr, out errMsg));
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            results.say.errMsg = "往其他业务类型同步失败:" + errMsg;
                            return results;
                        }
                    }
                    else
                    {
                        sqlStr = String.Format("update 设备养护区域表 set 区域名称='{1}',路径坐标='{2}',区域坐标='{3}',用户ID='{4}',用户名称='{5}',上级区域ID={6} where ID={0}", DBTool.ToInt(dtTemp1.Rows[0]["ID"]), SqlSafe(areaInfo.Name), SqlSafe(areaInfo.PathPolygon), SqlSafe(areaInfo.AreaPolygon), SqlSafe(userIDs), SqlSafe(userNames), DBTool.ToInt(dtTemp1.Rows[0]["上级区域ID"]));
                        retRows = DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg);
                        if (errMsg != "")
                        {
                            results.say.errMsg = errMsg;
                            return results;
                        }
                        if (retRows <= 0)
                        {
                            // A zero affected-row count is reported here with errMsg appended,
                            // which is empty on this path.
                            results.say.errMsg = "往其他业务类型同步,更新失败：" + errMsg;
                            return results;
                        }
                    }
                }
                else
                {
                    // Child copy missing: its parent is searched in this business by the upkeep
                    // parent's name, because parent IDs differ between businesses.
                    if (dtTemp1.Rows.Count == 0)
                    {
                        //插入父级
                        sqlStr = "select * from 设备养护区域表 where IsExist=1 and 区域名称=(select 区域名称 from 设备养护区域表 where ID =" + areaInfo.ParentID + ") and 业务名称='" + SqlSafe(item) + "'";
                        DataTable dtTempP = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
                        // A failed lookup records statusCode "1001" and the message but does not
                        // return. No insert happens for this business, and the loop continues with
                        // the next one.
                        if (dtTempP == null || errMsg != "")
                        {
                            results.say.statusCode = "1001";
                            results.say.errMsg = "获取养护区域失败:" + errMsg;
                        }
                        else if (dtTempP.Rows.Count == 0)//根据情况判断父级类型
                        {
                            // No same-named parent in this business: the source parent row is read
                            // so that it can be copied first. It is assumed to exist, because
                            // Rows[0] is read without a count check.
                            sqlStr = "select * from 设备养护区域表 where IsExist=1 and ID =" + areaInfo.ParentID;
                            DataTable dtTempAreaP = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
                            if (dtTempAreaP == null || errMsg != "")
                            {
                                results.say.statusCode = "1001";
                                results.say.errMsg = "获取养护一级区域失败" + errMsg;
                                return results;
                            }
                            // Same station wrapping rule as above, applied to the copied parent's
                            // station.
                            string stationP = dtTempAreaP.Rows[0]["站点"].ToString();

                            //添加站点字段  安全巡检站点字段在iphone端传值是已经处理了。 
                            //处理iphone传值的问题
                            if (!string.IsNullOrWhiteSpace(stationP))
                            {
                                if (stationP.IndexOf(',') != 0)
                                {
                                    stationP = stationP == "" ? stationP : "," + stationP + ",";
                                }
                            }
                            //插入父级
                            sqlStr = $"insert into 设备养护区域表(区域名称,路径坐标,区域坐标,区域类型,站点,用户ID,用户名称,上级区域ID,业务名称,IsExist) values('{SqlSafe(dtTempAreaP.Rows[0]["区域名称"].ToString())}','{SqlSafe(dtTempAreaP.Rows[0]["路径坐标"].ToString())}','{SqlSafe(dtTempAreaP.Rows[0]["区域坐标"].ToString())}',{dtTempAreaP.Rows[0]["区域类型"].ToString()},'{SqlSafe(stationP)}','{SqlSafe(dtTempAreaP.Rows[0]["用户ID"].ToString())}','{SqlSafe(dtTempAreaP.Rows[0]["用户名称"].ToString())}',{"0"},'{SqlSafe(item)}',1);select @@IDENTITY";
                            int lastRet = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlStr, out errMsg));
                            if (!string.IsNullOrEmpty(errMsg))
                            {
                                results.say.errMsg = errMsg;
                                return results;
                            }
                            //插入自己
                            sqlStr = $"insert into 设备养护区域表(区域名称,路径坐标,区域坐标,区域类型,站点,用户ID,用户名称,上级区域ID,业务名称,IsExist) values('{SqlSafe(areaInfo.Name)}','{SqlSafe(areaInfo.PathPolygon)}','{SqlSafe(areaInfo.AreaPolygon)}',{"1"},'{SqlSafe(station)}','{SqlSafe(userIDs)}','{SqlSafe(userNames)}',{lastRet},'{SqlSafe(item)}',1);select @@IDENTITY";
                            retRows = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlStr, out errMsg));
                            if (!string.IsNullOrEmpty(errMsg))
                            {
                                results.say.errMsg = errMsg;
                                return results;
                            }
                        }
                        else//父级已经存在 则只插入区域
                        {
                            // Parent found in this business, so only the child is inserted, under
                            // the first match's ID.
                            sqlStr = $"insert into 设备养护区域表(区域名称,路径坐标,区域坐标,区域类型,站点,用户ID,用户名称,上级区域ID,业务名称,IsExist) values('{SqlSafe(areaInfo.Name)}','{SqlSafe(areaInfo.PathPolygon)}','{SqlSafe(areaInfo.AreaPolygon)}',{"1"},'{SqlSafe(station)}','{SqlSafe(userIDs)}','{SqlSafe(userNames)}',{DBTool.ToInt(dtTempP.Rows[0]["ID"])},'{SqlSafe(item)}',1);select @@IDENTITY";
                            retRows = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlStr, out errMsg));
                            if (!string.IsNullOrEmpty(errMsg))
                            {
                                results.say.errMsg = errMsg;
                                return results;
                            }
                        }
                    }
                    else
                    {
                        // Existing copy: its parent's name (t2) is compared with the name of the
                        // current upkeep parent (t1) in the source business. The copy is updated
                        // only when the two names match, otherwise it is left as it is.
                        if (DBTool.ToString(dtTemp1.Rows[0]["区域名称"]) == areaInfo.Name)//如果父级区域相同 则修改当前区域的参数
                        {
                            int selfID = DBTool.ToInt(dtTemp1.Rows[0]["ID"]);
                            int selfPID = DBTool.ToInt(dtTemp1.Rows[0]["上级区域ID"]);
                            // t1 is filtered by the source business, so a ParentID from another
                            // business gives no rows, and that is reported as "1005".
                            sqlStr = string.Format(@"select distinct t1.区域名称 as 父区域1, t2.区域名称 as 父区域2 from 设备养护区域表 t1,设备养护区域表 t2
                                              where t1.ID = {0} and t1.业务名称='{1}'
                                              and t2.ID ={2}", areaInfo.ParentID, SqlSafe(areaInfo.UpkeepType), selfPID);
                            DataTable dtTempP = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
                            if (dtTempP == null || errMsg != "" || dtTempP.Rows.Count <= 0)
                            {
                                results.say.statusCode = "1005";
                                results.say.errMsg = "获取养护区域的父区域信息失败:" + errMsg;
                                return results;
                            }
                            string dataNameP1 = DBTool.ToString(dtTempP.Rows[0]["父区域1"]);
                            string dataNameP2 = DBTool.ToString(dtTempP.Rows[0]["父区域2"]);
                            //根据是否相等来判断是否修改
                            if (dataNameP1 == dataNameP2)
                            {
                                // The update keeps the copy's own parent ID and its stored
                                // station.
                                sqlStr = String.Format("update 设备养护区域表 set 区域名称='{1}',路径坐标='{2}',区域坐标='{3}',用户ID='{4}',用户名称='{5}',上级区域ID={6} where ID={0}", selfID, SqlSafe(areaInfo.Name), SqlSafe(areaInfo.PathPolygon), SqlSafe(areaInfo.AreaPolygon), SqlSafe(userIDs), SqlSafe(userNames), DBTool.ToInt(selfPID));
                                retRows = DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg);
                                if (errMsg != "")
                                {
                                    results.say.errMsg = errMsg;
                                    return results;
                                }
                                if (retRows <= 0)
                                {
                                    results.say.errMsg = "请检查区域ID是否正确";
                                    return results;
                                }
                            }
                        }
                    }
                }

            }
            #endregion

            // On full success errMsg is still empty, which callers read as a successful sync.
            return results;
        }

        //删除一个养护区域
        public static ResultsEx<AreaInfo> DeleteOneUpkeepArea(Stream stream)
        {
            // Any exception, including a missing or non-numeric ID, ends up as errMsg only,
            // without a statusCode.
            ResultsEx<AreaInfo> results = new ResultsEx<AreaInfo>();
            try
            {
                AreaInfo area = new AreaInfo();
                StreamReader reader = new StreamReader(stream, Encoding.Default);
                NameValueCollection collection = HttpUtility.ParseQueryString(reader.ReadToEnd());
                area.ID = int.Parse(collection["ID"]);
                string errMsg = "";
                // A soft delete: the row stays in the table with IsExist set to 0, so the lookup
                // below can still read it.
                string sqlStr = "update 设备养护区域表 set IsExist = 0 where ID = '" + area.ID + "'";
                int value = DatabaseHelper.Instance.ExecuteNonQuery(sqlStr);
                if (value > 0)
                {
                    // The area is added to getMe as soon as the soft delete affects a row. It
                    // stays there even if a later step fails and sets errMsg.
                    results.getMe.Add(area);
                    //删除同时删除子区域
                    sqlStr = "select 区域名称,区域类型 from 设备养护区域表 where ID =  '" + area.ID + "'";
                    DataTable datatable = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
                    if (datatable == null || datatable.Rows.Count < 1 || errMsg != "")
                    {
                        results.say.errMsg = "获取区域名称失败";
                        return results;
                    }
                    area.Name = datatable.Rows[0]["区域名称"].ToString();
                    area.AreaType = datatable.Rows[0]["区域类型"].ToString();
                    // Type "0" marks a parent area. Its direct children by 上级区域ID are hidden too,
                    // one level only. Copies of the area in other businesses have different IDs
                    // and are not touched.
                    if (area.AreaType.Equals("0"))
                    {
                        sqlStr = "update 设备养护区域表 set IsExist = 0 where 上级区域ID = " + area.ID;
                        value = DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg);
                    }
                    //删除巡检的同名的数据
                    string areaSync = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("区域同步");
                    if (areaSync == "1" && area.Name != "未分区")
                    {
                        // Patrol rows are found by name only; the first live match decides whether
                        // patrol children are hidden as well.
                        sqlStr = "select ID,AreaType from CIV_PATROL_AREA where IsExist = 1 and Name = '" + SqlSafe(area.Name) + "'";
                        DataTable datatable1 = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
                        if (datatable1 == null || datatable1.Rows.Count < 1 || errMsg != "")
                        {
                            results.say.errMsg = "获取巡检区域名称失败";
                            return results;
                        }
                        // area.ID is replaced with the patrol ID. The object already in getMe is
                        // the same instance, so the returned ID changes to the patrol one.
                        area.ID = Convert.ToInt32(datatable1.Rows[0]["ID"]);
                        area.AreaType = datatable1.Rows[0]["AreaType"].ToString();
                        if (area.AreaType.Equals("0"))
                        {
                            sqlStr = "update CIV_PATROL_AREA set IsExist = 0  where ParentID =" + area.ID;
                            value = DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg);
                        }
                        // Hides every patrol row with this name, whether live or not. Zero
                        // affected rows or an error sets a message but leaves the upkeep delete in
                        // place.
                        sqlStr = "update CIV_PATROL_AREA set IsExist = 0 where Name = '" + SqlSafe(area.Name) + "'";
                        value = DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg);
                        if (value <= 0 || errMsg != "")
                        {
                            results.say.errMsg = "删除巡检同名区域失败";
                        }
                    }
                }
                else
                {
                    results.say.errMsg = "删除区域失败";
                }
            }
            catch (Exception e)
            {
                results.say.errMsg = e.Message;
            }
            return results;
        }
        #region 图斑绑定（关联）
        /// <summary>
        /// 绑定设备：更新数据表中的设备的图斑信息（GIS编号、GIS图层、坐标位置）
        /// </summary>
        /// <param name="id">台账数据ID</param>
        /// <param name="tableName">台账数据表名称</param>
        /// <param name="layer">设备图层中文名称</param>
        /// <param name="equipCode">设备GIS编号：需外部根据点记录集查询获得</param>
        /// <param name="geometry">Geometry坐标</param>
        public static StatusEx BindEquipToStandBooking(string id, string tableName, string layer, string equipCode, string geometry)
        {
            // Status "1003" marks any failure and "0000" marks success.
            StatusEx results = new StatusEx();
            string errMsg = "";
            //台账数据表名称必须对应数据库中已存在的对象
            string checkSql = "select OBJECT_ID('" + SqlSafe(tableName) + "')";
            object objectId = DatabaseHelper.Instance.ExecuteScalar(checkSql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.statusCode = "1003";
                results.errMsg = errMsg;
                return results;
            }
            // The scalar may arrive as null or as DBNull depending on the helper; both count as a
            // missing table.
            if (objectId == null || objectId == DBNull.Value)
            {
                results.statusCode = "1003";
                results.errMsg = "台账数据表不存在";
                return results;
            }
            errMsg = "";
            // tableName becomes the target of the update as given. The other values are quoted
            // after SqlSafe, and ID is compared as a quoted literal.
            string sqlStr = string.Format("update {0} set GIS编号='{1}',GIS图层='{2}',坐标位置='{3}' where ID='{4}'", tableName, SqlSafe(equipCode), SqlSafe(layer), SqlSafe(geometry), SqlSafe(id));
            // The affected-row count is ignored, so an ID that matches no row still returns
            // "0000".
            DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg);
            if (errMsg != "")
            {
                results.statusCode = "1003";
                results.errMsg = errMsg;
                return results;
            }
            results.statusCode = "0000";
            return results;
        }
        #endregion

        //转义SQL字符串中的单引号
        private static string SqlSafe(object value)
        {
            // Null becomes "". Otherwise the value's ToString() is returned with each single quote
            // doubled, e.g. a'b becomes a''b, so the value stays inside the quoted SQL literal it
            // is placed in.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
