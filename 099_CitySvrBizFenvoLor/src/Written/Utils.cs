namespace CitySvr_Biz_FenvoLor.Util
{
    using System.Collections.Generic;
    using System.Net;
    using System.ServiceModel.Web;
    using MapgisCity_WorkFlowForm.Code.Entity.GD;

    /// <summary>
    /// The form helpers ProjectManage and ReportManage call (no file held them). Which table's flow a report
    /// starts stands on a configuration no file holds: it answers 501 (README.md, 099's row).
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

        /// <summary>
        /// A form's files (the control of that name, the paths sent, comma separated) kept as 300 keeps a project's
        /// attachments: rows of CIV_RENTELIN_PROJECT_FILEINFO of the project, their type the flow, by the user
        /// (FlowManageOper.UpdateAttachmentsInfo), the control's value their IDs, as 300's forms hold them
        /// (GetAttachmentsByIDs). A control without files stays as it is.
        /// </summary>
        public static List<GDControlBase> UpdateControls(List<GDControlBase> controls, string name, string ID, string flowName, string uid)
        {
            GDControlBase files = controls == null ? null : controls.Find(gdc => gdc.Name == name && !string.IsNullOrWhiteSpace(gdc.Value));
            if (files == null)
                return controls;
            string err, statusCode;
            string uploader = CityServer.Lawer.DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar("select top(1) 名称 from FLOW_USERS where 用户ID = @uid", out err, new Robot.DbParam("uid", CityServer.Lawer.DBTool.ToInt(uid))));
            List<ValsaTix.Attachment> infos = new List<ValsaTix.Attachment>();
            foreach (string path in files.Value.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
                infos.Add(new ValsaTix.Attachment { ProjectID = ID, FileType = flowName, FileName = System.IO.Path.GetFileName(path.Trim().Replace('\\', '/')), FilePath = path.Trim(), Uploader = uploader });
            string ids = new ValsaTix.FlowManageOper().UpdateAttachmentsInfo(infos, out statusCode, out err);
            if (!string.IsNullOrEmpty(statusCode))
                throw new System.Exception(err);
            files.Value = ids;
            return controls;
        }
    }
}
