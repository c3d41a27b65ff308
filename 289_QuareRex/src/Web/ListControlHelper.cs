/*
 * Fills a DropDownList from a data source and preselects the item whose value matches a given
 * string or integer. Either constructor stores the control, source and an optional leading item.
 * Fill then binds the data, looks for a match and inserts the leading item at the top.
 */
using System;
using System.Collections;


namespace QuareRex.Web
{

	#region Admin GUI Support

	/// <summary>
	/// help fill and highlight drop down list
	/// </summary>
	public class ListControlHelper
	{
		protected System.Web.UI.WebControls.DropDownList listControl;
		
		private IEnumerable _dataSource;
		private String _selectedItemString = null;
		private int _selectedItemInteger = -1;
		
		/// <summary>
		/// Picks the match mode in Fill: -1 selects nothing, 0 matches _selectedItemString, 1
		/// matches _selectedItemInteger.
		/// </summary>
		private int valueType = -1;
		private String[] band = null;
		
		public ListControlHelper(System.Web.UI.WebControls.DropDownList ctrl, IEnumerable dataSource, String[] band, String selectedItemValue)
		{
			listControl = ctrl;
			_dataSource = dataSource;
			_selectedItemString = selectedItemValue;
			// A null or empty string leaves valueType at -1, so Fill selects nothing.
			if(_selectedItemString != null && _selectedItemString.Length >0)
				valueType = 0;
			this.band=band;
		}
		
		public ListControlHelper(System.Web.UI.WebControls.DropDownList ctrl, IEnumerable dataSource, String[] band, int selectedItemValue)
		{
			listControl = ctrl;
			_dataSource = dataSource;
			_selectedItemInteger = selectedItemValue;
			// Only positive values turn matching on, so 0 or -5 select nothing.
			if(_selectedItemInteger>0)
				valueType = 1;
			this.band=band;
		}	
		
		/// <summary>
		/// fill and highlight
		/// </summary>
		public void Fill()
		{
			listControl.DataSource = _dataSource;
			listControl.DataBind();

			String tmp;
			switch (valueType)
			{
				case 0:
					for (int i=0; i<listControl.Items.Count;i++)
					{
						tmp = listControl.Items[i].Value.Trim();
						// Both sides are trimmed, so " abc " matches an item value "abc".
						if(tmp.Equals(_selectedItemString.Trim()))
						{
							listControl.SelectedIndex = i;
							break;
						}
					}
					break;
				case 1:
					for (int i=0;i<listControl.Items.Count; i++)
					{
						tmp = listControl.Items[i].Value;
						// No trimming here: 7 matches only an item whose value is exactly "7".
						if(tmp.Equals(_selectedItemInteger.ToString()))
						{
							listControl.SelectedIndex = i;
							break;
						}
					}
					break;
			}

			// band[0] is the item value and band[1] its text. The item is added after DataBind,
			// which would otherwise replace it, and only when the array has exactly two entries.
			if(band!=null && band.Length == 2)
			{
				listControl.Items.Insert(0, new System.Web.UI.WebControls.ListItem(band[1],band[0]));
			}

		}



	}
	#endregion
}
