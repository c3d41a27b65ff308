/*
 * Names coordinate kinds; values count up from 0 at Geodetic to 8 at SpaceRectangular, in declared
 * order.
 */
namespace CityServer.OMS.CaseManager
{
    /// <summary>
    /// 坐标类型，地理坐标，平面直角坐标，空间直角坐标系
    /// </summary>
    public enum CoordType
    {
        Geodetic,
        Rectangular,
        GoogleGeodetic,
        GoogleMercator,
        BaiduGeodetic,
        BaiduMercator,
        TiandituGeodetic,
        TiandituMercator,
        SpaceRectangular
    }
}
