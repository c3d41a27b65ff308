/*
 * Exposes the IREST service operations as thin adapters between the web endpoint and the
 * data-access operation classes. Most methods follow the same steps. They turn string paging
 * arguments into integers with int.TryParse and create a fresh operation object. They call it with
 * out arguments for the total count, status code and error text, then copy those into a Results<T>
 * envelope: getMe holds the rows and say holds the status. The class keeps no fields, so calls
 * share nothing except the database and can arrive in any order. A few operations build
 * parameterised SQL themselves and call DataBaseHelper directly. These are hazard-item upload,
 * patrol-record attachment, project lookup and the patrol-record check, and they report through
 * ResultWithoutData, Results<bool> or a hand-built JSON Message.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text.RegularExpressions;
using System.Web;
using CityServer.LogManager;
using CityServer.Lawer;
using CityServer.IxreDex.DAL;
using CityServer.IxreDex.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.Data;
using System.Data.SqlClient;
using TelnoDex;
using MelveTec.WorkFlowModel;
using EventManageOper = CityServer.IxreDex.DAL.EventManageOper;

namespace CityServer.IxreDex
{
    /// <summary>
    /// Has no fields or constructor logic; every operation creates its own helper objects, so
    /// behaviour never depends on which operation ran before or on how the host reuses the
    /// instance.
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// Passes CaseManageOper's Status straight back; no envelope or status translation is added
        /// here.
        /// </summary>
        public Status SyncProjectInfo()
        {
            CaseManageOper cap = new CaseManageOper();
            return cap.SyncProjectInfo();
        }

        /// <summary>
        /// The paging values arrive as text, and int.TryParse turns empty or unparsable text into
        /// 0, so a pageIndex of "abc" reaches GetCurrentUserDoingBox as page 0. The parsed index is
        /// echoed back in currentPageIndex rather than anything the callee reports. All filter
        /// strings are forwarded unchanged, so empty values mean whatever the callee makes of them.
        /// </summary>
        public Results<CaseItem> GetStardEventDoingBox(string userID, string pageSize, string pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string eventState, string caseStatus, string flowName, string flowNodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav)
        {
            Results<CaseItem> me = new Results<CaseItem>();
            // These starting values never reach the response: as out arguments they must be
            // assigned by GetCurrentUserDoingBox before it returns, which overwrites them.
            string statusCode = "0000";
            string errMsg = "";
            int totalRcdNum = 0, currPstr = 0, psize = 0;

            int.TryParse(pageIndex, out currPstr);
            int.TryParse(pageSize, out psize);

            EventManageOper eo = new EventManageOper();

            // caseStatus is passed last, after the out arguments, because that is where the
            // callee's parameter list puts it; isReaded and isFav stay raw strings here.
            me.getMe = eo.GetCurrentUserDoingBox(userID, psize, currPstr, sortFields, direction, sysType, businessType, operType, eventState, flowName, flowNodeName, eventInfo, dateFrom, dateTo, isReaded, isFav, out totalRcdNum, out statusCode, out errMsg, caseStatus);
            me.totalRcdNum = totalRcdNum;
            me.currentPageIndex = currPstr;
            me.say.statusCode = statusCode;
            me.say.errMsg = errMsg;
            return me;
        }

        /// <summary>
        /// The callee takes the page index before the page size and returns its out values in the
        /// order status, error text, total count, unlike the event box calls where the count comes
        /// first, so positions matter when editing this call.
        /// </summary>
        public Results<YQModal> GetApplyOverTimeInfo(string userId, string pageIndex, string pageSize, string timeFrom, string timeTo, string state, string searchInfo)
        {
            ApplayOverTimeOper applayOverTimeOper = new ApplayOverTimeOper();
            Results<YQModal> me = new Results<YQModal>();
            string statusCode = "0000";
            string errInfo = "";
            int availableCount = 0;
            int currentPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out currentPageIndex);
            // availableCount carries the page size; an empty pageSize becomes 0 and is passed on
            // as such.
            int.TryParse(pageSize, out availableCount);
            me.getMe = applayOverTimeOper.GetApplyOverTimeInfo(userId, currentPageIndex, availableCount, timeFrom, timeTo, state, searchInfo, out statusCode, out errInfo, out totalRcdNum);
            me.totalRcdNum = totalRcdNum;
            me.currentPageIndex = currentPageIndex;
            me.say.statusCode = statusCode;
            me.say.errMsg = errInfo;
            return me;
        }

        /// <summary>
        /// Returns the bare list from ApplayOverTimeOper with no status envelope; index and caseNo
        /// stay strings and are forwarded as received.
        /// </summary>
        public List<UserInfoModal> GetCheckMan(string flowName, string index, string caseNo)
        {
            ApplayOverTimeOper applayOverTimeOper = new ApplayOverTimeOper();
            return applayOverTimeOper.GetCheckMan(flowName, index, caseNo);
        }

        public Results<string> ApplyOverTime(string caseNo, string flowName, string underTakeId, string applyId, string time, string reason)
        {
            Results<string> me = new Results<string>();
            ApplayOverTimeOper applayOverTimeOper = new ApplayOverTimeOper();
            // The single string returned by ApplyOverTime decides the status. An empty or
            // whitespace value keeps statusCode "0000" with an empty message. Any other text, for
            // example "审核人不存在", is copied into errMsg and statusCode becomes "1000". The same
            // string is added to getMe in every case, so even a blank result produces a
            // one-element list.
            string ID = applayOverTimeOper.ApplyOverTime(caseNo, flowName, underTakeId, applyId, time, reason);
            me.getMe.Add(ID);
            me.say.errMsg = "";
            me.say.statusCode = "0000";
            if (!string.IsNullOrWhiteSpace(ID))
            {
                me.say.errMsg = ID;
                me.say.statusCode = "1000";
            }
            return me;
        }

        /// <summary>
        /// 申请延期
        /// </summary>
        /// <param name="ID">ID</param>
        /// <param name="caseNo">案发编号</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="state">状态</param>
        /// <param name="underTakeId">承办人id</param>
        /// <param name="checkId">审核人id</param>
        /// <param name="checkIdea">审核意见</param>
        /// <param name="timeSet">延期时间（未去重调整的原始数据）</param>
        /// <returns></returns>
        public string CheckApplyOverTime(string ID, string caseNo, string flowName, string state, string checkIdea, string checkId, string underTakeId, string timeSet)
        {
            // The eight arguments are forwarded positionally in this method's own signature order,
            // and the callee's text is returned as is with no status wrapping.
            ApplayOverTimeOper applayOverTimeOper = new ApplayOverTimeOper();
            string info = applayOverTimeOper.CheckApplyOverTime(ID, caseNo, flowName, state, checkIdea, checkId, underTakeId, timeSet);
            return info;
        }

        //钉钉考勤同步
        public string SysncDingDingKQData(string startTime, string endTime)
        {
            // startTime and endTime are passed on unparsed; any validation or date conversion
            // happens inside DingDingOper, and its text result is returned directly.
            DingDingOper dingDingOper = new DingDingOper();
            return dingDingOper.SysncDingDingKQData(startTime, endTime);
        }

        /// <summary>
        /// Same paging shape as GetApplyOverTimeInfo. The parsed page index is echoed back, while
        /// the page size only travels to the callee.
        /// </summary>
        public Results<AttendanceModal> AttendanceData(string pageIndex, string pageSize, string dateFrom, string dateTo, string state, string searchInfo)
        {
            DingDingOper dingDingOper = new DingDingOper();
            Results<AttendanceModal> me = new Results<AttendanceModal>();
            string statusCode = "0000";
            string errInfo = "";
            int availableCount = 0; //每页显示的记录数
            int currentPageIndex = 0; //当前页面
            int totalRcdNum = 0; //总的记录数
            int.TryParse(pageIndex, out currentPageIndex);
            int.TryParse(pageSize, out availableCount);
            me.getMe = dingDingOper.AttendanceData(currentPageIndex, availableCount, dateFrom, dateTo, state, searchInfo, out statusCode, out errInfo, out totalRcdNum);
            me.totalRcdNum = totalRcdNum;
            me.currentPageIndex = currentPageIndex;
            me.say.statusCode = statusCode;
            me.say.errMsg = errInfo;
            return me;
        }

        /// <summary>
        /// Unpaged: the export call returns every matching record, optionally narrowed by the
        /// choseId list. Only the status fields are copied, so totalRcdNum and currentPageIndex are
        /// never set here.
        /// </summary>
        public Results<AttendanceModal> ExportAttendanceData(string accountName, string dateFrom, string dateTo, string state, string searchInfo, string choseId)
        {
            DingDingOper dingDingOper = new DingDingOper();
            Results<AttendanceModal> me = new Results<AttendanceModal>();
            string statusCode = "0000";
            string errInfo = "";
            // accountName goes first to the callee; the out arguments arrive as status then error
            // text, with no count.
            me.getMe = dingDingOper.ExportAttendanceData(accountName,dateFrom, dateTo, state, searchInfo, choseId, out statusCode, out errInfo);
            me.say.statusCode = statusCode;
            me.say.errMsg = errInfo;
            return me;
        }
        /// <summary>
        /// Monthly export with no paging; the month range is given by TimeFrom and TimeTo, and the
        /// callee's status and error text are the only metadata copied back.
        /// </summary>
        public Results<MonthAttendance> ExportMonthAttendanceData(string TimeFrom, string TimeTo, string accountName, string searchInfo)
        {
            DingDingOper dingDingOper = new DingDingOper();
            Results<MonthAttendance> me = new Results<MonthAttendance>();
            string statusCode = "0000";
            string errInfo = "";
            me.getMe = dingDingOper.ExportMonthAttendanceData(TimeFrom, TimeTo, accountName, searchInfo, out statusCode, out errInfo);
            me.say.statusCode = statusCode;
            me.say.errMsg = errInfo;
            return me;
        }

        /// <summary>
        /// Returns YHOper's ResModal unchanged; caseNo, flowName and eventNo are forwarded in that
        /// order.
        /// </summary>
        public ResModal GetProjectInfo(string caseNo, string flowName, string eventNo)
        {
            YHOper yHOper = new YHOper();
            return yHOper.GetProjectInfo(caseNo, flowName, eventNo);
        }

        public Results<string> GetProjectType()
        {
            CaseManageOper cap = new CaseManageOper();
            return cap.GetProjectType();
        }

        /// <summary>
        /// Query-string form of the account list. GetAccountPageListPost ends in the same
        /// CaseManageOper.GetAccountPageList call, so any change to the argument list must be made
        /// in both places. Unlike the event box methods, status and error start empty, but the out
        /// arguments overwrite them anyway.
        /// </summary>
        public Results<AccountModel> GetAccountPageList(string dateFrom, string dateTo, string dateField, string pageSize, string pageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere, string userId)
        {
            Results<AccountModel> me = new Results<AccountModel>();
            string statusCode = "";
            string errMsg = "";
            int availableCount = 0; //每页显示的记录数
            int currentPageIndex = 0; //当前页面
            int totalRcdNum = 0; //总的记录数
            int.TryParse(pageIndex, out currentPageIndex);
            int.TryParse(pageSize, out availableCount);
            CaseManageOper cap = new CaseManageOper();
            // The callee takes page size before page index, and totalRcdNum before status and
            // error text among the out arguments.
            me.getMe = cap.GetAccountPageList(dateFrom, dateTo, dateField, availableCount, currentPageIndex, sortFields, direction, accountName, info, sqlWhere, userId, out totalRcdNum, out statusCode, out errMsg);
            me.say.statusCode = statusCode;
            me.say.errMsg = errMsg;
            me.currentPageIndex = currentPageIndex;
            me.totalRcdNum = totalRcdNum;
            return me;
        }

        /// <summary>
        /// Same query as GetAccountPageList, but every argument is read from a form-encoded request
        /// body instead of the URL. This lets long values such as sqlWhere travel in the body.
        /// </summary>
        public Results<AccountModel> GetAccountPageListPost(Stream data)
        {
            // The whole body is read into a byte array and decoded with Encoding.Default before
            // ParseQueryString URL-decodes it into name/value pairs. For example,
            // "pageIndex=2&pageSize=20&info=a%20b" yields pageIndex "2", pageSize "20" and info "a
            // b".
            byte[] byteArray = Misc.ToByteArray(data);
            string byteString = Encoding.Default.GetString(byteArray);
            NameValueCollection nameValue = HttpUtility.ParseQueryString(byteString);
            // Each field falls back to an empty string when its key is missing or empty, so
            // nothing downstream receives null. A missing pageIndex or pageSize later parses to 0.
            string dateFrom = string.IsNullOrEmpty(nameValue["dateFrom"]) ? ("") : nameValue["dateFrom"].ToString();
            string dateTo = string.IsNullOrEmpty(nameValue["dateTo"]) ? ("") : nameValue["dateTo"].ToString();
            string dateField = string.IsNullOrEmpty(nameValue["dateField"]) ? ("") : nameValue["dateField"].ToString();
            string sortFields = string.IsNullOrEmpty(nameValue["sortFields"]) ? ("") : nameValue["sortFields"].ToString();
            string direction = string.IsNullOrEmpty(nameValue["direction"]) ? ("") : nameValue["direction"].ToString();
            string accountName = string.IsNullOrEmpty(nameValue["accountName"]) ? ("") : nameValue["accountName"].ToString();
            string info = string.IsNullOrEmpty(nameValue["info"]) ? ("") : nameValue["info"].ToString();
            string sqlWhere = string.IsNullOrEmpty(nameValue["sqlWhere"]) ? ("") : nameValue["sqlWhere"].ToString();
            string userId = string.IsNullOrEmpty(nameValue["userId"]) ? ("") : nameValue["userId"].ToString();
            string pageIndex = string.IsNullOrEmpty(nameValue["pageIndex"]) ? ("") : nameValue["pageIndex"].ToString();
            string pageSize = string.IsNullOrEmpty(nameValue["pageSize"]) ? ("") : nameValue["pageSize"].ToString();

            Results<AccountModel> me = new Results<AccountModel>();
            string statusCode = "";
            string errMsg = "";
            int availableCount = 0; //每页显示的记录数
            int currentPageIndex = 0; //当前页面
            int totalRcdNum = 0; //总的记录数
            // From here on the body matches GetAccountPageList line for line; only the source of
            // the arguments differs.
            int.TryParse(pageIndex, out currentPageIndex);
            int.TryParse(pageSize, out availableCount);
            CaseManageOper cap = new CaseManageOper();
            me.getMe = cap.GetAccountPageList(dateFrom, dateTo, dateField, availableCount, currentPageIndex, sortFields, direction, accountName, info, sqlWhere, userId, out totalRcdNum, out statusCode, out errMsg);
            me.say.statusCode = statusCode;
            me.say.errMsg = errMsg;
            me.currentPageIndex = currentPageIndex;
            me.totalRcdNum = totalRcdNum;
            return me;
        }

        /// <summary>
        /// Returns the ProjectInfoModal built by YHOper for the given code, without any envelope.
        /// </summary>
        public ProjectInfoModal GetProjectInfoList(string code)
        {
            YHOper yHOper = new YHOper();
            return yHOper.GetProjectInfoList(code);
        }

        /// <summary>
        /// Only the str member of the Base64 argument is passed on; caseNo and name go through as
        /// received.
        /// </summary>
        public string UploadImg(string caseNo, string name, Base64 data)
        {
            YHOper yHOper = new YHOper();
            return yHOper.UploadImg(caseNo, name, data.str);
        }

        /// <summary>
        /// Returns DingDingOper's project list object unchanged.
        /// </summary>
        public ProjectInfoForDD GetProjectLisForDD()
        {
            DingDingOper dingDingOper = new DingDingOper();
            return dingDingOper.GetProjectLisForDD();
        }

        /// <summary>
        /// CaseManageOper already returns a complete Results envelope, so it is returned as is.
        /// </summary>
        public Results<PatrolFeedBackWorkloadModal> PersonPatrolWorkReport(string department, string dateFrom, string dateTo)
        {
            CaseManageOper cap = new CaseManageOper();
            return cap.PersonPatrolWorkReport(department, dateFrom, dateTo);

        }

        public Results<string> GetGroupNameList()
        {
            CaseManageOper cap = new CaseManageOper();
            return cap.GetGroupNameList();
        }

        /// <summary>
        /// Returns the callee's string result directly; the report itself is produced by
        /// CaseManageOper.
        /// </summary>
        public string ExportPersonnelPatrolWorkReport(string department, string dateFrom, string dateTo)
        {
            CaseManageOper cap = new CaseManageOper();
            return cap.ExportPersonnelPatrolWorkReport(department, dateFrom, dateTo);
        }

        /// <summary>
        /// 上报隐患条目
        /// </summary>
        /// <param name="eventId">事件ID</param>
        /// <param name="tableName">事件表名</param>
        /// <param name="list">隐患条目</param>
        /// <returns></returns>
        public ResultWithoutData uploadDangerItem(string eventId, string tableName, List<DangerItem> list)
        {
            var res = new ResultWithoutData();

            // Both argument checks return before any database access, and they report one shared
            // message naming both fields.
            if (string.IsNullOrEmpty(eventId) || string.IsNullOrEmpty(tableName))
            {
                res.ResultCode = -100;
                res.ResultMessage = "error：eventId或tableName 为空";
                return res;
            }

            // tableName has to be spliced into the SQL text because an identifier cannot be sent
            // as a parameter, so it is limited to word characters and dots. In .NET, \w also
            // matches Chinese letters, so "dbo.巡检事件表" passes, while "a b" or "x;y" returns -100.
            if (!Regex.IsMatch(tableName, @"^[\w\.]+$"))
            {
                res.ResultCode = -100;
                res.ResultMessage = "error：tableName 无效";
                return res;
            }

            // Only the work-order number of the row whose id equals eventId is read; eventId
            // itself is sent as a parameter.
            string sql = $"select 工单编号 from {tableName} where id = @eventId";
            var pl1 = new List<DbPara>();
            pl1.Add(DbPara.New("eventId", eventId));

            // ExecuteScalar yields the first column of the first row. When no row matches, or the
            // value is not a string, tnv stays empty and the clauses are still inserted with an
            // empty 工单编号.
            var tn = DataBaseHelper.ExecuteScalar(sql, pl1.ToArray());
            var tnv = "";
            if (tn != null && tn is string)
            {
                tnv = (string)tn;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("insert into 隐患上报条款表(事件ID, 事件表,工单编号, 一级条款, 二级条款, 三级条款) values");
            // The parameter list is reused for the INSERT, so it is cleared first to leave only
            // the insert parameters in it.
            pl1.Clear();
            // Each item adds one value tuple and six parameters suffixed with its index. Two items
            // produce "values(@事件ID0,…,@三级条款0),(@事件ID1,…,@三级条款1)" with twelve parameters, and the
            // comma is added only between tuples. SQL Server accepts at most 2100 parameters per
            // command, so one call holds at most 350 items.
            for (int i = 0; i < list.Count; i++)
            {
                sb.Append($"(@事件ID{i},@事件表{i},@工单编号{i},@一级条款{i},@二级条款{i},@三级条款{i})");
                if (i < list.Count - 1)
                {
                    sb.Append(",");
                }

                // eventId, tableName and the looked-up work-order number repeat in every tuple;
                // only the three clause levels vary by item.
                pl1.Add(DbPara.New($"事件ID{i}", eventId));
                pl1.Add(DbPara.New($"事件表{i}", tableName));
                pl1.Add(DbPara.New($"工单编号{i}", tnv));
                pl1.Add(DbPara.New($"一级条款{i}", list[i].level1));
                pl1.Add(DbPara.New($"二级条款{i}", list[i].level2));
                pl1.Add(DbPara.New($"三级条款{i}", list[i].level3));
            }

            // Success is judged only by the affected-row count being positive, not by comparing it
            // with list.Count.
            var rowCount = DataBaseHelper.ExecuteNonQuery(sb.ToString(), pl1.ToArray());
            if (rowCount > 0)
            {
                res.ResultCode = 200;
                res.ResultMessage = "保存成功";
            }
            else
            {
                res.ResultCode = -100;
                res.ResultMessage = "隐患条目保存失败";
            }
            return res;
        }
        /// <summary>
        /// 劳动合同上传
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="jsonData">数据</param>
        /// <returns></returns>
        public Status UploadLabourContract(string type, string jsonData)
        {

            // jsonData is forwarded as a raw string; parsing and any dependence on type happen
            // inside ContractOper.
            ContractOper contractOper = new ContractOper();
            return contractOper.UploadLabourContract(type, jsonData);
        }
        /// <summary>
        /// 保险合同上传
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="jsonData">数据</param>
        /// <returns></returns>
        public Status UploadInsureContract(string type, string jsonData)
        {
            // Same hand-off as UploadLabourContract but to the insurance-contract routine, which
            // returns its own Status.
            ContractOper contractOper = new ContractOper();
            return contractOper.UploadInsureContract(type, jsonData);
        }

        /// <summary>
        /// 合同归档查询
        /// </summary>
        /// <param name="type">合同类型</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">截止日期</param>
        /// <param name="uploadMan">上传人</param>
        /// <param name="info">工程名称或供应商名称</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="pageIndex">当前页面号</param>
        /// <param name="sortFields">排序字段</param>
        /// <returns></returns>
        public Results<ContractModal> GetContractInfoList(string type, string dateFrom, string dateTo, string uploadMan, string info, int pageSize, int pageIndex, string sortFields)
        {
            // pageSize and pageIndex arrive already typed as int and go straight through, without
            // the TryParse step used by the string-paged methods.
            ContractOper contractOper = new ContractOper();
            return contractOper.GetContractInfoList(type, dateFrom, dateTo, uploadMan, info, pageSize, pageIndex, sortFields);
        }

        public Results<string> GetUploadManList()
        {
            ContractOper contractOper = new ContractOper();
            return contractOper.GetUploadManList();
        }
        /// <summary>
        /// ID is forwarded as a string; ContractOper decides how it is matched and what Status to
        /// report.
        /// </summary>
        public Status DeleteContractHistroyInfo(string ID)
        {
            ContractOper contractOper = new ContractOper();
            return contractOper.DeleteContractHistroyInfo(ID);
        }

        /// <summary>
        /// The whole list of hot-melt welding readings is handed to HanJieOper in one call, and its
        /// Status is returned unchanged.
        /// </summary>
        public Status SyncWeldingMchineForHot(List<WeldingMchineModal> data)
        {
            HanJieOper hanJieOper = new HanJieOper();
            return hanJieOper.SyncWeldingMchineForHot(data);
        }

        /// <summary>
        /// Same as SyncWeldingMchineForHot but for the electric-welding model type.
        /// </summary>
        public Status SyncWeldingMchineForElectricity(List<WeldingMchineModalForElectricity> data)
        {
            HanJieOper hanJieOper = new HanJieOper();
            return hanJieOper.SyncWeldingMchineForElectricity(data);
        }
        /// <summary>
        /// 劳务统计_人员
        /// </summary>
        /// <param name="choseId">导出传到前台的ID串，列表查询不带</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">终止时间</param>
        /// <param name="pageSize">条数</param>
        /// <param name="pageIndex">当前页面</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序字段</param>
        /// <param name="searchInfo">查询条件</param>
        /// <returns></returns>
        public Results<LaborPersonList> LaborPersonData(string choseId, string dateFrom, string dateTo, string direction, string pageSize, string pageIndex, string sortFields, string searchInfo)
        {
            Results<LaborPersonList> me = new Results<LaborPersonList>();
            string statusCode = "";
            string errInfo = "";
            int availableCount = 0; //每页显示的记录数
            int currentPageIndex = 0; //当前页面
            int totalRcdNum = 0; //总的记录数
            int.TryParse(pageIndex, out currentPageIndex);
            int.TryParse(pageSize, out availableCount);
            CaseManageOper cap = new CaseManageOper();
            me.getMe = cap.LaborPersonData(choseId, dateFrom, dateTo, direction, availableCount, currentPageIndex, sortFields, searchInfo, out totalRcdNum, out statusCode, out errInfo);
            me.say.statusCode = statusCode;
            me.say.errMsg = errInfo;
            me.currentPageIndex = currentPageIndex;
            me.totalRcdNum = totalRcdNum;
            return me;
        }
        /// <summary>
        /// 复杂信息维护_修改实发金额
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="name"></param>
        /// <param name="realwages">实发金额</param>
        /// <param name="username"></param>
        /// <returns></returns>
        public Status LaborPersonRealwages(string ID, string name, string realwages, string username)
        {
            CaseManageOper cap = new CaseManageOper();
            return cap.LaborPersonRealwages(ID, name, realwages, username);
        }

        /// <summary>
        /// Attaches existing daily patrol records to a project by copying the project's ID, name
        /// and code onto every 日常巡检记录表 row whose ID is listed in itemIds. ResultCode starts at -100
        /// and becomes 200 only after the update runs with no error text, so every early return
        /// reports failure.
        /// </summary>
        public ResultWithoutData updateRecordInfo(string projectId, string itemIds)
        {
            var res = new ResultWithoutData();
            res.ResultCode = -100;

            // Both arguments are required; either one empty returns "缺少参数" before any database
            // call.
            if (string.IsNullOrEmpty(projectId) || string.IsNullOrEmpty(itemIds))
            {
                res.ResultMessage = "缺少参数";
                return res;
            }
            var projectInfoSql = "select * from 工程台账表 where ID=@ID";

            List<SqlParameter> param = new List<SqlParameter>();
            param.Add(new SqlParameter("@ID", projectId));
            var errMsg = "";
            // The project row is read first so that its name and code can be copied onto the
            // records; any error text from ExecuteDataTable becomes the response message.
            var dt = DataBaseHelper.ExecuteDataTable(projectInfoSql, param.ToArray(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                res.ResultMessage = errMsg;
                return res;
            }

            // Exactly one project row is required. An unknown ID (zero rows) and duplicate IDs
            // both return "projectId 错误" without touching any record.
            if (dt.Rows.Count != 1)
            {
                res.ResultMessage = "projectId 错误";
                return res;
            }

            var row = dt.Rows[0];
            var projectCode = DBTool.ToString(row["工程编码"]);
            var projectName = DBTool.ToString(row["工程名称"]);

            param.Clear();
            var paramArr = new List<string>();
            // itemIds is a comma list such as "12,15,40"; each entry becomes an int parameter,
            // giving "where ID in (@element0,@element1,@element2)". An entry that is not an
            // integer, including the empty piece in "12,,40", makes Convert.ToInt32 throw before
            // the update is sent.
            var idArr = itemIds.Split(',');
            for (int i = 0; i < idArr.Length; i++)
            {
                param.Add(new SqlParameter("@element" + i, Convert.ToInt32(idArr[i])));
                paramArr.Add("@element" + i);
            }
            // Only the generated placeholder names are joined into the SQL text; the record IDs
            // and the project values all travel as parameters.
            var sql = $"update 日常巡检记录表 set 工程ID=@工程ID,工程名称=@工程名称,工程编码=@工程编码 where ID in ({string.Join(",", paramArr)})";
            param.Add(new SqlParameter("@工程ID", projectId));
            param.Add(new SqlParameter("@工程名称", projectName));
            param.Add(new SqlParameter("@工程编码", projectCode));
            param.Add(new SqlParameter("@ITEMIDS", itemIds));
            var rowCount = DataBaseHelper.ExecuteNonQuery(sql, param.ToArray(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                res.ResultMessage = errMsg;
                return res;
            }
            res.ResultCode = 200;
            // The message reports how many records were updated: three matching IDs give "挂接3条记录".
            // IDs that match no record are skipped without error, so the count can be lower than
            // the number of IDs sent.
            res.ResultMessage = $"挂接{rowCount}条记录";
            return res;
        }


        /// <summary>
        /// 劳动统计_工程明细
        /// </summary>
        /// <param name="ID">序号</param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="searchInfo"></param>
        /// <returns></returns>
        public Results<LaborEngineerList> LaborEngineer(string ID, string dateFrom, string dateTo, string searchInfo)
        {
            Results<LaborEngineerList> me = new Results<LaborEngineerList>();
            string statusCode = "";
            string errInfo = "";
            int totalRcdNum = 0; //总的记录数
            CaseManageOper cap = new CaseManageOper();
            me.getMe = cap.LaborEngineer(ID, dateFrom, dateTo, searchInfo, out totalRcdNum, out statusCode, out errInfo);
            me.say.statusCode = statusCode;
            me.say.errMsg = errInfo;
            me.totalRcdNum = totalRcdNum;
            return me;
        }

        /// <summary>
        /// Looks up one non-deleted project and returns it as hand-built JSON of the form {success,
        /// errMsg, data}. Here data holds name, code, id, a coarse type label and hasPatrol. The
        /// lookup uses the ID if given, otherwise a name fragment, otherwise a code fragment.
        /// </summary>
        public Message GetProjectBaseInfoByNameOrCode(string name, string code, string ID)
        {
            var resObj = new JObject();
            resObj["success"] = true;
            resObj["errMsg"] = "";
            resObj["data"] = new JObject();

            // Rows with 是否删除 equal to '1' are excluded, and NULL counts as not deleted.
            string sqlWhere = "select * from 工程台账表 where (是否删除 is NULL or 是否删除 <> '1')";
            var pl = new List<SqlParameter>();
            // Only one filter is applied, chosen in the priority ID, name, code. When all three
            // are blank, no extra condition is added and the first non-deleted row returned is
            // used.
            if (!string.IsNullOrWhiteSpace(ID))
            {
                sqlWhere += " and ID = @ID";
                pl.Add(new SqlParameter("@ID", ID));
            }
            else if (!string.IsNullOrWhiteSpace(name))
            {
                sqlWhere += " and 工程名称 like @name";
                // The name and code filters match anywhere in the column: a name of "管网" is sent
                // as "%管网%".
                pl.Add(new SqlParameter("@name", "%" + name + "%"));
            }
            else if (!string.IsNullOrWhiteSpace(code))
            {
                sqlWhere += " and 工程编码 like @code";
                pl.Add(new SqlParameter("@code", "%" + code + "%"));
            }


            var errMsg = "";
            var dt = DataBaseHelper.ExecuteDataTable(sqlWhere, pl.ToArray(), out errMsg);
            // A null table, any error text or zero rows all give success=false. The message is
            // "获取数据失败！" followed by the error text, which is empty when the cause was simply no
            // match.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg) || dt.Rows.Count == 0)
            {
                resObj["success"] = false;
                resObj["errMsg"] = "获取数据失败！" + errMsg;
                // CreateTextResponse writes the serialised JObject as the raw body with a JSON
                // content type and bypasses WCF's own serializer, so clients get exactly this
                // shape.
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj), "application/json; charset=utf-8");
            }


            // When a fragment matches several projects, only the first row is reported.
            var realResult = new JObject();
            realResult["name"] = DBTool.ToString(dt.Rows[0]["工程名称"]);
            realResult["code"] = DBTool.ToString(dt.Rows[0]["工程编码"]);
            var type = DBTool.ToString(dt.Rows[0]["工程类型"]);
            // 工程类型 is reduced to one of four labels by checking for single characters in turn. For
            // example, "燃气管道" becomes "燃气", and a type containing none of the checked characters
            // becomes "其它".
            if (type.Contains("水"))
            {
                type = "供水";
            }
            else if (type.Contains("燃"))
            {
                type = "燃气";
            }
            else if (type.Contains("排"))
            {
                type = "排水";
            }
            else
            {
                type = "其它";
            }

            realResult["id"] = DBTool.ToString(dt.Rows[0]["ID"]);
            realResult["type"] = type;

            var sql = $"select ID from 日常巡检记录表 where 工程ID = '{realResult["id"]}'";
            var count = DataBaseHelper.GetRecordCount(sql, out errMsg);
            // hasPatrol is true when at least one patrol record was counted for the project's id.
            realResult["hasPatrol"] = count>0;
            resObj["data"] = realResult;
            

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resObj), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Answers whether any daily patrol record carries this project ID, returned as a
        /// one-element Results&lt;bool&gt; with the status fields left as constructed. IDs below 1
        /// return false at once, without a query.
        /// </summary>
        public Results<bool> CheckProjectHasPatrolRecord(int projectId)
        {
            var res = new Results<bool>();
            if (projectId < 1)
            {
                res.getMe.Add(false);
                return res;
            }

            // TOP 1 stops at the first match; ExecuteScalar then yields that record's ID, or null
            // when the project has no patrol record.
            var sql = $"SELECT TOP 1 ID FROM 日常巡检记录表 WHERE 工程ID = @projectId";
            var pl = new SqlParameter[]
            {
                new SqlParameter("projectId",projectId)
            };

            var temp = DataBaseHelper.ExecuteScalar(sql, pl);
            // The found ID goes through DBTool.ToInt, and the project counts as having patrol
            // records when the result is above zero.
            var hasPatrolRecord = DBTool.ToInt(temp) > 0;
            res.getMe.Add(hasPatrolRecord);
            return res;
        }


        /// <summary>
        /// 人员档案
        /// </summary>
        /// <param name="info"></param>
        /// <param name="laborState"></param>
        /// <param name="insureState"></param>
        /// <param name="companyState"></param>
        /// <param name="projectState"></param>
        /// <param name="teamState"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public Results<ProfileInfo> GetPersonProfileInfo(string info, string laborState, string insureState, string companyState, string projectState, string teamState, int pageSize, int pageIndex)
        {
            ContractOper contractOper = new ContractOper();
            return contractOper.GetPersonProfileInfo(info, laborState, insureState, companyState, projectState, teamState, pageSize, pageIndex);
        }

        /// <summary>
        /// Per-person labour contracts, paged by the int arguments and returned in ContractOper's
        /// own envelope.
        /// </summary>
        public Results<PersonContract> GetLaborContract(string userName, int pageSize, int pageIndex)
        {
            ContractOper contractOper = new ContractOper();
            return contractOper.GetLaborContract(userName, pageSize, pageIndex);
        }
        /// <summary>
        /// Insurance counterpart of GetLaborContract, with the same arguments and return shape.
        /// </summary>
        public Results<PersonContract> GetInsureContract(string userName, int pageSize, int pageIndex)
        {
            ContractOper contractOper = new ContractOper();
            return contractOper.GetInsureContract(userName, pageSize, pageIndex);
        }

        /// <summary>
        /// 劳动统计重算工水量
        /// </summary>
        /// <param name="isAll">true:所有工程（临时工程、历史工程）</param>
        /// <returns></returns>
        public Status LaborConst(bool isAll)
        {
            CaseManageOper cap = new CaseManageOper();
            return cap.LaborConst(isAll);
        }

        /// <summary>
        /// No paging. IDArrs and sqlWhere pass through unchanged, getMe receives the callee's list
        /// of strings, and totalRcdNum is never set.
        /// </summary>
        public Results<string> ExportAccountList(string accountName, string info, string dateFrom, string dateTo, string IDArrs, string sqlWhere)
        {
            Results<string> returnResult = new Results<string>();
            string statusCode = "";
            string errMsg = "";

            CaseManageOper cap = new CaseManageOper();
            returnResult.getMe = cap.ExportAccountList(accountName, info, dateFrom, dateTo, IDArrs, sqlWhere, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;

            return returnResult;
        }
        /// <summary>
        /// 更新合同的状态(自动更新的服务(每天清晨)和流程中人工确认在职人员到期的时候调用该方法)
        /// </summary>
        /// <returns></returns>
        public Status UpdateContractState()
        {
            ContractOper contractOper = new ContractOper();
            return contractOper.UpdateContractState();
        }
        /// <summary>
        /// 到期合同变更到职
        /// </summary>
        public Status ChangeContractStateInKQ()
        {
            ContractOper contractOper = new ContractOper();
            return contractOper.ChangeContractStateInKQ();
        }
        /// <summary>
        /// The attendance list is handed to DingDingOper in one call; partial success, if any, is
        /// reported through the returned Status.
        /// </summary>
        public Status SyncLocalizedAttendanceInfo(List<LocalizedAttendanceModal> data)
        {
            DingDingOper dingDingOper = new DingDingOper();
            return dingDingOper.SyncLocalizedAttendanceInfo(data);
        }

        /// <summary>
        /// 自动化考勤数据
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dateField"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="accountName"></param>
        /// <param name="info"></param>
        /// <param name="sqlWhere"></param>
        /// <param name="userId"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        public Results<AccountModel> GetAttendancePageList(string dateFrom, string dateTo, string dateField, string pageSize, string pageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere, string userId,string device)
        {
            Results<AccountModel> me = new Results<AccountModel>();
            string statusCode = "";
            string errMsg = "";
            int availableCount = 0; //每页显示的记录数
            int currentPageIndex = 0; //当前页面
            int totalRcdNum = 0; //总的记录数
            int.TryParse(pageIndex, out currentPageIndex);
            int.TryParse(pageSize, out availableCount);
            CaseManageOper cap = new CaseManageOper();
            me.getMe = cap.GetAttendancePageList(dateFrom, dateTo, dateField, availableCount, currentPageIndex, sortFields, direction, accountName, info, sqlWhere, userId,device, out totalRcdNum, out statusCode, out errMsg);
            me.say.statusCode = statusCode;
            me.say.errMsg = errMsg;
            me.currentPageIndex = currentPageIndex;
            me.totalRcdNum = totalRcdNum;
            return me;
        }
        /// <summary>
        /// Paging arrives as int and goes straight through; info is the only filter.
        /// </summary>
        public Results<ProjectInfo> GetProjectInfoListOfVideo(string info, int pageSize, int pageIndex)
        {
            CaseManageOper cap = new CaseManageOper();
            return cap.GetProjectInfoListOfVideo(info, pageSize, pageIndex);
        }
        /// <summary>
        /// cameras, projectNo and point are forwarded as strings; how a camera list is split is up
        /// to CaseManageOper.
        /// </summary>
        public Status BindProjectOfCamera(string cameras, string projectNo, string point)
        {
            CaseManageOper cap = new CaseManageOper();
            return cap.BindProjectOfCamera(cameras, projectNo,point);
        }
        /// <summary>
        /// Only the camera string is needed to remove bindings; the Status comes back unchanged.
        /// </summary>
        public Status UnBindProjectOfCamera(string cameras)
        {
            CaseManageOper cap = new CaseManageOper();
            return cap.UnBindProjectOfCamera(cameras);
        }
        public Results<CameraBindInfo> GetCameraBindInfo()
        {
            CaseManageOper cap = new CaseManageOper();
            return cap.GetCameraBindInfo();
        }
        /// <summary>
        /// 同步工程面状图形
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        public Status SyncProjectGeometry(int role)
        {
            CaseManageOper cap = new CaseManageOper();
            return cap.SyncProjectGeometry(role);
        }

        /// <summary>
        /// 一次性使用：积压资料，导入GeometryType为空的旧数据库工程数据类型
        /// 更新所有GeometryType为不是面或者线的数据
        /// </summary>
        /// <returns></returns>
        public Status UpdateProjectGeometryToNull()
        {
            CaseManageOper cap = new CaseManageOper();
            // Takes no arguments and returns CaseManageOper's Status for the geometry reset.
            return cap.UpdateProjectGeometryToNull();
        }
        /// <summary>
        /// filename and eventCode are forwarded as received; the Status reports the outcome of the
        /// design-file update.
        /// </summary>
        public Status UpdateDesignfile(string filename, string eventCode)
        {
            CaseManageOper cap = new CaseManageOper();
            return cap.UpdateDesignfile(filename, eventCode);
        }
        /// <summary>
        /// Done-box counterpart of GetStardEventDoingBox. It takes eventType instead of operType
        /// and has no caseStatus, isReaded or isFav. The callee expects eventType before
        /// businessType and flowNodeName before eventState, so argument positions must stay aligned
        /// with GetCurrentUserDoneBox when editing.
        /// </summary>
        public Results<CaseItem> GetStardEventDoneBox(string userID, string pageSize, string pageIndex, string sortFields, string direction,
string sysType, string eventType, string businessType, string flowName, string flowNodeName, string eventState, string eventInfo, string dateFrom, string dateTo)
        {

            Results<CaseItem> me = new Results<CaseItem>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0, currPstr = 0, psize = 0;

            int.TryParse(pageIndex, out currPstr);
            int.TryParse(pageSize, out psize);

            EventManageOper eo = new EventManageOper();

            me.getMe = eo.GetCurrentUserDoneBox(userID, psize, currPstr, sortFields, direction, sysType, eventType, businessType, flowName, flowNodeName, eventState, eventInfo, dateFrom, dateTo, out totalRcdNum, out statusCode, out errMsg);
            me.totalRcdNum = totalRcdNum;
            me.currentPageIndex = currPstr;
            me.say.statusCode = statusCode;
            me.say.errMsg = errMsg;
            return me;
        }

        /// <summary>
        /// reporDateFrom and reporDateTo sit after dateTo in this signature but are passed after
        /// userId to the callee. caseState and userId also move relative to the HTTP parameter
        /// order.
        /// </summary>
        public Results<CaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId)
        {
            Results<CaseItem> me = new Results<CaseItem>();
            string statusCode = "0000";
            string errMsg = "";
            int totalRcdNum = 0, currPstr = 0, psize = 0;

            int.TryParse(pageIndex, out currPstr);
            int.TryParse(pageSize, out psize);

            EventManageOper eo = new EventManageOper();

            me.getMe = eo.GetCaseOverviewBoxWithPaging(psize, currPstr, sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, out totalRcdNum, out statusCode, out errMsg);
            me.totalRcdNum = totalRcdNum;
            me.currentPageIndex = currPstr;
            me.say.statusCode = statusCode;
            me.say.errMsg = errMsg;
            return me;
        }

        /// <summary>
        /// tableName and tzID go to BiddingOper with the posted FlowNodeMetazb object, and its
        /// Status is returned.
        /// </summary>
        public Status SaveTenderDataInfo(string tableName,string tzID, FlowNodeMetazb data)
        {
            BiddingOper biddingOper = new BiddingOper();
            return biddingOper.SaveTenderDataInfo(tableName, tzID, data);
        }

        /// <summary>
        /// Unpaged envelope: the callee's count goes to totalRcdNum and currentPageIndex stays
        /// unset. The same pattern is repeated by the other single-id bidding lookups below.
        /// </summary>
        public Results<BidProject> GetBidProjectInfo(string id)
        {
            Results<BidProject> returnResult = new Results<BidProject>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            BiddingOper biddingOper = new BiddingOper();
            returnResult.getMe = biddingOper.GetBidProjectInfo(id, out totalRcdNum, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }

        /// <summary>
        /// Same unpaged envelope as GetBidProjectInfo, with type added as a second filter next to
        /// id.
        /// </summary>
        public Results<BidCompany> GetBidCompany(string id, string type)
        {
            Results<BidCompany> returnResult = new Results<BidCompany>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            BiddingOper biddingOper = new BiddingOper();
            returnResult.getMe = biddingOper.GetBidCompany(id, type, out totalRcdNum, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }

        /// <summary>
        /// Paged bidder lookup: comInfo and the parsed page size and index go to the callee. Unlike
        /// the other paged methods, currentPageIndex is not echoed back.
        /// </summary>
        public Results<BidCompany> GetBidCompanys(string id, string type, string comInfo, string pageSize, string pageIndex)
        {
            Results<BidCompany> returnResult = new Results<BidCompany>();
            string statusCode = "";
            string errMsg = "";
            int availableCount = 0; //每页显示的记录数
            int currentPageIndex = 0; //当前页面
            int totalRcdNum = 0; //总的记录数
            int.TryParse(pageIndex, out currentPageIndex);
            int.TryParse(pageSize, out availableCount);


            BiddingOper biddingOper = new BiddingOper();
            returnResult.getMe = biddingOper.GetBidCompanys(id, type, comInfo, availableCount, currentPageIndex, out totalRcdNum, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }

        /// <summary>
        /// IDs is forwarded as one string; splitting it into individual bidders is left to
        /// BiddingOper.
        /// </summary>
        public Status SaveBidderInfo(string tzID, string type,string IDs)
        {
            BiddingOper biddingOper = new BiddingOper();
            return biddingOper.SaveBidderInfo(tzID, type, IDs);
        }

        /// <summary>
        /// Deletes by the IDs string alone, with no tender ID, and returns the callee's Status.
        /// </summary>
        public Status DelBidderInfo(string IDs)
        {
            BiddingOper biddingOper = new BiddingOper();
            return biddingOper.DelBidderInfo(IDs);
        }

        /// <summary>
        /// Paged like GetBidCompanys but without a type filter; again only the total count is
        /// copied, not the page index.
        /// </summary>
        public Results<BidOpencompany> GetBidselectComInfo(string id, string comInfo, string pageSize, string pageIndex)
        {
            Results<BidOpencompany> returnResult = new Results<BidOpencompany>();
            string statusCode = "";
            string errMsg = "";
            int availableCount = 0; //每页显示的记录数
            int currentPageIndex = 0; //当前页面
            int totalRcdNum = 0; //总的记录数
            int.TryParse(pageIndex, out currentPageIndex);
            int.TryParse(pageSize, out availableCount);

            BiddingOper biddingOper = new BiddingOper();
            returnResult.getMe = biddingOper.GetBidselectComInfo(id, comInfo, availableCount, currentPageIndex, out totalRcdNum, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }

        /// <summary>
        /// tzID and the posted opening data go to BiddingOper unchanged.
        /// </summary>
        public Status SaveOpenDataInfo(string tzID, FlowOpenData data)
        {
            BiddingOper biddingOper = new BiddingOper();
            return biddingOper.SaveOpenDataInfo(tzID, data);
        }

        /// <summary>
        /// Unpaged file list for one bidding record, with count, status and error copied from the
        /// callee.
        /// </summary>
        public Results<BidFiles> GetBidFiles(string id)
        {
            Results<BidFiles> returnResult = new Results<BidFiles>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            BiddingOper biddingOper = new BiddingOper();
            returnResult.getMe = biddingOper.GetBidFiles(id, out totalRcdNum, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }

        /// <summary>
        /// Unpaged group-leader lookup following the same envelope pattern as GetBidFiles.
        /// </summary>
        public Results<GroupLeader> GetGroupName(string id)
        {
            Results<GroupLeader> returnResult = new Results<GroupLeader>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            BiddingOper biddingOper = new BiddingOper();
            returnResult.getMe = biddingOper.GetGroupName(id, out totalRcdNum, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }
        /// <summary>
        /// 获取工程投资、工程状态及定位信息，用于工程进度看板展示
        /// </summary>
        /// <returns></returns>
        public Results<ProjectInfoPositionModal> GetProjectInfoAndPosition()
        {
            Results<ProjectInfoPositionModal> me = new Results<ProjectInfoPositionModal>();
            me.say.statusCode = "0000";
            me.say.errMsg = "";
            YHOper yHOper = new YHOper();
            me.getMe = yHOper.GetProjectInfoAndPosition();
            me.totalRcdNum = me.getMe.Count;
            return me;
        }

        /// <summary>
        /// Unpaged lookup following the shared bidding envelope pattern: getMe, status, error and
        /// total count come from the callee.
        /// </summary>
        public Results<CreateFile> GetHTcomInfo(string id)
        {
            Results<CreateFile> returnResult = new Results<CreateFile>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            BiddingOper biddingOper = new BiddingOper();
            returnResult.getMe = biddingOper.GetHTcomInfo(id, out totalRcdNum, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }

        /// <summary>
        /// tzID and the posted FileData are forwarded unchanged.
        /// </summary>
        public Status SavefileInfo(string tzID, FileData data)
        {
            BiddingOper biddingOper = new BiddingOper();
            return biddingOper.SavefileInfo(tzID, data);
        }

        /// <summary>
        /// Links a tender record to a project by passing both IDs to BiddingOper.
        /// </summary>
        public Status SaveProjectTender(string tzID, string gcID)
        {
            BiddingOper biddingOper = new BiddingOper();
            return biddingOper.SaveProjectTender(tzID, gcID);
        }

        /// <summary>
        /// isAll selects the scope inside BiddingOper; only its Status is returned.
        /// </summary>
        public Status GetbidProject(bool isAll)
        {
            BiddingOper biddingOper = new BiddingOper();
            return biddingOper.GetbidProject(isAll);
        }

        /// <summary>
        /// Returns BiddingOper's Results envelope unchanged for the given table and field names.
        /// </summary>
        public Results<string> GetTableFieldData(string table, string field)
        {
            BiddingOper biddingOper = new BiddingOper();
            return biddingOper.GetTableFieldData(table, field);
        }


        /// <summary>
        /// Same isAll hand-off as GetbidProject, to a different BiddingOper routine.
        /// </summary>
        public Status UpdateProjectNum(bool isAll)
        {
            BiddingOper biddingOper = new BiddingOper();
            return biddingOper.UpdateProjectNum(isAll);
        }

        /// <summary>
        /// gcID is the only argument; the Status reports the callee's outcome.
        /// </summary>
        public Status DelgcTable(string gcID)
        {
            BiddingOper biddingOper = new BiddingOper();
            return biddingOper.DelgcTable(gcID);
        }

        /// <summary>
        /// Unpaged envelope keyed by tzID, filled from BiddingOper.Getmonitor's out values.
        /// </summary>
        public Results<MonitorList> Getmonitor(string tzID)
        {
            Results<MonitorList> returnResult = new Results<MonitorList>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            BiddingOper biddingOper = new BiddingOper();
            returnResult.getMe = biddingOper.Getmonitor(tzID, out totalRcdNum, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }

        /// <summary>
        /// Same unpaged envelope as GetHTcomInfo, for review files.
        /// </summary>
        public Results<ReviewFile> GetPBcomInfo(string id)
        {
            Results<ReviewFile> returnResult = new Results<ReviewFile>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            BiddingOper biddingOper = new BiddingOper();
            returnResult.getMe = biddingOper.GetPBcomInfo(id, out totalRcdNum, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }
        /// <summary>
        /// Review-file counterpart of SavefileInfo, with the same argument shape.
        /// </summary>
        public Status SavePBfileInfo(string tzID, FileData data)
        {
            BiddingOper biddingOper = new BiddingOper();
            return biddingOper.SavePBfileInfo(tzID, data);
        }

        /// <summary>
        /// 获取工程已消耗物资信息
        /// </summary>
        /// <param name="projectNo">工程编号</param>
        /// <returns></returns>
        public Results<MaterialConsume> GetProjectMaterialConsume(string projectNo)
        {
            var result = new Results<MaterialConsume>();
            try
            {
                var materialConsumes = MaterialConsumeOper.GetProjectMaterialConsume(projectNo);
                result.getMe.AddRange(materialConsumes);
            }
            catch (Exception ex)
            {
                result.say = MaterialConsumeOper.ToStatus(ex);
            }
            return result;
        }

        /// <summary>
        /// 添加工程已消耗物资信息
        /// </summary>
        /// <param name="materialConsume">已消耗物资实体</param>
        /// <returns></returns>
        public Results<long> AddProjectMaterialConsume(MaterialConsume materialConsume)
        {
            var result = new Results<long>();
            try
            {
                long addResult = MaterialConsumeOper.AddProjectMaterialConsume(materialConsume);
                result.getMe.Add(addResult);
            }
            catch (Exception ex)
            {
                result.say = MaterialConsumeOper.ToStatus(ex);
            }
            return result;
        }

        /// <summary>
        /// 更新工程已消耗物资信息
        /// </summary>
        /// <param name="materialConsume">实体</param>
        /// <returns></returns>
        public Status EditProjectMaterialConsume(MaterialConsume materialConsume)
        {
            Status result;
            try
            {
                result = MaterialConsumeOper.EditProjectMaterialConsume(materialConsume) ? new Status() : new Status("1003", "更新失败");
            }
            catch (Exception ex)
            {
                result = MaterialConsumeOper.ToStatus(ex);
            }
            return result;
        }

        /// <summary>
        /// 删除工程已消耗物资记录
        /// </summary>
        /// <param name="recordId">记录</param>
        /// <returns></returns>
        public Status DeleteProjectMaterialConsume(long recordId)
        {
            Status result;
            try
            {
                result = MaterialConsumeOper.DeleteProjectMaterialConsume(recordId) ? new Status() : new Status("1003", "删除失败");
            }
            catch (Exception ex)
            {
                result = MaterialConsumeOper.ToStatus(ex);
            }
            return result;
        }

        /// <summary>
        /// 获取工程月度消耗物资、工程量完成情况信息
        /// </summary>
        /// <param name="projectNo">工程编号</param>
        /// <param name="year">年份</param>
        /// <param name="month">月份</param>
        /// <returns></returns>
        public Results<MonthlyData> GetMonthlyConsumeData(string projectNo, int year, int month)
        {
            var result = new Results<MonthlyData>();
            try
            {
                var monthlyData = MaterialConsumeOper.GetMonthlyConsumeData(projectNo, year, month);
                result.getMe.Add(monthlyData);
            }
            catch (Exception ex)
            {
                result.say = MaterialConsumeOper.ToStatus(ex);
            }
            return result;
        }

        /// <summary>
        /// 保存月度材料消耗以及实际协会完成工作量
        /// </summary>
        /// <param name="monthlyMaterialConsumes">该月度消耗的材料|</param>
        /// <returns></returns>
        public Status SaveMonthConsumeData(List<MonthlyMaterialConsume> monthlyMaterialConsumes)
        {
            Status result;
            try
            {
                result = MaterialConsumeOper.SaveMonthConsumeData(monthlyMaterialConsumes);
            }
            catch (Exception ex)
            {
                result = MaterialConsumeOper.ToStatus(ex);
            }
            return result;
        }
        
        /// <summary>
        /// 保存月度进度
        /// </summary>
        /// <param name="projectNo">项目号</param>
        /// <param name="year">年份</param>
        /// <param name="month">月份</param>
        /// <param name="progress">当月进度</param>
        /// <returns></returns>
        public Status SaveProjectMonthProgress(string projectNo, int year, int month, int progress)
        {
            return MaterialConsumeOper.SaveProjectMonthProgress(projectNo, year,month, progress);
        }

        /// <summary>
        /// 获取工程工作量相关表单链接
        /// </summary>
        /// <param name="projectNo">工程编号</param>
        /// <param name="year">年份</param>
        /// <returns></returns>
        public Results<string> GetProjectWorkloadForms(string projectNo, string year)
        {
            MaterialConsumeOper oper = new MaterialConsumeOper();
            return oper.GetProjectWorkloadForms(projectNo, year);
        }


        /// <summary>
        /// 添加或修改老五家考勤用户
        /// </summary>
        /// <param name="data"></param>
        public Status AddLaoWuUserInfo(List<LaoWuManInfoModal> data)
        {
            LaoWuOper laoWuOper = new LaoWuOper();
            return laoWuOper.AddLaoWuUserInfo(data);
        }

        /// <summary>
        /// Same hand-off as AddLaoWuUserInfo, to the edit routine.
        /// </summary>
        public Status EditLaoWuUserInfo(List<LaoWuManInfoModal> data)
        {
            LaoWuOper laoWuOper = new LaoWuOper();
            return laoWuOper.EditLaoWuUserInfo(data);
        }
        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="userIds"></param>
        public Status DelLaoWuUserInfo(List<string> userIds)
        {
            LaoWuOper laoWuOper = new LaoWuOper();
            return laoWuOper.DelLaoWuUserInfo(userIds);
        }
        /// <summary>
        /// 查询用户
        /// </summary>
        public List<LaoWuManInfoModal> GetLaoWuUserInfoList()
        {
            LaoWuOper laoWuOper = new LaoWuOper();
            return laoWuOper.GetLaoWuUserInfoList();
        }

        /// <summary>
        /// Paged safety-education view of the same users; paging is int and goes straight through
        /// with sort field, direction and search text.
        /// </summary>
        public Results<LaoWuManInfoModal> GetLaoWuUserInfoListOfSafety(int pageSize, int pageIndex, string sortFields, string direction, string info)
        {
            SafetyEDUTOper safetyEDUTOper = new SafetyEDUTOper();
            return safetyEDUTOper.GetLaoWuUserInfoListOfSafety(pageSize, pageIndex, sortFields, direction, info);
        }
        /// <summary>
        ///根据教育表ID查询参与人员信息
        /// </summary>
        /// <param name="ID"></param>
        public Results<LaoWuManInfoModal> GetSafetyEDUTParticipantsList(string ID)
        {
            SafetyEDUTOper safetyEDUTOper = new SafetyEDUTOper();
            return safetyEDUTOper.GetSafetyEDUTParticipantsList(ID);
        }
        /// <summary>
        /// Unpaged envelope filled from the Lifecycle object's out values for the given project
        /// number.
        /// </summary>
        public Results<flowModel> GetflowPath(string projectNo)
        {
            Results<flowModel> returnResult = new Results<flowModel>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            Lifecycle biddingOper = new Lifecycle();
            returnResult.getMe = biddingOper.GetflowPath(projectNo, out totalRcdNum, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }

        /// <summary>
        /// Lifecycle lookup by project name, with the same envelope pattern as GetflowPath.
        /// </summary>
        public Results<YhzgModel> GetYhzgList(string projectName)
        {
            Results<YhzgModel> returnResult = new Results<YhzgModel>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            Lifecycle biddingOper = new Lifecycle();
            returnResult.getMe = biddingOper.GetYhzgList(projectName, out totalRcdNum, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }

        /// <summary>
        /// Sort field and direction are forwarded with projectNo and department; the result is not
        /// paged.
        /// </summary>
        public Results<XJModel> GetInspectList(string projectNo,string department, string sortFields, string direction)
        {
            Results<XJModel> returnResult = new Results<XJModel>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            Lifecycle biddingOper = new Lifecycle();
            returnResult.getMe = biddingOper.GetInspectList(projectNo,department, sortFields, direction, out totalRcdNum, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }

      /// <summary>
      /// Unpaged Lifecycle lookup of project names, using the same envelope steps as its
      /// neighbours.
      /// </summary>
      public Results<NameModel>GetProjectName(string projectNo)
        {
            Results<NameModel> returnResult = new Results<NameModel>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            Lifecycle biddingOper = new Lifecycle();
            returnResult.getMe = biddingOper.GetProjectName(projectNo, out totalRcdNum, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }
        /// <summary>
        /// 同步历史巡检员工作量到工作量表
        /// </summary>
        ///<param name="startTime">起始时间</param>
        ///<param name="endTime">终止时间</param>
        public Status SyncPatrolWorkReportHIS(string startTime,string endTime)
        {
            CaseManageOper cap = new CaseManageOper();
            return cap.SyncPatrolWorkReportHIS(startTime, endTime);
        }
        /// <summary>
        /// 添加参会人员信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="ID"></param>
        public Status SaveParticipantsInfo(string userID, string ID)
        {
            SafetyEDUTOper safetyEDUTOper = new SafetyEDUTOper();
            return safetyEDUTOper.SaveParticipantsInfo(userID,ID);
        }
        /// <summary>
        /// 批量导入劳务人员
        /// </summary>
        /// <param name="filePath">登记表文件路径</param>
        /// <returns></returns>
        public Results<string> ImportRepoetManFile(string filePath)
        {
            SafetyEDUTOper safetyEDUTOper = new SafetyEDUTOper();
            return safetyEDUTOper.ImportRepoetManFile(filePath);
            
        }
        /// <summary>
        /// 查询花名册信息
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public Results<LaoWuManInfoModal> GetRepoetManInfo(string ID, int pageIndex, int pageSize, string info)
        {
            SafetyEDUTOper safetyEDUTOper = new SafetyEDUTOper();
            return safetyEDUTOper.GetRepoetManInfo(ID, pageIndex, pageSize, info);

        }
        /// <summary>
        /// Returns SafetyEDUTOper's envelope for one user unchanged.
        /// </summary>
        public Results<SafetyCardModal> GetSafetyCardInfo(string userID)
        {
            SafetyEDUTOper safetyEDUTOper = new SafetyEDUTOper();
            return safetyEDUTOper.GetSafetyCardInfo(userID);
        }

        /// <summary>
        /// 修改第三方招投表附件名称为空
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="tzID"></param>
        public Status UpdateZtbfile(string filename, string tzID)
        {
            BiddingOper biddingOper = new BiddingOper();
            return biddingOper.UpdateZtbfile(filename, tzID);
        }

        /// <summary>
        /// The statistics calls return only status and error text, so totalRcdNum stays 0 in this
        /// and each following statistics method whatever the length of getMe.
        /// </summary>
        public Results<YHzgRate> GetYHzgRate(string dateFrom, string dateTo)
        {
            Results<YHzgRate> returnResult = new Results<YHzgRate>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            StatisticalOper statisticalOper = new StatisticalOper();
            returnResult.getMe = statisticalOper.GetYHzgRate(dateFrom,dateTo, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }

        /// <summary>
        /// Same date-range pattern as GetYHzgRate, using the supervision statistics routine.
        /// </summary>
        public Results<Supervise> GetSupervise(string dateFrom, string dateTo)
        {
            Results<Supervise> returnResult = new Results<Supervise>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            StatisticalOper statisticalOper = new StatisticalOper();
            returnResult.getMe = statisticalOper.GetSupervise(dateFrom, dateTo, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }
        /// <summary>
        /// Takes no filter; the statistics routine chooses its own scope and fills status and error
        /// text.
        /// </summary>
        public Results<Attendance> GetAttendance()
        {
            Results<Attendance> returnResult = new Results<Attendance>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            StatisticalOper statisticalOper = new StatisticalOper();
            returnResult.getMe = statisticalOper.GetAttendance(out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }
        /// <summary>
        /// Argument-free statistics call following the same envelope steps as GetAttendance.
        /// </summary>
        public Results<Units> GetBuildUnit()
        {
            Results<Units> returnResult = new Results<Units>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            StatisticalOper statisticalOper = new StatisticalOper();
            returnResult.getMe = statisticalOper.GetBuildUnit(out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }
        /// <summary>
        /// 合同纸质件接口
        /// </summary>
        /// <param name="type"></param>
        /// <param name="jsonData"></param>
        /// <returns></returns>
        public Status UploadPaperContract(string type, string jsonData)
        {
            // type and the raw jsonData string go to ContractOper's paper-contract routine
            // unchanged.
            ContractOper contractOper = new ContractOper();
            return contractOper.UploadPaperContract(type,jsonData);
        }

        /// <summary>
        /// Argument-free statistics call; getMe receives whatever site list the routine returns.
        /// </summary>
        public Results<Sites> GetActiveList()
        {
            Results<Sites> returnResult = new Results<Sites>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            StatisticalOper statisticalOper = new StatisticalOper();
            returnResult.getMe = statisticalOper.GetActiveList(out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }

        /// <summary>
        /// Argument-free workload statistics, wrapped the same way as GetActiveList.
        /// </summary>
        public Results<Works> GetWorkLoad()
        {
            Results<Works> returnResult = new Results<Works>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            StatisticalOper statisticalOper = new StatisticalOper();
            returnResult.getMe = statisticalOper.GetWorkLoad(out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }

        /// <summary>
        /// projectNum is the only filter and is forwarded as a string to the clock-in statistics.
        /// </summary>
        public Results<ClockIn> GetClockInToday(string projectNum)
        {
            Results<ClockIn> returnResult = new Results<ClockIn>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            StatisticalOper statisticalOper = new StatisticalOper();
            returnResult.getMe = statisticalOper.GetClockInToday(projectNum, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }
        /// <summary>
        /// Returns SafetyEDUTOper's Results&lt;string&gt; for the user unchanged.
        /// </summary>
        public Results<string> ExportSafetyCard(string userID)
        {
            SafetyEDUTOper safetyEDUTOper = new SafetyEDUTOper();
            return safetyEDUTOper.ExportSafetyCard(userID);
        }

        /// <summary>
        /// Argument-free notice query wrapped in the shared statistics envelope.
        /// </summary>
        public Results<InfoNotic> GetPublicNotic()
        {
            Results<InfoNotic> returnResult = new Results<InfoNotic>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            StatisticalOper statisticalOper = new StatisticalOper();
            returnResult.getMe = statisticalOper.GetPublicNotic(out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }

        /// <summary>
        /// time is passed through as a string; the statistics routine interprets it when selecting
        /// notices.
        /// </summary>
        public Results<Noticlist> GetNoticlist(string time)
        {
            Results<Noticlist> returnResult = new Results<Noticlist>();
            string statusCode = "";
            string errMsg = "";
            int totalRcdNum = 0;

            StatisticalOper statisticalOper = new StatisticalOper();
            returnResult.getMe = statisticalOper.GetNoticlist(time, out statusCode, out errMsg);
            returnResult.say.statusCode = statusCode;
            returnResult.say.errMsg = errMsg;
            returnResult.totalRcdNum = totalRcdNum;
            return returnResult;
        }
    }

}
