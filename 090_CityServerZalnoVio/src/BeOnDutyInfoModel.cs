/*
 * Data shapes for a one-day duty roster. A BeOnDutyInfoModel holds the weekday text, the date
 * text, the group leader and two userWorkArrange lists, and ReportFormOper.GetBeOnDutyInfo fills
 * them from schedule rows.
 */
using System.Collections.Generic;

namespace CityServer.ZalnoVio
{
    public class BeOnDutyInfoModel
    {
        public string week;
        public string workDate;
        public string groupLeader;
        public List<userWorkArrange> personOnDutys;
        public List<userWorkArrange> dispatchers;

        /// <summary>
        /// Starts every string empty and both lists empty, so rows can be added without null
        /// checks.
        /// </summary>
        public BeOnDutyInfoModel()
        {
            week = "";
            workDate = "";
            groupLeader = "";
            personOnDutys = new List<userWorkArrange>();
            dispatchers = new List<userWorkArrange>();
        }
    }

    /// <summary>
    ///当班人员排班信息实体类
    /// </summary>
    public class userWorkArrange
    {
        public string userID;
        public string userName;
        public string department;
        public string Shift;
        public string dateFrom;
        public string dateTo;
    }
}
