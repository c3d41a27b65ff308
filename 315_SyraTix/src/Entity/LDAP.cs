/*
 * Holds six public string fields with no defaults or behavior.
 */
namespace SyraTix.Entity
{
    public class LDAP
    {
        public string ip;
        public string port;
        public string userName;
        public string password;
        public string filters;
        public string userAttribute;
    }
}
