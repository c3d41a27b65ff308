/*
 * Describes one stored report: server, layer, operation, report name, X and Y fields, statistic
 * type, output format, and geometry, field and schedule filters. The long constructor turns
 * request strings into typed values and fills defaults for a missing operation or report name.
 * ReportToString and StringToReport convert an instance to and from JSON with
 * DataContractJsonSerializer. Only DataMember properties take part, so the three filter objects
 * are not in that JSON. CityOperateReport stores that JSON and reads it back through these two
 * methods.
 */
using System;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Json;
using System.ServiceModel;

namespace Peldavia.MapGISCitySvr.Report
{
    /// <summary>
    /// LayerReport类，只作为序列化数据格式使用
    /// </summary>
    [DataContract]
    public class LayerReport
    {
        // 私有字段  
        private string mapServerName;
        private int layerid;
        private OperationEnum operation;
        private string reportName;
        private string xfields;
        private string yfields;
        /// <summary>
        /// These start as empty instances for objects built by a constructor. Deserialization skips
        /// constructors and field initializers, so they come back null after StringToReport.
        /// </summary>
        private Filter_Con_Geom geomcon = new Filter_Con_Geom();
        private Filter_Con_Field fieldcon = new Filter_Con_Field();
        // 不需要委托的时候设为null
        private Entrust_Con entrustcon = new Entrust_Con();
        private ExportEnum ftype;
        private string stattype;

        public LayerReport()
        { }

        /// <summary>
        /// 数值字符串，接收，转化为实际类型 其他的字段项的输入限制由service类的URI进行限制
        /// </summary>
        /// <param name="mapServerName">地图服务</param>
        /// <param name="layerId">图层号</param>
        /// <param name="operation">操作类型,可空</param>
        /// <param name="reportName">报表名字，可空，若空，内部用uuid自动生成</param>
        /// <param name="xFields">X列</param>
        /// <param name="yFields">Y列</param>
        /// <param name="reportType">报表类型 可空 针对统计项的预设 sum,average</param> 
        /// <param name="geometryType">几何图形类型 可空 point/polyline/polygon，围栏查询时必须，window为矩形查询，circle为园弧查询（目前暂无此方法） 由geometry的格式自动判断，一并放在GeomCon类中</param>
        /// <param name="geometry">几何图形 可空 </param>
        /// <param name="inSR">空间参考</param>
        /// <param name="text">文本查询串 可空</param>
        /// <param name="where">条件查询串 可空</param>
        /// <param name="spatialRel">空间过滤关系 可空 </param>
        /// <param name="entrust">委托查询标志</param>
        /// <param name="entrustStTime">委托查询开始时间 保存时间信息格式为“yyyyMMdd HH:mm:ss”</param>
        /// <param name="entrustRate">委托查询间隔时间 保存时间信息格式为“dd:hh:mm:ss”</param>
        /// <param name="f">输出格式应该送回判断</param> 
        /// <returns></returns>
        public LayerReport(string mapServerName, string layerId, string operation, string reportName
                    , string xFields, string yFields, string reportType
                    , string geometryType, string geometry, int inSR, string text, string where, string spatialRel, bool entrust, string entrustStTime, string entrustRate, string f)
        {
            if (!string.IsNullOrEmpty(mapServerName))
            {
                ServerName = mapServerName;
            }
            // int.Parse throws for a null or non-numeric layer string.
            LayerID = int.Parse(layerId);
            if (!string.IsNullOrEmpty(operation))
            {
                Operation = operation;
            }
            else
            {
                // The default is set on the field directly, bypassing the string parse in the
                // Operation setter.
                this.operation = OperationEnum.FGQ;
            }
            //reportName 为空后自动生成guid，不为空则取传入值
            if (!string.IsNullOrEmpty(reportName))
            {
                ReportName = reportName;
            }
            else
            {
                // An empty name gets a new GUID string, so each such call produces a distinct
                // report key.
                ReportName = Guid.NewGuid().ToString();
            }

            if (!string.IsNullOrEmpty(xFields))
            {
                this.xFields = xFields;
            }

            if (!string.IsNullOrEmpty(yFields))
            {
                this.yFields = yFields;
            }

            if (!string.IsNullOrEmpty(reportType))
            {
                this.statType = reportType;
            }

            // The geometry filter is built only when both the type and geometry are given;
            // otherwise the empty instance from the field initializer stays.
            if (!string.IsNullOrEmpty(geometryType) && geometry != null)
            {
                GeomCon = new Filter_Con_Geom(geometryType, geometry, inSR, spatialRel,0);
            }

            //可无cond 也可无text
            this.FieldCon = new Filter_Con_Field(text, where);
            // entrust空 
            if (entrust)
            {
                // With entrust set, both time strings must parse or the constructor throws; with
                // it unset, they are ignored.
                EntrustCon = new Entrust_Con(entrustStTime, entrustRate);
            }
            else
            {
                EntrustCon = null;
            }
            if (!string.IsNullOrEmpty(f))
            {
                fType = f;
            }
        }

