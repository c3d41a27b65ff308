/*
 * Holds one network edge: its polyline vertices and attribute values indexed by field position.
 */
namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// 弧段
	/// </summary>
	public class CNetEdge
	{
		public Dot_2D[] Dots;
		public string[] FieldValus;

		public CNetEdge()
		{
		}

		public CNetEdge(Dot_2D[] dotsData, string[] fldVals)
		{
			Dots = dotsData;
			FieldValus = fldVals;
		}
	}
}
