using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using TelnoDex;
using System.Web;
#if !FA_DOTNET_4_0
using System.Web.Script.Serialization;
#endif
using CityServer.GISProject;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using Peldavia_MapGISCitySvr_PatrolClass;
using Peldavia_MapGISCitySvr_PatrolClass.FacIns;
using CityWorkFlow;
using Peldavia_MapGISCitySvr_SearchPage;
using Peldavia_MapGISCitySvr_PatrolClass.PullData;
using Peldavia_MapGISCitySvr_PatrolClass.DataMonitor;
using Peldavia_MapGISCitySvr_PatrolClass.AbnormalFacility;

namespace CityServer.ELDANEX.DAL
{
    class EventManageOper
    {
        public List<EventItem> GetEventBoxWithThrid(string isOver, int pageSize, int pageNum, string sortFields
            , string direction, string userID, string businessType, string eventState, string eventName
            , string eventInfo, string station, string reportDepart, string reporter
            , string dateFrom, string dateTo, string area, string sysType, string timeType
            , out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<EventItem> list = new List<EventItem>();

            string sql = EventMethod.GetEventBoxSql(userID, sysType, businessType, eventState, eventName
                , eventInfo, reportDepart, reporter, timeType, dateFrom, dateTo, "", area, "", 0, 0, "", station);
            string sqlMain = EventMethod.GetEventBoxSqlMain(userID, sysType, businessType, eventState, eventName
                , eventInfo, reportDepart, reporter, dateFrom, dateTo, "", area, timeType);
            if (string.IsNullOrWhiteSpace(sqlMain))
            {
                statusCode = "1004";
                errMsg = "EX1004：该用户没有调度事件的权限，请通知管理员配置";
                return null;
            }

            sql = "select * from (" + sqlMain + ") as a left join (" +
		    @"select  t1.事件编号 as 编号, node.节点名称  from dbo.工单流程状态表 t1
                                                join dbo.LANDFLOWGLOB land on t1.工单编号=land.案件编号
                                                join dbo.FLOWNODE node on node.活动ID=land.活动ID
                                                join dbo.FLOWCTRLTBL flow on flow.流程ID=node.流程ID
                                                where node.节点类型 = 1 and 流水号 = 0  
							                                     group by t1.事件编号, node.节点名称
	    ) as b on a.事件编号 = b.编号 ";

