/*
 * Declares the WCF web contract for creating a plan case and dispatching plans, both as
 * query-string GET operations that carry the shared interceptor flags.
 */
using Robot;
using CityServer.Lawer;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Web;
using VelroMex.Code.Entity.PatrolPlan;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace VelroMex.Code.Common
{
    [ServiceContract(Namespace = "http://www.gisvendor.example/mobilebusiness")]
    public interface IPatrolPlanREST
    {
        [OperationContract()]
        [Description("创建计划案件")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultData<TreeNode> CreatePlanCase(int userID, string planCaseName, string planid, string selectdefault);

        /// <summary>
        /// All fourteen arguments are strings, including the times, the count and the ID lists, so
        /// any parsing and validation is left to the implementation.
        /// </summary>
        [OperationContract()]
        [Description("派发计划")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultWithoutData DispatchPlan(string userID, string trueName, string caseno, string taskname, string planIds, string chkPlan,
        string undertakemanid, string undertakeman,
            System.String begintime, System.String endtime, System.String desc, string count, string cid, string weekend);
    }
}
