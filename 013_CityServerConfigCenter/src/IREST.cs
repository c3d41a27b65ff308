/*
 * Declares the WCF REST contract for the configuration service. It has per-client GET and POST
 * routes that return XML config documents, and two JSON routes: one returns a client's stylesheet
 * name and one returns widget configs by name. Each POST variant uses the same path as its GET
 * counterpart, so the HTTP method decides which operation runs.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.IO;

namespace CityServer.ConfigCenter
{
    [ServiceContract(
          Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {
         /// <summary>
         /// The token arrives in the query string here, while the POST route below reads it from
         /// the form-encoded body.
         /// </summary>
         [OperationContract]
        [WebGet(UriTemplate = "{client}/ConfigData/{filename}?token={token}", ResponseFormat = WebMessageFormat.Xml)]
        Message WebGISConfigData(string client, string filename, string token);
        [OperationContract]
        [WebInvoke(UriTemplate = "{client}/ConfigData/{filename}", Method = "POST", ResponseFormat = WebMessageFormat.Xml)]
        Message WebGISConfigDataPost(string client, string filename, Stream requestStream);
        [OperationContract]
        [WebGet(UriTemplate = "{client}/ConfigXml/{filename}", ResponseFormat = WebMessageFormat.Xml)]
        Message WebGISConfigXml(string client, string filename);
        [OperationContract]
        [WebInvoke(UriTemplate = "{client}/ConfigXml/{filename}", Method = "POST", ResponseFormat = WebMessageFormat.Xml)]
        Message WebGISConfigXmlPost(string client, string filename, Stream requestStream);
          [OperationContract]
        [WebGet(UriTemplate = "{client}/FlexCss", ResponseFormat = WebMessageFormat.Json)]
        Message GetFlexCssFileName(string client);
        [OperationContract]
        [WebGet(UriTemplate = "ConfigJSON/{config}", ResponseFormat = WebMessageFormat.Json)]
        Message ConfigJSON(string config);
    }
}
