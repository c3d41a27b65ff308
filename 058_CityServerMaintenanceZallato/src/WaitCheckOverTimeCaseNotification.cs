/*
 * Counts pending work-order delay applications for a user's notification tip. The count starts
 * from every application whose status is "applied". It is then narrowed to the user's stations
 * when a station lookup returns any. If the user belongs to a named organisation, it is further
 * limited to order numbers that the organisation handles in the hotline, patrol and leak-detection
 * event tables. The result is written to tip.Count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityWorkFlow.FlowEngine;
using Robot;
using CityServer.Lawer;
using TelnoDex;

namespace CityServer.Maintenance.Zallato
{
    public class WaitCheckOverTimeCaseNotification:INewTaskNotification
    {
        public bool GetMyNotification(int userID,string tag,TipMessage tip)
        {
            try
            {
                string strSql="select count(*) from [工单延期申请表] \r\n                               where [延期状态]='已申请'";
                //获取用户的站点
                Results<string> site = WorkFlowManageOper.GetStation(DBTool.ToString(userID),"","");
                if (site != null)
                {
                    //站点条件
                    List<string> strSite = new List<string>();
                    foreach (string ss in site.getMe)
                    {
                        // Each station becomes a LIKE clause with its quotes doubled, and a null
                        // station becomes an empty pattern.
                        strSite.Add(" [申请人站点] like '"+(ss ?? "").Replace("'", "''")+"' ");
                    }
                    if (strSite.Count>0)
                    {
                        strSql += " and ( "+string.Join(" or ",strSite)+" )";
                    }

                }

                //获取机构名称
                string sqlSite = string.Format(@" select g.名称 from 
                    FLOW_USERS u,FLOW_USER_ROLE r,FLOW_GROUPS g
                    where u.用户ID = r.用户ID
                    and g.机构ID = r.机构ID
                    and g.类型 =1 and u.用户ID={0}",userID);

                string groupName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlSite));//用户机构

                string sqlCode1 = @"select 工单编号 from 热线派单事件表 where 1=1 and (是否删除 is null or 是否删除 <> 1)";
                string sqlCode2 = @"select 工单编号 from 巡线事件上报表 where 1=1  and (是否删除 is null or 是否删除 <> 1)";
                string sqlCode3 = @"select 工单编号 from 检漏事件上报表 where 1=1  and (是否删除 is null or 是否删除 <> 1)";
                //处理部门
                if (!string.IsNullOrEmpty(groupName))
                {
                    sqlCode1 += string.Format(" and 处理部门 ='{0}'", groupName.Replace("'", "''"));
                    sqlCode2 += string.Format(" and 处理部门 ='{0}'", groupName.Replace("'", "''"));
                    sqlCode3 += string.Format(" and 处理部门 ='{0}'", groupName.Replace("'", "''"));
                }
                // Union all keeps duplicate order numbers, which makes no difference inside the IN
                // test below.
                string sqlCode = sqlCode1 + " union all " + sqlCode2 + " union all " + sqlCode3;
                //处理部门
                if (!string.IsNullOrEmpty(groupName))
                {
                    // With no group name this filter is skipped, so the count covers every applied
                    // request in the user's stations.
                    strSql += string.Format(" and 工单编号 in ({0})", sqlCode);
                }
                tip.Count = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(strSql));
                return true;
            }
            catch
            {
                // A failure in any lookup or query returns false and leaves tip.Count unchanged.
                return false;
            }

        }
    }
}
