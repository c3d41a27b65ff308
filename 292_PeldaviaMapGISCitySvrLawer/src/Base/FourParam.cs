/*
 * Planar similarity settings: x_off/y_off shift, scale applied as 1 + m, angle read in arc-seconds
 * by FourParamCoorTrans.
 */
namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 坐标系转换中所需进行四参数转换的参数值（平面直角坐标进行相似变换的参数值）
    /// </summary>
    public class FourParam : Param
    {

        #region Public Operations

        public double x_off { get; set; }
        public  double y_off{ get; set; }
        public  double m{ get; set; }
        public  double angle { get; set; }
        #endregion 
    }
}
