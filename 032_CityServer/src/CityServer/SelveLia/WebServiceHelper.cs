/*
 * Calls a SOAP web service at runtime without a prebuilt proxy. It downloads the WSDL, generates
 * and compiles a proxy class in memory, then invokes a named method on it by reflection. The
 * constructor first reads the endpoint address, organization id, namespace and class name from
 * SYSDATADICTIONARY through GetNodeFromDataDic, keeping the field defaults wherever a lookup comes
 * back empty. Each GetXxx_HZ method passes the organization id plus its own arguments to
 * InvokeWebService, casts the reply to string and deserializes it as JSON. Nothing is cached, so
 * every call repeats the WSDL download and the compilation.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Web.Services.Description;
using System.CodeDom.Compiler;
using System.CodeDom;
using System.Reflection;
using CityServer.Lawer;
using System.IO;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace CityServer.SelveLia
{
    /// <summary>
    /// 调用WebServices接口辅助类
    /// </summary>
    class WebServiceHelper
    {
        /// <summary>
        /// These are fallback values; the constructor overwrites each one that has a non-empty
        /// entry under the configuration parent node.
        /// </summary>
        string hz_InterfaceUrl = "http://203.0.113.10:8908/interfaceThree/services/InterfaceMethods";
        string hz_OrganizationId = "2";
        string hz_ServiceNameSpace = "interfaceThree.services";
        string hz_ServiceClassName = "InterfaceMethodsService";

        public WebServiceHelper()
        {
            // Each lookup queries the database while the object is being built. If DataBaseHelper
            // reports an error, construction throws.
            string interfaceUrl = GetNodeFromDataDic("地址", "汇中Webservice接口配置");
            if (!string.IsNullOrEmpty(interfaceUrl))
            {
                hz_InterfaceUrl = interfaceUrl;
            }
            string organizationId = GetNodeFromDataDic("水司ID", "汇中Webservice接口配置");
            if (!string.IsNullOrEmpty(organizationId))
            {
                hz_OrganizationId = organizationId;
            }
            string ServiceNameSpace = GetNodeFromDataDic("命名空间名称", "汇中Webservice接口配置");
            if (!string.IsNullOrEmpty(ServiceNameSpace))
            {
                hz_ServiceNameSpace = ServiceNameSpace;
            }
            string ServiceClassName = GetNodeFromDataDic("类名称", "汇中Webservice接口配置");
            if (!string.IsNullOrEmpty(ServiceClassName))
            {
                hz_ServiceClassName = ServiceClassName;
            }
        }


        #region 汇中的接口
        /// <summary>
        /// 获取汇中监表水表信息
        /// </summary>
        /// <returns></returns>
        public HZ_MeterInfo_Result GetUserData_HZ()
        {
            HZ_MeterInfo_Result result = new HZ_MeterInfo_Result();
            try
            {
                string url = hz_InterfaceUrl;
                string @namespace = hz_ServiceNameSpace;
                string classname = hz_ServiceClassName;
                string methodname = "getUserData";
                // Arguments are matched to the remote method by position, so the organization id
                // must stay first and the order must follow the service's parameter list.
                object[] args = new[] { hz_OrganizationId };
                // The cast assumes the generated proxy method returns a string. Any other return
                // type throws InvalidCastException here.
                string strResult = (string)InvokeWebService(url, @namespace, classname, methodname, args);
                // A JSON body of null yields a null result, which replaces the empty object
                // created above.
                result = JsonConvert.DeserializeObject<HZ_MeterInfo_Result>(strResult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 获取汇中实时水表数据
        /// </summary>
        /// <returns></returns>
        public HZ_MeterRealTimeValue_Result GetRealTimeData_HZ(string meterCode)
        {
            HZ_MeterRealTimeValue_Result result = new HZ_MeterRealTimeValue_Result();
            try
            {
                string url = hz_InterfaceUrl;
                string @namespace = hz_ServiceNameSpace;
                string classname = hz_ServiceClassName;
                string methodname = "getRealTimeData";
                object[] args = new[] { hz_OrganizationId,meterCode };
                string strResult = (string)InvokeWebService(url, @namespace, classname, methodname, args);
                result = JsonConvert.DeserializeObject<HZ_MeterRealTimeValue_Result>(strResult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 获取汇中历史水表数据
        /// </summary>
        /// <returns></returns>
        public HZ_MeterHistoryValue_Result GetHistoryData_HZ(string meterCode,string startTime, string endTime,string pageIndex,string pageSize)
        {
            HZ_MeterHistoryValue_Result result = new HZ_MeterHistoryValue_Result();
            try
            {
                string url = hz_InterfaceUrl;
                string @namespace = hz_ServiceNameSpace;
                string classname = hz_ServiceClassName;
                string methodname = "getHistoryData";
                // The times and paging values are passed as raw strings, so their format is
                // whatever the service expects.
                object[] args = new[] { hz_OrganizationId, meterCode, startTime, endTime, pageIndex, pageSize };
                string strResult = (string)InvokeWebService(url, @namespace, classname, methodname, args);
                result = JsonConvert.DeserializeObject<HZ_MeterHistoryValue_Result>(strResult);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        #endregion

        #region 调用webservice方法
        /// <summary>
        /// 调动webservice方法
        /// </summary>
        /// <param name="url">webservice接口地址</param>
        /// <param name="namespace">命名空间</param>
        /// <param name="classname">类名称</param>
        /// <param name="methodname">方法名称</param>
        /// <param name="args">方法参数</param>
        /// <returns></returns>
        private object InvokeWebService(string url, string @namespace, string classname, string methodname, object[] args)
        {
            if (string.IsNullOrEmpty(classname))
            {
                classname = GetClassName(url);
            }
            WebClient wc = new WebClient();
            // The url must carry no query string, because ?WSDL is appended directly to it.
            Stream stream = wc.OpenRead(url + "?WSDL");//获取wsdl服务说明用web访问服务的Service描述文件
            ServiceDescription sd = ServiceDescription.Read(stream);//转换为ServiceDescription实例
            ServiceDescriptionImporter sdi = new ServiceDescriptionImporter();
            sdi.AddServiceDescription(sd, "", "");//添加ServiceDescription实例到ServiceDescriptionImporter实例的ServiceDescriptions属性中
            // This namespace is also used to find the generated type by name, so the two must stay
            // the same.
            CodeNamespace cn = new CodeNamespace(@namespace); //生成代码命名空间
            CodeCompileUnit ccu = new CodeCompileUnit();
            ccu.Namespaces.Add(cn);
            sdi.Import(cn, ccu);//将WSDL服务描述文件导入到CodeDom中
            Microsoft.CSharp.CSharpCodeProvider csc = new Microsoft.CSharp.CSharpCodeProvider();//C#编译器
            CompilerParameters cplist = new CompilerParameters();
            cplist.GenerateExecutable = false;
            // With GenerateInMemory set, each call loads one more compiled proxy assembly into the
            // running process.
            cplist.GenerateInMemory = true;
            // The generated proxy code derives from web-service client classes and uses XML
            // serialization, so it cannot compile without these references.
            cplist.ReferencedAssemblies.Add("System.dll");
            cplist.ReferencedAssemblies.Add("System.Xml.dll");
            cplist.ReferencedAssemblies.Add("System.Web.Services.dll");
            cplist.ReferencedAssemblies.Add("System.Data.dll");
            // 编译代码
            CompilerResults cr = csc.CompileAssemblyFromDom(cplist, ccu);
            //如果编译失败，抛出异常
            if (cr.Errors.HasErrors)
            {
                System.Text.StringBuilder sb = new StringBuilder();
                foreach (CompilerError ce in cr.Errors)
                {
                    sb.Append(ce.ToString());
                    sb.Append(System.Environment.NewLine);
                }
                // All compiler diagnostics are joined into one exception message, one per line.
                throw new Exception(sb.ToString());
            }
            //反射编译后的程序集，得到返回的对象类型Type
            Assembly assembly = cr.CompiledAssembly;
            // The lookup ignores case and throws if the type is missing. A class name that differs
            // only in case from the WSDL service name still resolves.
            Type type = assembly.GetType(@namespace + "." + classname, true, true);
            //创建实例并得到调用方法
            object o = Activator.CreateInstance(type);
            // The method is looked up by name alone. An overloaded proxy method raises
            // AmbiguousMatchException, and a missing one leaves methodInfo null.
            MethodInfo methodInfo = type.GetMethod(methodname);
            // 调用方法并传参
            object retObj = methodInfo.Invoke(o, args);
            return retObj;
        }
        /// <summary>
        /// 获取数据字典节点
        /// </summary>
        /// <param name="name"></param>
        /// <param name="parentName"></param>
        /// <returns></returns>
        private string GetNodeFromDataDic(string name, string parentName)
        {
            string result = "";
            string error = "";
            try
            {
                // Single quotes are doubled because both values are placed inside quoted SQL
                // string literals by string.Format.
                string safeName = (name ?? "").Replace("'", "''");
                string safeParentName = (parentName ?? "").Replace("'", "''");
                // The child node is matched by name under the parent whose NODENAME equals
                // parentName. When several rows match, ORDERID decides which comes first.
                DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(@"select NODEID,NODENAME,NODEVALUE,PARENTID from SYSDATADICTIONARY WHERE NODENAME = '{0}' 
                and PARENTID = (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = '{1}') order by ORDERID", safeName, safeParentName), out error);
                if (!string.IsNullOrEmpty(error))
                {
                    throw new Exception(error);
                }
                if (dt.Rows.Count > 0)
                {
                    // Only the first row by ORDERID is used. When no row matches, the empty string
                    // is returned and the caller keeps its default.
                    result = DBTool.ToString(dt.Rows[0]["NODEVALUE"]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 从Url中解析出类名
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private string GetClassName(string url)
        {
            string[] sArray = url.Split('/');
            string[] arrUrl1 = (sArray[sArray.Length - 1]).Split('.');
            return arrUrl1[0];
        }
        #endregion
    }
}
