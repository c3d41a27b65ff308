namespace QuareRex.DataStruct
{
	/// <summary>
	/// Summary description for IVisitable.
	/// </summary>
	public interface IVisitable
	{
		/// <summary>
		/// The visitor is supplied by the caller at each call.
		/// </summary>
		void Accept(IVisitor visitor);
	}
}
