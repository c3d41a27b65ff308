/*
 * Describes one user returned in the list from the Find operation.
 */
using System.Runtime.Serialization;
namespace Peldavia.MapGISCitySvr.Security
{
    /// <summary>
    /// 用户信息
    /// </summary>
    [DataContract]
    public class UserInfoDf
    {
        /// <summary>
        /// Sets nothing, so every member stays null until assigned and serializes as nil.
        /// </summary>
        public UserInfoDf() { }

        /// <summary>
        /// 姓名
        /// </summary>
        [DataMember(Order = 1)]
        public string UserName { get; set; }

        /// <summary>
        /// 登陆名
        /// </summary>
        [DataMember(Order = 2)]
        public string LoginName { get; set; }

        /// <summary>
        /// 用户标识
        /// </summary>
        [DataMember(Order = 3)]
        public string UserId { get; set; }

        /// <summary>
        /// 子系统
        /// </summary>
        [DataMember(Order = 4)]
        public string SysType { get; set; }
    }
}
