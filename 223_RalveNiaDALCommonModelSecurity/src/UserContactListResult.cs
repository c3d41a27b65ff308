/*
 * Groups contacts by department for a data contract, with overall online and total counts. The
 * constructor zeroes both counts and creates an empty department list, so an unfilled result
 * serializes as zeros and an empty list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// 用户通讯录内容
/// </summary>
namespace RalveNia.DAL.Common_Model.Security
{
    [DataContract]
    public class UserContactListResult
    {
        public UserContactListResult()
        {
            this.ContactOnlineNum = 0;
            this.ContactTotalNum = 0;
            this.UserDepartmentList = new List<UserDepartment>();
        }
        [DataMember(Order = 1)]
        public int ContactOnlineNum { get; set; }
        [DataMember(Order = 2)]
        public int ContactTotalNum { get; set; }
        [DataMember(Order = 3)]
        public List<UserDepartment> UserDepartmentList { get; set; }
    }
}
