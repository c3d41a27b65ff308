/*
 * Queries and moves collection projects in CIV_PATROL_ATT_PROJECT, together with their report rows
 * in CIV_PATROL_ATT_REPORT, linked by ProjectID. All SQL goes through Pars, Rows and Execute,
 * which number parameters @p0, @p1 and so on in order and turn database errors into exceptions.
 * Public methods catch those exceptions and return status codes. Listing builds a where clause in
 * Filter, fetches every match and pages in memory, while the GIS-data methods map report rows to
 * MapGisData or regroup their attributes per layer. State changes go through Move, which checks
 * every requested project before updating any, and deletion only sets 是否删除.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;
using CityWorkFlow.Module;
using TelnoDex;

namespace CityServer.GISProject
{
    /// <summary>
    /// 采集工程（CIV_PATROL_ATT_PROJECT）与其采集的 GIS 数据（CIV_PATROL_ATT_REPORT，ProjectID 为工程的 ID）：工程的查询、
    /// 审核流转（采集中 → 提交待审核 → 审核通过已审核 → 入库中 → 已入库；退回为采集中，入库退回从已审核退回）与删除，
    /// 工程的采集数据按图层的配置（工单设备编辑配置表）展开，孤立管点的检查。
    /// </summary>
    public class ProjectQueryOper
    {
        /// <summary>
        /// These state values are stored in 工程状态; Move and ProjectDelete compare against them, and
        /// the import writes Waiting directly.
        /// </summary>
        internal const string Gathering = "采集中";
        internal const string Waiting = "待审核";
        internal const string Audited = "已审核";
        internal const string Importing = "入库中";
        internal const string Imported = "已入库";

        internal static SqlParameter[] Pars(object[] values)
        {
            // Values become @p0, @p1 and so on by position, and null becomes DBNull so it reaches
            // SQL as NULL, so every SQL text here must number its placeholders to match.
            return values.Select((v, i) => new SqlParameter("@p" + i, v ?? DBNull.Value)).ToArray();
        }

        internal static DataTable Rows(string sql, params object[] values)
        {
            string err;
            // The helper reports failure through an out string, which is rethrown as an exception,
            // as is a null table, so callers handle every failure in one catch.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, Pars(values), out err);
            if (!string.IsNullOrEmpty(err) || dt == null)
            {
                throw new Exception(err);
            }
            return dt;
        }

        internal static int Execute(string sql, params object[] values)
        {
            string err;
            // Returns the affected row count, which callers here do not use.
            int n = DataBaseHelper.ExecuteNonQuery(sql, Pars(values), out err);
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
            return n;
        }

        /// <summary>
        /// 未删除的工程（按工程编号，即事件编号）
        /// </summary>
        internal static DataRow Project(string pojNo)
        {
            // Rows with 是否删除 0 or null count as live; a null number is sent as an empty string,
            // and only the first match is returned.
            DataTable dt = Rows("select * from CIV_PATROL_ATT_PROJECT where 事件编号 = @p0 and (是否删除 = 0 or 是否删除 is null)", pojNo ?? "");
            return dt.Rows.Count == 0 ? null : dt.Rows[0];
        }

        private static string UserName(string userId)
        {
            int id;
            // A non-numeric ID gives an empty name, which callers treat as an unknown user.
            return int.TryParse(userId, out id) ? WorkFlowSupport.GetUserNameByID(id) : "";
        }

        #region 工程列表

        private static ProjectInfo Info(DataRow row)
        {
            DataTable columns = row.Table;
            // Columns absent from the row's table read as empty, so the mapper works for any
            // select; ID must be present, and Statics runs one more query per project.
            Func<string, string> text = name => columns.Columns.Contains(name) ? DBTool.ToString(row[name]) : "";
            Func<string, string> time = name => columns.Columns.Contains(name) ? DBTool.ToDateString(row[name]) : "";
            ProjectInfo info = new ProjectInfo(text("事件编号"), text("工程名称"), text("工程状态"), time("上报时间"), time("更新时间"), text("上报人名称"), text("采集人名称"),
                text("坐标位置"), text("审批人"), time("审批时间"), text("审批意见"), text("采集范围"), Statics(DBTool.ToInt(row["ID"])));
            info.pojNetName = text("NetworkClass");
            return info;
        }

        /// <summary>
        /// 工程的管点数、管线数与管线总长（各线两端的距离：有经纬度时按经纬度，否则按平面坐标）
        /// </summary>
        private static StaticsInfo Statics(int pojId)
        {
            StaticsInfo statics = new StaticsInfo();
            // Only live report rows count; any GeomType other than 管线 is counted as a point, and
            // line lengths are summed and then rounded to two places once.
            foreach (DataRow row in Rows("select GeomType, NewGeom, 经纬度 from CIV_PATROL_ATT_REPORT where ProjectID = @p0 and (是否删除 = 0 or 是否删除 is null)", pojId).Rows)
            {
                if (DBTool.ToString(row["GeomType"]) != "管线")
                {
                    statics.dotNum++;
                    continue;
                }
                statics.lineNum++;
                statics.lineLen += LineLength(DBTool.ToString(row["NewGeom"]), DBTool.ToString(row["经纬度"]));
            }
            statics.lineLen = Math.Round(statics.lineLen, 2);
            return statics;
        }

        internal static double LineLength(string geom, string gps)
        {
            // The length from 经纬度 is used when it is positive; otherwise the planar distance
            // between the first two |-separated x,y pairs of NewGeom is used, e.g. 0,0|3,4 gives
            // 5, and missing or unparseable ends give 0.
            double byGps = Tools.CalLineDisByGps(gps);
            if (byGps > 0)
            {
                return byGps;
            }
            string[] ends = (geom ?? "").Split('|');
            double x0, y0, x1, y1;
            if (ends.Length < 2 || !TryXY(ends[0], out x0, out y0) || !TryXY(ends[1], out x1, out y1))
            {
                return 0;
            }
            return Math.Sqrt(Math.Pow(x1 - x0, 2) + Math.Pow(y1 - y0, 2));
        }

        private static bool TryXY(string xy, out double x, out double y)
        {
            // Only the first two comma parts are parsed, so a trailing elevation such as the 5.3
            // in 1,2,5.3 is ignored.
            string[] parts = xy.Split(',');
            x = y = 0;
            return parts.Length >= 2 && double.TryParse(parts[0], out x) && double.TryParse(parts[1], out y);
        }

        /// <summary>
        /// 工程的查询条件：编号列表、站点（不填即用户的站点）、采集人、状态（逗号分隔为其一）、描述（编号或名称）、上报时间段
        /// </summary>
        private static string Filter(List<object> values, string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo,
            string gisProjectIds, string dateFrom, string dateTo)
        {
            // The helper adds a value and returns its placeholder, so the first call returns @p0
            // and the names stay in step with values.
            Func<object, string> p = v => { values.Add(v); return "@p" + (values.Count - 1); };
            string sql = " where (是否删除 = 0 or 是否删除 is null)";
            // Only positive integers survive, e.g. "3, x, -1,7" becomes 3,7; because they are
            // integers they are written into the SQL directly.
            List<int> ids = (gisProjectIds ?? "").Split(',').Select(s => { int id; return int.TryParse(s.Trim(), out id) ? id : -1; }).Where(id => id > 0).ToList();
            if (ids.Count > 0)
            {
                sql += " and ID in (" + string.Join(",", ids) + ")";
            }
            // A blank station means the user's own stations, and if that list is null or empty no
            // station filter applies; each station is matched as a substring of 处理站点, which holds
            // a comma-joined list.
            List<string> stations = !string.IsNullOrWhiteSpace(station) ? new List<string> { station } : WorkFlowManageOper.GetStation(userId ?? "", "", "").getMe;
            if (stations != null && stations.Count > 0)
            {
                sql += " and (" + string.Join(" or ", stations.Select(s => "处理站点 like " + p("%" + s + "%"))) + ")";
            }
            if (!string.IsNullOrWhiteSpace(gisGatherMan))
            {
                // Both sides are wrapped in commas so that only a whole entry of the collector
                // list matches: ,A,B, matches %,A,% while ,AB, does not.
                sql += " and ',' + 采集人名称 + ',' like " + p("%," + gisGatherMan + ",%");
            }
            if (!string.IsNullOrWhiteSpace(gisProjectStatus))
            {
                // Each comma-separated status gets its own parameter, e.g. 采集中,待审核 becomes two
                // placeholders inside in (...).
                sql += " and 工程状态 in (" + string.Join(",", gisProjectStatus.Split(',').Select(s => p(s))) + ")";
            }
            if (!string.IsNullOrWhiteSpace(gisProjectInfo))
            {
                sql += " and (事件编号 like " + p("%" + gisProjectInfo + "%") + " or 工程名称 like " + p("%" + gisProjectInfo + "%") + ")";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // The range applies only when both ends are given, and both ends are included;
                // text that Convert.ToDateTime cannot read throws, and List reports that as 0004.
                sql += " and 上报时间 between " + p(Convert.ToDateTime(dateFrom)) + " and " + p(Convert.ToDateTime(dateTo));
            }
            return sql;
        }

        /// <summary>
        /// 按条件分页（按更新时间倒序）的工程
        /// </summary>
        private static Results<ProjectInfo> List(string condition, string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo,
            string gisProjectIds, string dateFrom, string dateTo, string pageIndex, string pageSize)
        {
            Results<ProjectInfo> ret = new Results<ProjectInfo>();
            try
            {
                List<object> values = new List<object>();
                // condition is appended after the filter, so it must begin with and.
                string where = Filter(values, userId, station, gisGatherMan, gisProjectStatus, gisProjectInfo, gisProjectIds, dateFrom, dateTo) + condition;
                // All matching rows are fetched and paged in memory, so totalRcdNum is the full
                // count.
                DataTable all = Rows("select * from CIV_PATROL_ATT_PROJECT" + where + " order by 更新时间 desc, ID desc", values.ToArray());
                int size = 0, index = 0;
                int.TryParse(pageSize, out size);
                int.TryParse(pageIndex, out index);
                IEnumerable<DataRow> rows = all.Rows.Cast<DataRow>();
                // Paging applies only when both numbers are positive: page 3 of size 10 skips 20
                // rows and takes 10; otherwise every row is returned.
                if (size > 0 && index > 0)
                {
                    rows = rows.Skip(size * (index - 1)).Take(size);
                }
                ret.getMe = rows.Select(Info).ToList();
                ret.totalRcdNum = all.Rows.Count;
                ret.currentPageIndex = index;
            }
            catch (Exception ex)
            {
                ret.say.statusCode = "0004";
                ret.say.errMsg = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 工程列表；isDXB 时为点线表导入的工程，否则为其余的；type 为 Point 时只要仅有管点的工程
        /// </summary>
        public static Results<ProjectInfo> GetProjectList(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds,
            string dateFrom, string dateTo, string pageIndex, string pageSize, bool isDXB = false, string type = "")
        {
            // A null 来源 counts as not from 点线表导入, so projects created by the history import appear
            // only when isDXB is false.
            string condition = isDXB ? " and 来源 = '点线表导入'" : " and (来源 is null or 来源 <> '点线表导入')";
            if (type == "Point")
            {
                // Point keeps projects with no report row of GeomType 管线, which includes projects
                // with no rows at all.
                condition += " and not exists (select 1 from CIV_PATROL_ATT_REPORT r where r.ProjectID = CIV_PATROL_ATT_PROJECT.ID and r.GeomType = '管线')";
            }
            return List(condition, userId, station, gisGatherMan, gisProjectStatus, gisProjectInfo, gisProjectIds, dateFrom, dateTo, pageIndex, pageSize);
        }

        /// <summary>
        /// 待处理管线对接冲突的工程：已入库而未经连接处理（连接人）
        /// </summary>
        public static Results<ProjectInfo> GetProjectListCon(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds,
            string dateFrom, string dateTo, string pageIndex, string pageSize)
        {
            // Imported projects whose 连接人 is null or empty are still waiting for connection
            // handling.
            return List(" and 工程状态 = '" + Imported + "' and (连接人 is null or 连接人 = '')", userId, station, gisGatherMan, gisProjectStatus, gisProjectInfo, gisProjectIds, dateFrom, dateTo, pageIndex, pageSize);
        }

        /// <summary>
        /// 待处理管线挂接冲突的工程：已入库而未经挂接处理（挂接人）
        /// </summary>
        public static Results<ProjectInfo> GetProjectListHandUp(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds,
            string dateFrom, string dateTo, string pageIndex, string pageSize)
        {
            // Imported projects whose 挂接人 is null or empty are still waiting for hang-up handling.
            return List(" and 工程状态 = '" + Imported + "' and (挂接人 is null or 挂接人 = '')", userId, station, gisGatherMan, gisProjectStatus, gisProjectInfo, gisProjectIds, dateFrom, dateTo, pageIndex, pageSize);
        }

        /// <summary>
        /// 工程展示：工程与其标绘数据
        /// </summary>
        public static Results<ProjectInfoDisplay> GetProjectDisplay(string userId, string station, string gisProjectStatus, string dateFrom, string dateTo)
        {
            Results<ProjectInfoDisplay> ret = new Results<ProjectInfoDisplay>();
            // No paging is applied here; each project then loads all of its live report rows, not
            // only the added ones.
            Results<ProjectInfo> projects = List("", userId, station, "", gisProjectStatus, "", "", dateFrom, dateTo, "", "");
            // The list status is passed through, so a failed query yields its error and no
            // projects.
            ret.say = projects.say;
            foreach (ProjectInfo info in projects.getMe)
            {
                ret.getMe.Add(new ProjectInfoDisplay(info, GisData(GetProjectGisDataDt(info.pojNo, false))));
            }
            ret.totalRcdNum = ret.getMe.Count;
            return ret;
        }
        #endregion

        #region 工程的 GIS 数据

        /// <summary>
        /// 工程的采集数据（新增与接线，按更新时间先后），带工程名称；导出与入库用
        /// </summary>
        public static DataTable GetProjectGisDataDt(string pojNo)
        {
            // Only 新增 and 接线 rows are returned, in update-time order with ID as the tie-breaker.
            return GetProjectGisDataDt(pojNo, true);
        }

        private static DataTable GetProjectGisDataDt(string pojNo, bool addedOnly)
        {
            // The project number selects the project; a row is live only when neither the project
            // nor the report row is flagged as deleted.
            return Rows(@"select r.*, p.工程名称 from CIV_PATROL_ATT_REPORT r join CIV_PATROL_ATT_PROJECT p on p.ID = r.ProjectID
                where p.事件编号 = @p0 and (p.是否删除 = 0 or p.是否删除 is null) and (r.是否删除 = 0 or r.是否删除 is null)" +
                (addedOnly ? " and (r.Operation = '新增' or r.Operation = '接线')" : "") + " order by r.更新时间, r.ID", pojNo ?? "");
        }

        private static List<MapGisData> GisData(DataTable dt)
        {
            // LineLen is computed only for 管线 rows and rounded to two places, and points get 0;
            // the select must include every column read here, which r.* does.
            return dt.Rows.Cast<DataRow>().Select(row => new MapGisData
            {
                ID = DBTool.ToInt(row["ID"]),
                工程编号 = DBTool.ToString(row["ProjectID"]),
                事件编号 = DBTool.ToString(row["事件编号"]),
                更新时间 = DBTool.ToDateString(row["更新时间"]),
                上报时间 = DBTool.ToDateString(row["上报时间"]),
                FieldName = DBTool.ToString(row["FieldName"]),
                FieldValue = DBTool.ToString(row["FieldValue"]),
                LayerName = DBTool.ToString(row["LayerName"]),
                经纬度 = DBTool.ToString(row["经纬度"]),
                NewAtt = DBTool.ToString(row["NewAtt"]),
                NewGeomProvider = DBTool.ToString(row["NewGeomProvider"]),
                NewGeom = DBTool.ToString(row["NewGeom"]),
                OldAtt = DBTool.ToString(row["OldAtt"]),
                OldGeom = DBTool.ToString(row["OldGeom"]),
                GeomType = DBTool.ToString(row["GeomType"]),
                Operation = DBTool.ToString(row["Operation"]),
                LatLng = DBTool.ToString(row["LatLng"]),
                LineLen = DBTool.ToString(row["GeomType"]) == "管线" ? Math.Round(LineLength(DBTool.ToString(row["NewGeom"]), DBTool.ToString(row["经纬度"])), 2) : 0
            }).ToList();
        }

        private static Results<MapGisData> GisResults(Func<DataTable> rows)
        {
            // Any exception from the query becomes status 0004 with its message, and getMe stays
            // empty.
            Results<MapGisData> ret = new Results<MapGisData>();
            try
            {
                ret.getMe = GisData(rows());
                ret.totalRcdNum = ret.getMe.Count;
            }
            catch (Exception ex)
            {
                ret.say.statusCode = "0004";
                ret.say.errMsg = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 工程的全部采集数据
        /// </summary>
        public static Results<MapGisData> GetProjectGisData(string pojNo, string userId)
        {
            return GisResults(() =>
            {
                if (Project(pojNo) == null)
                {
                    throw new Exception("工程不存在：" + pojNo);
                }
                return GetProjectGisDataDt(pojNo, false);
            });
        }

        /// <summary>
        /// 多个工程（逗号分隔）的采集数据，gisType（管点、管线）不填即全部
        /// </summary>
        public static Results<MapGisData> GetProjectsGisData(string pojNo, string gisType)
        {
            return GisResults(() =>
            {
                // Empty segments are dropped and each number gets @p0, @p1 and so on in order;
                // gisType, when given, is appended last, e.g. A,B with 管线 binds @p0 A, @p1 B and
                // @p2 管线.
                List<object> values = (pojNo ?? "").Split(',').Where(s => s != "").Cast<object>().ToList();
                if (values.Count == 0)
                {
                    throw new Exception("工程编号不能为空");
                }
                string sql = @"select r.* from CIV_PATROL_ATT_REPORT r join CIV_PATROL_ATT_PROJECT p on p.ID = r.ProjectID
                    where (p.是否删除 = 0 or p.是否删除 is null) and (r.是否删除 = 0 or r.是否删除 is null) and p.事件编号 in ("
                    + string.Join(",", values.Select((v, i) => "@p" + i)) + ")";
                if (!string.IsNullOrWhiteSpace(gisType))
                {
                    values.Add(gisType);
                    sql += " and r.GeomType = @p" + (values.Count - 1);
                }
                return Rows(sql + " order by r.ProjectID, r.ID", values.ToArray());
            });
        }

        /// <summary>
        /// 工程的采集属性：每个图层一表，表头为图层的字段（工单设备编辑配置表的字段集，未配置即采集数据的属性名），每行为一条数据的属性值
        /// </summary>
        public static Results<GatherData> GetProjectGatherData(string pojNo, string userId)
        {
            Results<GatherData> ret = new Results<GatherData>();
            try
            {
                if (Project(pojNo) == null)
                {
                    throw new Exception("工程不存在：" + pojNo);
                }
                List<LayerConfig> configs = ProjectSettingOper.GetLayerConfigs(userId).getMe;
                // Rows are grouped by LayerName, and each group is matched to the user's layer
                // configuration through GIS图层.
                foreach (var layer in GetProjectGisDataDt(pojNo, false).Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["LayerName"])))
                {
                    LayerConfig config = configs.Find(c => c.GIS图层 == layer.Key);
                    // NewAtt is split into key:value items, each cut at its first colon so that
                    // values may hold colons; a repeated key keeps its first value, and an item
                    // without a colon gets an empty value.
                    List<Dictionary<string, string>> atts = layer.Select(r => ToolMethod.SplitGISStr(DBTool.ToString(r["NewAtt"]))
                        .Select(a => a.Split(new[] { ':' }, 2)).GroupBy(a => a[0]).ToDictionary(g => g.Key, g => g.First().Length > 1 ? g.First()[1] : "")).ToList();
                    // The configured 字段集, trimmed of outer commas, is the header when it is
                    // non-empty; otherwise the header is the distinct non-empty attribute names in
                    // first-seen order.
                    List<string> head = config != null && !string.IsNullOrWhiteSpace(config.字段集.Trim(','))
                        ? config.字段集.Trim(',').Split(',').ToList() : atts.SelectMany(a => a.Keys).Where(k => k != "").Distinct().ToList();
                    // atts[i] lines up with row i because both enumerate the same group in the
                    // same order; fields a row lacks become empty strings, and tableName is empty
                    // when there is no configuration.
                    ret.getMe.Add(new GatherData
                    {
                        tableName = config == null ? "" : config.反馈表名,
                        layerName = layer.Key,
                        geomType = DBTool.ToString(layer.First()["GeomType"]),
                        head = head,
                        rowData = layer.Select((r, i) => new GatherDataRowData(DBTool.ToInt(r["ID"]), head.Select(h => atts[i].ContainsKey(h) ? atts[i][h] : "").ToList())).ToList()
                    });
                }
            }
            catch (Exception ex)
            {
                ret.say.statusCode = "0004";
                ret.say.errMsg = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 孤立管点：不是工程任一管线端点（线的编号“本点号-上点号”）的管点
        /// </summary>
        private static DataTable IsolatedPoints(string pojNo)
        {
            if (Project(pojNo) == null)
            {
                throw new Exception("工程不存在：" + pojNo);
            }
            DataTable all = GetProjectGisDataDt(pojNo, false);
            // Each line's 事件编号 is the own code, a dash and the upstream code, so splitting on the
            // dash yields both end codes, e.g. P2-P1 gives P2 and P1.
            HashSet<string> ends = new HashSet<string>(all.Rows.Cast<DataRow>().Where(r => DBTool.ToString(r["GeomType"]) == "管线")
                .SelectMany(r => DBTool.ToString(r["事件编号"]).Split('-')));
            // Clone copies only the schema, so the result has every report column but only the
            // isolated rows.
            DataTable isolated = all.Clone();
            foreach (DataRow row in all.Rows)
            {
                if (DBTool.ToString(row["GeomType"]) == "管点" && !ends.Contains(DBTool.ToString(row["事件编号"])))
                {
                    isolated.ImportRow(row);
                }
            }
            return isolated;
        }

        public static Status CheckIsolatedPoint(string pojNo)
        {
            try
            {
                DataTable isolated = IsolatedPoints(pojNo);
                // An empty Status means there are no isolated points; otherwise 0001 lists their
                // codes, comma-separated.
                return isolated.Rows.Count == 0 ? new Status()
                    : new Status("0001", "存在" + isolated.Rows.Count + "个孤立管点：" + string.Join(",", isolated.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["事件编号"]))));
            }
            catch (Exception ex)
            {
                return new Status("0004", ex.Message);
            }
        }

        public static Results<MapGisData> GetProjectIsolatedGisData(string pojNo)
        {
            // Isolated points are mapped like the other GIS data, and errors come back as 0004.
            return GisResults(() => IsolatedPoints(pojNo));
        }

        /// <summary>
        /// 同一工单（事件）下的工程：给定工程所在工单的全部未删除工程的编号
        /// </summary>
        public List<string> ProjectSelectIsAll(string pojNo, out string errMsg, out string statusCode)
        {
            errMsg = "";
            // statusCode 0000 with an empty message means success.
            statusCode = "0000";
            DataRow project = Project(pojNo);
            if (project == null)
            {
                statusCode = "0001";
                errMsg = "工程不存在：" + pojNo;
                return new List<string>();
            }
            // A project without 工单编号 stands alone, so only its own number is returned.
            string caseNo = DBTool.ToString(project["工单编号"]);
            if (caseNo == "")
            {
                return new List<string> { pojNo };
            }
            return Rows("select 事件编号 from CIV_PATROL_ATT_PROJECT where 工单编号 = @p0 and (是否删除 = 0 or 是否删除 is null) order by ID", caseNo)
                .Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["事件编号"])).ToList();
        }
        #endregion

        #region 审核流转

        /// <summary>
        /// 把状态为 from 之一的工程（逗号分隔多个）改到 to，记下操作人、时间与意见
        /// </summary>
        private static Status Move(string userId, string pojNo, string[] from, string to, string opinion, string extraSet = "", params object[] extra)
        {
            string user = UserName(userId);
            if (string.IsNullOrWhiteSpace(user))
            {
                return new Status("0001", "当前用户不存在");
            }
            // Numbers are comma-separated and empty entries are dropped; if none remain the result
            // is 1001.
            List<string> pojNos = (pojNo ?? "").Split(',').Where(s => s != "").ToList();
            if (pojNos.Count == 0)
            {
                return new Status("1001", "参数有误");
            }
            try
            {
                // Every project is checked before any is updated, so one missing number or wrong
                // state leaves all of them unchanged.
                foreach (string no in pojNos)
                {
                    DataRow project = Project(no);
                    if (project == null)
                    {
                        return new Status("0002", "工程不存在：" + no);
                    }
                    if (!from.Contains(DBTool.ToString(project["工程状态"])))
                    {
                        // The message says 审核 only when the target state is 已审核.
                        return new Status("0003", "工程" + no + "的状态为" + DBTool.ToString(project["工程状态"]) + "，不能" + (to == Audited ? "审核" : "办理"));
                    }
                }
                foreach (string no in pojNos)
                {
                    // @p0 to @p3 are fixed as the number, target state, user and opinion, so
                    // extraSet placeholders start at @p4 and extra values follow in that order.
                    Execute("update CIV_PATROL_ATT_PROJECT set 工程状态 = @p1, 审批人 = @p2, 审批时间 = getdate(), 审批意见 = @p3, 更新时间 = getdate()" + extraSet +
                        " where 事件编号 = @p0 and (是否删除 = 0 or 是否删除 is null)", new object[] { no, to, user, opinion ?? "" }.Concat(extra).ToArray());
                }
            }
            catch (Exception ex)
            {
                return new Status("0004", ex.Message);
            }
            return new Status();
        }

        /// <summary>
        /// 提交：采集中的工程交给审核部门（auditDept）审核
        /// </summary>
        public static Status CommitProject(string userId, string pojNo, string auditDept)
        {
            // auditDept is bound as @p4 through the extra set clause, and the opinion is empty on
            // commit.
            return Move(userId, pojNo, new[] { Gathering }, Waiting, "", ", 审核部门 = @p4", auditDept ?? "");
        }

        public static Status ProjectOk(string userId, string pojNo, string checkInfo)
        {
            // Approval moves 待审核 to 已审核 and stores checkInfo as the opinion.
            return Move(userId, pojNo, new[] { Waiting }, Audited, checkInfo);
        }

        /// <summary>
        /// 退回：待审核的工程退回采集人
        /// </summary>
        public static Status ProjectRemove(string userId, string pojNo, string oPinion)
        {
            return Move(userId, pojNo, new[] { Waiting }, Gathering, oPinion);
        }

        /// <summary>
        /// 入库退回：已审核待入库的工程退回采集人
        /// </summary>
        public static Status ProjectRemoveWareHousing(string userId, string pojNo, string oPinion)
        {
            return Move(userId, pojNo, new[] { Audited }, Gathering, oPinion);
        }

        /// <summary>
        /// 删除工程（已入库或入库中的不删）与其采集数据
        /// </summary>
        public static Status ProjectDelete(string userId, string pojNo)
        {
            if (string.IsNullOrWhiteSpace(UserName(userId)))
            {
                return new Status("0001", "当前用户不存在");
            }
            try
            {
                DataRow project = Project(pojNo);
                if (project == null)
                {
                    return new Status("0002", "工程不存在：" + pojNo);
                }
                string state = DBTool.ToString(project["工程状态"]);
                // Projects in 入库中 or 已入库 are kept; projects in every other state may be deleted.
                if (state == Imported || state == Importing)
                {
                    return new Status("0003", "工程" + pojNo + "的状态为" + state + "，不能删除");
                }
                // Deletion only sets flags: report rows are flagged first, then the project, whose
                // 更新时间 is refreshed.
                Execute("update CIV_PATROL_ATT_REPORT set 是否删除 = 1 where ProjectID = @p0", DBTool.ToInt(project["ID"]));
                Execute("update CIV_PATROL_ATT_PROJECT set 是否删除 = 1, 更新时间 = getdate() where ID = @p0", DBTool.ToInt(project["ID"]));
            }
            catch (Exception ex)
            {
                return new Status("0004", ex.Message);
            }
            return new Status();
        }
        #endregion

        #region 导出记录

        /// <summary>
        /// 导出记录（SaveExportRecord 所记），按导出日期、窗口、导出人与关键字（系统、窗口或人）筛选，分页
        /// </summary>
        public Results<ExportRecord> GetExportRecordList(string exportTime, string operateWidget, string exportUser, string info, string pageIndex, string pageSize, string sortFields, string direction)
        {
            Results<ExportRecord> ret = new Results<ExportRecord>();
            try
            {
                List<object> values = new List<object>();
                // This is the same placeholder helper as in Filter, numbering values from @p0.
                Func<object, string> p = v => { values.Add(v); return "@p" + (values.Count - 1); };
                string sql = "select * from EXPORT_RECORD where 1 = 1";
                if (!string.IsNullOrWhiteSpace(exportTime))
                {
                    DateTime day = Convert.ToDateTime(exportTime).Date;
                    // A date selects the whole day, from its midnight up to but not including the
                    // next midnight.
                    sql += " and ExportDate >= " + p(day.ToString("yyyy-MM-dd")) + " and ExportDate < " + p(day.AddDays(1).ToString("yyyy-MM-dd"));
                }
                if (!string.IsNullOrWhiteSpace(operateWidget))
                {
                    sql += " and WidgetName = " + p(operateWidget);
                }
                if (!string.IsNullOrWhiteSpace(exportUser))
                {
                    sql += " and UserName = " + p(exportUser);
                }
                if (!string.IsNullOrWhiteSpace(info))
                {
                    // The keyword is bound once, and its placeholder, the last one added, is
                    // reused for all three columns.
                    sql += " and (SystemName like " + p("%" + info + "%") + " or WidgetName like @p" + (values.Count - 1) + " or UserName like @p" + (values.Count - 1) + ")";
                }
                string[] sortable = { "ID", "UserID", "UserName", "SystemName", "WidgetName", "ExportDate", "ServerIP" };
                // Only the listed column names reach order by, and anything else sorts by
                // ExportDate; the order is ascending only for asc in any case, otherwise
                // descending, with ID descending as the tie-breaker.
                string sort = sortable.Contains(sortFields) ? sortFields : "ExportDate";
                sql += " order by " + sort + (string.Equals(direction, "asc", StringComparison.OrdinalIgnoreCase) ? " asc" : " desc") + ", ID desc";
                DataTable all = Rows(sql, values.ToArray());
                int size = 0, index = 0;
                int.TryParse(pageSize, out size);
                int.TryParse(pageIndex, out index);
                IEnumerable<DataRow> rows = all.Rows.Cast<DataRow>();
                // Paging works as in List: it is applied in memory only when both numbers are
                // positive.
                if (size > 0 && index > 0)
                {
                    rows = rows.Skip(size * (index - 1)).Take(size);
                }
                ret.getMe = rows.Select(r => new ExportRecord
                {
                    id = DBTool.ToString(r["ID"]),
                    userID = DBTool.ToString(r["UserID"]),
                    userName = DBTool.ToString(r["UserName"]),
                    systemName = DBTool.ToString(r["SystemName"]),
                    widgetName = DBTool.ToString(r["WidgetName"]),
                    exportDate = DBTool.ToString(r["ExportDate"]),
                    serverIP = DBTool.ToString(r["ServerIP"])
                }).ToList();
                ret.totalRcdNum = all.Rows.Count;
                ret.currentPageIndex = index;
            }
            catch (Exception ex)
            {
                // Failures here use the code EX1001 rather than 0004.
                ret.say.statusCode = "EX1001";
                ret.say.errMsg = "获取导出记录失败：" + ex.Message;
            }
            return ret;
        }
        #endregion
    }
}
