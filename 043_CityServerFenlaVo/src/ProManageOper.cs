/*
 * Lists, creates, edits, deletes and submits for audit the project records kept in the
 * PROJECT_INFO_GIS table, building every SQL statement as text and passing it to DataBaseHelper
 * with the "proGis" connection string. GetProData is the main read path. It makes sure the columns
 * it maps exist, combines the filters into a "SELECT {0}" template, and fills that template twice:
 * once for the paged rows and once for the count. It then adds per-row data: an upload-recency
 * flag from GetNewProFileData and, for construction projects, the GIS design length from
 * GetLineLength and the built length and rate. ChangeProState sets AuditStatus to '待审核' and writes
 * the auditor, and the isCheck "1" listing reads those two columns back.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.LogManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

/***************************************************************
 * Description：工程管理方法实现类
 **************************************************************/

namespace CityServer.FenlaVo
{
    public partial class ProManageOper
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a single-quoted SQL literal, e.g.
        /// O'Neil becomes O''Neil. A null value is returned as null.
        /// </summary>
        private static string SqlSafe(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 根据参数获取工程信息
        /// </summary>
        /// <param name="isCheck">是否查询审批页面</param>
        /// <param name="isDesignChange">是否查询是否变更页面工程</param>
        public List<ProInfoData> GetProData(string proNode, string proStatus, string proName, string userName, string isCheck, string dateStart, string dateEnd, string creater, string region, string orderField, string isDesc, int pageIndex, int pageSize, string proType, string proClient, string isDesignChange, string projectSource, int isCAD, string measureUnit, string supervisorUnit, string installBuilUnit, string isMeasureReview, out int totalRcdNum, out string statusCode, out string errMsg)
        {
            // Default out values mean success. Each failure path below replaces them with "EX1001"
            // and a prefixed message, and then returns null.
            totalRcdNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<ProInfoData> proInfoDatas = new List<ProInfoData>();

            //增加字段
            string errEngineerConstruction;

            // Each block tests one column from a group and adds the whole group only when that
            // column is missing. The row mapping below reads these columns from a SELECT *, and
            // the DataRow indexer throws ArgumentException for a column that is not in the result.
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "EngineerConstruction", proGis, out errEngineerConstruction))
            {
                DataBaseHelper.InsertColumn(new[] { "PROJECT_INFO_GIS" , "PROJECT_INFO_GIS", "PROJECT_INFO_GIS", "PROJECT_INFO_GIS" }, new[] { "EngineerConstruction", "MajorRepairNum", "EntrustingDate", "EngineeringStatus" }, new[] { "VarChar(50)", "VarChar(50)", "date", "VarChar(50)" }, proGis, out errEngineerConstruction);
            }

