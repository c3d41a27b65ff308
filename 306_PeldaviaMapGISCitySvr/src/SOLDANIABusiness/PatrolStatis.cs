/*
 * Reads one value from an XML config file under the configuration center directory, appends
 * timestamped entries to a yearly text log in the application's Log folder, and normalizes numeric
 * field text. The helpers share no state.
 */
namespace Peldavia.MapGISCitySvr.SOLDANIABusiness
{
    using System;
    using System.IO;
    using System.Text;
    using System.Xml.Linq;

    public partial class PatrolStatis
    {
        public string GetInfoItem(string configName, string key)
        {
            if (string.IsNullOrEmpty(configName) || string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }
            string str = "";
            try
            {
                // A missing file or malformed XML throws inside the try and yields an empty
                // string.
                string fileName = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.ConfCenterCityInterface + @"\conf\BelteRen\" + configName;
                XElement root = XDocument.Load(fileName).Root;
                // Only direct children of the root are searched, and the first match wins.
                foreach (XElement element in root.Elements(key))
                {
                    if (element.Name.LocalName == key)
                    {
                        str = element.Value;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            return str;
        }

        private void WriteTextLog(string strMessage, DateTime time)
        {
            string path;
            try
            {
                string str = AppDomain.CurrentDomain.BaseDirectory + @"Log\";
                if (!Directory.Exists(str))
                {
                    Directory.CreateDirectory(str);
                }
                // The file name holds only the year and a dash, so all entries from one year go to
                // one file.
                path = str + time.ToString("yyyy-") + "_MapGisStatisLog.txt";
                StringBuilder builder = new StringBuilder();
                builder.Append("Time:    " + time.ToString() + "\r\n");
                builder.Append("Message: " + strMessage + "\r\n");
                builder.Append("-----------------------------------------------------------\r\n");
                StreamWriter writer = !File.Exists(path) ? File.CreateText(path) : File.AppendText(path);
                writer.WriteLine(builder.ToString());
                writer.Close();
            }
            catch (Exception)
            {
            }
        }

        private string GetFieldValue(string param)
        {
            if (string.IsNullOrWhiteSpace(param))
            {
                return "null";
            }
            if (Convert.ToDouble(param) <= 0.0)
            {
                return "null";
            }
            return param.Trim();
        }
    }
}
