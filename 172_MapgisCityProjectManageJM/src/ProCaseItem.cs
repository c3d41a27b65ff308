/*
 * Defines ProCaseItem, a flat record of public fields that carries one case row to callers. It
 * holds event and reporter details, the current workflow step and its handler, timing and overdue
 * information, settings for the event's subtype, and geometry and project details. The REST
 * contract returns lists of it inside Results. The type has only public fields and no
 * serialization attributes, so each field name, including the non-ASCII ones, becomes a member
 * name in the serialized output. The constructor fills most string fields with empty strings so
 * that unset values serialize as "" instead of null.
 */
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Database;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;

namespace MapgisCity_ProjectManage_JM
{
    public class ProCaseItem
    {
        //相关案件字段
        public string CaseNo; //案件号（工作标签）
        public string EventName;
        public string EventCode;
        public string EventState;
        public string Station;
        public string ReporterName;
        public string ReporterDepart;
        public string ReportTime;
        public string XY;
        public string BusinessType;
        public string StepID;
        public string Summary;
        public string SummaryDetail;
        public string ActiveName; //活动名称(步骤名称)
        public string NodeType; //节点类型
        public string ActiveID; //活动ID（步骤ID）
        public string NextNodeID; //后续节点ID
        public string NextStepID;
        public string IsOver; //是否完成
        public string FlowName; //流程名称
        public string FlowID; //流程编码
        public string UnderTakeMan; //承办人
        /// <summary>
        /// The constructor does not assign PreUnderTakeMan, CreateTime or ReceivedState, so unlike
        /// the other string fields they stay null until filling code sets them.
        /// </summary>
        public string PreUnderTakeMan; //上一承办人
        public string UnderTakeManID; //承办人ID
        public string UnderTakeTime; //承办时间
        public string CreateTime; //创建时间
        public string FinishTime; //完成时间
        public string Direction;
        public string Opinion;
        public string UndertakeNodes;
        public string DoingPage; //案卷页数
        public string MobileDoingPage; //手机案卷页数
        /// <summary>
        /// The constructor sets CloseEvent explicitly to 0, which equals its int default. Flag-like
        /// fields such as IsOver and IsOverTime are strings, so they hold whatever text the filling
        /// code writes.
        /// </summary>
        public int CloseEvent;
        public string OperType; //操作类型
        public string FlowMap; //工作地图URL
        public string IsOverTime;
        public string OverTimeInfo; //超时预警信息
        public string ReadCaseTime;
        public string ReceivedState; //签收状态
        public string BusinessCode; //业务类型编码
        public string EventMainTable; //事件子类型定义表
        public string FieldGroup; //事件子类型字段分组
        public string SummaryField; //事件摘要字段
        public string EventPurview; //事件查看权限
        public string IsCreate; //是否存在挂起的新建工作分配
        public string IsReport; //是否存在挂起的上报工作分配
        public string InterfaceConfig; //业务平台是否有该事件的接口定义信息
        /// <summary>
        /// Field initializers run before the constructor body, and the body never touches IsArrive
        /// or IsFeedback. Both therefore start at -1 instead of 0, so a value that was never filled
        /// in can be told apart from an explicit 0.
        /// </summary>
        public int IsArrive = -1; //是否签到
        public int IsFeedback = -1; //是否已反馈办理结果
        public string GeoPath;
        public string GeoArea;
        public string 工程名称;
        public string 工程地点;
        public string 工程类型;

        public ProCaseItem()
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
            工程名称 = "";
            工程地点 = "";
            工程类型 = "";
        }
    }
}
