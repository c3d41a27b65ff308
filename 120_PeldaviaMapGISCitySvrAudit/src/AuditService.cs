/*
 * Bridges service calls to a pluggable IAuditFactory implementation. Path helpers derive the
 * service and configuration locations from this assembly's file name. InstanceAudit uses the
 * derived Assembly.xml path to obtain a fresh factory on every call. Each underscore method reads
 * the ConnectionString app setting, passes it as the first argument and returns the factory's
 * result unchanged. As an IServiceBehavior, the class also attaches a fault error handler to every
 * channel dispatcher of the host.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.IO;
using System.ServiceModel.Dispatcher;
using System.Reflection;
using System.Collections.ObjectModel;
using System.ServiceModel.Channels;
using System.Configuration;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Audit
{
    /// <summary>
    /// 审核流程服务
    /// </summary>
    public class AuditService : IServiceLawer, IDisposable, IServiceBehavior
    {
        public string GetDllFullName()
        {
            var path = Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
            return path;
        }

        public string GetServiceDic()
        {
            string strResult = null;
            // For the example above, the name without extension is "X", giving ServicesPath + "X".
            // ServicesPath must end with a separator, because the two are simply concatenated.
            string strDllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            strResult = EnvironmentTool.ServicesPath + strDllName;
            return strResult;
        }

        public string GetAssemblyFilePath()
        {
            string strDllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // Builds ConfCenterCityInterface + "Assembly\X\Assembly.xml" for assembly X. This is
            // the descriptor that InstanceAudit passes to AssemblyTool.
            var strDir = EnvironmentTool.ConfCenterCityInterface + @"Assembly\" + strDllName + @"\" + @"Assembly.xml";
            return strDir;
        }

        public string GetConfigDic()
        {
            string strDllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // Builds ConfCenterCityInterface + "\Conf\X\" for assembly X, and the result always
            // ends with a backslash.
            var strDir = EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + strDllName + @"\";
            return strDir;
        }

        protected IAuditFactory InstanceAudit()
        {
           // This class keeps nothing between calls, so every service operation asks AssemblyTool
           // anew for an IAuditFactory described by the Assembly.xml path, under the key "Audit".
           return AssemblyTool.IPlugInstance<IAuditFactory>(GetAssemblyFilePath(), "Audit", "");
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // A single handler instance is shared by all dispatchers. The loop adds it to each
            // dispatcher's ErrorHandlers, so faults from every endpoint of the host pass through
            // it.
            IErrorHandler logger = new FaultErrorHandler();
            // 为 Host 中的每个 ChannelDispatcher 添加自定义 IErrorHandler
            foreach (ChannelDispatcherBase cdb in serviceHostBase.ChannelDispatchers)
            {
                ChannelDispatcher cd = cdb as ChannelDispatcher;
                cd.ErrorHandlers.Add(logger);
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// 插入编辑属性表
        /// </summary>
        /// <returns>操作结果</returns>
        public InsertRnt _InsertAttr(string MapFlag, string EquipFlag, string Oper, string AttrField, string OldValue, string NewValue, string Reporter, string AuditUser, string EventID)
        {
            // AppSettings returns null for a missing key, and in that case null is passed to the
            // factory as the connection string.
            var connMsg = System.Configuration.ConfigurationManager.AppSettings["ConnectionString"];
            var type = System.Configuration.ConfigurationManager.AppSettings["DataServerType"];
            // The factory result is returned as is. Success or failure is reported through
            // InsertRnt.IsSuccess and Msg, not by an exception thrown here.
            return InstanceAudit().InsertAttr(connMsg, MapFlag, EquipFlag, Oper, AttrField, OldValue, NewValue, Reporter, AuditUser, EventID);
        }

        /// <summary>
        /// 插入编辑属性表(设备验证)
        /// </summary>
        /// <returns>操作结果</returns>
        public InsertRnt _InsertAttrForEquip(string MapFlag, string EquipFlag, string Oper, string AttrField, string NewValue,
            string Reporter, string AuditUser,string EventID,string Geometry,string GeometryType)
        {
            // The connection string is read per call, so a configuration change applies to the
            // next request.
            var connMsg = System.Configuration.ConfigurationManager.AppSettings["ConnectionString"];
            var type = System.Configuration.ConfigurationManager.AppSettings["DataServerType"];
            return InstanceAudit().InsertAttrForEquip(connMsg, MapFlag, EquipFlag, Oper, AttrField, NewValue, Reporter, 
                AuditUser, EventID, Geometry, GeometryType);
        }

        /// <summary>
        /// SubmitEnteringData(数据录入)
        /// </summary>
        /// <returns>操作结果</returns>
        public Rnt _SubmitEnteringData(string ID, string AuditState, string Auditor, string AuditInfo,string mapServerName)
        {
            // The connection string goes first, followed by the record ID, the audit decision and
            // mapServerName.
            var connMsg = ConfigurationManager.AppSettings["ConnectionString"];
            var type = ConfigurationManager.AppSettings["DataServerType"];
            return InstanceAudit().SubmitEnteringData(connMsg,ID, AuditState, Auditor, AuditInfo,mapServerName);
        }

        /// <summary>
        /// 获取编辑属性表记录
        /// </summary>
        /// <returns>编辑属性表记录</returns>
        public AttrEditList _GetAttrEdit(string AuditState)
        {
            // The caller has already unescaped AuditState, and it is used as the only filter.
            var connMsg = ConfigurationManager.AppSettings["ConnectionString"];
            var type = ConfigurationManager.AppSettings["DataServerType"];
            return InstanceAudit().GetAttrEdit(connMsg, AuditState);
        }

        /// <summary>
        /// 更新审核信息
        /// </summary>
        /// <returns>操作结果</returns>
        public Rnt _UpdateAudit(string ID, string AuditState, string AuditInfo, string Auditor,string CASENO)
        {
            // The connection string is placed ahead of ID. CASENO is forwarded last, unchanged.
            var connMsg = ConfigurationManager.AppSettings["ConnectionString"];
            var type = ConfigurationManager.AppSettings["DataServerType"];
            return InstanceAudit().UpdateAudit(connMsg, ID, AuditState, AuditInfo, Auditor,CASENO);
        }

        /// <summary>
        /// 插入编辑属性表
        /// </summary>
        /// <returns>操作结果</returns>
        public InsertRnt _InsertAttrForGeo(string Oper, string Reporter, string GeoType, string GeoExtent, string Discribe, string AuditUser)
        {
            // The same connection-string lookup is used, and the geometry fields go straight to
            // the factory.
            var connMsg = ConfigurationManager.AppSettings["ConnectionString"];
            var type = ConfigurationManager.AppSettings["DataServerType"];
            return InstanceAudit().InsertAttrForGeo(connMsg, Oper, Reporter, GeoType, GeoExtent, Discribe, AuditUser);
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="ID">主键</param>
        /// <param name="Folder">文件保存文件夹</param>
        /// <param name="stream">上传文件流</param>
        /// <returns>操作结果</returns>
        public Rnt _UpLoadPost(string ID,string Folder, Stream stream)
        {
            // This is the only operation that passes no connection string, so any storage location
            // is resolved by the factory from ID and Folder.
            return InstanceAudit().UpLoadPost(ID,Folder, stream);
        }

        /// <summary>
        /// 获取编辑属性表记录
        /// </summary>
        /// <returns>编辑属性表记录</returns>
        public AttrEditList _SelectAttrEdit(string AuditState, string Reporter, string StartTime, string EndTime, string Oper, string AuditUser)
        {
            // All filters are forwarded in the factory's parameter order: state, reporter, time
            // range, operation type, auditor.
            var connMsg = ConfigurationManager.AppSettings["ConnectionString"];
            var type = ConfigurationManager.AppSettings["DataServerType"];
            return InstanceAudit().SelectAttrEdit(connMsg, AuditState,Reporter,StartTime,EndTime,Oper,AuditUser);
        }

        /// <summary>
        /// 根据角色名称获取全部用户的名称记录
        /// </summary>
        public AuditRoleUserNamesResult _GetAuditRoleUserNames(string roleName)
        {
            // The role name is forwarded together with the connection string, and the factory
            // fills NameList and rnt.
            var connMsg = ConfigurationManager.AppSettings["ConnectionString"];
            var type = ConfigurationManager.AppSettings["DataServerType"];
            return InstanceAudit().GetAuditRoleUserNames(connMsg, roleName);
        }

        /// <summary>
        /// 变更一条数据的审核人
        /// </summary>
        /// <param name="ID">主键ID</param>
        /// <param name="AuditUser">审核人</param>
        /// <returns>操作结果</returns>
        public Rnt _AlterAuditUser(string ID,string AuditUser)
        {
            // The connection string comes first, then the record ID and the new auditor.
            var connMsg = ConfigurationManager.AppSettings["ConnectionString"];
            var type = ConfigurationManager.AppSettings["DataServerType"];
            return InstanceAudit().AlterAuditUser(connMsg, ID,AuditUser);
        }
  }
}
