/*
 * One department row of a report: an ordinal xuhao, the department, and paired integer counts with
 * suffixes 1 and 2. lhl1/lhl2 and the remarks are strings, so any rates arrive already formatted
 * as text.
 */
namespace CityServer.SelveLia.Device.Model
{
    public class ZDHReportModal
    {
        public int xuhao{get;set;}
        public string department{get;set;}
        public int sum1{get;set;}
        public int sum2{get;set;}
        public int lh1{get;set;}
        public int lh2{get;set;}
        public int yb1{get;set;}
        public int yb2{get;set;}
        public int cha1{get;set;}
        public int cha2{get;set;}
        public string lhl1{get;set;}
        public string lhl2{get;set;}
        public string remark1{get;set;}
        public string remark2{get;set;}
    }
}
