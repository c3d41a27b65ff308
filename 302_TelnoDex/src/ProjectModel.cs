using System.Collections.Generic;
namespace TelnoDex
{
    /// <summary>
    /// 流程对象，城市特有
    /// </summary>
    public class ProjectItem
    {
        /// <summary>
        /// This is a flat view of a case at one flow step. Nearly all fields are strings set to ""
        /// in the constructor, so consumers can compare them against "" without checking for null.
        /// </summary>
        public string CaseNo;
        public string AcceptNo;//办件编号
        public string EventName;//事件类型
        public string EventCode;
        public string EventState;
        public string Station;
        public string ReporterName;
        public string ReporterDepart;
        public string ReportTime;
        public string XY;
        public string Area;
        public string ProjectName;//流程名称
        /// <summary>
        /// 业务类型
        /// </summary>
        public string BusinessType;
        public string StepID;
        public string Summary;//事件简要
        public string SummaryDetail;//事件简要
        public string ActiveName;//节点名称
        /// <summary>
        /// 节点类型：0：开始  1：结束  2：中间节点  4：连线桥接
        /// </summary>
        public string NodeType;//节点类型 0：开始  1：结束  2：中间节点  4：连线桥接
        public string ActiveID;//当前业务环节编号
        public string NextNodeID;//下一节点ID
        public string NextStepID;//办件下一步骤
        public string IsOver;//办件是否结束
        public string IsFav;//是否已阅
        public string FlowName;//流程名称
        public string FlowID;//流程ID
        public string UnderTakeMan;//办理人
        public string UnderTakeManID;//办理人ID
        public string UnderTakeTime;//办理时间
        public string FinishTime;//案件结束时间
        public string Direction;//反馈类型
        public string Opinion;//处理意见
        /// <summary>
        /// OperType = "DealEvent" 或者  OperType = "DealCase" 的条件下，默认操作都是向下走一步；
        /// 当下面节点超时（urgenttype = 2）或者下面节点在补发或返工操作时，对应的环节ID，多个节点ID用","分隔。<br />
        /// </summary>
        public string UndertakeNodes;//节点是否超时
        /// <summary>
        /// 当前节点办理流程的一个页面ID字符串标识；<br />
        /// （PC端）urgenttype为1、2时（环节催办或超时）此字段为空
        ///  独立页面方式（前端从前置服务器的get方法的返回值的__doing或者mbdoing字段获取页面url）:
        ///       [0] 办事窗口或者办事大厅的【结案】操作（填写反馈内容，发起者反馈）;
        ///       [1] 该流程的【第一个处理环节】；
        ///       [2] 某个环节【办理】操作，注意后台模板获取后台节点信息的页面id字符串; DealEvent
        ///       [3] 案件的【查询功能】; QueryCase
        /// </summary>
        public string DoingPage;//当前环节页面
        public string MobileDoingPage;//当前环节移动端页面
        /// <summary>
        /// This is an int flag that starts at 0, unlike the string flags around it.
        /// </summary>
        public int CloseEvent;//是否办结关联的事件
        public string OperType;
        /// <summary>
        /// 流程图
        /// </summary>
        public string FlowMap;
        public string IsOverTime;//办理是否超时
        public string OverTimeInfo;//办理超时描述
        public string ReadCaseTime;//阅读案件时间
        /// <summary>
        /// IsArrive and IsFeedback start at -1 through their field initializers, not in the
        /// constructor. The -1 keeps "not set" apart from 0, and the constructor leaves both values
        /// as they are.
        /// </summary>
        public int IsArrive =-1;
        public int IsFeedback = -1;
        /// <summary>
        /// 反馈情况
        /// </summary>
        public string ReceivedState;
        /// <summary>
        /// 案件归档时间
        /// </summary>
        public string DepositTime;
        /// <summary>
        /// 案件归档人
        /// </summary>
        public string DepositMan;
        /// <summary>
        /// 案件归档意见
        /// </summary>
        public string DepositOpinion;
        /// <summary>
        /// 案件归档状态
        /// </summary>
        public string DepositState;
        /// <summary>
        /// 事件-业务编码
        /// </summary>
        public string BusinessCode;
        public string EventMainTable;
        public string FieldGroup;
        public string SummaryField;
        public string EventPurview;
        public string IsCreate;
        public string IsReport;
        public string InterfaceConfig;
        public string IsBack;//当前环节是否允许回退
        public string GeoPath;
        public string GeoArea;
        /// <summary>
        /// 省级事件标识 0：市级 1：省级
        /// </summary>
        public string ProSup;
        public string BizState;//启用业务通过标识

