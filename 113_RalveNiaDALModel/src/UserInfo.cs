/*
 * Describes a user's department code and name, login and true names, id, role and level, all as
 * strings; UserObject nests one of these.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
     [DataContract]
    public class UserInfo
    {
         /// <summary>
         /// Every string starts empty, so a fresh instance holds no nulls; UserID is text here,
         /// unlike the int UserID in UserContactInfo.
         /// </summary>
         public UserInfo()
         {
             this.DepartCode = "";
             this.DepartName = "";
             this.LoginName = "";
             this.TrueName = "";
             this.UserID = "";
             this.Role = "";
             this.Level = "";

         }
         /// <summary>
         /// Orders skip 3 and 5; only their relative order counts, so members serialize as
         /// DepartCode, DepartName, LoginName, TrueName, UserID, Role, Level.
         /// </summary>
         [DataMember(Order = 1)]
        public string DepartCode { get; set; }
        [DataMember(Order = 2)]
        public string DepartName { get; set; }
        [DataMember(Order = 4)]
        public string LoginName { get; set; }
        [DataMember(Order = 6)]
        public string TrueName { get; set; }
        [DataMember(Order = 7)]
        public string UserID { get; set; }
        [DataMember(Order = 8)]
        public string Role { get; set; }
        [DataMember(Order = 9)]
        public string Level { get; set; }
    }
}
