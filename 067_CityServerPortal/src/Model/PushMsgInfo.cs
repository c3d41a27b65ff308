/*
 * One outgoing push record, defaulting to needing a push over 微信. The message JSON, receiver,
 * sender and source are set per message.
 */
namespace CityServer.Portal.Model
{
    /// <summary>
    /// 推送消息对象
    /// </summary>
    public class PushMsgInfo
    {
        public int isNeedPush = 1;
        public string pushPlatform = "微信";
        public string msgJson;
        public string url;
        public int senderUid;
        public int receiverUid;
        public string receiverId;
        public string msgSource;
        public int msgSourceId;
    }
}
