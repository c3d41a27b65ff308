/*
 * Declares a WCF service contract with four operations, each reachable as an HTTP POST at the
 * relative path given in its UriTemplate and each marked with CityOperationInterceptor using
 * InterceptionType.Log. Every operation returns a FuncBackInfo. The three project operations also
 * take an operation time, and SearchPlace hands its matches back through an out parameter.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using RalveNia.DAL.PRINOTO_Model.SH3H;
using MapLocation;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace CyleRo
{
    /// <summary>
    /// With WebMessageBodyStyle.Wrapped, each parameter travels as a named member of the request
    /// wrapper, so parameter names such as listCustRelnfo or OperTime are the names clients must
    /// send, and renaming one changes the wire format. SearchPlace's out placeList is returned
    /// inside the wrapped response next to the FuncBackInfo result.
    /// </summary>
    [ServiceContract]
    public interface IGLHotLineFor3HSOAP
    { 

        #region LORROVEXWebService

        /// <summary>
        /// 限时受理
        /// </summary>
        /// <param name="acceptedInfo"></param>
        /// <param name="listMaterialInfo"></param>
        /// <param name="OperTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AcceptProject", BodyStyle = WebMessageBodyStyle.Wrapped)]
        [CityOperationInterceptor(InterceptionType.Log)]
        FuncBackInfo AcceptProject(AcceptedInfo acceptedInfo ,List<MaterialInfo> listMaterialInfo,DateTime OperTime);

        /// <summary>
        /// 费用支付
        /// </summary>
        /// <param name="AcceptNo"></param>
        /// <param name="Operator"></param>
        /// <param name="listPayIndex"></param>
        /// <param name="Remark"></param>
        /// <param name="OperTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PayCost", BodyStyle = WebMessageBodyStyle.Wrapped)]
        [CityOperationInterceptor(InterceptionType.Log)]
        FuncBackInfo PayCost(string AcceptNo, string Operator, List<int> listPayIndex, string Remark, DateTime OperTime);

        /// <summary>
        /// 限时许可
        /// </summary>
        /// <param name="ApplyNo"></param>
        /// <param name="listCustRelnfo"></param>
        /// <param name="OperTime"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "AllowBuilding", BodyStyle = WebMessageBodyStyle.Wrapped)]
        [CityOperationInterceptor(InterceptionType.Log)]
        FuncBackInfo AllowBuilding(string ApplyNo, List<CustRelationInfo> listCustRelnfo, DateTime OperTime);


        #endregion

        #region 城市地理信息服务

        /// <summary>
        /// 地址定位服务
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SearchPlace", BodyStyle = WebMessageBodyStyle.Wrapped)]
        [CityOperationInterceptor(InterceptionType.Log)]
        FuncBackInfo SearchPlace(string address, out PlaceInfoList placeList);

        #endregion
    }
}
