/*
 * Holds a map's data source and its list of layers, with a deep Clone, an XML reader and lookups
 * by layer id. XmlToLayers walks the "layers" elements under the document root. It hands each
 * DataSource and Layer child to the single-item parsers as a small standalone document.
 * GetFeatureByID and both AllIDs overloads scan Layers in order and treat each layer's string ID
 * as an integer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Xml.Linq;

namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    /// <summary>
    /// 要素集集合
    /// </summary>
    [DataContract(Namespace = "http://www.mapgis.com.cn/civ")]
    public class FeatureLayers : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        public FeatureLayers()
        {
            datasource = new DataSource();
            layers = new List<FeatureLayer>();
        }

        /// <summary>
        /// Clones the data source and every layer, so the copy shares no layer objects with this
        /// instance.
        /// </summary>
        public FeatureLayers Clone()
        {
            FeatureLayers objLayers = new FeatureLayers();
            objLayers.MapDataSource = this.MapDataSource.Clone();
            foreach (var layer in this.Layers)
            {
                objLayers.Layers.Add(layer.Clone());
            }
            return objLayers;
        }

        private DataSource datasource;
        /// <summary>
        /// 数据源
        /// </summary>
        public DataSource MapDataSource
        {
            get { return datasource; }
            set { datasource = value; }
        }

        private List<FeatureLayer> layers;
        /// <summary>
        /// 要素集集合
        /// </summary>
        [DataMember(Order = 1)]
        public List<FeatureLayer> Layers
        {
            get { return layers; }
            set { layers = value; }
        }

        /// <summary>
        /// XmlDocument转为FeatureLayers对象
        /// </summary>
        /// <param name="xmldoc"></param>
        /// <param name="tagName"></param>
        /// <returns></returns>
        public static FeatureLayers XmlToLayers(XmlDocument xmldoc, String tagName)
        {
            // tagName only decides whether parsing happens at all; the walk below looks at root
            // children with local name "layers", whatever tagName was.
            if (string.IsNullOrEmpty(tagName))
                return null;
            XmlNodeList nodeLst = xmldoc.GetElementsByTagName(tagName);
            if (nodeLst.Count < 1)
                return null;

            XDocument doc = XDocument.Parse(xmldoc.InnerXml);
            FeatureLayers fls = new FeatureLayers();
            foreach (XElement xele in doc.Root.Elements())
            {
                // Names are compared by local name, so the prefix on layers, DataSource and Layer
                // does not matter here, unlike the gis-prefixed lookups in
                // FeatureLayer.XmlToFeature.
                if (xele.Name.LocalName != "layers")
                    continue;
                foreach (XElement ele in xele.Elements())
                {
                    if (ele.Name.LocalName == "DataSource")
                    {
                        XmlDocument xmldoc1 = new XmlDocument();
                        xmldoc1.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><doc>" + ele.ToString() + "</doc>");
                        // If several DataSource elements appear, the last one replaces the earlier
                        // ones.
                        fls.MapDataSource = DataSource.XmlToDataSource(xmldoc1, "doc");
                    }
                    if (ele.Name.LocalName == "Layer")
                    {
                        XmlDocument xmldoc1 = new XmlDocument();
                        // The Layer's ID attribute is copied onto the layer wrapper because
                        // XmlToFeature reads the ID from the matched element itself. A Layer
                        // without an ID throws NullReferenceException.
                        xmldoc1.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><layer ID=\"" + ele.Attribute("ID").Value + "\">" + ele.ToString() + "</layer>");
                        fls.layers.Add(FeatureLayer.XmlToFeature(xmldoc1, "layer"));
                    }
                }
            }

            return fls;
        }

        /// <summary>
        /// 根据图层索引获取图层
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public FeatureLayer GetFeatureByID(int id)
        {
            if (this.Layers == null || this.Layers.Count < 1)
                return null;
            for (int i = 0; i < this.Layers.Count; i++)
            {
                // Ids are compared as strings, so a layer with ID "07" does not match 7, and the
                // first match in list order is returned.
                if (this.Layers[i].ID != id.ToString())
                    continue;
                return this.Layers[i];
            }

            return null;
        }

        /// <summary>
        /// 获取全部图层索引集合
        /// </summary>
        /// <returns></returns>
        public int[] AllIDs()
        {
            // Returns null, not an empty array, for a null or empty list; int.Parse throws
            // FormatException on a non-numeric ID.
            if (this.Layers == null || this.Layers.Count < 1)
                return null;
            List<int> ids = new List<int>();
            for (int i = 0; i < this.Layers.Count; i++)
            {
                ids.Add(int.Parse(this.Layers[i].ID));
            }
            return ids.ToArray();
        }

        /// <summary>
        /// 获取全部指定状态的图层索引集合
        /// </summary>
        /// <returns></returns>
        public int[] AllIDs(bool defVisble)
        {
            if (this.Layers == null || this.Layers.Count < 1)
                return null;
            List<int> ids = new List<int>();
            for (int i = 0; i < this.Layers.Count; i++)
            {
                // Keeps only layers whose Visible equals defVisble. When layers exist but none
                // match, the result is an empty array rather than null.
                if (defVisble != this.Layers[i].Visible)
                    continue;
                ids.Add(int.Parse(this.Layers[i].ID));
            }
            return ids.ToArray();
        }
    }
}
