/*
 * Imports a workflow from an XML document. It checks the first node matched by the
 * WorkFlowProcesses path and that node's Version attribute, then hands the whole document to one
 * of two deserializers built on the same database handler. A Version of exactly "2" goes to
 * WorkFlowDeserializer; a different version or no version goes to WorkFlowDeserializerCompatible.
 * The result is the deserializer's list of strings, or null when the document is null.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZalraVia.QuickDataBase;

namespace MelveTec.WorkFlowModel.FlowDesignSerializer
{
    /// <summary>
    /// 工作流加载器
    /// </summary>
    public class WorkFlowLoader
    {
        /// <summary>
        /// 数据源标识
        /// </summary>
        private IDataBaseHandler m_handler;

        /// <summary>
        /// 创建工作流加载器
        /// </summary>
        /// <param name="handler"></param>
        public WorkFlowLoader(IDataBaseHandler handler)
        {
            m_handler = handler;
        }

        /// <summary>
        /// 通过xml导入工作流
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <returns></returns>
        public List<string> LoadXml(XmlDocument xmlDoc)
        {
            if (xmlDoc != null)
            {
                List<string> oList = new List<string>();

                XmlNodeList nodeList = xmlDoc.SelectNodes(XmlDictionary.WorkFlowProcesses);
                Boolean isWFP = XmlDictionary.WorkFlowProcesses.Equals(nodeList[0].Name);
                Boolean isDev;
                // A missing attribute counts as not version 2. The comparison is exact, so values
                // like "2.0" also take the compatible path.
                if (nodeList[0].Attributes[XmlDictionary.Version] == null)
                    isDev = false;
                else
                    isDev = "2".Equals(nodeList[0].Attributes[XmlDictionary.Version].Value.ToString()) ? true : false;


                if (!isWFP)
                    throw new Exception("无法识别的XML格式");


                // The throw above guarantees isWFP is true here, so only isDev chooses the branch.
                if (isWFP && isDev)//交点工作流版本格式2
                {
                    oList = new WorkFlowDeserializer(m_handler).SaveOrUpdateWorkFlowByXml(xmlDoc,false);
                }
                else//交点工作流版本格式1、无版本格式2
                {
                    oList = new WorkFlowDeserializerCompatible(m_handler).CreateOldVersionWorkFlowByXml(xmlDoc);
                }
                return oList;
            }
            return null;
        }
    }
}
