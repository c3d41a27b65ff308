/*
 * Provides a match processor that returns a fixed string, either alone or joined to the matched
 * text, chosen by replaceWay. The string and the mode can be set through the constructors or the
 * setters before the replacer is passed to RegExpUtil.replace.
 */
namespace QuareRex.RegExp
{
	/// <summary>
	/// Summary description for SimpleReplacer.
	/// </summary>
	public class SimpleReplacer : IMatchProcessor
	{
		/// <summary>
		/// Modes for replaceWay: REPLACE drops the match, LEFT puts newStr before it, RIGHT puts it
		/// after.
		/// </summary>
		public const int REPLACE = 0;
		public const int LEFT = 1;
		public const int RIGHT = 2;
		private int replaceWay = REPLACE;
		private string newStr = "";


		public SimpleReplacer() 
		{
		}
		public SimpleReplacer(string newStr) 
		{
			this.newStr = newStr;
		}
		
		public SimpleReplacer(string newStr, int replaceWay) 
		{
			this.newStr = newStr;
			this.replaceWay = replaceWay;
		}

		public static void  main(string[] args)
		{
		}


		#region IMatchProcessor 成员


		/// <summary>
		/// Builds the result from the current mode. For newStr "[" and match "ab", REPLACE gives
		/// "[", LEFT gives "[ab" and RIGHT gives "ab[". Any other mode value gives "".
		/// </summary>
		public string process(string matchStr)
		{
			switch(replaceWay) 
			{
				case REPLACE :
					return newStr;
				case LEFT :
					return newStr + matchStr;
				case RIGHT :
					return matchStr + newStr;
				default :
					return "";
			}
		}
		#endregion
		

		public string getNewStr()
		{
			return newStr;
		}

		public int getReplaceWay()
		{
			return replaceWay;
		}

		public void setNewStr(string str)
		{
			newStr = str;
		}

		public void setReplaceWay(int i)
		{
			replaceWay = i;
		}
	}
}
