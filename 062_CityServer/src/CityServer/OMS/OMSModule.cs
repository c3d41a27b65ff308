/*
 * Defines the data shapes of the OMS module. Most are result envelopes that extend BaseResult and
 * carry their payload in a field named root, alongside the plain item classes those envelopes
 * hold. Every root field is initialized where it is declared, to an empty list or a new instance,
 * so a result can be returned before anything is added and readers see an empty payload rather
 * than null. The only behavior is three ToString overrides that return a name field and two
 * constructors that give tree nodes an empty children list. Element types such as SyncPair,
 * ReportView, Feedback, Flow, FlowNode and Table are referenced here but declared elsewhere.
 */
using System;
using System.Collections.Generic;
using CityServer.OMS.CaseManager;
using Table = CityServer.OMS.CaseManager.Table;

namespace CityServer.OMS
{
    #region 工具函数

    /// <summary>
    /// Keeps the four parts of a database connection as separate public strings. Nothing in this
    /// class joins them into one connection string; the code that reads it must do that.
    /// </summary>
    public class CM_Table_ConnectionString
    {
        public string DataSource;
        public string UserID;
        public string Password;
        public string InitialCatalog;
    }

    /// <summary>
    /// Because root starts as an empty list, a result to which nothing is added still returns an
    /// empty list, not null.
    /// </summary>
    public class CM_Table_GetSyncPairResult : BaseResult
    {
        public List<SyncPair> root = new List<SyncPair>();
    }

    /// <summary>
    /// The payload is a list of bare strings, so each entry carries no structure beyond its text.
    /// </summary>
    public class CM_Table_SyncConfirm : BaseResult
    {
        public List<String> root = new List<String>();
    }

    public class CM_Table_TransTaskResult : BaseResult
    {
        public List<CM_Table_TransTask> root = new List<CM_Table_TransTask>();
    }

    /// <summary>
    /// Describes one table or field entry. Numeric-looking values such as Count are strings, while
    /// groupOrder and order are ints that start at 0 and check starts at false.
    /// </summary>
    public class CM_Table_TransTask
    { 
        public string Group;
        public string TableName;
        public string FieldName;
        public string Type;
        public string Desc;
        public string PrimaryField;
        public string Clause;
        /// <summary>
        /// Count is text, so it must be parsed before it is compared or summed. As text, "10" sorts
        /// before "9".
        /// </summary>
        public string Count;
        public bool check;
        public int groupOrder;
        public int order;
    }

    /// <summary>
    /// Unlike the list envelopes, root here is a single settings object that is created at
    /// construction.
    /// </summary>
    public class CM_Table_transSetConfigResult : BaseResult
    {
        public CM_Table_transSetConfigItem root = new CM_Table_transSetConfigItem();
    }

    public class CM_Table_transSetConfigItem
    {
        /// <summary>
        /// Fields starting with s and fields starting with t form two parallel groups of the same
        /// five members: two int selection indices and three text values. A change to one group
        /// usually needs the matching change in the other.
        /// </summary>
        public int sCoordTypeSelectI;
        public int sEllipsoidSelectI;
        /// <summary>
        /// The Text-suffixed members hold numbers as strings, so a value such as "0.5" stays text
        /// until a consumer parses it. Unset values are null, not zero.
        /// </summary>
        public string sMidLineText;
        public string sXOffsetText;
        public string sYOffsetText;
        public int tCoordTypeSelectI;
        public int tEllipsoidSelectI;
        public string tMidLineText;
        public string tXOffsetText;
        public string tYOffsetText;
        /// <summary>
        /// param7 is the bool switch for the seven p7 text fields below it. param4 plays the same
        /// role for the four p4 fields. Both switches default to false, and nothing here clears the
        /// text fields when a switch is off.
        /// </summary>
        public bool param7;
        public string p7XOffsetText;
        public string p7YOffsetText;
        public string p7ZOffsetText;
        public string p7AngleXText;
        public string p7AngleYText;
        public string p7AngleZText;
        public string p7KText;
        public bool param4;
        public string p4XOffsetText;
        public string p4YOffsetText;
        public string p4AngleText;
        public string p4KText;
    }

    /// <summary>
    /// Carries a single text and backColor pair in root instead of a list.
    /// </summary>
    public class CM_Table_TestTransResult:BaseResult
    {
        public CM_Table_TestTran root = new CM_Table_TestTran();
    }

    public class CM_Table_TestTran
    {
        public string text;
        public string backColor;
    }

