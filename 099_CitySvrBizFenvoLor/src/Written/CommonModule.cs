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
    }
}
