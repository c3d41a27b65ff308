/*
 * Computes pending work-order counts for menu tip badges: one user's count on request, or every
 * handler's count written into a cache table. Both methods read the system type and flow name from
 * the tag. A tag containing "=" is parsed as key/value pairs, and only "sysType" and "flowName"
 * are read; otherwise the whole tag is the system type. Both methods then build their SQL with
 * EventMethod.GetDoingBoxSql2. WriteCacheNotification groups that SQL by handler ID, zeroes this
 * menu's cached counts and merges one row per handler, all in one SQL batch.
 */
using EngineNetComm;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Linq;

namespace TelnoDex.Notification
{
    public class CaseDealNotification : INewTaskNotification, INewTaskWriteCacheNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            #region 获取参数
            string strErr = "";
            string moduleType = "业务系统";
            string flowName = "";
            string nodeName = "";

            //tag = [xmlHttp: TelnoDex.CaseManageLife.GetDoingBoxNotification,moduleType=业务系统,flowName=]
            if (tag.Contains("="))
            {
                // If the tag holds "=" but has no sysType key, moduleType keeps its default
                // "业务系统".
                var dic = DBTool.ResolveTagParams(tag);
                if (dic != null)
                {
                    if (dic.ContainsKey("sysType"))
                    {
                        dic.TryGetValue("sysType", out moduleType);
                    }
                    if (dic.ContainsKey("flowName"))
                    {
                        dic.TryGetValue("flowName", out flowName);
                    }
                }
            }
            else
            {
                moduleType = tag;
            }
            // Menu parameters are "key=value" strings and run after the tag, so a flowName here
            // overrides the one from the tag. Only the text between the first and second "=" is
            // taken as the value.
            if (tip.MenuParamArr != null)
            {
                foreach (string strarg in tip.MenuParamArr)
                {
                    string[] pa = strarg.Split('=');

                    if (pa[0] == "flowName")
                    {
                        flowName = pa[1];
                    }
                    else if (pa[0] == "nodeName")
                    {
                        nodeName = pa[1];
                    }
                    else ;
                }
            }
            #endregion

            #region 读取相关记录数
            string strSql = "";
            // Only user ID, system type, flow name and node name are given; every other argument
            // is an empty string.
            strSql = EventMethod.GetDoingBoxSql2(userID.ToString(),
                            moduleType.Trim(), "",
                             "", "", flowName.Trim(), "",
                              "", "", nodeName);
            int ret = DatabaseHelper.Instance.GetRecordCount(strSql, out strErr);
            #endregion
            // An error message or a negative count returns false and leaves tip.Count as it was.
            if (!string.IsNullOrWhiteSpace(strErr) || ret < 0) return false;
            tip.Count = ret;
            return true;
        }

        public bool WriteCacheNotification(string moduleType, int menuID, string pMenuName, string menuName, string desc, string tag)
        {
            string errMsg = "";
            // Without the cache table nothing is queried or written.
            if (!DatabaseHelper.Instance.ExistTable("工单用户工单数量缓存表", out errMsg))
            {
                return false;
            }
            #region 获取参数
            string type4 = "业务系统";
            string flowName4 = "";

            if (tag.Contains("="))
            {
                var dic = DBTool.ResolveTagParams(tag);
                if (dic != null)
                {
                    if (dic.ContainsKey("sysType"))
                    {
                        dic.TryGetValue("sysType", out type4);
                    }
                    if (dic.ContainsKey("flowName"))
                    {
                        dic.TryGetValue("flowName", out flowName4);
                    }
                }
            }
            else
            {
                type4 = tag;
            }
            #endregion

            #region 读取相关记录数
            // An empty user ID is passed here, and the result is grouped by 承办人ID to give one
            // count per handler. For example, rows with handler IDs 5, 5 and 9 give (2, 5) and (1,
            // 9).
            string strSql = EventMethod.GetDoingBoxSql2("", type4.Trim(), "", "", "", flowName4.Trim(), "", "", "", "");
            strSql = string.Format("select COUNT(*) num,承办人ID from ({0}) T group by 承办人ID", strSql);
            System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                return false;
            }
            // The reset comes first in the same batch. Handlers missing from the grouped result
            // end at 0 for this system and menu, while the merges that follow set the new counts.
            strSql = "update 工单用户工单数量缓存表 set 当前数量 = 0 where 所属系统 = @SysType and 菜单ID = @MenuID;";
            foreach (System.Data.DataRow row in dt.Rows)
            {
                string userName = "";
                // If the user lookup throws, that handler is skipped, and his cached row stays at
                // the 0 set by the reset.
                try
                {
                    userName = CityWorkFlow.Module.WorkFlowSupport.GetUserInfoByUserID(CityServer.Lawer.DBTool.ToInt(row["承办人ID"])).UserName;
                }
                catch (Exception) { continue; }
                // Text values are quoted by doubling single quotes. The match key is system, menu
                // ID, parent menu name, menu name and user, so a renamed menu creates a new row
                // instead of updating the old one.
                strSql += string.Format(@"merge into 工单用户工单数量缓存表 t
                        using 
                        (
                            select '{0}' as 所属系统,'{1}' as 菜单ID,'{2}' as 父菜单名称, '{3}' as 菜单名称,'{4}' as 用户ID,'{5}' as 用户名称,'{6}' as 当前数量,'{7}' as 消息描述
                        ) s on s.所属系统 = t.所属系统 and s.菜单ID = t.菜单ID and s.父菜单名称=t.父菜单名称 and s.菜单名称=t.菜单名称 and s.用户ID = t.用户ID
                        when matched then
                            update set t.所属系统=s.所属系统,t.菜单ID=s.菜单ID,t.父菜单名称=s.父菜单名称,t.菜单名称=s.菜单名称,t.用户ID=s.用户ID,t.用户名称=s.用户名称,t.当前数量=s.当前数量,t.消息描述=s.消息描述
                        when not matched then
                            insert (所属系统,菜单ID,父菜单名称,菜单名称,用户ID,用户名称,当前数量,消息描述) values (s.所属系统,s.菜单ID,s.父菜单名称,s.菜单名称,s.用户ID,s.用户名称,s.当前数量,s.消息描述);",
                    moduleType?.Replace("'", "''"),
                    menuID,
                    pMenuName?.Replace("'", "''"),
                    menuName?.Replace("'", "''"),
                    row["承办人ID"],
                    userName?.Replace("'", "''"),
                    row["num"].ToString(),
                    desc?.Replace("'", "''"));
            }
            // This is called before the batch runs.
            AldeLia.NewNotificationREST.UpdateMenuTipData(moduleType, pMenuName, menuName);
            // The whole batch runs in one ExecuteNonQuery; @SysType and @MenuID are used only by
            // the leading reset.
            int ret = DatabaseHelper.Instance.ExecuteNonQuery(strSql, DbPara.New("SysType", moduleType), DbPara.New("MenuID", menuID.ToString()));
            // A batch that changes no row is reported as failure.
            if (ret < 1)
            {
                return false;
            }
            #endregion
            return true;
        }
    }
}
