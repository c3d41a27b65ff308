/*
 * Mirrors a Web Forms TreeNode and its whole subtree in a plain class with public fields, so that
 * XmlSerializer can write it to a file and read it back. The TreeNode constructor copies a node
 * recursively into this shape, and ToTreeNode copies it back into a TreeNode the caller supplies,
 * rebuilding the children. SaveTreeNodeData and LoadTreeNodeData wrap these two conversions around
 * XML serialization of the root.
 */
using System;
using System.Web.UI.WebControls;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace MelveTec.Utility
{
    /// <summary>
    /// treenode可序列化的结构
    /// </summary>
    [Serializable()]
    public class TreeNodeSerializable
    {
        #region  --TreeNode----------
        public string Text;
        public bool Checked = false;
        public string ImageToolTip;
        public string ImageUrl;
        public string NavigateUrl;
        public TreeNodeSelectAction SelectAction;
        public string Target;
        public string ToolTip;
        public string Value;
        public bool? ShowCheckBox;
        /// <summary>
        /// After construction this is always a non-null array, empty for a leaf; when loading,
        /// XmlSerializer fills it from the nested elements.
        /// </summary>
        public TreeNodeSerializable[] ChildNodes;
        #endregion

        #region --NewMethod--
        /// <summary>
        /// 构造参数
        /// </summary>
        public TreeNodeSerializable()
            : this(new TreeNode())
        {
        }
        /// <summary>
        /// 构造参数
        /// </summary>
        /// <param name="node"></param>
        public TreeNodeSerializable(TreeNode node)
        {
            // The parameterless constructor, which XmlSerializer requires, passes a new TreeNode
            // here, so every field starts at TreeNode's own defaults before deserialized values
            // overwrite them.
            Text = node.Text;
            Checked = node.Checked;
            ImageToolTip = node.ImageToolTip;
            ImageUrl = node.ImageUrl;
            NavigateUrl = node.NavigateUrl;
            SelectAction = node.SelectAction;
            Target = node.Target;
            ToolTip = node.ToolTip;
            Value = node.Value;
            ShowCheckBox = node.ShowCheckBox;
            // The array is sized before the early return, so a leaf gets an empty array rather
            // than null.
            ChildNodes = new TreeNodeSerializable[node.ChildNodes.Count];
            if (node.ChildNodes.Count==0)
            {
                return;
            }
            else
            {
                for (int i = 0; i <= node.ChildNodes.Count - 1; i++)
                {
                    // Recursion copies each child subtree in order, so the copy is as deep as the
                    // source tree.
                    ChildNodes[i] = new TreeNodeSerializable(node.ChildNodes[i]);
                }
            }
            
        }
        #endregion

        #region --OldMethod--
        /// <summary>
        /// 新功能，转化为treenode，参数输入原有的结构
        /// </summary>
        /// <param name="ToTreeNode"></param>
        /// <returns></returns>
        public void ToTreeNode(TreeNode ToTreeNode)
        {
            ToTreeNode.Text = Text;
            ToTreeNode.Checked = Checked;
            ToTreeNode.ImageToolTip = ImageToolTip;
            ToTreeNode.ImageUrl = ImageUrl;
            ToTreeNode.NavigateUrl = NavigateUrl;
            ToTreeNode.SelectAction = SelectAction;
            ToTreeNode.Target = Target;
            ToTreeNode.ToolTip = ToolTip;
            ToTreeNode.Value = Value;
            ToTreeNode.ShowCheckBox = ShowCheckBox;
            // A null or empty ChildNodes adds no children.
            if (ChildNodes != null && ChildNodes.Length != 0)
            {
                if (ToTreeNode != null && ChildNodes.Length!=0)
                {
                    for (int i = 0; i <= ChildNodes.Length - 1; i++)
                    {
                        // Children are appended to the target's existing ChildNodes rather than
                        // replacing them, so a target that already has children keeps those and
                        // gains these.
                        TreeNode tn = new TreeNode();
                        ChildNodes[i].ToTreeNode(tn);
                        ToTreeNode.ChildNodes.Add(tn);
                    }
                }
            }
        }

        /// <summary>
        /// 方便地对结构的反序列化
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static TreeNode LoadTreeNodeData(string path)
        {
            XmlSerializer b = new XmlSerializer(typeof(TreeNodeSerializable));
            // The file is opened read-only and shared for reading; a missing path throws
            // FileNotFoundException.
            using (Stream s = new FileStream
               (path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (XmlReader reader = XmlReader.Create(s))
            {
                TreeNodeSerializable data = (TreeNodeSerializable)b.Deserialize(reader);
                TreeNode ts = new TreeNode();
                // The result is always a fresh root TreeNode built from the deserialized data.
                data.ToTreeNode(ts);
                return ts;
            }
        }
        /// <summary>
        /// 方便的对该结构的序列化
        /// </summary>
        /// <param name="treeNode"></param>
        /// <param name="path"></param>
        public static void SaveTreeNodeData(TreeNode treeNode, string path)
        {
            XmlSerializer b = new XmlSerializer(typeof(TreeNodeSerializable));
            // FileMode.Create overwrites an existing file; the stream is closed after Serialize
            // returns.
            Stream s = new FileStream
               (path, FileMode.Create);
            b.Serialize(s, new TreeNodeSerializable(treeNode));
            s.Close();
        }
        #endregion
    }
}
