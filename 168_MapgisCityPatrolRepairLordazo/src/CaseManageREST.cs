/*
 * Exposes the case, material, report, user and video operations as one service class that
 * implements ICaseManageREST; every method is a thin adapter that forwards its arguments to a
 * helper and shapes the reply. Work is delegated either to static calls on WuLiaoOrderOper,
 * CaiGouOrderOper and LDAPHelper, or to a new instance of Material, StatisticReportOper,
 * SyncUserDataOper, DHVideoOper or LDAPHelper created inside each call. No field is declared, so
 * no state is kept between requests and methods can be called in any order. Report methods turn
 * string paging arguments into ints, collect a status code and message through out parameters, and
 * pack both into Results<T>.say next to the data in getMe. Export methods put the single string
 * returned by the helper, a file location, into getMe.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Text;

using System.Data;
using System.Web.Services;
using System.Xml.Serialization;
using Robot;
using CityServer.Lawer;
using MapgisCity_PatrolRepair_Lordazo.Entity;
using MapgisCity_PatrolRepair_Lordazo.Module;
using MapgisCity_PatrolRepair_Lordazo.Code.Entity;
using MapgisCity_PatrolRepair_Lordazo.Code.Module;

using MapgisCity_PatrolRepair_Lordazo.Code.Model;
namespace MapgisCity_PatrolRepair_Lordazo
{
    using System.ServiceModel;
    using System.ServiceModel.Web;

    // 注意: 如果更改此处的类名 "CaseManageREST"，也必须更新 Web.config 和/或 App.config 中对 "CaseManageREST" 的引用。
    public class CaseManageREST : ICaseManageREST
    {
        /// <summary>
        /// Returns the fixed text "success" and touches nothing else in the class, so a reply here
        /// shows only that the service itself answered.
        /// </summary>
        public string test() {
            return "success";
        }

        /// <summary>
        /// Returns a fixed host-and-port literal; nothing is read from configuration or from the
        /// request, so changing what callers receive means editing this literal.
        /// </summary>
        public string login() {
            return "203.0.113.61:8093";
        }

        /// <summary>
        /// Each call builds a fresh Material, so nothing carries over between requests; WERKS is
        /// forwarded unchanged, with no null or empty check here.
        /// </summary>
        public ResultData<MaterialBean> GetMaterialInfoList(string WERKS)
        {
            Material m = new Material();
            return m.GetMaterialInfoList(WERKS);
        }

        /// <summary>
        /// Takes no input; whatever DistributeData works on is chosen inside Material, and its
        /// ResultData&lt;string&gt; is returned untouched.
        /// </summary>
        public ResultData<string> DistributeData()
        {
            Material m = new Material();
            return m.DistributeData();
        }
        /// <summary>
        /// Same shape as DistributeData: a new Material per call, no arguments, and the helper's
        /// result passed back as is.
        /// </summary>
        public ResultData<string> Delivery()
        {
            Material m = new Material();
            return m.Delivery();
        }
        /// <summary>
        /// Forwards to a static method, so no object is created; userID and gcCode reach
        /// WuLiaoOrderOper exactly as the caller sent them.
        /// </summary>
        public ResultData<QiYeBean> FetchWuLiaoChenBenList(int userID, string gcCode)
        {
            return WuLiaoOrderOper.FetchWuLiaoChenBenList(userID, gcCode);
        }

        /// <summary>
        /// Uses the same gcCode as FetchWuLiaoChenBenList together with kuCode; both strings pass
        /// through without validation.
        /// </summary>
        public ResultData<WuLiaoZuBean> FetchWuLiaoZuByKu(string gcCode, string kuCode)
        {
            return WuLiaoOrderOper.FetchWuLiaoZuByKu(gcCode,kuCode);
        }

        /// <summary>
        /// Takes the gcCode and kuCode used by FetchWuLiaoZuByKu plus zuCode, and returns
        /// WuLiaoBean items from the static helper.
        /// </summary>
        public ResultData<WuLiaoBean> FetchWuLiaoByZu(string gcCode, string kuCode, string zuCode)
        {
            return WuLiaoOrderOper.FetchWuLiaoByZu(gcCode,kuCode,zuCode);
        }

        /// <summary>
        /// The posted bean goes to WuLiaoOrderOper without a null check; the ResultWithoutData
        /// reply carries only the helper's outcome, no data.
        /// </summary>
        public ResultWithoutData PostWuLiaoOrder(WuLiaoOrderBean bean)
        {
            return WuLiaoOrderOper.PostWuLiaoOrder(bean);
        }

        /// <summary>
        /// Unlike FetchUsedWuliaoList, this lookup takes gcCode and cbCenterCode as well as caseNo;
        /// all three are passed in the same order.
        /// </summary>
        public ResultData<WuLiaoBean> WebFetchUsedWuliaoList(string caseNo, string gcCode, string cbCenterCode)
        {
            return WuLiaoOrderOper.WebFetchUsedWuliaoList(caseNo,gcCode,cbCenterCode);
        }

        /// <summary>
        /// Lookup keyed only by caseNo; compare FetchUsedWuliaoListByEventCode, which keys by
        /// eventCode and returns the same bean type.
        /// </summary>
        public ResultData<WuLiaoBean> FetchUsedWuliaoList(string caseNo)
        {
            return WuLiaoOrderOper.FetchUsedWuliaoList(caseNo);
        }

        /// <summary>
        /// gsCode and queryInfo go to CaiGouOrderOper unchanged; any matching or filtering is done
        /// by that helper.
        /// </summary>
        public ResultData<SAPBean> FetchGongYinShangByGSCode(string gsCode, string queryInfo)
        {
            return CaiGouOrderOper.FetchGongYinShangByGSCode(gsCode, queryInfo);
        }

        /// <summary>
        /// Parameterless lookup; the string list returned comes entirely from CaiGouOrderOper.
        /// </summary>
        public ResultData<string> FetchShuiMaList()
        {
            return CaiGouOrderOper.FetchShuiMaList();
        }

        /// <summary>
        /// Returns the helper's ResultData&lt;string&gt; for the given flowName; an unknown or
        /// empty flowName is handled, if at all, by the helper.
        /// </summary>
        public ResultData<string> FetchPreCodeByFlowName(string flowName)
        {
            return CaiGouOrderOper.FetchPreCodeByFlowName(flowName);
        }

        /// <summary>
        /// Adds the posted CaiGouOrderBean through the static helper; no fields are checked here
        /// before forwarding.
        /// </summary>
        public ResultWithoutData AddCaiGouOrder(CaiGouOrderBean bean)
        {
            return CaiGouOrderOper.AddCaiGouOrder(bean);
        }

        /// <summary>
        /// Deletion also takes a whole CaiGouOrderBean rather than a key, so the caller must send
        /// the bean the helper expects to identify the order.
        /// </summary>
        public ResultWithoutData DelCaiGouOrder(CaiGouOrderBean bean)
        {
            return CaiGouOrderOper.DelCaiGouOrder(bean);
        }

        /// <summary>
        /// Lists CaiGouOrderBean records by caseNo; the event-keyed variant below takes eventCode
        /// instead.
        /// </summary>
        public ResultData<CaiGouOrderBean> FetchUsedCaiGouOrderList(string caseNo)
        {
            return CaiGouOrderOper.FetchUsedCaiGouOrderList(caseNo);
        }

        /// <summary>
        /// Fully qualified type names are used here but resolve to the same ResultData and
        /// CaiGouOrderBean types as the methods above.
        /// </summary>
        public CityServer.Lawer.ResultData<MapgisCity_PatrolRepair_Lordazo.Code.Entity.CaiGouOrderBean> FetchUsedCaiGouOrderListByEventCode(string eventCode)
        {
            return CaiGouOrderOper.FetchUsedCaiGouOrderListByEventCode(eventCode);
        }

        /// <summary>
        /// Event-keyed counterpart of FetchUsedWuliaoList; the return type is the same WuLiaoBean
        /// list, spelled with full namespaces.
        /// </summary>
        public CityServer.Lawer.ResultData<MapgisCity_PatrolRepair_Lordazo.Code.Entity.WuLiaoBean> FetchUsedWuliaoListByEventCode(string eventCode)
        {
           return WuLiaoOrderOper.FetchUsedWuliaoListByEventCode(eventCode);
        }

        /// <summary>
        /// Authenticates against LDAP through LDAPHelper. When isSafe is exactly "1", userName and
        /// pwd arrive Base64-encoded and are decoded first; any other value, including null, empty
        /// or "true", sends them on as received. corp and isHttps are passed to Authenticate
        /// without change.
        /// </summary>
        public ResultData<ServerConfigInfo> UserLoginByLDAP(string userName, string pwd, string corp,string isSafe, string isHttps)
        {   
            // Only the literal "1" turns decoding on; a caller sending encoded credentials with
            // any other flag will have the encoded text used as the login name and password.
            if (!string.IsNullOrEmpty(isSafe) && isSafe == "1")
            {
                // Convert.FromBase64String throws FormatException on input that isn't valid Base64
                // and nothing here catches it. Example: "YWJj" decodes to bytes 0x61 0x62 0x63,
                // which Encoding.Default turns into "abc"; the caller must encode with a matching
                // byte encoding.
                userName = Encoding.Default.GetString(Convert.FromBase64String(userName));
                pwd = Encoding.Default.GetString(Convert.FromBase64String(pwd));
            }
            // A new LDAPHelper is built for every login, so no connection or session is shared
            // between calls.
            LDAPHelper helper = new LDAPHelper();
            return helper.Authenticate(userName, pwd, corp, isHttps);
        }

        /// <summary>
        /// bizCode and objType are forwarded to WuLiaoOrderOper, which decides what counts as an
        /// existing entry; the reply is its ResultData&lt;string&gt;.
        /// </summary>
        public ResultData<string> ExistCBCenter(string bizCode, string objType)
        {
            return WuLiaoOrderOper.ExistCBCenter(bizCode, objType);
        }

        /// <summary>
        /// Calls a static LDAPHelper method that reports through two out strings; they stay in
        /// these locals, so the caller learns only the boolean outcome.
        /// </summary>
        public bool AlterPrimaryKeys()
        {
            string dataMsg = "";
            string erroMeg = "";
            return LDAPHelper.AlterPrimaryKeys(out dataMsg,out erroMeg);
        }

        /// <summary>
        /// Same pattern as AlterPrimaryKeys: the out messages are filled by LDAPHelper but only the
        /// bool leaves this method.
        /// </summary>
        public bool HandOverAttUpdateFlow()
        {
            string dataMsg = "";
            string erroMeg = "";
            return LDAPHelper.HandOverAttUpdateFlow(out dataMsg, out erroMeg);
        }

        /// <summary>
        /// Again only the boolean from LDAPHelper.RefreshCaseFeedBackState is returned; dataMsg and
        /// erroMeg are filled by the helper and stay in these locals.
        /// </summary>
        public bool RefreshCaseFeedBackState()
        {
            string dataMsg = "";
            string erroMeg = "";
            return LDAPHelper.RefreshCaseFeedBackState(out dataMsg,out erroMeg);
        }

        /// <summary>
        /// Calls SyncCollisionState on a ProjectService proxy with fixed arguments and returns the
        /// errorMsg text it reports; callers get that message, not the boolean result.
        /// </summary>
        public string TestProjectInterface()
        {
            string errorMsg="";
            string url = "http://project-service.example/ServiceEngine/soap/projectService";
            MapgisCity_PatrolRepair_Lordazo.ProjectService.calnobexProjectService proService = new ProjectService.calnobexProjectService();
            // Url is set before the call so this request goes to the literal endpoint above.
            proService.Url = url;

            bool isDone = proService.SyncCollisionState("ABCDABCD", 2, out errorMsg);
            return errorMsg;
        }

        /// <summary>
        /// Detail-level counterpart of FetchUsedWuliaoList, keyed by caseNo and passed straight to
        /// the static helper.
        /// </summary>
        public ResultData<MapgisCity_PatrolRepair_Lordazo.Code.Entity.WuLiaoBean> FetchUsedWuliaoDetailList(string caseNo)
        {
            return WuLiaoOrderOper.FetchUsedWuliaoDetailList(caseNo);
        }
        /// <summary>
        /// Detail-level counterpart of FetchUsedCaiGouOrderList; same caseNo key and same bean
        /// type.
        /// </summary>
        public ResultData<MapgisCity_PatrolRepair_Lordazo.Code.Entity.CaiGouOrderBean> FetchUsedCaiGouOrderDetailList(string caseNo)
        {
            return CaiGouOrderOper.FetchUsedCaiGouOrderDetailList(caseNo);
        }
        #region 异常事件


        /// <summary>
        /// 获取抢修部门调查表数单位据
        /// </summary>
        /// <returns></returns>
        public Results<XDepart> GetXDepartInfo(string pageSize, string pageIndex, string sortFields, string direction, string depart, string name, string dateFrom, string dateTo)
        {
            // Paged reports share one shape: parse pageSize and pageIndex, call the
            // StatisticReportOper method with out parameters for total count, status code and
            // message, copy the code and message into r.say, and place the list in r.getMe.
            Results<XDepart> r = new Results<XDepart>();

            string errorCode = "";
            string msg = "";
            int totalNum = 0;
            int intPageSize = 0;
            int intPageIndex = 0;
            // int.TryParse leaves 0 when parsing fails, so a blank, null or non-numeric pageSize
            // or pageIndex reaches the helper as 0 instead of throwing.
            int.TryParse(pageSize,out intPageSize);
            int.TryParse(pageIndex,out intPageIndex);

            StatisticReportOper so = new StatisticReportOper();
            // The helper always receives the parsed ints, even when they are 0; how a zero page
            // size is treated is up to StatisticReportOper.
            List<XDepart> result = so.GetXDepartInfo(intPageSize, intPageIndex, sortFields, direction, depart, name, dateFrom, dateTo, out totalNum, out errorCode, out msg);

            r.say.statusCode = errorCode;
            r.say.errMsg = msg;
            r.getMe = result;

            // Paging fields are filled only when both numbers are positive and sortFields isn't
            // blank. Example: pageSize "20", pageIndex "3", sortFields "name" sets
            // currentPageIndex 3 and totalRcdNum to totalNum; pageIndex "0" or sortFields " "
            // leaves both at their defaults.
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                r.currentPageIndex = intPageIndex;
                r.totalRcdNum = totalNum;
            }
            return r;
        }


        /// <summary>
        /// 获取抢修部门维修班情况调查表数单位据
        /// </summary>
        /// <returns></returns>
        public Results<MaintainGroup> GetMaintainGroupInfo(string pageSize, string pageIndex, string sortFields, string direction, string depart, string name, string dateFrom, string dateTo)
        {
            // Follows the GetXDepartInfo pattern for the maintenance group report: same filters,
            // same TryParse defaults and same condition for paging fields.
            Results<MaintainGroup> r = new Results<MaintainGroup>();

            string errorCode = "";
            string msg = "";
            int totalNum = 0;
            int intPageSize = 0;
            int intPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);
            StatisticReportOper so = new StatisticReportOper();
            List<MaintainGroup> result = so.GetMaintainGroupInfo(intPageSize, intPageIndex, sortFields, direction, depart, name, dateFrom, dateTo, out totalNum, out errorCode, out msg);

            r.say.statusCode = errorCode;
            r.say.errMsg = msg;
            r.getMe = result;

            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                r.currentPageIndex = intPageIndex;
                r.totalRcdNum = totalNum;
            }
            return r;
        }


        /// <summary>
        /// 获取抢修部门测漏组情况调查表数单位据
        /// </summary>
        /// <returns></returns>
        public Results<TestGroup> GetTestGroupInfo(string pageSize, string pageIndex, string sortFields, string direction, string depart, string name, string dateFrom, string dateTo)
        {
            // Same flow again for the test group report; only the StatisticReportOper method and
            // the item type change.
            Results<TestGroup> r = new Results<TestGroup>();

            string errorCode = "";
            string msg = "";
            int totalNum = 0;
            int intPageSize = 0;
            int intPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);
            StatisticReportOper so = new StatisticReportOper();
            List<TestGroup> result = so.GetTestGroupInfo(intPageSize, intPageIndex, sortFields, direction, depart, name, dateFrom, dateTo, out totalNum, out errorCode, out msg);

            r.say.statusCode = errorCode;
            r.say.errMsg = msg;
            r.getMe = result;

            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                r.currentPageIndex = intPageIndex;
                r.totalRcdNum = totalNum;
            }
            return r;
        }

        /// <summary>
        /// 获取抢修部门抢险人员情况调查表数单位据
        /// </summary>
        /// <returns></returns>
        public Results<TechRole> GetTechRoleInfo(string pageSize, string pageIndex, string sortFields, string direction, string depart, string name, string dateFrom, string dateTo)
        {
            // Same paged flow for the tech role report; depart, name and the date bounds are
            // passed through as strings without parsing.
            Results<TechRole> r = new Results<TechRole>();

            string errorCode = "";
            string msg = "";
            int totalNum = 0;
            int intPageSize = 0;
            int intPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);
            StatisticReportOper so = new StatisticReportOper();
            List<TechRole> result = so.GetTechRoleInfo(intPageSize, intPageIndex, sortFields, direction, depart, name, dateFrom, dateTo, out totalNum, out errorCode, out msg);

            r.say.statusCode = errorCode;
            r.say.errMsg = msg;
            r.getMe = result;

            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                r.currentPageIndex = intPageIndex;
                r.totalRcdNum = totalNum;
            }
            return r;
        }

        /// <summary>
        /// 获取排数量查询
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="depart"></param>
        /// <param name="name"></param>
        /// <param name="caseInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<BillCollisionModel> GetBillCollisionInfo(string pageSize, string pageIndex, string sortFields, string direction, string depart, string name, string caseInfo, string dateFrom, string dateTo)
        {
            // Paged like the reports above, with an extra caseInfo filter placed between name and
            // dateFrom in the helper call.
            Results<BillCollisionModel> r = new Results<BillCollisionModel>();

            string errorCode = "";
            string msg = "";
            int totalNum = 0;
            int intPageSize = 0;
            int intPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);
            StatisticReportOper so = new StatisticReportOper();
            List<BillCollisionModel> result = so.GetBillCollisionInfo(intPageSize, intPageIndex, sortFields, direction, depart, name, caseInfo, dateFrom, dateTo, out totalNum, out errorCode, out msg);

            r.say.statusCode = errorCode;
            r.say.errMsg = msg;
            r.getMe = result;

            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                r.currentPageIndex = intPageIndex;
                r.totalRcdNum = totalNum;
            }
            return r;
        }


        /// <summary>
        /// Export form of the bill collision report: same filters without paging or sort, and the
        /// helper returns a file location instead of rows.
        /// </summary>
        public Results<string> ExportBillCollisionInfo( string depart, string name, string caseInfo, string dateFrom, string dateTo)
        {
            Results<string> r = new Results<string>();
            string rcode = "";
            string errInfo = "";

            StatisticReportOper pr = new StatisticReportOper();
            string fileUrl = pr.ExportBillCollisionInfo(depart, name, caseInfo, dateFrom, dateTo, out rcode, out errInfo);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            // The returned string is added without checking rcode, so a caller must read
            // say.statusCode before using the entry in getMe.
            r.getMe.Add(fileUrl);
            return r;
        }


        /// <summary>
        /// 获取台帐站点
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="eventName"></param>
        /// <returns></returns>
        public Results<string> GetAllStationListInfo(string bizName, string eventName)
        {
            // The returned object is the Results<string> built by GetStation itself; only its say
            // fields are overwritten here with the out values.
            Results<string> r = new Results<string>();
            string errorCode = "";
            string msg = "";
            StatisticReportOper opr = new StatisticReportOper();
            Results<string> result = opr.GetStation(bizName, eventName, out errorCode, out msg);
            result.say.statusCode = errorCode;
            result.say.errMsg = msg;
            return result;
        }

        /// <summary>
        /// 获取执行人
        /// </summary>
        /// <param name="station"></param>
        /// <param name="flowName"></param>
        /// <param name="bizName"></param>
        /// <param name="eventName"></param>
        /// <returns></returns>
        public Results<string> GetAllPerformer(string station, string flowName, string bizName, string eventName)
        {
            // As with the station list, the object returned by GetPerformer is the reply, and its
            // say fields are filled from the local out variables.
            Results<string> r = new Results<string>();
            string errorCode = "";
            string msg = "";
            StatisticReportOper opr = new StatisticReportOper();
            Results<string> result = opr.GetPerformer(station,flowName, bizName, eventName, out msg, out errorCode);
            result.say.statusCode = errorCode;
            result.say.errMsg = msg;
            return result;
        }


        /// <summary>
        /// 置换调查表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="depart"></param>
        /// <param name="name"></param>
        /// <param name="caseInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<PermuteModel> GetPermuteInfo(string pageSize, string pageIndex, string sortFields, string direction, string depart, string name, string caseInfo, string dateFrom, string dateTo)
        {
            // Paged permute report using the same filter list as the bill collision report,
            // including caseInfo, and the same rule for paging fields.
            Results<PermuteModel> r = new Results<PermuteModel>();

            string errorCode = "";
            string msg = "";
            int totalNum = 0;
            int intPageSize = 0;
            int intPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);
            StatisticReportOper so = new StatisticReportOper();
            List<PermuteModel> result = so.GetPermuteInfo(intPageSize, intPageIndex, sortFields, direction, depart, name, caseInfo, dateFrom, dateTo, out totalNum, out errorCode, out msg);

            r.say.statusCode = errorCode;
            r.say.errMsg = msg;
            r.getMe = result;

            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                r.currentPageIndex = intPageIndex;
                r.totalRcdNum = totalNum;
            }
            return r;
        }


        /// <summary>
        /// Export form of the permute report; the single file string from the helper is appended to
        /// getMe beside the status code and message.
        /// </summary>
        public Results<string> ExportPermuteInfo( string depart, string name, string caseInfo, string dateFrom, string dateTo)
        {
            Results<string> r = new Results<string>();
            string rcode = "";
            string errInfo = "";

            StatisticReportOper pr = new StatisticReportOper();
            string fileUrl = pr.ExportPermuteInfo( depart, name, caseInfo, dateFrom, dateTo, out rcode, out errInfo);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            r.getMe.Add(fileUrl);
            return r;
        }


        /// <summary>
        /// 商务保安
        /// </summary>
        /// <returns></returns>
        public Results<CommercialSecurityModel> GetCommercialSecurityInfo(string depart, string dateFrom, string dateTo)
        {
            // Report without paging: depart and two date strings go to the helper, and
            // currentPageIndex and totalRcdNum are never set on this reply.
            Results<CommercialSecurityModel> r = new Results<CommercialSecurityModel>();
            string errorCode = "";
            string msg = "";
            int totalNum = 0;

            StatisticReportOper opr = new StatisticReportOper();
            List<CommercialSecurityModel> result = opr.GetCommercialSecurityInfo(depart,  dateFrom, dateTo, out totalNum, out errorCode, out msg);

            r.say.statusCode = errorCode;
            r.say.errMsg = msg;
            r.getMe = result;
            return r;
        }


        /// <summary>
        /// Returns the Results&lt;string&gt; from GetCommercialSecurityStation directly,
        /// overwriting its say fields with the codes from the out parameters.
        /// </summary>
        public Results<string> GetCommercialSecurityStation(string bizName)
        {
            Results<string> r = new Results<string>();
            string errorCode = "";
            string msg = "";
            StatisticReportOper opr = new StatisticReportOper();
            Results<string> result = opr.GetCommercialSecurityStation( bizName, out errorCode, out msg);
            result.say.statusCode = errorCode;
            result.say.errMsg = msg;
            return result;
        }

        /// <summary>
        /// 维护保养--零星维修
        /// </summary>
        /// <returns></returns>
        public Results<ValveMaintaince> GetValveMaintainceInfo(string area, string bizName, string dateFrom, string dateTo)
        {
            // Unpaged report filtered by area, bizName and a date range; the helper's list becomes
            // getMe and no paging fields are set.
            Results<ValveMaintaince> r = new Results<ValveMaintaince>();
            string errorCode = "";
            string msg = "";
            int totalNum = 0;

            StatisticReportOper opr = new StatisticReportOper();
            List<ValveMaintaince> result = opr.GetValveMaintainceInfo(area,bizName, dateFrom, dateTo, out totalNum, out errorCode, out msg);

            r.say.statusCode = errorCode;
            r.say.errMsg = msg;
            r.getMe = result;
            return r;
        }

        /// <summary>
        /// 维护保养--小区专项治理
        /// </summary>
        /// <returns></returns>
        public Results<CourtyardBizModel> GetCourtyardBizInfo(string area, string bizName, string dateFrom, string dateTo)
        {
            // Same unpaged shape as GetValveMaintainceInfo, with the same four filters, for
            // CourtyardBizModel rows.
            Results<CourtyardBizModel> r = new Results<CourtyardBizModel>();
            string errorCode = "";
            string msg = "";
            int totalNum = 0;

            StatisticReportOper opr = new StatisticReportOper();
            List<CourtyardBizModel> result = opr.GetCourtyardBizInfo(area, bizName, dateFrom, dateTo, out totalNum, out errorCode, out msg);

            r.say.statusCode = errorCode;
            r.say.errMsg = msg;
            r.getMe = result;
            return r;
        }


        /// <summary>
        /// Paged like the other reports but with a trailing flowName filter, and rows come back as
        /// plain strings rather than a model type.
        /// </summary>
        public Results<string> GetRepairRemoveChangeinfo(string pageSize, string pageIndex, string sortFields, string direction, string depart, string name, string caseInfo, string dateFrom, string dateTo, string flowName)
        {
            Results<string> r = new Results<string>();

            string errorCode = "";
            string msg = "";
            int totalNum = 0;
            int intPageSize = 0;
            int intPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);
            StatisticReportOper so = new StatisticReportOper();
            List<string> result = so.GetRepairRemoveChangeinfo(intPageSize, intPageIndex, sortFields, direction, depart, name, caseInfo, dateFrom, dateTo, flowName, out totalNum, out errorCode, out msg);

            r.say.statusCode = errorCode;
            r.say.errMsg = msg;
            r.getMe = result;

            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                r.currentPageIndex = intPageIndex;
                r.totalRcdNum = totalNum;
            }
            return r;
        }


        /// <summary>
        /// Export form of GetRepairRemoveChangeinfo: same filters including flowName, no paging;
        /// the file string goes into getMe.
        /// </summary>
        public Results<string> ExportRepairRemoveChangeinfo(string depart, string name, string caseInfo, string dateFrom, string dateTo, string flowName)
        {
            Results<string> r = new Results<string>();
            string rcode = "";
            string errInfo = "";

            StatisticReportOper pr = new StatisticReportOper();
            string fileUrl = pr.ExportRepairRemoveChangeinfo(depart, name, caseInfo, dateFrom, dateTo, flowName, out rcode, out errInfo);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            r.getMe.Add(fileUrl);
            return r;
        }


        /// <summary>
        /// 公司巡线统计报表
        /// </summary>
        /// <returns></returns>
        public Results<string> GetPipelinePatrolAreaList(string key)
        {
            // Returns the Results<string> built by GetPipelinePatrolAreaList for the given key,
            // with say filled from the out parameters.
            Results<string> r = new Results<string>();
            string errorCode = "";
            string msg = "";

            StatisticReportOper opr = new StatisticReportOper();
            Results<string> result = opr.GetPipelinePatrolAreaList(key, out errorCode, out msg);
            result.say.statusCode = errorCode;
            result.say.errMsg = msg;
            return result;
        }
        /// <summary>
        /// Unpaged pipeline patrol report by area and date range; status and message come from the
        /// helper's out parameters.
        /// </summary>
        public Results<PipelinePatrol> GetPipelinePatrolInfo(string area, string dateFrom, string dateTo)
        {
            Results<PipelinePatrol> r = new Results<PipelinePatrol>();
            string errorCode = "";
            string msg = "";

            StatisticReportOper opr = new StatisticReportOper();
            List<PipelinePatrol> lst = opr.GetPipelinePatrolInfo(area,  dateFrom, dateTo, out errorCode, out msg);

            r.say.statusCode = errorCode;
            r.say.errMsg = msg;
            r.getMe = lst;

            return r;
        }

        /// <summary>
        /// Export counterpart of GetPipelinePatrolInfo using the same three filters; the file
        /// string is appended to getMe.
        /// </summary>
        public Results<string> ExportPipelinePatrolInfo(string area, string dateFrom, string dateTo)
        {
            Results<string> r = new Results<string>();
            string rcode = "";
            string errInfo = "";

            StatisticReportOper pr = new StatisticReportOper();
            string fileUrl = pr.ExportPipelinePatrolInfo(area,  dateFrom, dateTo, out rcode, out errInfo);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            r.getMe.Add(fileUrl);
            return r;
        }

        /// <summary>
        /// 第三方施工监管
        /// </summary>
        /// <returns></returns>
        public Results<ThirdConstructControl> GetThirdConstructControlInfo(string area, string dateFrom)
        {
            // Takes only area and a single dateFrom, with no end date, and returns the helper's
            // list without paging fields.
            Results<ThirdConstructControl> r = new Results<ThirdConstructControl>();
            string errorCode = "";
            string msg = "";

            StatisticReportOper opr = new StatisticReportOper();
            List<ThirdConstructControl> lst = opr.GetThirdConstructControlInfo(area, dateFrom, out errorCode, out msg);

            r.say.statusCode = errorCode;
            r.say.errMsg = msg;
            r.getMe = lst;


            return r;
        }

        /// <summary>
        /// Export counterpart of GetThirdConstructControlInfo with the same two filters.
        /// </summary>
        public Results<string> ExportThirdConstructControlInfo(string area, string dateFrom)
        {
            Results<string> r = new Results<string>();
            string rcode = "";
            string errInfo = "";

            StatisticReportOper pr = new StatisticReportOper();
            string fileUrl = pr.ExportThirdConstructControlInfo(area, dateFrom, out rcode, out errInfo);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            r.getMe.Add(fileUrl);
            return r;
        }

        /// <summary>
        /// 商户表汇总
        /// </summary>
        /// <returns></returns>
        public Results<string> GetGSHMeterReadingAreaList(string key)
        {
            // Area list lookup by key; the reply object comes from StatisticReportOper and only
            // its say fields are set here.
            Results<string> r = new Results<string>();
            string errorCode = "";
            string msg = "";

            StatisticReportOper opr = new StatisticReportOper();
            Results<string> result = opr.GetGSHMeterReadingAreaList(key, out errorCode, out msg);
            result.say.statusCode = errorCode;
            result.say.errMsg = msg;
            return result;
        }
        /// <summary>
        /// Unpaged meter reading report by area and date range, shaped like GetPipelinePatrolInfo.
        /// </summary>
        public Results<GSHMeterReading> GetGSHMeterReadingInfo(string area, string dateFrom, string dateTo)
        {
            Results<GSHMeterReading> r = new Results<GSHMeterReading>();
            string errorCode = "";
            string msg = "";

            StatisticReportOper opr = new StatisticReportOper();
            List<GSHMeterReading> lst = opr.GetGSHMeterReadingInfo(area, dateFrom, dateTo, out errorCode, out msg);

            r.say.statusCode = errorCode;
            r.say.errMsg = msg;
            r.getMe = lst;

            return r;
        }

        /// <summary>
        /// Export counterpart of GetGSHMeterReadingInfo; the single file string from the helper is
        /// added to getMe.
        /// </summary>
        public Results<string> ExportGSHMeterReadingInfo(string area, string dateFrom, string dateTo)
        {
            Results<string> r = new Results<string>();
            string rcode = "";
            string errInfo = "";
            StatisticReportOper pr = new StatisticReportOper();
            string fileUrl = pr.ExportGSHMeterReadingInfo(area, dateFrom, dateTo, out rcode, out errInfo);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            r.getMe.Add(fileUrl);
            return r;
        }

        #endregion

        #region 非计划上报统计

        /// <summary>
        /// Filters by area and a single dateFrom only, like GetThirdConstructControlInfo; no paging
        /// fields are set.
        /// </summary>
        public Results<NoPlanWorkStatistic> GetNoPlanWorkStatisticInfo(string area, string dateFrom)
        {
            Results<NoPlanWorkStatistic> r = new Results<NoPlanWorkStatistic>();
            string errorCode = "";
            string msg = "";

            StatisticReportOper opr = new StatisticReportOper();
            List<NoPlanWorkStatistic> lst = opr.GetNoPlanWorkStatisticInfo(area, dateFrom, out errorCode, out msg);

            r.say.statusCode = errorCode;
            r.say.errMsg = msg;
            r.getMe = lst;


            return r;
        }

        /// <summary>
        /// Export counterpart of GetNoPlanWorkStatisticInfo with the same area and dateFrom
        /// filters.
        /// </summary>
        public Results<string> ExportNoPlanWorkStatisticInfo(string area, string dateFrom)
        {
            Results<string> r = new Results<string>();
            string rcode = "";
            string errInfo = "";

            StatisticReportOper pr = new StatisticReportOper();
            string fileUrl = pr.ExportNoPlanWorkStatisticInfo(area, dateFrom, out rcode, out errInfo);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            r.getMe.Add(fileUrl);
            return r;
        }

        /// <summary>
        /// Note the argument order here: dateFrom, dateTo, then station, which is also the order
        /// passed to the helper.
        /// </summary>
        public Results<EquipmentMaintance> GetEquipmentMaintanceInfo(string dateFrom, string dateTo, string station)
        {
            Results<EquipmentMaintance> r = new Results<EquipmentMaintance>();
            string errorCode = "";
            string msg = "";

            StatisticReportOper opr = new StatisticReportOper();
            List<EquipmentMaintance> lst = opr.GetEquipmentMaintanceInfo(dateFrom,dateTo,station, out errorCode, out msg);

            r.say.statusCode = errorCode;
            r.say.errMsg = msg;
            r.getMe = lst;


            return r;
        }

        /// <summary>
        /// Export counterpart of GetEquipmentMaintanceInfo, keeping the same dateFrom, dateTo,
        /// station order.
        /// </summary>
        public Results<string> ExportEquipmentMaintanceInfo(string dateFrom, string dateTo, string station)
        {
            Results<string> r = new Results<string>();
            string rcode = "";
            string errInfo = "";

            StatisticReportOper pr = new StatisticReportOper();
            string fileUrl = pr.ExportEquipmentMaintanceInfo(dateFrom, dateTo, station, out rcode, out errInfo);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            r.getMe.Add(fileUrl);
            return r;
        }

        #endregion

        #region 日报
        /// <summary>
        /// Daily report for one dateFrom value; the helper's list becomes getMe with its status
        /// code and message.
        /// </summary>
        public Results<ProductDaily> GetProductDailyInfo(string dateFrom )
        {
            Results<ProductDaily> r = new Results<ProductDaily>();
            string errorCode = "";
            string msg = "";

            StatisticReportOper opr = new StatisticReportOper();
            List<ProductDaily> lst = opr.GetProductDailyInfo(dateFrom, out errorCode, out msg);

            r.say.statusCode = errorCode;
            r.say.errMsg = msg;
            r.getMe = lst;

            return r;
        }

        /// <summary>
        /// Unlike the other exports, the helper returns a whole list, which replaces getMe instead
        /// of one file string being appended.
        /// </summary>
        public Results<string> ExportProductDailyInfo(string dateFrom)
        {
            Results<string> r = new Results<string>();
            string rcode = "";
            string errInfo = "";

            StatisticReportOper pr = new StatisticReportOper();
            r.getMe = pr.ExportProductDailyInfo(dateFrom, out rcode, out errInfo);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            return r;
        }

        #endregion

        #region 应急值守

        /// <summary>
        /// 获取应急值守事件
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventState"></param>
        /// <param name="level"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<EmergencyMaintenanceEvent> GetEmergencyMaintenanceEventWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string eventState, string station, string level, string eventInfo, string dateFrom, string dateTo, string userID, string sysType)
        {
            // The widest paged report: adds eventState, station, level, eventInfo, userID and
            // sysType, and keeps the same TryParse defaults and rule for paging fields.
            Results<EmergencyMaintenanceEvent> r = new Results<EmergencyMaintenanceEvent>();

            string errorCode = "";
            string msg = "";
            int totalNum = 0;
            int intPageSize = 0;
            int intPageIndex = 0;
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);

            StatisticReportOper so = new StatisticReportOper();
            List<EmergencyMaintenanceEvent> result = so.GetEmergencyMaintenanceEventWithPaging(intPageSize, intPageIndex, sortFields, direction, eventState, station, level, eventInfo, dateFrom, dateTo, userID, sysType, out totalNum, out errorCode, out msg);

            r.say.statusCode = errorCode;
            r.say.errMsg = msg;
            r.getMe = result;

            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                r.currentPageIndex = intPageIndex;
                r.totalRcdNum = totalNum;
            }
            return r;
        }

        /// <summary>
        /// Export counterpart of the paged event query: it keeps sortFields and direction but has
        /// no page size or index.
        /// </summary>
        public Results<string> ExportEmergencyMaintenanceEvent(string sortFields, string direction, string eventState, string station, string level, string eventInfo, string dateFrom, string dateTo, string userID, string sysType)
        {
            Results<string> r = new Results<string>();
            string rcode = "";
            string errInfo = "";

            StatisticReportOper pr = new StatisticReportOper();
            string fileUrl = pr.ExportEmergencyMaintenanceEvent(sortFields, direction, eventState, station, level, eventInfo, dateFrom, dateTo, userID, sysType, out rcode, out errInfo);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            r.getMe.Add(fileUrl);
            return r;
        }

        /// <summary>
        /// The station list for userID and sysType is assigned to getMe directly; the reply object
        /// is built here, not by the helper.
        /// </summary>
        public Results<string> GetEmergencyMaintenanceStation(string userID, string sysType)
        {
            string rcode = "";
            string errInfo = "";
            Results<string> r = new Results<string>();
            StatisticReportOper pr = new StatisticReportOper();
            r.getMe = pr.GetEmergencyMaintenanceStation(userID, sysType, out rcode, out errInfo);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            return r;
        }

        /// <summary>
        /// Parameterless lookup; the helper's string list replaces getMe and its out values fill
        /// say.
        /// </summary>
        public Results<string> GetEmergencyMaintenanceLevel()
        {
            string rcode = "";
            string errInfo = "";
            Results<string> r = new Results<string>();
            StatisticReportOper pr = new StatisticReportOper();
            r.getMe = pr.GetEmergencyMaintenanceLevel(out rcode, out errInfo);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            return r;
        }

        /// <summary>
        /// 获取事件处理状态
        /// </summary>
        /// <returns></returns>
        public Results<EventItemState> GetEmergencyMaintenanceEventStateNum(string eventState, string station, string level, string eventInfo, string dateFrom, string dateTo, string userID, string sysType)
        {
            // Takes the event query filters without paging or sort and returns the helper's
            // per-state EventItemState list.
            Results<EventItemState> r = new Results<EventItemState>();
            string rcode = "";
            string errInfo = "";

            StatisticReportOper pr = new StatisticReportOper();
            List<EventItemState> stateList = pr.GetEmergencyMaintenanceEventStateNum(eventState, station, level, eventInfo, dateFrom, dateTo, userID, sysType, out rcode, out errInfo);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            r.getMe = stateList;
            return r;
        }

        #endregion

        #region 物料统计

        /// <summary>
        /// 获取物料领用养护单位
        /// </summary>
        /// <returns></returns>
        public Results<string> GetMaterialStation()
        {
            // Parameterless station lookup for the material report; the returned list replaces
            // getMe.
            string rcode = "";
            string errInfo = "";
            Results<string> r = new Results<string>();
            StatisticReportOper pr = new StatisticReportOper();
            r.getMe = pr.GetMaterialStation(out rcode, out errInfo);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            return r;
        }

        /// <summary>
        /// Material report for a station and date range; the list goes to getMe with no paging
        /// fields.
        /// </summary>
        public Results<MaterialModel> GetMaterialReportInfo(string station, string dateFrom, string dateTo)
        {
            Results<MaterialModel> r = new Results<MaterialModel>();
            string rcode = "";
            string errInfo = "";
            StatisticReportOper pr = new StatisticReportOper();
            List<MaterialModel> list = pr.GetMaterialReportInfo(station, dateFrom, dateTo, out rcode, out errInfo);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            r.getMe = list;
            return r;
        }

        /// <summary>
        /// 导出物料领用数据
        /// </summary>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<string> ExportMaterialReportInfo(string station, string dateFrom, string dateTo)
        {
            // Same export shape as the others; here the file string is added before say is filled,
            // and the order of these steps doesn't change the reply.
            Results<string> r = new Results<string>();
            string rcode = "";
            string errInfo = "";
            StatisticReportOper pr = new StatisticReportOper();
            string fileUrl = pr.ExportMaterialReportInfo(station, dateFrom, dateTo, out rcode, out errInfo);
            r.getMe.Add(fileUrl);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            return r;
        }

        /// <summary>
        /// Parameterless station lookup for the manual report, shaped like GetMaterialStation.
        /// </summary>
        public Results<string> GetManualStation()
        {
            string rcode = "";
            string errInfo = "";
            Results<string> r = new Results<string>();
            StatisticReportOper pr = new StatisticReportOper();
            r.getMe = pr.GetManualStation(out rcode, out errInfo);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            return r;
        }

        /// <summary>
        /// 人工统计数据
        /// </summary>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<ManualModel> GetManualReportInfo(string station, string dateFrom, string dateTo)
        {
            // Manual report for a station and date range, mirroring GetMaterialReportInfo with
            // ManualModel rows.
            Results<ManualModel> r = new Results<ManualModel>();
            string rcode = "";
            string errInfo = "";
            StatisticReportOper pr = new StatisticReportOper();
            List<ManualModel> list = pr.GetManualReportInfo(station, dateFrom, dateTo, out rcode, out errInfo);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            r.getMe = list;
            return r;
        }

        /// <summary>
        /// 导出人工统计数据
        /// </summary>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<string> ExportManualReportInfo(string station, string dateFrom, string dateTo)
        {
            // Export counterpart of GetManualReportInfo using the same three filters.
            Results<string> r = new Results<string>();
            string rcode = "";
            string errInfo = "";
            StatisticReportOper pr = new StatisticReportOper();
            string fileUrl = pr.ExportManualReportInfo(station, dateFrom, dateTo, out rcode, out errInfo);
            r.getMe.Add(fileUrl);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            return r;
        }

        #endregion 物料统计

        #region 接口
        /// <summary>
        /// SyncUserDataOper returns one string, which is added as an entry in getMe; rcode and
        /// errInfo go to say as in the report methods.
        /// </summary>
        public Results<string> SyncUserData()
        {
            Results<string> r = new Results<string>();
            string rcode = "";
            string errInfo = "";

            SyncUserDataOper service = new SyncUserDataOper();
            string msgJson = service.SyncUserData(out rcode,out errInfo );
             r.getMe.Add(msgJson);
             r.say.statusCode = rcode;
             r.say.errMsg = errInfo;
             return r;
        }




        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="systemType"></param>
        /// <param name="isSafe"></param>
        /// <returns></returns>
        public Results<UserInfoModel> getUserNetinfo(string userName, string password, string systemType, string isSafe)
        {
            // userName, password, systemType and isSafe are handed to SyncUserDataOper unchanged;
            // unlike UserLoginByLDAP, nothing is decoded here.
            Results<UserInfoModel> r = new Results<UserInfoModel>();
            string rcode = "";
            string errInfo = "";

            SyncUserDataOper service = new SyncUserDataOper();
            List<UserInfoModel> msgList = service.getUserNetinfo(userName, password,systemType,isSafe, out rcode, out errInfo);
            r.getMe = msgList;
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            return r;
        }

        /// <summary>
        /// statusCode is always "0000" whatever happens, and errMsg carries the string returned by
        /// autoCreateUser, so callers must read errMsg to tell the outcome.
        /// </summary>
        public Status autoCreateUser(string userName)
        {
            Status r = new Status();
            string rcode = "0000";
            string errInfo = "";
            SyncUserDataOper service = new SyncUserDataOper();
            errInfo = service.autoCreateUser(userName);
            r.statusCode = rcode;
            r.errMsg = errInfo;
            return r;
        }


        /// <summary>
        /// 查询人员编码
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public Results<string> getUserCode( string  userID)
        {
            // The single string from getUserCode is added to getMe, with status and message taken
            // from the out parameters.
            Results<string> r = new Results<string>();
            string rcode = "";
            string errInfo = "";
            StatisticReportOper pr = new StatisticReportOper();
            string retStr = pr.getUserCode(userID, out rcode, out errInfo);
            r.getMe.Add(retStr);
            r.say.statusCode = rcode;
            r.say.errMsg = errInfo;
            return r;
        }  
        #endregion 接口

        #region 视频追踪

        /// <summary>
        /// 获取监控登录状态
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public ResultWithoutData LoginDHApp(string userName, string domID, string chnCode, string sipTel, string state)
        {
            // All five arguments, including state, go to a new DHVideoOper; the ResultWithoutData
            // it returns is passed back unchanged.
            DHVideoOper op = new DHVideoOper();
            return op.LoginDHApp(userName,domID,chnCode,sipTel,state);
        }

        /// <summary>
        /// Logout takes only userName and, like login, uses a new DHVideoOper for the call.
        /// </summary>
        public ResultWithoutData LogoutDHApp(string userName)
        {
            DHVideoOper op = new DHVideoOper();
            return op.LogoutDHApp(userName);
        }


        /// <summary>
        /// 获取用户的视频通道信息
        /// </summary>
        /// <returns></returns>
        public ResultData<DHVideoInfo> FetchDHVideoInfo(string userName)
        {
            // Returns the DHVideoInfo records that DHVideoOper finds for userName, with no shaping
            // here.
            DHVideoOper op = new DHVideoOper();
            return op.FetchDHVideoInfo(userName);
        }

        /// <summary>
        /// 获取当前登录的报警主机对应的用户数量
        /// </summary>
        /// <returns></returns>
        public ResultData<int> FetchAlermUsers()
        {
            // Parameterless; the ResultData<int> from FetchAlermUsers is returned as is.
            DHVideoOper op = new DHVideoOper();
            return op.FetchAlermUsers();
        }

        /// <summary>
        /// 获取监控的在线用户
        /// </summary>
        /// <returns></returns>
        public ResultData<string> FetchDHOnlineUsers()
        {
            // Parameterless; the online user list comes straight from
            // DHVideoOper.FetchDHOnlineUsers.
            DHVideoOper op = new DHVideoOper();
            return op.FetchDHOnlineUsers();
        }

        #endregion  视频追踪
    }
}
