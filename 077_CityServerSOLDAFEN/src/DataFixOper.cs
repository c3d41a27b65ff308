/*
 * Rewrites the stored 上报人部门 value of event rows to the one-level department that
 * WorkFlowSupport.GetOneLevelDep returns. UpdateDep2OneLeveDep reads the distinct main-table names
 * from 工单事件配置表, skips names that do not exist, and passes each row's 事件编号 to FixDep2OneLevelDep.
 * That method reads the current value, maps it, and issues an update only when the mapped value is
 * non-blank and differs. A failure on one row is swallowed, so the remaining rows and tables are
 * still processed.
 */
using System;
using System.Linq;
using CityServer.Lawer;
using CityWorkFlow.Module;
using CityServer.LogManager;

namespace CityServer.SOLDAFEN
{
    //数据修复操作
    public class DataFixOper
    {
        /// <summary>
        /// Returns an empty string on every path, so a caller cannot tell from the result whether
        /// any rows were changed.
        /// </summary>
        internal static string UpdateDep2OneLeveDep()
        {
            string strsql = @"select distinct [事件主表] from [工单事件配置表]";
            var dt = DataBaseHelper.ExecuteDataTable(strsql);
            if (dt == null)
                return ""; 
            string err = "";
            foreach (System.Data.DataRow row in dt.Rows){
                string tbl = DBTool.ToString(row["事件主表"]);
                // A configured table name that is not present in the database is skipped, and the
                // error text is discarded.
                if (!DataBaseHelper.ExistTable(tbl,out err))
                    continue;
                strsql = "select * from " + tbl;
                var dtEvent = DataBaseHelper.ExecuteDataTable(strsql);
                foreach (System.Data.DataRow event_row in dtEvent.Rows)
                {
                    // Any exception for a single event, such as a missing 事件编号 column, is caught
                    // and ignored so the loop goes on to the next row.
                    try
                    {
                        var eventCode = DBTool.ToString(event_row["事件编号"]);
                        FixDep2OneLevelDep(eventCode, tbl);
                    }
                    catch
                    { 
                    }
                }
            }
            return "";
        }

        public static void FixDep2OneLevelDep(string eventCode, string tableName)
        {
            string err = "";
            if (string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(eventCode))
                return;
            // Tables without the department column are left untouched, so the method can be called
            // for any configured table.
            if (!DataBaseHelper.ExistColumn(tableName, "上报人部门", out err))
                return;
            string strsql = "select 上报人部门 from " + tableName + " where 事件编号='" + eventCode.Replace("'", "''") + "'";
            string dep = DBTool.ToString(DataBaseHelper.ExecuteScalar(strsql));
            if (string.IsNullOrWhiteSpace(dep))
                return;
            string dep1 = WorkFlowSupport.GetOneLevelDep(dep);
            if (string.IsNullOrWhiteSpace(dep1))//如果取不到一级部门，可能是行政部门
                return;
            // If the value is already one-level, no update is issued.
            if (dep == dep1)
                return;

            strsql = "update " + tableName + " set 上报人部门='" + dep1.Replace("'", "''") +@"'
                                      where 事件编号='" + eventCode.Replace("'", "''") + "'";
            DataBaseHelper.ExecuteNonQuery(strsql, out err);
            // Only a non-empty error text from the update is logged, prefixed with the event code
            // so the failing row can be found.
            if (!string.IsNullOrWhiteSpace(err))
            {
                Logger.Append(DateTime.Now, "AfterEventReport", "CityServer.SOLDAFEN.dll", 1.0, "err", eventCode + ":" + err, DBTool.GetClientIP());
            }
        }
    }
}
