namespace CitySvr_Biz_FenvoLor.Util
{
    using System.Collections.Generic;
    using System.Net;
    using System.ServiceModel.Web;
    using MapgisCity_WorkFlowForm.Code.Entity.GD;

    /// <summary>
    /// The form helpers ProjectManage and ReportManage call (no file held them). Those that stand on the
    /// forms' configuration (which table's flow a report starts, the update of a flow node's table,
    /// the attachments kept for a form), which no file holds, answer 501 (README.md, 099's row).
    /// </summary>
    public static class Utils
    {
        static WebFaultException Pending() => new WebFaultException(HttpStatusCode.NotImplemented);

        /// <summary>
        /// The value of the form's control of that name; empty when the form has none.
        /// </summary>
        public static string getAssignNameValue(List<GDControlBase> controls, string name)
        {
            if (controls != null)
                foreach (GDControlBase gdc in controls)
                    if (gdc.Name == name)
                        return gdc.Value ?? "";
            return "";
        }

        /// <summary>
        /// The form's controls without those of that name (a value the caller has written itself).
        /// </summary>
        public static List<GDControlBase> removeControls(List<GDControlBase> controls, string name)
        {
            if (controls != null)
                controls.RemoveAll(gdc => gdc.Name == name);
            return controls;
        }

        public static string getFlowNodeUpdateSql(string caseNo, string tableName, List<GDControlBase> controls) => throw Pending();

        public static string getFlowNameByTablename(string tableName, out string err) => throw Pending();

        public static List<GDControlBase> UpdateControls(List<GDControlBase> controls, string name, string ID, string flowName, string uid) => throw Pending();
    }
}
