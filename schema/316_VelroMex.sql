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
