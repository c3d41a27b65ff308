/*
 * Exposes patrol management (plans, plan types, cycles, equipment, paths, areas, patrollers,
 * traces, events and exports) as a service layer where each public method resolves an
 * INewPatrolFactory plugin and forwards its arguments to it. The plugin is found from this
 * assembly's own location: GetDllFullName turns the assembly CodeBase into a path, its file name
 * picks an Assembly.xml under the configuration centre, and AssemblyTool loads the entry
 * "NewPatrol", or "NewPatrol" plus a version for the parameter-object methods. Most methods read
 * the ConnectionString and DataServerType app settings on every call and pass one of them as the
 * factory's first argument. No state is shared between calls. As a WCF service behaviour, the
 * class also attaches a FaultErrorHandler to every channel dispatcher when the host applies
 * dispatch behaviours.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.NewPatrol;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// Service facade that validates almost nothing itself: apart from the field-name defaults in
    /// _ImportPlanEquips, every method only gathers settings, picks a factory and returns the
    /// factory's result unchanged. It also acts as its own IServiceBehavior, so attaching it to a
    /// host is enough to install the fault handler.
    /// </summary>
    public class NewPatrolService : IServiceLawer, IDisposable, IServiceBehavior
    {
        /// <summary>
        /// 当前库的全路径名称，用作当前服务名称，该库必须 在服务安装路径的Services下面，并与配置文件同名。
        /// </summary>
        public string GetDllFullName()
        {
            string codeBase = Assembly.GetExecutingAssembly().CodeBase;
            return codeBase.Replace("file:///", "");
        }

        /// <summary>
        /// 服务文件夹的全路径，出参为String类型。
        /// </summary>
        public string GetServiceDic()
        {
            // GetFileNameWithoutExtension accepts forward slashes, so
            // "D:/Svr/Services/NewPatrol.dll" yields "NewPatrol". This bare file name is the key
            // that ties the DLL to its service and configuration folders.
            string fileName = System.IO.Path.GetFileNameWithoutExtension(GetDllFullName());
            // Plain concatenation with no separator inserted, so ServicesPath must already end in
            // a directory separator; "...\Services\" + "NewPatrol" gives "...\Services\NewPatrol".
            return EnvironmentTool.ServicesPath + fileName;
        }
        /// <summary>
        /// 获取程序集的配置文件地址
        /// </summary>
        /// <returns></returns>
        public string GetAssemblyFilePath()
        {
            // For a DLL named NewPatrol this yields
            // "<ConfCenterCityInterface>Assembly\NewPatrol\Assembly.xml". InstanceNewPatrol hands
            // this file to AssemblyTool, so renaming the DLL moves the place the plugin
            // description must be found.
            return EnvironmentTool.ConfCenterCityInterface + "Assembly\\" + System.IO.Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\Assembly.xml";
        }

        /// <summary>
        /// 获取配置文件的文件夹全路径
        /// </summary>
        /// <returns></returns>
        public string GetConfigDic()
        {
            // Produces "<ConfCenterCityInterface>\Conf\NewPatrol\" for a DLL named NewPatrol; the
            // trailing backslash lets a caller append a file name directly.
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + System.IO.Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\";
        }

        /// <summary>
        /// 动态实例化，将动态实例化后进行一次缓存
        /// </summary>
        /// <returns>默认实例化类的对象</returns>
        #region
        protected INewPatrolFactory InstanceNewPatrol()
        {
            // Loads the factory described by the entry "NewPatrol" in the Assembly.xml above.
            // Every service method calls this or the versioned overload once per request, so any
            // reuse of factory instances across calls depends on AssemblyTool, not on this class.
            return AssemblyTool.IPlugInstance<INewPatrolFactory>(GetAssemblyFilePath(), "NewPatrol", "");
        }
        protected INewPatrolFactory InstanceNewPatrol(string Version)
        {
            // Version is appended as a suffix: "V2" selects "NewPatrolV2". Because string
            // concatenation treats null as empty, a null or empty Version selects "NewPatrol", the
            // same entry as the parameterless overload.
            string Name = "NewPatrol" + Version;
            return AssemblyTool.IPlugInstance<INewPatrolFactory>(GetAssemblyFilePath(), Name, "");
        }
        #endregion

        /// <summary>
        /// Adds no binding parameters; the member exists only because IServiceBehavior requires it.
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
            Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// WCF calls this while the host opens, after its channel dispatchers exist, so this is the
        /// point where error handling can be attached to each of them.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // A single handler instance is added to each dispatcher, so any state it kept would be
            // shared by all endpoints of the host.
            IErrorHandler errorHandler = new FaultErrorHandler();
            // Each listener of the host gets the handler; a dispatcher created after this method
            // runs would not receive it.
            foreach (ChannelDispatcher channelDispatcher in serviceHostBase.ChannelDispatchers)
            {
                channelDispatcher.ErrorHandlers.Add(errorHandler);
            }
        }

        /// <summary>
        /// Performs no checks, so this behaviour never stops the host from opening.
        /// </summary>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        /// <summary>
        /// The class keeps no fields, so there is nothing to release here.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// 巡检方案插入数据 
        /// </summary>
        /// <param name="PLANNAME">巡检方案名称</param>
        /// <param name="PLANTYPEID">巡检方案类型ID</param>
        /// <param name="AREAID">巡检区ID</param>
        /// <param name="PATHID">巡检路线ID</param>
        /// <param name="EQUIP_ENTITYIDS">巡检设备要素ID</param>
        /// <param name="PipeEntityID">管线设施要素ID</param>
        /// <param name="ISFEEDBACK">是否需要反馈（1：需反馈，0：不需反馈）</param>
        /// <param name="PLAN_MAKER">制定人</param>
        /// <param name="PLANCYCLEID">执行周期ID</param>
        /// <param name="ISOPEN">是否启用(1：启用，0：停用)</param>
        /// <param name="ISTEMP">是否是模板</param>
        /// <param name="AllowSameName">是否允许同名</param>
        /// <returns>返回数据包</returns>
        public InsertRnt _InsertPlan(string PLANNAME, string PLANTYPEID, string AREAID,
            string PATHID, string EQUIP_ENTITYIDS, string PipeEntityID,
            string ISFEEDBACK, string PLAN_MAKER, string PLANCYCLEID, string ISOPEN, string ISTEMP, bool AllowSameName, int PlanMakerID)
        {
            // Read from the host's app configuration on each call; if the key is absent,
            // AppSettings yields null and that null is what the factory receives.
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            // Resolved fresh per call through the default "NewPatrol" entry, so a change in
            // Assembly.xml can take effect without changing this class.
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Arguments pass through in declared order behind the connection string; the "1"/"0"
            // flags such as ISFEEDBACK and ISOPEN stay strings and are not checked here, and
            // AllowSameName and PlanMakerID reach the factory as typed values.
            return newPatrolFactory.InsertPlan(ZSQLDbConn, PLANNAME, PLANTYPEID,
                AREAID, PATHID, EQUIP_ENTITYIDS, PipeEntityID, ISFEEDBACK, PLAN_MAKER, PLANCYCLEID, ISOPEN, ISTEMP, AllowSameName, PlanMakerID);
        }

        /// <summary>
        /// 巡检方案删除数据 
        /// </summary>
        /// <param name="IDList">巡检方案的ID</param>
        /// <returns>返回数据包</returns>
        public Rnt _DelPlan(string IDList)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // IDList goes to the factory as one unparsed string; splitting it into IDs and
            // rejecting bad entries happen there.
            return newPatrolFactory.DelPlan(ZSQLDbConn, IDList);
        }

        /// <summary>
        /// 巡检方案更新数据
        /// </summary>
        /// <param name="ID">巡检方案数据库中的ID，如果为空字符串或者为NULL，则认定为增加。</param>
        /// <param name="PLANNAME">巡检方案名称</param>
        /// <param name="PLANTYPEID">巡检方案类型ID</param>
        /// <param name="AREAID">巡检区ID</param>
        /// <param name="PATHID">巡检路线ID</param>
        /// <param name="EQUIP_ENTITYIDS">巡检设备要素ID</param>
        /// <param name="PipeEntityID">管线设施要素ID</param>
        /// <param name="ISFEEDBACK">是否需要反馈（1：需反馈，0：不需反馈）</param>
        /// <param name="PLAN_MAKER">制定人</param>
        /// <param name="PLANCYCLEID">执行周期ID</param>
        /// <param name="ISOPEN">是否启用(1：启用，0：停用)</param>
        /// <returns>返回数据包</returns>
        public Rnt _UpdatePlan(string ID, string PLANNAME, string PLANTYPEID,
            string AREAID, string PATHID, string EQUIP_ENTITYIDS, string PipeEntityID,
            string ISFEEDBACK, string PLAN_MAKER, string PLANCYCLEID, string ISOPEN)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // The insert-when-ID-is-empty rule in the parameter notes is not tested here; the
            // factory's UpdatePlan receives ID as given and makes that choice.
            return newPatrolFactory.UpdatePlan(ZSQLDbConn, ID, PLANNAME, PLANTYPEID,
                AREAID, PATHID, EQUIP_ENTITYIDS, PipeEntityID, ISFEEDBACK, PLAN_MAKER, PLANCYCLEID, ISOPEN);
        }


        /// <summary>
        /// Versioned plan update: Version only chooses which plugin entry handles the call and is
        /// not passed on itself, while the remaining fields go to a different UpdatePlan overload
        /// than _UpdatePlan uses.
        /// </summary>
        public UpdatePlanResult _UpdatePlanEntry(string PlanID, string PatrolArea, string PatrolPath, string PatrolPathPoly,
                string EquipArea, string EquipEntities, string EquipType, string EquipPos, string PipeArea, string PipeEntities, string PipeType, string PipePos, bool IsOnlyPlan, string PlanType, string Version)
        {

            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            // An empty Version falls back to the "NewPatrol" entry, as traced in
            // InstanceNewPatrol(string).
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol(Version);
            return newPatrolFactory.UpdatePlan(ZSQLDbConn, PlanID, PatrolArea, PatrolPath, PatrolPathPoly,
                EquipArea, EquipEntities, EquipType, EquipPos, PipeArea, PipeEntities, PipeType, PipePos, IsOnlyPlan, PlanType);
        }
        /// <summary>
        /// Parameter-object form of the versioned update; no app setting is read or passed here, so
        /// UPParams is the only input that reaches the factory.
        /// </summary>
        public UpdatePlanResult _UpdatePlanEntry(UpdatePlanParams UPParams)
        {
            // A null UPParams throws NullReferenceException on this property read, before any
            // plugin is loaded.
            string MethodVersion = UPParams.MethodVersion;
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol(MethodVersion);
            return newPatrolFactory.UpdatePlan(UPParams);
        }
        public PatrolPlan _GetPlan(string IDListORName, string flag)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // IDListORName and flag are forwarded as-is; how flag selects between the two readings
            // of the first argument is decided by the factory.
            return newPatrolFactory.GetPlan(ZSQLDbConn, IDListORName, flag);
        }

        /// <summary>
        /// 巡检方案类型插入数据
        /// </summary>
        /// <param name="PlanType">巡检方案类型的名称</param>
        /// <returns>返回数据包</returns>
        public InsertRnt _InsertPlanType(int Pid, string PlanType
            )
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Pid is typed int here, so a non-numeric parent value is rejected by the service
            // layer before this line runs.
            return newPatrolFactory.InsertPlanType(ZSQLDbConn, Pid, PlanType);
        }

        /// <summary>
        ///  巡检方案类型删除数据
        /// </summary>
        /// <param name="IDList">巡检方案类型的ID</param>
        /// <returns>返回数据包</returns>
        public Rnt _DelPlanPlanType(string IDList
            )
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Same shape as _DelPlan: the ID list reaches the factory unparsed.
            return newPatrolFactory.DelPlanPlanType(ZSQLDbConn, IDList);
        }

        /// <summary>
        ///  巡检方案类型更新数据
        /// </summary>
        /// <param name="ID">巡检方案类型的ID</param>
        /// <param name="PlanType">巡检方案类型的名称</param>
        /// <returns>返回数据包</returns>
        public Rnt _UpdatePlanType(string ID, string PlanType, string LayerFilter
            )
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // LayerFilter is forwarded after the type name; this is the only plan-type call that
            // carries it.
            return newPatrolFactory.UpdatePlanType(ZSQLDbConn, ID, PlanType, LayerFilter);
        }

        /// <summary>
        /// 巡检方案类型查询数据
        /// </summary>
        /// <returns>返回数据包</returns>
        public Plantype _GetPlanType()
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Takes no filter, so the factory receives only the connection string and decides what
            // set of types to return.
            return newPatrolFactory.GetPlanType(ZSQLDbConn);
        }

        /// <summary>
        /// 巡检设备插入数据
        /// </summary>
        /// <param name="Etypes">设备类型集合</param>
        /// <param name="Eentities">设备实体对象集合</param>
        /// <param name="Earea">设备所经过的区域面要素实体集合</param>
        /// <param name="Epos">坐标位置</param>
        /// <returns>返回数据包</returns>
        public InsertRnt _InsertPlanEquips(string Etypes, string Eentities, string Earea, string Epos)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // The four string fields are forwarded unchanged in the order types, entities, area,
            // positions.
            return newPatrolFactory.InsertPlanEquips(ZSQLDbConn,
                Etypes, Eentities, Earea, Epos);
        }

        /// <summary>
        /// 巡检设备更新数据
        /// </summary>
        /// <param name="ID">巡检设备ID</param>
        /// <param name="EQUIP_TYPE">设备类型集合</param>
        /// <param name="EQUIP_ENTITIES">设备实体对象集合</param>
        /// <param name="EquipAREA">设备所经过的区域面要素实体集合</param>
        /// <returns>返回数据包</returns>
        public Rnt _UpdatePlanEquips(string ID, string EQUIP_TYPE, string EQUIP_ENTITIES
            , string EquipAREA)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Updates by ID with the same three descriptive fields as the insert, minus the
            // positions string.
            return newPatrolFactory.UpdatePlanEquips(ZSQLDbConn, ID, EQUIP_TYPE, EQUIP_ENTITIES, EquipAREA);
        }

        /// <summary>
        /// 巡检设备删除数据
        /// </summary>
        /// <param name="ID">：巡检设备ID</param>
        /// <returns>返回数据包</returns>
        public Rnt _DelPlanEquips(string ID)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // ID is passed unparsed, as in the other delete methods.
            return newPatrolFactory.DelPlanEquips(ZSQLDbConn, ID);
        }

        /// <summary>
        /// 巡检设备查询数据
        /// </summary>
        /// <param name="ID">巡检设备ID</param>
        /// <returns>返回数据包</returns>
        public Patrolequips _GetPatrolequips(string ID)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // ID is passed through; what an empty ID selects is up to the factory.
            return newPatrolFactory.GetPatrolequips(ZSQLDbConn, ID);
        }


        /// <summary>
        /// 巡检设备导入数据
        /// </summary>
        /// <param name="FileName">文件名</param>
        /// <param name="LayerName">图层名称</param>
        /// <param name="EquipArea">巡检区域面要素实体</param>
        /// <returns>返回数据包</returns>
        public InsertRnt _ImportPlanEquips(string FileName, string LayerName, string EquipArea, string KeyField = "编号", string XField = "横座标", string YField = "纵座标")
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Optional defaults apply only when an argument is omitted; a caller that sends null,
            // "" or whitespace explicitly would otherwise pass it through. Example: XField " " is
            // reset to "横座标" while a KeyField of "ID" is kept.
            if (string.IsNullOrWhiteSpace(KeyField))
                KeyField = "编号";
            if (string.IsNullOrWhiteSpace(XField))
                XField = "横座标";
            if (string.IsNullOrWhiteSpace(YField))
                YField = "纵座标";
            // Only after the three field names are settled is the import handed to the factory,
            // together with FileName and LayerName exactly as received.
            return newPatrolFactory.ImportPlanEquips(ZSQLDbConn, FileName, LayerName, EquipArea, KeyField, XField, YField);
        }

        /// <summary>
        /// 巡检周期插入数据
        /// </summary>
        /// <param name="PLANCYCLE">巡检周期名称</param>
        /// <param name="TIMELEN">时间长度</param>
        /// <param name="TIMEUNIT">时间单位：0：年，1：月，2：日，3：周</param>
        /// <returns>返回数据包</returns>
        public InsertRnt _InsertPlanCycle(string PLANCYCLE, string TIMELEN, string TIMEUNIT)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // TIMELEN and TIMEUNIT stay strings; the unit codes listed in the parameter notes are
            // not range-checked here.
            return newPatrolFactory.InsertPlanCycle(ZSQLDbConn, PLANCYCLE,
                TIMELEN, TIMEUNIT);
        }

        /// <summary>
        /// 巡检周期删除数据
        /// </summary>
        /// <param name="ID">：巡检周期ID</param>
        /// <returns>返回数据包</returns>
        public Rnt _DelPlanCycle(string ID)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // The cycle ID is passed through without parsing.
            return newPatrolFactory.DelPlanCycle(ZSQLDbConn, ID);
        }

        /// <summary>
        /// 巡检周期更新数据
        /// </summary>
        /// <param name="PLANCYCLE">巡检周期名称</param>
        /// <param name="TIMELEN">时间长度</param>
        /// <param name="TIMEUNIT">时间单位：0：年，1：月，2：日，3：周</param>
        /// <returns>返回数据包</returns>
        public Rnt _UpdatePlanCycle(string ID, string PLANCYCLE, string TIMELEN, string TIMEUNIT)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // ID comes first, then the same three fields the insert takes.
            return newPatrolFactory.UpdatePlanCycle(ZSQLDbConn, ID, PLANCYCLE, TIMELEN, TIMEUNIT);
        }

        /// <summary>
        /// 巡检周期查询数据
        /// </summary>
        /// <returns>返回数据包</returns>
        public PlanCycle _GetPlanCycle(string ID)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // ID is forwarded as given; the summary does not describe filtering, so any meaning of
            // an empty ID belongs to the factory.
            return newPatrolFactory.GetPlanCycle(ZSQLDbConn, ID);
        }

        /// <summary>
        /// 巡检路线插入数据
        /// </summary>
        /// <param name="PATHNAME">巡检路线名称</param>
        /// <param name="PATHRANGE">巡检路线范围（面要素实体）</param>
        /// <param name="PATHPOLY">巡检路线（线要素实体）</param>
        /// <returns>返回数据包</returns>
        public InsertRnt _InsertPlanPath(string PATHNAME, string PATHRANGE, string PATHPOLY)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Name, range polygon and path line are forwarded as separate strings in that order.
            return newPatrolFactory.InsertPlanPath(ZSQLDbConn, PATHNAME, PATHRANGE, PATHPOLY);
        }


        /// <summary>
        /// Returns the paths for a user, or all of them when IsAll is set, as decided by the
        /// factory.
        /// </summary>
        public GetPPPathByUserResult _GetPPPathByUser(string UserID, bool IsAll)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // This call hands the factory the DataServerType setting, not the connection string,
            // as its first argument, as do _GetPlanByTime and the later methods that pass
            // DataBaseType.
            return newPatrolFactory.GetPPPathByUser(DataBaseType, UserID, IsAll);
        }



        /// <summary>
        /// 添加巡检范围
        /// </summary>
        /// <param name="AreaName">范围名称</param>
        /// <param name="AreaRings">范围圈</param>
        /// <param name="AreaType">范围类型</param>
        /// <param name="PatrolmanID">巡检人ID</param>
        /// <param name="ParentID">父范围ID</param>
        /// <param name="f">验证码</param>
        /// <returns>返回数据包</returns>
        public AddPatrolAreaResult _AddPatrolArea(string AreaName, string AreaRings, string AreaType, string PatrolmanID, string ParentID, string f)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // AreaID is not supplied on insert; the result type carries whatever the factory
            // returns for the new area.
            return newPatrolFactory.AddPatrolArea(ZSQLDbConn, AreaName, AreaRings, AreaType, PatrolmanID, ParentID);
        }


        /// <summary>
        /// 删除巡检范围
        /// </summary>
        /// <param name="AreaID">范围ID</param>
        /// <param name="f">验证码</param>
        /// <returns>返回数据包</returns>
        public DeletePatrolAreaResult _DeletePatrolArea(string AreaID, string f)
        {

            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // DeletePatrolArea takes AreaID first and the connection string second, the reverse of
            // most factory calls; both are strings, so swapping them would still compile.
            return newPatrolFactory.DeletePatrolArea(AreaID, ZSQLDbConn);
        }


        /// <summary>
        /// 更改巡检范围
        /// </summary>
        /// <param name="AreaID">范围ID</param>
        /// <param name="AreaName">范围名称</param>
        /// <param name="AreaRings">范围圈</param>
        /// <param name="PatrolmanID">巡检人ID</param>
        /// <param name="ParentID">父范围ID</param>
        /// <param name="f">验证码</param>
        /// <returns>返回数据包</returns>
        public UpdatePatrolAreaResult _UpdatePatrolArea(string AreaID, string AreaName, string AreaRings, string PatrolmanID, string ParentID, string f)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // The connection string sits in fourth place here, between AreaRings and PatrolmanID;
            // keep this order when editing, since every argument is a string.
            return newPatrolFactory.UpdatePatrolArea(AreaID, AreaName, AreaRings, ZSQLDbConn, PatrolmanID, ParentID);
        }


        /// <summary>
        /// 添加巡检范围
        /// </summary>
        /// <param name="AreaName">范围名称</param>
        /// <param name="AreaRings">范围圈</param>
        /// <param name="AreaType">范围类型</param>
        /// <param name="PatrolmanID">巡检人ID</param>
        /// <param name="ParentID">父范围ID</param>
        /// <param name="f">验证码</param>
        /// <returns>返回数据包</returns>
        public AddPatrolAreaResult _AddPatrolAreaV2(string AreaName, string AreaRings, string AreaType, string PatrolmanID, string ParentID, string FillColor, string FillAlpha, string f)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Same as _AddPatrolArea with FillColor and FillAlpha appended; both stay strings and
            // are not parsed here.
            return newPatrolFactory.AddPatrolAreaV2(ZSQLDbConn, AreaName, AreaRings, AreaType, PatrolmanID, ParentID, FillColor, FillAlpha);
        }


        /// <summary>
        /// 更改巡检范围
        /// </summary>
        /// <param name="AreaID">范围ID</param>
        /// <param name="AreaName">范围名称</param>
        /// <param name="AreaRings">范围圈</param>
        /// <param name="PatrolmanID">巡检人ID</param>
        /// <param name="ParentID">父范围ID</param>
        /// <param name="f">验证码</param>
        /// <returns>返回数据包</returns>
        public UpdatePatrolAreaResult _UpdatePatrolAreaV2(string AreaID, string AreaName, string AreaRings, string PatrolmanID, string ParentID, string FillColor, string FillAlpha, string f)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Follows the argument order of _UpdatePatrolArea, with the two style fields appended
            // at the end.
            return newPatrolFactory.UpdatePatrolAreaV2(AreaID, AreaName, AreaRings, ZSQLDbConn, PatrolmanID, ParentID, FillColor, FillAlpha);
        }


        /// <summary>
        /// 获取巡检范围列表
        /// </summary>
        /// <param name="AreaType">范围类型</param>
        /// <param name="ParentID">父范围ID</param>
        /// <param name="f">验证码</param>
        /// <returns>返回数据包</returns>
        public GetPatrolAreaListResult _GetPatrolAreaList(string AreaType, string ParentID, string f)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // AreaType and ParentID are forwarded unchanged; how an empty ParentID is treated is
            // the factory's concern.
            return newPatrolFactory.GetPatrolAreaList(ZSQLDbConn, AreaType, ParentID);
        }



        /// <summary>
        /// 巡检人信息查询
        /// </summary>
        /// <returns>返回数据包</returns>
        public PatrolerInfos _GetPatrolerInfo(string IDList)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // IDList is forwarded as one string.
            return newPatrolFactory.GetPatrolerInfo(ZSQLDbConn, IDList);
        }



        /// <summary>
        /// 巡检人位置查询
        /// </summary>
        /// <returns>返回数据包</returns>
        public PatrolerPosition _GetPatrolerPosition(string IDList)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Same input as _GetPatrolerPositionV2; the two differ only in which factory method
            // they reach.
            return newPatrolFactory.GetPatrolerPosition(ZSQLDbConn, IDList);
        }


        /// <summary>
        /// 巡检人位置查询
        /// </summary>
        /// <param name="IDList">巡检人ID列表</param>
        /// <returns>返回数据包</returns>
        public PatrolerPosition _GetPatrolerPositionV2(string IDList)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Calls the factory's V2 position query with the same connection string and ID list.
            return newPatrolFactory.GetPatrolerPositionV2(ZSQLDbConn, IDList);
        }

        /// <summary>
        /// 获取巡检人员部门
        /// </summary>
        /// <param name="UserID">巡检人员ID</param>
        /// <param name="IsAll">是否获取所有部门</param>
        /// <returns>返回数据包</returns>
        public List<SimpleDeptInfo> _GetDepartment(string UserID, bool IsAll
)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // IsAll is passed through as a boolean alongside the user ID.
            return newPatrolFactory.GetDepartment(ZSQLDbConn, UserID, IsAll);
        }


        /// <summary>
        /// 获取巡检人员
        /// </summary>
        /// <param name="Departments">巡检人员部门ID，多个以逗号分割</param>
        /// <returns>返回数据包</returns>
        public SimpleInfos _GetPatrolmenByDept(string Departments)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // The comma-separated department list is handed over as one string, with no splitting
            // here.
            return newPatrolFactory.GetPatrolmenByDept(ZSQLDbConn, Departments);
        }



        /// <summary>
        ///  根据人员ID获取所在部门ID（只获取一级部门）
        /// </summary>
        /// <param name="UserID">巡检人ID</param>
        /// <returns>返回数据包</returns>
        public string _GetDepartmentByID(string UserID
)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Returns the factory's string directly, with no wrapping result object.
            return newPatrolFactory.GetDepartmentByID(ZSQLDbConn, UserID);
        }

        /// <summary>
        /// 事件上报列表统计
        /// </summary>
        /// <param name="ID">巡检人ID，多人用逗号分割，为空时，查询所有</param>
        /// <param name="TIME">统计截至日期</param>
        /// <param name="unit">结果单位：年、月、周、日</param>
        /// <returns>返回数据包</returns>
        public pEventlist _GetpEventlist(string ID, string TIME, string unit)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // ID, TIME and unit are passed as strings; the empty-ID-means-all rule in the notes is
            // applied by the factory.
            return newPatrolFactory.GetpEventlist(ZSQLDbConn, ID, TIME, unit);
        }

        /// <summary>
        /// 统计巡检人统计时长
        /// </summary>
        /// <param name="today">日期：如果要统计所有则为空，年为YYYY,月为YYYY-MM，日为YYYY-MM-DD </param>
        /// <returns>Success</returns>
        public bool _CalcOnlineTime(string today)
        {
            // No app setting is read here; the factory receives only the date string, so any
            // database access uses whatever connection it obtains itself.
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            return newPatrolFactory.CalcOnlineTime(today);
        }

        /// <summary>
        /// 查询某巡检人的历史巡检轨迹
        /// </summary>
        /// <param name="ID">巡检人ID，为空时，查询所有，多人用逗号分割</param>
        /// <param name="STTime">开始时间YYYY-MM-DD hh:mm:ss，为空时，按照日期查询</param>
        /// <param name="ENDTime">结束时间YYYY-MM-DD hh:mm:ss，为空时，按照日期查询</param>
        /// <param name="xmin">区域范围，坐标最小值</param>
        /// <param name="xmax">区域范围，坐标最大值</param>
        /// <param name="ymin">区域范围，坐标最小值</param>
        /// <param name="ymax">区域范围，坐标最大值</param>
        /// <param name="OnlyWorkTime">只显示在上班时间内的</param>
        /// <returns>返回数据包</returns>
        public PatrolerHisPosition _GetPerHisPosition(string ID, string STTime, string ENDTime, string xmin, string xmax, string ymin, string ymax, bool OnlyWorkTime = false, bool OptimizeTrace = true, bool NoPoint = false)
        {
            // OnlyWorkTime, OptimizeTrace and NoPoint default to false, true and false only when
            // omitted by the caller; all three are forwarded after the bounding-box strings xmin,
            // xmax, ymin, ymax in that order.
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            return newPatrolFactory.GetPerHisPosition(ZSQLDbConn, ID, STTime, ENDTime, xmin, xmax, ymin, ymax, OnlyWorkTime, OptimizeTrace, NoPoint);
        }


        /// <summary>
        /// 查询某巡检人的历史巡检轨迹
        /// </summary>
        /// <param name="ID">巡检人ID，为空时，查询所有，多人用逗号分割</param>
        /// <param name="STTime">开始时间YYYY-MM-DD hh:mm:ss，为空时，按照日期查询</param>
        /// <param name="ENDTime">结束时间YYYY-MM-DD hh:mm:ss，为空时，按照日期查询</param>
        /// <param name="xmin">区域范围，坐标最小值</param>
        /// <param name="xmax">区域范围，坐标最大值</param>
        /// <param name="ymin">区域范围，坐标最小值</param>
        /// <param name="ymax">区域范围，坐标最大值</param>
        /// <param name="OnlyWorkTime">只显示在上班时间内的</param>
        /// <returns>返回数据包</returns>
        public String _GetPerHisPositionDays(string ID, string STTime, string ENDTime, string xmin, string xmax, string ymin, string ymax, bool OnlyWorkTime = false, bool OptimizeTrace = true, bool NoPoint = false)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Same inputs as _GetPerHisPosition but a different factory method, returning a plain
            // string instead of PatrolerHisPosition.
            return newPatrolFactory.GetPerHisPositionDays(ZSQLDbConn, ID, STTime, ENDTime, xmin, xmax, ymin, ymax, OnlyWorkTime, OptimizeTrace, NoPoint);
        }

        /// <summary>
        /// Trace-settings calls read no app settings; the factory gets only the user ID.
        /// </summary>
        public Dictionary<string, string> _GetTraceSettings(string UserID)
        {
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            return newPatrolFactory.GetTraceSettings(UserID);
        }

        /// <summary>
        /// Settings comes before UserID here, while _UpdateUserTraceSettings takes the user first;
        /// both are strings, so mixing the two orders would still compile.
        /// </summary>
        public int _UpdateTraceSettings(string Settings, string UserID)
        {
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // The int result comes straight from the factory; its meaning is not interpreted here.
            return newPatrolFactory.UpdateTraceSettings(Settings, UserID);
        }

        /// <summary>
        /// Parameter order is userID then traceSettings, matching the factory call below.
        /// </summary>
        public Status _UpdateUserTraceSettings(string userID, string traceSettings)
        {
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            return newPatrolFactory.UpdateUserTraceSettings(userID, traceSettings);
        }

        public StringResult _GetUserTraceSettings(string userID)
        {
            // Returns the factory's StringResult unchanged.
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            return newPatrolFactory.GetUserTraceSettings(userID);
        }

        /// <summary>
        /// 根据事件属性表名及事件ID获取事件空间位置及描述信息
        /// </summary>
        /// <param name="EventID">事件ID</param>
        /// <param name="EventSource">信息来源</param>
        /// <param name="TableName">事件属性表名</param>
        /// <param name="DisplayFields">显示的字段</param>
        /// <param name="DisplayName">显示的字段名称</param>
        /// <returns>EventDesc事件描述</returns>
        public EventDesc _GetEventDesc(string EventID, string EventSource = "巡检上报", string TableName = "", string DisplayFields = "", string DisplayName = "")
        {
            // When omitted, EventSource defaults to "巡检上报" and TableName, DisplayFields and
            // DisplayName to empty strings; all five are forwarded.
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            return newPatrolFactory.GetEventDesc(ZSQLDbConn, EventID, EventSource, TableName, DisplayFields, DisplayName);
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="IDList">网格人员ID列表,多个以逗号分隔</param>
        /// <param name="MsgDetail">信息内容</param>
        /// <param name="SenderID">发送人ID</param>
        /// <returns>返回数据包</returns>
        public Rnt _SendMessage(string IDList, string MsgDetail, string SenderID = "")
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // SenderID defaults to an empty string when omitted, and that empty value is forwarded
            // as is.
            return newPatrolFactory.SendMessage(ZSQLDbConn, IDList, MsgDetail, SenderID);
        }


        /// <summary>
        /// 巡检情况统计
        /// </summary>
        /// <param name="UserID">巡检人ID</param>
        /// <param name="Dtime">统计日期</param>
        /// <param name="etime">结束日期</param>
        /// <returns>返回数据包</returns>
        public PatrolerTotal _GetPatrolerTotalInfo(string UserID, string Dtime, string etime = "")
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // etime defaults to an empty string and is forwarded together with Dtime.
            return newPatrolFactory.GetPatrolerTotalInfo(ZSQLDbConn, UserID, Dtime, etime);
        }


        /// <summary>
        /// 查询与任务相关的空间信息（如巡检区）以及空间设施（如设备、管线）等
        /// </summary>
        /// <param name="TaskID">巡检任务ID</param>
        /// <returns>返回数据包</returns>
        public TaskInfo _GetTaskInfoByTid(string TaskID
)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // TaskID is forwarded unchanged.
            return newPatrolFactory.GetTaskInfoByTid(ZSQLDbConn, TaskID);
        }

        /// <summary>
        /// 任务更新，检查并新增或修改字段，如果关联的巡检范围和巡检路线不存在，则新建返回ID
        /// </summary>
        /// <param name="PlanID">对应的方案ID</param>
        /// <param name="TaskID">对应的任务ID</param>
        /// <param name="PlanFlowID">对应的处置方案ID</param>
        /// <param name="PatrolArea">巡检区， 范围圈, 多个之间以#分割</param>
        /// <param name="PatrolPath">巡检路线</param>
        /// <param name="PatrolPathPoly">巡检路线中心线</param>
        /// <param name="EquipArea">巡检设备区,一个回车换行（或者加分隔符#）分割多个面要素实体</param>
        /// <param name="EquipEntities">巡检设备,一个回车换行（或者加分隔符#）分割多个点要素实体</param>
        /// <param name="EquipType">巡检设备类型"#"作为多种分割符</param>
        /// <param name="EquipPos">巡检设备的巡检区和方案ID，分号";"作为多个分割符，多个设施则一一对应</param>
        /// <param name="IsOnlyOneTask">如果匹配出多个有效任务，是否只对一个有效任务操作</param>
        /// <param name="IsEquip">用于采集设备时注册一个入库所需要的参数</param>
        /// <returns>返回数据包</returns>
        public Rnt _UpdateTask(string PlanID, string TaskID, string PlanFlowID,
                string PatrolArea, string PatrolPath, string PatrolPathPoly, string EquipArea, string EquipEntities
            , string EquipType, string EquipPos, bool IsOnlyOneTask, bool IsEquip
            )
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Twelve task fields follow the connection string in declared order; the two flags
            // IsOnlyOneTask and IsEquip are passed last as booleans.
            return newPatrolFactory.UpdateTask(ZSQLDbConn, PlanID, TaskID, PlanFlowID,
                PatrolArea, PatrolPath, PatrolPathPoly, EquipArea, EquipEntities
                , EquipType, EquipPos, IsOnlyOneTask, IsEquip);
        }

        /// <summary>
        /// Versioned task update, same pattern as the parameter-object _UpdatePlanEntry, and it
        /// returns the same UpdatePlanResult type.
        /// </summary>
        public UpdatePlanResult _UpdateTaskEntry(UpdateTaskParams UTParams)
        {
            // A null UTParams throws NullReferenceException here; an empty MethodVersion selects
            // the default "NewPatrol" entry.
            string MethodVersion = UTParams.MethodVersion;
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol(MethodVersion);
            return newPatrolFactory.UpdateTask(UTParams);
        }

        /// <summary>
        /// 制作轨迹
        /// </summary>
        /// <param name="PatrolID">制作轨迹的巡检任务ID</param>
        /// <returns>返回数据包</returns>
        public string MakeTrace(string PatrolID, string TraceString
)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // PatrolID and TraceString are forwarded unchanged, and the factory's string is
            // returned as received.
            return newPatrolFactory.MakeTrace(ZSQLDbConn, PatrolID, TraceString);
        }

        /// <summary>
        /// 根据轨迹点集进行某个任务轨迹更新
        /// </summary>
        /// <param name="PatrolID">PatrolID巡检任务ID</param>
        /// <param name="TraceString">轨迹字符串</param>
        /// <returns>返回数据包</returns>
        public string _UpdateTrace(string PatrolID, string TraceString
)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Same inputs as MakeTrace but routed to the factory's UpdateTrace.
            return newPatrolFactory.UpdateTrace(ZSQLDbConn, PatrolID, TraceString);
        }

        /// <summary>
        /// 获取上班时段定义
        /// </summary>
        /// <returns>返回数据包</returns>
        public WorkTime _GetWorkTime()
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Only the connection string is passed; the work-time definition comes entirely from
            // the factory.
            return newPatrolFactory.GetWorkTime(ZSQLDbConn);
        }


        public ConstructionAreaBase _GetConstruAreaInfo(string MainValue, string TableName, string CaseNOKey, string MainKey, string PlanIDKey)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // The table name and the three key column names all come from the caller and are
            // forwarded unchanged with MainValue.
            return newPatrolFactory.GetConstruAreaInfo(ZSQLDbConn, MainValue, TableName, CaseNOKey, MainKey, PlanIDKey);
        }


        public SimpleInfo _GetPipeState(string STime, string ETime, string EType, string FBItem
        )
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Time range, type and feedback item are passed as strings, with no parsing here.
            return newPatrolFactory.GetPipeState(ZSQLDbConn, STime, ETime, EType, FBItem);
        }

        /// <summary>
        /// 查询某时间的任务列表，如果没有由定时器按制定周期自动生成
        /// </summary>
        /// <param name="Time">查询的时间，格式yyyy-mm-dd hh:mm:ss,如果为空，默认为当前时间。</param>
        /// <param name="PlanCycleID">方案周期ID：-1：根据时间类型；0：一次性；1-N：具体周期ID</param>
        /// <returns></returns>
        public GetPlanByTimeResult _GetPlanByTime(string Time, string PlanCycleID)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // The DataServerType setting is the first argument; Time and PlanCycleID are forwarded
            // as strings, and the empty-time default in the notes is applied by the factory.
            return newPatrolFactory.GetPlanByTime(DataBaseType, Time, PlanCycleID);
        }

        /// <summary>
        /// 查询某一任务的轨迹及当中的反馈信息
        /// </summary>
        /// <param name="PlanID">巡检任务ID</param>
        /// <param name="Time">查询的时间</param>
        /// <returns></returns>
        public GetPlanTraceResult _GetPlanTrace(string PlanID, string Time, bool OnlyWorkTime, bool OptimizeTrace)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // DataServerType is passed first, followed by the plan, time and the two trace flags.
            return newPatrolFactory.GetPlanTrace(DataBaseType, PlanID, Time, OnlyWorkTime, OptimizeTrace);
        }


        /// <summary>
        /// 根据ID查找巡检方案
        /// </summary>
        /// <param name="PlanID">值为·-1时，查询所有的任务</param>
        /// <returns></returns>
        public GetPatrolPlanResult _GetPatrolPlanByID(string PlanID)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // PlanID "-1" is forwarded like any other value; the all-plans behaviour lives in the
            // factory.
            return newPatrolFactory.GetPatrolPlanByID(DataBaseType, PlanID);
        }


        /// <summary>
        /// 根据任务ID查找巡检方案
        /// </summary>
        /// <param name="TaskID">巡检任务ID</param>
        /// <returns></returns>
        public GetPatrolPlanResult _GetPatrolPlan(string TaskID)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Looks up the plan from a task ID, again passing DataServerType first.
            return newPatrolFactory.GetPatrolPlan(DataBaseType, TaskID);
        }

        /// <summary>
        /// 查询巡检任务的一次反馈情况
        /// </summary>
        /// <param name="TaskID">巡检任务ID</param>
        /// <param name="FBTime">巡检任务反馈的时间，格式yyyy-mm-dd hh:mm:ss，用于在一个巡检任务，巡检多次的情况</param>
        /// <returns></returns>
        public GetFeedBackResult _GetOneFeedBack(string TaskID, string FBTime)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // FBTime picks one feedback when a task was patrolled several times, and is forwarded
            // as a string.
            return newPatrolFactory.GetOneFeedBack(DataBaseType, TaskID, FBTime);
        }

        /// <summary>
        /// Reads no app settings; only the user ID reaches the factory.
        /// </summary>
        public GetPatrolPlanByMakerResult _GetPatrolPlanByMaker(string UserID)
        {
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            return newPatrolFactory.GetPatrolPlanByMaker(UserID);
        }

        /// <summary>
        /// All five filters are forwarded as strings; no app setting is read.
        /// </summary>
        public GetPTTaskResult _GetPTTask(string userIDs, string startTime, string endTime, string planTypeID, string planPTypeID)
        {
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            return newPatrolFactory.GetPTTask(userIDs, startTime, endTime, planTypeID, planPTypeID);
        }

        /// <summary>
        /// Takes the same four filters as _ExportPatrolEvent2XLS, so the list and its export are
        /// driven by identical inputs.
        /// </summary>
        public GetEventListResult _GetPatrolEventList(string stime, string etime, string reporterID, string eventTypeID)
        {
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            return newPatrolFactory.GetPatrolEventList(stime, etime, reporterID, eventTypeID);
        }


        /// <summary>
        /// Export counterpart of _GetPatrolEventList, returning an ExportResult from the factory.
        /// </summary>
        public ExportResult _ExportPatrolEvent2XLS(string stime, string etime, string reporterID, string eventTypeID)
        {
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            return newPatrolFactory.ExportPatrolEvent2XLS(stime, etime, reporterID, eventTypeID);
        }

        /// <summary>
        /// 根据事件来源获取事件相关属性表
        /// </summary>
        /// <returns>返回数据包</returns>
        public EventSource _GetEventSource()
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // Only the DataServerType setting is handed over.
            return newPatrolFactory.GetEventSource(DataBaseType);
        }

        /// <summary>
        /// 根据事件来源、事件排序方式（按时间、来源）、上报时间获取表名
        /// </summary>
        /// <param name="EventSource">信息来源</param>
        /// <param name="STime">上报起始时间</param>
        /// <param name="ETime">上报结束时间</param>
        /// <param name="ReporterID">上报人ID</param>
        /// <returns></returns>
        public GetEventListResult _GetEventList(string EventSource, string STime, string ETime, string ReporterID)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // DataServerType goes first, then source, time range and reporter in declared order.
            return newPatrolFactory.GetEventList(DataBaseType, EventSource, STime, ETime, ReporterID);
        }

        /// <summary>
        /// 根据事件id获取事件详情
        /// </summary>
        /// <param name="EventID">事件ID</param>
        /// <param name="EventSource">信息来源</param>
        /// <returns></returns>
        public GetEventDetailResult _GetEventDetail(string EventID, string EventSource)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            // EventID and EventSource are forwarded after the DataServerType setting.
            return newPatrolFactory.GetEventDetail(DataBaseType, EventID, EventSource);
        }

        /// <summary>
        /// Export counterpart of _GetEventList: takes the same inputs and passes them in the same
        /// order.
        /// </summary>
        public ExportResult _ExportEvent2XLS(string EventSource, string STime, string ETime, string ReporterID)
        {
            string ZSQLDbConn = ConfigurationManager.AppSettings["ConnectionString"];
            string DataBaseType = ConfigurationManager.AppSettings["DataServerType"];
            INewPatrolFactory newPatrolFactory = InstanceNewPatrol();
            return newPatrolFactory.ExportEvent2XLS(DataBaseType, EventSource, STime, ETime, ReporterID);
        }
    }
}
