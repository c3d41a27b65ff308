/*
 * Plain data holder for one row of device patrol statistics, with counts as ints and the two rates
 * stored as strings rather than numbers. The constructor sets every number to 0 and every string
 * to empty, so no property starts out null.
 */
namespace MapGISCitySvr_Patrol_Standard
{
  public  class DevicePatrolStaticInfo
    {
        public DevicePatrolStaticInfo()
        {
            No = 0;
            stationName = "";
            userName = "";
            deviceType = "";
            deviceNo = "";
            arriveNum = 0;
            taskNum = 0;
            arriveRate = "";
            feedbackNum = 0;
            NfeedbackNum = 0;
            feedbackRate = "";
        }
        public int No{ get; set; }
        public string stationName { get; set; }
        public string userName { get; set; }
        public string deviceType{ get; set; }
        public string deviceNo{ get; set; }
        public int arriveNum{ get; set; }
        public string arriveRate { get; set; }
        public int taskNum{ get; set; }
        public int feedbackNum{ get; set; }
        public int NfeedbackNum { get; set; }
        public string feedbackRate { get; set; }
    }
}
