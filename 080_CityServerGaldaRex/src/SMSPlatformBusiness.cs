/*
 * Sends a templated SMS through an HTTP JSON interface and reports the result through out
 * parameters. SendMessage reads the merchant code, template code and access key from the data
 * dictionary, then builds the request. It signs the request by passing the joined fields plus the
 * key to MD5Encrypt, posts it and parses the reply. A non-zero result code becomes EX1001 with the
 * service's message.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace CityServer.GaldaRex
{
    public partial class GisManageOper
    {
        public void SendMessage(string userInfos, string content, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string url = "http://rcsapi.wo.cn:8000/umcinterface/sendtempletmsg";
            string result = "";
            string AccessKey = "";
            string cpcode = "";
            string templetid = "";
            // Keys missing from the dictionary keep their empty defaults. If a node name repeats,
            // the last value read wins.
            List<CityWorkFlow.Entity.DataDict> dataDicts = CityWorkFlow.Module.WorkFlowSupport.getDataDict("短信平台对接配置");
            foreach (var item in dataDicts)
            {
                if (item.NODENAME == "AccessKey")
                    AccessKey = item.NODEVALUE;
                if (item.NODENAME == "商户编码")
                    cpcode = item.NODEVALUE;
                if (item.NODENAME == "短信模板编码")
                    templetid = item.NODEVALUE;
            }
            //消息结构体
            System.Net.HttpWebRequest request = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
            request.ContentType = "application/json";
            request.Method = "POST";
            MessageParams reqBody = new MessageParams();
            reqBody.cpcode = cpcode;
            reqBody.msg = "";
            reqBody.mobiles = userInfos;
            reqBody.excode = "";
            reqBody.templetid = templetid;
            // msg and excode are empty, so the signed text reduces to cpcode + mobiles + templetid
            // + AccessKey. For example, values C, M, T and K sign the string CMTK.
            reqBody.sign = MD5Encrypt(reqBody.cpcode + reqBody.msg + reqBody.mobiles + reqBody.excode + reqBody.templetid + AccessKey);
            byte[] bs = Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(reqBody));
            request.ContentLength = bs.Length;
            using (System.IO.Stream reqStream = request.GetRequestStream())
            {
                reqStream.Write(bs, 0, bs.Length);
                reqStream.Close();
            }

            using (System.IO.StreamReader sr = new System.IO.StreamReader(((HttpWebResponse)request.GetResponse()).GetResponseStream(), Encoding.UTF8))
            {
                result = sr.ReadToEnd();
            }
            MessageResult messageResult = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageResult>(result);
            // resultcode is an int, so a reply that leaves it out parses as 0 and counts as
            // success. Request and parse exceptions are not caught here.
            if (messageResult.resultcode != 0)
            {
                statusCode = "EX1001";
                errMsg = messageResult.resultmsg;
                return;
            }
        }

        /// <summary>
        /// Returns the 32-character lowercase hex MD5 of the trimmed text, two digits per byte; for
        /// example, byte 0x0A becomes 0a.
        /// </summary>
        public static string MD5Encrypt(string strText)
        {
            System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // Leading and trailing whitespace is dropped before hashing. Encoding.Default uses the
            // system's default code page, so the bytes hashed for non-ASCII text depend on that
            // setting.
            byte[] result = Encoding.Default.GetBytes(strText.Trim());
            byte[] output = md5.ComputeHash(result);
            StringBuilder sb = new StringBuilder();
            foreach (byte b in output)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

    }

    /// <summary>
    /// 短信请求模型
    /// </summary>
    public class MessageParams
    {
        public string cpcode;
        public string msg;
        public string mobiles;
        public string excode;
        public string templetid;
        public string sign;//所有对前面字符串进行md5签名
    }

    public class MessageResult
    {
        /// <summary>
        /// SendMessage treats zero as success; any other value sets statusCode and errMsg.
        /// </summary>
        public int resultcode;
        public string resultmsg;
        public string taskid;
    }
}
