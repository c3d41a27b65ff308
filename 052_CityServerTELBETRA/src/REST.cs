/*
 * Exposes the TELBETRA service operations behind IREST as thin wrappers. Each method creates a
 * fresh operation object (CaseManageOper, CollectOper, EventMangeAlmelixOper, ProjectQueryOper or
 * IncidentOperClient) and forwards its arguments. It then copies the returned rows, status code,
 * error message and paging counts into a Results or Status envelope, or returns the operation's
 * own stream or envelope directly. Paging arguments arrive as strings and are parsed with TryParse
 * here, so bad or missing values reach the operation layer as 0. The class has no fields, so
 * nothing is shared between calls and no call order is required.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Drawing.Imaging;
using System.IO;
using TelnoDex;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.MapServer;
using CityServer.MapServer.supportClasses;
using CityWorkFlow;
using CityServer.TELBETRA.Model;
using CityServer.TELBETRA.DAL;
using ScheduleAndParamsInfo = CityServer.TELBETRA.Model.ScheduleAndParamsInfo;
using ScheduleTask = CityServer.TELBETRA.Model.ScheduleTask;
using TentativeScheduleTask = CityServer.TELBETRA.Model.TentativeScheduleTask;
using NPOI.SS.Formula.Functions;
using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace CityServer.TELBETRA
{
    public class REST : IREST
    {
        #region 测试接口
        /// <summary>
        /// Returns the 名称 of the first row of FLOW_USERS. When ExecuteScalar reports a non-empty
        /// error, that error text is returned in place of the value, so callers get either a name
        /// or a message in the same string.
        /// </summary>
        public string test()
        {
            string err = "";
            var ss = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out err));
            if (err != "")
            {
                return err;
            }
            return ss;
        }
        #endregion

        #region 事故分析
        public IncidentResult_TELBETRA IncidentOperNew_TELBETRA(string mapServerName, string imgPath)
        {
            // The map service metadata is looked up by name and handed, together with imgPath, to
            // a client built for the caller's IP. Its result is returned unchanged, and the POST
            // variant below reuses this method.
            MapServiceInfo mapInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            IncidentOperClient iOper = new IncidentOperClient(mapServerName, ClientInfo.GetClientIP());
            IncidentResult_TELBETRA result = iOper.IncidentOperNew_TELBETRA(mapInfo, imgPath);
            return result;
        }


        //事故分析

        public IncidentResultPro IncidentOperPro(string mapServerName, string geometry, string imageDisplay, string mapExtent,
                                                                   string isexactAcc, Int32 tolerance, string invalidateValves, int isOpenFlg, string barrier, int isExport, int exportType)
        {
            // Parses the clicked point and the current map extent from JSON. It then widens the
            // point into a square search box whose half-side is tolerance screen pixels converted
            // to map units, and runs the incident analysis on that box.
            MapServiceInfo mapInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            //构建事故分析代理类
            IncidentOperClient iOper = new IncidentOperClient(mapServerName, ClientInfo.GetClientIP());
            MapPoint mapPoint = MapPoint.fromJSON(geometry);
            //根据容差计算搜索范围
            Extent MapExt = Extent.fromJSON(mapExtent);
            // Only the first comma-separated value of imageDisplay is read, as the pixel width of
            // the map image; a non-numeric value makes double.Parse throw.
            string[] imgds = imageDisplay.Split(',');
            // Map units per pixel is the extent width divided by the image width. Example: xmin 0,
            // xmax 1000 and imageDisplay "500,400,96" give 1000 / 500 = 2.
            double TolMap = TolMap = ((MapExt.xmax - MapExt.xmin) / double.Parse(imgds[0]));
            // Scales the per-pixel size by the tolerance in pixels: 2 units per pixel and
            // tolerance 5 give a half-side of 10. A tolerance of 0 collapses the box onto the
            // point itself.
            TolMap = TolMap * tolerance;
            // The box is centred on the point: for point (100, 200) and half-side 10 it runs x 90
            // to 110 and y 190 to 210.
            Extent range = new Extent() { xmin = mapPoint.x - TolMap, ymin = mapPoint.y - TolMap, xmax = mapPoint.x + TolMap, ymax = mapPoint.y + TolMap };

            //事故分析传参
            int isexact = isexactAcc == "true" ? 1 : 0;
            // isexact is 1 only when isexactAcc is exactly the lower-case string "true"; "True",
            // "1" or null all send 0. invalidateValves, barrier and the export flags are passed
            // through untouched.
            IncidentResultPro result = iOper.IncidentOperPro(mapInfo, mapPoint, range, invalidateValves, isexact, isOpenFlg, barrier, isExport, exportType);

            return result;
        }

        public IncidentResult_TELBETRA IncidentOperNewPost_TELBETRA(string mapServerName, System.IO.Stream requestStream)
        {
            // Reads the whole POST body as URL-encoded form text, decoded with the platform
            // default encoding. Disposing the reader also closes the request stream.
            using (StreamReader m_Reader = new StreamReader(requestStream, System.Text.Encoding.Default))
            {
                // ParseQueryString splits the body into name/value pairs; an absent imgPath field
                // yields null, which is passed on to the GET handler as is.
                NameValueCollection myQueryStringCollection = System.Web.HttpUtility.ParseQueryString(m_Reader.ReadToEnd());
                return IncidentOperNew_TELBETRA(mapServerName, myQueryStringCollection["imgPath"]);
            }
        }
        #endregion

        #region 施工许可工程台账



        /// <summary>
        /// 获取施工申请人
        /// </summary>
        public Results<string> TELBETRA_GetUndertaker()
        {
            string strErr = "";
            // status starts at "0000" but the out parameter always overwrites it. The operation's
            // error text and status go into rlt.say and the list into getMe.
            string status = "0000";
            Results<string> rlt = new Results<string>();
            CaseManageOper caseManageOper = new CaseManageOper();
            rlt.getMe = caseManageOper.TELBETRA_GetUndertaker(out strErr, out status);
            rlt.say.errMsg = strErr;
            rlt.say.statusCode = status;
            return rlt;
        }

        /// <summary>
        /// 获取字段配置信息
        /// </summary>

        public Results<engineerManagement> TELBETRA_GetContentConfig()
        {
            string strErr = "";
            // Same envelope pattern as TELBETRA_GetUndertaker: the field configuration goes into
            // getMe, with error text and status beside it.
            string status = "0000";
            Results<engineerManagement> rlt = new Results<engineerManagement>();
            CaseManageOper caseManageOper = new CaseManageOper();
            rlt.getMe = caseManageOper.TELBETRA_GetContentConfig(out strErr, out status);
            rlt.say.errMsg = strErr;
            rlt.say.statusCode = status;
            return rlt;
        }

        /// <summary>
        /// 获取施工许可工程台账
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Results<engineerManaTable> TELBETRA_GetEngineerTable(Stream request)
        {
            string strErr = "";
            string status = "0000";
            int totalRcdNum = 0;
            Results<engineerManaTable> rlt = new Results<engineerManaTable>();
            CaseManageOper caseManageOper = new CaseManageOper();
            // The request stream is passed on unread, so the operation reads the filter from it.
            // The full match count comes back through totalRcdNum and is copied into the envelope
            // for paging.
            rlt.getMe = caseManageOper.TELBETRA_GetEngineerTable(request, out totalRcdNum, out strErr, out status);
            rlt.say.errMsg = strErr;
            rlt.say.statusCode = status;
            rlt.totalRcdNum = totalRcdNum;
            return rlt;
        }

        /// <summary>
        /// 获取施工许可工程台账2020
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Results<engineerManaTable> TELBETRA_GetEngineerTable2(Stream request)
        {
            string strErr = "";
            string status = "0000";
            int totalRcdNum = 0;
            Results<engineerManaTable> rlt = new Results<engineerManaTable>();
            CaseManageOper caseManageOper = new CaseManageOper();
            // Same flow as TELBETRA_GetEngineerTable, routed to the operation's second ledger
            // query; the total count is copied the same way.
            rlt.getMe = caseManageOper.TELBETRA_GetEngineerTable2(request, out totalRcdNum, out strErr, out status);
            rlt.say.errMsg = strErr;
            rlt.say.statusCode = status;
            rlt.totalRcdNum = totalRcdNum;
            return rlt;
        }

        /// <summary>
        /// 施工许可工程台账-导出
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Status TELBETRA_GetEngineerExport(Stream request)
        {
            string strErr = "";
            string status = "0000";
            Status rlt = new Status();
            CaseManageOper caseManageOper = new CaseManageOper();
            // The export result is placed in Status.info rather than in a Results list, with the
            // error text and status code alongside it.
            rlt.info = caseManageOper.TELBETRA_GetEngineerExport(request, out strErr, out status);
            rlt.errMsg = strErr;
            rlt.statusCode = status;
            return rlt;
        }

        /// <summary>
        /// 施工许可工程台账-导出2020
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public Status TELBETRA_GetEngineerExport2(Stream request)
        {
            string strErr = "";
            string status = "0000";
            Status rlt = new Status();
            CaseManageOper caseManageOper = new CaseManageOper();
            // Same as TELBETRA_GetEngineerExport, but calls the operation's second export.
            rlt.info = caseManageOper.TELBETRA_GetEngineerExport2(request, out strErr, out status);
            rlt.errMsg = strErr;
            rlt.statusCode = status;
            return rlt;
        }


        #endregion

        #region 采集作业区台账

        /// <summary>
        /// 获取作业区列表
        /// </summary>
        /// <returns></returns>
        public List<CollectModal> GetCollectAreaList()
        { 
               // The operation's list is returned directly, with no status envelope or error
               // fields added here.
               CollectOper eventOper = new CollectOper();
               return eventOper.GetCollectAreaList();          
            
        }

        /// <summary>
        /// 采集作业范围
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string  OperCollectArea(CollectModal data)
        {
            // Passes the whole CollectModal, including its polygon coordinate string, to
            // CollectOper and returns its string result unchanged.
            CollectOper eventOper = new CollectOper();
            return eventOper.OperCollectArea(data);
        }

        /// <summary>
        /// 删除作业范围
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string DelCollectArea(string id)
        {
            CollectOper eventOper = new CollectOper();
            // id is neither parsed nor checked here; the raw string is forwarded.
            return eventOper.DelCollectArea(id);
        }

        /// <summary>
        /// 井盖列表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="department"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<HydrantEmissionData> GetHydrantEmissionRecord(string dateFrom, string dateTo, string department, string info)
        {

            CaseManageOper caseManageOper = new CaseManageOper();
            // Unlike most list endpoints in this class, the Results envelope is built by the
            // operation itself and returned as is.
            return caseManageOper.GetHydrantEmissionRecord(dateFrom, dateTo, department, info);
        }

        /// <summary>
        /// 井盖列表-导出
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="department"></param>
        /// <param name="info"></param>
        /// <param name="sortcolumn"></param>
        /// <param name="sortdirection"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> ExportHydrantEmissionRecord(string dateFrom, string dateTo, string department, string info,string sortcolumn,string sortdirection)
        {

            CaseManageOper caseManageOper = new CaseManageOper();
            // The sort column and direction are forwarded only for this export, not for the list
            // above; the envelope comes back from the operation unchanged.
            return caseManageOper.ExportHydrantEmissionRecord(dateFrom, dateTo, department, info, sortcolumn, sortdirection);
        }
        #endregion

        #region 排放站项目综合查询
        /// <summary>
        /// 排放站项目状态（设计和施工）过程
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public Status MultiTentativeInfoSaveInfo(string userID, ScheduleAndParamsInfo info)
        {
            Status sta = new Status();
            string errMsg = "";
            string status = "";
            CollectOper collects = new CollectOper();
            // The userID argument is not forwarded; info carries its own userID property. Only the
            // status code and message from the save are returned, and both start empty until the
            // out parameters fill them.
            collects.MultiTentativeInfoSaveInfo(info,out status,out errMsg);
            sta.statusCode = status;
            sta.errMsg = errMsg;
            return sta;
        }

        /// <summary>
        /// 项目列表
        /// </summary>
        /// <returns></returns>
        public Results<CureTaskInfo> TELBETRA_GetTaskinfoList(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string taskInfo, string cureMan)
        {
            Results<CureTaskInfo> rlt = new Results<CureTaskInfo>();
            string strErr = "0000";
            string status = "";
            Int32 totalNums = 0;
            Int32 pageI = 0;
            Int32 pageS = 0;
            // TryParse leaves pageI and pageS at 0 when the strings are missing or not integers.
            Int32.TryParse(pageIndex, out pageI);
            Int32.TryParse(pageSize, out pageS);
            CollectOper caseManageOper = new CollectOper();          
            // The first of the two trailing out values is stored in strErr and then written to
            // say.statusCode; the second is stored in status and then written to say.errMsg. The
            // "0000" start value of strErr is always replaced by the out call.
            rlt.getMe = caseManageOper.TELBETRA_GetTaskinfoList(pageS,pageI,sortFields,direction, dateFrom, dateTo, taskInfo, cureMan, out totalNums, out strErr, out status);
            rlt.totalRcdNum = totalNums;
            rlt.currentPageIndex = pageI;
            rlt.say.statusCode = strErr;
            rlt.say.errMsg = status;
            if (!string.IsNullOrWhiteSpace(sortFields) && pageS > 0 && pageI > 0)
            {
                rlt.currentPageIndex = (Int32)pageI;
                rlt.totalRcdNum = (Int32)totalNums;
            }
            return rlt;



        }

        /// <summary>
        /// 项目过程台账
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="planName"></param>
        /// <returns></returns>
        public Results<DetialList> TELBETRA_GetDetial(string pageSize, string pageIndex, string sortFields, string direction, string planName)
        {
            Results<DetialList> rlt = new Results<DetialList>();
            string strErr = "0000";
            string status = "";
            Int32 totalNums = 0;
            Int32 pageI = 0;
            Int32 pageS = 0;
            Int32.TryParse(pageIndex, out pageI);
            Int32.TryParse(pageSize, out pageS);
            CollectOper caseManageOper = new CollectOper();
            // Same out-value order as TELBETRA_GetTaskinfoList: the first trailing out becomes
            // statusCode and the second becomes errMsg. planName selects whose process records are
            // listed.
            rlt.getMe = caseManageOper.TELBETRA_GetDetial(pageS, pageI, sortFields, direction, planName, out totalNums, out strErr, out status);
            rlt.totalRcdNum = totalNums;
            rlt.currentPageIndex = pageI;
            rlt.say.statusCode = strErr;
            rlt.say.errMsg = status;
            if (!string.IsNullOrWhiteSpace(sortFields) && pageS > 0 && pageI > 0)
            {
                rlt.currentPageIndex = (Int32)pageI;
                rlt.totalRcdNum = (Int32)totalNums;
            }
            return rlt;



        }

        #endregion

        #region 排放站综合查询视图2020-11-16
        /// <summary>
        /// 排放站综合查询视图
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventName"></param>
        /// <param name="areaName"></param>
        /// <returns></returns>
        public Results<Emissions> TELBETRA_GetEmissionsView(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string station
            , string eventState, string eventInfo, string eventName, string areaName)
        {
            Results<Emissions> rlt = new Results<Emissions>();
            string strErr = "0000";
            string status = "";
            Int32 totalNums = 0;
            Int32 pageI = 0;
            Int32 pageS = 0;
            // Bad or missing paging strings become 0 before they reach the operation.
            Int32.TryParse(pageIndex, out pageI);
            Int32.TryParse(pageSize, out pageS);
            CollectOper caseManageOper = new CollectOper();
            // The first trailing out becomes statusCode and the second errMsg, as in the other
            // CollectOper list calls.
            rlt.getMe = caseManageOper.TELBETRA_GetEmissionsView(pageS, pageI, sortFields, direction, dateFrom, dateTo, station, eventState, eventInfo, eventName, areaName, out totalNums, out strErr, out status);
            rlt.totalRcdNum = totalNums;
            rlt.currentPageIndex = pageI;
            rlt.say.statusCode = strErr;
            rlt.say.errMsg = status;
            if (!string.IsNullOrWhiteSpace(sortFields) && pageS > 0 && pageI > 0)
            {
                rlt.currentPageIndex = (Int32)pageI;
                rlt.totalRcdNum = (Int32)totalNums;
            }
            return rlt;



        }

        /// <summary>
        /// 排放站综合查询视图导出
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="eventName"></param>
        /// <param name="areaName"></param>
        /// <returns></returns>
        public Results<Emissions> TELBETRA_GetEmissionsViewList(string dateFrom, string dateTo, string station
            , string eventState, string eventInfo, string eventName, string areaName)
        {
            Results<Emissions> rlt = new Results<Emissions>();
            string strErr = "0000";
            string status = "";
            Int32 totalNums = 0;
            CollectOper caseManageOper = new CollectOper();
            // Unpaged variant used for export: no page size or index is parsed, and
            // currentPageIndex keeps the envelope's default while totalRcdNum still carries the
            // count.
            rlt.getMe = caseManageOper.TELBETRA_GetEmissionsViewList(dateFrom, dateTo, station, eventState, eventInfo, eventName, areaName,  out totalNums, out strErr, out status);
            rlt.totalRcdNum = totalNums;           
            rlt.say.statusCode = strErr;
            rlt.say.errMsg = status;
            return rlt;



        }
        #endregion

        #region 事件综合管理
        public Stream ExportGisInfo(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds, string dateFrom, string dateTo, string pageIndex, string pageSize, string type = "")
        {
            // ProjectQueryOper.ExportGisInfo is called statically. Paging strings and type go
            // through unparsed, with type defaulting to an empty string, and the stream it returns
            // becomes the response body.
            return ProjectQueryOper.ExportGisInfo(userId, station, gisGatherMan, gisProjectStatus, gisProjectInfo, gisProjectIds, dateFrom, dateTo, pageIndex, pageSize, type);
        }
        #endregion
        #region 受理登单

        /// <summary>
        /// 获取事件总揽
        /// </summary>
        /// <returns></returns>
        public Results<EventItemALMELIX> GetEventOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string wtType, string sTime,
            string eTime, string hiddenDangers)
        {
            Results<EventItemALMELIX> rlt = new Results<EventItemALMELIX>();
            string statusCode = "";
            string errMsg = "";
            Int32 totalRcdNum = 0;

            Int32 pageI = 0;
            Int32 pageS = 0;
            // Non-numeric or missing page size and index become 0.
            Int32.TryParse(pageSize, out pageS);
            Int32.TryParse(pageIndex, out pageI);
            EventMangeAlmelixOper eventOper = new EventMangeAlmelixOper();
            // The operation fills totalRcdNum, statusCode and errMsg through out parameters, in
            // that order after the filters.
            List<EventItemALMELIX> eventNew = eventOper.GetEventOverviewWithPaging(pageS, pageI, sortFields, direction, userID, station, businessType, eventState, eventName, eventInfo,
                reportDepart, reporter, dateFrom, dateTo, sameStation, sysType, wtType, sTime, eTime, hiddenDangers, out totalRcdNum, out statusCode, out errMsg);
            rlt.say.statusCode = statusCode;
            rlt.say.errMsg = errMsg;
            rlt.getMe = eventNew;
            // currentPageIndex and totalRcdNum are filled only when both paging numbers are
            // positive and a sort field is given; otherwise they keep the envelope's defaults even
            // though the total was computed. Example: pageSize "20", pageIndex "1" and an empty
            // sortFields return the rows but no total.
            if (pageS > 0 && pageI > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                rlt.currentPageIndex = (Int32)pageI;
                rlt.totalRcdNum = (Int32)totalRcdNum;
            }

            return rlt;


        }
        /// <summary>
        /// 事件总揽获取不同状态事件的数量
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>

        public Results<EventItemState> GetEventOverviewStateNum(string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sysType, string sameStation,
            string wtType, string sTime, string eTime, string hiddenDangers)
        {
            Results<EventItemState> rlt = new Results<EventItemState>();
            string statusCode = "";
            string errMsg = "";
            EventMangeAlmelixOper eventOper = new EventMangeAlmelixOper();
            // The operation takes its arguments in a different order from this method's signature:
            // sysType goes second, before station, and sameStation moves after dateTo.
            List<EventItemState> eventNew = eventOper.GetEventOverviewStateNum(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, wtType, sTime, eTime, hiddenDangers,
                out statusCode, out errMsg);
            rlt.say.statusCode = statusCode;
            rlt.say.errMsg = errMsg;
            rlt.getMe = eventNew;
            return rlt;
        }

        /// <summary>
        /// 导出全部数据
        /// </summary>
        /// <returns></returns>

        public Results<string> ExportEventOverviewInfoALMELIX(string sortFields, string direction, string userID, string sysType,
            string station, string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string wtType, string sTime, string eTime, string hiddenDangers)
        {
            Results<string> rlt = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            EventMangeAlmelixOper eventOper = new EventMangeAlmelixOper();
            // The operation returns the path of the exported file, which is appended to getMe, so
            // the caller reads it from the list.
            string path = eventOper.ExportEventOverviewInfoALMELIX(sortFields, direction, userID, sysType, station, businessType,
                eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, wtType, sTime, eTime, hiddenDangers, out statusCode, out errMsg);
            rlt.say.statusCode = statusCode;
            rlt.say.errMsg = errMsg;
            rlt.getMe.Add(path);
            return rlt;

        }

        /// <summary>
        /// 导出选中数据
        /// </summary>
        /// <returns></returns>

        public Results<string> ExportChoiceEventALMELIX(string sortFields, string direction, string userID, string sysType, string station,
            string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter,
            string dateFrom, string dateTo, string sameStation, string ChoiceEvent, string wtType, string sTime, string eTime)
        {
            Results<string> rlt = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            EventMangeAlmelixOper eventOper = new EventMangeAlmelixOper();
            // Same as the full export, but ChoiceEvent names the selected events and there is no
            // hiddenDangers filter; the returned path is appended to getMe.
            string path = eventOper.ExportChoiceEventALMELIX(sortFields, direction, userID, sysType, station, businessType,
                eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, ChoiceEvent, wtType, sTime, eTime, out statusCode, out errMsg);
            rlt.say.statusCode = statusCode;
            rlt.say.errMsg = errMsg;
            rlt.getMe.Add(path);
            return rlt;

        }
        /// <summary>
        /// 导出整改检查表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation"></param>
        /// <param name="ChoiceEvent"></param>
        /// <param name="wtType"></param>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        /// <param name="hiddenDangers"></param>
        /// <returns></returns>
        public Stream ExportEventXHSZG(string userID, string sysType, string station,
           string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter,
           string dateFrom, string dateTo, string sameStation, string ChoiceEvent, string wtType, string sTime, string eTime, string hiddenDangers)
        {
            
            EventMangeAlmelixOper eventOper = new EventMangeAlmelixOper();
            // The operation's stream is returned directly, with no status envelope, so failures
            // are not reported through a status code here.
            return eventOper.ExportEventXHSZG(userID, sysType, station, businessType,
                eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, ChoiceEvent, wtType, sTime, eTime, hiddenDangers);
            
        }


        #endregion
        #region 用水户台账

        /// <summary>
        /// 获取用水户台账分页list
        /// </summary>
        /// <returns></returns>

        public Results<AccountModel> GetAccountPageList(string dateFrom, string dateTo, string pageSize, string pageIndex, string sortFields
            , string direction, string accountName, string info, string sqlWhere, string userId)
        {
            Results<AccountModel> rlt = new Results<AccountModel>();
            string statusCode = "";
            string errMsg = "";
            Int32 totalRcdNum = 0;

            Int32 pageI = 0;
            Int32 pageS = 0;
            // Bad or missing paging strings become 0.
            Int32.TryParse(pageSize, out pageS);
            Int32.TryParse(pageIndex, out pageI);
            CaseManageOper eventOper = new CaseManageOper();
            rlt.getMe = eventOper.GetAccountPageList(dateFrom, dateTo, pageS, pageI, sortFields, direction, accountName, info, sqlWhere, userId, out totalRcdNum, out statusCode, out errMsg);
            rlt.say.statusCode = statusCode;
            rlt.say.errMsg = errMsg;
            // Unlike the event overview, page index and total are always copied, even when the
            // paging values parse to 0.
            rlt.currentPageIndex = pageI;
            rlt.totalRcdNum = (Int32)totalRcdNum;


            return rlt;


        }


        /// <summary>
        /// 获取排放总量
        /// </summary>
        /// <returns></returns>

        public Results<string> GetTotalDischarge(string dateFrom, string dateTo, string pageSize, string pageIndex, string sortFields
            , string direction, string accountName, string info, string sqlWhere, string userId)
        {
            Results<string> rlt = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            Int32 totalRcdNum = 0;

            Int32 pageI = 0;
            Int32 pageS = 0;
            Int32.TryParse(pageSize, out pageS);
            Int32.TryParse(pageIndex, out pageI);
            CaseManageOper eventOper = new CaseManageOper();
            // Uses the same filters as GetAccountPageList but returns strings in getMe; the page
            // index and total are copied unconditionally in the same way.
            rlt.getMe = eventOper.GetTotalDischarge(dateFrom, dateTo, pageS, pageI, sortFields, direction, accountName, info, sqlWhere, userId, out totalRcdNum, out statusCode, out errMsg);
            rlt.say.statusCode = statusCode;
            rlt.say.errMsg = errMsg;
            rlt.currentPageIndex = pageI;
            rlt.totalRcdNum = (Int32)totalRcdNum;


            return rlt;



        }

        /// <summary>
        /// 设备维护排班计划
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="planStatus"></param>
        /// <param name="useStatus"></param>
        /// <param name="taskInfo"></param>
        /// <param name="typeValve"></param>
        /// <param name="pointLineType"></param>
        /// <returns></returns>
        public Results<ScheduleTask> GetEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex, string sortFields,
            string direction, string bizName, string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus,
            string taskInfo, string typeValve,string pointLineType, string filter)
        {
            Results<ScheduleTask> rlt = new Results<ScheduleTask>();
            string statusCode = "";
            string errMsg = "";
            Int32 totalRcdNum = 0;

            Int32 pageI = 0;
            Int32 pageS = 0;
            Int32.TryParse(pageSize, out pageS);
            // Bad or missing paging values become 0 before the call.
            Int32.TryParse(pageIndex, out pageI);
            EventMangeAlmelixOper eventOper = new EventMangeAlmelixOper();

            // The 16 filter arguments go in the order of this method's signature, followed by the
            // count and the two status outs; page index and total are always copied.
            rlt.getMe = eventOper.GetEquipmentMaintenancePlanList(userID, pageS, pageI, sortFields, direction, bizName, dateFrom, dateTo, station, area,
               planStatus, useStatus, taskInfo, typeValve,  pointLineType, filter, out totalRcdNum, out statusCode, out errMsg);
            rlt.say.statusCode = statusCode;
            rlt.say.errMsg = errMsg;
            rlt.currentPageIndex = pageI;
            rlt.totalRcdNum = totalRcdNum;

           
            return rlt;



        }

        public Results<string> ExportEquipmentMaintenanceScheduleList(string userID, string pageSize, string pageIndex, string sortFields,
            string direction, string bizName, string dateFrom, string dateTo, string station, string area,string taskInfo, string typeValve,
            string filter, string pointLineType, string planStatus, string useStatus)
        {
            Results<string> rlt = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            Int32 totalRcdNum = 0;

            Int32 pageI = 0;
            Int32 pageS = 0;
            Int32.TryParse(pageSize, out pageS);
            // Bad or missing paging values become 0.
            Int32.TryParse(pageIndex, out pageI);
            EventMangeAlmelixOper eventOper = new EventMangeAlmelixOper();

            // Here the parameters run taskInfo, typeValve, filter, pointLineType, planStatus,
            // useStatus, unlike the list method above, and the call keeps this order. getMe
            // receives the strings the export returns.
            rlt.getMe = eventOper.ExportEquipmentMaintenancePlanList(userID, pageS, pageI, sortFields, direction, bizName, dateFrom, dateTo, station, area, taskInfo, typeValve,
                filter, pointLineType, planStatus, useStatus, out totalRcdNum, out statusCode, out errMsg);
            rlt.say.statusCode = statusCode;
            rlt.say.errMsg = errMsg;
            rlt.currentPageIndex = pageI;
            rlt.totalRcdNum = totalRcdNum;


            return rlt;
        }




        /// <summary>
        /// 计划保存
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="infos"></param>
        /// <returns></returns>
        public Status TentativeInfoSave(string userID, List<TentativeScheduleTask> infos)
        {
            Status sta = new Status();
            string errMsg = "";
            string status = "";
            EventMangeAlmelixOper collects = new EventMangeAlmelixOper();
            // userID is not forwarded; the whole list goes to TentativeInfoSave, and only its
            // status code and message are returned.
            collects.TentativeInfoSave(infos, out status, out errMsg);
            sta.statusCode = status;
            sta.errMsg = errMsg;
            return sta;
        }        

        /// <summary>
        /// 设施台账排班批量删除
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="area"></param>
        /// <param name="planStatus"></param>
        /// <param name="useStatus"></param>
        /// <param name="taskInfo"></param>
        /// <param name="typeValve"></param>
        /// <param name="pointLineType"></param>
        /// <returns></returns>
        public Status DeleteRecordList(string userID, string bizName, string dateFrom, string dateTo, string station, 
            string area, string planStatus, string useStatus, string taskInfo, string typeValve, string pointLineType, string filter)
        {

            Status sta = new Status();
            string errMsg = "";
            string status = "";
            EventMangeAlmelixOper eventOper = new EventMangeAlmelixOper();
            // num is the number of rows the operation reports as deleted; it reaches the caller
            // only in the success message below.
            int num = eventOper.DeleteRecordList(userID, bizName, dateFrom, dateTo, station, area, planStatus, useStatus, taskInfo, typeValve, pointLineType, filter, out status, out errMsg);
            sta.statusCode = status;
            sta.errMsg = errMsg;
            // On status "0000" with no error text, errMsg is replaced by a summary: num 5 yields
            // "此次共删除 5 条台账！". Any other status keeps the operation's own message.
            if (status== "0000" && errMsg == "")
            {
                sta.errMsg = "此次共删除 "+ num + " 条台账！";
            }
            return sta;
        }
        #endregion
        #region 查询影像展示

        /// <summary>
        /// 同步排放站影像数据GIS至影像数据库
        /// 普查数据采集包含设计、施工及验收信息
        /// </summary>
        /// <returns></returns>

        public Status SyncCollectInfoOfYinJing(string layerName)
        {
            CollectOper collects = new CollectOper();
            // The layer name is forwarded and the operation's Status is returned directly.
            return collects.SyncCollectInfoOfYinJing(layerName);

        }
        #endregion
        #region 井盖台账


        /// <summary>
        /// 获取井盖台账分页list
        /// </summary>
        /// <returns></returns>

        public Results<HydrantNum> GetTotalHydrant(string dateFrom, string dateTo, string pageSize, string pageIndex, string sortFields,
            string direction, string accountName, string info, string sqlWhere, string userId)
        {
            Results<HydrantNum> rlt = new Results<HydrantNum>();
            string statusCode = "";
            string errMsg = "";
            Int32 totalRcdNum = 0;

            Int32 pageI = 0;
            Int32 pageS = 0;
            Int32.TryParse(pageSize, out pageS);
            // Bad or missing paging strings become 0.
            Int32.TryParse(pageIndex, out pageI);
            CaseManageOper eventOper = new CaseManageOper();
            // Same filter set and envelope handling as GetAccountPageList; getMe holds HydrantNum
            // rows, and the page index and total are always copied.
            rlt.getMe = eventOper.GetTotalHydrant(dateFrom, dateTo, pageS, pageI, sortFields, direction, accountName, info, sqlWhere, userId, out totalRcdNum, out statusCode, out errMsg);
            rlt.say.statusCode = statusCode;
            rlt.say.errMsg = errMsg;
            rlt.currentPageIndex = pageI;
            rlt.totalRcdNum = (Int32)totalRcdNum;


            return rlt;



        }


        /// <summary>
        /// 导出台账
        /// </summary>
        /// <param name="accountName"></param>
        /// <param name="info"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="IDArrs"></param>
        /// <param name="sqlWhere"></param>
        /// <returns></returns>

        public Results<string> ExportAccountList(string accountName, string info, string dateFrom
            , string dateTo, string IDArrs, string sqlWhere)
        {
            Results<string> rlt = new Results<string>();
            string statusCode = "";
            string errMsg = "";
            CaseManageOper eventOper = new CaseManageOper();
            // IDArrs is forwarded as a single string; splitting it into IDs is left to the
            // operation, along with sqlWhere.
            rlt.getMe = eventOper.ExportAccountList(accountName, info, dateFrom, dateTo, IDArrs, sqlWhere, out statusCode, out errMsg);
            rlt.say.statusCode = statusCode;
            rlt.say.errMsg = errMsg;

            return rlt;

        }
        #endregion


        #region 中间数据库定时任务
        /// <summary>
        /// 同步GIS数据到中间库
        /// </summary>
        /// <returns></returns>

        public Status SyncGisDataToMiddleDB(int dayNum, bool isAll)
        {
            CaseManageOper eventOper = new CaseManageOper();
            // dayNum and isAll are forwarded as given, and the Status comes straight from the
            // operation.
            return eventOper.SyncGisDataToMiddleDB(dayNum, isAll);

        }

        /// <summary>
        /// 同步SCADA的设备数据至中间数据库
        /// </summary>
        /// <returns></returns>
        public Status SyncScadaDeviceDataToMiddleDB()
        {
            CaseManageOper eventOper = new CaseManageOper();
            // Takes no arguments; the operation's Status is returned unchanged.
            return eventOper.SyncScadaDeviceDataToMiddleDB();
        }

        /// <summary>
        /// 同步SCADA的设备数值数据至中间数据库
        /// </summary>
        /// <returns></returns>
        public Status SyncScadaValueDataToMiddleDB(string minuteNum, string dateFrom, string dateTo)
        {
            CaseManageOper eventOper = new CaseManageOper();
            // minuteNum and both date bounds stay strings here, so parsing them is left to the
            // operation.
            return eventOper.SyncScadaValueDataToMiddleDB(minuteNum, dateFrom, dateTo);
        }

        /// <summary>
        /// 同步数据采集系统的每个项目外业照片数据信息
        /// 外业照片包开始时间和完成时间，外业通过移动端上传照片时，必须含GPS坐标，通过公共接口写入图片经纬度信息
        /// </summary>
        /// <param name="mapName"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public Status SyncWellInfoOfPhoto(string mapName, string startTime, string endTime)
        {
            ProjectQueryOper eventOper = new ProjectQueryOper();
            // The map name and time bounds are forwarded as strings to a new ProjectQueryOper, and
            // its Status is returned directly.
            return eventOper.SyncWellInfoOfPhoto(mapName, startTime, endTime);
        }
        #endregion
        
        public Stream QueryExportToExcel(string mapServerName, string layerId, string f, string text, string geometry, string geometryType,
            string inSR, string spatialRel, string relationParam, string where, string objectIds, string time, string outFields, string returnGeometry,
            string maxAllowableOffset, string geometryPrecision, string outSR, string returnIdsOnly, string returnCountOnly, string orderByFields,
            string outStatistics, string groupByFieldsForStatistics, string subsectionFieldsForStatistics, string returnZ, string returnM, string gdbVersion,
            string returnDistinctValues, string encryption,string getAll, string sortType)
        {
            // Forwards every query parameter, in the same order, to ProjectQueryOper; getAll and
            // sortType are appended last. The returned stream becomes the response body, with no
            // status envelope.
            ProjectQueryOper querySer = new ProjectQueryOper();
            return querySer.QueryExportToExcel(mapServerName, layerId, f, text, geometry, geometryType, inSR, spatialRel, relationParam, where, objectIds,
                time, outFields, returnGeometry, maxAllowableOffset, geometryPrecision, outSR, returnIdsOnly, returnCountOnly,
                orderByFields, outStatistics, groupByFieldsForStatistics, subsectionFieldsForStatistics, returnZ, returnM, gdbVersion,
                returnDistinctValues, encryption, getAll, sortType);
        }
    }
}
