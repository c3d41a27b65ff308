/*
 * Completion-data read and update for a project, wrapped over MeterFinishMgr. Each call creates a
 * fresh MeterFinishMgr and copies its out status into a Results.
 */
using RalveNia.BLL.PRINOTO_MeterProject;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using ZaldeDex.Code.Entity;


namespace ZaldeDex.Code.Module
{
    public class ProjectFinishMgr
    {
        /// <summary>
        /// 执行修改操作
        /// </summary>
        /// <param name="info">完工信息</param>
        /// <returns></returns>
        public Results<int> UpdateProjectBoolInfo(CompletionData info)
        {
            Results<int> results = new Results<int>();
            string statusCode = "";
            string errMess = "";
            int count = new MeterFinishMgr().UpdateProjectBoolInfo(info, out statusCode, out errMess);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMess;
            // The update count becomes the single element of getMe.
            results.getMe.Add(count);
            return results;
        }
        /// <summary>
        /// 获取完工信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public Results<RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo.CompletionData> GetProjectBoolInfo(int projectID)
        {
            Results<CompletionData> results = new Results<CompletionData>();
            string statusCode = "";
            string errMess = "";
            CompletionData data = new MeterFinishMgr().GetProjectBoolInfo(projectID, out statusCode, out errMess);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMess;
            // A null record leaves getMe empty; otherwise it holds one CompletionData.
            if (data != null)
            {
                results.getMe.Add(data);
            }
            return results;
        }
    }
}
