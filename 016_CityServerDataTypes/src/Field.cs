/*
 * Describes one field of a layer or table: name, type name, alias, length, flags for nullable,
 * editable and visible, and an optional domain. The data member order fixes the property order in
 * serialized output. Clone copies every property and builds the domain through Domain.Clone.
 */
using System;
using System.Runtime.Serialization;//要引用这个类库
using System.Runtime.Serialization.Json;//要引用这个类库

namespace CityServer.DataTypes
{
    [DataContract(Namespace="http://www.civ-server.example/civ")]
    public class Field
    {
        /// <summary>
        /// Type names defined for fields; type is a plain string, and nothing here checks it
        /// against these values.
        /// </summary>
        public const string TYPE_INTEGER = "civFieldTypeInteger";
        public const string TYPE_SMALL_INTEGER = "civFieldTypeSmallInteger";
        public const string TYPE_DOUBLE = "civFieldTypeDouble";
        public const string TYPE_SINGLE = "civFieldTypeSingle";
        public const string TYPE_STRING = "civFieldTypeString";
        public const string TYPE_DATE = "civFieldTypeDate";
        public const string TYPE_GEOMETRY = "civFieldTypeGeometry";
        public const string TYPE_OID = "civFieldTypeOID";
        public const string TYPE_BLOB = "civFieldTypeBlob";
        public const string TYPE_GLOBAL_ID = "civFieldTypeGlobalID";
        public const string TYPE_RASTER = "civFieldTypeRaster";
        public const string TYPE_GUID = "civFieldTypeGUID";
        public const string TYPE_XML = "civFieldTypeXML";
        public const string TYPE_ELEMID = "civFieldTypeElemID";
        public const string TYPE_ORADATE = "civFieldTypeOraDate";

        /// <summary>
        /// Order gives the sequence in which members are written: name, type, alias, length,
        /// nullable, editable, domain, visible.
        /// </summary>
        [DataMember(Order=1)]
        public string name { get; set; }
        [DataMember(Order=2)]
        public string type { get; set; }
        [DataMember(Order=3)]
        public string alias { get; set; }
        /// <summary>
        /// EmitDefaultValue false leaves length out of the output when it is 0; the other members
        /// are written even when they hold defaults, such as nullable false.
        /// </summary>
        [DataMember(Order = 4,EmitDefaultValue=false)]
        public int length { get; set; }
        [DataMember(Order = 5)]
        public Boolean nullable { get; set; }
        [DataMember(Order=6)]
        public Boolean editable { get; set; }
        [DataMember(Order=7)]
        public Domain domain { get; set; }
        [DataMember(Order = 8)]
        public Boolean visible { get; set; }

        public Field Clone()
        {
            Field field = new Field();
            field.name = this.name;
            field.type = this.type;
            field.alias = this.alias;
            field.length = this.length;
            field.nullable = this.nullable;
            field.editable = this.editable;
            // The domain comes from Domain.Clone and is left null when this field has none.
            if (domain != null) field.domain = domain.Clone();
            field.visible = this.visible;
            return field;
        }
    }
}
