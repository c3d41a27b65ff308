/*
 * Plain field-only records for live streams. LiveInfo holds one zb_liveinfo record, and
 * ResultInfoData adds streamName and jid to the members it inherits from
 * CityServer.Lawer.ResultWithoutData.
 */
namespace VelroMex.Code.Entity.Live
{
    /// <summary>
    /// zb_liveinfo数据表操作
    /// </summary>
    public class LiveInfo
    {
        //开始、停止、预告
        public int id;
        public int userId;
        public string userName;
        public string userImg;
        public string streamName;
        public string startTime;
        public string stopTime;
        public string pos;
        public string preImgUrl;
        public int liveStatus;
        public string jid;
    }

    /// <summary>
    /// 添加信息接口返回值
    /// </summary>
    public class ResultInfoData : CityServer.Lawer.ResultWithoutData
    {
        public string streamName;
        public string jid;
    }
}
