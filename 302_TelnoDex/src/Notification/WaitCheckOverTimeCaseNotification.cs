/*
 * Counts delay requests in state "已申请" whose applicant station matches one of the user's stations,
 * read with a scalar count(*). Any exception returns false.
 */
using EngineNetComm;
using MelveTec.WorkFlowDotNet;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelnoDex.Notification
{
    /// <summary>
    /// 待审核的延期申请工单
    /// </summary>
    public class WaitCheckOverTimeCaseNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            try
            {
                string sql = @"select count(*) from [工单延期申请表] 
                               where [延期状态]='已申请'";
                var station = WorkFlowManageOper.GetStation(userID.ToString(), "", "");
                // A null result or an empty station list adds no station filter, so every "已申请"
                // request is counted.
                if (station != null)
                {
                    List<string> where = new List<string>();
                    foreach (var item in station.getMe)
                    {
                        where.Add(" [申请人站点] like '" + item?.Replace("'", "''") + "' ");
                    }
                    if (where.Count > 0)
                    {
                        sql = sql + " and ( " + string.Join(" or ", where) + " )";
                    }
                }
                // The scalar count(*) is converted with DBTool.ToInt and becomes the badge count.
                int count = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql));
                tip.Count = count;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
