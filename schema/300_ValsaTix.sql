-- 300_ValsaTix (gas project management): the tables its jobs use that no other part's schema creates, with the
-- columns its SQL and its models name (a written module's record by its model's fields).

-- The projects (立项 → 待分配 → 待开工 → 在建 / 暂停 → 送气 → 关闭), ProjectApproval's fields as CaseManageOper reads them.
CREATE TABLE CIV_RENTELIN_PROJECT_MAIN (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTNAME nvarchar(500),
    PROJECTADDR nvarchar(500),
    EASCODE nvarchar(500),
    NOEASREASON nvarchar(500),
    CASENO nvarchar(500),
    PROJECTCODE nvarchar(500),
    PROJECTTYPE nvarchar(500),
    USEGASTYPE nvarchar(500),
    CITIZENNUM nvarchar(500),
    BUILDINGNUM nvarchar(500),
    PIPESIZE nvarchar(500),
    PIPELENTH nvarchar(500),
    FLOW nvarchar(500),
    FLOWMETERNUM nvarchar(500),
    MIDDLEROAD nvarchar(500),
    CREATEUSER nvarchar(500),
    CREATEUSERID int,
    CREATETIME datetime,
    CREATEDEPART nvarchar(500),
    PLANFINISHTIME datetime,
    CUSTOMERNAME nvarchar(500),
    OFFICEPHONE nvarchar(500),
    MOBILEPHONE nvarchar(500),
    PROJECTINTRODUCE nvarchar(max),
    REMARK nvarchar(max),
    PROJECTSTATE nvarchar(500),
    USEGASEQUIPMENT nvarchar(500),
    CUSTOMERCONTACTMAN nvarchar(500),
    CUSTOMERCONTACT nvarchar(500),
    WORKAMOUNT nvarchar(500),
    ROADLENGTH nvarchar(500),
    ISFOCUS nvarchar(500),
    EXIST int
);

-- Each flow case of a project and whether it is finished (FINISHFLAG 0 / 1).
CREATE TABLE CIV_RENTELIN_PROJECT_CASEFLOW (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    CASENO nvarchar(500),
    CREATETIME datetime,
    ENDTIME datetime,
    FINISHFLAG int,
    EXIST int
);

-- A project's units of the first dispatch: kind (TYPE 一级单位, COMPANYTYPE 二级单位), group and second dispatch case.
CREATE TABLE CIV_RENTELIN_PROJECT_DEPART (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    TYPE nvarchar(500),
    COMPANYTYPE nvarchar(500),
    GROUPID int,
    CASENO nvarchar(500),
    DISPATCHMAN nvarchar(500),
    DISPATCHMANID int,
    PRIVELIGEMAN nvarchar(max),
    NDTID int,
    EXIST int
);

-- A project's people: unit, role (TYPE) and user.
CREATE TABLE CIV_RENTELIN_PROJECT_CREW (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    CONSTRUCTID int,
    UNIT nvarchar(500),
    TYPE nvarchar(500),
    USERID int,
    USERNAME nvarchar(500),
    DEPARTMENT nvarchar(500),
    CASENO nvarchar(500),
    EXIST int
);

-- The changes of a project's people.
CREATE TABLE CIV_RENTELIN_PROJECT_USER_CHANGE_RECORD (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    CHANGEUSERID int,
    CHANGEUSERNAME nvarchar(500),
    CHANGEDUSERID int,
    CHANGEDUSERNAME nvarchar(500),
    CHANGEDEPTID int,
    CHANGEDEPTNAME nvarchar(500),
    CHANGEDDEPTID int,
    CHANGEDDEPTNAME nvarchar(500),
    CHANGEROLENAME nvarchar(500),
    CHANGEOPERATORID int,
    CHANGEOPERATORNAME nvarchar(500),
    CHANGETIME datetime
);

-- A project's area on the map.
CREATE TABLE CIV_RENTELIN_PROJECT_GEOM (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    TYPE nvarchar(500),
    GEOMETRY nvarchar(max),
    XMIN float,
    YMIN float,
    XMAX float,
    YMAX float
);

-- The projects a leader follows.
CREATE TABLE CIV_RENTELIN_PROJECT_LEADERFOCUS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    LEADERID int,
    PROJECTID int,
    ISFOCUS int
);

-- A project's files.
CREATE TABLE CIV_RENTELIN_PROJECT_FILEINFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    FILETYPE nvarchar(500),
    FILENAME nvarchar(500),
    FILECODE nvarchar(500),
    FILESIZE nvarchar(500),
    URL nvarchar(max),
    ISFULLPATH nvarchar(500),
    UPLOADER nvarchar(500),
    UPLOADTIME datetime,
    EXIST int
);

-- The mobile feedbacks of a project's flow steps (ProjectFeedBackInfo).
CREATE TABLE CIV_RENTELIN_PROJECT_FEEDBACK_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    FLOWNAME nvarchar(500),
    STEPNAME nvarchar(500),
    CASENO nvarchar(500),
    ID0 int,
    DEPTNAME nvarchar(500),
    TYPE nvarchar(500),
    UserName nvarchar(500),
    UserID int,
    FEEDBACKMANID int,
    FEEDBACKTIME datetime,
    IMAGE nvarchar(max),
    RECORD nvarchar(500),
    RESULT nvarchar(500),
    FEEDBACKOPINION nvarchar(500),
    DESCRIPTION nvarchar(max),
    POSITION nvarchar(500),
    ISFEEDBACKINFIELD int,
    EXIST int
);

