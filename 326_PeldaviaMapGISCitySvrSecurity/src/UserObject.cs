/*
 * Returned by both login operations, it combines the outcome and token with the user's profile,
 * configuration, data tree, menu tree and powers. It has no constructor, so success starts false,
 * regionPower starts at 0 and every reference member starts null.
 */
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization;
using System.Xml.XPath;

namespace Peldavia.MapGISCitySvr.Security
{
    [DataContract]
    public class UserObject
    {
        [DataMember(Order=1)]
        public bool success{get; set;}

        [DataMember(Order=2)]
        public string msg { get; set; }

        [DataMember(Order=3)]
        public string token { get; set; }

        [DataMember(Order=4)]
        public UserInfo userInfo{ get; set; }

        /// <summary>
        /// InitConfig getters read the shared configuration document while this object is being
        /// serialized.
        /// </summary>
        [DataMember(Order=5)]
        public InitConfig configInit { get; set; }

        [DataMember(Order = 6)]
        public List<DataNode> dataList { get; set; }

        [DataMember(Order = 7)]
        public List<MenuNode> menuList { get; set; }

        [DataMember(Order = 8)]
        public List<string> functionPower { get; set; }

        /// <summary>
        /// The only numeric member; it stays 0 unless the login code sets it.
        /// </summary>
        [DataMember(Order = 9)]
        public double regionPower { get; set; }
    }
}
