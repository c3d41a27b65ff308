/*
 * Defines the data objects passed between the area water analysis REST service and its plug-in
 * factory. AWAnalysisSublist_In and AWAnalysisCalc_In are built by the service from request values
 * and handed to the factory. The factory returns AWAnalysisSublist_Out or AWAnalysisCalc_Out. The
 * sublist pair carries layer IDs and feature OIDs as strings plus an integer for the analysis
 * method, and gets back a success flag with a relative result file path. The calculation pair
 * carries the sum-side and subtract-side selections, and gets back two double totals with their
 * Attributes. Only AWAnalysisCalc_In is filled through a constructor; the others are filled
 * property by property.
 */
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel.Web;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Activation;
using System.Runtime.Serialization;


namespace Peldavia.MapGISCitySvr.AreaWaterAnalysis
{
    /// <summary>
    /// ///获取追踪路径下级图层输入条件
    /// </summary>
    [DataContract]
    public class AWAnalysisSublist_In
    {
        /// <summary>
        /// Getsublist in the service sets every property right after calling this constructor, so
        /// until then all strings are null and nFlowDir is 0.
        /// </summary>
        public AWAnalysisSublist_In()
        {

        }

        /// <summary>
        /// 地图文档名
        /// </summary>
        [DataMember]
        public string mapServerName { get; set; }

        /// <summary>
        /// 地图文档下起始分析图层编号
        /// </summary>
        [DataMember]
        public string StaLayerIDs { get; set; }

        /// <summary>
        /// 地图文档下起始分析图层内点或线要素OID
        /// </summary>
        [DataMember]
        public string OIDs { get; set; }

        /// <summary>
        /// 在地图文档下可选的分析目标图层编号
        /// </summary>
        [DataMember]
        public string EndLayerIDs { get; set; }

        /// <summary>
        /// 分析方式（算法）
        /// </summary>
        [DataMember]
        public int nFlowDir { get; set; }

    }

    /// <summary>
    /// 获取分析子列表返回结果
    /// </summary>
    [DataContract]
    public class AWAnalysisSublist_Out
    {
        /// <summary>
        /// Success stays false and FilePath stays null until the factory assigns them.
        /// </summary>
        public AWAnalysisSublist_Out()
        {

        }

        /// <summary>
        /// 是否分析成功
        /// </summary>
        [DataMember]
        public bool Success { set; get; }

        /// <summary>
        /// 分析临时结果文件存储相对路径,均存储于MapGISInt安装目录下Temp目录下;
        /// </summary>
        [DataMember]
        public string FilePath { set; get; }

    }


    /// <summary>
    /// 字段算术运算输入条件
    /// </summary>
    [DataContract]
    public class AWAnalysisCalc_In
    {
        /// <summary>
        /// Copies each argument only when it is neither null nor empty, so a blank query value such
        /// as subOIDs left empty ends up as a null property, not an empty string. Implementers
        /// therefore see null for both missing and blank input.
        /// </summary>
        public AWAnalysisCalc_In(string mapServerName, string sumLayerIDs, string sumOIDs, string sumFlds, string subLayerIDs, string subOIDs, string subFlds, string CalcType)
        {
            if (!string.IsNullOrEmpty(mapServerName))
            { this.ServerName = mapServerName; }
            if (!string.IsNullOrEmpty(sumLayerIDs))
            { this.sumLayerIDs = sumLayerIDs; }
            if (!string.IsNullOrEmpty(sumOIDs))
            {
                this.sumOIDs = sumOIDs;
            }
            if (!string.IsNullOrEmpty(sumFlds))
            { this.sumFlds = sumFlds; }
            if (!string.IsNullOrEmpty(subLayerIDs))
            { this.subLayerIDs = subLayerIDs; }
            if (!string.IsNullOrEmpty(subOIDs))
            {
                this.subOIDs = subOIDs;
            }
            if (!string.IsNullOrEmpty(subFlds))
            { this.subFlds = subFlds; }
            // CalcType is kept as the raw text and is not parsed or range-checked here, so a value
            // like "2" reaches the factory unchanged.
            if (!string.IsNullOrEmpty(CalcType))
            {
                this.Calctype = CalcType;
            }
        }

        /// <summary>
        /// 地图文档名
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// 待汇总字段所在图层编号
        /// </summary>
        public string sumLayerIDs { get; set; }

        /// <summary>
        /// 待汇总字段所在图层OID编号
        /// </summary>
        public string sumOIDs { get; set; }

        /// <summary>
        /// 待汇总字段名及别名
        /// </summary>
        public string sumFlds { get; set; }

        /// <summary>
        /// 待被减字段所在图层编号
        /// </summary>
        public string subLayerIDs { get; set; }

        /// <summary>
        /// 待被减字段所在图层OID编号
        /// </summary>
        public string subOIDs { get; set; }

        /// <summary>
        /// 待被减字段名及别名
        /// </summary>
        public string subFlds { set; get; }

        /// <summary>
        /// 数值运算类型。（0：求和； 1：作差）
        /// </summary>
        public string Calctype { get; set; }
    }

    /// <summary>
    /// 字段算术运算输出结果
    /// </summary>
    [DataContract]
    public class AWAnalysisCalc_Out
    {
        /// <summary>
        /// SumTotal and SubTotal default to 0 and SumAtt and SubAtt to null, so a factory that
        /// fills only one side leaves the other at these defaults.
        /// </summary>
        public AWAnalysisCalc_Out()
        {

        }

        /// <summary>
        /// 汇总结果
        /// </summary>
        [DataMember]
        public double SumTotal { get; set; }

        /// <summary>
        /// 被减结果
        /// </summary>
        [DataMember]
        public double SubTotal { get; set; }

        /// <summary>
        /// 汇总字段信息
        /// </summary>
        [DataMember]
        public Lawer.Base.Attributes SumAtt { get; set; }

        /// <summary>
        /// 被减字段信息
        /// </summary>
        [DataMember]
        public Lawer.Base.Attributes SubAtt { get; set; }
    }
}
