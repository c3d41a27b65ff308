/*
 * Builds and runs the dynamic SQL behind the event overview list, and drives a few
 * project-approval steps through the workflow. GetEventOverviewWithPaging asks
 * GetEventOverviewSqlMain for an unpaged query and uses it to count rows. It then asks
 * GetEventOverviewSql for the same query, optionally paged and joined to handler text, and maps
 * each row into an EventItem. GetEventOverviewSqlMain first reads event configuration rows, then
 * unions one SELECT per configured main table, padded to a shared set of summary columns.
 * UpdateProcessNode, GoBackNode and AddProjectReviewData each load one project record by event
 * number, then either advance or hand back its workflow case, or export its data to Excel and
 * store the file paths.
 */
namespace CityServer.TELRALIA
{
	using CityServer.GISProject;
	using CityServer.Lawer;
	using CityServer.Lawer.CivCoorTrans.supportClasses;
	using NPOI.HSSF.UserModel;
	using NPOI.SS.UserModel;
	using Robot;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;
	using System.IO;
	using System.Linq;
	using TelnoDex;

	public partial class CaseManageOper
	{
		/// <summary>
		/// Returns one page of overview rows and sets totalNum to the unpaged count. statusCode is
		/// "1003" when no configuration matched, "1004" when the data query failed, and "0000"
		/// otherwise; both failure paths return null.
		/// </summary>
		public List<EventItem> GetEventOverviewWithPaging(string companys, string engineering, int pageSize, int pageNum, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, out int totalNum, out string statusCode, out string errMsg, string zdDepartment = "")
		{
			totalNum = 0;
			string sql;
			// An empty result here means GetEventOverviewSqlMain found no configuration rows for
			// these filters, so there is nothing to count or page.
			string sqlMain = CaseManageOper.GetEventOverviewSqlMain(companys, engineering, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, zdDepartment);
			if (string.IsNullOrWhiteSpace(sqlMain))
			{
				statusCode = "1003";
				errMsg = "EX1003:获取事件列表失败，可能需要配置事件权限，请联系DBA";
				return null;
			}
			// The count runs over the unpaged main query, so it covers every page.
			totalNum = DatabaseHelper.Instance.GetRecordCount(sqlMain, out errMsg);
			if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
			{
				// Worked example: pageSize 20 and pageNum 3 give startNum 41 and endNum 61. Paging
				// is requested only when sortFields is also given, because the paged query needs
				// an order.
				int startNum = pageSize * (pageNum - 1) + 1;
				int endNum = pageSize * pageNum + 1;
				sql = CaseManageOper.GetEventOverviewSql(zdDepartment, companys, engineering, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sortFields, startNum, endNum, direction);
			}
			else
			{
				// Zero start and end numbers make GetEventOverviewSql skip paging and return every
				// matching row.
				sql = CaseManageOper.GetEventOverviewSql(zdDepartment, companys, engineering, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, "", 0, 0, "");
			}
			DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
			// Any non-empty errMsg counts as failure, even when a table came back.
			if (dataTable == null || errMsg != "")
			{
				statusCode = "1004";
				errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
				return null;
			}
			List<EventItem> list = new List<EventItem>();
			for (int i = 0; i < dataTable.Rows.Count; i++)
			{
				EventItem eventItem = new EventItem();
				eventItem.ID = DBTool.ToInt(dataTable.Rows[i]["ID"]);
				eventItem.EventName = dataTable.Rows[i]["事件名称"].ToString();
				eventItem.EventCode = dataTable.Rows[i]["事件编号"].ToString();
				// This is an extra lookup per row, keyed by the event code just read.
				eventItem.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(eventItem.EventCode);
				eventItem.EventState = dataTable.Rows[i]["事件状态"].ToString();
				eventItem.ReporterName = dataTable.Rows[i]["上报人名称"].ToString();
				eventItem.ReporterDepart = dataTable.Rows[i]["上报人部门"].ToString();
				// Station lists are stored with surrounding commas; trimming the ends turns
				// ",A,B," into "A,B" while keeping the inner separators.
				eventItem.ReportStation = dataTable.Rows[i]["上报站点"].ToString().Trim(new char[]
				{
					','
				});
				eventItem.DealStation = dataTable.Rows[i]["处理站点"].ToString();
				eventItem.DealInfo = dataTable.Rows[i]["承办人信息"].ToString();
				eventItem.BizCode = dataTable.Rows[i]["业务编码"].ToString();
				eventItem.BusinessType = dataTable.Rows[i]["业务类型"].ToString();
				eventItem.EventMainTable = dataTable.Rows[i]["事件主表"].ToString();
				eventItem.FieldGroup = dataTable.Rows[i]["字段集"].ToString();
				eventItem.SummaryField = dataTable.Rows[i]["摘要字段"].ToString();
				eventItem.IsCreate = dataTable.Rows[i]["是否发起"].ToString();
				eventItem.IsReport = dataTable.Rows[i]["是否上报"].ToString();
				eventItem.UpdateState = dataTable.Rows[i]["更新状态"].ToString().Trim(new char[]
				{
					','
				});
				eventItem.XY = dataTable.Rows[i]["坐标位置"].ToString().Trim(new char[]
				{
					','
				});
				// Keeps text that contains "rings" or is exactly an x,y pair, and blanks anything
				// else. For example, "120.1,30.2" is kept and "120.1" becomes "".
				if (!eventItem.XY.Contains("rings") && eventItem.XY.Split(new char[]
				{
					','
				}).Length != 2)
				{
					eventItem.XY = "";
				}
				eventItem.UpdateTime = DBTool.ToDateString(dataTable.Rows[i]["更新时间"]);
				eventItem.ReportTime = DBTool.ToDateString(dataTable.Rows[i]["上报时间"]);
				eventItem.RelateEvents = DBTool.ToString(dataTable.Rows[i]["关联事件"]);
				eventItem.RelateFields = DBTool.ToString(dataTable.Rows[i]["关联字段集"]);
				// Summary labels come from the first element returned for this row's business type
				// and event name, split on commas. Each index j reads column 摘要j, which
				// GetEventOverviewSqlMain creates only for j below its widest summary count.
				string[] summaryNames = EventMethod.GetSummaryFieldName(eventItem.BusinessType, eventItem.EventName, "")[0].Split(new char[]
				{
					','
				});
				for (int j = 0; j < summaryNames.Length; j++)
				{
					// With labels "a,b" and values "X" and "100", Summary becomes "X,100," before
					// trimming. SummaryDetail becomes "a：X&emsp;b：100&emsp;".
					eventItem.Summary = eventItem.Summary + dataTable.Rows[i]["摘要" + j].ToString() + ",";
					eventItem.SummaryDetail = eventItem.SummaryDetail + summaryNames[j] + "：" + dataTable.Rows[i]["摘要" + j].ToString() + "&emsp;";
				}
				eventItem.Summary = eventItem.Summary.Trim(new char[]
				{
					','
				});
				// Drops the trailing "&emsp;" entity, which is 6 characters, so the detail text
				// does not end in a separator.
				int lastAmp = eventItem.SummaryDetail.Trim().LastIndexOf('&');
				if (lastAmp >= 0 && eventItem.SummaryDetail.Trim().Substring(lastAmp).Length == 6)
				{
					eventItem.SummaryDetail = eventItem.SummaryDetail.Remove(lastAmp).Trim();
				}
				list.Add(eventItem);
			}
			statusCode = "0000";
			errMsg = "";
			return list;
		}

