/*
 * Builds SQL text for daily-patrol facility statistics over the problem-event table and the patrol
 * task tables, runs it through DataBaseHelper, and maps the resulting DataTables into info
 * objects. Each public method sets status "0000", adds optional filters to a base query, wraps
 * that query in an outer join or aggregate query, and runs it. On a null table or a nonblank error
 * message it returns its empty or partly filled result with status "1008". User-supplied strings
 * go through SqlEscape before being placed inside quoted literals. The methods share no state and
 * can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.Lawer;
//using Peldavia.CitySvrCaseManage;
//using Peldavia.CitySvrPatrolNodeManage;
using CityServer.WebSocket;
//using Peldavia.CitySvrCoordSys;
//using Peldavia.CitySvrEntity;
//using Peldavia.MapGISCitySvr.Base.MapWork;
//using Peldavia.CitySvrPublicManage;
//using Peldavia.CitySvrAnalysis;
using System.Data;
//using Peldavia.Business.MapGISCitySvrBusiness.MyHtml;

namespace CityServer.Maintenance.PeldaVex
{
    public partial class StatisticsManageOper
    {
        /// <summary>
        /// Returns one page, or all rows, of events reported by daily or periodic patrols, each
        /// joined with its work-order, repair-process and dispatch-review rows; totalNum carries
        /// the unpaged match count.
        /// </summary>
        public List<FacilityEmergencyDealInfo> GetFacilityDailyPatrolDealList(int pageSize, int pageIndex,
                                                                                   string dateFrom, string dateTo,
                                                                                   string eventState,
                                                                                   string eventInfo, string department, string station,
                                                                                   out int totalNum, out string statusCode, out string errMsg)
        {
            // Outputs start at success, and any later query error overwrites both status and
            // message.
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            string selectSql = "";
            List<FacilityEmergencyDealInfo> infolist = new List<FacilityEmergencyDealInfo>();

            //查询全部紧急事件
            string SQLString = @"select * from 设备问题事件表 where  事件来源 in ('日常巡检上报','定期巡检上报')
                                and (是否删除 !=1 or 是否删除 is null)";

            //开始时间--结束时间
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // The date filter is added only when both bounds are nonblank; if only one is
                // given, no date filter is applied at all. Both bounds are inclusive string
                // literals compared against 上报时间.
                SQLString += string.Format(@"  and 上报时间>='{0}' and 上报时间<='{1}'", SqlEscape(dateFrom), SqlEscape(dateTo));
            }
            //事件状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                SQLString += string.Format(@"  and 事件状态='{0}'", SqlEscape(eventState));
            }
            //关键字
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The single escaped keyword fills all four {0} placeholders, so it is matched as
                // a substring in location, content, level and street at once.
                SQLString += string.Format(@"  and (位置 like '%{0}%' or 事件内容 like '%{0}%' or 事件级别 like '%{0}%' or 属地街道 like '%{0}%')", SqlEscape(eventInfo));
            }
            // The filtered event query becomes derived table t. Left joins keep events without a
            // work order, with their t1/t2/t3 columns null. DATEDIFF with n gives whole minutes
            // from report to end, e.g. 08:00 to 09:30 yields 90.
            selectSql = string.Format(@" select t.事件编号,t.事件状态,t.位置,t.GIS编号,t.坐标位置,t.事件内容,t.事件级别,t.上报人名称,t.上报时间,t.现场图片,t.属地街道,
                     t1.工单编号,t1.结束时间,DATEDIFF ( n,上报时间,结束时间)处置用时,t2.现场核实人,t2.现场核实时间,t2.维修图片,t2.完工图片 ,t2.处理部门,
                     t3.完成内容,t3.是否计量,t3.备注
                     from ({0})t 
                     left join 工单流程状态表 t1 on t.事件编号=t1.事件编号
                     left join 设备维修过程表 t2 on t1.工单编号=t2.工单编号 
                     left join 设备维修调度审核表 t3 on t1.工单编号=t3.工单编号 where 1=1", SQLString);

            // This filter tests a t2 column, so events with no repair-process row have a null 处理部门
            // and drop out whenever a department is given.
            if (!string.IsNullOrWhiteSpace(department))
            {
                if (department.Split(',').Length > 1)
                {
                    // Each comma-separated piece is escaped and quoted separately, e.g. "A,B"
                    // becomes in ('A','B'); an empty piece such as the tail of "A," becomes ''.
                    string departmantStr = string.Join(",", department.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a))));
                    selectSql += string.Format(@"  and t2.处理部门 in ({0})", departmantStr);
                }
                else
                {
                    selectSql += string.Format(@"  and t2.处理部门='{0}'", SqlEscape(department));
                }
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                // The station is matched as a substring on the event table's 处理站点 column through
                // alias t.
                selectSql += string.Format(@"  and t.处理站点 like '%{0}%'", SqlEscape(station));
            }
            // The count runs before any paging is applied, so totalNum covers every match. The
            // errMsg set here is replaced by the later ExecuteDataTable call.
            totalNum = DataBaseHelper.GetRecordCount(selectSql, out errMsg);
            if (pageSize > 0 && pageIndex > 0)
            {
                // Example: pageSize 10 and pageIndex 3 give start 21 and end 31. These are passed
                // with sort column 位置 and true to GetPagedQuerySql2.
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                selectSql = DataBaseHelper.GetPagedQuerySql2(selectSql, "位置", start, end, true);
            }
            else
            {
                // Without valid paging arguments, every matching row is returned, ordered by 位置
                // descending.
                selectSql += " order by 位置 desc";
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(selectSql, out errMsg);
            // A null table or any error text counts as failure; the generic message replaces
            // whatever the helper reported.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return infolist;
            }
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    FacilityEmergencyDealInfo info = new FacilityEmergencyDealInfo();
                    // Each column goes through DBTool.ToString, so null values from unmatched left
                    // joins reach the info object in whatever form that helper gives.
                    info.位置 = DBTool.ToString(dr["位置"]);
                    info.设施编号 = DBTool.ToString(dr["GIS编号"]);
                    info.事件状态 = DBTool.ToString(dr["事件状态"]);
                    info.处置前照片 = DBTool.ToString(dr["现场图片"]);
                    info.处置中照片 = DBTool.ToString(dr["维修图片"]);
                    info.处置后照片 = DBTool.ToString(dr["完工图片"]);
                    info.处置用时 = DBTool.ToString(dr["处置用时"]);
                    info.坐标位置 = DBTool.ToString(dr["坐标位置"]);
                    info.处理部门 = DBTool.ToString(dr["处理部门"]);
                    info.病害 = DBTool.ToString(dr["事件内容"]);
                    info.等级 = DBTool.ToString(dr["事件级别"]);
                    info.发现人员 = DBTool.ToString(dr["上报人名称"]);
                    info.核实人员 = DBTool.ToString(dr["现场核实人"]);
                    info.完成内容 = DBTool.ToString(dr["完成内容"]);
                    info.是否计量 = DBTool.ToString(dr["是否计量"]);
                    info.备注 = DBTool.ToString(dr["备注"]);
                    //是否返回格式化时间
                    if (pageSize > 0 && pageIndex > 0)
                    {
                        // Paged calls use DBTool.ToDateString's default format, while unpaged
                        // calls ask for an explicit full date-time pattern.
                        info.发现时间 = DBTool.ToDateString(dr["上报时间"]);
                        info.核实时间 = DBTool.ToDateString(dr["现场核实时间"]);
                    }
                    else
                    {
                        info.发现时间 = DBTool.ToDateString(dr["上报时间"], "yyyy/MM/dd HH:mm:ss");
                        info.核实时间 = DBTool.ToDateString(dr["现场核实时间"], "yyyy/MM/dd HH:mm:ss");
                    }
                    // Name and time are joined with one space, so when both are empty the field
                    // holds a single space.
                    info.发现人员及时间 = info.发现人员 + " " + info.发现时间;
                    info.核实人员及时间 = info.核实人员 + " " + info.核实时间;
                    info.属地街道 = DBTool.ToString(dr["属地街道"]);

                    infolist.Add(info);
                }
            }
            return infolist;
        }

        /// <summary>
        ///  3.1.日常巡查检查提取统计
        /// </summary>
        public FacilityDailyPatrolBasicInfo GetFacilityDailyPatrolBasicInfo( 
                                                                                   string dateFrom, string dateTo, string eventState,
                                                                                   string eventInfo,
                                                                                   out string statusCode, out string errMsg)
        {
            // Counts distinct road areas for the three daily-patrol task kinds, then counts the
            // patrol points of those tasks per layer. The event-state and keyword parameters are
            // not read.
            statusCode = "0000";
            errMsg = "";
            FacilityDailyPatrolBasicInfo info = new FacilityDailyPatrolBasicInfo();
            //巡检任务编号（污水井日常巡查、雨水井日常巡查和雨水篦日常巡夜）
            string patrolTaskIDStr= "select ID from CIV_PATROL_TASK where IsExist=1 and (FilterName like '%,污水井日常巡查,%' \r\n                            or FilterName like '%,雨水井日常巡查,%' or  FilterName like '%,雨水篦日常巡查,%')";
            //道路个数
            string sql = "select count(distinct AreaID) from CIV_PATROL_TASK where IsExist=1 and (FilterName like '%,污水井日常巡查,%' \r\n                               or FilterName like '%,雨水井日常巡查,%' or  FilterName like '%,雨水篦日常巡查,%')";
            
            //开始时间--结束时间
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // This is an overlap test. A task running from the 1st to the 10th is kept for a
                // range of the 5th to the 20th. The same condition goes on both queries, so the
                // area count and the task-ID subquery cover the same tasks.
                sql += string.Format(@"  and EndTime>='{0}' and StartTime<='{1}'", SqlEscape(dateFrom), SqlEscape(dateTo));
                patrolTaskIDStr += string.Format(@"  and EndTime>='{0}' and StartTime<='{1}'", SqlEscape(dateFrom), SqlEscape(dateTo));
            }

            // If the area count fails, the method returns at once and the layer counts stay at
            // their defaults.
            object count = DataBaseHelper.ExecuteScalar(sql, out errMsg);
            if (count == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return info;
            }
            info.道路 = DBTool.ToInt(count);

            // The task-ID query is embedded as an IN subquery. Each point row adds 1 to exactly
            // one of the three columns according to LayerName, so each sum is that layer's point
            // count.
            sql = string.Format(@"select SUM(污水井)污水井,SUM(雨水井)雨水井,SUM(雨水篦)雨水篦 from(
                            select LayerName,GisLayer,
                            case when  LayerName='污水井日常巡查' then 1 else 0 end 污水井,
                            case when  LayerName='雨水井日常巡查' then 1 else 0 end 雨水井,
                            case when  LayerName='雨水篦日常巡查' then 1 else 0 end 雨水篦
                            from 
                            CIV_PATROL_TASK_POINT p
                            where LayerName in ('污水井日常巡查','雨水井日常巡查','雨水篦日常巡查')
                            and TaskID in ({0})) T ",patrolTaskIDStr);
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return info;
            }
            // The aggregate query returns one row, which holds the three layer totals.
            if (dt.Rows.Count> 0)
            {
                info.污水井 = DBTool.ToInt(dt.Rows[0]["污水井"]);
                info.雨水井 = DBTool.ToInt(dt.Rows[0]["雨水井"]);
                info.雨水篦 = DBTool.ToInt(dt.Rows[0]["雨水篦"]);
            }

            return info;
        }

        /// <summary>
        ///  3.2.日常巡查检查提取统计
        /// </summary>
        public FacilityDailyPatrolOverallInfo GetFacilityDailyPatrolOverallInfo(
                                                                                   string dateFrom, string dateTo, string eventState,
                                                                                   string eventInfo,
                                                                                   out string statusCode, out string errMsg)
        {
            // Returns totals for all valid, non-deleted events in the date range. For each of
            // eight event types it also gives that type's count, how many are handled, and how
            // many are assigned to a maintenance plan.
            statusCode = "0000";
            errMsg = "";
            FacilityDailyPatrolOverallInfo info = new FacilityDailyPatrolOverallInfo();
            //查询全部巡检日常病害--已处理，一事一档
            string SQLString = @"select 事件编号,case when 事件状态='已处理' then 1 else 0 end 已处理,
                            case when 处置方式='养护计划' then 1 else 0 end 维护计划,
                            case when 事件类型 =  '检查井外部问题' then 1 else 0 end 检查井外部问题,
                            case when 事件类型 =  '检查井外部问题' and 事件状态='已处理' then 1 else 0 end 已处理1,
                            case when 事件类型 =  '检查井外部问题' and 处置方式='养护计划' then 1 else 0 end 维护计划1,
                            case when 事件类型 =  '检查井内部问题' then 1 else 0 end 检查井内部问题,
                            case when 事件类型 =  '检查井内部问题' and 事件状态='已处理' then 1 else 0 end 已处理2,
                            case when 事件类型 =  '检查井内部问题' and 处置方式='养护计划' then 1 else 0 end 维护计划2,
                            case when 事件类型 =  '雨水口外部问题' then 1 else 0 end 雨水口外部问题,
                            case when 事件类型 =  '雨水口外部问题' and 事件状态='已处理' then 1 else 0 end 已处理3,
                            case when 事件类型 =  '雨水口外部问题' and 处置方式='养护计划' then 1 else 0 end 维护计划3,
                            case when 事件类型 =  '雨水口内部问题' then 1 else 0 end 雨水口内部问题,
                            case when 事件类型 =  '雨水口内部问题' and 事件状态='已处理' then 1 else 0 end 已处理4,
                            case when 事件类型 =  '雨水口内部问题' and 处置方式='养护计划' then 1 else 0 end 维护计划4,
                            case when 事件类型 =  '管道结构性问题' then 1 else 0 end 管道结构性问题,
                            case when 事件类型 =  '管道结构性问题' and 事件状态='已处理' then 1 else 0 end 已处理5,
                            case when 事件类型 =  '管道结构性问题' and 处置方式='养护计划' then 1 else 0 end 维护计划5,
                            case when 事件类型 =  '管道功能性问题' then 1 else 0 end 管道功能性问题,
                            case when 事件类型 =  '管道功能性问题' and 事件状态='已处理' then 1 else 0 end 已处理6,
                            case when 事件类型 =  '管道功能性问题' and 处置方式='养护计划' then 1 else 0 end 维护计划6,
                            case when 事件类型 =  '倒虹管问题' then 1 else 0 end 倒虹管问题,
                            case when 事件类型 =  '倒虹管问题' and 事件状态='已处理' then 1 else 0 end 已处理7,
                            case when 事件类型 =  '倒虹管问题' and 处置方式='养护计划' then 1 else 0 end 维护计划7,
                            case when 事件类型 =  '闸阀问题' then 1 else 0 end 闸阀问题,
                            case when 事件类型 =  '闸阀问题' and 事件状态='已处理' then 1 else 0 end 已处理8,
                            case when 事件类型 =  '闸阀问题' and 处置方式='养护计划' then 1 else 0 end 维护计划8
                            from 设备问题事件表
                            where 事件状态!='无效' and (是否删除 !=1 or 是否删除 is null)";

            //开始时间--结束时间
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // The date range is the only filter used here; the event-state and keyword
                // parameters are not read.
                SQLString += string.Format(@"  and 上报时间>='{0}' and 上报时间<='{1}'", SqlEscape(dateFrom), SqlEscape(dateTo));
            }

            // Suffixes 1 to 8 pair with the eight event types in the order listed. COUNT(事件编号)
            // includes events of types outside those eight, so 事件总数 can exceed the sum of the
            // per-type counts.
            string selectSql = string.Format(@"select COUNT(事件编号)事件总数,SUM(已处理)已处理,SUM(维护计划)维护计划,
                                        SUM(检查井外部问题)检查井外部问题,SUM(已处理1)已处理1,SUM(维护计划1)维护计划1,
                                        SUM(检查井内部问题)检查井内部问题,SUM(已处理2)已处理2,SUM(维护计划2)维护计划2,
                                        SUM(雨水口外部问题)雨水口外部问题,SUM(已处理3)已处理3,SUM(维护计划3)维护计划3,
                                        SUM(雨水口内部问题)雨水口内部问题,SUM(已处理4)已处理4,SUM(维护计划4)维护计划4,
                                        SUM(管道结构性问题)管道结构性问题,SUM(已处理5)已处理5,SUM(维护计划5)维护计划5,
                                        SUM(管道功能性问题)管道功能性问题,SUM(已处理6)已处理6,SUM(维护计划6)维护计划6,
                                        SUM(倒虹管问题)倒虹管问题,SUM(已处理7)已处理7,SUM(维护计划7)维护计划7,
                                        SUM(闸阀问题)闸阀问题,SUM(已处理8)已处理8,SUM(维护计划8)维护计划8
                                        from ({0})T", SQLString);

            
            DataTable dt = DataBaseHelper.ExecuteDataTable(selectSql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return info;
            }
            // An aggregate without GROUP BY yields one row, and every field is read from row 0.
            if (dt.Rows.Count > 0)
            {
                info.事件总数= DBTool.ToInt(dt.Rows[0]["事件总数"]);
                info.已处理 = DBTool.ToInt(dt.Rows[0]["已处理"]);
                info.维护计划 = DBTool.ToInt(dt.Rows[0]["维护计划"]);

                info.检查井外部问题 = DBTool.ToInt(dt.Rows[0]["检查井外部问题"]);
                info.已处理1 = DBTool.ToInt(dt.Rows[0]["已处理1"]);
                info.维护计划1 = DBTool.ToInt(dt.Rows[0]["维护计划1"]);

                info.检查井内部问题 = DBTool.ToInt(dt.Rows[0]["检查井内部问题"]);
                info.已处理2 = DBTool.ToInt(dt.Rows[0]["已处理2"]);
                info.维护计划2 = DBTool.ToInt(dt.Rows[0]["维护计划2"]);

                info.雨水口外部问题 = DBTool.ToInt(dt.Rows[0]["雨水口外部问题"]);
                info.已处理3 = DBTool.ToInt(dt.Rows[0]["已处理3"]);
                info.维护计划3 = DBTool.ToInt(dt.Rows[0]["维护计划3"]);

                info.雨水口内部问题 = DBTool.ToInt(dt.Rows[0]["雨水口内部问题"]);
                info.已处理4 = DBTool.ToInt(dt.Rows[0]["已处理4"]);
                info.维护计划4 = DBTool.ToInt(dt.Rows[0]["维护计划4"]);

                info.管道结构性问题 = DBTool.ToInt(dt.Rows[0]["管道结构性问题"]);
                info.已处理5 = DBTool.ToInt(dt.Rows[0]["已处理5"]);
                info.维护计划5 = DBTool.ToInt(dt.Rows[0]["维护计划5"]);

                info.管道功能性问题 = DBTool.ToInt(dt.Rows[0]["管道功能性问题"]);
                info.已处理6 = DBTool.ToInt(dt.Rows[0]["已处理6"]);
                info.维护计划6 = DBTool.ToInt(dt.Rows[0]["维护计划6"]);

                info.倒虹管问题 = DBTool.ToInt(dt.Rows[0]["倒虹管问题"]);
                info.已处理7 = DBTool.ToInt(dt.Rows[0]["已处理7"]);
                info.维护计划7 = DBTool.ToInt(dt.Rows[0]["维护计划7"]);

                info.闸阀问题 = DBTool.ToInt(dt.Rows[0]["闸阀问题"]);
                info.已处理8 = DBTool.ToInt(dt.Rows[0]["已处理8"]);
                info.维护计划8 = DBTool.ToInt(dt.Rows[0]["维护计划8"]);
            }
            return info;
        }

        /// <summary>
        ///  3.3.病害统计信息
        /// </summary>
        public List<FacilityDailyPatrolTJInfo> GetFacilityDailyPatrolTJInfo(
                                                                                   string dateFrom, string dateTo, string eventState,
                                                                                   string eventInfo,
                                                                                   out string statusCode, out string errMsg)
        {
            // Produces one row per location and severity level with counts of total, handled and
            // unhandled events, followed by three 合计 rows that sum each level over all locations.
            statusCode = "0000";
            errMsg = "";
            List<FacilityDailyPatrolTJInfo> infoList = new List<FacilityDailyPatrolTJInfo>();
            //位置及事件级别全数据表
            string SQLStringAll = @"select * from 
                        (select distinct 位置 from 设备问题事件表
                        where 位置!='' and 位置 is not null)t
                        cross  join
                        (
                        select '重大问题A级' 事件级别
                        union all
                        select '一般问题B级' 事件级别
                        union all
                        select '轻微问题C级' 事件级别)t1";

            //查询全部设备病害不包含无效的
            string SQLString = @"select 位置,事件编号,事件级别,事件状态,case when 事件状态 = '已处理' then 1 else 0 end 已处置 
                            from 设备问题事件表
                            where 事件状态!='无效' and 位置!='' AND 位置 is not null and (是否删除 !=1 or 是否删除 is null)";

            //开始时间--结束时间
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // These filters narrow only the counted events, not the grid of locations that the
                // result rows are built on.
                SQLString += string.Format(@"  and 上报时间>='{0}' and 上报时间<='{1}'", SqlEscape(dateFrom), SqlEscape(dateTo));
            }
            //事件状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                SQLString += string.Format(@"  and 事件状态='{0}'", SqlEscape(eventState));
            }
            //关键字
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The keyword is trimmed here. The level is compared with LIKE but without %
                // wildcards, so it matches only a whole level value.
                SQLString += string.Format(@"  and (位置 like '%{0}%' or 事件内容 like '%{0}%' or 事件级别 like '{0}')", SqlEscape(eventInfo.Trim()));
            }
            // Events are grouped per location and level. 已处置数 sums the 0/1 handled flag, so it
            // counts handled events in each group.
            string SQLStringTJ = string.Format(@"select 位置,事件级别,COUNT(事件级别)事件级别数,SUM(已处置)已处置数 from
                            ({0})t group by 位置,事件级别", SQLString);

            // SQLStringAll takes every distinct nonblank location from the whole table, with no
            // date, state or deletion filter, and crosses it with three levels. The left join
            // keeps combinations that have no matching events, and their counts come back null.
            string selectSql = string.Format(@"select T.位置,T.事件级别,T1.事件级别数,T1.已处置数 from ({0})T left join ({1})T1  
                         on T.位置 = T1.位置 and T.事件级别 =T1.事件级别", SQLStringAll, SQLStringTJ);
            DataTable dt = DataBaseHelper.ExecuteDataTable(selectSql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return infoList;
            }
            // Accumulators for the three level totals; they fill up across the loop below.
            FacilityDailyPatrolTJInfo info100 = new FacilityDailyPatrolTJInfo();
            FacilityDailyPatrolTJInfo info200 = new FacilityDailyPatrolTJInfo();
            FacilityDailyPatrolTJInfo info300 = new FacilityDailyPatrolTJInfo();
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    FacilityDailyPatrolTJInfo info = new FacilityDailyPatrolTJInfo();
                    info.位置 = DBTool.ToString(dr["位置"]);
                    info.病害等级 = DBTool.ToString(dr["事件级别"]);
                    info.数量 = DBTool.ToInt(dr["事件级别数"]);
                    info.已处置 = DBTool.ToInt(dr["已处置数"]);
                    // Unhandled is derived rather than queried, e.g. 5 events with 3 handled gives
                    // 2.
                    info.未处置 = info.数量 - info.已处置;
                    info.备注 = "";

                    // Each detail row adds to the accumulator for its level. A level string
                    // outside the three listed adds to none of them.
                    if (info.病害等级.Equals("重大问题A级"))
                    {
                        info100.位置 = "合计";
                        info100.病害等级 = "重大问题A级";
                        info100.数量 += info.数量;
                        info100.已处置 +=  info.已处置;
                        info100.未处置 +=  info.未处置;
                        info100.备注 = "";
                    }
                    if (info.病害等级.Equals("一般问题B级"))
                    {
                        info200.位置 = "合计";
                        info200.病害等级 = "一般问题B级";
                        info200.数量 += info.数量;
                        info200.已处置 += info.已处置;
                        info200.未处置 += info.未处置;
                        info200.备注 = "";
                    }
                    if (info.病害等级.Equals("轻微问题C级"))
                    {
                        info300.位置 = "合计";
                        info300.病害等级 = "轻微问题C级";
                        info300.数量 += info.数量;
                        info300.已处置 += info.已处置;
                        info300.未处置 += info.未处置;
                        info300.备注 = "";
                    }
                    infoList.Add(info);
                }
                // The totals are appended after all detail rows, in A, B, C order, and only when
                // the query returned rows. The cross join gives every location all three levels,
                // so each total row receives its labels.
                infoList.Add(info100);
                infoList.Add(info200);
                infoList.Add(info300);
            }
            return infoList;
        }

        /// <summary>
        ///  转义SQL字符串中的单引号
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Doubles each single quote so the value stays inside its quoted SQL literal, e.g. a'b
            // becomes a''b; null is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
