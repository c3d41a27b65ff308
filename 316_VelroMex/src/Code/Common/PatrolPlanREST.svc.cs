/*
 * Exposes patrol-plan calls as a service: one turns a plan and its chosen patrol points into a
 * named case returned as tree data, and the other dispatches plans as a task to a handler with a
 * time window, run count, cycle and weekend flag. Both calls create a new Module.PatrolPlan and
 * return its result unchanged, so no state is held between requests.
 */
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Web;
using System.Web.SessionState;
using VelroMex.Code.Entity.PatrolPlan;
using Robot;
using CityServer.Lawer;
namespace VelroMex.Code.Common
{
    public class PatrolPlanREST : IPatrolPlanREST
    {
        /// <summary>
        /// 巡检方案案件生成..
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="planCaseName">案件名称</param>
        /// <param name="planid">方案ID</param>
        /// <param name="selectdefault">选择的巡查点</param>
        /// <returns></returns>
        public ResultData<TreeNode> CreatePlanCase(int userID, string planCaseName, string planid, string selectdefault)
        {
            // The selected patrol points arrive as one string and are passed on unparsed.
            var model = new Module.PatrolPlan();
            return model.CreatePlanCase(userID, planCaseName, planid, selectdefault);
        }
        /// <summary>
        /// 执行方案.
        /// </summary>
        /// <param name="taskname">任务名称</param>
        /// <param name="planIds">方案ID</param>
        /// <param name="chkPlan">是否为调度</param>
        /// <param name="undertakemanid">处理人ID</param>
        /// <param name="undertakeman">处理人</param>
        /// <param name="begintime">计划起始时间</param>
        /// <param name="endtime">计划截止时间</param>
        /// <param name="desc">任务描述</param>
        /// <param name="count">方案次数</param>
        /// <param name="cid">实施周期</param>
        /// <param name="weekend">周天是否需要执行</param>
        /// <returns></returns>
        public ResultWithoutData DispatchPlan(string userID,string trueName, string caseno, string taskname, string planIds, string chkPlan,
            string undertakemanid, string undertakeman, string begintime, string endtime, string desc, string count, string cid, string weekend)
        {
            // Every argument arrives as a string, including times, counts and flags, and is
            // forwarded in the same order without conversion; userID and trueName come first even
            // though the XML docs do not list them.
            var moudle = new Module.PatrolPlan();
            return moudle.DispatchPlan(userID,trueName, caseno, taskname, planIds, chkPlan, undertakemanid, undertakeman, begintime, endtime, desc, count, cid, weekend);

        }
    }
}