		/// <summary>
		/// Builds the unpaged overview query, or returns "" when no configuration row matches.
		/// Every filter value ends up concatenated into SQL text, so the order here matters: config
		/// rows are read first, and the union shape depends on them.
		/// </summary>
		public static string GetEventOverviewSqlMain(string companys = "", string engineering = "", string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "", string zdDepartment = "")
		{
			// Doubles single quotes in these filter values before they are pasted into literals
			// below.
			companys = CaseManageOper.EscapeSqlLiteral(companys);
			engineering = CaseManageOper.EscapeSqlLiteral(engineering);
			sysType = CaseManageOper.EscapeSqlLiteral(sysType);
			station = CaseManageOper.EscapeSqlLiteral(station);
			businessType = CaseManageOper.EscapeSqlLiteral(businessType);
			eventState = CaseManageOper.EscapeSqlLiteral(eventState);
			eventName = CaseManageOper.EscapeSqlLiteral(eventName);
			eventInfo = CaseManageOper.EscapeSqlLiteral(eventInfo);
			reportDepart = CaseManageOper.EscapeSqlLiteral(reportDepart);
			reporter = CaseManageOper.EscapeSqlLiteral(reporter);
			dateFrom = CaseManageOper.EscapeSqlLiteral(dateFrom);
			dateTo = CaseManageOper.EscapeSqlLiteral(dateTo);
			zdDepartment = CaseManageOper.EscapeSqlLiteral(zdDepartment);
			string columnError = null;
			// Reads the event configuration rows that decide which main tables are unioned. "where
			// 1=1" lets every later filter begin with "and".
			string sql = "select t3.* from 工单事件配置表 t3 where 1=1 ";
			if (!string.IsNullOrWhiteSpace(businessType))
			{
				// A comma list becomes an IN list; "p,q" gives in ('p','q').
				sql = sql + " and 业务类型 in (" + string.Join(",", from a in businessType.Split(',') select string.Format("'{0}'", a)) + ") ";
			}
			if (!string.IsNullOrWhiteSpace(eventName))
			{
				sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", from a in eventName.Split(new char[]
				{
					','
				})
				select string.Format("'{0}'", a)));
			}
			if (!string.IsNullOrWhiteSpace(sysType))
			{
				// 业务系统 and 巡检系统 both exclude configs whose 事件权限 contains ",工程管理". Any other value,
				// including 工程管理, keeps only configs whose 事件权限 contains "," followed by that
				// value.
				switch (sysType)
				{
				case "业务系统":
					sql += " and t3.事件权限 not like '%,工程管理%'";
					break;
				case "巡检系统":
					sql += " and t3.事件权限 not like '%,工程管理%'";
					break;
				case "工程管理":
					sql += string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
					break;
				default:
					sql += string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
					break;
				}
			}
			DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
			// With no configuration rows there is nothing to union; the caller reports this as
			// "1003".
			if (dataTable == null || dataTable.Rows.Count == 0)
			{
				return "";
			}
			// Takes the widest summary list across all configs, so every union branch emits the
			// same number of 摘要n columns. For example, configs "a,b,c" and "d" give 3.
			int summaryCount = 0;
			foreach (DataRow dataRow in dataTable.Rows)
			{
				summaryCount = Math.Max(dataRow["摘要字段"].ToString().Split(new char[]
				{
					','
				}).Length, summaryCount);
			}
			// This is the first branch template. The {0} placeholder receives this branch's
			// optional columns at the string.Format call below.
			sql = "select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
			// Emits one SELECT per configuration row, each reading that row's 事件主表 filtered to its
			// 事件名称, joined with union all.
			for (int i = 0; i < dataTable.Rows.Count; i++)
			{
				DataRow configRow = dataTable.Rows[i];
				string[] summaryFields = configRow["摘要字段"].ToString().Split(new char[]
				{
					','
				});
				// Joins field configuration with information_schema.columns to learn each summary
				// field's real DATA_TYPE. Only fields that exist as columns of the main table are
				// returned.
				string cmdText = string.Format("select * from 工单表字段配置表, information_schema.columns \r\n                                        where 表名 = '{0}' \r\n                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME \r\n                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", configRow["事件主表"].ToString());
				if (summaryFields.Length != 0)
				{
					cmdText += string.Format(" and 字段名 in ({0})", string.Join(",", from a in summaryFields
					select string.Format("'{0}'", a)));
				}
				DataTable fieldTable = DatabaseHelper.Instance.ExecuteDataTable(cmdText);
				for (int j = 0; j < summaryCount; j++)
				{
					bool found = false;
					// Pads with an empty literal when this config has fewer summary fields than
					// summaryCount, or a blank entry. Continuing the example above, config "d"
					// emits d as 摘要0, then '' as 摘要1 and '' as 摘要2.
					if (summaryFields.Length <= j || summaryFields[j] == "")
					{
						sql = sql + ",'' as 摘要" + j;
					}
					else
					{
						for (int k = 0; k < fieldTable.Rows.Count; k++)
						{
							if (fieldTable.Rows[k]["字段名"].ToString().Equals(summaryFields[j]))
							{
								// Date columns use convert style 20, giving yyyy-mm-dd hh:mi:ss
								// text. Other types are converted to plain varchar(500), so every
								// branch yields text in each 摘要 column.
								if (fieldTable.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || fieldTable.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
								{
									sql = string.Concat(new object[]
									{
										sql,
										", convert(varchar(500),",
										summaryFields[j],
										",20) as 摘要",
										j
									});
								}
								else
								{
									sql = string.Concat(new object[]
									{
										sql,
										", convert(varchar(500),",
										summaryFields[j],
										") as 摘要",
										j
									});
								}
								found = true;
								break;
							}
						}
						// A field listed in the config but not returned by the metadata query is
						// emitted as an empty column.
						if (!found)
						{
							sql = sql + ",'' as 摘要" + j;
						}
					}
				}
				string extraColumns = "";
				// These columns exist only in some main tables. Missing ones become '' so all
				// branches keep the same shape; a table with only 路径位置 yields ",路径位置,'' as 区域位置,''
				// as 工单号".
				string[] optionalColumns = new string[]
				{
					"路径位置",
					"区域位置",
					"工单号"
				};
				for (int l = 0; l < optionalColumns.Length; l++)
				{
					string column = optionalColumns[l];
					if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(configRow["事件主表"]), column, ref columnError))
					{
						extraColumns = extraColumns + "," + column;
					}
					else
					{
						extraColumns = extraColumns + ",'' as " + column;
					}
				}
				// Only the newest branch still holds a {0}, because earlier branches were already
				// formatted. The next branch's template is appended further down.
				sql = string.Format(sql, extraColumns);
				sql = string.Concat(new string[]
				{
					sql,
					" from ",
					configRow["事件主表"].ToString(),
					" where 事件名称 = '",
					configRow["事件名称"].ToString(),
					"'"
				});
				if (!string.IsNullOrWhiteSpace(engineering))
				{
					sql = sql + " and 工程类型 ='" + engineering + "' ";
				}
				if (!string.IsNullOrWhiteSpace(companys))
				{
					sql = sql + " and 所属营业分公司 ='" + companys + "' ";
				}
				if (!string.IsNullOrWhiteSpace(zdDepartment))
				{
					sql = sql + " and 转递部门 = '" + zdDepartment + "'";
				}
				// Stops before the last row would append another template, which would leave an
				// unfilled {0}.
				if (i + 1 >= dataTable.Rows.Count)
				{
					break;
				}
				sql += " union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
			}
			// The relation columns are read from the configuration table only when its result has
			// them; otherwise empty literals keep the column list fixed.
			string relateColumns = "'' as 关联事件,'' as 关联字段集";
			if (dataTable.Columns.Contains("关联事件"))
			{
				relateColumns = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
			}
			// Wraps the union as T and joins it back to the configuration table by 事件名称 to add the
			// config columns. 事件状态2 is exposed again as 事件状态, and the whole result becomes
			// newTable so the filters below apply to every branch at once.
			sql = string.Concat(new string[]
			{
				"\r\n                select * from (\r\n                select\r\n                T.*\r\n                ,工单事件配置表.业务编码 \r\n                ,工单事件配置表.业务类型 \r\n                ,工单事件配置表.事件主表 \r\n                ,工单事件配置表.字段集 \r\n                ,工单事件配置表.摘要字段 \r\n                ,工单事件配置表.是否发起 \r\n                ,工单事件配置表.是否上报,",
				relateColumns,
				"\r\n                ,T.事件状态2 事件状态\r\n                --,CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态\r\n                from(",
				sql,
				") T\r\n                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称\r\n            ) newTable "
			});
			sql += " where 1=1 ";
			if (!string.IsNullOrWhiteSpace(station))
			{
				// With sameStation "1" and a user, rows match when 上报站点 contains any of the user's
				// stations wrapped in commas. If the user has no stations, no station filter is
				// added.
				if (!string.IsNullOrEmpty(sameStation) && sameStation == "1" && !string.IsNullOrEmpty(userID))
				{
					Results<string> userStations = WorkFlowManageOper.GetStation(userID, "", "");
					if (userStations.getMe.Count > 0)
					{
						List<string> stations = new List<string>();
						userStations.getMe.ForEach(delegate(string s)
						{
							stations.Add(string.Concat(new string[]
							{
								"上报站点 LIKE '%,",
								CaseManageOper.EscapeSqlLiteral(s),
								",%'"
							}));
						});
						sql = sql + " AND (" + string.Join(" OR ", stations) + ")";
					}
				}
				else
				{
					// Otherwise each given station is OR-ed against 处理站点. For example, "A,B" gives
					// " and ( 处理站点 like '%A%' or 处理站点 like '%B%')".
					sql += " and (";
					for (int m = 0; m < station.Split(new char[]
					{
						','
					}).Length; m++)
					{
						sql = sql + " 处理站点 like '%" + station.Split(new char[]
						{
							','
						})[m] + "%'";
						if (m + 1 == station.Split(new char[]
						{
							','
						}).Length)
						{
							break;
						}
						sql += " or";
					}
					sql += ")";
				}
			}
			// Business type and event name were already used to pick configs; here they also
			// filter the combined rows.
			if (!string.IsNullOrWhiteSpace(businessType))
			{
				sql = sql + " and 业务类型 in (" + string.Join(",", from a in businessType.Split(new char[]
				{
					','
				})
				select string.Format("'{0}'", a)) + ") ";
			}
			if (!string.IsNullOrWhiteSpace(eventState))
			{
				sql = sql + " and 事件状态 in (" + string.Join(",", from a in eventState.Split(new char[]
				{
					','
				})
				select string.Format("'{0}'", a)) + ") ";
			}
			// Searches the keyword in the event number, reporter name, reporter department and
			// every summary column. With summaryCount 2 the condition ends "or 摘要0 like … or 摘要1
			// like …)".
			if (!string.IsNullOrWhiteSpace(eventInfo))
			{
				eventInfo = eventInfo.Trim();
				string format = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
				for (int n = 0; n < summaryCount; n++)
				{
					format = format + " or 摘要" + n + " like '%{0}%'";
				}
				format += ")";
				sql += string.Format(format, eventInfo);
			}
			if (!string.IsNullOrEmpty(eventName))
			{
				sql = sql + " and 事件名称 in (" + string.Join(",", from a in eventName.Split(new char[]
				{
					','
				})
				select string.Format("'{0}'", a)) + ") ";
			}
			if (!string.IsNullOrEmpty(reportDepart))
			{
				sql = sql + " and 上报人部门 in (" + string.Join(",", from a in reportDepart.Split(new char[]
				{
					','
				})
				select string.Format("'{0}'", a)) + ")";
			}
			if (!string.IsNullOrEmpty(reporter))
			{
				sql = sql + " and 上报人名称 = '" + reporter + "'";
			}
			// The report-time range is applied only when both bounds are given, and it includes
			// both ends.
			if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
			{
				sql = string.Concat(new string[]
				{
					sql,
					" and 上报时间 >= '",
					dateFrom,
					"' and 上报时间 <= '",
					dateTo,
					"'"
				});
			}
			// Rows with 是否删除 = 1 are excluded; a null flag counts as not deleted.
			sql += " and (是否删除 is null or 是否删除 <> 1)";
			return sql;
		}

		/// <summary>
		/// Takes the main query, pages it when both bounds are positive, and then left joins the
		/// per-event handler text.
		/// </summary>
		public static string GetEventOverviewSql(string zdDepartment, string companys = "", string engineering = "", string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "", string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "")
		{
			string text = CaseManageOper.GetEventOverviewSqlMain(companys, engineering, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, zdDepartment);
			// Pinned rows, 是否置顶 treated as 0 when null, sort ahead of the caller's sort fields on
			// every page.
			if (nStartNum > 0 && nEndNum > 0)
			{
				sortFields = "isnull(是否置顶,0) desc," + CaseManageOper.QuoteSortFields(sortFields);
				text = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(text, sortFields, nStartNum, nEndNum, direction == "desc");
			}
			// For each event, the subquery collects open steps (是否结束 = 0) grouped by 流程名称. It
			// joins each group's handlers and then all groups with FOR XML PATH(''), giving text
			// like "F1： u1 u2； F2： u3；". The left join keeps events with no open step, whose
			// handler text is null; the same value is exposed as both 承办人信息 and 处理人信息.
			text = string.Format("select mainTable.*\r\n                ,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息  \r\n                from ({0}) mainTable left join ({1}) undertakemen\r\n                on mainTable.事件编号 = undertakemen.事件编号", text, "SELECT 事件编号,\r\n                (SELECT 流程名称 +'： ' + rtrim(承办人) + '； '\r\n                    FROM \r\n                        (SELECT 事件编号,流程名称,\r\n                            (SELECT 承办人 + ' '\r\n                            FROM \r\n                                (SELECT t2.事件编号,t3.流程名称, t3.承办人\r\n                                FROM 工单流程状态表 t2\r\n                                JOIN FLOWDOINGCASE t3\r\n                                    ON t2.工单编号 = t3.案件编号\r\n                                WHERE t2.是否结束 = 0) baseTable\r\n                                WHERE baseTable1.事件编号 = baseTable.事件编号\r\n                                        AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人\r\n                                FROM \r\n                                    (SELECT t2.事件编号,t3.流程名称, t3.承办人\r\n                                    FROM 工单流程状态表 t2\r\n                                    JOIN FLOWDOINGCASE t3\r\n                                        ON t2.工单编号 = t3.案件编号\r\n                                    WHERE t2.是否结束 = 0) baseTable1\r\n                                    WHERE 事件编号 != ''\r\n                                            AND 流程名称 != ''\r\n                                    GROUP BY  事件编号,流程名称 ) T\r\n                                    WHERE 事件编号 = a.事件编号 for xml path('')) 承办人信息\r\n                                FROM ( \r\n                                    (SELECT 事件编号,流程名称,\r\n                                        (SELECT 承办人 + ' '\r\n                                        FROM \r\n                                            (SELECT t2.事件编号,t3.流程名称,t3.承办人\r\n                                            FROM 工单流程状态表 t2\r\n                                            JOIN FLOWDOINGCASE t3\r\n                                                ON t2.工单编号 = t3.案件编号\r\n                                            WHERE t2.是否结束 = 0) baseTable\r\n                                            WHERE baseTable1.事件编号 = baseTable.事件编号\r\n                                                    AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人\r\n                                            FROM \r\n                                                (SELECT t2.事件编号,t3.流程名称,t3.承办人\r\n                                                FROM 工单流程状态表 t2\r\n                                                JOIN FLOWDOINGCASE t3\r\n                                                    ON t2.工单编号 = t3.案件编号\r\n                                                WHERE t2.是否结束 = 0) baseTable1\r\n                                                WHERE 事件编号 != ''\r\n                                                        AND 流程名称 != ''\r\n                                                GROUP BY  事件编号,流程名称 ) ) a\r\n                                            GROUP BY  事件编号 ");
			return text;
		}

		/// <summary>
		/// Once the project record is approved, copies the approval details onto the engineering
		/// event and moves the approver's open case for that event to its next node.
		/// </summary>
		public CityServer.Lawer.Status UpdateProcessNode(string pojNo)
		{
			CityServer.Lawer.Status status = new CityServer.Lawer.Status();
			List<SqlParameter> list = new List<SqlParameter>();
			list.Add(new SqlParameter("@pojNo", pojNo));
			// Links the project row (by its 事件编号) to its engineering event, that event's workflow
			// row, and the approver's user ID.
			string cmdText = "select t1.事件编号 as pNo,t1.工程状态,t1.审批人,t1.审批时间,t1.审批意见,t1.工程事件编号,t2.工单编号,t3.用户ID from 工程管理事件表 t join CIV_PATROL_ATT_PROJECT t1 on t.事件编号=t1.工程事件编号 \r\n                           join 工单流程状态表 t2 on t.事件编号=t2.事件编号 join FLOW_USERS t3 on t3.名称=t1.审批人 where t1.事件编号=@pojNo";
			SqlParameter[] args = list.ToArray();
			string errText;
			DataTable dataTable = DataBaseHelper.ExecuteDataTable(cmdText, ConnectionStringManager.WorkflowConnectionString, args, out errText);
			// Acts only when a record was found without error and its 工程状态 is "已审核"; otherwise the
			// Status is returned as created.
			if (dataTable.Rows.Count > 0 && string.IsNullOrWhiteSpace(errText) && DBTool.ToString(dataTable.Rows[0]["工程状态"]) == "已审核")
			{
				list.Add(new SqlParameter("@eNo", DBTool.ToString(dataTable.Rows[0]["工程事件编号"])));
				list.Add(new SqlParameter("@auditTime", dataTable.Rows[0]["审批时间"].ToString()));
				list.Add(new SqlParameter("@auditor", DBTool.ToString(dataTable.Rows[0]["审批人"])));
				list.Add(new SqlParameter("@opinion", DBTool.ToString(dataTable.Rows[0]["审批意见"])));
				// The parameter list is extended from the lookup, so @pojNo is still present
				// alongside the new values.
				DataBaseHelper.ExecuteNonQuery("update 工程管理事件表 set 审核日期=@auditTime,审核人员=@auditor,审核情况=@opinion where 事件编号=@eNo", list.ToArray());
				CaseManageREST caseManageREST = new CaseManageREST();
				// Fetches page 1, up to 20 rows, of the approver's to-do box for 业务系统 and 工程管理,
				// filtered by the engineering event code.
				Results<CaseItem> stardEventDoingBox = caseManageREST.GetStardEventDoingBox(DBTool.ToString(dataTable.Rows[0]["用户ID"]), "20", "1", "ID0", "desc", "业务系统", "", "", "", "", "工程管理", "", DBTool.ToString(dataTable.Rows[0]["工程事件编号"]), "", "", "", "");
				FlowInfoPostParam flowInfoPostParam = new FlowInfoPostParam();
				foreach (CaseItem current in stardEventDoingBox.getMe)
				{
					// If several cases match, the last one wins. Undertakeman is built as
					// NextNodeID/userID, for example "5/102".
					if (current.EventCode == DBTool.ToString(dataTable.Rows[0]["工程事件编号"]))
					{
						flowInfoPostParam.caseInfo.CaseNo = current.CaseNo;
						flowInfoPostParam.caseInfo.CloseEvent = current.CloseEvent;
						flowInfoPostParam.caseInfo.EventCode = current.EventCode;
						flowInfoPostParam.caseInfo.EventMainTable = current.EventMainTable;
						flowInfoPostParam.caseInfo.EventName = current.EventName;
						flowInfoPostParam.caseInfo.FlowName = current.FlowName;
						flowInfoPostParam.caseInfo.NodeName = current.ActiveName;
						flowInfoPostParam.caseInfo.OperType = current.OperType;
						flowInfoPostParam.caseInfo.Opinion = "";
						flowInfoPostParam.caseInfo.Station = current.Station;
						flowInfoPostParam.caseInfo.StepID = DBTool.ToInt(current.StepID);
						flowInfoPostParam.caseInfo.Undertakeman = current.NextNodeID + "/" + DBTool.ToString(dataTable.Rows[0]["用户ID"]);
						flowInfoPostParam.caseInfo.UserID = DBTool.ToInt(dataTable.Rows[0]["用户ID"]);
					}
				}
				// This post is made even when no case matched, in which case caseInfo keeps its
				// default values.
				caseManageREST.PostFlowNodeData(flowInfoPostParam, "");
			}
			return status;
		}

		/// <summary>
		/// Hands the approver's open case for the project's engineering event back to the previous
		/// node, carrying the approval opinion. Unlike UpdateProcessNode, it does not check 工程状态.
		/// </summary>
		public CityServer.Lawer.Status GoBackNode(string pojNo)
		{
			CityServer.Lawer.Status status = new CityServer.Lawer.Status();
			List<SqlParameter> list = new List<SqlParameter>();
			list.Add(new SqlParameter("@pojNo", pojNo));
			string cmdText = "select t1.事件编号 as pNo,t1.工程状态,t1.审批人,t1.审批时间,t1.审批意见,t1.工程事件编号,t2.工单编号,t3.用户ID from 工程管理事件表 t join CIV_PATROL_ATT_PROJECT t1 on t.事件编号=t1.工程事件编号 \r\n                           join 工单流程状态表 t2 on t.事件编号=t2.事件编号 join FLOW_USERS t3 on t3.名称=t1.审批人 where t1.事件编号=@pojNo";
			SqlParameter[] args = list.ToArray();
			string errText;
			DataTable dataTable = DataBaseHelper.ExecuteDataTable(cmdText, ConnectionStringManager.WorkflowConnectionString, args, out errText);
			if (dataTable.Rows.Count > 0 && string.IsNullOrWhiteSpace(errText))
			{
				CaseManageREST caseManageREST = new CaseManageREST();
				Results<CaseItem> stardEventDoingBox = caseManageREST.GetStardEventDoingBox(DBTool.ToString(dataTable.Rows[0]["用户ID"]), "20", "1", "ID0", "desc", "业务系统", "", "", "", "", "工程管理", "", DBTool.ToString(dataTable.Rows[0]["工程事件编号"]), "", "", "", "");
				CaseInfo caseInfo = new CaseInfo();
				foreach (CaseItem current in stardEventDoingBox.getMe)
				{
					if (current.EventCode == DBTool.ToString(dataTable.Rows[0]["工程事件编号"]))
					{
						// "(上一节点)" is passed as the target node, and the approver's 审批意见 becomes
						// the hand-back opinion.
						caseInfo.BackToNode = "(上一节点)";
						caseInfo.CaseNo = current.CaseNo;
						caseInfo.EventCode = current.EventCode;
						caseInfo.EventMainTable = current.EventMainTable;
						caseInfo.EventName = current.EventName;
						caseInfo.FlowName = current.FlowName;
						caseInfo.IsCreate = DBTool.ToInt(current.IsCreate);
						caseInfo.NodeName = current.ActiveName;
						caseInfo.Opinion = DBTool.ToString(dataTable.Rows[0]["审批意见"]);
						caseInfo.StepID = DBTool.ToInt(current.StepID);
						caseInfo.UserID = DBTool.ToInt(dataTable.Rows[0]["用户ID"]);
					}
				}
				// CaseHandBack is called even when no case matched, with a default CaseInfo.
				caseManageREST.CaseHandBack(caseInfo);
			}
			return status;
		}

		/// <summary>
		/// Exports the project's collected data to two Excel files and records their paths and the
		/// surveyor's details on the engineering event. It returns null, not a Status, when the
		/// project number is blank or the named transform is not found.
		/// </summary>
		public CityServer.Lawer.Status AddProjectReviewData(string pojNo, string userId, string exportParams)
		{
			CityServer.Lawer.Status status = new CityServer.Lawer.Status();
			// Only @pojNo is set now. Slots 1 to 5 are filled just before the update, so the same
			// array serves both statements.
			SqlParameter[] parameters = new SqlParameter[]
			{
				new SqlParameter("@pojNo", pojNo),
				null,
				null,
				null,
				null,
				null
			};
			// Resolves the collector's department through user roles, keeping only groups with 类型
			// = 1.
			string cmdText = "select t1.事件编号 as pNo,t1.工程状态,t1.采集人名称,t1.审批时间,t4.名称 as 采集人部门, t2.PHONE,工作量成果资料 from 工程管理事件表 t join CIV_PATROL_ATT_PROJECT t1 on t.事件编号=t1.工程事件编号 \r\n                        join FLOW_USERS t2 on t1.采集人名称=t2.名称 join FLOW_USER_ROLE t3 on t2.用户ID = t3.用户ID join FLOW_GROUPS t4 on t3.机构ID = t4.机构ID where t4.类型 = 1 and t.事件编号=@pojNo";
			SqlParameter[] args = parameters;
			string errText;
			DataTable dataTable = DataBaseHelper.ExecuteDataTable(cmdText, ConnectionStringManager.WorkflowConnectionString, args, out errText);
			// Runs only while no result file is recorded and the project is past "采集中". A second
			// call after success does nothing because 工作量成果资料 is then set.
			if (dataTable.Rows.Count > 0 && string.IsNullOrWhiteSpace(DBTool.ToString(dataTable.Rows[0]["工作量成果资料"])) && DBTool.ToString(dataTable.Rows[0]["工程状态"]) != "采集中")
			{
				string projectNo = DBTool.ToString(dataTable.Rows[0]["pNo"]);
				if (string.IsNullOrWhiteSpace(projectNo))
				{
					return null;
				}
				CoorTransConfig coorTransConfig = null;
				// exportParams names a row in the transformation ledger; when it is empty, export
				// runs with a null config.
				if (!string.IsNullOrWhiteSpace(exportParams))
				{
					coorTransConfig = CaseManageOper.CreateCoorTransConfig(exportParams);
					if (coorTransConfig == null)
					{
						return null;
					}
				}
				// The same export list is written twice, to a result path and to an acceptance
				// path.
				string excelPath = CaseManageOper.CreateExcelPath(userId);
				List<Gather2GisData> list = ProjectExportOper.CreateExportData(projectNo, coorTransConfig, userId);
				CaseManageOper.Export2Excel(projectNo, list, excelPath);
				string acceptanceExcelPath = CaseManageOper.CreateAcceptanceExcelPath(userId);
				CaseManageOper.Export2Excel(projectNo, list, acceptanceExcelPath);
				// Stores the path relative to the upload root. For example,
				// base\buffile\OutFiles\UpLoadFiles\X becomes "\X/P1.xls" for project P1.
				string resultPath = excelPath.Replace(Path.Combine(AppHome.BaseDirectory, "buffile\\OutFiles\\UpLoadFiles"), "") + "/" + projectNo + ".xls";
				string acceptancePath = acceptanceExcelPath.Replace(Path.Combine(AppHome.BaseDirectory, "buffile\\OutFiles\\UpLoadFiles"), "") + "/" + projectNo + ".xls";
				parameters[1] = new SqlParameter("@path", resultPath);
				parameters[2] = new SqlParameter("@aPath", acceptancePath);
				parameters[3] = new SqlParameter("@man", dataTable.Rows[0]["采集人名称"]);
				parameters[4] = new SqlParameter("@department", dataTable.Rows[0]["采集人部门"]);
				parameters[5] = new SqlParameter("@phone", dataTable.Rows[0]["PHONE"]);
				// When no row is updated, the method reports "-0001" with an error message.
				if (DataBaseHelper.ExecuteNonQuery("update 工程管理事件表 set 工作量成果资料=@path,竣工验收资料=@aPath,竣工测量负责人=@man,竣工测量单位名称=@department,竣工测量联系电话=@phone where 事件编号=@pojNo", ConnectionStringManager.WorkflowConnectionString, parameters, out errText) < 1)
				{
					status.errMsg = "附件插入出错";
					status.statusCode = "-0001";
					return status;
				}
			}
			return status;
		}

		/// <summary>
		/// Builds a four-parameter plane transform with a height correction from one ledger row, or
		/// returns null when the name does not match exactly one non-deleted row.
		/// </summary>
		private static CoorTransConfig CreateCoorTransConfig(string paramName)
		{
			CoorTransConfig coorTransConfig = new CoorTransConfig();
			// The name is quote-escaped before being concatenated into the lookup.
			DataTable dataTable = DataBaseHelper.ExecuteDataTable("select * from [CIV_PATROL_ATT_转换参数管理台账]\r\n                            where [转换参数名称]='" + CaseManageOper.EscapeSqlLiteral(paramName) + "' and (是否删除=0 or 是否删除 is null)", new CityServer.Lawer.DbPara[0]);
			if (dataTable == null || dataTable.Rows.Count != 1)
			{
				return null;
			}
			DataRow dataRow = dataTable.Rows[0];
			FourParam fourParam = new FourParam();
			CityServer.Lawer.CivCoorTrans.supportClasses.ProjectInfo projectInfo = new CityServer.Lawer.CivCoorTrans.supportClasses.ProjectInfo();
			CityServer.Lawer.CivCoorTrans.supportClasses.ProjectInfo projectInfo2 = new CityServer.Lawer.CivCoorTrans.supportClasses.ProjectInfo();
			projectInfo.L0 = DBTool.ToDouble(dataRow["投影参数"]);
			projectInfo.EllipsoidType = DBTool.ToString(dataRow["源椭球体系"]);
			// The target carries no planar shift; only DZ, from 高程修正h, is applied.
			projectInfo2.DX = 0.0;
			projectInfo2.DY = 0.0;
			projectInfo2.DZ = DBTool.ToDouble(dataRow["高程修正h"]);
			fourParam.DX = DBTool.ToDouble(dataRow["北平移"]);
			fourParam.DY = DBTool.ToDouble(dataRow["东平移"]);
			double rotation = DBTool.ToDouble(dataRow["旋转角"]);
			// Converts arc-seconds to radians: 36 seconds gives 0.01 degrees, which is about
			// 0.000174533 radians.
			fourParam.T = rotation / 3600.0 * 3.1415926535897931 / 180.0;
			fourParam.K = DBTool.ToDouble(dataRow["比例因子"]);
			((BaseParam)fourParam).paramType = "civTypeFourParam";
			coorTransConfig.sourceProjectInfo = projectInfo;
			coorTransConfig.targetProjectInfo = projectInfo2;
			coorTransConfig.transParam = fourParam;
			return coorTransConfig;
		}

		/// <summary>
		/// Doubles each single quote for a T-SQL string literal, so "a'b" becomes "a''b"; null is
		/// returned as null.
		/// </summary>
		private static string EscapeSqlLiteral(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
	}
}
