/*
 * Checks an XML file against an XSD schema by streaming it through a validating XmlReader and
 * recording schema errors in instance fields instead of throwing.
 */
using System;
using System.Xml;
using System.ServiceModel;
using System.IO;
using System.Web;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace CityServer.OMS
{
    public sealed class XsdHelpTool
    {
        /// <summary>
        /// Set to true at the start of each call and cleared by the handler on any schema error.
        /// </summary>
        private bool Validate;

        /// <summary>
        /// Holds the message of the last reported error; earlier errors in the same file are
        /// overwritten.
        /// </summary>
        public string ValidateMessage;

        /// <summary>
        /// 验证XML文件是否有效
        /// </summary>
        /// <param name="strXmlName">xml路径</param>
        /// <param name="strXsdName">xsd路径</param>
        /// <returns>bool</returns>
        public bool IsXmlValidate(string strXmlName, string strXsdName)
        {
            if (string.IsNullOrEmpty(strXmlName) || string.IsNullOrEmpty(strXsdName))
            {
                throw new Exception("IsXmlValidate入口参数错误");
            }
            Validate = true;
            ValidateMessage = "";
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            settings.Schemas.Add(null, strXsdName);
            settings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(settings_ValidationEventHandler);
            // Reading to the end is what drives validation. Malformed XML or a missing file
            // surfaces as an exception from the reader, not through the handler.
            using (XmlReader reader = XmlReader.Create(strXmlName, settings))
                while (reader.Read()) ;
            return Validate;
        }

        /// <summary>
        /// 验证返回消息
        /// </summary>
        private void settings_ValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs e)
        {
            Validate = false;
            ValidateMessage = e.Message;
        }
    }
}
