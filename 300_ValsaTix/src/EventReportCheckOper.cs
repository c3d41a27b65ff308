/*
 * Returns reported project events joined with their project's code, name and address, limited to
 * what the caller may see, and also exports them as JSON. GetReportedProjects picks a visibility
 * rule from the caller's roles, turns the allowed user IDs into project IDs through
 * getAllProjectID, and appends the optional filters. It then counts the matches, optionally pages
 * them, and maps each row to a model. Each optional text filter enters the SQL through SqlEscape,
 * and sort fields must pass IsSortFieldList before paging. Status and message come back through
 * statusCode and errMsg, with an empty list on early exits.
 */
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ValsaTix
{
    public class EventReportCheckOper
    {
        public List<EventReportCheckModel> GetReportedProjects(string userID, string projectName, string easCode
            , int pageSize, int pageIndex, string sortFields, string direction, string useGasType
            , string approvalMan, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            totalNum = 0;
            List<EventReportCheckModel> result = new List<EventReportCheckModel>();
            // A null or blank userID returns EX21001 and an empty list before any database call is
            // made.
            if (String.IsNullOrWhiteSpace(userID))
            {
                statusCode = "EX21001";
                errMsg = "用户未登录或已退出";
                return result;
            }

            //查询执行条件
            OverTimeTaskOper.GetUserFullInfoByUserID(userID);
            // The roles decide the department branch below. An empty role array skips that loop
            // and leaves the caller in the own-projects branch.
            string[] roles = OverTimeTaskOper.GetUserRolesByUserID(userID);
            bool isLoginLeader = false;
            bool isDeptLeader = false;

            //字段SQL
            string sql =
                @"select T2.*,main.EASCODE,main.PROJECTNAME,main.PROJECTADDR FROM CIV_GD_RENTELIN_PROJECT_EVENTANDLOG T2
                        left join (select ID,EASCODE,PROJECTNAME,PROJECTADDR from CIV_RENTELIN_PROJECT_MAIN) main
                        on T2.PROJECTID = main.ID
                        WHERE 1=1";

            //集团领导
            if (OverTimeTaskOper.IsLoginLeader(userID, "集团领导"))
            {
                // A caller with the "集团领导" role gets no project restriction, so every event row
                // stays in the query.
                isLoginLeader = true;
                sql = (sql ?? "");
            }

            //建设管理单位领导 组织机构申请填报所属部门的所有项目；（全局可见）
            //施工单位领导 组织机构申请填报所属部门的所有项目；（全局可见）
            //工程录入员 组织机构申请填报所属部门的所有项目；（全局可见）
            //二级分派授权人：获取该授权人及下属人员相应的所有项目
            if (!isLoginLeader)
            {
                List<string> deptMans = new List<string>();
                string[] rolearr = { "建设管理单位领导", "工程录入员", "施工单位领导", "二级分派授权人", "总监","二级分派授权人","信息规划部指定授权人" };

                // Each matching role adds the members of the caller's department, so a role listed
                // twice adds the same members twice. The IN filter is appended only after the last
                // role, whenever some role matched; with no members found it matches no rows.
                for (int i = 0; i < roles.Length; i++)
                {
                    if (rolearr.Contains(roles[i]))
                    {
                        isDeptLeader = true;
                        string deptid = "";
                        Dictionary<string, string> dictUserInfo = OverTimeTaskOper.GetUserFullInfoByUserID(userID);

                        // deptid ends up as the value under the "机构ID" key when the user info has
                        // it, and otherwise stays empty. The loop repeats the same lookup once per
                        // entry.
                        foreach (KeyValuePair<string, string> kv in dictUserInfo)
                        {
                            if (dictUserInfo.Keys.Contains("机构ID"))
                            {
                                deptid = dictUserInfo["机构ID"].ToString();
                            }
                        }
                        string[] mansID = OverTimeTaskOper.getDeptManID(deptid);
                        deptMans.AddRange(mansID);
                    }
                    if (i == roles.Length - 1 && isDeptLeader)
                    {
                        string allProID = getAllProjectID(String.Join(",",deptMans.ToArray()));
                        sql += string.Format(" and PROJECTID IN ({0}) ", allProID);
                    }
                }
            }

            //其他用户只能查看自己参与的项目
            if (!isLoginLeader && !isDeptLeader)
            {
                // Neither leader kind: only projects whose crew includes the caller qualify. If
                // the caller is on no crew, getAllProjectID returns "null", and "in(null)" yields
                // an empty list.
                string allProID = getAllProjectID(userID);
                sql += string.Format(" and PROJECTID in({0}) ", allProID);
            }
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                // projectName and useGasType match anywhere inside the column through LIKE with
                // wildcards on both sides, while easCode and approvalMan must match exactly.
                // Quotes are doubled, so "O'Neil" becomes 'O''Neil'.
                sql += string.Format(" and main.PROJECTNAME like '%{0}%'", SqlEscape(projectName));
            }
            if (!string.IsNullOrWhiteSpace(easCode))
            {
                sql += string.Format(" and main.EASCODE = '{0}'", SqlEscape(easCode));
            }
            if (!string.IsNullOrWhiteSpace(useGasType))
            {
                sql += string.Format(" and EVENTTYPE like '%{0}%'", SqlEscape(useGasType));
            }
            if (!string.IsNullOrWhiteSpace(approvalMan))
            {
                sql += string.Format(" and REPORTERNAME = '{0}'", SqlEscape(approvalMan));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                // Both date bounds are inclusive, and either one may be given alone.
                sql += string.Format(" and REPORTTIME >= '{0}'", SqlEscape(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(" and REPORTTIME <= '{0}'", SqlEscape(dateTo));
            }

            // The count runs on the filtered but unpaged query, so totalNum is the full match
            // count whatever page is requested.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);


            //获取分页数据
            if (pageIndex > 0 && pageSize > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                if (!IsSortFieldList(sortFields))
                {
                    statusCode = "EX21002";
                    errMsg = "排序字段无效";
                    return result;
                }
                // Example: pageSize 20 and pageIndex 3 give begin 41 and end 61, so end is always
                // begin plus pageSize.
                int beginindex = pageSize * (pageIndex - 1) + 1;
                int endindex = pageSize * pageIndex + 1;
                // The descending flag is true only for the exact lowercase "desc".
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields,
                    beginindex, endindex, direction == "desc");
            }


            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // errMsg is the same variable already passed to GetRecordCount, so any text it still
            // holds here also leads to EX21002.
            if (dt == null || errMsg != "")
            {
                statusCode = "EX21002";
                errMsg = "操作数据库失败," + errMsg;
                return result;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                EventReportCheckModel model = new EventReportCheckModel();
                // Because finally runs even after continue, a row with a missing column is still
                // added, partly filled. errMsg then keeps the last such exception's message while
                // statusCode stays "".
                try
                {
                    model.PROJECTID = dr["PROJECTID"].ToString();
                    model.PROJECTNAME = dr["PROJECTNAME"].ToString();
                    model.ADDRESS = dr["ADDRESS"].ToString();
                    model.EASCODE = dr["EASCODE"].ToString();
                    model.ID = dr["ID"].ToString();
                    model.EVENTSOURCE = dr["EVENTSOURCE"].ToString();
                    model.EVENTSTATE = dr["EVENTSTATE"].ToString();
                    model.EVENTTYPE = dr["EVENTTYPE"].ToString();
                    model.EVENTCLASS = dr["EVENTCLASS"].ToString();
                    model.DISTRICTNAME = dr["DISTRICTNAME"].ToString();
                    model.DESCRIPTION = dr["DESCRIPTION"].ToString();
                    model.IMAGES = dr["IMAGES"].ToString();
                    model.AUDIOS = dr["AUDIOS"].ToString();
                    model.REPORTERGROUP = dr["REPORTERGROUP"].ToString();
                    model.REPORTTIME = dr["REPORTTIME"].ToString();
                    model.REASON = dr["REASON"].ToString();
                    model.USERCODE = dr["USERCODE"].ToString();
                    model.USERNAME = dr["USERNAME"].ToString();
                    model.USERTEL = dr["USERTEL"].ToString();
                    model.EXIST = dr["EXIST"].ToString();
                    model.EVENTCODE = dr["EVENTCODE"].ToString();
                    model.MONEY = dr["MONEY"].ToString();
                    model.PROJECTADDR = dr["PROJECTADDR"].ToString();
                    model.REPORTERNAME = dr["REPORTERNAME"].ToString();
                    model.ISINSITE = dr["ISINSITE"].ToString();
                    model.DOCURL = dr["DOCURL"].ToString();
                    model.CHECKEDDEPT = dr["CHECKEDDEPT"].ToString();

                }
                catch (Exception e1)
                {
                    errMsg = e1.Message;
                    continue;
                }
                finally
                {
                    result.Add(model);
                }
            }
            return result;
        }
        public List<string> export(string userID)
        {
            //字段SQL
            string sql =
                @"select T2.*,main.EASCODE,main.PROJECTNAME,main.PROJECTADDR FROM CIV_GD_RENTELIN_PROJECT_EVENTANDLOG T2
                        left join (select ID,EASCODE,PROJECTNAME,PROJECTADDR from CIV_RENTELIN_PROJECT_MAIN) main
                        on T2.PROJECTID = main.ID
                        WHERE 1=1";
            // The visibility restriction on T2.PROJECTID is left entirely to
            // LimitsOfRank.ProjectidLimits. No paging or filters apply, and the whole table is
            // returned as a single JSON string in a one-element list.
            sql = LimitsOfRank.ProjectidLimits(userID, sql, " T2.PROJECTID ");

            List<string> result = new List<string>();
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            result.Add(ConvertToJson.ToJson(dt));
            return result;
        }
        /// <summary>
        /// 根据用户ID获取有权限获取的项目ID列表
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public static string getAllProjectID(string userID)
        {
            List<string> userIDs = new List<string>();
            // The comma-separated input keeps only the parts that parse as long, in canonical
            // form. For example, "12, x,007" becomes the IDs 12 and 7.
            foreach (string part in (userID ?? "").Split(','))
            {
                long id;
                if (long.TryParse(part.Trim(), out id))
                {
                    userIDs.Add(id.ToString());
                }
            }
            if (userIDs.Count == 0)
            {
                // The literal "null" keeps a caller's IN (...) clause valid SQL while it matches
                // nothing.
                return "null";
            }
            string sql = string.Format(" select distinct projectid from [CIV_RENTELIN_PROJECT_CREW] where userid in ({0})", String.Join(",", userIDs.ToArray()));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt.Rows.Count == 0)
            {
                return "null";
            }
            List<string> projects = new List<string>();
            for (int j = 0; j < dt.Rows.Count; j++)
            {
                projects.Add(dt.Rows[j]["projectid"].ToString());
            }
            // The result is the distinct project IDs of every crew any given user belongs to,
            // comma-joined for direct use inside IN (...).
            return String.Join(",", projects.ToArray());
        }

        private static string SqlEscape(string value)
        {
            // Single quotes are doubled so the value can sit inside a quoted SQL literal. Null
            // stays null, but callers only pass non-blank text.
            return value == null ? null : value.Replace("'", "''");
        }

        private static bool IsSortFieldList(string value)
        {
            // Each comma part must be one column token, optionally followed by asc or desc in any
            // case. The column may use only letters, digits, '_' and '.'. "NAME asc, T2.ID"
            // passes. "NAME asc desc" (three tokens), "a,,b" (an empty part) and "x;" all fail.
            foreach (string part in value.Split(','))
            {
                string[] tokens = part.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0 || tokens.Length > 2)
                {
                    return false;
                }
                if (tokens.Length == 2
                    && !tokens[1].Equals("asc", StringComparison.OrdinalIgnoreCase)
                    && !tokens[1].Equals("desc", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                foreach (char c in tokens[0])
                {
                    if (!(char.IsLetterOrDigit(c) || c == '_' || c == '.'))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
