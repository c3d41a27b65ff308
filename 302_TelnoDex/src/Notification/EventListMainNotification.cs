/*
 * Serves the main event-list badge. GetMyNotification counts one user's pending events through
 * EventMethod.GetEventBoxSqlNotify, using filters from the tag and the menu parameters.
 * WriteCacheNotification computes counts for all users. It loads the eligible event types,
 * attaches to each the role names allowed by active flow configurations, and unions the pending
 * events of every event main table. It then counts, per user, the events whose event permission,
 * handling station and flow permission each match one of that user's roles. Finally it zeroes this
 * menu's cached counts and merges the new ones in one batch.
 */
using EngineNetComm;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;

namespace TelnoDex.Notification
{
    public class EventListMainNotification : INewTaskNotification, INewTaskWriteCacheNotification
    {
        /// <summary>
        /// 获取消息提醒
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="tag"></param>
        /// <param name="tip"></param>
        /// <returns></returns>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            #region 计算数量
            string errMsg;
            string sysType = "业务系统";
            string eventType = "";
            //tag = [xmlHttp: TelnoDex.CaseManageLife.GetDoingBoxNotification,sysType=业务系统,eventType=]
            if (tag.Contains("="))
            {
                var dic = DBTool.ResolveTagParams(tag);
                if (dic != null)
                {
                    if (dic.ContainsKey("sysType"))
                    {
                        dic.TryGetValue("sysType", out sysType);
                    }
                    if (dic.ContainsKey("eventType"))
                    {
                        dic.TryGetValue("eventType", out eventType);
                    }
                }
            }
            else
            {
                sysType = tag;
            }

