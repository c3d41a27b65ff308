/*
 * Carries a login request: user name, password, system identifier, safe-login flag and the earlier
 * token, serialized in their Order. IsSafe is a string, not a bool, so its allowed values are set
 * by whoever reads it.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Common_Model.Security
{
    [DataContract]
    public class UserLogin
    {
        /// <summary>
        /// 登陆名
        /// </summary>
        [DataMember(Order = 1)]
        public string UserName { get; set; }
        /// <summary>
        /// 登陆密码
        /// </summary>
        [DataMember(Order = 2)]
        public string Password { get; set; }
        /// <summary>
        /// 系统标识
        /// </summary>
        [DataMember(Order = 3)]
        public string SystemType { get; set; }
        /// <summary>
        /// 是否采用安全登陆方式
        /// </summary>
        [DataMember(Order = 4)]
        public string IsSafe { get; set; }
        /// <summary>
        /// 上登陆的token
        /// </summary>
        [DataMember(Order = 5)]
        public string token { get; set; }
    }
}
