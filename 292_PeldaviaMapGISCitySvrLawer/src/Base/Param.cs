/*
 * Settings shared by every parameter set: x_move/y_move are added after projection;
 * lon_off/lat_off shift degrees before Mercator.
 */
namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 坐标系转换所需参数基类
    /// </summary>
    public abstract class Param
    {
        #region Public Operations

        public double x_move { get; set; }
        public double y_move { get; set; }
        public double lon_off { get; set; }
        public double lat_off { get; set; }
        #endregion 
    }
}