    /// <summary>
    /// Pairs a group name with an int ID. ID defaults to 0 when it is not set.
    /// </summary>
    public class CM_Table_NewFieldInfo
    {
        public string groupName;
        public int ID;
    }

    #endregion

    #region 通用表单报表

    /// <summary>
    /// Its root holds report items that are themselves BaseResult subclasses, so each element
    /// repeats the base members as well as its own.
    /// </summary>
    public class CM_Table_ReportResult : BaseResult
    {
        public List<CM_Table_ReportItem> root = new List<CM_Table_ReportItem>();
    }

    /// <summary>
    /// Although used as a list element, this class extends BaseResult, so it carries whatever
    /// BaseResult declares next to its report fields. ID and order are set to 0 explicitly, which
    /// matches the int default that groupOrder gets implicitly.
    /// </summary>
    public class CM_Table_ReportItem : BaseResult
    {
        public int ID = 0;
        public string name;
        public string filterName;
        public string viewName;
        public string exportTmpl;
        public string exportType;
        public string webTmpl;
        public string queryDB;
        public string headerSort;
        public string groupName;
        public int groupOrder;
        public int order = 0;
    }

    public class CM_Table_ReportFilters : BaseResult
    {
        public List<ReportFilter> root = new List<ReportFilter>();
    }

    public class CM_Table_ReportViews : BaseResult
    {
        public List<ReportView> root = new List<ReportView>();
    }
    /// <summary>
    /// Holds view rows as CM_Table_ViewItem, not as the ReportView type used by
    /// CM_Table_ReportViews.
    /// </summary>
    public class CM_Table_loadViews : BaseResult
    {
        public List<CM_Table_ViewItem> root = new List<CM_Table_ViewItem>();
    }
    /// <summary>
    /// Every field here is a string, including order and ParamIndex. Ordering rows by order
    /// therefore compares text, so "10" comes before "2" unless the values are parsed first.
    /// </summary>
    public class CM_Table_ViewItem
    {
        public string order;
        public string Name;
        public string FilterName;
        public string ParamIndex;
        public string Express;
    }
    /// <summary>
    /// Its root is a single ReportView, created at construction.
    /// </summary>
    public class CM_Table_ReportView : BaseResult
    {
        public ReportView root = new ReportView();
    }

    #endregion

    #region 台账管理

    /// <summary>
    /// Each element describes one ledger with its field lists. Sorting relies on groupOrder and
    /// order.
    /// </summary>
    public class CM_Ledger_LoadLedgers : BaseResult
    {
        public List<CM_Ledger_LoadLedgerItem> root = new List<CM_Ledger_LoadLedgerItem>();
    }

    /// <summary>
    /// fields, addFields, editFields, webFields, mobileFields and searchFields are each one string.
    /// Their inner format is not defined by this class.
    /// </summary>
    public class CM_Ledger_LoadLedgerItem
    {
        public int ID = 0;
        public string type;
        public string name;
        public string tableName;
        public string fields;
        public string addFields;
        public string editFields;
        public string webFields;
        public string mobileFields;
        public string searchFields;
        public string interfaceText;
        public int groupOrder;
        public string groupName;
        public int order;
    }

    /// <summary>
    /// Its root is a single LedgerConfig, not a list. It is present from construction even when
    /// nothing is loaded.
    /// </summary>
    public class LedgerInfo : BaseResult
    {
        public LedgerConfig root = new LedgerConfig();
    }

    public class LedgerTable : BaseResult
    {
        public List<LedgerTableItem> root = new List<LedgerTableItem>();
    }

    /// <summary>
    /// Text/value pair. Several other classes in this file have the same two string fields but are
    /// separate types, so one cannot be assigned to another without copying.
    /// </summary>
    public class LedgerTableItem
    {
        public string text;
        public string value;
    }

    #endregion

    #region 反馈管理

    public class CM_Feedback_LoadFeedbackResult : BaseResult
    {
        public List<CM_Feedback_LoadFeedbackItems> root = new List<CM_Feedback_LoadFeedbackItems>();
    }

    /// <summary>
    /// Extends Feedback with a groupOrder int, so each list element carries all Feedback members
    /// plus its group position.
    /// </summary>
    public class CM_Feedback_LoadFeedbackItems : Feedback
    {
        public int groupOrder;
    }

    /// <summary>
    /// Carries one Feedback in root. Compare CM_Feedback_LoadFeedbackResult, whose elements add
    /// groupOrder.
    /// </summary>
    public class CM_Feedback_QueryFeedbackResult : BaseResult
    {
        public Feedback root = new Feedback();
    }

