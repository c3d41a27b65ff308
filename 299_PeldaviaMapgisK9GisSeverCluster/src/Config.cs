/*
 * Keeps named GIS server entries and named performance counters in memory, along with a sampling
 * interval and an on/off switch, and moves them to and from an XML file. ReadConfig resets state
 * through Init, and Read then parses the file and adds each entry through the same append methods,
 * which reject empty or duplicate names. SaveConfig writes a new file through CreateConfig when
 * none exists. Otherwise it merges into the loaded document: it updates elements that match a held
 * name, removes elements with names no longer held, and appends entries the file lacks. ConfigPath
 * must be set before SaveConfig or the parameterless ReadConfig is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace Peldavia.MapgisK9.GisSever.Cluster
{
    class Config
    {
        /// <summary>
        /// Server entries keyed by their Name. Entries are added only through ApppendGisServer, so
        /// every key is non-empty and unique.
        /// </summary>
        private Hashtable mapGisSServer;
        /// <summary>
        /// Counters keyed by their Name, with the same non-empty and unique rule enforced by
        /// ApppendPerformanceCounter.
        /// </summary>
        private Hashtable mapPerformanceCounter;
        /// <summary>
        /// Written to and read from the "Interval" attribute of the performanceCounters element.
        /// Init resets it to 5.
        /// </summary>
        private int interval;
        /// <summary>
        /// Saved as "1" or "0". Read treats "true" or "1" as on and any other text as off.
        /// </summary>
        private bool mswitch;
        private string configPath;

        public Config()
        {
            Init();
        }

        /// <summary>
        /// Clears each existing table before replacing it, so code still holding an old table or
        /// its Values sees it empty. The switch and configPath are not reset here.
        /// </summary>
        private void Init()
        {
            if (mapGisSServer != null)
            {
                mapGisSServer.Clear();
            }
            mapGisSServer = new Hashtable(5);

            if (mapPerformanceCounter != null)
            {
                mapPerformanceCounter.Clear();
            }
            mapPerformanceCounter = new Hashtable(5);

            interval = 5;
        }

        public int Interval
        {
            get
            {
                return interval;
            }
            set
            {
                interval = value;
            }
        }

        public int GetGisServerNum()
        {
            return mapGisSServer.Count;
        }

        public int GetPerformanceCounterNum()
        {
            return mapPerformanceCounter.Count;
        }

        /// <summary>
        /// Returns the table's Values collection rather than a copy. Its order follows hashing, not
        /// insertion order, so saved elements may appear in a different order from the appends.
        /// </summary>
        public ICollection GetGisServerInfos()
        {
            return mapGisSServer.Values;
        }

        public ICollection GetPerformanceCounters()
        {
            return mapPerformanceCounter.Values;
        }

        /// <summary>
        /// Returns null for an unknown name, because the Hashtable indexer yields null for a
        /// missing key.
        /// </summary>
        public GisServerInfo GetGisServerInfo(string name)
        {
            return (GisServerInfo)mapGisSServer[name];
        }

        public PerformanceCounter GetPerformanceCounter(string name)
        {
            return (PerformanceCounter)mapPerformanceCounter[name];
        }

        /// <summary>
        /// Fails for an empty name or a name already held. In that case the existing entry is kept
        /// and the new one is discarded.
        /// </summary>
        public bool ApppendGisServer(GisServerInfo dcconf)
        {
            if (string.IsNullOrEmpty(dcconf.Name))
            {
                return false;
            }
            if (mapGisSServer.ContainsKey(dcconf.Name))
            {
                return false;
            }
            mapGisSServer[dcconf.Name] = dcconf;
            return true;
        }

        /// <summary>
        /// Reports whether the name was present before the removal. Removing an absent name is a
        /// no-op that returns false.
        /// </summary>
        public bool RemoveGisServer(string svrName)
        {
            bool ret = mapGisSServer.ContainsKey(svrName);
            mapGisSServer.Remove(svrName);
            return ret;
        }

        /// <summary>
        /// Copies Addr, Capacity, Description and Port into the stored object in place, keyed by
        /// Name. Any other holder of that stored object therefore sees the new values. Returns
        /// false when the name is empty or not held.
        /// </summary>
        public bool UpdateGisServer(GisServerInfo dcconf)
        {
            if (string.IsNullOrEmpty(dcconf.Name))
            {
                return false;
            }
            GisServerInfo old = (GisServerInfo)mapGisSServer[dcconf.Name];
            if (old == null)
            {
                return false;
            }
            old.Addr = dcconf.Addr;
            old.Capacity = dcconf.Capacity;
            old.Description = dcconf.Description;
            old.Port = dcconf.Port;
            return true;
        }

        /// <summary>
        /// Same rules as ApppendGisServer: an empty name or an existing name is refused and the
        /// held counter stays unchanged.
        /// </summary>
        public bool ApppendPerformanceCounter(PerformanceCounter counter)
        {
            if (string.IsNullOrEmpty(counter.Name))
            {
                return false;
            }
            if (mapPerformanceCounter.ContainsKey(counter.Name))
            {
                return false;
            }
            mapPerformanceCounter[counter.Name] = counter;
            return true;
        }

        /// <summary>
        /// Gives no indication of whether the counter existed.
        /// </summary>
        public void RemovePerformanceCounter(string counterName)
        {
            mapPerformanceCounter.Remove(counterName);
        }

        public string ConfigPath
        {
            get
            {
                return configPath;
            }
            set
            {
                configPath = value;
            }
        }

        /// <summary>
        /// The path is kept even if the read fails, so a later SaveConfig targets it.
        /// </summary>
        public bool ReadConfig(string configPath)
        {
            ConfigPath = configPath;
            return ReadConfig();
        }

        /// <summary>
        /// Init runs first. If Read fails partway, the tables keep only the entries parsed before
        /// the failure.
        /// </summary>
        public bool ReadConfig()
        {
            Init();
            return Read(configPath);
        }

        /// <summary>
        /// Builds the whole document from memory only and overwrites any file at configPath. Any
        /// exception, for example from a null path or an unwritable location, is swallowed and the
        /// method returns false.
        /// </summary>
        public bool CreateConfig()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlDeclaration declaration = doc.CreateXmlDeclaration("1.0", "gb2312", null);
                doc.AppendChild(declaration);

                XmlElement rootEle = doc.CreateElement("configuration");
                doc.AppendChild(rootEle);

                XmlElement gisSrvsEle = doc.CreateElement("GisServers");
                rootEle.AppendChild(gisSrvsEle);

                XmlElement gisSrvEle = null;
                XmlNode nodeEle = null;

                foreach (GisServerInfo info in GetGisServerInfos())
                {
                    gisSrvEle = doc.CreateElement("GisServer");
                    gisSrvEle.SetAttribute("name", info.Name);

                    gisSrvsEle.AppendChild(gisSrvEle);

                    nodeEle = doc.CreateElement("description");
                    nodeEle.InnerText = info.Description;
                    gisSrvEle.AppendChild(nodeEle);

                    nodeEle = doc.CreateElement("capacity");
                    nodeEle.InnerText = info.Capacity.ToString();
                    gisSrvEle.AppendChild(nodeEle);

                    nodeEle = doc.CreateElement("addr");
                    nodeEle.InnerText = info.Addr;
                    gisSrvEle.AppendChild(nodeEle);

                    nodeEle = doc.CreateElement("port");
                    nodeEle.InnerText = info.Port.ToString();
                    gisSrvEle.AppendChild(nodeEle);
                }

                XmlElement perfEle = doc.CreateElement("performanceCounters");
                perfEle.SetAttribute("Interval", Interval.ToString());

                // Booleans are stored as "1"/"0" so that Read's "1" check restores them.
                String strSwitch = "0";
                if (isMswitch())
                {
                    strSwitch = "1";
                }
                perfEle.SetAttribute("mswitch", strSwitch);
                rootEle.AppendChild(perfEle);

                foreach (PerformanceCounter counter in GetPerformanceCounters())
                {
                    XmlElement nodeCount = doc.CreateElement("counter");
                    nodeCount.SetAttribute("name", counter.Name);

                    nodeCount.SetAttribute("brief", counter.Brief);
                    nodeCount.SetAttribute("category", counter.Category);
                    nodeCount.SetAttribute("unit", counter.Unit);
                    nodeCount.SetAttribute("loadWeight", counter.LoadWeight.ToString());

                    perfEle.AppendChild(nodeCount);
                }

                doc.Save(configPath);
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Merges memory into an existing file instead of rewriting it, so content that it does not
        /// touch survives. A missing file, or a document without a root, falls back to a full
        /// CreateConfig.
        /// </summary>
        public bool SaveConfig()
        {
            if (!File.Exists(configPath))
            {
                return CreateConfig();
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(configPath);

                XmlElement rootEle = doc.DocumentElement;
                if (rootEle == null)
                {
                    return CreateConfig();
                }

                XmlElement gisSrvsEle=null;
                // Only the first GisServers element is used. Server elements under it are matched
                // by their "name" attribute.
                XmlNodeList nodelist = rootEle.GetElementsByTagName("GisServers");
                int count = nodelist.Count;
                if (nodelist == null)
                {
                    return CreateConfig();
                }
                gisSrvsEle = (XmlElement)nodelist[0];

                nodelist = gisSrvsEle.GetElementsByTagName("GisServer");
                count = nodelist.Count;

                // sameMap collects names present both in the file and in memory. diffMap collects
                // names found only in the file, which are removed below.
                Hashtable sameMap = new Hashtable();
                Hashtable diffMap = new Hashtable();

                for (int i = 0; i < count; i++)
                {
                    XmlElement eleNode = (XmlElement)nodelist[i];
                    String name = eleNode.GetAttribute("name");
                    // A missing name attribute reads as "", which never matches a key because
                    // empty names are refused. Such elements land in diffMap.
                    GisServerInfo info = (GisServerInfo)mapGisSServer[name];
                    if (info == null)
                    {
                        diffMap[name] = name;
                        continue;
                    }
                    // Each matched element must already contain description, capacity, addr and
                    // port children. If one is missing, the index returns null, the InnerText
                    // access throws, and the catch returns false without saving.
                    sameMap[name] = name;

                    ((XmlElement)eleNode.GetElementsByTagName("description")[0]).InnerText = info.Description;
                    ((XmlElement)eleNode.GetElementsByTagName("capacity")[0]).InnerText = info.Capacity.ToString();
                    ((XmlElement)eleNode.GetElementsByTagName("addr")[0]).InnerText = info.Addr;
                    ((XmlElement)eleNode.GetElementsByTagName("port")[0]).InnerText = info.Port.ToString();
                }

                // The list is queried again on each pass because the removal changes the live node
                // list. Each pass removes only the first element carrying that name.
                foreach (String v in diffMap.Values)
                {
                    nodelist = gisSrvsEle.GetElementsByTagName("GisServer");
                    count = nodelist.Count;
                    for (int i = 0; i < count; i++)
                    {
                        String tmpStr = ((XmlElement)nodelist[i]).GetAttribute("name");
                        if (v.Equals(tmpStr))
                        {
                            gisSrvsEle.RemoveChild(nodelist[i]);
                            break;
                        }
                    }
                }

                XmlElement gisSrvEle = null;
                XmlNode nodeEle = null;

                // Appends the entries the file lacks. Example: memory {A,B} and file {A,C} gives A
                // updated, C removed and B appended.
                foreach (GisServerInfo info in GetGisServerInfos())
                {
                    if (!sameMap.ContainsKey(info.Name))
                    {
                        gisSrvEle = doc.CreateElement("GisServer");
                        gisSrvEle.SetAttribute("name", info.Name);

                        gisSrvsEle.AppendChild(gisSrvEle);

                        nodeEle = doc.CreateElement("description");
                        nodeEle.InnerText = info.Description;
                        gisSrvEle.AppendChild(nodeEle);

                        nodeEle = doc.CreateElement("capacity");
                        nodeEle.InnerText = info.Capacity.ToString();
                        gisSrvEle.AppendChild(nodeEle);

                        nodeEle = doc.CreateElement("addr");
                        nodeEle.InnerText = info.Addr;
                        gisSrvEle.AppendChild(nodeEle);

                        nodeEle = doc.CreateElement("port");
                        nodeEle.InnerText = info.Port.ToString();
                        gisSrvEle.AppendChild(nodeEle);
                    }
                }

                // Creates performanceCounters when the file has none. Otherwise the first one
                // found gets its Interval and mswitch attributes overwritten.
                nodelist = rootEle.GetElementsByTagName("performanceCounters");

                XmlElement perfsEle = null;

                if (nodelist == null || nodelist.Count == 0)
                {
                    perfsEle = doc.CreateElement("performanceCounters");
                    perfsEle.SetAttribute("Interval", Interval.ToString());
                    if (isMswitch())
                    {
                        perfsEle.SetAttribute("mswitch", "1");
                    }
                    else
                    {
                        perfsEle.SetAttribute("mswitch", "0");
                    }

                    rootEle.AppendChild(perfsEle);
                }
                else
                {
                    perfsEle = (XmlElement)nodelist[0];

                    perfsEle.SetAttribute("Interval", Interval.ToString());
                    if (isMswitch())
                    {
                        perfsEle.SetAttribute("mswitch", "1");
                    }
                    else
                    {
                        perfsEle.SetAttribute("mswitch", "0");
                    }
                }
                
                // Counter elements are searched anywhere under the root, not only inside perfsEle.
                nodelist = rootEle.GetElementsByTagName("counter");
                count = 0;
                if (nodelist != null)
                {
                    count = nodelist.Count;
                }
                sameMap.Clear();
                diffMap.Clear();

                for (int i = 0; i < count; i++)
                {
                    XmlElement eleNode = (XmlElement)nodelist[i];
                    String name = eleNode.GetAttribute("name");
                    PerformanceCounter info = (PerformanceCounter)mapPerformanceCounter[name];
                    if (info == null)
                    {
                        diffMap[name] = name;
                        continue;
                    }
                    sameMap[name] = name;
                    eleNode.SetAttribute("brief", info.Brief);
                    eleNode.SetAttribute("category", info.Category);
                    eleNode.SetAttribute("unit", info.Unit);
                    eleNode.SetAttribute("loadWeight", info.LoadWeight.ToString());
                }

                foreach (String v in diffMap.Values)
                {
                    nodelist = rootEle.GetElementsByTagName("counter");
                    count = 0;
                    if (nodelist != null)
                    {
                        count = nodelist.Count;
                    }
                    // Walks backwards so that removing from the live list does not skip the
                    // following element. Every element with the name is removed, not just the
                    // first.
                    for (int i = count - 1; i >= 0; i--)
                    {
                        String tmpStr = ((XmlElement)nodelist[i]).GetAttribute("name");
                        if (v.Equals(tmpStr))
                        {
                            perfsEle.RemoveChild(nodelist[i]);
                        }
                    }
                }

                // Appends counters missing from the file, using the same merge rule as the
                // servers.
                foreach (PerformanceCounter counter in GetPerformanceCounters())
                {
                    if (!sameMap.ContainsKey(counter.Name))
                    {
                        XmlElement nodeCount = doc.CreateElement("counter");
                        nodeCount.SetAttribute("name", counter.Name);

                        perfsEle.AppendChild(nodeCount);
                        nodeCount.SetAttribute("brief", counter.Brief);
                        nodeCount.SetAttribute("category", counter.Category);
                        nodeCount.SetAttribute("unit", counter.Unit);
                        nodeCount.SetAttribute("loadWeight", counter.LoadWeight.ToString());
                    }
                }

                doc.Save(configPath);
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Any exception returns false. Causes include a non-numeric capacity, port or loadWeight,
        /// a missing performanceCounters element, or a missing Interval attribute (GetAttribute
        /// gives "", which int.Parse rejects). Servers parsed before the failure stay in memory.
        /// </summary>
        private bool Read(string newfilePath)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(newfilePath);

                XmlElement rootEle = doc.DocumentElement;
                if (rootEle == null)
                {
                    return false;
                }

                // Server elements are taken from anywhere in the document.
                XmlNodeList nodelist = rootEle.GetElementsByTagName("GisServer");
                if (nodelist == null)
                {
                    return false;
                }
                int count = nodelist.Count;

                for (int i = 0; i < count; i++)
                {
                    XmlElement eleService = (XmlElement)nodelist[i];
                    GisServerInfo info = new GisServerInfo();

                    info.Name = eleService.GetAttribute("name");
                    // GetNodeValue takes the i-th element with that tag in the whole document. The
                    // values line up with the i-th GisServer only when each server has exactly one
                    // of each child and the tag is used nowhere else.
                    info.Description = GetNodeValue(doc, "description", i);
                    String str = GetNodeValue(doc, "capacity", i);
                    // An empty or absent capacity becomes -1. The same applies to port below.
                    if (string.IsNullOrEmpty(str))
                    {
                        info.Capacity = -1;
                    }
                    else
                    {
                        info.Capacity = int.Parse(str);
                    }
                    info.Addr = GetNodeValue(doc, "addr", i);
                    str = GetNodeValue(doc, "port", i);
                    if (string.IsNullOrEmpty(str))
                    {
                        info.Port = -1;
                    }
                    else
                    {
                        info.Port = int.Parse(str);
                    }
                    // A duplicate or empty name is silently skipped, so the first occurrence in
                    // the file wins.
                    ApppendGisServer(info);
                }

                nodelist = rootEle.GetElementsByTagName("performanceCounters");

                // The first performanceCounters element supplies Interval and mswitch. If none
                // exists, this is null and the next line throws.
                XmlElement counterssEle = (XmlElement)nodelist[0];
                string sth = counterssEle.GetAttribute("Interval");
                this.Interval = int.Parse(sth);

                string sthr2 = counterssEle.GetAttribute("mswitch");
                bool bswitch = false;
                if (sthr2.Equals("true") || sthr2.Equals("1"))
                {
                    bswitch = true;
                }
                this.setMswitch(bswitch);

                nodelist = rootEle.GetElementsByTagName("counter");
                count = 0;
                if (nodelist!=null)
                {
                    count = nodelist.Count;
                }
                for (int i = 0; i < count; i++)
                {
                    XmlElement eleService = (XmlElement)nodelist[i];
                    PerformanceCounter info = new PerformanceCounter();

                    info.Name = eleService.GetAttribute("name");
                    info.Brief = eleService.GetAttribute("brief");
                    info.Category = eleService.GetAttribute("category");
                    info.Unit = eleService.GetAttribute("unit");

                    // A missing or empty loadWeight defaults to 20.
                    String str = eleService.GetAttribute("loadWeight");
                    if (string.IsNullOrEmpty(str))
                    {
                        info.LoadWeight = 20;
                    }
                    else
                    {
                        info.LoadWeight = int.Parse(str);
                    }

                    ApppendPerformanceCounter(info);
                }
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Returns "" when the index is past the end, because the node list indexer yields null for
        /// an out-of-range index. An element that is present but empty also gives "".
        /// </summary>
        private string GetNodeValue(XmlDocument doc, string name, int index)
        {
            XmlNodeList nodelist = doc.GetElementsByTagName(name);

            if (nodelist == null)
            {
                return "";
            }
            XmlNode node = nodelist[index];
            if (node == null)
            {
                return "";
            }
            return node.InnerText;
        }

        public bool isMswitch()
        {
            return mswitch;
        }

        public void setMswitch(bool mswitch)
        {
            this.mswitch = mswitch;
        }
    }
}
