/*
 * Defines the data-contract types that carry auxiliary-table results, field structures, statistics
 * and edit requests, plus one helper that parses a form-style post body. Most result types set
 * their collections to empty instances and their success flags to false in the constructor. A
 * result that is returned without being filled therefore reads as a failure with empty lists.
 * PostTranTool.GetAuxDataPostTran splits an "a=b&c=d" string into the four values layerid, tag,
 * auxid and f. These match the last four parameters of AuxDataInfo's five-argument constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.AuxData
{
    #region 统计报告
    /// <summary>
    /// 返回类
    /// </summary>
    [DataContract]
    public class ReportResult
    {
        /// <summary>
        /// 统计记数
        /// </summary>
        [DataMember]
        public Int64 lngStNum { set; get; }
        /// <summary>
        /// 统计关联记数
        /// </summary>
        [DataMember]
        public Int64 lngStRltNum { set; get; }
        /// <summary>
        /// 结果  每个字典作为一列数据  字段名称作为key  具体的数据作为Value
        /// 例如
        /// 测量费-----------备注
        /// 293.90-------------借
        /// 719.50-------------借   第一个字典是这两行   "测试费"->"293.90","备注"->"借"
        /// 
        /// </summary>
        [DataMember]
        public List<Dictionary<string,string>> resultString { set; get; }
    }

    #endregion 统计报告


    #region 属性结果
    /// <summary>
    /// 附属数据表属性信息
    /// </summary>
    [DataContract]
    public class AuxAttStru
    {
        /// <summary>
        /// An AuxAttStru that nothing fills reads as a failure: the success flag is the string
        /// "false" and the message holds the default failure text. The field list starts empty
        /// rather than null, so callers can add AuxFldStru items directly.
        /// </summary>
        public AuxAttStru()
        {
            this.m_strSuccess = "false";
            this.m_strMsgInfo = "未能获取附属数据属性结构";
            this.m_lstFlds = new List<AuxFldStru>();

        }
        /// <summary>
        /// 属性数据信息
        /// </summary>
        [DataMember(Order = 2)]
        public List<AuxFldStru> m_lstFlds { set; get; }
        /// <summary>
        /// 是否成功
        /// </summary>
        [DataMember(Order = 3)]
        public string m_strSuccess { set; get; }
        /// <summary>
        /// 属性信息  中英日
        /// </summary>
        [DataMember(Order = 3)]
        public string m_strMsgInfo { set; get; }
    }
    /// <summary>
    /// 属性包含的内容
    /// </summary>
    [DataContract]
    public class AuxFldStru
    {
        /// <summary>
        /// Every text member starts as an empty string rather than null, so unset fields serialize
        /// as empty values instead of nil.
        /// </summary>
        public AuxFldStru()
        {
            this.m_strFldRealName = "";
            this.m_strFldAliasName = "";
            this.m_strFldNO = "";
            this.m_strFldType = "";
        }
        /// <summary>
        /// 字段中文名
        /// </summary>
        [DataMember(Order = 0)]
        public string m_strFldRealName { set; get; }
        /// <summary>
        /// 字段别名
        /// </summary>
        [DataMember(Order = 1)]
        public string m_strFldAliasName { set; get; }
        /// <summary>
        /// 字段字母缩写
        /// </summary>
        [DataMember(Order = 2)]
        public string m_strFldNO { set; get; }
        /// <summary>
        /// 字段类型
        /// </summary>
        [DataMember(Order = 3)]
        public string m_strFldType { set; get; }
    }
    #endregion 属性结果

    #region 属性唯一值，最大值，最小值，平均值连同已存在的值
    /// <summary>
    /// 属性唯一值，最大值，最小值，平均值连同已存在的值类
    /// </summary>
    [DataContract]
    public class FieldLimit : Lawer.Base.MapGISField
    {
        /// <summary>
        /// 字段最小值
        /// </summary>
        [DataMember(Order = 0, Name = "minValue")]
        public string MinValue { set { minvalue = value; } get { return this.minvalue; } }
        /// <summary>
        /// 字段最大值
        /// </summary>
        [DataMember(Order = 1, Name = "maxValue")]
        public string MaxValule { set { maxvalue = value; } get { return this.maxvalue; } }
        /// <summary>
        /// 字段平均值
        /// </summary>
        [DataMember(Order = 2, Name = "averageValue")]
        public string AverageValue { set { averagevalue = value; } get { return this.averagevalue; } }
        /// <summary>
        /// 属性的已存在的值
        /// </summary>
        [DataMember(Order = 3, Name = "existingValues")]
        public List<string> ExistingValues { set { existingvalues = value; } get { return this.existingvalues; } }
        /// <summary>
        /// 构造函数
        /// </summary>
        public FieldLimit()
        {
            // Only the existing-values list is created here so callers can append to it. Min, max
            // and average stay null until assigned, and each property reads and writes its private
            // backing field below.
            this.existingvalues = new List<string>();
        }
        /// <summary>
        /// 字段最小值
        /// </summary>
        private string minvalue;
        /// <summary>
        ///  字段最大值
        /// </summary>
        private string maxvalue;
        /// <summary>
        /// 字段平均值
        /// </summary>
        private string averagevalue;
        /// <summary>
        /// 属性的已存在的值
        /// </summary>
        private List<string> existingvalues;
    }
    #endregion 属性唯一值，最大值，最小值，平均值连同已存在的值

    [DataContract]
    public class AuxDataInfo
    {
        /// <summary>
        /// This overload leaves auxid null; only the five-argument overload sets it.
        /// </summary>
        public AuxDataInfo(string ServerName, string layerid, string tag, string f)
        {
            this.ServerName = ServerName;
            this.layerid = layerid;
            this.tag = tag;
            this.format = f;
        }
        /// <summary>
        /// Same as the four-argument overload, with auxid also assigned.
        /// </summary>
        public AuxDataInfo(string ServerName, string layerid, string tag, string auxid, string f)
        {
            this.ServerName = ServerName;
            this.layerid = layerid;
            this.tag = tag;
            this.auxid = auxid;
            this.format = f;
        }
        public string ServerName { set; get; }
        public string layerid { set; get; }
        public string tag { set; get; }
        public string auxid { set; get; }
        public string format { set; get; }
    }
    [DataContract]
    public class AuxDataList
    {
        [DataMember(Order = 0, Name = "Success")]
        public bool Success { set; get; }
        /// <summary>
        /// Serialized under the element name "List" even though the property is named auxid_name.
        /// </summary>
        [DataMember(Order = 1, Name = "List")]
        public Dictionary<string, string> auxid_name { set; get; }

        /// <summary>
        /// The dictionary starts empty, not null. Success keeps the bool default of false until
        /// set.
        /// </summary>
        public AuxDataList()
        {
            this.auxid_name = new Dictionary<string, string>();
        }
    }
    [DataContract]
    public class AuxDataResult
    {
        [DataMember(Order = 0, Name = "Success")]
        public bool Success { set; get; }
        [DataMember(Order = 1, Name = "Result")]
        public List<Lawer.Map.FindResult> result { set; get; }
        /// <summary>
        /// The result list starts empty so callers can add FindResult items; Success stays false
        /// until set.
        /// </summary>
        public AuxDataResult()
        {
            this.result = new List<global::Peldavia.MapGISCitySvr.Lawer.Map.FindResult>();
        }
    }
    [DataContract]
    public class ExportDataResult
    {
        [DataMember(Order = 0, Name = "Success")]
        public bool Success { set; get; }
        [DataMember(Order = 1, Name = "Result")]
        public string Result { set; get; }
        /// <summary>
        /// Result stays null and Success stays false until a caller sets them.
        /// </summary>
        public ExportDataResult()
        {
            
        }
    }

    /// <summary>
    /// 查询返回值
    /// </summary>
    [DataContract]
    public class UnnFindResult
    {
        /// <summary>
        /// 查询结果GIS层
        /// </summary>
        [DataMember(Order = 0)]
        public Lawer.Map.FindResult LayerRcds_Chief
        {
            // Backed by findresult0. LayerRcds_Chief and LayerRcds_Minor share Order 0, and the
            // data-contract serializer writes equal-order members in alphabetical order, so Chief
            // is written before Minor. The same holds for each Order 1 and Order 2 pair below.
            get { return this.findresult0; }
            set { findresult0 = value; }
        }
        /// <summary>
        /// 查询结果NGIS层
        /// </summary>
        [DataMember(Order = 0)]
        public Lawer.Map.FindResult LayerRcds_Minor
        {
            get { return this.findresult1; }
            set { findresult1 = value; }
        }
        /// <summary>
        /// 查询结果GIS附属数据层
        /// </summary>
        [DataMember(Order = 1)]
        public Lawer.Map.FindResult AuxRcds_Chief
        {
            get { return this.auxrcds0; }
            set { auxrcds0 = value; }
        }
        /// <summary>
        /// 查询结果NGIS附属数据层
        /// </summary>
        [DataMember(Order = 1)]
        public Lawer.Map.FindResult AuxRcds_Minor
        {
            get { return this.auxrcds1; }
            set { auxrcds1 = value; }
        }
        /// <summary>
        /// GIS字段统计结果集
        /// </summary>
        [DataMember(Order = 2)]
        public Dictionary<string, string> FldCumucation_Chief
        {
            get { return fldsCumucation0; }
            set { fldsCumucation0 = value; }
        }
        /// <summary>
        /// NGIS字段统计结果集
        /// </summary>
        [DataMember(Order = 2)]
        public Dictionary<string, string> FldCumucation_Minor
        {
            get { return fldsCumucation1; }
            set { fldsCumucation1 = value; }
        }
        /// <summary>
        /// 结果文件下载地址
        /// </summary>
        [DataMember(Order = 3)]
        public string DownLoadUrl
        {
            get { return this.downloadUrl; }
            set { this.downloadUrl = value; }
        }
        /// <summary>
        /// 历史记录ID
        /// </summary>
        [DataMember(Order = 4)]
        public string HistoryGUID
        {
            get { return this.saveguid; }
            set { this.saveguid = value; }
        }

        /// <summary>
        /// Every member is given a non-null value: four empty FindResult objects, two empty
        /// dictionaries, and empty strings for the download URL and history ID. Callers can
        /// therefore fill any part without null checks, and unfilled parts serialize as empty
        /// values.
        /// </summary>
        public UnnFindResult()
        {
            findresult0 = new global::Peldavia.MapGISCitySvr.Lawer.Map.FindResult();
            findresult1 = new global::Peldavia.MapGISCitySvr.Lawer.Map.FindResult();
            auxrcds0 = new global::Peldavia.MapGISCitySvr.Lawer.Map.FindResult();
            auxrcds1 = new global::Peldavia.MapGISCitySvr.Lawer.Map.FindResult();
            fldsCumucation0 = new Dictionary<string, string>();
            fldsCumucation1 = new Dictionary<string, string>();
            this.downloadUrl = string.Empty;
            this.saveguid = string.Empty;

        }

        /// <summary>
        /// Fields ending in 0 back the _Chief properties and fields ending in 1 back the _Minor
        /// properties.
        /// </summary>
        private Lawer.Map.FindResult findresult0;
        private Lawer.Map.FindResult findresult1;
        private Lawer.Map.FindResult auxrcds0;
        private Lawer.Map.FindResult auxrcds1;
        private Dictionary<string, string> fldsCumucation0;
        private Dictionary<string, string> fldsCumucation1;
        private string downloadUrl;
        private string saveguid;
    }

    [DataContract]
    public class AuxTblAttStru
    {
        /// <summary>
        /// The list is the real storage; the Fields property only exposes copies of it.
        /// </summary>
        private List<global::Peldavia.MapGISCitySvr.Lawer.Base.MapGISField> fields = new List<global::Peldavia.MapGISCitySvr.Lawer.Base.MapGISField>();
        /// <summary>
        /// 成功与否标志
        /// </summary>
        [DataMember(Order = 0, Name = "Success")]
        public bool Success { set; get; }
        /// <summary>
        /// 字段数组
        /// </summary>
        [DataMember(Order = 1, Name = "Fields")]
        public Lawer.Base.MapGISField[] Fields { set { fields = new List<global::Peldavia.MapGISCitySvr.Lawer.Base.MapGISField>(value); } get { return fields.ToArray(); } }
    }
    [DataContract]
    public class AuxEditResult
    {
        [DataMember(Order = 0, Name = "Success")]
        public bool Success { set; get; }
        /// <summary>
        /// The object ID is carried as a string, not a number.
        /// </summary>
        [DataMember(Order = 1, Name = "OID")]
        public string OID { set; get; }
        public AuxEditResult()
        {

        }
    }

    public class auxTblRecordEdit
    {
        /// <summary>
        /// Values start at 1, so the default value 0 of this enum names no member. That is why the
        /// backing field below is initialized explicitly.
        /// </summary>
        public enum auxRecordOprEnum
        {
            DELETE_RECORD = 1,
            UPDATE_RECORD = 2,
            APPEND_RECORD = 3
        }
        public string nLayerID;
        public string nFeatureOID;
        public string auxRecordOpr
        {
            set
            {
                // Parsing is case-sensitive because ignoreCase is false. "UPDATE_RECORD" gives 2,
                // while "update_record" throws ArgumentException. Enum.Parse also accepts numeric
                // strings, so "1" gives DELETE_RECORD. A number outside 1 to 3, such as "7", is
                // stored without error as an unnamed value. A null value throws
                // ArgumentNullException.
                auxRecordOprType = (auxRecordOprEnum)Enum.Parse(typeof(auxRecordOprEnum), value, false);
            }
            get
            {
                // Returns the member name, so a value set as "3" reads back as "APPEND_RECORD". An
                // unnamed value such as 7 reads back as "7".
                return auxRecordOprType.ToString();
            }
        }
        public string strAuxTblName;
        public string strAuxRecordOIDs;
        public string strAuxReocrd;
        /// <summary>
        /// Until auxRecordOpr is assigned, the operation reads as "APPEND_RECORD".
        /// </summary>
        protected auxRecordOprEnum auxRecordOprType = auxRecordOprEnum.APPEND_RECORD;
        public auxTblRecordEdit()
        {

        }
    }

    [DataContract]
    public class AuxTablesInfo
    {
        [DataMember(Order = 1)]
        public bool isSuccess { set; get; }
        [DataMember(Order = 2)]
        public string Msg { set; get; }
        [DataMember(Order = 3)]
        public List<string> Names { set; get; }
        [DataMember(Order = 4)]
        public List<GisReferenceField> ReferenceFields { set; get; }
        /// <summary>
        /// Both lists start empty. isSuccess defaults to false, and Msg stays null because it is
        /// not set here.
        /// </summary>
        public AuxTablesInfo()
        {
            this.Names = new List<string>();
            this.ReferenceFields = new List<GisReferenceField>();
        }
    }
    [DataContract]
    public class GisReferenceField
    {
        [DataMember(Order = 1)]
        public string TableName { set; get; }
        [DataMember(Order = 2)]
        public string ReferenceField { set; get; }
        /// <summary>
        /// Pairs a table name with the name of its reference field. There is no parameterless
        /// constructor, so both values must be supplied when building one in code.
        /// </summary>
        public GisReferenceField(string tableName, string referenceField)
        {
            this.TableName = tableName;
            this.ReferenceField = referenceField;
        }
    }

    [DataContract]
    public class GetAuxDataResult
    {
        [DataMember(Order = 1)]
        public bool isSuccess { set; get; }
        [DataMember(Order = 2)]
        public string Msg { set; get; }
        [DataMember(Order = 3)]
        public List<string> displayFieldList { set; get; }
        /// <summary>
        /// tableName shares Order 3 with displayFieldList; alphabetical ordering writes
        /// displayFieldList first.
        /// </summary>
        [DataMember(Order = 3)]
        public string tableName { set; get; }
        [DataMember(Order = 4)]
        public List<Dictionary<string, string>> attributes { set; get; }
        [DataMember(Order = 5)]
        public int totalRcdNum { set; get; }
        [DataMember(Order = 6)]
        public string exportUrl { set; get; }

        /// <summary>
        /// Defaults to failure with an empty message, zero records and empty lists. tableName and
        /// exportUrl remain null until set.
        /// </summary>
        public GetAuxDataResult()
        {
            this.isSuccess = false;
            this.Msg = "";
            totalRcdNum = 0;
            this.displayFieldList = new List<string>();
            this.attributes = new List<Dictionary<string, string>>();
        }
    }

    [DataContract]
    public class GetAuxLayersResult
    {
        [DataMember(Order = 1)]
        public bool isSuccess { set; get; }
        [DataMember(Order = 2)]
        public string Msg { set; get; }
        [DataMember(Order = 3)]
        public List<string> layerIds { set; get; }
        /// <summary>
        /// Starts as a failure with an empty message and an empty layer-ID list.
        /// </summary>
        public GetAuxLayersResult()
        {
            this.isSuccess = false;
            this.Msg = "";
            layerIds = new List<string>();
        }
    }
    [DataContract]
    public class GetAuxDataIDsResult
    {
        [DataMember(Order = 1)]
        public bool isSuccess { set; get; }
        [DataMember(Order = 2)]
        public string Msg { set; get; }
        [DataMember(Order = 3)]
        public string[] OIDs { set; get; }
        /// <summary>
        /// A public field, not a property; as a DataMember it is serialized the same way as the
        /// properties.
        /// </summary>
        [DataMember(Order = 4)]
        public string tableName;
        /// <summary>
        /// OIDs is explicitly null rather than an empty array, so an unfilled result serializes
        /// OIDs as nil.
        /// </summary>
        public GetAuxDataIDsResult()
        {
            this.isSuccess = false;
            this.Msg = "";
            this.OIDs = null;
        }
    }

    [DataContract]
    public class FldValuesResult
    {
        [DataMember(Order = 1)]
        public bool isSuccess { set; get; }
        [DataMember(Order = 2)]
        public string Msg { set; get; }
        [DataMember(Order = 3)]
        public string[] rtnlist { set; get; }

        public FldValuesResult()
        {
            this.isSuccess = false;
            this.Msg = "";
            // As with OIDs above, rtnlist stays null until a caller assigns an array.
            this.rtnlist = null;
        }
    }

    [DataContract]
    public class SpaceInfoResult
    {
        [DataMember(Order = 1)]
        public bool isSuccess { set; get; }
        [DataMember(Order = 2)]
        public string Msg { set; get; }
        [DataMember(Order = 3)]
        public List<SpaceInfo> listInfo { set; get; }

        /// <summary>
        /// Starts as a failure with an empty message and an empty SpaceInfo list.
        /// </summary>
        public SpaceInfoResult()
        {
            this.isSuccess = false;
            this.Msg = "";
            this.listInfo = new List<SpaceInfo>();
        }
    }

    [DataContract]
    public class SpaceInfo
    {
        [DataMember(Order = 1)]
        public Int64 Oid { set; get; }
        [DataMember(Order = 2)]
        public List<Lawer.Base.MapPoint> points { set; get; }

        /// <summary>
        /// Oid starts at 0 and the point list starts empty so points can be appended directly.
        /// </summary>
        public SpaceInfo()
        {
            this.Oid = 0;
            this.points = new List<Lawer.Base.MapPoint>();
        }
    }

    public static class PostTranTool 
    {
        /// <summary>
        /// 获取地址的后续请求内容
        /// </summary>
        public static void GetAuxDataPostTran(string post,out string layerid,out string tag,out string auxid,out string f)
        {
            // Out parameters must be assigned before return. Presetting null means any key missing
            // from post comes back as null.
            layerid = null;
            tag = null;
            auxid = null;
            f = null;
            // Pieces are split on '&' with no URL decoding, so "%3D" stays literal. A null post
            // throws NullReferenceException here.
            foreach (string piece in post.Split('&'))
            {
                // Pieces without '=' are skipped. For example, "abc" in "abc&f=json" sets nothing.
                if (piece.Contains("="))
                {
                    string value = "";
                    // Rebuilds everything after the first '=' by rejoining the split parts with
                    // '='. For "tag=a=b" the parts are "tag", "a" and "b", so value becomes "a=b="
                    // before the trim below.
                    for (int i = 1; i < piece.Split('=').Count(); ++i)
                    {
                        value += piece.Split('=')[i] + "=";
                    }
                    if (string.IsNullOrEmpty(value) == false)
                    {
                        // Drops the trailing '=' added by the loop, turning "a=b=" into "a=b" and
                        // "=" (from "f=") into an empty string.
                        value = value.Substring(0, value.Length - 1);
                    }
                    // Keys must match exactly, including case, so "LayerID=3" is ignored, as are
                    // unknown keys. A repeated key overwrites its earlier value, so "f=a&f=b"
                    // leaves f as "b".
                    switch (piece.Split('=')[0])
                    {
                        case "layerid":
                            layerid = value;
                            break;
                        case "tag":
                            tag = value;
                            break;
                        case "auxid":
                            auxid = value;
                            break;
                        case "f":
                            f = value;
                            break;
                    }
                }
            }
        }
    }
}
