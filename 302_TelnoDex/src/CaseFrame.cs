using System.Collections.Generic;
using System.Web.Services;
using System.Xml.Serialization;
using Newtonsoft.Json;


namespace TelnoDex
{
    /// <summary>
    /// This is a public-field data holder. The field names filed and filedVal are used as they
    /// stand.
    /// </summary>
    public class EventLinkDeviceItem
    {
        public string layerName;
        public string filed;
        public string filedVal;
        public int patrolNo;

        public string eventName;
        public int eventID;
        public string eventDesc;
        public int reporterID;
    }

    /// <summary>
    /// 工单基本信息实体类
    /// </summary>
    public class CaseItem
    {
        /// <summary>
        /// 案件编号
        /// </summary>
        public string CaseNo;

        /// <summary>
        /// 事件名称
        /// </summary>
        public string EventName;

        /// <summary>
        /// 事件编号
        /// </summary>
        public string EventCode;

        /// <summary>
        /// 事件状态
        /// </summary>
        public string EventState;

        /// <summary>
        /// 站点
        /// </summary>
        public string Station;

        /// <summary>
        /// 上报人名称
        /// </summary>
        public string ReporterName;

        /// <summary>
        /// 上报人单位
        /// </summary>
        public string ReporterDepart;

        /// <summary>
        /// 上报时间
        /// </summary>
        public string ReportTime;

        /// <summary>
        /// XY
        /// </summary>
        public string XY;

        /// <summary>
        /// 业务类型
        /// </summary>
        public string BusinessType;

        /// <summary>
        /// 工单主键
        /// </summary>
        public string StepID;

        /// <summary>
        /// 摘要
        /// </summary>
        public string Summary;

        /// <summary>
        /// 摘要详情
        /// </summary>
        public string SummaryDetail;

        /// <summary>
        /// 当前环节名
        /// </summary>
        public string ActiveName = "";

        /// <summary>
        /// 当前正办理的所有环节名称（分发环节内多环节同时操作）
        /// </summary>
        public List<string> DoingActiveNames = new List<string>();

        /// <summary>
        /// 节点类型
        /// </summary>
        public string NodeType = "";

        /// <summary>
        /// 当前环节ID
        /// </summary>
        public string ActiveID = "";

        /// <summary>
        /// 下一环节ID
        /// </summary>
        public string NextNodeID = "";

        /// <summary>
        /// 下一环节名
        /// </summary>
        public string NextNodeName = "";

        /// <summary>
        /// 下一环节步骤ID
        /// </summary>
        public string NextStepID = "";

        /// <summary>
        /// 是否结束
        /// </summary>
        public string IsOver = "";

        /// <summary>
        /// 当前实例ID
        /// </summary>
        public string FlowID = "";

        /// <summary>
        /// 当前实例Name
        /// </summary>
        public string FlowName = "";

        /// <summary>
        /// 承办人
        /// </summary>
        public string UnderTakeMan;

        /// <summary>
        /// 上个办理环节的承办人
        /// </summary>
        public string PreUnderTakeMan;

        /// <summary>
        /// 承办人ID
        /// </summary>
        public string UnderTakeManID = "";

        /// <summary>
        /// 承办时间
        /// </summary>
        public string UnderTakeTime = "";

        /// <summary>
        /// 完结时间
        /// </summary>
        public string FinishTime = "";

        /// <summary>
        /// 移交方向
        /// </summary>
        public string Direction = "";

        /// <summary>
        /// 承办意见
        /// </summary>
        public string Opinion = "";

        /// <summary>
        /// 可办理环节，以#分隔
        /// </summary>
        public string UndertakeNodes;

        /// <summary>
        /// 办理页面
        /// </summary>
        public string DoingPage;

        /// <summary>
        /// 手持办理页面
        /// </summary>
        public string MobileDoingPage;

        /// <summary>
        /// 办理完毕,是否可以关闭事件
        /// </summary>
        public int CloseEvent = 0;

        /// <summary>
        /// 操作类型
        /// </summary>
        public string OperType;

        /// <summary>
        /// 流程图
        /// </summary>
        public string FlowMap;

        /// <summary>
        /// 是否超时
        /// </summary>
        public string IsOverTime;

        /// <summary>
        /// 超时规则ID
        /// </summary>
        public string OverTimeID;

