using System;
using System.Collections.Generic;

namespace TelnoDex
{
    public class TableValue
    {
        public TableValue()
        {
        }

        public TableValue(string fieldName, string fieldValue)
        {
            FieldName = fieldName;
            FieldValue = fieldValue;
        }

        public string FieldName { get; set; } = "";
        public string FieldValue { get; set; } = "";
    }

    public class TableColumn
    {
        public string FieldName { get; set; } = "";
        public string AliasName { get; set; } = "";
        public string FieldValue { get; set; } = "";
    }

    public class FieldSchema
    {
        public FieldSchema()
        {
        }

        public FieldSchema(string fieldName, string type)
        {
            FieldName = fieldName;
            Type = type;
        }

        public string Alias { get; set; } = "";
        public int AllowCorrect { get; set; }
        public int ColSpan { get; set; }
        public string ConfigInfo { get; set; } = "";
        public string FieldName { get; set; } = "";
        public int IsSync { get; set; }
        public int Order { get; set; }
        public string PresetValue { get; set; } = "";
        public int ReadOnly { get; set; }
        public int RowSpan { get; set; }
        public string Shape { get; set; } = "";
        public string ShowCss { get; set; } = "";
        public string TableGroup { get; set; } = "";
        public string TableName { get; set; } = "";
        public string TriggerEvent { get; set; } = "";
        public string TriggerEventFields { get; set; } = "";
        public string TriggerProblemValue { get; set; } = "";
        public string Type { get; set; } = "";
        public string UIGroup { get; set; } = "";
        public string Unit { get; set; } = "";
        public string ValidateRule { get; set; } = "";
        public int Visible { get; set; }
    }

    public class SchemaGroup
    {
        public string GroupName { get; set; } = "";
        public List<FieldSchema> Schema { get; set; } = new List<FieldSchema>();
        public int Visible { get; set; }
    }

    public class AssistModule
    {
        public string EventName { get; set; } = "";
        public string FlowName { get; set; } = "";
        public string MobileViewLabel { get; set; } = "";
        public string MobileViewModule { get; set; } = "";
        public string MobileViewParam { get; set; } = "";
        public string NodeName { get; set; } = "";
        public int Order { get; set; }
        public string ViewLabel { get; set; } = "";
        public string ViewModule { get; set; } = "";
        public string ViewParam { get; set; } = "";
    }

    public class FlowNodeMeta
    {
        public List<SchemaGroup> Groups { get; set; } = new List<SchemaGroup>();
        public List<AssistModule> Modules { get; set; } = new List<AssistModule>();
        public List<TableValue> Values { get; set; } = new List<TableValue>();
    }

    public class CaseInfo
    {
        public string BackToNode { get; set; } = "";
        public string CaseNo { get; set; } = "";
        public int CloseEvent { get; set; }
        public string EventCode { get; set; } = "";
        public string EventMainTable { get; set; } = "";
        public string FlowName { get; set; } = "";
        public int IsCreate { get; set; }
        public string NodeName { get; set; } = "";
        public string Opinion { get; set; } = "";
        public int StepID { get; set; }
        public string Undertakeman { get; set; } = "";
        public string UpdateEvent { get; set; } = "";
        public int UserID { get; set; }
        public string AddappointHandRols { get; set; } = "";
        public string BizCode { get; set; } = "";
        public int Direction { get; set; }
        public string EventName { get; set; } = "";
        public string FieldGroup { get; set; } = "";
        public string InterfaceConfig { get; set; } = "";
        public string Station { get; set; } = "";
        public string TableGroup { get; set; } = "";
        public int ToFinishCase { get; set; }
        public string OperType { get; set; } = "";

        public CaseInfo Clone()
        {
            return (CaseInfo)MemberwiseClone();
        }
    }

    public class FlowInfoPostParam
    {
        public CaseInfo caseInfo { get; set; } = new CaseInfo();
        public FlowNodeMeta flowNodeMeta { get; set; } = new FlowNodeMeta();
    }

    public class EventInfoPostParam
    {
        public string BizCode { get; set; } = "";
        public FlowInfoPostParam DataParam { get; set; } = new FlowInfoPostParam();
        public string EventName { get; set; } = "";
        public string TableName { get; set; } = "";
    }

    public class EquipmentFaultInfoPostParam
    {
        public string BizCode { get; set; } = "";
        public string BizName { get; set; } = "";
        public FlowInfoPostParam DataParam { get; set; } = new FlowInfoPostParam();
        public string DeviceID { get; set; } = "";
        public string DeviceType { get; set; } = "";
        public string EventName { get; set; } = "";
        public string TableName { get; set; } = "";
    }