        /// <summary>
        /// servername
        /// </summary>
        [DataMember(Order = 0)]
        public string ServerName
        {
            get { return mapServerName; }
            set { mapServerName = value; }
        }

        /// <summary>
        /// layerId
        /// </summary>
        [DataMember(Order = 1)]
        public int LayerID
        {
            get { return layerid; }
            set { layerid = value; }
        }

        /// <summary>
        /// operation fql/fgq
        /// </summary>
        [DataMember(Order = 2)]
        public string Operation
        {
            get { return operation.ToString(); }
            // The value is upper-cased and then parsed case-sensitively, so fgq or Fgq becomes
            // OperationEnum.FGQ. A name with no matching member throws ArgumentException, and null
            // throws NullReferenceException.
            set { operation = (OperationEnum)Enum.Parse(typeof(OperationEnum), value.ToUpper(), false); }
        }

        /// <summary>
        /// reportName
        /// </summary>
        [DataMember(Order = 3)]
        public string ReportName
        {
            get { return reportName; }
            set { reportName = value; }
        }


        /// <summary>
        /// xFields
        /// </summary>
        [DataMember(Order = 4)]
        public string xFields
        {
            get { return xfields; }
            set { xfields = value; }
        }

        /// <summary>
        /// yFields
        /// </summary>
        [DataMember(Order = 5)]
        public string yFields
        {
            get { return yfields; }
            set { yfields = value; }
        }

        /// <summary>
        /// GeomCon
        /// </summary>
        public Filter_Con_Geom GeomCon
        {
            get { return geomcon; }
            set { geomcon = value; }
        }

        /// <summary>
        /// fieldCon
        /// </summary>
        public Filter_Con_Field FieldCon
        {
            get { return fieldcon; }
            set { fieldcon = value; }
        }

        /// <summary>
        /// entrustCon
        /// </summary>
        public Entrust_Con EntrustCon
        {
            get { return entrustcon; }
            set { entrustcon = value; }
        }

        /// <summary>
        /// entrust
        /// </summary>
        public bool Entrust
        {
            // Derived from EntrustCon and not serialized. CityOperateReport stores this value in
            // its own Entrust element beside the JSON.
            get
            {
                if (entrustcon == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// report file type
        /// </summary>
        [DataMember(Order = 10)]
        public string fType
        {
            get { return ftype.ToString(); }
            // The value is lower-cased before a case-sensitive parse, so only a lower-case
            // ExportEnum member name can match. Unknown values throw ArgumentException.
            set { ftype = (ExportEnum)Enum.Parse(typeof(ExportEnum), value.ToLower(), false); }
        }

        /// <summary>
        /// 统计类型　报表统计配置 sum and average
        /// </summary>
        [DataMember(Order = 11)]
        public string statType
        {
            get { return stattype; }
            set { stattype = value; }
        }

        /// <summary>
        /// dataType
        /// </summary>
        public short dataType
        {
            get
            {
                {
                    // A fixed value with no DataMember, so it is not serialized; subLayer and
                    // linNo below are likewise constants.
                    return 3;
                }
            }
        }

        /// <summary>
        /// subLayer
        /// </summary>
        public long subLayer
        {
            get
            {
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// linNo
        /// </summary>
        public long linNo
        {
            get
            {
                {
                    return 0;
                }
            }
        }

        //序列化指定属性方法
        public static string ReportToString(LayerReport item)
        {
            if (item == null)
                return string.Empty;
            // Writes the DataMember properties, in their Order values, to a memory stream as UTF-8
            // JSON and decodes the bytes into a string. A null item gives an empty string, which
            // CityOperateReport rejects.
            DataContractJsonSerializer fd = new DataContractJsonSerializer(typeof(LayerReport));
            MemoryStream ms = new MemoryStream();
            fd.WriteObject(ms, item);
            StringBuilder sb = new StringBuilder();
            sb.Append(Encoding.UTF8.GetString(ms.ToArray()));
            return sb.ToString();
        }

        //反序列化
        public static LayerReport StringToReport(string strSerializer)
        {
            // Null or empty input returns null instead of throwing.
            if (string.IsNullOrEmpty(strSerializer))
            {
                return null;
            }
            DataContractJsonSerializer fd = new DataContractJsonSerializer(typeof(LayerReport));
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(strSerializer));
            try
            {
                Object item = fd.ReadObject(ms);  //to Object
                return item as LayerReport;
            }
            catch (Exception ex)
            {
                // Any parse error is rethrown as FaultException carrying the serializer's message.
                throw new FaultException(@"序列化格式错误,请检查:" + ex.Message);
            }
        }
    }
}
