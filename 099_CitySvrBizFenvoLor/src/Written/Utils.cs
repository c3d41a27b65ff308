namespace CitySvr_Biz_FenvoLor.Util
{
    using System.Collections.Generic;
    using System.Net;
    using System.ServiceModel.Web;
    using MapgisCity_WorkFlowForm.Code.Entity.GD;

    /// <summary>
    /// The form helpers ProjectManage and ReportManage call (no file held them). Those that stand on the
    /// forms' configuration (which table's flow a report starts, the attachments kept for a form), which
    /// no file holds, answer 501 (README.md, 099's row).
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

        /// <summary>
        /// The update of a flow node's record (the table's row of the case) with the form's values, each control
        /// its column as 232's forms write them (files, "文件传输", left out; a name once); empty when nothing is
        /// left to set (the caller answers "请检查配置文件").
        /// </summary>
        public static string getFlowNodeUpdateSql(string caseNo, string tableName, List<GDControlBase> controls)
        {
            List<string> names = new List<string>(), sets = new List<string>();
            if (controls != null)
                foreach (GDControlBase gdc in controls)
                {
                    if (gdc.Type == "文件传输" || string.IsNullOrEmpty(gdc.Name) || names.Contains(gdc.Name))
                        continue;
                    names.Add(gdc.Name);
                    sets.Add("[" + gdc.Name.Replace("]", "]]") + "]='" + (gdc.Value ?? "").Replace("'", "''") + "'");
                }
            if (sets.Count == 0 || string.IsNullOrEmpty(tableName))
                return "";
            return "update [" + tableName.Replace("]", "]]") + "] set " + string.Join(",", sets) + " where [CASENO]='" + (caseNo ?? "").Replace("'", "''") + "'";
        }

        public static string getFlowNameByTablename(string tableName, out string err) => throw Pending();

        public static List<GDControlBase> UpdateControls(List<GDControlBase> controls, string name, string ID, string flowName, string uid) => throw Pending();
    }
}
