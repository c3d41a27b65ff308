using System.Collections.Generic;

namespace MapgisCity_BRITENIX_Product
{
    /// <summary>
    /// The statistics' departments (StatisticManage/GetDepartmentList): the departments that reported the live patrol
    /// events the event statistics count (by depart, REPORTERGROUP in the event box), as 302's GetDepartList gives
    /// its statistics the reporters' departments of the events; the list is the event box's (EventsDepart).
    /// </summary>
    public partial class StatisticManage
    {
        public List<string> GetDepartmentList(out string statusCode, out string statusMsg)
        {
            return new EventManageOper().GetReportDepartsList("", out statusCode, out statusMsg);
        }
    }
}
