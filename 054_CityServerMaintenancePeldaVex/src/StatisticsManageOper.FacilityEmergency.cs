/*
 * Reports on device-problem events that came from public and external sources and were not
 * deleted. One method returns a filtered, optionally paged list. It joins each event to its
 * work-order status, repair process and dispatch review records. The other method counts those
 * events per location into handled and in-progress totals for wells, gratings and pipe lines, and
 * appends a grand-total row. Both build SQL strings with quotes doubled in filter values, and both
 * report database failures as status "1008" with an empty or partial list.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

namespace CityServer.Maintenance.PeldaVex
{
    public partial class StatisticsManageOper
    {
        #region 设备应急处置统计
        /// <summary>
        /// Returns one entry per joined row; pageSize and pageIndex both above zero select one
        /// page, otherwise every row comes back newest event number first.
        /// </summary>
        public List<FacilityEmergencyDealInfo> GetFacilityEmergencyDealList(int pageSize, int pageIndex, string dateFrom, string dateTo, string facilityType, string eventState, string eventInfo,string station, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            string pagedSql = "";
            List<FacilityEmergencyDealInfo> dealInfoList = new List<FacilityEmergencyDealInfo>();
            // Only events from the five listed sources count. A null 是否删除 is kept alongside values
            // other than 1, because a plain != comparison would drop null rows.
            string sql = @"select * from 设备问题事件表 where  事件来源 in ('群众举报','城管消息','市长热线','检举上报','媒体曝光')
                                and (是否删除 !=1 or 是否删除 is null)";
            // The date range applies only when both ends are given; a single bound is ignored.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(@"  and 上报时间>='{0}' and 上报时间<='{1}'", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(facilityType))
            {
                sql += string.Format(@"  and 设施类别='{0}'", facilityType.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(@"  and 事件状态='{0}'", eventState.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // eventInfo matches either location or description as a substring.
                sql += string.Format(@"  and (位置 like '%{0}%' or 事件描述 like '%{0}%')", eventInfo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                // station is compared with LIKE but no wildcards are added, so it behaves as an
                // exact match unless the caller supplies % or _ itself.
                sql += string.Format(@"  and 处理站点 like '{0}'", station.Replace("'", "''"));
            }
            // The left joins keep events with no work order. An event with several work orders, or
            // several repair or review rows, appears once per combination. 处置用时 is the SQL Server
            // DATEDIFF in minutes between report and end time.
            pagedSql = string.Format(@" select t.事件编号,t.事件状态,t.位置,t.设施类别,t.GIS编号,t.坐标位置,t.事件来源,t.事件描述,t.上报时间,t.现场图片,
                     t1.工单编号,t1.结束时间,DATEDIFF ( n,上报时间,结束时间)处置用时,t2.维修图片,t2.完工图片 ,t3.完成内容,t3.是否计量,t3.备注
                     from ({0})t 
                     left join 工单流程状态表 t1 on t.事件编号=t1.事件编号
                     left join 设备维修过程表 t2 on t1.工单编号=t2.工单编号
                     left join 设备维修调度审核表 t3 on t1.工单编号=t3.工单编号", sql);
            // The count runs on the joined query, so totalNum counts joined rows rather than
            // distinct events.
            totalNum = DataBaseHelper.GetRecordCount(pagedSql, out errMsg);
            if (pageSize > 0 && pageIndex > 0)
            {
                // One-based bounds: pageSize 20 and pageIndex 3 give from 41 and to 61, paged on
                // 事件编号.
                int from = pageSize * (pageIndex - 1) + 1;
                int to = pageSize * pageIndex + 1;
                pagedSql = DataBaseHelper.GetPagedQuerySql2(pagedSql, "事件编号", from, to, true);
            }
            else
            {
                pagedSql += " order by 事件编号 desc";
            }
            // errMsg here replaces the count query's message; a null table or error text yields
            // "1008" and an empty list.
            DataTable dt = DataBaseHelper.ExecuteDataTable(pagedSql, out errMsg); if (dt == null || !string.IsNullOrWhiteSpace(errMsg)) { statusCode = "1008"; errMsg = "数据库查询错误！"; return dealInfoList; }
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    FacilityEmergencyDealInfo info = new FacilityEmergencyDealInfo();
                    info.位置 = DBTool.ToString(row["位置"]);
                    info.设施类别 = DBTool.ToString(row["设施类别"]);
                    // Several columns are renamed on the way out: 事件来源 becomes 信息来源, GIS编号 becomes
                    // 设施编号, and the site, repair and completion pictures become the before, during
                    // and after photos.
                    info.信息来源 = DBTool.ToString(row["事件来源"]);
                    info.设施编号 = DBTool.ToString(row["GIS编号"]);
                    info.问题描述 = DBTool.ToString(row["事件描述"]);
                    info.事件状态 = DBTool.ToString(row["事件状态"]);
                    info.处置前照片 = DBTool.ToString(row["现场图片"]);
                    info.处置中照片 = DBTool.ToString(row["维修图片"]);
                    info.处置后照片 = DBTool.ToString(row["完工图片"]);
                    // The minute count is kept as text; it is empty when the event has no end
                    // time.
                    info.处置用时 = DBTool.ToString(row["处置用时"]);
                    info.坐标位置 = DBTool.ToString(row["坐标位置"]);
                    info.完成内容 = DBTool.ToString(row["完成内容"]);
                    info.是否计量 = DBTool.ToString(row["是否计量"]);
                    info.备注 = DBTool.ToString(row["备注"]);
                    dealInfoList.Add(info);
                }
            }
            return dealInfoList;
        }

        /// <summary>
        /// 设备应急处置统计
        /// </summary>
        public List<FacilityEmergencyTJInfo> GetFacilityEmergencyStatisticalInfo(string dateFrom, string dateTo, string facilityType, string eventState, string eventInfo, out string statusCode, out string errMsg)
        {
            // Per-location counts of reported events and their handling state, with a final 合计 row
            // holding the column sums.
            statusCode = "0000"; errMsg = "";
            List<FacilityEmergencyTJInfo> info = new List<FacilityEmergencyTJInfo>();
            //根据条件查询列表事件列表
            string querySql = @"select 位置,事件编号,事件状态,GIS图层 from 设备问题事件表 where 1=1 
                                and 事件来源 in ('群众举报','城管消息','市长热线','检举上报','媒体曝光')
                                and (是否删除 !=1 or 是否删除 is null)";
            // The same source and deletion rules as the list method apply. Here eventInfo is
            // trimmed before use, and there is no station filter.
            if (!string.IsNullOrWhiteSpace(facilityType))
            {
                querySql += string.Format(@"  and 设施类别='{0}'", facilityType.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                querySql += string.Format(@"  and 事件状态='{0}'", eventState.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                querySql += string.Format(@"  and (位置 like '%{0}%' or 事件描述 like '%{0}%')", eventInfo.Trim().Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                querySql += string.Format(@"  and 上报时间>='{0}' and 上报时间<='{1}'", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"));
            }
            //列表查询后关联统计
            string pagedSql = string.Format(@"select 位置,事件编号,GIS图层,case when 事件状态 in ('已处理','处理中') then 1 else 0 end 开展处置,
                                          case when 事件状态='已处理' then 1 else 0 end 已处理,
                                          case when 事件状态='处理中' then 1 else 0 end 处理中,
                                          case when GIS图层 in ('雨水井','污水井') then 1 else 0 end 检查井,
                                          case when GIS图层 in ('雨水井','污水井') and 事件状态='已处理' then 1 else 0 end 已处理1,
                                          case when GIS图层 in ('雨水井','污水井') and 事件状态='处理中' then 1 else 0 end 处理中1,
                                          case when GIS图层 = '雨水篦' then 1 else 0 end 雨水篦,
                                          case when GIS图层 = '雨水篦' and 事件状态='已处理' then 1 else 0 end 已处理2,
                                          case when GIS图层 = '雨水篦' and 事件状态='处理中' then 1 else 0 end 处理中2,
                                          case when GIS图层 in ('雨水管段','污水管段') then 1 else 0 end 管线,
                                          case when GIS图层 in ('雨水管段','污水管段') and 事件状态='已处理' then 1 else 0 end 已处理3,
                                          case when GIS图层 in ('雨水管段','污水管段') and 事件状态='处理中' then 1 else 0 end 处理中3
                                          from
                                          ({0})t", querySql);
            //根据位置相应进行分组聚合
            DataTable dataTable = DataBaseHelper.ExecuteDataTable(string.Format(@"select 位置,count(事件编号)上报事件,SUM(开展处置)开展处置,SUM(已处理)已处理,SUM(处理中)处理中,
                                            SUM(检查井)检查井,SUM(已处理1)已处理1,SUM(处理中1)处理中1,
                                            SUM(雨水篦)雨水篦,SUM(已处理2)已处理2,SUM(处理中2)处理中2,
                                            SUM(管线)管线,SUM(已处理3)已处理3,SUM(处理中3)处理中3
                                            from ({0})T  group by 位置", pagedSql), out errMsg);
            // Each event first becomes a row of 0/1 flags by state and GIS layer, and the outer
            // query sums them per location. For example, two handled 雨水井 events and one
            // in-progress 雨水管段 event at one place give 上报事件 3, 开展处置 3, 已处理 2, 处理中 1, 检查井 2, 已处理1
            // 2, 管线 1 and 处理中3 1.
            if (dataTable == null || !string.IsNullOrWhiteSpace(errMsg)) { statusCode = "1008"; errMsg = "数据库查询错误！"; return info; }
            // The total row starts at zero and accumulates each location's counts as the rows are
            // read.
            FacilityEmergencyTJInfo total = new FacilityEmergencyTJInfo();
            //将dataTable进行赋值给FacilityEmergencyTJInfo
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    FacilityEmergencyTJInfo dataInfo = new FacilityEmergencyTJInfo();
                    dataInfo.位置 = DBTool.ToString(row["位置"]);
                    dataInfo.上报事件 = DBTool.ToInt(row["上报事件"]);
                    dataInfo.开展处置 = DBTool.ToInt(row["开展处置"]);
                    dataInfo.已处理 = DBTool.ToInt(row["已处理"]);
                    dataInfo.处理中 = DBTool.ToInt(row["处理中"]);
                    dataInfo.检查井 = DBTool.ToInt(row["检查井"]);
                    dataInfo.已处理1 = DBTool.ToInt(row["已处理1"]);
                    dataInfo.处理中1 = DBTool.ToInt(row["处理中1"]);
                    dataInfo.雨水篦 = DBTool.ToInt(row["雨水篦"]);
                    dataInfo.已处理2 = DBTool.ToInt(row["已处理2"]);
                    dataInfo.处理中2 = DBTool.ToInt(row["处理中2"]);
                    dataInfo.管线 = DBTool.ToInt(row["管线"]);
                    dataInfo.已处理3 = DBTool.ToInt(row["已处理3"]);
                    dataInfo.处理中3 = DBTool.ToInt(row["处理中3"]);
                    // Sums are plain int additions of per-location counts.
                    total.上报事件 += dataInfo.上报事件;
                    total.开展处置 += dataInfo.开展处置;
                    total.已处理 += dataInfo.已处理;
                    total.处理中 += dataInfo.处理中;
                    total.检查井 += dataInfo.检查井;
                    total.已处理1 += dataInfo.已处理1;
                    total.处理中1 += dataInfo.处理中1;
                    total.雨水篦 += dataInfo.雨水篦;
                    total.已处理2 += dataInfo.已处理2;
                    total.处理中2 += dataInfo.处理中2;
                    total.管线 += dataInfo.管线;
                    total.已处理3 += dataInfo.已处理3;
                    total.处理中3 += dataInfo.处理中3;
                    info.Add(dataInfo);
                }
            }
            // The 合计 row is added even when no location matched, in which case every count is zero
            // and it is the only entry.
            total.位置 = "合计";
            info.Add(total);
            return info;
        }
        #endregion 设备应急处置统计
    }
}
