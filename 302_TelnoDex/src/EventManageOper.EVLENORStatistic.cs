/*
 * Produces a second doing-box list and a deposit-box list as ProjectItem objects, plus statistics
 * and an Excel export over 巡检维修事件表. The list methods follow the doing-box pattern: wrap an
 * EventMethod query, count the unpaged text, load one page and enrich each row with flow, summary,
 * overtime and read-time lookups. The statistics methods add optional department, type and date
 * filters to SQL that always excludes 无效 and deleted events. They return EX0002 with an empty list
 * when nothing matches. Text arguments go into SQL literals through EscapeSqlText.
 */
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.Web;
using CityServer.LogManager;
using CityWorkFlow.Module;
using CitySupport.Push;
using MelveTec.EgovInterface;
using MelveTec.EgovInterface.ShareInterface;
using MelveTec.Security;
using MelveTec.WorkFlowModel.Entity;
using System.IO.Compression;
using Newtonsoft.Json;
using MobileCache;

namespace TelnoDex
{
	public partial class EventManageOper
	{
		/// <summary>
		/// Differs from GetCurrentUserDoingBox in three ways: it adds a per-user favourite flag, it
		/// counts with a separate query before loading the page, and it keeps only the first next
		/// node.
		/// </summary>
		public List<ProjectItem> GetCurrentUserDoingBoxForBHGD(string nodeName, string userID, int pageSize, int pageIndex,
			string sortFields, string direction, string businessType, string operType, string eventState, string flowName,
            string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav, out int totalNum, out string statusCode, 
            out string errMsg, string sysType = "")
		{
			totalNum = 0;
			statusCode = "0000";
			errMsg = "";
			var projectList = new List<ProjectItem>();
           
			var totalSummaryCount = EventMethod.GetSummaryCount(businessType, out statusCode, out errMsg, flowName);
			var sql = EventMethod.GetDoingBoxSqlByNodeName(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, nodeName, "", "");

            var sql2 = EventMethod.GetDoingBoxSqlByNodeName2(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, nodeName);

            if (!string.IsNullOrEmpty(isReaded))
            {
                string userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
                // Applies the same read-state join as the main doing box: "1" keeps read rows, "0"
                // keeps unread rows, and other values apply no filter.
                sql = $@"SELECT T.* FROM ({sql}) T LEFT JOIN (SELECT 工单编号,节点名称 FROM 工单历史操作记录表 WHERE 操作人名称='{EscapeSqlText(userName)}' AND 移交方向=0 GROUP BY 工单编号,节点名称) H ON H.工单编号 = T.案件编号 AND H.节点名称 = T.活动名称";

                if (isReaded == "1")
                    sql += " WHERE H.工单编号 IS NOT NULL";
                else if (isReaded == "0")
                    sql += " WHERE H.工单编号 IS NULL";

            }
            // isfav is '1' when this user has a row in 工单用户关注表 for the case and '0' otherwise. The
            // user ID is embedded as an integer, not as text.
            sql = $@"select distinct T.*,CASE when t1.ID is null then '0' else '1' end as isfav from ({sql}) T
                                        left join 工单用户关注表 t1 on t1.工单编号=T.案件编号 and 用户ID = {DBTool.ToInt(userID)}";

            // isFav is compared with isfav as text, so only "0" or "1" can select rows.
            if (!string.IsNullOrEmpty(isFav))
            {
                sql = $@"select * from ({sql}) T  where T.isfav='{EscapeSqlText(isFav)}'";
            }

            sql = $@"select distinct *,(select COUNT(*) from dbo.工单时限记录表 r where T1.案件编号 = r.工单编号) as 时限记录 from ({sql}) T1";

            // The count runs first on the unpaged text. Its errMsg is overwritten by the data
            // query below, so only a failed data query is reported.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
			// Uses the same bounds as the other lists; for example, pageSize 10 and pageIndex 1
			// give 1 and 11.
			if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
			{
				var startIdx = pageSize * (pageIndex - 1) + 1;
				var endIdx = pageSize * pageIndex + 1;
				sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIdx, endIdx, direction == "desc");
			}
			var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
			if (dt == null || errMsg != "")
			{
				statusCode = "1004";
				errMsg = "查询数据库失败" + errMsg;
				return null;
			}

