/*
 * Hosts the patrol and maintenance operations inside WCF and hands each one to a plug-in factory.
 * Every business method follows the same path. It reads the connection text from the
 * ConnectionString app setting, then gets an IPatrolMaintainFactory through
 * InstancePatrolMaintain. It returns whatever the factory returns, unchanged.
 * InstancePatrolMaintain resolves the plug-in from an Assembly.xml file, located by the running
 * DLL's own file name. As an IServiceBehavior, the class also attaches a FaultErrorHandler to
 * every channel dispatcher when WCF applies behaviors to the host. The class has no fields, so
 * calls share no state through it.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer;
using System.Data.Common;
using System.IO;
using System.Collections.ObjectModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.Configuration;
using System.Reflection;
using System.Data;

namespace Peldavia.MapGISCitySvr.PatrolMaintain
{
    /// <summary>
    /// 巡检维护服务类
    /// </summary>
    public class PatrolMaintainService : IServiceLawer, IDisposable, IServiceBehavior
    {
        /// <summary>
        /// The three path builders below start from this method and keep only the file name without
        /// its extension.
        /// </summary>
        public string GetDllFullName()
        {
            string codeBase = Assembly.GetExecutingAssembly().CodeBase;
            codeBase = codeBase.Replace("file:///", "");
            return codeBase;
        }
        /// <summary>
        /// Appends the DLL name, for example PatrolMaintain, directly to
        /// EnvironmentTool.ServicesPath. No separator is inserted, so ServicesPath must already end
        /// with one.
        /// </summary>
        public string GetServiceDic()
        {
            //获取DLL文件路径名，不带后缀名
            string DLLFileName = System.IO.Path.GetFileNameWithoutExtension(GetDllFullName());
            //在WebServicePath配置路径下查找服务对应的文件夹
            string ServicePath = MapGISCitySvr.Lawer.Base.EnvironmentTool.ServicesPath + DLLFileName;
            return ServicePath;
        }
        /// <summary>
        /// For a DLL named PatrolMaintain, this yields ConfCenterCityInterface followed by
        /// Assembly\PatrolMaintain\Assembly.xml. Renaming the DLL changes the folder searched, so
        /// the configuration folder has to be renamed with it.
        /// </summary>
        public string GetAssemblyFilePath()
        {
            //获取DLL文件路径名，不带后缀名
            string DLLFileName = System.IO.Path.GetFileNameWithoutExtension(GetDllFullName());
            //寻找Assemble文件夹是否有加载程序集配置文件
            string AssemblyPath = MapGISCitySvr.Lawer.Base.EnvironmentTool.ConfCenterCityInterface + "Assembly\\" + DLLFileName + "\\" + "Assembly.xml";
            return AssemblyPath;
        }
        /// <summary>
        /// The result ends in a backslash, so a configuration file name can be appended directly.
        /// </summary>
        public string GetConfigDic()
        {
            //获取DLL文件路径名，不带后缀名
            string DLLFileName = System.IO.Path.GetFileNameWithoutExtension(GetDllFullName());
            //寻找ConfCenterCityInterface文件夹是否有对应配置文件夹，有则使用配置文件夹中的配置文件
            string ConfigPath = MapGISCitySvr.Lawer.Base.EnvironmentTool.ConfCenterCityInterface + "Conf\\" + DLLFileName + "\\";
            return ConfigPath;
        }
        /// <summary>
        /// 实例化巡检维护服务工厂
        /// </summary>
        /// <returns>返回巡检维护工厂</returns>
        protected IPatrolMaintainFactory InstancePatrolMaintain()
        {
            // Every business method below calls this first, and nothing is cached in this class.
            // Each request therefore resolves the factory again through IPlugInstance, using the
            // Assembly.xml path and the key PatrolMaintain.
            string AssemblyFilePath = GetAssemblyFilePath();
            return AssemblyTool.IPlugInstance<IPatrolMaintainFactory>(AssemblyFilePath, "PatrolMaintain", "");
        }
        #region IServiceBehavior 成员
        /// <summary>
        /// 添加绑定操作
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
            // IServiceBehavior requires this member; no binding parameters are added.
            return;
        }
        /// <summary>
        /// 调度消息
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // One handler instance is created here and shared by every dispatcher of the host.
            IErrorHandler ehandler = new FaultErrorHandler();
            // WCF runs this once per host while opening it, so the handler covers every endpoint
            // the host exposes.
            foreach (ChannelDispatcherBase dispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                ChannelDispatcher channelDispatcher = dispatcherBase as ChannelDispatcher;
                //处理未经处理的异常
                channelDispatcher.ErrorHandlers.Add(ehandler);
            }
        }
        /// <summary>
        /// 验证
        /// </summary>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // Performs no checks on the description, so hosting never fails at this step.
            return;
        }
        #endregion
        /// <summary>
        /// The class holds no resources, so disposing does nothing.
        /// </summary>
        public void Dispose()
        {
            return;
        }

        #region IPatrolMaintainService 成员
        /// <summary>
        /// 录入立地信息
        /// </summary>
        /// <returns>返回是否成功</returns>
        public InsertRnt _InsertEspecialArea(string EVENT_ID, string AreaType, string AreaWorkType, string EArea_name, string EArea_DESC, string EAreaRange, string GEOMType,
        string CHECKER_ID, string CHECKER_NAME)
        {
            // ConnectionString is read from appSettings, not from the connectionStrings section. A
            // missing key gives null, which goes on to the factory as is. Every method below that
            // passes a connection repeats the same two reads.
            string text = ConfigurationManager.AppSettings["ConnectionString"];
            string database = ConfigurationManager.AppSettings["DataServerType"];
            // The factory is resolved for this call and its result returned unchanged. An
            // exception from loading the plug-in or from the factory leaves the method and reaches
            // the FaultErrorHandler attached in ApplyDispatchBehavior.
            return this.InstancePatrolMaintain().InsertEspecialArea(text, EVENT_ID, AreaType, AreaWorkType, EArea_name, EArea_DESC, EAreaRange, GEOMType, CHECKER_ID, CHECKER_NAME);
        }
        /// <summary>
        /// 更新立地信息
        /// </summary>
        /// <returns>返回是否成功</returns>
        public Rnt _UpdateEspecialArea(string EAreaID, string EVENT_ID, string AreaType, string AreaWorkType, string EArea_name, string EArea_DESC, string EAreaRange, string GEOMType,
        string CHECKER_ID)
        {
            string text = ConfigurationManager.AppSettings["ConnectionString"];
            string database = ConfigurationManager.AppSettings["DataServerType"];
            // Same path as the insert: EAreaID selects the area, and CHECKER_NAME is not part of
            // an update.
            return this.InstancePatrolMaintain().UpdateEspecialArea(text, EAreaID, EVENT_ID, AreaType, AreaWorkType, EArea_name, EArea_DESC, EAreaRange, GEOMType, CHECKER_ID);
        }
        /// <summary>
        /// 删除立地信息
        /// </summary>
        /// <returns>返回是否成功</returns>
        public Rnt _DelEspecialArea(string EAreaID)
        {
            string text = ConfigurationManager.AppSettings["ConnectionString"];
            string database = ConfigurationManager.AppSettings["DataServerType"];
            // Only the area key reaches the factory.
            return this.InstancePatrolMaintain().DelEspecialArea(text, EAreaID);
        }
        /// <summary>
        /// 获取立地区域
        /// </summary>
        /// <param name="EAreaID">录入人ID</param>
        /// <param name="EAreaNAME">录入人名字</param>
        /// <param name="AreaType">区域类型</param>
        /// <param name="StartTime">开始时间</param>
        /// <param name="EndTime">结束时间</param>
        /// <returns></returns>
        public EspecialArea _GetEspecialArea(string EAreaID, string EAreaNAME, string AreaType, string StartTime, string EndTime)
        {
            string text = ConfigurationManager.AppSettings["ConnectionString"];
            string database = ConfigurationManager.AppSettings["DataServerType"];
            // All five filters pass through as received; this method gives no meaning to empty or
            // missing ones.
            return this.InstancePatrolMaintain().GetEspecialArea(text, EAreaID, EAreaNAME, AreaType, StartTime, EndTime);
        }
        /// <summary>
        /// 根据多ID获取事件详细信息
        /// </summary>
        /// <param name="ID">ID</param>
        /// <param name="TIME">时间类型 报告时间：RPT_TIME; 登记时间:ADD_TIME; 专业系统时间:ESYSTIME; 办理时间：DealTIME; 办结时间：InvalidTIME</param>
        /// <param name="unit">单位 HOUR:小时；Day:天</param>
        /// <returns>返回pEventlist</returns>
        public pEventlist _GetpEventlist(string ID, string TIME, string unit)
        {
            string text = ConfigurationManager.AppSettings["ConnectionString"];
            string database = ConfigurationManager.AppSettings["DataServerType"];
            // TIME and unit go on as the raw strings listed in the summary, with no validation at
            // this layer.
            return this.InstancePatrolMaintain().GetpEventlist(text, ID, TIME, unit);
        }
        /// <summary>
        /// 查询所有事件来源
        /// </summary>
        /// <returns>返回EventSource</returns>
        public EventSource _GetEventSource()
        {
            string text = ConfigurationManager.AppSettings["ConnectionString"];
            string database = ConfigurationManager.AppSettings["DataServerType"];
            return this.InstancePatrolMaintain().GetEventSource(text);
        }
        /// <summary>
        /// 根据事件来源获取分类
        /// </summary>
        /// <returns>返回EventType</returns>
        public EventType _GetETypeBySource(string ESource)
        {
            string text = ConfigurationManager.AppSettings["ConnectionString"];
            string database = ConfigurationManager.AppSettings["DataServerType"];
            return this.InstancePatrolMaintain().GetETypeBySource(text, ESource);
        }
        /// <summary>
        /// 根据事件来源获取信息
        /// </summary>
        /// <returns>返回EventDescList</returns>
        public EventDescList _GetEDescBySource(string ESource, string Sidlist, string STTime, string ENDTime, string ReporterID, string TableName = "", string DisplayFields = "", string DisplayName = "")
        {
            string text = ConfigurationManager.AppSettings["ConnectionString"];
            string database = ConfigurationManager.AppSettings["DataServerType"];
            // The optional TableName, DisplayFields and DisplayName values are forwarded exactly
            // as received, defaults included.
            return this.InstancePatrolMaintain().GetEDescBySource(text, ESource, Sidlist, STTime, ENDTime, ReporterID, TableName, DisplayFields, DisplayName);
        }
        /// <summary>
        /// 入库阀门巡检临时信息表
        /// </summary>
        /// <returns>返回是否成功</returns>
        public InsertRnt _InsertValvetemp(string text)
        {
            // Here the parameter text is the payload from the caller. The connection string is
            // held in connectionString, the reverse of the naming used in the methods above.
            string connectionString = ConfigurationManager.AppSettings["ConnectionString"];
            string database = ConfigurationManager.AppSettings["DataServerType"];
            return this.InstancePatrolMaintain().InsertValvetemp(connectionString, text);
        }
        /// <summary>
        /// 根据事件ID获取事件信息（临时表）
        /// </summary>
        /// <returns>返回事件信息</returns>
        public string _GetValveInfoByEventID(string EventID)
        {
            string connectionString = ConfigurationManager.AppSettings["ConnectionString"];
            string database = ConfigurationManager.AppSettings["DataServerType"];
            return this.InstancePatrolMaintain().GetValveInfoByEventID(connectionString, EventID);
        }

        /// <summary>
        /// 查询已有的维护事件
        /// </summary>
        /// <returns>返回DataTable</returns>
        public DataTable _GetMaintainEvent(string SelectInfo)
        {
            string connectionString = ConfigurationManager.AppSettings["ConnectionString"];
            string database = ConfigurationManager.AppSettings["DataServerType"];
            // The DataTable is returned as is. The REST contract's GetMaintainEvent returns
            // string, so that conversion is not done in this method.
            return this.InstancePatrolMaintain().GetMaintainEvent(connectionString, SelectInfo);
        }

        /// <summary>
        /// 查询已有的维护事件
        /// </summary>
        /// <returns>返回DataTable</returns>
        public DataTable _GetTemFmByID(string fmid)
        {
            string connectionString = ConfigurationManager.AppSettings["ConnectionString"];
            string database = ConfigurationManager.AppSettings["DataServerType"];
            // fmid is the same key the REST contract names EVENTID.
            return this.InstancePatrolMaintain().GetTemFmByID(connectionString, fmid);
        }

        /// <summary>
        /// 查询设备已有的维护事件
        /// </summary>
        /// <returns>返回DataTable</returns>
        public DataTable _GetMaintainHistory(string EquipID)
        {
            string connectionString = ConfigurationManager.AppSettings["ConnectionString"];
            string database = ConfigurationManager.AppSettings["DataServerType"];
            return this.InstancePatrolMaintain().GetMaintainHistory(connectionString, EquipID);
        }


        /// <summary>
        /// 获取漏点事件
        /// </summary>
        /// <returns>返回漏点事件列表</returns>
        public List<Dictionary<string, string>> _GetLouDianEvent(string stime, string etime)
        {
            string text = ConfigurationManager.AppSettings["ConnectionString"];
            string database = ConfigurationManager.AppSettings["DataServerType"];
            // stime and etime are passed as unparsed strings.
            return this.InstancePatrolMaintain().GetLouDianEvent(text, stime, etime);
        }

        public int _InsertHotline(string KeyValue, string Position,
                string TableName = "SZ_EVENTEXPAND", string KeyField = "信息编号")
        {
            // No configuration is read here. This method's own defaults are what a direct caller
            // gets, and they are passed explicitly into the factory's parameters of the same
            // names.
            return this.InstancePatrolMaintain().InsertHotline(KeyValue, Position, TableName, KeyField);
        }


        public ValveOperateResult _GetValveOperateRecords(string operateIDs)
        {
            // This lookup and the ones below read no configuration and forward only the
            // identifiers they receive.
            return this.InstancePatrolMaintain().GetValveOperateRecords(operateIDs);
        }
        public GetFlowInfoResult _GetFlowInfo(string FlowCode)
        {
            return this.InstancePatrolMaintain().GetFlowInfo(FlowCode);
        }
        public GetDeptInfoResult _GetDeptInfo(string DeptID)
        {
            return this.InstancePatrolMaintain().GetDeptInfo(DeptID);
        }
        public GetUserCaseInfoResult _GetUserCseInfo(string FlowID)
        {
            return this.InstancePatrolMaintain().GetUserCseInfo(FlowID);
        }
        public GetUserCaseInfoResult _GetUserCseInfo(string FlowID, string ActivityID, string STime, string ETime)
        {
            // This four-argument form matches the contract operation exposed as GetUserCseInfoV2
            // and reaches the factory's four-argument overload.
            return this.InstancePatrolMaintain().GetUserCseInfo(FlowID, ActivityID, STime, ETime);
        }
        #endregion
    }
}
