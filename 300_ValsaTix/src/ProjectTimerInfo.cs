/*
 * Plain data classes for project workflow records, user reassignment, blacklist entries, print
 * forms, supervision costs, messages, reports, meetings and attachments, with no behaviour beyond
 * property storage. Dates, flags, fees and most identifiers are kept as strings, so any parsing,
 * validation or arithmetic is left to the code that fills or reads them. Only ProjectTimerInfo and
 * Attachment have constructors, which set string properties to empty; in every other class,
 * strings start as null and numbers as zero.
 */
using System;

namespace ValsaTix
{
    /// <summary>
    /// Carries one project's identity, workflow step, handling user, approval and timing data as
    /// one flat record, almost entirely as strings.
    /// </summary>
    public class ProjectTimerInfo
    {
        /// <summary>
        /// Sets 33 of the string properties to "" so they can be compared with "" directly. The
        /// properties not listed here, from PreUserName through NextActiveName, stay null, so
        /// readers must handle null for those.
        /// </summary>
        public ProjectTimerInfo()
        {
            ProjectID = "";
            ProjectNO = "";
            CaseNO = "";
            EasCode = "";
            ProjectName = "";
            ProjectPlace = "";
            ProjectState = "";
            ProjectType = "";
            ProjectGeometry = "";
            StepID = "";
            NextStepID = "";
            ActiveName = "";
            ActiveID = "";
            FlowName = "";
            FlowID = "";
            AcceptTime = "";
            FinishTime = "";
            UserID = "";
            UserName = "";
            IsOver = "";
            Direction = "";
            Opinion = "";
            UseGasType = "";
            WorkCount = "";
            ApprovalMan = "";
            ApprovalTime = "";
            PlanFinishTime = "";
            GeoID = "";
            REPORTERNAME = "";
            SGY = "";
            JL = "";
            ISFOCUS = "";
            launchTime = "";
        }
        public string launchTime { get; set; }
        public string ISFOCUS { get; set; }
        public string SGY { get; set; }
        public string JL { get; set; }
        public string ProjectID { get; set; }
        public string ProjectNO { get; set; }
        public string CaseNO { get; set; }
        public string EasCode { get; set; }
        public string ProjectName { get; set; }
        public string ProjectPlace { get; set; }
        public string ProjectState { get; set; }
        public string ProjectType { get; set; }
        public string ProjectGeometry { get; set; }
        public string StepID { get; set; }
        public string NextStepID { get; set; }
        public string ActiveName { get; set; }
        public string ActiveID { get; set; }
        public string FlowName { get; set; }
        public string FlowID { get; set; }
        /// <summary>
        /// Times are plain text with no format enforced here, so sorting or comparing them as dates
        /// needs parsing first.
        /// </summary>
        public string AcceptTime { get; set; }
        public string FinishTime { get; set; }
        public string UserID { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// IsOver is a string rather than a bool, so any text is accepted and its default is "".
        /// </summary>
        public string IsOver { get; set; }
        public string Direction { get; set; }
        public string Opinion { get; set; }
        public string UseGasType { get; set; }
        public string WorkCount { get; set; }
        public string ApprovalMan { get; set; }
        public string ApprovalTime { get; set; }
        public string PlanFinishTime { get; set; }
        /// <summary>
        /// PreUserName is not set in the constructor and starts as null, unlike the neighbouring
        /// user fields.
        /// </summary>
        public string PreUserName { get; set; }
        public string GeoID { get; set; }
        public string REPORTERNAME { get; set; }
        public string focusID { get; set; }
        public string leaderID { get; set; }
        public string START_CaseNO { get; set; }
        public string SUPER_AGREE { get; set; }
        public string CONTENT { get; set; }
        public string BUILD_AGREE { get; set; }
        public string ALL_AGREE { get; set; }
        public string ConstructMan { get; set; }
        public string SuperMan { get; set; }
        public string BuildMan { get; set; }
        public string AcceptCaseNO { get; set; }
        public string ROUTEDESCRIPTION { get; set; }
        public string LAUNCHMAN { get; set; }
        public string COMPREHENSIVETIME { get; set; }
        /// <summary>
        /// UndertakeTime defaults to DateTime.MinValue and UndertakeLimit to 0, and neither default
        /// can be told apart from a value that was actually assigned.
        /// </summary>
        public DateTime UndertakeTime { get; set; }
        public int UndertakeLimit { get; set; }
        public string NextActiveName { get; set; }
    }

