/*
 * Declares the data contracts the patrol maintenance service returns, written by the data-contract
 * serializer in the Order each member gives, with base members before derived ones. Most results
 * pair a status part, either Rnt with IsSuccess and Msg or Status with a code and message, with a
 * list of row objects. Every constructor fills those lists and parts, so a result sent before the
 * plug-in fills it still carries empty lists and a default status rather than nulls. InsertRnt
 * extends Rnt with the new row's ID.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.PatrolMaintain
{
    /// <summary>
    /// The results of the patrol maintenance service, with the members its plug-in (261's PatrolMaintain) fills.
    /// </summary>
    [DataContract]
    public class Rnt
    {
        /// <summary>
        /// Msg starts as "" so an unfilled result still serializes a string; IsSuccess keeps its
        /// default false, so an untouched result reads as a failure.
        /// </summary>
        public Rnt()
        {
            Msg = "";
        }
        [DataMember(Order = 1)]
        public bool IsSuccess { get; set; }
        [DataMember(Order = 2)]
        public string Msg { get; set; }
    }

    /// <summary>The result of an insert, with the new row's ID.</summary>
    [DataContract]
    public class InsertRnt : Rnt
    {
        /// <summary>
        /// ID starts as "" so a failed insert still sends the member; as a derived member it
        /// follows IsSuccess and Msg in the output.
        /// </summary>
        public InsertRnt()
        {
            ID = "";
        }
        [DataMember(Order = 3)]
        public string ID { get; set; }
    }

    /// <summary>The state of a request: "0000" done, "0001" not yet answered, else the failure's code.</summary>
    [DataContract]
    public class Status
    {
        /// <summary>
        /// A new status reads "0001", not yet answered, so a result sent before the plug-in sets
        /// its code never claims "0000".
        /// </summary>
        public Status()
        {
            StatusCode = "0001";
            Message = "";
        }
        [DataMember(Order = 1)]
        public string StatusCode { get; set; }
        [DataMember(Order = 2)]
        public string Message { get; set; }
    }

    /// <summary>特定区域 found.</summary>
    [DataContract]
    public class EspecialArea
    {
        /// <summary>
        /// Both parts are made here so a lookup that finds nothing still serializes rntinfo and an
        /// empty Eareas list rather than null.
        /// </summary>
        public EspecialArea()
        {
            rntinfo = new Rnt();
            Eareas = new List<EspecialAreabase>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public List<EspecialAreabase> Eareas { get; set; }
    }

    /// <summary>One 特定区域 (a row of EspecialArea).</summary>
    [DataContract]
    public class EspecialAreabase
    {
        /// <summary>
        /// Every member is a string, RECORDTime included, so values keep whatever text form the
        /// plug-in writes and no date format is applied here.
        /// </summary>
        [DataMember(Order = 1)] public string EAreaID { get; set; }
        [DataMember(Order = 2)] public string EVENT_ID { get; set; }
        [DataMember(Order = 3)] public string AreaType { get; set; }
        [DataMember(Order = 4)] public string AreaWorkType { get; set; }
        [DataMember(Order = 5)] public string EArea_name { get; set; }
        [DataMember(Order = 6)] public string EArea_DESC { get; set; }
        [DataMember(Order = 7)] public string EAreaRange { get; set; }
        [DataMember(Order = 8)] public string GEOMType { get; set; }
        [DataMember(Order = 9)] public string CHECKER_ID { get; set; }
        [DataMember(Order = 10)] public string CHECKER_NAME { get; set; }
        [DataMember(Order = 11)] public string RECORDTime { get; set; }
    }

    /// <summary>Reported events.</summary>
    [DataContract]
    public class pEventlist
    {
        /// <summary>
        /// The list and status start filled so an empty event query serializes as an empty
        /// eventdesc array with a default Rnt.
        /// </summary>
        public pEventlist()
        {
            rntinfo = new Rnt();
            eventdesc = new List<EventInfo>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public List<EventInfo> eventdesc { get; set; }
    }

    /// <summary>One reported event (a row of EVENTINFO).</summary>
    [DataContract]
    public class EventInfo
    {
        [DataMember(Order = 1)] public string eventid { get; set; }
        [DataMember(Order = 2)] public string esource { get; set; }
        [DataMember(Order = 3)] public string etype { get; set; }
        [DataMember(Order = 4)] public string esid { get; set; }
        [DataMember(Order = 5)] public string ename { get; set; }
        [DataMember(Order = 6)] public string reporter { get; set; }
        [DataMember(Order = 7)] public string rtime { get; set; }
        [DataMember(Order = 8)] public string position { get; set; }
    }

    /// <summary>The sources of events.</summary>
    [DataContract]
    public class EventSource
    {
        /// <summary>
        /// Both members start filled, so a source list that finds nothing still sends a Rnt and an
        /// empty array.
        /// </summary>
        public EventSource()
        {
            rntinfo = new Rnt();
            eventsource = new List<string>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public List<string> eventsource { get; set; }
    }

    /// <summary>The kinds of events of a source.</summary>
    [DataContract]
    public class EventType
    {
        /// <summary>
        /// Unlike etype, eventsource gets no starting value, so it serializes as null when the
        /// plug-in does not set it.
        /// </summary>
        public EventType()
        {
            rntinfo = new Rnt();
            etype = new List<string>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public string eventsource { get; set; }
        [DataMember(Order = 3)]
        public List<string> etype { get; set; }
    }

    /// <summary>The events of a source, each with the fields asked for.</summary>
    [DataContract]
    public class EventDescList
    {
        /// <summary>
        /// As in EventType, eventsource alone stays null until set, while rntinfo and EventDesc
        /// always serialize.
        /// </summary>
        public EventDescList()
        {
            rntinfo = new Rnt();
            EventDesc = new List<EventDescBase>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public string eventsource { get; set; }
        [DataMember(Order = 3)]
        public List<EventDescBase> EventDesc { get; set; }
    }

    /// <summary>One event of a source.</summary>
    [DataContract]
    public class EventDescBase
    {
        /// <summary>
        /// CFields starts empty; the fixed members above are always sent, while the extra fields
        /// asked for go into this list.
        /// </summary>
        public EventDescBase()
        {
            CFields = new List<EventField>();
        }
        [DataMember(Order = 1)] public string ID { get; set; }
        [DataMember(Order = 2)] public string EVENT_TYPE { get; set; }
        [DataMember(Order = 3)] public string EVENTDESC { get; set; }
        [DataMember(Order = 4)] public string REPORTER { get; set; }
        [DataMember(Order = 5)] public string REPORT_Time { get; set; }
        [DataMember(Order = 6)] public string TEL { get; set; }
        [DataMember(Order = 7)] public string PATROLPOSITION { get; set; }
        [DataMember(Order = 8)] public string EVENTADDR { get; set; }
        [DataMember(Order = 9)] public string EVENT_ROAD { get; set; }
        [DataMember(Order = 10)] public string CHECKER_GROUP { get; set; }
        [DataMember(Order = 11)] public string HANDLEVEL { get; set; }
        [DataMember(Order = 12)] public List<EventField> CFields { get; set; }
    }

    /// <summary>A field of an event by its display name.</summary>
    [DataContract]
    public class EventField
    {
        /// <summary>
        /// A list of Key/Value pairs rather than a dictionary keeps the fields in the order the
        /// plug-in adds them.
        /// </summary>
        [DataMember(Order = 1)] public string Key { get; set; }
        [DataMember(Order = 2)] public string Value { get; set; }
    }

    /// <summary>Valve operation records.</summary>
    [DataContract]
    public class ValveOperateResult
    {
        /// <summary>
        /// The status part is named rnt here, not rntinfo as in the other results, so clients read
        /// it under that name.
        /// </summary>
        public ValveOperateResult()
        {
            rnt = new Rnt();
            valveOperateRecord = new List<ValveOperateRecord>();
        }
        [DataMember(Order = 1)]
        public Rnt rnt { get; set; }
        [DataMember(Order = 2)]
        public List<ValveOperateRecord> valveOperateRecord { get; set; }
    }

    /// <summary>One valve operation (a row of VALVE_RECORD).</summary>
    [DataContract]
    public class ValveOperateRecord
    {
        /// <summary>
        /// OpenTime and CloseTime are strings like the rest, so ordering or comparing times means
        /// parsing them on the client.
        /// </summary>
        [DataMember(Order = 1)] public string ID { get; set; }
        [DataMember(Order = 2)] public string RecordNum { get; set; }
        [DataMember(Order = 3)] public string OpenTime { get; set; }
        [DataMember(Order = 4)] public string CloseTime { get; set; }
        [DataMember(Order = 5)] public string SwitchStatus { get; set; }
        [DataMember(Order = 6)] public string NeedUpdateStatus { get; set; }
        [DataMember(Order = 7)] public string Operator { get; set; }
        [DataMember(Order = 8)] public string CurrentState { get; set; }
        [DataMember(Order = 9)] public string OperateCause { get; set; }
        [DataMember(Order = 10)] public string WellStatus { get; set; }
        [DataMember(Order = 11)] public string Remark { get; set; }
        [DataMember(Order = 12)] public string LayerName { get; set; }
        [DataMember(Order = 13)] public string ValveID { get; set; }
    }

    /// <summary>The valid flows.</summary>
    [DataContract]
    public class GetFlowInfoResult
    {
        /// <summary>
        /// Say starts as Status's "0001" and GetMe, the rows, starts empty, so a flow query that
        /// never runs answers not-yet-answered with no rows.
        /// </summary>
        public GetFlowInfoResult()
        {
            Say = new Status();
            GetMe = new List<FlowInfoBase>();
        }
        [DataMember(Order = 1)]
        public Status Say { get; set; }
        [DataMember(Order = 2)]
        public List<FlowInfoBase> GetMe { get; set; }
    }

    /// <summary>
    /// One flow row of GetFlowInfoResult.GetMe; id, name and code are all sent as strings.
    /// </summary>
    [DataContract]
    public class FlowInfoBase
    {
        [DataMember(Order = 1)] public string FlowID { get; set; }
        [DataMember(Order = 2)] public string FlowName { get; set; }
        [DataMember(Order = 3)] public string FlowCode { get; set; }
    }

    /// <summary>The departments.</summary>
    [DataContract]
    public class GetDeptInfoResult
    {
        /// <summary>
        /// Same shape as GetFlowInfoResult: Status starts at "0001" and the department list starts
        /// empty.
        /// </summary>
        public GetDeptInfoResult()
        {
            Say = new Status();
            GetMe = new List<DeptInfoBase>();
        }
        [DataMember(Order = 1)]
        public Status Say { get; set; }
        [DataMember(Order = 2)]
        public List<DeptInfoBase> GetMe { get; set; }
    }

    /// <summary>
    /// DeptLevel is text too, so levels sort and compare as strings unless the client converts
    /// them.
    /// </summary>
    [DataContract]
    public class DeptInfoBase
    {
        [DataMember(Order = 1)] public string DeptID { get; set; }
        [DataMember(Order = 2)] public string DeptName { get; set; }
        [DataMember(Order = 3)] public string DeptCode { get; set; }
        [DataMember(Order = 4)] public string DeptLevel { get; set; }
    }

    /// <summary>The users of the departments with the cases they finished and have in hand.</summary>
    [DataContract]
    public class GetUserCaseInfoResult
    {
        /// <summary>
        /// Each entry of GetMe is one user with their case steps; Say starts at "0001" until the
        /// plug-in sets it.
        /// </summary>
        public GetUserCaseInfoResult()
        {
            Say = new Status();
            GetMe = new List<UserCaseInfo>();
        }
        [DataMember(Order = 1)]
        public Status Say { get; set; }
        [DataMember(Order = 2)]
        public List<UserCaseInfo> GetMe { get; set; }
    }

    /// <summary>
    /// The constructor fills all three members, so a user with no cases still sends an empty
    /// DoneCases and DoingCases list rather than null.
    /// </summary>
    [DataContract]
    public class UserCaseInfo
    {
        public UserCaseInfo()
        {
            UserInfo = new UserInfoBase();
            DoneCases = new List<CaseStepInfoBase>();
            DoingCases = new List<CaseStepInfoBase>();
        }
        [DataMember(Order = 1)]
        public UserInfoBase UserInfo { get; set; }
        [DataMember(Order = 2)]
        public List<CaseStepInfoBase> DoneCases { get; set; }
        [DataMember(Order = 3)]
        public List<CaseStepInfoBase> DoingCases { get; set; }
    }

    /// <summary>
    /// Carries the department's id, name and code with each user, so a client can group users
    /// without a second department lookup.
    /// </summary>
    [DataContract]
    public class UserInfoBase
    {
        [DataMember(Order = 1)] public string UserID { get; set; }
        [DataMember(Order = 2)] public string UserTrueName { get; set; }
        [DataMember(Order = 3)] public string UserName { get; set; }
        [DataMember(Order = 4)] public string DeptID { get; set; }
        [DataMember(Order = 5)] public string DeptName { get; set; }
        [DataMember(Order = 6)] public string DeptCode { get; set; }
        [DataMember(Order = 7)] public string Position { get; set; }
    }

    /// <summary>
    /// One type serves both DoneCases and DoingCases, so which list a step sits in, not a member
    /// here, tells whether it is finished.
    /// </summary>
    [DataContract]
    public class CaseStepInfoBase
    {
        [DataMember(Order = 1)] public string FlowID { get; set; }
        [DataMember(Order = 2)] public string FlowName { get; set; }
        [DataMember(Order = 3)] public string CaseNO { get; set; }
        [DataMember(Order = 4)] public string UndertakeTime { get; set; }
        [DataMember(Order = 5)] public string FinishTime { get; set; }
        [DataMember(Order = 6)] public string CaseState { get; set; }
        [DataMember(Order = 7)] public string ActivityID { get; set; }
    }
}
