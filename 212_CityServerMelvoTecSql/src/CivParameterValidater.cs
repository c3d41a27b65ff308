/*
 * Screens operation arguments before each WCF call. Every string argument is lowercased and tested
 * against a SQL keyword pattern through DBTool.ProcessSqlStr, then against a list of script
 * fragments, and any hit throws, which stops the call. BeforeCall hands a per-call state object to
 * AfterCall.
 */
namespace CityServer.MelvoTecSql
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.ServiceModel.Dispatcher;
    using CityServer.LogManager;
    using CityServer.Lawer;

    public class CivParameterValidater : IParameterInspector
    {
        public object BeforeCall(string operationName, object[] inputs)
        {
            // WCF passes this object back to AfterCall as correlationState for the same call.
            var cs = new CivCorrelationState {
               stopWatch = new Stopwatch(),
               startTime = DateTime.Now,
               clientIP = Utils.GetClientIP(),
               dllName = Utils.GetOperationDllName(),
               comment = ""
            };
            try {
                // The SQL check runs first, so its semicolon rewriting happens before the script
                // scan.
                CheckSql(inputs);
                CheckXSS(inputs);
                return cs;
            }
            catch (Exception e)
            {
                // Only the message is carried over, so the original exception type and stack trace
                // are not kept.
                throw new Exception(e.Message);
            }
            
        }

        public void CheckSql( object[] inputs) {
            string sqlRegex = @"(?:')|(?:--)|(?:(/\*))|(\b(select|update|and|or|delete|insert|trancate|into|exec|into|drop|execute|ascii|left|load_file|union|sleep|substring)\b)";
            if (inputs != null && inputs.Length > 0)
            {
                for (int i = 0; i < inputs.Length; i++)
                {
                    if (inputs[i] != null)
                    {
                        // Only arguments whose runtime type name is String are checked; numbers
                        // and other objects pass through untouched.
                        if(inputs[i].GetType().Name.ToLower() == "string")
                        {
                            var str = inputs[i].ToString().ToLower();
                            if(!DBTool.ProcessSqlStr(str, sqlRegex))
                            {
                                throw new Exception(str + "：参数中存在非法字符，请修改！" );
                            }
                            // Semicolons pass the check and are replaced in the inputs array with
                            // the full-width "；", so "a;b" becomes "a；b".
                            if (inputs[i].ToString().Contains(";")) {
								inputs[i] = inputs[i].ToString().Replace(";","；");
							}
                        }
                    }
                }
            }
        }

        public void CheckXSS(object[] inputs) {
            // Fragments are matched as lowercase substrings anywhere, so "link" also rejects
            // "unlinked" and "iframe" needs no angle bracket.
            var otherchar = new List<string>() { "<style>","<script","javascript:","onload=","onerror(","eval(","alert(","prompt(","iframe","link" };
            if (inputs != null && inputs.Length > 0) {
                for (int i = 0; i < inputs.Length; i++) {
                    if (inputs[i] != null) {
                        if (inputs[i].GetType().Name.ToLower() == "string") {                            
                             for(int j=0;j< otherchar.Count;j++)
                             {
                                var otherchar1 = otherchar[j];
                                if(inputs[i].ToString().ToLower().Contains(otherchar1))
                                {
                                    // The first matching fragment stops the scan and is named in
                                    // the message.
                                    throw new Exception("检测到存在非法字符" + otherchar1+"，请修改后再进行查询！");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the stopwatch is used here; the other captured fields are not read.
        /// </summary>
        public void AfterCall(
            string operationName,
            object[] outputs,
            object returnValue,
            object correlationState)
        {
            (correlationState as CivCorrelationState).stopWatch.Stop();
        }


        /// <summary>
        /// Values captured when the call starts and carried from BeforeCall to AfterCall.
        /// </summary>
        private class CivCorrelationState
        {
            public  Stopwatch stopWatch;
            public DateTime startTime;
            public string clientIP;
            public string comment;
            //添加需要记录日志的dll名
            public string dllName;
        }
    }
}