    /// <summary>
    /// Holds a user's current role and department alongside a second set of user and department
    /// fields. With no constructor, every string starts as null.
    /// </summary>
    public class ChangedUser
    {
        public string ProjectID { get; set; }
        public string UserID { get; set; }
        public string UserName { get; set; }
        public string RoleName { get; set; }
        public string UserNO { get; set; }
        public string DeptName { get; set; }
        public string DeptID { get; set; }
        /// <summary>
        /// These two table IDs are ints, so an unset value reads as 0 rather than null.
        /// </summary>
        public int CIV_Depart_TableID { get; set; }
        public int CIV_Crew_TableID { get; set; }
        public string ChangeOperatorName { get; set; }
        public string ChangeOperatorID { get; set; }
        public string FirstDeptName { get; set; }
        public string SecondDeptName { get; set; }

        /// <summary>
        /// These four fields mirror the UserName, UserID, DeptName and DeptID set above.
        /// </summary>
        public string ChangedUserName { get; set; }
        public string ChangedUserID { get; set; }
        public string ChangedDeptName { get; set; }
        public string ChangedDeptID { get; set; }
    }
    /// <summary>
    /// A blacklist entry in which the time and the exist marker are free text, with no format or
    /// allowed values enforced here.
    /// </summary>
    public class BlackListModel
    {
        public string name { get; set; }
        public string dept { get; set; }
        public string userID { get; set; }
        public string deFriendReason { get; set; }
        public string deFriendTime { get; set; }
        public string exist { get; set; }
    }
    /// <summary>
    /// A flat set of strings for a single printout, where the start, completion and application
    /// times are text rather than DateTime.
    /// </summary>
    public class OneKeyPrintModel
    {
        //施工队队长姓名
        public string SGY { get; set; }
        //施工队班组长姓名
        public string BZZ { get; set; }
        //施工项目负责人
        public string FZR { get; set; }
        //施工项目负责人电话
        public string SGYPhone { get; set; }
        //施工单位
        public string SGdept { get; set; }
        //工程名称
        public string projectName { get; set; }
        //工程地点
        public string projectAddr { get; set; }
        //项目的编号
        public string projectID { get; set; }
        //开始施工时间
        public string startGasTime { get; set; }
        //竣工时间
        public string endGasTime { get; set; }
        //申请时间
        public string ApplyTime { get; set; }
    }
    /// <summary>
    /// The last property uses a non-ASCII identifier, which C# allows, so anything that binds by
    /// property name must use exactly that name.
    /// </summary>
    public class PreAcceptanceReport
    {
        public string CaseNO { get; set; }
        public string LaunchTime { get; set; }
        public string LaunchUnit { get; set; }
        public string Description { get; set; }
        public string 竣工日期 { get; set; }
    }
    /// <summary>
    /// projectID is an int here, while the other classes in this namespace hold it as a string, so
    /// moving values between them requires a conversion.
    /// </summary>
    public class PrintD5ReportMsg
    {
        public int projectID { get; set; }
        public string launchTime { get; set; }
        public string position { get; set; }
        public string phone { get; set; }
        public string companyType { get; set; }
        public string job { get; set; }
    }
    /// <summary>
    /// One step in a case's handling history. IDO is the only numeric field and defaults to 0,
    /// while every other field starts as null.
    /// </summary>
    public class ProjectCaseProcedure
    {
        public int IDO { get; set; }
        public string CaseNO { get; set; }
        public string CaseName { get; set; }
        public string CaseDoingTime { get; set; }
        public string CaseDoneTime { get; set; }
        public string EvokeDirection { get; set; }
        public string ConductOpinion { get; set; }
        public string ConductPersons { get; set; }
        public string SuperDept { get; set; }
        public string ConductDept { get; set; }
        public string StepName { get; set; }
        public string ConductStatus { get; set; }
    }
    /// <summary>
    /// Fees are strings, so totals need parsing first. The All fields are plain properties, and
    /// nothing here computes them from the per-item fees or keeps them consistent with those fees.
    /// </summary>
    public class SupCostModel
    {
        public string projectID { get; set; }

