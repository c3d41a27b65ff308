/*
 * Serves the case manager's REST operations by running each piece of work inside CaseManagerJob,
 * which turns the returned BaseResult, or a thrown error's message, into the JSON reply, so every
 * public method only has to build a result object. Table and field work goes through Access, while
 * the state and upgrade checks go to Initialization. Comma-separated id and name lists from the
 * query string are split by Ids and Names, and POST bodies are read once by ReadJson. Refusals are
 * BaseResults built without setting success, so they go out with success false and a message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using CityServer.OMS.CaseManager;
using Newtonsoft.Json;
using Table = CityServer.OMS.CaseManager.Table;

namespace CityServer.OMS
{
    /// <summary>
    /// The case manager's operations of the OMS service (CM_): its state, the database upgrade and the
    /// catalogue of tables and fields. Each hands on to CaseManager.Access / Initialization; a job that
    /// fails answers success false with the error's message. POST bodies are the JSON of what they carry.
    /// </summary>
    public partial class REST
    {
        /// <summary>The answer of a case manager job: its result, or success false with the error's message (a web fault, such as
        /// a pending operation's 501, goes out as it is).</summary>
        private static Message CaseManagerJob(Func<BaseResult> job)
        {
            BaseResult result;
            try
            {
                result = job();
            }
            catch (Exception ex) when (!(ex is System.ServiceModel.Web.WebFaultException))
            {
                // Any other exception, such as a FormatException from Ids or a JsonException from
                // ReadJson, becomes an ordinary reply instead of a fault; a WebFaultException does
                // not match this filter and reaches the host unchanged.
                result = new BaseResult { success = false, message = ex.Message };
            }
            return Json(result);
        }

        /// <summary>
        /// The reader disposes the request stream along with itself, so each body can be read
        /// exactly once here.
        /// </summary>
        private static T ReadJson<T>(Stream requestStream)
        {
            using (var reader = new StreamReader(requestStream))
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
        }

        /// <summary>The ids of a comma-separated list.</summary>
        private static IEnumerable<int> Ids(string ids)
        {
            // Null counts as empty, blank entries between commas are dropped and each id is
            // trimmed, so "3, 5,,7" gives 3, 5 and 7; the sequence is lazy, so a non-numeric entry
            // makes int.Parse throw only when it is enumerated, and the job then answers success
            // false.
            return (ids ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => int.Parse(id.Trim()));
        }

        private static List<string> Names(string names)
        {
            // Same splitting as Ids, but materialized into a list because AddFieldsByName tests
            // membership once per column; that test is case-sensitive.
            return (names ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim()).ToList();
        }

        #region 状态与数据库升级

        public Message CM_GetCaseMangerState()
        {
            return CaseManagerJob(() =>
            {
                string message;
                bool ok = Initialization.CheckTables(out message);
                // CheckTables can return true and still report something in message, so the state
                // counts as healthy only when it returns true and the message is empty.
                return new BaseResult { success = ok && message.Length == 0, message = message };
            });
        }

        public Message CM_Table_Upgrade()
        {
            return CaseManagerJob(() =>
            {
                string message;
                // Unlike the state check above, success here is CheckTables' own result, even when
                // it leaves a message.
                return new BaseResult { success = Initialization.CheckTables(out message), message = message };
            });
        }

        public Message CM_Table_UpdateDataBase()
        {
            return CaseManagerJob(() =>
            {
                string message;
                return new BaseResult { success = Initialization.FixTables(out message), message = message };
            });
        }

        /// <summary>
        /// The WEB5 pair follows the same shape as the check and fix pair above, with
        /// Initialization's WEB5 methods, and passes their message to the client as is.
        /// </summary>
        public Message CM_Table_WEB5_Upgrade()
        {
            return CaseManagerJob(() =>
            {
                string message;
                return new BaseResult { success = Initialization.CheckWeb5Tables(out message), message = message };
            });
        }

        public Message CM_Table_WEB5_UpdateDataBase()
        {
            return CaseManagerJob(() =>
            {
                string message;
                return new BaseResult { success = Initialization.FixWeb5Tables(out message), message = message };
            });
        }

        #endregion

        #region 表

        /// <summary>The configured tables by what they are configured as, then the others, each with its field statistics.</summary>
        public Message CM_Table_LoadTable(string filter)
        {
            return CaseManagerJob(() =>
            {
                // The groups are listed in this order and each one's index becomes groupOrder, so
                // event tables are 0 and the unconfigured tables 6; the same filter is passed to
                // every query.
                var groups = new List<KeyValuePair<string, List<Table>>>
                {
                    new KeyValuePair<string, List<Table>>("事件表", Access.QueryConfiguredEventTables(filter)),
                    new KeyValuePair<string, List<Table>>("工单表", Access.QueryConfiguredCaseTables(filter)),
                    new KeyValuePair<string, List<Table>>("台账表", Access.QueryConfiguredLedgerTables(filter)),
                    new KeyValuePair<string, List<Table>>("任务表", Access.QueryConfiguredCuringTaskTables(filter)),
                    new KeyValuePair<string, List<Table>>("反馈表", Access.QueryConfiguredCuringFeedbackTables(filter)),
                    new KeyValuePair<string, List<Table>>("巡检反馈表", Access.QueryConfiguredPatrolFeedbackTables(filter)),
                    new KeyValuePair<string, List<Table>>("其他表", Access.QueryUnconfiguredTables(filter)),
                };
                // Statistics are fetched once for all tables and matched by TableID; a table
                // without a statistics row gets null.
                var statistics = Access.QueryTableStatistics();
                var result = new CM_Result<List<CM_Table_TableItem>> { success = true, root = new List<CM_Table_TableItem>() };
                // A table returned by more than one query is listed once under each of those
                // groups.
                for (int i = 0; i < groups.Count; i++)
                    foreach (var table in groups[i].Value)
                        result.root.Add(new CM_Table_TableItem
                        {
                            Table = table,
                            Statistics = statistics.FirstOrDefault(s => s.TableID == table.ID),
                            groupName = groups[i].Key,
                            groupOrder = i,
                        });
                return result;
            });
        }

        public Message CM_Table_CreateTable(string tableType, string tableName, string alias)
        {
            return CaseManagerJob(() =>
            {
                Table table;
                // Only the event and case table types can be created; any other type gets a
                // refusal naming it, with success left false.
                if (tableType == "事件表")
                    table = Access.CreateEventTable(tableName, alias);
                else if (tableType == "工单表")
                    table = Access.CreateCaseTable(tableName, alias);
                else
                    return new BaseResult { message = "不支持的表类型: " + tableType };
                return new CM_Result<Table> { success = true, root = table };
            });
        }

        public Message CM_Table_LoadUnattachedTables()
        {
            return CaseManagerJob(() => new CM_Result<List<Table>> { success = true, root = Access.QueryUnattchedTables() });
        }

        /// <summary>Puts a table of the database in the catalogue with the named columns as its fields.</summary>
        public Message CM_Table_AddTables(string tableName, string alias, string fieldNames)
        {
            return CaseManagerJob(() =>
            {
                // The catalogue entry is made before the fields, so if AddFieldsByName throws, the
                // table stays added while the reply says success false.
                var table = Access.AddTable(tableName, alias);
                AddFieldsByName(tableName, fieldNames);
                return new CM_Result<Table> { success = true, root = table };
            });
        }

        public Message CM_Table_GetTableInfo(string tableName)
        {
            return CaseManagerJob(() =>
            {
                // Names are compared ignoring case, so "case_a" finds CASE_A; a name that is not
                // configured is refused rather than thrown.
                var table = Access.QueryTables().FirstOrDefault(t => string.Compare(t.Name, tableName, true) == 0);
                if (table == null)
                    return new BaseResult { message = "表未配置: " + tableName };
                return new CM_Result<CM_Table_TableItem>
                {
                    success = true,
                    root = new CM_Table_TableItem { Table = table, Statistics = Access.QueryTableStatistics(table.ID).FirstOrDefault() }
                };
            });
        }

        public Message CM_Table_UpdateTable(int tableID, string tableName, string tableStyle, string alias, string interfaceName, string officeTmpl)
        {
            return CaseManagerJob(() =>
            {
                // All tables are loaded to find the one id; all five editable properties are then
                // overwritten, so a parameter left out is written as null, and UpdateTable's
                // result becomes success.
                var table = Access.QueryTables().FirstOrDefault(t => t.ID == tableID);
                if (table == null)
                    return new BaseResult { message = "表不存在: " + tableID };
                table.Name = tableName;
                table.Style = tableStyle;
                table.Alias = alias;
                table.Interface = interfaceName;
                table.OfficeTmpl = officeTmpl;
                return new BaseResult { success = Access.UpdateTable(table) };
            });
        }

        public Message CM_Table_RemoveTable(int tableID, bool removeFields)
        {
            return CaseManagerJob(() => new BaseResult { success = Access.RemoveTable(tableID, removeFields) });
        }

        /// <summary>Tables of the database that have configured fields and no catalogue entry are put in the catalogue.</summary>
        public Message CM_Table_CheckTables()
        {
            return CaseManagerJob(() =>
            {
                // The missing names are read before RepairMissingTables runs, so the reply lists
                // what was missing beforehand, not what remains.
                var missing = Access.QueryMissingTables();
                Access.RepairMissingTables();
                return new CM_Result<string[]> { success = true, root = missing };
            });
        }

        #endregion

        #region 字段

        private static List<Field> AddFieldsByName(string tableName, string fieldNames)
        {
            // Names not found among the unattached columns are ignored silently, and the fields
            // are added in the order QueryUnattachedFields returns them, not the order given.
            var names = Names(fieldNames);
            // New orders continue after the configured fields: with 5 configured fields and two
            // matching columns, the new fields get orders 6 and 7.
            var order = Access.QueryFields(tableName).Count;
            var added = new List<Field>();
            foreach (var field in Access.QueryUnattachedFields(tableName).Where(f => names.Contains(f.Name)))
            {
                field.Order = ++order;
                added.Add(Access.AddField(tableName, field));
            }
            return added;
        }

        /// <summary>The configured fields and the table's columns, configured or not.</summary>
        public Message CM_Table_LoadFields(string tableName)
        {
            return CaseManagerJob(() => new CM_Result<List<Field>> { success = true, root = Access.QueryAllFields(tableName) });
        }

        public Message CM_Table_AddFields(string tableName, string fieldNames)
        {
            return CaseManagerJob(() => new CM_Result<List<Field>> { success = true, root = AddFieldsByName(tableName, fieldNames) });
        }

        public Message CM_Table_ReloadFields(string tableName)
        {
            // Only the configured fields, unlike CM_Table_LoadFields, which also returns the
            // table's other columns.
            return CaseManagerJob(() => new CM_Result<List<Field>> { success = true, root = Access.QueryFields(tableName) });
        }

        public Message CM_Table_LoadFieldAlias(string tableName)
        {
            return CaseManagerJob(() =>
            {
                var result = new CM_PublicClassResult { success = true };
                // Each item pairs the alias as text with the field name as value.
                foreach (var field in Access.QueryFields(tableName))
                    result.root.Add(new CM_PublicClassItems { text = field.Alias, value = field.Name });
                return result;
            });
        }

        /// <summary>Pasted lines of a field name and its alias (split by pasteSpilter, a tab when none is given).</summary>
        public Message CM_Table_Pastetxt(string pastetxt, string pasteSpilter)
        {
            return CaseManagerJob(() =>
            {
                // A null or empty separator falls back to a tab.
                string spilter = string.IsNullOrEmpty(pasteSpilter) ? "\t" : pasteSpilter;
                var result = new CM_PublicClassResult { success = true };
                // Both CRLF and LF line ends are split, so each pasted line gives one entry.
                var lines = (pastetxt ?? "").Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                for (int i = 0; i < lines.Length; i++)
                {
                    // Blank lines are skipped but still counted, so the line number in an error
                    // matches the pasted text.
                    if (lines[i].Trim().Length == 0)
                        continue;
                    var parts = lines[i].Split(new[] { spilter }, StringSplitOptions.None);
                    // The first line without the separator aborts the whole paste with its 1-based
                    // number; parts after the second are ignored.
                    if (parts.Length < 2)
                        return new BaseResult { message = string.Format("第{0}行缺少分隔符", i + 1) };
                    result.root.Add(new CM_PublicClassItems { value = parts[0].Trim(), text = parts[1].Trim() });
                }
                return result;
            });
        }

        public Message CM_Table_RemoveFields(string fieldIDs)
        {
            // ToList runs every removal before All checks the results, so one failure does not
            // stop the rest; success is true only when all succeed, and also true for an empty
            // list.
            return CaseManagerJob(() => new BaseResult { success = Ids(fieldIDs).Select(Access.RemoveField).ToList().All(removed => removed) });
        }

        public Message CM_Table_GetField(int fieldID)
        {
            return CaseManagerJob(() =>
            {
                var field = Access.GetField(fieldID);
                if (field == null)
                    return new BaseResult { message = "字段不存在: " + fieldID };
                return new CM_Result<Field> { success = true, root = field };
            });
        }

        /// <summary>The body: the JSON list of the fields as GetField gives them.</summary>
        public Message CM_Table_UpdateFields(Stream requestStream)
        {
            // As with removal, every posted field is updated before the results are checked, so
            // one failed update does not stop the others.
            return CaseManagerJob(() => new BaseResult { success = ReadJson<List<Field>>(requestStream).Select(Access.UpdateField).ToList().All(updated => updated) });
        }

        public Message CM_Table_LoadGroup(string tableName)
        {
            return CaseManagerJob(() =>
            {
                var result = new CM_PublicClassResult { success = true };
                // Null and empty group names are left out and duplicates collapsed, keeping the
                // order in which they first appear.
                foreach (var group in Access.QueryFields(tableName).Select(f => f.Group).Where(g => !string.IsNullOrEmpty(g)).Distinct())
                    result.root.Add(new CM_PublicClassItems { text = group, value = group });
                return result;
            });
        }

        public Message CM_Table_LoadFieldsByGroup(string tableName, string groupName)
        {
            return CaseManagerJob(() => new CM_Result<List<Field>>
            {
                success = true,
                root = Access.QueryFields(tableName).Where(f => Utilties.CompareString(f.Group, groupName) == 0).ToList()
            });
        }

        /// <summary>The body: the JSON list of the fields (ID, groupName) in their new order.</summary>
        public Message CM_Table_ChangeOrder(Stream requestStream)
        {
            return CaseManagerJob(() =>
            {
                // A field's order is its position in the posted list, starting at 1; the first
                // unknown id stops the loop with a refusal, and fields handled before it keep
                // their new group and order. UpdateField's result is not checked here.
                var items = ReadJson<List<CM_Table_NewFieldInfo>>(requestStream);
                for (int i = 0; i < items.Count; i++)
                {
                    var field = Access.GetField(items[i].ID);
                    if (field == null)
                        return new BaseResult { message = "字段不存在: " + items[i].ID };
                    field.Group = items[i].groupName;
                    field.Order = i + 1;
                    Access.UpdateField(field);
                }
                return new BaseResult { success = true };
            });
        }

        #endregion

        #region 字段异常值

        public Message CM_Table_LoadEventType()
        {
            return CaseManagerJob(() => new CM_Result<List<EventType>> { success = true, root = Access.QueryEventTypes() });
        }

        public Message CM_Table_LoadExceptionPage(string selectionIds)
        {
            // Unknown ids are skipped rather than refused, so the reply can be shorter than the
            // list.
            return CaseManagerJob(() => new CM_Result<List<Field>> { success = true, root = Ids(selectionIds).Select(Access.GetField).Where(f => f != null).ToList() });
        }

        public Message CM_Table_EditExceptionValue(string exceptionValue, string exceptionEvent, string fieldIDs)
        {
            return CaseManagerJob(() =>
            {
                // Every listed field gets the same exception value and event; as in
                // CM_Table_ChangeOrder, the first unknown id stops the loop and earlier fields
                // keep their update.
                foreach (int id in Ids(fieldIDs))
                {
                    var field = Access.GetField(id);
                    if (field == null)
                        return new BaseResult { message = "字段不存在: " + id };
                    field.ExceptionValue = exceptionValue;
                    field.ExceptionEvent = exceptionEvent;
                    Access.UpdateField(field);
                }
                return new BaseResult { success = true };
            });
        }

        #endregion
    }

    /// <summary>A case manager answer carrying one value.</summary>
    public class CM_Result<T> : BaseResult
    {
        /// <summary>
        /// The carried value, serialized next to success and message.
        /// </summary>
        public T root;
    }

    /// <summary>A table of the catalogue with its field statistics and the group it is listed under.</summary>
    public class CM_Table_TableItem
    {
        public Table Table;
        public TableStatistics Statistics;
        public string groupName;
        /// <summary>
        /// The index of the table's group in CM_Table_LoadTable, 0 for event tables to 6 for the
        /// others, so that the groups can be sorted by it.
        /// </summary>
        public int groupOrder;
    }
}
