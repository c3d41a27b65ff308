/*
 * Loads the list of map services from ServiceConfig.xml and keeps it in one static dicName
 * snapshot that the lookup methods read. Refresh validates the file against ServiceTemplate.xsd.
 * For each Server element it then builds a SvrInfo and, when that service's own config file loads,
 * a MapInfo, both keyed by service name. The static field initializer builds the first snapshot
 * and registers an ASP.NET cache item that depends on ServiceConfig.xml; when the item is evicted,
 * onRemove runs Refresh again and swaps in the new snapshot. RealRefresh rebuilds the snapshot on
 * demand without touching the cache.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml;
using System.ServiceModel;
using System.Web;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.Web.Caching;

namespace CityServer.OMS
{
    /// <summary>
    /// 服务管理工具类
    /// </summary>
    public sealed class SvrTool
    {
        /// <summary>
        /// Runs once, when the type is first used. If Refresh throws here, for example on a schema
        /// error, the runtime reports a TypeInitializationException and the type stays unusable for
        /// the rest of the application domain.
        /// </summary>
        static dicName _DicNameCache = SvrTool.Refresh();
        public SvrTool()
        {
        }

        /// <summary>
        /// 缓存
        /// </summary>
        public static dicName DicNameCache
        {
            get
            {
                return _DicNameCache;
            }
        }

        /// <summary>
        /// ServiceConfig.xml路径
        /// </summary>
        public static string ServerCfgPath
        {
            get
            {
                // Resolved through EnvironmentTool.ServersPath, so the first access may run
                // EnvironmentTool.Refresh and create the base folders.
                return EnvironmentTool.ServersPath + "ServiceConfig.xml";
            }
        }

        /// <summary>
        /// ServiceTemplate.xsd
        /// </summary>
        public static string ServerCfgSchemaFile
        {
            get
            {
                return EnvironmentTool.GISSchemaPath + "ServiceTemplate.xsd";
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        ///<return> dicName</return> 
        public static dicName Refresh()
        {
            ////创建缓存依赖项
            HttpRuntime.Cache.Add("SvrInfoCacheObject", new Object(), new CacheDependency(ServerCfgPath), System.Web.Caching.Cache.NoAbsoluteExpiration, System.Web.Caching.Cache.NoSlidingExpiration, CacheItemPriority.NotRemovable, new CacheItemRemovedCallback(onRemove));

            // The cache item is registered before validation, so even when this method throws, the
            // dependency stays armed and a later edit of ServiceConfig.xml triggers another
            // Refresh. An invalid file throws a FaultException carrying the last schema message.
            XsdHelpTool _XsdHelpTool = new XsdHelpTool();
            if (!_XsdHelpTool.IsXmlValidate(ServerCfgPath, ServerCfgSchemaFile))
            {
                throw new FaultException("LawerAssembly.xml的格式不正确，错误原因可能是:" + _XsdHelpTool.ValidateMessage);
            }
            XDocument xdoc = null;
            try
            {
                // Load errors are wrapped so callers see a FaultException; the schema check above
                // has already read the file once.
                xdoc = XDocument.Load(ServerCfgPath);
            }
            catch (Exception ex)
            {
                throw new FaultException("数据配置清单无法打开,原因可能是:" + ex.Message);
            }

            dicName _dicName = new dicName();

            // Only the direct Server children of the root are read. Child elements other than the
            // six known names are ignored, and a repeated name keeps its last value.
            foreach (XElement xele in xdoc.Root.Elements("Server"))
            {
                SvrInfo _SvrInfo = new SvrInfo();
                foreach (XElement _xelement in xele.Elements())
                {
                    if (_xelement.Name.LocalName == "ServiceName")
                    {
                        _SvrInfo.ServiceName = _xelement.Value;
                    }
                    else if (_xelement.Name.LocalName == "Describe")
                    {
                        _SvrInfo.Describe = _xelement.Value;
                    }
                    else if (_xelement.Name.LocalName == "ConfigFile")
                    {
                        _SvrInfo.ConfigFile = _xelement.Value;
                    }
                    else if (_xelement.Name.LocalName == "Aux1")
                    {
                        _SvrInfo.Aux1 = _xelement.Value;
                    }
                    else if (_xelement.Name.LocalName == "Aux2")
                    {
                        _SvrInfo.Aux2 = _xelement.Value;
                    }
                    else if (_xelement.Name.LocalName == "Aux3")
                    {
                        _SvrInfo.Aux3 = _xelement.Value;
                    }
                    else
                    {
                    }
                }
                // Entries without a ServiceName or a ConfigFile are left out of both dictionaries.
                if (string.IsNullOrEmpty(_SvrInfo.ServiceName) || string.IsNullOrEmpty(_SvrInfo.ConfigFile))
                {
                    continue;
                }
                // Added before the map config is loaded, so a service whose file fails to load or
                // yields no MapInfo stays in SvrInfo but is absent from MapInfo, and IsSvrValidate
                // then reports it invalid. A duplicate ServiceName makes Add throw, which aborts
                // the whole refresh.
                _dicName.SvrInfo.Add(_SvrInfo.ServiceName, _SvrInfo);

                XmlDocument xmlDc = new XmlDocument();
                try
                {
                    // ConfigFile is taken relative to the Servers folder; a load error goes only
                    // to the debug output, and that service is skipped.
                    xmlDc.Load(EnvironmentTool.ServersPath + _SvrInfo.ConfigFile);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.Write(ex.Message);
                    continue;
                }
                // Called with the MapServer name; a null result skips the service.
                MapInfo _MapInfo = MapInfo.XmlToMapInfo(xmlDc, "MapServer");
                if (_MapInfo == null)
                {
                    continue;
                }
                _dicName.MapInfo.Add(_SvrInfo.ServiceName, _MapInfo);
            }
            return _dicName;
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public static void RealRefresh()
        {
            // Throws the same FaultExceptions as Refresh before anything is built, so on failure
            // the current snapshot stays in use.
            XsdHelpTool _XsdHelpTool = new XsdHelpTool();
            if (!_XsdHelpTool.IsXmlValidate(ServerCfgPath, ServerCfgSchemaFile))
            {
                throw new FaultException("LawerAssembly.xml的格式不正确，错误原因可能是:" + _XsdHelpTool.ValidateMessage);
            }
            XDocument xdoc = null;
            try
            {
                xdoc = XDocument.Load(ServerCfgPath);
            }
            catch (Exception ex)
            {
                throw new FaultException("数据配置清单无法打开,原因可能是:" + ex.Message);
            }

            // Like Refresh, this builds a new instance and replaces the field only when it is
            // complete. It adds no cache dependency.
            dicName _dicName = new dicName();

            foreach (XElement xele in xdoc.Root.Elements("Server"))
            {
                SvrInfo _SvrInfo = new SvrInfo();
                foreach (XElement _xelement in xele.Elements())
                {
                    if (_xelement.Name.LocalName == "ServiceName")
                    {
                        _SvrInfo.ServiceName = _xelement.Value;
                    }
                    else if (_xelement.Name.LocalName == "Describe")
                    {
                        _SvrInfo.Describe = _xelement.Value;
                    }
                    else if (_xelement.Name.LocalName == "ConfigFile")
                    {
                        _SvrInfo.ConfigFile = _xelement.Value;
                    }
                    else if (_xelement.Name.LocalName == "Aux1")
                    {
                        _SvrInfo.Aux1 = _xelement.Value;
                    }
                    else if (_xelement.Name.LocalName == "Aux2")
                    {
                        _SvrInfo.Aux2 = _xelement.Value;
                    }
                    else if (_xelement.Name.LocalName == "Aux3")
                    {
                        _SvrInfo.Aux3 = _xelement.Value;
                    }
                    else
                    {
                    }
                }
                if (string.IsNullOrEmpty(_SvrInfo.ServiceName) || string.IsNullOrEmpty(_SvrInfo.ConfigFile))
                {
                    continue;
                }
                // Same rules as Refresh: entries without a name or file are skipped, duplicates
                // throw, and a SvrInfo can exist without a MapInfo.
                _dicName.SvrInfo.Add(_SvrInfo.ServiceName, _SvrInfo);

                XmlDocument xmlDc = new XmlDocument();
                try
                {
                    xmlDc.Load(EnvironmentTool.ServersPath + _SvrInfo.ConfigFile);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.Write(ex.Message);
                    continue;
                }
                MapInfo _MapInfo = MapInfo.XmlToMapInfo(xmlDc, "MapServer");
                if (_MapInfo == null)
                {
                    continue;
                }
                _dicName.MapInfo.Add(_SvrInfo.ServiceName, _MapInfo);
            }
            _DicNameCache = _dicName;
        }

        /// <summary>
        /// 相应缓存项移除事件的协助器
        /// </summary>
        private static void onRemove(string key, Object value, CacheItemRemovedReason reason)
        {
            // ASP.NET calls this after the cache item is removed for any reason, including a
            // change to ServiceConfig.xml. Refresh registers a new item, which arms the dependency
            // again for the next change; if Refresh throws, the assignment does not happen and the
            // old snapshot stays.
            _DicNameCache = Refresh();
        }

        /// <summary>
        /// 检查地图服务是否有效
        /// </summary>
        /// <param name="serverName">地图名</param>
        /// <returns>bool</returns>
        public static bool IsSvrValidate(string serverName)
        {
            // Only the MapInfo dictionary is checked, so a service counts as valid only if its own
            // config file also produced a MapInfo; null and empty names are rejected.
            if (string.IsNullOrEmpty(serverName))
            {
                return false;
            }
            return SvrTool._DicNameCache.MapInfo.ContainsKey(serverName);
        }

        /// <summary>
        /// 获取服务的基本信息
        /// </summary>
        /// <param name="serverName">地图服务名</param>
        /// <returns>SvrInfo</returns>
        public static SvrInfo GetServerInfo(string serverName)
        {
            // Unknown names throw instead of returning null.
            if (!IsSvrValidate(serverName))
            {
                throw new Exception("服务名无效");
            }
            // TryGetValue overwrites this instance and sets it to null when the key is missing.
            SvrInfo svrInfo = new SvrInfo();
            if (_DicNameCache.SvrInfo.TryGetValue(serverName, out svrInfo))
            {
                return svrInfo;
            }
            return null;
        }

        /// <summary>
        /// 获取地图服务信息
        /// </summary>
        /// <param name="serverName">地图服务名</param>
        /// <returns>MapInfo</returns>
        public static MapInfo GetMapInfo(string serverName)
        {
            if (!IsSvrValidate(serverName))
            {
                throw new Exception("服务名无效");
            }
            // Same pattern as GetServerInfo: the created instance is replaced by the out value.
            MapInfo map = new MapInfo();
            if (_DicNameCache.MapInfo.TryGetValue(serverName, out map))
            {
                return map;
            }
            return null;
        }
    }

    /// <summary>
    /// Snapshot of the parsed configuration: two dictionaries keyed by service name, which the
    /// constructor creates empty so a fresh instance never has null dictionaries.
    /// </summary>
    public class dicName
    {
        public dicName()
        {
            this.MapInfo = new System.Collections.Generic.Dictionary<string, Peldavia.MapGISCitySvr.Lawer.Map.MapInfo>();
            this.SvrInfo = new System.Collections.Generic.Dictionary<string, CityServer.OMS.SvrInfo>();
        }
        public System.Collections.Generic.Dictionary<string, SvrInfo> SvrInfo
        {
            get;
            set;
        }
        public System.Collections.Generic.Dictionary<string, MapInfo> MapInfo
        {
            get;
            set;
        }
    }
}
