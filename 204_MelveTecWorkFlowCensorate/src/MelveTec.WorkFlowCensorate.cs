/*
 * Runs add-in review hooks around workflow stages (case creation, handover, archiving, accepter
 * lookup) and folds their answers into one Receipt. Initializtion.LoadAddins scans an add-in
 * folder for DLLs. For each one it builds an Investigator, which loads the assembly, finds the
 * CensorBase subclass marked with EntryAttribute and creates an instance. Each Investigator is
 * added to the process-wide InvestigatorQueue, which drops entries with a repeated UID.
 * Dispatcher.Apply maps a CensorType to the matching hook, calls it on every queued plugin in
 * queue order with the same argument object, and merges the returned receipts with Receipt.Combin.
 * Plugins must be loaded before Apply is called; with an empty queue each of the eight stages
 * returns a new passing receipt.
 */
using System;
using System.Reflection;
using System.IO;
using MelveTec.WorkFlowCensorate.Interface;
using MelveTec.WorkFlowCensorate.Argument;
using log4net;
using System.Collections;

namespace MelveTec.WorkFlowCensorate
{
    /// <summary> 所返回的审查讯息封装
    /// </summary>
    public class Receipt
    {
        /// <summary>
        /// 错误信息回执
        /// </summary>
        private string m_Reply;
        /// <summary>
        /// 自定义结果码
        /// </summary>
        private string m_CustomResultCode;
        /// <summary>
        /// 审查通过标志
        /// </summary>
        private bool m_Pass = true;
        /// <summary>
        /// 审查结果已被修改
        /// </summary>
        private bool m_IsRevised = false;
        /// <summary>
        /// 构造
        /// </summary>
        public Receipt()
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="bPass">是否通过</param>
        /// <param name="bRevised">是否修改结果</param>
        public Receipt(bool bPass, bool bRevised)
        {
            // Lets a caller build a receipt that already carries a verdict; the parameterless
            // constructor leaves Pass true and IsRevised false, the neutral starting point that
            // Combin folds into.
            m_Pass = bPass;
            m_IsRevised = bRevised;
        }

        /// <summary>
        /// 是否通过
        /// </summary>
        public bool Pass
        {
            get { return m_Pass; }
            set { m_Pass = value; }
        }

        /// <summary>
        /// 审查结果是否作过修改
        /// </summary>
        public bool IsRevised
        {
            get { return m_IsRevised; }
            set { m_IsRevised = value; }
        }

        /// <summary>
        /// 审查通过时，返回的讯息；不通过，则会返回失败的原因
        /// </summary>
        public string Reply
        {
            get { return m_Reply; }
            set { m_Reply = value; }
        }

        /// <summary>
        /// 自定义结果码
        /// </summary>
        public string CustomResultCode
        {
            get { return m_CustomResultCode; }
            set { m_CustomResultCode = value; }
        }

        /// <summary>
        /// 合并Receipt对象实例
        /// </summary>
        /// <param name="cep"></param>
        public Receipt Combin(Receipt cep)
        {
            // A hook that returns null, as every CensorBase default does, leaves the merged
            // receipt unchanged.
            if (cep == null) return this;
            // Pass is an AND across receipts, so one rejecting plugin fails the whole stage;
            // IsRevised is an OR, so one revising plugin marks the result revised.
            m_Pass = m_Pass && cep.Pass;
            m_IsRevised = m_IsRevised || cep.IsRevised;
            // Replies are appended in merge order with no separator, e.g. "A;" then "B;" gives
            // "A;B;". Concatenating two null strings yields an empty string, so after any non-null
            // merge Reply is "" rather than null. CustomResultCode is not merged and keeps this
            // receipt's value.
            m_Reply += cep.Reply;

            // Returns this same instance, not a copy, so the receiver itself is modified and calls
            // can be chained.
            return this;
        }
    }

