/*
 * Carries one message record as settable properties: sender, receiver with phone number, send
 * flag, feedback code and text, remark, CaseNO and URL. Unlike the other project records here,
 * ProjectID is a string, so matching it against their int ProjectID needs a conversion.
 */
namespace ValsaTix
{
    public class ProjectMessageInfo
    {
        public ProjectMessageInfo() { }
        public int ID { get; set; }
        public string ProjectID { get; set; }
        public string TYPE { get; set; }
        public string CONTENT { get; set; }
        public string SENDER { get; set; }
        public string SENDERID { get; set; }
        public string SENDERTIME { get; set; }
        public string RECEIVEMAN { get; set; }
        public string RECEIVEMANID { get; set; }
        public string RECEIVEPHONENUMBER { get; set; }
        public string FEEDBACK { get; set; }
        public string FEEDBACK_CODE { get; set; }
        public string ISSENDED { get; set; }
        public string REMARK { get; set; }
        public string CASENO { get; set; }
        public string URL { get; set; }
        /// <summary>
        /// 消息接收者类型
        /// </summary>
        public string MessageType { get; set; }
    }
}
