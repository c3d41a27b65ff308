/*
 * Describes one hit of a coordinate query as a serializable record: layer id and name, matched
 * value, display field, attribute set, geometry and geometry type. The string members start with
 * fixed defaults and the geometry type with Point, and geometry stays null until assigned. The
 * copy constructor builds a new item by copying each data member from another. Unknown incoming
 * members are kept in ExtensionData.
 */
using System;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    // The Lawer's Geometry and Attributes, not the namespaces Peldavia.MapGISCitySvr.Geometry (122) and
    // Peldavia.MapGISCitySvr.Lawer.Attributes (which 145 imports) that the one assembly also holds.
    using Geometry = Peldavia.MapGISCitySvr.Lawer.Base.Geometry;
    using Attributes = Peldavia.MapGISCitySvr.Lawer.Base.Attributes;
    /// <summary>
    /// 坐标查询命中实体
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/civ")]
    public class SnapResultItem : IExtensibleDataObject
    {
        private Geometry geometry0;

        public ExtensionDataObject ExtensionData { get; set; }        

        public SnapResultItem()
        { }
        /// <summary>
        /// Copies the seven data members; geometryType goes out as its name and is parsed back into
        /// the enum. ExtensionData is not copied, and a null obj throws.
        /// </summary>
        public SnapResultItem(SnapResultItem obj)
        {
            this.layerId = obj.layerId;
            this.layerName = obj.layerName;
            this.value = obj.value;
            this.displayFieldName0 = obj.displayFieldName;

            this.attributes = obj.attributes;
            this.geometryType = obj.geometryType;
            this.GeomTry = obj.GeomTry;
        }

        //查询图层ID
        private string layerId0 = "0";
        //查询图层名称
        private string layerName0 = "供水管网";
        //查询命中结果的值
        private string value0 = "查询取值";
        //显示字段
        private string displayFieldName0 = "供水管网";

        /// <summary>
        /// The backing strings above hold fixed defaults until set, e.g. layerId reads "0" on a new
        /// item.
        /// </summary>
        [DataMember(Order = 0,Name="layerId")]
        public string layerId
        { get { return layerId0; } set { layerId0 = value; } }

        [DataMember(Order = 1, Name = "layerName")]
        public string layerName
        { get { return layerName0; } set { layerName0 = value; } }

        [DataMember(Order = 2, Name = "value")]
        public string value
        {
            get { return value0; }
            set { value0 = value; }
        }

        [DataMember(Order = 3, Name = "displayFieldName")]
        public string displayFieldName
        {
            get { return displayFieldName0; }
            set { displayFieldName0 = value; }
        }

        /// <summary>
        /// Starts as a new Attributes, so attributes is not null unless null is assigned.
        /// </summary>
        private Attributes atts = new Attributes();
        [DataMember(Order = 4, Name = "attributes")]
        public Attributes attributes
        {
            get { return atts; }
            set { atts = value; }
        }

        /// <summary>
        /// Stored as GeometryTypeEnum. The getter writes the enum name, e.g. Point gives "Point",
        /// and the setter uses Enum.Parse, which here is case-sensitive and throws on an unknown
        /// name or null.
        /// </summary>
        private GeometryTypeEnum geotype = GeometryTypeEnum.Point;
        [DataMember(Order = 5, Name = "geometryType")]
        public string geometryType
        {
            get { return geotype.ToString(); }
            set { geotype = (GeometryTypeEnum)Enum.Parse(typeof(GeometryTypeEnum), value); }
        }

        /// <summary>
        /// Order 4 is shared with attributes; DataContractSerializer orders equal-Order members
        /// alphabetically, so "attributes" is written before "geometry", and geometryType follows
        /// at Order 5.
        /// </summary>
        [DataMember(Order = 4, Name = "geometry")]
        public Geometry GeomTry
        {
            get { return geometry0; }
            set { geometry0 = value; }
        }
    }
}