    /// <summary>
    /// 可扩展的环节类型
    /// </summary>
    public enum CensorType
    {
        /// <summary> 创建实例之前
        /// </summary>
        CreateInstance_Before,
        /// <summary> 创建实例之后
        /// </summary>
        CreateInstance_End,
        /// <summary> 移交之前
        /// </summary>
        Handover_Before,
        /// <summary> 移交之后
        /// </summary>
        Handover_End,
        /// <summary> 归档之前
        /// </summary>
        Archive_Before,
        /// <summary> 归档之后
        /// </summary>
        Archive_End,
        /// <summary> 查询接受人之前
        /// </summary>
        QueryAccepter_Before,
        /// <summary> 查询接受人之后
        /// </summary>
        QueryAccepter_End,
        // The names the workflow engine's injection points use for the same stages.
        CreateCase_Before = CreateInstance_Before,
        /// <summary>
        /// Each alias shares the numeric value of the member it is set to, so Dispatcher.Apply
        /// handles e.g. Handover_After through the Handover_End case; ToString on such a value may
        /// give either name.
        /// </summary>
        CreateCase_After = CreateInstance_End,
        Handover_After = Handover_End,
        Archive_After = Archive_End,
        QueryAccepter_After = QueryAccepter_End,
    }

    /// <summary> 入口标记 
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class EntryAttribute : Attribute
    {
    }
}

namespace MelveTec.WorkFlowCensorate.Argument
{
    /// <summary>
    /// 业务数据及场景
    /// </summary>
    public class DataScene
    {
        /// <summary>
        /// 工作流的实例ID号
        /// </summary>
        long m_StepID0;
        /// <summary>
        /// 流程的登记号
        /// </summary>
        string m_CaseNo;
        /// <summary>
        /// 已被移交至环节的ID
        /// </summary>
        int m_FlowID;
        /// <summary>
        /// 激活的ID
        /// </summary>
        int m_ActiveID;
        /// <summary>
        /// 经办人ID
        /// </summary>
        int m_UndertakenManID;

        /// <summary>
        /// 工作流的实例ID号
        /// </summary>
        public long StepID0
        {
            get { return m_StepID0; }
            set { m_StepID0 = value; }
        }

        /// <summary>
        /// 流程的登记号
        /// </summary>
        public string CaseNo
        {
            get { return m_CaseNo; }
            set { m_CaseNo = value; }
        }

        /// <summary>
        /// 已被移交至环节的ID
        /// </summary>
        public int FlowID
        {
            get { return m_FlowID; }
            set { m_FlowID = value; }
        }

        /// <summary>
        /// 激活的ID
        /// </summary>
        public int ActiveID
        {
            get { return m_ActiveID; }
            set { m_ActiveID = value; }
        }

        /// <summary>
        /// 经办人ID
        /// </summary>
        public int UndertakenManID
        {
            get { return m_UndertakenManID; }
            set { m_UndertakenManID = value; }
        }

        /// <summary>
        /// 获取参数的自描述信息
        /// </summary>
        public virtual string ArgDescription
        {
            get
            {
                // Derived argument types can override this to describe themselves; the base text
                // is a fixed placeholder.
                return "这是参数的自描述信息，供开发时参考";
            }
        }

        /// <summary>
        /// 构造
        /// </summary>
        public DataScene()
        {
        }
    }

    /// <summary>
    /// Dispatcher passes creation-stage arguments to plugins typed as plain DataScene, so a plugin
    /// must cast to this type itself to read CaseName.
    /// </summary>
    public class CreateInstanceArg : DataScene
    {
        /// <summary>
        /// 不同的类型的案件于系统中的名字不同
        /// </summary>
        string m_CaseName;

        /// <summary>
        /// 不同的类型的案件于系统中的名字不同
        /// </summary>
        public string CaseName
        {
            get { return m_CaseName; }
            set { m_CaseName = value; }
        }
    }
}

namespace MelveTec.WorkFlowCensorate
{
    /// <summary>
    /// 审查者（插件）
    /// </summary>
    class Investigator
    {
        /// <summary>
        /// 全部类型名称
        /// </summary>
        string m_TypeName;
        /// <summary>
        /// 插件完整路径及名称
        /// </summary>
        string m_DllPath;
        /// <summary>
        /// Cached plugin object, set only when the plugin reports IsReusable; otherwise it stays
        /// null and every read of Censor creates a new instance.
        /// </summary>
        CensorBase m_CensorBase;

