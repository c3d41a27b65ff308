-- 316 VelroMex: the mobile live video records (LiveREST) and the chat room's messages and users' offline times (ThreePartREST's WebSocket jobs).
CREATE TABLE LIVE_RECORD (
    ID int IDENTITY(1,1) PRIMARY KEY,
    用户ID int,
    直播流 nvarchar(100),
    位置 nvarchar(100),
    预览图 nvarchar(500),
    直播状态 int,
    开播时间 nvarchar(30),
    结束时间 nvarchar(30),
    JID nvarchar(100)
);

CREATE TABLE CIV_CHAT_MSG (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MSG nvarchar(max),
    SENDER nvarchar(100),
    RECEIVER nvarchar(100),
    SENDTIME datetime
);

CREATE TABLE CIV_CHAT_USEROFFLINE (
    USERNAME nvarchar(100) PRIMARY KEY,
    OFFLINETIME datetime
);

-- The burst analysis's display fields (MobileBusinessREST's and 060's GetBurstDisplayFields).
CREATE TABLE BURST_ANALYZE_DISPLAY_CONFIG (
    ID int IDENTITY(1,1) PRIMARY KEY,
    BurstType nvarchar(50),
    FeatureMetaTypeName nvarchar(100),
    LayerName nvarchar(100),
    DisplayFields nvarchar(1000),
    MobileDisplayFields nvarchar(1000)
);

-- CallCenterREST: the mobile feedback on the hotline's work orders (read, taken, arrived, handled), which its jobs write and read.
CREATE TABLE CallCenter_Feedback (
    ID int IDENTITY(1,1) PRIMARY KEY,
    TaskID nvarchar(50),
    Description nvarchar(500),
    Picture nvarchar(1000),
    NodeType int,
    Reporter nvarchar(50),
    ReporterID int,
    ReportTime datetime,
    Position nvarchar(100),
    PreengageTime nvarchar(30)
);

-- SXThirdPartMaterialREST: the materials of the materials system's slips bound to a work order (工单编号), a row for each
-- material of a slip; unbound ones have 是否删除 1.
CREATE TABLE 维修材料NC (
    ID int IDENTITY(1,1) PRIMARY KEY,
    VBILLCODE nvarchar(50),
    CREATOR nvarchar(50),
    CREATORNAME nvarchar(100),
    BILLMAKER nvarchar(50),
    BILLMAKERNAME nvarchar(100),
    DBILLDATE nvarchar(30),
    CREATIONTIME nvarchar(30),
    MODIFIER nvarchar(50),
    MODIFIERNAME nvarchar(100),
    APPROVER nvarchar(50),
    APPROVERNAME nvarchar(100),
    CWAREHOUSEID nvarchar(50),
    CWAREHOUSENAME nvarchar(100),
    MODIFIEDTIME nvarchar(30),
    TAUDITTIME nvarchar(30),
    CTRANTYPEID nvarchar(50),
    CTRANTYPENAME nvarchar(100),
    CDPTID nvarchar(50),
    CDPTNAME nvarchar(100),
    CBIZID nvarchar(50),
    CBIZNAME nvarchar(100),
    CWHSMANAGERID nvarchar(50),
    CWHSMANAGERNAME nvarchar(100),
    PK_ORG nvarchar(50),
    PK_ORGCODE nvarchar(50),
    PK_ORGNAME nvarchar(100),
    CGENERALHID nvarchar(50),
    CROWNO nvarchar(20),
    DBIZDATE nvarchar(30),
    CMATERIALOID nvarchar(50),
    MATERIALCODE nvarchar(50),
    MATERIALNAME nvarchar(200),
    MATERIALSPEC nvarchar(200),
    MATERIALTYPE nvarchar(100),
    CASTUNITID nvarchar(50),
    CASTUNITNAME nvarchar(50),
    CPROJECTID nvarchar(50),
    CPROJECTNAME nvarchar(200),
    NSHOULDASSISTNUM nvarchar(20),
    NASSISTNUM nvarchar(20),
    NCOSTPRICE nvarchar(20),
    NCOSTMNY nvarchar(20),
    VSERIALCODE nvarchar(100),
    VNOTEBODY nvarchar(500),
    VBDEF10 nvarchar(100),
    VBDEF8 nvarchar(100),
    VBDEF8NAME nvarchar(100),
    VBDEF11 nvarchar(100),
    工单编号 nvarchar(50),
    是否删除 int
);

-- SXConstructionPatrol: the construction projects near the pipes (工程台账表), the users' followed projects (FOCUS_PROJECT)
-- and the daily patrol records of a project (日常巡检记录表, by 工程ID).
CREATE TABLE 工程台账表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工程编码 nvarchar(50),
    工程名称 nvarchar(200),
    工程类型 nvarchar(50),
    管理组织 nvarchar(100),
    建设单位 nvarchar(100),
    工程地址 nvarchar(200),
    所属站点 nvarchar(100),
    坐标 nvarchar(max),
    劳务责任人 nvarchar(50),
    施工员 nvarchar(50),
    项目部 nvarchar(100),
    工程状态 nvarchar(50)
);

CREATE TABLE FOCUS_PROJECT (
    id int IDENTITY(1,1) PRIMARY KEY,
    user_id nvarchar(50),
    project_id nvarchar(50)
);

CREATE TABLE 日常巡检记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工程ID int,
    巡检时间 datetime,
    巡检人 nvarchar(50),
    现场描述 nvarchar(1000)
);
