/*
 * Seven-parameter spatial transform values as used by CoorTransUtils: shift DX, DY, DZ, rotations
 * WX, WY, WZ in radians, and K as a scale offset from 1.
 */
namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
    public class SevenParam : BaseParam
    {
        public double DX;
        public double DY;
        public double DZ;
        public double WX;
        public double WY;
        public double WZ;
        public double K;

        public override string GetParamType()
        {
            return BaseParam.TYPE_SEVEN_PARAM;
        }

        /// <summary>
        /// Negates the shift and the rotations, and converts the scale offset through its
        /// reciprocal. Example: K = 0.5 means a scale of 1.5, so the inverse K is 1/1.5 - 1 ≈
        /// -0.333.
        /// </summary>
        public SevenParam GetInverse()
        {
            return new SevenParam
            {
              DX = -this.DX,
              DY = -this.DY,
              DZ = -this.DZ,
              WX = -this.WX,
              WY = -this.WY,
              WZ = -this.WZ,
              K = (1.0 / (1.0 + this.K)) - 1.0
            };
        }
    }
}
