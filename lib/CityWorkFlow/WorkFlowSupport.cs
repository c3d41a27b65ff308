using System.Collections.Generic;
using System.Data;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet.Entity;

namespace CityWorkFlow.Module
{
    /// <summary>
    /// The workflow helper that CityWorkFlow's modules (and many services) call by this name. No part
    /// holds it; 128's CityServer.WorkflowBase.WorkFlowSupport is the same helper (case creation,
    /// hand-over, hand-back, finish...) and is inherited here. Added: the members 102's
    /// WorkFlowOper and 211's validator use, each joined to what the parts already do
    /// (the Lawer's data dictionary, the engine's case creation, RalveNia's workflow tables).
    /// </summary>
    public class WorkFlowSupport : CityServer.WorkflowBase.WorkFlowSupport
    {
        /// <summary>The value of a node under 通用配置 in SYSDATADICTIONARY, "" when there is none.</summary>
        public static string getDataDictValue(string nodeName)
        {
            return DataBaseUtil.GetCommonDataDictValue(nodeName);
        }

        /// <summary>A new case of the flow for the user, not handed over; its first step.</summary>
        public static MwCaseStep CreateNewCase(int userID, string caseName, int flowID, string option)
        {
            return MelveTec.EgovInterface.Runtime.WFCaseDrivers.CreateNewCase(userID, flowID, null, caseName, "正常", option ?? "");
        }

        /// <summary>Each activity's id with its node name (FLOWNODE).</summary>
        public static Dictionary<string, string> getActiveIdMapWithName()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            DataTable dt = DataBaseHelper.ExecuteDataTable("select 活动ID,节点名称 from FLOWNODE");
            if (dt == null) return dict;
            foreach (DataRow row in dt.Rows)
            {
                string id = row[0].ToString();
                if (!dict.ContainsKey(id)) dict.Add(id, row[1].ToString());
            }
            return dict;
        }

        /// <summary>select {fields} from {table} [where ...] [order by ... asc|desc] on the workflow database.</summary>
        public static DataTable getWorkFlowDataTable(string tableName, string selectFields = "", string orderFields = "", bool isDesc = false, string where = "")
        {
            selectFields = string.IsNullOrWhiteSpace(selectFields) ? "*" : selectFields;
            string sql = string.Format("select {1} from {0} ", tableName, selectFields);
            if (!string.IsNullOrWhiteSpace(where))
                sql = sql + " where " + where;
            if (!string.IsNullOrWhiteSpace(orderFields))
                sql = sql + " order by " + orderFields + (isDesc ? " desc " : " asc ");
            return DataBaseHelper.ExecuteDataTable(sql);
        }
    }
}
