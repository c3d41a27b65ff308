/*
 * Counts pending items for a user: it builds a query through EventMethod.GetDoingBoxSql2 for the
 * user and 业务系统, counts the rows into tip.Count, and returns false without touching tip when an
 * error message or a negative count comes back.
 */
using System;
using CityWorkFlow;
using MelveTec.Security;
using TelnoDex;
using Robot;


namespace LanreTra.Notification
{
    public class CaseDealNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string msg = "";
            string sql = EventMethod.GetDoingBoxSql2(userID.ToString(), "业务系统", "", "", "", "", "", "", "", "");
            int count = DatabaseHelper.Instance.GetRecordCount(sql, ref msg);
            if (!String.IsNullOrWhiteSpace(msg) || count < 0)
            {
                return false;
            }
            tip.Count = count;
            return true;
        }
    }
}
