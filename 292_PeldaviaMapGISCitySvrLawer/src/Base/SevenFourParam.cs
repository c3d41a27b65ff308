/*
 * Holds a seven-parameter spatial set (x_off7, y_off7, z_off7 shifts, three axis angles and scale
 * m7) alongside a four-parameter planar set (x_off4, y_off4, scale m4 and angle4), distinguished
 * by their numeric suffixes.
 */
namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 坐标转换中所需进行七参数(空间直角坐标进行三维相似变换的参数值)和四参数(先对空间直角坐标进行三维相似变换参数值，再对平面直角坐标进行相似变换参数值)转换的参数
    /// </summary>
    public class SevenFourParam : Param
    {
        #region Public Operations

        public double x_off7 { get; set; }
        public double y_off7 { get; set; }
        public double z_off7 { get; set; }
        public double x_angle7 { get; set; }
        public double y_angle7 { get; set; }
        public double z_angle7 { get; set; }
        public double m7 { get; set; }
        public double x_off4 { get; set; }
        public double y_off4 { get; set; }
        public double m4 { get; set; }
        public double angle4 { get; set; }
        #endregion 
    }
}
