/*
 * Declares the WCF REST contract for a statistics service. Every operation is an HTTP endpoint
 * under Statistic/{userid}/..., and WCF's UriTemplate binds the userid path segment and each named
 * query variable to the method parameter of the same name. Most report queries take their filters
 * as strings plus pageIndex, pageSize, sortFields and direction, and return a Results wrapper
 * around a report model. A few return a plain string or list instead. Clients call the route
 * segment rather than the method name, so SBAZStatistic answers at GCSBAZStatistic. Every
 * operation carries the CityOperationInterceptor attribute, and only ExportStatistic asks for
 * PreAndPost.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Web;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapGisCity_PRINOTO_Statistic.Code
{
    /// <summary>
    /// Only members marked OperationContract are exposed, and each one here also has a WebInvoke
    /// attribute that fixes its HTTP verb and URI. WCF rejects a contract in which two templates
    /// for the same verb have equivalent paths. A new operation therefore needs a path segment of
    /// its own even when only its query string differs. GISRYStatistic and GISRYStatisticV1 show
    /// this: they take the same startDate and endDate under different segments.
    /// </summary>
    [ServiceContract(Namespace = "http://www.citygis.example/civ")]
    public interface IStatisticREST
    {
        /// <summary>
        /// This is the only POST operation. userid comes from the path, and because data is the one
        /// parameter not named in the UriTemplate, WCF deserializes the request body into
        /// ExportData. It is also the only operation asking for InterceptionType.PreAndPost rather
        /// than Pre, and it returns its result as a plain string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
            UriTemplate = "Statistic/{userid}/ExportStatistic")]
        [CityOperationInterceptor(InterceptionType.PreAndPost)]
        string ExportStatistic(string userid,ExportData data);


        /// <summary>
        /// userrole is read from the query string, and if the client omits it the parameter is
        /// bound as null rather than rejected. Unlike the report queries, the users come back as a
        /// bare List of MyUserData with no Results wrapper and no paging.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistic/{userid}/GetUsersByRole?userrole={userrole}")]
        [CityOperationInterceptor(InterceptionType.Pre)]
        List<MyUserData> GetUsersByRole(string userid, string userrole);


        /// <summary>
        /// Parameters bind by name, not by position. isBack is first in the query string but
        /// thirteenth in the signature, so renaming a parameter without renaming its placeholder
        /// breaks the route, while reordering the query variables is harmless. pageIndex and
        /// pageSize are int, so WCF's query string converter must parse them, and a request such as
        /// pageSize=abc fails before the method runs. Every other filter, including dates and flags
        /// like isPay, arrives as a raw string for the implementation to interpret.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistic/{userid}/TZJFStatistic?isBack={isBack}&area={area}&station={station}&noticeStartDate={noticeStartDate}&noticeEndDate={noticeEndDate}&payStartDate={payStartDate}&payEndDate={payEndDate}&projectType={projectType}&acceptNo={acceptNo}&designer={designer}&feeNo={feeNo}&isPay={isPay}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&isPrjOrDesigner={isPrjOrDesigner}")]
        [CityOperationInterceptor(InterceptionType.Pre)]
        Results<TZJFStatisticModel> TZJFStatistic(string userid,string area,string station, string noticeStartDate,string noticeEndDate,string payStartDate,string payEndDate,
            string projectType, string acceptNo, string designer, string feeNo, string isPay, string isBack, int pageIndex, int pageSize, string sortFields, string direction, string isPrjOrDesigner);


        //工程验收情况统计
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistic/{userid}/GCYSStatistic?areaID={areaID}&stationID={stationID}&builderID={builderID}&YsStartDate={YsStartDate}&YsEndDate={YsEndDate}&projectTypeID={projectTypeID}&acceptNo={acceptNo}&designerID={designerID}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Pre)]
        Results<GCYSStatisticModel> GCYSStatistic(string userid, string areaID, string stationID,string builderID, string YsStartDate, string YsEndDate,
            string projectTypeID, string acceptNo, string designerID, int pageIndex, int pageSize, string sortFields, string direction);

        //工程决算统计
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistic/{userid}/GCJSStatistic?areaID={areaID}&stationID={stationID}&JsStartDate={JsStartDate}&JsEndDate={JsEndDate}&projectTypeID={projectTypeID}&acceptNo={acceptNo}&settlementerID={settlementerID}&builder={builder}&jsdCode={jsdCode}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Pre)]
        Results<GCJSStatisticModel> GCJSStatistic(string userid, string areaID, string stationID, string JsStartDate, string JsEndDate,
            string projectTypeID, string acceptNo, string settlementerID,string builder,string jsdCode, int pageIndex, int pageSize, string sortFields, string direction);


        //工程送审收费统计
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistic/{userid}/GCSSSLStatistic?areaID={areaID}&stationID={stationID}&projectTypeID={projectTypeID}&acceptNo={acceptNo}&settlementerID={settlementerID}&builder={builder}&SlstartDate={SlstartDate}&SlendDate={SlendDate}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.Pre)]
        Results<GCSSSLStatisticModel> GCSSSLStatistic(string userid, string areaID, string stationID,
            string projectTypeID, string acceptNo, string settlementerID, string builder,string SlstartDate, string SlendDate, int pageIndex, int pageSize, string sortFields, string direction);

        //工程欠费用户统计
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistic/{userid}/GCQFYHStatistic?areaID={areaID}&stationID={stationID}&projectTypeID={projectTypeID}&acceptNo={acceptNo}&projectStatus={projectStatus}&SlstartDate={SlstartDate}&SlendDate={SlendDate}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}&workState={workState}")]

        [CityOperationInterceptor(InterceptionType.Pre)]
        Results<GCQFYHStatisticModel> GCQFYHStatistic(string userid, string areaID, string stationID,
            string projectTypeID, string acceptNo, string projectStatus,string SlstartDate, string SlendDate, int pageIndex, int pageSize, string sortFields, string direction, string workState);


        //工程材料统计
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistic/{userid}/GCCLStatistic?areaID={areaID}&stationID={stationID}&ClStartDate={ClStartDate}&ClEndDate={ClEndDate}&acceptNo={acceptNo}&builder={builder}&ClName={ClName}&ClSpec={ClSpec}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]

        [CityOperationInterceptor(InterceptionType.Pre)]
        Results<GCCLStatisticModel> GCCLStatistic(string userid, string areaID, string stationID,
            string ClStartDate, string ClEndDate, string acceptNo, string builder, string ClName, string ClSpec, int pageIndex, int pageSize, string sortFields, string direction);

        /// <summary>
        /// 工程水表明细用量统计表
        /// </summary>
        [OperationContract]
        [Description("工程水表明细用量统计表")]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistic/{userid}/GCSBStatistic?areaID={areaID}&stationID={stationID}&ClStartDate={ClStartDate}&ClEndDate={ClEndDate}&acceptNo={acceptNo}&builder={builder}&ClName={ClName}&ClSpec={ClSpec}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]

        [CityOperationInterceptor(InterceptionType.Pre)]
        Results<GCSBStatisticModel> GCSBStatistic(string userid, string areaID, string stationID,
            string ClStartDate, string ClEndDate, string acceptNo, string builder, string ClName, string ClSpec, int pageIndex, int pageSize, string sortFields, string direction);

        /// <summary>
        /// 勘察设计人员工作量统计报表
        /// </summary>
        [OperationContract]
        [Description("勘察设计人员工作量统计报表")]
        [WebInvoke(Method = "GET",
           UriTemplate = "Statistic/{userid}/KCRYStatistic?area={area}&station={station}&startDate={startDate}&endDate={endDate}")]
        [CityOperationInterceptor(InterceptionType.Pre)]
        Results<TZJFStatisticModel> KCRYStatistic(string userid,
            string area,string station, string startDate, string endDate);

        /// <summary>
        /// 水表安装报表
        /// </summary>
        [OperationContract]
        [Description("水表安装情况统计报表")]
        [WebInvoke(Method = "GET",
           UriTemplate = "Statistic/{userid}/GCSBAZStatistic?type={type}&area={area}&station={station}&startDate={startDate}&endDate={endDate}&builder={builder}")]
        [CityOperationInterceptor(InterceptionType.Pre)]
        Results<TZJFStatisticModel> SBAZStatistic(string userid, string type,
            string area, string station, string startDate, string endDate, string builder);

        /// <summary>
        /// The route and the method both spell the segment KCRYWGStatisic, so clients must request
        /// exactly that. Unlike the paged reports, it takes no pageIndex, pageSize or sort
        /// arguments. It filters by operatorName, area, station and a start and end date, and it
        /// reuses TZJFStatisticModel as its row type like the other unpaged workload reports here.
        /// </summary>
        [OperationContract]
        [Description("勘察人员完工量明细")]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistic/{userid}/KCRYWGStatisic?operatorName={operatorName}&area={area}&station={station}&startDate={startDate}&endDate={endDate}")]
        [CityOperationInterceptor(InterceptionType.Pre)]
        Results<TZJFStatisticModel> KCRYWGStatisic(string userid, string operatorName, string area , string station, string startDate, string endDate);


        //计划材料统计
        [OperationContract]
        [Description("计划材料明细")]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistic/{userid}/GCJHCLStatistic?acceptMan={acceptMan}&area={area}&station={station}&startDate={startDate}&endDate={endDate}&acceptNo={acceptNo}&builder={builder}&ClName={ClName}&ClSpec={ClSpec}&isQueryAll={isQueryAll}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]

        [CityOperationInterceptor(InterceptionType.Pre)]
        Results<GCJHCLStatisticModel> GCJHCLStatistic(string userid, string acceptMan, string area, string station,
            string startDate, string endDate, string acceptNo, string builder, string ClName, string ClSpec, string isQueryAll, int pageIndex, int pageSize, string sortFields, string direction);

        //批量更新计划材料明细,领用单号与领用日期
        [OperationContract]
        [Description("批量更新领用日期")]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistic/{userid}/BatchUpdateAcceptNo?modifytime={modifytime}&materids={materids}")]
        [CityOperationInterceptor(InterceptionType.Pre)]
        Results<int> BatchUpdateAcceptNo(string userid, string modifytime, string materids);

        //GIS中心人员工作量统计
        [OperationContract]
        [Description("GIS中心人员工作量统计")]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistic/{userid}/GISRYStatistic?startDate={startDate}&endDate={endDate}")]
        [CityOperationInterceptor(InterceptionType.Pre)]
        Results<TZJFStatisticModel> GISRYStatistic(string userid, string startDate, string endDate);

        //GIS中心人员工作量统计V1
        [OperationContract]
        [Description("GIS中心人员工作量统计")]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistic/{userid}/GISRYStatisticV1?startDate={startDate}&endDate={endDate}")]
        [CityOperationInterceptor(InterceptionType.Pre)]
        Results<TZJFStatisticModel> GISRYStatisticV1(string userid, string startDate, string endDate);

        /// <summary>
        /// WCF URL-decodes the sql query variable and binds it as a string. The result comes back
        /// as one string instead of a Results wrapper, so its shape is set by the implementation,
        /// not by this contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "Statistic/{userid}/QueryFromSql?sql={sql}")]
        [CityOperationInterceptor(InterceptionType.Pre)]
        string QueryFromSql(string userid, string sql);


        /// <summary>
        /// This takes only the userid path segment and returns a plain string. No query variables
        /// are declared, so binding ignores any query string a client appends.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "Statistic/{userid}/StatisticTest3")]
        [CityOperationInterceptor(InterceptionType.Pre)]
        string StatisticTest3(string userid);

        /// <summary>
        /// This has the same shape as StatisticTest3 under its own path segment, so the two remain
        /// distinct routes despite identical signatures. Both use InterceptionType.Pre, like the
        /// report queries.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET",
           UriTemplate = "Statistic/{userid}/StatisticTest4")]
        [CityOperationInterceptor(InterceptionType.Pre)]
        string StatisticTest4(string userid);
    }
}
