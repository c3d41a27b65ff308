using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RalveNia.DAL.Common_Model.Security
{
    /// <summary>
    /// Login or operation result. A default instance has success false and every reference member
    /// null, including the lists and userInfo.
    /// </summary>
    [DataContract]
    public class UserObject
    {
        /// <summary>
        /// 操作是否成功
        /// </summary>
        [DataMember(Order = 1)]
        public bool success { get; set; }
        /// <summary>
        /// 提示信息
        /// </summary>
        [DataMember(Order = 2)]
        public string msg { get; set; }
        /// <summary>
        /// 令牌
        /// </summary>
        [DataMember(Order = 3)]
        public string token { get; set; }
        /// <summary>
        /// 用户信息实体
        /// </summary>
        [DataMember(Order = 4)]
        public UserInfo userInfo { get; set; }
        /// <summary>
        /// 数据授权
        /// </summary>
        [DataMember(Order = 5)]
        public List<DataNode> dataList { get; set; }
        /// <summary>
        /// 菜单授权
        /// </summary>
        [DataMember(Order = 6)]
        public List<MenuNode> menuList { get; set; }

        /// <summary>
        /// 是否是首次登陆
        /// </summary>
        [DataMember(Order = 7)]
        public bool isNewLogin { get; set; }

        /// <summary>
        /// 返回的编号
        /// </summary>
        [DataMember(Order = 8)]
        public string resultCode { get; set; }

    }
}
