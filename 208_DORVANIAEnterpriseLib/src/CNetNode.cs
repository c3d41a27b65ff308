/*
 * Holds a network node's point, its attribute values by field position, and a turn angle that the
 * route text classifies as straight, left or right.
 */
namespace DORVANIA.EnterpriseLib
{
	public class CNetNode
	{
		public Dot_2D Node;
		public string[] FieldValus;
		public double TurnAngle;//对应的转角

		public CNetNode()
		{
		}

		public CNetNode(Dot_2D nodeData, string[] fldVals)
		{
			Node = nodeData;
			FieldValus = fldVals;
		}

		public CNetNode(Dot_2D nodeData, string[] fldVals, double turnAngle)
		{
			Node = nodeData;
			FieldValus = fldVals;
			TurnAngle = turnAngle;
		}
	}
}
