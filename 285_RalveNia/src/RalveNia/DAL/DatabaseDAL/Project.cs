/*
 * Builds SQL text for project records and their related tables, runs it through
 * DatabaseHelper.BusinessDBInstance, and turns result rows into model objects. Those related
 * tables cover early, start, construction, acceptance, change, geometry, attendance, month-report
 * and flow-history data. Most rows are mapped with Mapper.ToEnity; a few queries copy columns by
 * hand. Values placed inside SQL literals pass through three private helpers: EscapeSql for quoted
 * strings, NumericLiteral for numbers, and OrderByPart for sort text. Paged lists either come from
 * Mapper's paging builders or are counted with GetRecordCount first and then wrapped by
 * Oper.GetPagedQuerySql2. The only shared state is the public orignalSql fragment, which the
 * status queries embed as a derived table.
 */
using RalveNia.DAL.DBUtility;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Globalization;
using System.Linq;

namespace RalveNia.DAL.DatabaseDAL
{
    /// <summary>
    /// 对PROJECTBASEINFO表中数据进行操作的类
    /// </summary>
    public partial class Project : IProject
    {
        /// <summary>
        /// Derived table that numbers every project by id and left-joins the in-progress flow table
        /// on case number. A project with no flow row gets the fixed text '已归档' as activename
        /// instead of NULL. The parentheses let callers write an alias such as p1 straight after
        /// it. GetAllProjects and GetQueryProjectsCount both read this public field at call time,
        /// so editing it changes both queries.
        /// </summary>
        public string orignalSql = "(select ROW_NUMBER() over(order by id) as rows,id,p.casenum as caseNum,p.projectname,p.projectnum,p.sponsortime,isnull(f.活动名称,'已归档') as activename, geoId, employer, projectAddress, sponsorName, sponsorDept, workStartDate, workEndDate, contractCost, financialSource from PROJECTBASEINFO p left join flowdoingcase f on p.casenum = f.案件编号)";

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles every single quote so the value stays inside a '...' literal; for example
            // it's becomes it''s, which SQL reads back as one quote. Null is returned as null, and
            // string.Format then writes it as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将数值文本规范为SQL数值常量
        /// </summary>
        private static string NumericLiteral(string value)
        {
            // Null, empty or whitespace-only input is returned unchanged without validation; only
            // non-blank text is parsed.
            if (string.IsNullOrWhiteSpace(value))
                return value;
            decimal number;
            // NumberStyles.Number under the invariant culture accepts surrounding spaces, a
            // leading sign, one '.' decimal point and ',' group separators, so " 1,200.50 "
            // parses. Text such as "12a" throws ArgumentException before the caller has built or
            // run any SQL.
            if (!decimal.TryParse(value.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                throw new ArgumentException("数值格式不正确", "value");
            // Formatting back with the invariant culture drops the group separators and keeps '.'
            // as the decimal point. For example "1,200.50" becomes "1200.50" and "007" becomes
            // "7", whatever the current culture is.
            return number.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 将逗号分隔的数值列表规范为SQL数值常量列表
        /// </summary>
        private static string NumericList(string values)
        {
            // The list is split on commas before each piece is normalised, so a comma is always
            // treated as a separator, never a thousands mark. For example "3, 5,7" becomes "3,5,7"
            // and "1,200" becomes "1,200" as the two numbers 1 and 200. A blank piece passes
            // through unchanged, so "3,,5" stays "3,,5". A null argument throws on Split.
            return string.Join(",", values.Split(',').Select(v => NumericLiteral(v)).ToArray());
        }

        /// <summary>
        /// 检查排序字段或排序方向只包含字段名字符
        /// </summary>
        private static string OrderByPart(string value)
        {
            // Null or empty sort text is returned as is, so the ORDER BY slot it fills is left
            // empty.
            if (string.IsNullOrEmpty(value))
                return value;
            foreach (char c in value)
            {
                // Allows letters, digits, underscore, dot, comma, square brackets and whitespace,
                // which covers text like "[p1].projectname, id desc". A quote, parenthesis, dash,
                // semicolon or any other character throws ArgumentException. char.IsLetterOrDigit
                // also accepts non-Latin letters, so Chinese column names pass.
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.' && c != ',' && c != '[' && c != ']' && !char.IsWhiteSpace(c))
                    throw new ArgumentException("排序字段格式不正确", "value");
            }
            return value;
        }

        /// <summary>
        /// 根据对象插入一条记录到PROJECTBASEINFO表中
        /// </summary>
        /// <param name="projectBaseinfo">要插入的PROJECTBASEINFO对象信息</param>
        /// <param name="filterFields">插入时忽略的字段</param>
        /// <returns>影响的行数</returns>
        public int InsertBaseInfo(ProjectBaseInfo projectBaseinfo, string filterFields = "id")
        { 
            // The statement text comes entirely from Mapper.createInsertSqlStr, given the field
            // list, the object and the table name. This method only runs it and returns the
            // affected-row count from ExecuteNonQuery.
            string InsertSqlStr = Mapper.createInsertSqlStr(filterFields, projectBaseinfo, "PROJECTBASEINFO");

            int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(InsertSqlStr);
    
            return result;
        }

        /// <summary>
        /// 根据对象包含的字段信息查询记录数
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int BaseInfoCount(ProjectBaseInfo info, string filterFields, string filterValues)
        {
            // Fields and values are paired by position after splitting both strings on commas. A
            // value that itself contains a comma therefore adds an extra element and breaks the
            // pairing.
            string[] arrFilterFields = filterFields.Split(',');
            string[] arrFilterValues = filterValues.Split(',');

            string sql = "";
            string condition = "";  //条件
            Type t = info.GetType();
            // Only the runtime type's public property names are used, to decide how to quote each
            // value; the property values on info are never read.
            System.Reflection.PropertyInfo[] properties = t.GetProperties();
            // When the counts differ, the method returns -1 without querying, which keeps it apart
            // from a real count of 0. For example fields "name,typeId" with values "a,b,3" give 2
            // versus 3, so the result is -1.
            if (arrFilterFields.Length == arrFilterValues.Length)
            {
                for (int i = 0; i < arrFilterFields.Length; i++)
                {
                    string filterField = arrFilterFields[i];
                    string filterValue = arrFilterValues[i];
                    // Matching ignores case by upper-casing both names, and break stops at the
                    // first match. A field with no matching property is skipped and adds no
                    // condition.
                    foreach (System.Reflection.PropertyInfo pi in properties)
                    {
                        if (pi.Name.ToUpper() == filterField.ToUpper())
                        {
                            if (condition != "")
                                condition += " and ";
                            // String properties get a quoted, escaped literal; every other
                            // property type goes through NumericLiteral, so a non-numeric value
                            // for such a field throws. The caller's own spelling of the field name
                            // is written into the SQL. For example fields "projectNum,typeId" with
                            // values "A'1,2" yield projectNum='A''1' and typeId=2.
                            condition += pi.PropertyType.ToString() == "System.String" ? string.Format("{0}='{1}'", filterField, EscapeSql(filterValue)) : string.Format("{0}={1}", filterField, NumericLiteral(filterValue));
                            break;
                        }
                    }
                }
                // The conditions are joined with " and ", and the scalar count is converted with
                // Convert.ToInt32.
                sql = string.Format("select count(*) from PROJECTBASEINFO where {0}", condition);
                return Convert.ToInt32(DatabaseHelper.BusinessDBInstance.ExecuteScalar(sql));
            }
            else
                return -1;
        }

        /// <summary>
        /// 根据Id查询记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ProjectBaseInfo getBaseInfo(string id)
        {
            // The id is normalised as a number before it is formatted in, so "007" queries id=7,
            // and non-numeric text throws ArgumentException.
            string sql = string.Format("select * from PROJECTBASEINFO where id={0}", NumericLiteral(id));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            // Only the first returned row is mapped; when no row matches, null is returned.
            if (dt.Rows.Count > 0)
            {
                ProjectBaseInfo info = (ProjectBaseInfo)Mapper.ToEnity(dt.Rows[0], typeof(ProjectBaseInfo));
                return info;
            }
            else
                return null;
        }

        /// <summary>
        /// 查询项目记录
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public List<ProjectBaseInfo> getBaseInfos(string where = "")
        {
            List<ProjectBaseInfo> lst = new List<ProjectBaseInfo>();
            // The where text is appended as given after " where ", so callers must pass a complete
            // SQL condition with their own quoting. A blank or whitespace-only value reads the
            // whole table.
            string sql = string.Format("select * from PROJECTBASEINFO");
            if (!string.IsNullOrWhiteSpace(where))
            {
                sql += string.Format(" where {0}", where);
            }
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                ProjectBaseInfo info = (ProjectBaseInfo)Mapper.ToEnity(row, typeof(ProjectBaseInfo));
                lst.Add(info);
            }

            return lst;
        }

        /// <summary>
        /// 获取列表接口，包括待办、已办、已办结的获取，可分页。
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="orderFields"></param>
        /// <param name="direction"></param>
        /// <param name="where"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<ProjectBaseInfo> getBaseInfosWithPagging(int pageSize, int pageIndex,  string orderFields="", string direction="", string where="",int type=0)  //type 0 代表可配置分页。type = 1 代表从下面待办和已办进过来的规则，type = 2 代表从下面已办结进来的规则
        {
            string sql = "";
            // type picks one of three Mapper paging builders, all keyed on column "id". Any value
            // other than 0, 1 or 2 leaves sql as the empty string.
            if (type == 0)
            {
                sql= Mapper.createSelectWithPaggingSqlStr("projectbaseinfo", pageSize, pageIndex, "id",orderFields,direction,  where);
            }
            else if (type == 1)
            {
                sql = Mapper.createSelectWithPaggingSqlStrForDoingAndDoneBox("projectbaseinfo", pageSize, pageIndex, "id", orderFields, direction, where);
            }
            else if (type == 2)
            {
                sql = Mapper.createSelectWithPaggingSqlStrForFinishedBox("projectbaseinfo", pageSize, pageIndex, "id", orderFields, direction, where);
            }
            List<ProjectBaseInfo> lst = new List<ProjectBaseInfo>();
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                ProjectBaseInfo info = (ProjectBaseInfo)Mapper.ToEnity(row, typeof(ProjectBaseInfo));
                lst.Add(info);
            }

            return lst;
        }

        /// <summary>
        /// 获取分页项目
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        public List<ProjectBaseInfo> getProjectBaseInfoForPaginator(int pageSize, int pageIndex, string sortFields, string direction, string where)
        {
            // Builds its query the same way as type 0 of getBaseInfosWithPagging, and maps each
            // row to ProjectBaseInfo.
            string sql = Mapper.createSelectWithPaggingSqlStr("PROJECTBASEINFO",
               pageSize, pageIndex, "id", sortFields, direction, where);

            List<ProjectBaseInfo> lst = new List<ProjectBaseInfo>();
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                ProjectBaseInfo info = (ProjectBaseInfo)Mapper.ToEnity(row, typeof(ProjectBaseInfo));
                lst.Add(info);
            }

            return lst;
        }
        /// <summary>
        /// Runs the same paged query as getProjectBaseInfoForPaginator but maps each row to
        /// ProjectInfo instead of ProjectBaseInfo.
        /// </summary>
        public List<ProjectInfo> getProjectInfoForPaginator(int pageSize, int pageIndex, string sortFields, string direction, string where)
        {
            string sql = Mapper.createSelectWithPaggingSqlStr("PROJECTBASEINFO",
               pageSize, pageIndex, "id", sortFields, direction, where);

            List<ProjectInfo> lst = new List<ProjectInfo>();
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                ProjectInfo info = (ProjectInfo)Mapper.ToEnity(row, typeof(ProjectInfo));
                lst.Add(info);
            }

