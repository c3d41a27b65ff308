using System;

namespace QuareRex.DataStruct
{
	/// <summary>
	/// Summary description for NameValuePair.
	/// </summary>
	public interface INameValuePair
	{
		/// <summary>
		/// Both members have setters, so implementers must accept writes to either.
		/// </summary>
		String Value
		{
			get;
			set;
		}

		String Name
		{
			get;
			set;
		}
	}

}
