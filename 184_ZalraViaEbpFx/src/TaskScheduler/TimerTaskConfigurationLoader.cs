/*
 * Reads timed-task definitions from an XML document into TimerTaskConfiguration objects. LoadFile
 * loads the file and passes it to LoadConfig. LoadConfig scans the taskScheduler sections under
 * the document element and converts each task element with LoadTask, while ParseTimerMode maps the
 * mode type text to a TimerMode. Malformed tasks are dropped rather than reported, and an
 * unrecognized mode comes back as NONE for the task loader to reject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ZalraVia.EbpFx.TaskScheduler
{
    public class TimerTaskConfigurationLoader
    {
        /// <summary>
        /// 从配置文件中装入定时器配置
        /// </summary>
        /// <param name="filePath">配置文件全路径</param>
        /// <returns>定时器配置</returns>
        public List<TimerTaskConfiguration> LoadFile(string filePath)
        {
            // A null or empty path, or a file that does not exist, returns null instead of
            // throwing; a file that exists but is not well-formed XML still throws from Load.
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(filePath);
                return this.LoadConfig(xDoc);
            }
            return null;
        }

        /// <summary>
        /// 从配置对象中装入定时器配置
        /// </summary>
        /// <param name="xDoc">配置对象</param>
        /// <returns>定时器配置</returns>
        public List<TimerTaskConfiguration> LoadConfig(XmlDocument xDoc)
        {
            XmlElement root = xDoc.DocumentElement;
            // Only taskScheduler elements that are direct children of the document element are
            // considered.
            XmlNodeList nl = root.SelectNodes("taskScheduler");
            if (nl != null && nl.Count > 0)
            {
                foreach (XmlNode taskRoot in nl)
                {
                    XmlNodeList taskNodes = taskRoot.SelectNodes("task");
                    if (taskNodes != null && taskNodes.Count > 0)
                    {
                        // Each task element is expected to carry a name attribute, a handler child
                        // holding the method string, and a mode child. The mode child has a type
                        // attribute and optional span, count and keyTime children.
                        List<TimerTaskConfiguration> tasks = new List<TimerTaskConfiguration>();
                        foreach (XmlNode taskNode in taskNodes)
                        {
                            TimerTaskConfiguration tmp = LoadTask(taskNode);
                            if (tmp != null)
                                tasks.Add(tmp);
                        }
                        // Returns at the first section that has task children, so later sections
                        // are ignored. The list can be empty if every task in that section was
                        // rejected.
                        return tasks;
                    }
                }
            }
            // Returns null, not an empty list, when no section contains any task.
            return null;
        }

        private TimerTaskConfiguration LoadTask(XmlNode taskSection)
        {
            if (taskSection != null)
            {
                string name, handler;
                XmlAttribute nameAttr = taskSection.Attributes["name"] as XmlAttribute;
                XmlNode hanlerNode = taskSection.SelectSingleNode("handler");
                XmlNode modeNode = taskSection.SelectSingleNode("mode");
                // A task without a name attribute gets the name "anonym", so several unnamed tasks
                // share that name.
                name = nameAttr == null ? "anonym" : nameAttr.Value;
                handler = hanlerNode == null ? "" : hanlerNode.InnerText;
                // A task with no handler text or no mode element is dropped by returning null.
                if (!string.IsNullOrEmpty(handler) && modeNode != null)
                {
                    XmlAttribute typeAttr = modeNode.Attributes["type"] as XmlAttribute;
                    // A mode element without a type attribute defaults to TIMESPAN.
                    string strMode = typeAttr == null ? "TIMESPAN" : typeAttr.Value;
                    TimerMode mode = ParseTimerMode(strMode);
                    TimerTaskConfiguration taskCfg = new TimerTaskConfiguration(name, handler, mode);
                    XmlNode xSpan = modeNode.SelectSingleNode("span");
                    string spanstring = xSpan == null ? "" : xSpan.InnerText;
                    int spantmp = 0;
                    if (int.TryParse(spanstring, out spantmp))
                    {
                        // The span is read as minutes: "90" yields TimeSpan(0, 90, 0), which is
                        // one hour thirty minutes. Missing or non-numeric text leaves TimeSpan at
                        // zero.
                        TimeSpan span = new TimeSpan(0, spantmp, 0);
                        taskCfg.TimeSpan = span;
                    }
                    XmlNode xCount = modeNode.SelectSingleNode("count");
                    string countstring = xCount == null ? "" : xCount.InnerText;
                    int counttmp = 0;
                    // Missing or non-numeric count text leaves InvokeCount at zero.
                    if (int.TryParse(countstring, out counttmp))
                    {
                        taskCfg.InvokeCount = counttmp;
                    }
                    XmlNode xKeytime = modeNode.SelectSingleNode("keyTime");
                    string keytimestring = xKeytime == null ? "" : xKeytime.InnerText;
                    DateTime keytimetmp = DateTime.Now;
                    // Parsing uses the current culture. On failure TryParse sets keytimetmp to
                    // DateTime.MinValue, but nothing is assigned, so KeyTime keeps its default.
                    if (DateTime.TryParse(keytimestring, out keytimetmp))
                    {
                        taskCfg.KeyTime = keytimetmp;
                    }

                    return taskCfg;
                }
            }
            return null;
        }

        private TimerMode ParseTimerMode(string strTimerMode)
        {
            // Comparisons ignore case, so "perday" and "PerDay" both map to PERDAY; any other
            // text, including an empty type attribute, maps to NONE.
            if (string.Compare("TIMESPAN", strTimerMode, true) == 0)
                return TimerMode.TIMESPAN;
            if (string.Compare("DATETIME", strTimerMode, true) == 0)
                return TimerMode.DATETIME;
            if (string.Compare("PERDAY", strTimerMode, true) == 0)
                return TimerMode.PERDAY;
            if (string.Compare("PERMONTH", strTimerMode, true) == 0)
                return TimerMode.PERMONTH;
            if (string.Compare("PERYEAR", strTimerMode, true) == 0)
                return TimerMode.PERYEAR;
            if (string.Compare("PERWEEK", strTimerMode, true) == 0)
                return TimerMode.PERWEEK;
            return TimerMode.NONE;
        }
    }
}
