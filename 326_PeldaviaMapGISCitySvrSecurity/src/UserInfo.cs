/*
 * Describes the logged-in user inside UserObject.userInfo: department, unit code, login and true
 * name, coordinate, id, role and level. Every member is a string and starts empty, so none is null
 * after construction.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Security
{
    [DataContract]
    public class UserInfo
    {
        public UserInfo()
        {
            DepartCode = "";
            DepartName = "";
            OUCode="";
            LoginName = "";
            Coordinate = "";
            TrueName = "";
            UserID = "";
            Role = "";
            Level = "";
        }
        [DataMember(Order = 1)]
        public string DepartCode { set; get; }

        [DataMember(Order = 2)]
        public string DepartName { set; get; }

        [DataMember(Order = 3)]
        public string OUCode { set; get; }

        [DataMember(Order=4)]
        public string LoginName { set; get; }

        /// <summary>
        /// Kept as text; nothing here parses or checks its format.
        /// </summary>
        [DataMember(Order=5)]
        public string Coordinate { set; get; }

        [DataMember(Order=6)]
        public string TrueName { set; get; }

        [DataMember(Order = 7)]
        public string UserID { set; get; }

        /// <summary>
        /// Role and Level are plain strings; nothing in this type maps them to permissions.
        /// </summary>
        [DataMember(Order=8)]
        public string Role { set; get; }

        [DataMember(Order = 9)]
        public string Level { set; get; }
    }
}
