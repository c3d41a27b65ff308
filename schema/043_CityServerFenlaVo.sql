-- 043's engineering projects (rest/services/fenlavo.svc), in the database its connection proGis names (ConfCenter's
-- ConnectionString.xml, here the one stand-in database): the projects through their stages (草图/规划, 设计, 施工, 竣工,
-- 报废), their audits, the points, lines and areas drawn for them, the files and build results uploaded, the pipes to
-- scrap, the records of deletions, of messages sent and of the projects put into the GIS; the map marks' groups.
-- the projects, by stage (ProjectNode) and audit state
CREATE TABLE PROJECT_INFO_GIS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProjectCode varchar(100),
    ProjectName varchar(100),
    Creater varchar(100),
    CreateDate datetime,
    Station varchar(100),
    Region varchar(100),
    ProjectNode varchar(100),
    AuditStatus varchar(100),
    AuditOpinion varchar(100),
    Auditor varchar(100),
    Reviewers varchar(100),
    ResultReviewers varchar(100),
    Planner varchar(100),
    PlanStatus varchar(100),
    PlanReviewer varchar(100),
    ProjectType varchar(100),
    ProjectClient varchar(100),
    EntrustContacts varchar(100),
    ParentCode varchar(100),
    DesignStatus varchar(100),
    Designer varchar(100),
    DesignReviewer varchar(100),
    BuildReviewer varchar(100),
    BuildStatus varchar(100),
    BuildRate varchar(100),
    ProjectStage varchar(100),
    ProjectSource varchar(100),
    AssociatedNumber varchar(255),
    AddNotes varchar(max),
    BuilState varchar(100),
    BuilManage varchar(100),
    BuilCompany varchar(100),
    installBuilCompany varchar(100),
    Constructor varchar(100),
    BuilContact varchar(100),
    BuilRemarks varchar(500),
    MeasurementUnit varchar(100),
    SupervisionUnit varchar(100),
    CompleteStatus varchar(100),
    Complete1Reviewer varchar(100),
    Complete2Reviewer varchar(100),
    EngineerConstruction varchar(100),
    MajorRepairNum varchar(100),
    EntrustingDate date,
    EngineeringStatus varchar(100),
    ComReviewStatus varchar(20),
    ComReviewOption varchar(max),
    BuildCompleteddate date,
    BuildCompletedOpinions varchar(500),
    BuildCompleteder varchar(100),
    TransferToReview varchar(20),
    MeasurementDataReviewer varchar(max),
    BuildToCompleteDate date,
    BuildToCompleteReviewer varchar(100),
    BuildToCompleteStatus varchar(100),
    ManageToCompleteDate date,
    ManageToCompleteReviewer varchar(100),
    ManageToCompleteStatus varchar(100),
    BuildToCompleteOpinion varchar(max),
    ManageToCompleteOpinion varchar(max),
    EndDate datetime,
    IsDelete int
);
-- the points drawn or imported for a project's stage (GeomId its point number)
CREATE TABLE PROJECT_POINT_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProjectCode varchar(100),
    ProjectNode varchar(100),
    GeomId varchar(100),
    本点号 varchar(100),
    上点号 varchar(100),
    LayerName varchar(100),
    GeomType varchar(100),
    Geometry varchar(max),
    FieldNames varchar(max),
    FieldValues varchar(max),
    Remarks varchar(500),
    FileID int,
    gisDel int
);
-- the lines drawn or imported for a project's stage, with their length
CREATE TABLE PROJECT_LINE_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProjectCode varchar(100),
    ProjectNode varchar(100),
    GeomId varchar(100),
    本点号 varchar(100),
    上点号 varchar(100),
    LayerName varchar(100),
    GeomType varchar(100),
    Geometry varchar(max),
    FieldNames varchar(max),
    FieldValues varchar(max),
    Remarks varchar(500),
    FileID int,
    gisDel int,
    Distance float
);
-- the areas of a project
CREATE TABLE PROJECT_REGION_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProjectCode varchar(100),
    RegionCode varchar(100),
    GeomType varchar(100),
    Geometry varchar(max),
    Remarks varchar(500)
);
-- a project's submissions for audit and their audits
CREATE TABLE PROJECT_AUDITOR_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProjectCode varchar(100),
    ProjectNode varchar(100),
    Submitter varchar(100),
    SubmitteDate datetime,
    SubmitteOpinion varchar(500),
    ProjectFile varchar(500),
    Auditor varchar(500),
    ActualAuditor varchar(100),
    AuditoDate datetime,
    AuditoOperation varchar(100),
    AuditoOpinion varchar(500)
);
-- the CAD files uploaded for a project's stage (read as the result files are)
CREATE TABLE PROJECT_CAD_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProjectCode varchar(100),
    ProjectNode varchar(100),
    Uploader varchar(100),
    UploadDate datetime,
    FielUrl varchar(500),
    IsSurvey int,
    ResultType varchar(100),
    PipeLength float
);
-- the result files uploaded for a project's stage
CREATE TABLE PROJECT_BUILD_RESULT_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProjectCode varchar(100),
    ProjectNode varchar(100),
    Uploader varchar(100),
    UploadDate datetime,
    FielUrl varchar(500),
    ResultType varchar(100),
    PipeLength float
);
-- the build results uploaded by section, with their audits
CREATE TABLE PROJECT_BUILD_RESULT_RECORD (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProjectCode varchar(100),
    ProjectNode varchar(100),
    Uploader varchar(100),
    UploadDate datetime,
    PointFielUrl varchar(500),
    LineFielUrl varchar(500),
    PictureUrl varchar(500),
    PipeLength float,
    SectionName varchar(100),
    Reviser varchar(100),
    ReviseDate datetime,
    IsEdit int,
    AuditoType varchar(100),
    AuditStatus varchar(100),
    Auditor varchar(500),
    ActualAuditor varchar(100),
    AuditoDate datetime,
    AuditOpinion varchar(500),
    AuditInitiationTime datetime,
    InitiatingAuditor varchar(100),
    Reviewers varchar(500),
    Buildrs varchar(500),
    IsReview int,
    ReviewCheck varchar(100),
    ProjectCheck varchar(100),
    BuildReviewer varchar(100),
    BuildReviewCheck varchar(100),
    BuildReviewOpinions varchar(500),
    BuildReviewTime datetime,
    ManageReviewer varchar(100),
    ManageReviewCheck varchar(100),
    ManageReviewOpinions varchar(500),
    ManageReviewTime datetime
);
-- the pipes and devices a scrap project takes out
CREATE TABLE PROJECT_SCRAP_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProjectCode varchar(100),
    LayerID varchar(100),
    LayerName varchar(100),
    OID varchar(100),
    GisCode varchar(100),
    GeomType varchar(100),
    Geometry varchar(max),
    IsDigOut varchar(100),
    Distance float
);
-- the projects deleted
CREATE TABLE PROJECT_DEL_RECORD (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProjectCode varchar(100),
    ProiectName varchar(100),
    Deleter varchar(100),
    DeleteSource varchar(100),
    DeleteDate datetime
);
-- the messages sent on audit records
CREATE TABLE PROJECT_MESSAGE_SENDING (
    ID int IDENTITY(1,1) PRIMARY KEY,
    RecordID int,
    ProjectCode varchar(100),
    ProjectNode varchar(100),
    SendType varchar(100),
    SendTime datetime,
    SendUser varchar(500)
);
-- a project's data put into the GIS
CREATE TABLE PORJECT_DATA2GISINFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    pojCode varchar(100),
    userId varchar(100),
    toMapServerName varchar(100),
    toNetName varchar(100),
    webIp varchar(100),
    webPort varchar(100),
    applyTime datetime,
    toGISTime datetime,
    doCounts int,
    FailedReason varchar(max)
);
-- the map marks' groups (012's WebMapMarkTBL.分组ID)
CREATE TABLE WebMapMarkGroupTBL (
    id int IDENTITY(1,1) PRIMARY KEY,
    name varchar(100)
);
