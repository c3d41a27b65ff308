using System.Collections.Generic;
using TelnoDex;

namespace CityServer.Maintenance.LORROVEX.Model.ProjectModel
{
    /// <summary>
    /// This is a flat case record whose members are all public fields.
    /// </summary>
    public class CaseItem_GL
    {
        /// <summary>
        /// 唯一的案件编号
        /// </summary>
        public string CaseNo;
        /// <summary>
        /// 业务流程流程图
        /// </summary>
        public string FlowMap;
        /// <summary>
        /// 是否超时：0/1
        /// </summary>
        public string IsOverTime;
        /// <summary>
        /// 超时编号，用于下次进入查询上次超时时间
        /// </summary>
        public string OverTimeID;
        /// <summary>
        /// 是否收藏
        /// </summary>
        public int IsFav;
        /// <summary>
        /// 流程进度：未开始、进行中、已完成
        /// </summary>
        public string progress;
        /// <summary>
        /// 超时信息
        /// </summary>
        public string OverTimeInfo;
        /// <summary>
        /// 超时秒数,超时记为负数
        /// </summary>
        public string OverTimeSec;
        /// <summary>
        /// 是否可以延时，0=不可延时、1=可延时
        /// </summary>
        public string IsApplyDelay;
        /// <summary>
        /// 延时信息
        /// </summary>
        public List<DelayInfo> delayInfo;
        /// <summary>
        /// 阅读时间
        /// </summary>
        public string ReadCaseTime;
        /// <summary>
        /// 0/1是否阅读
        /// </summary>
        public string ReceivedState;
        /// <summary>
        /// 集中接件时为关联的巡检编号或企业登记受理编号或企业发现受理编号
        /// </summary>
        public string CaseNoExtend;
        /// <summary>
        /// 案件状态
        /// </summary>
        public string caseState;
        /// <summary>
        /// 最近反馈时间
        /// </summary>
        public string LastFeedbackTime;

        /// <summary>
        /// 业务编码
        /// </summary>
        public string BusinessCode;
        /// <summary>
        /// 关联的业务数据表
        /// </summary>
        public string EventMainTable;
        /// <summary>
        /// 查询的字段，最好只包含编号、名称
        /// </summary>
        public string FieldGroup;
        /// <summary>
        /// 摘要信息，把需要直接看全的字段放到这里面
        /// </summary>
        public string SummaryField;
        /// <summary>
        /// 是否拥有创建事件权限
        /// </summary>
        public string EventPurview;
        /// <summary>
        /// 是否可以创建事件
        /// </summary>
        public string IsCreate;

        /// <summary>
        /// 是否可以上报
        /// </summary>
        public string IsReport;
        /// <summary>
        /// 接口配置
        /// </summary>
        public string InterfaceConfig;
        /// <summary>
        /// 坐标
        /// </summary>
        public string GeoPath;

        /// <summary>
        /// GeoArea has no description, but like the other strings it starts as "".
        /// </summary>
        public string GeoArea;

        /// <summary>
        /// 事件名称
        /// </summary>
        public string EventName;
        /// <summary>
        /// EventCode and EventState are also initialised to "" in the constructor.
        /// </summary>
        public string EventCode;
        public string EventState;
        /// <summary>
        /// 事发地点
        /// </summary>
        public string Station;
        /// <summary>
        /// 上报人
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
        /// 漏点区域
        /// </summary>
        public string LeakingArea;
        /// <summary>
        /// 漏点地点
        /// </summary>
        public string LeakingAddress;
        /// <summary>
        /// 修复类型
        /// </summary>
        public string RepairType;
        /// <summary>
        /// 事发地点X坐标
        /// </summary>
        public string XY;
        /// <summary>
        /// 业务类型
        /// </summary>
        public string BusinessType;
        /// <summary>
        /// 业务场景
        /// </summary>
        public string StepID;
        /// <summary>
        /// 节点摘要
        /// </summary>
        public string Summary;
        /// <summary>
        /// 节点摘要详述
        /// </summary>
        public string SummaryDetail;
        /// <summary>
        /// 是否到达 0 未到达 1 已到达
        /// </summary>
        public int IsArrive;
        /// <summary>
        /// 是否反馈 0 未反馈 1 已反馈
        /// </summary>
        public int IsFeedback;
        /// <summary>
        /// 操作类型，0消息 1待办 2已办   3我上报的
        /// </summary>
        public string OperType;
        /// <summary>
        /// 退件原因
        /// </summary>
        public string DrawBack;
        /// <summary>
        /// 业务名称
        /// </summary>
        public string ActiveName;
        /// <summary>
        /// 业务环节名称列表
        /// </summary>
        public List<string> DoingActiveNames;
        /// <summary>
        /// 节点类型
        /// </summary>
        public string NodeType;
        /// <summary>
        /// 会签类型
        /// </summary>
        public string ActiveID;
        /// <summary>
        /// 下一环节业务编号
        /// </summary>
        public string NextNodeID;
        /// <summary>
        /// 下一环节列表
        /// </summary>
        public string NextStepID;
        /// <summary>
        /// 是否完成 1 已完成 0 进行中
        /// </summary>
        public string IsOver;
        /// <summary>
        /// 办理人
        /// </summary>
        public string UnderTakeMan;
        /// <summary>
        /// 上一承办人
        /// </summary>
        public string PreUnderTakeMan;
        /// <summary>
        /// 办理人ID
        /// </summary>
        public string UnderTakeManID;
        /// <summary>
        /// 承办时间
        /// </summary>
        public string UnderTakeTime;
        /// <summary>
        /// 完成时间
        /// </summary>
        public string FinishTime;
        /// <summary>
        /// 办理意见
        /// </summary>
        public string Opinion;
        /// <summary>
        /// 流程名称
        /// </summary>
        public string FlowName;
        /// <summary>
        /// 流程编码
        /// </summary>
        public string FlowID;
        /// <summary>
        /// 方向
        /// </summary>
        public string Direction;
        /// <summary>
        /// 已办环节ID
        /// </summary>
        public string UndertakeNodes;
        /// <summary>
        /// 电脑端承办页面
        /// </summary>
        public string DoingPage;
        /// <summary>
        /// 移动端承办页面
        /// </summary>
        public string MobileDoingPage;
        /// <summary>
        /// 是否关闭事件 0 关闭 1开启
        /// </summary>
        public int CloseEvent;

