using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.Text;
using System.Web;
using CityServer.Lawer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityServer.OMS
{
    /// <summary>
    /// The OMS service's login operations (L_: the console's version, update and login) and the
    /// helpers that the operations of this share use: each operation hands on to 062's classes
    /// (DbOper, OMSPath, OMSVersion, OMSConfig...) and answers a BaseResult, or one with
    /// success false and the error's message when the work throws.
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// The role that lets a user of the platform log in to the OMS console.
        /// </summary>
        private const string OMSLoginRole = "运维管理登录权限";

        private static Message Run(Func<object> job)
        {
            try
            {
                return Json(job());
            }
            catch (Exception ex)
            {
                ErrorLoger.WriteLog("OMS|REST", ex.Message);
                return Json(new BaseResult { success = false, message = ex.Message });
            }
        }

        private static BaseResult Ok(string message = "")
        {
            return new BaseResult { success = true, message = message };
        }

        private static BaseResult Refuse(string message)
        {
            return new BaseResult { success = false, message = message };
        }

        /// <summary>
        /// The fields of a POST body: a JSON object, or form fields (a=1&amp;b=2); names compared
        /// without case, a field that is not there reads as null.
        /// </summary>
        private static Dictionary<string, string> Body(Stream requestStream)
        {
            string text;
            using (var reader = new StreamReader(requestStream, Encoding.UTF8))
            {
                text = reader.ReadToEnd();
            }
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            text = text.Trim();
            if (text.StartsWith("{"))
            {
                foreach (var property in JObject.Parse(text).Properties())
                {
                    fields[property.Name] = property.Value.Type == JTokenType.String || property.Value.Type == JTokenType.Null
                        ? (string)property.Value : property.Value.ToString(Formatting.None);
                }
            }
            else
            {
                var form = HttpUtility.ParseQueryString(text);
                foreach (string key in form.AllKeys.Where(k => k != null))
                {
                    fields[key] = form[key];
                }
            }
            return fields;
        }

        private static string Field(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? value : null;
        }

        private static string Cell(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) ? Convert.ToString(row[column]) : null;
        }

        /// <summary>
        /// The OMS version (OMSVersion).
        /// </summary>
        public Message L_GetOMSConfig()
        {
            return Run(() => Ok(OMSVersion.GetVersion()));
        }

        /// <summary>
        /// Whether the console of the given version must be updated: message "true" when its
        /// version is not the service's.
        /// </summary>
        public Message L_GetUpdateFlag(string _version)
        {
            return Run(() => Ok((_version != OMSVersion.GetVersion()).ToString().ToLower()));
        }

        /// <summary>
        /// Updates the installed console (the folder omsName beside the service that holds
        /// Config\version.txt) from the uploaded package (a zip): its files are written over the
        /// console's, the files it replaces are listed in RecordUpdateOMS, and the console's
        /// version becomes the target edition.
        /// </summary>
        public Message L_UpdateOMS(string sourceEdition, string targetEdition, string omsName, string packFileFullName, string packFileName)
        {
            return Run(() =>
            {
                if (string.IsNullOrEmpty(omsName) || omsName != OMSPath.OMSName)
                {
                    return Refuse("没有找到运维客户端" + omsName);
                }
                if (string.IsNullOrEmpty(packFileFullName) || !File.Exists(packFileFullName))
                {
                    return Refuse("升级包不存在：" + packFileName);
                }
                string root = OMSPath.pathOMS;
                var replaced = new List<string>();
                using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(packFileFullName))
                {
                    foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zip)
                    {
                        string target = Path.Combine(root, entry.Name.Replace('\\', '/'));
                        if (!Path.GetFullPath(target).StartsWith(Path.GetFullPath(root)))
                        {
                            continue;
                        }
                        if (entry.IsDirectory)
                        {
                            Directory.CreateDirectory(target);
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        if (File.Exists(target))
                        {
                            replaced.Add(entry.Name);
                        }
                        using (var input = zip.GetInputStream(entry))
                        using (var output = File.Create(target))
                        {
                            input.CopyTo(output);
                        }
                    }
                }
                File.WriteAllText(OMSPath.pathOMSFix + "version.txt", targetEdition ?? "");
                Directory.CreateDirectory(OMSPath.RecordUpdateOMS);
                File.WriteAllLines(OMSPath.RecordUpdateOMS + sourceEdition + "-" + targetEdition + "-" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".log",
                    new[] { packFileName }.Concat(replaced));
                OMSPath.RefreshOMSName();
                return Ok(targetEdition);
            });
        }

        /// <summary>
        /// Deletes the update records (RecordUpdateOMS) once the console has been updated.
        /// </summary>
        public Message L_DeleteUpdateOMSLog()
        {
            return Run(() =>
            {
                if (Directory.Exists(OMSPath.RecordUpdateOMS))
                {
                    Directory.Delete(OMSPath.RecordUpdateOMS, true);
                }
                return Ok();
            });
        }

        /// <summary>
        /// The console's login: the administrator of OMSConfig, or a user of the platform who holds
        /// the OMS login role; the password comes encrypted under the key keyID names.
        /// </summary>
        public Message L_GetCheckUser(string loginName, string password, string keyID)
        {
            return Run(() => CheckUser(loginName, password, keyID));
        }

        public Message L_GetCheckUserPost(Stream requestStream)
        {
            return Run(() =>
            {
                var fields = Body(requestStream);
                return CheckUser(Field(fields, "loginName"), Field(fields, "password"), Field(fields, "keyID"));
            });
        }

        private static BaseResult CheckUser(string loginName, string password, string keyID)
        {
            if (string.IsNullOrEmpty(loginName) || string.IsNullOrEmpty(password))
            {
                return Refuse("用户名或密码不能为空");
            }
            string plain = CityServer.Lawer.EncryptHelper.RSADecrypt(password, keyID);
            BasicConfig config = OMSConfig.basicConfig;
            bool valid;
            if (loginName == config.loginName)
            {
                valid = plain == config.password;
            }
            else
            {
                DbOper.CheckOMSRole();
                valid = DbOper.CheckUser(loginName, plain, OMSLoginRole) > 0;
            }
            if (!valid)
            {
                return Refuse("用户名或密码错误");
            }
            AuthorizationOper.AddAuthorizationCookie(loginName);
            return Ok(loginName);
        }

        /// <summary>
        /// Leaving the console: the authorization cookie is removed.
        /// </summary>
        public Message L_RemoveCookie(string loginName)
        {
            return Run(() =>
            {
                AuthorizationOper.RemoveCookie();
                return Ok(loginName);
            });
        }

        /// <summary>
        /// The micro-service host of the data dictionary (通用配置/微服务器地址).
        /// </summary>
        public Message L_GetOMSNameService(string _version)
        {
            return Run(() => Ok(DbOper.GetMicroServerHost() ?? ""));
        }

        /// <summary>
        /// Access by account and password, or by a token of a signed-in user; a valid account gets
        /// the authorization cookie.
        /// </summary>
        public Message L_CheckRight(string userName, string password, string token, string keyID)
        {
            return Run(() =>
            {
                if (!string.IsNullOrEmpty(token) && TokenManager.IsTokenVaild(token))
                {
                    string login = DbOper.GetLoginByToken(token).Split(',')[0];
                    AuthorizationOper.AddAuthorizationCookie(login);
                    return Ok(login);
                }
                if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
                {
                    return Refuse("用户名或密码不能为空");
                }
                if (DbOper.CheckUser(userName, CityServer.Lawer.EncryptHelper.RSADecrypt(password, keyID), "") == 0)
                {
                    return Refuse("用户名或密码错误");
                }
                AuthorizationOper.AddAuthorizationCookie(userName);
                return Ok(userName);
            });
        }
    }
}
