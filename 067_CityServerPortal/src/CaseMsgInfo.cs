/*
 * Holds only public string fields for a case message, none initialised, so each stays null until
 * assigned.
 */
namespace CityServer.Portal
{
    public class CaseMsgInfo
    {
        public string caseNo;
        public string caseType;
        public string doMan;
        public string dispactMan;
        public string dispactTime;
        public string loginName;

        public string url;
        public string wxId;
    }
}