        public string userID { get; set; }

        public string deptName { get; set; }

        public string deptID { get; set; }

        public string jlFee { get; set; }

        public string tsFee { get; set; }

        public string xsFee { get; set; }

        public string qffFee { get; set; }

        public string remark { get; set; }

        public string otherFee { get; set; }

        public string typeInTime { get; set; }

        public string projectName { get; set; }

        public string EasCode { get; set; }

        public string ID { get; set; }
        public string isLeader { get; set; }
        /// <summary>
        /// This name is a non-ASCII identifier, so serializers and binders must match it exactly.
        /// </summary>
        public string 费用录入人员 { get; set; }
        public string AlljlFee { get; set; }
        public string AlltsFee { get; set; }
        public string AllxsFee { get; set; }
        public string AllqffFee { get; set; }
        public string AllotherFee { get; set; }
        public string month { get; set; }
    }
    /// <summary>
    /// Every field, including the send time and the EXIT marker, is a string that starts as null.
    /// </summary>
    public class TimelyMsg
    {
        public string TimelyMsgID { get; set; }
        public string SendTime { get; set; }
        public string Accepter { get; set; }
        public string Sender { get; set; }
        public string MsgContent { get; set; }
        public string EXIT { get; set; }
        public string ReMark { get; set; }
    }
    /// <summary>
    /// The sender and accepter each have both a name and an ID. GUID is kept as text with no format
    /// check.
    /// </summary>
    public class SpecialReport
    {
        public string ReportID { get; set; }
        public string SendTime { get; set; }
        public string ReportTitle { get; set; }
        public string SENDER { get; set; }
        public string Accepter { get; set; }
        public string AcceptDepartment { get; set; }
        public string Details { get; set; }
        public string GUID { get; set; }
        public string SENDERID { get; set; }

        public string AccepterID { get; set; }
    }
    /// <summary>
    /// Has the same sender, accepter, department, details and GUID fields as SpecialReport, plus
    /// the meeting's own time, place and title.
    /// </summary>
    public class MeetingManage
    {
        public string MeetingID { get; set; }
        public string SendTime { get; set; }
        public string MeetingTime { get; set; }
        public string MeetingPlace { get; set; }
        public string MeetingTitle { get; set; }
        public string Sender { get; set; }
        public string SENDERID { get; set; }
        public string Accepter { get; set; }
        public string AccepterID { get; set; }

        public string AcceptDepartment { get; set; }
        public string Details { get; set; }
        public string GUID { get; set; }

    }

    public class Attachment
    {
        /// <summary>
        /// Sets all 14 properties to "", so a new Attachment has no null strings until a caller
        /// assigns one.
        /// </summary>
        public Attachment()
        {
            ID = "";
            ProjectID = "";
            ProjectName = "";
            FileName = "";
            FileCode = "";
            FileSize = "";
            FileType = "";
            FileParentType = "";
            FilePath = "";
            Uploader = "";
            UploadTime = "";
            Remark = "";
            IsFullPath = "";
            EXIST = "";
        }
        public string ID { get; set; }
        public string ProjectID { get; set; }
        public string ProjectName { get; set; }
        public string FileName { get; set; }
        public string FileCode { get; set; }
        /// <summary>
        /// FileSize is text, so size comparisons or totals need parsing first.
        /// </summary>
        public string FileSize { get; set; }
        public string FileParentType { get; set; }
        public string FileType { get; set; }
        public string FilePath { get; set; }
        public string Uploader { get; set; }
        public string UploadTime { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// IsFullPath is a string flag whose accepted values are not constrained here. It starts as
        /// "".
        /// </summary>
        public string IsFullPath { get; set; }
        public string EXIST { get; set; }
    }
}
