/*
 * Defines the data contracts that the patrol service exchanges over WCF: patrol plans with their
 * types, cycles and equipment, patrol areas, patrol staff with live and historical positions,
 * reported events, and per-user task and total summaries. Many list replies share one shape: an
 * Rnt status object at Order 1 followed by a list at Order 2. Larger types are built from the
 * *base classes; for example, PatrolPlan holds PatrolPlanbase items, and each of those embeds
 * Plantypebase, Areabase, Pathbase, Patrolequipsbase and PlanCyclebase. The area operations report
 * their outcome with Success and Errmsg instead of Rnt. Most constructors preset strings to empty
 * and lists to empty collections, so server code can fill objects without allocating first.
 * DataContractSerializer does not run constructors when it reads a message, so on received objects
 * an absent member is left null or zero.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using DatabaseDAL;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// Generic status flag and message pair; most list replies below embed one as rntinfo or rnt at
    /// Order 1, so a client reads IsSuccess before the list.
    /// </summary>
    [DataContract]
    public class Rnt
    {
        /// <summary>
        /// The defaults describe a failure with no message, so a reply counts as failed unless the
        /// service code sets IsSuccess to true.
        /// </summary>
        public Rnt()
        {
            IsSuccess = false;
            Msg = "";
        }
        [DataMember(Order = 1)]
        public bool IsSuccess { get; set; }

        [DataMember(Order = 2)]
        public string Msg { get; set; }
    }
    /// <summary>
    /// Same status pair as Rnt plus an ID string. It is a separate class, not a subclass, so its
    /// three members form one flat contract with Orders 1 to 3.
    /// </summary>
    [DataContract]
    public class InsertRnt
    {
        /// <summary>
        /// ID starts empty, so an instance built in code serializes an empty ID element rather than
        /// a nil one when no ID is assigned.
        /// </summary>
        public InsertRnt()
        {
            IsSuccess = false;
            Msg = "";
            ID = "";
        }
        [DataMember(Order = 1)]
        public bool IsSuccess { get; set; }

        [DataMember(Order = 2)]
        public string Msg { get; set; }

        [DataMember(Order = 3)]
        public string ID { get; set; }
    }

    /// <summary>
    /// Outcome reported as a code string plus message rather than a boolean; used as the Say member
    /// of StringResult.
    /// </summary>
    [DataContract]
    public class Status
    {
        /// <summary>
        /// StatusCode is a string, so the default "0001" keeps its leading zeros, which an integer
        /// field would lose.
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

    /// <summary>
    /// Wraps one string payload, GetMe, with a Status named Say at Order 1.
    /// </summary>
    [DataContract]
    public class StringResult
    {
        /// <summary>
        /// Say is created here, so its StatusCode default applies to every StringResult built in
        /// code.
        /// </summary>
        public StringResult()
        {
            Say = new Status();
            GetMe = "";
        }

        [DataMember(Order = 1)]
        public Status Say { get; set; }

        [DataMember(Order = 2)]
        public string GetMe { get; set; }
    }

    /// <summary>
    /// Reply carrying patrol plans: rntinfo reports the outcome and PlanList holds zero or more
    /// PatrolPlanbase entries.
    /// </summary>
    [DataContract]
    public class PatrolPlan
    {
        /// <summary>
        /// The list starts empty rather than null, so an unsuccessful reply still serializes an
        /// empty PlanList element.
        /// </summary>
        public PatrolPlan()
        {
            rntinfo = new Rnt();
            PlanList = new List<PatrolPlanbase>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public List<PatrolPlanbase> PlanList { get; set; }
    }
    /// <summary>
    /// One patrol plan. The plan type, area, path, equipment, pipe and cycle are embedded objects
    /// rather than ID fields, so a client receives them nested inside each plan.
    /// </summary>
    [DataContract]
    public class PatrolPlanbase
    {
        /// <summary>
        /// Every nested object is created here, so code filling a plan can set a member such as
        /// PLANTYPE.ID without first allocating its parent. ISFEEDBACK, ISOPEN and ISTEMP are
        /// carried as strings and start empty.
        /// </summary>
        public PatrolPlanbase()
        {
            ID = 0;
            PLANNAME = "";
            PLANTYPE = new Plantypebase();
            AREA = new Areabase();
            PATH = new Pathbase();
            EQUIP_ENTITY = new Patrolequipsbase();
            ISFEEDBACK = "";
            PLAN_MAKER = "";
            PLAN_CREATETIME = "";
            PLANCYCLE = new PlanCyclebase();
            ISOPEN = "";
            ISTEMP = "";
            PlanFlowID = 0;
            PIPE_ENTITY = new Patrolequipsbase();
        }
        [DataMember(Order = 1)]
        public int ID { get; set; }
        [DataMember(Order = 2)]
        public string PLANNAME { get; set; }
        [DataMember(Order = 3)]
        public Plantypebase PLANTYPE { get; set; }
        [DataMember(Order = 4)]
        public Areabase AREA { get; set; }
        [DataMember(Order = 5)]
        public Pathbase PATH { get; set; }
        /// <summary>
        /// EQUIP_ENTITY and PIPE_ENTITY share the Patrolequipsbase type but are separate instances,
        /// so setting one does not change the other.
        /// </summary>
        [DataMember(Order = 6)]
        public Patrolequipsbase EQUIP_ENTITY { get; set; }
        [DataMember(Order = 7)]
        public string ISFEEDBACK { get; set; }
        [DataMember(Order = 8)]
        public string PLAN_MAKER { get; set; }
        [DataMember(Order = 9)]
        public string PLAN_CREATETIME { get; set; }
        [DataMember(Order = 10)]
        public PlanCyclebase PLANCYCLE { get; set; }
        [DataMember(Order = 11)]
        public string ISOPEN { get; set; }
        [DataMember(Order = 12)]
        public string ISTEMP { get; set; }
        /// <summary>
        /// PlanFlowID is an int here but a string in TotalTaskBase, so values moved between the two
        /// need conversion.
        /// </summary>
        [DataMember(Order = 13)]
        public int PlanFlowID { get; set; }
        [DataMember(Order = 14)]
        public Patrolequipsbase PIPE_ENTITY { get; set; }

    }

    /// <summary>
    /// Reply listing plan types under the usual rntinfo status.
    /// </summary>
    [DataContract]
    public class Plantype
    {
        public Plantype()
        {
            rntinfo = new Rnt();
            PTbase = new List<Plantypebase>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public List<Plantypebase> PTbase { get; set; }
    }
    /// <summary>
    /// Plan type node. Childnode is a list of the same type, so types can be returned nested as a
    /// tree.
    /// </summary>
    [DataContract]
    public class Plantypebase
    {
        /// <summary>
        /// PID starts at -1, and Childnode is never set here, so it stays null until code assigns a
        /// list. Code walking the tree has to allow a null Childnode on nodes that never received
        /// one.
        /// </summary>
        public Plantypebase()
        {
            ID = 0;
            PID = -1;
            PLANTYPE = "";
            LAYERFILTER = "";
        }
        [DataMember(Order = 1)]
        public int ID { get; set; }
        [DataMember(Order = 2)]
        public int PID { get; set; }
        [DataMember(Order = 3)]
        public string PLANTYPE { get; set; }
        [DataMember(Order = 4)]
        public List<Plantypebase> Childnode { get; set; }
        [DataMember(Order = 5)]
        public string LAYERFILTER { get; set; }
    }
    /// <summary>
    /// Reply listing equipment entries under rntinfo.
    /// </summary>
    [DataContract]
    public class Patrolequips
    {
        public Patrolequips()
        {
            rntinfo = new Rnt();
            Equipsbase = new List<Patrolequipsbase>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public List<Patrolequipsbase> Equipsbase { get; set; }
    }
    /// <summary>
    /// Equipment entry. Every member, including ID, is a string, unlike PatrolPlanbase, whose ID is
    /// an int.
    /// </summary>
    [DataContract]
    public class Patrolequipsbase
    {
        public Patrolequipsbase()
        {
            ID = "";
            EQUIP_TYPE = "";
            EQUIP_ENTITIES = "";
            EquipAREA = "";
            EQUIP_POS = "";
        }
        [DataMember(Order = 1)]
        public string ID { get; set; }
        [DataMember(Order = 2)]
        public string EQUIP_TYPE { get; set; }
        [DataMember(Order = 3)]
        public string EQUIP_ENTITIES { get; set; }
        [DataMember(Order = 4)]
        public string EquipAREA { get; set; }
        [DataMember(Order = 5)]
        public string EQUIP_POS { get; set; }
    }
    /// <summary>
    /// Reply listing plan cycles under rntinfo.
    /// </summary>
    [DataContract]
    public class PlanCycle
    {
        public PlanCycle()
        {
            rntinfo = new Rnt();
            PCycle = new List<PlanCyclebase>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public List<PlanCyclebase> PCycle { get; set; }
    }
    /// <summary>
    /// Plan cycle. TIMELEN and TIMEUNIT are strings, so any arithmetic on the period needs parsing
    /// first.
    /// </summary>
    [DataContract]
    public class PlanCyclebase
    {
        public PlanCyclebase()
        {
            ID = "";
            PLANCYCLE = "";
            TIMELEN = "";
            TIMEUNIT = "";
        }
        [DataMember(Order = 1)]
        public string ID { get; set; }
        [DataMember(Order = 2)]
        public string PLANCYCLE { get; set; }
        [DataMember(Order = 3)]
        public string TIMELEN { get; set; }
        [DataMember(Order = 4)]
        public string TIMEUNIT { get; set; }
    }

    /// <summary>
    /// Patrol area record with no parameterless constructor, so code must supply the five
    /// identifying strings. FillColor and FillAlpha start null, and the four bounding box
    /// coordinates start at 0.
    /// </summary>
    [DataContract]
    public class PatrolAreaInfo
    {
        /// <summary>
        /// Each argument is copied into the property of the same name; the this. prefix is needed
        /// because the parameters shadow the properties.
        /// </summary>
        public PatrolAreaInfo(string AreaID,string AreaName,string AreaRings,string PatrolmanID,string ParentID)
        {
            this.AreaID = AreaID;
            this.AreaName = AreaName;
            this.AreaRings = AreaRings;
            this.PatrolmanID = PatrolmanID;
            this.ParentID = ParentID;
        }
        /// <summary>
        /// AreaName and AreaRings both carry Order 2. Within one Order, DataContractSerializer
        /// sorts members alphabetically, so the wire order is AreaID, AreaName, AreaRings, then
        /// PatrolmanID at Order 3.
        /// </summary>
        [DataMember(Order = 1)]
        public string AreaID { get; set; }
        /// <summary>
        /// 区域名称
        /// </summary>
        [DataMember(Order = 2)]
        public string AreaName { get; set; }
        /// <summary>
        /// 区域坐标串
        /// </summary>
        [DataMember(Order = 2)]
        public string AreaRings { get; set; }
        /// <summary>
        /// 负责人ID
        /// </summary>
        [DataMember(Order = 3)]
        public string PatrolmanID { get; set; }
        /// <summary>
        /// FillColor, FillAlpha and the four extent values below are not constructor arguments, so
        /// they must be set after construction. Until then the strings are null and a zero-size box
        /// at 0,0 is serialized.
        /// </summary>
        [DataMember(Order = 4)]
        public string ParentID { get; set; }
        /// <summary>
        /// 区域填充色
        /// </summary>
        [DataMember(Order = 5)]
        public string FillColor { get; set; }
        /// <summary>
        /// 区域填充透明度
        /// </summary>
        [DataMember(Order = 6)]
        public string FillAlpha { get; set; }
        /// <summary>外接矩形最小X坐标
        /// </summary>
        [DataMember(Order = 7)]
        public double Xmin { get; set; }
        /// <summary>外接矩形最小Y坐标
        /// </summary>
        [DataMember(Order = 8)]
         public double Ymin { get; set; }
        /// <summary>外接矩形最大X坐标
        /// </summary>
        [DataMember(Order = 9)]
        public double Xmax { get; set; }
        /// <summary>外接矩形最大Y坐标
        /// </summary>
        [DataMember(Order = 10)]
        public double Ymax { get; set; }
    }

    /// <summary>
    /// Result of adding an area. PatrolAreaInfo stays null unless the service attaches an area, so
    /// a failed add sends no area object.
    /// </summary>
    [DataContract]
    public class AddPatrolAreaResult
    {
        public AddPatrolAreaResult()
        {
            Success = false;
            Errmsg = "";
            PatrolAreaInfo = null;
        }
        [DataMember(Order = 1)]
        public bool Success { get; set; }
        [DataMember(Order = 2)]
        public string Errmsg { get; set; }
        [DataMember(Order = 3)]
        public PatrolAreaInfo PatrolAreaInfo { get; set; }
    }

    /// <summary>
    /// Result of deleting an area: only a success flag and error text, with no area returned.
    /// </summary>
    [DataContract]
    public class DeletePatrolAreaResult
    {
        public DeletePatrolAreaResult()
        {
            Success = false;
            Errmsg = "";
        }
        [DataMember(Order = 1)]
        public bool Success { get; set; }
        [DataMember(Order = 2)]
        public string Errmsg { get; set; }

    }

    /// <summary>
    /// Result of updating an area, with the same shape and defaults as AddPatrolAreaResult;
    /// PatrolAreaInfo is null until set.
    /// </summary>
    [DataContract]
    public class UpdatePatrolAreaResult
    {
        public UpdatePatrolAreaResult()
        {
            Success = false;
            Errmsg = "";
            PatrolAreaInfo = null;
        }
        [DataMember(Order = 1)]
        public bool Success { get; set; }
        [DataMember(Order = 2)]
        public string Errmsg { get; set; }
        [DataMember(Order = 3)]
        public PatrolAreaInfo PatrolAreaInfo { get; set; }
    }

    /// <summary>
    /// Area list result. The list starts empty, so a failed or empty query serializes an empty
    /// PatrolAreaList rather than a null one.
    /// </summary>
    [DataContract]
    public class GetPatrolAreaListResult
    {
        public GetPatrolAreaListResult()
        {
            Success = false;
            Errmsg = "";
            PatrolAreaList = new List<PatrolAreaInfo>();
        }
        [DataMember(Order = 1)]
        public bool Success { get; set; }
        [DataMember(Order = 2)]
        public string Errmsg { get; set; }
        [DataMember(Order = 3)]
        public List<PatrolAreaInfo> PatrolAreaList { get; set; }
    }

    /// <summary>
    /// Reply listing patrol staff under rntinfo, each entry a PatrolerInfobase.
    /// </summary>
    [DataContract]
    public class PatrolerInfos
    {
        public PatrolerInfos()
        {
            rntinfo = new Rnt();
            Patrolerbase = new List<PatrolerInfobase>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public List<PatrolerInfobase> Patrolerbase { get; set; }
    }
    /// <summary>
    /// 巡查员简易信息
    /// </summary>
    [DataContract]
    public class SimpleInfos
    {
        /// <summary>
        /// This reply carries no Rnt status; only the pinfos list, created empty here, is sent.
        /// </summary>
        public SimpleInfos()
        {
            pinfos = new List<SimplePatrolerInfo>();
        }
        [DataMember(Order = 1)]
        public List<SimplePatrolerInfo> pinfos { get; set; }
    }

    /// <summary>
    /// UserName is Order 2 and DeptID is Order 3, so they serialize in that order whatever order
    /// the constructor assigns them in.
    /// </summary>
    [DataContract]
    public class SimplePatrolerInfo
    {
       public SimplePatrolerInfo()
        {
            UserID = "";
            DeptID = "";
            UserName = "";
        }
        [DataMember(Order = 1)]
        public string UserID { get; set; }
        [DataMember(Order = 2)]
        public string UserName { get; set; }
        [DataMember(Order = 3)]
        public string DeptID { get; set; }
    }

    /// <summary>
    /// Department entry with ID, name and code, all strings that default to empty.
    /// </summary>
    [DataContract]
    public class SimpleDeptInfo
    {
        public SimpleDeptInfo()
        {
            DeptID = "";
            DeptName = "";
            DeptCode="";
        }
        [DataMember(Order=1)]
        public string DeptID { get; set; }
         [DataMember(Order=2)]
        public string DeptName { get; set; }
        [DataMember(Order = 3)]
        public string DeptCode { get; set; }
    }

    /// <summary>
    /// Full staff entry, used both in PatrolerInfos lists and inside each PerPoint position.
    /// </summary>
    [DataContract]
    public class PatrolerInfobase
    {  
        /// <summary>
        /// Several defaults here are not empty: UserImg names the file default_user.png, LeaveState
        /// holds the text 正常, and LeaveTypeID is "0". A record built without image or leave data
        /// still sends these values.
        /// </summary>
        public PatrolerInfobase()
        {
            USERID = "";
            name = "";
            partment = "";
            IsOline = "";
            PHONE_NUMBER = "";
            Distance = "";
            Ptime = "";
            UserImg = "default_user.png";
            LeaveState = "正常";
            LeaveTypeID = "0";
            Role = "";
            partmentId = "";
        }
        [DataMember(Order = 1)]
        public string USERID { get; set; }
        [DataMember(Order = 2)]
        public string name { get; set; }
        [DataMember(Order = 3)]
        public string partment { get; set; }
        /// <summary>
        /// IsOline, Distance and Ptime are strings, so any numeric or time meaning is left to
        /// whatever code fills and reads them.
        /// </summary>
        [DataMember(Order = 4)]
        public string IsOline { get; set; }
        [DataMember(Order = 5)]
        public string PHONE_NUMBER { get; set; }
        [DataMember(Order = 6)]
        public string Distance { get; set; }
        [DataMember(Order = 7)]
        public string Ptime { get; set; }
        [DataMember(Order = 8)]
        public string UserImg { get; set; }
        [DataMember(Order = 9)]
        public string LeaveState { get; set; }
        [DataMember(Order = 10)]
        public string LeaveTypeID { get; set; }
        [DataMember(Order = 11)]
        public string Role { get; set; }
        [DataMember(Order = 12)]
        public string partmentId { get; set; }

    }
    /// <summary>
    /// Reply of current staff positions; each PerPoint pairs a staff record with a point.
    /// </summary>
    [DataContract]
    public class PatrolerPosition
    {
        public PatrolerPosition()
        {
            rntinfo = new Rnt();
            Ppoint = new List<PerPoint>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public List<PerPoint> Ppoint { get; set; }
    }
    /// <summary>
    /// Reply listing EventInfo entries under rntinfo. The data contract name defaults to the class
    /// name, so renaming pEventlist changes the type name clients see in the XML.
    /// </summary>
    [DataContract]
    public class pEventlist {
        public pEventlist() {
            rntinfo = new Rnt();
            eventdesc = new List<EventInfo>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public List<EventInfo> eventdesc { get; set; }
    }
    /// <summary>
    /// Short event entry for lists; EventDesc and EventDescBase carry more members, such as Tel and
    /// opinion.
    /// </summary>
    [DataContract]
    public class EventInfo{
        public EventInfo() {
            eventid = "";
            esource = "";
            etype = "";
            esid = "";
            ename = "";
            reporter = "";
            rtime = "";
            position = "";
            eventAddr = "";
        }
        [DataMember(Order = 1)]
        public string eventid { get; set; }
        [DataMember(Order = 2)]
        public string esource { get; set; }
        [DataMember(Order = 3)]
        public string etype { get; set; }
        [DataMember(Order = 4)]
        public string esid { get; set; }
        [DataMember(Order = 5)]
        public string ename { get; set; }
        [DataMember(Order = 6)]
        public string reporter { get; set; }
        [DataMember(Order = 7)]
        public string rtime { get; set; }
        [DataMember(Order = 8)]
        public string position { get; set; }
        [DataMember(Order = 9)]
        public string eventAddr { get; set; }
    }

    /// <summary>
    /// Event detail reply. rntinfo sits at Order 1 inside the object itself, which pushes the event
    /// members to Orders 2 to 15 and the CFields list to 16.
    /// </summary>
    [DataContract]
    public class EventDesc {
        public EventDesc() {
            rntinfo = new Rnt();
            eventid = "";
            esource = "";
            reporttime = "";
            ename = "";
            reporter = "";
            Tel = "";
            position = "";
            eventAddr = "";
            FIRSTPICS = "";
            PIPEID0 = "";
            TABLENAME = "";
            opinion = "";
            undertime = "";
            eventtype = "";
            // CFields holds extra key and value pairs as EventField items, created empty so an
            // event without extra fields sends an empty list.
            CFields = new List<EventField>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }

        [DataMember(Order = 2)]
        public string eventid { get; set; }

        [DataMember(Order = 3)]
        public string esource { get; set; }

        [DataMember(Order = 4)]
        public string reporttime { get; set; }

        [DataMember(Order = 5)]
        public string ename { get; set; }

        [DataMember(Order = 6)]
        public string reporter { get; set; }

        [DataMember(Order = 7)]
        public string Tel { get; set; }

        [DataMember(Order = 8)]
        public string position { get; set; }

        [DataMember(Order = 9)]
        public string eventAddr { get; set; }

        [DataMember(Order = 10)]
        public string FIRSTPICS { get; set; }

        [DataMember(Order = 11)]
        public string PIPEID0 { get; set; }

        [DataMember(Order = 12)]
        public string TABLENAME { get; set; }

        [DataMember(Order = 13)]
        public string opinion { get; set; }

        [DataMember(Order = 14)]
        public string undertime { get; set; }

        [DataMember(Order = 15)]
        public string eventtype { get; set; }

        [DataMember(Order = 16)]
        public List<EventField> CFields { get; set; }
    }
    /// <summary>
    /// Key and value strings used for CFields entries.
    /// </summary>
    [DataContract]
    public class EventField {
        public EventField() {
            Key = "";
            Value = "";
        }
        [DataMember(Order = 1)]
        public string Key { get; set; }
        [DataMember(Order = 2)]
        public string Value { get; set; }
    }
    /// <summary>
    /// Same fourteen event members as EventDesc, numbered from Order 1, without rntinfo and
    /// CFields; PatrolerTotal uses it for its Event list.
    /// </summary>
    [DataContract]
    public class EventDescBase
    {
        /// <summary>
        /// Neither this type nor EventDesc derives from the other, so moving an event between them
        /// has to copy each member.
        /// </summary>
        public EventDescBase()
        {
          eventid = "";
            esource = "";
            reporttime = "";
            ename = "";
            reporter = "";
            Tel = "";
            position = "";
            eventAddr = "";
            FIRSTPICS = "";
            PIPEID0 = "";
            TABLENAME = "";
            opinion = "";
            undertime = "";
            eventtype = "";
        }

        [DataMember(Order = 1)]
        public string eventid { get; set; }

        [DataMember(Order = 2)]
        public string esource { get; set; }

        [DataMember(Order = 3)]
        public string reporttime { get; set; }

        [DataMember(Order = 4)]
        public string ename { get; set; }

        [DataMember(Order = 5)]
        public string reporter { get; set; }

        [DataMember(Order = 6)]
        public string Tel { get; set; }

        [DataMember(Order = 7)]
        public string position { get; set; }

        [DataMember(Order = 8)]
        public string eventAddr { get; set; }

        [DataMember(Order = 9)]
        public string FIRSTPICS { get; set; }

        [DataMember(Order = 10)]
        public string PIPEID0 { get; set; }

        [DataMember(Order = 11)]
        public string TABLENAME { get; set; }

        [DataMember(Order = 12)]
        public string opinion { get; set; }

        [DataMember(Order = 13)]
        public string undertime { get; set; }

        [DataMember(Order = 14)]
        public string eventtype { get; set; }
        
    }
    /// <summary>
    /// Reply of historical tracks, with one OneHisPosition per entry under rntinfo.
    /// </summary>
    [DataContract]
    public class PatrolerHisPosition {
        public PatrolerHisPosition() {
            rntinfo = new Rnt();
            Ppoint = new List<OneHisPosition>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public List<OneHisPosition> Ppoint { get; set; }
    }
    /// <summary>
    /// Track summary for one person. Ppoint here is a single string, not a list, unlike the Ppoint
    /// of PatrolerPosition.
    /// </summary>
    [DataContract]
     public class OneHisPosition
    {
        /// <summary>
        /// Only the first five members get defaults. PfirstTime and PlastTime stay null, and the
        /// total and valid distance and duration values stay 0 until set.
        /// </summary>
        public OneHisPosition()
        {
            PerID = "";
            Ppoint = "";
            PerName = "";
            Pdistance = 0;
            Pduration = 0;
        }
        [DataMember(Order = 1)]
        public string PerID { get; set; }
        [DataMember(Order = 2)]
        public string Ppoint { get; set; }
        [DataMember(Order = 3)]
        public string PerName { get; set; }
        [DataMember(Order = 4)]
        public double Pdistance { get; set; }
        [DataMember(Order = 5)]
        public double Pduration { get; set; }
        [DataMember(Order = 6)]
        public string PfirstTime { get; set; }
        [DataMember(Order = 7)]
        public string PlastTime { get; set; }
        /// <summary>
        /// Total and valid figures are sent side by side. This type does not compute them, so
        /// keeping them consistent is up to the code that fills it.
        /// </summary>
        [DataMember(Order = 8)]
        public double PTotalDistance { get; set; }
        [DataMember(Order = 9)]
        public double PTotalDuration { get; set; }
        [DataMember(Order = 10)]
        public double PValidDistance { get; set; }
        [DataMember(Order = 11)]
        public double PValidDuration { get; set; }

    }
    /// <summary>
    /// Time and position pair, both strings; the lowercase class name is reused as the property
    /// name in PerPoint.
    /// </summary>
    [DataContract]

    public class point
    {
        public point()
        {
            time = "";
            Position = "";
        }
        [DataMember(Order = 1)]
        public string time { get; set; }
        [DataMember(Order = 2)]
        public string Position { get; set; }
    }
    /// <summary>
    /// 巡查人员位置信息
    /// </summary>
    [DataContract]
    public class PerPoint
    {
        /// <summary>
        /// Both parts are created here, so code can set Perinfo.USERID or point.time directly on a
        /// new instance.
        /// </summary>
        public PerPoint()
        {
            Perinfo = new PatrolerInfobase();
            point = new point();
        }
        [DataMember(Order = 1)]
        public PatrolerInfobase Perinfo { get; set; }
        /// <summary>
        /// The property shares its name with the class point, which C# allows; both the property
        /// access and new point() still resolve.
        /// </summary>
        [DataMember(Order = 2)]
        public point point { get; set; }
    }

    /// <summary>
    /// Per-user summary: mileage and time length as strings, plus lists of tasks, events as
    /// EventDescBase, and plans.
    /// </summary>
    [DataContract]
    public class PatrolerTotal
    {
        public PatrolerTotal()
        {
            // rnt is created here, and all three lists start empty, so an empty summary still
            // serializes every element.
            rnt= new Rnt();
            UserID = "";
            Mileage = "";
            Timelen = "";
            Task = new List<TotalTaskBase>();
            Event = new List<EventDescBase>();
            Plan = new List<PatrolPlanbase>();
        }
        [DataMember(Order = 1)]
        public Rnt rnt { get; set; }
        [DataMember(Order = 2)]
        public string Mileage { get; set; }
        [DataMember(Order = 3)]
        public string Timelen { get; set; }
        /// <summary>
        /// UserID has Order 4, after Mileage and Timelen, so it serializes after them even though
        /// the constructor sets it first.
        /// </summary>
        [DataMember(Order = 4)]
        public string UserID { get; set; }
       [DataMember(Order = 5)]
        public List<TotalTaskBase> Task { get; set; }
       [DataMember(Order = 6)]
       public List<EventDescBase> Event { get; set; }
       [DataMember(Order = 7)]
       public List<PatrolPlanbase> Plan { get; set; }
    }
    /// <summary>
    /// Single-task reply: one TotalTaskBase in Taskbase, plus a plan list and the user's name and
    /// ID.
    /// </summary>
    [DataContract]
    public class TaskInfo
    {
        public TaskInfo()
        {
            rnt = new Rnt();
            User = "";
            UserID = "";
            Taskbase = new TotalTaskBase();
            Plan = new List<PatrolPlanbase>();
        }
        [DataMember(Order = 1)]
        public Rnt rnt { get; set; }
        [DataMember(Order = 2)]
        public string User { get; set; }
        [DataMember(Order = 3)]
        public TotalTaskBase Taskbase { get; set; }
        [DataMember(Order = 4)]
        public List<PatrolPlanbase> Plan { get; set; }
        /// <summary>
        /// UserID takes Order 5, after Plan, so the two user strings are not adjacent on the wire.
        /// </summary>
        [DataMember(Order = 5)]
        public string UserID { get; set; }
    }
    /// <summary>
    /// Task record shared by PatrolerTotal.Task and TaskInfo.Taskbase; its IDs and its start and
    /// end values are all strings.
    /// </summary>
    public class TotalTaskBase
 {
     /// <summary>
     /// TaskInfo starts as an empty list of OneTask entries. The property reuses the name of the
     /// TaskInfo class above, which C# allows because it is a member of another type.
     /// </summary>
     public TotalTaskBase()
     {
         Task_ID = "";
         PlanFlowID = "";
         TaskStart = "";
         TaskEnd = "";
         IsArrive = "";
         IsFeedBack = "";
         TaskInfo = new List<OneTask>();
     }
       [DataMember(Order = 1)]
        public string Task_ID { get; set; }
       [DataMember(Order = 2)]
        public string PlanFlowID { get; set; }
       [DataMember(Order = 3)]
        public string TaskStart { get; set; }
       [DataMember(Order = 4)]
        public string TaskEnd { get; set; }
      [DataMember(Order = 5)]
        public string IsArrive { get; set; }
       [DataMember(Order = 6)]
         public string IsFeedBack { get; set; }
       [DataMember(Order = 7)]
       public List<OneTask> TaskInfo { get; set; }
 }
   
}
