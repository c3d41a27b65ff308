using System;

namespace TalreLia.Code
{
    // The senders that MailContext makes for these project names and no part holds. How each project sends
    // (its SMS service or database) is not in the files: each answers that it is not yet written.
    public class MailForSOLDANIA : MailSuper
    {
        public override Rnt SendMail(string MailContent, string PhoneNumbers)
        {
            throw new NotImplementedException("MailForSOLDANIA.SendMail is not yet written");
        }

        public override Rnt SendMailWithUserName(string MailContent, string PhoneNumbers, string UserNames)
        {
            throw new NotImplementedException("MailForSOLDANIA.SendMailWithUserName is not yet written");
        }
    }

    public class MailForSYGS : MailSuper
    {
        public override Rnt SendMail(string MailContent, string PhoneNumbers)
        {
            throw new NotImplementedException("MailForSYGS.SendMail is not yet written");
        }

        public override Rnt SendMailWithUserName(string MailContent, string PhoneNumbers, string UserNames)
        {
            throw new NotImplementedException("MailForSYGS.SendMailWithUserName is not yet written");
        }
    }

    public class MailForSZGS : MailSuper
    {
        public override Rnt SendMail(string MailContent, string PhoneNumbers)
        {
            throw new NotImplementedException("MailForSZGS.SendMail is not yet written");
        }

        public override Rnt SendMailWithUserName(string MailContent, string PhoneNumbers, string UserNames)
        {
            throw new NotImplementedException("MailForSZGS.SendMailWithUserName is not yet written");
        }
    }

    public class MailForEVLENOR : MailSuper
    {
        public override Rnt SendMail(string MailContent, string PhoneNumbers)
        {
            throw new NotImplementedException("MailForEVLENOR.SendMail is not yet written");
        }

        public override Rnt SendMailWithUserName(string MailContent, string PhoneNumbers, string UserNames)
        {
            throw new NotImplementedException("MailForEVLENOR.SendMailWithUserName is not yet written");
        }
    }

    public class MailForYCGS : MailSuper
    {
        public override Rnt SendMail(string MailContent, string PhoneNumbers)
        {
            throw new NotImplementedException("MailForYCGS.SendMail is not yet written");
        }

        public override Rnt SendMailWithUserName(string MailContent, string PhoneNumbers, string UserNames)
        {
            throw new NotImplementedException("MailForYCGS.SendMailWithUserName is not yet written");
        }
    }
}
