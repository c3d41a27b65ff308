/*
 * Fills a badge tip for one user by running a stored procedure keyed on the user ID. The tip's
 * count becomes the number of returned rows, and each row's ID0 value is appended to the tip's ID
 * list.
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
    public class NoticeCaseNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string erro = "";
            DbParameter p1 = DatabaseHelper.Instance.Oper.GetIntDbParameter("UserID");
            p1.Value = userID;

            DataSet ds = DatabaseHelper.Instance.ParameterExecuteDataSet("CIV_PROC_TZ_DOING_CASE", new DbParameter[] { p1 }, CommandType.StoredProcedure, out erro);
            // Any error text from the query throws before the tip is touched, so a failed call
            // never leaves a partial count behind.
            if (!string.IsNullOrEmpty(erro))
            {
                throw new Exception(erro);
            }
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
