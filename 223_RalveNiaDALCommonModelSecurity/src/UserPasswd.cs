/*
 * Carries a password change request: user id, user name, and the old and new passwords, serialized
 * in that Order.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Common_Model.Security
{
    [DataContract]
    public class UserPasswd
    {
        [DataMember(Order = 1)]
        public string UserID { get; set; }
        [DataMember(Order = 2)]
        public string UserName { get; set; }
        [DataMember(Order = 3)]
        public string OldPassWord { get; set; }
        [DataMember(Order = 4)]
        public string NewPassWord { get; set; }
    }
}
