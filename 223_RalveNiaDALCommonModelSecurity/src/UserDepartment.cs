/*
 * Describes one department with its own online and total counts and the list of its contacts.
 * Nothing here keeps the counts in step with DepartUsers; whoever fills the object sets them.
 */
using System.Collections.Generic;

namespace RalveNia.DAL.Common_Model.Security
{
        public class UserDepartment
        {
            public UserDepartment()
            {
                // DepartID starts at -1, text fields start empty, counts at zero and DepartUsers
                // as an empty list, so a new department has no null members.
                this.DepartID = -1;
                this.DepartName = "";
                this.DepartType = "";
                this.DepartCode = "";
                this.DepartDescrip = "";
                this.DepartLevel = "";
                this.DepartManagerID = "";
                this.DepartOnlineNum = 0;
                this.DepartTotalNum = 0;
                this.DepartUsers = new List<UserContactInfo>();
            }
            public int DepartID { get; set; }
            public string DepartName { get; set; }
            public string DepartType { get; set; }
            public string DepartCode { get; set; }
            public string DepartDescrip { get; set; }
            public string DepartLevel { get; set; }
            public string DepartManagerID { get; set; }
            public int DepartOnlineNum { get; set; }
            public int DepartTotalNum { get; set; }
            public List<UserContactInfo> DepartUsers { get; set; }
        }
}
