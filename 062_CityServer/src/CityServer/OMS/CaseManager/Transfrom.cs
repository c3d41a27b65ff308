/*
 * Rewrites coordinates stored as text in workflow database columns by passing every x,y pair
 * through CoordTrans.Convert and writing the result back. QueryTransTasks builds the task list
 * from the built-in InnerTasks array plus configured form fields whose shape is listed in
 * FieldShapeAndTypes, and keeps only tasks whose table is a user table on the server. Execute
 * counts and then reads the rows of each task, converts each field through TransRecord (which
 * parses text formats and hands geometry objects to TransGeometry) or through its own xyPair
 * branch, and updates each row in its own transaction. The static flags TestMode and PendingAbort
 * are shared: the first turns commits into rollbacks, the second is cleared when Execute starts
 * and stops it when set during a run.
 */
namespace CityServer.OMS.CaseManager
{
    using CityServer.Lawer;
    using MapGIS.WMC;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.IO;
    using System.Json;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// 数据转换
    /// </summary>
    public static class Transfrom
    {
        #region 成员

        /// <summary>
        /// 内置转换任务列表
        /// </summary>
        public static TransTask[] InnerTasks = new TransTask[] 
        {
            #region 巡检

            #region 已完成

            new TransTask("巡检", "CIV_PATROL_AREA", "AreaPolygon, PathPolygon", "geometry|", "巡检分区"),
            new TransTask("巡检", "CIV_PATROL_KEYPOINT", "Geometry", "geometry*", "关键点"),
            new TransTask("巡检", "CIV_PATROL_PLAN_POINT", "Position", "geometry*", "计划点"),
            new TransTask("巡检", "CIV_PATROL_TASK_POINT", "Position, Geom", "geometry|", "任务点"),
            new TransTask("巡检", "EVENTINFO", "PATROLPOSITION", "geometry*", "事件点", primaryField: "EVENT_ID"),
            new TransTask("巡检", "PATROL_EQUIPS", "EQUIP_POS", "geometry|*", "设备点"),
            new TransTask("巡检", "PATROL_FBRESULTS", "FB_VALUE", "geometry*", "反馈点", "FB_DESC = 'POSITION'", "FB_RESULTID"),
            new TransTask("巡检", "PATROLHISTORY", "TRACESTR", "trace", "巡检轨迹", primaryField: "PATROLERID, PATROLTIME"),
            new TransTask("巡检", "PATROLHISTORY", "LASTX, LASTY", "xyPair", "末点位置", primaryField: "PATROLERID, PATROLTIME"),
            new TransTask("巡检", "CallCenter_Feedback", "Position", "geometry*", "热线工单反馈表"),
            new TransTask("巡检", "PATROL_PLANAREA", "AREARANGE", "geometry*", "老版巡检计划分区"),
            new TransTask("巡检", "PATROL_PLANPATH", "PATHRANGE, PATHPOLY", "geometry*", "老版巡检计划路径"),
            new TransTask("巡检", "PATROLPOSITON", "PATROLPOSITION", "geometry*", "人员实时位置表", primaryField: "PATROLERID"),
            new TransTask("巡检", "PATROLSTATISTICS", "前一坐标", "geometry*", "巡线里程统计表"),
            new TransTask("巡检", "CIV_GC_EFFECTEDUSER_SX", "Position", "geometry*", "示例高层巡检用户表"),

            #endregion

            #endregion

            #region 检漏

            #region 已完成

            new TransTask("检漏", "JIANLOUDETAIL", "坐标", "geometry*", "漏点位置", primaryField: "EVENT_ID"),
            new TransTask("检漏", "SX_LEAK_PLAN_KEYPOINT", "Position", "geometry*", "计划关键点"),
            new TransTask("检漏", "SX_LEAK_PLAN_REG_LINE", "AreaRange", "geometry*", "计划线路"),
            new TransTask("检漏", "SX_LEAK_PLAN_REG_LINE_SUB", "AreaRange", "geometry*", "计划线路"),
            new TransTask("检漏", "SX_LEAK_TASK_POINT", "Position", "geometry*", "任务点"),
            
            #endregion

            #endregion

            #region 工单

            #region 已完成

            new TransTask("工单", "SX_QXGD_GD", "坐标", "geometry*", "工单位置"),
            new TransTask("工单", "SX_REPAIR_FBINFO", "Position", "geometry*", "维修反馈位置"),
            new TransTask("工单", "SX_REPAIR_ODER", "坐标", "geometry*", "维修工单位置"),

            #endregion

            #endregion

            #region BS

            #region 已完成

            new TransTask("BS", "DYNAMICPAINTING", "GRAPHICS", "graphics", "动态标绘"),

            #endregion

            #endregion
        };