    public class CorrectData
    {
        public FlowInfoPostParam DataParam { get; set; } = new FlowInfoPostParam();
        public string TableName { get; set; } = "";
    }

    public class DevicePostInfo
    {
        public string DeviceID { get; set; } = "";
        public string DeviceName { get; set; } = "";
        public string DeviceTable { get; set; } = "";
        public string DeviceType { get; set; } = "";
        public FlowNodeMeta flowNodeMeta { get; set; } = new FlowNodeMeta();
    }

    public class FlowInfoConfig
    {
        public int AllowBack { get; set; }
        public int AllowCorrect { get; set; }
        public int AllowHandOverLocal { get; set; }
        public string BackToNode { get; set; } = "";
        public string ExportTemp { get; set; } = "";
        public string FieldGroup { get; set; } = "";
        public string FlowName { get; set; } = "";
        public string HandOverMode { get; set; } = "";
        public string LinkEvents { get; set; } = "";
        public string MobileViewModule { get; set; } = "";
        public string NodeAlias { get; set; } = "";
        public string NodeName { get; set; } = "";
        public int NodeType { get; set; }
        public string OperType { get; set; } = "";
        public string ScanFieldGroup { get; set; } = "";
        public string ShowCss { get; set; } = "";
        public string ShowEvent { get; set; } = "";
        public string ShowTemp { get; set; } = "";
        public string TableAlias { get; set; } = "";
        public string TableName { get; set; } = "";
        public string ViewModule { get; set; } = "";
        public string ViewParam { get; set; } = "";
        public string ViewState { get; set; } = "";
    }

    public class FeedbackInfo
    {
        public string FBBiz { get; set; } = "";
        public string FBExcludeFields { get; set; } = "";
        public string FBIncludeFields { get; set; } = "";
        public string FBTable { get; set; } = "";
    }

    public class TableMetaData
    {
        public string TableName { get; set; } = "";
        public string TableAlias { get; set; } = "";
        public string ShowCss { get; set; } = "";
        public string ShowTemp { get; set; } = "";
        public string ExportTemp { get; set; } = "";
        public string CorrectFields { get; set; } = "";
        public FlowNodeMeta FlowNodeMeta { get; set; } = new FlowNodeMeta();
    }

    public class ConditionSet
    {
        public string SchemeName { get; set; } = "";
        public string ConditionName { get; set; } = "";
        public string AliasName { get; set; } = "";
        public string Shape { get; set; } = "";
        public string PresetValue { get; set; } = "";
        public string ConfigInfo { get; set; } = "";
        public string Unit { get; set; } = "";
        public int ColSpan { get; set; }
    }

    public class ViewSet
    {
        public string ViewName { get; set; } = "";
        public string Expression { get; set; } = "";
    }

    /// <summary>
    /// A user's maintenance task found by a GIS code (YangHuTaskList.FetchYHTaskByGisCode); its
    /// members come with that method's work.
    /// </summary>
    public class CareTaskInfo
    {
    }

    /// <summary>
    /// A flow node's tables (FlowConfigOper.GetFlowNodeTableInfo); its members come with that
    /// method's work.
    /// </summary>
    public class FlowNodeTableInfo
    {
    }

    public class FlowInfoItem
    {
        public List<AssistModule> AssistModules { get; set; } = new List<AssistModule>();
        public List<FeedbackInfo> Feedback { get; set; } = new List<FeedbackInfo>();
        public FlowInfoConfig FlowInfoConfig { get; set; } = new FlowInfoConfig();
        public FlowNodeMeta FlowNodeMeta { get; set; } = new FlowNodeMeta();
    }

    public class FlowTableInfo
    {
        public List<AssistModule> AssistModules { get; set; } = new List<AssistModule>();
        public List<FeedbackInfo> Feedback { get; set; } = new List<FeedbackInfo>();
        public List<FlowInfoConfig> FlowInfoConfig { get; set; } = new List<FlowInfoConfig>();
        public List<TableMetaData> TableMetaDatas { get; set; } = new List<TableMetaData>();
    }

    public class CarUseTaskInfo
    {
        public string BeginTime { get; set; } = "";
        public string EndTime { get; set; } = "";
        public string EquipmentName { get; set; } = "";
        public string EquipmentType { get; set; } = "";
        public string ExcuteHuman { get; set; } = "";
        public string FeedBack { get; set; } = "";
        public string FinishTime { get; set; } = "";
        public string ID { get; set; } = "";
        public string PartID { get; set; } = "";
        public string PartName { get; set; } = "";
        public string PartType { get; set; } = "";
        public string Remark { get; set; } = "";
        public string StationName { get; set; } = "";
        public string TaskCode { get; set; } = "";
    }

