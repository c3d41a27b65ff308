namespace QuareRex.DataStruct
{
	/// <summary>
	/// Summary description for ITreeNode.
	/// </summary>
	public interface ITreeNode
	{
		/// <summary>
		/// All members are get-only, so callers cannot reshape the tree through this contract.
		/// </summary>
		int TreeNodeLevel
		{
			get;
		}

		int TreeNodeId
		{
			get;
		}

		bool TreeNodeIsLeaf
		{
			get;
		}
	}
}
