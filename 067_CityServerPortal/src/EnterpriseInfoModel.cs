/*
 * Flat record of one enterprise's registration, contact and verification details, passed around as
 * public fields with no behaviour. Times such as verfiyTime and RegisterTime are kept as strings,
 * not DateTime, so any parsing falls to the caller. isPass is an int rather than a bool, with
 * noPassreason alongside it.
 */
namespace CityServer.Portal
{
    public class EnterpriseInfoModel
    {
        public int ID;
        public int verfiyOID;
        public string verfiyMan;
        public string verfiyTime;
        public string EnterpriseFullName;
        public string EnterpriseShortName;
        public string EnterpriseNo;
        public string RegisterAuthority;
        public string RegisterTime;
        public string RegisterAddress;
        public string LegalPerson;
        public string BussinessLicenssNo;
        public string FilePath;
        public string ContactName;
        public string ContactTel;
        public string ContactAddress;
        public int isPass;
        public string noPassreason;

        /// <summary>
        /// Sets every string field to "" and every int to 0, so a freshly built instance never
        /// exposes null text to code that reads or formats it before filling it.
        /// </summary>
        public EnterpriseInfoModel()
        {
            ID = 0;
            verfiyMan = "";
            verfiyTime = "";
            isPass = 0;

            EnterpriseFullName = "";
            EnterpriseShortName = "";
            EnterpriseNo = "";
            RegisterAuthority = "";
            RegisterTime = "";
            RegisterAddress = "";
            LegalPerson = "";
            BussinessLicenssNo = "";
            FilePath = "";
            ContactName = "";
            ContactAddress = "";
            ContactTel = "";
            noPassreason = "";
            verfiyOID = 0;
        }
    }
}
