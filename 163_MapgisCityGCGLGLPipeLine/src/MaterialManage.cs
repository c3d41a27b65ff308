/*
 * Serves material queries and edits against the pipeline project tables. MaterialManage builds SQL
 * text by joining caller values into it: values placed inside quotes are escaped with EscapeSql,
 * and values placed bare are checked with IsSqlNumberList. It then runs the SQL through the shared
 * DatabaseHelper instances. The list methods follow one sequence: build the WHERE text, count
 * rows, optionally wrap the query for paging, execute it, and map each DataRow into an
 * AppliedMaterial, reporting failure through the statusCode and errMsg out parameters.
 * StatisticResults<T> is a separate generic container that pairs a list with a status, a page
 * index, a total and three statistic figures.
 */
using System.Collections.Generic;
using System.Data;
using DatabaseDAL;
using System;
using System.Linq;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowDotNet.Connector;
using System.Text.RegularExpressions;
using System.ServiceModel.Web;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer;
using CitySupport;

namespace MapgisCity_GCGL_GL_PipeLine
{
    /// <summary>
    /// Has no fields: every method builds its own query text and reaches the databases only through
    /// the static DatabaseHelper instances, so calls share no state through this object.
    /// </summary>
    public class MaterialManage
    {
        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 判断字符串是否为数值或以逗号分隔的数值列表
        /// </summary>
        private static bool IsSqlNumberList(string value)
        {
            return value != null && Regex.IsMatch(value, @"^\s*-?[0-9]+(\.[0-9]+)?\s*(,\s*-?[0-9]+(\.[0-9]+)?\s*)*\z");
        }

