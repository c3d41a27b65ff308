using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Text.RegularExpressions;
using CityServer.Lawer;
using Newtonsoft.Json;

namespace CityServer.OMS
{
    /// <summary>
    /// The OMS service (rest/services/OMS.svc), its contract IREST; no part holds the class. The
    /// operations written so far are here, the others in REST.Pending.cs.
    /// </summary>
    public partial class REST : IREST
    {
        private static Message Json(object value)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(value), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Answers the client's version (the parameter check has already looked at _version).
        /// </summary>
        public Message LoginTest(string _version)
        {
            return Json(new BaseResult { success = true, message = _version });
        }

        /// <summary>
        /// The city's temporary folder name (CityTemp).
        /// </summary>
        public Message L_GetCityTemp()
        {
            return Json(new BaseResult { success = true, message = new DirectoryInfo(AppHome.CityTemp).Name });
        }

        /// <summary>
        /// The solution's name (ConfCenter/app.xml).
        /// </summary>
        public Message L_GetSolutionName()
        {
            return Json(new BaseResult { success = true, message = AppConfigXml.SolutionName });
        }

        /// <summary>
        /// The solution database: the server, database and login of the ConnectionString setting.
        /// </summary>
        public GetDataBaseConfigResult S_GetDataBaseConfigResult(string solutionName)
        {
            var builder = new SqlConnectionStringBuilder(ConfigurationManager.AppSettings["ConnectionString"]);
            return new GetDataBaseConfigResult
            {
                success = true,
                ip = builder.DataSource,
                dbName = builder.InitialCatalog,
                userName = builder.UserID,
                password = builder.Password
            };
        }

        /// <summary>
        /// The encoding of a script file by its byte order mark; without one, the system's
        /// default (the scripts' own code page).
        /// </summary>
        public Encoding GetFileEncodeType(string path)
        {
            byte[] head = new byte[3];
            int read;
            using (var file = File.OpenRead(path))
            {
                read = file.Read(head, 0, 3);
            }
            if (read >= 3 && head[0] == 0xEF && head[1] == 0xBB && head[2] == 0xBF) return Encoding.UTF8;
            if (read >= 2 && head[0] == 0xFF && head[1] == 0xFE) return Encoding.Unicode;
            if (read >= 2 && head[0] == 0xFE && head[1] == 0xFF) return Encoding.BigEndianUnicode;
            return Encoding.Default;
        }

        /// <summary>
        /// A SQL Server script cut into its batches at the GO lines (empty batches left out).
        /// </summary>
        public string[] AnalyzeBatchSQL(string sql, string dbType)
        {
            return Regex.Split(sql, @"^\s*GO\s*;?\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase)
                .Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
        }
    }
}
