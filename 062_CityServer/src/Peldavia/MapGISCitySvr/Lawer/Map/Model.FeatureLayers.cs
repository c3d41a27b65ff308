/*
 * Holds a map's data source and its list of feature layers, filled from an XML configuration by
 * XmlToLayers and then queried by layer ID. XmlToLayers walks the root's layers element and passes
 * each DataSource child and each Layer child to its own XML parser, collecting the results.
 * Lookups compare IDs as strings, while AllIDs parses them as integers. Only Layers is a data
 * member, so the data source stays out of the serialized form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Newtonsoft.Json;
namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    /// <summary>
    /// 描述要素图层
    /// </summary>
    [DataContract(Namespace = "http://maps.example/civ")]
    public class FeatureLayers : IExtensibleDataObject
    {
        private DataSource datasource;
        private List<FeatureLayer> layers;

        public ExtensionDataObject ExtensionData { get; set; }
        public FeatureLayers()
        {
            this.datasource = new DataSource();
            this.layers = new List<FeatureLayer>();
        }
        /// <summary>
        /// Produces an independent copy by calling Clone on the data source and on each layer
        /// instead of sharing the originals.
        /// </summary>
        public FeatureLayers Clone()
        {
            FeatureLayers layerCon = new FeatureLayers();
            layerCon.MapDataSource = this.MapDataSource.Clone();
            foreach (FeatureLayer layer in this.Layers)
            {
                layerCon.Layers.Add(layer.Clone());
            }
            return layerCon;
        }

        public DataSource MapDataSource { get => datasource; set => datasource = value; }

        [DataMember(Order = 1)]
        public List<FeatureLayer> Layers { get => layers; set => layers = value; }


        /// <summary>
        /// XML描述文件转换成该类
        /// </summary>
        /// <param name="xmldoc">XML文档类</param>
        /// <param name="tagName">开始遍历的结点名称</param>
        /// <returns>图层集合</returns>
        public static FeatureLayers XmlToLayers(XmlDocument xmldoc, string tagName)
        {
            // tagName only gates the call: if it is empty, or no element has that name, the result
            // is null. The walk itself always starts from the root's layers children.
            if (string.IsNullOrEmpty(tagName))
            {
                return null;
            }
            XmlNodeList layer_list = xmldoc.GetElementsByTagName(tagName);
            if (layer_list.Count < 1)
            {
                return null;
            }

            // Re-parses the same XML as an XDocument so the walk can use LINQ to XML element
            // access.
            XDocument xd = XDocument.Parse(xmldoc.InnerXml);
            FeatureLayers layerCon = new FeatureLayers();
            foreach (XElement eRoot in xd.Root.Elements())
            {
                if (eRoot.Name.LocalName == "layers")
                {
                    foreach (XElement e in eRoot.Elements())
                    {
                        if (e.Name.LocalName == "DataSource")
                        {
                            // Each DataSource element is wrapped in a doc root so
                            // DataSource.XmlToDataSource can start from "doc"; when there are
                            // several, the last one wins.
                            XmlDocument xmlDatasoure = new XmlDocument();
                            xmlDatasoure.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><doc>" + e.ToString() + "</doc>");
                            layerCon.MapDataSource = DataSource.XmlToDataSource(xmlDatasoure, "doc");
                        }
                        else if (e.Name.LocalName == "Layer")
                        {
                            // Each Layer element is wrapped in a layer root carrying its ID; a
                            // Layer without an ID attribute makes e.Attribute("ID") null and
                            // throws.
                            XmlDocument xmlLayer = new XmlDocument();
                            xmlLayer.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><layer ID=\"" + e.Attribute("ID").Value + "\">" + e.ToString() + "</layer>");
                            layerCon.layers.Add(FeatureLayer.XmlToFeature(xmlLayer, "layer"));
                        }
                    }
                }
            }
            return layerCon;
        }
        /// <summary>
        /// 在所有的配置文件对象里面根据图层ID获取图层对象
        /// </summary>
        /// <param name="id">图层ID</param>
        /// <returns></returns>
        public FeatureLayer GetFeatureByID(int id)
        {
            if (this.Layers == null
                || this.Layers.Count < 1)
            {
                return null;
            }
            for (int i = 0; i < this.Layers.Count; i++)
            {
                // IDs match as text, so a stored "007" is not found for id 7.
                if (this.Layers[i].ID == id.ToString())
                {
                    return this.Layers[i];
                }
            }
            return null;
        }
        /// <summary>
        /// 得到所有图层的ID
        /// </summary>
        /// <returns></returns>
        public int[] AllIDs()
        {
            // Gives null, not an empty array, when there are no layers.
            if (this.Layers == null
                || this.Layers.Count < 1)
            {
                return null;
            }
            List<int> layerIDs = new List<int>();
            for (int i = 0; i < this.Layers.Count; i++)
            {
                // Int32.Parse throws FormatException on any ID that is not an integer.
                layerIDs.Add(Int32.Parse(this.Layers[i].ID));
            }
            return layerIDs.ToArray();
        }
        /// <summary>
        /// 得到默认显示的图层数组
        /// </summary>
        /// <returns></returns>
        public int[] AllIDs(bool defVisble)
        {
            if (this.Layers == null
                || this.Layers.Count < 1)
            {
                return null;
            }
            List<int> layerIDs = new List<int>();
            for (int i = 0; i < this.Layers.Count; i++)
            {
                // Keeps only layers whose Visible equals defVisble; if none match, the result is
                // an empty array, unlike the null returned when there are no layers.
                if (defVisble != this.Layers[i].Visible)
                {
                    continue;
                }
                layerIDs.Add(Int32.Parse(this.Layers[i].ID));
            }
            return layerIDs.ToArray();
        }
    }
}
