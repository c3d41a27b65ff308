/*
 * Holds one row of project report counts: unit and individual household entries and work orders,
 * their single-month totals, and year totals. The counts start at zero, while 月份 and 日期 start
 * null.
 */
using System;

namespace PelraRel
{
    /// <summary>
    /// 管道工程工单上报(1 2 3月份) 
    /// </summary>
    public class ProjectAccountSPSSModel
    {
        public string 月份;
        public string 日期;
        public Int32 单位户上报条数 = 0;
        public Int32 散户上报条数 = 0;
        public Int32 单位户上报工单数 = 0;
        public Int32 散户上报工单数 = 0;
        public Int32 上报条数_单月合计 = 0;
        public Int32 上报工单数_单月合计 = 0;

        public Int32 单位户上报条数_年度合计 = 0;
        public Int32 散户上报条数_年度合计 = 0;
        public Int32 上报数合计_年度合计 = 0;
        public Int32 单位户上报工单数_年度合计 = 0;
        public Int32 散户上报工单数_年度合计 = 0;
        public Int32 工单数合计_年度合计 = 0;
    }
}
