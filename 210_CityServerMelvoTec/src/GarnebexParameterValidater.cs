/*
 * Inspects every service operation call. BeforeCall starts a timer, builds a correlation object
 * holding the client IP, the DLL name and a comment with the request URL, the HTTP method and the
 * caller, and runs verification unless the operation is excluded. The runtime hands that object to
 * AfterCall, which stops the timer and logs the serialized return value, masking token operations.
 * The static flags and lists are shared by all calls, so the first cookie-style request changes
 * which operations skip verification for the rest of the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using Newtonsoft.Json;
 
using CityServer.LogManager;
using CityServer.Lawer;
using System.Linq;

namespace CityServer.MelvoTec
{
    /// <summary>
    /// GarnebexParameterValidater 基于 IParameterInspector 用于参数验证
    /// </summary>
    public class GarnebexParameterValidater : IParameterInspector
    {
        #region 字段
        /// <summary>
        /// 调用时需要移除cookie的方法
        /// </summary>
        public List<string> webDeleteCookie = new List<string>() { "GetConfig" };

        //返回令牌的方法，其返回值不写入日志
        private static readonly List<string> tokenOperationNames = new List<string>() {
            "GenerateToken",
            "GetToken",
            "GenerateTokenRSA",
            "GenerateTokenRSAEncrypt"
        };
        
        #endregion

        #region 操作验证白名单集合

        /// <summary>
        /// The first GetUserInfo or L_CheckRight call sets this to true, and nothing here sets it
        /// back, so every later call takes the cookie branch.
        /// </summary>
        public static bool hasCookie = false;
        /// <summary>
        /// Together with hasRemove, this flag makes the adding and the removing of
        /// initOperationNames each run at most once per process.
        /// </summary>
        public static bool hasAddInit = false;
        //是否移除了具有职权的操作集合
        public static bool hasRemove = false;
        //排除验证的方法名
        public static List<string> excludeOperationName = new List<string>() { 
            "GenerateToken", 
            "GetCode", 
            "GetToken", 
            "GetConfig", 
            "SystemConfig",
            "FetchMapSolutions",
            "GenerateRSAKey",
            "GetUserInfo",
            "GenerateTokenRSA",
            "GenerateTokenRSAEncrypt",
            "GetMenuInfo",
            "GetMenuConfig",
            "GetCaptcha",
            "UserLogin",
            "TestDB",
            "GetMobileConfig",
            "UserSmsLogin",
            "UserPwdAndSmsLogin",
            "SystemCurrentTime",
            "LoginTest",
            "L_GetUpdateFlag",
            "W4_CheckSolution",
            "L_GetOMSConfig",
            "L_GetCheckUser",
            "L_GetCheckUserPost",
            "L_CheckRight",
            "CreateQrcode",
            "CheckQrcodeStatus",
            "DoubleCheckLogin",
            "CommonProxy",
            "CommonProxyPost","GetMapInfoWMTS","WMTS","GetTileWMTS",
            "CreatePatrolPlanTask","UpdatePatrolTaskErrKeyPoints",
            "CalcOnlineTime","CheckByTrace",
            "IISGeomTransReverse","SyncSensorRealTimeData_cs","SyncStationData_cs",
            "DownImportTpl","download" ,"DownExcel","DownShp","DownDwg" ,
            "GetVerificationCode",
            "VerificationCodeCheckLogin",
            "GetAuthorityCodeForThirdParty","WgsGpsToGisXY",
            "GetDdSignature"

        };
        //排除验证的方法名(项目组的方法，如果给检测到token为空就会抛异常）
        public static List<string> excludeOperationNameProject = new List<string>() { 
            "CreateCutReportWater",
            "GetDuiJiangJiList",
            "ChangeEventByYyCode",
            "SingleLogin"
        };

        /// <summary>
        /// These set-up operations skip verification while no cookie call has been seen, and lose
        /// that exemption once one has. S_GetOracleConnString appears twice in this list.
        /// </summary>
        public static List<string> initOperationNames = new List<string>() { 
            "W4_GetSolutionList",

            "S_GetDataBaseConfig",
            "S_GetConnRecord",
            "S_GetSQLServerConnString",
            "S_GetOracleConnString",
            "S_GetConnectionTest",
            "S_EditSQLServerConnString",
            "S_DeleteConnString",
            "S_AddSQLServerConnString",
            "S_GetMongoDBConnString",
            "S_AddMongoDBConnString",
            "S_EditMongoDBConnString",
            "S_MongoDBConnectionTest",
            "D_GetMongoDBDataDictionaryList",
            "D_AddMongoDBDataDictionary",
            "D_EditMongoDBDataDictionary",
            "D_DeleteMongoDBDataDictionary",
            "D_InitMongoDBDataDictionary",
            "S_TransferFilesToMongoDB",
            "S_GetOracleConnString",
            "S_AddOracleConnString",
            "S_EditOracleConnString",
            "S_GetOracleConnectionTest"
        };

        #endregion

        #region BeforeCall 操作调用前执行验证
        /// <summary>
        /// BeforeCall 操作调用前执行验证,出错，抛异常返回前台
        /// </summary>
        public object BeforeCall(string operationName, object[] inputs)
        {
       
            // The object is created before the try, so the catch can still log the start time, IP
            // and DLL name. The stopwatch starts only after the list updates, so a failure there
            // logs zero milliseconds.
            GarnebexCorrelationState correlationState = new GarnebexCorrelationState()
            {
                stopWatch = new Stopwatch(),
                startTime = DateTime.Now,
                clientIP = Utils.GetClientIP(),
                dllName = Utils.GetOperationDllName(),
                comment = ""
            };
            try
            {
                // The flag is set before the list changes below, so the call that triggers it is
                // already handled by the cookie branch.
                if (operationName == "GetUserInfo" || operationName == "L_CheckRight")
                {//有跳转则不走Token认证流程，走cookie认证流程
                    hasCookie = true;
                }
                if (hasCookie)
                {//cookie认证流程，移除排除验证的方法
                    if (!hasRemove)
                    {
                        // Example: if an earlier call took the else branch, the set-up names were
                        // added and are removed here. If this is the very first call, Remove finds
                        // nothing and the list keeps its initial contents.
                        foreach (string name in initOperationNames)
                        {
                            excludeOperationName.Remove(name);
                        }
                        hasRemove = true;
                    }
                }
                else
                {
                    //普通认证流程，加入排除验证的方法
                    if (!hasAddInit)
                    {
                        excludeOperationName.AddRange(initOperationNames);
                        // Builds a new list without the duplicate S_GetOracleConnString, so the
                        // single Remove pass above deletes every set-up name.
                        excludeOperationName = excludeOperationName.Distinct().ToList();
                        hasAddInit = true;
                    }
                }

                //启动计时器
                correlationState.stopWatch.Start();

                string loginUserName = "";

                // For GenerateToken, the first argument is taken as the user name and stored
                // against the client IP. Every other operation reads the name stored earlier for
                // the same IP.
                if (operationName == "GenerateToken" && inputs != null && inputs.Length > 0 && inputs[0] != null)
                {
                    //获取客户端登录用户        
                    loginUserName = inputs[0].ToString();
                    //保存当前登录用户
                    if (!MemoryCache.loginUsers.ContainsKey(correlationState.clientIP))
                    {
                        // Only the first name seen for an IP is kept, so later GenerateToken calls
                        // from that IP with another name don't replace it.
                        MemoryCache.loginUsers.Add(correlationState.clientIP, loginUserName);
                    }
                }
                else
                {
                    //获取登录用户信息
                    MemoryCache.loginUsers.TryGetValue(correlationState.clientIP, out loginUserName);
                }

                // When there is no web operation context, no URL or method is recorded, and the
                // comment holds at most the caller.
                if (WebOperationContext.Current != null)
                {
                    // The URL is unescaped before logging, so %20 is written as a space.
                    correlationState.comment = correlationState.comment + "请求网址：" + Uri.UnescapeDataString(WebOperationContext.Current.IncomingRequest.UriTemplateMatch.RequestUri.OriginalString);
                    correlationState.comment = correlationState.comment + "\r\n\r\n请求方法：" + WebOperationContext.Current.IncomingRequest.Method;
                }

                if (!string.IsNullOrEmpty(loginUserName))
                {
                    correlationState.comment = correlationState.comment + "\r\n\r\n调用者：" + loginUserName;
                }

                // Clears the authorizationID cookie before any verification runs; webDeleteCookie
                // starts with GetConfig only.
                if (webDeleteCookie.Contains(operationName))
                {
                    AuthorizationOper.RemoveCookie("authorizationID");
                }
                //检验权限
                if (!excludeOperationName.Contains(operationName) && !excludeOperationNameProject.Contains(operationName))
                {
                    // Only operations in neither exclusion list reach StartVerification. An
                    // exception it throws lands in the catch below.
                    AuthorizationOper.StartVerification(operationName, correlationState.dllName);
                }  
            }
            catch (Exception e)
            {
                try
                {
                    // Logging has its own try, so a failure while logging does not replace the
                    // original exception.
                    Logger.Append(correlationState.startTime, operationName, correlationState.dllName, correlationState.stopWatch.ElapsedMilliseconds, "err", "comment:" + correlationState.comment + ";\r\n\r\nBeforeCallException:" + e.Message, correlationState.clientIP);
                }
                catch { }

                // Rethrowing stops the operation before it runs and sends the error to the caller.
                throw e;
            }
            // The runtime passes this object back to AfterCall as correlationState.
            return correlationState;
        }
        #endregion

        #region AfterCall 操作调用后执行
        /// <summary>
        /// AfterCall 操作调用后执行
        /// </summary>
        public void AfterCall(string operationName, object[] outputs, object returnValue, object correlationState)
        {
            // Recovers the object that BeforeCall returned for this same call.
            GarnebexCorrelationState state = correlationState as GarnebexCorrelationState;
            // Stopping here means the logged time runs from the timer start in BeforeCall to the
            // end of the operation, without the serialization and logging below.
            state.stopWatch.Stop();

            try
            {
                // Token-returning operations log *** instead of their value; for example,
                // GetToken's result is never written, while any other return value is serialized
                // to JSON.
                string returnText = tokenOperationNames.Contains(operationName) ? "***" : JsonConvert.SerializeObject(returnValue);
                //保存日志
                Logger.Append(state.startTime, operationName, state.dllName, state.stopWatch.ElapsedMilliseconds, "operation", "comment:" + state.comment + ";\r\n\r\nreturnValue:" + returnText, state.clientIP);
            }
            catch { }
        }
        #endregion

        #region 内部类CivCorrelationState
        /// <summary>
        /// GarnebexCorrelationState
        /// </summary>
        private class GarnebexCorrelationState
        {
            //计时器
            public System.Diagnostics.Stopwatch stopWatch;
            //开始时间
            public DateTime startTime;
            //客户端IP
            public string clientIP;
            //备注
            public string comment;
            //DLL名称
            public string dllName;
        }
        #endregion
    }
}
