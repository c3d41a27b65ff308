/*
 * Opens the file-selection dialogs by filling a CommonToolsOption and passing it to
 * SysDialog.ExecCommonTool. Both methods use a modal dialog, the same window attributes and a
 * selectedPath query parameter, and they differ only in single versus multiple selection.
 * keepRtnValueID is the ID of the control that should keep the returned value, and IsSubmit
 * decides whether the form is submitted after the dialog closes.
 */
using System.Collections;
using System.Web.UI;
namespace MelveTec.UI.Framework
{
	public class CommonTools
	{

		public static void OpenSelectFileDialog(Page page, Control c, string selectPath,string keepRtnValueID,bool IsSubmit)
		{

			// A null page or control makes the call do nothing.
			if(page!=null && c!=null)
			{
				CommonToolsOption option = new CommonToolsOption(page,c,ToolsType.SelectFile);
				option._WindowModal = WindowModal.showModalDialog;
				option.ReturnKeeperID = keepRtnValueID;
				option.SubmitAfterClose = IsSubmit;
				option.WinAtt = "dialogWidth:40;dialogHeight=40";
				Hashtable hash = new Hashtable();
				hash.Add("selectedPath",selectPath);
				option.QueryParameter = hash;
				SysDialog.ExecCommonTool(option);
			}
		}



		public static void OpenSelectMultiFileDialog(Page page, Control c, string selectPath,string keepRtnValueID,bool IsSubmit)
		{

			if(page!=null && c!=null)
			{
				CommonToolsOption option = new CommonToolsOption(page,c,ToolsType.SelectMultiFile);
				option._WindowModal = WindowModal.showModalDialog;
				option.ReturnKeeperID = keepRtnValueID;
				option.SubmitAfterClose = IsSubmit;
				option.WinAtt = "dialogWidth:40;dialogHeight=40";
				Hashtable hash = new Hashtable();
				hash.Add("selectedPath",selectPath);
				option.QueryParameter = hash;
				SysDialog.ExecCommonTool(option);
			}
        }
    }
}
