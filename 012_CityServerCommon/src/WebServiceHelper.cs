/*
 * Calls a remote SOAP service for water meter data. It downloads the service's WSDL at run time,
 * generates and compiles a proxy class in memory, and invokes a named method on it through
 * reflection. The constructor first replaces the default URL, organization id, namespace and class
 * name with values from a database dictionary group, keeping each default when its lookup comes
 * back empty. Each public method passes its arguments to InvokeWebService, casts the returned
 * object to a string, and deserializes that JSON into its result type with Json.NET. Every call
 * repeats the whole WSDL fetch and compile.
 */
using System;
using System.Linq;
using System.Text;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Web.Services.Description;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using CityServer.Lawer;
using System.Data;
using CityServer.SelveLia;

namespace CityServer.Common
{
    class WebServiceHelper
    {
        #region 构造函数
        /// <summary>
        /// Each lookup queries the database. An empty or missing node leaves the field
        /// initializer's value in place, while a database error propagates out, so constructing the
        /// helper can throw.
        /// </summary>
        public WebServiceHelper()
        {
            //从数据字典获取配置信息
            //地址
            string address = this.GetNodeFromDataDic("地址", "汇中Webservice接口配置");
            if (!string.IsNullOrEmpty(address))
            {
                hz_InterfaceUrl = address;
            }
            //水司ID
            string organizationId = this.GetNodeFromDataDic("水司ID", "汇中Webservice接口配置");
            if (!string.IsNullOrEmpty(organizationId))
            {
                hz_OrganizationId = organizationId;
            }
            //命名空间
            string namespaceName = this.GetNodeFromDataDic("命名空间名称", "汇中Webservice接口配置");
            if (!string.IsNullOrEmpty(namespaceName))
            {
                hz_ServiceNameSpace = namespaceName;
            }
            //类名称
            string classname = this.GetNodeFromDataDic("类名称", "汇中Webservice接口配置");
            if (!string.IsNullOrEmpty(classname))
            {
                hz_ServiceClassName = classname;
            }
        }
        #endregion

        #region 调用webservice接口信息

        /// <summary>
        /// These are the defaults. Field initializers run before the constructor body, so any
        /// non-empty dictionary value overrides them.
        /// </summary>
        private string hz_InterfaceUrl = "http://203.0.113.10:8908/interfaceThree/services/InterfaceMethods"; //Webservice地址
        /// <summary>
        /// Sent as the only argument to getUserData and as the first argument to getRealTimeData;
        /// getHistoryData does not send it.
        /// </summary>
        private string hz_OrganizationId = "2"; //水司机构ID
        /// <summary>
        /// Used both as the CodeNamespace of the generated proxy and as the prefix of the type
        /// lookup, so it only has to be consistent within one call.
        /// </summary>
        private string hz_ServiceNameSpace = "interfaceThree.services";//Webservice用到的命名空间
        /// <summary>
        /// Matched case-insensitively against the generated proxy's class name.
        /// </summary>
        private string hz_ServiceClassName = "InterfaceMethodsService";//Webservice类

