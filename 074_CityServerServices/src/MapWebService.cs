/*
 * Defines plain data classes for map solutions, system settings, menu and component nodes, and
 * third-party system entries, plus two helper classes. Cryptography keeps a process-wide list of
 * RSA key container names. It exports public keys either from a configured XML key or from a
 * per-id container, converts them to DER SubjectPublicKeyInfo with BouncyCastle and wraps them in
 * PEM markers. ClearKeyContainers later deletes every listed container. TestConnectOper checks
 * health in a fixed order: it reads a system dictionary by key, then probes the k9 map services
 * and the k10 URLs that dictionary names, stopping at the first failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.Data;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityWorkFlow.Lawer;
using CityServer.LogManager;
using CityServer.MapServer;
using CityServer.Services.supportClasses;
using Newtonsoft.Json;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;

namespace CityServer.Services
{
    /// <summary>
    /// 地图方案
    /// </summary>
    public class MapSolution
    {
        public int id;
        public string title;
        public string configJSON;
        public string glUserList;
        public string mapServerName;
    }

    /// <summary>
    /// 系统配置
    /// </summary>
    public class SystemConfig
    {
        /// <summary>
        /// Both id and mapConfigID start at -1 rather than 0, so an unassigned instance never
        /// carries a zero id.
        /// </summary>
        public int id = -1;
        public string client;
        public string title;
        public string subtitle;
        public string logo;
        public string loginUI;
        public string transpage;
        public string bannerLogo;
        public string bannerType;
        public string homepage;
        public string loginMethod;
        public int mapConfigID = -1;
    }

    /// <summary>
    /// 图层树节点
    /// </summary>
    public class MenuInfo
    {
        public string id;
        public string parentId;
        public string label;
        public string icon;
        public string url;
        public string config;
        /// <summary>
        /// No constructor creates this list, so it stays null unless assigned, and code building a
        /// tree must allocate it before adding child nodes.
        /// </summary>
        public List<MenuInfo> children;
    }

    /// <summary>
    /// 登录地图组件
    /// </summary>
    public class MapComponent
    {
        public string id;
        public string label;
        public string icon;
        public string url;
        public string imageUrl;
        public string config;
        public string left;
        public string top;
        public string bottom;
        public string right;
    }

    /// <summary>
    /// 第三方系统配置
    /// </summary>
    public class SystemItem
    {
        public string name;
        public string connString;
        public string image;
        public string url;
        public string visible;
        public List<SystemItem> children;
        /// <summary>
        /// Always allocates an empty children list, so nested entries can be added right after
        /// construction. The other values are stored as given, with visible kept as a string.
        /// </summary>
        public SystemItem(string name, string connString, string image, string url, string visible)
        {
            this.name = name;
            this.connString = connString;
            this.image = image;
            this.url = url;
            this.visible = visible;
            children = new List<SystemItem>();
        }
    }

    /// <summary>
    /// RSA密钥对，并返回公钥的类
    /// 注：只有RSA密钥对的公钥可以返回，私钥不返回
    /// </summary>
    public class Cryptography
    {
        /// <summary>
        /// Shared by every caller in the process. It records each container name handed out, so
        /// later requests reuse the existing key and ClearKeyContainers knows what to delete. Names
        /// are added here and removed only by ClearKeyContainers.
        /// </summary>
        public static List<string> KeyIDs = new List<string>();

        /// <summary>
        /// 返回公钥
        /// </summary>
        /// <param name="keyID">密钥对ID</param>
        /// <returns></returns>
        public static string GetRSAPublicKey(string keyID)
        {
            // A configured XML key string in EncryptHelper.rsaStr takes priority. In that case
            // keyID is ignored and no container is created or registered.
            if (!string.IsNullOrWhiteSpace(CityServer.Lawer.EncryptHelper.rsaStr))
            {
                // Only Modulus and Exponent are read from that XML, so only the public part
                // reaches the result.
                string publicKey = RSAPublicKeyToBase64String(EncryptHelper.rsaStr);
                // The markers are joined to the base64 body with no line breaks, giving a
                // single-line string of the form "-----BEGIN PUBLIC KEY-----MIIB...-----END PUBLIC
                // KEY-----".
                string result = "-----BEGIN PUBLIC KEY-----" + publicKey + "-----END PUBLIC KEY-----";
                return result;
            }
            else if (!string.IsNullOrEmpty(keyID))
            {
                CspParameters param = new CspParameters() { KeyContainerName = keyID };
                // The first request for an id registers it and leaves Flags at the default, so the
                // provider creates the container if needed. Repeat requests set UseExistingKey, so
                // the same key pair comes back each time, and the constructor throws if the
                // container no longer exists.
                if (!KeyIDs.Contains(keyID))
                {
                    KeyIDs.Add(keyID);
                }
                else
                {
                    param.Flags = CspProviderFlags.UseExistingKey;
                }
                // Because a container name is given, disposing the provider does not remove the
                // stored key. It stays until ClearKeyContainers deletes it.
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(param))
                {
                    //导出公钥
                    string publicKey = rsa.ToXmlString(false);
                    string publicKeyBase64 = RSAPublicKeyToBase64String(publicKey);
                    string result = "-----BEGIN PUBLIC KEY-----" + publicKeyBase64 + "-----END PUBLIC KEY-----";
                    return result;
                }
            }
            else
            {
                // Returns null when neither a configured key nor an id is available.
                return null;
            }
        }

        /// <summary>
        /// 生成公钥
        /// </summary>
        /// <param name="keyID">密钥对ID</param>
        /// <returns></returns>
        public static string CreateRSAPublicKey(string keyID)
        {
            // Uses the same container logic as the keyID branch of GetRSAPublicKey, but never
            // consults EncryptHelper.rsaStr, so the answer always comes from a key container.
            if (!string.IsNullOrEmpty(keyID))
            {
                CspParameters param = new CspParameters() { KeyContainerName = keyID };
                if (!KeyIDs.Contains(keyID))
                {
                    KeyIDs.Add(keyID);
                }
                else
                {
                    param.Flags = CspProviderFlags.UseExistingKey;
                }
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(param))
                {
                    //导出公钥
                    string publicKey = rsa.ToXmlString(false);
                    string publicKeyBase64 = RSAPublicKeyToBase64String(publicKey);
                    string result = "-----BEGIN PUBLIC KEY-----" + publicKeyBase64 + "-----END PUBLIC KEY-----";
                    return result;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// RSA解密
        /// </summary>
        /// <param name="text"></param>
        /// <param name="keyID"></param>
        /// <returns></returns>
        public static string RSADecrypt(string text, string keyID)
        {
            return CityServer.Lawer.EncryptHelper.RSADecrypt(text, keyID);
        }

        /// <summary>
        /// 清除生成的密钥
        /// </summary>
        /// <returns></returns>
        public static int ClearKeyContainers()
        {
            try
            {
                // The count is taken before deletion, so the return value reports how many
                // containers were listed for clearing.
                int n = KeyIDs.Count;
                for (int i = 0; i < KeyIDs.Count; i++)
                {
                    // UseExistingKey opens the stored container instead of creating a new one. If
                    // a listed container is already gone, the constructor throws and the loop
                    // ends.
                    CspParameters param = new CspParameters() { KeyContainerName = KeyIDs[i], Flags = CspProviderFlags.UseExistingKey };
                    using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(param))
                    {
                        // Turning off persistence before Clear deletes the key container from the
                        // store rather than only releasing the handle.
                        rsa.PersistKeyInCsp = false;
                        rsa.Clear();
                    }
                }
                KeyIDs.Clear();
                return n;
            }
            catch
            {
                // On any exception the method returns -1 and KeyIDs is not cleared. Ids whose
                // containers were already deleted stay listed, so later requests for them take the
                // UseExistingKey path.
                return -1;
            }
        }

        /// <summary>
        /// Converts the .NET RSA XML key format into base64 of a DER-encoded X.509
        /// SubjectPublicKeyInfo, which is the body placed inside the PUBLIC KEY markers. A missing
        /// Modulus or Exponent element, or invalid base64, raises an exception that is passed on to
        /// the caller.
        /// </summary>
        public static string RSAPublicKeyToBase64String(string publicKeyInXML)
        {
            // 将XML格式转换为BASE64格式的公钥
            try
            {
                // 加载XML文档
                XmlDocument xmldoc = new XmlDocument();
                // With no resolver set, the parser fetches no external resources referenced by the
                // input.
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(publicKeyInXML);

                // 创建modulus BigInteger对象
                Org.BouncyCastle.Math.BigInteger modulus = new Org.BouncyCastle.Math.BigInteger(1, Convert.FromBase64String(xmldoc.DocumentElement.GetElementsByTagName("Modulus")[0].InnerText));

                // 创建exponent BigInteger对象
                Org.BouncyCastle.Math.BigInteger exponent = new Org.BouncyCastle.Math.BigInteger(1, Convert.FromBase64String(xmldoc.DocumentElement.GetElementsByTagName("Exponent")[0].InnerText));

                // 创建RSA参数对象
                RsaKeyParameters rsaKeyParameter = new RsaKeyParameters(false, modulus, exponent);

                // 创建SubjectPublicKeyInfo对象
                SubjectPublicKeyInfo subjectPublicKeyInfo = SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(rsaKeyParameter);

                // 转换为BASE64格式的公钥字节
                byte[] serializedPublicBytes = subjectPublicKeyInfo.ToAsn1Object().GetDerEncoded();

                return Convert.ToBase64String(serializedPublicBytes);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 字符串编码转为base64字符串本
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string ToBase64String(string text)
        {
            string b64;
            try
            {
                // Each char becomes one byte, so only characters up to 255 fit; for example "AB"
                // gives bytes 65 and 66 and the result "QUI=". A character above 255 makes
                // Convert.ToByte throw, and the catch returns the input unchanged. Null input also
                // lands in the catch and comes back as null.
                byte[] enc = text.ToCharArray().Select(c => Convert.ToByte(c)).ToArray();
                b64=Convert.ToBase64String(enc);
            }
            catch
            {
                b64=text;
            }
            return b64;
        }

        /// <summary>
        /// AES解密
        /// </summary>
        /// <param name="hexStr">密文</param>
        /// <param name="base64Key">密钥</param>
        /// <returns></returns>
        public static string AESDecrypt(string hexStr, string base64Key)
        {
            // Returns null when either argument is null or empty, before any key handling.
            if (string.IsNullOrEmpty(hexStr) || string.IsNullOrEmpty(base64Key)) return null;
            byte[] bytes = hexStringToBytes(hexStr);
            
            RijndaelManaged rDel = new RijndaelManaged();
            // The decoded key length sets the AES key size. A length other than 16, 24 or 32 bytes
            // makes this setter throw.
            rDel.Key = Convert.FromBase64String(base64Key);
            // ECB with PKCS7 uses no IV, and TransformFinalBlock strips the padding. A wrong key
            // or damaged data shows up as an exception from that call.
            rDel.Mode = CipherMode.ECB;
            rDel.Padding = PaddingMode.PKCS7;
            byte[] result = null;
            using (ICryptoTransform cTransform = rDel.CreateDecryptor())
            {
                result =cTransform.TransformFinalBlock(bytes, 0, bytes.Length);
            }
            // The decrypted bytes are read as UTF-8.
            string text= System.Text.Encoding.UTF8.GetString(result);
            return text;
        }

        public static byte[] hexStringToBytes(string hexStr)
        {
            // Length / 2 truncates, so a trailing odd character is ignored: "0aFF" gives {10, 255}
            // and "0aF" gives {10}. Non-hex characters make Convert.ToByte throw.
            byte[] res = new Byte[hexStr.Length / 2];
            for (int i = 0; i < hexStr.Length / 2; i++)
            {
                res[i] = Convert.ToByte(hexStr.Substring(i * 2, 2), 16);
            }
            return res;
        }
    }

    /// <summary>
    /// 测试连接相关函数
    /// </summary>
    public class TestConnectOper
    {
        /// <summary>
        /// 验证系统数据库
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        private bool IISDBOk(string key, out List<SysDataDict> dic)
        {
            try
            {
                // Returns true whenever the lookup itself succeeds, even for a null or empty
                // dictionary, which is only logged here and rejected later by Connected. Only an
                // exception yields false, with dic set to null.
                dic = BizCommon.GetSysDictionary(key);
                if (dic == null || dic.Count == 0)
                {
                    Logger.Append("系统异常", "TestConnect", 0, "tip", "监测信息未配置", "");
                }
                return true;
            }
            catch (Exception)
            {
                Logger.Append("系统异常", "TestConnect", 0, "tip", "业务数据断开连接", "");
                dic = null;
                return false;
            }
        }

        /// <summary>
        /// 验证k9服务是否可以查询且可以查询到结果
        /// </summary>
        /// <returns></returns>
        private bool K9Ok(SysDataDict dic)
        {

            try
            {
                // A missing k9mapServerNames entry or a blank value counts as healthy, so the
                // check is skipped rather than failed.
                if (dic == null || string.IsNullOrWhiteSpace(dic.NODEVALUE)) return true;
                string strWhere = "";
                string strOrderColumn = "";
                string xProperty = "";
                string yProperty = "";
                // The value is a comma-separated list of service names. Each name must pass every
                // step below, and the first failing name ends the check with false.
                string[] arry = dic.NODEVALUE.Split(',');
                for (int i = 0; i < arry.Length; i++)
                {
                    //第一步获取k9配置的服务并获取服务信息
                    MapServiceInfo msInfo = CityServer.Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetMapServiceInfoByName(arry[i]);
                    if (msInfo == null)
                    {
                        Logger.Append("系统异常", "TestConnect", 0, "tip", arry[i] + "管网服务异常", "");
                        return false;
                    }
                    //第二步获取全部的图层
                    List<LayerDetails> allLayerDetails = msInfo.GetAllLayerDetails();
                    if (allLayerDetails == null || allLayerDetails.Count == 0)
                    {
                        Logger.Append("系统异常", "TestConnect", 0, "tip", arry[i] + "管网服务图层列表异常", "");
                        return false;
                    }
                    //第三步遍历全部图层找出点图层
                    int findIndex = allLayerDetails.FindIndex(item => item.geometryType == "civGeometryPoint");
                    if (findIndex == -1)
                    {
                        Logger.Append("系统异常", "TestConnect", 0, "tip", arry[i] + "管网服务点图层查找异常", "");
                        return false;
                    }
                    LayerDetails layerDetails = allLayerDetails[findIndex];
                    //第四步根据图层查询并返回查询到的id集合
                    CityServer.Lawer.GISServerK9.QueryOperClient querryOper = new CityServer.Lawer.GISServerK9.QueryOperClient(msInfo.GetGISServerIP(),msInfo.GetGISServerPort(),CityServer.MapServer.supportClasses.ClientInfo.GetClientIP());
                    // The query runs with an empty filter, order and coordinate properties and no
                    // geometry, so it asks for every id in the layer. An empty result counts as
                    // failure, so the layer must hold at least one feature.
                    List<long> dataIDs = querryOper.QuerySortDataIDs(msInfo.mapName, layerDetails.id, xProperty, yProperty, (Geometry)null, strWhere, strOrderColumn);
                    if (dataIDs == null || dataIDs.Count == 0)
                    {
                        Logger.Append("系统异常", "TestConnect", 0, "tip", arry[i] + "管网服务图层" + layerDetails.name + "查询异常", "");
                        return false;
                    }
                }
                return true;

            }
            catch (Exception)
            {
                // Any exception from the lookup or the query also yields false, without a log
                // entry.
                return false;
            }
        }

        /// <summary>
        /// 验证k10服务是否可以访问
        /// </summary>
        /// <returns></returns>
        private bool K10Ok(SysDataDict dic)
        {

            try
            {
                if (dic == null || string.IsNullOrWhiteSpace(dic.NODEVALUE))//k10服务没数据的无需验证
                {
                    return true;
                }
                // One WebClient is reused for every URL in the comma-separated list. Each URL must
                // return a non-empty body, and the first failure stops the loop.
                using (System.Net.WebClient wc = new System.Net.WebClient())
                {
                    string[] arry = dic.NODEVALUE.Split(',');
                    for (int i = 0; i < arry.Length; i++)
                    {
                        try
                        {
                            byte[] datas = wc.DownloadData(arry[i]);
                            if (datas == null || datas.Length == 0)
                            {
                                Logger.Append("系统异常", "TestConnect", 0, "tip", "k10服务异常", "");
                                return false;
                            }

                        }
                        catch (Exception)
                        {

                            // A download error returns false at once, without the log entry
                            // written for an empty body.
                            return false;
                        }

                    }
                }

                return true;
            }
            catch (Exception)
            {

                return false;
            }
        }

        /// <summary>
        /// 判断服务是否可用
        /// </summary>
        /// <returns></returns>
        internal bool Connected(string key)
        {
            // Checks run in order and stop at the first false: key, dictionary lookup, non-empty
            // dictionary, k9 services, then k10 URLs.
            if (string.IsNullOrWhiteSpace(key))
            {
                return false;
            }
            //获取系统数据
            List<SysDataDict> dic=new List<SysDataDict>();
            if (!IISDBOk(key, out dic))
            {
                return false;
            }
            if (dic == null||dic.Count==0)
            {
                return false;
            }
            // Find returns null when no entry has that NODENAME, which K9Ok and K10Ok treat as
            // nothing to check.
            if (!K9Ok(dic.Find(item => item.NODENAME == "k9mapServerNames")))
            {
                return false;
            }
            if (!K10Ok(dic.Find(item=>item.NODENAME== "k10url")))
            {
                return false;
            }
            return true;
        }
    }
}
