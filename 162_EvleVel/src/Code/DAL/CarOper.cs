/*
 * Fetches patrol vehicle positions and tracks from a remote HTTP tracking API and turns them into
 * result objects with projected coordinates. Settings start as built-in defaults and are replaced
 * from a data-dictionary group the first time the type is used. GetAccessToken obtains a token and
 * reuses one cached in the dictionary for ten minutes. GetAllPatrolCarInfo and GetSingleCarTrace
 * both call it first, then send a signed request through RequestUrl. Every request is signed the
 * same way: appSecret, then name-value pairs in alphabetical order of name, then appSecret again,
 * hashed by MD5Encrypt.
 */
namespace EvleVel.Code.DAL
{
    using CityServer.Lawer.CivCoorTrans;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Robot;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography;
    using System.Text;
    using Peldavia.MapGISCitySvr.NewPatrol;
    using DBTool = CityServer.Lawer.DBTool;

    /// <summary>
    /// 巡查车：获取车辆轨迹
    /// </summary>
    public class CarOper
    {
        /// <summary>
        /// Connection settings are static and shared by all instances, so a change made at run time
        /// affects every caller.
        /// </summary>
        public static string baseUrl;
        public static string userName ;
        public static string password ;
        public static string appKey ;
        public static string appSecret ;
        /// <summary>
        /// A comma-separated list of licence plates. GetAllPatrolCarInfo keeps only vehicles whose
        /// plate equals one entry exactly, so a space after a comma stops the next plate from
        /// matching.
        /// </summary>
        public static string carList ;
        /// <summary>
        /// Runs once, before the type is first used. If the dictionary lookup throws, the type
        /// fails to initialise and every later use of it fails too.
        /// </summary>
        static CarOper()
        {
            baseUrl = "http://open.tuhugc.com";
            userName = "13800000000";
            password = "YOUR_PASSWORD";
            appKey = "YOUR_APP_KEY";
            appSecret = "YOUR_APP_SECRET";
            carList = "浙A00001,浙A00002,浙A00003,浙A00004,浙A00005";
            var arr= CityWorkFlow.Module.WorkFlowSupport.getDataDict("车辆配置信息");
            // Only baseUrl, userName, password and carList are read from the dictionary; appKey
            // and appSecret keep the values set above. A missing entry leaves its default in
            // place.
            if (arr.Count > 0)
            {
                if (arr.Find(item => item.NODENAME == "baseUrl") != null)
                    baseUrl = arr.Find(item => item.NODENAME == "baseUrl").NODEVALUE;
                if (arr.Find(item => item.NODENAME == "userName") != null)
                    userName = arr.Find(item => item.NODENAME == "userName").NODEVALUE;
                if (arr.Find(item => item.NODENAME == "password") != null)
                    password = arr.Find(item => item.NODENAME == "password").NODEVALUE;
                if (arr.Find(item => item.NODENAME == "carList") != null)
                    carList = arr.Find(item => item.NODENAME == "carList").NODEVALUE;
            }
        }
        public CarInfoResult GetAllPatrolCarInfo()
        {
            CarInfoResult result = new CarInfoResult();
            string token = GetAccessToken();
            // A blank token means GetAccessToken failed or threw, so the method stops before
            // sending any listing request.
            if (string.IsNullOrWhiteSpace(token))
            {
                result.msg = "获取token失败";
                return result;
            }
            result.data = new List<CarInfo>();
            string sign = "";
            JObject param = new JObject();
            param["userId"] = userName;
            // The timestamp is formatted once and reused in both the signed text and the URL, so
            // both carry the same second.
            param["timestamp"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            param["appKey"] = appKey;
            param["signMethod"] = "md5";
            param["format"] = "json";
            param["v"] = "1.0"; 
            // The signed text is appSecret, then appKey and its value, format json, signMethod
            // md5, timestamp, userId and v 1.0, then appSecret again. The names are in
            // alphabetical order and match the query string built below.
            sign = appSecret + string.Format("appKey{0}format{1}signMethod{2}timestamp{3}userId{4}v{5}", appKey, param["format"], param["signMethod"],param["timestamp"],userName, param["v"]) + appSecret;
            UTF8Encoding utf8 = new UTF8Encoding();
            byte[] bytes = utf8.GetBytes(sign);
            sign = utf8.GetString(bytes);
            sign = MD5Encrypt(sign);
            param["sign"] = sign;
            //拼接url
            string url = string.Format("/v1/vehicle/list?userId={3}&timestamp={0}&appKey={1}&signMethod=md5&format=json&v=1.0&sign={2}", param["timestamp"], appKey, sign, userName);
            //请求
            var res = RequestUrl(url, param, token);

            //应答
            ResultModal mod = JsonConvert.DeserializeObject<ResultModal>(res);

            // There is no try block here, so a network error from RequestUrl or a reply that
            // cannot be deserialised propagates to the caller.
            if (mod.success)
            {
                for (int i = 0; i < mod.result.Count; i++)
                {
                    Car car = mod.result[i];
                    // The plate list is split again for every vehicle, and vehicles not listed in
                    // carList are skipped.
                    if (!carList.Split(',').Contains(car.licensePlate))
                        continue;
                    CarInfo info = new CarInfo();
                    info.imei = car.imei;
                    info.name = car.licensePlate;
                    info.keyForCar = car.vehicleTypeId;
                    //获取车辆详情
                    CarDetail detail = GetCarDetail(car.imei, token);
                    // A vehicle whose detail request returns null is still added, with only imei,
                    // name and keyForCar filled.
                    if (detail != null)
                    {
                        double tempLat, tempLon;
                        // Detail status 0 gives "3". Any other status gives "2" for a positive
                        // speed and "1" otherwise; for example, status 1 with speed 35 yields "2".
                        if (detail.status == 0)
                            info.carStatus = "3";
                        else
                        {
                            info.carStatus = detail.speed > 0 ? "2" : "1";
                        }
                        info.lat = detail.lat;
                        info.lng = detail.lng;
                        info.sudu = detail.speed + "";
                        info.time = detail.gpsTime;
                        double lat =info.lat;
                        double lon =info.lng;
                        // CoorTransForward takes latitude then longitude and returns the
                        // transformed pair in the same order. x gets the transformed longitude and
                        // y the latitude, each rounded to three decimals, so 123.45678 becomes
                        // 123.457.
                        CoorTrans.CoorTransForward(lat, lon, out tempLat, out tempLon);
                        info.x = Math.Round(tempLon, 3);
                        info.y = Math.Round(tempLat, 3);
                    }
                    result.data.Add(info);
                }
            }
            else
            {
                // On an unsuccessful reply the API message is returned, and ret is not set to 1.
                result.msg = mod.message;
                return result;
            }
            // ret becomes 1 once the whole list is processed, even if no vehicle matched and data
            // is empty.
            result.msg = "";
            result.ret = 1;
            return result;
        }

        /// <summary>
        /// 获取token，生成后，token有效时间为10分钟，保存到数据库记录，数据库中有记录且有效直接使用
        /// </summary>
        /// <returns></returns>
        public string GetAccessToken()
        {
            try
            {
                string token = "";
                // The cached record's NODEVALUE holds the token and the time it was stored,
                // separated by a comma, in the form written by the update below.
                var tokenRecord = CityWorkFlow.Module.WorkFlowSupport.getNodeFromDataDic("记录", "车辆配置信息");
                if (tokenRecord != null && !string.IsNullOrWhiteSpace(tokenRecord.NODEVALUE))
                {
                    // A value without a comma makes index 1 throw, and the catch turns that into
                    // an empty token.
                    var time = tokenRecord.NODEVALUE.Split(',')[1];
                    var tk= tokenRecord.NODEVALUE.Split(',')[0];
                    // For example, a token stored at 09:00:00 is reused by a call at 09:09:59,
                    // while a call at 09:10:00 requests a new one.
                    if (Convert.ToDateTime(time).AddMinutes(10) > DateTime.Now)
                        return tk;
                    //如果当前时间大于记录时间+10分钟则重新获取
                }

                string sign = "";
                string tokenStr = "";
                JObject param = new JObject();
                param["userId"] = userName;
                param["expiresIn"] = "6000";
                param["timestamp"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                param["appKey"] = appKey;
                param["signMethod"] = "md5";
                param["format"] = "json";
                param["v"] = "1.0";
                // The names run appKey, expiresIn, format, signMethod, timestamp, userId, v in
                // alphabetical order, matching the query string below.
                sign = appSecret + string.Format("appKey{0}expiresIn{1}format{2}signMethod{3}timestamp{4}userId{5}v{6}", appKey, param["expiresIn"], param["format"], param["signMethod"], param["timestamp"], userName, param["v"]) + appSecret;
                UTF8Encoding utf8 = new UTF8Encoding();
                byte[] bytes = utf8.GetBytes(sign);
                sign = utf8.GetString(bytes);
                sign = MD5Encrypt(sign);
                param["sign"] = sign;
                //拼接url
                string url =string.Format( "/v1/token/get?userId={3}&expiresIn=6000&timestamp={0}&appKey={1}&signMethod=md5&format=json&v=1.0&sign={2}", param["timestamp"], appKey, sign, userName);
                //请求
                var res = RequestUrl(url, param);

                //应答
                var obj = JsonConvert.DeserializeObject<TokenRes>(res.ToString());
                if (obj.success)
                {
                    tokenStr = obj.result.accessToken;
                    // Saves the token and the current time in the comma-separated form that the
                    // cache check above parses. Single quotes in the token are doubled before it
                    // is placed in the SQL text.
                    string sql = @"update SYSDATADICTIONARY set NODEVALUE = '" + (tokenStr ?? "").Replace("'", "''") + "," + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + @"' WHERE NODENAME = '记录'
                                        and PARENTID = (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = '车辆配置信息')";
                    DatabaseHelper.Instance.ExecuteNonQuery(sql);
                }
               

                // The result stays empty when the reply reports failure, and callers treat an
                // empty token as a failure.
                return tokenStr;
            }
            catch (Exception)
            {
                // Any exception, whether from parsing the cached record, the HTTP call,
                // deserialisation or the update, yields an empty string.
                return "";
            }
        }

        /// <summary>
        /// key is sent as the imeis value. Only the first entry of the reply's result list is
        /// returned, and null comes back when the reply is unsuccessful or the list is null or
        /// empty. Request errors propagate.
        /// </summary>
        public CarDetail GetCarDetail(string key, string token)
        {
            CarDetail result = null;
            string sign = "";
            JObject param = new JObject();
            param["imeis"] =key ;
            param["timestamp"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            param["appKey"] = appKey;
            param["signMethod"] = "md5";
            param["format"] = "json";
            param["v"] = "1.0";
            // The names run appKey, format, imeis, signMethod, timestamp, v in alphabetical order;
            // no userId is signed for this call.
            sign = appSecret + string.Format("appKey{0}format{1}imeis{2}signMethod{3}timestamp{4}v{5}", appKey, param["format"], param["imeis"], param["signMethod"], param["timestamp"], param["v"]) + appSecret;
            UTF8Encoding utf8 = new UTF8Encoding();
            byte[] bytes = utf8.GetBytes(sign);
            sign = utf8.GetString(bytes);
            sign = MD5Encrypt(sign);
            param["sign"] = sign;
            //拼接url
            string url = string.Format("/v1/device/location/get?imeis={0}&timestamp={1}&appKey={2}&signMethod=md5&format=json&v=1.0&sign={3}", param["imeis"], param["timestamp"], appKey,sign);
            //请求
            var res = RequestUrl(url, param,token);

            //应答
            CarDetailRes carDetailRes = JsonConvert.DeserializeObject<CarDetailRes>(res.ToString());
            if (carDetailRes.success && carDetailRes.result != null && carDetailRes.result.Count > 0)
                return carDetailRes.result[0];
            return result;
        }

        /// <summary>
        /// Hashes the trimmed text with MD5, using the system default encoding. The 16-byte digest
        /// is returned as 32 upper-case hex characters, two per byte, so a byte of 0x0A becomes
        /// "0A".
        /// </summary>
        public static string MD5Encrypt(string strText)
        {
            var md5 = new MD5CryptoServiceProvider();
            byte[] result = Encoding.Default.GetBytes(strText.Trim());
            byte[] output = md5.ComputeHash(result);
            var st = new StringBuilder();
            foreach (byte b in output)
            {
                st.Append(b.ToString("X2"));
            }
            return st.ToString();
        }
        /// <summary>
        /// url is the path and query string that are appended to baseUrl. The header is added only
        /// when a token is given, so the token request itself is sent without one.
        /// </summary>
        public string RequestUrl(string url, Newtonsoft.Json.Linq.JObject param, string token = "")
        {
            HttpWebRequest request = HttpWebRequest.Create(baseUrl + url) as HttpWebRequest;

            // API 使用 POST 请求
            request.Method = "POST";
            request.ContentType = "application/json";
            // The body is empty and param is never written to the request stream, so every value
            // the API reads must be in url.
            request.ContentLength = 0;
            //构建请求头
            if (!string.IsNullOrWhiteSpace(token))
                request.Headers["X-Access-Token"] = token;

            //获取返回数据
            WebResponse res = request.GetResponse();
            // GetResponse throws for a failed request, including an HTTP error status, so callers
            // get an exception rather than an empty string. The reply is decoded as UTF-8.
            StreamReader reader = new StreamReader(res.GetResponseStream(), Encoding.UTF8);
            string responseResult = reader.ReadToEnd();
            reader.Close();
            return responseResult;
        }
        /// <summary>
        /// code is used as the device imei. startTime and endTime may be any strings that
        /// Convert.ToDateTime accepts.
        /// </summary>
        public CarHistoryResult GetSingleCarTrace(string code, string startTime, string endTime)
        {
            CarHistoryResult result = new CarHistoryResult();
            result.msg = "";
            result.ret = 1;
            result.data = new List<CarHistoryPoint>();

            // If either bound is blank, both are replaced with the whole current day, from
            // 00:00:00 to 23:59:59.
            if (String.IsNullOrWhiteSpace(startTime) || String.IsNullOrWhiteSpace(endTime))
            {
                startTime = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
                endTime = DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:59";
            }
            // Only the start time is checked against the three-month limit. This check and the
            // conversions below run before the try block, so an unparsable time string throws to
            // the caller instead of being reported in msg.
            if (DateTime.Now.AddMonths(-3) > Convert.ToDateTime(startTime))
            {
                result.msg = "只允许查近3个月内的轨迹数据";
                result.ret = 0;
                return result;
            }
            // Both bounds are rewritten as yyyy-MM-dd HH:mm:ss, so the signed text and the URL
            // carry the same form.
            startTime = Convert.ToDateTime(startTime).ToString("yyyy-MM-dd HH:mm:ss");
            endTime = Convert.ToDateTime(endTime).ToString("yyyy-MM-dd HH:mm:ss");
            try
            {
                string token = GetAccessToken();
                if (string.IsNullOrWhiteSpace(token))
                {
                    result.msg = "获取token失败";
                    return result;
                }
                //身份认证
                string sign = "";
                JObject param = new JObject();
                param["timestamp"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                param["appKey"] = appKey;
                param["signMethod"] = "md5";
                param["format"] = "json";
                param["v"] = "1.0";

                // The names run appKey, endTime, format, imei, signMethod, startTime, timestamp, v
                // in alphabetical order, matching the query string below.
                sign = appSecret + string.Format("appKey{0}endTime{1}format{2}imei{3}signMethod{4}startTime{5}timestamp{6}v{7}", appKey,endTime, param["format"], code, param["signMethod"], startTime, param["timestamp"], param["v"]) + appSecret;
                UTF8Encoding utf8 = new UTF8Encoding();
                byte[] bytes = utf8.GetBytes(sign);
                sign = utf8.GetString(bytes);
                sign = MD5Encrypt(sign);
                param["sign"] = sign;
                //拼接url
                string url = string.Format("/v1/device/track/list?imei={0}&startTime={1}&endTime={2}&timestamp={3}&appKey={4}&signMethod=md5&format=json&v=1.0&sign={5}", code, startTime,endTime, param["timestamp"], appKey, sign);
                //请求
                var res = RequestUrl(url, param, token);

                //应答
                var modal = JsonConvert.DeserializeObject<TraceRes>(res);
                // Points are appended in the order the reply lists them.
                if (modal.success)
                {
                    for (int i = 0; i < modal.result.Count; i++)
                    {
                        Trace trace = modal.result[i];
                        CarHistoryPoint point = new CarHistoryPoint();
                        point.lat = trace.lat;
                        point.lng = trace.lng;
                        point.speed = DBTool.ToDouble(trace.gpsSpeed);
                        point.time = trace.gpsTime;
                        double tempLat, tempLon;
                        double lat = point.lat;
                        double lon = point.lng;
                        // The projection is the same as in GetAllPatrolCarInfo: x is the
                        // transformed longitude and y the transformed latitude, each rounded to
                        // three decimals.
                        CoorTrans.CoorTransForward(lat, lon, out tempLat, out tempLon);
                        point.x = Math.Round(tempLon, 3);
                        point.y = Math.Round(tempLat, 3);
                      

                        result.data.Add(point);
                    }
                }
                else
                {
                    // On an unsuccessful reply, msg carries the API message and ret becomes 0, and
                    // data stays empty.
                    result.msg = modal.message;
                    result.ret = 0;

                }
            }
            catch (Exception ex)
            {
                // Exceptions from the token, request, deserialisation or projection steps land
                // here. Points already added before the failure stay in data.
                result.msg = ex.Message;
                result.ret = 0;
            }

            return result;
        }
    }
}
