/*
 * Declares the operations a report plug-in must provide. ReportService gets one instance per map
 * server name through InstanceMap and forwards each REST call to the matching member here, so the
 * server name decides which implementation answers. Implementers must also supply Clone from
 * ICloneable.
 */
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System;
namespace Peldavia.MapGISCitySvr.Report
{

    public interface IReportFactory : IServiceFactory, ICloneable
    {
        FieldLimitResult _GetFieldLimit(ReportFieldLimit reportFieldLimit);
        LayerReport _OperationLayerReport(LayerReport reportItem);
        LayerReport[] _QueryLayerReport(string mapServerName, string layers, string f);
        ReportResult _QueryEntrustResult(string mapServerName, string guid, string reportName, string f);
        ReportResult _StatReport(string mapServerName, string guid, string xFields, string yFields, string reportType, string f);
        ReportResult _DirectStatistics(string mapServerName, FILTER_CON filtercon, string xFields, string yFields, string reportType, string f);
        ReportResult _MulLayerDirectStatistics(string mapServerName, string layerId, string geometryType, string geometry, string where, string xFields, string yFields, string reportType);
        string _QueryEntrustReport(string mapServerName, string layers, string reportName, string f);
        string _ExtendReport(string mapServerName, string loadCode, string reportParm, string f);
        /// <summary>
        /// Unlike the other members this takes no server name; the name is given only when
        /// InstanceMap obtains the instance.
        /// </summary>
        PreinstallStatisticsResult _GetPreinstallStatisticsResult();
    }
}
