/*
 * Two lookups scan an alarm-limit table for the first row matching a sensor ID and an alarm type
 * code, "1" for the upper limit and "2" for the lower, and return its FLimitValue rounded to three
 * places as text.
 */
using System;
using System.Data;
namespace CityServer.IntegratedServer
{
     public partial class REST : IREST
     {
         
           /// <summary>
           /// 根据条件查询上下限警情表
           /// </summary>
        private String GetUpperLimit(System.Data.DataTable dt, String sensorID)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Both columns are compared as exact strings, and the first matching row wins.
                if (dt.Rows[i]["FAlarmTypeID"].ToString() == "1" && dt.Rows[i]["FSensorID"].ToString() == sensorID)
                {
                    return Math.Round(Convert.ToDouble(dt.Rows[i]["FLimitValue"].ToString()), 3).ToString();
                }
            }
            // An empty string means no row matched.
            return string.Empty;

        }
        private String GetLowerLimit(System.Data.DataTable dt, String sensorID)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["FAlarmTypeID"].ToString() == "2" && dt.Rows[i]["FSensorID"].ToString() == sensorID)
                {
                    return Math.Round(Convert.ToDouble(dt.Rows[i]["FLimitValue"].ToString()), 3).ToString();
                }
            }
            return string.Empty;

        }
 }
}