			var dic = new Dictionary<string, List<string>>();
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				DataRow dr = dt.Rows[i];
				var pi = new ProjectItem();
				pi.CaseNo = DBTool.ToString(dr["案件编号"]);
				pi.EventCode = DBTool.ToString(dr["事件编号"]);
				pi.EventName = DBTool.ToString(dr["事件名称"]);
				pi.EventState = DBTool.ToString(dr["事件状态"]);
				pi.Station =DBTool.ToString(dr["处理站点"])  ;
				pi.ReportTime = DBTool.ToDateString(dr["上报时间"]);
				pi.ReporterName = DBTool.ToString(dr["上报人名称"]);
				pi.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                pi.IsFav= DBTool.ToString(dr["isfav"]);
                pi.XY = DBTool.ToString(dr["坐标位置"]);
				pi.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);//地图显示路径
				pi.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);//地图显示区域
				var isArrive = Convert.ToString(dt.Rows[i]["是否已到位"]);
				if (string.IsNullOrEmpty(isArrive))
					isArrive = "0";
				if (isArrive != "-1")
					pi.IsArrive = isArrive == "1" ? (short)1 : (short)0;
				var isFeedBack = Convert.ToString(dt.Rows[i]["是否已反馈"]);
				if (string.IsNullOrEmpty(isFeedBack))
					isFeedBack = "0";
				if (isFeedBack != "-1")
					pi.IsFeedback = isFeedBack == "1" ? (short)1 : (short)0;
				pi.StepID =DBTool.ToString ( dr["ID0"]);
				pi.FlowName = DBTool.ToString(dr["流程名称"]);
				pi.FlowID =DBTool.ToString ( dr["流程ID"]);
				pi.ActiveID =DBTool.ToString(dr["活动ID"]);
				var mfn = FlowManage.GetNextActives(Convert.ToInt64(pi.ActiveID));
				// Only the first next node is used, and the nodes are not sorted. A null result
				// means there is no next node and gives "0".
				pi.NextNodeID = mfn == null ? "0" : mfn[0].ID.ToString();
				pi.ActiveName =DBTool.ToString ( dr["活动名称"]);
				pi.UnderTakeTime =DBTool.ToDateString(  dr["承办时间"]);
				pi.Direction = DBTool.ToString(dr["移交方向"]);
				pi.Opinion = DBTool.ToString (dr["承办意见"]);
				pi.BusinessType = DBTool.ToString(dr["业务类型"]);
				pi.NodeType = DBTool.ToString( FlowMethod.GetFlowNodeType(pi.FlowName, pi.ActiveName));
				var summaryFields = new List<string>();
				if (!dic.ContainsKey(pi.EventName))
				{
					summaryFields = EventMethod.GetSummaryFieldName(pi.BusinessType, pi.EventName, "");
					dic.Add(pi.EventName, summaryFields);
				}
				else
				{
					summaryFields = dic[pi.EventName];
				}
				var arr = summaryFields[0].Split(',');
				for (int x = 0; x < arr.Length; x++)
				{
					var summaryVal = dt.Rows[i]["摘要" + x].ToString();
					if (string.IsNullOrWhiteSpace(summaryVal))
						continue;
					pi.Summary += dt.Rows[i]["摘要" + x] + " — ";
					pi.SummaryDetail += arr[x] + "：" + dt.Rows[i]["摘要" + x] + "&emsp;";
				}
				// The literal lengths 6 and 1 are the lengths of &emsp; and —, so this strips the
				// trailing separators exactly like the CaseItem lists do.
				var targetIndex = pi.SummaryDetail.Trim().LastIndexOf('&');
				if (targetIndex >= 0)
				{
					if (pi.SummaryDetail.Trim().Substring(targetIndex).Length == 6)
					{
						pi.SummaryDetail = pi.SummaryDetail.Remove(targetIndex).Trim();
					}
				}

				targetIndex = pi.Summary.Trim().LastIndexOf('—');
				if (targetIndex >= 0)
				{
					if (pi.Summary.Trim().Substring(targetIndex).Length == 1)
					{
						pi.Summary = pi.Summary.Remove(targetIndex).Trim();
					}
				}
				pi.DoingPage = DBTool.ToString ( dr["办理页面"]);
				pi.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
				pi.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
				pi.OperType = DBTool.ToString(dr["操作类型"]);
                // Only IsOverTime and OverTimeInfo are taken from the overtime lookup here.
                if (DBTool.ToInt(dr["时限记录"]) > 0)
                {
                    var overTimeInfo = EventMethod.OverTimeQuery(pi.CaseNo, pi.ActiveName);
                    pi.IsOverTime = overTimeInfo[0];
                    pi.OverTimeInfo = overTimeInfo[1];
                }
                pi.BusinessCode = DBTool.ToString(dr["业务编码"]);
				pi.EventMainTable = DBTool.ToString(dr["事件主表"]);
				pi.FieldGroup = DBTool.ToString(dr["字段集"]);
				pi.SummaryField = DBTool.ToString(dr["摘要字段"]);
				pi.EventPurview = DBTool.ToString(dr["事件权限"]);
				pi.IsCreate = DBTool.ToString(dr["是否发起"]);
				pi.IsReport = DBTool.ToString(dr["是否上报"]);
				pi.InterfaceConfig =DBTool.ToString(dr["接口配置"]);
				pi.ReadCaseTime = GetReadCaseTime(pi.CaseNo, pi.ActiveName, userID);
				projectList.Add(pi);
			}
			return projectList;
		}
		/// <summary>
		/// Lists deposited (沉淀) work orders with paging; the count runs on the unpaged query before
		/// the page is loaded. Rows are keyed by 工单编号 and 节点名称 instead of 案件编号 and 活动名称. The next
		/// node is fixed at "0", and the deposit man, time, opinion and state are added.
		/// </summary>
		public  List<ProjectItem> GetCaseDepositBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction,
			string businessType, string station, string projectState, string depositMan, string eventInfo, string dateFrom,
			string dateTo, string eventName,
			string dateFromReport,
			string dateToReport,
			string sysType,
			out int totalNum, out string statusCode, out string errMsg)
		{
			totalNum = 0;
			statusCode = "0000";
			errMsg = "";
			var projectList = new List<ProjectItem>();
			var sql = EventMethod.GetCaseDepositBoxSql(businessType, station, projectState, depositMan, eventInfo, dateFrom, dateTo, eventName, dateFromReport, dateToReport, sysType);
			totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
			if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
			{
				var startIdx = pageSize * (pageIndex - 1) + 1;
				var endIdx = pageSize * pageIndex + 1;
				sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIdx, endIdx, direction == "desc");
			}
			var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

		
			if (dt == null || errMsg != "")
			{
				statusCode = "1004";
				errMsg = "查询数据库失败" + errMsg;
				return null;
			}

			var summaryDic = new Dictionary<string, List<string>>();
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				DataRow dr = dt.Rows[i];
				var pi = new ProjectItem();
				pi.CaseNo =DBTool.ToString( dr["工单编号"]);
				pi.EventCode = DBTool.ToString(dr["事件编号"]);
				pi.EventName = DBTool.ToString(dr["事件名称"]);

				bool isLegacy = false;
				// FetchFlowMap gives the turning points of the case's flow, which are stored on
				// the item as one comma-joined string.
				var fMap = FlowConfigOper.FetchFlowMap(pi.CaseNo, out isLegacy);//沉淀工单查询-拐点
				pi.FlowMap = string.Join(",", fMap.ToArray());//拐点  

				pi.EventState = DBTool.ToString( dr["事件状态"]);
				pi.Station = DBTool.ToString(dr["处理站点"]);
				pi.ReportTime = DBTool.ToDateString(dr["上报时间"]);
				pi.ReporterName = DBTool.ToString(dr["上报人名称"]);
				pi.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
				pi.XY = DBTool.ToString(dr["坐标位置"]);
				pi.StepID =DBTool.ToString ( dr["ID0"]);
				pi.FlowName = DBTool.ToString( dr["流程名称"]);
				pi.FlowID =DBTool.ToString(  dr["流程ID"]);
				pi.ActiveID = DBTool.ToString( dr["活动ID"]);
				pi.NextNodeID = "0";
				pi.ActiveName =DBTool.ToString ( dr["节点名称"]);
				pi.UnderTakeTime =  DBTool.ToDateString(dr["承办时间"]);
				pi.UnderTakeMan = DBTool.ToString(dr["承办人"]);
				pi.Direction = DBTool.ToString(dr["移交方向"]);
				pi.Opinion = DBTool.ToString(dr["承办意见"]);
				pi.BusinessType = DBTool.ToString(dr["业务类型"]);
				var summaryFields = new List<string>();
				if (!summaryDic.ContainsKey(pi.EventName))
				{
					summaryFields = EventMethod.GetSummaryFieldName(pi.BusinessType, pi.EventName, "");
					summaryDic.Add(pi.EventName, summaryFields);
				}
				else
				{
					summaryFields = summaryDic[pi.EventName];
				}
				var arr = summaryFields[0].Split(',');
				for (int x = 0; x < arr.Length; x++)
				{
					var summaryVal = dt.Rows[i]["摘要" + x].ToString();
					if (string.IsNullOrWhiteSpace(summaryVal))
						continue;
					pi.Summary += dt.Rows[i]["摘要" + x] + " — ";
					pi.SummaryDetail += arr[x] + "：" + dt.Rows[i]["摘要" + x] + "&emsp;";
				}
				var targetIndex = pi.SummaryDetail.Trim().LastIndexOf('&');
				if (targetIndex >= 0)
				{

					if (pi.SummaryDetail.Trim().Substring(targetIndex).Length == 6)
					{
						pi.SummaryDetail = pi.SummaryDetail.Remove(targetIndex).Trim();
					}
				}

				targetIndex = pi.Summary.Trim().LastIndexOf('—');
				if (targetIndex >= 0)
				{
					if (pi.Summary.Trim().Substring(targetIndex).Length == 1)
					{
						pi.Summary = pi.Summary.Remove(targetIndex).Trim();
					}
				}
				pi.DoingPage = DBTool.ToString(dr["办理页面"]);
				pi.MobileDoingPage =DBTool.ToString(dr["手持办理页面"]);
				pi.CloseEvent =DBTool.ToInt( dr["关闭事件"]);
				pi.OperType = DBTool.ToString( dr["操作类型"]);
				// This query has no 时限记录 column, so unlike the doing lists the overtime lookup
				// runs for every row.
				var overTimeInfo = EventMethod.OverTimeQuery(pi.CaseNo, pi.ActiveName);
				pi.IsOverTime = overTimeInfo[0];
				pi.OverTimeInfo = overTimeInfo[1];
				// An empty user ID makes GetReadCaseTime accept any operator's read record.
				pi.ReadCaseTime = GetReadCaseTime(pi.CaseNo, pi.ActiveName, string.Empty);
				pi.BusinessCode =DBTool.ToString(dr["业务编码"]);
				pi.EventMainTable = DBTool.ToString(dr["事件主表"]);
				pi.FieldGroup =DBTool.ToString( dr["字段集"]);
				pi.SummaryField = DBTool.ToString(dr["摘要字段"]);
				pi.EventPurview = DBTool.ToString(dr["事件权限"]);
				pi.IsCreate = DBTool.ToString(dr["是否发起"]);
				pi.IsReport = DBTool.ToString(dr["是否上报"]);
				pi.DepositMan = DBTool.ToString(dr["沉淀人"]);
				pi.DepositTime = DBTool.ToDateString( dr["沉淀时间"]);
				pi.DepositOpinion = DBTool.ToString(dr["沉淀意见"]);
				pi.DepositState = DBTool.ToString(dr["状态"]);
				projectList.Add(pi);
			}
			return projectList;
		}
		/// <summary>
		/// Counts non-invalid, non-deleted events per 事件类型, optionally for one reporter department
		/// and date range, and appends a 全部 row with ID "0" holding the sum. The type serves as
		/// both ID and name of each row. Example: A 3 and B 4 give A 3, B 4 and 全部 7.
		/// </summary>
		public List<EventTypeStaticModel> GetEventTypeStaticListEVLENOR(string dateFrom, string dateTo, string depart, out string statusCode, out string errMsg)
		{
			statusCode = "0000";
			errMsg = "";
			List<EventTypeStaticModel> resultList = new List<EventTypeStaticModel>();

			string strSql = "select COUNT(*) StatNum,t.事件类型  from 巡检维修事件表 t where 1=1 and 事件状态!='无效'";
			if (!string.IsNullOrWhiteSpace(depart))
			{
				strSql = strSql + " and 上报人部门 = '" + EscapeSqlText(depart) + "'";
			}
			// Dates apply only when both ends are given. One day is added to the end and compared
			// with a strict less-than, so events from the whole end day are counted.
			// Convert.ToDateTime throws on text it cannot parse.
			if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
			{
				var dFrom = Convert.ToDateTime(dateFrom);
				var dTo = Convert.ToDateTime(dateTo);
				dTo = dTo.AddDays(1);
				strSql += string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}' ", dFrom.ToString(), dTo.ToString());
			}
			strSql += " and (是否删除 is null or 是否删除 <> 1)";
			strSql += " group by 事件类型";
			DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
			// When no rows come back, the method returns EX0002 with an empty list, and no 全部 row
			// is added.
			if (dt != null && dt.Rows.Count > 0)
			{
				int allSum = 0;
				foreach (DataRow entryRow in dt.Rows)
				{
					EventTypeStaticModel model = new EventTypeStaticModel();

					model.ReporterID = entryRow["事件类型"].ToString();

					model.ReporterName = entryRow["事件类型"].ToString();

					model.StatNum = entryRow["StatNum"].ToString();
					int num = 0;
					int.TryParse(model.StatNum, out num);
					allSum += num;

					resultList.Add(model);

				}
				EventTypeStaticModel modelAll = new EventTypeStaticModel();

				modelAll.ReporterID = "0";

				modelAll.ReporterName = "全部";

				modelAll.StatNum = allSum.ToString();

				resultList.Add(modelAll);
			}
			else
			{
				statusCode = "EX0002";
				errMsg = "未查询到人员上报事件数据";
			}
			return resultList;

		}

		/// <summary>
		/// An eventType of "全部" or empty means all types. Counts are grouped by type and content.
		/// The outer join to the children of 维修工单上报类型 only supplies NODEID and ORDERID for sorting,
		/// so types missing from the dictionary get null keys, and SQL Server's ascending order
		/// puts them first.
		/// </summary>
		public List<EventTypeStaticModel> QueryOneTypeDetailInfoEVLENOR(string eventType,string department, string dateFrom, string dateTo, out string statusCode, out string errMsg)
		{
			statusCode = "0000";
			errMsg = "";
			List<EventTypeStaticModel> resultList = new List<EventTypeStaticModel>();
			var strSql =string.Format( "select COUNT(*) StatNum,事件类型,事件内容 from 巡检维修事件表 where 1=1 and 事件状态!='无效'");
			if (!string.IsNullOrEmpty(eventType)&&eventType!="全部")
			{
				strSql = strSql + " and 事件类型 = '" + EscapeSqlText(eventType) + "' ";
			}
			if (!string.IsNullOrWhiteSpace(department))
			{
				strSql = strSql + " and 上报人部门 = '" + EscapeSqlText(department) + "'";
			}
			if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
			{
				var dFrom = Convert.ToDateTime(dateFrom);
				var dTo = Convert.ToDateTime(dateTo);
				dTo = dTo.AddDays(1);
				strSql += string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}' ", dFrom.ToString(), dTo.ToString());
			}
			strSql += " and (是否删除 is null or 是否删除 <> 1)";
			strSql += " group by 事件类型,事件内容";
			strSql = string.Format(@"
                            select t.*,dictionary2.NODEID as SNODEID, dictionary2.ORDERID as SORDERID 
                            from ({0}) t 
                            left join 
                            (
	                            select dic1.* from SYSDATADICTIONARY dic1 join 
	                            SYSDATADICTIONARY dic2 
	                            on dic1.PARENTID = dic2.NODEID and dic2.NODENAME = '维修工单上报类型'
                            ) dictionary2 on t.事件类型 = dictionary2.NODEVALUE            
                            order by SORDERID,SNODEID",strSql);
			DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
			if (dt != null && dt.Rows.Count > 0)
			{
				foreach (DataRow entryRow in dt.Rows)
				{
					EventTypeStaticModel model = new EventTypeStaticModel();

					// In these models, ReporterName carries the event type and EventType carries
					// the content.
					model.ReporterName = entryRow["事件类型"].ToString();

					model.EventType = entryRow["事件内容"].ToString();
					model.StatNum = entryRow["StatNum"].ToString();

					resultList.Add(model);
				}
			}
			else
			{
				statusCode = "EX0002";
				errMsg = "未查询到个人上报事件类型统计数据";
			}
			return resultList;

		}
		/// <summary>
		/// Daily report counts per reporter over a fixed window. The window runs from the date 20
		/// days ago to tomorrow, both as yyyy-MM-dd with strict comparisons, so today is fully
		/// included and the first day begins just after its midnight.
		/// </summary>
		public List<EventTypeStaticModel> QueryOneTypeDayReportInfoEVLENOR(string depart,out string statusCode, out string errMsg)
		{
			statusCode = "0000";
			errMsg = "";
			List<EventTypeStaticModel> resultList = new List<EventTypeStaticModel>();
			string dateFrom;
			var dTime = DateTime.Now;
			dTime = dTime.AddDays(-20);
			dateFrom=dTime.ToString("yyyy-MM-dd");
			string dateTo;
			dTime = DateTime.Now;
			dTime = dTime.AddDays(1);
			dateTo = dTime.ToString("yyyy-MM-dd");
			var strSql = string.Format(@"select COUNT(*) StatNum,t.上报人部门,t.上报人名称,Convert(varchar(10), 上报时间, 120) ReportDate from 巡检维修事件表 t 
                            where 1=1 and 事件状态!= '无效'and 上报时间 > '{0}' and 上报时间 < '{1}'",dateFrom,dateTo);
			if (!string.IsNullOrWhiteSpace(depart))
			{
				strSql = strSql + " and 上报人部门 = '" + EscapeSqlText(depart) + "'";
			}
			// Style 120 cut to ten characters keeps only the yyyy-mm-dd part of 上报时间, so counts
			// are per calendar day.
			strSql += " group by 上报人部门,上报人名称, Convert(varchar(10), 上报时间, 120)";
			// Reporter names are matched against FLOW_GROUPS 名称. Rows with no match get an empty
			// ReporterName and ReporterID, because DBNull converts to an empty string.
			strSql = string.Format(
				@"select t.*,users.名称,users.机构ID from ({0}) t left join dbo.FLOW_GROUPS users on t.上报人名称 = users.名称 order by ReportDate",strSql);
			DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
			if (dt != null && dt.Rows.Count > 0)
			{
				foreach (DataRow entryRow in dt.Rows)
				{
					EventTypeStaticModel model = new EventTypeStaticModel();

					model.ReporterName = entryRow["名称"].ToString();

					model.StatNum = entryRow["StatNum"].ToString();
					model.ReportTime = entryRow["ReportDate"].ToString();
					model.ReporterID = entryRow["机构ID"].ToString();

					resultList.Add(model);

				}
			}
			else
			{
				statusCode = "EX0002";
				errMsg = "未查询到事件上报数据";
			}
			return resultList;

		}

		public List<string> GetEventDepartmentListEVLENOR(out string statusCode, out string errMsg)
		{
			statusCode = "0000";
			errMsg = "";
			List<string> resultList = new List<string>();
			// Returns each distinct non-empty reporter department once; the C# check below repeats
			// the SQL filter against empty names.
			string strSql = "select 上报人部门 from 巡检维修事件表 where 上报人部门 is not null and 上报人部门 <> '' group by 上报人部门";
			DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
			if (dt != null && dt.Rows.Count > 0)
			{
				foreach (DataRow entryRow in dt.Rows)
				{
					string department = "";

					department = entryRow["上报人部门"].ToString();
					if (!string.IsNullOrEmpty(department))
					{

						resultList.Add(department);

                    }
				}
			}
			else
			{
				statusCode = "EX0002";
				errMsg = "无法查询到数据，请检查数据库";
			}
			return resultList;

		}
        /// <summary>
        /// Builds a pivot of event counts, with one row per reporter and one column per 大类.小类 pair,
        /// together with the header merge ranges. Both are passed to ExportEventStaticExcel, whose
        /// string result is returned. A failed query returns an empty string.
        /// </summary>
        public string ExportEventStaticEVLENOR(string dateFrom, string dateTo, string depart, int bExportAllHead, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string whereSql = " where 1=1 and patrolEvent.事件状态!='无效'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime outDateFrom = DateTime.Now;
                // TryParse leaves DateTime.MinValue in the variable when it cannot parse the text,
                // so an unreadable date becomes that value instead of throwing.
                DateTime.TryParse(dateFrom, out outDateFrom);
                DateTime outDateTo = DateTime.Now;
                DateTime.TryParse(dateTo, out outDateTo);
                outDateTo = outDateTo.AddDays(1);
                whereSql += string.Format(" and patrolEvent.上报时间 > '{0}' and patrolEvent.上报时间 < '{1}' ", outDateFrom.ToString(), outDateTo.ToString());
            }
            if (!string.IsNullOrWhiteSpace(depart))
            {
                // The department filter compares against the FLOW_GROUPS row (类型 1) that the join
                // matches to the reporter's department.
                whereSql += string.Format(" and groups.名称 = '{0}' ", EscapeSqlText(depart));
            }

            // The two dictionary joins only supply ordering keys: content order under 维修工单上报内容,
            // matched on type name and content value, and type order under 维修工单上报类型.
            string sql = string.Format(@"
            select dictionary.NODEID as BNODEID,dictionary.ORDERID as BORDERID
            , main.*, dictionary2.NODEID as SNODEID, dictionary2.ORDERID as SORDERID from
            (
            select patrolEvent.事件类型 as 事件大类,patrolEvent.事件内容 as 事件小类,patrolEvent.上报人名称, COUNT(*) as 数量 
            from 
            巡检维修事件表 patrolEvent
            join FLOW_GROUPS groups on groups.类型 = 1 and  patrolEvent.上报人部门 = groups.名称 
            {0}
            group by patrolEvent.事件类型,patrolEvent.事件内容,patrolEvent.上报人名称
            ) main
            left join 
            ( 
	            select dic1.* from SYSDATADICTIONARY dic1 join 
	            SYSDATADICTIONARY dic2 
	            on dic1.PARENTID = dic2.NODEID and dic2.NODENAME = '维修工单上报内容'
            ) dictionary on main.事件小类 = dictionary.NODEVALUE and main.事件大类 = dictionary.NODENAME
            left join 
            (
	            select dic1.* from SYSDATADICTIONARY dic1 join 
	            SYSDATADICTIONARY dic2 
	            on dic1.PARENTID = dic2.NODEID and dic2.NODENAME = '维修工单上报类型'
            ) dictionary2 on main.事件大类 = dictionary2.NODEVALUE
            ", whereSql);
            // 上报人员 comes from FLOW_USERS by name. Reporters without a user record get an empty
            // 上报人员 and therefore share one pivot row.
            sql = string.Format(@"select t.*,users.名称 as 上报人员  from ({0}) t left join dbo.FLOW_USERS users on t.上报人名称 = users.名称
            order by BORDERID,BNODEID,SORDERID,SNODEID", sql);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);

            if (dt == null)
            {
                return "";
            }
            // 创建需要合并的单元格区域
            List<string> mergeRows = new List<string>();
            // Each mergeRows entry has the form "first,last,大类" and names the column range that
            // one type header spans.
            DataTable dtTable = new DataTable();
            string thirdHeadCache = "";
            string beginIndex = "";
            int headIndex = 0;
            // colIndex holds the index of the column just added. It starts at 1 because 上报人员 and
            // 事件总数 occupy columns 0 and 1.
            int colIndex = 1;
            //头列
            dtTable.Columns.Add("上报人员");
            dtTable.Columns.Add("事件总数");
            // With a positive bExportAllHead the columns come from the whole dictionary, so types
            // with no events still get columns; otherwise only pairs present in the data become
            // columns. Example: A.x, A.y and B.z get indexes 2, 3 and 4. The switch to B closes
            // "2,3,A", and "4,4,B" is added after the loop. A type that reappears after another
            // type starts a new range.
            if (bExportAllHead > 0)
            {
                string sqlCols = @"select dic1.NODENAME as 事件大类, dic1.NODEVALUE as 事件小类 
                from SYSDATADICTIONARY dic1 join SYSDATADICTIONARY dic2 
                on dic1.PARENTID = dic2.NODEID and dic2.NODENAME = '维修工单上报内容'
                order by dic2.ORDERID,dic2.NODEID,dic1.ORDERID,dic1.NODEID";
                DataTable dtCols = DatabaseHelper.Instance.ExecuteDataTable(sqlCols);
                headIndex = 0;
                for (; headIndex < dtCols.Rows.Count; headIndex++)
                {
                    string firstHead = dtCols.Rows[headIndex]["事件大类"].ToString();
                    string secondHead = dtCols.Rows[headIndex]["事件小类"].ToString();
                    if (!dtTable.Columns.Contains(firstHead + "." + secondHead))
                    {
                        dtTable.Columns.Add(firstHead + "." + secondHead);
                        colIndex++;
                        if (headIndex == 0)
                        {
                            beginIndex = colIndex.ToString();
                            thirdHeadCache = firstHead;
                        }
                        else
                        {
                            if (thirdHeadCache != firstHead)
                            {
                                beginIndex = beginIndex + "," + (colIndex - 1).ToString();
                                beginIndex = beginIndex + "," + thirdHeadCache;
                                mergeRows.Add(beginIndex);
                                thirdHeadCache = firstHead;
                                beginIndex = colIndex.ToString();
                            }
                        }
                    }
                }
                beginIndex = beginIndex + "," + colIndex.ToString();
                beginIndex = beginIndex + "," + thirdHeadCache;
                mergeRows.Add(beginIndex);
            }
            else
            {
                headIndex = 0;
                for (; headIndex < dt.Rows.Count; headIndex++)
                {
                    string firstHead = dt.Rows[headIndex]["事件大类"].ToString();
                    string secondHead = dt.Rows[headIndex]["事件小类"].ToString();
                    if (!dtTable.Columns.Contains(firstHead + "." + secondHead))
                    {
                        dtTable.Columns.Add(firstHead + "." + secondHead);
                        colIndex++;
                        if (headIndex == 0)
                        {
                            beginIndex = colIndex.ToString();
                            thirdHeadCache = firstHead;
                        }
                        else
                        {
                            if (thirdHeadCache != firstHead)
                            {
                                beginIndex = beginIndex + "," + (colIndex - 1).ToString();
                                beginIndex = beginIndex + "," + thirdHeadCache;
                                mergeRows.Add(beginIndex);
                                thirdHeadCache = firstHead;
                                beginIndex = colIndex.ToString();
                            }
                        }
                    }
                }
                beginIndex = beginIndex + "," + colIndex.ToString();
                beginIndex = beginIndex + "," + thirdHeadCache;
                mergeRows.Add(beginIndex);
            }


            // Fills the cells from the query rows. Each reporter's pivot row is found with a
            // DataTable filter, in which doubled quotes also escape names, and a new row starts
            // with every cell set to "0".
            try
            {
                headIndex = 0;
                for (; headIndex < dt.Rows.Count; headIndex++)
                {
                    //数据
                    string firstHead = dt.Rows[headIndex]["事件大类"].ToString();
                    string secondHead = dt.Rows[headIndex]["事件小类"].ToString();
                    string person = dt.Rows[headIndex]["上报人员"].ToString();
                    string dataVal = dt.Rows[headIndex]["数量"].ToString();
                    var selectValue = string.Format("上报人员='{0}'", EscapeSqlText(person));
                    var rows2 = dtTable.Select(selectValue);
                    if (rows2.Length < 1)
                    {
                        DataRow row2 = dtTable.NewRow();
                        for (int i = 0; i < row2.ItemArray.Length; i++)
                        {
                            row2[i] = "0";
                        }
                        // If the pair has no column, as happens when the dictionary headers lack
                        // it, the assignment throws and the exception is swallowed. A new reporter
                        // row is then not added at all, and an existing row keeps that cell
                        // unchanged.
                        try
                        {
                            row2[firstHead + "." + secondHead] = dataVal;
                            row2["上报人员"] = person;
                            dtTable.Rows.Add(row2);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    else
                    {
                        try
                        {
                            rows2[0][firstHead + "." + secondHead] = dataVal;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // 事件总数 is the sum of every column from index 2 onward, with unparsable cells
                // counted as 0.
                for (headIndex = 0; headIndex < dtTable.Rows.Count; headIndex++)
                {
                    int allCount = 0;
                    for (int i = 2; i < dtTable.Columns.Count; i++)
                    {
                        int outInt = 0;
                        int.TryParse(dtTable.Rows[headIndex][i].ToString(), out outInt);
                        allCount += outInt;
                    }
                    dtTable.Rows[headIndex]["事件总数"] = allCount.ToString();
                }
            }
            catch (Exception)
            {
            }


            return ExportEventStaticExcel(dtTable, mergeRows, "事件统计", out statusCode, out errMsg);





        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a SQL or DataTable string literal; a
        /// null value is returned as null.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }


    }
}
