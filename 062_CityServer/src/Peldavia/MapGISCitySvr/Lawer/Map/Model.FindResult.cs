/*
 * Holds one page of query results for the client: total record count, field aliases, geometry
 * type, spatial reference, the features and the queried layer. Each instance gets a fresh GUID as
 * its paging token unless another one is assigned. Features are kept in a list internally but
 * exchanged as an array, and AddFeature appends to that list. Clone gives a new result that shares
 * the field structure and spatial reference objects but has its own feature list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Runtime.Serialization;
namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    [DataContract(Namespace = "http://maps.example/civ")]
    public class FindResult : IExtensibleDataObject, ICloneable
    {
        /// <summary>
        /// Keeps undeclared members of incoming messages across a serialization round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// 分页标识
        /// </summary>
        private string guid = Guid.NewGuid().ToString();
        /// <summary>
        /// 查询所有记录数量
        /// </summary>
        private long rcdnum = 0;
        /// <summary>
        /// 显示字段名称
        /// </summary>
        private string displayfieldname = "";
        /// <summary>
        /// 查询字段属性结构串
        /// </summary>
        private Att_Stru fields = null;
        /// <summary>
        /// 查询结果几何体类型
        /// </summary>
        private GeometryTypeEnum geotype = GeometryTypeEnum.esriGeometryNull;
        /// <summary>
        /// 结果集的空间索引
        /// </summary>
        private SpatialReference spatialreference = new SpatialReference();
        /// <summary>
        /// 返回结果的数据
        /// </summary>
        private List<Feature> features = null;
        /// <summary>
        /// 错误消息
        /// </summary>
        private string errorMsg = "";


        public FindResult()
        {
        }
        public FindResult(string errorMsg)
        {
            this.errorMsg = errorMsg;
        }


        /// <summary>
        /// The GUID is copied over the fresh one, so the copy keeps the same paging token. The
        /// copy's feature list is new but holds the same Feature objects, because the getter makes
        /// an array and the setter builds a list from it.
        /// </summary>
        public object Clone()
        {
            FindResult findResult = new FindResult();
            findResult.GUID = this.GUID;
            findResult.totalRcdNum = this.totalRcdNum;
            findResult.ErrorMsg = this.ErrorMsg;
            findResult.displayFieldName = this.displayFieldName;
            findResult.attStru = this.attStru;
            findResult.geometryType = this.geometryType;
            findResult.spatialRef = this.spatialRef;
            // Skipped when there are no features, because the setter throws on null and the copy's
            // list should stay null.
            if (this.features != null) findResult.Features = this.Features;
            findResult.layerId = this.layerId;
            findResult.displayFieldList = this.displayFieldList;
            return findResult;
        }

        /// <summary>
        /// 分页标识
        /// </summary>
        [DataMember(Order = 0, Name = "pagingGuid")]
        public string GUID { get => guid; set => guid = value; }
        /// <summary>
        /// 查询所有记录数量
        /// </summary>
        [DataMember(Order = 1, Name = "totalRcdNum")]
        public long totalRcdNum { get => rcdnum; set => rcdnum = value; }
        /// <summary>
        /// 错误消息
        /// </summary>
        [DataMember(Order = 2, Name = "errorMsg")]
        public string ErrorMsg { get => errorMsg; set => errorMsg = value; }
        /// <summary>
        /// 显示字段名称
        /// </summary>
        [DataMember(Order = 3, Name = "displayFieldName")]
        public string displayFieldName { get => displayfieldname; set => displayfieldname = value; }
        /// <summary>
        /// 查询字段属性结构串
        /// </summary>
        [DataMember(Order = 4, Name = "fieldAliases")]
        public Att_Stru attStru { get => fields; set => fields = value; }


        /// <summary>
        /// 查询结果几何体类型
        /// </summary>
        [DataMember(Order = 5, Name = "geometryType")]
        public string geometryType
        {
            get
            {
                return this.geotype.ToString();
            }
            set
            {
                // Case-sensitive parse: a name outside GeometryTypeEnum throws ArgumentException,
                // and a null value throws ArgumentNullException.
                this.geotype = (GeometryTypeEnum)Enum.Parse(typeof(GeometryTypeEnum), value, false);
            }
        }
        /// <summary>
        /// 结果集的空间索引
        /// </summary>
        [DataMember(Order = 6, Name = "spatialReference")]
        public SpatialReference spatialRef
        {
            get
            {
                return this.spatialreference;
            }
            set
            {
                this.spatialreference = value;
            }
        }
        /// <summary>
        /// 返回结果的数据
        /// </summary>
        [DataMember(Order = 7, Name = "features")]
        public Feature[] Features
        {
            get
            {
                // Returns null rather than an empty array when nothing was set or added, so such a
                // result serializes its features as null.
                if (this.features == null)
                {
                    return null;
                }
                // Each read builds a new array, so changing that array does not change the stored
                // list; AddFeature is the way to append.
                return this.features.ToArray();
            }
            set
            {
                // new List<Feature>(null) throws ArgumentNullException, so assigning null does not
                // clear the features.
                this.features = new List<Feature>(value);
            }
        }
        /// <summary>
        /// 要显示的字段列表
        /// </summary>
        [DataMember(Order = 8)]
        public string displayFieldList { get; set;}
        /// <summary>
        /// 查询的图层ID
        /// </summary>
        [DataMember(Order = 9)]
        public int layerId { get; set; }
        /// <summary>
        /// 添加一条结果数据
        /// </summary>
        public void AddFeature(Feature feature)
        {
            // The list starts null until Features is set, so the first add makes it.
            if (this.features == null) this.features = new List<Feature>();
            this.features.Add(feature);
        }
    }
}
