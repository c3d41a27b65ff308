/*
 * Lists and reviews case return (退单) and postponement (延期) requests, and records timed-out
 * dispatched cases, all through SQL run on the shared DatabaseHelper.Instance. The three list
 * methods share one path: they build a base query, add optional date-range and keyword filters,
 * count the unpaged result into totalNum, optionally wrap it in a paged query after checking the
 * sort list, and map the rows to models. The two review methods check the numeric ID, read the
 * case number, mark the request reviewed and call a secondary HTTP service whose host comes from
 * the data dictionary. For an approved return the case is handed back in the workflow before that
 * update, and a hotline case gets its deadline extended after a postponement review. Results come
 * back as "" or an error string plus statusCode "0000" or "1004".
 */
using System;
using System.Collections.Generic;
using Robot;
using CityServer.Lawer;
using CityWorkFlow.Module;
using System.Data;
using System.Net;
using System.IO;
using TelnoDex;

namespace MelsaRio
{
    /// <summary>
    /// Has no fields, so instances carry no state between calls; every method works only through
    /// its arguments and the database.
    /// </summary>
    public class ApplyInfoOper
    {
        /// <summary>
        /// 获取审核退单的信息详情
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ApplyBackModel> GetApplyBackListInfo(int pageSize, int pageIndex, string sortFields, string direction, string eventInfo, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // statusCode stays "0000" unless the sort list is rejected or the query fails; on
            // those paths the method returns null, not an empty list.
            totalNum = 0;//定义返回的总记录数为0   
            statusCode = "0000";
            errMsg = "";
            List<ApplyBackModel> retList = new List<ApplyBackModel>();

            // The union merges the three event tables into t3, so address and note come from
            // whichever table holds the event. The left joins keep requests with no state or event
            // row, and their 发生地址 and 受理备注 then read as DBNull and map to "". Rows with 是否审核 NULL
            // or not 1 are kept.
            string sql = string.Format(@"select t1.*,t3.发生地址,t3.受理备注 from 工单退单申请表 t1 
                                        left join 工单流程状态表 t2 on t2.工单编号=t1.工单编号
                                        left join (
                                        select 事件编号,发生地址,受理备注 from 管网部上报事件表 
                                        union 
                                        select 事件编号,发生地址,受理备注 from 热线上报事件表
                                        union 
                                        select 事件编号,发生地址,受理备注 from 巡检上报事件表) t3 on t2.事件编号=t3.事件编号
                                        where (t1.是否审核 <> 1 or t1.是否审核 is null)");

            //查询条件
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                // The date filter applies only when both bounds are given. The end moves one day
                // later, so a date-only end of day D becomes midnight of D+1 and requests made
                // during D still fall inside the inclusive BETWEEN. A text that fails to parse
                // leaves DateTime.MinValue, and both bounds are written in the current culture's
                // ToString format.
                dtTo = dtTo.AddDays(1);

               sql += string.Format(" and t1.申请日期 between '{0}' and '{1}'", dtFrom.ToString(), dtTo.ToString());
            }

           

            if (!string.IsNullOrWhiteSpace(eventInfo))//工单号或者申请人
            {
                // The keyword matches as a substring of either the case number or the applicant.
                // EscapeSql doubles single quotes so the text stays inside the literal, while %
                // and _ in it still act as LIKE wildcards.
                sql += string.Format(" and (t1.工单编号 like '%{0}%' or t1.申请人 like '%{0}%')", EscapeSql(eventInfo));
            }

            // The count runs on the filtered but unpaged SQL, so totalNum is the number of all
            // matching rows, not the size of the returned page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            //是分页查询
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // sortFields is spliced into SQL by the paging helper, so it is checked against
                // the allowed characters first. Paging happens only when size, index and sort list
                // are all given; otherwise every matching row is returned.
                if (!IsSortFieldList(sortFields))
                {
                    statusCode = "1004";
                    errMsg = "排序字段无效";
                    return null;
                }
                // With pageSize 20 and pageIndex 3 this gives startIndex 41 and endIndex 61. Only
                // the exact lowercase "desc" passes true for the direction; any other value passes
                // false.
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // Any non-empty errMsg after this call counts as failure, even when a table came back;
            // the message is prefixed before returning null.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;

                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {
                ApplyBackModel model = new ApplyBackModel();

                // DataRow ToString turns DBNull into "", so the columns from the left joins need
                // no null check; 申请日期 is rendered with the default DateTime text format.
                model.ID = dr["ID"].ToString();
                model.caseNo = dr["工单编号"].ToString();
                model.applyMan = dr["申请人"].ToString();
                model.applyReason = dr["申请原因"].ToString();
                model.applyTime = dr["申请日期"].ToString();
                model.acceptCont = dr["受理备注"].ToString();
                model.address = dr["发生地址"].ToString();
                retList.Add(model);
            }

            return retList;
        }