    public class CM_Feedback_LoadBuinessNameResult : BaseResult
    {
        public List<CM_Feedback_BuinessNameItem> root = new List<CM_Feedback_BuinessNameItem>();
    }

    /// <summary>
    /// The three check flags are set to false explicitly. An item is created with all checks off
    /// until code turns them on.
    /// </summary>
    public class CM_Feedback_BuinessNameItem
    {
        public string text;
        public string value;
        public bool checkEquipment = false;
        public bool checkPart = false;
        public bool checkTypeCode = false;
    }

    public class CM_Feedback_LoadFeedbackTablesResult : BaseResult
    {
        public List<FeedbackTableItem> root = new List<FeedbackTableItem>();
    }

    public class FeedbackTableItem
    {
        public string text;
        public string value;
    }

    public class CM_Feedback_LoadFeedbackTypeResult : BaseResult
    {
        public List<FeedbackTypeItme> root = new List<FeedbackTypeItme>();
    }

    public class FeedbackTypeItme
    {
        public string text;
        public string value;
    }

    /// <summary>
    /// Reuses the EventType payload directly rather than a reduced item class.
    /// </summary>
    public class CM_Feedback_LoadFeedbackEventResult : BaseResult
    {
        public List<EventType> root = new List<EventType>();
    }

    public class CM_Feedback_LoadFieldNameResult : BaseResult
    {
        public List<CM_Feedback_LoadFieldNameItem> root = new List<CM_Feedback_LoadFieldNameItem>();
    }

    public class CM_Feedback_LoadFieldNameItem
    {
        public string text;
        public string value;
    }

    /// <summary>
    /// Its root is a list of plain strings, so each entry is just a name with no ID or order.
    /// </summary>
    public class CM_Feedback_LoadEquipment : BaseResult
    {
        public List<string> root = new List<string>();
    }

    public class CM_Feedback_LoadFields : BaseResult
    {
        public List<CM_Feedback_FieldsItem> root = new List<CM_Feedback_FieldsItem>();
    }

    /// <summary>
    /// Has the same four members as CM_Event_EventFieldsItem and CuringMaterialItems. They are
    /// still distinct types, so lists of one cannot be passed where another is expected.
    /// </summary>
    public class CM_Feedback_FieldsItem
    {
        public int ID;
        public string fieldName;
        public string group;
        public int order;
    }

    public class CM_Feedback_LoadPatrolFeedbackResult : BaseResult
    {
        public List<CM_Feedback_LoadPatrolFeedbackItem> root = new List<CM_Feedback_LoadPatrolFeedbackItem>();
    }

    /// <summary>
    /// Order is a string here, unlike the int order of most other items, so it sorts as text unless
    /// parsed.
    /// </summary>
    public class CM_Feedback_LoadPatrolFeedbackItem
    {
        public int ID;
        public string LayerName;
        public string TableName;
        public string Fields;
        public string GISLayer;
        public string GISFilterValue;
        public string ExceptionValue;
        public string EventName;
        public string GroupType;
        public string Roles;
        public string Order;
    }

    public class CM_Feedback_LoadJobFeedbackResult : BaseResult
    {
        public List<CM_Feedback_LoadJobFeedbackItem> root = new List<CM_Feedback_LoadJobFeedbackItem>();
    }

    /// <summary>
    /// Shares the layer, table, field and GIS filter members of the patrol item. In their place it
    /// has LayerType, Stations and GroupName, and it has no Order.
    /// </summary>
    public class CM_Feedback_LoadJobFeedbackItem
    {
        public int ID;
        public string LayerName;
        public string TableName;
        public string Fields;
        public string GISLayer;
        public string GISFilterValue;
        public string LayerType;
        public string Stations;
        public string GroupName;
    }

    /// <summary>
    /// Carries one JobFeedback in root, created at construction.
    /// </summary>
    public class CM_Feedback_QueryJobFeedbackResult : BaseResult
    {
        public JobFeedback root = new JobFeedback();
    }

    /// <summary>
    /// Carries one PatrolFeedback in root, created at construction.
    /// </summary>
    public class CM_Feedback_QueryPatrolFeedbackResult : BaseResult
    {
        public PatrolFeedback root = new PatrolFeedback();
    }

    #endregion

    #region 流程管理

    #region 事件流程

    public class CM_Event_EvenFlowResult : BaseResult
    {
        public List<CM_Event_EvenFlowItem> root = new List<CM_Event_EvenFlowItem>();
    }

    /// <summary>
    /// Links a business type and an event name to a flow name and its roles. ID is set to 0
    /// explicitly.
    /// </summary>
    public class CM_Event_EvenFlowItem
    {
        public int ID = 0;

