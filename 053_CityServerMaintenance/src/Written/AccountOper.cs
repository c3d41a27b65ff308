// Written from its callers (053's REST and ImpAndExpOper, 033's device services): the equipment
// ledger. Each business (业务名称) of 设备养护配置表 keeps its devices in its ledger table (设备台账表:
// 业务名称, 设备类别, TYPEID, 设备名称, 设备编号, 所属部门, 所属站点, 状态, 故障, 责任人, 启用时间,
// 报废时间, 是否删除 ...); 设备关系配置表 groups the businesses (设备名称) under their categories
// (父设备名称) and systems (业务类型); every change of a device is a row of 设备管理_设备生命周期记录表.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using CityServer.Lawer;
using CityServer.Maintenance.Model;
using CityServer.Maintenance.Model.maintenanceInfo;
using Newtonsoft.Json;
using TelnoDex;

namespace CityServer.Maintenance
{
    /// <summary>
    /// Reads and changes each business's device ledger rows. Every call first looks up the
    /// business's ledger table name in 设备养护配置表, then queries that table with parameters and counts
    /// only rows whose 是否删除 is null or not 1. The rows of 设备关系配置表, in ID order, drive the group
    /// tree, the per-category counts and the list filter. Batch changes take "ID-业务名称" keys through
    /// ParseIdInfo, and most append a row through InsertEquipHistory, which LifeRows and the record
    /// readers read back. Outcomes come back through out codes: "0000" for success, "1001" for bad
    /// input, "1002" for a missing device and "2001" for a failed read.
    /// </summary>
    public class AccountOper
    {
        /// <summary>
        /// Every query parameter is built here, so a null argument is sent as DBNull.Value, a
        /// database NULL, and never as a bare null reference.
        /// </summary>
        internal static DbPara P(string name, object value)
        {
            return DbPara.New(name, value ?? (object)DBNull.Value);
        }

        /// <summary>
        /// 业务的设备台账表（设备养护配置表）
        /// </summary>
        internal static string GetLedgerTable(string bizName)
        {
            // A null business name is matched as an empty name. Callers treat a blank result as
            // meaning the business has no ledger table, and they skip or reject it.
            return DBTool.ToString(DataBaseHelper.ExecuteScalar("select 设备台账表 from 设备养护配置表 where 业务名称 = @biz", P("biz", bizName ?? "")));
        }

        /// <summary>
        /// 业务与其台账表；bizNames为空时为全部业务
        /// </summary>
        internal static List<KeyValuePair<string, string>> GetLedgerTables(IEnumerable<string> bizNames)
        {
            var result = new List<KeyValuePair<string, string>>();
            // Only businesses that have a non-blank ledger table are read, in ID order, so the
            // result keeps the configuration order.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select 业务名称,设备台账表 from 设备养护配置表 where 设备台账表 is not null and 设备台账表 <> '' order by ID");
            if (dt == null) return result;
            // wanted is null when no names are given. Blank names are dropped, so a list holding
            // only blanks, such as {"", " "}, gives an empty set, and the Count check below then
            // returns every business.
            HashSet<string> wanted = bizNames == null ? null : new HashSet<string>(bizNames.Where(n => !string.IsNullOrWhiteSpace(n)));
            foreach (DataRow dr in dt.Rows)
            {
                string biz = DBTool.ToString(dr["业务名称"]);
                if (wanted != null && wanted.Count > 0 && !wanted.Contains(biz)) continue;
                result.Add(new KeyValuePair<string, string>(biz, DBTool.ToString(dr["设备台账表"])));
            }
            return result;
        }

        /// <summary>
        /// DateTime columns get the fixed "yyyy-MM-dd HH:mm:ss" form. Because that form has a fixed
        /// width, a plain text sort on it, as in GetAccountList, also puts the dates in time order.
        /// </summary>
        private static Dictionary<string, string> RowToDic(DataRow dr)
        {
            var dic = new Dictionary<string, string>();
            foreach (DataColumn col in dr.Table.Columns)
            {
                dic[col.ColumnName] = col.DataType == typeof(DateTime) ? DBTool.ToDateString(dr[col], "yyyy-MM-dd HH:mm:ss") : DBTool.ToString(dr[col]);
            }
            return dic;
        }

        /// <summary>
        /// "ID-业务名称"形式的设备标识
        /// </summary>
        private static bool ParseIdInfo(string idInfo, out int id, out string bizName)
        {
            // Both outputs are reset first, so on any failure the caller sees id 0 and an empty
            // business name.
            id = 0;
            bizName = "";
            if (string.IsNullOrWhiteSpace(idInfo)) return false;
            // Only the first '-' splits the key, so a business name may itself contain dashes:
            // "12-A-B" gives id 12 and business "A-B".
            int i = idInfo.IndexOf('-');
            // i < 1 rejects a key with no dash and a key that starts with a dash, such as "-5-x".
            if (i < 1) return false;
            bizName = idInfo.Substring(i + 1);
            // The id part must parse as a positive integer and the business part must not be
            // empty, so "0-x" and "7-" both fail.
            return int.TryParse(idInfo.Substring(0, i), out id) && id > 0 && bizName != "";
        }

        /// <summary>
        /// 台账记录的类别ID（TYPEID）按设备关系配置表重新关联
        /// </summary>
        public static void InitLinkAccountTable(string userID, string bizName, out string status, out string errMsg)
        {
            status = "0000";
            errMsg = "";
            // A blank bizName relinks every business that has a ledger table. A named business is
            // passed as a one-item filter.
            var tables = GetLedgerTables(string.IsNullOrWhiteSpace(bizName) ? null : new[] { bizName });
            // An empty list also occurs when the named business exists but has no ledger table
            // configured.
            if (tables.Count == 0)
            {
                status = "1001";
                errMsg = "无法找到业务类型：" + bizName + "对应的台账信息！";
                return;
            }
            foreach (var t in tables)
            {
                string err;
                // Each row of the business gets as TYPEID the ID of the first relation row whose
                // 设备名称 equals the row's 业务名称 and whose 父设备名称 equals its 设备类别. A row with no
                // matching relation gets NULL, because the scalar subquery returns no row. The
                // business name is written into the SQL with its single quotes doubled.
                DataBaseHelper.ExecuteNonQuery("update " + t.Value + " set TYPEID = (select top 1 r.ID from 设备关系配置表 r where r.设备名称 = " + t.Value + ".业务名称 and r.父设备名称 = " + t.Value + ".设备类别) where 业务名称 = '" + t.Key.Replace("'", "''") + "'", out err);
                // The first error stops the loop. Tables updated before it keep their new TYPEID
                // values.
                if (!string.IsNullOrWhiteSpace(err))
                {
                    status = "2001";
                    errMsg = err;
                    return;
                }
            }
        }

        /// <summary>
        /// The rows are ordered by ID, and that order sets the order of the group tree, the lists
        /// and the counts built from them. A blank sys reads every system.
        /// </summary>
        private static DataTable Relations(string sys)
        {
            string sql = "select * from 设备关系配置表 where 设备名称 is not null";
            if (!string.IsNullOrWhiteSpace(sys))
            {
                return DataBaseHelper.ExecuteDataTable(sql + " and 业务类型 = @sys order by ID", P("sys", sys));
            }
            return DataBaseHelper.ExecuteDataTable(sql + " order by ID");
        }

