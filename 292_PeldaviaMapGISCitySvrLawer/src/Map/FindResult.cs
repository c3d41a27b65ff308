/*
 * Defines two result contracts. FindResult carries an attribute query's output: a paging GUID, a
 * record count, an error message, the field structure, geometry type, spatial reference and the
 * features. The features are stored in a private list and exposed as an array. ExportResult
 * carries the name of an exported file. Both types have a constructor that takes an error message,
 * and both implement ICloneable with member-by-member copies.
 */
using System;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Collections.Generic;

namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    /// <summary>
    /// Identify和Query的属性数据查询结果
    /// </summary>
    [DataContract(Namespace = "http://www.mapgis.com.cn/civ")]
    public class FindResult : IExtensibleDataObject, ICloneable
    {
        /// <summary>
        /// Keeps unknown members from incoming data for round trips through DataContractSerializer.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Each instance gets a fresh GUID at construction; Clone overwrites it with the source's,
        /// so a copy keeps the same paging GUID.
        /// </summary>
        private string guid = System.Guid.NewGuid().ToString();

        private long rcdnum = 0;
        private string displayfieldname = "";
        private Att_Stru fields = null;
        private GeometryTypeEnum geotype = GeometryTypeEnum.Default;
        private SpatialReference spatialreference = new SpatialReference();
        /// <summary>
        /// Stays null until Features is assigned or AddFeature is called; until then the Features
        /// getter returns null.
        /// </summary>
        private List<Feature> features = null;

        private string errorMsg = "";

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public FindResult()
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="errorMsg">异常错误消息</param>
        public FindResult(string errorMsg)
        {
            this.errorMsg = errorMsg;
        }

        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns>克隆得到的对象</returns>
        public object Clone()
        {
            // The field structure, spatial reference and display field list are shared with the
            // source. Features pass through the getter's array copy and the setter's new list, so
            // the clone has its own list holding the same Feature objects.
            FindResult objFindResult = new FindResult();
            objFindResult.GUID = this.GUID;
            objFindResult.totalRcdNum = this.totalRcdNum;
            objFindResult.ErrorMsg = this.ErrorMsg;
            objFindResult.displayFieldName = this.displayFieldName;
            objFindResult.attStru = this.attStru;
            // geometryType is copied through its name, which parses back to the same enum value.
            objFindResult.geometryType = this.geometryType;
            objFindResult.spatialRef = this.spatialRef;
            // The null check is needed because the Features setter passes its value to the List
            // constructor, which throws ArgumentNullException on null.
            if (this.features != null) objFindResult.Features = this.Features;
            objFindResult.layerId = this.layerId;
            objFindResult.displayFieldList = this.displayFieldList;
            return objFindResult;
        }

        /// <summary>
        /// 服务端的guid
        /// </summary>
        [DataMember(Order = 0, Name = "pagingGuid")]
        public string GUID
        {
            get { return guid; }
            set { guid = value; }
        }
        /// <summary>
        /// 记录数量 主质检客户端使用
        /// </summary>
        [DataMember(Order = 1, Name = "totalRcdNum")]
        public long totalRcdNum
        {
            get { return rcdnum; }
            set { rcdnum = value; }
        }
        /// <summary>
        /// 错误消息
        /// </summary>
        [DataMember(Order = 2, Name = "errorMsg")]
        public string ErrorMsg
        {
            get { return errorMsg; }
            set { errorMsg = value; }
        }
        /// <summary>
        /// 显示字段名称
        /// </summary>
        [DataMember(Order = 3, Name = "displayFieldName")]
        public string displayFieldName
        {
            get { return displayfieldname; }
            set { displayfieldname = value; }
        }
        /// <summary>
        /// 字段结构
        /// </summary>
        [DataMember(Order = 4, Name = "fieldAliases")]
        public Att_Stru attStru
        {
            get { return fields; }
            set { fields = value; }
        }
        /// <summary>
        /// 几何类型
        /// </summary>
        [DataMember(Order = 5, Name = "geometryType")]
        public String geometryType
        {
            get { return geotype.ToString(); }
            // Enum.Parse is case-sensitive and throws ArgumentException for a name
            // GeometryTypeEnum lacks; before any set, the value is GeometryTypeEnum.Default.
            set { geotype = (GeometryTypeEnum)Enum.Parse(typeof(GeometryTypeEnum), value); }
        }
        /// <summary>
        /// 空间参考
        /// </summary>
        [DataMember(Order = 6, Name = "spatialReference")]
        public SpatialReference spatialRef
        {
            get { return this.spatialreference; }
            set { this.spatialreference = value; }
        }
        /// <summary>
        /// 查询结果
        /// </summary>
        [DataMember(Order = 7, Name = "features")]
        public Feature[] Features
        {
            get
            {
                // Returns a new array on each call, so writing into it does not change the stored
                // features; use AddFeature or the setter instead.
                if (this.features == null) return null;
                return this.features.ToArray();
            }
            set
            {
                // The items are copied into a new list, so later changes to the caller's array are
                // not seen here.
                this.features = new List<Feature>(value);
            }
        }
        /// <summary>
        /// 显示字段名称列表
        /// </summary>
        [DataMember(Order = 8)]
        public string displayFieldList { get; set; }
        /// <summary>
        /// No Name is given, so these members are written under their property names; layerId is 0
        /// unless set.
        /// </summary>
        [DataMember(Order = 9)]
        public int layerId { get; set; }
        /// <summary>
        /// 添加Feature
        /// </summary>
        /// <param name="feature">待添加的Features对象</param>
        public void AddFeature(Feature feature)
        {
            // Features is null until it has been assigned, so an empty list is made on first add.
            if (this.features == null) this.features = new List<Feature>();
            this.features.Add(feature);
        }

    }

    /// <summary>
    /// 导出要素集
    /// </summary>
    [DataContract(Namespace = "http://www.mapgis.com.cn/civ")]
    public class ExportResult : IExtensibleDataObject, ICloneable
    {
        public ExtensionDataObject ExtensionData { get; set; }

        private string excelFileName = "";
        private string errorMsg = "";

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public ExportResult()
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="errorMsg">异常错误消息</param>
        public ExportResult(string errorMsg)
        {
            this.errorMsg = errorMsg;
        }

        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns>克隆得到的对象</returns>
        public object Clone()
        {
            // The copy carries over the file name.
            ExportResult objFindResult = new ExportResult();
            objFindResult.fileName = this.fileName;
            return objFindResult;
        }

        /// <summary>
        /// Excelguid
        /// </summary>
        [DataMember(Order = 0, Name = "fileName")]
        public string fileName
        {
            // fileName reads and writes excelFileName and is written as "fileName" when
            // serialized.
            get { return excelFileName; }
            set { excelFileName = value; }
        }
 }
}
