namespace QuareRex.Algorithms
{
	/// <summary>
	/// Summary description for ISorter.
	/// </summary>
	public interface ISorter
	{
		/// <summary>
		/// Returns nothing, so the given list itself must be reordered.
		/// </summary>
		void Sort(System.Collections.IList list);
	}
}
