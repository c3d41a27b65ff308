/*
 * Builds SQL text for lookups and paged listings of patrol events, leak-repair events, patrol
 * staff and work-order overviews. It runs that text through DatabaseHelper.Instance and maps each
 * returned row into result objects. Most listing methods follow one path: fill default table and
 * column names, append filter clauses with single quotes doubled and identifiers bracketed by
 * QuoteIdentifier, count matches with GetRecordCount on the unpaged text, wrap it with
 * GetPagedQuerySql2 when page size, page number and sort fields are all given, then read the
 * table. Most methods report outcome through statusCode and errMsg out parameters, with "0000"
 * meaning success, while GetEventListWithPaging throws instead. GetPatrolerPositionByRole hands
 * the user IDs it finds to GetPatrolerPositionByIDList, and the private helpers shape identifiers
 * and ID lists for several of the queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using MelveTec.Security;
using MelveTec.Security.Cache;
using CityWorkFlow.Module;
using CityTables;
using RalveNia.DAL.Common_Model;
using RalveNia.DAL.LawEvent_Model;
using RalveNia.DAL;


namespace TelnoDex
{
    public partial class EventManageOper
    {

        //获取巡查事件类型列表
        public List<string> GetPatrolEventTypeList(string tableName, string typeField, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            // An empty table name falls back to the patrol report table and an empty field to its
            // major-category column, so a call with both empty lists the categories of that table.
            tableName = string.IsNullOrEmpty(tableName) ? "巡查上报事件表" : tableName;
            typeField = string.IsNullOrEmpty(typeField) ? "事件大类" : typeField;
            List<string> ret = new List<string>();
            // Grouping by the type column returns each distinct value once, so the list has no
            // duplicates; both names pass through QuoteIdentifier before being placed in the text.
            string sql = string.Format("select {0} from dbo.{1} group by {0}", QuoteIdentifier(typeField), QuoteIdentifier(tableName));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Any non-empty errMsg from the helper counts as failure even when a table came back,
            // and failure returns null rather than an empty list, with code 2001.
            if (dt == null || errMsg != "")
            {
                errMsg = "EX2001：无法获取巡查上报事件类型列表，请联系开发人员";
                statusCode = "2001";
                return null;
            }
            foreach (DataRow var in dt.Rows)
            {
                // The row is indexed by typeField exactly as passed, so the caller must give a
                // plain column name; a bracketed name would still quote correctly in SQL but would
                // not match the result column.
                ret.Add(DBTool.ToString(var[typeField]));
            }
            return ret;
        }

        //获取事件处理站点列表
        public List<string> GetDealStationList(string eventType, string tbName, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            List<string> ret = new List<string>();
            // tableName stays empty when tbName is empty and eventType is neither of the two known
            // values.
            string tableName = "";
            if (string.IsNullOrEmpty(tbName))
            {
                // With no explicit table, the event type chooses between the patrol report table
                // and the leak-repair table; both defaults carry the dbo prefix, which
                // QuoteIdentifier splits into [dbo].[name].
                if (eventType == "巡查维修")
                {
                    tableName = "dbo.巡查上报事件表";
                }
                else if (eventType == "检漏维修")
                {
                    tableName = "dbo.检漏维修事件表";
                }
            }
            else
            {
                // A caller-supplied table is used as given, so it needs its own schema prefix if
                // one is wanted, unlike the other methods here, which prepend dbo themselves.
                tableName = tbName;
            }
            string sql = string.Format("select 处理站点 from {0} group by 处理站点", QuoteIdentifier(tableName));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // An empty result also sets code 2001, but only a null table returns early, so a query
            // that finds no stations returns an empty list together with the error code, and a
            // table that arrives with an error message is still read row by row.
            if (dt == null || dt.Rows.Count < 1 || errMsg != "")
            {
                errMsg = "EX2001：无法获取事件处理站点列表，请联系开发人员";
                statusCode = "2001";
                if (dt == null)
                    return ret;
            }
            foreach (DataRow var in dt.Rows)
            {
                ret.Add(DBTool.ToString(var["处理站点"]));
            }
            return ret;
        }

        //根据角色名称获取远程巡检人员坐标位置
        public List<PatrolPersonInfo> GetPatrolerPositionByRole(string role, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            string result = "";
            // The format string has no placeholder, so role is not used at this step; the join
            // only links each user-role row to its group.
            string sql = string.Format("select 用户ID from dbo.FLOW_USER_ROLE t1,dbo.FLOW_GROUPS t2\r\n                            where t1.机构ID = t2.机构ID", role);
            // The role string is split on commas and each name quoted with inner quotes doubled,
            // so "A,B'C" becomes in ('A','B''C').
            sql += string.Format(" and t2.名称 in ({0}) ", string.Join(",", role.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            // This overload gives no error text; only a null or empty result marks failure,
            // reported as 3001.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows.Count < 1)
            {
                statusCode = "3001";
                errMsg = "该角色没有查询到对应人员";
                return null;
            }
            List<string> IDList = new List<string>();
            foreach (DataRow var in dt.Rows)
            {
                IDList.Add(var["用户ID"].ToString());
            }
            // The collected IDs become one comma-separated string such as "3,6", the form
            // GetPatrolerPositionByIDList expects.
            result = string.Format("{0}", string.Join(",", IDList.Select(a => string.Format("{0}", a))));
            // The position lookup keeps only patrol members marked EXIST = 1, so it can return
            // null even when the role has users; that case also yields 3001.
            List<PatrolPersonInfo> r = GetPatrolerPositionByIDList(result);
            if (r == null)
            {
                statusCode = "3001";
                errMsg = "该角色没有查询到对应人员";
            }
            return r;
        }

        //根据应急抢险人员ID列表字符串查询巡检人员ID
        //例如： 2,3,5,6 查询出ID为3和6的远程巡测人员坐标位置
        public List<PatrolPersonInfo> GetPatrolerPositionByIDList(string IDList)
        {
            //增加巡检状态判断
            string sql = "select t1.*,t2.STATE,t2.USERID,t3.工号,t3.名称 from dbo.PATROLPOSITON t1\r\n                            left join dbo.PATROLMAN t2 on t1.PATROLERID = t2.USERID\r\n                            left join dbo.FLOW_USERS t3 on t3.用户ID = t2.USERID\r\n                            where t2.EXIST = 1";
            // An empty or whitespace list adds no user filter, so every patrol member with EXIST =
            // 1 that has a position row is returned.
            if (!string.IsNullOrWhiteSpace(IDList))
            {
                // Non-numeric entries are removed first, so "2, x,5" becomes in (2,5).
                sql += string.Format(" and t3.用户ID in ({0})", FilterNumericIds(IDList));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows.Count < 1)
            {
                // No match gives null rather than an empty list; GetPatrolerPositionByRole relies
                // on this to set its error code.
                return null;
            }
            List<PatrolPersonInfo> result = new List<PatrolPersonInfo>();
            foreach (DataRow var in dt.Rows)
            {
                PatrolPersonInfo ppi = new PatrolPersonInfo();
                // DataTable column lookup falls back to a case-insensitive match, which is how
                // "UserID", "State" and "PatrolPosition" find the USERID, STATE and PATROLPOSITION
                // columns.
                ppi.ID = DBTool.ToString(var["UserID"]);
                // Role and name come from a per-row user lookup rather than from the joined 名称
                // column, so each row costs one MemberQuery call plus one department lookup; the
                // roles are joined with commas.
                MemberUser user = MemberQuery.GetUserInfo(DBTool.ToInt(ppi.ID));
                ppi.Role = string.Join(",", user.RoleNameArray);
                ppi.Name = user.UserName;
                ppi.Department = WorkFlowSupport.GetDepartmentByUserID3(DBTool.ToInt(ppi.ID));
                // A state of 0 maps to 离线 and every other value to 在线.
                ppi.State = DBTool.ToInt(var["State"]) == 0 ? "离线" : "在线";
                ppi.XY = DBTool.ToString(var["PatrolPosition"]);
                result.Add(ppi);
            }
            return result;
        }

        //只保留逗号分隔列表中的整数ID
        private static string FilterNumericIds(string ids)
        {
            // n only receives the TryParse output; the kept strings are the trimmed originals, so
            // " 05" stays "05" rather than becoming "5".
            int n;
            // Entries that do not parse as int are dropped silently, so "2, x,5" yields "2,5"; if
            // nothing survives the result is empty and the caller's "in ()" clause is invalid SQL.
            return string.Join(",", ids.Split(',').Select(s => s.Trim()).Where(s => int.TryParse(s, out n)));
        }

        //将表名或字段名（可带架构前缀）写成方括号限定的标识符
        private static string QuoteIdentifier(string name)
        {
            // Each dot-separated part is stripped of surrounding brackets and any inner ']' is
            // doubled before re-wrapping, so "dbo.[a]b]" becomes "[dbo].[a]]b]" and a name cannot
            // close its bracket early.
            return string.Join(".", name.Split('.').Select(p => "[" + p.Trim().TrimStart('[').TrimEnd(']').Replace("]", "]]") + "]"));
        }

        //将逗号分隔的字段名列表逐个写成限定标识符
        private static string QuoteIdentifierList(string names)
        {
            // Each comma-separated part is bracketed on its own, so a sort direction cannot be
            // written into sortFields: "a desc" would become "[a desc]"; direction goes through
            // the separate argument.
            return string.Join(",", names.Split(',').Select(s => QuoteIdentifier(s)));
        }

        //获取在线巡查人员列表(带分页,有效和总里程的计算规则应该与物联网保持一致)
        public List<PatrolPersonInfo> GetPatrolPersonWithPaging(int pageSize, int pageNum, string sortFields, string direction,
            string roleName, string state, string department, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<PatrolPersonInfo> result = new List<PatrolPersonInfo>();
            // The {0} placeholder is filled with the per-user mileage subquery; the outer filter
            // keeps only rows whose group type is 2 while the subquery sums mileage only for users
            // in groups of type 1.
            string sql = "select distinct T.用户编号,st.在线里程,st.有效里程,t1.STATE 状态,t3.名称 角色,t4.名称,t5.PATROLPOSITION 坐标位置 from dbo.PATROLSTATISTICS T\r\n                          left join dbo.PATROLMAN t1 on T.用户编号 = t1.USERID\r\n                          left join dbo.FLOW_USER_ROLE t2 on T.用户编号 = t2.用户ID\r\n                          left join dbo.FLOW_GROUPS t3 on t2.机构ID = t3.机构ID\r\n                          left join dbo.FLOW_USERS t4 on T.用户编号 = t4.用户ID\r\n                          left join dbo.PATROLPOSITON t5 on T.用户编号 = t5.PATROLERID\r\n                          left join ({0}) sT on st.用户编号 = T.用户编号\r\n                          where t3.类型 = 2";
            string subsql = "select 用户编号,SUM(CAST(在线里程 as bigint)) 在线里程,SUM(CAST(有效里程 as bigint)) 有效里程 \r\n                              from dbo.PATROLSTATISTICS t1,dbo.FLOW_USER_ROLE t2,dbo.FLOW_GROUPS t3\r\n                              where t1.用户编号 = t2.用户ID and t2.机构ID = t3.机构ID and t3.类型=1 ";
            // The date window is added only when both bounds are present, and it narrows the
            // mileage sums, not which users are listed, because the subquery is left-joined onto
            // every statistics row.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // Dates are written back with DateTime.ToString(), so the text sent to the
                // database uses the current culture's default format.
                DateTime fr = DateTime.Now;
                DateTime.TryParse(dateFrom, out fr);
                DateTime to = DateTime.Now;
                DateTime.TryParse(dateTo, out to);
                // TryParse leaves DateTime.MinValue on failure, not the DateTime.Now set above, so
                // an unparseable date turns that bound into the minimum date; the range here is
                // end-exclusive with no extra day added.
                subsql += string.Format(" and 在线日期 >= '{0}' and 在线日期 < '{1}' ", fr.ToString(), to.ToString());
            }
            // Grouping by user leaves one summed mileage row per user, so the left join adds at
            // most one mileage row to each outer row.
            subsql += " GROUP by 用户编号 ";
            // The grouped subquery replaces {0} in the outer text.
            sql = string.Format(sql, subsql);
            if (!string.IsNullOrWhiteSpace(state))
            {
                // State is compared as text against PATROLMAN.STATE, with quotes doubled.
                sql += string.Format(" and t1.STATE = '{0}'", state.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(roleName))
            {
                // The role filter matches the group name exactly, among groups whose type is 2.
                sql += string.Format(" and t3.名称 = '{0}'", roleName.Replace("'", "''"));
            }
            // By this point sql no longer holds a {0} placeholder, so this second Format only
            // matters if a filter value itself contains brace sequences, which would make Format
            // throw or substitute them.
            sql = string.Format(sql, subsql);
            // The total counts rows before the department filter; with a department it is
            // recounted after filtering below.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // x is the first row number of the page and y one more than its last, e.g.
                // pageSize 10 and pageNum 3 give x = 21 and y = 31, covering rows 21 to 30.
                int x = pageSize * (pageNum - 1) + 1;
                int y = pageSize * pageNum + 1;
                if (!string.IsNullOrEmpty(department))
                {
                    // With a department filter the whole sorted result is fetched, because
                    // department is only known after a per-row lookup; the page is cut later in
                    // memory.
                    x = 1;
                    y = int.MaxValue;
                }
                // Only the exact lowercase "desc" passes true; any other direction, including
                // "DESC", passes false.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, QuoteIdentifierList(sortFields), x, y, direction == "desc" ? true : false);
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // The count step's errMsg is overwritten here, so only a failure of this query is
            // reported, as code 1004 with a null result.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取巡检人员数据失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow var in dt.Rows)
            {
                PatrolPersonInfo itemdr = new PatrolPersonInfo();
                // Because 角色 is in the distinct select list, a user who belongs to several
                // matching groups gives one row per group.
                itemdr.ID = DBTool.ToString(var["用户编号"]);
                itemdr.State = DBTool.ToString(var["状态"]);
                itemdr.Name = DBTool.ToString(var["名称"]);
                // Mileage is stored in units a million times smaller than the returned value, e.g.
                // 2,345,678 becomes 2.35 after rounding to two places.
                itemdr.PatrolDistance = Math.Round(DBTool.ToDouble(var["在线里程"]) * 1.0 / 1000000, 2);
                itemdr.ValidDistance = Math.Round(DBTool.ToDouble(var["有效里程"]) * 1.0 / 1000000, 2);
                // Convert.ToInt32 throws if 用户编号 is empty or non-numeric, unlike the DBTool
                // conversions used for the other fields.
                itemdr.Department = WorkFlowSupport.GetDepartmentByUserID3(System.Convert.ToInt32(itemdr.ID));
                itemdr.XY = DBTool.ToString(var["坐标位置"]);
                // Department is matched in memory; with a department the page is cut after
                // matching.
                if (!string.IsNullOrEmpty(department) && itemdr.Department == department)
                    result.Add(itemdr);
                if (string.IsNullOrEmpty(department))
                    result.Add(itemdr);
            }
            if (!string.IsNullOrEmpty(department))
            {
                // After in-memory matching the total is recounted, e.g. 40 matching rows with
                // pageSize 10 and pageNum 2 skip 10 and return rows 11 to 20 with totalNum 40.
                totalNum = result.Count;
                if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
                    result = result.Skip(pageSize * (pageNum - 1)).Take(pageSize).ToList();
            }
            // Both outputs are reset here, so any message left by the count step does not reach
            // the caller on success.
            statusCode = "0000";
            errMsg = "";
            return result;
        }

        //根据时间、站点、检漏管线类型、以及验证口径（包括暂未验证）获取检漏事件列表(带分页)
        public List<LeakEventInfo> GetLeakEventWithPaging(int pageSize, int pageNum, string sortFields, string direction,
            string leakType, string dealStation, string verifyDN, string dateFrom, string dateTo, string tableName, string typeField, string DNField,
            out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            // Empty table, type field and diameter field fall back to the leak-repair table, its
            // 事件类型 column and its 口径_验证 column.
            tableName = string.IsNullOrEmpty(tableName) ? "检漏维修事件表" : tableName;
            typeField = string.IsNullOrEmpty(typeField) ? "事件类型" : typeField;
            DNField = string.IsNullOrEmpty(DNField) ? "口径_验证" : DNField;
            List<LeakEventInfo> result = new List<LeakEventInfo>();
            // The "where 1=1" base lets every optional filter be appended with a leading " and" in
            // any combination.
            string sql = string.Format("select * from dbo.{0} where 1=1 ", QuoteIdentifier(tableName));
            if (!string.IsNullOrWhiteSpace(leakType))
            {
                // leakType is compared for equality against the column named by typeField, after
                // bracketing that name.
                sql += string.Format(" and {1} = '{0}'", leakType.Replace("'", "''"), QuoteIdentifier(typeField));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime fr = DateTime.Now;
                // Both bounds must be present for the date window to apply; a single bound is
                // ignored.
                DateTime.TryParse(dateFrom, out fr);
                DateTime to = DateTime.Now;
                DateTime.TryParse(dateTo, out to);
                // One day is added so that dateTo is inclusive, e.g. dateTo 2-10 keeps reports up
                // to but not including 2-11 00:00.
                to = to.AddDays(1);
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}'", fr.ToString(), to.ToString());
            }
            if (!string.IsNullOrWhiteSpace(dealStation))
            {
                // The station is matched as a substring; only quotes are escaped, so % and _ typed
                // in dealStation act as LIKE wildcards.
                sql += string.Format(" and 处理站点 like '%{0}%'", dealStation.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(verifyDN))
            {
                // The exact value "暂未验证" selects only rows with an empty or null verified
                // diameter.
                if (verifyDN == "暂未验证")
                    sql += string.Format(" and ({0} = '' or {0} is null)", QuoteIdentifier(DNField));
                else
                {
                    // A list that contains "暂未验证" among other values also matches empty or null,
                    // since those rows are what that label stands for; the label itself stays in
                    // the in-list and matches nothing real.
                    if (!verifyDN.Contains("暂未验证"))
                        sql += string.Format(" and {1} in ({0}) ", string.Join(",", verifyDN.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))), QuoteIdentifier(DNField));
                    else
                        sql += string.Format(" and ({1} in ({0}) or {1} = '' or {1} is null) ", string.Join(",", verifyDN.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))), QuoteIdentifier(DNField));
                }
            }
            // The total counts every match before paging, so it stays the full count whichever
            // page is requested.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int x = pageSize * (pageNum - 1) + 1;
                int y = pageSize * pageNum + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, QuoteIdentifierList(sortFields), x, y, direction == "desc" ? true : false);
            }
            // Any errMsg from this query gives code 1004 and a null result, replacing whatever the
            // count step reported.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow var in dt.Rows)
            {
                LeakEventInfo itemdr = new LeakEventInfo();
                itemdr.ID = DBTool.ToString(var["ID"]);
                itemdr.EventCode = DBTool.ToString(var["事件编号"]);
                // LeakType is read from the fixed 事件类型 column regardless of typeField.
                itemdr.LeakType = DBTool.ToString(var["事件类型"]);
                itemdr.State = DBTool.ToString(var["事件状态"]);
                itemdr.DealStation = DBTool.ToString(var["处理站点"]);
                itemdr.Reporter = DBTool.ToString(var["上报人名称"]);
                itemdr.XY = DBTool.ToString(var["坐标位置"]);
                itemdr.ReportDN = DBTool.ToString(var["口径"]);
                // Reads the fixed column 口径_验证 rather than DNField, so a custom DNField filters on
                // one column but reports another.
                itemdr.VerifyDN = DBTool.ToString(var["口径_验证"]) == "" ? "暂未验证" : DBTool.ToString(var["口径_验证"]);
                result.Add(itemdr);
            }
            statusCode = "0000";
            errMsg = "";
            return result;
        }

        //获取检漏管线验证口径的列表,例如：DN50,DN75,暂未验证 (null和''都视作暂未验证)
        public List<string> GetPipeDNList(string tableName, string DNField, out string statusCode, out string errMsg)
        {
            // Returns null with code 2001 on failure.
            errMsg = "";
            statusCode = "0000";
            tableName = string.IsNullOrEmpty(tableName) ? "检漏维修事件表" : tableName;
            DNField = string.IsNullOrEmpty(DNField) ? "口径_验证" : DNField;
            List<string> ret = new List<string>();
            // Groups are ordered by frequency, most common diameter first.
            string sql = string.Format("select {0},COUNT({0}) num from dbo.{1} group by {0}\r\n                            order by num desc", QuoteIdentifier(DNField), QuoteIdentifier(tableName));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                errMsg = "EX2001：无法获取检漏事件的验证口径，请联系开发人员";
                statusCode = "2001";
                return null;
            }
            // Empty and null form separate groups in SQL, so a column holding both yields two 暂未验证
            // entries.
            foreach (DataRow var in dt.Rows)
            {
                // Empty and null group values are both reported as "暂未验证"; COUNT on the column
                // counts no nulls, so a null group sorts with count 0.
                if (DBTool.ToString(var[DNField]) != "")
                    ret.Add(DBTool.ToString(var[DNField]));
                else
                    ret.Add("暂未验证");
            }
            return ret;
        }

        //根据日期、站点、事件类型（大类）获取巡查事件列表(带分页)
        public List<PatrolEventInfo> GetPatrolEventWithPaging(int pageSize, int pageNum, string sortFields, string direction,
            string leakType, string dealStation, string dateFrom, string dateTo, string tableName, string typeField, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            tableName = string.IsNullOrEmpty(tableName) ? "巡查上报事件表" : tableName;
            typeField = string.IsNullOrEmpty(typeField) ? "事件大类" : typeField;
            List<PatrolEventInfo> result = new List<PatrolEventInfo>();
            // The same where 1=1 base as the leak query is built here on the patrol report table.
            string sql = string.Format("select * from dbo.{0} where 1=1 ", QuoteIdentifier(tableName));
            if (!string.IsNullOrWhiteSpace(leakType))
            {
                sql += string.Format(" and {1} = '{0}'", leakType.Replace("'", "''"), QuoteIdentifier(typeField));
            }
            // Both bounds are needed, and one day is added to the upper bound so that dateTo
            // counts as a whole day.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime fr = DateTime.Now;
                DateTime.TryParse(dateFrom, out fr);
                DateTime to = DateTime.Now;
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}'", fr.ToString(), to.ToString());
            }
            if (!string.IsNullOrWhiteSpace(dealStation))
            {
                sql += string.Format(" and 处理站点 like '%{0}%'", dealStation.Replace("'", "''"));
            }
            // Counted before paging, so totalNum is the full number of matches.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // The page window is computed as in the other listings, e.g. pageSize 20 and pageNum 1
            // give x = 1 and y = 21.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int x = pageSize * (pageNum - 1) + 1;
                int y = pageSize * pageNum + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, QuoteIdentifierList(sortFields), x, y, direction == "desc" ? true : false);
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow var in dt.Rows)
            {
                PatrolEventInfo itemdr = new PatrolEventInfo();
                itemdr.ID = DBTool.ToString(var["ID"]);
                itemdr.EventCode = DBTool.ToString(var["事件编号"]);
                // The type is read through typeField, so the column given for filtering must also
                // exist in the result rows.
                itemdr.PatrolType = DBTool.ToString(var[typeField]);
                itemdr.State = DBTool.ToString(var["事件状态"]);
                itemdr.DealStation = DBTool.ToString(var["处理站点"]);
                itemdr.Reporter = DBTool.ToString(var["上报人名称"]);
                itemdr.XY = DBTool.ToString(var["坐标位置"]);
                result.Add(itemdr);
            }
            statusCode = "0000";
            errMsg = "";
            return result;
        }

        //条件查询工单(带分页)
        public EventInfoList GetEventListWithPaging(int pageSize, int pageNum, string sortFields, string direction,
            string eventName, string eventCode, string dateFrom, string dateTo, string reporterIDs, string fieldNames, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            EventInfoList retInfo = new EventInfoList();
            // The event name decides which table is queried next; the result must have at least
            // one row or the Rows[0] read below throws.
            string sql = "select 事件主表 from 工单事件配置表 where 事件名称='" + (eventName == null ? null : eventName.Replace("'", "''")) + "'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Unlike the other listings, this method throws on a database error instead of setting
            // statusCode.
            if (dt == null || errMsg != "")
                throw new Exception("Ex3003:事件名称有误，因此无法获取数据");
            string eventTable = dt.Rows[0]["事件主表"].ToString();
            // eventTable is used unquoted as it comes from the configuration table; rows marked 无效
            // are always excluded.
            sql = string.Format("select t.* from {0} t left join FLOW_USERS u on t.上报人名称 = u.名称 where 事件状态 != '无效'", eventTable);
            if (!string.IsNullOrWhiteSpace(eventCode))
            {
                // The event code must match exactly, with quotes doubled.
                sql = sql + " and 事件编号='" + eventCode.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // Dates are sent as text with whole-day times added, giving an inclusive range
                // from the start of dateFrom to 23:59:59 of dateTo.
                dateFrom += " 00:00:00";
                dateTo += " 23:59:59";
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(reporterIDs))
            {
                // Reporters are matched through the join of 上报人名称 to FLOW_USERS.名称, and only
                // numeric IDs from the list are kept.
                sql = sql + " and u.用户ID in (" + FilterNumericIds(reporterIDs) + ")";
            }
            // The count runs on the filtered, unpaged text, before the sort default is applied.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            // Sorting falls back to report time, so paging applies whenever pageSize and pageNum
            // are positive.
            if (string.IsNullOrWhiteSpace(sortFields))
                sortFields = "上报时间";
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int x = pageSize * (pageNum - 1) + 1;
                int y = pageSize * pageNum + 1;
                // The default sort is report time; the direction argument still decides ascending
                // or descending.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, QuoteIdentifierList(sortFields), x, y, direction == "desc" ? true : false);
            }

            dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
                throw new Exception("Ex3004:查询失败," + errMsg);
            //可以获取字段别名的具体信息了
            string[] fieldNamesList = fieldNames.Split(',');
            foreach (DataRow var in dt.Rows)
            {
                EventInfo info = new EventInfo();
                // The fixed properties are filled only when the chosen event table has that
                // column, so tables with different layouts share this mapping.
                if (dt.Columns.Contains("事件编号"))
                {
                    info.EventCode = DBTool.ToString(var["事件编号"]);
                }
                if (dt.Columns.Contains("现场图片"))
                {
                    info.Picture = DBTool.ToString(var["现场图片"]);
                }
                if (dt.Columns.Contains("现场录音"))
                {
                    info.Audio = DBTool.ToString(var["现场录音"]);
                }
                if (dt.Columns.Contains("坐标位置"))
                {
                    info.Position = DBTool.ToString(var["坐标位置"]);
                }
                if (dt.Columns.Contains("GIS编号"))
                {
                    info.EquipmentCode = DBTool.ToString(var["GIS编号"]);
                }
                if (dt.Columns.Contains("GIS图层"))
                {
                    info.EquipmentLayer = DBTool.ToString(var["GIS图层"]);
                }
                foreach (string item in fieldNamesList)
                {
                    DynamicColumnValue listItem = new DynamicColumnValue();
                    // A requested name missing from the result adds no value, yet it still gets an
                    // alias entry below.
                    if (!dt.Columns.Contains(item))
                    {
                        continue;
                    }
                    listItem.FieldName = item;
                    listItem.FieldValue = DBTool.ToString(var[item]);
                    info.ColumnValue.Add(listItem);
                }
                retInfo.infos.Add(info);
            }
            // Aliases are looked up for the same event table whose name came from the
            // configuration table.
            sql = "select 字段名,别名 from 工单表字段配置表 where 表名='" + eventTable.Replace("'", "''") + "'";
            dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
                throw new Exception("EX3005:获取表字段配置信息失败," + errMsg);
            // Each requested field gets an alias entry, defaulting to its own name when the
            // configuration table has no row for it; the first matching row wins.
            foreach (string field in fieldNamesList)
            {
                DynamicColumnAlias alias = new DynamicColumnAlias();
                alias.FieldName = field;
                alias.FieldAlias = field;
                retInfo.ColumnAlias.Add(alias);//无论如何，都会添加该字段，即使表中不存在该字段
                foreach (DataRow row in dt.Rows)
                {
                    if (DBTool.ToString(row["字段名"]) == field)
                    {
                        alias.FieldAlias = DBTool.ToString(row["别名"]);
                        break;
                    }
                }
            }
            return retInfo;
        }

        //工单概览查询分页
        public List<ProjectItem> GetCaseOverviewBoxWithPagingForBH(int pageSize, int pageIndex, string sortFields, string direction,
                string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowNodeName,string flowName, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ProjectItem> alist = new List<ProjectItem>();

            // The base query comes with its own conditions, so the flow filters are appended with
            // "and".
            string sql = EventMethod.GetCaseOverviewBoxSqlForProject(businessType, operType, station, eventState, eventInfo, dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and  mainTable.流程名称='{0}'", flowName.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and  mainTable.节点名称='{0}'", flowNodeName.Replace("'", "''"));
            }
            // The count covers the base conditions plus both flow filters, before paging.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int x = pageSize * (pageIndex - 1) + 1;
                int y = pageSize * pageIndex + 1;
                // The same page window rule as the other listings, e.g. pageSize 15 and pageIndex
                // 2 give x = 16 and y = 31.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, QuoteIdentifierList(sortFields), x, y, direction == "desc" ? true : false);
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                // Failure returns null with code 1004 and the helper's message appended.
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // The cache lives only for this call and maps an event name to its summary field list.
            Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                ProjectItem item = new ProjectItem();
                item.CaseNo = DBTool.ToString(dr["工单编号"]);
                item.EventCode = DBTool.ToString(dr["事件编号"]);
                item.EventName = DBTool.ToString(dr["事件名称"]);
                bool bHaveTYZF = false;
                // FetchFlowMap runs once per row, adding a lookup for every item on the page.
                var nodearray = FlowConfigOper.FetchFlowMap(item.CaseNo, out bHaveTYZF);
                item.FlowMap = string.Join(",", nodearray.ToArray());
                item.EventState = DBTool.ToString(dr["事件状态"]);
                item.Station = DBTool.ToString(dr["处理站点"]);
                item.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                item.ReporterName = DBTool.ToString(dr["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                item.XY = DBTool.ToString(dr["坐标位置"]);
                item.Area = DBTool.ToString(dr["工程区域"]);
                item.ProjectName = DBTool.ToString(dr["工程名称"]);
                // StepID comes from the query's ID0 column.
                item.StepID = DBTool.ToString(dr["ID0"]);
                item.FlowName = DBTool.ToString(dr["流程名称"]);
                item.FlowID = DBTool.ToString(dr["流程ID"]);
                item.ActiveID = DBTool.ToString(dr["活动ID"]);
                item.IsOver = DBTool.ToString(dr["是否结束"]);
                // NextNodeID is always "0" in this listing.
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(dr["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                item.Direction = DBTool.ToString(dr["移交方向"]);
                item.Opinion = DBTool.ToString(dr["承办意见"]);
                item.BusinessType = DBTool.ToString(dr["业务类型"]);
                List<string> summaryAndField = new List<string>();
                // Summary field names are looked up once per event name within this call and
                // reused for later rows with the same name.
                if (!dictionary.ContainsKey(item.EventName)) //修复缓存中没有的问题
                {
                    summaryAndField = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    dictionary.Add(item.EventName, summaryAndField);
                }
                else
                {
                    summaryAndField = dictionary[item.EventName];
                }
                // The first entry is a comma-separated list of summary aliases whose positions
                // match result columns 摘要0, 摘要1 and so on; a result lacking one of those columns
                // makes the read throw.
                string[] coll = summaryAndField[0].Split(',');//获取摘要字段的别名
                // For aliases 地址,类型 with values "A" and empty, Summary becomes "A — " and
                // SummaryDetail "地址：A&emsp;", which the trimming below reduces to "A" and "地址：A".
                for (int l = 0; l < coll.Length; l++)
                {
                    string a = dt.Rows[i]["摘要" + l].ToString();//获取摘要字段的值
                    // Empty summary values are skipped, so positions without data leave no
                    // separator behind.
                    if (string.IsNullOrWhiteSpace(a)) continue;
                    item.Summary = item.Summary + dt.Rows[i]["摘要" + l].ToString() + " — ";
                    item.SummaryDetail += coll[l] + "：" + dt.Rows[i]["摘要" + l].ToString() + "&emsp;";
                }
                // Drops the trailing "&emsp;" (six characters) left after the last detail entry.
                int ss = item.SummaryDetail.Trim().LastIndexOf('&');
                if (ss >= 0)
                {
                    if (item.SummaryDetail.Trim().Substring(ss).Length == 6)
                        item.SummaryDetail = item.SummaryDetail.Remove(ss).Trim();
                }
                // Drops the trailing dash left after the last summary value; the search runs on
                // the trimmed text whose index also fits the untrimmed string since only trailing
                // spaces differ.
                ss = item.Summary.Trim().LastIndexOf('—');
                if (ss >= 0)
                {
                    if (item.Summary.Trim().Substring(ss).Length == 1)
                        item.Summary = item.Summary.Remove(ss).Trim();
                }
                // Pages, close flag and operation type are copied straight from the row.
                item.DoingPage = DBTool.ToString(dr["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                item.OperType = DBTool.ToString(dr["操作类型"]);
                // The first element is the overtime flag and the second its description; both must
                // be present or the indexing below throws.
                List<string> overTimeList = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName); //获取办理时长
                item.IsOverTime = overTimeList[0];
                item.OverTimeInfo = overTimeList[1];
                // The read time is looked up per row from the case number and current node name.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, "");
                item.BusinessCode = DBTool.ToString(dr["业务编码"]);
                item.EventMainTable = DBTool.ToString(dr["事件主表"]);
                item.FieldGroup = DBTool.ToString(dr["字段集"]);
                item.SummaryField = DBTool.ToString(dr["摘要字段"]);
                item.EventPurview = DBTool.ToString(dr["事件权限"]);
                item.IsCreate = DBTool.ToString(dr["是否发起"]);
                item.IsReport = DBTool.ToString(dr["是否上报"]);
                // Items keep the order of the paged query.
                alist.Add(item);
            }
            return alist;
        }

        //当前用户正在办理的工单框
        public List<ProjectItem> GetCurrentUserDoingBoxForBHHB(string userID, int pageSize, int pageIndex, string sortFields, string direction,
            string businessType, string operType, string eventState, string flowName, string eventInfo, string dateFrom, string dateTo,
            string isReaded, string nodeName, string fileCode, string isFav, string isComplete, string isOverTime, out int totalNum, out string statusCode, out string errMsg)
        {
            // All arguments are passed unchanged to the shared implementation.
            return GetCurrentUserDoingBoxForBHHBZB(userID, pageSize, pageIndex, sortFields, direction,
            businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo,
            isReaded, nodeName, fileCode, isFav, isComplete, isOverTime, out totalNum, out statusCode, out errMsg);
        }
    }
}