        /// <summary>
        /// 调用汇中Webservice获取所有水表信息
        /// </summary>
        public HZ_MeterInfo_Result GetUserData_HZ() 
        {
            HZ_MeterInfo_Result result = new HZ_MeterInfo_Result();
            try
            {
                //调用webservice接口
                string jsonResult = (string)this.InvokeWebService(hz_InterfaceUrl, hz_ServiceNameSpace, hz_ServiceClassName, "getUserData", new object[] { hz_OrganizationId });
                // The remote method must return a JSON string. Any other return type fails the
                // cast, and a null string makes DeserializeObject throw.
                result = JsonConvert.DeserializeObject<HZ_MeterInfo_Result>(jsonResult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
        
        /// <summary>
        /// 调用汇中Webservice获取单个水表历史用量信息
        /// </summary>
        public HZ_MeterHistoryValue_Result GetHistoryData_HZ(string meterCode, string startTime, string endTime,
            string pageIndex, string pageSize)
        {
            HZ_MeterHistoryValue_Result result = new HZ_MeterHistoryValue_Result();
            // The five arguments go to getHistoryData as strings in this order, because Invoke
            // binds them by position.
            try
            {
                //调用webservice接口
                string jsonResult = (string)this.InvokeWebService(hz_InterfaceUrl, hz_ServiceNameSpace, hz_ServiceClassName,
                    "getHistoryData", new object[] { meterCode, startTime, endTime, pageIndex, pageSize });
                result = JsonConvert.DeserializeObject<HZ_MeterHistoryValue_Result>(jsonResult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 调用汇中Webservice获取单个水表实时数据
        /// </summary>
        public HZ_MeterRealTimeValue_Result GetRealTimeData_HZ(string meterCode)
        {
            HZ_MeterRealTimeValue_Result result = new HZ_MeterRealTimeValue_Result();
            // Sends the organization id first, then the meter code.
            try
            {
                //调用webservice接口
                string jsonResult = (string)this.InvokeWebService(hz_InterfaceUrl, hz_ServiceNameSpace, hz_ServiceClassName, 
                    "getRealTimeData", new object[] { hz_OrganizationId, meterCode });
                result = JsonConvert.DeserializeObject<HZ_MeterRealTimeValue_Result>(jsonResult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
        #endregion

        #region Webservice工具方法
        /// <summary>
        /// 根据webservice的url和命名空间调用方法，返回webservice的json结果
        /// </summary>
        private object InvokeWebService(string url, string @namespace, string classname, string methodname, object[] args)
        {
            //若类名称没有，则从url上获取
            if (string.IsNullOrEmpty(classname))
            {
                // For example, a URL whose last segment is Meter.asmx gives the class name Meter.
                classname = this.GetClassName(url);
            }
            WebClient wc = new WebClient();
            // The WSDL is fetched by appending ?WSDL, so url must not already carry a query
            // string.
            Stream stream = wc.OpenRead(url + "?WSDL");
            ServiceDescription sd = ServiceDescription.Read(stream);//使用ServiceDescription获取 WSDL信息
            ServiceDescriptionImporter sdi = new ServiceDescriptionImporter();
            // With an empty app-setting key and base URL, the generated proxy takes its endpoint
            // from the address inside the WSDL rather than from url.
            sdi.AddServiceDescription(sd, "", "");
            CodeNamespace cn = new CodeNamespace(@namespace);
            //生成客户端代理类代码
            CodeCompileUnit ccu = new CodeCompileUnit();
            ccu.Namespaces.Add(cn);
            // Import writes the proxy types into cn, which is already part of ccu, so compiling
            // ccu compiles them.
            sdi.Import(cn, ccu);
            Microsoft.CSharp.CSharpCodeProvider csc = new Microsoft.CSharp.CSharpCodeProvider();
            CompilerParameters cp = new CompilerParameters();
            cp.GenerateExecutable = false;
            cp.GenerateInMemory = true;
            cp.ReferencedAssemblies.Add("System.dll");
            cp.ReferencedAssemblies.Add("System.Xml.dll");
            cp.ReferencedAssemblies.Add("System.Web.Services.dll");
            // The generated proxy code needs these four framework assemblies to compile.
            cp.ReferencedAssemblies.Add("System.Data.dll");
            //编译代理类
            CompilerResults cr = csc.CompileAssemblyFromDom(cp, ccu);
            // Any compile error aborts the call. Every error is joined, one per line, into a
            // single exception message.
            if (cr.Errors.HasErrors)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                foreach (CompilerError ce in cr.Errors)
                {
                    sb.Append(ce.ToString());
                    sb.Append(System.Environment.NewLine);
                }
                throw new Exception(sb.ToString());
            }
            //生成代理实例，并调用方法
            System.Reflection.Assembly assembly = cr.CompiledAssembly;
            // The lookup ignores case and throws when the class is absent instead of returning
            // null.
            Type t = assembly.GetType(@namespace + "." + classname, true, true);
            object obj = Activator.CreateInstance(t);
            // The lookup is by name only, so a proxy with overloads of this name throws an
            // ambiguity error, and a missing name leaves mi null.
            System.Reflection.MethodInfo mi = t.GetMethod(methodname);
            // An exception from the remote call arrives wrapped in TargetInvocationException.
            return mi.Invoke(obj, args);
        }

        #endregion

        #region 方法

        /// <summary>
        /// 根据名称获取数据字典指定节点的值
        /// </summary>
        private string GetNodeFromDataDic(string name, string parentName)
        {
            string value = "";
            string sError = "";
            try
            {
                // Finds the node named name whose parent is the node named parentName, ordered by
                // ORDERID. Single quotes are doubled first so that an apostrophe stays inside the
                // SQL string literal.
                string sSql = @"select NODEID,NODENAME,NODEVALUE,PARENTID from SYSDATADICTIONARY WHERE NODENAME = '{0}' 
                and PARENTID = (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = '{1}') order by ORDERID";
                sSql = string.Format(sSql, (name ?? string.Empty).Replace("'", "''"), (parentName ?? string.Empty).Replace("'", "''"));
                DataTable dt = DataBaseHelper.ExecuteDataTable(sSql,out sError);
                if (!string.IsNullOrEmpty(sError))
                {
                    // A database error text becomes an exception, so a failed query is never
                    // mistaken for an empty value.
                    throw new Exception(sError);
                }
                else
                {
                    // Only the first row is used. With no rows the result stays empty, which the
                    // constructor treats as keeping its default.
                    if (dt.Rows.Count > 0)
                    {
                        value = DBTool.ToString(dt.Rows[0]["NODEVALUE"]);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return value;
        }

        /// <summary>
        /// 根据路径获取类名称（路径最后一段的文件名，不含扩展名）
        /// </summary>
        private string GetClassName(string url)
        {
            // For a URL ending in /services/InterfaceMethods, the last segment InterfaceMethods
            // has no dot and is returned whole. Meter.svc.asmx gives Meter, because only the text
            // before the first dot is kept. A URL ending in '/' gives an empty name.
            string[] split = url.Split('/');
            string fileName = split[split.Length - 1];//路径最后一段的文件名
            string[] split2 = fileName.Split('.');
            string scriptName = split2[0];//不含扩展名的名称
            return scriptName;
        }
        #endregion
    }
}
