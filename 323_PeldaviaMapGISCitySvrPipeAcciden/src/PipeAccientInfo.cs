/*
 * Holds the request parameters the REST layer builds, plus the data contracts it returns.
 * PipeAccientInfo and PipeGasAccInfo turn raw query strings into an ExportFilterLayers layer
 * filter and a Filter_Con_Geom spatial filter, keep the valve node string, and add either a parsed
 * exact-analysis flag or an integer export flag. The other classes are DataContract types; their
 * DataMember Order and Name settings fix the position and key of each serialized field. Each
 * result class starts errorMsg as "" and has a constructor that sets only that message, leaving
 * every other member at its default. The contracts that carry lists create them in their
 * constructors.
 */
using System;
using System.Collections.Generic;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.PipeAccident.Models;

using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Peldavia.MapGISCitySvr.PipeAccident
{
    /// <summary>
    /// 爆管分析参数结构
    /// </summary>
    public class PipeAccientInfo
    {
        #region  当前操作图的名称
        /// <summary>
        /// 当前操作图的名称
        /// </summary>
        public string mapServerName { get; set; }
        #endregion

        #region 图层参数条件
        /// <summary>
        /// 图层参数条件
        /// </summary>
        private ExportFilterLayers layers;

        /// <summary>
        /// 图层参数条件
        /// </summary>
        public ExportFilterLayers LayerCon
        {
            // Returns the same ExportFilterLayers instance the constructor created, so changes
            // made through it reach this object. The setter can swap in any instance, null
            // included.
            get
            {
                return layers;
            }
            set
            {
                layers = value;
            }
        }
        #endregion

        #region 空间条件
        /// <summary>
        /// 空间条件
        /// </summary>
        private Filter_Con_Geom geomfilter;

        /// <summary>
        /// 空间条件
        /// </summary>
        public Filter_Con_Geom GeomCon
        {
            // Holds the spatial filter built in the constructor from geometry type, geometry, map
            // extent, image display, tolerance and inSR.
            get
            {
                return geomfilter;
            }
            set
            {
                geomfilter = value;
            }
        }
        #endregion


        /// <summary>
        /// The valve node text is kept exactly as received, with no parsing, and may be null or
        /// empty.
        /// </summary>
        public string valveNods { get; set; }
        public bool IsExactAcc { get; set; }

        /// <summary>
        /// Builds both filters from the raw request strings. The layer filter is always non-null
        /// after construction, even when no layer string is given.
        /// </summary>
        public PipeAccientInfo(string mapServerName, string layers, string geometryType, string geometry, string valveNods, string f, int inSR, int outSR, string imageDisplay, 
            string mapExtent, int tolerance, string isexactAcc)
        {
            this.layers = new ExportFilterLayers();
            this.geomfilter = new Filter_Con_Geom();

            // A null or empty name leaves mapServerName null. The REST methods lowercase the name
            // before calling, so from there a null name has already failed.
            if (!string.IsNullOrEmpty(mapServerName))
            {
                this.mapServerName = mapServerName;
            }

            if (!string.IsNullOrEmpty(layers))
            {
                // The raw layer string is handed to the Serialization property to fill the filter.
                // With no string, the blank ExportFilterLayers created above stays in place.
                this.layers.Serialization = layers;
            }

            // The geometry arguments arrive after LimitTool.AreaLimitToGeo has rewritten them in
            // the REST layer, so the filter reflects any limit polygon.
            this.geomfilter = new Filter_Con_Geom(geometryType, geometry, mapExtent, imageDisplay, tolerance, inSR);
            this.valveNods = valveNods;
            // Boolean.Parse accepts only "true" or "false" in any letter case, with surrounding
            // white space allowed. Null, or the empty string the POST handler puts in for a
            // missing field, reads as false. Any other text throws FormatException.
            this.IsExactAcc = !string.IsNullOrEmpty(isexactAcc) && Boolean.Parse(isexactAcc);
        }

    }


    /// <summary>
    /// Request holder for the gas analyses. It is built in the same steps as PipeAccientInfo, but
    /// it keeps an integer export flag instead of the parsed exact-analysis flag.
    /// </summary>
    public class PipeGasAccInfo
    {
        #region  当前操作图的名称
        /// <summary>
        /// 当前操作图的名称
        /// </summary>
        public string mapServerName { get; set; }
        #endregion

        #region 图层参数条件
        /// <summary>
        /// 图层参数条件
        /// </summary>
        private ExportFilterLayers layers;

        /// <summary>
        /// 图层参数条件
        /// </summary>
        public ExportFilterLayers LayerCon
        {
            get
            {
                return layers;
            }
            set
            {
                layers = value;
            }
        }
        #endregion

        #region 空间条件
        /// <summary>
        /// 空间条件
        /// </summary>
        private Filter_Con_Geom geomfilter;

        /// <summary>
        /// 空间条件
        /// </summary>
        public Filter_Con_Geom GeomCon
        {
            get
            {
                return geomfilter;
            }
            set
            {
                geomfilter = value;
            }
        }
        #endregion


        public string valveNods { get; set; }
        /// <summary>
        /// This is a public field, not a property. AccidentSearchForGas stores the caller's value
        /// unchanged, and AccidentSearchForGas2 always stores 0.
        /// </summary>
        public int bIsExport;

        public PipeGasAccInfo(string mapServerName, string layers, string geometryType, string geometry, string valveNods, string f, int bIsExport, int inSR, int outSR, string imageDisplay,
            string mapExtent, int tolerance )
        {
            // Created up front so LayerCon is non-null when the layer string is null or empty.
            this.layers = new ExportFilterLayers();
            this.geomfilter = new Filter_Con_Geom();

            if (!string.IsNullOrEmpty(mapServerName))
            {
                this.mapServerName = mapServerName;
            }

            // The same rule as PipeAccientInfo applies: only a non-empty layer string is passed to
            // Serialization.
            if (!string.IsNullOrEmpty(layers))
            {
                this.layers.Serialization = layers;
            }

            this.geomfilter = new Filter_Con_Geom(geometryType, geometry, mapExtent, imageDisplay, tolerance, inSR);
            this.valveNods = valveNods;
            this.bIsExport = bIsExport;
        }

    }

    /// <summary>
    /// 单次停水通报保存结果结构
    /// </summary>
    [DataContract]
    public class everyAccReRusult
    {
        /// <summary>
        /// Orders 0 to 7 fix the serialized sequence. Success is a string rather than a bool, so it
        /// carries whatever text the producer writes into it.
        /// </summary>
        [DataMember(Order = 0)]
        public string Success { get; set; }
        [DataMember(Order = 1)]
        public string Message { get; set; }
        [DataMember(Order = 2)]
        public string Guid { get; set; }
        [DataMember(Order = 3)]
        public string Datetime { get; set; }
        [DataMember(Order = 4)]
        public string Userid { get; set; }
        [DataMember(Order = 5)]
        public string Point { get; set; }
        [DataMember(Order = 6)]
        public string Json { get; set; }
        [DataMember(Order = 7)]
        public string Additionalinformation { get; set; }
    }

    /// <summary>
    /// 爆管分析结果数据
    /// </summary>
    [DataContract]
    public class AccidentResult
    {
        /// <summary>
        /// 爆管分析结果图层
        /// </summary>
        [DataMember(Order = 0, Name = "identify")]
        public FindResult IdentifyResult { get; set; }

        /// <summary>
        /// 爆管分析结果阀门信息
        /// </summary>
        [DataMember(Order = 1, Name = "valve")]
        public FindResult ValveResult { get; set; }

        /// <summary>
        /// 爆管分析阀门封闭信息
        /// </summary>
        [DataMember(Order = 2, Name = "offValve")]
        public FindResult OffValveResult { get; set; }
        
        /// <summary>
        /// 爆管分析影响的用户数据
        /// </summary>
        [DataMember(Order = 3, Name = "user")]
        public FindResult UserResult { get; set; }

        /// <summary>
        /// 在分析影响区域里涉及的管线信息
        /// </summary>
        [DataMember(Order = 4, Name = "line")]
        public FindResult LineResult { get; set; }

        /// <summary>
        /// 爆管分析影响区域
        /// </summary>
        [DataMember(Order = 5, Name = "area")]
        public Polygon AreaPolygon { get; set; }

        /// <summary>
        /// 爆管分析来水信息
        /// </summary>
        [DataMember(Order = 6, Name = "source")]
        public FindResult SourceResult { get; set; }

        /// <summary>
        /// 爆管分析中爆管点图层
        /// </summary>
        [DataMember(Order = 7, Name = "center")]
        public FindResult CenterResult { get; set; }

        /// <summary>
        /// Starting at "" means a result without errors serializes errorMsg as an empty string
        /// rather than null.
        /// </summary>
        private string errorMsg = "";
        /// <summary>
        /// 错误信息
        /// </summary>
        [DataMember(Order = 8, Name = "errorMsg")]
        public string ErrorMsg
        {
            get
            {
                return errorMsg;
            }
            set
            {
                errorMsg = value;
            }
        }
        /// <summary>
        /// 一次性guid
        /// </summary>
        [DataMember(Order = 9)]
        public string guid { get; set; }

        /// <summary>
        /// 开阀影响的用户资料定位
        /// </summary>
        [DataMember(Order = 10, Name = "unvalve")]
        public FindResult UnValveResult { get; set; }
        
        /// <summary>
        /// Every FindResult member, AreaPolygon and guid stay null until the base analysis fills
        /// them.
        /// </summary>
        public AccidentResult() { }
        /// <summary>
        /// Used to return a failure. Only the message is set; all result members stay null.
        /// </summary>
        public AccidentResult(string errorMsg)
        {
            this.errorMsg = errorMsg;
        }
    }


    /// <summary>
    /// 爆管分析结果数据
    /// </summary>
    [DataContract]
    public class AccidentResultNew
    {
        /// <summary>
        /// 爆管分析结果图层
        /// </summary>
        [DataMember(Order = 0, Name = "identify")]
        public string IdentifyResult { get; set; }

        /// <summary>
        /// 爆管分析结果阀门信息
        /// </summary>
        [DataMember(Order = 1, Name = "valve")]
        public string ValveResult { get; set; }

        /// <summary>
        /// 爆管分析阀门封闭信息
        /// </summary>
        [DataMember(Order = 2, Name = "offValve")]
        public string OffValveResult { get; set; }

        /// <summary>
        /// 爆管分析中某些阀门不能被关闭源头信息
        /// </summary>
        [DataMember(Order = 3, Name = "closedValve")]
        public string ClosedValveResult { get; set; }
        
        /// <summary>
        /// 爆管分析影响的用户数据
        /// </summary>
        [DataMember(Order = 4, Name = "user")]
        public string UserResult { get; set; }

        /// <summary>
        /// 在分析影响区域里涉及的管线信息
        /// </summary>
        [DataMember(Order = 5, Name = "line")]
        public string LineResult { get; set; }

        /// <summary>
        /// 爆管分析影响区域
        /// </summary>
        [DataMember(Order = 6, Name = "area")]
        public Polygon AreaPolygon { get; set; }

        /// <summary>
        /// 爆管分析来水信息
        /// </summary>
        [DataMember(Order = 7, Name = "source")]
        public string SourceResult { get; set; }

        /// <summary>
        /// 爆管分析中爆管点图层
        /// </summary>
        [DataMember(Order = 8, Name = "center")]
        public string CenterResult { get; set; }

        /// <summary>
        /// Same default as in AccidentResult: errorMsg reads "" until a failure message is set.
        /// </summary>
        private string errorMsg = "";
        /// <summary>
        /// 错误信息
        /// </summary>
        [DataMember(Order = 9, Name = "errorMsg")]
        public string ErrorMsg
        {
            get
            {
                return errorMsg;
            }
            set
            {
                errorMsg = value;
            }
        }
        /// <summary>
        /// 一次性guid
        /// </summary>
        [DataMember(Order = 10)]
        public string guid { get; set; }

        /// <summary>
        /// 开阀影响的用户资料定位
        /// </summary>
        [DataMember(Order = 11, Name = "unvalve")]
        public string UnValveResult { get; set; }

        /// <summary>
        /// 付阀
        /// </summary>
        [DataMember(Order = 12, Name = "auxValve")]
        public string auxValveResult { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        [DataMember(Order = 13, Name = "IsSuccess")]
        public bool IsSuccess { get; set; }

        /// <summary>
        /// IsSuccess starts false and must be set to true explicitly by the producer. The
        /// message-only constructor also leaves it false, since bool defaults to false.
        /// </summary>
        public AccidentResultNew() { IsSuccess = false; }
        public AccidentResultNew(string errorMsg)
        {
            this.errorMsg = errorMsg;
        }
    }

    /// <summary>
    /// The string-valued counterpart of AccidentForGasResult, returned by AccidentSearchForGas. It
    /// uses the same serialized keys, such as station, offUser and offLine.
    /// </summary>
    [DataContract]
    public class AccidentForGasResultHF
    {
        /// <summary>
        /// 爆管分析结果图层
        /// </summary>
        [DataMember(Order = 0, Name = "identify")]
        public string IdentifyResult { get; set; }

        /// <summary>
        /// 爆管分析结果阀门信息
        /// </summary>
        [DataMember(Order = 1, Name = "valve")]
        public string ValveResult { get; set; }

        /// <summary>
        /// 附属阀门信息
        /// </summary>
        [DataMember(Order = 2, Name = "auxValve")]
        public string AuxValveResult { get; set; }

        /// <summary>
        /// 调压站
        /// </summary>
        [DataMember(Order = 3, Name = "station")]
        public string StattionResult { get; set; }

        /// <summary>
        /// 附属调压站
        /// </summary>
        [DataMember(Order = 4, Name = "auxStation")]
        public string AuxStattionResult { get; set; }

        /// <summary>
        /// 爆管分析阀门封闭信息
        /// </summary>
        [DataMember(Order = 5, Name = "offStation")]
        public string OffStattionResult { get; set; }
        

        /// <summary>
        /// 爆管分析影响的用户数据
        /// </summary>
        [DataMember(Order = 6, Name = "offUser")]
        public string OffUserResult { get; set; }


        /// <summary>
        /// 爆管分析影响的大用户数据
        /// </summary>
        [DataMember(Order = 7, Name = "offBigUser")]
        public string OffBigUserResult { get; set; }

        /// <summary>
        /// 在分析影响区域里涉及的管线信息
        /// </summary>
        [DataMember(Order = 8, Name = "offLine")]
        public string OffLineResult { get; set; }

        /// <summary>
        /// 爆管分析影响区域
        /// </summary>
        [DataMember(Order = 9, Name = "area")]
        public Polygon AreaPolygon { get; set; }

        /// <summary>
        /// This shares Order 9 with area, so the serializer decides the place of the two members by
        /// their names within that order.
        /// </summary>
        [DataMember(Order = 9, Name = "ExportXlsUrl")]
        public string ExportXlsUrl { get; set; }

       

        /// <summary>
        /// Starts at "" so a successful gas result serializes an empty errorMsg rather than null.
        /// </summary>
        private string errorMsg = "";
        /// <summary>
        /// 错误信息
        /// </summary>
        [DataMember(Order = 10, Name = "errorMsg")]
        public string ErrorMsg
        {
            get
            {
                return errorMsg;
            }
            set
            {
                errorMsg = value;
            }
        }
        /// <summary>
        /// 一次性guid
        /// </summary>
        [DataMember(Order = 11)]
        public string guid { get; set; }

        public AccidentForGasResultHF() { }
        /// <summary>
        /// Failure constructor; every result string, the polygon and ExportXlsUrl stay null.
        /// </summary>
        public AccidentForGasResultHF(string errorMsg)
        {
            this.errorMsg = errorMsg;
        }
    }



    /// <summary>
    /// 爆管分析结果数据 -- 燃气  调压站路由修改
    /// </summary>
    [DataContract]
    public class AccidentForGasResult
    {
        /// <summary>
        /// 爆管分析结果图层
        /// </summary>
        [DataMember(Order = 0, Name = "identify")]
        public FindResult IdentifyResult { get; set; }

        /// <summary>
        /// 爆管分析结果阀门信息
        /// </summary>
        [DataMember(Order = 1, Name = "valve")]
        public FindResult ValveResult { get; set; }

        /// <summary>
        /// 附属阀门信息
        /// </summary>
        [DataMember(Order = 2, Name = "auxValve")]
        public FindResult AuxValveResult { get; set; }

        /// <summary>
        /// 调压站
        /// </summary>
        [DataMember(Order = 3, Name = "station")]
        public FindResult StattionResult { get; set; }

        /// <summary>
        /// 附属调压站
        /// </summary>
        [DataMember(Order = 4, Name = "auxStation")]
        public FindResult AuxStattionResult { get; set; }

        /// <summary>
        /// 爆管分析阀门封闭信息
        /// </summary>
        [DataMember(Order = 5, Name = "offStation")]
        public FindResult OffStattionResult { get; set; }


        /// <summary>
        /// 爆管分析影响的用户数据
        /// </summary>
        [DataMember(Order = 6, Name = "offUser")]
        public FindResult OffUserResult { get; set; }


        /// <summary>
        /// 爆管分析影响的大用户数据
        /// </summary>
        [DataMember(Order = 7, Name = "offBigUser")]
        public FindResult OffBigUserResult { get; set; }

        /// <summary>
        /// 在分析影响区域里涉及的管线信息
        /// </summary>
        [DataMember(Order = 8, Name = "offLine")]
        public FindResult OffLineResult { get; set; }

        /// <summary>
        /// 爆管分析影响区域
        /// </summary>
        [DataMember(Order = 9, Name = "area")]
        public Polygon AreaPolygon { get; set; }

        /// <summary>
        /// This also shares Order 9 with area, as in the HF class, and is placed by name within
        /// that order.
        /// </summary>
        [DataMember(Order = 9, Name = "ExportXlsUrl")]
        public string ExportXlsUrl { get; set; }

        private string errorMsg = "";
        /// <summary>
        /// 错误信息
        /// </summary>
        [DataMember(Order = 10, Name = "errorMsg")]
        public string ErrorMsg
        {
            get
            {
                return errorMsg;
            }
            set
            {
                errorMsg = value;
            }
        }
        /// <summary>
        /// 一次性guid
        /// </summary>
        [DataMember(Order = 11)]
        public string guid { get; set; }

        public AccidentForGasResult() { }
        /// <summary>
        /// Failure constructor for the FindResult-based gas result. All members except errorMsg
        /// stay null.
        /// </summary>
        public AccidentForGasResult(string errorMsg)
        {
            this.errorMsg = errorMsg;
        }
    }

    /// <summary>
    /// 压办阀门上传 判断是否上传成功
    /// </summary>
    [DataContract]
    public class Rnt
    {
        /// <summary>
        /// The constructor sets IsSuccess to false and Msg to "", so a Rnt that no producer has
        /// touched reports failure with an empty, non-null message.
        /// </summary>
        public Rnt() { IsSuccess = false; Msg = "";}
        /// <summary>
        /// 是否成功
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 信息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg { get; set; }
    }

    /// <summary>
    /// 爆管分析指定每次停水通报接口（区分性能）
    /// </summary>
    [DataContract]
    public class AccReportResult
    {
        /// <summary>
        /// The list is created here so producers can add entries at once. DataContractSerializer
        /// does not run constructors when it deserializes, so a received object gets its list from
        /// the data.
        /// </summary>
        public AccReportResult()
        {
            accreportresult = new List<everyAccReRusult>();
        }
        /// <summary>
        /// 每次停水结果集合
        /// </summary>
        [DataMember]
        public List<everyAccReRusult> accreportresult { get; set; }
    }

    /// <summary>
    /// Export outcome: Success tells whether the file was produced, and Path gives where it can be
    /// fetched. Both start at their defaults, false and null.
    /// </summary>
    [DataContract]
    public class AccExcelReturn
    {
        public AccExcelReturn()
        {
        }
        /// <summary>
        /// 获取结果
        /// </summary>
        [DataMember(Order=0)]
        public bool Success { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        [DataMember(Order = 1)]
        public string Path { get; set; }
    }

    /// <summary>
    /// None of its properties carries DataMember, so DataContractSerializer writes no member of
    /// this type, even though it is marked DataContract.
    /// </summary>
    [DataContract]
    public class AccExcelInfo
    {
        public AccExcelInfo()
        {
        }
        /// <summary>
        /// 主机名
        /// </summary>
        public string ServerName { get; set; }
        /// <summary>
        /// Json信息
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 地图截图
        /// </summary>
        public string ImgPath { get; set; }
    }

    /// <summary>
    /// 报阀影响(压办)
    /// </summary>
    [DataContract]
    public class QueryAccResult
    {
        /// <summary>
        /// Defaults are failure, an empty message and an empty list. Msg and resultList both use
        /// Order 1, so they are placed by name within that order.
        /// </summary>
        public QueryAccResult()
        {
            IsSuccess = false;
            Msg = "";
            resultList = new List<AccResult>();
        }
        /// <summary>
        /// 是否成功
        /// </summary>
        [DataMember(Order = 0)]
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 信息
        /// </summary>
        [DataMember(Order = 1)]
        public string Msg { get; set; }
        /// <summary>
        /// 结果
        /// </summary>
        [DataMember(Order = 1)]
        public List<AccResult> resultList { get; set; }
    }

    /// <summary>
    /// 任务结果
    /// </summary>
    [DataContract]
    public class AccResult
    {
        /// <summary>
        /// Both lists start empty, not null. resultCode has no DataMember, so it is never
        /// serialized even when set.
        /// </summary>
        public AccResult()
        {
            accidentList = new List<AccItem>();
            displayFields = new List<string>();
        }
        /// <summary>
        /// 名称
        /// </summary>
        [DataMember(Order = 1)]
        public string resultName { get; set; }
        /// <summary>
        /// 下达人员
        /// </summary>
        [DataMember(Order = 2)]
        public string acceptPerson { get; set; }
        /// <summary>
        /// 下达时间
        /// </summary>
        [DataMember(Order = 3)]
        public string exploseTime { get; set; }
        /// <summary>
        /// 设备记录集
        /// </summary>
        [DataMember(Order = 4)]
        public List<AccItem> accidentList { get; set; }
        /// <summary>
        /// 字段
        /// </summary>
        [DataMember(Order = 5)]
        public List<string> displayFields { get; set; }
        /// <summary>
        /// 结果代号
        /// </summary>
        public string resultCode { get; set; }
        /// <summary>
        /// 任务描述
        /// </summary>
        [DataMember(Order = 6)]
        public string TaskDesc { get; set; }
    }

    /// <summary>
    /// 设备记录
    /// </summary>
    [DataContract]
    public class AccItem
    {
        /// <summary>
        /// One device record inside AccResult.accidentList. sloved is a bool that defaults to
        /// false, and every string member stays null until set.
        /// </summary>
        public AccItem() { }
        /// <summary>
        /// 图层名
        /// </summary>
        [DataMember(Order = 0)]
        public string layerName { get; set; }
        /// <summary>
        /// 设备号
        /// </summary>
        [DataMember(Order = 1)]
        public string equipCode { get; set; }
        /// <summary>
        /// 操作类型
        /// </summary>
        [DataMember(Order = 2)]
        public string operType { get; set; }
        /// <summary>
        /// 操作结果
        /// </summary>
        [DataMember(Order = 3)]
        public bool sloved { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        [DataMember(Order = 4)]
        public string sloveTime { get; set; }
        /// <summary>
        /// 操作人员
        /// </summary>
        [DataMember(Order = 5)]
        public string acceptPerson { get; set; }
        /// <summary>
        /// 任务描述
        /// </summary>
        [DataMember(Order = 6)]
        public string TaskDesc { get; set; }
    }
}
