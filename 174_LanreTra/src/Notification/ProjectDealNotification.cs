/*
 * Works like CaseDealNotification but passes a comma-separated list of five names as the sixth
 * argument to GetDoingBoxSql2; an error message or a negative count returns false and leaves tip
 * unchanged, otherwise the count goes into tip.Count.
 */
using System;
using CityWorkFlow;
using MelveTec.Security;
using Robot;
using TelnoDex;

namespace LanreTra.Notification
{
    public class ProjectDealNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string msg = "";
            string sql = EventMethod.GetDoingBoxSql2(userID.ToString(), "业务系统", "", "", "", "大修技改-营业所,工程管理外来资金,工程管理管网建设,工程管理设备采购,外来资金-营业所", "", "", "", "");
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
