/*
 * Runs the database reads and writes behind project file uploads, construction-stage result
 * records and their audit workflow, and organisation and user lookups in the FLOW_GROUPS tables.
 * Each method builds its SQL as text, passing each caller-supplied string value through
 * EscapeSqlValue. Methods with statusCode report "0000" on success or "EX1001" with a prefixed
 * errMsg. A construction record is inserted by AddBuildFileData as 未审核 with IsEdit 1, set to 待审核
 * with IsEdit 0 by BuildFileCheck, and then settled by BuilStageCheck, which sets IsEdit again
 * from the audit outcome. Several writers first add any missing columns to their table, and
 * queryInstall uses GetSonDepartment to expand a department into its child organisations.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CityServer.Lawer;

namespace CityServer.FenlaVo
{
    /// <summary>
    /// 工程列表操作接口
    /// </summary>
    public partial class ProManageOper
    {
        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubling each single quote keeps the value inside the quoted SQL literal it is
            // placed in, so O'Neil becomes O''Neil. A null value becomes an empty string, which
            // lands in the SQL as ''.
            return value == null ? "" : value.Replace("'", "''");
        }
        /// <summary>
        /// 获取用户机构中部门级所有子级
        /// </summary>
        /// <param name="name">机构名称</param>
        /// <returns></returns>
        public List<string> GetSonDepartment(string name)
        {
            // The list stays empty on every failure path, so callers such as queryInstall read an
            // empty result as "not a department" and never see an error.
            List<string> retList = new List<string>();
            // The first query resolves the organisation name to its code. Only groups with 类型 = 1
            // are considered, in this query and in the child lookup below.
            string sql = "select 编码 from FLOW_GROUPS where 类型 = 1 and 名称 = '" + EscapeSqlValue(name) + "'";
            try
            {
                string errMsg;
                // If the name matches no row, the scalar converts to a blank string, and the
                // method returns early just as it does on a query error.
                string searchStr = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, out errMsg));
                if (!string.IsNullOrWhiteSpace(errMsg) || string.IsNullOrWhiteSpace(searchStr))
                {
                    return retList;
                }
                // Child organisations are found by code containment: for code A01 the pattern
                // '%A01-%' matches A01-02 and A01-02-05. Every row whose code holds the parent
                // code followed by a hyphen is returned, not only direct children.
                sql = "select 名称 from FLOW_GROUPS where 类型 = 1 and 编码 like '%" + EscapeSqlValue(searchStr) + "-%'";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                // A null or empty table leaves the list empty. The errMsg of this second query is
                // not inspected.
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0, j = dt.Rows.Count; i < j; i++)
                    {
                        string departName = dt.Rows[i]["名称"].ToString();
                        retList.Add(departName);
                    }
                }
            }
            catch
            {
            }
            // The catch above swallows any exception, so this returns whatever names were gathered
            // before it, possibly none.
            return retList;
        }
        /// <summary>
        /// 进度阶段审核
        /// </summary>
        /// <param name="fileID">文件Id</param>
        /// <param name="auditoType">审核类型</param>
        /// <param name="auditor">审核人</param>
        /// <param name="state">审核状态</param>
        /// <param name="operation">审核操作</param>
        /// <param name="totalAuditor">汇总审核人</param>
        /// <param name="manageReviewOpinions">管理部门审核意见</param>
        /// <param name="manageReviewer">管理部门审核人</param>
        /// <param name="buildReviewOpinions">建设单位审核意见</param>
        /// <param name="buildReviewer">建设单位审核人</param>
        /// <param name="isReview">是否涉及</param>
        /// <param name="reviewCheck">建设方式审核状态</param>
        /// <param name="proCode">工程编码</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回错误消息</param>
        public void BuilStageCheck(string fileID, string auditoType, string auditor, string state, string operation, string totalAuditor, string manageReviewOpinions, string manageReviewer, string buildReviewOpinions, string buildReviewer, int isReview, string reviewCheck, string proCode, out string statusCode, out string errMsg)
        {
            // statusCode and errMsg start as success values and are changed only when the final
            // update reports an error.
            statusCode = "0000";
            errMsg = "";
            // All reads and writes in this method go through the connection string registered as
            // proGis.
            string GIS_ConnectionString = ConnectionStringManager.GetConnString("proGis");
            string errorMsg = "";
            //判断涉及审核表格内表字段是否添加了ManageReviewTime
            if (!DataBaseHelper.ExistColumn("PROJECT_BUILD_RESULT_RECORD", "ManageReviewTime", GIS_ConnectionString, out errorMsg))
            {
                // Each check tests one column and then adds a whole group with it. Here a missing
                // ManageReviewTime triggers adding ManageReviewTime, ManageReviewOpinions,
                // ManageReviewer and ReviewCheck together, with the table, column and type arrays
                // matched by position.
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_BUILD_RESULT_RECORD", "PROJECT_BUILD_RESULT_RECORD", "PROJECT_BUILD_RESULT_RECORD", "PROJECT_BUILD_RESULT_RECORD" }, new string[] { "ManageReviewTime", "ManageReviewOpinions", "ManageReviewer", "ReviewCheck" }, new string[] { "date", "VarChar(500)", "VarChar(100)", "VarChar(20)" }, proGis, out errorMsg);
            }
            //判断涉及审核表格内表字段是否添加了BuildReviewTime
            if (!DataBaseHelper.ExistColumn("PROJECT_BUILD_RESULT_RECORD", "BuildReviewTime", GIS_ConnectionString, out errorMsg))
            {
                // A missing BuildReviewTime adds the three build-unit review columns that the
                // isReview branch below writes to.
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_BUILD_RESULT_RECORD", "PROJECT_BUILD_RESULT_RECORD", "PROJECT_BUILD_RESULT_RECORD" }, new string[] { "BuildReviewTime", "BuildReviewOpinions", "BuildReviewer" }, new string[] { "date", "VarChar(500)", "VarChar(100)" }, proGis, out errorMsg);
            }
            //判断涉及审核表格内表字段是否添加了ProjectCheck
            if (!DataBaseHelper.ExistColumn("PROJECT_BUILD_RESULT_RECORD", "ProjectCheck", GIS_ConnectionString, out errorMsg))
            {
                // Schema errors go into errorMsg, which is never read, so the outcome depends only
                // on the final ExecuteNonQuery.
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_BUILD_RESULT_RECORD" }, new string[] { "ProjectCheck" }, new string[] { "VarChar(20)" }, proGis, out errorMsg);
            }
            // Reviewers is added to both PROJECT_INFO_GIS and PROJECT_BUILD_RESULT_RECORD. The
            // reviewer update below and EditBuilData write to these columns.
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "Reviewers", GIS_ConnectionString, out errorMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_INFO_GIS" }, new string[] { "Reviewers" }, new string[] { "varchar(MAX)" }, proGis, out errorMsg);
            }
            if (!DataBaseHelper.ExistColumn("PROJECT_BUILD_RESULT_RECORD", "Reviewers", GIS_ConnectionString, out errorMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_BUILD_RESULT_RECORD" }, new string[] { "Reviewers" }, new string[] { "varchar(MAX)" }, proGis, out errorMsg);
            }
            // Buildrs is created here but is not written by any statement in this method.
            if (!DataBaseHelper.ExistColumn("PROJECT_BUILD_RESULT_RECORD", "Buildrs", GIS_ConnectionString, out errorMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_BUILD_RESULT_RECORD" }, new string[] { "Buildrs" }, new string[] { "VarChar(200)" }, proGis, out errorMsg);
            }
            if (!DataBaseHelper.ExistColumn("PROJECT_BUILD_RESULT_RECORD", "BuildReviewCheck", GIS_ConnectionString, out errorMsg))
            {
                // BuildReviewCheck and ManageReviewCheck are added together, keyed on
                // BuildReviewCheck. The else branch below writes reviewCheck into one of the two.
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_BUILD_RESULT_RECORD", "PROJECT_BUILD_RESULT_RECORD" }, new string[] { "BuildReviewCheck", "ManageReviewCheck" }, new string[] { "VarChar(20)", "VarChar(20)" }, proGis, out errorMsg);
            }

            // sql is built in one of two shapes: a progress-audit update, or a review-opinion
            // update when isReview is 1.
            string sql = "";
            // Any isReview value other than 1, such as 0 or 2, takes the normal audit path. That
            // path records status, auditor, opinion and today's date as yyyy-MM-dd text.
            if (isReview != 1)
            {
                sql = "UPDATE PROJECT_BUILD_RESULT_RECORD SET AuditStatus = '" + EscapeSqlValue(state) + "',"
                    + "ActualAuditor = '" + EscapeSqlValue(auditor) + "',AuditOpinion = '" + EscapeSqlValue(operation) + "',AuditoDate = '" + (DBTool.ToDateString(System.DateTime.Now, "yyyy-MM-dd")) + "'";
                // buildChange becomes IsEdit and decides whether the uploader may edit the record
                // again after this audit.
                int buildChange = 0;
                // Example: a 成果修改审核 audit with state 已完成 gives IsEdit 1, and a 成果审核 audit with
                // state 驳回 gives IsEdit 1. Every other type and state pair, such as 成果审核 with 已完成,
                // leaves IsEdit 0.
                if (auditoType == "成果修改审核")
                {
                    if (state == "已完成") buildChange = 1;
                }
                else if (auditoType == "成果审核")
                {
                    if (state == "驳回") buildChange = 1;
                }
                // The trailing semicolon lets the Reviewers update below be appended to the same
                // batch, which is sent in the single ExecuteNonQuery call.
                sql += string.Format(",IsEdit = {0} where ID = '{1}';", buildChange, EscapeSqlValue(fileID));
                // Only a completed audit stamps the record with a reviewer list. The list comes
                // from queryReviewr for the project, called with 0 and two empty strings.
                if (state == "已完成" && isReview != 1)
                {
                    // The errMsg set by queryReviewr is replaced by the ExecuteNonQuery result
                    // below, so a failure here does not on its own change statusCode.
                    string reviewer = queryReviewr(proCode, 0, "", "", out errMsg);
                    sql += "UPDATE PROJECT_BUILD_RESULT_RECORD SET Reviewers='" + EscapeSqlValue(reviewer) + "' where ID = '" + EscapeSqlValue(fileID) + "'";
                }
            }
            else
            {
                // A non-blank buildReviewer means a build-unit review. Otherwise the call is
                // treated as a management-department review, and buildReviewer's own opinion
                // fields are ignored.
                if (!string.IsNullOrWhiteSpace(buildReviewer))
                {
                    sql = "UPDATE PROJECT_BUILD_RESULT_RECORD SET BuildReviewOpinions = '" + EscapeSqlValue(buildReviewOpinions) + "',BuildReviewer = '" + EscapeSqlValue(buildReviewer) + "',BuildReviewTime = '" + (DBTool.ToDateString(System.DateTime.Now, "yyyy-MM-dd")) + "',BuildReviewCheck='" + EscapeSqlValue(reviewCheck) + "'";
                }
                else
                {
                    // In the management branch, reviewCheck is stored as ManageReviewCheck; in the
                    // build branch above, it is stored as BuildReviewCheck.
                    sql = "UPDATE PROJECT_BUILD_RESULT_RECORD SET ManageReviewOpinions = '" + EscapeSqlValue(manageReviewOpinions) + "',ManageReviewer = '" + EscapeSqlValue(manageReviewer) + "',ManageReviewTime = '" + (DBTool.ToDateString(System.DateTime.Now, "yyyy-MM-dd")) + "',ManageReviewCheck='" + EscapeSqlValue(reviewCheck) + "'";
                }
                // Both review branches share this single ID filter, appended after the
                // branch-specific SET list.
                sql += " where ID = '" + EscapeSqlValue(fileID) + "'";
            }
            // The whole batch runs on the proGis connection. If the ID matches no row, no error is
            // reported and statusCode stays "0000".
            DataBaseHelper.ExecuteNonQuery(sql, GIS_ConnectionString, out errMsg);

            // Only a database error message counts as failure; the affected-row count is not
            // checked.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "审核失败：" + errMsg;
            }
        }
        /// <summary>
        /// 查询施工单位
        /// </summary>
        /// <param name="company">建设单位</param>
        /// <returns></returns>
        public List<string> queryInstall(string company)
        {
            // error receives the query's message but is not consulted, so a failed query is not
            // reported back to the caller.
            string error = "";
            //建设单位 判断建设单位是部门还是单位 是单位直接搜索施工单位 ，是部门级单位则遍历该部门下的单位
            List<string> departmentList = GetSonDepartment(company);
            // The query joins organisations to user-role links to users, so the result is the
            // users attached to the named organisations, not the organisations themselves.
            string sql = "SELECT u.* FROM FLOW_GROUPS  g JOIN FLOW_USER_ROLE r on g.机构ID = r.机构ID JOIN FLOW_USERS u on r.用户ID = u.用户ID WHERE  ";
            // flag tells the first organisation name apart from the rest, so that only names after
            // the first get the "or" prefix.
            int flag = 0;
            // With no child departments, the company name itself is matched. That covers a plain
            // unit, an unknown name and a failed lookup alike.
            if (departmentList.Count == 0)
            {
                sql = sql + "g.名称 = '" + EscapeSqlValue(company) + "'";
            }
            else
            {
                // Example: children D1 and D2 give WHERE g.名称 = 'D1'or g.名称 = 'D2'. The closing
                // quote ends each literal, so the missing space before "or" still parses.
                foreach (var item in departmentList)
                {
                    if (flag == 0)
                    {
                        sql = sql + "g.名称 = '" + EscapeSqlValue(item) + "'";
                    }
                    else
                    {
                        sql = sql + "or g.名称 = '" + EscapeSqlValue(item) + "'";
                    }
                    flag = 1;
                }
            }
            // This overload runs without an explicit connection string, unlike the proGis calls
            // elsewhere in this class.
            var result = DataBaseHelper.ExecuteDataTable(sql, out error);
            List<string> resultList = new List<string>();
            // Each user row contributes its 名称 value. A user linked through several matched
            // organisations appears once per link.
            foreach (DataRow dr in result.Rows)
            {
                resultList.Add(DBTool.ToString(dr["名称"]).ToString());
            }
            return resultList;
        }
        /// <summary>
        /// 获取进度管理文件上传记录
        /// </summary>
        /// <param name="proCode">工程编码</param>
        /// <param name="proNode">工程节点</param>
        /// <param name="isCAD">是否是CAD上传的文件</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回错误消息</param>
        /// <returns></returns>
        public List<ProNewFileDate> GetNewProFileData(string proCode, string proNode, int isCAD, out string statusCode, out string errMsg)
        {
            // Returns null when the query fails, and an empty or one-item list when it succeeds.
            statusCode = "0000";
            errMsg = "";
            // isCAD 1 reads CAD uploads. Any other value, including 0 or 2, reads build result
            // uploads.
            string tableName = isCAD == 1 ? "PROJECT_CAD_INFO" : "PROJECT_BUILD_RESULT_INFO";
            List<ProNewFileDate> infoList = new List<ProNewFileDate>();
            string GIS_ConnectionString = ConnectionStringManager.GetConnString("proGis");
            // top (1) with ascending UploadDate picks the earliest upload for the project node, so
            // the list holds at most that one date.
            string queryString = "SELECT top (1) * FROM " + tableName + " WHERE ProjectCode = '" + EscapeSqlValue(proCode)
                + "' AND ProjectNode = '" + EscapeSqlValue(proNode) + "' ORDER BY UploadDate asc";
            DataTable dt = DataBaseHelper.ExecuteDataTable(queryString, GIS_ConnectionString, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取地图信息失败：" + errMsg;
                // A null return, not an empty list, marks the failure case; callers need to check
                // statusCode or test for null.
                return null;
            }
            else
            {
                // Only the upload date, as yyyy-MM-dd text, is copied into the result item.
                foreach (DataRow dr in dt.Rows)
                {
                    ProNewFileDate item = new ProNewFileDate();
                    item.uploadDateType = DBTool.ToDateString(dr["UploadDate"], "yyyy-MM-dd");
                    infoList.Add(item);
                }
            }
            // An empty list here means the query succeeded but the project node has no uploads
            // yet.
            return infoList;
        }
        /// <summary>
        /// 添加进度管理文件上传记录
        /// </summary>
        /// <param name="proCode">工程编码</param>
        /// <param name="uploader">上传人员</param>
        /// <param name="uploadDate">上传时间</param>
        /// <param name="fileUrl">文件路径</param>
        /// <param name="proNode">工程节点</param>
        /// <param name="isCAD">是否是CAD提交文件</param>
        /// <param name="resultType">成果类型</param>
        /// <param name="pipeLength">管线长度</param>
        /// <param name="isSurvey">是否是测量文件</param>
        /// <param name="id">返回ID</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回错误消息</param>
        public void AddProFileData(string proCode, string uploader, string uploadDate, string fileUrl, string proNode, int isCAD, string resultType, string pipeLength, int isSurvey, out string id, out string statusCode, out string errMsg)
        {
            // id stays empty unless the insert succeeds and returns the new identity value.
            statusCode = "0000";
            errMsg = "";
            id = "";
            string GIS_ConnectionString = ConnectionStringManager.GetConnString("proGis");
            // IsSurvey is added to PROJECT_CAD_INFO before either branch runs, even when the
            // insert targets the other table.
            if (!DataBaseHelper.ExistColumn("PROJECT_CAD_INFO", "IsSurvey", GIS_ConnectionString, out errMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_CAD_INFO" }, new string[] { "IsSurvey" }, new string[] { "int" }, proGis, out errMsg);
            }
            string sql = "";
            // isCAD 1 writes a CAD record with isSurvey and ignores resultType and pipeLength. Any
            // other value writes a build result record with those two fields and ignores isSurvey.
            if (isCAD == 1)
            {
                // SELECT SCOPE_IDENTITY() after the INSERT makes ExecuteScalar return the identity
                // value generated by this insert.
                sql = string.Format("INSERT INTO PROJECT_CAD_INFO(ProjectCode,Uploader,UploadDate,FielUrl,ProjectNode,IsSurvey) VALUES('{0}','{1}','{2}','{3}','{4}','{5}');SELECT SCOPE_IDENTITY();", EscapeSqlValue(proCode), EscapeSqlValue(uploader), EscapeSqlValue(uploadDate), EscapeSqlValue(fileUrl), EscapeSqlValue(proNode), isSurvey);
            }
            else
            {
                // pipeLength is stored as quoted text, as given by the caller.
                sql = "INSERT INTO PROJECT_BUILD_RESULT_INFO(ProjectCode,Uploader,UploadDate,FielUrl,PipeLength,ProjectNode,ResultType) VALUES('" + EscapeSqlValue(proCode) + "'"
                + ",'" + EscapeSqlValue(uploader) + "','" + EscapeSqlValue(uploadDate) + "','" + EscapeSqlValue(fileUrl) + "','" + EscapeSqlValue(pipeLength) + "','" + EscapeSqlValue(proNode) + "','" + EscapeSqlValue(resultType) + "');SELECT SCOPE_IDENTITY();";
            }


            // ExecuteScalar yields the SCOPE_IDENTITY value from the batch's final SELECT.
            object obj = DataBaseHelper.ExecuteScalar(sql, GIS_ConnectionString, out errMsg);
            // On success, id takes the string form of that identity value, which callers then use
            // as the file ID in later updates and deletes.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "添加上传记录失败:" + errMsg;

            }
            else
                id = obj.ToString();
        }
        /// <summary>
        /// 添加标段名称
        /// </summary>
        /// <param name="sectionName">标段名称</param>
        /// <param name="fileID">文件ID</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回错误消息</param>
        public void AddSectionName(string sectionName, string fileID, out string statusCode, out string errMsg)
        {
            // The update is matched by record ID only; sectionName replaces whatever name the
            // record had before.
            statusCode = "0000";
            errMsg = "";
            string GIS_ConnectionString = ConnectionStringManager.GetConnString("proGis");
            // SectionName is added on first use. AddBuildFileData carries the same check because
            // its insert also names this column.
            if (!DataBaseHelper.ExistColumn("PROJECT_BUILD_RESULT_RECORD", "SectionName", GIS_ConnectionString, out errMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_BUILD_RESULT_RECORD" }, new string[] { "SectionName" }, new string[] { "VarChar(50)" }, proGis, out errMsg);
            }

            // Section names go into a VarChar(50) column when this method creates it.
            string sql = " UPDATE PROJECT_BUILD_RESULT_RECORD SET SectionName = '" + EscapeSqlValue(sectionName) + "' WHERE ID ='" + EscapeSqlValue(fileID) + "'";
            // ExecuteScalar is used here only for its errMsg; its returned object is not read.
            object obj = DataBaseHelper.ExecuteScalar(sql, GIS_ConnectionString, out errMsg);
            // A fileID matching no record still ends with statusCode "0000".
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "添加失败:" + errMsg;

            }
        }
        /// <summary>
        /// 施工阶段新增文件
        /// </summary>
        /// <param name="proCode">工程编码</param>
        /// <param name="uploader">上传人</param>
        /// <param name="uploadDate">上传时间</param>
        /// <param name="pFileUrl">点文件路径</param>
        /// <param name="lFileUrl">线文件路径</param>
        /// <param name="pictureUrl">图片路径</param>
        /// <param name="proNode">工程节点</param>
        /// <param name="pipeLength">管线长度</param>
        /// <param name="sectionName">标段名称</param>
        /// <param name="id">文件id</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回错误消息</param>
        public void AddBuildFileData(string proCode, string uploader, string uploadDate, string pFileUrl, string lFileUrl, string pictureUrl, string proNode, string pipeLength, string sectionName, out string id, out string statusCode, out string errMsg)
        {
            // id stays empty unless the insert succeeds.
            statusCode = "0000";
            errMsg = "";
            id = "";
            string GIS_ConnectionString = ConnectionStringManager.GetConnString("proGis");
            // Both columns must exist before the insert below, because it names SectionName and
            // PictureUrl explicitly.
            if (!DataBaseHelper.ExistColumn("PROJECT_BUILD_RESULT_RECORD", "SectionName", GIS_ConnectionString, out errMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_BUILD_RESULT_RECORD" }, new string[] { "SectionName" }, new string[] { "VarChar(50)" }, proGis, out errMsg);
            }
            if (!DataBaseHelper.ExistColumn("PROJECT_BUILD_RESULT_RECORD", "PictureUrl", GIS_ConnectionString, out errMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_BUILD_RESULT_RECORD" }, new string[] { "PictureUrl" }, new string[] { "VarChar(500)" }, proGis, out errMsg);
            }
            // New records start with AuditStatus 未审核 and IsEdit 1. BuildFileCheck later sets 待审核
            // and IsEdit 0, and BuilStageCheck sets IsEdit again from the audit result.
            string sql = "INSERT INTO PROJECT_BUILD_RESULT_RECORD(ProjectCode,Uploader,UploadDate,PointFielUrl,LineFielUrl,ProjectNode,AuditStatus,IsEdit,PipeLength,SectionName,PictureUrl) VALUES('" + EscapeSqlValue(proCode) + "'"
                + ",'" + EscapeSqlValue(uploader) + "','" + EscapeSqlValue(uploadDate) + "','" + EscapeSqlValue(pFileUrl) + "','" + EscapeSqlValue(lFileUrl) + "','" + EscapeSqlValue(proNode) + "','未审核',1,'" + EscapeSqlValue(pipeLength) + "','" + EscapeSqlValue(sectionName) + "','" + EscapeSqlValue(pictureUrl) + "');SELECT SCOPE_IDENTITY();";
            // The trailing SCOPE_IDENTITY select returns the new record's ID, which becomes the
            // fileID for EditBuildFileData, BuildFileCheck, BuilStageCheck and DeleteBuildFile.
            object obj = DataBaseHelper.ExecuteScalar(sql, GIS_ConnectionString, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "添加上传记录失败:" + errMsg;
            }
            else
                id = obj.ToString();
        }
        /// <summary>
        /// 修改进度管理文件记录
        /// </summary>
        /// <param name="proCode">工程编码</param>
        /// <param name="proNode">工程节点</param>
        /// <param name="fileID">文件ID</param>
        /// <param name="reviser">修改人</param>
        /// <param name="reviseDate">修改时间</param>
        /// <param name="pFileUrl">点文件路径</param>
        /// <param name="lFileUrl">线文件路径</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回错误消息</param>
        public void EditBuildFileData(string proCode, string proNode, string fileID, string reviser, string reviseDate, string pFileUrl, string lFileUrl, out string statusCode, out string errMsg)
        {
            // Point and line rows tied to the file are cleared before the record's file paths
            // change.
            statusCode = "0000";
            errMsg = "";
            //这里选删除再添加的原因是方便以后添新环节的变化功能添加方便
            string GIS_ConnectionString = ConnectionStringManager.GetConnString("proGis");
            // Line rows are matched by project code, node and file ID together, so rows for the
            // same file under another node stay.
            string sql = "DELETE FROM PROJECT_LINE_INFO WHERE ProjectCode = '" + EscapeSqlValue(proCode) + "' AND ProjectNode = '" + EscapeSqlValue(proNode) + "' AND FileID = '" + EscapeSqlValue(fileID) + "'";
            DataBaseHelper.ExecuteNonQuery(sql, GIS_ConnectionString, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "删除关联点线数据失败：" + errMsg;
                // The steps run as separate statements, so a failure at a later step returns with
                // the earlier deletions already applied.
                return;
            }
            // Point rows are removed under the same three-part filter as the line rows above.
            sql = "DELETE FROM PROJECT_POINT_INFO WHERE ProjectCode = '" + EscapeSqlValue(proCode) + "' AND ProjectNode = '" + EscapeSqlValue(proNode) + "' AND FileID = '" + EscapeSqlValue(fileID) + "'";
            DataBaseHelper.ExecuteNonQuery(sql, GIS_ConnectionString, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "删除关联点线数据失败：" + errMsg;
                return;
            }
            //修改文件路径
            sql = "UPDATE PROJECT_BUILD_RESULT_RECORD SET PointFielUrl = '" + EscapeSqlValue(pFileUrl) + "',LineFielUrl = '" + EscapeSqlValue(lFileUrl) + "',Reviser = '" + EscapeSqlValue(reviser) + "',ReviseDate = '" + EscapeSqlValue(reviseDate) + "' where ID = '" + EscapeSqlValue(fileID) + "'";
            // The record is updated by ID alone. New paths, reviser and revise date overwrite the
            // old values, and AuditStatus and IsEdit are left unchanged.
            DataBaseHelper.ExecuteScalar(sql, GIS_ConnectionString, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "修改上传信息失败:" + errMsg;

            }
        }
        /// <summary>
        /// 提交进度阶段审核
        /// </summary>
        /// <param name="proCode">工程编码</param>
        /// <param name="fileID">文件id</param>
        /// <param name="auditoType">进度管理审核类型</param>
        /// <param name="initiatingAuditor">发起审核人</param>
        /// <param name="auditInitiationTime">审核发起时间</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回错误消息</param>
        public void BuildFileCheck(string proCode, string fileID, string auditoType, string initiatingAuditor, string auditInitiationTime, out string statusCode, out string errMsg)
        {
            // Moves a construction record into the pending-audit state.
            statusCode = "0000";
            errMsg = "";
            string GIS_ConnectionString = ConnectionStringManager.GetConnString("proGis");
            // The auditor is resolved from the project code. Its errMsg is replaced by the
            // update's result below, so a failed lookup does not by itself change statusCode.
            string auditor = queryAuditor(proCode, out errMsg);
            // Setting IsEdit 0 locks the record against editing while AuditStatus is 待审核.
            // BuilStageCheck later sets IsEdit again from the outcome.
            string sql = "UPDATE PROJECT_BUILD_RESULT_RECORD SET Auditor = '" + EscapeSqlValue(auditor) + "', AuditoType = '" + EscapeSqlValue(auditoType) + "',AuditStatus = '待审核',IsEdit = 0,InitiatingAuditor='" + EscapeSqlValue(initiatingAuditor) + "',AuditInitiationTime='" + EscapeSqlValue(auditInitiationTime) + "' where ID = '" + EscapeSqlValue(fileID) + "'";
            // Initiator and initiation time are stored as the caller passes them; nothing here
            // checks their format.
            DataBaseHelper.ExecuteNonQuery(sql, GIS_ConnectionString, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "修改标段记录状态失败：" + errMsg;
            }
        }
        /// <summary>
        /// 删除上传文件记录信息
        /// </summary>
        /// <param name="fielID">文件Id</param>
        /// <param name="isCAD">是否是CAD提交的文件</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回错误消息</param>
        public void DeleteProFile(string fielID, int isCAD, out string statusCode, out string errMsg)
        {
            // The same isCAD rule as GetNewProFileData chooses the table: 1 means CAD uploads,
            // anything else means build result uploads.
            statusCode = "0000";
            errMsg = "";
            // Example: isCAD 2 deletes from PROJECT_BUILD_RESULT_INFO but, not being 0, skips the
            // point and line cleanup below.
            string tableName = isCAD == 1 ? "PROJECT_CAD_INFO" : "PROJECT_BUILD_RESULT_INFO";
            string GIS_ConnectionString = ConnectionStringManager.GetConnString("proGis");
            // The record is removed first; later failures return with this deletion already
            // applied.
            string sql = "DELETE FROM " + tableName + " WHERE ID = '" + EscapeSqlValue(fielID) + "'";
            int code = DataBaseHelper.ExecuteNonQuery(sql, GIS_ConnectionString, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "删除失败：" + errMsg;
                return;
            }
            // Only isCAD 0 cascades to point and line rows.
            if (isCAD == 0)
            {
                // The point and line rows here are matched by FileID alone, unlike
                // DeleteBuildFile, which also filters by project and node.
                sql = "DELETE FROM PROJECT_LINE_INFO WHERE FileID = '" + EscapeSqlValue(fielID) + "'";
                code = DataBaseHelper.ExecuteNonQuery(sql, GIS_ConnectionString, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "删除关联点线数据失败：" + errMsg;
                    return;
                }
                // The point rows are deleted last. The code value from each delete is assigned but
                // not checked.
                sql = "DELETE FROM PROJECT_POINT_INFO WHERE FileID = '" + EscapeSqlValue(fielID) + "'";
                code = DataBaseHelper.ExecuteNonQuery(sql, GIS_ConnectionString, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "删除关联点线数据失败：" + errMsg;
                    return;
                }
            }
        }
        /// <summary>
        /// 删除施工阶段文件
        /// </summary>
        /// <param name="proCode">工程编码</param>
        /// <param name="proNode">工程节点</param>
        /// <param name="fileID">文件ID</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回错误消息</param>
        public void DeleteBuildFile(string proCode, string proNode, string fileID, out string statusCode, out string errMsg)
        {
            // Removes a construction-stage record and its point and line rows, in that order,
            // stopping at the first error.
            statusCode = "0000";
            errMsg = "";
            string GIS_ConnectionString = ConnectionStringManager.GetConnString("proGis");
            // The record goes first, so an error in the later deletes leaves point and line rows
            // without their record.
            string sql = "DELETE FROM PROJECT_BUILD_RESULT_RECORD WHERE ID = '" + EscapeSqlValue(fileID) + "'";
            int code = DataBaseHelper.ExecuteNonQuery(sql, GIS_ConnectionString, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "删除失败：" + errMsg;
                return;
            }
            // Project code and node narrow the line rows as well as file ID, matching the filter
            // used by EditBuildFileData.
            sql = "DELETE FROM PROJECT_LINE_INFO WHERE ProjectCode = '" + EscapeSqlValue(proCode) + "' AND ProjectNode = '" + EscapeSqlValue(proNode) + "' AND FileID = '" + EscapeSqlValue(fileID) + "'";
            code = DataBaseHelper.ExecuteNonQuery(sql, GIS_ConnectionString, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "删除关联点线数据失败：" + errMsg;
                return;
            }
            // Point rows use the same three-part filter; deleting no rows counts as success.
            sql = "DELETE FROM PROJECT_POINT_INFO WHERE ProjectCode = '" + EscapeSqlValue(proCode) + "' AND ProjectNode = '" + EscapeSqlValue(proNode) + "' AND FileID = '" + EscapeSqlValue(fileID) + "'";
            code = DataBaseHelper.ExecuteNonQuery(sql, GIS_ConnectionString, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "删除关联点线数据失败：" + errMsg;
                return;
            }
        }
        /// <summary>
        /// 查询规划转设计工程信息
        /// </summary>
        /// <param name="proName">工程名称</param>
        /// <param name="creater">创建人</param>
        /// <param name="planner">规划单位</param>
        /// <param name="region">区域</param>
        /// <param name="dateStart">创建开始时间</param>
        /// <param name="dateEnd">创建结束时间</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">消息报错提示</param>
        /// <returns></returns>
        public List<ProInfoData> GetPlanToGisData(string proName, string creater, string planner, string region, string dateStart, string dateEnd, out string statusCode, out string errMsg)
        {
            // Returns null on a query error, or a list that may be empty.
            statusCode = "0000";
            errMsg = "";
            List<ProInfoData> infoList = new List<ProInfoData>();
            string GIS_ConnectionString = ConnectionStringManager.GetConnString("proGis");
            // The fixed filter keeps only 规划管理 projects whose PlanStatus is 规划转设计 or 委托设计 and that
            // are not deleted. A null IsDelete counts as not deleted.
            string queryString = "SELECT * FROM PROJECT_INFO_GIS WHERE ProjectNode = '规划管理' and (PlanStatus='规划转设计' or PlanStatus='委托设计') and (IsDelete = 0 or IsDelete is null)";
            if (!string.IsNullOrWhiteSpace(proName))
            {
                // proName is a contains match; the other filters below need exact equality.
                queryString = queryString + " AND ProjectName like '%" + EscapeSqlValue(proName) + "%'";
            }
            if (!string.IsNullOrWhiteSpace(creater))
            {
                queryString = queryString + " AND Creater = '" + EscapeSqlValue(creater) + "'";
            }
            if (!string.IsNullOrWhiteSpace(planner))
            {
                queryString = queryString + " AND Planner = '" + EscapeSqlValue(planner) + "'";
            }
            if (!string.IsNullOrWhiteSpace(region))
            {
                queryString = queryString + " AND Region = '" + EscapeSqlValue(region) + "'";
            }
            // The date range applies only when both ends are given; a single bound is ignored.
            if (!string.IsNullOrWhiteSpace(dateStart) && !string.IsNullOrWhiteSpace(dateEnd))
            {
                // Example: bounds d1 and d2 become createDate >= 'd1 00:00:00' AND createDate <=
                // 'd2 23:59:59', so both whole days are included.
                queryString = queryString + " AND createDate >= '" + EscapeSqlValue(dateStart) + " 00:00:00' AND createDate <= '" + EscapeSqlValue(dateEnd) + " 23:59:59'";
            }
            // The filters above are joined with AND, so each given argument narrows the result.
            DataTable dt = DataBaseHelper.ExecuteDataTable(queryString, GIS_ConnectionString, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "获取工程详情失败：" + errMsg;
                statusCode = "EX1001";
                // Returning null here differs from the empty list returned when nothing matches.
                return null;
            }
            else
            {
                // Each row maps to one ProInfoData. CreateDate is trimmed to yyyy-MM-dd, and the
                // other columns are copied as strings.
                foreach (DataRow dr in dt.Rows)
                {
                    ProInfoData pro = new ProInfoData();
                    pro.proCode = DBTool.ToString(dr["ProjectCode"]);
                    pro.proName = DBTool.ToString(dr["ProjectName"]);
                    pro.creater = DBTool.ToString(dr["Creater"]);
                    pro.createDate = DBTool.ToDateString(dr["CreateDate"], "yyyy-MM-dd");
                    pro.region = DBTool.ToString(dr["Region"]);
                    pro.projectNode = DBTool.ToString(dr["ProjectNode"]);
                    pro.auditStatus = DBTool.ToString(dr["AuditStatus"]);
                    pro.designStatus = DBTool.ToString(dr["DesignStatus"]);
                    pro.buildStatus = DBTool.ToString(dr["BuildStatus"]);
                    pro.buildRate = DBTool.ToString(dr["BuildRate"]);
                    pro.projectStage = DBTool.ToString(dr["ProjectStage"]);
                    pro.planner = DBTool.ToString(dr["Planner"]);
                    pro.projectType = DBTool.ToString(dr["ProjectType"]);
                    pro.projectClient = DBTool.ToString(dr["ProjectClient"]);
                    pro.entrustContacts = DBTool.ToString(dr["EntrustContacts"]);
                    pro.parentCode = DBTool.ToString(dr["ParentCode"]);
                    infoList.Add(pro);
                }
            }
            return infoList;
        }
        /// <summary>
        /// 修改设计变化状态
        /// </summary>
        /// <param name="proCode">工程编码</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回错误消息</param>
        public void ProChangeStateEdit(string proCode, out string statusCode, out string errMsg)
        {
            // Marks a project's design as changed.
            statusCode = "0000";
            errMsg = "";
            string GIS_ConnectionString = ConnectionStringManager.GetConnString("proGis");
            //修改数据
            string sql = "UPDATE PROJECT_INFO_GIS SET DesignStatus = '已变更' WHERE ProjectCode = '" + EscapeSqlValue(proCode) + "'";
            // The filter is project code alone, so every PROJECT_INFO_GIS row with that code gets
            // DesignStatus 已变更, whatever its ProjectNode.
            int code = DataBaseHelper.ExecuteNonQuery(sql, GIS_ConnectionString, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "修改工程信息失败：" + errMsg;
            }
        }
        /// <summary>
        /// 施工信息变更
        /// </summary>
        /// <param name="proCode">工程编码</param>
        /// <param name="builState">施工状态</param>
        /// <param name="builManage">工程管理部</param>
        /// <param name="builCompany">建设单位</param>
        /// <param name="installBuilCompany">施工单位</param>
        /// <param name="constructor">施工队</param>
        /// <param name="builContact">施工单位联系人</param>
        /// <param name="builRemarks">施工备注</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回错误消息</param>
        public void EditBuilData(string proCode, string builState, string builManage, string builCompany, string installBuilCompany, string constructor, string builContact, string builRemarks, string measure, string supervisor, string engineerConstruction, string majorRepairNum, string entrustingDate, string engineeringStatus, out string statusCode, out string errMsg)
        {
            // Updates the construction details of a project and refreshes its reviewer lists,
            // after making sure the needed columns exist.
            statusCode = "0000";
            errMsg = "";
            string GIS_ConnectionString = ConnectionStringManager.GetConnString("proGis");
            // A missing EngineerConstruction triggers adding all four engineering columns
            // together, with EntrustingDate typed as date.
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "EngineerConstruction", proGis, out errMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_INFO_GIS", "PROJECT_INFO_GIS", "PROJECT_INFO_GIS", "PROJECT_INFO_GIS" }, new string[] { "EngineerConstruction", "MajorRepairNum", "EntrustingDate", "EngineeringStatus" }, new string[] { "VarChar(50)", "VarChar(50)", "date", "VarChar(50)" }, proGis, out errMsg);

            }
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "Reviewers", GIS_ConnectionString, out errMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_INFO_GIS" }, new string[] { "Reviewers" }, new string[] { "VarChar(MAX)" }, proGis, out errMsg);
            }
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", " MeasurementDataReviewer", GIS_ConnectionString, out errMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_INFO_GIS" }, new string[] { "MeasurementDataReviewer" }, new string[] { "VarChar(MAX)" }, proGis, out errMsg);
            }
            // A blank management department defaults to 工程管理部, and that default is both stored and
            // passed to queryReviewr.
            if (string.IsNullOrWhiteSpace(builManage))
            {
                builManage = "工程管理部";
            }
            // The reviewer list comes from queryReviewr with the department and the installing
            // company. It is then written to MeasurementDataReviewer on the project and to
            // Reviewers on every construction record of the project.
            string reviewer = queryReviewr(proCode, 0, builManage, installBuilCompany, out errMsg);
            //修改数据
            string sql = "UPDATE PROJECT_INFO_GIS SET builState = '" + EscapeSqlValue(builState) + "',builManage = '" + EscapeSqlValue(builManage) + "',builCompany = '" + EscapeSqlValue(builCompany) + "',installBuilCompany = '" + EscapeSqlValue(installBuilCompany) + "',constructor = '" + EscapeSqlValue(constructor) + "',\r\n" +
                                   "builContact = '" + EscapeSqlValue(builContact) + "',builRemarks = '" + EscapeSqlValue(builRemarks) + "',MeasurementUnit = '" + EscapeSqlValue(measure) + "',SupervisionUnit = '" + EscapeSqlValue(supervisor) + "',MeasurementDataReviewer = '" + EscapeSqlValue(reviewer) + "',EngineerConstruction = '" + EscapeSqlValue(engineerConstruction) + "',MajorRepairNum = '" + EscapeSqlValue(majorRepairNum) + "',EntrustingDate = '" + EscapeSqlValue(entrustingDate) + "',EngineeringStatus = '" + EscapeSqlValue(engineeringStatus) + "' WHERE ProjectCode = '" + EscapeSqlValue(proCode) + "' AND ProjectCode = '" + EscapeSqlValue(proCode) + "' and ProjectNode = '施工管理';";
            //修改设计相关人
            sql = sql + "UPDATE PROJECT_BUILD_RESULT_RECORD SET Reviewers='" + EscapeSqlValue(reviewer) + "' where ProjectCode = '" + EscapeSqlValue(proCode) + "'";
            // Both UPDATE statements run as one batch. The project update touches only the row
            // whose ProjectNode is 施工管理, while the record update covers all records with that
            // project code.
            int code = DataBaseHelper.ExecuteNonQuery(sql, GIS_ConnectionString, out errMsg);

            // Any errMsg from queryReviewr or the schema steps is replaced by this batch's result,
            // which alone decides statusCode.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "修改施工信息失败：" + errMsg;
            }
        }
    }
}
