/*
 * Planar transform anchored on matching origins: points are taken relative to x0_gps/y0_gps,
 * rotated by angle in radians, scaled by 1 + m, then placed at x0_local/y0_local.
 */
namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 坐标系转换中所需进行六参数转换的参数值（针对平面进行六参数转换[两点坐标平移，两点坐标夹角确定平面旋转矩阵],平面直角坐标进行相似变换的参数值）
    /// </summary>
    public  class SixParam : Param
    {
        #region Public Operations


        public double x0_local { get; set; }
        public double y0_local{ get; set; }
        public double x0_gps{ get; set; }
        public double y0_gps{ get; set; }
        public double angle{ get; set; }
        public double m{ get; set; }
        #endregion 
    }
}