-- 停工报告 (StopManageOper).
CREATE TABLE CIV_RENTELIN_PROJECT_STOP (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CASENO nvarchar(500),
    PROJECTID int,
    PLANSTOPTIME datetime,
    PLANSTOPDAYS int,
    MESSAGE nvarchar(max),
    OPERATEMAN nvarchar(500),
    OPERATEMANID int,
    OPERATETIME datetime,
    ISDIRECTORAPPROVED nvarchar(500),
    SUPERVISOR nvarchar(500),
    SUPERVISORID int,
    SUPERVISETIME datetime,
    SUPERVISEDESCRIPTION nvarchar(500),
    CONSTRUCTOROPINION nvarchar(500),
    CONSTRUCTORDESCRIPTION nvarchar(500)
);

-- 停工延时 (DelayManageOper).
CREATE TABLE CIV_RENTELIN_PROJECT_DELAY (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CASENO nvarchar(500),
    PROJECTID int,
    PLANSTOPTIME datetime,
    PLANSTOPDAYS int,
    MESSAGE nvarchar(max),
    DELAYREASON nvarchar(500),
    OPERATEMAN nvarchar(500),
    OPERATEMANID int,
    OPERATETIME datetime,
    ISDIRECTORAPPROVED nvarchar(500),
    OLDPLANRESTARTTIME datetime,
    STOP_CASENO nvarchar(500),
    SUPERVISOR nvarchar(500),
    SUPERVISORID int,
    SUPERVISETIME datetime,
    SUPERVISEDESCRIPTION nvarchar(500)
);

-- 复工报告 (RecoverManageOper).
CREATE TABLE CIV_RENTELIN_PROJECT_RESTART (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CASENO nvarchar(500),
    PROJECTID int,
    OPERATEMAN nvarchar(500),
    OPERATEMANID int,
    OPERATETIME datetime,
    MESSAGE nvarchar(max),
    PLANRESTARTTIME datetime,
    DESCRIPTION nvarchar(max),
    ISDIRECTORAPPROVED nvarchar(500),
    SUPERVISOR nvarchar(500),
    SUPERVISORID int,
    SUPERVISETIME datetime,
    SUPERVISEDESCRIPTION nvarchar(500),
    CONSTRUCTOROPINION nvarchar(500),
    CONSTRUCTORDESCRIPTION nvarchar(500)
);

-- 开工报告's survey (ProjectSurvey).
CREATE TABLE CIV_RENTELIN_PROJECT_SURVEY (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CASENO nvarchar(500),
    PROJECTID int,
    SURVEYTIME datetime,
    MESSAGE nvarchar(max),
    PLANSTARTTIME datetime,
    PLANFINISHTIME datetime,
    PLANDESCRIPTION nvarchar(500),
    PLANFILE nvarchar(500),
    ISDIRECTORAPPROVED nvarchar(500),
    STARTMAN nvarchar(500),
    STARTMANID int,
    DIRECTOR nvarchar(500),
    DIRECTORID int,
    SURVEYRESULT nvarchar(500)
);

-- A surveyor's entry of a project's survey (ProjectSurveyDetail).
CREATE TABLE CIV_RENTELIN_PROJECT_SURVEY_DETAIL (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    SURVEYUNIT nvarchar(500),
    SURVEYMAN nvarchar(500),
    SURVEYMANID int,
    ISAPPROVED nvarchar(500),
    SURVEYDESCRIPTION nvarchar(500),
    SURVEYTIME datetime,
    SURVEYIMG nvarchar(500)
);

-- A project's construction registration (ProjectRegister).
CREATE TABLE CIV_RENTELIN_PROJECT_REGISTER (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CASENO nvarchar(500),
    PROJECTID int,
    ISREGISTERED nvarchar(500),
    REGISTERFILE nvarchar(500),
    ISQUALIFIED nvarchar(500),
    QUALIFIEDFILE nvarchar(500),
    MARK nvarchar(500),
    OPERATEMAN nvarchar(500),
    OPERATEMANID int,
    OPERATETIME datetime
);

-- A project's progress records (ProjectProgress).
CREATE TABLE CIV_RENTELIN_PROJECT_PROGRESS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    PROGRESS nvarchar(500),
    OPERATETIME datetime,
    OPERATEMAN nvarchar(500),
    OPERATEMANID int,
    DESCRIPTION nvarchar(max)
);

-- The messages of a project's flows (ProjectMessageInfo).
CREATE TABLE CIV_RENTELIN_PROJECT_MESSAGE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    TYPE nvarchar(500),
    CONTENT nvarchar(max),
    SENDER nvarchar(500),
    SENDERID int,
    SENDERTIME datetime,
    RECEIVEMAN nvarchar(500),
    RECEIVEMANID int,
    RECEIVEPHONENUMBER nvarchar(500),
    FEEDBACK nvarchar(500),
    FEEDBACK_CODE nvarchar(500),
    ISSENDED nvarchar(500),
    REMARK nvarchar(max),
    CASENO nvarchar(500),
    URL nvarchar(max),
    MESSAGETYPE nvarchar(500)
);

