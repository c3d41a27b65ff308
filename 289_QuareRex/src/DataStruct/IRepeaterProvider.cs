using System;

namespace QuareRex.DataStruct
{
	/// <summary>
	/// Summary description for IRepeaterProvider.
	/// </summary>
	public interface IRepeaterProvider
	{
		
		/// <summary>
		/// method return the data list bind to the Repeater.
		/// TheDataList.Current must return an IDataRptSupport object.
		/// </summary>
		System.Collections.IEnumerable TheDataList
		{
			get;
		}
		
		
		/// <summary>
		/// method return the Repeater object.
		/// </summary>
		System.Web.UI.WebControls.Repeater TheRepeater
		{
			get;
		}		
		
		
		/// <summary>
		/// method return the 'Select Checkbox' Id.
		/// each item can only have one select checkbox.
		/// </summary>
		String SelectCheckBoxId
		{
			// The same id is used in every repeater item, so it names one checkbox per item rather
			// than one per page.
			get;
		}


		/// <summary>
		/// method return the 'Id of Label Id'.
		/// </summary>
		String IdOfLabelId
		{
			// Read-only like the other members; providers supply the values and callers cannot
			// change them.
			get;
		}


	}
}
