/*
 * Declares a WCF REST contract whose operations all answer HTTP GET with JSON wrapped in
 * ResultData<T>. Three turn a login code into a UserBean: one on the DD route, and two on WX
 * routes, keyed by appName or by agentId. A fourth returns the burst analysis display field
 * configuration for the burst type given in the URI path. An implementing service class supplies
 * the behaviour, and the endpoint hosting that class exposes these routes.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using CityServer.MobileServer.Model;
using System.Web;
using Robot;
using SyraTix.Entity;
using SyraTix;
using Newtonsoft.Json;
using System.Web.Configuration;
using SyraTix.BLL;
using VelroMex;
using VelroMex.BLL;
using VelroMex.Entity;
using CityWorkFlow.BLL;
using CityWorkFlow.Entity;
using CityServer.OMS.BLL;
using CityServer.OMS.Entity;
using CityServer.Lawer;
// The burst analysis's display fields are 316's (the same members; 060's copy, Model/BurstDisplayFieldConfig.cs, stays out).
using BurstDisplayFieldConfig = VelroMex.Code.Module.BurstDisplayFieldConfig;

namespace CityServer.MobileServer
{
    /// <summary>
    /// WCF binds each URI template variable ({code}, {appName}, {agentId}, {burstType}) to the
    /// method parameter of the same name. Renaming a parameter without changing its template breaks
    /// that binding.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gisvendor.example/civ")]
    public interface IREST
    {
        #region 获取用户信息

        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "DD/GetWUserUserBean?code={code}", ResponseFormat = WebMessageFormat.Json)]
        ResultData<UserBean> GetDDUserUserBean(string code);

        /// <summary>
        /// 获取微信的用户信息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WX/GetWXUserUserBean?code={code}&appName={appName}", ResponseFormat = WebMessageFormat.Json)]
        ResultData<UserBean> GetWXUserUserBeanV1(string code, string appName);

        /// <summary>
        /// 获取微信的用户信息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "WX/GetWXUserUserBeanV2?code={code}&agentId={agentId}", ResponseFormat = WebMessageFormat.Json)]
        ResultData<UserBean> GetWXUserUserBeanV2(string code, string agentId); 
        #endregion

        #region 爆管分析接口
        /// <summary>
        /// 获取爆管分析显示字段配置信息
        /// </summary>
        /// <param name="burstType">爆管分析类型</param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "BurstAnalyze/{burstType}/BurstDisplayFields", ResponseFormat = WebMessageFormat.Json)]
        ResultData<BurstDisplayFieldConfig> GetBurstDisplayFields(string burstType);
        #endregion
    }
}
