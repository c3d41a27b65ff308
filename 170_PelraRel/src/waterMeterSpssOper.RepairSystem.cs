/*
 * Builds user-evaluation statistics and detail listings by composing SQL text and folding the
 * returned tables into UserOptionReportModel rows. GetUserOptionReport counts records in 户表报装申请.
 * GetRepairSystem counts repair event tables joined to their SMS backfill tables. Both take a date
 * window either from caller dates or from a water-company year plus the configured statistics
 * start day. They also bucket each record into a month, moving days on or after the start day into
 * the next month. GetRepairSystemProjectType and GetRepairSystemStationList read the configured
 * event tables and station names, and ShowEventDetail returns the individual records behind one
 * report cell, using the same time columns and evaluation categories as the counts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;

using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using Robot;
using CityServer.Lawer;
using PelraRel.Code.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using PelraRel.Code;

namespace PelraRel
{
    public partial class waterMeterSpssOper
    {
        #region 获取用户评价表达度分析
        /// <summary>
        /// 获取用户评价表达分析
        /// </summary>
        /// <param name="swTime">水司时间</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="flag">标识</param>
        /// <param name="queryInfo">查询信息</param>
        public List<PelraRel.Code.Model.UserOptionReportModel> GetUserOptionReport(string timeType,string projectType, string businessType, string dateTo, string dateFrom, string swTime, string flag, string queryInfo, out string strStatusCode, out string strErrMsg)
        {
            // Status "0000" means success. The catch block below switches it to "0001" and puts
            // the exception message in strErrMsg.
            strStatusCode = "0000";
            strErrMsg = "";

            List<PelraRel.Code.Model.UserOptionReportModel> dataList = new List<PelraRel.Code.Model.UserOptionReportModel>();
            // The configured day of month at which statistics roll over. It shapes both the yearly
            // window and the month bucketing in the SQL, and "22" is used when the dictionary has
            // no value.
            string dataDictValue = WorkFlowSupport.getDataDictValue("查询统计起始日");
            string time_From;
            string time_To = "";
            if (string.IsNullOrWhiteSpace(dataDictValue))
            {
                dataDictValue = "22";
            }
            if (flag == "自定义日期")
            {
                // Custom dates are used as given. They must also parse with Convert.ToDateTime,
                // because they are formatted into the 日期 label after the query.
                time_From = dateFrom;
                time_To = dateTo;
            }
            else
            {
                // For swTime Y and start day 22 the window is (Y-1)-12-22 00:00:00 to Y-12-22
                // 00:00:00. A swTime that is not an integer throws here, before the try block, so
                // the exception reaches the caller instead of becoming status 0001.
                time_From = Convert.ToInt32(swTime) - 1 + "-12-" + dataDictValue + " 00:00:00";
                time_To = swTime + "-12-" + Convert.ToInt32(dataDictValue) + " 00:00:00";
            }
            string dateWhere = "";
            string time = "";
            // Chooses the column of 户表报装申请 used for both the date filter and the month bucketing.
            // 工单发起时间 reads 上报时间, and the other two options read the column of the same name.
            switch (timeType)
            {
                case "工单发起时间":
                    time = "上报时间";
                    break;
                case "短信发送时间":
                    time = timeType;
                    break;
                case "用户评价时间":
                    time = timeType;
                    break;
                default:
                    time = "";
                    break;
            }
            // The inner query takes, per evaluation and timestamp, the year and a month that moves
            // up by one when the day exceeds {2}, the start day minus one. With start day 22, a
            // record on day 22 of March counts as April, and late December becomes month 13. The
            // outer query counts each category per year and month, with NULL mapped to 为空.
            // Example: evaluations 满意, NULL, 超时未评价 and some other text give 满意 1, 超时未评价 1, 未超时未评价
            // 1, 其他 1, 已评价合计 2 and 月份合计 4.
            string queryStatisticsSql = "select x1.* from (select 年份,月份,sum(case ISNULL(用户评价,'为空') when '满意' then 1 else 0 end) 满意条数,sum(case ISNULL(用户评价,'为空') when '一般' then 1 else 0 end) 一般条数,\r\n                    sum(case ISNULL(用户评价,'为空') when '不满意' then 1 else 0 end) 不满意条数,sum(case ISNULL(用户评价,'为空') when '未通水' then 1 else 0 end) 未通水条数,sum(case ISNULL(用户评价,'为空') when '工作人员存在吃拿卡要等行为' then 1 else 0 end) 存在吃拿卡要行为条数,\r\n                    sum(case ISNULL(用户评价,'为空') when '满意' then 0 when '一般' then 0 when '不满意' then 0 when '未通水' then 0 when '工作人员存在吃拿卡要等行为' then 0 when '超时未评价'then 1 else 0 end) 超时未评价条数,\r\n                    sum(case ISNULL(用户评价,'为空') when '满意' then 0 when '一般' then 0 when '不满意' then 0 when '未通水' then 0 when '工作人员存在吃拿卡要等行为' then 0 when '超时未评价'then 0 when '为空'then 1 else 0 end) 未超时未评价条数,\r\n                    sum(case ISNULL(用户评价,'为空') when '满意' then 0 when '一般' then 0 when '不满意' then 0 when '未通水' then 0 when '工作人员存在吃拿卡要等行为' then 0 when '超时未评价'then 0 when '为空'then 0 else 1 end) 其他条数,\r\n                    sum(case ISNULL(用户评价,'为空') when '满意' then 1 when '一般' then 1 when '不满意' then 1 when '未通水' then 1 when '工作人员存在吃拿卡要等行为' then 1 when '超时未评价'then 0 when '为空'then 0 else 1 end) 已评价合计条数,\r\n                    sum(case ISNULL(用户评价,'为空') when '满意' then 1 when '一般' then 1 when '不满意' then 1 when '未通水' then 1 when '工作人员存在吃拿卡要等行为' then 1 else 1 end) 月份合计条数 \r\n                    from (select DATEPART(year,{1}) 年份, sum(case when DATEPART(DAY,{1})>{2} then (DATEPART(MONTH,{1})+1) else DATEPART(MONTH,{1}) end) 月份,用户评价 from 户表报装申请 where 短信发送时间 is not null and 短信发送时间!='' and (是否删除 is null or 是否删除 <>1 ) {0} GROUP BY 用户评价,{1})t  group by 年份,月份)x1 order by 月份";
            // BETWEEN includes both ends, so a record stamped exactly at time_To is still
            // selected.
            dateWhere += string.Format(" and {0}  between '{1}' and '{2}'", time, SqlText(time_From), SqlText(time_To));
            // Optional filters are appended only when non-empty, and each value passes through
            // SqlText before being embedded.
            if (!string.IsNullOrEmpty(projectType))
            {
                dateWhere += string.Format("and 申报业务类型='{0}'", SqlText(projectType));
            }
            if (!string.IsNullOrEmpty(businessType))
            {
                dateWhere += string.Format("and 业务性质='{0}'", SqlText(businessType));
            }
            if (!string.IsNullOrEmpty(queryInfo))
            {
                // The free-text query matches 工单编号, 申报人姓名 or 联系人电话号码 anywhere in the value.
                dateWhere += string.Format(" and (工单编号 like '%{0}%' or 申报人姓名 like '%{0}%' or 联系人电话号码 like '%{0}%') ", SqlText(queryInfo));
            }
            // {0} receives the accumulated filter, {1} the time column, and {2} the start day
            // minus one, which is the threshold of the DAY comparison.
            queryStatisticsSql = string.Format(queryStatisticsSql, dateWhere, time,DBTool.ToInt(dataDictValue)-1);
            try
            {
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(queryStatisticsSql, out strErrMsg);

                // For a custom range, everything collapses into one model carrying only the 年度合计
                // fields and the 日期 label, with no per-month rows.
                if (flag == "自定义日期")
                {
                    UserOptionReportModel userModel = new UserOptionReportModel();
                    List<int> listMonth = new List<int>();
                    foreach (DataRow row in dt.Rows)
                    {
                        if (!listMonth.Contains(Convert.ToInt32(row["月份"])))
                        {
                            listMonth.Add(Convert.ToInt32(row["月份"]));

                        }
                    }
                    userModel.日期 = (DBTool.ToDateString(Convert.ToDateTime(time_From), "yyyy-MM-dd") + " 至 " + DBTool.ToDateString(Convert.ToDateTime(time_To), "yyyy-MM-dd"));
                    // Each row's month appears exactly once in listMonth, so this double loop adds
                    // every row exactly once, and the result equals a plain sum over all rows. An
                    // empty table yields one model with zero totals rather than an error.
                    for (int i = 0; i < listMonth.Count; i++)
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            if (listMonth[i] == DBTool.ToInt(dt.Rows[j]["月份"]))
                            {
                                userModel.满意年度合计条数 += DBTool.ToInt(dt.Rows[j]["满意条数"]);
                                userModel.一般年度合计条数 += DBTool.ToInt(dt.Rows[j]["一般条数"]);
                                userModel.不满意年度合计条数 += DBTool.ToInt(dt.Rows[j]["不满意条数"]);
                                userModel.未通水年度合计条数 += DBTool.ToInt(dt.Rows[j]["未通水条数"]);
                                userModel.存在吃拿卡要行为年度合计条数 += DBTool.ToInt(dt.Rows[j]["存在吃拿卡要行为条数"]);
                                userModel.超时未评价年度合计条数 += DBTool.ToInt(dt.Rows[j]["超时未评价条数"]);
                                userModel.未超时未评价年度合计条数 += DBTool.ToInt(dt.Rows[j]["未超时未评价条数"]);
                                userModel.其他年度合计条数 += DBTool.ToInt(dt.Rows[j]["其他条数"]);
                                userModel.已评价年度合计条数 += DBTool.ToInt(dt.Rows[j]["已评价合计条数"]);
                                userModel.年度合计条数 += DBTool.ToInt(dt.Rows[j]["月份合计条数"]);
                            }
                        }
                    }
                    dataList.Add(userModel);
                }
                else
                {
                    // In year mode, rows from the previous year's December after the start day
                    // arrive as month 13 of that year and are relabelled as month 1. Rows with
                    // month 13 in swTime itself keep 13 and are not picked up by the 1..12 loop
                    // below.
                    foreach (DataRow dtmodel in dt.Rows)
                    {
                        if (dtmodel["年份"].ToString() != swTime && dtmodel["月份"].ToString() == "13")
                        {
                            dtmodel["月份"] = "1";
                        }
                    }
                    // An empty result becomes the exception caught below, so the caller gets
                    // status 0001, the message 未查询到数据 and an empty list.
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        throw new Exception("未查询到数据");
                    }
                    List<int> listMonth = new List<int>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (!listMonth.Contains(Convert.ToInt32(dr["月份"])))
                        {
                            listMonth.Add(Convert.ToInt32(dr["月份"]));

                        }
                    }
                    // Twelve rows, 1月 to 12月, are always emitted. Months without data get explicit
                    // zeros, and a month fed by several rows, such as month 1 coming from both
                    // years, is summed.
                    for (int i = 1; i <= 12; i++)
                    {
                        UserOptionReportModel userModel = new UserOptionReportModel();
                        if (listMonth.Contains(i))
                        {
                            for (int j = 0; j < dt.Rows.Count; j++)
                            {
                                if (Convert.ToInt32(dt.Rows[j]["月份"]) == i)
                                {
                                    userModel.月份 = i + "月";
                                    userModel.满意条数 += DBTool.ToInt(dt.Rows[j]["满意条数"]);
                                    userModel.一般条数 += DBTool.ToInt(dt.Rows[j]["一般条数"]);
                                    userModel.不满意条数 += DBTool.ToInt(dt.Rows[j]["不满意条数"]);
                                    userModel.未通水条数 += DBTool.ToInt(dt.Rows[j]["未通水条数"]);
                                    userModel.存在吃拿卡要行为条数 += DBTool.ToInt(dt.Rows[j]["存在吃拿卡要行为条数"]);
                                    userModel.超时未评价条数 += DBTool.ToInt(dt.Rows[j]["超时未评价条数"]);
                                    userModel.未超时未评价条数 += DBTool.ToInt(dt.Rows[j]["未超时未评价条数"]);
                                    userModel.其他条数 += DBTool.ToInt(dt.Rows[j]["其他条数"]);
                                    userModel.已评价合计条数 += DBTool.ToInt(dt.Rows[j]["已评价合计条数"]);
                                    userModel.月份合计条数 += DBTool.ToInt(dt.Rows[j]["月份合计条数"]);
                                }
                            }
                        }
                        else
                        {
                            userModel.月份 = i + "月";
                            userModel.满意条数 = 0;
                            userModel.一般条数 = 0;
                            userModel.不满意条数 = 0;
                            userModel.未通水条数 = 0;
                            userModel.存在吃拿卡要行为条数 = 0;
                            userModel.超时未评价条数 = 0;
                            userModel.未超时未评价条数 = 0;
                            userModel.其他条数 = 0;
                            userModel.已评价合计条数 = 0;
                            userModel.月份合计条数 = 0;
                        }
                        userModel.日期 = DBTool.ToDateString(Convert.ToDateTime(time_From), "yyyy-MM-dd") + " 至 " + DBTool.ToDateString(Convert.ToDateTime(time_To), "yyyy-MM-dd");
                        dataList.Add(userModel);

                    }
                    // The summary row adds the twelve monthly rows into the 年度合计 fields. The
                    // year-mode list therefore has thirteen entries, with the total last.
                    var countModel = new UserOptionReportModel();
                    for (int k = 0; k < dataList.Count; k++)
                    {
                        countModel.满意年度合计条数 += dataList[k].满意条数;
                        countModel.不满意年度合计条数 += dataList[k].不满意条数;
                        countModel.一般年度合计条数 += dataList[k].一般条数;
                        countModel.未通水年度合计条数 += dataList[k].未通水条数;
                        countModel.存在吃拿卡要行为年度合计条数 += dataList[k].存在吃拿卡要行为条数;
                        countModel.超时未评价年度合计条数 += dataList[k].超时未评价条数;
                        countModel.未超时未评价年度合计条数 += dataList[k].未超时未评价条数;
                        countModel.其他年度合计条数 += dataList[k].其他条数;
                        countModel.已评价年度合计条数 += dataList[k].已评价合计条数;
                        countModel.年度合计条数 += dataList[k].月份合计条数;
                    }
                    countModel.日期 = DBTool.ToDateString(Convert.ToDateTime(time_From), "yyyy-MM-dd") + " 至 " + DBTool.ToDateString(Convert.ToDateTime(time_To), "yyyy-MM-dd");
                    dataList.Add(countModel);
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the try ends here, including the no-data case and
                // conversion failures on row values. dataList keeps whatever was added before the
                // failure.
                strStatusCode = "0001";
                strErrMsg = ex.Message;
                return dataList;
            }
            return dataList;
        }

        /// <summary>
        /// 查询的状态类型表配置
        /// </summary>
        /// <param name="strErrMsg">传出的错误原因</param>
        public List<string> GetRepairSystemProjectType(out string strStatusCode,out string  strErrMsg)
        {
            strStatusCode = "0000";
            strErrMsg = ""; 
            List<string> arrValue = new List<string>();
            // Each entry of the 维修系统事件表配置 dictionary becomes one "NODENAME,NODEVALUE" string, in
            // dictionary order. The status here is always 0000.
            List<CityWorkFlow.Entity.DataDict> eventDataDictItems = WorkFlowSupport.getDataDict("维修系统事件表配置");
            for (int i = 0; i < eventDataDictItems.Count; i++)
            {
                arrValue.Add(eventDataDictItems[i].NODENAME + ',' + eventDataDictItems[i].NODEVALUE);
            }
            return arrValue;
        }

        /// <summary>
        /// 查询站点列表
        /// </summary>
        /// <param name="strErrMsg">传出的错误原因</param>
        public List<string> GetRepairSystemStationList(out string strStatusCode, out string strErrMsg)
        {
            strStatusCode = "0000";
            strErrMsg = "";
            List<string> arrValue = new List<string>();
            // In LIKE the underscore matches any single character, so this returns every group
            // whose name is 站点 followed by at least one character and whose VISIBLE is 业务系统.
            string stationSql = "select 名称 from FLOW_GROUPS where 名称 like '站点_%' and VISIBLE ='业务系统'";
            // Query errors surface only through strErrMsg, and strStatusCode stays 0000. Only the
            // first column, 名称, is read from each row.
            DataTable stationValue = DatabaseHelper.Instance.ExecuteDataTable(stationSql, out strErrMsg);
            for (int i = 0; i < stationValue.Rows.Count; i++)
            {
                arrValue.Add(stationValue.Rows[i][0].ToString());
            }
            return arrValue;
        }

        /// <summary>
        /// 获取维修系统的数据统计
        /// </summary>
        public List<PelraRel.Code.Model.UserOptionReportModel> GetRepairSystem(string timeType, string projectType,string stationType, string dateTo, string dateFrom, string swTime, string flag, string queryInfo, out string strStatusCode, out string strErrMsg)
        {
            strStatusCode = "0000";
            strErrMsg = "";
            List<PelraRel.Code.Model.UserOptionReportModel> result = new List<PelraRel.Code.Model.UserOptionReportModel>();
            // The start-day lookup, default and window rules match GetUserOptionReport, including
            // the uncaught failure for a non-integer swTime.
            string dataDictValue = WorkFlowSupport.getDataDictValue("查询统计起始日");
            string time_From;
            string time_To = "";
            // projectType is a comma-separated list of event table names, and each name becomes
            // one UNION ALL branch below.
            string[] typeArr = projectType.Split(',');
            if (string.IsNullOrWhiteSpace(dataDictValue))
            {
                dataDictValue = "22";
            }
            if (flag == "自定义日期")
            {
                time_From = dateFrom;
                time_To = dateTo;
            }
            else
            {
                time_From = Convert.ToInt32(swTime) - 1 + "-12-" + dataDictValue + " 00:00:00";
                time_To = swTime + "-12-" + Convert.ToInt32(dataDictValue) + " 00:00:00";
            }
            string dateWhere = "";
            string time = "";
            string sql = "";
            // The column is alias-qualified because it is used inside every branch, where t2 is
            // the event table and t3 the SMS backfill table. 上报时间 comes from the event table, and
            // the other two columns come from the backfill table.
            switch (timeType)
            {
                case "工单发起时间":
                    time = "t2.上报时间";
                    break;
                case "短信发送时间":
                    time = "t3.短信发送时间";
                    break;
                case "用户评价时间":
                    time = "t3.用户评价时间";
                    break;
                default:
                    time = "";
                    break;
            }
            // Counts categories the same way as GetUserOptionReport, but the inner rows come from
            // the union placed at {0}. The outer query sees only 年份, 月份 and 用户评价 from each branch.
            string queryStatisticsSql = "select x1.* from (select 年份,月份,sum(case ISNULL(用户评价,'为空') when '满意' then 1 else 0 end) 满意条数,sum(case ISNULL(用户评价,'为空') when '一般' then 1 else 0 end) 一般条数,\r\n                    sum(case ISNULL(用户评价,'为空') when '不满意' then 1 else 0 end) 不满意条数,sum(case ISNULL(用户评价,'为空') when '未通水' then 1 else 0 end) 未通水条数,sum(case ISNULL(用户评价,'为空') when '工作人员存在吃拿卡要等行为' then 1 else 0 end) 存在吃拿卡要行为条数,\r\n                    sum(case ISNULL(用户评价,'为空') when '满意' then 0 when '一般' then 0 when '不满意' then 0 when '未通水' then 0 when '工作人员存在吃拿卡要等行为' then 0 when '超时未评价' then 1 else 0 end) 超时未评价条数,\r\n                    sum(case ISNULL(用户评价,'为空') when '满意' then 0 when '一般' then 0 when '不满意' then 0 when '未通水' then 0 when '工作人员存在吃拿卡要等行为' then 0 when '超时未评价' then 0 when '为空'then 1 else 0 end) 未超时未评价条数,\r\n                    sum(case ISNULL(用户评价,'为空') when '满意' then 0 when '一般' then 0 when '不满意' then 0 when '未通水' then 0 when '工作人员存在吃拿卡要等行为' then 0 when '超时未评价'then 0 when '为空'then 0 else 1 end) 其他条数,\r\n                    sum(case ISNULL(用户评价,'为空') when '满意' then 1 when '一般' then 1 when '不满意' then 1 when '未通水' then 1 when '工作人员存在吃拿卡要等行为' then 1 when '超时未评价'then 0 when '为空'then 0 else 1 end) 已评价合计条数,\r\n                    sum(case ISNULL(用户评价,'为空') when '满意' then 1 when '一般' then 1 when '不满意' then 1 when '未通水' then 1 when '工作人员存在吃拿卡要等行为' then 1 else 1 end) 月份合计条数 \r\n                    from ({0})t  group by 年份,月份)x1 order by 月份";
            // This filter text is shared verbatim by every branch, so it may only use the t2 and
            // t3 aliases.
            dateWhere += string.Format(" and {0}  between '{1}' and '{2}'", time, SqlText(time_From), SqlText(time_To));
            if (!string.IsNullOrEmpty(stationType))
            {
                // The station match is a substring LIKE on t2.处理站点, so a station name contained in
                // a longer name also matches.
                dateWhere += string.Format("and t2.处理站点 like '%{0}%'", SqlText(stationType));
            }
            if (!string.IsNullOrEmpty(queryInfo))
            {
                dateWhere += string.Format(" and (t3.工单编号 like '%{0}%' or t2.用户名称 like '%{0}%' or t2.用户电话 like '%{0}%') ", SqlText(queryInfo));
            }
            for (int i = 0; i <= typeArr.Length - 1; i++)
            {
                // Looks up the backfill table whose 维修流程短信回填表配置 entry has this NODENAME. If no
                // entry matches, Find returns null and reading NODEVALUE throws before the try
                // block. The dictionary is fetched again on every iteration.
                string discRepairSolve = WorkFlowSupport.getDataDict("维修流程短信回填表配置").Find(item => item.NODENAME == typeArr[i]).NODEVALUE;
                // Branch 0 starts the statement and later branches are prefixed with UNION ALL.
                // For projectType "A,B", this gives two selects, each joining its table through
                // 工单流程状态表 on 事件编号 and then to its backfill table on 工单编号. Grouping also by t3.工单编号
                // keeps separate work orders apart within a branch, and UNION ALL keeps identical
                // rows from different branches.
                sql += i == 0 ? string.Format("select t3.工单编号, DATEPART(year,{2}) 年份,sum(case when DATEPART(DAY,{2})>{3} then (DATEPART(MONTH,{2})+1) else DATEPART(MONTH,{2}) end) 月份,t3.用户评价 from {0} t2 join 工单流程状态表 t1 on t2.事件编号=t1.事件编号 join {4} t3 on t1.工单编号=t3.工单编号 where t3.短信发送时间 is not null and t3.短信发送时间!='' and (t2.是否删除 is null or t2.是否删除 <>1 ) {1} GROUP BY t3.用户评价,{2},t3.工单编号 ", typeArr[i], dateWhere, time, DBTool.ToInt(dataDictValue) - 1, discRepairSolve) : string.Format(" union all select t3.工单编号, DATEPART(year,{2}) 年份,sum(case when DATEPART(DAY,{2})>{3} then (DATEPART(MONTH,{2})+1) else DATEPART(MONTH,{2}) end) 月份,t3.用户评价 from {0} t2 join 工单流程状态表 t1 on t2.事件编号=t1.事件编号 join {4} t3 on t1.工单编号=t3.工单编号 where t3.短信发送时间 is not null and t3.短信发送时间!='' and (t2.是否删除 is null or t2.是否删除 <>1 ) {1} GROUP BY t3.用户评价,{2},t3.工单编号 ", typeArr[i], dateWhere, time, DBTool.ToInt(dataDictValue) - 1, discRepairSolve);
            }
            // The only placeholder left is {0}, because the month threshold and time column were
            // already formatted into each branch.
            queryStatisticsSql = string.Format(queryStatisticsSql, sql);
            try
            {
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(queryStatisticsSql, out strErrMsg);

                // A custom range produces one summary model, built the same way as in
                // GetUserOptionReport.
                if (flag == "自定义日期")
                {
                    UserOptionReportModel userModel = new UserOptionReportModel();
                    List<int> listMonth = new List<int>();
                    foreach (DataRow row in dt.Rows)
                    {
                        if (!listMonth.Contains(Convert.ToInt32(row["月份"])))
                        {
                            listMonth.Add(Convert.ToInt32(row["月份"]));

                        }
                    }
                    userModel.日期 = (DBTool.ToDateString(Convert.ToDateTime(time_From), "yyyy-MM-dd") + " 至 " + DBTool.ToDateString(Convert.ToDateTime(time_To), "yyyy-MM-dd"));
                    for (int i = 0; i < listMonth.Count; i++)
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            if (listMonth[i] == DBTool.ToInt(dt.Rows[j]["月份"]))
                            {
                                userModel.满意年度合计条数 += DBTool.ToInt(dt.Rows[j]["满意条数"]);
                                userModel.一般年度合计条数 += DBTool.ToInt(dt.Rows[j]["一般条数"]);
                                userModel.不满意年度合计条数 += DBTool.ToInt(dt.Rows[j]["不满意条数"]);
                                userModel.未通水年度合计条数 += DBTool.ToInt(dt.Rows[j]["未通水条数"]);
                                userModel.存在吃拿卡要行为年度合计条数 += DBTool.ToInt(dt.Rows[j]["存在吃拿卡要行为条数"]);
                                userModel.超时未评价年度合计条数 += DBTool.ToInt(dt.Rows[j]["超时未评价条数"]);
                                userModel.未超时未评价年度合计条数 += DBTool.ToInt(dt.Rows[j]["未超时未评价条数"]);
                                userModel.其他年度合计条数 += DBTool.ToInt(dt.Rows[j]["其他条数"]);
                                userModel.已评价年度合计条数 += DBTool.ToInt(dt.Rows[j]["已评价合计条数"]);
                                userModel.年度合计条数 += DBTool.ToInt(dt.Rows[j]["月份合计条数"]);
                            }
                        }
                    }
                    result.Add(userModel);
                }
                else
                {
                    // Applies the same previous-year month-13 to month-1 relabelling before the
                    // empty check.
                    foreach (DataRow dtmodel in dt.Rows)
                    {
                        if (dtmodel["年份"].ToString() != swTime && dtmodel["月份"].ToString() == "13")
                        {
                            dtmodel["月份"] = "1";
                        }
                    }
                    if (dt == null || dt.Rows.Count == 0)
                    {
                        throw new Exception("未查询到数据");
                    }
                    List<int> listMonth = new List<int>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (!listMonth.Contains(Convert.ToInt32(dr["月份"])))
                        {
                            listMonth.Add(Convert.ToInt32(dr["月份"]));

                        }
                    }
                    // Produces twelve monthly rows with zero-filled gaps, and the total is
                    // appended after them, for thirteen entries in all.
                    for (int i = 1; i <= 12; i++)
                    {
                        UserOptionReportModel userModel = new UserOptionReportModel();
                        if (listMonth.Contains(i))
                        {
                            for (int j = 0; j < dt.Rows.Count; j++)
                            {
                                if (Convert.ToInt32(dt.Rows[j]["月份"]) == i)
                                {
                                    userModel.月份 = i + "月";
                                    userModel.满意条数 += DBTool.ToInt(dt.Rows[j]["满意条数"]);
                                    userModel.一般条数 += DBTool.ToInt(dt.Rows[j]["一般条数"]);
                                    userModel.不满意条数 += DBTool.ToInt(dt.Rows[j]["不满意条数"]);
                                    userModel.未通水条数 += DBTool.ToInt(dt.Rows[j]["未通水条数"]);
                                    userModel.存在吃拿卡要行为条数 += DBTool.ToInt(dt.Rows[j]["存在吃拿卡要行为条数"]);
                                    userModel.超时未评价条数 += DBTool.ToInt(dt.Rows[j]["超时未评价条数"]);
                                    userModel.未超时未评价条数 += DBTool.ToInt(dt.Rows[j]["未超时未评价条数"]);
                                    userModel.其他条数 += DBTool.ToInt(dt.Rows[j]["其他条数"]);
                                    userModel.已评价合计条数 += DBTool.ToInt(dt.Rows[j]["已评价合计条数"]);
                                    userModel.月份合计条数 += DBTool.ToInt(dt.Rows[j]["月份合计条数"]);
                                }
                            }
                        }
                        else
                        {
                            userModel.月份 = i + "月";
                            userModel.满意条数 = 0;
                            userModel.一般条数 = 0;
                            userModel.不满意条数 = 0;
                            userModel.未通水条数 = 0;
                            userModel.存在吃拿卡要行为条数 = 0;
                            userModel.超时未评价条数 = 0;
                            userModel.未超时未评价条数 = 0;
                            userModel.其他条数 = 0;
                            userModel.已评价合计条数 = 0;
                            userModel.月份合计条数 = 0;
                        }
                        userModel.日期 = DBTool.ToDateString(Convert.ToDateTime(time_From), "yyyy-MM-dd") + " 至 " + DBTool.ToDateString(Convert.ToDateTime(time_To), "yyyy-MM-dd");
                        result.Add(userModel);

                    }
                    var countModel = new UserOptionReportModel();
                    for (int k = 0; k < result.Count; k++)
                    {
                        countModel.满意年度合计条数 += result[k].满意条数;
                        countModel.不满意年度合计条数 += result[k].不满意条数;
                        countModel.一般年度合计条数 += result[k].一般条数;
                        countModel.未通水年度合计条数 += result[k].未通水条数;
                        countModel.存在吃拿卡要行为年度合计条数 += result[k].存在吃拿卡要行为条数;
                        countModel.超时未评价年度合计条数 += result[k].超时未评价条数;
                        countModel.未超时未评价年度合计条数 += result[k].未超时未评价条数;
                        countModel.其他年度合计条数 += result[k].其他条数;
                        countModel.已评价年度合计条数 += result[k].已评价合计条数;
                        countModel.年度合计条数 += result[k].月份合计条数;
                    }
                    countModel.日期 = DBTool.ToDateString(Convert.ToDateTime(time_From), "yyyy-MM-dd") + " 至 " + DBTool.ToDateString(Convert.ToDateTime(time_To), "yyyy-MM-dd");
                    result.Add(countModel);
                }
            }
            catch (Exception ex)
            {
                // Exceptions inside the try, including 未查询到数据, are reported as status 0001 with
                // the list built so far.
                strStatusCode = "0001";
                strErrMsg = ex.Message;
                return result;
            }
            return result;
        }
        /// <summary>
        /// 统计对应页面的数据的具体内容
        /// </summary>
        public List<string[]> ShowEventDetail(string timeType,string tableName ,string typeOne, string typeTwo, string dateTo, string dateFrom, string assessType, string queryInfo, out string strStatusCode, out string strErrMsg)
        {
            strStatusCode = "0000";
            strErrMsg = "";
            List<string[]> list = new List<string[]>();
            // A tableName of exactly 户表报装申请 uses that table's own columns. Any other value is
            // treated as a comma-separated list of repair event tables.
            string[] tableArr = tableName.Split(',');
            string sql = "";
            string selectSql = "";
            DataTable dtResult;
            string time = "";
            // Unlike GetRepairSystem, the column is unqualified, because it is applied to the
            // outer derived table whose columns carry these names.
            switch (timeType)
            {
                case "工单发起时间":
                    time = "上报时间";
                    break;
                case "短信发送时间":
                    time = timeType;
                    break;
                case "用户评价时间":
                    time = timeType;
                    break;
                default:
                    time = "";
                    break;
            }
            if (tableArr.Length == 1 && tableArr[0] == "户表报装申请")
            {

                // Joins 工单流程状态表 to the installation table on 事件编号, so 工单编号 comes from the workflow
                // table.
                sql += string.Format("select t.工单编号,t1.联系人电话号码,t1.用户评价,t1.上报时间,t1.用户评价时间,t1.申报业务类型,t1.业务性质,t1.是否删除,t1.短信发送时间,t1.申报人姓名,t1.评价内容 from 工单流程状态表 t join {0} t1 on t.事件编号=t1.事件编号 ", tableArr[0]);
                // {2} receives dateTo and {3} receives dateFrom, so the condition reads BETWEEN
                // dateFrom AND dateTo even though the arguments are listed the other way round.
                selectSql = string.Format("select t2.工单编号,t2.申报人姓名,t2.联系人电话号码,t2.用户评价时间,t2.用户评价,t2.评价内容,t2.上报时间,t2.短信发送时间 from ({0}) t2 where t2.{1}  between '{3}' and '{2}'", sql, time, SqlText(dateTo), SqlText(dateFrom));
                // In this path typeOne filters 申报业务类型 and typeTwo filters 业务性质, which are the
                // filters GetUserOptionReport applies as projectType and businessType.
                if (!string.IsNullOrEmpty(typeOne))
                {
                    selectSql += string.Format(" and t2.申报业务类型 = '{0}' ", SqlText(typeOne));
                }
                if (!string.IsNullOrEmpty(typeTwo))
                {
                    selectSql += string.Format(" and t2.业务性质 = '{0}' ", SqlText(typeTwo));
                }
                if (!string.IsNullOrEmpty(queryInfo))
                {
                    selectSql += string.Format(" and (工单编号 like '%{0}%' or 申报人姓名 like '%{0}%' or 联系人电话号码 like '%{0}%') ", SqlText(queryInfo));
                }
                // assessType mirrors the report categories. The six literal evaluations match
                // exactly, and only these fixed literals are ever embedded, because the value is
                // compared first. Any other assessType adds no evaluation filter.
                if (assessType == "满意" || assessType == "一般" || assessType == "不满意" || assessType == "未通水" || assessType == "工作人员存在吃拿卡要等行为" || assessType == "超时未评价")
                {
                    selectSql += string.Format(" and t2.用户评价 = '{0}' ", assessType);
                }
                // 未超时未评价 selects NULL evaluations, matching the 为空 bucket of the counts.
                if (assessType == "未超时未评价")
                {
                    selectSql += " and t2.用户评价 is null ";
                }
                if (assessType == "其他")
                {
                    selectSql += " and t2.用户评价 not in ('满意','一般','不满意','未通水','工作人员存在吃拿卡要等行为','超时未评价') and t2.用户评价 is not null ";
                }
                // 已评价合计 selects non-NULL, non-empty values other than 超时未评价.
                if (assessType == "已评价合计")
                {
                    selectSql += " and t2.用户评价 not in ('超时未评价') and t2.用户评价 is not null and t2.用户评价 <> '' ";
                }
            }
            else
            {
                for (int i = 0; i < tableArr.Length; i++)
                {
                    // Uses the same NODENAME to NODEVALUE backfill lookup as GetRepairSystem.
                    // There is no try block in this method, so a missing entry's exception reaches
                    // the caller.
                    string discRepairSolve = WorkFlowSupport.getDataDict("维修流程短信回填表配置").Find(item => item.NODENAME == tableArr[i]).NODEVALUE;
                    // Builds one branch per event table, joined with UNION ALL. Each branch
                    // exposes the same ten columns so the outer query can filter on any of them.
                    sql += i == 0 ? string.Format("select t2.工单编号,t1.用户名称,t1.用户电话,t2.用户评价,t1.上报时间,t2.用户评价时间,t1.处理站点,t1.是否删除,t2.短信发送时间,t2.评价内容 from 工单流程状态表 t join {0} t1 on t.事件编号=t1.事件编号 join {1} t2 on t.工单编号=t2.工单编号 ", tableArr[i], discRepairSolve) : string.Format(" union all select t2.工单编号,t1.用户名称,t1.用户电话,t2.用户评价,t1.上报时间,t2.用户评价时间,t1.处理站点,t1.是否删除,t2.短信发送时间,t2.评价内容 from 工单流程状态表 t join {0} t1 on t.事件编号=t1.事件编号  join {1} t2 on t.工单编号=t2.工单编号 ", tableArr[i], discRepairSolve);
                }
                // The outer select returns seven columns. 处理站点 and 是否删除 are not among them, but
                // they can still be used in WHERE because they come from t3.
                selectSql = string.Format("select 工单编号,用户电话,用户评价时间,用户评价,评价内容,上报时间,短信发送时间 from ({0}) t3 where {1}  between '{3}' and '{2}'", sql, time, SqlText(dateTo), SqlText(dateFrom));
                if (!string.IsNullOrEmpty(typeOne))
                {
                    // In this path typeOne is the station, matched exactly rather than by
                    // substring, and typeTwo is not used.
                    selectSql += string.Format(" and 处理站点 = '{0}' ", SqlText(typeOne));
                }
                if (!string.IsNullOrEmpty(queryInfo))
                {
                    selectSql += string.Format(" and (工单编号 like '%{0}%' or 用户名称 like '%{0}%' or 用户电话 like '%{0}%') ", SqlText(queryInfo));
                }
                if (assessType == "满意" || assessType == "一般" || assessType == "不满意" || assessType == "未通水" || assessType == "工作人员存在吃拿卡要等行为" || assessType == "超时未评价")
                {
                    selectSql += string.Format(" and 用户评价 = '{0}' ", assessType);
                }
                if (assessType == "未超时未评价")
                {
                    selectSql += " and 用户评价 is null ";
                }
                if (assessType == "其他")
                {
                    selectSql += " and 用户评价 not in ('满意','一般','不满意','未通水','工作人员存在吃拿卡要等行为','超时未评价') and 用户评价 is not null ";
                }
                if (assessType == "已评价合计")
                {
                    selectSql += " and 用户评价 not in ('超时未评价') and 用户评价 is not null and 用户评价 <> '' ";
                }
            }
            // Appended after the path-specific filters and applied to both paths: only records
            // with an SMS send time that are not marked deleted, oldest 上报时间 first.
            selectSql += " and 短信发送时间 is not null and 短信发送时间!='' and (是否删除 is null or 是否删除 <>1 ) order by 上报时间";
            dtResult = DatabaseHelper.Instance.ExecuteDataTable(selectSql, out strErrMsg);
            // Any non-empty message from the query is treated as failure and reported as "-0001"
            // with an empty list.
            if (strErrMsg != "")
            {
                strStatusCode = "-0001";
                return list;
            }
            else
            {
                foreach (DataRow dr in dtResult.Rows)
                {
                    // Each row's values are joined with commas and split again, with NULL values
                    // becoming empty strings. An array lines up with the selected columns only
                    // when no value contains a comma.
                    string item = String.Join(",", dr.ItemArray);
                    string[] strArr = item.Split(',');
                    list.Add(strArr);
                }
                return list;
            }
        }
        #endregion
    }
}
