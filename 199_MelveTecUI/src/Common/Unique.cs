/*
 * Lazily creates one shared Unique on the first Instance read, and the private constructor blocks
 * any other construction.
 */
namespace MelveTec.UI.Common
{
	public class Unique
	{
		private Unique(){}

		private static Unique m_myself=null;  
		public static Unique Instance  
		{    
			get
			{      
				if(m_myself==null)      
				{        
					m_myself = new Unique();      
				}          
				return m_myself;    
			}
		}
	}
}
