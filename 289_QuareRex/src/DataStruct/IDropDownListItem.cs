using System;

namespace QuareRex.DataStruct
{
	/// <summary>
	/// Summary description for IDropDownListItem.
	/// </summary>
	public interface IDropDownListItem
	{
		/// <summary>
		/// One value and one display text per dropdown entry.
		/// </summary>
		String getDropDownListItemValue();	
		String getDropDownListItemText();	
	}
}
