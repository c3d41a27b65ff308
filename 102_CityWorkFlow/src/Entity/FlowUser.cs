/*
 * Defines three user-related shapes: an account record with plain properties, a name/type pair
 * held in public fields, and a recursive tree node for groups and staff.
 */
using System.Collections.Generic;

namespace CityWorkFlow.Entity
{
    public class FlowUser
    {
        public int UserID{get;set;}//用户ID
        public string UserLoginName{get;set;}//用户登录名
        public string UserName {get; set; }//用户名
        public string UserPwd { get; set; }//用户密码
        public string UserRemark { get; set; }//用户备注
    }

    public class FlowCheckUser
    {
        public string name;
        public string usename;
        public string type;

        /// <summary>
        /// Starts all three fields as empty strings so none is null.
        /// </summary>
        public FlowCheckUser()
        { name = "";usename = "";type = "";
        }
    }
    public class GroupsAndStaffUser
    {
        public bool isLeaf = false;
        public string key="";
        public string title="";
        /// <summary>
        /// children starts as an empty list, so a node with no children still has a list to
        /// iterate.
        /// </summary>
        public List<GroupsAndStaffUser> children = new List<GroupsAndStaffUser>();
        public string parentKey="";
        public string parentTitle="";
        public bool check = false;
    }
}
