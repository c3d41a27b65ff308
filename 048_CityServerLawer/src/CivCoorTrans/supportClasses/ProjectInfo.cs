/*
 * Projection settings for one side of a conversion: central meridian, offsets, expression strings
 * for EvalExpression, and an ellipsoid name.
 */
namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
	public class ProjectInfo
	{
		public double L0;
		public double DX;
		public double DY;
		public double DZ;
		public string DXExpression;
		public string DYExpression;
		public string DXReverseExpression;
		public string DYReverseExpression;
		public string EllipsoidType;
	}
}
