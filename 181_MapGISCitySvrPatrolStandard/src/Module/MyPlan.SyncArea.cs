/*
 * Keeps patrol areas (CIV_PATROL_AREA) and their copies in the maintenance area table (设备养护区域表)
 * aligned, and serves several patrol-plan lookups, all as static methods on MyPlan that run SQL
 * through DatabaseHelper.Instance. SyncArea creates or updates maintenance rows for an area: one
 * top-level row per business name, with station rows (区域类型 1) hanging under them through 上级区域ID.
 * DeleteOneArea soft-deletes a patrol area and its children by setting IsExist to 0, then cascades
 * by area name into the maintenance table when the data dictionary switch 区域同步 is "1". The
 * remaining methods build station-to-person lists, read key points from an uploaded Excel file,
 * compute polygon areas and load a plan's area, people and layer filters. Errors are reported
 * through results.say rather than thrown, except where noted.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Robot; // 数据库访问组件 1.0
using Plug.NewPatrol; //上一个工程中的geometry库
using TelnoDex;
using System.IO;
using System.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Point = SyraTix.Code.Entity.Point;
using DBTool = CityServer.Lawer.DBTool;
using CityServer.Lawer;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan
    {
        /// <summary>
        /// 同步区域信息
        /// </summary>
        /// <param name="areaInfo"></param>
        /// <returns></returns>
        public static ResultsEx<Entity.AreaInfo> SyncArea(Entity.AreaInfo areaInfo)
        {
            // Failures are reported only through results.say; some paths also set a status code
            // (1004, 1005) and others set just errMsg, so callers should check errMsg.
            ResultsEx<Entity.AreaInfo> results = new ResultsEx<Entity.AreaInfo>();
            string dbError = "";
            int iResult = 0;
            string businessName = "";//区域所属业务名称
            string stationName = "";//站点名称
            MaintainTaskMng taskMng = new MaintainTaskMng();
            // Each business name left in this list gets its own top-level maintenance row, so the
            // list length decides how many copies of an area are created.
            List<string> bizNameList = taskMng.GetBizNameList();
            // Walking backwards keeps RemoveAt from skipping entries: removing index i shifts only
            // the later items, which have already been checked.
            for (int i = bizNameList.Count - 1; i >= 0; i--)//去掉业务"工商户表具养护"和"工商户表具"和”工商户表具台账“
            {
                if (bizNameList[i] == "工商户表具养护" || bizNameList[i] == "工商户表具" ||bizNameList[i]=="工商户表具台账")
                {
                    bizNameList.RemoveAt(i);

                }
            }
            // Lists are stored wrapped in commas, e.g. "3,7" becomes ",3,7,"; GetPlanLoc strips
            // the first and last character to undo this. An empty list stays empty.
            string userIds = areaInfo.UserIDs == "" ? "" : ("," + areaInfo.UserIDs + ",");
            string userNames = areaInfo.UserNames == "" ? "" : ("," + areaInfo.UserNames + ",");
            // A station that already starts with a comma is taken as already wrapped and stored
            // unchanged; a blank or whitespace station leaves stationName empty.
            if (!string.IsNullOrWhiteSpace(areaInfo.Station))
            {
                if (areaInfo.Station.IndexOf(',') == 0)
                {
                    stationName = areaInfo.Station;
                }
                else
                {
                    stationName = areaInfo.Station == "" ? "" : ("," + areaInfo.Station + ",");
                }
            }
            // Only live rows (IsExist=1) with the same name count; whether any exist decides
            // between the insert and update paths below.
            string sqlText = @"select ID,区域名称,上级区域ID from 设备养护区域表 where IsExist=1 and 区域名称='" + EscapeSqlText(areaInfo.Name) + "'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlText, out dbError);
            if (dt == null || dbError != "")
            {
                results.say.statusCode = "1005";
                results.say.errMsg = "获取养护区域信息失败:" + dbError;
                return results;
            }
            //上级区域ID等于0时：区域类型是0时，上级区域ID是0，并且业务名称根据BizNameList有几个，就插入几个；
            //                  区域类型是1时是站点，上级区域ID是对应父区域的名称校对业务名称后生成的区域ID;
            if (areaInfo.ParentID == 0)
            {
                if (dt.Rows.Count == 0)
                {
                    // The stored type comes from the literal '0' in the insert below; setting it
                    // on areaInfo only keeps the input object consistent with what is written.
                    areaInfo.AreaType = "0";
                    // Example: with three business names this inserts three rows that share the
                    // name and geometry and differ only in 业务名称; areaInfo.ID ends up holding the
                    // third row's identity.
                    foreach (string p in bizNameList)
                    {
                        areaInfo.UpkeepType = p;
                        sqlText = string.Format(@"insert into 设备养护区域表(区域名称,路径坐标,区域坐标,区域类型,站点,用户ID,用户名称,上级区域ID,业务名称,IsExist) values('{0}','{1}','{2}',{3},'{4}','{5}','{6}',{7},'{8}',1);select @@IDENTITY",
                                                             EscapeSqlText(areaInfo.Name), EscapeSqlText(areaInfo.PathPolygon), EscapeSqlText(areaInfo.AreaPolygon), '0', EscapeSqlText(stationName), EscapeSqlText(userIds), EscapeSqlText(userNames), areaInfo.ParentID, EscapeSqlText(areaInfo.UpkeepType));
                        // The statement batch ends with select @@IDENTITY, so ExecuteScalar
                        // returns the new row's ID.
                        areaInfo.ID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlText, out dbError));//获得插入记录的ID,该ID作为修改和站点区域时ParentID的值
                        if (!string.IsNullOrEmpty(dbError))
                        {
                            results.say.errMsg = dbError;
                            return results;
                        }
                    }
                }
                else
                {
                    // Every live same-named row is rewritten with the new geometry and users;
                    // station, type and business name are left as they were.
                    foreach (DataRow dr in dt.Rows)
                    {
                        // 上级区域ID is written back from the row's own current value, so an update
                        // never moves a row to another parent.
                        sqlText = string.Format(@"update 设备养护区域表 set 区域名称='{1}',路径坐标='{2}',区域坐标='{3}',用户ID='{4}',用户名称='{5}',上级区域ID={6} where ID={0}", DBTool.ToInt(dr["ID"]),
                                                    EscapeSqlText(areaInfo.Name), EscapeSqlText(areaInfo.PathPolygon), EscapeSqlText(areaInfo.AreaPolygon), EscapeSqlText(userIds), EscapeSqlText(userNames), DBTool.ToInt(dr["上级区域ID"]));
                        iResult = DatabaseHelper.Instance.ExecuteNonQuery(sqlText, ref dbError);
                        if (dbError != "")
                        {
                            results.say.errMsg = dbError;
                            return results;
                        }

                        // Zero affected rows is treated as a failure even when the database
                        // reported no error.
                        if (iResult <= 0)
                        {
                            results.say.errMsg = "请检查区域ID是否正确";
                            return results;
                        }
                    }
                }
            }
            else
            {
                // Inserts only happen on the station path; the parent's maintenance copies are
                // found by matching the patrol parent's name.
                if (dt.Rows.Count == 0)//插入时只插入区域类型是站点的
                {
                    // The subquery turns areaInfo.ParentID into the patrol parent's Name, so the
                    // parent is found by name and not by ID.
                    sqlText = @"select ID,区域名称,上级区域ID,业务名称 from 设备养护区域表 where IsExist=1 " +
                        "and 区域名称=(select Name from CIV_PATROL_AREA where IsExist = 1 and ID =" + areaInfo.ParentID + ")";
                    DataTable dtYH = DatabaseHelper.Instance.ExecuteDataTable(sqlText, out dbError);
                    if (dtYH == null || dbError != "")
                    {
                        results.say.statusCode = "1004";
                        results.say.errMsg = "获取同名的养护一级区域信息失败:" + dbError;
                        return results;
                    }
                    // No maintenance copy of the parent exists yet, so the parent copies are built
                    // from the patrol record first and the station is attached to each of them.
                    if (dtYH.Rows.Count == 0)
                    {
                        sqlText = @"select * from CIV_PATROL_AREA where IsExist = 1 and ID = " + areaInfo.ParentID;
                        DataTable dtNewPatrol = DatabaseHelper.Instance.ExecuteDataTable(sqlText, out dbError);
                        if (dtNewPatrol == null || dbError != "")
                        {
                            results.say.statusCode = "1005";
                            results.say.errMsg = "获取巡检一级区域信息失败:" + dbError;
                            return results;
                        }
                        Entity.AreaInfo Patrol_Area_0 = new Entity.AreaInfo();//巡检非分区区域
                        // The parent patrol row must exist: an empty result makes Rows[0] throw,
                        // and this method has no catch, so the exception reaches the caller.
                        Patrol_Area_0.Name = dtNewPatrol.Rows[0]["Name"].ToString();
                        Patrol_Area_0.PathPolygon = dtNewPatrol.Rows[0]["PathPolygon"].ToString();
                        Patrol_Area_0.AreaPolygon = dtNewPatrol.Rows[0]["AreaPolygon"].ToString();
                        Patrol_Area_0.AreaType = dtNewPatrol.Rows[0]["AreaType"].ToString();
                        Patrol_Area_0.Station = dtNewPatrol.Rows[0]["Station"].ToString();
                        // The parent's station list gets the same comma wrapping as stationName
                        // above.
                        if (!string.IsNullOrWhiteSpace(Patrol_Area_0.Station))
                        {
                            if (Patrol_Area_0.Station.IndexOf(',') != 0)
                            {
                                Patrol_Area_0.Station = Patrol_Area_0.Station == "" ? "" : ("," + Patrol_Area_0.Station + ",");
                            }
                        }
                        Patrol_Area_0.UserIDs = dtNewPatrol.Rows[0]["UserIDs"].ToString();
                        Patrol_Area_0.UserNames = dtNewPatrol.Rows[0]["UserNames"].ToString();
                        // The parent copies are top-level rows, so their 上级区域ID is 0.
                        Patrol_Area_0.ParentID = 0;
                        // Example: with business names A and B this writes four rows in order:
                        // parent(A), station under parent(A), parent(B), station under parent(B).
                        foreach (string p in bizNameList)
                        {
                            Patrol_Area_0.UpkeepType = p;
                            sqlText = string.Format(@"insert into 设备养护区域表(区域名称,路径坐标,区域坐标,区域类型,站点,用户ID,用户名称,上级区域ID,业务名称,IsExist) values('{0}','{1}','{2}',{3},'{4}','{5}','{6}',{7},'{8}',1);select @@IDENTITY",
                                                             EscapeSqlText(Patrol_Area_0.Name), EscapeSqlText(Patrol_Area_0.PathPolygon), EscapeSqlText(Patrol_Area_0.AreaPolygon), Patrol_Area_0.AreaType, EscapeSqlText(Patrol_Area_0.Station), EscapeSqlText(Patrol_Area_0.UserIDs), EscapeSqlText(Patrol_Area_0.UserNames),
                                                             Patrol_Area_0.ParentID, EscapeSqlText(Patrol_Area_0.UpkeepType));
                            // The parent copy's identity is captured here, before the station
                            // insert, because the station row needs it as its 上级区域ID.
                            Patrol_Area_0.ID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlText, out dbError));//获得插入记录的ID,该ID作为修改和站点区域时ParentID的值
                            if (!string.IsNullOrEmpty(dbError))
                            {
                                results.say.errMsg = dbError;
                                return results;
                            }
                            // The station row takes the same business name as the parent copy it
                            // belongs to.
                            businessName = p;
                            sqlText = string.Format(@"insert into 设备养护区域表(区域名称,路径坐标,区域坐标,区域类型,站点,用户ID,用户名称,上级区域ID,业务名称,IsExist) values('{0}','{1}','{2}',{3},'{4}','{5}','{6}',{7},'{8}',1);select @@IDENTITY",
                                                             EscapeSqlText(areaInfo.Name), EscapeSqlText(areaInfo.PathPolygon), EscapeSqlText(areaInfo.AreaPolygon), "1", EscapeSqlText(stationName), EscapeSqlText(userIds), EscapeSqlText(userNames), Patrol_Area_0.ID, EscapeSqlText(businessName));
                            // This overwrites Patrol_Area_0.ID with the station's ID; the next
                            // loop pass assigns a fresh parent ID before it is read again.
                            Patrol_Area_0.ID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlText, out dbError));
                            if (!string.IsNullOrEmpty(dbError))
                            {
                                results.say.errMsg = dbError;
                                return results;
                            }
                        }
                    }
                    else
                    {
                        // Parent copies already exist, one per business name, so one station row
                        // is inserted under each and inherits that row's 业务名称.
                        foreach (DataRow dr in dtYH.Rows)
                        {
                            businessName = dr["业务名称"].ToString();
                            sqlText = string.Format(@"insert into 设备养护区域表(区域名称,路径坐标,区域坐标,区域类型,站点,用户ID,用户名称,上级区域ID,业务名称,IsExist) values('{0}','{1}','{2}',{3},'{4}','{5}','{6}',{7},'{8}',1);select @@IDENTITY",
                                                             EscapeSqlText(areaInfo.Name), EscapeSqlText(areaInfo.PathPolygon), EscapeSqlText(areaInfo.AreaPolygon), "1", EscapeSqlText(stationName), EscapeSqlText(userIds), EscapeSqlText(userNames), DBTool.ToInt(dr["ID"]), EscapeSqlText(businessName));
                            int ParentID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlText, out dbError));//获得插入记录的ID,该ID作为修改和站点区域时ParentID的值
                            if (!string.IsNullOrEmpty(dbError))
                            {
                                results.say.errMsg = dbError;
                                return results;
                            }
                        }
                    }
                }
                else if (DBTool.ToString(dt.Rows[0]["区域名称"]) == areaInfo.Name)//修改时只修改区域类型是站点的，并且要保证区域的上级的上级的区域名称不变
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Each matched row keeps its own ID and parent; the parent row is checked
                        // before the row itself is touched.
                        int ID = DBTool.ToInt(dr["ID"]);
                        int ParentID = DBTool.ToInt(dr["上级区域ID"]);
                        sqlText = @"select * from 设备养护区域表 where ID =" + ParentID;
                        DataTable dt_isExist = DatabaseHelper.Instance.ExecuteDataTable(sqlText, out dbError);
                        // A missing parent maintenance row stops the whole sync with code 1005,
                        // even if earlier rows were already updated.
                        if (dt_isExist == null || dt_isExist.Rows.Count <= 0 || dbError != "")
                        {
                            results.say.statusCode = "1005";
                            results.say.errMsg = "获取巡检和养护区域的父区域信息失败:" + dbError;
                            return results;
                        }
                        // A soft-deleted parent is revived so that the updated station does not
                        // sit under a deleted area.
                        if (dt_isExist.Rows[0]["IsExist"].ToString() == "0")
                        {
                            sqlText = @"update 设备养护区域表 set IsExist=1 where ID=" + ParentID;
                            int result = DatabaseHelper.Instance.ExecuteNonQuery(sqlText, ref dbError);
                            if (result <= 0 || dbError != "")
                            {
                                results.say.statusCode = "1005";
                                results.say.errMsg = "更新养护区域的父区域信息失败:" + dbError;
                                return results;
                            }
                        }
                        // Pairs the patrol parent's name (by areaInfo.ParentID) with the names of
                        // the maintenance parents of every live row named areaInfo.Name; only the
                        // first pair is compared below.
                        sqlText = string.Format(@"select distinct Name as 巡检父区域,区域名称 as 养护父区域 from CIV_PATROL_AREA,设备养护区域表
                                              where CIV_PATROL_AREA.ID = {0} and CIV_PATROL_AREA.IsExist=1
                                              and 设备养护区域表.ID in (select 上级区域ID from 设备养护区域表 where 区域名称='{1}' and IsExist=1) 
                                              and 设备养护区域表.IsExist=1", areaInfo.ParentID, EscapeSqlText(areaInfo.Name));
                        dt_isExist = DatabaseHelper.Instance.ExecuteDataTable(sqlText, out dbError);
                        if (dt_isExist == null || dt_isExist.Rows.Count <= 0 || dbError != "")
                        {
                            results.say.statusCode = "1005";
                            results.say.errMsg = "获取巡检和养护区域的父区域信息失败:" + dbError;
                            return results;
                        }
                        string Patrol_Area_0 = DBTool.ToString(dt_isExist.Rows[0]["巡检父区域"]);
                        string YH_Patrol_Area = DBTool.ToString(dt_isExist.Rows[0]["养护父区域"]);
                        // When the names differ, the row is skipped without an error message, so a
                        // station moved under a differently named parent is not updated here.
                        if (Patrol_Area_0 == YH_Patrol_Area)//保证更新站点时，区域的上级的上级的区域名称不变
                        {
                            sqlText = string.Format(@"update 设备养护区域表 set 区域名称='{1}',路径坐标='{2}',区域坐标='{3}',用户ID='{4}',用户名称='{5}',上级区域ID={6} where ID={0}", ID,
                                                        EscapeSqlText(areaInfo.Name), EscapeSqlText(areaInfo.PathPolygon), EscapeSqlText(areaInfo.AreaPolygon), EscapeSqlText(userIds), EscapeSqlText(userNames), ParentID);
                            iResult = DatabaseHelper.Instance.ExecuteNonQuery(sqlText, ref dbError);
                            if (dbError != "")
                            {
                                results.say.errMsg = dbError;
                                return results;
                            }

                            if (iResult <= 0)
                            {
                                results.say.errMsg = "请检查区域ID是否正确";
                                return results;
                            }
                        }
                    }
                }
            }
            // On success nothing in this method sets a status code or adds items, so results keeps
            // whatever ResultsEx sets by default.
            return results;
        }

        /// <summary>
        /// 连带站点一起删除一个区域
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static ResultsEx<Entity.AreaInfo> DeleteOneArea(Stream stream)
        {
            // The request body is read as URL-encoded form text, e.g. "ID=12"; a missing or
            // non-numeric ID makes Int32.Parse throw before the try block in the overload below.
            StreamReader sr = new StreamReader(stream, Encoding.Default);
            System.Collections.Specialized.NameValueCollection param = HttpUtility.ParseQueryString(sr.ReadToEnd());
            return DeleteOneArea(Int32.Parse(param["ID"]));
        }
        /// <summary>
        /// 连带站点一起删除一个区域
        /// </summary>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public static ResultsEx<Entity.AreaInfo> DeleteOneArea(int areaId)
        {
            ResultsEx<Entity.AreaInfo> results = new ResultsEx<Entity.AreaInfo>();
            // "0000" stays the status on every path except a failed first update or an exception,
            // so some failures further down report only an errMsg.
            results.say.statusCode = "0000";
            results.say.errMsg = "";
            try
            {
                Entity.AreaInfo areaInfo = new Entity.AreaInfo();
                areaInfo.ID = areaId;
                string dbError = "";
                // Deletion is soft: IsExist is set to 0 and the row itself stays.
                string sqlText = "update CIV_PATROL_AREA set IsExist = 0 where ID = '" + areaInfo.ID + "'";
                int iResult = DatabaseHelper.Instance.ExecuteNonQuery(sqlText);
                // A positive count means the area row existed; only then do the children and the
                // maintenance copies get deleted.
                if (iResult > 0)//同时删除为养护创建的区域和站点信息
                {
                    // The object is added before Name and AreaType are filled in, and it is filled
                    // in afterwards through the same reference.
                    results.getMe.Add(areaInfo);
                    // This select has no IsExist filter, so it still finds the row that was
                    // soft-deleted just above.
                    sqlText = "select Name,AreaType from CIV_PATROL_AREA where ID =  '" + areaInfo.ID + "'";
                    DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlText, out dbError);
                    if (dt == null || dbError != "")
                    {
                        results.say.errMsg = "获取巡检区域名称失败";
                        return results;
                    }
                    areaInfo.Name = dt.Rows[0]["Name"].ToString();
                    areaInfo.AreaType = dt.Rows[0]["AreaType"].ToString();
                    // Areas of type 0 and 1 both have their direct children (ParentID = this ID)
                    // soft-deleted; any other type skips this step.
                    if (areaInfo.AreaType.Equals("0") || areaInfo.AreaType.Equals("1"))//区域类型：0--区域；1--站点
                    {
                        sqlText = "update CIV_PATROL_AREA set IsExist = 0 where ParentID =" + areaInfo.ID;
                        iResult = DatabaseHelper.Instance.ExecuteNonQuery(sqlText);
                    }
                    // The maintenance cascade runs only when the 区域同步 dictionary value is "1" and
                    // the area is not the one named 未分区.
                    String areaSync = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("区域同步");
                    if (areaSync == "1" && areaInfo.Name != "未分区")//删除掉的区域的名称不是未分区时，删除掉区域同步的所有相关
                    {
                        sqlText = "select ID,区域类型 from 设备养护区域表 where IsExist = 1 and 区域名称 = '" + EscapeSqlText(areaInfo.Name) + "'";
                        DataTable dtQuery = DatabaseHelper.Instance.ExecuteDataTable(sqlText, out dbError);
                        // With no live maintenance rows of this name, the method returns with an
                        // errMsg while statusCode stays "0000" and the patrol deletion remains
                        // applied.
                        if (dtQuery == null || dtQuery.Rows.Count < 1 || dbError != "")
                        {
                            results.say.errMsg = "获取养护区域失败";
                            return results;
                        }
                        foreach (DataRow dr in dtQuery.Rows)
                        {
                            // Only top-level copies (type 0) have station children; these are
                            // soft-deleted through 上级区域ID before the named rows themselves.
                            if (dr["区域类型"].ToString().Equals("0"))
                            {
                                sqlText = "update 设备养护区域表 set IsExist = 0 where 上级区域ID = " + Convert.ToInt32(dr["ID"]);//将该区域的所有站点区域删除
                                iResult = DatabaseHelper.Instance.ExecuteNonQuery(sqlText, ref dbError);
                            }
                        }
                        // This has no IsExist filter, so every row with the name is matched,
                        // including ones already deleted.
                        sqlText = "update 设备养护区域表 set IsExist = 0 where 区域名称 = '" + EscapeSqlText(areaInfo.Name) + "'";//将该区域的所有区域删除
                        iResult = DatabaseHelper.Instance.ExecuteNonQuery(sqlText, ref dbError);
                        // Failure here sets only errMsg; statusCode stays "0000".
                        if (iResult <= 0 || dbError != "")
                        {
                            results.say.errMsg = "删除养护同名区域失败";
                        }
                    }
                }
                else
                {
                    results.say.statusCode = "0001";
                    results.say.errMsg = "删除区域失败";
                }
            }
            catch (Exception mEx)
            {
                results.say.statusCode = "0001";
                results.say.errMsg = mEx.Message;
            }
            return results;
        }

        /// <summary>
        /// 获取站点人员级联查询
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <param name="sysType">子系统</param>
        /// <param name="isAll">是否同级别机构</param>
        /// <returns></returns>
        public static ResultsEx<Entity.StationPersonTree> GetStationPersonTree(string userID, string sysType, string isAll)
        {
            string dbError = "";
            ResultsEx<Entity.StationPersonTree> results = new ResultsEx<Entity.StationPersonTree>();
            // An empty or whitespace isAll defaults to "1" before the station list is requested.
            isAll = string.IsNullOrWhiteSpace(isAll) ? "1" : isAll;
            Results<string> stationList = WorkFlowManageOper.GetStation(userID, isAll, sysType);
            var dataList = stationList.getMe;
            // Each station name returned by GetStation becomes one tree node with the users of the
            // group of that exact name.
            foreach (var d in dataList)
            {
                Entity.StationPersonTree stationPersonTree = new Entity.StationPersonTree();
                // The LIKE '站点_%' test also requires the group name to start with 站点 followed by
                // at least one character, so stations named otherwise get an empty person list.
                string query = string.Format(@"select distinct t1.用户ID,t1.名称 as 用户名称 from FLOW_USERS t1 join FLOW_USER_ROLE t2 on t1.用户ID = t2.用户ID
                           join FLOW_GROUPS t3 on t2.机构ID = t3.机构ID
                           where t3.名称 like '站点_%' and t3.名称 = '{0}'
                           order by t1.名称", EscapeSqlText(d));
                stationPersonTree.Station = d;
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(query, out dbError);
                // On a query failure the current station is added with an empty list and the
                // method returns at once, dropping the remaining stations and leaving errMsg
                // unset.
                if (dt == null || dbError != "")
                {
                    results.getMe.Add(stationPersonTree);
                    return results;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    Entity.PersonInfo personInfo = new Entity.PersonInfo();
                    // Convert.ToInt32 throws if a user ID is not numeric; nothing in this method
                    // catches it.
                    personInfo.UserID = Convert.ToInt32(dr["用户ID"]);
                    personInfo.UserName = Convert.ToString(dr["用户名称"]);
                    stationPersonTree.personList.Add(personInfo);
                }
                results.getMe.Add(stationPersonTree);
            }
            return results;
        }

        /// <summary>
        /// 导入关键点Excel文件
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static ResultsEx<Entity.PatrolKeyPointInfo> ExportKeyPointList(Stream stream)
        {
            ResultsEx<Entity.PatrolKeyPointInfo> results = new ResultsEx<Entity.PatrolKeyPointInfo>();
            try
            {
                // The uploaded file is read from the multipart field named "filedata".
                HttpMultipartParser parser = new HttpMultipartParser(stream, "filedata");
                string uploadName = Path.GetFileName(parser.Filename);
                // The folder name is the upload's name up to its first dot plus a new GUID, e.g.
                // "points.v2.xlsx" gives "points" followed by the GUID, so each upload gets its
                // own folder.
                string fileName = uploadName.Split('.')[0] + System.Guid.NewGuid().ToString();
                string fileUrl = EnvironmentTool.OutFilesUploadPath + "KeyPointData\\" + fileName;
                //确定存储附件的站点绝对路径
                if (!System.IO.Directory.Exists(fileUrl))
                {
                    System.IO.Directory.CreateDirectory(fileUrl);
                }
                // The file is saved under its original name inside that folder so ImportExcelFile
                // can read it from disk.
                fileUrl = fileUrl + "\\" + uploadName;
                using (FileStream fs = new FileStream(fileUrl, FileMode.Create, FileAccess.Write))
                {

                    fs.Write(parser.FileContents, 0, parser.FileContents.Length);
                    fs.Flush();
                }
                DataTable dt = new DataTable();
                ResultsEx<DataTable> exResult = new ResultsEx<DataTable>();
                if (fileUrl != null)
                {
                    exResult = ImportExcelFile(fileUrl);
                }
                // Cutting at the last backslash gives the per-upload folder, which is deleted
                // recursively once the sheet has been read.
                fileUrl = fileUrl.Substring(0, fileUrl.LastIndexOf("\\"));
                if (System.IO.Directory.Exists(fileUrl))
                {
                    try
                    {
                        // Errors while deleting are swallowed so that cleanup cannot fail an
                        // import that has already been parsed.
                        System.IO.Directory.Delete(fileUrl, true);
                    }
                    catch (Exception)
                    { }
                }
                // An error from the Excel reader is passed on with its own status code, and getMe
                // is set to null.
                if (exResult.say.errMsg != "")
                {
                    results.say.errMsg = exResult.say.errMsg;
                    results.say.statusCode = exResult.say.statusCode;
                    results.getMe = null;
                    return results;
                }
                // Only the first table returned by the reader is used.
                dt = exResult.getMe.Count > 0 ? exResult.getMe[0] : null;
                if (dt == null)
                {
                    results.say.errMsg = "导入数据没有记录";
                    results.say.statusCode = "1003";
                    results.getMe = null;
                    return results;
                }

                //基础字段
                string Column_X = "横座标";
                string Column_Y = "纵座标";
                // The coordinate columns are not in this check. A sheet without them throws on
                // first access, and the whole import then fails with that error.
                if (!dt.Columns.Contains("关键点序号") || !dt.Columns.Contains("设备") || !dt.Columns.Contains("级别") || !dt.Columns.Contains("备注"))
                {
                    results.say.errMsg = "Excel表中缺乏必要字段";
                    results.say.statusCode = "1002";
                    return results;
                }
                // Each row becomes one key point; rows with a blank 设备 value are skipped without
                // error.
                foreach (DataRow dr in dt.Rows)
                {
                    try
                    {
                        Entity.PatrolKeyPointInfo keyPoint = new Entity.PatrolKeyPointInfo();
                        keyPoint.ID = DBTool.ToString(dr["关键点序号"]);
                        keyPoint.LayerName = DBTool.ToString(dr["设备"]);
                        if (string.IsNullOrEmpty(keyPoint.LayerName))
                        {
                            continue;
                        }
                        // One row with a blank coordinate aborts the whole import: getMe is
                        // nulled, so points gathered from earlier rows are discarded.
                        if (string.IsNullOrWhiteSpace(DBTool.ToString(dr[Column_X])) || string.IsNullOrWhiteSpace(DBTool.ToString(dr[Column_Y])))
                        {
                            results.say.errMsg = "有记录坐标值为空，未导入，请检查";
                            results.say.statusCode = "1002";
                            results.getMe = null;
                            return results;
                        }
                        // Geometry is stored as "x,y", e.g. 横座标 512.3 and 纵座标 301.7 give
                        // "512.3,301.7".
                        keyPoint.Geometry = DBTool.ToString(dr[Column_X]) + "," + DBTool.ToString(dr[Column_Y]);
                        keyPoint.Class = DBTool.ToString(dr["级别"]);
                        keyPoint.Remark = DBTool.ToString(dr["备注"]);
                        results.getMe.Add(keyPoint);
                    }
                    catch (Exception)
                    {
                        // The rethrow hands the error to the outer catch, which reports its
                        // message with status 1002 and getMe set to null.
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                results.say.errMsg = ex.Message;
                results.say.statusCode = "1002";
                results.getMe = null;
                return results;
            }
            return results;

        }

        /// <summary>
        /// 计算多边形面积
        /// </summary>
        /// <param name="vectorPoints"></param>
        /// <returns></returns>
        public static float CalculateArea(List<Point> vectorPoints)
        {
            // Shoelace formula: sums cross products of consecutive vertices and halves the
            // absolute total.
            int j = 0;
            int vectorCount;//多边形顶点个数
            double dS = 0;
            vectorCount = vectorPoints.Count;
            // The modulo joins the last vertex back to the first, so the polygon need not repeat
            // its first point. Example: (0,0),(2,0),(2,2),(0,2) gives terms 0, 4, 4, 0; sum 8;
            // area 4.
            for (j = 0; j < vectorCount; j++)
            {
                dS += (vectorPoints[j].X * vectorPoints[(j + 1) % vectorCount].Y - vectorPoints[(j + 1) % vectorCount].X * vectorPoints[j].Y);//鞋带公式
            }
            // The absolute value makes the result independent of vertex order (clockwise or
            // counter-clockwise); an empty or one-point list gives 0.
            return (float)Math.Abs(dS * 0.5f);
        }

        /// <summary>
        /// 根据计划ID获取计划位置，设备图层过滤条件
        /// </summary>
        /// <param name="ID">计划ID</param>
        /// <returns></returns>
        public static ResultsEx<Entity.PlanInfo> GetPlanLoc(string ID)
        {
            ResultsEx<Entity.PlanInfo> results = new ResultsEx<Entity.PlanInfo>();
            int planId;
            // Parsing first means only a number is formatted into the query below.
            if (!int.TryParse(ID, out planId))
            {
                results.say.errMsg = "计划ID无效";
                return results;
            }
            // The CTE joins all key point geometries of an area with '|' through FOR XML PATH, and
            // STUFF removes the leading '|', e.g. "1,2" and "3,4" become "1,2|3,4"; it is joined
            // only onto the 关键点 layer row.
            string sqlText = string.Format(@"with t as (select distinct AreaID,stuff((select '|'+Geometry from CIV_PATROL_KEYPOINT a where a.AreaID=b.AreaID for xml path('')),1,1,'') as Geometry from CIV_PATROL_KEYPOINT b)
                                                            select a.ID as PlanID,a.Name as PlanName,d.ID as AreaID,d.Name as AreaName,a.UserIDs,a.UserNames,AreaPolygon,PathPolygon,Area,c.GIS图层,c.GIS过滤条件,Geometry
                                                            from CIV_PATROL_PLAN a 
                                                            left join CIV_PATROL_PLAN_LAYERS b on a.ID=b.PlanID
                                                            left join 工单设备反馈配置表 c on c.ID=b.LayerID
                                                            join CIV_PATROL_AREA d on d.ID=a.AreaID
                                                            left join t on t.AreaID=d.ID and c.GIS图层='关键点'
                                                            where a.ID={0} and a.IsExist = 1", planId);
            string strSql = "";
            // The second argument receives the database error text, not SQL.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlText, out strSql);
            if (strSql != "")
            {
                results.say.errMsg = strSql;
                return results;
            }
            // No row means the plan does not exist or is deleted; the message is returned with no
            // item.
            if (dt.Rows.Count == 0)
            {
                results.say.errMsg = ("没有查询到数据");
                return results;

            }
            try
            {
                // Plan and area columns repeat on every joined row, so they are read from the
                // first row only.
                DataRow dr = dt.Rows[0];
                Entity.PlanInfo plan = new Entity.PlanInfo();
                plan.ID = int.Parse(dr["PlanID"].ToString());
                plan.Name = dr["PlanName"].ToString();
                plan.UserIDs = dr["UserIDs"].ToString();//去掉最前的，和最后的，
                if (plan.UserIDs.Length > 0)
                {
                    // Removes the wrapping commas written by SyncArea, e.g. ",3,7," becomes "3,7".
                    plan.UserIDs = plan.UserIDs.Substring(1, plan.UserIDs.Length - 2);
                }

                plan.UserNames = dr["UserNames"].ToString();

                if (plan.UserNames.Length > 0)
                {
                    plan.UserNames = plan.UserNames.Substring(1, plan.UserNames.Length - 2);
                }
                Entity.AreaInfo area = new Entity.AreaInfo();
                area.ID = int.Parse(dr["AreaID"].ToString());
                area.Name = dr["AreaName"].ToString();
                area.AreaPolygon = dr["AreaPolygon"].ToString();
                area.PathPolygon = dr["PathPolygon"].ToString();
                // DBTool.ToFloat converts the stored Area column to the entity's float field.
                area.Area = DBTool.ToFloat(dr["Area"]);
                List<Entity.FilterInfo> filterList = new List<Entity.FilterInfo>();
                string pointGeometry = "";
                // Each joined row stands for one plan layer; the 关键点 row supplies the point string
                // and is not turned into a filter.
                foreach (DataRow r in dt.Rows)
                {
                    if (r["GIS图层"].ToString() == "关键点")
                    {
                        pointGeometry = r["Geometry"].ToString();
                        continue;
                    }
                    // A plan with no layers still yields one row whose null layer reads as "", so
                    // it produces one FilterInfo with an empty LayerName.
                    Entity.FilterInfo filer = new Entity.FilterInfo();
                    filer.LayerName = r["GIS图层"].ToString();
                    filer.LayerFilter = r["GIS过滤条件"] == null ? "" : r["GIS过滤条件"].ToString();
                    filterList.Add(filer);
                }
                area.Points = pointGeometry;
                plan.Area = area;
                plan.Filter = filterList;
                results.getMe.Add(plan);
            }
            catch (Exception ex)
            {
                results.say.errMsg = ex.Message;
                return results;
            }
            return results;
        }
    }
}