        /// <summary>
        /// Every string field starts as "", including ones grouped away from their declarations.
        /// Only IsArrive and IsFeedback (-1) and CloseEvent (0) differ.
        /// </summary>
        public ProjectItem()
        {
            CaseNo = "";
            AcceptNo = "";
            ActiveName = "";
            NodeType = "";
            ActiveID = "";
            NextNodeID = "";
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
            OverTimeInfo = "";
            ReadCaseTime = "";//阅读案件时间
            DepositTime = "";
            DepositMan = "";
            DepositOpinion = "";
            DepositState = "";
            ReceivedState = "";

            BusinessType = "";
            EventName = "";//事件类型
            EventCode = "";
            EventState = "";
            Station = "";
            ReporterName = "";
            ReporterDepart = "";
            ReportTime = "";
            XY = "";
            Area = "";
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
            IsFav = "";
            IsBack = "";
            GeoPath = "";
            GeoArea = "";
            ProSup = "";
            BizState = "";
            ProjectName = "";
        }
    }

    #region 办理流程节点信息
    /// <summary>
    /// These are the per-user flow node lists for one business. MetaList has no initializer, so it
    /// stays null until it is assigned.
    /// </summary>
    public class BizFlowNodeMeta
    {
        /// <summary>
        /// 流程参与人员ID
        /// </summary>
        public int UserID { get; set; }

        /// <summary>
        /// 业务名称
        /// </summary>
        public string BizName { get; set; }
        /// <summary>
        /// 关系表的ID(流程ID)
        /// </summary>
        public string TaskCode { get; set; }
        /// <summary>
        /// 反馈信息表
        /// </summary>
        public string BizFeedBackTable { get; set; }
        /// <summary>
        /// 流程节点集
        /// </summary>
        public List<FlowNodeMeta> MetaList { get; set; }
    }
    #endregion
    #region 车载端反馈提交
    /// <summary>
    /// 反馈数据参数封装类
    /// </summary>
    public class FeedbackData
    {
        /// <summary>
        /// 反馈表名称
        /// </summary>
        public string TableName;
        /// <summary>
        /// 反馈表指定的默认数据，用XML形式字符串格式表示。比如型如：
        /// <RecordInfo><EnumItem FieldName="TaskCode" FieldValue="BJWBJ-20180710003"/></RecordInfo>
        /// </summary>
        public string DefaultParam;
        /// <summary>
        /// 反馈数据
        /// </summary>
        public FlowInfoPostParam DataParam;
        /// <summary>
        /// DataParam is created here, so callers can fill in its fields directly. DefaultParam is
        /// XML text, not parsed data.
        /// </summary>
        public FeedbackData()
        {
            TableName = "";
            DefaultParam = "";
            DataParam = new FlowInfoPostParam();
        }
    }
    #endregion

    #region 案件反馈数据
    /// <summary>
    /// 案件反馈数据，专供巡检，维修，保养，安检等巡检结果反馈使用
    /// </summary>
    public class CaseFeedbackData
    {

        /// <summary>
        /// 流程名称，巡检、维修、保养、安检
        /// </summary>
        public string FlowName;//流程名称，巡检、维修、保养、安检
        /// <summary>
        /// 节点名称
        /// </summary>
        public string NodeName;//节点名称
        public string CaseNo;//案件编号
        public string BizName;//表名字对应的业务名称
        public string TableName;
        public string FeedbackData;
        /// <summary>
        /// The feedback payload is carried as a string in FeedbackData; all fields start as "".
        /// </summary>
        public CaseFeedbackData()
        {
            FlowName = "";
            NodeName = "";
            CaseNo = "";
            BizName = "";
            TableName = "";
            FeedbackData = "";
        }
    }
    #endregion
    #region 获取所有巡检人员
    /// <summary>
    /// 巡检人员信息
    /// </summary>
    public class PatrolPersonInfo
    {
        public string ID;
        public string State;
        public string Name;
        /// <summary>
        /// The distances are doubles that start at 0. An unset person therefore reports zero
        /// distance rather than a missing value.
        /// </summary>
        public double PatrolDistance;
        public double ValidDistance;
        public string Role;
        public string Department;
        public string XY;

