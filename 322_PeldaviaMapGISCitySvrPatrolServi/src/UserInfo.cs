/*
 * Carries a signed-in user's profile across the service boundary as a data contract. Every
 * property is a plain get/set over its backing field and is marked DataMember, so all thirteen are
 * serialized without validation.
 */
using System;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.PatrolService
{
    /// <summary>
    /// Under DataContract only DataMember-marked members are serialized, so the values travel
    /// through the public properties rather than the unmarked private fields.
    /// </summary>
    [DataContract]
    public class UserInfo
    {
        /// <summary>
        /// UserLogin fills this from the user's filtered role codes, and fills DepartName with the
        /// role names for those codes.
        /// </summary>
        private string[] departCode;
        private string[] departName;
        /// <summary>
        /// UserLogin never sets this, so from that path it serializes as null.
        /// </summary>
        private string encryptPsw;
        /// <summary>
        /// UserLogin copies group code, admin and online flags, login count, login name, login
        /// time, MAC address and true name unchanged from the library's user record.
        /// </summary>
        private int groupCode;
        /// <summary>
        /// Looked up from the login name in UserLogin rather than copied from the library's record.
        /// </summary>
        private int userID;
        private bool isAdmin;
        private bool isOnline;
        private int loginCount;
        private string loginName;
        private DateTime loginTime;
        private string mAC_Address;
        private string trueName;
        /// <summary>
        /// A comma-terminated list of the names of roles whose code starts with 3, or empty when
        /// the user has none.
        /// </summary>
        private string userFunction;


        [DataMember]
        public string[] DepartCode
        {
            get
            {
                return this.departCode;
            }
            set
            {
                this.departCode = value;
            }
        }
        [DataMember]
        public string[] DepartName
        {
            get
            {
                return this.departName;
            }
            set
            {
                this.departName = value;
            }
        }
        [DataMember]
        public string EncryptPsw
        {
            get
            {
                return this.encryptPsw;
            }
            set
            {
                this.encryptPsw = value;
            }
        }

        [DataMember]
        public int GroupCode
        {
            get
            {
                return this.groupCode;
            }
            set
            {
                this.groupCode = value;
            }
        }

        [DataMember]
        public int UserID
        {
            get
            {
                return this.userID;
            }
            set
            {
                this.userID = value;
            }
        }

        [DataMember]
        public bool IsAdmin
        {
            get
            {
                return this.isAdmin;
            }
            set
            {
                this.isAdmin = value;
            }
        }
      
        [DataMember]
        public bool IsOnline
        {
            get
            {
                return this.isOnline;
            }
            set
            {
                this.isOnline = value;
            }
        }
        [DataMember]
        public int LoginCount
        {
            get
            {
                return this.loginCount;
            }
            set
            {
                this.loginCount = value;
            }
        }

        [DataMember]
        public string LoginName
        {
            get
            {
                return this.loginName;
            }
            set
            {
                this.loginName = value;
            }
        }

        [DataMember]
        public DateTime LoginTime
        {
            get
            {
                return this.loginTime;
            }
            set
            {
                this.loginTime = value;
            }
        }

        [DataMember]
        public string MAC_Address
        {
            get
            {
                return this.mAC_Address;
            }
            set
            {
                this.mAC_Address = value;
            }
        }

        [DataMember]
        public string TrueName
        {
            get
            {
                return this.trueName;
            }
            set
            {
                this.trueName = value;
            }
        }
        [DataMember]
        public string UserFunction
        {
            get
            {
                return this.userFunction;
            }
            set
            {
                this.userFunction = value;
            }
        }
    }
}