-- 工程联系单 (ProjectContactList).
CREATE TABLE CIV_RENTELIN_PROJECT_CONTACT_LIST (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CASENO nvarchar(500),
    PROJECTID int,
    LAUNCHUNIT nvarchar(500),
    LAUNCHUNITID int,
    LAUNCHMAN nvarchar(500),
    LAUNCHMANID int,
    LAUNCHTIME datetime,
    CONTENT nvarchar(max),
    ATTACHMENT nvarchar(max),
    PLANSTARTTIME datetime,
    PLANENDTIME datetime,
    FINALPLANSTARTTIME datetime,
    FINALALPLANENDTIME datetime,
    MODIFYUNITID int,
    MODIFYUNIT nvarchar(500),
    MODIFYMAN nvarchar(500),
    MODIFYMANID int,
    MODIFYTIME datetime,
    ISINVALID int,
    ISSUPERVISORARRIVE nvarchar(500),
    SUPER_CONFIRM_PICS nvarchar(500),
    SUPER_AGREE nvarchar(500),
    MOBILE_SUPER_AGREE nvarchar(500),
    SUPER_OPINION nvarchar(500),
    BUILD_OPINION nvarchar(500),
    BUILD_AGREE nvarchar(500),
    BUILD_UNIT nvarchar(500),
    BUILD_UNITID int,
    BUILD_MAN nvarchar(500),
    BUILD_TIME datetime,
    BUILD_MANID int,
    VISA_TYPE nvarchar(500),
    POSITION_DESC nvarchar(500),
    POSITION nvarchar(500)
);

-- 工程量现场确认单, each of a contact request (ProjectQuantityConfirm).
CREATE TABLE CIV_RENTELIN_PROJECT_QUANTITY_CONFRIM (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CASENO nvarchar(500),
    PROJECTID int,
    LAUNCHUNIT nvarchar(500),
    LAUNCHUNITID int,
    LAUNCHMAN nvarchar(500),
    LAUNCHMANID int,
    LAUNCHTIME datetime,
    CONS_CONTENT nvarchar(max),
    SUPER_CONTENT nvarchar(max),
    SUPER_AGREE nvarchar(500),
    MOBILE_SUPER_AGREE nvarchar(500),
    BUILD_CONTENT nvarchar(max),
    BUILD_OPINION nvarchar(500),
    BUILD_UNIT nvarchar(500),
    BUILD_UNITID int,
    BUILD_MAN nvarchar(500),
    BUILD_TIME datetime,
    BUILD_MANID int,
    VISA_TYPE nvarchar(500),
    POSITION_DESC nvarchar(500),
    ATTACHMENT nvarchar(max),
    PLANSTARTTIME datetime,
    PLANENDTIME datetime,
    TYPE nvarchar(500),
    ISQUALIFIED nvarchar(500),
    OPINION nvarchar(500),
    ISINVALID int,
    LEADER_UNIT nvarchar(500),
    LEADER_UNITID int,
    LEADER_MAN nvarchar(500),
    LEADER_MANID int,
    LEADER_TIME datetime,
    SUPER_OPINION nvarchar(500),
    SUPER_MAN nvarchar(500),
    SUPER_UNIT nvarchar(500),
    SUPER_TIME datetime,
    CONTACT_CaseNO nvarchar(500),
    IS_VISA int,
    BUILD_IMAGE nvarchar(500),
    CONS_VISA_MONEY int,
    SUPER_VISA_MONEY int,
    BUILD_VISA_MONEY int,
    GROUP_LEADER_UNIT nvarchar(500),
    GROUP_LEADER_UNITID int,
    GROUP_LEADER_MAN nvarchar(500),
    GROUP_LEADER_MANID int,
    GROUP_LEADER_TIME datetime,
    GROUP_LEADER_OPINION nvarchar(500),
    GROUP_LEADER_CONTENT nvarchar(500)
);

-- 工程签证单 (ProjectVisaInfo).
CREATE TABLE CIV_RENTELIN_PROJECT_VISA (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CASENO nvarchar(500),
    PROJECTID int,
    LAUNCHUNIT nvarchar(500),
    LAUNCHUNITID int,
    LAUNCHMAN nvarchar(500),
    LAUNCHMANID int,
    LAUNCHTIME datetime,
    VISACONTENT nvarchar(max),
    SUPERVISOROPINION nvarchar(500),
    CONSTRUCTIONOPINION nvarchar(500),
    CUSTOMEROPINION nvarchar(500)
);

