/*
 * Holds one case record as a flat set of public fields: identifiers, timing and delay markers,
 * event and reporter details, and the current and next step of its flow with the person handling
 * it. There are no constructors and no field initializers, so every string, both lists and
 * delayInfo start as null, and the int flags start at 0 until whatever fills the record sets them.
 * Check any string or list for null before using it.
 */
using System.Collections.Generic;
//归档入库专用
namespace CityServer.IxreDex.Model
{
    public class CaseItemFile
    {
        public string CaseNo;
        public string OperType;
        public string FlowMap;
        /// <summary>
        /// Flags are not typed alike: IsOverTime, IsApplyDelay, IsCreate and IsReport are strings,
        /// while IsFav, CloseEvent, IsArrive and IsFeedback are ints, so each must be compared in
        /// its own form.
        /// </summary>
        public string IsOverTime;
        public string OverTimeID;
        public int IsFav;
        //办理进步状态  执法-整改监管-归档
        public string progress;
        public string OverTimeInfo;
        public string OverTimeSec;
        public string IsApplyDelay;
        /// <summary>
        /// Null until assigned, because no empty list is created here.
        /// </summary>
        public List<TelnoDex.DelayInfo> delayInfo;
        public string ReadCaseTime;
        public string ReceivedState;
        public string CaseNoExtend;
        public int CloseEvent;
        //办理状态
        public string caseState;

        public string UpdateTime;
        public string BusinessCode;
        public string EventMainTable;
        public string FieldGroup;
        public string SummaryField;
        public string EventPurview;
        public string IsCreate;
        public string IsReport;
        public string InterfaceConfig;
        public string GeoPath;
        public string GeoArea;
        public int IsArrive;
        public int IsFeedback;
        public string LastFeedbackTime;
        public string MobileDoingPage;
        public string DoingPage;
        public string UndertakeNodes;
        //事件名称
        public string EventName;
        //事件编码
        public string EventCode;
        //事件状态
        public string EventState;
        //岗位
        public string Station;
        //上报人
        public string ReporterName;

        public string ReporterDepart;
        //上报时间
        public string ReportTime;
        //隐患坐标
        public string XY;

        public string BusinessType;


        public string StepID;
        public string Summary;
        public string SummaryDetail;
        //步骤名称
        public string ActiveName;
        /// <summary>
        /// Also null by default, unlike ActiveName, which holds a single step name as a string.
        /// </summary>
        public List<string> DoingActiveNames;
        //参与角色
        public string NodeType;
        //活动状态ID
        public string ActiveID;
        //下一个状态ID
        public string NextNodeID;
        //下一个状态名称
        public string NextNodeName;

        public string NextStepID;
        //状态处理情况
        public string IsOver;
        //流程名称
        public string FlowName;
        //流程ID
        public string FlowID;
        //办理人
        public string UnderTakeMan;
        //前置办理人
        public string PreUnderTakeMan;

        public string UnderTakeManID;
        public string UnderTakeTime;
        public string FinishTime;
        public string Direction;
        public string Opinion;
        public string DrawBack;
        public string Filename;
    }
}
