using static RalveNia.DAL.SoldeNex.SoldeNexDb;

namespace RalveNia.DAL.SoldeNex
{
    /// <summary>
    /// The member of 158's MobileBussinessMgr that 220 calls and 158 does not hold.
    /// </summary>
    public partial class MobileBussinessMgr
    {
        /// <summary>
        /// 更新工程实体信息: saves the project's geometry (CIV_GCGL_PROJECT_GEOM, what GetProjectExtend
        /// reads), adding its row when it has none.
        /// </summary>
        public bool ReportProjectExtend(string projectId, string geometryStr, out string statusCode, out string errMsg)
        {
            if (string.IsNullOrWhiteSpace(projectId))
            {
                // As GetProjectExtend: "1210" means a missing projectId.
                statusCode = "1210";
                errMsg = "projectId传入值为null或者空字符串";
                return false;
            }
            int count = Execute("update CIV_GCGL_PROJECT_GEOM set Geometry = " + N("geometry") + " where PROJECTID = " + N("project"), out errMsg, P("geometry", geometryStr), P("project", projectId));
            if (count == 0)
                count = Execute("insert into CIV_GCGL_PROJECT_GEOM (PROJECTID, Geometry) values (" + N("project") + ", " + N("geometry") + ")", out errMsg, P("project", projectId), P("geometry", geometryStr));
            statusCode = count > 0 ? "0000" : "1004";
            return count > 0;
        }
    }
}
