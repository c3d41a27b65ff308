/*
 * Exposes live-video calls as a service: starting a user's stream with a stream name, a "lat,lon"
 * position and a preview image, stopping a user's stream, and listing the streams that are live
 * now. Each call builds a fresh Module.Live and returns its result unchanged, so this class keeps
 * no state between requests.
 */
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Web;
using System.Web.SessionState;
using VelroMex.Code.Entity.Live;
using Robot;
using CityServer.Lawer;
namespace VelroMex.Code.Common
{
    public class LiveREST : ILiveREST
    {
        /// <summary>
        /// 开始视频直播..
        /// </summary>
        /// <param name="position">位置,格式为"lat,lon",以","隔开</param>
        public ResultInfoData StartLive(int userId, string streamName, string position, string preImgUrl)
        {
            // This class does no checking of its own; position is passed on as the raw "lat,lon"
            // string.
            var model = new Module.Live();
            return model.StartLive(userId, streamName, position, preImgUrl);
        }

        /// <summary>
        /// 结束视频直播..
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public ResultWithoutData StopLive(int userId)
        {
            var model = new Module.Live();
            return model.StopLive(userId);
        }

        /// <summary>
        /// 获得正在视频直播的信息.
        /// </summary>
        /// <returns></returns>
        public ResultData<LiveInfo> GetIsLiveList()
        {
            var model = new Module.Live();
            return model.GetIsLiveList();
        }
    }
}
