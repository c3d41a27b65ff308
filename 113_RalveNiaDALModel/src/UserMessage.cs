/*
 * One message between users: an int id, sender, receiver, text, source and time, plus string flags
 * for read state, message type, and deletion on each side.
 */
using System.Runtime.Serialization;
namespace RalveNia.DAL.Model
{
    [DataContract]
    public class UserMessage
    {
        /// <summary>
        /// ID -1 marks a message not yet numbered; ZT and both deletion flags start at "0", which
        /// for the deletion flags means neither side has deleted it.
        /// </summary>
        public UserMessage()
        {
            this.ID = -1;
            this.SEND = "";
            this.RECEIVE = "";
            this.MESSAGE = "";
            this.COMEFROM = "";
            this.COMETIME = "";
            // MSGTYPE starts empty, so it matches none of the "0", "1" or "2" codes listed below
            // until set.
            this.ZT = "0";
            this.MSGTYPE = "";
            this.SENDHIS = "0";
            this.RECEIVEHIS = "0";
        }
        [DataMember(Order = 1)]
        public int ID { get; set; }
        [DataMember(Order = 2)]
        public string SEND { get; set; }
        [DataMember(Order = 3)]
        public string RECEIVE { get; set; }
        [DataMember(Order = 4)]
        public string MESSAGE { get; set; }
        [DataMember(Order = 5)]
        public string COMEFROM { get; set; }
        [DataMember(Order = 6)]
        public string COMETIME { get; set; }
        //TXDENDMSG表ZT 0/1 已读取还是未读取
        [DataMember(Order = 7)]
        public string ZT { get; set; }
        //TXDENDMSG表 MSGTYPE 消息类型 “0”:项目ID“1”:纯文字“2”:具体项目位置
        [DataMember(Order = 8)]
        public string MSGTYPE { get; set; }
        //TXDENDMSG表 SENDHIS  “0”:未删除  “1”：发送本人已删除
        [DataMember(Order = 9)]
        public string SENDHIS { get; set; }
        //TXDENDMSG表  RECEIVEHIS
        //“0”:未删除  “1”：接受本人已删除
        [DataMember(Order = 10)]
        public string RECEIVEHIS { get; set; }
    }
}
