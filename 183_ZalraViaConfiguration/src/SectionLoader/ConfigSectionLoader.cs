/*
 * Maps section names declared in a configuration document to the type names that handle them, and
 * builds those handlers on demand. The constructor reads each section entry under the root's
 * configSections element into m_SectionTypes. GetSection looks up the type for a name, creates an
 * instance from it, has that instance load the root child element of that name, and caches it in
 * m_SectionObjects. Later calls for the name return the cached object. Both tables compare names
 * case-insensitively under the current culture.
 */
using System;
using System.Collections;
using System.Xml;
using ZalraVia.Commons.Reflection;

namespace ZalraVia.Configuration.SectionLoader
{
    public class ConfigSectionLoader
    {
        #region GetSectionType(string sectionName)
        /// <summary>
        /// 根据段名获取某个类类型
        /// </summary>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        public string GetSectionType(string sectionName)
        {
            // Hashtable returns null for an unknown name, so this yields null rather than
            // throwing.
            return m_SectionTypes[sectionName] as string;
        }     
        #endregion

        #region LoadComplete
        private bool m_LoadComplete = false;
        /// <summary>
        /// 是否载入完成
        /// </summary>
        public bool LoadComplete
        {
            get { return m_LoadComplete; }
        }
        #endregion

        #region API

        public ConfigSectionLoader(XmlDocument xDoc)
        {
            if (xDoc == null)
                throw new ArgumentNullException();

            m_xDoc = xDoc;
            LoadSections();
        }

        /// <summary>
        /// 获取某 section的配置项数据的结构类,比如对于如下XML结构:
        /// <configuration>
        ///     <configSections>
        ///         <section name="Code" type="GeoDataCenter.Core.Configuration.Utils.KeyValConfiguration"/>
        ///     </configSections>
        ///     
        ///     <CODE>
        ///         <item>
        ///             <name>key</name>
        ///             <type>宗地代码</type>              
        ///         </item>  
        ///         ....
        ///     </CODE>
        /// </configuration>
        /// 
        /// GetSection("CODE")将获取一个GeoDataCenter.Core.Configuration.Utils.KeyValConfiguration实例，
        /// 该实例中记录了CODE section节点的各成员子节点。
        /// 这里实际上CODE节点是一个自建结构
        /// </summary>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        public IConfigSection GetSection(string sectionName)
        {
            if (LoadComplete == false)
                LoadSections();

            if (string.IsNullOrEmpty(sectionName))
                return null;

            // A cached section is returned directly; only the first request for a name creates and
            // loads the object.
            IConfigSection clsSection = m_SectionObjects[sectionName] as IConfigSection;
            if (clsSection == null)
            {
                string strType = GetSectionType(sectionName);
                if (string.IsNullOrEmpty(strType))
                    throw new ArgumentException("无法找到名称为" + sectionName+"的配置类型");

                Class cls = Class.ForName(strType);
                if (cls == null)
                    throw new ArgumentException("无法找到名称为"+strType+"的类型");

                object objInstance = cls.NewInstance();

                if (objInstance == null)
                    throw new ArgumentException("无法实例化类型:"+strType);

                // The created object must implement IConfigSection; otherwise the call fails with
                // ArgumentException and nothing is cached.
                clsSection = objInstance as IConfigSection;
                if (clsSection == null)
                    throw new ArgumentException(strType+"必须实现IConfigSection接口");

                XmlElement RootEle = m_xDoc.DocumentElement as XmlElement;
                // The name is used as an XPath step, which matches element names case-sensitively
                // even though the tables do not. With <section name="Code" .../> and a <CODE>
                // element, GetSection("CODE") finds both. GetSection("Code") finds the type but
                // passes null to LoadSection.
                XmlNode nd = RootEle.SelectSingleNode(sectionName);
                clsSection.LoadSection(nd);

                // The object is stored under the name as passed in, and the case-insensitive table
                // makes other spellings of that name hit this entry too.
                m_SectionObjects[sectionName] = clsSection;
            }
            return clsSection;
        }

        #endregion

        #region private methods

        /// <summary>
        /// 载入所有的sections
        /// </summary>
        private void LoadSections()
        {
            XmlElement RootEle = m_xDoc.DocumentElement as XmlElement;
            XmlNode secs = RootEle.SelectSingleNode("configSections");
            if (secs != null)
            {
                XmlNodeList SecSet = secs.SelectNodes("section");
                if (SecSet != null && SecSet.Count > 0)
                {
                    foreach (XmlNode sec in SecSet)
                    {
                        LoadSection(sec);
                    }
                }
            }
            m_LoadComplete = true;
        }


        /// <summary>
        /// 加载section
        /// </summary>
        /// <param name="section"></param>
        private void LoadSection(XmlNode section)
        {
            if (section == null)
                throw new ArgumentNullException();

            XmlAttribute nameAttr = section.Attributes["name"];
            XmlAttribute typeAttr = section.Attributes["type"];

            // Entries missing either attribute are skipped, and a later entry with the same name
            // replaces the earlier type.
            if (nameAttr != null && typeAttr != null)
            {
                string name = nameAttr.Value;
                string type = typeAttr.Value;
                m_SectionTypes[name] = type;
            }
        }
        #endregion

        #region members
        private Hashtable m_SectionTypes = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
        private Hashtable m_SectionObjects = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
        private XmlDocument m_xDoc = null;
        #endregion members
    }
}
