/*
 * Two-parameter shift values DX, DY, reported under the two-parameter type string.
 */
namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
    public class TwoParam : BaseParam
    {
        public double DX;
        public double DY;

        public override string GetParamType()
        {
            return BaseParam.TYPE_TWO_PARAM;
        }
    }
}
