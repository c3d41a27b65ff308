/*
 * reportFormModal is the reply of REST.ProjectReportForm. Its data list holds one
 * projectreportform per project row. When the query fails, errMsg is set and data stays null.
 */
using System.Collections.Generic;

namespace CityServer.VALVORIO.Model
{
    public class reportFormModal
    {
        public List<projectreportform> data;
        public string errMsg;
    }
    public class projectreportform
    {
        public string eventNo;

        public string hm;

        public string guandao;

        public string chicun;

        public string zonbiao;

        public string zbsum;

        public string hb;

        public string hbsum;

        public string planTime;
    }
}
