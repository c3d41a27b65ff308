/*
 * Exposes the project, construction, scrap, statistics, map-export, GIS-audit and map-mark
 * operations of IREST as thin WCF service methods. Almost every method creates a fresh helper
 * (ProManageOper, StatisticaOper, AuditAttrOper, MarkOper and others) and forwards its arguments
 * by position. Where it builds a reply, it copies the helper's out statusCode and errMsg into a
 * Status, or into the say part of a Results envelope whose getMe holds the data. Form-post
 * variants decode the request body as a query string and call the matching GET method, so both
 * entry points share one path. Export and ExportDynamicAnnotation are the only methods with logic
 * of their own: they rewrite the layer definition, apply per-user map regions, normalise the image
 * format and wrap the map server's bytes in a response stream. The only state shared between
 * requests is the static NoDynamicAnnotation flag, loaded once from the data dictionary.
 */
using CityServer.DataTypes;
using CityServer.FenlaVo.DAL;
using CityServer.FenlaVo.Model;
using CityServer.Lawer;
using CityServer.LogManager;
using CityServer.MapServer;
using CityServer.MapServer.MapService;
using CityServer.MapServer.supportClasses;
using CityServer.OperationalAnalysis;
using MelveTec.Security.Util;
using MapServer;
using Newtonsoft.Json;
using NPOI.SS.Formula.Functions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Security.Policy;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using YSSL;

