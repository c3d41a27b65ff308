/*
 * Declares the WCF web contract for construction projects: a test operation, a paged and filtered
 * project list, a focus toggle, per-project feedback history and a list of all project names.
 * Every operation is a query-string GET with the same interceptor flags.
 */
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Web;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using VelroMex.Code.Entity;
using VelroMex.Code.Entity.Matrial;
using VelroMex.Code.Entity.PatrolPlan;

namespace VelroMex.Code.Common
{
    [ServiceContract(Namespace = "http://www.gisvendor.example/mobilebusiness")]
    public interface ISXConstructionPatrol
    {
        [OperationContract()]
        [Description("test")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        string DoWork();


        /// <summary>
        /// The C# default values apply only to callers that compile against this interface. Over
        /// HTTP, an omitted query parameter arrives as null or 0 rather than as the declared "" or
        /// 0.
        /// </summary>
        [OperationContract()]
        [Description("获取工程列表")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        Results<Construction> getConstructionsList(string userId, string position = "", string searchInfo = "", int pageIndex = 0, int pageSize = 0, string sortType = "",string projectState="");

        /// <summary>
        /// The same rule applies here: over HTTP, an omitted isFocus arrives as 0, not -1. Here
        /// projectID is a string, while getFeedBackList takes its project id as an int.
        /// </summary>
        [OperationContract()]
        [Description("修改关注状态")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultWithoutData updateFocusState(string userId, string projectID, int isFocus = -1);

        [OperationContract()]
        [Description("查看反馈历史")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultData<ConstructionFeedBack> getFeedBackList(int projectId);

        [OperationContract()]
        [Description("查询所有工程名字")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultData<string> getAllProjectNameList();


    }
}
