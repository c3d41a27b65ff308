/*
 * Reads configInit.xml once into a shared static XPathDocument and exposes its title, subtitle,
 * logo and style as data contract properties. The document comes from the first configuration
 * element whose ischoose attribute is exactly "true", or from the whole file when there is no such
 * element or the scan fails. Each property getter runs an XPath query against the document every
 * time it is read, and each setter is empty, so deserialized values are dropped. The static
 * helpers expand every XPath into original, lower-case and upper-case forms and return an empty
 * string, an empty array or false when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Xml.XPath;
using System.Runtime.Serialization;
namespace Peldavia.MapGISCitySvr.Security
{
    [DataContract]
    public class InitConfig
    {
        /// <summary>
        /// Only taskServices is created here; widgets stays null unless a caller assigns it.
        /// </summary>
        public InitConfig() {
            taskServices = new List<TaskService>();
           
        }
        /// <summary>
        /// The static initializer calls InitDoc once for the type. InitDoc assigns doc itself and
        /// then returns it, so the field is written twice with the same value. If Load throws (for
        /// example, the file is missing or malformed), the error occurs outside the try and
        /// surfaces as a type initialization failure.
        /// </summary>
        static XPathDocument doc = InitDoc();
        public static XPathDocument InitDoc() {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external resources named in the file are not fetched during Load.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(EnvironmentTool.RootPath + "\\ConfCenter\\OMS\\configInit.xml");
            try
            {
                // GetElementsByTagName finds configuration elements at any depth. An element with
                // no ischoose attribute makes SelectSingleNode return null, and the resulting
                // exception sends control to the catch, which loads the whole file.
                XmlNodeList list = xmlDoc.GetElementsByTagName("configuration");
                bool mark = false;
                foreach (XmlNode node in list)
                {
                    // The test is case-sensitive, so "True" or "1" does not select a
                    // configuration.
                    mark = node.SelectSingleNode("@ischoose").InnerText.ToString() == "true";
                    if (mark)
                    {
                        doc = new XPathDocument(new System.IO.StringReader("<configuration>" + node.InnerXml + "</configuration>"));
                        // The first selected configuration wins; later ones are not examined.
                        break;
                    }
                }

                // mark is also false when the file contains no configuration elements at all.
                if (!mark)//若是没有找到选中的配置，则加载整个configInit.xml
                {
                    doc = LoadXml();
                }
            }
            catch
            {
                // LoadXml reopens the file with its own reader, so a failure while scanning still
                // yields the full document.
                doc = LoadXml();
            }
            return doc;
        }
        [DataMember(Order = 1)]
        public string title
        {
            get { return GetStringInstance(doc, "/*/title"); }
            // The empty setter lets the serializer assign a value without error, but that value is
            // discarded.
            set { }
        }
        [DataMember(Order = 2)]
        public string subtitle
        {
            get { return GetStringInstance(doc, "/*/subtitle"); }
            set { }
        }
        [DataMember(Order = 3)]
        public string logo
        {
            get { return GetStringInstance(doc, "/*/logo"); }
            set { }
        }
        [DataMember(Order = 4)]
        public Style style
        {
            get
            {
                // Returns null when the document has no style element. Otherwise the Style holds a
                // navigator positioned on the first match.
                XPathNodeIterator it = doc.CreateNavigator().Select(ExpandPattern("/*/style"));
                if (it.MoveNext())
                {
                    return new Style(it.Current);
                }
                return null;
            }
            set { }
        }
        /// <summary>
        /// Order 6 is declared before Order 5, but serialization follows Order, so widgets is
        /// written before taskServices.
        /// </summary>
        [DataMember(Order = 6)]
        public List<TaskService> taskServices { get; set; }
        [DataMember(Order = 5)]
        public List<widget> widgets;
        /// <summary>
        /// XPathDocument reads the whole input in its constructor, so disposing the reader
        /// afterwards leaves the document usable. DTDs are skipped rather than rejected.
        /// </summary>
        public static XPathDocument LoadXml()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.XmlResolver = null;
            settings.DtdProcessing = DtdProcessing.Ignore;
            using (XmlReader reader = XmlReader.Create(EnvironmentTool.RootPath + "\\ConfCenter\\OMS\\configInit.xml", settings))
            {
                return new XPathDocument(reader);
            }
        }
        public static String ExpandPattern(string pattern)
        {
            if (!pattern.Equals(String.Empty))
            {
                pattern = pattern + "|" + pattern.ToLower() + "|" + pattern.ToUpper();
            }
            return pattern;
        }
        /// <summary>
        /// The union is returned in document order, so when several case variants exist the
        /// earliest node in the file wins. An element's Value joins all of its descendant text.
        /// </summary>
        internal static String GetStringInstance(XPathNavigator node, String selectPattern)
        {
            string result = string.Empty;
            XPathNodeIterator it = node.Select(ExpandPattern(selectPattern));
            if (it.MoveNext())
            {
                result = it.Current.Value;
            }
            return result;
        }
        internal static String GetStringInstance(XPathDocument doc, String selectPattern)
        {
            return GetStringInstance(doc.CreateNavigator(), selectPattern);
        }
        /// <summary>
        /// Count is taken before iterating so the array is sized exactly; CurrentPosition is
        /// 1-based, hence the minus one. No match gives an empty array.
        /// </summary>
        internal static string[] GetStringsInstance(XPathNavigator node, string selectPattern)
        {
            XPathNodeIterator it = node.Select(ExpandPattern(selectPattern));
            string[] result = new String[it.Count];
            while (it.MoveNext())
            {
                result[it.CurrentPosition - 1] = it.Current.Value;
            }
            return result;
        }
        internal static string[] GetStringsInstance(XPathDocument doc, string selectPattern)
        {
            return GetStringsInstance(doc.CreateNavigator(), selectPattern);
        }
        /// <summary>
        /// True only for "1" or "true" in any case after trimming; a missing node gives an empty
        /// string and so false.
        /// </summary>
        internal static bool GetBooleanInstance(XPathNavigator node, string selectPattern)
        {
            string result = GetStringInstance(node, selectPattern);
            return result.Trim().Equals("1") || result.Trim().ToLower().Equals("true");
        }
        /// <summary>
        /// Same rule as the navigator overload, applied to the whole document.
        /// </summary>
        internal static bool GetBooleanInstance(XPathDocument doc, String selectPattern)
        {
            string result = GetStringInstance(doc, selectPattern);
            return result.Trim().Equals("1") || result.Trim().ToLower().Equals("true");
        }
    }

    /// <summary>
    /// Wraps the style element's navigator, and each getter resolves a relative path from that
    /// element when it is read.
    /// </summary>
    [DataContract]
    public class Style
    {
        XPathNavigator nav;
        internal Style(XPathNavigator nav)
        {
            this.nav = nav;
        }
        [DataMember(Order = 1)]
        public string font
        {
            // Reads the name attribute of the first font child; "./font/@size" below reads its
            // size attribute.
            get { return InitConfig.GetStringInstance(nav, "./font/@name"); }
            set { }
        }
        [DataMember(Order = 2)]
        public string size
        {
            get { return InitConfig.GetStringInstance(nav, "./font/@size"); }
            set { }
        }
        [DataMember(Order = 3)]
        public string colors
        {
            get { return InitConfig.GetStringInstance(nav, "./colors"); }
            set { }
        }
        [DataMember(Order = 4)]
        public string alpha
        {
            get { return InitConfig.GetStringInstance(nav, "./alpha"); }
            set { }
        }
    }

    /// <summary>
    /// Plain public fields with no defaults, so every member is null until assigned.
    /// </summary>
    [DataContract]
    public class widget
    {
        [DataMember(Order = 1)]
        public string left;
        [DataMember(Order = 2)]
        public string top;
        [DataMember(Order = 3)]
        public string right;
        [DataMember(Order = 4)]
        public string bottom;
        [DataMember(Order = 5)]
        public string config;
        [DataMember(Order = 6)]
        public string url;
    }

    [DataContract]
    public class TaskService
    {
        /// <summary>
        /// Defaults to empty strings so both members are never null after construction.
        /// </summary>
        public TaskService()
        {
            name = "";
            url = "";
        }
        [DataMember(Order = 1)]
        public string name { get; set; }
        [DataMember(Order = 2)]
        public string url { get; set; }
    }
}