        /// <summary>
        /// 获取插件包名称（带'.dll'的扩展名）
        /// </summary>
        public string DllName
        {
            // Takes the text after the last backslash; with no backslash LastIndexOf returns -1,
            // so the whole path is returned.
            get { return m_DllPath.Substring(m_DllPath.LastIndexOf("\\") + 1); }
        }

        /// <summary>
        /// 全限定类型名称
        /// </summary>
        public string TypeName { get { return m_TypeName; } }

        /// <summary>
        /// Identity used by InvestigatorQueue.Add to drop duplicates: the upper-cased path, plus
        /// the type name when one was given, hashed to a decimal string. The path part is therefore
        /// compared case-insensitively but the type name is not. String hash codes are only
        /// comparable within one running process.
        /// </summary>
        public string UID
        {
            get
            {
                string str = m_DllPath.ToUpper();
                if (!string.IsNullOrEmpty(m_TypeName))
                    str += m_TypeName;

                return str.GetHashCode().ToString();
            }
        }

        /// <summary>
        /// 由DLL包和非外部暴露类名构造
        /// </summary>
        /// <param name="DllName">插件包名称（带'.dll'的扩展名）</param>
        /// <param name="ClassName">类型全名（含命名空间）</param>
        public Investigator(string DllName, string ClassName)
        {
            // Both names are required here; a full DLL path with no class name goes through the
            // other constructor.
            if (string.IsNullOrEmpty(DllName) || string.IsNullOrEmpty(ClassName))
                throw new ArgumentException("DllName OR ClassName is Null!");

            m_TypeName = ClassName;
            // The DLL is looked up under the application's bin folder, not under the add-in folder
            // LoadAddins scans; e.g. DllName "A.dll" with base directory "C:\site\" gives
            // "C:\site\bin\A.dll".
            m_DllPath = AppDomain.CurrentDomain.BaseDirectory + @"bin\" + DllName;
            // Reading Censor loads and instantiates the plugin at once, so a bad DLL or type name
            // fails during construction rather than at the first hook call.
            if (Censor == null) throw new ArgumentException("创建工作流插件实例错误!");
        }

        /// <summary>
        /// 由完整路径的DLL包构造
        /// </summary>
        /// <param name="DllPath">插件包名称（含完整路径）</param>
        public Investigator(string DllPath)
        {
            // Existence is checked first so that a missing file surfaces as an ArgumentException
            // naming the path.
            if (string.IsNullOrEmpty(DllPath) || !File.Exists(DllPath)) //插件包不存在
                throw new ArgumentException("Cannot find Dll:[" + DllPath + "]!");

            // m_TypeName stays null, which makes GetObjInstance search the assembly for the class
            // marked with EntryAttribute.
            m_DllPath = DllPath;
            if (Censor == null) throw new ArgumentException("创建工作流插件实例错误!");
        }

        /// <summary>
        /// 初始化插件
        /// </summary>
        public CensorBase Censor
        {
            get
            {
                // When the plugin is not reusable, this builds a fresh instance on every read,
                // including the read made in the constructor, so Dispatcher gets a new object for
                // each hook call.
                CensorBase censor = m_CensorBase;
                if (censor == null)
                {
                    censor = GetObjInstance(m_DllPath, m_TypeName) as CensorBase;
                    // Reached both when GetObjInstance returns null (missing file or no matching
                    // type) and when the created object is not a CensorBase.
                    if (censor == null) throw new Exception("创建工作流插件实例错误!");
                    if (censor.IsReusable)
                        m_CensorBase = censor;
                }

                return censor;
            }
        }

