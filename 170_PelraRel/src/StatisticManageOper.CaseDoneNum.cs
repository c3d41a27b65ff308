/*
 * Builds three statistics reports and one lookup list for the work-order system by assembling SQL
 * text, running it through DatabaseHelper.Instance and mapping the result rows into model lists.
 * Each public method first sets its out status to "0000"; its own failure paths set "1003" when a
 * query yields nothing or reports an error, and in the case-done report "1004" for a bad period
 * flag or a missing group. The pipe-material and case-done reports add a final totals row, summed
 * while the data rows are mapped. Caller strings this file puts inside quoted SQL literals have
 * their single quotes doubled, and caller strings used as column names are checked character by
 * character first.
 */
using CityWorkFlow.Module;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PelraRel
{
    public partial class StatisticManageOper
    {
        #region 供水管道维修统计
        /// <summary>
        /// Totals the fittings replaced (by count) and the pipe laid (by length and material) for
        /// each pipe caliber, across the maintenance step of the chosen flows. It runs three
        /// queries in order: flow configuration, then the distinct calibers, then the combined
        /// report. The list it returns ends with a "合计" row that holds the column sums.
        /// </summary>
        public List<PipeMaintenanceMaterialInfo> GetPipeMaintenanceMaterialInfo(string direction, string sortFields, string year, string month, string dateFrom, string dateTo, string timeInfo, string flowName, string depart, string person, string eventSource, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string ssql = "";
            string strSql = "";
            string ss = "";
            List<PipeMaintenanceMaterialInfo> infoList = new List<PipeMaintenanceMaterialInfo>();

            // With no flow name, all three maintenance flows are searched. Otherwise only the
            // named flow is searched, with its quotes doubled so that it stays one SQL literal.
            if (string.IsNullOrWhiteSpace(flowName))
            {
                ssql = "'供水管道维修流程','爆管处理流程','原水管道维修流程'";
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                ssql = "'" + flowName.Replace("'", "''") + "'";
            }
            //获取对应流程名称和管道维修时的节点名称，根据这两个条件去管道维修过程表查相关数据
            strSql = string.Format(@"select t1.事件主表,t2.流程名称,t2.节点名称,t2.表名
                                  from 工单事件流程配置表 t
                                  join 工单事件配置表 t1 on t.业务类型 = t1.业务类型 and t.事件名称 = t1.事件名称
                                  join 工单流程节点配置表 t2 on t.流程名称 = t2.流程名称
                                  where 1=1 and t.流程名称 in ({0}) and(t2.节点名称 = '维修' or t2.节点名称 = '维修处理')", ssql);
            // Each row found gives a flow's main event table (事件主表) and the process table (表名) of
            // its '维修' or '维修处理' node. Later steps build one union branch per row.
            DataTable dtAlarmFlows = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (!(dtAlarmFlows != null && errMsg == "" && dtAlarmFlows.Rows.Count >= 1))
            {
                // A query error, a null table and zero configured rows all end here, with status
                // "1003" and an empty list.
                statusCode = "1003";
                errMsg += errMsg;
                return infoList;
            }
            strSql = @" select 换哈夫节口径 口径 from {0} where 1=1 {1}
                         union  select 换快速接头口径 口径 from {0} where 1=1 {1}
                         union select 换管口径 口径 from {0} where 1=1 {1}";
            // The condition text for the caliber query is built without an event source, so a
            // caliber can be listed even when the event-source filter removes all of its detail
            // rows. In that case its count and length columns come back empty.
            string ssql1 = GetQueryConditionSql("", year, month, dateFrom, dateTo, timeInfo, flowName, depart, person, "", out statusCode, out errMsg);
            // The template is formatted in place, and the next branch with fresh {0}/{1}
            // placeholders is appended only when another table follows. With two tables the result
            // is six selects joined by union, each filled with its own table name and the shared
            // conditions.
            for (int k = 0; k < dtAlarmFlows.Rows.Count; k++)
            {
                DataRow row1 = dtAlarmFlows.Rows[k];
                strSql = string.Format(strSql, row1["表名"].ToString(), ssql1);
                if (k + 1 >= dtAlarmFlows.Rows.Count) break;
                strSql += @" union select 换哈夫节口径 口径 from {0} where 1=1 {1} 
                             union  select 换快速接头口径 口径 from {0} where 1=1 {1}
                             union select 换管口径 口径 from {0} where 1=1 {1}";
            }
            //过滤空管径
            //口径过滤
            string ssql2 = string.Format("select * from ({0})T where 1=1  and 口径 is not null and 口径!= 0", strSql);

            DataTable dtInfo1 = DatabaseHelper.Instance.ExecuteDataTable(ssql2, out errMsg);
            // With no calibers there is nothing to report. The method returns an empty list,
            // without even a totals row.
            if (!(dtInfo1 != null && errMsg == "" && dtInfo1.Rows.Count >= 1))
            {
                statusCode = "1003";
                errMsg += errMsg;
                return infoList;
            }
            string koujinStr = "";
            // Quotes every caliber and separates them with commas, for use in the IN lists below.
            // For example, calibers 100 and 200 become '100','200'.
            for (int i = 0; i < dtInfo1.Rows.Count; i++)
            {
                DataRow dataRow = dtInfo1.Rows[i];
                koujinStr += "'" + dataRow["口径"].ToString() + "'";
                if (i + 1 >= dtInfo1.Rows.Count) break;
                koujinStr += ",";
            }
            ssql = @"select 事件来源,到场时间,维修部门,维修人员,
                        换管材料,换管长度,换哈夫节口径,换快速接头口径 ,换快速接头个数,换哈夫节个数 ,换管口径";
            // Builds one detail select per configured table. It joins the main event table to the
            // status table on 事件编号, and the process table on 工单编号. Branches are combined with
            // union all, so identical repair rows from different tables are all counted.
            for (int k = 0; k < dtAlarmFlows.Rows.Count; k++)
            {
                DataRow row1 = dtAlarmFlows.Rows[k];
                ssql += @" from {0} t join 工单流程状态表 t1 on t.事件编号=t1.事件编号
                              join {1} t2 on t1.工单编号=t2.工单编号 where 1=1";
                // Earlier branches have no placeholders left, so this Format call fills only the
                // ones appended in this pass.
                ssql = string.Format(ssql, row1["事件主表"].ToString(), row1["表名"].ToString());
                // The condition text returned by this call replaces ssql. Its out values overwrite
                // statusCode and errMsg from the earlier steps.
                ssql = GetQueryConditionSql(ssql, year, month, dateFrom, dateTo, timeInfo, flowName, depart, person, eventSource, out statusCode, out errMsg);
                if (k + 1 >= dtAlarmFlows.Rows.Count) break;
                ssql += @" union all select 事件来源,到场时间,维修部门,维修人员,
                        换管材料,换管长度,换哈夫节口径,换快速接头口径 ,换快速接头个数,换哈夫节个数 ,换管口径";
            }
            //按口径汇总数据
            //换哈夫节总量
            string sql1 = string.Format("select 换哈夫节口径 口径,sum(换哈夫节个数)换哈夫节个数 from ({0})T where 1=1 and 换哈夫节口径 in ({1}) group by 换哈夫节口径", ssql, koujinStr);
            //换快速接头总量
            string sql2 = string.Format("select 换快速接头口径 口径,sum(换快速接头个数)换快速接头个数 from ({0})T  where 1=1 and 换快速接头口径 in ({1}) group by 换快速接头口径", ssql, koujinStr);
            //使用管道材料
            string sql3 = string.Format("select 换管口径 口径,sum(换管长度)换管长度1 from ({0})T  where 1=1 and 换管材料 ='铸铁' and 换管口径 in ({1}) group by 换管口径", ssql, koujinStr);
            // Length columns 换管长度1 to 换管长度5 stand for the materials 铸铁, PE, UPVC, 钢管 and 未确定, in
            // that order. Pipe of any other material is not summed in any column.
            string sql4 = string.Format("select 换管口径 口径,sum(换管长度)换管长度2 from ({0})T  where 1=1 and 换管材料 ='PE' and 换管口径 in ({1}) group by 换管口径", ssql, koujinStr);
            string sql5 = string.Format("select 换管口径 口径,sum(换管长度)换管长度3 from ({0})T  where 1=1 and 换管材料 ='UPVC' and 换管口径 in ({1}) group by 换管口径", ssql, koujinStr);
            string sql6 = string.Format("select 换管口径 口径,sum(换管长度)换管长度4 from ({0})T  where 1=1 and 换管材料 ='钢管' and 换管口径 in ({1}) group by 换管口径", ssql, koujinStr);
            string sql7 = string.Format("select 换管口径 口径,sum(换管长度)换管长度5 from ({0})T  where 1=1 and 换管材料 ='未确定' and 换管口径 in ({1}) group by 换管口径", ssql, koujinStr);
            //整合sql
            ssql = string.Format(@"select t.口径,换哈夫节个数,换快速接头个数,换管长度1,换管长度2,换管长度3,换管长度4,换管长度5 from ({0})t
                                      left join ({1})t1 on t.口径=t1.口径
                                      left join ({2})t2 on t.口径=t2.口径
                                      left join ({3})t3 on t.口径=t3.口径
                                      left join ({4})t4 on t.口径=t4.口径
                                      left join ({5})t5 on t.口径=t5.口径
                                      left join ({6})t6 on t.口径=t6.口径
                                      left join ({7})t7 on t.口径=t7.口径", ssql2, sql1, sql2, sql3, sql4, sql5, sql6, sql7);
            // Each aggregate is left-joined to the caliber list on 口径. Every caliber therefore
            // yields exactly one row, and a caliber with no matching repairs gets empty columns
            // instead of being dropped.
            DataTable dtInfo2 = DatabaseHelper.Instance.ExecuteDataTable(ssql, out errMsg);
            if (!(dtInfo2 != null && errMsg == "" && dtInfo2.Rows.Count >= 1))
            {
                statusCode = "1003";
                errMsg += errMsg;
                return infoList;
            }
            // Gathers the column sums while the rows are mapped, and is added last under the label
            // "合计".
            PipeMaintenanceMaterialInfo info_last = new PipeMaintenanceMaterialInfo();

            foreach (DataRow dataRow in dtInfo2.Rows)
            {
                // When a row throws, its message is appended to errMsg and the row is left out of
                // the list. The loop then goes on with the next row.
                try
                {
                    PipeMaintenanceMaterialInfo info = new PipeMaintenanceMaterialInfo();
                    info.口径 = dataRow["口径"].ToString();
                    info.换哈夫节个数 = DBTool.ToInt(dataRow["换哈夫节个数"].ToString());
                    info.换快速接头个数 = DBTool.ToInt(dataRow["换快速接头个数"].ToString());
                    info.换管长度1 = DBTool.ToDouble(dataRow["换管长度1"].ToString());
                    info.换管长度2 = DBTool.ToDouble(dataRow["换管长度2"].ToString());
                    info.换管长度3 = DBTool.ToDouble(dataRow["换管长度3"].ToString());
                    info.换管长度4 = DBTool.ToDouble(dataRow["换管长度4"].ToString());
                    info.换管长度5 = DBTool.ToDouble(dataRow["换管长度5"].ToString());
                    //合计行数据
                    info_last.换哈夫节个数 += DBTool.ToInt(dataRow["换哈夫节个数"].ToString());
                    info_last.换快速接头个数 += DBTool.ToInt(dataRow["换快速接头个数"].ToString());
                    info_last.换管长度1 += DBTool.ToDouble(dataRow["换管长度1"].ToString());
                    info_last.换管长度2 += DBTool.ToDouble(dataRow["换管长度2"].ToString());
                    info_last.换管长度3 += DBTool.ToDouble(dataRow["换管长度3"].ToString());
                    info_last.换管长度4 += DBTool.ToDouble(dataRow["换管长度4"].ToString());
                    info_last.换管长度5 += DBTool.ToDouble(dataRow["换管长度5"].ToString());
                    infoList.Add(info);
                }
                catch (Exception e)
                {
                    errMsg += e.Message;
                }
            }
            info_last.口径 = "合计";
            infoList.Add(info_last);
            return infoList;
        }
        #endregion
        #region 巡检维修完成数统计
        /// <summary>
        /// 巡检维修完成数统计
        /// </summary>
        /// <param name="swTime">年月标识符:2016</param>
        /// <param name="dateFrom">开始时间:"2016-01-01"</param>
        /// <param name="dateTo">截止时间:"2016-01-30"</param>
        /// <param name="flag">查询类型标识符：“1”日；“2”月；“0”年</param>
        /// <param name="strStatusCode">状态码</param>
        /// <param name="strErrMsg">错误信息</param>
        /// <returns></returns>
        public List<CaseDoneNumModel> GetCaseDoneNumStatisticInfo(string swTime, string dateFrom, string dateTo, string flag, string timeType, string deptType, out String strStatusCode, out String strErrMsg)
        {
            // Counts finished inspection and repair work per person, by category, for one day
            // range, year or month. It returns one row per staff member of the 管网管理所 group,
            // followed by a "总数" totals row. It returns null when the flag or the group is
            // invalid, and an empty list when the query returns nothing.
            strStatusCode = "0000";
            strErrMsg = "";
            List<CaseDoneNumModel> lst = new List<CaseDoneNumModel>();
            string pmsSql = string.Empty;
            // The dictionary value is the day of the month on which a statistics period starts. If
            // it is missing, day 22 is used.
            string strDateTag = WorkFlowSupport.getDataDictValue("查询统计起始日");
            string timeInfo = "";
            string deptInfo = "";
            if (string.IsNullOrWhiteSpace(strDateTag))
            {
                strDateTag = "22";
            }
            // In day mode the caller's dates are widened to cover the first and last day in full.
            if (flag == "1")//日
            {
                dateFrom = dateFrom.Trim() + " 00:00:00";
                dateTo = dateTo.Trim() + " 23:59:59";
            }
            else if (flag == "0")  //年
            {
                // With a start day above 15, the year starts on that day of the previous December.
                // For example, swTime "2016" and day 22 give 2015-12-22 to 2016-12-22. With day 15
                // or less it starts in January of the same year, so day 10 gives 2016-01-10 to
                // 2017-01-10.
                dateFrom = (DBTool.ToInt(strDateTag) > 15) ? DBTool.ToDateString(Convert.ToDateTime(swTime + "-12-" + strDateTag).AddYears(-1), "yyy-MM-dd") : swTime + "-01-" + strDateTag;
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1));
            }
            else if (flag == "2") //月
            {
                // Here swTime must already hold year and month, because only "-day" is appended to
                // it. For example, "2016-03" with day 22 gives 2016-02-22 to 2016-03-22. With day
                // 10 the period is 2016-03-10 to 2016-04-10.
                dateFrom = (DBTool.ToInt(strDateTag) > 15) ? DBTool.ToDateString(Convert.ToDateTime(swTime + "-" + strDateTag).AddMonths(-1), "yyy-MM-dd") : swTime + "-" + strDateTag;
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1));
            }
            else
            {
                // Any flag other than "0", "1" or "2" stops the method here and returns null, not
                // an empty list.
                strStatusCode = "1004";
                strErrMsg = "EX1004 : 参数传输有误！";
                return null;
            }
            // timeType is used as a column name of the inner t1 projections. If it is blank or
            // holds anything other than letters and digits, no time condition is added and records
            // from all dates are counted.
            if(!string.IsNullOrWhiteSpace(timeType) && timeType.All(char.IsLetterOrDigit))
            {
                timeInfo = string.Format(" and t1.{0} between '{1}' and '{2}'", timeType, (dateFrom ?? "").Replace("'", "''"), (dateTo ?? "").Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(deptType))
            {
                deptInfo = string.Format(" and t3.名称 = '{0}'", deptType.Replace("'", "''"));
            }
            #region 获取维修人员信息
            // Looks up the code of the 管网管理所 group of type 1. The staff list below then matches
            // every group whose code contains it.
            pmsSql = string.Format("select 编码 from FLOW_GROUPS where 名称='管网管理所' and 类型=1");
            string sCode = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(pmsSql));
            if (string.IsNullOrWhiteSpace(sCode))
            {
                strStatusCode = "1004";
                strErrMsg = "EX1004 : 无维修人员！";
                return null;
            }
            #endregion

            #region 获取处理人员信息
            // Subquery A lists the users of the matched groups, optionally limited to the
            // department deptType. Each further left join adds per-person counts from one process
            // table: B water quality, C water pressure, D meter moves, E locating, F valves split
            // by caliber 80, J hydrant and valve-well equipment, H pipe repairs. All of them join
            // on department and person name, except E, which joins on person name alone. The time
            // condition {2} is added to all seven, and each of their t1 projections has 到场时间, 处理时间
            // and 部门调度时间. The finished-state test (是否结束 1 or 2) sits in the ON clause of a left
            // join, so it does not remove any process rows.
            pmsSql = string.Format(@" select distinct A.*,B.水质,B.水质正常处理,B.水质用户自理,B.水质转报,C.水压,C.水压正常处理,C.水压转报,C.水压用户自理,D.移表,E.漏点定位,E.管线定位,F.大口径,F.小口径正常,F.小口径自理,F.小口径查不漏,F.小口径转报,J.阀门井,J.消防栓,H.正常处理,H.用户自理,H.转报其他部门,H.查不漏,H.总维修 from (select distinct t1.名称 ,t1.用户ID,t3.名称 as 机构名称 from dbo.FLOW_USERS  t1 
                                left join  dbo.FLOW_USER_ROLE t2 on t2.用户ID=t1.用户ID
                                left join dbo.FLOW_GROUPS t3 on t3.机构ID=t2.机构ID
                                where t3.编码 like '%{0}%' {1}) A
                                left join ( select 处理人员,处理部门 ,COUNT(*) as 水质,SUM(正常处理) as 水质正常处理,SUM(用户自理) as 水质用户自理,SUM(转报其他部门) as 水质转报 from(select t1.* , case when t1.到场结果='正常处理' then 1 else 0 end as 正常处理,case when t1.到场结果='用户自理' then 1 else 0 end as 用户自理,case when t1.到场结果='转报其他部门' then 1 else 0 end as 转报其他部门 from (select t1.工单编号,t1.处理部门,t1.处理人员,t1.到场时间,t1.处理时间,t1.到场结果,t2.部门调度时间  from 水质水压处理过程表 t1 
                                left join 巡检维修调度审核表 t2 on t2.工单编号=t1.工单编号
                                left join 工单流程状态表 t3 on t3.工单编号 = t1.工单编号 and (t3.是否结束 =1 or t3.是否结束 =2) ) t1
                                where 1=1 {2})T
                                where 处理人员 is not null and  处理人员<> '' group by 处理人员,处理部门) B on B.处理部门=A.机构名称 and B.处理人员=A.名称
                                left join (select 处理人员,处理部门 ,COUNT(*) as 水压 ,SUM(正常处理) as 水压正常处理,SUM(用户自理) as 水压用户自理,SUM(转报其他部门) as 水压转报 from(select t1.* , case when t1.到场结果='正常处理' then 1 else 0 end as 正常处理,case when t1.到场结果='用户自理' then 1 else 0 end as 用户自理,case when t1.到场结果='转报其他部门' then 1 else 0 end as 转报其他部门 from (select t1.工单编号,t1.处理部门,t1.处理人员,t1.到场时间,t1.处理时间,t1.到场结果,t2.部门调度时间 from 水压处理过程表 t1 
                                left join 巡检维修调度审核表 t2 on t2.工单编号=t1.工单编号 
                                left join 工单流程状态表 t3 on t3.工单编号 = t1.工单编号 and (t3.是否结束 =1 or t3.是否结束 =2))t1
                                where 1=1 {2})T
                                where 处理人员 is not null and  处理人员<> '' group by 处理人员,处理部门)C on C.处理部门=A.机构名称 and C.处理人员=A.名称
                                left join (select 处理部门 ,处理人员,COUNT(*) as 移表 from(select t1.* from(select t1.工单编号,t1.维修部门 as 处理部门,t1.维修人员 as 处理人员,t1.到场时间,t1.移表时间 as 处理时间,t2.部门调度时间  from 移表过程表 t1 
                                left join 巡检维修调度审核表 t2 on t2.工单编号=t1.工单编号
                                left join 工单流程状态表 t3 on t3.工单编号 = t1.工单编号 and (t3.是否结束 =1 or t3.是否结束 =2)) t1 
                                where 1=1 {2})T
                                where 处理人员 is not null and  处理人员<> '' group by 处理人员,处理部门)D on D.处理部门=A.机构名称 and D.处理人员=A.名称
                                left join ( select COUNT(*) as 定位总数,SUM(管线定位) as 管线定位,SUM(漏点定位) as 漏点定位,处理人员 from( select t1.* ,case when t1.事件内容 = '管线定位' then 1 else 0 end as 管线定位,case when t1.事件内容 = '漏点定位' then 1 else 0 end as 漏点定位  from ( select t1.工单编号,t1.调度时间 as 部门调度时间,t1.到场时间,t1.处理时间,t1.定位人 as 处理人员,t3.事件编号 ,t3.事件内容 from  定位事件 t1 
                                  left join 工单流程状态表 t2 on t2.工单编号 = t1.工单编号 and (t2.是否结束 =1 or t2.是否结束 =2)
                                  left join 定位事件 t3 on t3.事件编号=t2.事件编号
                                  where t1.工单编号 is not null and (t1.是否删除 is null or t1.是否删除 <> 1) and (t1.定位人 is not null or t1.定位人<>'')) t1
                                  where 1=1 {2}) T group by 处理人员) E on E.处理人员=A.名称
                                left join ( select 处理部门 ,处理人员,COUNT(*) as 总口径 ,SUM(小口径正常) as 小口径正常,SUM(小口径自理) as 小口径自理,SUM(小口径查不漏) as 小口径查不漏,SUM(小口径转报) as 小口径转报,SUM(大口径) as 大口径 
                                    from(select t1.*,CASE WHEN (t1.阀门口径<80 and t1.到场结果 = '用户自理') then 1 else 0 end as 小口径自理,CASE WHEN (t1.阀门口径<80 and t1.到场结果 = '正常处理') then 1 else 0 end as 小口径正常,
                                    CASE WHEN (t1.阀门口径<80 and t1.到场结果 = '查不漏') then 1 else 0 end as 小口径查不漏,CASE WHEN (t1.阀门口径<80 and t1.到场结果 = '转报其他部门') then 1 else 0 end as 小口径转报,
                                    case when t1.阀门口径 >=80 then 1 else 0 end as 大口径 
                                    from(select t1.工单编号,t1.处理部门,t1.处理人员,t1.到场结果,t1.到场时间,t1.维修时间 as 处理时间,t2.部门调度时间,t1.阀门口径  from 阀门维修过程表 t1 
                                   left join 巡检维修调度审核表 t2 on t2.工单编号=t1.工单编号
                                    left join 工单流程状态表 t3 on t3.工单编号 = t1.工单编号 and (t3.是否结束 =1 or t3.是否结束 =2)) t1 
                                  where 1=1 {2})T
                                  where 处理人员 is not null and  处理人员<> '' group by 处理人员,处理部门)F on F.处理部门=A.机构名称 and F.处理人员=A.名称
                                left join(select 处理部门 ,处理人员,COUNT(*) as 其他总,SUM(阀门井) as 阀门井,SUM(消防栓) as 消防栓 from(select t1.*,case when t1.事件名称 ='阀门井问题' then 1 else 0 end as 阀门井,case when t1.事件名称='消防栓问题' then 1 else 0 end as 消防栓  from(select t1.工单编号,t1.处理部门,t1.处理人员,t1.到场时间,t1.维修时间 as 处理时间,t2.部门调度时间 ,t3.事件名称 from 一般设备维修过程表 t1 
                                   left join 巡检维修调度审核表 t2 on t2.工单编号=t1.工单编号
                                   left join 工单流程状态表 t3 on t3.工单编号=t1.工单编号 and (t3.是否结束 =1 or t3.是否结束 =2)) t1 
                                  where 1=1 {2})T
                                  where 处理人员 is not null and  处理人员<> '' group by 处理人员,处理部门)J on J.处理部门=A.机构名称 and J.处理人员=A.名称
                                left join (select 处理部门 ,处理人员,COUNT(*) as 总维修,SUM(正常处理) as 正常处理,SUM(用户自理) as 用户自理,SUM(转报其他部门) as 转报其他部门,SUM(查不漏) as 查不漏 from(select t1.*,case when t1.到场结果 ='正常处理' then 1 else 0 end as 正常处理,case when t1.到场结果='用户自理' then 1 else 0 end as 用户自理,case when t1.到场结果 ='转报其他部门' then 1 else 0 end as 转报其他部门,
                                case when t1.到场结果 ='查不漏' then 1 else 0 end as 查不漏  from(select t1.工单编号,t1.到场人部门 as 处理部门,t1.到场人姓名 as 处理人员,t1.到场时间,t1.维修时间 as 处理时间,t2.部门调度时间 ,t1.到场结果 from 供水管道维修过程表 t1 
                                   left join 巡检维修调度审核表 t2 on t2.工单编号=t1.工单编号
                                   left join 工单流程状态表 t3 on t3.工单编号=t1.工单编号 and  (t3.是否结束 =1 or t3.是否结束 =2)) t1 
                                  where 1=1 {2} )T
                                  where 处理人员 is not null and  处理人员<> '' group by 处理人员,处理部门 )H on H.处理部门=A.机构名称 and H.处理人员 =A.名称", sCode,deptInfo,timeInfo);
            DataTable dtCode = DatabaseHelper.Instance.ExecuteDataTable(pmsSql);
            // An empty result returns an empty list with status "1003". The null return above is
            // kept for parameter and group errors.
            if (dtCode == null || dtCode.Rows.Count < 1)
            {
                strStatusCode = "1003";
                strErrMsg = "未查询到相关数据！";
                return lst;
            }
            #endregion
            #region 统计维修人员信息
            // Built up alongside the per-person rows and added at the end of the list.
            CaseDoneNumModel allNum = new CaseDoneNumModel();
            allNum.名称 = "总数";
            foreach (DataRow row in dtCode.Rows)
            {
                CaseDoneNumModel mode = new CaseDoneNumModel();
                mode.名称 = DBTool.ToString(row["名称"]);
                mode.大口径 = DBTool.ToInt(row["大口径"]);
                allNum.大口径 += DBTool.ToInt(mode.大口径);
                mode.小口径正常 = DBTool.ToInt(row["小口径正常"]);
                allNum.小口径正常 += DBTool.ToInt(mode.小口径正常);
                mode.小口径自理 = DBTool.ToInt(row["小口径自理"]);
                allNum.小口径自理 += DBTool.ToInt(mode.小口径自理);
                mode.小口径查不漏 = DBTool.ToInt(row["小口径查不漏"]);
                allNum.小口径查不漏 += DBTool.ToInt(mode.小口径查不漏);
                mode.小口径转报 = DBTool.ToInt(row["小口径转报"]);
                allNum.小口径转报 += DBTool.ToInt(mode.小口径转报);
                // The person's pipe-repair count (总维修) is stored in 总管段.
                mode.总管段 = DBTool.ToInt(row["总维修"]);
                allNum.总管段 += DBTool.ToInt(mode.总管段);
                mode.查不漏 = DBTool.ToInt(row["查不漏"]);
                allNum.查不漏 += DBTool.ToInt(mode.查不漏);
                mode.正常处理 = DBTool.ToInt(row["正常处理"]);
                allNum.正常处理 += DBTool.ToInt(mode.正常处理);
                mode.水压 = DBTool.ToInt(row["水压"]);
                allNum.水压 += DBTool.ToInt(mode.水压);
                mode.水压正常处理 = DBTool.ToInt(row["水压正常处理"]);
                allNum.水压正常处理 += DBTool.ToInt(mode.水压正常处理);
                mode.水压用户自理 = DBTool.ToInt(row["水压用户自理"]);
                allNum.水压用户自理 += DBTool.ToInt(mode.水压用户自理);
                mode.水压转报 = DBTool.ToInt(row["水压转报"]);
                allNum.水压转报 += DBTool.ToInt(mode.水压转报);
                mode.水质 = DBTool.ToInt(row["水质"]);
                allNum.水质 += DBTool.ToInt(mode.水质);
                mode.水质正常处理 = DBTool.ToInt(row["水质正常处理"]);
                allNum.水质正常处理 += DBTool.ToInt(mode.水质正常处理);
                mode.水质用户自理 = DBTool.ToInt(row["水质用户自理"]);
                allNum.水质用户自理 += DBTool.ToInt(mode.水质用户自理);
                mode.水质转报 = DBTool.ToInt(row["水质转报"]);
                allNum.水质转报 += DBTool.ToInt(mode.水质转报);
                mode.消防栓 = DBTool.ToInt(row["消防栓"]);
                allNum.消防栓 += DBTool.ToInt(mode.消防栓);
                mode.漏点定位 = DBTool.ToInt(row["漏点定位"]);
                allNum.漏点定位 += DBTool.ToInt(mode.漏点定位);
                mode.用户自理 = DBTool.ToInt(row["用户自理"]);
                allNum.用户自理 += DBTool.ToInt(mode.用户自理);
                mode.移表 = DBTool.ToInt(row["移表"]);
                allNum.移表 += DBTool.ToInt(mode.移表);
                mode.管线定位 = DBTool.ToInt(row["管线定位"]);
                allNum.管线定位 += DBTool.ToInt(mode.管线定位);
                mode.转报其他部门 = DBTool.ToInt(row["转报其他部门"]);
                allNum.转报其他部门 += DBTool.ToInt(mode.转报其他部门);
                mode.阀门井 = DBTool.ToInt(row["阀门井"]);
                allNum.阀门井 += DBTool.ToInt(mode.阀门井);
                // 总计 adds the outcome and sub-category counts, but leaves out the whole counts 水质,
                // 水压 and 总管段, so no record is counted twice. For example, 水质 3 (2 正常处理, 1 用户自理)
                // plus 大口径 1 gives 总计 4. A quality record with any other arrival result counts
                // toward 水质 but not toward 总计.
                mode.总计 = DBTool.ToInt(mode.大口径) + DBTool.ToInt(mode.小口径正常) + DBTool.ToInt(mode.小口径自理) + DBTool.ToInt(mode.小口径查不漏)
                            + DBTool.ToInt(mode.小口径转报) + DBTool.ToInt(mode.查不漏) + DBTool.ToInt(mode.正常处理) + DBTool.ToInt(mode.水压正常处理) + DBTool.ToInt(mode.水压用户自理)
                            + DBTool.ToInt(mode.水压转报) + DBTool.ToInt(mode.水质正常处理) + DBTool.ToInt(mode.水质用户自理) + DBTool.ToInt(mode.水质转报) + DBTool.ToInt(mode.消防栓)
                            + DBTool.ToInt(mode.漏点定位) + DBTool.ToInt(mode.用户自理) + DBTool.ToInt(mode.移表) + DBTool.ToInt(mode.管线定位)
                            + DBTool.ToInt(mode.转报其他部门) + DBTool.ToInt(mode.阀门井);
                allNum.总计 += mode.总计;
                lst.Add(mode);
            }
            lst.Add(allNum);
            #endregion
            return lst;
        }
        #endregion
        //获取处理站点
        public List<string> GetstationList(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string ssql = "";
            List<string> infoList = new List<string>();
            string billTypes = "'阀门问题','阀门井问题','消防栓问题','管段漏水问题','爆管事件','水压问题','水质问题','移表任务'";
            string myStr = string.Format(@"select distinct 事件主表  from 工单事件配置表 
                                  where 1=1 and 事件名称 in ({0})", billTypes);
            DataTable tb = DatabaseHelper.Instance.ExecuteDataTable(myStr, out errMsg);
            if (!(tb != null && errMsg == "" && tb.Rows.Count >= 1))
            {
                statusCode = "1003";
                errMsg += errMsg;
                return infoList;
            }
            // Joins one select per table with union all. The outer select distinct then removes
            // stations that appear in more than one table. With tables A and B, the text becomes
            // "select distinct * from (select distinct 处理站点 from A union all select distinct 处理站点
            // from B)t".
            for (int i = 0; i < tb.Rows.Count; i++)
            {
                ssql += string.Format(@"select distinct 处理站点 from {0}", tb.Rows[i]["事件主表"].ToString());
                if (i + 1 < tb.Rows.Count)
                    ssql += " union all ";
            }
            ssql = string.Format("select distinct * from ({0})t", ssql);
            DataTable dtInfo1 = DatabaseHelper.Instance.ExecuteDataTable(ssql, out errMsg);
            // Only a null table counts as failure here. An empty result returns an empty list with
            // status "0000".
            if (dtInfo1 == null)
            {
                statusCode = "1003";
                return infoList;
            }
            foreach (DataRow dataRow in dtInfo1.Rows)
            {
                try
                {
                    // A NULL station becomes an empty string in the list, since DBNull.ToString
                    // returns "".
                    infoList.Add(dataRow["处理站点"].ToString());
                }
                catch (Exception e)
                {
                    errMsg += e.Message;
                }
            }
            return infoList;
        }
        #region 维修工单费用统计
        /// <summary>
        /// Returns one page of cost rows for repair cases, and the total row count of the unpaged
        /// query in totalNum. The base SQL and the filter handling come from GetCaseCostSql, whose
        /// out values overwrite the status set above.
        /// </summary>
        public List<CaseCostInfo> GetCaseCostListInfo(int pageSize, int pageIndex, string direction, string sortFields, string year, string month, string dateFrom, string dateTo, string timeInfo, string eventType, string eventState, string caseState, string station, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseCostInfo> infoList = new List<CaseCostInfo>();
            string strSql = GetCaseCostSql(year, month, dateFrom, dateTo, timeInfo, eventType, eventState, caseState, station, out statusCode, out errMsg);
            // The count is taken before paging is applied, so totalNum covers every matching row,
            // not just the current page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSql, ref errMsg);
            // Paging needs a positive size and index and a sort-field list that passes
            // IsSortFieldList. If any of these is missing, the whole unpaged result is returned.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields) && IsSortFieldList(sortFields))
            {
                // For pageSize 20 and pageIndex 3, iBegin is 41 and iEnd is 61. Descending order
                // is used only when direction is exactly "desc".
                int iBegin = pageSize * (pageIndex - 1) + 1;
                int iEnd = pageSize * (pageIndex) + 1;
                strSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, sortFields, iBegin, iEnd, direction == "desc");
            }

            DataTable dtInfo = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            // A query error or an empty page gives status "1003" and an empty list.
            if (!(dtInfo != null && errMsg == "" && dtInfo.Rows.Count >= 1))
            {
                statusCode = "1003";
                errMsg += errMsg;
                return infoList;
            }
            foreach (DataRow dataRow in dtInfo.Rows)
            {
                // When a row throws, its message is appended to errMsg and the row is left out of
                // the list.
                try
                {
                    CaseCostInfo info = new CaseCostInfo();

                    info.reportDate = DBTool.ToDateString(dataRow["上报时间"], "yyyy-MM-dd"); ;
                    info.eventNo = dataRow["事件编号"].ToString(); ;
                    info.caseNo = dataRow["工单编号"].ToString(); ;
                    info.station = dataRow["处理站点"].ToString(); ;
                    info.eventType = dataRow["事件类型"].ToString(); ;
                    info.eventAddress = dataRow["事发地址"].ToString();
                    info.userTel = dataRow["用户电话"].ToString(); ;
                    info.dealCodition = dataRow["更新状态"].ToString();
                    info.eventSource = dataRow["事件来源"].ToString();
                    info.caliber = dataRow["口径"].ToString();
                    info.dealMethod = dataRow["处理方式"].ToString();
                    info.dealReason = dataRow["造成原因"].ToString();
                    infoList.Add(info);
                }
                catch (Exception e)
                {
                    errMsg += e.Message;
                }
            }
            return infoList;
        }

        /// <summary>
        /// Accepts a comma-separated list whose items, once trimmed, are not empty and contain only
        /// letters, digits, '_' or '.'. For example, "t.上报时间, 事件编号" passes, since
        /// char.IsLetterOrDigit accepts CJK letters, while "事件编号 desc" fails on its inner space and
        /// "a," fails on its empty item.
        /// </summary>
        private static bool IsSortFieldList(string fields)
        {
            return fields.Split(',').All(f => f.Trim().Length > 0 && f.Trim().All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.'));
        }
        #endregion
    }
}
