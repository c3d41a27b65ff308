/*
 * Implements the REST contract by checking inputs, turning each request into a file under the
 * config center folders, and returning the result as an XML or JSON text response. XML config
 * requests go to WebGISConfig, which loads and filters the file; the stylesheet and widget JSON
 * routes read their files here. Each path built from caller-supplied parts is checked with IsUnder
 * before it is opened.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.ConfigCenter.supportClasses;
using CityServer.Lawer;
using System.Text;
using System.Collections.Specialized;
using System.Web;

namespace CityServer.ConfigCenter
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)]
    public class REST : IREST
    {
        #region IREST Members
        public Message WebGISConfigData(string client, string filename, string token)
        {
            // The token is checked before the client, so a bad token is reported even when client
            // is also empty; both failures are thrown rather than returned as a body.
            if (!TokenManager.IsTokenVaild(token))
            {
                throw new Exception("token 无效");
            }
            if (string.IsNullOrEmpty(client))
            {
                throw new Exception("client 不能为空");
            }
            return WebOperationContext.Current.CreateTextResponse(WebGISConfig.ConfigData(client, filename, token), "text/xml; charset=utf-8");
        }
        public Message WebGISConfigDataPost(string client, string filename, Stream requestStream)
        {
            using (StreamReader postReader = new StreamReader(requestStream, Encoding.Default))
            {
                // The body is parsed as form-urlencoded fields and only token is used, so
                // validation then runs exactly as it does for the GET route.
                NameValueCollection nameValue = HttpUtility.ParseQueryString(postReader.ReadToEnd());
                return this.WebGISConfigData(client, filename, nameValue["token"]); ;
            }
        }
        public Message WebGISConfigXml(string client, string filename)
        {
            if (string.IsNullOrEmpty(client))
            {
                throw new Exception("client 不能为空");
            }
            return WebOperationContext.Current.CreateTextResponse(WebGISConfig.ConfigXml(client, filename), "text/xml; charset=utf-8");

        }
        public Message WebGISConfigXmlPost(string client, string filename, Stream requestStream)
        {
            // The request body is never read, so the result is identical to the GET route's.
            return this.WebGISConfigXml(client, filename);
        }
        public Message GetFlexCssFileName(string client)
        {
            string filename = "";
            string path = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\" + client + "\\flexcss.xml";
            if (IsUnder(AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\", path) && File.Exists(path))
            {
                using (StreamReader f = File.OpenText(path))
                {
                    // Only the first line of flexcss.xml is taken as the stylesheet name; when the
                    // file is missing or lies outside the solution folder, the JSON carries an
                    // empty name.
                    filename = f.ReadLine();
                }
            }


            return WebOperationContext.Current.CreateTextResponse("{\"stylecss\":\"" + filename + "\"}",
                                                                 "application/json; charset=utf-8");
        }
        public Message ConfigJSON(string config)
        {
            string msg="";
            try
            {
                string confPath = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\widgetconfigs\\" + config + ".json";
                if (IsUnder(AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\widgetconfigs\\", confPath) && File.Exists(confPath))
                {
                    msg = File.ReadAllText(confPath);
                }
                else
                {

                    // When the solution's widgetconfigs folder has no such file, the shared Web4
                    // widgetconfigs folder under the application base directory is tried next.
                    confPath = AppHome.BaseDirectory + "\\Web4\\widgetconfigs\\" + config + ".json";
                    if (IsUnder(AppHome.BaseDirectory + "\\Web4\\widgetconfigs\\", confPath) && File.Exists(confPath))
                    {
                        msg = File.ReadAllText(confPath);
                    }
                    else
                    {
                        throw new Exception("不存在文件：" + confPath);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the missing-file exception above, is returned as a JSON
                // fault body instead of being thrown.
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("获取配置文件信息失败：" + ex.Message), "application/json; charset=utf-8");
            }
            return WebOperationContext.Current.CreateTextResponse(msg, "application/json; charset=utf-8");
        }

        /// <summary>
        /// Resolves both paths with GetFullPath so .. segments are applied, then adds a trailing
        /// separator to the root: for root C:\cc\sol, C:\cc\solx\a.json is rejected, and
        /// C:\cc\sol\..\x.json becomes C:\cc\x.json and is rejected too. Case is ignored.
        /// </summary>
        private static bool IsUnder(string baseDir, string file)
        {
            try
            {
                string root = Path.GetFullPath(baseDir);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    root += Path.DirectorySeparatorChar;
                }
                return Path.GetFullPath(file).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // A path that GetFullPath cannot resolve counts as outside, so callers fall
                // through to their not-found handling.
                return false;
            }
        }

        #endregion
    }
}