        public PatrolPersonInfo()
        {
            ID = "";
            State = "";
            Name = "";
            PatrolDistance = 0;
            ValidDistance = 0;
            Role = "";
            Department = "";
            XY = "";
        }
    }
    #endregion
    #region 泄漏信息
    /// <summary>
    /// 泄漏事件信息
    /// </summary>
    public class LeakEventInfo
    {
        public string ID;
        /// <summary>
        /// 事件编号
        /// </summary>
        public string EventCode;
        /// <summary>
        /// 泄漏类型
        /// </summary>
        public string LeakType;
        /// <summary>
        /// 处理状态名称
        /// </summary>
        public string State;
        /// <summary>
        /// 上报人
        /// </summary>
        public string Reporter;
        /// <summary>
        /// 处理单位
        /// </summary>
        public string DealStation;
        public string XY;
        /// <summary>
        /// 上报管线
        /// </summary>
        public string ReportDN;
        /// <summary>
        /// 核查管线
        /// </summary>
        public string VerifyDN;

        public LeakEventInfo()
        {
            ID = "";
            EventCode = "";
            LeakType = "";
            State = "";
            Reporter = "";
            DealStation = "";
            XY = "";
            ReportDN = "";
            VerifyDN = "";
        }
    }
    #endregion
    #region 隐患信息
    /// <summary>
    /// 隐患信息
    /// </summary>
    public class PatrolEventInfo
    {
        public string ID;
        /// <summary>
        /// 事件编号
        /// </summary>
        public string EventCode;
        /// <summary>
        /// 隐患类型
        /// </summary>
        public string PatrolType;
        /// <summary>
        /// 处理状态名称
        /// </summary>
        public string State;
        /// <summary>
        /// 上报人
        /// </summary>
        public string Reporter;
        /// <summary>
        /// 处理单位
        /// </summary>
        public string DealStation;
        public string XY;

        public PatrolEventInfo()
        {
            ID = "";
            EventCode = "";
            PatrolType = "";
            State = "";
            Reporter = "";
            DealStation = "";
            XY = "";
        }
    }
    #endregion
    #region 巡检子流程
    /// <summary>
    /// 用于业务流转设计表
    /// </summary>
    public class FlowCenterData
    {
        /// <summary>
        /// 业务类型编码<br />
        /// </summary>
        public string BusinessType;//业务类型编码
        /// <summary>
        /// 事件名称<br />
        /// </summary>
        public string EventName;//事件名称
        /// <summary>
        /// 反馈信息采集表名<br />
        /// </summary>
        public string TableName;//反馈信息采集表名
        /// <summary>
        /// 反馈信息采集表字段集<br />
        /// </summary>
        public string FieldGroup;//反馈信息采集表字段集
        /// <summary>
        /// 反馈表名字简明值<br />
        /// </summary>
        public string BizCode;//反馈表名字简明值
        /// <summary>
        /// 流程名称<br />
        /// </summary>
        public string FlowName;//流程名称
        /// <summary>
        /// 节点名称<br />
        /// </summary>
        public string NodeName;//节点名称
        /// <summary>
        /// 操作类型
        /// </summary>
        public string OperType;//操作类型
        /// <summary>
        /// 派发方式<br />
        /// </summary>
        public string HandoverMode;//派发方式
        /// <summary>
        /// 是否需要新建案件<br />
        /// </summary>
        public int IsCreate;//是否需要新建案件
        /// <summary>
        /// 巡检模块<br />
        /// </summary>
        public string ViewModule;//巡检模块
        /// <summary>
        /// 节点别名
        /// </summary>
        public string NodeAlias;
        /// <summary>
        /// IsCreate is an int that starts at 0. ViewModule is not initialized, so it stays null,
        /// unlike the other strings here.
        /// </summary>
        public FlowCenterData()
        {
            BusinessType = "";
            EventName = "";
            TableName = "";
            BizCode = "";
            FieldGroup = "";
            FlowName = "";
            NodeName = "";
            OperType = "";
            HandoverMode = "";
            IsCreate = 0;
            NodeAlias = "";
        }
    }
    /// <summary>
    /// 事件
    /// </summary>
    public class TriggerEventData
    {
        /// <summary>
        /// 节点对象
        /// </summary>
        public FlowNodeMeta nodeMeta;
        /// <summary>
        /// 节点内容
        /// </summary>
        public FlowCenterData flowData;
        /// <summary>
        /// Both parts are created here, so a trigger always carries a node and flow data that are
        /// not null.
        /// </summary>
        public TriggerEventData()
        {
            flowData = new FlowCenterData();
            nodeMeta = new FlowNodeMeta();
        }
    }
    #endregion
}
