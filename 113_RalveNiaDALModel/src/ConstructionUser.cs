/*
 * Groups construction users by department. Each ConstructionUser is an id-name pair, and
 * ConstructionUsers serializes the department name, the department code and the user list in that
 * order.
 */
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace RalveNia.DAL.Model
{
    public class ConstructionUser
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
    }

    [DataContractAttribute]
    public class ConstructionUsers
    {
        /// <summary>
        /// Starts the list empty so callers can Add to it without a null check.
        /// </summary>
        public ConstructionUsers()
        {
            constructionUserList = new List<ConstructionUser>();
        }

        [DataMemberAttribute(Order = 1)]
        public string departmentName { get; set; }
        [DataMemberAttribute(Order = 2)]
        public string departmentCode { get; set; }
        [DataMemberAttribute(Order = 3)]
        public List<ConstructionUser> constructionUserList { get; set; }

    }
}
