/*
 * Holds one case record as a flat set of text values with no behaviour of its own. The constructor
 * fills every one of its sixty backing fields with an empty string. Each public property reads or
 * writes only its own field. No property validates, trims, parses or links to another, so
 * identifiers, phone numbers, times, levels and flag-like values all travel as text. Any
 * conversion or cross-checking is left to the code that fills or reads the object, and setting one
 * property never changes another.
 */
namespace GalroRex
{
    /// <summary>
    /// The class defines no equality of its own, so == and Equals compare references. Two instances
    /// holding identical values are still unequal, and code that needs to match cases has to
    /// compare chosen properties such as CaseNO or CaseID itself.
    /// </summary>
    public class CaseItem
    {
        #region 成员变量
        /// <summary>
        /// Each backing field pairs one for one with the property of the same name minus the
        /// underscore. The blank lines between groups only separate them visually; the compiler
        /// gives the grouping no meaning, and fields in different groups are declared and stored in
        /// the same way.
        /// </summary>
        private string _ID0;
        private string _CaseNO;
        private string _UserID;
        private string _UserName;
        private string _FlowName;
        private string _ActiveID;
        private string _UserCode;
        private string _UserTel;
        private string _UserTrueName;
        private string _ActiveName;
        private string _Opinion;

        /// <summary>
        /// Several names in this group, such as EventSource, EventType and EventClass, also appear
        /// on EventItem. Nothing in this class copies values to or from an EventItem, so if both
        /// are in use, whoever builds the case has to transfer each value explicitly.
        /// </summary>
        private string _EventSource;
        private string _EventType;
        private string _EventClass;
        private string _EventID;
        private string _CaseID;
        private string _CID;

        /// <summary>
        /// State, Level and Code are plain strings rather than enums or numbers, so any check
        /// against them is a string comparison written by the caller. A misspelt comparison value
        /// compiles and simply never matches, and an empty string is a valid, distinct value.
        /// </summary>
        private string _State;
        private string _Code;
        /// <summary>
        /// Receivetime and the other time fields are strings, so no format is enforced and sorting
        /// them as text only follows time order when every writer uses one fixed-width layout. For
        /// example, "9:00" sorts after "10:00" because the character '9' is greater than '1'.
        /// </summary>
        private string _Receivetime;
        private string _Level;
        private string _ReportMan;
        private string _ReportGroup;
        private string _ContactTel;
        private string _MobilePhone;
        private string _Email;

        private string _ReportDepartment;
        private string _ReportType;
        private string _ReportContent;
        private string _ReportSource;
        private string _ReportForm;

        private string _ReportST;
        private string _MeterState;
        private string _OccurTime;
        private string _AppointmentTime;
        private string _AcceptDepartment;

        private string _Address;
        private string _Remark;
        private string _Description;
        private string _LoginMan;
        private string _LoginST2;

        private string _Position;
        private string _Picture;
        private string _Recording;
        private string _AcceptTime;
        private string _IsOver;
        private string _Direction;
        private string _FinishTime;
        private string _NextStepID;
        private string _BillCode;
        private string _FlowID;

        // 派工人信息
        private string _DispatchMan;
        /// <summary>
        /// DispatchManID and DispatchMan are stored independently. Setting the ID does not look up
        /// or change the name, so code that changes one must also set the other or the pair will
        /// disagree.
        /// </summary>
        private string _DispatchManID;
        private string _RepairMan;
        private string _RepairDepartment;

        // 案件状态
        private string _CaseState;
        // 归档人员
        private string _DepoistMen;
        // 回访意见
        private string _DepoistOpinion;
        // 归档时间
        private string _DepoistTime;

        /// <summary>
        /// Like _IsOver, _IsRead is a string rather than a bool. Its empty default is neither true
        /// nor false until a caller decides how to interpret it.
        /// </summary>
        private string _IsRead;