            //完成图预审字段
            string errComReviewStatus;
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "ComReviewStatus", proGis, out errComReviewStatus))
            {
                DataBaseHelper.InsertColumn(new[] { "PROJECT_INFO_GIS", "PROJECT_INFO_GIS" }, new[] { "ComReviewStatus", "ComReviewOption" }, new[] { "varchar(20)", "varchar(MAX)" }, proGis, out errComReviewStatus);
            }

            //竣工初审通过日期 意见 负责人
            string errBuildCompleteddate;
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "BuildCompleteddate", proGis, out errBuildCompleteddate))
            {
                DataBaseHelper.InsertColumn(new[] { "PROJECT_INFO_GIS", "PROJECT_INFO_GIS", "PROJECT_INFO_GIS" }, new[] { "BuildCompleteddate", "BuildCompletedOpinions", "BuildCompleteder" }, new[] { "date", "varchar(500)", "varchar(50)" }, proGis, out errBuildCompleteddate);
            }

            //转勘测数据审核
            string errTransferToReview;
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "TransferToReview", proGis, out errTransferToReview))
            {
                DataBaseHelper.InsertColumn(new[] { "PROJECT_INFO_GIS" }, new[] { "TransferToReview" }, new[] { "varchar(20)" }, proGis, out errTransferToReview);
            }

            //勘测资料预审人员
            string errMeasurementDataReviewer;
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "MeasurementDataReviewer", proGis, out errMeasurementDataReviewer))
            {
                DataBaseHelper.InsertColumn(new[] { "PROJECT_INFO_GIS" }, new[] { "MeasurementDataReviewer" }, new[] { "VarChar(MAX)" }, proGis, out errMeasurementDataReviewer);
            }

            //竣工资料初审 终审
            string errBuildToCompleteDate;
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "BuildToCompleteDate", proGis, out errBuildToCompleteDate))
            {
                DataBaseHelper.InsertColumn(new[] { "PROJECT_INFO_GIS", "PROJECT_INFO_GIS", "PROJECT_INFO_GIS", "PROJECT_INFO_GIS", "PROJECT_INFO_GIS", "PROJECT_INFO_GIS" }, new[] { "BuildToCompleteDate", "BuildToCompleteReviewer", "BuildToCompleteStatus", "ManageToCompleteDate", "ManageToCompleteReviewer", "ManageToCompleteStatus" }, new[] { "date", "varchar(50)", "varchar(50)", "date", "varchar(50)", "varchar(50)" }, proGis, out errBuildToCompleteDate);
            }

            string errbuildToCompleteOpinion;
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "BuildToCompleteOpinion", proGis, out errbuildToCompleteOpinion))
            {
                DataBaseHelper.InsertColumn(new[] { "PROJECT_INFO_GIS", "PROJECT_INFO_GIS" }, new[] { "BuildToCompleteOpinion", "ManageToCompleteOpinion" }, new[] { "varchar(MAX)", "varchar(MAX)" }, proGis, out errbuildToCompleteOpinion);
            }

            // Kept apart from proNode because the design-change mode later switches which node the
            // upload-date lookup uses.
            string uploadProNode = proNode;
            var connStr = ConnectionStringManager.GetConnString("proGis");
            // AssociatedNumber is read from every row below, so it must exist before the query
            // runs.
            TableSureFieldExist(connStr, "PROJECT_INFO_GIS", "AssociatedNumber", "varchar(255)");
            //根据用户查询自己的待审核工程
            string queryTemplate = "SELECT {0} FROM PROJECT_INFO_GIS WHERE ProjectNode ='" + SqlSafe(proNode) + "' and (IsDelete = 0 or IsDelete is null)";
            // GetProStatusQuery maps the node to its status column. For '草图管理' or an unknown node
            // it returns an empty string, so no status filter is added.
            if (!string.IsNullOrWhiteSpace(proStatus))
            {
                queryTemplate += GetProStatusQuery(proNode, proStatus);
            }
            // Measurement-review mode rebuilds the template from scratch, which drops any status
            // filter added above. It lists only rows flagged TransferToReview=1 whose
            // MeasurementDataReviewer text contains the user name anywhere.
            if (isMeasureReview == "1")
            {
                queryTemplate = "SELECT {0} FROM PROJECT_INFO_GIS WHERE ProjectNode ='" + SqlSafe(proNode) + "' and (IsDelete = 0 or IsDelete is null)";
                queryTemplate = queryTemplate + " AND MeasurementDataReviewer like '%" + SqlSafe(userName) + "%' AND TransferToReview=1";
            }
            else
            {
                // Design-change listing skips all the isCheck audit filters. It only excludes
                // projects whose source is '委托施工'.
                if ("1" == isDesignChange)
                {
                    queryTemplate = queryTemplate + " and [ProjectSource]!='委托施工'"; // 在方法中已经限制了规划只能有一个委托设计，能将委托施工的改为设计，设计不能将委托施工的改为设计
                }
                else
                {
                    // A blank isCheck is treated as "0", the creator's own list of unsubmitted or
                    // rejected projects.
                    if (string.IsNullOrWhiteSpace(isCheck))
                    {
                        isCheck = "0";
                    }
                    if ("1" == isCheck)
                    {
                        // A reviewer sees a project only when the stored Auditor list has the user
                        // name between two commas. For example, ",zhang,li," matches "li" but not
                        // "l". This filter is skipped when a supervision unit is given, because
                        // that unit filter below takes its place.
                        if (string.IsNullOrWhiteSpace(supervisorUnit) && !string.IsNullOrWhiteSpace(userName))
                        {
                            queryTemplate = queryTemplate + "AND Auditor like '%," + SqlSafe(userName) + ",%'";
                        }

                        // The review list holds '待审核' projects, which is the status ChangeProState
                        // writes. In sketch management it also holds projects rejected by the
                        // planning audit.
                        List<string> auditStatusList = new List<string>();
                        auditStatusList.Add("AuditStatus = '待审核'");

                        if (proNode == "草图管理")
                        {
                            auditStatusList.Add("AuditStatus = '规划审核驳回'");
                        }

                        queryTemplate = queryTemplate + " AND (" + string.Join(" or ", auditStatusList) + ")";
                    }

                    // Creator's list: not yet audited or rejected. In sketch management it also
                    // includes sketch-audit rejections and is limited to projects the user
                    // created.
                    if ("0" == isCheck)
                    {
                        List<string> auditStatusList = new List<string>();
                        auditStatusList.Add("AuditStatus = '未审核'");
                        auditStatusList.Add("AuditStatus = '驳回'");

                        if (proNode == "草图管理")
                        {
                            auditStatusList.Add("AuditStatus = '草图审核驳回'");
                            queryTemplate = queryTemplate + " AND Creater = '" + SqlSafe(userName) + "'";
                        }

                        queryTemplate = queryTemplate + " AND (" + string.Join(" or ", auditStatusList) + ")";
                    }

                    // isCheck "2" lists projects in the completion stages where the user appears,
                    // comma-delimited, in ResultReviewers.
                    if (isCheck == "2")
                    {
                        // 待竣工完结
                        queryTemplate = queryTemplate + " AND ResultReviewers like '%," + SqlSafe(userName) + ",%' AND (CompleteStatus = '竣工初审' OR CompleteStatus ='竣工终审' OR CompleteStatus ='竣工完结')";
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(proName))
            {
                queryTemplate = queryTemplate + " AND ProjectName like '%" + SqlSafe(proName) + "%'";
            }
            // A date range applies only when both ends are given. The fixed times make the range
            // cover the whole of both days, e.g. 2020-01-01 00:00:00 to 2020-01-31 23:59:59.
            if (!string.IsNullOrWhiteSpace(dateStart) && !string.IsNullOrWhiteSpace(dateEnd))
            {
                queryTemplate = queryTemplate + " AND createDate >= '" + SqlSafe(dateStart) + " 00:00:00' AND createDate <= '" + SqlSafe(dateEnd) + " 23:59:59'";
            }
            if (!string.IsNullOrWhiteSpace(creater))
            {
                queryTemplate = queryTemplate + " AND Creater = '" + SqlSafe(creater) + "'";
            }
            // A comma-separated region list becomes an IN list, e.g. "A,B" gives Region in
            // ('A','B').
            if (!string.IsNullOrWhiteSpace(region))
            {
                queryTemplate = queryTemplate + " AND Region in ('" + SqlSafe(region).Replace(",", "','") + "')";
            }
            if (!string.IsNullOrWhiteSpace(proType))
            {
                queryTemplate = queryTemplate + " AND ProjectType = '" + SqlSafe(proType) + "'";
            }
            if (!string.IsNullOrWhiteSpace(proClient))
            {
                queryTemplate = queryTemplate + " AND ProjectClient = '" + SqlSafe(proClient) + "'";
            }
            if (!string.IsNullOrWhiteSpace(projectSource))
            {
                queryTemplate = queryTemplate + " AND ProjectSource = '" + SqlSafe(projectSource) + "'";
            }
            if (!string.IsNullOrWhiteSpace(measureUnit))
            {
                queryTemplate = queryTemplate + " AND MeasurementUnit = '" + SqlSafe(measureUnit) + "'";
            }
            // Supervision units working in completion management see only projects whose
            // CompleteStatus is null or empty.
            if (!string.IsNullOrWhiteSpace(supervisorUnit))
            {
                queryTemplate = queryTemplate + " AND SupervisionUnit = '" + SqlSafe(supervisorUnit) + "'";

                //监理单位：竣工管理的全部工程中隐去未提交监理单位审核、监理单位审核同意的
                if (proNode == "竣工管理")
                {
                    queryTemplate += " and (CompleteStatus is null or CompleteStatus = '')";
                }
            }
            if (!string.IsNullOrWhiteSpace(installBuilUnit))
            {
                queryTemplate = queryTemplate + " AND installBuilCompany = '" + SqlSafe(installBuilUnit) + "'";
            }
            
            // Regex replacement with a count of 1 fills only the first "{0}". Filter values
            // appended to the template may hold braces, and string.Format would throw
            // FormatException on a stray brace. The row query gets "*" plus an ID order, and the
            // count query gets count(*) with no ordering.
            string queryProData = new System.Text.RegularExpressions.Regex(@"\{0\}").Replace(queryTemplate + " order by ID asc", "*", 1);
            string queryProDataCount = new System.Text.RegularExpressions.Regex(@"\{0\}").Replace(queryTemplate, "count(*)", 1);

            // Paging is used only when both values are positive; otherwise all matching rows are
            // returned. For pageIndex 2 and pageSize 10, start is 11 and end is 21.
            if (pageIndex > 0 && pageSize > 0)
            {
                var start = (pageSize * (pageIndex - 1)) + 1;
                var end = (pageSize * pageIndex) + 1;
                // The caller's sort field is bracket-quoted as an identifier by
                // SqlCommandBuilder.QuoteIdentifier, and falls back to ID. Descending is passed
                // only when isDesc is exactly "1".
                string sort = !string.IsNullOrWhiteSpace(orderField) ? new SqlCommandBuilder().QuoteIdentifier(orderField.Trim()) : "ID";
                bool order = string.Equals("1", isDesc);
                //分页
                queryProData = DataBaseHelper.GetPagedQuerySql2(queryProData, sort, start, end, order);
            } 

            // A failed query returns null instead of an empty list, so callers must check
            // statusCode before using the result.
            DataTable dt = DataBaseHelper.ExecuteDataTable(queryProData, connStr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "获取工程详情失败：" + errMsg;
                statusCode = "EX1001";
                return null;
            }

            // In design-change mode the upload freshness flag is looked up under the design node,
            // whatever node was listed.
            if (isDesignChange == "1")
            {
                uploadProNode = "设计管理";
            }
            foreach (DataRow dr in dt.Rows)
            {
                ProInfoData proInfo = new ProInfoData();
                proInfo.proCode = DBTool.ToString(dr["ProjectCode"]);
                proInfo.proName = DBTool.ToString(dr["ProjectName"]);
                proInfo.creater = DBTool.ToString(dr["Creater"]);
                proInfo.createDate = DBTool.ToDateString(dr["CreateDate"], "yyyy-MM-dd");
                proInfo.region = DBTool.ToString(dr["Region"]);
                proInfo.projectNode = DBTool.ToString(dr["ProjectNode"]);
                proInfo.auditStatus = DBTool.ToString(dr["AuditStatus"]);
                proInfo.designStatus = DBTool.ToString(dr["DesignStatus"]);
                proInfo.buildStatus = DBTool.ToString(dr["BuildStatus"]);
                proInfo.buildRate = DBTool.ToString(dr["BuildRate"]);
                proInfo.projectStage = DBTool.ToString(dr["ProjectStage"]);
                proInfo.planner = DBTool.ToString(dr["Planner"]);
                proInfo.projectType = DBTool.ToString(dr["ProjectType"]);
                proInfo.projectClient = DBTool.ToString(dr["ProjectClient"]);
                proInfo.entrustContacts = DBTool.ToString(dr["EntrustContacts"]);
                //施工状态 施工管理 施工完成/未完成
                proInfo.builState = DBTool.ToString(dr["BuilState"]);
                //施工管理单位 施工管理
                proInfo.builManage = DBTool.ToString(dr["BuilManage"]);
                //施工单位
                proInfo.builCompany = DBTool.ToString(dr["BuilCompany"]);

                // 安装施工单位
                proInfo.installBuilCompany = DBTool.ToString(dr["installBuilCompany"]);

                proInfo.constructor = DBTool.ToString(dr["Constructor"]);
                proInfo.builContact = DBTool.ToString(dr["BuilContact"]);
                proInfo.builRemarks = DBTool.ToString(dr["BuilRemarks"]);
                proInfo.parentCode = DBTool.ToString(dr["ParentCode"]);
                proInfo.measureUnit = DBTool.ToString(dr["MeasurementUnit"]);
                proInfo.supervisorUnit = DBTool.ToString(dr["SupervisionUnit"]);
                proInfo.auditOpinion = DBTool.ToString(dr["AuditOpinion"]);
                proInfo.notes = DBTool.ToString(dr["AddNotes"]);
                proInfo.engineerConstruction = DBTool.ToString(dr["EngineerConstruction"]);
                proInfo.majorRepairNum = DBTool.ToString(dr["MajorRepairNum"]);
                proInfo.entrustingDate = DBTool.ToString(dr["EntrustingDate"]);
                proInfo.engineeringStatus = DBTool.ToString(dr["EngineeringStatus"]);
                // Holds "0", "1", "2" or null as returned by GetNewProFileData. It is not a date.
                // This runs one or two extra queries per row.
                proInfo.uploadDate = GetNewProFileData(proInfo.proCode, uploadProNode, isCAD);
                proInfo.associatedNumber = DBTool.ToString(dr["AssociatedNumber"]);

                proInfo.comReviewStatus = DBTool.ToString(dr["ComReviewStatus"]);
                proInfo.comReviewOption = DBTool.ToString(dr["ComReviewOption"]);
                proInfo.buildToCompleteStatus = DBTool.ToString(dr["BuildToCompleteStatus"]);
                //竣工资料管理终审
                proInfo.manageToCompleteStatus = DBTool.ToString(dr["ManageToCompleteStatus"]);
                //竣工资料管理初审委托人审查意见
                proInfo.buildToCompleteOpinion = DBTool.ToString(dr["BuildToCompleteOpinion"]);
                //竣工资料管理终审审查意见
                proInfo.manageToCompleteOpinion = DBTool.ToString(dr["ManageToCompleteOpinion"]);
                proInfoDatas.Add(proInfo);
            }
            // The total is counted with the same filters but without paging, so it can exceed the
            // number of rows returned. A count failure discards the rows already built.
            totalRcdNum = Convert.ToInt32(DataBaseHelper.ExecuteScalar(queryProDataCount, connStr, out errMsg));

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "获取工程总数失败：" + errMsg;
                statusCode = "EX1001";
                return null;
            }

            // Design length and build rate are worked out only for the plain construction listing,
            // not for design-change mode.
            if (proNode == "施工管理" && isDesignChange != "1")
            {
                // 计算工程的设计管长
                DataTable ProjectLineDetailDt = DataBaseHelper.ExecuteDataTable("SELECT * FROM PROJECT_LINE_INFO WHERE ProjectNode = '施工管理'", connStr, out errMsg);
                // All '施工管理' line records were loaded once above and are filtered in memory for
                // each project. The GIS statistic, however, is queried once per project.
                foreach (ProInfoData proInfoData in proInfoDatas)
                {
                    // The statistic row holds the summed pipe length under "管长_求和". When the call
                    // fails or finds no features, designLength stays unset and the build rate
                    // below is not recomputed.
                    FeatureSet LineLengthFs =  GetLineLength(proInfoData.proCode, out statusCode, out errMsg);
                    if (LineLengthFs != null && LineLengthFs.features.Count > 0)
                        proInfoData.designLength = ((IDictionary<string, object>)LineLengthFs.features[0].attributes)["管长_求和"].ToString();

                    // 施工完成进度 = 施工完成长度 / 设计长度 * 100 进度保留两位小数
                    DataRow[] drs = null;
                    try
                    {
                        // DataTable.Select filters the preloaded rows. Any exception from the
                        // filter expression leaves drs null, and the project is then skipped.
                        drs = ProjectLineDetailDt.Select($" ProjectCode = '{proInfoData.proCode}'");
                    }
                    catch { }
                    if (drs != null && drs.Length > 0)
                    {
                        double resultLength = 0;
                        foreach (DataRow proLineDetail in drs)
                        {
                            // Distances are text. "米" marks metres, which are divided by 1000;
                            // anything else is read as kilometres after "公里" is stripped. For
                            // example, "长1500米" adds 1.5 and "2.3公里" adds 2.3.
                            string Distance = DBTool.ToString(proLineDetail["Distance"]).Replace("长", "");
                            if (Distance.IndexOf("米") > -1)
                            {
                                resultLength += DBTool.ToDouble(Distance.Replace("米", "")) / 1000;
                            }
                            else
                            {
                                resultLength += DBTool.ToDouble(Distance.Replace("公里", ""));
                            }
                        }
                        // The summed kilometres are rounded to two decimals before they are stored
                        // as text.
                        proInfoData.resultLength =Math.Round(resultLength, 2).ToString();

                        if (!string.IsNullOrWhiteSpace(proInfoData.designLength))
                        {
                            // The rate uses the rounded built length. For example, 1.5 built over
                            // a design length of 3 gives Math.Round(50, 2), which becomes "50%".
                            proInfoData.buildRate = (Math.Round(DBTool.ToDouble(proInfoData.resultLength) / DBTool.ToDouble(proInfoData.designLength) * 100, 2)).ToString() + "%";
                        }
                    }
                }
            }
            return proInfoDatas;
        }

        //目前最新的附件上传日期
        private string GetNewProFileData(string proCode, string proNode, int isCAD)
        {
            // Returns "0" when the project has no files for the node, "1" when its newest
            // UploadDate is before the day seven days ago, "2" when it is more recent, and null
            // when the recency query fails.
            string errMsg = "";
            string errCode = "0000";
            int RecordCount = 0;
            string isnew = "0";
            // CAD requests read PROJECT_CAD_INFO. Other requests read the build-result table,
            // except construction management, which reads the build-result record table.
            string proFileTable = isCAD == 1 ? "PROJECT_CAD_INFO" : "PROJECT_BUILD_RESULT_INFO";
            if (proNode == "施工管理" && !(isCAD == 1))
            {
                proFileTable = "PROJECT_BUILD_RESULT_RECORD";
            }
            var uploadDates = new List<ProNewFileDate>();
            string connStr = ConnectionStringManager.GetConnString("proGis");
            // The cutoff is a bare date, so it compares as midnight seven days back, e.g.
            // "2024-05-03" when run on 2024-05-10.
            var agoDay = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd");

            string queryTemplate = "SELECT {0} FROM " + proFileTable + " WHERE ProjectCode = '" + SqlSafe(proCode) + "' AND ProjectNode = '" + SqlSafe(proNode) + "'";

            // Completion CAD uploads exclude rows flagged IsSurvey=1.
            if (proNode == "竣工管理" && isCAD == 1)
            {
                queryTemplate += " AND IsSurvey !=1 "; // 过滤掉测绘竣工成果
            }

            // Unlike GetProData, this template holds only quoted and doubled values, so
            // string.Format is used to fill it.
            string queryCount = string.Format(queryTemplate, "count(*)");
            RecordCount = System.Convert.ToInt16(DataBaseHelper.ExecuteScalar(queryCount, connStr, out errMsg));
            if (RecordCount > 0)
            {
                // The inner query keeps only the newest upload. The outer query keeps that row
                // only if it is older than the cutoff, so the count is 1 or 0.
                string queryNew = string.Format((queryTemplate + "ORDER BY UploadDate desc"), "top 1 * ");
                var newSql = "select * from (" + queryNew + ") AS t  where t.UploadDate < '" + agoDay + "' ";
                RecordCount = DataBaseHelper.GetRecordCount(newSql, connStr, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    errCode = "EX1001";
                    errMsg = "获取地图信息失败：" + errMsg;
                    return null;
                }
                if (RecordCount > 0)
                {
                    isnew = "1";
                }
                else
                {
                    isnew = "2";
                }
            }
            else
            {
                isnew = "0";
            }
            return isnew;
        }

        /// <summary>
        /// Returns an " and &lt;column&gt;='value'" fragment to append to a WHERE clause. Planning,
        /// design, construction and completion map to PlanStatus, DesignStatus, BuildStatus and
        /// CompleteStatus.
        /// </summary>
        public string GetProStatusQuery(string proNode, string proStatus)
        {
            string ProStudStutusSql = "";
            // Sketch management and any node not listed return an empty string, so the caller's
            // query is left unfiltered by status.
            switch (proNode)
            {
                case "草图管理":
                    ProStudStutusSql = "";
                    break;
                case "规划管理":
                    ProStudStutusSql = " and PlanStatus='" + SqlSafe(proStatus) + "'";
                    break;
                case "设计管理":
                    ProStudStutusSql = " and DesignStatus='" + SqlSafe(proStatus) + "'";
                    break;
                case "施工管理":
                    ProStudStutusSql = " and BuildStatus='" + SqlSafe(proStatus) + "'";
                    break;
                case "竣工管理":
                    ProStudStutusSql = " and CompleteStatus='" + SqlSafe(proStatus) + "'";
                    break;
            }
            return ProStudStutusSql;
        }

        /// <summary>
        /// 通过管线图层的工程编号属性查询管长和
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public FeatureSet GetLineLength(string proCode, out string statusCode, out string errMsg)
        {
            // Returns null for a missing map service and for a GIS server error. Only the
            // missing-service case sets "EX1001".
            statusCode = "0000";
            errMsg = "";
            int serviceLayerID = 0;

            // A JSON statistic definition asking the server to sum the 管长 field of the matching
            // features.
            string ProjectLengtnStatistics = $"[{{\"statisticType\":\"sum\",\"onStatisticField\":\"管长\",\"outStatisticFieldName\":\"管长\"}}]";
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName("sheji");//设计管网
            if (mapService == null)
            {
                statusCode = "EX1001";
                errMsg = "地图服务名 设计管网 不存在";
                return null;
            }
            // The last layer whose civFeatureType is the line type wins. If none matches, layer 0
            // is queried.
            foreach (LayerInfo layerInfo in mapService.layers)
            {
                if (layerInfo.civFeatureType == "civFeatureTypeJSLine")//红线下管线要素类
                {
                    serviceLayerID = layerInfo.id;
                }
            }
            QueryOperClient queryClient = new QueryOperClient(mapService.GetGISServerIP(), mapService.GetGISServerPort(), CityServer.Common.supportClasses.ClientInfo.GetClientIP());
            StatOperClient client = new StatOperClient(mapService.GetGISServerIP(), mapService.GetGISServerPort(), CityServer.Common.supportClasses.ClientInfo.GetClientIP());
            // Built from empty strings. It is passed with "regionWide", so the statistic is not
            // limited by geometry and only the attribute filter below narrows it.
            Geometry GeomData = GISServerK9ClientUtils.GetGeometryFromJSON("", "");
            // The attribute filter selects features whose 工程编号 equals the project code, with
            // quotes doubled.
            string strToken = $" 工程编号 = '{SqlSafe(proCode)}'";
            LayerDetails layerDetails = mapService.GetLayerDetails(serviceLayerID);
            FeatureSet EqumentsLengthSet = null;
            try
            {
                // The result is stamped with the layer id and name taken from the layer details,
                // so callers can tell which layer it came from.
                EqumentsLengthSet = client.TotalStat(mapService.mapName, serviceLayerID, GeomData, "regionWide", strToken, ProjectLengtnStatistics, "编号", "");
                EqumentsLengthSet.layerId = Convert.ToInt32(serviceLayerID);
                EqumentsLengthSet.layerName = layerDetails.name;
            }
            catch (GISServerException)
            {
                return null;
            }
            // Copies the field types from the layer's own field list onto the returned fields with
            // the same name. Fields the layer does not have, such as derived statistic names, keep
            // their original types.
            if (EqumentsLengthSet != null)
            {
                foreach (Field field in EqumentsLengthSet.fields)
                {
                    Field curTypedField = layerDetails.fields.Find(_f => _f.name == field.name);
                    if (curTypedField == null)
                        continue;
                    field.type = curTypedField.type;
                }
                return EqumentsLengthSet;
            }
            else
                return null;
        }

        /// <summary>
        /// Creates one project row whose code prefix, node and source depend on proType. On success
        /// it marks the parent project as '委托设计'. The new code is returned through the out
        /// parameter.
        /// </summary>
        public void AddProtData(string proName, string region, string creater, string createDate, string station, string planner, string proType, string projectClient, string entrustContacts, string parentCode,string projectSource,string associatedNumber, string addNotes, out string code, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            code = "";
            string queryCodeData = "";
            string connStr = ConnectionStringManager.GetConnString("proGis");
            // The new code is built from the current largest ID, padded to six digits. For
            // example, MAX(ID) 42 with a blank proType gives "GH000042".
            queryCodeData = "SELECT MAX(ID) FROM PROJECT_INFO_GIS";
            TableSureFieldExist(connStr, "PROJECT_INFO_GIS", "AssociatedNumber", "varchar(255)");
            string codeNumMax = DBTool.ToString(DataBaseHelper.ExecuteScalar(queryCodeData, connStr, out errMsg));
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取工程信息失败：" + errMsg;
                return;
            }
            // Scrap requests get a "BF" code, node '报废管理' and source '申请报废'.
            if (proType == "报废")
            {
                code = "BF" + codeNumMax.PadLeft(6, '0');
                queryCodeData = @"INSERT INTO PROJECT_INFO_GIS(ProjectCode,ProjectName,Creater,CreateDate,Station,Region,ProjectNode,AuditStatus,Planner,ProjectSource,AssociatedNumber) 
                                                    VALUES('" + code + "','" + SqlSafe(proName) + "','" + SqlSafe(creater) + "','" + SqlSafe(createDate) + "','" + SqlSafe(station) + "','" + SqlSafe(region) + "','报废管理','未审核','" + SqlSafe(planner) + "','申请报废','" + SqlSafe(associatedNumber) + "')";
            }
            else if (string.IsNullOrWhiteSpace(proType))
            {
                // 规划线路
                code = "GH" + codeNumMax.PadLeft(6, '0');
                queryCodeData = @"INSERT INTO PROJECT_INFO_GIS(ProjectCode,ProjectName,Creater,CreateDate,Station,Region,ProjectNode,AuditStatus,Planner,ProjectSource,AssociatedNumber,AddNotes) 
                                                    VALUES('" + code + "','" + SqlSafe(proName) + "','" + SqlSafe(creater) + "','" + SqlSafe(createDate) + "','" + SqlSafe(station) + "','" + SqlSafe(region) + "','草图管理','未审核','" + SqlSafe(planner) + "','规划管理','" + SqlSafe(associatedNumber) + "','" + SqlSafe(addNotes) + "')";
            }
            else
            {
                // Typed projects get a "GC" code and DesignStatus '未变更'. They start in design
                // management as '委托设计', or in construction management as '委托施工' when any
                // projectSource is passed.
                code = "GC" + codeNumMax.PadLeft(6, '0');
                // 默认新建为设计工程
                var nodeType = "设计管理";
                var SourceType = "委托设计";
                // 从规划界面新增为施工工程
                if (!string.IsNullOrWhiteSpace(projectSource))
                {
                    SourceType = "委托施工";
                    nodeType = "施工管理";
                }
                queryCodeData = @"INSERT INTO PROJECT_INFO_GIS(ProjectCode,ProjectName,Creater,CreateDate,Station,Region,ProjectNode,AuditStatus,ProjectType,ProjectClient,EntrustContacts,ParentCode,DesignStatus,ProjectSource,AssociatedNumber) 
                                                    VALUES('" + code + "','" + SqlSafe(proName) + "','" + SqlSafe(creater) + "','" + SqlSafe(createDate) + "','" + SqlSafe(station) + "','" + SqlSafe(region) + "','" + nodeType + "','未审核','" + SqlSafe(proType) + "','" + SqlSafe(projectClient) + "','" + SqlSafe(entrustContacts) + "','" + SqlSafe(parentCode) + "','未变更','" + SourceType + "','" + SqlSafe(associatedNumber) + "')";
            }
            // Every branch inserts with AuditStatus '未审核', which places the new project in the
            // creator's isCheck "0" list.
            int AddNum = DataBaseHelper.ExecuteNonQuery(queryCodeData, connStr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "添加工程失败：" + errMsg;
            }
            else
            {
                // Runs only after the insert succeeds. Whatever the parent's current state, its
                // PlanStatus is set to '委托设计'.
                if (!string.IsNullOrWhiteSpace(parentCode))//该工程的父工程可能是报废规划的终点等，该状态为报废规划终点默认为报废，其他都为委托设计
                {
                    string updatePlanStatus = "update PROJECT_INFO_GIS set PlanStatus='委托设计' where ProjectCode='" + SqlSafe(parentCode) + "'";
                    DataBaseHelper.ExecuteNonQuery(updatePlanStatus, connStr, out errMsg);
                }
            }
        }
        /// <summary>
        /// Adds a column when the table lacks it, using its own connection. It checks syscolumns
        /// against object_id(tableName), so tableName must resolve as an object name in that
        /// database.
        /// </summary>
        public void TableSureFieldExist(string connStr, string tableName, string fieldName, string dataType)
        {
            string isExistTemp = "select count(*) from syscolumns where id =object_id('{0}') and name='{1}'";
            string alterSql = "alter table {0} add {1} {2}";
            using (SqlConnection objCon = new SqlConnection(connStr))
            {
                objCon.Open();
                using (SqlCommand objCmd = objCon.CreateCommand())
                {
                    objCmd.CommandText = string.Format(isExistTemp, tableName, fieldName);
                    // The count is 0 when the column is absent, and only then is the ALTER TABLE
                    // run with the given type text.
                    int objExeRet = int.Parse(objCmd.ExecuteScalar().ToString());
                    if (objExeRet == 0)
                    {
                        objCmd.CommandText = string.Format(alterSql, tableName, fieldName, dataType);
                        objCmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Soft-deletes one or more projects by setting IsDelete=1, which the listing queries
        /// filter out. It then writes one PROJECT_DEL_RECORD row per code.
        /// </summary>
        public void DeleteProData(string proCode, string proName, string proDeleter, string proNode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string connStr = ConnectionStringManager.GetConnString("proGis");
            var proCodes = new string[] { };
            var proNames = new string[] { };
            // Both inputs are required. A blank code or name fails with "EX1001" before anything
            // is written.
            if (string.IsNullOrWhiteSpace(proCode))
            {
                statusCode = "EX1001";
                errMsg = "proCode为空";
                return;
            }
            if (string.IsNullOrWhiteSpace(proName))
            {
                statusCode = "EX1001";
                errMsg = "proName为空";
                return;
            }
            // Codes and names are comma-separated lists matched by position. The i-th code is
            // logged with the i-th name.
            proCodes = proCode.Split(new[] { ',' });
            proNames = proName.Split(new[] { ',' });
            // A list such as "A,B" becomes the IN body A','B, giving ProjectCode in ('A','B').
            proCode = proCode.IndexOf(',') > -1 ? SqlSafe(proCode).Replace(",", "','") : SqlSafe(proCode);
            string queryProData = "UPDATE PROJECT_INFO_GIS SET IsDelete = 1  WHERE ProjectCode in ('" + proCode + "')";

            int DelNum = DataBaseHelper.ExecuteNonQuery(queryProData, connStr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "删除工程失败：" + errMsg;
            }
            else
            {
                // The log is written only when the update succeeds. Every row carries the same
                // deleter, source node and today's date.
                string insertTemp = "";
                var deleteDate = DBTool.ToDateString(DateTime.Now, "yyyy-MM-dd");
                insertTemp = @"INSERT INTO PROJECT_DEL_RECORD(ProjectCode,ProiectName,Deleter,DeleteSource,DeleteDate) VALUES";

                for (int i = 0; i < proCodes.Length; i++)
                {
                    insertTemp += "('" + SqlSafe(proCodes[i]) + "','" + SqlSafe(proNames[i]) + "','" + SqlSafe(proDeleter) + "','" + SqlSafe(proNode) + "','" + deleteDate + "'),";
                }
                // All values are built into one multi-row VALUES statement, and the trailing comma
                // is removed before it runs.
                insertTemp = insertTemp.TrimEnd(new[] { ',' });
                int InsertNum = DataBaseHelper.ExecuteNonQuery(insertTemp, connStr, out errMsg);

                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "增加日志失败：" + errMsg;
                    return;
                }
            }

        }

        /// <summary>
        /// Overwrites every listed column of the matching project, so blank arguments clear the
        /// stored values. Errors are reported through statusCdoe.
        /// </summary>
        public void EditProtData(string proCode, string proName, string region, string creater, string createDate, string planner, string proType, string projectClient, string entrustContacts, string parentCode,string associatedNumber, string addNotes, out string statusCdoe, out string errMsg)
        {
            statusCdoe = "0000";
            errMsg = "";
            string connStr = ConnectionStringManager.GetConnString("proGis");
            string queryProData =$@"UPDATE PROJECT_INFO_GIS SET ProjectName = '{SqlSafe(proName)}',Creater = '{SqlSafe(creater)}',CreateDate = '{SqlSafe(createDate)}',
                                                        Region = '{SqlSafe(region)}',Planner = '{SqlSafe(planner)}',ProjectType = '{SqlSafe(proType)}',ProjectClient = '{SqlSafe(projectClient)}',EntrustContacts = '{SqlSafe(entrustContacts)}',ParentCode = '{SqlSafe(parentCode)}',AssociatedNumber='{SqlSafe(associatedNumber)}',AddNotes='{SqlSafe(addNotes)}' WHERE ProjectCode = '{SqlSafe(proCode)}' ";

            int DelNum = DataBaseHelper.ExecuteNonQuery(queryProData, connStr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCdoe = "EX1001";
                errMsg = "修改工程信息失败：" + errMsg;
            }
        }

        /// <summary>
        /// Records a submission in PROJECT_AUDITOR_INFO, then sets the project's Auditor and
        /// AuditStatus '待审核', plus a node status column when toProStatus is given. Each step has
        /// its own error code: "EX1001" for the auditor lookup, "EX1002" for the record insert and
        /// "EX1003" for the update.
        /// </summary>
        public void ChangeProState(string proNode, string toProStatus, string proCode, string auditor, string opinion, string fileUrl, string submitter, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string queryTemplate = "";
            string connStr = ConnectionStringManager.GetConnString("proGis");
            string r = DBTool.ToDateString(DateTime.Now, "yyyy-MM-dd");

            // Construction and completion submissions without an auditor fill it from
            // queryAuditor. They fail if the lookup returns nothing or reports an error.
            if ((proNode == "施工管理" || proNode == "竣工管理") && string.IsNullOrWhiteSpace(auditor))
            {
                // 添加监理审核人员，重新提交时前端不用传
                auditor = queryAuditor(proCode, out errMsg);
                if (string.IsNullOrWhiteSpace(auditor) || !string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "获取监理单位用户失败：" + errMsg;
                    return;
                }
            }

            // The audit record is dated today, formatted yyyy-MM-dd. The project row is updated
            // only if this insert succeeds.
            queryTemplate =
                $@"INSERT INTO PROJECT_AUDITOR_INFO(ProjectCode,ProjectNode,ProjectFile,Auditor,Submitter,SubmitteOpinion,SubmitteDate) 
                                                    VALUES('{SqlSafe(proCode)}','{SqlSafe(proNode)}','{SqlSafe(fileUrl)}','{SqlSafe(auditor)}','{SqlSafe(submitter)}','{SqlSafe(opinion)}','{r}')";
            int AddNum = DataBaseHelper.ExecuteNonQuery(queryTemplate, connStr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1002";
                errMsg = "添加审核信息失败：" + errMsg;
            }
            else
            {
                // The auditor text is stored as given. The review listing in GetProData matches it
                // only where a user name sits between commas.
                queryTemplate = "UPDATE PROJECT_INFO_GIS SET Auditor='" + SqlSafe(auditor) + "',AuditStatus = '待审核'";
                if (!string.IsNullOrWhiteSpace(toProStatus))
                {
                    queryTemplate += GetProCheckUpdateStatus(proNode, toProStatus);
                }

                // The project status changes only after the audit record has been written.
                queryTemplate = queryTemplate + " where ProjectCode = '" + SqlSafe(proCode) + "'";
                AddNum = DataBaseHelper.ExecuteNonQuery(queryTemplate, connStr, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1003";
                    errMsg = "提交审核失败：" + errMsg;
                }
            }
        }
    }
}
