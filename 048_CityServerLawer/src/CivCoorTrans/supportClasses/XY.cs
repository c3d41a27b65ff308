/*
 * A plane point with X and Y, used as control points for CalcFourParam.
 */
namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
    public class XY
	{
		public double X;
		public double Y;
	}
}