        /// <summary>
        /// 形态与类型对应表
        /// </summary>
        public static string[] FieldShapeAndTypes = new string[]
        {
            "设备选择|geometry*", "坐标控件|geometry*", "区域控件|geometry*", "路径控件|geometry*"
        };

        /// <summary>
        /// 测试模式标记 - 如果为 true 则只转换, 不提交到数据库
        /// </summary>
        public static bool TestMode = false;

        /// <summary>
        /// 是否正在等待终止
        /// </summary>
        public static bool PendingAbort = false;

        #endregion

        #region 方法

        /// <summary>
        /// 查询转换任务列表
        /// </summary>
        /// <returns>任务列表</returns>
        public static List<TransTask> QueryTransTasks()
        {
            // The built-in tasks go in first, so configured tasks follow them in the returned
            // list, and the same table can appear more than once, each time with its own field.
            var result = new List<TransTask>();

            // 追加内置的任务
            result.AddRange(InnerTasks);

            //  流程库连接
            using (var con = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                // One open connection serves both catalog queries below; each reader is disposed
                // before the next command runs, so they never overlap on it.
                con.Open();

                using (var cmd = con.CreateCommand())
                {
                    #region 获取【数据字典表】中存在的任务列表
                    // The inner join with information_schema.columns keeps only configuration rows
                    // whose table and column really exist in this database, so no task is built
                    // for a missing column; rows come back in display order.
                    cmd.CommandText = "select 工单表字段配置表.表名, 工单表字段配置表.字段名 from 工单表字段配置表\n";
                    cmd.CommandText += "  inner join information_schema.columns on 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME\n";
                    cmd.CommandText += "where 工单表字段配置表.形态 = @形态\n";
                    cmd.CommandText += "order by 工单表字段配置表.显示顺序\n";
                    // A single parameter is created once and only its Value changes per shape, so
                    // the same command text is executed once for each entry of FieldShapeAndTypes.
                    SqlParameter pt = cmd.Parameters.AddWithValue("@形态", "");
                    foreach (string factShapeAndType in FieldShapeAndTypes)
                    {
                        // 提取 factShapeAndType 的形态和类型
                        string fact = factShapeAndType.Split('|')[0];
                        // Each entry is "shape|type", e.g. "坐标控件|geometry*" gives fact = "坐标控件"
                        // and type = "geometry*"; the shape filters the configuration rows and the
                        // type becomes the TransRecord format of every task found for it.
                        string type = factShapeAndType.Split('|')[1];

                        // 查询形态对应的任务
                        pt.Value = fact;
                        // Each ExecuteReader runs the command with the current parameter value,
                        // and the reader is closed before the next shape is queried.
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The shape takes the place the built-in tasks use for their group
                                // name, and no extra filter or key list is passed here.
                                result.Add(new TransTask(fact, Convert.ToString(reader["表名"]), Convert.ToString(reader["字段名"]), type));
                            }
                        }
                    }
                    #endregion
                }

