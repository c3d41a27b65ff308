/*
 * Serves REST endpoints. Most of them build fixed in-memory sample data and return it: arrears
 * users and totals per region, device health records filtered by several criteria, water quality,
 * pressure and flow stations with their sensor readings, and log types. Device health items are
 * graded by GetHealthLevel before they are filtered, so the level filter compares against the
 * grade strings that method produces. KFEventXYFix is the only method that touches a database. It
 * makes sure the customer-service event table has a coordinate column, sends each address whose
 * coordinate is empty through TJGeocoder, and writes back every coordinate it gets. TJGeocoder
 * posts a geocoding URL to a proxy, parses the JSON reply, and turns the location into a local
 * "x,y" string through two coordinate transforms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.ServiceModel.Activation;
using System.IO;
using CityServer.Lawer;
using CityServer.DalriTra.supportClasses;
using System.Data.SqlClient;
using System.Data;
using System.Net;

namespace CityServer.DalriTra
{
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public partial class REST : IREST
    {
        /// <summary>
        /// Returns the records from a fixed list of eight whose code, name, user type, address or
        /// region contains key as a substring. key must not be null, because String.IndexOf throws
        /// on a null argument. An empty key matches at index 0 in every field, so it returns all
        /// eight.
        /// </summary>
        public ArrearsUserListResult GetArrearsUserListResult(string key, string from, string to, int startRcd, int endRcd)
        {
            // success is set to true before any filtering, and nothing later sets it to false, so
            // a search with no matches still reports success with an empty list.
            ArrearsUserListResult result = new ArrearsUserListResult { success = true };
            // The owed count and amount are strings, so callers get them as text rather than
            // numbers.
            List<ArrearsUserData> tempList = new List<ArrearsUserData> { 
                new ArrearsUserData { 
                    userCode ="HXPQ0001",
                    userName = "赵甲",
                    address = "示例小区A",
                    userType = "民用户",
                    region = "东北部综合片区",
                    oweNumber = "2",
                    oweAmount = "239"
                },
                new ArrearsUserData {
                    userCode = "HXPQ0004",
                    userName = "钱乙",
                    address = "示例小区B",
                    userType = "民用户",
                    region = "中部综合片区",
                    oweNumber = "1",
                    oweAmount = "45",
                },
                new ArrearsUserData {
                    userCode = "HXPQ0007",
                    userName = "孙丙",
                    address = "示例路1号",
                    userType = "民用户",
                    region = "生态核心片区",
                    oweNumber = "1",
                    oweAmount = "23.5",
                },
                new ArrearsUserData {
                    userCode = "HXPQ0009",
                    userName = "周丁",
                    address = "示例小区C",
                    userType = "民用户",
                    region = "西南部综合片区",
                    oweNumber = "1",
                    oweAmount = "21",
                },
                new ArrearsUserData {
                    userCode = "XNPQ0001",
                    userName = "吴戊",
                    address = "示例路2号",
                    userType = "商用户",
                    region = "生态核心片区",
                    oweNumber = "1",
                    oweAmount = "2590",
                },
                new ArrearsUserData {
                    userCode = "XNPQ0002",
                    userName = "郑己",
                    address = "示例路3号",
                    userType = "工业用户",
                    region = "北部综合片区",
                    oweNumber = "1",
                    oweAmount = "4321",
                },
                new ArrearsUserData {
                    userCode = "XNPQ0003",
                    userName = "冯庚",
                    address = "示例路4号",
                    userType = "服务用户",
                    region = "南部综合片区",
                    oweNumber = "1",
                    oweAmount = "212",
                },
                new ArrearsUserData {
                    userCode = "XNPQ0004",
                    userName = "陈辛",
                    address = "示例小区D",
                    userType = "民用户",
                    region = "生态核心片区",
                    oweNumber = "2",
                    oweAmount = "30",
                }
            };

            // A record is kept as soon as one of the five fields contains key. For example, key
            // "XNPQ" matches the four records whose codes start with it, and key "生态核心片区" matches
            // the three records in that region (HXPQ0007, XNPQ0001, XNPQ0004).
            result.list = tempList.FindAll(t => t.userCode.IndexOf(key) >= 0 || t.userName.IndexOf(key) >= 0 || t.userType.IndexOf(key) >= 0 || t.address.IndexOf(key) >= 0 || t.region.IndexOf(key) >= 0);
            // total is the number of matches after filtering, not the size of the fixed list.
            result.total = result.list.Count;

            return result;
        }


        /// <summary>
        /// Returns six fixed region totals. Each one equals the sum of oweAmount for that region in
        /// the arrears list above. For example, 生态核心片区 is 23.5 + 2590 + 30 = 2643.5, and 东北部综合片区 is
        /// the single amount 239.
        /// </summary>
        public OweStatisListResult GetArrearsStatis(string key, string from, string to)
        {

            // The list order is fixed here, and success is always true.
            return new OweStatisListResult {
                list = new List<OweStatisItem> { 
                    new OweStatisItem{ statisName = "东北部综合片区" ,value = 239},
                    new OweStatisItem{ statisName = "中部综合片区" ,value = 45},
                    new OweStatisItem{ statisName = "生态核心片区" ,value = 2643.5},
                    new OweStatisItem{ statisName = "西南部综合片区" ,value = 21},
                    new OweStatisItem{ statisName = "北部综合片区" ,value = 4321},
                    new OweStatisItem{ statisName = "南部综合片区" ,value = 212},
                },
                success = true
            };
        }


        /// <summary>
        /// Builds four fixed device items, grades each from its healthScore, then applies up to
        /// five filters in turn. Each filter narrows the list left by the one before. A null or
        /// empty string, or -1 for the maintenance bounds, turns a filter off. For example,
        /// minMaintenance = 1 with maxMaintenance = 2 keeps only BH1001 (maintenanceTime 2),
        /// because the lower bound is exclusive and the upper bound inclusive.
        /// </summary>
        public DeviceHealthData GetDeviceHealthInfo(string deviceCode, string supplier, 
            int minMaintenance, int maxMaintenance,string level, int startRcd, int endRcd)
        {
            // message and success are set only after filtering, so the result is filled in once
            // the list is final.
            DeviceHealthData result = new DeviceHealthData();
            DeviceHealthItem item1 = new DeviceHealthItem {
                deviceCode = "BH1001",
                material = "PE",
                supplier = "中康公司",
                completionDate = "2010-5-10",
                seviceTime = "30",
                maintenanceTime = "2",
                healthScore = "75"
            };
            // The grade comes from the score string. "75" becomes 75, whose tens digit 7 gives
            // "一般". By the same rule, item2's 60 gives "一般", item3's 90 gives "优", and item4's
            // 85.7 gives "良".
            item1.level = GetHealthLevel(Convert.ToSingle(item1.healthScore));
            DeviceHealthItem item2 = new DeviceHealthItem {
                deviceCode = "BH1002",
                material = "镀锌",
                supplier = "中康公司",
                completionDate = "2009-8-9",
                seviceTime = "30",
                maintenanceTime = "3",
                healthScore = "60",
            };
            item2.level = GetHealthLevel(Convert.ToSingle(item2.healthScore));
            DeviceHealthItem item3 = new DeviceHealthItem
            {
                deviceCode = "BH1005",
                material = "钢管",
                supplier = "中康公司",
                completionDate = "2009-8-20",
                seviceTime = "30",
                maintenanceTime = "1",
                healthScore = "90",
            };
            item3.level = GetHealthLevel(Convert.ToSingle(item3.healthScore));
            DeviceHealthItem item4 = new DeviceHealthItem
            {
                deviceCode = "BH1007",
                material = "球铁",
                supplier = "中康公司",
                completionDate = "2012-11-19",
                seviceTime = "30",
                maintenanceTime = "0",
                healthScore = "85.7",
            };
            item4.level = GetHealthLevel(Convert.ToSingle(item4.healthScore));
            // The four items go into one list so that each filter below can replace it with its
            // FindAll result.
            List<DeviceHealthItem> tempList = new List<DeviceHealthItem>();
            tempList.AddRange(new DeviceHealthItem[]{item1, item2, item3, item4});

            // Substring match, so "BH100" keeps BH1001, BH1002 and BH1005 but not BH1007.
            if (!string.IsNullOrEmpty(deviceCode))
            {
                tempList = tempList.FindAll(t => t.deviceCode.IndexOf(deviceCode) >= 0);
            }
            // Substring match on supplier; all four sample items share one supplier, so any part
            // of it keeps all four.
            if (!string.IsNullOrEmpty(supplier))
            {
                tempList = tempList.FindAll(t => t.supplier.IndexOf(supplier) >= 0);
            }
            // Strictly greater than the minimum: minMaintenance = 0 drops BH1007, whose
            // maintenanceTime is "0". maintenanceTime is parsed as Int16 on every filter pass.
            if (minMaintenance != -1)
            {
                tempList = tempList.FindAll(t => Convert.ToInt16(t.maintenanceTime) > minMaintenance);
            }
            // Less than or equal to the maximum: maxMaintenance = 0 keeps only BH1007.
            if (maxMaintenance != -1)
            {
                tempList = tempList.FindAll(t => Convert.ToInt16(t.maintenanceTime) <= maxMaintenance);
            }
            // Exact string equality, so level must be one of the four grade strings GetHealthLevel
            // returns; anything else yields an empty list.
            if (!string.IsNullOrEmpty(level))
            {
                tempList = tempList.FindAll(t => t.level == level);
            }
            // The filtered list is returned directly, with an empty message on success.
            result.deviceHealthInfoList = tempList;
            result.success = true;
            result.message = "";

            return result;
        }

        /// <summary>
        /// Maps a score to one of four grades by its tens digit. 90 up to just under 110 gives "优",
        /// 80–89.x gives "良", 60–79.x gives "一般", and every other score, including anything below
        /// 60 or negative, gives "差".
        /// </summary>
        private string GetHealthLevel(float score)
        {
            string level = "";
            // Taking Floor before the Int16 conversion makes the conversion exact instead of
            // rounding. For example, 89.9 / 10 = 8.99 floors to 8 ("良"), whereas rounding would
            // give 9 ("优").
            int tempScore = Convert.ToInt16(System.Math.Floor(score/10));

            // Cases 9 and 10 share the top grade, and 6 and 7 share the third. Every unlisted tens
            // digit, such as 5 or 11, falls to default.
            switch(tempScore){
                case 9:
                case 10:
                    level = "优";
                    break;
                case 8:
                    level = "良";
                    break;
                case 6:
                case 7:
                    level = "一般";
                    break;
                default:
                    level = "差";
                    break;
            }

            return level;
        }


        /// <summary>
        /// Fills in coordinates for customer-service events whose coordinate is null or empty. With
        /// isAll equal to 0 it handles only the 100 newest such rows by ID; any other value handles
        /// all of them. Work happens in two phases on one connection: first every address is read
        /// and geocoded, then one update runs per address that got a coordinate. Rows whose
        /// geocoding gave an empty result stay empty and are picked up again on the next call.
        /// </summary>
        public void KFEventXYFix(int isAll = 0)
        {
            // The connection and the command below are disposed by their using blocks, even when
            // an update throws.
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.PatrolConnectionString))
            {
                conn.Open();

                //查询出来的地址
                Dictionary<string, string> addressDic = new Dictionary<string, string>();

                using (SqlCommand comm = conn.CreateCommand())
                {
                    // Counts matching rows in sys.columns to learn whether the coordinate column
                    // already exists on the table, so the ALTER below runs only once per database.
                    comm.CommandText = "select COUNT(*) from sys.columns where object_id = OBJECT_ID(N'[dbo].[客服事件表]') and name='坐标'";
                    int column = int.Parse(comm.ExecuteScalar().ToString());
                    if (column == 0)
                    {
                        // Adds the coordinate column as varchar(100) on first use. The "x,y" text
                        // written later must fit that width.
                        comm.CommandText = "alter table [dbo].[客服事件表] add 坐标 varchar(100)";
                        comm.ExecuteNonQuery();
                    }
                    if (isAll == 0)
                    {
                        // Default mode: the 100 newest rows by descending ID that still lack a
                        // coordinate. Because filled rows drop out of this query, repeated calls
                        // work backwards through older rows.
                        comm.CommandText = "select top 100 地址 from 客服事件表 where 坐标 IS NULL or 坐标='' order by ID desc";
                    }
                    else
                    {
                        // Full mode: every row lacking a coordinate, with no limit or ordering.
                        comm.CommandText = "select 地址 from 客服事件表 where 坐标 IS NULL or 坐标=''";
                    }
                   
                    // The reader is fully consumed and disposed before the update loop, because
                    // the same command and connection are reused for the updates below.
                    using (SqlDataReader reader = comm.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Keys the dictionary by address text, so rows that share an address
                            // are geocoded into a single entry and updated together.
                            var tempAddress = reader[0].ToString();
                            // Dictionary.Add throws on a duplicate address, and a failed geocoding
                            // call also throws. The empty catch absorbs both, so the loop moves on
                            // to the next row. A duplicate address is still geocoded once more
                            // before Add rejects it.
                            try
                            {
                                addressDic.Add(tempAddress, TJGeocoder(tempAddress));
                            }
                            catch
                            {
                            }
                        }
                    }
                    // Walks the collected pairs by index. Pairs with an empty coordinate, meaning
                    // geocoding returned no location, are skipped, so their rows remain eligible
                    // next time.
                    for (int i = 0; i < addressDic.Count; i++)
                    {
                        var tempItem = addressDic.ElementAt(i);
                        if (!string.IsNullOrEmpty(tempItem.Value))
                        {
                            // The WHERE clause matches every still-empty row with this address, so
                            // one update covers all rows that share it. Rows that gained a
                            // coordinate in the meantime are left untouched.
                            comm.CommandText = "update 客服事件表 set 坐标=@Coordinates where (坐标 IS NULL or 坐标='') and 地址 = @Address";
                            // Parameters are cleared first because the command object is reused on
                            // each pass; otherwise the second Add of @Coordinates would collide
                            // with the previous one.
                            comm.Parameters.Clear();
                            comm.Parameters.AddWithValue("@Coordinates", tempItem.Value);
                            comm.Parameters.AddWithValue("@Address", tempItem.Key);
                            comm.ExecuteNonQuery();
                        }
                    }
                }
            }
        }



        /// <summary>
        /// 地址经百度地理编码后转换为本地平面坐标
        /// </summary>
        /// <param name="address">待转换的地址</param>
        /// <returns>"x,y"形式的坐标，失败时为空字符串</returns>
        private string TJGeocoder(string address)
        {
            // Stays empty unless a location is found, so callers treat an empty string as no
            // result.
            string returnResult = string.Empty;
            string geoUrl = BaiduAPIConfig.GeocoderAddressUrl;
            // When no geocoder URL is configured, no request is made and the empty string is
            // returned.
            if (geoUrl != null)
            {
                // The configured URL is a format string. Its placeholders are filled, in order,
                // with the API key, the URL-encoded city and the URL-encoded address.
                geoUrl = string.Format(geoUrl, BaiduAPIConfig.AK, System.Web.HttpUtility.UrlEncode(BaiduAPIConfig.City), System.Web.HttpUtility.UrlEncode(address));
                // The complete geocoding URL, encoded with the system default encoding, becomes
                // the POST body sent to the proxy's /CommonProxy endpoint. The request is not sent
                // to the geocoder directly.
                byte[] bytes = System.Text.Encoding.Default.GetBytes(geoUrl);
                HttpWebRequest httpRequest = WebRequest.Create(CityServerProxyConfig.Url + "/CommonProxy") as HttpWebRequest;
                httpRequest.Method = "POST";
                Stream streamToWrite = httpRequest.GetRequestStream();
                streamToWrite.Write(bytes, 0, bytes.Length);
                // Blocks until the proxy replies. Network or HTTP errors surface as exceptions,
                // which KFEventXYFix catches for that address.
                HttpWebResponse response = httpRequest.GetResponse() as HttpWebResponse;
                Stream stream = response.GetResponseStream();
                string jsonStr = string.Empty;

                using (StreamReader reader = new StreamReader(stream))
                {
                    jsonStr = reader.ReadToEnd();
                }

                // Parses the reply as GeocoderData. Only status 0 with a non-null result is
                // treated as success; any other status leaves the empty string.
                GeocoderData result = Newtonsoft.Json.JsonConvert.DeserializeObject(jsonStr, typeof(GeocoderData)) as GeocoderData;

                if (result != null && result.status == 0)
                {
                    double x, y;
                    // Converts the returned lng/lat through FromBaidu09 into x and y.
                    CityServer.Lawer.CivCoorTrans.supportClasses.WGS84Convert.FromBaidu09(result.result.location.lng, result.result.location.lat, out x, out y);

                    double ylat, xlon;
                    // CoorTransForward is given y before x and returns the y value first as well.
                    // The two outputs then become the local x and y below.
                    CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransForward(y, x, out ylat, out xlon);


                    // Stores the converted point on the parsed result before formatting it.
                    result.result.xyLocation = new XYLocation { x = xlon, y = ylat };

                    // Formats the coordinate as "x,y" using double.ToString(), which is the text
                    // KFEventXYFix writes into the coordinate column.
                    returnResult = result.result.xyLocation.x.ToString() + "," + result.result.xyLocation.y.ToString();
                }
            }

            return returnResult;
        }


        /// <summary>
        /// Returns four fixed water-quality stations. Each has map coordinates as strings and three
        /// sensor readings: TP, PH and TOC. Items are added straight to result.list, so this relies
        /// on ShuiZhiMonitorResult creating that list, since nothing here assigns it.
        /// </summary>
        public ShuiZhiMonitorResult ShuiZhiMonitor()
        {
            ShuiZhiMonitorResult result = new ShuiZhiMonitorResult();

            // Each sensor value object repeats its station name and carries its own ID, unit, last
            // value, alarm flag and display style. PH readings carry an empty unit.
            ShuiZhiMonitorItem item1 = new ShuiZhiMonitorItem {
                stationID = "2" ,
                stationName = "生态城服务区1号" ,
                x = "146686.81" ,
                y = "299938.64" ,
                tp = new CommonSensorValueVO {
                    stationID = "2" ,
                    stationName = "生态城服务区1号" ,
                    sensorID = "9" ,
                    sensorName = "TP" ,
                    lastValue = "1.61" ,
                    lastTime = "2016-06-20 14:23:06" ,
                    fAlarm = "0" ,
                    invalid = false ,
                    style  = "标签" ,
                    format = "" ,
                    unit  ="mg/L" ,
                } ,
                ph = new CommonSensorValueVO {
                    stationID = "2",
                    stationName = "生态城服务区1号",
                    sensorID = "12",
                    sensorName = "PH",
                    lastValue = "9",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "1",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = ""
                },
                toc = new CommonSensorValueVO {
                    stationID ="2",
                    stationName = "生态城服务区1号",
                    sensorID = "14",
                    sensorName = "TOC",
                    lastValue = "18.14",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "0",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = "mg/L"
                } 
            };

            // Second station, with the same three sensor IDs (9, 12, 14) as the first.
            ShuiZhiMonitorItem item2 = new ShuiZhiMonitorItem {
                stationID ="3" ,
                stationName = "凤凰小区" ,
                x = "146645.45",
                y = "299547.61",
                tp = new CommonSensorValueVO
                {
                    stationID = "2",
                    stationName = "凤凰小区",
                    sensorID = "9",
                    sensorName = "TP",
                    lastValue ="1.2",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "0",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = "mg/L",
                },
                ph = new CommonSensorValueVO
                {
                    stationID = "2",
                    stationName = "凤凰小区",
                    sensorID = "12",
                    sensorName = "PH",
                    lastValue = "7",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "0",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = ""
                },
                toc = new CommonSensorValueVO
                {
                    stationID ="2",
                    stationName = "凤凰小区",
                    sensorID = "14",
                    sensorName = "TOC",
                    lastValue = "13",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "0",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = "mg/L"
                }
            };

            // Third station, with the same sensor layout as the others.
            ShuiZhiMonitorItem item3 = new ShuiZhiMonitorItem
            {
                stationID = "4",
                stationName = "中生大道3号站",
                x = "147540.31",
                y = "299370.90",
                tp = new CommonSensorValueVO
                {
                    stationID = "2",
                    stationName = "中生大道3号站",
                    sensorID = "9",
                    sensorName = "TP",
                    lastValue = "1.11",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "0",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = "mg/L",
                },
                ph = new CommonSensorValueVO
                {
                    stationID = "2",
                    stationName = "中生大道3号站",
                    sensorID = "12",
                    sensorName = "PH",
                    lastValue = "8.1",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "0",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = ""
                },
                toc = new CommonSensorValueVO
                {
                    stationID = "2",
                    stationName = "中生大道3号站",
                    sensorID = "14",
                    sensorName = "TOC",
                    lastValue = "17.2",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "0",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = "mg/L"
                }
            };

            // Fourth station. Its TP reading carries an alarm flag of "-1", a value that also
            // appears in the pressure data.
            ShuiZhiMonitorItem item4 = new ShuiZhiMonitorItem
            {
                stationID = "3",
                stationName = "中新大道9号",
                x = "148021.57",
                y = "301095.68",
                tp = new CommonSensorValueVO
                {
                    stationID = "2",
                    stationName = "中新大道9号",
                    sensorID = "9",
                    sensorName = "TP",
                    lastValue = "0.8",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "-1",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = "mg/L",
                },
                ph = new CommonSensorValueVO
                {
                    stationID = "2",
                    stationName = "中新大道9号",
                    sensorID = "12",
                    sensorName = "PH",
                    lastValue = "6.6",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "0",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = ""
                },
                toc = new CommonSensorValueVO
                {
                    stationID = "2",
                    stationName = "中新大道9号",
                    sensorID = "14",
                    sensorName = "TOC",
                    lastValue = "16.34",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "0",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = "mg/L"
                }
            };

            // Items are added in the order they are built, which is the order the client receives.
            result.list.Add(item1);
            result.list.Add(item2);
            result.list.Add(item3);
            result.list.Add(item4);

            result.success = true;

            return result;
        }


        /// <summary>
        /// Returns three fixed pressure stations, each with a single pressure sensor (ID 268) in
        /// Mpa and its map coordinates. Like the other monitor methods, it adds to result.list
        /// without creating it.
        /// </summary>
        public ShuiYaMonitorResult ShuiYaMonitor()
        {
            ShuiYaMonitorResult result = new ShuiYaMonitorResult();

            // Each station's pressure reading repeats the station ID and name from the station
            // itself.
            ShuiYaMonitorItem item1 = new ShuiYaMonitorItem {
                stationID ="2",
                stationName = "宜兴小区",
                x = "147190.64",
                y = "298852.03",
                yali = new CommonSensorValueVO
                {
                    stationID ="2",
                    stationName = "宜兴小区",
                    sensorID ="268",
                    sensorName = "压力",
                    lastValue = "0.28",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "0",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit ="Mpa"
                }
            };

            // This station reports a reading of "0" with alarm flag "-1".
            ShuiYaMonitorItem item2 = new ShuiYaMonitorItem
            {
                stationID = "2",
                stationName = "七天酒店",
                x = "148254.68",
                y = "299746.88",
                yali = new CommonSensorValueVO
                {
                    stationID = "2",
                    stationName = "七天酒店",
                    sensorID = "268",
                    sensorName = "压力",
                    lastValue = "0",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "-1",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = "Mpa"
                }
            };

            // This station reports a reading of "2" with alarm flag "1", the only flagged pressure
            // sample.
            ShuiYaMonitorItem item3 = new ShuiYaMonitorItem
            {
                stationID = "2",
                stationName = "服务中心",
                x = "148288.52",
                y = "298649.00",
                yali = new CommonSensorValueVO
                {
                    stationID = "2",
                    stationName = "服务中心",
                    sensorID = "268",
                    sensorName = "压力",
                    lastValue = "2",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "1",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = "Mpa"
                }
            };


            // Three stations, added in build order, then success is set.
            result.list.Add(item1);
            result.list.Add(item2);
            result.list.Add(item3);
            result.success = true;

            return result;
        }


        /// <summary>
        /// Returns three fixed flow stations. Each has an instantaneous flow sensor (ID 280, m³/h)
        /// and a cumulative flow sensor (ID 1, m³), plus its map coordinates.
        /// </summary>
        public ShuiLiangMonitorResult ShuiLiangMonitor()
        {
            ShuiLiangMonitorResult result = new ShuiLiangMonitorResult();

            // The instantaneous reading goes in shunliu and the cumulative total in leiji.
            ShuiLiangMonitorItem item1 = new ShuiLiangMonitorItem {
                stationID = "2" ,
                stationName = "彩虹桥" ,
                x = "146243.15" ,
                y = "296908.17" ,
                shunliu = new CommonSensorValueVO {
                    stationID  = "2",
                    stationName = "彩虹桥",
                    sensorID ="280",
                    sensorName = "瞬时流速",
                    lastValue = "234.6",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "0",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = "m³/h"
               },
                leiji = new CommonSensorValueVO
                {
                    stationID = "2",
                    stationName = "彩虹桥",
                    sensorID ="1",
                    sensorName = "累计流量",
                    lastValue = "1236542.65",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "0",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = "m³"
                }
            };

            // Second flow station, with the same two sensors and units.
            ShuiLiangMonitorItem item2 = new ShuiLiangMonitorItem{
                stationID = "2",
                stationName = "蓝晶小区",
                x = "148972.82",
                y = "301698.26",
                shunliu = new CommonSensorValueVO
                {
                    stationID  = "2",
                    stationName = "蓝晶小区",
                    sensorID ="280",
                    sensorName = "瞬时流速",
                    lastValue = "134.6",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "0",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = "m³/h"
               },
                leiji = new CommonSensorValueVO
                {
                    stationID = "2",
                    stationName = "蓝晶小区",
                    sensorID ="1",
                    sensorName = "累计流量",
                    lastValue = "1986542.7",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "0",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = "m³"
                }
            };

            // Third flow station, held in a variable called item4.
            ShuiLiangMonitorItem item4 = new ShuiLiangMonitorItem
            {
                stationID = "2",
                stationName = "加压泵站",
                x = "149221.18",
                y = "299133.66",
                shunliu = new CommonSensorValueVO
                {
                    stationID = "2",
                    stationName = "加压泵站",
                    sensorID = "280",
                    sensorName = "瞬时流速",
                    lastValue = "34.6",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "0",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = "m³/h"
                },
                leiji = new CommonSensorValueVO
                {
                    stationID = "2",
                    stationName = "加压泵站",
                    sensorID = "1",
                    sensorName = "累计流量",
                    lastValue = "1000542.4",
                    lastTime = "2016-06-20 14:23:06",
                    fAlarm = "0",
                    invalid = false,
                    style = "标签",
                    format = "",
                    unit = "m³"
                }
            };
            

            // Only these three items are added, in this order, so the result holds three stations.
            result.list.Add(item1);
            result.list.Add(item2);
            result.list.Add(item4);

            result.success = true;

            return result;
            
        }


        /// <summary>
        /// Returns the two fixed log type names in a set order. It adds them to logTypeList without
        /// creating that list, so it relies on LogTypeData initializing it.
        /// </summary>
        public LogTypeData GetLogTypeList()
        {
            LogTypeData result = new LogTypeData();

            string[] tempResult ={"巡查日志","值班日志"};

            // AddRange appends both names at once, keeping the array order.
            result.logTypeList.AddRange(tempResult);

            // message is empty and success true, since there is no failure path.
            result.message = "";
            result.success = true;

            return result;
        }


    }
}
