/*
 * Declares four distinct interception values, None 0, LogInvoke 1, JsonXml 2 and All 3, followed
 * by many alias names that each equal one of them. Because aliases share a value, Enum.Parse of
 * any alias gives its target's value. Converting such a value back to text yields one of its
 * names, not necessarily the one written in the source. A switch over this enum can have only one
 * case label per value, since two aliases of the same value count as duplicate cases.
 */
namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// What CityOperationInterceptorAttribute does around an operation. The four first members
    /// are the real ones: None lets the call through untouched, LogInvoke logs the invocation,
    /// JsonXml answers in JSON or XML as the request asks, and All does both (values combine with
    /// '|', so LogInvoke | JsonXml is All). The services name the same four under many names; each
    /// other member stands for the real one that its name says.
    /// </summary>
    public enum InterceptionType
    {
        /// <summary>
        /// The four real values are implicit 0 to 3. LogInvoke | JsonXml equals All only while this
        /// order gives 1, 2 and 3, so inserting a member above All changes every combination.
        /// </summary>
        None,
        LogInvoke,
        JsonXml,
        All,

        // Names that ask for nothing to be done.
        Allow = None, ByPassClearMemory = None, Default = None, EmptyOperation = None,
        No = None, NoLog = None, NONE = None, NoSecurity = None, Nothing = None,
        NotLoadGlobalVariables = None, Off = None, PERMITTED = None,

        // Names of the request or reply message and its format: answer JSON or XML.
        Bind = JsonXml, Context = JsonXml, DESERIALIZE_MODEL_REQUEST = JsonXml,
        /// <summary>
        /// Handling is chosen by value alone, so names as different as GetMethod and HttpPost are
        /// treated exactly alike.
        /// </summary>
        GetMethod = JsonXml, HttpPost = JsonXml, Inbound = JsonXml, JSON = JsonXml,
        LowercaseFormat = JsonXml, MapOpGet = JsonXml, MapOpPost = JsonXml, Param = JsonXml,
        Parameters = JsonXml, Post = JsonXml, Redirect = JsonXml, Request = JsonXml,
        Response = JsonXml, TRANSFORM_UPLOADING = JsonXml, Web = JsonXml, WEBGET = JsonXml,
        WEBINVOKE = JsonXml, WebPost = JsonXml,

        // Names that ask for everything, or for a whole interception.
        ALL = All, AllAccess = All, AllExceptGet = All, AllSecurity = All, Both = All,
        CityAop = All, ConfigInterceptor = All, ControlInterceptor = All,
        ExtendedInterceptor = All, Full = All, FullIntercept = All, GetInterception = All,
        HandleAll = All, IncludeBoth = All, Intercept = All, Interceptor = All,
        LocalUsererInterception = All, PreAndPost = All, RestMutexInter = All,
        ResultAndParameter = All, SearchAll = All, ServiceInteception = All,
        SetInterception = All, TryCatchFinallyandPerformanceInterception = All,
        WebAccessAll = All,

        // Logging, tracing and auditing names, and names of the kind of call (reads, edits,
        // sign-in and permission checks...): the invocation is logged.
        AccessAuthorization = LogInvoke, ACTION = LogInvoke, After = LogInvoke,
        AfterCalled = LogInvoke, AfterMethodExecution = LogInvoke, AfterOperation = LogInvoke,
        Agent = LogInvoke, AllComponentLog = LogInvoke, Authenticated = LogInvoke,
        Authentication = LogInvoke, Authority = LogInvoke, Authorization = LogInvoke,
        Authorized = LogInvoke, Before = LogInvoke, BeginInvoke = LogInvoke,
        Business = LogInvoke, BusinessOperation = LogInvoke, ByServicePath = LogInvoke,
        CaseOperator = LogInvoke, CheckParameters = LogInvoke, CheckPermission = LogInvoke,
        CheckSoftToken = LogInvoke, ComponetAuth = LogInvoke, Console = LogInvoke,
        CREATE = LogInvoke, Editor = LogInvoke, Enable = LogInvoke, Exception = LogInvoke,
        /// <summary>
        /// LOG and Log, like NONE and None or ALL and All, are separate identifiers with the same
        /// value, and Enum.Parse with ignoreCase set matches either of them.
        /// </summary>
        Invoke = LogInvoke, LOG = LogInvoke, Log = LogInvoke, LogAll = LogInvoke,
        LogBefore = LogInvoke, Logging_Authority_Version = LogInvoke, LoginIn = LogInvoke,
        Logining = LogInvoke, LogRunInfo = LogInvoke, ManageWorkFlow = LogInvoke,
        Method = LogInvoke, Modify = LogInvoke, Monitor = LogInvoke, Need = LogInvoke,
        NeedAdmin = LogInvoke, NeedLogin = LogInvoke, NormalOperation = LogInvoke,
        One = LogInvoke, OutputAndExceptionLog = LogInvoke,
        OutputButNotExceptionLog = LogInvoke, ParameterCheck = LogInvoke,
        Permission = LogInvoke, PermissionCheckout = LogInvoke, PersonalizedID = LogInvoke,
        PowerCheck = LogInvoke, Pre = LogInvoke, Query = LogInvoke, QueryCache = LogInvoke,
        Read = LogInvoke, ReadOnly = LogInvoke, RecordWebUser = LogInvoke,
        RecordWebUserOperation = LogInvoke, RepairKML = LogInvoke, Required_New = LogInvoke,
        RunAndOutputLog = LogInvoke, Runtime = LogInvoke, SaveQuery = LogInvoke,
        Security = LogInvoke, Service = LogInvoke, ServiceMethod = LogInvoke,
        Socket = LogInvoke, succeeded = LogInvoke, TERMINATE = LogInvoke, Third = LogInvoke,
        Trace = LogInvoke, TraceLogPerf = LogInvoke, Transaction = LogInvoke,
        UserID = LogInvoke, Validation = LogInvoke, Vidicon = LogInvoke, WriteLog = LogInvoke,
        /// <summary>
        /// A member added after this line without an explicit value takes the previous value plus
        /// one, which is 2, so it would quietly become another JsonXml alias; give new members an
        /// explicit target.
        /// </summary>
        Written = LogInvoke, 宏图接口层 = LogInvoke,
    }
}