    public class CaseDealByManModel
    {
        public int DealRate { get; set; }
        public int DealedNum { get; set; }
        public int DoingNum { get; set; }
        public string RepairDepart { get; set; } = "";
        public string RepairMan { get; set; } = "";
        public string RepairManID { get; set; } = "";
        public int RepairTaskNum { get; set; }
        public int 无效工单总数 { get; set; }
    }

    public class CaseInfoManTree
    {
        public long Direction { get; set; }
        public string Station { get; set; } = "";
        public long StepID { get; set; }
        public List<TableValue> tvs { get; set; } = new List<TableValue>();
    }

    public class ConstructSupervision
    {
        public string CaseNo { get; set; } = "";
        public string Distance { get; set; } = "";
        public string DynamicState { get; set; } = "";
        public string FlowName { get; set; } = "";
        public string ID { get; set; } = "";
        public string IsNormal { get; set; } = "";
        public string Picture { get; set; } = "";
        public string Progress { get; set; } = "";
        public string ReportTime { get; set; } = "";
        public string ReporterName { get; set; } = "";
        public string UpdateStatus { get; set; } = "";
    }

    public class CureTaskCheckInfo
    {
        public string CaseNo { get; set; } = "";
        public string CheckTime { get; set; } = "";
        public string CheckerID { get; set; } = "";
        public string CheckerName { get; set; } = "";
        public string CreateTime { get; set; } = "";
        public int ID { get; set; }
        public string IsPass { get; set; } = "";
        public string Name { get; set; } = "";
        public string Reason { get; set; } = "";
        public string SenderID { get; set; } = "";
        public string SenderName { get; set; } = "";
        public string Station { get; set; } = "";
        public string eventCode { get; set; } = "";
    }

    public class DeviceModel
    {
        public string AccountTable { get; set; } = "";
        public string BizName { get; set; } = "";
        public string DeviceCode { get; set; } = "";
        public string DeviceName { get; set; } = "";
        public string DeviceType { get; set; } = "";
        public string GisCondition { get; set; } = "";
        public string GisLayers { get; set; } = "";
        public string ID { get; set; } = "";
        public List<TableColumn> MobileRow { get; set; } = new List<TableColumn>();
        public string ParentDevice { get; set; } = "";
        public string PartName { get; set; } = "";
        public string PartType { get; set; } = "";
        public string StationName { get; set; } = "";
        public string StationType { get; set; } = "";
        public List<TableColumn> WebRow { get; set; } = new List<TableColumn>();
    }

    public class DeviceRelationModel
    {
        public string AccountTable { get; set; } = "";
        public string BizName { get; set; } = "";
        public string DeviceName { get; set; } = "";
        public string GisLayer { get; set; } = "";
        public string HookCondition { get; set; } = "";
        public int Level { get; set; }
        public string ParentDeviceName { get; set; } = "";
    }

    public class EditTaskInfo
    {
        public bool bEdidTime { get; set; }
        public bool bEditKeepType { get; set; }
        public bool bEditUserName { get; set; }
        public string dateEnd { get; set; } = "";
        public string dateFrom { get; set; } = "";
        public string gisCode { get; set; } = "";
        public string keepType { get; set; } = "";
        public string taskTableName { get; set; } = "";
        public string userID { get; set; } = "";
        public string userName { get; set; } = "";
    }

    public class EventCaseStatModel
    {
        public string UserID { get; set; } = "";
        public int 上报事件数量 { get; set; }
        public int 在办工单数量 { get; set; }
        public int 已办工单数量 { get; set; }
        public int 待调度事件数量 { get; set; }
    }

    public class EventTypeStatModel
    {
        public string EventType { get; set; } = "";
        public string ReportTime { get; set; } = "";
        public string ReporterID { get; set; } = "";
        public string ReporterName { get; set; } = "";
        public string StatNum { get; set; } = "";
    }

    public class GisLinkInfo
    {
        public string GISLayerName { get; set; } = "";
        public string GISNo { get; set; } = "";
        public string GISxy { get; set; } = "";
    }

