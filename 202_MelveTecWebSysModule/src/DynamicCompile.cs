/*
 * Compiles C# source text, or loads raw assembly bytes, inside a separate application domain and
 * calls a public method named Main there. BaseDynamicCompile creates that domain and a
 * RemoteLoader proxy inside it. Compile writes a DLL to the temp folder and has the loader load it
 * by path, and CreateInstance and InvokeMethod are then forwarded across the domain boundary. The
 * loader holds the assembly, the Main method it found and the last created instance, so
 * CreateInstance must run before InvokeMethod when Main is an instance method. Disposing unloads
 * the domain. Also here: a transaction wrapper bound to configured settings, a temp-file list and
 * a message-string accessor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.Collections;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using System.IO;
using MelveTec.Utility;
using MelveTec.DBBase;
using System.Runtime.InteropServices;

namespace MelveTec.WebSysModule
{
    /// <summary>
    /// Runs inside the child domain. Deriving from MarshalByRefObject gives the host a proxy, so
    /// the assembly and its types are loaded in the child domain rather than in the caller's.
    /// </summary>
    public class RemoteLoader : MarshalByRefObject
    {
        /// <summary>
        /// Matched case-sensitively against method names by GetMainClass.
        /// </summary>
        public const string ClassMainName = "Main";

        /// <summary>
        /// Set by either loadAssembly overload; every other member dereferences it, so a load must
        /// come first.
        /// </summary>
        protected Assembly m_Assembly;

        /// <summary>
        /// Target of InvokeMethod and the member readers; set only by CreateInstance(String,
        /// Object[]) and replaced on each call.
        /// </summary>
        protected Object m_Instance;

        /// <summary>
        /// Cached by GetMainClass and reused by InvokeMethod.
        /// </summary>
        protected MethodInfo MainMethod;

        /// <summary>
        /// 动态编辑类
        /// </summary>
        /// <param name="assemblyPath">文件路径</param>
        public void loadAssembly(string assemblyPath)
        {
            // LoadFile loads exactly the file at this path, which Compile passes as the compiler's
            // output DLL.
            m_Assembly = Assembly.LoadFile(assemblyPath);
        }

        public void loadAssembly(byte[] assemblyCon)
        {
            // Loads from the byte image, so no file is needed.
            m_Assembly = Assembly.Load(assemblyCon);
        }

        public String GetMainClass()
        {
            String strClass = null;
            // GetMethods() returns only public methods, including inherited ones. The break exits
            // only the inner loop, so the scan continues and a later type with a public Main
            // overwrites both MainMethod and strClass; the last match wins.
            Type[] mytype = m_Assembly.GetTypes();
            foreach (Type myclassType in mytype)
            {
                MethodInfo[] allMethodInfo = myclassType.GetMethods();
                foreach (MethodInfo myMethod in allMethodInfo)
                {
                    if (String.Compare(myMethod.Name, ClassMainName) == 0
                        && myMethod.IsPublic)
                    {
                        MainMethod = myMethod;
                        strClass = myclassType.FullName;
                        break;
                    }
                }
            }
            // The message is the resource text followed by "Main".
            if(strClass == null || strClass.Length ==0)
                throw new ArgumentException(Resource.NoFindMainFunction + ClassMainName);

            return strClass;
        }

        /// <summary>
        /// 创建类的实例
        /// </summary>
        /// <param name="constructorParams">构造函数参数</param>
        /// <returns>类名</returns>
        public MarshalByRefObject CreateInstance(Object[] constructorParams)
        {
            // Finding the class also caches MainMethod for a later InvokeMethod.
            string strClass = GetMainClass();
            return CreateInstance(strClass, constructorParams);
        }

        /// <summary>
        /// 创建一个类实例，接口方式
        /// </summary>
        /// <param name="typeName">类名</param>
        /// <param name="constructorParams">构造函数的参数</param>
        /// <returns></returns>
        public MarshalByRefObject CreateInstance(String typeName, Object[] constructorParams)
        {

            MarshalByRefObject objInstance; 
            // ignoreCase is false, so typeName must match exactly. The constructor is chosen to
            // fit constructorParams; a null array selects the parameterless one. The "as" cast
            // turns any object that is not a MarshalByRefObject into null.
            objInstance = m_Assembly.CreateInstance(
                typeName,
                false,
                BindingFlags.CreateInstance,
                null,
                constructorParams,
                null,
                null) as MarshalByRefObject;

            // Reached when the type name is not found or the created object is not a
            // MarshalByRefObject; the message holds only the MarshalByRefObject type name.
            if (objInstance == null)
            {
                throw new NotImplementedException(typeof(MarshalByRefObject).FullName);
            }
            m_Instance = objInstance;

            return objInstance;
        }

        public virtual Object InvokeMain(Object[] args)
        {
            return InvokeMethod(args);
        }

        /// <summary>
        /// 调用入口函数
        /// </summary>
        public virtual Object InvokeMethod(Object[] arg)
        {
            // Locates Main lazily when the instance was created through the overload that takes a
            // type name.
            if (MainMethod == null)
                GetMainClass();
            // m_Instance is still null if no instance was created, which only suits a static Main.
            // Returns Main's boxed result, or null for a void method.
            return MainMethod.Invoke(m_Instance, BindingFlags.Default, null, arg, System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// 得到动态链接DLL的字段值或属性值
        /// </summary>
        /// <param name="ClassName"></param>
        /// <param name="FieldName"></param>
        /// <returns></returns>
        public object GetMemberValue(string ClassName, string FieldName)
        {
            // Returns null until both an instance and an assembly exist.
            if (m_Instance == null) return null;
            if (m_Assembly == null) return null;
            Type t = m_Assembly.GetType(ClassName);
            // A public property takes precedence over a public field of the same name.
            PropertyInfo pInfo = t.GetProperty(FieldName);
            if (pInfo == null)
            {
                FieldInfo pFieldInfo = t.GetField(FieldName);
                if (pFieldInfo != null) return pFieldInfo.GetValue(m_Instance);
            }
            else
            {
                return pInfo.GetValue(m_Instance, null);
            }
            // Neither a public property nor a public field has this name.
            return null;
        }

        /// <summary>
        /// Reads every public property of the current instance into a list sorted by property name.
        /// </summary>
        public SortedList GetAllPublicProperty(string ClassName)
        {
            if (m_Instance == null) return null;
            if (m_Assembly == null) return null;
            Type t = m_Assembly.GetType(ClassName);
            SortedList lst = new SortedList();
            PropertyInfo[] pInfos = t.GetProperties();
            foreach (PropertyInfo pInfo in pInfos)
            {
                lst.Add(pInfo.Name, pInfo.GetValue(m_Instance,null));
            }
            return lst;
        }

        /// <summary>
        /// Same as GetAllPublicProperty, but reads the public fields.
        /// </summary>
        public SortedList GetAllPublicField(string ClassName)
        {
            if (m_Instance == null) return null;
            if (m_Assembly == null) return null;
            Type t = m_Assembly.GetType(ClassName);
            SortedList lst = new SortedList();
            FieldInfo[] pInfos = t.GetFields();
            foreach (FieldInfo pInfo in pInfos)
            {
                lst.Add(pInfo.Name, pInfo.GetValue(m_Instance));
            }
            return lst;
        }

    }

    /// <summary>  
    /// 封装DBBase.BaseTransaction类
    /// </summary>
    public class WebTransaction : BaseTransaction
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public WebTransaction()
        {
            // The base parameterless constructor runs first; this then sets the server type from
            // configuration.
            m_dataServerType = ConfigInfo.DATASERVER_TYPE;
        }

        /// <summary>  
        /// 构造函数(指定数据库平台类型)
        /// </summary>  
        /// <param name="dataSvrType">数据库平台类型</param>  
        public WebTransaction(DataServerType dataSvrType) : base(dataSvrType)
        {

        }

        /// <summary>  
        /// 启动Ado.net事务  
        /// </summary>  
        /// <returns>IDbTransaction</returns>  
        public System.Data.IDbTransaction StartTransaction()
        {
            // Opens the transaction on the configured connection string.
            return StartTransaction(ConfigInfo.CONNECTION_STRING);
        }
    }


    /// <summary>
    /// 临时文件控制类
    /// </summary>
    public class SysTmpFileCtrl
    {

        /// <summary>
        /// Full paths of the temp files to remove; Add appends under the list's SyncRoot lock.
        /// </summary>
        private ArrayList m_TempFileFullName;

        public void Add(string fileName)
        {
            lock (m_TempFileFullName.SyncRoot)
            {
                // Null or empty names are ignored; duplicates are kept.
                if (!string.IsNullOrEmpty(fileName))
                {
                    m_TempFileFullName.Add(fileName);
                }
            }
        }

        public SysTmpFileCtrl()
        {
            m_TempFileFullName = new System.Collections.ArrayList();
        }

        /// <summary>
        /// 删除临时文件
        /// </summary>
        public void DeleteTempFile()
        {
            if (m_TempFileFullName != null && m_TempFileFullName.Count > 0)
            {
                // Paths whose file no longer exists are skipped. If File.Delete throws, the loop
                // stops and Clear is not reached, so the list keeps every path.
                foreach (String TempFullName in m_TempFileFullName)
                {
                    if (File.Exists(TempFullName))
                        File.Delete(TempFullName);
                }
                m_TempFileFullName.Clear();
            }
        }

    }

    #region 提示信息
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource
    {

        /// <summary>
        /// Created on first access to ResourceManager and reused afterwards.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// While null, lookups use the current thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource()
        {
        }

        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // Reads the "MelveTec.WebSysModule.Resource" resources embedded in this
                    // class's own assembly.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelveTec.WebSysModule.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   替代当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   查找类似 Error Compiling Expression 的本地化字符串。
        /// </summary>
        internal static string ErrorCompilingExpression
        {
            get
            {
                // Each property looks up its key through the shared manager; GetString returns
                // null when the key is absent.
                return ResourceManager.GetString("ErrorCompilingExpression", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 循环中前后表达式的表名不一致 的本地化字符串。
        /// </summary>
        internal static string ExpressDiffentWithbeforeInLoopRow
        {
            get
            {
                return ResourceManager.GetString("ExpressDiffentWithbeforeInLoopRow", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 不是一个有效的日期时间类型 的本地化字符串。
        /// </summary>
        internal static string InvalidDateTimeExpress
        {
            get
            {
                return ResourceManager.GetString("InvalidDateTimeExpress", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 字符串超出了有效长度范围 的本地化字符串。
        /// </summary>
        internal static string LengthOutOfRange
        {
            get
            {
                return ResourceManager.GetString("LengthOutOfRange", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 数据值个数与指定的字段个数不一致 的本地化字符串。
        /// </summary>
        internal static string NameColsCountDiffentWithDataCols
        {
            get
            {
                return ResourceManager.GetString("NameColsCountDiffentWithDataCols", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 表达式参数个数与自己参数个数不一致 的本地化字符串。
        /// </summary>
        internal static string NameCountDiffentWithArgumentCount
        {
            get
            {
                return ResourceManager.GetString("NameCountDiffentWithArgumentCount", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 没有找到表达式的起始字符, 参数表示符/( 的本地化字符串。
        /// </summary>
        internal static string NoFindExpectLeftParenthesis
        {
            get
            {
                return ResourceManager.GetString("NoFindExpectLeftParenthesis", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 在表达式中没有发现执行入口函数 的本地化字符串。
        /// </summary>
        internal static string NoFindMainFunction
        {
            get
            {
                return ResourceManager.GetString("NoFindMainFunction", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 参数个数不正确 的本地化字符串。
        /// </summary>
        internal static string ParamentCountError
        {
            get
            {
                return ResourceManager.GetString("ParamentCountError", resourceCulture);
            }
        }
    }
    #endregion

    [ComVisible(false)]
    public class BaseDynamicCompile : MarshalByRefObject , IDisposable 
    {
        /// <summary>
        /// Child domain owned by this object; the compiled assembly and the created instance live
        /// there until Dispose unloads it.
        /// </summary>
        AppDomain  m_appDomain;

        protected RemoteLoader m_remoteLoader = null;

        /// <summary>
        /// Path given to the compiler as its output; it is set before compiling, so it holds a path
        /// even when compilation fails.
        /// </summary>
        private String m_BuildAssemblyPath = null;

        public String BuildAssemblyPath
        {
            get { return m_BuildAssemblyPath; }
        }

        public BaseDynamicCompile()
        {
            AppDomainSetup domainInfo = new AppDomainSetup();
            // The GUID without dashes makes the domain name unique per instance: "DC" followed by
            // 32 hex digits.
            domainInfo.ApplicationName = "DC" + Guid.NewGuid().ToString().Replace("-","");
            domainInfo.ApplicationBase = System.AppDomain.CurrentDomain.BaseDirectory;
            domainInfo.PrivateBinPath = System.AppDomain.CurrentDomain.SetupInformation.PrivateBinPath;
            domainInfo.CachePath = System.AppDomain.CurrentDomain.SetupInformation.CachePath;
            // With shadow copying on, assemblies loaded from the shadow-copy directories are
            // copied to the cache and run from the copies, so the originals are not locked.
            domainInfo.ShadowCopyFiles = "true";
            domainInfo.ShadowCopyDirectories = System.AppDomain.CurrentDomain.SetupInformation.ShadowCopyDirectories;

            m_appDomain = AppDomain.CreateDomain(domainInfo.ApplicationName, null, domainInfo);

            // Creates the loader inside the new domain by assembly and type name. The assembly
            // must be resolvable from the copied base directory and probing path. Only a proxy
            // returns here.
            m_remoteLoader = (RemoteLoader)m_appDomain.CreateInstanceAndUnwrap("MelveTec.WebSysModule", "MelveTec.WebSysModule.RemoteLoader");
        }

        public BaseDynamicCompile(String  strCode): this()
        {
            try
            {
                // The domain is unloaded before rethrowing because the caller never receives an
                // object it could dispose.
                Compile (strCode);
            }
            catch
            {
                ((IDisposable)this).Dispose();
                throw;
            }
        }

        public BaseDynamicCompile(byte[] assemblyCon)
            : this()
        {
            // No Dispose on failure here, unlike the source-code constructor.
            m_remoteLoader.loadAssembly(assemblyCon);
        }

        public virtual void CreateInstance(Object[] constructorParams)
        {
            // The created object is kept inside the loader for later InvokeMethod calls; the
            // returned proxy is discarded.
            m_remoteLoader.CreateInstance(constructorParams);
        }

        public virtual Object InvokeMain(Object[] paraNameValuelst)
        {
            return InvokeMethod(paraNameValuelst);
        }

        public virtual Object InvokeMethod(Object[] arg)
        {
            return m_remoteLoader.InvokeMethod(arg);
        }

        /// <summary>
        /// 编译
        /// </summary>
        /// <param name="strCode"></param>
        public void Compile(String strCode)
        {
            // Empty source loads nothing, so the loader has no assembly afterwards.
            if (strCode == null || strCode.Length == 0) return;
            CompilerParameters cps = new CompilerParameters();
            cps.ReferencedAssemblies.Add("system.dll");
            cps.ReferencedAssemblies.Add("system.data.dll");
            cps.ReferencedAssemblies.Add("system.xml.dll");

            // An optional first line "//DllImport:" lists extra referenced assemblies, separated
            // by commas.
            if (strCode.StartsWith("//DllImport:"))
            {
                // Application base directory plus its relative search path, ending in a backslash.
                String strCPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, System.AppDomain.CurrentDomain.RelativeSearchPath) + "\\";
                char[] tmpJoinStr = new char[] { '\r', ' ', '\t' };
                // 12 is the length of "//DllImport:". The list runs up to the first '\n', so the
                // source must contain a newline. Example: "//DllImport: a.dll,b.dll\r\n" yields "
                // a.dll,b.dll\r".
                string strRef = strCode.Substring(12, strCode.IndexOf('\n') - 12);
                foreach (string strTmp in strRef.Split(new char[] { ',' }))
                {
                    if (strTmp.Length == 0)
                        continue;
                    // Trims carriage returns, spaces and tabs, then upper-cases; empty pieces
                    // between commas were already skipped.
                    string strAssemblyName = strTmp.Trim(tmpJoinStr).ToUpper(System.Globalization.CultureInfo.CurrentCulture);
                    String strCP = strCPath.ToUpper(System.Globalization.CultureInfo.CurrentCulture) + strAssemblyName;
                    //首先找Assembly是否在CurrentDomain下，如果没有找操作系统
                    if (File.Exists(strCP))
                    {
                        // A file present in the application's bin path is referenced by full path.
                        // Otherwise the bare name is left to the compiler's own lookup. The
                        // Contains checks prevent duplicates.
                        if (!cps.ReferencedAssemblies.Contains(strCP))
                            cps.ReferencedAssemblies.Add(strCP);
                    }
                    else
                    {
                        if (!cps.ReferencedAssemblies.Contains(strAssemblyName))
                            cps.ReferencedAssemblies.Add(strAssemblyName);
                    }
                }
            }

            cps.GenerateExecutable = false;
            // The DLL is written to disk so the child domain can load it by path; the host domain
            // never loads it.
            cps.GenerateInMemory = false;
            // A GUID file name keeps separate compilations from overwriting each other.
            cps.OutputAssembly = Path.GetTempPath() + Guid.NewGuid().ToString() + ".dll";

            m_BuildAssemblyPath = cps.OutputAssembly;

            CSharpCodeProvider provider = new CSharpCodeProvider();
            CompilerResults res = provider.CompileAssemblyFromSource(cps, new string[] { strCode });
            if (res != null && res.Errors.HasErrors)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("Error Compiling Expression: ");
                foreach (CompilerError err in res.Errors)
                {
                    // Every compiler error is collected, one per line, into the exception message.
                    sb.AppendFormat("{0}\n", err.ToString());
                }
                throw new ArgumentException("ErrorCompleExpress:"+sb.ToString(), "strCode");
            }

            // Loaded in the child domain only after a successful compile.
            m_remoteLoader.loadAssembly(res.PathToAssembly);
        }

        void IDisposable.Dispose()
        {
            if (m_appDomain != null)
            {
                // Unloading releases the compiled assembly and its instance.
                AppDomain.Unload(m_appDomain);
            }
        }
    }
}