         /// <summary>
         /// Starting every property at an empty string means a freshly built item never returns
         /// null, so callers can concatenate, trim or compare any value without a null check. This
         /// holds only until someone assigns null, which every setter accepts and every getter then
         /// returns unchanged.
         /// </summary>
         public CaseItem()
        {
            // The assignments go through the property setters, not the backing fields, so any
            // logic later added to a setter also runs during construction. Their order does not
            // matter because no setter reads another value.
            this.ID0 = "";
            this.CaseNO = "";
            this.UserID = "";
            this.UserName = "";
            this.FlowName = "";
            this.ActiveID = "";
            this.ActiveName = "";
            this.Opinion = "";
            this.UserCode = "";
            this.UserTel = "";
            this.UserTrueName = "";
           
            this.EventSource = "";
            this.EventClass = "";
            this.EventType = "";

            this.EventID = "";
            this.CaseID = "";
            this.CID = "";
            this.State = "";
            this.Code = "";
            this.Receivetime = "";
            this.Level = "";
            this.ReportMan = "";
            this.ReportGroup = "";
            this.ContactTel = "";
            this.MobilePhone = "";
            this.Email = "";

            this.ReportDepartment = "";
            this.ReportType = "";
            this.ReportContent = "";
            this.ReportSource = "";
            this.ReportForm = "";

            this.ReportST = "";
            this.MeterState = "";
            this.OccurTime = "";
            this.AppointmentTime = "";
            this.AcceptDepartment = "";

            this.Address = "";
            this.Remark = "";
            this.LoginMan = "";
            this.LoginST2 = "";
            this.Position = "";
            this.Picture = "";
            this.Recording = "";
            this.AcceptTime = "";
            this.IsOver = "";

            this.Direction = "";
            this.FinishTime = "";
            this.NextStepID = "";
            this.BillCode = "";
            this.FlowID = "";

            // Description is cleared here among the archive fields rather than next to Address and
            // Remark. The result is the same, because each assignment is independent of the
            // others.
            this.DepoistMen = "";
            this.Description = "";
            this.DepoistTime = "";
            this.DepoistOpinion = "";
            
            this.CaseState = "";
            this.DispatchManID = "";
            this.DispatchMan = "";
            this.RepairMan = "";
            this.RepairDepartment = "";

            // IsRead is the last property reset. After this line, every property returns an empty
            // string.
            this.IsRead = "";
        }

        /// <summary>
        /// From here on, every property is a plain pass-through. The setter stores the value
        /// exactly as given, including null, whitespace or surrounding spaces, and the getter
        /// returns that same reference.
        /// </summary>
        public string ID0
        {
            set { _ID0 = value; }
            get { return _ID0; }
        }

        /// <summary>
        /// CaseNO, CaseID, CID and ID0 are four separate strings with no link between them in this
        /// class. Code that needs them to agree must set each one itself.
        /// </summary>
        public string CaseNO
        {
            set { _CaseNO = value; }
            get { return _CaseNO; }
        }

        public string UserID
        {
            set { _UserID = value; }
            get { return _UserID; }
        }

        public string UserName
        {
            set { _UserName = value; }
            get { return _UserName; }
        }

        public string FlowName
        {
            set { _FlowName = value; }
            get { return _FlowName; }
        }

        /// <summary>
        /// ActiveID and ActiveName are separate values. Changing the ID leaves the name as it was
        /// until a caller updates it too.
        /// </summary>
        public string ActiveID
        {
            set { _ActiveID = value; }
            get { return _ActiveID; }
        }

        public string UserCode
        {
            set { _UserCode = value; }
            get { return _UserCode; }
        }

        public string UserTel
        {
            set { _UserTel = value; }
            get { return _UserTel; }
        }

        public string UserTrueName
        {
            set { _UserTrueName = value; }
            get { return _UserTrueName; }
        }

        public string ActiveName
        {
            set { _ActiveName = value; }
            get { return _ActiveName; }
        }

        public string Opinion
        {
            set { _Opinion = value; }
            get { return _Opinion; }
        }

        public string EventSource
        {
            set { _EventSource = value; }
            get { return _EventSource; }
        }

        public string EventType
        {
            set { _EventType = value; }
            get { return _EventType; }
        }

        public string EventClass
        {
            set { _EventClass = value; }
            get { return _EventClass; }
        }

        public string EventID
        {
            set { _EventID = value; }
            get { return _EventID; }
        }

        public string CaseID
        {
            set { _CaseID = value; }
            get { return _CaseID; }
        }

        public string CID
        {
            set { _CID = value; }
            get { return _CID; }
        }

        public string State
        {
            set { _State = value; }
            get { return _State; }
        }

        public string Code
        {
            set { _Code = value; }
            get { return _Code; }
        }

        public string Receivetime
        {
            set { _Receivetime = value; }
            get { return _Receivetime; }
        }

        public string Level
        {
            set { _Level = value; }
            get { return _Level; }
        }

        public string ReportMan
        {
            set { _ReportMan = value; }
            get { return _ReportMan; }
        }

        public string ReportGroup
        {
            set { _ReportGroup = value; }
            get { return _ReportGroup; }
        }

        public string ContactTel
        {
            set { _ContactTel = value; }
            get { return _ContactTel; }
        }

        public string MobilePhone
        {
            set { _MobilePhone = value; }
            get { return _MobilePhone; }
        }

        public string Email
        {
            set { _Email = value; }
            get { return _Email; }
        }

        public string ReportDepartment
        {
            set { _ReportDepartment = value; }
            get { return _ReportDepartment; }
        }

        public string ReportType
        {
            set { _ReportType = value; }
            get { return _ReportType; }
        }

