/*
 * Holds the reply to a user-name lookup by audit role, serialized with the operation outcome first
 * and the name list second.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Audit
{
    /// <summary>
    /// 审核角色下用户名称集合的结构类型
    /// </summary>
    [DataContract]
    public class AuditRoleUserNamesResult
    {
        /// <summary>
        /// 构造
        /// </summary>
        public AuditRoleUserNamesResult()
        {
            // Both members start non-null, so a result left unfilled serializes as an empty
            // outcome and an empty list rather than nulls.
            rnt = new Rnt();
            NameList = new List<string>();
        }

        /// <summary>
        /// 操作结果
        /// </summary>
        [DataMember(Order = 1)]
        public Rnt rnt { get; set; }

        /// <summary>
        /// 用户名称集合
        /// </summary>
        [DataMember(Order = 2)]
        public List<string> NameList { get; set; }
    }
}
