/*
 * Builds SQL for maintenance and work-order statistics reports, runs it through
 * DatabaseHelper.Instance, and turns the resulting DataTable into model lists, a JSON string or an
 * Excel export. Each public method reports through out parameters: statusCode starts at "0000" and
 * becomes "1003" with an EX1003 message when the config lookup or a checked query fails, and null
 * is then returned. Caller-supplied strings placed inside quoted SQL literals go through
 * EscapeSqlValue first, and sort field lists go through QuoteSortFields before reaching the paging
 * helper. The two maintenance reports read table names from the config table, then stack per-area,
 * per-category count subqueries into one union query. The work-order reports start from the latest
 * flow status per event and the latest history record per work order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using System.Xml.Linq;
using Robot;
// DBTool is the Lawer's (the one DBTool; Robot holds none).
using DBTool = CityServer.Lawer.DBTool;

namespace MapgisCity_PatrolRepair_Lordazo
{
    /// <summary>
    ///  统计报表查询
    /// </summary>
    public partial class StatisticReportOper
    {

        /// <summary>
        /// 获取养护台账信息
        /// </summary>
        /// <param name="area"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ValveMaintaince> GetValveMaintainceInfo(string area, string bizName, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Every return path of this method leaves totalNum at 0. The status and message change
            // only on the two failure paths below.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            string strSql1 = String.Empty;
            List<ValveMaintaince> lstValveMaintaince = new List<ValveMaintaince>();
            //根据具体业务取相关的台账表，任务表，区域表的名称
            if (!string.IsNullOrWhiteSpace(bizName))
            {
                // If bizName is blank, strSql1 stays empty. Without a config row for this business,
                // an error status is returned.
                strSql1 = string.Format("select  * from  [设备养护配置表] where 1=1  and 业务名称='{0}' ", EscapeSqlValue(bizName));
            }
            // Only the first row of dtBiz is read, so if several config rows share this 业务名称,
            // whichever is returned first decides the ledger and task tables.
            DataTable dtBiz = DatabaseHelper.Instance.ExecuteDataTable(strSql1, ref errMsg);
            if (dtBiz == null || dtBiz.Rows.Count == 0)
            {
                statusCode = "1003";
                errMsg = "EX1003：获取台账信息失败";
                return null;
            }
            // These two names go into the count SQL as bare table names ({1} and {2} below), not
            // inside quotes, so they must be usable as table identifiers.
            string TableName = dtBiz.Rows[0]["设备台账表"].ToString(); //台账名称
            string PlanTableName = dtBiz.Rows[0]["设备任务表"].ToString(); //任务名称

            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Selects the level-1 areas (区域类型=1, IsExist=1) whose parent is a level-0 area of this
            // business. The same text is reused as the base query when a specific area list is
            // given.
            string strSqlArea = string.Format(" select * from  [设备养护区域表]   where 上级区域ID in (select ID from  [设备养护区域表] where 业务名称='{0}'   and 区域类型=0 ) and 区域类型=1 and  IsExist = 1", EscapeSqlValue(bizName));
            DataTable dtArea = DatabaseHelper.Instance.ExecuteDataTable(strSqlArea, ref errMsg);
            // If the area lookup set errMsg, dic stays empty and the method reaches the empty-list
            // return further down with status 0000, while errMsg keeps the lookup's message.
            if (string.IsNullOrWhiteSpace(errMsg))
            {
                if (!string.IsNullOrWhiteSpace(area))
                {

                    // Builds a quoted IN list. For area "A,B", areaCondition becomes "'A','B',",
                    // and the Trim(',') on the combined line removes the trailing comma to give
                    // "'A','B'".
                    string areaCondition = string.Empty;
                    for (int i = 0; i < area.Split(',').Length; i++)
                    {
                        areaCondition += string.Format("'{0}'", EscapeSqlValue(area.Split(',')[i])) + ",";
                    }

                    strSql1 = strSqlArea + string.Format(" and 区域名称 in ({0})", areaCondition.Trim(','));

                    // dic.Add throws ArgumentException if two returned rows share the same 区域名称.
                    DataTable dtArea1 = DatabaseHelper.Instance.ExecuteDataTable(strSql1, ref errMsg);
                    foreach (DataRow drArea in dtArea1.Rows)
                    {
                        // The value is the first entry of the 站点 field after outer commas are
                        // trimmed: ",S1,S2," becomes "S1", and an empty field gives "".
                        dic.Add(drArea["区域名称"].ToString(), drArea["站点"].ToString().Trim(',').Split(',')[0].ToString());
                    }
                }
                else
                {
                    // With no area filter, every active level-1 area of the business from the
                    // first query becomes a key.
                    foreach (DataRow drArea in dtArea.Rows)
                    {
                        dic.Add(drArea["区域名称"].ToString(), drArea["站点"].ToString().Trim(',').Split(',')[0].ToString());
                    }
                }
                
            }

            // allCnt is shared across all areas and categories so every derived-table alias (X…,
            // Y…) in the combined SQL is unique. With five categories, the first area uses X0–X3
            // and Y4, and the second uses X5–X8 and Y9.
            string strSqlAll = string.Empty;
            int allCnt = 0;
            foreach (KeyValuePair<string, string> item in dic)
            {
                // The first four labels match 事件内容 exactly, and 其他 covers every event whose
                // content is none of those four. The labels also prefix the result column names,
                // so the mapping loop below depends on this exact spelling.
                string[] arrs = { "井盖无法开启", "发散口丝扣打滑", "阀体漏气", "阀杆无法开启","其他" };

                string str1 = string.Empty;

                // Without both dates, str1 stays empty and the area is skipped.
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    for (int i = 0; i < arrs.Length; i++)
                    {
                        // Chooses the event filter inserted as {5}: an equality test for a named
                        // category, or a NOT IN over the other four labels for 其他.
                        string strShijian = arrs[i] != "其他" ? string.Format("事件内容='{0}'", arrs[i]) : string.Format("事件内容 not in('井盖无法开启', '发散口丝扣打滑', '阀体漏气', '阀杆无法开启')");

                        // Each category yields one row of six counts joined on 1=1. 上报数 counts
                        // events reported in the range. 关闭数 counts events marked 已处理 with 更新时间 in
                        // the range. 总数 and 期初数 both count events reported before dateFrom that
                        // were not 已处理, or were 已处理 only after dateTo. 计划数 and 完成数 (是否完成=1) count
                        // plans in {2} that start and end within the range. {0} prefixes every
                        // column with the category label.
                        strSql1 = string.Format(@"select *  from  (select COUNT(*) {0}上报数 from  {1} t1 ,事件隐患上报表  t2
                         where t1.GIS编号 = t2.GIS编号 and  t1.区域名称 ='{3}' and t2.事件状态 <> '无效' and {5}  and  上报时间 between '{6}' and '{7}') t3
                         left join                                                    
                        (select COUNT(*) {0}关闭数 from  {1} t1 ,事件隐患上报表  t2
                        where t1.GIS编号 = t2.GIS编号 and  t1.区域名称 ='{3}' and t2.事件状态 <> '无效' and {5} and 事件状态='已处理' and 更新时间 between '{6}' and '{7}') t4 on 1=1
                         left join 
                         (select COUNT(*) {0}总数 from  {1} t1 ,事件隐患上报表  t2
                          where t1.GIS编号 = t2.GIS编号 and  t1.区域名称 ='{3}' and t2.事件状态 <> '无效' and {5}  and 上报时间<'{6}' and ((事件状态!='已处理') or (事件状态='已处理' and 更新时间>'{7}'))) t5 on 1=1
                          left join 
                         (select COUNT(*) {0}期初数 from  {1} t1 ,事件隐患上报表  t2
                         where t1.GIS编号 = t2.GIS编号 and  t1.区域名称 ='{3}' and t2.事件状态 <> '无效' and {5}  and 上报时间<'{6}' and ((事件状态!='已处理')   or (事件状态='已处理' and 更新时间>'{7}'))) t6 on 1=1
                         left join
                         (select count(*) {0}计划数  from  {2} where 1=1  and 开始时间 >= '{6}' and 结束时间 <= '{7}' and 计划ID in(select ID from 阀门台账表 where 区域名称='{3}')) t7 on 1=1 
                        left join
                        (select count(*) {0}完成数  from  {2} where 1=1  and 开始时间 >= '{6}' and 结束时间 <= '{7}' and 是否完成=1 and 计划ID in(select ID from 阀门台账表 where 区域名称='{3}')) t8 on 1=1 ",
                            arrs[i], TableName, PlanTableName, EscapeSqlValue(item.Key), EscapeSqlValue(item.Value),strShijian, EscapeSqlValue(dateFrom), EscapeSqlValue(dateTo));
                        // The first category's query is the base, and the other four are
                        // left-joined onto it with on 1=1. For one area, str1 therefore yields a
                        // single wide row of 30 count columns.
                        if (i == 0)
                        {
                            str1 += strSql1;
                        }
                        else
                        {
                            str1 += "\n left join(" + strSql1 + ") X" + allCnt++ + " on 1=1";
                        }
                    }

                }
                // Wraps the area's row with its name as the 网格 column and appends a "union all"
                // separator, so the final query returns one row per area.
                if (!string.IsNullOrEmpty(str1))
                {
                    strSqlAll += string.Format("select '{0}' 网格,*  from (" + str1 + ") Y" + allCnt++ + "\n union all \n", EscapeSqlValue(item.Key));
                }
            }

            // If there are no areas, or dic is empty, strSqlAll stays empty and an empty list
            // is returned.
            if (string.IsNullOrEmpty(strSqlAll))
            {
                return lstValveMaintaince;
            }
            // Drops the final separator. With two areas the text ends "…Y9\n union all \n", and
            // cutting at the last "union all" leaves both selects joined only by the first
            // separator.
            strSqlAll = strSqlAll.Substring(0, strSqlAll.LastIndexOf("union all"));

            // Unlike the config lookup, this check also treats any non-empty errMsg as a failure.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSqlAll, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX1003：获取统计信息失败";
                return null;
            }
            foreach (DataRow dr in dt.Rows)
            {
                ValveMaintaince vm = new ValveMaintaince();
                vm.网格 = dr["网格"].ToString();
                // The plan counts never use the category filter, so all five categories carry the
                // same 计划数 and 完成数. The 其他 copies are the ones read here.
                vm.完成数 = DBTool.ToInt(dr["其他完成数"]);
                vm.计划数 = DBTool.ToInt( dr["其他计划数"]);
                vm.发散口丝扣打滑关闭数 = DBTool.ToInt(dr["发散口丝扣打滑关闭数"]);
                vm.发散口丝扣打滑期初数 = DBTool.ToInt(dr["发散口丝扣打滑期初数"]);
                vm.发散口丝扣打滑上报数 = DBTool.ToInt(dr["发散口丝扣打滑上报数"]);
                // 总数 is computed in code as 关闭数 + 期初数 + 上报数, e.g. 2 + 5 + 3 = 10. The SQL's own 总数
                // columns are not read.
                vm.发散口丝扣打滑总数 = vm.发散口丝扣打滑关闭数 + vm.发散口丝扣打滑期初数 + vm.发散口丝扣打滑上报数;

                vm.井盖无法开启关闭数 = DBTool.ToInt(dr["井盖无法开启关闭数"]);
                vm.井盖无法开启期初数 = DBTool.ToInt(dr["井盖无法开启期初数"]);
                vm.井盖无法开启上报数 = DBTool.ToInt(dr["井盖无法开启上报数"]);
                vm.井盖无法开启总数 = vm.井盖无法开启关闭数 + vm.井盖无法开启期初数 + vm.井盖无法开启上报数;

                vm.阀体漏气关闭数 = DBTool.ToInt(dr["阀体漏气关闭数"]);
                vm.阀体漏气期初数 = DBTool.ToInt(dr["阀体漏气期初数"]);
                vm.阀体漏气上报数 = DBTool.ToInt(dr["阀体漏气上报数"]);
                vm.阀体漏气总数 = vm.阀体漏气关闭数 + vm.阀体漏气期初数 + vm.阀体漏气上报数;


                vm.阀杆无法开启关闭数 = DBTool.ToInt(dr["阀杆无法开启关闭数"]);
                vm.阀杆无法开启期初数 = DBTool.ToInt(dr["阀杆无法开启期初数"]);
                vm.阀杆无法开启上报数 = DBTool.ToInt(dr["阀杆无法开启上报数"]);
                vm.阀杆无法开启总数 =  vm.阀杆无法开启关闭数 + vm.阀杆无法开启期初数 + vm.阀杆无法开启上报数;

                vm.其他关闭数 = DBTool.ToInt(dr["其他关闭数"]);
                vm.其他期初数 = DBTool.ToInt(dr["其他期初数"]);
                vm.其他上报数 = DBTool.ToInt(dr["其他上报数"]);
                vm.其他总数 = vm.其他关闭数 + vm.其他期初数 + vm.其他上报数;

                lstValveMaintaince.Add(vm);
            }

            return lstValveMaintaince;
        }

        /// <summary>
        /// 获取小区养护台账统计报表
        /// </summary>
        /// <param name="area"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CourtyardBizModel> GetCourtyardBizInfo(string area, string bizName, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Follows the same steps as GetValveMaintainceInfo, with three differences. Areas come
            // from every active row of the business with no level filter. A given area is matched
            // as one name, not a comma list. Plan counts are filtered by 所属站点 rather than by
            // ledger region.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            string strSql1 = String.Empty;
            List<CourtyardBizModel> lstCourtyardBiz = new List<CourtyardBizModel>();
            if (!string.IsNullOrWhiteSpace(bizName))
            {
                strSql1 = string.Format("select  * from  [设备养护配置表] where 1=1  and 业务名称='{0}' ", EscapeSqlValue(bizName));
            }
            // With a blank bizName, strSql1 is still empty at this call. A missing or empty config
            // result returns null with status 1003.
            DataTable dtBiz = DatabaseHelper.Instance.ExecuteDataTable(strSql1, ref errMsg);
            if (dtBiz == null || dtBiz.Rows.Count == 0)
            {
                statusCode = "1003";
                errMsg = "EX1003：获取台账信息失败";
                return null;
            }
            string TableName = dtBiz.Rows[0]["设备台账表"].ToString(); //台账名称
            string PlanTableName = dtBiz.Rows[0]["设备任务表"].ToString(); //任务名称

            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Unlike the valve report, this selects all active areas of the business regardless of
            // 区域类型.
            string strSqlArea = string.Format("select * from   [设备养护区域表] where 业务名称='{0}' and IsExist = 1", EscapeSqlValue(bizName));
            DataTable dtArea = DatabaseHelper.Instance.ExecuteDataTable(strSqlArea, ref errMsg);
            if (string.IsNullOrWhiteSpace(errMsg))
            {
                if (!string.IsNullOrWhiteSpace(area))
                {
                    // area is treated as a single name here, so a comma list would be looked up as
                    // one 区域名称.
                    strSql1 = strSqlArea + string.Format(" and 区域名称='{0}'", EscapeSqlValue(area));
                    DataTable dtArea1 = DatabaseHelper.Instance.ExecuteDataTable(strSql1, ref errMsg);
                    // The key is the caller's area text, not the database value. Rows[0] throws
                    // IndexOutOfRangeException when no active area has that name.
                    dic.Add(area, dtArea1.Rows[0]["站点"].ToString().Trim(',').Split(',')[0].ToString());
                }
                else
                {
                    foreach (DataRow drArea in dtArea.Rows)
                    {
                        // dic.Add throws ArgumentException if two active rows share a 区域名称.
                        dic.Add(drArea["区域名称"].ToString(), drArea["站点"].ToString().Trim(',').Split(',')[0].ToString());
                    }
                }
            }

            string strSqlAll = string.Empty;
            int allCnt = 0;
            // allCnt keeps every X and Y alias unique across areas, numbered the same way as in
            // the valve report.
            foreach (KeyValuePair<string, string> item in dic)
            {
                string[] arrs = { "井盖无法开启", "发散口丝扣打滑", "阀体漏气", "阀杆无法开启", "其他" };

                string str1 = string.Empty;

                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    for (int i = 0; i < arrs.Length; i++)
                    {
                        string strShijian = arrs[i] != "其他" ? string.Format("事件内容='{0}'", arrs[i]) : string.Format("事件内容 not in('井盖无法开启', '发散口丝扣打滑', '阀体漏气', '阀杆无法开启')");

                        // The event counts match the valve report. The plan counts compare the
                        // area's first 站点 value ({4}) with 所属站点 in the task table {2}.
                        strSql1 = string.Format(@"select *  from  (select COUNT(*) {0}上报数 from  {1} t1 ,事件隐患上报表  t2
                         where t1.GIS编号 = t2.GIS编号 and  t1.区域名称 ='{3}' and t2.事件状态 <> '无效' and {5}  and  上报时间 between '{6}' and '{7}') t3
                         left join                                                    
                        (select COUNT(*) {0}关闭数 from  {1} t1 ,事件隐患上报表  t2
                        where t1.GIS编号 = t2.GIS编号 and  t1.区域名称 ='{3}' and t2.事件状态 <> '无效' and {5} and 事件状态='已处理' and 更新时间 between '{6}' and '{7}') t4 on 1=1
                         left join 
                         (select COUNT(*) {0}总数 from  {1} t1 ,事件隐患上报表  t2
                          where t1.GIS编号 = t2.GIS编号 and  t1.区域名称 ='{3}' and t2.事件状态 <> '无效' and {5}  and 上报时间<'{6}' and ((事件状态!='已处理') or (事件状态='已处理' and 更新时间>'{7}'))) t5 on 1=1
                          left join 
                         (select COUNT(*) {0}期初数 from  {1} t1 ,事件隐患上报表  t2
                         where t1.GIS编号 = t2.GIS编号 and  t1.区域名称 ='{3}' and t2.事件状态 <> '无效' and {5}  and 上报时间<'{6}' and ((事件状态!='已处理')   or (事件状态='已处理' and 更新时间>'{7}'))) t6 on 1=1
                         left join
                         (select count(*) {0}计划数  from  {2} where 1=1 and 所属站点='{4}' and 开始时间 >= '{6}' and 结束时间 <= '{7}') t7 on 1=1 
                        left join
                        (select count(*) {0}完成数  from  {2} where 1=1 and 所属站点='{4}' and 开始时间 >= '{6}' and 结束时间 <= '{7}' and 是否完成=1) t8 on 1=1 ",
                            arrs[i], TableName, PlanTableName, EscapeSqlValue(item.Key), EscapeSqlValue(item.Value), strShijian, EscapeSqlValue(dateFrom), EscapeSqlValue(dateTo));
                        if (i == 0)
                        {
                            str1 += strSql1;
                        }
                        else
                        {
                            str1 += "\n left join(" + strSql1 + ") X" + allCnt++ + " on 1=1";
                        }
                    }

                }
                // Each area contributes one union branch whose 网格 column holds the escaped area
                // name.
                strSqlAll += string.Format("select '{0}' 网格,*  from (" + str1 + ") Y" + allCnt++ + "\n union all \n", EscapeSqlValue(item.Key));
            }


            if (string.IsNullOrEmpty(strSqlAll))
            {
                return lstCourtyardBiz;
            }
            // Cuts the trailing "union all" separator so the union ends on its last branch.
            strSqlAll = strSqlAll.Substring(0, strSqlAll.LastIndexOf("union all"));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSqlAll, ref errMsg);

            // The list gets one CourtyardBizModel per returned row.
            foreach (DataRow dr in dt.Rows)
            {
                CourtyardBizModel cm = new CourtyardBizModel();
                lstCourtyardBiz.Add(cm);
            }
            
            return lstCourtyardBiz;
        }

        /// <summary>
        /// 获取拆改移统计
        /// </summary>
        /// <param name="depart"></param>
        /// <param name="name"></param>
        /// <param name="caseInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetRepairRemoveChangeinfo(int pageSize, int pageNum, string sortFields, string direction, string depart, string name, string caseInfo, string dateFrom, string dateTo, string flowName, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            // Holds at most one entry: the whole fetched table serialized as JSON, added only when
            // totalNum is positive.
            List<string> resultList = new List<string>();
            string strSql = string.Empty;
            // flowName chooses both the event table and the column list. Any other value leaves
            // strSql empty.
            if (flowName == "拆改移执行")
            {
                // t2 keeps the latest 工单流程状态表 row per 事件编号 (by 结束时间) for this flow. t3 ranks every
                // history row per 工单编号 by 操作时间 and keeps the top row only if it belongs to this
                // flow, so a work order whose most recent operation is in another flow gets nulls
                // from t3. The final where on t1.事件状态 also drops rows with no matching event,
                // because a comparison with NULL is not true.
                strSql = string.Format(@"
                    select t1.ID,t1.事件编号,t1.所属区域,t1.处理站点,t1.事件描述,t1.类型,t3.操作人名称 处理人,t3.操作时间 完成时间 from (select * from (select *,ROW_NUMBER() over(partition by 事件编号 order by 结束时间 desc) row_num
                    from  工单流程状态表
                    where  流程名称='拆改移执行' )t1 where t1.row_num=1 
                    ) t2 
                    left join (
                    select * from (select *,ROW_NUMBER() over(partition by 工单编号 order by 操作时间 desc) row_num
                    from  工单历史操作记录表 )x where x.row_num=1 and 流程名称='拆改移执行'
                    ) t3
                    on t2.工单编号 = t3.工单编号  
                    left join 事件拆改移上报表 t1
                    on t2.事件编号=t1.事件编号
                     where  t1.事件状态!='无效'");

                if (!string.IsNullOrWhiteSpace(depart))
                {
                    // Each optional filter is appended with "and", and a blank input adds nothing.
                    strSql += string.Format(" and t1.处理站点 = '{0}'", EscapeSqlValue(depart));
                }

                if (!string.IsNullOrWhiteSpace(name))
                {
                    // Filtering on a t3 column also removes rows whose t3 join found nothing.
                    strSql += string.Format(" and t3.操作人名称 = '{0}' ", EscapeSqlValue(name));
                }

                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    DateTime dtFrom = new DateTime();
                    DateTime dtTo = new DateTime();
                    // When parsing fails, TryParse leaves DateTime.MinValue, so an unparsable date
                    // still produces a filter rather than an error.
                    DateTime.TryParse(dateFrom, out dtFrom);
                    DateTime.TryParse(dateTo, out dtTo);
                    // One day is added and the upper bound is strict, so a plain date for dateTo
                    // covers that whole day. A dateTo with a time part moves the bound to that
                    // time on the next day.
                    dtTo = dtTo.AddDays(1);
                    // Both bounds are strict, so an operation at exactly dtFrom is excluded.
                    strSql += string.Format(" and t3.操作时间 > '{0}' and t3.操作时间 < '{1}' ", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"), dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
                }


                if (!string.IsNullOrWhiteSpace(caseInfo))
                {
                    // The first three columns match the text anywhere, while 事件类型 uses the text as
                    // its whole pattern. Only quotes are escaped, so % and _ in caseInfo still act
                    // as LIKE wildcards.
                    strSql += string.Format(" and (t1.事件编号 like '%{0}%' or t1.所属区域  like '%{0}%' or t1.事件描述 like '%{0}%' or t1.事件类型 like '{0}') ", EscapeSqlValue(caseInfo));
                }
            }
            else if (flowName == "维修执行")
            {
                // Same shape as the 拆改移执行 query, but on 事件故障上报表 and with t4 added. t4 has one row
                // per non-deleted 物料 consumable of the work order, formatted as name, '/',
                // quantity and unit. An order with several consumables appears once per
                // consumable, and an order with none gets a null 维修耗材.
                strSql = string.Format(@"
                     select t1.ID,t1.事件编号,t1.所属区域,t1.处理站点,t1.事发地址,t1.GIS图层 故障设备,t1.设备类型,t1.事件内容 故障内容,t3.操作人名称 处理人,t3.操作时间 完成时间,t4.维修耗材 from (select * from (select *,ROW_NUMBER() over(partition by 事件编号 order by 结束时间 desc) row_num
                    from  工单流程状态表
                    where  流程名称='维修执行' )t1 where t1.row_num=1 
                    ) t2 
                    left join (
                    select * from (select *,ROW_NUMBER() over(partition by 工单编号 order by 操作时间 desc) row_num
                    from  工单历史操作记录表 )x where x.row_num=1 and 流程名称='维修执行'
                    ) t3
                    on t2.工单编号 = t3.工单编号  
                    left join 事件故障上报表 t1
                    on t2.事件编号=t1.事件编号
                    left join 
                    (select t1.工单编号,t2.物料名称+'/'+CONVERT(varchar,t1.物料数量)+t2.物料单位 as  维修耗材 from [CIV_SAP_工单耗材结果表] t1
                    left join CIV_SAP_耗材实体表 t2 on t1.耗材ID = t2.ID 
                     where t1.耗材类型='物料'  and (t1.是否已删除 is null or t1.是否已删除=0)) t4 on t2.工单编号=t4.工单编号
                     where  t1.事件状态!='无效' ");

                if (!string.IsNullOrWhiteSpace(depart))
                {
                    strSql += string.Format(" and t1.处理站点 = '{0}'", EscapeSqlValue(depart));
                }

                if (!string.IsNullOrWhiteSpace(name))
                {
                    strSql += string.Format(" and t3.操作人名称 = '{0}' ", EscapeSqlValue(name));
                }

                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    DateTime dtFrom = new DateTime();
                    DateTime dtTo = new DateTime();
                    DateTime.TryParse(dateFrom, out dtFrom);
                    DateTime.TryParse(dateTo, out dtTo);
                    dtTo = dtTo.AddDays(1);
                    strSql += string.Format(" and t3.操作时间 > '{0}' and t3.操作时间 < '{1}' ", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"), dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
                }


                if (!string.IsNullOrWhiteSpace(caseInfo))
                {
                    strSql += string.Format(" and (t1.事件编号 like '%{0}%' or t1.所属区域  like '%{0}%' or t1.事件描述 like '%{0}%' or t1.事件类型 like '{0}') ", EscapeSqlValue(caseInfo));
                }
            }

            // Counts the filtered rows before paging, so totalNum is the full match count even
            // when dt holds only one page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSql, ref errMsg);

            // Paging needs a positive size, a positive page number and a sort field list;
            // otherwise the full result is fetched. For pageSize 20 and pageNum 3, startIndex is
            // 41 and endIndex is 61.
            if (pageSize > 0 && pageNum > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                int startIndex = pageSize * (pageNum - 1) + 1;
                int endIndex = pageSize * (pageNum) + 1;
                // Only the exact string "desc" passes true, and any other direction passes false.
                strSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, QuoteSortFields(sortFields), startIndex, endIndex, direction == "desc" ? true : false);
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX1003：获取统计信息失败";
                return null;
            }
            // When nothing matched, the list is returned with no entries rather than holding an
            // empty JSON value.
            if (totalNum > 0)
            {
              
                string jsonRes = ConvertToJson.ToJson(dt);
                resultList.Add(jsonRes);
            }

            return resultList;
        }

        /// <summary>
        /// 导出拆改移、维修统计表
        /// </summary>
        /// <param name="depart"></param>
        /// <param name="name"></param>
        /// <param name="caseInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string ExportRepairRemoveChangeinfo(string depart, string name, string caseInfo, string dateFrom, string dateTo, string flowName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            string strSql = string.Empty;
            string sheetName = string.Empty;

            // Each flow sets the sheet name used in the export name. Any other flowName leaves
            // both sheetName and strSql empty.
            if (flowName == "拆改移执行")
            {
                sheetName = "小型拆改移台账表";
                // Same joins and filters as the 拆改移执行 list query, but the column list leaves out
                // t1.ID.
                strSql = string.Format(@"
                    select t1.事件编号,t1.所属区域,t1.处理站点,t1.事件描述,t1.类型,t3.操作人名称 处理人,t3.操作时间 完成时间 from (select * from (select *,ROW_NUMBER() over(partition by 事件编号 order by 结束时间 desc) row_num
                    from  工单流程状态表
                    where  流程名称='拆改移执行' )t1 where t1.row_num=1 
                    ) t2 
                    left join (
                    select * from (select *,ROW_NUMBER() over(partition by 工单编号 order by 操作时间 desc) row_num
                    from  工单历史操作记录表 )x where x.row_num=1 and 流程名称='拆改移执行'
                    ) t3
                    on t2.工单编号 = t3.工单编号  
                    left join 事件拆改移上报表 t1
                    on t2.事件编号=t1.事件编号
                     where  t1.事件状态!='无效'");

                if (!string.IsNullOrWhiteSpace(depart))
                {
                    strSql += string.Format(" and t1.处理站点 = '{0}'", EscapeSqlValue(depart));
                }

                if (!string.IsNullOrWhiteSpace(name))
                {
                    strSql += string.Format(" and t3.操作人名称 = '{0}' ", EscapeSqlValue(name));
                }

                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    DateTime dtFrom = new DateTime();
                    DateTime dtTo = new DateTime();
                    DateTime.TryParse(dateFrom, out dtFrom);
                    DateTime.TryParse(dateTo, out dtTo);
                    dtTo = dtTo.AddDays(1);
                    strSql += string.Format(" and t3.操作时间 > '{0}' and t3.操作时间 < '{1}' ", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"), dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
                }


                if (!string.IsNullOrWhiteSpace(caseInfo))
                {
                    // Here the whole-pattern match is on t1.类型 rather than t1.事件类型.
                    strSql += string.Format(" and (t1.事件编号 like '%{0}%' or t1.所属区域  like '%{0}%' or t1.事件描述 like '%{0}%' or  t1.类型 like '{0}') ", EscapeSqlValue(caseInfo));
                }
            }
            else if (flowName == "维修执行")
            {
                sheetName = "故障处理台账表";
                // Unlike the 拆改移执行 export, this column list keeps t1.ID, so the sheet gets an ID
                // column.
                strSql = string.Format(@"
                     select t1.ID,t1.事件编号,t1.所属区域,t1.处理站点,t1.事发地址,t1.GIS图层 故障设备,t1.设备类型,t1.事件内容 故障内容,t3.操作人名称 处理人,t3.操作时间 完成时间,t4.维修耗材 from (select * from (select *,ROW_NUMBER() over(partition by 事件编号 order by 结束时间 desc) row_num
                    from  工单流程状态表
                    where  流程名称='维修执行' )t1 where t1.row_num=1 
                    ) t2 
                    left join (
                    select * from (select *,ROW_NUMBER() over(partition by 工单编号 order by 操作时间 desc) row_num
                    from  工单历史操作记录表 )x where x.row_num=1 and 流程名称='维修执行'
                    ) t3
                    on t2.工单编号 = t3.工单编号  
                    left join 事件故障上报表 t1
                    on t2.事件编号=t1.事件编号
                    left join 
                    (select t1.工单编号,t2.物料名称+'/'+CONVERT(varchar,t1.物料数量)+t2.物料单位 as  维修耗材 from [CIV_SAP_工单耗材结果表] t1
                    left join CIV_SAP_耗材实体表 t2 on t1.耗材ID = t2.ID 
                     where t1.耗材类型='物料'  and (t1.是否已删除 is null or t1.是否已删除=0)) t4 on t2.工单编号=t4.工单编号
                     where  t1.事件状态!='无效' ");

                if (!string.IsNullOrWhiteSpace(depart))
                {
                    strSql += string.Format(" and t1.处理站点 = '{0}'", EscapeSqlValue(depart));
                }

                if (!string.IsNullOrWhiteSpace(name))
                {
                    strSql += string.Format(" and t3.操作人名称 = '{0}' ", EscapeSqlValue(name));
                }

                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    DateTime dtFrom = new DateTime();
                    DateTime dtTo = new DateTime();
                    DateTime.TryParse(dateFrom, out dtFrom);
                    DateTime.TryParse(dateTo, out dtTo);
                    dtTo = dtTo.AddDays(1);
                    strSql += string.Format(" and t3.操作时间 > '{0}' and t3.操作时间 < '{1}' ", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"), dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
                }


                if (!string.IsNullOrWhiteSpace(caseInfo))
                {
                    strSql += string.Format(" and (t1.事件编号 like '%{0}%' or t1.所属区域  like '%{0}%' or t1.事件描述 like '%{0}%' or 类型 like '{0}') ", EscapeSqlValue(caseInfo));
                }
            }

            // The export query is not paged, so every filtered row is fetched.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX1003：获取统计信息失败";
                return null;
            }
            statusCode = "0000";
            errMsg = "";
            // The name passed is 统计分析 followed by the sheet name. Export2Excel writes its own
            // status and message into the out parameters, and its return value is passed back
            // unchanged.
            return ExportOper.Export2Excel(dt, string.Format("统计分析{0}", sheetName), out statusCode, out errMsg, null);
        }

        /// <summary>
        /// 获取碰口置换统计信息
        /// </summary>
        /// <param name="depart"></param>
        /// <param name="name"></param>
        /// <param name="caseInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<BillCollisionModel> GetBillCollisionInfo(int pageSize, int pageNum, string sortFields, string direction, string depart, string name, string caseInfo, string dateFrom, string dateTo,  out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<BillCollisionModel> lstBillCollision = new List<BillCollisionModel>();

            // Uses the same latest-status and latest-operation joins as the other work-order
            // queries, here for the 碰接执行 flow and 碰接置换事件表.
            string strSql = string.Format(@"select t1.ID,t1.事件编号,t1.所属区域,t1.处理站点,t1.工程编号,t1.工程地点,工程名称,碰接等级,t3.操作人名称 碰接执行人,t3.操作时间 碰接完成时间 from (select * from (select *,ROW_NUMBER() over(partition by 事件编号 order by 结束时间 desc) row_num
                    from  工单流程状态表
                    where  流程名称='碰接执行' )t1 where t1.row_num=1 
                    ) t2 
                    left join (
                    select * from (select *,ROW_NUMBER() over(partition by 工单编号 order by 操作时间 desc) row_num
                    from  工单历史操作记录表 )x where x.row_num=1 and 流程名称='碰接执行'
                    ) t3
                    on t2.工单编号 = t3.工单编号  
                    left join dbo.碰接置换事件表 t1
                    on t2.事件编号=t1.事件编号
                     where  t1.事件状态!='无效'");

            if (!string.IsNullOrWhiteSpace(depart))
            {
                strSql += string.Format(" and t1.处理站点 = '{0}'", EscapeSqlValue(depart));
            }

            if (!string.IsNullOrWhiteSpace(name))
            {
                strSql += string.Format(" and t3.操作人名称 = '{0}' ", EscapeSqlValue(name));
            }

            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                strSql += string.Format(" and t3.操作时间 > '{0}' and t3.操作时间 < '{1}' ", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"), dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
            }


            // The three project columns match the text anywhere, while 所属区域 uses the text as its
            // whole pattern.
            if (!string.IsNullOrWhiteSpace(caseInfo))
            {
                strSql += string.Format(" and (t1.工程名称 like '%{0}%' or t1.工程地点 like '%{0}%' or t1.工程编号 like '%{0}%' or t1.所属区域 like '{0}') ", EscapeSqlValue(caseInfo));
            }

            // totalNum counts all filtered rows, independent of the page fetched below.
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSql, ref errMsg);
            if (pageSize > 0 && pageNum > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                int startIndex = pageSize * (pageNum - 1) + 1;
                int endIndex = pageSize * (pageNum) + 1;
                strSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, QuoteSortFields(sortFields), startIndex, endIndex, direction == "desc" ? true : false);
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX1003：获取台账信息失败";
                return null;
            }

            // Each returned row becomes one model. A null 碰接执行人 or 碰接完成时间 from an unmatched t3
            // becomes an empty string through ToString.
            foreach (DataRow dr in dt.Rows)
            {
                BillCollisionModel bc = new BillCollisionModel();
                bc.ID = DBTool.ToInt(dr["ID"]);
                bc.EventCode = dr["事件编号"].ToString();
                bc.BelongStation = dr["处理站点"].ToString();
                bc.BelongArea = dr["所属区域"].ToString();
                bc.ProjectName = dr["工程名称"].ToString();
                bc.ProjectStation = dr["工程地点"].ToString();
                bc.ProjectCode = dr["工程编号"].ToString();
                bc.BillCollisionScale = dr["碰接等级"].ToString();
                bc.OverTime = dr["碰接完成时间"].ToString();
                bc.BillCollisionMan = dr["碰接执行人"].ToString();

                lstBillCollision.Add(bc);
            }

            return lstBillCollision;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Doubling quotes keeps a value inside its '…' literal: a'b becomes a''b. Null stays
            // null, and string.Format inserts it as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将排序字段按标识符加方括号
        /// </summary>
        private static string QuoteSortFields(string sortFields)
        {
            // Each comma-separated sort field is split on dots, and each part is wrapped in square
            // brackets. For example, "t1.ID, 时间" becomes "[t1].[ID],[时间]". No fields stay as they are
            // (as the copy in StatisticReportOper.EmergencyMaintenance.cs kept them).
            if (string.IsNullOrWhiteSpace(sortFields))
            {
                // Blank input, including null, is returned unchanged.
                return sortFields;
            }
            return string.Join(",", sortFields.Split(',').Select(f => string.Join(".", f.Trim().Split('.').Select(p =>
            {
                string part = p.Trim();
                // One existing bracket pair is removed and ]] unescaped first, so parts that are
                // already quoted are not quoted twice: "[t1].[ID]" comes back as "[t1].[ID]".
                if (part.Length >= 2 && part.StartsWith("[") && part.EndsWith("]"))
                {
                    part = part.Substring(1, part.Length - 2).Replace("]]", "]");
                }
                // Any ] left inside the part is doubled before wrapping, so "a]b" becomes "[a]]b]"
                // and cannot close the identifier early.
                return "[" + part.Replace("]", "]]") + "]";
            }).ToArray())).ToArray());
        }

    }
}
