/*
 * Turns a census report-and-dispatch request into a workflow node submission. The request's fields
 * become named values, the login name is resolved to a flow user ID, and the flow configuration
 * layer posts the node. The outcome comes back as a Status, and failures are logged together with
 * the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoDex;
using Robot;
using Newtonsoft.Json;
using CityServer.LogManager;
using CityServer.Lawer;

namespace TordaNia
{
    public class SyncOper
    {

        /// <summary>
        ///  普查上报分派
        /// </summary>
        public static Status SyncPcAssignInfo(PcAssignInfo param, string loginName, string station, string userids)
        {
            string outputParams = "";
            string errMsg = "";
            Status StatusValue = new Status();
            // Each TableValue pairs a fixed field name with the matching property of param, and
            // all of them go into the node's values.
            List<TableValue> values = new List<TableValue>();
            values.Add(new TableValue("上报站点", param.station));
            values.Add(new TableValue("上报人部门", param.dept));
            values.Add(new TableValue("上报人名称", param.reportor));
            values.Add(new TableValue("上报时间", param.reportTime));
            values.Add(new TableValue("GIS图层", param.gisLayer));
            values.Add(new TableValue("设施故障地址", param.address));
            values.Add(new TableValue("设施类别", param.type));
            values.Add(new TableValue("维护内容", param.whContent));
            values.Add(new TableValue("事件内容", param.eventContent));
            values.Add(new TableValue("处结时限", param.timely));
            values.Add(new TableValue("派工时间", param.assignTime));
            values.Add(new TableValue("联系人", param.liaison));
            values.Add(new TableValue("联系电话", param.tel));
            values.Add(new TableValue("派工人", param.assignPerson));
            values.Add(new TableValue("信息来源", param.source));
            values.Add(new TableValue("处理站点", param.dealStation));
            values.Add(new TableValue("备注", param.remark));
            values.Add(new TableValue("设备选择", param.equipChoose));
            values.Add(new TableValue("GIS编号", param.GisNo));
            values.Add(new TableValue("现场图片", param.pic));
            values.Add(new TableValue("坐标位置", param.xy));
            values.Add(new TableValue("设施编号", param.facilitiesNo));
            values.Add(new TableValue("设施口径", param.facilitiesCaliber));

            // Single quotes are doubled so the login name stays inside the SQL string literal, and
            // a null login becomes an empty string.
            string sql = "select [用户ID] from [FLOW_USERS] where [工号]='" + (loginName ?? "").Replace("'", "''") + "'";
            int userId = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));

            FlowInfoPostParam flowInfoPostParam = new FlowInfoPostParam();
            // The business code, main table, flow name and event name together pick the workflow
            // that this node is posted into.
            flowInfoPostParam.caseInfo.BizCode = "FS";//项目编码
            flowInfoPostParam.caseInfo.EventMainTable = "附属设施事件表";
            flowInfoPostParam.caseInfo.FlowName = "附属设施处理流程";//流程名称
            flowInfoPostParam.caseInfo.EventName = "附属设施维护";//事件名称
            flowInfoPostParam.caseInfo.IsCreate = 2;//是否启动流程
            flowInfoPostParam.caseInfo.UserID = userId;
            flowInfoPostParam.caseInfo.NodeName = "派单";
            flowInfoPostParam.caseInfo.Station = station;
            // userids is passed on unchanged as the handlers of the next node.
            flowInfoPostParam.caseInfo.Undertakeman = userids;//下一个节点的处理人
            flowInfoPostParam.flowNodeMeta.Values.AddRange(values);

            // This call sets both outputParams and errMsg, so any message left in errMsg by the
            // user lookup is replaced here.
            new FlowConfigOper().PostFlowNodeData(flowInfoPostParam, out outputParams, out errMsg);

            StatusValue.errMsg = errMsg;
            StatusValue.statusCode = outputParams;
            // Any non-empty message replaces the returned code with "1000" and logs the error, the
            // request serialized as JSON and the client IP.
            if (errMsg != "")
            {
                StatusValue.statusCode = "1000";
                Logger.Append(DateTime.Now, "pcAassign", "CityServer.RenmeVex.dll", 2, "普查上报分派", "错误：" + errMsg + "分派内容：" + JsonConvert.SerializeObject(param), DBTool.GetClientIP());
                return StatusValue;
            }

            else
            {
                // On success the status code is whatever outputParams the post returned.
                return StatusValue;
            }
        }




    }
}
