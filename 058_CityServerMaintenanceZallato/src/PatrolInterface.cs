/*
 * Hooks into work-order flow events so that leak-detection, patrol, hotline-dispatch,
 * water-delivery and SCADA cases stay in step with an external hotline SOAP service and a
 * third-party HTTP callback. New events are numbered and pushed to the hotline. The hotline
 * returns a number that is stored on the event's main table. Later hooks use that number, with the
 * task number, to mark the order accepted, report arrival, return it or close it. State is shared
 * through database tables, such as the first acceptance time, the closed-out flag and the
 * undertaking time. SqlStr and SqlName quote the values and identifiers placed in the inline SQL.
 */
namespace CityServer.Maintenance.Zallato
{
    using CityServer.Lawer;
    using CityServer.LogManager;
    using CityServer.Maintenance.Zallato.Model;
    using CityWorkFlow.Entity;
    using CityWorkFlow.Module;
    using MelveTec.WorkFlowDotNet.Entity;
    using MelveTec.WorkFlowDotNet.Utility;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using TelnoDex;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using CityServer.Maintenance.Zallato.ZallaToHotlineInterface;
    using Robot;

    /// <summary>
    /// 巡线事件标准服务接口
    /// </summary>
    public class PatrolInterface : CaseManagerInjection
    {

        #region // 扩展函数 ==========

