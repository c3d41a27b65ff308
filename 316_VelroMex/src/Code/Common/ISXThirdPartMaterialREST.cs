/*
 * Declares the internal WCF web contract for material requisition: a paged, sorted history query,
 * the material lines for one record, and a save operation. All three are GET requests whose
 * arguments come from the query string.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using Robot;
using CityServer.Lawer;
using VelroMex.Code.Entity.FlowCase;
using VelroMex.Code.Entity.FeedBack;
using VelroMex.Code.Entity;
using System.ComponentModel;
using VelroMex.Code.Entity.MyPlan;
using VelroMex.Code.Module;
using System;
using VelroMex.Code.Entity.Matrial;
using VelroMex.Code.Entity.DbSource;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace VelroMex.Code.Common
{
    [ServiceContract(Namespace = "http://www.gisvendor.example/mobilebusiness")]
    interface ISXThirdPartMaterialREST
    {
        /// <summary>
        /// The date range is passed as strings, so the implementation sets the accepted format. The
        /// page, pageSize, orderField and direction arguments carry the paging and sort choices.
        /// </summary>
        [OperationContract()]
        [Description("获取领料列表")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultData<MaterialHistory> getMaterailHistory(string caseNo, string userName, string dateFrom, string dateTo, int page, int pageSize, String orderField, string direction);

        [OperationContract()]
        [Description("获取领料物料列表")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultData<MaterialInfo> getMaterailInfos(string cgeneralhid);

        /// <summary>
        /// The save is also exposed as GET, so every argument, including vbillcodes and
        /// unbindCodes, travels in the URL query string.
        /// </summary>
        [OperationContract()]
        [Description("保存")]
        [WebGet()]
        [CityOperationInterceptor(InterceptionType.RecordWebUser | InterceptionType.RecordWebUserOperation)]
        ResultData<int> SXSavaTableDataData(string caseNo,string eventCode,string eventTableName,string vbillcodes,string unbindCodes);

    }
}
