using System.Collections.Generic;

namespace SyraTix.Entity
{
    /// <summary>
    /// A user that short messages can be sent to, with the department (FLOW_GROUPS of type 1) it is in.
    /// </summary>
    public class MsgUserEntity
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public int DepartID { get; set; }
        public string DepartName { get; set; }
    }

    /// <summary>
    /// A department and its users that short messages can be sent to (the PC client's list).
    /// </summary>
    public class MsgUserList
    {
        public MsgUserList()
        {
            Users = new List<MsgUserEntity>();
        }

        public int DepartID { get; set; }
        public string DepartName { get; set; }
        public List<MsgUserEntity> Users { get; set; }
    }
}
