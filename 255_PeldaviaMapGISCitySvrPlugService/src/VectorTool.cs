/*
 * VectorTool builds ASP.NET TreeViews from XML config files under appPath's Conf\Servers folder: a
 * list of services from ServiceConfig.xml, and a checkbox list of one service's layers from
 * <serverName>.xml, where each layer's Aux1 text sets its checked state. SaveSpatialShowLayer
 * writes the checkbox states back into Aux1 by pairing tree children with gis:Layer elements by
 * position, so it expects the tree that ShowLayerTree built from the same file. Creating config
 * files is handed to Vector, and two test methods fetch the service's REST MapServer description
 * and an exported PNG over HTTP.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Collections;
using Peldavia_MapGISCitySvr_Vector;
using System.Net;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Xml;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 矢量服务工具箱
    /// </summary>
    public class VectorTool
    {
        /// <summary>
        /// 显示矢量服务管理树
        /// </summary>
        /// <param name="treeView"></param>
        /// <param name="appPath"></param>
        public void ShowServerTree(TreeView treeView, string appPath)
        {
            if (File.Exists(appPath + @"\Conf\Servers\ServiceConfig.xml"))
            {
                XElement servers = XElement.Load(appPath + @"\Conf\Servers\ServiceConfig.xml");
                XNamespace gis = "http://Peldavia.MapGISCitySvr.Xsd";
                // Server elements are matched without a namespace, but their children are read in
                // the gis namespace; a Server with an empty ServiceName is skipped.
                IEnumerable<XElement> vectorServerInfor = from infor in servers.Elements("Server") where !string.IsNullOrEmpty(infor.Element(gis + "ServiceName").Value) select infor;
                // Count() runs the deferred query once, and the foreach below runs it again over
                // the same loaded XML.
                if (vectorServerInfor.Count() > 0)
                {
                    foreach (var vectorServer in vectorServerInfor)
                    {
                        // The text shows the name and description, e.g. "roads(city roads)", while
                        // Value keeps only the bare name "roads".
                        AddTreeNode(treeView, vectorServer.Element(gis + "ServiceName").Value + "(" + vectorServer.Element(gis + "Describe").Value + ")", vectorServer.Element(gis + "ServiceName").Value);
                    }
                }
                else
                {
                    // This placeholder has an empty Value; if ServiceConfig.xml does not exist, no
                    // node is added at all.
                    AddTreeNode(treeView, "无法取到服务列表", "");
                }
            }
        }

        /// <summary>
        /// 添加树节点
        /// </summary>
        private void AddTreeNode(TreeView treeView, string nodeValue, string serverName)
        {
            // This is a top-level node without a checkbox, used for services and for status
            // messages.
            TreeNode tNode = new TreeNode();
            tNode.Text = nodeValue;
            tNode.Value = serverName;
            treeView.Nodes.Add(tNode);
        }
        /// <summary>
        /// 添加树节点
        /// </summary>
        private void AddTreeNode(TreeNode treeNode, string nodeValue, string serverName, bool isChecked)
        {
            // This is a checkable child node under the given parent, used for one layer each.
            TreeNode tNode = new TreeNode();
            tNode.Text = nodeValue;
            tNode.Value = serverName;
            tNode.Checked = isChecked;
            tNode.ShowCheckBox = true;
            treeNode.ChildNodes.Add(tNode);
        }


        /// <summary>
        /// 将XSD的string类型转换为Bool
        /// </summary>
        /// <param name="stringBool"></param>
        /// <returns></returns>
        private bool TranBoolFromString(string stringBool)
        {
            // The match ignores case, so "True" gives true; "yes", "1" or "" give false, and
            // stringBool must not be null.
            switch (stringBool.ToLower())
            {
                case "true": return true;
                case "false": return false;
                default: return false;
            }
        }

        /// <summary>
        /// 判断文件是否位于指定目录之下
        /// </summary>
        private static bool IsInsideFolder(string folder, string filePath)
        {
            try
            {
                // GetFullPath resolves "." and ".." segments, so the check compares real locations
                // rather than the raw strings.
                string baseFull = Path.GetFullPath(folder);
                if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    // The trailing separator keeps a sibling folder such as "ServersX" from
                    // passing as inside "Servers".
                    baseFull += Path.DirectorySeparatorChar;
                }
                string full = Path.GetFullPath(filePath);
                // Example: folder C:\app\Conf\Servers\ and serverName "..\web" give
                // C:\app\Conf\web.xml, which does not start with the base, so the result is false.
                return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                // Any exception from path handling, such as illegal characters, counts as outside.
                return false;
            }
        }
        /// <summary>
        /// 获取服务管理树
        /// </summary>
        /// <param name="treeView"></param>
        /// <param name="serverName"></param>
        /// <param name="appPath"></param>
        public void ShowLayerTree(TreeView treeView, string serverName, string appPath)
        {
            // The containment check runs before the existence check, so a serverName with ".."
            // segments that leaves the Servers folder is reported as not existing.
            if (IsInsideFolder(appPath + @"\Conf\Servers\", appPath + @"\Conf\Servers\" + serverName + ".xml")
                && File.Exists(appPath + @"\Conf\Servers\" + serverName + ".xml"))
            {
                try
                {
                    XElement layers = XElement.Load(appPath + @"\Conf\Servers\" + serverName + ".xml");
                    XNamespace gis = "http://Peldavia.MapGISCitySvr.Xsd";
                    // Layers come from gis:layers/gis:Layer, in document order, and those with an
                    // empty LayerName are left out.
                    IEnumerable<XElement> layerInfor = from infor in layers.Elements(gis + "layers").Elements(gis + "Layer") where !string.IsNullOrEmpty(infor.Element(gis + "LayerName").Value) select infor;

                    TreeNode fatherNode = new TreeNode();
                    fatherNode.Value = "图层列表";
                    fatherNode.Checked = true;
                    if (layerInfor.Count() > 0)
                    {
                        foreach (var vectorServer in layerInfor)
                        {
                            // Each layer becomes a child with an empty Value, checked when its
                            // Aux1 text is "true"; a Layer without Aux1 throws and ends up in the
                            // catch below.
                            AddTreeNode(fatherNode, vectorServer.Element(gis + "LayerName").Value, "", TranBoolFromString(vectorServer.Element(gis + "Aux1").Value));
                        }
                        // The root is added only when at least one layer was found, so Nodes[0] is
                        // this root when SaveSpatialShowLayer runs.
                        treeView.Nodes.Add(fatherNode);
                    }
                    else
                    {
                        AddTreeNode(treeView, "无法取到服务列表", "");
                    }
                }
                catch
                {
                    // Any failure while loading or reading the file shows a single message node
                    // instead of a partial tree.
                    AddTreeNode(treeView, "没有矢量图层", "");
                }
            }
            else
            {
                AddTreeNode(treeView, "此服务不存在", "");
            }

        }

        /// <summary>
        /// 保存哪些图层可见
        /// </summary>
        /// <param name="treeView"></param>
        /// <param name="serverName"></param>
        /// <param name="appPath"></param>
        public ReturnInfo SaveSpatialShowLayer(TreeView treeView, string serverName, string appPath)
        {
            // No backslash is inserted after appPath here, so this path only works when appPath
            // already ends with a separator.
            if (IsInsideFolder(appPath + @"Conf\Servers\", appPath + @"Conf\Servers\" + serverName + ".xml")
                && File.Exists(appPath + @"Conf\Servers\" + serverName + ".xml"))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, loading does not fetch external DTDs or entities named in
                    // the file.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(appPath + @"Conf\Servers\" + serverName + ".xml");
                    // The tag lookup uses the qualified name, so it only finds layers written with
                    // the "gis" prefix.
                    SaveSpatialShowLayer(treeView, xmlDoc.GetElementsByTagName("gis:Layer"));
                    // The edited document overwrites the same file it was loaded from.
                    xmlDoc.Save(appPath + @"Conf\Servers\" + serverName + ".xml");
                }
                catch (Exception e)
                {
                    // Load, edit or save failures come back as false with the exception message
                    // instead of being thrown.
                    return new ReturnInfo(false, e.Message);
                }
                return new ReturnInfo(true, "");
            }
            else
            {
                return new ReturnInfo(false, "服务不存在");
            }
        }

        /// <summary>
        /// 保存图层显示配置
        /// </summary>
        /// <param name="treeView"></param>
        /// <param name="xmlnode_Feature"></param>
        private void SaveSpatialShowLayer(TreeView treeView, XmlNodeList xmlnode_Feature)
        {
            // Layer i is paired with child i of the first root node, so the XML order and the tree
            // order must match.
            for (int i = 0; i < xmlnode_Feature.Count; i++)
            {
                // A layer is written only if its LayerName equals the node text and it has an Aux1
                // element; on a mismatch it is left unchanged.
                if ((xmlnode_Feature[i] as XmlElement).GetElementsByTagName("LayerName", "http://Peldavia.MapGISCitySvr.Xsd")[0].InnerText == treeView.Nodes[0].ChildNodes[i].Text
                    && (xmlnode_Feature[i] as XmlElement).GetElementsByTagName("Aux1", "http://Peldavia.MapGISCitySvr.Xsd").Count > 0)
                {
                    // Writing "true" or "false" matches what TranBoolFromString reads back when
                    // the tree is rebuilt.
                    if (treeView.Nodes[0].ChildNodes[i].Checked)
                    {
                        (xmlnode_Feature[i] as XmlElement).GetElementsByTagName("Aux1", "http://Peldavia.MapGISCitySvr.Xsd")[0].InnerText = "true";
                    }
                    else
                    {
                        (xmlnode_Feature[i] as XmlElement).GetElementsByTagName("Aux1", "http://Peldavia.MapGISCitySvr.Xsd")[0].InnerText = "false";
                    }
                }
            }
        }
        /// <summary>
        /// 创建矢量的配置文件
        /// </summary>
        /// <param name="name"></param>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="gisname"></param>
        /// <param name="path_config"></param>
        /// <returns></returns>
        public ReturnInfo CreateVectorConfig(string name, string ip, string port, string Describe, string gisname, string path_config)
        {
            Vector vector = new Vector();
            try
            {
                // Any exception from Vector is turned into a failed ReturnInfo carrying its
                // message.
                return vector.setVectorconfig(name, ip, port, Describe, gisname, path_config);
            }
            catch (Exception e)
            {
                return new ReturnInfo(false, e.Message);
            }
        }


        /// <summary>
        /// 创建矢量的配置文件
        /// </summary>
        /// <param name="name"></param>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="gisname"></param>
        /// <param name="path_config"></param>
        /// <returns></returns>
        public ReturnInfo CreateVectorConfig_Reset(string name, string ip, string port, string Describe, string gisname, string path_config)
        {
            Vector vector = new Vector();
            try
            {
                // This calls a different Vector method than CreateVectorConfig above, passing true
                // before Describe, which comes last here.
                return vector.CreateVectorConfig(name, ip, port, gisname, path_config, true, Describe);
            }
            catch (Exception e)
            {
                return new ReturnInfo(false, e.Message);
            }
        }
        /// <summary>
        /// 测试矢量服务是否启用
        /// </summary>
        /// <param name="serverName"></param>
        /// <returns></returns>
        public string TestVectorInforFromServerName(string serverName, string virtualPath)
        {
            WebClient sClient = new WebClient();
            string strGetRst = "";
            try
            {
                // The response body is decoded as UTF-8 text.
                sClient.Encoding = System.Text.Encoding.UTF8;
                // The request is a GET for virtualPath + the MapREST path + serverName +
                // "/MapServer".
                strGetRst = sClient.DownloadString(new Uri(virtualPath + "/Services/Peldavia_MapGISCitySvr_Map/REST/MapREST.svc/" + serverName + "/MapServer"));
            }
            catch
            {
                // Any download failure yields "", the same as an empty response body.
                return "";
            }
            return strGetRst;
        }
        /// <summary>
        /// 根据服务名位置生成图片
        /// </summary>
        public bool TestVectorImgFromServerName(string serverName, string mapExtent, string virtualPath,string appPath)
        {
            WebClient sClient = new WebClient();
            try
            {
                // mapExtent is put into the bbox query unchanged; the other parameters, including
                // a 256x256 transparent PNG, are fixed.
                byte[] x = sClient.DownloadData(new Uri(virtualPath + "/Services/Peldavia_MapGISCitySvr_Map/REST/MapREST.svc/" + serverName + "/MapServer/export?bbox="+mapExtent+"&bboxSR=1&layerdefs=0:POP2000>1000000;5:AREA>100000&size=256,256&imageSR=256&format=png&transparent=true&dpi=96&f=json"));
                // A response of 10 bytes or fewer is treated as no image.
                if (x != null && x.Length>10)
                {
                    if (System.IO.File.Exists(appPath + "/pic/VectorTest.png"))
                    {
                        // The old test image is deleted first, so a stale file from an earlier
                        // test cannot remain.
                        System.IO.File.Delete(appPath + "/pic/VectorTest.png");
                    }
                    Helptool helptool = new Helptool();
                    // The result depends on Helptool.CreateFile writing the downloaded bytes to
                    // the same fixed path.
                    if (helptool.CreateFile(appPath + "/pic/VectorTest.png", x))
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                // Network, file or write errors all return false.
                return false;
            }
        }
    }
}
