/*
 * Declares the REST contract for project bags, marks, contracts and materials, binding each
 * operation to an HTTP method and a URI template. The {name} placeholders in each template are
 * filled from the query string by matching parameter name. GET operations take all of their input
 * from the query string, while POST operations take one model object from the request body. Every
 * operation also carries a CityOperationInterceptor attribute, with CREATE on DeleteProjectBagInfo
 * and InsertProjectBagMaterial and NONE on all the others. ProjectBagBaseInfoREST implements this
 * interface.
 */
using Peldavia.MapGISCitySvr.Lawer.Base;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Peldavia.MapGISCitySvr.CityServer_ProjectBagBaseInfo
{
    /// <summary>
    /// 项目库模块基础信息
    /// </summary>
    [ServiceContract(Namespace = "http://www.citysvr.example/civ")]  
    public interface IProjectBagBaseInfoREST
    {
        /// <summary>
        /// The template has no query variables, so the path ProjectList alone selects this
        /// operation. WebInvoke with Method GET behaves like WebGet here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectList")]
        [CityOperationInterceptor(InterceptionType.NONE)]
        List<RalveNia.DAL.Model.ProjectBaseInfo> GetProjectList();/*增加HttpMethod、UriTemplate
                                                              指定REST风格的请求URL格式*/

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "CreateBag/?BagName={BagName}&BagDescribe={BagDescribe}")]
        [CityOperationInterceptor(InterceptionType.NONE)]
        RalveNia.DAL.Model.Rnt CreateBag(string BagName, string BagDescribe);

        /// <summary>
        /// The body style defaults to Bare, so the whole request body is one ProjectBagBaseInfo
        /// with no wrapper element naming the parameter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",  UriTemplate = "CreateOrUpdateBag")]
        [CityOperationInterceptor(InterceptionType.NONE)]
        RalveNia.DAL.Model.Rnt CreateOrUpdateBag(RalveNia.DAL.Model.ProjectBagBaseInfo pbbi);

        /// <summary>
        /// The template is built from two string literals joined by +, which is still the constant
        /// expression an attribute argument needs. ItemID, pageIndex and pageSize are int, so their
        /// query values are converted before the method runs, and non-numeric text fails at that
        /// point. Example:
        /// ProjectBagBaseInfo/?ItemID=3&amp;ProjectBagName=a&amp;pageIndex=1&amp;pageSize=20&amp;sortFields=id&amp;direction=asc.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectBagBaseInfo/" +
                            "?ItemID={ItemID}&ProjectBagName={ProjectBagName}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.NONE)]
        RalveNia.DAL.Model.QueryProjectBagBaseInfoResult GetProjectBagList(int   ItemID, string ProjectBagName, int pageIndex, int pageSize, string sortFields, string direction);

        /// <summary>
        /// Uses the same paging and sorting variables as GetProjectBagList but has no ItemID. The
        /// query follows the path ProjectBagBaseInfoMng directly, with no slash in between.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectBagBaseInfoMng?ProjectBagName={ProjectBagName}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.NONE)]
        RalveNia.DAL.Model.QueryProjectBagInfoMngResult GetProjectBagMngList(string ProjectBagName, int pageIndex, int pageSize, string sortFields, string direction);

        /// <summary>
        /// Changes data through a GET query string. idArray travels as one value, so several ids
        /// must be packed into that single parameter. This is one of the two operations marked
        /// InterceptionType.CREATE.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteProjectBagInfo?idArray={idArray}")]
        [CityOperationInterceptor(InterceptionType.CREATE)]
        int DeleteProjectBagInfo(string idArray);


        /// <summary>
        /// ProjectBagId is a string here, while GetProjectBagList takes its ItemID as an int.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectMarkList/" +
                     "?ProjectBagId={ProjectBagId}&MarkName={MarkName}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.NONE)]
        RalveNia.DAL.Model.QueryMarkResult GetProjectMarkList(string ProjectBagId, string MarkName, int pageIndex, int pageSize, string sortFields, string direction);


        /// <summary>
        /// Takes a single ProjectMark as the bare POST body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HandleMark")]
        [CityOperationInterceptor(InterceptionType.NONE)]
        RalveNia.DAL.Model.Rnt  HandleMark(RalveNia.DAL.Model.ProjectMark pm);  

         /// <summary>
         /// QueryObject is an opaque query-string value, and this contract places no structure on
         /// it.
         /// </summary>
         [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectInBagList/" +
                        "?ProjectBagId={ProjectBagId}&QueryObject={QueryObject}")]
        [CityOperationInterceptor(InterceptionType.NONE)]
        System.Collections.Generic.List<RalveNia.DAL.Model.ProjectBaseInfo> GetProjectInBagList(string ProjectBagId, string QueryObject);  

        /// <summary>
        /// Seven query variables are bound by the names in braces, which must match the parameter
        /// names exactly, including ContractType at the end.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetContractList/" +
                    "?ProjectBagId={ProjectBagId}&ContractName={ContractName}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&ContractType={ContractType}")]
        [CityOperationInterceptor(InterceptionType.NONE)]
        RalveNia.DAL.Model.QueryContractResult GetContractList(string ProjectBagId, string ContractName, int pageIndex, int pageSize, string sortFields, string direction,string ContractType);


        /// <summary>
        /// Takes a single ContractInfo as the bare POST body and answers with an Rnt.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "HandleContract")]
        [CityOperationInterceptor(InterceptionType.NONE)]
        RalveNia.DAL.Model.Rnt HandleContract(RalveNia.DAL.Model.ContractInfo ci);


        /// <summary>
        /// Removes a contract through a GET request. Here a slash comes before the query; DelMark's
        /// template has none.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteContract/" +
                    "?ContractId={ContractId}")]
        [CityOperationInterceptor(InterceptionType.NONE)]
        RalveNia.DAL.Model.Rnt DeleteContract(string ContractId);

        /// <summary>
        /// The string concatenation yields the template DelMark?id={id}.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DelMark" +
                "?id={id}")]
        [CityOperationInterceptor(InterceptionType.NONE)]
        RalveNia.DAL.Model.Rnt DelMark(string id);

         /// <summary>
         /// The single MarkId query value selects which projects are returned.
         /// </summary>
         [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectInMarkList/" +
                "?MarkId={MarkId}")]
        [CityOperationInterceptor(InterceptionType.NONE)]
        System.Collections.Generic.List<RalveNia.DAL.Model.ProjectBaseInfo> GetProjectInMarkList(string MarkId);


        /// <summary>
        /// The single ContractId query value selects which projects are returned.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectInContractList/" +
                    "?ContractId={ContractId}")]
        [CityOperationInterceptor(InterceptionType.NONE)]
        System.Collections.Generic.List<RalveNia.DAL.Model.ProjectBaseInfo> GetProjectInContractList(string ContractId);


        /// <summary>
        /// Marked InterceptionType.CREATE, like DeleteProjectBagInfo. The material arrives as the
        /// bare POST body and the result is a plain int.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "InsertProjectBagMaterial")]
        [CityOperationInterceptor(InterceptionType.CREATE)]
        int InsertProjectBagMaterial(RalveNia.DAL.Model.ProjectBagMaterial bm);

        /// <summary>
        /// itemid is an int, so a non-numeric query value fails conversion before the call.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DeleteProjectBagMaterial/?itemid={itemid}")]
        [CityOperationInterceptor(InterceptionType.NONE)]
        int DeleteProjectBagMaterial(int itemid);

        /// <summary>
        /// The method name matches its element type. All four filters are strings taken from the
        /// query.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ProjectBagLibMaterial" +
                    "?itemID={itemID}&materialType={materialType}&materialSubType={materialSubType}&spec={spec}")]
        [CityOperationInterceptor(InterceptionType.NONE)]
        List<RalveNia.DAL.Model.ProjectBagLibMaterial> ProjectBagLibMaterial(string itemID,
            string materialType, string materialSubType,string spec);

        /// <summary>
        /// Updates material usage through a GET query with three string values.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "UpdateMaterialUsed" +
                    "?itemID={itemID}&materialID={materialID}&supplier={supplier}")]
        [CityOperationInterceptor(InterceptionType.NONE)]
        RalveNia.DAL.Model.Rnt UpdateMaterialUsed(string itemID, string materialID, string supplier);
    }

}
