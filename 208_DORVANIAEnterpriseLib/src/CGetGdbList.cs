/*
 * Holds a data server name together with a login name and a password as plain strings, each with
 * get/set accessors and no checks.
 */
namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// Has no constructor, so all three strings stay null until set.
    /// </summary>
    public class CGetGdbList
    {
        //数据库服务名
        private string gdbSvrName;

        public string GdbSvrName
        {
            get { return gdbSvrName; }
            set { gdbSvrName = value; }
        }
        //数据服务器登陆名
        private string gdbSvrUser;

        public string GdbSvrUser
        {
            get { return gdbSvrUser; }
            set { gdbSvrUser = value; }
        }
        //数据服务器登陆密码
        private string gdbSvrPwds;

        public string GdbSvrPwds
        {
            get { return gdbSvrPwds; }
            set { gdbSvrPwds = value; }
        }
    }
}
