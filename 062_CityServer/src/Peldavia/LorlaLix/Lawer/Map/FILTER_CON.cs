/*
 * Holds one map-service query request as a serializable data contract: a server name, a query kind
 * and six sub-filters for layers, geometry, fields, result shape, paging and feature IDs. Init
 * gives every sub-filter an empty instance. Each non-default constructor then sets the kind and
 * replaces only the sub-filters its query uses, so the others stay empty objects rather than null.
 * The DataMember properties expose the fields in Orders 0 to 8, with the kind carried as its enum
 * name. bExport and bRcdFlg have no DataMember, so they are not part of the contract, and
 * ExtensionData keeps members the serializer does not recognise.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Lawer.Map {
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class FILTER_CON : IExtensibleDataObject {
        #region 字段
        /// <summary>
        /// Constructors assign fresh instances here through Init, so these are null only if a
        /// property setter later assigns null.
        /// </summary>
        private ExportFilterLayers layers = null;
        private Filter_Con_Geom geomfilter = null;
        private Filter_Con_Field fieldfilter = null;
        private Filter_Con_Result resultfilter = null;
        private Filter_Con_Paging pagingfilter = null;
        private Filter_Con_IDs idsfilter = null;
        /// <summary>
        /// Exposed as bCondition in the contract and starts at 0.
        /// </summary>
        private short condition = (short)0;
        //是否批量输出
        private short export = (short)0;
        /// <summary>
        /// Init sets it to "", and constructors overwrite it only with a non-empty name, so a null
        /// or empty argument leaves "".
        /// </summary>
        private string mapServerName;

        //过滤器类型
        private FilterConEnum filtertype;
        #endregion

        #region 构造方法
        //默认构造方法
        public FILTER_CON() {
            // Init must run first so the sub-filters exist before anything writes into them.
            Init();
        }
        #endregion

        #region 属性
        public ExtensionDataObject ExtensionData {
            get;
            set;
        }

        public short bExport {
            get { return export;}
            set { export = value;}
        }
        #endregion

        #region 方法
        /// <summary>
        /// Resets the kind to NONE and creates empty sub-filters. Every constructor calls it first
        /// and then overwrites what its query kind uses.
        /// </summary>
        private void Init() {
            mapServerName = "";
            filtertype = FilterConEnum.NONE;
            filtertype = FilterConEnum.NONE;
            layers = new ExportFilterLayers();
            geomfilter = new Filter_Con_Geom();
            fieldfilter = new Filter_Con_Field();
            resultfilter = new Filter_Con_Result();
            pagingfilter = new Filter_Con_Paging();
            idsfilter = new Filter_Con_IDs();
        }
        //识别构造函数
        public FILTER_CON(string mapServerName, string layers, string geometryType, string geometry, string mapExtent, string imageDisplay, int tolerance, int sr, bool returnGeometry, string f) {
            // Identify request: the geometry, extent, screen and pixel tolerance go into a
            // Filter_Con_Geom, and the geometry flag and format go into a Filter_Con_Result. The
            // field, paging and ID filters keep their empty defaults.
            Init();
            filtertype = FilterConEnum.IDENTIFY;
            if (!string.IsNullOrEmpty(mapServerName)) {
                this.mapServerName = mapServerName;
            }

            if (!string.IsNullOrEmpty(layers)) {
                // The raw layers string is handed to ExportFilterLayers through its Serialization
                // setter. A null or empty string leaves the default layer set.
                this.layers.Serialization = layers;
            }

            this.geomfilter = new Filter_Con_Geom(geometryType, geometry, mapExtent, imageDisplay, tolerance, sr);

            this.resultfilter = new Filter_Con_Result(returnGeometry, f);
        }
        //条件查询构造方法
        public FILTER_CON(string mapServerName, string layers, string geometryType, string geometry, int sr, double bufdistance, string searchText, bool contains, string searchFields, bool returnGeometry, string paging, string orderby, string f) {
            // Conditional query: a geometry in reference sr with a buffer distance, a text search
            // over the named fields, and result options including paging and ordering.
            Init();
            filtertype = FilterConEnum.CONASK;
            if (!string.IsNullOrEmpty(mapServerName)) {
                this.mapServerName = mapServerName;
            }

            if (!string.IsNullOrEmpty(layers)) {
                this.layers.Serialization = layers;
            }
            this.geomfilter = new Filter_Con_Geom(geometryType, geometry, sr, bufdistance);
            this.fieldfilter = new Filter_Con_Field(searchText, contains, searchFields);
            this.resultfilter = new Filter_Con_Result(returnGeometry, paging, orderby, f);

        }

        //空间查询构造方法(仅仅为了ArcGIS)
        public FILTER_CON(string mapServerName, string layerId, string geometryType, string geometry, int inSR, double bufdistance, string text, string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string f) {
            // Layer query against one layer given by number. inSR is the reference of the incoming
            // geometry and outSR is the reference asked for in the result.
            Init();
            filtertype = FilterConEnum.LAYERQUERY;
            if (!string.IsNullOrEmpty(mapServerName)) {
                this.mapServerName = mapServerName;
            }

            {
                // If int.Parse rejects layerId (null or non-numeric), the exception is swallowed
                // and LayerLst stays empty. The sortType overload below throws instead.
                try {
                    layers.LayerLst.Add(int.Parse(layerId));
                }
                catch {
                }
            }
            this.geomfilter = new Filter_Con_Geom(geometryType, geometry, inSR, "", bufdistance);
            this.fieldfilter = new Filter_Con_Field(text, where);
            this.resultfilter = new Filter_Con_Result(returnGeometry, outSR, outFields, paging, orderby, f);
        }

        //空间查询构造方法
        public FILTER_CON(string mapServerName, string layerId, string geometryType, string geometry, int inSR, double bufdistance, string text, string where, string spatialRel, bool returnGeometry, int outSR, string outFields, string paging, string orderby, string sortType, string f) {
            // Same layer query with a sortType for the result. Here int.Parse throws
            // ArgumentNullException or FormatException on a null or non-numeric layerId.
            Init();
            filtertype = FilterConEnum.LAYERQUERY;
            if (!string.IsNullOrEmpty(mapServerName)) {
                this.mapServerName = mapServerName;
            }
            layers.LayerLst.Add(int.Parse(layerId));
            this.geomfilter = new Filter_Con_Geom(geometryType, geometry, inSR, "", bufdistance);
            this.fieldfilter = new Filter_Con_Field(text, where);
            this.resultfilter = new Filter_Con_Result(returnGeometry, outSR, outFields, paging, orderby, sortType, f);
        }

        //查询构造方法
        public FILTER_CON(string ServerName, string layerID, string geomIDs, string searchText, string searchFields, bool returnGeometry, int outSR) {
            // ID query: one layer, the feature IDs as a raw string and a field search, with
            // contains fixed at false.
            Init();
            filtertype = FilterConEnum.IDASK;
            if (!string.IsNullOrEmpty(ServerName)) {
                this.mapServerName = ServerName;
            }
            {
                layers.LayerLst.Add(int.Parse(layerID));
            }
            this.idsfilter.IDs = geomIDs;
            this.fieldfilter = new Filter_Con_Field(searchText, false, searchFields);
            // The overload with outSR is used, passing null for the fields, paging, ordering and format.
            this.resultfilter = new Filter_Con_Result(returnGeometry, outSR, null, null, null, null);

        }
        #endregion

        #region DataMember
        /// <summary>
        /// Order fixes the sequence of elements in the serialized contract, from ServerName (0) to
        /// bCondition (8).
        /// </summary>
        [DataMember(Order = 0)]
        public string ServerName {
            set { mapServerName = value; }
            get { return mapServerName; }
        }

        /// <summary>
        /// Whether a query answers the features' whole geometry (1) or not (0): what 258's map plug-in hands the GIS
        /// server (its rcdFlg).
        /// </summary>
        public short bRcdFlg { get; set; } = 1;

        [DataMember(Order = 1)]
        public string ConType {
            get { return filtertype.ToString(); }
            // The parse is case-sensitive. "IDENTIFY" works, while "identify" or any name outside
            // FilterConEnum throws ArgumentException.
            set { filtertype = (FilterConEnum)Enum.Parse(typeof(FilterConEnum), value, false); }
        }

        [DataMember(Order = 2)]
        public ExportFilterLayers LayerCon {
            get { return layers; }
            set { layers = value; }
        }

        [DataMember(Order = 3)]
        public Filter_Con_Geom GeomCon {
            get { return geomfilter; }
            set { geomfilter = value; }
        }

        [DataMember(Order = 4)]
        public Filter_Con_Field FieldCon {
            get { return fieldfilter; }
            set { fieldfilter = value; }
        }

        [DataMember(Order = 5)]
        public Filter_Con_Result ResultCon {
            get { return resultfilter; }
            set { resultfilter = value; }
        }

        [DataMember(Order = 6)]
        public Filter_Con_Paging PagingCon {
            get { return pagingfilter; }
            set { pagingfilter = value; }
        }

        [DataMember(Order = 7)]
        public Filter_Con_IDs IDsCon {
            get { return idsfilter; }
            set { idsfilter = value; }
        }

        [DataMember(Order = 8)]
        public short bCondition {
            get { return condition; }
            set { condition = value; }
        }
        #endregion

        #region DataContract
        /// <summary>
        /// Query kinds the constructors set: IDENTIFY, CONASK, LAYERQUERY (both overloads) and
        /// IDASK. NONE is what Init leaves.
        /// </summary>
        [DataContract]
        public enum FilterConEnum {
            NONE,
            IDENTIFY,
            CONASK,
            LAYERQUERY,
            IDASK
        }
        #endregion
    }
}
