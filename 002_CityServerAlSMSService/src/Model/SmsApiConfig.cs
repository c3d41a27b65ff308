/*
 * Holds the SMS credentials, signature and template loaded from the data dictionary, plus the
 * verification code payload that is serialized as an SMS template parameter.
 */
namespace CityServer.AlSMSService.Model
{
    public class SmsApiConfig
    {
        public string AccessKeySecret { get; set; }
        public string AccessKeyId { get; set; }
        public string SignName { get; set; }
        public string TemplateCode { get; set; }
    }

    public class SmsVerificationCode
    {
        public string code { get; set; }
        public int validityPeriod { get; set; }
    }
}
