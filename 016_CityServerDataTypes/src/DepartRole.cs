using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    /// <summary>
    /// 当前编辑用户信息
    /// </summary>
    [DataContract(Namespace = "http://www.schemas.example/civ")]
    public class DepartRole
    {
        /// <summary>
        /// 用户对应的部门编号
        /// </summary>
        [DataMember(Order = 0)]
        public int OID { get; set; }
        /// <summary>
        /// 用户对应的部门名称
        /// </summary>
        [DataMember(Order = 1)]
        public string name { get; set; }
        /// <summary>
        /// 用户对应部门的编码
        /// </summary>
        [DataMember(Order = 2)]
        public string code { get; set; }
    }
}
