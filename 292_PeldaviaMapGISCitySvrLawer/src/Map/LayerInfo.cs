using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    /// <summary>
    /// 图层详细信息类
    /// </summary>
    [DataContract(Namespace = "http://www.mapgis.com.cn/civ")]
    public class LayerInfo : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// The second assignment of type and of geometrytype wins, so the defaults are Feature and
        /// Point; the containers and parentLayer start non-null.
        /// </summary>
        private void Init()
        {
          type = DatasEnum.Tile;
          type = DatasEnum.Feature;

            geometrytype = Filter_Con_Geom.GeomeFilterTypeEnum.Envelope;
            geometrytype = Filter_Con_Geom.GeomeFilterTypeEnum.Point;

            fullextent = new Envelope();
            fields = new List<MapGISField>();

            parentLayer = new FeatureLayer();
            subLayers = new List<int>();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public LayerInfo()
        {
            Init();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="layer">图层</param>
        /// <param name="parentLayer">父图层</param>
        /// <param name="subLayers">子图层ID数组</param>
        public LayerInfo(FeatureLayer layer,FeatureLayer parentLayer, int[] subLayers)
        {
            // Init runs first, so a null layer leaves the defaults in place rather than nulls.
            Init();
            if (layer != null)
            {
                ID = layer.ID;
                FeatureName = layer.FeatureName;
                // Type and GeometryType are copied through their strings. layer.GeometryType must
                // name a GeomeFilterTypeEnum member: an empty value throws ArgumentException, and
                // null throws ArgumentNullException.
                Type = layer.Type;
                GeometryType = layer.GeometryType;
                MinScale = layer.MinScale;
                MaxScale = layer.MaxScale;
                // Extent and Fields refer to the layer's own objects, so changes made through
                // either one are visible in both.
                Extent = layer.Extent;
                DisplayField = layer.DisplayField;
                Fields = layer.Fields;
            }
            if (parentLayer != null)
            {
                // A null parentLayer replaces Init's default with null, so ParentLayer is then
                // null rather than an empty layer.
                this.parentLayer = parentLayer;
            }           
           else
            {
                this.parentLayer = null;
            }
            if ((subLayers != null))
            {
                this.SubLayers.Clear();
                // The array is copied into a new list, so later changes to the caller's array are
                // not seen; a null array leaves SubLayers null.
                this.SubLayers = new List<int>(subLayers);
            }
            else
            {
               this.SubLayers=null;
            }

        }

        private String id0 = "-1";
        /// <summary>
        /// 要素集ID
        /// </summary>
        [DataMember(Order = 0, Name = "id")]
        public String ID
        {
            get { return id0; }
            set { id0 = value; }
        }
        private String featureName = "";
        /// <summary>
        /// 要素集名称
        /// </summary>
        [DataMember(Order = 1, Name = "name")]
        public String FeatureName
        {
            get { return featureName; }
            set { featureName = value; }
        }

        private DatasEnum type;
        /// <summary>
        /// 要素集类型
        /// </summary>
        [DataMember(Order = 2, Name = "type")]
        public String Type
        {
            get { return type.ToString(); }
            set { type = (DatasEnum)Enum.Parse(typeof(DatasEnum), value); }
        }

        private Filter_Con_Geom.GeomeFilterTypeEnum geometrytype;
        /// <summary>
        /// 几何元素类型
        /// </summary>
        [DataMember(Order = 3, Name = "geometryType")]
        public String GeometryType
        {
            get { return geometrytype.ToString(); }
            // Enum.Parse is case-sensitive here, and unknown names throw ArgumentException.
            set { geometrytype = (Filter_Con_Geom.GeomeFilterTypeEnum)Enum.Parse(typeof(Filter_Con_Geom.GeomeFilterTypeEnum), value); }
        }

        private string copyright;
        /// <summary>
        /// 版权文本
        /// </summary>
        [DataMember(Order = 4)]
        public string copyrightText
        {
            // The getter ignores any stored value and always returns the same fixed text, so that
            // text is what gets serialized.
            get { return "示例科技"; }
            set { copyright = value; }
        }
        private FeatureLayer parentLayer;

        /// <summary>
        /// 父图层
        /// </summary>
        [DataMember(Order = 5, Name = "parentLayer")]
        public FeatureLayer ParentLayer
        {
            get { return parentLayer; }
            set { parentLayer = value; }

        }
        private List<int> subLayers;

        /// <summary>
        ///子图层
        /// </summary>
        [DataMember(Order = 6, Name = "subLayers")]
        public List<int> SubLayers
        {
            get { return subLayers; }
            set { subLayers = value; }
        }
        
        private double minscale = 0;
        /// <summary>
        /// 图层最小比例尺
        /// </summary>
        [DataMember(Order = 7, Name = "minScale")]
        public double MinScale
        {
            get { return minscale; }
            set { minscale = value; }
        }
        private double maxscale = 0;
        /// <summary>
        /// 图层最大比例尺
        /// </summary>
        [DataMember(Order = 8, Name = "maxScale")]
        public double MaxScale
        {
            get { return maxscale; }
            set { maxscale = value; }
        }
        private Envelope fullextent;
        /// <summary>
        /// 图层最大范围
        /// </summary>
        [DataMember(Order = 9, Name = "extent")]
        public Envelope Extent
        {
            get { return fullextent; }
            set { fullextent = value; }
        }

        private String displayfield;
        /// <summary>
        /// 显示字段
        /// </summary>
        [DataMember(Order = 10, Name = "displayField")]

        public String DisplayField
        {
            get { return displayfield; }
            set { displayfield = value; }
        }


        
        private List<MapGISField> fields;
        /// <summary>
        /// 字段信息
        /// </summary>
        [DataMember(Order = 11, Name = "fields")]
        public List<MapGISField> Fields
        {
            get { return fields; }
            set { fields = value; }
        }
        
    }
    /// <summary>
    /// 查询图层结构信息
    /// </summary>
    [DataContract(Namespace = "http://www.mapgis.com.cn/civ")]
    public class SchemeResult:LayerInfo
    {
        /// <summary>
        /// The implicit call to the LayerInfo base constructor runs Init, so a SchemeResult starts
        /// with the same defaults.
        /// </summary>
        public SchemeResult()
        {
 
       }
     

    }

    
}
