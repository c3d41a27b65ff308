/*
 * Turns a C# expression, member path or block of statements into a value at run time. It wraps the
 * text in generated source for a class with a Main method, compiles that in memory with
 * CSharpCodeProvider and invokes Main by reflection. The constructor compiles first and then looks
 * up Main and creates the instance, because CreateInstance reads the assembly that Compile stores.
 * The static helpers share one compiler-parameter set, whose reference list is built once from the
 * assemblies loaded at that time. They also share a table of compiled assemblies keyed by the
 * expression, so a repeated expression is compiled once and later calls only create a fresh
 * instance and invoke Main.
 */
using System;
using System.Text;
using System.CodeDom;
using System.Collections;
using System.IO;
using System.Reflection;
using System.CodeDom.Compiler;
using Microsoft.CSharp;

namespace MelveTec.WebSysModule
{
    /// <summary>
    /// 根据传给的C#表达式或路径计算其对应的值
    /// </summary>
    public class GetValueofObject : IDisposable
    {
        /// <summary>
        /// Name of the method that FindMothod searches for in a compiled assembly; every generated
        /// class declares its entry method under this name.
        /// </summary>
        private const string ClassMainName = "Main";
        /// <summary>
        /// 动态编译中用于多行表达式返回的参数字段的名称
        /// </summary>
        public const string MultiLineExpressRtnParaName = "ReturnValue";
        
        /// <summary>
        /// 动态编译的类
        /// </summary>
        private object m_Instance;
        /// <summary>
        /// Set by Compile from the compiled result; CreateInstance searches it, and the static
        /// helpers store it in m_CompiledAssembly for reuse.
        /// </summary>
        private Assembly m_Assembly;
        /// <summary>
        /// 动态编译类中的Main方法
        /// </summary>
        private MethodInfo MainMethod;

        /// <summary>
        /// Compile must run first because it sets m_Assembly, which CreateInstance searches; a
        /// compile error throws from here, so no half-built object is returned.
        /// </summary>
        private GetValueofObject(string strCode)
        {
            this.Compile(strCode);
            this.CreateInstance(ClassMainName);
        }

        /// <summary>
        /// 执行Main方法
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public object InvokeMain(object[] obj)
        {
            return this.InvokeMethod(obj);
        }

        /// <summary>
        /// 执行动态类的Main方法
        /// </summary>
        /// <param name="arg">参数为null表示无参数</param>
        /// <returns></returns>
        public object InvokeMethod(object[] arg)
        {
            // Uses the instance and method found by CreateInstance; arg must match Main's
            // parameters, e.g. null for the parameterless Main or one element for the Main
            // generated by GetValueofInstanceObject.
            return GetValueofObject.InvokeMethod(m_Instance, MainMethod, arg);
        }

