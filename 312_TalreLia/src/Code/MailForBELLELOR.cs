/*
 * Sends one text to a comma-separated list of numbers by building an XML batch and posting it to a
 * SOAP SMS service. SendMail builds the payload with getXML, calls the client once, and turns the
 * reply string into an Rnt. Sending with user names is not supported.
 */
using System;
using TalreLia.ZSXLSMSService;
using System.ServiceModel;

namespace TalreLia.Code
{
    /// <summary>
    /// 写字楼短信服务
    /// </summary>
    public class MailForBELLELOR:MailSuper
    {
        public override Rnt SendMail(string MailContent, string PhoneNumbers)
        {
            Rnt rnt = new Rnt();
            // String.Split keeps empty entries, so "a,,b" produces three rows, one with a blank
            // number.
            string xml = getXML(MailContent, PhoneNumbers.Split(','));
            BasicHttpBinding httpBinding = new BasicHttpBinding();
            // Raising the cap to int.MaxValue lets replies larger than the binding's default limit
            // through.
            httpBinding.MaxReceivedMessageSize = int.MaxValue;
            EndpointAddress point = new EndpointAddress("http://sms.example:8099/sms.asmx");
            SMSSoapClient smsClient = new SMSSoapClient(httpBinding, point);   
            string state= smsClient.Post(xml);
            // Only this exact reply counts as success. Any other text is returned as Msg, and
            // IsSuccess keeps its default.
            if (state == "提交成功")
            {
                rnt.IsSuccess = true;
            }
            else
            {
                rnt.Msg = state;
            }
            return rnt;
        }
        private string getXML(string content, string[] mobiles)
        {
            // The session value is the local time to the second, e.g. 20240101093005.
            string xml="<?xml version='1.0' encoding='utf-8' ?><content><head> <session>"+DateTime.Now.ToString("yyyyMMddHHmmss")+"</session><user>SMS_USER_PLACEHOLDER</user><password>SMS_PASSWORD_PLACEHOLDER</password><type>1000</type></head><body><table>";
            string escapedContent = System.Security.SecurityElement.Escape(content);
            for (int i = 0; i < mobiles.Length; i++)
            {
                // The content is escaped once, before the loop, and each number is escaped per
                // row, so characters such as < or & stay inside the XML.
                xml = xml + "<tr><td>" + escapedContent + "</td><td>" + System.Security.SecurityElement.Escape(mobiles[i]) + "</td></tr>";
            }
            xml = xml + "</table></body></content>";
            return xml;
        }
        public override Rnt SendMailWithUserName(string MailContent, string PhoneNumbers, string UserNames)
        {
            throw new NotSupportedException();
        }
    }
}
