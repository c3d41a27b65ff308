/*
 * Holds the classes that JSON responses of a map web service are read into: geocoding results,
 * place-search pages and coordinate-conversion lists. Property names are lowercase to match the
 * response keys, and xyLocation fields sit beside the returned coordinates.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.ServiceModel.Activation;
using Newtonsoft.Json;
using System.Timers;

namespace CityServer.Baidu.v2.supportClasses
{
    /// <summary>
    /// 地图逆地址解析返回结果封装类 （http://api.map.baidu.com/geocoder/v2/?ak=【您的密钥】&callback=renderReverse&location=39.983424,116.322987output=json&pois=1）
    /// </summary>
    public class GeocoderData
    {
        public int status { get; set; }

        public GeocoderResult result { get; set; }
    }

    public class GeocoderResult
    {
        public Location location { get; set; }            //参考over地址结构封装ResultLocation类
        public XYLocation xyLocation { get; set; }        //根据geocoder获取的经纬度计算的平面坐标(处理后的)
        public int precise { get; set; }
        public int confidence { get; set; }
        public string level { get; set; }            //级别
    }

    public class Location
    {
        public double lat { get; set; }                  //百度经纬度（状态保持为处理后的）
        public double lng { get; set; }
    }

    public class XYLocation
    {
        public double x { get; set; }
        public double y { get; set; }
    }

    /// <summary>
    /// 地图地址匹配返回结果封装类 （http://api.map.baidu.com/place/v2/search?ak=【您的密钥】&output=json&query=上海市&page_size=10&page_num=0&scope=1&region=上海市）
    /// </summary>
    public class SearchPlaceBase
    {
        public int status { get; set; }

        public string message { get; set; }

        /// <summary>
        /// Only status 302 counts as hitting the limit. Any other nonzero status is neither this
        /// nor success, so callers need a third branch.
        /// </summary>
        public bool IsSearchUpToLimit()
        {
            return this.status == 302;
        }

        /// <summary>
        /// A response without status deserializes to the default 0 and so reads as success.
        /// </summary>
        public bool IsSuccess()
        {
            return this.status == 0;
        }
    }

    public class SearchPlaceData : SearchPlaceBase
    {
        public int total { get; set; }

        public List<SearchPlaceResult> results { get; set; }

        public SearchPlaceData()
        {
            // Because the list starts out empty, a response with no results key gives an empty
            // list rather than null.
            this.results = new List<SearchPlaceResult>();
        }
    }

    public class SearchPlaceDataSuggestion : SearchPlaceBase
    {
        public int total { get; set; }

        /// <summary>
        /// This variant reads the key result rather than results and has no constructor, so the
        /// list stays null when that key is absent.
        /// </summary>
        public List<SearchPlaceResult> result { get; set; }
    }

    public class SearchPlaceResult
    {
        public string name { get; set; }

        public Location location { get; set; }

        public XYLocation xyLocation { get; set; }

        public string address { get; set; }

        public string telephone { get; set; }
    }

    public class GeoConvData
    {
        public int status { get; set; }

        public List<XYLocation> result { get; set; }
    }
}
