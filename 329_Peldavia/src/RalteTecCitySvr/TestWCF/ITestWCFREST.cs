/*
 * Declares the service contract whose operations are exposed as HTTP GET endpoints through WebGet,
 * so scalar parameters such as start, end, names, span, taskID and sec arrive from the query
 * string. TestWCFREST implements it. Each operation also carries a CityOperationInterceptor
 * attribute that chooses an InterceptionType.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using Robot;
using Peldavia.RalteTecCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Base;
using CityServer.Lawer;

namespace Peldavia.RalteTecCitySvr.TestWCF;

/// <summary>
/// WCF服务契约
/// </summary>
[ServiceContract(Namespace = "http://www.citysvr.example/civ")]
public interface ITestWCFREST
{
    /// <summary>
    /// 测试WCF服务
    /// </summary>
    /// <returns>是否成功</returns>
    [OperationContract]
    [WebGet]
    [CityOperationInterceptor(InterceptionType.AllComponentLog)]
    string TestWCF();

          
    /// <summary>
    /// The two trace accuracy exports are the only operations marked InterceptionType.None; every
    /// other operation uses AllComponentLog.
    /// </summary>
    [OperationContract]
    [WebGet]
    [CityOperationInterceptor(InterceptionType.None)]
    string ExportTraceAccuracy(string start,string end,string names,int span);
    [OperationContract]
    [WebGet]
    [CityOperationInterceptor(InterceptionType.None)]
    string ExportTraceAccuracy2();
    [OperationContract]
    [WebGet]
    [CityOperationInterceptor(InterceptionType.AllComponentLog)]
    string CalcArriveRate(int taskID);
    [OperationContract]
    [WebGet]
    [CityOperationInterceptor(InterceptionType.AllComponentLog)]
    string CorrectTraceErr();
    [OperationContract]
    [WebGet]
    [CityOperationInterceptor(InterceptionType.AllComponentLog)]
    string CorrectPatrolPosition();
    [OperationContract]
    [WebGet]
    [CityOperationInterceptor(InterceptionType.AllComponentLog)]
    string TestTimeout(int sec);
          
    /// <summary>
    /// In the shown implementation this returns a status object whose status property is "UP".
    /// </summary>
    [OperationContract]
    [WebGet]
    [CityOperationInterceptor(InterceptionType.AllComponentLog)]
    SidecarStatus health();
    [OperationContract]
    [WebGet]
    [CityOperationInterceptor(InterceptionType.AllComponentLog)]
    ResultData<KeyValuePair<string, string>> testIP();
}