        public static object InvokeMethod(object instance, MethodInfo mainMethod, object[] arg)
        {
            // Uses the default binder and the current culture; reflection ignores instance when
            // the method is static, and an exception thrown inside Main arrives wrapped in a
            // TargetInvocationException.
            return mainMethod.Invoke(instance, BindingFlags.InvokeMethod, null, arg, System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Scans types in the order GetTypes returns them and stops at the first public method
        /// whose name matches exactly, case-sensitive. GetMethods also lists inherited public
        /// methods, so a name such as ToString would match on the first type. Returns null and
        /// leaves ClassName null when nothing matches.
        /// </summary>
        public static MethodInfo FindMothod(Assembly assembly, string FunName, out string ClassName)
        {
            ClassName = null;
            Type[] types = assembly.GetTypes();
            foreach (Type t in types)
            {
                MethodInfo[] md = t.GetMethods();
                foreach (MethodInfo m in md)
                    if (string.Compare(m.Name, FunName) == 0 && m.IsPublic)
                    {
                        ClassName = t.FullName;
                        return m;
                    }
            }
            return null;
        }
        /// <summary>
        /// 创建动态类的实例
        /// </summary>
        /// <param name="FunName"></param>
        public void CreateInstance(string FunName)
        {
            string ClassName = null;

            this.MainMethod = GetValueofObject.FindMothod(m_Assembly, FunName, out ClassName);

            // A null or empty name means FindMothod found no match, so the searched name is
            // appended to the resource message.
            if (ClassName == null || ClassName.Length == 0)
                throw new ArgumentException(Resource.NoFindMainFunction + FunName);

            // Builds the declaring type through its public parameterless constructor (args is
            // null), with case-sensitive type lookup.
            m_Instance = m_Assembly.CreateInstance(ClassName, false,
                    BindingFlags.CreateInstance, null, null,
                    System.Globalization.CultureInfo.CurrentCulture, null);
        }
        /// <summary>
        /// 编译动态代码
        /// </summary>
        /// <param name="strCode"></param>
        /// <returns></returns>
        private CompilerResults Compile(string strCode)
        {
            // Empty source compiles nothing and returns null, leaving m_Assembly as it was.
            if (strCode == null || strCode.Length == 0)
                return null;

            CSharpCodeProvider cs = new CSharpCodeProvider();

            // The shared reference list is filled once, by the first compile; the count is checked
            // again inside the lock so two threads starting together do not both fill it.
            // Assemblies loaded after that are never added.
            if (m_cp.ReferencedAssemblies.Count == 0)
            {
                lock (m_lock)
                {
                    if (m_cp.ReferencedAssemblies.Count == 0)
                    {
                        m_cp.ReferencedAssemblies.Add("mscorlib.dll");

                        Assembly[] ass = AppDomain.CurrentDomain.GetAssemblies();
                        string urlCWSHub = new System.Uri(AppDomain.CurrentDomain.BaseDirectory).ToString().ToUpper();
                        string dirCORSystem = MelveTec.DBBase.WinSys.GetCORSystemDirectory();

                        ArrayList alAssembly = new ArrayList();

                        foreach (Assembly asm in ass)
                        {
                            // Dynamic assemblies have no CodeBase, and reading it would throw.
                            if (asm is System.Reflection.Emit.AssemblyBuilder)
                                continue;

                            string assemblyName = asm.CodeBase.ToUpper();

                            int i = assemblyName.IndexOf(urlCWSHub);
                            if (i != -1)
                            {
                                assemblyName = asm.CodeBase.Substring("file:///".Length);
                                AssemblyName asmName = AssemblyName.GetAssemblyName(assemblyName);
                                if (!alAssembly.Contains(asmName.Name))
                                {
                                    alAssembly.Add(asmName.Name);
                                    if (!m_cp.ReferencedAssemblies.Contains(assemblyName))
                                        m_cp.ReferencedAssemblies.Add(assemblyName);
                                }
                            }
                            else if (asm.GlobalAssemblyCache)
                            {
                                // Global cache assemblies are referenced by their file name inside
                                // the directory from GetCORSystemDirectory, and only when such a
                                // file exists there; other assemblies are skipped.
                                assemblyName = Path.GetFileName(asm.CodeBase.Substring("file:///".Length));
                                assemblyName = Path.Combine(dirCORSystem, assemblyName);
                                if (File.Exists(assemblyName))
                                {
                                    if (!m_cp.ReferencedAssemblies.Contains(assemblyName))
                                        m_cp.ReferencedAssemblies.Add(assemblyName);
                                }
                            }
                        }
                    }
                }
            }

            // cps is the same object as m_cp, so these settings land on the shared parameters used
            // by every compile.
            CompilerParameters cps = m_cp;
            cps.GenerateInMemory = true;
            cps.GenerateExecutable = false;

            cps.IncludeDebugInformation = false;

            CompilerResults cr = cs.CompileAssemblyFromSource(m_cp, strCode);
            // Every error text is collected, one per line, and thrown as one exception, so the
            // caller sees all compiler errors at once.
            if (cr != null && cr.Errors.HasErrors)
            {
                StringBuilder err = new StringBuilder();
                err.Append("Error Compiling Expression: ");
                foreach (CompilerError etr in cr.Errors)
                {
                    err.AppendFormat("{0}\n", etr.ErrorText);
                }
                throw new Exception(Resource.ErrorCompilingExpression + err.ToString());
            }

            this.m_Assembly = cr.CompiledAssembly;
            return cr;
        }

        /// <summary>
        /// 根据传给的C#路径得到路径的值
        /// 比如:MelveTec.HubPlatWebSys.WebSysTreeRelation.Relation_AllVar1
        /// :System.DateTime.Now
        /// </summary>
        /// <param name="express">路径</param>
        /// <returns>路径的值</returns>
        public static object GetValueofStaticObject(string express, string useDllList)
        {
            // The dll list becomes the first line of the source as a // comment, e.g. a.dll gives
            // //DllImport:a.dll.
            useDllList = "//DllImport:" + useDllList + Environment.NewLine;
            //生成动态代码
            string strCode = useDllList +
                             "using System;\nnamespace sp" + Guid.NewGuid().ToString().Replace("-", "") +
                             "\n{\n\tpublic class Class1 " +
                             "\n\t{\n\t\tpublic static object Main()" +
                             "\n\t\t{" +
                             "\n\t\t\treturn " + express + ";\n\t\t} " +
                             "\n\t} " +
                             "\n} " +
                             "\n";

            // Here Main is static and the source goes to BaseDynamicCompile instead of this class;
            // nothing is stored in m_CompiledAssembly, so each call builds its source anew.
            using (BaseDynamicCompile test = new BaseDynamicCompile(strCode))
            {
                return test.InvokeMain(null);
            }
        }

        /// <summary>
        /// 根据传给的C#路径得到路径的值
        /// 比如:MelveTec.HubPlatWebSys.WebSysTreeRelation.Relation_AllVar1
        /// :System.DateTime.Now
        /// </summary>
        /// <param name="express">路径</param>
        /// <returns>路径的值</returns>
        public static object GetValueofStaticObject(string express)
        {
            //生成动态代码
            string strCode = "using System;\nnamespace sp" + Guid.NewGuid().ToString().Replace("-", "") +
                             "\n{\n\tpublic class Class1 " +
                             "\n\t{\n\t\tpublic object Main()" +
                             "\n\t\t{" +
                             "\n\t\t\treturn " + express + ";\n\t\t} " +
                             "\n\t} " +
                             "\n} " +
                             "\n";

            // express is pasted after return, so it must be one C# expression, e.g.
            // System.DateTime.Now gives return System.DateTime.Now;. The key is checked, then
            // checked again under the lock, so only one thread compiles a given key and
            // Hashtable.Add never meets a duplicate.
            if (!m_CompiledAssembly.ContainsKey(express))
            {
                lock (m_lock)
                {
                    if (!m_CompiledAssembly.ContainsKey(express))
                    {
                        //编译代码,执行动态Main方法
                        GetValueofObject temp = new GetValueofObject(strCode);

                        // The first call returns the value from the instance built while
                        // compiling; later calls take the cached path below.
                        object ret = temp.InvokeMain(null);

                        m_CompiledAssembly.Add(express, temp.m_Assembly);

                        return ret;
                    }
                }
            }

            //若已经编译过,找出已编译好的类型
            Assembly ass = m_CompiledAssembly[express] as Assembly;

            string FullClassName;
            // Cached path: Main is found again and a fresh instance of the generated class is
            // built on every call, so no instance state carries over between evaluations.
            MethodInfo mdInfo = FindMothod(ass, ClassMainName, out FullClassName);

            object obj = ass.CreateInstance(FullClassName, false,
                        BindingFlags.CreateInstance, null, null,
                        System.Globalization.CultureInfo.CurrentCulture, null);
            return InvokeMethod(obj, mdInfo, null);
        }

        /// <summary>
        /// 根据传给的C#路径和路径所属的对象来计算路径的值
        /// </summary>
        /// <param name="express">路径</param>
        /// <param name="obj">所属对象</param>
        /// <param name="objFullClassName">对象所属类型的全名as "aaa.bbb.ccc"</param>
        /// <returns>路径的值</returns>
        public static object GetValueofInstanceObject(string express, object obj, string objFullClassName)
        {
            // An empty expression yields null without compiling.
            if (express == null || express.Length == 0)
                return null;

            //生成动态代码
            string strCode = "using System;\nnamespace sp" + Guid.NewGuid().ToString().Replace("-", "") +
                             "\n{\n\tpublic class Class1 " +
                             "\n\t{\n\t\tpublic object Main(" + objFullClassName + "  obj)" +
                             "\n\t\t{" +
                             "\n\t\t\treturn obj." + express + ";\n\t\t} " +
                             "\n\t} " +
                             "\n} " +
                             "\n";

            // The type name is part of the key because the same member path compiles differently
            // for each parameter type, e.g. type A.B with path Name gives A.B, a newline, then
            // Name.
            string cacheKey = objFullClassName + "\n" + express;

            if (!m_CompiledAssembly.ContainsKey(cacheKey))
            {
                lock (m_lock)
                {
                    if (!m_CompiledAssembly.ContainsKey(cacheKey))
                    {
                        //编译代码,执行动态Main方法
                        GetValueofObject temp = new GetValueofObject(strCode);

                        // obj is Main's single parameter, declared in the generated source as
                        // objFullClassName, so reflection rejects an obj of any other type.
                        object ret = temp.InvokeMain(new object[] { obj });

                        m_CompiledAssembly.Add(cacheKey, temp.m_Assembly);

                        return ret;
                    }
                }
            }

            //若已经编译过,找出已编译好的类型
            Assembly ass = m_CompiledAssembly[cacheKey] as Assembly;

            string FullClassName;
            MethodInfo mdInfo = FindMothod(ass, ClassMainName, out FullClassName);

            object newObj = ass.CreateInstance(FullClassName, false,
                        BindingFlags.CreateInstance, null, null,
                        System.Globalization.CultureInfo.CurrentCulture, null);

            // The argument array has the same single-element shape as on the first call.
            return InvokeMethod(newObj, mdInfo, new object[] { obj });
        }

        /// <summary>
        /// 计算多行动态代码的值
        /// </summary>
        /// <param name="Express">代码表达式</param>
        /// <returns>代码执行结果</returns>
        public static object GetValueOfMultiLine(string Express)
        {
            // Express goes in as statements between the declaration of ReturnValue and the return,
            // so it must assign ReturnValue to give a result, e.g. ReturnValue = 1 + 2; yields 3;
            // otherwise null is returned.
            string strCode = "using System;\nnamespace sp" + Guid.NewGuid().ToString().Replace("-", "") +
                             "\n{\n\tpublic class Class1 " +
                             "\n\t{\n\t\tpublic object Main()" +
                             "\n\t\t{" +
                             "\n\t\t\tobject ReturnValue = null;" +
                             "\n\t\t\t" + Express +
                             "\n\t\t\treturn ReturnValue;" +
                             "\n\t\t} " +
                             "\n\t} " +
                             "\n} " +
                             "\n";

            // Keyed by the statement text, in the same table the other helpers use.
            if (!m_CompiledAssembly.ContainsKey(Express))
            {
                lock (m_lock)
                {
                    if (!m_CompiledAssembly.ContainsKey(Express))
                    {
                        //编译代码,执行动态Main方法
                        GetValueofObject temp = new GetValueofObject(strCode);

                        object ret = temp.InvokeMain(null);

                        m_CompiledAssembly.Add(Express, temp.m_Assembly);

                        return ret;
                    }
                }
            }

            //若已经编译过,找出已编译好的类型
            Assembly ass = m_CompiledAssembly[Express] as Assembly;

            string fullClassName;
            MethodInfo mdInfo = FindMothod(ass, ClassMainName, out fullClassName);

            object objInstance = ass.CreateInstance(fullClassName, false,
                        BindingFlags.CreateInstance, null, null,
                        System.Globalization.CultureInfo.CurrentCulture, null);

            return InvokeMethod(objInstance, mdInfo, null);
        }

        /// <summary>
        /// Maps an expression, or a type name plus newline plus path, to the assembly compiled for
        /// it; entries are never removed.
        /// </summary>
        private static Hashtable m_CompiledAssembly = new Hashtable();

        /// <summary>
        /// One CompilerParameters shared by every compile; Compile builds its references once.
        /// </summary>
        private static CompilerParameters m_cp = new CompilerParameters();

        /// <summary>
        /// 同步访问信号量
        /// </summary>
        private static readonly object m_lock = new object();

        #region IDisposable 成员

        /// <summary>
        /// Only clears this object's references; the static helpers may still hold the same
        /// assembly in m_CompiledAssembly.
        /// </summary>
        public void Dispose()
        {
            this.m_Instance = null;
            this.m_Assembly = null;
        }

        #endregion
    }
}