    public class GisProperty
    {
        public string CaseNo { get; set; } = "";
        public string DealStation { get; set; } = "";
        public string EventCode { get; set; } = "";
        public string EventName { get; set; } = "";
        public string EventRemark { get; set; } = "";
        public string EventState { get; set; } = "";
        public string FieldName { get; set; } = "";
        public string FieldValue { get; set; } = "";
        public string GeomType { get; set; } = "";
        public string IsUpdate { get; set; } = "";
        public string LayerName { get; set; } = "";
        public string LiveAudios { get; set; } = "";
        public string LivePhotos { get; set; } = "";
        public string MapPosition { get; set; } = "";
        public string NewAttr { get; set; } = "";
        public string NewGeom { get; set; } = "";
        public List<TableValue> NewProperty { get; set; } = new List<TableValue>();
        public string OldAttr { get; set; } = "";
        public string OldGeom { get; set; } = "";
        public List<TableValue> OldProperty { get; set; } = new List<TableValue>();
        public string Operation { get; set; } = "";
        public string ReportStation { get; set; } = "";
        public string ReportTime { get; set; } = "";
        public string ReporterDepart { get; set; } = "";
        public string ReporterName { get; set; } = "";
        public string UpdateStatus { get; set; } = "";
        public string UpdateTime { get; set; } = "";
    }

    public class MaintainOfDetailSpssDetailModel
    {
        public string 事件内容 { get; set; } = "";
        public string 事件描述 { get; set; } = "";
        public string 事件类型 { get; set; } = "";
        public string 事发地址 { get; set; } = "";
        public string 分派时间 { get; set; } = "";
        public string 到场处理时长 { get; set; } = "";
        public string 到场描述 { get; set; } = "";
        public string 名称 { get; set; } = "";
        public string 处理时限 { get; set; } = "";
        public string 处理结果 { get; set; } = "";
        public string 备注 { get; set; } = "";
        public string 审核信息 { get; set; } = "";
        public string 工单处理总时长 { get; set; } = "";
        public string 工单编号 { get; set; } = "";
        public int 序号 { get; set; }
        public string 是否完成 { get; set; } = "";
        public string 机构 { get; set; } = "";
        public string 现场维修处理时长 { get; set; } = "";
    }

    public class MaintainOfDetailSpssModel
    {
        public double 二十四小时处理工单数 { get; set; }
        public string 处理及时率 { get; set; } = "";
        public string 工单处理率 { get; set; } = "";
        public double 已处理工单数 { get; set; }
        public int 序号 { get; set; }
        public string 维修人 { get; set; } = "";
        public double 维修工单总数 { get; set; }
        public string 维修部门 { get; set; } = "";
    }

    public class MaintanceConfig
    {
        public string ledgerFastIndexes { get; set; } = "";
    }

    public class MaintenanceParam
    {
        public string bizName { get; set; } = "";
        public string dateFrom { get; set; } = "";
        public string dateTo { get; set; } = "";
        public List<FilerParam> filerList { get; set; } = new List<FilerParam>();
        public string pageIndex { get; set; } = "";
        public string pageSize { get; set; } = "";
        public string station { get; set; } = "";
        public string status { get; set; } = "";
        public string taskInfo { get; set; } = "";
    }

    public class MaterialDetail
    {
        public string AddMan { get; set; } = "";
        public string AddTime { get; set; } = "";
        public string CaseNo { get; set; } = "";
        public string Firm { get; set; } = "";
        public int ID { get; set; }
        public string MType { get; set; } = "";
        public string Name { get; set; } = "";
        public string No { get; set; } = "";
        public double Num { get; set; }
        public double Price { get; set; }
        public string ProNo { get; set; } = "";
        public string Specifications { get; set; } = "";
        public double Stock { get; set; }
        public string Texture { get; set; } = "";
        public double TotalPrice { get; set; }
        public string Unit { get; set; } = "";
    }

    public class PatrolDeviceDetailModel
    {
        public int FbStatisticNo { get; set; }
        public string FeedbackItem { get; set; } = "";
        public string FeedbackTime { get; set; } = "";
        public int IsFeedback { get; set; }
        public string LayerName { get; set; } = "";
        public string PatrolDepartName { get; set; } = "";
        public string PatrolPersonName { get; set; } = "";
        public int TaskID { get; set; }
        public List<TableColumn> WebR { get; set; } = new List<TableColumn>();
        public List<TableColumn> WebRo { get; set; } = new List<TableColumn>();
        public List<TableColumn> WebRow { get; set; } = new List<TableColumn>();
    }

    public class ReportConfig
    {
        public List<ConditionSet> ConditionSets { get; set; } = new List<ConditionSet>();
        public string ExportTemplate { get; set; } = "";
        public string ExportType { get; set; } = "";
        public int Order { get; set; }
        public string Querydb { get; set; } = "";
        public string SchemaGroup { get; set; } = "";
        public string SchemaName { get; set; } = "";
        public List<ViewSet> ViewSets { get; set; } = new List<ViewSet>();
        public string WebTemplate { get; set; } = "";
        public string sortField { get; set; } = "";
    }

