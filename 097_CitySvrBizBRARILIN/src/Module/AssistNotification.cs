/*
 * Implements INewTaskNotification by counting a user's unhandled assist events. It first decides
 * from the user's organization groups whether the user is regulator (调压) staff, then counts the 状态
 * = 0 rows for that user in the matching event table into tip.Count.
 */
using System;
using System.Linq;

namespace CitySvr_Biz_BRARILIN.Module
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using Robot;
    using PeldaviaLawer;

    public class AssistNotification : INewTaskNotification
    {
        #region 协管办事通知

        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            try
            {
                // The count is reset first, so a failed query or an empty result leaves it at 0.
                tip.Count = 0;
                //查询出我的所有角色信息
                string roleSql = @"select roles.[名称] 
                                 from
                                    (select [名称] from [FLOW_GROUPS] where [机构ID] 
                                    in 
                                        (SELECT [机构ID] FROM [FLOW_USER_ROLE] where [用户ID] = '{0}')) as roles
                                where roles.[名称] like '%调压%'";
                string sql = "select COUNT(*) as count from ";

                //查询是调压人员还是阀门人员
                DataTable roleTab = DatabaseHelper.Instance.ExecuteDataTable(string.Format(roleSql, userID));
                // A user belongs to the regulator group if any group of their organizations has a
                // name containing 调压; without one, the valve event table is counted instead.
                if (roleTab != null && roleTab.Rows.Count > 0)
                {
                    //说明是调压人员
                    sql += string.Format("[调压事件表] where [调压人员ID] = {0} and 状态=0", userID);
                }
                else
                {
                    //说明是阀门人员
                    sql += string.Format("阀门事件表 where [阀门人员ID] = {0} and 状态=0", userID);
                }

                DataTable tab = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (tab != null && tab.Rows.Count > 0)
                {
                    DataRow row = tab.Rows[0];

                    tip.Count = Convert.ToInt32(row["count"]);
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception returns false, and tip.Count stays at 0 unless the count was
                // already set before the failure.
                return false;
            }
        }


        #endregion

    }
}
