/*
 * Post-report hook on the case-management base class. After an event is reported, the two routine
 * inspection and attendance event names are marked as handled directly in their main table. Hazard
 * reports whose self-handled column is set are pushed into the repair workflow's dispatch node
 * instead. For those, the event row gives the reporter and the handling stations, and the
 * reporter's name gives the user ID. The review-and-close node gives an activity ID, and the users
 * who hold that activity and belong to the stations become the undertakers, posted through
 * FlowConfigOper. Every value spliced into SQL passes through SqlText.
 */
using System;
using System.Data;
using CityServer.Lawer;
using CityServer.LogManager;
using Newtonsoft.Json;
using CityWorkFlow;

using TelnoDex;
namespace CityServer.CalneRo
{
    /// <summary>
    /// 巡查及立案接口重载
    /// </summary>
    public  class PatrolInterface : CaseManagerInjection
    {
        /// <summary>
        /// 事件上报到监管系统之后被调用的钩子方法
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventMainTable"></param>
        /// <param name="eventCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool AfterEventReport(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            // Both out parameters must be assigned before any return; PostFlowNodeData may
            // overwrite them later.
            statusCode = "0000";
            errMsg = "";
            try
            {
              
                //如果是日常巡检事件，就直接置为完成状态
                if (eventName == "日常巡检上报"||eventName=="巡检考勤上报")
                {
                    // The table name is concatenated as given, and only the event code goes
                    // through SqlText. An empty errMsg after the call counts as success.
                    DataBaseHelper.ExecuteNonQuery("update "+eventMainTable+" set 事件状态 = '已处理' where 事件编号 = '"+SqlText(eventCode)+"'",out errMsg);
                    if(errMsg != "")
                    {
                        Logger.Append(DateTime.Now, "AfterEventReport", "AfterEventReport", 0, "事件上报之后",
                           "事件编号："+eventCode+"更新事件状态失败。errMsg："+errMsg, DBTool.GetClientIP());
                        // This branch is the only path that returns false; every other path,
                        // including the catch, returns true.
                        return false;
                    }
                }

                //如果是隐患上报，就判断是否处理状态
                if (eventName == "隐患上报")
                {
                    DataTable dt1 = DataBaseHelper.ExecuteDataTable("select * from " + eventMainTable + " where 事件编号 = '" + SqlText(eventCode) + "'");
                    // Only the first row is read. If no row matches, Rows[0] throws and the catch
                    // copies the message into errMsg.
                    if (DBTool.ToString(dt1.Rows[0]["是否自处理"]) == "是")
                    {
                        string reportor = DBTool.ToString(dt1.Rows[0]["上报人名称"]);
                        // "top 1" picks a single user when several share the reporter's name;
                        // DBTool.ToInt converts the scalar result.
                        int reportorid = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select top 1 用户ID from flow_users where 名称 = '" + SqlText(reportor) + "'"));
                        //查询出审核关单的活动ID
                        string activeID = DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select B.活动ID from FLOWCTRLTBL A join flowNode B on A.流程ID = B.流程ID join  工单事件流程配置表 C  on 
                                            A.流程名称 = C.流程名称 where C.事件名称 = '隐患上报' and B.节点名称 = '审核关单'"));
                        // A comma-separated list of station names, e.g. "A,B".
                        string stations = DBTool.ToString(dt1.Rows[0]["处理站点"]);//处理站点集合
                        string orgzationIDs = "";//处理站点的部门ID集合
                        
                        //根据部门ID集合来查询流程处理权限表 然后根据查到的派单员的人名  查询到用户ID
                        for (int i = 0; i < stations.Split(',').Length;i++ )
                        { 
                            // Builds a quoted IN list: "A,B" becomes "'A','B',", and the Trim
                            // below leaves "'A','B'". An empty station string yields "''".
                            orgzationIDs = orgzationIDs +"'"+SqlText(stations.Split(',')[i])+"',"; 
                        }
                        orgzationIDs = orgzationIDs.Trim(',');
                        //“派单员”看做是一角色，“派单员”下的多个人看做是一个角色下的多个用户 。这样的话就可以查询到活动ID下的处理人了
                        //先根据活动ID查询有权限的机构ID和用户ID,然后查询用户ID下的处理站点
                        DataTable  dt2 = DataBaseHelper.ExecuteDataTable(@"select T.用户ID from (select A.用户ID,A.机构ID from FLOW_USER_ROLE A join FLOW_ROLE_PURVIEW B on A.机构ID = B.机构ID
                                                     where 活动ID = '" + SqlText(activeID) + @"') T join( select D.用户ID from FLOW_USER_ROLE D join 
                                                      FLOW_GROUPS C on D.机构ID = C.机构ID
                                                    and C.名称 in (" + orgzationIDs + @"))  M on T.用户ID = M.用户ID");
                        string Undertakeman = "";
                        foreach(DataRow row in dt2.Rows)
                        {
                            // Each entry is "activityID/userID", so activity 12 with users 5 and 7
                            // gives "12/5,12/7". With no matching users the string stays empty.
                            Undertakeman += activeID + "/" + DBTool.ToString(row["用户ID"]) + ",";
                        }

                        Undertakeman = Undertakeman.Trim(',');
                        
                        //入口参数
                        FlowInfoPostParam param = new FlowInfoPostParam();
                        param.caseInfo = new CaseInfo();
                        // The case is posted as the reporter, targeting the dispatch node of the
                        // repair workflow with the original stations.
                        param.caseInfo.Direction = 1;
                        param.caseInfo.EventCode = eventCode;
                        param.caseInfo.EventMainTable = eventMainTable;
                        param.caseInfo.EventName = eventName;
                        param.caseInfo.FlowName = "维修处理流程";
                        param.caseInfo.NodeName = "分派";
                        param.caseInfo.Opinion = "";
                        param.caseInfo.Station = stations;
                        param.caseInfo.UserID = reportorid;
                        param.caseInfo.UpdateEvent = "";
                        param.caseInfo.Undertakeman = Undertakeman;
                        param.flowNodeMeta = new FlowNodeMeta();

                        //通过运行走转接口。完成推送
                         new FlowConfigOper().PostFlowNodeData(param, out  statusCode, out  errMsg);
                    }
                }

            }
            catch(Exception ex)
            {
                // The message is kept in errMsg, but the method still returns true, and statusCode
                // keeps whatever value it last held.
                errMsg = ex.Message;
            }
            return true;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' SQL literal; null becomes an
        /// empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
