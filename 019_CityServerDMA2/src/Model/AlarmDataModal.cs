/*
 * Holds alarm counts by kind (equipment, minimum flow, stock) plus a list of alarm rows whose
 * fields are all strings.
 */
using System.Collections.Generic;

namespace CityServer.DMA2.Model
{
    public class AlarmDataModal
    {
        public int equipAlarmCount;
        public int minFlowAlarmCount;
        public int stockAlarmCount;
        public List<AlarmModal> data;
    }
    public class AlarmModal
    {
        public string areaName;
        public string date;
        public string value;
        public string level;
        public string type;
    }
}
