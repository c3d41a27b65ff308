using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.CityServer_ProjectConstruction
{
    /// <summary>
    /// 办结项目
    /// </summary>
    [DataContract]
    public class doneProject
    {
        /// <summary>
        /// 唯一编码
        /// </summary>
        [DataMember(Order = 1)]
        public int id { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        [DataMember(Order = 2)]
        public string username { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        [DataMember(Order = 3)]
        public string password { get; set; }

        /// <summary>
        /// 联系邮箱
        /// </summary>
        [DataMember(Order = 4)]
        public string email { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        [DataMember(Order = 5)]
        public string phone { get; set; }
    }
}
