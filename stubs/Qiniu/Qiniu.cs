// Stand-in for the Qiniu cloud storage SDK (Qiniu.*), which no registry here serves. Only what
// 315_SyraTix's CloudSaveSpace calls: an upload token made from the access and secret keys and a
// bucket's put policy (HMAC-SHA1, as the service checks it), and a file upload that posts the
// token, key and file as a multipart form to the upload host. The appSettings key "QiniuUpHost"
// (an http URL, e.g. the HTTP stand-in on 127.0.0.1) is the upload host; the upload is sent whole,
// not in resumable blocks.
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Qiniu.Conf;
using Qiniu.IO.Resumable;
using Qiniu.RPC;

namespace Qiniu.Conf
{
    public static class Config
    {
        public static string ACCESS_KEY = "";
        public static string SECRET_KEY = "";
    }
}

namespace Qiniu.RS
{
    public class PutPolicy
    {
        private readonly string scope;
        private readonly uint expires;

        public PutPolicy(string scope, uint expires)
        {
            this.scope = scope;
            this.expires = expires;
        }

        /// <summary>access key:HMAC-SHA1 of the encoded policy:encoded policy.</summary>
        public string Token()
        {
            long deadline = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds + expires;
            string policy = "{\"scope\":\"" + scope + "\",\"deadline\":" + deadline + "}";
            string encoded = UrlSafe(Encoding.UTF8.GetBytes(policy));
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(Config.SECRET_KEY)))
            {
                return Config.ACCESS_KEY + ":" + UrlSafe(hmac.ComputeHash(Encoding.UTF8.GetBytes(encoded))) + ":" + encoded;
            }
        }

        internal static string UrlSafe(byte[] data)
        {
            return Convert.ToBase64String(data).Replace('+', '-').Replace('/', '_');
        }
    }
}

namespace Qiniu.RPC
{
    public class CallRet
    {
        public CallRet(HttpStatusCode statusCode, string response)
        {
            StatusCode = statusCode;
            Response = response;
        }

        public HttpStatusCode StatusCode { get; private set; }
        public string Response { get; private set; }
        public bool OK { get { return StatusCode == HttpStatusCode.OK; } }
    }
}

namespace Qiniu.IO
{
}

namespace Qiniu.IO.Resumable
{
    public class Settings
    {
        public Settings(int chunkSize, int tryTimes)
        {
            ChunkSize = chunkSize;
            TryTimes = tryTimes;
        }

        public int ChunkSize { get; private set; }
        public int TryTimes { get; private set; }
    }

    public class ResumablePutExtra
    {
    }

    public class ResumablePut
    {
        private readonly Settings settings;

        public ResumablePut(Settings settings, ResumablePutExtra extra)
        {
            this.settings = settings;
        }

        /// <summary>Posts the file under the key; tries again up to the settings' number of tries.</summary>
        public CallRet PutFile(string upToken, string localFile, string key)
        {
            string host = ConfigurationManager.AppSettings["QiniuUpHost"];
            if (string.IsNullOrEmpty(host))
            {
                throw new ConfigurationErrorsException("QiniuUpHost is not set");
            }
            WebException last = null;
            for (int i = 0; i < Math.Max(1, settings.TryTimes); i++)
            {
                try
                {
                    return Post(host, upToken, localFile, key);
                }
                catch (WebException ex)
                {
                    last = ex;
                    var response = ex.Response as HttpWebResponse;
                    if (response != null)
                    {
                        return new CallRet(response.StatusCode, new StreamReader(response.GetResponseStream()).ReadToEnd());
                    }
                }
            }
            throw last;
        }

        private static CallRet Post(string host, string upToken, string localFile, string key)
        {
            string boundary = "----qiniu" + Guid.NewGuid().ToString("N");
            var request = (HttpWebRequest)WebRequest.Create(host);
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            using (var body = request.GetRequestStream())
            {
                Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"token\"\r\n\r\n" + upToken + "\r\n");
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"key\"\r\n\r\n" + key + "\r\n");
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + key + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                using (var file = File.OpenRead(localFile))
                {
                    file.CopyTo(body);
                }
                write("\r\n--" + boundary + "--\r\n");
            }
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return new CallRet(response.StatusCode, reader.ReadToEnd());
            }
        }
    }
}
