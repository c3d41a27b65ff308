/*
 * Pairs an input point with a position percentage that the route text multiplies by an edge
 * length.
 */
namespace DORVANIA.EnterpriseLib
{
	public class CNetInputDot
	{
		public Dot_2D pDot;                   
		public double positionPercent; 

		public CNetInputDot()
		{
		}

		public CNetInputDot(Dot_2D pDot, double posPercent)
		{
			this.pDot = pDot;
			this.positionPercent = posPercent;
		}
	}
}
