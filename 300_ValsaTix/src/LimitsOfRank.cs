/*
 * Builds extra SQL WHERE fragments that narrow a query to what one user may see, based on the
 * user's unit and role groups in FLOW_USERS, FLOW_USER_ROLE and FLOW_GROUPS. Limits,
 * ProjectidLimits and taskFilter each take an existing SQL string and a column name. Each first
 * tests membership of the 集团领导 group through IsLoginLeader, then looks at the user's type-2
 * groups. A listed role restricts the column to everything tied to the members of the user's
 * type-1 unit; otherwise the filter falls back to the user's own ID, projects or case numbers. All
 * lookups send literal SQL through DatabaseHelper, escaping single quotes by doubling them, while
 * GetChineseSpell and getoneSpell map characters to initial letters.
 */
namespace ValsaTix
{
    using Robot;
    using DBTool = CityServer.Lawer.DBTool;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Holds no state; every call queries the database again, so calling several of these methods
    /// for one request repeats the same user and group lookups.
    /// </summary>
    public static class LimitsOfRank
    {
        /// <summary>
        /// Returns str with an IN clause on the column named by userIdStr appended, unless the user
        /// belongs to 集团领导, in which case str comes back unchanged and null becomes an empty
        /// string. Example: for user u9 holding the role 总监, whose unit members are u1 and u2, the
        /// text " and 当前办理人ID  IN ('u1','u2') " is appended. A user with none of the listed roles
        /// gets " and 当前办理人ID in ('u9') " instead.
        /// </summary>
        public static string Limits(string userID, string str, string userIdStr)
        {
            string item = str;

            Dictionary<string, string> info = GetUserFullInfoByUserID(userID);
            string[] userRoles = GetUserRolesByUserID(userID);

            bool flag = false;
            bool flag2 = false;
            string role = "集团领导";

            if (IsLoginLeader(userID, role))
            {
                flag = true;
                item = item ?? "";
            }


            if (!flag)
            {

                List<string> value = new List<string>();
                // Holders of any of these role names see the records of every member of their own
                // unit; a name listed twice has no effect on the Contains test.
                string[] strArray2 = new string[] { "建设管理单位领导", "工程录入员", "施工单位领导", "二级分派授权人", "总监", "二级分派授权人", "信息规划部指定授权人" };
                // The clause is appended only on the last pass and only if some role matched. When
                // the user has no roles, the loop never runs, flag2 stays false, and the own-ID
                // branch below applies.
                for (int i = 0; i<userRoles.Length; i++)
                {
                    if(strArray2.Contains(userRoles[i]))
                    {
                        flag2 = true;
                        string deptID = "";
                        // Each matching role repeats the same unit lookup, so member IDs are added
                        // once per matching role and can repeat in the IN list. deptID stays empty
                        // when the user has no type-1 unit.
                        Dictionary<string, string> dictC = GetUserFullInfoByUserID(userID);
                        foreach(var item1 in dictC)
                        {
                            if(dictC.Keys.Contains("机构ID"))
                            {
                                deptID = dictC["机构ID"].ToString();
                                break;
                            }
                        }
                        // getDeptManID gives null when it finds no members, and then nothing is
                        // added for this role.
                        string[] deptManIDs = getDeptManID(deptID);
                        if (deptManIDs != null)
                        {
                            value.AddRange(deptManIDs);
                        }
                    }
                    if(i==userRoles.Length-1&&flag2)
                    {
                        // The IDs are joined only so that ToSqlInList can split them again and
                        // quote each one. If no member was found, the list holds a single quoted
                        // empty item.
                        string userIds = ToSqlInList(string.Join(",", value.ToArray()));
                        item += string.Format(" and {0}  IN ({1}) ", userIdStr, userIds);
                    }
                }
            }

            // Reached by a user who is neither a leader nor holds a listed role: the rows are
            // limited to the user's own ID.
            if (!flag && !flag2)
            {
                // The whole accumulated string, incoming str included, serves as the format
                // pattern here, so str must not contain braces. The user ID is quoted and escaped
                // by ToSqlInList.
                item += " and {0} in ({1}) ";
                item = string.Format(item, userIdStr, ToSqlInList(userID));

            }

            return item;
        }