        /// <summary>
        /// 是否收藏（我方是否关注）
        /// </summary>
        public int IsFav;

        public string progress;

        /// <summary>
        /// 超时信息
        /// </summary>
        public string OverTimeInfo;

        /// <summary>
        /// 超时处理
        /// </summary>
        public string OverTimeSec;

        /// <summary>
        /// 是否正在申请延期
        /// </summary>
        public string IsApplyDelay;

        /// <summary>
        /// 申请延期相关信息
        /// </summary>
        public List<DelayInfo> delayInfo = new List<DelayInfo>();

        public string ReadCaseTime = "";

        public string ReceivedState;

        /// <summary>
        /// 送达标识
        /// true 送达
        /// false 在途件（送达但未受理，或有发未收到）
        /// </summary>
        public int IsArrive = -1;

        /// <summary>
        /// 反馈标识
        /// true是已反馈
        /// false未反馈
        /// -1无需反馈
        /// </summary>
        public int IsFeedback = -1;

        /// <summary>
        /// 扩展工单号，针对同一张事件单先后处理导致DOING表无法区分情况
        /// </summary>
        public string CaseNoExtend = "";

        /// <summary>
        /// 业务编码
        /// </summary>
        public string BusinessCode;

        /// <summary>
        /// 事件主表
        /// </summary>
        public string EventMainTable;

        /// <summary>
        /// 字段集
        /// </summary>
        public string FieldGroup = "";

        /// <summary>
        /// 摘要字段
        /// </summary>
        public string SummaryField;

        /// <summary>
        /// 事件权限
        /// </summary>
        public string EventPurview;

        /// <summary>
        /// 是否发起
        /// </summary>
        public string IsCreate;

        /// <summary>
        /// 是否上报
        /// </summary>
        public string IsReport;

        /// <summary>
        /// 接口配置
        /// </summary>
        public string InterfaceConfig;

        /// <summary>
        /// 局部高亮图层名称
        /// </summary>
        public string GeoPath;

        /// <summary>
        /// 局部高亮查询条件
        /// </summary>
        public string GeoArea;

        //退回标识
        public string DrawBack;
        public string LastFeedbackTime;
        public string UpdateTime;


        /// <summary>
        /// This sets again what the field initialisers already set, and also gives "" to fields
        /// that have no initialiser. After it runs, every string field is "" and never null.
        /// </summary>
        public CaseItem()
        {
            CaseNo = "";
            ActiveName = "";
            DoingActiveNames = new List<string>();
            NodeType = "";
            ActiveID = "";
            NextNodeID = "";
            NextNodeName = "";
            NextStepID = "";
            IsOver = "";
            StepID = "";
            FlowID = "";
            FlowName = "";
            UnderTakeMan = "";
            UnderTakeManID = "";
            UnderTakeTime = "";
            Direction = "";
            Opinion = "";
            FinishTime = "";
            UndertakeNodes = "";
            DoingPage = "";
            MobileDoingPage = "";
            CloseEvent = 0;
            OperType = "";
            FlowMap = "";
            IsOverTime = "";
            OverTimeID = "";
            OverTimeInfo = "";
            OverTimeSec = "";
            IsApplyDelay = "";
            delayInfo = new List<DelayInfo>();
            ReadCaseTime = "";
            CaseNoExtend = "";
            IsFav = 0;
            progress = "";
            caseState = "";
            BusinessType = "";
            EventName = "";
            EventCode = "";
            EventState = "";
            Station = "";
            ReporterName = "";
            ReporterDepart = "";
            ReportTime = "";
            XY = "";
            Summary = "";
            SummaryDetail = "";
            BusinessCode = "";
            EventMainTable = "";
            FieldGroup = "";
            SummaryField = "";
            EventPurview = "";
            IsCreate = "";
            IsReport = "";
            InterfaceConfig = "";
            GeoPath = "";
            GeoArea = "";
            DrawBack = "";
            LastFeedbackTime = "";
            UpdateTime = "";
        }

        public string caseState;

    }

    /// <summary>
    /// 申请延期审批
    /// </summary>
    public class DelayInfo
    {

