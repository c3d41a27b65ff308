/*
 * Exposes a WCF REST service that relays map-script, geocoding, place-search, coordinate and
 * speech requests to the Baidu web APIs. Most calls POST the target URL as the body of a request
 * to CityServerProxyConfig.Url + "/CommonProxy", and only when CityServerProxyConfig.UseProxy is
 * set. Script responses are rewritten so the browser's follow-up requests come back through this
 * service's BdJSRedirect and BdJSRedirect2 paths, and BaiduPanorama serves the page that starts
 * that chain. Coordinates move between Baidu lon/lat and local x/y through WGS84Convert and
 * CoorTrans, or through an external toWebMercator service when the database spatial reference code
 * is 102100. The Post variants parse form-encoded bodies and delegate to their string-parameter
 * counterparts, and the static SQL helpers open a new connection for each call.
 */
using CityServer.Baidu.v2.supportClasses;
using CityServer.Lawer;
using CityServer.Lawer.CivCoorTrans;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using System.Xml;

namespace CityServer.Baidu.v2
{
    /// <summary>
    /// The class holds no instance fields. With ConcurrencyMode.Multiple, concurrent calls on one
    /// instance share only static members such as BaiduAPIConfig, CityServerProxyConfig and
    /// CoorTrans, plus each request's own WebOperationContext.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class REST : IREST
    {
        public Message BaiduAPI()
        {
            // When UseProxy is false, no request is made and an empty script body is returned with
            // this content type.
            WebOperationContext.Current.OutgoingResponse.ContentType = "text/javascript; charset=utf-8";
            // The AK value comes from BaiduAPIConfig. This URL is not fetched directly; it becomes
            // the POST body sent to the proxy below.
            var baiduAPIUrl = "http://api.map.baidu.com/api?v=2.0&ak=" + BaiduAPIConfig.AK;

            var baseUri = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.BaseUri;
            var authority = baseUri.Authority; //获取IP地址或域名规范部分           

            var responseString = string.Empty;
            if (CityServerProxyConfig.UseProxy)
            {
                // This is the proxy exchange used throughout the class. The target URL, encoded
                // with Encoding.Default, is the whole POST body sent to CommonProxy, and the
                // response text that comes back is relayed as the content of that URL.
                var bytes = Encoding.Default.GetBytes(baiduAPIUrl);
                var request = WebRequest.Create(CityServerProxyConfig.Url + "/CommonProxy") as HttpWebRequest;
                request.Method = "POST";
                request.GetRequestStream().Write(bytes, 0, bytes.Length);

                using (
                    var reader =
                        new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
                {
                    responseString = reader.ReadToEnd();
                }

                // An empty proxy reply is returned as is, and the rewrite is skipped.
                if (!string.IsNullOrEmpty(responseString))
                {
                    responseString = responseString.Insert(responseString.IndexOf("http://"),
                        "http://" + authority + "/CityInterface/rest/services/BaiduV2.svc/BdJSRedirect?");
                }
            }

            return WebOperationContext.Current.CreateTextResponse(responseString, "text/javascript; charset=utf-8");
        }

        /// <summary>
        /// This is the second hop of the script chain. The target URL arrives as the raw query
        /// string and is fetched through the proxy when it lies on api.map.baidu.com. Its script is
        /// then patched for panorama display, and its first URL is rewritten to pass through
        /// BdJSRedirect2.
        /// </summary>
        public Message BaiduJSRedirect()
        {
            string contenttype = "text/javascript; charset=utf-8";
            // Query keeps the leading '?' and everything after it. The embedded target URL,
            // including its own '&' parameters, is therefore taken verbatim rather than parsed
            // into name/value pairs.
            var reqUri = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.RequestUri.Query;
            var baseUri = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.BaseUri;
            var authority = baseUri.Authority; //获取IP地址或域名规范部分  

            reqUri = reqUri.TrimStart(new char[] { '?' });
            if (reqUri.IndexOf('?') == -1 && reqUri.IndexOf('=') != -1)
            {
                reqUri = reqUri.Insert(reqUri.LastIndexOf('/') + 1, "?");
            }

            var responseString = string.Empty;
            // Any other host, or UseProxy false, yields an empty body with the default
            // text/javascript type.
            if (CityServerProxyConfig.UseProxy && reqUri.StartsWith("http://api.map.baidu.com/", StringComparison.OrdinalIgnoreCase))//只转百度地图API主机上的地址
            {
                var bytes = Encoding.Default.GetBytes(reqUri);
                var request = WebRequest.Create(CityServerProxyConfig.Url + "/CommonProxy") as HttpWebRequest;
                request.Method = "POST";
                request.GetRequestStream().Write(bytes, 0, bytes.Length);
                var response = request.GetResponse();

                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    responseString = reader.ReadToEnd();
                }

                if (!string.IsNullOrEmpty(responseString))
                {
                    // These replacements match exact script text; if the fetched script differs by
                    // even one character, the edit silently does nothing. The close-button edit
                    // routes the click to closePanorama(), the function defined in the page that
                    // BaiduPanorama serves. The overlay edit makes the cover element visible and
                    // semi-transparent so it sits over the earlier buttons.
                    responseString = responseString.Replace("a.style.display=\"none\"", "display=\"block\"");

                    //(http://api)全景图的函数location.host替换为(127.0.0.1)当前的ip                    
                    responseString = responseString.Insert(responseString.IndexOf("http://"),
                     "http://" + authority + "/CityInterface/rest/services/BaiduV2.svc/BdJSRedirect2?");

                    //修改全景的遮盖物 遮住之前的按钮 （但还有地图类型按钮）
                    responseString = responseString.Replace("b.style.cssText=\"z-index: 1201;display: none\"", "b.style.cssText=\"z-index: 1201;display: block;background-color:rgba(37, 37, 37, 0.1);\"");

                    //替换关闭按钮的js处理函数
                    responseString = responseString.Replace("b.onclick=function(){a.U()};", "b.onclick=function(){closePanorama()};");
                }
                // The proxy's content type replaces the default, so the client receives whatever
                // type the upstream reported.
                contenttype = response.ContentType;
            }


            return WebOperationContext.Current.CreateTextResponse(responseString, contenttype);
        }
        /// <summary>
        /// 加载百度全景图内部的getmodules才是真正请求全景图图片的入口，这里只为 “全景图监听网络全局范围
        /// 全景图渲染时画矩形（渲染了矩形之后）画了矩形之后，在flex的FlashApp.xap文件里调用中间对象的加载，实现加载百度全局的矩形
        /// </summary>
        /// <returns></returns>
        public Message BaiduJSRedirect2()
        {
            // This is the third hop, reached through URLs that BaiduJSRedirect prefixed with
            // BdJSRedirect2. The query extraction and '?' repair below work exactly as in
            // BaiduJSRedirect.
            var reqUri = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.RequestUri.Query;
            reqUri = reqUri.TrimStart(new char[] { '?' });
            if (reqUri.IndexOf('?') == -1 && reqUri.IndexOf('=') != -1)
            {
                reqUri = reqUri.Insert(reqUri.LastIndexOf('/') + 1, "?");
            }

            //百度空白版权图片，换成透明
            if (reqUri.EndsWith("copyright_logo.png"))
            {
                return WebOperationContext.Current.CreateStreamResponse(BlankImg(), "image/png");
            }

            // Only api.map.baidu.com URLs are forwarded; any other URL, or UseProxy false, falls
            // through to the null return.
            if (CityServerProxyConfig.UseProxy && reqUri.StartsWith("http://api.map.baidu.com/", StringComparison.OrdinalIgnoreCase))//只转百度地图API主机上的地址
            {
                var bytes = Encoding.Default.GetBytes(reqUri);
                var request = WebRequest.Create(CityServerProxyConfig.Url + "/CommonProxy") as HttpWebRequest;
                request.Method = "POST";
                request.GetRequestStream().Write(bytes, 0, bytes.Length);
                var response = request.GetResponse();

                var stream = response.GetResponseStream();
                // Only JSON responses to getmodules requests are buffered and edited; every other
                // response is streamed straight through. The IndexOf test also matches types such
                // as "application/json; charset=utf-8".
                if (response.ContentType.IndexOf("application/json") != -1 && reqUri.IndexOf("getmodules") != -1)//json格式
                {
                    //字符串
                    string jsonStr = "";
                    using (var reader = new StreamReader(stream))
                    {
                        jsonStr = reader.ReadToEnd();
                    }

                    jsonStr = jsonStr.Replace("width:77px;height:32px;", "width:0px;height:0px;display:none;");
                    jsonStr = jsonStr.Replace("+a.providerName+", "+");
                    jsonStr = jsonStr.Replace("Data \\\\u00a9", "");
                    return WebOperationContext.Current.CreateTextResponse(jsonStr, response.ContentType);


                }
                else//不处理直接传流
                {
                    // The upstream stream is handed to WCF without being read here, so images and
                    // other large bodies are not buffered by this method.
                    return WebOperationContext.Current.CreateStreamResponse(stream, response.ContentType);
                }
            }

            return null;
        }
        /// <summary>
        /// 经纬度转管网x,y(墨卡托？)
        /// </summary>
        /// <param name="lon"></param>
        /// <param name="lat"></param>
        /// <returns></returns>
        public Message BaiduLL2Pipenet(
            double lon,
            double lat)
        {
            // The conversion has two stages. FromBaidu09 fills transLon and transLat.
            // CoorTransForward then takes them latitude first and writes its first output into
            // transLon and its second into transLat, reusing the same variables.
            double transLon, transLat = 0;
            WGS84Convert.FromBaidu09(lon, lat, out transLon, out transLat);
            CoorTrans.CoorTransForward(transLat, transLon, out transLon, out transLat);

            // x takes the second projected output and y the first. This is the same pairing as the
            // x = altLat, y = altLon assignments in the geocoding and search methods.
            var jsonStr = JsonConvert.SerializeObject(new XYLocation { x = transLat, y = transLon });

            return WebOperationContext.Current.CreateTextResponse(jsonStr, "application/json; charset=utf-8");
        }
        /// <summary>
        /// 管网x,y转经纬度lon, lat
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public Message Pipenet2BaiduLL(
            double x,
            double y)
        {
            double altLon;
            double altLat;

            // This runs BaiduLL2Pipenet in reverse. y is passed before x to CoorTransBackward,
            // which fills latitude then longitude, and ToBaidu09 then overwrites the same two
            // variables in place.
            CoorTrans.CoorTransBackward(y, x, out altLat, out altLon);
            WGS84Convert.ToBaidu09(altLon, altLat, out altLon, out altLat);
            // The reply is assembled by hand as {"status":0,"result":[{"x":lon,"y":lat}]}, so x
            // holds longitude and y latitude, the reverse of the x/y meaning on input.
            return WebOperationContext.Current.CreateTextResponse("{\"status\" : 0, \"result\" : [ { \"x\" : " + altLon.ToString() + ", \"y\" : " + altLat.ToString() + " } ] }",
                "application/json; charset=utf-8");
        }

        /// <summary>
        /// 百度全景图的展示html页面
        /// </summary>
        /// <param name="swfobject"></param>
        /// <returns></returns>
        public Message BaiduPanorama(
            string swfobject)
        {
            // The page is meant to sit in a frame whose parent document holds the element with id
            // swfobject. Its script tag loads this service's BdAPI path on the caller's own host
            // and port, so the map API enters the rewrite chain.
            var baseUri = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.BaseUri;
            var authority = baseUri.Authority; //获取IP地址或域名规范部分  

            // In this string.Format template every literal brace is doubled, and only {0}
            // (authority) and {1} (the JavaScript-encoded swfobject id) are substituted; any new
            // brace added to the script must also be doubled. BDJJ lazily creates a single
            // BMap.Panorama on the "panorama" div. init(args) takes [lng, lat], sets heading -40
            // and pitch 6, and calls movePanoramaGraphic(lng, lat) on the parent element after
            // every position change.
            var baiduHtml = string.Format(@"<!DOCTYPE html>
                                <html>
                                <head>
                                <title></title>
                                <meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8"" />
                                <script type=""text/javascript"" src=""http://{0}/CityInterface/rest/services/BaiduV2.svc/BdAPI""></script>
                                <style type=""text/css"">
	                                body, html{{width: 100%;height: 100%;overflow: hidden;margin:0;font-family:""微软雅黑"";}}
	                                #panorama {{height: 100%;overflow: hidden;}}
                                </style>

                                <script type=""text/javascript"">
                                    var BDJJ = (function(){{
	                                    var instance;
	                                    return {{ 
		                                    //public api
		                                    getInstance:function()
		                                    {{	
			                                    if(instance === undefined){{
				                                    instance = new BMap.Panorama('panorama');
			                                    }}
			                                    return instance;
		                                    }}, 
		                                    init:function(args)
		                                    {{
			                                    BDJJ.getInstance().setPosition(new BMap.Point(args[0], args[1])); //根据经纬度坐标展示全景图
			                                    BDJJ.getInstance().setPov({{heading: -40, pitch: 6}});
			                                    BDJJ.getInstance().addEventListener('position_changed', function(e){{ //全景图位置改变后，普通地图中心点也随之改变
				                                    var pos = BDJJ.getInstance().getPosition();
				                                    var lng = pos.lng;
				                                    var lat = pos.lat;
				                                    var flashApp = parent.document.getElementById(""{1}"");
				                                    flashApp.movePanoramaGraphic(lng,lat);
			                                    }});
                                return 1;
		                                    }},
		                                    move:function(args)
		                                    {{
			                                    BDJJ.getInstance().setPosition(new BMap.Point(args[0], args[1]));
		                                    }}
	                                    }};
                                    }})();
	
                                    function closePanorama()
                                    {{
	                                    var flashApp = parent.document.getElementById(""{1}"");
	                                    flashApp.closePanorama();
                                    }}
                                </script>

                                </head>
                                <body>
                                <div id=""panorama""></div>
                                </body>
                                </html>", authority, HttpUtility.JavaScriptStringEncode(swfobject));
            return WebOperationContext.Current.CreateTextResponse(baiduHtml, "text/html; charset=utf-8");
        }
        /// <summary>
        /// 空白图
        /// </summary>
        /// <returns></returns>
        private Stream BlankImg()
        {
            // This is the Base64 text of a PNG. It is decoded on each call into a new MemoryStream
            // whose position starts at 0, so WCF reads the image from its beginning.
            var str =
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAABHNCSVQICAgIfAhkiAAAAAlwSFlzAAAK8AAACvABQqw0mAAAABZ0RVh0Q3JlYXRpb24gVGltZQAwOC8yNC8xNbHhqP4AAAAldEVYdFNvZnR3YXJlAE1hY3JvbWVkaWEgRmlyZXdvcmtzIE1YIDIwMDSHdqzPAAAADUlEQVR4nGP4//8/AwAI/AL+p5qgoAAAAABJRU5ErkJggg==";
            var bytes = Convert.FromBase64String(str);
            var stream = new MemoryStream(bytes);
            stream.Flush();

            return stream;
        }

        /// <summary>
        /// 地理编码：根据地址得到经纬度坐标
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public Message Geocoder(
            string address)
        {
            // The body is empty when GeocoderAddressUrl is not configured or UseProxy is false. It
            // is the raw upstream JSON when the deserialized status is not 0. When the status is
            // 0, it is the GeocoderData re-serialized with an added xyLocation.
            var result = string.Empty;
            var baiduAPIUrl = BaiduAPIConfig.GeocoderAddressUrl;
            if (baiduAPIUrl != null)
            {
                // The configured pattern takes {0} as the AK, {1} as the city and {2} as the
                // address. City and address are URL-encoded, so an address such as "a b" is sent
                // as "a+b".
                baiduAPIUrl = string.Format(baiduAPIUrl, BaiduAPIConfig.AK, HttpUtility.UrlEncode(BaiduAPIConfig.City), HttpUtility.UrlEncode(address));

                if (CityServerProxyConfig.UseProxy)
                {
                    var bytes = Encoding.Default.GetBytes(baiduAPIUrl);
                    var request = WebRequest.Create(CityServerProxyConfig.Url + "/CommonProxy") as HttpWebRequest;
                    request.Method = "POST";

                    request.GetRequestStream().Write(bytes, 0, bytes.Length);
                    using (
                        var reader =
                            new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
                    {
                        result = reader.ReadToEnd();
                    }

                    var data = JsonConvert.DeserializeObject(result, typeof(GeocoderData)) as GeocoderData;
                    if (data != null && data.status == 0)
                    {
                        double outLon;
                        double outLat;
                        // The Baidu location goes through FromBaidu09 and then CoorTransForward,
                        // latitude first. The second projected value becomes x and the first
                        // becomes y, the same pairing as BaiduLL2Pipenet.
                        WGS84Convert.FromBaidu09(data.result.location.lng, data.result.location.lat, out outLon,
                            out outLat);

                        /*--------如果管网数据为其他坐标系，在此沿user所在经度带下做投影变换，需使用coordtrans.dll-----*/
                        double altLon;
                        double altLat;

                        CoorTrans.CoorTransForward(outLat, outLon, out altLon, out altLat);
                        data.result.xyLocation = new XYLocation { x = altLat, y = altLon };
                        result = JsonConvert.SerializeObject(data);
                    }
                }
            }

            return WebOperationContext.Current.CreateTextResponse(result, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 地理编码：根据地址得到经纬度坐标 Post方式
        /// </summary>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message GeocoderPost(Stream requestStream)
        {
            // The body is read as form-encoded text with Encoding.Default. A missing "address" key
            // gives null, which the URL pattern then renders as an empty address value.
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection postParam = HttpUtility.ParseQueryString(reader.ReadToEnd());
                var address = postParam["address"];
                return Geocoder(address);
            }
        }

        /// <summary>
        /// 逆地理编码：根据经纬度坐标返回详细地址
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public Message GeocoderReverse(
            string location)
        {
            var result = string.Empty;

            //将经纬度坐标转成本地坐标系
            var lonlats = location.Split(',');
            double outLon;
            double outLat;
            // location is split at commas. Part [1] is passed first and part [0] second, and the
            // outputs are rejoined as "outLat,outLon". A value without a comma throws
            // IndexOutOfRangeException and a non-numeric part throws FormatException, both before
            // any configuration check.
            CoorTrans.CoorTransBackward(double.Parse(lonlats[1]), double.Parse(lonlats[0]), out outLat, out outLon);
            // The rejoined pair is URL-encoded below, turning the comma into "%2c" before it fills
            // {1} of the reverse-geocoding pattern.
            location = outLat + "," + outLon;


            var baiduAPIUrl = BaiduAPIConfig.GeocoderReverseAddressUrl;
            if (baiduAPIUrl != null)
            {
                // {0} takes the AK and {1} the encoded location. Unlike Geocoder, the upstream
                // JSON is returned unchanged, and no coordinate conversion is applied to its
                // result.
                baiduAPIUrl = string.Format(baiduAPIUrl, BaiduAPIConfig.AK, HttpUtility.UrlEncode(location));
                if (CityServerProxyConfig.UseProxy)
                {
                    var bytes = Encoding.Default.GetBytes(baiduAPIUrl);
                    var request = WebRequest.Create(CityServerProxyConfig.Url + "/CommonProxy") as HttpWebRequest;
                    request.Method = "POST";

                    request.GetRequestStream().Write(bytes, 0, bytes.Length);

                    using (
                        var reader =
                            new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
                    {
                        result = reader.ReadToEnd();
                    }
                }
            }

            return WebOperationContext.Current.CreateTextResponse(result, "application/json; charset=utf-8");
        }

        /// <summary>
        /// 逆地理编码：根据经纬度坐标返回详细地址 Post方式
        /// </summary>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message GeocoderReversePost(
            Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection postParam = HttpUtility.ParseQueryString(reader.ReadToEnd());
                // The coordinate pair is read from the form key "address", the same key
                // GeocoderPost uses, not from a key named location.
                var location = postParam["address"];
                return GeocoderReverse(location);
            }
        }

        /// <summary>
        /// 批量地理编码
        /// </summary>
        /// <returns></returns>
        public Message BatchGeocoder()
        {
            // The dictionary row named 批量地理编码 holds "table,addressColumn,targetColumn". Example
            // "T,A,F": rows of T whose F is null or '' are loaded, and each non-empty A value is
            // geocoded and written to F. A missing row makes ExecuteScalar return null, and Split
            // then throws NullReferenceException; fewer than three parts throws
            // IndexOutOfRangeException.
            string range = ExecuteScalar("select nodevalue from SYSDATADICTIONARY where nodename = '批量地理编码'");
            var tableName = range.Split(',')[0];
            var address = range.Split(',')[1];
            var field = range.Split(',')[2];

            // All candidate rows are loaded once, up front. The update matches on the address
            // value, so it fills every row sharing that address, yet later duplicates already in
            // dt are still geocoded and updated again.
            DataTable dt = ExecuteDataTable("select * from " + tableName + " where " + field + " is null or " + field + " = ''");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Any failure for one row, whether a missing column, a geocoding error or an SQL
                // error, is swallowed and the loop moves on. The method answers "success"
                // regardless of how many rows were updated.
                try
                {
                    var addressobj = dt.Rows[i][address ?? ""];
                    if (addressobj == null || addressobj == DBNull.Value)
                    {
                        continue;
                    }
                    string addressValue = dt.Rows[i][address ?? ""].ToString();
                    if (!string.IsNullOrEmpty(addressValue))
                    {
                        // GeocoderString returns "" on every failure path, so an empty value means
                        // the row is skipped without an update.
                        string geometryxy = this.GeocoderString(addressValue);
                        if (!string.IsNullOrEmpty(geometryxy))
                        {
                            //更新
                            ExecuteNonQuery("update " + tableName + " set " + field + " = @geometryxy where " + address + " = @address",
                                new SqlParameter("@geometryxy", geometryxy), new SqlParameter("@address", addressValue));
                        }
                    }
                }
                catch
                { }
            }

            return WebOperationContext.Current.CreateTextResponse("success", "application/json; charset=utf-8");
        }

        /// <summary>
        /// 调用地理编码
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        private string GeocoderString(
            string address)
        {
            // This sends the same request and applies the same conversion as Geocoder. It returns
            // only the projected pair as text and turns any exception into "".
            try
            {
                string result = string.Empty;
                var baiduAPIUrl = BaiduAPIConfig.GeocoderAddressUrl;
                if (baiduAPIUrl != null)
                {
                    baiduAPIUrl = string.Format(baiduAPIUrl, BaiduAPIConfig.AK, HttpUtility.UrlEncode(BaiduAPIConfig.City), HttpUtility.UrlEncode(address));

                    if (CityServerProxyConfig.UseProxy)
                    {
                        var bytes = Encoding.Default.GetBytes(baiduAPIUrl);
                        var request = WebRequest.Create(CityServerProxyConfig.Url + "/CommonProxy") as HttpWebRequest;
                        request.Method = "POST";

                        request.GetRequestStream().Write(bytes, 0, bytes.Length);
                        using (
                            var reader =
                                new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
                        {
                            result = reader.ReadToEnd();
                        }

                        var data = JsonConvert.DeserializeObject(result, typeof(GeocoderData)) as GeocoderData;
                        if (data != null && data.status == 0)
                        {
                            double outLon;
                            double outLat;
                            WGS84Convert.FromBaidu09(data.result.location.lng, data.result.location.lat, out outLon,
                                out outLat);

                            /*--------如果管网数据为其他坐标系，在此沿user所在经度带下做投影变换，需使用coordtrans.dll-----*/
                            double altLon;
                            double altLat;

                            CoorTrans.CoorTransForward(outLat, outLon, out altLon, out altLat);
                            data.result.xyLocation = new XYLocation { x = altLat, y = altLon };
                            result = JsonConvert.SerializeObject(data);

                            // The second projected value comes first. Example: altLon = 3500000.5
                            // and altLat = 500000.25 give "500000.25,3500000.5".
                            return string.Format("{0},{1}", altLat, altLon);
                        }
                    }
                }
            }
            catch
            {
                return "";
            }

            return "";
        }

        #region ExecuteNonQuery
        /// <summary>
        /// 执行没有返回值的Sql语句
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string sql)
        {
            // Each call opens and disposes its own connection built from
            // ConnectionStringManager.WorkflowConnectionString. Any failure is rethrown as a plain
            // Exception carrying only the message, so callers cannot catch SqlException by type
            // and the inner stack trace is not kept.
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand command = new SqlCommand(sql, conn))
                    {
                        return command.ExecuteNonQuery();
                    }
                }
            }
            catch (System.Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 执行带参数的Sql语句
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private static int ExecuteNonQuery(string sql, params SqlParameter[] parameters)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand command = new SqlCommand(sql, conn))
                    {
                        // Values are bound as SqlParameter objects, so they travel separately from
                        // the SQL text; the table and column names in the text are not parameters.
                        command.Parameters.AddRange(parameters);
                        return command.ExecuteNonQuery();
                    }
                }
            }
            catch (System.Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion

        /// <summary>
        /// This returns the first column of the first row as a string, or null when the query
        /// yields no row or a database NULL. Errors are rethrown as message-only Exceptions, as in
        /// ExecuteNonQuery.
        /// </summary>
        public static string ExecuteScalar(string sql)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand command = new SqlCommand(sql, conn))
                    {
                        var obj = command.ExecuteScalar();
                        if (obj != null && obj != DBNull.Value)
                        {
                            return command.ExecuteScalar().ToString();
                        }

                        return null;
                    }
                }
            }
            catch (System.Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// 执行sql语句，返回记录集
        /// </summary>
        /// <param name="sql"></param>
        public static DataTable ExecuteDataTable(string sql)
        {
            try
            {
                // The whole result set is buffered into this table before it is returned. A query
                // that matches nothing yields a table with its columns and zero rows.
                var datatable = new DataTable();
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand command = new SqlCommand(sql, conn))
                    {
                        using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                        {
                            adapter.Fill(datatable);
                        }
                    }
                }
                return datatable;
            }
            catch (System.Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        #region 
        /// <summary>
        /// Newtonsoft serializes these public fields as the JSON body of SpeechRecognition, so each
        /// field name becomes a JSON property name exactly as written.
        /// </summary>
        public class VoicePostModel
        {
            public string format;
            public int rate;
            public int dev_pid;
            public int channel;
            public string token;
            public string cuid;
            public int len;
            public string speech;
        }

        /// <summary>
        /// 语音识别
        /// 调用云端百度的语音识别接口, 返回语言识别文本
        /// </summary>
        /// <param name="requestStream"></param>
        /// <returns> </returns>
        public Message SpeechRecognition(VoicePostModel requestStream)
        {
            // Unlike the map calls, this posts directly to the speech endpoint, without the proxy
            // and regardless of UseProxy. The body is the UTF-8 JSON of the model, and
            // ContentLength is set to its byte count before the request stream is opened.
            string result = String.Empty;
            var url = "http://vop.baidu.com/server_api";

            var request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "Post";
            request.ContentType = "application/json";

            try
            {
                //序列化 JsonConvert
                var jsonstr = JsonConvert.SerializeObject(requestStream);
                byte[] data = Encoding.UTF8.GetBytes(jsonstr);
                request.ContentLength = data.Length;

                using (var stream = request.GetRequestStream())
                {
                    //发送json数据
                    stream.Write(data, 0, data.Length);

                    //接收响应数据
                    using (
                        var reader =
                            new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream(), Encoding.UTF8))
                    {
                        result = reader.ReadToEnd();
                    }
                }
            }
            catch (System.Exception e)
            {
                // Failures surface as an Exception whose message is the 服务请求出错 prefix followed by
                // the original message. The upstream JSON is otherwise returned unchanged.
                throw new System.Exception("服务请求出错：" + e.Message);
            }

            return WebOperationContext.Current.CreateTextResponse(result, "application/json; charset=utf-8");
        }
        #endregion

        /// <summary>
        /// 把百度地点搜索返回的坐标转换为管网可以绘制的坐标
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        public Message BaiduDataConvert(
            string client,
            List<SearchPlaceResult> results)
        {
            // This converts search results supplied by the caller rather than fetching them. Each
            // result with a location passes through FromBaidu09 and is then either projected
            // locally or batched for the toWebMercator service. Results without a location are
            // left out of the reply.
            string respons = String.Empty;
            var data = new SearchPlaceData() { results = new List<SearchPlaceResult>() };

            #region 请求一个web站点的配置参数

            //表单搜索结果坐标转换配置
            string websiteConfigFilePath = AppHome.ConfigCenter + @"\" + AppConfigXml.SolutionName + "\\Web4Config.xml";

            // Web4Config.xml, under AppHome.ConfigCenter in a folder named after
            // AppConfigXml.SolutionName, is read again on every call.
            var xmlDoc = new XmlDocument();
            var xmlSettings = new XmlReaderSettings { IgnoreComments = true };

            using (XmlReader reader = XmlReader.Create(websiteConfigFilePath, xmlSettings))
            {
                xmlDoc.Load(reader);
            }

            XmlNodeList nodes = xmlDoc.SelectNodes("/configuration/website");

            //搜索结果坐标转换参数名称
            var transParams = "";

            // The first website element whose trimmed client text equals client supplies
            // transParams. An element without a client child makes SelectSingleNode return null,
            // and the loop throws NullReferenceException.
            foreach (XmlNode node in nodes)
            {
                if (client == node.SelectSingleNode("client").InnerText.Trim())
                {
                    if (node.SelectSingleNode("transParams") != null)
                    {
                        transParams = node.SelectSingleNode("transParams").InnerText.Trim();
                    }

                    if (node.SelectSingleNode("cityName") == null)
                    {
                        break;
                    }

                    node.SelectSingleNode("cityName").InnerText.Trim();
                    break;
                }
            }

            #endregion

            // 获取数据库表中配置的坐标系
            var spatialReference = string.Empty;
            // Only the code "102100" selects the service path. Any other code, or none, selects
            // local projection with CoorTrans.
            var spatialReferenceCode = DataBaseHelper.GetMobileConfig("SpatialReference", out spatialReference);
            var is4Wkt = !string.IsNullOrEmpty(spatialReferenceCode) && spatialReferenceCode == "102100";
            // Points are added in the same order in which results are kept, and the index mapping
            // after the service call depends on that order.
            var list4WCPointInSource = new List<Location>();

            foreach (var result in results)
            {
                if (result.location != null)
                {
                    double transLon, transLat;
                    WGS84Convert.FromBaidu09(result.location.lng, result.location.lat, out transLon, out transLat);

                    if (is4Wkt)
                    {
                        // 添加进4528坐标系的点
                        list4WCPointInSource.Add(new Location()
                        {
                            lat = transLat,
                            lng = transLon
                        });
                    }
                    else
                    {
                        double altLon;
                        double altLat = 0;

                        //如果没有搜索结果坐标转换参数，使用原有转换参数
                        if (string.IsNullOrWhiteSpace(transParams))
                        {
                            // With no transParams, the parameterless CoorTransForward overload is
                            // used, with the same output pairing as Geocoder.
                            CoorTrans.CoorTransForward(transLat, transLon, out altLon, out altLat);
                        }
                        else
                        {
                            //参数文件路径
                            var coorTransConfigFilePath = AppHome.ConfigCenter + @"\" + AppConfigXml.SolutionName + "\\trans_params\\"
                                + transParams
                                + ".json";

                            // The named JSON file under trans_params is re-read for every located
                            // result. When it is missing, a freshly constructed CoorTransConfig is
                            // passed to CoorTransForward instead.
                            var coorTransConfig = new CoorTransConfig();

                            if (System.IO.File.Exists(coorTransConfigFilePath))
                            {
                                coorTransConfig = CoorTrans.ReLoad(coorTransConfigFilePath, 3);
                            }

                            CoorTrans.CoorTransForward(transLat, transLon, out altLon, out altLat, coorTransConfig);
                        }

                        result.xyLocation = new XYLocation { x = altLat, y = altLon };
                    }

                    data.results.Add(result);
                }
            }

            // An empty outcome is reported by throwing, so the caller receives an error rather
            // than a status field.
            if (data.results.Count == 0)
            {
                throw new System.Exception("没有查询到结果");
            }

            data.status = 0;
            data.total = data.results.Count;
            data.message = "";

            // 4528坐标系坐标转换为web墨卡托坐标系
            if (is4Wkt && list4WCPointInSource.Count > 0)
            {
                // 请求转换服务
                #region WebMercator坐标转换请求

                var requestUri = CityServerProxyConfig.Url;
                requestUri = requestUri.Substring(0, requestUri.ToLower().IndexOf("/cityinterface"));
                requestUri += @"/api/gis/trans/toWebMercator?toGCJ=true";

                var postData = JsonConvert.SerializeObject(list4WCPointInSource);

                var bytes = Encoding.Default.GetBytes(postData);
                var request = WebRequest.Create(requestUri) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/json";
                // Timeout (10 s) bounds getting the response, and ReadWriteTimeout (30 s) bounds
                // stream reads and writes. Expect100Continue is off, so the body is sent without
                // waiting for a 100 Continue reply.
                request.Timeout = 10 * 1000;
                request.ReadWriteTimeout = 30 * 1000;
                request.ServicePoint.Expect100Continue = false;

                using (var stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                    using (var reader = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream(), Encoding.UTF8))
                    {
                        postData = reader.ReadToEnd();
                    }
                }

                #endregion

                if (string.IsNullOrWhiteSpace(postData))
                {
                    throw new System.Exception("toWebMercator服务异常");
                }

                // DataList must hold one entry per posted point, in posting order, and each kept
                // result takes the next entry. Example: three kept results post three points and
                // take DataList[0..2]; a shorter list makes the indexer throw.
                var result = JsonConvert.DeserializeObject<ResultData<XYLocation>>(postData);

                int index = 0;
                for (int i = 0; i < data.results.Count; i++)
                {
                    SearchPlaceResult temp = data.results[i];
                    if (temp.location != null)
                    {
                        temp.xyLocation = result.DataList[index++];
                    }
                }
            }

            respons = JsonConvert.SerializeObject(data);

            return WebOperationContext.Current.CreateTextResponse(respons, "application/json; charset=utf-8");
        }

        #region 百度POI接口

        /// <summary>
        /// This type holds the POI search inputs as strings and builds the request URL. Create
        /// fills defaults, IsValid decides whether the search runs, and GetFormattedUrl fills the
        /// configured pattern.
        /// </summary>
        public class PlaceSearchParam
        {
            public string searchUrlPattern;
            public string city;
            public string query;
            public string pageSize;
            public string pageNum;

            /// <summary>
            /// 验证检索参数有效性
            /// </summary>
            /// <returns></returns>
            public bool IsValid()
            {
                // The pattern must be non-blank, and pageSize must parse as an integer no larger
                // than 100. Examples: "20" passes, while "150" and "abc" fail.
                if (string.IsNullOrWhiteSpace(searchUrlPattern))
                {
                    return false;
                }

                int maxPageSizePerPage;

                try
                {
                    maxPageSizePerPage = int.Parse(pageSize);
                }
                catch (Exception)
                {
                    return false;
                }

                return maxPageSizePerPage <= 100;
            }

            /// <summary>
            /// 填充检索条件，得到完整url
            /// </summary>
            /// <param name="apiAK"></param>
            /// <returns></returns>
            public string GetFormattedUrl(string apiAK)
            {
                // The placeholders are {0} AK, {1} city, {2} query, {3} pageSize and {4} pageNum.
                // The query is URL-decoded before it is encoded, so an already-encoded value is
                // not encoded twice; "a%20b" and "a b" both go out as "a+b".
                return string.Format(searchUrlPattern, apiAK, HttpUtility.UrlEncode(city), HttpUtility.UrlEncode(HttpUtility.UrlDecode(query)), pageSize, pageNum);
            }

            public static PlaceSearchParam Create(string cityName, string query, string pageSize, string pageNum)
            {
                // A blank cityName falls back to BaiduAPIConfig.City, and an empty pageSize falls
                // back to "10". pageNum is kept as given, so null fills {4} with nothing.
                return new PlaceSearchParam
                {
                    searchUrlPattern = BaiduAPIConfig.SearchPlaceUrl,
                    city = string.IsNullOrWhiteSpace(cityName) ? BaiduAPIConfig.City : cityName,
                    pageSize = string.IsNullOrEmpty(pageSize) ? "10" : pageSize,
                    pageNum = pageNum,
                    query = query
                };
            }
        }

        /// <summary>
        /// 请求百度服务
        /// </summary>
        /// <param name="requestUrl"></param>
        private string RequestBDPlaceApi(string requestUrl)
        {
            // This uses the CommonProxy exchange without checking UseProxy. PlaceSearch checks
            // UseProxy before any call reaches here.
            var bytes = Encoding.Default.GetBytes(requestUrl);
            var request = WebRequest.Create(CityServerProxyConfig.Url + "/CommonProxy") as HttpWebRequest;
            request.Method = "POST";
            request.GetRequestStream().Write(bytes, 0, bytes.Length);

            using (
                var reader =
                    new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// 请求POI服务
        /// </summary>
        /// <param name="searchParam"></param>
        /// <param name="ak"></param>
        private SearchPlaceData RequestPlaceApi(PlaceSearchParam searchParam, string ak)
        {
            var requestUrl = searchParam.GetFormattedUrl(ak);

            var responseString = RequestBDPlaceApi(requestUrl);

            // A blank proxy reply throws, with the full request URL in the message; a non-blank
            // reply is deserialized as SearchPlaceData.
            if (string.IsNullOrWhiteSpace(responseString))
            {
                throw new Exception("百度网络连接异常：" + requestUrl);
            }

            return JsonConvert.DeserializeObject(responseString, typeof(SearchPlaceData)) as SearchPlaceData;
        }

        private SearchPlaceDataSuggestion RequestPlaceSuggestionApi(PlaceSearchParam searchParam, string ak)
        {
            // The suggestion URL is built directly, not from the configured pattern. The query is
            // decoded and then encoded as in GetFormattedUrl, the city becomes region, and
            // city_limit=true is always set.
            var requestUrl = "http://api.map.baidu.com/place/v2/suggestion?query="
                + HttpUtility.UrlEncode(HttpUtility.UrlDecode(searchParam.query)) +
                "&region=" + HttpUtility.UrlEncode(searchParam.city) +
                "&city_limit=true&output=json&ak=" + ak;

            var responseString = RequestBDPlaceApi(requestUrl);

            // A blank reply returns null here, whereas RequestPlaceApi throws in the same case.
            if (string.IsNullOrWhiteSpace(responseString))
            {
                return null;
            }

            return JsonConvert.DeserializeObject(responseString,
                typeof(SearchPlaceDataSuggestion)) as SearchPlaceDataSuggestion;
        }

        /// <summary>
        /// 通过客户端标识查找城市名称和转换参数
        /// </summary>
        /// <param name="client">客户端标识</param>
        /// <param name="cityName">城市名称</param>
        /// <param name="transParamsName">转换参数</param>
        private void GetCityNameAndTransParamName(string client, out string cityName, out string transParamsName)
        {
            // Both outputs start empty and stay empty when no website element matches client. The
            // first matching element decides; a missing cityName child leaves cityName empty while
            // transParamsName may still be set.
            cityName = string.Empty;
            transParamsName = string.Empty;

            //表单搜索结果坐标转换配置
            string websiteConfigFilePath = AppHome.ConfigCenter + @"\" + AppConfigXml.SolutionName + "\\Web4Config.xml";

            var xmlDoc = new XmlDocument();
            var xmlSettings = new XmlReaderSettings { IgnoreComments = true };

            using (XmlReader reader = XmlReader.Create(websiteConfigFilePath, xmlSettings))
            {
                xmlDoc.Load(reader);
            }

            XmlNodeList nodes = xmlDoc.SelectNodes("/configuration/website");

            foreach (XmlNode node in nodes)
            {
                if (client == node.SelectSingleNode("client").InnerText.Trim())
                {
                    if (node.SelectSingleNode("transParams") != null)
                    {
                        transParamsName = node.SelectSingleNode("transParams").InnerText.Trim();
                    }

                    if (node.SelectSingleNode("cityName") == null)
                    {
                        break;
                    }

                    cityName = node.SelectSingleNode("cityName").InnerText.Trim();
                    break;
                }
            }
        }

        /// <summary>
        /// 轮询ak发起检索
        /// </summary>
        /// <param name="searchParam"></param>
        /// <returns></returns>
        private SearchPlaceData SearchPlace(PlaceSearchParam searchParam)
        {
            // The first pass hands an empty key to ForbidPlaceApiAKAndGetNextAK, and each later
            // pass hands it the key whose result reported IsSearchUpToLimit. The loop ends on the
            // first result that is not at the limit, or after PlaceAKCount passes, returning the
            // last result either way. Example: with PlaceAKCount 3 and every key at the limit,
            // three requests are made and the third result is returned.
            var nextAK = string.Empty;
            SearchPlaceData searchData;
            var i = 0;

            #region 轮询ak发起检索

            do
            {
                nextAK = BaiduAPIConfig.ForbidPlaceApiAKAndGetNextAK(nextAK);

                // A blank key ends the whole search with an exception; because this is a do-while,
                // at least one key is asked for even when PlaceAKCount is 0.
                if (string.IsNullOrWhiteSpace(nextAK))
                {
                    throw new Exception("百度地名查询服务使用次数超限");
                }

                searchData = RequestPlaceApi(searchParam, nextAK);
                if (!searchData.IsSearchUpToLimit())
                {
                    break;
                }

                i++;
            } while (i < BaiduAPIConfig.PlaceAKCount);

            #endregion

            return searchData;
        }

        /// <summary>
        /// 轮询ak发起联想检索
        /// </summary>
        /// <param name="searchParam"></param>
        /// <returns></returns>
        private SearchPlaceDataSuggestion SearchPlaceSuggestion(PlaceSearchParam searchParam)
        {
            // This uses the same key rotation as SearchPlace. A missing key or a blank reply
            // yields null instead of an exception, which keeps suggestions optional for
            // PlaceSearch.
            var nextAK = string.Empty;
            SearchPlaceDataSuggestion searchData;
            var i = 0;

            #region 轮询ak发起检索

            do
            {
                nextAK = BaiduAPIConfig.ForbidPlaceApiAKAndGetNextAK(nextAK);

                if (string.IsNullOrWhiteSpace(nextAK))
                {
                    return null;
                }

                searchData = RequestPlaceSuggestionApi(searchParam, nextAK);
                if (searchData == null)
                {
                    return null;
                }

                if (!searchData.IsSearchUpToLimit())
                {
                    break;
                }

                i++;
            } while (i < BaiduAPIConfig.PlaceAKCount);

            #endregion

            return searchData;
        }

        /// <summary>
        /// POI检索（地名搜索）
        /// </summary>
        /// <param name="query">字段检索</param>
        /// <param name="page_size">每页返回数目</param>
        /// <param name="page_num">要返回的页号</param>
        /// <param name="client">客户端标识</param>
        public Message PlaceSearch(
            string query,
            string page_size,
            string page_num,
            string client)
        {
            // The flow is: look up the city and transform parameters for client, build and
            // validate the parameters, search with key rotation, optionally merge suggestions,
            // convert coordinates, and serialize data. Every exception ends in a status 1 reply
            // carrying the message and null results. When the parameters are invalid or UseProxy
            // is false, the body is empty.
            var data = new SearchPlaceData()
            {
                results = new List<SearchPlaceResult>()
            };

            var result = string.Empty;
            string cityName;
            string transParamsName;
            try
            {
                GetCityNameAndTransParamName(client, out cityName, out transParamsName);
                var searchParam = PlaceSearchParam.Create(cityName, query, page_size, page_num);

                if (searchParam.IsValid() && CityServerProxyConfig.UseProxy)
                {
                    //百度地名服务搜索结果
                    var sourcedata = SearchPlace(searchParam);

                    if (!sourcedata.IsSuccess())
                    {
                        // A search that does not report IsSuccess throws "[status]:message", which
                        // the catch turns into the status 1 reply.
                        throw new Exception(string.Format("[{0}]:{1}", sourcedata.status, sourcedata.message));
                    }

                    //加入联想搜索结果
                    var betterdata = new SearchPlaceData();
                    // Suggestions are requested only when PreciseSearch is exactly "true" and
                    // page_num is exactly "0", so later pages hold plain search results only.
                    if ("true" == BaiduAPIConfig.PreciseSearch && page_num == "0")
                    {
                        var suggestion = SearchPlaceSuggestion(searchParam);
                        if (suggestion != null && suggestion.IsSuccess()
                            && suggestion.result != null
                            && suggestion.result.Count > 0)
                        {
                            // Suggestion entries are added first, so they lead the merged list.
                            betterdata.results.AddRange(suggestion.result);
                        }
                    }

                    //合并两个搜索结果
                    if (betterdata.results.Count > 0)
                    {
                        // A search result is appended only when no entry already has the same
                        // name. Example: suggestions [A, B] and search results [B, C] merge into
                        // [A, B, C], and the search's B is dropped even if its location differs.
                        foreach (var place in sourcedata.results)
                        {
                            if (
                                betterdata.results.Find(
                                item => { return item.name == place.name; }) == null)
                            {
                                betterdata.results.Add(place);
                            }
                        }
                    }
                    else
                    {
                        betterdata.results.AddRange(sourcedata.results);
                    }

                    betterdata.status = sourcedata.status;
                    betterdata.message = sourcedata.message;
                    betterdata.total = sourcedata.total;

                    // A zero total falls back to the merged count, and a total of exactly 400 is
                    // reported as 200, in line with the note above.
                    if (betterdata.total == 0)
                    {
                        betterdata.total = betterdata.results.Count;
                    }

                    //最大搜索结果200
                    if (betterdata.total == 400)
                    {
                        betterdata.total = 200;
                    }

                    #region 搜索结果添加wgs84，转换到web_墨卡托、场景设置地图坐标系

                    // The conversion below follows BaiduDataConvert, except that the parameter
                    // name comes from GetCityNameAndTransParamName and total and message are
                    // carried over from the search.
                    if (betterdata != null && betterdata.status == 0)
                    {
                        // 获取数据库表中配置的坐标系
                        var spatialReference = string.Empty;
                        var spatialReferenceCode = DataBaseHelper.GetMobileConfig("SpatialReference", out spatialReference);
                        var is4Wkt = !string.IsNullOrEmpty(spatialReferenceCode) && spatialReferenceCode == "102100";
                        var list4WCPointInSource = new List<Location>();

                        foreach (var searchPlaceResult in betterdata.results)
                        {
                            if (searchPlaceResult.location != null)
                            {
                                double transLon, transLat;
                                WGS84Convert.FromBaidu09(searchPlaceResult.location.lng, searchPlaceResult.location.lat, out transLon, out transLat);

                                if (is4Wkt)
                                {
                                    // 添加进4528坐标系的点
                                    list4WCPointInSource.Add(new Location()
                                    {
                                        lat = transLat,
                                        lng = transLon
                                    });
                                }
                                else
                                {
                                    double altLon;
                                    double altLat = 0;

                                    //如果没有搜索结果坐标转换参数，使用原有转换参数
                                    if (string.IsNullOrWhiteSpace(transParamsName))
                                    {
                                        CoorTrans.CoorTransForward(transLat, transLon, out altLon, out altLat);
                                    }
                                    else
                                    {
                                        //参数文件路径
                                        var coorTransConfigFilePath = AppHome.ConfigCenter + @"\" + AppConfigXml.SolutionName + "\\trans_params\\"
                                            + transParamsName
                                            + ".json";

                                        var coorTransConfig = new CoorTransConfig();

                                        if (System.IO.File.Exists(coorTransConfigFilePath))
                                        {
                                            coorTransConfig = CoorTrans.ReLoad(coorTransConfigFilePath, 3);
                                        }

                                        CoorTrans.CoorTransForward(transLat, transLon, out altLon, out altLat, coorTransConfig);
                                    }

                                    searchPlaceResult.xyLocation = new XYLocation { x = altLat, y = altLon };
                                }

                                // Only entries with a location reach data.results, so the index
                                // walk after the service call lines up with list4WCPointInSource.
                                data.results.Add(searchPlaceResult);
                            }
                        }

                        // Throwing here leads to the catch, which produces status 1 with this
                        // message.
                        if (data.results.Count == 0)
                        {
                            throw new System.Exception("没有查询到结果");
                        }

                        data.status = 0;
                        data.total = betterdata.total;
                        data.message = betterdata.message;

                        // 4528坐标系坐标转换为web墨卡托坐标系
                        if (is4Wkt && list4WCPointInSource.Count > 0)
                        {
                            // 请求转换服务
                            #region WebMercator坐标转换请求

                            var requestUri = CityServerProxyConfig.Url;
                            // A proxy URL without "/cityinterface" throws here, and the search
                            // then replies with status 1 instead of results.
                            requestUri = requestUri.Substring(0, requestUri.ToLower().IndexOf("/cityinterface"));
                            requestUri += @"/api/gis/trans/toWebMercator?toGCJ=true";

                            var postData = JsonConvert.SerializeObject(list4WCPointInSource);

                            var bytes = Encoding.Default.GetBytes(postData);
                            var request = WebRequest.Create(requestUri) as HttpWebRequest;
                            request.Method = "POST";
                            request.ContentType = "application/json";
                            request.Timeout = 10 * 1000;
                            request.ReadWriteTimeout = 30 * 1000;
                            request.ServicePoint.Expect100Continue = false;

                            using (var stream = request.GetRequestStream())
                            {
                                stream.Write(bytes, 0, bytes.Length);
                                using (var reader = new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream(), Encoding.UTF8))
                                {
                                    postData = reader.ReadToEnd();
                                }
                            }

                            #endregion

                            if (string.IsNullOrWhiteSpace(postData))
                            {
                                throw new System.Exception("toWebMercator服务异常");
                            }

                            var convResult = JsonConvert.DeserializeObject<ResultData<XYLocation>>(postData);

                            int index = 0;
                            for (int i = 0; i < data.results.Count; i++)
                            {
                                SearchPlaceResult temp = data.results[i];
                                if (temp.location != null)
                                {
                                    // Each located result takes the next DataList entry in order,
                                    // replacing the xyLocation the result object held.
                                    temp.xyLocation = convResult.DataList[index++];
                                }
                            }
                        }
                    }
                    else
                    {
                        data.status = 1;
                        data.message = "没有查询到结果";
                        data.total = 0;
                        data.results = null;
                    }

                    #endregion

                    result = JsonConvert.SerializeObject(data);
                }
            }
            catch (Exception e)
            {
                data.status = 1;
                data.message = e.Message;
                data.total = 0;
                data.results = null;

                result = JsonConvert.SerializeObject(data);
            }

            return WebOperationContext.Current.CreateTextResponse(result,
                "application/json; charset=utf-8");
        }

        /// <summary>
        /// POI检索，Post方式
        /// </summary>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message PlaceSearchPost(Stream requestStream)
        {
            // The form keys query, page_size, page_num and client are read from the body decoded
            // with Encoding.Default; a missing key arrives as null.
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection postParam = HttpUtility.ParseQueryString(reader.ReadToEnd());
                var query = postParam["query"];
                string page_size = postParam["page_size"];
                string page_num = postParam["page_num"];
                string client = postParam["client"];

                return PlaceSearch(query, page_size, page_num, client);
            }
        }

        /// <summary>
        /// 前段poi检索
        /// </summary>
        /// <param name="client"></param>
        /// <returns></returns>
        public Message GetBaiduPlaceConfig(string client)
        {
            // This returns {"city": ..., "aks": ...}, built by concatenation from the configured
            // city and the key string returned by getAllAks, so front-end code can run its own
            // place searches.
            var aks = BaiduAPIConfig.getAllAks();
            var city = BaiduAPIConfig.City;
            var jsonStr = "{\"city\":\"" + city +
                             "\", \"aks\":\"" + aks + "\"  }";

            return WebOperationContext.Current.CreateTextResponse(jsonStr,
                "application/json; charset=utf-8");
        }
        #endregion

        #region 坐标转换

        /// <summary>
        /// 坐标转换2.0(接口已废弃)
        /// </summary>
        /// <param name="coords"></param>
        /// <returns></returns>
        public GeoConvData GeoConv(
            string coords)
        {
            // This returns the deserialized GeoConvData rather than a Message, or null when
            // GeoConvUrl is not set or UseProxy is false. {0} is the AK and {1} the encoded
            // coords.
            var result = string.Empty;
            var baiduAPIUrl = BaiduAPIConfig.GeoConvUrl;

            if (baiduAPIUrl != null)
            {
                baiduAPIUrl = string.Format(baiduAPIUrl, BaiduAPIConfig.AK, HttpUtility.UrlEncode(coords));

                if (CityServerProxyConfig.UseProxy)
                {
                    var bytes = Encoding.Default.GetBytes(baiduAPIUrl);
                    var request = WebRequest.Create(CityServerProxyConfig.Url + "/CommonProxy") as HttpWebRequest;
                    request.Method = "POST";

                    request.GetRequestStream().Write(bytes, 0, bytes.Length);
                    using (
                        var reader =
                            new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
                    {
                        result = reader.ReadToEnd();
                    }

                    return JsonConvert.DeserializeObject(result, typeof(GeoConvData)) as GeoConvData;
                }
            }

            return null;
        }
        /// <summary>
        /// 坐标转换v3.0
        /// </summary>
        /// <param name="coords"></param>
        /// <returns></returns>
        public Message CoordsConv(
            string coords,
            string from,
            string to)
        {
            var result = string.Empty;
            // The URL is fixed here rather than configured. from and to go in unencoded, the AK
            // comes from BaiduAPIConfig, and only coords is URL-encoded; for example, "114.1,22.5"
            // is sent as coords=114.1%2c22.5. The upstream JSON is returned unchanged, and with
            // UseProxy false the method returns null.
            var baiduAPIUrl = "http://api.map.baidu.com/geoconv/v1/?output=json&from={0}&to={1}&ak={2}&coords={3}";
            if (baiduAPIUrl != null)
            {
                baiduAPIUrl = string.Format(baiduAPIUrl, from, to, BaiduAPIConfig.AK, HttpUtility.UrlEncode(coords));

                if (CityServerProxyConfig.UseProxy)
                {
                    var bytes = Encoding.Default.GetBytes(baiduAPIUrl);
                    var request = WebRequest.Create(CityServerProxyConfig.Url + "/CommonProxy") as HttpWebRequest;
                    request.Method = "POST";

                    request.GetRequestStream().Write(bytes, 0, bytes.Length);
                    using (
                        var reader =
                            new StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream()))
                    {
                        result = reader.ReadToEnd();
                    }

                    return WebOperationContext.Current.CreateTextResponse(result, "application/json; charset=utf-8");
                }
            }

            return null;
        }

        /// <summary>
        /// 坐标转换v3.0 POST
        /// </summary>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message CoordsConvPost(Stream requestStream)
        {
            // This reads coords, from and to from the form body and delegates to CoordsConv, so it
            // also returns null when the proxy is off.
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection postParam = HttpUtility.ParseQueryString(reader.ReadToEnd());
                var coords = postParam["coords"];
                var from = postParam["from"];
                var to = postParam["to"];

                return CoordsConv(coords, from, to);
            }
        }
        #endregion
    }
}