        /// <summary>
        /// 获取DLL包中的对象实例
        /// </summary>
        /// <param name="dllpath">实例化的Dll名称和路径</param>
        /// <param name="TypeName">实例化的类型</param>
        /// <returns></returns>
        object GetObjInstance(string dllpath, string TypeName)
        {
            // Returns a new instance of TypeName, or of the first CensorBase subclass marked with
            // EntryAttribute when TypeName is empty. It returns null for an empty path, a missing
            // file or no matching type; load and creation errors are logged and rethrown wrapped.
            logger.Info("加载'" + dllpath + "'中的'" + TypeName + "'工作流插件对象实例");

            if (!string.IsNullOrEmpty(dllpath))
            {
                try
                {
                    if (File.Exists(dllpath))
                    {
                        #region 加载Dll包
                        // Reads only the assembly identity from the file, then loads by that
                        // identity rather than by path.
                        AssemblyName dllName = AssemblyName.GetAssemblyName(dllpath);
                        Assembly pAsm = Assembly.Load(dllName);

                        if (pAsm != null)
                        {
                            // Looks for an assembly with the same full name among those already
                            // loaded in the current domain and uses that object for the type
                            // lookups below.
                            Assembly[] dlls = AppDomain.CurrentDomain.GetAssemblies();
                            for (int i = 0; i < dlls.Length; i++)
                            {
                                if (dlls[i].FullName == pAsm.FullName)
                                {
                                    pAsm = dlls[i];
                                    break;
                                }
                            }
                        #endregion

                            Type type = null;
                            #region 确认类型
                            if (string.IsNullOrEmpty(TypeName))
                            {	//获取所以类型
                                // Only reached through the path-only constructor: types are
                                // checked in the order GetTypes returns them and the first match
                                // wins.
                                Type[] types = pAsm.GetTypes();
                                if (types != null && types.Length > 0)
                                {
                                    //寻找所有合适的类型
                                    for (int i = 0; i < types.Length; i++)
                                    {
                                        // IsSubclassOf excludes CensorBase itself. The type must
                                        // derive from it and carry EntryAttribute directly,
                                        // because attributes are read without inheritance, which
                                        // matches Inherited = false on the attribute.
                                        if (types[i].IsSubclassOf(typeof(CensorBase)))
                                        {
                                            object[] attrs = types[i].GetCustomAttributes(false);
                                            if (attrs != null && attrs.Length > 0)
                                            {
                                                foreach (Object attr in attrs)
                                                {
                                                    if (attr is EntryAttribute)
                                                    {
                                                        type = types[i];
                                                        // The found name replaces the empty argument so
                                                        // CreateInstance below resolves the same type.
                                                        TypeName = type.FullName;
                                                        break;
                                                    }
                                                }
                                            }
                                            // Leaves the outer type loop once a match is found;
                                            // the break above only left the attribute loop.
                                            if (type != null) break;
                                        }
                                    }//for
                                }
                            }
                            else
                            {
                                // Exact, case-sensitive lookup by full name; an unknown name gives
                                // null and the method then returns null.
                                type = pAsm.GetType(TypeName);
                            }
                            #endregion

                            if (type != null)
                            {
                                // Creates the object through its parameterless constructor,
                                // matching the type name case-sensitively.
                                object ojb = pAsm.CreateInstance(TypeName, false,
                                    BindingFlags.CreateInstance, null, null, null, null);
                                logger.Info("成功创建工作流实例" + type.ToString());

                                return ojb;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure during the load is logged with its full text and rethrown
                    // wrapped, with the original kept as InnerException.
                    Exception ee = new Exception("当创建工作流插件实例时发生错误!", e);
                    logger.Error("当创建工作流插件实例时发生错误!" + e.ToString());

                    throw ee;
                }
            }
            // Null signals that nothing was created; the Censor property turns it into an
            // exception.
            return null;
        }

        private static ILog logger = LogManager.GetLogger(typeof(Investigator));
    }
}

namespace MelveTec.WorkFlowCensorate
{
    /// <summary>
    /// 工作流审查插件基类
    /// </summary>
    public class CensorBase
    : IHandover, ICreateInstance, IArchive
    {
        /// <summary>
        /// 是否可复用实例
        /// </summary>
        public virtual bool IsReusable
        {
            // With true, Investigator keeps one plugin instance for as long as it stays in the
            // queue; a plugin that overrides this with false gets a new instance for each hook
            // call.
            get { return true; }
        }


        #region IHandover 成员
        /// <summary>
        /// 查询接受人之前
        /// </summary>
        /// <param name="Scene"></param>
        /// <returns></returns>
        public virtual Receipt QueryAccepter_Before(QueryAccepterArg Scene)
        {
            // Every hook returns null by default, and Receipt.Combin ignores null, so a plugin
            // overrides only the stages it needs without affecting the others.
            return null;
        }
        /// <summary>
        /// 查询接受人之后
        /// </summary>
        /// <param name="Scene"></param>
        /// <returns></returns>
        public virtual Receipt QueryAccepter_End(QueryAccepterArg Scene)
        {
            return null;
        }

        /// <summary>
        /// 移交之前
        /// </summary>
        /// <param name="Scene"></param>
        /// <returns></returns>
        public virtual Receipt Handover_Before(HandoverArg Scene)
        {
            return null;
        }

        /// <summary>
        /// 移交之后
        /// </summary>
        /// <param name="Scene"></param>
        /// <returns></returns>
        public virtual Receipt Handover_End(HandoverArg Scene)
        {
            return null;
        }

        #endregion

        #region ICreateInstance 成员

        /// <summary>
        /// 创建实例之前
        /// </summary>
        /// <param name="Scene"></param>
        /// <returns></returns>
        public virtual Receipt CreateInstance_Before(DataScene Scene)
        {
            return null;
        }

        /// <summary>
        /// 创建实例之后
        /// </summary>
        /// <param name="Scene"></param>
        /// <returns></returns>
        public virtual Receipt CreateInstance_End(DataScene Scene)
        {
            return null;
        }

        #endregion
        #region IArchive 成员

        /// <summary>
        /// 归档之前
        /// </summary>
        /// <param name="Scene"></param>
        /// <returns></returns>
        public virtual Receipt Archive_Before(ArchiveArg Scene)
        {
            return null;
        }

        /// <summary>
        /// 归档之后
        /// </summary>
        /// <param name="Scene"></param>
        /// <returns></returns>
        public virtual Receipt Archive_End(ArchiveArg Scene)
        {
            return null;
        }

        #endregion
    }
}

namespace MelveTec.WorkFlowCensorate.Argument
{
    /// <summary>
    /// 查询接受者的业务数据别和场景
    /// </summary>
    public class QueryAccepterArg : DataScene
    {
        /// <summary>
        /// 决定往哪个方向寻找权限
        /// </summary>
        int m_HandoverDirection;
        System.Web.UI.WebControls.TreeNode m_treeNode;
        bool m_bFilter;
        bool m_showFilter;
        int m_BackActiveID;