            if (!string.IsNullOrWhiteSpace(isOver))
            {
                sql += "where 节点名称 = '施工巡检' ";
            }
            
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, pageSize * (pageNum - 1) + 1, pageSize * pageNum + 1, direction == "desc");
            }

            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItem item = new EventItem();
                item.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                item.EventName = dt.Rows[i]["事件名称"].ToString();
                item.EventCode = dt.Rows[i]["事件编号"].ToString();
                item.EventState = dt.Rows[i]["事件状态"].ToString();
                item.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                item.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                item.ReportStation = dt.Rows[i]["上报站点"].ToString();
                item.DealStation = dt.Rows[i]["处理站点"].ToString();
                item.BizCode = dt.Rows[i]["业务编码"].ToString();
                item.BusinessType = dt.Rows[i]["业务类型"].ToString();
                item.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                item.FieldGroup = dt.Rows[i]["字段集"].ToString();
                item.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                item.IsCreate = dt.Rows[i]["是否发起"].ToString();
                item.IsReport = dt.Rows[i]["是否上报"].ToString();
                item.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(',');
                item.UpdateTime = dt.Rows[i]["更新时间"].ToDateString();
                item.ReportTime = dt.Rows[i]["上报时间"].ToDateString();
                item.XY = DBTool.ToString(dt.Rows[i]["坐标位置"]);
                item.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                item.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);

                var summarys = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "")[0].Split(',');
                for (int j = 0; j < summarys.Length; j++)
                {
                    item.Summary += dt.Rows[i]["摘要" + j].ToString() + ",";
                    item.SummaryDetail += summarys[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                item.Summary = item.Summary.Trim(',');
                int x = item.SummaryDetail.Trim().LastIndexOf('&');
                if (x >= 0 && item.SummaryDetail.Trim().Substring(x).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(x).Trim();
                }

                string eventCode = (item.EventCode ?? "").Replace("'", "''");
                string strWhere = $@"select A.事件编号 from 工单流程状态表 A join 第三方施工反馈表 B on A.工单编号 = B.工单编号 where A.事件编号 = '{eventCode}'
                                    and B.上报时间 > '{DateTime.Now.ToString("yyyy-MM-dd")} 00:00:00' and B.上报时间 < '{DateTime.Now.ToString("yyyy-MM-dd")} 23:59:59'";
                string test = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strWhere));
                if (test != "")
                {
                    item.EventState = "已处理";
                }
                list.Add(item);
            }

            statusCode = "0000";
            errMsg = "";

            return list;
        }

        public List<EventItem> GetEventBoxByStatus(string isOver, int pageSize, int pageNum, string sortFields
            , string direction, string userID, string businessType, string eventState, string eventName
            , string eventInfo, string station, string reportDepart, string reporter
            , string dateFrom, string dateTo, string area, string sysType, string timeType
            , out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<EventItem> list = new List<EventItem>();

            string sql = EventMethod.GetEventBoxSql(userID, sysType, businessType, eventState, eventName
                , eventInfo, reportDepart, reporter, timeType, dateFrom, dateTo, "", area, "", 0, 0, "", station);
            string sqlMain = EventMethod.GetEventBoxSqlMain(userID, sysType, businessType, eventState, eventName
                , eventInfo, reportDepart, reporter, dateFrom, dateTo, "", area, timeType);
            if (string.IsNullOrWhiteSpace(sqlMain))
            {
                statusCode = "1004";
                errMsg = "EX1004：该用户没有调度事件的权限，请通知管理员配置";
                return null;
            }

            sql = "select * from (" + sqlMain + ") as a left join (" +
		    @"select  t1.事件编号 as 编号, node.节点名称  from dbo.工单流程状态表 t1
                                                join dbo.LANDFLOWGLOB land on t1.工单编号=land.案件编号
                                                join dbo.FLOWNODE node on node.活动ID=land.活动ID
                                                join dbo.FLOWCTRLTBL flow on flow.流程ID=node.流程ID
                                                where node.节点类型 = 1 and 流水号 = 0  
							                                     group by t1.事件编号, node.节点名称
	    ) as b on a.事件编号 = b.编号 ";

            if (!string.IsNullOrWhiteSpace(isOver))
            {
                sql += "where 节点名称 = '施工巡检' ";
            }

            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, pageSize * (pageNum - 1) + 1, pageSize * pageNum + 1, direction == "desc");
            }

            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItem item = new EventItem();
                item.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                item.EventName = dt.Rows[i]["事件名称"].ToString();
                item.EventCode = dt.Rows[i]["事件编号"].ToString();
                item.EventState = dt.Rows[i]["事件状态"].ToString();
                item.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                item.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                item.ReportStation = dt.Rows[i]["上报站点"].ToString();
                item.DealStation = dt.Rows[i]["处理站点"].ToString();
                item.BizCode = dt.Rows[i]["业务编码"].ToString();
                item.BusinessType = dt.Rows[i]["业务类型"].ToString();
                item.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                item.FieldGroup = dt.Rows[i]["字段集"].ToString();
                item.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                item.IsCreate = dt.Rows[i]["是否发起"].ToString();
                item.IsReport = dt.Rows[i]["是否上报"].ToString();
                item.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(',');
                item.UpdateTime = dt.Rows[i]["更新时间"].ToDateString();
                item.ReportTime = dt.Rows[i]["上报时间"].ToDateString();
                item.XY = DBTool.ToString(dt.Rows[i]["坐标位置"]);
                item.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                item.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);

                var summarys = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "")[0].Split(',');
                for (int j = 0; j < summarys.Length; j++)
                {
                    item.Summary += dt.Rows[i]["摘要" + j].ToString() + ",";
                    item.SummaryDetail += summarys[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                item.Summary = item.Summary.Trim(',');
                int x = item.SummaryDetail.Trim().LastIndexOf('&');
                if (x >= 0 && item.SummaryDetail.Trim().Substring(x).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(x).Trim();
                }
                list.Add(item);
            }

            statusCode = "0000";
            errMsg = "";

            return list;
        }
    }
}
