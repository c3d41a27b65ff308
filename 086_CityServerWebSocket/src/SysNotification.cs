/*
 * Carries one notification between the JSON endpoints and the notification table, and its public
 * fields are the names clients see. The full constructor fills content, type, sender and receiver
 * details, leaving msgId, isReaded and detailUrl to the row mapping in REST.
 */
namespace CityServer.WebSocket
{
    /// <summary>
    /// 系统通知
    /// </summary>
    public class SysNotification
    {
        public SysNotification() { }
        public SysNotification(string msgContent,string msgType,string sender,string senderName,string receiver,string sendTime,string senderHead)
        {
            this.msgContent = msgContent;
            this.msgType = msgType;
            this.sender = sender;
            this.senderName = senderName;
            this.receiver = receiver;
            this.sendTime = sendTime;
            this.senderHead = senderHead;
        }
        public string msgId;        //消息id
        public string msgContent;   //消息内容
        public string msgType;      //消息类型
        public string sender;       //消息发送人ID
        public string receiver;     //消息接收人
        public string sendTime;     //发送时间
        public string senderHead;   //发送人头像
        /// <summary>
        /// 0 means unread and 1 means read, matching the flag that GetUnreadNotice filters on and
        /// UpdateNoticeState sets.
        /// </summary>
        public int isReaded;        //是否已阅读
        /// <summary>
        /// Starts at 1, and no shown method assigns it.
        /// </summary>
        public int isExisted=1;       //是否存在
        public string senderName;   //发送人姓名
        public string detailUrl="";
    }
}
