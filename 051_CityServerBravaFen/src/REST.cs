/*
 * Exposes the IREST service methods and the data classes they return. The pump station methods
 * query 泵站上报事件表 directly. The others either run a single lookup query or hand the work to
 * EventAnalysisOpr, ProjectManage or DAL.EventManageOper. Every method packs its result into a
 * Results object: rows go in getMe, the outcome in say.statusCode and say.errMsg, and paging
 * figures where they apply. The status starts as "0000" and changes only when a callee or a failed
 * query sets another value.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using MapGISCitySvr_Patrol_Standard.Module;
using Robot;
using CityServer.BravaFen.Model;
// using MapGISCitySvr_Patrol_Standard.Serializable; (no part declares it)
using CityServer.BravaFen.DAL;
using TelnoDex;

namespace CityServer.BravaFen
{
    /// <summary>
    /// The latest known state of one pump station: its name, the 运行情况 text and the time of that
    /// report, all held as text.
    /// </summary>
    public class EventStateInfo
    {
        public string name;
        public string state;
        public string updateTime;
    }
    /// <summary>
    /// A full pump station report. The inherited fields carry the station name, 运行情况 and update
    /// time, and the added fields carry the other columns of the report row.
    /// </summary>
    public class PumpEventInfo : EventStateInfo
    {
        public string id;
        public string eventState;
        public string reporter;
        public string department;
        public string reportTime;
        public double water;
        public double electricity;
        public string leakInfo;
        public string picture;
    }
    public class REST : IREST
    {
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns one entry per station, taken from its newest non-deleted report. A row is kept
        /// only when no other non-deleted row of the same station has a later 更新时间.
        /// </summary>
        public List<EventStateInfo> GetPumpEventState()
        {
            var items = new List<EventStateInfo>();
            // A row counts as deleted only when 是否删除 is 1; NULL and other values are kept. When
            // two rows of a station share the newest time, both come back. A row with NULL 更新时间 is
            // never beaten by a newer row, so it is always returned.
            var dataTable = DataBaseHelper.ExecuteDataTable("SELECT 泵站名称,运行情况,更新时间 FROM 泵站上报事件表 as t1 " +
                        "WHERE (是否删除 IS NULL OR 是否删除 <> 1)" +
                        "AND NOT EXISTS(SELECT 1 FROM 泵站上报事件表 WHERE t1.泵站名称 = 泵站名称 AND t1.更新时间 < 更新时间 AND (是否删除 IS NULL OR 是否删除 <> 1))");
            foreach (DataRow row in dataTable.Rows)
            {
                items.Add(new EventStateInfo()
                {
                    name = row["泵站名称"].ToString(),
                    state = row["运行情况"].ToString(),
                    updateTime = row["更新时间"].ToString()
                });
            }
            return items;
        }

        /// <summary>
        /// Lists non-deleted reports, newest first. Each filter is applied only when given: an
        /// exact station name, a report time strictly after dateFrom, and a report time strictly
        /// before dateTo.
        /// </summary>
        public List<PumpEventInfo> GetPumpEventInfo(string name, string dateFrom, string dateTo)
        {
            var items = new List<PumpEventInfo>();
            string filter = "";
            if (!string.IsNullOrEmpty(name))
            {
                filter += "AND 泵站名称='" + SqlText(name) + "'";
            }
            if (!string.IsNullOrEmpty(dateFrom))
            {
                filter += "AND 上报时间 > '" + SqlText(dateFrom) + "'";
            }
            if (!string.IsNullOrEmpty(dateTo))
            {
                filter += "AND 上报时间 < '" + SqlText(dateTo) + "'";
            }
                
            // Each filter piece starts with AND, so any combination of pieces can follow the base
            // condition directly.
            var dataTable = DataBaseHelper.ExecuteDataTable("SELECT * FROM 泵站上报事件表 as t1 " +
                        "WHERE (是否删除 IS NULL OR 是否删除 <> 1)" +
                        filter +
                        "ORDER BY 上报时间 DESC");
            foreach (DataRow row in dataTable.Rows)
            {
                items.Add(new PumpEventInfo()
                {
                    id = row["事件编号"].ToString(),
                    eventState = row["事件状态"].ToString(),
                    name = row["泵站名称"].ToString(),
                    state = row["运行情况"].ToString(),
                    reporter = row["上报人名称"].ToString(),
                    department = row["上报人部门"].ToString(),
                    reportTime = row["上报时间"].ToString(),
                    updateTime = row["更新时间"].ToString(),
                    water = row.IsNull("提升水量") ? 0 : Convert.ToDouble(row["提升水量"].ToString()),
                    electricity = row.IsNull("用电量") ? 0 : Convert.ToDouble(row["用电量"].ToString()),
                    leakInfo = row["溢流口情况"].ToString(),
                    picture = row["现场图片"].ToString()
                });
            }
            return items;
        }

        /// <summary>
        /// Returns the query error text when the lookup fails; otherwise it returns the first 名称
        /// found in FLOW_USERS, as text.
        /// </summary>
        public string test()
        {
            string err = "";
            string val = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS",out err));
            if (err != "")
            {
                return err;
            }
            return val;

        }

        /// <summary>
        /// Passes the statistics request to EventAnalysisOpr unchanged and copies its status and
        /// message. When that query fails, getMe holds the rows read so far and the status is
        /// "-200".
        /// </summary>
        public Results<EventReportStatistics> GetEventReportStatisticsData(string groupName, string tableName, string dateField, string dateFrom, string dateTo)
        {
            var results = new Results<EventReportStatistics>();
            string statusCode = "0000";
            string errMsg = "";
            EventAnalysisOpr op = new EventAnalysisOpr();
            results.getMe = op.GetEventReportStatisticsData(groupName, tableName, dateField, dateFrom, dateTo,out statusCode,out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// PersonnelWorkReportByDept reports no status of its own, so statusCode and errMsg always
        /// keep their default values here. The two empty strings fill its pageIndex and pageSize
        /// arguments.
        /// </summary>
        public Results<Model.PatrolFromsInfo> PersonnelWorkReportByDept(string patrolMan, string dept, string dateFrom, string dateTo,
                                                                    string todayDate, string fields, string sysType, string UserID)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<Model.PatrolFromsInfo> results = new Results<Model.PatrolFromsInfo>();
            EventAnalysisOpr op = new EventAnalysisOpr();
            results.getMe = op.PersonnelWorkReportByDept(patrolMan, dept, dateFrom, dateTo, todayDate, fields, "", "", sysType, UserID);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }
        /// <summary>
        /// With type "first", returns the 事件编号 values whose 首次下井编号 equals eventNo. Any other type
        /// does the reverse lookup and returns that event's 首次下井编号. Blank values are skipped.
        /// </summary>
        public Results<string> getEventByEvents(string eventNo,string type)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<string> results = new Results<string>();
            List<string> res = new List<string>();
            string sql = "";
            if (type == "first")
            {
                sql = "select 事件编号 as eventNo from [dbo].[下井管理事件工单表] where 首次下井编号 ='" + SqlText(eventNo) + "'";
                
            }
            else
            {
                sql = "select 首次下井编号 as eventNo from [dbo].[下井管理事件工单表] where 事件编号 ='" + SqlText(eventNo) + "'";
                
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // On a query error the method returns null rather than a Results object, so callers
            // must allow for null.
            if (errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            else
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["eventNo"].ToString() != "")
                    {
                        res.Add(dr["eventNo"].ToString());
                    }
                }
            }
            results.say.errMsg = errMsg;
            results.getMe = res;
            results.say.statusCode = statusCode;
            return results;
        }
        /// <summary>
        /// Returns the operator name of every history row of the case at node 事件分派, one per row. A
        /// case assigned several times by the same person therefore lists that name several times.
        /// Blank names are skipped.
        /// </summary>
        public Results<string> getLastNameByCaseNos(string caseNo)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<string> results = new Results<string>();
            List<string> res = new List<string>();
      
            string sql = "select 操作人名称 as name from [dbo].[工单历史操作记录表] where 工单编号='" + SqlText(caseNo) + "' and 节点名称 ='事件分派'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // As in getEventByEvents, a query error returns null instead of a Results object.
            if (errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            else
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (dr["name"].ToString() != "")
                    {
                        res.Add(dr["name"].ToString());
                    }
                }
            }
            results.say.errMsg = errMsg;
            results.getMe = res;
            results.say.statusCode = statusCode;
            return results;
        }

        public Results<string> GetNodeNameByCaseNo(string caseNo, string tableName, string ID)
        {
            // The statusCode and errMsg declared with out var inside the initializer stay in
            // scope, so the lines below can copy them.
            var results = new Results<string>
            {
                getMe = new ProjectManage().GetNodeNameByCaseNo(caseNo, tableName, ID, out var statusCode, out var errMsg)
            };
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        ///获取现场勘查信息
        /// </summary>
        public Results<kcdataModal> GetCaseSurveyInfo(string caseNo, string flowName)
        {
            var results = new Results<kcdataModal>();
            string statusCode = "0000";
            string errMsg = "";
            ProjectManage op = new ProjectManage();
            results.getMe = op.GetCaseSurveyInfo(caseNo, flowName, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// sysType is an empty string when the caller leaves it out. The list and its status come
        /// straight from ProjectManage.FetchTaskPatrolList.
        /// </summary>
        public Results<string> FetchTaskPatrolList(string dept, string userId, string sysType = "")
        {
            var results = new Results<string>();
            string statusCode = "0000";
            string errMsg = "";
            ProjectManage op = new ProjectManage();
            results.getMe = op.FetchTaskPatrolList(dept, userId, sysType, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// The page arguments arrive as text. The DAL call returns the rows for getMe and sets
        /// totalRcdNum, which is copied into results.
        /// </summary>
        public Results<CaseItemNew> GetCaseOverviewBoxWithPaging(string pageSize, string pageIndex, string sortFields, string direction,
                                                                string sysType, string eventType, string businessType, string operType,
                                                                 string station,string eventState,string eventInfo, string dateFrom,string dateTo,
                                                                 string reporDateFrom, 
                                                                 string reporDateTo, 
                                                                 string flowName, string flowNodeName,string caseState,string userId)
        {
            var results = new Results<CaseItemNew>();
            string errMsg = "";
            string statusCode="0000";
            int iPageSize = 0;
            int iPageIndex = 0;
            int totalRcdNum = 0;
            // Text that does not parse leaves the page size or page index at 0, and that 0 is
            // passed on unchanged.
            int.TryParse(pageIndex, out iPageIndex);
            int.TryParse(pageSize, out iPageSize);
            DAL.EventManageOper oper = new DAL.EventManageOper();
            // The argument order differs from this method's own parameters: flowName,
            // flowNodeName, caseState and userId come before reporDateFrom and reporDateTo. Keep
            // both lists in step when adding a filter.
            results.getMe = oper.GetCaseOverviewBoxWithPaging(iPageSize, iPageIndex,
                                                            sortFields, direction,
                                                            sysType, eventType, businessType,
                                                            operType,station, eventState,
                                                            eventInfo, dateFrom,dateTo,
                                                            flowName,
                                                             flowNodeName,
                            caseState, userId, reporDateFrom, reporDateTo,
                                                            out totalRcdNum,
                                                            out statusCode,
                                                            out errMsg);
            results.totalRcdNum = totalRcdNum;
            results.currentPageIndex = iPageIndex;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

    }
    /// <summary>
    /// Its constructor sets every string to empty and gxjbqk to an empty list, so a new instance
    /// has no null members.
    /// </summary>
    public class caseSurveyInfo
    {
        public string jcrq;
        public string pshqc;
        public string fddbr;
        public string xxdz;
        public string lxdh;
        public string pshlx;
        public string psxz;
        public string wfs;
        public string pstz;
        public string sffhyq;
        public string sfsydlwsclzz;
        public string sfsygyc;
        public string gyccc;
        public string sfsycsc;
        public string csccc;
        public string sfsyhfc;
        public string hfccc;
        public string wszx;
        public string yszx;
        public List<caseLineConnection> gxjbqk;
        public string ywdwyj;
        public string bcsm;
        public caseSurveyInfo()
        {
            jcrq = "";
             pshqc = "";
             fddbr = "";
             xxdz = "";
             lxdh = "";
             pshlx = "";
             psxz = "";
             wfs = "";
             pstz = "";
             sffhyq = "";
             sfsydlwsclzz = "";
             sfsygyc = "";
             gyccc = "";
             sfsycsc = "";
             csccc = "";
             sfsyhfc = "";
             hfccc = "";
             wszx = "";
             yszx = "";
             gxjbqk = new List<caseLineConnection>();
             ywdwyj = "";
             bcsm = "";
        }
    }
    /// <summary>
    /// Unlike caseSurveyInfo, this class has no constructor, so every field, including the two
    /// lists, is null until it is set.
    /// </summary>
    public class kcdataModal
    {
        public string 现场勘查;
        public string 申请单位;
        public string 申请人;
        public string 联系电话;
        public string 身份证号;
        public string 排水地点;
        public string 建筑面积;
        public string 用水量;
        public string 街道;
        public string 排水户性质;
        public string 屋面雨水;
        public string 建筑阳台排水;
        public string 排水体制;
        public string 是否设有化粪池;
        public string 化粪池尺寸;
        public string 化粪池数量;
        public string 是否设有隔油池;
        public string 隔油池尺寸;
        public string 隔油池数量;
        public string 是否设有沉砂池;
        public string 沉砂池尺寸;
        public string 沉砂池数量;
        public string 其他预处理设施;
        public string 是否纳入重点排污名录;
        
        public string 污水接驳口;
        public string 雨水接驳口;
        public string 是否设置污水处理设施;
        public string 污水处理工艺;
        public string 是否设置专用检测井;
        public string 专用检测井编码;

        public string 污水接驳口位置;
        public string 污水接驳口编号;
        public string 是否安装在线监测设备;
        public string 污染物种类;
        public List<jbInfo> 接驳信息;
        public List<psbaInfo> 备案信息;
    }
    /// <summary>
    /// As in caseSurveyInfo, every string starts empty.
    /// </summary>
    public class caseLineConnection
    {
        public string xqld;
        public string ljgj;
        public string ldmc;
        public string szgj;
        public string qksm;
        public caseLineConnection()
        {
            xqld = "";
             ljgj = "";
             ldmc = "";
             szgj = "";
             qksm = "";
        }
    }
    public class jbInfo
    {
        public string 连接管类型;
        public string 连接管序号;
        public string 连接管管径;
        public string 接入路段;
        public string 接入管管径;
        public string 接入管属性;
        public string 接驳井编码或坐标;
    }
    public class psbaInfo
    {
        public string 连接管类型;
        public string 连接管序号;
        public string 管径;
        public string 接入路段;
    }
    /// <summary>
    /// Adds the IsExport field to CaseItem for the paged case overview.
    /// </summary>
    public class CaseItemNew: CaseItem
    {
        public string IsExport;
    }
    /// <summary>
    /// One group from GetEventReportStatisticsData: name is the group value, or 其他 for NULL, and
    /// count is the row count held as text.
    /// </summary>
    public class EventReportStatistics
    {
        public string name;
        public string count;
    }


}
