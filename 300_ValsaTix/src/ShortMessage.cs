namespace ValsaTix
{
    /// <summary>
    /// A message between two users. Both the status and the type are held as strings.
    /// </summary>
    public class ShortMessage
    {
        /// <summary>
        /// ID starts at -1 rather than 0. COMEFROM is the only string left null.
        /// </summary>
        public ShortMessage()
        {
            this.ID = -1;
            this.SEND = "";
            this.RECEIVE = "";
            this.MESSAGE = "";            
            this.COMETIME = "";
            // The status is the string "0", not a number, so compare it as text.
            this.ZT = "0";
            this.MSGTYPE = "";
            this.SENDHIS = "";
            this.RECEIVEHIS = "";
        }
        /// <summary>
        /// 编号
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 发送人
        /// </summary>
        public string SEND { get; set; }
        /// <summary>
        /// 接受人
        /// </summary>
        public string RECEIVE { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string MESSAGE { get; set; }
        /// <summary>
        /// 所属系统
        /// </summary>
        public string COMEFROM { get; set; }
        /// <summary>
        /// 发送时间
        /// </summary>
        public string COMETIME { get; set; }
        /// <summary>
        /// 信息状态
        /// </summary>
        public string ZT { get; set; }
        /// <summary>
        /// 信息类型
        /// </summary>
        public string MSGTYPE { get; set; }
        /// <summary>
        /// 发送信息的查询
        /// </summary>
        public string SENDHIS { get; set; }
        /// <summary>
        /// 接受信息的查询
        /// </summary>
        public string RECEIVEHIS { get; set; }        
    }
}
