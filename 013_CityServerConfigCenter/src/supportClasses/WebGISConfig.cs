/*
 * Builds the XML configuration returned to web map clients. Files are read from the solution's
 * folder, or from the default folder when no solution name is set. ConfigData trims the document
 * to what the caller's token allows: it removes layers and widgets the token is not granted, then
 * removes widget groups left empty. ConfigXml returns a widgetconfigs file without filtering. Both
 * return a placeholder empty configuration instead of failing when the file is missing, invalid or
 * outside the allowed folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml;
using CityServer.Lawer;

namespace CityServer.ConfigCenter.supportClasses
{
    public class WebGISConfig
    {
        private static string path
        {
            get
            {
                if (!string.IsNullOrEmpty(AppConfigXml.SolutionName))
                {

                    return (AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\");
                }
                else
                {
                    return (AppHome.ConfigCenter + "\\default\\");
                }
            }
        }

        public static string ConfigData(string client, string filename, string token)
        {
            // After this, the folder lookup and the token queries below all use the lower-case
            // client name.
            client = client.ToLower();
            XmlDocument configDoc = ConfigData(client, filename);
            if (configDoc == null)
            {
                return "<?xml version=\"1.0\" ?><configuration />\r\n<!-- 404 config file not fond -->";
            }
            // Layers are filtered only when the token has at least one layer role; otherwise every
            // layer is kept.
            if (TokenManager.GetWebGISLayerRoleByToken(client, token).Count > 0)
            {
                List<string> layerList = TokenManager.GetWebGISLayerByToken(client, token);
                XmlNodeList layerNodelist = configDoc.SelectNodes("/configuration/map/operationallayers/layer");
                if (layerList != null && layerNodelist != null)
                {
                    // Each loop walks a copied list, so removing nodes does not disturb the
                    // enumeration.
                    foreach (XmlNode node in layerNodelist.Cast<XmlNode>().ToList())
                    {

                        // A layer is kept only if its servicename attribute appears in the token's
                        // layer list, and that comparison is case-sensitive.
                        if (node is XmlElement && !layerList.Contains((node as XmlElement).GetAttribute("servicename")))
                        {
                            node.ParentNode.RemoveChild(node);
                        }

                    }
                }


            }
            // Widget filtering does not depend on layer roles. When the menu list is not null, any
            // widget element anywhere in the document whose ID is not in the list is removed.
            // Widgets with no ID attribute are always kept.
            List<string> menuList = TokenManager.GetWebGISMenuByToken(client, token);
            XmlNodeList widgetNodelist = configDoc.SelectNodes("//widget");
            if (menuList != null && widgetNodelist != null)
            {
                foreach (XmlNode node in widgetNodelist.Cast<XmlNode>().ToList())
                {
                    if (node is XmlElement&&node.Attributes["ID"]!=null && !menuList.Contains((node as XmlElement).GetAttribute("ID")))
                    {
                        
                        node.ParentNode.RemoveChild(node);

                    }
                }
            }
            // Nested groups are pruned before their parents, so a top-level group emptied by this
            // pass is removed by the next one. Comments were dropped at load, so a group holding
            // only comments counts as empty.
            XmlNodeList widgetgroupnodelist = configDoc.SelectNodes("/configuration/widgetcontainer/widgetgroup/widgetgroup");
            if (widgetgroupnodelist != null)
            {
                foreach(XmlNode node in widgetgroupnodelist.Cast<XmlNode>().ToList())
                {
                    if (!node.HasChildNodes)
                    {
                        node.ParentNode.RemoveChild(node);
                    }
                }
            }
            widgetgroupnodelist = configDoc.SelectNodes("/configuration/widgetcontainer/widgetgroup");
            if (widgetgroupnodelist != null)
            {
                foreach (XmlNode node in widgetgroupnodelist.Cast<XmlNode>().ToList())
                {
                    if (!node.HasChildNodes)
                    {
                        node.ParentNode.RemoveChild(node);
                    }
                }
            }
            return configDoc.OuterXml;
        }



        /// <summary>
        /// Loads the client's file under the solution path, with config.xml as the default
        /// filename. A path outside the solution folder, a missing file and invalid XML all yield
        /// null, which the public overload turns into the placeholder.
        /// </summary>
        private static XmlDocument ConfigData(string client, string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                filename = "config.xml";
            }
            XmlDocument configDoc = new XmlDocument();
            try
            {
                string file = path + client + "\\" + filename;
                if (!IsUnder(path, file))
                {
                    return null;
                }
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                using (XmlReader reader = XmlReader.Create(file, settings))
                {
                    configDoc.Load(reader);
                }
            }
            catch
            {
                return null;
            }
            return configDoc;
        }

        public static string ConfigXml(string client, string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return "<?xml version=\"1.0\" ?><configuration />\r\n<!-- 404 config file not fond -->";
            }
            XmlDocument configDoc = new XmlDocument();
            try
            {
                // The file must stay under the solution root and the client's widgetconfigs
                // folder, so neither the client nor the filename reaches files outside them.
                string file = path + client + "\\widgetconfigs\\" + filename;
                if (!IsUnder(path, file) || !IsUnder(path + client + "\\widgetconfigs\\", file))
                {
                    // Throwing here lets the catch below produce the same placeholder as a missing
                    // file.
                    throw new FileNotFoundException(null, filename);
                }
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                using (XmlReader reader = XmlReader.Create(file, settings))
                {
                    configDoc.Load(reader);
                }
            }
            catch
            {
                configDoc.LoadXml("<?xml version=\"1.0\" ?><configuration />\r\n<!-- 404 config file not fond -->");
            }
            return configDoc.OuterXml;
        }

        /// <summary>
        /// Performs the same check as the REST helper, but exceptions from GetFullPath are not
        /// caught here; both callers catch them and treat the path as not found.
        /// </summary>
        private static bool IsUnder(string baseDir, string file)
        {
            string root = Path.GetFullPath(baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(file).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

    }
}
