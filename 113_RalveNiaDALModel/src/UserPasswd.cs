/*
 * Carries a user's id and name with old and new password strings, serialized in that order.
 */
using System.Runtime.Serialization;
namespace RalveNia.DAL.Model
{
    [DataContract]
    public class UserPasswd
    {
        /// <summary>
        /// The attributes sit before the summary comments, which still attach to the properties; no
        /// equality or length check exists between the two passwords here.
        /// </summary>
        [DataMember(Order = 1)]
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserID { get; set; }
        [DataMember(Order = 2)]
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }
        [DataMember(Order = 3)]
        /// <summary>
        /// 老密码
        /// </summary>
        public string OldPassWord { get; set; }
        [DataMember(Order = 4)]
        /// <summary>
        /// 新密码
        /// </summary>
        public string NewPassWord { get; set; }

    }
}
