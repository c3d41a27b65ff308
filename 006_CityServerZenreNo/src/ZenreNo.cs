/*
 * Hooks project-specific behavior into the case workflow and exposes a REST service for reports
 * and case lists. PatrolInterface overrides the handover and deposit callbacks. For the 无负压项目审批流程
 * flow it hands over the three parallel 技术审核 sub-steps together, then realigns the step ID and
 * receive times. For cases whose event came from 微信公众号 it pushes the new status to an HTTP
 * callback. REST mostly parses paging strings, delegates to ProjectManageOper and copies status
 * and error text into a Results wrapper; it also counts cases, soft-deletes history rows and
 * matches SMS replies to cases to record a user rating.
 */
using System;
using System.ServiceModel;
using System.Data;
using CityServer.Lawer;
using TelnoDex;
using CityServer.ZenreNo.Model;
using System.ServiceModel.Activation;
using CityServer.ZenreNo.DAL;
using System.IO;
using System.Net;
using System.Collections.Generic;
using Robot;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using CityServer.LogManager;
using DBTool = CityServer.Lawer.DBTool;

namespace CityServer.ZenreNo
{
    /// <summary>
    /// 工单流转自定义处理
    /// </summary>
    public class PatrolInterface : TelnoDex.CaseManagerInjection
    {
        /// <summary>
        /// 无负压项目审批-技术审核，【生产技术科、调度室、管网管理所】审核意见做或签，然后流转
        /// </summary>
        /// <param name="param"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public override bool BeforeHandover(FlowInfoPostParam param, out string errMsg)
        {
            errMsg = "";
            // Only the 技术审核 node of 无负压项目审批流程 gets special handling; every other handover returns
            // true with the parameters unchanged.
            if (param.caseInfo.FlowName == "无负压项目审批流程" && param.caseInfo.NodeName == "技术审核")
            {
                // Loads this case's in-progress rows for the three department sub-steps, so each
                // can be handed over on the current user's behalf before the main handover
                // continues.
                DataTable base_db_tmp = DataBaseHelper.ExecuteDataTable(@"select * from [FLOWDOINGCASE]
                               where 案件编号='" + EscapeSql(param.caseInfo.CaseNo) + @"'
                               and 流程名称 = '无负压项目审批流程'
                               and 活动名称 in ('技术审核-生产技术科', '技术审核-调度室', '技术审核-管网管理所')");

                // A null result skips all sub-step handovers and the step-ID adjustment, and the
                // method still returns true.
                if (null != base_db_tmp)
                {
                    List<string> applyed = new List<string>();
                    foreach (DataRow items_tmp in base_db_tmp.Rows)
                    {
                        long base_caseID_tmp = Convert.ToInt32(items_tmp["ID0"]);
                        string base_nodeName_tmp = DBTool.ToString(items_tmp["活动名称"]);
                        // Deduplication is by node name rather than ID0, so when two rows exist
                        // for one sub-step only the first in query order is handed over.
                        if (!applyed.Contains(base_nodeName_tmp))//如果当前节点没有审批，则审批，避免重复审批
                        {
                            applyed.Add(base_nodeName_tmp);
                            // The ID of the first next-active entry is sent together with the
                            // current user as "userID/currentUserID". Any returned text counts as
                            // an error and returns false, and sub-steps handed over before it in
                            // the loop stay handed over.
                            int userID = WorkFlowSupport.WFGetNextActives(base_caseID_tmp)[0].ID;
                            errMsg += WorkFlowSupport.WFCaseHandOver(base_caseID_tmp, userID + "/" + param.caseInfo.UserID, 1, "");
                            if (!string.IsNullOrWhiteSpace(errMsg)) return false;
                        }
                    }
                    //修改StepID，以便流程能够正常流转，因为自定义工单审批会破坏原始StepID
                    int stepID = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format(@"select max(ID0) from [FLOWDOINGCASE]
                                              where 案件编号 = '{0}'
                                              and 流程名称 = '无负压项目审批流程'
                                              and 活动名称='技术审核'
                                              and [承办人ID]={1}", EscapeSql(param.caseInfo.CaseNo),param.caseInfo.UserID)));
                    // Takes the newest 技术审核 row for this case and current user; when none exists
                    // the query yields 0 and the incoming StepID is kept.
                    if (stepID > 0)
                        param.caseInfo.StepID = stepID;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs two independent follow-ups after a handover: a status push for 微信公众号 cases, and for
        /// the three 技术审核 sub-steps a reset of the parent 技术审核 node's receive time.
        /// </summary>
        public override void AfterHandover(FlowInfoPostParam param)
        {
            if (IsFromWx(param.caseInfo.EventCode, param.caseInfo.EventMainTable))
            {
                // The status sent is the activity name of the case's newest FLOWDOINGCASE row, the
                // one with the highest ID0. When the case has no such row, 审核通过 is sent instead.
                string status = DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select [活动名称] from [FLOWDOINGCASE] 
                                        where [案件编号]='" + EscapeSql(param.caseInfo.CaseNo) + @"' 
                                        order by ID0 desc"));
               
                status = string.IsNullOrWhiteSpace(status) ? "审核通过" : status;
                SyncState2WX(param.caseInfo.CaseNo, status);
            }

            // Appending a comma to the node name anchors the match at the end of a list entry. For
            // example, 技术审核-调度室 matches, while the bare parent name 技术审核 does not, because "技术审核,"
            // never occurs in the list.
            if (param.caseInfo.FlowName == "无负压项目审批流程" && "技术审核-生产技术科,技术审核-调度室,技术审核-管网管理所,".IndexOf(param.caseInfo.NodeName+",") > -1)
            {
                int flowID = WorkFlowSupport.GetFlowIDByName(param.caseInfo.FlowName);
                // Finds the activity ID of the parent 技术审核 node in this flow, so its open rows in
                // both tables can be located.
                int nodeID = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format(@"select 活动ID from [FLOWNODE] where 流程ID={0} and [节点名称]='技术审核'", flowID)));

                // Takes the earliest 承办时间 among the node's still-open LANDFLOWGLOB rows (已办事件 is
                // null) as the common receive time.
                string recvTime = DBTool.ToDateString(DataBaseHelper.ExecuteScalar(string.Format(@"select top(1) 承办时间 from [LANDFLOWGLOB]
                               where 案件编号='{0}' and 活动ID={1} and 已办事件 is null 
                               order by 承办时间 asc", EscapeSql(param.caseInfo.CaseNo), nodeID)));

                // This update applies only to rows that are still open, while the FLOWDOINGCASE
                // update below covers every row of the node for this case.
                string sql_1 = string.Format(@"update LANDFLOWGLOB set 承办时间='{0}'
                                          where 案件编号='{1}' and 活动ID={2} and 已办事件 is null ", EscapeSql(recvTime), EscapeSql(param.caseInfo.CaseNo), nodeID);

                string sql_2 = string.Format(@"update [FLOWDOINGCASE] set 承办时间='{0}'
                                          where 案件编号='{1}' and 活动ID={2}", EscapeSql(recvTime), EscapeSql(param.caseInfo.CaseNo), nodeID);
                // Both updates run as one transaction, so LANDFLOWGLOB and FLOWDOINGCASE are
                // changed together or not at all.
                DataBaseHelper.ExecuteTransation(new System.Collections.ArrayList() { sql_1, sql_2 });
            }
        }

        /// <summary>
        /// When a case is deposited, a 微信公众号 application is reported as 审核失败. errMsg is always
        /// empty, and the result of the sync is ignored.
        /// </summary>
        public override void AfterWFCaseDeposit(CaseInfo caseInfo, out string errMsg)
        {
            errMsg = "";
            if (IsFromWx(caseInfo.EventCode, caseInfo.EventMainTable))
            {
                SyncState2WX(caseInfo.CaseNo, "审核失败");
            }
        }

        /// <summary>
        /// 判断当前工单是否来自微信公众号申请
        /// </summary>
        /// <param name="EventCode"></param>
        /// <param name="eventTable"></param>
        /// <returns></returns>
        public static bool IsFromWx(string EventCode,string eventTable)
        {
            // Any exception from the query is caught and reported as false, so the event is then
            // treated as not coming from 微信公众号.
            try
            {
                // eventTable is inserted as a table name, so it must name a table that has both
                // 事件编号 and 申请来源 columns.
                return DBTool.ToInt(DataBaseHelper.ExecuteScalar(@"select count(*) from " + eventTable + @"
                                  where 事件编号='" + EscapeSql(EventCode) + @"' and 申请来源='微信公众号'")) > 0;
            }
            catch { }
            return false;         
        }
         /// <summary>
         /// Returns true only when the callback returns a non-empty body that is not an empty JSON
         /// string and whose errMsg equals 成功. Every other outcome, including an exception from the
         /// request itself, is logged together with the URL and returns false.
         /// </summary>
         public static bool SyncState2WX(string caseNo,string status)
        {
            string url = "";
            try
            {     
                url = "http://www.water-utility.example/WaterService/WXCallBack?applyNo=" + caseNo + "&status=" + status;
                HttpWebRequest requeHttp = WebRequest.Create(url) as HttpWebRequest;
                requeHttp.Credentials = CredentialCache.DefaultCredentials;
                requeHttp.Method = "GET";
                requeHttp.ContentType = "application/json";
                string strResult = "";
                using (HttpWebResponse response = requeHttp.GetResponse() as HttpWebResponse)
                {
                    // The body is read only when the status description is exactly OK; otherwise
                    // strResult stays empty and the check below turns that into a failure.
                    if (response.StatusDescription == "OK")
                    {
                        StreamReader sr = new StreamReader(response.GetResponseStream());
                        strResult = sr.ReadToEnd();
                        response.Close();
                        sr.Close();
                    }
                }
                // The "\"\"" comparison catches a service that replies with an empty JSON string
                // literal instead of an object.
                if (string.IsNullOrWhiteSpace(strResult)||strResult=="\"\"")
                {
                    throw new Exception("微信公众号服务异常");
                }
                else
                {
                    // A body of JSON null deserializes to null, and that case is logged together
                    // with the raw text.
                    WXStatusRet retResult = Newtonsoft.Json.JsonConvert.DeserializeObject<WXStatusRet>(strResult);
                    if (retResult == null)
                    {
                        throw new Exception("微信公众号服务返回结果异常:"+ strResult);
                    }
                    else if (retResult.errMsg != "成功")
                    {
                        throw new Exception(retResult.errMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                // The log detail combines the case number, the exception text and the URL that was
                // called.
                Logger.Append(DateTime.Now, "微信公众号状态回填", "SyncState2WX", 1, "回填失败", "工单编号：" + caseNo + ":" + ex.Message + ";" + url, DBTool.GetClientIP());
                return false;
            }
            Logger.Append(DateTime.Now, "微信公众号状态回填", "SyncState2WX", 1, "回填成功", "工单编号：" + caseNo, DBTool.GetClientIP());
            return true;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal static string EscapeSql(string value)
        {
            // Doubles each single quote so a value such as a'b stays inside its quoted literal as
            // a''b. Null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

    }

    /// <summary>
    /// Only the errMsg field of the callback's JSON reply is read; SyncState2WX treats the value 成功
    /// as success.
    /// </summary>
    public class WXStatusRet
    {
        public string errMsg;
    }

    /// <summary>
    /// Each endpoint builds a Results wrapper, fills getMe from the data layer and copies the
    /// status and error text into say. Paging arguments that arrive as strings go through
    /// int.TryParse, so unparsable text becomes 0.
    /// </summary>
    public class REST : IREST
    {
        public string test()
        {
            string errMsg = "";
            // Acts as a connectivity probe: it returns the first 名称 in FLOW_USERS, or the error
            // text when the query fails.
            string retStr = DBTool.ToString(DataBaseHelper.ExecuteScalar(@"select top 1 名称 from FLOW_USERS", out errMsg));
            if (errMsg!="")
            {
                return errMsg;
            }
            return retStr;
        }

        /// <summary>
        /// 获取案件编号，传参1时获取二次供水的，传参2时获取无负压的
        /// </summary>
        /// <returns></returns>
        public Results<string> GetCaseNO(int table)
        {
            // statusCode stays 0000 even when errmsg is set, so a failed count can only be seen in
            // errMsg.
            string code = "0000";
            string errmsg = "";
            Results<string> retStu = new Results<string>();
            string sql = "";//工作流表
            int count = 0;
            // Both comparisons are strict, so a 受理时间 exactly equal to either boundary string of
            // the current year is not counted.
            string thisYear = System.DateTime.Now.Year.ToString();
            string dateFrom = thisYear + "-01-01 00:00:00";
            string dateTo = thisYear + "-12-31 23:59:59";
            // Any value other than 1, including 2, 0 or negative numbers, selects the 无负压 table.
            if (1==table)
            {
                sql =string.Format( "select * from 北海_二次供水项目审批事件工单表  where '{0}' < 受理时间 and 受理时间 < '{1}'",dateFrom,dateTo);
                count = DatabaseHelper.Instance.GetRecordCount(sql, ref errmsg);
            }
            else
            {
                sql = string.Format("select * from 北海_无负压项目审批事件工单表 where '{0}'<受理时间 and 受理时间<'{1}'",dateFrom,dateTo);
                count = DatabaseHelper.Instance.GetRecordCount(sql, ref errmsg);
            }
            // Only the record count is set here; getMe is never assigned by this method.
            retStu.totalRcdNum = count;
            
            retStu.say.statusCode = code;
            retStu.say.errMsg = errmsg;
            return retStu;
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <returns></returns>

        public Results<ziLiaoWeiHu> GetProjectInfoWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string state, string activeName, string type, string projectInfo, string dateFrom, string dateTo, string flowNodeName)
        {
            Results<ziLiaoWeiHu> retStu = new Results<ziLiaoWeiHu>();
            string status = "";//返回信息                    
            string errMsg = "";
            int totalRcdNum;

            ProjectManageOper projectOper = new ProjectManageOper();
            // totalRcdNum, status and errMsg all come back as out parameters from the data layer.
            List<ziLiaoWeiHu> retList = projectOper.GetProjectInfoWithPaging(pageSize, pageIndex, sortFields, direction, state, activeName, type, projectInfo, dateFrom, dateTo, flowNodeName, out totalRcdNum, out status, out errMsg);

            retStu.say.statusCode = status;
            retStu.say.errMsg = errMsg;
            retStu.getMe = retList;
            // The paging fields are filled only when both pageSize and pageIndex are positive;
            // otherwise currentPageIndex and totalRcdNum keep the values Results gives them.
            if (pageSize > 0 && pageIndex > 0)
            {
                retStu.currentPageIndex = pageIndex;
                retStu.totalRcdNum = totalRcdNum;
            }
            return retStu;
        }

        /// <summary>
        /// 根据条件获取工单信息
        /// </summary>
        /// <returns></returns>
        public Results<CaseItem> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState, string userId, string jianseDanwei, string equipFor, string projectDegsinNo, string waterTableNo)
        {
            Results<CaseItem> retStu = new Results<CaseItem>();
            string status = "0000";//返回信息
            string errMsg = "";
            int page = 0;
            int index = 0;
            int totalRcdNum = 0;
            // TryParse turns unparsable paging text into 0, and that 0 is both passed on and
            // echoed back as currentPageIndex.
            int.TryParse(pageIndex, out index);
            int.TryParse(pageSize, out page);
            ProjectManageOper projectOper = new ProjectManageOper();
            // The report date range is passed after userId rather than in its position in this
            // method's signature, so this order must be kept when parameters change.
            retStu.getMe = projectOper.GetCaseOverviewBoxWithPaging(page, index, sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, jianseDanwei, equipFor, projectDegsinNo, waterTableNo, out totalRcdNum, out status, out errMsg);
            retStu.totalRcdNum = totalRcdNum;
            retStu.currentPageIndex = index;
            retStu.say.statusCode = status;
            retStu.say.errMsg = errMsg;
            return retStu;
        }

        /// <summary>
        /// 调用打印报表
        /// </summary>
        /// <param name="filePath">路径</param>
        /// <returns></returns>
        public Results<string> ExportList(string filePath)
        {
            Results<string> retStu = new Results<string>();
            string errMsg = "";
            string status = "";
            ProjectManageOper orc = new ProjectManageOper();
            // The value returned by the data layer becomes getMe, and status and errMsg are copied
            // unchanged.
            retStu.getMe = orc.ExportList(filePath, out status, out errMsg);
            retStu.say.statusCode = status;
            retStu.say.errMsg = errMsg;
            return retStu;

        }

        /// <summary>
        /// 获取信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="ID"></param>
        /// <param name="eventInfo"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="projectName"></param>
        /// <param name="projectAddress"></param>
        /// <param name="jiayatype"></param>
        /// <param name="forequip"></param>
        /// <param name="shenpiNO"></param>
        /// <param name="equipToWork"></param>
        /// <returns></returns>
        public Results<historyData> getHistroyData(string pageSize, string pageIndex, string ID, string eventInfo, string sortFields, string direction, string dateFrom, string dateTo, string projectName, string projectAddress, string jiayatype, string forequip, string shenpiNO, string equipToWork)
        {
            Results<historyData> retStu = new Results<historyData>();
            string status = "0000";//返回信息
            string errMsg = "";
            int page = 0;
            int index = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out index);
            int.TryParse(pageSize, out page);
            ProjectManageOper projectOper = new ProjectManageOper();
            // Page size and index are parsed the same way as in the other list endpoints, and an
            // empty string is passed as the final argument.
            retStu.getMe = projectOper.getHistroyData(page, index, ID, eventInfo, sortFields, direction, dateFrom, dateTo, projectName, projectAddress, jiayatype, forequip, shenpiNO, equipToWork, out totalRcdNum,out  status, out errMsg, "");
            retStu.totalRcdNum = totalRcdNum;
            retStu.currentPageIndex = index;
            retStu.say.statusCode = status;
            retStu.say.errMsg = errMsg;
            return retStu;
        }

        /// <summary>
        /// 保存测试
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Results<string> SaveOneData(historyData data)
        {
            Results<string> retStu = new Results<string>();
            string errMsg = "";
            string status = "";
            ProjectManageOper oper = new ProjectManageOper();
            // Unlike the list endpoints, this one appends the single returned string to getMe
            // instead of replacing the list.
            string datastr = oper.Saveonedata(data,out status,out errMsg);
            retStu.getMe.Add(datastr);
            retStu.say.statusCode = status;
            retStu.say.errMsg = errMsg;
            return retStu;
        }

        /// <summary>
        /// 获取加压泵站图表数据表
        /// </summary>
        /// <param name="year"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<jiaYa> GetJiaYaReportInfo(string year, string dateFrom, string dateTo)
        {
            Results<jiaYa> retStu = new Results<jiaYa>();
            string errMsg = "";
            string status = "";
            ProjectManageOper oper = new ProjectManageOper();
            // The year and the date range are forwarded unchanged; only status and errMsg from the
            // data layer decide what the caller sees as success.
            List<jiaYa> retList = oper.GetJiaYaReportData(year, dateFrom, dateTo, out status, out errMsg);
            retStu.say.statusCode = status;
            retStu.say.errMsg = errMsg;
            retStu.getMe = retList;
            return retStu;
        }

        /// <summary>
        /// 获取供水管网图表数据
        /// </summary>
        /// <param name="year"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<gongShui> GetGongShuiReportInfo(string year, string dateFrom, string dateTo)
        {
            Results<gongShui> retStu = new Results<gongShui>();
            string errMsg = "";
            string status = "";
            ProjectManageOper oper = new ProjectManageOper();
            // Each returned gongShui row holds a 时间 label with its 总表 and 一户一表 counts.
            List<gongShui> retList = oper.GetGongShuiReportData(year,dateFrom,dateTo,out status,out errMsg);
            retStu.say.statusCode = status;
            retStu.say.errMsg = errMsg;
            retStu.getMe = retList;
            return retStu;
        }

        /// <summary>
        /// 获取设备数量
        /// </summary>
        /// <returns></returns>
        public Results<string> GetEquipNum()
        {
            Results<string> retStu = new Results<string>();
            string errMsg = "";
            string status = "";
            ProjectManageOper oper = new ProjectManageOper();
            // The data layer takes no filters here and produces the list of strings; this method
            // only wraps it with the returned status.
            List<string> retList = oper.GetEquipNum(out status, out errMsg);
            retStu.say.statusCode = status;
            retStu.say.errMsg = errMsg;
            retStu.getMe = retList;
            return retStu;
        }

        /// <summary>
        /// 获取设备分表信息
        /// </summary>
        /// <param name="equipName"></param>
        /// <returns></returns>
        public Results<string> GetEquipInfo(string equipName,string year,string dateFrom,string dateTo)
        {
            Results<string> retStu = new Results<string>();
            string errMsg = "";
            string status = "";
            ProjectManageOper oper = new ProjectManageOper();
            // equipName is forwarded together with the year and the date range, and the returned
            // strings become getMe as they are.
            List<string> retList = oper.GetEquipInfo(equipName, year, dateFrom, dateTo, out status, out errMsg);
            retStu.say.statusCode = status;
            retStu.say.errMsg = errMsg;
            retStu.getMe = retList;
            return retStu;
        }

        /// <summary>
        /// 超期
        /// </summary>
        /// <returns></returns>
        public Results<CaseItem> GetCaseOverdueBoxWithPaging(string pageSize,
                                               string pageIndex,
                                               string sortFields,
                                               string direction,
                                               string sysType,
                string stationName,
                                               string eventType,
                                               string businessType,
                                               string operType,
                                               string station,
                                               string eventState,
                                               string eventInfo,
                                               string dateFrom,
                                               string dateTo,
                                               string flowName,
                                               string flowNodeName,
                                               string caseState,
                                               string userId,
                                               string isFav)
        {
            Results<CaseItem> retStu = new Results<CaseItem>();
            string status = "0000";//返回信息
            string errMsg = "";
            int page = 0;
            int index = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out index);
            int.TryParse(pageSize, out page);
            ProjectManageOper projectOper = new ProjectManageOper();
            // stationName and station are separate arguments and both are forwarded; isFav goes
            // right after userId.
            retStu.getMe = projectOper.GetCaseOverdueBoxWithPaging(page,index, sortFields, direction, sysType, stationName, eventType, businessType, operType, station, eventState, eventInfo, dateFrom,dateTo, flowName, flowNodeName, caseState, userId, isFav, out totalRcdNum, out status, out errMsg);
            retStu.totalRcdNum = totalRcdNum;
            retStu.currentPageIndex = index;
            retStu.say.statusCode = status;
            retStu.say.errMsg = errMsg;
            return retStu;
        }

        /// <summary>
        /// 未处理
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="eventState"></param>
        /// <param name="caseStatus"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="isReaded"></param>
        /// <param name="isFav"></param>
        /// <returns></returns>
        public Results<CaseItem> GetStardEventDoingBox(string userID,
                                               string pageSize,
                                               string pageIndex,
                                               string sortFields,
                                               string direction,
                                               string sysType,
                                               string businessType,
                                               string operType,
                                               string eventState,
                                               string caseStatus,
                                               string flowName,
                                               string flowNodeName,
                                               string eventInfo,
                                               string dateFrom,
                                               string dateTo,
                                               string isReaded,
                                               string isFav)
        {
            Results<CaseItem> retStu = new Results<CaseItem>();
            string status = "0000";//返回信息
            string errMsg = "";
            int page = 0;
            int index = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out index);
            int.TryParse(pageSize, out page);
            ProjectManageOper projectOper = new ProjectManageOper();
            // caseStatus is passed as the last argument, after the out parameters, rather than in
            // its position in this method's signature.
            retStu.getMe = projectOper.GetCurrentUserDoingBox(userID, page, index, sortFields, direction, sysType, businessType, operType, eventState, flowName, flowNodeName, eventInfo, dateFrom, dateTo, isReaded, isFav, out totalRcdNum, out status, out errMsg,caseStatus);
            retStu.totalRcdNum = totalRcdNum;
            retStu.currentPageIndex = index;
            retStu.say.statusCode = status;
            retStu.say.errMsg = errMsg;
            return retStu;
        }

        /// <summary>
        /// 删除历史信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string deleteHistoryByID(string id)
        {
            string errMsg = "";
            // Deletion is soft: 是否删除 is set to 1 and the row stays in the table.
            string sql = "update 北海_二供历史数据表 set 是否删除 = 1 where ID = '" + PatrolInterface.EscapeSql(id) + "'";
            string result = "";
            int state = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            // Returns success only when there is no error text and at least one row changed, so an
            // unknown ID yields fail.
            if (errMsg == "" && state > 0)
            {
                result = "success";
            }
            else
            {
                result = "fail";
            }
            return result;
        }

        /// <summary>
        /// 短信回填
        /// </summary>
        /// <returns></returns>
        public Status BackFillInfo(BackFillModal data)
        {
            // Always returns a new Status without changing it, and failures are only logged, so
            // the result does not show whether a rating was written.
            Status st = new Status();
            Logger.Append(DateTime.Now, "BackFillInfo", "短信回填", 0, "开始", "参数信息：" + Newtonsoft.Json.JsonConvert.SerializeObject(data), DBTool.GetClientIP());
            try
            {
                List<DataDict> sendInterface = WorkFlowSupport.getDataDict("短信发送接口配置");
                List<DataDict> tableInfo = WorkFlowSupport.getDataDict("短信回填表配置");
                // 有效时长 is read as hours: only SMS sent at or after now minus that many hours can
                // match, e.g. 48 puts the cutoff two days back. A missing entry throws and ends in
                // the catch.
                int time = DBTool.ToInt(sendInterface.Find(item => item.NODENAME == "有效时长").NODEVALUE);
                string comment = "其他";
                // The five checks run in order and a later match overwrites an earlier one. So 不满意
                // ends as 不满意 even though it also contains 满意, and text matching none of them
                // stays 其他.
                if (data.smsContent == "1" || data.smsContent == "1." || data.smsContent == "1、" || data.smsContent.IndexOf("满意") > -1)
                {
                    comment = "满意";
                }
                if (data.smsContent == "2" || data.smsContent == "2." || data.smsContent == "2、" || data.smsContent.IndexOf("一般") > -1)
                {
                    comment = "一般";
                }
                if (data.smsContent == "3" || data.smsContent == "3." || data.smsContent == "3、" || data.smsContent.IndexOf("不满意") > -1)
                {
                    comment = "不满意";
                }
                if (data.smsContent == "4" || data.smsContent == "4." || data.smsContent == "4、" || data.smsContent.IndexOf("未通水") > -1)
                {
                    comment = "未通水";
                }
                if (data.smsContent == "5" || data.smsContent == "5." || data.smsContent == "5、" || data.smsContent.IndexOf("工作人员存在吃拿卡要等行为") > -1)
                {
                    comment = "工作人员存在吃拿卡要等行为";
                }
                // Tables are tried in configuration order, and the loop stops after the first
                // table that has a pending case, so one reply rates at most one case.
                for (int i = 0; i < tableInfo.Count; i++)
                {
                    if (tableInfo[i].NODEVALUE == "0") continue;//不需要回填
                    string table = tableInfo[i].NODENAME;
                    // 户表报装申请 is matched directly on its own 联系人电话号码 column and updated in place.
                    // Every other table is matched on 用户电话 and joined through 工单流程状态表 to the case
                    // table named in 维修流程短信回填表配置.
                    string mobileName = table == "户表报装申请" ? "联系人电话号码" : "用户电话";
                    string incidentTableName = table == "户表报装申请" ? table : "";
                    DateTime nowTime = DateTime.Now;
                    nowTime = nowTime.AddHours(-time);
                    string endTime = nowTime.ToString("yyyy-MM-dd HH:mm:ss");
                    // Only rows that have no 用户评价 yet and were sent after the cutoff qualify,
                    // sorted by oldest send time first, so the earliest pending case for the phone
                    // number is the one rated.
                    string sql = "select * from " + table + " where " + mobileName + " = '" + PatrolInterface.EscapeSql(data.mobile) + "' and 短信发送时间 >= '" + endTime + "' and (用户评价 = '' or 用户评价 is NULL) order by 短信发送时间";
                    if (table != "户表报装申请")
                    {
                        incidentTableName = WorkFlowSupport.getDataDict("维修流程短信回填表配置").Find(item => item.NODENAME == table).NODEVALUE;
                        sql = "select t2.工单编号 from " + table + " t join 工单流程状态表 t1 on t.事件编号=t1.事件编号 join " + incidentTableName + @" t2 on t1.工单编号=t2.工单编号 where t." + mobileName + @"='" + PatrolInterface.EscapeSql(data.mobile) + @"' 
                                 and t2.短信发送时间 >= '" + endTime + "' and (t2.用户评价 = '' or t2.用户评价 is NULL) order by t2.短信发送时间";
                    }
                    // For 户表报装申请 the query selects *, so that table must have a 工单编号 column for
                    // the update below to find the case.
                    DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
                    if (dt != null && dt.Rows.Count > 0)//该表中存在需要回填的数据
                    {
                        // comment is one of the fixed labels chosen above, while the send time and
                        // the raw reply text are stored as given, with quotes doubled.
                        DataBaseHelper.ExecuteNonQuery("update " + incidentTableName + " set 用户评价 = '" + comment + "',用户评价时间 = '" + PatrolInterface.EscapeSql(data.sendTime) + "',评价内容='"+PatrolInterface.EscapeSql(data.smsContent)+"' where 工单编号 = '" + PatrolInterface.EscapeSql(dt.Rows[0]["工单编号"].ToString()) + "'");
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and not rethrown, including one from a missing
                // dictionary entry or a null smsContent.
                Logger.Append(DateTime.Now, "BackFillInfo", "短信回填", 0, "接口抛出异常", "错误信息：" + ex.Message, DBTool.GetClientIP());
            }
            return st;
        }
    }
}
