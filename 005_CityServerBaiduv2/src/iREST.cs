/*
 * Declares the HTTP routes of a WCF web service. Each operation returns a raw Message and names
 * JSON as its response format. Most features come in pairs: a GET route that binds query-string
 * values to parameters, and a POST route on the same path that takes the request body as an
 * unparsed Stream. Two POST operations instead have WCF deserialize a typed body.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.IO;
using System.Collections.Generic;
using System.ServiceModel.Activation;
using System;
using static CityServer.Baidu.v2.REST;
using CityServer.Baidu.v2.supportClasses;

namespace CityServer.Baidu.v2
{
    [ServiceContract(Namespace = "http://www.geoplatform.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// Each query variable in the template is bound to the parameter with the same name, so
        /// renaming one side without the other breaks the binding.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "Geocoder?address={address}", ResponseFormat = WebMessageFormat.Json)]
        Message Geocoder(String address);

        /// <summary>
        /// A Stream is the only parameter, so WCF passes the request body through unparsed and the
        /// implementation must read and decode it itself.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "Geocoder", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GeocoderPost(Stream requestStream);

        [OperationContract]
        [WebGet(UriTemplate = "GeocoderReverse?location={location}", ResponseFormat = WebMessageFormat.Json)]
        Message GeocoderReverse(String location);

        [OperationContract]
        [WebInvoke(UriTemplate = "GeocoderReverse", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message GeocoderReversePost(Stream requestStream);

        /// <summary>
        /// All four values are strings, so page_size and page_num get no numeric check when the
        /// request is bound.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "PlaceSearch?query={query}&page_size={page_size}&page_num={page_num}&client={client}", ResponseFormat = WebMessageFormat.Json)]
        Message PlaceSearch(String query, String page_size, String page_num, String client);

        [OperationContract]
        [WebInvoke(UriTemplate = "PlaceSearch", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message PlaceSearchPost(Stream requestStream);

        [OperationContract]
        [WebGet(UriTemplate = "CoordsConv?coords={coords}&from={from}&to={to}", ResponseFormat = WebMessageFormat.Json)]
        Message CoordsConv(String coords, String from, String to);

        [OperationContract]
        [WebInvoke(UriTemplate = "CoordsConv", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message CoordsConvPost(Stream requestStream);

        [OperationContract]
        [WebGet(UriTemplate = "BdAPI", ResponseFormat = WebMessageFormat.Json)]
        Message BaiduAPI();

        [OperationContract]
        [WebGet(UriTemplate = "BdJSRedirect", ResponseFormat = WebMessageFormat.Json)]
        Message BaiduJSRedirect();

        [OperationContract]
        [WebGet(UriTemplate = "BdJSRedirect2", ResponseFormat = WebMessageFormat.Json)]
        Message BaiduJSRedirect2();

        /// <summary>
        /// Here lon and lat are double, so WCF converts them from the query string, and a
        /// non-numeric value fails the request before the method runs.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "BdLL2Pipenet?lon={lon}&lat={lat}", ResponseFormat = WebMessageFormat.Json)]
        Message BaiduLL2Pipenet(double lon, double lat);

        [OperationContract]
        [WebGet(UriTemplate = "Pipenet2BdLL?x={x}&y={y}", ResponseFormat = WebMessageFormat.Json)]
        Message Pipenet2BaiduLL(double x, double y);

        [OperationContract]
        [WebGet(UriTemplate = "BdPanorama.html?swfobject={swfobject}", ResponseFormat = WebMessageFormat.Json)]
        Message BaiduPanorama(String swfobject);

        /// <summary>
        /// Without a UriTemplate, the path defaults to the operation name, BatchGeocoder, and there
        /// are no parameters.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message BatchGeocoder();

        /// <summary>
        /// WCF deserializes the body into a VoicePostModel, unlike the Stream-based POST routes
        /// above.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SpeechRecognition", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message SpeechRecognition(VoicePostModel requestStream);

        /// <summary>
        /// client comes from the query string, and results is the deserialized body, a list of the
        /// place-search result type.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "BaiduDataConvert?client={client}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message BaiduDataConvert(String client, List<CityServer.Baidu.v2.supportClasses.SearchPlaceResult> results);

        /// <summary>
        /// With no UriTemplate, the path is GetBaiduPlaceConfig and client is read from a
        /// query-string parameter of the same name.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json)]
        Message GetBaiduPlaceConfig(string client);
    }
}
