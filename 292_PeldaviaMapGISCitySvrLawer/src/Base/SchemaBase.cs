/*
 * Data-contract types for a layer's field schema and its features. MapGISField describes one field
 * and can be read from the first matching element of gis-prefixed XML. Att_Stru holds a list of
 * such fields, and Feature pairs an Attributes dictionary with a Geometry. Attributes and Att_Stru
 * each expose a private string DataMember that flattens their contents into quoted key/value text
 * when serialized, and those members' setters ignore input, so the text only goes outward. Every
 * class implements IExtensibleDataObject so that members unknown to the contract survive a round
 * trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    #region  域
    [DataContract(Namespace = "http://www.mapgis.com.cn/civ")]
    public class MapGISField : IExtensibleDataObject
    {
        #region 数据类型枚举
        /// <summary>
        /// BIN_DATA_TYPE is pinned to 13, the value BLOB_TYPE already reaches by counting from
        /// STR_TYPE = 0, so those two names share one value and TEXT_TYPE onward continues from 14.
        /// </summary>
        [DataContract]
        protected enum typeEnum
        {
            STR_TYPE = 0,			//字符串类型
            BYTE_TYPE,				//1字节整数类型
            BOOL_TYPE,				//布尔类型
            SHORT_TYPE,				//2字节整数类型
            LONG_TYPE,				//4字节整数类型
            INT64_TYPE,				//8字节整数类型
            FLOAT_TYPE,				//单精度浮点型
            DOUBLE_TYPE,			//双精度浮点型
            NUMERIC_TYPE,			//数值类型
            DATE_TYPE,				//日期类型
            TIME_TYPE,				//时间类型
            TIMESTAMP_TYPE,			//日期时间类型	
            BINARY_TYPE,			//二进制类型
            BLOB_TYPE,				//大二进制对象类型	
            BIN_DATA_TYPE = 13,		//二进制数据类型	
            TEXT_TYPE,				//文本类型
            PICTURE_TYPE,			//图片类型
            MAP_TYPE,				//图元类型
            SOUND_TYPE,				//声音类型
            VIDEO_TYPE,				//视频类型
            TABLE_TYPE,				//表格类型
            EXT_TYPE,				// 扩展类型
            IP_ADDRESS_TYPE			// IP类型
        }

        #endregion 数据类型枚举
        #region 类成员

        /// <summary>
        /// Keeps members the data contract serializer did not recognize so they can be written back
        /// out.
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }
        /// <summary>
        /// ID - 字段索引/序号
        /// </summary>
        protected string id;
        /// <summary>
        /// Name - 字段名称
        /// </summary>
        protected string name = "MapGISField";
        /// <summary>
        /// Type - 字段类型   用enum包裹以后传，分发的应用友好些
        /// </summary>
        protected typeEnum type = typeEnum.STR_TYPE;
        /// <summary>
        /// 字段别名
        /// </summary>
        protected string alias;
        /// <summary>
        /// 字段默认值
        /// </summary>
        protected string defVal;
        /// <summary>
        /// Text of gis:Shape and gis:ShapeVal; XmlToFeature stores an empty string when the element
        /// is missing.
        /// </summary>
        protected string shape;

        protected string shapeVal;
        /// <summary>
        /// 长度
        /// </summary>
        protected string length;
        /// <summary>
        /// Text of gis:PointLen, kept as a string like Length.
        /// </summary>
        protected string pointLen;
        /// <summary>
        /// True only when gis:AllowNull reads exactly 1.
        /// </summary>
        protected bool allowNull;
        /// <summary>
        /// 是否可见（gis:Mask 不为 true 时可见）
        /// </summary>
        protected bool visible;

        #endregion   类成员
        #region 构造函数

        /// <summary>
        /// Leaves name as MapGISField, type as STR_TYPE and visible false.
        /// </summary>
        public MapGISField()
        {
        }

        #endregion

        #region 公共方法
        /// <summary>
        /// Field-by-field copy through the public properties. The Type setter re-parses the enum
        /// name, and ExtensionData is shared with the copy.
        /// </summary>
        public MapGISField Clone()
        {
            MapGISField field = new MapGISField();
            field.ID = this.ID;
            field.Name = this.Name;
            field.Type = this.Type;
            field.Alias = this.Alias;
            field.DefVal = this.DefVal;
            field.Shape = this.Shape;
            field.ShapeVal = this.ShapeVal;
            field.Length = this.Length;
            field.PointLen = this.PointLen;
            field.AllowNull = this.AllowNull;
            field.Visible = this.Visible;
            field.ExtensionData = this.ExtensionData;
            return field;
        }

        #endregion

        #region Data Contract================数据序列化契约===========================================
        #region ID
        /// <summary>
        /// Carries no DataMember attribute, so the ID is not serialized with the field.
        /// </summary>
        public string ID
        {
            set
            {
                this.id = value;
            }
            get
            {
                return this.id;
            }
        }
        #endregion

        #region Name
        [DataMember(Order = 0, Name = "name")]
        public string Name
        {
            set
            {
                this.name = value;
            }
            get
            {
                return this.name;
            }
        }
        #endregion

        #region Type
        /// <summary>
        /// Stored as the enum and exposed as its name. The setter uses Enum.Parse, which is
        /// case-sensitive, also accepts a numeric string such as 7, and throws on a name not in
        /// typeEnum.
        /// </summary>
        [DataMember(Order = 1, Name = "type")]
        public string Type
        {
            set
            {
                this.type = (typeEnum)Enum.Parse(typeof(typeEnum), value);
            }
            get
            {
                return this.type.ToString();
            }
        }
        #endregion

        #region  Alias
        [DataMember(Order = 2, Name = "alias")]
        public string Alias
        {
            set
            {
                this.alias = value;
            }
            get
            {
                return this.alias;
            }
        }
        #endregion
        #region Defval
        /// <summary>
        /// Contract names are capitalized from here on (DefVal, Shape and so on), while the first
        /// three are lower-case.
        /// </summary>
        [DataMember(Order = 3, Name = "DefVal")]
        public string DefVal
        {
            set
            {
                this.defVal = value;
            }
            get
            {
                return this.defVal;
            }
        }
        #endregion
        #region Shape
        [DataMember(Order = 4, Name = "Shape")]
        public string Shape
        {
            set
            {
                this.shape = value;
            }
            get
            {
                return this.shape;
            }
        }
        #endregion
        #region shapeval
        [DataMember(Order = 5, Name = "ShapeVal")]
        public string ShapeVal
        {
            set
            {
                this.shapeVal = value;
            }
            get
            {
                return this.shapeVal;
            }
        }
        #endregion
        #region length
        [DataMember(Order = 6, Name = "Length")]
        public string Length
        {
            set
            {
                this.length = value;
            }
            get
            {
                return this.length;
            }
        }
        #endregion
        #region pointlen
        [DataMember(Order = 7, Name = "PointLen")]
        public string PointLen
        {
            set
            {
                this.pointLen = value;
            }
            get
            {
                return this.pointLen;
            }
        }
        #endregion
        #region allownull
        [DataMember(Order = 8, Name = "AllowNull")]
        public bool AllowNull
        {
            set
            {
                this.allowNull = value;
            }
            get
            {
                return this.allowNull;
            }
        }
        #endregion
        #region visible
        [DataMember(Order = 9, Name = "Visible")]
        public bool Visible { get { return this.visible; } set { this.visible = value; } }
        #endregion

        #endregion
        #region 辅助/备用方法
        //从xml中读取字段定义后转为MapGISField对象
        public static MapGISField XmlToFeature(XmlDocument xmldoc, string tagName)
        {
            // Returns null for an empty tag name or when no element matches. Only the first
            // matching element is read, because every path through the loop ends in break.
            if (string.IsNullOrEmpty(tagName))
            {
                return null;
            }
            XmlNodeList xmlFields = xmldoc.GetElementsByTagName(tagName);
            if (xmlFields.Count < 1)
            {
                return null;
            }
            MapGISField mapgisField = new MapGISField();

            foreach (XmlElement xmlField in xmlFields)
            {
                // A gis:Mask of true, in any letter case, marks the field hidden, and the result
                // keeps only ID -100 plus its defaults. Any other Mask text makes it visible; with
                // no Mask element visible stays false.
                if (xmlField.GetElementsByTagName("gis:Mask").Count > 0)
                {
                    if (xmlField.GetElementsByTagName("gis:Mask")[0].InnerText.ToLower() == "true")
                    {
                        mapgisField.ID = "-100";
                        break;
                    }
                    mapgisField.visible = true;
                }
                // ID, Name, Type and Alias are required: a missing attribute or element throws
                // here, and Type also throws on an unknown type name.
                mapgisField.ID = xmlField.Attributes["ID"].Value;
                mapgisField.Name = xmlField.GetElementsByTagName("gis:Name")[0].InnerText;
                mapgisField.Type = xmlField.GetElementsByTagName("gis:Type")[0].InnerText;
                mapgisField.Alias = xmlField.GetElementsByTagName("gis:Alias")[0].InnerText;
                // For the optional elements, a missing element makes the indexer return null and
                // the InnerText access throw; the catch turns that into an empty string.
                try
                {
                    mapgisField.DefVal = xmlField.GetElementsByTagName("gis:DefVal")[0].InnerText;
                }
                catch
                {
                    mapgisField.DefVal = "";
                }
                try
                {
                    mapgisField.Shape = xmlField.GetElementsByTagName("gis:Shape")[0].InnerText;
                }
                catch
                {
                    mapgisField.Shape = "";
                }
                try
                {
                    mapgisField.ShapeVal = xmlField.GetElementsByTagName("gis:ShapeVal")[0].InnerText;
                }
                catch
                {
                    mapgisField.ShapeVal = "";
                }
                try
                {
                    mapgisField.Length = xmlField.GetElementsByTagName("gis:Length")[0].InnerText;
                }
                catch
                {
                    mapgisField.Length = "";
                }
                try
                {
                    mapgisField.PointLen = xmlField.GetElementsByTagName("gis:PointLen")[0].InnerText;
                }
                catch
                {
                    mapgisField.PointLen = "";
                }
                try
                {
                    // Only 1 means true; true or any other text gives false.
                    mapgisField.AllowNull = xmlField.GetElementsByTagName("gis:AllowNull")[0].InnerText == "1" ? true : false;
                }
                catch
                {
                    mapgisField.AllowNull = false;
                }
                break;
            }
            return mapgisField;
        }

        #endregion
    }
    #endregion

    #region Feature

    /// <summary>
    /// One record: an attribute dictionary plus a geometry, serialized as attributes first, then
    /// geometry.
    /// </summary>
    [DataContract(Namespace = "http://www.mapgis.com.cn/civ")]
    public class Feature : IExtensibleDataObject
    {
        #region 类成员

        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }
        /// <summary>
        /// Starts as an empty Attributes; both the Attributes and attributes properties read and
        /// write this same object.
        /// </summary>
        private Attributes atts = new Attributes();
        Geometry geometry0 = null;
        #endregion 类成员

        #region 构造函数

        public Feature()
        {
        }
        #endregion 构造函数

        #region Data Contract===================数据序列化契约=========================================
        #region Attribute
        public Attributes Attributes
        {
            get
            {
                return atts;
            }

            set
            {
                atts = value;
            }
        }

        #region attribute for serialize
        /// <summary>
        /// Lower-case twin of Attributes that carries the DataMember; it shares the atts field, so
        /// either name sees the same data.
        /// </summary>
        [DataMember(Order = 0, Name = "attributes")]
        public Attributes attributes
        {
            set
            {
                atts = value;
            }
            get
            {
                return atts;
            }
        }
        #endregion

        #endregion

        #region Geometry

        [DataMember(Order = 1, Name = "geometry")]
        public Geometry GeomTry
        {
            set
            {
                geometry0 = value;
            }
            get
            {
                return geometry0;
            }
        }
        #endregion
        #endregion
    }
    #endregion

    #region Att_Stru 字段集合
    /// <summary>
    /// Wraps a string dictionary of attribute values. Only the flattened text from the private
    /// member below is a DataMember; the Atts dictionary itself is not.
    /// </summary>
    [DataContract(Namespace = "http://www.mapgis.com.cn/civ")]
    public class Attributes : IExtensibleDataObject
    {
        #region 类成员
        /// <summary>
        /// dictionary 容器
        /// </summary>
        private Dictionary<string, string> atts = new Dictionary<string, string>();
        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }
        #endregion
        #region 构造函数

        public Attributes()
        {
        }

        #endregion

        #region 公共属性
        public Dictionary<string, string> Atts
        {
            get
            {
                return atts;
            }

            set
            {
                atts = value;
            }
        }

        #endregion
        #region Data Contract =============数据序列化契约========================================
        #region 字段集合
        /// <summary>
        /// Flattens the dictionary into text under the member name ID. The ID value comes first
        /// with a quote and comma after it, then each other pair as "key":"value", with the final
        /// quote and comma removed. Example: ID=7, NAME=a gives 7","NAME":"a. Without an ID key the
        /// prefix is -", and with only ID the text is just 7. Keys and values are inserted as they
        /// are.
        /// </summary>
        [DataMember(Order = 0, Name = "ID")]
        private string attributes
        {
            get
            {
                // A null or empty dictionary serializes as null.
                if (atts == null || atts.Count < 1)
                {
                    return null;
                }
                // Works on a copy so removing the ID key leaves atts intact.
                Dictionary<string, string> att = new Dictionary<string, string>(atts);
                string idStr = "";
                if (att.ContainsKey("ID"))
                {
                    idStr = att["ID"] + "\",";
                    att.Remove("ID");
                }
                else
                {
                    idStr = "-\",";
                }
                //构造字段 attributHead
                string attributeHead = "";
                foreach (KeyValuePair<string, string> keyPair in att)
                {
                    attributeHead += "\"";
                    attributeHead += keyPair.Key;
                    attributeHead += "\":\"";
                    attributeHead += keyPair.Value;
                    attributeHead += "\",";
                }
                //去除最后的引号和逗号
                if (attributeHead.Length > 0)
                {
                    attributeHead = attributeHead.Remove(attributeHead.Length - 1, 1);
                    attributeHead = attributeHead.Remove(attributeHead.Length - 1, 1);
                }
                else
                {
                    // With no other pairs, the quote and comma after the ID value are dropped too.
                    idStr = idStr.Remove(idStr.Length - 2, 2);
                }
                string re = idStr + attributeHead;
                return re;

            }
            //此方法不实现，只是实现一个序列化的条件
            set
            {
            }
        }
        #endregion
        #endregion
    }
    #endregion

    #region Att_Stru 字段结构
    /// <summary>
    /// Ordered list of field definitions; its serialized form is only the name-to-alias text built
    /// below.
    /// </summary>
    [DataContract(Namespace = "http://www.mapgis.com.cn/civ")]
    public class Att_Stru : IExtensibleDataObject
    {
        #region 类成员
        private List<MapGISField> fields = new List<MapGISField>();

        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }
        #endregion 类成员

        #region 构造函数

        public Att_Stru()
        {
        }

        #endregion 构造函数

        #region 公共属性
        /// <summary>
        /// The getter returns a new array each time, so replacing array slots does not touch the
        /// list, though the MapGISField objects are shared. The setter copies the array into a new
        /// list, and a null array throws.
        /// </summary>
        public MapGISField[] Fields
        {
            get
            {
                return fields.ToArray();
            }

            set
            {
                fields = new List<MapGISField>(value);
            }
        }

        #endregion

        #region Data Contract=========数据序列化契约===============================================
        /// <summary>
        /// Produces name-to-alias text with a fixed ID":"ID", prefix, skipping any field named ID.
        /// Example: fields NAME with alias Name and AREA with alias Area give
        /// ID":"ID","NAME":"Name","AREA":"Area.
        /// </summary>
        [DataMember(Order = 0, Name = "fieldAliases")]
        private string fieldAliases
        {
            get
            {
                // A null or empty field list gives null.
                if (fields == null || fields.Count < 1)
                {
                    return null;
                }
                #region ID 的序列化
                string idAlias = "ID\":\"ID\",";
                #endregion
                #region 其他属性的序列化
                string otherFieldAliases = "";

                // Each name and alias is inserted as it is; a null alias adds nothing between the
                // quotes.
                for (int i = 0; i < fields.Count; i++)
                {
                    if (fields[i].Name == "ID")
                    {
                        continue;
                    }
                    otherFieldAliases += "\"";
                    otherFieldAliases += fields[i].Name;
                    otherFieldAliases += "\":\"";
                    otherFieldAliases += fields[i].Alias;
                    otherFieldAliases += "\",";
                }
                #endregion
                // Drops the final quote and comma. When every field is named "ID", the ID pair
                // alone is given.
                if (otherFieldAliases.Length == 0)
                {
                    otherFieldAliases = idAlias;
                    idAlias = "";
                }
                otherFieldAliases = otherFieldAliases.Remove(otherFieldAliases.Length - 1, 1);
                otherFieldAliases = otherFieldAliases.Remove(otherFieldAliases.Length - 1, 1);

                string fieldAlias = idAlias + otherFieldAliases;

                return fieldAlias;
            }
            //此方法不实现，只是实现一个序列化的条件
            set
            {
            }
        }
        #endregion
    }
    #endregion
}
