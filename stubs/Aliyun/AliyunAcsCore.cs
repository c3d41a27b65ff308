// Stand-in for Alibaba Cloud's core SDK (aliyun-net-sdk-core), which no registry here serves.
// Only what 002_CityServerAlSMSService calls: a client that sends a CommonRequest as an HTTP
// request to the product's endpoint and hands back the reply. The appSettings key
// "AliyunAcsEndpoint" (an http URL, e.g. the SMS stand-in on 127.0.0.1) replaces the
// https://<Domain>/ the request names. Requests are not signed.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Aliyun.Acs.Core.Exceptions;
using Aliyun.Acs.Core.Http;
using Aliyun.Acs.Core.Profile;

namespace Aliyun.Acs.Core.Profile
{
    public interface IClientProfile
    {
        string RegionId { get; }
        string AccessKeyId { get; }
        string AccessKeySecret { get; }
    }

    public class DefaultProfile : IClientProfile
    {
        public string RegionId { get; private set; }
        public string AccessKeyId { get; private set; }
        public string AccessKeySecret { get; private set; }

        public static DefaultProfile GetProfile(string regionId, string accessKeyId, string secret)
        {
            return new DefaultProfile { RegionId = regionId, AccessKeyId = accessKeyId, AccessKeySecret = secret };
        }
    }
}

namespace Aliyun.Acs.Core.Http
{
    public enum MethodType
    {
        GET,
        POST
    }

    public class HttpResponse
    {
        public int Status { get; set; }
        public byte[] Content { get; set; }
    }
}

namespace Aliyun.Acs.Core.Exceptions
{
    public class ClientException : Exception
    {
        public ClientException(string errorCode, string errorMessage) : base(errorCode + " : " + errorMessage)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; private set; }
    }

    public class ServerException : ClientException
    {
        public ServerException(string errorCode, string errorMessage) : base(errorCode, errorMessage)
        {
        }
    }
}

namespace Aliyun.Acs.Core
{
    public class CommonRequest
    {
        private readonly List<KeyValuePair<string, string>> queryParameters = new List<KeyValuePair<string, string>>();

        public MethodType Method { get; set; }
        public string Domain { get; set; }
        public string Version { get; set; }
        public string Action { get; set; }

        public void AddQueryParameters(string name, string value)
        {
            queryParameters.Add(new KeyValuePair<string, string>(name, value));
        }

        internal IEnumerable<KeyValuePair<string, string>> QueryParameters
        {
            get { return queryParameters; }
        }
    }

    public class CommonResponse
    {
        public HttpResponse HttpResponse { get; set; }
        public string Data { get; set; }
    }

    public class DefaultAcsClient
    {
        private readonly IClientProfile profile;

        public DefaultAcsClient(IClientProfile profile)
        {
            this.profile = profile;
        }

        /// <summary>
        /// Sends Action, Version, AccessKeyId, RegionId and the request's own parameters as the
        /// query string. A reply of 4xx throws ClientException, 5xx ServerException, with the
        /// reply's Code and Message; no reply at all throws ClientException.
        /// </summary>
        public CommonResponse GetCommonResponse(CommonRequest request)
        {
            // Only AccessKeyId travels with the request, and AccessKeySecret is never read. The
            // SDK's client uses the secret to add Signature, SignatureMethod, SignatureVersion,
            // SignatureNonce and Timestamp to each RPC call, and none of these are added here.
            var parameters = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("Action", request.Action),
                new KeyValuePair<string, string>("Version", request.Version),
                new KeyValuePair<string, string>("Format", "JSON"),
                new KeyValuePair<string, string>("AccessKeyId", profile.AccessKeyId),
                new KeyValuePair<string, string>("RegionId", profile.RegionId)
            };
            parameters.AddRange(request.QueryParameters);
            string query = string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));

            string endpoint = ConfigurationManager.AppSettings["AliyunAcsEndpoint"];
            if (string.IsNullOrEmpty(endpoint))
            {
                endpoint = "https://" + request.Domain + "/";
            }
            var http = (HttpWebRequest)WebRequest.Create(endpoint + (endpoint.Contains("?") ? "&" : "?") + query);
            http.Method = request.Method.ToString();
            http.Timeout = 10000;
            if (request.Method == MethodType.POST)
            {
                http.ContentLength = 0;
            }
            try
            {
                using (var reply = (HttpWebResponse)http.GetResponse())
                {
                    return ToResponse(reply);
                }
            }
            catch (WebException ex)
            {
                var reply = ex.Response as HttpWebResponse;
                if (reply == null)
                {
                    throw new ClientException("SDK.ServerUnreachable", ex.Message);
                }
                using (reply)
                {
                    CommonResponse response = ToResponse(reply);
                    var body = Newtonsoft.Json.Linq.JObject.Parse(response.Data);
                    string code = (string)body["Code"] ?? reply.StatusCode.ToString();
                    string message = (string)body["Message"] ?? "";
                    if ((int)reply.StatusCode >= 500)
                    {
                        throw new ServerException(code, message);
                    }
                    throw new ClientException(code, message);
                }
            }
        }

        private static CommonResponse ToResponse(HttpWebResponse reply)
        {
            using (var content = new MemoryStream())
            {
                reply.GetResponseStream().CopyTo(content);
                byte[] bytes = content.ToArray();
                return new CommonResponse
                {
                    HttpResponse = new HttpResponse { Status = (int)reply.StatusCode, Content = bytes },
                    Data = Encoding.UTF8.GetString(bytes)
                };
            }
        }
    }
}
