// Stand-in for the DevExpress ASP.NET controls (a commercial suite that no registry serves) that 197's message pages
// and designer files use: each a plain ASP.NET control under DevExpress' names, with the members those pages call.
// Markup writes them as the ASP.NET controls they stand on (ASPxGridView's columns are a GridView's).
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
}

namespace DevExpress.Web.ASPxEditors
{
    public class ASPxLabel : Label { }

    public class ASPxButton : Button { }

    public class ASPxImage : Image { }

    /// <summary>A text box of several lines.</summary>
    public class ASPxMemo : TextBox
    {
        public ASPxMemo()
        {
            TextMode = TextBoxMode.MultiLine;
        }
    }
}

namespace DevExpress.Web.ASPxTabControl
{
    /// <summary>The pages of a tab control, shown one after the other in a panel.</summary>
    public class ASPxPageControl : Panel { }
}

namespace DevExpress.Web.ASPxGridView
{
    public enum GridViewRowType { Data, Header, Footer, Pager, EmptyDataRow }

    public class ASPxGridViewTableRowEventArgs : EventArgs
    {
        public ASPxGridViewTableRowEventArgs(GridViewRowType rowType, int visibleIndex)
        {
            RowType = rowType;
            VisibleIndex = visibleIndex;
        }

        public GridViewRowType RowType { get; private set; }

        public int VisibleIndex { get; private set; }
    }

    public delegate void ASPxGridViewTableRowEventHandler(object sender, ASPxGridViewTableRowEventArgs e);

    /// <summary>
    /// A grid on ASP.NET's GridView: the rows of its data source, its key field kept across post backs; a row's values are
    /// the bound items' (the key field's alone after a post back); HtmlRowCreated is raised for each data row as it is bound.
    /// </summary>
    public class ASPxGridView : GridView
    {
        private IList bound;
        private readonly System.Collections.Generic.Dictionary<int, GridViewRow> created = new System.Collections.Generic.Dictionary<int, GridViewRow>();

        public event ASPxGridViewTableRowEventHandler HtmlRowCreated;

        public string KeyFieldName
        {
            get { return DataKeyNames != null && DataKeyNames.Length > 0 ? DataKeyNames[0] : null; }
            set { DataKeyNames = new[] { value }; }
        }

        /// <summary>Whether the request is the grid's own callback.</summary>
        public bool IsCallback
        {
            get { return Page != null && Page.IsCallback; }
        }

        public int VisibleRowCount
        {
            get { return Rows.Count; }
        }

        protected override void PerformDataBinding(IEnumerable data)
        {
            bound = null;
            if (data != null)
            {
                ArrayList all = new ArrayList();
                foreach (object item in data) all.Add(item);
                int first = AllowPaging ? Math.Min(PageIndex * PageSize, all.Count) : 0;
                bound = all.GetRange(first, AllowPaging ? Math.Min(PageSize, all.Count - first) : all.Count);
            }
            base.PerformDataBinding(data);
        }

        public object GetRowValues(int visibleIndex, string fieldName)
        {
            if (bound != null && visibleIndex >= 0 && visibleIndex < bound.Count)
                return DataBinder.Eval(bound[visibleIndex], fieldName);
            if (fieldName == KeyFieldName && visibleIndex >= 0 && visibleIndex < DataKeys.Count)
                return DataKeys[visibleIndex].Value;
            return null;
        }

        public Control FindRowCellTemplateControl(int visibleIndex, GridViewDataColumn column, string id)
        {
            GridViewRow row;
            if (visibleIndex >= 0 && visibleIndex < Rows.Count) row = Rows[visibleIndex];
            else created.TryGetValue(visibleIndex, out row);
            return row == null ? null : row.FindControl(id);
        }

        protected override void OnRowCreated(GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow) created[e.Row.RowIndex] = e.Row;
            base.OnRowCreated(e);
        }

        protected override void OnRowDataBound(GridViewRowEventArgs e)
        {
            base.OnRowDataBound(e);
            if (e.Row.RowType == DataControlRowType.DataRow && HtmlRowCreated != null)
                HtmlRowCreated(this, new ASPxGridViewTableRowEventArgs(GridViewRowType.Data, e.Row.RowIndex));
        }

        protected override void OnPageIndexChanging(GridViewPageEventArgs e)
        {
            PageIndex = e.NewPageIndex;
            base.OnPageIndexChanging(e);
        }
    }

    /// <summary>A column of the grid.</summary>
    public class GridViewDataColumn : TemplateField { }
}
