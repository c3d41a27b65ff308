using MapgisCity_BRITENIX_GL_Mobile;

namespace CitySvr_Biz_FenvoLor.Entity
{
    /// <summary>
    /// gcgl 下载待办
    /// </summary>
    public class EventAndLogItem : EventItem
    {
        //金额
        public string money { get; set; }

        //工程ID
        public string projectid { get; set; }

        //检查问题的责任单位
        public string CHECKEDDEPT { get; set; }
    }
}
