using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Xml;
using CityServer.Lawer;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using Newtonsoft.Json;
using SyraTix.Entity;

namespace CityServer.OMS
{
    // Helpers that 062's files call and no part holds, written from their callers.

    public static class Utility
    {
        /// <summary>
        /// A password that the complex password rule takes (TokenManager.IsComplexPassword).
        /// </summary>
        public static bool UserPasswordValid(string password)
        {
            string message;
            return TokenManager.IsComplexPassword(password, out message);
        }

        /// <summary>
        /// Loads the XML file into the document.
        /// </summary>
        public static void LoadEx(XmlDocument doc, string path)
        {
            doc.Load(path);
        }

        /// <summary>
        /// Keeps a copy of a configuration file before it is changed or deleted, in the OMS's file
        /// backups (OMSBackup), which the console's tools list, compare and put back; a file that
        /// does not exist yet is left alone.
        /// </summary>
        public static void ToolSaveFile(string path)
        {
            OMSBackup.SaveFile(path, OMSBackup.Caller());
        }

        /// <summary>
        /// The XML indented for the logs; text that is not XML comes back as it is.
        /// </summary>
        public static string FormatXml(string xml)
        {
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(xml);
                var sb = new StringBuilder();
                using (var writer = XmlWriter.Create(sb, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
                {
                    doc.Save(writer);
                }
                return sb.ToString();
            }
            catch (XmlException)
            {
                return xml;
            }
        }

        public static string GetClientIP()
        {
            return DBTool.GetClientIP();
        }
    }

    /// <summary>
    /// An OMS log database (a SQLite file).
    /// </summary>
    public class SQLiteHelper
    {
        private readonly string file;

        public SQLiteHelper(string file)
        {
            // OMSPath's names use the Windows separator; SQLite (native) opens the name as given.
            this.file = file.Replace('\\', Path.DirectorySeparatorChar);
        }

        public int ExecuteNonQuery(string sql)
        {
            using (var connection = new SQLiteConnection("Data Source=" + file))
            using (var command = new SQLiteCommand(sql, connection))
            {
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }

        // 329's MobileTrace reads a patroller's trace file through it.
        public System.Data.DataTable ExecuteDataTable(string sql)
        {
            using (var connection = new SQLiteConnection("Data Source=" + file))
            using (var adapter = new SQLiteDataAdapter(sql, connection))
            {
                var table = new System.Data.DataTable();
                adapter.Fill(table);
                return table;
            }
        }
    }

    /// <summary>
    /// The OMS switches (RecordOperationLog...), from the solution's OMS/OMSState.txt (a JSON
    /// object of strings); a switch that is not there reads as "".
    /// </summary>
    public static class OMSState
    {
        public class States : Dictionary<string, string>
        {
            public new string this[string key]
            {
                get { string value; return TryGetValue(key, out value) ? value : ""; }
                set { base[key] = value; }
            }
        }

        public static States state
        {
            get
            {
                var states = new States();
                string file = Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "OMS", "OMSState.txt");
                if (File.Exists(file))
                {
                    foreach (var pair in JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file, Encoding.UTF8)))
                    {
                        states[pair.Key] = pair.Value;
                    }
                }
                return states;
            }
        }
    }

    /// <summary>
    /// The mobile menu settings (Roles/menu_setting.json) and the roles' menu files.
    /// </summary>
    public static class MobileRoleTask
    {
        /// <summary>
        /// The whole menu of the system as menu_setting.json holds it (an empty menu without it).
        /// </summary>
        public static MobileMenu LoadMobileMenu(string systemName)
        {
            if (!File.Exists(MobileConfigPath.menuSettingFile))
            {
                return new MobileMenu();
            }
            return JsonConvert.DeserializeObject<MobileMenu>(File.ReadAllText(MobileConfigPath.menuSettingFile, Encoding.Default)) ?? new MobileMenu();
        }

        /// <summary>
        /// The title that the role's menu file already holds, or "".
        /// </summary>
        public static string GetTitle(string roleName)
        {
            string file = MobileConfigPath.roleDir + "role_" + roleName + ".json";
            if (!File.Exists(file))
            {
                return "";
            }
            var menu = JsonConvert.DeserializeObject<MobileMenu>(File.ReadAllText(file, Encoding.Default));
            return menu == null ? "" : menu.Title ?? "";
        }
    }

    public class MobileSevenParamsClass
    {
        /// <summary>
        /// The mobile coordinate transform parameters (the Lawer's MobileTransParams).
        /// </summary>
        public class TransParams : MobileTransParams
        {
        }
    }

    public static class MobileSevenParamsTask
    {
        /// <summary>
        /// The solution's transform parameters as the Lawer reads them.
        /// </summary>
        public static MobileSevenParamsClass.TransParams LoadTransParams()
        {
            var result = BizCommon.GetTransParamsConfig("");
            var loaded = result.DataList.Count > 0 ? result.DataList[0] : new MobileTransParams();
            return JsonConvert.DeserializeObject<MobileSevenParamsClass.TransParams>(JsonConvert.SerializeObject(loaded));
        }
    }
}
