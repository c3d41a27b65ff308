/*
 * Reads the RequestToken and LogFlag settings from the BaseConfig element of Assembly.xml the
 * first time each property is read, and keeps the raw text in static fields. A property is true
 * only when that text equals "true" ignoring case, and a missing element counts as false.
 */
using System;
using System.Xml.Linq;


namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    public class BaseConfig
    {
        private static string irequestToken = null;
        /// <summary>
        /// The file is read once; later edits to Assembly.xml are not seen by this property.
        /// </summary>
        public static bool RequestToken
        {
            get
            {
                if (irequestToken == null)
                {
                    GetRequestToken();
                }
                // Values such as "1" or "yes" give false.
                if (irequestToken.ToLower() == "true")
                    return true;
                else
                    return false;
                
            }
        }

        private static string ilogFlag = null;
        public static bool LogFlag
        {
            get
            {
                if (ilogFlag == null)
                {
                    GetLogFlag();
                }
                if (ilogFlag.ToLower() == "true")
                    return true;
                else
                    return false;
                
            }
        }
        /// <summary>
        /// Checks every BaseConfig element. When RequestToken appears more than once, the last one
        /// read wins.
        /// </summary>
        private static void GetRequestToken()
        {
            XDocument AssemblyDoc = XDocument.Load(EnvironmentTool.AssemplyPath + "Assembly.xml");
            foreach (XElement Element in AssemblyDoc.Root.Elements())
            {
                if (Element.Name.LocalName == "BaseConfig")
                {
                    foreach (XElement ChElement in Element.Elements())
                    {
                        if (ChElement.Name.LocalName == "RequestToken")
                            irequestToken = ChElement.Value;
                    }
                }
            }
            // An empty string, not null, marks "not configured", so the file is not read again and
            // the property returns false.
            if (irequestToken == null)
                irequestToken = string.Empty;
        }
        /// <summary>
        /// Same scan as GetRequestToken, but for LogFlag, and kept in a separate cache, so each
        /// read loads the file on its own.
        /// </summary>
        private static void GetLogFlag()
        {
            XDocument AssemblyDoc = XDocument.Load(EnvironmentTool.AssemplyPath + "Assembly.xml");
            foreach (XElement Element in AssemblyDoc.Root.Elements())
            {
                if (Element.Name.LocalName == "BaseConfig")
                {
                    foreach (XElement ChElement in Element.Elements())
                    {
                        if (ChElement.Name.LocalName == "LogFlag")
                            ilogFlag = ChElement.Value;
                    }
                }
            }
            if (ilogFlag == null)
                ilogFlag = string.Empty;
        }
    }
}