        private static int CountDevices(string table, string bizName, string type)
        {
            if (string.IsNullOrWhiteSpace(table)) return 0;
            // Only rows that are not marked deleted are counted.
            string sql = "select count(*) from " + table + " where 业务名称 = @biz and (是否删除 is null or 是否删除 <> 1)";
            // A null type counts every category. An empty string still adds the 设备类别 filter and
            // matches only rows whose category is ''.
            if (type != null)
            {
                return DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql + " and 设备类别 = @type", P("biz", bizName), P("type", type)));
            }
            return DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql, P("biz", bizName)));
        }

        /// <summary>
        /// 系统下（bizName：业务下）的设备类别及数量
        /// </summary>
        public List<SysItem> GetAccountSysTypes(string sys, string bizName, out string status, out string errMsg)
        {
            status = "0000";
            errMsg = "";
            var result = new List<SysItem>();
            DataTable dt = Relations(sys);
            if (dt == null)
            {
                status = "2001";
                errMsg = "读取设备关系配置表失败";
                return result;
            }
            foreach (DataRow dr in dt.Rows)
            {
                string biz = DBTool.ToString(dr["设备名称"]);
                // The business filter is applied in memory, after all relation rows of the system
                // have been read.
                if (!string.IsNullOrWhiteSpace(bizName) && biz != bizName) continue;
                string table = GetLedgerTable(biz);
                string type = DBTool.ToString(dr["父设备名称"]);
                // One item is added per relation row, so a business listed under two categories
                // gives two items, each counting only its own category.
                result.Add(new SysItem { name = type, tableName = table, count = CountDevices(table, biz, type) });
            }
            return result;
        }

        /// <summary>
        /// 设备分组树：系统（业务类型）、类别（父设备名称）、业务（设备名称）；叶子id为"关系ID-业务名称"，value为"系统@类别@业务名称"
        /// </summary>
        public List<GroupItem> GetAccountGroupInfo(string sys, out string status, out string errMsg)
        {
            status = "0000";
            errMsg = "";
            var roots = new List<GroupItem>();
            DataTable dt = Relations(sys);
            if (dt == null)
            {
                status = "2001";
                errMsg = "读取设备关系配置表失败";
                return roots;
            }
            foreach (DataRow dr in dt.Rows)
            {
                string system = DBTool.ToString(dr["业务类型"]);
                string type = DBTool.ToString(dr["父设备名称"]);
                string biz = DBTool.ToString(dr["设备名称"]);
                // System nodes are matched by text, so rows of the same system merge even when
                // they are not next to each other. Ids follow the order in which systems are first
                // seen: "sys0", "sys1", and so on.
                GroupItem sysNode = roots.Find(n => n.text == system);
                if (sysNode == null)
                {
                    sysNode = new GroupItem { id = "sys" + roots.Count, text = system, value = system };
                    roots.Add(sysNode);
                }
                // A category node's id extends its system's id with its position, so the second
                // category under the first system is "sys0_1". Its value "系统@类别" is the prefix
                // form that GetAccountList accepts as a group.
                GroupItem typeNode = sysNode.items.Find(n => n.text == type);
                if (typeNode == null)
                {
                    typeNode = new GroupItem { id = sysNode.id + "_" + sysNode.items.Count, text = type, value = system + "@" + type };
                    sysNode.items.Add(typeNode);
                }
                int count = CountDevices(GetLedgerTable(biz), biz, type);
                // The leaf id uses the ID of the relation row, not of a device: relation 7 for
                // business X gives "7-X".
                typeNode.items.Add(new GroupItem { id = DBTool.ToInt(dr["ID"]) + "-" + biz, text = biz, value = system + "@" + type + "@" + biz, count = count });
                // Counts roll up the tree. Leaves of 3 and 5 under one category make that category
                // 8, and both are also added to the system.
                typeNode.count += count;
                sysNode.count += count;
            }
            return roots;
        }

        /// <summary>
        /// 台账列表（JSON：设备行的数组），按分组、状态、故障、部门、时间等筛选，分页
        /// </summary>
        public string GetAccountList(string fault, string sys, bool all, string startTime, string endTime, string startTimeBF,
             string endTimeBF, string status, string station, string dept, string info, string groupValue, int pageIndex, int pageSize, string fj, string userName, string sortFields, string direction,
             out int totalCount, out string st, out string err)
        {
            totalCount = 0;
            st = "0000";
            err = "";
            // 分组：每项为"系统@类别@业务名称"（或其上级），为空或all时为系统下的全部
            var bizTypes = new List<KeyValuePair<string, string>>();
            DataTable rel = Relations(sys);
            if (rel == null)
            {
                st = "2001";
                err = "读取设备关系配置表失败";
                return "[]";
            }
            // groupValue is a comma list of paths. A blank value or all means no group filter, so
            // every relation of the system is kept.
            List<string> groups = (all || string.IsNullOrWhiteSpace(groupValue)) ? new List<string>() : groupValue.Split(',').Where(g => g != "").ToList();
            foreach (DataRow dr in rel.Rows)
            {
                string value = DBTool.ToString(dr["业务类型"]) + "@" + DBTool.ToString(dr["父设备名称"]) + "@" + DBTool.ToString(dr["设备名称"]);
                // A group keeps a relation when it equals the path or is a prefix of it ending at
                // an '@'. Group "A@B" keeps "A@B@C" but not "A@BX@C".
                if (groups.Count > 0 && !groups.Any(g => value == g || value.StartsWith(g + "@"))) continue;
                // Pairs of business and category are collected here. The business is used to find
                // the ledger table and the category to filter its rows.
                bizTypes.Add(new KeyValuePair<string, string>(DBTool.ToString(dr["设备名称"]), DBTool.ToString(dr["父设备名称"])));
            }
            var rows = new List<Dictionary<string, string>>();
            // Each business is queried once. The categories it matched are merged into one IN list
            // below.
            foreach (var biz in bizTypes.Select(b => b.Key).Distinct())
            {
                string table = GetLedgerTable(biz);
                // A business with no ledger table is skipped without an error.
                if (string.IsNullOrWhiteSpace(table)) continue;
                string errCol;
                // The ledger's column set decides which optional filters apply. 责任人, 启用时间, 报废时间,
                // 附件 and the search fields are used only when the ledger has those columns. 故障,
                // 状态, 所属站点 and 所属部门 are always added when given.
                HashSet<string> cols = DataBaseHelper.GetTableColumnNames(table, out errCol);
                var paras = new List<DbPara> { P("biz", biz) };
                string sql = "select * from " + table + " where 业务名称 = @biz and (是否删除 is null or 是否删除 <> 1)";
                var types = bizTypes.Where(b => b.Key == biz).Select(b => b.Value).ToList();
                sql += " and 设备类别 in (" + DataBaseHelper.BuildWhereInSQL(types.Cast<object>().ToArray(), paras, "type") + ")";
                if (!string.IsNullOrWhiteSpace(fault)) { sql += " and 故障 = @fault"; paras.Add(P("fault", fault)); }
                if (!string.IsNullOrWhiteSpace(status)) { sql += " and 状态 = @status"; paras.Add(P("status", status)); }
                // The station filter is a substring match; the department filter below is an exact
                // match.
                if (!string.IsNullOrWhiteSpace(station)) { sql += " and 所属站点 like @station"; paras.Add(P("station", "%" + station + "%")); }
                if (!string.IsNullOrWhiteSpace(dept)) { sql += " and 所属部门 = @dept"; paras.Add(P("dept", dept)); }
                if (!string.IsNullOrWhiteSpace(userName) && cols.Contains("责任人")) { sql += " and 责任人 = @user"; paras.Add(P("user", userName)); }
                if (!string.IsNullOrWhiteSpace(startTime) && cols.Contains("启用时间")) { sql += " and 启用时间 >= @st"; paras.Add(P("st", startTime)); }
                if (!string.IsNullOrWhiteSpace(endTime) && cols.Contains("启用时间")) { sql += " and 启用时间 <= @et"; paras.Add(P("et", endTime)); }
                if (!string.IsNullOrWhiteSpace(startTimeBF) && cols.Contains("报废时间")) { sql += " and 报废时间 >= @stbf"; paras.Add(P("stbf", startTimeBF)); }
                if (!string.IsNullOrWhiteSpace(endTimeBF) && cols.Contains("报废时间")) { sql += " and 报废时间 <= @etbf"; paras.Add(P("etbf", endTimeBF)); }
                // fj "1" keeps only rows with a non-empty 附件 and "0" only rows without one. Any
                // other value adds no filter.
                if ((fj == "1" || fj == "0") && cols.Contains("附件"))
                {
                    sql += fj == "1" ? " and 附件 is not null and 附件 <> ''" : " and (附件 is null or 附件 = '')";
                }
                if (!string.IsNullOrWhiteSpace(info))
                {
                    // 台账检索字段，未配置时为设备名称、设备编号
                    string searchFields = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 台账检索字段 from 设备养护配置表 where 业务名称 = @biz", P("biz", biz)));
                    var fields = searchFields.Split(',').Where(f => f != "" && cols.Contains(f)).ToList();
                    if (fields.Count == 0) fields = new List<string> { "设备名称", "设备编号" };
                    // For example, fields [设备名称, 设备编号] add " and (设备名称 like @info or 设备编号 like
                    // @info)". All of them share one parameter.
                    sql += " and (" + string.Join(" or ", fields.Select(f => f + " like @info")) + ")";
                    paras.Add(P("info", "%" + info + "%"));
                }
                // If one table's query fails, the method returns "[]" and drops the rows already
                // gathered from earlier tables.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, paras.ToArray());
                if (dt == null)
                {
                    st = "2001";
                    err = "查询台账失败：" + table;
                    return "[]";
                }
                foreach (DataRow dr in dt.Rows)
                {
                    var row = RowToDic(dr);
                    // Each row carries its own ledger table name, because the merged list mixes
                    // rows from several tables.
                    row["设备记录表"] = table;
                    rows.Add(row);
                }
            }
            // The total counts rows from every table and is taken before paging.
            totalCount = rows.Count;
            if (!string.IsNullOrWhiteSpace(sortFields))
            {
                // Only the first sort field is used. Values are compared as text, so "10" sorts
                // before "9", and rows without the key sort as empty.
                string key = sortFields.Split(',')[0].Trim();
                rows = "desc".Equals(direction, StringComparison.OrdinalIgnoreCase)
                    ? rows.OrderByDescending(r => r.ContainsKey(key) ? r[key] : "").ToList()
                    : rows.OrderBy(r => r.ContainsKey(key) ? r[key] : "").ToList();
            }
            if (pageIndex > 0 && pageSize > 0)
            {
                // Pages start at 1: pageIndex 2 with pageSize 20 skips 20 rows and takes the next
                // 20. A non-positive index or size returns every row.
                rows = rows.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            }
            return JsonConvert.SerializeObject(rows);
        }

        /// <summary>
        /// The change applied to one device. It gets the ledger table, the device ID and the row as
        /// it was before the change, and returns false with a message to stop the batch.
        /// </summary>
        private delegate bool DeviceChange(string table, int id, DataRow device, out string err);

        /// <summary>
        /// 对"ID-业务名称"列出的每台设备做一次修改，并记入生命周期
        /// </summary>
        private bool ChangeDevices(List<string> idInfos, string userId, string operType, Func<DataRow, string> describe, DeviceChange change, out string st, out string err)
        {
            st = "0000";
            err = "";
            if (idInfos == null || idInfos.Count == 0)
            {
                st = "1001";
                err = "参数有误，请检查！";
                return false;
            }
            // A numeric userId is looked up for a display name. Any other value is recorded as the
            // operator name itself.
            string operName = DBTool.ToInt(userId) > 0 ? CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userId)) : userId;
            foreach (string idInfo in idInfos)
            {
                int id;
                string bizName;
                string table;
                // table is assigned inside the condition, so it is set only when the key parses. A
                // key whose business has no ledger fails the same way as a malformed key.
                if (!ParseIdInfo(idInfo, out id, out bizName) || string.IsNullOrWhiteSpace(table = GetLedgerTable(bizName)))
                {
                    st = "1001";
                    err = idInfo + " 设备信息有误！";
                    return false;
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from " + table + " where ID = @id", P("id", id));
                if (dt == null || dt.Rows.Count == 0)
                {
                    st = "1002";
                    err = idInfo + " 设备不存在！";
                    return false;
                }
                // The description is built before the change runs, so it can still read the old
                // value, such as the previous 责任人 or 状态.
                string desc = describe(dt.Rows[0]);
                // A failure stops the batch. Devices handled earlier stay changed and keep their
                // lifecycle rows.
                if (!change(table, id, dt.Rows[0], out err))
                {
                    st = "1004";
                    err = idInfo + " " + err;
                    return false;
                }
                string code, msg;
                // The lifecycle row points at the ledger table itself, with the device ID as its
                // detail ID. Its own status code is not checked.
                InsertEquipHistory(bizName, id, DBTool.ToString(dt.Rows[0]["设备名称"]), operType, operName, desc, table, id.ToString(), "", "", "", "", out code, out msg);
            }
            return true;
        }

        private static bool UpdateOne(string sql, out string err, params DbPara[] paras)
        {
            err = "";
            // Success means at least one row was affected. Zero affected rows becomes the generic
            // error.
            int n = DataBaseHelper.ExecuteNonQuery(sql, paras);
            if (n < 1) err = "更新数据库失败";
            return n > 0;
        }

        /// <summary>
        /// 删除台账设备（标记删除）
        /// </summary>
        public bool DeleteEquips(List<string> idInfos, string userId, out string st, out string err)
        {
            // Deletion only sets 是否删除 = 1, and every reader in this class leaves such rows out.
            return ChangeDevices(idInfos, userId, "删除", dr => "设备删除",
                (string table, int id, DataRow dr, out string e) => UpdateOne("update " + table + " set 是否删除 = 1 where ID = @id", out e, P("id", id)), out st, out err);
        }

        /// <summary>
        /// 批量改变负责人
        /// </summary>
        public bool ChangePerson(List<string> idInfos, string personName, string userId, string remark, out string st, out string err)
        {
            // The description records the old and new person, for example "负责人由X变更为Y", followed by
            // "：remark" when a remark is given. A null personName is stored as an empty string.
            return ChangeDevices(idInfos, userId, "变更负责人",
                dr => "负责人由" + DBTool.ToString(dr["责任人"]) + "变更为" + personName + (string.IsNullOrWhiteSpace(remark) ? "" : "：" + remark),
                (string table, int id, DataRow dr, out string e) => UpdateOne("update " + table + " set 责任人 = @person where ID = @id", out e, P("person", personName ?? ""), P("id", id)), out st, out err);
        }

        /// <summary>
        /// 批量改变设备状态（启用、报废、报废留用、未启用）；报废时记下报废时间
        /// </summary>
        public bool ChangeStatus(List<string> idInfos, string status, string userId, out string st, out string err)
        {
            string[] states = { "启用", "报废", "报废留用", "未启用" };
            // The status is checked before any device is touched. An invalid value returns with st
            // and err set here and changes nothing.
            if (!states.Contains(status))
            {
                st = "1001";
                err = "状态应为“启用”或“报废”或“报废留用”或“未启用”";
                return false;
            }
            // The new status is also recorded as the lifecycle operation type.
            return ChangeDevices(idInfos, userId, status,
                dr => "状态由" + DBTool.ToString(dr["状态"]) + "变更为" + status,
                (string table, int id, DataRow dr, out string e) =>
                {
                    string errCol;
                    // The column set is read for each device, so 报废时间 is written only in ledgers
                    // that have that column.
                    bool hasBF = DataBaseHelper.GetTableColumnNames(table, out errCol).Contains("报废时间");
                    // Both "报废" and "报废留用" start with 报废, so both stamp the time. The @time
                    // parameter is always passed, but it is used only when the SET clause includes
                    // it.
                    string set = status.StartsWith("报废") && hasBF ? ", 报废时间 = @time" : "";
                    return UpdateOne("update " + table + " set 状态 = @status" + set + " where ID = @id", out e, P("status", status), P("time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), P("id", id));
                }, out st, out err);
        }

        /// <summary>
        /// 新增台账记录（表单），记入生命周期的入库
        /// </summary>
        public int SaveTableDataInfo(string tableName, FlowNodeMeta data, out string st, out string err, string userId)
        {
            // The save itself is delegated. A positive id means a row was created.
            int id = new FlowConfigOper().SaveTableDataInfo(tableName, data, out st, out err, userId);
            if (id > 0)
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from " + tableName + " where ID = @id", P("id", id));
                // A 入库 lifecycle row is written only when the new row can be read back and its
                // table has both 业务名称 and 设备名称.
                if (dt != null && dt.Rows.Count > 0 && dt.Columns.Contains("业务名称") && dt.Columns.Contains("设备名称"))
                {
                    string operName = DBTool.ToInt(userId) > 0 ? CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userId)) : userId;
                    string code, msg;
                    InsertEquipHistory(DBTool.ToString(dt.Rows[0]["业务名称"]), id, DBTool.ToString(dt.Rows[0]["设备名称"]), "入库", operName, "手动入库", tableName, id.ToString(), "", "", "", "", out code, out msg);
                }
            }
            return id;
        }

        /// <summary>
        /// 修改台账记录（表单）
        /// </summary>
        public int EditTableDataInfo(string tableName, string key, string value, FlowNodeMeta data, out string st, out string err, string userId)
        {
            // Edits are delegated as they are and add no lifecycle row.
            return new FlowConfigOper().EditTableDataInfo(tableName, key, value, data, out st, out err, userId);
        }

        /// <summary>
        /// 导入耦合设备：表格中的设备（设备编号）挂到指定的设备（"ID-业务名称"）之下，记为其父设备
        /// </summary>
        public void ImportCoupling(string filePath, List<string> idInfos, string userId, out string status, out string errMsg)
        {
            status = "0000";
            errMsg = "";
            int parentId;
            string parentBiz;
            // Only the first key names the parent. Any further keys are ignored.
            if (idInfos == null || idInfos.Count == 0 || !ParseIdInfo(idInfos[0], out parentId, out parentBiz))
            {
                status = "1001";
                errMsg = "请指定耦合的设备";
                return;
            }
            // The upload folder sits under two ancestors of the application base directory.
            string root = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
            string uploadDir = Path.Combine(root, "BufFile", "OutFiles", "UpLoadFiles");
            // Backslashes become the platform separator and leading separators are trimmed, so the
            // given path is taken relative to the upload folder. GetFullPath then resolves any
            // ".." segments.
            string path = Path.GetFullPath(Path.Combine(uploadDir, (filePath ?? "").Replace('\\', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar)));
            // The resolved path must still lie inside the upload folder and the file must exist.
            // For example, "..\x.xls" resolves outside the folder and is rejected.
            if (!path.StartsWith(Path.GetFullPath(uploadDir) + Path.DirectorySeparatorChar) || !File.Exists(path))
            {
                status = "1001";
                errMsg = "文件路径无效";
                return;
            }
            DataTable sheet = CitySupport.ImportOper.ExcelToDataTableNPOI(path, out errMsg);
            // Any message from the reader counts as failure, even when a sheet came back. The
            // reader's message is passed on as errMsg.
            if (sheet == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                status = "EX1001";
                return;
            }
            if (!sheet.Columns.Contains("设备编号") || !sheet.Columns.Contains("业务名称"))
            {
                status = "1001";
                errMsg = "表格中应有【业务名称】和【设备编号】列";
                return;
            }
            string operName = DBTool.ToInt(userId) > 0 ? CityWorkFlow.Module.WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userId)) : userId;
            foreach (DataRow dr in sheet.Rows)
            {
                string biz = DBTool.ToString(dr["业务名称"]);
                string no = DBTool.ToString(dr["设备编号"]);
                string table = GetLedgerTable(biz);
                // Sheet rows with an unknown business or a blank 设备编号 are skipped without an
                // error.
                if (string.IsNullOrWhiteSpace(table) || no == "") continue;
                DataTable dev = DataBaseHelper.ExecuteDataTable("select ID,设备名称 from " + table + " where 设备编号 = @no and (是否删除 is null or 是否删除 <> 1)", P("no", no));
                // A device number that is not found stops the import. Rows coupled before it stay
                // coupled.
                if (dev == null || dev.Rows.Count == 0)
                {
                    status = "1002";
                    errMsg = "设备编号" + no + "不存在";
                    return;
                }
                // When a device number occurs more than once, only the first row returned is
                // coupled.
                int id = DBTool.ToInt(dev.Rows[0]["ID"]);
                // Only the parent's ID is stored in 父设备ID. The parent's business appears only in
                // the lifecycle description.
                DataBaseHelper.ExecuteNonQuery("update " + table + " set 父设备ID = @pid where ID = @id", P("pid", parentId), P("id", id));
                string code, msg;
                InsertEquipHistory(biz, id, DBTool.ToString(dev.Rows[0]["设备名称"]), "耦合", operName, "耦合到" + parentBiz + "-" + parentId, table, id.ToString(), "", "", "", "", out code, out msg);
            }
        }

        /// <summary>
        /// Returns the ledger table name. When it is blank, status is set to "1001", and callers
        /// must check status before using the name.
        /// </summary>
        private static string DeviceTable(string bizName, out string status, out string errMsg)
        {
            status = "0000";
            errMsg = "";
            string table = GetLedgerTable(bizName);
            if (string.IsNullOrWhiteSpace(table))
            {
                status = "1001";
                errMsg = "无法找到业务类型：" + bizName + "对应的台账信息！";
            }
            return table;
        }

        private static List<Dictionary<string, string>> LifeRows(string bizName, int deviceId, string operTypes)
        {
            var paras = new List<DbPara> { P("biz", bizName ?? ""), P("id", deviceId) };
            // 业务类型 in the lifecycle table holds the business name, as written by
            // InsertEquipHistory.
            string sql = "select * from 设备管理_设备生命周期记录表 where 业务类型 = @biz and 设备ID = @id and (是否删除 is null or 是否删除 <> 1)";
            if (!string.IsNullOrWhiteSpace(operTypes))
            {
                // operTypes is a comma list of operation types turned into an IN list. A blank
                // value keeps every type.
                sql += " and 操作类型 in (" + DataBaseHelper.BuildWhereInSQL(operTypes.Split(',').Cast<object>().ToArray(), paras, "oper") + ")";
            }
            // Rows are ordered by time, then ID, so the last row is the latest. GetLifecycle
            // relies on that order.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql + " order by 操作时间, ID", paras.ToArray());
            var rows = new List<Dictionary<string, string>>();
            // A failed read gives an empty list, which looks the same as a device with no history.
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows) rows.Add(RowToDic(dr));
            }
            return rows;
        }

        /// <summary>
        /// 设备的生命周期（入库、调拨、维修、养护、报废...）
        /// </summary>
        public List<LifeCycleModel> GetLifeCycleData(string bizName, string emId, out string status, out string errMsg)
        {
            var result = new List<LifeCycleModel>();
            // Only the existence of the business's ledger is checked here, not that the device is
            // in it.
            DeviceTable(bizName, out status, out errMsg);
            if (status != "0000") return result;
            if (DBTool.ToInt(emId) < 1)
            {
                status = "1001";
                errMsg = "设备ID有误";
                return result;
            }
            foreach (var r in LifeRows(bizName, DBTool.ToInt(emId), null))
            {
                // Each key must be a column of the lifecycle table. A missing column makes the
                // dictionary lookup throw.
                result.Add(new LifeCycleModel { operType = r["操作类型"], operTime = r["操作时间"], operPerson = r["操作人"], operDesc = r["操作描述"], detailTable = r["操作详情记录表"], detailId = r["操作详情记录ID"], pcUrl = r["PCUrl"], appUrl = r["AppUrl"] });
            }
            return result;
        }

        private DataRow FindDevice(string bizName, string deviceNo, string deviceId, out string table, out string status, out string errMsg)
        {
            // A blank table name comes with a non-"0000" status, and the method returns before any
            // query.
            table = DeviceTable(bizName, out status, out errMsg);
            if (status != "0000") return null;
            DataTable dt;
            // A device number, when given, takes priority over the ID. Both lookups are limited to
            // the business and to rows not marked deleted.
            if (!string.IsNullOrWhiteSpace(deviceNo))
            {
                dt = DataBaseHelper.ExecuteDataTable("select * from " + table + " where 业务名称 = @biz and 设备编号 = @no and (是否删除 is null or 是否删除 <> 1)", P("biz", bizName), P("no", deviceNo));
            }
            else
            {
                dt = DataBaseHelper.ExecuteDataTable("select * from " + table + " where 业务名称 = @biz and ID = @id and (是否删除 is null or 是否删除 <> 1)", P("biz", bizName), P("id", DBTool.ToInt(deviceId)));
            }
            if (dt == null || dt.Rows.Count == 0)
            {
                status = "1002";
                errMsg = "设备不存在";
                return null;
            }
            // When a device number matches several rows, the first row returned is used.
            return dt.Rows[0];
        }

        /// <summary>
        /// 设备的台账表单（配置的台账字段集）及其属性
        /// </summary>
        public FlowNodeMeta GetDeviceInfo(string userID, string bizName, string deviceNo, string deviceId, out Dictionary<string, string> attrInfo, out string errCode, out string errMsg)
        {
            attrInfo = null;
            string table;
            DataRow dr = FindDevice(bizName, deviceNo, deviceId, out table, out errCode, out errMsg);
            if (dr == null) return null;
            // attrInfo gets the whole ledger row as strings, separate from the configured form.
            attrInfo = RowToDic(dr);
            string fields = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 台账字段集 from 设备养护配置表 where 业务名称 = @biz", P("biz", bizName)));
            string st, err;
            // The configured field list is trimmed of outer commas before it is passed on. Its
            // status and error are not passed back, so errCode reflects only the device lookup.
            List<FlowNodeMeta> metas = new FlowConfigOper().GetTableDataInfo(table, "ID", DBTool.ToString(dr["ID"]), fields.Trim(','), "", out st, out err);
            return metas != null && metas.Count > 0 ? metas[0] : null;
        }

        public Dictionary<string, string> GetDeviceAttrInfoByNo(string userID, string bizName, string deviceNo, out string status, out string errCode, out string resultCode, out string errMsg)
        {
            string table;
            DataRow dr = FindDevice(bizName, deviceNo, null, out table, out errCode, out errMsg);
            // status, errCode and resultCode all receive the same lookup code.
            status = resultCode = errCode;
            return dr == null ? null : RowToDic(dr);
        }

        public Dictionary<string, string> GetDeviceAttrInfoById(string userID, string bizName, string deviceId, out string status, out string errCode, out string resultCode, out string errMsg)
        {
            string table;
            DataRow dr = FindDevice(bizName, null, deviceId, out table, out errCode, out errMsg);
            status = resultCode = errCode;
            return dr == null ? null : RowToDic(dr);
        }

        /// <summary>
        /// 设备生命周期记录；operType为YH时为其养护记录，GX时先把最近一次养护的时间写入台账的上次养护时间
        /// </summary>
        public List<Lifecycle> GetLifecycle(string bizName, string deviceNo, string deviceId, string operType, out string errCode, out string errMsg)
        {
            var result = new List<Lifecycle>();
            string table;
            DataRow dr = FindDevice(bizName, deviceNo, deviceId, out table, out errCode, out errMsg);
            if (dr == null) return result;
            int id = DBTool.ToInt(dr["ID"]);
            // operType "YH" or "GX" keeps only 养护 rows. Any other value returns every type.
            var rows = LifeRows(bizName, id, operType == "YH" || operType == "GX" ? "养护" : null);
            // For "GX", the time of the latest maintenance, the last row in time order, is written
            // into the ledger's 上次养护时间 before the rows are returned. This happens only when that
            // column exists.
            if (operType == "GX" && rows.Count > 0 && dr.Table.Columns.Contains("上次养护时间"))
            {
                DataBaseHelper.ExecuteNonQuery("update " + table + " set 上次养护时间 = @time where ID = @id", P("time", rows[rows.Count - 1]["操作时间"]), P("id", id));
            }
            foreach (var r in rows)
            {
                result.Add(new Lifecycle { id = DBTool.ToInt(r["ID"]), bizName = bizName, deviceId = id, deviceName = r["设备名称"], operType = r["操作类型"], operPerson = r["操作人"], operTime = r["操作时间"], operDesc = r["操作描述"], detailTable = r["操作详情记录表"], detailId = r["操作详情记录ID"], pcUrl = r["PCUrl"], appUrl = r["AppUrl"] });
            }
            return result;
        }

        /// <summary>
        /// 设备的维修记录：生命周期中的维修，其详情为设备管理_维修记录表的记录
        /// </summary>
        private List<EventItem> RepairRecords(string bizName, int deviceId)
        {
            var result = new List<EventItem>();
            // Both repair reports and their feedback rows are read, in time order.
            foreach (var r in LifeRows(bizName, deviceId, "维修,维修反馈"))
            {
                EventItem item = new EventItem();
                item.ID = DBTool.ToInt(r["操作详情记录ID"]);
                item.EventMainTable = r["操作详情记录表"];
                item.EventName = r["操作描述"];
                item.EventType = r["操作类型"];
                item.ReporterName = r["操作人"];
                item.ReportTime = r["操作时间"];
                item.BusinessType = bizName;
                // A detail is read only for a positive ID and an existing table, because the table
                // name is written into the SQL. Each field is filled only if its column exists,
                // and then replaces the operator and time taken from the lifecycle row.
                if (item.ID > 0 && !string.IsNullOrWhiteSpace(item.EventMainTable) && DataBaseHelper.ExistTable(item.EventMainTable))
                {
                    DataTable dt = DataBaseHelper.ExecuteDataTable("select * from " + item.EventMainTable + " where ID = @id", P("id", item.ID));
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        DataRow d = dt.Rows[0];
                        if (dt.Columns.Contains("事件编号")) item.EventCode = DBTool.ToString(d["事件编号"]);
                        if (dt.Columns.Contains("事件状态")) item.EventState = DBTool.ToString(d["事件状态"]);
                        if (dt.Columns.Contains("上报人名称")) item.ReporterName = DBTool.ToString(d["上报人名称"]);
                        if (dt.Columns.Contains("上报人部门")) item.ReporterDepart = DBTool.ToString(d["上报人部门"]);
                        if (dt.Columns.Contains("上报时间")) item.ReportTime = DBTool.ToDateString(d["上报时间"], "yyyy-MM-dd HH:mm:ss");
                        if (dt.Columns.Contains("维修时间")) item.FinishTime = DBTool.ToDateString(d["维修时间"], "yyyy-MM-dd HH:mm:ss");
                        if (dt.Columns.Contains("故障描述")) item.Summary = DBTool.ToString(d["故障描述"]);
                    }
                }
                result.Add(item);
            }
            return result;
        }

        public List<EventItem> GetDeviceRepairRecord(string bizName, string deviceNo, string deviceId, out string errCode, out string errMsg)
        {
            string table;
            DataRow dr = FindDevice(bizName, deviceNo, deviceId, out table, out errCode, out errMsg);
            // The device may be given by number or by ID. The method below accepts only an ID.
            return dr == null ? new List<EventItem>() : RepairRecords(bizName, DBTool.ToInt(dr["ID"]));
        }

        public List<EventItem> GetRepairRecordData(string userID, string bizName, string emId, out string status, out string err)
        {
            string table;
            DataRow dr = FindDevice(bizName, null, emId, out table, out status, out err);
            return dr == null ? new List<EventItem>() : RepairRecords(bizName, DBTool.ToInt(dr["ID"]));
        }

        /// <summary>
        /// 设备的调度（调拨）记录：生命周期中的调拨
        /// </summary>
        public List<AllocationModel> GetAllocationRecordData(string userID, string bizName, string emId, out string status, out string err)
        {
            var result = new List<AllocationModel>();
            string table;
            DataRow dr = FindDevice(bizName, null, emId, out table, out status, out err);
            if (dr == null) return result;
            // Only 调拨 rows are read. The model's ID is the detail record's ID, not the lifecycle
            // row's ID.
            foreach (var r in LifeRows(bizName, DBTool.ToInt(dr["ID"]), "调拨"))
            {
                result.Add(new AllocationModel { ID = r["操作详情记录ID"], allocationTime = r["操作时间"], allocationPerson = r["操作人"], operDesc = r["操作描述"], pcUrl = r["PCUrl"], appUrl = r["AppUrl"] });
            }
            return result;
        }

        /// <summary>
        /// 设备的养护记录：养护任务设备点
        /// </summary>
        public List<MaintainModel> GetMaintainRecordData(string bizName, string emId, out string status, out string err)
        {
            var result = new List<MaintainModel>();
            // Only the existence of the business's ledger is checked; the device ID is matched
            // only against the maintenance points.
            string table = DeviceTable(bizName, out status, out err);
            if (status != "0000") return result;
            // Device points are joined to their tasks, skipping deleted points and deleted tasks,
            // with the newest task start first.
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select p.是否到位,p.是否反馈,p.反馈人,p.反馈时间,t.ID,t.任务编号,t.任务名称,t.执行周期 from 设备管理_养护任务设备点表 p
                join 设备管理_养护任务表 t on t.ID = p.任务ID where p.设备业务名称 = @biz and p.设备ID = @id and (p.是否删除 is null or p.是否删除 <> 1) and (t.是否删除 is null or t.是否删除 <> 1) order by t.任务开始时间 desc",
                P("biz", bizName), P("id", DBTool.ToInt(emId)));
            if (dt == null)
            {
                status = "2001";
                err = "查询养护记录失败";
                return result;
            }
            foreach (DataRow dr in dt.Rows)
            {
                result.Add(new MaintainModel { taskId = DBTool.ToInt(dr["ID"]), taskNo = DBTool.ToString(dr["任务编号"]), taskName = DBTool.ToString(dr["任务名称"]), taskCycle = DBTool.ToString(dr["执行周期"]), feedbackPerson = DBTool.ToString(dr["反馈人"]), feedbackTime = DBTool.ToDateString(dr["反馈时间"], "yyyy-MM-dd HH:mm:ss"), isArrived = DBTool.ToInt(dr["是否到位"]), isFeedback = DBTool.ToInt(dr["是否反馈"]) });
            }
            return result;
        }

        /// <summary>
        /// 业务下的设备类别
        /// </summary>
        public List<string> getEquipmentType(string bizName, out string status, out string errMsg)
        {
            status = "0000";
            errMsg = "";
            var result = new List<string>();
            string sql = "select distinct 父设备名称 from 设备关系配置表 where 父设备名称 is not null";
            // A business name limits the categories to that business. Without one, every distinct
            // category is returned.
            DataTable dt = string.IsNullOrWhiteSpace(bizName) ? DataBaseHelper.ExecuteDataTable(sql) : DataBaseHelper.ExecuteDataTable(sql + " and 设备名称 = @biz", P("biz", bizName));
            if (dt == null)
            {
                status = "2001";
                errMsg = "读取设备关系配置表失败";
                return result;
            }
            foreach (DataRow dr in dt.Rows) result.Add(DBTool.ToString(dr[0]));
            return result;
        }

        /// <summary>
        /// 部件登记：业务（emType，逗号分隔）的台账设备，分页
        /// </summary>
        public List<EquipmentModel> GetEquipmentList(int pageSize, int pageIndex, string bizName, string emType, string emInfo, string station, string status, string department, string sTime, string eTime, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            var list = new List<EquipmentModel>();
            var bizs = new List<string>();
            // The business is a comma list. An empty list makes GetLedgerTables return every
            // business that has a ledger.
            if (!string.IsNullOrWhiteSpace(bizName)) bizs.AddRange(bizName.Split(','));
            foreach (var t in GetLedgerTables(bizs))
            {
                var paras = new List<DbPara> { P("biz", t.Key) };
                string sql = "select * from " + t.Value + " where 业务名称 = @biz and (是否删除 is null or 是否删除 <> 1)";
                if (!string.IsNullOrWhiteSpace(emType)) { sql += " and 设备类别 in (" + DataBaseHelper.BuildWhereInSQL(emType.Split(',').Cast<object>().ToArray(), paras, "type") + ")"; }
                // The search covers a fixed set of fields: name, number and 安装地点. The configured
                // 台账检索字段 is not used here.
                if (!string.IsNullOrWhiteSpace(emInfo)) { sql += " and (设备名称 like @info or 设备编号 like @info or 安装地点 like @info)"; paras.Add(P("info", "%" + emInfo + "%")); }
                if (!string.IsNullOrWhiteSpace(station)) { sql += " and 所属站点 like @station"; paras.Add(P("station", "%" + station + "%")); }
                if (!string.IsNullOrWhiteSpace(status)) { sql += " and 状态 = @status"; paras.Add(P("status", status)); }
                if (!string.IsNullOrWhiteSpace(department)) { sql += " and 所属部门 = @dept"; paras.Add(P("dept", department)); }
                if (!string.IsNullOrWhiteSpace(sTime)) { sql += " and 启用时间 >= @st"; paras.Add(P("st", sTime)); }
                if (!string.IsNullOrWhiteSpace(eTime)) { sql += " and 启用时间 <= @et"; paras.Add(P("et", eTime)); }
                // The first failing table ends the call with the rows gathered so far and
                // "EX1001".
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql + " order by ID", paras.ToArray());
                if (dt == null)
                {
                    statusCode = "EX1001";
                    errMsg = "获取设备信息失败:" + t.Value;
                    return list;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    list.Add(new EquipmentModel
                    {
                        ID = DBTool.ToInt(dr["ID"]), bizName = t.Key, emType = DBTool.ToString(dr["设备类别"]), emNo = DBTool.ToString(dr["设备编号"]), emName = DBTool.ToString(dr["设备名称"]),
                        station = DBTool.ToString(dr["所属站点"]), department = DBTool.ToString(dr["所属部门"]), status = DBTool.ToString(dr["状态"]), fault = DBTool.ToString(dr["故障"]),
                        inDate = DBTool.ToDateString(dr["启用时间"]), address = DBTool.ToString(dr["安装地点"]), specModel = DBTool.ToString(dr["规格型号"])
                    });
                }
            }
            // The total is taken across all ledgers before paging, which is 1-based as in
            // GetAccountList.
            totalNum = list.Count;
            if (pageSize > 0 && pageIndex > 0) list = list.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            return list;
        }

        /// <summary>
        /// 生成设备编号：启用日期（yyyyMMdd）加台账中已编号设备的序号；bizInfo每项为"ID-业务名称"，sysInfo为编号前缀
        /// </summary>
        public void GenerateGisNumber(string sysInfo, List<string> bizInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            if (bizInfo == null || bizInfo.Count <= 0)
            {
                statusCode = "1001";
                errMsg = "参数有误，请检查！";
                return;
            }
            foreach (string info in bizInfo)
            {
                int id;
                string biz;
                string table;
                if (!ParseIdInfo(info, out id, out biz) || string.IsNullOrWhiteSpace(table = GetLedgerTable(biz)))
                {
                    statusCode = "1001";
                    errMsg = info + " 获取设备台账表失败！";
                    return;
                }
                string date;
                try
                {
                    // A 启用时间 value that cannot be converted falls back to today's date.
                    date = Convert.ToDateTime(DataBaseHelper.ExecuteScalar("select 启用时间 from " + table + " where ID = @id", P("id", id))).ToString("yyyyMMdd");
                }
                catch
                {
                    date = DateTime.Now.ToString("yyyyMMdd");
                }
                // The sequence is one more than the number of already numbered rows in the whole
                // table, across all businesses and including deleted rows. D3 sets a minimum
                // width, so 41 numbered rows give "042", while 1000 give "1001".
                int seq = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from " + table + " where 设备编号 is not null and 设备编号 <> ''")) + 1;
                // For example, prefix P, a start day D and sequence 42 give P, then D as yyyyMMdd,
                // then "042". A null prefix adds nothing.
                string no = (sysInfo ?? "") + date + seq.ToString("D3");
                // Devices are numbered one at a time, and the first device whose update affects no
                // row stops the batch.
                if (DataBaseHelper.ExecuteNonQuery("update " + table + " set 设备编号 = @no where ID = @id", P("no", no), P("id", id)) < 1)
                {
                    statusCode = "1001";
                    errMsg = info + " 修改设备编号失败！";
                    return;
                }
            }
        }

        /// <summary>
        /// 维修记录：事件（tableName的事件编号为eventID）涉及的设备（eqInfo："ID-业务名称"，逗号分隔）记入维修，设备置为故障
        /// </summary>
        public void addRepairRecord(string tableName, string eventID, string eqInfo, string userName, out string status, out string err)
        {
            status = "0000";
            err = "";
            // The event table must exist, because its name is written into the SQL.
            if (string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(eventID) || string.IsNullOrWhiteSpace(eqInfo) || !DataBaseHelper.ExistTable(tableName))
            {
                status = "1001";
                err = "参数有误，请检查！";
                return;
            }
            // The event's row ID is found from its 事件编号. A missing event gives an ID below 1 and
            // is rejected.
            int recordId = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select ID from " + tableName + " where 事件编号 = @code", P("code", eventID)));
            if (recordId < 1)
            {
                status = "1002";
                err = "事件不存在：" + eventID;
                return;
            }
            foreach (string info in eqInfo.Split(','))
            {
                int id;
                string biz;
                string table;
                if (!ParseIdInfo(info, out id, out biz) || string.IsNullOrWhiteSpace(table = GetLedgerTable(biz)))
                {
                    status = "1001";
                    err = info + " 设备信息有误！";
                    return;
                }
                string name = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 设备名称 from " + table + " where ID = @id", P("id", id)));
                // Setting 故障 to '故障' makes the device count in GetEquipmentFaultNumber.
                DataBaseHelper.ExecuteNonQuery("update " + table + " set 故障 = '故障' where ID = @id", P("id", id));
                // The event table and row ID are recorded as the detail, which is how
                // GetEventEqmentList and RepairRecords find this repair later. userName is
                // recorded both as operator and as reporter. A failed insert ends the loop with
                // its code.
                InsertEquipHistory(biz, id, name, "维修", userName, "设备报修", tableName, recordId.ToString(), userName, "", "", "", out status, out err);
                if (status != "0000") return;
            }
        }

        /// <summary>
        /// 事件上报选择部件：事件类型（业务名称）的台账设备；给出事件编号时为该事件已关联的设备
        /// </summary>
        public List<EquipInfo> GetEventEqmentList(string eventType, string tableName, string eventCode, out string status, out string err)
        {
            status = "0000";
            err = "";
            var result = new List<EquipInfo>();
            if (!string.IsNullOrWhiteSpace(eventCode))
            {
                if (string.IsNullOrWhiteSpace(tableName) || !DataBaseHelper.ExistTable(tableName))
                {
                    status = "1001";
                    err = "事件表有误";
                    return result;
                }
                // An unknown event code yields ID 0, so only lifecycle rows whose detail ID is "0"
                // would match.
                int recordId = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select ID from " + tableName + " where 事件编号 = @code", P("code", eventCode)));
                // The detail ID is compared as text, matching how InsertEquipHistory stores it.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from 设备管理_设备生命周期记录表 where 操作详情记录表 = @table and 操作详情记录ID = @id and (是否删除 is null or 是否删除 <> 1)", P("table", tableName), P("id", recordId.ToString()));
                if (dt == null) return result;
                foreach (DataRow dr in dt.Rows)
                {
                    string biz = DBTool.ToString(dr["业务类型"]);
                    // Each linked device is read again from its business's ledger, so deleted
                    // devices drop out. A device with several rows for this event, such as a
                    // repair and its feedback, appears once per row.
                    result.AddRange(Devices(biz, " and ID = @id", P("id", DBTool.ToInt(dr["设备ID"]))));
                }
                return result;
            }
            if (string.IsNullOrWhiteSpace(eventType))
            {
                status = "1001";
                err = "事件类型不能为空";
                return result;
            }
            // Without an event code, eventType is used as a business name and every device in its
            // ledger is returned.
            return Devices(eventType, "");
        }

        internal static List<EquipInfo> Devices(string bizName, string where, params DbPara[] paras)
        {
            var result = new List<EquipInfo>();
            string table = GetLedgerTable(bizName);
            if (string.IsNullOrWhiteSpace(table)) return result;
            // The caller's parameters come first and @biz is added last, so a caller's where
            // fragment must not use the name "biz".
            var all = new List<DbPara>(paras) { P("biz", bizName) };
            // where is appended as it is after the business and deletion filters, so it must begin
            // with " and".
            DataTable dt = DataBaseHelper.ExecuteDataTable("select * from " + table + " where 业务名称 = @biz and (是否删除 is null or 是否删除 <> 1)" + where + " order by ID", all.ToArray());
            if (dt == null) return result;
            foreach (DataRow dr in dt.Rows)
            {
                result.Add(new EquipInfo { ID = DBTool.ToInt(dr["ID"]), bizName = bizName, tableName = table, equipType = DBTool.ToString(dr["设备类别"]), equipNo = DBTool.ToString(dr["设备编号"]), equipName = DBTool.ToString(dr["设备名称"]), department = DBTool.ToString(dr["所属部门"]), address = DBTool.ToString(dr["安装地点"]), state = DBTool.ToString(dr["状态"]) });
            }
            return result;
        }

        /// <summary>
        /// 设备二维码：图片（base64，可带"data:...,"头）存入文件中心，路径写入台账的二维码字段
        /// </summary>
        public void addEquipmentQRCode(List<QRCodeModel> data, out string result, out string errMsg)
        {
            result = "0000";
            errMsg = "";
            if (data == null || data.Count == 0)
            {
                result = "1001";
                errMsg = "参数有误，请检查！";
                return;
            }
            foreach (QRCodeModel item in data)
            {
                string table = GetLedgerTable(item.bizName);
                // A missing ledger, a non-positive id or an empty image stops the batch at this
                // item.
                if (string.IsNullOrWhiteSpace(table) || DBTool.ToInt(item.id) < 1 || string.IsNullOrWhiteSpace(item.qrcode))
                {
                    result = "1001";
                    errMsg = item.bizName + "-" + item.id + " 设备信息有误！";
                    return;
                }
                byte[] bytes;
                try
                {
                    // Any header up to the first comma is removed: "data:image/png;base64,AAAA"
                    // becomes "AAAA". Invalid base64 is reported and not thrown.
                    bytes = Convert.FromBase64String(item.qrcode.Contains(",") ? item.qrcode.Substring(item.qrcode.IndexOf(',') + 1) : item.qrcode);
                }
                catch (FormatException)
                {
                    result = "1001";
                    errMsg = item.bizName + "-" + item.id + " 二维码数据有误！";
                    return;
                }
                // The file name depends only on the business and the numeric id, so saving again
                // for the same device uses the same name.
                string fileName = @"\示例设备管理系统\设备二维码\" + item.bizName + "-" + DBTool.ToInt(item.id) + ".jpg";
                // errMsg comes from the file center on failure.
                if (!FileDownload.FileCenter.AddFile(bytes, fileName, true, out errMsg))
                {
                    result = "2004";
                    return;
                }
                // The ledger stores the file-center name, not a local path. Items saved before a
                // failure keep their images.
                if (DataBaseHelper.ExecuteNonQuery("update " + table + " set 二维码 = @file where ID = @id", P("file", fileName), P("id", DBTool.ToInt(item.id))) < 1)
                {
                    result = "1004";
                    errMsg = item.bizName + "-" + item.id + " 保存二维码失败！";
                    return;
                }
            }
        }

        /// <summary>
        /// 业务信息：设备关系配置表的业务及其上级（类别）
        /// </summary>
        public List<BizInfoModel> GetBizInfoData(out string result, out string errMsg)
        {
            result = "0000";
            errMsg = "";
            var list = new List<BizInfoModel>();
            DataTable dt = Relations("");
            if (dt == null)
            {
                result = "2001";
                errMsg = "读取设备关系配置表失败";
                return list;
            }
            foreach (DataRow dr in dt.Rows)
            {
                string biz = DBTool.ToString(dr["设备名称"]);
                // One entry is made per relation row, with its ledger table looked up and 级别 read
                // as the level.
                list.Add(new BizInfoModel { bizName = biz, parent = DBTool.ToString(dr["父设备名称"]), tableName = GetLedgerTable(biz), level = DBTool.ToInt(dr["级别"]) });
            }
            return list;
        }

        /// <summary>
        /// 业务的设备数量，按类别；sysType为系统（业务类型）时为其下全部业务
        /// </summary>
        public List<BizEquipmentNumber> GetBizEquipmentNumber(string bizName, string sysType, out string result, out string errMsg)
        {
            // No extra condition is used, so every device not marked deleted is counted.
            return CountByType(bizName, sysType, "", out result, out errMsg);
        }

        /// <summary>
        /// 业务的故障设备数量，按类别
        /// </summary>
        public List<BizEquipmentNumber> GetEquipmentFaultNumber(string bizName, out string result, out string errMsg)
        {
            // Only rows marked '故障', as addRepairRecord sets them, are counted, across every
            // system.
            return CountByType(bizName, "", " and 故障 = '故障'", out result, out errMsg);
        }

        private List<BizEquipmentNumber> CountByType(string bizName, string sysType, string where, out string result, out string errMsg)
        {
            result = "0000";
            errMsg = "";
            var list = new List<BizEquipmentNumber>();
            DataTable dt = Relations(sysType);
            if (dt == null)
            {
                result = "2001";
                errMsg = "读取设备关系配置表失败";
                return list;
            }
            // Each business is counted once, in the order of its first relation row, even if it
            // appears under several categories.
            foreach (string biz in dt.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["设备名称"])).Distinct())
            {
                // bizName is a comma list matched exactly. A blank value keeps every business.
                if (!string.IsNullOrWhiteSpace(bizName) && !bizName.Split(',').Contains(biz)) continue;
                string table = GetLedgerTable(biz);
                // Unlike the other readers, a missing ledger or a failed count is skipped without
                // an error.
                if (string.IsNullOrWhiteSpace(table)) continue;
                // where is appended as raw SQL. The callers here pass only fixed fragments.
                DataTable counts = DataBaseHelper.ExecuteDataTable("select 设备类别, count(*) as NUM from " + table + " where 业务名称 = @biz and (是否删除 is null or 是否删除 <> 1)" + where + " group by 设备类别", P("biz", biz));
                if (counts == null) continue;
                foreach (DataRow c in counts.Rows)
                {
                    list.Add(new BizEquipmentNumber { bizName = biz, type = DBTool.ToString(c["设备类别"]), number = DBTool.ToInt(c["NUM"]) });
                }
            }
            return list;
        }

        /// <summary>
        /// "2017"或"2017.11"：该年或该月的起止
        /// </summary>
        private static bool ParsePeriod(string date, out DateTime start, out DateTime end)
        {
            start = end = DateTime.MinValue;
            if (string.IsNullOrWhiteSpace(date)) return false;
            // '.', '-' and '/' all separate the parts, and parts after the month are ignored:
            // "2017.11.5" gives November.
            string[] parts = date.Trim().Split('.', '-', '/');
            int year, month = 0;
            if (!int.TryParse(parts[0], out year) || year < 1900 || year > 9999) return false;
            if (parts.Length > 1 && (!int.TryParse(parts[1], out month) || month < 1 || month > 12)) return false;
            // The end is exclusive. "2017.11" gives start 2017-11-01 and end 2017-12-01, and
            // "2017" gives 2017-01-01 to 2018-01-01.
            start = month > 0 ? new DateTime(year, month, 1) : new DateTime(year, 1, 1);
            end = month > 0 ? start.AddMonths(1) : start.AddYears(1);
            return true;
        }

        /// <summary>
        /// 维修数量：该年（月）生命周期中的维修，按业务
        /// </summary>
        public List<MaintainNumberModel> GetMaintainNumber(string date, out string result, out string errMsg)
        {
            result = "0000";
            errMsg = "";
            var list = new List<MaintainNumberModel>();
            DateTime start, end;
            if (!ParsePeriod(date, out start, out end))
            {
                result = "1001";
                errMsg = "日期应为年或年.月，例如2017或2017.11";
                return list;
            }
            // Only '维修' rows are counted, not '维修反馈'. The range is half-open, and the bounds are
            // sent as formatted text.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select 业务类型, count(*) as NUM from 设备管理_设备生命周期记录表 where 操作类型 = '维修' and 操作时间 >= @s and 操作时间 < @e and (是否删除 is null or 是否删除 <> 1) group by 业务类型",
                P("s", start.ToString("yyyy-MM-dd HH:mm:ss")), P("e", end.ToString("yyyy-MM-dd HH:mm:ss")));
            if (dt == null)
            {
                result = "2001";
                errMsg = "查询维修数量失败";
                return list;
            }
            foreach (DataRow dr in dt.Rows) list.Add(new MaintainNumberModel { bizName = DBTool.ToString(dr["业务类型"]), number = DBTool.ToInt(dr["NUM"]) });
            return list;
        }

        /// <summary>
        /// 养护数量：该年（月）开始的养护任务的设备点，按业务，及其中已反馈（或无需反馈而已到位）的
        /// </summary>
        public List<RepairNumberModel> GetRepairNumber(string date, out string result, out string errMsg)
        {
            result = "0000";
            errMsg = "";
            var list = new List<RepairNumberModel>();
            DateTime start, end;
            if (!ParsePeriod(date, out start, out end))
            {
                result = "1001";
                errMsg = "日期应为年或年.月，例如2017或2017.11";
                return list;
            }
            // NUM counts every point of a task that started in the period. DONE counts a point
            // when feedback was required and given, or when it was not required (null or 0) and
            // the point was reached. For example, three points — required and given, not required
            // and reached, required but not given — give NUM 3 and DONE 2.
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select p.设备业务名称, count(*) as NUM,
                sum(case when (p.需要反馈 = 1 and p.是否反馈 = 1) or ((p.需要反馈 is null or p.需要反馈 = 0) and p.是否到位 = 1) then 1 else 0 end) as DONE
                from 设备管理_养护任务设备点表 p join 设备管理_养护任务表 t on t.ID = p.任务ID
                where t.任务开始时间 >= @s and t.任务开始时间 < @e and (t.是否删除 is null or t.是否删除 <> 1) and (p.是否删除 is null or p.是否删除 <> 1)
                group by p.设备业务名称", P("s", start.ToString("yyyy-MM-dd HH:mm:ss")), P("e", end.ToString("yyyy-MM-dd HH:mm:ss")));
            if (dt == null)
            {
                result = "2001";
                errMsg = "查询养护数量失败";
                return list;
            }
            foreach (DataRow dr in dt.Rows) list.Add(new RepairNumberModel { bizName = DBTool.ToString(dr["设备业务名称"]), number = DBTool.ToInt(dr["NUM"]), finished = DBTool.ToInt(dr["DONE"]) });
            return list;
        }

        /// <summary>
        /// 记一条设备生命周期：业务、设备、操作类型（入库、调拨、维修、养护...）、操作人、描述、详情记录（表及其ID）；
        /// reportPerson、reportTime给出时为上报人与操作时间
        /// </summary>
        public void InsertEquipHistory(string bizName, int deviceId, string deviceName, string operType, string operPerson, string operDesc, string detailTable, string detailId,
            string reportPerson, string reportTime, string pcUrl, string appUrl, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            DateTime time;
            // A reportTime that is empty or cannot be parsed falls back to the current time.
            // Either way, the time is stored in the fixed text form.
            string operTime = DateTime.TryParse(reportTime, out time) ? time.ToString("yyyy-MM-dd HH:mm:ss") : DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Null arguments are stored as empty strings. 是否删除 starts at 0, so every reader that
            // excludes deleted rows sees the new row.
            int n = DataBaseHelper.ExecuteNonQuery(@"insert into 设备管理_设备生命周期记录表(业务类型,设备ID,设备名称,操作类型,操作人,操作时间,操作描述,操作详情记录表,操作详情记录ID,上报人,PCUrl,AppUrl,是否删除)
                values(@biz,@id,@name,@type,@person,@time,@desc,@table,@detail,@reporter,@pc,@app,0)",
                P("biz", bizName ?? ""), P("id", deviceId), P("name", deviceName ?? ""), P("type", operType ?? ""), P("person", operPerson ?? ""), P("time", operTime), P("desc", operDesc ?? ""),
                P("table", detailTable ?? ""), P("detail", detailId ?? ""), P("reporter", reportPerson ?? ""), P("pc", pcUrl ?? ""), P("app", appUrl ?? ""));
            // No affected row sets "2001". Callers that ignore the out codes do not notice this
            // failure.
            if (n < 1)
            {
                statusCode = "2001";
                errMsg = "记录设备生命周期失败";
            }
        }
    }
}
