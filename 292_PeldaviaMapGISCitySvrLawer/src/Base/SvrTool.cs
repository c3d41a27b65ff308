using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.Web.Caching;
using System.Web;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
  /// <summary>
  /// 服务信息类
  /// </summary>
  /// <remarks>
  /// 包含的xml
  /// <Server>
  ///<ServiceName>全国</ServiceName>
  ///<Describe>描述</Describe>
  ///<ConfigFile>ChinaCity.mlp</ConfigFile>
  ///<Aux1>符号文件</Aux1>
  ///<Aux2>配置文件</Aux2>
  ///<Aux3>扩展字段3</Aux3>
  ///</ Server >
  /// </remarks>  
  public class SvrInfo
  {
    /// <summary>
    /// 服务名称
    /// </summary>
    public string ServiceName;

    /// <summary>
    /// 描述
    /// </summary>
    public string Describe;
    /// <summary>
    /// 配置文件名称
    /// </summary>
    public string ConfigFile;
    /// <summary>
    /// 辅助字段1
    /// </summary>
    public string Aux1;
    /// <summary>
    /// 辅助字段2
    /// </summary>
    public string Aux2;
    /// <summary>
    /// 辅助字段3
    /// </summary>
    public string Aux3;
  }
  /// <summary>
  /// 服务信息的辅助类
  /// </summary>
  public sealed class SvrTool
  {
    public SvrTool()
    {
    }

    /// <summary>
    /// 服务名称和配置文件的对照表
    /// </summary>
    public static dicName DicNameCache
    {
      get
      {
        return _DicNameCache;
      }
    }

    //always get the dicname by this method;
    private static dicName _DicNameCache = Refresh();

    /// <summary>
    /// 服务配置文件的全名称
    /// </summary>
    public static string ServerCfgPath
    {
      get
      {
        return EnvironmentTool.ServersPath + "ServiceConfig.xml";
      }
    }
    /// <summary>
    /// 服务配置文件的校验文件名称
    /// </summary>
    public static string ServerCfgSchemaFile
    {
      get
      {
        return EnvironmentTool.GISSchemaPath + "ServiceTemplate.xsd";
      }
    }
    /// <summary>
    /// 刷新缓存
    /// </summary>
    /// <returns>返回一个新的缓存表</returns>
    public static dicName Refresh()
    {
      // Its own cache key: 062's copy of this class (CityServer.OMS.SvrTool) keeps its cache under "SvrInfoCacheObject" in the same
      // application, and Cache.Add leaves the first entry of a key in place, so this one's refresh would never be registered.
      HttpRuntime.Cache.Add("SvrInfoCacheObject.Lawer", new Object(), new CacheDependency(ServerCfgPath),
          System.Web.Caching.Cache.NoAbsoluteExpiration, System.Web.Caching.Cache.NoSlidingExpiration,
          CacheItemPriority.NotRemovable,
          new CacheItemRemovedCallback(onRemove));

      XsdHelpTool xsdhelp = new XsdHelpTool();
      if (!xsdhelp.IsXmlValidate(ServerCfgPath, ServerCfgSchemaFile))
      {
        throw new System.ServiceModel.FaultException("LawerAssembly.xml的格式不正确，错误原因可能是:" + xsdhelp.ValidateMessage);
      }
      XDocument xdoc = null;
      try
      {
        xdoc = XDocument.Load(ServerCfgPath);
      }
      catch (System.Exception ex)
      {
        throw new System.ServiceModel.FaultException("数据配置清单无法打开,原因可能是:" + ex.Message);
      }
      dicName dicNames = new dicName();
      var Servers = xdoc.Root.Elements("Server");
      foreach (var server in Servers)
      {
        SvrInfo svrinfo = new SvrInfo();
        foreach (var svr in server.Elements())
        {
          if (svr.Name.LocalName == "ServiceName")
            svrinfo.ServiceName = svr.Value;
          else
            if (svr.Name.LocalName == "Describe")
              svrinfo.Describe = svr.Value;
            else
              if (svr.Name.LocalName == "ConfigFile")
                svrinfo.ConfigFile = svr.Value;
              else
                if (svr.Name.LocalName == "Aux1")
                  svrinfo.Aux1 = svr.Value;
                else
                  if (svr.Name.LocalName == "Aux2")
                    svrinfo.Aux2 = svr.Value;
                  else
                    if (svr.Name.LocalName == "Aux3")
                      svrinfo.Aux3 = svr.Value;
        }
        if (string.IsNullOrEmpty(svrinfo.ServiceName) || string.IsNullOrEmpty(svrinfo.ConfigFile))
        {
        }
        else
        {
          //加入到缓存中
          dicNames.SvrInfo.Add(svrinfo.ServiceName, svrinfo);
          XmlDocument xmlDoc = new XmlDocument();
          xmlDoc.XmlResolver = null;
          try
          {
            xmlDoc.Load(EnvironmentTool.ServersPath + svrinfo.ConfigFile);
          }
          catch (System.Exception ex)
          {
            System.Diagnostics.Debug.Write(ex.Message);
            continue;
          }

          MapInfo mapInfo = MapInfo.XmlToMapInfo(xmlDoc, "MapServer");
          if (mapInfo == null)
          {
            continue;
          }
          dicNames.MapInfo.Add(svrinfo.ServiceName, mapInfo);
        }
      }
      return dicNames;
    }

    /// <summary>
    /// 替换矩阵面字符串的16进制信息为空，防止clientside反序列号失败
    /// </summary>
    /// <param name="txt"></param>
    /// <returns></returns>

    public static string ReplaceHexadecimalSymbols(string txt)
    {
      string r = "";
      return System.Text.RegularExpressions.Regex.Replace(txt, r, "", System.Text.RegularExpressions.RegexOptions.Compiled);
    }

    /// <summary>
    /// 实时刷新缓存
    /// </summary>
    public static void RealRefresh()
    {
      XsdHelpTool xsdhelp = new XsdHelpTool();
      if (!xsdhelp.IsXmlValidate(ServerCfgPath, ServerCfgSchemaFile))
      {
        throw new System.ServiceModel.FaultException("LawerAssembly.xml的格式不正确，错误原因可能是:" + xsdhelp.ValidateMessage);
      }
      XDocument xdoc = null;
      try
      {
        xdoc = XDocument.Load(ServerCfgPath);
      }
      catch (System.Exception ex)
      {
        throw new System.ServiceModel.FaultException("数据配置清单无法打开,原因可能是:" + ex.Message);
      }
      // Filled apart and then put in place: a request meanwhile reads the whole former list, and two refreshes do not fill one list.
      dicName dicNames = new dicName();
      var Servers = xdoc.Root.Elements("Server");
      foreach (var server in Servers)
      {
        SvrInfo svrinfo = new SvrInfo();
        foreach (var svr in server.Elements())
        {
          if (svr.Name.LocalName == "ServiceName")
            svrinfo.ServiceName = svr.Value;
          else
            if (svr.Name.LocalName == "Describe")
              svrinfo.Describe = svr.Value;
            else
              if (svr.Name.LocalName == "ConfigFile")
                svrinfo.ConfigFile = svr.Value;
              else
                if (svr.Name.LocalName == "Aux1")
                  svrinfo.Aux1 = svr.Value;
                else
                  if (svr.Name.LocalName == "Aux2")
                    svrinfo.Aux2 = svr.Value;
                  else
                    if (svr.Name.LocalName == "Aux3")
                      svrinfo.Aux3 = svr.Value;
        }
        if (string.IsNullOrEmpty(svrinfo.ServiceName) || string.IsNullOrEmpty(svrinfo.ConfigFile))
        {
        }
        else
        {
          //加入到缓存中
          dicNames.SvrInfo.Add(svrinfo.ServiceName, svrinfo);
          XmlDocument xmlDoc = new XmlDocument();
          xmlDoc.XmlResolver = null;
          try
          {
            xmlDoc.Load(EnvironmentTool.ServersPath + svrinfo.ConfigFile);
          }
          catch (System.Exception ex)
          {
            System.Diagnostics.Debug.Write(ex.Message);
            continue;
          }

          MapInfo mapInfo = MapInfo.XmlToMapInfo(xmlDoc, "MapServer");
          if (mapInfo == null)
          {
            continue;
          }
          dicNames.MapInfo.Add(svrinfo.ServiceName, mapInfo);
        }
      }
      _DicNameCache = dicNames;
    }


    private static void onRemove(string key, object value, CacheItemRemovedReason reason)
    {
      // Mono calls this while its cache holds its write lock, which Refresh's Cache.Add takes again: so the refresh runs after the
      // callback; and as the cache passes over a callback's exception, a list that cannot be read leaves the one the services have.
      System.Threading.ThreadPool.QueueUserWorkItem(state =>
      {
        try { _DicNameCache = Refresh(); }
        catch (System.Exception) { }
      });
    }
    /// <summary>
    /// 亲求的服务名是否有效
    /// </summary>
    /// <param name="serverName">请求的服务名</param>
    /// <returns></returns>
    public static bool IsSvrValidate(string serverName)
    {
      if (string.IsNullOrEmpty(serverName))
      {
        return false;
      }
      return _DicNameCache.MapInfo.ContainsKey(serverName);
    }

    /// <summary>
    /// 根据服务名返回服务相关内容
    /// </summary>
    /// <param name="serverName">请求的服务名</param>
    /// <returns></returns>
    public static SvrInfo GetServerInfo(string serverName)
    {
      if (!IsSvrValidate(serverName))
      {
        throw new System.Exception("服务名无效");
      }
      SvrInfo outValue = new SvrInfo();
      //根据服务名获取对应的SvrInfo
      if (_DicNameCache.SvrInfo.TryGetValue(serverName, out outValue))
      {
        return outValue;
      }
      return null;
    }
    /// <summary>
    /// 根据服务名返回MapInfo内容
    /// </summary>
    /// <param name="serverName">请求的服务名</param>
    /// <returns></returns>
    public static MapInfo GetMapInfo(string serverName)
    {
      if (!IsSvrValidate(serverName))
      {
        throw new System.Exception(serverName + "服务名无效");
      }
      MapInfo outValue = new MapInfo();
      //根据服务名获取对应的MapInfo
      if (_DicNameCache.MapInfo.TryGetValue(serverName, out outValue))
      {
        return outValue;
      }
      return null;
    }

  }



  /// <summary>
  /// 保存服务名与MapInfo对应信息的静态缓存
  /// </summary>
  public class dicName
  {
    public dicName()
    {
      MapInfo = new Dictionary<string, MapInfo>();
      SvrInfo = new Dictionary<string, SvrInfo>();
    }
    /// <summary>
    /// 服务名与服务信息的关系
    /// </summary>
    public Dictionary<string, SvrInfo> SvrInfo { get; set; }
    /// <summary>
    /// 服务名与MapInfo的关系
    /// </summary>
    public Dictionary<string, Peldavia.MapGISCitySvr.Lawer.Map.MapInfo> MapInfo { get; set; }
  }

}
