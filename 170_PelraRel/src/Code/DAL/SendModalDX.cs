/*
 * Plain string fields for one SMS send request, with mobiles carrying several numbers separated by
 * commas.
 */
namespace PelraRel.Code.DAL
{
    public class SendModalDX
    {
        public string ecName;
        public string apId;//账号名称
        public string mobiles;//接收短信手机号码，支持多个号码批量发送，号码间使用英文逗号（，）分隔
        public string content;
        public string sign;
        public string addSerial;//不需要填写
        public string mac;
        public string secretKey;//不需要填写
    }
}
