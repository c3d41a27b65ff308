/*
 * Base class for the REST service. Each public underscore method resolves the report plug-in for a
 * map server name through InstanceMap and forwards the call, so name validation and plug-in lookup
 * happen on every request. The paths to the plug-in list and configuration are built from the
 * executing assembly's file name under EnvironmentTool folders. _DirectStatistics_SX is the one
 * method that post-processes a plug-in result. As an IServiceBehavior, the class also attaches a
 * FaultErrorHandler to every channel dispatcher when WCF builds the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.IO;
using System.Reflection;
using System.ServiceModel.Description;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Collections.ObjectModel;
using System.ServiceModel.Dispatcher;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace Peldavia.MapGISCitySvr.Report
{
    /// <summary>
    /// 基础服务类
    /// </summary>
    public class ReportService : IServiceLawer, IDisposable, IServiceBehavior
    {
        /// <summary>
        /// The flag is static, so the AppDomain setting below is made once per AppDomain rather
        /// than once per service instance.
        /// </summary>
        static bool IsAspNETSuppot;
        /// <summary>
        ///  构造函数
        /// </summary>
        public ReportService()
        {
            if (!IsAspNETSuppot)
            {
                // Stores the value in the current AppDomain's data under this key; later instances
                // find the flag set and skip this step.
                AppDomain.CurrentDomain.SetData("SQLServerCompactEditionUnderWebHosting", true);
                IsAspNETSuppot = true;
            }
        }

        /// <summary>
        /// 获取本服务DLL的根路径
        /// </summary>
        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }

        /// <summary>
        /// 获取服务所在路径
        /// </summary>
        public string GetServiceDic()
        {
            string DLLName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // No separator is inserted, so ServicesPath must end with one. With ServicesPath
            // C:\Services\ and assembly Report, the result is C:\Services\Report.
            return EnvironmentTool.ServicesPath + DLLName;
        }
        /// <summary>
        /// 获取组件的COnfig.xml的文件
        /// </summary>
        public string GetAssemblyFilePath()
        {
            // With assembly Report this gives
            // ConfCenterCityInterface\Assembly\Report\Assembly.xml, the file InstanceMap hands to
            // AssemblyTool to locate the plug-in.
            return EnvironmentTool.ConfCenterCityInterface + "\\" + "Assembly" + "\\" + Path.GetFileNameWithoutExtension(this.GetDllFullName()) + "\\" + "Assembly.xml" ;
        }

        /// <summary>
        /// 获取配置文件目录
        /// </summary>
        public string GetConfigDic()
        {
            // No backslash is inserted before Conf, so ConfCenterCityInterface must already end
            // with a separator. The result ends with a backslash, e.g. ...\Conf\Report\.
            return EnvironmentTool.ConfCenterCityInterface + "Conf" + "\\" + Path.GetFileNameWithoutExtension(this.GetDllFullName()) + "\\";
        }

        /// <summary>
        /// 实例化服务
        /// </summary>
        ///<param name="ServerName">地图服务名</param>
        protected IReportFactory InstanceMap(string ServerName)
        {
            // Lowercasing makes the lookup case-insensitive, but only this local copy changes;
            // callers pass their own string to the plug-in method. A null name throws
            // NullReferenceException here.
            ServerName = ServerName.ToLower();
            if (!SvrTool.IsSvrValidate(ServerName))
            {
                // An unknown name becomes a FaultException carrying the offending lowercased name,
                // so the client receives a WCF fault instead of a plug-in call.
                throw new FaultException("服务名" + ServerName + "无效");
            }

            // Asks AssemblyTool for an IReportFactory under the Report key for this server, using
            // the Assembly.xml path. This lookup runs on every call through the methods below.
            return AssemblyTool.IPlugInstance<IReportFactory>(this.GetAssemblyFilePath(), "Report", ServerName);
        }


        #region 方法实现
        /// <summary>
        /// 保单字段限制查询实现
        /// </summary>
        /// <param name="reportFieldLimit">字段限制</param>
        public FieldLimitResult _GetFieldLimit(ReportFieldLimit reportFieldLimit)
        {
            return this.InstanceMap(reportFieldLimit.ServerName)._GetFieldLimit(reportFieldLimit);
        }


        /// <summary>
        /// 添加记录后查询实现
        /// </summary>
        /// <param name="reportItem">图层保单</param>
        public LayerReport _OperationLayerReport(LayerReport reportItem)
        {
            // The plug-in is chosen by the ServerName carried inside the LayerReport, not by a
            // separate argument.
            return this.InstanceMap(reportItem.ServerName)._OperationLayerReport(reportItem);
        }

        /// <summary>
        /// 获取委托保单实现
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="guid">委托guid</param>
        /// <param name="reportName">保单名</param>
        /// <param name="f">格式(支持xml,json)</param>
        public ReportResult _QueryEntrustResult(string mapServerName, string guid, string reportName, string f)
        {
            return this.InstanceMap(mapServerName)._QueryEntrustResult(mapServerName, guid, reportName, f);
        }

        /// <summary>
        /// 保单查询实现
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="guid">保单guid(多条件通过guid串查询)</param>
        /// <param name="xFields">X分析字段(多条件通过逗号隔开的字段串)</param>
        /// <param name="yFields">Y分析字段(多条件通过逗号隔开的字段串)</param>
        /// <param name="reportType">xfield 与 yField如何组合发布</param>
        /// <param name="f">格式(支持xml,json)</param>
        public ReportResult _StatReport(string mapServerName, string guid, string xFields, string yFields, string reportType, string f)
        {
            return this.InstanceMap(mapServerName)._StatReport(mapServerName, guid, xFields, yFields, reportType, f);
        }


        public ReportResult _DirectStatistics(string mapServerName, FILTER_CON filtercon, string xFields, string yFields, string reportType, string f)
        {
            return this.InstanceMap(mapServerName)._DirectStatistics(mapServerName, filtercon, xFields, yFields, reportType, f);
        }
        /// <summary>
        /// 直接从图层统计(特设，部分统计结果为0时，直接当做无类型号，屏蔽不显示)
        /// </summary>
        public ReportResult _DirectStatistics_SX(string mapServerName, FILTER_CON filtercon, string xFields, string yFields, string reportType, string f)
        {
            // Always calls the plain _DirectStatistics on the plug-in; the zero filtering is done
            // here after the result returns.
            ReportResult statresult = this.InstanceMap(mapServerName)._DirectStatistics(mapServerName, filtercon, xFields, yFields, reportType, f);
            List<Dictionary<string, string>> ls = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dic in statresult.resultString)
            {
                // Only the last enumerated entry of each row is tested. An empty value drops the
                // row, and an empty dictionary would make ElementAt throw
                // ArgumentOutOfRangeException.
                if (dic.ElementAt(dic.Count - 1).Value != "")
                {
                    // The value must parse as a double, or Double.Parse throws FormatException.
                    // Example: rows ending in 3, 0 and an empty string keep only the first,
                    // because 0 is not above zero.
                    if (Double.Parse(dic.ElementAt(dic.Count - 1).Value) > 0)
                    {
                        ls.Add(dic);
                    }
                }
            }

            // Replaces the rows in the same ReportResult object and resets lngStRltNum to the kept
            // count, e.g. 1 for the example above, so the count matches the rows.
            statresult.resultString = ls;
            statresult.lngStRltNum = ls.Count;
            return statresult;
        }


        /// <summary>
        /// 从多个图层直接获取相应的属性信息并统计（多个图层的统计条件一样）
        /// </summary>
        /// <param name="mapServerName">地图服务名称</param>
        /// <param name="layerId">图层ID（多个图层如abc,bc,bd）</param>
        /// <param name="geometryType">几何图形类型</param>
        /// <param name="geometry">几何图形</param>
        /// <param name="where">查询条件syxj='0',x>3 and y < 4</param>
        /// <param name="xFields">X分析字段(多条件通过逗号隔开的字段串)</param>
        /// <param name="yFields">Y分析字段(多条件通过逗号隔开的字段串)</param>
        /// <param name="reportType">xfield 与 yField如何组合发布</param>
        public ReportResult _MulLayerDirectStatistics(string mapServerName, string layerId, string geometryType, string geometry, string where, string xFields, string yFields, string reportType)
        {
            return this.InstanceMap(mapServerName)._MulLayerDirectStatistics(mapServerName, layerId, geometryType, geometry, where, xFields, yFields, reportType);

        }

        /// <summary>
        /// 图层保单查询
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layers">图层名组</param>
        /// <param name="f">格式(支持xml,json)</param>
        public LayerReport[] _QueryLayerReport(string mapServerName, string layers, string f)
        {
            return this.InstanceMap(mapServerName)._QueryLayerReport(mapServerName, layers, f);
        }
        
        /// <summary>
        /// 获取委托保单
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="layers">图层名组</param>
        /// <param name="reportName">保单名</param>
        /// <param name="f">格式(支持xml,json)</param>
        public string _QueryEntrustReport(string mapServerName, string layers, string reportName, string f)
        {
            return this.InstanceMap(mapServerName)._QueryEntrustReport(mapServerName, layers, reportName, f);
        }

        /// <summary>
        /// 自定义保单(通过字典保单信息生成保单)
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="loadCode">字典表对应的加载编码（用于读取字段，生成保单）</param>
        /// <param name="reportParm">包含主体编码，保单名称，保单生属主体类型键值对(多个键值对，分号隔开) 例如 MCode=1;MType=1;RName=1 表示对象编码为1保单名称为1类型为1的保单同时查询保单）</param>
        /// <param name="f">格式(支持xml,json)</param>
        public string _ExtendReport(string mapServerName, string loadCode, string reportParm, string f)
        {
            return this.InstanceMap(mapServerName)._ExtendReport(mapServerName, loadCode, reportParm, f);
        }


        /// <summary>
        /// 返回"获取核载信息"统计结果（默认统计web.xml中配置的图层）
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        public PreinstallStatisticsResult _GetPreinstallStatisticsResult(string mapServerName)
        {
            return this.InstanceMap(mapServerName)._GetPreinstallStatisticsResult();
        }

        #endregion
        #region IServiceBehavior 成员

        /// <summary>
        /// Adds no binding parameters; this behavior acts only in ApplyDispatchBehavior.
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {

        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // A single handler instance is shared by all dispatchers of the host.
            IErrorHandler myErrorHandler = new FaultErrorHandler { };
            // Each dispatcher is cast to ChannelDispatcher; any other ChannelDispatcherBase type
            // would throw InvalidCastException while the host is opening.
            foreach (ChannelDispatcherBase cdb in serviceHostBase.ChannelDispatchers)
            {
                ((ChannelDispatcher)cdb).ErrorHandlers.Add(myErrorHandler);

            }

        }

        /// <summary>
        /// Performs no checks, so this behavior never stops host construction.
        /// </summary>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {

        }
        #endregion

        #region IDisposable 成员

        /// <summary>
        /// The class holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {

        }

        #endregion

       
    }
}
