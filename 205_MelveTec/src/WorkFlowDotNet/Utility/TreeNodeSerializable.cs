/*
 * Saves and loads an ASP.NET TreeNode hierarchy as XML through a serializable mirror class. The
 * constructor copies a TreeNode's display properties into public fields and wraps its children
 * recursively. SaveTreeNodeData serializes that mirror to a file. LoadTreeNodeData deserializes
 * one and rebuilds real TreeNodes with ToTreeNode. The public fields and the parameterless
 * constructor are what XmlSerializer uses to write and read the data.
 */
using System;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace MelveTec.WorkFlowDotNet.Utility
{
    [Serializable]
    public class TreeNodeSerializable
    {
        public bool Checked;
        public TreeNodeSerializable[] ChildNodes;
        /// <summary>
        /// Nullable to match TreeNode's bool? properties, so an unset value round-trips as null.
        /// </summary>
        public bool? Expanded;
        public string ImageToolTip;
        public string ImageUrl;
        public string NavigateUrl;
        public TreeNodeSelectAction SelectAction;
        public bool? ShowCheckBox;
        public string Target;
        public string Text;
        public string ToolTip;
        public string Value;

        /// <summary>
        /// Build TreeNodeSerializable based on TreeNode
        /// </summary>
        /// <param name="node"></param>
        public TreeNodeSerializable(TreeNode node)
        {
            this.Checked = false;
            this.Text = node.Text;
            this.Checked = node.Checked;
            this.ImageToolTip = node.ImageToolTip;
            this.ImageUrl = node.ImageUrl;
            this.NavigateUrl = node.NavigateUrl;
            this.SelectAction = node.SelectAction;
            this.Target = node.Target;
            this.ToolTip = node.ToolTip;
            this.Value = node.Value;
            this.ShowCheckBox = node.ShowCheckBox;
            this.Expanded = node.Expanded;
            // The array is always allocated, and is empty for a leaf, so a mirror built here never
            // has a null ChildNodes.
            this.ChildNodes = new TreeNodeSerializable[node.ChildNodes.Count];
            if (node.ChildNodes.Count != 0)
            {
                for (int i = 0; i <= (node.ChildNodes.Count - 1); i++)
                {
                    this.ChildNodes[i] = new TreeNodeSerializable(node.ChildNodes[i]);
                }
            }
        }

        /// <summary>
        /// XmlSerializer needs a parameterless constructor; this one takes the defaults of a blank
        /// TreeNode.
        /// </summary>
        public TreeNodeSerializable() : this(new TreeNode())
        {
        }

        /// <summary>
        /// Loads serialized treeNode data from the file.
        /// </summary>
        public static TreeNode LoadTreeNodeData(string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TreeNodeSerializable));
            XmlReaderSettings settings = new XmlReaderSettings();
            // A DTD in the file raises an error instead of being processed, and with no resolver
            // nothing external is fetched while reading.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                TreeNodeSerializable data = (TreeNodeSerializable)serializer.Deserialize(reader);
                TreeNode treeNode = new TreeNode();
                // Data is copied into a fresh root TreeNode, whose children are built recursively.
                data.ToTreeNode(treeNode);
                return treeNode;
            }
        }

        /// <summary>
        /// Saves treeNode data to the file. (surrogate = new TreeNodeSerializable)
        /// </summary>
        public static void SaveTreeNodeData(TreeNode treeNode, string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TreeNodeSerializable));
            // FileMode.Create replaces any existing file at path.
            Stream stream = new FileStream(path, FileMode.Create);
            serializer.Serialize(stream, new TreeNodeSerializable(treeNode));
            stream.Close();
        }

        /// <summary>
        /// TreeNodeSerializable=this(TreeNodeSerializable: based on)  -> ToTreeNode=?(TreeNode)
        /// </summary>
        /// <param name="ToTreeNode"></param>
        public void ToTreeNode(TreeNode ToTreeNode)
        {
            ToTreeNode.Text = this.Text;
            ToTreeNode.Checked = this.Checked;
            ToTreeNode.ImageToolTip = this.ImageToolTip;
            ToTreeNode.ImageUrl = this.ImageUrl;
            ToTreeNode.NavigateUrl = this.NavigateUrl;
            ToTreeNode.SelectAction = this.SelectAction;
            ToTreeNode.Target = this.Target;
            ToTreeNode.ToolTip = this.ToolTip;
            ToTreeNode.Value = this.Value;
            ToTreeNode.ShowCheckBox = this.ShowCheckBox;
            ToTreeNode.Expanded = this.Expanded;
            // A null or empty ChildNodes adds nothing. Children already on the target are kept,
            // and the rebuilt ones are appended after them.
            if (this.ChildNodes != null && this.ChildNodes.Length != 0)
            {
                for (int i = 0; i <= (this.ChildNodes.Length - 1); i++)
                {
                    TreeNode tempToTreeNode = new TreeNode();
                    this.ChildNodes[i].ToTreeNode(tempToTreeNode);
                    ToTreeNode.ChildNodes.Add(tempToTreeNode);
                }
            }
        }
    }
}
