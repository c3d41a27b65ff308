/*
 * Group record whose five string fields, including groupID, all start as "" rather than null.
 */
namespace CityServer.Portal
{
    public class GroupsInfoModel
    {
        public string groupName;
        public string groupID;

        public string stationIP;
        public string stationPort;
        public string site;

        public GroupsInfoModel()
        {
            groupName = "";
            stationIP = "";
            stationPort = "";
            site = "";
            groupID = "";
        }
    }
}
