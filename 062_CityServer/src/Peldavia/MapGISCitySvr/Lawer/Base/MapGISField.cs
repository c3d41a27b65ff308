/*
 * Holds the description of one attribute field (ID, name, type, alias, default value, shape,
 * length, point field, nullability and visibility) and exchanges it with XML in two ways. Data
 * contract serialization writes the ten properties marked as data members, in order 0 to 9.
 * XmlToFeature instead reads elements with the gis prefix out of an XmlDocument. The type is
 * stored as an enum but always passes in and out as its name string, and Clone copies every value
 * through the public properties.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// IExtensibleDataObject lets the data contract serializer keep elements it does not recognise
    /// in ExtensionData, so they survive being read and then written out again.
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.gis-vendor.example/civ")]
    public class MapGISField : IExtensibleDataObject
    {
        #region 字段
        /// <summary>
        /// 字段ID
        /// </summary>
        protected string id;
        /// <summary>
        /// 属性字段名称
        /// </summary>
        protected string name = "MapGISField";
        /// <summary>
        /// 别名
        /// </summary>
        protected string alias;
        /// <summary>
        /// 字段默认值
        /// </summary>
        protected string defVal;
        /// <summary>
        /// 字段类型
        /// </summary>
        [DataContract]
        protected enum typeEnum
        {
            /// <summary>
            /// 字符串类型
            /// </summary>
            STR_TYPE = 0x00,
            /// <summary>
            /// 8位整型,有符号
            /// </summary>
            BYTE_TYPE = 0x01,
            /// <summary>
            /// 布尔类型
            /// </summary>
            BOOL_TYPE = 0x02,
            /// <summary>
            /// 16位整型,有符号
            /// </summary>
            SHORT_TYPE = 0x03,
            /// <summary>
            /// 32位整型,有符号
            /// </summary>
            LONG_TYPE = 0x04,
            /// <summary>
            /// 64位整型,有符号
            /// </summary>
            INT64_TYPE = 0x05,
            /// <summary>
            /// 浮点型
            /// </summary>
            FLOAT_TYPE = 0x06,
            /// <summary>
            ///双精度类型
            /// </summary>
            DOUBLE_TYPE = 0x07,
            /// <summary>
            ///数字化类型
            /// </summary>
            NUMERIC_TYPE = 0x08,
            /// <summary>
            /// 日期类型
            /// </summary>
            DATE_TYPE = 0x09,
            /// <summary>
            /// 时间类型
            /// </summary>
            TIME_TYPE = 0x0a,
            /// <summary>
            /// 自动更改，日期，格式为:年-月-日 时：分： 秒 
            /// </summary>
            TIMESTAMP_TYPE = 0x0b,
            /// <summary>
            /// 二进制数据
            /// </summary>
            BINARY_TYPE = 0x0C,
            /// <summary>
            /// 二进制数据
            /// </summary>
            BLOB_TYPE = 0x0D,
            /// <summary>
            /// 二进制数据
            /// </summary>
            BIN_DATA_TYPE = 0x0D,
            /// <summary>
            /// 文本文件
            /// </summary>
            TEXT_TYPE = 0x0E,
            /// <summary>
            /// 图像文件
            /// </summary>
            PICTURE_TYPE = 0x0F,
            /// <summary>
            /// MAP文件
            /// </summary>
            MAP_TYPE = 0x10,
            /// <summary>
            /// 声音数据
            /// </summary>
            SOUND_TYPE = 0x11,
            /// <summary>
            /// 视频数据
            /// </summary>
            VIDEO_TYPE = 0x12,
            /// <summary>
            /// 附件类型
            /// </summary>
            TABLE_TYPE = 0x13,
            /// <summary>
            /// 扩展类型
            /// </summary>
            EXT_TYPE = 0x14,
            /// <summary>
            /// IP地址类型
            /// </summary>
            IP_ADDRESS_TYPE = 0x15,
        }
        /// <summary>
        /// STR_TYPE is 0, so a field whose Type is never set reads back as "STR_TYPE"; BLOB_TYPE
        /// and BIN_DATA_TYPE share 0x0D, and Enum.ToString does not define which of those two names
        /// the Type getter returns for that value.
        /// </summary>
        protected typeEnum type = typeEnum.STR_TYPE;
        /// <summary>
        /// 此属性必须为integer或string型，默认是integer可
        /// 省略
        /// </summary>
        protected string shape;
        /// <summary>
        /// 字段值
        /// </summary>
        protected string shapeVal;
        /// <summary>
        /// 属性项能记录的对应字段类型的数据长度
        /// </summary>
        protected string length;
        /// <summary>
        /// 点文件的插入点字段,必须为INT64
        /// </summary>
        protected string pointLen;
        /// <summary>
        /// 是否为空
        /// </summary>
        protected bool allowNull;
        /// <summary>
        /// 是否可见
        /// </summary>
        protected bool visible;
        #endregion

        /// <summary>
        /// Filled and read by the data contract serializer only; nothing else in this class reads
        /// it, apart from Clone.
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
        #region 简单属性访问器

        /// <summary>
        /// Leaves name as "MapGISField", type as STR_TYPE, the other strings null and both flags
        /// false.
        /// </summary>
        public MapGISField()
        {

        }
        /// <summary>
        /// 克隆字段
        /// </summary>
        /// <returns></returns>
        public MapGISField Clone()
        {
            // Type is copied by name and parsed again. ExtensionData is shared with the copy.
            MapGISField field = new MapGISField();

            // Because ID is not a data member, Clone is the way a copy keeps it; the 0x0D name
            // read back by Type parses to the same value, so the type code is kept.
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
        /// <summary>
        /// 字段ID
        /// </summary>
        public string ID
        {
            // ID carries no DataMember attribute, so data contract serialization neither writes
            // nor reads it; only a direct set, Clone or XmlToFeature fills it.
            get { return id; }
            set { this.id = value; }
        }
        /// <summary>
        /// 属性字段名称
        /// </summary>
        [DataMember(Name = "name", Order = 0)]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        /// <summary>
        /// 属性字段类型
        /// </summary>
        [DataMember(Name = "type", Order = 1)]
        public string Type
        {
            get
            {
                // Gives the enum name rather than its number, for example a field of type 0x07
                // reads as "DOUBLE_TYPE", not "7".
                return this.type.ToString();
            }
            set
            {
                // Enum.Parse here is case-sensitive and accepts a member name or a numeric string,
                // so "7" becomes DOUBLE_TYPE; null throws ArgumentNullException and an empty or
                // unknown name throws ArgumentException, leaving the old type in place.
                this.type = (typeEnum)Enum.Parse(typeof(typeEnum), value);
            }
        }
        /// <summary>
        /// 属性字段的别名
        /// </summary>
        [DataMember(Name = "alias", Order = 2)]
        public string Alias
        {
            get { return this.alias; }
            set { this.alias = value; }
        }

        /// <summary>
        /// 字段默认值
        /// </summary>
        [DataMember(Name = "DefVal", Order = 3)]
        public string DefVal { get { return this.defVal; } set { this.defVal = value; } }

        /// <summary>
        /// 此属性必须为integer或string型，默认是integer可
        /// 省略
        /// </summary>
        [DataMember(Name = "Shape", Order = 4)]
        public string Shape { get { return this.shape; } set { this.shape = value; } }
        /// <summary>
        /// 字段值
        /// </summary>
        [DataMember(Name = "ShapeVal", Order = 5)]
        public string ShapeVal { get { return this.shapeVal; } set { this.shapeVal = value; } }
        /// <summary>
        /// 属性项能记录的对应字段类型的数据长度
        /// </summary>
        [DataMember(Name = "Length", Order = 6)]
        public string Length { get { return this.length; } set { this.length = value; } }
        /// <summary>
        /// 点文件的插入点字段,必须为INT64
        /// </summary>
        [DataMember(Name = "PointLen", Order = 7)]
        public string PointLen { get { return this.pointLen; } set { this.pointLen = value; } }
        /// <summary>
        /// 是否为空
        /// </summary>
        [DataMember(Name = "AllowNull", Order = 8)]
        public bool AllowNull { get { return this.allowNull; } set { this.allowNull = value; } }
        /// <summary>
        /// 是否可见
        /// </summary>
        [DataMember(Name = "Visible", Order = 9)]
        public bool Visible { get { return this.visible; } set { this.visible = value; } }
        #endregion

        #region XML转换到对象
        /// <summary>
        /// 将输入的XML文档转换成对应的要素对象
        /// </summary>
        /// <param name="xmldoc">XML文档</param>
        /// <param name="tagName">要素对象的标记名称，要素对象描述单位，要素对象主要包括属性(Attribute)和元素(Graphic)</param>
        /// <returns></returns>
        public static MapGISField XmlToFeature(XmlDocument xmldoc, string tagName)
        {
            // A null or empty tag name returns null before the document is touched; a null xmldoc
            // would throw on the next lookup.
            if (string.IsNullOrEmpty(tagName))
            {
                return null;
            }
            XmlNodeList nodeList = xmldoc.GetElementsByTagName(tagName);
            // No element with that tag also yields null, so callers must check the result before
            // using it.
            if (nodeList.Count < 1)
            {
                return null;
            }
            MapGISField field = new MapGISField();
            // The break at the end of the body means only the first matching element is read; any
            // later ones are ignored.
            foreach (XmlElement node in nodeList)
            {
                // Visibility becomes false only when the Mask text is "true" in any letter case,
                // and true for any other text; when there is no Mask element, visible keeps its
                // default of false.
                if (node.GetElementsByTagName("gis:Mask").Count > 0)
                {
                    if (node.GetElementsByTagName("gis:Mask")[0].InnerText.ToLower() == "true")
                    {
                        field.visible = false;
                    }
                    else { field.visible = true; }
                }
                // ID, Name, Type and Alias are required: a missing ID attribute or child element
                // gives a null node and a NullReferenceException, and an unknown Type name throws
                // from Enum.Parse, all reaching the caller. GetElementsByTagName matches the
                // qualified name, so the prefix must be exactly "gis", and it searches all
                // descendants, not only direct children.
                field.ID = node.Attributes["ID"].Value;
                field.Name = node.GetElementsByTagName("gis:Name")[0].InnerText;
                field.Type = node.GetElementsByTagName("gis:Type")[0].InnerText;
                field.Alias = node.GetElementsByTagName("gis:Alias")[0].InnerText;

                // Each optional element below is read inside its own try, so a missing element
                // sets that value to an empty string, not null, and does not stop the remaining
                // reads.
                try { field.DefVal = node.GetElementsByTagName("gis:DefVal")[0].InnerText; }
                catch { field.DefVal = ""; }

                try { field.Shape = node.GetElementsByTagName("gis:Shape")[0].InnerText; }
                catch { field.Shape = ""; }

                try { field.ShapeVal = node.GetElementsByTagName("gis:ShapeVal")[0].InnerText; }
                catch { field.ShapeVal = ""; }

                try { field.Length = node.GetElementsByTagName("gis:Length")[0].InnerText; }
                catch { field.Length = ""; }

                try { field.PointLen = node.GetElementsByTagName("gis:PointLen")[0].InnerText; }
                catch { field.PointLen = ""; }

                // Only the exact text "1" means true; "true", "yes" or a missing element all give
                // false.
                try { field.AllowNull = node.GetElementsByTagName("gis:AllowNull")[0].InnerText == "1" ? true : false; }
                catch { field.AllowNull = false; }
                break;
            }
            // The returned field holds the values of the first matching element, with
            // ExtensionData left null.
            return field;
        }
        #endregion
    }
}
