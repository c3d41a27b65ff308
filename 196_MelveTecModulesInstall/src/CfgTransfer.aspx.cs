/*
 * Lists the key/value items of DefaultConfig.Instance in an editable DataGrid and writes edited
 * values back. ShowGrid rebinds the grid from a freshly fetched item set. Each edit, cancel and
 * update handler changes EditItemIndex before calling ShowGrid, because the grid shows the new
 * mode only after a rebind.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ZalraVia.Configuration;
using MelveTec.Util.ControlHelpers;
using MelveTec.Util;

namespace MelveTec.Modules.Install
{
    public class CfgTransfer : LocalCfgPage
    {
        protected HtmlForm form1;
        protected DataGrid DgData;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ShowGrid();
            }
        }
        #region ===Grid===
        /// <summary>
        /// 显示Grid
        /// </summary>
        private void ShowGrid()
        {
            KeyValConfiguration kvc = DefaultConfig.Instance.GetItems();

            DgData.DataSource = kvc.ConvertToDataTable();

            DgData.DataBind();
        }

        /// <summary>
        /// 取消
        /// </summary>
        protected void DgData_CancelCommand(object source, DataGridCommandEventArgs e)
        {
            DgData.EditItemIndex = -1;
            ShowGrid();
        }
        /// <summary>
        /// 启动编辑
        /// </summary>
        protected void DgData_EditCommand(object source, DataGridCommandEventArgs e)
        {
            DgData.EditItemIndex = e.Item.ItemIndex;
            ShowGrid();
        }
        /// <summary>
        /// 更新
        /// </summary>
        protected void DgData_UpdateCommand(object source, DataGridCommandEventArgs e)
        {
            // Cell positions are fixed. Column 0 must hold a Label with ID LabelKey, and columns 1
            // and 2 must render a TextBox as their first control in edit mode, or these lines
            // throw.
            Label ldpk = e.Item.Cells[0].FindControl("LabelKey") as Label;
            TextBox texval = (TextBox)e.Item.Cells[1].Controls[0];
            TextBox texdesc = (TextBox)e.Item.Cells[2].Controls[0];

            string key = ldpk.Text;
            string val = texval.Text;
            string decs = texdesc.Text;

            DefaultConfig.Instance[key] = val;
            // Only the value is stored under the key. Save is called at once, so each update is
            // persisted on its own.
            DefaultConfig.Instance.Save();

            DgData.EditItemIndex = -1;
            
            ShowGrid();
        }
        #endregion

    }
}