            // Defaults: count for this user only, and count both 待处理 and 待审核.
            bool isSuper = false, isVerify = true;
            if (tip.MenuParamArr != null && tip.MenuParamArr.Length > 0)
            {
                // Each menu parameter is parsed and merged into one dictionary. Two parameters
                // that give the same key make Add throw.
                Dictionary<string, string> allParam = new Dictionary<string, string>(tip.MenuParamArr.Length);
                foreach (var item in tip.MenuParamArr)
                {
                    Dictionary<string, string> dic = DBTool.ResolveTagParams(item);
                    if (dic != null && dic.Count > 0)
                    {
                        foreach (var pair in dic)
                        {
                            allParam.Add(pair.Key, pair.Value);
                        }
                    }
                }

                if (allParam.ContainsKey("isSuper"))
                {
                    // Only the exact value "1" sets isSuper.
                    isSuper = "1".Equals(allParam["isSuper"]);
                }
                if (allParam.ContainsKey("isVerify"))
                {
                    // Only "0" drops 待审核; a missing key or any other value keeps both states.
                    isVerify = !"0".Equals(allParam["isVerify"]);
                }
                // A non-blank 事件名称 parameter replaces the eventType read from the tag.
                if (allParam.ContainsKey("事件名称") && !string.IsNullOrWhiteSpace(allParam["事件名称"]))
                {
                    eventType = allParam["事件名称"];
                }
            }
            // A super user passes an empty user ID instead of their own. With isVerify off the
            // state list is just "待处理".
            string userId = isSuper ? "" : userID.ToString();
            string eventState = isVerify ? "待处理,待审核" : "待处理";
            string strSql = EventMethod.GetEventBoxSqlNotify(userId, sysType, "", eventState, eventType,
                    "", "", "", "", "", "", "");
            int ret = DatabaseHelper.Instance.GetRecordCount(strSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg) || ret < 0)
            {
                return false;
            }
            tip.Count = ret;
            return true;
            #endregion
        }

        /// <summary>
        /// 写缓存
        /// 写入缓存时会读取[工单事件配置表]里的数据，所以在该表发生变化，需要再写缓存。
        /// </summary>
        /// <param name="sysType"></param>
        /// <param name="menuID"></param>
        /// <param name="pMenuName"></param>
        /// <param name="menuName"></param>
        /// <param name="desc"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public bool WriteCacheNotification(string sysType, int menuID, string pMenuName, string menuName, string desc, string tag)
        {
            string strErr;
            // Without the cache table nothing is computed or written.
            if (!DatabaseHelper.Instance.ExistTable("工单用户工单数量缓存表", out strErr))
            {
                return false;
            }

            #region 事件列表
            //①业务系统的事件名称
            //是否已发起，是否上报。详见【事件名称.xmind】
            string sql = @"select 事件名称,事件主表,事件权限,是否发起 
                        from 工单事件配置表
                        where 是否发起 = 0 or 是否发起 = 2";
            // Only event types with 是否发起 0 or 2 are used. If there are none, the method returns
            // false and the existing cache stays as it was.
            DataTable dtEventType = DatabaseHelper.Instance.ExecuteDataTable(sql, out strErr);
            if (dtEventType == null || dtEventType.Rows.Count < 1)
            {
                return false;
            }


            //②业务系统事件流程配置
            sql = @"select distinct t3.事件名称,userRole.机构ID,fg.名称 as 流程权限
                    from FLOWNODE flowNode 
                    join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                    join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                    join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                    join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                    join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 
                    join FLOW_USER_ROLE userRole on purview.机构ID = userRole.机构ID
                    join FLOW_GROUPS fg on fg.机构ID = userRole.机构ID";

            // These conditions are appended to the ON clause of the last join. "业务系统" drops event
            // types whose 事件权限 contains ",工程管理". "工程管理" keeps only types containing "," followed
            // by sysType. Any other tag adds no condition.
            if (!string.IsNullOrWhiteSpace(tag))
            {
                switch (tag)
                {
                    case "业务系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", sysType?.Replace("'", "''"));
                        break;
                }
            }
            // No active flow configuration means no counts, so the method returns false before
            // touching the cache.
            DataTable dtFlowType = DatabaseHelper.Instance.ExecuteDataTable(sql, out strErr);
            if (dtFlowType == null || dtFlowType.Rows.Count < 1)
            {
                return false;
            }
            // Adds to each event type the comma-joined role names from the flow rows with the same
            // event name. For example, rows (X, r1) and (X, r2) give X the value "r1,r2"; a type
            // with no rows gets "".
            dtEventType.Columns.Add(new DataColumn("流程权限"));
            foreach (DataRow row in dtEventType.Rows)
            {
                List<string> la = new List<string>();
                foreach (DataRow rowFlowType in dtFlowType.Rows)
                {
                    if (DBTool.ToString(rowFlowType["事件名称"]) == DBTool.ToString(row["事件名称"]))
                    {
                        la.Add(DBTool.ToString(rowFlowType["流程权限"]));
                    }
                }
                row["流程权限"] = string.Join(",", la.ToArray());
            }
            #endregion


            #region 事件列表 处理站点未归属到部门的，需要再给负责人单独发一次事件
            sql = "";
            // Only the first row that is not skipped starts the query without UNION ALL. If every
            // row is skipped, sql stays empty and no user has events.
            for (int i = 0; i < dtEventType.Rows.Count; i++)
            {
                // Types with a blank 事件权限 or 流程权限 are skipped. Each remaining type adds its main
                // table's pending, undeleted events that have a handling station. 事件主表 is inserted
                // as a table name without quoting.
                if (string.IsNullOrWhiteSpace(dtEventType.Rows[i]["事件权限"].ToString()) || string.IsNullOrWhiteSpace(dtEventType.Rows[i]["流程权限"].ToString()))
                {
                    continue;
                }
                else if (sql != "")
                {
                    sql += string.Format(@" UNION ALL 
                            select 事件编号,事件名称,事件状态,'{0}' as 事件权限,'{1}' as 流程权限,处理站点 as 处理权限 from {2} where 事件状态 in ('待处理','待审核') and 处理站点 is not null and 处理站点 <> '' and (是否删除 is null or 是否删除 = 0)",
                    dtEventType.Rows[i]["事件权限"].ToString().Replace("'", "''"),
                    dtEventType.Rows[i]["流程权限"].ToString().Replace("'", "''"),
                    dtEventType.Rows[i]["事件主表"].ToString());
                }
                else
                {
                    sql += string.Format("select 事件编号,事件名称,事件状态,'{0}' as 事件权限,'{1}' as 流程权限,处理站点 as 处理权限 from {2} where 事件状态 in ('待处理','待审核') and 处理站点 is not null and 处理站点 <> '' and (是否删除 is null or 是否删除 = 0)",
                    dtEventType.Rows[i]["事件权限"].ToString().Replace("'", "''"),
                    dtEventType.Rows[i]["流程权限"].ToString().Replace("'", "''"),
                    dtEventType.Rows[i]["事件主表"].ToString());
                }
            }
            #endregion


            #region 人员表
            // One row per user and role, with the role's name.
            string userSql = @"select t1.用户ID,t2.名称 from dbo.FLOW_USER_ROLE t1,dbo.FLOW_GROUPS t2
                            where t1.机构ID=t2.机构ID";
            #endregion


            #region 计算每个人的事件工单数量
            bool noEvents = sql == "";
            // T1 needs the event permission to contain the role name between commas, T2 needs the
            // handling station to equal a role name, and T3 needs the flow permission to contain a
            // role name anywhere. Joining on event and user keeps only those user/event pairs that
            // satisfy all three, possibly through different roles.
            sql = string.Format(@"select distinct T1.用户ID,T1.事件编号 from
                        (
                        select distinct USER_ROLE_VIEW.用户ID, EVENT_VIEW.* from 
                        ({0}) EVENT_VIEW,
                        ({1}) USER_ROLE_VIEW
                        where EVENT_VIEW.事件权限 like '%,' + USER_ROLE_VIEW.名称 + ',%') T1 
                        join
                        (
                        select distinct USER_ROLE_VIEW.用户ID, EVENT_VIEW.* from 
                        ({0}) EVENT_VIEW,
                        ({1}) USER_ROLE_VIEW
                        where EVENT_VIEW.处理权限 = USER_ROLE_VIEW.名称
                        ) T2 on T1.事件编号 = T2.事件编号 and T1.用户ID = T2.用户ID
                        join 
                        (
                        select distinct USER_ROLE_VIEW.用户ID, EVENT_VIEW.* from 
                        ({0}) EVENT_VIEW,
                        ({1}) USER_ROLE_VIEW
                        where EVENT_VIEW.流程权限 like '%' + USER_ROLE_VIEW.名称 + '%'
                        ) T3 on T1.事件编号 = T3.事件编号 and T1.用户ID = T3.用户ID",
                sql, userSql);

            // Gives one row per user with that user's number of distinct events. Users with no
            // events get no row here; their cached counts are reset to zero before the merges.
            sql = string.Format("select count(*) num,用户ID from ({0}) T group by 用户ID", sql);
            // With no events the query is skipped. The empty table means only the reset runs.
            DataTable dtData = noEvents ? new DataTable() : DatabaseHelper.Instance.ExecuteDataTable(sql, out strErr);
            if (dtData == null || strErr != "")
            {
                return false;
            }
            #endregion


            #region 写入缓存
            // The reset runs first in the batch, so users with no events in the result end at 0.
            sql = "update 工单用户工单数量缓存表 set 当前数量 = 0 where 所属系统 = @SysType and 菜单ID = @MenuID;";
            foreach (DataRow row in dtData.Rows)
            {
                string userName = "";
                try
                {
                    // A failed user lookup skips that user, whose count stays at the 0 from the
                    // reset.
                    userName = CityWorkFlow.Module.WorkFlowSupport.GetUserInfoByUserID(CityServer.Lawer.DBTool.ToInt(row["用户ID"])).UserName;
                }
                catch (Exception) { continue; }
                // The match key is system, menu ID and user only, so an existing row is updated
                // even if the menu names have changed.
                sql += string.Format(@"merge into 工单用户工单数量缓存表 t
                        using 
                        (
                            select '{0}' as 所属系统,'{1}' as 菜单ID,'{2}' as 父菜单名称, '{3}' as 菜单名称,'{4}' as 用户ID,'{5}' as 用户名称,'{6}' as 当前数量,'{7}' as 消息描述
                        ) s on s.所属系统 = t.所属系统 and s.菜单ID = t.菜单ID and s.用户ID = t.用户ID
                        when matched then
                            update set t.所属系统=s.所属系统,t.菜单ID=s.菜单ID,t.父菜单名称=s.父菜单名称,t.菜单名称=s.菜单名称,t.用户ID=s.用户ID,t.用户名称=s.用户名称,t.当前数量=s.当前数量,t.消息描述=s.消息描述
                        when not matched then
                            insert (所属系统,菜单ID,父菜单名称,菜单名称,用户ID,用户名称,当前数量,消息描述) values (s.所属系统,s.菜单ID,s.父菜单名称,s.菜单名称,s.用户ID,s.用户名称,s.当前数量,s.消息描述);",
                    sysType?.Replace("'", "''"),
                    menuID,
                    pMenuName?.Replace("'", "''"),
                    menuName?.Replace("'", "''"),
                    row["用户ID"],
                    userName?.Replace("'", "''"),
                    row["num"].ToString(),
                    desc?.Replace("'", "''"));
            }
            // This is called before the batch runs.
            AldeLia.NewNotificationREST.UpdateMenuTipData(sysType, pMenuName, menuName);
            // @SysType and @MenuID are used only by the leading reset; the merges carry their
            // values as literals.
            int ret = DatabaseHelper.Instance.ExecuteNonQuery(sql, DbPara.New("SysType", sysType), DbPara.New("MenuID", menuID.ToString()));
            // A batch that changes no row is reported as failure.
            if (ret < 1)
            {
                return false;
            }
            return true;
            #endregion
        }
    }
}
