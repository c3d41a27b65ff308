/*
 * Reads and pages the raw water-balance figures by kind. It seeds one empty row of each kind per
 * area for the current month, and sums the figures per area and month into a balance row that
 * GetBalanceCalcShowData reads back. It also lists the GIS pipe networks' edge and node classes,
 * and counts each class's features made or changed per day. BalanceRows builds the filtered query,
 * BalancePage pages the rows and fills the fields every kind shares, and each Get method adds its
 * kind's own fields through a map delegate. On the network side, GdbName finds the GIS database,
 * NetworkClasses reads MPDB_NCLS and MPDB_FCLS, and ClassList shapes the rows for the four list
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;
using CityServer.SCADAServer.supportClasses;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// The water balance's raw figures by area and month (CIV_BALANCE_RAW, one row a figure of a kind: 供水,
    /// 计量, 漏失, 表具误差, 其他损失), their sums into the areas' monthly balance (CIV_DMA_WATER_BALANCE), and the GIS
    /// database's pipe networks: their line (MNE) and point (MNN) classes and the features changed by day.
    /// </summary>
    public partial class REST
    {
        #region 水平衡原始数据

        /// <summary>
        /// The five values of 分类 in CIV_BALANCE_RAW. InsertInitStaticData makes one row of each per
        /// area and month. A kind added here is seeded but not summed, since CalcBalanceRawData
        /// names the kinds it adds up one by one.
        /// </summary>
        private static readonly string[] BalanceKinds = { "供水", "计量", "漏失", "表具误差", "其他损失" };

        /// <summary>
        /// The raw figures of a kind, of the area named and month (yyyy-MM) and type when given, a page of them.
        /// </summary>
        private static List<DataRow> BalanceRows(string kind, string areaName, string time, string type, out string errMsg)
        {
            // @kind is always bound. Each other filter adds its clause and its parameter together,
            // and only when it is non-blank, so the parameter list always matches the placeholders
            // appended to where.
            var ps = new List<SqlParameter> { new SqlParameter("@kind", kind) };
            string where = "";
            if (!string.IsNullOrWhiteSpace(areaName))
            {
                where += " and 区域名称 = @area";
                ps.Add(new SqlParameter("@area", areaName));
            }
            if (!string.IsNullOrWhiteSpace(time))
            {
                where += " and 年月 = @month";
                // A time that parses is cut to yyyy-MM, so a full date or a date and time matches
                // the month column 年月. A time that does not parse is compared exactly as given.
                ps.Add(new SqlParameter("@month", DateTime.TryParse(time, out DateTime t) ? t.ToString("yyyy-MM") : time));
            }
            if (!string.IsNullOrWhiteSpace(type))
            {
                where += " and 类型 = @type";
                ps.Add(new SqlParameter("@type", type));
            }
            // Rows are ordered by month, then area, then ID, and BalancePage cuts its pages in
            // that order.
            DataTable dt = DmaQuery("select * from CIV_BALANCE_RAW where 分类 = @kind" + where + " order by 年月,区域名称,ID", ps, out errMsg);
            // A failed query gives an empty list, with the reason left in errMsg for BalancePage
            // to report.
            return dt == null ? new List<DataRow>() : dt.Rows.Cast<DataRow>().ToList();
        }

        /// <summary>
        /// Shared pager for the Get methods. The map delegate builds the object for the kind, then
        /// this method sets the columns every kind has (ID, area, note, month and last change), so
        /// map does not need to set them.
        /// </summary>
        private static Results<T> BalancePage<T>(List<DataRow> rows, string errMsg, int pageSize, int pageIndex, Func<DataRow, int, T> map) where T : BlanceOriginalWater
        {
            Results<T> rs = new Results<T>();
            // A query error wins over any rows: the result carries status 1002 with no total, no
            // page index and no items.
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // totalRcdNum counts every matching row, not just the rows on the page.
            rs.totalRcdNum = rows.Count;
            rs.currentPageIndex = pageIndex;
            // Paging needs both pageSize and pageIndex above zero, otherwise every row is
            // returned. With pageSize 10 and pageIndex 3, the zero-based rows 20 to 29 are taken.
            IEnumerable<DataRow> page = pageSize > 0 && pageIndex > 0 ? rows.Skip(pageSize * (pageIndex - 1)).Take(pageSize) : rows;
            // first is the offset of the page's first row, so serialNumber keeps counting across
            // pages. In the example above the first item gets 21 and the last gets 30.
            int first = pageSize > 0 && pageIndex > 0 ? pageSize * (pageIndex - 1) : 0;
            rs.getMe = page.Select((r, i) =>
            {
                T item = map(r, i);
                // These shared fields are set after map has run, so they override anything map put
                // in them.
                item.serialNumber = first + i + 1;
                item.ID = DBTool.ToInt(r["ID"]);
                item.areaName = DBTool.ToString(r["区域名称"]);
                item.description = DBTool.ToString(r["说明"]);
                item.yearMonth = DBTool.ToString(r["年月"]);
                item.lasttime = DBTool.ToDateString(r["最后修改时间"]);
                item.lastPerson = DBTool.ToString(r["最后修改人"]);
                return item;
            }).ToList();
            return rs;
        }

        public Results<WaterSupply> GetWaterSupply(string areaName, string type, string time, int pageSize, int pageIndex)
        {
            List<DataRow> rows = BalanceRows("供水", areaName, time, type, out string errMsg);
            // Supply rows add their 类型 and the 水量 amount as allSupplyValue.
            return BalancePage(rows, errMsg, pageSize, pageIndex, (r, i) => new WaterSupply { type = DBTool.ToString(r["类型"]), allSupplyValue = DBTool.ToFloat(r["水量"]) });
        }

        public Results<WaterMeasure> GetWaterMeasure(string areaName, string billingType, string meteringType, string time, int pageSize, int pageIndex)
        {
            // Metered rows are filtered on 计费类型 and 计量类型 in memory after the query, so totalRcdNum
            // counts only the rows that pass both filters. No type is passed to the SQL.
            List<DataRow> rows = BalanceRows("计量", areaName, time, null, out string errMsg)
                .Where(r => (string.IsNullOrWhiteSpace(billingType) || DBTool.ToString(r["计费类型"]) == billingType) && (string.IsNullOrWhiteSpace(meteringType) || DBTool.ToString(r["计量类型"]) == meteringType)).ToList();
            return BalancePage(rows, errMsg, pageSize, pageIndex, (r, i) => new WaterMeasure
            {
                waterYield = DBTool.ToFloat(r["水量"]), billingType = DBTool.ToString(r["计费类型"]), meteringType = DBTool.ToString(r["计量类型"]),
                createTime = DBTool.ToDateString(r["创建时间"]), createPerson = DBTool.ToString(r["创建人"])
            });
        }

        public Results<WaterLeakage> GetWaterLeakage(string areaName, string type, string time, int pageSize, int pageIndex)
        {
            // Leakage rows use 损失水量 as their amount, not 水量.
            List<DataRow> rows = BalanceRows("漏失", areaName, time, type, out string errMsg);
            return BalancePage(rows, errMsg, pageSize, pageIndex, (r, i) => new WaterLeakage
            {
                type = DBTool.ToString(r["类型"]), leakageWater = DBTool.ToFloat(r["损失水量"]), createTime = DBTool.ToDateString(r["创建时间"]), createPerson = DBTool.ToString(r["创建人"])
            });
        }

        public Results<WateMeterDeviation> GetWateMeterDeviation(string areaName, string type, string time, int pageSize, int pageIndex)
        {
            // For meter errors the type filter applies to 居民类型 in memory, not to 类型 in the SQL.
            List<DataRow> rows = BalanceRows("表具误差", areaName, time, null, out string errMsg)
                .Where(r => string.IsNullOrWhiteSpace(type) || DBTool.ToString(r["居民类型"]) == type).ToList();
            return BalancePage(rows, errMsg, pageSize, pageIndex, (r, i) => new WateMeterDeviation
            {
                lossRatio = DBTool.ToString(r["漏损率"]), usedWater = DBTool.ToFloat(r["水量"]), lossWater = DBTool.ToFloat(r["损失水量"]), residentsType = DBTool.ToString(r["居民类型"])
            });
        }

        public Results<OtherLosed> GetOtherLosed(string areaName, string type, string time, int pageSize, int pageIndex)
        {
            // Other-loss rows filter on 类型 in the SQL and use 损失水量 as their amount.
            List<DataRow> rows = BalanceRows("其他损失", areaName, time, type, out string errMsg);
            return BalancePage(rows, errMsg, pageSize, pageIndex, (r, i) => new OtherLosed
            {
                type = DBTool.ToString(r["类型"]), losedWater = DBTool.ToFloat(r["损失水量"]), createTime = DBTool.ToDateString(r["创建时间"]), createPerson = DBTool.ToString(r["创建人"])
            });
        }

        /// <summary>
        /// A row of each kind (with nothing in it) for each area in use for the current month, where the area has none yet.
        /// </summary>
        public Results<bool> InsertInitStaticData()
        {
            Results<bool> rs = new Results<bool>();
            DataTable areas = DmaAreas(null, null, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // The month and the timestamp are taken once, so every row made in one call shares the
            // same 年月 and the same creation time.
            string month = DateTime.Today.ToString("yyyy-MM"), now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            foreach (DataRow area in areas.Rows)
            {
                foreach (string kind in BalanceKinds)
                {
                    var ps = new List<SqlParameter> { new SqlParameter("@kind", kind), new SqlParameter("@area", DBTool.ToString(area["区域名称"])), new SqlParameter("@month", month), new SqlParameter("@now", now) };
                    // A row is inserted only when the area has no row of that kind for the month,
                    // so a second call in the same month adds nothing. New rows start with 水量 and
                    // 损失水量 at 0 and carry the area's name, not its ID.
                    if (DBTool.ToInt(DmaScalar("select count(1) from CIV_BALANCE_RAW where 分类 = @kind and 区域名称 = @area and 年月 = @month", ps, out errMsg)) == 0)
                        DmaExecute("insert into CIV_BALANCE_RAW(分类,区域名称,年月,水量,损失水量,创建时间,最后修改时间) values(@kind,@area,@month,0,0,@now,@now)", ps, out errMsg);
                }
            }
            // getMe holds a single flag: true when errMsg is empty after the loop.
            rs.getMe.Add(string.IsNullOrEmpty(errMsg));
            if (!string.IsNullOrEmpty(errMsg))
                rs.say = new Status("1002", errMsg);
            return rs;
        }

        /// <summary>
        /// Each area's and month's raw figures summed into its monthly balance: the supply, the billed (计费) and
        /// free use of the metered figures, their sum the registered use, the leakage, the meters' and other
        /// losses, and the supply less the registered use as the whole loss.
        /// </summary>
        public Results<bool> CalcBalanceRawData()
        {
            Results<bool> rs = new Results<bool>();
            DataTable areas = DmaAreas(null, null, out string errMsg);
            DataTable raw = DmaQuery("select * from CIV_BALANCE_RAW", new List<SqlParameter>(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // Rows are grouped by area name and month. A group whose name matches no area in use
            // is skipped, so figures kept under a deleted or renamed area are not summed.
            foreach (var g in raw.Rows.Cast<DataRow>().GroupBy(r => new { area = DBTool.ToString(r["区域名称"]), month = DBTool.ToString(r["年月"]) }))
            {
                DataRow area = areas.Rows.Cast<DataRow>().FirstOrDefault(a => DBTool.ToString(a["区域名称"]) == g.Key.area);
                if (area == null)
                    continue;
                // sum adds up one column over the group's rows of one kind. For example, sum("漏失",
                // "损失水量") totals the leakage losses.
                Func<string, string, double> sum = (kind, column) => g.Where(r => DBTool.ToString(r["分类"]) == kind).Sum(r => DBTool.ToDouble(r[column]));
                double supply = sum("供水", "水量");
                // billing is the sum over 计量 rows whose 计费类型 is 计费, and free is the rest of the
                // metered water. Metered rows of 80 计费 and 20 of another type give billing 80 and
                // free 20, so 注册总量 is 100. With a supply of 130, 漏损总量 is 30.
                double billing = g.Where(r => DBTool.ToString(r["分类"]) == "计量" && DBTool.ToString(r["计费类型"]) == "计费").Sum(r => DBTool.ToDouble(r["水量"]));
                double free = sum("计量", "水量") - billing;
                // The dictionary's key order fixes both the column list and the @p0 to @pN names
                // in the insert, so each key and its value stay paired. A column added here needs
                // no other change to the SQL.
                var columns = new Dictionary<string, object>
                {
                    { "AreaID", DBTool.ToInt(area["ID"]) }, { "年月", g.Key.month }, { "分析时间", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") },
                    { "供水总量", supply }, { "计费用水量", billing }, { "免费用水量", free }, { "注册总量", billing + free },
                    { "漏失水量", sum("漏失", "损失水量") }, { "计量损失水量", sum("表具误差", "损失水量") }, { "其他损失水量", sum("其他损失", "损失水量") },
                    { "漏损总量", supply - billing - free }, { "是否删除", 0 }
                };
                // Earlier balance rows for the same area and month are marked deleted before the
                // new row goes in. Readers that filter on 是否删除 = 0 then see only the latest
                // calculation.
                DmaExecute("update CIV_DMA_WATER_BALANCE set 是否删除 = 1 where AreaID = @area and 年月 = @month",
                    new List<SqlParameter> { new SqlParameter("@area", DBTool.ToInt(area["ID"])), new SqlParameter("@month", g.Key.month) }, out errMsg);
                var ps = columns.Select((c, i) => new SqlParameter("@p" + i, c.Value)).ToList();
                DmaExecute("insert into CIV_DMA_WATER_BALANCE(" + string.Join(",", columns.Keys) + ") values(" + string.Join(",", ps.Select(p => p.ParameterName)) + ")", ps, out errMsg);
                // The first failure returns 1002. Groups already written stay written.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    rs.say = new Status("1002", errMsg);
                    return rs;
                }
            }
            rs.getMe.Add(true);
            return rs;
        }

        /// <summary>
        /// The area's balance of the month, as GetDMAWaterBalance gives it.
        /// </summary>
        public Results<WATERSTATISTIC> GetBalanceCalcShowData(string areaName, string time)
        {
            Results<WATERSTATISTIC> rs = new Results<WATERSTATISTIC>();
            DataTable areas = DmaAreas(null, null, out string errMsg);
            // The area is found by exact name among the areas in use.
            DataRow area = areas == null ? null : areas.Rows.Cast<DataRow>().FirstOrDefault(a => DBTool.ToString(a["区域名称"]) == areaName);
            // An unknown area, or a time that does not parse, gives 1001 before any balance query
            // runs.
            if (area == null || !DateTime.TryParse(time, out DateTime month))
            {
                rs.say = new Status("1001", "区域或时间无效");
                return rs;
            }
            // Only rows not marked deleted are read. After CalcBalanceRawData there is one such
            // row per area and month, so a single item comes back.
            DataTable dt = DmaQuery("select * from CIV_DMA_WATER_BALANCE where AreaID = @area and 年月 = @month and isnull(是否删除,0) = 0",
                new List<SqlParameter> { new SqlParameter("@area", DBTool.ToInt(area["ID"])), new SqlParameter("@month", month.ToString("yyyy-MM")) }, out errMsg);
            foreach (DataRow r in dt.Rows)
            {
                rs.getMe.Add(new WATERSTATISTIC
                {
                    areaID = DBTool.ToInt(area["ID"]), areaName = areaName, allSupportWater = DBTool.ToFloat(r["供水总量"]), registerWater = DBTool.ToFloat(r["注册总量"]),
                    billingWater = DBTool.ToFloat(r["计费用水量"]), unBillingWater = DBTool.ToFloat(r["免费用水量"]), allLeakWater = DBTool.ToFloat(r["漏损总量"]),
                    lossWater = DBTool.ToFloat(r["漏失水量"]), meteringLossWater = DBTool.ToFloat(r["计量损失水量"]), otherLossWater = DBTool.ToFloat(r["其他损失水量"])
                });
            }
            return rs;
        }

        #endregion

        #region 管网数据

        /// <summary>
        /// The GIS database's name as the connection string gives it (database='...'), the owner of its tables.
        /// </summary>
        private static string GdbName()
        {
            // The name is taken after database= up to the next semicolon, with quotes trimmed:
            // database='X'; gives X.
            string conn = ConnectionStringManager.GDBConnectionString;
            int at = conn.IndexOf("database");
            // The +9 steps past the eight letters of database and the equals sign, so the value
            // has to follow the equals sign directly.
            return conn.Substring(at + 9, conn.IndexOf(";", at + 9) - (at + 9)).Trim('\'');
        }

        /// <summary>
        /// The classes of the pipe networks' edges (MNE) or nodes (MNN): network, class id, name, model colour.
        /// </summary>
        private static List<DataRow> NetworkClasses(string prefix, out string errMsg)
        {
            // Each network in MPDB_NCLS has its own table, MNE or MNN followed by its NClsID. The
            // FClsID column of that table names the feature classes the network uses.
            string gdb = GdbName();
            var rows = new List<DataRow>();
            DataTable nets = DataBaseHelper.ExecuteDataTable("select NClsID,Name from [" + gdb + "].[MPDB_NCLS]", ConnectionStringManager.GDBConnectionString, out errMsg);
            // If the network list cannot be read, an empty list is returned and errMsg is left as
            // the helper set it.
            if (nets == null)
                return rows;
            foreach (DataRow net in nets.Rows)
            {
                string table = "dbo." + prefix + DBTool.ToInt(net["NClsID"]);
                // The network's name is added as a literal column netName, with its quotes doubled
                // for SQL. Classes whose names contain _TopoNod are left out.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select distinct a.FCLSID,a.Name,a.模型颜色,'" + DBTool.ToString(net["Name"]).Replace("'", "''") + "' netName from [" + gdb + "].[MPDB_FCLS] a where a.FCLSID in (select FClsID from " + table + ") and a.Name not like '%_TopoNod%' order by a.FCLSID",
                    ConnectionStringManager.GDBConnectionString, out errMsg);
                // A network whose class query fails adds nothing, and errMsg then holds that
                // query's message.
                if (dt != null)
                    rows.AddRange(dt.Rows.Cast<DataRow>());
            }
            return rows;
        }

        /// <summary>
        /// Runs NetworkClasses for the prefix and turns each class row into a list of strings. An
        /// error sets status 1002, but the rows already found are still returned.
        /// </summary>
        private static Results<List<string>> ClassList(string prefix, Func<DataRow, List<string>> item)
        {
            Results<List<string>> rs = new Results<List<string>>();
            List<DataRow> rows = NetworkClasses(prefix, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                rs.say = new Status("1002", errMsg);
            rs.getMe = rows.Select(item).ToList();
            return rs;
        }

        /// <summary>
        /// The line classes' tables: network, class and its table MA&lt;FCLSID&gt;.
        /// </summary>
        public Results<List<string>> GetLineTableData()
        {
            // Each entry is the network name, the class name, and MA followed by the class ID,
            // which is the table that holds the class's features.
            return ClassList("MNE", r => new List<string> { DBTool.ToString(r["netName"]), DBTool.ToString(r["Name"]), "MA" + DBTool.ToInt(r["FCLSID"]) });
        }

        public Results<List<string>> GetPonitTableData()
        {
            // The same as GetLineTableData, for the node classes (MNN).
            return ClassList("MNN", r => new List<string> { DBTool.ToString(r["netName"]), DBTool.ToString(r["Name"]), "MA" + DBTool.ToInt(r["FCLSID"]) });
        }

        /// <summary>
        /// The line classes' models: network, class and its model colour.
        /// </summary>
        public Results<List<string>> GetLineModel()
        {
            // Each entry is the network name, the class name and the class's 模型颜色.
            return ClassList("MNE", r => new List<string> { DBTool.ToString(r["netName"]), DBTool.ToString(r["Name"]), DBTool.ToString(r["模型颜色"]) });
        }

        public Results<List<string>> GetPonitModel()
        {
            return ClassList("MNN", r => new List<string> { DBTool.ToString(r["netName"]), DBTool.ToString(r["Name"]), DBTool.ToString(r["模型颜色"]) });
        }

        /// <summary>
        /// For each day of listTime (comma-separated), each class of the network named strMapName with the
        /// number of its features made (CREATETIME) and changed (LASTMODIFYTIME) that day.
        /// </summary>
        public Results<GISFClsNums> GetGISDataChanges(string strMapName, string listTime)
        {
            Results<GISFClsNums> rs = new Results<GISFClsNums>();
            // The network name must be given, and every day in the list must parse; otherwise
            // status 1001 is returned and nothing is counted.
            List<string> days = SplitList(listTime);
            if (string.IsNullOrWhiteSpace(strMapName) || days.Count == 0 || days.Any(d => !DateTime.TryParse(d, out DateTime t)))
            {
                rs.say = new Status("1001", "管网或日期无效");
                return rs;
            }
            // Edge and node classes are joined and kept only for the named network. If none are
            // left, the result is 1003.
            List<DataRow> classes = NetworkClasses("MNE", out string errMsg).Concat(NetworkClasses("MNN", out errMsg)).Where(r => DBTool.ToString(r["netName"]) == strMapName).ToList();
            if (classes.Count == 0)
            {
                rs.say = new Status("1003", "管网不存在");
                return rs;
            }
            foreach (string day in days)
            {
                // Each day runs from midnight to 23:59:59, and between includes both ends.
                DateTime from = DateTime.Parse(day).Date;
                var ps = new List<SqlParameter> { new SqlParameter("@from", from.ToString("yyyy-MM-dd HH:mm:ss")), new SqlParameter("@to", from.AddDays(1).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss")) };
                GISFClsNums nums = new GISFClsNums { time = from.ToString("yyyy-MM-dd") };
                // A class that appears more than once in the joined list is counted once, keyed by
                // FCLSID.
                foreach (DataRow c in classes.GroupBy(r => DBTool.ToInt(r["FCLSID"])).Select(g => g.First()))
                {
                    string table = "dbo.MA" + DBTool.ToInt(c["FCLSID"]);
                    // Each count gets its parameters through Fresh(ps). made counts the features
                    // whose CREATETIME falls in the day, and changed counts those whose
                    // LASTMODIFYTIME does.
                    int made = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(1) from " + table + " where CREATETIME between @from and @to", ConnectionStringManager.GDBConnectionString, Fresh(ps), out errMsg));
                    int changed = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(1) from " + table + " where LASTMODIFYTIME between @from and @to", ConnectionStringManager.GDBConnectionString, Fresh(ps), out errMsg));
                    // Each class gives its name, its made count and its changed count, all as
                    // strings.
                    nums.listInfo.Add(new List<string> { DBTool.ToString(c["Name"]), made.ToString(), changed.ToString() });
                }
                rs.getMe.Add(nums);
            }
            return rs;
        }

        #endregion
    }
}
