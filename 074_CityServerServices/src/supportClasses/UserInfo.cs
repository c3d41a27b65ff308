namespace CityServer.Services
{
    /// <summary>
    /// 部组用户信息: a user of a department (FLOW_GROUPS of type 1) as getUserInfoByGroupName lists them.
    /// </summary>
    public class UserInfo
    {
        public int OID;
        public string loginName;
        public string fullName;
        public string phone;
        public string depart;
    }
}
