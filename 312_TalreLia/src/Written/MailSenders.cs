using System;
using System.Linq;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TalreLia.SOLDANIAMailService;
using TalreLia.ZSXLSMSService;

namespace TalreLia.Code
{
    // The senders that MailContext makes for these project names and no part holds. SOLDANIA sends through its mail
    // service (SOLDANIAMailService, the web service whose reference this part holds and whose AddSendNoteLong 306's
    // MailManage calls for each number); the others through the operations of the SMS web service SMSSoap that
    // MailForBELLELOR's Post leaves: Send for a project that sends the text alone (type 1), SendCustom for one that
    // sends it with the users' names (type 2). Each project's conf/TalreLia/<project>.xml names its service's address
    // (SmsServiceUrl).
    public class MailForSOLDANIA : MailSuper
    {
        /// <summary>Each number once, through AddSendNoteLong (0 is sent): the counts of those sent and not.</summary>
        public override Rnt SendMail(string MailContent, string PhoneNumbers)
        {
            Rnt rnt = new Rnt();
            try
            {
                int success = 0;
                int fails = 0;
                foreach (string phone in PhoneNumbers.Split(',').Distinct())
                {
                    if (AddSendNoteLong(phone, MailContent, 1, "") == 0)
                        success++;
                    else
                        fails++;
                }
                rnt.IsSuccess = true;
                rnt.Msg = "提交成功：" + success + "条，失败：" + fails + "条";
            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }
            return rnt;
        }

        public override Rnt SendMailWithUserName(string MailContent, string PhoneNumbers, string UserNames)
        {
            throw new NotSupportedException();
        }

        /// <summary>One message to one number through the mail service: 0 when it is taken.</summary>
        public int AddSendNoteLong(string Mobile, string Message, int Type, string Ext)
        {
            MailService service = new MailService();
            service.Url = ZsxlSms.Url("SOLDANIA");
            return service.AddSendNoteLong(Mobile, Message, Type, Ext);
        }

        // 306's MailManage sends and reads through these too, in two forms: the plain ones for its "in" messages, the _Ex
        // ones otherwise. No file names a second service, so both reach the one mail service of conf/TalreLia/SOLDANIA.xml.
        public int AddSendNoteLong_Ex(string Mobile, string Message, int Type, string Ext)
        {
            return AddSendNoteLong(Mobile, Message, Type, Ext);
        }

        /// <summary>A page of the messages sent (the service's GetSendNote): ID, Mobile, Message, SendTime, Status, CodeType, SendBetch.</summary>
        public System.Data.DataSet GetSendNote(int PageSize, int PageIndex, string Mobile, string BDate, string EDate, int Status, int Type)
        {
            MailService service = new MailService();
            service.Url = ZsxlSms.Url("SOLDANIA");
            return service.GetSendNote(PageSize, PageIndex, Mobile, BDate, EDate, Status, Type);
        }

        public System.Data.DataSet GetSendNote_Ex(int PageSize, int PageIndex, string Mobile, string BDate, string EDate, int Status, int Type)
        {
            return GetSendNote(PageSize, PageIndex, Mobile, BDate, EDate, Status, Type);
        }

        /// <summary>The number of the messages sent that the conditions select (the service's GetSendNoteCount).</summary>
        public int GetSendNoteCount_Ex(string Mobile, string BDate, string EDate, int Status, int Type)
        {
            MailService service = new MailService();
            service.Url = ZsxlSms.Url("SOLDANIA");
            return service.GetSendNoteCount(Mobile, BDate, EDate, Status, Type);
        }
    }

    public class MailForSYGS : MailSuper
    {
        public override Rnt SendMail(string MailContent, string PhoneNumbers)
        {
            throw new NotSupportedException();
        }

        public override Rnt SendMailWithUserName(string MailContent, string PhoneNumbers, string UserNames)
        {
            return ZsxlSms.Send("SYGS", client => client.SendCustom(PhoneNumbers, MailContent, UserNames));
        }
    }

    public class MailForSZGS : MailSuper
    {
        public override Rnt SendMail(string MailContent, string PhoneNumbers)
        {
            throw new NotSupportedException();
        }

        public override Rnt SendMailWithUserName(string MailContent, string PhoneNumbers, string UserNames)
        {
            return ZsxlSms.Send("SZGS", client => client.SendCustom(PhoneNumbers, MailContent, UserNames));
        }
    }

    public class MailForEVLENOR : MailSuper
    {
        public override Rnt SendMail(string MailContent, string PhoneNumbers)
        {
            return ZsxlSms.Send("EVLENOR", client => client.Send(PhoneNumbers, MailContent));
        }

        public override Rnt SendMailWithUserName(string MailContent, string PhoneNumbers, string UserNames)
        {
            throw new NotSupportedException();
        }
    }

    public class MailForYCGS : MailSuper
    {
        public override Rnt SendMail(string MailContent, string PhoneNumbers)
        {
            return ZsxlSms.Send("YCGS", client => client.Send(PhoneNumbers, MailContent));
        }

        public override Rnt SendMailWithUserName(string MailContent, string PhoneNumbers, string UserNames)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>A project's SMS web service: its address, and one call whose answer is taken as MailForBELLELOR takes
    /// Post's (only "提交成功" is success, any other answer is the message).</summary>
    internal static class ZsxlSms
    {
        public static string Url(string project)
        {
            return AdditionalFunction.GetInfoItem(EnvironmentTool.ConfCenterCityInterface + "\\conf\\TalreLia\\" + project + ".xml", "SmsServiceUrl");
        }

        public static Rnt Send(string project, Func<SMSSoapClient, string> call)
        {
            Rnt rnt = new Rnt();
            BasicHttpBinding httpBinding = new BasicHttpBinding();
            httpBinding.MaxReceivedMessageSize = int.MaxValue;
            SMSSoapClient smsClient = new SMSSoapClient(httpBinding, new EndpointAddress(Url(project)));
            string state = call(smsClient);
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
    }
}
