namespace Plug.Tile.GoogleLocalProject.CoordTrans
{
    public enum EllipseType
    {
        Unkonwn = -1,   //未知椭球类型
        BeiJing54 = 0,  //北京54
        XiAn80 = 1,     //西安80
        WGS84 = 2,     //WGS84
        /// <summary>
        /// CGCS2000 is treated as approximately WGS84.
        /// </summary>
        CGCS2000 = 3,     //CGCS2000近似为WGS84
        GoogleEarth=4,  //Googleearth 椭球
    }
}
