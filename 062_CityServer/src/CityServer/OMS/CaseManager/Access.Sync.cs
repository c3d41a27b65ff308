/*
 * Compares the case manager catalogue, field configuration and physical table definitions of
 * another database with those of the workflow database, and copies the differences across.
 * QuerySyncPairs builds one SyncPair per source catalogue table by calling QueryTablesOn,
 * QueryDbTableOn and QueryFieldsOn on both connection strings, all through QueryOn. It records
 * each kind of difference both in lists and as bits of DiffType. The SyncPair method then consumes
 * such a pair: it repairs the physical table first, then overwrites the catalogue row, then adds
 * or updates fields and optionally removes extra ones. Each query opens and closes its own
 * connection, so nothing is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;

namespace CityServer.OMS.CaseManager
{
    /// <summary>
    /// The comparison of another database's case manager tables with this one's (SyncPair) and the
    /// sync that brings them over, which the OMS service's CM_Table_ sync operations call and no part
    /// holds. A table's columns are read from information_schema; an ID column of a whole-number type
    /// is taken as its identity key.
    /// </summary>
    public static partial class Access
    {
        /// <summary>Reads rows of a query on the database of connectionString.</summary>
        private static List<T> QueryOn<T>(string connectionString, string sql, Func<SqlDataReader, T> read, params object[] parameters)
        {
            // Rows are mapped by the read delegate in reader order; the connection, command and
            // reader are disposed even when read throws.
            var result = new List<T>();
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    // The trailing arguments are flattened name/value pairs, so ("@表名", "x") gives
                    // one parameter; a name without a following value is skipped because the loop
                    // needs i + 1 < Length.
                    for (int i = 0; i + 1 < parameters.Length; i += 2)
                        AddSqlParameter(cmd, (string)parameters[i], parameters[i + 1]);
                    using (SqlDataReader reader = cmd.ExecuteReader())
                        while (reader.Read())
                            result.Add(read(reader));
                }
            }
            return result;
        }

        /// <summary>The catalogue's tables of a database.</summary>
        private static List<Table> QueryTablesOn(string connectionString)
        {
            // The catalogue is returned ordered by 表名, one Table per row.
            return QueryOn(connectionString, "select * from 工单表配置表 order by 表名", reader => new Table
            {
                ID = Convert.ToInt32(reader["ID"]),
                Name = Convert.ToString(reader["表名"]),
                Alias = Convert.ToString(reader["别名"]),
                Style = Convert.ToString(reader["表格样式"]),
                OfficeTmpl = Convert.ToString(reader["导出模板"]),
                WebTmpl = Convert.ToString(reader["显示模板"]),
                Interface = Convert.ToString(reader["接口配置"]),
            });
        }

        /// <summary>The configured fields of a table of a database, in their order.</summary>
        private static List<Field> QueryFieldsOn(string connectionString, string tableName)
        {
            // Fields come back in 显示顺序 order. The span columns are read with ToInt given 1 as its
            // second argument, and each flag counts as set when ToInt returns nonzero.
            return QueryOn(connectionString, "select * from 工单表字段配置表 where 表名 = @表名 order by 显示顺序", reader => new Field
            {
                ID = Convert.ToInt32(reader["ID"]),
                Name = Convert.ToString(reader["字段名"]),
                Alias = Convert.ToString(reader["别名"]),
                Group = Convert.ToString(reader["界面分组"]),
                StoreType = Convert.ToString(reader["类型"]),
                Shape = Convert.ToString(reader["形态"]),
                Unit = Convert.ToString(reader["单位"]),
                Config = Convert.ToString(reader["配置信息"]),
                Preset = Convert.ToString(reader["预设值"]),
                RowSpan = ToInt(reader["纵跨距"], 1),
                ColSpan = ToInt(reader["横跨距"], 1),
                ReadOnly = ToInt(reader["只读"]) != 0,
                ValidationRule = Convert.ToString(reader["验证规则"]),
                EditableLater = ToInt(reader["可否补正"]) != 0,
                SyncEvent = ToInt(reader["同步到事件"]),
                ExceptionValue = Convert.ToString(reader["触发异常值"]),
                ExceptionEvent = Convert.ToString(reader["触发事件"]),
                ExceptionEventFields = Convert.ToString(reader["触发事件字段集"]),
                Order = ToInt(reader["显示顺序"]),
            }, "@表名", tableName);
        }

        /// <summary>A table of a database as its definition (null when the table does not exist).</summary>
        private static DbTable QueryDbTableOn(string connectionString, string tableName)
        {
            // Columns are matched on TABLE_NAME alone and kept in ORDINAL_POSITION order, so the
            // DbColumn array follows the table's column order.
            var columns = QueryOn(connectionString, "select COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, IS_NULLABLE from information_schema.columns\n"
                + "where TABLE_NAME = @tableName order by ORDINAL_POSITION", reader =>
            {
                string type = Convert.ToString(reader["DATA_TYPE"]);
                // Character and binary types get their length appended: a maximum length of 50
                // gives "nvarchar(50)", a negative length gives "nvarchar(max)", and a null length
                // appends nothing.
                if (type.Contains("char") || type.Contains("binary"))
                    type += reader["CHARACTER_MAXIMUM_LENGTH"] == DBNull.Value ? "" : string.Format("({0})", ToInt(reader["CHARACTER_MAXIMUM_LENGTH"]) < 0 ? "max" : Convert.ToString(reader["CHARACTER_MAXIMUM_LENGTH"]));
                string name = Convert.ToString(reader["COLUMN_NAME"]);
                // A column named ID in any letter case whose type is int or bigint is taken as the
                // identity key and is always NOT NULL, whatever IS_NULLABLE says.
                bool key = string.Compare(name, "ID", true) == 0 && (type == "int" || type == "bigint");
                return new DbColumn(name, type, key ? "IDENTITY(1,1)" : "", key || Convert.ToString(reader["IS_NULLABLE"]) == "NO" ? "NOT NULL" : "NULL");
            }, "@tableName", tableName);
            // No columns means the table does not exist; QuerySyncPairs reads this null as a
            // missing physical table.
            if (columns.Count == 0)
                return null;
            // Primary is "ID" when an identity column was found, otherwise the first column's
            // name; columns (Code, Name) give "Code".
            return new DbTable { Name = tableName, Columns = columns.ToArray(), Primary = columns.Any(c => c.Identity.Length > 0) ? "ID" : columns[0].Name };
        }

        /// <summary>
        /// 比较另一数据库(connectionString)与本库的工单表: 每个源表一对
        /// </summary>
        public static List<SyncPair> QuerySyncPairs(string connectionString)
        {
            var result = new List<SyncPair>();
            // The destination is always the workflow database, and its catalogue is read once and
            // reused for every source table.
            string dest = ConnectionStringManager.WorkflowConnectionString;
            var destTables = QueryTablesOn(dest);
            foreach (var src in QueryTablesOn(connectionString))
            {
                // Destination definition and fields are looked up under the source table's name;
                // the catalogue row is matched without regard to case.
                var pair = new SyncPair
                {
                    TableName = src.Name,
                    SrcTable = src,
                    SrcDbTable = QueryDbTableOn(connectionString, src.Name),
                    SrcFields = QueryFieldsOn(connectionString, src.Name),
                    DestTable = destTables.FirstOrDefault(t => string.Compare(t.Name, src.Name, true) == 0),
                    DestDbTable = QueryDbTableOn(dest, src.Name),
                    DestFields = QueryFieldsOn(dest, src.Name),
                };
                // A missing catalogue row sets MissTableInfo; otherwise the row differs when
                // Equals is false or when the separate Style comparison is nonzero.
                if (pair.DestTable == null)
                    pair.DiffType |= SyncDiffType.MissTableInfo;
                else if (!src.Equals(pair.DestTable) || Utilties.CompareString(src.Style, pair.DestTable.Style) != 0)
                    pair.DiffType |= SyncDiffType.DiffTableInfo;
                // With no source table nothing column-level is checked; with a source table but no
                // destination table only MissDbTable is set and the column lists stay empty.
                if (pair.SrcDbTable != null && pair.DestDbTable == null)
                    pair.DiffType |= SyncDiffType.MissDbTable;
                else if (pair.SrcDbTable != null)
                    foreach (var column in pair.SrcDbTable.Columns)
                    {
                        // Columns are matched by name without regard to case; a source column
                        // absent from the destination goes to MissDbColumns and is not
                        // type-checked.
                        var destColumn = pair.DestDbTable.Columns.FirstOrDefault(c => string.Compare(c.Name, column.Name, true) == 0);
                        string type, destType;
                        int length, destLength;
                        if (destColumn == null)
                        {
                            pair.MissDbColumns.Add(column);
                            continue;
                        }
                        Initialization.ParseColumnType(column.Type, out type, out length);
                        Initialization.ParseColumnType(destColumn.Type, out destType, out destLength);
                        // Length is compared only when the parsed type names agree, so each source
                        // column lands in at most one of the three lists.
                        if (type != destType)
                            pair.DiffDbColumns.Add(column);
                        else if (length != destLength)
                            pair.DiffLengthDbColumns.Add(column);
                    }
                if (pair.MissDbColumns.Count > 0) pair.DiffType |= SyncDiffType.MissDbColumn;
                if (pair.DiffDbColumns.Count > 0) pair.DiffType |= SyncDiffType.DiffDbColumn;
                if (pair.DiffLengthDbColumns.Count > 0) pair.DiffType |= SyncDiffType.DiffDbColumnLength;
                // A source field missing by name goes to MissFields, one that fails Equals goes to
                // DiffFields, and only an otherwise equal field with a different Order goes to
                // DiffOrderFields.
                for (int i = 0; i < pair.SrcFields.Count; i++)
                {
                    var field = pair.SrcFields[i];
                    int at = pair.DestFields.FindIndex(f => string.Compare(f.Name, field.Name, true) == 0);
                    if (at < 0)
                        pair.MissFields.Add(field);
                    else if (!field.Equals(pair.DestFields[at]))
                        pair.DiffFields.Add(field);
                    else if (field.Order != pair.DestFields[at].Order)
                        pair.DiffOrderFields.Add(field);
                }
                // Destination fields with no source field of the same name; SyncPair deletes them
                // only when removeExtraFields is set.
                pair.ExtraFields.AddRange(pair.DestFields.Where(f => !pair.SrcFields.Any(s => string.Compare(s.Name, f.Name, true) == 0)));
                if (pair.MissFields.Count > 0) pair.DiffType |= SyncDiffType.MissFieldInfo;
                if (pair.DiffFields.Count > 0) pair.DiffType |= SyncDiffType.DiffFieldInfo;
                if (pair.ExtraFields.Count > 0) pair.DiffType |= SyncDiffType.ExtraFieldInfo;
                if (pair.DiffOrderFields.Count > 0) pair.DiffType |= SyncDiffType.DiffFieldOrder;
                // NeedSync is true whenever any difference bit was set.
                pair.NeedSync = pair.DiffType != SyncDiffType.None;
                result.Add(pair);
            }
            return result;
        }

        /// <summary>
        /// 同步一对工单表: 表与列(Initialization.FixTableAndColumns), 表配置, 字段配置(多余字段在 removeExtraFields 时删除)
        /// </summary>
        public static bool SyncPair(SyncPair pair, bool removeExtraFields, bool changeFieldType, bool reduceFieldLength, ref string message)
        {
            // The physical table is fixed first with the change-type and reduce-length flags; a
            // false result returns before any catalogue row or field is touched, leaving message
            // as FixTableAndColumns set it.
            if (pair.SrcDbTable != null && !Initialization.FixTableAndColumns(pair.SrcDbTable, ref message, changeFieldType, reduceFieldLength))
                return false;
            var table = pair.DestTable;
            // Without a destination catalogue row AddTable creates one, whose remaining properties
            // are then overwritten from the source.
            if (table == null)
                table = AddTable(pair.SrcTable.Name, pair.SrcTable.Alias);
            // The destination row keeps its ID and Name; only alias, style, templates and
            // interface are copied.
            table.Alias = pair.SrcTable.Alias;
            table.Style = pair.SrcTable.Style;
            table.OfficeTmpl = pair.SrcTable.OfficeTmpl;
            table.WebTmpl = pair.SrcTable.WebTmpl;
            table.Interface = pair.SrcTable.Interface;
            UpdateTable(table);
            foreach (var field in pair.MissFields)
                AddField(table.Name, field);
            // The pair's own source Field objects are changed in place: each gets the ID of the
            // same-named destination field and a null StoreType before UpdateField, so afterwards
            // they carry destination IDs.
            foreach (var field in pair.DiffFields.Concat(pair.DiffOrderFields))
            {
                field.ID = pair.DestFields.First(f => string.Compare(f.Name, field.Name, true) == 0).ID;
                field.StoreType = null;
                UpdateField(field);
            }
            // ExtraFields came from DestFields, so their IDs already point at destination rows.
            if (removeExtraFields)
                foreach (var field in pair.ExtraFields)
                    RemoveField(field.ID);
            return true;
        }
    }
}
