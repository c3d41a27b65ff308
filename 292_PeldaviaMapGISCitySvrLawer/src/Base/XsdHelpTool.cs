/*
 * Checks an XML file against an XSD file by reading the whole document with schema validation on.
 * Schema errors go to the event handler instead of throwing, so reading goes on to the end.
 * IsXmlValidate then returns false, and ValidateMessage holds the last error seen.
 */
using System;
using System.Xml;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    public sealed class XsdHelpTool
    {
        private bool Validate;

        public string ValidateMessage;

        /// <summary>
        /// 入参均为文件路径
        /// </summary>
        /// <param name="strXmlName"></param>
        /// <param name="strXsdName"></param>
        /// <returns></returns>
        public bool IsXmlValidate(string strXmlName, string strXsdName)
        {
            // Both arguments are file paths, and an empty one throws before any state is reset.
            if (string.IsNullOrEmpty(strXmlName) || string.IsNullOrEmpty(strXsdName))
            {
                throw new Exception("IsXmlValidate入口参数错误");
            }

            // Flag and message are reset on each call, so they describe only this run; a file that
            // is not well-formed XML throws XmlException instead of reaching the handler.
            Validate = true;
            ValidateMessage = "";
            XmlReaderSettings settings = new XmlReaderSettings();
            //设置验证类型为Schema
            settings.ValidationType = ValidationType.Schema;
            //指定xsd文件，然后用Add()方法加载进来
            settings.Schemas.Add(null, strXsdName);
            //注册事件处理程序，如果不写则出现验证错误时不会产生错误或异常
            //XmlReaderSettings类型的ValidationEventHandle代理
            //此方法捕获const验证事件发生的时间，这样就不会在验证错误时引发异常，并继续
            //验证文档
            settings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(settings_ValidationEventHandler);
            //创建验证实例
            using (XmlReader reader = XmlReader.Create(strXmlName, settings))
            {
                while (reader.Read())
                {
                }
            }
            return Validate;
        }

        /// <summary>  
        /// 此方法用于捕获const验证事件发生的时间，这样就不会在验证错误时引发异常，并继续  
        /// 验证文档  
        /// </summary>  
        private void settings_ValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs e)
        {
            Validate = false;
            ValidateMessage = e.Message;
        }
    }
}