        /// <summary>
        /// 我申请的、我审核的、我打印的材料列表
        /// </summary>
        /// <param name="queryType">申请，审核，打印</param>
        /// <param name="UserID">当前用户</param>
        /// <param name="materialType">材料类别</param>
        /// <param name="materialName">材料名称</param>
        /// <param name="materialMan">材料管理员</param>
        /// <param name="projectName">工程名称</param>
        /// <param name="projectID">工程ID</param>
        /// <param name="printStatus">打印状态</param>
        /// <param name="applyStatus">验收状态</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="pageIndex">分页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="totalNum">出参，记录数</param>
        /// <param name="statusCode">出参，执行状态</param>
        /// <param name="errMsg">出参，异常信息</param>
        /// <returns>符合条件的记录集合</returns>
        public List<AppliedMaterial> GetAppliedOrSupervisedMaterial(string queryType, string UserID, string materialType, string materialName, string materialMan, string projectName, string projectID, string printStatus, string applyStatus, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // The outputs default to a zero count and status 0000; every failure below returns
            // this still-empty list with status EX31002.
            List<AppliedMaterial> workBase = new List<AppliedMaterial>();
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            // The left join keeps material rows whose projectid has no match in the main table;
            // those rows get an empty project name and number.
            string querysql = @"
               select main.projectname, main.projectno, amount.* from CIV_GLGD_PIPELINEPRO_MATERIAL_AMOUNT amount left join CIV_GLGD_PIPELINEPRO_MAIN main on amount.projectid = main.PROJECTID ";
            string queryWhere = "";
            // Stays true for the default branch, which adds no clause; each named branch
            // recomputes it from the values it puts into the SQL without quotes.
            bool numericArgs = true;
            queryType.Replace('，', ' ').Trim();//替换掉全角的逗号
            // Only values that end up inside quoted LIKE patterns are escaped here; status, print
            // flag, user ID and project ID go in bare and are checked by IsSqlNumberList instead.
            materialType = EscapeSql(materialType);
            materialName = EscapeSql(materialName);
            materialMan = EscapeSql(materialMan);
            projectName = EscapeSql(projectName);
            switch (queryType)
            {
                case "材料审批":
                    // applyStatus goes straight into the IN list, so "1,2" yields Status in (1,2);
                    // an empty filter text yields LIKE '%%', which matches any non-null value.
                    queryWhere = string.Format("where amount.Status in ({0}) and amount.TYPE like '%{1}%' and amount.MATERIALNAME like '%{2}%'  and amount.MODIFYMAN like '%{3}%'  ", applyStatus, materialType, materialName, materialMan);
                    numericArgs = IsSqlNumberList(applyStatus);
                    break;
                case "打印列表":
                    // A combined value such as "1,0" carries both filters: the first element
                    // becomes the status and the second the print flag, replacing printStatus; any
                    // further elements are ignored.
                    if (applyStatus.Contains(','))
                    {
                        string[] allStatus = applyStatus.Split(',');
                        applyStatus = allStatus[0];
                        printStatus = allStatus[1];
                        queryWhere = string.Format("where amount.Status in ({0}) and amount.TYPE like '%{1}%' and amount.MATERIALNAME like '%{2}%'  and amount.MODIFYMAN like '%{3}%' and amount.是否打印 = {4} ", applyStatus, materialType, materialName, materialMan, printStatus);
                        // The print list is limited to rows that this user last modified.
                        queryWhere += string.Format(" and MODIFYMANID = {0} ", UserID);
                    }
                    else
                    {
                        queryWhere = string.Format("where amount.Status in ({0}) and amount.TYPE like '%{1}%' and amount.MATERIALNAME like '%{2}%'  and amount.MODIFYMAN like '%{3}%' and amount.是否打印 = {4} ", applyStatus, materialType, materialName, materialMan, printStatus);
                        queryWhere += string.Format(" and MODIFYMANID = {0} ", UserID);
                    }
                    // The check runs after the split, so it tests the status and print flag
                    // actually placed in the SQL, together with UserID.
                    numericArgs = IsSqlNumberList(applyStatus) && IsSqlNumberList(printStatus) && IsSqlNumberList(UserID);
                    break;
                case "打印管理":
                    // Uses the same split and filters as the print list, but does not restrict
                    // rows to the current user.
                    if (applyStatus.Contains(','))
                    {
                        string[] allStatus = applyStatus.Split(',');
                        applyStatus = allStatus[0];
                        printStatus = allStatus[1];
                        queryWhere = string.Format("where amount.Status in ({0}) and amount.TYPE like '%{1}%' and amount.MATERIALNAME like '%{2}%'  and amount.MODIFYMAN like '%{3}%' and amount.是否打印 = {4} ", applyStatus, materialType, materialName, materialMan, printStatus);
                    }
                    else
                    {
                        queryWhere = string.Format("where amount.Status in ({0}) and amount.TYPE like '%{1}%' and amount.MATERIALNAME like '%{2}%'  and amount.MODIFYMAN like '%{3}%' and amount.是否打印 = {4} ", applyStatus, materialType, materialName, materialMan, printStatus);

                    }
                    numericArgs = IsSqlNumberList(applyStatus) && IsSqlNumberList(printStatus);
                    break;
                case "领退料申请":
                    // Filters only on project and status; material type, name and manager are
                    // ignored for this query type.
                    queryWhere = string.Format("where  amount.projectID = {0} and amount.Status in ({1}) ", projectID, applyStatus);
                    numericArgs = IsSqlNumberList(projectID) && IsSqlNumberList(applyStatus);
                    break;
                default:
                    break;
            }
            // Any bare value that isn't a plain number list stops the method before the query
            // reaches the database.
            if (!numericArgs)
            {
                statusCode = "EX31002";
                errMsg = "执行SQL失败";
                return workBase;
            }
            // A non-empty project name matches either the project name or PROJECTNO, both as
            // substrings.
            queryWhere += string.IsNullOrEmpty(projectName) ? " " : string.Format("and (main.projectname like '%{0}%' OR PROJECTNO like '%{1}%')", projectName, projectName);
            querysql += queryWhere;
            // The total is counted on the query before paging, so it reflects all matches, not
            // just the page returned.
            totalNum = DatabaseHelper.PatrolDBInstance.GetRecordCount(querysql, out errMsg);
            // Paging applies only when the size, the index and a sort field are all given;
            // otherwise every row comes back. With pageSize 20 and pageIndex 3, startRow is 41 and
            // endRow is 61, and both are passed to GetPagedQuerySql2.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startRow = pageSize * (pageIndex - 1) + 1;
                int endRow = pageSize * pageIndex + 1;
                querysql = DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql2(querysql, sortFields, startRow, endRow, direction == "desc");
            }
            // A null table or any error text counts as failure and replaces errMsg with a generic
            // message.
            DataTable getMe = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(querysql, out errMsg);
            if (getMe == null || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "执行SQL失败";
                return workBase;
            }
            errMsg = querysql;
            for (int i = 0; i < getMe.Rows.Count; i++)
            {
                AppliedMaterial row = new AppliedMaterial();
                DataRow dr = getMe.Rows[i];
                // Columns are read by name. If one read or conversion throws, the catch swallows
                // it and the row is still added with only the fields set before the failure.
                try
                {
                    row.ID = Convert.ToInt32(dr["ID"].ToString());
                    row.PROJECTNAME = dr["PROJECTNAME"].ToString();
                    row.PROJECTID = dr["PROJECTID"].ToString();
                    row.PROJECTNO = dr["PROJECTNO"].ToString();
                    row.MATERIALCODE = dr["MATERIALCODE"].ToString();
                    row.TYPE = dr["TYPE"].ToString();
                    row.MATERIALNAME = dr["MATERIALNAME"].ToString();
                    row.SPEC = dr["SPEC"].ToString();
                    row.COUNT = dr["COUNT"].ToString();
                    row.PRICE = dr["PRICE"].ToString();
                    row.MAKER = dr["MAKER"].ToString();
                    row.MODIFYMAN = dr["MODIFYMAN"].ToString();
                    row.MODIFYMANID = dr["MODIFYMANID"].ToString();
                    row.MODIFYTIME = dr["MODIFYTIME"].ToString();
                    row.SUREPRICETIME = dr["SUREPRICETIME"].ToString();
                    row.UNIT = dr["UNIT"].ToString();
                    row.EXIST = dr["EXIST"].ToString();
                    row.TYPEID = dr["TYPEID"].ToString();
                    row.Supervisor = dr["审核人"].ToString();
                    row.SupervisorID = dr["审核人ID"].ToString();
                    row.SuperviseTime = dr["审核时间"].ToString();
                    row.isPrint = dr["是否打印"].ToString();
                    row.PrintTime = dr["打印时间"].ToString();
                    row.Status = dr["Status"].ToString();
                    row.PayCompany = dr["付款单位"].ToString();
                    row.UseCompany = dr["使用单位"].ToString();
                    row.ApplyCompany = dr["领料单位"].ToString();
                    row.bidName = dr["标段名称"].ToString();
                }
                catch (Exception e)
                {
                }
                workBase.Add(row);
            }
            return workBase;
        }
        /// <summary>
        /// 查询材料库存记录集
        /// </summary>
        /// <param name="queryType">查询类型：申请-打印列表，其它-材料库存管理</param>
        /// <param name="UserID">当前用户的ID，当是打印列表查询方式时，根据此ID进行过滤</param>
        /// <param name="materialType">材料类型</param>
        /// <param name="materialName">材料名称</param>
        /// <param name="materialSpec">材料规格</param>
        /// <param name="extralProjectType">当工程类型为自建、bt、招投标工程时，不能查询固定资产明细材料，故过滤掉</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="pageIndex">分页索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="totalNum">记录集总数</param>
        /// <param name="statusCode">执行状态码</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>记录集</returns>
        public List<AppliedMaterial> GetMaterialStorage(string queryType, string UserID, string materialType, string materialName, string materialSpec, string extralProjectType, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // Follows the same output convention as the other list methods: an empty list, count 0
            // and status 0000 until something fails.
            List<AppliedMaterial> workBase = new List<AppliedMaterial>();
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            // "全部" in the type or name means no filter, so it becomes an empty string and the
            // matching clause below is skipped.
            if (materialType == "全部")
            {
                materialType = "";
            }
            if (materialName == "全部")
            {
                materialName = "";
            }
            // The trailing where 1=1 lets each optional clause below start with and, whichever
            // clauses are present.
            string querysql = @"
               select type.TypeName,lib.* from CIV_GLGD_PIPELINEPRO_MATERIAL_LIB lib left join CIV_GLGD_PIPELINEPRO_MATERIAL_TYPE type on lib.TYPEID = type.TypeID where 1=1 ";
            string queryWhere = "";
            // Type, name and spec match exactly, not with LIKE, and each is escaped because it
            // sits inside quotes.
            if (!string.IsNullOrEmpty(materialType))
            {
                queryWhere += string.Format(" and type.TypeName = '{0}'", EscapeSql(materialType));
            }
            if (!string.IsNullOrEmpty(materialName))
            {
                queryWhere += string.Format(" and lib.MATERIALNAME = '{0}'", EscapeSql(materialName));
            }
            if (!string.IsNullOrEmpty(materialSpec))
            {
                queryWhere += string.Format(" and lib.SPEC = '{0}'", EscapeSql(materialSpec));
            }
            //当工程类型为：自建、bt、招投标工程
            if (!string.IsNullOrEmpty(extralProjectType) && Regex.IsMatch(extralProjectType, "(自建工程|BT工程|招投标工程)"))
            {
                 // The pattern matches if any of the three project types appears anywhere in
                 // extralProjectType; then every type whose name begins with G, which includes GZ,
                 // is excluded.
                 queryWhere += "and type.TypeName not like 'GZ%' AND type.TypeName not LIKE 'G%'";//则排除掉固资明细材料
            }
            querysql += queryWhere;
            // The count is taken before paging, so totalNum covers every matching row.
            totalNum = DatabaseHelper.PatrolDBInstance.GetRecordCount(querysql, out errMsg);
            // Uses the same paging rule as the other lists; for example, pageSize 10 and pageIndex
            // 2 pass startRow 11 and endRow 21.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startRow = pageSize * (pageIndex - 1) + 1;
                int endRow = pageSize * pageIndex + 1;
                querysql = DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql2(querysql, sortFields, startRow, endRow, direction == "desc");
            }
            DataTable getMe = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(querysql, out errMsg);
            if (getMe == null || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "执行SQL失败";
                return workBase;
            }
            for (int i = 0; i < getMe.Rows.Count; i++)
            {
                AppliedMaterial row = new AppliedMaterial();
                DataRow dr = getMe.Rows[i];
                // There is no try here, unlike the other lists, so an ID that isn't an integer
                // throws out of this method.
                row.ID = Convert.ToInt32(dr["ID"].ToString());
                row.MATERIALCODE = dr["MATERIALCODE"].ToString();
                row.MATERIALNAME = dr["MATERIALNAME"].ToString();
                row.SPEC = dr["SPEC"].ToString();
                row.UNIT = dr["UNIT"].ToString();
                row.COUNT = dr["COUNT"].ToString();
                row.PRICE = dr["PRICE"].ToString();
                row.MAKER = dr["MAKER"].ToString();
                row.MARK = dr["MARK"].ToString();
                row.SUREPRICETIME = dr["SUREPRICETIME"].ToString();
                // TypeName comes from the joined type table and is empty when the library row's
                // TYPEID has no match.
                row.MaterialTypeName = dr["TypeName"].ToString();
                workBase.Add(row);
            }
            return workBase;
        }
        /// <summary>
        /// 生成新材料类别
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="typeName">类别名称</param>
        /// <returns></returns>
        public string GenerateNewMaterialType(string userId, string typeName)
        {
            // Stays empty unless the insert affects exactly one row; on success it holds the new
            // ID as text.
            string result = "";
            string query = "select max(typeid) as maxid from CIV_GLGD_PIPELINEPRO_MATERIAL_TYPE";
            int newTypeId = 0;
            // The next ID is the current maximum plus one, so a maximum of 7 gives 8. On an empty
            // table max returns null, the parse fails and leaves 0, so the first type gets 1.
            int.TryParse(DatabaseHelper.BusinessDBInstance.ExcuteDataTable(query).Rows[0]["maxid"].ToString(), out newTypeId);
            newTypeId++;
            // Only the name is escaped; the ID is an int produced here.
            string insert = string.Format("insert into CIV_GLGD_PIPELINEPRO_MATERIAL_TYPE (TypeName, TypeID) values ( '{0}', {1})", EscapeSql(typeName), newTypeId);
            if (DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(insert) == 1)
            {
                result = newTypeId.ToString();
            }
            return result;

        }
        /// <summary>
        /// 操作材料明细表
        /// </summary>
        /// <param name="obj">明细对象</param>
        /// <returns>返回明细对象，其中的code表明操作状态</returns>
        public MiscObj MaterialMiscOp(MiscObj obj)
        {
            // Hands the whole operation to MiscSqlOperate and returns its result unchanged.
            MiscSqlOperate sql = new MiscSqlOperate();
            return sql.MaterialMiscOp(obj);
        }
        /// <summary>
        /// 编辑材料
        /// </summary>
        /// <param name="ml">材料对象</param>
        /// <param name="statusCode">出参，执行状态</param>
        /// <param name="errMsg">出参，异常信息</param>
        /// <returns>受影响的记录数</returns>
        public int EditMaterial(AppliedMaterial ml, out string statusCode, out string errMsg)
        {
            // statusCode stays empty on success and becomes EX31002 only when the update fails.
            statusCode = ""; errMsg = "";
            // Rewrites every editable column of the library row with the given ID and always sets
            // EXIST back to 1. Each text value sits in quotes and is escaped; ID is an int and
            // needs no escaping.
            string sqlStr = string.Format(@"
                   update [CIV_GLGD_PIPELINEPRO_MATERIAL_LIB] set                     
                    [MATERIALCODE] = '{0}',
                    [MATERIALNAME] = '{1}',
                    [COUNT] = '{2}',
                    [SPEC] = '{3}',
                    [PRICE] = '{4}',
                    [MAKER] = '{5}',
                    [UNIT] = '{6}',
                    [MARK] = '{7}',
                    [EXIST] = 1 where [ID] = '{8}'",
                EscapeSql(ml.MATERIALCODE),
                EscapeSql(ml.MATERIALNAME),
                EscapeSql(ml.COUNT),
                EscapeSql(ml.SPEC),
                EscapeSql(ml.PRICE),
                EscapeSql(ml.MAKER),
                EscapeSql(ml.UNIT),
                EscapeSql(ml.MARK),
                ml.ID);
            int executeNum = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sqlStr, out errMsg);
            // A negative count or any error text counts as failure, and errMsg then keeps the
            // database error text after a fixed prefix; the count is returned either way.
            if (executeNum < 0 || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "操作数据库失败," + errMsg;
            }
            return executeNum;
        }
        /// <summary>
        /// 我申请的、我审核的、我打印的材料列表
        /// </summary>
        /// <param name="planName">计划名称，不为空则精确查询某个计划下的材料</param>
        /// <param name="queryType">申请，审核，打印</param>
        /// <param name="UserID">当前用户</param>
        /// <param name="materialType">材料类别</param>
        /// <param name="materialName">材料名称</param>
        /// <param name="materialMan">材料管理员</param>
        /// <param name="projectName">工程名称</param>
        /// <param name="projectID">工程ID</param>
        /// <param name="printStatus">打印状态</param>
        /// <param name="applyStatus">验收状态</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="pageIndex">分页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="totalNum">出参，记录数</param>
        /// <param name="statusCode">出参，执行状态</param>
        /// <param name="errMsg">出参，异常信息</param>
        /// <returns>符合条件的记录集合</returns>
        public List<AppliedMaterial> GetAppliedOrSupervisedMaterialApply(string planName, string queryType, string UserID, string materialType, string materialName, string materialMan, string projectName, string projectID, string printStatus, string applyStatus, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // Mirrors GetAppliedOrSupervisedMaterial, but reads the application table and can
            // narrow the results to named plans.
            List<AppliedMaterial> workBase = new List<AppliedMaterial>();
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            // The left join again keeps application rows that have no matching project; they
            // return with empty project fields.
            string querysql = @"
               select main.projectname, main.projectno, amount.* from CIV_GLGD_PIPELINEPRO_MATERIAL_AMOUNT_APPLY amount left join CIV_GLGD_PIPELINEPRO_MAIN main on amount.projectid = main.PROJECTID ";
            string queryWhere = "";
            queryType.Replace('，', ' ').Trim();//替换掉全角的逗号
            // These are escaped because each lands inside a quoted LIKE pattern; materialType is
            // not used by this query.
            materialName = EscapeSql(materialName);
            materialMan = EscapeSql(materialMan);
            projectName = EscapeSql(projectName);
            // Turns a comma list into quoted SQL literals and escapes each item, so A,B'C becomes
            // 'A','B''C'. Null or empty input becomes an empty string, which the step after the
            // switch uses to drop the plan clause.
            planName = string.IsNullOrEmpty(planName) ? "" : planName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))).Aggregate((b, c) => b + "," + c);
            // Unlike the first list method, an unknown query type here still gets the full status,
            // plan, name and manager filter.
            switch (queryType)
            {
                case "材料审批":
                    queryWhere = string.Format("where amount.Status in ({0}) and amount.计划名称 in ({1}) and amount.MATERIALNAME like '%{2}%'  and amount.MODIFYMAN like '%{3}%'  ", applyStatus, planName, materialName, materialMan);
                    break;
                case "打印列表":
                    // For a combined value like "2,1", only the first element, 2, is kept as the
                    // status filter.
                    if (applyStatus.Contains(','))
                    {
                        string[] allStatus = applyStatus.Split(',');
                        applyStatus = allStatus[0];
                        printStatus = allStatus[1];
                        queryWhere = string.Format("where amount.Status in ({0}) and amount.计划名称 in ({1}) and amount.MATERIALNAME like '%{2}%'  and amount.MODIFYMAN like '%{3}%'  ", applyStatus, planName, materialName, materialMan);
                    }
                    else
                    {
                        queryWhere = string.Format("where amount.Status in ({0}) and amount.计划名称 in ({1}) and amount.MATERIALNAME like '%{2}%'  and amount.MODIFYMAN like '%{3}%'  ", applyStatus, planName, materialName, materialMan);

                    }
                    break;
                case "领退料申请":
                    // Filters on project, status and plan only; the name and manager filters don't
                    // apply to this type.
                    queryWhere = string.Format("where  amount.projectID = {0} and amount.Status in ({1}) and amount.计划名称 in ({2})", projectID, applyStatus, planName);
                    break;
                default:
                    queryWhere = string.Format("where amount.Status in ({0}) and amount.计划名称 in ({1}) and amount.MATERIALNAME like '%{2}%'  and amount.MODIFYMAN like '%{3}%'  ", applyStatus, planName, materialName, materialMan);
                    break;
            }
            // With no plans given, every branch renders " and amount.计划名称 in ()"; removing that
            // exact text keeps the SQL valid instead of filtering on an empty list.
            if (planName == "")
            {
                queryWhere = queryWhere.Replace(" and amount.计划名称 in ()", "");
            }
            // The check runs after the string is built but before any database call: applyStatus
            // must always be a number list, and projectID must be one too for the 领退料申请 type,
            // where it is placed bare.
            if (!IsSqlNumberList(applyStatus) || (queryType == "领退料申请" && !IsSqlNumberList(projectID)))
            {
                statusCode = "EX31002";
                errMsg = "执行SQL失败";
                return workBase;
            }
            // Applies the same optional substring filter on project name or number as the first
            // list method.
            queryWhere += string.IsNullOrEmpty(projectName) ? " " : string.Format("and (main.projectname like '%{0}%' OR PROJECTNO like '%{1}%')", projectName, projectName);
            querysql += queryWhere;
            totalNum = DatabaseHelper.PatrolDBInstance.GetRecordCount(querysql, out errMsg);
            // Follows the same count-then-page sequence; for example, pageSize 15 and pageIndex 1
            // give startRow 1 and endRow 16.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startRow = pageSize * (pageIndex - 1) + 1;
                int endRow = pageSize * pageIndex + 1;
                querysql = DatabaseHelper.PatrolDBInstance.Oper.GetPagedQuerySql2(querysql, sortFields, startRow, endRow, direction == "desc");
            }
            DataTable getMe = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(querysql, out errMsg);
            if (getMe == null || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "执行SQL失败";
                return workBase;
            }
            errMsg = querysql;
            for (int i = 0; i < getMe.Rows.Count; i++)
            {
                AppliedMaterial row = new AppliedMaterial();
                DataRow dr = getMe.Rows[i];
                // As in the other list, a failure while reading a column leaves the later fields
                // at their defaults, but the row is still added.
                try
                {
                    row.ID = Convert.ToInt32(dr["ID"].ToString());
                    row.PROJECTNAME = dr["PROJECTNAME"].ToString();
                    row.PROJECTID = dr["PROJECTID"].ToString();
                    row.PROJECTNO = dr["PROJECTNO"].ToString();
                    row.MATERIALCODE = dr["MATERIALCODE"].ToString();
                    row.TYPE = dr["TYPE"].ToString();
                    row.MATERIALNAME = dr["MATERIALNAME"].ToString();
                    row.SPEC = dr["SPEC"].ToString();
                    row.COUNT = dr["COUNT"].ToString();
                    row.PRICE = dr["PRICE"].ToString();
                    row.MAKER = dr["MAKER"].ToString();
                    row.MODIFYMAN = dr["MODIFYMAN"].ToString();
                    row.MODIFYMANID = dr["MODIFYMANID"].ToString();
                    row.MODIFYTIME = dr["MODIFYTIME"].ToString();
                    row.SUREPRICETIME = dr["SUREPRICETIME"].ToString();
                    row.UNIT = dr["UNIT"].ToString();
                    row.EXIST = dr["EXIST"].ToString();
                    row.TYPEID = dr["TYPEID"].ToString();
                    row.Supervisor = dr["审核人"].ToString();
                    row.SupervisorID = dr["审核人ID"].ToString();
                    row.SuperviseTime = dr["审核时间"].ToString();
                    row.isPrint = dr["是否打印"].ToString();
                    row.PrintTime = dr["打印时间"].ToString();
                    row.Status = dr["Status"].ToString();
                    row.bidName = dr["标段名称"].ToString();
                    row.bidId = dr["标段ID"].ToString();
                    row.planName = dr["计划名称"].ToString();
                    // Both dates are parsed and reformatted as yyyy-MM-dd. An empty or unparseable
                    // value throws, so planUseDate, planEndDate and remark can be left unset for
                    // that row.
                    row.planUseDate = DateTime.Parse(dr["计划使用时间"].ToString()).ToString("yyyy-MM-dd");
                    row.planEndDate = DateTime.Parse(dr["计划到货时间"].ToString()).ToString("yyyy-MM-dd");
                    row.remark = dr["备注"].ToString();
                }
                catch (Exception e)
                {
                }
                workBase.Add(row);
            }
            return workBase;
        }
        /// <summary>
        /// 我申请的、我审核的材料列表（材料打印管理专门用的）
        /// </summary>
        public List<AppliedMaterial> GetAppliedOrSupervisedMaterialPrint(string userId, string printStatus, string prjName, string applyDate1, string applyDate2, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // Returns one row per project and plan, each marked 未打印 or 已打印, optionally filtered by
            // printStatus.
            List<AppliedMaterial> workBase = new List<AppliedMaterial>();
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            // The subquery picks the highest id among status-2 rows for each project and plan, so
            // each plan appears once, represented by its latest row. 状态 is selected empty and
            // filled per row below; userId is placed in the SQL bare and checked next.
            string querysql = string.Format(@"
                   select
                     amount.id, 
                     amount.projectid,
                     main.projectname, 
                     amount.标段名称,
                     amount.计划名称,
                     amount.MODIFYTIME,
                     '' as 状态 from CIV_GLGD_PIPELINEPRO_MATERIAL_AMOUNT_APPLY amount
                    left join CIV_GLGD_PIPELINEPRO_MAIN main on amount.projectid = main.PROJECTID
                    where amount.id in (
	                    select max(id) from CIV_GLGD_PIPELINEPRO_MATERIAL_AMOUNT_APPLY where status = 2 group by PROJECTID,计划名称
                    ) 
                    and main.projectname like '%{0}%' and amount.MODIFYMANID = {1} ", EscapeSql(prjName), userId);
            // The check runs before any database call, so a non-numeric userId returns the empty
            // list with EX31002.
            if (!IsSqlNumberList(userId))
            {
                statusCode = "EX31002";
                errMsg = "执行SQL失败";
                return workBase;
            }
            // The date range applies only when both ends are given; each end is escaped, and
            // between includes both ends.
            if (!string.IsNullOrEmpty(applyDate1) && !string.IsNullOrEmpty(applyDate2))
            {
                querysql += string.Format(@" and amount.modifytime between '{0}' and '{1}'", EscapeSql(applyDate1), EscapeSql(applyDate2));
            }

            // A plan counts as unprinted while any of its status-2 rows for that project still has
            // 是否打印 = 0.
            string isPrintQuery = @"select * from CIV_GLGD_PIPELINEPRO_MATERIAL_AMOUNT_APPLY where 计划名称 = '{0}' and PROJECTID = {1} and 是否打印 = 0 and status = 2";

            // There is no paging here, and totalNum counts the grouped rows before the
            // print-status filter, so it can exceed the number of rows returned when printStatus
            // is set.
            totalNum = DatabaseHelper.PatrolDBInstance.GetRecordCount(querysql, out errMsg);
            DataTable getMe = DatabaseHelper.PatrolDBInstance.ExecuteDataTable(querysql, out errMsg);
            if (getMe == null || errMsg != "")
            {
                statusCode = "EX31002";
                errMsg = "执行SQL失败";
                return workBase;
            }
            foreach (DataRow dr in getMe.Rows)
            {
                AppliedMaterial row = new AppliedMaterial();
                row.ID = Convert.ToInt32(dr["ID"].ToString());
                row.PROJECTNAME = dr["PROJECTNAME"].ToString();
                row.PROJECTID = dr["PROJECTID"].ToString();
                row.bidName = dr["标段名称"].ToString();
                row.planName = dr["计划名称"].ToString();
                row.MODIFYTIME = dr["MODIFYTIME"].ToString();
                row.Status = dr["状态"].ToString();
                // If the per-row check throws, the catch leaves 状态 as the empty string from the
                // query, so that row is kept only when printStatus is empty.
                try
                {
                    string currSql = string.Format(isPrintQuery, EscapeSql(row.planName), row.PROJECTID);
                    if (DatabaseHelper.BusinessDBInstance.ExcuteDataTable(currSql).Rows.Count > 0)
                    {
                        row.Status = "未打印";//落预申请表中有未打印状态的记录，则为未打印
                    }
                    else
                    {
                        row.Status = "已打印";
                    }
                }
                catch (Exception e)
                {
                }
                // An empty printStatus keeps every row; otherwise only rows whose computed status
                // equals it, such as 未打印, are kept.
                if (!string.IsNullOrEmpty(printStatus) && printStatus == row.Status)
                {
                    workBase.Add(row);
                }
                if (string.IsNullOrEmpty(printStatus))
                {
                    workBase.Add(row);
                }
            }
            return workBase;
        }
    }

    /// <summary>
    /// 统计数据结果集(列表式返回一组统计数据，供客户端订制绘制统计图表）
    /// </summary>
    /// <typeparam name="T">直方图数据对象类型</typeparam>
    public class StatisticResults<T>
    {
        /// <summary>
        /// Starts with a new status object, an empty list and zeroed counters; statisticNum3 isn't
        /// assigned here but, as a float, already defaults to 0.
        /// </summary>
        public StatisticResults()
        {
            this.say = new CityServer.Lawer.Status();
            this.getMe = new List<T>();
            this.currentPageIndex = 0;
            this.totalRcdNum = 0;
            this.statisticNum1 = 0;
            this.statisticNum2 = 0;
        }
        /// <summary>
        /// 执行状态
        /// </summary>
        public CityServer.Lawer.Status say { get; set; }
        /// <summary>
        /// 直方图统计结果
        /// </summary>
        public List<T> getMe { get; set; }
        /// <summary>
        /// 当前页码
        /// </summary>
        public int currentPageIndex { get; set; }
        /// <summary>
        /// 结果集总数（直方图的总数）
        /// </summary>
        public int totalRcdNum { get; set; }
        /// <summary>
        /// 统计结果量1
        /// </summary>
        public float statisticNum1 { get; set; }
        /// <summary>
        /// 统计结果量2
        /// </summary>
        public float statisticNum2 { get; set; }
        /// <summary>
        /// 统计结果量3
        /// </summary>
        public float statisticNum3 { get; set; }
    }
}
