/*
 * Field-only record for a site, with no constructor or logic.
 */
namespace CityServer.OMS
{
    public class SiteBean
    {
        public int id;
        public string name;
        public string path;
        public int gatewayPort;
        public string createTime;
        public string state;
        public string remark;
    }
}
