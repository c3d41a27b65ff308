/*
 * Returns all users and organizational units with a success flag and a message. UserAttributes and
 * OUAttributes have no DataContract attribute, so DataContractSerializer writes all of their
 * public fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Security
{
    [DataContract]
    public class SystemUsersResult
    {
        [DataMember(Order=1)]
        public bool IsSuccess;
        [DataMember(Order=2)]
        public string Msg;
        [DataMember(Order=3)]
        public List<UserAttributes> UserAttributes;
        [DataMember(Order=4)]
        public List<OUAttributes> OUAttributes;

        /// <summary>
        /// Both lists start empty rather than null, so a failed call still serializes two empty
        /// arrays.
        /// </summary>
        public SystemUsersResult()
        {
            IsSuccess=false;
            Msg="";
            this.UserAttributes = new List<UserAttributes>();
            this.OUAttributes = new List<OUAttributes>();
        }
    }
    public class UserAttributes 
    {
        public int UserID;
        public string UserName;
        public string LoginName;
        public string Phone_Number;
        /// <summary>
        /// OUID is a string here but an int in OUAttributes, so matching a user to a unit needs a
        /// conversion.
        /// </summary>
        public string OUID;
    }
    public class OUAttributes 
    {
        public int OUID;
        public string OUName;
        public string OUCode;
        public int Level;
    }
}
