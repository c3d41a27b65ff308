/*
 * Produces the hidden-danger rectification reports from 事件隐患上报表. The summary report runs one SQL
 * statement that takes the list of sites from the flow groups and left-joins ten grouped counts to
 * it: the total, the rectified count, and the total and rectified count for four categories
 * matched by substring on 事件类型, each optionally limited to the same report-time range. Each site
 * row then becomes a HiddenDangerRectificationInfo with percentage strings, and the counts are
 * summed across sites to give overall rates. The detail query counts events by 事件内容 for one
 * category, status and site taken from a comma-separated parameter, and the export address is
 * delegated to an instance method.
 */
using IGS.OGMS;
using IGS.OGMS.MobileService.BVTVMap;
using Robot;
using MapGISCitySvr_Patrol_Standard.Entity;
using System;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web;
using SyraTix;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    partial class ReportOper
    {
        /// <summary>
        /// 隐患整改报表
        /// 说 明：隐患信息整改整改表
        /// </summary>
        /// <param name="dateFrom">time</param>
        /// <param name="dateTo">time</param>
        /// <returns>data</returns>
        public static ResultsEx<HiddenDangerRectificationSumInfo> GetHiddenDangerRectificationReport(string dateFrom,string dateTo)
        {
            ResultsEx<HiddenDangerRectificationSumInfo> result = new ResultsEx<HiddenDangerRectificationSumInfo>();

            string errMsg = "";
            // The dates are used only when both are given. With either one blank, the quotes are
            // not doubled and no time filter is added, so every subquery counts over all time.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                dateFrom = dateFrom.Replace("'", "''");
                dateTo = dateTo.Replace("'", "''");
            }
            // t1 lists each distinct group name of 类型 2 that starts with 站点_. The [_] makes the
            // underscore literal in LIKE, and the inner join to FLOW_USER_ROLE keeps only groups
            // with at least one role row. t2 then counts every event not marked 无效 per handling
            // site.
            string sqlStrTemp = @"select t1.名称, t2.隐患总数,t3.已整改, t4.管道类隐患数, t5.阀井类隐患数, t6.调压类隐患数, t7.其他类隐患数
                           , t8.管道类已整改, t9.阀井类已整改, t10.调压类已整改, t11.其他类已整改 from 
                           (select distinct groups.名称 from FLOW_USER_ROLE roles join FLOW_GROUPS groups on roles.机构ID = groups.机构ID 
                           where groups.类型 = 2 and groups.名称 like '站点[_]%' ) t1 left join (select 处理站点, count(*) as 隐患总数 from 事件隐患上报表 where 事件状态 != '无效'";
            if(!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // Both bounds are inclusive, and the same condition is repeated in every subquery,
                // so all ten counts cover the same period.
                sqlStrTemp += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            }
            // t3 counts only events whose status is exactly 已处理. Since that status is not 无效,
            // every rectified event is also in the t2 total.
            sqlStrTemp += @" group by 处理站点) t2 on t1.名称 = t2.处理站点
                      left join (select 处理站点, count(*) as 已整改 from 事件隐患上报表 where 事件状态 = '已处理' ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlStrTemp += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            }
            // Categories match by substring of 事件类型. A type whose name contains both 管道 and 阀 is
            // counted in both the pipe and the valve columns, and a type that matches none of the
            // four words counts only in the overall total.
            sqlStrTemp += @" group by 处理站点) t3 on t1.名称 = t3.处理站点  
                      left join (select 处理站点,count(*) as 管道类隐患数 from 事件隐患上报表 where 事件状态 != '无效' and 事件类型 like '%管道%' ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlStrTemp += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            }
            // The valve category matches the single character 阀, so any type containing it falls
            // into this column.
            sqlStrTemp += @" group by 处理站点) t4 on t1.名称 = t4.处理站点
                      left join (select 处理站点,count(*) as 阀井类隐患数 from 事件隐患上报表 where 事件状态 != '无效' and 事件类型 like '%阀%' ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlStrTemp += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            }
            sqlStrTemp += @" group by 处理站点) t5 on t1.名称 = t5.处理站点
                      left join (select 处理站点,count(*) as 调压类隐患数 from 事件隐患上报表 where 事件状态 != '无效' and 事件类型 like '%调压%'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlStrTemp += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            }
            sqlStrTemp += @" group by 处理站点) t6 on t1.名称 = t6.处理站点
                      left join (select 处理站点,count(*) as 其他类隐患数 from 事件隐患上报表 where 事件状态 != '无效' and 事件类型 like '%其他%'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlStrTemp += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            }
            // t8 to t11 repeat the four category filters with status 已处理, which gives the
            // rectified count for each category.
            sqlStrTemp += @" group by 处理站点) t7 on t1.名称 = t7.处理站点
                      left join (select 处理站点,count(*) as 管道类已整改 from 事件隐患上报表 where 事件状态 = '已处理' and 事件类型 like '%管道%' ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlStrTemp += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            }
            sqlStrTemp += @" group by 处理站点) t8 on t1.名称 = t8.处理站点
                      left join (select 处理站点,count(*) as 阀井类已整改 from 事件隐患上报表 where 事件状态 = '已处理' and 事件类型 like '%阀%'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlStrTemp += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            }
            sqlStrTemp += @" group by 处理站点) t9 on t1.名称 = t9.处理站点
                      left join (select 处理站点,count(*) as 调压类已整改 from 事件隐患上报表 where 事件状态 = '已处理' and 事件类型 like '%调压%'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlStrTemp += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            }
            sqlStrTemp += @" group by 处理站点) t10 on t1.名称 = t10.处理站点
                      left join (select 处理站点,count(*) as 其他类已整改 from 事件隐患上报表 where 事件状态 = '已处理' and 事件类型 like '%其他%'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlStrTemp += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            }
            // Sites with neither a total nor a rectified count are dropped, so a site from t1 with
            // no events in the period does not appear in the report at all.
            sqlStrTemp += @" group by 处理站点) t11 on t1.名称 = t11.处理站点 
                      where 隐患总数 is not null or 已整改 is not null ";
            DataTable dt = new DataTable();
            // The empty DataTable created above is replaced by the query result.
            dt = DatabaseHelper.Instance.ExecuteDataTable(sqlStrTemp, out errMsg);
            // A failed query ends the call with an exception that carries no message, rather than
            // with a status code in the envelope.
            if (null == dt || errMsg != "")
            {
                throw new Exception();
            }
            // One summary object collects the per-site entries in info.info and carries the
            // cross-site totals and rates itself.
            HiddenDangerRectificationSumInfo info = new HiddenDangerRectificationSumInfo();
            int HiddenDangerTotalSum = 0; //站点内隐患总数
            int HiddenDangerFinishSum = 0; //站点内已整改数
            int GDTotalSum = 0;//管道类总数
            int GDFinishSum = 0;//管道类已整改数
            int FJTotalSum = 0;//阀井类总数
            int FJFinishSum = 0;//阀井类已整改数
            int TYQTotalSum = 0;//调压器类总数
            int TYQFinishSum = 0;//调压器类已整改数
            int QTTotalSum = 0;//其他类总数
            int QTFinishSum = 0;//其他类已整改数
            foreach (DataRow item in dt.Rows)
            {
                HiddenDangerRectificationInfo upItem = new HiddenDangerRectificationInfo();
                upItem.Station = DBTool.ToString(item["名称"]);
                // For a site with no events in a category, the left joins give NULL, and that
                // value goes through DBTool.ToInt like the rest.
                upItem.HiddenDangerTotalNum = DBTool.ToInt(item["隐患总数"]);
                upItem.HiddenDangerFinishNum = DBTool.ToInt(item["已整改"]);
                upItem.GDTotalNum = DBTool.ToInt(item["管道类隐患数"]);
                upItem.GDFinishNum = DBTool.ToInt(item["管道类已整改"]);
                upItem.FJTotalNum = DBTool.ToInt(item["阀井类隐患数"]);
                upItem.FJFinishNum = DBTool.ToInt(item["阀井类已整改"]);
                upItem.TYQTotalNum = DBTool.ToInt(item["调压类隐患数"]);
                upItem.TYQFinishNum = DBTool.ToInt(item["调压类已整改"]);
                upItem.QTTotalNum = DBTool.ToInt(item["其他类隐患数"]);
                upItem.QTFinishNum = DBTool.ToInt(item["其他类已整改"]);
                //四舍五入
                
                if (upItem.HiddenDangerTotalNum == 0)
                {
                    // A site with no events in a category shows "0%" instead of dividing by zero.
                    // The other four rates below follow the same rule.
                    upItem.HiddenDangerFinishRate = "0%";
                }
                else
                {
                    // The rate is rounded to two decimal places. For example, 3 rectified of 7
                    // gives 42.857…, shown as "42.86%", and 5 of 5 gives "100%" with no decimals.
                    // Math.Round sends a midpoint to the even digit, and ToString uses the current
                    // culture's decimal separator.
                    upItem.HiddenDangerFinishRate = Math.Round(DBTool.ToDouble(upItem.HiddenDangerFinishNum) / DBTool.ToDouble(upItem.HiddenDangerTotalNum) * 100, 2).ToString() + "%";
                }
                if (upItem.GDTotalNum == 0)
                {
                    upItem.GDFinishRate = "0%";
                }
                else
                {
                    upItem.GDFinishRate = Math.Round(DBTool.ToDouble(upItem.GDFinishNum) / DBTool.ToDouble(upItem.GDTotalNum) * 100, 2).ToString() + "%";
                }

                if (upItem.FJTotalNum == 0)
                {
                    // FJFinsihRate is the valve rate property, spelled as the entity defines it.
                    upItem.FJFinsihRate = "0%";
                }
                else
                {
                    upItem.FJFinsihRate = Math.Round(DBTool.ToDouble(upItem.FJFinishNum) / DBTool.ToDouble(upItem.FJTotalNum) * 100, 2).ToString() + "%";
                }

                if (upItem.TYQTotalNum == 0)
                {
                    upItem.TYQFinishRate = "0%";
                }
                else
                {
                    upItem.TYQFinishRate = Math.Round(DBTool.ToDouble(upItem.TYQFinishNum) / DBTool.ToDouble(upItem.TYQTotalNum) * 100, 2).ToString() + "%";
                }

                if (upItem.QTTotalNum == 0)
                {
                    upItem.QTFinishRate = "0%";
                }
                else
                {
                    upItem.QTFinishRate = Math.Round(DBTool.ToDouble(upItem.QTFinishNum) / DBTool.ToDouble(upItem.QTTotalNum) * 100, 2).ToString() + "%";
                }

                // The running totals read the row again; they get the same values just stored in
                // upItem.
                HiddenDangerTotalSum = HiddenDangerTotalSum + DBTool.ToInt(item["隐患总数"]);
                HiddenDangerFinishSum = HiddenDangerFinishSum + DBTool.ToInt(item["已整改"]);
                GDTotalSum = GDTotalSum + DBTool.ToInt(item["管道类隐患数"]);
                GDFinishSum = GDFinishSum + DBTool.ToInt(item["管道类已整改"]);
                FJTotalSum = FJTotalSum + DBTool.ToInt(item["阀井类隐患数"]);
                FJFinishSum = FJFinishSum + DBTool.ToInt(item["阀井类已整改"]); ;
                TYQTotalSum = TYQTotalSum + DBTool.ToInt(item["调压类隐患数"]);
                TYQFinishSum = TYQFinishSum + DBTool.ToInt(item["调压类已整改"]);
                QTTotalSum = QTTotalSum + DBTool.ToInt(item["其他类隐患数"]);
                QTFinishSum = QTFinishSum + DBTool.ToInt(item["其他类已整改"]);


                info.info.Add(upItem);
            }
            // The overall rates come from the summed counts, not from an average of the site
            // rates. For example, site A at 1 of 2 and site B at 9 of 10 give 10 of 12, shown as
            // "83.33%", not 70%.
            info.HiddenDangerTotalSum = HiddenDangerTotalSum;
            info.HiddenDangerFinishSum = HiddenDangerFinishSum;
            if (HiddenDangerTotalSum == 0)
            {
                info.HiddenDangerFinishSumRate = "0%";
            }
            else
            {
                info.HiddenDangerFinishSumRate = Math.Round(DBTool.ToDouble(HiddenDangerFinishSum) / DBTool.ToDouble(HiddenDangerTotalSum) * 100, 2).ToString() + "%";
            }

            info.GDTotalSum = GDTotalSum;
            info.GDFinishSum = GDFinishSum;
            if (GDTotalSum == 0)
            {
                info.GDFinishSumRate = "0%";
            }
            else
            {
                info.GDFinishSumRate = Math.Round(DBTool.ToDouble(GDFinishSum) / DBTool.ToDouble(GDTotalSum) * 100, 2).ToString() + "%";
            }

            info.FJTotalSum = FJTotalSum;
            info.FJFinishSum = FJFinishSum;
            if (FJTotalSum == 0)
            {
                info.FJFinishSumRate = "0%";
            }
            else
            {
                info.FJFinishSumRate = Math.Round(DBTool.ToDouble(FJFinishSum) / DBTool.ToDouble(FJTotalSum) * 100, 2).ToString() + "%";
            }

            info.TYQTotalSum = TYQTotalSum;
            info.TYQFinishSum = TYQFinishSum;
            if (TYQTotalSum == 0)
            {
                info.TYQFinishSumRate = "0%";
            }
            else
            {
                info.TYQFinishSumRate = Math.Round(DBTool.ToDouble(TYQFinishSum) / DBTool.ToDouble(TYQTotalSum) * 100, 2).ToString() + "%";
            }

            info.QTTotalSum = QTTotalSum;
            info.QTFinishSum = QTFinishSum;
            if (QTTotalSum == 0)
            {
                info.QTFinishSumRate = "0%";
            }
            else
            {
                info.QTFinishSumRate = Math.Round(DBTool.ToDouble(QTFinishSum) / DBTool.ToDouble(QTTotalSum) * 100, 2).ToString() + "%";
            }

            // The envelope always holds exactly one summary object, with zero totals and "0%"
            // rates when no site row came back.
            result.getMe.Add(info);



            return result;
        }

        /// <summary>
        /// 隐患明细统计
        /// 说 明：隐患明细统计
        /// </summary>
        /// <param name="param">隐患类型,隐患状态,站点名称</param>
        /// <returns>data</returns>
        public static ResultsEx<HiddenDangerDatailInfo> GetHiddenDangerDatailInfo(string param)
        {
            ResultsEx<HiddenDangerDatailInfo> result = new ResultsEx<HiddenDangerDatailInfo>();
            string Type_Name = "";
            string status = "";
            string station = "";
            string errMsg = "";
            // A blank param leaves all three filters empty. Status '' is then matched exactly and
            // the type pattern becomes '%%', so only events whose status is an empty string are
            // counted.
            if (!string.IsNullOrWhiteSpace(param))
            {
                // The parameter is split into type, status and site, for example 管道,有效,站点_A. With
                // fewer than two commas the indexing throws an IndexOutOfRangeException, and any
                // part after the third is ignored.
                Type_Name = param.Split(',')[0];
                status = param.Split(',')[1];
                station = param.Split(',')[2];
            }
            //站点过滤
            string sqlStrTemp = "select 事件内容,count(*) as 数目 from 事件隐患上报表 where";
            // 有效 is not compared as a stored status here; it selects every status except 无效. Any
            // other value is matched exactly, with its quotes doubled.
            if (status == "有效")
                sqlStrTemp += " 事件状态 !='无效'";
            else
                sqlStrTemp = sqlStrTemp + " 事件状态 = '" + status.Replace("'", "''") + "'";
            // The type is matched by substring, the same way the summary report sorts events into
            // its categories.
            sqlStrTemp = sqlStrTemp + " and 事件类型 like '%" + Type_Name.Replace("'", "''") + "%'";
            // A blank site counts across all sites.
            if (!string.IsNullOrWhiteSpace(station))
                sqlStrTemp = sqlStrTemp + " and 处理站点 = '" + station.Replace("'", "''") + "'";
            sqlStrTemp += " group by 事件内容";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlStrTemp, out errMsg);
            if (null == dt || errMsg != "")
            {
                // Unlike the summary report, a failure here throws with the database message.
                throw new Exception(errMsg);
            }
            foreach (DataRow item in dt.Rows)
            {
                HiddenDangerDatailInfo upItem = new HiddenDangerDatailInfo();
                upItem.classify = DBTool.ToString(item["事件内容"]);
                // The count is passed on as text.
                upItem.Num = DBTool.ToString(item["数目"]);
                result.getMe.Add(upItem);
            }

            return result;
        }

        /// <summary>
        /// 隐患整改报表导出地址
        /// </summary>
        /// <param name="dateFrom">time</param>
        /// <param name="dateTo">time</param>
        /// <returns>data</returns>
        public static ResultsEx<string> GetHiddenDangerRectificationReportExportUrl(string dateFrom,string dateTo)
        {
            ResultsEx<string> result = new ResultsEx<string>();
            string statusCode = "";
            string errMsg = "";

            // GetHiddenDangerRectificationReportFromUrl is an instance method, so a new ReportOper
            // is created to call it. Its result replaces getMe, and its out values fill say.
            ReportOper reportOper = new ReportOper();

            result.getMe = reportOper.GetHiddenDangerRectificationReportFromUrl(dateFrom, dateTo,out statusCode,out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;

            return result;
        }
    }
}
