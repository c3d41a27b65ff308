/*
 * Supplies counts to the notification framework through two interface members that share no state.
 * GetMyNotification counts one user's in-progress cases that the time-limit check reports as
 * overdue, and writes that number into the TipMessage. WriteCacheNotification counts in-progress
 * cases per handler and stores each count in the 工单用户工单数量缓存表 cache table, after first zeroing the
 * menu's old counts. Both read the same tag format: either key=value pairs or a bare system type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using CityServer.Lawer;
using CityWorkFlow.Module;
using TelnoDex;

namespace CityServer.ZenreNo.Notification
{
    /// <summary>
    /// 超期工单通知
    /// </summary>
    public class OverCaseNotification : INewTaskNotification, INewTaskWriteCacheNotification
    {
        #region INewTaskNotification 成员

        /// <summary>
        /// Returns false when the query reports error text; otherwise it sets tip.Count and returns
        /// true. Filter values are applied in this order: defaults, then the tag, then
        /// tip.MenuParamArr. So a flowName in the menu parameters overrides one from the tag, and
        /// nodeName can only come from the menu parameters.
        /// </summary>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string errMsg = "";
            string sysType = "业务系统";
            string flowName = "";
            string nodeName = "";

            //获取参数
            if (tag.Contains("="))//新的方式（参数键值对方式拼装）
            {
                // Only sysType and flowName are read, and a missing key keeps its default. For
                // example, a tag holding only flowName still filters on 业务系统.
                Dictionary<string, string> tagArr = DBTool.ResolveTagParams(tag);
                if (tagArr != null)
                {
                    if (tagArr.ContainsKey("sysType")) tagArr.TryGetValue("sysType", out sysType);
                    if (tagArr.ContainsKey("flowName")) tagArr.TryGetValue("flowName", out flowName);
                }
            }
            else //老方式 兼容系统巡检、和之前的系统
            {
                // Without any '=', the whole tag is taken as the system type and flowName stays
                // empty unless the menu parameters set it.
                sysType = tag;
            }

            //获取额外的参数条件
            if (tip.MenuParamArr != null)
            {
                foreach (string ps in tip.MenuParamArr)
                {
                    // Each entry is split on '=' and matched on its key; an entry such as
                    // nodeName=X sets nodeName to X, and keys other than flowName and nodeName are
                    // ignored.
                    string[] psAndVal = ps.Split('=');
                    if (psAndVal[0] == "flowName")
                    {
                        flowName = psAndVal[1];
                    }
                    else if (psAndVal[0] == "nodeName")
                    {
                        nodeName = psAndVal[1];
                    }
                }
            }

            // The in-progress list SQL for this user is wrapped so that every row also carries the
            // number of 工单时限记录表 rows whose 工单编号 equals its 案件编号.
            string sql = EventMethod.GetDoingBoxSqlByNodeName(userID.ToString(), sysType.Trim(),
                "", "", "", flowName.Trim(), "", "", "", nodeName, "", "");
            sql = string.Format("select distinct *,(select COUNT(*) from dbo.工单时限记录表 r where T1.案件编号 = r.工单编号) as 时限记录 from ({0}) T1", sql);
            DataTable tmpTb = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            int overCount = 0;
            for (int i = 0; i < tmpTb.Rows.Count; i++)
            {
                DataRow dr = tmpTb.Rows[i];
                string caseNo = DBTool.ToString(dr["案件编号"]);
                string nodeName1 = DBTool.ToString(dr["活动名称"]);
                // Only rows with at least one time-limit record reach OverTimeQuery, which runs
                // once per such row. A first element of "1" counts the row, so a case with no
                // limit records is never counted as overdue.
                if (DBTool.ToInt(dr["时限记录"]) > 0)//存在时限记录
                {
                    //查看是否超期
                    List<string> isReaded = EventMethod.OverTimeQuery(caseNo, nodeName1);
                    if (isReaded[0] == "1")//已超期
                        overCount++;
                }
            }
            // Error text from the query makes the method return false and leaves tip.Count
            // untouched.
            if (!string.IsNullOrWhiteSpace(errMsg) || overCount < 0) return false;
            tip.Count = overCount;
            return true;
        }

        #endregion

        #region INewTaskWriteCacheNotification 成员

        /// <summary>
        /// Refreshes cached per-user counts for one menu. It returns false when the cache table is
        /// absent, the count query fails, or the combined MERGE batch affects fewer than one row.
        /// Handlers whose user lookup throws are skipped.
        /// </summary>
        public bool WriteCacheNotification(string moduleType, int menuID, string pMenuName, string menuName, string desc, string tag)
        {

            //数据库是否存在缓存表
            string errMsg = "";
            // Checking for the table first lets a deployment without the cache table exit before
            // any query or write.
            if (!DatabaseHelper.Instance.ExistTable("工单用户工单数量缓存表", ref errMsg)) return false;


            string sysType = "业务系统";
            string flowName = "";

            //获取参数
            if (tag.Contains("="))//新的方式（参数键值对方式拼装）
            {
                Dictionary<string, string> tagArr = DBTool.ResolveTagParams(tag);
                if (tagArr != null)
                {
                    if (tagArr.ContainsKey("sysType")) tagArr.TryGetValue("sysType", out sysType);
                    if (tagArr.ContainsKey("flowName")) tagArr.TryGetValue("flowName", out flowName);
                }
            }
            else //老方式 兼容系统巡检、和之前的系统
            {
                sysType = tag;
            }

            // The outer query groups the in-progress rows by 承办人ID, so each result row is one
            // handler with that handler's case count in num.
            string sql = EventMethod.GetDoingBoxSql2("", sysType.Trim(),
                   "", "", "", flowName.Trim(), "", "", "", "");
            sql = string.Format("select COUNT(*) num,承办人ID from ({0}) T group by 承办人ID", sql);
            DataTable tmpTb = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // A null table or any error text stops here, before the zeroing step, so the old
            // cached counts stay in place.
            if (tmpTb == null || errMsg != "") return false;


            //写入新数据前先将本类型之前的数量清零
            string delSql = "";
            sql = "";
            // One MERGE statement per handler is appended to a single batch. Each one matches on
            // system, menu ID, parent menu, menu and user ID, so a rerun overwrites the existing
            // row instead of adding a duplicate.
            foreach (DataRow dr in tmpTb.Rows)
            {
                string userName = "";
                try
                {
                    // If the user lookup throws, that handler is skipped, so its cached row keeps
                    // the zero written by the reset below.
                    userName = CityWorkFlow.Module.WorkFlowSupport.GetUserInfoByUserID(DBTool.ToInt(dr["承办人ID"])).UserName;
                }
                catch (System.Exception)
                {
                    continue;
                }

                sql += string.Format(@"merge into 工单用户工单数量缓存表 t
                        using 
                        (
                            select '{0}' as 所属系统,'{1}' as 菜单ID,'{2}' as 父菜单名称, '{3}' as 菜单名称,'{4}' as 用户ID,'{5}' as 用户名称,'{6}' as 当前数量,'{7}' as 消息描述
                        ) s on s.所属系统 = t.所属系统 and s.菜单ID = t.菜单ID and s.父菜单名称=t.父菜单名称 and s.菜单名称=t.菜单名称 and s.用户ID = t.用户ID
                        when matched then
                            update set t.所属系统=s.所属系统,t.菜单ID=s.菜单ID,t.父菜单名称=s.父菜单名称,t.菜单名称=s.菜单名称,t.用户ID=s.用户ID,t.用户名称=s.用户名称,t.当前数量=s.当前数量,t.消息描述=s.消息描述
                        when not matched then
                            insert (所属系统,菜单ID,父菜单名称,菜单名称,用户ID,用户名称,当前数量,消息描述) values (s.所属系统,s.菜单ID,s.父菜单名称,s.菜单名称,s.用户ID,s.用户名称,s.当前数量,s.消息描述);",
                            SqlText(moduleType), menuID, SqlText(pMenuName), SqlText(menuName), dr["承办人ID"], SqlText(userName), dr["num"].ToString(), SqlText(desc));
            }
            // Zeroing the whole system and menu pair before the batch runs means a handler with no
            // in-progress cases left ends at 0 instead of keeping a stale count. This is why the
            // reset must run before the MERGE batch.
            delSql = string.Format("update 工单用户工单数量缓存表 set 当前数量 = 0 where 所属系统 = '{0}' and 父菜单名称 = '{1}' and 菜单名称 = '{2}'", SqlText(moduleType), SqlText(pMenuName), SqlText(menuName));
            DatabaseHelper.Instance.ExecuteNonQuery(delSql);//数量清零

            //写入新数据
            if (DatabaseHelper.Instance.ExecuteNonQuery(sql) < 1) return false;

            return true;
        }

        /// <summary>
        /// Doubles single quotes so a text value stays inside its quoted SQL literal, e.g. a'b
        /// becomes a''b. Null passes through, and string.Format writes a null argument as empty
        /// text.
        /// </summary>
        private static string SqlText(string s)
        {
            return s == null ? null : s.Replace("'", "''");
        }

        #endregion
    }
}
