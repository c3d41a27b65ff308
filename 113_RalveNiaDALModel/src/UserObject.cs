/*
 * A response with a success flag, message, token, the user's UserInfo, and lists of DataNode and
 * MenuNode.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace RalveNia.DAL.Model
{
    [DataContract]
    public class UserObject
    {
        [DataMember(Order = 1)]
        public bool success { get; set; }

        [DataMember(Order = 2)]
        public string msg { get; set; }

        [DataMember(Order = 3)]
        public string token { get; set; }

        [DataMember(Order = 4)]
        public UserInfo userInfo { get; set; }
        /// <summary>
        /// Order skips 5; neither list has an initializer, so both stay null unless assigned.
        /// </summary>
        [DataMember(Order = 6)]
        public List<DataNode> dataList { get; set; }
        [DataMember(Order = 7)]
        public List<MenuNode> menuList { get; set; }
    }
}
