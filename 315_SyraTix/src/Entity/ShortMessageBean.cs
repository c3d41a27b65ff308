/*
 * Carries one short message between users for serialization: the DataContract with DataMember
 * orders 1 to 9 fixes the order of the fields in the output, and since every property is marked,
 * all nine are sent.
 */
using System.Runtime.Serialization;

namespace SyraTix.Entity
{
    /// <summary>
    /// 短消息
    /// </summary>
    [DataContract]
    public class ShortMessageBean
    {
        /// <summary>
        /// The defaults mark unset values: -1 for SenderID, ReceiverID and SESSION_ID, 0 for
        /// Msg_State and empty strings for the text fields, so a fresh bean has no null strings.
        /// Msg_Time is kept as a string, not a DateTime.
        /// </summary>
        public ShortMessageBean()
        {
            Sender = "";
            Msg_Time = "";
            Msg_Detail = "";
            SenderID = -1;
            ReceiverID = -1;
            Receiver = "";
            Msg_State = 0;
            Msg_ID = "";
            SESSION_ID = -1;
        }
        /// <summary>
        /// 发送人
        /// </summary>
        [DataMember(Order = 1)]
        public string Sender { set; get; }
        /// <summary>
        /// 发送时间
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg_Time { set; get; }
        /// <summary>
        /// 短信内容
        /// </summary>
        [DataMember(Order = 3)]
        public string Msg_Detail { set; get; }
        /// <summary>
        /// 登录用户标识
        /// </summary>
        [DataMember(Order = 4)]
        public int SenderID { get; set; }
        /// <summary>
        /// 接受者标识
        /// </summary>
        [DataMember(Order = 5)]
        public int ReceiverID { get; set; }
        /// <summary>
        /// 接受者
        /// </summary>
        [DataMember(Order = 6)]
        public string Receiver { set; get; }
        /// <summary>
        /// 消息状态
        /// </summary>
        [DataMember(Order = 7)]
        public int Msg_State { set; get; }
        /// <summary>
        /// 消息ID
        /// </summary>
        [DataMember(Order = 8)]
        public string Msg_ID { set; get; }
        /// <summary>
        /// 会话ID
        /// </summary>
        [DataMember(Order = 9)]
        public int SESSION_ID { set; get; }
    }
}