        /// <summary>
        /// 获取审核延期的信息详情
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ApplyPostponeModel> GetApplyPostponeListInfo(int pageSize, int pageIndex, string sortFields, string direction, string eventInfo, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;//定义返回的总记录数为0   
            statusCode = "0000";
            errMsg = "";
            List<ApplyPostponeModel> retList = new List<ApplyPostponeModel>();

            // Only the hotline event table is joined, so 热线编号 is empty for cases that came from
            // elsewhere. "where 1=1" lets every later filter start with " and".
            string sql = @"select T1.*,T3.热线编号 from 工单延期申请表 T1 left join [工单流程状态表] T2
                    on T1.工单编号 = T2.工单编号
                    left join 热线上报事件表 T3 on T2.事件编号 = T3.事件编号 where 1=1";

            //查询条件
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);

                // This table's date column is 申请时间, not 申请日期; the end bound is again moved one day
                // later.
                sql += string.Format(" and T1.申请时间 between '{0}' and '{1}'", dtFrom.ToString(), dtTo.ToString());
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))//工单号或者申请人
            {
                sql += string.Format(" and (T1.工单编号 like '%{0}%' or T1.申请人 like '%{0}%')", EscapeSql(eventInfo));
            }

            //增加审核条件，未审核的才显示
            sql += " and (T1.[是否审核] is null or T1.[是否审核]<>1)";

            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            //是分页查询
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                if (!IsSortFieldList(sortFields))
                {
                    statusCode = "1004";
                    errMsg = "排序字段无效";
                    return null;
                }
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;

                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {
                ApplyPostponeModel model = new ApplyPostponeModel();

                model.ID = dr["ID"].ToString();
                model.caseNo = dr["工单编号"].ToString();
                model.applyMan = dr["申请人"].ToString();
                model.applyReason = dr["申请原因"].ToString();
                model.applyTime = dr["申请时间"].ToString();
                model.applyTo = dr["延期时间"].ToString();
                // DBTool.ToString is used here because the left join can leave 热线编号 as DBNull.
                model.hotCaseNo = DBTool.ToString(dr["热线编号"]);
                retList.Add(model);
            }

            return retList;
        }

        /// <summary>
        /// 审核退单的工单
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="assess">审核人</param>
        /// <param name="assessDept">审核人部门</param>
        /// <param name="Opinion">意见</param>
        /// <param name="isAgree">是否同意</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string AgreeApplyBackInfo(string ID, string assess, string assessDept, string Opinion, string isAgree, out string statusCode, out string errMsg)
        {
            // Returns "" on success and "error" or "error:" with errMsg on failure. statusCode
            // becomes "1004" only when the request row is missing or the hand-back fails; the
            // other failures leave "0000".
            statusCode = "0000";
            errMsg = "";
            try
            {
                // The secondary service host is read before validation and is used only in the
                // request URL below.
                string secIp = WorkFlowSupport.getDataDictValue("二级服务IP");
                if (string.IsNullOrWhiteSpace(ID))
                {
                    errMsg = "工单信息不准确";
                    return "error";
                }

                long idValue;
                // ID is inlined unquoted into both the select and the update, so it must parse as
                // a long first: "12" passes, "12a" is rejected.
                if (!long.TryParse(ID, out idValue))
                {
                    errMsg = "工单信息不准确";
                    return "error";
                }

                string sql = string.Format("select 工单编号 from 工单退单申请表 where ID={0}", ID);
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dt == null || dt.Rows.Count == 0)
                {
                    statusCode = "1004";
                    errMsg = "无工单编号";
                    return "error";
                }

                string caseNo = dt.Rows[0][0].ToString();
                // Convert.ToUInt32 throws on non-numeric or negative text, and the outer catch
                // turns that into "error". Only the value 1 runs the workflow hand-back; any other
                // number goes straight to the update.
                if (Convert.ToUInt32(isAgree) == 1)
                {
                    //同意则需要调用二级服务，先改当前步骤为回退，否则失败则不同
                    try
                    {
                        CaseInfo model = new CaseInfo();
                        model.CaseNo = caseNo;
                        model.Opinion = Opinion;

                        // The hand-back runs only when the case has a FLOWDOINGCASE row. Without
                        // one it is skipped and the review still gets recorded and sent to the
                        // service.
                        string sql1 = string.Format(" select * from FLOWDOINGCASE where 案件编号='{0}'", EscapeSql(model.CaseNo));
                        DataTable dt0 = DatabaseHelper.Instance.ExecuteDataTable(sql1);
                        if (dt0 != null && dt0.Rows.Count > 0)
                        {
                            string eventCode = string.Format("select [事件编号] from [工单流程状态表] where [工单编号]='{0}'", EscapeSql(caseNo));
                            string ecode = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(eventCode));
                            string flowName = DBTool.ToString(dt0.Rows[0]["流程名称"]);
                            string eventMainTable = "";
                            string sql2 = "select 业务编码 ,事件主表 from 工单事件配置表";
                            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql2);
                            // Takes the first config row whose 业务编码 occurs anywhere in the event
                            // code, in the table's row order. For example, a code "AB" matches the
                            // event "AB123". With no match, EventMainTable stays "".
                            foreach (DataRow dr in dt1.Rows)
                            {
                                string k = DBTool.ToString(dr["业务编码"]);
                                string v = DBTool.ToString(dr["事件主表"]);
                                if (ecode.Contains(k))
                                {
                                    eventMainTable = v;
                                    break;
                                }
                            }

                            model.FlowName = flowName;
                            model.NodeName = dt0.Rows[0]["活动名称"].ToString();
                            // Convert.ToInt32 throws on DBNull or bad text; the inner catch
                            // returns "error" before anything is updated.
                            model.UserID = Convert.ToInt32(dt0.Rows[0]["承办人ID"]);
                            model.StepID = Convert.ToInt32(dt0.Rows[0]["ID0"]);
                            model.EventCode = ecode;
                            model.EventMainTable = eventMainTable;

                            // CaseHandBack reports failure as a non-empty message. This path
                            // returns "error:" with a colon, so callers that compare with "error"
                            // exactly will not match it.
                            string ret1 = WorkFlowManageOper.CaseHandBack(model);
                            if (!string.IsNullOrWhiteSpace(ret1))
                            {
                                statusCode = "1004";
                                errMsg = ret1;

                                return "error:";
                            }
                        }
                    }
                    catch (Exception ee)
                    {
                        // Any failure during the hand-back returns before the update, so the
                        // request stays unreviewed and shows in the list again.
                        errMsg = ee.Message;
                        return "error";
                    }
                }


                // The update runs for both agree and disagree and sets 是否审核=1, which removes the
                // request from GetApplyBackListInfo. Text values are quote-escaped, and ID was
                // checked above. isAgree is written as given, after the Convert.ToUInt32 call has
                // accepted it.
                string sql2_ = string.Format("update 工单退单申请表 set 是否同意={0},是否审核=1,审核人='{1}',审核部门='{2}',审核意见='{3}' where  ID={4}", isAgree, EscapeSql(assess), EscapeSql(assessDept), EscapeSql(Opinion), ID);
                int b1 = DatabaseHelper.Instance.ExecuteNonQuery(sql2_);
                // An update that touches no row throws, and the outer catch returns "error".
                if (b1 < 1)
                {
                    throw new Exception("更新信息失败");
                }

                //调用二级服务
                HttpWebRequest request = WebRequest.Create(@"http://" + secIp + "/CityInterface/Services/CitySvr_Biz_MiveLor/REST/MiveLorRest.svc/PDAVerifyBack/" + isAgree + "?caseNo=" + EscapeUrl(caseNo) + "&verifyMan=" + EscapeUrl(assess) + "&opinion=" + EscapeUrl(Opinion)) as HttpWebRequest;
                request.Credentials = CredentialCache.DefaultCredentials;
                request.Method = "GET";
                request.ContentType = "application/json";

                string retString = "";
                // A non-success HTTP status makes GetResponse throw a WebException, which the
                // outer catch handles. The body is read only when StatusDescription is exactly
                // "OK".
                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    if ("OK" == response.StatusDescription)
                    {
                        StreamReader readerSR = new StreamReader(response.GetResponseStream());
                        retString = readerSR.ReadToEnd();
                        response.Close();
                        readerSR.Close();
                    }
                }


                //退单是由省二级服务支持的，如请求失败也提示错误
                if (!string.IsNullOrWhiteSpace(retString) && retString != "\"\"")
                {
                    throw new Exception(retString);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;

                return "error";
            }

            return "";
        }


        /// <summary>
        /// 审核延期的工单
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="assess">审核人</param>
        /// <param name="assessDept">审核人部门</param>
        /// <param name="Opinion">意见</param>
        /// <param name="isAgree">是否同意</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string AgreeApplyPostponeInfo(string ID, string assess, string assessDept, string Opinion, string isAgree, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            try
            {
                string secIp = WorkFlowSupport.getDataDictValue("二级服务IP");
                if (string.IsNullOrWhiteSpace(ID))
                {
                    errMsg = "工单信息不准确";
                    return "error";
                }

                long idValue;
                if (!long.TryParse(ID, out idValue))
                {
                    errMsg = "工单信息不准确";
                    return "error";
                }

                string sql = string.Format("select 工单编号 from 工单延期申请表 where ID={0}", ID);
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dt == null || dt.Rows.Count == 0)
                {
                    statusCode = "1004";
                    errMsg = "无工单编号";
                    return "error";
                }

                int agreeValue;
                // Here isAgree must parse as an int, negatives included, before anything is
                // written. Non-numeric text aborts with the same message as a failed update.
                if (!int.TryParse(isAgree, out agreeValue))
                {
                    throw new Exception("更新信息失败");
                }

                // There is no workflow hand-back on this path; the request is marked reviewed
                // first and the service is called afterwards.
                string sql2 = string.Format("update 工单延期申请表 set 是否同意={0},是否审核=1,审核人='{1}',审核部门='{2}',审核意见='{3}' where  ID={4}", isAgree, EscapeSql(assess), EscapeSql(assessDept), EscapeSql(Opinion), ID);
                int b1 = DatabaseHelper.Instance.ExecuteNonQuery(sql2);
                if (b1 < 1)
                {
                    throw new Exception("更新信息失败");
                }

                // The case number comes from the row read before the update.
                string caseNo = dt.Rows[0][0].ToString();

                //调用二级服务
                HttpWebRequest request = WebRequest.Create(@"http://" + secIp + "/CityInterface/Services/CitySvr_Biz_MiveLor/REST/MiveLorRest.svc/PDAVerifyDelay/" + isAgree + "?caseNo=" + EscapeUrl(caseNo) + "&verifyMan=" + EscapeUrl(assess) + "&opinion=" + EscapeUrl(Opinion)) as HttpWebRequest;
                request.Credentials = CredentialCache.DefaultCredentials;
                request.Method = "GET";
                request.ContentType = "application/json";

                string retString = "";
                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    if ("OK" == response.StatusDescription)
                    {
                        StreamReader readerSR = new StreamReader(response.GetResponseStream());
                        retString = readerSR.ReadToEnd();
                        response.Close();
                        readerSR.Close();
                    }
                }


                //如果请求成功，则修改对应数据库中的流程工单状态表的时限
                if (!string.IsNullOrWhiteSpace(retString) && retString != "\"\"")
                {
                    throw new Exception(retString);
                }

                //增加延期审批的时候默认延长热线工单受理的时间
                string sql1 = "select 工单编号,延期时间 from 工单延期申请表 where ID=" + ID;
                DataTable dt0 = DatabaseHelper.Instance.ExecuteDataTable(sql1);
                if (dt0 == null || dt0.Rows.Count == 0)
                {
                    throw new Exception("网络异常");
                }

                DataRow dr0 = dt0.Rows[0];

                string caseCode = DBTool.ToString(dr0["工单编号"]);
                string delayDate = DBTool.ToString(dr0["延期时间"]);

                // The event number comes from 工单流程状态表. This extension step does not look at
                // isAgree.
                string eventCode = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 事件编号 from [工单流程状态表] where 工单编号='" + EscapeSql(caseCode) + "'"));
                bool ishotline = ISHotLIneCase(eventCode);
                if (ishotline)
                {
                    WorkFlowManageOper workOper = new WorkFlowManageOper();
                    // HotlineApplyDelayInfo writes statusCode and errMsg directly. A non-empty
                    // return is thrown, so the outer catch replaces errMsg with that text.
                    string ret1 = workOper.HotlineApplyDelayInfo("热线上报事件表", eventCode, Opinion, delayDate, assess, out statusCode, out errMsg);
                    if (!string.IsNullOrWhiteSpace(ret1))
                    {
                        throw new Exception(ret1);
                    }
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;

                return "error";
            }

            return "";
        }

        /// <summary>
        /// A case counts as hotline when its event has a non-blank 热线编号 in 热线上报事件表; a blank value
        /// gives false.
        /// </summary>
        private bool ISHotLIneCase(string eventCode)
        {
            string sql = "select [热线编号] from [热线上报事件表] where [事件编号]='" + EscapeSql(eventCode) + "'";
            string code = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            return !string.IsNullOrWhiteSpace(code);
        }

        /// <summary>
        /// 定时任务，查看超时工单信息
        /// </summary>
        /// <returns></returns>
        public string InsertTimeOutCaseInfo()
        {
            // Returns "success" even when nothing is overdue. On an exception it returns the
            // exception message itself, not "error".
            string errMsg = "";
            try
            {
                // 超时时限 is used as a number of minutes in the dateadd(mi, ...) below.
                string timeOutString = WorkFlowSupport.getDataDictValue("超时时限");

                //拿到超时的工单
                string sql = string.Format(@"select *  FROM [taldezo2].[dbo].[CIV_GD_WX_CASELIST] where dateadd(mi,-{0},GETDATE()) > lookTime and isLook !=1 and CASENO is not null", timeOutString);
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dt == null || dt.Rows.Count == 0)
                {
                    errMsg = "无延时工单";
                    return "success";
                }

                foreach (DataRow dr in dt.Rows)
                {
                    sql = string.Format("select ID from 工单派遣超时补正表 where 工单编号='{0}'", EscapeSql(DBTool.ToString(dr["CASENO"])));
                    int ID = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql));
                    // An existing correction row for the case (ID of 1 or more) is left alone, so
                    // repeated timer runs do not insert the same case twice.
                    if (ID < 1)
                    {
                        // New rows start with status '未处理'; the dispatch time is formatted by
                        // DBTool.ToDateString and every text is quote-escaped.
                        sql = string.Format("insert into  工单派遣超时补正表 (工单编号,派遣时间,接收人,派遣备注,工单状态) values ('{0}','{1}','{2}','{3}','未处理')",
                              EscapeSql(DBTool.ToString(dr["CASENO"])), EscapeSql(DBTool.ToDateString(dr["派遣时间"])), EscapeSql(DBTool.ToString(dr["当前受理人员"])), EscapeSql(DBTool.ToString(dr["派遣备注"])));
                        int rtInt = DatabaseHelper.Instance.ExecuteNonQuery(sql);
                        if (rtInt < 1)
                        {
                            // A failed insert stops the loop; rows inserted earlier in the same
                            // run stay in place.
                            throw new Exception("插入补正信息失败");
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                errMsg = ee.Message;
                return errMsg;
            }

            return "success";
        }


        /// <summary>
        /// 获取超时工单
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CaseTimeOutModel> GetTimeOutCaseInfo(int pageSize, int pageIndex, string sortFields, string direction, string eventInfo, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseTimeOutModel> retList = new List<CaseTimeOutModel>();

            // Unlike the request lists, this list has no review filter, so every correction row is
            // a candidate. "where 1=1" lets the filters append with " and".
            string sql = string.Format(@"select * from 工单派遣超时补正表 where 1=1  ");

            //查询条件
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);

                // The date range applies to 派遣时间, with the end moved one day later as in the other
                // lists.
                sql += string.Format(" and 派遣时间 between '{0}' and '{1}'", dtFrom.ToString(), dtTo.ToString());
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))//工单号、接收人或派遣备注
            {
                // The keyword matches as a substring of the case number, the receiver or the
                // dispatch note.
                sql += string.Format(" and (工单编号 like '%{0}%' or 接收人 like '%{0}%' or 派遣备注 like '%{0}%')", EscapeSql(eventInfo));
            }

            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            //是分页查询
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                if (!IsSortFieldList(sortFields))
                {
                    statusCode = "1004";
                    errMsg = "排序字段无效";
                    return null;
                }
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;

                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {
                CaseTimeOutModel model = new CaseTimeOutModel();

                model.ID = DBTool.ToString(dr["ID"]);
                model.caseNo = DBTool.ToString(dr["工单编号"]);
                // InsertTimeOutCaseInfo does not write 事件编号 or 查看时间, so rows it created may map
                // these as empty.
                model.eventNo = DBTool.ToString(dr["事件编号"]);
                model.lookTime = DBTool.ToDateString(dr["查看时间"]);
                model.receiveMan = DBTool.ToString(dr["接收人"]);
                model.assignInfo = DBTool.ToString(dr["派遣备注"]);
                model.assignTime = DBTool.ToDateString(dr["派遣时间"]);
                retList.Add(model);
            }

            return retList;
        }

        private static bool IsSortFieldList(string value)
        {
            // Allows letters and digits (Chinese column names count as letters), whitespace, _ . ,
            // [ and ]. "[申请日期] desc, ID" passes, "ID;x" fails on the semicolon, and an empty
            // string passes.
            foreach (char c in value)
            {
                if (!char.IsLetterOrDigit(c) && !char.IsWhiteSpace(c) && c != '_' && c != '.' && c != ',' && c != '[' && c != ']')
                {
                    return false;
                }
            }
            return true;
        }

        private static string EscapeSql(string value)
        {
            // Doubling single quotes keeps a value inside a '...' literal; null comes back as
            // null, which string.Format writes as empty.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string EscapeUrl(string value)
        {
            // Null becomes "", and any other value is percent-encoded so it survives as a single
            // query-string value.
            return value == null ? "" : Uri.EscapeDataString(value);
        }
    }
}
