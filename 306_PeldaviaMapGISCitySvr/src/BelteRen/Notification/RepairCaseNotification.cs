/*
 * Fills a badge tip for one user from a stored procedure result: the count becomes the number of
 * returned rows, and each row's ID0 value is appended to the tip's ID list.
 */
using System;
using Robot;
using System.Data;
using System.Data.Common;

namespace BelteRen.Notification
{
    /// <summary>
    /// 事件流程，通知角标接口
    /// </summary>
    public class RepairCaseNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string erro = "";
            DbParameter p1 = DatabaseHelper.Instance.Oper.GetIntDbParameter("UserID");
            p1.Value = userID;

            DataSet ds = DatabaseHelper.Instance.ParameterExecuteDataSet("CIV_PROC_DOING_CASE", new DbParameter[] { p1 }, CommandType.StoredProcedure, out erro);
            if (!string.IsNullOrEmpty(erro))
            {
                throw new Exception(erro);
            }
            // The count is set before the loop and bounds it, so the count and the number of IDs
            // added agree; IDs already in the list are kept.
            tip.Count = ds.Tables[0].Rows.Count;
            for (int i = 0; i < tip.Count; i++)
            {
                string uid = ds.Tables[0].Rows[i]["ID0"].ToString();//案件主键
                tip.UidList.Add(uid);
            }
            return true;
        }
    }
}
