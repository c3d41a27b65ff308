namespace QuareRex.DataStruct
{
	/// <summary>
	/// Summary description for IVisitor.
	/// </summary>
	public interface IVisitor
	{
		/// <summary>
		/// The subject is an untyped object, so implementers must check its type.
		/// </summary>
		void Visit(object subject);
	}
}
