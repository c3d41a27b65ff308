/*
 * Exposes case-manager REST operations for two jobs: bringing this database's tables in line with
 * another SQL Server database, and converting stored coordinates. Every operation runs its body
 * through CaseManagerJob and returns the result object that body builds. Conversion settings
 * arrive as CM_Table_transSetConfigItem JSON and TransConfigOf turns them into a CoordTransConfig.
 * Completing a configuration keeps the JSON in the registry and installs the config on the static
 * CoordTrans.Config. A run reloads the registry copy when that static is still null. Sync
 * operations query the pairs afresh from the connection string, and the last comparison is also
 * held in the static syncPairs for reloading.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using CityServer.OMS.CaseManager;
using Newtonsoft.Json;

namespace CityServer.OMS
{
    /// <summary>
    /// The case manager's sync of its tables from another database (CM_Table_ sync operations, on
    /// Access.QuerySyncPairs / SyncPair and Initialization.FixTableAndColumns), and its coordinate
    /// conversion of the stored data (CM_Table_ transform operations):
    /// the tasks (Transfrom.QueryTransTasks), the conversion's settings as the settings form gives them
    /// (CM_Table_transSetConfigItem), kept in the case manager's registry key (AppRegistry, value
    /// TransConfig) and made CoordTrans.Config when completed, a test of one coordinate, and the run.
    /// </summary>
    public partial class REST
    {
        /// <summary>The ellipsoids in the order the settings' indexes name them.</summary>
        private static readonly string[] Ellipsoids = { Ellipsoid.ELLIPSOID_CGCS2000, Ellipsoid.ELLIPSOID_BEIJIN54, Ellipsoid.ELLIPSOID_XIAN80, Ellipsoid.ELLIPSOID_WGS84 };

        /// <summary>
        /// Name of the registry value under AppRegistry.Root that StoredTransConfig reads and
        /// CM_Table_CompleteSetConfig writes.
        /// </summary>
        private const string TransConfigValue = "TransConfig";

        /// <summary>
        /// Parses with the invariant culture, so the decimal separator is always '.', whatever the
        /// server's locale.
        /// </summary>
        private static double Number(string text, double empty = 0)
        {
            // Null or blank text yields the fallback, e.g. Number(" ") is 0 and Number("", 1) is
            // 1; any other non-numeric text makes double.Parse throw FormatException.
            return string.IsNullOrWhiteSpace(text) ? empty : double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>The conversion's configuration of the settings form's values.</summary>
        private static CoordTransConfig TransConfigOf(CM_Table_transSetConfigItem item)
        {
            // The select indexes are cast straight to CoordType and index Ellipsoids, so an
            // ellipsoid index outside 0..3 throws IndexOutOfRangeException; blank central
            // meridians and offsets become 0.
            var config = new CoordTransConfig
            {
                sourceCoordType = (CoordType)item.sCoordTypeSelectI,
                targetCoordType = (CoordType)item.tCoordTypeSelectI,
                sourceProjectInfo = new ProjectInfo { EllipsoidType = Ellipsoids[item.sEllipsoidSelectI], L0 = Number(item.sMidLineText), DX = Number(item.sXOffsetText), DY = Number(item.sYOffsetText) },
                targetProjectInfo = new ProjectInfo { EllipsoidType = Ellipsoids[item.tEllipsoidSelectI], L0 = Number(item.tMidLineText), DX = Number(item.tXOffsetText), DY = Number(item.tYOffsetText) },
            };
            // param7 chooses seven parameters over four; a blank four-parameter K becomes 1, while
            // every blank seven-parameter value, K included, becomes 0.
            if (item.param7)
                config.transParam = new SevenParam
                {
                    DX = Number(item.p7XOffsetText), DY = Number(item.p7YOffsetText), DZ = Number(item.p7ZOffsetText),
                    WX = Number(item.p7AngleXText), WY = Number(item.p7AngleYText), WZ = Number(item.p7AngleZText), K = Number(item.p7KText),
                };
            else
                config.transParam = new FourParam { DX = Number(item.p4XOffsetText), DY = Number(item.p4YOffsetText), T = Number(item.p4AngleText), K = Number(item.p4KText, 1) };
            return config;
        }

        /// <summary>The settings kept by the last completed configuration, or null.</summary>
        private static CM_Table_transSetConfigItem StoredTransConfig()
        {
            // A missing value gives null, and so does a value that is not a string, because of the
            // as cast.
            var stored = AppRegistry.Root.GetValue(TransConfigValue) as string;
            return stored == null ? null : JsonConvert.DeserializeObject<CM_Table_transSetConfigItem>(stored);
        }

        public Message CM_Table_ReloadTransformFields()
        {
            return CaseManagerJob(() =>
            {
                var tasks = Transfrom.QueryTransTasks();
                // GroupOrder is built once from every task's group and then maps each task's group
                // to its groupOrder.
                var groupOrder = GroupOrder(tasks.Select(t => t.Group));
                var result = new CM_Table_TransTaskResult { success = true };
                // Each task keeps its list position as order and starts checked only when its
                // Count is above zero.
                for (int i = 0; i < tasks.Count; i++)
                    result.root.Add(new CM_Table_TransTask
                    {
                        Group = tasks[i].Group, TableName = tasks[i].TableName, FieldName = tasks[i].FieldName, Type = tasks[i].Type,
                        Desc = tasks[i].Desc, PrimaryField = tasks[i].PrimaryField, Clause = tasks[i].Clause, Count = tasks[i].Count.ToString(),
                        check = tasks[i].Count > 0, groupOrder = groupOrder(tasks[i].Group), order = i,
                    });
                return result;
            });
        }

        /// <summary>The settings of the last completed configuration (defaults when none was completed).</summary>
        public Message CM_Table_transSetConfig()
        {
            // With nothing stored, the form gets empty fields except four-parameter K "1", the
            // same fallback TransConfigOf gives that field.
            return CaseManagerJob(() => new CM_Table_transSetConfigResult { success = true, root = StoredTransConfig() ?? new CM_Table_transSetConfigItem { p4KText = "1" } });
        }

        /// <summary>sourceCoord "x,y" converted with the settings transConfig (CM_Table_transSetConfigItem's JSON).</summary>
        public Message CM_Table_TestTrans(string transConfig, string sourceCoord)
        {
            return CaseManagerJob(() =>
            {
                var config = TransConfigOf(JsonConvert.DeserializeObject<CM_Table_transSetConfigItem>(transConfig));
                // A null coordinate becomes an empty string, which splits into one part and gets
                // the red error answer; parts after the second are ignored, e.g. "1,2,3" converts
                // 1 and 2.
                var xy = (sourceCoord ?? "").Split(',');
                if (xy.Length < 2)
                    return new CM_Table_TestTransResult { message = "坐标格式不正确", root = new CM_Table_TestTran { text = sourceCoord, backColor = "Red" } };
                // The static configuration is swapped for this one conversion and restored in
                // finally, so a test never replaces the completed configuration, even when Convert
                // throws.
                var saved = CoordTrans.Config;
                double x, y;
                try
                {
                    CoordTrans.Config = config;
                    CoordTrans.Convert(Number(xy[0]), Number(xy[1]), out x, out y);
                }
                finally
                {
                    CoordTrans.Config = saved;
                }
                // Invariant formatting keeps a decimal comma from clashing with the comma between
                // x and y.
                return new CM_Table_TestTransResult
                {
                    success = true,
                    root = new CM_Table_TestTran { text = x.ToString(CultureInfo.InvariantCulture) + "," + y.ToString(CultureInfo.InvariantCulture), backColor = "White" }
                };
            });
        }

        /// <summary>Keeps the settings transConfig and makes them the conversion's configuration.</summary>
        public Message CM_Table_CompleteSetConfig(string transConfig)
        {
            return CaseManagerJob(() =>
            {
                var item = JsonConvert.DeserializeObject<CM_Table_transSetConfigItem>(transConfig);
                // Converting before storing means settings that TransConfigOf rejects, such as a
                // bad number or ellipsoid index, are neither kept in the registry nor installed.
                var config = TransConfigOf(item);
                // The item is serialised again rather than kept as the received text, so only the
                // item's own properties are stored.
                AppRegistry.Root.SetValue(TransConfigValue, JsonConvert.SerializeObject(item));
                CoordTrans.Config = config;
                return new BaseResult { success = true };
            });
        }

        /// <summary>
        /// Converts the tasks transTask (CM_Table_TransTask's JSON list; only those checked) with the kept
        /// configuration; in test mode (textMode) nothing is written back. Answers the log and the errors.
        /// </summary>
        public Message CM_Table_TestMode(string transTask, bool textMode)
        {
            return CaseManagerJob(() =>
            {
                // An installed configuration lasts only while the process runs, so after a restart
                // the registry copy is loaded here; with neither, the answer is unsuccessful and
                // nothing is converted.
                if (CoordTrans.Config == null)
                {
                    var stored = StoredTransConfig();
                    if (stored == null)
                        return new BaseResult { message = "未设置坐标转换参数" };
                    CoordTrans.Config = TransConfigOf(stored);
                }
                // Unchecked tasks are dropped, and Count is not carried over; the TransTask
                // constructor takes PrimaryField last, after Clause.
                var tasks = JsonConvert.DeserializeObject<CM_Table_TransTask[]>(transTask).Where(t => t.check)
                    .Select(t => new TransTask(t.Group, t.TableName, t.FieldName, t.Type, t.Desc, t.Clause, t.PrimaryField)).ToList();
                var errors = new StringWriter();
                var log = new StringWriter();
                // TestMode is static, so it keeps this value after the run until the next call
                // sets it.
                Transfrom.TestMode = textMode;
                bool done = Transfrom.Execute(tasks, errors, log);
                // Success needs both Execute's true and an empty errors writer; the log is split
                // on CR and LF with empty entries removed, so CRLF pairs and blank lines yield no
                // empty strings.
                return new CM_Result<string[]>
                {
                    success = done && errors.ToString().Length == 0,
                    message = errors.ToString(),
                    root = log.ToString().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries),
                };
            });
        }

        /// <summary>The pairs of the last comparison (CM_Table_ReloadSyncTable).</summary>
        private static List<SyncPair> syncPairs = new List<SyncPair>();

        /// <summary>A connection string as the operation receives it: the service's parameter check (212's
        /// CivParameterValidater) turns its semicolons full-width.</summary>
        private static string ConnectionStringOf(string connectionString)
        {
            // Only full-width semicolons are mapped back, and null becomes an empty string.
            return (connectionString ?? "").Replace("；", ";");
        }

        /// <summary>The tables of this database's catalogue, which a sync brings in line.</summary>
        public Message CM_Table_GetSyncTables()
        {
            // Lists this database's tables only and does not read syncPairs.
            return CaseManagerJob(() => new CM_Result<List<Table>> { success = true, root = Access.QueryTables() });
        }

        public Message CM_Table_LoadSyncTables()
        {
            // Answers the whole list of the last comparison without the checkboxHide filter;
            // before any comparison the list is empty.
            return CaseManagerJob(() => new CM_Table_GetSyncPairResult { success = true, root = syncPairs });
        }

        /// <summary>Compares the tables of the database of connectionString with this one's; checkboxHide leaves out those that are the same.</summary>
        public Message CM_Table_ReloadSyncTable(string connectionString, bool checkboxHide)
        {
            return CaseManagerJob(() =>
            {
                // The stored list is replaced in full before filtering, so CM_Table_LoadSyncTables
                // later answers every pair, not only the shown ones.
                syncPairs = Access.QuerySyncPairs(ConnectionStringOf(connectionString));
                // With checkboxHide false every pair is returned; with true only pairs whose
                // NeedSync is set.
                return new CM_Table_GetSyncPairResult { success = true, root = syncPairs.Where(p => p.NeedSync || !checkboxHide).ToList() };
            });
        }

        public Message CM_Table_Parse(string connectionString)
        {
            return CaseManagerJob(() =>
            {
                // SqlConnectionStringBuilder throws ArgumentException on a malformed string or
                // unknown keyword, and the password is answered as it stands in the string.
                var builder = new SqlConnectionStringBuilder(ConnectionStringOf(connectionString));
                return new CM_Result<CM_Table_ConnectionString>
                {
                    success = true,
                    root = new CM_Table_ConnectionString { DataSource = builder.DataSource, UserID = builder.UserID, Password = builder.Password, InitialCatalog = builder.InitialCatalog }
                };
            });
        }

        /// <summary>The databases of a server; the password as the login sends it (RSA, by the key keyID).</summary>
        public Message CM_Table_GetDataBaseList(string datasource, string userid, string password, string keyID)
        {
            return CaseManagerJob(() =>
            {
                // Connecting to master means no database has to be chosen beforehand to list them
                // all.
                var builder = new SqlConnectionStringBuilder { DataSource = datasource, UserID = userid, Password = CityServer.Lawer.EncryptHelper.RSADecrypt(password, keyID), InitialCatalog = "master" };
                var result = new CM_PublicClassResult { success = true };
                using (var conn = new SqlConnection(builder.ConnectionString))
                using (var cmd = conn.CreateCommand())
                {
                    conn.Open();
                    // The query text is fixed, so none of the received values reach the SQL.
                    cmd.CommandText = "select name from sys.databases order by name";
                    using (var reader = cmd.ExecuteReader())
                        while (reader.Read())
                            result.root.Add(new CM_PublicClassItems { text = reader.GetString(0), value = reader.GetString(0) });
                }
                return result;
            });
        }

        private static List<SyncPair> SelectedSyncPairs(string connectionString, string selectSyncs)
        {
            var names = Names(selectSyncs);
            // Pairs are queried afresh rather than taken from syncPairs, and names match table
            // names case-insensitively; a name with no matching pair is silently dropped.
            return Access.QuerySyncPairs(ConnectionStringOf(connectionString)).Where(p => names.Any(n => string.Compare(n, p.TableName, true) == 0)).ToList();
        }

        /// <summary>What the sync of the tables selectSyncs (comma-separated) will do.</summary>
        public Message CM_Table_SyncConfirm(string connectionString, string selectSyncs, bool removeExtraFields, bool changeFieldType, bool reduceFieldLength)
        {
            return CaseManagerJob(() =>
            {
                var result = new CM_Table_SyncConfirm { success = true };
                foreach (var pair in SelectedSyncPairs(connectionString, selectSyncs))
                {
                    // Each pair adds one line per kind of change, every line prefixed with the
                    // bracketed table name.
                    string name = "[" + pair.TableName + "] ";
                    // Bit tests against DiffType's flags decide the table-level lines, here a
                    // missing table.
                    if ((pair.DiffType & SyncDiffType.MissDbTable) != 0) result.root.Add(name + "创建表");
                    // Missing columns and, below, changed lengths are listed whenever present;
                    // type changes need changeFieldType and extra field configurations need
                    // removeExtraFields.
                    if (pair.MissDbColumns.Count > 0) result.root.Add(name + "补充字段: " + string.Join(", ", pair.MissDbColumns.Select(c => c.Name)));
                    if (changeFieldType && pair.DiffDbColumns.Count > 0) result.root.Add(name + "修改字段类型: " + string.Join(", ", pair.DiffDbColumns.Select(c => c.Name + " " + c.Type)));
                    if (pair.DiffLengthDbColumns.Count > 0) result.root.Add(name + "修改字段长度: " + string.Join(", ", pair.DiffLengthDbColumns.Select(c => c.Name + " " + c.Type)));
                    // Either a missing or a differing table configuration flag gives the same
                    // line.
                    if ((pair.DiffType & (SyncDiffType.MissTableInfo | SyncDiffType.DiffTableInfo)) != 0) result.root.Add(name + "更新表配置");
                    if (pair.MissFields.Count > 0) result.root.Add(name + "添加字段配置: " + string.Join(", ", pair.MissFields.Select(f => f.Name)));
                    // Fields that differ in content and fields that differ in order are listed
                    // together in one line.
                    if (pair.DiffFields.Count + pair.DiffOrderFields.Count > 0) result.root.Add(name + "更新字段配置: " + string.Join(", ", pair.DiffFields.Concat(pair.DiffOrderFields).Select(f => f.Name)));
                    if (removeExtraFields && pair.ExtraFields.Count > 0) result.root.Add(name + "删除多余字段配置: " + string.Join(", ", pair.ExtraFields.Select(f => f.Name)));
                }
                return result;
            });
        }

        /// <summary>Syncs the tables selectSyncs (comma-separated) from the database of connectionString.</summary>
        public Message CM_Table_StartSync(string connectionString, string selectSyncs, bool removeExtraFields, bool changeFieldType, bool reduceFieldLength)
        {
            return CaseManagerJob(() =>
            {
                var pairs = SelectedSyncPairs(connectionString, selectSyncs);
                // An empty selection, including one whose names match no pair, is answered
                // unsuccessfully before anything is synced.
                if (pairs.Count == 0)
                    return new BaseResult { message = "未选择要同步的表" };
                string message = "";
                // All stops at the first pair whose SyncPair returns false, so later pairs stay
                // unsynced; every call shares the one message through ref.
                bool done = pairs.All(pair => Access.SyncPair(pair, removeExtraFields, changeFieldType, reduceFieldLength, ref message));
                return new BaseResult { success = done, message = message };
            });
        }
    }
}
