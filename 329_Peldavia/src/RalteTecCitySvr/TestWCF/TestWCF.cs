/*
 * Implements the test contract. TestWCFREST forwards trace operations to MobileTrace, runs
 * maintenance SQL through DatabaseHelper, and answers health and client-address probes. Its base,
 * TestWCFService, supplies path helpers and also acts as an IServiceBehavior: when the host
 * applies that behavior, ApplyDispatchBehavior attaches a FaultErrorHandler to every channel
 * dispatcher. The service is configured with ConcurrencyMode.Multiple, so calls may run on several
 * threads at once, and the shown members keep no instance state between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Threading;
using Robot;
using Peldavia.RalteTecCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.TestWCF;
using CityServer.Lawer;

namespace Peldavia.RalteTecCitySvr.TestWCF;

/// <summary>
/// 实现服务契约
/// </summary>
[ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
[AspNetCompatibilityRequirements(RequirementsMode =
    AspNetCompatibilityRequirementsMode.Allowed)]
public class TestWCFREST : TestWCFService, ITestWCFREST
{
    #region 接口实现
    /// <summary>
    /// 测试WCF服务
    /// </summary>
    /// <returns>是否成功</returns>
    public string TestWCF()
    {
        return _TestWCF();
    }

          
    public string ExportTraceAccuracy(string start, string end, string names, int span)
    {
        return MobileTrace.ExportTraceAccuracy(start, end, names, span);
    }
    public string ExportTraceAccuracy2()
    {
        return MobileTrace.ExportTraceAccuracy2();
    }
    public string CalcArriveRate(int taskID)
    {
        return MobileTrace.CalcArriveRate(taskID);
    }
    public string CorrectTraceErr()
    {
        return MobileTrace.CorrectTraceErrByCalc();
    }

    /// <summary>
    /// Collapses duplicate rows in patrolpositon so each patrolerid keeps only its newest position.
    /// For every id with more than one row, the latest row by patroltime is read, all rows for that
    /// id are deleted, and that latest row is inserted again from its second and third columns.
    /// This assumes the table has exactly those three columns in that order. Single quotes are
    /// doubled so the values fit inside SQL string literals.
    /// </summary>
    public string CorrectPatrolPosition()
    { 
        DataTable dtFind = DatabaseHelper.Instance.ExecuteDataTable("select * from\r\n(\r\nselect count(*) c,patrolerid from patrolpositon group by patrolerid\r\n) t where c>1");
        foreach(DataRow row in dtFind.Rows)
        { 
            string id=Convert.ToString(row["patrolerid"]);
            DataRow rowLast = DatabaseHelper.Instance.ExecuteDataTable("select top 1 * from patrolpositon where patrolerid =" + id + " order by patroltime desc").Rows[0];
            DatabaseHelper.Instance.ExecuteNonQuery("delete from patrolpositon where patrolerid =" + id);
            DatabaseHelper.Instance.ExecuteNonQuery("insert into patrolpositon values(" + id+",'"+Convert.ToString(rowLast[1]).Replace("'", "''") + "','" + Convert.ToString(rowLast[2]).Replace("'", "''") + "')");
        }
        return "ok";
    }
    public string TestTimeout(int sec)
    {
        // Blocks the request thread for about one second per loop pass. A sec of zero or less
        // returns at once, and the reported start and end values are time of day only.
        string start=DateTime.Now.ToString("HH:mm:ss");
        for (int i = 0; i < sec; i++)
        { 
            System.Threading.Thread.Sleep(1000);
        }
        string end=DateTime.Now.ToString("HH:mm:ss");
        return string.Concat("人为休眠了" ,  sec  , "秒,开启：" ,  start  , "，结束："  , end); 
    }
    public SidecarStatus health()
    {
        return new SidecarStatus();
    }
    public ResultData<KeyValuePair<string,string>> testIP()
    {
        // The transport-level peer address is the default answer. The cast result is used
        // directly, so the RemoteEndpointMessageProperty must be present.
        string remoteIP = (OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty).Address;
        
        WebHeaderCollection headers = WebOperationContext.Current.IncomingRequest.Headers;
        ResultData<KeyValuePair<string, string>> rlst = new ResultData<KeyValuePair<string, string>>();
        // Every request header is echoed both into DataList and to the console, so the response
        // shows what a proxy forwarded.
        foreach (var headerKey in headers.AllKeys)
        { 
            var entry = new KeyValuePair<string,string>(headerKey, headers[headerKey]);
            Console.WriteLine(entry.ToString());
            rlst.DataList.Add(entry);
        }
        string headerIP = headers["X-Forwarded-For"];
        if (!string.IsNullOrEmpty(headerIP) && headerIP != "0:0:0:0:0:0:0:1")
        { 
            remoteIP=headerIP;
        }
        rlst.ResultCode = 200;
        rlst.ResultMessage = remoteIP;
        return rlst;
    }
    #endregion
}
/// <summary>
/// 以Sidecar Container方式部署的服务状态类
/// </summary>
public class SidecarStatus
{
    /// <summary>
    /// The parameterless constructor reports UP, and this is the status that health returns.
    /// </summary>
    public SidecarStatus() : this(true) { }
    public SidecarStatus(bool isUP) { this.status = isUP ? "UP" : "DOWN"; }
    public string status { get; set; }
}
/// <summary>
/// TestWCF服务实现类（TestWCF.dll）
/// </summary>
public class TestWCFService : IServiceLawer, IDisposable, IServiceBehavior
{
    #region 成员
    /// <summary>
    /// 得到dll文件的完整名称（包括完整路径）
    /// </summary>
    /// <returns>dll文件的完整名称</returns>
    public string GetDllFullName()
    {
        string dllPath = Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");
        return dllPath;
    }
    /// <summary>
    /// 得到dll所在的服务文件夹
    /// </summary>
    /// <returns>dll所在的服务文件夹</returns>
    public string GetServiceDic()
    {
        string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());//不带扩展名的Dll名
        // ServicesPath is joined without a separator, so it must already end with one. For
        // example, a ServicesPath ending in \Services\ combined with TestWCF.dll gives
        // ...\Services\TestWCF.
        string serviceDic = EnvironmentTool.ServicesPath + dllName;
        return serviceDic;
    }
    /// <summary>
    /// 得到Assembly.xml的全路径（格式：...\Assembly\Dll名\Assembly.xml）
    /// </summary>
    public string GetAssemblyFilePath()
    {
        string strConfDic = EnvironmentTool.ConfCenterCityInterface + @"\Assembly\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\Assembly.xml";
        return strConfDic;
    }
    /// <summary>
    /// 得到Conf目录（格式：...\Conf\Dll名\）
    /// </summary>
    public string GetConfigDic()
    {
        string strConfDic = EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\";
        return strConfDic;
    }
    #endregion

    #region 接口实现
    /// <summary>
    /// 测试WCF服务
    /// </summary>
    /// <returns>是否成功</returns>
    public string _TestWCF()
    {
        return "True";
    }

    /// <summary>
    /// 添加绑定参数
    /// </summary>
    public void AddBindingParameters(ServiceDescription serviceDescription,
        ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints,
        BindingParameterCollection bindingParameters)
    {
        
    }

    /// <summary>
    /// 应用分配行为
    /// </summary>
    public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
    {
        // One error handler instance is shared by all dispatchers. Each ChannelDispatcherBase is
        // cast to ChannelDispatcher, which throws if the host holds another kind.
        IErrorHandler errorHandler = new FaultErrorHandler();

        foreach (ChannelDispatcherBase dispatcherBase in serviceHostBase.ChannelDispatchers)
        {
            ChannelDispatcher dispatcher = (ChannelDispatcher)dispatcherBase;
            dispatcher.ErrorHandlers.Add(errorHandler);
        }
    }

    /// <summary>
    /// 验证
    /// </summary>
    public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
    {

    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public void Dispose()
    {

    }
    #endregion
}
/// <summary>
/// 定义TestWCF工厂接口
/// </summary>
public interface ITestWCFFactory : IServiceFactory, ICloneable
{
    /// <summary>
    /// 测试TestWCF是否开启
    /// </summary>
    /// <returns>是否开启</returns>
    string TestWCF();
}