        public string BusinessType;
        public string EventName;
        public string FlowName;
        public string FlowRoles;
        public int order;
    }

    #endregion
    
    #region 流程配置

    /// <summary>
    /// Its root is a list of Group objects. The same type is nested one level deeper in
    /// CM_Event_LoadItem.
    /// </summary>
    public class CM_Event_FlowResult : BaseResult
    {
        public List<Group> root = new List<Group>();
    }

    public class CM_Event_FlowsResult : BaseResult
    {
        public List<Flow> root = new List<Flow>();
    }

    public class CM_Event_FlowNodesResult : BaseResult
    {
        public List<CM_Event_FlowNodesItem> root = new List<CM_Event_FlowNodesItem>();
    }

    /// <summary>
    /// A flattened flow node in which extend values sit beside node values as plain fields. Most
    /// ints start at 0, but IsCheckPreviousDoing and MarkOfThisNode start at 1. A new instance
    /// therefore has those two set unless code clears them.
    /// </summary>
    public class CM_Event_FlowNodesItem
    {
        public int ID = 0;

        public string name;
        public string aliasName;
        public int flowID = 0;
        public int type = 0;
        public int order = 0;
        public int nodeID = 0;
        public int extendID = 0;
        public int UnionMark = 0;
        public int IsCheckPreviousDoing = 1;
        public int MarkOfThisNode = 1;

        /// <summary>
        /// The extend* members are strings even where they hold counts or flags, for example
        /// extendPageCount and extendRollbackable. The single-node type CM_Event_FlowNodeItem uses
        /// int and bool for the matching values.
        /// </summary>
        public string flowName;
        public string extendHandover;
        public string extendNodeType;
        public string extendTableName;
        public string extendSeeFields;
        public string extendFields;
        public string extendWebPage;
        public string extendMobilePage;
        public string extendEditableLater;
        public string extendRollbackable;
        public string extendRollbackNode;
        public string extendPageCount;
        public string groupName;
        public int groupOrder;
        public string eventInformation;
        public string tranferable;
        public string extendRelativeEvents;
        public string rollbackMode;

        /// <summary>
        /// Returns name unchanged, so an item whose name was never set yields null.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// Table here, and in the other Table lists of this file, resolves through the file's using
    /// alias to the CaseManager Table type.
    /// </summary>
    public class CM_Event_FlowTablesResult : BaseResult
    {
        public List<Table> root = new List<Table>();
    }

    /// <summary>
    /// Reuses FlowNode as the element type, as CM_Flow_FlowNodesResult does.
    /// </summary>
    public class CM_Event_RollbackNodesResult : BaseResult
    {
        public List<FlowNode> root = new List<FlowNode>();
    }

    public class CM_Event_FeedbacksResult : BaseResult
    {
        public List<string> root = new List<string>();
    }

    public class CM_Event_GetFlowNodeResult : BaseResult
    {
        public CM_Event_FlowNodeItem root = new CM_Event_FlowNodeItem();
    }

    /// <summary>
    /// Extend is explicitly null and root is created without it, so callers must check Extend
    /// before reading its members. ExtendPageCount is an int here but a string in
    /// CM_Event_FlowNodesItem.
    /// </summary>
    public class CM_Event_FlowNodeItem
    {
        public int ID = 0;
        public string Name;
        public int FlowID = 0;
        public int Type = 0;
        public string FlowName;
        public int Order = 0;
        public string NodeType;
        public bool Rollbackable;
        public FlowNodeExtend Extend = null;
        public int ExtendPageCount = 0;
    }

    #endregion

    #region 事件类型管理

    public class CM_Event_LoadEventTable : BaseResult
    {
        public List<Table> root = new List<Table>();
    }

    public class CM_Event_EventTypeResult : BaseResult
    {
        public EventType root = new EventType();
    }

    public class CM_Event_LoadEventFields : BaseResult
    {
        public List<CM_Event_EventFieldsItem> root = new List<CM_Event_EventFieldsItem>();
    }

    /// <summary>
    /// The payload is two levels deep: each element of root is a CM_Event_LoadItem that has its own
    /// root list of Group.
    /// </summary>
    public class CM_Event_LoadDepartmentAndRoles : BaseResult
    {
        public List<CM_Event_LoadItem> root = new List<CM_Event_LoadItem>();
    }

    /// <summary>
    /// Not a BaseResult. It only groups a Group list under a groupType string inside the outer
    /// result. Its list starts empty, so a type with no groups still serializes as an empty list.
    /// </summary>
    public class CM_Event_LoadItem
    {
        public List<Group> root = new List<Group>();
        public string groupType;
    }

