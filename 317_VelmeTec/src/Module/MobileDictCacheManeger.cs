/*
 * Keeps an in-memory copy of the name/value pairs stored under the '手持参数配置' node of
 * SYSDATADICTIONARY and hands them out by name. One shared instance is created on first access,
 * and its constructor loads the table. notifyDictChange reloads the table on demand. Other code
 * reads settings such as push keys and the push switch through GetMobileDictValueByName.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace VelmeTec.Module
{
    public class MobileDictCacheManeger
    {
       
        private static MobileDictCacheManeger _instance=null;
        private static readonly object Lock = new object();
     private Dictionary<string,string> dictCache = null;
        public MobileDictCacheManeger()
        {
            dictCache = new Dictionary<string,string>();
            notifyDictChange();
        }
        #region 属性
        public static MobileDictCacheManeger INSTANCE
        {
            get
            {
                // The lock makes concurrent first callers share one instance instead of each
                // building and loading its own.
                lock (Lock)
                { 
                    //验证_instance是否已实例化
                    if (_instance == null)
                    {
                        _instance = new MobileDictCacheManeger();
                    }
                    return _instance;
                }
            }
        }
        public string GetMobileDictValueByName(string name)
        {
            string dictValue=null;
            if (this.dictCache.Count != 0)
            {
                if (dictCache.ContainsKey(name))
                {
                    dictValue = dictCache[name];
                }
            } 
            // A missing name, or an empty cache, yields an empty string rather than null, so
            // callers can compare the result directly.
            return dictValue == null? string.Empty:dictValue;
        }
        #endregion
        public  void notifyDictChange()
        {
           try
            {
                // Reloading starts from an empty map; if the query throws, the cache keeps only
                // the entries added before the failure, possibly none.
                dictCache.Clear();
                //初始化 
                string curSql = @"SELECT NODENAME,NODEVALUE FROM SYSDATADICTIONARY WHERE  PARENTID IN(SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = '手持参数配置') ORDER BY NODEID";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(curSql);
               foreach(DataRow row in dt.Rows)
                {
                    string key = DBTool.ToString(row["NODENAME"]);
                    string value=DBTool.ToString(row["NODEVALUE"]);
                    if(key != null && key.Length != 0 && value != null)
                    {
                        // When a name repeats, the row read last wins, which is the one with the
                        // larger NODEID because rows come sorted by NODEID.
                        if (dictCache.ContainsKey(key))
                        {
                            dictCache.Remove(key);
                        }
                        dictCache.Add(key, value);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