            return lst;
        }
        /// <summary>
        /// 批量删除项目
        /// </summary>
        /// <param name="idArray"></param>
        /// <returns></returns>
        public int DeleteProjectRecords(string idArray)
        {
            string sql = "";
            // Blank input returns -1 without touching the database. Otherwise "4,9" becomes
            // "delete ... where ID in (4,9)", and any non-numeric element throws ArgumentException
            // before the delete runs.
            if (!string.IsNullOrWhiteSpace(idArray))
            {
                sql = string.Format("delete from PROJECTBASEINFO where ID in ({0})", NumericList(idArray));



                int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
                return result;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// 获取项目记录数目
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public int getBaseInfosNum(string where = "")
        {
            // With a condition, the count runs over PROJECTBASEINFO left-joined to FLOWDOINGCASE,
            // so the condition may use flow columns such as 活动名称. The result is the number of
            // joined rows. Without a condition it is a plain row count of the table.
            bool flag = !string.IsNullOrWhiteSpace(where);
            string sql = flag ? "select count(*) from projectbaseinfo left join FLOWDOINGCASE on projectbaseinfo.CASENUM=FLOWDOINGCASE.案件编号 where {0}" : 
                                                     "select count(*) from projectbaseinfo";
            // The condition is substituted only in the filtered branch, because the unfiltered
            // text has no {0} placeholder.
            sql = flag ? string.Format(sql, where) : sql;
            int result = Convert.ToInt32(DatabaseHelper.BusinessDBInstance.ExecuteScalar(sql));
            return result;
        }

        /// <summary>
        /// 根据对象更新PROJECTBASEINFO表中的记录
        /// </summary>
        /// <param name="id">要更新的行的项目基本信息编号</param>
        ///<param name="info">包含要更新内容的ProjectBaseInfo对象信息</param>
        ///<returns>影响行数</returns>
        public int UpdateBaseInfo(string id, ProjectBaseInfo info)
        {
            // The statement is built entirely by Mapper.createUpdateSqlStr from the key name "id",
            // the object, the table and a comma list of workflow and display property names. This
            // method adds only the execution and returns the affected-row count.
            string sql = Mapper.createUpdateSqlStr("id", info, "PROJECTBASEINFO",
                             "preTakeMan,consUnit,caseNum,underTakeMans,undertakeTime,operaMsg,type,currentTache,activeName,nextTakeMan,preActiveName,nextActiveName,doneNode,state,oldProjectNum,underTakeNodes");

            int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
            return result;
        }

        /// <summary>
        /// 根据ProjectNum查询记录
        /// </summary>
        /// <param name="projectNum"></param>
        /// <returns></returns>
        public ProjectBaseInfo getBaseInfoByProjectNum(string projectNum)
        {
            // A blank projectNum adds no where clause, so the whole table is read. With one
            // project in the table that single row is returned; with more than one, the result is
            // null.
            string sql = "select * from PROJECTBASEINFO";

            string where = "";
            if (!string.IsNullOrWhiteSpace(projectNum))
            {
                if (where != "") where += " and ";
                where += string.Format(" projectNum='{0}' ", EscapeSql(projectNum));
            }
            if (where != "") sql = sql + " where " + where;

            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            // Exactly one row is required. Zero rows or duplicate project numbers both return
            // null, so a duplicated number looks the same as a missing one.
            if (dt.Rows.Count == 1)
            {
                ProjectBaseInfo info = (ProjectBaseInfo)Mapper.ToEnity(dt.Rows[0], typeof(ProjectBaseInfo));
                return info;
            }
            else
                return null;
        }

        /// <summary>
        /// Deletes the project row by case number, then detaches any PROJECTPLAN rows that pointed
        /// at that case by setting MOVELOG to '未迁移' and clearing CASENUM. The two statements are
        /// sent as separate calls. The return value is the delete count, replaced by the update
        /// count when plan rows existed.
        /// </summary>
        public int DeleteOneProject(string caseNum)
        {

            string sql = string.Format("Delete from dbo.PROJECTBASEINFO where CASENUM = '{0}'", EscapeSql(caseNum));
            int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);

            sql = string.Format("select * from dbo.PROJECTPLAN where CASENUM = '{0}'", EscapeSql(caseNum));
            string error = "";
            // GetRecordCount runs on a select * just to test whether any plan row still references
            // the case before the update is issued.
            if (DatabaseHelper.BusinessDBInstance.GetRecordCount(sql, ref error) > 0)
            {
                sql = string.Format("update dbo.PROJECTPLAN set MOVELOG='未迁移',CASENUM='' where CASENUM = '{0}'", EscapeSql(caseNum));
                result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
            }

            return result;


        }


        /// <summary>
        /// 根据ProjectNum和OldProjectNum查询记录
        /// </summary>
        /// <param name="projectNum"></param>
        /// <param name="oldProjectNum"></param>
        /// <returns></returns>
        public ProjectBaseInfo getBaseInfoByProjectNum(string projectNum, string oldProjectNum)
        {
            string sql = "select * from PROJECTBASEINFO";

            string where = "";
            // Requires a match on projectNum and also that projectNum is not in the single-item
            // list made from oldProjectNum. For example ("P2","P1") returns P2's row when it is
            // unique, while ("P1","P1") can never match and returns null. A null oldProjectNum is
            // formatted as not in ('').
            if (!string.IsNullOrWhiteSpace(projectNum))
            {
                if (where != "") where += " and ";
                where += string.Format(" projectNum='{0}' and projectNum not in ('{1}')", EscapeSql(projectNum), EscapeSql(oldProjectNum));
            }
            if (where != "") sql = sql + " where " + where;

            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            // As in the one-argument overload, only a single matching row produces a result.
            if (dt.Rows.Count == 1)
            {
                ProjectBaseInfo info = (ProjectBaseInfo)Mapper.ToEnity(dt.Rows[0], typeof(ProjectBaseInfo));
                return info;
            }
            else
                return null;
        }

        /// <summary>
        /// 根据对象删除PROJECTBASEINFO表中的某行记录
        /// </summary>
        /// <param name="id">要删除的行的项目基本信息编号</param>
        ///<returns>删除行数</returns>
        public int DeleteBaseInfo(string id)
        {
            // The id is normalised with NumericLiteral, so non-numeric text throws before the
            // delete and "010" deletes id 10.
            string sql = string.Format("delete from PROJECTBASEINFO where id={0}", NumericLiteral(id));

            int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
            return result;
        }
        /// <summary>
        /// 向PROJECTEARLY表中插入项目前期履历信息，返回影响的行数
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int InsertProjectEarlyInfo(ProjectEarlyInfo info)
        {
            // Writes to table RENRILINEARLY through the Mapper insert builder, passing the listed
            // property names as its field argument.
            string sql = Mapper.createInsertSqlStr("id,caseNum,underTakeMans,operaMsg,currentTache,noHandover", info, "RENRILINEARLY");

            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }
        /// <summary>
        /// Returns the first RENRILINEARLY row for the escaped project number, or null when there
        /// is none. Unlike the acceptance lookups below, extra rows are simply ignored.
        /// </summary>
        public ProjectEarlyInfo getProjectEarlyInfo(string projectNum)
        {
            string sql = string.Format("select * from RENRILINEARLY where projectNum='{0}'", EscapeSql(projectNum));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                ProjectEarlyInfo info = (ProjectEarlyInfo)Mapper.ToEnity(row, typeof(ProjectEarlyInfo));
                return info;
            }
            else
                return null;
        }
        /// <summary>
        /// Update built by Mapper keyed on "id". The property list is the same one the insert
        /// passes except for id itself.
        /// </summary>
        public int UpdateProjectEarlyInfo(ProjectEarlyInfo info)
        {
            string sql = Mapper.createUpdateSqlStr("id", info, "RENRILINEARLY", "caseNum,underTakeMans,operaMsg,currentTache,noHandover");

            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }
        /// <summary>
        /// Same first-row-or-null lookup as getProjectEarlyInfo, against PROJECTSTART.
        /// </summary>
        public ProjectStartInfo getProjectStartInfo(string projectNum)
        {
            string sql = string.Format("select * from PROJECTSTART where projectNum='{0}'", EscapeSql(projectNum));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                ProjectStartInfo info = (ProjectStartInfo)Mapper.ToEnity(row, typeof(ProjectStartInfo));
                return info;
            }
            else
                return null;
        }
        public int UpdateProjectStartInfo(ProjectStartInfo info)
        {
            // Keyed on "id", with the same property list as UpdateProjectEarlyInfo.
            string sql = Mapper.createUpdateSqlStr("id", info, "PROJECTSTART", "caseNum,underTakeMans,operaMsg,currentTache,noHandover");

            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }
        public int insertProjectStartInfo(ProjectStartInfo info)
        {
            // Insert into PROJECTSTART with the same field list the early-stage insert uses.
            string sql = Mapper.createInsertSqlStr("id,caseNum,underTakeMans,operaMsg,currentTache,noHandover", info, "PROJECTSTART");
            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }
        /// <summary>
        /// Differs from UpdateProjectStartInfo only by leaving noHandover out of the property list
        /// handed to the builder.
        /// </summary>
        public int updateProjectStartInfo(string id, ProjectStartInfo info)
        {
            string sql = Mapper.createUpdateSqlStr("id", info, "PROJECTSTART", "caseNum,underTakeMans,operaMsg,currentTache");

            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }
        /// <summary>
        /// 向PROJECTCONSTRUCT表中插入项目建设信息，返回影响的行数
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int insertProjectConsInfo(ProjectConsInfo info)
        {
            // Insert into PROJECTCONSTRUCT; its field list has no noHandover entry.
            string sql = Mapper.createInsertSqlStr("id,caseNum,underTakeMans,operaMsg,currentTache", info, "PROJECTCONSTRUCT");
            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }
        /// <summary>
        /// 向PROJECTFIRSTACCEPT表中插入项目初步验收信息，返回影响的行数
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int insertProjectFirstAcceptanceInfo(ProjectFirstAcceptanceInfo info)
        {
            // Insert into PROJECTFIRSTACCEPT with the same field list as the construction insert.
            string sql = Mapper.createInsertSqlStr("id,caseNum,underTakeMans,operaMsg,currentTache", info, "PROJECTFIRSTACCEPT");
            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }

        public ProjectFirstAcceptanceInfo getProjectFirstAcceptanceInfo(string projectNum)
        {
            string sql = string.Format("select * from PROJECTFIRSTACCEPT where projectNum='{0}'", EscapeSql(projectNum));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            // Requires exactly one row, so a project number that appears twice in
            // PROJECTFIRSTACCEPT returns null.
            if (dt.Rows.Count == 1)
            {
                ProjectFirstAcceptanceInfo info = (ProjectFirstAcceptanceInfo)Mapper.ToEnity(dt.Rows[0], typeof(ProjectFirstAcceptanceInfo));
                return info;
            }
            else
                return null;
        }
        /// <summary>
        /// 向PROJECTLASTACCEPT表中插入项目验收信息，返回影响的行数
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int insertProjectLastAcceptanceInfo(ProjectLastAcceptanceInfo info)
        {
            // Insert into PROJECTLASTACCEPT with the same field list as the first-acceptance
            // insert.
            string sql = Mapper.createInsertSqlStr("id,caseNum,underTakeMans,operaMsg,currentTache", info, "PROJECTLASTACCEPT");
            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }
        public ProjectLastAcceptanceInfo getProjectLastAcceptanceInfo(string projectNum)
        {
            string sql = string.Format("select * from PROJECTLASTACCEPT where projectNum='{0}'", EscapeSql(projectNum));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            // Same exactly-one-row rule as getProjectFirstAcceptanceInfo.
            if (dt.Rows.Count == 1)
            {
                ProjectLastAcceptanceInfo info = (ProjectLastAcceptanceInfo)Mapper.ToEnity(dt.Rows[0], typeof(ProjectLastAcceptanceInfo));
                return info;
            }
            else
                return null;
        }
        /// <summary>
        /// 项目添加附件，返回影响的行数
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int addProjectAttachment(ProjectAttachment info)
        {
            // Only "ID" is passed as the field list to the insert builder for attachments.
            string sql = Mapper.createInsertSqlStr("ID", info, "PROJECTATTACHMENT");
            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql); ;
        }
        /// <summary>
        /// 增加项目变更信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int InsertProjectChangeInfo(ProjectChangeInfo info)
        {
            // Only "ID" is passed as the field list to the insert builder for change records.
            string sql = Mapper.createInsertSqlStr("ID", info, "PROJECTCHANGEINFORMATION");
            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 查询项目的变更金额总和
        /// </summary>
        /// <param name="projectNum"></param>
        /// <returns></returns>
        public float[] getTotalChange(string projectNum)
        {
            // Sums the change amounts and change rates of one project in a single query that
            // returns one row. When the project has no change rows, both sums come back NULL.
            string sql = string.Format("select sum(CHANGEAMOUNT), sum(CHANGERATE) from PROJECTCHANGEINFORMATION where ProjectNum='{0}'", EscapeSql(projectNum));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            // The maximum ID is taken over the whole PROJECTCHANGEINFORMATION table, because the
            // format string has no placeholder for projectNum.
            sql = string.Format("select max(ID) from PROJECTCHANGEINFORMATION", projectNum);
            DataTable dt1 = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            // Result slots: [0] total amount, [1] total rate, [2] largest change ID. Each slot
            // defaults to 0 and is parsed in its own try block, so one failure does not hide the
            // others. For example a project with no changes gives NULL sums whose text "" fails
            // float.Parse, which yields [0, 0, maxId].
            float[] result = new float[3];
            try
            {
                result[0] = float.Parse(dt.Rows[0][0].ToString());
            }
            catch (Exception e)
            { 

            }
            try
            {
                result[1] = float.Parse(dt.Rows[0][1].ToString());  //  相除之后的比值
            }
            catch (Exception e)
            { 

            }

            try
            {
                // float.Parse uses the current culture, so the text conversion of the number and
                // the parse must agree on the decimal separator.
                result[2] = float.Parse(dt1.Rows[0][0].ToString());
            }
            catch (Exception e)
            { 

            }
            
            return result;
        }

        /// <summary>
        /// 获取项目变更表总记录数
        /// </summary>
        /// <param name="projectNum">项目编号</param>
        /// <returns></returns>
        public int GetProjectChangeCount(string projectNum)
        {
            int num = 0;
            // Counts change rows for the escaped project number; ExecuteScalar's result is
            // converted with Convert.ToInt32.
            string sql = string.Format("select count(*) from PROJECTCHANGEINFORMATION where PROJECTNUM='{0}'", EscapeSql(projectNum));
            object obj = DatabaseHelper.BusinessDBInstance.ExecuteScalar(sql);
            num = Convert.ToInt32(obj);
            return num;
        }

        /// <summary>
        /// 分页获取项目变更信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        public List<ProjectChangeInfo> GetProjectChangeInfo(string projectNum, int pageSize, int pageIndex, string sortFields, string direction, string where = "")
        {
            // The project filter is always added to the caller's condition, so results never leave
            // that project. For example where "CHANGEAMOUNT>0" becomes "CHANGEAMOUNT>0 and
            // projectNum ='P1'".
            string projectNumStr = string.Format("projectNum ='{0}'", EscapeSql(projectNum));
            if (!string.IsNullOrWhiteSpace(where))
            {
                where = where + " and " + projectNumStr;  
            }
            else
            {
                where = projectNumStr;
            }  
            // Paged through Mapper with "id" as the key column, like the other paged lists.
            string sql = Mapper.createSelectWithPaggingSqlStr("PROJECTCHANGEINFORMATION",
            pageSize, pageIndex, "id", sortFields, direction, where);

            List<ProjectChangeInfo> lst = new List<ProjectChangeInfo>();
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                ProjectChangeInfo info = (ProjectChangeInfo)Mapper.ToEnity(row, typeof(ProjectChangeInfo));
                lst.Add(info);
            }
            return lst;
        }
        
        /// <summary>
        /// 插入项目几何信息，返回新记录的ID
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int insertProjectGeometry(ProjectGeometry info)
        {
            // The insert and SELECT @@IDENTITY go in one batch. The insert returns no result set,
            // so ExecuteScalar reads the identity value produced in the same session, which
            // becomes the new record's ID.
            string sql = string.Format("insert into PROJECTGEOINFO (TYPE,GEOMETRY,EXTENT) values ('{0}','{1}','{2}');SELECT @@IDENTITY;", EscapeSql(Convert.ToString(info.type)), EscapeSql(Convert.ToString(info.geometry)), EscapeSql(Convert.ToString(info.extent)));
            // Convert.ToInt32 turns the scalar identity into the int the caller receives.
            return Convert.ToInt32(DatabaseHelper.BusinessDBInstance.ExecuteScalar(sql));
        }

        /// <summary>
        /// 按ids批量获取数据
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public List<ProjectGeometry> getProjectGeometry(string ids)
        {
            List<ProjectGeometry> lst = new List<ProjectGeometry>();
            try
            {
                // Any exception is caught, including a non-numeric id list rejected by
                // NumericList, a null ids string, a failed query or a failed row mapping. The
                // caller then gets whatever rows were added before the failure, usually an empty
                // list.
                string sql = string.Format("select * from PROJECTGEOINFO where ID in ({0})", NumericList(ids));
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow row = dt.Rows[i];
                        ProjectGeometry info = (ProjectGeometry)Mapper.ToEnity(row, typeof(ProjectGeometry));
                        lst.Add(info);
                    }
                }
            }
            catch (Exception ex)
            {
                 
            }

            return lst;
        }
        /// <summary>
        /// 按状态查询所有项目
        /// </summary>
        /// <param name="activename"></param>
        /// <param name="projectnum"></param>
        /// <param name="projectname"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public List<ProjectBaseAllQuery> GetAllProjects(string activename, string projectnum, string projectname, string year,
            string month, string date, int pageSize, int pageIndex, string sortFields, string direction)
        {
            //pageSize页面显示几条信息，pageIndex当前页
            string sql;
            // Chooses one of three SQL shapes. All of them number the filtered rows with
            // ROW_NUMBER in the chosen order and then take the top pageSize rows whose pageRow is
            // above pageSize*(pageIndex-1). For example size 10 and index 3 skip 20 and return
            // rows 21 to 30, and index 0 gives a negative offset, so the first page is returned.
            if (string.IsNullOrEmpty(date))
            {
                // Month/year shape: YearOrDate1 supplies "{2}" and "{3}" for year and month. The
                // name, number and activity patterns then sit at {4} to {6}, and the sort column
                // and direction at {7} and {8}.
                sql = "select top {0} * from (select p1.*, ROW_NUMBER() over(order by {7} {8}) as pageRow from " + orignalSql +
                    @" p1 where 1=1 " + YearOrDate1(year, month, date, "sponsortime")
                +@" and p1.projectname like '%{4}%' and p1.projectnum like '%{5}%'  and p1.activename like '%{6}%') p2 where p2.pageRow > {1} order by p2.pageRow";
                // Year and month go through NumericLiteral so they land as bare numbers in
                // year(...) = and month(...) = comparisons. Non-numeric text throws.
                sql = string.Format(sql, pageSize, pageSize * (pageIndex - 1), NumericLiteral(year), NumericLiteral(month), EscapeSql(projectname), EscapeSql(projectnum), EscapeSql(activename), OrderByPart(sortFields), OrderByPart(direction));
            }
            else
            {
                // Date shape: YearOrDate1 uses only "{2}" for the date string, so every later
                // placeholder shifts down by one compared with the month/year shape.
                sql = "select top {0} * from (select p1.*, ROW_NUMBER() over(order by {6} {7}) as pageRow from " + orignalSql + 
                    @" p1 where 1=1 " + YearOrDate1(year, month, date, "sponsortime")
                +@" and p1.projectname like '%{3}%' and p1.projectnum like '%{4}%'  and p1.activename like '%{5}%') p2 where p2.pageRow > {1} order by p2.pageRow";
                sql = string.Format(sql, pageSize, pageSize * (pageIndex - 1), EscapeSql(date), EscapeSql(projectname), EscapeSql(projectnum), EscapeSql(activename), OrderByPart(sortFields), OrderByPart(direction));
            }
            // When date, year and month are all empty, the time filter is dropped entirely. The
            // text built above is replaced, which also discards any ArgumentException risk from
            // blank years.
            if (string.IsNullOrEmpty(date) && string.IsNullOrEmpty(year) && string.IsNullOrEmpty(month))
            {
                // AND binds tighter than OR here, so a row with a NULL activename satisfies the
                // condition whatever the name and number filters say.
                sql = "select top {0} * from (select p1.*, ROW_NUMBER() over(order by {5} {6}) as pageRow from " + orignalSql + 
                    @" p1 where p1.projectname like '%{2}%' and p1.projectnum like '%{3}%'  and p1.activename like '%{4}%' or p1.activename is null) p2 where p2.pageRow > {1} order by p2.pageRow";
            sql = string.Format(sql, pageSize, pageSize * (pageIndex - 1), EscapeSql(projectname), EscapeSql(projectnum), EscapeSql(activename), OrderByPart(sortFields), OrderByPart(direction));
            }
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            List<ProjectBaseAllQuery> lst = new List<ProjectBaseAllQuery>();
            // Columns are read by the names exposed in orignalSql, so renaming a column there
            // means changing it here too. geoId and contractCost are kept as text in
            // ProjectBaseAllQuery.
            foreach (DataRow row in dt.Rows)
            {
                ProjectBaseAllQuery info = new ProjectBaseAllQuery();
                info.id = Convert.ToInt32(row["id"]);
                info.projectName = row["projectname"].ToString();
                info.projectNum = row["projectnum"].ToString();
                info.activename = row["activename"].ToString();
                info.caseNum = row["caseNum"].ToString();
                info.geoId = row["GEOID"].ToString();
                info.employer = row["employer"].ToString();
                info.projectAddress = row["projectAddress"].ToString();
                info.sponsorName = row["sponsorName"].ToString();
                info.sponsorDept = row["sponsorDept"].ToString();
                info.sponsorTime = row["sponsorTime"].ToString();
                info.workStartDate = row["workStartDate"].ToString();
                info.workEndDate = row["workEndDate"].ToString();
                info.contractCost = row["contractCost"].ToString();
                info.financialSource = row["financialSource"].ToString();
                lst.Add(info);
            }
            return lst;
        }
        /// <summary>
        /// Returns a fragment with unfilled placeholders that the caller's string.Format fills:
        /// index 2 holds the year (or the date) and index 3 the month. The time argument is pasted
        /// in as a column expression. Convert style 120 gives 'yyyy-mm-dd hh:mi:ss', and
        /// varchar(10) cuts it to 'yyyy-mm-dd', so a date must be passed in exactly that form to
        /// compare equal.
        /// </summary>
        public string YearOrDate1(string year, string month, string date, string time)
        {
            if (string.IsNullOrEmpty(date))
            {
                return @"and year(" + time + ") = {2} and month(" + time + ") = {3}";
            }
            else
            {
                return @"and convert(varchar(10)," + time + " ,120) = '{2}'";
            }
        }
        //按状态查询项目条数用以返回pagecount
        public int GetQueryProjectsCount(string activename, string projectnum, string projectname, string year,
            string month, string date)
        {
            // Applies the same three filter shapes as GetAllProjects without paging, and counts by
            // loading every matching row and reading Rows.Count.
            int num;
            string sql;
            if (string.IsNullOrEmpty(date))
            {
                // The month/year filter is written inline here rather than through YearOrDate1, so
                // the year and month sit at {0} and {1}.
                sql = "select * from " + orignalSql + " p1 where year(sponsortime) = {0} and month(sponsortime) = {1} and " +
                @"p1.projectname like '%{2}%' and p1.projectnum like '%{3}%'  and p1.activename like '%{4}%'";
                sql = string.Format(sql, NumericLiteral(year), NumericLiteral(month), EscapeSql(projectname), EscapeSql(projectnum), EscapeSql(activename));
            }
            else
            {
                sql = "select * from " + orignalSql + " p1 where convert(varchar(10),sponsortime,120) = '{0}' and " +
                @"p1.projectname like '%{1}%' and p1.projectnum like '%{2}%'  and p1.activename like '%{3}%'";
                sql = string.Format(sql, EscapeSql(date), EscapeSql(projectname), EscapeSql(projectnum), EscapeSql(activename));
            }
            // As in GetAllProjects, all-empty time inputs replace the query with one that filters
            // only by name, number and activity, including the same AND/OR grouping.
            if (string.IsNullOrEmpty(date) && string.IsNullOrEmpty(year) && string.IsNullOrEmpty(month))
            {
                sql = "select * from " + orignalSql + @" p1 where p1.projectname like '%{0}%' and p1.projectnum like '%{1}%'  and p1.activename like '%{2}%' or p1.activename is null";
                sql = string.Format(sql, EscapeSql(projectname), EscapeSql(projectnum), EscapeSql(activename));
            }
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            num = dt.Rows.Count;
            return num;
        }

        /// <summary>
        /// 插入督办月报
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int InsertSupervisorMonthReportInfo(SupervisorMonthReportInfo info)
        {
            // Insert into SUPERVISORMONTHREPORT with "id" as the field list handed to the builder.
            string sql = Mapper.createInsertSqlStr("id", info, "SUPERVISORMONTHREPORT");
            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }
        /// <summary>
        /// 更新督办月报
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int UpdateSupervisorMonthReportInfo(SupervisorMonthReportInfo info)
        {
            // Keyed on "id", with an empty property list passed to the update builder.
            string sql = Mapper.createUpdateSqlStr("id", info, "SUPERVISORMONTHREPORT", "");
            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }

        public int DeleteSupervisorMonthReportInfo(int id)
        {
            // The id is an int, so it is formatted in directly without NumericLiteral.
            string sql = string.Format("delete from SUPERVISORMONTHREPORT where id={0}", id);
            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }

        public List<SupervisorMonthReportInfo> GetSupervisorMonthReportInfos(int pageSize, int pageIndex, string sortFields, string direction, string where)
        {
            // Paged through Mapper on "id" with the caller's sort and condition.
            string sql = Mapper.createSelectWithPaggingSqlStr("SUPERVISORMONTHREPORT", pageSize, pageIndex, "id", sortFields, direction, where);
            List<SupervisorMonthReportInfo> lst = new List<SupervisorMonthReportInfo>();
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                SupervisorMonthReportInfo info = (SupervisorMonthReportInfo)Mapper.ToEnity(row, typeof(SupervisorMonthReportInfo));
                lst.Add(info);
            }
            return lst;
        }

        public int GetSupervisorMonthReportInfoNum(string where)
        {
            // The statement always includes " where " before the caller's text, so a condition
            // must be supplied.
            string sql = string.Format("select count(*) from SUPERVISORMONTHREPORT where {0}", where);
            return Convert.ToInt32(DatabaseHelper.BusinessDBInstance.ExecuteScalar(sql));
        }

        /// <summary>
        /// 查询项目的流转经过节点信息
        /// </summary>
        /// <returns></returns>
        public List<CaseFlowInfo> getProjectFlowInfo(string caseNum)
        {
            // Reads the flow history rows for one case, with node names from FLOWNODE and handler
            // names from FLOW_USERS, ordered by handling time. FLOW_GROUPS is listed with no join
            // condition, so each history row is repeated once per group row, and distinct folds
            // those repeats back into one.
            string sql = string.Format(@"SELECT distinct N.节点名称 AS nodeName,U.名称 AS underTakeMan,L.承办时间 as underTakeTime,L.办结时间 AS doneTime,L.承办意见 as doneOption
                    FROM(SELECT 流程ID,活动ID,承办人ID,承办时间,办结时间,承办意见 FROM LANDFLOWGLOB WHERE 案件编号='{0}') L,
                    FLOWNODE N,FLOW_USERS U, FLOW_GROUPS 
                    WHERE L.流程ID=N.流程ID AND L.活动ID=N.活动ID AND L.承办人ID=u.用户ID ORDER BY L.承办时间", EscapeSql(caseNum));
            List<CaseFlowInfo> lst = new List<CaseFlowInfo>();
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                CaseFlowInfo info = (CaseFlowInfo)Mapper.ToEnity(row, typeof(CaseFlowInfo));
                lst.Add(info);
            }
            return lst;
        }

        /// <summary>
        /// 获取未办结项目信息
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public List<ProjectConstructInfo> GetPatrolProjectDoingBox(string type, string userid, string projectName, string projectNum)
        {
            // Joins projects to their current flow row and their PROJECTSTART row, so only
            // projects that have both appear. The explicit LEFT JOINs bind to t3 before the comma
            // joins are applied, which lets them resolve the construction-unit, supervisor and
            // deputy user IDs into names.
            string sql = @"select t1.*,t4.名称 CONSUNITMAN,t5.名称 SUPMAN,t6.名称 DEPUTY
                                from dbo.PROJECTBASEINFO t1,dbo.FLOWDOINGCASE t2,dbo.PROJECTSTART t3
                                left join FLOW_USERS t4 on t3.CONSUNITMAN = t4.用户ID
                                left join FLOW_USERS t5 on t3.SUPMAN = t5.用户ID
                                left join FLOW_USERS t6 on t3.DEPUTY = t6.用户ID
                                where t1.CASENUM=t2.案件编号 and t1.PROJECTNUM=t3.PROJECTNUM";

            if (!string.IsNullOrEmpty(projectName))
            {
                sql += " and t1.PROJECTNAME like '%" + EscapeSql(projectName) + "%'";
            }
            if (!string.IsNullOrEmpty(projectNum))
            {
                sql += " and t1.PROJECTNUM like '%" + EscapeSql(projectNum) + "%'";
            }
            // type picks which PROJECTSTART role column must equal the user: "0" CONSUNITMAN, "1"
            // SUPMAN, "2" DEPUTY. Any other value adds no user filter at all.
            if (type == "0")
            {
                sql += " and t3.CONSUNITMAN = '" + EscapeSql(userid) + "'";
            }
            else if (type == "1")
            {
                sql += " and t3.SUPMAN = '" + EscapeSql(userid) + "'";
            }
            else if (type == "2")
            {
                sql += " and t3.DEPUTY = '" + EscapeSql(userid) + "'";
            }
            // Wraps the filtered query to attach GEOMETRY and EXTENT from PROJECTGEOINFO through
            // each project's GEOID. Projects without a geometry row keep NULL in those columns.
            sql = string.Format(@"select a.*,b.GEOMETRY,b.EXTENT from ({0}) a left join PROJECTGEOINFO b on b.ID = a.GEOID" ,sql    );
            List<ProjectConstructInfo> lst = new List<ProjectConstructInfo>();
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                ProjectConstructInfo info = (ProjectConstructInfo)Mapper.ToEnity(row, typeof(ProjectConstructInfo));
                lst.Add(info);
            }
            return lst;
        }

        /// <summary>
        /// 获取从已办箱快捷单击进入项目修改页面。
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="projectName"></param>
        /// <param name="projectNum"></param>
        /// <returns></returns>
        public List<ProjectBaseInfo> getFlowDoneProjectWithPaggingNew(string userid, int pageSize, int pageIndex, string sortFields, string direction,
string projectName, string projectNum, out int totalNum)
        {
            // totalNum is assigned first because it is an out parameter; a blank user id returns
            // null with totalNum 0.
            totalNum = 0;
            if (string.IsNullOrWhiteSpace(userid))
            {
                return null;
            }
            // doneStep keeps, for each case, the newest LANDFLOWGLOB row (highest ID0) that this
            // user handled with 现状标志 <> 1. lastStep is the row its PRESTEP points to, which
            // supplies 承办意见. nextStep is the newest row whose PRESTEP is doneStep and whose 现状标志
            // is 0. Both {0} placeholders are the user id.
            string sql1 = @"
                select baseInfo.*
                    , flowCtrl.流程名称
                    , flowNode.节点名称 as 已办最新活动名称
                    , nextStep.ID0 as 下一步ID0
                    , doneStep.ID0
                    , doneStep.案件编号
                    , doneStep.案件名称
                    , doneStep.流程ID
                    , doneStep.活动ID
                    , doneStep.承办人ID
                    , doneStep.承办时间
                    , doneStep.办结时间
                    , doneStep.移交方向
                    , lastStep.承办意见
                    , flowNode.节点类型
                    , flowNode.节点ID
                    , caseDoing.活动名称
                from PROJECTBASEINFO baseInfo
                    , (select * from (select *, rid=ROW_NUMBER() over(partition by 案件编号 order by ID0 desc)
						from LANDFLOWGLOB where 现状标志 <> 1 and 承办人ID = {0}) t where rid = 1) doneStep
						left join LANDFLOWGLOB lastStep on lastStep.ID0 = doneStep.PRESTEP
						left join (select *, rid=ROW_NUMBER() over(partition by PRESTEP order by ID0 desc) from LANDFLOWGLOB)
							nextStep on nextStep.PRESTEP = doneStep.ID0 and nextStep.rid = 1 and nextStep.现状标志 = 0
						left join FLOWNODE flowNode on doneStep.流程ID = flowNode.流程ID and doneStep.活动ID = flowNode.活动ID
						left join FLOWCTRLTBL flowCtrl on doneStep.流程ID = flowCtrl.流程ID
                        left join FLOWDOINGCASE caseDoing on caseDoing.案件编号 = doneStep.案件编号             
                where baseInfo.CASENUM = doneStep.案件编号
					and doneStep.现状标志 <> 1
                    and doneStep.承办人ID = {0}";
            // Wrapping in an outer select with "where 1=1" lets each optional filter be appended
            // with " and " and refer to the inner column names.
            string sql = string.Format("select * from ({0}) t where 1=1", sql1);

            if (!string.IsNullOrEmpty(projectName))
            {
                sql = sql + " and PROJECTNAME like '%" + EscapeSql(projectName) + "%'";
            }
            if (!string.IsNullOrEmpty(projectNum))
            {
                sql = sql + " and PROJECTNUM like '%" + EscapeSql(projectNum) + "%'";
            }

            // Formatting runs only after the filters are appended; it fills both {0} placeholders
            // in sql1 with the normalised user id, and non-numeric ids throw.
            sql = string.Format(sql, NumericLiteral(userid));

            string error = "";   //计算出页数来

            // The total is counted on the filtered but unpaged query, so it must run before sql is
            // replaced by the paged wrapper.
            totalNum = DatabaseHelper.BusinessDBInstance.GetRecordCount(sql, ref error);

            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // For example size 10 and index 2 give start 11 and end 21, passed to
                // GetPagedQuerySql2. Descending order is chosen only when direction is exactly
                // "desc". If paging inputs are missing, every matching row is returned.
                int pageStartRows = pageSize * (pageIndex - 1) + 1;   //由于rows只是在对应的步骤中生成的所以页数是判断不了的,而且rows会出现不规则的现象
                int pageEndRows = pageSize * pageIndex + 1;
                sql = DatabaseHelper.BusinessDBInstance.Oper.GetPagedQuerySql2(sql, sortFields, pageStartRows, pageEndRows, (direction == "desc"));   //修改为独特的规则
            }
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            if (dt == null)
            {
                return null;
            }

            List<ProjectBaseInfo> lst = new List<ProjectBaseInfo>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ProjectBaseInfo info = new ProjectBaseInfo();
                info.id = Convert.ToInt32(dt.Rows[i]["ID"]);

                info.projectName = dt.Rows[i]["PROJECTNAME"].ToString();
                info.projectNum = dt.Rows[i]["PROJECTNUM"].ToString();
                info.caseNum = dt.Rows[i]["CASENUM"].ToString();
                // Each row triggers a further query for the nodes this user passed in the case,
                // and another below for the current handlers, so one page costs two extra queries
                // per row.
                info.underTakeNodes = GetUnderTakeNodesByUserID(info.caseNum, userid);     //查询出经过的节点
                info.activeName = dt.Rows[i]["活动名称"].ToString();
                info.undertakeTime = dt.Rows[i]["承办时间"].ToString();

                // Convert.ToInt32 throws on DBNull, so a NULL in TYPEID, AREAID, PLANID, geoId,
                // sponsorId, registerId or projectState aborts the whole call.
                info.typeId = Convert.ToInt32(dt.Rows[i]["TYPEID"]);
                info.areaId = Convert.ToInt32(dt.Rows[i]["AREAID"]);
                info.planId = Convert.ToInt32(dt.Rows[i]["PLANID"]);
                info.projectAddress = dt.Rows[i]["projectAddress"].ToString();

                info.projectDetail = dt.Rows[i]["projectDetail"].ToString();
                info.employer = dt.Rows[i]["employer"].ToString();
                info.geoId = Convert.ToInt32(dt.Rows[i]["geoId"]);
                info.sponsorId = Convert.ToInt32(dt.Rows[i]["sponsorId"]);

                info.sponsorName = dt.Rows[i]["sponsorName"].ToString();
                info.sponsorDept = dt.Rows[i]["sponsorDept"].ToString();
                info.sponsorTime = Convert.ToString(dt.Rows[i]["sponsorTime"]);
                info.registerId = Convert.ToInt32(dt.Rows[i]["registerId"]);

                info.registerName = dt.Rows[i]["registerName"].ToString();
                info.registerTime = Convert.ToString(dt.Rows[i]["registerTime"]);
                info.projectState = Convert.ToInt32(dt.Rows[i]["projectState"]);
                info.workStartDate = Convert.ToString(dt.Rows[i]["workStartDate"]);
                // Convert.ToString turns DBNull into "", so empty dates stay empty. A non-empty
                // date is reparsed and rewritten as yyyy-MM-dd, and text that is not a date
                // throws.
                if (info.workStartDate != "")
                {
                    info.workStartDate = Convert.ToDateTime(info.workStartDate).ToString("yyyy-MM-dd");
                }


                info.workEndDate = Convert.ToString(dt.Rows[i]["workEndDate"]);
                if (info.workEndDate != "")
                {
                    info.workEndDate = Convert.ToDateTime(info.workEndDate).ToString("yyyy-MM-dd");
                }
                info.settlementDate = Convert.ToString(dt.Rows[i]["settlementDate"]);
                if (info.settlementDate != "")
                {
                    info.settlementDate = Convert.ToDateTime(info.settlementDate).ToString("yyyy-MM-dd");
                }



                float contractCost = 0.0f;
                // TryParse leaves the value at 0 when the column is NULL or not numeric, so cost
                // fields never throw.
                float.TryParse(dt.Rows[i]["contractCost"].ToString(), out contractCost);
                info.contractCost = contractCost;

                float finalSettlement = 0.0f;
                float.TryParse(dt.Rows[i]["finalSettlement"].ToString(), out finalSettlement);
                info.finalSettlement = finalSettlement;

                info.financialSource = dt.Rows[i]["financialSource"].ToString();

                info.isInBag = dt.Rows[i]["isInBag"].ToString();
                info.isInMark = dt.Rows[i]["isInMark"].ToString();
                info.isHasDesignChart = dt.Rows[i]["isHasDesignChart"].ToString();
                info.isAuditConfirmed = dt.Rows[i]["isAuditConfirmed"].ToString();

                float money = 0.0f;
                float.TryParse(dt.Rows[i]["money"].ToString(), out money);
                info.money = money;

                //将编号转化为具体的名字 承办人问题

                info.underTakeMans = GetUnderTakeMenByCaseNum(info.caseNum);

                lst.Add(info);
            }

            return lst;

        }
        /// <summary>
        /// 根据案件编码和用户ID获取所经过的节点
        /// </summary>
        /// <param name="caseNum"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public string GetUnderTakeNodesByUserID(string caseNum, string userid)
        {
            // Groups the user's rows in the case by activity, keeping only those with 已办事件 set, so
            // each activity appears once. Node names are then joined on 活动ID alone, without the
            // flow ID.
            string sql = string.Format(@"select a.节点名称,b.案件编号 from flownode a,
                                (SELECT t1.活动ID,t1.案件编号
                                  FROM [dbo].[LANDFLOWGLOB] t1
                                  where t1.案件编号='{0}' and t1.承办人ID={1} and t1.已办事件 is not null
                                  group by t1.活动ID,t1.案件编号) b
                                  where a.活动ID = b.活动ID", EscapeSql(caseNum), NumericLiteral(userid));

            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            if (dt == null || dt.Rows.Count < 1)
            {
                return "";
            }
            List<string> lst = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                lst.Add(dr["节点名称"].ToString());
            }
            // Names are joined with the Chinese enumeration comma; for example nodes A and B give
            // "A、B". No rows gives "".
            string strReturn = string.Join("、", lst.ToArray());
            return strReturn;
        }

        //根据caseNum获取承办人
        public string GetUnderTakeMenByCaseNum(string caseNum)
        {
            // One case can have several current flow rows; every row's 承办人 value is collected.
            string sql = string.Format(@"select * from FLOWDOINGCASE where 案件编号 = '{0}'", EscapeSql(caseNum));

            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            if (dt == null || dt.Rows.Count < 1)
            {
                return "";
            }
            List<string> lst = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                lst.Add(dr["承办人"].ToString());
            }
            // Joined with "、" like the node list, for example two handlers X and Y give "X、Y"; no
            // flow row gives "".
            string strReturn = string.Join("、", lst.ToArray());
            return strReturn;
        }

        /// <summary>
        /// 按状态查询所有项目，带承办人并返回总记录数
        /// </summary>
        /// <param name="activeName"></param>
        /// <param name="projectNum"></param>
        /// <param name="projectName"></param>
        /// <param name="sponsorTime"></param>
        /// <param name="projectState"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public List<ProjectBaseAllQuery> GetAllProjectsNew(string activeName, string projectNum, string projectName, string sponsorTime, string projectState, string projectType, string isinbag, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum)
        {
            totalNum = 0;

            // Unlike orignalSql, an absent flow row is labelled '归档' here, and the row is not
            // numbered.
            string sql1 = @"select p.id,p.casenum as caseNum,p.projectname,p.projectnum,p.projectstate
                            ,p.sponsortime,isnull(f.活动名称,'归档') as ACTIVENAME,geoId,employer
                            ,projectAddress,sponsorName,sponsorDept,workStartDate,workEndDate
                            ,contractCost,financialSource,p.typeid,p.isinbag 
                            from PROJECTBASEINFO p left join flowdoingcase f on p.casenum = f.案件编号";

            // Optional filters are appended after "where 1=1"; text filters use escaped LIKE
            // patterns, and projectState must match exactly.
            string sql = string.Format("select * from ({0}) t where 1=1", sql1);

            if (!string.IsNullOrEmpty(activeName))
            {
                sql = sql + " and ACTIVENAME like '%" + EscapeSql(activeName) + "%'";
            }
            if (!string.IsNullOrEmpty(projectName))
            {
                sql = sql + " and PROJECTNAME like '%" + EscapeSql(projectName) + "%'";
            }
            if (!string.IsNullOrEmpty(projectNum))
            {
                sql = sql + " and PROJECTNUM like '%" + EscapeSql(projectNum) + "%'";
            }
            if (!string.IsNullOrEmpty(sponsorTime))
            {
                sql = sql + " and SPONSORTIME like '%" + EscapeSql(sponsorTime) + "%'";
            }
            if (!string.IsNullOrEmpty(projectState))
            {
                sql = sql + " and PROJECTSTATE = '" + EscapeSql(projectState) + "'";
            }
            // The type and bag filters that 111 passes go to the database as parameters.
            Dictionary<string, string> filters = new Dictionary<string, string>();
            // Each of these filters adds a named placeholder to the text and a dictionary entry
            // whose key is the name passed to GetStringDbParameter. The text and the dictionary
            // must stay in step.
            if (!string.IsNullOrEmpty(projectType))
            {
                sql = sql + " and TYPEID = @projectType";
                filters["projectType"] = projectType;
            }
            if (!string.IsNullOrEmpty(isinbag))
            {
                sql = sql + " and ISINBAG = @isinbag";
                filters["isinbag"] = isinbag;
            }
            // A factory rather than one array, so the count query and the page query each get new
            // parameter objects; an ADO.NET parameter can belong to only one command's collection
            // at a time.
            Func<System.Data.Common.DbParameter[]> parameters = () => filters.Select(f =>
            {
                var parameter = DatabaseHelper.BusinessDBInstance.Oper.GetStringDbParameter(f.Key, 50);
                parameter.Value = f.Value;
                return parameter;
            }).ToArray();
            string error = "";   //根据追加的条件重新计算页数

            // Without parameters the usual GetRecordCount is used. With them, the filtered query
            // is wrapped in select count(*) and the first cell of the first table is read.
            totalNum = filters.Count == 0 ? DatabaseHelper.BusinessDBInstance.GetRecordCount(sql, ref error)
                : Convert.ToInt32(DatabaseHelper.BusinessDBInstance.ParameterExcuteDataSet("select count(*) from (" + sql + ") temp", parameters()).Tables[0].Rows[0][0]);

            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int pageStartRows = pageSize * (pageIndex - 1) + 1;
                int pageEndRows = pageSize * pageIndex + 1;
                // Same paging arithmetic and "desc" test as getFlowDoneProjectWithPaggingNew.
                sql = DatabaseHelper.BusinessDBInstance.Oper.GetPagedQuerySql2(sql, sortFields, pageStartRows, pageEndRows, (direction == "desc"));
            }
            // The null-conditional means a null DataSet gives a null table, which the check below
            // turns into a null result.
            DataTable dt = filters.Count == 0 ? DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql)
                : DatabaseHelper.BusinessDBInstance.ParameterExcuteDataSet(sql, parameters())?.Tables[0];
            if (dt == null)
            {
                return null;
            }

            List<ProjectBaseAllQuery> lst = new List<ProjectBaseAllQuery>();
            foreach (DataRow row in dt.Rows)
            {
                ProjectBaseAllQuery info = new ProjectBaseAllQuery();
                info.id = Convert.ToInt32(row["id"]);
                info.projectName = row["projectname"].ToString();
                info.projectNum = row["projectnum"].ToString();
                info.activename = row["activename"].ToString();
                info.caseNum = row["caseNum"].ToString();
                info.geoId = row["GEOID"].ToString();
                info.employer = row["employer"].ToString();
                info.projectAddress = row["projectAddress"].ToString();
                info.sponsorName = row["sponsorName"].ToString();
                info.sponsorDept = row["sponsorDept"].ToString();
                info.sponsorTime = row["sponsorTime"].ToString();
                info.workStartDate = row["workStartDate"].ToString();
                info.workEndDate = row["workEndDate"].ToString();
                info.contractCost = row["contractCost"].ToString();
                info.financialSource = row["financialSource"].ToString();
                // Each row adds a query for the case's current handlers, joined with "、".
                info.underTakeMans = GetUnderTakeMenByCaseNum(info.caseNum);
                lst.Add(info);
            }
            return lst;
        }


        /// <summary>
        /// 电子考勤查询
        /// </summary>
        /// <param name="projectNum"></param>
        /// <param name="projectName"></param>
        /// <param name="userEA"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public List<ElectronicAttendance> ElectronicAttendanceQuery(string projectNum, string projectName, string userEA, string startDate, string endDate, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum)
        {
            totalNum = 0;
            // Attendance rows are joined to user names and project names, then wrapped so the
            // filters can use the aliases USERNAME and PROJECTNAME.
            string sql = "select t1.*,t2.名称 USERNAME,t3.PROJECTNAME from ELECTRONICATTENDANCE t1" +
                        " left join Flow_Users t2 on t1.USERID = t2.用户ID" +
                        " left join PROJECTBASEINFO t3 on t3.PROJECTNUM = t1.PROJECTNUM";

            sql = string.Format("select * from ({0}) t where 1=1", sql);

            if (!string.IsNullOrEmpty(projectNum))
            {
                sql += string.Format(" and PROJECTNUM like '%{0}%'", EscapeSql(projectNum));
            }
            if (!string.IsNullOrEmpty(projectName))
            {
                sql += string.Format(" and PROJECTNAME like '%{0}%'", EscapeSql(projectName));
            }
            if (!string.IsNullOrEmpty(userEA))
            {
                // The user filter is an exact match on the joined user name, not a LIKE pattern.
                sql += string.Format(" and USERNAME ='{0}'", EscapeSql(userEA));
            }
            if (!string.IsNullOrEmpty(startDate))
            {
                // The start bound is sent as the caller's text, so it relies on the database
                // converting that string for the SIGNTIME comparison.
                sql += string.Format(" and SIGNTIME >= '{0}'", EscapeSql(startDate));
            }
            if (!string.IsNullOrEmpty(endDate))
            {
                DateTime time;
                // The end date is parsed and moved forward one day with a strict <, so every sign
                // time on the end day itself is included. An end date that does not parse adds no
                // upper bound at all.
                if (DateTime.TryParse(endDate.Trim(), out time))
                    sql += string.Format(" and SIGNTIME < '{0}'", time + TimeSpan.FromDays(1));
            }
            string error = "";   //计算出页数来

            // The total is taken on the unpaged query before paging replaces sql.
            totalNum = DatabaseHelper.BusinessDBInstance.GetRecordCount(sql, ref error);


            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int pageStartRows = pageSize * (pageIndex - 1) + 1;
                int pageEndRows = pageSize * pageIndex + 1;
                sql = DatabaseHelper.BusinessDBInstance.Oper.GetPagedQuerySql2(sql, sortFields, pageStartRows, pageEndRows, (direction == "desc"));
            }
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            if (dt == null)
            {
                return null;
            }
            List<ElectronicAttendance> lst = new List<ElectronicAttendance>();
            foreach (DataRow row in dt.Rows)
            {
                ElectronicAttendance info = new ElectronicAttendance();
                info.ID = Convert.ToInt32(row["ID"]);
                info.USERID = Convert.ToString(row["USERID"]);
                info.USERNAME = Convert.ToString(row["USERNAME"]);
                info.PROJECTNUM = Convert.ToString(row["PROJECTNUM"]);
                info.PROJECTNAME = Convert.ToString(row["PROJECTNAME"]);
                info.SCENEPHOTOS = Convert.ToString(row["SCENEPHOTOS"]);
                info.SIGNTIME = Convert.ToString(row["SIGNTIME"]);
                // A SIGNTYPE of 0 is shown as 签到 and any other value as 签退. A NULL there throws in
                // Convert.ToInt32.
                info.SIGNTYPE = Convert.ToInt32(row["SIGNTYPE"]) == 0 ? "签到" : "签退";
                info.COOR = Convert.ToString(row["COOR"]);
                info.REMARK = Convert.ToString(row["REMARK"]);
                lst.Add(info);
            }
            return lst;
        }
        /// <summary>
        /// 根据人员和管理类型查询相关ProjectGeometry
        /// </summary>
        /// <param name="userid">人员UserId</param>
        /// <param name="type">管理类型 0-建设单位；1-课职人员；2-中层业主</param>
        /// <returns></returns>
        public List<MobileProjectGeometry> GetMobileProjectGeometry(string userid, string type)
        {
            List<MobileProjectGeometry> lst = new List<MobileProjectGeometry>();
            try
            {
                // Returns geometry rows of projects that still have a current flow row, with
                // project name and number, linked through PROJECTSTART by project number.
                string sql = string.Format(@"select geo.*,base.ProjectName,base.ProjectNum from dbo.PROJECTGEOINFO geo
                                ,dbo.PROJECTSTART start,dbo.PROJECTBASEINFO base
                                ,dbo.FLOWDOINGCASE doingCase
                                where start.ProjectNum = base.ProjectNum and base.GeoID = geo.id and doingCase.案件编号 = base.CaseNum", userid);
                // The same role mapping as GetPatrolProjectDoingBox: "0" construction unit, "1"
                // supervisor, "2" deputy. Any other type returns every such project.
                if (type == "0")
                {
                    sql += " and start.CONSUNITMAN = '" + EscapeSql(userid) + "'";
                }
                else if (type == "1")
                {
                    sql += " and start.SUPMAN = '" + EscapeSql(userid) + "'";
                }
                else if (type == "2")
                {
                    sql += " and start.DEPUTY = '" + EscapeSql(userid) + "'";
                }
                // Failures are swallowed by the catch below, so the caller gets the rows mapped so
                // far, often an empty list.
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow row = dt.Rows[i];
                        MobileProjectGeometry info = (MobileProjectGeometry)Mapper.ToEnity(row, typeof(MobileProjectGeometry));
                        lst.Add(info);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return lst;
        }
        /// <summary>
        /// 添加电子考勤
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Rnt InsertElectronicAttendance(ElectronicAttendance info)
        {
            try
            {
                // The field list names ID together with USERNAME and PROJECTNAME, which
                // ElectronicAttendanceQuery reads from the joined Flow_Users and PROJECTBASEINFO
                // tables.
                string sql = Mapper.createInsertSqlStr("ID,USERNAME,PROJECTNAME", info, "ELECTRONICATTENDANCE");
                int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
                Rnt rnt = new Rnt();
                // Success means at least one row was inserted. Any exception is turned into a
                // failed Rnt whose message is the full exception text, so the caller never sees an
                // exception.
                if (result > 0)
                {
                    rnt.success = true;
                    rnt.msg = "电子考勤信息上报成功";
                }
                else
                {
                    rnt.success = false;
                    rnt.msg = "电子考勤信息上报失败";
                }
                return rnt;
            }
            catch (Exception ex)
            {
                Rnt rnt = new Rnt();
                rnt.success = false;
                rnt.msg = ex.ToString();
                return rnt;
            }

        }
        //ID
        public Rnt ElectronicAttendanceDelete(int id)
        {
            try
            {
                // The int id is formatted directly; zero affected rows is reported as a failed
                // delete, and exceptions are returned as message text just as in
                // InsertElectronicAttendance.
                string sql = string.Format(@"Delete from dbo.ELECTRONICATTENDANCE where ID = {0}", id);
                int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
                Rnt rnt = new Rnt();
                if (result > 0)
                {
                    rnt.success = true;
                    rnt.msg = "电子考勤信息删除成功";
                }
                else
                {
                    rnt.success = false;
                    rnt.msg = "电子考勤信息删除失败";
                }
                return rnt;
            }
            catch (Exception ex)
            {
                Rnt rnt = new Rnt();
                rnt.success = false;
                rnt.msg = ex.ToString();
                return rnt;
            }
        }

        /// <summary>
        /// 电子考勤查询条件Combox数据
        /// </summary>
        /// <returns></returns>
        public List<String> GetUserListEA()
        {
            List<String> lst = new List<string>();
            try
            {
                // Grouping by the joined user name yields one entry per distinct signer. Rows
                // whose USERID has no Flow_Users match form a NULL group, which ToString turns
                // into "".
                string sql = "select * from (select t2.名称 USERNAME from ELECTRONICATTENDANCE t1" +
                            " left join Flow_Users t2 on t1.USERID = t2.用户ID) a " +
                            " group by a.USERNAME";
                DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        lst.Add(dr["USERNAME"].ToString());
                    }
                    // A non-empty result is returned as a list, but no rows or any exception
                    // returns null rather than an empty list, so callers must check for null.
                    return lst;
                }
                return null;
            }
            catch
            { return null; }
        }
    }
}
