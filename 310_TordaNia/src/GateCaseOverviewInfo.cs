/*
 * A plain data holder for one row of a combined case and event listing, returned to callers as a
 * bag of public fields. It carries event details, the current workflow step and its handler, step
 * timing and overdue flags, and a block of Chinese-named columns for a service-desk view. No field
 * has behaviour of its own; the constructor blanks nearly every string so that a fresh instance
 * holds empty text instead of null.
 */
using Peldavia.MapGISCitySvr.Standard;
using MelveTec.WorkFlowDotNet;
using MelveTec.EgovInterface;
using MelveTec.WorkFlowDotNet.Entity;
using CityWorkFlow;
using MelveTec.WorkFlowModel.Entity;
using CityServer.MapServer;
using Robot;
using TelnoDex;
using CityServer.Lawer;
using MelveTec.Security;
using MapGISCitySvr_Patrol_Standard;
using CityServer.DataTypes;

namespace TordaNia
{
    /// <summary>
    /// 综合清单数据返回类
    /// </summary>
    public class GateCaseOverviewInfo
    {
        public string CaseNo;//工单编号
        public string EventName;//事件名称
        public string EventCode;//事件编号
        public string EventState;//事件状态
        public string Station;//承办人站点
        public string ReporterName;//上报人名称
        public string ReporterDepart;//上报人部门
        public string ReportTime;//上报时间
        public string XY;//地理位置
        public string BusinessType;
        public string StepID;
        public string Summary;//摘要字段
        public string SummaryDetail;
        public string ActiveName;
        public string NodeType;
        public string ActiveID;
        public string NextNodeID;
        public string NextStepID;
        public string IsOver;
        public string FlowName;
        public string FlowID;
        public string UnderTakeMan;
        public string UnderTakeManID;
        public string UnderTakeTime;
        public string FinishTime;
        public string Direction;
        public string Opinion;
        /// <summary>
        /// Holds one status letter per node on the flow chart, using the Y/E/K codes named in the
        /// comment beside it.
        /// </summary>
        public string UndertakeNodes;//流程图上环节状态（Y已完成，E未完成，K未流转）
        public string DoingPage;//环节承办界面
        public string MobileDoingPage;//移动端环节承办界面
        /// <summary>
        /// Numeric, unlike the string step fields around it; the constructor sets it to 0
        /// explicitly, which is also the int default.
        /// </summary>
        public int CloseEvent;
        public string OperType;
        public string FlowMap;
        public string IsOverTime;//环节是否超时
        public string OverTimeInfo;//环节超时信息
        public string ReadCaseTime;//阅件时间

        public string ReceivedState;
        public string BusinessCode;
        public string EventMainTable;
        public string FieldGroup;
        public string SummaryField;//新增功能；摘要返回值
        public string EventPurview; //事件权限
        public string IsCreate;
        public string IsReport;
        public string InterfaceConfig;//接口配置
        public string GeoPath;//落在面区域
        public string GeoArea;//范围大于0

        /// <summary>
        /// Starts at -1 through this initializer rather than the constructor, so an instance that
        /// never sets it carries -1 instead of the int default 0.
        /// </summary>
        public int IsArrive = -1;//--访客确认是否到达--

        /// <summary>
        /// Same -1 starting value as IsArrive, for the same reason.
        /// </summary>
        public int IsFeedback = -1;//--访客是否已反馈--

        public string ID;//--给服务台显示的列
        /// <summary>
        /// These service-desk columns keep their display names as field names, and each is reset to
        /// an empty string in the constructor.
        /// </summary>
        public string 工单编号;
        public string 工单状态;
        public string 原始单编号;
        public string 派工时间;
        public string 反映地址;
        public string 信息来源;
        public string 故障类别;
        public string 操作人员;
        public string 操作时间;
        public string 操作原因;
        public string 情况说明;
        public string 接单人;
        public string 负责人;
        public string 联系电话;
        public string 回复人员;
        public string 回复时间;
        public string 操作类别;
        public string 填单人;
        public string 填单时间;
        public string 审核人;
        public string 审核时间;
        public string 审核说明;
        public string 责任部门;




        /// <summary>
        /// Sets every string field except ReceivedState to an empty string, so readers of a new
        /// instance see "" for those fields; ReceivedState stays null, and IsArrive and IsFeedback
        /// keep their -1 initializers.
        /// </summary>
        public GateCaseOverviewInfo()
        {
            CaseNo = "";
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
            ReadCaseTime = "";


            ID = "";
            工单编号 = "";
            工单状态 = "";
            原始单编号 = "";
            派工时间 = "";
            反映地址 = "";
            信息来源 = "";
            故障类别 = "";
            操作人员 = "";
            操作时间 = "";
            操作原因 = "";
            情况说明 = "";
            接单人 = "";
            负责人 = "";
            联系电话 = "";
            回复人员 = "";
            回复时间 = "";
            操作类别 = "";
            填单人 = "";
            填单时间 = "";
            审核人 = "";
            审核时间 = "";
            审核说明 = "";
            责任部门 = "";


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

            // GeoPath and GeoArea are blanked on one line but follow the same empty-string rule as
            // the rest.
            GeoPath = ""; GeoArea = "";
        }
    }
}
