/*
 * Creates and edits patrol areas in CIV_PATROL_AREA and keeps their key points in
 * CIV_PATROL_KEYPOINT in step, with every read and write going through DatabaseHelper.Instance as
 * literal SQL. AddNewArea checks the name is unique, drops "站点_" entries from the user names,
 * closes the polygon and computes its area, inserts the row, then inserts key points from either a
 * '|'-separated Points string or a KeyPoints JSON list. EditAreaInfo follows the same validation
 * and polygon steps, rebuilds user names and IDs from FLOW_USERS through
 * ReSetPatrolUserNameAndUid, and updates the row. It then reconciles key points in one of two
 * modes and reloads them into the returned object. The Stream overload parses a form-encoded body
 * into an AreaInfo and delegates to it. Both writers push the area to the maintenance business
 * area through SyncArea when the data dictionary entry "区域同步" is "1".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Linq;
using TelnoDex;
using PatrolWithFlow.Module;
using TimerClass;
using Newtonsoft.Json;
using Robot;
using ReportGenerate;
using CityMode.Models;
using CityWorkFlow.Module;
using Peldavia_MapGISCitySvr_Edit;
using CityServer.DataTypes.Map;
using CityWorkFlow;
using MapGISCitySvr_Patrol_Standard.Entity;
using System.Web;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// 巡检-头属区域方案--实现方法
    /// </summary>
    public partial class MyPlan
    {
        /// <summary>
        /// 新增巡检区域
        /// </summary>
        public static ResultsEx<AreaInfo> AddNewArea(AreaInfo areaInfo, string KeyPoints, string isDutyStation, string userNames, string patrolType = "")
        {
            //判断该区域的值班单位是否也在人员中
            string resStation = GetIsDutyStation(isDutyStation, userNames);
            // A non-empty result from GetIsDutyStation replaces the caller's Station; an empty
            // result keeps whatever Station the AreaInfo already carried.
            if (!string.IsNullOrEmpty(resStation)) {
                areaInfo.Station = resStation;
            }
            //判断数据库字段是否存在
            string errNO = "";
            // The PatrolType column is created as VarChar(50) when absent, so the filter below and
            // the insert that names the column can run against a table without it; errNO is not
            // inspected afterwards.
            if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_AREA", "PatrolType", out errNO)) {
                DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_AREA" }, new string[] { "PatrolType" }, new string[] { "VarChar(50)" }, ref errNO);
            }

            //数据处理
            ResultsEx<AreaInfo> info = new ResultsEx<AreaInfo>();
            string err = "";

            //插入区域信息
            string sql = "select count(*) from CIV_PATROL_AREA where IsExist=1 and Name = '" + EscapeSqlText(areaInfo.Name) + "'";
            // Name uniqueness is scoped by patrol type: with a type only rows of that type count,
            // without one only rows whose PatrolType is empty or NULL, so one name can exist once
            // per type. Rows whose IsExist is not 1 are ignored.
            if (!string.IsNullOrWhiteSpace(patrolType))
            {
                sql += " and PatrolType = '" + EscapeSqlText(patrolType) + "'";
            }
            else
            {
                sql += " and (PatrolType = '' or PatrolType is NULL)";
            }

            // The count is converted before err is examined; the error branch below is tested
            // first, so a failed query returns the database message rather than a duplicate-name
            // message.
            int flag = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql, out err));
            // 判断区域名称是否重复
            if (!string.IsNullOrEmpty(err))
            {
                // Status "0001" covers both database errors and a duplicate name; on these early
                // returns getMe stays empty and nothing has been written.
                info.say.statusCode = "0001";
                info.say.errMsg = err;
                return info;
            }
            else if (flag > 0)
            {
                info.say.statusCode = "0001";
                info.say.errMsg = "已存在同名区域,请更换名称再进行保存";
                return info;
            }
            //保存uids，userIDs
            string userIDs = areaInfo.UserIDs == "" ? "" : ("," + areaInfo.UserIDs + ",");
            string[] userNameList = areaInfo.UserNames.Split(',');
            areaInfo.UserNames = "";
            // Entries containing "站点_" are removed from the names, e.g. "Zhang,站点_A,Li" becomes
            // "Zhang,Li" after the trailing comma is trimmed; UserIDs is not filtered the same
            // way.
            foreach (string s in userNameList)
            {
                if (s.Contains("站点_")) continue;
                areaInfo.UserNames += s + ",";
            }
            areaInfo.UserNames = areaInfo.UserNames.Trim(',');
            string areaUserNames = areaInfo.UserNames == "" ? "" : ("," + areaInfo.UserNames + ",");
            // Station receives the same comma wrapping, so "S1" is stored as ",S1,".
            string station = areaInfo.Station == "" ? "" : ("," + areaInfo.Station + ",");

            // 如果图形数据是多边形，则自动计算面积，自动闭合
            if (!string.IsNullOrWhiteSpace(areaInfo.AreaPolygon))
            {
                List<SyraTix.Code.Entity.Point> pointList = new List<SyraTix.Code.Entity.Point>();
                // AreaPolygon is read as JSON with a rings array; only the first ring is used, and
                // each coordinate list supplies X at index 0 and Y at index 1.
                Rings ring = JsonConvert.DeserializeObject<Rings>(areaInfo.AreaPolygon);
                if (ring != null)
                {
                    foreach (List<double> item in ring.rings[0])
                    {
                        pointList.Add(new SyraTix.Code.Entity.Point(item[0], item[1]));
                    }
                }
                
                if (pointList.Count > 0)
                {
                    // When the first and last vertices differ, the first one is appended to both
                    // the point list and the ring, and AreaPolygon is reserialized so the stored
                    // JSON is closed too; e.g. (0,0),(1,0),(1,1),(0,1) gains (0,0) as a fifth
                    // vertex.
                    if (!pointList[0].Equals(pointList[pointList.Count - 1])) //如果未闭合，则自动闭合
                    {
                        pointList.Add(new SyraTix.Code.Entity.Point(pointList[0].X, pointList[0].Y));
                        ring.rings[0].Add(new List<double>() { pointList[0].X, pointList[0].Y });
                        areaInfo.AreaPolygon = JsonConvert.SerializeObject(ring);
                    }
                    // CalculateArea receives the closed list and its result is written to the Area
                    // column; when there is no polygon, Area keeps the caller's value.
                    areaInfo.Area = CalculateArea(pointList); //计算面积
                }
            }

            // Two insert variants exist because PatrolType is written only when a type is given;
            // the trailing select @@IDENTITY makes ExecuteScalar return the new row's ID.
            sql = string.Format("insert into CIV_PATROL_AREA(Name,PathPolygon,AreaPolygon,AreaType,station,UserIDs,UserNames,Area,ParentID, IsExist) values('{0}','{1}','{2}',{3},'{4}','{5}','{6}','{7}',{8},1);select @@IDENTITY",
                EscapeSqlText(areaInfo.Name), EscapeSqlText(areaInfo.PathPolygon), EscapeSqlText(areaInfo.AreaPolygon), areaInfo.AreaType, EscapeSqlText(station), EscapeSqlText(userIDs), EscapeSqlText(areaUserNames), areaInfo.Area, areaInfo.ParentID);
            if (!string.IsNullOrWhiteSpace(patrolType))
                sql = string.Format("insert into CIV_PATROL_AREA(Name,PathPolygon,AreaPolygon,AreaType,station,UserIDs,UserNames,Area,ParentID, IsExist,PatrolType) values('{0}','{1}','{2}',{3},'{4}','{5}','{6}','{7}',{8},1,'{9}');select @@IDENTITY",
                EscapeSqlText(areaInfo.Name), EscapeSqlText(areaInfo.PathPolygon), EscapeSqlText(areaInfo.AreaPolygon), areaInfo.AreaType, EscapeSqlText(station), EscapeSqlText(userIDs), EscapeSqlText(areaUserNames), areaInfo.Area, areaInfo.ParentID, EscapeSqlText(patrolType));

            // The ID is assigned before err is examined; the check comes only after the optional
            // 巡检 update below.
            int areaInfoID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql, out err));
            areaInfo.ID = areaInfoID;

            // When the table has a column named 巡检, the new row's value is set to '1'; this runs
            // before the insert error is checked.
            if (DatabaseHelper.Instance.ExistColumn("CIV_PATROL_AREA", "巡检", out errNO))
            {
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("update CIV_PATROL_AREA set 巡检 = '1' where ID = '{0}'", areaInfoID));
            }

            if (!string.IsNullOrEmpty(err))
            {
                info.say.statusCode = "0001";
                info.say.errMsg = err;
                return info;
            }

            //数据同步--说明：前提是没有自己点击区域同步，否则会报已经存在相同区域名称
            string valueFir = WorkFlowSupport.getDataDictValue("区域同步");
            // Sync is skipped for the area named "未分区". A sync failure does not undo the insert:
            // it sets status "1002" with the reason, while success leaves the status code alone
            // and only fills errMsg with a success note.
            if (valueFir == "1" && areaInfo.Name != "未分区")
            {
                ResultsEx<AreaInfo> res = SyncArea(areaInfo);
                if (!string.IsNullOrWhiteSpace(res.say.errMsg))
                {
                    info.say.statusCode = "1002";
                    info.say.errMsg = "巡检区域往养护业务区域同步不成功：" + res.say.errMsg;
                }
                else
                {
                    info.say.errMsg = "巡检区域往养护业务区域同步成功";
                }
            }

            //保存重点部位
            //保存巡检点
            if (!string.IsNullOrWhiteSpace(areaInfo.Points))
            {
                // Points holds '|'-separated geometry strings, each inserted as its own key point
                // row; inserts that report an error are skipped, so PointIDs lists only the IDs
                // actually created, comma-joined.
                string[] pointsArr = areaInfo.Points.Split('|');
                List<int> pointIDs = new List<int>();

                for (int i = 0; i < pointsArr.Length; i++)
                {
                    sql = string.Format("insert into CIV_PATROL_KEYPOINT(Geometry,AreaID,AreaName) values('{0}','{1}','{2}')select @@IDENTITY",
                        EscapeSqlText(pointsArr[i]), areaInfo.ID, EscapeSqlText(areaInfo.Name));
                    int keyPointID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql, out err));
                    if (err == "")
                    {
                        pointIDs.Add(keyPointID);
                    }
                }

                areaInfo.PointIDs = string.Join(",", pointIDs.ToArray());
            }

            //或者保存任务重点关注点(20190918新增需求，关键点配置与任务关联)
            if (!string.IsNullOrWhiteSpace(KeyPoints))
            {
                // KeyPoints is a JSON array of PatrolKeyPointInfo; when Points was also supplied,
                // the PointIDs built here overwrite those from the Points block.
                List<PatrolKeyPointInfo> points = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PatrolKeyPointInfo>>(KeyPoints);
                List<int> pointIDs2 = new List<int>();
                // PointName is an optional column, so its existence is checked once and the insert
                // names it only when it is present.
                bool pointNameExist = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_KEYPOINT", "PointName", out err);
                foreach (var point in points)
                {
                    try
                    {
                        sql = "insert into CIV_PATROL_KEYPOINT(Geometry,AreaID,AreaName,Class,LayerName,Remark";
                        if (pointNameExist)
                            sql += string.Format(",PointName) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}')",
                                EscapeSqlText(point.Geometry), areaInfo.ID, EscapeSqlText(areaInfo.Name), EscapeSqlText(point.Class), EscapeSqlText(point.LayerName), EscapeSqlText(point.Remark), EscapeSqlText(point.PointName));
                        else
                            sql += string.Format(") values('{0}', '{1}', '{2}', '{3}', '{4}', '{5}')",
                                EscapeSqlText(point.Geometry), areaInfo.ID, EscapeSqlText(areaInfo.Name), EscapeSqlText(point.Class), EscapeSqlText(point.LayerName), EscapeSqlText(point.Remark));
                        sql += ";select @@IDENTITY";

                        int keyPointID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql, out err));
                        // err is reassigned by each ExecuteScalar, so this tests only the current
                        // insert.
                        if (err == "")
                        {
                            pointIDs2.Add(keyPointID);
                        }
                    }
                    catch (System.SystemException ex) {
                        // An exception on one point records status "1003" and the loop continues
                        // with the rest; only the last failure's message survives.
                        info.say.statusCode = "1003";
                        info.say.errMsg = "插入任务关键点信息失败" + ex.Message;
                    }
                }
                
                areaInfo.PointIDs = string.Join(",", pointIDs2.ToArray());
                areaInfo.KeyPoints = points;
            }
            // The returned AreaInfo carries the new ID, the possibly closed AreaPolygon, the
            // computed Area, the filtered UserNames and the key point IDs.
            areaInfo.ID = areaInfoID;
            info.getMe.Add(areaInfo);
            return info;
        }
        /// <summary>
        /// 根据用户信息重新获取用户名和UID
        /// 该方法用于新增的区域，避免因为用户新增或者改名导致区域人员信息丢失
        /// </summary>
        /// <param name="userNames"></param>
        /// <param name="userNamesNew"></param>
        /// <param name="uidsNew"></param>
        private static void ReSetPatrolUserNameAndUid(string userNames, out string userNamesNew, out string uidsNew)
        {
            // Both outputs are set to "" first so every early return yields empty strings.
            userNamesNew = "";
            uidsNew = "";
            if (string.IsNullOrWhiteSpace(userNames))
            {
                return;
            }
            // Outer commas are trimmed, so a stored value such as ",a,b," splits into "a" and "b".
            string name = userNames.Trim(',');
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }
            string[] names = name.Split(',');
            List<string> list = new List<string>();
            foreach (string s in names)
            {
                // Each name is quoted and duplicates are skipped, so "a,a,b" queries only 'a' and
                // 'b'.
                string newName = "'" + EscapeSqlText(s) + "'";
                if (list.Contains(newName)) continue;
                list.Add(newName);
            }
            if (list.Count > 0)
            {
                // Names with no match in FLOW_USERS simply disappear, and the output order follows
                // the returned rows rather than the input order.
                string sql = "select * from [FLOW_USERS] where [名称] in (" + string.Join(",", list) + ")";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                List<string> listNames = new List<string>();
                List<int> listUIDs = new List<int>();
                foreach (DataRow dr in dt.Rows)
                {
                    listNames.Add(DBTool.ToString(dr["名称"]));
                    listUIDs.Add(DBTool.ToInt(dr["用户ID"]));
                }
                // Results are comma-wrapped, e.g. rows (Zhang, 3) and (Li, 7) give ",Zhang,Li,"
                // and ",3,7,"; when no rows match, both become ",,".
                userNamesNew = "," + string.Join(",", listNames) + ",";
                uidsNew = "," + string.Join(",", listUIDs) + ",";
            }
        }
        /// <summary>
        /// 编辑巡检区域信息
        /// </summary>
        /// <returns></returns>
        public static ResultsEx<AreaInfo> EditAreaInfo(AreaInfo areaInfo)
        {
            ResultsEx<AreaInfo> info = new ResultsEx<AreaInfo>();
            //验证区域名称是否重复
            string error = "";
            // The duplicate check excludes the area's own ID and, unlike AddNewArea, does not take
            // PatrolType into account.
            string sql = "select count(*) from CIV_PATROL_AREA where IsExist =1 and Name = '" + EscapeSqlText(areaInfo.Name) + "' and ID != '" + areaInfo.ID + "'";

            int count = 0;
            // The scalar is parsed with TryParse, so a value that does not parse leaves count at
            // 0.
            int.TryParse(DatabaseHelper.Instance.ExecuteScalar(sql, out error).ToString(), out count);
            if (error != "")
            {
                info.say.statusCode = "0001";
                info.say.errMsg = error;
                return info;
            }
            if (count > 0)
            {
                info.say.statusCode = "0001";
                info.say.errMsg = "已存在同名区域,请更换名称再进行保存";
                return info;
            }

            //判断该区域的值班单位是否也在人员中
            sql = "select Station from CIV_PATROL_AREA where ID = " + areaInfo.ID;
            // The stored Station replaces whatever the caller sent; it is overridden only when
            // GetIsDutyStation returns a value, which is comma-wrapped here directly.
            DataTable dtArea = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
            if (dtArea == null || error != "")
            {
                info.say.statusCode = "0001";
                info.say.errMsg = error;
                return info;
            }
            areaInfo.Station = DBTool.ToString(dtArea.Rows[0]["Station"]);
            string resStation = GetIsDutyStation(areaInfo.isDutyStation, areaInfo.UserNames);
            if (!string.IsNullOrEmpty(resStation)) {
                areaInfo.Station = "," + resStation + ",";
            }
            
            //保存uids，userIDs
            string[] userNameList = areaInfo.UserNames.Split(',');
            // The same "站点_" filter as AddNewArea; the caller's UserIDs is discarded later,
            // because ReSetPatrolUserNameAndUid rebuilds both lists from the names.
            areaInfo.UserNames = "";
            foreach (string s in userNameList)
            {
                if (s.Contains("站点_")) continue;
                areaInfo.UserNames += s + ",";
            }
            areaInfo.UserNames = areaInfo.UserNames.Trim(',');

            // 如果图形数据是多边形，则自动计算面积，自动闭合
            if (!string.IsNullOrWhiteSpace(areaInfo.AreaPolygon))
            {
                // Polygon closing and area calculation match AddNewArea: first ring only, the
                // first vertex appended when the ring is open.
                List<SyraTix.Code.Entity.Point> pointList = new List<SyraTix.Code.Entity.Point>();
                Rings ring = JsonConvert.DeserializeObject<Rings>(areaInfo.AreaPolygon);
                if (ring != null)
                {
                    foreach (List<double> item in ring.rings[0])
                    {
                        pointList.Add(new SyraTix.Code.Entity.Point(item[0], item[1]));
                    }
                }

                if (pointList.Count > 0)
                {
                    if (!pointList[0].Equals(pointList[pointList.Count - 1])) //如果未闭合，则自动闭合
                    {
                        pointList.Add(new SyraTix.Code.Entity.Point(pointList[0].X, pointList[0].Y));
                        ring.rings[0].Add(new List<double>() { pointList[0].X, pointList[0].Y });
                        areaInfo.AreaPolygon = JsonConvert.SerializeObject(ring);
                    }
                    areaInfo.Area = CalculateArea(pointList); //计算面积
                }
            }

            // The UPDATE is assembled in pieces; UserIDs, UserNames and the WHERE clause are
            // appended below. AreaType and PatrolType are not changed by an edit.
            sql = string.Format(@"update CIV_PATROL_AREA set Name='{0}'
                     ,PathPolygon='{1}'
                     ,AreaPolygon='{2}'
                     ,ParentID={3}
                     , Area={4}
                     ,station='{5}' ",
                    EscapeSqlText(areaInfo.Name), EscapeSqlText(areaInfo.PathPolygon), EscapeSqlText(areaInfo.AreaPolygon), areaInfo.ParentID, areaInfo.Area, EscapeSqlText(areaInfo.Station));

            #region 重新设置巡检人员
            string userIDs = "";
            string userNames = "";
            // Names are resolved against FLOW_USERS, so users that no longer match by name drop
            // out, and the IDs come from the database rather than from the request.
            ReSetPatrolUserNameAndUid(areaInfo.UserNames, out userNames, out userIDs);
            areaInfo.UserNames = userNames;
            areaInfo.UserIDs = userIDs;

            sql = sql + ",UserIDs='" + EscapeSqlText(userIDs) + "'";
            sql = sql + ",UserNames='" + EscapeSqlText(userNames) + "'";
            #endregion

            sql = sql + string.Format(" where ID={0}", areaInfo.ID);
            // flag is the affected row count; 0 with no error means no row has this ID.
            int flag = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref error);

            if (error != "")
            {
                info.say.statusCode = "0001";
                info.say.errMsg = error;
                return info;
            }
            if (flag <= 0)
            {
                info.say.statusCode = "0001";
                info.say.errMsg = "请检查区域ID是否正确";
                return info;
            }

            //数据同步
            string valueFir = WorkFlowSupport.getDataDictValue("区域同步");
            // Same sync rule as AddNewArea; the area keeps its update even when the sync reports
            // "1002".
            if (valueFir == "1" && areaInfo.Name != "未分区")
            {
                ResultsEx<AreaInfo> res = SyncArea(areaInfo);
                if (!string.IsNullOrWhiteSpace(res.say.errMsg))
                {
                    info.say.statusCode = "1002";
                    info.say.errMsg = "巡检区域往养护业务区域同步不成功:" + res.say.errMsg;
                }
                else
                {
                    info.say.errMsg = "巡检区域往养护业务区域同步成功";
                }
            }


            // Key points are reconciled in one of two modes. Without KeyPoints, each '|'-separated
            // entry of Points is either a new geometry or "geometry*ID" naming an existing row.
            if (areaInfo.KeyPoints == null || areaInfo.KeyPoints.Count == 0) //新建web请求兼容之前旧的方式
            {
                //编辑巡检点
                sql = string.Format(@"select distinct stuff((select ','+convert(varchar,ID) from CIV_PATROL_KEYPOINT a where a.AreaID=b.AreaID for xml path('')),1,1,'') 
                                                from CIV_PATROL_KEYPOINT b 
                                                where b.AreaID={0}", areaInfo.ID);
                // The query concatenates all key point IDs of the area through FOR XML PATH and
                // STUFF, e.g. rows 5 and 8 give "5,8"; a null result becomes "".
                string oldPointIDs = DatabaseHelper.Instance.ExecuteScalar(sql, out error) == null ? "" : DatabaseHelper.Instance.ExecuteScalar(sql, out error).ToString();
                if (error != "")
                {
                    info.say.statusCode = "1003";
                    info.say.errMsg = error;
                    return info;
                }


                string[] newPoints = new string[0];
                if (!string.IsNullOrWhiteSpace(areaInfo.Points))
                {
                    newPoints = areaInfo.Points.Split('|');
                }
                List<string> newPointIDs = new List<string>();
                List<string> addPoints = new List<string>();

                if (!string.IsNullOrWhiteSpace(oldPointIDs))
                {
                    string[] oldpIDs = oldPointIDs.Split(',');
                    // Each stored ID is searched for among the "*ID" entries; IDs that no entry
                    // references are collected in newPointIDs for deletion. For example, stored
                    // "5,8" with Points "g1*5|g2" deletes 8, inserts g2 and leaves row 5
                    // unchanged, since its geometry is not rewritten. IndexOf('*') > 0 requires
                    // text before the star.
                    for (int i = 0; i < oldpIDs.Length; i++)
                    {
                        int j = 0;
                        for (; j < newPoints.Length; j++)
                        {
                            if (newPoints[j].IndexOf('*') > 0)
                            {
                                string pid = newPoints[j].Split('*')[1];
                                if (oldpIDs[i] == pid)
                                {
                                    break;
                                }
                            }
                        }
                        if (j >= newPoints.Length && oldpIDs[i] != "")
                        {
                            newPointIDs.Add(oldpIDs[i]);
                        }

                    }
                }


                // Entries without '*' are new geometries; empty entries are skipped.
                for (int i = 0; i < newPoints.Length; i++)
                {
                    if (newPoints[i].IndexOf('*') < 0 && newPoints[i] != "")
                    {
                        addPoints.Add(newPoints[i]);
                    }
                }

                // All new points go into one multi-row insert; it returns early only when an error
                // is reported and no rows were written.
                if (addPoints.Count > 0)
                {
                    string values = "";
                    for (int i = 0; i < addPoints.Count; i++)
                    {
                        if (i != 0)
                        {
                            values += ",";
                        }
                        values += string.Format("('{0}',{1},'{2}')", EscapeSqlText(addPoints[i]), areaInfo.ID, EscapeSqlText(areaInfo.Name));
                    }

                    sql = "insert into CIV_PATROL_KEYPOINT(Geometry,AreaID,AreaName) values" + values;
                    flag = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref error);
                    if (error != "" && flag == 0)
                    {
                        info.say.statusCode = "1003";
                        info.say.errMsg = error;
                        return info;
                    }
                }

                // Deletion runs after the inserts, and only for stored IDs absent from the
                // request.
                if (newPointIDs.Count > 0)
                {
                    sql = string.Format("delete from CIV_PATROL_KEYPOINT where ID in ({0})", string.Join(",", newPointIDs));
                    flag = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref error);
                    if (error != "")
                    {
                        info.say.statusCode = "1003";
                        info.say.errMsg = error;
                        return info;
                    }
                }
            }
            else //任务关键点，方便后续配置任务关键点规则
            {
                //CIV_PATROL_KEYPOINT新增PointName,Class,LayerName,Remark 为'关键点处理规则'准备的字段
                bool pointNameExist = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_KEYPOINT", "PointName", out error);
                string sqlGetPointsFromDB = string.Format("select * from CIV_PATROL_KEYPOINT where AreaID={0}", areaInfo.ID);
                DataTable dtPoints = DatabaseHelper.Instance.ExecuteDataTable(sqlGetPointsFromDB);
                List<int> ids = new List<int>();
                foreach (var item in areaInfo.KeyPoints)
                {
                    int id = 0;
                    // The DataTable.Select filter compares Geometry against the escaped text; the
                    // first matching row supplies the ID kept for this item.
                    DataRow[] drs = dtPoints.Select("Geometry='" + EscapeSqlText(item.Geometry) + "'");
                    if (drs != null && drs.Length != 0)
                    {
                        string sqlUpdate = @"update CIV_PATROL_KEYPOINT
                                              set Class='" + EscapeSqlText(item.Class) + @"',  
                                              LayerName = '" + EscapeSqlText(item.LayerName) + @"',
                                              AreaName='" + EscapeSqlText(areaInfo.Name) + @"',
                                              Remark='" + EscapeSqlText(item.Remark) + "'";
                        if (pointNameExist)
                            sqlUpdate += ",PointName='" + EscapeSqlText(item.PointName) + "'";
                        // The UPDATE targets every row with this geometry in the area, while only
                        // the first match's ID is kept below.
                        sqlUpdate += string.Format(@" where Geometry = '{0}'
                                              and AreaID = {1}", EscapeSqlText(item.Geometry), areaInfo.ID);
                        DatabaseHelper.Instance.ExecuteNonQuery(sqlUpdate);
                        id = DBTool.ToInt(drs[0]["ID"]);
                    }
                    else
                    {
                        string sqlInsert = "insert into CIV_PATROL_KEYPOINT (Geometry,AreaID,AreaName,Class,LayerName,Remark";
                        if (pointNameExist)
                            sqlInsert += string.Format(",PointName) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}')",
                                EscapeSqlText(item.Geometry), areaInfo.ID, EscapeSqlText(areaInfo.Name), EscapeSqlText(item.Class), EscapeSqlText(item.LayerName), EscapeSqlText(item.Remark), EscapeSqlText(item.PointName));
                        else
                            sqlInsert += string.Format(") values('{0}', '{1}', '{2}', '{3}', '{4}', '{5}')",
                                EscapeSqlText(item.Geometry), areaInfo.ID, EscapeSqlText(areaInfo.Name), EscapeSqlText(item.Class), EscapeSqlText(item.LayerName), EscapeSqlText(item.Remark));

                        sqlInsert += ";select @@IDENTITY";
                        // The new row's identity is read back so the delete step below keeps it.
                        id = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sqlInsert));
                    }

                    ids.Add(id);
                }

                // Rows of the area whose IDs are not in ids are removed. ids cannot be empty,
                // because this branch runs only when KeyPoints has at least one item.
                string sqlDel = string.Format(@"delete CIV_PATROL_KEYPOINT where AreaID={0} 
                                   and ID not in ({1})", areaInfo.ID, string.Join(",", ids));
                DatabaseHelper.Instance.ExecuteNonQuery(sqlDel);
            }

            // Key points are reloaded from the table so the result reflects the stored state in
            // either mode; if the read fails, KeyPoints keeps what was passed in.
            sql = "select * from CIV_PATROL_KEYPOINT where AreaID=" + areaInfo.ID;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out error);
            if (error == "")
            {
                List<string> geos = new List<string>();
                List<int> dtids = new List<int>();
                if (areaInfo.KeyPoints == null) {
                    areaInfo.KeyPoints = new List<PatrolKeyPointInfo>();
                }
                // PointName is not copied into the reloaded objects; only ID, Geometry, Class,
                // LayerName and Remark are.
                areaInfo.KeyPoints.Clear();
                foreach (DataRow dr in dt.Rows)
                {
                    PatrolKeyPointInfo p = new PatrolKeyPointInfo();
                    geos.Add(dr["Geometry"].ToString());
                    dtids.Add(int.Parse(dr["ID"].ToString()));

                    p.ID = DBTool.ToString(dr["ID"]);
                    p.Geometry = DBTool.ToString(dr["Geometry"]);

                    p.Class = DBTool.ToString(dr["Class"]);
                    p.LayerName = DBTool.ToString(dr["LayerName"]);
                    p.Remark = DBTool.ToString(dr["Remark"]);
                    areaInfo.KeyPoints.Add(p);
                }
                // Points is rebuilt comma-joined from the stored geometries, not '|'-separated as
                // it is on input, and PointIDs lists the matching row IDs in the same order.
                areaInfo.Points = string.Join(",", geos.ToArray());
                areaInfo.PointIDs = string.Join(",", dtids.ToArray());

            }

            info.getMe.Add(areaInfo);
            return info;
        }

        /// <summary>
        /// Parses an application/x-www-form-urlencoded body read with Encoding.Default. ID must
        /// parse as an integer, and an empty ParentID becomes 0. UserIDs is read but later rebuilt
        /// from the names, and AreaType and PatrolType are not read.
        /// </summary>
        public static ResultsEx<AreaInfo> EditAreaInfo(Stream stream)
        {
            AreaInfo areaInfo = new AreaInfo();
            StreamReader reader = new StreamReader(stream, Encoding.Default);
            System.Collections.Specialized.NameValueCollection nvCol = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
            areaInfo.ID = int.Parse(nvCol["ID"]);
            areaInfo.Name = nvCol["Name"];
            areaInfo.ParentID = nvCol["ParentID"] == ""?0: int.Parse(nvCol["ParentID"]);
            areaInfo.PathPolygon = nvCol["PathPolygon"];
            areaInfo.AreaPolygon = nvCol["AreaPolygon"];
            areaInfo.UserIDs = nvCol["UserIDs"];
            areaInfo.UserNames = nvCol["UserNames"];
            areaInfo.isDutyStation = nvCol["isDutyStation"];
            areaInfo.Points = nvCol["Points"];

            //20190918关键点新增评价字段和类型，经纬度字段，用于任务时关注点配置
            string strkeyPoints = nvCol["KeyPoints"];
            if (!string.IsNullOrWhiteSpace(strkeyPoints))
            {
                // A non-empty KeyPoints JSON selects the KeyPoints reconciliation mode in
                // EditAreaInfo; when it is absent KeyPoints stays null and the Points string mode
                // is used.
                areaInfo.KeyPoints = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PatrolKeyPointInfo>>(strkeyPoints);
            }

            return EditAreaInfo(areaInfo);
        }
    }
}
