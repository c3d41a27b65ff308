using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    [DataContract(Namespace = "http://maps.example/civ")]
    public class LayerInfo : IExtensibleDataObject
    {
        /// <summary>
        /// 图层的类型枚举
        /// </summary>
        private DatasEnum type;
        /// <summary>
        /// 几何体的类型
        /// </summary>
        private Filter_Con_Geom.GeomeFilterTypeEnum geometrytype;
        private string copyright;

        /// <summary>
        /// The parent is kept as a full FeatureLayer object, while sub-layers are kept only as
        /// integer IDs.
        /// </summary>
        private FeatureLayer parentLayer;
        private List<int> subLayers;

        private Envelope fullextent;
        private string displayfield;
        private List<MapGISField> fields;

        /// <summary>
        /// Keeps undeclared members of incoming messages across a serialization round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Called first by both constructors so the collections and objects exist before anything
        /// is copied. A new layer therefore starts as a Feature layer with Point geometry, an empty
        /// extent, no fields and no sub-layers.
        /// </summary>
        private void Init()
        {
            this.type = DatasEnum.Feature;
            this.geometrytype = Filter_Con_Geom.GeomeFilterTypeEnum.Point;
            this.fullextent = new Envelope();
            this.fields = new List<MapGISField>();

            this.parentLayer = new FeatureLayer();
            this.subLayers = new List<int>();
        }

        /// <summary>
        /// Until they are set, the ID reads "-1", the name is empty and both scales are 0.
        /// </summary>
        private string id0 = "-1";
        private string featureName = "";
        private double minscale = 0;
        private double maxscale = 0;
        public LayerInfo()
        {
            Init();
        }

        /// <summary>
        /// Each argument may be null. A null layer keeps the defaults from Init. A null parent or a
        /// null sub-layer array sets that member to null instead of keeping the default object or
        /// list.
        /// </summary>
        public LayerInfo(FeatureLayer layer, FeatureLayer parentLayer, int[] subLayers)
        {
            Init();
            if (layer != null)
            {
                this.ID = layer.ID;
                this.FeatureName = layer.FeatureName;
                // Type and GeometryType go through their string setters, so a name unknown to
                // DatasEnum or GeomeFilterTypeEnum throws here.
                this.Type = layer.Type;
                this.GeometryType = layer.GeometryType;
                this.MinScale = layer.MinScale;
                this.MaxScale = layer.MaxScale;
                this.Extent = layer.Extent;
                this.DisplayField = layer.DisplayField;
                this.Fields = layer.Fields;
            }

            if (parentLayer != null)
            {
                this.ParentLayer = parentLayer;
            }
            else
            {
                this.ParentLayer = null;
            }

            if (subLayers != null)
            {
                this.SubLayers.Clear();
                // Copies the array into a new list, so later changes to the caller's array do not
                // reach this layer.
                this.SubLayers = new List<int>(subLayers);
            }
            else
            {
                this.SubLayers = null;
            }
        }

        /// <summary>
        /// 图层的ID
        /// </summary>
        [DataMember(Order = 0, Name = "id")]
        public string ID { get => id0; set => id0 = value; }
        /// <summary>
        /// 图层的名称
        /// </summary>
        [DataMember(Order = 1, Name = "name")]
        public string FeatureName { get => featureName; set => featureName = value; }
        /// <summary>
        /// 图层的类型
        /// </summary>
        [DataMember(Order = 2, Name = "type")]
        public string Type
        {
            get
            {
                return this.type.ToString();
            }
            set
            {
                // Case-sensitive parse: a value outside DatasEnum throws ArgumentException.
                this.type = (DatasEnum)Enum.Parse(typeof(DatasEnum), value, false);
            }
        }
        /// <summary>
        /// 几何体的类型
        /// </summary>
        [DataMember(Order = 3, Name = "geometryType")]
        public string GeometryType
        {
            get
            {
                return this.geometrytype.ToString();
            }
            set
            {
                // Accepts only GeomeFilterTypeEnum names, matched case-sensitively; anything else
                // throws ArgumentException.
                this.geometrytype = (Filter_Con_Geom.GeomeFilterTypeEnum)Enum.Parse(typeof(Filter_Con_Geom.GeomeFilterTypeEnum), value, false);
            }
        }

        /// <summary>
        /// 图层版权描述
        /// </summary>
        [DataMember(Order = 4)]
        public string copyrightText
        {
            get
            {
                // Always returns this fixed text, whatever value was set.
                return "示例公司";
            }
            set
            {
                this.copyright = value;
            }
        }

        /// <summary>
        /// 父亲图层
        /// </summary>
        [DataMember(Order = 5, Name = "parentLayer")]
        public FeatureLayer ParentLayer { get => parentLayer; set => parentLayer = value; }
        /// <summary>
        /// 子图层
        /// </summary>
        [DataMember(Order = 6, Name = "subLayers")]
        public List<int> SubLayers { get => subLayers; set => subLayers = value; }
        /// <summary>
        /// 图层最小显示比例尺
        /// </summary>
        [DataMember(Order = 7, Name = "minScale")]
        public double MinScale { get => minscale; set => minscale = value; }
        /// <summary>
        /// 图层最大显示比例尺
        /// </summary>
        [DataMember(Order = 8, Name = "maxScale")]
        public double MaxScale { get => maxscale; set => maxscale = value; }
        /// <summary>
        /// 图层几何图形最大范围
        /// </summary>
        [DataMember(Order = 9, Name = "extent")]
        public Envelope Extent { get => fullextent; set => fullextent = value; }
        /// <summary>
        /// 图层显示字段
        /// </summary>
        [DataMember(Order = 10, Name = "displayField")]
        public string DisplayField { get => displayfield; set => displayfield = value; }
        /// <summary>
        /// 字段集
        /// </summary>
        [DataMember(Order = 11, Name = "fields")]
        public List<MapGISField> Fields { get => fields; set => fields = value; }
    }
}