        /// <summary>
        /// 决定往哪个方向寻找权限
        /// </summary>
        public int HandoverDirection
        {
            get { return m_HandoverDirection; }
            set { m_HandoverDirection = value; }
        }

        public System.Web.UI.WebControls.TreeNode treeNode
        {
            get { return m_treeNode; }
            set { m_treeNode = value; }
        }

        public bool bFilter
        {
            get { return m_bFilter; }
            set { m_bFilter = value; }
        }

        public bool ShowFilter
        {
            get { return m_showFilter; }
            set { m_showFilter = value; }
        }

        public int BackActiveID
        {
            get { return m_BackActiveID; }
            set { m_BackActiveID = value; }
        }
    }
}

namespace MelveTec.WorkFlowCensorate.Argument
{
    /// <summary>
    /// 移交的业务数据及场景
    /// </summary>
    public class HandoverArg : DataScene
    {
        /// <summary>
        /// 决定往哪个方向触发
        /// </summary>
        int m_HandoverDirection;
        /// <summary>
        /// 所有可能的接受者（插件可删除或改变其中的选项）
        /// </summary>
        Hashtable m_Hash = new Hashtable();

        /// <summary>
        /// 决定往哪个方向触发
        /// </summary>
        public int HandoverDirection
        {
            get { return m_HandoverDirection; }
            set { m_HandoverDirection = value; }
        }

