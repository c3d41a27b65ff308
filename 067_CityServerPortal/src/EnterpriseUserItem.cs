/*
 * Describes one enterprise user as auto-properties, all given non-null defaults in the
 * constructor. UEnterpriseID is a string, not an int like UID, so comparisons against numeric ids
 * need a conversion.
 */
namespace CityServer.Portal
{
    public class EnterpriseUserItem
    {
        public EnterpriseUserItem()
        {
            UID = 0;
            UName = "";
            UCode = "";
            UPhone = "";
            UEmail = "";
            UDingding = "";
            UWeixin = "";
            UWeixinImg = "";
            IsManager = false;
            UEnterpriseID = "";
            UEnterpriseName = "";
            // Uses "-" rather than "" so a user with no recorded login shows a placeholder when
            // displayed directly; ULastLoginAlert starts false.
            ULastLoginTime = "-";
            ULastLoginAlert = false;
        }
        public int UID { get; set; }

        public string UName { get; set; }

        public string UCode { get; set; }
        public string UPhone { get; set; }

        public string UEmail { get; set; }

        public string UDingding { get; set; }

        public string UWeixin { get; set; }

        public string UWeixinImg { get; set; }

        public bool IsManager { get; set; }

        public string UEnterpriseID { get; set; }
        public string UEnterpriseName { get; set; }

        public string ULastLoginTime { get; set; }

        public bool ULastLoginAlert { get; set; }

    }
}
