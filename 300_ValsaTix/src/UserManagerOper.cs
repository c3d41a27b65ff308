/*
 * Keeps patrol task statuses in step with leave and holiday records, and builds a JSON tree of
 * departments and users for a given user. UserManagerEdit first sets future tasks back to enabled
 * ('1') if they were suspended for leave ('2') or for holidays ('3'). It then suspends again the
 * tasks that current records still cover, so each run works out the status afresh from the tables.
 * GetMenTreeByUserID loads the departments and users under the caller's department code.
 * AddChildDept and AddChildUser then place each node by walking down from the root and matching
 * hyphen-separated codes, and IsShowThisNodeV2 supplies an optional visibility filter.
 */
using System;
using System.Linq;
using System.Data;
using System.ServiceProcess;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Web;
using Robot;
using CityServer.Lawer;
using NetServ.Net.Json;
namespace ValsaTix
{
    /// <summary>
    /// Keeps no fields, so calls do not depend on each other and share only the DatabaseHelper
    /// instance.
    /// </summary>
    public class UserManagerOper
    {
        #region////////////////////////根据请假及节假日更新巡检任务状态
        /// <summary>
        /// 根据人员请假和节假日设置巡检任务的启用、停用状态
        /// </summary>
        /// <returns></returns>
        public string UserManagerEdit()
        {

            // Captured once so that every comparison in this run uses the same instant; only leave
            // records that end after it count as current.
            DateTime now = DateTime.Now;
            string sql = "";
            try
            {
                //用户请假
                sql = string.Format("select T.*,F.名称,T1.TYPENAME from USERLEAVELOG T join USERSTATETYPE T1 on T.LEAVETYPEID = T1.TYPEID  left join FLOW_USERS F on F.用户ID=T.USERID where " +
                                    " DATEEND>'{0}' order by DATEEND asc", now.ToString("yyyy-MM-dd HH:mm:ss"));
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                
                if (dt != null)
                {

                    //将因请假停用的任务重新设置为启用
                    string updateSql = string.Format("select * from CIV_PATROL_TASK where  StartTime>='{0}' and IsExist = '2'",
                       now.ToString("yyyy-MM-dd HH:mm:ss"));
                    // Resetting future leave-suspended tasks first means that a leave record which
                    // was deleted or shortened stops holding its tasks; tasks that have already
                    // started keep their status.
                    DataTable dtbl = DatabaseHelper.Instance.ExecuteDataTable(updateSql);

                    string updatesqlstr = "";
                    if (dtbl.Rows.Count > 0)
                    {
                        for (int p = 0; p < dtbl.Rows.Count; p++)
                        {
                            // Builds a quoted IN list with single quotes doubled, e.g. IDs A1 and
                            // B'2 give 'A1','B''2', before the trailing comma is trimmed.
                            updatesqlstr = updatesqlstr + "'" + dtbl.Rows[p]["ID"].ToString().Replace("'", "''") + "',";
                        }
                        updatesqlstr = updatesqlstr.Trim(',');

                        sql = string.Format("update CIV_PATROL_TASK set IsExist='1',TaskState='' where ID in ({0})", updatesqlstr);

                        DatabaseHelper.Instance.ExecuteNonQuery(sql);
                    }

                    foreach (DataRow row in dt.Rows)
                    {
                        string hungUpRsn = row["TYPENAME"].ToString();
                        // Matches task user lists stored with a leading and trailing comma that
                        // contain the person's name; a task counts only if its whole window lies
                        // inside the leave period.
                        sql = string.Format("select * from CIV_PATROL_TASK where UserNames like ',%{0}%,' and StartTime>='{1}' and EndTime<='{2}'", row["名称"].ToString().Replace("'", "''"), DBTool.ToDateString(row["DATESTART"]), DBTool.ToDateString(row["DATEEND"]));//--挂起开始时间<=任务开始时间<=结束时间<=挂起结束时间
                        DataTable taskTbl = DatabaseHelper.Instance.ExecuteDataTable(sql);
                        string updatesql = "";
                        if (taskTbl.Rows.Count > 0)
                        {
                            for (int p = 0; p < taskTbl.Rows.Count; p++)
                            {
                                updatesql = updatesql + "'" + taskTbl.Rows[p]["ID"].ToString().Replace("'", "''") + "',";
                            }

                        }
                        // When no task matched, the list stays empty and the update is skipped,
                        // because an empty IN () would be invalid SQL.
                        updatesql = updatesql.Trim(',');
                        if (updatesql != "")
                        {
                            // The leave type name is stored as TaskState so that the reason for
                            // the suspension can be shown with the task.
                            sql = string.Format("update CIV_PATROL_TASK set IsExist='2',TaskState='{1}' where ID in ({0});", updatesql, hungUpRsn.Replace("'", "''"));
                            DatabaseHelper.Instance.ExecuteNonQuery(sql);
                        }
                    }
                }

                //--节假日停用
                sql = string.Format("select * from HOLIDAYTBL where  DATEEND>'{0}' order by DATEEND asc",
                                        now.ToString("yyyy-MM-dd HH:mm:ss"));
                // The holiday pass runs whether or not the leave query returned a table.
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dt != null)
                {
                    //设置为启用
                    sql = string.Format("update CIV_PATROL_TASK set IsExist='1',TaskState='' where ID in (select ID from CIV_PATROL_TASK where IsExist='3' and StartTime>='{0}')", System.DateTime.Now.ToString());
                    // Releases future holiday-suspended tasks before the loop below suspends again
                    // the ones that current holidays still cover.
                    DatabaseHelper.Instance.ExecuteNonQuery(sql);

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        String startDate = dt.Rows[i]["DateStart"].ToString();
                        String endDate =  dt.Rows[i]["DateEnd"].ToString();
                        String TaskState = dt.Rows[i]["HOLIDAYTYPE"].ToString();

                        //设置为停用
                        sql = string.Format("update CIV_PATROL_TASK set IsExist='3',TaskState='{0}' where  StartTime>='{1}' and EndTime<='{2}' and IsExist='1'"
                            , TaskState.Replace("'", "''"), startDate.Replace("'", "''"), endDate.Replace("'", "''"));//--挂起开始时间<=任务开始时间<=结束时间<=挂起结束时间
                        // The IsExist='1' condition leaves tasks already suspended for leave
                        // alone, so a leave reason takes precedence over a holiday reason for the
                        // same task.
                        DatabaseHelper.Instance.ExecuteNonQuery(sql);
                    }

                }
                // Callers tell the outcome apart by the prefix: "success", or "error" followed by
                // the exception message; a failure stops processing at the failing step.
                return "success";
            }
            catch (Exception ex)
            {
                return "error" + ex.Message;

            }
        }
        #endregion

        #region 获取部门树的json
        /// <summary>
        /// 根据当前用户查询部门及用户树信息
        /// </summary>
        /// <returns></returns>
        public string GetMenTreeByUserID(string userID, out string errMsg)//根据当前用户ID查询部门及其用户信息
        {
            errMsg = "";
            // Takes the user's group of type 1; if none is found, userCode stays empty and both
            // LIKE filters below become '%', matching every group.
            string sqlUserCode = "select t2.编码,名称 from FLOW_USER_ROLE t1,FLOW_GROUPS t2 where t1.机构ID=t2.机构ID and t2.类型=1 and t1.用户ID = '" + (userID ?? "").Replace("'", "''") + "'";
            string userCode = "";
            string cutName = "";
            DataTable t = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlUserCode);
            // errMsg is never set before this point, so this check only depends on the query
            // result.
            if (t != null && errMsg == "" && t.Rows.Count > 0)
            {
                userCode = t.Rows[0][0].ToString();
                cutName = t.Rows[0]["名称"].ToString();
            }

            // Returns one row per user per group whose code starts with userCode; a user with
            // several such roles produces several user nodes.
            string sql = string.Format(@"select T.* ,U.名称 as 用户名称,U.用户ID  from FLOW_USERS U
                                                left join FLOW_USER_ROLE R on U.用户ID=R.用户ID
                                                left join FLOW_GROUPS T  on R.机构ID=T.机构ID
                                                where T.编码 like '{0}%'
                                                 ", userCode.Replace("'", "''"));

            string sql2 = string.Format(@"select distinct T.*  from FLOW_GROUPS T 
                                                left join FLOW_USER_ROLE R on R.机构ID=T.机构ID
                                                left join FLOW_USERS U on U.用户ID=R.用户ID
                                                where T.编码 like '{0}%'
                                                 ", userCode.Replace("'", "''"));
            DataTable dtdept = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql2);
            t = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            // With no users or no department table, no tree is produced and null is returned.
            if (t == null || t.Rows.Count < 1 || dtdept == null)
            {
                return null;
            }

            JsonObject root = new JsonObject();//创建一个根节点
            // Department ids are prefixed "d" and user ids "u" so the two kinds cannot collide in
            // one tree; the root uses the user's own department code.
            root.Add("id", "d0");
            root.Add("code", userCode);
            root.Add("text", cutName);
            root.Add("checked", false);
            root.Add("children", new JsonArray());

            //跳过机构ID为2和3的部门
            for (int k = 0; k < dtdept.Rows.Count; k++)
            {
                // Users whose group is skipped here find no matching department node later, so
                // they are left out of the tree.
                if (dtdept.Rows[k]["机构ID"].ToString() == "2" || dtdept.Rows[k]["机构ID"].ToString() == "3")
                {
                    continue;
                }
                JsonObject node = new JsonObject();//创建一个部门节点
                node.Add("id", "d" + dtdept.Rows[k]["机构ID"].ToString());
                node.Add("code", dtdept.Rows[k]["编码"].ToString());
                node.Add("text", dtdept.Rows[k]["名称"].ToString());
                node.Add("checked", false);
                node.Add("children", new JsonArray());
                // Passing 1 turns the visibility filter off. A department is placed only if its
                // parent is already in the tree, so the row order from the query matters.
                AddChildDept(root, node, userCode, 1);
            }


            for (int k = 0; k < t.Rows.Count; k++)
            {
                JsonObject node = new JsonObject();//创建一个用户节点
                node.Add("id", "u" + t.Rows[k]["用户ID"].ToString());
                node.Add("code", t.Rows[k]["编码"].ToString());
                node.Add("text", t.Rows[k]["用户名称"].ToString());
                node.Add("checked", false);
                // Each user is attached under whichever department nodes carry the same code as
                // the user's group row.
                AddChildUser(root, node, userCode, 1);
            }
            JsonWriter w = new JsonWriter();
            root.Write(w);
            return w.ToString();//返回字符串

        }

        private JsonObject AddChildDept(JsonObject parent, JsonObject node, string CurUserDeptCode = "", int ShowAllDept = 1)
        {
            // Codes are hyphen-separated paths. With parent "01-02", the node "01-02-05" has one
            // more segment and the right prefix, so it becomes a direct child; "01-02-05-07" fails
            // the test and is passed down to "01-02-05".
            string parentCode = parent["code"].ToString();
            string currentCode = node["code"].ToString();
            // A code with a single segment is attached to whatever parent is given, which at the
            // top-level call is the root. Prefix matches such as "010" under "01" fail the "-"
            // check and are not placed there.
            if ((currentCode.Split('-').Length - 1 == parentCode.Split('-').Length && currentCode.StartsWith(parentCode + "-", StringComparison.Ordinal))
                        || currentCode.Split('-').Length == 1)
            {
                // Under filtering, IsShowThisNodeV2 returning 0 keeps ancestor departments, while
                // -1 drops departments unrelated to the user.
                if (ShowAllDept != 1)
                {//非全局
                    if (CurUserDeptCode != "")
                    {
                        int result = this.IsShowThisNodeV2(CurUserDeptCode, node["code"].ToString(), ShowAllDept);
                        if (result < 0)
                        {
                            return null;
                        }
                    }
                }
                (parent["children"] as JsonArray).Add(node);
            }
            else
            {
                // Offers the node to every child in turn; it lands only where the code test
                // passes, and is silently dropped if no level accepts it.
                for (int i = 0; i < (parent["children"] as JsonArray).Count; i++)
                {
                    AddChildDept((parent["children"] as JsonArray)[i] as JsonObject, node, CurUserDeptCode, ShowAllDept);
                }
            }
            return parent;
        }

        private JsonObject AddChildUser(JsonObject parent, JsonObject node, string CurUserDeptCode = "", int ShowAllDept = 1)
        {
            string parentCode = parent["code"].ToString();
            string currentCode = node["code"].ToString();
            // Only the root and department nodes have a children key, so the walk never descends
            // into user nodes.
            if (parent.ContainsKey("children"))
            {

                // A user goes to the node whose code equals the user's group code, and the walk
                // stops there; users of the root's own department end up directly under the root.
                if (currentCode == parentCode)
                {

                    if (ShowAllDept != 1)
                    {//非全局
                        if (CurUserDeptCode != "")
                        {
                            int result = this.IsShowThisNodeV2(CurUserDeptCode, node["code"].ToString(), ShowAllDept);
                            // Stricter than the department check: ancestor departments (0) are
                            // rejected as well, so under filtering only users inside the current
                            // user's subtree are kept.
                            if (result != 1)//只能看到自己
                            {
                                return null;
                            }
                        }

                    }
                    (parent["children"] as JsonArray).Add(node);
                }
                else
                {
                    for (int i = 0; i < (parent["children"] as JsonArray).Count; i++)
                    {
                        AddChildUser((parent["children"] as JsonArray)[i] as JsonObject, node, CurUserDeptCode, ShowAllDept);
                    }
                }
            }
            return parent;
        }

        /// <summary>
        /// Compares codes by prefix. With current "01-02", the code "01-02-03" gives 1 (inside the
        /// subtree), "01" gives 0 (an ancestor) and "03" gives -1 (unrelated); ShowAllPlan 1
        /// returns 1 without comparing.
        /// </summary>
        private int IsShowThisNodeV2(string CurDeptCode, string DeptCode, int ShowAllPlan = 1)
        {
            if (ShowAllPlan == 1)
            {
                return 1;
            }
            if (DeptCode.IndexOf(CurDeptCode) == 0)
            {//父机构
                return 1;
            }
            if (CurDeptCode.IndexOf(DeptCode) == 0)
            {//子机构
                return 0;
            }
            return -1;//不显示		

        }
        #endregion
    }
}