        /// <summary>
        /// 所有可能的接受者（插件可删除或改变其中的选项）
        /// </summary>
        public Hashtable HashAcceptor { get { return m_Hash; } }
    }
}

namespace MelveTec.WorkFlowCensorate
{
    #region class InvestigatorQueue

    /// <summary>
    /// Process-wide list of loaded plugins, kept in insertion order. Dispatcher walks it in that
    /// order for every stage, so the order decides how replies are concatenated and in what
    /// sequence plugins see changes to shared arguments.
    /// </summary>
    class InvestigatorQueue : System.Collections.CollectionBase
    {
        static InvestigatorQueue m_Instance;

        public static InvestigatorQueue Instance
        {
            get
            {
                // Created on first use and kept in a static field for the life of the application
                // domain.
                if (m_Instance == null)
                    m_Instance = new InvestigatorQueue();
                return m_Instance;
            }
        }

        /// <summary>
        /// Private so that Instance is the only way to reach the queue.
        /// </summary>
        private InvestigatorQueue()
        {
        }

        /// <summary>
        /// 添加对象到管理器
        /// </summary>
        /// <param name="Inves">审查插件</param>
        public void Add(Investigator Inves)
        {
            // Null is ignored, and an Investigator whose UID matches an existing entry is not
            // added, so the first entry is kept. Loading the same folder twice adds nothing new,
            // although each plugin is still instantiated again by its Investigator constructor.
            if (Inves == null) return;
            bool dup = false;
            foreach (Investigator investigator in this.InnerList)
            {
                if (Inves.UID == investigator.UID)
                    dup = true;
            }
            if (!dup) this.InnerList.Add(Inves);
        }
    }

    #endregion
}

namespace MelveTec.WorkFlowCensorate
{
    /// <summary>
    /// 初始化及状态控制
    /// </summary>
    public class Initializtion
    {
        /// <summary>
        /// 从默认Addins路径加载
        /// </summary>
        public static void LoadAddins()
        {
            // Uses bin\WorkflowAddins under the application base directory.
            LoadAddins(m_AddinPath);
        }

        /// <summary>
        /// 从Addins路径加载
        /// </summary>
        /// <param name="AddinPath"></param>
        public static void LoadAddins(string AddinPath)
        {
            // A null or empty argument falls back to the default folder; a folder that does not
            // exist loads nothing and raises no error.
            AddinPath = string.IsNullOrEmpty(AddinPath) ? m_AddinPath : AddinPath;

            if (Directory.Exists(AddinPath))
            {
                logger.Info("开始加载插件");

                // Only *.dll files directly in the folder are taken. Each must contain a
                // CensorBase subclass marked with EntryAttribute, or its Investigator constructor
                // throws. Directory.GetFiles promises no order, and that order becomes the
                // plugins' run order.
                string[] dlls = Directory.GetFiles(AddinPath, "*.dll");
                if (dlls != null && dlls.Length > 0)
                {
                    foreach (string dllpath in dlls)
                    {
                        try
                        {
                            Investigator inv = new Investigator(dllpath);
                            InvestigatorQueue.Instance.Add(inv);

                            logger.Info("添加文件'" + dllpath + "'到插件队列。");
                        }
                        catch (Exception e)
                        {
                            // Rethrowing ends the loop, so DLLs after a failing one are not loaded
                            // while those before it stay in the queue.
                            throw e;
                        }
                    }
                }
            }
        }
        private static ILog logger = LogManager.GetLogger(typeof(Initializtion));

        /// <summary>
        /// Static fields are initialised before LoadAddins first runs, so the default path is ready
        /// for both overloads.
        /// </summary>
        private static string m_AddinPath =
            AppDomain.CurrentDomain.BaseDirectory + @"bin\WorkflowAddins\";
    }
}

namespace MelveTec.WorkFlowCensorate
{
    /// <summary>
    /// 审查调遣者（触发器）
    /// </summary>
    public class Dispatcher
    {
        /// <summary>
        /// Lazily created single instance; it holds no plugin state and reads
        /// InvestigatorQueue.Instance on every stage call.
        /// </summary>
        static Dispatcher m_Instance;

