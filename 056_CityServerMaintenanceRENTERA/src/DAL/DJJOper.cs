/*
 * Builds JSON replies from the device ledger and track tables reached through the "duijiangjiDB"
 * connection. The list method pairs each ledger row with its newest track row, running one extra
 * query per device, and flags a device offline when that row is over ten minutes old. The track
 * method returns every point for one device, newest first, optionally limited to a time window.
 * Both serialize a JObject carrying errMsg and data and return it as raw JSON text through
 * WebOperationContext.Current. They can therefore only run inside a WCF web request.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace CityServer.Maintenance.RENTERA.DAL
{
    public class DJJOper
    {
        /// <summary>
        /// 获取对讲机台账列表
        /// </summary>
        public Message GetDuiJiangJiList()
        {
            string connStr = ConnectionStringManager.GetConnString("duijiangjiDB");
            string sql = "select * from 对讲机台账表";
            string msg = "";
            // msg receives any error text from the helper but is not copied into errMsg, so the
            // reply still reports success.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, connStr, out msg);
            JObject jsonObj = new JObject();
            jsonObj["errMsg"] = "";
            jsonObj["success"] = true;
            jsonObj["data"] = new JArray();
            JArray dataArr = new JArray();
            foreach (DataRow row in dt.Rows)
            {
                JObject temp = new JObject();
                temp["ID"] = DBTool.ToInt(row["ID"]);
                temp["code"] = DBTool.ToString(row["equipNo"]);
                //获取设备最新一条轨迹记录
                string sqlLine = string.Format("select top 1 * from 对讲机轨迹记录表 where equipNo = '{0}' order by time desc", temp["code"]);
                DataTable dtLine = DataBaseHelper.ExecuteDataTable(sqlLine, connStr, out msg);
                // A device with no track rows is still listed, but only with ID and code; lat,
                // lng, online and the other keys are absent.
                if (dtLine != null && dtLine.Rows.Count > 0)
                {
                    DataRow rowLineinfo = dtLine.Rows[0];
                    string gps = DBTool.ToString(rowLineinfo["gps"]);
                    // gps is read as "lat,lng", e.g. "31.2,121.5" gives lat 31.2 and lng 121.5; an
                    // empty value or one without a comma gives 0 for both.
                    if (!string.IsNullOrWhiteSpace(gps) && gps.Contains(","))
                    {
                        temp["lat"] = DBTool.ToDouble(gps.Split(',')[0]);
                        temp["lng"] = DBTool.ToDouble(gps.Split(',')[1]);
                    }
                    else
                    {
                        //经纬度设置为0
                        temp["lat"] = 0d;
                        temp["lng"] = 0d;
                    }
                    // xy follows the same "x,y" split with the same 0 fallback.
                    string xy = DBTool.ToString(rowLineinfo["xy"]);
                    if (!string.IsNullOrWhiteSpace(xy) && xy.Contains(","))
                    {
                        temp["x"] = DBTool.ToDouble(xy.Split(',')[0]);
                        temp["y"] = DBTool.ToDouble(xy.Split(',')[1]);
                    }
                    else
                    {
                        temp["x"] = 0d;
                        temp["y"] = 0d;
                    }
                    // The list converts speed, jd and gd to numbers, while the track method emits
                    // the same columns as strings.
                    temp["speed"] = DBTool.ToDouble(rowLineinfo["speed"]);
                    temp["jd"] = DBTool.ToDouble(rowLineinfo["jd"]);
                    temp["gd"] = DBTool.ToDouble(rowLineinfo["gd"]);
                    temp["time"] = DBTool.ToString(rowLineinfo["time"]);

                    // A device counts as online by default, which is also the outcome when time is
                    // empty. Example: last time 09:00, now 09:11 → 09:10 < 09:11 → online 0.
                    temp["online"] = 1;
                    //判断是否离线
                    if (!string.IsNullOrWhiteSpace(DBTool.ToString(rowLineinfo["time"])))
                    {
                        if (Convert.ToDateTime(DBTool.ToString(rowLineinfo["time"])).AddMinutes(10) < DateTime.Now)
                        {
                            temp["online"] = 0;
                        }
                    }
                }
                
                dataArr.Add(temp);
            }
            jsonObj["data"] = dataArr;

            // Returning a text Message sends the serialized string unchanged, so WCF does not wrap
            // it as a JSON string literal.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jsonObj), "application/json; charset=utf-8");
        }

        /// <summary>
        /// 获取对讲机轨迹
        /// </summary>
        /// <param name="equipNo">设备编号</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        public Message GetDuiJiangjiPatrol(string equipNo, string startTime, string endTime)
        {
            // Unlike the list reply, this one has no success key; callers check errMsg being
            // empty.
            JObject jsonObj = new JObject();
            jsonObj["errMsg"] = "";
            jsonObj["data"] = new JArray();
            // An empty device number returns the error with an empty data array and runs no query.
            if (string.IsNullOrWhiteSpace(equipNo))
            {
                jsonObj["errMsg"] = "设备编号不能为空！";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jsonObj), "application/json; charset=utf-8");
            }
            string msg = "";
            string connStr = ConnectionStringManager.GetConnString("duijiangjiDB");
            // Single quotes are doubled so each value stays inside its SQL string literal.
            string sql = "select * from 对讲机轨迹记录表 where equipNo = '" + equipNo.Replace("'", "''") + "'";
            // The window applies only when both bounds are given and excludes the endpoints; the
            // times are compared as the text supplied.
            if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
            {
                sql += " and time > '" + startTime.Replace("'", "''") + "' and time < '" + endTime.Replace("'", "''") + "'";
            }
            sql += "order by time desc";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, connStr, out msg);
            JArray arr = new JArray();
            foreach (DataRow row in dt.Rows)
            {
                JObject temp = new JObject();
                string gps = DBTool.ToString(row["gps"]);
                if (!string.IsNullOrWhiteSpace(gps) && gps.Contains(","))
                {
                    temp["lat"] = DBTool.ToDouble(gps.Split(',')[0]);
                    temp["lng"] = DBTool.ToDouble(gps.Split(',')[1]);
                }
                else
                {
                    temp["lat"] = 0d;
                    temp["lng"] = 0d;
                }
                string xy = DBTool.ToString(row["xy"]);
                if (!string.IsNullOrWhiteSpace(xy) && xy.Contains(","))
                {
                    temp["x"] = DBTool.ToDouble(xy.Split(',')[0]);
                    temp["y"] = DBTool.ToDouble(xy.Split(',')[1]);
                }
                else
                {
                    temp["x"] = 0d;
                    temp["y"] = 0d;
                }
                // These values stay strings, so an empty column yields "" rather than 0.
                temp["speed"] = DBTool.ToString(row["speed"]);
                temp["jd"] = DBTool.ToString(row["jd"]);
                temp["gd"] = DBTool.ToString(row["gd"]);
                temp["time"] = DBTool.ToString(row["time"]);

                arr.Add(temp);
            }
            jsonObj["data"] = arr;

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jsonObj), "application/json; charset=utf-8");
        }
    }
}
