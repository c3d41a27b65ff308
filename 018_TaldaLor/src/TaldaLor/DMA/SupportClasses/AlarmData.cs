/*
 * Plain data holders for alarm history. AlarmData describes one alarm: its station and sensor, map
 * position, messages, level, status and timing. AlarmHisDataResult wraps a list of these with a
 * success flag, a message and a total count.
 */
using System.Collections.Generic;

namespace CityServer.DMA.SupportClasses
{
    public class AlarmData
    {
		public string id;
		public string stationName;
		public string sensorName;
		public string alarmType;
		public double x;
		public double y;
		public string fMsg;
		public string fSetMsg;
		public string fLev;
		public string fStatus;
		public string fIsPhone;
		public string alarmTime;
		public string updateAlarmTime;
        public string endAlarmTime;
        public string timeDiff;
        public int duration;
	}

	public class AlarmHisDataResult
	{
		public bool success = false;
		public string msg = "";
        public int total = 0;
		/// <summary>
		/// The list starts empty rather than null, so callers can add to it without a check.
		/// </summary>
		public List<AlarmData> alarmData = new List<AlarmData>();
	}
}
