/*
 * Turns patrol statistics into Excel exports. Each string-returning export runs a statistics query
 * defined elsewhere in MyPlan and builds a DataTable with Chinese column headers. It adds one row
 * per record, then a final 合计 row filled from the query's precomputed sums, and passes the table
 * to an Excel writer whose returned string is the method's result. The ResultsEx wrappers call
 * those exports, copy the status code and message into say, and return the string in getMe. Each
 * export sets statusCode and errMsg before the query runs, and the writer's out values then
 * replace them.
 */
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapgisK9.GisSever.Client;
using TelnoDex;
using CityServer.DataTypes;
using CityServer.Lawer;
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.LogManager;
using ICSharpCode.SharpZipLib.Zip;
using System.Data;
using Newtonsoft.Json;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using Plug.NewPatrol;
using System.Security.Cryptography;
using SyraTix;
using Peldavia_MapGISCitySvr_NewPatrol;
using Robot;
namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan
    {
        #region 导出人员工作报表V1
        /// <summary>
        /// 导出人员工作报表
        /// </summary>       

        public static string ExportPersonnelWorkReportByDept(string dept, string dateFrom, string dateTo, string sysType, string UserID, string showType, out string statusCode, out string errMsg)
        {
            // Both out parameters must be assigned on every path, so they get success defaults
            // here; the CreateWorkExcel call at the end reassigns them with the real outcome.
            statusCode = "0000";
            errMsg = "";

            // The last argument is passed as an empty string. The result's first getMe element
            // supplies both the per-person list and the summed totals used by the 合计 row.
            Robot.ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.PersonnelWorkSumInfo> results = PersonnelWorkReportByDept(dept, dateFrom, dateTo, sysType, UserID, "");
            DataTable dt = new DataTable();
            // isLine decides whether the pipeline-coverage column exists. Null, empty or
            // whitespace, "all" and "LineOnly" all turn it on; for example "treeOnly" gives false,
            // so the table has one column fewer.
            bool isLine = string.IsNullOrWhiteSpace(showType) || showType == "all" || showType == "LineOnly";
            // Columns are added with the default string data type, so each value assigned later is
            // stored as text. Column order here is the column order in the exported sheet.
            dt.Columns.Add("序号");
            dt.Columns.Add("部门");
            dt.Columns.Add("巡线员");
            dt.Columns.Add("上报事件数");
            // The coverage column sits between the event count and the online-time columns only
            // when isLine is true. Every later write to it must sit behind the same flag, because
            // the DataRow name indexer throws when the column does not exist.
            if (isLine)
            {
                dt.Columns.Add("覆盖管线长度(公里)");
            }
            dt.Columns.Add("累计在线时长(小时)");
            dt.Columns.Add("累计在线里程(公里)");
            dt.Columns.Add("到位点数");
            dt.Columns.Add("反馈点数");
            dt.Columns.Add("日均在线时长(小时)");
            dt.Columns.Add("日均在线里程(公里)");
            // One table row per person in getMe[0].list, in the order the query returned them; an
            // empty list produces a sheet with only the header and the 合计 row.
            for (int i = 0; i < results.getMe[0].list.Count; i++)
            {
                DataRow row = dt.NewRow();
                // The sequence number is 1-based and counts data rows only; with three people the
                // rows are numbered 1, 2, 3 and the total row gets a blank number.
                row["序号"] = (i + 1).ToString();
                row["部门"] = results.getMe[0].list[i].dept;
                row["巡线员"] = results.getMe[0].list[i].userName;
                row["上报事件数"] = results.getMe[0].list[i].reportIncidentNum;
                // Guarded by isLine for the same reason as the column itself: writing
                // coverLineLength into a table built without that column would throw.
                if (isLine)
                {
                    row["覆盖管线长度(公里)"] = results.getMe[0].list[i].coverLineLength;
                }
                row["累计在线时长(小时)"] = results.getMe[0].list[i].onLineTimeSum;
                row["累计在线里程(公里)"] = results.getMe[0].list[i].onLineRoadSum;
                row["到位点数"] = results.getMe[0].list[i].arriveNum;
                row["反馈点数"] = results.getMe[0].list[i].feedbackNum;
                row["日均在线时长(小时)"] = results.getMe[0].list[i].onLineTimeDaySum;
                row["日均在线里程(公里)"] = results.getMe[0].list[i].onLineRoadDaySum;
                dt.Rows.Add(row);
            }
            // The total row is built from the summary fields on getMe[0], not summed from the rows
            // above, so it shows whatever the query computed (including the daily averages).
            DataRow total = dt.NewRow();
            total["序号"] = "";
            // 合计 goes in the department column so the total row is labelled; the sequence and name
            // cells stay empty.
            total["部门"] = "合计";
            total["巡线员"] = "";
            total["上报事件数"] = results.getMe[0].reportIncidentNumSum;
            if (isLine)
            {
                total["覆盖管线长度(公里)"] = results.getMe[0].coverLineLengthSum;
            }
            total["累计在线时长(小时)"] = results.getMe[0].onLineTimeSumTotal;
            total["累计在线里程(公里)"] = results.getMe[0].onLineRoadSumTotal;
            total["到位点数"] = results.getMe[0].arriveNumSum;
            total["反馈点数"] = results.getMe[0].feedbackNumSum;
            total["日均在线时长(小时)"] = results.getMe[0].onLineTimeDaySumTotal;
            total["日均在线里程(公里)"] = results.getMe[0].onLineRoadDaySumTotal;
            dt.Rows.Add(total);
            // CreateWorkExcel writes the table and sets statusCode and errMsg. Its return string
            // is passed straight back, and the wrappers put it in getMe as the download URL.
            return CreateWorkExcel(dt, out statusCode, out errMsg);
        }

        /// <summary>
        /// Parameters are passed through unchanged, with role and mileageType defaulting to empty
        /// strings.
        /// </summary>
        public static Robot.ResultsEx<string> ExportPersonnelWorkReportV1(string station, string dateFrom, string dateTo, string sysType, string UserID, string showType, string sortFields, string direction, string department, string role = "", string mileageType = "")
        {
            ResultsEx<string> results = new ResultsEx<string>();
            string rCode;
            string msg;
            // ExportPersonnelWorkReport supplies the status code, message and result string. This
            // wrapper only repackages them.
            string url = ExportPersonnelWorkReport(station, dateFrom, dateTo, sysType, UserID, showType, sortFields, direction, department, out rCode, out msg, role, mileageType);
            results.say.statusCode = rCode;
            results.say.errMsg = msg;
            // The string is added whatever rCode says, so getMe always holds exactly one element;
            // callers must check say.statusCode to tell success from failure.
            results.getMe.Add(url);
            return results;
        }

        /// <summary>
        /// 导出工作报表 By部门
        /// </summary>
        /// <param name="dept">部门</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="showType">显示类型 LineOnly line树状：只显示巡线员 否则都显示 treeOnly tree树状：只显示部门</param>
        /// <returns>result</returns>
        public static Robot.ResultsEx<string> ExportPersonnelWorkReportByDept(string dept, string dateFrom, string dateTo, string sysType, string UserID, string showType)
        {
            ResultsEx<string> results = new ResultsEx<string>();
            string rCode;
            string msg;
            // Passing the two out arguments selects the string-returning overload with the same
            // name, not this ResultsEx one, so the call does not recurse.
            string url = ExportPersonnelWorkReportByDept(dept, dateFrom, dateTo, sysType, UserID, showType, out rCode, out msg);
            results.say.statusCode = rCode;
            results.say.errMsg = msg;
            results.getMe.Add(url);
            return results;
        }
        #endregion


        #region 导出工单与巡检任务统计报表V1
        /// <summary>
        /// 工单与巡检任务统计
        /// </summary>
        /// <param name="dept">部门 多个逗号分割</param>
        /// <param name="taskType">
        /// 0	工单
        /// 1	巡检任务
        /// 空   所有任务
        /// </param>
        /// <param name="station">站点</param>
        /// <param name="dateFrom">查询开始时间</param>
        /// <param name="dateTo">查询结束时间</param>
        /// <param name="userName">用户名称</param>
        /// <param name="cycle">周期</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="statusCode">请求返回码</param>
        /// <param name="errMsg">请求返回信息</param>
        /// <returns>
        /// result
        /// </returns>
        public static string ExportTaskStatisticalReport(string dept, string taskTye, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, out string statusCode, out string errMsg, string patrolType = "")
        {
            // Defaults satisfy the out-parameter rule. The empty-result branch below replaces them
            // with "0001", and the final Export2Excel call replaces them otherwise.
            statusCode = "0000";
            errMsg = "";
            // taskTye is passed into the query as its task-type argument; per the doc comment, 0
            // means work orders, 1 means inspection tasks and empty means all. An empty string and
            // patrolType fill the query's last two arguments.
            Robot.ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.TaskStatisticalSum> results = TaskStatisticalReport(dept, taskTye, station, dateFrom, dateTo, userName, cycle, sysType, "", patrolType);
            // The same 18 columns appear in every row and in the total row; 备注 is the last column
            // here.
            DataTable dt = new DataTable();
            dt.Columns.Add("序号");
            dt.Columns.Add("站点");
            dt.Columns.Add("巡线员");
            dt.Columns.Add("任务名称");
            dt.Columns.Add("开始时间");
            dt.Columns.Add("结束时间");
            dt.Columns.Add("巡检周期");
            dt.Columns.Add("巡检对象");
            dt.Columns.Add("覆盖管线长度(公里)");
            dt.Columns.Add("管线总长(公里)");
            dt.Columns.Add("覆盖率");
            dt.Columns.Add("到位点数");
            dt.Columns.Add("到位总点数");
            dt.Columns.Add("到位率");
            dt.Columns.Add("反馈点数");
            dt.Columns.Add("反馈总点数");
            dt.Columns.Add("反馈率");
            dt.Columns.Add("备注");
            // Only this task export checks for an empty result before reading getMe[0]. With no
            // summary it reports "0001", passes the query's own error message through and returns
            // an empty string instead of writing a file.
            if (results.getMe.Count == 0)
            {
                statusCode = "0001";
                errMsg = results.say.errMsg;
                return "";
            }
            // One row per entry in infos; the rate columns copy coverRate, arriveRate and
            // feedbackRate as the query computed them rather than dividing the counts here.
            for (int i = 0; i < results.getMe[0].infos.Count; i++)
            {
                DataRow row = dt.NewRow();
                row["序号"] = (i + 1).ToString();
                row["站点"] = results.getMe[0].infos[i].stationName;
                row["巡线员"] = results.getMe[0].infos[i].userName;
                row["任务名称"] = results.getMe[0].infos[i].taskName;
                row["开始时间"] = results.getMe[0].infos[i].startTime;
                row["结束时间"] = results.getMe[0].infos[i].endTime;
                row["巡检周期"] = results.getMe[0].infos[i].cycle;
                row["巡检对象"] = results.getMe[0].infos[i].equipment;
                row["覆盖管线长度(公里)"] = results.getMe[0].infos[i].coverLineLength;
                row["管线总长(公里)"] = results.getMe[0].infos[i].totalLineLength;
                row["覆盖率"] = results.getMe[0].infos[i].coverRate;
                row["到位点数"] = results.getMe[0].infos[i].arriveNum;
                row["到位总点数"] = results.getMe[0].infos[i].totalNum;
                row["到位率"] = results.getMe[0].infos[i].arriveRate;
                row["反馈点数"] = results.getMe[0].infos[i].feedbackNum;
                row["反馈总点数"] = results.getMe[0].infos[i].feedbackTotalNum;
                row["反馈率"] = results.getMe[0].infos[i].feedbackRate;
                row["备注"] = results.getMe[0].infos[i].remark;
                dt.Rows.Add(row);
            }
            // Text columns of the 合计 row are set to empty strings explicitly. Leaving them
            // unassigned would store DBNull, which the Excel writer may render differently.
            DataRow total = dt.NewRow();
            total["序号"] = "";
            total["站点"] = "合计";
            total["巡线员"] = "";
            total["任务名称"] = "";
            total["开始时间"] = "";
            total["结束时间"] = "";
            total["巡检周期"] = "";
            total["巡检对象"] = "";
            // Each total comes from a *Sum field of the summary. The 覆盖率, 到位率 and 反馈率 totals are
            // likewise the query's own figures, not averages of the rows.
            total["覆盖管线长度(公里)"] = results.getMe[0].coverLineLengthSum;
            total["管线总长(公里)"] = results.getMe[0].totalLineLengthSum;
            total["覆盖率"] = results.getMe[0].coverRateSum;
            total["到位点数"] = results.getMe[0].arriveNumSum;
            total["到位总点数"] = results.getMe[0].totalNumSum;
            total["到位率"] = results.getMe[0].arriveRateSum;
            total["反馈点数"] = results.getMe[0].feedbackNumSum;
            total["反馈总点数"] = results.getMe[0].feedbackTotalNumSum;
            total["反馈率"] = results.getMe[0].feedbackRateSum;
            total["备注"] = "";
            dt.Rows.Add(total);
            // Export2Excel writes the table under the title 任务统计报表, sets statusCode and errMsg,
            // and returns the result string; null is passed as its last argument.
            return ExportOper.Export2Excel(dt, "任务统计报表", out statusCode, out errMsg, null);
        }

        /// <summary>
        /// 工单与巡检任务统计
        /// </summary>
        public static Robot.ResultsEx<string> ExportTaskStatisticalReportV1(string dept, string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType = "", string patrolType = "")
        {
            ResultsEx<string> results = new ResultsEx<string>();
            string rCode;
            string msg;
            // sysType and patrolType default to empty strings in this wrapper, so callers may omit
            // them and the string export forwards them as-is.
            string url = ExportTaskStatisticalReport(dept, taskType, station, dateFrom, dateTo, userName, cycle, sysType, out rCode, out msg, patrolType);
            results.say.statusCode = rCode;
            results.say.errMsg = msg;
            // As in the other wrappers, getMe gets exactly one string, which is empty when the
            // export hit the empty-result branch.
            results.getMe.Add(url);
            return results;
        }
        #endregion

        #region 导出任务统计报表V1（二期） 

        /// <summary>
        /// 任务统计报表 By任务
        /// </summary>
        /// <param name="taskType">任务类型</param>
        /// <param name="station">站点</param>
        /// <param name="dateFrom">查询开始时间</param>
        /// <param name="dateTo">查询结束时间</param>
        /// <param name="userName">巡线员</param>
        /// <param name="cycle">周期</param>
        /// <param name="sysType">系统类型</param>
        /// <returns>result</returns>
        public static Robot.ResultsEx<string> ExportTaskStatisticalByTaskReportV1(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType = "")
        {
            ResultsEx<string> results = new ResultsEx<string>();
            string rCode;
            string msg;
            // Pure repackaging of the per-task export; no parameters are changed on the way
            // through.
            string url = ExportTaskStatisticalByTaskReport(taskType, station, dateFrom, dateTo, userName, cycle, sysType, out rCode, out msg);
            results.say.statusCode = rCode;
            results.say.errMsg = msg;
            results.getMe.Add(url);
            return results;
        }

        /// <summary>
        /// 任务统计报表 By任务
        /// </summary>
        /// <param name="taskType">任务类型</param>
        /// <param name="station">站点</param>
        /// <param name="dateFrom">查询开始时间</param>
        /// <param name="dateTo">查询结束时间</param>
        /// <param name="userName">巡线员</param>
        /// <param name="cycle">周期</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="statusCode">返回码</param>
        /// <param name="errMsg">返回信息</param>
        /// <returns>result</returns>
        public static string ExportTaskStatisticalByTaskReport(string taskTye, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // TaskStatisticalReportByTask returns the same TaskStatisticalSum shape as the general
            // task query, so the row mapping matches ExportTaskStatisticalReport except that there
            // is no 备注 column.
            Robot.ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.TaskStatisticalSum> results = TaskStatisticalReportByTask(taskTye, station, dateFrom, dateTo, userName, cycle, sysType, "");
            DataTable dt = new DataTable();
            // Seventeen columns: the layout of ExportTaskStatisticalReport without 备注. Any row or
            // total write must stay within these names.
            dt.Columns.Add("序号");
            dt.Columns.Add("站点");
            dt.Columns.Add("巡线员");
            dt.Columns.Add("任务名称");
            dt.Columns.Add("开始时间");
            dt.Columns.Add("结束时间");
            dt.Columns.Add("巡检周期");
            dt.Columns.Add("巡检对象");
            dt.Columns.Add("覆盖管线长度(公里)");
            dt.Columns.Add("管线总长(公里)");
            dt.Columns.Add("覆盖率");
            dt.Columns.Add("到位点数");
            dt.Columns.Add("到位总点数");
            dt.Columns.Add("到位率");
            dt.Columns.Add("反馈点数");
            dt.Columns.Add("反馈总点数");
            dt.Columns.Add("反馈率");
            // getMe[0] is read directly with no empty check before the loop, so the query must
            // return a summary element here.
            for (int i = 0; i < results.getMe[0].infos.Count; i++)
            {
                DataRow row = dt.NewRow();
                row["序号"] = (i + 1).ToString();
                row["站点"] = results.getMe[0].infos[i].stationName;
                row["巡线员"] = results.getMe[0].infos[i].userName;
                row["任务名称"] = results.getMe[0].infos[i].taskName;
                row["开始时间"] = results.getMe[0].infos[i].startTime;
                row["结束时间"] = results.getMe[0].infos[i].endTime;
                row["巡检周期"] = results.getMe[0].infos[i].cycle;
                row["巡检对象"] = results.getMe[0].infos[i].equipment;
                row["覆盖管线长度(公里)"] = results.getMe[0].infos[i].coverLineLength;
                row["管线总长(公里)"] = results.getMe[0].infos[i].totalLineLength;
                row["覆盖率"] = results.getMe[0].infos[i].coverRate;
                row["到位点数"] = results.getMe[0].infos[i].arriveNum;
                row["到位总点数"] = results.getMe[0].infos[i].totalNum;
                row["到位率"] = results.getMe[0].infos[i].arriveRate;
                row["反馈点数"] = results.getMe[0].infos[i].feedbackNum;
                row["反馈总点数"] = results.getMe[0].infos[i].feedbackTotalNum;
                row["反馈率"] = results.getMe[0].infos[i].feedbackRate;
                dt.Rows.Add(row);
            }
            DataRow total = dt.NewRow();
            total["序号"] = "";
            total["站点"] = "合计";
            total["巡线员"] = "";
            total["任务名称"] = "";
            total["开始时间"] = "";
            total["结束时间"] = "";
            total["巡检周期"] = "";
            total["巡检对象"] = "";
            total["覆盖管线长度(公里)"] = results.getMe[0].coverLineLengthSum;
            total["管线总长(公里)"] = results.getMe[0].totalLineLengthSum;
            total["覆盖率"] = results.getMe[0].coverRateSum;
            total["到位点数"] = results.getMe[0].arriveNumSum;
            total["到位总点数"] = results.getMe[0].totalNumSum;
            total["到位率"] = results.getMe[0].arriveRateSum;
            total["反馈点数"] = results.getMe[0].feedbackNumSum;
            total["反馈总点数"] = results.getMe[0].feedbackTotalNumSum;
            total["反馈率"] = results.getMe[0].feedbackRateSum;
            dt.Rows.Add(total);
            // The sheet title is the same 任务统计报表 used by the general task export.
            return ExportOper.Export2Excel(dt, "任务统计报表", out statusCode, out errMsg, null);
        }
        #endregion

        #region 导出任务统计报表V1（二期）新加

        /// <summary>
        /// 任务统计报表
        /// </summary>
        /// <param name="taskType">任务类型</param>
        /// <param name="station">站点</param>
        /// <param name="dateFrom">查询开始时间</param>
        /// <param name="dateTo">查询结束时间</param>
        /// <param name="userName">巡线员</param>
        /// <param name="cycle">周期</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="statusCode">返回码</param>
        /// <param name="errMsg">返回信息</param>
        /// <returns>result</returns>
        public static string ExportTaskStatisticalReportNew(string taskTye, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // TaskStatisticalReportNew returns TaskStatisticalSumNew, which adds online, region,
            // key-point and facility figures next to the coverage and feedback ones.
            Robot.ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.TaskStatisticalSumNew> results = TaskStatisticalReportNew(taskTye, station, dateFrom, dateTo, userName, cycle, sysType, "");
            DataTable dt = new DataTable();
            dt.Columns.Add("序号");
            dt.Columns.Add("站点");
            dt.Columns.Add("巡线员");
            dt.Columns.Add("任务名称");
            dt.Columns.Add("开始时间");
            dt.Columns.Add("结束时间");
            dt.Columns.Add("巡检周期");
            dt.Columns.Add("巡检对象");
            // 在线时长（小时） and 区域时长（小时） use full-width parentheses while the other headers use ASCII
            // ones. Row and total writes look columns up by exact name, so the same characters
            // must be used there.
            dt.Columns.Add("在线时长（小时）");   
            dt.Columns.Add("区域时长（小时）");
            dt.Columns.Add("区域里程(公里)");
            dt.Columns.Add("覆盖管线长度(公里)");
            dt.Columns.Add("管线总长(公里)");
            dt.Columns.Add("覆盖率");
            dt.Columns.Add("到位关键点数");
            dt.Columns.Add("关键点总数");
            dt.Columns.Add("关键点到位率");
            dt.Columns.Add("到位设施数");
            dt.Columns.Add("设施总数");
            dt.Columns.Add("设施到位率");
            dt.Columns.Add("反馈点数");
            dt.Columns.Add("反馈总点数");
            dt.Columns.Add("反馈率");
            dt.Columns.Add("备注");
            // Twenty-four columns per row. The key-point and facility pairs each carry an arrived
            // count, a total and a rate taken directly from the entry.
            for (int i = 0; i < results.getMe[0].infos.Count; i++)
            {
                DataRow row = dt.NewRow();
                row["序号"] = (i + 1).ToString();
                row["站点"] = results.getMe[0].infos[i].stationName;
                row["巡线员"] = results.getMe[0].infos[i].userName;
                row["任务名称"] = results.getMe[0].infos[i].taskName;
                row["开始时间"] = results.getMe[0].infos[i].startTime;
                row["结束时间"] = results.getMe[0].infos[i].endTime;
                row["巡检周期"] = results.getMe[0].infos[i].cycle;
                row["巡检对象"] = results.getMe[0].infos[i].equipment;
                // stayTimeLong fills the online-hours column and regionTimeLong and regionMileage
                // fill the region columns; values are copied as returned, with no unit conversion
                // here.
                row["在线时长（小时）"] = results.getMe[0].infos[i].stayTimeLong;
                row["区域时长（小时）"] = results.getMe[0].infos[i].regionTimeLong;
                row["区域里程(公里)"] = results.getMe[0].infos[i].regionMileage;
                row["覆盖管线长度(公里)"] = results.getMe[0].infos[i].coverLineLength;
                row["管线总长(公里)"] = results.getMe[0].infos[i].totalLineLength;
                row["覆盖率"] = results.getMe[0].infos[i].coverRate;
                row["到位关键点数"] = results.getMe[0].infos[i].cruxTotalNum;
                row["关键点总数"] = results.getMe[0].infos[i].cruxNum;
                row["关键点到位率"] = results.getMe[0].infos[i].cruxArriveRate;
                row["到位设施数"] = results.getMe[0].infos[i].eqmentTotalNum;
                row["设施总数"] = results.getMe[0].infos[i].equipmentNum;
                row["设施到位率"] = results.getMe[0].infos[i].eqmentArriveRate;
                row["反馈点数"] = results.getMe[0].infos[i].feedbackNum;
                row["反馈总点数"] = results.getMe[0].infos[i].feedbackTotalNum;
                row["反馈率"] = results.getMe[0].infos[i].feedbackRate;
                row["备注"] = results.getMe[0].infos[i].remark;
                dt.Rows.Add(row);
            }
            DataRow total = dt.NewRow();
            total["序号"] = "";
            total["站点"] = "合计";
            total["巡线员"] = "";
            total["任务名称"] = "";
            total["开始时间"] = "";
            total["结束时间"] = "";
            total["巡检周期"] = "";
            total["巡检对象"] = "";
            // As in the other exports, every total including the three new ones and all rates
            // comes from a precomputed *Sum field on the summary.
            total["在线时长（小时）"] = results.getMe[0].stayTimeLongSum;
            total["区域时长（小时）"] = results.getMe[0].regionTimeLongSum;
            total["区域里程(公里)"] = results.getMe[0].regionMileageSum;
            total["覆盖管线长度(公里)"] = results.getMe[0].coverLineLengthSum;
            total["管线总长(公里)"] = results.getMe[0].totalLineLengthSum;
            total["覆盖率"] = results.getMe[0].coverRateSum;
            total["到位关键点数"] = results.getMe[0].cruxArriveNumSum;
            total["关键点总数"] = results.getMe[0].cruxTotalNumSum;
            total["关键点到位率"] = results.getMe[0].cruxRateSum;
            total["到位设施数"] = results.getMe[0].eqmentArriveNumSum;
            total["设施总数"] = results.getMe[0].eqmentTotalNumSum;
            total["设施到位率"] = results.getMe[0].eqmentRateSum;
            total["反馈点数"] = results.getMe[0].feedbackNumSum;
            total["反馈总点数"] = results.getMe[0].feedbackTotalNumSum;
            total["反馈率"] = results.getMe[0].feedbackRateSum;
            total["备注"] = "";
            dt.Rows.Add(total);
            // Written with the same 任务统计报表 title, so this export and the other task exports
            // produce sheets with the same title.
            return ExportOper.Export2Excel(dt, "任务统计报表", out statusCode, out errMsg, null);
        }

        /// <summary>
        /// 任务统计报表
        /// </summary>
        /// <param name="taskType">任务类型</param>
        /// <param name="station">站点</param>
        /// <param name="dateFrom">查询开始时间</param>
        /// <param name="dateTo">查询结束时间</param>
        /// <param name="userName">巡线员</param>
        /// <param name="cycle">周期</param>
        /// <param name="sysType">系统类型</param>
        /// <returns>result</returns>
        public static Robot.ResultsEx<string> ExportTaskStatisticalReportV1New(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType = "")
        {
            ResultsEx<string> results = new ResultsEx<string>();
            string rCode;
            string msg;
            // sysType defaults to empty in this wrapper and is forwarded unchanged to the string
            // export.
            string url = ExportTaskStatisticalReportNew(taskType, station, dateFrom, dateTo, userName, cycle, sysType, out rCode, out msg);
            results.say.statusCode = rCode;
            results.say.errMsg = msg;
            results.getMe.Add(url);
            return results;
        }
        #endregion

        #region 导出人员任务情况报表V1（二期）
        /// <summary>
        /// 人员任务情况报表
        /// </summary>
        /// <param name="station">站点</param>
        /// <param name="type">任务类型，0任务，1工单</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <returns>result</returns>
        public static Robot.ResultsEx<string> ExportTaskConditionReportV1(string station, string type, string dateFrom, string dateTo, string UserID = "")
        {
            ResultsEx<string> results = new ResultsEx<string>();
            string rCode;
            string msg;
            // Unlike the other wrappers, this one assigns ExportTaskConditionReport's return value
            // to getMe as a whole rather than adding a single string, so getMe holds whatever that
            // call produced.
            results.getMe = ExportTaskConditionReport(station, type, dateFrom, dateTo, UserID, out rCode, out msg);
            results.say.statusCode = rCode;
            results.say.errMsg = msg;
            return results;
        }

        #endregion
    }
}