    public class CM_Event_EventFieldsItem
    {
        public int ID;
        public string fieldName;
        public string group;
        public int order;
    }

    public class CM_Event_LoadEventTableResult : BaseResult
    {
        public List<CM_Event_EventTypeItem> root = new List<CM_Event_EventTypeItem>();
    }

    /// <summary>
    /// ID and order start at 0. flowCount is display text whose default begins with 0 followed by a
    /// unit character, so it cannot be used as a number without stripping that suffix.
    /// </summary>
    public class CM_Event_EventTypeItem
    {
        public int ID = 0;

        public string name;
        public string code;
        public string businessType;
        public string tableName;
        public string summaryFields;
        public string reportable;
        public string editable;
        public string createMode;
        public string reportFields;
        public string editableFields;
        public string displayFields;
        public string transitFields;
        public string roles;
        public string topWhere;
        public string reportPage;
        public string dealPage;
        public string relatedEvents;
        public string relatedEventFields;
        public string interfaceConfig;
        public int groupOrder;
        public int order = 0;
        /// <summary>
        /// A string default, unlike CM_Event_EventType.FlowCount, which is an int starting at 0.
        /// </summary>
        public string flowCount = "0个";

        /// <summary>
        /// Returns name unchanged, so an unnamed item yields null.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// Its root lists EventExtendPage entries. CM_Event_EventExtendPage carries a single one.
    /// </summary>
    public class CM_Event_EventExtendPages : BaseResult
    {
        public List<EventExtendPage> root = new List<EventExtendPage>();
    }

    public class CM_Event_EventExtendPage : BaseResult
    {
        public EventExtendPage root = new EventExtendPage();
    }

    /// <summary>
    /// A fuller event type record. ID and the flag-like members such as Reportable, Editable and
    /// ReportFromWeb are strings, while IncludDoing, Order and FlowCount are ints. Code that maps
    /// it to CM_Event_EventTypeItem must convert ID from string to int.
    /// </summary>
    public class CM_Event_EventType
    {
        public string ID;
        public string Name;
        public string Code;
        public string BusinessType;
        public string TableName;
        public string SummaryFields;
        public string Reportable;
        public string ReportFromMobile;
        public string ReportFromWeb;
        public string Editable;
        public string CreateMode;
        public string ReportFields;
        public string EditableFields;
        public string DisplayFields;
        public string TransitFields;
        public string Roles;
        public string TopWhere;
        public string ReportPage;
        public string DealPage;
        public string RelatedEvents;
        public string RelatedEventFields;
        public string InterfaceConfig;
        public string ImageExpression;
        public int IncludDoing;
        public string CustomHeader;
        public string CustomFileter;

        public int Order = 0;
        public int FlowCount = 0;

        /// <summary>
        /// Returns Name unchanged, so an unnamed record yields null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    #endregion

    /// <summary>
    /// FlowCoding is an int here. The list and detail types below express coding with strings and
    /// checked flags instead.
    /// </summary>
    public class CM_Flow_FlowExtend
    {
        public string flowEndBehavior;
        public string WebPage;
        public int FlowCoding;
        public string FlowInterfaceConfig;
        public string CustomHeader;
        public string CustomFileter;
    }

    public class CM_Flow_ReloadFlows : BaseResult
    {
        public List<CM_Flow_FlowsItems> root = new List<CM_Flow_FlowsItems>();
    }

    /// <summary>
    /// extendID is an int but extendPageCount and useFixedCodingRule are strings. Sorting uses the
    /// groupOrder and order ints.
    /// </summary>
    public class CM_Flow_FlowsItems
    {
        public int ID;
        public string name;
        public string aliasName;
        public string Code;
        public int extendID;
        public string extendWebPage;
        public string extendMobilePage;
        public string extendPageCount;
        public string flowEndBehavior;
        public string useFixedCodingRule;
        public string interfaceConfig;
        public string errorNodes;
        public string group;
        public string customHeader;
        public string customFileter;
        public int groupOrder;
        public int order;
    }

    public class CM_Flow_FlowsResult : BaseResult
    {
        public CM_Flow_FlowItem root = new CM_Flow_FlowItem();
    }

