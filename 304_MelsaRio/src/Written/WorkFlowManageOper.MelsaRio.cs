using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer;
using MelsaRio;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;

namespace TelnoDex
{
    /// <summary>
    /// The members of the case flow that 304's service calls and 302 does not hold: the return and
    /// postponement requests (工单退单申请表, 工单延期申请表, which 304's ApplyInfoOper lists and approves),
    /// the nodes a case may go back to and the going back (WorkFlowSupport.WFCaseHandBack2 through
    /// CaseHandBack). The hotline system's and the city bureau's exchanges, the data fixes and the
    /// street-level return name nothing in the tree that they read or write: they answer 501.
    /// </summary>
    public partial class WorkFlowManageOper
    {
        static WebFaultException Pending(string why)
        {
            // why: what the tree does not show (README's 304 row).
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public static TreeNodeSerializable GetHandoverTree(long stepID, long direction, string station, CaseInfo caseInfo, out string errMsg)
        {
            return GetHandoverTree(stepID, direction, station, out errMsg);
        }

        public string CodeConvertInfo(string startTime, string endTime)
        {
            throw Pending("热线系统的工单代码转换未实现：其服务的消息与数据类型不在代码中");
        }

        public string FetchHotCaseFile(string hotCase, string beginTime)
        {
            throw Pending("热线系统的督办文件拉取未实现：其服务的消息与数据类型不在代码中");
        }

        public string PostFlowNodeHandoverData(string caseNO, string options, out string statusCode, out string errMsg)
        {
            throw Pending("市局接口的流转数据传送未实现：代码未给出其地址与报文");
        }

        public string HotlineApplyDelayInfo(string eventMainTable, string eventCode, string opinion, string delayTo, string applyMan, out string statusCode, out string errMsg)
        {
            throw Pending("热线工单受理时限的延长未实现：代码未给出热线时限的存放处");
        }

        public static string FixSyncData()
        {
            throw Pending("同步数据修正未实现：代码未给出其读写的数据");
        }

        public static string FixDoingData()
        {
            throw Pending("在办数据修正未实现：代码未给出其读写的数据");
        }

        public static Status Back2JDY(FlowInfoPostParam param)
        {
            throw Pending("回退至街道待办箱未实现：代码未给出街道级的节点");
        }

        public List<AreaAdministratorAccept> GetAreaAdministratorAcceptCaseInfo(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            throw Pending("区级管理员签收情况未实现：代码未给出区级管理员与签收的记录");
        }

        /// <summary>A work order's return request, waiting for its review (ApplyInfoOper.AgreeApplyBackInfo).</summary>
        public string ApplyBackInfo(string caseNo, string applyMan, string applyReason, out string statusCode, out string errMsg)
        {
            return AddApply("insert into 工单退单申请表 (工单编号,申请人,申请原因,申请日期) values (@caseNo,@applyMan,@applyReason,@now)",
                caseNo, applyMan, applyReason, null, out statusCode, out errMsg);
        }

        /// <summary>A work order's postponement request to dealyTo, waiting for its review (ApplyInfoOper.AgreeApplyPostponeInfo).</summary>
        public string ApplyPostponeInfo(string caseNo, string applyMan, string applyReason, string dealyTo, out string statusCode, out string errMsg)
        {
            DateTime delay;
            if (!DateTime.TryParse(dealyTo, out delay))
            {
                statusCode = "1001";
                errMsg = "延期时间无效";
                return "error";
            }
            return AddApply("insert into 工单延期申请表 (工单编号,申请人,申请原因,申请时间,延期时间) values (@caseNo,@applyMan,@applyReason,@now,@delay)",
                caseNo, applyMan, applyReason, delay, out statusCode, out errMsg);
        }

        static string AddApply(string sql, string caseNo, string applyMan, string applyReason, object delay, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            object found = DatabaseHelper.Instance.ExecuteScalar("select count(*) from 工单流程状态表 where 工单编号=@caseNo and (是否结束 is null or 是否结束=0)", out errMsg, NewPara("caseNo", caseNo ?? ""));
            if (DBTool.ToInt(found) < 1)
            {
                statusCode = "1001";
                errMsg = "工单不存在或已办结：" + caseNo;
                return "error";
            }
            int n = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg, NewPara("caseNo", caseNo), NewPara("applyMan", applyMan ?? ""),
                NewPara("applyReason", applyReason ?? ""), NewPara("now", DateTime.Now), NewPara("delay", delay ?? DBNull.Value));
            if (n < 1)
            {
                statusCode = "1004";
                errMsg = "申请保存失败" + errMsg;
                return "error";
            }
            return "";
        }

        /// <summary>The nodes a case has been handled at (its steps no longer current), but the node at hand, each once, the latest first.</summary>
        public List<string> GetRollbackArbitrarilyNodeInfo(string caseNo, string flowName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            List<string> nodes = new List<string>();
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(
                "select n.节点名称, max(l.ID0) as 步骤 from LANDFLOWGLOB l join FLOWNODE n on n.活动ID = l.活动ID join FLOWCTRLTBL f on f.流程ID = l.流程ID " +
                "where l.案件编号 = @caseNo and (@flowName = '' or f.流程名称 = @flowName) and (l.现状标志 is null or l.现状标志 = 0) " +
                "and n.节点名称 not in (select 活动名称 from FLOWDOINGCASE where 案件编号 = @caseNo) group by n.节点名称 order by max(l.ID0) desc",
                out errMsg, NewPara("caseNo", caseNo ?? ""), NewPara("flowName", flowName ?? ""));
            if (dt == null)
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return nodes;
            }
            foreach (DataRow row in dt.Rows)
            {
                nodes.Add(row["节点名称"].ToString());
            }
            if (nodes.Count == 0)
            {
                statusCode = "1001";
                errMsg = "工单无可退回的节点";
            }
            return nodes;
        }

        /// <summary>
        /// The case's step at hand handed back to the node its caseInfo names (BackToNode), one it has
        /// been handled at, as CaseHandBack does: 1 when done, else 0 with why.
        /// </summary>
        public int BackToEveryNodeData(FlowInfoPostParam param, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            CaseInfo caseInfo = param == null ? null : param.caseInfo;
            if (caseInfo == null || string.IsNullOrWhiteSpace(caseInfo.CaseNo) || string.IsNullOrWhiteSpace(caseInfo.BackToNode))
            {
                statusCode = "1001";
                errMsg = "工单编号或退回节点为空";
                return 0;
            }
            errMsg = CaseHandBack(caseInfo, false);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                return 0;
            }
            return 1;
        }
    }
}
