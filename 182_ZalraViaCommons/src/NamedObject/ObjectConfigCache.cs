/*
 * Holds named object configurations in one process-wide instance, keyed by name without regard to
 * case. Loading from an XML file or document goes through NamedObjectConfigurationLoader and then
 * the list Add, which the single-item Add also uses. Replacing a configuration evicts the object
 * cached under that name in ObjectCache, so the next creation uses the new settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using ZalraVia.Commons.NamedObject.Configuration;

namespace ZalraVia.Commons.NamedObject
{
    /// <summary>
    /// 主要用于存放 一些对象的配置信息
    /// </summary>
    public class ObjectConfigCache
    {
        private static ObjectConfigCache m_Instance = new ObjectConfigCache();

        public static ObjectConfigCache Cache
        {
            get { return ObjectConfigCache.m_Instance; }
        }


        private Hashtable m_Hash = new Hashtable(StringComparer.CurrentCultureIgnoreCase);

        private ObjectConfigCache()
        { }

        /// <summary>
        /// 加载对象配置文件
        /// </summary>
        /// <param name="filePath"></param>
        public void LoadFromXml(string filePath)
        {
            List<NamedObjectItemConfiguration> cfgList = NamedObjectConfigurationLoader.Load(filePath);
            this.Add(cfgList);
        }
        /// <summary>
        /// 加载对象配置文件
        /// </summary>
        /// <param name="xDoc"></param>
        public void LoadFromXml(XmlDocument xDoc)
        {
            List<NamedObjectItemConfiguration> cfgList = NamedObjectConfigurationLoader.Load(xDoc);
            this.Add(cfgList);

        }

        /// <summary>
        /// 添加一个对象配置
        /// </summary>
        /// <param name="Item"></param>
        public void Add(NamedObjectItemConfiguration Item)
        {
            List<NamedObjectItemConfiguration> cfgList = new List<NamedObjectItemConfiguration>(1);
            cfgList.Add(Item);
            this.Add(cfgList);
        }
        /// <summary>
        /// 添加一批对象 配置
        /// </summary>
        /// <param name="list"></param>
        public void Add(List<NamedObjectItemConfiguration> list)
        {
            // Null or empty lists are ignored.
            if (list != null && list.Count > 0)
            {
                foreach (NamedObjectItemConfiguration item in list)
                {
                    // Only names already present trigger eviction; a first-time name leaves any
                    // object already cached under it untouched.
                    if (m_Hash.ContainsKey(item.Name))
                    {
                        //如果对象改名，则 删除CONFIG 以能够新的 替换原来config
                        ObjectCache.Cache.Remove(item.Name);
                    }
                    // Indexer assignment overwrites instead of throwing on a duplicate name, so
                    // the last configuration with a name wins.
                    m_Hash[item.Name] = item;
                }
            }
        }

        public NamedObjectItemConfiguration this[string Name]
        {
            get
            {
                // A missing name gives null, since Hashtable returns null for absent keys.
                return m_Hash[Name] as NamedObjectItemConfiguration;
            }
        }

        public int Count { get { return m_Hash.Count; } }

        /// <summary>
        /// 清除 
        /// </summary>
        public void Clear()
        {
            // Only the configurations are cleared; objects already in ObjectCache stay.
            m_Hash.Clear();
        }






    }
}