        /// <summary>
        /// Same idea as Limits, but it filters the column named by projectidStr by project IDs.
        /// Precedence: a 集团领导 member gets no filter. A listed role gets the projects of all unit
        /// members. Otherwise a holder of 非正常分配查询角色 gets the projects of cases they handle, and
        /// anyone else gets their own projects from getAllProjectID.
        /// </summary>
        public static string ProjectidLimits(string userID, string str, string projectidStr)
        {
            string item = str;
            Dictionary<string, string> info = GetUserFullInfoByUserID(userID);
            string[] userRoles = GetUserRolesByUserID(userID);
            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            string roles1 = "集团领导";
            string roles2 = "非正常分配查询角色";
            // flag3 is set here but consulted only after the leader and role checks have both
            // failed.
            if (userRoles.Contains(roles2))
            {
                flag3 = true;
            }
            if (IsLoginLeader(userID, roles1))
            {
                flag = true;
                item = item ?? "";
            }
            if (!flag)
            {
                List<string> deptManIDs = new List<string>();
                string[] manID = new string[] { "建设管理单位领导", "工程录入员", "施工单位领导", "二级分派授权人", "总监", "二级分派授权人", "信息规划部指定授权人" };
                for (int i = 0; i < userRoles.Length; i++)
                {
                    if (manID.Contains(userRoles[i]))
                    {
                        flag2 = true;
                        string deptID = "";
                        // The unit comes from OverTimeTaskOper's lookup, and only its 机构ID entry
                        // is read.
                        Dictionary<string, string> info1 = OverTimeTaskOper.GetUserFullInfoByUserID(userID);
                        foreach(var item1 in info1)
                        {
                            if(info1.Keys.Contains("机构ID"))
                            {
                                deptID = info1["机构ID"].ToString();
                                break;
                            }
                        }
                        string[] deptManID = getDeptManID(deptID);
                        if (deptManID != null)
                        {
                            deptManIDs.AddRange(deptManID);
                        }
                    }

                    if (i == userRoles.Length - 1&&flag2)
                    {
                        // Duplicates from the repeated per-role lookups are removed first. The
                        // rejoined string goes to getAllProjectID, which quotes each ID itself.
                        string[] arry = ArrayRemoveRepeat(deptManIDs.ToArray());
                        string projectIDs = getAllProjectID(string.Join(",", arry));
                        // With no projects the clause becomes IN (null). In SQL that matches no
                        // row, so the user sees nothing instead of the clause being dropped and
                        // everything showing.
                        if(projectIDs==null)
                        {
                            projectIDs = "null";
                        }
                        // The project IDs are inserted exactly as getAllProjectID joins them,
                        // without quotes.
                        item += string.Format(" and {0} IN ({1}) ", projectidStr, projectIDs);
                    }

                }
            }

            if((!flag&&!flag2)&&flag3)
            {
                string caseNoStr1 = getOtherProject(userID);
                string caseNoStr = caseNoStr1;
                // getOtherProject yields null when its query fails and an empty string when
                // nothing matches. Both become null, so the IN list is never empty.
                if(string.IsNullOrEmpty(caseNoStr))
                {
                       caseNoStr = "null";
                }
                item += string.Format(" and {0} in ({1}) ", projectidStr, caseNoStr);            
            }
            // The default case: neither leader nor listed role nor 非正常分配查询角色, so only projects
            // where the user is crew or appears in change records are visible.
            if (!flag && !flag2&&!flag3)
            {
                string projctIDs = getAllProjectID(userID);
                if (projctIDs == null)
                {
                    projctIDs = "null";
                }
                item += string.Format(" and {0} in({1}) ", projectidStr, projctIDs);
            }
            return item;
        }

