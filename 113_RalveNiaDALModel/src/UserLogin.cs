/*
 * Carries a user name and password as two strings, in that serialized order.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    [DataContract]
    public class UserLogin
    {
        [DataMember(Order = 1)]
        public string UserName { get; set; }
        [DataMember(Order = 2)]
        public string Password { get; set; }
    }
}
