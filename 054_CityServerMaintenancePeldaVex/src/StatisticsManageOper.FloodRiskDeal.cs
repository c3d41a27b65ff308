/*
 * Reads flood-event records for reporting: a list of events joined to their emergency work orders,
 * either paged or complete, and a one-row count of events by facility type. All three methods
 * start from the same select on the event table. That select keeps rows whose status is not 无效 and
 * whose delete flag is not 1, then adds the same optional date, station and text filters. Queries
 * run through DataBaseHelper, and a null table or a non-blank error message becomes status 1008
 * with a fixed message. The export code in the same class calls the unpaged list and the summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using CityServer.Lawer;
using CityServer.MapServer;

namespace CityServer.Maintenance.PeldaVex
{
    public partial class StatisticsManageOper
    {
        /// <summary>
        /// 获取防汛报告单列表
        /// </summary>
        /// <returns></returns>
        public List<FloodRiskDealInfo> GetFloodRiskDealList(int pageSize, int pageIndex, string dateFrom, string dateTo, string station, string eventInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            string sqlWhere = "";
            List<FloodRiskDealInfo> floodRiskDealList = new List<FloodRiskDealInfo>();

            // Both joins are left joins, so an event with no workflow row or no work order still
            // comes back, with the work-order columns null. An event with several workflow rows
            // comes back once per row, and the count below includes each of those rows.
            sqlWhere = @"select t.事件编号,t.事件内容,t.事件来源,t.上报人名称,t.上报人部门,t.上报时间,t.积水面积,t.积水深度,t.事件描述,
                    t2.积水原因描述,t2.处理前照片,t2.处理时照片,t2.处理后照片,t2.评价,t2.出动人员,
                    t2.出动车次,t2.费用,t2.到场时间 from 警情信息表 t 
                    left join 工单流程状态表 t1 on t.事件编号=t1.事件编号
                    left join 抢险工单信息表 t2 on t1.工单编号=t2.工单编号
                    where t.事件状态!='无效' and (t.是否删除 !=1 or t.是否删除 is null)";
            // The date range is applied only when both ends are non-blank; one end on its own is
            // ignored. Each value goes into the SQL as quoted text with any single quote doubled,
            // and both ends of the range are inclusive.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlWhere += string.Format("  and t.上报时间>='{0}' and t.上报时间<='{1}'", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                sqlWhere += string.Format("  and t.处理站点='{0}'", station.Replace("'", "''"));
            }

            // The text filter keeps a row when the given text occurs anywhere in either the event
            // content column or the event description column.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sqlWhere += string.Format("  and (t.事件内容 like '%{0}%' or t.事件描述  like '%{0}%')",eventInfo.Replace("'", "''"));
            }
            // The count runs on the filtered select before any ordering or paging is added, so
            // totalNum is the full number of matches, not the page size. errMsg from the count is
            // written again by the data query below, so only that query's message is checked.
            totalNum = DataBaseHelper.GetRecordCount(sqlWhere, out errMsg);

            DataTable dt;
            // Paging is used only when both pageSize and pageIndex are positive; otherwise every
            // match is returned, highest 事件编号 first. For pageSize 20 and pageIndex 3, lower is 20
            // * 2 + 1 = 41 and up is 20 * 3 + 1 = 61. Both go to GetPagedQuerySql2 with 事件编号 as
            // the key.
            if (pageSize > 0 && pageIndex > 0)
            {
                int lower = pageSize * (pageIndex - 1) + 1;
                int up = pageSize * (pageIndex) + 1;
                string sql = DataBaseHelper.GetPagedQuerySql2(sqlWhere, "事件编号", lower, up, true);
                dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            }
            else
            {
                sqlWhere += " order by 事件编号 desc";
                dt = DataBaseHelper.ExecuteDataTable(sqlWhere, out errMsg);
            }
            // On failure the caller gets an empty list, not null, with status 1008. totalNum keeps
            // whatever the count query returned.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return floodRiskDealList;
            }
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The output field 具体位置 is filled from the 事件内容 column and 总结 from 评价. Both
                    // timestamps go through DBTool.ToDateString with its default format.
                    FloodRiskDealInfo FloodRiskDeal = new FloodRiskDealInfo();
                    FloodRiskDeal.具体位置 = DBTool.ToString(dr["事件内容"]);
                    FloodRiskDeal.信息来源 = DBTool.ToString(dr["事件来源"]);
                    FloodRiskDeal.上报人 = DBTool.ToString(dr["上报人名称"]);
                    FloodRiskDeal.上报人部门 = DBTool.ToString(dr["上报人部门"]);
                    FloodRiskDeal.上报时间 = DBTool.ToDateString(dr["上报时间"]);
                    FloodRiskDeal.到场时间 = DBTool.ToDateString(dr["到场时间"]);
                    FloodRiskDeal.积水面积 = DBTool.ToString(dr["积水面积"]);
                    FloodRiskDeal.积水深度 = DBTool.ToString(dr["积水深度"]);
                    FloodRiskDeal.事件描述 = DBTool.ToString(dr["事件描述"]);
                    FloodRiskDeal.积水原因 = DBTool.ToString(dr["积水原因描述"]);
                    FloodRiskDeal.处置前照片 = DBTool.ToString(dr["处理前照片"]);
                    FloodRiskDeal.处置中照片 = DBTool.ToString(dr["处理时照片"]);
                    FloodRiskDeal.处置后照片 = DBTool.ToString(dr["处理后照片"]);
                    FloodRiskDeal.费用 = DBTool.ToString(dr["费用"]);
                    FloodRiskDeal.总结 = DBTool.ToString(dr["评价"]);
                    FloodRiskDeal.出动人员 = DBTool.ToString(dr["出动人员"]);
                    FloodRiskDeal.出动车次 = DBTool.ToString(dr["出动车次"]);
                    floodRiskDealList.Add(FloodRiskDeal);
                }
            }
            return floodRiskDealList;
        }

        /// <summary>
        /// Runs the same filtered query as GetFloodRiskDealList but with no count and no paging,
        /// always ordered by 事件编号 descending. It formats both times as yyyy/MM/dd HH:mm:ss, and the
        /// export uses this list for its summary-table sheet and its detail sheet.
        /// </summary>
        public List<FloodRiskDealInfo> GetFloodRiskDealListWithNoPaging(string dateFrom, string dateTo, string station, string eventInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sqlWhere = "";
            List<FloodRiskDealInfo> floodRiskDealList = new List<FloodRiskDealInfo>();

            sqlWhere = @"select t.事件编号,t.事件内容,t.事件来源,t.上报人名称,t.上报人部门,t.上报时间,t.积水面积,t.积水深度,t.事件描述,
                    t2.积水原因描述,t2.处理前照片,t2.处理时照片,t2.处理后照片,t2.评价,t2.出动人员,
                    t2.出动车次,t2.费用,t2.到场时间 from 警情信息表 t 
                    left join 工单流程状态表 t1 on t.事件编号=t1.事件编号
                    left join 抢险工单信息表 t2 on t1.工单编号=t2.工单编号
                    where t.事件状态!='无效' and (t.是否删除 !=1 or t.是否删除 is null)";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlWhere += string.Format("  and t.上报时间>='{0}' and t.上报时间<='{1}'", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                sqlWhere += string.Format("  and t.处理站点='{0}'", station.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sqlWhere += string.Format("  and (t.事件内容 like '%{0}%' or t.事件描述  like '%{0}%')", eventInfo.Replace("'", "''"));
            }
            
            sqlWhere += " order by 事件编号 desc";

                DataTable dt = DataBaseHelper.ExecuteDataTable(sqlWhere, out errMsg);
            
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return floodRiskDealList;
            }
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    FloodRiskDealInfo FloodRiskDeal = new FloodRiskDealInfo();
                    FloodRiskDeal.具体位置 = DBTool.ToString(dr["事件内容"]);
                    FloodRiskDeal.信息来源 = DBTool.ToString(dr["事件来源"]);
                    FloodRiskDeal.上报人 = DBTool.ToString(dr["上报人名称"]);
                    FloodRiskDeal.上报人部门 = DBTool.ToString(dr["上报人部门"]);
                    FloodRiskDeal.上报时间 = DBTool.ToDateString(dr["上报时间"], "yyyy/MM/dd HH:mm:ss");
                    FloodRiskDeal.到场时间 = DBTool.ToDateString(dr["到场时间"], "yyyy/MM/dd HH:mm:ss");
                    FloodRiskDeal.积水面积 = DBTool.ToString(dr["积水面积"]);
                    FloodRiskDeal.积水深度 = DBTool.ToString(dr["积水深度"]);
                    FloodRiskDeal.事件描述 = DBTool.ToString(dr["事件描述"]);
                    FloodRiskDeal.积水原因 = DBTool.ToString(dr["积水原因描述"]);
                    FloodRiskDeal.处置前照片 = DBTool.ToString(dr["处理前照片"]);
                    FloodRiskDeal.处置中照片 = DBTool.ToString(dr["处理时照片"]);
                    FloodRiskDeal.处置后照片 = DBTool.ToString(dr["处理后照片"]);
                    FloodRiskDeal.费用 = DBTool.ToString(dr["费用"]);
                    FloodRiskDeal.总结 = DBTool.ToString(dr["评价"]);
                    FloodRiskDeal.出动人员 = DBTool.ToString(dr["出动人员"]);
                    FloodRiskDeal.出动车次 = DBTool.ToString(dr["出动车次"]);
                    floodRiskDealList.Add(FloodRiskDeal);
                }
            }
            return floodRiskDealList;
        }

        /// <summary>
        /// 获取防汛统计情况
        /// </summary>
        /// <returns></returns>
        public DataTable GetFloodRiskTJInfo(string dateFrom, string dateTo, string station, string eventInfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // The inner select turns each matching row into 0/1 flags. 完成 is 1 when 是否结束 is 1, and
            // each facility column is 1 when 所属设施 equals that facility name, so a row adds to at
            // most one facility count.
            string sqlWhere = @"select t.事件编号,是否结束,case when 是否结束=1 then 1 else 0 end 完成,
                            case when 所属设施='道路排水设施' then 1 else 0 end 道路排水设施,
                            case when 所属设施='隧道设施' then 1 else 0 end 隧道设施,
                            case when 所属设施='泵站设施' then 1 else 0 end 泵站设施,
                            case when 所属设施='截污堰设施' then 1 else 0 end 截污堰设施
                            from 警情信息表 t 
                            left join 工单流程状态表 t1 on t.事件编号=t1.事件编号
                            where t.事件状态!='无效' and (t.是否删除 !=1 or t.是否删除 is null)";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlWhere += string.Format("  and t.上报时间>='{0}' and t.上报时间<='{1}'", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                sqlWhere += string.Format("  and t.处理站点='{0}'", station.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sqlWhere += string.Format("  and (t.事件内容 like '%{0}%' or t.事件描述  like '%{0}%')", eventInfo.Replace("'", "''"));
            }
            // The outer query sums the flags into one row of counts. For three matching rows where
            // two are finished and one is a pump station, 完成数 is 2 and 泵站设施数 is 1. An aggregate
            // with no GROUP BY always gives one row; when nothing matches, the sums are null.
            DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(@"select sum(完成)完成数,sum(道路排水设施)道路排水设施数,sum(隧道设施)隧道设施数,
                         sum(泵站设施)泵站设施数, sum(截污堰设施)截污堰设施数 from ({0})T ", sqlWhere), out errMsg);

            // Unlike the list methods, this method returns null on failure rather than an empty
            // result.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return null;
            }
            return dt;
        }
    }
}