-- 接气 (ProjectReceiveGasTask).
CREATE TABLE CIV_RENTELIN_PROJECT_RECEIVE_GAS_TASK (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    USERNAME nvarchar(500),
    MOBILEPHONE nvarchar(500),
    UNIT nvarchar(500),
    LAUNCHUNIT nvarchar(500),
    LAUNCHUNITID int,
    LAUNCHMAN nvarchar(500),
    LAUNCHMANID int,
    LAUNCHTIME datetime,
    CASENO nvarchar(500),
    TASKTYPE nvarchar(500),
    TASKNAME nvarchar(500),
    POSITION nvarchar(500),
    TASKPROPERTY nvarchar(500),
    TASKCODE nvarchar(500),
    REPORT nvarchar(500),
    LAUNCH_REMARK nvarchar(500),
    PIPE_OPRATE_UNIT nvarchar(500),
    PIPE_OPRATE_UNITID int,
    PRODUCE_TECH_UNIT nvarchar(500),
    PRODUCE_TECH_UNITID int,
    BUILD_OPINION nvarchar(500),
    BUILD_MAN nvarchar(500),
    BUILD_MANID int,
    BUILD_DEPART nvarchar(500),
    BUILD_DEPARTID int,
    BUILD_REMARK nvarchar(500),
    BUILD_TIME datetime,
    PIPE_OPRATE_MAN nvarchar(500),
    PIPE_OPRATE_MANID int,
    PIPE_OPRATE_OPINION nvarchar(500),
    PIPE_OPRATE_REMARK nvarchar(500),
    PRODUCE_TECH_MAN nvarchar(500),
    PRODUCE_TECH_MANID int,
    PRODUCE_TECH_OPINION nvarchar(500),
    PRODUCE_TECH_REMARK nvarchar(500),
    SENTMAPTASK nvarchar(500),
    IS_NEED_BUILD nvarchar(500),
    RECEIVEGAS_POSITION_DES nvarchar(500),
    InfoDeptOpinion nvarchar(500),
    SUPER_OPINION nvarchar(500),
    SUPER_MAN nvarchar(500),
    SUPER_MANID int,
    SUPER_DEPART nvarchar(500),
    SUPER_DEPARTID int,
    SUPER_REMARK nvarchar(500),
    SUPER_TIME datetime,
    INFO_PLAN_UNIT nvarchar(500),
    INFO_PLAN_UNITID int,
    INFO_PLAN_MAN nvarchar(500),
    INFO_PLAN_MANID int,
    INFO_PLAN_REMARK nvarchar(500),
    RECEIVEGAS_TIME datetime,
    SUPER_SPOT_OPINION nvarchar(500)
);

-- 送气 (ProjectTransportGasTask).
CREATE TABLE CIV_RENTELIN_PROJECT_TRANSPORT_GAS_TASK (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    LAUNCHUNIT nvarchar(500),
    LAUNCHUNITID int,
    LAUNCHMAN nvarchar(500),
    LAUNCHMANID int,
    LAUNCHTIME datetime,
    CASENO nvarchar(500),
    TASKTYPE nvarchar(500),
    TASKNAME nvarchar(500),
    POSITION nvarchar(500),
    TASKPROPERTY nvarchar(500),
    TASKCODE nvarchar(500),
    CONSTRUCTIONSCHEME nvarchar(500),
    PROVIDETIME datetime,
    PROVIDEREPORTISQUALIFIED nvarchar(500),
    ISMEETPROVIDEREQUIREMENT nvarchar(500),
    STOPGASPLAN nvarchar(500),
    ISOLDPIPEDELETE nvarchar(500),
    OLDPIPEDIAGRAM nvarchar(500),
    PIPE_OPRATE_REMARK nvarchar(500),
    PIPE_OPERATE_CONFIRMMAN nvarchar(500),
    PIPE_OPERATE_CONFIRMMANID int,
    PIPE_OPERATE_CONFIRMTIME datetime,
    ISMEDIUMPRESSURE nvarchar(500),
    ISSTOPGASPLANISRIGHT nvarchar(500),
    AUDITOPINION nvarchar(500),
    ISMANTENANCEFINISH nvarchar(500),
    PIPE_OPRATE_FEEDBACK nvarchar(500),
    PIPE_OPRATE_UNIT nvarchar(500),
    PIPE_OPRATE_UNITID int,
    PIPE_OPRATE_MAN nvarchar(500),
    PIPE_OPRATE_MANID int,
    ISPIPECONNECT nvarchar(500),
    PIPE_CONNECT_MAN nvarchar(500),
    PIPE_CONNECT_MANID int,
    PIPE_CONNECT_TIME datetime,
    LAUNCH_REMARK nvarchar(500),
    PRODUCE_TECH_UNIT nvarchar(500),
    PRODUCE_TECH_UNITID int,
    PRODUCE_TECH_MAN nvarchar(500),
    PRODUCE_TECH_MANID int,
    PRODUCE_TECH_OPINION nvarchar(500),
    PRODUCE_TECH_REMARK nvarchar(500),
    PRODUCE_TECH_TIME datetime,
    LINE_OPRATE_UNIT nvarchar(500),
    LINE_OPRATE_UNITID int,
    LINE_OPRATE_MAN nvarchar(500),
    LINE_OPRATE_MANID int,
    LINE_OPRATE_OPINION nvarchar(500),
    LINE_OPRATE_REMARK nvarchar(500),
    SUPER_MANID int,
    SUPER_OPINION nvarchar(500),
    SUPER_REMARK nvarchar(500),
    BUILD_MANID int,
    BUILD_OPINION nvarchar(500),
    BUILD_REMARK nvarchar(500),
    SUPER_TIME datetime,
    BUILD_TIME datetime,
    PIPE_OPRATE_FEEDBACK_OPINION nvarchar(500),
    PIPE_OPRATE_FEEDBACK_TIME datetime,
    LINE_OPRATE_TIME datetime,
    ISGASCHANGED nvarchar(500),
    SENTMAPTASK nvarchar(500),
    GAS_START_TIME datetime,
    GAS_END_TIME datetime,
    sendGasPositionDescription nvarchar(500),
    INFO_PLAN_UNIT nvarchar(500),
    INFO_PLAN_UNITID int,
    INFO_PLAN_MAN nvarchar(500),
    INFO_PLAN_MANID int,
    INFO_PLAN_REMARK nvarchar(500),
    IS_CEHUI nvarchar(500)
);

