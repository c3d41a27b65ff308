/*
 * Declares the web routes: two ways to queue a message and one to run the sending job, all
 * answering with JSON.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.IO;

namespace CityServer.MessageService
{
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// GET form: the numbers are comma-separated and the content travels in the query string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "SendMessage?phoneNumbers={phoneNumbers}&systemName={systemName}&sender={sender}&token={token}&content={content}", ResponseFormat = WebMessageFormat.Json)]
        Message SendMessage(string phoneNumbers, string systemName, string sender, string token, string content);


        /// <summary>
        /// POST to the same path; the content comes from the request body instead of the query.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SendMessage?phoneNumbers={phoneNumbers}&systemName={systemName}&sender={sender}&token={token}", Method = "POST", ResponseFormat = WebMessageFormat.Json)]
        Message SendMessagePost(string phoneNumbers, string systemName, string sender, string token, Stream requestStream);

        [OperationContract]
        [WebGet(UriTemplate = "SendMessageJob", ResponseFormat = WebMessageFormat.Json)]
        Message SendMessageJob();

    }


}
