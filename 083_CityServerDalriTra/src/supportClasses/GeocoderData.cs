namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// This is the reply from the geocoding service. The status is 0 on success and nonzero
    /// otherwise, so check it before using the result.
    /// </summary>
    public class GeocoderData
    {
        /// <summary>
        /// 返回结果状态值， 成功返回0 ,非成功返回为非0数字
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 返回的搜索结果
        /// </summary>
        public GeocoderResult result { get; set; }
    }

    /// <summary>
    /// The location holds the raw point and the xyLocation holds the offset point. Use one or the
    /// other consistently rather than mixing them.
    /// </summary>
    public class GeocoderResult
    {
        /// <summary>
        /// 地理位置点数据
        /// </summary>
        public Location location { get; set; }

        /// <summary>
        /// 经过偏移之后的中国地理位置点数据
        /// </summary>
        public XYLocation xyLocation { get; set; }

        /// <summary>
        /// 精准度
        /// </summary>
        public int precise { get; set; }

        /// <summary>
        /// 置信度
        /// </summary>
        public int confidence { get; set; }

        /// <summary>
        /// 匹配级别， 其中address：点到门址, road：道路中心线，poi：兴趣面，roughMatch:模糊匹配
        /// </summary>
        public string level { get; set; }
    }

    /// <summary>
    /// Note the field order here, lat before lng. Other code must not swap them when it builds a
    /// map point.
    /// </summary>
    public class Location
    {
        /// <summary>
        /// 纬度
        /// </summary>
        public double lat { get; set; }

        /// <summary>
        /// 经度
        /// </summary>
        public double lng { get; set; }
    }

    /// <summary>
    /// 中国地理位置点数据
    /// </summary>
    public class XYLocation
    {
        /// <summary>
        /// 中文纬度
        /// </summary>
        public double x { get; set; }

        /// <summary>
        /// 中文经度
        /// </summary>
        public double y { get; set; }
    }
}