-- 设计变更, the construction unit's (施工设计变更) and the customer's (客户设计变更) (ProjectDesignChange).
CREATE TABLE CIV_RENTELIN_PROJECT_CONSTRUCTION_DESIGNCHANGE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    LAUNCHUNIT nvarchar(500),
    LAUNCHMAN nvarchar(500),
    LAUNCHMANID int,
    LAUNCHTIME datetime,
    CASENO nvarchar(500),
    AMOUNTCONFIRM nvarchar(500),
    IMAGES nvarchar(max),
    ATTACHMENT nvarchar(max),
    MARKETDEVELOPMENT nvarchar(500),
    MARKETDEVELOPMENTID int,
    MARKETISQUALIFIED nvarchar(500),
    MARKETOPINION nvarchar(500),
    DESIGNUNIT nvarchar(500),
    DESIGNUNITID int,
    DESIGNQUALIFIED nvarchar(500),
    DESIGNOPINION nvarchar(500),
    EXIST int,
    NEXTUSERS nvarchar(max),
    FINALOPINION nvarchar(500),
    MARKETPRIVELIGE nvarchar(500),
    MARKETPRIVELIGEID nvarchar(500),
    DESIGNPRIVELIGE nvarchar(500),
    DESIGNPRIVELIGEID nvarchar(500),
    SUPERVISIONCONFIRM nvarchar(500),
    SUPERVISIONOPINION nvarchar(500),
    CONSMANAGEOPINION nvarchar(500),
    CONSMANAGESURE nvarchar(500),
    TASKTYPE nvarchar(500)
);

-- 测绘任务 (MapingTask: its Maping... fields the Mapping... columns; the unit and person the flow's steps write).
CREATE TABLE CIV_RENTELIN_PROJECT_MAPPING_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    STEPID int,
    PROJECTID int,
    LAUNCHUNIT nvarchar(500),
    LAUNCHUNITID int,
    LAUNCHMAN nvarchar(500),
    LAUNCHMANID int,
    LAUNCHTIME datetime,
    CASENO nvarchar(500),
    MAPPINGCODE nvarchar(500),
    MAPPINGTYPE nvarchar(500),
    MAPPINGLENGTH nvarchar(500),
    MAPPINGDEVICENUM nvarchar(500),
    PRESSLEVEL nvarchar(500),
    MAPPINGPOSITION nvarchar(500),
    MAPPINGSTATE nvarchar(500),
    ISINVALID int,
    ISDATAIMPORT nvarchar(500),
    IMPORTTIME datetime,
    PIPELENGTH nvarchar(500),
    PUBLISHSTATE nvarchar(500),
    WEATHER nvarchar(500),
    DESCRIPTION nvarchar(max),
    REMARK nvarchar(max),
    UNMAPREASON nvarchar(500),
    PRIVELIGEMAN nvarchar(max),
    VALVECOUNT nvarchar(500),
    PILESPROTECTIONCOUNT nvarchar(500),
    REGULATORCOUNT nvarchar(500),
    TESTPILESCOUNT nvarchar(500),
    MAPPINGTIME datetime,
    GEOMID int,
    MAPPHONE nvarchar(500),
    MAPPER nvarchar(500),
    ISDIG nvarchar(500),
    MAPPINGSTATE2 nvarchar(500),
    MAPCOMPANY nvarchar(500),
    MAPCOMPANYID int,
    MAPPERSON nvarchar(500),
    MAPPERSONID int,
    EXIST int
);

-- 竣工资料测绘审核 (FinishCheckMapingReview).
CREATE TABLE CIV_RENTELIN_PROJECT_MAPPING_REVIEW (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    TASKCODE nvarchar(500),
    LAUNCHUNIT nvarchar(500),
    LAUNCHUNITID int,
    LAUNCHMAN nvarchar(500),
    LAUNCHMANID int,
    LAUNCHTIME datetime,
    CASENO nvarchar(500),
    DRAWINGSENDMAN nvarchar(500),
    DRAWINGSENDPHONE nvarchar(500),
    PREAUDITMAN nvarchar(500),
    PRETRIALTIME datetime,
    TASKTYPE nvarchar(500),
    BELONGSTATION nvarchar(500),
    FIGURENO nvarchar(500),
    AUDITOPINION nvarchar(500),
    TASKSTATE nvarchar(500),
    REVIEWOPINION nvarchar(500),
    EXIST int,
    DISPATCHTIME datetime,
    RECEIVEMAN nvarchar(500),
    RECEIVEMANID int,
    VALVENUM int,
    REGULATORNUM int,
    ISDIGPROJECT nvarchar(500),
    REMARK nvarchar(max)
);

