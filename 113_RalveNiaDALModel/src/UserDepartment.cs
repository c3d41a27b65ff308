/*
 * A department with id, name, type, code, description, level and manager id, online and total user
 * counts, and its list of UserContactInfo users; UserContactListResult holds a list of these.
 */
using System.Collections.Generic;
namespace RalveNia.DAL.Model
{
    public class UserDepartment
    {
        public UserDepartment()
        {
            // DepartID -1 marks an unset department apart from the int default 0; every string
            // starts empty rather than null.
            this.DepartID = -1;
            this.DepartName = "";

            this.DepartType = "";
            this.DepartCode = "";
            this.DepartDescrip = "";
            this.DepartLevel = "";
            this.DepartManagerID = "";

            this.DepartOnlineNum = 0;
            this.DepartTotalNum = 0;
            // DepartUsers starts as an empty list, so code can Add or iterate without a null
            // check.
            this.DepartUsers = new List<UserContactInfo>();
        }
        /// <summary>
        /// 部门ID
        /// </summary>
        public int DepartID { get; set; }
        /// <summary>
        /// 部门名称
        /// </summary>
        public string DepartName { get; set; }
        /// <summary>
        /// 部门类型
        /// </summary>
        public string DepartType { get; set; }
        /// <summary>
        /// 部门编号
        /// </summary>
        public string DepartCode { get; set; }
        public string DepartDescrip { get; set; }
        public string DepartLevel { get; set; }
        /// <summary>
        /// DepartManagerID is a string while UserContactInfo.UserID is an int, so matching a
        /// manager to a listed user needs a conversion.
        /// </summary>
        public string DepartManagerID { get; set; }

        /// <summary>
        /// Both counts are plain properties; nothing in this class derives them from DepartUsers or
        /// its IsOnline values.
        /// </summary>
        public int DepartOnlineNum { get; set; }
        public int DepartTotalNum { get; set; }
        /// <summary>
        /// 部门人员集合
        /// </summary>
        public List<UserContactInfo> DepartUsers { get; set; }
    }
}
