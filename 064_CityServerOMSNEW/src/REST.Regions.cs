/*
 * Keeps three tables for map partitioning and writes their result into GIS feature attributes.
 * Regions are named rectangles within a map plan. A region plan ties a map to a comma-separated
 * list of those region names, and REGION_USER_CONTACT links users to a plan. The sync methods read
 * each plan's region names and look up their rectangles in MAP_REGION of the same map plan. For
 * every layer that has the area field, they call a batch attribute edit on the GIS service. All
 * database access goes through the private helpers at the end, which turn errors into codes: 0000
 * success, 1001 bad input, 1002 duplicate, 1003 execution error, 1008 query error.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.OMSNew.Model;

namespace CityServer.OMSNew
{
    /// <summary>
    /// 地图分区：地图方案（mapPlan）的区域（MAP_REGION，其范围为矩形“X1,Y1;X2,Y2”），地图的区域方案
    /// （MAP_REGION_PLAN）与其用户（REGION_USER_CONTACT），041、059、315据此限定用户的地图范围；要素的辖区属性
    /// BELONGAREA（059按“_区域名_”过滤）由GIS服务的批量编辑写入。
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// Field whose presence marks a layer for editing in SyncUpdateAttBatch, and the field
        /// EditArea writes the wrapped region name into.
        /// </summary>
        private const string AreaField = "BELONGAREA";

        #region 区域分类

        public Status AddMapRegion(string mapPlan, string regionName, string regionRange)
        {
            // Rect returns null for any range that is not two points with four numbers in all, so
            // a range stored through this method always parses again in GetIntersectArea and the
            // sync.
            if (string.IsNullOrWhiteSpace(regionName) || Rect(regionRange) == null)
            {
                return new Status("1001", "区域名称不能为空，范围应为X1,Y1;X2,Y2");
            }
            // Names are unique only within one map plan; the same name may exist under another
            // plan. A duplicate returns 1002 without writing anything.
            if (DBTool.ToInt(Scalar("select count(1) from MAP_REGION where mapPlan = @mapPlan and regionName = @regionName", P("@mapPlan", mapPlan), P("@regionName", regionName))) > 0)
            {
                return new Status("1002", "区域已存在：" + regionName);
            }
            return Execute("insert into MAP_REGION (mapPlan, regionName, regionRange) values (@mapPlan, @regionName, @regionRange)",
                P("@mapPlan", mapPlan), P("@regionName", regionName), P("@regionRange", regionRange));
        }

        public Status DelMapRegion(string id)
        {
            // Deletes by numeric ID only. A region plan that still lists this name is afterwards
            // skipped for it by SyncUpdateAttBatch, because the name no longer finds a row.
            return Execute("delete from MAP_REGION where ID = @id", P("@id", DBTool.ToInt(id)));
        }

        public Results<MapRegion> QueryMapRegion(string mapPlan)
        {
            return Query("select * from MAP_REGION where mapPlan = @mapPlan order by ID", row => new MapRegion
            {
                id = row["ID"].ToString(),
                regionName = row["regionName"].ToString(),
                regionRange = row["regionRange"].ToString()
            }, P("@mapPlan", mapPlan));
        }

        /// <summary>
        /// 地图方案中与区域ID的范围相交的其他区域
        /// </summary>
        public Results<string> GetIntersectArea(string ID, string mapPlan)
        {
            // All regions of the plan are loaded once and compared in memory, so the region's own
            // row is found by comparing its ID as text.
            DataTable dt = Table("select * from MAP_REGION where mapPlan = @mapPlan", P("@mapPlan", mapPlan));
            DataRow self = dt.Rows.Cast<DataRow>().FirstOrDefault(r => r["ID"].ToString() == ID);
            // An ID that belongs to another map plan is also reported as missing, because only
            // this plan's rows were loaded.
            if (self == null)
            {
                return Result<string>(null, "1001", "区域不存在：" + ID);
            }
            double[] range = Rect(self["regionRange"].ToString());
            // The region's own row is excluded by reference. Rows whose range fails to parse give
            // null, and Intersects returns false for them. If the region's own range is null, the
            // list is empty. Touching edges count as intersecting.
            return Result(dt.Rows.Cast<DataRow>().Where(r => r != self && Intersects(range, Rect(r["regionRange"].ToString())))
                .Select(r => r["regionName"].ToString()).ToList(), "0000", "");
        }

        #endregion

        #region 区域方案

        public Status AddMapRegionPlan(string mapPlan, string mapName, string regionName, string systemType, string sRegionName, string regionRange, string creator, string createTime)
        {
            if (string.IsNullOrWhiteSpace(mapName) || string.IsNullOrWhiteSpace(regionName))
            {
                return new Status("1001", "地图与区域不能为空");
            }
            DateTime time;
            // An empty or unparsable createTime falls back to the server's current time instead of
            // failing.
            if (!DateTime.TryParse(createTime, out time))
            {
                time = DateTime.Now;
            }
            return Execute("insert into MAP_REGION_PLAN (mapPlan, mapName, regionName, systemType, sRegionName, regionRange, creator, createTime) " +
                "values (@mapPlan, @mapName, @regionName, @systemType, @sRegionName, @regionRange, @creator, @createTime)",
                P("@mapPlan", mapPlan), P("@mapName", mapName), P("@regionName", regionName), P("@systemType", systemType), P("@sRegionName", sRegionName),
                P("@regionRange", regionRange), P("@creator", creator), P("@createTime", time));
        }

        public Status DelMapRegionPlan(string planID)
        {
            // User links are deleted first so no contact row is left pointing at a removed plan.
            // If that delete fails, the plan row is kept and that error is returned.
            Status status = Execute("delete from REGION_USER_CONTACT where planID = @id", P("@id", DBTool.ToInt(planID)));
            return status.statusCode != "0000" ? status : Execute("delete from MAP_REGION_PLAN where ID = @id", P("@id", DBTool.ToInt(planID)));
        }

        public Results<MapRegionPlan> QueryMapRegionPlan(string mapPlan)
        {
            return Query("select * from MAP_REGION_PLAN where mapPlan = @mapPlan order by ID", row => new MapRegionPlan
            {
                planID = row["ID"].ToString(),
                regionName = row["regionName"].ToString(),
                systemType = row["systemType"].ToString(),
                sRegionName = row["sRegionName"].ToString(),
                regionRange = row["regionRange"].ToString(),
                creator = row["creator"].ToString(),
                createTime = row["createTime"] == DBNull.Value ? "" : Convert.ToDateTime(row["createTime"]).ToString("yyyy-MM-dd HH:mm:ss")
            }, P("@mapPlan", mapPlan));
        }

        #endregion

        #region 区域和用户关系

        public Status AddUserRegionRelation(string planID, string userIDs)
        {
            int plan = DBTool.ToInt(planID);
            // The plan must exist before any link is written; user IDs that do not convert to a
            // positive number were already dropped by Ids.
            if (DBTool.ToInt(Scalar("select count(1) from MAP_REGION_PLAN where ID = @id", P("@id", plan))) == 0)
            {
                return new Status("1001", "区域方案不存在：" + planID);
            }
            foreach (int userID in Ids(userIDs))
            {
                // The not-exists guard makes re-adding an existing pair a no-op, so repeated calls
                // create no duplicate links. The loop stops at the first failed insert, and
                // earlier inserts stay in place.
                Status status = Execute("insert into REGION_USER_CONTACT (planID, userID) select @planID, @userID where not exists " +
                    "(select 1 from REGION_USER_CONTACT where planID = @planID and userID = @userID)", P("@planID", plan), P("@userID", userID));
                if (status.statusCode != "0000")
                {
                    return status;
                }
            }
            return new Status("0000", "");
        }

        public Status DelUserRegionRelation(string planID, string userIDs)
        {
            foreach (int userID in Ids(userIDs))
            {
                // Each pair is deleted separately. A pair that does not exist affects no row and
                // still counts as success. The loop stops at the first failure, and earlier
                // deletions are kept.
                Status status = Execute("delete from REGION_USER_CONTACT where planID = @planID and userID = @userID", P("@planID", DBTool.ToInt(planID)), P("@userID", userID));
                if (status.statusCode != "0000")
                {
                    return status;
                }
            }
            return new Status("0000", "");
        }

        /// <summary>
        /// 方案的用户及其部门（所属机构的名称）
        /// </summary>
        public Results<UserInfo> QueryRegionJoinUser(string planID)
        {
            // The department is a single group name per user: among the groups of all the user's
            // roles, the one ordered first by 类型. A user with no role gets an empty department.
            return Query("select u.用户ID, u.名称, u.phone, (select top 1 g.名称 from FLOW_USER_ROLE r join FLOW_GROUPS g on r.机构ID = g.机构ID where r.用户ID = u.用户ID order by g.类型) as 部门 " +
                "from REGION_USER_CONTACT c join FLOW_USERS u on c.userID = u.用户ID where c.planID = @planID order by u.用户ID", row => new UserInfo
                {
                    userID = row["用户ID"].ToString(),
                    userName = row["名称"].ToString(),
                    userPhone = row["phone"].ToString(),
                    userDept = row["部门"].ToString()
                }, P("@planID", DBTool.ToInt(planID)));
        }

        #endregion

        #region 辖区属性

        /// <summary>
        /// 地图mapName的各方案的各区域：其范围内、有BELONGAREA字段的图层的要素记为该区域
        /// </summary>
        public Status SyncUpdateAttBatch(string mapName)
        {
            try
            {
                // Plans are matched by map name, so several map plans may contribute regions to
                // the same map.
                DataTable plans = Table("select * from MAP_REGION_PLAN where mapName = @mapName", P("@mapName", mapName));
                if (plans.Rows.Count == 0)
                {
                    return new Status("1001", "地图没有区域方案：" + mapName);
                }
                MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapName);
                // Layers are chosen once per map. For example, on a map with layers 0, 2 and 5
                // where only 2 and 5 have BELONGAREA, only 2 and 5 are edited for every region.
                List<int> layers = msi.GetAllLayerDetails().Where(l => l.fields != null && l.fields.Any(f => f.name == AreaField)).Select(l => l.id).ToList();
                foreach (DataRow plan in plans.Rows)
                {
                    DataTable regions = Table("select * from MAP_REGION where mapPlan = @mapPlan", P("@mapPlan", plan["mapPlan"].ToString()));
                    // regionName holds comma-separated names. Empty pieces from a leading,
                    // trailing or doubled comma are skipped.
                    foreach (string name in plan["regionName"].ToString().Split(',').Where(n => n != ""))
                    {
                        DataRow region = regions.Rows.Cast<DataRow>().FirstOrDefault(r => r["regionName"].ToString() == name);
                        // A name with no region row, or with a stored range that does not parse,
                        // is skipped silently instead of failing the whole sync.
                        double[] range = region == null ? null : Rect(region["regionRange"].ToString());
                        if (range == null)
                        {
                            continue;
                        }
                        // Builds the envelope JSON with invariant culture so decimals always use a
                        // dot; range [5, 8, 10, 20] gives {"xmin":5,"ymin":8,"xmax":10,"ymax":20}.
                        string extent = string.Format(CultureInfo.InvariantCulture, "{{\"xmin\":{0},\"ymin\":{1},\"xmax\":{2},\"ymax\":{3}}}", range[0], range[1], range[2], range[3]);
                        foreach (int layerId in layers)
                        {
                            // A failed edit throws out of both loops to the catch. Later regions
                            // and layers are not processed, while edits already made remain
                            // applied.
                            EditArea(msi, mapName, layerId, extent, name);
                        }
                    }
                }
                return new Status("0000", "");
            }
            catch (Exception ex)
            {
                // Database errors thrown by Table and GIS errors thrown by EditArea both end here
                // as 1003 with their message.
                return new Status("1003", ex.Message);
            }
        }

        /// <summary>
        /// 有区域方案的每个地图同步辖区属性
        /// </summary>
        public Status SyncPatrolArea()
        {
            // Null map names are excluded, and each distinct map is synced once. The first map
            // that fails stops the run, and its status is returned.
            DataTable maps = Table("select distinct mapName from MAP_REGION_PLAN where mapName is not null");
            foreach (DataRow map in maps.Rows)
            {
                Status status = SyncUpdateAttBatch(map["mapName"].ToString());
                if (status.statusCode != "0000")
                {
                    return status;
                }
            }
            return new Status("0000", "");
        }

        /// <summary>
        /// 范围geometry内图层layerIDs（逗号分隔）的要素记为辖区areaName
        /// </summary>
        public Status UpdateAreaAttr(string ID, string mapPlan, string mapName, string layerIDs, string geometry, string areaName, string creator)
        {
            // Splits on commas and drops empty entries, so "3,,5" gives layers 3 and 5. A null
            // list becomes empty and fails the check below.
            List<int> layers = (layerIDs ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(DBTool.ToInt).ToList();
            if (string.IsNullOrWhiteSpace(areaName) || string.IsNullOrWhiteSpace(geometry) || layers.Count == 0)
            {
                return new Status("1001", "辖区名称、范围与图层不能为空");
            }
            try
            {
                // Unlike SyncUpdateAttBatch, the caller supplies geometry, layers and name
                // directly, and no region table is read.
                MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapName);
                foreach (int layerId in layers)
                {
                    EditArea(msi, mapName, layerId, geometry, areaName);
                }
                return new Status("0000", "");
            }
            catch (Exception ex)
            {
                return new Status("1003", ex.Message);
            }
        }

        public Status UpdateAreaAttrToPost(Stream requestStream)
        {
            NameValueCollection p;
            // The body is read as UTF-8 and parsed as URL-encoded form fields. Absent fields come
            // back null and are then checked by UpdateAreaAttr.
            using (StreamReader reader = new StreamReader(requestStream, Encoding.UTF8))
            {
                p = HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
            return UpdateAreaAttr(p["ID"], p["mapPlan"], p["mapName"], p["layerIDs"], p["geometry"], p["areaName"], p["creator"]);
        }

        private static void EditArea(MapServiceInfo msi, string mapName, int layerId, string geometry, string areaName)
        {
            // The value is wrapped in underscores, so region 东区 is written as _东区_. The service's
            // own msi.mapName is passed for the edit, while the caller's mapName only builds the
            // client.
            PwReturn result = new EditOperClient(mapName, DBTool.GetClientIP()).G_BatchEditAtt(msi.mapName, layerId, geometry, AreaField, "_" + areaName + "_");
            // A null result is read as a geometry that is neither rectangle nor polygon. Both
            // failures throw, so each caller's catch turns them into a status.
            if (result == null)
            {
                throw new Exception("辖区范围只能是矩形或多边形");
            }
            if (result.flag != PwReturn.RIGHT_FLG)
            {
                throw new Exception(result.errmsg);
            }
        }

        #endregion

        #region 数据

        private static SqlParameter P(string name, object value)
        {
            // Null becomes DBNull.Value because ADO.NET treats a parameter whose Value is null as
            // not supplied, rather than as SQL NULL.
            return new SqlParameter(name, value ?? DBNull.Value);
        }

        /// <summary>
        /// 矩形范围“X1,Y1;X2,Y2”（服务的参数检查把分号换成全角的“；”，模型写作“X1，Y1；X2，Y2”）：xmin, ymin, xmax, ymax；格式不对为null
        /// </summary>
        private static double[] Rect(string range)
        {
            // Both ASCII and full-width semicolons are accepted. Exactly two point parts are
            // required, so "1,2;3,4;5,6" returns null.
            string[] points = (range ?? "").Split(';', '；');
            if (points.Length != 2)
            {
                return null;
            }
            List<double> values = new List<double>();
            // Each piece must parse with invariant culture, and only the total of four numbers is
            // checked afterwards. So "1,2;3,4" and "1,2,3;4" both give 1, 2, 3, 4.
            foreach (string value in points.SelectMany(p => p.Split(',', '，')))
            {
                double v;
                if (!double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                {
                    return null;
                }
                values.Add(v);
            }
            if (values.Count != 4)
            {
                return null;
            }
            // Corners are normalized so the order of the two points does not matter: "10,20;5,8"
            // becomes [5, 8, 10, 20] as xmin, ymin, xmax, ymax.
            return new[] { Math.Min(values[0], values[2]), Math.Min(values[1], values[3]), Math.Max(values[0], values[2]), Math.Max(values[1], values[3]) };
        }

        private static bool Intersects(double[] a, double[] b)
        {
            // Closed-interval overlap on both axes, so shared edges count. For example,
            // [0,0,10,10] and [10,5,20,15] intersect, since 10 <= 10 and 5 <= 10. A null rectangle
            // on either side gives false.
            return a != null && b != null && a[0] <= b[2] && b[0] <= a[2] && a[1] <= b[3] && b[1] <= a[3];
        }

        private static List<int> Ids(string ids)
        {
            // Empty pieces between commas are removed before conversion. Only IDs that
            // DBTool.ToInt turns into positive numbers are kept.
            return (ids ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(DBTool.ToInt).Where(i => i > 0).ToList();
        }

        private static object Scalar(string sql, params SqlParameter[] parameters)
        {
            string err;
            // The error text is discarded, so callers see only the returned object.
            return DataBaseHelper.ExecuteScalar(sql, parameters, out err);
        }

        private static DataTable Table(string sql, params SqlParameter[] parameters)
        {
            string err;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, parameters, out err);
            // Unlike Scalar and Execute, a read error throws here, so a failing read stops the
            // caller instead of handing it an empty table.
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
            return dt;
        }

        private static Status Execute(string sql, params SqlParameter[] parameters)
        {
            string err;
            DataBaseHelper.ExecuteNonQuery(sql, parameters, out err);
            // No row count is checked, so an update or delete that matches nothing still returns
            // 0000.
            return string.IsNullOrEmpty(err) ? new Status("0000", "") : new Status("1003", err);
        }

        private static Results<T> Query<T>(string sql, Func<DataRow, T> item, params SqlParameter[] parameters)
        {
            string err;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, parameters, out err);
            if (!string.IsNullOrEmpty(err))
            {
                // A query failure becomes 1008 with a null list instead of throwing. Otherwise
                // item maps each row in table order.
                return Result<T>(null, "1008", err);
            }
            return Result(dt.Rows.Cast<DataRow>().Select(item).ToList(), "0000", "");
        }

        #endregion
    }
}
