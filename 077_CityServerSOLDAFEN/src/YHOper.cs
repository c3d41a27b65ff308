/*
 * Re-syncs the handlers of in-progress hazard work orders with the current staff of their handling
 * stations. For each matching event it reads who holds the '现场反馈' step and builds the station
 * staff list through WorkFlowManageOper. When the two sets differ, it hands back the open '现场反馈'
 * cases and hands the '隐患派单' case over to the '现场反馈' node with the full station staff. Events
 * whose work order has no open case are flagged deleted instead. Messages from the workflow calls
 * are concatenated, logged and returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;
using TelnoDex;
using CityServer.LogManager;
using CityWorkFlow.Module;

namespace CityServer.SOLDAFEN
{
    public class YHOper
    {
        /// <summary>
        /// 隐患转派(绍兴)
        /// </summary>
        /// <returns></returns>
        public static string AutoFixYHHandMan(string eventCode)
        {
            string strSql = @"SELECT 
                           T.[事件编号]
                           ,T1.工单编号
                           ,T.[处理站点]
                           FROM [绍兴隐患事件表] T
                           join 工单流程状态表 T1 on T.事件编号=T1.事件编号
                           where [事件状态]='处理中' and ([是否删除]=0 or [是否删除] is null)";
            if (!string.IsNullOrWhiteSpace(eventCode))
            {
                // Single quotes are doubled so the code stays inside the T-SQL string literal.
                strSql = strSql + " and T.事件编号='" + eventCode.Replace("'", "''") + "'";
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql);
            if (dt == null)
            {
                return "";
            }
            string strsql = @" select [活动ID] FROM [FLOWNODE]
                                  where 节点名称 = '现场反馈'
                                  and 流程ID = (select [流程ID] from [FLOWCTRLTBL] where[流程名称] = '隐患流程')";
            // Looked up once and reused as the hand-over target node for every work order in the
            // loop.
            int bznodeid = DBTool.ToInt(DataBaseHelper.ExecuteScalar(strsql));
            string sReturn = "";
            foreach (DataRow dr in dt.Rows)
            {
                string strEventCode = DBTool.ToString(dr["事件编号"]);
                string strWorkCode = DBTool.ToString(dr["工单编号"]);
                string sStation = DBTool.ToString(dr["处理站点"]);
                if (string.IsNullOrWhiteSpace(sStation))
                {
                    continue;
                }
                if (string.IsNullOrWhiteSpace(strWorkCode))
                {
                    continue;
                }
                //当前处理人
                string strSql2 = @"SELECT distinct [承办人ID]  用户ID ,活动名称
                                  FROM [FLOWDOINGCASE]
                                  where [案件编号] = '" + strWorkCode.Replace("'", "''") + @"'
                                  and [流程名称] = '隐患流程'";
                DataTable dt2 = DataBaseHelper.ExecuteDataTable(strSql2);
                // No open case means the work order has left the flow, so the event is flagged
                // deleted and later runs no longer select it.
                if (dt2 == null || dt2.Rows.Count == 0)
                {
                    string strSql4 = "update 绍兴隐患事件表 set 是否删除=1 where 事件编号='" + strEventCode.Replace("'", "''") + "'";
                    DataBaseHelper.ExecuteNonQuery(strSql4);
                    continue;
                }
                // Only handlers at '现场反馈' are compared; rows for other activities in dt2 are
                // ignored.
                DataRow[] drs = dt2.Select(" 活动名称= '现场反馈' ");
                List<string> ids = new List<string>();
                foreach (DataRow drOb in drs)
                {
                    ids.Add(DBTool.ToString(drOb["用户ID"]));
                }
                //获取该站点人员
                List<string> idStation = new List<string>();
                // 处理站点 may list several comma-separated stations; their staff are merged into one
                // list without duplicates.
                foreach (string stationPName in sStation.Split(','))
                {
                    if (string.IsNullOrWhiteSpace(stationPName))
                    {
                        continue;
                    }
                    string strManSQL = WorkFlowManageOper.WFGetSecondNodeMenByStation("隐患流程", "36", stationPName, null, false, 1);
                    foreach (string s in strManSQL.Split(','))
                    {
                        // Each entry is expected to contain a '/', and the part after the first
                        // '/' is taken as the user ID; an entry without one is skipped.
                        string[] parts = s.Split('/');
                        if (parts.Length < 2)
                        {
                            continue;
                        }
                        string username = DBTool.ToString(parts[1]);
                        if (idStation.Contains(username))
                        {
                            continue;
                        }
                        idStation.Add(username);
                    }
                }
                // An empty station list skips the order, so it is never reassigned to nobody.
                if (idStation.Count == 0)
                {
                    continue;
                }
                var changePerStation = idStation.Except(ids); //站点新增人
                var changePer = ids.Except(idStation);  //去除站点人
                // Example: station staff {A,B,C} and current handlers {A,B} give changePerStation
                // {C} and changePer {}, so the order is reassigned. Only equal sets skip it.
                if (changePerStation.ToList().Count == 0 && changePer.ToList().Count == 0)
                {
                    continue;
                }
                //变化的人退回重新指派
                string strSql1 = @"select ID0 from FLOWDOINGCASE  where [案件编号] = '" + strWorkCode.Replace("'", "''") + @"'
                                  and [活动名称] = '现场反馈' and [流程名称] = '隐患流程' order by ID0 desc";
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(strSql1);
                if (dt1 != null)
                {
                    foreach (DataRow dr1 in dt1.Rows)
                    {
                        long ID0 = DBTool.ToInt(dr1["ID0"]);
                        if (ID0 <= 0)
                        {
                            continue;
                        }
                        try
                        {
                            string sHandBack = WorkFlowSupport.WFCaseHandBack(ID0, "检测到人员变更自动退回");
                            if (string.IsNullOrWhiteSpace(sHandBack))
                            {
                                // An empty result stops further hand-backs for this order, but the
                                // hand-over below still runs. An exception from one hand-back is
                                // ignored and the loop moves to the next ID0.
                                break;
                            }
                            sReturn = sReturn + strEventCode + ":" + sHandBack;
                        }
                        catch { }
                    }
                }
                string strSql3 = @"select ID0 from FLOWDOINGCASE  where [案件编号] = '" + strWorkCode.Replace("'", "''") + @"'
                                  and [活动名称] = '隐患派单' and [流程名称] = '隐患流程' ";
                int ID00 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(strSql3));
                if (ID00 > 0)
                {
                    // Every station member is assigned, not just the newly added ones. The order
                    // is skipped when no '隐患派单' case is found.
                    sReturn = sReturn + CityWorkFlow.Module.WorkFlowSupport.WFCaseHandOver(ID00, bznodeid, idStation.ToArray(), 1, "检测到人员变更自动重新分派");
                }
            }
            if (!string.IsNullOrWhiteSpace(sReturn))
            {
                // Written with the "err" level whenever any workflow message text was collected.
                Logger.Append(DateTime.Now, "AutoFixYHHandMan", "CityServer.SOLDAFEN.dll", 1, "err", sReturn, "");
            }
            return sReturn;
        }

       
    }

}
