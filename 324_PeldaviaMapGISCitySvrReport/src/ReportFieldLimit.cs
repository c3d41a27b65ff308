/*
 * Holds the parameters of a report export request: server name, layer, output GUID, field list,
 * format, geometry and spatial reference. The constructor converts the request strings into the
 * stored values. All public members are data contract members, serialized in their Order values.
 */
using System;

using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;


namespace Peldavia.MapGISCitySvr.Report
{
    /// <summary>
    /// 报表非字段统计类 影响消除，方便输出其他格式文档
    /// </summary>
    [DataContract ]
    public class ReportFieldLimit
    {
        //私有字段
        //必选
        private string mapServerName;
        private string guid;
        private string fields;     
        //可选
        private ExportEnum ftype;

        /// <summary>
        /// 完成字符串到各个类型的转化
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerid"></param>
        /// <param name="geometryType"></param>
        /// <param name="geometry"></param>
        /// <param name="inSR"></param>
        /// <param name="guid"></param>
        /// <param name="fields"></param>
        /// <param name="f"></param>
        public ReportFieldLimit(string mapServerName, string layerid, string geometryType, string geometry, string inSR, string guid, string fields, string  f)
        {
            //微小判断
            if (!string.IsNullOrEmpty(mapServerName))
            {
               // Each argument is copied only when non-empty, so an empty string leaves the member
               // null.
               this.mapServerName = mapServerName;
            }
            if (!string.IsNullOrEmpty(layerid))
            {
                // The layer stays a string here, unlike in LayerReport, which parses it to int.
                LayerID = layerid;
            }
            if (!string.IsNullOrEmpty(guid))
            {
               this.guid = guid;
            }
            if (!string.IsNullOrEmpty(fields))
            {
                this.fields = fields;
            }

            if (!string.IsNullOrEmpty(f))
            {
                // A non-empty format is lower-cased and must match an ExportEnum member name
                // case-sensitively, or ArgumentException is thrown. When f is empty, the field
                // keeps the enum's default value 0.
                fType = f;
            }
            if (!string.IsNullOrEmpty(geometry))
            {
                this.geometry = geometry;
            }

            if (!string.IsNullOrEmpty(geometryType))
            {
                this.geometryType = geometryType;
            }

            if (!string.IsNullOrEmpty(inSR))
            {
                // Convert.ToInt32 throws FormatException for non-numeric text and
                // OverflowException beyond the int range. An empty inSR leaves InSR at 0.
                InSR = Convert.ToInt32(inSR);
            }
           
        }

        /// <summary>
        ///服务名
        /// </summary>
        [DataMember(Order = 0)]
        public string ServerName
        {
           get { return mapServerName; }
           set { mapServerName = value; }
        }

        /// <summary>
        /// 图层ID
        /// </summary>
        [DataMember(Order = 1)]
        public string LayerID { get; set; }

        /// <summary>
        /// 报表输出唯一guid
        /// </summary>
        [DataMember(Order = 2)]
        public string Guid
        {
            get { return guid; }
            set { guid = value; }
        }
        
        /// <summary>
        /// 字段列表
        /// </summary>
        [DataMember(Order = 3)]
        public string Fields
        {
            get { return fields; }
            set { fields = value; }
        }
        
        /// <summary>
        /// 报表文件类型
        /// </summary>
        [DataMember(Order = 4)]
        public string fType
        {
            get { return ftype.ToString(); }
            set { ftype = (ExportEnum)Enum.Parse(typeof(ExportEnum), value.ToLower(), false); }
        }

        /// <summary>
        /// 几何对象字符串
        /// </summary>
        [DataMember(Order = 5)]
        public string geometry { get; set; }

        /// <summary>
        /// 几何对象类型
        /// </summary>
        [DataMember(Order = 6)]
        public string geometryType { get; set; }

        /// <summary>
        /// 空间参考
        /// </summary>
        [DataMember(Order = 7)]
        public int InSR { get; set; }
    }
}