        /// <summary>
        /// Same precedence as Limits, but it filters the column named by caseNOStr by case numbers
        /// from getUserCaseNO, which arrive already quoted. Example: a listed role with unit
        /// members u1 and u2 appends " and X  IN ('c1','c2') ", where c1 and c2 are those members'
        /// cases. When no case exists, the clause becomes IN (null) and matches nothing.
        /// </summary>
        public static string taskFilter(string userID, string str, string caseNOStr)
        {
            string item = str;
            string[] roleName = { "建设管理单位领导", "工程录入员", "施工单位领导", "二级分派授权人", "总监", "二级分派授权人", "信息规划部指定授权人" };
            string[] flag = { "非正常查询角色" };
            string[] userRoles = GetUserRolesByUserID(userID);
            bool flag1 = false;
            bool flag2 = false;
            string role = "集团领导";
            for (int i = 0; i < userRoles.Length; i++)
            {
                if (flag.Contains(userRoles[i]))
                {
                    break;
                }
            }
            if (IsLoginLeader(userID, role))
            {
                flag1 = true;
                item = item ?? "";
            }

            if(!flag1)
            {
                List<string> value = new List<string>();
                for (int j = 0; j < userRoles.Length; j++)
                {
                    if (roleName.Contains(userRoles[j]))
                    {
                        flag2 = true;
                        string deptID = "";
                        Dictionary<string, string> info = GetUserFullInfoByUserID(userID);
                        foreach (var item1 in info)
                        {
                            if (info.Keys.Contains("机构ID"))
                            {
                                deptID = info["机构ID"].ToString();
                                break;
                            }
                        }
                        string[] deptManIDs = getDeptManID(deptID);
                        if (deptManIDs != null)
                        {
                            value.AddRange(deptManIDs);
                        }
                    }
                    if (j == userRoles.Length - 1 && flag2)
                    {

                        // Duplicates are removed and the IDs are rejoined; getUserCaseNO splits
                        // and quotes them again through ToSqlInList.
                        string[] arry = ArrayRemoveRepeat(value.ToArray());
                        // The ?? turns "no cases found" into IN (null), so a user without cases
                        // matches no row.
                        string str1 = getUserCaseNO(string.Join(",", arry.ToArray())) ?? "null";
                        item += string.Format(" and {0}  IN ({1}) ", caseNOStr, str1);
                    }
                }
            }

            // The fallback limits the rows to cases the user handles or that belong to projects
            // whose change records name the user.
            if (!flag1&&!flag2)
            {
                string str2 = getUserCaseNO(userID) ?? "null";
                item += string.Format(" and {0} in ({1}) ", caseNOStr, str2);

            }

            return item;
        }

        /// <summary>
        /// Turns a comma-separated ID string into the body of a SQL IN list by doubling embedded
        /// single quotes and wrapping each part in quotes: "u1,o'k" becomes "'u1','o''k'". Parts
        /// are not trimmed, so "u1, u2" gives "'u1',' u2'". Null is treated like an empty string.
        /// </summary>
        private static string ToSqlInList(string ids)
        {
            string[] parts = (ids ?? "").Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = "'" + parts[i].Replace("'", "''") + "'";
            }
            return string.Join(",", parts);
        }

        /// <summary>
        /// Keeps the first occurrence of each value, in input order. The lookup uses the
        /// lower-cased value while the list stores the original, so ["a","a"] gives ["a"] and
        /// ["a","A"] gives ["a"], but ["A","A"] keeps both entries.
        /// </summary>
        public static string[] ArrayRemoveRepeat(string[] values)
        {
            List<string> list = new List<string>();
            for(int i=0;i<values.Length;i++)
            {
                if(list.IndexOf(values[i].ToLower())==-1)
                {
                    list.Add(values[i]);
                }
            }
            return list.ToArray();        
        }

        /// <summary>
        /// Loads every user linked to the group whose name equals role, then checks whether userID
        /// is among them with an exact, case-sensitive string match. A blank userID, a query error
        /// or a group with no members all return false. Because the WHERE tests a FLOW_GROUPS
        /// column, role rows without a matching group drop out despite the LEFT JOIN.
        /// </summary>
        public static bool IsLoginLeader(string userID, string role)
        {
            string strError = "";
            List<string> leaders = new List<string>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                return false;
            }
            string sql = @"SELECT
	                        rol.用户ID,
	                        rol.机构ID
                        FROM
	                        FLOW_USER_ROLE rol
                        LEFT JOIN FLOW_GROUPS groups ON rol.机构ID = groups.机构ID
                        WHERE
	                        groups.名称 = '{0}'";

