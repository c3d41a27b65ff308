/*
 * dailyReportData names a station and holds its data as time and value string pairs. Its empty
 * constructor leaves data null.
 */
using System.Collections.Generic;

namespace CityServer.DataTypes
{
    public class dailyReportData
    {
        public string stationName;

        public string stationID;

        public List<timeValue> data;

        public dailyReportData()
        { 
           
        }
    }
    public class timeValue
    {
        public string time;

        public string value;
    }
}
