/*
 * These are hooks on TelnoDex.CaseManagerInjection that act on the 维修工单流程 repair flow and build
 * custom event numbers. After a handover at 分派, the event row gets the departments and stations of
 * the pending field assignees. After a handback, the case is walked back further. After a finish,
 * one notice per recipient is inserted in a single transaction. A save at the approval node closes
 * that step. CreateCustormEventNo continues a monthly sequence from the highest existing number.
 * SQL is built as text, and values routed through Quote and QuoteTableName are escaped first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;
using CityServer.Lawer;
using CityServer.LogManager;

namespace CityServer.VALVORIO
{
    public class PatrolInterface : TelnoDex.CaseManagerInjection
    {
        //巡检上报接口
        //发送指定部门
        public override void AfterHandover(FlowInfoPostParam param)
        {
            string errMsg = "";

            CaseInfo caseInfo = new CaseInfo();
            caseInfo = param.caseInfo;
            string FlowName = caseInfo.FlowName; //流程名称
            string NodeName = caseInfo.NodeName;//节点名称
            //自定义编码
            string EventCode = caseInfo.EventCode;//事件编号
            string EventMainTable = caseInfo.EventMainTable;//表名
            string CaseNo = caseInfo.CaseNo;//工单号

            //分派维修工单流程需要配置处理部门
            if (FlowName == "维修工单流程" && NodeName == "分派")
            {
                // This runs only at 分派 of 维修工单流程. It collects the distinct 部门名称 of groups with
                // 类型=1 for every user who holds a pending 现场维修 step of this case, joined through
                // FLOWDOINGCASE.承办人ID.
                List<string> groups = new List<string>();
                //处理部门
                DataTable departsTable = DataBaseHelper.ExecuteDataTable($@"select distinct 部门名称 from FLOWDOINGCASE
                             left join ( select users.用户ID,groups.名称 as 部门名称 from FLOW_GROUPS groups
                             left join FLOW_USER_ROLE role on role.机构ID=groups.机构ID
                             left join FLOW_USERS users on users.用户ID=role.用户ID where 类型=1) M on M.用户ID=FLOWDOINGCASE.承办人ID
                             where 案件编号='{Quote(CaseNo)}' and 流程名称='维修工单流程' and 活动名称='现场维修'", out errMsg);
                foreach (DataRow row in departsTable.Rows)
                {
                    string department = DBTool.ToString(row["部门名称"]);
                    groups.Add(department);
                }
                string depart = string.Join(",", groups);
                // The stored list always ends with a comma: departments A and B become 'A,B,', and
                // no rows at all stores ','. The table name comes from caseInfo, so it is
                // bracketed by QuoteTableName.
                DataBaseHelper.ExecuteNonQuery($"update {QuoteTableName(EventMainTable)} set 处理部门='{Quote(depart)},' where 事件编号='{Quote(EventCode)}'", out errMsg);

                // This is the same lookup for stations, limited to groups with 类型=2 whose name
                // matches '站点_%'. In LIKE, _ is itself a wildcard, so any name of 站点 followed by
                // at least one character qualifies.
                List<string> stationList = new List<string>();
                //处理站点
                DataTable stationsTable = DataBaseHelper.ExecuteDataTable($@"select distinct 站点名称 from FLOWDOINGCASE
                             left join (select users.用户ID,groups.名称 as 站点名称 from FLOW_GROUPS groups
                             left join FLOW_USER_ROLE role on role.机构ID=groups.机构ID
                             left join FLOW_USERS users on users.用户ID=role.用户ID where 类型=2 and groups.名称 like '站点_%') M on M.用户ID=FLOWDOINGCASE.承办人ID
                             where 案件编号='{Quote(CaseNo)}' and 流程名称='维修工单流程' and 活动名称='现场维修'", out errMsg);
                foreach (DataRow row in stationsTable.Rows)
                {
                    string station = DBTool.ToString(row["站点名称"]);
                    stationList.Add(station);
                }
                string stations = string.Join(",", stationList);
                // 处理站点 is written in the same trailing-comma format as 处理部门, and to the same event
                // row.
                DataBaseHelper.ExecuteDataTable($"update {QuoteTableName(EventMainTable)} set 处理站点='{Quote(stations)},' where 事件编号='{Quote(EventCode)}'", out errMsg);
            }

        }

        //回退
        public override void AfterHandback(CaseInfo caseInfo)
        {
            string errMsg = "";
            //流程名称
            string FlowName = caseInfo.FlowName;
            //节点名称
            string NodeName = caseInfo.NodeName;


            //维修工单流程的维修单回退到站点出方法
            if (FlowName == "维修工单流程"
                && NodeName == "现场维修" && caseInfo.UpdateEvent != "NO")
            {

                // The case number is escaped once here and then concatenated into the queries
                // below.
                string CaseNo2 = Quote(caseInfo.CaseNo);
                //获取上一个环节是不是分管领导审批,
                DataRow patroldataRow2 = DataBaseHelper
                    .ExecuteDataTable(@"select A.ID0,A.案件编号,B.节点名称 from LANDFLOWGLOB A join FLOWNODE B 
                            on A.流程ID = B.流程ID and A.活动ID = B.活动ID  where A.案件编号 = '" + CaseNo2 + @"' 
                            and A.现状标志 = 1 and B.节点名称 = '分管领导审批' order by ID0", out errMsg).Rows.Cast<DataRow>().FirstOrDefault();
                if (patroldataRow2 == null)
                {
                    return;
                }
                string NodeName2 = DBTool.ToString(patroldataRow2["节点名称"]);
                // The handback target becomes that row's ID0 and node. Setting UpdateEvent to NO
                // makes both branch guards false, so calling this method again with the same
                // caseInfo does nothing.
                caseInfo.StepID = Convert.ToInt32(patroldataRow2["ID0"]);
                caseInfo.NodeName = NodeName2;
                caseInfo.UpdateEvent = "NO";
                errMsg = WorkFlowManageOper.CaseHandBack(caseInfo);
            }
            //维修工单流程的领导审批到维修单的回退方法
            if (FlowName == "维修工单流程"
                && NodeName == "分管领导审批" && caseInfo.UpdateEvent != "NO")
            {
                // Each pass reads the earliest open step that is not 分管领导审批. If that step is 现场维修,
                // 现场核实 or 审核结案, the case is handed back to it and the query runs again. Any other
                // node, or no row at all, ends the loop.
                bool flag = true;
                string CaseNo2 = Quote(caseInfo.CaseNo);
                while (flag)
                {
                    //获取当前不是分管领导审批的节点
                    DataRow patroldataRow2 = DataBaseHelper
                        .ExecuteDataTable(@"select A.ID0,A.案件编号,B.节点名称 from LANDFLOWGLOB A join FLOWNODE B 
                            on A.流程ID = B.流程ID and A.活动ID = B.活动ID  where A.案件编号 = '" + CaseNo2 + @"' 
                            and A.现状标志 = 1 and B.节点名称 <> '分管领导审批' order by ID0", out errMsg).Rows.Cast<DataRow>().FirstOrDefault();
                    if (patroldataRow2 == null)
                    {
                        break;
                    }
                    string NodeName2 = DBTool.ToString(patroldataRow2["节点名称"]);

                    if (NodeName2 == "现场维修" || NodeName2 == "现场核实" || NodeName2 == "审核结案")
                    {
                        caseInfo.StepID = Convert.ToInt32(patroldataRow2["ID0"]);
                        caseInfo.NodeName = NodeName2;
                        caseInfo.UpdateEvent = "NO";
                        errMsg = WorkFlowManageOper.CaseHandBack(caseInfo);
                    }
                    else
                    {
                        flag = false;
                    }
                }

            }
        }

        //结案
        public override void AfterFinish(FlowInfoPostParam param)
        {
            //工单号
            string CaseNo = param.caseInfo.CaseNo;
            //流程名称
            string FlowName = param.caseInfo.FlowName;
            //操作人ID
            int UserID = param.caseInfo.UserID;
            //操作人
            string Undertakeman = param.caseInfo.Undertakeman == "" ? DBTool.ToString(DataBaseHelper.ExecuteScalar($@"select 名称 from FLOW_USERS where 用户ID = '{UserID}'")) : param.caseInfo.Undertakeman;
            //当前活动的节点名称
            string NodeName = param.caseInfo.NodeName;
            //自定义编码
            string EventCode = param.caseInfo.EventCode;
            // The 流程结案提醒人员配置 dictionary maps a flow name (NODENAME) to extra recipient IDs
            // (NODEVALUE). Only the first entry that matches FlowName is used.
            List<CityWorkFlow.Entity.DataDict> dataCode = CityWorkFlow.Module.WorkFlowSupport.getDataDict("流程结案提醒人员配置");
            // userIds starts with a comma so that the configured NODEVALUE and each later ',id'
            // join into one comma-separated list.
            string userIds = ",";

            for (int i = 0; i < dataCode.Count; i++)
            {
                if (dataCode[i].NODENAME == FlowName)
                {
                    userIds = userIds + dataCode[i].NODEVALUE;
                    break;
                }
            }
            //添加处理人员的接收对象
            DataTable dataTable = DataBaseHelper
                .ExecuteDataTable(@"select distinct B.用户ID from [工单历史操作记录表] A join FLOW_USERS B on A.操作人名称 = B.名称
                             where 工单编号 = '" + Quote(CaseNo) + "' and 移交方向 = '1'");
            // This adds every user named in the history table with 移交方向 = '1', matched to
            // FLOW_USERS by name. IDs already in the configured list are not removed, so they can
            // appear twice.
            foreach (DataRow patroldataRow in dataTable.Rows)
            {
                userIds = userIds + "," + patroldataRow["用户ID"].ToString();   //移交方向可能存在移交下来的人员但是没有做流程
            }
            // Example: NODEVALUE '3,5' and history user 7 give ',3,5,7,'. Splitting on commas
            // yields empty first and last entries, which the loop skips, so three notices are
            // built.
            userIds = userIds + ",";
            //跳转工单详情.
            string urlgotoDetail = "/caseMange/casedetail/" + CaseNo + "," + EventCode + "," + FlowName + "," + NodeName + "/0/nocheckmenu";
            // Each recipient gets one insert into CIV_系统通知记录表 that links to the case detail page.
            // The sender name is Undertakeman, or the FLOW_USERS name found by UserID when
            // Undertakeman is empty.
            ArrayList list = new ArrayList();
            //发送消息
            for (int i = 0; i < userIds.Split(new char[] { ',' }).Length; i++)
            {
                if (userIds.Split(new char[] { ',' })[i] != "")
                {
                    string strMsg = string.Format(@"insert into CIV_系统通知记录表(通知类型,通知内容,通知时间,发送人,发送人名称,接收人,是否有效,通知详情) values('流程结案提醒',
                                '{0}该流程已经结案，请知悉!','{1}','{2}','{3}','{4}','1','{5}')", Quote(CaseNo), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                    UserID, Quote(Undertakeman), Quote(userIds.Split(new char[] { ',' })[i]), Quote(urlgotoDetail));
                    list.Add(strMsg);
                }
            }
            // All collected inserts go to ExecuteTransation in one call rather than being executed
            // one by one.
            CityServer.Lawer.DataBaseHelper.ExecuteTransation(list);
        }
        //结案后需要修改未结时间等相关信息
        public override void AfterSaveFlowNodeData(FlowInfoPostParam param)
        {
            CaseInfo caseInfo = param.caseInfo;
            //流程名称
            string flowName = caseInfo.FlowName;
            //工单号
            string caseNo = Quote(caseInfo.CaseNo);
            //节点名称
            string nodeName = caseInfo.NodeName; ;
            //承办人ID
            int userId = param.caseInfo.UserID;
            //维修工单领导结案的处理
            if (flowName == "维修工单流程" && nodeName == "分管领导审批")
            {
                //取出表单上审批意见
                string approvalOpinion = "";
                // The approval text is taken from the first form field whose name contains 审批意见.
                // If that field is empty or absent, the method returns and the step stays open.
                for (int i = 0; i < param.flowNodeMeta.Values.Count; i++)
                {
                    if (param.flowNodeMeta.Values[i].FieldName.Contains("审批意见"))
                    {
                        approvalOpinion = param.flowNodeMeta.Values[i].FieldValue;
                        break;
                    }

                }
                //如果审批意见的内容为空的话,则不结案
                if (string.IsNullOrEmpty(approvalOpinion))
                {
                    return;
                }
                // To close the step, the LANDFLOWGLOB row located through this user's pending
                // FLOWDOINGCASE row is set to 现状标志 = 1 with the finish time. Only after that is
                // the pending row deleted. In the reverse order, the update's subquery would find
                // no row. A log entry is written only when the delete removed something.
                string endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                //更新流程活动全局表
                CityServer.Lawer.DataBaseHelper
                    .ExecuteNonQuery($@"update LANDFLOWGLOB set 现状标志 = 1,办结时间 = '{endTime}' where ID0 = (select top 1 ID0 from FLOWDOINGCASE where 流程名称 = '{flowName}' and 活动名称 = '{nodeName}' and 案件编号 = '{caseNo}' and 承办人ID = '{userId}')");
                //删除表单页面保存的信息
                if (CityServer.Lawer.DataBaseHelper
                   .ExecuteNonQuery($"delete  FLOWDOINGCASE  where ID0 = (select top 1 ID0 from FLOWDOINGCASE where 流程名称 = '{flowName}' and 活动名称 = '{nodeName}' and 案件编号 = '{caseNo}' and 承办人ID = '{userId}')") > 0)
                {
                    //记录日志
                    LogManager.Logger.Append(DateTime.Now, "删除保存信息的领导审批工单", "AfterSaveFlowNodeData", 1, "成功", Newtonsoft.Json.JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                }
            }
        }
        //自定义编码
        public override bool CreateCustormEventNo(EventInfoPostParam param, out string eventCode, out string errMsg)
        {


            // Both out values start empty. An event name other than the two handled here returns
            // false with no message.
            eventCode = "";
            errMsg = "";
            //事件名称
            string eventName = param.EventName;

            if (eventName == "工程立项")
            {
                // A 工程立项 number is the month prefix yyyyMM, a sequence of at least three digits, a
                // '-', and the suffix that 工程立项编码后缀 lists for the form's 施工单位 value.
                LogManager.Logger.Append(DateTime.Now, "进行工程立项自定义事件编号", "CreateCustormEventNo", 1, "开始", Newtonsoft.Json.JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                string result = DateTime.Now.ToString("yyyyMM");
                List<CityWorkFlow.Entity.DataDict> dataCode = CityWorkFlow.Module.WorkFlowSupport.getDataDict("工程立项编码后缀");
                FlowNodeMeta flowNodeMeta = param.DataParam.flowNodeMeta;
                string jzvalue = "";
                string suffic = "";
                // If the 施工单位 field is missing, or its value has no dictionary entry, the method
                // returns false with errMsg set.
                TableValue tableValue = flowNodeMeta.Values.Find(e => e.FieldName == "施工单位");
                if (tableValue == null)
                {
                    errMsg = "未在工程立项中配置施工单位字段";
                    return false;
                }
                else
                {
                    jzvalue = tableValue.FieldValue;
                }
                CityWorkFlow.Entity.DataDict datacollection = dataCode.Find(e => e.NODENAME == jzvalue);
                if (datacollection == null)
                {
                    errMsg = "请联系管理员配置工程立项上报编码";
                    return false;
                }
                else
                {
                    suffic = datacollection.NODEVALUE;

                }
                //判断是否已经有此月的事件编号了
                //获取当前时候和下月月初的时间
                //开始时间
                string dateStart = DateTime.Now.ToString("yyyy-MM") + "-01 00:00:00";
                // The search window runs from the first day of this month to the first day of the
                // next. AddMonths carries December into January of the following year, and both
                // bounds are exclusive.
                DateTime dt = Convert.ToDateTime(dateStart);
                //结束时间
                string dateEnd = dt.AddMonths(1).ToString("yyyy-MM") + "-01 00:00:00";



                // This finds the highest number this month that starts with the month prefix,
                // skipping rows flagged 是否删除 = '1'. All 施工单位 suffixes therefore share one
                // sequence.
                string sum = CityServer.Lawer.DBTool.ToString(CityServer.Lawer.DataBaseHelper
                    .ExecuteScalar("select max(事件编号) as sum from 工程立项申请表  where (是否删除 is NULL or 是否删除 <> '1') and 上报时间< '" + dateEnd + @"'
                        and 上报时间 > '" + dateStart + $"' and 事件编号 like '{result}%' "));



                if (!string.IsNullOrWhiteSpace(sum))
                {
                    //本月存在最大的编号,将编号加一加到月份的后面,返回
                    sum = sum.Replace(result, "");
                    // Example: with prefix P and a maximum of 'P007-X', removing P leaves '007-X'.
                    // The part before '-' is '007', so the new number is P008, then '-', then the
                    // suffix.
                    sum = sum.Split('-')[0];//防止管网运维部的编号影响
                    int sumnumber = int.Parse(sum) + 1;
                    // D3 pads the sequence to at least three digits: 8 becomes 008, while 1000
                    // stays 1000.
                    result += $"{sumnumber:D3}";
                    result = result + "-" + suffic;//统一加上施工单位编码


                }
                else
                {
                    // When no number exists yet this month, the sequence starts at 001.
                    result = result + "001-" + suffic;//统一加上施工单位编码
                }
                eventCode = result;
                LogManager.Logger.Append(DateTime.Now, "进行工程立项自定义事件编号", "CreateCustormEventNo", 1, "开始", Newtonsoft.Json.JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return true;
            }
            else if (eventName == "管网运维部派单")
            {
                // 管网运维部派单 follows the same pattern, but the suffix comes from the 接收部门 field and
                // uses the same 工程立项编码后缀 dictionary.
                LogManager.Logger.Append(DateTime.Now, "进行管网运维部派单自定义事件编号", "CreateCustormEventNo", 1, "开始", Newtonsoft.Json.JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                string result = DateTime.Now.ToString("yyyyMM");
                List<CityWorkFlow.Entity.DataDict> dataCode = CityWorkFlow.Module.WorkFlowSupport.getDataDict("工程立项编码后缀");
                FlowNodeMeta flowNodeMeta = param.DataParam.flowNodeMeta;
                string jzvalue = "";
                string suffic = "";
                TableValue tableValue = flowNodeMeta.Values.Find(e => e.FieldName == "接收部门");
                if (tableValue == null)
                {
                    errMsg = "未在管网运维部上报中配置接收部门字段";
                    return false;
                }
                else
                {
                    jzvalue = tableValue.FieldValue;
                }
                CityWorkFlow.Entity.DataDict datacollection = dataCode.Find(e => e.NODENAME == jzvalue);
                if (datacollection == null)
                {
                    errMsg = "请联系管理员配置工程立项上报编码";
                    return false;
                }
                else
                {
                    suffic = datacollection.NODEVALUE;

                }
                //判断是否已经有此月的事件编号了
                //获取当前时候和下月月初的时间
                //开始时间
                string dateStart = DateTime.Now.ToString("yyyy-MM") + "-01 00:00:00";
                DateTime dt = Convert.ToDateTime(dateStart);
                //结束时间
                string dateEnd = dt.AddMonths(1).ToString("yyyy-MM") + "-01 00:00:00";



                // This query matches numbers that end in the department suffix rather than ones
                // that start with the month prefix, so each receiving department keeps its own
                // monthly sequence.
                string sum = CityServer.Lawer.DBTool.ToString(CityServer.Lawer.DataBaseHelper
                    .ExecuteScalar("select max(事件编号) as sum from 管网运维部派单信息表  where (是否删除 is NULL or 是否删除 <> '1') and 上报时间< '" + dateEnd + @"'
                        and 上报时间 > '" + dateStart + $"' and 事件编号 like '%{Quote(suffic)}' "));



                if (!string.IsNullOrWhiteSpace(sum))
                {
                    //本月存在最大的编号,将编号加一加到月份的后面,返回
                    sum = sum.Replace(result, "");
                    // Removing the month prefix and cutting at the first '-' leaves only the
                    // sequence digits for int.Parse.
                    sum = sum.Split('-')[0];//防止与工程部的编号影响
                    int sumnumber = int.Parse(sum) + 1;
                    result += $"{sumnumber:D3}";//确保格式为001,002,003,004,005.....
                    result = result + "-" + suffic;//统一加上抢修部门的后缀
                }
                else
                {
                    result = result + "001-" + suffic;//统一加上抢修部门的后缀
                }
                eventCode = result;
                LogManager.Logger.Append(DateTime.Now, "进行管网运维部派单自定义事件编号", "CreateCustormEventNo", 1, "成功", Newtonsoft.Json.JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a SQL string literal: O'Neil becomes
        /// O''Neil. A null value passes through as null.
        /// </summary>
        private static string Quote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Brackets each dot-separated part of a table name, so 'dbo.Table' becomes
        /// '[dbo].[Table]'. Outer brackets are stripped first and any ] left inside is doubled. A
        /// null or empty name is returned unchanged.
        /// </summary>
        private static string QuoteTableName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            return string.Join(".", name.Split('.').Select(part => "[" + part.Trim('[', ']').Replace("]", "]]") + "]"));
        }

    }
}
