/*
 * Serves the work-order steps of each role: listing pending orders, dispatching batches, writing
 * plug-in feedback into the landatra tables, batch return, marking emergency, delay and return
 * requests, transfer, and staff lookups. Methods either format SQL text, escaping values with
 * SqlText and UrlText, or pass DbParameters to the Utils procedure helpers. They report through
 * result objects marked Success or Exception. The shared state is CIV_GD_WX_CASELIST, whose 工单状态
 * column they read and set: station-master dispatch writes 2, and the direct delay and return
 * paths write 4 and 5. Workflow steps go through WorkFlowREST, using the ID0 of the matching
 * FLOWDOINGCASE row.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Robot;
using CityServer.Lawer;
using Utils = CitySvr_Biz_MiveLor.Util.Utils;
using CitySvr_Biz_MiveLor.Util;
using CitySvr_Biz_MiveLor.Entity;
using System.Configuration;
using System.Data.SqlClient;
using MapgisCity_WorkFlow.Code.Common;
using MapgisCity_WorkFlow.Code.Entity;

namespace CitySvr_Biz_MiveLor.Module
{
    class WaitGDList
    {
        /// <summary>
        /// 获取所有未处理的单子
        /// 1表示站长，2表示运行工，3表示驾驶员
        /// </summary>
        /// <param name="role"></param>
        /// <param name="level"></param>
        /// <param name="departCode"></param>
        /// <param name="uid"></param>
        /// <param name="isEmergency">1表示是应急事件，0表示是非应急事件</param>
        /// <returns></returns>
        public static ResultData<string> FetchAllWaitList(string role, string level, string departCode, string uid, string isEmergency)
        {
            // The rows come back as one JSON string in DataList, not as a table. An exception from
            // either query is caught below and reported through this same object.
            ResultData<string> resultDataTable = new ResultData<string>();
            try
            {
                // The filter is appended through a placeholder to every part of the query. Any
                // isEmergency that DBTool.ToInt does not turn into 1 selects the non-emergency
                // filter.
                string emergency = "";
                if (DBTool.ToInt(isEmergency) == 1)
                {
                    // Emergency orders are told apart only by a case number starting with YJYA,
                    // not by the IsEmergency column that SetEmergency writes.
                    emergency = " and g.CASENO like 'YJYA%'";
                }
                else
                {
                    emergency = " and g.CASENO not like 'YJYA%'";
                }

                if (DBTool.ToInt(level) == 1)//是站长
                {
                    // The name that Utils.GetCompany returns for role is matched as a substring of
                    // 当前受理人员, so one name can match several acceptor values.
                    string roleName = Utils.GetCompany(role);
                    // The three UNION parts are as follows. First, orders at state 1 whose
                    // acceptor contains the name. Second, orders at state 4 for which this user
                    // has a delay application and whose task point has no case number yet. Third,
                    // orders at state 4 whose task-point case is at activity 8 with this user as
                    // handler. Every part keeps only existing orders received in the last 12
                    // months. TOP(200) applies to each part, so the result can hold up to 600
                    // rows, and UNION drops duplicate rows.
                    string sql = @"  SELECT top(200) g.*,tpT.caseNo as 二级平台CASENO FROM CIV_GD_WX_CASELIST as g  
		                               left join CIV_GD_TaskPoint as tpT on g.id=tpT.GDID 
		                               where g.[当前受理人员] like '%{0}%' and g.工单状态=1  and g.是否存在=1 and g.[接报日期]>DATEADD(MONTH,-12,GETDATE()) {2}
		                             union
		                               SELECT top(200) g.*,tpT.caseNo as 二级平台CASENO FROM CIV_GD_ApplyDelay as delayT
		                               inner join CIV_GD_WX_CASELIST as g on delayT.GDID=g.id
		                               left join CIV_GD_TaskPoint as tpT on g.id=tpT.GDID
		                               where delayT.[申请延期用户ID]={1} 
		                               and g.[当前受理人员] like '%{0}%' and g.工单状态=4 and g.是否存在=1 and g.[接报日期]>DATEADD(MONTH,-12,GETDATE())
		                               and (tpT.[CaseNo] ='' or tpT.[CaseNo] is null) {2}
		                              union
		                               select top(200) g.*,taskT.caseNO as 二级平台CASENO from FLOWDOINGCASE as ingT 
		                               inner join CIV_GD_TaskPoint as taskT on ingT.案件编号=taskT.caseNo
		                               left join CIV_GD_WX_CASELIST as g on taskT.GDID=g.id 
		                               where ingT.活动ID=8 and ingT.承办人ID={1}  and g.是否存在=1 and g.工单状态=4 and g.[接报日期]>DATEADD(MONTH,-12,GETDATE()) and g.id is not null {2} ";
                    // Placeholder {0} is the escaped name, {1} is the uid after DBTool.ToInt, so
                    // only a number enters the text, and {2} is the emergency filter.
                    sql = string.Format(sql, SqlText(roleName), DBTool.ToInt(uid), emergency);

                    DataTable data = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    // Json.NET writes a DataTable as an array of row objects keyed by column name,
                    // including the aliased 二级平台CASENO.
                    string json = JsonConvert.SerializeObject(data);
                    resultDataTable.DataList.Add(json);
                }
                else
                {
                    // Any level other than 1 sees orders whose task-point case is at activity 9 of
                    // flow 4 with this user as handler. State 5 orders are left out, and so are
                    // orders received more than 3 months ago. DISTINCT removes duplicate joins,
                    // and the result is capped at 200 rows.
                    string sql = "select Distinct top(200)  g.*,taskT.caseNo as 二级平台CASENO from FLOWDOINGCASE as dingT  "
                        + "inner join CIV_GD_TaskPoint taskT on dingT.案件编号=taskT.caseNO  "
                        + "left join CIV_GD_WX_CASELIST as g on taskT.GDID=g.id  "
                        + "where dingT.[承办人ID]={0} and dingT.[活动ID]=9 and dingT.流程ID=4 and g.是否存在=1  "
                        + "and g.工单状态<>5 and g.id is not  null and g.[接报日期]>DATEADD(MONTH,-3,GETDATE()) {1}  ";

                    sql = string.Format(sql, DBTool.ToInt(uid), emergency);

                    DataTable data = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    string json = JsonConvert.SerializeObject(data);
                    resultDataTable.DataList.Add(json);
                }
                // Success is set only after the query and its serialization have both finished.
                resultDataTable.Success();
                return resultDataTable;
            }
            catch (Exception e)
            {
                resultDataTable.Exception(e);
                return resultDataTable;
            }
        }
        /// <summary>
        /// Passes the order ID, the uid and the level as three parameters to
        /// GD_PROC_WAIT_DISPACT_TASKPOINT through Utils.GetByProc, and returns that result
        /// unchanged.
        /// </summary>
        public static ResultDataTable FetchSomeGDAllTaskPointList(int GDID,string level,string departCode,string uid)
        {
            DbParameter dbParameterGDID = DatabaseHelper.Instance.Oper.GetIntDbParameter("GDID");
            dbParameterGDID.Value = GDID;
            DbParameter dbParameteruid = DatabaseHelper.Instance.Oper.GetIntDbParameter("uid");
            dbParameteruid.Value = uid;
            DbParameter dbParameterDepartCode = DatabaseHelper.Instance.Oper.GetIntDbParameter("level");
            dbParameterDepartCode.Value = level;
            return Utils.GetByProc("GD_PROC_WAIT_DISPACT_TASKPOINT", dbParameterGDID, dbParameteruid, dbParameterDepartCode);
        }

        /// <summary>
        /// Dispatches a batch of orders one by one. Each item's current state is read first, so an
        /// order already at the target state is counted as taken by someone else instead of being
        /// dispatched again. Database errors are not caught here and reach the caller. Once the
        /// list passes the empty check, the result is marked Success even if every item failed, so
        /// callers must read ResultMessage for the counts.
        /// </summary>
        public static ResultWithoutData Assign(List<Assign> ae)
        {
            ResultWithoutData resultDataTable = new ResultWithoutData();
            // Rejecting a null or empty list here comes before ae[0] is read below.
            if (ae == null || ae.Count == 0)
            {
                resultDataTable.Exception(new Exception("参数不正确"));
                return resultDataTable;
            }
            WorkFlowREST wt = new WorkFlowREST();
            // Convert.ToInt16 turns a null level into 0, which takes the team-leader branch; a
            // non-numeric level throws a FormatException.
            short level = Convert.ToInt16( ae[0].level);
            // Each item lands in exactly one counter, so sucessCount + faiCount + othCount equals
            // ae.Count at the end.
            int sucessCount = 0;int faiCount = 0,othCount=0;//othCount:其他情况：已经被他人分派,faiCount：派遣失败
            string resultStr;
            #region 站长分配
            if (level == 1)
            {
                // The undertaker for activity 9 is resolved once, from the first item's toID.
                // Every order in the batch is therefore handed to that same undertaker, even
                // though 所属区域 below uses each item's own toID.
                int activiid = 9;

                Utils.WriteLog("GDID:" + ae[0].GDID + "；GetUnderTakeMan:start" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                string unTakeMan = Utils.GetUnderTakeMan(activiid, ae[0].toID);
                Utils.WriteLog("GDID:" + ae[0].GDID + "；GetUnderTakeMan:end" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                #region 派遣
                for (int i = 0; i < ae.Count; i++)
                {
                    Assign ter = ae[i];
                    // State 2 is what a successful dispatch in this branch writes. An order
                    // already at 2 is counted as taken by someone else and skipped.
                    string ssl = "select [工单状态] from [CIV_GD_WX_CASELIST] where id = " + ter.GDID;
                    if (2 == DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(ssl)))
                    {
                        othCount++;
                        continue;
                    }
                    Utils.WriteLog("GDID:" + ae[0].GDID + "；CreatCaseAndHandOverAndUpdateGDMain:start" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    // Only a return value of 1 counts as success; any other value is counted as a
                    // failure, and the order row is then left untouched.
                    int n = Flow.CreatCaseAndHandOverAndUpdateGDMain(ter.GDID, ter.uid, ter.meto, unTakeMan);
                    Utils.WriteLog("GDID:" + ae[0].GDID + "；CreatCaseAndHandOverAndUpdateGDMain:end" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    Utils.WriteLog("GDID:" + ae[0].GDID + "；CreatCaseAndHandOverAndUpdateGDMainAfter:start" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    if (n == 1)
                    {
                        sucessCount++;

                        #region
                        // The SET list starts with state 2, so running the same batch again skips
                        // this order at the check above.
                        List<string> updatezz = new List<string>();
                        updatezz.Add("[工单状态]=2");
                        string innerManagePerson = "";
                        // The area manager's name is looked up in FLOW_USERS and stored together
                        // with the ID only when the ID parses to a positive number; otherwise both
                        // columns keep their old values.
                        if (DBTool.ToInt(ter.innerAreaManagerID) > 0)
                        {
                            string sqlInner = "select top(1) 名称 from FLOW_USERS where[用户ID] = " + DBTool.ToInt(ter.innerAreaManagerID);
                            innerManagePerson = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlInner));
                            updatezz.Add(string.Format("[内部片管名称]='{0}'", SqlText(innerManagePerson)));
                            updatezz.Add(string.Format("[内部片管ID]={0}", DBTool.ToInt(ter.innerAreaManagerID)));
                        }

                        // When toID is 0 or less, compony stays empty and 所属区域 is still written,
                        // which sets it to an empty string.
                        string compony = "";
                        if (ter.toID > 0)
                        {
                            string sqlcompony = "select top(1) [名称] from [FLOW_GROUPS] where [机构ID]=" + ter.toID;
                            compony = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlcompony));
                        }
                        updatezz.Add(string.Format("[所属区域]='{0}'", SqlText(compony)));
                        updatezz.Add(string.Format("[值班员派遣时间]='{0}'", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));

                        string sqlzu = "update [CIV_GD_WX_CASELIST] set {0} where id={1}";
                        // With no area manager, for example, the result is: update
                        // [CIV_GD_WX_CASELIST] set [工单状态]=2,[所属区域]='…',[值班员派遣时间]='2000-01-01
                        // 08:00:00' where id=12.
                        sqlzu = string.Format(sqlzu, string.Join(",", updatezz), ter.GDID);
                        DatabaseHelper.Instance.ExecuteNonQuery(sqlzu);
                        #endregion

                    }
                    else
                    {
                        faiCount++;
                    }
                    Utils.WriteLog("CreatCaseAndHandOverAndUpdateGDMainAfter:end" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                #endregion
            }
            #endregion

            #region  施工队队长
            else
            {
                // One CaseInfo is built for the whole batch. Its userID comes from the first
                // item's uid, and only option, undertakeman and stepID are overwritten for each
                // item.
                int activiid = 10;

                MapgisCity_WorkFlow.Code.Entity.CaseInfo info = new CaseInfo() { userID = ae[0].uid + "", flowID = 4 };
                for (int i = 0; i < ae.Count; i++)
                {
                    Assign ter = ae[i];
                    string ssl = "select [工单状态] from [CIV_GD_WX_CASELIST] where id = " + ter.GDID;
                    // In this branch an order already at state 3 counts as taken by someone else
                    // and is skipped.
                    if (3 == DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(ssl)))
                    {
                        othCount++;
                        continue;
                    }
                    info.option = ter.meto;
                    // The undertaker is written as activity/target, so a toID of 25 gives "10/25".
                    info.undertakeman = activiid + "/" + ter.toID;

                    // stepID is the ID0 of the FLOWDOINGCASE row where this item's uid is the
                    // handler and the case is the order's task-point case. The subquery must give
                    // at most one CaseNo for the GDID, or the database raises an error.
                    info.stepID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 承办人ID=" + ter.uid + " and 案件编号=(select CaseNo from CIV_GD_TaskPoint where GDID=" + ter.GDID + ")"));
                    // An empty return from CaseHandOver2 means success; any text counts as a
                    // failure, and 站长派遣时间 is then not written.
                    string str = wt.CaseHandOver2(info);
                    if (String.IsNullOrEmpty(str))
                    {
                        sucessCount++;

                        string sqlzu = " update CIV_GD_WX_CASELIST set 站长派遣时间='{0}' where id={1}";
                        sqlzu = string.Format(sqlzu, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ter.GDID);
                        DatabaseHelper.Instance.ExecuteNonQuery(sqlzu);
                    }
                    else
                    {
                        faiCount++;
                    }
                }
                #endregion
            }


            resultDataTable.Success();
            // For example, 5 items with 3 successes, 1 failure and 1 skipped give
            // 共5条记录;成功3条;失败1条;其他1条单子已被他人分派. Zero counts for failure or skipped leave those parts
            // out.
            resultStr = "共" + ae.Count + "条记录;成功" + sucessCount + "条;";
            if (faiCount > 0)
            {
                resultStr += "失败" + faiCount + "条;";
            }
            if (othCount > 0)
            {
                resultStr += "其他" + othCount + "条单子已被他人分派";
            }
            resultDataTable.ResultMessage = resultStr;
            return resultDataTable;
        }

        /// <summary>
        /// 插件反馈的信息，更新到GDMain
        /// </summary>
        /// <param name="fbInfo"></param>
        /// <returns></returns>
        internal static ResultWithoutData FBInfoPlug(string gdid, PlugFBInfo fbInfo)
        {
            // Feedback goes into up to two outside tables: one picked by the case-number prefix,
            // then one picked by the event source. Each update must change exactly one row or an
            // exception is thrown and reported. There is no transaction, so an update that already
            // ran stays in place when a later one fails.
            ResultWithoutData resultDataTable = new ResultWithoutData();
            try
            {
                string wrong = "";
                // gdid goes through DBTool.ToInt, so only a number reaches the SQL text.
                string sql = "select caseno ,EVENTSOURCE from [CIV_GD_WX_CASELIST] where id =" + DBTool.ToInt(gdid);
                DataTable data = DatabaseHelper.Instance.ExecuteDataTable(sql, out wrong);
                // Anything other than exactly one matching order stops the method before any
                // update runs.
                if (data == null || data.Rows.Count != 1)
                {
                    throw new Exception(wrong);
                }
                // The four prefix checks below are separate ifs. Two-letter prefixes exclude each
                // other, so at most one of these tables is updated. A case number with none of the
                // prefixes goes straight to the event-source step.
                string caseNo = DBTool.ToString(data.Rows[0]["caseno"]);
                // An EVENTSOURCE that matches none of the three switch cases updates nothing more,
                // and this is not treated as an error.
                string EVENTSOURCE = DBTool.ToString(data.Rows[0]["EVENTSOURCE"]);
                //抢修反馈
                if (caseNo.StartsWith("QX"))
                {
                    // One timestamp fills every time column, so arrival, handling, construction
                    // and end times are all identical.
                    string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                    // Placeholder {0} is kj, {1} is meto, which goes into 处理备注, 备注 and 事件描述, {2}
                    // is qxd, {3} is the time, {4} is cz and {5} is the case number. 抢修日期 takes
                    // the server's date as yyyy-mm-dd through style 120 cut to 10 characters.
                    string sql2 = @" update [landatra].[dbo].常州供水工单表 set 
                                   [口径]='{0}'
                                  ,[处理备注]='{1}'
                                  ,[备注]='{1}'
                                  ,[抢修队名]='{2}'
                                  ,到场时间='{3}'
                                  ,处理时间='{3}'
                                  ,施工时间='{3}'
                                  ,结束时间='{3}'
                                  ,事件描述='{1}'
                                  ,管道材质='{4}'
                                  ,抢修日期=convert(char(10),getdate(),120)
                                  where 工单编号='{5}'";
                    sql2 = string.Format(sql2, SqlText(fbInfo.kj), SqlText(fbInfo.meto), SqlText(fbInfo.qxd), time, SqlText(fbInfo.cz), SqlText(caseNo));
                    // Zero rows or several rows both count as failure here, and the error text
                    // comes from wrong.
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql2, ref wrong) != 1)
                    {
                        throw new Exception(wrong);
                    }
                }
                //维修更新到[landatra].[dbo].维修养护工单表 
                if (caseNo.StartsWith("WX"))
                {
                    string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                    // This is the same mapping as the QX update, except that kj goes to 管径 and cz
                    // is not written.
                    string sql2 = @"update [landatra].[dbo].维修养护工单表 set 
                                      管径='{0}'
                                      ,备注='{1}'
                                      ,维修队名='{2}'
                                      ,到场时间='{3}'
                                      ,施工时间='{3}'
                                      ,结束时间='{3}'
                                      ,事件描述='{1}'
                                      where 工单编号='{4}'";
                    sql2 = string.Format(sql2, SqlText(fbInfo.kj), SqlText(fbInfo.meto), SqlText(fbInfo.qxd), time, SqlText(caseNo));
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql2, ref wrong) != 1)
                    {
                        throw new Exception(wrong);
                    }
                }
                //检漏更新到 [landatra].[dbo].[检漏管理流程工单表]
                if (caseNo.StartsWith("JL"))
                {
                    string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // For JL orders, kj goes to 设备口径, and only the note, team name and three time
                    // columns are set.
                    string sql2 = @"update [landatra].[dbo].[检漏管理流程工单表] set 
                                   [设备口径]='{0}'
                                  ,[处理备注]='{1}'
                                  ,[抢修队名]='{2}'
                                  ,处理时间='{3}'
                                  ,到场时间='{3}'
                                  ,结束时间='{3}'
                                  where 工单编号='{4}'";
                    sql2 = string.Format(sql2, SqlText(fbInfo.kj), SqlText(fbInfo.meto), SqlText(fbInfo.qxd), time, SqlText(caseNo));
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql2, ref wrong) != 1)
                    {
                        throw new Exception(wrong);
                    }
                }
                //应急更新到 [landatra].[dbo].[应急预案工单表]
                if (caseNo.StartsWith("YJ"))
                {
                    string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    // The YJ update matches the JL one, but kj goes to 口径.
                    string sql2 = @"update [landatra].[dbo].[应急预案工单表] set 
                                   [口径]='{0}'
                                  ,[处理备注]='{1}'
                                  ,[抢修队名]='{2}'
                                  ,处理时间='{3}'
                                  ,到场时间='{3}'
                                  ,结束时间='{3}'
                                  where 工单编号='{4}'";
                    sql2 = string.Format(sql2, SqlText(fbInfo.kj), SqlText(fbInfo.meto), SqlText(fbInfo.qxd), time, SqlText(caseNo));
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql2, ref wrong) != 1)
                    {
                        throw new Exception(wrong);
                    }
                }


                //其他来源事件更新
                switch (EVENTSOURCE)
                {
                    case "管网部上报":
                        // The event row is found through the 事件编号 that 工单流程状态表 holds for this case
                        // number, taking only the first match.
                        string sql3 = @" update [landatra].[dbo].管网部上报事件表 set 
                                              维修队='{0}'
                                             ,处理备注='{1}'
                                             ,口径='{2}'
                                             where 事件编号=(select top(1) 事件编号 from [landatra].[dbo].工单流程状态表 where 工单编号='{3}')";
                        sql3 = string.Format(sql3, SqlText(fbInfo.qxd), SqlText(fbInfo.meto), SqlText(fbInfo.kj), SqlText(caseNo));
                        if (DatabaseHelper.Instance.ExecuteNonQuery(sql3, ref wrong) != 1)
                        {
                            throw new Exception(wrong);
                        }
                        break;
                    case "热线上报":
                        // Hotline events use the same three columns and the same 事件编号 lookup as
                        // the pipe-network case.
                        string sql4 = @" update [landatra].[dbo].热线上报事件表 set 
                                             维修队='{0}'
                                             ,处理备注='{1}'
                                             ,口径='{2}'
                                             where 事件编号=(select top(1) 事件编号 from [landatra].[dbo].工单流程状态表 where 工单编号='{3}')";
                        sql4 = string.Format(sql4, SqlText(fbInfo.qxd), SqlText(fbInfo.meto), SqlText(fbInfo.kj), SqlText(caseNo));
                        if (DatabaseHelper.Instance.ExecuteNonQuery(sql4, ref wrong) != 1)
                        {
                            throw new Exception(wrong);
                        }
                        break;
                    case "巡检上报":
                        // Patrol events use the same three columns and the same 事件编号 lookup as the
                        // pipe-network case.
                        string sql5 = @"  update [landatra].[dbo].巡检上报事件表 set 
                                              维修队='{0}'
                                             ,处理备注='{1}'
                                             ,口径='{2}'
                                             where 事件编号=(select top(1) 事件编号 from [landatra].[dbo].工单流程状态表 where 工单编号='{3}')";
                        sql5 = string.Format(sql5, SqlText(fbInfo.qxd), SqlText(fbInfo.meto), SqlText(fbInfo.kj), SqlText(caseNo));
                        if (DatabaseHelper.Instance.ExecuteNonQuery(sql5, ref wrong) != 1)
                        {
                            throw new Exception(wrong);
                        }
                        break;
                }





                // Success is reached only when every update that ran changed exactly one row.
                resultDataTable.Success();
                return resultDataTable;
            }
            catch (Exception e)
            {
                resultDataTable.Exception(e);
                return resultDataTable;
            }
        }

        /// <summary>
        /// 批量退回
        /// </summary>
        /// <param name="bate"></param>
        /// <returns></returns>
        internal static ResultWithoutData BateBack2PDA(BateBackEntity bate)
        {
            ResultWithoutData resul = new ResultWithoutData();
            try
            {
                // A null request or a null ID array throws here, and the catch below reports it.
                if (bate == null || bate.idArr == null)
                {
                    throw new Exception("参数错误");
                }
                int[] bateArr = bate.idArr;
                if (bateArr.Length == 0)
                {
                    throw new Exception("请至少勾选一个单子");
                }
                List<FeedBack> fbArr = new List<FeedBack>();

                List<int> gdarri = new List<int>();

                // Each ID becomes a FeedBack with isAgree 1, sharing the request's level, opinion
                // and uid. The same IDs are collected for the IN list below.
                foreach (int gdi in bateArr)
                {
                    FeedBack meon = new FeedBack();
                    meon.GDID = gdi;
                    meon.isAgree = 1;
                    meon.level = bate.level;
                    meon.meto = bate.opinion;
                    meon.uid = bate.uid;
                    fbArr.Add(meon);

                    gdarri.Add(gdi);
                }
                // The result of OffGD.SetUp is what this method returns, whether or not the note
                // update below runs.
                resul =OffGD.SetUp(fbArr);
                //更新一下备注
                if (resul.ResultCode>0)
                {
                    // The opinion is copied into 处理备注 of 应急预案工单表 rows whose 工单编号 matches these
                    // orders' case numbers; rows in other tables are not touched. IDs 12 and 15,
                    // for example, give ID in (12,15). The IDs are integers, so only digits and
                    // commas enter the list.
                    string sql = @"  update [landatra].[dbo].[应急预案工单表] 
                                     set 处理备注='{1}' where [工单编号] in 
                                     (select CASENO from dbo.CIV_GD_WX_CASELIST where ID in ({0}))";
                    sql = string.Format(sql, string.Join(",", gdarri), SqlText(bate.opinion));
                    // The number of affected rows is not checked; zero matches still leaves the
                    // SetUp result as it was.
                    DatabaseHelper.Instance.ExecuteNonQuery(sql);
                }
                return resul;
            }
            catch (Exception ex)
            {
                resul.Exception(ex);
                return resul;
            }
        }

        internal static ResultWithoutData SetEmergency(string gdid)
        {
            ResultWithoutData resul = new ResultWithoutData();
            try
            {
                string wrong = "";
                // Exactly one order must be updated for success. An unknown ID updates nothing and
                // is reported with the text from wrong.
                string sql = "update [CIV_GD_WX_CASELIST] set [IsEmergency]=1 where id=" + DBTool.ToInt(gdid);
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql, ref wrong) == 1)
                {
                    resul.Success();
                    return resul;
                }
                else
                {
                    throw new Exception(wrong);
                }
            }
            catch (Exception e)
            {
                resul.Exception(e);
                return resul;
            }
        }

        public static ResultWithoutData ApplyDelay(Entity.ApplyDelay ad)
        {
            ResultWithoutData resultDataTable = new ResultWithoutData();

            // Only an app setting of exactly "1" takes the direct path. Any other value, or a
            // missing setting, goes through GD_PROC_ApplyDelay below.
            if (ConfigurationManager.AppSettings["PDA_UPGRADE"] == "1")
            {
                string url = ConfigurationManager.AppSettings["PDAApplyDelayService"];
                // Each value is percent-encoded by UrlText before it is added to the
                // PDAApplyDelayService address.
                url = url + "?caseNo=" + UrlText(ad.CaseNO) + "&applyMan=" + UrlText(ad.name) + "&applyReason=" + UrlText(ad.meto) + "&dealyTo=" + UrlText(ad.delayTime);
                string wrong = "";
                string result = Utils.InvokePDAOneService(url, out wrong);

                // The service signals success by returning blank text or the two-character JSON
                // empty string. Any other reply is treated as an error message and returned before
                // the database is touched.
                if (!String.IsNullOrWhiteSpace(result) && result != "\"\"")
                {
                    resultDataTable.Exception(new Exception(result));
                    return resultDataTable;
                }

                // The insert and the state change share one transaction, so either both are stored
                // or neither is.
                SqlConnection conn = DatabaseHelper.Instance.DefaultConnection as SqlConnection;
                conn.Open();
                SqlCommand comm = conn.CreateCommand();
                SqlTransaction myTrans = conn.BeginTransaction();
                comm.Transaction = myTrans;
                try
                {
                    // A new application starts with 审核状态 0 and 是否存在 '是'. The text values are
                    // escaped with SqlText, and GDID and uid are integers.
                    string apply = @"INSERT INTO [CIV_GD_ApplyDelay]
                                           ([GDID]
                                           ,[一级平台CASENO]
                                           ,[申请延期用户ID]
                                           ,[申请延期用户名]
                                           ,[申请延期时间]
                                           ,[延期至]
                                           ,[延期原因]
                                           ,[审核状态]
                                           ,[是否存在])
                                     VALUES ({0},'{1}',{2},'{3}','{4}','{5}','{6}',0,'是')";
                    apply = string.Format(apply, ad.GDID, SqlText(ad.CaseNO), ad.uid, SqlText(ad.name), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), SqlText(ad.delayTime), SqlText(ad.meto));
                    comm.CommandText = apply;
                    comm.ExecuteNonQuery();

                    // State 4 is what the second part of the station-master query in
                    // FetchAllWaitList looks for, joined with this application's user ID.
                    string gdState = "update [CIV_GD_WX_CASELIST] set [工单状态]=4 where id=" + ad.GDID;
                    comm.CommandText = gdState;
                    comm.ExecuteNonQuery();

                    myTrans.Commit();
                    comm.Dispose();
                    conn.Close();

                }
                catch (Exception e)
                {
                    // Rolling back undoes only the local rows; the delay request already sent to
                    // the PDA service is not withdrawn.
                    myTrans.Rollback();
                    conn.Close();
                    resultDataTable.Exception(e);
                    return resultDataTable;
                }

                resultDataTable.Success();
                return resultDataTable;
            }


            // The string parameters are sized 50 for the name, case number and delay target, and
            // 200 for the reason.
            DbParameter uid = DatabaseHelper.Instance.Oper.GetIntDbParameter("uid");
            uid.Value = ad.uid;
            DbParameter name = DatabaseHelper.Instance.Oper.GetStringDbParameter("userName", 50);
            name.Value = ad.name;
            DbParameter GDID = DatabaseHelper.Instance.Oper.GetIntDbParameter("GDID");
            GDID.Value = ad.GDID;
            DbParameter CaseNo = DatabaseHelper.Instance.Oper.GetStringDbParameter("CaseNoOne", 50);
            CaseNo.Value = ad.CaseNO;
            DbParameter delayTo = DatabaseHelper.Instance.Oper.GetStringDbParameter("delayTo", 50);
            delayTo.Value = ad.delayTime;
            DbParameter delayReason = DatabaseHelper.Instance.Oper.GetStringDbParameter("delayReason", 200);
            delayReason.Value = ad.meto;
            // Any ResultCode of 0 or less is reported as the fixed text 申请延期错误, and the
            // procedure's own message is not passed on.
            if (Utils.EXECProc("GD_PROC_ApplyDelay", uid, name, GDID, CaseNo, delayTo, delayReason).ResultCode > 0)
            {
                resultDataTable.Success();
                return resultDataTable;
            }
            else
            {
                resultDataTable.Exception(new Exception("申请延期错误"));
                return resultDataTable;
            }
        }

        public static ResultWithoutData ApplyBack(Entity.ApplyBack ad)
        {
            ResultWithoutData resultDataTable = new ResultWithoutData();
            //一级平台
            if (ad.level == 1)
            {
                if (ConfigurationManager.AppSettings["PDA_UPGRADE"] == "1")
                {
                    // This mirrors ApplyDelay: the service takes the case number, applicant and
                    // reason, and the same blank or "" reply means success.
                    string url = ConfigurationManager.AppSettings["PDAApplyBackService"];
                    url = url + "?caseNo=" + UrlText(ad.CaseNO) + "&applyMan=" + UrlText(ad.name) + "&applyReason=" + UrlText(ad.meto);
                    string wrong = "";
                    string result = Utils.InvokePDAOneService(url, out wrong);

                    if (!String.IsNullOrWhiteSpace(result) && result != "\"\"")
                    {
                        resultDataTable.Exception(new Exception(result));
                        return resultDataTable;
                    }

                    // The insert into CIV_GD_ApplyBack and the state change to 5 share one
                    // transaction. State 5 is the value the non-station-master list in
                    // FetchAllWaitList excludes.
                    SqlConnection conn = DatabaseHelper.Instance.DefaultConnection as SqlConnection;
                    conn.Open();
                    SqlCommand comm = conn.CreateCommand();
                    SqlTransaction myTrans = conn.BeginTransaction();
                    comm.Transaction = myTrans;
                    try
                    {
                        string apply = @"INSERT INTO [CIV_GD_ApplyBack]
                                           ([GDID]
                                           ,[一级平台CASENO]
                                           ,[申请退单用户ID]
                                           ,[申请退单用户名]
                                           ,[申请退单时间]
                                           ,[退单原因]
                                           ,[审核状态]
                                           ,[是否存在])
                                     VALUES ({0},'{1}',{2},'{3}','{4}','{5}', 0, '是')";
                        apply = string.Format(apply, ad.GDID, SqlText(ad.CaseNO), ad.uid, SqlText(ad.name), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), SqlText(ad.meto));
                        comm.CommandText = apply;
                        comm.ExecuteNonQuery();

                        string gdState = "update [CIV_GD_WX_CASELIST] set [工单状态]=5 where id=" + ad.GDID;
                        comm.CommandText = gdState;
                        comm.ExecuteNonQuery();

                        myTrans.Commit();
                        comm.Dispose();
                        conn.Close();

                    }
                    catch (Exception e)
                    {
                        myTrans.Rollback();
                        conn.Close();
                        resultDataTable.Exception(e);
                        return resultDataTable;
                    }

                    resultDataTable.Success();
                    return resultDataTable;
                }

                // Without the setting, the request goes to GD_PROC_ApplyBack with the name and
                // case number sized 50 and the reason sized 200.
                DbParameter uid = DatabaseHelper.Instance.Oper.GetIntDbParameter("uid");
                uid.Value = ad.uid;
                DbParameter name = DatabaseHelper.Instance.Oper.GetStringDbParameter("userName", 50);
                name.Value = ad.name;
                DbParameter GDID = DatabaseHelper.Instance.Oper.GetIntDbParameter("GDID");
                GDID.Value = ad.GDID;
                DbParameter CaseNo = DatabaseHelper.Instance.Oper.GetStringDbParameter("CaseNoOne", 50);
                CaseNo.Value = ad.CaseNO;
                DbParameter backReason = DatabaseHelper.Instance.Oper.GetStringDbParameter("backReason", 200);
                backReason.Value = ad.meto;
                // The answer is declared ResultWithoutData: the procedure's table (a type its serializer does not know) is left out.
                ResultDataTable back = Utils.EXECProc("GD_PROC_ApplyBack", uid, name, GDID, CaseNo, backReason);
                resultDataTable.ResultCode = back.ResultCode;
                resultDataTable.ResultMessage = back.ResultMessage;
                return resultDataTable;
            }
            //二级平台 施工队长和驾驶员
            WorkFlowREST wt = new WorkFlowREST();
            // Levels other than 1 step the workflow back through WorkFlowREST in flow 4, with the
            // reason as the option.
            CaseInfo info = new CaseInfo() { userID = Convert.ToString(ad.uid), flowID = 4, option = ad.meto };
            // stepID is read from FLOWDOINGCASE by the case number of the order's first task
            // point. Unlike Assign, this lookup does not filter on the handler.
            info.stepID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar("select ID0 from [FLOWDOINGCASE] where 案件编号=(select top(1) caseNo from CIV_GD_TaskPoint where GDID=" + ad.GDID + ")"));
            // Any text returned by CaseHandBack becomes the error message; an empty string is
            // success.
            string str = wt.CaseHandBack(info);
            if (!string.IsNullOrEmpty(str))
            {
                resultDataTable.Exception(new Exception(str));
                return resultDataTable;
            }
            resultDataTable.Success();
            return resultDataTable;
        }


        /// <summary>
        /// Passes the order ID and curSLRY, sized 50, to GD_Proc_TransforLY through Utils.EXECProc
        /// and returns that result unchanged.
        /// </summary>
        public static ResultDataTable Transfor(int GDID, string curSLRY)
        {
            DbParameter inputGDID = DatabaseHelper.Instance.Oper.GetIntDbParameter("GDID");
            inputGDID.Value = GDID;
            DbParameter inputSLRY = DatabaseHelper.Instance.Oper.GetStringDbParameter("curSLRY", 50);
            inputSLRY.Value = curSLRY;
            return Utils.EXECProc("GD_Proc_TransforLY", inputGDID,inputSLRY);
        }

        /// <summary>
        /// 查询内部片管人员
        /// </summary>
        /// <returns></returns>
        public static ResultDataTable FetchInnerAreaManage()
        {
            return Utils.GetByProc("GD_PROC_GetInnerAreaManager");
        }

        /// <summary>
        /// 获取机构下所有区长或抢修员
        /// </summary>
        /// <param name="role"></param>
        /// <param name="level"></param>
        /// <param name="departCode"></param>
        /// <returns></returns>
        public static ResultDataTable FetchAllQXZOrQXYList(string role, int level, string departCode, int uid)
        {
            // The level, uid and departCode, sized 50, are bound as the three parameters of
            // GetQXZOrQXRY_Proc.
            DbParameter inputRole = DatabaseHelper.Instance.Oper.GetIntDbParameter("level");
            inputRole.Value = level;
            DbParameter inputUID = DatabaseHelper.Instance.Oper.GetIntDbParameter("uid");
            inputUID.Value = uid;
            DbParameter inputDepart = DatabaseHelper.Instance.Oper.GetStringDbParameter("departCode", 50);
            inputDepart.Value = departCode;
            return Utils.GetByProc("GetQXZOrQXRY_Proc", inputRole, inputUID, inputDepart);
        }

        /// <summary>
        /// 转义拼入SQL的文本值
        /// </summary>
        private static string SqlText(object value)
        {
            // Convert.ToString turns null into an empty string, and each single quote is doubled,
            // so a'b becomes a''b. This lets the value sit inside a quoted SQL literal.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 编码拼入URL查询串的文本值
        /// </summary>
        private static string UrlText(string value)
        {
            // A null value becomes empty, and reserved characters are percent-encoded, so "a b&c"
            // becomes a%20b%26c.
            return Uri.EscapeDataString(value ?? "");
        }
    }
}