        public static Dispatcher Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new Dispatcher();
                return m_Instance;
            }
        }

        #region Method
        /// <summary>
        /// 在各个环节运行插件
        /// </summary>
        /// <param name="Data">数据场景</param>
        /// <param name="type">在哪个环节触发</param>
        public Receipt Apply(DataScene Data, CensorType type)
        {
            // Aliases such as Archive_After share values with these members and land in the same
            // cases; only a value outside the eight defined ones reaches the default.
            switch (type)
            {
                case CensorType.CreateInstance_Before: return CreateInstance_Before(Data);
                case CensorType.CreateInstance_End: return CreateInstance_End(Data);
                case CensorType.Archive_Before: return Archive_Before(Data);
                case CensorType.Archive_End: return Archive_End(Data);
                case CensorType.Handover_Before: return Handover_Before(Data);
                case CensorType.Handover_End: return Handover_End(Data);
                case CensorType.QueryAccepter_Before: return QueryAccepter_Before(Data);
                case CensorType.QueryAccepter_End: return QueryAccepter_End(Data);

                // The default returns the same rtnReceipt object on every such call rather than a
                // new one; it passes unless a caller has changed it.
                default: return rtnReceipt;
            }
        }

        Receipt rtnReceipt = new Receipt();
        #endregion

        #region ICreateInstance 成员
        /// <summary>
        /// ICreateInstance的实现 --- 创建实例之前
        /// </summary>
        Receipt CreateInstance_Before(DataScene Data)
        {
            // Starts from a passing receipt, so with an empty queue the stage passes with a null
            // Reply. Replies are merged in queue order; e.g. plugin answers (Pass false, "A;")
            // then null give Pass false, Reply "A;".
            Receipt receipt = new Receipt();
            // inv.Censor returns the cached plugin or builds a new one, depending on IsReusable;
            // an exception from loading or from a hook stops the stage, and later plugins are not
            // called.
            foreach (Investigator inv in InvestigatorQueue.Instance)
            {
                // The argument is passed unchanged, because the creation hooks take the base
                // DataScene.
                receipt.Combin(inv.Censor.CreateInstance_Before(Data));
            }
            return receipt;
        }
        /// <summary>
        /// ICreateInstance的实现 --- 创建实例之后
        /// </summary>
        Receipt CreateInstance_End(DataScene Data)
        {
            Receipt receipt = new Receipt();
            foreach (Investigator inv in InvestigatorQueue.Instance)
            {
                receipt.Combin(inv.Censor.CreateInstance_End(Data));
            }
            return receipt;
        }
        #endregion

        #region IArchive 成员
        /// <summary>
        /// IArchive的实现 --- 归档之前
        /// </summary>
        Receipt Archive_Before(DataScene Data)
        {
            Receipt receipt = new Receipt();
            foreach (Investigator inv in InvestigatorQueue.Instance)
            {
                // The as cast gives plugins null, instead of throwing, when the caller passed a
                // DataScene that is not an ArchiveArg.
                receipt.Combin(inv.Censor.Archive_Before(Data as ArchiveArg));
            }
            return receipt;
        }
        /// <summary>
        /// IArchive的实现 --- 归档之后
        /// </summary>
        Receipt Archive_End(DataScene Data)
        {
            Receipt receipt = new Receipt();
            foreach (Investigator inv in InvestigatorQueue.Instance)
            {
                receipt.Combin(inv.Censor.Archive_End(Data as ArchiveArg));
            }
            return receipt;
        }
        #endregion