        public string ReportContent
        {
            set { _ReportContent = value; }
            get { return _ReportContent; }
        }

        public string ReportSource
        {
            set { _ReportSource = value; }
            get { return _ReportSource; }
        }

        public string ReportForm
        {
            set { _ReportForm = value; }
            get { return _ReportForm; }
        }

        public string ReportST
        {
            set { _ReportST = value; }
            get { return _ReportST; }
        }

        public string MeterState
        {
            set { _MeterState = value; }
            get { return _MeterState; }
        }

        /// <summary>
        /// OccurTime, like the other time properties, accepts any text. An unparsable or empty
        /// value is only detected when some caller tries to convert it.
        /// </summary>
        public string OccurTime
        {
            set { _OccurTime = value; }
            get { return _OccurTime; }
        }

        public string AppointmentTime
        {
            set { _AppointmentTime = value; }
            get { return _AppointmentTime; }
        }

        public string AcceptDepartment
        {
            set { _AcceptDepartment = value; }
            get { return _AcceptDepartment; }
        }

        public string Address
        {
            set { _Address = value; }
            get { return _Address; }
        }

        public string Remark
        {
            set { _Remark = value; }
            get { return _Remark; }
        }

        public string Description
        {
            set { _Description = value; }
            get { return _Description; }
        }

        public string LoginMan
        {
            set { _LoginMan = value; }
            get { return _LoginMan; }
        }

        public string LoginST2
        {
            set { _LoginST2 = value; }
            get { return _LoginST2; }
        }

        public string Position
        {
            set { _Position = value; }
            get { return _Position; }
        }

        public string Picture
        {
            set { _Picture = value; }
            get { return _Picture; }
        }

        public string Recording
        {
            set { _Recording = value; }
            get { return _Recording; }
        }

        public string AcceptTime
        {
            set { _AcceptTime = value; }
            get { return _AcceptTime; }
        }

        /// <summary>
        /// IsOver is not derived from FinishTime or CaseState. A finish time can be present while
        /// IsOver still holds its empty default, and the reverse, unless the caller sets both.
        /// </summary>
        public string IsOver
        {
            set { _IsOver = value; }
            get { return _IsOver; }
        }

        public string Direction
        {
            set { _Direction = value; }
            get { return _Direction; }
        }

        public string FinishTime
        {
            set { _FinishTime = value; }
            get { return _FinishTime; }
        }

        /// <summary>
        /// NextStepID only stores text. Nothing here checks that it refers to a step of the flow
        /// named in FlowID or FlowName.
        /// </summary>
        public string NextStepID
        {
            set { _NextStepID = value; }
            get { return _NextStepID; }
        }

        public string BillCode
        {
            set { _BillCode = value; }
            get { return _BillCode; }
        }

        public string FlowID
        {
            set { _FlowID = value; }
            get { return _FlowID; }
        }

        /// <summary>
        /// The dispatch and repair properties carry no relation to UserID or UserName. The same
        /// person must be written into each property that should name them.
        /// </summary>
        public string DispatchMan
        {
            set { _DispatchMan = value; }
            get { return _DispatchMan; }
        }

        public string DispatchManID
        {
            set { _DispatchManID = value; }
            get { return _DispatchManID; }
        }

        public string RepairMan
        {
            set { _RepairMan = value; }
            get { return _RepairMan; }
        }

        public string RepairDepartment
        {
            set { _RepairDepartment = value; }
            get { return _RepairDepartment; }
        }


        #region 属性：  归档信息部分

        /// <summary>
        /// CaseState is kept apart from State. The class holds both and never copies one into the
        /// other, so readers must know which of the two a given caller fills.
        /// </summary>
        public string CaseState
        {
            get { return _CaseState; }
            set { _CaseState = value; }

        }

        /// <summary>
        /// The archive properties list get before set, unlike the ones above. Accessor order inside
        /// a property has no effect on behaviour.
        /// </summary>
        public string DepoistMen
        {
            get { return _DepoistMen; }
            set { _DepoistMen = value; }
        }

        public string DepoistOpinion
        {
            get { return _DepoistOpinion; }
            set { _DepoistOpinion = value; }
        }

        /// <summary>
        /// DepoistTime is text like the other time fields. It is not compared with FinishTime or
        /// AcceptTime, so an archive time earlier than the finish time is stored without complaint.
        /// </summary>
        public string DepoistTime
        {
            get { return _DepoistTime; }
            set { _DepoistTime = value; }
        }
        #endregion


        /// <summary>
        /// IsRead sits outside the archive region but inside the outer member region. Regions only
        /// fold the editor view and do not change access or behaviour.
        /// </summary>
        public string IsRead
        {
            get { return _IsRead; }
            set { _IsRead = value; }
        }
        #endregion
    }
}
