/*
 * Reads project lists from the proGis database for either the construction node or the completion
 * node. GetProDatas first makes sure optional columns of PROJECT_INFO_GIS exist. It then appends a
 * filter for each non-blank argument and pages the query when both page values are positive. Each
 * row is mapped to a ProInfoData with a derived status and the newest survey image from
 * GetReaultImgData. Finally it counts every matching row for totalRcdNum. String arguments are
 * quoted through EscapeSqlValue, and a sort field must pass IsColumnName before it reaches the
 * SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CityServer.Lawer;

namespace CityServer.FenlaVo
{
    public partial class ProManageOper
    {
        /// <summary>
        /// Resolved once, when the class is first used, and shared by every instance. GetProDatas
        /// and GetReaultImgData each fetch the same connection string again into a local variable.
        /// </summary>
        public static string proGis = ConnectionStringManager.GetConnString("proGis");

        //查询工程详情
        /// <summary>
        /// 查询工程详情
        /// </summary>
        /// <param name="proNode">施工管理(探测)|竣工管理（竣工）</param>
        /// <param name="proStatus">指标-状态:(审核状态,施工进度,设计进度)</param>
        /// <param name="userName">当前用户名称</param>
        /// <param name="dateStart">拟开口-开始时间</param>
        /// <param name="dateEnd">拟开口-结束时间</param>
        /// <param name="creater">立项人</param>
        /// <param name="region">区域</param>
        /// <param name="orderField">排序字段</param>
        /// <param name="isDesc">是否降序</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="totalRcdNum">总计录数</param>
        /// <param name="statusCode">是否发生异常</param>
        /// <param name="proType">工程类型</param>
        /// <param name="proClient">委托单位</param>
        /// <param name="isDesignChange">是否设计变更</param>
        /// <param name="projectSource">工程来源</param>
        /// <param name="measureUnit">测量单位</param>
        /// <param name="supervisorUnit">监理单位</param>
        /// <param name="installBuilUnit">建设单位</param>
        /// <param name="errMsg">异常信息</param>
        /// <returns>返回工程列表</returns>
        public List<ProInfoData> GetProDatas(string proNode, string proStatus, string proName, string userName,
            string isCheck, string dateStart, string dateEnd, string creater, string region, string orderField,
            string isDesc, int pageIndex, int pageSize, string proType, string proClient,
            string isDesignChange, string projectSource, int isCAD, string measureUnit, string supervisorUnit,
            string installBuilUnit, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            totalRcdNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ProInfoData> proInfos = new List<ProInfoData>();

            //如果不存在增加字段
            string errorMsg;
            // Schema upkeep runs on every call, before the select. Only EngineerConstruction is
            // checked, so the columns of this group are treated as all present or all absent.
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "EngineerConstruction", proGis, out errorMsg))
            {
                DataBaseHelper.InsertColumn(new[]
                {"PROJECT_INFO_GIS", "PROJECT_INFO_GIS", "PROJECT_INFO_GIS", "PROJECT_INFO_GIS", "PROJECT_INFO_GIS", "PROJECT_INFO_GIS", "PROJECT_INFO_GIS"},
                    new[] {"EngineerConstruction", "MajorRepairNum", "EntrustingDate", "EngineeringStatus"},
                    new[] {"VarChar(50)", "VarChar(50)", "VarChar(50)", "VarChar(50)"}, proGis, out errorMsg);
            }

            // The same check, this time keyed on BuildCompleteddate, adds the three completion
            // columns: a date column and two VarChar columns.
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "BuildCompleteddate", proGis, out errorMsg))
            {
                DataBaseHelper.InsertColumn(new[] {"PROJECT_INFO_GIS", "PROJECT_INFO_GIS", "PROJECT_INFO_GIS"},
                    new[] {"BuildCompleteddate", "BuildCompletedOpinions", "BuildCompleteder"},
                    new[] {"date", "VarChar(500)", "VarChar(50)"}, proGis, out errorMsg);
            }

            var proGisConn = ConnectionStringManager.GetConnString("proGis");
            // The row mapping below reads every one of these added columns, so they have to exist
            // before the query runs.
            TableSureFieldExist(proGisConn, "PROJECT_INFO_GIS", "AssociatedNumber", "varchar(255)");

            //构造查询语句
            string sqlWhere = "";
            // '施工管理' also lists rows already moved on to '竣工管理', so those projects still appear.
            // Any other proNode value, an empty one included, lists only '竣工管理' rows.
            if (proNode == "施工管理")
            {
                sqlWhere = " (ProjectNode='施工管理' or ProjectNode='竣工管理')";
            }
            else
            {
                sqlWhere = " ProjectNode='竣工管理'";
            }
            // Rows with IsDelete = 1 are left out, and NULL counts as not deleted. Each filter
            // below is appended only when its argument is non-blank, so blank arguments never
            // narrow the result.
            string sql = "select distinct * from PROJECT_INFO_GIS  where (IsDelete is null or IsDelete <>1) and " +
                         sqlWhere;
            if (!string.IsNullOrWhiteSpace(proStatus))
            {
                sql += GetProStatusQuery(proNode, proStatus);
            }
            if (!string.IsNullOrWhiteSpace(proName))
            {
                sql += " AND ProjectName like '%" + EscapeSqlValue(proName) + "%'";
            }
            if (!string.IsNullOrWhiteSpace(dateStart) && !string.IsNullOrWhiteSpace(dateEnd))
            {
                // The date filter needs both ends; if only one is given, no date filter applies.
                // Each bound covers the whole day, from 00:00:00 on the start day to 23:59:59 on
                // the end day.
                sql += " AND createDate >= '" + EscapeSqlValue(dateStart) + " 00:00:00' AND createDate <= '" + EscapeSqlValue(dateEnd) + " 23:59:59'";
            }
            if (!string.IsNullOrWhiteSpace(creater))
            {
                sql += " AND Creater = '" + EscapeSqlValue(creater) + "'";
            }
            if (!string.IsNullOrWhiteSpace(region))
            {
                // region may list several values separated by commas: 'A,B' becomes Region in
                // ('A','B'). Spaces after a comma are kept, so 'A, B' looks for ' B'.
                sql += " AND Region in ('" + EscapeSqlValue(region).Replace(",", "','") + "')";
            }
            if (!string.IsNullOrWhiteSpace(proType))
            {
                sql += " AND ProjectType = '" + EscapeSqlValue(proType) + "'";
            }
            if (!string.IsNullOrWhiteSpace(proClient))
            {
                sql += " AND ProjectClient = '" + EscapeSqlValue(proClient) + "'";
            }
            if (!string.IsNullOrWhiteSpace(projectSource))
            {
                sql += " AND ProjectSource = '" + EscapeSqlValue(projectSource) + "'";
            }
            if (!string.IsNullOrWhiteSpace(measureUnit))
            {
                sql += " AND MeasurementUnit = '" + EscapeSqlValue(measureUnit) + "'";
            }
            if (!string.IsNullOrWhiteSpace(supervisorUnit))
            {
                sql += " AND SupervisionUnit = '" + EscapeSqlValue(supervisorUnit) + "'";
                // For the completion node, a supervision filter also keeps only rows whose
                // CompleteStatus is NULL or empty.
                if (proNode == "竣工管理")//查询监理竣工
                {
                    sql += " and (CompleteStatus is null or CompleteStatus = '')";
                }
            }

            if (!string.IsNullOrWhiteSpace(installBuilUnit))
            {
                sql += " AND installBuilCompany = '" + EscapeSqlValue(installBuilUnit) + "'";
            }

            //查询指定页数据
            string sqlPages = sql + " order by ID asc";
            // The count wraps the unpaged, unordered query, so totalRcdNum covers every matching
            // row, not just the current page.
            string sqlCount = "select count(*) from (" + sql + ") t";//查询总数
            // If pageIndex or pageSize is zero or below, all matching rows come back ordered by ID
            // ascending, and orderField and isDesc are ignored.
            if (pageIndex > 0 && pageSize > 0)
            {
                // Example: pageIndex 2 with pageSize 10 passes startIndex 11 and endIndex 21 to
                // GetPagedQuerySql2.
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                // orderField is used only when, after trimming, it consists of letters, digits and
                // underscores; otherwise, or when it is blank, rows are ordered by ID. isDesc
                // sorts descending only when it is exactly '1'.
                string orderStr = !string.IsNullOrWhiteSpace(orderField) && IsColumnName(orderField.Trim()) ? orderField.Trim() : "ID";
                bool isDescBool = "1".Equals(isDesc);
                sqlPages = DataBaseHelper.GetPagedQuerySql2(sqlPages, orderStr, startIndex, endIndex, isDescBool);
            }
            // A query error sets status 'EX1001' and returns null rather than an empty list.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sqlPages, proGisConn, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "获取工程详情失败：" + errMsg;
                statusCode = "EX1001";
                return null;
            }

            //循环构造指定节点的状态，返回对象
            foreach (DataRow dr in dt.Rows)
            {
                ProInfoData temp = new ProInfoData();
                string designStatus = "";
                // For '施工管理': a 施工管理 row with AuditStatus '待审核' gives '待审核', a 施工管理 row with any
                // other AuditStatus gives '施工探测', and a 竣工管理 row gives '转竣工'.
                if (proNode == "施工管理")
                {
                    if (DBTool.ToString(dr["ProjectNode"]) == "施工管理" && DBTool.ToString(dr["AuditStatus"]) != "待审核")
                    {
                        designStatus = "施工探测";
                    }
                    if (DBTool.ToString(dr["ProjectNode"]) == "施工管理" && DBTool.ToString(dr["AuditStatus"]) == "待审核")
                    {
                        designStatus = "待审核";
                    }
                    if (DBTool.ToString(dr["ProjectNode"]) == "竣工管理")
                    {
                        designStatus = "转竣工";
                    }
                }
                else
                {
                    // On the completion node the default is '竣工探测'. It is replaced when
                    // CompleteStatus is '竣工初审' or '竣工终审', and '竣工完结' is shown as '竣工验收'.
                    designStatus = "竣工探测";
                    if (DBTool.ToString(dr["CompleteStatus"]) == "竣工初审")
                    {
                        designStatus = "竣工初审";
                    }
                    if (DBTool.ToString(dr["CompleteStatus"]) == "竣工终审")
                    {
                        designStatus = "竣工终审";
                    }
                    if (DBTool.ToString(dr["CompleteStatus"]) == "竣工完结")
                    {
                        designStatus = "竣工验收";
                    }
                }

                temp.proCode = DBTool.ToString(dr["ProjectCode"]);
                temp.proName = DBTool.ToString(dr["ProjectName"]);
                temp.creater = DBTool.ToString(dr["Creater"]);
                temp.createDate = DBTool.ToDateString(dr["CreateDate"], "yyyy-MM-dd");
                temp.region = DBTool.ToString(dr["Region"]);
                temp.projectNode = DBTool.ToString(dr["ProjectNode"]);
                temp.auditStatus = DBTool.ToString(dr["AuditStatus"]);
                temp.designStatus = DBTool.ToString(dr["DesignStatus"]);
                temp.buildStatus = DBTool.ToString(dr["BuildStatus"]);
                temp.buildRate = DBTool.ToString(dr["BuildRate"]);
                temp.projectStage = DBTool.ToString(dr["ProjectStage"]);
                temp.planner = DBTool.ToString(dr["Planner"]);
                temp.projectType = DBTool.ToString(dr["ProjectType"]);
                temp.projectClient = DBTool.ToString(dr["ProjectClient"]);
                temp.entrustContacts = DBTool.ToString(dr["EntrustContacts"]);
                temp.builState = designStatus;
                temp.builManage = DBTool.ToString(dr["BuilManage"]);
                temp.builCompany = DBTool.ToString(dr["BuilCompany"]);
                temp.installBuilCompany = DBTool.ToString(dr["installBuilCompany"]);
                temp.constructor = DBTool.ToString(dr["Constructor"]);
                temp.builContact = DBTool.ToString(dr["BuilContact"]);
                temp.builRemarks = DBTool.ToString(dr["BuilRemarks"]);
                temp.parentCode = DBTool.ToString(dr["ParentCode"]);
                temp.measureUnit = DBTool.ToString(dr["MeasurementUnit"]);
                temp.supervisorUnit = DBTool.ToString(dr["SupervisionUnit"]);
                temp.auditOpinion = DBTool.ToString(dr["AuditOpinion"]);
                temp.notes = DBTool.ToString(dr["AddNotes"]);
                temp.engineerConstruction = DBTool.ToString(dr["EngineerConstruction"]);
                temp.majorRepairNum = DBTool.ToString(dr["MajorRepairNum"]);
                temp.entrustingDate = DBTool.ToString(dr["EntrustingDate"]);
                temp.engineeringStatus = DBTool.ToString(dr["EngineeringStatus"]);
                // Runs one extra query per row, so a page of N projects costs N more round trips.
                temp.resultImg = GetReaultImgData(temp.proCode, proNode);
                temp.buildCompleteddate = DBTool.ToDateString(dr["BuildCompleteddate"], "yyyy-MM-dd");
                temp.buildCompletedOpinions = DBTool.ToString(dr["BuildCompletedOpinions"]);
                temp.buildCompleteder = DBTool.ToString(dr["BuildCompleteder"]);
                temp.associatedNumber = DBTool.ToString(dr["AssociatedNumber"]);
                proInfos.Add(temp);
            }

            //获取总记录数
            totalRcdNum = Convert.ToInt32(DataBaseHelper.ExecuteScalar(sqlCount, proGisConn, out errMsg));
            // The count runs only after all rows are mapped. If it fails, the method returns null
            // and the mapped list is dropped.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "获取工程总数失败：" + errMsg;
                return null;
            }

            return proInfos;
        }

        /// <summary>
        /// 获取测绘成果图
        /// </summary>
        private string GetReaultImgData(string proCode, string proNode)
        {
            string errMsg = "";
            var proGis = ConnectionStringManager.GetConnString("proGis");
            // Takes the FielUrl of the most recently uploaded CAD file marked IsSurvey = 1 for
            // this project and node. When there is no such row, Convert.ToString yields an empty
            // string.
            string exitData =
                "SELECT top (1) FielUrl FROM PROJECT_CAD_INFO WHERE ProjectCode = '" + EscapeSqlValue(proCode) +
                "' AND ProjectNode = '" + EscapeSqlValue(proNode) + "' and IsSurvey = 1 ORDER BY UploadDate desc";
            string jsonData =
                Convert.ToString(CityServer.Lawer.DataBaseHelper.ExecuteScalar(exitData, proGis, out errMsg));
            string data = string.IsNullOrWhiteSpace(jsonData) ? "" : jsonData;
            // A query error returns null instead of an empty string.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "获取测绘成果图失败：" + errMsg;
                return null;
            }
            return data;
        }

        /// <summary>
        /// Returns true when every character is a letter, a digit or an underscore, which keeps
        /// spaces, quotes and operators out of the ORDER BY. char.IsLetterOrDigit accepts Unicode
        /// letters, so Chinese column names pass. An empty string also returns true, but the only
        /// caller passes a non-blank, trimmed name.
        /// </summary>
        private static bool IsColumnName(string name)
        {
            foreach (char c in name)
            {
                if (!char.IsLetterOrDigit(c) && c != '_')
                {
                    return false;
                }
            }
            return true;
        }
    }
}
