/*
 * Turns a layer filter string into a comma-separated visibility list, and loads map server
 * configurations from XML files. GetGISLayerStates walks the layer list once, combining the filter
 * with IsLayerScaleMatched to write one state per layer. LoadAllGISServerMapFromConfig reads .civs
 * files and then .tile files from the MapServers folder under the config center and solution name,
 * and keys each GISMapInfo by its file name without the extension. Both loading passes swallow
 * their errors, so a bad folder or file yields fewer entries instead of an exception.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net.Sockets;
    using CityServer.Lawer.GISServerK9.supportClasses;
    using CityServer.LogManager;
    using CityServer.DataTypes;
    using CityServer.Lawer.GISServerK9.supportClasses.LordaZoPlus;
    using System.Xml;

    public class GISLayerStates
    {
        /// <summary>
        /// Returns one state per entry of layerList, in list order, so an empty list gives an empty
        /// string. With layers 0,1,2 all in scale and none having sub-layers, "show:1,2" gives
        /// "0,1,1" and "hide:1" gives "1,0,1".
        /// </summary>
        public static string GetGISLayerStates(string layers, List<LayerInfo> layerList, double targetImgScale)
        {
            string layerStates = "";
            if (string.IsNullOrEmpty(layers))
            {
                layers = "*";
            }
            // Only a colon after the first character splits off a prefix; a string with no colon,
            // or one starting with a colon, keeps type "all" and its ids are ignored.
            int pos = layers.IndexOf(":");
            string type = "all"; //all,show,hide 
            if (pos > 0)
            {
                type = layers.Substring(0, pos);
                layers = layers.Substring(pos + 1);
            }
            // "hide" and "exclude" take the same branch; any other prefix falls through to the
            // scale-only branch.
            if (type == "show" || type == "hide" || type == "exclude")
            {
                // Ids are matched as exact strings against id.ToString(), so an entry with spaces
                // such as " 2" never matches.
                List<string> olayers = new List<string>(layers.Split(','));
                if (type == "show")
                {
                    foreach (LayerInfo pLayer in layerList)
                    {
                        // A layer with sub-layers is shown whatever the filter and scale say; a
                        // leaf layer must be listed and also be in scale.
                        if ((pLayer.subLayerIds != null && pLayer.subLayerIds.Count > 0) || (olayers.Contains(pLayer.id.ToString()) && IsLayerScaleMatched(pLayer, targetImgScale)))
                        {
                            layerStates = layerStates + GISLayerStates.VISIBLE + ",";
                        }
                        else
                        {
                            layerStates = layerStates + GISLayerStates.UNVISIBLE + ",";
                        }
                    }
                }
                else
                {
                    foreach (LayerInfo pLayer in layerList)
                    {
                        // Here a leaf layer is shown when it is not listed and is in scale; layers
                        // with sub-layers stay visible.
                        if ((pLayer.subLayerIds != null && pLayer.subLayerIds.Count > 0) || (!olayers.Contains(pLayer.id.ToString()) && IsLayerScaleMatched(pLayer, targetImgScale)))
                        {
                            layerStates = layerStates + GISLayerStates.VISIBLE + ",";
                        }
                        else
                        {
                            layerStates = layerStates + GISLayerStates.UNVISIBLE + ",";
                        }
                    }
                }
            }
            else
            {
                foreach (LayerInfo pLayer in layerList)
                {
                    if (IsLayerScaleMatched(pLayer, targetImgScale))
                    {
                        layerStates = layerStates + GISLayerStates.VISIBLE + ",";
                    }
                    else
                    {
                        layerStates = layerStates + GISLayerStates.UNVISIBLE + ",";
                    }
                }
            }
            return layerStates.TrimEnd(new char[] { ',' });
        }

        /// <summary>
        /// A layer passes when the target lies between maxScale and minScale inclusive, where a
        /// minScale of zero means no upper limit. With minScale 50000 and maxScale 1000, a target
        /// of 20000 passes and 60000 fails; a target of zero or less, or a layer with both limits
        /// zero, always passes.
        /// </summary>
        private static bool IsLayerScaleMatched(LayerInfo layerInfo, double targetScale)
        {
            if (targetScale <= 0 || (layerInfo.minScale == 0 && layerInfo.maxScale == 0))
            {
                return true;
            }
            double minScale = layerInfo.minScale == 0 ? Double.MaxValue : layerInfo.minScale;
            return targetScale >= layerInfo.maxScale && targetScale <= minScale;
        }



        /// <summary>
        /// GetGISLayerStates writes only UNVISIBLE and VISIBLE; CACHED is the same value as ACTIVE.
        /// </summary>
        public const int UNVISIBLE = 0;
        public const int VISIBLE = 1;
        public const int SELECTABLE = 3;
        public const int EDITABLE = 7;
        public const int ACTIVE = 15;
        public const int CACHED = GISLayerStates.ACTIVE;
        public const int DISCONNECTED = 20;
    }

    /// <summary>
    ///  GISServer的MapName等配置信息
    /// </summary>
    public class GISMapInfo
    {
        public string ip { get; set; }
        public int port { get; set; }
        public string mapName { get; set; }
        public string serverName { get; set; }
        public string comment { get; set; }
        public string type { get; set; }
    }

    public class GISServerMapManager
    {
        public static Dictionary<string, GISMapInfo> LoadAllGISServerMapFromConfig()
        {
            Dictionary<string, GISMapInfo> GISServerMapList = new Dictionary<string, GISMapInfo>();
            //配置目录
            #region 加载地图类型
            try
            {
                // A missing folder makes GetFiles throw; the outer catch then leaves this file
                // type with no entries, and the .tile pass still runs.
                DirectoryInfo currentDir = new DirectoryInfo(AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\MapServers");
                FileInfo[] dataFiles = currentDir.GetFiles("*.civs");
                foreach (var configFile in dataFiles)
                {
                    try
                    {
                        XmlDocument xmlConfigDoc = new XmlDocument();
                        xmlConfigDoc.Load(configFile.FullName);
                        GISMapInfo mapInfo = new GISMapInfo();
                        // A missing element makes SelectSingleNode return null, and a non-numeric
                        // port makes int.Parse throw; either way the inner catch skips only this
                        // file.
                        mapInfo.mapName = xmlConfigDoc.SelectSingleNode("/configuration/mapname").InnerText;
                        mapInfo.ip = xmlConfigDoc.SelectSingleNode("/configuration/ip").InnerText;
                        mapInfo.port = int.Parse(xmlConfigDoc.SelectSingleNode("/configuration/port").InnerText);
                        mapInfo.comment = xmlConfigDoc.SelectSingleNode("/configuration/comment").InnerText;
                        mapInfo.type = xmlConfigDoc.SelectSingleNode("/configuration/type").InnerText;
                        // The key drops the five characters of ".civs".
                        GISServerMapList.Add(configFile.Name.Substring(0, configFile.Name.Length - 5), mapInfo);
                    }
                    catch
                    {
                        continue;
                    }
                }
            }
            catch
            {
            }
            #endregion
            #region 加载为切片类型
            try
            {
                DirectoryInfo currentDir = new DirectoryInfo(AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\MapServers");
                FileInfo[] dataFiles = currentDir.GetFiles("*.tile");
                foreach (var configFile in dataFiles)
                {
                    try
                    {
                        XmlDocument xmlConfigDoc = new XmlDocument();
                        xmlConfigDoc.Load(configFile.FullName);
                        GISMapInfo mapInfo = new GISMapInfo();
                        mapInfo.mapName = xmlConfigDoc.SelectSingleNode("/configuration/mapname").InnerText;
                        mapInfo.ip = xmlConfigDoc.SelectSingleNode("/configuration/ip").InnerText;
                        mapInfo.port = int.Parse(xmlConfigDoc.SelectSingleNode("/configuration/port").InnerText);
                        mapInfo.comment = xmlConfigDoc.SelectSingleNode("/configuration/comment").InnerText;
                        mapInfo.type = xmlConfigDoc.SelectSingleNode("/configuration/type").InnerText;
                        // Add throws when a .civs file of the same name was already loaded, so the
                        // inner catch skips this .tile entry and the .civs one is kept.
                        GISServerMapList.Add(configFile.Name.Substring(0, configFile.Name.Length - 5), mapInfo); //去掉扩展名.tile
                    }
                    catch
                    {
                        continue;
                    }
                }
            }
            catch
            {
            }
            #endregion
            return GISServerMapList;
        }
    }

	
}
