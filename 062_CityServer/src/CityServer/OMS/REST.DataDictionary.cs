/*
 * Serves the OMS data management operations: each public method passes its work to Answer and
 * returns Refused, Done or a result object, except the dictionary export, which streams a file
 * itself. The dictionary helpers reread the whole dictionary through DbOper.DataDictionaryGetList
 * on every lookup, and node levels are worked out from a map of each NODEID to its PARENTID. The
 * repair section compares DbOper.DataGetTableStruct with EnumCollection.OMSTableList, and
 * D_FixDataBase runs only the CREATE and ALTER statements that this comparison produces. The
 * MongoDB dictionary is reached through a helper built for each request. The transform parameters
 * are a JSON file that is read, patched and rewritten whole, after which the coordinate transform
 * configuration is reloaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using CityServer.DataTypes;
using CityServer.Lawer;
using MongoDB.Driver;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityServer.OMS
{
    /// <summary>
    /// The OMS service's data management operations (D_) on the database and the configuration
    /// centre: the module tree, the data dictionary (SYSDATADICTIONARY) and the one in MongoDB,
    /// the check and repair of the OMS tables, and the transform parameters of the solution's
    /// trans_params.json. The work is DbOper's and MongoDBOper's.
    /// </summary>
    public partial class REST
    {
        #region 8.2.1. 模块管理

        /// <summary>
        /// The data management console's tree: the services it publishes, with the solution's
        /// services of each kind under them, and its settings (the database repair for the
        /// administrator only).
        /// </summary>
        public Message D_GetDataModuleTree(string userMode)
        {
            return Answer(() =>
            {
                var publish = new DataModuleTreeItem { id = "publish", text = "服务发布", level = "1", expanded = true };
                // Each tuple is a node id, its label and the file extension of that service kind;
                // a file's node id joins the kind and the file name without extension, e.g.
                // "vector-roads" for roads.civs.
                foreach (var kind in new[] { Tuple.Create("vector", "矢量服务", ".civs"), Tuple.Create("civtile", "瓦片服务", ".tile"), Tuple.Create("imstile", "IMS瓦片服务", ".ims"), Tuple.Create("table", "表格数据服务", ".table") })
                {
                    var node = new DataModuleTreeItem { id = kind.Item1, text = kind.Item2, level = "2", menuType = kind.Item1, clickType = "WL" };
                    node.children.AddRange(ServiceFiles(kind.Item3).Select(f => new DataModuleTreeItem
                    {
                        id = kind.Item1 + "-" + Path.GetFileNameWithoutExtension(f), text = Path.GetFileNameWithoutExtension(f), level = "3", leaf = true, menuType = kind.Item1, clickType = "WL"
                    }));
                    // A kind with no files is sent as a leaf, so the tree shows no empty branch.
                    node.leaf = node.children.Count == 0;
                    publish.children.Add(node);
                }
                publish.children.Add(new DataModuleTreeItem { id = "threed", text = "三维服务", level = "2", leaf = true, menuType = "threed", clickType = "WL" });
                var settings = new DataModuleTreeItem { id = "settings", text = "数据配置", level = "1", expanded = true };
                settings.children.Add(new DataModuleTreeItem { id = "sevenparams", text = "七参数配置", level = "2", leaf = true, clickType = "WL" });
                settings.children.Add(new DataModuleTreeItem { id = "datadictionary", text = "数据字典", level = "2", leaf = true, clickType = "WL" });
                // The MongoDB and microservice entries are always added but carry visible "false"
                // when their check fails, whereas the repair entry below is added only for the
                // exact userMode "admin".
                settings.children.Add(new DataModuleTreeItem { id = "mongodictionary", text = "MongoDB数据字典", level = "2", leaf = true, clickType = "WL", visible = DbOper.CheckDataDictionaryForMongoDB() ? "true" : "false" });
                settings.children.Add(new DataModuleTreeItem { id = "microservice", text = "微服务管理", level = "2", leaf = true, clickType = "WL", visible = File.Exists(MicroServiceFile) ? "true" : "false" });
                if (userMode == "admin")
                {
                    settings.children.Add(new DataModuleTreeItem { id = "repair", text = "数据库修复", level = "2", leaf = true, clickType = "WL" });
                }
                return new List<DataModuleTreeItem> { publish, settings };
            });
        }

        /// <summary>
        /// The solution's map service files of one kind (MapServers/*.civs, .tile, .ims, .table).
        /// </summary>
        private static IEnumerable<string> ServiceFiles(string extension)
        {
            string folder = MapServersFolder;
            // A three-letter pattern such as "*.ims" can also match longer extensions on Windows,
            // so each file name is checked again for an exact, case-insensitive extension; a
            // missing folder gives no files instead of an exception, and results are sorted by
            // full path, which within one folder means by name.
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*" + extension).Where(f => string.Equals(Path.GetExtension(f), extension, StringComparison.OrdinalIgnoreCase)).OrderBy(f => f) : Enumerable.Empty<string>();
        }

        private static string MapServersFolder
        {
            get { return Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "MapServers"); }
        }

        #endregion

        #region 8.2.4.1. 数据字典

        private static DataDictionaryGetListItem DictionaryItem(DataRow row, Dictionary<string, string> parents)
        {
            // The level counts the steps up to a root: a node whose parent is "-1" or is not in
            // the map is level 1, and a child of a top node is level 2. The cap of 50 ends the
            // walk if the parent links form a loop.
            int level = 1;
            string parent = Text(row, "PARENTID");
            while (parent != "-1" && parents.ContainsKey(parent) && level < 50)
            {
                level++;
                parent = parents[parent];
            }
            return new DataDictionaryGetListItem
            {
                ID0 = Text(row, "ID0"), nodeLevel = level.ToString(), nodeID = Text(row, "NODEID"), nodeName = Text(row, "NODENAME"),
                nodeValue = Text(row, "NODEVALUE"), parentID = Text(row, "PARENTID"), orderID = Text(row, "ORDERID")
            };
        }

        private static Dictionary<string, string> DictionaryParents()
        {
            var parents = new Dictionary<string, string>();
            // A later row with the same NODEID overwrites an earlier one in the map.
            foreach (DataRow row in DbOper.DataDictionaryGetList().Rows) parents[Text(row, "NODEID")] = Text(row, "PARENTID");
            return parents;
        }

        private static DataRow DictionaryNode(string nodeID)
        {
            // A null nodeID is compared as empty, so it finds only a node whose NODEID text is
            // empty.
            return DbOper.DataDictionaryGetList().Rows.Cast<DataRow>().FirstOrDefault(r => Text(r, "NODEID") == (nodeID ?? ""));
        }

        private static bool DictionaryNameTaken(string parentID, string nodeName, string nodeID)
        {
            // A name must be unique among nodes with the same parent; nodeID leaves out the node
            // being edited, so keeping its own name is not a clash, and new nodes pass null.
            return DbOper.DataDictionaryGetList().Rows.Cast<DataRow>().Any(r => Text(r, "PARENTID") == parentID && Text(r, "NODENAME") == nodeName && Text(r, "NODEID") != nodeID);
        }

        /// <summary>
        /// The nodes under nodeID (-1: the top nodes that are not hidden, 通用配置 first).
        /// </summary>
        public Message D_GetDataDictionaryList(string nodeID)
        {
            return Answer(() =>
            {
                var parents = DictionaryParents();
                // An empty nodeID lists the top level ("-1"); the parent map comes from the full
                // list, so levels stay right whichever parent is listed.
                return new RootResult<DataDictionaryGetListItem>(DbOper.DataDictionaryGetList(string.IsNullOrEmpty(nodeID) ? "-1" : nodeID).Rows.Cast<DataRow>().Select(r => DictionaryItem(r, parents)));
            });
        }

        public Message D_GetDataDictionaryTopOne()
        {
            return Answer(() => Done(DbOper.DataDictionaryGetTopOne()));
        }

        public Message D_EditDataDictionary(string nodeID, string nodeName, string nodeValue)
        {
            return Answer(() =>
            {
                // The checks run in order: the node exists, the new name is not blank, and the
                // name is free under the node's current parent; a null value is stored as empty.
                DataRow node = DictionaryNode(nodeID);
                if (node == null) return Refused("节点[" + nodeID + "]不存在");
                if (string.IsNullOrWhiteSpace(nodeName)) return Refused("节点名称不能为空");
                if (DictionaryNameTaken(Text(node, "PARENTID"), nodeName, nodeID)) return Refused("节点[" + nodeName + "]已经存在");
                DbOper.DataDictionaryEdit(nodeID, nodeName, nodeValue ?? "");
                return Done();
            });
        }

        /// <summary>
        /// A node under nodeID (-1 for a top node); the answer's message is its ID.
        /// </summary>
        public Message D_AddDataDictionary(string nodeID, string nodeName, string nodeValue)
        {
            return Answer(() =>
            {
                // An empty parent means a top node; any other parent must exist, and the new ID
                // returned by DataDictionaryAdd goes back as Done's text.
                nodeID = string.IsNullOrEmpty(nodeID) ? "-1" : nodeID;
                if (nodeID != "-1" && DictionaryNode(nodeID) == null) return Refused("节点[" + nodeID + "]不存在");
                if (string.IsNullOrWhiteSpace(nodeName)) return Refused("节点名称不能为空");
                if (DictionaryNameTaken(nodeID, nodeName, null)) return Refused("节点[" + nodeName + "]已经存在");
                return Done(DbOper.DataDictionaryAdd(nodeID, nodeName, nodeValue ?? "").ToString());
            });
        }

        /// <summary>
        /// The node and the nodes under it.
        /// </summary>
        public Message D_DeleteDataDictionary(string nodeID)
        {
            return Answer(() =>
            {
                // Only the node's existence is checked here; removing the nodes under it is left
                // to DataDictionaryDelete.
                if (DictionaryNode(nodeID) == null) return Refused("节点[" + nodeID + "]不存在");
                DbOper.DataDictionaryDelete(nodeID);
                return Done();
            });
        }

        /// <summary>
        /// The nodes put in the order of multiselect (their IDs, comma-separated).
        /// </summary>
        public Message D_ChangeDataDictionaryOrder(string multiselect)
        {
            return Answer(() =>
            {
                // Only emptiness is checked; the comma-separated list goes to DbOper as it is.
                if (string.IsNullOrEmpty(multiselect)) return Refused("节点列表不能为空");
                DbOper.DataDictionaryChangeOrder(multiselect);
                return Done();
            });
        }

        /// <summary>
        /// The nodes whose name or value holds the key, the hidden ones left out.
        /// </summary>
        public Message D_FindDataDictionaryItem(string key)
        {
            return Answer(() =>
            {
                var result = new DataDictionaryFindItemResult { success = true };
                foreach (DataRow row in DbOper.DataDictionaryFindItem(key ?? "").Rows)
                {
                    result.root.Add(new DataDictionaryFindItemItem { nodeID = Text(row, "NODEID"), nodeName = Text(row, "NODENAME"), nodeValue = Text(row, "NODEVALUE"), parentID = Text(row, "PARENTID") });
                }
                // totalProperty is the number of rows found.
                result.totalProperty = result.root.Count;
                return result;
            });
        }

        /// <summary>
        /// The dictionary's nodes, the hidden ones (the handheld's settings and such) left out, as
        /// a JSON file that D_ImportDataDictionary takes back.
        /// </summary>
        public Stream D_GetDataDictionaryExport()
        {
            var hidden = new HashSet<string>(DbOper.DataDictionaryExtendNodeID().Rows.Cast<DataRow>().Select(r => Text(r, "NODEID")));
            // Levels are worked out from the full list, hidden nodes included, so they match what
            // D_GetDataDictionaryList reports.
            var parents = DictionaryParents();
            var items = DbOper.DataDictionaryGetList().Rows.Cast<DataRow>().Where(r => !hidden.Contains(Text(r, "NODEID"))).Select(r => DictionaryItem(r, parents)).ToList();
            // This method does not go through Answer: it sets the response headers itself so the
            // body is saved as DataDictionary.json, written as indented UTF-8 JSON, and it needs a
            // current WebOperationContext; an error from DbOper is thrown to the caller.
            var response = WebOperationContext.Current.OutgoingResponse;
            response.ContentType = "application/octet-stream";
            response.Headers["Content-Disposition"] = "attachment; filename=DataDictionary.json";
            return new MemoryStream(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(items, Formatting.Indented)));
        }

        /// <summary>
        /// The dictionary's nodes replaced by those of an exported file; the hidden nodes stay,
        /// moved to other IDs where the file's nodes take theirs.
        /// </summary>
        public Message D_ImportDataDictionary(Stream requestStream)
        {
            return Answer(() =>
            {
                string text;
                // The body is read as UTF-8 text before it is parsed.
                using (var reader = new StreamReader(requestStream, Encoding.UTF8)) text = reader.ReadToEnd();
                List<DataDictionaryGetListItem> items;
                try
                {
                    items = JsonConvert.DeserializeObject<List<DataDictionaryGetListItem>>(text);
                }
                catch (JsonException ex)
                {
                    // Only JSON errors become a refusal carrying the parser's message; other
                    // exceptions are left to Answer.
                    return Refused("导入文件格式不正确：" + ex.Message);
                }
                // A null result, such as a body of "null", or an empty array is refused before
                // anything in the database changes.
                if (items == null || items.Count == 0) return Refused("导入文件中没有数据字典");
                int number;
                // Every node must carry integer nodeID, ID0 and parentID; one bad value refuses
                // the whole file, so DbOper never gets part of it.
                if (items.Any(i => !int.TryParse(i.nodeID, out number) || !int.TryParse(i.ID0, out number) || !int.TryParse(i.parentID, out number))) return Refused("导入文件中的节点编号不正确");
                var imported = new HashSet<int>(items.Select(i => int.Parse(i.nodeID)));
                // The hidden node IDs that the file also uses are collected, e.g. a hidden node 12
                // when the file holds a node 12, and handed to DataDictionaryFixExtendNodeID
                // before the import so that the hidden nodes move off those IDs first.
                var clashes = DbOper.DataDictionaryExtendNodeID().Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["NODEID"])).Where(imported.Contains).ToList();
                DbOper.DataDictionaryFixExtendNodeID(clashes);
                foreach (var item in items)
                {
                    // An empty order becomes "0" before the import.
                    item.orderID = string.IsNullOrEmpty(item.orderID) ? "0" : item.orderID;
                }
                DbOper.DataDictionaryImport(items);
                // Done's text is the number of nodes imported.
                return Done(items.Count.ToString());
            });
        }

        /// <summary>
        /// A node of the common settings (通用配置, made when it is not there).
        /// </summary>
        public Message D_AddCommonDataDictionary(string nodeName, string nodeValue)
        {
            return Answer(() =>
            {
                if (string.IsNullOrWhiteSpace(nodeName)) return Refused("节点名称不能为空");
                // The parent's ID comes from GetCommonConfigId; the name must still be free among
                // that node's children.
                string common = DbOper.GetCommonConfigId();
                if (DictionaryNameTaken(common, nodeName, null)) return Refused("节点[" + nodeName + "]已经存在");
                return Done(DbOper.DataDictionaryAdd(common, nodeName, nodeValue ?? "").ToString());
            });
        }

        /// <summary>
        /// A top node (a root that the common services share).
        /// </summary>
        public Message D_AddDataDictionaryToTop(string nodeName, string nodeValue)
        {
            return Answer(() =>
            {
                if (string.IsNullOrWhiteSpace(nodeName)) return Refused("节点名称不能为空");
                if (DictionaryNameTaken("-1", nodeName, null)) return Refused("节点[" + nodeName + "]已经存在");
                return Done(DbOper.DataDictionaryAdd("-1", nodeName, nodeValue ?? "").ToString());
            });
        }

        #endregion

        #region 8.2.4.2. 数据库修复

        /// <summary>
        /// The OMS tables as the database holds them (DbOper.DataGetTableStruct) set against the
        /// ones the OMS needs (EnumCollection.OMSTableList): a missing table or column, a column of
        /// another type or a shorter text; "正常" for a table that is whole.
        /// </summary>
        public Message D_DataValid()
        {
            // Each fault is sent as its content and state; the SQL that D_FixDataBase uses is not
            // included in the reply.
            return Answer(() => new RootResult<DataValidItem>(DatabaseFaults().Select(f => new DataValidItem { content = f.Item1, state = f.Item2 })));
        }

        /// <summary>
        /// The faults of the OMS tables (content, state) and, for the missing ones, the SQL that
        /// makes them.
        /// </summary>
        private static List<Tuple<string, string, string>> DatabaseFaults()
        {
            var faults = new List<Tuple<string, string, string>>();
            // The structure is read once and filtered for each table; table and column names are
            // compared ignoring case.
            var have = DbOper.DataGetTableStruct().Rows.Cast<DataRow>().ToList();
            foreach (var table in EnumCollection.OMSTableList)
            {
                var columns = have.Where(r => string.Equals(Text(r, "TableName"), table.Key, StringComparison.OrdinalIgnoreCase)).ToList();
                if (columns.Count == 0)
                {
                    // A missing table gives a single fault whose SQL creates every column with its
                    // declared nullability; its columns are not checked one by one.
                    faults.Add(Tuple.Create("缺少数据表：" + table.Key, "缺失",
                        "CREATE TABLE [" + table.Key + "] (" + string.Join(", ", table.Value.Select(c => "[" + c.Key + "] " + ColumnType(c.Value) + (c.Value.nullable ? " NULL" : " NOT NULL"))) + ")"));
                    continue;
                }
                int before = faults.Count;
                foreach (var column in table.Value)
                {
                    DataRow row = columns.FirstOrDefault(r => string.Equals(Text(r, "ColumnName"), column.Key, StringComparison.OrdinalIgnoreCase));
                    if (row == null)
                    {
                        // A missing column is always added as NULL, whatever its declared
                        // nullability.
                        faults.Add(Tuple.Create("数据表" + table.Key + "缺少字段：" + column.Key, "缺失", "ALTER TABLE [" + table.Key + "] ADD [" + column.Key + "] " + ColumnType(column.Value) + " NULL"));
                    }
                    else if (!SameType(Text(row, "DataType"), column.Value.dataType))
                    {
                        // Type and length mismatches carry no SQL, so D_FixDataBase reports them
                        // but never changes them.
                        faults.Add(Tuple.Create("数据表" + table.Key + "的字段" + column.Key + "类型为" + Text(row, "DataType") + "，应为" + column.Value.dataType, "不一致", (string)null));
                    }
                    else if (column.Value.dataType.EndsWith("char") && Text(row, "max_length") != "-1"
                             && Convert.ToInt32(row["max_length"]) / (Text(row, "DataType").StartsWith("n") ? 2 : 1) < Convert.ToInt32(column.Value.max_length))
                    {
                        // The length check is made only for char types and skips max_length -1 (a
                        // MAX column); wide types hold two bytes per character, so an nvarchar
                        // with max_length 100 counts as 50 characters and falls short of a needed
                        // 64.
                        faults.Add(Tuple.Create("数据表" + table.Key + "的字段" + column.Key + "长度小于" + column.Value.max_length, "不一致", (string)null));
                    }
                }
                // A table with no new faults gets one "正常" line, so every OMS table appears in the
                // result.
                if (faults.Count == before) faults.Add(Tuple.Create("数据表" + table.Key, "正常", (string)null));
            }
            return faults;
        }

        private static string ColumnType(ColumnStruct column)
        {
            // For char types the length is appended, e.g. varchar with max_length 50 gives
            // varchar(50); other types are used as named.
            return column.dataType.EndsWith("char") ? column.dataType + "(" + column.max_length + ")" : column.dataType;
        }

        /// <summary>
        /// Text types count as the same whether wide or not, as integers do whatever their size.
        /// </summary>
        private static bool SameType(string have, string need)
        {
            // For example, "nvarchar" and "NTEXT" both reduce to "varchar" and "bigint" to "int";
            // TrimStart removes every leading n.
            Func<string, string> kind = t => (t ?? "").ToLower().TrimStart('n').Replace("bigint", "int").Replace("smallint", "int").Replace("text", "varchar");
            return kind(have) == kind(need);
        }

        /// <summary>
        /// The missing OMS tables and columns made, and FLOW_USERS' 状态 (DbOper.FixTables); the
        /// answer's message is how many were made.
        /// </summary>
        public Message D_FixDataBase()
        {
            return Answer(() =>
            {
                // The faults are worked out once before any statement runs, and only those that
                // carry SQL are run, in the order found; the count returned is of these statements
                // only. An exception from one statement skips the rest and FixTables.
                var missing = DatabaseFaults().Where(f => f.Item3 != null).ToList();
                foreach (var fault in missing)
                {
                    DbOper.DataExecuteNonQuery(fault.Item3);
                }
                DbOper.FixTables();
                return Done(missing.Count.ToString());
            });
        }

        #endregion

        #region 8.2.4.4. MongoDB数据字典

        /// <summary>
        /// The dictionary collection of the MongoDB file server that the data dictionary names
        /// (通用配置's 文件服务器地址), through the served driver; null without a server.
        /// </summary>
        private static IMongoCollection<MongoDBDataDictionary> MongoDictionary()
        {
            // A blank connection string means no server, and callers then answer with NoMongo.
            string url = ConnectionStringManager.MongoConnectionString;
            if (string.IsNullOrWhiteSpace(url)) return null;
            // A new helper is built on every call, so each request gets its own collection object.
            return new MongoDBHelper(url).Database.Inner.GetCollection<MongoDBDataDictionary>(MongoDBCollection.DataDictionary);
        }

        private const string NoMongo = "未创建MongoDB数据库连接！";

        public Message D_GetMongoDBDataDictionaryList()
        {
            return Answer(() =>
            {
                var collection = MongoDictionary();
                if (collection == null) return Refused(NoMongo);
                var result = new GetMongoDBDataDictionaryList { success = true };
                // All entries are loaded, then sorted in memory by Orderid and then oid.
                result.root.AddRange(collection.Find(FilterDefinition<MongoDBDataDictionary>.Empty).ToList().OrderBy(d => d.Orderid).ThenBy(d => d.oid));
                result.totalProperty = result.root.Count;
                return result;
            });
        }

        public Message D_GetMongoDBDataDictionary(string key)
        {
            return Answer(() =>
            {
                var collection = MongoDictionary();
                if (collection == null) return Refused(NoMongo);
                // Keys are compared exactly, so a key that differs only in case is not found.
                var item = collection.Find(d => d.Key == key).FirstOrDefault();
                if (item == null) return Refused("配置[" + key + "]不存在");
                return new GetMongoDBDataDictionary { success = true, root = item };
            });
        }

        public Message D_AddMongoDBDataDictionary(string description, string label, string key, string value)
        {
            return Answer(() =>
            {
                var collection = MongoDictionary();
                if (collection == null) return Refused(NoMongo);
                if (string.IsNullOrWhiteSpace(key)) return Refused("配置的键名不能为空");
                // The whole collection is read to check the key and to take the next oid, which is
                // the highest plus 1, or 1 when empty: oids 1, 2 and 5 give 6. Orderid starts
                // equal to the oid.
                var all = collection.Find(FilterDefinition<MongoDBDataDictionary>.Empty).ToList();
                if (all.Any(d => d.Key == key)) return Refused("配置的键名已经存在");
                int oid = all.Count == 0 ? 1 : all.Max(d => d.oid) + 1;
                collection.InsertOne(new MongoDBDataDictionary { oid = oid, Key = key, Value = value, Label = label, Description = description, Orderid = oid });
                return Done(oid.ToString());
            });
        }

        public Message D_EditMongoDBDataDictionary(int id, string description, string label, string key, string value)
        {
            return Answer(() =>
            {
                var collection = MongoDictionary();
                if (collection == null) return Refused(NoMongo);
                var item = collection.Find(d => d.oid == id).FirstOrDefault();
                if (item == null) return Refused("配置[" + id + "]不存在");
                // The new key may not belong to another entry; the document is changed and
                // replaced whole by oid, so its Orderid is kept.
                if (collection.Find(d => d.Key == key && d.oid != id).Any()) return Refused("配置的键名已经存在");
                item.Description = description;
                item.Label = label;
                item.Key = key;
                item.Value = value;
                collection.ReplaceOne(d => d.oid == id, item);
                return Done();
            });
        }

        public Message D_DeleteMongoDBDataDictionary(string key)
        {
            return Answer(() =>
            {
                var collection = MongoDictionary();
                if (collection == null) return Refused(NoMongo);
                // Every entry with the key is deleted; when none is found, the answer is a
                // refusal.
                return collection.DeleteMany(d => d.Key == key).DeletedCount == 0 ? Refused("配置[" + key + "]不存在") : Done();
            });
        }

        /// <summary>
        /// The MongoDB dictionary back to its defaults, the old entries kept in the backup
        /// collection (MongoDBOper.InitDataDictionary).
        /// </summary>
        public Message D_InitMongoDBDataDictionary()
        {
            return Answer(() =>
            {
                string error;
                // Only the error text decides the answer: empty means done.
                MongoDBOper.InitDataDictionary(out error);
                return string.IsNullOrEmpty(error) ? Done() : Refused(error);
            });
        }

        #endregion

        #region 8.2.3.1. 七参数配置

        /// <summary>
        /// The solution's transform parameters (ConfCenter/solution/trans_params.json, the file
        /// CoorTrans reads).
        /// </summary>
        private static string TransParamsFile
        {
            get { return Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "trans_params.json"); }
        }

        /// <summary>
        /// The parameters' names of each transform type the file knows: 1 four parameters, 3 and
        /// 4 seven parameters.
        /// </summary>
        private static readonly Dictionary<string, Tuple<string, string[]>> TransTypes = new Dictionary<string, Tuple<string, string[]>>
        {
            { "1", Tuple.Create("four_param", new[] { "x_off", "y_off", "angle", "m" }) },
            { "3", Tuple.Create("seven_param", new[] { "x_off", "y_off", "z_off", "x_angle", "y_angle", "z_angle", "m" }) },
            { "4", Tuple.Create("seven_param", new[] { "x_off", "y_off", "z_off", "x_angle", "y_angle", "z_angle", "m" }) }
        };

        private static JObject LoadTransParams()
        {
            // A missing or blank file gives null, which callers treat as no configuration;
            // malformed JSON makes JObject.Parse throw.
            string text = File.Exists(TransParamsFile) ? File.ReadAllText(TransParamsFile) : "";
            return string.IsNullOrWhiteSpace(text) ? null : JObject.Parse(text);
        }

        private static void SaveTransParams(JObject file)
        {
            Utility.ToolSaveFile(TransParamsFile);
            // The file is written as compact JSON, and the coordinate transform configuration is
            // reloaded right after, so the new parameters take effect without a restart.
            File.WriteAllText(TransParamsFile, file.ToString(Formatting.None));
            CityServer.Lawer.CivCoorTrans.CoorTrans.coorTransConfig = CityServer.Lawer.CivCoorTrans.CoorTrans.ReLoad();
        }

        private static GetSevenParamsConfigResult TransParamsResult(JObject file, string transType)
        {
            var result = new GetSevenParamsConfigResult();
            foreach (string name in new[] { "ellipseType", "transType", "middleLine", "rev" })
            {
                // The four header values are copied as strings, "" when absent; transType is then
                // set to the requested type, which may differ from the file's.
                result.transParams[name] = file[name] == null ? "" : file[name].ToString();
            }
            result.transParams["transType"] = transType;
            var type = TransTypes[transType];
            // Types 3 and 4 share the seven_param section. A missing section or value reads as
            // "0", so asking for type 3 on a file that holds only four_param gives all seven as
            // "0".
            var values = file[type.Item1] as JObject;
            foreach (string name in type.Item2)
            {
                result.@params[name] = values == null || values[name] == null ? "0" : values[name].ToString();
            }
            return result;
        }

        /// <summary>
        /// The transform parameters; a missing or empty file gets the defaults first (Beijing 54,
        /// four parameters, central meridian 120).
        /// </summary>
        public Message D_GetSevenParamsConfig()
        {
            return Answer(() =>
            {
                JObject file = LoadTransParams();
                if (file == null)
                {
                    // The defaults are saved at once, so the file exists after the first read.
                    file = JObject.FromObject(new { middleLine = 120, ellipseType = 1, transType = 1, rev = 1, four_param = new { x_off = 0, y_off = 0, angle = 0, m = 0 } });
                    SaveTransParams(file);
                }
                // A missing transType is taken as "1"; a type that TransTypes does not hold is
                // refused rather than thrown.
                string transType = (string)file["transType"] ?? "1";
                return TransTypes.ContainsKey(transType) ? (object)TransParamsResult(file, transType) : Refused("不支持的转换类型：" + transType);
            });
        }

        /// <summary>
        /// The parameters of another transform type, as the file holds them.
        /// </summary>
        public Message D_ChangeTransType(string transType)
        {
            return Answer(() =>
            {
                if (transType == null || !TransTypes.ContainsKey(transType)) return Refused("不支持的转换类型：" + transType);
                // Nothing is saved here; an absent file reads as an empty object, so the header
                // values come back empty and the parameters "0".
                return TransParamsResult(LoadTransParams() ?? new JObject(), transType);
            });
        }

        /// <summary>
        /// The transform parameters saved: the ellipsoid (1 Beijing 54, 2 Xian 80, 3 WGS 84, 4
        /// CGCS 2000), the type, the central meridian, the direction, and the type's parameters
        /// (the body, a JSON object of numbers).
        /// </summary>
        public Message D_SaveSevenParamsConfig(string ellipseType, string transType, string middleLine, string rev, Stream requestStream)
        {
            return Answer(() =>
            {
                int ellipse;
                double meridian;
                // The ellipsoid must be 1 to 4 and the type one that TransTypes holds; the
                // meridian is parsed with the invariant culture, so "120.5" is accepted whatever
                // the server's locale.
                if (!int.TryParse(ellipseType, out ellipse) || ellipse < 1 || ellipse > 4) return Refused("不支持的椭球类型：" + ellipseType);
                if (transType == null || !TransTypes.ContainsKey(transType)) return Refused("不支持的转换类型：" + transType);
                if (!double.TryParse(middleLine, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out meridian)) return Refused("中央子午线不正确：" + middleLine);
                var given = Fields(requestStream);
                var values = new JObject();
                foreach (string name in TransTypes[transType].Item2)
                {
                    double number;
                    string text = FieldOf(given, name);
                    // A parameter that is missing or given as empty counts as 0; any other text
                    // that is not a number refuses the save before the file is touched.
                    if (!double.TryParse(text == "" ? "0" : text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number)) return Refused("参数" + name + "不正确：" + text);
                    values[name] = number;
                }
                // The existing file is patched, so the other types' sections and any other keys
                // are kept, and only the chosen type's section is replaced whole.
                JObject file = LoadTransParams() ?? new JObject();
                file["middleLine"] = meridian;
                file["ellipseType"] = ellipse;
                file["transType"] = int.Parse(transType);
                // An empty rev is stored as 1; any other text goes through Convert.ToInt32.
                file["rev"] = string.IsNullOrEmpty(rev) ? 1 : Convert.ToInt32(rev);
                file[TransTypes[transType].Item1] = values;
                SaveTransParams(file);
                return Done();
            });
        }

        #endregion
    }
}
