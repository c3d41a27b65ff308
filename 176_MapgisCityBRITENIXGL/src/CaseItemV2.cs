/*
 * Flat record of one case that carries every field as a string, so times, ids and levels reach
 * callers unparsed and any conversion is up to them. The constructor sets nearly all properties to
 * the empty string; EventCode, ConfirmTime, DelayTargetTime, DelayRequestTime and
 * DelayRequestState are left out and start as null. The type has no behavior of its own, so it
 * only holds data that is filled and read elsewhere.
 */
using MapgisCity_BRITENIX_GL_MOBILE;
using Robot;
using CityServer.Lawer;
using CitySvr_Repair_Standard;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;


namespace MapgisCity_BRITENIX_GL
{
    public class CaseItemV2
    {
        /// <summary>
        /// Empty strings rather than null let callers concatenate or compare these values without
        /// null checks; a property added to the class must also be added here to keep that rule.
        /// </summary>
        public CaseItemV2()
        {
            //修复抢修
            ID0 = "";
            CaseCode = "";
            CaseNO = "";
            LayerName = "";
            FieldValue = "";
            UserID = "";
            UserName = "";
            FlowName = "";
            ActiveID = "";
            ActiveName = "";
            Opinion = "";
            UserCode = "";
            UserTel = "";
            UserTrueName = "";
            EventSource = "";
            EventClass = "";
            EventType = "";
            EventID = "";
            CaseID = "";
            CID = "";
            State = "";
            Code = "";
            ReceiveTime = "";
            EmergencyLevel = "";
            Level = "";
            ReportGroup = "";
            ContactTel = "";
            MobilePhone = "";
            Email = "";
            ReportType = "";
            ReportContent = "";
            ReportSource = "";
            ReportForm = "";
            ReportST = "";
            MeterState = "";
            AppointmentTime = "";
            AcceptDepartment = "";
            Address = "";
            Remark = "";
            LoginMan = "";
            LoginST2 = "";            
            Position = "";
            Picture = "";
            Recording = "";
            AcceptTime = "";
            IsOver = "";
            Direction = "";
            FinishTime = "";
            NextStepID = "";
            FlowID = "";
            DepoistMen = "";
            Description = "";
            DepoistTime = "";
            DepoistOpinion = "";
            CaseState = "";
            DispatchManID = "";
            IsRead = "";
            PredictFinishTime = "";
            DelayFinishTime = "";
            RemainFinishTime = "";
            ReportMan = "";
            ReportManID = "";
            ReportDepartment = "";
            OccurTime = "";
            DispatchMan = "";
            DispatchDepartment = "";
            DispatchTime = "";
            RepairMan = "";
            RepairDepartment = "";
            ArriveTime = "";
            RepairTime = "";
            CaseFinishTime = "";
            VerifyMan = "";
            VerifyDepartment = "";
            VerifyTime = "";
            WaterMeterNo = "";

            //服务调查
            fbDepartment = "";
            fbLeiBie = "";
            fbContent = "";
            fbReason = "";
            fbSolution = "";
            fbResult = "";
            fbComment = "";
        }
        /// <summary>
        /// Kept as a separate string from CaseCode, CaseNO, CaseID and CID; nothing here ties them
        /// together or checks that they agree.
        /// </summary>
        public string ID0 { get; set; }
        public string CaseCode { get; set; }
        public string CaseNO { get; set; }
        public string LayerName { get; set; }
        public string FieldValue { get; set; }
        public string UserID { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// FlowName, ActiveID and ActiveName are independent strings; nothing here checks that the
        /// name matches the id.
        /// </summary>
        public string FlowName { get; set; }
        public string ActiveID { get; set; }
        public string UserCode { get; set; }
        public string UserTel { get; set; }
        public string WaterMeterNo { get; set; }
        public string UserTrueName { get; set; }
        public string ActiveName { get; set; }
        public string Opinion { get; set; }
        public string EventSource { get; set; }
        public string EventType { get; set; }
        public string EventClass { get; set; }
        public string EventID { get; set; }
        /// <summary>
        /// Not set by the constructor, so it stays null until assigned, unlike EventID and the
        /// other event fields.
        /// </summary>
        public string EventCode { get; set; }
        public string CaseID { get; set; }
        public string CID { get; set; }
        public string State { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// ReceiveTime and the other time fields in this class are strings with no format enforced
        /// here; code that sorts or compares them must parse them first.
        /// </summary>
        public string ReceiveTime { get; set; }
        /// <summary>
        /// EmergencyLevel and Level are separate strings; this class does not limit either to a set
        /// of values.
        /// </summary>
        public string EmergencyLevel { get; set; }
        public string Level { get; set; }
        public string ReportGroup { get; set; }
        public string ContactTel { get; set; }
        public string MobilePhone { get; set; }
        public string Email { get; set; }
        public string ReportType { get; set; }
        public string ReportContent { get; set; }
        public string ReportSource { get; set; }
        public string ReportForm { get; set; }
        public string ReportST { get; set; }
        public string MeterState { get; set; }
        public string AppointmentTime { get; set; }
        public string AcceptDepartment { get; set; }
        public string Address { get; set; }
        public string Remark { get; set; }
        public string Description { get; set; }
        public string LoginMan { get; set; }
        public string LoginST2 { get; set; }
        public string Position { get; set; }
        /// <summary>
        /// Picture and Recording hold one string each; this class has no list form for several
        /// attachments.
        /// </summary>
        public string Picture { get; set; }
        public string Recording { get; set; }
        public string AcceptTime { get; set; }
        /// <summary>
        /// IsOver, like IsRead below, is a string rather than a bool, so checks must compare text;
        /// a new instance holds the empty string.
        /// </summary>
        public string IsOver { get; set; }
        public string Direction { get; set; }
        public string FinishTime { get; set; }
        public string NextStepID { get; set; }
        public string FlowID { get; set; }
        public string DispatchManID{ get; set; }
        public string CaseState { get; set; }
        public string DepoistMen { get; set; }
        public string DepoistOpinion { get; set; }
        public string DepoistTime { get; set; }
        public string IsRead { get; set; }
        /// <summary>
        /// PredictFinishTime, DelayFinishTime and RemainFinishTime are stored side by side; nothing
        /// here derives one from the others, so callers must keep them consistent.
        /// </summary>
        public string PredictFinishTime { get; set; }
        public string DelayFinishTime { get; set; }
        public string RemainFinishTime { get; set; }
        public string ReportMan { get; set; }
        public string ReportManID { get; set; }        
        public string ReportDepartment { get; set; }
        public string OccurTime { get; set; }
        public string DispatchMan { get; set; }
        public string DispatchDepartment { get; set; }
        public string DispatchTime { get; set; }
        public string RepairMan { get; set; }
        public string RepairDepartment { get; set; }
        /// <summary>
        /// Not set by the constructor and so null on a new instance, unlike ArriveTime and the
        /// other stage times beside it.
        /// </summary>
        public string ConfirmTime { get; set; }
        public string ArriveTime { get; set; }
        public string RepairTime { get; set; }
        public string CaseFinishTime { get; set; }
        public string VerifyMan { get; set; }
        public string VerifyDepartment { get; set; }
        public string VerifyTime { get; set; }
        /// <summary>
        /// DelayTargetTime, DelayRequestTime and DelayRequestState are not set by the constructor
        /// and start as null, so readers should test for null as well as empty.
        /// </summary>
        public string DelayTargetTime { get; set; }
        public string DelayRequestTime { get; set; }
        public string DelayRequestState { get; set; }

        //服务调查
        public string fbDepartment { get; set; }
        public string fbLeiBie { get; set; }
        public string fbContent { get; set; }
        public string fbReason { get; set; }
        public string fbSolution { get; set; }
        public string fbResult { get; set; }
        public string fbComment { get; set; }
    }
}
