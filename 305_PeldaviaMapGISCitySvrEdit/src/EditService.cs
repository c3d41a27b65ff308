/*
 * Routes map-editing and data-import requests to a plugin chosen by service name, and registers a
 * WCF error handler. Every protected operation calls InstanceEdit, which lowercases and checks the
 * name, then obtains an IEditFactory from the Assembly.xml file located by GetAssemblyFilePath,
 * and passes its arguments through unchanged. The path helpers all start from the loaded DLL's
 * file name, so renaming the DLL moves the service, assembly and config locations together. No
 * fields hold state between calls; as an IServiceBehavior the class also attaches a
 * FaultErrorHandler to each channel dispatcher while the host opens.
 */
using System;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Edit
{
    /// <summary>
    /// Edit的摘要说明
    /// </summary>
    public class EditService : IServiceLawer, IDisposable, IServiceBehavior
    {
        #region IServiceLawer 成员
        public string GetDllFullName()
        {
            string myDllPath = Assembly.GetExecutingAssembly().CodeBase;
            return myDllPath.Replace("file:///", "");
        }

        /// <summary>
        /// Builds the service directory as ServicesPath followed directly by the DLL name without
        /// extension; no separator is inserted, so ServicesPath has to end with one. For
        /// C:/svc/Edit.dll the result is ServicesPath + Edit.
        /// </summary>
        public string GetServiceDic()
        {
            string svrDllNameExe = Path.GetFileNameWithoutExtension(GetDllFullName());
            string svrDicDir = EnvironmentTool.ServicesPath + svrDllNameExe;
            return svrDicDir;
        }

        /// <summary>
        /// Locates the plugin description that InstanceEdit loads: for C:/svc/Edit.dll it yields
        /// ConfCenterCityInterface + \Assembly\Edit\Assembly.xml. Because a backslash is put in
        /// front of Assembly here, ConfCenterCityInterface is joined as given, with no separator
        /// trimmed or added.
        /// </summary>
        public string GetAssemblyFilePath()
        {
            string svrDllNameExe = Path.GetFileNameWithoutExtension(GetDllFullName());
            string svrAssFilePath = EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\" + svrDllNameExe + "\\" + "Assembly.xml";
            return svrAssFilePath;
        } 
        /// <summary>
        /// Same layout as GetAssemblyFilePath but under \Conf\, and the result ends in a backslash,
        /// so a file name can be appended directly, e.g. ConfCenterCityInterface + \Conf\Edit\ +
        /// name.
        /// </summary>
        public string GetConfigDic()
        {
            string svrDllNameExe = Path.GetFileNameWithoutExtension(GetDllFullName());
            string svrConfigPath = EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + svrDllNameExe + "\\";
            return svrConfigPath;
        }
        #endregion

        /// <summary>
        /// Resolves the plugin that serves one map service; each forwarding method below calls it
        /// first, so an invalid name stops the request before any factory method runs.
        /// </summary>
        protected IEditFactory InstanceEdit(string ServerName)
        {
            // Lowercasing makes the check and the plugin lookup ignore case: PipeNet and pipenet
            // resolve alike. Only this method's copy of the string changes, so callers still pass
            // the original casing on to the factory. A null name throws NullReferenceException
            // here, before the check.
            ServerName = ServerName.ToLower();
            if (!SvrTool.IsSvrValidate(ServerName))
            {
                // A FaultException reaches the WCF client as a fault carrying this message, which
                // names the rejected service.
                throw new FaultException("编辑服务名" + ServerName + "无效");
            }
            // The Assembly.xml path, the Edit key and the lowercased name go to AssemblyTool; the
            // result is not stored in a field, so every request resolves its factory again.
            IEditFactory obj = AssemblyTool.IPlugInstance<IEditFactory>(GetAssemblyFilePath(), "Edit", ServerName);
            return obj;
        }


        #region RESTFul接口具体实现部分
        /// <summary>
        /// Each method in this region is a one-step adapter: resolve the factory for the request's
        /// service name, then hand every argument over unchanged and return the factory's result,
        /// letting any exception it throws propagate.
        /// </summary>
        protected FieldExt[] _FieldExt(string ServerName, string layerID)
        {
            IEditFactory paramObject = this.InstanceEdit(ServerName);
            return paramObject._FieldExt(ServerName, layerID);
        }
        protected SnapResult _Edit(string ServerName, string layerID, bool addnew, string geomID, string geometry, int inSR, string fieldkey, string fieldvalue)
        {
            IEditFactory paramObject = this.InstanceEdit(ServerName);
            return paramObject._Edit(ServerName, layerID, addnew, geomID, geometry, inSR, fieldkey, fieldvalue);
        }
        protected SnapResult _Edit2(string ServerName, string layerID, string strFindVal, bool addnew, bool breakLine, string geomID, string geometry, int inSR, string fieldkey, string fieldvalue,string log)
        {
            IEditFactory paramObject = this.InstanceEdit(ServerName);
            return paramObject._Edit2(ServerName, layerID, strFindVal, addnew, breakLine, geomID, geometry, inSR, fieldkey, fieldvalue, log);
        }
        /// <summary>
        /// Differs from the overload above only by m_strLastModifyFld, which selects the
        /// twelve-argument IEditFactory._Edit2.
        /// </summary>
        protected SnapResult _Edit2(string ServerName, string layerID, string strFindVal, bool addnew, bool breakLine, string geomID, string geometry, int inSR, string fieldkey, string fieldvalue, string log, string m_strLastModifyFld)
        {
            IEditFactory paramObject = this.InstanceEdit(ServerName);
            return paramObject._Edit2(ServerName, layerID, strFindVal, addnew, breakLine, geomID, geometry, inSR, fieldkey, fieldvalue, log, m_strLastModifyFld);
        }
        protected SnapResult _Edit3(string ServerName, string layerID, bool addnew, bool bBreakLin,string geomID, string geometry, int inSR, string fieldkey, string fieldvalue,string log)
        {
            IEditFactory paramObject = this.InstanceEdit(ServerName);
            return paramObject._Edit3(ServerName, layerID, addnew, bBreakLin, geomID, geometry, inSR, fieldkey, fieldvalue, log);
        }
        protected bool _Del(string ServerName, string delDataInfo, int bRemoveLine)
        {
            IEditFactory paramObject = this.InstanceEdit(ServerName);
            return paramObject._Del(ServerName, delDataInfo, bRemoveLine);
        }
        protected bool _Del2(string ServerName, string layerID, string strFindVal)
        {
            IEditFactory paramObject = this.InstanceEdit(ServerName);
            return paramObject._Del2(ServerName, layerID, strFindVal);
        }

        protected MapInfo _GetMapInfo(string ServerName)
        {
            IEditFactory paramObject = this.InstanceEdit(ServerName);
            return paramObject._GetMapInfo(ServerName);
        }

        /// <summary>
        /// There is no separate name parameter: the service comes from filterCon.ServerName, so
        /// filterCon must be non-null with that name set before the call.
        /// </summary>
        protected FindResult _IDAsk(FILTER_CON filterCon)
        {
            IEditFactory paramObject = this.InstanceEdit(filterCon.ServerName);
            return paramObject._IDAsk(filterCon);
        }

        /// <summary>
        /// 按图元OID移动图元，对特征点有偏移旋转控制
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="moveDataInfo"></param>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <returns></returns>
        protected SnapResult _MoveClsByOID(string ServerName, string moveDataInfo, double dx, double dy)
        {
            IEditFactory serviceObject = this.InstanceEdit(ServerName);
            return serviceObject.MoveClsByOID(ServerName, moveDataInfo, dx, dy);
        }

        /// <summary>
        /// 得到关联属性
        /// </summary>
        /// <param name="ServerName">服务名</param>
        /// <param name="layerID">图层id</param>
        /// <param name="OID">对象id</param>
        /// <returns></returns>
        protected SnapResult _GetJoin(string ServerName, int layerID, string OID)
        {
            IEditFactory serviceObject = this.InstanceEdit(ServerName);
            return serviceObject.GetJoin(ServerName, layerID, OID);
        }

        /// <summary>
        /// The import and network methods from here on call their name mapServerName but resolve
        /// the factory exactly as the editing methods do.
        /// </summary>
        protected GetFileStructResult _GetFileStruct(string mapServerName, string dotFileName, string lineFileName)
        {
            IEditFactory serviceObject = this.InstanceEdit(mapServerName);
            return serviceObject._GetFileStruct(mapServerName, dotFileName, lineFileName);
        }

        protected GetNetDataResult _GetNetData(string mapServerName)
        {
            IEditFactory serviceObject = this.InstanceEdit(mapServerName);
            return serviceObject._GetNetData(mapServerName);
        }

        protected GetNetInfoResult _GetNetInfo(string mapServerName, string pipeNetName)
        {
            IEditFactory serviceObject = this.InstanceEdit(mapServerName);
            return serviceObject._GetNetInfo(mapServerName, pipeNetName);
        }

        protected OuterDataCheckResult _OuterDataCheck(string mapServerName, string dotFileName, string lineFileName, string checkAll, string checkType)
        {
            IEditFactory serviceObject = this.InstanceEdit(mapServerName);
            return serviceObject._OuterDataCheck(mapServerName, dotFileName, lineFileName, checkAll, checkType);
        }

        protected OuterDataCheckResult _OuterDataCheckNew(string mapServerName, string dotFileName, string lineFileName, string checkAll, string checkType)
        {
            IEditFactory serviceObject = this.InstanceEdit(mapServerName);
            return serviceObject._OuterDataCheckNew(mapServerName, dotFileName, lineFileName, checkAll, checkType);
        }

        protected OuterDataImportResult _OuterDataImport(string mapServerName, string dotFileName, string lineFileName, string dateType, string netName, string layerMap, string executeID)
        {
            IEditFactory serviceObject = this.InstanceEdit(mapServerName);
            return serviceObject._OuterDataImport(mapServerName, dotFileName, lineFileName, dateType, netName, layerMap,executeID);
        }
        protected OuterDataImportResult _OuterDataImport2(string mapServerName, string dotFileName, string lineFileName, string dateType, string netName, string layerMap, string executeID, string strLastModifyFlds)
        {
            IEditFactory serviceObject = this.InstanceEdit(mapServerName);
            return serviceObject._OuterDataImport2(mapServerName, dotFileName, lineFileName, dateType, netName, layerMap, executeID, strLastModifyFlds);
        }

        protected OuterDataImportResult _OuterDataImportNew(string mapServerName, string dotFileName, string lineFileName, string dateType, string netName, string layerMap, string executeID)
        {
            IEditFactory serviceObject = this.InstanceEdit(mapServerName);
            return serviceObject._OuterDataImportNew(mapServerName, dotFileName, lineFileName, dateType, netName, layerMap, executeID);
        }

        /// <summary>
        /// mapServerName only chooses the factory; _QueryState receives just executeID, and
        /// _StateTest below does the same.
        /// </summary>
        protected string _QueryState(string mapServerName, string executeID)
        {
            IEditFactory serviceObject = this.InstanceEdit(mapServerName);
            return serviceObject._QueryState(executeID);
        }

        protected int _StateTest(string mapServerName, string executeID)
        {
            IEditFactory serviceObject = this.InstanceEdit(mapServerName);
            return serviceObject._StateTest(executeID);
        }

        /// <summary>
        /// 线打点
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="lineLayerID">线图层ID</param>
        /// <param name="lineLayerOID">线ID</param>
        /// <param name="pointLayerID">点图层ID</param>
        /// <param name="pointLayerOID">点ID</param>
        /// <returns></returns>
        protected bool _interrupt(string ServerName, string lineLayerID,string lineLayerOID,string pointLayerID,string pointLayerOID)
        {
            IEditFactory paramObject = this.InstanceEdit(ServerName);
            return paramObject._interrupt(ServerName,lineLayerID,lineLayerOID,pointLayerID,pointLayerOID);
        }
        #endregion

        #region WCF扩展部分
        /// <summary>
        /// 自定义绑定
        /// </summary>
        /// <param name="serviceDescription"></param>
        /// <param name="serviceHostBase"></param>
        /// <param name="endpoints"></param>
        /// <param name="bindingParameters"></param>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
            //不必做实现，保持为空
        }

        /// <summary>
        /// 自定义的调度行为
        /// </summary>
        /// <param name="serviceDescription"></param>
        /// <param name="serviceHostBase"></param>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // One handler instance is shared by all dispatchers. WCF runs ApplyDispatchBehavior
            // while the host opens, after its channel dispatchers exist, so the loop reaches every
            // endpoint of that host.
            FaultErrorHandler faultHandler = new FaultErrorHandler();

            foreach (ChannelDispatcher cDispatcher in serviceHostBase.ChannelDispatchers)
            {
                cDispatcher.ErrorHandlers.Add(faultHandler);
            }
        }

        /// <summary>
        /// 自定义验证
        /// </summary>
        /// <param name="serviceDescription"></param>
        /// <param name="serviceHostBase"></param>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            //不必做实现，保持为空
        }
        #endregion

        /// <summary>
        /// The class holds no resources, so disposal has nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
