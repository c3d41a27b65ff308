/*
 * Recursive node for a tree control: each node holds its own children list. That list starts
 * empty, so leaves serialize with an empty array.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace VelroMex.Code.Entity.PatrolPlan
{
	/// <summary>
    /// TreeNode类：用于tree控件展示
    /// </summary>
    [DataContract]
    public class TreeNode
    {
        public TreeNode()
        {
            id = "";
            text = "";
            state = "";
            ischecked = false;
            children = new List<TreeNode>();
        }

        [DataMember]
        public string id { get; set; }
        [DataMember]
        public string text { get; set; }
        [DataMember]
        public string state { get; set; }
        /// <summary>
        /// The serialized member name is "ckecked", not the property name, so clients must read and
        /// write that key.
        /// </summary>
        [DataMember(Name = "ckecked")]
        public bool ischecked { get; set; }
        [DataMember]
        public List<TreeNode> children { get; set; }

    }
}
