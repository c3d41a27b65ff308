using System;
using System.Data;
using Robot;
using CityServer.Lawer;
using MapgisCity_WorkFlowForm.Code.Entity.GD;

namespace CitySvr_Biz_FenvoLor.Module
{
    /// <summary>
    /// A case's form: the form of its source (232's form configuration, Conf\MapgisCity_WorkFlowForm\&lt;source&gt;.txt)
    /// with the values of the case's last record in the form's table, each control its column, as 232 reads a case's
    /// details (no file held it).
    /// </summary>
    public static partial class CommonModule
    {
        public static ResultData<GDFormBean> GetFromValueByCaseno(string CaseNo, string source)
        {
            ResultData<GDFormBean> result = MapgisCity_WorkFlowForm.Code.Module.SourceEventManager.GetGDFormBySource(source);
            if (result.ResultCode != 200)
                return result;
            GDFormBean form = result.DataList[0];
            result.DataList.Clear();
            try
            {
                string err;
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from [" + (form.TableName ?? "").Replace("]", "]]") + "] where [CASENO] = @caseNo order by [ID] desc", out err, new DbParam("caseNo", CaseNo ?? ""));
                if (dt == null || dt.Rows.Count == 0)
                    throw new Exception(string.IsNullOrEmpty(err) ? "案件不存在" : err);
                if (form.Groups != null)
                    foreach (var group in form.Groups)
                        if (group.Controls != null)
                            foreach (var control in group.Controls)
                                if (!string.IsNullOrEmpty(control.Name) && dt.Columns.Contains(control.Name))
                                    control.Value = Convert.ToString(dt.Rows[0][control.Name]);
                result.DataList.Add(form);
                result.Success();
            }
            catch (Exception ex)
            {
                result.Exception(ex);
            }
            return result;
        }

        /// <summary>
        /// The hand-over tree of a project's case step: 300's tree filtered by the project's units and people
        /// (its GetHandoverFilterTree, whose case carries the project; 131's, which the mobile client sends, does not).
        /// </summary>
        public static MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable GetHandoverTree(string projectID, MapgisCity_WorkFlow.Code.Entity.CaseInfo caseInfo)
        {
            if (caseInfo == null)
                return null;
            ValsaTix.CaseInfo info = new ValsaTix.CaseInfo();
            info.projectID = projectID;
            info.userID = caseInfo.userID;
            info.userTrueName = caseInfo.userTrueName;
            info.stepID = caseInfo.stepID;
            info.CaseNO = caseInfo.caseNo;
            info.flowID = caseInfo.flowID;
            info.activeID = caseInfo.activeID;
            info.activeName = caseInfo.activeName;
            info.nextActiveID = caseInfo.nextActiveID;
            info.direction = caseInfo.direction;
            info.caseName = caseInfo.caseName;
            return ValsaTix.FlowManageOper.GetHandOverTreeFilterByConditions(info);
        }
    }
}