        /// <summary>
        /// 事件上报前对数据进行处理
        /// </summary>
        /// <param name="param">入参</param>
        /// <param name="eventName">事件名称，用来判断处理的事件</param>
        /// <param name="eventMainTable">事件主表，用来查找该表关于漏点编号的字段</param>
        /// <param name="eventCode">事件编码，该编码是由数据库按照每天自动生成，自动更新，格式：yyyyMMdd+当天使用次数</param>
        /// <param name="statusCode">返回代码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>返回成功/失败，false则中断执行CreateEvent</returns>
        public override bool BeforeEventReport(EventInfoPostParam param, string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            // Success is the default. Only the leak-detection main table is renumbered; every
            // other main table passes through with status 0000.
            errMsg = "";
            statusCode = "0000";
            if (eventMainTable == "检漏事件上报表")//漏点编号
            {
                // The local date in yyyyMMdd form prefixes the leak number and bounds the count
                // query to times from 00:00:00 to 23:59:59 of that day.
                string today = DateTime.Now.ToString("yyyyMMdd");
                // Counts the rows already reported today in the same table. GetRecordCount reports
                // trouble through errMsg, so the next check turns any error text into status 1001
                // and stops CreateEvent.
                int count = DataBaseHelper.GetRecordCount("select * from " + eventMainTable + " where 上报时间 > '"
                    + today + " 00:00:00' and 上报时间 < '" + today + " 23:59:59'", out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1001";
                    return false;
                }
                // With 99 earlier rows the next suffix is 100. Any larger count is refused with
                // status 1002.
                if (count > 99)
                {
                    statusCode = "1002";
                    return false;
                }

                // With 4 rows reported earlier today, (4+1) formatted d2 gives today's yyyyMMdd
                // followed by 05. d2 only pads to two digits, so 100 stays three digits.
                string reeCode = today + (count + 1).ToString("d2");
                // Every posted field named 漏点编号 is overwritten, not only the first. If no such
                // field is posted, the number is computed but not stored.
                for (int i = 0; i < param.DataParam.flowNodeMeta.Values.Count; i++)
                {
                    if (param.DataParam.flowNodeMeta.Values[i].FieldName == "漏点编号")
                    {
                        param.DataParam.flowNodeMeta.Values[i].FieldValue = reeCode;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 上报热线
        /// </summary>
        /// <param name="param"></param>
        public override void AfterCreate(FlowInfoPostParam param)
        {
            // errMsg collects output from the queries below, but this void hook never checks or
            // returns it. Failures surface only through the logged exceptions.
            string errMsg = "";
            string eventName = param.caseInfo.EventName;
            string eventMainTable = param.caseInfo.EventMainTable;
            string eventCode = param.caseInfo.EventCode;
            string casdNo = param.caseInfo.CaseNo;
            //存入承办时间
            if (param.caseInfo.EventName.Equals("检漏事件上报") || param.caseInfo.EventName.Equals("巡线事件上报") || param.caseInfo.EventName.Equals("热线派单"))
            {
                // The undertaking-time bookkeeping is repeated in AfterHandover and AfterFinish.
                // The 承办时间 column is created on demand, then filled from the latest completion
                // time of the current node when that node is not after 维修主管审核 in the flow.
                try
                {
                    // ExistColumn runs on every call; the ALTER TABLE runs only while the datetime
                    // column is missing.
                    if (!DatabaseHelper.Instance.ExistColumn("工单流程状态表", "承办时间", out errMsg))
                    {
                        DatabaseHelper.Instance.ExecuteNonQuery(string.Format("Alter Table 工单流程状态表 add 承办时间 datetime"), ref errMsg);
                    }

                    int maxNodeID = 0;
                    int curNodeID = 0;
                    // Gives one row per matching node. A carries the 序号 of 维修主管审核 and B the 序号 of
                    // the current node, each null on the other row. When the current node is
                    // 维修主管审核, a single row fills both.
                    foreach (DataRow dr in DataBaseHelper.ExecuteDataTable($@"select case t.节点名称 when '维修主管审核' then t.序号 end as A,case t.节点名称 when '{SqlStr(param.caseInfo.NodeName)}' then t.序号 end as B 
                                from FLOWNODE t join FLOWCTRLTBL t1 on t.流程ID=t1.流程ID where t1.流程名称='{SqlStr(param.caseInfo.FlowName)}' and t.节点名称 in('维修主管审核','{SqlStr(param.caseInfo.NodeName)}')", out errMsg).Rows)
                    {
                        if (!string.IsNullOrWhiteSpace(DBTool.ToString(dr["A"])))//维修主管审核节点ID
                            maxNodeID = DBTool.ToInt(dr["A"]);
                        if (!string.IsNullOrWhiteSpace(DBTool.ToString(dr["B"])))//当前经过节点id
                            curNodeID = DBTool.ToInt(dr["B"]);
                    }
                    // With 维修主管审核 at 序号 5 and the current node at 3, 5 >= 3 and the time is
                    // recorded; a current node at 7 skips it. If neither node is found, both stay
                    // 0 and the update is still attempted.
                    if (maxNodeID >= curNodeID)
                    {
                        // Latest 办结时间 comes first. If the case has no completed step at this node,
                        // Rows[0] throws and the catch below logs it.
                        DataTable dt = DataBaseHelper.ExecuteDataTable($"select 办结时间 from LANDFLOWGLOB t join FLOWNODE t1 on t.活动ID=t1.活动ID where t.案件编号='{SqlStr(param.caseInfo.CaseNo)}' and  t1.节点名称='{SqlStr(param.caseInfo.NodeName)}' order by 办结时间 desc", out errMsg);
                        // Writes the time as text into every status row that has this event code.
                        DataBaseHelper.ExecuteNonQuery($"update 工单流程状态表 set 承办时间='{SqlStr(DBTool.ToString(dt.Rows[0]["办结时间"]))}' where 事件编号='{SqlStr(param.caseInfo.EventCode)}'", out errMsg);
                    }
                }
                catch (Exception ex)
                {
                    // Errors from this block are logged and swallowed, so the hotline report below
                    // still runs.
                    Logger.Append(DateTime.Now, "上报信息", "AfterCreate", 1, "上报热线失败", $"事件编号：{param.caseInfo.EventCode}错误信息：{ex.Message}", DBTool.GetClientIP());
                }
            }

            //上报热线
            if (eventName.Equals("检漏事件上报") || eventName.Equals("巡线事件上报"))
            {
                // At creation, only leak-detection and patrol reports are pushed to the hotline.
                try
                {
                    // Reads the full event row and ignores rows marked 无效. No row means nothing is
                    // sent.
                    DataTable dt = DataBaseHelper.ExecuteDataTable($"select * from {SqlName(eventMainTable)} where 1=1 and 事件编号='{SqlStr(eventCode)}' and 事件状态!='无效'", out errMsg);
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        return;
                    }
                    DataRow dr = dt.Rows[0];
                    // Every property first gets an explicit value: blank strings, now, or now plus
                    // one day for Clqx, Jzsj and LastArriveTime. The branches below then override
                    // only what they know. Cljb and Slzd come from the row for both event kinds.
                    ZallaToHotlineInterface.HotlineInfo hotlineInfoPar = new ZallaToHotlineInterface.HotlineInfo();
                    hotlineInfoPar.SerialNumber = "";
                    hotlineInfoPar.TaskNumber = "";
                    hotlineInfoPar.Jbsj = DateTime.Now;
                    hotlineInfoPar.Fyn = "";
                    hotlineInfoPar.Fydw = "";
                    hotlineInfoPar.Lxdh = "";
                    hotlineInfoPar.Fyqm = "";
                    hotlineInfoPar.Fsdz = "";
                    hotlineInfoPar.Fsrq = DateTime.Now;
                    hotlineInfoPar.Fylb = "";
                    hotlineInfoPar.Fynr = "";
                    hotlineInfoPar.Fyxs = "";
                    hotlineInfoPar.Fyly = "";
                    hotlineInfoPar.Cljb = DBTool.ToString(dr["处理级别"]);
                    hotlineInfoPar.Jjcd = "";
                    hotlineInfoPar.Jby = "";
                    hotlineInfoPar.Slbz = "";
                    hotlineInfoPar.Clqx = DateTime.Now.AddDays(1);
                    hotlineInfoPar.Jzsj = DateTime.Now.AddDays(1);
                    hotlineInfoPar.LastArriveTime = DateTime.Now.AddDays(1);
                    hotlineInfoPar.Pqbz = "";
                    hotlineInfoPar.Slzd = DBTool.ToString(dr["处理部门"]);
                    hotlineInfoPar.Dlzd = "呼叫中心";
                    hotlineInfoPar.Ypdz = "";
                    // Leak branch: reporter, phone and address come from the row, the category and
                    // source fields are fixed, and Khbh carries the event code. Convert.ToDateTime
                    // on a null 上报时间 throws and lands in the catch.
                    if (eventName.Equals("检漏事件上报"))
                    {
                        hotlineInfoPar.Jbsj = Convert.ToDateTime(dr["上报时间"]);
                        hotlineInfoPar.Fyn = DBTool.ToString(dr["上报人名称"]);
                        hotlineInfoPar.Lxdh = DBTool.ToString(dr["上报人电话"]);
                        hotlineInfoPar.Fylb = "检漏";
                        hotlineInfoPar.Fynr = "检漏";
                        hotlineInfoPar.Fyxs = "巡查";
                        hotlineInfoPar.Fyly = "检漏员";
                        hotlineInfoPar.Fsrq = Convert.ToDateTime(dr["上报时间"]);
                        hotlineInfoPar.Fsdz = DBTool.ToString(dr["漏点地址"]);
                        hotlineInfoPar.Slbz = "";
                        hotlineInfoPar.Jby = "admin";
                        hotlineInfoPar.Fydw = "管网部";
                        hotlineInfoPar.Fyqm = DBTool.ToString(dr["反应区名"]);
                        hotlineInfoPar.Sj = DBTool.ToString(dr["上报人电话"]);
                        hotlineInfoPar.Sldlr = "";
                        hotlineInfoPar.Khbh = eventCode;

                        // Reoprt2Hotline stores the returned hotline number on success and logs
                        // every outcome itself.
                        Reoprt2Hotline(hotlineInfoPar, eventCode, eventMainTable, "AfterCreate");
                    }
                    else if (eventName.Equals("巡线事件上报"))
                    {
                        // The patrol branch checks the in-progress case box. The report is
                        // forwarded only when the case's first in-progress activity is 热线派单;
                        // otherwise nothing is sent or logged.
                        DataTable dr3 = DataBaseHelper.ExecuteDataTable($@" select distinct 案件编号,活动名称,活动ID from FLOWDOINGCASE t where 案件编号='{SqlStr(casdNo)}'", out errMsg);
                        if (dr3 == null || dr3.Rows.Count == 0)
                        {
                            // If the case number has no in-progress row, this is logged as a
                            // failed report and the hook ends.
                            Logger.Append(DateTime.Now, "上报信息", "AfterCreate", 1, "上报热线失败", $"事件编号：eventCode错误信息：在办箱子未找到{casdNo}", DBTool.GetClientIP());
                            return;
                        }
                        // Only Rows[0] is tested. With several distinct activities, the outcome
                        // depends on the row order the query returns.
                        if (dr3.Rows[0]["活动名称"].ToString().Equals("热线派单"))
                        {
                            // Unlike the leak branch, category, content and department come from
                            // the row, and Fyly is set to 巡线员.
                            hotlineInfoPar.Jbsj = Convert.ToDateTime(dr["上报时间"]);
                            hotlineInfoPar.Fyn = DBTool.ToString(dr["上报人名称"]);
                            hotlineInfoPar.Lxdh = DBTool.ToString(dr["上报人电话"]);
                            hotlineInfoPar.Fylb = DBTool.ToString(dr["反应类别"]);
                            hotlineInfoPar.Fynr = DBTool.ToString(dr["反应内容"]);
                            hotlineInfoPar.Fyly = "巡线员";
                            hotlineInfoPar.Fyxs = "巡查";
                            hotlineInfoPar.Fsrq = Convert.ToDateTime(dr["上报时间"]);
                            hotlineInfoPar.Fsdz = DBTool.ToString(dr["事件地址"]);
                            hotlineInfoPar.Slbz = "";
                            hotlineInfoPar.Jby = "admin";
                            hotlineInfoPar.Fydw = DBTool.ToString(dr["上报人部门"]);
                            hotlineInfoPar.Fyqm = DBTool.ToString(dr["反应区名"]);
                            hotlineInfoPar.Sj = DBTool.ToString(dr["上报人电话"]);
                            hotlineInfoPar.Sldlr = "";
                            hotlineInfoPar.Khbh = eventCode;
                            Reoprt2Hotline(hotlineInfoPar, eventCode, eventMainTable, "AfterCreate");
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Any exception while building or sending, including bad date values, is
                    // logged with the event code and not rethrown.
                    Logger.Append(DateTime.Now, "上报信息", "AfterCreate", 1, "上报热线失败", $"事件编号：{eventCode}错误信息：{ex.Message}", DBTool.GetClientIP());
                }
            }
        }
        /// <summary>
        /// 收到工单信息
        /// </summary>
        /// <param name="hotlineinfo"></param>
        public void Reoprt2Hotline(ZallaToHotlineInterface.HotlineInfo hotlineinfo, string eventCode, string eventMainTable, string type)
        {
            // Sends one HotlineInfo through a new SOAP client. The reply is a hotline number on
            // success or message text otherwise. Nothing is returned, so callers rely on the log
            // and on the stored number.
            try
            {
                ZallaToHotlineInterface.ELBEVELHotInterfaceSoapClient HotlineClient = new ZallaToHotlineInterface.ELBEVELHotInterfaceSoapClient();
                string re = HotlineClient.GetHotlineInfo(hotlineinfo);
                // A blank reply counts as failure, and the full request is serialised into the
                // log.
                if (string.IsNullOrWhiteSpace(re))
                {
                    Logger.Append(DateTime.Now, "上报信息", type, 1, "上报热线失败", $"事件编号：{eventCode}" + ";热线编号：" + re + ";" + JsonConvert.SerializeObject(hotlineinfo), DBTool.GetClientIP());
                    return;
                }

                long num = 0;
                // Success is recognised only by the reply parsing as a long. For example, 12345 is
                // accepted, while any text is treated as an error message.
                if (long.TryParse(re, out num))
                {
                    Logger.Append(DateTime.Now, "上报信息", type, 1, "上报热线成功", $"事件编号：{eventCode}上报成功！", DBTool.GetClientIP());
                    // Stores the hotline number on the event rows not marked 无效. Later hooks read
                    // 热线工单编号 from here to report arrival, return the order or close it.
                    DataBaseHelper.ExecuteNonQuery($"update {SqlName(eventMainTable)} set 热线工单编号 ='{re}' where 事件编号='{SqlStr(eventCode)}' and 事件状态!='无效'");
                }
                else
                {
                    Logger.Append(DateTime.Now, "上报信息", type, 1, "上报热线失败", $"事件编号：{eventCode};错误信息：{re}" + "参数：" + JsonConvert.SerializeObject(hotlineinfo), DBTool.GetClientIP());
                }
            }
            catch (Exception ex)
            {
                // Transport and SOAP faults are logged with the request and swallowed, so the
                // calling hook continues.
                Logger.Append(DateTime.Now, "上报信息", type, 1, "上报热线失败", $"事件编号：{eventCode};错误信息：{ex.Message}" + "参数：" + JsonConvert.SerializeObject(hotlineinfo), DBTool.GetClientIP());
            }
        }

        /// <summary>
        /// 热线到场，
        /// 检修维修勾选是否需要带气，
        /// 录入铺设年代
        /// </summary>
        /// <param name="param"></param>
        public override void AfterSaveFlowNodeData(FlowInfoPostParam param)
        {
            // errMsg is local here, so the messages set below are not visible to any caller.
            string errMsg = "";
            string flowName = param.caseInfo.FlowName;
            string nodeName = param.caseInfo.NodeName;

            #region 处理销单到场事件
            // In the three repair flows, arrival is pushed right after 维修处理 data is saved, using
            // the 到场时间 just entered.
            if (flowName.Equals("检漏上报处理流程") || flowName.Equals("巡线上报处理流程") || flowName.Equals("热线派单流程"))
            {
                if (nodeName.Equals("维修处理"))
                {
                    //处理到场
                    DataTable dt = DataBaseHelper.ExecuteDataTable($"select t.事件名称,t.事件主表,t2.流程名称,t2.节点名称,t2.表名\r\n                            from 工单事件配置表 t join 工单事件流程配置表 t1 \r\n                            on t.业务类型=t1.业务类型 and t.事件名称 =t1.事件名称\r\n                            join 工单流程节点配置表 t2 on t1.流程名称=t2.流程名称\r\n                            where t2.流程名称 ='{SqlStr(flowName)}' and t2.节点名称 ='{SqlStr(nodeName)}'", out errMsg);
                    // The configuration join maps flow and node to the event main table and the
                    // node's form table. Without a mapping, or on a query error, nothing is sent.
                    if (dt == null || dt.Rows.Count == 0 || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        return;
                    }

                    // Joins the event row to the node's form row by 工单编号 to get the hotline
                    // number, task number and arrival data.
                    DataTable dr = DataBaseHelper.ExecuteDataTable($"select t.热线工单编号,t1.任务编号,t1.到场时间,t1.回执人,t1.回执备注 from {dt.Rows[0]["事件主表"]} t join {dt.Rows[0]["表名"]} t1 on t.工单编号=t1.工单编号 where 1=1 and t1.工单编号='{SqlStr(param.caseInfo.CaseNo)}' and t.事件状态!='无效'", out errMsg);
                    if (dr == null || dr.Rows.Count == 0 || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        return;
                    }

                    // Exactly one row is required here; AfterHandover instead uses the first of
                    // several.
                    if (dr.Rows.Count == 1)
                    {
                        DataRow thisDr = dr.Rows[0];
                        ZallaToHotlineInterface.PresentInfo presentInfo = new ZallaToHotlineInterface.PresentInfo();
                        presentInfo.SerialNumber = DBTool.ToString(thisDr["热线工单编号"]);
                        presentInfo.TaskNumber = DBTool.ToString(thisDr["任务编号"]);
                        // A null 到场时间 makes Convert.ToDateTime throw, and this hook does not catch
                        // it.
                        presentInfo.Dcsj = Convert.ToDateTime(thisDr["到场时间"]);
                        presentInfo.Dcr = DBTool.ToString(thisDr["回执人"]);
                        presentInfo.Hzbz = DBTool.ToString(thisDr["回执备注"]);

                        // Without a hotline number, the push is skipped.
                        if (string.IsNullOrWhiteSpace(presentInfo.SerialNumber))
                        {
                            errMsg = "事件表中热线工单编号的值不能为空！";
                            return;
                        }
                        // If the first call fails, GetPresentInfo marks the order accepted and
                        // retries once.
                        GetPresentInfo(presentInfo, "AfterSaveFlowNodeData", param.caseInfo.EventCode);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 移交之前处理：
        /// 检漏维修主管审核时向热线销单，
        /// 热线维修处理时处理同热线编号到场及时间校验，
        /// 送水退单申请时退回热线
        /// </summary>
        /// <param name="param">案件信息</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>True指正常，False指中断</returns>
        public override bool BeforeHandover(FlowInfoPostParam param, out string errMsg)
        {
            // Three independent checks run in order. A false return blocks the handover and shows
            // errMsg; otherwise the method ends by clearing errMsg.
            string flowName = param.caseInfo.FlowName;
            string nodeName = param.caseInfo.NodeName;
            string sameSerialNumber = "";
            string backErrMsg;

            #region 检漏维修主管审核时销单
            // At supervisor review in the leak flow, the repair is closed out on the hotline
            // before the case moves on.
            if (flowName.Equals("检漏上报处理流程") && nodeName.Equals("维修主管审核"))
            {
                // Selects the same columns as BeforeFinish, because HotLineFinish reads these
                // names from the row.
                DataTable finishdt = DataBaseHelper.ExecuteDataTable($@"select t.事件编号,t.热线工单编号,t1.任务编号,t1.到场时间,t1.抢修完成时间 ,t1.处理部门,t1.处理人
                                   ,t1.处理类别,t1.处理内容,t1.发生原因,t1.处理备注,t1.处理登录员,t1.口径,t1.管材,t1.维修分类,t1.开始维修时间
                                   ,t1.抢修完成照片,t1.是否有效,t1.到场照片,t1.开始维修照片,t1.抢修中照片
                                   from 检漏事件上报表 t join 检漏维修工单表 t1 on t.工单编号=t1.工单编号 where 1=1 and t1.工单编号='{SqlStr(param.caseInfo.CaseNo)}'  and t.事件状态!='无效'", out errMsg);
                // No matching row that is not marked 无效 blocks the handover.
                if (finishdt == null || finishdt.Rows.Count == 0)
                {
                    errMsg = "查询失败";
                    Logger.Append(DateTime.Now, "销单信息", "BeforeHandover", 1, "查询失败", $"工单编号：{param.caseInfo.CaseNo}", DBTool.GetClientIP());
                    return false;
                }

                DataRow dr = finishdt.Rows[0];
                // An empty task number means the hotline has no dispatched task to close, so the
                // handover is blocked.
                if (string.IsNullOrWhiteSpace(DBTool.ToString(dr["任务编号"])))
                {
                    Logger.Append(DateTime.Now, "销单信息", "BeforeHandover", 1, "查询失败", $"工单编号：{param.caseInfo.CaseNo}无任务编号无法销单（热线未分派）", DBTool.GetClientIP());
                    errMsg = "热线还未分派此单，无法进行下一步";
                    return false;
                }

                //已销过单则直接移交
                string caseTName;
                // InsertFieldForHotLineFinish ensures the 是否销过单 column exists on the node's form
                // table and returns the table name. A value of 是, written by HotLineFinish after
                // an earlier success, skips a second close-out.
                if (InsertFieldForHotLineFinish(param, out caseTName) && DBTool.ToString(DataBaseHelper.ExecuteScalar($"select 是否销过单 from {caseTName} where 工单编号='{SqlStr(param.caseInfo.CaseNo)}' ")) == "是")
                {
                    errMsg = "";
                    return true;
                }

                ZallaToHotlineInterface.FinishInfo finishInfo = null;
                // A failed close-out is only logged with the row and the request; it does not
                // block the handover.
                if (!HotLineFinish(param, dr, out finishInfo))
                {
                    Logger.Append(DateTime.Now, "销单信息", "BeforeHandover", 1, "对接失败", $"dr：{JsonConvert.SerializeObject(dr)}；finishInfo：{JsonConvert.SerializeObject(finishInfo)}", DBTool.GetClientIP());
                }
            }
            #endregion

            #region 热线维修处理：同热线编号到场、时间校验
            // In hotline-dispatch repair, an order can be declared the same as another hotline
            // number. The case's own event is then flagged deleted, and arrival is reported with a
            // note naming that number.
            if (flowName.Equals("热线派单流程") && nodeName == "维修处理")
            {
                // Takes the first posted 同热线编号 field. If it is absent, the string stays empty and
                // this part is skipped.
                foreach (TableValue tv in param.flowNodeMeta.Values)
                {
                    if (tv.FieldName == "同热线编号")
                    {
                        sameSerialNumber = tv.FieldValue;
                        break;
                    }
                }
                if (sameSerialNumber != "")
                {
                    // The referenced number must exist in 热线维修工单表; otherwise the handover is
                    // blocked with a message.
                    DataTable dtSame = DataBaseHelper.ExecuteDataTable($"select * from [dbo].[热线维修工单表] where 热线工单编号 = '{sameSerialNumber.Replace("'", "''")}'", out errMsg);
                    if (dtSame == null || dtSame.Rows.Count == 0)
                    {
                        errMsg = "没有找到该热线编号，请确认后再进行操作";
                        return false;
                    }

                    // Sets 是否删除 = 1. When 热线派单事件表 is the case's main table, this removes the event
                    // from the AfterReadCase lookup, which keeps only rows whose flag is null or
                    // 0. Any error text blocks the handover.
                    DataBaseHelper.ExecuteNonQuery($"update [dbo].[热线派单事件表] set 是否删除 = 1 where 工单编号 = '{SqlStr(param.caseInfo.CaseNo)}'", out errMsg);
                    if (errMsg != "")
                    {
                        return false;
                    }

                    // Reads this case's arrival data. 事件状态 is checked but 是否删除 is not, so the row
                    // just flagged is still found.
                    DataTable dtPresent = DataBaseHelper.ExecuteDataTable($"select t.热线工单编号,t1.任务编号,t1.到场时间,t1.回执人,t1.回执备注 from dbo.热线派单事件表 t join dbo.热线维修工单表 t1 on t.工单编号=t1.工单编号 where 1=1 and t1.工单编号='{SqlStr(param.caseInfo.CaseNo)}' and t.事件状态!='无效'", out errMsg);
                    if (dtPresent == null || dtPresent.Rows.Count == 0 || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        return false;
                    }

                    // Only the first row is used. The Hzbz note replaces the receipt remark with
                    // the referenced hotline number.
                    if (dtPresent.Rows.Count > 0)
                    {
                        DataRow thisDr = dtPresent.Rows[0];
                        ZallaToHotlineInterface.PresentInfo presentInfo = new ZallaToHotlineInterface.PresentInfo();
                        presentInfo.SerialNumber = DBTool.ToString(thisDr["热线工单编号"]);
                        presentInfo.TaskNumber = DBTool.ToString(thisDr["任务编号"]);
                        presentInfo.Dcsj = Convert.ToDateTime(thisDr["到场时间"]);
                        presentInfo.Dcr = DBTool.ToString(thisDr["回执人"]);
                        presentInfo.Hzbz = "同" + sameSerialNumber + "热线工单编号";
                        if (string.IsNullOrWhiteSpace(presentInfo.SerialNumber))
                        {
                            errMsg = "事件表中热线工单编号的值不能为空！";
                            return false;
                        }
                        GetPresentInfo(presentInfo, "BeforeHandover", param.caseInfo.EventCode);
                    }
                }

                // Time rule for the same node: 抢修完成时间 may not be earlier than 通水时间; equal times
                // pass.
                try
                {
                    string repairsucctime = "";
                    string watertime = "";
                    foreach (TableValue tv in param.flowNodeMeta.Values)
                    {
                        if (tv.FieldName == "通水时间")
                        {
                            watertime = tv.FieldValue;
                        }
                        if (tv.FieldName == "抢修完成时间")
                        {
                            repairsucctime = tv.FieldValue;
                        }
                    }
                    // Water restored at 10:30 and repair finished at 10:20 fails; 10:30 and 10:45
                    // passes. A blank field skips the check. Unparsable text throws into the empty
                    // catch, and the handover continues.
                    if (repairsucctime != "" && watertime != "" && Convert.ToDateTime(repairsucctime) < Convert.ToDateTime(watertime))
                    {
                        errMsg = "抢修完成时间必须大于通水时间，请修改抢维修完成时间！";
                        return false;
                    }
                }
                catch (Exception)
                {
                }
            }
            #endregion

            #region 送水退单申请
            // Water-delivery return request: the hotline order is marked accepted, then returned
            // with 退单原因 from the repair form as the reason.
            backErrMsg = "";
            if (flowName == "送水流程" && nodeName == "退单申请")
            {
                Logger.Append(DateTime.Now, "上报信息", "BeforeHandover", 1, "送水流程退单", $"工单编号：{param.caseInfo.CaseNo}", DBTool.GetClientIP());
                // Errors go to backErrMsg, not errMsg. An empty config result makes Rows[0] throw
                // out of the method.
                DataTable dt = DataBaseHelper.ExecuteDataTable(
                    $@" select t.事件名称,t.事件主表,t2.流程名称,t2.节点名称,t2.表名
                        from 工单事件配置表 t join 工单事件流程配置表 t1 
                        on t.业务类型=t1.业务类型 and t.事件名称 =t1.事件名称
                        join 工单流程节点配置表 t2 on t1.流程名称=t2.流程名称
                        where t2.流程名称 ='{SqlStr(flowName)}' and t2.节点名称 ='{SqlStr(nodeName)}'", out backErrMsg);

                DataTable dr = DataBaseHelper.ExecuteDataTable($@"select t.热线工单编号,t1.任务编号 from {dt.Rows[0]["事件主表"]} t join {dt.Rows[0]["表名"]} t1 on t.工单编号=t1.工单编号 where 1=1 and t1.工单编号 = '{SqlStr(param.caseInfo.CaseNo)}'  and t.事件状态!='无效'", out backErrMsg);
                if (dr.Rows.Count > 0)
                {
                    string SerialNumber = dr.Rows[0]["热线工单编号"].ToString();
                    string TaskNumber = dr.Rows[0]["任务编号"].ToString();
                    // Acceptance is sent before the return. ChangeGDCheckStatus also records the
                    // first acceptance time for the event.
                    ChangeGDCheckStatus(SerialNumber, TaskNumber, "BeforeHandover", param.caseInfo.EventCode);
                    ZallaToHotlineInterface.BackInfo backinfo = new ZallaToHotlineInterface.BackInfo();
                    backinfo.SerialNumber = SerialNumber;
                    backinfo.TaskNumber = TaskNumber;
                    string dealRefuse = DBTool.ToString(DataBaseHelper.ExecuteScalar($"select 退单原因 from 热线维修工单表 where 工单编号 = '{SqlStr(param.caseInfo.CaseNo)}'"));
                    backinfo.Tdyy = dealRefuse;
                    backinfo.Tdsj = DateTime.Now;
                    // Czy and Yzd are the acting user's name and department, taken from the
                    // workflow support helpers.
                    backinfo.Czy = CityWorkFlow.Module.WorkFlowSupport.GetUserInfoByUserID(param.caseInfo.UserID).UserName;
                    backinfo.Yzd = CityWorkFlow.Module.WorkFlowSupport.GetDepartmentByUserID3(Convert.ToInt32(param.caseInfo.UserID));
                    // Back2Hotline logs its own result.
                    bool isSuccess = Back2Hotline(backinfo);

                    if (isSuccess && flowName.Equals("送水流程") && nodeName.Equals("主管转派"))
                    {
                        DataBaseHelper.ExecuteNonQuery($"update 热线派单事件表 set 事件状态='无效' where 事件编号='{SqlStr(param.caseInfo.EventCode)}' and 工单编号='{SqlStr(param.caseInfo.CaseNo)}'", out backErrMsg);
                        if (!string.IsNullOrWhiteSpace(backErrMsg))
                        {
                            errMsg = "更新热线状态为“无效”失败!";
                            Logger.Append(DateTime.Now, "送水流程回退至首节点更新事件状态为“无效”失败！", "BeforeHandover", 1, "对接失败", "工单编号：" + param.caseInfo.CaseNo + " 事件编号：" + param.caseInfo.EventCode, DBTool.GetClientIP());
                        }
                    }
                }
            }
            #endregion

            // No check rejected the handover. errMsg may still hold text from earlier queries, so
            // it is cleared.
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 获取到场信息时容错函数, SerialNumber, TaskNumber都是要有的
        /// </summary>
        /// <param name="presentInfo"></param>
        /// <returns></returns>
        private void GetPresentInfo(ZallaToHotlineInterface.PresentInfo presentInfo, string type, string eventCode = "")
        {
            // iClient is declared outside the try so the catch can retry with the same client.
            ZallaToHotlineInterface.ELBEVELHotInterfaceSoapClient iClient = null;

            try
            {
                iClient = new ZallaToHotlineInterface.ELBEVELHotInterfaceSoapClient();
                // A false reply is turned into an exception, so false replies and transport faults
                // share one recovery path.
                if (iClient.GetPresentInfo(presentInfo))
                {
                    Logger.Append(DateTime.Now, "到场信息", type, 1, "到场成功", $"{JsonConvert.SerializeObject(presentInfo)}", DBTool.GetClientIP());
                }
                else
                {
                    throw new Exception("到场失败");
                }
            }
            catch
            {
                // Recovery marks the order accepted on the hotline, which also records the
                // acceptance time, then sends the same arrival once more.
                ChangeGDCheckStatus(presentInfo.SerialNumber, presentInfo.TaskNumber, "到场容错处理", eventCode);
                // An exception from this retry is not caught here and reaches the calling hook. A
                // second false reply is only logged.
                if (!iClient.GetPresentInfo(presentInfo))
                {
                    Logger.Append(DateTime.Now, "到场信息", type, 1, "到场失败", $"{JsonConvert.SerializeObject(presentInfo)}", DBTool.GetClientIP());
                }
            }
        }

        /// <summary>
        /// 上报巡线员事件信息给热线
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override void AfterHandover(FlowInfoPostParam param)
        {
            // Runs after a case moves on. It records the undertaking time, marks reviewed events
            // as handled, pushes arrival after 维修处理, and forwards patrol events at 巡线主管转派.
            string errMsg = "";
            string flowName = param.caseInfo.FlowName;
            string nodeName = param.caseInfo.NodeName;

            //存入承办时间
            if (param.caseInfo.EventName.Equals("检漏事件上报") || param.caseInfo.EventName.Equals("巡线事件上报") || param.caseInfo.EventName.Equals("热线派单"))
            {
                // Same undertaking-time block as AfterCreate; errors are logged under the
                // AfterCreate label.
                try
                {
                    if (!DatabaseHelper.Instance.ExistColumn("工单流程状态表", "承办时间", out errMsg))
                    {
                        DatabaseHelper.Instance.ExecuteNonQuery(string.Format("Alter Table 工单流程状态表 add 承办时间 datetime"), ref errMsg);
                    }

                    int maxNodeID = 0;
                    int curNodeID = 0;
                    foreach (DataRow dr in DataBaseHelper.ExecuteDataTable($@"select case t.节点名称 when '维修主管审核' then t.序号 end as A,case t.节点名称 when '{SqlStr(param.caseInfo.NodeName)}' then t.序号 end as B 
                                from FLOWNODE t join FLOWCTRLTBL t1 on t.流程ID=t1.流程ID where t1.流程名称='{SqlStr(param.caseInfo.FlowName)}' and t.节点名称 in('维修主管审核','{SqlStr(param.caseInfo.NodeName)}')", out errMsg).Rows)
                    {
                        if (!string.IsNullOrWhiteSpace(DBTool.ToString(dr["A"])))//维修主管审核节点ID
                            maxNodeID = DBTool.ToInt(dr["A"]);
                        if (!string.IsNullOrWhiteSpace(DBTool.ToString(dr["B"])))//当前经过节点id
                            curNodeID = DBTool.ToInt(dr["B"]);
                    }
                    if (maxNodeID >= curNodeID)
                    {
                        DataTable dt = DataBaseHelper.ExecuteDataTable($"select 办结时间 from LANDFLOWGLOB t join FLOWNODE t1 on t.活动ID=t1.活动ID where t.案件编号='{SqlStr(param.caseInfo.CaseNo)}' and  t1.节点名称='{SqlStr(param.caseInfo.NodeName)}' order by 办结时间 desc", out errMsg);
                        DataBaseHelper.ExecuteNonQuery($"update 工单流程状态表 set 承办时间='{SqlStr(DBTool.ToString(dt.Rows[0]["办结时间"]))}' where 事件编号='{SqlStr(param.caseInfo.EventCode)}'", out errMsg);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Append(DateTime.Now, "上报信息", "AfterCreate", 1, "上报热线失败", $"事件编号：{param.caseInfo.EventCode}错误信息：{ex.Message}", DBTool.GetClientIP());
                }
            }

            // After supervisor review in the leak and hotline-dispatch flows, the event row is set
            // to 已处理. No status filter is applied, so this includes rows marked 无效.
            if ((flowName == "检漏上报处理流程" && nodeName == "维修主管审核") || (flowName == "热线派单流程" && nodeName == "维修主管审核"))
            {
                DataBaseHelper.ExecuteNonQuery($@"update {SqlName(param.caseInfo.EventMainTable)} set 事件状态='已处理'
                                 where 事件编号='{SqlStr(param.caseInfo.EventCode)}'");
            }

            #region 处理销单到场事件

            // Flow and node config lookup. If the current node has no configured form table, the
            // method returns here, which also skips the patrol blocks further down.
            DataTable dtData = DataBaseHelper.ExecuteDataTable($@" select t.事件名称,t.事件主表,t2.流程名称,t2.节点名称,t2.表名
                            from 工单事件配置表 t join 工单事件流程配置表 t1 
                            on t.业务类型=t1.业务类型 and t.事件名称 =t1.事件名称
                            join 工单流程节点配置表 t2 on t1.流程名称=t2.流程名称
                            where t2.流程名称 ='{SqlStr(flowName)}' and t2.节点名称 ='{SqlStr(nodeName)}'", out errMsg);
            if (dtData == null || dtData.Rows.Count == 0)
            {
                return;
            }

            if (flowName.Equals("检漏上报处理流程") || flowName.Equals("巡线上报处理流程") || flowName.Equals("热线派单流程"))
            {
                if (nodeName.Equals("维修处理"))
                {
                    // Same arrival query as AfterSaveFlowNodeData.
                    DataTable dr = DataBaseHelper.ExecuteDataTable($@"select t.热线工单编号,t1.任务编号,t1.到场时间,t1.回执备注,t1.回执人 from {dtData.Rows[0]["事件主表"]} t join {dtData.Rows[0]["表名"]} t1 on t.工单编号=t1.工单编号 where 1=1 and t1.工单编号 = '{SqlStr(param.caseInfo.CaseNo)}' and t.事件状态!='无效'", out errMsg);
                    if (dr == null || dr.Rows.Count == 0 || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        return;
                    }

                    // Unlike AfterSaveFlowNodeData, more than one row is accepted, and the first
                    // is used.
                    if (dr.Rows.Count > 0)
                    {
                        DataRow thisDr = dr.Rows[0];
                        ZallaToHotlineInterface.PresentInfo presentInfo = new ZallaToHotlineInterface.PresentInfo();
                        presentInfo.SerialNumber = DBTool.ToString(thisDr["热线工单编号"]);
                        presentInfo.TaskNumber = DBTool.ToString(thisDr["任务编号"]);
                        presentInfo.Dcsj = Convert.ToDateTime(thisDr["到场时间"]);
                        presentInfo.Dcr = DBTool.ToString(thisDr["回执人"]);
                        presentInfo.Hzbz = DBTool.ToString(thisDr["回执备注"]);
                        if (string.IsNullOrWhiteSpace(presentInfo.SerialNumber))
                        {
                            errMsg = "事件表中热线工单编号的值不能为空！";
                            return;
                        }
                        GetPresentInfo(presentInfo, "AfterHandover", param.caseInfo.EventCode);
                    }
                }
            }

            // Patrol supervisor forwarding builds a HotlineInfo from the 巡线事件上报表 row for this
            // event and case. Clqx and Jzsj come from a fixed literal, and Sj and Khbh are blank.
            if (flowName.Equals("巡线上报处理流程") && nodeName.Equals("巡线主管转派"))
            {
                DataTable dtEvent = DataBaseHelper.ExecuteDataTable($"select * from 巡线事件上报表  where 事件编号='{SqlStr(param.caseInfo.EventCode)}' and 工单编号='{SqlStr(param.caseInfo.CaseNo)}' and 事件状态!='无效'", out errMsg);
                if (dtEvent.Rows.Count > 0)
                {
                    DataRow eventDr = dtEvent.Rows[0];
                    ZallaToHotlineInterface.HotlineInfo hotlineInfo = new ZallaToHotlineInterface.HotlineInfo();
                    hotlineInfo.SerialNumber = "";
                    hotlineInfo.TaskNumber = "";
                    hotlineInfo.Jbsj = DateTime.Now;
                    hotlineInfo.Fyn = "";
                    hotlineInfo.Fydw = "";
                    hotlineInfo.Lxdh = "";
                    hotlineInfo.Fyqm = "";
                    hotlineInfo.Fsdz = "";
                    hotlineInfo.Fsrq = DateTime.Now;
                    hotlineInfo.Fylb = "";
                    hotlineInfo.Fynr = "";
                    hotlineInfo.Fyxs = "";
                    hotlineInfo.Fyly = "";
                    hotlineInfo.Cljb = "";
                    hotlineInfo.Jjcd = "";
                    hotlineInfo.Jby = "";
                    hotlineInfo.Slbz = "";
                    hotlineInfo.Clqx = Convert.ToDateTime("1900-01-01 00:00:00");
                    hotlineInfo.Jzsj = Convert.ToDateTime("1900-01-01 00:00:00");
                    hotlineInfo.Pqbz = "";
                    hotlineInfo.Slzd = "";
                    hotlineInfo.Ypdz = "";
                    hotlineInfo.Jbsj = Convert.ToDateTime(eventDr["上报时间"]);
                    hotlineInfo.Fyn = DBTool.ToString(eventDr["上报人名称"]);
                    hotlineInfo.Lxdh = DBTool.ToString(eventDr["上报人电话"]);
                    hotlineInfo.Fylb = DBTool.ToString(eventDr["反应类别"]);
                    hotlineInfo.Fynr = DBTool.ToString(eventDr["反应内容"]);
                    hotlineInfo.Fyly = "巡线员";
                    hotlineInfo.Fyxs = "巡查";
                    hotlineInfo.Fsrq = Convert.ToDateTime(eventDr["上报时间"]);
                    hotlineInfo.Fsdz = DBTool.ToString(eventDr["事件地址"]);
                    hotlineInfo.Slbz = "";
                    hotlineInfo.Jby = "admin";
                    hotlineInfo.Fydw = DBTool.ToString(eventDr["上报人部门"]);
                    hotlineInfo.Fyqm = DBTool.ToString(eventDr["反应区名"]);
                    hotlineInfo.Sj = "";
                    hotlineInfo.Dlzd = "呼叫中心";
                    hotlineInfo.Sldlr = "";
                    hotlineInfo.Khbh = "";
                    // Sent through Reoprt2Hotline, which stores any returned hotline number on the
                    // event row.
                    Reoprt2Hotline(hotlineInfo, param.caseInfo.EventCode, param.caseInfo.EventMainTable, "AfterHandover");
                }
            }

            #endregion
            // This repeats the node test above, so this second report also runs for the same
            // handover. It reads the configured main table, sets the deadlines to now plus one day
            // and passes the event code as Khbh. Each successful reply overwrites 热线工单编号, and
            // Rows[0] throws if no row is found.
            if (flowName == "巡线上报处理流程" && nodeName == "巡线主管转派")
            {
                Logger.Append(DateTime.Now, "上报信息", "AfterHandOver", 1, "巡线主管转派给热线", $"事件编号：{param.caseInfo.EventCode}" + "开始", DBTool.GetClientIP());
                DataTable dt = DataBaseHelper.ExecuteDataTable($"select * from {SqlName(param.caseInfo.EventMainTable)} where 1=1 and 事件编号='{SqlStr(param.caseInfo.EventCode)}' and 事件状态!='无效'", out errMsg);
                DataRow dr = dt.Rows[0];
                ZallaToHotlineInterface.HotlineInfo hotlineInfoPar = new ZallaToHotlineInterface.HotlineInfo();
                hotlineInfoPar.SerialNumber = "";//热线编号:空          
                hotlineInfoPar.TaskNumber = "";//任务编号,空
                hotlineInfoPar.Fynr = "";//"反应内容
                hotlineInfoPar.Cljb = DBTool.ToString(dr["处理级别"]);//"处理级别
                hotlineInfoPar.Jjcd = "";//"紧急程度
                hotlineInfoPar.Clqx = DateTime.Now.AddDays(1);//"处理期限
                hotlineInfoPar.Jzsj = DateTime.Now.AddDays(1);//"截至时间
                hotlineInfoPar.LastArriveTime = DateTime.Now.AddDays(1);//"截至到场时间
                hotlineInfoPar.Pqbz = "";//"派墙标志
                hotlineInfoPar.Slzd = DBTool.ToString(dr["处理部门"]);//"受理组单
                hotlineInfoPar.Dlzd = "呼叫中心";//"代录组单
                hotlineInfoPar.Ypdz = "";//"预派地址
                hotlineInfoPar.Jbsj = Convert.ToDateTime(dr["上报时间"]);//报时间           
                hotlineInfoPar.Fyn = DBTool.ToString(dr["上报人名称"]);//反映人
                hotlineInfoPar.Lxdh = DBTool.ToString(dr["上报人电话"]);//联系电话                         
                hotlineInfoPar.Fylb = DBTool.ToString(dr["反应类别"]);//反映类别
                hotlineInfoPar.Fynr = DBTool.ToString(dr["反应内容"]);//反映内容
                hotlineInfoPar.Fyly = "巡线员";//反映来源
                hotlineInfoPar.Fyxs = "巡查";//反映形式
                hotlineInfoPar.Fsrq = Convert.ToDateTime(dr["上报时间"]);//发生日期           
                hotlineInfoPar.Fsdz = DBTool.ToString(dr["事件地址"]);//发生地址
                hotlineInfoPar.Slbz = "";//受理备注                            
                hotlineInfoPar.Jby = "admin";//经办 
                hotlineInfoPar.Fydw = DBTool.ToString(dr["上报人部门"]);//反应单位                           
                   hotlineInfoPar.Fyqm = DBTool.ToString(dr["反应区名"]);//反应区名   有省市区需去除
                hotlineInfoPar.Sj = DBTool.ToString(dr["上报人电话"]);//手机                            
                hotlineInfoPar.Dlzd = "呼叫中心";//组单路线中的Dlzd值一致     
                hotlineInfoPar.Sldlr = "";//受理代录人
                hotlineInfoPar.Khbh = param.caseInfo.EventCode;//业务平台开环编号

                Reoprt2Hotline(hotlineInfoPar, param.caseInfo.EventCode, param.caseInfo.EventMainTable, "AfterHandOver");

            }
        }
        /// <summary>
        /// 退回热线单子
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override bool BeforeHandback(TelnoDex.CaseInfo param, out string errMsg)
        {
            // Before a case is sent back from 维修主管分派, the order is returned to the hotline; a
            // false result stops the handback.
            errMsg = "";
            #region 处理销单退单事件
            if ((param.FlowName.Equals("检漏上报处理流程") || param.FlowName.Equals("巡线上报处理流程") || param.FlowName.Equals("热线派单流程")) && param.NodeName.Equals("维修主管分派"))
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable(
                    $@" select t.事件名称,t.事件主表,t2.流程名称,t2.节点名称,t2.表名
                        from 工单事件配置表 t join 工单事件流程配置表 t1 
                        on t.业务类型=t1.业务类型 and t.事件名称 =t1.事件名称
                        join 工单流程节点配置表 t2 on t1.流程名称=t2.流程名称
                        where t2.流程名称 ='{SqlStr(param.FlowName)}' and 
                        t2.节点名称 ='{SqlStr(param.NodeName)}'", out errMsg);

                // No config mapping means there is nothing to return, so the handback proceeds.
                if (dt == null || dt.Rows.Count == 0)
                {
                    return true;
                }

                DataTable dr = DataBaseHelper.ExecuteDataTable($@"select t.热线工单编号,t1.任务编号 from {dt.Rows[0]["事件主表"]} t join {dt.Rows[0]["表名"]} t1 on t.工单编号=t1.工单编号 where 1=1 and t1.工单编号 = '{SqlStr(param.CaseNo)}'  and t.事件状态!='无效'", out errMsg);
                if (dr.Rows.Count > 0)
                {
                    string SerialNumber = dr.Rows[0]["热线工单编号"].ToString();
                    // With no hotline number there is no order to return, so the handback proceeds
                    // without a call.
                    if (string.IsNullOrWhiteSpace(SerialNumber))
                    {
                        return true;
                    }
                    string TaskNumber = dr.Rows[0]["任务编号"].ToString();
                    // The order is marked accepted before it is returned; the result of that call
                    // is not checked.
                    ChangeGDCheckStatus(SerialNumber, TaskNumber, "BeforeHandback", param.EventCode);
                    ZallaToHotlineInterface.BackInfo backinfo = new ZallaToHotlineInterface.BackInfo();
                    backinfo.SerialNumber = SerialNumber;
                    backinfo.TaskNumber = TaskNumber;
                    // The user's handback opinion becomes the return reason.
                    backinfo.Tdyy = param.Opinion;
                    backinfo.Tdsj = DateTime.Now;
                    backinfo.Czy = CityWorkFlow.Module.WorkFlowSupport.GetUserInfoByUserID(param.UserID).UserName;
                    backinfo.Yzd = CityWorkFlow.Module.WorkFlowSupport.GetDepartmentByUserID3(Convert.ToInt32(param.UserID));
                    // Back2Hotline's result decides the handback: a refused return keeps the case
                    // where it is.
                    bool isSuccess = Back2Hotline(backinfo);

                    //如果标志为主管转派节点且退单成功，则将热线派单事件表事件状态修改为无效
                    if (isSuccess && (param.FlowName.Equals("热线派单流程") && param.NodeName.Equals("维修主管分派")))
                    {
                        // On success in the hotline-dispatch flow, the event row is set to 无效,
                        // which later queries filtering 事件状态!='无效' skip. A failed update only
                        // replaces errMsg and logs; the method still returns isSuccess.
                        DataBaseHelper.ExecuteNonQuery($"update 热线派单事件表 set 事件状态='无效' where 事件编号='{SqlStr(param.EventCode)}' and 工单编号='{SqlStr(param.CaseNo)}'",out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            errMsg = "更新热线状态为“无效”失败!";
                            Logger.Append(DateTime.Now, "热线流程回退至首节点更新事件状态为“无效”失败！", "AfterHandback", 1, "对接失败", "工单编号：" + param.CaseNo + " 事件编号：" + param.EventCode, DBTool.GetClientIP());
                        }
                    }
                    return isSuccess;

                }
            }
            #endregion
            // Other flows or nodes, and cases with no matching row, let the handback proceed.
            return true;
        }

        /// <summary>
        /// 退回热线容错处理
        /// </summary>
        /// <param name="backinfo"></param>
        /// <returns></returns>
        private bool Back2Hotline(ZallaToHotlineInterface.BackInfo backinfo)
        {
            // GetZZInfo sends the return. Its boolean result is logged with the request and passed
            // back; exceptions are not caught and reach the caller.
            ZallaToHotlineInterface.ELBEVELHotInterfaceSoapClient iClient = new ZallaToHotlineInterface.ELBEVELHotInterfaceSoapClient();
            bool isSuccess = iClient.GetZZInfo(backinfo);
            if (!isSuccess)
            {
                Logger.Append(DateTime.Now, "退单对接失败", "AfterHandback", 1, "退单", JsonConvert.SerializeObject(backinfo), DBTool.GetClientIP());
                return isSuccess;
            }
            Logger.Append(DateTime.Now, "退单对接成功", "AfterHandback", 1, "退单", JsonConvert.SerializeObject(backinfo), DBTool.GetClientIP());
            return isSuccess;
        }


        /// <summary>
        /// 新增销单相应几个字段
        /// </summary>
        /// <param name="param"></param>
        /// <param name="caseTName"></param>
        private bool InsertFieldForHotLineFinish(FlowInfoPostParam param, out string caseTName)
        {
            string flowName = param.caseInfo.FlowName;
            string nodeName = param.caseInfo.NodeName;
            // Takes the form table configured for the current flow and node; ExecuteScalar yields
            // the first row's name.
            string sql = $@"select [表名] from [工单流程节点配置表]
                                  where 流程名称='{SqlStr(flowName)}' and 节点名称='{SqlStr(nodeName)}' ";
            caseTName = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));//直接用第一条表名
            string errMsg = "";
            // Creates the 是否销过单 varchar(50) column when it is missing. The return value reports
            // whether the column is usable, which both the skip check in BeforeHandover and the
            // marker update in HotLineFinish depend on.
            if (!DataBaseHelper.ExistColumn(caseTName, "是否销过单", out errMsg))//不存在则新建
            {
                return DataBaseHelper.InsertColumn(new string[] { caseTName }, new string[] { "是否销过单" }, new string[] { "varchar(50)" }, out errMsg);
            }
            return true;
        }

        /// <summary>
        /// 通知热线已接单
        /// </summary>
        /// <param name="param"></param>
        public override void AfterReadCase(TelnoDex.CaseInfo caseInfo, out string errMsg)
        {
            // Opening a case at a dispatch node tells the hotline the order has been accepted.
            // errMsg always stays empty.
            errMsg = "";

            #region 处理销单接单事件

            // Leak, patrol and hotline-dispatch cases at 维修主管分派.
            if (caseInfo.NodeName == "维修主管分派")
            {
                if (caseInfo.FlowName == "检漏上报处理流程" ||
                    caseInfo.FlowName == "巡线上报处理流程" || caseInfo.FlowName == "热线派单流程")
                {
                    // Gets the form table name for this flow node, used in the join below.
                    string tbName = DBTool.ToString(DataBaseHelper.ExecuteScalar($@" select t2.表名
                                from 工单事件配置表 t join 工单事件流程配置表 t1 
                                on t.业务类型=t1.业务类型 and t.事件名称 =t1.事件名称
                                join 工单流程节点配置表 t2 on t1.流程名称=t2.流程名称
                                where t2.流程名称 ='{SqlStr(caseInfo.FlowName)}' and 
                                t2.节点名称 ='{SqlStr(caseInfo.NodeName)}'"));
                    ZallaToHotlineInterface.ELBEVELHotInterfaceSoapClient iClient = new ZallaToHotlineInterface.ELBEVELHotInterfaceSoapClient();
                    // Joins the event main table, the status table and the form table to get the
                    // hotline and task numbers. Events with 是否删除 = 1, as set in BeforeHandover,
                    // are excluded.
                    DataTable dr = DataBaseHelper.ExecuteDataTable($@"select T.热线工单编号,T2.任务编号 from {SqlName(caseInfo.EventMainTable)} T 
                                join 工单流程状态表 T1 on T.事件编号=T1.事件编号
                                join {tbName} T2 on T2.工单编号=T1.工单编号
                                where T1.工单编号='{SqlStr(caseInfo.CaseNo)}' 
                                and (T.是否删除 is null or T.是否删除=0)");
                    if (dr == null || dr.Rows.Count == 0)
                    {
                        return;
                    }

                    DataRow thisDr = dr.Rows[0];
                    string SerialNumber = DBTool.ToString(thisDr["热线工单编号"]);
                    string TaskNumber = DBTool.ToString(thisDr["任务编号"]);
                    // Only a successful acceptance, which needs both numbers non-blank, rewrites
                    // this node's forward history entries (移交方向 = 0) to 已接单.
                    if (ChangeGDCheckStatus(SerialNumber, TaskNumber, "AfterReadCase", caseInfo.EventCode))
                    {
                        DataBaseHelper.ExecuteNonQuery($@"update [工单历史操作记录表] set [描述]='已接单'
                                       where [工单编号] = '{SqlStr(caseInfo.CaseNo)}' 
                                       and [流程名称] = '{SqlStr(caseInfo.FlowName)}' and [节点名称] = '{SqlStr(caseInfo.NodeName)}'
                                       and [移交方向] = 0");
                    }
                }
            }
            #endregion
            #region 送水接单之后变更状态
            // Water-delivery flow: the same acceptance step runs at 主管转派.
            if (caseInfo.NodeName == "主管转派" && caseInfo.FlowName == "送水流程")
            {
                Logger.Append(DateTime.Now, "上报信息", "BeforeHandover", 1, "送水流程接单", $"工单编号：{caseInfo.CaseNo}", DBTool.GetClientIP());
                string tbName = DBTool.ToString(DataBaseHelper.ExecuteScalar($@" select t2.表名
                            from 工单事件配置表 t join 工单事件流程配置表 t1 
                            on t.业务类型=t1.业务类型 and t.事件名称 =t1.事件名称
                            join 工单流程节点配置表 t2 on t1.流程名称=t2.流程名称
                            where t2.流程名称 ='{SqlStr(caseInfo.FlowName)}' and 
                            t2.节点名称 ='{SqlStr(caseInfo.NodeName)}'"));
                ZallaToHotlineInterface.ELBEVELHotInterfaceSoapClient iClient = new ZallaToHotlineInterface.ELBEVELHotInterfaceSoapClient();
                DataTable dr = DataBaseHelper.ExecuteDataTable($@"select T.热线工单编号,T2.任务编号 from {SqlName(caseInfo.EventMainTable)} T 
                                join 工单流程状态表 T1 on T.事件编号=T1.事件编号
                                join {tbName} T2 on T2.工单编号=T1.工单编号
                                where T1.工单编号='{SqlStr(caseInfo.CaseNo)}' 
                                and (T.是否删除 is null or T.是否删除=0)");
                if (dr == null || dr.Rows.Count == 0)
                {
                    return;
                }

                DataRow thisDr = dr.Rows[0];
                string SerialNumber = DBTool.ToString(thisDr["热线工单编号"]);
                string TaskNumber = DBTool.ToString(thisDr["任务编号"]);
                // Same success-only history update as above.
                if (ChangeGDCheckStatus(SerialNumber, TaskNumber, "AfterReadCase", caseInfo.EventCode))
                {
                    DataBaseHelper.ExecuteNonQuery($@"update [工单历史操作记录表] set [描述]='已接单'
                                   where [工单编号] = '{SqlStr(caseInfo.CaseNo)}' 
                                   and [流程名称] = '{SqlStr(caseInfo.FlowName)}' and [节点名称] = '{SqlStr(caseInfo.NodeName)}'
                                   and [移交方向] = 0");
                }

            }
            #endregion
        }

        /// <summary>
        /// 修改热线工单状态变为处理中
        /// </summary>
        /// <param name="SerialNumber"></param>
        /// <param name="TaskNumber"></param>
        /// <returns></returns>
        private bool ChangeGDCheckStatus(string SerialNumber, string TaskNumber, string type, string eventCode = "")
        {
            // Central acceptance call, used when a case is read, before returns and during arrival
            // recovery. It returns true only when the hotline confirms.
            try
            {
                // Both numbers are needed to address the hotline task; if either is blank, the
                // method returns false without a call.
                if (string.IsNullOrWhiteSpace(SerialNumber) || string.IsNullOrWhiteSpace(TaskNumber))
                {
                    return false;
                }
                ZallaToHotlineInterface.ELBEVELHotInterfaceSoapClient iClient = new ZallaToHotlineInterface.ELBEVELHotInterfaceSoapClient();
                if (iClient.ChangeGDCheckStatus(SerialNumber, TaskNumber))
                {
                    Logger.Append(DateTime.Now, "接单信息", type, 1, "接单成功", $"SerialNumber:{SerialNumber};TaskNumber:{TaskNumber}", DBTool.GetClientIP());
                    // RecordJdTime keeps the first confirmed acceptance per event code.
                    // BeforeSaveFlowNodeData later uses it as the lower bound for arrival time.
                    RecordJdTime(eventCode);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, "接单信息", type, 1, "接单失败", $"SerialNumber:{SerialNumber};TaskNumber:{TaskNumber},异常{ex.Message}", DBTool.GetClientIP());
            }
            // Reached on a false reply, which is not logged, or after a logged exception.
            return false;
        }

        /// <summary>
        /// 记录闭环时限计算接单时间
        /// </summary>
        private void RecordJdTime(string eventCode)
        {
            // MERGE inserts only when the event code has no row yet. The earliest acceptance time
            // is kept, and later acceptances change nothing. getdate() takes the database server's
            // clock.
            DataBaseHelper.ExecuteNonQuery($@"  merge into [接单时间记录表] T
                              USING  (select '{SqlStr(eventCode)}' as [eventCode]) T1 on T.[eventCode]=T1.[eventCode]
                              when not matched then insert([eventCode],[接单时间]) values(T1.[eventCode],getdate());");
        }

        /// <summary>
        /// 转为SQL字符串常量内容（单引号转义）
        /// </summary>
        private static string SqlStr(object value)
        {
            // Doubles single quotes for use inside a '...' literal, so it's becomes it''s.
            // Convert.ToString turns null into an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 转为SQL表名标识符
        /// </summary>
        private static string SqlName(string name)
        {
            // Wraps a name in brackets and doubles any closing bracket, so a]b becomes [a]]b].
            // Null gives [].
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 热线销单
        /// </summary>
        /// <param name="param">工单相关参数</param>
        /// <param name="dr">流程相关的信息</param>
        /// <param name="finishInfo">调用接口之前的参数</param>
        /// <returns></returns>
        public bool HotLineFinish(FlowInfoPostParam param, DataRow dr, out ZallaToHotlineInterface.FinishInfo finishInfo)
        {
            //调用接口FinishInfo的2个属性.
            finishInfo = new ZallaToHotlineInterface.FinishInfo();
            // Builds the close-out request from a row with the columns selected in BeforeHandover
            // and BeforeFinish. Clbm is the same fixed department string for every close-out.
            finishInfo.SerialNumber = DBTool.ToString(dr["热线工单编号"]);//热线编号
            finishInfo.TaskNumber = DBTool.ToString(dr["任务编号"]);//任务编号
            finishInfo.Clbm = "管网部";//处理部门
            finishInfo.Clr = DBTool.ToString(dr["处理人"]);//处理人                                      
            finishInfo.Cllb = DBTool.ToString(dr["处理类别"]);//处理类别                               
            finishInfo.Clnr = DBTool.ToString(dr["处理内容"]);//处理内容、                         
            finishInfo.Fsyy = DBTool.ToString(dr["发生原因"]);// 发生原因
            finishInfo.Clbz = DBTool.ToString(dr["处理备注"]);//处理备注
            finishInfo.Dly = DBTool.ToString(dr["处理登录员"]);//处理登录员            
            finishInfo.Kj = DBTool.ToString(dr["口径"]);//口径(事故维修,计划维修,抢修)
            finishInfo.Gc = DBTool.ToString(dr["管材"]);//管材
            finishInfo.Wxfl = DBTool.ToString(dr["维修分类"]);//维修分类            
            // StrFiles joins four photo columns with commas in fixed order. Empty columns still
            // leave their commas, so a row with only the last column set gives ,,,x.
            finishInfo.StrFiles = $"{DBTool.ToString(dr["到场照片"])},{DBTool.ToString(dr["开始维修照片"])},{DBTool.ToString(dr["抢修中照片"])},{DBTool.ToString(dr["抢修完成照片"])}";  //照片的URL，必传字段
            // Defaults one minute apart keep arrival, start and finish in order when the form left
            // them blank.
            DateTime Now = DateTime.Now;
            finishInfo.Dcsj = Now;//到场时间
            finishInfo.Kswxsj = Now.AddMinutes(1);//开始维修时间
            finishInfo.Clsj = Now.AddMinutes(2);//处理时间
            string lastArriveTime = DBTool.ToString(dr["到场时间"]);
            // Each recorded time replaces its default only when non-blank; unparsable text throws
            // out of the method.
            if (!string.IsNullOrWhiteSpace(lastArriveTime))
            {
                finishInfo.Dcsj = Convert.ToDateTime(lastArriveTime);//到场时间
            }

            string beginTime = DBTool.ToString(dr["开始维修时间"]);
            if (!string.IsNullOrWhiteSpace(beginTime))
            {
                finishInfo.Kswxsj = Convert.ToDateTime(beginTime);//开始维修时间
            }
            string endTime = DBTool.ToString(dr["抢修完成时间"]);
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                finishInfo.Clsj = Convert.ToDateTime(endTime);//处理时间
            }
            //时间判断
            if (DateTime.Compare(finishInfo.Kswxsj, finishInfo.Dcsj) <= 0)
            {
                // Forces start after arrival: with arrival at 10:00 and start at 10:00 or earlier,
                // start becomes 10:01.
                finishInfo.Kswxsj = finishInfo.Dcsj.AddMinutes(1);//开始维修时间
            }

            if (DateTime.Compare(finishInfo.Clsj, finishInfo.Kswxsj) <= 0)
            {
                // Forces finish after start. Arrival 10:00, start 10:00 and finish 09:55 become
                // 10:00, 10:01 and 10:02.
                finishInfo.Clsj = finishInfo.Kswxsj.AddMinutes(1);//处理时间
            }

            //校验内容
            //校验处理人信息
            if (string.IsNullOrWhiteSpace(finishInfo.Clr))
            {
                // A blank handler falls back to the acting user's name from FLOW_USERS.
                string sql = $" select 名称 from [FLOW_USERS] where 用户ID={param.caseInfo.UserID} ";
                finishInfo.Clr = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
            }
            //校验处理原因
            if (string.IsNullOrWhiteSpace(finishInfo.Fsyy))
            {
                // A blank cause defaults to 其它. A blank remark falls back to the case opinion,
                // then to 无, so neither field goes out empty.
                finishInfo.Fsyy = "其它";
            }

            //校验处理备注
            if (string.IsNullOrWhiteSpace(finishInfo.Clbz))
            {
                finishInfo.Clbz = param.caseInfo.Opinion;
            }
            if (string.IsNullOrWhiteSpace(finishInfo.Clbz))
            {
                finishInfo.Clbz = "无";
            }
            //是否有效处理
            finishInfo.IsOrNotValid = "1";
            // Only the exact text 无效 marks the handling as not valid (0); anything else, blank
            // included, sends 1.
            if (DBTool.ToString(dr["是否有效"]) == "无效")//是否有效处理【是1；否0】
            {
                finishInfo.IsOrNotValid = "0";
            }
            bool isFinish = false;

            #region 遇到某些热线编号直接置成销单成功 但不进行销单操作
            //将需要销单的热线编号传进去，沟通是否已被处理了
            List<string> hlbh = new List<string>();
            // Serial numbers listed in the data dictionary entry 直接销单热线编号清单 count as closed
            // without calling the hotline. The list is split on commas without trimming, so
            // entries must match exactly.
            string hlbhlist = WorkFlowSupport.getDataDictValue("直接销单热线编号清单");
            if (!string.IsNullOrWhiteSpace(hlbhlist))
            {
                hlbh = new List<string>(hlbhlist.Split(','));

            }
            if (hlbh.Contains(finishInfo.SerialNumber))
            {
                isFinish = true;
            }
            else
            {
                ZallaToHotlineInterface.ELBEVELHotInterfaceSoapClient iClient = new ZallaToHotlineInterface.ELBEVELHotInterfaceSoapClient();
                // GetFinishInfo sends the close-out and returns the hotline's verdict; exceptions
                // propagate to the caller.
                isFinish = iClient.GetFinishInfo(finishInfo);
            }

            #endregion


            //新功能：若传入直接销单热线编号已经销单，热线返回是，则把欲销单的编号添加到销单记录表
            string caseTName;
            // After success, whether from the hotline or the list, the form row is marked 是否销过单 =
            // 是, so BeforeHandover skips a second close-out.
            if (isFinish && InsertFieldForHotLineFinish(param, out caseTName))
            {
                DataBaseHelper.ExecuteNonQuery($"update { caseTName} set 是否销过单='是' where 工单编号='{SqlStr(param.caseInfo.CaseNo)}'");
            }
            return isFinish;
        }
        /// <summary>
        /// 送水热线销单
        /// </summary>
        /// <param name="param">工单相关参数</param>
        /// <param name="dr">流程相关的信息</param>
        /// <param name="finishInfo">调用接口之前的参数</param>
        /// <returns></returns>
        public bool HotLineFinishForSS(FlowInfoPostParam param, DataRow dr, out ZallaToHotlineInterface.FinishInfo finishInfo)
        {
            //调用接口FinishInfo的2个属性.
            finishInfo = new ZallaToHotlineInterface.FinishInfo();
            // Water-delivery variant. It reads only columns that the 送水 query in BeforeFinish
            // selects, so it omits 口径, 管材, 维修分类 and photos and reads no recorded times.
            finishInfo.SerialNumber = DBTool.ToString(dr["热线工单编号"]);//热线编号
            finishInfo.TaskNumber = DBTool.ToString(dr["任务编号"]);//任务编号
            finishInfo.Clbm = "管网部";//处理部门
            finishInfo.Clr = DBTool.ToString(dr["处理人"]);//处理人                                      
            finishInfo.Cllb = DBTool.ToString(dr["处理类别"]);//处理类别                               
            finishInfo.Clnr = DBTool.ToString(dr["处理内容"]);//处理内容、                         
            finishInfo.Fsyy = DBTool.ToString(dr["发生原因"]);// 发生原因
            finishInfo.Clbz = DBTool.ToString(dr["处理备注"]);//处理备注
            finishInfo.Dly = DBTool.ToString(dr["处理登录员"]);//处理登录员                                      
            // Arrival, start and finish are always now, now plus one minute and now plus two
            // minutes. They are already in order, so no ordering checks follow.
            DateTime Now = DateTime.Now;
            finishInfo.Dcsj = Now;//到场时间给定值
            finishInfo.Kswxsj = Now.AddMinutes(1);//开始维修时间给定值
            finishInfo.Clsj = Now.AddMinutes(2);//处理时间给定值

            //校验内容
            //校验处理人信息
            if (string.IsNullOrWhiteSpace(finishInfo.Clr))
            {
                // Same fallbacks as HotLineFinish for handler, cause, remark and validity.
                string sql = $" select 名称 from [FLOW_USERS] where 用户ID={param.caseInfo.UserID} ";
                finishInfo.Clr = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql));
            }
            //校验处理原因
            if (string.IsNullOrWhiteSpace(finishInfo.Fsyy))
            {
                finishInfo.Fsyy = "其它";
            }

            //校验处理备注
            if (string.IsNullOrWhiteSpace(finishInfo.Clbz))
            {
                finishInfo.Clbz = param.caseInfo.Opinion;
            }
            if (string.IsNullOrWhiteSpace(finishInfo.Clbz))
            {
                finishInfo.Clbz = "无";
            }
            //是否有效处理
            finishInfo.IsOrNotValid = "1";
            if (DBTool.ToString(dr["是否有效"]) == "无效")//是否有效处理【是1；否0】
            {
                finishInfo.IsOrNotValid = "0";
            }
            bool isFinish = false;

            #region 遇到某些热线编号直接置成销单成功 但不进行销单操作
            //将需要销单的热线编号传进去，沟通是否已被处理了
            List<string> hlbh = new List<string>();
            // Same direct-close list as HotLineFinish, with the same exact-match rule.
            string hlbhlist = WorkFlowSupport.getDataDictValue("直接销单热线编号清单");
            if (!string.IsNullOrWhiteSpace(hlbhlist))
            {
                hlbh = new List<string>(hlbhlist.Split(','));

            }
            if (hlbh.Contains(finishInfo.SerialNumber))
            {
                isFinish = true;
            }
            else
            {
                ZallaToHotlineInterface.ELBEVELHotInterfaceSoapClient iClient = new ZallaToHotlineInterface.ELBEVELHotInterfaceSoapClient();
                isFinish = iClient.GetFinishInfo(finishInfo);
            }

            #endregion

            //新功能：若传入直接销单热线编号已经销单，热线返回是，则把欲销单的编号添加到销单记录表
            string caseTName;
            // Marks the form row closed after success, using the same 是否销过单 marker as the other
            // close-out path.
            if (isFinish && InsertFieldForHotLineFinish(param, out caseTName))
            {
                DataBaseHelper.ExecuteNonQuery($"update { caseTName} set 是否销过单='是' where 工单编号='{SqlStr(param.caseInfo.CaseNo)}'");
            }
            return isFinish;
        }

        /// <summary>
        /// 销单之前的处理
        /// 1.处理延期短信提醒问题
        /// 2.创建产权户号的问题
        /// 3.处理阀门启闭更新流程判断问题
        /// 4.只有是在办结节点上传值才能办结
        /// 5.不让切割机补登操作流程案件办结
        /// 流程名称必须是派单维修流程调用热线对接的销单
        /// param.css为销单字段
        /// 调用销单接口
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public override bool BeforeFinish(FlowInfoPostParam param, out string errMsg)
        {
            // Runs before a case is closed; a false return stops the close and shows errMsg.
            // First, every pending 已申请 extension request of the case is set to 不同意 with a fixed
            // note, for every flow, even when a later check refuses to close. SCADA branches are
            // reached only when the flow is not 送水流程.
            errMsg = "";
            string flowName = param.caseInfo.FlowName;
            string nodeName = param.caseInfo.NodeName;

            //将延期状态改成不同意
            DataBaseHelper.ExecuteNonQuery(
                $@"update [工单延期申请表] 
                             set [延期状态]='不同意' , [审批意见]='在主管转热线前已销单'
                             where [工单编号]='{SqlStr(param.caseInfo.CaseNo)}' and 延期状态='已申请'");

            #region 销单前处理的内容
            // Valve update flow at 审核记录: the event code is passed as the table argument of
            // ChangeFldByAttCon, together with the list 阀门,排气阀,止回阀. Only a positive result allows
            // closing.
            if (flowName == "阀门启闭更新流程" && nodeName == "审核记录")
            {
                string tableName = param.caseInfo.EventCode;
                string eventTablename = "阀门,排气阀,止回阀";
                string statusCode = "";
                CaseManageOper op = new CaseManageOper();
                int iRtn = op.ChangeFldByAttCon(eventTablename, tableName, out statusCode, out errMsg);
                if (iRtn > 0)
                {
                    return true;
                }
                return false;
            }
            #endregion


            #region 处理销单工单事件，通过热线派单,巡线事件上报,检漏事件上报落实的维修工单
            //流程名称必须是派单维修流程调用热线对接的销单
            if (flowName == "热线派单流程" || (flowName == "巡线上报处理流程" && "巡线主管转派" != nodeName))
            {
                //param.css为销单字段
                //调用销单接口
                string sq = $@"select t.事件编号,t.热线工单编号,t1.任务编号,t1.到场时间,t1.抢修完成时间 ,t1.处理部门,t1.处理人
                  ,t1.处理类别,t1.处理内容,t1.发生原因,t1.处理备注,t1.处理登录员,t1.口径,t1.管材,t1.维修分类,t1.开始维修时间
                  ,t1.抢修完成照片,t1.是否有效,t1.到场照片,t1.开始维修照片,t1.抢修中照片";
                // The select list is shared. The FROM part picks the event and form tables by
                // flow, always joined through 工单流程状态表.
                if (param.caseInfo.FlowName.Equals("热线派单流程"))
                {
                    sq += " from 热线派单事件表 t join 工单流程状态表 T2 on t.事件编号=T2.事件编号 join 热线维修工单表 t1 on T2.工单编号=t1.工单编号 ";
                }
                if (param.caseInfo.FlowName.Equals("巡线上报处理流程"))
                {
                    sq += " from 巡线事件上报表 t join 工单流程状态表 T2 on t.事件编号=T2.事件编号 join 巡线维修工单表 t1 on T2.工单编号=t1.工单编号 ";
                }

                // string.Format fills the {0} placeholder with the quoted case number; the column
                // list contains no other braces.
                sq += " where 1=1 and t1.工单编号='{0}'  and t.事件状态!='无效'";
                sq = string.Format(sq, SqlStr(param.caseInfo.CaseNo));
                DataTable finishdt = DataBaseHelper.ExecuteDataTable(sq, out errMsg);
                // As in BeforeHandover, no matching row, or no task number, blocks closing.
                if (finishdt == null || finishdt.Rows.Count == 0)
                {
                    Logger.Append(DateTime.Now, "销单信息", "BeforeFinish", 1, "查询失败", $"工单编号：{param.caseInfo.CaseNo}", DBTool.GetClientIP());
                    errMsg = "查询失败";

                    return false;
                }

                DataRow dr = finishdt.Rows[0];
                if (string.IsNullOrWhiteSpace(DBTool.ToString(dr["任务编号"])))
                {
                    Logger.Append(DateTime.Now, "销单信息", "BeforeFinish", 1, "查询失败", $"工单编号：{param.caseInfo.CaseNo}无任务编号无法销单（热线未分派）", DBTool.GetClientIP());
                    errMsg = "热线未分派，无法销单";
                    return false;
                }
                ZallaToHotlineInterface.FinishInfo finishInfo = null;

                // Here a failed close-out blocks closing, unlike supervisor review in
                // BeforeHandover, where it is only logged.
                if (!HotLineFinish(param, dr, out finishInfo))
                {
                    Logger.Append(DateTime.Now, "销单信息", "BeforeFinish", 1, "对接失败", $"{JsonConvert.SerializeObject(finishInfo)}", DBTool.GetClientIP());
                    errMsg = "调用热线销单接口GetFinishInfo失败";
                    return false;
                }
                else
                {
                    Logger.Append(DateTime.Now, "销单信息", "BeforeFinish", 1, "销单成功", $"{JsonConvert.SerializeObject(finishInfo)}", DBTool.GetClientIP());
                }
            }
            #endregion

            #region 处理送水工单销单事件
            if (flowName == "送水流程")
            {
                // Water delivery reads 任务编号 from the event table rather than the form table, and
                // selects a smaller column set matching HotLineFinishForSS.
                DataTable finishdt = DataBaseHelper.ExecuteDataTable($@"select t.事件编号,t.热线工单编号,t.任务编号,t1.送货完成时间,t1.处理部门,t1.处理人
                  ,t1.处理类别,t1.处理内容,t1.发生原因,t1.处理备注,t1.处理登录员,t1.是否有效" +
                                                        $" from 热线派单事件表 t join 工单流程状态表 T2 on t.事件编号=T2.事件编号 join 热线维修工单表 t1 on T2.工单编号=t1.工单编号 " +
                                                        $" where 1=1 and t1.工单编号='{SqlStr(param.caseInfo.CaseNo)}'  and t.事件状态!='无效'", out errMsg);
                if (finishdt == null || finishdt.Rows.Count == 0)
                {
                    Logger.Append(DateTime.Now, "销单信息", "BeforeFinish", 1, "查询失败", $"工单编号：{param.caseInfo.CaseNo}", DBTool.GetClientIP());
                    errMsg = "查询失败";
                    return false;
                }


                DataRow dr = finishdt.Rows[0];
                if (string.IsNullOrWhiteSpace(DBTool.ToString(dr["任务编号"])))
                {
                    Logger.Append(DateTime.Now, "销单信息", "BeforeFinish", 1, "查询失败", $"工单编号：{param.caseInfo.CaseNo}无任务编号无法销单（热线未分派）", DBTool.GetClientIP());
                    errMsg = "送水未分派，无法销单";
                    return false;
                }
                FinishInfo finishInfo = null;

                // A failure blocks closing with the same message as the repair flows.
                if (!HotLineFinishForSS(param, dr, out finishInfo))
                {
                    Logger.Append(DateTime.Now, "销单信息", "BeforeFinish", 1, "对接失败", $"{JsonConvert.SerializeObject(finishInfo)}", DBTool.GetClientIP());
                    errMsg = "调用热线销单接口GetFinishInfo失败";
                    return false;
                }
                else
                {
                    Logger.Append(DateTime.Now, "销单信息", "BeforeFinish", 1, "销单成功", $"{JsonConvert.SerializeObject(finishInfo)}", DBTool.GetClientIP());
                }
            }
            #endregion
            else if (flowName == "scada维修流程")
            {
                try
                {
                    #region 获取处理结果信息

                    // SCADA repair: only cases whose event has a non-empty scada工单编号 are reported
                    // back; other cases close without a call.
                    DataTable finishdt = DataBaseHelper.ExecuteDataTable($@"select A.*,C.scada工单编号 as 第三方编号 from SCADA维修工单表 A join 工单流程状态表 B on A.工单编号 = B.工单编号 join SCADA事件上报表 C on B.事件编号 = C.事件编号
                                  where A.工单编号 = '{SqlStr(param.caseInfo.CaseNo)}' and (C.scada工单编号 <> '' and C.scada工单编号 is not NULL)");
                    if (finishdt == null || finishdt.Rows.Count < 1)
                    {
                        return true;
                    }
                    DataRow dr = finishdt.Rows[0];
                    // Both addresses come from the data dictionary group scada维修对接. A missing
                    // entry makes Find return null, and reading NODEVALUE then throws into the
                    // catch, which refuses closing.
                    List<DataDict> dicts = WorkFlowSupport.getDataDict("scada维修对接");

                    Logger.Append(DateTime.Now, "scada维修流程", "BeforeFinish", 1, "开始", $"工单编号：{param.caseInfo.CaseNo}", DBTool.GetClientIP());
                    string localip = dicts.Find(item => item.NODENAME == "本机IP").NODEVALUE;
                    string desip = dicts.Find(item => item.NODENAME == "第三方IP").NODEVALUE;
                    JObject jo1 = new JObject();

                    JObject jo2 = new JObject();
                    // gdbh is the SCADA order number taken from the event table.
                    jo2["gdbh"] = DBTool.ToString(dr["第三方编号"]);
                    JArray gzpj = new JArray();
                    string gzpjstr = DBTool.ToString(dr["故障配件照片"]);
                    if (!string.IsNullOrWhiteSpace(gzpjstr))
                    {
                        // Each comma-separated file name becomes a download URL under the local
                        // address, so a.jpg,b.jpg gives two entries. A blank column leaves an
                        // empty array.
                        for (int i = 0; i < gzpjstr.Split(',').Length; i++)
                        {
                            string item = localip + "/cityinterface/rest/services/FileDownload.svc/download/" + gzpjstr.Split(',')[i];
                            gzpj.Add(item);
                        }
                    }
                    JArray gxpj = new JArray();
                    gzpjstr = DBTool.ToString(dr["更新配件照片"]);
                    if (!string.IsNullOrWhiteSpace(gzpjstr))
                    {
                        for (int i = 0; i < gzpjstr.Split(',').Length; i++)
                        {
                            string item = localip + "/cityinterface/rest/services/FileDownload.svc/download/" + gzpjstr.Split(',')[i];
                            gxpj.Add(item);
                        }
                    }
                    JArray wxwc = new JArray();
                    gzpjstr = DBTool.ToString(dr["维修完成照片"]);
                    if (!string.IsNullOrWhiteSpace(gzpjstr))
                    {
                        for (int i = 0; i < gzpjstr.Split(',').Length; i++)
                        {
                            string item = localip + "/cityinterface/rest/services/FileDownload.svc/download/" + gzpjstr.Split(',')[i];
                            wxwc.Add(item);
                        }
                    }
                    jo2["gzpj"] = gzpj;
                    jo2["gxpj"] = gxpj;
                    jo2["wxwc"] = wxwc;
                    jo2["gzyy"] = DBTool.ToString(dr["故障原因"]);
                    jo2["clbz"] = DBTool.ToString(dr["处理备注"]);
                    jo2["sypjmx"] = DBTool.ToString(dr["使用配件明细"]);
                    // Payload shape: {data:{gdbh,gzpj,gxpj,wxwc,gzyy,clbz,sypjmx}}.
                    jo1["data"] = jo2;

                    #endregion

                    Logger.Append(DateTime.Now, "scada维修流程", "BeforeFinish", 1, "发送", $"请求参数信息：{JsonConvert.SerializeObject(jo1)}", DBTool.GetClientIP());
                    // POSTs the JSON as UTF-8 to the callback path under the configured
                    // third-party address.
                    var req = WebRequest.Create(desip + "/zallato/events/callback.json") as HttpWebRequest;
                    req.Method = "POST";
                    req.ContentType = "application/json;charset=utf-8";
                    string postjsondata = JsonConvert.SerializeObject(jo1);
                    byte[] bytes = Encoding.UTF8.GetBytes(postjsondata);
                    Stream stream = req.GetRequestStream();
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Close();

                    // GetResponse throws on HTTP error statuses and network faults; the catch
                    // turns those into a refusal carrying the exception text.
                    StreamReader reader = new StreamReader(req.GetResponse().GetResponseStream(), Encoding.UTF8);
                    string strData = reader.ReadToEnd();
                    reader.Close();

                    Logger.Append(DateTime.Now, "scada维修流程", "BeforeFinish", 1, "结束", $"返回信息：{strData}", DBTool.GetClientIP());
                    // Closing proceeds only when the reply's Code is 0; otherwise its Message is
                    // shown.
                    PipWxResModal wxRes = JsonConvert.DeserializeObject<PipWxResModal>(strData);
                    //判断返回是否正常
                    if (wxRes.Code != 0)
                    {
                        errMsg = wxRes.Message;
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    errMsg = "异常：" + ex.Message;
                    return false;
                }
            }
            else if (flowName == "scada报废流程")
            {
                try
                {
                    #region 获取处理结果信息

                    // SCADA scrap: unlike repair, an empty result returns false, so a case without
                    // a SCADA order number cannot be closed.
                    DataTable finishdt = DataBaseHelper.ExecuteDataTable($@"select A.*,C.scada工单编号 as 第三方编号 from scada报废工单表 A join 工单流程状态表 B on A.工单编号 = B.工单编号 join SCADA报废事件上报表 C on B.事件编号 = C.事件编号
                                    where A.工单编号 = '{SqlStr(param.caseInfo.CaseNo)}' and (C.scada工单编号 <> '' and C.scada工单编号 is not NULL)");
                    if (finishdt == null || finishdt.Rows.Count < 1)
                    {
                        return false;
                    }
                    DataRow dr = finishdt.Rows[0];
                    List<DataDict> dicts = WorkFlowSupport.getDataDict("scada维修对接");

                    Logger.Append(DateTime.Now, "scada报废流程", "BeforeFinish", 1, "开始", $"工单编号：{param.caseInfo.CaseNo}", DBTool.GetClientIP());
                    string localip = dicts.Find(item => item.NODENAME == "本机IP").NODEVALUE;
                    string desip = dicts.Find(item => item.NODENAME == "第三方IP").NODEVALUE;
                    JObject jo1 = new JObject();

                    JObject jo2 = new JObject();
                    // The scrap callback carries only gdbh.
                    jo2["gdbh"] = DBTool.ToString(dr["第三方编号"]);
                    jo1["data"] = jo2;
                    #endregion

                    Logger.Append(DateTime.Now, "scada报废流程", "BeforeFinish", 1, "发送", $"请求参数信息：{JsonConvert.SerializeObject(jo1)}", DBTool.GetClientIP());
                    var req = WebRequest.Create(desip + "/zallato/events/callback.json") as HttpWebRequest;
                    req.Method = "POST";
                    req.ContentType = "application/json;charset=utf-8";
                    string postjsondata = JsonConvert.SerializeObject(jo1);
                    byte[] bytes = Encoding.UTF8.GetBytes(postjsondata);
                    Stream stream = req.GetRequestStream();
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Close();

                    StreamReader reader = new StreamReader(req.GetResponse().GetResponseStream(), Encoding.UTF8);
                    string strData = reader.ReadToEnd();
                    reader.Close();

                    Logger.Append(DateTime.Now, "scada报废流程", "BeforeFinish", 1, "结束", $"返回信息：{strData}", DBTool.GetClientIP());
                    // Code 0 means success; on failure the text comes from Response.msg rather
                    // than Message.
                    PipWxResModal wxRes = JsonConvert.DeserializeObject<PipWxResModal>(strData);
                    //判断返回是否正常
                    if (wxRes.Code != 0)
                    {
                        errMsg = wxRes.Response.msg;
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    errMsg = "异常：" + ex.Message;
                    return false;
                }
            }

            // Flows with no matching branch close normally.
            return true;
        }
        #endregion



        /// <summary>
        /// 重写方法：获取下一步可以移交的节点列表
        /// //为处理节点分配指定抢修员角色的用户
        /// </summary>
        /// <param name="node">获取到的树节点</param>
        /// <param name="step">工单记录</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="stepID">步骤id</param>
        /// <param name="direction">方向</param>
        /// <param name="station">岗位名称</param>
        /// <param name="statusCode">返回代码</param>
        /// <param name="errMsg">错误消息</param>
        /// <param name="tvs">属性信息列表</param>
        /// <returns>True:完成；False:中断执行</returns>
        public override bool AfterGetHandoverTree(ref TreeNodeSerializable node, MwCaseStep step, string flowName, string nodeName, long stepID, long direction, string station, out string statusCode, out string errMsg, List<TableValue> tvs = null)
        {
            // Prunes the handover tree so the repair staff offered at dispatch and repair nodes
            // belong to the case's handling department. A false return with statusCode 1005 stops
            // the handover.
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            //二级部门名称
            string departmentName = "";
            //表名
            string tbName = "";
            // IndexOf tests for substrings of these comma lists, so any flow or node name
            // contained in them passes, not only whole entries.
            string checkPlanDep = "巡线上报处理流程,检漏上报处理流程,热线派单流程";
            string handleDispatch = "维修主管分派,维修处理";
            //如果流程与节点都是规定集合的任意一种，则执行后续代码，进行过滤；否则跳出执行
            if (checkPlanDep.IndexOf(flowName) > -1 && handleDispatch.IndexOf(nodeName) > -1)
            {
                // Each repair flow has its own event table holding 处理部门.
                if (flowName.Equals("巡线上报处理流程"))
                {
                    tbName = "巡线事件上报表";
                }
                if (flowName.Equals("检漏上报处理流程"))
                {
                    tbName = "检漏事件上报表";
                }
                if (flowName.Equals("热线派单流程"))
                {
                    tbName = "热线派单事件表";
                }
                //抢修员以上角色过滤，需要获取二级部门信息。
                sql = $"select 处理部门 from {tbName} where 工单编号='{SqlStr(step.CaseNo)}' and (处理部门 is not null and 处理部门!='')";
                // No department, or a query error, returns false with 1005 and an empty errMsg.
                DataTable dtDepartName = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (errMsg != "" || dtDepartName == null || dtDepartName.Rows.Count == 0)
                {
                    statusCode = "1005";
                    errMsg = "";
                    return false;
                }
                else
                {
                    if (dtDepartName.Rows.Count == 0)
                    {
                        return false;
                    }
                    // departmentName is the first non-empty 处理部门 for this case.
                    departmentName = dtDepartName.Rows[0][0].ToString();
                    if (checkPlanDep.IndexOf(flowName) > -1 && nodeName.Equals("维修主管分派"))//只有父节点是填报任务维修主管节点的情况下才能执行
                    {
                        //需求增加：对二级部门需要用外部维修的热线派单、巡线上报处理流程、检漏上报处理流程的维修主管分派权限进行特殊处理
                        //将包括从哪个二级部门中抽取，其中为外部维修，对那些需要用外部维修的二级部门进行过滤；
                        //从子单位到集团，的过滤
                        //如果角色中是抢修员，则取二级部门为外部维修的抢修员并附加勾选的部门对应的
                        string NeedUseForeginStaff = null;
                        string NeedUseForeginStaffdepartList = WorkFlowSupport.getDataDictValue("需用外部维修的二级部门");
                        // Wrapping both sides in commas makes the match whole-entry only. With the
                        // list A,B, department B matches because ,A,B, contains ,B,, but
                        // department AB does not.
                        if (!string.IsNullOrWhiteSpace(NeedUseForeginStaffdepartList) && string.Format(",{0},", NeedUseForeginStaffdepartList).Contains(string.Format(",{0},", departmentName)))
                        {
                            // For listed departments, the allowed set is the 外部维修部门 list plus the
                            // department itself.
                            NeedUseForeginStaff = WorkFlowSupport.getDataDictValue("外部维修部门");
                        }
                        if (!string.IsNullOrWhiteSpace(NeedUseForeginStaff))
                        {
                            //将字符转换成集合
                            List<string> listNeedUseForeginStaff = NeedUseForeginStaff.Split(',').ToList();
                            listNeedUseForeginStaff.Add(departmentName);
                            // Selects users in type-1 groups whose names are in the allowed set,
                            // each name quoted with SqlStr.
                            sql = String.Format(@"select u.用户ID,g.名称 from FLOW_USERS u,FLOW_USER_ROLE r,FLOW_GROUPS g
                            where u.用户ID = r.用户ID and g.机构ID = r.机构ID
                            and g.类型 =1 and g.名称 IN ({0})", String.Join(",", listNeedUseForeginStaff.Select(a => $"'{SqlStr(a)}'")));
                        }
                        else
                        {
                            sql = String.Format(@"select u.用户ID,g.名称 from FLOW_USERS u,FLOW_USER_ROLE r,FLOW_GROUPS g
                            where u.用户ID = r.用户ID and g.机构ID = r.机构ID
                            and g.类型 =1 and g.名称='{0}'", SqlStr(departmentName));
                        }

                        // User IDs are collected as strings to compare with the tree values.
                        DataTable dtUserID = DataBaseHelper.ExecuteDataTable(sql, out errMsg); //用户ID的集合
                        List<string> listUserID = new List<string>();
                        for (int i = 0; i < dtUserID.Rows.Count; i++)
                        {
                            listUserID.Add(dtUserID.Rows[i]["用户ID"].ToString());
                        }
                        //获取抢修员的编码
                        string qxyBM = DataBaseHelper.ExecuteScalar("select 编码 from FLOW_GROUPS where 类型=2 and 名称='抢修员'", out errMsg).ToString();
                        //进行抢修员角色的过滤
                        for (int i = 0; i < node.ChildNodes[0].ChildNodes.Length; i++)
                        {
                            // The tree must have the shape node, then ChildNodes[0], then role
                            // nodes, then user nodes. Role nodes are matched by the 抢修员 group
                            // code.
                            TreeNodeSerializable nodeSerializable = node.ChildNodes[0].ChildNodes[i];
                            if (qxyBM.Equals(nodeSerializable.Value))
                            {
                                List<TreeNodeSerializable> childNodes = new List<TreeNodeSerializable>();
                                for (int j = 0; j < nodeSerializable.ChildNodes.Length; j++)
                                {
                                    // A user node's value holds the user ID after the first '/',
                                    // so x/123 gives 123. A value without '/' throws.
                                    string roleUserID = nodeSerializable.ChildNodes[j].Value.Split('/')[1];//获取待处理角色的可用用户的ID
                                    for (int k = 0; k < listUserID.Count; k++)
                                    {
                                        if (roleUserID.Equals(listUserID[k]))//如果待处理角色中的用户ID与可用用户ID集合中的某一个相同
                                        {
                                            childNodes.Add(nodeSerializable.ChildNodes[j]);
                                            break;
                                        }
                                    }
                                }
                                // Replaces the role's children with only the kept users; other
                                // roles are left untouched. A role with no department users ends
                                // up empty.
                                node.ChildNodes[0].ChildNodes[i].ChildNodes = childNodes.ToArray();
                            }
                        }
                    }
                    // At 维修处理, only the case's own department is allowed, and the role filtered is
                    // 抢修主管.
                    if (checkPlanDep.IndexOf(flowName) > -1 && nodeName.Equals("维修处理"))//只有父节点是维修主管分派节点的情况下才能执行
                    {
                        sql =
                        $@" select u.用户ID,g.名称 from 
                        FLOW_USERS u,FLOW_USER_ROLE r,FLOW_GROUPS g
                        where u.用户ID = r.用户ID
                        and g.机构ID = r.机构ID
                        and g.类型 =1 and g.名称='{SqlStr(departmentName)}'";
                        DataTable dtUserID = DataBaseHelper.ExecuteDataTable(sql, out errMsg); //用户ID的集合
                        List<string> listUserID = new List<string>();
                        for (int i = 0; i < dtUserID.Rows.Count; i++)
                        {
                            listUserID.Add(dtUserID.Rows[i]["用户ID"].ToString());
                        }
                        //获取抢修主管的编码
                        string qxzgBM = DataBaseHelper.ExecuteScalar("select 编码 from FLOW_GROUPS where 类型=2 and 名称='抢修主管'", out errMsg).ToString();
                        //进行抢修员角色的过滤
                        for (int i = 0; i < node.ChildNodes[0].ChildNodes.Length; i++)
                        {
                            TreeNodeSerializable nodeSerializable = node.ChildNodes[0].ChildNodes[i];
                            if (qxzgBM.Equals(nodeSerializable.Value))
                            {
                                List<TreeNodeSerializable> childNodes = new List<TreeNodeSerializable>();
                                for (int j = 0; j < nodeSerializable.ChildNodes.Length; j++)
                                {
                                    string roleUserID = nodeSerializable.ChildNodes[j].Value.Split('/')[1];//获取待处理角色的可用用户的ID
                                    for (int k = 0; k < listUserID.Count; k++)
                                    {
                                        if (roleUserID.Equals(listUserID[k]))//如果待处理角色中的用户ID与可用用户ID集合中的某一个相同
                                        {
                                            childNodes.Add(nodeSerializable.ChildNodes[j]);
                                            break;
                                        }
                                    }
                                }
                                // Same pruning as above, applied to the 抢修主管 role.
                                node.ChildNodes[0].ChildNodes[i].ChildNodes = childNodes.ToArray();
                            }
                        }
                    }

                }
            }

            // Flows and nodes outside the lists keep the unfiltered tree.
            return true;
        }

        /// <summary>
        /// 方法重写：保存节点数据之前处理
        /// 校验到场时间、抢修完成时间的间隔以及到场时间不早于接单时间
        /// </summary>
        /// <param name="param">案件信息</param>
        /// <returns>True指正常，False指中断</returns>
        public override bool BeforeSaveFlowNodeData(FlowInfoPostParam param, out string errMsg)
        {
            // Validates repair times before 维修处理 data of the three repair flows is saved; false
            // rejects the save with errMsg.
            errMsg = "";
            if (param.caseInfo.FlowName == "检漏上报处理流程" || param.caseInfo.FlowName == "巡线上报处理流程" || param.caseInfo.FlowName == "热线派单流程")
            {
                if (param.caseInfo.NodeName == "维修处理")
                {
                    string arrivetime = "";
                    string repairsucctime = "";
                    // Scans all posted values; if a field appears twice, the last value wins.
                    foreach (TableValue tv in param.flowNodeMeta.Values)
                    {
                        if (tv.FieldName == "到场时间")
                        {
                            arrivetime = tv.FieldValue;
                        }
                        if (tv.FieldName == "抢修完成时间")
                        {
                            repairsucctime = tv.FieldValue;
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(arrivetime) && !string.IsNullOrWhiteSpace(repairsucctime))
                    {
                        // Both values pass through DBTool.ToDateString before subtraction.
                        TimeSpan ts = (Convert.ToDateTime(DBTool.ToDateString(repairsucctime)) - Convert.ToDateTime(DBTool.ToDateString(arrivetime)));

                        // Arrival at 10:00 and finish at 10:04 gives 4 minutes and is rejected;
                        // 10:05 passes. A finish before arrival gives a negative span and is also
                        // rejected.
                        if (ts.TotalMinutes < 5)
                        {
                            errMsg = $@" 到场时间【{arrivetime}】和抢修完成时间【{repairsucctime}】间隔不能小于5分钟，请修改！";
                            return false;
                        }
                    }
                    // The acceptance time is the one RecordJdTime stored on the first confirmed
                    // hotline acceptance. If it is absent, the check is skipped.
                    string jdtime = DBTool.ToString(DataBaseHelper.ExecuteScalar($"select [接单时间] from [接单时间记录表] where [eventCode]='{SqlStr(param.caseInfo.EventCode)}'"));
                    // Arrival strictly earlier than acceptance is rejected; equal times pass.
                    // DateTime.Parse throws on unparsable text.
                    if (!string.IsNullOrWhiteSpace(jdtime) && !string.IsNullOrWhiteSpace(arrivetime) && DateTime.Parse(arrivetime) < DateTime.Parse(jdtime))
                    {
                        errMsg = $@"到场时间【{arrivetime}】不能小于接单时间【{jdtime}】，请修改到场时间！";
                        return false;
                    }
                }
            }
            return true;
        }



        public override bool CustomCaseHandBack(TelnoDex.CaseInfo caseInfo, out string errMsg)
        {
            errMsg = "";
            // Only 检漏任务流程 uses the custom handback; every other flow returns false with an empty
            // errMsg.
            if (caseInfo.FlowName == "检漏任务流程")//仅此流程需要回退到检漏任务处理节点
            {
                // CaseHandBack reports failure as message text; empty text means success.
                errMsg = TelnoDex.WorkFlowManageOper.CaseHandBack(caseInfo, false);
                if (string.IsNullOrWhiteSpace(errMsg))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 方法重写：按定制的保存流处理数据
        /// 定制案件主记录的保存功能中调用，返回true表示需要继续执行原业务逻辑，false则中断
        /// </summary>
        /// <param name="param">输入参数</param>
        /// <param name="statusCode">返回：定制保存案件时返回的状态码</param>
        /// <param name="errMsg">错误信息，当上级调用后检查此值非空时，则抛出异常，并中断外面的处理；否则继续执行</param>
        /// <returns>True指继续执行，False指中断</returns>
        public override bool CustomPostFlowNodeData(FlowInfoPostParam param, out string statusCode, out string errMsg)
        {
            //修改检漏任务流程在第一个节点的保存节点数据
            //问题原因：在检漏上报处理的事件流程实例中上传数据会导致检漏任务流程在第一节点出错
            if (param.caseInfo.FlowName == "检漏任务流程" && FlowMethod.GetFlowNodeType(param.caseInfo.FlowName, param.caseInfo.NodeName) == 1 && string.IsNullOrWhiteSpace(param.caseInfo.CaseNo))
            {
                // 检漏任务流程 posting at node type 1 without a case number reuses an existing
                // in-progress case for the same event, found by joining status rows with
                // flowdoingcase.
                string sql = $@"select T.[工单编号] from [工单流程状态表] T 
                                      join flowdoingcase T1 on T.工单编号=T1.案件编号
                                      where T.事件编号='{SqlStr(param.caseInfo.EventCode)}'";
                string casdNo = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                // When a case is found, its number is filled in and the data is posted directly
                // through FlowConfigOper; statusCode and errMsg come from that call.
                if (!string.IsNullOrWhiteSpace(casdNo))
                {
                    param.caseInfo.CaseNo = casdNo;
                    new FlowConfigOper().PostFlowNodeData(param, out statusCode, out errMsg);
                    return true;
                }
            }
            // Otherwise, including when no case is found, the base implementation handles the
            // post.
            return base.CustomPostFlowNodeData(param, out statusCode, out errMsg);
        }

        /// <summary>
        /// 结案提醒
        /// 将单据结果回调给热线
        /// </summary>
        /// <param name="param"></param>
        public override void AfterFinish(FlowInfoPostParam param)
        {
            // After closing, records the undertaking time as in AfterCreate. For 检漏任务流程 it also
            // notifies everyone who handed the case forward.
            string errMsg = "";
            string flowName = param.caseInfo.FlowName;

            //存入承办时间
            if (param.caseInfo.EventName.Equals("检漏事件上报") || param.caseInfo.EventName.Equals("巡线事件上报") || param.caseInfo.EventName.Equals("热线派单"))
            {
                try
                {
                    // Same undertaking-time block as AfterCreate.
                    if (!DatabaseHelper.Instance.ExistColumn("工单流程状态表", "承办时间", out errMsg))
                    {
                        DatabaseHelper.Instance.ExecuteNonQuery(string.Format("Alter Table 工单流程状态表 add 承办时间 datetime"), ref errMsg);
                    }

                    int maxNodeID = 0;
                    int curNodeID = 0;
                    foreach (DataRow dr in DataBaseHelper.ExecuteDataTable($@"select case t.节点名称 when '维修主管审核' then t.序号 end as A,case t.节点名称 when '{SqlStr(param.caseInfo.NodeName)}' then t.序号 end as B 
                                from FLOWNODE t join FLOWCTRLTBL t1 on t.流程ID=t1.流程ID where t1.流程名称='{SqlStr(param.caseInfo.FlowName)}' and t.节点名称 in('维修主管审核','{SqlStr(param.caseInfo.NodeName)}')", out errMsg).Rows)
                    {
                        if (!string.IsNullOrWhiteSpace(DBTool.ToString(dr["A"])))//维修主管审核节点ID
                            maxNodeID = DBTool.ToInt(dr["A"]);
                        if (!string.IsNullOrWhiteSpace(DBTool.ToString(dr["B"])))//当前经过节点id
                            curNodeID = DBTool.ToInt(dr["B"]);
                    }
                    if (maxNodeID >= curNodeID)
                    {
                        DataTable dt = DataBaseHelper.ExecuteDataTable($"select 办结时间 from LANDFLOWGLOB t join FLOWNODE t1 on t.活动ID=t1.活动ID where t.案件编号='{SqlStr(param.caseInfo.CaseNo)}' and  t1.节点名称='{SqlStr(param.caseInfo.NodeName)}' order by 办结时间 desc", out errMsg);
                        DataBaseHelper.ExecuteNonQuery($"update 工单流程状态表 set 承办时间='{SqlStr(DBTool.ToString(dt.Rows[0]["办结时间"]))}' where 事件编号='{SqlStr(param.caseInfo.EventCode)}'", out errMsg);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Append(DateTime.Now, "上报信息", "AfterCreate", 1, "上报热线失败", $"事件编号：{param.caseInfo.EventCode}错误信息：{ex.Message}", DBTool.GetClientIP());
                }
            }

            #region  检漏工单办结提醒流程实例启动者
            if (flowName == "检漏任务流程")
            {

                int operateUserID = param.caseInfo.UserID; //操作用户ID
                              
                // Undertakeman is used when set; otherwise the name is looked up in FLOW_USERS by
                // user ID.
                string operateUserName = string.IsNullOrWhiteSpace(param.caseInfo.Undertakeman)? DBTool.ToString(DataBaseHelper.ExecuteScalar($"select 名称 from FLOW_USERS where 用户ID = '{operateUserID}'")) :param.caseInfo.Undertakeman; //操作人名字
                string casdeNo = param.caseInfo.CaseNo; //工单编号
                // Receivers are users whose names appear as operators on this case's forward
                // history entries (移交方向 = 1), matched by name.
                string sql = "select distinct B.用户ID from [工单历史操作记录表] A join FLOW_USERS B on A.操作人名称 = B.名称\r\n                             where 工单编号 = '" + SqlStr(casdeNo) + "' and 移交方向 = '1'";
                string receiver = "";//接收者ID串
                foreach (DataRow dr in DataBaseHelper.ExecuteDataTable(sql).Rows)
                {
                    // Builds a string like ,12,34; the leading comma produces an empty first
                    // element, which the loop below skips.
                    receiver += "," + dr["用户ID"].ToString();
                }
                //循环有几个接收者就插入相应条数的提醒记录
                ArrayList al = new ArrayList();
                for (int i = 0; i < receiver.Split(',').Length; i++)
                {
                    if (receiver.Split(',')[i] != "")
                    {
                        string sql1 = $@"insert into CIV_系统通知记录表(通知类型,通知内容,通知时间,发送人,发送人名称,接收人,是否有效) 
                                values('流程结案提醒',
                                '{SqlStr(casdeNo)}该流程已经结案，请知悉!','{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}','{operateUserID}','{SqlStr(operateUserName)}','{SqlStr(receiver.Split(',')[i])}','1')";
                        al.Add(sql1);
                    }
                }
                // All notices are written in one ExecuteTransation call over the list of SQL
                // statements; with no receivers the list is empty.
                DataBaseHelper.ExecuteTransation(al);
            }

            #endregion
        }
    }
}