            sql = string.Format(sql, (role ?? "").Replace("'", "''"));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref strError);
            if (dt == null || strError != "" || dt.Rows.Count == 0)
            {
                return false;
            }

            // The IDs are collected without duplicates; only membership matters for the result.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string uid = DBTool.ToString(dt.Rows[i]["用户ID"]);

                if (!leaders.Contains(uid))
                {
                    leaders.Add(uid);
                }
            }

            return leaders.Contains(userID);

        }

        /// <summary>
        /// 描述：获取用户所在的顶级单位编码
        /// </summary>
        /// <param name="userID">用户ID [必填]</param>
        public static string GetUserTopDeptCode(string userID)
        {
            // Returns the first two '-'-separated segments of the code of the user's type-1 group,
            // or an empty string for a blank ID, a failed query or no such group.
            string topCode = "";                   //用户顶级编码
            string strError = "";                  //错误信息
            if (string.IsNullOrWhiteSpace(userID))
            {
                return topCode;
            }

            // If the user has several type-1 groups, the first row returned is used; without ORDER
            // BY the database decides which one that is.
            string sql = "SELECT groups.[编码], groups.[名称] FROM FLOW_USERS users LEFT JOIN FLOW_USER_ROLE roles ON users.[用户ID] = roles.[用户ID] LEFT JOIN FLOW_GROUPS groups ON roles.[机构ID] = groups.[机构ID] WHERE groups.[类型] = 1 AND users.[用户ID] = '{0}'";
            sql = string.Format(sql, userID.Replace("'", "''"));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref strError);
            if (dt == null || strError != "" || dt.Rows.Count == 0)
            {
                return topCode;
            }

            topCode = dt.Rows[0]["编码"].ToString();
            // Empty segments are kept, so "01-02-03" gives "01-02", "-02" gives "-02", and "01"
            // gives an empty string.
            string[] codes = topCode.Split('-');
            if (codes.Length < 2)
            {
                //没有顶级编码规则
                return "";
            }

            return codes[0] + "-" + codes[1];

        }

        /// <summary>
        /// 描述：根据用户ID查询用户的组织信息
        /// </summary>
        /// <param name="userID"></param>
        public static Dictionary<string, string> GetUserFullInfoByUserID(string userID)
        {

            // Returns an empty dictionary for a blank ID, a failed query or no type-1 group.
            // Otherwise the keys 机构名称, 机构ID, 机构编码 and 顶级单位编码 are always present. 顶级单位名称 is added
            // only when a type-1 group carrying the derived top code is found, so callers must
            // test for that key.
            Dictionary<string, string> result = new Dictionary<string, string>();  //返回结果
            string strError = "";//错误信息
            if (string.IsNullOrWhiteSpace(userID))
            {
                return result;
            }

            string sql = string.Format(@"SELECT groups.[名称], groups.[机构ID], groups.[编码]
            FROM FLOW_USERS users 
            LEFT JOIN FLOW_USER_ROLE roles ON users.[用户ID] = roles.[用户ID] 
            LEFT JOIN FLOW_GROUPS groups  ON roles.[机构ID] = groups.[机构ID] 
            WHERE groups.[类型] = 1 AND users.[用户ID] ='{0}'", userID.Replace("'", "''"));
            DataTable dtUserFullInfo = DatabaseHelper.Instance.ExecuteDataTable(sql, ref strError);

            if (dtUserFullInfo == null || dtUserFullInfo.Rows.Count == 0 || strError != "")
            {
                return result;
            }

            // Like GetUserTopDeptCode, only the first type-1 row is used when the user belongs to
            // several units.
            DataRow drInfo = dtUserFullInfo.Rows[0];
            //用户所在单位名称
            string deptName = DBTool.ToString(drInfo["名称"]);
            string deptID = DBTool.ToString(drInfo["机构ID"]);

            //用户所在单位编码
            string deptCode = DBTool.ToString(drInfo["编码"]); 

            result.Add("机构名称", deptName);
            result.Add("机构ID", deptID);
            result.Add("机构编码", deptCode);

            //顶级单位编码
            string topDeptCode = "";

            // RemoveEmptyEntries drops empty segments, so "01--02-03" gives "01-02". A code with
            // fewer than two non-empty segments leaves the top code empty.
            string[] arruserdeptcode = deptCode.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
            if (arruserdeptcode.Length >= 2)
            {
                topDeptCode = arruserdeptcode[0] + "-" + arruserdeptcode[1];
            }
            result.Add("顶级单位编码", topDeptCode);

            // The second query looks up the group whose code equals the derived top code, only to
            // read its name; a failure here still returns the four keys already filled.
            sql = string.Format("SELECT * FROM FLOW_GROUPS  WHERE [类型]=1 AND [编码] ='{0}'", topDeptCode.Replace("'", "''"));
            DataTable dtTopDept = DatabaseHelper.Instance.ExecuteDataTable(sql, ref strError);
            if (dtTopDept == null || strError != "" || dtTopDept.Rows.Count == 0)
            {
                return result;
            }

            //用户所在顶级单位名称
            string topDeptName = DBTool.ToString(dtTopDept.Rows[0]["名称"]); 

            result.Add("顶级单位名称", topDeptName);

            return result;

        }

        /// <summary>
        /// 描述：获取用户的角色
        /// </summary>
        /// <param name="userID">用户ID [必填]</param>
        public static string[] GetUserRolesByUserID(string userID)
        {
            // Returns the distinct names of the user's type-2 groups in row order. Any failure
            // yields an empty array, which the filter builders above treat as having no role.
            List<string> roles = new List<string>();
            string strError = "";
            if (string.IsNullOrWhiteSpace(userID))
            {
                return roles.ToArray();
            }

            string sql = "SELECT groups.[名称], groups.[机构ID], groups.[编码] FROM FLOW_USERS users \r\n" +
                          "LEFT JOIN FLOW_USER_ROLE roles ON users.[用户ID] = roles.[用户ID] \r\n" +
                          "LEFT JOIN FLOW_GROUPS groups ON roles.[机构ID] = groups.[机构ID] WHERE groups.[类型] = 2 AND users.[用户ID] = '{0}'";
            sql = string.Format(sql, userID.Replace("'", "''"));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref strError);
            if (dt == null || strError != "" || dt.Rows.Count == 0)
            {
                return roles.ToArray();
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string role = DBTool.ToString(dt.Rows[i]["名称"]);

                if (!roles.Contains(role))
                {
                    roles.Add(role);
                }
            }

            return roles.ToArray();

        }

        public static string[] getDeptManID(string deptID)
        {
            // Returns the IDs of all users with a role row in the given group, or null when the
            // query fails or finds nothing. A null deptID is searched as an empty ID. DISTINCT
            // applies to the name and ID pair.
            string sql = string.Format(@"select distinct FLOW_USERS.名称 ,FLOW_USERS.用户ID
                            from FLOW_USERS left join FLOW_USER_ROLE on  FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
                            left join FLOW_GROUPS on FLOW_USERS.用户ID = FLOW_GROUPS.机构ID
                            where FLOW_USER_ROLE.机构ID= '{0}'", (deptID ?? "").Replace("'", "''"));
            List<string> userIDS = new List<string>();
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);

            if (dt == null||dt.Rows.Count==0)
            {
                return null;
            }

            for(int i=0;i<dt.Rows.Count;i++)
            {
                string userID = dt.Rows[i]["用户ID"].ToString();
                userIDS.Add(userID);
             
            }
            return userIDS.ToArray();
            
        }

        public static string getAllProjectID(string userID)
        {
            // userID may be a single ID or a comma-separated list; each item is quoted. Projects
            // come from the crew table and from user change records, and each query is distinct
            // only within itself, so a project found by both appears twice.
            string userIdList = ToSqlInList(userID);
            string sql = string.Format(@" select distinct projectid from [CIV_RENTELIN_PROJECT_CREW] where userid in ({0})",userIdList);
            string sql1 = string.Format(@"select distinct ProjectID from CIV_RENTELIN_PROJECT_USER_CHANGE_RECORD  where ChangedUserID in ({0})", userIdList);         
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql1);

            if (dt == null&&dt1==null)
            {
                return null;
            }

            List<string> projectIDs = new List<string>();

            for(int i=0;i<dt.Rows.Count;i++)
            {
                projectIDs.Add(dt.Rows[i]["projectid"].ToString());
            }

            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                projectIDs.Add(dt1.Rows[i]["ProjectID"].ToString());
            }

            // An empty result becomes null so that callers can substitute the literal null in
            // their IN clause.
            if(projectIDs.Count==0)
            {
                return null;
            }
         
            // The IDs are joined without quotes, e.g. "p1,p2".
            return string.Join(",",projectIDs.ToArray());        
        
        }

        public static string getOtherProject(string userID)
        {
            // Finds the projects linked through the case flow to cases whose handler is in userID;
            // rows without a linked project are excluded in SQL. Returns null only when the query
            // fails and an empty string when no row matches.
            string sql = String.Format(@"select distinct  caseflow.ProjectID from [LANDFLOWGLOB] glob 
                                            left join [CIV_RENTELIN_PROJECT_CASEFLOW] caseflow
                                            on glob.案件编号 = caseflow.CaseNO
                                            where ProjectID is not null and  glob.承办人ID in ({0}) ",ToSqlInList(userID));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null)
            {
                return null;
            }
            List<string> projectids = new List<string>();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                projectids.Add(dt.Rows[i]["ProjectID"].ToString());
            }
            return string.Join(",",projectids.ToArray());        
        }

        public static string getUserCaseNO(string userID)
        {
                  // Gathers case numbers from two sources: cases the user handles, and cases of
                  // projects whose change records name the user. Each number is wrapped in single
                  // quotes so the result drops straight into an IN list, e.g. "'c1','c2'". A case
                  // found by both queries appears twice, and null is returned when nothing is
                  // found.
                  string sql = String.Format(@"select distinct  caseflow.CaseNO from [LANDFLOWGLOB] glob 
            left join [CIV_RENTELIN_PROJECT_CASEFLOW] caseflow
            on glob.案件编号 = caseflow.CaseNO  where glob.承办人ID in ({0}) and CaseNO is not null ",ToSqlInList(userID));      
                  string sql1=String.Format(@" select distinct caseflow.CaseNO from  [CIV_RENTELIN_PROJECT_CASEFLOW] caseflow 
            left join CIV_RENTELIN_PROJECT_USER_CHANGE_RECORD  record
            on caseflow.ProjectID =record.ProjectID
            where  record.ChangedUserID in ({0}) and caseflow.CaseNO is not null",ToSqlInList(userID));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql1);
            if (dt == null && dt1 == null)
            {
                return null;
            }
            List<string> caseno = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                caseno.Add("'" + dt.Rows[i]["CaseNO"].ToString() + "'");
            }
            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                caseno.Add("'"+dt1.Rows[i]["CaseNO"].ToString()+"'");
            }
            if (caseno.Count == 0)
            {
                return null;
            }
            return string.Join(",", caseno.ToArray());
        }

        /// <summary>
        /// 描述:获取字符串中每个汉字的拼音首字母。
        /// </summary>
        /// <param name="strText">要获取拼音的字符串</param>
        /// <returns></returns>
        public static string GetChineseSpell(string strText)
        {
            // Builds the result one character at a time; each character becomes one letter or
            // stays unchanged.
            string myStr = "";
            for (int i = 0; i < strText.Length; i++)
            {
                myStr += getoneSpell(strText.Substring(i, 1));
            }
            return myStr;
        }

        /// <summary>
        /// 描述：返回单个汉字的拼音首字母
        /// </summary>
        /// <param name="cnChar">需要获取拼音的字符</param>
        public static string getoneSpell(string cnChar)
        {
            // The character is converted with Encoding.Default, so which characters give two or
            // more bytes depends on the process's default encoding. A character that encodes to a
            // single byte, such as an ASCII letter, comes back unchanged.
            byte[] arrCN = System.Text.Encoding.Default.GetBytes(cnChar);
            if (arrCN.Length > 1)
            {
                int area = (short)arrCN[0];
                int pos = (short)arrCN[1];
                // Only the first two bytes are combined into one number: bytes 200 and 10 give
                // 200*256+10 = 51210.
                int code = (area << 8) + pos;
                //区位码1601对应的GB2312编码值为"45217"
                int[] areacode = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52698, 52698, 52980, 53689, 54481 };
                // areacode is non-decreasing. Slot i matches when code lies in [areacode[i],
                // areacode[i+1]), with 55290 as the upper end of the last slot; equal neighbours
                // form an empty range, so those slots are never returned. A match at slot i
                // returns the single byte 65+i decoded as text, e.g. i = 2 gives "C".
                for (int i = 0; i < 26; i++)
                {
                    int max = 55290;
                    if (i != 25) max = areacode[i + 1];
                    if (areacode[i] <= code && code < max)
                    {
                        return System.Text.Encoding.Default.GetString(new byte[] { (byte)(65 + i) });
                    }
                }
                // A code below the first entry or at or above the upper end matches no slot and
                // returns the character unchanged.
                return cnChar;
            }
            return cnChar;
        }
    }
}
