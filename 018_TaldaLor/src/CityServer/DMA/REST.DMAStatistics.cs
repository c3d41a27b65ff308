/*
 * Serves DMA reliability-evaluation queries and runs the daily and monthly statistics jobs that
 * fill the tables those queries read. The evaluation queries read grade thresholds from
 * CIV_DMA_EVAL_INDEX and per-area rows from CIV_DMA_OPER_DAYSTAT or CIV_DMA_OPER_MONTHSTAT,
 * compute each index with the same formulas and roundings, and join the results to the completed
 * areas that QueryBaseDMAByLevel returns. The daily job upserts one CIV_DMA_OPER_DAYSTAT row per
 * undeleted area and then runs leakage calculation. The monthly jobs settle the month, then run a
 * whole balance, a per-area balance and CalcOperMonthStat in that order, stopping at the first
 * status other than "0000". The _QD balance steps sum meter volumes over the sale cycle and upsert
 * CIV_DMA_WATER_BALANCE before calling BaseOper.CorrectDMABalance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.ServiceModel;
using Newtonsoft.Json;
using CityServer.DMA.SupportClasses;
using CityServer.Lawer;
using System.Data;

namespace CityServer.DMA
{
    public partial class REST : IREST
    {
        #region 可靠性评估

        /// <summary>
        /// 查询单指标评估信息
        /// </summary>
        /// <param name="index">指标名称</param>
        /// <param name="level">行政级别</param>
        /// <param name="date">日期或月份</param>
        /// <returns></returns>
        public SingleIndexEvalData QuerySingleIndexEval(string index, string level, string date)
        {
            // Returned as constructed when no completed area exists at this level, so the caller
            // sees no thresholds and no points.
            SingleIndexEvalData ret = new SingleIndexEvalData();

            try
            {

                string errMsg = "";

                // Only areas whose 完成状态 is '完成' are kept. The appended clause names the alias cte,
                // so it depends on QueryBaseDMAByLevel's query using that alias.
                List<DMABaseData> baseList = QueryBaseDMAByLevel(level, " and cte.完成状态='完成'");
                if (baseList.Count <= 0)
                {
                    return ret;
                }

                // Convert.ToDateTime throws on an unparsable string, and the catch passes that on
                // to the caller. Normalising means "2018/8/1 10:00" and "2018-08" both become
                // "2018-08-01". The monthly ILI lookup therefore compares Date with the first day
                // of the month.
                DateTime dtDate = Convert.ToDateTime(date);

                
                date = dtDate.ToString("yyyy-MM-dd");

                
                // Single quotes in the index name are doubled so the name stays inside the SQL
                // literal. If no row matches, limitAB and limitBC keep whatever the new
                // SingleIndexEvalData holds.
                DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_EVAL_INDEX where 指标='{0}'", index == null ? null : index.Replace("'", "''")), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                if (dt.Rows.Count > 0)
                {
                    ret.limitAB = DBTool.ToDouble(dt.Rows[0]["AB界限"]);
                    ret.limitBC = DBTool.ToDouble(dt.Rows[0]["BC界限"]);
                }

                // ILI comes from the monthly table. The other three indexes come from the daily
                // table. Rows with a null or non-positive ILI are dropped in SQL, so such areas
                // get no point.
                if (index == "管网漏失指数")
                {
                    dt = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_OPER_MONTHSTAT where Date='{0}' and ILI is not null and ILI>0", date), out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        throw new Exception(errMsg);
                    }
                    // Points follow baseList order, with at most one per area because the inner
                    // break stops at the first matching row. Areas with no row for the date are
                    // omitted. The work grows as areas × rows.
                    for (int i = 0; i < baseList.Count; i++)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            if (baseList.ElementAt(i).id == DBTool.ToString(dr["AreaID"]))
                            {
                                ret.list.Add(new CommonStaData { xAxis = baseList.ElementAt(i).areaName, yAxis = Math.Round(DBTool.ToDouble(dr["ILI"]), 2) });
                                break;
                            }
                        }
                    }
                }
                else
                {
                    dt = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_OPER_DAYSTAT where 日期='{0}'", date), out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        throw new Exception(errMsg);
                    }

                    for (int i = 0; i < baseList.Count; i++)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            // The value is computed for every row before the area is checked. Any
                            // index name other than the three below leaves it at 0, so such a name
                            // returns an empty list.
                            double value = 0;
                            if (index == "最小夜间流量/日平均流量")
                            {
                                // A zero 平均流量 yields 0 instead of dividing. Example: 最小夜间流量 12 and
                                // 平均流量 40 give Math.Round(0.3, 4) = 0.3.
                                value = DBTool.ToDouble(dr["平均流量"]) == 0 ? 0 : Math.Round(DBTool.ToDouble(dr["最小夜间流量"]) * 1.0 / DBTool.ToDouble(dr["平均流量"]), 4);
                            }
                            else if (index == "单位管长夜间净流量")
                            {
                                value = Math.Round(DBTool.ToDouble(dr["单位管长夜间净流量"]), 2);
                            }
                            else if (index == "单位服务连接夜间净流量")
                            {
                                value = Math.Round(DBTool.ToDouble(dr["单位服务连接夜间净流量"]), 3);
                            }

                            // A zero value skips the row even when the area matches. An area whose
                            // index is exactly 0, or whose average flow is 0, is therefore left
                            // out of the chart.
                            if (value != 0 && baseList.ElementAt(i).id == DBTool.ToString(dr["AreaID"]))
                            {
                                ret.list.Add(new CommonStaData { xAxis = baseList.ElementAt(i).areaName, yAxis = value });
                                break;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ee)
            {

                // Errors reach the caller as exceptions here, not as a Status as in the statistics
                // methods below.
                throw ee;
            }

            return ret;
        }

        /// <summary>
        /// 评估单指标分布统计
        /// </summary>
        /// <param name="index">指标名称</param>
        /// <returns></returns>
        public List<CommonStaData> QueryEvalStatis(string index)
        {
            // The three grade buckets are seeded in fixed A, B, C order so all of them appear even
            // when empty. Their counts start at the CommonStaData default for yAxis.
            List<CommonStaData> ret = new List<CommonStaData>();
            ret.AddRange(new CommonStaData[]{
                     new CommonStaData { xAxis = "A(较好)" },
                     new CommonStaData { xAxis = "B(一般)" },
                     new CommonStaData { xAxis = "C(较差)" }
                    });
            try
            {

                string errMsg = "";
                double limitAB = 0;
                double limitBC = 0;

                DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_EVAL_INDEX where 指标='{0}'", index == null ? null : index.Replace("'", "''")), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                if (dt.Rows.Count > 0)
                {
                    limitAB = DBTool.ToDouble(dt.Rows[0]["AB界限"]);
                    limitBC = DBTool.ToDouble(dt.Rows[0]["BC界限"]);
                }
                else
                {
                    // Without a threshold row no grading is possible, so an unknown index returns
                    // only the three seeded buckets.
                    return ret;
                }

                List<double> valueList = new List<double>();

                if (index == "管网漏失指数")
                {
                    // row_number per AreaID ordered by date descending keeps only each area's
                    // latest month with a positive ILI. It is limited to undeleted, completed
                    // areas, so the distribution can mix months across areas. Unlike
                    // QuerySingleIndexEval, no administrative level filter applies.
                    dt = DataBaseHelper.ExecuteDataTable("select * from (select *,row_number() over (partition by AreaID order by date desc) r from CIV_DMA_OPER_MONTHSTAT a where ILI is not null and ILI> 0 and exists (select 1 from CIV_DMA_AREA b where a.AreaID=b.ID and b.是否删除<>1 and b.完成状态='完成')) t where t.r=1", out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        throw new Exception(errMsg);
                    }
                    foreach (DataRow dr in dt.Rows)
                    {
                        valueList.Add(DBTool.ToDouble(dr["ILI"]));
                    }
                }
                else
                {
                    // Takes the latest daily row for each undeleted, completed area, so different
                    // areas may contribute different days.
                    dt = DataBaseHelper.ExecuteDataTable("select * from (select *,row_number() over (partition by AreaID order by 日期 desc) r from CIV_DMA_OPER_DAYSTAT a where exists (select 1 from CIV_DMA_AREA b where a.AreaID=b.ID and b.是否删除<>1 and b.完成状态='完成')) t where t.r=1", out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        throw new Exception(errMsg);
                    }

                    foreach (DataRow dr in dt.Rows)
                    {
                        double value = 0;
                        if (index == "最小夜间流量/日平均流量")
                        {
                            value = DBTool.ToDouble(dr["平均流量"]) == 0 ? 0 : Math.Round(DBTool.ToDouble(dr["最小夜间流量"]) * 1.0 / DBTool.ToDouble(dr["平均流量"]), 4);
                        }
                        else if (index == "单位管长夜间净流量")
                        {
                            value = Math.Round(DBTool.ToDouble(dr["单位管长夜间净流量"]), 2);
                        }
                        else if (index == "单位服务连接夜间净流量")
                        {
                            value = Math.Round(DBTool.ToDouble(dr["单位服务连接夜间净流量"]), 3);
                        }
                        // Zero values are not counted, which matches QuerySingleIndexEval. An
                        // unrecognised index name therefore leaves all buckets at their starting
                        // value.
                        if (value != 0)
                        {
                            valueList.Add(value);
                        }
                    }
                }

                // A value at or below limitAB is graded A, a value above limitAB up to limitBC is
                // graded B, and anything higher is graded C. Example with limitAB 2 and limitBC 4:
                // 2 → A, 3.5 → B, 4.01 → C. If limitBC is below limitAB, nothing is ever graded B.
                foreach (double value in valueList)
                {
                    string evalLevel = "";
                    if (value <= limitAB)
                    {
                        evalLevel = "A(较好)";
                    }
                    else if (value > limitAB && value <= limitBC)
                    {
                        evalLevel = "B(一般)";
                    }
                    else
                    {
                        evalLevel = "C(较差)";
                    }

                    // evalLevel is always one of the three seeded labels, so each value increments
                    // one of the existing buckets.
                    bool exists = false;
                    foreach (CommonStaData csd in ret)
                    {
                        if (csd.xAxis == evalLevel)
                        {
                            exists = true;
                            csd.yAxis += 1;
                            break;
                        }
                    }
                    if (!exists)
                    {
                        ret.Add(new CommonStaData { xAxis = evalLevel, yAxis = 1 });
                    }

                }

            }
            catch (System.Exception ee)
            {
                throw ee;
            }

            return ret;
        }

        /// <summary>
        /// 查询评估结果
        /// </summary>
        /// <param name="level">行政级别</param>
        /// <returns></returns>
        public DMAEvalResult QueryDMAEvalResult(string level)
        {
            // Returned as constructed, with no index list, when no completed area exists at this
            // level.
            DMAEvalResult ret = new DMAEvalResult();

            try
            {


                string errMsg = "";

                List<DMABaseData> baseList = QueryBaseDMAByLevel(level, " and cte.完成状态='完成'");
                if (baseList.Count <= 0)
                {
                    return ret;
                }

                // Every index's thresholds are loaded regardless of level, in the order the table
                // returns them.
                DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_EVAL_INDEX"), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                foreach (DataRow dr in dt.Rows)
                {
                    ret.indexList.Add(new EvalIndex { indexName = DBTool.ToString(dr["指标"]), limitAB = DBTool.ToDouble(dr["AB界限"]), limitBC = DBTool.ToDouble(dr["BC界限"]) });
                }


                // Each area's latest daily row is left-joined to its latest month with a non-null
                // ILI. An area with daily data but no such month gets a null ILI column. Unlike
                // the two queries above, zero or negative ILI is not filtered out here.
                dt = DataBaseHelper.ExecuteDataTable(string.Format("select x.*,y.ILI from (select * from (select *,ROW_NUMBER() over (partition by AreaID order by 日期 desc) r from CIV_DMA_OPER_DAYSTAT) x where r=1) x left join (select * from (select *,ROW_NUMBER() over (partition by AreaID order by Date desc) r from CIV_DMA_OPER_MONTHSTAT where ILI is not null) x where r=1) y on x.AreaID=y.AreaID"), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }


                // One DMAEvalData is built per completed area that has a daily row, in baseList
                // order. Rounding matches the other queries (ratio 4 places, pipe 2, service 3,
                // ILI 2). Zero values are kept here, not dropped.
                for (int i = 0; i < baseList.Count; i++)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (baseList.ElementAt(i).id == DBTool.ToString(dr["AreaID"]))
                        {
                            ret.evalList.Add(
                                new DMAEvalData
                                {
                                    id = baseList.ElementAt(i).id,
                                    areaName = baseList.ElementAt(i).areaName,
                                    mnfAvg = DBTool.ToDouble(dr["平均流量"]) == 0 ? 0 : Math.Round(DBTool.ToDouble(dr["最小夜间流量"]) * 1.0 / DBTool.ToDouble(dr["平均流量"]), 4),
                                    pipeFlow = Math.Round(DBTool.ToDouble(dr["单位管长夜间净流量"]), 2),
                                    serviceFlow = Math.Round(DBTool.ToDouble(dr["单位服务连接夜间净流量"]), 3),
                                    ili = Math.Round(DBTool.ToDouble(dr["ILI"]), 2)
                                }
                                );
                            break;
                        }
                    }
                }

            }
            catch (System.Exception ee)
            {
                throw ee;
            }

            return ret;
        }

        #endregion

        #region 日月统计方式

        /// <summary>
        /// 月统计
        /// </summary>
        /// <param name="month"></param>
        /// <returns></returns>
        public Status DMAMonthStatistics(string month = "")
        {
            // When every step succeeds, this freshly built Status is returned. When a step fails,
            // that step's own Status is returned, and an exception becomes "-1002" with its
            // message.
            Status status = new Status();
            try
            {
                Status result;
                //分区总体水量平衡
                if (string.IsNullOrWhiteSpace(month))
                {
                    // Without a month, the target is the current month once now has passed the
                    // current month's supply-cycle end, and otherwise the previous month. Example:
                    // if the cycle ends on the 25th, a run on the 26th picks this month and a run
                    // on the 20th picks last month. The end string parses as midnight, so any time
                    // on the 25th itself already counts as past.
                    DateTime now = DateTime.Now;
                    string endMonthDate = BaseParam.EndMonthSupplyCycle(now.ToString("yyyy-MM"));
                    if (DateTime.Compare(now, Convert.ToDateTime(endMonthDate)) > 0)
                    {
                        month = now.ToString("yyyy-MM");
                    }
                    else
                    {
                        month = now.AddMonths(-1).ToString("yyyy-MM");
                    }
                }

                // The month string goes to the balance steps unchanged, so a caller-supplied value
                // must already be in the "yyyy-MM" form those steps format into SQL.
                result = CalcWholeWaterBalance(month);
                if (result.statusCode != "0000")
                {
                    return result;
                }

                //分区分类类型水量平衡
                result = CalcWaterBalance(month);
                if (result.statusCode != "0000")
                {
                    return result;
                }

                //月统计
                result = CalcOperMonthStat(month);
                if (result.statusCode != "0000")
                {
                    return result;
                }

            }
            catch (System.Exception ex)
            {
                status.statusCode = "-1002";
                status.errMsg = ex.Message;
            }

            return status;
        }

        /// <summary>
        /// 日统计
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public Status DMADailyStatistics(string date = "")
        {
            Status status = new Status();

            try
            {
                string errMsg = "";
                // Every area not flagged deleted gets a daily row, whatever its 完成状态, so the
                // evaluation queries later filter to completed areas themselves.
                DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_DMA_AREA where 是否删除<>1"), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    status.statusCode = "-1001";
                    status.errMsg = errMsg;
                    return status;
                }

                // With no date given, the job computes yesterday, formatted as yyyy-MM-dd to match
                // the 日期 key of the upsert.
                if (string.IsNullOrEmpty(date))
                {
                    DateTime now = DateTime.Now;
                    now = now.AddDays(-1);
                    date = now.ToString("yyyy-MM-dd");
                }
                // Areas are processed one at a time. DMANewLeakageCalc runs only after every
                // area's upsert has succeeded, because any failed upsert returns early.
                foreach (DataRow dr in dt.Rows)
                {
                    string id = DBTool.ToString(dr["ID"]);
                    double pipeLength = DBTool.ToDouble(dr["管网长度"]);
                    int userCount = DBTool.ToInt(dr["用户数量"]);
                    int serviceCount = DBTool.ToInt(dr["服务支管个数"]);
                    // A null result means no flow data for that day, and every flow figure below
                    // then falls back to 0.
                    DailyFlowData df = QueryDMADailyFlowByDate(id, date);

                    //供水量
                    double totalSupply = BaseQuery.GetDMASupplyByDate(id, date);

                    // The night net flow is the minimum night flow minus NightUseQuota × user
                    // count. Example: mnfFlow 20, quota 0.005 and 1000 users give 15. With 30 of
                    // pipe that gives 15/30 = 0.5, and with 60 service connections 0.25. Nothing
                    // clamps the result, so it goes negative when the quota term exceeds mnfFlow.
                    // A zero pipe length or service count yields 0 instead of dividing.
                    double nightPureFlow = df != null ? df.mnfFlow - BaseParam.NightUseQuota * userCount : 0;

                    //单位管长夜间净流量
                    double pipePureFlow = pipeLength != 0 ? Math.Round(nightPureFlow * 1.0 / pipeLength, 2) : 0;
                    //单位服务连接夜间净流量
                    double serPureFlow = serviceCount != 0 ? Math.Round(nightPureFlow * 1.0 / serviceCount, 4) : 0;

                    // The merge is keyed on AreaID plus 日期, so re-running a date overwrites that
                    // area's row instead of adding one. An affected-row count of 0 or less stops
                    // the loop with "-1000". Areas already written in this run stay written.
                    if (
                        DataBaseHelper.ExecuteNonQuery(string.Format(@"merge into CIV_DMA_OPER_DAYSTAT a 
                                using (select '{0}' dmaid,{1} 单位管长夜间净流量,{2} 最小夜间流量,{3} 平均流量,{4} 累计供水量,{5} 单位服务连接夜间净流量,'{6}' date,{7} 最大流量) b 
                                on a.AreaID=b.dmaid and a.日期=b.date 
                                when matched then update set a.单位管长夜间净流量=b.单位管长夜间净流量,a.最小夜间流量=b.最小夜间流量,a.平均流量=b.平均流量,a.累计供水量=b.累计供水量,a.单位服务连接夜间净流量=b.单位服务连接夜间净流量,a.最大流量=b.最大流量  
                                when not matched then insert(AreaID,日期,单位管长夜间净流量,最小夜间流量,平均流量,累计供水量,单位服务连接夜间净流量,最大流量) values(b.dmaid,b.date,b.单位管长夜间净流量,b.最小夜间流量,b.平均流量,b.累计供水量,b.单位服务连接夜间净流量,b.最大流量);",
                                id, pipePureFlow, df != null ? df.mnfFlow : 0, df != null ? df.avgFlow : 0, totalSupply, serPureFlow, date.Replace("'", "''"), df != null ? df.maxFlow : 0)
                                 , out errMsg) <= 0)
                    {
                        status.statusCode = "-1000";
                        status.errMsg = errMsg;
                        return status;
                    }
                }

                //漏失计算20180821
                DMANewLeakageCalc(date);
            }
            catch (System.Exception ex)
            {
                status.statusCode = "-1002";
                status.errMsg = ex.Message;
            }

            return status;
        }


        /// <summary>
        /// Follows the same month rule and step order as DMAMonthStatistics. The two balance steps
        /// come from a new SelveLia instance, and CalcOperMonthStat from this class. This variant
        /// tests the month with IsNullOrEmpty, so a whitespace month is passed on as it is.
        /// </summary>
        public Status DMAMonthStatistics_GL(string month = "")
        {
            Status status = new Status();

            try
            {
                Status result;
                //分区总体水量平衡
                if (string.IsNullOrEmpty(month))
                {
                    DateTime now = DateTime.Now;
                    string endMonthDate = BaseParam.EndMonthSupplyCycle(now.ToString("yyyy-MM"));
                    if (DateTime.Compare(now, Convert.ToDateTime(endMonthDate)) > 0)
                    {
                        month = now.ToString("yyyy-MM");
                    }
                    else
                    {
                        month = now.AddMonths(-1).ToString("yyyy-MM");
                    }
                }

                // A fresh SelveLia is created on each call, so nothing carries over from one
                // monthly run to the next.
                SelveLia gl = new SelveLia();
                result = gl.CalcWholeWaterBalance(month);
                if (result.statusCode != "0000")
                {
                    return result;
                }

                //分区分类类型水量平衡
                result = gl.CalcWaterBalance(month);
                if (result.statusCode != "0000")
                {
                    return result;
                }

                //月统计
                result = CalcOperMonthStat(month);
                if (result.statusCode != "0000")
                {
                    return result;
                }

            }
            catch (System.Exception ex)
            {
                status.statusCode = "-1002";
                status.errMsg = ex.Message;
            }

            return status;
        }



        /// <summary>
        /// 月统计
        /// </summary>
        /// <param name="month"></param>
        /// <returns></returns>
        public Status DMAMonthStatistics_QD(string month = "")
        {
            // The month and step order match DMAMonthStatistics, but the two balance steps are the
            // _QD methods below. Those methods sum meter readings instead of calling the shared
            // balance routines.
            Status status = new Status();

            try
            {
                Status result;

                //分区总体水量平衡
                if (string.IsNullOrWhiteSpace(month))
                {
                    DateTime now = DateTime.Now;
                    string endMonthDate = BaseParam.EndMonthSupplyCycle(now.ToString("yyyy-MM"));
                    if (DateTime.Compare(now, Convert.ToDateTime(endMonthDate)) > 0)
                    {
                        month = now.ToString("yyyy-MM");
                    }
                    else
                    {
                        month = now.AddMonths(-1).ToString("yyyy-MM");
                    }
                }

                // The whole balance is written before the per-area balances, so the whole balance
                // is already stored when the per-area step runs.
                result = CalcWholeWaterBalance_QD(month);
                if (result.statusCode != "0000")
                {
                    return result;
                }

                //分区分类类型水量平衡
                result = CalcWaterBalance_QD(month);
                if (result.statusCode != "0000")
                {
                    return result;
                }

                //月统计
                result = CalcOperMonthStat(month);
                if (result.statusCode != "0000")
                {
                    return result;
                }

            }
            catch (System.Exception ex)
            {
                status.statusCode = "-1002";
                status.errMsg = ex.Message;
            }

            return status;
        }

        /// <summary>
        /// 分区分类类型水量平衡统计
        /// </summary>
        /// <param name="month">月份</param>
        /// <returns></returns>
        private Status CalcWaterBalance_QD(string month = "")
        {
            Status status = new Status();

            try
            {
                // This fallback is the plain previous month, not the supply-cycle rule. Both
                // public callers always pass a month, so this fallback applies only to other
                // callers.
                if (string.IsNullOrEmpty(month))
                {
                    DateTime now = DateTime.Now;
                    now = now.AddMonths(-1);
                    month = now.ToString("yyyy-MM");
                }

                string cmdText = "";
                string errMsg = "";

                //查询dma分区列表
                cmdText = string.Format(@"select * from CIV_DMA_AREA a where a.是否删除<>1");
                // The area list is read once and drives one balance row per undeleted area.
                DataTable dtDma = DataBaseHelper.ExecuteDataTable(cmdText, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                
                // With no areas, the default status is returned and nothing is written.
                if (dtDma.Rows.Count <= 0)
                {
                    return status;
                }

                //查询远传水表表位点（台账表编号）
                cmdText = string.Format(@"select distinct 水表编号,X,Y from GISMeterRelation where x is not null and y is not null");
                // Meter positions are loaded once and reused for every area's point-in-polygon
                // test. Meters without coordinates can never be assigned to an area.
                DataTable dtMeter = DataBaseHelper.ExecuteDataTable(cmdText, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }

                
                // READDATE filters run from the sale-cycle start (inclusive) to its end
                // (exclusive). The years of those two bounds decide whether one or two yearly
                // WaterUseInfo tables are queried.
                string saleCycleStart = BaseParam.StartMonthSaleCycle(month);
                string saleCycleEnd = BaseParam.EndMonthSaleCycle(month);

                // yearStart comes from the month itself and names the table used when the sale
                // cycle stays within one year. Example: a January month whose sale cycle starts in
                // December reads both the previous year's table and the current year's.
                DateTime dt = Convert.ToDateTime(month + "-01");
                string yearStart = dt.ToString("yyyy");

                dt = Convert.ToDateTime(saleCycleStart);
                string yearReadDateStart = dt.ToString("yyyy");

                dt = Convert.ToDateTime(saleCycleEnd);
                string yearReadDateEnd = dt.ToString("yyyy");
                

                // For each area the steps are: collect the meters inside its polygon, stage them
                // in UserIdTemp, sum the three volumes, upsert the balance row, then correct it.
                foreach (DataRow dr in dtDma.Rows)
                {
                    string section = DBTool.ToString(dr["ID"]);

                    #region 创建表

                  
                    // One column of meter numbers, built fresh for each area.
                    DataTable dtUser = new DataTable();
                    dtUser.Columns.AddRange(new DataColumn[] { 
                                new DataColumn("id",typeof(string)) 
                            }
                    );

                    //查询所有的户表编号
                    string polygon = DBTool.ToString(dr["Geometry"]);
                    // Every meter is tested against this area's Geometry, so the work grows as
                    // meters × areas. A meter that lies inside two overlapping polygons is counted
                    // in both.
                    foreach (DataRow hdr in dtMeter.Rows)
                    {

                        if (BaseQuery.IsPtInPoly(polygon, DBTool.ToDouble(hdr["X"]), DBTool.ToDouble(hdr["Y"])))
                        {
                            DataRow drUser = dtUser.NewRow();
                            drUser[0] = DBTool.ToString(hdr["水表编号"]);

                            dtUser.Rows.Add(drUser);
                        }
                    }
                    
                    // With no meters, the merge only inserts a bare row or refreshes 分析时间. An
                    // existing row keeps its previous volume columns.
                    if(dtUser.Rows.Count <= 0)
                    {
                        cmdText = string.Format(
                            @"merge into CIV_DMA_WATER_BALANCE a using (select {0} AreaID,'{1}' 年月,getdate() 分析时间,getdate() 创建日期) b on a.areaid=b.areaid and a.年月=b.年月 and (a.是否删除=0 or a.是否删除 is null)
                                        when not matched then insert(AreaID,年月,分析时间,创建日期) values(b.AreaID,b.年月,b.分析时间,b.创建日期)
                                        when matched then update set a.分析时间=b.分析时间;", section, month);

                                    if (DataBaseHelper.ExecuteNonQuery(cmdText, out errMsg) <= 0)
                                    {
                                        status.statusCode = "-1002";
                                        status.errMsg = errMsg;
                                        return status;
                                    }
                        // The correction runs for meterless areas too, before moving on without
                        // touching UserIdTemp.
                        BaseOper.CorrectDMABalance(section, month);
                        continue;
                    }

                    //userid 先落地再取出来做参数，不然参数太长
                    cmdText = "IF OBJECT_ID ('UserIdTemp', 'U') IS NOT NULL begin DROP TABLE UserIdTemp end;";
                    // The table is dropped and recreated for each area so that it holds only this
                    // area's meter numbers.
                    cmdText += "CREATE TABLE UserIdTemp(id varchar(50));";

                    DataBaseHelper.ExecuteNonQuery(cmdText, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        throw new Exception(errMsg);
                    }

               
                    // The bulk copy opens its own connection, so UserIdTemp is a permanent table
                    // and not a session temp table. The queries that follow read it through
                    // DataBaseHelper's separate connection.
                    using (SqlConnection sqlConnection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                    {
                        sqlConnection.Open();
                        using (SqlBulkCopy bulkCopy = new SqlBulkCopy(sqlConnection))
                        {
                            bulkCopy.DestinationTableName = "UserIdTemp";
                            bulkCopy.WriteToServer(dtUser);
                        }
                    }
                   
                    
                    #endregion

                    #region 总计量

                    //计费计量用水量
                    string conditionJF = string.Format(@"a.READDATE>='{0}' and a.READDATE<'{1}' and a.ID<>'0' and a.IsCharge<>-1",
                        saleCycleStart,
                        saleCycleEnd);

                    // Unlike conditionJF, this condition refers to alias c, so it is only valid in
                    // the statements that join WaterMeterInfo as c.
                    string conditionJF_SX = string.Format(@"a.READDATE>='{0}' and a.READDATE<'{1}' and a.IsCharge=-1 and c.BOOKNO like '%17D'",
                       saleCycleStart,
                       saleCycleEnd);

                    // These condition strings are combined with the same "a" alias for
                    // WaterUseInfo in every statement below.
                    string conditionMF = string.Format(@"a.READDATE>='{0}' and a.READDATE<'{1}' and a.ID='0'",
                        saleCycleStart,
                        saleCycleEnd);

                    //查询数据
                    if (yearReadDateStart == yearReadDateEnd)
                    {
                        // The three result sets come back in the order they are appended.
                        // Tables[0] holds the conditionJF total, Tables[1] the conditionJF_SX
                        // total and Tables[2] the conditionMF total, so reordering these
                        // statements changes which column each total is stored in.
                        cmdText = string.Format(@"select isnull(sum(WATERVOLUME),0) total from WaterUseInfo{0} a,UserIdTemp b where a.USERID=b.id and {1};", yearStart, conditionJF);
                        cmdText += string.Format(@"select isnull(sum(WATERVOLUME),0) total from WaterUseInfo{0} a,UserIdTemp b,WaterMeterInfo c where a.USERID=b.id and a.USERID=c.USERID and {1};", yearStart, conditionJF_SX);
                        cmdText += string.Format(@"select isnull(sum(WATERVOLUME),0) total from WaterUseInfo{0} a,UserIdTemp b where a.USERID=b.id and {1};", yearStart, conditionMF);
                    }
                    else
                    {
                        // When the cycle spans two years, each yearly table is summed with isnull
                        // and the two sums are added through UNION ALL. A year with no matching
                        // rows therefore adds 0.
                        cmdText = string.Format(@"select sum(water) total from (select isnull(sum(WATERVOLUME),0) water from WaterUseInfo{0} a,UserIdTemp b where a.USERID=b.id and {2}
UNION ALL
select isnull(sum(WATERVOLUME),0) water from WaterUseInfo{1} a,UserIdTemp b where a.USERID=b.id and {2}) x;", yearReadDateStart, yearReadDateEnd, conditionJF);

                        cmdText += string.Format(@"select sum(water) total from (select isnull(sum(WATERVOLUME),0) water from WaterUseInfo{0} a,UserIdTemp b,WaterMeterInfo c where a.USERID=b.id and a.USERID=c.USERID and {2}
UNION ALL
select isnull(sum(WATERVOLUME),0) water from WaterUseInfo{1} a,UserIdTemp b,WaterMeterInfo c where a.USERID=b.id and a.USERID=c.USERID and {2}) x;", yearReadDateStart, yearReadDateEnd, conditionJF_SX);

                        cmdText += string.Format(@"select sum(water) total from (select isnull(sum(WATERVOLUME),0) water from WaterUseInfo{0} a,UserIdTemp b where a.USERID=b.id and {2}
UNION ALL
select isnull(sum(WATERVOLUME),0) water from WaterUseInfo{1} a,UserIdTemp b where a.USERID=b.id and {2}) x;", yearReadDateStart, yearReadDateEnd, conditionMF);
                    }

                    //清除临时表
                    cmdText += "IF OBJECT_ID ('UserIdTemp', 'U') IS NOT NULL begin DROP TABLE UserIdTemp end;";

                    // The drop at the end of the batch runs after the three selects. If the batch
                    // fails before the drop, the next area's drop-and-create still clears the
                    // table.
                    DataSet ds = DataBaseHelper.ExecuteDataSet(cmdText, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        throw new Exception(errMsg);
                    }

                    // Tables[1] is stored as 免费计量用水量 and Tables[2] as 计费未计量用水量.
                    double doubleTotalJefjl = ds.Tables[0].Rows.Count > 0 ? DBTool.ToDouble(ds.Tables[0].Rows[0]["total"]) : 0.0;
                    double doubleTotalMfjl = ds.Tables[1].Rows.Count > 0 ? DBTool.ToDouble(ds.Tables[1].Rows[0]["total"]) : 0.0;
                    double doubleTotalJfwjl = ds.Tables[2].Rows.Count > 0 ? DBTool.ToDouble(ds.Tables[2].Rows[0]["total"]) : 0.0;

                    // The merge matches only rows whose 是否删除 is 0 or null, so a row flagged
                    // deleted for the same month is left alone and a new one is inserted. AreaID
                    // is written unquoted, so section is placed in the SQL as a bare literal.
                    cmdText = string.Format(
                            @"merge into CIV_DMA_WATER_BALANCE a using (select {0} AreaID,'{1}' 年月,getdate() 分析时间,getdate() 创建日期,", section, month)
                    + string.Format(@"{0} 计费计量用水量,{1} 免费计量用水量,{2} 计费未计量用水量) b ", doubleTotalJefjl, doubleTotalMfjl, doubleTotalJfwjl)
                                    + @"on a.areaid=b.areaid and a.年月=b.年月 and (a.是否删除=0 or a.是否删除 is null)
                                        when not matched then insert(AreaID,年月,分析时间,创建日期,计费计量用水量,免费计量用水量,计费未计量用水量) values(b.AreaID,b.年月,b.分析时间,b.创建日期,b.计费计量用水量,b.免费计量用水量,b.计费未计量用水量)
                                        when matched then update set a.分析时间=b.分析时间,a.计费计量用水量=b.计费计量用水量,a.免费计量用水量=b.免费计量用水量,a.计费未计量用水量=b.计费未计量用水量;";

                    // A failed upsert stops the remaining areas with "-1002". Balances already
                    // written for earlier areas in this run stay in place.
                    if (DataBaseHelper.ExecuteNonQuery(cmdText, out errMsg) <= 0)
                    {
                        status.statusCode = "-1002";
                        status.errMsg = errMsg;
                        return status;
                    }

                    #endregion
                    // The correction runs only after this area's volumes are stored, so it works
                    // on the values just written.
                    BaseOper.CorrectDMABalance(section, month);
                }

            }
            catch (System.Exception ex)
            {
                // Exceptions from this step become "-1003". The monthly caller returns that status
                // and skips CalcOperMonthStat.
                status.statusCode = "-1003";
                status.errMsg = ex.Message;
            }

            return status;

        }

        /// <summary>
        /// 单元内部总体水量平衡统计
        /// </summary>
        /// <param name="month">月份</param>
        /// <returns></returns>
        private Status CalcWholeWaterBalance_QD(string month = "")
        {
            Status status = new Status();

            try
            {
                string cmdText = "";
                string errMsg = "";

                // appCode becomes the AreaID of the single balance row written below. No meter or
                // area filter applies, so every user's volume is summed.
                string appCode = "-1";

                if (string.IsNullOrEmpty(month))
                {
                    DateTime now = DateTime.Now;
                    now = now.AddMonths(-1);
                    month = now.ToString("yyyy-MM");
                }

                // The sale-cycle bounds and year selection work the same way as in
                // CalcWaterBalance_QD.
                string saleCycleStart = BaseParam.StartMonthSaleCycle(month);
                string saleCycleEnd = BaseParam.EndMonthSaleCycle(month);

                DateTime dt = Convert.ToDateTime(month + "-01");
                string yearStart = dt.ToString("yyyy");

                dt = Convert.ToDateTime(saleCycleStart);
                string yearReadDateStart = dt.ToString("yyyy");

                dt = Convert.ToDateTime(saleCycleEnd);
                string yearReadDateEnd = dt.ToString("yyyy");

                // No alias is needed here because these statements read WaterUseInfo alone.
                string conditionJF = string.Format(@"READDATE>='{0}' and READDATE<'{1}' and ID<>'0' and IsCharge<>-1",
                        saleCycleStart,
                        saleCycleEnd);

                // Uses aliases a and b because these statements join WaterMeterInfo as b, unlike
                // the per-area method, where b is the staging table.
                string conditionJF_SX = string.Format(@"a.READDATE>='{0}' and a.READDATE<'{1}' and a.IsCharge=-1 and b.BOOKNO like '%17D'",
                       saleCycleStart,
                       saleCycleEnd);


                // Selects readings where ID is '0'. Its total becomes the third result set and is
                // stored as 计费未计量用水量.
                string conditionMF = string.Format(@"READDATE>='{0}' and READDATE<'{1}' and ID='0'",
                     saleCycleStart,
                     saleCycleEnd);

                //查询数据
                if (yearReadDateStart == yearReadDateEnd)
                {
                    // When the cycle stays in one year, the single table named by yearStart is
                    // read for all three totals.
                    cmdText = string.Format(@"select isnull(sum(WATERVOLUME),0) total from WaterUseInfo{0} where {1};", yearStart, conditionJF);
                    cmdText += string.Format(@"select isnull(sum(WATERVOLUME),0) total from WaterUseInfo{0} a,WaterMeterInfo b where a.USERID=b.USERID and {1};", yearStart, conditionJF_SX);
                    cmdText += string.Format(@"select isnull(sum(WATERVOLUME),0) total from WaterUseInfo{0} where {1};", yearStart, conditionMF);
                }
                else
                {
                    // In the two-year case, each year's sum is wrapped in isnull, so a year with
                    // no matching rows still adds 0.
                    cmdText = string.Format(@"select sum(water) total from (select isnull(sum(WATERVOLUME),0) water from WaterUseInfo{0} where {2}
                                                UNION ALL
                                                select isnull(sum(WATERVOLUME),0) water from WaterUseInfo{1} where {2}) x;", yearReadDateStart, yearReadDateEnd, conditionJF);
                        
                    cmdText += string.Format(@"select sum(water) total from (select isnull(sum(WATERVOLUME),0) water from WaterUseInfo{0} a,WaterMeterInfo b where a.USERID=b.USERID and {2}
                                                UNION ALL
                                                select isnull(sum(WATERVOLUME),0) water from WaterUseInfo{1} a,WaterMeterInfo b where a.USERID=b.USERID and {2}) x;", yearReadDateStart, yearReadDateEnd, conditionJF_SX);

                    cmdText += string.Format(@"select sum(water) total from (select isnull(sum(WATERVOLUME),0) water from WaterUseInfo{0} where {2}
                                                UNION ALL
                                                select isnull(sum(WATERVOLUME),0) water from WaterUseInfo{1} where {2}) x;", yearReadDateStart, yearReadDateEnd, conditionMF);
                }

                // Result-set order matches the per-area method, so the same column mapping applies
                // below.
                DataSet ds = DataBaseHelper.ExecuteDataSet(cmdText, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
               
                // The three totals follow the same table-to-column mapping as CalcWaterBalance_QD.
                double doubleTotalJefjl = ds.Tables[0].Rows.Count > 0 ? DBTool.ToDouble(ds.Tables[0].Rows[0]["total"]) : 0.0;
                double doubleTotalMfjl = ds.Tables[1].Rows.Count > 0 ? DBTool.ToDouble(ds.Tables[1].Rows[0]["total"]) : 0.0;
                double doubleTotalJfwjl = ds.Tables[2].Rows.Count > 0 ? DBTool.ToDouble(ds.Tables[2].Rows[0]["total"]) : 0.0;

                // The upsert is keyed on AreaID appCode and 年月, so re-running a month overwrites
                // that month's whole row instead of adding another.
                cmdText = string.Format(
                        @"merge into CIV_DMA_WATER_BALANCE a using (select {0} AreaID,'{1}' 年月,getdate() 分析时间,getdate() 创建日期,", appCode, month)
                + string.Format(@"{0} 计费计量用水量,{1} 免费计量用水量,{2} 计费未计量用水量) b ", doubleTotalJefjl, doubleTotalMfjl, doubleTotalJfwjl)
                                + @"on a.areaid=b.areaid and a.年月=b.年月 and (a.是否删除=0 or a.是否删除 is null)
                                        when not matched then insert(AreaID,年月,分析时间,创建日期,计费计量用水量,免费计量用水量,计费未计量用水量) values(b.AreaID,b.年月,b.分析时间,b.创建日期,b.计费计量用水量,b.免费计量用水量,b.计费未计量用水量)
                                        when matched then update set a.分析时间=b.分析时间,a.计费计量用水量=b.计费计量用水量,a.免费计量用水量=b.免费计量用水量,a.计费未计量用水量=b.计费未计量用水量;";

                // A result of 0 or fewer affected rows returns "-1002" before the correction runs.
                if (DataBaseHelper.ExecuteNonQuery(cmdText, out errMsg) <= 0)
                {
                    status.statusCode = "-1002";
                    status.errMsg = errMsg;
                    return status;
                }
                
                // The correction receives appCode as the area, matching the row just written.
                BaseOper.CorrectDMABalance(appCode, month);
            }
            catch (System.Exception ex)
            {
                // Exceptions become "-1003", and the monthly caller then stops before the per-area
                // balances.
                status.statusCode = "-1003";
                status.errMsg = ex.Message;
            }
            return status;
             
        }
        #endregion
    }
}
