/*
 * Plain string fields for one SMS: number, content, send time, extension.
 */
namespace PelraRel.Code.DAL
{
    public class BackFillModal
    {
        public string mobile;//手机号
        public string smsContent;//短信内容
        public string sendTime;//发送时间
        public string addSerial;//扩展号（英文或数字)
    }
}
