namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 坐标转换应用的WGS84偏移参数Param
    /// </summary>
    public class WGS84Off : Param
    {
    }
}
