/*
 * Reports the online and total contact counts with a list of UserDepartment entries.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace RalveNia.DAL.Model
{
    [DataContract]
    public class UserContactListResult
    {
        /// <summary>
        /// Both counts start at 0 and the list starts empty, so a result with no contacts
        /// serializes as zeros and an empty list rather than null.
        /// </summary>
        public UserContactListResult()
        {
            this.ContactOnlineNum = 0;
            this.ContactTotalNum = 0;
            this.UserDepartmentList =new List<UserDepartment> ();
        }
        [DataMember(Order = 1)]
        public int ContactOnlineNum { get; set; }
        [DataMember(Order = 2)]
        public int ContactTotalNum { get; set; }
        [DataMember(Order = 3)]
        public List<UserDepartment> UserDepartmentList { get; set; }
    }
}
