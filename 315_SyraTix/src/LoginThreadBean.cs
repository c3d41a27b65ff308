/*
 * Holds one user's login data (ids, login count, device identifiers) and the flags for counting
 * logins and single login.
 */
namespace SyraTix
{
    public class LoginThreadBean
    {
        public int userId;
        public int LoginCount;
        public bool increaseLoginCount;//true-增加；false-不增加
        public bool enableSingleLogin;
        public string devideid;
        public string userName;
        public string serialnumber;//设备唯一号
    }
}
