/*
 * Four-parameter plane transform values used by CoorTransUtils: shift DX, DY, rotation T in
 * radians, and full scale factor K.
 */
namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
    public class FourParam : BaseParam
    {
        public double DX;
        public double DY;
        public double T;
        public double K;

        public override string GetParamType()
        {
            return BaseParam.TYPE_FOUR_PARAM;
        }

        /// <summary>
        /// Builds parameters that reverse FourParamTrans: rotation -T, scale 1/K, and the original
        /// shift rotated back and divided by K. K must be non-zero.
        /// </summary>
        public FourParam GetInverse()
        {
            return new FourParam
            {
                DX = -(this.DX * System.Math.Cos(this.T) + this.DY * System.Math.Sin(this.T)) / this.K,
                DY = -(-this.DX * System.Math.Sin(this.T) + this.DY * System.Math.Cos(this.T)) / this.K,
                T = -this.T,
                K = 1.0 / this.K
            };
        }
    }
}
