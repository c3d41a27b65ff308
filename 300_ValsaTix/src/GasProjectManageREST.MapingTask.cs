/*
 * Serves survey (mapping) task requests, plus direct database reads and writes for pad gas data.
 * The first two regions build a fresh MapingTaskOper per call, convert paging text to integers and
 * wrap results with the status pair, like the other service methods. The pad region builds SQL
 * text itself and runs it through Robot.DatabaseHelper.Instance. It uses three private helpers to
 * shape values: quote doubling for text, a numeric check that falls back to NULL, and a
 * word-character check for column names. Those methods return result objects whose errMsg is
 * filled by the database helper, and isSuccess is set only when that text stays empty.
 */
using System;
using System.ServiceModel.Activation;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Robot;
using CityServer.Lawer;
using System.Data;

namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 测绘任务管理
        /// <summary>
        /// Projects that have been surveyed and checked, filtered by name, EAS code, gas type,
        /// approver and date range, and paged.
        /// </summary>
        public Results<ProjectCaseInfo> GetMapingCheckedProjectList(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            // A parse failure leaves 0, so a pageIndex of "x" is sent and echoed as 0.
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            MapingTaskOper cmo = new MapingTaskOper();
            result.getMe = cmo.GetEverMapingedCheckedProjects(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        /// <summary>
        /// Projects the login user may start a survey for, with the same filters and paging.
        /// </summary>
        public Results<ProjectCaseInfo> GetCanMapingProjectList(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            MapingTaskOper cmo = new MapingTaskOper();
            result.getMe = cmo.GetCanMapingProjectsForLogin(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        /// <summary>
        /// Saves the posted survey task through UpdateOrSaveMapingTaskInfo; its integer becomes the
        /// only getMe element.
        /// </summary>
        public Results<int> UpdateMapingTaskInfo(MapingTask mtk)
        {
            string outCode = "";
            string outInfo = "";
            Results<int> result = new Results<int>();
            MapingTaskOper cmo = new MapingTaskOper();
            int returnValue = cmo.UpdateOrSaveMapingTaskInfo(mtk, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(returnValue);
            return result;
        }
        /// <summary>
        /// Base info of a survey task for a project and case; the operation's list replaces getMe.
        /// </summary>
        public Results<MapingTask> GetMapingTaskBaseInfo(string userID, string projectID, string caseNO)
        {
            string outCode = "";
            string outInfo = "";
            Results<MapingTask> result = new Results<MapingTask>();
            MapingTaskOper cmo = new MapingTaskOper();

            result.getMe = cmo.GetProjectMapingTaskInfo(userID, projectID, caseNO, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;


        }

        /// <summary>
        /// Starts the survey task flow for the posted task and returns the integer outcome with the
        /// status pair.
        /// </summary>
        public Results<int> StartMapingTaskFlow(MapingTask mTk)
        {
            string outCode = "";
            string outInfo = "";
            Results<int> result = new Results<int>();

            MapingTaskOper cmo = new MapingTaskOper();
            int returnValue = cmo.StartMapingTask(mTk, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(returnValue);
            return result;
        }

        /// <summary>
        /// Paged survey tasks created by the login user, filtered by task code, task type, urgency,
        /// surveyor and date range. projectID comes last.
        /// </summary>
        public Results<MapingTask> GetTaskListForLogin(string userID, string taskCode, string taskType, string pressLevel, string pageSize, string pageIndex, string sortFields, string direction, string mapingMan, string dateFrom, string dateTo, string projectID)
        {
            Results<MapingTask> result = new Results<MapingTask>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            MapingTaskOper cmo = new MapingTaskOper();
            result.getMe = cmo.MapingTaskCreateByLogin(userID, taskCode, taskType, pressLevel, intPageSize, intPageIndex, sortFields, direction, mapingMan, dateFrom, dateTo, projectID, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        /// <summary>
        /// Feedback list for a survey task step, looked up by case number, ID0 and step name.
        /// </summary>
        public Results<ProjectFeedBackInfo> GetFeedBackListAboutMapingTask(string caseNO, string ID0, string stepName)
        {
            Results<ProjectFeedBackInfo> result = new Results<ProjectFeedBackInfo>();
            string outCode = "";
            string outInfo = "";
            MapingTaskOper cmo = new MapingTaskOper();
            result.getMe = cmo.GetFeedBackListInfoAboutMapingTask(caseNO,ID0,stepName, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;

        }

        /// <summary>
        /// Invalidates the survey task items described by the posted task; one integer comes back.
        /// </summary>
        public Results<int> InvalidateMapingTaskItem(MapingTask mtk)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            MapingTaskOper cmo = new MapingTaskOper();
            int retValue = cmo.InvalidateMapingTaskItems(mtk, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(retValue);
            return result;
        }
        /// <summary>
        /// Survey versus finish-check task items for a project and flow name.
        /// </summary>
        public Results<FixTaskQueryModel> GetFixedMapingTaskItem(string projectID, string flowName)
        {
            string outCode = "";
            string outInfo = "";
            Results<FixTaskQueryModel> result = new Results<FixTaskQueryModel>();
            MapingTaskOper cmo = new MapingTaskOper();
            result.getMe = cmo.GetMapingVsFinishCheckTask(projectID, flowName, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Passes the user and case to the operation and returns its string list. The status it
        /// reports through the out parameter is not passed back.
        /// </summary>
        public List<string> mappingGis(string userID, string caseNO)
        {
            string status = "";
            List<string> pathList = new List<string>();
            MapingTaskOper job = new MapingTaskOper();
            return job.mappingGis(userID, caseNO,out status);
            
        }
        #endregion

        #region 完成测绘复核任务管理
        /// <summary>
        /// Projects in the login user's top department that can enter the finish survey check, read
        /// through GetCanFinishChechMapingProjects.
        /// </summary>
        public Results<ProjectCaseInfo> GetLoginTopDeptFinishCheckMapingProjects(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            MapingTaskOper cmo = new MapingTaskOper();
            result.getMe = cmo.GetCanFinishChechMapingProjects(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        /// <summary>
        /// Finish survey review tasks waiting to be sent, filtered and paged like the project
        /// lists.
        /// </summary>
        public Results<FinishCheckMapingReview> GetNeedSendFinishMapingTasks(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<FinishCheckMapingReview> result = new Results<FinishCheckMapingReview>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            MapingTaskOper cmo = new MapingTaskOper();
            result.getMe = cmo.GetFinishMapingReviewTaskToGiven(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        /// <summary>
        /// Imports review tasks from the library for the posted review through
        /// ImportFinishMapingReviewTasksFromLibrary.
        /// </summary>
        public Results<int> ImportFinishMapingTaskReview(FinishCheckMapingReview fcm)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            MapingTaskOper cmo = new MapingTaskOper();
            int retValue = cmo.ImportFinishMapingReviewTasksFromLibrary(fcm, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(retValue);
            return result;
        }

        /// <summary>
        /// Edits a review task's information; one integer plus the status pair comes back.
        /// </summary>
        public Results<int> EditFinishMapingTaskReviewInfo(FinishCheckMapingReview fcm)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            MapingTaskOper cmo = new MapingTaskOper();
            int retValue = cmo.UpdateFinishMapigReviewTaskInfo(fcm, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(retValue);
            return result;

        }

        /// <summary>
        /// One review task by ID and case number; the operation's list replaces getMe.
        /// </summary>
        public Results<FinishCheckMapingReview> GetOneMapingReviewTaskInfo(string ID, string caseNO)
        {
            Results<FinishCheckMapingReview> result = new Results<FinishCheckMapingReview>();
            string outCode = "";
            string outInfo = "";
            MapingTaskOper cmo = new MapingTaskOper();
            result.getMe = cmo.GetOneFinishCheckMapingReviewTask(ID, caseNO, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Sends a review task on through FinishMapingReviewSendInfo.
        /// </summary>
        public Results<int> FinishMapingReviewTaskSend(FinishCheckMapingReview fcm)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            MapingTaskOper cmo = new MapingTaskOper();
            int retValue = cmo.FinishMapingReviewSendInfo(fcm, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(retValue);
            return result;

        }
        /// <summary>
        /// Records an audit of a review task.
        /// </summary>
        public Results<int> FinishMapingReviewTaskAudit(FinishCheckMapingReview fcm)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            MapingTaskOper cmo = new MapingTaskOper();
            int retValue = cmo.FinishMapingTaskAudit(fcm, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(retValue);
            return result;
        }

        /// <summary>
        /// Records a re-audit through FinishMapingTaskReAudits, with the same input and output
        /// shape as the audit.
        /// </summary>
        public Results<int> FinishMapingReviewTaskReAudit(FinishCheckMapingReview fcm)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            MapingTaskOper cmo = new MapingTaskOper();
            int retValue = cmo.FinishMapingTaskReAudits(fcm, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(retValue);
            return result;
        }
        /// <summary>
        /// Paged review tasks launched by the login user. taskCode takes the place easCode has in
        /// the other lists, and projectID comes last.
        /// </summary>
        public Results<FinishCheckMapingReview> GetLoginLaunchFinishMapingTasks(string userID, string projectName, string taskCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string projectID)
        {
            Results<FinishCheckMapingReview> result = new Results<FinishCheckMapingReview>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
           
            MapingTaskOper cmo = new MapingTaskOper();
            result.getMe = cmo.GetloaderLaunchFinishMapingTasks(userID, projectName, taskCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, projectID, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        /// <summary>
        /// Projects that have not finished survey review, filtered and paged.
        /// </summary>
        public Results<ProjectCaseInfo> GetProjectsNotFinishMapingReview(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            MapingTaskOper cmo = new MapingTaskOper();
            result.getMe = cmo.GetNotFinishMapingReviewProjects(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.currentPageIndex = intPageIndex;
            result.totalRcdNum = totalRcdNum;
            return result;
        }

        /// <summary>
        /// Creates a review task from manually entered data.
        /// </summary>
        public Results<int> HumanInputFinishMapingReviewTask(FinishCheckMapingReview fcm)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            MapingTaskOper cmo = new MapingTaskOper();
            int retValue = cmo.HumanInputFinishMapingTask(fcm, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(retValue);
            return result;
        }
        
        #endregion

        #region PAD燃气数据
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal without ending
        /// it: O'Neil becomes O''Neil. Null passes through as null, which string.Format then writes
        /// as an empty string.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the trimmed text when it parses as a floating-point number in the invariant
        /// culture, and the literal NULL otherwise. " 12.5 " gives "12.5" and "1e3" stays "1e3".
        /// "1,5" gives NULL because NumberStyles.Float allows no thousands separator, and null also
        /// gives NULL.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            double number;
            if (value != null && double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return value.Trim();
            }
            return "NULL";
        }

        /// <summary>
        /// True only for a non-empty string made entirely of word characters. In .NET, \w covers
        /// Unicode letters, digits and underscore, so Chinese column names pass while spaces,
        /// commas, dots or quotes fail.
        /// </summary>
        private static bool IsSqlIdentifier(string value)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value, @"^\w+$");
        }

        /// <summary>
        /// Reads state, type, gas type and geometry for one geometry row joined to its project. A
        /// non-numeric areaID becomes b.ID=NULL, which matches no row under standard NULL
        /// comparison, so isSuccess stays false with no error text.
        /// </summary>
        public ProjectAreaResult GetProjectArea(string areaID)
        {
            ProjectAreaResult ret = new ProjectAreaResult();
            string cmdText = string.Format("select PROJECTSTATE,PROJECTTYPE,USEGASTYPE,GEOMETRY from CIV_RENTELIN_PROJECT_MAIN a,CIV_RENTELIN_PROJECT_GEOM b where a.ID=b.PROJECTID and b.ID={0}", ToSqlNumber(areaID));
            // The helper writes any error text into ret.errMsg through the ref argument.
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(cmdText, ref ret.errMsg);
            // Only the first row is read. When there is no row, every field keeps its default and
            // isSuccess stays false.
            if (dt != null && dt.Rows.Count > 0)
            {
                ret.areaRings = dt.Rows[0]["GEOMETRY"].ToString();
                ret.PROJECTSTATE = dt.Rows[0]["PROJECTSTATE"].ToString();
                ret.PROJECTTYPE = dt.Rows[0]["PROJECTTYPE"].ToString();
                ret.USEGASTYPE = dt.Rows[0]["USEGASTYPE"].ToString();
                ret.isSuccess = true;
            }
            return ret;
        }


        /// <summary>
        /// Inserts or updates a project geometry row from a form-encoded body carrying AreaRings,
        /// Extent and AreaID.
        /// </summary>
        public ProjectAreaResult SaveProjectArea(Stream stream)
        {
            string strPost = new StreamReader(stream, System.Text.Encoding.Default).ReadToEnd();
            System.Collections.Specialized.NameValueCollection nvc = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(strPost);
            // All three keys must be present: a missing key gives null, and ToString then throws.
            // Values are percent-decoded, and UnescapeDataString leaves '+' as '+'.
            string areaRings = Uri.UnescapeDataString(nvc["AreaRings"].ToString());
            string Extent = Uri.UnescapeDataString(nvc["Extent"].ToString());
            string areaID = Uri.UnescapeDataString(nvc["AreaID"].ToString());
            // Extent is read as xmin,ymin,xmax,ymax, matching the column order below. Fewer than
            // four parts makes s[3] throw IndexOutOfRangeException, and any part that is not a
            // number is written as NULL.
            string[] s = Extent.Split(',');


            ProjectAreaResult ret = new ProjectAreaResult();
            string cmdText = "";
            // An empty AreaID means a new row; any other value updates the row with that ID.
            if (string.IsNullOrEmpty(areaID))
            {
                // TYPE is fixed at 1 for new rows, and geometry text has its quotes doubled. The
                // trailing select @@IDENTITY returns the identity value SQL Server just generated,
                // which ExecuteScalar hands back as the new areaID.
                cmdText = string.Format("insert into CIV_RENTELIN_PROJECT_GEOM(TYPE,GEOMETRY,XMIN,YMIN,XMAX,YMAX) values(1,'{0}',{1},{2},{3},{4}) select @@IDENTITY", EscapeSqlText(areaRings), ToSqlNumber(s[0]), ToSqlNumber(s[1]), ToSqlNumber(s[2]), ToSqlNumber(s[3]));
                ret.areaID = Robot.DatabaseHelper.Instance.ExecuteScalar(cmdText, ref ret.errMsg).ToString();
            }
            else
            {
                // The update writes the same five fields. areaID also goes through ToSqlNumber, so
                // a non-numeric ID becomes ID=NULL and updates no row.
                cmdText = string.Format("update CIV_RENTELIN_PROJECT_GEOM set GEOMETRY='{0}',XMIN={1},YMIN={2},XMAX={3},YMAX={4} where ID={5}", EscapeSqlText(areaRings), ToSqlNumber(s[0]), ToSqlNumber(s[1]), ToSqlNumber(s[2]), ToSqlNumber(s[3]), ToSqlNumber(areaID));
                // The ID sent back is the caller's text, not one read from the database.
                ret.areaID = areaID;
                Robot.DatabaseHelper.Instance.ExecuteNonQuery(cmdText, out ret.errMsg).ToString();
            }

            // Success depends only on the helper reporting no error, so an update that matched no
            // rows still counts as success.
            if (string.IsNullOrEmpty(ret.errMsg))
            {
                ret.isSuccess = true;
            }

            return ret;
        }

        /// <summary>
        /// Returns the distinct values stored for one field name, together with the name itself.
        /// </summary>
        public ExistingValueResult GetExistingValue(string field)
        {
            ExistingValueResult ret = new ExistingValueResult();
            // field is echoed back even when it is rejected.
            ret.field = field;

            // The name is placed into the SQL text as a column name, so anything other than word
            // characters is refused with 参数错误 before any query runs.
            if (!IsSqlIdentifier(field))
            {
                ret.errMsg = "参数错误";
                return ret;
            }

            string cmdText = "";
            // Two names map to unit names from FLOW_GROUPS, three survey fields read the mapping
            // table, and any other name is read as a column of the project main table.
            switch (field)
            {
                // Supervision units: distinct 名称 values from the department table left-joined to
                // FLOW_GROUPS on GROUPID=机构ID, with TYPE and COMPANYTYPE both 监理单位 in the join
                // condition.
                case "监理单位":
                    cmdText = string.Format("select distinct 名称 from CIV_RENTELIN_PROJECT_DEPART left join FLOW_GROUPS on GROUPID=机构ID and TYPE='监理单位' and COMPANYTYPE='监理单位'");
                    break;
                // Construction units: the same join, with TYPE 施工单位 and COMPANYTYPE 管道安装施工单位.
                case "施工单位":
                    cmdText = string.Format("select distinct 名称 from CIV_RENTELIN_PROJECT_DEPART left join FLOW_GROUPS on GROUPID=机构ID and TYPE='施工单位' and COMPANYTYPE='管道安装施工单位'");
                    break;
                case "MAPPINGCODE":         //测绘点编号
                case "MAPPINGTYPE":         //标志桩类型
                case "MAPPINGSTATE":         //标志桩状态
                    cmdText = string.Format("select distinct {0} from CIV_RENTELIN_PROJECT_MAPPING_INFO", field);
                    break;
                // A name that is not a column of the main table makes the query fail, and the
                // database's error lands in errMsg, leaving isSuccess false.
                default:
                    cmdText = string.Format("select distinct {0} from CIV_RENTELIN_PROJECT_MAIN", field);
                    break;
            }

            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(cmdText, ref ret.errMsg);
            // Only the first column of each row is read. Values come back as strings, so a
            // database NULL appears as an empty string.
            if (string.IsNullOrEmpty(ret.errMsg))
            {
                ret.isSuccess = true;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ret.values.Add(dt.Rows[i][0].ToString());
                }
            }

            return ret;
        }

        /// <summary>
        /// Lists existing projects with their geometry, supervision unit and construction unit,
        /// narrowed by whichever filters are non-empty.
        /// </summary>
        public ProjectAreaListResult queryProjectAreaByCondition(string projectName,string projectState,string contact,string supervision,string construct,string EASCode,string projectType)
        {
            ProjectAreaListResult ret = new ProjectAreaListResult();

            // Left joins keep projects that have no supervision unit, no construction unit or no
            // geometry, and those columns then read as empty strings. A project with several
            // geometry rows appears once per row.
            string cmdText = @"select PROJECTNAME,PROJECTSTATE,USEGASTYPE,PROJECTTYPE,EASCODE,PROJECTADDR,CUSTOMERCONTACTMAN,c.GEOMETRY,d1.名称 as 监理单位,d2.名称 as 施工单位
                                    from CIV_RENTELIN_PROJECT_MAIN a 
                                    left join CIV_RENTELIN_PROJECT_DEPART b1 on a.ID =b1.PROJECTID and b1.TYPE='监理单位' and b1.COMPANYTYPE='监理单位'
                                    left join CIV_RENTELIN_PROJECT_DEPART b2 on a.ID =b2.PROJECTID and b2.TYPE='施工单位' and b2.COMPANYTYPE='管道安装施工单位'
                                    left join FLOW_GROUPS d1 on b1.GROUPID=d1.机构ID
                                    left join FLOW_GROUPS d2 on b2.GROUPID=d2.机构ID
                                    left join CIV_RENTELIN_PROJECT_GEOM c on a.ID=c.PROJECTID where a.EXIST=1";
            string conditions = "";

            // Each non-empty filter adds an exact-match condition; for example, projectName A'B
            // adds  and PROJECTNAME='A''B'. Empty or null filters add nothing, so with no filters
            // every row with EXIST=1 is returned.
            if (!string.IsNullOrEmpty(projectName))
            {
                conditions += string.Format(" and PROJECTNAME='{0}'", EscapeSqlText(projectName));
            }
            if (!string.IsNullOrEmpty(projectState))
            {
                conditions += string.Format(" and PROJECTSTATE='{0}'", EscapeSqlText(projectState));
            }
            if (!string.IsNullOrEmpty(projectType))
            {
                conditions += string.Format(" and PROJECTTYPE='{0}'", EscapeSqlText(projectType));
            }
            if (!string.IsNullOrEmpty(contact))
            {
                conditions += string.Format(" and CUSTOMERCONTACTMAN='{0}'", EscapeSqlText(contact));
            }
            if (!string.IsNullOrEmpty(supervision))
            {
                conditions += string.Format(" and d1.名称='{0}'", EscapeSqlText(supervision));
            }
            if (!string.IsNullOrEmpty(construct))
            {
                conditions += string.Format(" and d2.名称='{0}'", EscapeSqlText(construct));
            }
            if (!string.IsNullOrEmpty(EASCode))
            {
                conditions += string.Format(" and a.EAScode='{0}'", EscapeSqlText(EASCode));
            }

            // The conditions go after where a.EXIST=1, which is why each one starts with and.
            cmdText += conditions;

            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(cmdText, ref ret.errMsg);
            if (string.IsNullOrEmpty(ret.errMsg))
            {
                ret.isSuccess = true;
                // Every column is turned into a string, so NULL geometry or unit names become
                // empty strings in the item.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ProjectArea item = new ProjectArea();
                    item.PROJECTNAME = dt.Rows[i]["PROJECTNAME"].ToString();
                    item.PROJECTADDR = dt.Rows[i]["PROJECTADDR"].ToString();
                    item.PROJECTSTATE = dt.Rows[i]["PROJECTSTATE"].ToString();
                    item.USEGASTYPE = dt.Rows[i]["USEGASTYPE"].ToString();
                    item.CUSTOMERCONTACTMAN = dt.Rows[i]["CUSTOMERCONTACTMAN"].ToString();
                    item.EASCODE = dt.Rows[i]["EASCODE"].ToString();
                    item.GEOMETRY = dt.Rows[i]["GEOMETRY"].ToString();
                    item.监理单位 = dt.Rows[i]["监理单位"].ToString();
                    item.施工单位 = dt.Rows[i]["施工单位"].ToString();
                    item.PROJECTTYPE = dt.Rows[i]["PROJECTTYPE"].ToString();

                    ret.list.Add(item);
                }               
            }
            else
            {
                // On failure the SQL text is appended after a | so the caller can see which
                // statement failed.
                ret.errMsg += "|" + cmdText;
            }

            return ret;
        }

        /// <summary>
        /// Lists survey points with their task issue time and latest feedback time, filtered by
        /// code, type, state and import date.
        /// </summary>
        public MappingPointListResult queryMappingPointByCondition(string code,string type,string state,string startDate, string endDate)
        {
            MappingPointListResult ret = new MappingPointListResult();

            string conditions = "";

            if (!string.IsNullOrEmpty(code))
            {
                conditions += string.Format(" and MAPPINGCODE='{0}'", EscapeSqlText(code));
            }
            if (!string.IsNullOrEmpty(type))
            {
                conditions += string.Format(" and MAPPINGTYPE='{0}'", EscapeSqlText(type));
            }
            if (!string.IsNullOrEmpty(state))
            {
                conditions += string.Format(" and MAPPINGSTATE='{0}'", EscapeSqlText(state));
            }

            // The date range applies only when both ends are given; one end alone is ignored. The
            // start gets 0:0:0 and the end 23:59:59, so a range from day D to day E includes all
            // of day E.
            if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
            {
                startDate += " 0:0:0";
                endDate += " 23:59:59";
                conditions += string.Format(" and IMPORTTIME>='{0}' and IMPORTTIME<='{1}'", EscapeSqlText(startDate), EscapeSqlText(endDate));
            }

            // Subquery b gives each case number its latest 承办时间, reported as 任务下达时间. The feedback
            // join can yield several rows per point; the group by collapses them and keeps
            // max(FEEDBACKTIME) as 反馈时间. The conditions string is placed straight after a.EXIST =
            // 1.
            string cmdText = string.Format(@"select MAPPINGCODE,MAPPINGTYPE,MAPPINGSTATE,MAPPINGPOSITION,IMPORTTIME,PUBLISHSTATE,b.承办时间 as 任务下达时间,max(FEEDBACKTIME) as 反馈时间 from CIV_RENTELIN_PROJECT_MAPPING_INFO a 
                                                            left join (select 案件编号,max(承办时间) as 承办时间 from LANDFLOWGLOB m left join FLOWNODE n on m.活动ID=n.活动ID and n.节点名称='测绘分派' group by 案件编号) b on a.CASENO=b.案件编号
                                                            left join CIV_RENTELIN_PROJECT_FEEDBACK_INFO d on a.CASENO = d.CASENO
                                                            where a.EXIST = 1 {0}
                                                            group by MAPPINGCODE,MAPPINGTYPE,MAPPINGSTATE,IMPORTTIME,PUBLISHSTATE,MAPPINGPOSITION,b.承办时间", conditions);

            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(cmdText, ref ret.errMsg);
            if (string.IsNullOrEmpty(ret.errMsg))
            {
                // isSuccess is set before the rows are read, because it depends only on the helper
                // reporting no error.
                ret.isSuccess = true;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    MappingPoint item = new MappingPoint();
                    item.MAPPINGCODE = dt.Rows[i]["MAPPINGCODE"].ToString();
                    item.MAPPINGTYPE = dt.Rows[i]["MAPPINGTYPE"].ToString();
                    item.MAPPINGSTATE = dt.Rows[i]["MAPPINGSTATE"].ToString();
                    item.MAPPINGPOSITION = dt.Rows[i]["MAPPINGPOSITION"].ToString();
                    item.IMPORTTIME = dt.Rows[i]["IMPORTTIME"].ToString();
                    item.PUBLISHSTATE = dt.Rows[i]["PUBLISHSTATE"].ToString();
                    item.任务下达时间 = dt.Rows[i]["任务下达时间"].ToString();
                    item.反馈时间 = dt.Rows[i]["反馈时间"].ToString();
                    ret.list.Add(item);
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the open flow steps held by a user at the named nodes, together with each case's
        /// project and survey point data.
        /// </summary>
        public MappingTaskInfoResult GetMappingTask(string userID, string activeName)
        {
            MappingTaskInfoResult result = new MappingTaskInfoResult();

            // Both arguments are required; if either is empty, the method returns 参数错误 without
            // running a query.
            if (string.IsNullOrEmpty(userID) || string.IsNullOrEmpty(activeName))
            {
                result.errMsg = "参数错误";
                return result;
            }
            // activeName is a comma list turned into a quoted IN list: A,B becomes 'A','B', with
            // quotes inside names doubled. A trailing comma adds an empty '' entry.
            string[] actives = activeName.Split(',');
            string actvieCondition = "";
            for (int i = 0; i < actives.Length; i++)
            {
                // The comma goes before every entry except the first, so there is none at either
                // end.
                if (i != 0)
                {
                    actvieCondition += ",";
                }
                
                actvieCondition += string.Format("'{0}'", EscapeSqlText(actives[i]));
            }

            // Rows are limited to steps in FLOWDOINGCASE held by this user (承办人ID) at one of the
            // listed node names, in flows whose 流程状态 is 1. Projects and case links must have
            // EXIST=1, a non-null name, a geometry row and a mapping row for the case. userID goes
            // through ToSqlNumber, so a non-numeric ID matches nothing. Rows are ordered by
            // activity name, then newest acceptance first.
            string cmdText = string.Format(@"select doing.案件编号 as CaseNo,doing.活动ID as ActiveID,doing.活动名称 as ActiveName,doing.流程ID as FlowID,
                                                        doing.流程名称 as FlowName,main.ID as ProjectID,doing.ID0 as StepID,MAPPINGPOSITION as Geometry,MAPPINGSTATE as MappingState,
                                                        main.PROJECTNAME as ProjectName,EASCODE as EasCode,MAPPINGTYPE as MappingType,doing.承办时间 as AcceptTime
                                                        from  CIV_RENTELIN_PROJECT_CASEFLOW caseJoin left join CIV_RENTELIN_PROJECT_MAIN main on caseJoin.ProjectID=main.ID 
                                                        left join (select y1.PROJECTID,STUFF((select ','+y2.名称  from (select y4.名称,y3.PROJECTID,
                                                        y3.UNIT,y3.TYPE from CIV_RENTELIN_PROJECT_CREW y3,FLOW_USERS y4 where y3.USERID=
                                                        y4.用户ID) y2 where y2.PROJECTID=y1.PROJECTID and y2.UNIT='监理单位' for xml path('')),1,1,'') 
                                                        as JL from CIV_RENTELIN_PROJECT_CREW y1 group by y1.PROJECTID) x1 on x1.projectid = main.id
                                                        left join (select h.PROJECTID,STUFF((select ','+x.名称  from (select n.名称,m.PROJECTID,
                                                        m.UNIT,m.TYPE from CIV_RENTELIN_PROJECT_CREW m,FLOW_USERS n where m.USERID=
                                                        n.用户ID) x where x.PROJECTID=h.PROJECTID and x.TYPE like '%项目负责人' for xml path('')),1,1,'') 
                                                        as FZR from CIV_RENTELIN_PROJECT_CREW h group by h.PROJECTID) y1 on y1.projectid = main.id
                                                        left join (select h.PROJECTID,STUFF((select ','+x.名称  from (select n.名称,m.PROJECTID,
                                                        m.UNIT,m.TYPE from CIV_RENTELIN_PROJECT_CREW m,FLOW_USERS n where m.USERID=
                                                        n.用户ID) x where x.PROJECTID=h.PROJECTID and unit = '管道安装施工单位' and x.TYPE = '施工员' for xml path('')),1,1,'') 
                                                        as SGY from CIV_RENTELIN_PROJECT_CREW h group by h.PROJECTID) z1 on z1.projectid = main.id
                                                        , CIV_RENTELIN_PROJECT_GEOM geom
                                                        , FLOWCTRLTBL flow
                                                        , FLOWDOINGCASE doing 
                                                        , FLOWNODE node
                                                        , FLOWCTRLTBL caseInfo
                                                        , LANDFLOWGLOB landNow left join LANDFLOWGLOB landPre on landNow.PRESTEP = landPre.ID0
                                                        , CIV_RENTELIN_PROJECT_MAPPING_INFO map
                                                        where landNow.ID0 = doing.ID0
                                                        and flow.流程ID=node.流程ID and flow.流程状态=1
                                                        and geom.projectid = main.id
                                                        and doing.活动ID = node.活动ID
                                                        and doing.流程ID = caseInfo.流程ID
                                                        and caseJoin.CaseNO = doing.案件编号
                                                        and main.EXIST = 1 and caseJoin.EXIST=1
                                                        and main.PROJECTNAME is not null
                                                        and map.CASENO=doing.案件编号
                                                        and doing.承办人ID={0}
                                                        and node.节点名称 in ({1}) order by activeName asc,AcceptTime desc", ToSqlNumber(userID), actvieCondition);
            
            
            // The helper fills result.errMsg through the ref argument when the query fails.
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(cmdText,  ref result.errMsg);
            if (string.IsNullOrEmpty(result.errMsg))
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    MappingTaskInfo item = new MappingTaskInfo();
                    item.CaseNo = dt.Rows[i]["CaseNo"].ToString();
                    item.ActiveID = dt.Rows[i]["ActiveID"].ToString();
                    item.ActiveName = dt.Rows[i]["ActiveName"].ToString();
                    item.FlowID = dt.Rows[i]["FlowID"].ToString();
                    item.FlowName = dt.Rows[i]["FlowName"].ToString();
                    item.ProjectID = dt.Rows[i]["ProjectID"].ToString();
                    item.StepID = dt.Rows[i]["StepID"].ToString();
                    item.ProjectName = dt.Rows[i]["ProjectName"].ToString();
                    item.EasCode = dt.Rows[i]["EasCode"].ToString();
                    item.AcceptTime = dt.Rows[i]["AcceptTime"].ToString();
                    item.MappingType = dt.Rows[i]["MappingType"].ToString();
                    item.Geometry = dt.Rows[i]["Geometry"].ToString();
                    item.MappingState = dt.Rows[i]["MappingState"].ToString();



                    result.list.Add(item);
                }
                // isSuccess is set after the loop only when no error was reported, so an empty
                // list with isSuccess true means the user holds no matching steps.
                result.isSuccess = true;
            }

            return result;
        }

        #endregion


    }

}
