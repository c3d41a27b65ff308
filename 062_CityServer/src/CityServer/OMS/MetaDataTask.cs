/*
 * Stores per-map, per-layer mobile metadata in CIV_MOBILE_METADATA: a layer's comma-separated
 * field list, an equipment flag and a highlight field. GetMapList is the only method that creates
 * the table. On first use it seeds the table from the JSON files under metaDataPath and
 * layerConfigPath; after that, all reads and updates go to the table. GetLayerList feeds
 * DBCompatibleJSON, which writes mapName_config.json, the same file the seeding step reads. Text
 * values pass through EscapeSql before they are spliced into SQL.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Newtonsoft.Json;
using CityServer.Lawer;

namespace CityServer.OMS
{
    class MetaDataTask
    {
        /// <summary>
        /// Doubles single quotes so the value fits inside a quoted SQL literal; for example, O'Neil
        /// becomes O''Neil. A null value stays null, and string.Format renders it as empty.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Each file in metaDataPath is one map, named by its file name, and holds layer/field
        /// pairs. The map's _config.json then supplies IsEquipment and HighlightField for each
        /// layer.
        /// </summary>
        private static List<MobileMapConfig> loadFromJSONFile()
        {
            List<MobileMapConfig> all = new List<MobileMapConfig>();
            // The table is created before anything is read, so even an empty result leaves the
            // table in place, and the next GetMapList call reads from it.
            string temp = "CREATE TABLE CIV_MOBILE_METADATA(ID int IDENTITY(1,1),MapName varchar(50),LayerName varchar(50),IsEquipment int,HighlightField varchar(50),FieldList varchar(2000))";
            DbOper.MobileExecuteNonQuery(temp);
            if (!Directory.Exists(MobileConfigPath.metaDataPath)) return all;
            foreach (string file in Directory.GetFiles(MobileConfigPath.metaDataPath))
            {
                string mapName = Path.GetFileNameWithoutExtension(file);
                List<MobileKeyValuePair> kvList = JsonConvert.DeserializeObject<List<MobileKeyValuePair>>(File.ReadAllText(file, Encoding.Default));
                foreach (MobileKeyValuePair kv in kvList)
                {
                    MobileMapConfig mc = all.FirstOrDefault(c => c.MapName == mapName && c.LayerName == kv.Key);
                    if (mc == null)
                    {
                        mc = new MobileMapConfig();
                        mc.MapName = mapName;
                        mc.LayerName = kv.Key;
                        mc.FieldList = kv.Value;
                        all.Add(mc);
                    }
                    else
                    {
                        // Repeated keys for a layer are joined: L1="a,b" followed by L1="c" gives
                        // FieldList "a,b,c".
                        mc.FieldList = mc.FieldList + "," + kv.Value;
                    }
                }
                string mapConfigFile = MobileConfigPath.layerConfigPath + mapName + "_config.json";
                if (!File.Exists(mapConfigFile))
                {
                    continue;
                }
                // Read with Encoding.Default, the encoding DBCompatibleJSON uses to write this
                // file.
                List<MobileMapConfig> mcList = JsonConvert.DeserializeObject<List<MobileMapConfig>>(File.ReadAllText(mapConfigFile, Encoding.Default));
                foreach (MobileMapConfig mc in mcList)
                {
                    // Only IsEquipment and HighlightField are taken from the config; the FieldList
                    // from the metadata file is kept.
                    MobileMapConfig existed = all.FirstOrDefault(c => c.MapName == mapName && c.LayerName == mc.LayerName);
                    if (existed == null)
                    {
                        existed = new MobileMapConfig();
                        existed.MapName = mapName;
                        existed.LayerName = mc.LayerName;
                        existed.IsEquipment = mc.IsEquipment;
                        existed.HighlightField = mc.HighlightField;
                        all.Add(existed);
                    }
                    else
                    {
                        existed.IsEquipment = mc.IsEquipment;
                        existed.HighlightField = mc.HighlightField;
                    }
                }
            }

            // Rows are inserted only after all maps are merged; the five values skip the identity
            // ID column, and IsEquipment is stored as 1 or 0.
            string sql = "INSERT INTO CIV_MOBILE_METADATA VALUES('{0}','{1}',{2},'{3}','{4}')";
            foreach (MobileMapConfig mc in all)
            {
                DbOper.MobileExecuteNonQuery(string.Format(sql, EscapeSql(mc.MapName), EscapeSql(mc.LayerName), mc.IsEquipment ? 1 : 0, EscapeSql(mc.HighlightField), EscapeSql(mc.FieldList)));
            }
            return all;
        }

        public static List<string> GetMapList()
        {
            List<string> maps = new List<string>();
            // A count of 0 means the table is missing, so this call seeds it; the other methods
            // assume the table exists.
            if (Convert.ToInt32(DbOper.MobileExecuteScalar(GetExistTableSql("CIV_MOBILE_METADATA"))) == 0)
            {
                List<MobileMapConfig> all = loadFromJSONFile();
                // Keeps first-seen order and drops repeats, since all holds one entry per map and
                // layer.
                all.ForEach(mc => { if (!maps.Contains(mc.MapName)) maps.Add(mc.MapName); });
            }
            else
            {
                // Runs on every call in this branch, setting FieldList to the varchar(2000) size
                // that the seeding CREATE TABLE uses.
                DbOper.MobileExecuteNonQuery("alter table CIV_MOBILE_METADATA alter column FieldList varchar(2000)");
                DataTable dt = DbOper.MobileExecuteDataTable("SELECT DISTINCT MapName From CIV_MOBILE_METADATA");
                foreach (DataRow mapRow in dt.Rows) maps.Add(Convert.ToString(mapRow[0]));
            }
            return maps;
        }

        /// <summary>
        /// The type string is upper-cased first, so SqlServer and sqlserver both select the
        /// sysobjects query; any type other than SQL Server or Oracle throws.
        /// </summary>
        private static string GetExistTableSql(string tableName)
        {
            if (ConnectionStringManager.WorkflowDbType.ToUpper() == "SQLSERVER")
            {
                return "select count(name) from sysobjects where name = '" + tableName + "'";
            }
            else if (ConnectionStringManager.WorkflowDbType.ToUpper() == "ORACLE")
            {
                return "select count(table_name) from user_tables where table_name='" + tableName + "'";
            }
            else { throw new Exception("不支持的数据库类型：" + ConnectionStringManager.WorkflowDbType.ToUpper()); }
        }

        /// <summary>
        /// FieldList is left unset, and any stored IsEquipment above 0 reads as true. An unknown
        /// map gives an empty list, which makes DBCompatibleJSON delete an existing config file.
        /// </summary>
        public static List<MobileMapConfig> GetLayerList(string mapName)
        {
            List<MobileMapConfig> layers = new List<MobileMapConfig>();
            string sql = "SELECT LayerName,IsEquipment,HighlightField FROM CIV_MOBILE_METADATA WHERE MapName='" + EscapeSql(mapName) + "'";
            DataTable dt = DbOper.MobileExecuteDataTable(sql);
            foreach (DataRow row in dt.Rows)
            {
                MobileMapConfig mm = new MobileMapConfig();
                mm.MapName = mapName;
                mm.LayerName = Convert.ToString(row["LayerName"]);
                mm.IsEquipment = Convert.ToInt32(row["IsEquipment"]) > 0;
                mm.HighlightField = Convert.ToString(row["HighlightField"]);
                layers.Add(mm);
            }
            return layers;
        }

        public static List<string> GetFieldList(string mapName, string layerName)
        {
            List<string> fields = new List<string>();
            string sql = "SELECT FieldList FROM CIV_MOBILE_METADATA WHERE MapName='" + EscapeSql(mapName) + "' AND LayerName='" + EscapeSql(layerName) + "'";
            // Only the first matching row is read, and one must exist; "a,b,c" splits into three
            // names, and an empty FieldList gives one empty string.
            fields = Convert.ToString(DbOper.MobileExecuteDataTable(sql).Rows[0]["FieldList"]).Split(',').ToList();
            return fields;
        }

        public static void SetIsEquipment(string mapName, string layerName)
        {
            // Toggles rather than sets: 1 becomes ABS(0)=0, and 0 becomes ABS(-1)=1.
            string sql = "UPDATE CIV_MOBILE_METADATA SET IsEquipment=ABS(IsEquipment-1) WHERE MapName='" + EscapeSql(mapName) + "' AND LayerName='" + EscapeSql(layerName) + "'";
            DbOper.MobileExecuteNonQuery(sql);
        }

        public static void SetHighlightField(string mapName, string layerName, string field)
        {
            string sql = "UPDATE CIV_MOBILE_METADATA SET HighlightField='" + EscapeSql(field) + "' WHERE MapName='" + EscapeSql(mapName) + "' AND LayerName='" + EscapeSql(layerName) + "'";
            DbOper.MobileExecuteNonQuery(sql);
        }

        public static void DeleteHighlightField(string mapName, string layerName)
        {
            string sql = "UPDATE CIV_MOBILE_METADATA SET HighlightField = '' WHERE MapName='" + EscapeSql(mapName) + "' AND LayerName='" + EscapeSql(layerName) + "'";
            DbOper.MobileExecuteNonQuery(sql);
        }

        public static void ResetHighlightField(string mapName)
        {
            string sql = "UPDATE CIV_MOBILE_METADATA SET HighlightField = '' WHERE MapName='" + EscapeSql(mapName) + "'";
            DbOper.MobileExecuteNonQuery(sql);
        }

        public static void HighLightBatchSet(string mapName,string field)
        {
            // CHARINDEX tests for a substring of the whole list, so the field NAME also matches a
            // list that holds ROADNAME.
            string sql = "UPDATE CIV_MOBILE_METADATA SET HighlightField='" + EscapeSql(field) + "' WHERE MapName='" + EscapeSql(mapName) + "' AND CHARINDEX('" + EscapeSql(field) + "',FieldList)>0";
            DbOper.MobileExecuteNonQuery(sql);
        }

        /// <summary>
        /// Merges the pairs by layer the same way the seeding code does and inserts one row per
        /// layer; rows already stored for the map stay, and DeleteMapHighlightConfig removes them.
        /// </summary>
        public static void HighLightAddMap(string mapName,List<MobileKeyValuePair> metaData)
        {
            List<MobileMapConfig> all = new List<MobileMapConfig>();
            foreach (MobileKeyValuePair kv in metaData)
            {
                MobileMapConfig mc = all.FirstOrDefault(c => c.MapName == mapName && c.LayerName == kv.Key);
                if (mc == null)
                {
                    mc = new MobileMapConfig();
                    mc.MapName = mapName;
                    mc.LayerName = kv.Key;
                    mc.FieldList = kv.Value;
                    all.Add(mc);
                }
                else
                {
                    mc.FieldList = mc.FieldList + "," + kv.Value;
                }
            }
            string sql = "INSERT INTO CIV_MOBILE_METADATA VALUES('{0}','{1}',{2},'{3}','{4}')";
            foreach (MobileMapConfig mc in all)
            {
                DbOper.MobileExecuteNonQuery(string.Format(sql, EscapeSql(mc.MapName), EscapeSql(mc.LayerName), mc.IsEquipment ? 1 : 0, EscapeSql(mc.HighlightField), EscapeSql(mc.FieldList)));
            }
        }

        public static void DeleteMapHighlightConfig(string mapName)
        {
            DbOper.MobileExecuteNonQuery("DELETE FROM CIV_MOBILE_METADATA WHERE MapName='" + EscapeSql(mapName) + "'");
        }
    }
}
