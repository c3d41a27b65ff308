/*
 * One report row: a time label plus four Int32 counts, which the constructor starts as an empty
 * string and zeros.
 */
using System;

namespace PelraRel
{
    public class ConstractReportModel
    {
        public ConstractReportModel()
        {
            时间 = "";
            施工上报工单 = 0;
            施工上报记录 = 0;
            监管上报工单 = 0;
            监管上报记录 = 0;
        }

        public string 时间;
        public Int32 施工上报工单;
        public Int32 施工上报记录;
        public Int32 监管上报工单;
        public Int32 监管上报记录;


    }
}
