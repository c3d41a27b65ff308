/*
 * Defines the data objects that the event-management REST operations accept or return. These are
 * patrol event rows and their paged result, statistics rows and their paged result, and the export
 * request body. They also include the success, message and attribute replies used for case binding
 * and case-source lookups. Paged results pair the page's rows with a total record count and the
 * current page index, and their lists start out empty rather than null.
 */
using System.Collections.Generic;
using RalveNia.DAL.ValdaLia;

using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data.Common;
using System.Runtime.Serialization;
using Microsoft.Office.Interop.Excel;
using RalveNia.BLL.AltaBex;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Manage;
using RalveNia.DAL.IxroVex;
using CitySupport;
using System.ServiceModel.Dispatcher;
using System.IO.Compression;
using System.Data.SqlTypes;
using System.ServiceModel.Activation;
using Robot;

namespace MapgisCity_AltaBex.Code.Common
{
    /// <summary>
    /// 巡检事件对象
    /// </summary>
    public class PatrolEvent
    {
        public int ID { get; set; }

        public string EventState { get; set; }

        public string EventType { get; set; }

        public string EventClass { get; set; }

        public string Position { get; set; }

        public string Address { get; set; }

        public string Description { get; set; }

        public string Images { get; set; }

        public int ReporterID { get; set; }

        public string ReporterName { get; set; }

        /// <summary>
        /// Kept as a string, so its date format is whatever the code filling this object writes.
        /// </summary>
        public string ReportTime { get; set; }

        public string LayerName { get; set; }

        public string DeviceNo { get; set; }
        public string PhoneNum { get; set; }
    }

    /// <summary>
    /// 分页查询巡检事件结果
    /// </summary>
    public class QueryPatrolEventResult
    {
        public int totalRcdNum;

        public int currentPageIndex;

        /// <summary>
        /// Created empty at construction, so a result that never gets rows still serializes an
        /// empty list rather than null.
        /// </summary>
        public List<PatrolEvent> PatrolEventList = new List<PatrolEvent>();
    }

    public class MyParameter
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// 导出Excel模板参数模型
    /// </summary>
    public class StatisticParameter
    {
        public string procName { get; set; }
        /// <summary>
        /// Holds plain text, not a MyParameter instance, so any name/value pairs have to be encoded
        /// into this string by the sender and parsed by the reader.
        /// </summary>
        public string MyParameter { get; set; }
        public string templateName { get; set; }
        public string exportJson { get; set; }
        public string exportFileName { get; set; }
    }

    /// <summary>
    /// 统计事件对象
    /// </summary>
    public class StatisticCase
    {
        [DataMember(Order = 1)]
        public string CaseNo { get; set; }
        [DataMember(Order = 2)]
        public string EventCategory { get; set; }
        [DataMember(Order = 3)]
        public string ReportTime { get; set; }
        [DataMember(Order = 4)]
        public string CustomerNo { get; set; }
        [DataMember(Order = 5)]
        public string PhoneNo { get; set; }
        [DataMember(Order = 6)]
        public string CustomerName { get; set; }
        [DataMember(Order = 7)]
        public string CustomerAddr { get; set; }
        [DataMember(Order = 8)]
        public string InfoType { get; set; }
        [DataMember(Order = 9)]
        public string SendDpt { get; set; }
        [DataMember(Order = 10)]
        public string FixMan { get; set; }
        [DataMember(Order = 11)]
        public string ArriveTime { get; set; }
        [DataMember(Order = 12)]
        public string FixTime { get; set; }
        [DataMember(Order = 13)]
        public string ArriveMinute { get; set; }
        [DataMember(Order = 14)]
        public string FixHour { get; set; }
        [DataMember(Order = 15)]
        public string IsArrived { get; set; }
        [DataMember(Order = 16)]
        public string IsFixed { get; set; }
        [DataMember(Order = 17)]
        public string DispatchTime { get; set; }
        [DataMember(Order = 17)]
        public string KJ { get; set; }
        public string HasMaterial { get; set; }
        public string StatisticNumber { get; set; }
        public string XAStatisticNumber { get; set; }
        public string WQStatisticNumber { get; set; }
        public string XJStatisticNumber { get; set; }
    }

    /// <summary>
    /// 查询统计case结果
    /// </summary>
    public class QueryStatisticCaseResult
    {
        /// <summary>
        /// Gives CaseList an empty list, so server code can append rows without a null check.
        /// </summary>
        public QueryStatisticCaseResult()
        {
            CaseList = new List<StatisticCase>();
        }

        [DataMember(Order = 1)]
        public int totalRcdNum { get; set; }

        [DataMember(Order = 2)]
        public int currentPageIndex { get; set; }

        [DataMember(Order = 3)]
        public List<StatisticCase> CaseList { get; set; }

        public string QueryStr { get; set; }
        public string fixManJSON { get; set; }
        public string ExportJSON { get; set; }
    }

    [DataContract]
    public class QueryCaseBindInfoResult
    {
        /// <summary>
        /// DataContractSerializer does not run this constructor when it rebuilds the object from a
        /// message. These defaults therefore hold only for objects created in code, and on the
        /// receiving side a member missing from the payload stays null or false.
        /// </summary>
        public QueryCaseBindInfoResult()
        {
            // Starts as failure, so a reply returned before any code sets isSuccess reports false
            // with an empty Msg.
            isSuccess = false;
            Msg = "";
            attributes = new Dictionary<string, string>();
        }

        [DataMember]
        public bool isSuccess;

        [DataMember]
        public string Msg;


        [DataMember]
        public Dictionary<string, string> attributes;
    }

    [DataContract]
    public class CaseInfoResult
    {
        /// <summary>
        /// As with QueryCaseBindInfoResult, these defaults apply only to instances built in code,
        /// not to ones deserialized from a message.
        /// </summary>
        public CaseInfoResult()
        {
            isSuccess = false;
            Msg = "";
            attributes = new List<Dictionary<string, string>>();
        }

        [DataMember]
        public bool isSuccess;

        [DataMember]
        public string Msg;

        /// <summary>
        /// Each dictionary is one record mapping string keys to string values, and an untouched
        /// result serializes an empty list.
        /// </summary>
        [DataMember]
        public List<Dictionary<string, string>> attributes;
    }
}