namespace CityServer.FenlaVo
{
    /// <summary>
    /// Holds no instance fields, so no state survives from one operation to the next; each method
    /// builds its own helper object and drops it on return.
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// Reads one dictionary value by node name, limited to the children of a parent node that a
        /// nested select finds in the same table. Static field initializers run in textual order,
        /// so this field must stay above NoDynamicAnnotation, which reads it. If it were moved
        /// below, that initializer would see null.
        /// </summary>
        static string sql = @"SELECT [NODEVALUE] from [SYSDATADICTIONARY] where [NODENAME]='NoDynamicAnnotation'
                              and PARENTID = (select nodeID FROM [SYSDATADICTIONARY]
                              where nodename = '通用配置')";
        /// <summary>
        /// Evaluated once, when REST is first touched, and never refreshed, so a change to the
        /// dictionary row takes effect only after the application domain restarts. DBTool.ToInt
        /// turns the scalar into an int; only the value 1 has an effect, in
        /// ExportDynamicAnnotation. If this query throws, the runtime raises a
        /// TypeInitializationException and every later use of REST fails the same way.
        /// </summary>
        static int NoDynamicAnnotation = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));

        /// <summary>
        /// Connectivity probe: runs one fixed query against FLOW_USERS and returns either the first
        /// value found or the error text.
        /// </summary>
        public string test()
        {
            string msg = "";
            // This local sql hides the static field of the same name; the static dictionary query
            // is not touched here.
            string sql = "select top 1 名称 from FLOW_USERS";
            // This ExecuteScalar overload reports failures through msg, which is why msg is
            // checked before res is used.
            string res = DBTool.ToString(CityServer.Lawer.DataBaseHelper.ExecuteScalar(sql, out msg));
            // A non-empty msg wins: the caller then receives the error text in place of the
            // queried value, as the same string type, so the two cannot be told apart by type.
            if (msg != "")
                return msg;
            else
                return res;
        }

        #region 工程操作
        /// <summary>
        /// Paged project list. All filtering, sorting and paging happen in
        /// ProManageOper.GetProData; this method only packs the returned list, the total count and
        /// the status into one Results envelope.
        /// </summary>
        public Results<ProInfoData> GetProData(string proNode, string proStatus, string proName, string userName, string isCheck, string dateStart, string dateEnd, string creater, string region, string orderField, string isDesc, int pageIndex, int pageSize, string proType, string proClient, string isDesignChange, string projectSource, int isCAD, string measureUnit, string supervisorUnit, string installBuilUnit, string isMeasureReview)
        {
            // The callee fills this with the unpaged total, so a client can compute the page
            // count; for example, 45 matches with pageSize 20 means 3 pages while getMe holds at
            // most 20 rows.
            int totalRcdNum = 0;
            // The callee must assign every out argument, so these starting values never reach the
            // caller; the statusCode and errMsg returned are always the ones ProManageOper set.
            string statusCode = "0000";
            string errMsg = "";
            Results<ProInfoData> result = new Results<ProInfoData>();
            ProManageOper po = new ProManageOper();
            // Argument order must match ProManageOper.GetProData exactly. Nearly all parameters
            // are strings, so swapping two of them still compiles and silently filters on the
            // wrong field.
            result.getMe = po.GetProData(proNode, proStatus, proName, userName, isCheck,
                                            dateStart, dateEnd, creater, region, orderField,
                                            isDesc, pageIndex, pageSize, proType, proClient, isDesignChange, projectSource, isCAD, measureUnit, supervisorUnit, installBuilUnit, isMeasureReview, out totalRcdNum, out statusCode, out errMsg);
            result.totalRcdNum = totalRcdNum;
            // say carries the status half of the envelope and getMe the data half. Both are set on
            // every call, so a client must read statusCode before it trusts getMe.
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Creates a project. The code that ProManageOper generates comes back through proCode and
        /// is returned in status.info, which is the only place the caller learns the new key.
        /// </summary>
        public Status AddProtData(string proName, string region, string creater, string createDate, string station, string planner, string proType, string projectClient, string entrustContacts, string parentCode, string projectSource, string associatedNumber, string addNotes)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            string proCode = "";
            ProManageOper po = new ProManageOper();
            po.AddProtData(proName, region, creater, createDate, station,
                planner, proType, projectClient, entrustContacts, parentCode, projectSource, associatedNumber, addNotes, out proCode, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            // info carries the new project code, so it is meaningful only when statusCode reports
            // success.
            status.info = proCode;
            return status;
        }

        /// <summary>
        /// Deletes the project named by proCode; proName, proDeleter and proNode are forwarded
        /// unchanged for the callee's own use.
        /// </summary>
        public Status DeleteProData(string proCode, string proName, string proDeleter, string proNode)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.DeleteProData(proCode, proName, proDeleter, proNode, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Updates project attributes by proCode. Unlike AddProtData it returns no info, because
        /// the caller already holds the key.
        /// </summary>
        public Status EditProtData(string proCode, string proName, string region, string creater, string createDate, string planner, string proType, string projectClient, string entrustContacts, string parentCode, string associatedNumber, string addNotes)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.EditProtData(proCode, proName, region, creater, createDate, planner, proType, projectClient, entrustContacts, parentCode, associatedNumber, addNotes, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Moves a project from proNode towards toProStatus, passing along the opinion, an
        /// attachment fileUrl and the submitter; the transition rules live in
        /// ProManageOper.ChangeProState.
        /// </summary>
        public Status ChangeProState(string proNode, string toProStatus, string proCode, string auditor, string opinion, string fileUrl, string submitter)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.ChangeProState(proNode, toProStatus, proCode, auditor, opinion, fileUrl, submitter, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Records one review step for a project. isReview and isWholeReview are the only ints, so
        /// the long run of string arguments on either side of them depends entirely on position;
        /// check every call site when the callee's signature changes.
        /// </summary>
        public Status ProCheck(string proNode, string toProStatus, string proCode, string opinion, string state, string id, string actualAuditor, string auditoDate, string operation, int isReview, string comReviewStatus, string comReviewOption, string buildCompleteder, string transferToReview, string buildToCompleteReviewer, string buildToCompleteStatus, string manageToCompleteReviewer, string manageToCompleteStatus, int isWholeReview, string buildToCompleteOpinion, string manageToCompleteOpinion)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.ProCheck(proNode, toProStatus, proCode, opinion, state, id,
                        actualAuditor, auditoDate, operation, isReview,
                        comReviewStatus, comReviewOption, buildCompleteder, transferToReview, buildToCompleteReviewer,
                        buildToCompleteStatus, manageToCompleteReviewer, manageToCompleteStatus, isWholeReview,
                        buildToCompleteOpinion, manageToCompleteOpinion, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        #endregion

        #region 工程处理
        /// <summary>
        /// Bulk insert of pipe points and lines. The whole list goes to ProManageOper in one call,
        /// so success or failure is reported once for the batch, not per item.
        /// </summary>
        public Status AddPointLineData(List<PipeData> items)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.AddPointLineData(items, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Removes one pipe feature; geomType tells the callee which kind of geometry pipeCode
        /// names within proCode.
        /// </summary>
        public Status DelPointLineData(string proCode, string pipeCode, string geomType)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.DelPointLineData(proCode, pipeCode, geomType, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        /// <summary>
        /// Moves points as one batch; the MovePipeModel list is handed over unchanged and one
        /// status covers all items.
        /// </summary>
        public Status movePoint(List<MovePipeModel> items)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.movePoint(items, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Stores a region geometry for a project. The geometry stays a plain string here; only
        /// ProManageOper interprets it, together with geomType.
        /// </summary>
        public Status AddRegion(string proCode, string geomType, string geometry)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.AddRegion(proCode, geomType, geometry, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }


        /// <summary>
        /// Returns a project's pipe features for map display in the same Results envelope as the
        /// list queries, but totalRcdNum is not set here.
        /// </summary>
        public Results<PipeModel> GetProMapData(string proCode, string proNode)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<PipeModel> result = new Results<PipeModel>();
            ProManageOper po = new ProManageOper();
            result.getMe = po.GetProMapData(proCode, proNode, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Same shape as GetProMapData, with the extra fileID forwarded to pick the features tied
        /// to one build file.
        /// </summary>
        public Results<PipeModel> GettBuildMapData(string proCode, string proNode, string fileID)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<PipeModel> result = new Results<PipeModel>();
            ProManageOper po = new ProManageOper();
            result.getMe = po.GettBuildMapData(proCode, proNode, fileID, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Edits pipe attributes. fieldNames and fieldValues are forwarded as two separate strings
        /// without any splitting or checking in this class.
        /// </summary>
        public Status EditPipeAttData(string proCode, string pipeCode, string geomType, string fieldNames, string fieldValues, string remarks)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.EditPipeAttData(proCode, pipeCode, geomType, fieldNames, fieldValues, remarks, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Form-post twin of EditPipeAttData for payloads too long for a query string. It decodes
        /// the body and calls the GET method, so both entry points return the same Status for the
        /// same input.
        /// </summary>
        public Status EditPipeAttDataPost(Stream requestStream)
        {
            // Encoding.Default is the machine's ANSI code page, so unescaped non-ASCII bytes in
            // the body are read with that code page before parsing. Disposing the reader also
            // closes requestStream.
            using (StreamReader reader = new StreamReader(requestStream, System.Text.Encoding.Default))
            {
                // Parses the body as form data: for example, "proCode=P1&remarks=a%20b" gives
                // proCode "P1" and remarks "a b". A key that is absent comes back as null, not as
                // an empty string.
                System.Collections.Specialized.NameValueCollection nameValueCollection = HttpUtility.ParseQueryString(reader.ReadToEnd());

                // Delegating here keeps validation and the status envelope in one place; a null
                // field is forwarded as null.
                return EditPipeAttData(nameValueCollection["proCode"], nameValueCollection["pipeCode"], nameValueCollection["geomType"],
                nameValueCollection["fieldNames"], nameValueCollection["fieldValues"], nameValueCollection["remarks"]);
            }

        }

        /// <summary>
        /// Fetches a project's submission information at the given node, wrapped in a Results
        /// envelope without a total count.
        /// </summary>
        public Results<ProSubmitModel> GetProSubmitInfo(string proCode, string proNode)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<ProSubmitModel> result = new Results<ProSubmitModel>();
            ProManageOper po = new ProManageOper();
            result.getMe = po.GetProSubmitInfo(proCode, proNode, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Publishes project drawing data to the map service named by mapServerName, netName, ip
        /// and port on behalf of userId.
        /// </summary>
        public Status DrawData2Gis(string userId, string mapServerName, string netName, string proCode, string ip, string port)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.DrawData2Gis(userId, mapServerName, netName, proCode, ip, port, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Variant of DrawData2Gis that takes only proCode; ProManageOper.IISDrawData2Gis picks the
        /// target itself.
        /// </summary>
        public Status IISDrawData2Gis(string proCode)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.IISDrawData2Gis(proCode, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        #endregion

        #region 工程文件
        /// <summary>
        /// Lists a project's files; isCAD and isSurvey are int switches forwarded to the callee to
        /// choose which files are returned.
        /// </summary>
        public Results<ProFileModel> GetProFileData(string proCode, string proNode, int isCAD, int isSurvey)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<ProFileModel> result = new Results<ProFileModel>();
            ProManageOper po = new ProManageOper();
            result.getMe = po.GetProFileData(proCode, proNode, isCAD, isSurvey, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Lists build-stage files, filtered by user, project, node, date range, type and isReview,
        /// all applied by the callee.
        /// </summary>
        public Results<BuildFileModel> GetBuildFileData(string userName, string proCode, string proNode, string dateStart, string dateEnd, string type, int isReview)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<BuildFileModel> result = new Results<BuildFileModel>();
            ProManageOper po = new ProManageOper();
            result.getMe = po.GetBuildFileData(userName, proCode, proNode, dateStart, dateEnd, type, isReview, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Records a review decision on one build file. As in ProCheck, isReview is the only int
        /// among many strings, so the other arguments rely on position.
        /// </summary>
        public Status BuilStageCheck(string fileID, string auditoType, string auditor, string state, string operation, string totalAuditor, string manageReviewOpinions,
                                     string manageReviewer, string buildReviewOpinions, string buildReviewer, int isReview, string reviewCheck, string proCode)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.BuilStageCheck(fileID, auditoType, auditor, state, operation, totalAuditor, manageReviewOpinions, manageReviewer, buildReviewOpinions, buildReviewer, isReview, reviewCheck, proCode, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Returns the callee's list directly, with no Status envelope, so the client gets no
        /// statusCode from this operation.
        /// </summary>
        public List<string> queryInstall(string company)
        {
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new  ProManageOper();
            return po.queryInstall(company);
        }

        /// <summary>
        /// Registers an uploaded project file; ProManageOper reports a value back through info,
        /// which is returned in status.info.
        /// </summary>
        public Status AddProFileData(string proCode, string uploader, string uploadDate, string fileUrl, string proNode, int isCAD, string resultType,string pipeLength,int isSurvey)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            string info = "";
            ProManageOper po = new ProManageOper();
            po.AddProFileData(proCode, uploader, uploadDate, fileUrl, proNode, isCAD, resultType, pipeLength, isSurvey, out info, out statusCode, out errMsg);
            status.info = info;
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Registers build-stage files (pFileUrl, lFileUrl and pictureUrl) with pipeLength and
        /// sectionName; the callee's info output is returned in status.info.
        /// </summary>
        public Status AddBuildFileData(string proCode, string uploader, string uploadDate, string pFileUrl, string lFileUrl, string pictureUrl, string proNode, string pipeLength, string sectionName)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            string info = "";
            ProManageOper po = new ProManageOper();
            po.AddBuildFileData(proCode, uploader, uploadDate, pFileUrl, lFileUrl, pictureUrl, proNode, pipeLength,sectionName,  out info, out statusCode, out errMsg);
            status.info = info;
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        // 施工管理 施工文件中管段名的编辑
        public Status AddSectionName(string sectionName, string fileID) {
            // Sets the section name on the build file named by fileID and reports only status.
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.AddSectionName(sectionName, fileID, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;        
        }
        
        /// <summary>
        /// Replaces the file URLs of an existing build file and records who changed it and when.
        /// </summary>
        public Status EditBuildFileData(string proCode, string proNode, string fileID, string reviser, string reviseDate, string pFileUrl, string lFileUrl)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            string info = "";
            ProManageOper po = new ProManageOper();
            po.EditBuildFileData(proCode, proNode, fileID, reviser, reviseDate, pFileUrl, lFileUrl, out statusCode, out errMsg);
            // info echoes the fileID the caller sent, not a value produced by the edit, and it is
            // set whether or not the edit succeeded.
            status.info = fileID;
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Starts a review of a build file; auditInitiationTime travels as a string and is not
        /// parsed here.
        /// </summary>
        public Status BuildFileCheck(string proCode, string fileID, string auditoType, string initiatingAuditor, string auditInitiationTime)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            string info = "";
            ProManageOper po = new ProManageOper();
            po.BuildFileCheck(proCode, fileID, auditoType, initiatingAuditor, auditInitiationTime, out statusCode, out errMsg);
            // Echoes the caller's fileID in the same way as EditBuildFileData.
            status.info = fileID;
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Deletes a project file; isCAD tells the callee what kind of file fielID names.
        /// </summary>
        public Status DeleteProFile(string fielID, int isCAD)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.DeleteProFile(fielID, isCAD, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Deletes one build file of a project at the given node.
        /// </summary>
        public Status DeleteBuildFile(string proCode, string proNode, string fileID)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.DeleteBuildFile(proCode, proNode, fileID, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        #endregion

        #region 工程明细
        /// <summary>
        /// Lists projects for the plan-to-GIS view, filtered by name, people, region and date
        /// range. There is no paging, so totalRcdNum is left unset.
        /// </summary>
        public Results<ProInfoData> GetPlanToGisData(string proName, string creater, string planner, string region, string dateStart, string dateEnd)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<ProInfoData> result = new Results<ProInfoData>();
            ProManageOper po = new ProManageOper();
            result.getMe = po.GetPlanToGisData(proName, creater, planner, region, dateStart, dateEnd, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Changes a project's state for editing; the target state is chosen inside
        /// ProManageOper.ProChangeStateEdit from proCode alone.
        /// </summary>
        public Status ProChangeStateEdit(string proCode)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.ProChangeStateEdit(proCode, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
        #endregion

        #region 同步专题系统
        /// <summary>
        /// Hands the detail payload to GroupsAndUsersOper and returns its string reply unchanged;
        /// no Status envelope is built.
        /// </summary>
        public string SyncCompanyGroupsAndUsers(string detail)
        {
            GroupsAndUsersOper bgd = new GroupsAndUsersOper();
            return bgd.SyncCompanyGroupsAndUsers(detail);
        }
        #endregion
        #region 施工记录

        /// <summary>
        /// Paged construction-record query. Unlike GetProData, the paging values arrive as strings
        /// and are parsed here before the call.
        /// </summary>
        public Results<ProParameter> GetProParameter(string pageSize, string pageIndex, string sortFields, string direction, string projectName,
            string projectStage, string region, string planStart, string planEnd, string designStart, string designEnd, string completionStart, 
            string completionEnd, string Planner, string PlanningAuditor, string Designer, string DesignReviewer, string builder, string ConstructionAuditor)
        {
            int iTotalRecords = 0;
            string statusCode = "0000";
            string errMsg = "";
            int rows = 0;
            int page = 0;
            // int.TryParse sets 0 on failure, so a missing or malformed value such as "" or "abc"
            // becomes 0 and the callee receives 0 rather than an error.
            int.TryParse(pageIndex, out page);
            int.TryParse(pageSize, out rows);
            Results<ProParameter> result = new Results<ProParameter>();
            ProManageOper po = new ProManageOper();
            // The callee takes rows (from pageSize) before page (from pageIndex), the same order
            // as this method's own parameters.
            result.getMe = po.GetProParameter(rows, page, sortFields, direction, projectName, projectStage, region, planStart, planEnd,
                designStart, designEnd, completionStart, completionEnd, Planner, PlanningAuditor, Designer, DesignReviewer, builder, ConstructionAuditor, out iTotalRecords, out statusCode, out errMsg);
            result.totalRcdNum = iTotalRecords;
            // currentPageIndex echoes the parsed page, so a client that sent "abc" sees 0 and can
            // tell which page was actually applied.
            result.currentPageIndex = page;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Updates a project's construction details. Every value, including majorRepairNum and
        /// entrustingDate, travels as a string and is converted, where needed, inside
        /// ProManageOper.
        /// </summary>
        public Status EditBuilData(string proCode, string builState, string builManage, string builCompany, string installBuilCompany, string constructor,
                                string builContact, string builRemarks, string measure, string supervisor, string engineerConstruction,
                                string majorRepairNum, string entrustingDate, string engineeringStatus)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.EditBuilData(proCode, builState, builManage, builCompany, installBuilCompany, constructor,
                                builContact, builRemarks, measure, supervisor, engineerConstruction,
                                majorRepairNum, entrustingDate, engineeringStatus, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        #endregion

        #region 报废管线
        /// <summary>
        /// Lists the scrapped pipe records of one project.
        /// </summary>
        public Results<ProScrapModel> GetProScrapData(string proCode)
        {
            string statusCode = "0000";
            string errMsg = "";
            Results<ProScrapModel> result = new Results<ProScrapModel>();
            ProManageOper po = new ProManageOper();
            result.getMe = po.GetProScrapData(proCode, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Records scrapped GIS features. oIDs, gisCodes, geometrys and distances are each one
        /// string, forwarded unsplit; this method does not check them against each other.
        /// </summary>
        public Status AddProScrapData(string layerID, string layerName, string oIDs, string gisCodes, string geomType, string geometrys, string IsDigOut, string ProjectCode, string distances)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.AddProScrapData(layerID, layerName, oIDs, gisCodes, geomType, geometrys, IsDigOut, ProjectCode, distances, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Body-bound twin of AddProScrapData: the framework deserializes the request into
        /// PScrapModel and its fields are passed by position. A null model throws on the first
        /// member access.
        /// </summary>
        public Status AddProScrapDataPost(PScrapModel requestStream)
        {
            return AddProScrapData(requestStream.layerID, requestStream.layerName, requestStream.oIDs, requestStream.gisCodes, requestStream.geomType, requestStream.geometrys, requestStream.IsDigOut, requestStream.ProjectCode, requestStream.distances);
        }

        /// <summary>
        /// Sets one attribute value on every scrap record listed in IDs; IDs is passed through as a
        /// single string.
        /// </summary>
        public Status BatchEditScrapAttrValue(string IDs, string attrValue)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.BatchEditScrapAttrValue(IDs, attrValue, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Form-post twin of BatchEditScrapAttrValue; it decodes the body the same way as
        /// EditPipeAttDataPost, so a missing key arrives as null.
        /// </summary>
        public Status BatchEditScrapAttrValuePost(Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, System.Text.Encoding.Default))
            {
                System.Collections.Specialized.NameValueCollection nameValueCollection = HttpUtility.ParseQueryString(reader.ReadToEnd());

                return BatchEditScrapAttrValue(nameValueCollection["IDs"], nameValueCollection["attrValue"]);
            }
        }

        /// <summary>
        /// Deletes the scrap records listed in IDs and reports one status for the whole batch.
        /// </summary>
        public Status BatchDeleteScrapData(string IDs)
        {
            Status status = new Status();
            string statusCode = "0000";
            string errMsg = "";
            ProManageOper po = new ProManageOper();
            po.BatchDeleteScrapData(IDs, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Form-post twin of BatchDeleteScrapData, with the same body decoding.
        /// </summary>
        public Status BatchDeleteScrapDataPost(Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, System.Text.Encoding.Default))
            {
                System.Collections.Specialized.NameValueCollection nameValueCollection = HttpUtility.ParseQueryString(reader.ReadToEnd());

                return BatchDeleteScrapData(nameValueCollection["IDs"]);
            }
        }

        #endregion
        #region 运营
        #region 工程数据
        /// <summary>
        /// Returns the callee's Results unchanged; paging and sort values arrive as strings and are
        /// forwarded without parsing in this class.
        /// </summary>
        public Results<PlanProjectData> GetPlanProjectList(string areaName, string createTime, string planMan, string auditor, string createMan, string state, string info, string pageIndex, string pageSize, string sortFields, string direction, string cycle)
        {
            ProManageOper manageOper = new ProManageOper();
            return manageOper.GetPlanProjectList(areaName, createTime, planMan, auditor, createMan, state, info, pageIndex, pageSize, sortFields, direction, cycle);
        }

        /// <summary>
        /// Returns the callee's string unchanged. Nothing is cached in this class, so every request
        /// repeats the work.
        /// </summary>
        public string GetSelectValueOfPlanProject()
        {
            ProManageOper manageOper = new ProManageOper();
            return manageOper.GetSelectValueOfPlanProject();
        }

        /// <summary>
        /// Takes the plan-list filters without paging, sorting or cycle, so the counts cover every
        /// matching project, not one page.
        /// </summary>
        public string GetCountNumOfStateType(string areaName, string createTime, string planMan, string auditor, string createMan, string state, string info)
        {
            ProManageOper manageOper = new ProManageOper();
            return manageOper.GetCountNumOfStateType(areaName, createTime, planMan, auditor, createMan, state, info);
        }

        /// <summary>
        /// Build-project list in the same pattern: strings in, the callee's Results envelope out.
        /// </summary>
        public Results<BuildProjectData> GetBuildProjectList(string areaName, string createTime, string measurementUnit, string supervisionUnit, string info, string pageIndex, string pageSize, string sortFields, string direction)
        {
            ProManageOper manageOper = new ProManageOper();
            return manageOper.GetBuildProjectList(areaName, createTime, measurementUnit, supervisionUnit, info, pageIndex, pageSize, sortFields, direction);
        }

        /// <summary>
        /// Companion to GetBuildProjectList; returns the callee's string.
        /// </summary>
        public string GetSelectValueOfBuildProject()
        {
            ProManageOper manageOper = new ProManageOper();
            return manageOper.GetSelectValueOfBuildProject();
        }

        /// <summary>
        /// Counts under the build-list filters, without paging or sorting.
        /// </summary>
        public string GetCountNumOfBuildStateType(string areaName, string createTime, string measurementUnit, string supervisionUnit, string info)
        {
            ProManageOper manageOper = new ProManageOper();
            return manageOper.GetCountNumOfBuildStateType(areaName, createTime, measurementUnit, supervisionUnit, info);
        }

        /// <summary>
        /// Completed-project list; it adds completeAuditor to the filters of the build list.
        /// </summary>
        public Results<CompletedProjectData> GetCompletedProjectList(string areaName, string createTime, string measurementUnit, string supervisionUnit, string completeAuditor, string info, string pageIndex, string pageSize, string sortFields, string direction)
        {
            ProManageOper manageOper = new ProManageOper();
            return manageOper.GetCompletedProjectList(areaName, createTime, measurementUnit, supervisionUnit, completeAuditor, info, pageIndex, pageSize, sortFields, direction);
        }

        /// <summary>
        /// Companion to GetCompletedProjectList; returns the callee's string.
        /// </summary>
        public string GetSelectValueOfCompletedProject()
        {
            ProManageOper manageOper = new ProManageOper();
            return manageOper.GetSelectValueOfCompletedProject();
        }

        /// <summary>
        /// Counts under the completed-list filters, without paging or sorting.
        /// </summary>
        public string GetCountNumOfCompletedStateType(string areaName, string createTime, string measurementUnit, string supervisionUnit, string completeAuditor, string info)
        {
            ProManageOper manageOper = new ProManageOper();
            return manageOper.GetCountNumOfCompletedStateType(areaName, createTime, measurementUnit, supervisionUnit, completeAuditor, info);
        }
        #endregion

        #region 设计管理
        /// <summary>
        /// Design project list; wtf and type are forwarded as filters alongside the area, time and
        /// text filters.
        /// </summary>
        public Results<DesignProjectData> GetDesignProjectList(string areaName, string createTime, string wtf, string type, string info, string pageIndex, string pageSize, string sortFields, string direction)
        {
            ProManageOper manageOper = new ProManageOper();
            return manageOper.GetDesignProjectList(areaName, createTime, wtf, type, info, pageIndex, pageSize, sortFields, direction);
        }

        /// <summary>
        /// Unlike the other GetSelectValueOf methods, this one takes a name and returns a list
        /// instead of a string.
        /// </summary>
        public List<string> GetSelectValueOfDesignProject(string name)
        {
            ProManageOper manageOper = new ProManageOper();
            return manageOper.GetSelectValueOfDesignProject(name);
        }

        /// <summary>
        /// Returns a typed DesignStatusNum rather than the string counts the other project views
        /// use.
        /// </summary>
        public DesignStatusNum GetCountNumOfDesignStateType(string areaName, string createTime, string wtf, string type, string info)
        {
            ProManageOper manageOper = new ProManageOper();
            return manageOper.GetCountNumOfDesignStateType(areaName, createTime, wtf, type, info);
        }
        #endregion
        #region 生命周期
        /// <summary>
        /// Life-cycle statistics from StatisticaOper; status is passed through without
        /// interpretation.
        /// </summary>
        public LifeCycleResModal GetLifeCycleData(string status)
        {
            StatisticaOper oper = new StatisticaOper();
            return oper.GetLifeCycleData(status);
        }

        /// <summary>
        /// Builds an export of life-cycle statistics for a time range; statisticsType and
        /// timeDimension are forwarded without validation.
        /// </summary>
        public ExportResult LifeCycleDataExport(string startTime, string endTime, string statisticsType, string timeDimension)
        {
            StatisticaOper oper = new StatisticaOper();
            return oper.LifeCycleDataExport(startTime, endTime, statisticsType, timeDimension);
        }
        #endregion
        #region 阶段数量统计
        /// <summary>
        /// Stage counts for a time window; the time strings are not parsed in this class.
        /// </summary>
        public StageQuantityResModal GetStageQuantity(string status, string startTime, string endTime)
        {
            StatisticaOper oper = new StatisticaOper();
            return oper.GetStageQuantity(status, startTime, endTime);
        }
        #endregion
        #region 地图导出
        /// <summary>
        /// Renders a map image. A fixed layer filter is applied first, then a per-user region
        /// filter when enabled. A request that carries annotation, by parameter or header, is
        /// handed to ExportDynamicAnnotation; any other request gets its image from
        /// MapServerClient.GetMap.
        /// </summary>
        public Stream Export(string mapServerName, string f, string bbox, string size, string dpi, string imageSR,
                         string bboxSR, string format, string layerDefs, string layers, string transparent,
                         string time, string layerTimeOptions, string dynamicLayers, string gdbVersion,
                         string mapScale, string annotation, string disableCache, string token)
        {
            // The header lets a client ask for annotation without changing the query string;
            // either source triggers the branch below.
            String annoHeader = WebOperationContext.Current.IncomingRequest.Headers["X-Map-Annotation"];
            // Every export starts from this fixed definition expression. The layerDefs sent in the
            // request is replaced, not combined.
            layerDefs = "设计状态='设计中'";
            // Region filtering needs both the global switch and a token; an empty or whitespace
            // token skips it, and the fixed expression is used alone.
            if (MapRegionManager.IsMapRegionEnable && !string.IsNullOrWhiteSpace(token))
            {
                // Looks up the region assigned to this token on this map service; an empty result
                // means no region restriction.
                var mapRegionId = MapRegionManager.GetUserMapRegion(token, mapServerName);

                if (!string.IsNullOrWhiteSpace(mapRegionId))
                {
                    // AppendRegionLayerDef receives the current expression and the requested
                    // layers and returns the expression sent on, so the fixed filter is its
                    // starting point.
                    layerDefs = MapRegionManager.AppendRegionLayerDef(mapServerName, mapRegionId, layerDefs, layers);
                }
            }
            // Annotation takes priority over a plain export: any non-empty value, even "false", in
            // either the parameter or the header takes this branch.
            if (!String.IsNullOrEmpty(annotation) || !String.IsNullOrEmpty(annoHeader))
            {
                // dpi is forced to "96", and the already filtered layerDefs is forwarded, so
                // annotation images carry the same region restriction as plain ones.
                return ExportDynamicAnnotation(mapServerName, f, bbox, size, "96", imageSR,
                        bboxSR, format, layerDefs, transparent, time, layerTimeOptions, layers, gdbVersion, mapScale);
            }

            // The client is created per request for mapServerName and the caller's IP from
            // ClientInfo.GetClientIP.
            CityServer.Lawer.GISServerK9.MapServerClient stub = new Lawer.GISServerK9.MapServerClient(mapServerName, ClientInfo.GetClientIP());
            // bbox and size are turned into an extent and pixel dimensions; their accepted formats
            // are defined by Extent and ScreenSize.
            Extent ext = Extent.fromBoundingBox(bbox);
            ScreenSize screenSize = ScreenSize.fromString(size);
            // Format rules: blank means PNG. "GIF" anywhere, in any case, gives GIF; otherwise
            // "JPG" or "JPEG" gives JPG; anything else, such as "png8" or "bmp", becomes PNG. The
            // GIF test runs first, so "gifjpg" becomes GIF.
            if (String.IsNullOrEmpty(format))
            {
                format = "PNG";
            }
            if (format.ToUpper().IndexOf("GIF") != -1)
            {
                // The response content type is set in the same branch as the normalised format, so
                // the declared MIME type always matches the format requested from the server.
                WebOperationContext.Current.OutgoingResponse.ContentType = "image/gif";
                format = "GIF";
            }
            else
            {
                if (format.ToUpper().IndexOf("JPG") != -1 || format.ToUpper().IndexOf("JPEG") != -1)
                {
                    WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
                    format = "JPG";
                }
                else
                {
                    WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
                    format = "PNG";
                }
            }

            // dpi is fixed at 96. transparent maps to 1 only for exactly lowercase "true", so
            // "True" or "1" give 0. disableCache is passed through unchanged.
            byte[] map_bytes = stub.GetMap(mapServerName, ext.xmin, ext.ymin, ext.xmax, ext.ymax, screenSize.width, screenSize.height,
                                                   1, layers, transparent == "true" ? 1 : 0, 96, format, layerDefs, disableCache);

            // A reply shorter than 10 bytes is treated as no image: a 4-byte reply, like a null
            // one, makes the method return null instead of a stream.
            if (map_bytes == null || map_bytes.Length < 10)
            {
                return null;
            }

            // The MemoryStream wraps the array at position 0, so the framework streams the whole
            // image; Flush has no effect on a MemoryStream.
            Stream ms = new MemoryStream(map_bytes);
            ms.Flush();
            return ms;
        }

        /// <summary>
        /// Annotation counterpart of Export, reached from Export's annotation branch or called
        /// directly. It repeats the format rules and calls GetDynamicAnnotationMap, which takes no
        /// cache flag. 96 is sent as the dpi whatever the dpi argument holds.
        /// </summary>
        public Stream ExportDynamicAnnotation(string mapServerName, string f, string bbox, string size, string dpi, string imageSR,
                     string bboxSR, string format, string layerDefs, string transparent,
                     string time, string layerTimeOptions, string layers, string gdbVersion,
                     string mapScale)
        {

            // Global switch: when the dictionary value loaded at startup is 1, the method returns
            // null at once, before any header or parameter is read. This also blanks Export's
            // annotation branch.
            if (1 == NoDynamicAnnotation)
            {
                return null;
            }

            String reqCookie = WebOperationContext.Current.IncomingRequest.Headers["Cookie"];
            // Parsed as in Export. Note that this method takes layers after layerTimeOptions, a
            // different position from Export, which matters for direct callers.
            Extent ext = Extent.fromBoundingBox(bbox);
            ScreenSize screenSize = ScreenSize.fromString(size);
            if (String.IsNullOrEmpty(format))
            {
                format = "PNG";
            }
            // Same format rules as Export (GIF first, then JPG or JPEG, otherwise PNG); the two
            // copies must be changed together to stay consistent.
            if (format.ToUpper().IndexOf("GIF") != -1)
            {
                WebOperationContext.Current.OutgoingResponse.ContentType = "image/gif";
                format = "GIF";
            }
            else
            {
                if (format.ToUpper().IndexOf("JPG") != -1 || format.ToUpper().IndexOf("JPEG") != -1)
                {
                    WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
                    format = "JPG";
                }
                else
                {
                    WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
                    format = "PNG";
                }
            }


            Lawer.GISServerK9.MapServerClient stub = new Lawer.GISServerK9.MapServerClient(mapServerName, ClientInfo.GetClientIP());
            // transparent again maps only exact "true" to 1. layerDefs is sent as received, so any
            // region filter is whatever the caller passed in.
            byte[] dyn_map_bytes = stub.GetDynamicAnnotationMap(mapServerName, ext.xmin, ext.ymin, ext.xmax, ext.ymax,
                screenSize.width, screenSize.height, 1, layers, transparent == "true" ? 1 : 0, 96, format, layerDefs);


            // Same 10-byte threshold as Export: a null or shorter reply becomes a null stream.
            if (dyn_map_bytes == null || dyn_map_bytes.Length < 10)
            {
                return null;
            }

            // Returned at position 0 so the whole annotation image is read; Flush does nothing
            // here.
            Stream dms = new MemoryStream(dyn_map_bytes);
            dms.Flush();
            return dms;
        }
        #endregion
        #region 运营分析
        /// <summary>
        /// The endpoint name GetTrendData maps to StatisticaOper.GetTrendAnalysis; status is
        /// forwarded unchanged.
        /// </summary>
        public TrendAnalysisResModal GetTrendData(string status)
        {
            StatisticaOper oper = new StatisticaOper();
            return oper.GetTrendAnalysis(status);
        }

        /// <summary>
        /// Area analysis with no parameters; every call builds a fresh StatisticaOper.
        /// </summary>
        public DataForAreaResModal GetAreaAnalyseData()
        {
            StatisticaOper oper = new StatisticaOper();
            return oper.GetAreaAnalyseData();
        }

        /// <summary>
        /// Area overview for the given year; year stays a string in this class.
        /// </summary>
        public DataForAreaOverResModal GetAreaAnalyseOverViewData(string year)
        {
            StatisticaOper oper = new StatisticaOper();
            return oper.GetAreaAnalyseOverViewData(year);
        }
        #endregion
        #endregion

        #region 比例运维
        /// <summary>
        /// Paged scrap project list; the Results envelope comes straight from the callee.
        /// </summary>
        public Results<ScrapProjectData> GetScrapProjectList(string areaName, string createTime, string createMan, string auditor, string info, string pageIndex, string pageSize, string sortFields, string direction)
        {
            ProManageOper manageOper = new ProManageOper();
            return manageOper.GetScrapProjectList(areaName, createTime, createMan, auditor, info, pageIndex, pageSize, sortFields, direction);
        }

        /// <summary>
        /// Summary under the filters of GetScrapProjectList without paging or sorting, returned as
        /// ScrapStates.
        /// </summary>
        public ScrapStates GetScrapSummary(string areaName, string createTime, string createMan, string auditor, string info)
        {
            ProManageOper manageOper = new ProManageOper();
            return manageOper.GetScrapSummary(areaName, createTime, createMan, auditor, info);
        }

        /// <summary>
        /// Returns the callee's string unchanged.
        /// </summary>
        public string GetSelectValueOfScrapProject()
        {
            ProManageOper manageOper = new ProManageOper();
            return manageOper.GetSelectValueOfScrapProject();
        }
        #endregion

        #region 管线点校验
        /// <summary>
        /// Checks a batch of pipe data and returns the callee's errorData directly, with no Status
        /// envelope.
        /// </summary>
        public errorData GisDataCheck(List<PipeData> hisExcelDatas)
        {
            ProManageOper manageOper = new ProManageOper();
            errorData result = manageOper.GisDataCheck(hisExcelDatas);
            return result;
        }
        #endregion

        /// <summary>
        /// Appends a log entry sent by the client. The timestamp is the server's current time, not
        /// a time supplied by the client.
        /// </summary>
        public string AddOperLog(LogModal log)
        {
            string datetimestr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Logger.Append gets the server time, fixed category and method strings, level 1, the
            // text from log.log and the client IP from DBTool. A null log throws when log.log is
            // read.
            Logger.Append(DateTime.Now, "工程操作日志记录", "AddOperLog", 1, "日志", log.log, DBTool.GetClientIP());
            // The reply is always an empty string.
            return "";
        }



        /// <summary>
        /// Triggers flow-node message sending. It takes no input; all selection happens in
        /// MessageSendingOper, which also supplies the status.
        /// </summary>
        public Status FlowNodeSendMessage()
        {
            string statusCode = "0000";
            string errMsg = "";
            Status status = new Status();
            MessageSendingOper msg = new MessageSendingOper();
            msg.FlowNodeSendMessage(out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// Adds an auditor record. statusCode starts empty here rather than "0000", but the callee
        /// overwrites both out values in any case.
        /// </summary>
        public Status AddAuditorRecord(string proCode, string currentNode, string submitter, string operation)
        {
            string statusCode = "";
            string errMsg = "";
            Status status = new Status();
            ProManageOper manage = new ProManageOper();
            manage.AddAuditorRecord(proCode, currentNode, submitter, operation, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        #region 工建获取项目设备数据
        /// <summary>
        /// Returns ProjectDataGisOper's Status directly; status is passed through without
        /// interpretation.
        /// </summary>
        public Status InsertProjcetEauipDataToGis(string status)
        {
            ProjectDataGisOper oper = new ProjectDataGisOper();
            return oper.InsertProjcetEauipDataToGis(status);
        }

        /// <summary>
        /// Update counterpart of InsertProjcetEauipDataToGis, passed through in the same way.
        /// </summary>
        public Status UpdateProjcetEauipDataToGis(string status)
        {
            ProjectDataGisOper oper = new ProjectDataGisOper();
            return oper.UpdateProjcetEauipDataToGis(status);
        }
        #endregion

        #region 工程查询
        /// <summary>
        /// Same envelope as GetProData, but it calls ProManageOper.GetProDatas and has no
        /// isMeasureReview filter.
        /// </summary>
        public Results<ProInfoData> GetProDatas(string proNode, string proStatus, string proName, string userName, string isCheck, string dateStart, string dateEnd, string creater, string region, string orderField, string isDesc, int pageIndex, int pageSize, string proType, string proClient, string isDesignChange, string projectSource, int isCAD, string measureUnit, string supervisorUnit, string installBuilUnit)
        {
            int totalRcdNum = 0;
            string statusCode = "0000";
            string errMsg = "";
            Results<ProInfoData> result = new Results<ProInfoData>();
            ProManageOper po = new ProManageOper();
            result.getMe = po.GetProDatas(proNode, proStatus, proName, userName, isCheck,
                                            dateStart, dateEnd, creater, region, orderField,
                                            isDesc, pageIndex, pageSize, proType, proClient, isDesignChange, projectSource, isCAD, measureUnit, supervisorUnit, installBuilUnit, out totalRcdNum,
                                            out statusCode, out errMsg);
            result.totalRcdNum = totalRcdNum;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }
        #endregion
        #region gis审核集成
        /**
         * 一、地理数据审核相关功能
         */
        

        /**
         * 上报问题
         */
        public Message ReportGeometryErrorByAudit(string mapServerName, string reporter, string auditor, string jhxx, string jhfw,
           string errorDescription, string operAliasName, string chushen, string reporterStation, string eventType,
           string eventSource, string address, string contactNumber, string reporterDepart, string layerIds,
           string objectIds, string reporterName, string auditorName, string tablePrefix, string handleStation)
        {
            // Pass-through: AuditAttrOper builds the complete Message reply, so the body format
            // and status are decided there, not here.
            AuditAttrOper oper = new AuditAttrOper();
            return oper.ReportGeometryErrorByAudit(mapServerName, reporter, auditor, jhxx, jhfw, errorDescription,
                operAliasName, chushen, reporterStation, eventType, eventSource, address,
                contactNumber, reporterDepart, layerIds, objectIds, reporterName, auditorName, tablePrefix, handleStation);
        }

        /// <summary>
        /// POST variant that hands the unread body stream to AuditAttrOper. Unlike the scrap and
        /// pipe posts, no form decoding happens in this class.
        /// </summary>
        public Message ReportGeometryErrorByAuditPost(string mapServerName, Stream requestStream)
        {
            AuditAttrOper oper = new AuditAttrOper();
            return oper.ReportGeometryErrorByAuditPost(mapServerName, requestStream);
        }


        /// <summary>
        /// Passes the attachment stream on unread for record id; the callee is responsible for
        /// reading it.
        /// </summary>
        public Message UploadGeometryErrorAttachment(string mapServerName, string id, Stream stream)
        {
            AuditAttrOper oper = new AuditAttrOper();
            return oper.UploadGeometryErrorAttachment(mapServerName, id, stream);
        }

        /// <summary>
        /// Lists the attachments of record id through the callee's Message.
        /// </summary>
        public Message GetGeometryErrorAttachmentList(string mapServerName, string id)
        {
            AuditAttrOper oper = new AuditAttrOper();
            return oper.GetGeometryErrorAttachmentList(mapServerName, id);
        }

        /// <summary>
        /// Returns the attachment content as a Stream produced by the callee for fileName under
        /// record id.
        /// </summary>
        public Stream GetAttachmentDetail(string mapServerName, string id, string fileName)
        {
            AuditAttrOper oper = new AuditAttrOper();
            return oper.GetAttachmentDetail(mapServerName, id, fileName);
        }
     

        
        /// <summary>
        /// Lists graphic updates for review under the given filters; tablePrefix is forwarded
        /// unchanged with the rest.
        /// </summary>
        public List<AuditDataAttr> GetUpdateGraphForAudit(string mapServerName, string auditor, string reporter, string starttime, string endtime,
            string operAliasName, string reporterDepart, string reporttime, string layerName, string chushen, string eventstate, string eventType, string tablePrefix)
        {
            AuditAttrOper oper = new AuditAttrOper();
            return oper.GetUpdateGraphForAudit(mapServerName, auditor, reporter, starttime, endtime, operAliasName,
                reporterDepart, reporttime, layerName, chushen, eventstate, eventType, tablePrefix);
        }


        /// <summary>
        /// Records an audit decision on an update; gj and auditAfterFileUrl are forwarded together
        /// with the opinion and auditState.
        /// </summary>
        public Message AuditUpdateGraph(string mapServerName, string id, string opinion, string auditState, string gj, string auditAfterFileUrl, string tablePrefix)
        {
            AuditAttrOper oper = new AuditAttrOper();
            return oper.AuditUpdateGraph(mapServerName, id, opinion, auditState, gj, auditAfterFileUrl, tablePrefix);
        }

        /// <summary>
        /// The _chushen variant takes only opinion and auditState, with no gj or file URL.
        /// </summary>
        public Message AuditUpdateGraph_chushen(string mapServerName, string id, string opinion, string auditState, string tablePrefix)
        {
            AuditAttrOper oper = new AuditAttrOper();
            return oper.AuditUpdateGraph_chushen(mapServerName, id, opinion, auditState, tablePrefix);
        }

        /// <summary>
        /// Forwards the before, after and error picture URLs for record id.
        /// </summary>
        public Message sendPic(string mapServerName, string id, string auditBeforeFileUrl, string auditAfterFileUrl, string errorFileUrl, string tablePrefix)
        {
            AuditAttrOper oper = new AuditAttrOper();
            return oper.sendPic(mapServerName, id, auditBeforeFileUrl, auditAfterFileUrl, errorFileUrl, tablePrefix);
        }

        /// <summary>
        /// The endpoint UpdateAtt calls AuditAttrOper.UpdateAttr. objectId is the only int, so the
        /// surrounding string arguments rely on position.
        /// </summary>
        public Message UpdateAtt(string mapServerName, string layerId, int objectId, string fieldNames, string oldValues,
         string newValues, string operName, string reporter, string auditor, string operAliasName,
         string reporterDepart, string identifier, string chushen, string reporterStation, string eventSource)
        {
            AuditAttrOper oper = new AuditAttrOper();
            return oper.UpdateAttr(mapServerName, layerId, objectId, fieldNames, oldValues,
          newValues, operName, reporter, auditor, operAliasName,
          reporterDepart, identifier, chushen, reporterStation, eventSource);
        }

        /// <summary>
        /// Audits an attribute change; here objectId arrives as a string, unlike the int taken by
        /// UpdateAtt.
        /// </summary>
        public Message AuditUpdateAttr(string mapServerName, string layerId, string objectId, string id, string fieldNames,
            string fieldValues, string opinion, string auditState)
        {
            AuditAttrOper oper = new AuditAttrOper();
            return oper.AuditUpdateAttr(mapServerName, layerId, objectId, id, fieldNames, fieldValues, opinion, auditState);
        }
        /**
        *导出统计excel
        */  
        public Message GetErrorStatXls(string mapServerName, string starttime, string endtime, string tablePrefix, string station)
        {
            // Builds the error-statistics spreadsheet through the callee and returns its Message.
            AuditAttrOper oper = new AuditAttrOper();
            return oper.GetErrorStatXls(mapServerName, starttime, endtime, tablePrefix, station);
        }


        //获取面状区域的经纬度四至
        public Message GetAreaRespon(string mapServerName, string rings, string xy)
        {
            // rings and xy are forwarded as strings; the callee computes the result.
            AuditAttrOper oper = new AuditAttrOper();
            return oper.GetAreaRespon(mapServerName, rings, xy);
        }
        /**
        *获取统计数据
        */
        public Message GetErrorStat(string mapServerName, string starttime, string endtime, string tablePrefix, string station)
        {
            // Takes the same filters as GetErrorStatXls but returns the data rather than a file.
            AuditAttrOper oper = new AuditAttrOper();
            return oper.GetErrorStat(mapServerName, starttime, endtime, tablePrefix, station);
        }

        public List<AuditHistoryData> GetAuditHistory(string mapServerName, string operators, string starttime,
            string endtime, string auditState, string reporter, string operAliasName,
            string reporterDepart, string audittime, string auditMan, string layerName, string station,
            string objectId, string eventType, string eventSource, string address, string contactNumber, string gj, string tablePrefix)
        {
            // Audit history query. Its filters match ExportErrorRecordsXls, except that this
            // method takes operators where the export takes auditor.
            AuditAttrOper oper = new AuditAttrOper();
            return oper.GetAuditHistory(mapServerName, operators, starttime, endtime, auditState, reporter, operAliasName,
            reporterDepart, audittime, auditMan, layerName, station, objectId, eventType, eventSource, address, contactNumber, gj, tablePrefix);
        }


        public Message ExportErrorRecordsXls(string mapServerName, string auditor, string starttime,
             string endtime, string auditState, string reporter, string operAliasName,
             string reporterDepart, string audittime, string auditMan, string layerName, string station,
             string objectId, string eventType, string eventSource, string address, string contactNumber, string gj, string tablePrefix)
        {
            // Export over the filter set of GetAuditHistory, with auditor in the first filter
            // slot.
            AuditAttrOper oper = new AuditAttrOper();
            return oper.ExportErrorRecordsXls(mapServerName, auditor, starttime, endtime, auditState, reporter, operAliasName,
           reporterDepart, audittime, auditMan, layerName, station, objectId, eventType, eventSource, address, contactNumber, gj, tablePrefix);
        }



        /*
         * 获取地图标注列表
         */
        public Message GetMapMarkList2(string gonghao, string keyWords, string station, string currentUser, string geometry, string geometryType)
        {
            // Map mark listing; geometry and geometryType are forwarded unparsed with the keyword
            // and station filters.
            MarkOper oper = new MarkOper();
            return oper.GetMapMarkList2(gonghao, keyWords, station, currentUser, geometry, geometryType);
        }

        /*
      *增加地图标注分组
      */
        public Status addGroup(string name)
        {
            // Creates a mark group with the given name and returns the callee's Status.
            MarkOper oper = new MarkOper();
            return oper.addGroup(name);
        }

        /*
        *获取目标标注分组
        */
        public List<group> getGroup()
        {
            // The endpoint getGroup returns the list from MarkOper.getGroups as it is.
            MarkOper oper = new MarkOper();
           return oper.getGroups();
        }

        /*
        *更新分组名称
        */
         public  Status  updateGroupsName(string id,string name)
        {
           // Renames the group id and returns the callee's Status.
           MarkOper oper = new MarkOper();
            return oper.updateGroupsName(id, name);
        }

        /*
        *根据ID删除分组
        */
        public Status deleteGroupsByID(string id)
        {
            // The endpoint deleteGroupsByID calls the singular MarkOper.deleteGroupByID.
            MarkOper oper = new MarkOper();
            return oper.deleteGroupByID(id);
        }
        /*
          *增加地图标注
          */
        public Message AddMapMark2(string gonghao, string markName, string station,string geometry, string geometryType, string symbol, string permission, string groupId)
        {
            // Adds a mark with its geometry, symbol, permission and groupId, all forwarded as
            // strings.
            MarkOper oper = new MarkOper();
            return oper.AddMapMark2(gonghao, markName, station,geometry, geometryType, symbol, permission, groupId);
        }

        public Message AddMapMark2Post(Stream requestStream)
        {
            // POST variant that passes the raw body to MarkOper.AddMapMark2Post without decoding
            // it here.
            MarkOper oper = new MarkOper();
            return oper.AddMapMark2Post(requestStream);
        }

         /*
        * 编辑地图标注
        */
        public Message editMapMark(string id,  string groupId)
        {
            // Moves mark id into groupId.
            MarkOper oper = new MarkOper();
            return oper.editMapMark(id,  groupId);
        }

        public Message editMapMarks(string id, string groupId)
        {
            // editMapMarks takes the same arguments as editMapMark but calls a different MarkOper
            // method.
            MarkOper oper = new MarkOper();
            return oper.editMapMarks(id, groupId);
        }

        public Message editMapMarksPost(Stream requestStream)
        {
            // Passes the raw body to MarkOper.editMapMarksPost.
            MarkOper oper = new MarkOper();
            return oper.editMapMarksPost(requestStream);
        }


        /*
         * 删除地图标注
         */
        public Message RemoveMapMark2(string id)
        {
            // Removes mark id through the callee.
            MarkOper oper = new MarkOper();
            return oper.RemoveMapMark2(id);
        }

        public Message RemoveMapMark2Post(Stream requestStream)
        {
            // Passes the raw body to MarkOper.RemoveMapMark2Post.
            MarkOper oper = new MarkOper();
            return oper.RemoveMapMark2Post(requestStream);
        }
        #endregion
    }
}
