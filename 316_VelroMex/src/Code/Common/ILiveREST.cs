/*
 * Declares the REST contract for live streams. A user starts a stream with its name, position and
 * preview image URL and stops it by user ID, and clients read the list of streams currently live.
 */
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Web;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using VelroMex.Code.Entity.Live;
using VelroMex.Code.Module;

namespace VelroMex.Code.Common
{
    [ServiceContract(Namespace = "http://www.citysvr.example/mobilebusiness")]
    interface ILiveREST
    {
        /// <summary>
        /// StartLive returns ResultInfoData rather than the ResultWithoutData used by StopLive. All
        /// three operations are GETs, so their parameters come from the query string.
        /// </summary>
        [OperationContract]
        [Description("开始直播")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultInfoData StartLive(int userId, string streamName, string position, string preImgUrl);

        [OperationContract]
        [Description("结束直播")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultWithoutData StopLive(int userId);

        [OperationContract]
        [Description("正在直播的列表")]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.NotLoadGlobalVariables)]
        ResultData<LiveInfo> GetIsLiveList();
    }
}
