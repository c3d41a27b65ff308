/*
 * Stores and serves a project's map features (points, lines and regions) and moves a project
 * through its audit steps in the PROJECT_INFO_GIS table, always through SQL text joined by
 * concatenation with SqlText quoting each value. The reviewer lookups read unit names from the
 * project row and turn them into comma-wrapped lists of user names from FLOW_GROUPS,
 * FLOW_USER_ROLE and FLOW_USERS. ProCheck stores one such list and appends the fragments returned
 * by the two GetProCheck helpers to its UPDATE. The feature methods share one addressing scheme: a
 * point is keyed by project and 本点号, a line by its two point numbers joined as "upper-point", and
 * a region by RegionCode, so a code read out by GetProMapData can be passed back to the delete and
 * edit methods. Every public operation reports through out parameters: statusCode "0000" on
 * success, or "EX1001" with a prefixed errMsg on the failures it checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CityServer.GISProject;
using CityServer.Lawer;
using CityServer.DataTypes;
using System.Data;
using Newtonsoft.Json;
using System.Web;
using System.ServiceModel.Web;
using CityServer.MapServer;
using CityServer.Common;
using CityServer.LogManager;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace CityServer.FenlaVo
{
    /// <summary>
    /// 项目管理
    /// </summary>
    public partial class ProManageOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit between quotes in the SQL text built
            // below; for example O'Neil becomes O''Neil. A null input returns null, which string
            // concatenation turns into nothing, so a null field is written as the empty literal
            // ''.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 查询监理单位下所有人
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string queryAuditor(string proCode, out string errMsg)
        {
            // Reads the project's SupervisionUnit and returns the names of all users whose role
            // rows tie them to a group with exactly that name. A missing unit or a read error
            // returns "" with a prefixed errMsg. A group with no users also returns "" but is only
            // logged, and errMsg is left as the query set it, which is empty when the query simply
            // found no rows.
            errMsg = "";
            string auditor = "";
            string sql = "SELECT SupervisionUnit FROM PROJECT_INFO_GIS WHERE ProjectCode = '" + SqlText(proCode) + "'";
            string supervisionUnit = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, proGis, out errMsg));
            if (string.IsNullOrWhiteSpace(supervisionUnit) || !string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "获取监理单位失败：" + errMsg;
                return "";
            }
            sql = "SELECT u.* FROM FLOW_GROUPS  g JOIN FLOW_USER_ROLE r on g.机构ID = r.机构ID JOIN FLOW_USERS u on r.用户ID = u.用户ID WHERE g.名称 = '" + SqlText(supervisionUnit) + "'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt.Rows.Count == 0 || !string.IsNullOrWhiteSpace(errMsg))
            {
                Logger.Append(DateTime.Now, "CityServer.FenlaVo", "queryAuditor", 0.0, "改变工程状态", "监理单位：" + supervisionUnit + ",工程编号：" + proCode
                    + "；错误信息：" + errMsg, "");
                return "";
            }
            // Starting with a comma and adding each name plus a comma turns users A and B into
            // ",A,B,", so a ",name," substring test matches whole names only. A user who has
            // several role rows in the group appears once per row.
            auditor = ",";
            foreach (DataRow row in dt.Rows)
            {
                auditor += DBTool.ToString(row["名称"]) + ",";
            }
            return auditor;
        }

        /// <summary>
        /// 查询复核人员
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="manageCompanyer">专项管理单位</param>
        /// <param name="installBuilCompanyer">安装施工单位</param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string queryReviewr(string proCode, int onlyBuild, string manageCompanyer,string installBuilCompanyer, out string errMsg)
        {
            // Returns the comma-wrapped names of users in the installation unit's group. When
            // onlyBuild is 0 it also adds either one fallback unit or every name in a department
            // list, chosen from builManage, the manageCompanyer argument, or the fixed "工程管理部".
            errMsg = "";
            string auditor = "";
            string sql = @"SELECT installBuilCompany FROM PROJECT_INFO_GIS WHERE ProjectCode = '" + SqlText(proCode) + @"';";
            // installBuilCompany starts as "工程管理部". It is replaced by a named unit only when
            // GetSonDepartment returns an empty list for that unit. When the list has entries,
            // those entries are matched instead and this value goes unused.
            string installBuilCompany = "工程管理部";
            string sql_ = "SELECT builManage FROM PROJECT_INFO_GIS WHERE ProjectCode = '"+SqlText(proCode)+"'";
            string builCompany = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql_, proGis, out errMsg));
            List<string> depaList = new List<string>(); 
            // A non-blank builManage chooses the list; a blank one uses the list for "工程管理部". For
            // example, builManage "X" with an empty list from GetSonDepartment makes
            // installBuilCompany "X" and leaves depaList empty.
            if (!string.IsNullOrWhiteSpace(builCompany))
            {
                depaList = GetSonDepartment(builCompany);
                if (depaList.Count == 0)
                {
                    installBuilCompany = builCompany;
                }
            }
            else
            {
                depaList = GetSonDepartment("工程管理部");
                if (depaList.Count == 0)
                {
                    installBuilCompany = "工程管理部";
                }
            }
            // searchCompay is the project's stored installBuilCompany column; it is the one group
            // that the final query always matches.
            string searchCompay = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, proGis, out errMsg));
            // A non-blank manageCompanyer replaces the list taken from builManage, so the
            // project's builManage then has no effect on the extra OR terms.
            if (!string.IsNullOrWhiteSpace(manageCompanyer))
            {
                depaList = GetSonDepartment(manageCompanyer);
                if (depaList.Count == 0)
                {
                    installBuilCompany = manageCompanyer;
                }
            }
            // A non-blank installBuilCompanyer overrides the stored column, so the project row
            // need not hold an installation unit when the caller supplies one.
            if (!string.IsNullOrWhiteSpace(installBuilCompanyer))
            {
                searchCompay = installBuilCompanyer;
            }
            // Only the installation unit is required. If it is blank, or a column read reported an
            // error, the method returns "" without querying users.
            if (string.IsNullOrWhiteSpace(searchCompay) || !string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "获取安装施工单位失败：" + errMsg;
                return "";
            }
            sql = @"SELECT u.* FROM FLOW_GROUPS  g JOIN FLOW_USER_ROLE r on g.机构ID = r.机构ID JOIN FLOW_USERS u on r.用户ID = u.用户ID WHERE g.名称 = '" + SqlText(searchCompay) + "' ";
            // Any onlyBuild other than 0 limits the result to the installation unit's group;
            // ProCheck passes 1. With 0, and a list [D1, D2], the WHERE becomes 名称 = install or 名称
            // = D1 or 名称 = D2; with an empty list it ORs in only installBuilCompany.
            if (onlyBuild == 0)
            {
                if (depaList.Count == 0)
                {
                    sql += "or g.名称 = '" + SqlText(installBuilCompany) + "'";
                }
                else
                {
                    foreach (var department in depaList)
                    {
                        sql += "or g.名称 = '" + SqlText(department) + "'";
                    }
                }
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // As in queryAuditor, finding no users is logged and returns "" with errMsg left
            // unprefixed.
            if (dt.Rows.Count == 0 || !string.IsNullOrWhiteSpace(errMsg))
            {
                Logger.Append(DateTime.Now, "CityServer.FenlaVo", "queryReviewr", 0.0, "改变工程状态", "安装施工单位："+ 
                    searchCompay + ",工程编号：" + proCode + "；错误信息：" + errMsg, "");
                return "";
            }
            auditor = ",";
            foreach (DataRow row in dt.Rows)
            {
                auditor += DBTool.ToString(row["名称"]) + ",";
            }
            return auditor;
        }

        /// <summary>
        /// 获取数据审核或项目竣工时应该更新的状态（除数据审核外，项目竣工审核均不涉及数据初审）
        /// </summary>
        /// <param name="proNode"></param>
        /// <param name="toProStatus"></param>
        /// <returns></returns>
        public string GetProCheckUpdateStatus(string proNode, string toProStatus)
        {
            // A rejection of the first completion check is turned into an empty status, so the
            // chosen status column is cleared to '' instead of holding the rejection text.
            if (toProStatus == "竣工初审驳回")
            {
                toProStatus = "";
            }
            // Returns a fragment that starts with " , " so it can be appended to an UPDATE ... SET
            // list. The sketch node and any unknown node return "" and leave the statement
            // unchanged. For example, ("施工管理", "X") gives " , BuildStatus='X'".
            string strSql = "";
            switch (proNode)
            {
                case "草图管理":
                    strSql = "";
                    break;
                case "规划管理":
                    strSql = " , PlanStatus='" + SqlText(toProStatus) + "'";
                    break;
                case "设计管理":
                    strSql = " , DesignStatus='" + SqlText(toProStatus) + "'";
                    break;
                case "施工管理":
                    strSql = " , BuildStatus='" + SqlText(toProStatus) + "'";
                    break;
                case "竣工管理":
                    strSql = " , CompleteStatus='" + SqlText(toProStatus) + "'";
                    break;
            }
            return strSql;
        }

        /// <summary>
        /// 获取数据审核或项目竣工时应该更新的记录人（非审核通过操作，均不写入记录人）
        /// </summary>
        /// <param name="proNode"></param>
        /// <param name="toProStatus"></param>
        /// <param name="actualAuditor"></param>
        /// <returns></returns>
        public string GetProCheckUpdateReviewer(string proNode, string toProStatus, string actualAuditor)
        {
            // Picks the reviewer column by node; the sketch and planning nodes both write
            // PlanReviewer. For the completion node, only toProStatus "竣工终审" or "竣工完结" produces a
            // fragment (Complete1Reviewer or Complete2Reviewer). Any other status, or an unknown
            // node, returns "".
            string strSql = "";
            switch (proNode)
            {
                case "草图管理":
                    strSql = " , PlanReviewer='" + SqlText(actualAuditor) + "'";
                    break;
                case "规划管理":
                    strSql = " , PlanReviewer='" + SqlText(actualAuditor) + "'";
                    break;
                case "设计管理":
                    strSql = " , DesignReviewer='" + SqlText(actualAuditor) + "'";
                    break;
                case "施工管理":
                    strSql = " , BuildReviewer='" + SqlText(actualAuditor) + "'";
                    break;
                case "竣工管理":
                    if ("竣工终审" == toProStatus)
                    {
                        strSql = " , Complete1Reviewer='" + SqlText(actualAuditor) + "'";
                    }
                    if ("竣工完结" == toProStatus)
                    {
                        strSql = " , Complete2Reviewer='" + SqlText(actualAuditor) + "'";

                    }
                    break;
            }
            return strSql;
        }

        /// <summary>
        /// 项目审核
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="opinion"></param>
        /// <param name="state"></param>
        /// <param name="id"></param>
        /// <param name="actualAuditor"></param>
        /// <param name="auditoDate"></param>
        /// <param name="operation"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void ProCheck(string proNode, string toProStatus, string proCode, string opinion, string state, string id, string actualAuditor, string auditoDate, string operation,
            int isReview, string comReviewStatus, string comReviewOption, string buildCompleteder, string transferToReview, 
            string buildToCompleteReviewer, string buildToCompleteStatus, string manageToCompleteReviewer, string manageToCompleteStatus, int isWholeReview,
            string buildToCompleteOpinion, string manageToCompleteOpinion, out string statusCode, out string errMsg)
        {
            // Applies one audit action to the project row; isWholeReview and isReview choose the
            // branch. Before any update it adds missing columns to PROJECT_INFO_GIS, so every
            // branch can write them even on a database created without them. Existence is checked
            // through connStr, while InsertColumn receives proGis.
            statusCode = "0000";
            errMsg = "";
            string connStr = ConnectionStringManager.GetConnString("proGis");
            string strSql;
            //添加结果复核字段
            string resultReviwers = "";
            // Each ExistColumn check tests only the first column of a group, and the whole group
            // is added together. If that first column exists, the rest of the group is assumed
            // present. The out strings receive messages that are never examined.
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "ResultReviewers", connStr, out resultReviwers))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_INFO_GIS" }, new string[] { "ResultReviewers" }, new string[] { "varchar(MAX)"}, proGis, out resultReviwers);
            }
            string complaintException = "";
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "ComReviewStatus", connStr, out complaintException))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_INFO_GIS", "PROJECT_INFO_GIS" }, new string[] { "ComReviewStatus", "ComReviewOption" },
                    new string[] { "varchar(20)", "varchar(MAX)" }, proGis, out complaintException);
            }
            string buildCompleInfo = "";
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "BuildCompleteddate", connStr, out buildCompleInfo))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_INFO_GIS", "PROJECT_INFO_GIS", "PROJECT_INFO_GIS" },
                    new string[] { "BuildCompleteddate", "BuildCompletedOpinions", "BuildCompleteder" },
                    new string[] { "date", "varchar(500)", "varchar(50)" }, proGis, out buildCompleInfo);
            }
            string transferToReviewInfo = "";
            //是否转发给验收复核人审核
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "TransferToReview", connStr, out transferToReviewInfo))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_INFO_GIS" },
                    new string[] { "TransferToReview" },
                    new string[] { "varchar(20)" }, proGis, out transferToReviewInfo);
            }
            string toCompleInfo = "";
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "BuildToCompleteDate", connStr, out toCompleInfo))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_INFO_GIS", "PROJECT_INFO_GIS", "PROJECT_INFO_GIS",
                    "PROJECT_INFO_GIS", "PROJECT_INFO_GIS", "PROJECT_INFO_GIS" },
                    new string[] { "BuildToCompleteDate", "BuildToCompleteReviewer", "BuildToCompleteStatus",
                    "ManageToCompleteDate", "ManageToCompleteReviewer", "ManageToCompleteStatus"},
                    new string[] { "date", "varchar(50)", "varchar(50)",
                    "date", "varchar(50)", "varchar(50)"}, proGis, out toCompleInfo);
            }
            string toCompleOption = "";
            if (!DataBaseHelper.ExistColumn("PROJECT_INFO_GIS", "BuildToCompleteOpinion", connStr, out toCompleOption))
            {
                DataBaseHelper.InsertColumn(new string[] { "PROJECT_INFO_GIS", "PROJECT_INFO_GIS" },
                    new string[] { "BuildToCompleteOpinion", "ManageToCompleteOpinion" },
                    new string[] { "varchar(MAX)", "varchar(MAX)" }, proGis, out toCompleOption);
            }

            // Records the building-side or the management-side completion review. A non-null
            // buildToCompleteStatus selects the Build... columns; otherwise the Manage... columns
            // are written, and null manage values become ''. The date is today's date in
            // yyyy-MM-dd form.
            if (isWholeReview == 1)
            {
                if (buildToCompleteStatus != null)
                {
                    strSql = "UPDATE PROJECT_INFO_GIS SET BuildToCompleteStatus='" + SqlText(buildToCompleteStatus) + "'," +
                        "BuildToCompleteReviewer = '" + SqlText(buildToCompleteReviewer) + "'," +
                        "BuildToCompleteDate='" + DBTool.ToDateString(DateTime.Now, "yyyy-MM-dd") + "',BuildToCompleteOpinion='" + SqlText(buildToCompleteOpinion) + "'" +
                        " where ProjectCode='" + SqlText(proCode) + "'";
                    var intCode = DataBaseHelper.ExecuteNonQuery(strSql, connStr, out errMsg);
                }
                else
                {
                    strSql = "UPDATE PROJECT_INFO_GIS SET ManageToCompleteStatus='" + SqlText(manageToCompleteStatus) + "'," +
                        "ManageToCompleteReviewer = '" + SqlText(manageToCompleteReviewer) + "'," +
                        "ManageToCompleteDate='" + DBTool.ToDateString(DateTime.Now, "yyyy-MM-dd") + "',ManageToCompleteOpinion='" + SqlText(manageToCompleteOpinion) + "'" +
                        " where ProjectCode='" + SqlText(proCode) + "'";
                    int intCode = DataBaseHelper.ExecuteNonQuery(strSql, connStr, out errMsg);
                }
            }
            else
            {
                // Normal audit path: moves the project to proNode and stores state and opinion. It
                // then may also set the status of the node being left, its reviewer, and the
                // result reviewer list.
                if (isReview != 1)
                {
                    strSql = "UPDATE PROJECT_INFO_GIS SET ProjectNode='" + SqlText(proNode) + "',AuditStatus = '" + SqlText(state) + "',AuditOpinion = '" + SqlText(opinion) + "'";
                    // The current node is read before the UPDATE runs, so the status and reviewer
                    // columns are chosen for the node the project is leaving, not for proNode. For
                    // example, a project in 设计管理 approved into 施工管理 gets DesignStatus and
                    // DesignReviewer.
                    string oldProNode = DBTool.ToString(DataBaseHelper.ExecuteScalar("select ProjectNode from PROJECT_INFO_GIS where ProjectCode='" + SqlText(proCode) + "'", connStr, out errMsg));
                    // Approval out of the design node always sets the status "设计完成", replacing any
                    // toProStatus including an empty one, so this case always writes a status.
                    if (operation == "批准" && oldProNode == "设计管理")
                    {
                        toProStatus = "设计完成";
                    }
                    // A blank toProStatus skips the status, reviewer and ResultReviewers updates
                    // altogether. Only the operation "批准" adds the reviewer and the reviewer list.
                    if (!string.IsNullOrWhiteSpace(toProStatus))
                    {
                        strSql += GetProCheckUpdateStatus(oldProNode, toProStatus);
                        if (operation == "批准")
                        {
                            strSql += GetProCheckUpdateReviewer(oldProNode, toProStatus, actualAuditor);
                            // onlyBuild 1 limits the stored list to users of the installation
                            // unit's group; an empty lookup stores ''.
                            string reviewers = queryReviewr(proCode, 1, "","",out errMsg);
                            strSql += ",ResultReviewers='" + SqlText(reviewers) + "'";
                        }
                    }
                    // TransferToReview is written on every normal audit, so a null argument clears
                    // the column to ''.
                    strSql += ",TransferToReview='" + SqlText(transferToReview)+"'";
                    strSql += " where ProjectCode = '" + SqlText(proCode) + "'";

                    int intCode = DataBaseHelper.ExecuteNonQuery(strSql, connStr, out errMsg);
                    // Within ProCheck, EX1001 is set only here and in the backfill below; the
                    // other branches pass the database error back through errMsg alone.
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        statusCode = "EX1001";
                        errMsg = "提交审核失败：" + errMsg;
                        return;
                    }
                    //回填数据审核记录
                    if (!string.IsNullOrWhiteSpace(id))
                    {
                        strSql = "UPDATE PROJECT_AUDITOR_INFO SET ActualAuditor = '" + SqlText(actualAuditor) + "',AuditoDate = '" + SqlText(auditoDate) + "',AuditoOpinion = '" + SqlText(opinion) + "',AuditoOperation = '" + SqlText(operation) + "' WHERE ID = '" + SqlText(id) + "'";
                        intCode = DataBaseHelper.ExecuteNonQuery(strSql, connStr, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            statusCode = "EX1001";
                            errMsg = "回填审核信息失败：" + errMsg;
                        }
                    }
                }
                else
                {
                    // Completion review: approval replaces the opinion with "同意". The same opinion
                    // goes to both ComReviewOption and BuildCompletedOpinions, together with
                    // buildCompleteder and today's date.
                    if (comReviewStatus == "批准")
                    {
                        comReviewOption = "同意";
                    }
                    string strsql = "UPDATE PROJECT_INFO_GIS SET ComReviewStatus='" + SqlText(comReviewStatus) + "'," +
                        "ComReviewOption = '" + SqlText(comReviewOption) + "',BuildCompletedOpinions='" + SqlText(comReviewOption) + "'" +
                        ",BuildCompleteder='" + SqlText(buildCompleteder) + "',BuildCompleteddate='" + DBTool.ToDateString(DateTime.Now, "yyyy-MM-dd") + "'" +
                        " where ProjectCode = '" + SqlText(proCode) + "'";
                    int intCode = DataBaseHelper.ExecuteNonQuery(strsql, connStr, out errMsg);
                }
            }
        }

        /// <summary>
        /// 添加点线数据
        /// </summary>
        /// <param name="items"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void AddPointLineData(List<PipeData> items, out string statusCode, out string errMsg)
        {
            // Inserts each PipeData as a line row (geomType "civGeometryPolyline") or as a point
            // row (any other type), one statement at a time. When one item fails the method
            // returns at once, and the items before it stay inserted.
            statusCode = "0000";
            errMsg = "";
            string strSql = "";
            string connStr = ConnectionStringManager.GetConnString("proGis");
            foreach (PipeData item in items)
            {
                if (item.geomType == "civGeometryPolyline")
                {
                    string upperNo = item.upperNo;
                    string pointNo = item.pointNo;
                    // The numbers are looked up only when both are blank; if just one is blank,
                    // the line is inserted with that blank value.
                    if (string.IsNullOrWhiteSpace(upperNo) && string.IsNullOrWhiteSpace(pointNo))
                    {
                        //根据线坐标来获取点号
                        strSql = "SELECT 本点号,Geometry FROM PROJECT_POINT_INFO WHERE Geometry IN ('" + SqlText(item.firstPoint) + "','" + SqlText(item.lastPoint) + "') AND ProjectCode = '" + SqlText(item.proCode) + "'";
                        //移动端没有参照editmodi  就没有这些字段   无法更新和还原  所以获取位于这条线两端的点，把点号赋过去。
                        DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, connStr, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            statusCode = "EX1001";
                            errMsg = "获取坐标为：" + item.firstPoint + "|" + item.lastPoint + " 的设备信息失败：" + errMsg;
                            return;
                        }
                        // Endpoints are matched by exact equality between the stored Geometry
                        // string and firstPoint or lastPoint, within the same project. If several
                        // points share a geometry, the first row returned wins. A missing end
                        // stops the whole batch.
                        DataRow firstRow = dt.Rows.Cast<DataRow>().FirstOrDefault(r => DBTool.ToString(r["Geometry"]) == item.firstPoint);
                        DataRow lastRow = dt.Rows.Cast<DataRow>().FirstOrDefault(r => DBTool.ToString(r["Geometry"]) == item.lastPoint);
                        if (firstRow == null || lastRow == null)
                        {
                            statusCode = "EX1001";
                            errMsg = "获取坐标为：" + item.firstPoint + "|" + item.lastPoint + " 的设备信息失败：未找到线两端的点";
                            return;
                        }
                        // The start point becomes 上点号 and the end point 本点号, which is the
                        // "upper-point" order that line codes use elsewhere.
                        upperNo = DBTool.ToString(firstRow["本点号"]);
                        pointNo = DBTool.ToString(lastRow["本点号"]);
                    }
                    strSql = @"INSERT INTO PROJECT_LINE_INFO(上点号,本点号,ProjectCode,GeomType,Geometry,Distance,LayerName,FieldNames,FieldValues,ProjectNode,FileID) 
                                VALUES('" + SqlText(upperNo) + "','" + SqlText(pointNo) + "','" + SqlText(item.proCode) + "','" + SqlText(item.geomType) +
                                "','" + SqlText(item.geometry) + "','" + SqlText(item.distance) + "','" + SqlText(item.layerName) + "','" + SqlText(item.fieldNames) +
                                "','" + SqlText(item.fieldValues) + "','" + SqlText(item.proNode) + "','" + SqlText(item.fileID) + "')";
                    int intCode = DataBaseHelper.ExecuteNonQuery(strSql, connStr, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        statusCode = "EX1001";
                        errMsg = "添加坐标为：" + item.geometry + " 的设备信息失败：" + errMsg;
                        return;
                    }
                }
                else
                {
                    string pointNo = item.pointNo;
                    if (string.IsNullOrWhiteSpace(pointNo))
                    {
                        //获取本点数据  拼装本点号
                        strSql = "SELECT MAX(ID) FROM PROJECT_POINT_INFO WHERE LayerName = '" + SqlText(item.layerName) + "'";
                        string objId = DBTool.ToString(DataBaseHelper.ExecuteScalar(strSql, connStr, out errMsg));
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            statusCode = "EX1001";
                            errMsg = "获取设备信息失败：" + errMsg;
                            return;
                        }
                        // The number is GetSpellCode of the layer name followed by the layer's
                        // MAX(ID) padded on the left to six digits; for example, MAX(ID) 42 gives
                        // the suffix "000042". The suffix reflects the highest ID already stored
                        // in that layer before this insert. PadLeft never cuts, so 1234567 stays
                        // seven digits.
                        pointNo = GetSpellCode(item.layerName) + objId.PadLeft(6, '0');
                    }
                    strSql = @"INSERT INTO PROJECT_POINT_INFO(本点号,ProjectCode,GeomType,Geometry,LayerName,FieldNames,FieldValues,ProjectNode,FileID) 
                                VALUES('" + SqlText(pointNo) + "','" + SqlText(item.proCode) + "','" + SqlText(item.geomType) +
                                "','" + SqlText(item.geometry) + "','" + SqlText(item.layerName) + "','" + SqlText(item.fieldNames) +
                                "','" + SqlText(item.fieldValues) + "','" + SqlText(item.proNode) + "','" + SqlText(item.fileID) + "')";
                    int intCode = DataBaseHelper.ExecuteNonQuery(strSql, connStr, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        statusCode = "EX1001";
                        errMsg = "添加坐标为：" + item.geometry + " 的设备信息失败：" + errMsg;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 汉字转首字母编码
        /// </summary>
        /// <param name="CnStr"></param>
        /// <returns></returns>
        public string GetSpellCode(string CnStr)
        {
            // Passes each UTF-16 unit of CnStr in turn to GetCharSpellCode and concatenates the
            // results. An empty string returns "", and a null CnStr throws at Length.
            string strTemp = "";
            int iLen = CnStr.Length;
            int i = 0;
            for (i = 0; i <= iLen - 1; i++)
            {
                strTemp += GetCharSpellCode(CnStr.Substring(i, 1));
            }
            return strTemp;
        }

        /// <summary>
        /// 汉字转拼音首字母
        /// </summary>
        /// <param name="CnChar"></param>
        /// <returns></returns>
        private string GetCharSpellCode(string CnChar)
        {
            // Maps one character to an uppercase letter using its bytes in Encoding.Default, so
            // the result depends on the platform's default encoding.
            long iCnChar;
            byte[] ZW = System.Text.Encoding.Default.GetBytes(CnChar);
            //如果是字母，则直接返回
            if (ZW.Length == 1)
            {
                // A character that encodes to a single byte is upper-cased and returned; digits
                // and symbols come back unchanged.
                return CnChar.ToUpper();
            }
            else
            {
                // get the array of byte from the single char   
                int i1 = (ZW[0]);
                // Only the first two bytes are combined, the first as the high byte: bytes 176 and
                // 161 give 176*256+161 = 45217.
                int i2 = (ZW[1]);
                iCnChar = i1 * 256 + i2;
            }

            //iCnChar match the constant
            if ((iCnChar >= 45217) && (iCnChar <= 45252))
            {
                // The ranges are tested in ascending order and are contiguous except between 53640
                // and 53689. The value 45217 falls in the first range and returns "A". Any value
                // outside every range, including that gap, returns the character itself, and no
                // range returns I, U or V.
                return "A";
            }
            else if ((iCnChar >= 45253) && (iCnChar <= 45760))
            {
                return "B";
            }
            else if ((iCnChar >= 45761) && (iCnChar <= 46317))
            {
                return "C";
            }
            else if ((iCnChar >= 46318) && (iCnChar <= 46825))
            {
                return "D";
            }
            else if ((iCnChar >= 46826) && (iCnChar <= 47009))
            {
                return "E";
            }
            else if ((iCnChar >= 47010) && (iCnChar <= 47296))
            {
                return "F";
            }
            else if ((iCnChar >= 47297) && (iCnChar <= 47613))
            {
                return "G";
            }
            else if ((iCnChar >= 47614) && (iCnChar <= 48118))
            {
                return "H";
            }
            else if ((iCnChar >= 48119) && (iCnChar <= 49061))
            {
                return "J";
            }
            else if ((iCnChar >= 49062) && (iCnChar <= 49323))
            {
                return "K";
            }
            else if ((iCnChar >= 49324) && (iCnChar <= 49895))
            {
                return "L";
            }
            else if ((iCnChar >= 49896) && (iCnChar <= 50370))
            {
                return "M";
            }
            else if ((iCnChar >= 50371) && (iCnChar <= 50613))
            {
                return "N";
            }
            else if ((iCnChar >= 50614) && (iCnChar <= 50621))
            {
                return "O";
            }
            else if ((iCnChar >= 50622) && (iCnChar <= 50905))
            {
                return "P";
            }
            else if ((iCnChar >= 50906) && (iCnChar <= 51386))
            {
                return "Q";
            }
            else if ((iCnChar >= 51387) && (iCnChar <= 51445))
            {
                return "R";
            }
            else if ((iCnChar >= 51446) && (iCnChar <= 52217))
            {
                return "S";
            }
            else if ((iCnChar >= 52218) && (iCnChar <= 52697))
            {
                return "T";
            }
            else if ((iCnChar >= 52698) && (iCnChar <= 52979))
            {
                return "W";
            }
            else if ((iCnChar >= 52980) && (iCnChar <= 53640))
            {
                return "X";
            }
            else if ((iCnChar >= 53689) && (iCnChar <= 54480))
            {
                return "Y";
            }
            else if ((iCnChar >= 54481) && (iCnChar <= 55289))
            {
                return "Z";
            }
            else return (CnChar);
        }

        /// <summary>
        /// 删除管点线数据
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="pipeCode"></param>
        /// <param name="geomType"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void DelPointLineData(string proCode, string pipeCode, string geomType, out string statusCode, out string errMsg)
        {
            // Deletes one feature by its code. pipeCode is a point's 本点号, a line's "upper-point"
            // pair, or a RegionCode for any other geomType.
            statusCode = "0000";
            errMsg = "";
            string connStr = ConnectionStringManager.GetConnString("proGis");
            string strSql = "";
            switch (geomType)
            {
                case "civGeometryPoint":
                    strSql = "DELETE FROM PROJECT_POINT_INFO WHERE ProjectCode = '" + SqlText(proCode) + "' AND 本点号 = '" + SqlText(pipeCode) + "'";
                    break;
                case "civGeometryPolyline":
                    // The line code is split on '-', so "P1-P2" deletes the line with 上点号 P1 and
                    // 本点号 P2. A code without '-' throws IndexOutOfRangeException at index 1.
                    strSql = "DELETE FROM PROJECT_LINE_INFO WHERE ProjectCode = '" + SqlText(proCode) + "' AND 上点号 = '" + SqlText(pipeCode.Split('-')[0]) + "' AND 本点号 = '" + SqlText(pipeCode.Split('-')[1]) + "'";
                    break;
                default:
                    strSql = "DELETE FROM PROJECT_REGION_INFO WHERE ProjectCode = '" + SqlText(proCode) + "' AND RegionCode = '" + SqlText(pipeCode) + "'";
                    break;
            }
            int intCode = DataBaseHelper.ExecuteNonQuery(strSql, connStr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "删除设备失败：" + errMsg;
            }
            else if (geomType == "civGeometryPoint")
            {
                // After a point is deleted, every line in the project that starts or ends at that
                // point number is deleted too. This runs only when the point delete reported no
                // error, and as a second statement, so if it fails the point is already gone.
                strSql = "DELETE FROM PROJECT_LINE_INFO WHERE ID IN (SELECT ID FROM PROJECT_LINE_INFO WHERE ProjectCode = '" + SqlText(proCode) + "' AND (上点号 = '" + SqlText(pipeCode) + "' OR 本点号 = '" + SqlText(pipeCode) + "'))";
                intCode = DataBaseHelper.ExecuteNonQuery(strSql, connStr, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "删除点设备相关联的线设备失败：" + errMsg;
                }
            }
        }

        /// <summary>
        /// 移动管点
        /// </summary>
        /// <param name="items"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void movePoint(List<MovePipeModel> items, out string statusCode, out string errMsg)
        {
            // Matches each item by exact equality of the stored Geometry string with oldGeometry,
            // within the project and layer. Every matching row takes newGeometry, and lines also
            // take the new distance. A zero row count is not checked, so an item with no match
            // passes silently. Any type other than "civGeometryPoint" updates the line table.
            statusCode = "0000";
            errMsg = "";
            string strSql = "";
            string connStr = ConnectionStringManager.GetConnString("proGis");
            foreach (var item in items)
            {
                if (item.geomType == "civGeometryPoint")
                {
                    strSql = "UPDATE PROJECT_POINT_INFO SET Geometry = '" + SqlText(item.newGeometry) + "' WHERE ProjectCode = '" + SqlText(item.proCode) + "'" +
                        " AND LayerName = '" + SqlText(item.layerName) + "' AND Geometry = '" + SqlText(item.oldGeometry) + "'";
                }
                else
                {
                    strSql = "UPDATE PROJECT_LINE_INFO SET Geometry = '" + SqlText(item.newGeometry) + "',Distance = '"+SqlText(item.distance)+"' WHERE ProjectCode = '" + SqlText(item.proCode) + "'" +
                        " AND LayerName = '" + SqlText(item.layerName) + "' AND Geometry = '" + SqlText(item.oldGeometry) + "'";
                }
                int intCode = DataBaseHelper.ExecuteNonQuery(strSql, connStr, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "移动" + item.layerName + "失败，坐标：" + item.oldGeometry + ",失败原因：" + errMsg;
                    return;
                }
            }
        }
        /// <summary>
        /// 添加区域
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="geometry"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void AddRegion(string proCode, string geomType, string geometry, out string statusCode, out string errMsg)
        {
            // Adds one region whose code is "QY" plus the table-wide MAX(ID) padded to six digits;
            // for example, 17 gives "QY000017". The maximum covers all projects and is read before
            // the insert, so the code reflects the highest existing ID, not the new row's.
            statusCode = "0000";
            errMsg = "";
            string connStr = ConnectionStringManager.GetConnString("proGis");
            string strSql = "SELECT MAX(ID) FROM PROJECT_REGION_INFO";
            string objId = DBTool.ToString(DataBaseHelper.ExecuteScalar(strSql, connStr, out errMsg));
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取区域信息失败：" + errMsg;
                return;
            }
            strSql = "INSERT INTO PROJECT_REGION_INFO(ProjectCode,RegionCode,GeomType,Geometry) VALUES('" + SqlText(proCode) + "','QY" + objId.PadLeft(6, '0') + "','" + SqlText(geomType) + "','" + SqlText(geometry) + "')";
            int intCode = DataBaseHelper.ExecuteNonQuery(strSql, connStr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "添加区域失败:" + errMsg;
                return;
            }
        }

        /// <summary>
        /// 获取项目地图数据
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<PipeModel> GetProMapData(string proCode, string proNode, out string statusCode, out string errMsg)
        {
            // Splits proCode on commas and quotes each piece into an IN list, so "A,B" becomes
            // 'A','B'. An empty proCode yields '', and a null proCode throws at Split.
            string[] proCodes = proCode.Split(',');
            statusCode = "0000";
            errMsg = "";
            List<PipeModel> pipeModels = new List<PipeModel>();
            string connStr = ConnectionStringManager.GetConnString("proGis");
            string proCodestr = "";
            for (int i = 0; i < proCodes.Length; i++)
            {
                proCodestr += "'" + SqlText(proCodes[i]) + "',";
            }
            proCodestr = proCodestr.Trim(',');
            // Points and lines are filtered by proNode but regions are not, so every region of the
            // listed projects is returned for any node. Columns are aligned for UNION ALL: points
            // get an empty Distance, lines get the code 上点号-本点号, and regions get the layer name
            // "工程区域" and empty field lists.
            string strSql = "SELECT 本点号 code,ProjectCode,LayerName,GeomType,Geometry,'' Distance,Remarks,FieldNames,FieldValues FROM PROJECT_POINT_INFO WHERE ProjectCode in (" + proCodestr + ") AND ProjectNode = '" + SqlText(proNode) + @"' 
                 UNION ALL
               SELECT 上点号 +'-' + 本点号  code,ProjectCode,LayerName,GeomType,Geometry,Distance,Remarks,FieldNames,FieldValues FROM PROJECT_LINE_INFO WHERE ProjectCode in (" + proCodestr + ") AND ProjectNode = '" + SqlText(proNode) + @"' 
               UNION ALL
              SELECT RegionCode code,ProjectCode,'工程区域' LayerName,GeomType,Geometry,'' Distance,Remarks,'' FieldNames,'' FieldValues FROM PROJECT_REGION_INFO WHERE ProjectCode in (" + proCodestr + ")";
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, connStr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取地图信息失败：" + errMsg;
                // A query error returns null, while an empty result returns an empty list.
                return null;
            }
            foreach (DataRow row in dt.Rows)
            {
                PipeModel pipeModel = new PipeModel();
                pipeModel.code = DBTool.ToString(row["code"]);
                pipeModel.layerName = DBTool.ToString(row["LayerName"]);
                pipeModel.geomType = DBTool.ToString(row["GeomType"]);
                pipeModel.geometry = DBTool.ToString(row["Geometry"]);
                pipeModel.distance = DBTool.ToString(row["Distance"]);
                pipeModel.remarks = DBTool.ToString(row["Remarks"]);
                pipeModel.fieldNames = DBTool.ToString(row["FieldNames"]);
                pipeModel.fieldValues = DBTool.ToString(row["FieldValues"]);
                pipeModel.projectCode = DBTool.ToString(row["ProjectCode"]);
                pipeModels.Add(pipeModel);
            }
            return pipeModels;
        }

        /// <summary>
        /// 移动端专属
        /// 获取工程图数据
        /// </summary>
        /// <param name="proCode"></param>
        /// <param name="proNode"></param>
        /// <param name="fileID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<PipeModel> GettBuildMapData(string proCode, string proNode, string fileID, out string statusCode, out string errMsg)
        {
            // Returns the same feature shape as GetProMapData, but for one project, one node and
            // one FileID, and without regions; projectCode is left unset in the models. The ORDER
            // BY after the second SELECT sorts the whole union by LayerName.
            statusCode = "0000";
            errMsg = "";
            List<PipeModel> pipeModels = new List<PipeModel>();
            string connStr = ConnectionStringManager.GetConnString("proGis");
            string strSql = @"SELECT 本点号 code,LayerName,GeomType,Geometry,'' Distance,Remarks,FieldNames,FieldValues FROM PROJECT_POINT_INFO WHERE ProjectCode = '" + SqlText(proCode) + "' AND ProjectNode = '" + SqlText(proNode) + @"' AND FileID = '" + SqlText(fileID) + @"' 
                            UNION ALL
                            SELECT 上点号 +'-' + 本点号  code,LayerName,GeomType,Geometry,Distance,Remarks,FieldNames,FieldValues FROM PROJECT_LINE_INFO WHERE ProjectCode = '" + SqlText(proCode) + "' AND ProjectNode = '" + SqlText(proNode) + @"'  AND FileID = '" + SqlText(fileID) + "' order by LayerName";
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, connStr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取地图信息失败：" + errMsg;
                return null;
            }
            foreach (DataRow row in dt.Rows)
            {
                PipeModel pipeModel = new PipeModel();
                pipeModel.code = DBTool.ToString(row["code"]);
                pipeModel.layerName = DBTool.ToString(row["LayerName"]);
                pipeModel.geomType = DBTool.ToString(row["GeomType"]);
                pipeModel.geometry = DBTool.ToString(row["Geometry"]);
                pipeModel.distance = DBTool.ToString(row["Distance"]);
                pipeModel.remarks = DBTool.ToString(row["Remarks"]);
                pipeModel.fieldNames = DBTool.ToString(row["FieldNames"]);
                pipeModel.fieldValues = DBTool.ToString(row["FieldValues"]);
                pipeModels.Add(pipeModel);
            }
            return pipeModels;
        }

        public void EditPipeAttData(string proCode, string pipeCode, string geomType, string fieldNames, string fieldValues, string remarks, out string statusCode, out string errMsg)
        {
            // Overwrites the whole attribute name list, value list and remarks of one point or
            // line, addressed as in DelPointLineData. Nothing is merged, and for a line pipeCode
            // must contain '-'.
            statusCode = "0000";
            errMsg = "";
            string connStr = ConnectionStringManager.GetConnString("proGis");
            string strSql = "";
            switch (geomType)
            {
                case "civGeometryPoint":
                    strSql = "UPDATE PROJECT_POINT_INFO SET FieldNames = '" + SqlText(fieldNames) + "',FieldValues = '" + SqlText(fieldValues) + "',Remarks = '" + SqlText(remarks) + "'" +
                        " WHERE ProjectCode = '" + SqlText(proCode) + "' AND 本点号 = '" + SqlText(pipeCode) + "'";
                    break;
                case "civGeometryPolyline":
                    strSql = "UPDATE PROJECT_LINE_INFO SET FieldNames = '" + SqlText(fieldNames) + "',FieldValues = '" + SqlText(fieldValues) + "',Remarks = '" + SqlText(remarks) + "'" +
                        " WHERE ProjectCode = '" + SqlText(proCode) + "' AND 上点号 = '" + SqlText(pipeCode.Split('-')[0]) + "' AND 本点号 = '" + SqlText(pipeCode.Split('-')[1]) + "'";
                    break;
            }
            int intCode = DataBaseHelper.ExecuteNonQuery(strSql, connStr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "修改设备信息失败：" + errMsg;
            }
        }
    }
}
