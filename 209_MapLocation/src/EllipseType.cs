/*
 * Lists the ellipsoid choices passed to Project, each pinned to a fixed integer value.
 */
namespace MapLocation
{
    /// <summary>
    /// 大地椭球类型，1954北京坐标系， 1980国家大地坐标系， WGS84坐标系
    /// </summary>
    public enum EllipseType
    {
        Unkonwn = -1,
        BeiJing54 = 0,
        XiAn80 = 1,
        WGS84 = 2,
        CGCS2000 = 3,
        GoogleEarth = 4,
    }
}
