/*
 * One reporter's name with construction and supervision counts, each split into work orders and
 * records.
 */
using System;

namespace PelraRel
{
    public class PersonConstructReportInfo
    {
        public string 上报人名称 { get; set; }
        public Int32 施工上报工单数 { get; set; }
        public Int32 施工上报记录数 { get; set; }
        public Int32 监管上报工单数 { get; set; }
        public Int32 监管上报记录数 { get; set; }
    }
}