    /// <summary>
    /// The three coding choices are stored as text and checked pairs: default, 12 and custom.
    /// Nothing in this class stops more than one from being checked at once.
    /// </summary>
    public class CM_Flow_FlowItem
    {
        public int ID;
        public string name;
        public string codingDefaultText;
        public string coding12Text;
        public string flowEndBehavior;
        public string webPage;
        public string interfaceConfig;
        public string useFixedCodingRule;
        public bool codingDefaultChecked;
        public bool coding12Checked;
        public string codingCustomText;
        public bool codingCustomChecked;
        public string customHeader;
        public string customFileter;
    }

    public class CM_Flow_FlowNodeExtendPages : BaseResult
    {
        public List<FlowNodeExtendPage> root = new List<FlowNodeExtendPage>();
    }

    public class CM_Flow_FlowNodeExtendPage : BaseResult
    {
        public FlowNodeExtendPage root = new FlowNodeExtendPage();
    }

    public class CM_Flow_ReloadFlowTimersResult : BaseResult
    {
        public List<CM_Flow_ReloadFlowTimers> root = new List<CM_Flow_ReloadFlowTimers>();
    }

    /// <summary>
    /// TimeLimit is kept both as text and as the double TimeLimitInt. Nothing here keeps the two in
    /// step, and TimeUnit is a separate string. ID is set to 0 explicitly.
    /// </summary>
    public class CM_Flow_ReloadFlowTimers
    {
        public int ID = 0;
        public string Name;
        public string FlowName;
        public string StartNode;
        public string EndNode;
        public string TimeLimit;
        public string TimeUnit;
        public string TimeLimitField;
        public string TimeoutField;
        public double TimeLimitInt;
    }

    public class CM_Flow_LinkInformationResult : BaseResult
    {
        public List<CM_Flow_LinkInformation> root = new List<CM_Flow_LinkInformation>();
    }

    /// <summary>
    /// Describes one link between two nodes of a flow: StartNodeID and EndNodeID are ints inside
    /// FlowID. ruleID, group and back are ints that default to 0 when not set.
    /// </summary>
    public class CM_Flow_LinkInformation
    {
        public int ID;
        public int FlowID;
        public int StartNodeID;
        public int EndNodeID;
        public int LEN;
        public string DAT;
        public int ruleID;
        public int group;
        public int back;
        public string note;
    }

    public class CM_Flow_FlowNodesResult : BaseResult
    {
        public List<FlowNode> root = new List<FlowNode>();
    }

    /// <summary>
    /// Its root is a list of Field objects, declared elsewhere.
    /// </summary>
    public class CM_Flow_ReloadTimeLimit : BaseResult
    {
        public List<Field> root = new List<Field>();
    }

    #endregion

    #region 涉水业务管理

    public class CM_Business_CuringsResult : BaseResult
    {
        public List<CM_Business_CuringsItem> root = new List<CM_Business_CuringsItem>();
    }

    /// <summary>
    /// A row form of the curing configuration. Flags such as LedgerAddable and TaskAutoDispatch are
    /// strings here, but LedgerEditableForMobile and the three AddTo flags are bools.
    /// </summary>
    public class CM_Business_CuringsItem
    {
        public int ID;
        public string Name;
        public string Code;
        public string Types;
        public string RelativeEvents;
        public string LedgerTable;
        public string LedgerFields;
        public string LedgerListFields;
        public string LedgerAddable;
        public string LedgerEditable;
        public bool LedgerEditableForMobile;
        public string LedgerFromGis;
        public string LedgerGisLayer;
        public string LedgerGisFilter;
        public string LedgerGisPatitionable;
        public string TaskTable;
        public string TaskFields;
        public string TaskListFields;
        public string TaskReviewFields;
        public string TaskMobileFields;
        public string TaskAutoDispatch;
        public string TaskDelayAllowed;
        public string TaskDelayDays;
        public string TaskRollbackable;
        public string TaskCycle;
        public string TaskRoles;
        public bool AddToGasStopList;
        public bool AddToSupplyList;
        public bool AddToMaterialList;
        public string Roles;
        public int Order;
        public string BaseTimeField;
    }

    public class CM_Business_LedgerResult : BaseResult
    {
        public List<CM_Business_LedgerItems> root = new List<CM_Business_LedgerItems>();
    }

    /// <summary>
    /// Level is a string while order and groupOrder are ints. Parents is a single string whose
    /// format this class does not define.
    /// </summary>
    public class CM_Business_LedgerItems
    {
        public int ID;
        public string Name;
        public string Type;
        public string TableName;
        public string Parents;
        public string Fields;
        public string ListFields;
        public string GisLayer;
        public string GisFilter;
        public int order;
        public string Level;
        public int groupOrder;
    }

