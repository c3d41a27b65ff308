/*
 * Plain additive shifts that TwoParamCoorTrans adds to the Gauss x and y.
 */
namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    ///坐标系转换应用的二参数Param
    /// </summary>
    public class TwoParam : Param
    {
        #region Public Operations
    
        public double x_off { get; set; }
        public double y_off { get; set; }
        #endregion 
    }
}
