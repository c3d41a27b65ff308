/*
 * Groups the edges and nodes of one route returned by path analysis.
 */
namespace DORVANIA.EnterpriseLib
{
	public class CNetPath
	{
		public CNetEdge[] Edges;
		public CNetNode[] Nodes;

		public CNetPath()
		{
		}

		public CNetPath(CNetEdge[] edgesData, CNetNode[] nodesData)
		{
			Edges = edgesData;
			Nodes = nodesData;
		}
	}
}
