/*
 * Defines the reply for edit-record queries: an outcome in rnt plus the matching AttrEditBase
 * records in AttrEdit, in that serialized order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Audit
{
    /// <summary>
    /// 返回编辑属性数组的结构类型
    /// </summary>
    [DataContract]
    public class AttrEditList
    {
        /// <summary>
        /// 构造
        /// </summary>
        public AttrEditList()
        {
            // Both members are created here, so a reply holds a failing Rnt and an empty list
            // until the factory fills them.
            rnt = new Rnt();
            AttrEdit = new List<AttrEditBase>();
        }

        /// <summary>
        /// 操作结果
        /// </summary>
        [DataMember(Order = 1)]
        public Rnt rnt { get; set; }

        /// <summary>
        /// 编辑属性数组
        /// </summary>
        [DataMember(Order = 2)]
        public List<AttrEditBase> AttrEdit { get; set; }
    }
}
