namespace CitySvr_Biz_FenvoLor.Util
{
    using System.Collections.Generic;
    using MapgisCity_WorkFlowForm.Code.Entity.GD;

    /// <summary>
    /// The form helpers ProjectManage and ReportManage call (no file held them), on 232's form configuration
    /// and 300's project files.
    /// </summary>
    public static class Utils
    {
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

        /// <summary>
        /// The flow a table's report starts: the flow of the form configuration that names the table (232's
        /// `Conf/MapgisCity_WorkFlowForm/<flow>_<step>.txt`, GetGDFormByFlowStep, its "TableName"; the project's own
        /// `<项目名称>/表单配置/` first, as 232 reads them); err when no form names it.
        /// </summary>
        public static string getFlowNameByTablename(string tableName, out string err)
        {
            err = "";
            string dir = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.ConfCenterCityInterface + "Conf\\MapgisCity_WorkFlowForm\\";
            string project = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("项目名称");
            foreach (string folder in new[] { string.IsNullOrEmpty(project) ? null : dir + project + "\\表单配置\\", dir })
            {
                if (folder == null || !System.IO.Directory.Exists(folder))
                    continue;
                string[] files = System.IO.Directory.GetFiles(folder, "*_*.txt");
                System.Array.Sort(files, System.StringComparer.Ordinal);
                foreach (string file in files)
                {
                    string table = System.Text.RegularExpressions.Regex.Match(System.IO.File.ReadAllText(file), @"""TableName"" {0,}: {0,}""(.*?)""").Groups[1].Value.Trim();
                    string name = file.Substring(file.LastIndexOfAny(new[] { '/', '\\' }) + 1);
                    name = name.Substring(0, name.Length - 4);
                    if (string.Equals(table, tableName, System.StringComparison.OrdinalIgnoreCase))
                        return name.Substring(0, name.LastIndexOf('_'));
                }
            }
            err = "未找到业务表<" + tableName + ">对应的流程表单配置";
            return "";
        }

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
