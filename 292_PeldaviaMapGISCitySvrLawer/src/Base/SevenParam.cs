/*
 * Spatial similarity settings: x_off/y_off/z_off shifts, three axis angles that
 * SevenParamCoorTrans passes straight to Math.Cos and Math.Sin as radians, and scale excess m.
 */
namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 坐标转换中所需进行七参数转换的参数值（空间直角坐标进行三维相似变换的参数值）
    /// </summary>
    public class SevenParam : Param
    {

		#region Public Operations

		public double x_off { get; set; }
        public double y_off { get; set; }
        public double z_off;
        public double x_angle { get; set; }
        public double y_angle { get; set; }
        public double z_angle { get; set; }
        public double m { get; set; }
        #endregion 

    }
}
