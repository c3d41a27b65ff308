namespace QuareRex.Algorithms
{
	/// <summary>
	/// Summary description for ICompare.
	/// </summary>
	public interface ICompare
	{
		/// <summary>
		/// Takes another ICompare, so both sides share the same contract.
		/// </summary>
		int Compare (ICompare compare);
	}
}
