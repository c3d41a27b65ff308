/*
 * Manages the mobile client's key-value parameters, stored as child rows of a hidden top-level
 * SYSDATADICTIONARY node whose NODENAME is the fixed name used in every query here. On first use,
 * LoadFromDB creates and seeds that node from the built-in defaults overlaid with
 * mobile_config.json; on every load it then tops up missing defaults and labels. The add, edit,
 * delete and reset methods change rows directly, wrap errors in a BaseResult and call
 * notifyDictChange on success; EditMobileInit updates values without that call. The columns map as
 * NODENAME to Key, NODEVALUE to Value, RESERVE1 to Label and RESERVE2 to Description.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using VelmeTec.Module;

namespace CityServer.OMS
{
    class MobileKeyValueArgsTask
    {
        /// <summary>
        /// 初始化手持配置,页面上需要保存的才需要设置默认值及描述
        /// </summary>
        private static List<MobileKeyValuePair> initArgs
        {
            // Builds a new list on every access, so callers may change the returned items without
            // altering the defaults that later reads see.
            get
            {
                List<MobileKeyValuePair> ls = new List<MobileKeyValuePair>();
                ls.Add(new MobileKeyValuePair() { Key = "PointRadius", Value = "100", Label = "设备巡检到位半径",Description = "单位:米" });
                ls.Add(new MobileKeyValuePair() { Key = "PolylineRadius", Value = "200",Label = "路径巡检到位半径", Description = "单位:米" });
                ls.Add(new MobileKeyValuePair() { Key = "gpsMaxAccuracy", Value = "50", Label = "GPS坐标精度要求", Description = "单位:米" });
                ls.Add(new MobileKeyValuePair() { Key = "gpsReportInterval", Value = "10", Label = "GPS坐标上报周期", Description = "单位:秒" });
                ls.Add(new MobileKeyValuePair() { Key = "GPSDistance", Value = "25", Label = "坐标上传最小距离间隔",Description = "单位：米" });
                ls.Add(new MobileKeyValuePair() { Key = "ReportInBackInterval", Value = "10", Label = "上报时间间隔", Description = "后台上报尝试时间间隔，单位：秒" });
                ls.Add(new MobileKeyValuePair() { Key = "newContentDetectInterval", Value = "300", Label = "新内容检测周期", Description = "新内容即:新计划,新消息,新任务等;周期单位:秒" });
                ls.Add(new MobileKeyValuePair() { Key = "PromptInterval", Value = "36000", Label = "新内容重复提醒间隔", Description = "单位:秒" });
                ls.Add(new MobileKeyValuePair() { Key = "GpsReceiver", Value = "BD", Label = "定时定位方式",Description = "Native:设备自身卫星定位,BD:综合定位,默认为综合定位" });
                ls.Add(new MobileKeyValuePair() { Key = "PlaceSearch", Value = "BD", Label = "地名搜索查询方式", Description = "默认百度查询,只有设置为GisServer,才通过GIS服务器查询" });
                ls.Add(new MobileKeyValuePair() { Key = "BdSearchCity", Value = "武汉", Label = "搜索目标城市", Description = "百度地名搜索的目标城市配置" });
                ls.Add(new MobileKeyValuePair() { Key = "NewNotification", Value = "1", Label = "新消息提醒", Description = "使用新的可配的消息提醒，1：使用；0：不使用，默认不使用" });
                ls.Add(new MobileKeyValuePair() { Key = "MyPlanDetailLevel", Value = "7", Label = "巡线设备点显示级别", Description = "第几级开始显示巡线计划设备点的详细大图标，复位为0级" });

                return ls;
            }
        }

        /// <summary>
        /// Path of mobile_config.json under OMSOldPath.CityInterfaceAppPath; it is only read, and
        /// only when seeding.
        /// </summary>
        private static string path = OMSOldPath.CityInterfaceAppPath + @"Services\Peldavia_MapGISCitySvr_Mobile\Conf\mobile_config.json";

        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Starts from the defaults and overlays the JSON file. A known key takes the file's Value
        /// but keeps its default Label and Description, and an unknown key is appended whole. For
        /// example, a file with PointRadius=150 and Foo=1 gives PointRadius "150" plus a new Foo
        /// entry. Without the file, the defaults are returned unchanged.
        /// </summary>
        private static List<MobileKeyValuePair> initDefaultArgs()
        {
            List<MobileKeyValuePair> args = new List<MobileKeyValuePair>();
            args.AddRange(initArgs);
            if (!File.Exists(path)) return args;
            MobileKeyValuePair[] kvs = JsonConvert.DeserializeObject<MobileKeyValuePair[]>(File.ReadAllText(path, Encoding.Default));
            for (int i = 0; i < kvs.Length; i++)
            {
                MobileKeyValuePair kv = kvs[i];
                MobileKeyValuePair t = args.Find(a => a.Key == kv.Key);
                if (t == null)
                {
                    args.Add(kv);
                }
                else
                {
                    t.Value = kv.Value;
                }
            }
            return args;
        }

        public static MobileKeyValuePair[] LoadFromDB()
        {
            // The parameter node is the top-level row (PARENTID -1) with the fixed name above; its
            // NODEID is the PARENTID of every parameter row.
            object oPid = DbOper.MobileExecuteScalar("SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='手持参数配置' AND PARENTID=-1");
            if (oPid == null)
            {
                // The node is created only when it is missing, and the value DataDictionaryAdd
                // returns is used as its id, both for seeding and for the query below.
                oPid = DbOper.DataDictionaryAdd("-1", "手持参数配置", "隐藏");//添加为一级节点
                //以下参数不需要加入DB
                string[] notNeedDb = new string[] { "地图文档名称", "OnlineTileName", "OnlineDynamicName", "VectorService", "IsVectorQueryOnline" };
                List<MobileKeyValuePair> all = initDefaultArgs();
                foreach (MobileKeyValuePair kv in all)
                {
                    // Keys listed in notNeedDb are skipped even if the JSON file carries them, so
                    // they never become rows.
                    if (notNeedDb.Contains(kv.Key))
                    {
                        continue;
                    }
                    else
                        DbOper.DataDictionaryAdd(Convert.ToString(oPid), kv.Key, kv.Value, kv.Label, kv.Description);
                }
            }
            List<MobileKeyValuePair> data = new List<MobileKeyValuePair>();
            // ID0 becomes the id that MobileEditKeyValue later takes to find a row's NODEID.
            System.Data.DataTable dt = DbOper.MobileExecuteDataTable(@"SELECT * FROM SYSDATADICTIONARY WHERE PARENTID=" + oPid.ToString() + " order by ID0 asc");
            foreach (System.Data.DataRow row in dt.Rows)
            {
                MobileKeyValuePair t = new MobileKeyValuePair();
                t.id = Convert.ToInt32(row["ID0"]);
                t.Key = Convert.ToString(row["NODENAME"]);
                t.Value = Convert.ToString(row["NODEVALUE"]);
                t.Label = Convert.ToString(row["RESERVE1"]);
                t.Description = Convert.ToString(row["RESERVE2"]);

                data.Add(t);
            }
            // Runs on every load, not only after seeding, so a key added to initArgs is inserted
            // into an existing database and appears in the returned array.
            checkDefaultConfig(data, Convert.ToString(oPid));
            return data.ToArray();
        }

        /// <summary>
        /// For each built-in default that has a matching row, an empty Label is filled from the
        /// default, or else an empty Description is filled. When both are empty, this load fills
        /// Label and the next load fills Description. A missing default is inserted with its
        /// default value and appended to data.
        /// </summary>
        private static void checkDefaultConfig(List<MobileKeyValuePair> data,string pid)
        {
            string sql = "";
            initArgs.ForEach(delegate(MobileKeyValuePair a)
            {
                MobileKeyValuePair db = data.Find(d => d.Equals(a));
                if (db != null)
                {
                    if (string.IsNullOrEmpty(db.Label))
                    {
                        sql = "UPDATE SYSDATADICTIONARY SET RESERVE1='" + EscapeSql(a.Label) + "' WHERE PARENTID=" + pid + " AND NODENAME='" + EscapeSql(db.Key) + "'";
                        DbOper.MobileExecuteNonQuery(sql);
                    }
                    else if (string.IsNullOrEmpty(db.Description))
                    {
                        sql = "UPDATE SYSDATADICTIONARY SET RESERVE2='" + EscapeSql(a.Description) + "' WHERE PARENTID=" + pid + " AND NODENAME='" + EscapeSql(db.Key) + "'";
                        DbOper.MobileExecuteNonQuery(sql);
                    }
                }
                else
                {
                    DbOper.DataDictionaryAdd(pid, a.Key, a.Value, a.Label, a.Description);
                    data.Add(a);
                }
            });
        }

        public static bool EditMobileInit(NameValueCollection form)
        {
            // Each form key names a parameter row; keys that match no row update nothing, and the
            // method returns true regardless.
            foreach (string key in form.AllKeys)
            {
                string sql = "UPDATE SYSDATADICTIONARY SET NODEVALUE='" + EscapeSql(form[key]) + "' WHERE NODENAME='" + EscapeSql(key) + "' AND PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='手持参数配置' AND PARENTID=-1)";
                DbOper.MobileExecuteNonQuery(sql);
            }
            return true;
        }

        public static BaseResult MobileAddKeyValue(string label, string desc, string key, string value)
        {
            BaseResult result = new BaseResult();
            try
            {
                if (string.IsNullOrEmpty(key))
                {
                    result.success = false;
                    result.message = "配置的键名不能为空";
                    return result;
                }
                // Keys are unique only within the parameter node; a row with the same name
                // elsewhere in the dictionary does not count.
                int count = Convert.ToInt32(DbOper.MobileExecuteScalar("SELECT COUNT(*) FROM SYSDATADICTIONARY WHERE NODENAME='" + EscapeSql(key) + "' AND PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='手持参数配置' AND PARENTID=-1)"));
                if (count > 0)
                {
                    result.success = false;
                    result.message = "配置的键名已经存在";
                    return result;
                }
                // count is reused: first it holds the parent NODEID, then DataDictionaryAdd's
                // result, where any value above 0 counts as success. If the parent node is
                // missing, Convert.ToInt32 returns 0 for the null scalar.
                count = Convert.ToInt32(DbOper.MobileExecuteScalar("SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='手持参数配置' AND PARENTID=-1"));
                count = DbOper.DataDictionaryAdd(Convert.ToString(count),key,value,label,desc);
                if (count > 0)
                {
                    result.success = true;
                    result.message = "";
                    MobileDictCacheManeger.INSTANCE.notifyDictChange();
                    return result;
                }
                else
                {
                    result.success = false;
                    result.message = "添加失败，数据库操作返回的受影响行数为0";
                    return result;
                }
            }catch(Exception e)
            {
                result.success = false;
                result.message = e.Message;
                // Every failure is logged under code E-1, and the exception message is returned to
                // the caller.
                ErrorLoger.WriteLog("E-1", result.message);
                return result;
            }
        }

        public static BaseResult MobileEditKeyValue(int id, string label, string desc, string key, string value)
        {
            BaseResult result = new BaseResult();
            try
            {
                // The caller passes the row's ID0, and its NODEID is what DataDictionaryEdit
                // addresses. Success is reported whatever the edit affected.
                string nodeid = Convert.ToString(DbOper.MobileExecuteScalar(@"SELECT NODEID FROM SYSDATADICTIONARY WHERE ID0=" + id.ToString()));
                DbOper.DataDictionaryEdit(nodeid, key,value, label, desc);
            }
            catch (Exception e)
            {
                result.success = false;
                result.message = e.Message;
                ErrorLoger.WriteLog("E-1", result.message);
                return result;
            }
            result.success = true;
            result.message = "";
            MobileDictCacheManeger.INSTANCE.notifyDictChange();
            return result;
        }

        public static BaseResult MobileDeleteKeyValue(string key)
        {
            BaseResult result = new BaseResult();
            try
            {
                // Deletes every row with this name under the parameter node; zero affected rows is
                // reported as failure and skips the cache notification.
                int count = DbOper.MobileExecuteNonQuery("DELETE FROM SYSDATADICTIONARY WHERE NODENAME='" + EscapeSql(key) + "' AND PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='手持参数配置' AND PARENTID=-1)");
                if (count <= 0)
                {
                    result.success = false;
                    result.message = "删除失败，数据库操作返回的受影响行数为0";
                    return result;
                }
            }
            catch (Exception e)
            {
                result.success = false;
                result.message = e.Message;
                ErrorLoger.WriteLog("E-1", result.message);
                return result;
            }
            result.success = true;
            result.message = "";
            MobileDictCacheManeger.INSTANCE.notifyDictChange();
            return result;
        }

        public static BaseResult MobileResetKeyValue()
        {
            BaseResult result = new BaseResult();
            try
            {
                // One statement drops the parameter rows and the node itself. The node is then
                // recreated and filled from initArgs only, with no JSON overlay, so neither
                // mobile_config.json values nor keys added through MobileAddKeyValue survive a
                // reset.
                string sql = "DELETE FROM SYSDATADICTIONARY WHERE (PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='手持参数配置' AND PARENTID=-1)) OR (NODENAME='手持参数配置' AND PARENTID=-1)";
                DbOper.MobileExecuteNonQuery(sql);
                int pid = DbOper.DataDictionaryAdd(@"-1", "手持参数配置", "隐藏");
                initArgs.ForEach(kv => DbOper.DataDictionaryAdd(Convert.ToString(pid), kv.Key, kv.Value, kv.Label, kv.Description));
            }
            catch (Exception e)
            {
                result.success = false;
                result.message = e.Message;
                ErrorLoger.WriteLog("E-1", result.message);
                return result;
            }
            result.success = true;
            result.message = "";
            MobileDictCacheManeger.INSTANCE.notifyDictChange();
            return result;
        }
    }
}
