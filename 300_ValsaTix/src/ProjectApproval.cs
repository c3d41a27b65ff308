/*
 * Collects the basic information of a new project application as strings: identifiers, location,
 * gas use, pipe figures, approval data, customer contacts, attachments and task counts. The
 * constructor sets all thirty-nine properties to the empty string, so nothing reads as null on a
 * new instance. Numeric-looking values such as PipeLength or InspectTaskNum stay text and must be
 * parsed by any caller that computes with them.
 */
namespace ValsaTix
{
    /// <summary>
    /// 新增项目申请获得基本信息类
    /// </summary>
    public class ProjectApproval
    {
        /// <summary>
        /// construct inital
        /// </summary>
        public ProjectApproval()
        {
            // These defaults cover the same set as the declarations below but not in the same
            // order (ApprovalDepart comes before ApprovalTime here), so when adding a property,
            // match the two lists by name, not by position.
            ProjectID = "";
            ProjectName = "";
            ProjectPlace = "";
            EasCode = "";
            // NOEASREASON sits beside EasCode, and the class does not require either one to be
            // filled, so both may be empty together.
            NOEASREASON = "";
            CaseNO = "";
            ProjectNO = "";
            UseGasType = "";
            CitizenNum = "";
            BuildingNum = "";
            PipeSize = "";
            PipeLength = "";
            Flow = "";
            FlowMeterNum = "";
            MiddleRoad = "";
            GeoID = "";
            ApprovalMan = "";
            ApprovalManID = "";
            ApprovalDepart = "";
            ApprovalTime = "";
            PlanFinishTime = "";
            CustomerName = "";
            OfficePhone = "";
            MobilePhone = "";
            ProjectIntroduce = "";
            Remark = "";
            ProjectState = "";
            ProjectType = "";
            Attachments = "";
            AttachmentPath = "";
            AttachmentType = "";
            UseGasEquipment = "";
            CustomerContactMan = "";
            WorkAmount = "";
            RoadLength = "";
            Supervisor = "";
            ProjectLeader = "";
            InspectTaskNum = "";
            OnInspectTaskNum = "";
        }

        public string ProjectID { get; set; }							
        public string ProjectName { get; set; }							
        public string ProjectPlace { get; set; }							
        public string EasCode { get; set; }							
        public string NOEASREASON { get; set; }	                        						
        public string CaseNO { get; set; }							
        public string ProjectNO { get; set; }							
        public string UseGasType { get; set; }							
        /// <summary>
        /// CitizenNum and BuildingNum are counts kept as text; joining two values of "12" as
        /// strings gives "1212", so parse them before summing.
        /// </summary>
        public string CitizenNum { get; set; }							
        public string BuildingNum { get; set; }							
        public string PipeSize { get; set; }							
        public string PipeLength { get; set; }							
        public string Flow { get; set; }							
        public string FlowMeterNum { get; set; }							
        public string MiddleRoad { get; set; }							
        public string GeoID { get; set; }							
        public string ApprovalMan { get; set; }							
        public string ApprovalManID { get; set; }							
        public string ApprovalTime { get; set; }							
        public string ApprovalDepart { get; set; }							
        public string PlanFinishTime { get; set; }							
        public string CustomerName { get; set; }							
        public string OfficePhone { get; set; }							
        public string MobilePhone { get; set; }							
        public string ProjectIntroduce { get; set; }							
        public string Remark { get; set; }							
        public string ProjectState { get; set; }							
        public string ProjectType { get; set; }							
        /// <summary>
        /// Attachments, AttachmentPath and AttachmentType are three independent strings, and
        /// nothing here ties entries in one to entries in another.
        /// </summary>
        public string Attachments { get; set; }							
        public string AttachmentPath { get; set; }							
        public string AttachmentType { get; set; }							
        public string UseGasEquipment { get; set; }							
        public string CustomerContactMan { get; set; }							
        public string WorkAmount { get; set; }							
        public string RoadLength { get; set; }							
        public string Supervisor { get; set; }							
        public string ProjectLeader { get; set; }							
        /// <summary>
        /// InspectTaskNum and OnInspectTaskNum default to empty, not "0", so int.Parse throws on a
        /// new instance, while int.TryParse returns false and yields 0.
        /// </summary>
        public string InspectTaskNum { get; set; }							
        public string OnInspectTaskNum { get; set; }							
    }
}
