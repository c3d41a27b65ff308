// Written from its caller (CaseManageOper.GETProcessDetail): the progress of the survey and design
// department's people, one DetailData each.
using System.Collections.Generic;

namespace CityServer.Maintenance.LORROVEX
{
    public class ProcessDetialData
    {
        public List<DetailData> list = new List<DetailData>();
    }
}