-- The users put in the blacklist (BlackListOper), left out of the dispatches.
CREATE TABLE CIV_RENTELIN_PROJECT_BLACKLIST (
    ID int IDENTITY(1,1) PRIMARY KEY,
    USERID int,
    DEFRIENDREASON nvarchar(500),
    DEFRIENDTIME datetime,
    EXIST int
);

-- The events and logs reported on projects (EventReportCheckModel) and their audit.
CREATE TABLE CIV_GD_RENTELIN_PROJECT_EVENTANDLOG (
    ID int IDENTITY(1,1) PRIMARY KEY,
    EVENTSOURCE nvarchar(500),
    EVENTSTATE nvarchar(500),
    EVENTTYPE nvarchar(500),
    EVENTCLASS nvarchar(500),
    DISTRICTNAME nvarchar(500),
    ADDRESS nvarchar(500),
    DESCRIPTION nvarchar(max),
    IMAGES nvarchar(max),
    AUDIOS nvarchar(500),
    REPORTERID int,
    REPORTERNAME nvarchar(500),
    REPORTERGROUP nvarchar(500),
    REPORTTIME datetime,
    POSITION nvarchar(500),
    REASON nvarchar(500),
    USERCODE nvarchar(500),
    USERNAME nvarchar(500),
    USERTEL nvarchar(500),
    CHECKEDDEPT nvarchar(500),
    EXIST int,
    EVENTCODE nvarchar(500),
    MONEY nvarchar(500),
    PROJECTID int,
    ISINSITE nvarchar(500),
    DOCURL nvarchar(500),
    AUDITLOG nvarchar(max),
    ISSURE int,
    AUDITMANID int,
    AUDITTIME datetime
);

-- 竣工验收综验 (ProjectAcceptance).
CREATE TABLE CIV_RENTELIN_PROJECT_ACCEPTANCE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    TASKID int,
    CASENO nvarchar(500),
    LAUNCHUNIT nvarchar(500),
    LAUNCHUNITID int,
    LAUNCHMAN nvarchar(500),
    LAUNCHMANID int,
    LAUNCHTIME datetime,
    COMPREHENSIVETIME datetime,
    ROUTEDESCRIPTION nvarchar(500),
    ISPART nvarchar(500),
    PARTADDRDES nvarchar(500),
    PARTROUTEDESCRIPTION nvarchar(500),
    ACCEPTANCEDESC nvarchar(500),
    ACCEPTREPORT_DESC nvarchar(500),
    ACCEPTREPORT_FILE nvarchar(500),
    PICI nvarchar(500),
    ISEXIST int
);

-- An acceptance's report of a project (ProjectAcceptanceDetail).
CREATE TABLE CIV_RENTELIN_PROJECT_ACCEPTANCE_DETAIL (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    CASENO nvarchar(500),
    TASKID int,
    ISQUALIFIED nvarchar(500),
    ISPART nvarchar(500),
    ACCEPTREPORT_DESC nvarchar(500),
    ACCEPTREPORT_FILE nvarchar(500)
);

-- The participants' feedbacks of an acceptance (ProjectAcceptanceFeedback).
CREATE TABLE CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    CASENO nvarchar(500),
    PARTICIPATINGUNIT nvarchar(500),
    PARTICIPATINGUNITID int,
    PARTICIPATINGMAN nvarchar(500),
    PARTICIPATINGMANID int,
    FEEDBACK_TIME datetime,
    PARTICIPATINGOPINION nvarchar(500),
    ACCEPTANCEDESC nvarchar(500),
    ISEXIST int,
    ACCEPTANCE_ITEM nvarchar(500),
    SUPERMAN nvarchar(500),
    SUPERMANID int,
    SUPERMAN_FEEDBACK nvarchar(500),
    SUPERMAN_PIC nvarchar(500),
    SUPERMAN_POSITION nvarchar(500),
    SUPERMAN_OPINION nvarchar(500),
    PICI nvarchar(500),
    SUPERMAN_FEEDBACK_TIME datetime,
    ISFEEDBACKINFIELD int
);

-- The units taking part in an acceptance.
CREATE TABLE CIV_RENTELIN_PROJECT_ACCEPTANCE_UNIT_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    TASKID int,
    PARTICIPATINGUNIT nvarchar(500),
    PARTICIPATINGUNITID int,
    PARTICIPATINGMAN nvarchar(500),
    PARTICIPATINGMANID int
);

-- 竣工验收预验 (ProjectPreacceptance).
CREATE TABLE CIV_RENTELIN_PROJECT_PREACCEPTANCE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    CASENO nvarchar(500),
    LAUNCHUNIT nvarchar(500),
    LAUNCHUNITID int,
    LAUNCHMAN nvarchar(500),
    LAUNCHMANID int,
    LAUNCHTIME datetime,
    DESCRIPTION nvarchar(max),
    PARTDESCRIPTION nvarchar(500),
    POSITION_DESCRIPTION nvarchar(500),
    PREACCEPTANCE_TIME datetime,
    ISPART nvarchar(500),
    PARTADDRDES nvarchar(500)
);

