namespace DORVANIA.EnterpriseLib
{
	public class CPathAnalyzeResult
	{
		/// <summary>
		/// 只输入一个点时，它的值为1, 输入的两个点不是一个时它的值为2
		/// </summary>
		public CNetInputDot[] inputDots;

		/// <summary>
		/// 结点的字段别名数组
		/// </summary>
		public string[] nodeFieldNameArray;

		/// <summary>
		/// 弧段的字段别名数组
		/// </summary>
		public string[] edgeFieldNameArray;

		/// <summary>
		/// 路径，数组的上标为路径的上标，数组下标为0表示最优路径
		/// </summary>
		public CNetPath[] Paths;

		/// <summary>
		/// Returned by the server as XML. SearchDriveWay reads Paths[0] as the best route and needs
		/// at least two inputDots.
		/// </summary>
		public CPathAnalyzeResult()
		{
		}
	}
}
