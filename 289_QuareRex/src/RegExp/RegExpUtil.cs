/*
 * Wraps .NET regular expressions behind static helpers that take the pattern as a string and a
 * case-sensitivity flag, then list matches, return the first one, or test for any match. The two
 * replace overloads choose a capture group by number or by name and pass to InnerReplace.
 * InnerReplace rewrites only that group's text in each match through an IMatchProcessor and copies
 * all text outside those groups unchanged. StringOp.toHtmlScript uses it to rename the word inside
 * script tags.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Text;

namespace QuareRex.RegExp
{
	/// <summary>
	/// Summary description for RegExpUtil.
	/// </summary>
	public class RegExpUtil
	{
		/// <summary>
		/// True gives RegexOptions.None, so matching is case-sensitive; false adds IgnoreCase.
		/// </summary>
		private static RegexOptions getCaseSensitiveOption( bool sensitive) 
		{
			return sensitive? RegexOptions.None : RegexOptions.IgnoreCase;
		
		}

		/// <summary>
		/// Returns every Match object in order of position; the list is empty when nothing matches.
		/// </summary>
		public  static IList getAllMatch( String content, String regexp, bool case_sensitive) 
		{
			MatchCollection mc = Regex.Matches(content, regexp, getCaseSensitiveOption(case_sensitive));
			return new ArrayList( mc );
		}
		
		/// <summary>
		/// Collects all matches but returns only the first, or null when there are none.
		/// </summary>
		public static Match getFirstMatch( String content, String regexp, bool case_sensitive) 
		{
			MatchCollection mc = Regex.Matches(content, regexp, getCaseSensitiveOption(case_sensitive));
			if ( mc.Count > 0) return mc[0] as Match;
			return null;
		}
		
		/// <summary>
		/// True when the pattern matches at least once anywhere in content.
		/// </summary>
		public static bool match( String content, String regexp, bool case_sensitive) 
		{
			return  getFirstMatch(content, regexp, case_sensitive) !=null;
		}
	
	
		/// <summary>
		/// 替换模式表示式中中group名称的 group.
		/// </summary>
		/// <param name="content"></param>
		/// <param name="regexp"></param>
		/// <param name="groupName"> group名称</param>
		/// <param name="case_sensitive"></param>
		/// <param name="matchProcessor"></param>
		/// <returns></returns>
		public static string replace( string content, string regexp, string groupName, bool case_sensitive, IMatchProcessor matchProcessor) 
		{
			return InnerReplace(case_sensitive, content, groupName, matchProcessor, regexp);
		}
		/// <summary>
		/// 替换模式表示式中的group 编号.
		/// </summary>
		/// <param name="content"></param>
		/// <param name="regexp"></param>
		/// <param name="group">group 编号</param>
		/// <param name="case_sensitive"></param>
		/// <param name="matchProcessor"></param>
		/// <returns></returns>
		public static string replace( String content, String regexp, int group, bool case_sensitive, IMatchProcessor matchProcessor) 
		{
			return InnerReplace(case_sensitive, content, group, matchProcessor, regexp);
		}
		
		/// <summary>
		/// Walks the matches left to right, copying the text between chosen groups and appending
		/// processed group text. For example, "&lt;script&gt;" with pattern "&lt;(script)", group 1
		/// and a replacer giving "script_js": the capture is at index 1 with length 6, so "&lt;" is
		/// copied, "script_js" is appended, startPos becomes 7, and the trailing "&gt;" is copied,
		/// giving "&lt;script_js&gt;".
		/// </summary>
		private static string InnerReplace( bool case_sensitive, string content, Object group, IMatchProcessor matchProcessor, string regexp) 
		{
			StringBuilder sb = new StringBuilder();
			MatchCollection mc = Regex.Matches(content, regexp, getCaseSensitiveOption(case_sensitive));
			int startPos = 0;
			bool isFirstSeg = true;
			for ( int i = 0; i < mc.Count; i++) 
			{
				Match m = mc[i];
				// Takes the group's first capture. A group that did not take part in a match has
				// no captures, so that match is skipped; GetMatchGroup returning null throws
				// here.
				Group matchGroup = GetMatchGroup(m,group);
				if ( matchGroup.Captures.Count == 0) continue;
				Capture cap = matchGroup.Captures[0];
				int group_index = cap.Index;
				string newObj;
				// The first rewritten group copies everything from position 0. Later groups copy
				// only from the end of the previous group, so the text between groups is kept
				// once.
				if ( isFirstSeg) 
				{
					if ( group_index > 0)
						sb.Append( content.Substring(0,group_index));
					isFirstSeg = false;
				}
				
				else
					sb.Append( content.Substring(startPos,group_index - startPos));
				newObj = cap.Value;
				startPos=group_index + cap.Length;
				// With no processor the captured text is written back unchanged. An
				// IMatchProcessor2 also receives the whole Match, so it can use other groups.
				if ( matchProcessor != null) 
				{
					if ( matchProcessor is IMatchProcessor2) 
						newObj = ((IMatchProcessor2)matchProcessor).process(newObj, m);
					else
						newObj = matchProcessor.process(newObj);
				}
				sb.Append( newObj);
				
			}
			// Copies whatever follows the last rewritten group. When no group was rewritten,
			// startPos is 0 and the whole content is returned.
			if ( startPos < content.Length) 
			{
				sb.Append( content.Substring(startPos));
			}
			return sb.ToString();
		}

	
		/// <summary>
		/// Only int or string indexes are accepted. Any other type yields null.
		/// </summary>
		private static Group GetMatchGroup(System.Text.RegularExpressions.Match match, object groupIdx) 
		{
			if ( groupIdx is int) return match.Groups[(int) groupIdx];
		
			if ( groupIdx is string) return match.Groups[(string) groupIdx];
			return null;
		}

	
	}
}
