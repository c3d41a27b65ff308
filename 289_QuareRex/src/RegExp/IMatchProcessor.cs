using System;
using System.Text.RegularExpressions;

namespace QuareRex.RegExp
{
	/// <summary>
	/// once match, call this interface to process the match key.
	/// </summary>
	public interface IMatchProcessor
	{
		String process(String matchStr);
	}

	/// <summary>
	/// once match, call this interface to process the match key.
	/// </summary>
	public interface IMatchProcessor2:IMatchProcessor
	{

		/// <summary>
		/// Adds the Match object, but implementers must still provide the one-argument process.
		/// </summary>
		String process(String matchStr, Match match);
	}
}