        #region IHandover 成员
        /// <summary>
        /// IHandover的实现 --- 移交之前
        /// </summary>
        Receipt Handover_Before(DataScene Data)
        {
            Receipt receipt = new Receipt();
            foreach (Investigator inv in InvestigatorQueue.Instance)
            {
                // Every plugin receives the same HandoverArg object, so entries one plugin removes
                // from or changes in HashAcceptor are seen by the plugins after it and by the
                // caller.
                receipt.Combin(inv.Censor.Handover_Before(Data as HandoverArg));
            }
            return receipt;
        }
        /// <summary>
        /// IHandover的实现 --- 移交之后
        /// </summary>
        Receipt Handover_End(DataScene Data)
        {
            Receipt receipt = new Receipt();
            foreach (Investigator inv in InvestigatorQueue.Instance)
            {
                receipt.Combin(inv.Censor.Handover_End(Data as HandoverArg));
            }
            return receipt;
        }
        /// <summary>
        /// IHandover的实现 --- 查询接受人之前
        /// </summary>
        Receipt QueryAccepter_Before(DataScene Data)
        {
            Receipt receipt = new Receipt();
            foreach (Investigator inv in InvestigatorQueue.Instance)
            {
                // As in the other stages, a scene that is not a QueryAccepterArg reaches the
                // plugins as null, and all plugins share the one argument object.
                receipt.Combin(inv.Censor.QueryAccepter_Before(Data as QueryAccepterArg));
            }
            return receipt;
        }
        /// <summary>
        /// IHandover的实现 --- 查询接受人之后
        /// </summary>
        Receipt QueryAccepter_End(DataScene Data)
        {
            Receipt receipt = new Receipt();
            foreach (Investigator inv in InvestigatorQueue.Instance)
            {
                receipt.Combin(inv.Censor.QueryAccepter_End(Data as QueryAccepterArg));
            }
            return receipt;
        }
        #endregion
    }
}

namespace MelveTec.WorkFlowCensorate.Argument
{
    /// <summary>
    /// 归档的业务数据及场景
    /// </summary>
    public class ArchiveArg : DataScene
    {
    }
}

namespace MelveTec.WorkFlowCensorate.Interface
{
    /// <summary>
    /// 工作流移交接口
    /// </summary>
    public interface IHandover
    {
        /// <summary>
        /// 查询接受人之前
        /// </summary>
        /// <param name="Scene"></param>
        /// <returns></returns>
        Receipt QueryAccepter_Before(QueryAccepterArg Scene);
        /// <summary>
        /// 查询接受人之后
        /// </summary>
        /// <param name="Scene"></param>
        /// <returns></returns>
        Receipt QueryAccepter_End(QueryAccepterArg Scene);

        /// <summary>
        /// 移交之前
        /// </summary>
        /// <param name="Scene">业务数据、场景</param>
        /// <returns>审查回执</returns>
        Receipt Handover_Before(HandoverArg Scene);

        /// <summary>
        /// 移交之后
        /// </summary>
        /// <param name="Scene"></param>
        /// <returns></returns>
        Receipt Handover_End(HandoverArg Scene);
    }
}

namespace MelveTec.WorkFlowCensorate.Interface
{
    /// <summary>
    /// 工作流创建实例接口
    /// </summary>
    public interface ICreateInstance
    {
        /// <summary>
        /// 创建实例之前
        /// </summary>
        /// <param name="Scene"></param>
        /// <returns></returns>
        Receipt CreateInstance_Before(DataScene Scene);

        /// <summary>
        /// 创建实例之后
        /// </summary>
        /// <param name="Scene"></param>
        /// <returns></returns>
        Receipt CreateInstance_End(DataScene Scene);
    }
}

namespace MelveTec.WorkFlowCensorate.Interface
{
    /// <summary>
    /// 归档接口
    /// </summary>
    public interface IArchive
    {
        /// <summary>
        /// 归档之前
        /// </summary>
        /// <param name="Scene">业务数据、场景</param>
        /// <returns>审查回执</returns>
        Receipt Archive_Before(ArchiveArg Scene);

        /// <summary>
        /// 归档之后
        /// </summary>
        /// <param name="Scene"></param>
        /// <returns></returns>
        Receipt Archive_End(ArchiveArg Scene);
    }
}
