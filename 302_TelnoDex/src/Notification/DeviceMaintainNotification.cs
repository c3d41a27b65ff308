/*
 * Counts maintenance tasks with status "已分派" in which the user is one of the listed maintainers.
 * The tag is the system type. A config row gives the account and task table names, and tasks are
 * joined to the account table on 计划ID. Any exception returns false.
 */
using EngineNetComm;
using Robot;
using System;
using System.Data;

namespace TelnoDex.Notification
{
    /// <summary>
    /// 设备养护-养护任务统计
    /// </summary>
    class DeviceMaintainNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            try
            {
                string sysType = tag;
                // A blank tag returns false before any lookup.
                if (string.IsNullOrWhiteSpace(sysType))
                {
                    return false;
                }
                string errMsg = "";
                string strSQLFilter = "";
                //获取设备台账表配置
                DataRow configRow = EquipmentMaintenance.GetEquipmentAccountConfigInfo(
                    userID.ToString(), sysType, "", "", out errMsg, out strSQLFilter);
                if (configRow == null)
                {
                    return false;
                }
                // Both table names come from the config row and are put into the SQL text as they
                // are.
                string equipmentAccountTableName = configRow["设备台账表"].ToString();
                string equipmentTaskTableName = Convert.ToString(configRow["设备任务表"]);
                string sql = "select {0}.* from {0} join {1} on {0}.计划ID={1}.ID where 1=1";
                sql = string.Format(sql, equipmentTaskTableName, equipmentAccountTableName);
                string sUserName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(
                    "SELECT 名称 FROM FLOW_USERS WHERE 用户ID=" + userID));
                // Wrapping both the list and the name in commas matches whole names only. For the
                // list "ab,c", the pattern ",c," matches but ",a," does not.
                sql += string.Format(" and (','+{0}.任务养护人+',') LIKE '%,{1},%'", equipmentTaskTableName, sUserName.Replace("'", "''"));
                sql += string.Format(" and {0}.审核状态 = '已分派'", equipmentTaskTableName);
                // strSQLFilter receives the error text here, and that text is not checked.
                tip.Count = DatabaseHelper.Instance.GetRecordCount(sql, out strSQLFilter);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
