/*
 * Converts between longitude/latitude and Mercator plane coordinates on top of CoorTransBase. Both
 * parameter-transformation steps are identities. That leaves the projection itself plus the
 * WGS84Off longitude and latitude offsets, which _lonlat2xy adds and _xy2lonlat removes. CoorTrans
 * and CoorTransReverse call the projection methods directly, with the axes swapped.
 */
namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    ///  墨卡托投影直角坐标系转换类
    /// <para>实现WGS84经纬度与墨卡托直角坐标之间的转换</para>
    /// <remarks>
    /// 不需要经过七参数转换和四参数转换
    /// </remarks>
    /// </summary>
    public class MercatorCoorTrans : CoorTransBase
    {
        //转换所用参数
        private WGS84Off _param;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MercatorCoorTrans()
        {
            // Uses a new WGS84Off, so the offsets keep that type's default field values.
            _param = new WGS84Off();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="wgs84off">经纬度补偿参数</param>
        public MercatorCoorTrans(WGS84Off wgs84off)
        {
            _param = wgs84off;
        }

        /// <summary>
        /// 参数转换（无参数转换）
        /// </summary>
        /// <param name="x">x值</param>
        /// <param name="y">y值</param>
        /// <param name="z">z值</param>
        /// <param name="x1">转换后的x值</param>
        /// <param name="y1">转换后的y值</param>
        /// <param name="z1">转换后的z值</param>
        protected override void ParamTrans(double x, double y, double z, out double x1,
            out double y1, out double z1)
        {
            // Identity: no seven- or four-parameter shift is applied, so any base-class step that
            // calls ParamTrans passes coordinates through unchanged.
            x1 = x;
            y1 = y;
            z1 = z;
        }
        /// <summary>
        /// 参数转换反解（无参数转换）
        /// </summary>
        /// <param name="x">x值</param>
        /// <param name="y">y值</param>
        /// <param name="z">z值</param>
        /// <param name="x1">转换后的x值</param>
        /// <param name="y1">转换后的y值</param>
        /// <param name="z1">转换后的z值</param>
        protected override void ParamTransReverse(double x, double y, double z, out double x1, out double y1, out double z1)
        {
            // Identity as well, so forward and reverse stay consistent.
            x1 = x;
            y1 = y;
            z1 = z;
        }

        /// <summary>
        /// 重写经纬度转化平面坐标方法
        /// </summary>
        /// <param name="lon">弧度经度</param>
        /// <param name="lat">弧度纬度</param>
        /// <param name="x">转换后x值</param>
        /// <param name="y">转换后y值</param>
        protected override void _lonlat2xy(double lon, double lat, out double x, out double y)
        {
            // The offsets are added before projecting and subtracted after the inverse in
            // _xy2lonlat, so the two overrides undo each other.
            lon += _param.lon_off;
            lat += _param.lat_off;
            lonlat2xy(lon, lat, out x, out y);
        }

        /// <summary>
        /// 重写平面坐标转化经纬度方法
        /// </summary>
        /// <param name="x">x值</param>
        /// <param name="y">y值</param>
        /// <param name="lon">弧度经度</param>
        /// <param name="lat">弧度纬度</param>
        protected override void _xy2lonlat(double x, double y, out double lon, out double lat)
        {
            xy2lonlat(x, y, out lon, out lat);
            lon = lon - _param.lon_off;
            lat = lat - _param.lat_off;

        }

        /// <summary>
        /// 墨卡托投影方法 经纬度->平面坐标
        /// </summary>
        /// <param name="B">纬度</param>
        /// <param name="L">经度</param>
        /// <param name="x">转换后x值</param>
        /// <param name="y">转换后y值</param>
        public override void CoorTrans(double B, double L, out double x, out double y)
        {
            // Arguments and outputs are swapped: B goes in as latitude, and the value lonlat2xy
            // returns as y is written to x and vice versa; _lonlat2xy is not called here, so the
            // _param offsets are not added.
            lonlat2xy(L, B, out y, out x);
        }

        /// <summary>
        /// 墨卡托投影反解 平面坐标->经纬度
        /// </summary>
        /// <param name="x">x坐标</param>
        /// <param name="y">y坐标</param>
        /// <param name="B">纬度</param>
        /// <param name="L">经度</param>
        public override void CoorTransReverse(double x, double y, out double B, out double L)
        {
            // Mirrors CoorTrans: x and y are swapped back before the inverse, and the results land
            // in L and B.
            xy2lonlat(y, x, out L, out B);
        }



    }
}