-- A pre-acceptance's records (ProjectPreacceptanceRecord).
CREATE TABLE CIV_RENTELIN_PROJECT_PREACCEPTANCE_RECORD (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    CASENO nvarchar(500),
    LAUNCHUNIT nvarchar(500),
    LAUNCHMAN nvarchar(500),
    LAUNCHMANID int,
    LAUNCHTIME datetime,
    PREACCEPTANCE_TIME datetime,
    PREACCEPTANCE_CONTENT nvarchar(500),
    PREACCEPTANCE_DESCRIPTION nvarchar(500),
    PREACCEPTANCE_PICS nvarchar(500),
    PREACCEPTANCE_MAN nvarchar(500),
    PREACCEPTANCE_MANID int,
    PREACCEPTANCE_FILL_TIME datetime,
    ISQUALIFIED nvarchar(500),
    ISSUPERVISIONINFIELD nvarchar(500),
    ISNOTQUALIFIED_REASON nvarchar(500),
    ISPART nvarchar(500)
);

-- 施工报验 (ConstructInspectInfo).
CREATE TABLE CIV_RENTELIN_PROJECT_INSPECTION_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    LAUNCHUNIT nvarchar(500),
    LAUNCHUNITID int,
    LAUNCHMAN nvarchar(500),
    LAUNCHMANID int,
    LAUNCHTIME datetime,
    CASENO nvarchar(500),
    LAUNCHSOURCE nvarchar(500),
    PROCESS nvarchar(500),
    INSPECTLEVEL nvarchar(500),
    CONTENTINFO nvarchar(max),
    PLANACCEPTANCETIME datetime,
    REALACCEPTANCETIME datetime,
    ATTACHMENT nvarchar(max),
    ISSUPERVISORARRIVE nvarchar(500),
    ISWORKARRIVE nvarchar(500),
    ISLEADERARRIVE nvarchar(500),
    ISQUALIFIED nvarchar(500),
    ADDRESS nvarchar(500),
    EXIST int
);

-- 无损探伤 (NDTInfo).
CREATE TABLE CIV_RENTELIN_PROJECT_NDT_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    CONSTRUCTID int,
    LAUNCHUNIT nvarchar(500),
    LAUNCHUNITID int,
    LAUNCHMAN nvarchar(500),
    LAUNCHMANID int,
    LAUNCHTIME datetime,
    CASENO nvarchar(500),
    DESIGNDRAWING nvarchar(500),
    ISSUPERVISORARRIVE nvarchar(500),
    HGNAME nvarchar(500),
    PROCESS nvarchar(500),
    USERID int,
    EXIST int
);

-- A testing's welds (NDTWeldInfo).
CREATE TABLE CIV_RENTELIN_PROJECT_NDT_DETAIL (
    ID int IDENTITY(1,1) PRIMARY KEY,
    NDTID int,
    PROJECTID int,
    EASCODE nvarchar(500),
    CASENO nvarchar(500),
    NUMBER nvarchar(500),
    DIAMETER nvarchar(500),
    CODE nvarchar(500),
    ISSTANDARD nvarchar(500),
    ADDINDEX nvarchar(500),
    COMPANYTYPE nvarchar(500),
    FEEDBACKMANID int,
    FEEDBACKTIME datetime
);

-- A weld's test records.
CREATE TABLE CIV_RENTELIN_PROJECT_NDT_RECORD (
    ID int IDENTITY(1,1) PRIMARY KEY,
    WELDID int,
    TESTMAN nvarchar(500),
    TESTMANID int,
    TESTTIME datetime,
    TESTTYPE nvarchar(500),
    TESTBATCH nvarchar(500),
    ISQUALIFIED nvarchar(500),
    PLATENUM nvarchar(500),
    IMAGE nvarchar(max),
    UNQUALIFIEDREASON nvarchar(500),
    SUPERVISOR nvarchar(500),
    SUPERVISETIME datetime,
    SUPERVISEIMAGE nvarchar(max)
);

-- The feedbacks of old pipes deleted (OldPipeDelFeedbackModel).
CREATE TABLE CIV_RENTELIN_PROJECT_OLDPIPEDEL_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    LAUNCHTIME datetime,
    MAPPINGREVIEWID int,
    TRANGASTASKID int,
    ISCOMPLETED nvarchar(500),
    DESCRIPTION nvarchar(max),
    FEEDBACKMAN nvarchar(500),
    FEEDBACKMANID int,
    FEEDBACKTIME datetime,
    FEEDBACKMANUNIT nvarchar(500),
    FEEDBACKMANUNITID int,
    ISSURE int,
    FEEDBACKTYPE nvarchar(500)
);

-- A project's supervision costs (SupCostOper).
CREATE TABLE CIV_RENTELIN_PROJECT_SUPCOST (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int,
    USERID int,
    DEPTID int,
    JLFEE nvarchar(500),
    TSFEE nvarchar(500),
    XSYJFEE nvarchar(500),
    QFFJCFEE nvarchar(500),
    OTHERFEE nvarchar(500),
    REMARK nvarchar(max),
    TYPEINTIME datetime
);

