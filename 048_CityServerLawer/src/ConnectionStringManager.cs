using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Xml.Linq;
using CityServer.LogManager;

namespace CityServer.Lawer
{
    /// <summary>
    /// The solution's connection strings, read from ConfCenter\&lt;solution&gt;\ConnectionString.xml:
    /// each child of the root element is one connection, named by the element (gdb, scada,
    /// patrol, mainserver...), its text the connection string and its first attribute the database
    /// type. An &lt;encrypted&gt;true&lt;/encrypted&gt; element makes the entries after it Base64 text.
    /// The workflow (main) database and MongoDB are the ones the log manager already names.
    /// </summary>
    public static class ConnectionStringManager
    {
        private static Dictionary<string, ConnectionItem> connections = Load();

        private static Dictionary<string, ConnectionItem> Load()
        {
            var result = new Dictionary<string, ConnectionItem>();
            string file = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ConnectionString.xml";
            if (!File.Exists(file))
            {
                return result;
            }
            bool encrypted = false;
            foreach (XElement element in XDocument.Load(file).Root.Elements())
            {
                string name = element.Name.LocalName;
                if (name == "encrypted")
                {
                    encrypted = element.Value == "true";
                    continue;
                }
                string connString = element.Value;
                if (encrypted)
                {
                    connString = System.Text.Encoding.Default.GetString(Convert.FromBase64String(connString));
                }
                if (!result.ContainsKey(name))
                {
                    result.Add(name, new ConnectionItem
                    {
                        connString = connString,
                        dbType = element.FirstAttribute == null ? "" : element.FirstAttribute.Value
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the file again (after the solution or its connections changed).
        /// </summary>
        public static void ReLoad()
        {
            connections = Load();
        }

        /// <summary>
        /// The connection string named so in the file; "" when there is none.
        /// </summary>
        public static string GetConnString(string name)
        {
            ConnectionItem item;
            return name != null && connections.TryGetValue(name, out item) ? item.connString : "";
        }

        private static string GetDbType(string name)
        {
            ConnectionItem item;
            return connections.TryGetValue(name, out item) ? item.dbType : "";
        }

        public static string WorkflowConnectionString
        {
            get { return Logger.WorkflowConnectionString; }
        }

        /// <summary>
        /// The main database's type (setting DataServerType) in lower case, as DataBaseType names it.
        /// </summary>
        public static string WorkflowDbType
        {
            get { return (ConfigurationManager.AppSettings["DataServerType"] ?? "").ToLower(); }
        }

        public static string MongoConnectionString
        {
            get { return Logger.MongoConnectionString; }
        }

        public static string GDBConnectionString
        {
            get { return GetConnString("gdb"); }
        }

        public static string GDBDbType
        {
            get { return GetDbType("gdb"); }
        }

        public static string SCADAConnectionString
        {
            get { return GetConnString("scada"); }
        }

        public static string SCADADbType
        {
            get { return GetDbType("scada"); }
        }

        public static string PatrolConnectionString
        {
            get { return GetConnString("patrol"); }
        }

        public static string PatrolDbType
        {
            get { return GetDbType("patrol"); }
        }

        public static string MainServerUrl
        {
            get { return GetConnString("mainserver"); }
        }
    }
}
