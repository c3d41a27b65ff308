/*
 * Serves a pipeline "break surface" operation and two connectivity checks over WCF REST, with
 * data-contract classes carrying requests and results. BreakSurfaceREST clips each incoming
 * geometry against an optional limit area and lowercases the map server name, then hands off to
 * BreakSurfaceService. BreakSurfaceService checks the server name and obtains an
 * IBreakSurfaceFactory through AssemblyTool, using the Assembly.xml file found from this
 * assembly's file name. It then delegates the real work to that factory. The base class also acts
 * as a service behavior that registers a FaultErrorHandler on the host's channel dispatchers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace Peldavia.MapGISCitySvr.BreakSurface
{
    [DataContract]
    public class BreakSurfaceInfo
    {
        /// <summary>
        /// 分布地图服务名
        /// </summary>
        [DataMember]
        public string MapServerName { get; set; }

        /// <summary>
        /// 打断面类型
        /// </summary>
        [DataMember]
        public string breaksurfacetype{ get; set; }

        /// <summary>
        /// 端点1几何信息
        /// </summary>
        [DataMember]
        public Lawer.Base.Geometry geo1{ get; set; }
        
        /// <summary>
        /// 端点2几何信息
        /// </summary>
        [DataMember]
        public Lawer.Base.Geometry geo2{ get; set; }
        
        /// <summary>
        /// 被打断的管线要素oid集合
        /// </summary>
        [DataMember]
        public string nObjIDs{ get; set; }
        
        /// <summary>
        /// 被打断的管线要素图层名
        /// </summary>
        [DataMember]
        public string lineSFName{ get; set; }
        
        /// <summary>
        /// 水平向偏移量
        /// </summary>
        [DataMember]
        public string hs{ get; set; }
        
        /// <summary>
        /// 垂直向偏移量
        /// </summary>
        [DataMember]
        public string vs{ get; set; }

        /// <summary>
        /// Keeps ids, layer name and both offsets as raw strings and turns only the two endpoint
        /// geometries into Geometry objects. Both are parsed with the same geometryType and inSR,
        /// so the two endpoints must share one geometry type and one spatial reference.
        /// </summary>
        public BreakSurfaceInfo(string mapServerName, string breaksurfacetype, string geometryType, string geometry1, string geomotry2, int inSR, string nObjIDs, string lineSFName, string hs, string vs)
        {
            MapServerName = mapServerName;
            this.breaksurfacetype = breaksurfacetype;
            geo1 = Lawer.Map.Filter_Con_Geom.StringToGeom(geometryType, geometry1, inSR);
            geo2 = Lawer.Map.Filter_Con_Geom.StringToGeom(geometryType, geomotry2, inSR);
            this.nObjIDs = nObjIDs;
            this.lineSFName = lineSFName;
            this.hs = hs;
            this.vs = vs;
        }
    }

    [DataContract]
    public class BreakSurfaceResult
    {
        /// <summary>
        /// Private and without DataMember, so it is not serialized into the response; only the
        /// constructors set it.
        /// </summary>
        private string errorMsg{ get; set; }

        /// <summary>
        /// 打断示意图路径
        /// </summary>
        [DataMember(Name = "PipeimageInfo", Order = 1)]
        public string PipeimageInfo { get; set; }

        /// <summary>
        /// 管线打断信息路径
        /// </summary>
        [DataMember(Name = "PipelineInfo", Order = 2)]
        public string PipelineInfo { get; set; }

        /// <summary>
        /// 返回打断后的管线结果
        /// </summary>
        [DataMember(Name = "PipelineResult", Order = 3)]
        public Lawer.Map.FindResult PipelineResult { get; set; }

        /// <summary>
        /// 返回添加的管点结果
        /// </summary>
        [DataMember(Name = "PipepointResult", Order = 4)]
        public Lawer.Map.FindResult PipepointResult { get; set; }

        /// <summary>
        /// An empty error message marks a normal result, while the string overload carries a
        /// failure text.
        /// </summary>
        public BreakSurfaceResult()
        {
            this.errorMsg = "";
        }

        public BreakSurfaceResult(string errorMsg)
        {
            this.errorMsg = errorMsg;
        }
        
    }

    [DataContract]
    public class ConnectedPipeResult
    {
        /// <summary>
        /// 打断前判断是否连通
        /// </summary>
        [DataMember(Name = "IsConnected", Order = 1)]
        public bool IsConnected { get; set; }

        [DataMember(Name = "nObjIDs", Order = 2)]
        public string nObjIDs{ get; set; }

        [DataMember(Name = "lineSFName", Order = 3)]
        public string lineSFName{ get; set; }
        
        /// <summary>
        /// 打断管线属性不一致确认
        /// </summary>
        [DataMember(Name = "ValidProperty", Order = 4)]
        public Lawer.Map.FindResult ValidProperty { get; set; }
        
        /// <summary>
        /// As in BreakSurfaceResult, this is private and not a DataMember, so the error text never
        /// reaches the client through serialization.
        /// </summary>
        private string errorMsg{ get; set; }

        public ConnectedPipeResult()
        {
            errorMsg = "";
        }

        public ConnectedPipeResult(string errorMsg)
        {
            this.errorMsg = errorMsg;
        }
    }

    /// <summary>
    /// Uses public fields rather than properties; judgeEquipOid goes on the wire under the name
    /// "objectIds".
    /// </summary>
    [DataContract]
    public class ConnectionJudgeResult
    {
        /// <summary>
        /// 判断连通性是否成功
        /// </summary>
        [DataMember(Order = 1)]
        public bool isSuccess;

        /// <summary>
        /// 判断连通性信息
        /// </summary>
        [DataMember(Order = 2)]
        public string msg;

        /// <summary>
        /// 与参数一关联的关系式要素集
        /// </summary>
        [DataMember(Order = 3, Name = "objectIds")]
        public string judgeEquipOid;

        /// <summary>
        /// 与参数一连通的管线集合
        /// </summary>
        [DataMember(Order = 4)]
        public List<string> lines;

        /// <summary>
        /// Starts as a failure with an empty message and an empty line list, so code building the
        /// result only needs to set the success flag and add lines.
        /// </summary>
        public ConnectionJudgeResult()
        {
            isSuccess = false;
            msg = "";
            lines = new List<string>();
        }
    }

    /// <summary>
    /// With ConcurrencyMode.Multiple, one instance may serve calls at the same time. Neither this
    /// class nor its base holds fields, and each call gets its own factory from
    /// InstanceBreakSurface.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class BreakSurfaceREST : BreakSurfaceService, IBreakSurfaceREST
    {
        public BreakSurfaceResult BreakSurfaceProduce(string mapServerName, string breaksurfacetype, string geometryType, string geometry1, string geometry2, int inSR, string nObjIDs,
                                                        string lineSFName, string hs, string vs, string limitPolygon, string limitType, int limitSR)
        {
            // Each out argument writes back into the same variable it reads from. The second call
            // therefore receives the geometryType produced by this first call, and the type passed
            // on to BreakSurfaceInfo is the one returned by the second call.
            LimitTool.AreaLimitToGeo(geometryType, geometry1, inSR, limitType, limitPolygon, limitSR, out geometryType, out geometry1);
            LimitTool.AreaLimitToGeo(geometryType, geometry2, inSR, limitType, limitPolygon, limitSR, out geometryType, out geometry2);
            // Calling ToLower on a null mapServerName throws NullReferenceException before any
            // lookup happens.
            BreakSurfaceInfo info = new BreakSurfaceInfo(mapServerName.ToLower(), breaksurfacetype, geometryType, geometry1, geometry2, inSR, nObjIDs, lineSFName, hs, vs);
            return _BreakSurfaceProduce(info);
        }
        
        /// <summary>
        /// 判断连通性 
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="geometryType">几何类型</param>
        /// <param name="geometry1">要素1几何信息</param>
        /// <param name="geometry2">要素2几何信息</param>
        /// <param name="inSR"></param>
        /// <param name="imageDisplay">影像图窗口参数</param>
        /// <param name="mapExtent">地图范围</param>
        /// <param name="tolerance">鼠标偏移值</param>
        /// <param name="limitPolygon">相交的区域要素对象</param>
        /// <param name="limitType">相交的区域要素的几何类型</param>
        /// <param name="limitSR">相交区域要素的坐标系统</param>
        /// <returns></returns>
        public ConnectedPipeResult _ConnectionJudge(string mapServerName, string geometryType, string geometry1, string geometry2, int inSR, 
                                                 string imageDisplay, string mapExtent, int tolerance, string limitPolygon, string limitType, int limitSR)
        {
            // The same clip-in-place order as in BreakSurfaceProduce: geometry2 is clipped using
            // the geometryType already rewritten by the clip of geometry1.
            LimitTool.AreaLimitToGeo(geometryType, geometry1, inSR, limitType, limitPolygon, limitSR, out geometryType, out geometry1);
            LimitTool.AreaLimitToGeo(geometryType, geometry2, inSR, limitType, limitPolygon, limitSR, out geometryType, out geometry2);
            // Resolves to the eight-parameter base overload, which does the factory lookup.
            return _ConnectionJudge(mapServerName.ToLower(), geometryType, geometry1, geometry2, inSR, imageDisplay, mapExtent, tolerance);
        }

        private ConnectionJudgeResult _judgeConnectionNew(string mapServerName, string equipOne, string equipTwo)
        {
            return base._judgeConnectionNew(mapServerName.ToLower(), equipOne, equipTwo);
        }
    }

    public class BreakSurfaceService : IServiceLawer, IDisposable, IServiceBehavior
    {
        #region 查找服务对应的dll
        /// <summary>
        /// 获取dll全路径
        /// </summary>
        /// <returns></returns>
        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        }
        #endregion

        #region 取得服务对应的目录
        /// <summary>
        /// 获取服务对应的目录
        /// </summary>
        /// <returns></returns>
        public string GetServiceDic()
        {
            //根据自身名字获取基础路径，备用
            var serviceName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // Joined by plain string concatenation with no separator, so the result depends on
            // ServicesPath already ending in one.
            var returnPath = EnvironmentTool.ServicesPath + serviceName;
            return returnPath;
        }
        #endregion

        #region 取得服务对应的Assembly.xml路径
        public string GetAssemblyFilePath()
        {
            // Builds <ConfCenterCityInterface>\Assembly\<dll name>\Assembly.xml. For a dll named X
            // this ends in "\Assembly\X\Assembly.xml", which is the plugin map read by
            // InstanceBreakSurface.
            return EnvironmentTool.ConfCenterCityInterface + @"\Assembly\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + Path.DirectorySeparatorChar + "Assembly.xml";
        }
        #endregion

        #region 取得配置文件目录
        public string GetConfigDic()
        {
            // Same layout as the Assembly.xml path but under "\Conf\", with a trailing separator
            // so callers can append a file name directly.
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + Path.DirectorySeparatorChar;
        }
        #endregion

        #region 根据服务名称，实例化对应的资源服务
        /// <summary>
        /// 返回对应的实例化后资源服务
        /// </summary>
        /// <param name="ServerName">数据库类型</param>
        /// <returns></returns>
        protected IBreakSurfaceFactory InstanceBreakSurface(string ServerName)
        {
            // Lowercasing before both the check and the lookup means "MapA" and "mapa" resolve to
            // the same service. The caller's original string still goes to the factory methods,
            // because only this local copy changes.
            ServerName = ServerName.ToLower();
            //验证服务名
            if (!SvrTool.IsSvrValidate(ServerName))
            {
                // Rejects an unknown server name as a FaultException before any plugin lookup.
                throw new FaultException("服务名" + ServerName + "无效");
            }
            
            // Asks AssemblyTool for an IBreakSurfaceFactory listed in Assembly.xml under the
            // "BreakSurface" key and the lowercased server name. This runs on every request, since
            // no instance is cached here.
            var instance = AssemblyTool.IPlugInstance<IBreakSurfaceFactory>(GetAssemblyFilePath(), "BreakSurface", ServerName);

            return instance;
        }
        #endregion

        #region 打断面
        public BreakSurfaceResult _BreakSurfaceProduce(BreakSurfaceInfo breaksurfaceinfo)
        {
            // Looks up the factory by the name stored in the info object, which the REST path has
            // already lowercased.
            return InstanceBreakSurface(breaksurfaceinfo.MapServerName)._BreakSurfaceProduce(breaksurfaceinfo);
        }
        #endregion

        #region 判断管线是否连通
        public ConnectedPipeResult _ConnectionJudge(string mapServerName, string geometryType, string geometry1, string geomotry2, int inSR, string imageDisplay, string mapExtent, int tolerance)
        {
            // mapServerName is passed unchanged to the factory. Only the REST entry point
            // lowercases it first; direct callers of this method pass it as given.
            return InstanceBreakSurface(mapServerName)._ConnectionJudge(mapServerName, geometryType, geometry1, geomotry2, inSR, imageDisplay, mapExtent, tolerance);
        }
        #endregion

        #region 判断连通性按需地下管线
        /// <summary>
        /// 判断连通性
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="equipOne"></param>
        /// <param name="equipTwo"></param>
        /// <returns></returns>
        public ConnectionJudgeResult _judgeConnectionNew(string mapServerName, string equipOne, string equipTwo)
        {
            // Validation and factory lookup happen per call, exactly as for the other two
            // operations.
            return InstanceBreakSurface(mapServerName)._judgeConnectionNew(mapServerName, equipOne, equipTwo);
        }
        #endregion



        #region IServiceBehavior 成员

        /// <summary>
        /// Adds no binding parameters; the behavior only affects dispatch.
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        { }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // One handler instance is shared by all dispatchers, so faults raised by any endpoint
            // of the host go through the same FaultErrorHandler.
            IErrorHandler erroHandler = new FaultErrorHandler();

            foreach (ChannelDispatcherBase item in serviceHostBase.ChannelDispatchers)
            {
                // ChannelDispatchers is typed as the base class, so each entry is cast before its
                // ErrorHandlers collection can be reached.
                ChannelDispatcher cd = item as ChannelDispatcher;
                cd.ErrorHandlers.Add(erroHandler);
            }
        }

        /// <summary>
        /// Performs no checks, so host startup never fails because of this behavior.
        /// </summary>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        { }

        #endregion

        /// <summary>
        /// Empty because the service holds no resources; factories are obtained per call and not
        /// stored.
        /// </summary>
        public void Dispose()
        { }
    }
}
