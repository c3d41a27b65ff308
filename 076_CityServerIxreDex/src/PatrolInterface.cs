/*
 * Sends a DingDing task notice to the subcontract team behind a hazard report when the hazard
 * rectification flow is created or handed over at manager confirmation. Both overrides find the
 * team's ddid and project name by joining flow_users to the hazard report table on the team name,
 * keyed by the case's event code. AfterHandover also saves the node data first; AfterCreate only
 * notifies.
 */
using CityServer.Lawer;
using CityServer.IxreDex.DAL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;
namespace CityServer.IxreDex
{
    /// <summary>
    /// 巡检引擎接口类
    /// </summary>
    public class PatrolInterface : CaseManagerInjection
    {
        //流程交接之后
        public override void AfterHandover(FlowInfoPostParam param)
        {
            string flowName = param.caseInfo.FlowName;
            string nodeName = param.caseInfo.NodeName;
            // Contains matches any flow whose name includes "隐患整改流程", while AfterCreate below
            // needs an exact flow name.
            if (flowName.Contains("隐患整改流程")&& nodeName == "项目部经理确认")
            {
                #region 更改负责人节点信息为已处理
                FlowInfoPostParam param1 = new FlowInfoPostParam();
                param1.caseInfo = param.caseInfo;
                param1.flowNodeMeta.Values = new List<TableValue>();
                // Saves the node with an empty "整改说明" value; the info and caseId outputs are not
                // used.
                param1.flowNodeMeta.Values.Add(new TableValue("整改说明", ""));
                string info = "";
                string caseId = "";
                FlowConfigOper oper = new FlowConfigOper();
                oper.SaveFlowNodeData(param1, out info, out caseId);
                #endregion
                //获取施工队伍
                string eventCode = (param.caseInfo.EventCode ?? "").Replace("'", "''");
                string getStruName = $"select A.ddid,B.工程名称 from flow_users A join 隐患上报事件表 B on A.名称= B.劳务分包队伍 where B.事件编号 = '{eventCode}'";
                DataTable dt = DataBaseHelper.ExecuteDataTable(getStruName);
                // With no matching team no notice is sent; if several rows match, only the first
                // is used.
                if (dt == null || dt.Rows.Count < 1) { return; }
                string ddid = DBTool.ToString(dt.Rows[0]["ddid"]);
                string gcmc = DBTool.ToString(dt.Rows[0]["工程名称"]);
                // A team with a blank ddid gets no notice.
                if (string.IsNullOrWhiteSpace(ddid)) { return; }
                DingDingOper dingOper = new DingDingOper();
                dingOper.CreateDDTaskNotice(ddid, gcmc);
            }


        }

        public override void AfterCreate(FlowInfoPostParam param)
        {
            // Same lookup and notice as AfterHandover, without saving node data.
            if (param.caseInfo.FlowName == "隐患整改流程_项目部经理")
            {
                string eventCode = (param.caseInfo.EventCode ?? "").Replace("'", "''");
                string getStruName = $"select A.ddid,B.工程名称 from flow_users A join 隐患上报事件表 B on A.名称= B.劳务分包队伍 where B.事件编号 = '{eventCode}'";
                DataTable dt = DataBaseHelper.ExecuteDataTable(getStruName);
                if (dt == null || dt.Rows.Count < 1) { return; }
                string ddid = DBTool.ToString(dt.Rows[0]["ddid"]);
                string gcmc = DBTool.ToString(dt.Rows[0]["工程名称"]);
                if (string.IsNullOrWhiteSpace(ddid)) { return; }
                DingDingOper dingOper = new DingDingOper();
                dingOper.CreateDDTaskNotice(ddid, gcmc);
            }
        }
    }
}