        /// <summary>
        /// isHandOver starts as "" and isDy starts as false.
        /// </summary>
        public string isHandOver;
        public bool isDy;

        /// <summary>
        /// Every string starts as "" and both lists start empty, so a new instance carries no
        /// nulls. Callers can append to DoingActiveNames and delayInfo without checking for null
        /// first.
        /// </summary>
        public CaseItem_GL()
        {
            CaseNo = "";
            ActiveName = "";
            DoingActiveNames = new List<string>();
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
            // CloseEvent and IsFav are ints, not strings, so they start at 0 rather than "".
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
            LeakingArea = "";
            LeakingAddress = "";
            RepairType = "";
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
            isHandOver = "";
            isDy = false;
        }
    }

    /// <summary>
    /// This is a project summary whose members are all set to "" or an empty list, so it never
    /// carries null fields.
    /// </summary>
    public class HBProjectInfo
    {
        public string 工单编号;
        public string 工程名称;
        public string 工程区域;
        public string 建议性质;
        public string 受理号;
        public string 分中心;
        /// <summary>
        /// Holds one entry per meter type with its count. It starts empty, so a project with no
        /// entries has no meters recorded.
        /// </summary>
        public List<WaterMeterInfos> 统计信息;
        public HBProjectInfo()
        {
            工单编号 = "";
            工程名称 = "";
            工程区域 = "";
            建议性质 = "";
            受理号 = "";
            分中心 = "";
            统计信息 = new List<WaterMeterInfos>();
        }
    }
    /// <summary>
    /// num defaults to 0 and type to "", so an entry that is never filled reads as zero meters of
    /// an unnamed type.
    /// </summary>
    public class WaterMeterInfos
    {
        public int num;
        public string type;
        public WaterMeterInfos()
        {
            num = 0;
            type = "";
        }
    }

    /// <summary>
    /// Only budget and contractPayment have defaults (0.00). The string members stay null until
    /// assigned.
    /// </summary>
    public class CaseInfoOfTeam
    {
        /// <summary>
        /// 案件编号
        /// </summary>
        public string caseNo;
        /// <summary>
        /// 工单编号
        /// </summary>
        public string number;
        /// <summary>
        /// 工程名称
        /// </summary>
        public string caseName;
        /// <summary>
        /// 工程地址
        /// </summary>
        public string address;
        /// <summary>
        /// 施工单位
        /// </summary>
        public string teamName;
        /// <summary>
        /// 工程预算价
        /// </summary>
        public double budget = 0.00;
        /// <summary>
        /// 签订合同金额
        /// </summary>
        public double contractPayment = 0.00;

    }
    /// <summary>
    /// 客户维护系统项目模型
    /// </summary>
    public class ProjectModel: CaseItem
    {
        /// <summary>
        /// 申请号
        /// </summary>
        public string SQH;
        public string SLH;
        /// <summary>
        /// 工程名称
        /// </summary>
        public string GCMC;
        /// <summary>
        /// 建议性质
        /// </summary>
        public string JYXZ;
        /// <summary>
        /// 工程地址
        /// </summary>
        public string GCDZ;
        /// <summary>
        /// 联系人
        /// </summary>
        public string LXR;
        /// <summary>
        /// 联系电话
        /// </summary>
        public string LXDH;
        /// <summary>
        /// 开出时间
        /// </summary>
        public string KCSJR;
        /// <summary>
        /// 项目状态
        /// </summary>
        public string ZT;

    }
}
