/*
 * Holds a user's department, login, name, role and icon details as data contract members. They
 * have no Order, so the data contract serializer writes them in alphabetical order.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.Common_Model.Security
{
        [DataContract]
        public class UserInfo
        {
            public UserInfo()
            {
                this.DepartID = "";
                this.DepartCode = "";
                this.DepartName = "";
                this.LoginName = "";
                this.TrueName = "";
                this.UserID = "";
                this.Role = "";
                this.Level = "";
                this.userIcoUrl = "";
                this.Password = "";
            }
            [DataMember]
            public string DepartID { set; get; }

            [DataMember]
            public string DepartCode { set; get; }

            [DataMember]
            public string DepartName { set; get; }

            [DataMember]
            public string LoginName { set; get; }

            [DataMember]
            public string TrueName { set; get; }

            /// <summary>
            /// UserID is a string here, while UserContactInfo keeps it as an int.
            /// </summary>
            [DataMember]
            public string UserID { set; get; }

            [DataMember]
            public string Role { set; get; }

            [DataMember]
            public string Level { set; get; }

            [DataMember]
            public string userIcoUrl { get; set; }

            /// <summary>
            /// Phone is the only member the constructor leaves unset, so it is null on a new
            /// object.
            /// </summary>
            [DataMember]
            public string Phone { set; get; }

            [DataMember]
            public string Password { set; get; }
        }
}