                #region 获取服务器的全部的有数据的表
                var tableRows = new Dictionary<string, int>();
                using (var cmd = con.CreateCommand())
                {
                    // Reads one row count per user table from the catalog: xType 'U ' selects user
                    // tables, and indid < 2 takes only the heap (0) or clustered index (1) entry,
                    // which holds the table's row count, so each table appears once.
                    cmd.CommandText = "SELECT object_name(i.id) Name, rows\n";
                    cmd.CommandText += "FROM sysindexes i INNER JOIN sysObjects o\n";
                    cmd.CommandText += "  ON (o.id = i.id AND o.xType = 'U ')\n";
                    cmd.CommandText += "WHERE indid < 2\n";
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Names are upper-cased so the lookup below ignores case;
                            // Dictionary.Add throws if two user tables share a name after
                            // upper-casing.
                            tableRows.Add(Convert.ToString(reader["Name"]).ToUpper(), Convert.ToInt32(reader["rows"]));
                        }
                    }
                }
                #endregion

                #region 筛选出有实际数据的任务
                // Collects the tasks whose table is not in the row-count list; they are removed
                // after this loop because a List cannot be changed while foreach walks it.
                var notEmptyTasks = new List<TransTask>();
                foreach (var task in result)
                {
                    // A task whose table is found keeps its place and gets that table's total row
                    // count, e.g. a table of 1200 rows gives Count = 1200 even if few rows hold
                    // coordinates; Execute later replaces it with the non-null count.
                    if (!tableRows.ContainsKey(task.TableName.ToUpper()))
                    {
                        notEmptyTasks.Add(task);
                    }
                    else
                        task.Count = tableRows[task.TableName.ToUpper()];
                }
                foreach (var notEmptyTask in notEmptyTasks)
                    result.Remove(notEmptyTask);
                #endregion

                // Tasks on tables with zero rows stay in the result; only tables absent from the
                // catalog list are left out.
                return result;
            }
        }

        /// <summary>
        /// Converts the given tasks in order and returns true when all were processed, or false as
        /// soon as PendingAbort is seen between tasks; per-row failures are written to errorWriter
        /// and do not stop the run, and one timing line per task goes to logWriter.
        /// </summary>
        public static bool Execute(List<TransTask> tasks, TextWriter errorWriter, TextWriter logWriter)
        {
            // 清除终止标志
            PendingAbort = false;

            using (var con = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            // The records are updated on a connection of their own: the reader holds con while they are read.
            using (var updateCon = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                con.Open();
                updateCon.Open();
                using (var cmd = con.CreateCommand())
                {
                    // 0 means no command timeout, so counting or reading a large table is never
                    // cut off.
                    cmd.CommandTimeout = 0;

                    // 统计转换条数
                    int total = 0;
                    // First pass: only counts the rows each task will touch, storing them in
                    // task.Count and summing them into total, before any row is changed.
                    foreach (TransTask task in tasks)
                    {
                        if (PendingAbort)
                            return false;

                        // 解析主键列表
                        string pfs = task.PrimaryField;
                        // Without a key list the column ID is the key; "PATROLERID, PATROLTIME"
                        // becomes the two keys PATROLERID and PATROLTIME after split and trim.
                        if (string.IsNullOrEmpty(pfs))
                            pfs = "ID";
                        var pfList = new List<string>();
                        foreach (string pf in pfs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                            pfList.Add(pf.Trim());

                        // 解析字段列表
                        var fieldList = new List<string>();
                        foreach (string field in task.FieldName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                            fieldList.Add(field.Trim());
                        // Each field gets an "is not null" test and the tests are joined with and,
                        // so a row is counted and later read only when all listed fields hold a
                        // value; e.g. "Position, Geom" gives "(Position is not null) and (Geom is
                        // not null)".
                        var clause = new List<string>();
                        foreach (string field in fieldList)
                            clause.Add(string.Format("({0} is not null)", field));

                        // 获取数据量
                        cmd.CommandText = string.Format("select count(0) from {1} with(nolock) where {2}", string.Join(", ", fieldList.ToArray()), task.TableName, string.Join(" and ", clause.ToArray()));
                        // The task's own filter is appended with and, e.g. PATROL_FBRESULTS adds
                        // FB_DESC = 'POSITION' so only position feedback rows are counted.
                        if (!string.IsNullOrEmpty(task.Clause))
                            cmd.CommandText += " and " + task.Clause;
                        // The non-null count overwrites the table row count QueryTransTasks
                        // stored, so Count now matches the rows the second pass will read.
                        task.Count = Convert.ToInt32(cmd.ExecuteScalar());
                        total += task.Count;
                    }

                    // count tallies rows handled across all tasks, including the counted rows of
                    // xyPair tasks skipped below.
                    int count = 0;
                    foreach (TransTask task in tasks)
                    {
                        if (PendingAbort)
                            return false;

                        // 解析主键列表
                        string pfs = task.PrimaryField;
                        // The key, field and filter parsing repeats the first pass exactly, so the
                        // rows read here are selected by the same where clause that was counted.
                        if (string.IsNullOrEmpty(pfs))
                            pfs = "ID";
                        var pfList = new List<string>();
                        foreach (string pf in pfs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                            pfList.Add(pf.Trim());

                        // 解析字段列表
                        var fieldList = new List<string>();
                        foreach (string field in task.FieldName.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                            fieldList.Add(field.Trim());
                        var clause = new List<string>();
                        foreach (string field in fieldList)
                            clause.Add(string.Format("({0} is not null)", field));

                        // xyPair needs exactly two fields, the first taken as x and the second as
                        // y; otherwise the whole task is skipped with one error line.
                        if (task.Type == "xyPair" && fieldList.Count != 2)
                        {
                            count += task.Count;
                            errorWriter.WriteLine(string.Format("{0}({1}): {2}", task.TableName, string.Join(", ", fieldList.ToArray()), "字段数不为 2, 无法确定 x,y 坐标字段"));
                            continue;
                        }

                        // 查询数据
                        cmd.CommandText = string.Format("select {0}, {1} from {2} with(nolock) where {3}", pfs, string.Join(", ", fieldList.ToArray()), task.TableName, string.Join(" and ", clause.ToArray()));
                        if (!string.IsNullOrEmpty(task.Clause))
                            cmd.CommandText += " and " + task.Clause;

                        // Updates and their transactions run on updateCon while this reader is
                        // still open on con.
                        using (var reader = cmd.ExecuteReader())
                        {
                            // sc counts rows read for this task only and feeds the log line.
                            Stopwatch sw = Stopwatch.StartNew();
                            int sc = 0;
                            while (reader.Read())
                            {
                                // Abort is checked per row; breaking leaves the rest of this table
                                // untouched, still writes the log line, and the outer loop then
                                // returns false.
                                if (PendingAbort)
                                {
                                    break;
                                }
                                sc++;
                                count++;
                                var pse = new Dictionary<string, object>();
                                var fse = new Dictionary<string, object>();
                                foreach (string pf in pfList)
                                    pse.Add(pf, reader[pf]);
                                var temp = new List<string>();
                                foreach (string pf in pfList)
                                    temp.Add(string.Format("{0}={1}", pf, Convert.ToString(pse[pf])));
                                // psInfo renders the keys as e.g. "ID=42" or
                                // "PATROLERID=5,PATROLTIME=..." and tags every error line written
                                // for this row.
                                string psInfo = string.Join(",", temp.ToArray());
                                if (task.Type == "xyPair")
                                {
                                    try
                                    {
                                        object v1 = reader[fieldList[0]];
                                        object v2 = reader[fieldList[1]];
                                        // The where clause already excludes rows with either field
                                        // null, so both values are normally present; a row with
                                        // only one of them null is reported and skipped.
                                        if (v1 != DBNull.Value || v2 != DBNull.Value)
                                        {
                                            if (v1 == DBNull.Value || v2 == DBNull.Value)
                                                throw new Exception(string.Format("({0}, {1}) 两个字段值其中一个为空", fieldList[0], fieldList[1]));
                                            double dv1 = Convert.ToDouble(v1);
                                            double dv2 = Convert.ToDouble(v2);
                                            // A point at (0,0) is taken as no position: continue
                                            // skips the update for this row entirely.
                                            if (dv1 == 0 && dv2 == 0)
                                                continue;
                                            // The converted values are stored in fse under their
                                            // field names and become the update parameters named
                                            // after those fields.
                                            CoordTrans.Convert(dv1, dv2, out dv1, out dv2);
                                            fse.Add(fieldList[0], dv1);
                                            fse.Add(fieldList[1], dv2);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any failure in this branch, such as a value that does
                                        // not convert to double, is logged and the row is skipped
                                        // without an update.
                                        errorWriter.WriteLine(string.Format("{0},{1}: {2}", task.TableName, psInfo, ex.Message));
                                        continue;
                                    }
                                }
                                else
                                {
                                    foreach (string field in fieldList)
                                    {
                                        // Each field is read as text; an empty value is written
                                        // back as is, since there is nothing to convert.
                                        string tfv = Convert.ToString(reader[field]);
                                        if (string.IsNullOrEmpty(tfv))
                                        {
                                            fse.Add(field, tfv);
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // TransRecord picks the format by task.Type; if it
                                                // throws, the original text is kept for this field
                                                // and the row is still updated with the other
                                                // fields' results.
                                                fse.Add(field, TransRecord(task.Type, tfv));
                                            }
                                            catch (Exception ex)
                                            {
                                                fse.Add(field, tfv);
                                                errorWriter.WriteLine(string.Format("{0},{1},{2}={3}: {4}", task.TableName, psInfo, field, tfv, ex.Message));
                                            }
                                        }
                                    }
                                }

                                // 更新数据
                                using (SqlTransaction trans = updateCon.BeginTransaction())
                                {
                                    // Each row gets its own transaction on updateCon, so a failed
                                    // or rolled-back row does not undo rows already committed.
                                    using(var cmd2 = updateCon.CreateCommand())
                                    {
                                        var kvp = new List<string>();
                                        foreach (string field in fieldList)
                                            kvp.Add(string.Format("{0} = @{0}", field));
                                        var pk = new List<string>();
                                        foreach (string pf in pfList)
                                            pk.Add(string.Format("{0} = @{0}", pf));
                                        cmd2.CommandTimeout = 0;
                                        cmd2.Transaction = trans;
                                        // Builds e.g. "update CIV_PATROL_KEYPOINT set Geometry =
                                        // @Geometry where ID = @ID"; values go in as parameters,
                                        // while table and column names come from the task text.
                                        cmd2.CommandText = string.Format("update {0} set {1} where {2}", task.TableName, string.Join(",", kvp.ToArray()), string.Join(" and ", pk.ToArray()));
                                        foreach (string field in fieldList)
                                            Access.AddSqlParameter(cmd2, "@" + field, fse[field]);
                                        foreach (string pf in pfList)
                                            Access.AddSqlParameter(cmd2, "@" + pf, pse[pf]);
                                        try
                                        {
                                            // The update must touch exactly one row: zero means
                                            // the key no longer matches, more than one means the
                                            // key is not unique, and both cases are logged and
                                            // rolled back.
                                            int rows = cmd2.ExecuteNonQuery();
                                            if (rows < 1)
                                            {
                                                errorWriter.WriteLine(string.Format("{0},{1}: 数据更新失败", task.TableName, psInfo));
                                                trans.Rollback();
                                                continue;
                                            }
                                            else if (rows > 1)
                                            {
                                                errorWriter.WriteLine(string.Format("{0},{1}: 主键存在重复 ({2}), 已回滚此项", task.TableName, psInfo, rows));
                                                trans.Rollback();
                                                continue;
                                            }
                                            else
                                            {
                                                // In TestMode a successful update is rolled back, so
                                                // a whole run can be tried without changing stored
                                                // data.
                                                if (TestMode)
                                                    trans.Rollback();
                                                else
                                                    trans.Commit();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // An exception from the update is logged and the loop
                                            // moves on; the transaction is disposed at the end of
                                            // its using block, and an uncommitted SqlTransaction
                                            // is rolled back when disposed.
                                            errorWriter.WriteLine(string.Format("{0},{1}: 数据更新失败 - {2}", task.TableName, psInfo, ex.Message));
                                            continue;
                                        }                                        
                                    }
                                }
                            }
                            sw.Stop();
                            // Writes the table, rows read, total time and per-row average; e.g.
                            // 200 rows in 500 ms logs an average of 2.500 ms.
                            logWriter.WriteLine(string.Format("{0}: 已转换 {1}, 总耗时 {2:F3} ms, 平均耗时 {3:F3} ms", task.TableName, sc, sw.Elapsed.TotalMilliseconds, sw.Elapsed.TotalMilliseconds / sc));
                        }
                    }
                    // Reached only when every task's reader ran to its end without PendingAbort
                    // being set.
                    return true;
                }
            }
        }

        /// <summary>
        /// 几何对象转换
        /// </summary>
        /// <param name="geometry">几何对象</param>
        /// <returns>转换后的几何对象</returns>
        /// <exception cref="NotSupportedException">不支持的 Geometry 类型</exception>
        public static Geometry TransGeometry(Geometry geometry)
        {
            // Dispatches on the geometry's Type string and changes the coordinates on the object
            // itself, which is then returned, so callers get back the same instance they passed
            // in.
            switch (geometry.Type)
            {
                case "civGeometryPoint":
                    {
                        MapPoint point = geometry as MapPoint;
                        // A point at (0,0) counts as unset and is left as is; only points with
                        // some non-zero coordinate are converted.
                        if (point.x != 0 || point.y != 0)
                            CoordTrans.Convert(point.x, point.y, out point.x, out point.y);
                        return point;
                    }
                case "civGeometryMultipoint":
                    {
                        Multipoint multipoint = geometry as Multipoint;
                        // Each vertex is checked on its own, so a (0,0) vertex stays where it is
                        // while the others move.
                        foreach (var p in multipoint.points)
                        {
                            if (p.x != 0 || p.y != 0)
                                CoordTrans.Convert(p.x, p.y, out p.x, out p.y);
                        }
                        return multipoint;
                    }
                case "civGeometryPolyline":
                    {
                        Polyline polyline = geometry as Polyline;
                        // Polylines and polygons walk every vertex of every path or ring with the
                        // same (0,0) rule.
                        foreach (var path in polyline.paths)
                        {
                            foreach (var point in path)
                            {
                                if (point.x != 0 || point.y != 0)
                                    CoordTrans.Convert(point.x, point.y, out point.x, out point.y);
                            }
                        }
                        return polyline;
                    }
                case "civGeometryPolygon":
                    {
                        Polygon polygon = geometry as Polygon;
                        foreach (var ring in polygon.rings)
                        {
                            foreach (var point in ring)
                            {
                                if (point.x != 0 || point.y != 0)
                                    CoordTrans.Convert(point.x, point.y, out point.x, out point.y);
                            }
                        }
                        return polygon;
                    }
                case "civGeometryEnvelope":
                    {
                        Extent extent = geometry as Extent;
                        // The two corners are converted as separate points; the extent is skipped
                        // only when all four values are 0, so a corner at (0,0) is still converted
                        // if the other is not.
                        if (extent.xmin != 0 || extent.ymin != 0 || extent.xmax != 0 || extent.ymax != 0)
                        {
                            CoordTrans.Convert(extent.xmin, extent.ymin, out extent.xmin, out extent.ymin);
                            CoordTrans.Convert(extent.xmax, extent.ymax, out extent.xmax, out extent.ymax);
                        }
                        return extent;
                    }
                case "civGeometryCircle":
                    {
                        Circle circle = geometry as Circle;
                        // Only the circle's x and y are converted here.
                        if (circle.x != 0 || circle.y != 0)
                            CoordTrans.Convert(circle.x, circle.y, out circle.x, out circle.y);
                        return circle;
                    }
                default:
                    // Any other Type string throws; TransRecord lets this propagate, and Execute
                    // catches it per field and keeps the original text.
                    throw new NotSupportedException("不支持的 Geometry 类型: " + geometry.Type);
            }
        }

        /// <summary>
        /// 记录转换
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="value">文本</param>
        /// <returns>值</returns>
        /// <exception cref="NotSupportedException">转换字段值出错 - 不支持的类型</exception>
        public static string TransRecord(string type, string value)
        {
            // Null and empty text come back unchanged, which also covers empty parts from
            // splitting, e.g. "A**B" under geometry* keeps its empty middle part.
            if (string.IsNullOrEmpty(value))
                return value;

            switch (type)
            {
                case "geometry":
                    {
                        // Text with no brace is not JSON and is treated as a plain "x,y" pair;
                        // JSON text is parsed into a Geometry, converted and serialized again.
                        if (value.IndexOf('{') < 0)
                            return TransRecord("x,y", value);
                        return TransGeometry(Geometry.fromJson(JsonObject.Parse(value))).toJson().ToString();
                    }
                case "geometry*":
                    {
                        // <geometry>*<geometry>*<geometry>...
                        string sep1 = "*";
                        var tempStrings1 = new List<string>();
                        // StringSplitOptions.None keeps empty parts so joining with the same
                        // separator restores the original layout, e.g. "P1*P2" becomes the
                        // converted P1 and P2 joined by "*".
                        string[] ss1 = value.Split(new string[] { sep1 }, StringSplitOptions.None);
                        foreach (string s1 in ss1)
                            tempStrings1.Add(TransRecord("geometry", s1));
                        return string.Join(sep1, tempStrings1.ToArray());
                    }
                case "geometry|":
                    {
                        // <geometry>|<geometry>...
                        string sep2 = "|";
                        var tempStrings2 = new List<string>();
                        string[] ss2 = value.Split(new string[] { sep2 }, StringSplitOptions.None);
                        foreach (string s2 in ss2)
                            tempStrings2.Add(TransRecord("geometry", s2));
                        return string.Join(sep2, tempStrings2.ToArray());
                    }
                case "geometry|*":
                    {
                        // <geometry>*<geometry>*...|<geometry>*<geometry>...
                        string sep3 = "|";
                        var tempStrings3 = new List<string>();
                        // The outer split is on "|" and each part is a "*" list, e.g. "A*B|C" runs
                        // geometry* on "A*B" and on "C".
                        string[] ss3 = value.Split(new string[] { sep3 }, StringSplitOptions.None);
                        foreach (string s3 in ss3)
                            tempStrings3.Add(TransRecord("geometry*", s3));
                        return string.Join(sep3, tempStrings3.ToArray());
                    }
                case "trace":
                    {
                        // id,x,y|id,x,y|...
                        var tempStrings4 = new List<string>();
                        string[] ss4 = value.Split(new char[] { '|' });
                        foreach (string s4 in ss4)
                        {
                            if (string.IsNullOrEmpty(s4))
                            {
                                tempStrings4.Add(s4);
                                continue;
                            }
                            // A segment is converted only when it has at least three commas; x
                            // lies between the first and second comma and y between the second and
                            // third. Example "7,100,200,t": pos1 = 1, pos2 = 5, pos3 = 9, so x =
                            // "100" and y = "200".
                            int pos1 = s4.IndexOf(',', 0);
                            int pos2 = s4.IndexOf(',', pos1 + 1);
                            int pos3 = s4.IndexOf(',', pos2 + 1);
                            // A segment with fewer than three commas, e.g. "7,100,200", is copied
                            // unchanged.
                            if (pos1 < 0 || pos2 < 0 || pos3 < 0)
                            {
                                tempStrings4.Add(s4);
                                continue;
                            }
                            // double.Parse uses the current culture and throws on non-numeric
                            // text, which fails the whole field in Execute.
                            double x = double.Parse(s4.Substring(pos1 + 1, pos2 - pos1 - 1));
                            double y = double.Parse(s4.Substring(pos2 + 1, pos3 - pos2 - 1));
                            // A (0,0) pair is kept as written rather than converted.
                            if (x == 0 && y == 0)
                            {
                                tempStrings4.Add(s4);
                                continue;
                            }
                            CoordTrans.Convert(x, y, out x, out y);
                            // y is replaced before x because y lies after x, so pos1 and pos2 stay
                            // valid for the x replacement; the leading id and the text after the
                            // third comma are kept.
                            string temp = s4.Remove(pos2 + 1, pos3 - pos2 - 1).Insert(pos2 + 1, y.ToString()).Remove(pos1 + 1, pos2 - pos1 - 1).Insert(pos1 + 1, x.ToString());
                            tempStrings4.Add(temp);
                        }
                        return string.Join("|", tempStrings4.ToArray());
                    }
                case "x,y":
                    {
                        // Only the first two parts are used; further parts are dropped, e.g.
                        // "1,2,3" comes back as the converted "x,y" alone.
                        string[] xy = value.Split(new char[] { ',' });
                        if (xy.Length < 2)
                            throw new NotSupportedException("坐标格式不正确");

                        double x = double.Parse(xy[0]);
                        double y = double.Parse(xy[1]);
                        if (x == 0 && y == 0)
                        {
                            return value;
                        }
                        CoordTrans.Convert(x, y, out x, out y);
                        return string.Format("{0},{1}", x, y);
                    }
                case "graphics":
                    {
                        // { geometry: {Geom Value}, style: {...} }
                        JsonProperty prop = JsonProperty.Parse(value);
                        // The text must be a JSON array of graphic items; anything else throws.
                        if (!prop.IsArray)
                            throw new NotSupportedException("graphics 类型图元应为 Json 数组");
                        foreach (var item in prop)
                        {
                            // Items that are not objects or lack an object geometry property are
                            // left as is; the rest get their geometry converted and put back into
                            // the item before the whole array is serialized again.
                            if (!item.IsJsonObject || !item.HasProperty("geometry") || !item["geometry"].IsJsonObject)
                                continue;
                            item["geometry"] = TransGeometry(Geometry.fromJson(item["geometry"] as JsonObject)).toJson();
                        }
                        return prop.ToString();
                    }
                default:
                    // Any type not listed, including "xyPair", which Execute handles itself,
                    // throws NotSupportedException.
                    throw new NotSupportedException("不支持的图元文本类型");
            }
        }

        #endregion
    }
}
