/*
 * Manages named hot areas for map servers, kept as HotArea elements under a Hots root in one XML
 * file per server in the locator's config directory. Each static method first rejects empty names
 * with null, then builds the file path with GetHotConfigFile, throws if
 * CurXsdHelpTool.IsXmlValidate reports the file does not match HotAreaTemplate.xsd, and loads the
 * file with XDocument. Add, update and delete change the tree and save the whole file back. The
 * two queries rebuild HotArea objects from matching elements. Geometry is stored as one text of
 * JSON, geometry type and spatial reference id joined by '#', and is split on '#' when read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Peldavia.MapGISCitySvr.Locator;
using static Peldavia.MapGISCitySvr.Lawer.Base.Tools;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 热点地区的操作
    /// </summary>
    public class HotAreaOper
    {
        /// <summary>
        /// Holds no state; all work is done by the static methods.
        /// </summary>
        public HotAreaOper()
        {
        }

        /// <summary>
        /// 增加热点地区
        /// </summary>
        /// <param name="hot"></param>
        /// <returns></returns>
        public static HotArea AddHot(HotArea hot)
        {
            // Empty names give null rather than an exception, so callers must treat null as "not
            // saved"; a null hot itself throws on the property access.
            if (string.IsNullOrEmpty(hot.ServerName) || string.IsNullOrEmpty(hot.HotAreaName))
            {
                return null;
            }
            LocatorService locService = new LocatorService();
            string cfgPath = locService.GetConfigDic();
            string configFile = GetHotConfigFile(cfgPath, hot.ServerName);
            // cfgPath is joined by plain concatenation here and in GetHotConfigFile, so it must
            // already end with a path separator.
            string xsdFile = cfgPath + "HotAreaTemplate.xsd";
            if (!CurXsdHelpTool.IsXmlValidate(configFile, xsdFile))
            {
                throw new Exception("文件加载失败");
            }
            XDocument xdoc = XDocument.Load(configFile);
            // Child order and names must stay as the queries read them: ServerName, HotName,
            // HotExt, then Geometry as json#type#id, e.g. "J#T#3".
            XElement el = new XElement("HotArea", new XElement("ServerName", hot.ServerName),
                                         new XElement("HotName", hot.HotAreaName),
                                         new XElement("HotExt", hot.HotAreaExt),
                                          new XElement("Geometry", hot.GeomTry.ToJsJson() + "#" + hot.GeomTry.GeomtryType + "#" + hot.GeomTry.SpatialReference.ReferenceID));
            // Appends without looking for an entry with the same names, so duplicates can build
            // up; update, delete and the single query then act only on the first one in document
            // order.
            xdoc.Element("Hots").Add(el);
            xdoc.Save(configFile);
            return hot;

        }

        public static HotArea UpdateHot(HotArea hot)
        {
            if (string.IsNullOrEmpty(hot.ServerName) || string.IsNullOrEmpty(hot.HotAreaName))
            {
                return null;
            }
            LocatorService locService = new LocatorService();
            string cfgPath = locService.GetConfigDic();
            string configFile = GetHotConfigFile(cfgPath, hot.ServerName);

            string xsdFile = cfgPath + "HotAreaTemplate.xsd";
            if (!CurXsdHelpTool.IsXmlValidate(configFile, xsdFile))
            {
                throw new Exception("文件加载失败");
            }
            XDocument xdoc = XDocument.Load(configFile);
            var els = from q in xdoc.Element("Hots").Elements("HotArea")
                      where q.Element("ServerName").Value == hot.ServerName && q.Element("HotName").Value == hot.HotAreaName
                      select q;
            // Null here means no entry matched both names; nothing is saved in that case.
            if (els.Count() < 1)
            {
                return null;
            }
            // The break limits the change to the first match; ServerName and HotName are left as
            // they are, since they are the lookup key.
            foreach (var el in els)
            {
                el.Element("HotExt").Value = hot.HotAreaExt;
                el.Element("Geometry").Value = hot.GeomTry.ToJsJson() + "#" + hot.GeomTry.GeomtryType + "#" + hot.GeomTry.SpatialReference.ReferenceID;
                break;
            }
            xdoc.Save(configFile);
            return hot;
        }

        public static HotArea DelHot(HotArea hot)
        {
            if (string.IsNullOrEmpty(hot.ServerName) || string.IsNullOrEmpty(hot.HotAreaName))
            {
                return null;
            }
            LocatorService locService = new LocatorService();
            string cfgPath = locService.GetConfigDic();
            string configFile = GetHotConfigFile(cfgPath, hot.ServerName);
            string xsdFile = cfgPath + "HotAreaTemplate.xsd";
            if (!CurXsdHelpTool.IsXmlValidate(configFile, xsdFile))
            {
                throw new Exception("文件加载失败");
            }
            XDocument xdoc = XDocument.Load(configFile);
            // ToList takes a copy of the elements first, so removing one inside the loop does not
            // alter the sequence being enumerated.
            var els = from q in xdoc.Element("Hots").Elements("HotArea").ToList()
                      where q.Element("ServerName").Value == hot.ServerName && q.Element("HotName").Value == hot.HotAreaName
                      select q;
            if (els.Count() < 1)
            {
                return null;
            }
            foreach (var el in els)
            {
                // Only the first match is removed; any duplicates stay in the file.
                el.Remove();
                break;
            }
            xdoc.Save(configFile);
            return hot;
        }

        public static HotArea QueryHot(string mapServer, string hotName)
        {
            if (string.IsNullOrEmpty(mapServer) || string.IsNullOrEmpty(hotName))
            {
                return null;
            }
            LocatorService locService = new LocatorService();
            string cfgPath = locService.GetConfigDic();
            string configFile = GetHotConfigFile(cfgPath, mapServer);
            string xsdFile = cfgPath + "HotAreaTemplate.xsd";
            if (!CurXsdHelpTool.IsXmlValidate(configFile, xsdFile))
            {
                throw new Exception("文件加载失败");
            }
            XDocument xdoc = XDocument.Load(configFile);
            var els = from q in xdoc.Element("Hots").Elements("HotArea")
                      where q.Element("ServerName").Value == mapServer && q.Element("HotName").Value == hotName
                      select q;
            if (els.Count() < 1)
            {
                return null;
            }
            // The loop body always returns, so only the first matching element is turned into a
            // HotArea.
            foreach (var el in els)
            {
                HotArea hot = new HotArea();
                hot.ServerName = el.Element("ServerName").Value;
                hot.HotAreaName = el.Element("HotName").Value;
                hot.HotAreaExt = el.Element("HotExt").Value;
                // A stored value "J#T#3" splits into ["J", "T", "3"]: part 1 is the type, part 0
                // the JSON and part 2 the reference id.
                var gmType = el.Element("Geometry").Value.Split('#');
                // A malformed geometry makes the whole lookup return null, while the list query
                // below just skips such entries.
                if (gmType.Length < 3)
                {
                    return null;
                }
                // Convert.ToInt32 throws a FormatException if the third part is not an integer,
                // and that exception is not caught here.
                hot.GeomTry = Lawer.Map.Filter_Con_Geom.StringToGeom(gmType[1], gmType[0], Convert.ToInt32(gmType[2]));
                return hot;
            }
            return null;
        }

        public static HotArea[] QueryHot(string mapServer)
        {
            if (string.IsNullOrEmpty(mapServer))
            {
                return null;
            }
            LocatorService locService = new LocatorService();
            string cfgPath = locService.GetConfigDic();
            string configFile = GetHotConfigFile(cfgPath, mapServer);
            string xsdFile = cfgPath + "HotAreaTemplate.xsd";
            if (!CurXsdHelpTool.IsXmlValidate(configFile, xsdFile))
            {
                throw new Exception("文件加载失败");
            }
            XDocument xdoc = XDocument.Load(configFile);
            var els = from q in xdoc.Element("Hots").Elements("HotArea")
                      where q.Element("ServerName").Value == mapServer
                      select q;
            // Null, not an empty array, is returned when nothing matches; callers must check for
            // null.
            if (els.Count() < 1)
            {
                return null;
            }
            List<HotArea> hotares = new List<HotArea>();
            foreach (var el in els)
            {
                HotArea hot = new HotArea();
                hot.ServerName = el.Element("ServerName").Value;
                hot.HotAreaName = el.Element("HotName").Value;
                hot.HotAreaExt = el.Element("HotExt").Value;
                var gmType = el.Element("Geometry").Value.Split('#');
                // Entries whose geometry has fewer than three parts are left out of the result.
                if (gmType.Length >= 3)
                {
                    hot.GeomTry = Lawer.Map.Filter_Con_Geom.StringToGeom(gmType[1], gmType[0], Convert.ToInt32(gmType[2]));
                    hotares.Add(hot);
                }
            }
            // If every match was skipped for bad geometry, the result is null as well.
            if (hotares.Count < 1)
            {
                return null;
            }
            return hotares.ToArray();
        }

        private static string GetHotConfigFile(string cfgPath, string serverName)
        {
            // Rejects names with characters not allowed in a file name, such as '/', so the name
            // cannot point outside cfgPath; e.g. "roads" gives cfgPath + "roads_HotArea.xml".
            if (serverName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new ArgumentException("服务名称无效", "serverName");
            }
            return cfgPath + serverName + "_HotArea.xml";
        }
    }
}