        /// <summary>
        /// 案件编号
        /// </summary>
        public string caseNo;
        /// <summary>
        /// 申请人
        /// </summary>
        public string applyMan;
        /// <summary>
        /// 申请原因
        /// </summary>
        public string applyReason;
        /// <summary>
        /// 申请时间
        /// </summary>
        public string applyTime;
        /// <summary>
        /// 申请状态
        /// 1 待审批 2 已通过 3 未通过
        /// </summary>
        public string applyState;
        /// <summary>
        /// 申请所在流程
        /// </summary>
        public string applyFlowName;
        /// <summary>
        /// 申请所在环节
        /// </summary>
        public string applyNodeName;
        /// <summary>
        /// 审批人
        /// </summary>
        public string replyMan;
        /// <summary>
        /// 审批原因
        /// </summary>
        public string replyReason;
        /// <summary>
        /// 审批时间
        /// </summary>
        public string replyTime;

        public DelayInfo()
        {
            caseNo = "";
            applyMan = "";
            applyReason = "";
            applyTime = "";
            applyState = "";
            applyFlowName = "";
            applyNodeName = "";
            replyMan = "";
            replyReason = "";
            replyTime = "";
        }

    }

    /// <summary>
    /// 抄送工单信息
    /// copyGivePeople 抄送分派人
    /// </summary>
    public class CopyGiveInfo : CaseItem
    {
        /// <summary>
        /// This adds only the copy recipient to CaseItem. Every other field comes from the base
        /// constructor.
        /// </summary>
        public string copyGivePeople { get; set; }
    }

    /// <summary>
    /// 可编辑的工单列表项目实体类
    /// </summary>
    public class CaseEditableItem : CaseItem
    {
        /// <summary>
        /// The base CaseItem constructor runs first, so the inherited fields are already set to ""
        /// before WebRow is created.
        /// </summary>
        public CaseEditableItem()
        {
            WebRow = new List<TableColumn>();
        }

        /// <summary>
        /// Web显示结果
        /// </summary>
        public List<TableColumn> WebRow { get; set; }
    }

    /// <summary>
    /// 运维数据概览接口参数
    /// </summary>
    public class CaseOverviewParam
    {
        /// <summary>
        /// 每页数量
        /// </summary>
        public string pageSize;
        /// <summary>
        /// 页码
        /// </summary>
        public string pageIndex;
        /// <summary>
        /// 排序列表
        /// </summary>
        public string sortFields;
        /// <summary>
        /// 排序方式
        /// </summary>
        public string direction;
        /// <summary>
        /// 系统类型
        /// </summary>
        public string sysType;
        /// <summary>
        /// 根据事件名称进行筛选
        /// </summary>
        public string eventType;
        /// <summary>
        /// 根据站点组名称进行筛选
        /// </summary>
        public string businessType;
        /// <summary>
        /// 操作类型
        /// </summary>
        public string operType;
        /// <summary>
        /// 当前所在站点
        /// </summary>
        public string station;
        /// <summary>
        /// 根据业务状态进行筛选
        /// </summary>
        public string eventState;

        /// <summary>
        /// 关键词查询
        /// </summary>
        public string eventInfo;
        /// <summary>
        /// 起始时间
        /// </summary>
        public string dateFrom;
        /// <summary>
        /// 截止时间
        /// </summary>
        public string dateTo;
        /// <summary>
        /// 流程名称
        /// </summary>
        public string flowName;
        /// <summary>
        /// 流程节点名称
        /// </summary>
        public string flowNodeName;
        /// <summary>
        /// 案件状态
        /// </summary>
        public string caseState;
        /// <summary>
        /// 我的事件操作人id过滤
        /// </summary>
        public string userId;
        /// <summary>
        /// 起始时间
        /// </summary>
        public string reporDateFrom;
        /// <summary>
        /// 截止时间
        /// </summary>
        public string reporDateTo;

        /// <summary>
        /// 筛选参数
        /// </summary>
        public List<FilerParam> filerList;

        /// <summary>
        /// The list starts empty so callers can add filters to it without checking for null.
        /// </summary>
        public CaseOverviewParam()
        {
            filerList = new List<FilerParam>();
        }
    }

    /// <summary>
    /// 筛选参数类型
    /// </summary>
    public class FilerParam
    {
        public string columnName;
        public string columnValue;
        /// <summary>
        /// Each filter keeps the column, the value and the condition as separate strings. How they
        /// are put into SQL is up to the code that reads them.
        /// </summary>
        public string columnWhere;
    }
}