-- 部落通讯's meetings (MeetingManage).
CREATE TABLE CIV_RENTELIN_PROJECT_MEETING_MANAGE (
    MEETINGID int IDENTITY(1,1) PRIMARY KEY,
    SENDTIME datetime,
    MEETINGTIME datetime,
    MEETINGPLACE nvarchar(500),
    MEETINGTITLE nvarchar(500),
    SENDER nvarchar(500),
    SENDERID int,
    ACCEPTER nvarchar(500),
    ACCEPTERID int,
    ACCEPTDEPARTMENT nvarchar(500),
    DETAILS nvarchar(max),
    GUID nvarchar(100)
);

-- 部落通讯's special reports (SpecialReport).
CREATE TABLE CIV_RENTELIN_PROJECT_SPECIAL_REPORT (
    REPORTID int IDENTITY(1,1) PRIMARY KEY,
    SENDTIME datetime,
    REPORTTITLE nvarchar(500),
    SENDER nvarchar(500),
    SENDERID int,
    ACCEPTER nvarchar(500),
    ACCEPTERID int,
    ACCEPTDEPARTMENT nvarchar(500),
    DETAILS nvarchar(max),
    GUID nvarchar(100)
);

-- The middle table of the EAS projects given by party A (手动更新中间表(M_EASGONGCHENG)), by ProjectApproval's fields.
CREATE TABLE M_EASGONGCHENG (
    ID int IDENTITY(1,1) PRIMARY KEY,
    EasCode nvarchar(500),
    ProjectName nvarchar(500),
    ProjectPlace nvarchar(500),
    NOEASREASON nvarchar(500),
    ProjectNO nvarchar(500),
    UseGasType nvarchar(500),
    CitizenNum nvarchar(500),
    BuildingNum nvarchar(500),
    PipeSize nvarchar(500),
    PipeLength nvarchar(500),
    Flow nvarchar(500),
    FlowMeterNum nvarchar(500),
    MiddleRoad nvarchar(500),
    ApprovalMan nvarchar(500),
    ApprovalManID int,
    ApprovalTime datetime,
    ApprovalDepart nvarchar(500),
    PlanFinishTime datetime,
    CustomerName nvarchar(500),
    OfficePhone nvarchar(500),
    MobilePhone nvarchar(500),
    ProjectIntroduce nvarchar(max),
    Remark nvarchar(max),
    ProjectType nvarchar(500),
    UseGasEquipment nvarchar(500),
    CustomerContactMan nvarchar(500),
    WorkAmount nvarchar(500),
    RoadLength nvarchar(500)
);

-- The EAS system's completion settlements (its view, as CaseManageOper reads it).
CREATE TABLE V_EAS_WGJSD (
    EAS项目代码 nvarchar(500),
    付款创建时间 datetime,
    付款项目 nvarchar(500),
    单据编号 nvarchar(500),
    备注 nvarchar(500),
    客户名称 nvarchar(500),
    工作量 nvarchar(500),
    施工单位 nvarchar(500),
    用气性质 nvarchar(500),
    用气设备 nvarchar(500),
    项目创建时间 datetime,
    项目名称 nvarchar(500),
    项目地址 nvarchar(500),
    预算扣减金额 nvarchar(500)
);

-- The EAS system's material issues (its view, as CaseManageOper reads it).
CREATE TABLE V_EAS_OtherIssue (
    EAS项目代码 nvarchar(500),
    单据创建时间 datetime,
    单据编号 nvarchar(500),
    批次 nvarchar(500),
    数量 nvarchar(500),
    物料名称 nvarchar(500),
    物料编码 nvarchar(500),
    规格型号 nvarchar(500),
    计量单位 nvarchar(500),
    项目名称 nvarchar(500),
    项目附加说明 nvarchar(500),
    领用部门 nvarchar(500)
);

-- The EAS system's materials taken by the project (its view, as CaseManageOper reads it).
CREATE TABLE V_EAS_Material (
    EAS项目代码 nvarchar(500),
    单据创建时间 datetime,
    单据编号 nvarchar(500),
    批次 nvarchar(500),
    数量 nvarchar(500),
    物料名称 nvarchar(500),
    物料编码 nvarchar(500),
    规格型号 nvarchar(500),
    计量单位 nvarchar(500),
    项目名称 nvarchar(500),
    项目附加说明 nvarchar(500),
    领用部门 nvarchar(500)
);

-- The EAS projects' material requisitions kept here (M_EAS_Material: asked, taken, left and returned).
CREATE TABLE M_EAS_Material (
    EAS项目代码 nvarchar(500),
    单据编号 nvarchar(500),
    单据创建时间 datetime,
    单据类型 nvarchar(500),
    物料名称 nvarchar(500),
    物料编码 nvarchar(500),
    计量单位 nvarchar(500),
    规格型号 nvarchar(500),
    申请数量 nvarchar(500),
    实领数量 nvarchar(500),
    剩余数量 nvarchar(500),
    退回数量 nvarchar(500)
);