    /// <summary>
    /// Carries one Curing in root, created at construction.
    /// </summary>
    public class CM_Business_QueryCuringsResult : BaseResult
    {
        public Curing root = new Curing();
    }

    /// <summary>
    /// The plural names are held as one string each per curing type and layer. MaterialItem holds
    /// single values and adds bussinessName.
    /// </summary>
    public class SelectedMaterial
    {
        public string materialNames;
        public string materialDefaultValues;
        public string curingType;
        public string layer;
    }

    public class MaterialItem
    {
        public string curingType;
        public string layer;
        public string materialName;
        public string materialDefaultValue;
        public string bussinessName;
    }

    public class CM_Business_TablesResult : BaseResult
    {
        public List<Table> root = new List<Table>();
    }

    /// <summary>
    /// Has no root. The two strings are returned directly on the result, and both stay null unless
    /// set.
    /// </summary>
    public class CM_Business_CheckRelativeResult : BaseResult
    {
        public string selectedEvents;
        public string relativeEventNames;
    }

    public class CM_Business_RelativeEventsResult : BaseResult
    {
        public List<CM_Business_RelativeEventsItem> root = new List<CM_Business_RelativeEventsItem>();
    }

    /// <summary>
    /// Check starts false, so every related event begins unselected until code marks it.
    /// </summary>
    public class CM_Business_RelativeEventsItem
    {
        public string Name;
        public string TableName;
        public string Code;
        public string BusinessType;
        public int Order;
        public int groupOrder;
        public bool Check = false;
    }

    /// <summary>
    /// Shares member names with CM_Business_CuringsItem but not their types. ID is a string here
    /// and an int there, and LedgerAddable is a bool here and a string there. TaskAutoDispatch,
    /// LedgerFromGis and AddToSupplyList are ints here. Copying between the two needs a conversion
    /// for each such member.
    /// </summary>
    public class CM_Business_Curing
    {
        public string ID;
        public string Name;
        public string Code;
        public string Types;
        public string RelativeEvents;
        public string LedgerTable;
        public string LedgerFields;
        public string LedgerListFields;
        public bool LedgerAddable;
        public bool LedgerEditable;
        public bool LedgerEditableForMobile;
        public int LedgerFromGis;
        public string LedgerGisLayer;
        public string LedgerGisFilter;
        public bool LedgerGisPatitionable;
        public string TaskTable;
        public string TaskFields;
        public string TaskListFields;
        public string TaskReviewFields;
        public string TaskMobileFields;
        public int TaskAutoDispatch;
        public bool TaskDelayAllowed;
        public int TaskDelayDays;
        public bool TaskRollbackable;
        public int TaskCycle;
        public string TaskRoles;
        public bool AddToGasStopList;
        public int AddToSupplyList;
        public bool AddToMaterialList;
        public string Roles;
        public string BaseTimeField;
    }

    public class CM_PublicClassResult : BaseResult
    {
        public List<CM_PublicClassItems> root = new List<CM_PublicClassItems>();
    }

