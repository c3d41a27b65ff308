/*
 * Describes one user's online status and profile. The default constructor fills every member and
 * marks the user offline. The two-argument constructor sets only LoginName and IP.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Security
{
    [DataContract]
    public class UserOnLineInfo
    {
        /// <summary>
        /// Every member starts empty except State, which starts as "不在线" ("not online"), so a user
        /// who is never updated reads as offline.
        /// </summary>
        public UserOnLineInfo()
        {
            LoginName = "";
            IP = "";
            State = "不在线";
            Name = "";
            Phone = "";
            Email = "";
            OU = "";
            Role = "";
            UserID = "";
            UnderSys = "";
            LastLoginTime = "";
            UserImge = "";
            
        }
        /// <summary>
        /// Leaves every member except LoginName and IP null, State included, unlike the default
        /// constructor.
        /// </summary>
        public UserOnLineInfo(string LoginName,string IP)
        {
            this.LoginName = LoginName;
            this.IP = IP;
        }
        [DataMember(Order = 1)]
        public string LoginName {  set; get;  }
        /// <summary>
        /// State is serialized at Order 2, ahead of IP at Order 3.
        /// </summary>
        [DataMember(Order = 2)]
        public string State { set;get; }
        [DataMember(Order = 3)]
        public string IP { set; get; }
        [DataMember(Order = 4)]
        public string Name { set; get; }
        [DataMember(Order = 5)]
        public string Phone { set; get; }
        [DataMember(Order = 6)]
        public string Email {  set; get; }
        [DataMember(Order = 7)]
        public string OU {  set; get; }
        [DataMember(Order = 8)]
        public string Role {  set; get; }
        [DataMember(Order = 9)]
        public string UserID { set; get; }
        [DataMember(Order=10)]
        public string UnderSys { set; get; }
        [DataMember(Order = 11)]
        public string LastLoginTime { set; get; }
        /// <summary>
        /// Kept under this spelling; renaming it would change the serialized member name.
        /// </summary>
        [DataMember(Order = 12)]
        public string UserImge { set; get; }
    }
}
