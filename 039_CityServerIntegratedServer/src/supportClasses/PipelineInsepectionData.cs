/*
 * Pipeline patrol figures. A per-department summary holds yesterday's, today's and total patrol
 * distance plus a report count, and a detail shape holds column names with time-stamped rows of
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    #region 管网巡检分公司摘要数据

    /// <summary>
    /// 管线巡线数据
    /// </summary>
    public class PipelineInsepectionSummary
    {
        public String dept;//部门名称
        public double milesYesterday;//昨日巡检里程
        public double miles;//今日巡检里程
        public double totalLen;//累计巡检里程
        public int reportCount;//提交报告次数;
        /// <summary>
        /// Defaults to an empty department name and zeros, so an unfilled summary serializes with
        /// empty text rather than null.
        /// </summary>
        public PipelineInsepectionSummary()
        {
            this.dept = "";
            this.milesYesterday = 0;
            this.miles = 0;
            this.totalLen = 0;
            this.reportCount = 0;
        }
    }
    #endregion

    #region 管网巡检详细数据

    /// <summary>
    /// 管线巡线详细数据
    /// </summary>
    public class PipelineDayInsepectionSummaryData
    {
        public List<String> fields;
        public List<ValuesItem> miles;
        /// <summary>
        /// Only miles is created here; fields stays null until assigned.
        /// </summary>
        public PipelineDayInsepectionSummaryData()
        {
            this.miles = new List<ValuesItem>();
        }
    }

    public class ValuesItem
    {
        public String time;
        public List<double> values;
        public ValuesItem()
        {
            this.time = "";
            this.values = new List<double>();
        }
    }
    #endregion
}
