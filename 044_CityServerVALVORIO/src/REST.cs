/*
 * These are the IREST operations. Most wrap a SendMessageOper, StaticsOper or DataBaseHelper call
 * and copy its status code and error text into a Status or Results reply. Each call creates its
 * own helper, so the methods share no state. ProjectReportForm reads 工程立项申请表 directly.
 * UpdatePatrolTime rewrites patrolhistory traces in three ordered passes. SyncFlowSensors runs a
 * caller-named stored procedure on the SCADA connection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.VALVORIO.Model;
using CityServer.Lawer;
using TelnoDex;

namespace CityServer.VALVORIO
{
    public class REST : IREST
    {
        /// <summary>
        /// Returns the first FLOW_USERS name, or the error text when the query reports one. Either
        /// way the reply is a bare string.
        /// </summary>
        public string test()
        {
            string errMsg = "";
            string result = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out errMsg));
            if (errMsg != "")
            {
                return errMsg;
            }
            return result;
        }

        /// <summary>
        /// The out arguments always overwrite the initial statusCode and errMsg, so the reply
        /// reflects only what SendMessageOper.SendMessage set.
        /// </summary>
        public Status SendMessage(string phonelist, string msg)
        {
            string statusCode = "0000";
            string errMsg = "";
            Status status = new Status();
            SendMessageOper sendMessageOper = new SendMessageOper();
            sendMessageOper.SendMessage(phonelist, msg, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// The body is read as form-encoded text (phonelist=...&amp;msg=...) using
        /// Encoding.Default, then passed on to SendMessage. A missing key is passed as null.
        /// </summary>
        public Status SendMessagePost(Stream requestStream)
        {
            string phonelist = "";
            string msg = "";

            StreamReader sr = new StreamReader(requestStream, Encoding.Default);
            string content = sr.ReadToEnd();

            NameValueCollection param = HttpUtility.ParseQueryString(content);

            phonelist = param["phonelist"];
            msg = param["msg"];

            return SendMessage(phonelist, msg);

        }

        //工程编号,工程名称，管道类型，管道尺寸，总表型号，总表数量，户表型号，户表数量，计划完工时间
        public reportFormModal ProjectReportForm(string dateFrom, string dateTo, string info)
        {
            reportFormModal reportForms = new reportFormModal();
            string errMsg = "";
            List<projectreportform> forms = new List<projectreportform>();



            // The base query excludes rows flagged 是否删除 = '1'. The '1=1' term lets every later
            // filter begin with 'and'.
            string sql = "select * from 工程立项申请表 where 1=1 and (是否删除 is NULL or 是否删除 <> '1') ";
            // The date filter applies only when both bounds are non-blank. Both comparisons are
            // strict, so a row reported exactly at a bound is left out.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                string safeFrom = dateFrom.Replace("'", "''");
                string safeTo = dateTo.Replace("'", "''");
                sql += $@"  and 上报时间 > '{safeFrom}' and 上报时间 < '{safeTo}' ";
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                // 施工单位 is matched as a substring. Quotes are doubled, but % and _ inside info
                // still act as LIKE wildcards.
                string safeInfo = info.Replace("'", "''");
                sql += $@" and 施工单位 like '%{safeInfo}%'";
            }
            DataTable dataTable = DataBaseHelper.ExecuteDataTable(@sql, out errMsg);
            // On failure, data stays null and errMsg holds '获取数据失败' followed by the database
            // message.
            if (dataTable == null || errMsg != "")
            {
                reportForms.errMsg = "获取数据失败" + errMsg;
                return reportForms;
            }
            else
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    projectreportform form = new projectreportform();
                    // Each field is copied as text from the same-row column named in the call, for
                    // example hm from 工程名称 and zbsum from 总表数量.
                    form.eventNo = DBTool.ToString(row["工程编号"]);
                    form.hm = DBTool.ToString(row["工程名称"]);
                    form.guandao = DBTool.ToString(row["管道类型"]);
                    form.chicun = DBTool.ToString(row["管道尺寸"]);
                    form.zonbiao = DBTool.ToString(row["总表型号"]);
                    form.zbsum = DBTool.ToString(row["总表数量"]);
                    form.hb = DBTool.ToString(row["户表型号"]);
                    form.hbsum = DBTool.ToString(row["户表数量"]);
                    form.planTime = DBTool.ToString(row["计划完工时间"]);
                    // A value holding both date and time keeps only the date part, which is parsed
                    // and rewritten as yyyy-MM-dd. An empty value stays empty, and text that does
                    // not parse makes Convert.ToDateTime throw.
                    form.planTime = form.planTime.Split(' ')[0];
                    if (!string.IsNullOrWhiteSpace(form.planTime))
                    {
                        form.planTime = Convert.ToDateTime(form.planTime).ToString("yyyy-MM-dd");
                    }
                    forms.Add(form);
                }
                reportForms.errMsg = errMsg;
                reportForms.data = forms;
                return reportForms;
            }
        }

        /// <summary>
        /// This passes straight through to StaticsOper, with its error text and status copied into
        /// say.
        /// </summary>
        public Results<PipesOMSMonthStaticModal> PipesOMSMonthStaticInfo(string dateFrom, string dateTo, string info)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<PipesOMSMonthStaticModal> results = new Results<PipesOMSMonthStaticModal>();
            CityServer.VALVORIO.DAL.StaticsOper oper = new DAL.StaticsOper();
            results.getMe = oper.PipesOMSMonthStaticInfo(dateFrom, dateTo,info,out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// The export yields a single URL string from StaticsOper, which becomes the only entry
        /// added to getMe.
        /// </summary>
        public Results<string> ExportPipesOMSMonthStaticInfo(string dateFrom, string dateTo, string info)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<string> results = new Results<string>();
            CityServer.VALVORIO.DAL.StaticsOper oper = new CityServer.VALVORIO.DAL.StaticsOper();
            string url = oper.ExportPipesOMSMonthStaticInfo(dateFrom, dateTo,info, out errMsg, out statusCode);
            results.getMe.Add(url);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// This delegates to SendMessageOper. Its out arguments come in the order statusCode, then
        /// errMsg.
        /// </summary>
        public Results<string> JM_GetDepartment(string userList)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<string> results = new Results<string>();
            SendMessageOper sendMessageOper = new SendMessageOper();
            results.getMe = sendMessageOper.JM_GetDepartment(userList, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// Works like JM_GetDepartment, except the raw request stream is handed to SendMessageOper
        /// for reading.
        /// </summary>
        public Results<string> JM_GetDepartmentPost(Stream request)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<string> results = new Results<string>();
            SendMessageOper sendMessageOper = new SendMessageOper();
            results.getMe = sendMessageOper.JM_GetDepartmentPost(request, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }



        //待办列表api
        public Results<CaseItem> GetCaseOverviewBoxWithPaging
            (string pageSize, string pageIndex, string sortFields, string direction, string sysType, string eventType,
            string businessType, string operType, string station, string eventState, string eventInfo,
            string dateFrom, string dateTo, string reporDateFrom, string reporDateTo, string flowName, string flowNodeName, string caseState,
            string userId, string department)
        {
            string errMsg = "";
            string statusCode = "0000";
            int rowCount = 0;//总记录数
            int _pageIndex = 0;//当前页
            int _pageSize = 0;//每页条数
            Results<CaseItem> results = new Results<CaseItem>();
            SendMessageOper sendMessageOper = new SendMessageOper();
            // Blank or unparsable paging text leaves 0 in _pageIndex or _pageSize. That 0 is
            // passed on, and _pageIndex is also echoed back as currentPageIndex.
            Int32.TryParse(pageIndex, out _pageIndex);
            Int32.TryParse(pageSize, out _pageSize);
            // Arguments follow SendMessageOper's parameter order, not this method's. reporDateFrom
            // and reporDateTo move to after department, and flowName, flowNodeName and caseState
            // come before userId.
            results.getMe = sendMessageOper.GetCaseOverviewBoxWithPaging(_pageSize, _pageIndex, sortFields,
                                        direction, sysType, eventType, businessType, operType, station, eventState, eventInfo,
                                        dateFrom, dateTo, flowName, flowNodeName, caseState, userId, department, reporDateFrom, reporDateTo, out rowCount, out statusCode, out errMsg);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            results.totalRcdNum = rowCount;
            results.currentPageIndex = _pageIndex;
            return results;
        }

        public Results<string> JM_GDZLGetDepartment(string flowname)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<string> results = new Results<string>();
            SendMessageOper sendMessageOper = new SendMessageOper();
            // Here the out arguments come errMsg first, then statusCode, which is the reverse of
            // JM_GetDepartment.
            results.getMe = sendMessageOper.JM_GDZLGetDepartment(flowname, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        public Status JM_ResertDepartment(string flowname, string nodename)
        {
            string errMsg = "";
            string statusCode = "0000";
            Status status = new Status();
            SendMessageOper sendMessageOper = new SendMessageOper();
            // Same out order as JM_GDZLGetDepartment: errMsg, then statusCode.
            sendMessageOper.JM_ResertDepartment(flowname, nodename, out errMsg, out statusCode);
            status.errMsg = errMsg;
            status.statusCode = statusCode;
            return status;
        }

        //修复没有中断的轨迹线
        public string UpdatePatrolTime()
        {
            string errMsg = "";
            // Pass one: each TRACESTR is a '|'-separated list of points, each written as
            // 'time,x,y,...'.
            string sql = "select * from patrolhistory where patroltime > '2021-05-12' order by patroltime";

            DataTable dataTable = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql);
            foreach (DataRow row in dataTable.Rows)
            {
                //记录
                string patrolTime = DBTool.ToString(row["PATROLTIME"]);
                string traceStr = DBTool.ToString(row["TRACESTR"]);
                string patrolerid = DBTool.ToString(row["PATROLERID"]);
                if (!string.IsNullOrWhiteSpace(traceStr))
                {
                    DateTime dt = Convert.ToDateTime(patrolTime);
                    string dateString = dt.ToString("yyyy-MM-dd");
                    string[] strs = traceStr.Split('|');
                    List<string> strList = new List<string>();
                    for (int i = 0; i < strs.Length; i++)
                    {

                        // A point is split off when the date part of its time (the text before the
                        // first space) differs from the record's own date and its x value has more
                        // than three characters after the decimal point.
                        if (strs[i].Contains(",") && strs[i].Split(',')[0].Split(' ')[0] != dateString && !string.IsNullOrWhiteSpace(strs[i].Split(',')[1].Split('.')[1]) && strs[i].Split(',')[1].Split('.')[1].Length > 3)
                        {
                            strList.Add(strs[i]);

                        }
                    }
                    // The collected points become a new record. Its time is the last collected
                    // point's time, its trace is the points joined by '|' plus a trailing '|', and
                    // LASTX/LASTY are the integer parts of that point's x and y.
                    if (strList.Count >= 1)//属于中断的轨迹线
                    {
                        string[] strSystem = strList.ToArray();
                        //分割出时间
                        string spiltTime = strSystem[strSystem.Length - 1].Split(',')[0];
                        string spiltTrace = string.Join("|", strSystem) + "|";
                        //剩余的开始坐标
                        string strx = strSystem[strSystem.Length - 1].Split(',')[1].Split('.')[0];
                        string stry = strSystem[strSystem.Length - 1].Split(',')[2].Split('.')[0];

                        CityServer.Lawer.DataBaseHelper.ExecuteNonQuery($@"insert into patrolhistory(PATROLERID,PATROLTIME,TRACESTR,TRACEDISTANCE,LASTX,LASTY,ISOVER,ERRORTYPE) values('{patrolerid}',
                                     '{spiltTime}','{spiltTrace}','0','{strx}','{stry}','1','0')");

                        //更新剩余轨迹线数据
                        string surTrace = traceStr.Replace(string.Join("|", strSystem), "");
                        // The split-off text is cut from the original trace, and a leading '|'
                        // left behind by the cut is trimmed before the update. The cut removes the
                        // points only where they appear consecutively in the trace.
                        surTrace = surTrace.TrimStart('|');
                        CityServer.Lawer.DataBaseHelper.ExecuteNonQuery($@"update patrolhistory set TRACESTR = '{surTrace}' where PATROLERID = '{patrolerid}' and PATROLTIME = '{patrolTime}'");

                    }
                }
            }


            //重新执行一次总疏漏
            DataTable dataTable1 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql);
            // Pass two reloads the same rows, so it sees the traces written in pass one, and
            // replaces every ',65_BD-NET' with ',33_BD-GPS'.
            foreach (DataRow row in dataTable1.Rows)
            {
                //记录
                string patrolTime = DBTool.ToString(row["PATROLTIME"]);
                string traceStr = DBTool.ToString(row["TRACESTR"]);
                string patrolerid = DBTool.ToString(row["PATROLERID"]);
                if (traceStr.Contains(",65_BD-NET"))
                {
                    StringBuilder sb = new StringBuilder(traceStr);
                    string resultTrace = sb.Replace(",65_BD-NET", ",33_BD-GPS").ToString();
                    CityServer.Lawer.DataBaseHelper.ExecuteNonQuery($@"update patrolhistory set TRACESTR = '{resultTrace}' where PATROLERID = '{patrolerid}'
                                       and PATROLTIME = '{patrolTime}'");
                }
            }

            //从.结尾的分割童用bd的数据来修复
            sql = "select * from patrolhistory where patroltime > '2021-05-12' and TRACESTR like '%,33_BD-GPS%' order by patroltime";
            DataTable dataTable2 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql);
            foreach (DataRow row in dataTable2.Rows)
            {
                //记录
                string patrolTime = DBTool.ToString(row["PATROLTIME"]);
                string traceStr = DBTool.ToString(row["TRACESTR"]);
                string patrolerid = DBTool.ToString(row["PATROLERID"]);

                // Pass three selects traces that now contain ',33_BD-GPS', trims their trailing
                // dots and appends '|'. Each further run appends another '|'.
                traceStr = traceStr.TrimEnd('.') + "|";
                CityServer.Lawer.DataBaseHelper.ExecuteNonQuery($@"update patrolhistory set TRACESTR = '{traceStr}' where PATROLERID = '{patrolerid}'
                                       and PATROLTIME = '{patrolTime}'");
            }

            // errMsg is never assigned, so this method always returns an empty string.
            return errMsg;
        }

        /// <summary>
        /// 同步队伍，传感器
        /// </summary>
        /// <param name="stationID"></param>
        /// <param name="procedureName"></param>
        /// <returns></returns>
        public Status SyncFlowSensors(string stationID, string procedureName)
        {
            // On failure, only statusCode (-1001) and errMsg are set. On success, the Status is
            // returned exactly as it was constructed.
            Status status = new Status();
            string errMsg = "";

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("stationID", stationID);
            // The procedure named by the caller runs on
            // ConnectionStringManager.SCADAConnectionString with a single stationID parameter.
            DataBaseHelper.ExecuteStoredProcedure(procedureName, ConnectionStringManager.SCADAConnectionString, param, out errMsg);

            if (!string.IsNullOrEmpty(errMsg))
            {
                status.statusCode = "-1001";
                status.errMsg = errMsg;
                return status;
            }
            return status;
        }
    }
}
