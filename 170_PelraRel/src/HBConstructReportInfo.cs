/*
 * Holds one reporter's row of four groups of counts, each with individual-household,
 * unit-household and total columns. No code here sums a group, so each 合计 value is set by whatever
 * fills the row.
 */
using System;

namespace PelraRel
{
    public class HBConstructReportInfo
    {
        public string 上报人名称 { get; set; }
        public Int32 散户1 { get; set; }
        public Int32 单位户1 { get; set; }
        public Int32 合计1 { get; set; }
        public Int32 散户2 { get; set; }
        public Int32 单位户2 { get; set; }
        public Int32 合计2 { get; set; }
        public Int32 散户3 { get; set; }
        public Int32 单位户3 { get; set; }
        public Int32 合计3 { get; set; }
        public Int32 散户4 { get; set; }
        public Int32 单位户4 { get; set; }
        public Int32 合计4 { get; set; }
    }
}
