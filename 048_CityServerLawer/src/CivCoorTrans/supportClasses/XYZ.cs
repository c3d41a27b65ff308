/*
 * A 3D point with X, Y, Z, used as control points for CalcSevenParam.
 */
namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
    public class XYZ
	{
		public double X;
		public double Y;
		public double Z;
	}
}
