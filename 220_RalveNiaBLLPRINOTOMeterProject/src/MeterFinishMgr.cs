/*
 * Reads and writes a project's completion data through a shared data-access object.
 * UpdateProjectBoolInfo forwards to UpdateCompletionData, and GetProjectBoolInfo returns the
 * CompletionData built for a project ID.
 */
using RalveNia.DAL.PRINOTO_IDAL;
using RalveNia.DAL.PelvoTo;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
namespace RalveNia.BLL.PRINOTO_MeterProject
{
    public class MeterFinishMgr
    {
        private static readonly IMeterProjectFinishMgr dal = DataAccess.CreateMeterFinishMgr();

        public int UpdateProjectBoolInfo(CompletionData info ,out string statusCode, out string errMsg)
        {
            return dal.UpdateCompletionData( info, out statusCode, out errMsg);
        }

        public CompletionData GetProjectBoolInfo(int projectID, out string statusCode, out string errMsg)
        {
            return dal.GetProjectBoolInfo(projectID, out statusCode, out errMsg);
        }
    }
}