    /// <summary>
    /// Uses auto-properties instead of the public fields used elsewhere. Reflection that reads only
    /// public fields will find nothing on this type.
    /// </summary>
    public class CM_PublicClassItems
    {
        public string text { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// Carries one Ledger in root, created at construction.
    /// </summary>
    public class CM_Business_QueryLedgerResult : BaseResult
    {
        public Ledger root = new Ledger();
    }

    #endregion

    public class LoadBusinessType : BaseResult
    {
        public List<BusinessTypeItem> root = new List<BusinessTypeItem>();
    }

    public class BusinessTypeItem
    {
        public string text;
        public string value;
    }

    /// <summary>
    /// Its root lists CommonItem entries, declared elsewhere.
    /// </summary>
    public class CommonResult : BaseResult
    {
        public List<CommonItem> root = new List<CommonItem>();
    }

    public class Web5GetImageOrderByFileChildrenItem
    {
        public string text;
        public string value;
    }

    /// <summary>
    /// Elements have the same shape as CM_Feedback_FieldsItem but are a different type.
    /// </summary>
    public class CuringMaterials : BaseResult
    {
        public List<CuringMaterialItems> root = new List<CuringMaterialItems>();
    }

    public class CuringMaterialItems
    {
        public int ID;
        public string fieldName;
        public string group;
        public int order;
    }

    /// <summary>
    /// A recursive tree node. The drag and drop flags below control how a node can move, and the
    /// menu fields tie it to a menu and role. All bools default to false, so a node is collapsed,
    /// non-leaf and not draggable until set.
    /// </summary>
    public class CSModuleTreeItem
    {
        public string id;
        public string text;
        public string code;
        public string description;
        public string level;
        public string visible;
        public string iconCls;
        /// <summary>
        /// Filled by the constructor with an empty list, so children can be added at once. Nothing
        /// ties this list to leaf; code that builds the tree must set leaf itself.
        /// </summary>
        public List<CSModuleTreeItem> children;

        public bool expanded;   //默认展开
        public bool leaf;      //是否为子节点
        public bool allowDrag;  //设置本节点是否允许拖拽，false则不允许拖拽
        public bool allowDrop;  //设置本节点是否允许拖入节点，false则不允许拖拽 
        public bool draggable;  //设置节点是否可拖放 ,如果为 false， 节点将不能拖放。
        public bool isTarget;   //表示是否可以将其它节点放置于此节点内。当 isTarget 设置为 false，并且 allowDrop 也设置为 false时，
        //此节点为一根不可拖动的'树干', 当 isTarget 设置为 false，allowDrop 设置为 true时，此节点名为 '组', 
        //其 additional 可以放到别的节点内，但其它节点不可放到 '组' 内， 默认为 true。
        public string dragAttribute;//拖拽节点时需要传递的附加数据

        //菜单节点扩展属性。
        public string nodeID;//table显示的id,不是uuid
        public string menuID;//菜单ID
        public string roleID;//角色ID
        public string region; //菜单展示区域。
        public string menuType;//菜单类型。 SYSTEM：系统菜单，DEFAULT：系统默认自动选择的，待删除。 CUSTOM：自定义菜单。
        public string clickType;//对CM_MENU_TABLE的clicktype进行扩展。none 和nul是一样的。

        /// <summary>
        /// Creating the list here means a node built with new never has null children. An empty
        /// list is how a childless node looks.
        /// </summary>
        public CSModuleTreeItem()
        {
            children = new List<CSModuleTreeItem>();
        }

    }

    /// <summary>
    /// Returns the new role's ID as an int directly on the result, not in root.
    /// </summary>
    public class CSAddRoleResult : BaseResult
    {
        public int roleID;
    }

    #region 数据管理配置

    /// <summary>
    /// A reduced tree node with no description, drag flags or role fields. Its children list holds
    /// only DataModuleTreeItem, so nodes of the two tree types cannot be mixed.
    /// </summary>
    public class DataModuleTreeItem
    {
        public string id;
        public string text;
        public string code;
        public string level;
        public string visible;
        public string iconCls;

        public List<DataModuleTreeItem> children;

        public bool expanded;   //默认展开
        public bool leaf;      //是否为子节点
        //菜单节点扩展属性。
        public string menuType;//菜单类型。 SYSTEM：系统菜单，DEFAULT：系统默认自动选择的，待删除。 CUSTOM：自定义菜单。
        public string clickType;//对CM_MENU_TABLE的clicktype进行扩展。none 和nul是一样的。

        /// <summary>
        /// Starts children as an empty list, as the CSModuleTreeItem constructor does.
        /// </summary>
        public DataModuleTreeItem()
        {
            children = new List<DataModuleTreeItem>();
        }
    }

    /// <summary>
    /// publishTime is a string but createTime is a DateTime. The four extent bounds and the layer
    /// list are kept as strings, and the port is an int.
    /// </summary>
    public class GetVectorServiceResultItem
    {
        public string serviceName;
        public string description;
        public string GISServerIP;
        public int GISServerPort;
        public string GISServerProjectName;
        public string serverType;
        public string publishTime;
        public DateTime createTime;
        public string xmin;
        public string ymin;
        public string xmax;
        public string ymax;
        public string layers;
        public bool hasAnnotation;
    }
    /// <summary>
    /// Port is a string here, while GetVectorServiceResultItem and PublishVectorInput use an int
    /// port.
    /// </summary>
    public class GetThreeDServiceResultItem
    {
        public string IGSServerName;
        public string IP;
        public string Port;
        public string Describe;
        public string PublishTime;
    }
    /// <summary>
    /// content, finish and input sit directly on the result. input has no initializer, unlike the
    /// root fields, so it is null until assigned and must be checked before use.
    /// </summary>
    public class GetPublishVectorLogResult : BaseResult
    {
        public string content;
        public bool finish;
        public PublishVectorInput input;
    }

    /// <summary>
    /// Gives the server address as an IP string and an int port, plus the project and service names
    /// and a description.
    /// </summary>
    public class PublishVectorInput
    {
        public string GISServerIP;
        public int GISServerPort;
        public string projectName;
        public string serviceName;
        public string description;
    }

    #endregion
}
