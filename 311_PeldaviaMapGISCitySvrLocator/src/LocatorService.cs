/*
 * Exposes a WCF locator service whose operations each pick a plugin by server name and hand the
 * call to it. Most operations follow the same path: InstanceLocator lowercases and checks the
 * server name, then loads an ILocatorFactory from the Assembly.xml file found through
 * GetAssemblyFilePath and GetDllFullName, and forwards every argument. One operation instead
 * queries a remote place-search web endpoint directly and deserializes its JSON. As a service
 * behavior, the class also adds a FaultErrorHandler to each channel dispatcher when the host
 * opens, so errors from these operations pass through it.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Web.Script.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Locator
{
    public partial class LocatorService : IServiceLawer, IDisposable, IServiceBehavior
    {

        #region IServiceLawer 成员
        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace(@"file:///", "");
        }

        public string GetServiceDic()
        {
            // The DLL's file name without extension keys every per-service folder, so renaming the
            // assembly moves its services, assembly and config locations together.
            string strAssemblyName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // No separator is inserted here, so EnvironmentTool.ServicesPath must already end with
            // one.
            return EnvironmentTool.ServicesPath + strAssemblyName;
        }

        public string GetAssemblyFilePath()
        {
            // For an assembly named Locator.dll this yields the config root followed by
            // \Assembly\Locator\Assembly.xml, the file InstanceLocator loads plugins from.
            return EnvironmentTool.ConfCenterCityInterface + "\\Assembly\\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\Assembly.xml";
        }

        public string GetConfigDic()
        {
            // Unlike the assembly path, no separator goes before "Conf", so the config root must
            // end with one, and the result itself ends with a backslash for callers to append file
            // names.
            return string.Concat(new string[]{
                EnvironmentTool.ConfCenterCityInterface, 
                @"Conf\", 
                Path.GetFileNameWithoutExtension(GetDllFullName()), 
                @"\"
            });
        }

        #endregion

        #region CheckServerArgus

        /// <summary>
        /// 实例化定位接口
        /// </summary>
        /// <param name="ServerName"></param>
        /// <returns></returns>
        protected ILocatorFactory InstanceLocator(string ServerName)
        {
            // Lowercasing first makes validation and plugin lookup case-insensitive, so
            // "MyLocator" and "mylocator" reach the same plugin; only this local copy changes, and
            // callers still forward the original casing.
            ServerName = ServerName.ToLower();
            if (!SvrTool.IsSvrValidate(ServerName))
            {
                // An unknown name becomes a FaultException, which WCF returns to the client as a
                // SOAP fault with this message.
                throw new FaultException(@"服务名" + ServerName + "无效");
            }
            // A new factory is requested on every call, using the Assembly.xml path, the "Locator"
            // section and the lowercased server name.
            return AssemblyTool.IPlugInstance<ILocatorFactory>(GetAssemblyFilePath(), @"Locator", ServerName);
        }

        #endregion

        #region 输出地址类
        public ListAddress _Locator_address(string ServerName, string keyfield, string outfield, ExportEnum type)
        {
            // The plugin receives ServerName as the client sent it, not the lowercased form used
            // for lookup.
            return InstanceLocator(ServerName)._Locator_address(ServerName, keyfield, outfield, type);
        }
        #endregion

        #region 输出候选最佳定位结果列表类
        /// <summary>
        ///  根据关键字进行精确匹配或模糊匹配
        /// </summary>
        /// <param name="ServerName">服务名</param>
        /// <param name="keyfield">关键字</param>
        /// <param name="userid">用户名和密碼</param>
        /// <param name="f">枚举类型值</param>
        /// <returns></returns>
        public ListCandidate _Locator_mapgis(string ServerName, string keyfield, string outfield, string userid, string type, ExportEnum f, string paging)
        {
            return InstanceLocator(ServerName)._Locator_mapgis(ServerName, keyfield, outfield, userid, type, f, paging);
        }
        #endregion

        #region 输出FindCandidateByFile类
        public FindCandidateByFile _Locator_mapgisByFile(FindCandidateInfor infor)
        {
            // The server name comes from the request object, so infor must be non-null before any
            // plugin is chosen.
            return InstanceLocator(infor.ServerName)._Locator_mapgisByFile(infor);
        }
        #endregion

        #region 输出TipCandidate类
        /// <summary>
        /// 输入并返回最佳匹配单条结果
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="keyfield"></param>
        /// <param name="userid"></param>
        /// <param name="f"></param>
        /// <returns></returns>
        public TipCandidate _Locator_tip(string ServerName, string keyfield, string locationfield, string userid, string type, ExportEnum f)
        {
            return InstanceLocator(ServerName)._Locator_tip(ServerName, keyfield, locationfield, userid, type, f);
        }
        #endregion

        #region 输出ListTipAddressResult类
        /// <summary>
        /// 自动完成匹配地点
        /// </summary>
        /// <param name="keyfield"></param>
        /// <param name="userid"></param>
        /// <param name="f"></param>
        /// <returns></returns>
        public ListAddress _Locator_findtip(string ServerName, string keyfield, string outfield, string userid, ExportEnum f)
        {
            // The factory takes userid before outfield, the reverse of this method's own parameter
            // order.
            return InstanceLocator(ServerName)._Locator_findtip(ServerName, keyfield, userid, outfield, f);
        }
        /// <summary>
        /// 查询所有的地址
        /// </summary>
        /// <param name="ServerName">主服务名</param>
        /// <returns></returns>
        public ListAddress _Locator_tipall(string ServerName)
        {
            return InstanceLocator(ServerName)._Locator_tipall(ServerName);
        }
        #endregion

        #region 输出热点
        /// <summary>
        /// 依据编号查询热点区
        /// </summary>
        /// <param name="hotarea">热点</param>
        public HotArea _HotArea(HotArea hotarea)
        {
            // The hot area object carries its own ServerName, which selects the plugin that fills
            // it.
            return InstanceLocator(hotarea.ServerName)._HotArea(hotarea);
        }

        /// <summary>
        /// 查询全部热点
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        public HotArea[] _AllHotArea(string mapServerName)
        {
            return InstanceLocator(mapServerName)._AllHotArea(mapServerName);
        }
        #endregion


        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase,
        Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
            // Adds nothing, so the endpoints keep their configured bindings.
            return;
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // A single handler instance is shared by all dispatchers, so FaultErrorHandler must
            // tolerate calls from several channels.
            IErrorHandler error = new FaultErrorHandler();
            foreach (ChannelDispatcherBase chDispatcher in serviceHostBase.ChannelDispatchers)
            {
                // Each dispatcher is cast to the concrete type because only ChannelDispatcher
                // exposes ErrorHandlers.
                ChannelDispatcher usedDispatcher = chDispatcher as ChannelDispatcher;
                usedDispatcher.ErrorHandlers.Add(error);
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // Accepts any service description, so a misconfigured host only fails later, when it
            // opens or runs.
            return;
        }

        /// <summary>
        /// The class holds no resources, so disposing has nothing to release.
        /// </summary>
        public void Dispose()
        {

        }

        #region 查询路名线线坐标
        public ListCandidate _QueryLocLin(string mapServerName, string locLinKey)
        {
            return InstanceLocator(mapServerName)._QueryLocLin(mapServerName, locLinKey);
        }
        #endregion

        #region 新增路名线元素
        public OperResult _AddLocLinOper(string mapServerName, string locName, string geometry)
        {
            return InstanceLocator(mapServerName)._AddLocLinOper(mapServerName, locName, geometry);
        }
        #endregion

        #region 替换当前视窗范围内的路名线要素
        public OperResult _PatrolAreaToLocLinOper(string mapServerName)
        {
            return InstanceLocator(mapServerName)._PatrolAreaToLocLinOper(mapServerName);
        }
        #endregion

        #region 删除路名线要素
        public OperResult _DelLocLinOper(string mapServerName, string OIDList)
        {
            return InstanceLocator(mapServerName)._DelLocLinOper(mapServerName, OIDList);
        }
        #endregion

        #region 编辑路名线属性要素
        public OperResult _EditLocLinAttOper(string mapServerName, string OID, string level, string firstLoc, string secondLoc, string thirdLoc, string fourthLoc)
        {
            return InstanceLocator(mapServerName)._EditLocLinAttOper(mapServerName, OID, level, firstLoc, secondLoc, thirdLoc, fourthLoc);
        }
        #endregion

        #region 更改路名线几何要素
        public OperResult _EditLocLinGeoOper(string mapServerName, string OID, string geometry)
        {
            return InstanceLocator(mapServerName)._EditLocLinGeoOper(mapServerName, OID, geometry);
        }
        #endregion

        #region 平移要素
        public OperResult _MoveLocLinOper(string mapServerName, string OIDList, double dx, double dy)
        {
            return InstanceLocator(mapServerName)._MoveLocLinOper(mapServerName, OIDList, dx, dy);
        }
        #endregion

        #region 输出定位
        public ListCandidate _Locator_LordaZo(string mapServerName, string keyfield, string paging)
        {
            return InstanceLocator(mapServerName)._Locator_LordaZo(mapServerName, keyfield, paging);
        }
        #endregion

        #region 输出Google定位
        public GoogleLocResult _Locator_Google(string mapServerName, string location, string name, double radius,string method)
        {
            // Radius is appended with the current culture's number format, and language is fixed
            // to zh-CN; for example, radius 500 and location "39.9,116.4" add
            // "&radius=500&location=39.9,116.4".
            string url = "https://maps.googleapis.com/maps/api/place/search/json?key=YOUR_API_KEY&sensor=false&language=zh-CN&keyword="+name
                +"&radius="+radius+"&location="+location;

            WebClient WC = new WebClient();
            try
            {
                // The download blocks the service thread until the remote endpoint answers or
                // fails.
                byte[] result = WC.DownloadData(url);
                string json = Encoding.UTF8.GetString(result);              
                JavaScriptSerializer Jss = new JavaScriptSerializer();
                // Field names in the JSON must match GoogleLocResult's property names for them to
                // be filled.
                GoogleLocResult r = Jss.Deserialize<GoogleLocResult>(json);
                return r;
            }
            catch (WebException)
            {
                // Network and HTTP failures return null rather than a fault, so callers must check
                // for null; parse errors are not caught and still propagate.
                return null;
            }
        }
        #endregion

        #region 获取道路交叉点
        /// <summary>
        /// 获取道路交叉点
        /// </summary>
        /// <param name="mapServerName">服务名</param>
        /// <param name="firstName">第一条路名</param>
        /// <param name="secondName">第二条路名</param>
        /// <returns>返回交叉点的坐标信息</returns>
        public RoadCrossPos _GetRoadCrossPos(string mapServerName,string firstName,string secondName){
           // Finding the crossing is left to the plugin for this server name; this method only
           // forwards both road names.
           return InstanceLocator(mapServerName)._GetRoadCrossPos(mapServerName, firstName, secondName);
        }
        #endregion
    }
}
