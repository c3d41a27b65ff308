/*
 * Overrides CaseManagerInjection lifecycle callbacks to add behaviour for particular event names,
 * tables, flows and nodes. After a case is created, it writes handler display names into the
 * event's main table. After a third-party construction report, it closes the event directly. When
 * a daily-dispatch node is posted, it finds the existing work order to post against. It also
 * redirects hand-back at the repair flow's processing node. The two Custom hooks fall back to the
 * base class otherwise, and EscapeSql and QuoteName build the literal and table-name parts of
 * every SQL string here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;
using CityServer.Lawer;

namespace CityServer.MelraVel
{
    /// <summary>
    /// 巡检自定义接口
    /// </summary>
    public class PatrolInterface : CaseManagerInjection
    {
        /// <summary>
        /// 创建后
        /// </summary>
        /// <param name="param"></param>
        public override void AfterCreate(FlowInfoPostParam param)
        {
            string errMsg = "";
            //如果是日常派单或者事件上报，那么就保存维修人员姓名
            if (param.caseInfo.EventName.Equals("日常派单") || param.caseInfo.EventName.Equals("事件上报"))
            {
                List<string> names = new List<string>();
                // Undertakeman is a comma-separated list and each entry must contain a '/'; the
                // second '/'-separated segment is taken as the user ID, and an entry without '/'
                // throws IndexOutOfRangeException. Example: "A/u1,B/u2" becomes the IN list
                // 'u1','u2'.
                string sqlStr = string.Format("select 名称 from FLOW_USERS where 用户ID in ({0})",
                    string.Join(",", param.caseInfo.Undertakeman.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a.Split('/')[1])))));

                DataTable dt = DataBaseHelper.ExecuteDataTable(sqlStr, out errMsg);
                foreach (DataRow dr in dt.Rows)
                {
                    names.Add(DBTool.ToString(dr["名称"]));
                }
                //更新维修人员
                DataBaseHelper.ExecuteNonQuery("update " + QuoteName(param.caseInfo.EventMainTable) + " set 维修人员='" + EscapeSql(string.Join(",", names.Distinct().ToArray())) + "' where 事件编号='"
                    + EscapeSql(param.caseInfo.EventCode) + "'");
            }

        }

        /// <summary>
        /// 事件上报之后执行的内部方法
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="eventMainTable"></param>
        /// <param name="eventCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool AfterEventReport(string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            //第三方施工上报结案
            if (eventName == "第三方施工上报")
            {
                try
                {
                    DataBaseHelper.ExecuteNonQuery(string.Format("update {0} set 事件状态='直接关闭' where 事件编号='{1}'",
                    QuoteName(eventMainTable), EscapeSql(eventCode)));
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                }
                // Only an exception sets errMsg, so false is returned solely when the update
                // threw, and statusCode still reads "0000" in that case.
                if (errMsg != "")
                {
                    return false;
                }
            }

            return true;
        }


        public override bool CustomPostFlowNodeData(FlowInfoPostParam param, out string statusCode, out string errMsg)
        {
            //日常安排
            if (param.caseInfo.EventMainTable == "日常派单信息表" && FlowMethod.GetFlowNodeType(param.caseInfo.FlowName, param.caseInfo.NodeName) == 1
                && String.IsNullOrWhiteSpace(param.caseInfo.CaseNo))
            {
                var faultClearSql = @"select T.[工单编号] from [工单流程状态表] T 
                                      join flowdoingcase T1 on T.工单编号=T1.案件编号
                                      where T.事件编号='" + EscapeSql(param.caseInfo.EventCode) + "'";
                // The join with flowdoingcase keeps only work orders also present there;
                // ExecuteScalar takes the first row's 工单编号.
                string caseNo = DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(faultClearSql));
                if (!string.IsNullOrWhiteSpace(caseNo))
                {
                    param.caseInfo.CaseNo = caseNo;

                    // With CaseNo filled in, posting proceeds against the found work order;
                    // statusCode and errMsg come from this call, and true tells the caller the
                    // post was handled here.
                    new FlowConfigOper().PostFlowNodeData(param, out statusCode, out errMsg);
                    return true;
                }
            }
            return base.CustomPostFlowNodeData(param, out statusCode, out errMsg);

        }
        public override bool CustomCaseHandBack(CaseInfo caseInfo, out string errMsg)
        {
            if (caseInfo.EventName == "事件上报" && caseInfo.FlowName == "维修处理流程" && caseInfo.NodeName == "处理")
            {
                // The string returned by CaseHandBack becomes errMsg, and true signals the
                // hand-back was handled here rather than by the base class.
                errMsg = WorkFlowManageOper.CaseHandBack(caseInfo, false);
                return true;
            }
            return base.CustomCaseHandBack(caseInfo, out errMsg);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps the value inside a '...' literal: it's becomes
            // it''s. Null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 以方括号引用表名
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string QuoteName(string name)
        {
            if (name == null)
            {
                return null;
            }
            string trimmed = name.Trim();
            // An already-bracketed name is unwrapped and its doubled ]] restored first, so quoting
            // twice does not nest: [a]]b] becomes a]b and then [a]]b] again; a lone '[' is too
            // short to unwrap and becomes [[].
            if (trimmed.Length > 1 && trimmed.StartsWith("[") && trimmed.EndsWith("]"))
            {
                trimmed = trimmed.Substring(1, trimmed.Length - 2).Replace("]]", "]");
            }
            return "[" + trimmed.Replace("]", "]]") + "]";
        }
    }

}