    public class ScheduleAndParamsInfo
    {
        public string area { get; set; } = "";
        public string bizName { get; set; } = "";
        public string dateFrom { get; set; } = "";
        public string dateTo { get; set; } = "";
        public bool flag { get; set; }
        public string planStatus { get; set; } = "";
        public TentativeScheduleTask schedule { get; set; } = new TentativeScheduleTask();
        public string station { get; set; } = "";
        public string taskInfo { get; set; } = "";
        public string userID { get; set; } = "";
    }

    public class ScheduleTask
    {
        public string AccountFields { get; set; } = "";
        public string BizAccountTable { get; set; } = "";
        public string BizFeedBackTable { get; set; } = "";
        public string BizName { get; set; } = "";
        public string BizTaskTable { get; set; } = "";
        public string DeviceCode { get; set; } = "";
        public string GisCode { get; set; } = "";
        public string GisLayer { get; set; } = "";
        public int ID { get; set; }
        public int IsAreaShow { get; set; }
        public int IsDelay { get; set; }
        public int IsDrawBack { get; set; }
        public int IsSynData { get; set; }
        public List<TableColumn> MobileRow { get; set; } = new List<TableColumn>();
        public string PlanCureType { get; set; } = "";
        public int PlanID { get; set; }
        public string Position { get; set; } = "";
        public string RelateEvent { get; set; } = "";
        public string TaskCode { get; set; } = "";
        public string TaskFields { get; set; } = "";
        public List<TableColumn> WebRow { get; set; } = new List<TableColumn>();
        public bool isAbnormal { get; set; }
        public string Area { get; set; } = "";
        public string UserID { get; set; } = "";
    }

    public class ScheduleTaskSaveInfo
    {
        public FlowNodeMeta flowNodeMeta { get; set; } = new FlowNodeMeta();
        public ScheduleTask scheduleTask { get; set; }
    }

    public class StationTaskInfo
    {
        public string BeginTime { get; set; } = "";
        public string CheckState { get; set; } = "";
        public string EndTime { get; set; } = "";
        public string EquipmentID { get; set; } = "";
        public string EquipmentName { get; set; } = "";
        public string EquipmentType { get; set; } = "";
        public string ExcuteHuman { get; set; } = "";
        public string FeedBack { get; set; } = "";
        public string FeedbackMan { get; set; } = "";
        public string FinishTime { get; set; } = "";
        public string PlanType { get; set; } = "";
        public string Remark { get; set; } = "";
        public string StationName { get; set; } = "";
        public string StationType { get; set; } = "";
        public string TaskCode { get; set; } = "";
    }

    public class StopGasTask
    {
        public string BizType { get; set; } = "";
        public string CreateTime { get; set; } = "";
        public string DelayReason { get; set; } = "";
        public string EndTime { get; set; } = "";
        public int ID { get; set; }
        public int IsDelay { get; set; }
        public string StartTime { get; set; } = "";
        public string StopRange { get; set; } = "";
        public string TaskCode { get; set; } = "";
    }

    public class TentativeScheduleTask
    {
        public string ID { get; set; } = "";
        public string bizType { get; set; } = "";
        public string dateEnd { get; set; } = "";
        public string dateFrom { get; set; } = "";
        public string gisCode { get; set; } = "";
        public string keepType { get; set; } = "";
        public string taskName { get; set; } = "";
        public string userID { get; set; } = "";
        public string userName { get; set; } = "";
    }

    public class UserInfo
    {
        public string 用户ID { get; set; } = "";
        public string 用户名 { get; set; } = "";
    }

    public class WorkTimeModel
    {
        public string EndTime { get; set; } = "";
        public int ID { get; set; }
        public string Remark { get; set; } = "";
        public string StartTime { get; set; } = "";
    }
}

namespace TelnoDex.Model.CaseDepositModal
{
    public class HistoryProcedureModel
    {
        public string CaseNo { get; set; } = "";
        public string DealTime { get; set; } = "";
        public string Depart { get; set; } = "";
        public string NodeName { get; set; } = "";
        public string OperMan { get; set; } = "";
        public string OperOpinion { get; set; } = "";
        public string OperTime { get; set; } = "";
    }
}

namespace TelnoDex.Model.EventManage
{
    /// <summary>
    /// A flow's case check settings (EventManageOper.GetCaseCheckConfig); its members come with that
    /// method's work.
    /// </summary>
    public class FlowCheckConfig
    {
    }
}
