/*
 * Plain data holders: gongShui is one report row with a 时间 label and two counts that default to
 * empty and zero, and BackFillModal is one incoming SMS reply.
 */
namespace CityServer.ZenreNo.Model
{
    /// <summary>
    /// 基本信息
    /// </summary>
    public class gongShui
    {
        public string 时间;
        public int 总表;
        public int 一户一表;
        public gongShui()
        {
            时间 = "";
            总表 = 0;
            一户一表 = 0;
        }
    }
    public class BackFillModal
    {
        public string mobile;
        public string smsContent;
        public string sendTime;
        public string addSerial;
    }
}
