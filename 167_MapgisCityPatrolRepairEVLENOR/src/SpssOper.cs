/*
 * Builds maintenance-staff workload statistics and dispatch listings by composing SQL text and
 * reading the result tables through DatabaseHelper.Instance. The staff queries share one core:
 * each handler's "到场" step in LANDFLOWGLOB is paired with their "现场处理" step on the same case, and
 * the user and type-1 group tables then add the handler's name and organisation. A date condition
 * goes into a {0} placeholder, with dateTo plus one day as an exclusive upper bound. Other filters
 * are added as AND clauses, with quotes doubled by SqlEscape. Paged methods count the filtered
 * query first and then wrap it with GetPagedQuerySql2.
 */
using System.Collections.Generic;
using System.ServiceModel.Web;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using TelnoDex;
using System.Data;
using System;

namespace MapgisCity_PatrolRepair_EVLENOR
{
    public  class SpssOper
    {
        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. A null value is returned unchanged, and string.Format then
        /// writes it as empty text.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取不同维修人实际工作量和考试分析（分页）
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="dept"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<MaintainOfDetailSpssModel> GetMaintainOfDetailSpssInfo(string dateFrom, string dateTo, string dept, out string statusCode, out string errMsg)
        {
            // statusCode is never changed from "0000" in this method; failures show only through
            // errMsg and an empty or partly filled list.
            statusCode = "0000";
            errMsg = "";
            List<MaintainOfDetailSpssModel> models = new List<MaintainOfDetailSpssModel>();
            string strSql = string.Empty;
            try
            {
                // The innermost t1 and t2 subqueries pair each handler's 到场 record with their 现场处理
                // record on the same case. t1's 承办时间 becomes 分派时间 and t2's 办结时间 becomes 完成时间.
                // ROW_NUMBER keeps one row per 案件编号, the one with the latest 完成时间. 是否超时 is 1 when
                // fewer than 1440 minutes pass from 分派时间 to 完成时间, so its sum per handler counts
                // orders handled within 24 hours. The rows are grouped by 承办人ID before the name
                // and organisation joins. The template has no other braces, so string.Format can
                // fill {0}.
                strSql = @"select t2.*,users.名称,groups.名称 as 机构名称 from (
                    select count(*) 任务量,SUM(是否完成) as 已完成,sum(无效工单) 无效工单,承办人ID as 维修人员ID, sum(是否超时) 是否超时 from(
                    select t2.案件编号 as 工单编号 ,case when t2.工单处理总时长 <1440 then 1 else 0 end as 是否超时,t2.无效工单,t2.是否完成,t2.承办人ID from(
                    select * ,dateDIFF(minute ,t3.分派时间,t3.完成时间) as 工单处理总时长 from(
                    select * from (select *,ROW_NUMBER() over(partition by 案件编号 order by 完成时间 desc) row_num
                            from  (select  x1.*,case when caseTable.工单有效性 !='有效' then 1 else 0 end as 无效工单 from  
                             ( select t1.*, case when t2.办结时间 != '' then 1 else 0 end as 是否完成,t2.办结时间 as 完成时间 from
                                (
	                                select 案件编号,承办人ID,承办时间 as 分派时间,办结时间 as 接单时间
	                                from 
	                                LANDFLOWGLOB glob
	                                join 工单流程状态表 caseState on glob.案件编号 = caseState.工单编号
	                                left join FLOWNODE node on glob.活动ID = node.活动ID
	                                where node.节点名称 = '到场' 
                                    and {0}
                                ) t1 
                                 join
                                (
	                                select 案件编号,承办人ID,承办时间,办结时间
		                                from 
		                                LANDFLOWGLOB glob left join FLOWNODE node on glob.活动ID = node.活动ID
		                                where node.节点名称 = '现场处理' 
                                ) t2 on t1.案件编号 = t2.案件编号  and t1.承办人ID = t2.承办人ID )x1
                                        left  join ( select distinct 工单编号,工单有效性 from 巡检维修工单表 
				                            union all
			                            select distinct 工单编号,工单有效性 from 一般维修工单表 )  caseTable
			                            on x1.案件编号 = caseTable.工单编号)  t) r where r.row_num = 1) t3 ) t2) T group by T.承办人ID) t2
                    join FLOW_USERS users on t2.维修人员ID = users.用户ID  
                    join FLOW_USER_ROLE userRole on t2.维修人员ID = userRole.用户ID 
                    join FLOW_GROUPS groups on userRole.机构ID = groups.机构ID and groups.类型 = 1 
                ";
                DataTable dataTable;
                // The date condition is applied only when both bounds are given; if either is
                // blank, the placeholder gets 1=1 and no date filter is applied.
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    // Convert.ToDateTime throws on unparseable text, which the catch below turns
                    // into errMsg. Adding a day and comparing with < includes the whole end day,
                    // so a dateTo of day D yields the bound D+1 at midnight.
                    DateTime dt = Convert.ToDateTime(dateTo);
                    dt = dt.AddDays(1);
                    // dateFrom is not parsed. It is inserted as given, quote-escaped, while the
                    // upper bound is written with DateTime.ToString in the current culture's
                    // format.
                    string s = string.Format(@" 承办时间 >= '{0}' and 承办时间 < '{1}' ", SqlEscape(dateFrom.ToString()), dt.ToString());
                    strSql = string.Format(strSql, s);
                }
                else
                {
                    // The format must still run so that the {0} placeholder is replaced rather
                    // than sent to the database literally.
                    strSql = string.Format(strSql, "1=1");     
                }
                if (!string.IsNullOrWhiteSpace(dept))
                {
                   // This clause is added after the last join, so it filters on the name of the
                   // type-1 group matched to each handler.
                   strSql += string.Format(" and groups.名称='{0}'", SqlEscape(dept));
                }
                // Ordering is added only after every filter clause, because later clauses are
                // appended to the end of the text.
                strSql += " order by 机构名称";
                dataTable = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                // An empty result is reported only through errMsg; callers still receive an empty
                // list, not null.
                if (dataTable == null || dataTable.Rows.Count == 0)
                {
                    errMsg = "未查询到数据";
                    return models;
                }
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    MaintainOfDetailSpssModel model = new MaintainOfDetailSpssModel();
                    model.维修部门 = dataTable.Rows[i]["机构名称"].ToString();
                    model.维修人 = dataTable.Rows[i]["名称"].ToString();
                    // 序号 is the 1-based position in the organisation-ordered result.
                    model.序号 = i + 1;
                    // 无效工单 is the per-handler sum of 0/1 flags, where 1 means the order's 工单有效性 is
                    // anything other than '有效'.
                    model.无效工单总数 = Convert.ToInt32(dataTable.Rows[i]["无效工单"]);
                    model.已处理工单数 = dataTable.Rows[i]["已完成"] == DBNull.Value ? 0.0 : DBTool.ToDouble(dataTable.Rows[i]["已完成"]);
                    model.维修工单总数 = dataTable.Rows[i]["任务量"] == DBNull.Value ? 0.0 : DBTool.ToDouble(dataTable.Rows[i]["任务量"]);
                    // The rate is rounded to four places before scaling: 3 completed out of 4
                    // gives 0.75, then 75, shown as "75%". 维修工单总数 comes from count(*) on a grouped
                    // row, so it is at least 1 whenever a row exists.
                    model.工单处理率 = (Math.Round((model.已处理工单数 / model.维修工单总数), 4) * 100).ToString() + "%";
                    model.二十四小时处理工单数 = Convert.ToInt32(dataTable.Rows[i]["是否超时"]);
                    // The rate uses the same rounding, applied to the count of orders handled
                    // within 24 hours: 1 of 4 gives 0.25, shown as "25%".
                    model.处理及时率 = (Math.Round((model.二十四小时处理工单数 / model.维修工单总数), 4) * 100).ToString() + "%";
                    models.Add(model);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a bad date string or a database error, lands here; models
                // keeps any rows that were added before the exception.
                errMsg = ex.Message;
                return models;
            }
            return models;
        }

        /// <summary>
        ///获取某一维修人实际工作量和考试分析详情（分页）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="nTotalNum"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="caseSate"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <param name="user"></param>
        /// <param name="dept"></param>
        /// <returns></returns>
        public List<MaintainOfDetailSpssDetailModel> GetOneMaintainOfDetailSpssInfo(int pageSize, int pageIndex, string sortFields, string direction, out int nTotalNum, string user, string dept,string dateFrom, string dateTo, string caseSate, out string statusCode, out string errMsg)
        {
            // Only this method's SQL-building steps are wrapped in nothing, so exceptions from
            // date parsing or data conversion propagate to the caller instead of being turned into
            // errMsg.
            statusCode = "0000";
            errMsg = "";
            nTotalNum = 0;
            List<MaintainOfDetailSpssDetailModel> models = new List<MaintainOfDetailSpssDetailModel>();
            string strSql = string.Empty;
            // The pairing step is the same as in the summary query, but the latest row per case is
            // chosen by 现场处理 办结时间. Three durations are computed in minutes: total from 分派 to 办结;
            // arrival from 分派 to 接单, which is the 到场 step's 办结时间; and on-site from 接单 to 办结. x2
            // adds the organisation and user name, 是否完成 comes from 工单流程状态表.是否结束, and the trailing
            // where 1=1 lets each later filter begin with "and".
            strSql = @"select x1.*,x2.机构,caseTable.工单有效性,x2.名称,t4.事件内容,t4.事件类型,t4.处理时限,t4.事发地址,t4.事件描述,t4.到场描述,t4.处理结果,caseTable.备注,caseTable.审核意见,caseTable.口径,caseTable.材质,caseTable.年限,t3.是否结束 是否完成,dateDIFF(minute ,x1.分派时间,x1.办结时间) as 工单处理总时长 ,dateDIFF(minute ,x1.分派时间,x1.接单时间) as 到场处理时长, dateDIFF(minute ,x1.接单时间,x1.办结时间) as 现场维修处理时长 from
            (select * from (select *,ROW_NUMBER() over(partition by 案件编号 order by 办结时间 desc) row_num
        from  (select t1.* ,t2.办结时间 from
		            (
			            select 案件编号,承办人ID,承办时间 as 分派时间,办结时间 as 接单时间
			            from 
			            LANDFLOWGLOB glob
			            join 工单流程状态表 caseState on glob.案件编号 = caseState.工单编号
			            left join FLOWNODE node on glob.活动ID = node.活动ID
			            where node.节点名称 = '到场'
                       and {0}
		            ) t1 
		             join
		            (
			            select 案件编号,承办人ID,承办时间,办结时间
				            from 
				            LANDFLOWGLOB glob left join FLOWNODE node on glob.活动ID = node.活动ID
				            where node.节点名称 = '现场处理'
		            ) t2 on t1.案件编号 = t2.案件编号  and t1.承办人ID = t2.承办人ID)t ) r  where r.row_num = 1 )x1
		            
		    left join (
                          select distinct groups.名称  机构,users.名称 ,users.用户ID   from  [FLOW_GROUPS] groups , [FLOW_USER_ROLE] role   
                                        , [FLOW_USERS] users  
                                          where   groups.类型=1 and groups.机构ID = role.机构ID and role.用户ID = users.用户ID
                          ) x2
                          on x1.承办人ID = x2.用户ID
		    
             left join 工单流程状态表 t3 
             on x1.案件编号 = t3.工单编号
            left join 巡检维修事件表 t4 
            on t3.事件编号 = t4.事件编号 
            left  join ( select distinct 工单编号,工单有效性,备注,审核意见,口径,材质,年限 from 巡检维修工单表 
				union all
			select distinct 工单编号,工单有效性,备注,审核意见,口径,材质,年限 from 一般维修工单表 )  caseTable
			on x1.案件编号 = caseTable.工单编号 where 1=1   ";
            DataTable dataTable;
            // The date condition is built the same way as in the summary method, with an exclusive
            // bound one day after dateTo.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dt = Convert.ToDateTime(dateTo);
                dt = dt.AddDays(1);
                string s = string.Format(@" 承办时间 >= '{0}' and 承办时间 < '{1}' ", SqlEscape(dateFrom.ToString()), dt.ToString());
                strSql = string.Format(strSql, s);
            }
            else
            {
                strSql = string.Format(strSql, "1=1");
            }
            if (!string.IsNullOrWhiteSpace(user))
            {
                strSql +=string.Format(" and x2.名称 ='{0}' ", SqlEscape(user));
            }
            if (!string.IsNullOrWhiteSpace(dept))
            {
                strSql += string.Format(" and x2.机构 ='{0}' ", SqlEscape(dept));
            }
            if (!string.IsNullOrWhiteSpace(caseSate))
            {
                // "有效" matches every order not marked 无效, including orders with no validity row
                // (null from the left join). Any other value must match exactly after trimming.
                if (caseSate == "有效")
                {
                    strSql += string.Format(" and (caseTable.工单有效性!='无效'  or caseTable.工单有效性 is null)");
                }
                else
                {
                    strSql += string.Format(" and caseTable.工单有效性='{0}'", SqlEscape(caseSate.Trim()));
                }
                
            }
            // The count is taken on the filtered query before paging, so nTotalNum is the total
            // number of matches, not the page size. The errMsg it sets is overwritten by the data
            // query below.
            nTotalNum = DatabaseHelper.Instance.GetRecordCount(strSql, out errMsg);

            // Paging applies only when pageSize and pageIndex are positive and a sort field is
            // given; otherwise every matching row is returned unsorted.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // For example, pageSize 20 and pageIndex 3 give startIndex 41 and endIndex 61.
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                strSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, sortFields, startIndex, endIndex, direction == "desc");
            }
            dataTable = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                return models;
            }
             for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                MaintainOfDetailSpssDetailModel model = new MaintainOfDetailSpssDetailModel();
                // 序号 counts within the returned rows, so it restarts at 1 on each page.
                model.序号 = i + 1;
                model.工单编号 = dataTable.Rows[i]["案件编号"].ToString();
                model.事件类型 = dataTable.Rows[i]["事件类型"].ToString();
                model.事件内容 = dataTable.Rows[i]["事件内容"].ToString();
                model.处理时限 = dataTable.Rows[i]["处理时限"].ToString();
                model.事发地址 = dataTable.Rows[i]["事发地址"].ToString();
                model.事件描述 = dataTable.Rows[i]["事件描述"].ToString();
                model.到场描述 = dataTable.Rows[i]["到场描述"].ToString();
                model.处理结果 = dataTable.Rows[i]["处理结果"].ToString();
                model.工单有效性 = dataTable.Rows[i]["工单有效性"].ToString();
                model.备注 = dataTable.Rows[i]["备注"].ToString();
                model.审核信息 = dataTable.Rows[i]["审核意见"].ToString();
                model.口径 = dataTable.Rows[i]["口径"].ToString();
                model.材质 = dataTable.Rows[i]["材质"].ToString();
                model.年限 = dataTable.Rows[i]["年限"].ToString();
                model.机构 = dataTable.Rows[i]["机构"].ToString();
                model.名称 = dataTable.Rows[i]["名称"].ToString();
                model.分派时间 = dataTable.Rows[i]["分派时间"] ==DBNull.Value? "":DBTool.ToDateString(dataTable.Rows[i]["分派时间"]);
                // The result is 完成 only when 是否结束 converts to 1; null or any other value gives
                // 未完成.
                model.是否完成 =  dataTable.Rows[i]["是否完成"]==DBNull.Value?"未完成":Convert.ToInt32(dataTable.Rows[i]["是否完成"]) == 1 ? "完成" : "未完成";
                // Minutes are divided by 60 and rounded to four places, so 90 minutes becomes
                // "1.5小时". A null duration, for example from a missing timestamp, becomes "0小时".
                model.到场处理时长 = dataTable.Rows[i]["到场处理时长"] == DBNull.Value ? "0小时" : Math.Round((Convert.ToDouble(dataTable.Rows[i]["到场处理时长"]) / 60),4).ToString()+ "小时";
                model.现场维修处理时长 =  dataTable.Rows[i]["现场维修处理时长"]==DBNull.Value?"0小时":Math.Round((Convert.ToDouble(dataTable.Rows[i]["现场维修处理时长"]) / 60),4).ToString()+"小时";
                model.工单处理总时长 = dataTable.Rows[i]["工单处理总时长"] == DBNull.Value ? "0小时" : Math.Round((Convert.ToDouble(dataTable.Rows[i]["工单处理总时长"]) / 60),4).ToString()+"小时";
                models.Add(model);
            }
            return models;
        }
        /// <summary>
        /// 获取关联维修人的部门
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetMaintainDept(out string statusCode, out string errMsg)
        {
            // Builds the department list from the names stored in 维修人员 in both order tables. The
            // names are matched by user name, not ID, to type-1 groups. The union removes repeated
            // names, distinct removes repeated organisations, and names with no matching group are
            // dropped by the final filter.
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();
            string sql = string.Empty;
            sql = string.Format(@" select distinct t2.机构 from ( select  维修人员 from  [一般维修工单表] where 维修人员 is  not null
                          union 
                          select  维修人员 from  [巡检维修工单表] where 维修人员 is  not null) t1
  
                          left join (
                          select distinct groups.名称 机构,users.名称 人员  from  [FLOW_GROUPS] groups , [FLOW_USER_ROLE] role   
                                        , [FLOW_USERS] users  
                                          where   groups.类型=1 and groups.机构ID = role.机构ID and role.用户ID = users.用户ID
                          ) t2 on t1.维修人员 = t2.人员 where t2.机构 is not null");
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                errMsg = "没有获取到人员";
                return result;
            }
            foreach (DataRow dr in dataTable.Rows)
            {
                result.Add(dr["机构"].ToString());
            }
            return result;
        }

        /// <summary>
        /// Copies dispatch times from the operation history into both order tables. For each 工单编号,
        /// the newest history record is used, and only when its 移交方向 is 1; that record's 操作时间
        /// becomes the order's 分派时间.
        /// </summary>
        public void updateDispatchTime()
        {
            Dictionary<string,string> dic = new Dictionary<string,string>();
            string sql = string.Format(@"select * from (select *,ROW_NUMBER() over(partition by 工单编号 order by 操作时间 desc) row_num
                         from  [工单历史操作记录表] ) t1 
                         where t1.row_num =1 and t1.移交方向=1");
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);

            if (dt == null || dt.Rows.Count == 0)
            {
                return;
            }

            foreach (DataRow dr in dt.Rows)
            {
                // Add throws on a duplicate key, but row_num = 1 leaves one row per 工单编号, so each
                // key occurs once.
                dic.Add(dr["工单编号"].ToString(), DBTool.ToDateString(dr["操作时间"]));
            }

            // The union combines order numbers from both tables and drops rows whose number and
            // time are identical.
            sql = string.Format(@"select 工单编号,分派时间 from [一般维修工单表]
                                union  
                                select 工单编号,分派时间 from [巡检维修工单表]");
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt1 == null || dt1.Rows.Count == 0)
            {
                return;
            }
            string s = string.Empty;
            foreach (DataRow dr in dt1.Rows)
            {
                // Each order row is matched against the dictionary by comparing strings, and the
                // scan stops at the first equal key.
                foreach (KeyValuePair<string, string> kvp in dic)
                {
                    if (kvp.Key.Equals(dr["工单编号"].ToString()))
                    {
                        // Both tables are updated for a matching number because the order may be
                        // stored in either; an update on the table that lacks it affects no rows.
                        s += string.Format(@" update [一般维修工单表] set 分派时间 = '{0}' where 工单编号 ='{1}';
                                                      update [巡检维修工单表] set 分派时间 = '{0}' where 工单编号 ='{1}';",SqlEscape(kvp.Value),SqlEscape(kvp.Key));
                        break;
                    }
                }
            }
            // All accumulated statements are sent together as one batch after the loop, rather
            // than one call per order.
            DatabaseHelper.Instance.ExecuteNonQuery(s);
        }        

        /// <summary>
        /// Lists reported events with the handling department and handler, reached through the
        /// state table (excluding 是否结束 = 2), the history records and both order tables. distinct
        /// collapses the repeats caused by multiple history rows per order. The whole page is
        /// returned as one JSON string, the only element of the list.
        /// </summary>
        public List<string> GetDispatchInfo(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo,string dept, out int nTotalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            nTotalNum = 0;
            List<string> result = new List<string>();
            string strSql = string.Empty;
            strSql = string.Format(@" select distinct t1.事件编号,t1.上报时间,t1.上报人名称 上报人,t1.事件类型,t1.事件内容,t1.事发地址 上报地址,t4.处理部门,t4.处理人 from  [巡检维修事件表] t1
                                  left join [工单流程状态表]  t2
                                  on t1.事件编号 = t2.事件编号  and  t2.是否结束<>2
                                  left join  [工单历史操作记录表] t3
                                  on t2.工单编号 = t3.工单编号
                                  left join
                                  (select 工单编号,处理部门,维修人员 处理人 from [巡检维修工单表]
                                   union all 
                                   select 工单编号,处理部门,维修人员 处理人 from [一般维修工单表])t4
                                   on t3.工单编号 = t4.工单编号
                                 where  1=1 ",dateFrom,dateTo);
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // Both bounds are compared inclusively on 上报时间, using the text as given, with no
                // added day.
                strSql += string.Format(" and t1.上报时间>='{0}' and t1.上报时间<='{1}'", SqlEscape(dateFrom), SqlEscape(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(dept))
            {
                strSql += string.Format(" and t4.处理部门='{0}'", SqlEscape(dept));
            }
            // The total is counted before paging, as in GetOneMaintainOfDetailSpssInfo, and the
            // same paging conditions and index arithmetic follow.
            nTotalNum = DatabaseHelper.Instance.GetRecordCount(strSql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                strSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, sortFields, startIndex, endIndex, direction == "desc");
            }

            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                errMsg = "没有获取到调度信息";
                return result;
            }
            // ConvertToJson.ToJson turns the entire DataTable into one string, so callers read
            // result[0] rather than one entry per row.
            string json = ConvertToJson.ToJson(dataTable);
            result.Add(json);
            return result;
        }

        /// <summary>
        /// Runs the same query and filters as GetDispatchInfo but skips counting and paging, so
        /// every matching row is returned in one JSON string.
        /// </summary>
        public List<string> ExportDispatchInfo(string dateFrom, string dateTo, string dept, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();
            string strSql = string.Empty;
            strSql = string.Format(@" select distinct t1.事件编号,t1.上报时间,t1.上报人名称 上报人,t1.事件类型,t1.事件内容,t1.事发地址 上报地址,t4.处理部门,t4.处理人 from  [巡检维修事件表] t1
                                  left join [工单流程状态表]  t2
                                  on t1.事件编号 = t2.事件编号  and  t2.是否结束<>2
                                  left join  [工单历史操作记录表] t3
                                  on t2.工单编号 = t3.工单编号
                                  left join
                                  (select 工单编号,处理部门,维修人员 处理人 from [巡检维修工单表]
                                   union all 
                                   select 工单编号,处理部门,维修人员 处理人 from [一般维修工单表])t4
                                   on t3.工单编号 = t4.工单编号
                                 where  1=1 ", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                strSql += string.Format(" and t1.上报时间>='{0}' and t1.上报时间<='{1}'", SqlEscape(dateFrom), SqlEscape(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(dept))
            {
                strSql += string.Format(" and t4.处理部门='{0}'", SqlEscape(dept));
            }
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                errMsg = "没有获取到调度信息";
                return result;
            }
            string json = ConvertToJson.ToJson(dataTable);
            result.Add(json);
            return result;
        }


        /// <summary>
        /// 获取某一维修人的无效工单数量
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        public int getTotalInvalidCase(string userName, string dateFrom, string dateTo, out string err)
        {
            // Flags each paired case 1 when its validity is exactly '无效' and sums the flags for
            // the named handler. This differs from the summary query, which counts anything other
            // than '有效'. The 现场处理 side is a left join here, so cases that reached 到场 but have no
            // on-site step are still counted.
            int result = 0;
            string sql = @"select  case when caseTable.工单有效性 ='无效' then 1 else 0 end as 工单有效性
            ,x2.名称  from(select t1.*  from
		            (
			            select 案件编号,承办人ID,承办时间 as 分派时间,办结时间 as 接单时间
			            from 
			            LANDFLOWGLOB glob
			            join 工单流程状态表 caseState on glob.案件编号 = caseState.工单编号
			            left join FLOWNODE node on glob.活动ID = node.活动ID
			            where node.节点名称 = '到场'
                      and  {0}
		            ) t1 
		            left join
		            (
			            select 案件编号,承办人ID,承办时间,办结时间
				            from 
				            LANDFLOWGLOB glob left join FLOWNODE node on glob.活动ID = node.活动ID
				            where node.节点名称 = '现场处理'
		            ) t2 on t1.案件编号 = t2.案件编号  and t1.承办人ID = t2.承办人ID )x1
		            
		    left join (
                          select distinct groups.名称 机构,users.名称 ,users.用户ID   from  [FLOW_GROUPS] groups , [FLOW_USER_ROLE] role   
                                        , [FLOW_USERS] users  
                                          where   groups.类型=1 and groups.机构ID = role.机构ID and role.用户ID = users.用户ID
                          ) x2
                          on x1.承办人ID = x2.用户ID
		    
             left join 工单流程状态表 t3 
             on x1.案件编号 = t3.工单编号
            left join 巡检维修事件表 t4 
            on t3.事件编号 = t4.事件编号 
            left  join ( select distinct 工单编号,工单有效性 from 巡检维修工单表 
				union all
			select distinct 工单编号,工单有效性 from 一般维修工单表 )  caseTable
			on x1.案件编号 = caseTable.工单编号 where 1=1   ";
            DataTable dataTable;
            // The date condition is built as in the other staff queries, and a bad dateTo throws
            // out of this method because nothing here catches it.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dt = Convert.ToDateTime(dateTo);
                dt = dt.AddDays(1);
                string s = string.Format(@" 承办时间 >= '{0}' and 承办时间 < '{1}' ", SqlEscape(dateFrom.ToString()), dt.ToString());
                sql = string.Format(sql, s);
            }
            else
            {
                sql = string.Format(sql, "1=1");
            }
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += string.Format(" and x2.名称 ='{0}' ", SqlEscape(userName));
            }
            // The filtered rows are wrapped in an outer query so the database returns a single
            // summed row.
            sql = string.Format("select sum(y1.工单有效性) 无效工单 from({0})y1", sql);
            dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                return result;
            }
            // SUM over no matching rows returns NULL, which is mapped to 0 here, the same as when
            // no table comes back.
            result = dataTable.Rows[0]["无效工单"] == DBNull.Value ? 0 : Convert.ToInt32(dataTable.Rows[0]["无效工单"]);
            return result;
        }
    }
}
