/*
 * Turns an ASP.NET TreeView into a JavaScript object-literal string, one object per node with its
 * non-empty properties and a nested subItems array. It also escapes strings so they can sit inside
 * quoted literals, and XmlHelper uses that escaping too. WebTreeToJson picks the outer shape,
 * WebTreeNodeToJson recurses over child nodes, and image and navigate URLs pass through
 * ResolveClientUrl first.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Web.UI.WebControls;

namespace MelveTec.Utility
{
    public class JsonHelper
    {
        /// <summary>
        /// 把TreeView的树型结构转换成一个JSON结构
        /// </summary>
        /// <param name="tree"></param>
        /// <returns></returns>
        public static string WebTreeToJson(TreeView tree, bool arrayJson)
        {
            if (tree == null || tree.Nodes.Count == 0)
                return "";

            if (arrayJson)
            {
                // With arrayJson and a single root, the root's children move to the top level and
                // the root is removed, which changes the caller's tree. A root with three children
                // yields an array of three objects, a root with one child yields one bare object,
                // and a childless root yields "[]".
                if (tree.Nodes.Count == 1)
                {
                    while (tree.Nodes[0].ChildNodes.Count > 0)
                    {
                        TreeNode node = tree.Nodes[0].ChildNodes[0];
                        tree.Nodes[0].ChildNodes.RemoveAt(0);
                        tree.Nodes.Add(node);
                    }
                    tree.Nodes.RemoveAt(0);
                }
            }

            StringBuilder sBuild = new StringBuilder();
            // One top-level node is written as a bare object; any other count is written as a
            // comma-separated array.
            if (tree.Nodes.Count == 1)
            {
                #region 处理只有一个根节点的树

                string json = WebTreeNodeToJson(tree.Nodes[0]);
                sBuild.Append(json);

                #endregion
            }
            else
            {
                #region 处理多个根节点的树

                sBuild.Append("[");
                foreach (TreeNode node in tree.Nodes)
                {
                    string json = WebTreeNodeToJson(node);
                    sBuild.Append(json);
                    sBuild.Append(",");
                }
                if (tree.Nodes.Count > 0)
                    sBuild.Remove(sBuild.Length - 1, 1);
                sBuild.Append("]");

                #endregion
            }

            return sBuild.ToString();
        }
        /// <summary>
        /// 把指定树节点的Json串生成
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private static string WebTreeNodeToJson(TreeNode node)
        {
            if (node == null)
                return "";

            StringBuilder sBuild = new StringBuilder();
            sBuild.Append("{");
            // Property names are written unquoted and null or empty string properties are left
            // out. Checked, Selected and ShowCheckBox are always written, so ShowCheckBox closes
            // every object and needs no comma trimming unless children follow.
            if (!string.IsNullOrEmpty(node.Text))
                sBuild.Append("text:\"" + EscapeJsonString(node.Text) + "\",");

            if (!string.IsNullOrEmpty(node.ImageToolTip))
                sBuild.Append("ImageToolTip:\"" + EscapeJsonString(node.ImageToolTip) + "\",");
            if (!string.IsNullOrEmpty(node.ImageUrl))
                sBuild.Append("ImageUrl:\"" + EscapeJsonString(ResolveClientUrl(node.ImageUrl)) + "\",");
            if (!string.IsNullOrEmpty(node.NavigateUrl))
                sBuild.Append("NavigateUrl:\"" + EscapeJsonString(ResolveClientUrl(node.NavigateUrl)) + "\",");
            if (!string.IsNullOrEmpty(node.Target))
                sBuild.Append("Target:\"" + EscapeJsonString(node.Target) + "\",");
            if (!string.IsNullOrEmpty(node.ToolTip))
                sBuild.Append("ToolTip:\"" + EscapeJsonString(node.ToolTip) + "\",");
            if (!string.IsNullOrEmpty(node.Value))
                sBuild.Append("Value:\"" + EscapeJsonString(node.Value) + "\",");

            sBuild.Append("Checked:" + node.Checked.ToString().ToLower() + ",");
            sBuild.Append("Selected:" + node.Selected.ToString().ToLower() + ",");
            // ShowCheckBox is nullable; it is reported true only when set to true, and false when
            // unset.
            sBuild.Append("ShowCheckBox:" + (node.ShowCheckBox.GetValueOrDefault() && node.ShowCheckBox.HasValue ? "true" : "false"));
            if (node.ChildNodes.Count > 0)
            {
                sBuild.Append(",subItems:[");
                foreach (TreeNode _node in node.ChildNodes)
                {
                    string _RstJson = WebTreeNodeToJson(_node);
                    sBuild.Append(_RstJson + ",");
                }
                // Drops the comma after the last child object; this branch runs only when at least
                // one child was written.
                sBuild.Remove(sBuild.Length - 1, 1);
                sBuild.Append("]");
            }
            sBuild.Append("}");

            return sBuild.ToString();
        }

        private static string ResolveClientUrl(string url)
        {
            // Borrows Control.ResolveClientUrl from a throwaway TextBox that is never added to a
            // page.
            TextBox tempTextBox = new System.Web.UI.WebControls.TextBox();
            return tempTextBox.ResolveClientUrl(url);
        }

        internal static string EscapeJsonString(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ' || c == '<' || c == '>' || c == '&' || c == '\'' || c == '\u2028' || c == '\u2029')
                            sb.Append("\\u" + ((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

    }

}
