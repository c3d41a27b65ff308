/*
 * Hooks case-flow and patrol events by overriding CaseManagerInjection, and keeps all of its state
 * in database tables reached through DataBaseHelper. Before a case leaves the upload node of the
 * engineering flow, it checks the handover targets. On hand-back from one of three parallel nodes,
 * it requires all three to be active and then clears the sibling and history rows. Before some
 * maintenance feedback it rejects positions more than 50 units from the device, and it flips a
 * ledger's device status to abnormal on hazard report and back to normal when the last open event
 * for that device finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using TelnoDex;
using CityServer.Lawer;

namespace CityServer.BraraNo
{
    public class PatrolInterface : CaseManagerInjection
    {
        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        private static string SqlValue(string value)
        {
            // Doubling each single quote lets the value sit inside a quoted SQL literal, so
            // O'Brien becomes O''Brien; null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 移交人在案件提交（办结、移交、汇总、驳回）前触发，返回false代表阻断提交案件
        /// </summary>
        /// <param name="param"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool BeforeHandover(FlowInfoPostParam param, out string errMsg)
        {
            // flag starts true and each missing department clears it without returning, so every
            // missing message is concatenated into errMsg rather than stopping at the first.
            bool flag = true;
            errMsg = "";
            // 案件在工程管理流程的资料上传节点
            if (param.caseInfo.FlowName == "工程管理流程" 
                && param.caseInfo.NodeName == "资料上传"
                )
            {
                //移交的人检查，移交的人不是包括79（招标）、80（前期审批）、81（合同管理）的话，就是缺少，阻断案件提交
                string undertakeman = param.caseInfo.Undertakeman;
                List<string> existDepList = new List<string>();
                // Undertakeman is a comma-separated list whose entries are read as
                // department/person; the string is split again on every pass.
                for (int i = 0; i < undertakeman.Split(',').Length; i++)
                {
                    string manId = undertakeman.Split(',')[i];
                    // Entries without a slash add nothing; for example "79/12,80/5,u7" collects 79
                    // and 80, so only the 81 check below fails.
                    string depId = manId.Contains("/") ? manId.Split('/')[0] : "";//角色Id为空
                    if (depId != "" && !existDepList.Contains(depId))
                    {
                        existDepList.Add(depId);
                    }
                }
                // Each absent department appends its own message, so missing 80 and 81 yields both
                // texts in one errMsg and returns false.
                if (!existDepList.Contains("79"))
                {
                    errMsg += "请选择【招标管理】节点移交办理人!";
                    flag = false;
                }
                if (!existDepList.Contains("80"))
                {
                    errMsg += "请选择【前期审批管理】节点移交办理人!";
                    flag = false;
                }
                if (!existDepList.Contains("81"))
                {
                    errMsg += "请选择【合同管理】节点移交办理人!";
                    flag = false;
                }
            }
            return flag;
        }
        public override bool BeforeHandback(CaseInfo param, out string errMsg)
        {
            errMsg = "";
            if (param.FlowName == "工程管理流程")
            {
                if (param.NodeName == "合同管理" || param.NodeName == "前期审批管理" ||  param.NodeName == "招标管理")
                {
                    // Counts distinct activity ids among this case's in-progress rows whose node
                    // is one of the three names, joining on flow ID and activity ID so node names
                    // are looked up within the same flow; a count below 3 means at least one of
                    // the three is not in progress.
                    int existNum = DBTool.ToInt(DataBaseHelper.ExecuteScalar(@"select count(distinct A.活动ID) from flowdoingcase A join flownode B
                                on A.流程ID = B.流程ID and A.活动ID = B.活动ID
                                and B.节点名称 in ('合同管理','前期审批管理','招标管理')
                                where A.案件编号 = '" + SqlValue(param.CaseNo) + @"'"));
                    if (existNum < 3)
                    {
                        errMsg = "【合同管理】,【前期审批管理】,【招标管理】必须都处于在办状态，才能回退！";
                        return false;
                    }
                }
            }
            return true;
        }
        public override void AfterHandback(CaseInfo param)
        {
            if (param.FlowName == "工程管理流程")
            {
                if (param.NodeName == "合同管理" || param.NodeName == "前期审批管理" || param.NodeName == "招标管理")
                {
                    // The subquery picks the ID0 values of this case's in-progress rows for the
                    // two sibling nodes, keeping the row of the node being handed back, and those
                    // rows are deleted.
                    DataBaseHelper.ExecuteNonQuery(@"delete from flowdoingcase where ID0 in (select ID0 from flowdoingcase where 案件编号 = '" + SqlValue(param.CaseNo) + @"'
                                and 活动名称 in ('合同管理','前期审批管理','招标管理') and 活动名称 not in ('" + param.NodeName + @"'))");
                    // Removes this case's landflowglob rows marked current (现状标志 = '1') for
                    // activities of all three nodes in the engineering flow, including the node
                    // being handed back.
                    DataBaseHelper.ExecuteNonQuery(@"delete from landflowglob where 案件编号 = '" + SqlValue(param.CaseNo) + @"' and 现状标志 = '1' and 活动ID in (
                            select A.活动ID from flowNode A join FLOWCTRLTBL B
                            on A.流程ID = B.流程ID and A.节点名称 
                            in ('合同管理','前期审批管理','招标管理') and B.流程名称 = '工程管理流程') ");
                }
            }
        }

        /// <summary>
        /// 养护现场反馈前，可以通过传入的表单数据，做一些数据合法性优先检查，返回false则阻断正常的养护反馈流程
        /// </summary>
        /// <param name="data">养护反馈表单提交的数据(可用于判断提交的字段值是否符合业务规则)</param>
        /// <param name="bizName">巡检业务名称(对应你提前添加的巡检业务名)</param>
        /// <param name="accountTable">对应得设备台账表名（对应你提前添加的养护业务名-对应的设备台账表）</param>
        /// <param name="taskTable">巡检的任务表</param>
        /// <param name="feedBackTable">巡检反馈的表名</param>
        /// <param name="taskCode">任务编号</param>
        /// <param name="carePersonID">巡检人编号</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误具体信息</param>
        /// <returns></returns>
        public override bool BeforeMaintenanceFeedback( FeedbackData data, string bizName, string accountTable, string taskTable, string feedBackTable, string taskCode, string carePersonID, out string statusCode, out string errMsg)
        {
            // "0000" is returned whenever every check passes; every blocking path sets "EX1001".
            statusCode = "0000";
            errMsg = "";

            // Every call is logged with the client IP before any check runs, including calls for
            // tables that are not checked.
            CityServer.LogManager.Logger.Append(DateTime.Now, "触发了", "BeforeMaintenanceFeedback", 1, "触发了", "", CityServer.Lawer.DBTool.GetClientIP());

            //只有阀门井养护、调压设备养护、波纹补偿器养护、窨井养护、桥管养护五个业务要判断反馈位置和设备坐标差距超50米的情况，下面逻辑是判断反馈字段、设备字段

            if (feedBackTable == "阀门井养护反馈表" || feedBackTable == "调压设备养护反馈表" || feedBackTable == "波纹补偿器养护反馈表" || feedBackTable == "窨井养护反馈表" || feedBackTable == "桥管养护反馈表")
            {
                string feedDeviceLocation = "";//从反馈字段取反馈位置
                // When several form fields share the name, the last one wins; no match leaves the
                // empty string, which blocks the feedback just below.
                foreach (var value in data.DataParam.flowNodeMeta.Values)
                {
                    if (value.FieldName == "反馈坐标")
                    {
                        feedDeviceLocation = value.FieldValue;
                    }
                }
                //检查反馈坐标是否有值
                if (feedDeviceLocation == "")
                {
                    statusCode = "EX1001";
                    errMsg = "请配置反馈坐标!";
                    return false;
                }

                //从设备台账取设备坐标
                DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable("select t.坐标位置 from " + accountTable + " t left join " + taskTable + " t1 on t.ID = t1.计划ID where t1.任务编号 = '" + SqlValue(taskCode) + "'", out errMsg);
                // Either an error text from the helper or an empty result blocks the feedback,
                // with the helper's message appended to the prefix.
                if (!string.IsNullOrWhiteSpace(errMsg)||dt.Rows.Count <= 0)
                {
                    statusCode = "EX1001";
                    errMsg = "获取设备坐标位置失败:" + errMsg;
                    return false;
                }
                string deviceLocation = CityServer.Lawer.DBTool.ToString(  dt.Rows[0]["坐标位置"]);
                if (string.IsNullOrWhiteSpace(deviceLocation))
                {
                    statusCode = "EX1001";
                    errMsg = "设备坐标不能为null或空白字符串！";
                    return false;
                }

                //判断反馈坐标、设备坐标是否在50米范围内。反馈误差超过50米，需要阻拦养护反馈，并作出提示
                double disX = CityServer.Lawer.DBTool.ToDouble(deviceLocation.Split(',')[0]) - CityServer.Lawer.DBTool.ToDouble(feedDeviceLocation.Split(',')[0]);
                double disY = CityServer.Lawer.DBTool.ToDouble(deviceLocation.Split(',')[1]) - CityServer.Lawer.DBTool.ToDouble(feedDeviceLocation.Split(',')[1]);
                if (Math.Sqrt((disX * disX + disY * disY)) > 50)
                {
                    statusCode = "EX1001";
                    errMsg = "请在50米范围内反馈！";
                    return false;
                }
            }


            // Feedback tables outside the five listed skip every check and are accepted.
            return true;
        }


        /// <summary>
        /// For hazard report events, marks the matching device in its ledger as abnormal; the
        /// result is always true, and the early returns only skip the update.
        /// </summary>
        public override bool AfterEventReport(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            bool flag = true;
            statusCode = "0000";
            errMsg = "";
            if(eventName == "养护隐患上报")
            {
                // The event code is matched with LIKE '%…%', so the first row whose code contains
                // it is taken.
                DataRow dr = DataBaseHelper.ExecuteDataTable("select * from "+ eventMainTable + " where 事件编号 like '%" + SqlValue(eventCode) + "%'").Rows[0];
                string taskCode = DBTool.ToString(dr["任务编号"]);
                string GISID = DBTool.ToString(dr["GIS编号"]);
                string bizName = DBTool.ToString(dr["业务名称"]);
                string layerName = DBTool.ToString(dr["GIS图层"]);
                if(string.IsNullOrWhiteSpace(taskCode) || string.IsNullOrWhiteSpace(GISID) || string.IsNullOrWhiteSpace(bizName) || string.IsNullOrWhiteSpace(layerName))
                {
                    return flag;
                }
                // The ledger table comes from the maintenance config by a contains-match on
                // business name, taking one row.
                string carePlanTable = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 设备台账表 from 设备养护配置表 where 业务名称 like '%" + SqlValue(bizName) + "%'"));
                if (string.IsNullOrWhiteSpace(carePlanTable))
                {
                    return flag;
                }
                // When the ledger lacks 设备状态, a varchar(50) column is added first so the update
                // below has a target; errMsg from these calls does not change the result.
                if (!DataBaseHelper.ExistColumn(carePlanTable, "设备状态", out errMsg))
                {
                    DataBaseHelper.InsertColumn(new string[] { carePlanTable }, new string[] { "设备状态" }, new string[] { "varchar(50)" } , out errMsg);
                }
                // The device is identified by both GIS id and GIS layer.
                DataBaseHelper.ExecuteNonQuery("update  " + carePlanTable + " set 设备状态 = '异常' where GIS编号 = '"+ SqlValue(GISID) +"' and  GIS图层 = '"+ SqlValue(layerName) +"'");



            }

            return flag;
        }

        /// <summary>
        /// 养护隐患事件办结之后，恢复设备状态为正常
        /// </summary>
        /// <param name="param"></param>
        public override void AfterFinish(FlowInfoPostParam param)
        {
            string eventName = param.caseInfo.EventName;
            string eventCode = param.caseInfo.EventCode;
            string eventMainTable = param.caseInfo.EventMainTable;
            string errMsg = "";
            if (eventName == "养护隐患上报")
            {
                // Reads the event row the same way as AfterEventReport, through a contains-match
                // on the event code, and uses the first row.
                DataRow dr = DataBaseHelper.ExecuteDataTable("select * from " + eventMainTable + " where 事件编号 like '%" + SqlValue(eventCode) + "%'").Rows[0];
                string taskCode = DBTool.ToString(dr["任务编号"]);
                string GISID = DBTool.ToString(dr["GIS编号"]);
                string bizName = DBTool.ToString(dr["业务名称"]);
                string layerName = DBTool.ToString(dr["GIS图层"]);
                if (!string.IsNullOrWhiteSpace(taskCode) && !string.IsNullOrWhiteSpace(GISID) && !string.IsNullOrWhiteSpace(bizName) &&
                    !string.IsNullOrWhiteSpace(layerName))
                {
                    // If any event for this GIS id is still 处理中 or 待处理, the device stays abnormal;
                    // this count filters on GIS id only, not on layer.
                    if(DataBaseHelper.GetRecordCount("select * from " + eventMainTable + " where GIS编号 = '" + SqlValue(GISID) + "'and (事件状态 = '处理中' or 事件状态 = '待处理')" , out errMsg) > 0)
                    {
                        return;
                    }
                    // Here the business name must match exactly, unlike the contains-match used
                    // when the event was reported.
                    string carePlanTable = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 设备台账表 from 设备养护配置表 where 业务名称 = '" + SqlValue(bizName) + "'"));
                    if (!string.IsNullOrWhiteSpace(carePlanTable))
                    {
                        if(!DataBaseHelper.ExistColumn(carePlanTable, "设备状态", out errMsg))
                        {
                            DataBaseHelper.InsertColumn(new string[] { carePlanTable }, new string[] { "设备状态" }, new string[] { "varchar(50)" }, out errMsg);
                        }
                        // Resets the status to 正常 only after the open-event check above found
                        // nothing pending for this GIS id.
                        DataBaseHelper.ExecuteNonQuery("update " + carePlanTable + " set 设备状态 = '正常' where GIS编号 = '" + SqlValue(GISID) + "' and  GIS图层 = '" + SqlValue(layerName) + "'");
                    }
                }
            }
        }

    }
}
