/*
 * Declares a WCF REST contract that maps HTTP GET and POST URI templates onto service operations.
 * POST operations take their request body as a list of TableValue or FlowTimeItem. Values named in
 * braces in a template, such as applyNo, are bound from the query string to the parameter of the
 * same name. Every operation carries the same CityOperationInterceptor attribute with
 * Required_New.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TelnoDex;
using Robot;
using CityServer.Lawer;

namespace PelraRel_WeiXin
{
    [ServiceContract(Namespace = "http://www.cityservice.example/civ")]
    public interface IProjectManageREST_WeiXin
    {
        [OperationContract]
        [WebInvoke(Method = "GET",
                   UriTemplate = "CaseManage/test")]
        [CityOperationInterceptor(InterceptionType.Required_New)]
        string test();

        /// <summary>
        /// The whole TableValue list is the request body; the returned WXRet carries an errMsg and
        /// an applyNo.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
                   UriTemplate = "WatermeterPojApply")]
        [CityOperationInterceptor(InterceptionType.Required_New)]
        WXRet WatermeterPojApply(List<TableValue> values);

        [OperationContract]
        [WebInvoke(Method = "POST",
                   UriTemplate = "TwoSuppliesWork_BH")]
        [CityOperationInterceptor(InterceptionType.Required_New)]
        WXRet TwoSuppliesWork_BH(List<TableValue> values);

        /// <summary>
        /// applyNo comes from the query string and values from the body, so a caller supplies both
        /// in one POST.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
                   UriTemplate = "WatermeterPojPlug?applyNo={applyNo}")]
        [CityOperationInterceptor(InterceptionType.Required_New)]
        string WatermeterPojPlug(string applyNo, List<TableValue> values);

        [OperationContract]
        [WebInvoke(Method = "POST",
                   UriTemplate = "AddWatermeterInfo?applyNo={applyNo}")]
        [CityOperationInterceptor(InterceptionType.Required_New)]
        string AddWatermeterInfo(string applyNo, List<TableValue> values);

        /// <summary>
        /// GET has no body, so applyNo from the query string is the only input; the answer is a
        /// PojStatus.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
                   UriTemplate = "GetPojStatus?applyNo={applyNo}")]
        [CityOperationInterceptor(InterceptionType.Required_New)]
        PojStatus GetPojStatus(string applyNo);

        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "ImgFetch")]
        [CityOperationInterceptor(InterceptionType.Required_New)]
        string ImgFetch();
  
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "ImgFetchTest")]
        [CityOperationInterceptor(InterceptionType.Required_New)]
        string ImgFetchTest();

        /// <summary>
        /// The body is a list of FlowTimeItem, each pairing a caseNo with a timestrs string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
           UriTemplate = "FlowTimeUpdate")]
        [CityOperationInterceptor(InterceptionType.Required_New)]
        Status FlowTimeUpdate(List<FlowTimeItem> items);

        /// <summary>
        /// casenos arrives as one query-string value, not as a list.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "CaseFormTimeUpdate?casenos={casenos}")]
        [CityOperationInterceptor(InterceptionType.Required_New)]
        Status CaseFormTimeUpdate(string casenos);
    }
}
