/*
 * Declares a WCF REST service contract whose operations are reached over HTTP and answer in JSON.
 * Each UriTemplate maps path segments and query-string values onto the method parameters of the
 * same name. Message sending is offered twice on one route: the GET form takes every value from
 * the query string, and the POST form takes the request body as a raw stream.
 */
using System;
using System.IO;

using System.Data.SqlClient;
using Newtonsoft.Json;

using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Channels;

using Peldavia.Common;
using Peldavia.Security;
using Peldavia.Security.Core;
using Peldavia.Diagnostics;
using Peldavia.Server;
using Peldavia.Server.ClusterService;
using Peldavia.Server.Geodatabase;
using Peldavia.Server.GMClient;
using Peldavia.Server.MapService;
using Peldavia.Server.MapService.DataSource;
using Peldavia.Server.MapService.Resources;
using Peldavia.Server.ParamCovert;

using Robot;
using CityServer.LogManager;
using CityWorkFlow;
using CityServer.Lawer;
using Peldavia.CaseManage.Entity;
using Peldavia.CaseManage.Service;
using Peldavia.MapGISCitySvr.Service;

namespace CityServer.SelvoVik
{
    //POST  --> add new
    //PUT   --> update / replace
    //GET   --> read or list
    //DELETE--> delete
    [ServiceContract(Namespace = "http://www.acme.example/civ")]
    public interface IREST
    {
        #region CaseManageApp

        /// <summary>
        /// Answers GET on CaseManage/test and returns a plain string serialized as JSON.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CaseManage/test", ResponseFormat = WebMessageFormat.Json)]
        string test();

        #region 第三方用户数据同步
        /// <summary>
        /// 同步第三方系统用人数据
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ThirdParty/SyncUserData", ResponseFormat = WebMessageFormat.Json)]
        Status SyncUserData();
        #endregion

        /// <summary>
        /// The mapServerName and layerId values come from the path. The other six come from the
        /// query string, so each arrives as a URL-decoded string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "{mapServerName}/{layerId}/SendMessageByAuxData?phones={phones}&objectIds={objectIds}&relationshipTableName={relationshipTableName}&userNo={userNo}&sender={sender}&content={content}",ResponseFormat = WebMessageFormat.Json)]
        Message SendMessageByAuxData(string mapServerName, string layerId, string phones, string objectIds, string relationshipTableName, string userNo, string sender, string content);

        /// <summary>
        /// Shares its path with the GET form above, and WCF picks between them by HTTP method.
        /// Because the body comes in as an unparsed Stream, the implementation must read and
        /// deserialize it itself.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "{mapServerName}/{layerId}/SendMessageByAuxData", ResponseFormat = WebMessageFormat.Json)]
        Message SendMessageByAuxDataPost(string mapServerName, string layerId, Stream requestStream);


        /// <summary>
        /// Mapped at the service root, outside the CaseManage and ThirdParty prefixes, so its URL
        /// is just SyncKeFuDataToGis.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "SyncKeFuDataToGis", ResponseFormat = WebMessageFormat.Json)]
        string SyncKeFuDataToGis();



        #endregion
    }
}
