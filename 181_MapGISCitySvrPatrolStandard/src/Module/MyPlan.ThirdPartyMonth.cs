/*
 * Builds a monthly summary of third-party construction events from 第三方施工事件表, grouped by reporting
 * department, and exposes an Excel export through the same result envelope.
 * FetchLFThirdPartyConstructMonthReport first checks both date bounds and normalizes them through
 * NormalizeThirdPartyReportDate. It then places them into twenty grouped count queries and
 * left-joins those onto the department list in one SQL statement. Each joined row becomes a
 * per-department record while the column totals are accumulated. Bad input comes back as status
 * 1001 inside the result, whereas a failed query throws. ExportLFThirdPartyMonthReportV1
 * repackages the out-parameter results of ExportLFThirdPartyMonthReport into a ResultsEx.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;
using Robot;
using MapGISCitySvr_Patrol_Standard.Entity;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using MapGISCitySvr_Patrol_Standard.Common;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan
    {
        /// <summary>
        ///获取临近线第三方施工月上报明细表
        /// </summary>
        /// <returns></returns>
        public static ResultsEx<LFThirdPartyMonthReportSumInfo> FetchLFThirdPartyConstructMonthReport(string dateFrom, string dateTo)
        {
            // The result carries one LFThirdPartyMonthReportSumInfo holding the per-department
            // rows plus column and group totals; on rejected input no summary is added and say
            // carries the error instead.
            ResultsEx<LFThirdPartyMonthReportSumInfo> resulstsEx = new ResultsEx<LFThirdPartyMonthReportSumInfo>();
            LFThirdPartyMonthReportSumInfo sum = new LFThirdPartyMonthReportSumInfo();
            // Filled by ExecuteDataTable below; any non-empty text there is treated as a failed
            // query.
            string errMsg = "";
            // Rejects the call when either bound is blank, so both bounds reach the
            // normalization below with a value.
            if (string.IsNullOrWhiteSpace(dateFrom) || string.IsNullOrWhiteSpace(dateTo))
            {
                // Status 1001 is used for both blank and malformed dates; only errMsg tells the
                // two cases apart.
                resulstsEx.say.statusCode = "1001";
                resulstsEx.say.errMsg = "时间参数不能为空";
                return resulstsEx;
            } 
            
            // The TryParse result is not checked here; if dateFrom does not parse, dt keeps its
            // default value, but the normalization below then rejects the call before the year
            // bounds are used in any query.
            DateTime dt = new DateTime();
            DateTime.TryParse(dateFrom, out dt);
            // The annual window is the whole calendar year of dateFrom, written as an unpadded
            // literal: for a start in year Y the bounds are Y-1-1 00:00:00 and Y-12-31 23:59:59,
            // so the annual columns never depend on dateTo.
            string year_lastdate = dt.Year.ToString() + "-1-1 00:00:00";
            string year_nextdate = dt.Year.ToString() + "-12-31 23:59:59";
            // Both bounds are rewritten as yyyy-MM-dd HH:mm:ss before they are placed inside
            // quoted SQL literals, so every query compares against one fixed text form; a
            // date-only value becomes midnight, and since every upper bound below uses <=, a
            // dateTo without a time ends the range at the start of that day.
            if (!NormalizeThirdPartyReportDate(ref dateFrom) || !NormalizeThirdPartyReportDate(ref dateTo))
            {
                resulstsEx.say.statusCode = "1001";
                resulstsEx.say.errMsg = "时间参数格式不正确";
                return resulstsEx;
            }

            // 部门
            string strsql_dept = "select distinct 上报人部门 from 第三方施工事件表 where 事件状态 != '无效' and (是否删除 !=1 or 是否删除 is null)";
            
            //施工遗留
            //拆建
            string strsql_leave_t1 = @"select 上报人部门,count(*) as 施工遗留数1 from 第三方施工事件表 where 事件状态 != '无效' 
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('拆建')
                            and (上报时间 < '{0}' and ((事件状态!='已处理') or (事件状态='已处理' and 更新时间 >= '{0}')))
                            group by 上报人部门";
            // Leftover (施工遗留) counts are non-invalid, non-deleted events reported before dateFrom
            // that were still open at dateFrom: either not 已处理, or 已处理 with 更新时间 on or after
            // dateFrom. An event reported earlier and set to 已处理 before dateFrom drops out, while
            // one closed during the period counts here and again under completion. Only dateFrom
            // is used, filling {0} twice.
            strsql_leave_t1 = string.Format(strsql_leave_t1, dateFrom);
            //开挖
            string strsql_leave_t2 = @"select 上报人部门,count(*) as 施工遗留数2 from 第三方施工事件表 where 事件状态 != '无效' 
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('人工开挖','机械开挖')
                            and (上报时间 < '{0}' and ((事件状态!='已处理') or (事件状态='已处理' and 更新时间 >= '{0}')))
                            group by 上报人部门";
            // Same filter as the 拆建 query, with only 施工方式 changed; each category has its own
            // column name, so the joins below keep the counts apart.
            strsql_leave_t2 = string.Format(strsql_leave_t2, dateFrom);
            //钻探类
            string strsql_leave_t3 = @"select 上报人部门,count(*) as 施工遗留数3 from 第三方施工事件表 where 事件状态 != '无效' 
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('水平定向钻','顶管施工','钻探','盾构')
                            and (上报时间 < '{0}' and ((事件状态!='已处理') or (事件状态='已处理' and 更新时间 >= '{0}')))
                            group by 上报人部门";
            // The same four-way split of 施工方式 is repeated in every measure, so changing a category
            // means editing all five of its queries consistently.
            strsql_leave_t3 = string.Format(strsql_leave_t3, dateFrom);
            //爆破／其他
            string strsql_leave_t4 = @"select 上报人部门,count(*) as 施工遗留数4 from 第三方施工事件表 where 事件状态 != '无效' 
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('爆破','其他')
                            and (上报时间 < '{0}' and ((事件状态!='已处理') or (事件状态='已处理' and 更新时间 >= '{0}')))
                            group by 上报人部门";
            // Across the four categories nine 施工方式 values are listed; an event with any other
            // value is counted in no column of the report.
            strsql_leave_t4 = string.Format(strsql_leave_t4, dateFrom);
            
            //新增施工
            //拆建
            string strsql_t5 = string.Format(@"select 上报人部门,count(*) as 新增施工数1  from 第三方施工事件表 where 事件状态 != '无效'
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('拆建') and 上报时间 >= '{0}' and 上报时间 <= '{1}' 
                            group by 上报人部门", dateFrom, dateTo);
            //开挖
            string strsql_t6 = string.Format(@"select 上报人部门,count(*) as 新增施工数2  from 第三方施工事件表 where 事件状态 != '无效'
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('人工开挖','机械开挖') 
                            and 上报时间 >= '{0}' and 上报时间 <= '{1}' group by 上报人部门", dateFrom, dateTo);
            //钻探类
            string strsql_t7 = string.Format(@"select 上报人部门,count(*) as 新增施工数3  from 第三方施工事件表 where 事件状态 != '无效'
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('水平定向钻','顶管施工','钻探','盾构')
                            and 上报时间 >= '{0}' and 上报时间 <= '{1}' group by 上报人部门", dateFrom, dateTo);
            //爆破／其他
            string strsql_t8 = string.Format(@"select 上报人部门,count(*) as 新增施工数4  from 第三方施工事件表 where 事件状态 != '无效'
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('爆破','其他')
                            and 上报时间>='{0}' and 上报时间<='{1}' group by 上报人部门", dateFrom, dateTo);

            //施工完成
            //拆建
            string strsql_t9 = string.Format(@"select 上报人部门,count(*) as 施工完成数1 from 第三方施工事件表 where 事件状态 != '无效' 
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('拆建')  
                            and 事件状态='已处理' and 更新时间 >= '{0}' and 更新时间 <= '{1}' 
                            group by 上报人部门", dateFrom, dateTo);
            //开挖
            string strsql_t10 = string.Format(@"select 上报人部门,count(*) as 施工完成数2 from 第三方施工事件表 where 事件状态 != '无效' 
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('人工开挖','机械开挖')  
                            and 事件状态='已处理' and 更新时间 >= '{0}' and 更新时间 <= '{1}' 
                            group by 上报人部门", dateFrom, dateTo);
            //钻探类
            string strsql_t11 = string.Format(@"select 上报人部门,count(*) as 施工完成数3 from 第三方施工事件表 where 事件状态 != '无效' 
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('水平定向钻','顶管施工','钻探','盾构') 
                            and 事件状态='已处理' and 更新时间 >= '{0}' and 更新时间 <= '{1}' 
                            group by 上报人部门", dateFrom, dateTo);
            //爆破／其他
            string strsql_t12 = string.Format(@"select 上报人部门,count(*) as 施工完成数4 from 第三方施工事件表 where 事件状态 != '无效' 
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('爆破','其他')
                            and 事件状态='已处理' and 更新时间 >= '{0}' and 更新时间 <= '{1}' 
                            group by 上报人部门", dateFrom, dateTo);

            //正在施工
            //拆建
            string strsql_t13 = string.Format(@"select 上报人部门,count(*) as 正在施工数1 from 第三方施工事件表 where 事件状态 not in ('无效','已处理')
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('拆建') 
                            and 更新时间 >= '{0}' and 更新时间 <= '{1}' group by 上报人部门", dateFrom, dateTo);
            //开挖
            string strsql_t14 = string.Format(@"select 上报人部门,count(*) as 正在施工数2 from 第三方施工事件表 where 事件状态 not in ('无效','已处理')
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('人工开挖','机械开挖') 
                            and 更新时间 >= '{0}' and 更新时间 <= '{1}' group by 上报人部门", dateFrom, dateTo);
            //钻探类
            string strsql_t15 = string.Format(@"select 上报人部门,count(*) as 正在施工数3 from 第三方施工事件表 where 事件状态 not in ('无效','已处理')
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('水平定向钻','顶管施工','钻探','盾构') 
                            and 更新时间 >= '{0}' and 更新时间 <= '{1}' group by 上报人部门", dateFrom, dateTo);
            //爆破／其他
            string strsql_t16 = string.Format(@"select 上报人部门,count(*) as 正在施工数4 from 第三方施工事件表 where 事件状态 not in ('无效','已处理')
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('爆破','其他') 
                            and 更新时间 >= '{0}' and 更新时间 <= '{1}' group by 上报人部门", dateFrom, dateTo);
            
            //年施工数
            //拆建
            string strsql_t17 = string.Format(@"select 上报人部门,count(*) as 年度施工数1 from 第三方施工事件表 where 事件状态 not in ('无效')
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('拆建')   
                            and 上报时间 >= '{0}' and 上报时间 <= '{1}' group by 上报人部门", year_lastdate, year_nextdate);
            //开挖
            string strsql_t18 = string.Format(@"select 上报人部门,count(*) as 年度施工数2 from 第三方施工事件表 where 事件状态 not in ('无效')
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('人工开挖','机械开挖')   
                            and 上报时间 >= '{0}' and 上报时间 <= '{1}' group by 上报人部门", year_lastdate, year_nextdate);
            //钻探类
            string strsql_t19 = string.Format(@"select 上报人部门,count(*) as 年度施工数3 from 第三方施工事件表 where 事件状态 not in ('无效')
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('水平定向钻','顶管施工','钻探','盾构')   
                            and 上报时间 >= '{0}' and 上报时间 <= '{1}' group by 上报人部门", year_lastdate, year_nextdate);
            //爆破／其他
            string strsql_t20 = string.Format(@"select 上报人部门,count(*) as 年度施工数4 from 第三方施工事件表 where 事件状态 not in ('无效')
                            and (是否删除 !=1 or 是否删除 is null) and 施工方式 in ('爆破','其他') 
                            and 上报时间 >= '{0}' and 上报时间 <= '{1}' group by 上报人部门", year_lastdate, year_nextdate);
            
            // 汇总的通过ｓｑｌ情况
            string strsql = @"select t0.上报人部门, t1.施工遗留数1,t2.施工遗留数2,t3.施工遗留数3,t4.施工遗留数4,t5.新增施工数1,t6.新增施工数2,
                                         t7.新增施工数3,t8.新增施工数4,t9.施工完成数1,t10.施工完成数2,t11.施工完成数3,t12.施工完成数4,t13.正在施工数1,
                                         t14.正在施工数2,t15.正在施工数3,t16.正在施工数4,t17.年度施工数1,t18.年度施工数2,t19.年度施工数3,t20.年度施工数4 from
                                         ({0}) t0 left join ({1}) t1 on t0.上报人部门 = t1.上报人部门
                                         left join ({2}) t2 on t0.上报人部门 = t2.上报人部门
                                         left join ({3}) t3 on t0.上报人部门 = t3.上报人部门
                                         left join ({4}) t4 on t0.上报人部门 = t4.上报人部门
                                         left join ({5}) t5 on t0.上报人部门 = t5.上报人部门
                                         left join ({6}) t6 on t0.上报人部门 = t6.上报人部门
                                         left join ({7}) t7 on t0.上报人部门 = t7.上报人部门
                                         left join ({8}) t8 on t0.上报人部门 = t8.上报人部门
                                         left join ({9}) t9 on t0.上报人部门 = t9.上报人部门
                                         left join ({10}) t10 on t0.上报人部门 = t10.上报人部门
                                         left join ({11}) t11 on t0.上报人部门 = t11.上报人部门
                                         left join ({12}) t12 on t0.上报人部门 = t12.上报人部门
                                         left join ({13}) t13 on t0.上报人部门 = t13.上报人部门
                                         left join ({14}) t14 on t0.上报人部门 = t14.上报人部门
                                         left join ({15}) t15 on t0.上报人部门 = t15.上报人部门
                                         left join ({16}) t16 on t0.上报人部门 = t16.上报人部门
                                         left join ({17}) t17 on t0.上报人部门 = t17.上报人部门
                                         left join ({18}) t18 on t0.上报人部门 = t18.上报人部门
                                         left join ({19}) t19 on t0.上报人部门 = t19.上报人部门
                                         left join ({20}) t20 on t0.上报人部门 = t20.上报人部门 
                                         where 施工遗留数1 is not null or 施工遗留数2 is not null or 施工遗留数3 is not null or 施工遗留数4 is not null  
                                         or 新增施工数1 is not null or 新增施工数2 is not null or 新增施工数3 is not null or 新增施工数4 is not null 
                                         or 施工完成数1 is not null or 施工完成数2 is not null or 施工完成数3 is not null or 施工完成数4 is not null
                                         or 正在施工数1 is not null or 正在施工数2 is not null or 正在施工数3 is not null or 正在施工数4 is not null
                                         or 年度施工数1 is not null or 年度施工数2 is not null or 年度施工数3 is not null or 年度施工数4 is not null";
            // Fills the twenty-one placeholders in order: {0} is the department list t0, {1}-{4}
            // are leftover, and {5}-{8} are new (上报时间 within the range). {9}-{12} are completed
            // (已处理 with 更新时间 within the range), {13}-{16} are ongoing (neither 无效 nor 已处理, 更新时间
            // within the range), and {17}-{20} are annual. A department absent from a subquery
            // gets NULL in that column, and the WHERE drops departments whose twenty columns are
            // all NULL, so a NULL department, which matches no join, never appears.
            strsql = string.Format(strsql, strsql_dept, strsql_leave_t1, strsql_leave_t2, strsql_leave_t3, 
                strsql_leave_t4, strsql_t5, strsql_t6, strsql_t7, strsql_t8, strsql_t9, strsql_t10, 
                strsql_t11, strsql_t12, strsql_t13, strsql_t14, strsql_t15, strsql_t16, strsql_t17,
                strsql_t18, strsql_t19, strsql_t20);
            //执行查询
            DataTable dataTable1 = DatabaseHelper.Instance.ExecuteDataTable(strsql, out errMsg);
            // Query failure is raised as an exception rather than reported in say, unlike the
            // input checks above.
            if (dataTable1 == null || errMsg != "")
                throw new Exception(errMsg);

            // Running totals are named by measure (t1 leftover, t2 new, t3 completed, t4 ongoing,
            // t5 annual) and category (w1 拆建, w2 excavation, w3 drilling, w4 blasting/other).
            int t1w1 = 0; int t1w2 = 0; int t1w3 = 0; int t1w4 = 0;
            int t2w1 = 0; int t2w2 = 0; int t2w3 = 0; int t2w4 = 0;
            int t3w1 = 0; int t3w2 = 0; int t3w3 = 0; int t3w4 = 0;
            int t4w1 = 0; int t4w2 = 0; int t4w3 = 0; int t4w4 = 0;
            int t5w1 = 0; int t5w2 = 0; int t5w3 = 0; int t5w4 = 0;
            // These hold each measure's total across its four categories, filled after the loop.
            int t1 = 0; int t2 = 0; int t3 = 0; int t4 = 0; int t5 = 0; 
            // 数据整理
            List<LFThirdPartyMonthReportInfo> list = new List<LFThirdPartyMonthReportInfo>();
            // One record per returned department; the statement has no ORDER BY, so the row order
            // is whatever the database returns.
            foreach (DataRow row in dataTable1.Rows)
            {
                LFThirdPartyMonthReportInfo dr = new LFThirdPartyMonthReportInfo();
                dr.group = row["上报人部门"].ToString();
                // A NULL count from a left join reads back as DBNull, whose ToString is empty, so
                // it is stored as "0"; the record keeps counts as strings.
                dr.Type1Way1 = (row["施工遗留数1"].ToString() == "" ? "0" : row["施工遗留数1"].ToString());
                dr.Type1Way2 = (row["施工遗留数2"].ToString() == "" ? "0" : row["施工遗留数2"].ToString());
                dr.Type1Way3 = (row["施工遗留数3"].ToString() == "" ? "0" : row["施工遗留数3"].ToString());
                dr.Type1Way4 = (row["施工遗留数4"].ToString() == "" ? "0" : row["施工遗留数4"].ToString());

                // Type2 holds new counts, Type3 completed, Type4 ongoing and Type5 annual, each
                // split into the same Way1-Way4 categories as Type1.
                dr.Type2Way1 = (row["新增施工数1"].ToString() == "" ? "0" : row["新增施工数1"].ToString());
                dr.Type2Way2 = (row["新增施工数2"].ToString() == "" ? "0" : row["新增施工数2"].ToString());
                dr.Type2Way3 = (row["新增施工数3"].ToString() == "" ? "0" : row["新增施工数3"].ToString());
                dr.Type2Way4 = (row["新增施工数4"].ToString() == "" ? "0" : row["新增施工数4"].ToString());

                dr.Type3Way1 = (row["施工完成数1"].ToString() == "" ? "0" : row["施工完成数1"].ToString());
                dr.Type3Way2 = (row["施工完成数2"].ToString() == "" ? "0" : row["施工完成数2"].ToString());
                dr.Type3Way3 = (row["施工完成数3"].ToString() == "" ? "0" : row["施工完成数3"].ToString());
                dr.Type3Way4 = (row["施工完成数4"].ToString() == "" ? "0" : row["施工完成数4"].ToString());

                dr.Type4Way1 = (row["正在施工数1"].ToString() == "" ? "0" : row["正在施工数1"].ToString());
                dr.Type4Way2 = (row["正在施工数2"].ToString() == "" ? "0" : row["正在施工数2"].ToString());
                dr.Type4Way3 = (row["正在施工数3"].ToString() == "" ? "0" : row["正在施工数3"].ToString());
                dr.Type4Way4 = (row["正在施工数4"].ToString() == "" ? "0" : row["正在施工数4"].ToString());

                dr.Type5Way1 = (row["年度施工数1"].ToString() == "" ? "0" : row["年度施工数1"].ToString());
                dr.Type5Way2 = (row["年度施工数2"].ToString() == "" ? "0" : row["年度施工数2"].ToString());
                dr.Type5Way3 = (row["年度施工数3"].ToString() == "" ? "0" : row["年度施工数3"].ToString());
                dr.Type5Way4 = (row["年度施工数4"].ToString() == "" ? "0" : row["年度施工数4"].ToString());

                list.Add(dr);
                // Each stored string is parsed back to int for the totals, which works because
                // empty text was already replaced by "0"; for example, 新增施工数2 values of 3 and NULL
                // in two rows give t2w2 = 3 + 0 = 3.
                t1w1 += Convert.ToInt32(dr.Type1Way1); t1w2 += Convert.ToInt32(dr.Type1Way2);
                t1w3 += Convert.ToInt32(dr.Type1Way3); t1w4 += Convert.ToInt32(dr.Type1Way4);
                t2w1 += Convert.ToInt32(dr.Type2Way1); t2w2 += Convert.ToInt32(dr.Type2Way2);
                t2w3 += Convert.ToInt32(dr.Type2Way3); t2w4 += Convert.ToInt32(dr.Type2Way4);
                t3w1 += Convert.ToInt32(dr.Type3Way1); t3w2 += Convert.ToInt32(dr.Type3Way2);
                t3w3 += Convert.ToInt32(dr.Type3Way3); t3w4 += Convert.ToInt32(dr.Type3Way4);
                t4w1 += Convert.ToInt32(dr.Type4Way1); t4w2 += Convert.ToInt32(dr.Type4Way2);
                t4w3 += Convert.ToInt32(dr.Type4Way3); t4w4 += Convert.ToInt32(dr.Type4Way4);
                t5w1 += Convert.ToInt32(dr.Type5Way1); t5w2 += Convert.ToInt32(dr.Type5Way2);
                t5w3 += Convert.ToInt32(dr.Type5Way3); t5w4 += Convert.ToInt32(dr.Type5Way4);
            }
            // Group totals add the four categories: leftover counts of 2, 0, 1 and 4 give t1 = 7.
            t1 = t1w1 + t1w2 + t1w3 + t1w4;
            t2 = t2w1 + t2w2 + t2w3 + t2w4;
            t3 = t3w1 + t3w2 + t3w3 + t3w4;
            t4 = t4w1 + t4w2 + t4w3 + t4w4;
            t5 = t5w1 + t5w2 + t5w3 + t5w4;
            // With no returned rows the list is empty and all twenty-five totals stay 0.
            sum.list = list;
            sum.Type1Sum = t1;
            sum.Type1Way1Sum = t1w1;
            sum.Type1Way2Sum = t1w2;
            sum.Type1Way3Sum = t1w3;
            sum.Type1Way4Sum = t1w4;

            sum.Type2Sum = t2;
            sum.Type2Way1Sum = t2w1;
            sum.Type2Way2Sum = t2w2;
            sum.Type2Way3Sum = t2w3;
            sum.Type2Way4Sum = t2w4;

            sum.Type3Sum = t3;
            sum.Type3Way1Sum = t3w1;
            sum.Type3Way2Sum = t3w2;
            sum.Type3Way3Sum = t3w3;
            sum.Type3Way4Sum = t3w4;

            sum.Type4Sum = t4;
            sum.Type4Way1Sum = t4w1;
            sum.Type4Way2Sum = t4w2;
            sum.Type4Way3Sum = t4w3;
            sum.Type4Way4Sum = t4w4;

            sum.Type5Sum = t5;
            sum.Type5Way1Sum = t5w1;
            sum.Type5Way2Sum = t5w2;
            sum.Type5Way3Sum = t5w3;
            sum.Type5Way4Sum = t5w4;

            // On success no status code or message is set here; getMe receives exactly one
            // summary.
            resulstsEx.getMe.Add(sum);
            return resulstsEx;
        }

        /// <summary>
        /// Normalizes one date bound in place. Blank input becomes an empty string and counts as
        /// valid, unparseable input returns false and leaves value unchanged, and anything else is
        /// reformatted. Parsing uses the current culture, so how an ambiguous day/month text is
        /// read depends on the machine's settings.
        /// </summary>
        private static bool NormalizeThirdPartyReportDate(ref string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                // FetchLFThirdPartyConstructMonthReport rejects blanks before calling, so it never
                // reaches this branch.
                value = "";
                return true;
            }
            DateTime parsed;
            if (!DateTime.TryParse(value, out parsed))
                return false;
            // The invariant culture fixes the separators and the 24-hour clock, so a parsed time
            // of half past two in the afternoon is written as 14:30:00 whatever the server culture
            // is.
            value = parsed.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return true;
        }

        /// <summary>
        /// 临近线第三方施工月上报表-excel
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static ResultsEx<string> ExportLFThirdPartyMonthReportV1(string dateFrom, string dateTo)
        {
            // Passes both dates through unchecked, puts the call's return value into getMe and
            // copies the status code and message it reports into say unchanged.
            ResultsEx<string> resulstsEx = new ResultsEx<string>();
            string errMsg = "";
            string statusCode = "";
            resulstsEx.getMe = ExportLFThirdPartyMonthReport(dateFrom, dateTo, out statusCode,out errMsg);
            resulstsEx.say.statusCode = statusCode;
            resulstsEx.say.errMsg = errMsg;
            return resulstsEx;
        }
    }
}
