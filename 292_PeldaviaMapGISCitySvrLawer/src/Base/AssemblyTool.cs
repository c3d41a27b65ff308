/*
 * Maps a load code and a service name to an assembly name and a type name read from an XML
 * reflection file, then creates that type by reflection. IFrameworkInstance and IPlugInstance only
 * pick the file and call IInstance, which calls GetAssembly for the lookup and then Assembly.Load
 * plus CreateInstance. Two lazily created static dictionaries are shared by all calls: one caches
 * lookup results keyed by load code and lowercased service name, the other caches created objects
 * keyed by file path, load code and service name, so every caller with the same key gets the same
 * object. Refresh empties both, and the next calls read the XML again and build new instances.
 * ServerName must not be null because each entry point calls ToLower on it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Xml.Linq;

namespace Peldavia.MapGISCitySvr.Lawer.Base {
    #region AssemblyTool  
    /// <summary>
    ///     类名:AssemblyTool
    ///     大概作用:提供加载程序集以及实例化对象集的功能
    /// </summary>
    public sealed class AssemblyTool {
        // 字段
        // 程序集缓存池(这样可以加快反射的速度)
        private static Dictionary<string, string> assemcachepool;
        // 存放类实例对象的缓存池(主要为了加快程序的效率)
        private static Dictionary<string, object> objcachepool;
        /// <summary>
        /// 获取AssemblyDoc中的反射项
        /// </summary>
        /// <param name="AssemblyDocPath">反射文件路径</param>
        /// <param name="AssemblyObj">目标加载码</param>
        /// <param name="ServerName">服务名称,此参数用于确定目录程序集的策略</param>
        /// <param name="Library">反射库路径</param>
        /// <param name="NameSpaceAndClass">命名空间及类名</param>
        /// <returns>true代表成功,false代表失败</returns>
        public static bool GetAssembly(string AssemblyDocPath, string AssemblyObj, string ServerName, out string Library, out string NameSpaceAndClass) {
            // The whole file is parsed on every call, before the lookup cache in the other
            // overload is checked.
            return GetAssembly(XDocument.Load(AssemblyDocPath), AssemblyObj, ServerName, out Library, out NameSpaceAndClass);
        }
        /// <summary>
        /// 从指定的AssemblyDoc中获取反射项
        /// </summary>
        /// <param name="AssemblyDoc">指定的AssemblyDoc</param>
        /// <param name="AssemblyObj">目标加载码</param>
        /// <param name="ServerName">服务名称,此参数用于确定目录程序集的策略</param>
        /// <param name="Library">反射库路径</param>
        /// <param name="NameSpaceAndClass">命名空间及类名</param>
        /// <returns>true代表成功,false代表失败</returns>
        public static bool GetAssembly(XDocument AssemblyDoc, string AssemblyObj, string ServerName, out string Library, out string NameSpaceAndClass) {
            // Lowercasing makes the LinkGroup match case-insensitive and keeps cache keys the same
            // for "Map" and "map".
            ServerName = ServerName.ToLower();
            // 缓存命中测试
            string hitcachestr = "";
            // A hit stores "Library$NameSpaceAndClass". For example, "MapLib$Ns.MapSvc" splits
            // into MapLib and Ns.MapSvc.
            if (AssemCachePool.TryGetValue(AssemblyObj + "$" + ServerName, out hitcachestr)) {
                string[] Subs = hitcachestr.Split('$');
                // A value that does not split into exactly two parts is ignored, and the full XML
                // lookup runs instead.
                if (Subs.Length == 2) {
                    Library = Subs[0];
                    NameSpaceAndClass = Subs[1];
                    return true;
                }
            }

            #region  定义临时变量


            // 用来存储AssemblyGroup(AssemblyObj对应的那一项)元素
            XElement AssemblyGroup = null;
            // Takes the first AssemblyGroup whose AssemblyObj attribute equals the load code
            // exactly, with case kept. Every AssemblyGroup before it needs that attribute, or
            // reading Value fails.
            foreach (XElement Element in AssemblyDoc.Root.Elements()) {
                if (Element.Name != "AssemblyGroup") {
                    continue;
                }

                if (Element.Attribute("AssemblyObj").Value != AssemblyObj) {
                    continue;
                }
                AssemblyGroup = Element;
                break;
            }
            // 没有找到对应的加载码项
            if (AssemblyGroup == null) {
                Library = "";
                NameSpaceAndClass = "";
                return false;
            }
            // 用来存储具体目录的LinkGroup元素  
            XElement LinkGroup = null;
            // Looks for the LinkGroup whose ServiceName attribute, lowercased, equals the
            // lowercased service name.
            foreach (XElement Element in AssemblyDoc.Root.Elements()) {
                if (Element.Name != "LinkGroup") {
                    continue;
                }
                if (Element.Attribute("ServiceName").Value.ToLower() != ServerName) {
                    continue;
                }
                LinkGroup = Element;
                break;
            }
            // An empty service name drops any LinkGroup match, so the default rules below decide.
            if (string.IsNullOrEmpty(ServerName)) {
                LinkGroup = null;
            }
            // 一级加载项
            string FirstAssemblyObj = "";
            if (LinkGroup != null) {
                // Inside each LinkItem, the scan stops at the first child that is not an
                // AssemblyGroup holding the load code. When that child matches, the element right
                // after it must be an AssemblyItem, and its text is the chosen item code.
                foreach (XElement Element in LinkGroup.Elements()) {
                    if (Element.Name.LocalName != "LinkItem") {
                        continue;
                    }
                    foreach (XElement ChElement in Element.Elements()) {
                        if (ChElement.Name.LocalName != "AssemblyGroup" || ChElement.Value != AssemblyObj) {
                            break;
                        }
                        if ((ChElement.NextNode as XElement).Name.LocalName == "AssemblyItem") {
                            FirstAssemblyObj = (ChElement.NextNode as XElement).Value;
                            break;
                        }
                    }
                    // The first LinkItem that yields a code wins, and later ones are not read.
                    if (FirstAssemblyObj != "") {
                        break;
                    }
                }
            }
            // 如果上面没有找到FirstAssemblyObj 该处我们将运用回溯的原理 以查找默认加载 首先应该验证此时的目录中是否具有DefObj属性的定义
            if (string.IsNullOrEmpty(FirstAssemblyObj)) {
                if (AssemblyGroup.Attribute("DefObj") != null) {
                    FirstAssemblyObj = AssemblyGroup.Attribute("DefObj").Value;
                }
            }
            // 如果上面无DefObj属性的定义 那么将加载子加载项的第一项
            if (string.IsNullOrEmpty(FirstAssemblyObj)) {
                foreach (XElement Element in AssemblyGroup.Elements()) {
                    if (Element.Name != "AssemblyItem") {
                        continue;
                    }
                    // Reads the AssemblyObj child of the first AssemblyItem, so that item must
                    // have one.
                    FirstAssemblyObj = Element.Element("AssemblyObj").Value;
                    break;
                }
            }
            // 如果没有找到FirstAssemblyObj 那么 就没有该项的配置 直接返回false
            if (string.IsNullOrEmpty(FirstAssemblyObj)) {
                Library = "";
                NameSpaceAndClass = "";
                return false;
            }

            #endregion

            #region 定义输出参数变量

            Library = "";
            NameSpaceAndClass = "";
            XElement Identify = null;
            // Finds the AssemblyItem whose AssemblyObj child equals the chosen code, then reads
            // its Library and NameSpaceAndClass children. If a child name repeats, the last value
            // wins.
            foreach (XElement Element in AssemblyGroup.Elements()) {
                if (Element.Name.LocalName != "AssemblyItem") {
                    continue;
                }
                foreach (XElement inner in Element.Elements()) {
                    if (inner.Name.LocalName != "AssemblyObj") {
                        continue;
                    }
                    if (inner.Value != FirstAssemblyObj) {
                        continue;
                    }
                    Identify = inner;
                    break;
                }
                if (Identify != null) {
                    foreach (XElement inner in Element.Elements()) {
                        if (inner.Name.LocalName == "Library") {
                            Library = inner.Value;
                        }
                        if (inner.Name.LocalName == "NameSpaceAndClass") {
                            NameSpaceAndClass = inner.Value;
                        }
                    }
                    break;
                }

            }
            // The chosen code may name no item in this group, for example a DefObj that points
            // nowhere. The result is then false.
            if (Identify == null) {
                Library = "";
                NameSpaceAndClass = "";
                return false;
            }
            // An incomplete item returns false and is not cached, so it is looked up again next
            // time. The out values may still hold whichever part was found. Only complete results
            // reach the cache.
            if (string.IsNullOrEmpty(Library) || string.IsNullOrEmpty(NameSpaceAndClass)) {
                return false;
            }
            // 将命中结果存储到程序集缓存池
            AssemCachePool.Add(AssemblyObj + "$" + ServerName, Library + "$" + NameSpaceAndClass);
            return true;

            #endregion
        }
        /// <summary>
        ///     名称:Refresh
        ///     大概作用:刷新
        /// </summary>
        public static void Refresh() {
            // Clears both caches but does not unload any assembly. Objects already handed out keep
            // working.
            AssemCachePool.Clear();
            ObjCachePool.Clear();
        }
        /// <summary>
        /// 名称:IInstance
        /// 大概作用:指定反射类型自动创建该类型的实例
        /// </summary>
        /// <typeparam name="T">类型参数</typeparam>
        /// <param name="AssemblyDocPath">反射文件路径</param>
        /// <param name="AssemblyObj">目标加载码</param>
        /// <param name="ServerName">服务名称,此参数用于确定目录程序集的策略</param>
        /// <returns>返回指定类型的实例</returns>
        public static T IInstance<T>(string AssemblyDocPath, string AssemblyObj, string ServerName) {
            // The service name is part of the object cache key, so one load code can give
            // different instances per service.
            ServerName = ServerName.ToLower();

            #region 缓存操作以优化反射代码


            object instance = null;
            // A cached object is returned as is, which means every caller with this key shares one
            // instance.
            if (ObjCachePool.TryGetValue(AssemblyDocPath + "$" + AssemblyObj + "$" + ServerName, out instance)) {
                if (instance != null) {
                    return (T)instance;
                }
            }

            #endregion

            #region 检查相关文件是否完整


            // Checks the file exists before parsing it, so a missing file gives this message
            // rather than a parser error.
            if (!File.Exists(AssemblyDocPath)) {
                throw (new Exception("没有找到反射文件" + AssemblyDocPath));
            }
            // 获取反射配置
            string Library = "";
            string NameSpaceAndClass = "";
            if (!GetAssembly(AssemblyDocPath, AssemblyObj, ServerName, out Library, out NameSpaceAndClass)) {
                throw (new Exception("反射配置文件中没有加载码是" + AssemblyObj + "的反射项"));
            }

            #endregion

            #region 加载程序集实例化对象

            try {
                // Library is passed to Assembly.Load as an assembly name, not a file path.
                // CreateInstance needs a public parameterless constructor and returns null when
                // the type name is not found in that assembly.
                object obj = Assembly.Load(Library).CreateInstance(NameSpaceAndClass);
                if (obj == null) {
                    throw (new Exception("没有找到类型" + NameSpaceAndClass));
                }
                // Checks the key before adding, so a second instance for the same key is returned
                // but not cached.
                if (!ObjCachePool.ContainsKey(AssemblyDocPath + "$" + AssemblyObj + "$" + ServerName)) {
                    //  放入到缓存池
                    ObjCachePool.Add(AssemblyDocPath + "$" + AssemblyObj + "$" + ServerName, obj);
                }
                // A type that does not implement T fails in this cast. Like the null case above,
                // that error is caught below.
                return (T)obj;
            } catch (Exception error) {
                // Every failure inside the try becomes a plain Exception that keeps only the inner
                // error's message, and the result is not cached.
                throw (new Exception("实例化失败,可能的原因是:" + error.Message + "请检查反射配置文件"));
            }

            #endregion
        }
        /// <summary>
        ///     名称:IFrameworkInstance
        ///     大概作用:反射框架Model获取对象实例
        /// </summary>
        /// <typeparam name="T">实例类型</typeparam>
        /// <param name="AssemblyObj">目标加载码</param>
        /// <param name="ServerName">服务名称,此参数用于确定目录程序集的策略</param>
        /// <returns>返回值:实例</returns>
        public static T IFrameworkInstance<T>(string AssemblyObj, string ServerName) {
            ServerName = ServerName.ToLower();
            // Builds the path by plain concatenation, so EnvironmentTool.AssemplyPath is expected
            // to end with a directory separator.
            return IInstance<T>(EnvironmentTool.AssemplyPath + "Assembly.xml", AssemblyObj, ServerName);
        }
        /// <summary>
        ///     名称:IPlugInstance
        ///     大概作用:反射插件获取对象实例
        /// </summary>
        /// <typeparam name="T">实例类型</typeparam>
        /// <param name="AssemblyPath">插件的反射文件路径</param>
        /// <param name="AssemblyObj">目标加载码</param>
        /// <param name="ServerName">服务名称,此参数用于确定目录程序集的策略</param>
        /// <returns>返回值:实例</returns>
        public static T IPlugInstance<T>(string AssemblyPath, string AssemblyObj, string ServerName) {
            ServerName = ServerName.ToLower();
            // Same as the framework variant, but the caller supplies the reflection file path, so
            // plugins can keep their own file and cache keys.
            return IInstance<T>(AssemblyPath, AssemblyObj, ServerName);
        }
        /// <summary>
        ///     字段名:AssemCachePool
        ///     大概作用:程序集缓存池
        /// </summary>
        /// <value>值:Dictionary类型</value>
        private static Dictionary<string, string> AssemCachePool {
            // The dictionary is created on first use and survives until the process ends. Refresh
            // clears it but does not replace it.
            get {
                if (assemcachepool != null) {
                    return assemcachepool;
                }
                assemcachepool = new Dictionary<string, string>();
                return assemcachepool;
            }
            set {
                assemcachepool = value;
            }
        }
        /// <summary>
        ///     字段名:objcachepool
        ///     大概作用:类型缓存池
        /// </summary>
        /// <value>值:Dictionary类型</value>
        private static Dictionary<string, object> ObjCachePool {
            get {
                if (objcachepool != null) {
                    return objcachepool;
                }
                objcachepool = new Dictionary<string, object>();
                return objcachepool;
            }
            set {
                objcachepool = value;
            }
        }
    }
    #endregion
}
