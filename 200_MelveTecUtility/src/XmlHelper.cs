/*
 * Builds XmlDocuments from a parent/child DataTable, a TreeView or a Hashtable, and writes an
 * XmlDocument out as JSON-like text in two styles. All element creation goes through
 * CreateNewXmlNode, which turns a dictionary into attributes. The DataTable path finds root rows
 * with FindParentNodeFromTable and recurses through AddChildrenNode and FindChildrenNodeFromTable.
 * ConvertXmlToJson ignores attributes and uses IsArrayInChildrenNodes with FormatJsonArray and
 * FormatJsonItem; ConvertXmlToJson2 keeps attributes and uses FormatXmlNode with
 * FindArrayInChildrenNodes. Both writers put a comma after every value, and only ConvertXmlToJson
 * trims the last one in each object and array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using System.Data;
using System.Xml;
using System.Web.UI.WebControls;

namespace MelveTec.Utility
{
    /// <summary>
    /// XmlHelper XML文档帮助类，可以将TreeView、DataSet转成Xml
    /// </summary>
    public class XmlHelper
    {
        /// <summary>
        /// 通过指定的节点名称和节点属性创建一个新的xml节点
        /// </summary>
        /// <param name="xDoc">xml文档</param>
        /// <param name="NodeName">节点名称</param>
        /// <param name="Attributes">属性列表</param>
        /// <returns></returns>
        public static XmlNode CreateNewXmlNode(XmlDocument xDoc,
            string NodeName,
            IDictionary Attributes)
        {
            // Returns null without a document, and an empty name falls back to NewXmlNode. The
            // node is only created here and never appended, so the caller decides where it goes.
            if (xDoc == null)
                return null;
            if (string.IsNullOrEmpty(NodeName))
                NodeName = "NewXmlNode";
            XmlNode _Node = xDoc.CreateNode(XmlNodeType.Element, NodeName, "");

            if (Attributes != null && Attributes.Count > 0)
            {
                // Every key must be a string, or the foreach cast throws. Values go through
                // Convert.ToString, so null and DBNull become empty attributes. Attribute order
                // follows the dictionary's enumeration, which for a Hashtable is not insertion
                // order.
                foreach (string _AttName in Attributes.Keys)
                {
                    XmlAttribute _Att = xDoc.CreateAttribute(_AttName);
                    _Att.InnerText = Convert.ToString(Attributes[_AttName]);
                    _Node.Attributes.Append(_Att);
                }
            }
            return _Node;
        }

        /// <summary>
        /// 转换逻辑树至Xml文档
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="PrimaryField"></param>
        /// <param name="SubField"></param>
        /// <returns></returns>
        public static XmlDocument ConvertLogicTreeToXml(DataTable Data,
            string PrimaryField, string SubField)
        {
            // Returns null for an empty table or a missing field name. Every column of a row
            // becomes an attribute on that row's element.
            if (Data == null || Data.Rows.Count == 0)
                return null;
            if (string.IsNullOrEmpty(PrimaryField) || string.IsNullOrEmpty(SubField))
                return null;

            #region
            string[] AttNames = new string[Data.Columns.Count];
            for (int i = 0; i < AttNames.Length; i++)
                AttNames[i] = Data.Columns[i].ColumnName;

            XmlDocument xDoc = new XmlDocument();
            xDoc.AppendChild(xDoc.CreateElement("Tree"));
            // A row is a root when its SubField value matches no row's PrimaryField value,
            // compared as strings ignoring case. With PrimaryField id, SubField pid and rows (id
            // 1, pid 0) and (id 2, pid 1), row 1 becomes a root TreeNode1, and row 2 is skipped
            // here and added beneath it as TreeNode2. A row whose pid equals its own id counts as
            // its own parent and never becomes a root.
            foreach (DataRow dr in Data.Rows)
            {
                //构造父节点
                Hashtable HT = new Hashtable();
                for (int i = 0; i < AttNames.Length; i++)
                    HT.Add(AttNames[i], dr[AttNames[i]]);

                // The element is built for every row but kept only when the row turns out to be a
                // root.
                XmlNode PNode = XmlHelper.CreateNewXmlNode(xDoc,
                    "TreeNode1", HT);

                //查询是否存在父节点
                string _SubValue = Convert.ToString(dr[SubField]);
                DataRow _Parent = FindParentNodeFromTable(Data,
                    PrimaryField, _SubValue);
                if (_Parent == null)
                {
                    string _PrimaryValue = Convert.ToString(dr[PrimaryField]);
                    xDoc.DocumentElement.AppendChild(PNode);
                    // Children of a root are named TreeNode2, their children TreeNode3, and so on.
                    AddChildrenNode(Data,
                        PrimaryField, SubField, _PrimaryValue,
                        AttNames, xDoc, PNode, 2);
                }
            }
            #endregion
            return xDoc;
        }
        /// <summary>
        /// 从数据表中查找父节点
        /// </summary>
        /// <param name="PrimaryField"></param>
        /// <param name="PrimaryValue"></param>
        /// <returns></returns>
        private static DataRow FindParentNodeFromTable(DataTable table,
            string PrimaryField, string PrimaryValue)
        {
            // A linear scan that returns the first matching row; DBNull values compare as empty
            // strings.
            foreach (DataRow dr in table.Rows)
            {
                if (string.Compare(Convert.ToString(dr[PrimaryField]),
                    PrimaryValue, true) == 0)
                    return dr;
            }
            return null;
        }
        /// <summary>
        /// 在数据集中查找指定节点的所有子节点
        /// </summary>
        /// <param name="table"></param>
        /// <param name="SubField"></param>
        /// <param name="SubValue"></param>
        /// <returns></returns>
        private static DataRowCollection FindChildrenNodeFromTable(DataTable table, string SubField, string SubValue)
        {
            // Rows are removed from a copy so the caller's table keeps all its rows; the returned
            // collection belongs to that copy.
            DataTable T1 = table.Copy();

            //查询所有符合条件的记录
            DataRowCollection DRC = T1.Rows;
            for (int i = 0; i < T1.Rows.Count; i++)
            {
                if (string.Compare(Convert.ToString(DRC[i][SubField]), SubValue, true) != 0)
                {
                    DRC.Remove(DRC[i]);
                    // Removing a row shifts the next one into index i, so i is stepped back to
                    // test that row as well.
                    i--;
                }
            }
            // Null rather than an empty collection tells AddChildrenNode there are no children.
            if (DRC.Count == 0)
                return null;
            else
                return DRC;
        }
        /// <summary>
        /// 递归算法以数据表中的子项目记录构造节点
        /// </summary>
        /// <param name="table"></param>
        /// <param name="SubField"></param>
        /// <param name="PrimaryValue"></param>
        /// <param name="xDoc"></param>
        /// <param name="PNode"></param>
        /// <param name="Deep"></param>
        private static void AddChildrenNode(DataTable table,
            string PrimaryField, string SubField, string PrimaryValue,
            string[] AttNames, XmlDocument xDoc, XmlNode PNode, int Deep)
        {
            //查找所有子节点
            DataRowCollection _Children = FindChildrenNodeFromTable(table,
                SubField, PrimaryValue);
            if (_Children == null)
                return;
            // The lookup runs before this check, so the call with Deep 100 still creates
            // TreeNode100 children and the recursion stops at Deep 101, which bounds the depth
            // however the parent links are arranged.
            if (Deep > 100)
                return;  //防止溢出，脏数据

            foreach (DataRow dr in _Children)
            {
                //构造子节点
                Hashtable HT1 = new Hashtable();
                for (int j = 0; j < AttNames.Length; j++)
                    HT1.Add(AttNames[j], dr[AttNames[j]]);

                XmlNode _CNode = XmlHelper.CreateNewXmlNode(xDoc,
                    "TreeNode" + Deep, HT1);

                string _PrimaryValue = Convert.ToString(dr[PrimaryField]);
                int _Deep = Deep + 1;
                AddChildrenNode(table, PrimaryField, SubField, _PrimaryValue,
                    AttNames, xDoc, _CNode, _Deep);

                // A child is appended only after its own subtree is filled in, and children keep
                // the table's row order.
                PNode.AppendChild(_CNode);

            }
        }
        /// <summary>
        /// 把树控件的节点集合转换成XML格式
        /// </summary>
        /// <param name="tree">被解析的TreeView控件</param>
        /// <returns></returns>
        public static XmlDocument ConvertTreeViewToXml(TreeView tree)
        {
            XmlDocument xDoc = new XmlDocument();
            // A null or empty tree gives a document with no root element, so its DocumentElement
            // is null.
            if (tree != null && tree.Nodes != null && tree.Nodes.Count > 0)
            {
                xDoc.AppendChild(xDoc.CreateElement("Tree"));
                foreach (TreeNode treeNode in tree.Nodes)
                {
                    // Top-level TreeView nodes have Depth 0, so they become TreeNode0 elements,
                    // their children TreeNode1, and so on.
                    XmlNode xmlNode = CreateXmlNodeByTreeNode(xDoc, treeNode);
                    // 递归添加子节点
                    AddChildrenTreeNode(xDoc, treeNode, xmlNode);
                    // 把节点添加到XML文档中
                    xDoc.DocumentElement.AppendChild(xmlNode);
                }
            }
            return xDoc;
        }

        private static void AddChildrenTreeNode(XmlDocument xDoc, TreeNode treeNode, XmlNode xmlNode)
        {
            // Recurses depth-first; each XML child is filled before it is appended to its parent.
            if (treeNode == null || treeNode.ChildNodes == null || treeNode.ChildNodes.Count == 0)
                return;
            foreach (TreeNode node in treeNode.ChildNodes)
            {
                XmlNode xNode = CreateXmlNodeByTreeNode(xDoc, node);
                AddChildrenTreeNode(xDoc, node, xNode);
                xmlNode.AppendChild(xNode);
            }
        }
        /// <summary>
        /// 创建一个与树视图控件相关的节点
        /// </summary>
        /// <param name="treeNode"></param>
        /// <returns></returns>
        private static XmlNode CreateXmlNodeByTreeNode(XmlDocument xDoc, TreeNode treeNode)
        {
            if (treeNode == null)
                return null;

            // Values are stored as objects and converted by CreateNewXmlNode, so booleans are
            // written as True or False and an unset ShowCheckBox as an empty string.
            Hashtable Att = new Hashtable();
            Att.Add("Checked", treeNode.Checked);
            Att.Add("Depth", treeNode.Depth);
            Att.Add("Expanded", treeNode.Expanded);
            Att.Add("ImageToolTip", treeNode.ImageToolTip);
            Att.Add("ImageUrl", treeNode.ImageUrl);
            Att.Add("NavigateUrl", treeNode.NavigateUrl);
            Att.Add("Selected", treeNode.Selected);
            Att.Add("ShowCheckBox", treeNode.ShowCheckBox);
            Att.Add("Target", treeNode.Target);
            Att.Add("Text", treeNode.Text);
            Att.Add("ToolTip", treeNode.ToolTip);
            Att.Add("Value", treeNode.Value);
            Att.Add("ValuePath", treeNode.ValuePath);

            XmlNode xmlNode = CreateNewXmlNode(xDoc, "TreeNode" + treeNode.Depth, Att);
            return xmlNode;
        }

        /// <summary>
        /// 把一个Hashtable转换成XML文档
        /// </summary>
        /// <param name="hashTable"></param>
        /// <returns></returns>
        public static XmlDocument ConvertHashtableToXml(Hashtable hashTable)
        {
            XmlDocument xDoc = new XmlDocument();
            // A null or empty table gives a document with no root element.
            if (hashTable != null && hashTable.Count > 0)
            {
                xDoc.AppendChild(xDoc.CreateElement("KeyValuePair"));
                // Each key must be a string and is used as an element name; an empty key becomes
                // NewXmlNode through CreateNewXmlNode. Each value is stored as the element's text.
                foreach (string _key in hashTable.Keys)
                {
                    XmlNode _Node = CreateNewXmlNode(xDoc, _key, null);
                    _Node.InnerText = Convert.ToString(hashTable[_key]);
                    xDoc.DocumentElement.AppendChild(_Node);
                }
            }
            return xDoc;
        }

        /// <summary>
        /// 把指定的树对象转成JSON格式
        /// </summary>
        /// <param name="xDoc"></param>
        /// <returns></returns>
        public static string ConvertXmlToJson(XmlDocument xDoc)
        {
            // Attributes are ignored in this style. An element that holds text still has a child
            // text node, so <A>1</A> comes out as "A":{"#text":"1"}. Only childless nodes become
            // plain string values, and an empty element gives "".
            if (xDoc == null || xDoc.DocumentElement == null)
                return "";

            StringBuilder sBuild = new StringBuilder();
            sBuild.Append("{");
            sBuild.Append("\r\n");
            if (IsArrayInChildrenNodes(xDoc.DocumentElement))
            {
                FormatJsonArray(sBuild, xDoc.DocumentElement);
            }
            else
            {
                FormatJsonItem(sBuild, xDoc.DocumentElement);
            }
            // Removes the comma that FormatJsonArray or FormatJsonItem left after the root's
            // closing bracket or brace.
            sBuild.Remove(sBuild.Length - 1, 1);
            sBuild.Append("\r\n");
            sBuild.Append("}");

            string _json = sBuild.ToString();
            return _json;
        }
        private static bool IsArrayInChildrenNodes(XmlNode xmlNode)
        {
            // True only for two or more children whose names all match the first one, ignoring
            // case; text and comment nodes count as children with names such as #text.
            if (xmlNode == null || xmlNode.ChildNodes.Count <= 1)
                return false;

            bool _IsArray = true;
            string _FirstChildName = xmlNode.ChildNodes[0].Name;
            for (int i = 1; i < xmlNode.ChildNodes.Count; i++)
            {
                if (string.Compare(xmlNode.ChildNodes[i].Name, _FirstChildName, true) != 0)
                {
                    _IsArray = false;
                    break;
                }
            }
            return _IsArray;
        }
        private static void FormatJsonArray(StringBuilder sBuild, XmlNode PxmlNode)
        {
            if (PxmlNode == null || PxmlNode.ChildNodes.Count == 0)
                return;
            string Pname = PxmlNode.Name;
            // In the array, a child with repeated-name children becomes an object that wraps a
            // nested array, a child with any children becomes an object through FormatJsonItem,
            // and a childless child becomes its InnerText as a string.
            sBuild.Append("\"" + Pname + "\":[");
            foreach (XmlNode xmlNode in PxmlNode.ChildNodes)
            {
                if (IsArrayInChildrenNodes(xmlNode))
                {
                    sBuild.Append("{");
                    FormatJsonArray(sBuild, xmlNode);
                    // Drops the comma the nested call left so the wrapping object closes right
                    // after its content.
                    sBuild.Remove(sBuild.Length - 1, 1);
                    sBuild.Append("},");
                }
                else
                {
                    if (xmlNode.ChildNodes.Count > 0)
                    {
                        sBuild.Append("{");
                        FormatJsonItem(sBuild, xmlNode);
                        sBuild.Remove(sBuild.Length - 1, 1);
                        sBuild.Append("},");
                    }
                    else
                    {
                        sBuild.Append("\"" + JsonHelper.EscapeJsonString(xmlNode.InnerText) + "\",");
                    }
                }
                sBuild.Append("\r\n");
            }
            // Strips the ",\r\n" written after the last element before the array is closed; the
            // guard above ensures at least one element was written.
            sBuild.Remove(sBuild.Length - 3, 3);
            sBuild.Append("\r\n");
            sBuild.Append("],");
        }
        private static void FormatJsonItem(StringBuilder sBuild, XmlNode PxmlNode)
        {
            string Pname = PxmlNode.Name;
            sBuild.Append("\"" + Pname + "\":{");

            foreach (XmlNode xmlNode in PxmlNode.ChildNodes)
            {
                if (IsArrayInChildrenNodes(xmlNode))
                {
                    FormatJsonArray(sBuild, xmlNode);
                }
                else
                {
                    if (xmlNode.ChildNodes.Count > 0)
                    {
                        FormatJsonItem(sBuild, xmlNode);
                    }
                    else
                    {
                        sBuild.Append("\"" + xmlNode.Name + "\":\"" + JsonHelper.EscapeJsonString(xmlNode.InnerText) + "\",");
                    }
                }
                sBuild.Append("\r\n");
            }
            // Strips the comma and line break written after the last member before the object is
            // closed.
            sBuild.Remove(sBuild.Length - 3, 3);
            sBuild.Append("\r\n");
            sBuild.Append("},");
        }

        /// <summary>
        /// Unlike ConvertXmlToJson, this keeps attributes and regroups repeated child names. No
        /// trailing comma is trimmed, so every value in the result is followed by a comma.
        /// </summary>
        public static string ConvertXmlToJson2(XmlDocument xDoc)
        {
            if (xDoc == null || xDoc.DocumentElement == null)
                return "";

            StringBuilder sBuild = new StringBuilder();
            sBuild.Append("{");
            sBuild.Append("\r\n");
            FormatXmlNode(sBuild, xDoc.DocumentElement, false);
            sBuild.Append("\r\n");
            sBuild.Append("}");

            string _json = sBuild.ToString();
            return _json;
        }
        /// <summary>
        /// 格式化指定节点为JSON数据
        /// </summary>
        /// <param name="sBuild">StringBuilder对象</param>
        /// <param name="xmlNode">要格式化的XmlNode</param>
        private static void FormatXmlNode(StringBuilder sBuild, XmlNode xmlNode, bool InArray)
        {
            // Four shapes are handled. An element with no children and no attributes writes
            // nothing, and the same goes for text nodes reached from mixed content. A single text
            // child writes a string, an attribute-only element writes its attributes, and anything
            // else becomes an object or an array of its children.
            if (xmlNode.ChildNodes.Count == 0 && (xmlNode.Attributes == null || xmlNode.Attributes.Count == 0))
            { }
            else if (xmlNode.ChildNodes.Count == 1 && xmlNode.ChildNodes[0].NodeType == XmlNodeType.Text)
            {
                bool HasAttribute = xmlNode.Attributes.Count > 0;
                // Without attributes the text is written as "name": "text" in an object, or as a
                // bare string inside an array.
                if (!HasAttribute)
                {
                    if (!InArray)
                    {
                        sBuild.Append("\"" + xmlNode.Name + "\": \"" + JsonHelper.EscapeJsonString(xmlNode.InnerText) + "\",");
                    }
                    else
                    {
                        sBuild.Append("\"" + JsonHelper.EscapeJsonString(xmlNode.InnerText) + "\",");
                    }

                }
                else
                {
                    // Outside an array the attributes become sibling keys next to the text, so <p
                    // id="7">x</p> gives "p": "x","id": "7",. Inside an array they are wrapped in
                    // an object keyed by the element name plus X.
                    if (!InArray)
                    {
                        sBuild.Append("\"" + xmlNode.Name + "\": \"" + JsonHelper.EscapeJsonString(xmlNode.InnerText) + "\",");

                        foreach (XmlAttribute _Attribute in xmlNode.Attributes)
                            sBuild.Append("\"" + _Attribute.Name + "\": \"" + JsonHelper.EscapeJsonString(_Attribute.Value) + "\",");
                    }
                    else
                    {

                        sBuild.Append("\"" + xmlNode.Name + "X\":{");
                        sBuild.Append("\"" + xmlNode.Name + "\": \"" + JsonHelper.EscapeJsonString(xmlNode.InnerText) + "\",");
                        foreach (XmlAttribute _Attribute in xmlNode.Attributes)
                            sBuild.Append("\"" + _Attribute.Name + "\": \"" + JsonHelper.EscapeJsonString(_Attribute.Value) + "\",");
                        sBuild.Append("},");
                    }
                }
            }
            else if (xmlNode.ChildNodes.Count == 0 && xmlNode.Attributes.Count > 0)
            {
                // Several attributes go into an object keyed by the element name plus X. A single
                // attribute is written on its own and the element name is dropped, so <q a="1"/>
                // gives "a": "1",.
                bool HasMoreAttributes = xmlNode.Attributes.Count > 1;
                if (HasMoreAttributes)
                {
                    sBuild.Append("\"" + xmlNode.Name + "X\":{");
                    foreach (XmlAttribute _Attribute in xmlNode.Attributes)
                        sBuild.Append("\"" + _Attribute.Name + "\": \"" + JsonHelper.EscapeJsonString(_Attribute.Value) + "\",");
                    sBuild.Append("},");
                }
                else
                {
                    sBuild.Append("\"" + xmlNode.Attributes[0].Name + "\": \"" + JsonHelper.EscapeJsonString(xmlNode.Attributes[0].Value) + "\",");
                }
            }
            else
            {
                // Inside an array the member is wrapped in braces so it forms a single array
                // element.
                if (InArray)
                    sBuild.Append("{");
                bool IsArray;
                bool HasArray;
                // HasArray tells whether any child name repeats, and IsArray whether all children
                // share one name.
                int[][] _ArrayGroup = FindArrayInChildrenNodes(xmlNode, out HasArray, out IsArray);
                if (HasArray)
                {
                    if (IsArray)
                    {
                        // All children share one name, so the element becomes an array and each
                        // child is formatted as an array element.
                        sBuild.Append("\"" + xmlNode.Name + "\":[");
                        foreach (XmlNode _child in xmlNode.ChildNodes)
                        {
                            FormatXmlNode(sBuild, _child, true);
                        }
                        sBuild.Append("],");
                    }
                    else
                    {
                        // With mixed names, each repeated-name group becomes a NewArrayK array and
                        // each unique child a NewNodeNK object, numbered separately in order of
                        // first appearance. <R><a>1</a><b>2</b><b>3</b></R> gives
                        // "R":{"NewNodeN0":{"a": "1",},"NewArray0":["2","3",],},.
                        sBuild.Append("\"" + xmlNode.Name + "\":{");

                        int _ArrayIndex = 0;
                        int _NodeIndex = 0;
                        foreach (int[] _Indexs in _ArrayGroup)
                        {
                            if (_Indexs.Length > 1)
                            {
                                string _Name = "NewArray" + _ArrayIndex;
                                sBuild.Append("\"" + _Name + "\":[");
                                for (int i = 0; i < _Indexs.Length; i++)
                                    FormatXmlNode(sBuild, xmlNode.ChildNodes[_Indexs[i]], true);
                                sBuild.Append("],");
                                _ArrayIndex++;
                            }
                            else
                            {
                                string _Name = "NewNodeN" + _NodeIndex;
                                sBuild.Append("\"" + _Name + "\":{");
                                FormatXmlNode(sBuild, xmlNode.ChildNodes[_Indexs[0]], false);
                                sBuild.Append("},");
                                _NodeIndex++;
                            }
                        }

                        sBuild.Append("},");
                    }
                }
                else
                {
                    // No name repeats, so each child is written as a member of one object.
                    sBuild.Append("\"" + xmlNode.Name + "\":{");
                    foreach (XmlNode _child in xmlNode.ChildNodes)
                    {
                        FormatXmlNode(sBuild, _child, false);
                    }
                    sBuild.Append("},");
                }
                if (InArray)
                    sBuild.Append("},");
            }
        }
        private static int[][] FindArrayInChildrenNodes(XmlNode xmlNode, out bool HasArray, out bool IsArray)
        {
            HasArray = false;
            IsArray = false;
            // Returns null with both flags false for fewer than two children; FormatXmlNode reads
            // the groups only when HasArray is true and IsArray is false.
            if (xmlNode == null || xmlNode.ChildNodes.Count <= 1)
            {
                return null;
            }

            int ChildNodesCount = xmlNode.ChildNodes.Count;
            bool[,] hasSameBoolean = new bool[ChildNodesCount, ChildNodesCount];
            for (int i = 0; i < ChildNodesCount; i++)
            {
                for (int j = 0; j < ChildNodesCount; j++)
                {
                    hasSameBoolean[i, j] = false;
                }
            }

            // Sets hasSameBoolean[i, j] only for j greater than i when the two names match
            // ignoring case, so each pair is recorded once.
            for (int i = 0; i < ChildNodesCount; i++)
            {
                for (int j = (i + 1); j < ChildNodesCount; j++)
                {
                    if (string.Compare(xmlNode.ChildNodes[i].Name, xmlNode.ChildNodes[j].Name, true) == 0)
                    {
                        hasSameBoolean[i, j] = true;
                    }
                }
            }

            ArrayList[] Group = new ArrayList[ChildNodesCount];
            bool[] _Grouped = new bool[ChildNodesCount];
            // Each child not yet grouped starts a group holding itself and every later child of
            // the same name, and those later children are marked as grouped, so Group stays null
            // at their positions. For names a, b, b the groups are [0] and [1, 2].
            for (int i = 0; i < ChildNodesCount; i++)
            {
                if (_Grouped[i])
                    continue;
                //用来放置每一个节点相同的在XmlDocument.ChildNodes索引里面的值
                Group[i] = new ArrayList();
                Group[i].Add(i);
                for (int j = 0; j < ChildNodesCount; j++)
                {
                    if (hasSameBoolean[i, j])
                    {
                        Group[i].Add(j);
                        _Grouped[j] = true;
                    }
                }
            }
            int Index = 0;
            int[][] ArrayGroup = new int[ChildNodesCount][];
            // Groups are flattened in order of first appearance, and any group of more than one
            // sets HasArray.
            foreach (ArrayList _arrmatch in Group)
            {
                //相同的节点个数
                if (_arrmatch == null || _arrmatch.Count == 0)
                { }
                else
                {
                    if (_arrmatch.Count > 1)
                    {
                        HasArray = true;
                    }
                    // A group that covers every child means all names match; the loop stops there
                    // and leaves ArrayGroup empty, since FormatXmlNode uses only the IsArray flag
                    // in that case.
                    if (_arrmatch.Count == ChildNodesCount)
                    {
                        IsArray = true;
                        break;
                    }
                    else
                    {
                        ArrayGroup[Index] = new int[_arrmatch.Count];
                        int Inner = 0;
                        foreach (object _index in _arrmatch)
                        {
                            ArrayGroup[Index][Inner] = Convert.ToInt32(_index);
                            Inner++;
                        }
                        Index++;
                    }
                }

            }
            // Trims the unused tail left by the null entries, so the result holds one entry per
            // group.
            Array.Resize(ref ArrayGroup, Index);
            return ArrayGroup;

        }
    }



}
