/*
 * Cleans up hotline dispatch work orders in the order flow tables and reports their progress to
 * the hotline service. RxCaseOverTimeUpdate walks the open hotline dispatch flows and asks
 * OverTimeQuery how far each current activity is past its deadline. When an order is overdue by
 * more than 30 days, it marks the linked dispatch event invalid and deleted. RxCaseHandBackUpdate
 * does the same for hotline numbers that are shared by more than one live order.
 * RxCaseStatusUpdate takes "serial,task" pairs and, for each matching repair order, either pushes
 * finish information through HotLineFinish or reports the order as received through
 * ChangeGDCheckStatus.
 */
using CityServer.Lawer;
using CityWorkFlow.Module;
using CityWorkFlow.Robot.Lib.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using CityServer.LogManager;
using CityServer.Maintenance.Zallato.ZallaToHotlineInterface;

namespace CityServer.Maintenance.Zallato.DAL
{
    /// <summary>
    /// 类名：HistoryThreeCaseOper
    /// 描述：主要用于历史三期数据工单相关处理。
    /// </summary>
    public class HistoryThreeCaseOper
    {
        /// <summary>
        /// 方法名：RxCaseOverTimeUpdate
        /// 描述：更新热线派单超时数据
        /// </summary>
        /// <remarks>
        /// 报送热线派单处理类型报送有误，临时处理，过滤数量较多的重复派单事件，对于重复派单事件直接做无效数据处理。
        /// </remarks>
        /// <returns></returns>
        public string RxCaseOverTimeUpdate()
        {
            // Only flows of the hotline dispatch process with 是否结束 = '0' are checked, and only
            // when their event is not deleted and has status 处理中 or 无效; the join to FLOWDOINGCASE
            // supplies the activity each order currently sits at, which OverTimeQuery matches
            // against a rule end node.
            DataTable dthistory = DataBaseHelper.ExecuteDataTable(@"select B.事件编号,B.工单编号,C.活动名称 from 热线派单事件表 A join 工单流程状态表 B on A.事件编号 = B.事件编号
                            join FLOWDOINGCASE C  on B.工单编号 = C.案件编号
                            where B.是否结束 = '0' and B.流程名称 = '热线派单流程'
                            and (A.是否删除 is NULL or A.是否删除 <> '1')
                            and (A.事件状态 = '处理中' or A.事件状态 = '无效')");

            foreach (DataRow dr in dthistory.Rows)
            {
                // The returned list always has four entries (result, whole days, record ID,
                // seconds), so indexes 0 and 1 exist even when no rule applies; in that case both
                // are empty, the result is not "1" and nothing is updated.
                List<string> iorover = OverTimeQuery(DBTool.ToString(dr["工单编号"]), DBTool.ToString(dr["活动名称"]));
                string overtimeResult = iorover[0];
                // Index 1 comes from TimeSpan.Days, so the threshold below counts whole days: an
                // order 31 days and 5 hours past its limit gives 31 and is invalidated, while one
                // 30 days and 23 hours past gives 30 and is kept.
                int overtimeHours = DBTool.ToInt(iorover[1]);
                if (!string.IsNullOrWhiteSpace(overtimeResult) && overtimeResult == "1")
                {
                    if (overtimeHours > 30)
                    {
                        // Setting 是否删除 to '1' takes the event out of the selection above, so later
                        // runs do not touch it again; the order flow itself is left open.
                        string cmdTxt = "update 热线派单事件表 set 事件状态 = '无效',是否删除 = '1',更新状态 ='重复派单，超时数据无效处理' where 事件编号 = '" + DBTool.ToString(dr["事件编号"]) + "'";
                        DataBaseHelper.ExecuteNonQuery(cmdTxt);
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// 方法名：OverTimeQuery
        /// 描述：查询工单超时情况
        /// </summary>
        /// <param name="CaseNo">工单编号</param>
        /// <param name="ActiveName">活动名称</param>
        /// <returns></returns>
        public static List<string> OverTimeQuery(string CaseNo, string ActiveName)
        {
            string strTest = "";
            List<string> ReturnData = new List<string>();
            string Result = "";
            string DayCount = "";
            string ID = "";
            string Cost = "";
            /*构建查询限时对象*/
            DataTable dtRule = DataBaseHelper.ExecuteDataTable(string.Format(@"select top 1 timeRec.*, timeSet.流程名称, timeSet.规则名称, timeSet.开始节点, 
                                            timeSet.结束节点, timeSet.默认时限, timeSet.时限对应字段
                                            from 工单时限记录表 timeRec
                                            left join 工单时限规则配置表 timeSet on timeRec.规则ID = timeSet.ID
                                            where 工单编号 = '{0}' and timeSet.结束节点 = '{1}' order by timeRec.开始时间 desc", (CaseNo ?? "").Replace("'", "''"), (ActiveName ?? "").Replace("'", "''")), out strTest);
            // The query takes the newest time record (by 开始时间 descending) whose rule ends at the
            // given activity; with no such record all four return values stay empty strings.
            if (dtRule == null || dtRule.Rows.Count == 0)
            {
                ReturnData.Add(Result);
                ReturnData.Add(DayCount);
                ReturnData.Add(ID);
                ReturnData.Add(Cost);
                return ReturnData;
            }
            DataRow drRule = dtRule.Rows[0];
            string strTimeName = DBTool.ToString(drRule["规则名称"]);
            string strTimeBegin = DBTool.ToDateString(drRule["开始时间"]);
            string strLimitTime = DBTool.ToDateString(drRule["预计完成时间"]);
            string strLimitStart = DBTool.ToString(dtRule.Rows[0]["开始节点"]);
            string strLimitEnd = DBTool.ToString(dtRule.Rows[0]["结束节点"]);
            // A record is used only when the activity is the rule's start or end node; otherwise
            // the same four empty strings are returned.
            if (ActiveName != strLimitStart && strLimitEnd != ActiveName)
            {
                ReturnData.Add(Result);
                ReturnData.Add(DayCount);
                ReturnData.Add(ID);
                ReturnData.Add(Cost);
                return ReturnData;
            }
            // Both the record's start time and its expected completion time must be present,
            // although only 预计完成时间 takes part in the calculation below.
            if (string.IsNullOrWhiteSpace(strTimeBegin) || string.IsNullOrWhiteSpace(strLimitTime))
            {
                ReturnData.Add(Result);
                ReturnData.Add(DayCount);
                ReturnData.Add(ID);
                ReturnData.Add(Cost);
                return ReturnData;
            }
            // Convert.ToDateTime throws FormatException if a stored value does not parse, and
            // nothing catches it here or in RxCaseOverTimeUpdate, so one bad record ends that
            // whole run.
            DateTime dtBegin = Convert.ToDateTime(strTimeBegin);
            DateTime dtLimit = Convert.ToDateTime(strLimitTime);
            TimeSpan timespan_b = new TimeSpan(dtBegin.Ticks);
            TimeSpan timespan_l = new TimeSpan(dtLimit.Ticks);
            DateTime end = DateTime.Now;
            TimeSpan timespan_e = new TimeSpan(end.Ticks);
            TimeSpan timespan = new TimeSpan(end.Ticks);
            // The result is "0" while now is at or before the deadline and "1" after it, and the
            // span is the absolute gap either way; a deadline 2 days 3 hours ahead gives "0",
            // DayCount "2" and Cost 183600 seconds.
            if (end <= dtLimit)
            {
                Result = "0";
                timespan = timespan_l.Subtract(timespan_e).Duration();
            }
            else
            {
                Result = "1";
                timespan = timespan_e.Subtract(timespan_l).Duration();
            }
            ReturnData.Add(Result);
            DayCount = timespan.Days.ToString();
            ReturnData.Add(DayCount);
            // ID comes from the time record row (timeRec.*), because the rule columns selected
            // from the join do not include the rule's own ID.
            ReturnData.Add(DBTool.ToString(drRule["ID"]));
            Cost = DBTool.ToString(Math.Round(timespan.TotalSeconds));
            ReturnData.Add(Cost);
            return ReturnData;

        }

        /// <summary>
        /// 方法名：RxCaseStatusUpdate
        /// 描述：更新工单状态数据
        /// </summary>
        /// <returns></returns>
        public string RxCaseStatusUpdate(List<string> datas)
        {
            string returnResult = "";
            for (int i = 0; i < datas.Count; i++)
            {
                // Each entry must look like "hotline serial,task number"; an entry without a comma
                // makes index 1 throw IndexOutOfRangeException, and that stops the rest of the
                // batch.
                string SerialNumber = datas[i].Split(',')[0];
                string TaskNumber = datas[i].Split(',')[1];

                // The repair order is found by its hotline number and joined to its flow status;
                // when several rows match only the first is used, and entries with no match are
                // skipped without a log entry.
                DataTable dtCase = DataBaseHelper.ExecuteDataTable("select A.*,B.是否结束,B.流程名称 from 热线维修工单表 A join 工单流程状态表 B on A.工单编号 = B.工单编号 where A.热线工单编号 = '" + SerialNumber.Replace("'", "''") + "'");
                if (dtCase != null && dtCase.Rows.Count >= 1)
                {
                    string caseNo = DBTool.ToString(dtCase.Rows[0]["工单编号"]);
                    string isEnd = DBTool.ToString(dtCase.Rows[0]["是否结束"]);
                    string flowName = DBTool.ToString(dtCase.Rows[0]["流程名称"]);
                    // A finished flow ('1') pushes the closing information; any other value only
                    // reports the order as received.
                    if (isEnd == "1")
                    {
                        FinishInfo finishInfo = null;
                        // The FinishInfo built here is discarded, because HotLineFinish does the
                        // push and the logging itself.
                        HotLineFinish(dtCase.Rows[0], SerialNumber, TaskNumber, out finishInfo);
                    }
                    else
                    {
                        ChangeGDCheckStatus(SerialNumber, TaskNumber);
                    }
                }

            }
            return returnResult;
        }

        /// <summary>
        /// 方法名：HotLineFinish
        /// 描述：生成销单信息并向热线部推送
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public void HotLineFinish(DataRow dr, string SerialNumber, string TaskNumber, out FinishInfo finishInfo)
        {
            // The pushed serial and task numbers are read from the row, while the SerialNumber and
            // TaskNumber parameters appear only in the log messages.
            finishInfo = new FinishInfo();
            //序列号
            //接单编号
            finishInfo.SerialNumber = DBTool.ToString(dr["热线工单编号"]);
            finishInfo.TaskNumber = DBTool.ToString(dr["任务编号"]);
            //处理部门
            finishInfo.Clbm = "管网部";
            //处理人
            finishInfo.Clr = DBTool.ToString(dr["处理人"]);
            //处理类别
            finishInfo.Cllb = DBTool.ToString(dr["处理类别"]);
            //处理内容
            finishInfo.Clnr = DBTool.ToString(dr["处理内容"]);
            //发生原因
            finishInfo.Fsyy = DBTool.ToString(dr["发生原因"]);
            //处理备注
            //不能为空
            finishInfo.Clbz = DBTool.ToString(dr["处理备注"]);
            //登录账号
            finishInfo.Dly = DBTool.ToString(dr["处理登录员"]);
            //口径管材维修分类
            finishInfo.Kj = DBTool.ToString(dr["口径"]);
            finishInfo.Gc = DBTool.ToString(dr["管材"]);
            finishInfo.Wxfl = DBTool.ToString(dr["维修分类"]);
            // 文件链接
            finishInfo.StrFiles = DBTool.ToString(dr["到场照片"]) + "," + DBTool.ToString(dr["开始维修照片"]) + "," +
                                    DBTool.ToString(dr["抢修中照片"]) + "," + DBTool.ToString(dr["抢修完成照片"]);

            //处理时间成
            //到场时间，开始维修时间应大于接单时间(即工单创建时间)
            DateTime dtnow = DateTime.Now;
            // The defaults are now, now plus one minute and now plus two minutes, so times missing
            // from the row still come out in arrival, start, completion order.
            finishInfo.Dcsj = dtnow;
            finishInfo.Kswxsj = dtnow.AddMinutes(1);
            finishInfo.Clsj = dtnow.AddMinutes(2);
            string Dcsj = DBTool.ToString(dr["到场时间"]);
            if (!string.IsNullOrWhiteSpace(Dcsj))
            {
                finishInfo.Dcsj = Convert.ToDateTime(Dcsj);
            }
            string Kswxsj = DBTool.ToString(dr["开始维修时间"]);
            if (!string.IsNullOrWhiteSpace(Kswxsj))
            {
                finishInfo.Kswxsj = Convert.ToDateTime(Kswxsj);
            }
            string Clsj = DBTool.ToString(dr["抢修完成时间"]);
            if (!string.IsNullOrWhiteSpace(Clsj))
            {
                finishInfo.Clsj = Convert.ToDateTime(Clsj);
            }
            //检查时间的合法型，开始维修时间要大于到场时间，开始维修要大于开始维修时间
            if (DateTime.Compare(finishInfo.Kswxsj, finishInfo.Dcsj) <= 0)
            {
                // Each later time is forced to be at least one minute after the previous one:
                // arrival 10:00 with start 09:50 and completion 09:55 becomes start 10:01 and then
                // completion 10:02.
                finishInfo.Kswxsj = finishInfo.Dcsj.AddMinutes(1);
            }
            if (DateTime.Compare(finishInfo.Clsj, finishInfo.Kswxsj) <= 0)
            {
                finishInfo.Clsj = finishInfo.Kswxsj.AddMinutes(1);
            }

            // 有效性
            if (string.IsNullOrWhiteSpace(finishInfo.Fsyy))
            {
                finishInfo.Fsyy = "其它";
            }
            // A blank remark first becomes empty and then "无" in the next check, so the service
            // never receives a blank 处理备注.
            if (string.IsNullOrWhiteSpace(finishInfo.Clbz))
            {
                finishInfo.Clbz = "";
            }

            if (string.IsNullOrWhiteSpace(finishInfo.Clbz))
            {
                finishInfo.Clbz = "无";
            }
            finishInfo.IsOrNotValid = "1";
            // Only the exact text 无效 in 是否有效 marks the finish as invalid; any other value,
            // including empty, sends "1".
            if (DBTool.ToString(dr["是否有效"]) == "无效")
            {
                finishInfo.IsOrNotValid = "0";
            }

            List<string> serialList = new List<string>();
            // The dictionary entry is a comma-separated list of hotline numbers whose finish is
            // not pushed; matching is exact, so spaces around the commas stop a number from
            // matching.
            var serialstr = WorkFlowSupport.getDataDictValue("直接销单热线编号清单");
            if (!string.IsNullOrWhiteSpace(serialstr))
            {
                serialList = new List<string>(serialstr.Split(','));
            }

            if (!serialList.Contains(finishInfo.SerialNumber))
            {
                // Exceptions from the SOAP client are not caught here and propagate out of
                // RxCaseStatusUpdate, ending the batch; a false return is only logged as a
                // failure.
                ELBEVELHotInterfaceSoapClient client = new ELBEVELHotInterfaceSoapClient();
                if (client.GetFinishInfo(finishInfo))
                {
                    Logger.Append(DateTime.Now, "销单信息", "手动销单", 1, "销单成功", "SerialNumber:" + SerialNumber + ";TaskNumber:" + TaskNumber, DBTool.GetClientIP());
                }
                else
                {
                    Logger.Append(DateTime.Now, "销单信息", "手动销单", 1, "销单失败", "SerialNumber:" + SerialNumber + ";TaskNumber:" + TaskNumber, DBTool.GetClientIP());
                }
            }



        }


        /// <summary>
        /// 描述：工单接单状态更改
        /// </summary>
        /// <returns></returns>
        public void ChangeGDCheckStatus(string SerialNumber, string TaskNumber)
        {
            try
            {
                ELBEVELHotInterfaceSoapClient client = new ELBEVELHotInterfaceSoapClient();
                // A false return leaves no log entry and is not retried; only true results and
                // thrown exceptions are logged.
                if (client.ChangeGDCheckStatus(SerialNumber, TaskNumber))
                {
                    Logger.Append(DateTime.Now, "接单信息", "手动接单", 1, "接单成功", "SerialNumber:" + SerialNumber + ";TaskNumber:" + TaskNumber, DBTool.GetClientIP());
                }
            }
            catch(Exception ex)
            {
                Logger.Append(DateTime.Now, "接单信息", "手动接单", 1, "接单失败", "SerialNumber:" + SerialNumber + ";TaskNumber:" + TaskNumber+",异常"+ex.Message, DBTool.GetClientIP());
            }

        }

        /// <summary>
        /// 方法名：RxCaseHandBackUpdate
        /// 描述：根据热线工单号筛选同一工单有多个流程的，将其对应的热线派单事件做无效处理
        /// </summary>
        /// <returns></returns>
        public string RxCaseHandBackUpdate()
        {
            // The inner query counts, for each non-empty hotline number, the repair orders whose
            // flow 是否结束 is not '2'; numbers counted more than once are joined back to every repair
            // order with that number that currently sits at the 热线派单 node. For example, if two
            // live orders share a number and one of them is at 热线派单, only that order's event is
            // invalidated.
            DataTable dtcase = DataBaseHelper.ExecuteDataTable(@"select N.事件编号,N.工单编号,T.热线工单编号 from  热线维修工单表 K join (select 热线工单编号 from (select COUNT(热线工单编号) as 数量,热线工单编号 from (select A.* from 热线维修工单表 A join 工单流程状态表 B on A.工单编号 = B.工单编号 and B.是否结束 <> '2') K group by 热线工单编号) T
                            where 热线工单编号 is not null and 热线工单编号 <> '' and 数量 > 1) T on K.热线工单编号 = T.热线工单编号 join 
                            工单流程状态表 N on K.工单编号 = N.工单编号
                            join FLOWDOINGCASE J on K.工单编号 = J.案件编号 join FLOWNODE M on J.流程ID = M.流程ID and J.活动ID = M.活动ID  and M.节点名称 = '热线派单'");
            foreach (DataRow dr in dtcase.Rows)
            {
                string caseNo = DBTool.ToString(dr["工单编号"]);
                string eventNo = DBTool.ToString(dr["事件编号"]);
                string cmdTxt = "update 热线派单事件表 set 事件状态 = '无效',是否删除 = '1',更新状态 ='重复派单，回退工单数据做无效处理' where 事件编号 = '" + eventNo + "'";
                DataBaseHelper.ExecuteNonQuery(cmdTxt);
            }
            return "";
        }
    }
}
