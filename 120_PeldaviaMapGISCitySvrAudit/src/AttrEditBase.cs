/*
 * Defines the serialized shape of one attribute or geometry edit record as it is sent to and from
 * the audit service, plus the attachment descriptor that record carries. AttrEditList wraps a list
 * of these records for query results. The DataMember Order values fix the element order, 1 to 17
 * for the record and 1 to 2 for an attachment. The constructor fills every member, so a fresh
 * record serializes with empty values instead of nulls.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Peldavia.MapGISCitySvr.Audit
{
    /// <summary>
    /// 编辑属性结构类型
    /// </summary>
    [DataContract]
    public class AttrEditBase
    {
        /// <summary>
        /// 构造
        /// </summary>
        public AttrEditBase()
        {
            // Every string member starts as an empty string rather than null, so a record sent
            // before its fields are filled still serializes each field. EventID is an int and is
            // not set here, so it stays 0.
            ID = "";
            MapFlag = "";
            EquipFlag = "";
            Oper = "";
            AttrField = "";
            OldValue = "";
            NewValue = "";
            Reporter = "";
            Reporttime = "";
            AuditState = "";
            AuditInfo = "";
            GeoJson = "";
            GeoType = "";
            Discribe = "";
            AuditUser = "";
            // The attachment list starts empty and never null, so callers can add attachments or
            // loop over them without a null check.
            AccessoryList = new List<AccessoryInfo>();
        }

        /// <summary>
        /// 记录ID
        /// </summary>
        [DataMember(Order = 1)]
        public string ID { get; set; }

        /// <summary>
        /// 资源图层标识
        /// </summary>
        [DataMember(Order = 2)]
        public string MapFlag { get; set; }

        /// <summary>
        /// 资源目录标识
        /// </summary>
        [DataMember(Order = 3)]
       public string EquipFlag { get; set; }

        /// <summary>
        /// 编辑类型
        /// </summary>
       [DataMember(Order = 4)]
       public string Oper { get; set; }

        /// <summary>
        /// 属性名
        /// </summary>
       [DataMember(Order = 5)]
       public string AttrField { get; set; }

        /// <summary>
        /// 原值
        /// </summary>
       [DataMember(Order = 6)]
       public string OldValue { get; set; }

        /// <summary>
        /// 新值
        /// </summary>
       [DataMember(Order = 7)]
       public string NewValue { get; set; }

        /// <summary>
        /// 录入人
        /// </summary>
       [DataMember(Order = 8)]
       public string Reporter { get; set; }

        /// <summary>
        /// 录入时间
        /// </summary>
       [DataMember(Order = 9)]
       public string Reporttime { get; set; }

        /// <summary>
        /// 审核状态
        /// </summary>
       [DataMember(Order = 10)]
       public string AuditState { get; set; }

        /// <summary>
        /// 审核信息
        /// </summary>
       [DataMember(Order = 11)]
       public string AuditInfo { get; set; }

        /// <summary>
        /// GEOJSON
        /// </summary>
       [DataMember(Order = 12)]
       public string GeoJson { get; set; }

        /// <summary>
        /// 几何类型
        /// </summary>
       [DataMember(Order = 13)]
       public string GeoType { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
       [DataMember(Order = 14)]
       public string Discribe { get; set; }

        /// <summary>
        /// 审核人
        /// </summary>
       [DataMember(Order = 15)]
       public string AuditUser { get; set; }

        /// <summary>
        /// 事件ID
        /// </summary>
       [DataMember(Order = 16)]
       public int EventID { get; set; }

        /// <summary>
        /// 附件信息
        /// </summary>
       [DataMember(Order = 17)]
       public List<AccessoryInfo> AccessoryList { get; set; }
    }
    /// <summary>
    /// 附件信息
    /// </summary>
    [DataContract]
    public class AccessoryInfo
    {
        /// <summary>
        /// The parameterless form leaves both FileUrl and FileName null until they are assigned.
        /// </summary>
        public AccessoryInfo()
        {
        }

        /// <summary>
        /// The parameter names equal the property names, so the this qualifier is what routes each
        /// value to the property instead of assigning the parameter to itself.
        /// </summary>
        public AccessoryInfo(string FileUrl, string FileName)
        {
            this.FileUrl = FileUrl;
            this.FileName = FileName;
        }
        /// <summary>
        /// These are plain backing fields: the properties below read and write them directly, with
        /// no validation or conversion.
        /// </summary>
        private string _FileUrl;
        /// <summary>
        /// 文件地址
        /// </summary>
        [DataMember(Order = 1)]
        public string FileUrl
        {
            get { return _FileUrl; }
            set { _FileUrl = value; }
        }
        private string _FileName;
        /// <summary>
        /// 文件名称
        /// </summary>
        [DataMember(Order = 2)]
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }
    }
}
