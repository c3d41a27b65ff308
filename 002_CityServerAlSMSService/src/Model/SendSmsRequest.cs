/*
 * Holds the four values placed as query parameters on an SMS SendSms request.
 */
namespace CityServer.AlSMSService.Model
{
    public class SendSmsRequest
    {

        public string PhoneNumbers { get; set; }

        public string SignName { get; set; }

        public string TemplateCode { get; set; }

        public string TemplateParam { get; set; }
    }
}
