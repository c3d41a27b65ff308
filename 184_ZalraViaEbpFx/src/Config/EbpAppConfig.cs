/*
 * Parses an EbpFx configuration document into in-memory settings: the display name, a table of
 * context parameters, a map from each event type to handler class names with their order values,
 * and the timer task configurations. All parsing happens once in the constructor and reads only
 * direct children of the root element. The properties return the live collections. Malformed
 * context parameters throw, while events that lack a type are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using ZalraVia.EbpFx.Utility;
using ZalraVia.Commons.Container;
using ZalraVia.EbpFx.Exceptions;
using ZalraVia.EbpFx.TaskScheduler;


namespace ZalraVia.EbpFx.Config
{
    /// <summary>
    /// app应用程序中，各种初始配置参数保存到此对象中。取代原来的EbpApplicationConfiguration，EbpApplicationConfigurationLoader，EbpApplicationConfig等类
    /// 初始配置文件中的关键标签为：display-name;events;event-handler;context-params;timerTasks;timerTask;
    /// </summary>
    public class EbpAppConfig
    {
        /// <summary>
        /// Holds one OrderList per event type, created the first time the type is seen by
        /// GetListByEventType, holding handler class names added with their order values.
        /// </summary>
        private DictionaryIgnoreCase<string, OrderList<string>> m_EventMap = new DictionaryIgnoreCase<string, OrderList<string>>();
        private List<TimerTaskConfiguration> m_TimerTaskConfig = null;
        /// <summary>
        /// A plain Hashtable, so lookups by parameter name are case-sensitive and a repeated name
        /// makes Add throw.
        /// </summary>
        private Hashtable m_contextParams = new Hashtable();
        /// <summary>
        /// Stays empty when the root has no display-name child.
        /// </summary>
        private string m_DisplayName = "";

        /// <summary>
        /// 获取事件监听器配置数据
        /// </summary>
        public DictionaryIgnoreCase<string, OrderList<string>> EventConfig
        {
            get { return m_EventMap; }
        }

        /// <summary>
        /// 获取定时器配置数据
        /// </summary>
        public List<TimerTaskConfiguration> TimerTaskConfig
        {
            get { return m_TimerTaskConfig; }
        }

        /// <summary>
        /// 获取上下文参数配置数据
        /// </summary>
        public Hashtable ContextParams
        {
            get { return m_contextParams; }
        }
        
        /// <summary>
        /// 获取ebp宿主程序名称
        /// </summary>
        public string DisplayName
        {
            get { return m_DisplayName; }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="xDoc"></param>
        public EbpAppConfig(XmlDocument xDoc)
        {
            // Only null is rejected here; a document with no root element leaves root null, and
            // the first Load call then fails on it.
            if (xDoc == null) throw new ArgumentException("xDoc can not be empty!");

            XmlElement root = xDoc.DocumentElement;
            LoadDisplayName(root);
            LoadContextParams(root);
            LoadEventConfig(root);

            // Timer tasks are read from the whole document by TimerTaskConfigurationLoader, not
            // from root.
            m_TimerTaskConfig = new TimerTaskConfigurationLoader().LoadConfig(xDoc);
        }

        /// <summary>
        /// 解析xml中Display-name节点
        /// </summary>
        /// <param name="root"></param>
        private void LoadDisplayName(XmlElement root)
        {
            // The relative XPath matches only direct children of root, and only the first match is
            // used.
            XmlNode elDisplayName = root.SelectSingleNode("display-name");
            if (elDisplayName != null) m_DisplayName = elDisplayName.InnerText;
        }

        /// <summary>
        /// 解析xml中context-params节点
        /// </summary>
        /// <param name="root"></param>
        private void LoadContextParams(XmlElement root)
        {
            // Several context-params blocks are allowed, and their entries all go into the one
            // table.
            XmlNodeList nodeList = root.SelectNodes("context-params");
            if (nodeList != null && nodeList.Count > 0)
            {
                foreach (XmlNode rootNode in nodeList)//context-params 
                {
                    XmlNodeList nodeContextParams = rootNode.SelectNodes("context-param");
                    if (nodeContextParams != null && nodeContextParams.Count > 0)
                    {
                        foreach (XmlNode node in nodeContextParams)//context-param 
                        {
                            XmlNode nodeName = node.SelectSingleNode("param-name");
                            XmlNode nodeVal = node.SelectSingleNode("param-value");

                            // Both child elements must be present, yet an empty param-name is then
                            // skipped without error, while an empty param-value is stored as an
                            // empty string.
                            if (nodeName == null || nodeVal == null) throw new ConfigurationException("param-name and param-value must exist! ", null);

                            string pname = nodeName.InnerText;
                            string pval = nodeVal.InnerText;
                            if (!string.IsNullOrEmpty(pname))
                            {
                                // A name repeated in the same block or in another block makes
                                // Hashtable.Add throw ArgumentException, which aborts the whole
                                // constructor.
                                m_contextParams.Add(pname, pval);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 解析xml中events节点
        /// </summary>
        /// <param name="root"></param>
        private void LoadEventConfig(XmlElement root)
        {
            XmlNodeList nodeList = root.SelectNodes("events");
            if (nodeList != null && nodeList.Count > 0)
            {
                foreach (XmlNode rootNode in nodeList)//events
                {
                    XmlNodeList nodeEvents = rootNode.SelectNodes("event");
                    if (nodeEvents != null && nodeEvents.Count > 0)
                    {
                        foreach (XmlNode node in nodeEvents)//event
                        {
                            LoadEvent(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 解析xml中event节点
        /// </summary>
        /// <param name="elEvent"></param>
        private void LoadEvent(XmlNode elEvent)
        {
            XmlAttribute att = elEvent.Attributes["type"];
            // An event with no type attribute, or with an empty one, is ignored together with all
            // its handlers.
            if (att == null || string.IsNullOrEmpty(att.Value)) return;

            string eventType = att.Value;
            // Several event elements with the same type key add to one shared list instead of
            // replacing it.
            OrderList<string> eventHandlerList = GetListByEventType(eventType);

            XmlNodeList nodeList = elEvent.SelectNodes("event-handler");
            if (nodeList != null && nodeList.Count > 0)
            {
                foreach (XmlNode node in nodeList)//event-handler
                {
                    string className = node.InnerText;

                    // event-handler elements with empty text are skipped, so only named classes
                    // reach the list.
                    if (!string.IsNullOrEmpty(className))
                    {
                        int order = 0;
                        XmlAttribute orderAtt = node.Attributes["order"];
                        // A missing or non-numeric order gives 0, because TryParse writes 0 on
                        // failure; order="abc" and a missing attribute both end up as 0.
                        if (orderAtt != null) int.TryParse(orderAtt.Value, out order);

                        eventHandlerList.Add(className, order);

                    }
                }
            }

        }

        /// <summary>
        /// 根据event类型获取对应
        /// </summary>
        /// <param name="eventType"></param>
        /// <returns></returns>
        private OrderList<string> GetListByEventType(string eventType)
        {
            // Creates and registers the list on first use, so LoadEvent always gets a list it can
            // add to.
            if (!m_EventMap.ContainsKey(eventType))
            {
                OrderList<string> list = new OrderList<string>();
                m_EventMap.Add(eventType, list);
            }

            return m_EventMap[eventType];
        }
    }
}
