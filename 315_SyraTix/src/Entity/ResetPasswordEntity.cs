/*
 * Carries the three strings ChangePassword passes on to LoginOrOut.ChangePwd.
 */
namespace SyraTix.Entity
{
    public class ResetPasswordEntity
    {
        public string loginName;
        public string originalPwd;
        public string newPwd;
    }
}
