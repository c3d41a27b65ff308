-- 315 SyraTix, the mobile base service (SyraTix.Code.Common/BaseREST.svc): patrol men and their
-- devices, sign-in log and daily statistics, GPS track history and last position, single login,
-- patrol events and their files, short messages, the mobile map schemes (which the OMS fills).
-- FLOW_USERS is the services' shared table (048_CityServerLawer.sql, 195_MelveTec.sql).
ALTER TABLE [FLOW_USERS] ADD [USERIMGE] NVARCHAR(200) NULL;

CREATE TABLE PATROLMAN (
    USERID int,
    STATE int,
    PHONE_ID int,
    -- 062's OMS: 0 once the user is deleted.
    EXIST int DEFAULT 1,
    -- 136's construction staff: the row's ID, the unit's code (FLOW_GROUPS.编码) and the staff's kind (施工方, 监理方, 水司项目经理...).
    PATROLMANID int IDENTITY(1,1) PRIMARY KEY,
    CODING nvarchar(50),
    TYPE nvarchar(50)
);

CREATE TABLE PATROL_PHONE (
    -- 062's OMS adds phones by their number alone.
    PHONE_ID int IDENTITY(1,1) PRIMARY KEY,
    PHONE_NUMBER nvarchar(50)
);

CREATE TABLE PATROLMANLOG (
    USERID int,
    LOGTIME datetime,
    LOGTYPE nvarchar(20)
);

CREATE TABLE PATROLSTATISTICS (
    -- 260's online time recount updates a row by its key.
    ID int IDENTITY(1,1) PRIMARY KEY,
    用户编号 int,
    -- A date (315's CONVERT(DATE,GETDATE()), 181's day bounds '<date> 00:00:00', the Oracle form's to_date).
    在线日期 date,
    前一时间 nvarchar(30),
    前一坐标 nvarchar(100),
    登录时间 datetime,
    登出时间 datetime,
    在线时长 bigint,
    有效时长 bigint,
    在线里程 bigint,
    有效里程 bigint
);

CREATE TABLE WORKTIMESET (
    -- 260's working hours answer each period with its key.
    TIMEID int IDENTITY(1,1) PRIMARY KEY,
    TIMESTART nvarchar(10),
    TIMEEND nvarchar(10),
    REMARK nvarchar(50)
);

CREATE TABLE PATROLHISTORY (
    PATROLERID int,
    PATROLTIME datetime,
    TRACESTR ntext,
    TRACEDISTANCE float,
    LASTX float,
    LASTY float,
    ERRORTYPE int,
    ISOVER int
);

CREATE TABLE PATROLPOSITON (
    PATROLERID int,
    PATROLTIME datetime,
    PATROLPOSITION nvarchar(100)
);

CREATE TABLE CIV_MOBILE_SINGLE_LOGIN (
    LoginUserName varchar(256),
    BindSerialNum varchar(256),
    SocketOfflineTime datetime,
    UserID int,
    id int IDENTITY(1,1),
    LastGetNotificationTime datetime,
    isOnline int DEFAULT 0,
    offLineType int DEFAULT 0
);

CREATE TABLE CIV_运维_移动设备 (
    -- 062's OMS devices (M_): the device's ID and its network, as DbOper.MobileCreateEquipmentTable makes them.
    ID int IDENTITY(1,1),
    网络 nvarchar(50),
    用户ID nvarchar(200),
    序列号 nvarchar(100),
    号码 nvarchar(50),
    品牌 nvarchar(100),
    型号 nvarchar(100),
    创建时间 datetime,
    修改时间 datetime,
    禁用设备 int
);

CREATE TABLE EVENTTYPE (
    EVENT_TYPEID int,
    EVENT_TYPE nvarchar(100),
    EVENT_SOURCE nvarchar(50)
);

CREATE TABLE EVENTINFO (
    EVENT_ID int IDENTITY(1,1) PRIMARY KEY,
    EVENT_SOURCE nvarchar(50),
    EVENT_SID nvarchar(50),
    REPORT_Time datetime,
    HANDLEVEL nvarchar(50),
    EVENT_TYPEID nvarchar(50),
    EVENTDESC nvarchar(500),
    EVENTADDR nvarchar(200),
    TEL nvarchar(50),
    REPORTERID nvarchar(50),
    REPORTER nvarchar(50),
    CASENO nvarchar(50),
    PATROLPOSITION nvarchar(100),
    -- 001's patrol manager: the pictures' names (their archive, the table of the device and the former patrol system's columns are 322's).
    PICS nvarchar(2000)
);

CREATE TABLE PATROL_EVENTINFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    FIRSTPICS image,
    PIPEID0 nvarchar(4000),
    TABLENAME nvarchar(4000),
    EVENT_TYPEID int,
    EVENT_DESC nvarchar(500),
    -- 259's reported events read their pictures by case.
    CASENO nvarchar(50)
);

CREATE TABLE CIV_XJ_FILEINFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    FK int,
    FILENAME nvarchar(200),
    FILETYPE int,
    FILESRC nvarchar(50),
    REMARK nvarchar(200),
    EXIST int
);

CREATE TABLE PATROLSHORTMESSAGE (
    MSG_ID int IDENTITY(1,1) PRIMARY KEY,
    MSG_TIME datetime,
    PATROLERID int,
    MSG_DETAIL nvarchar(2000),
    ISGET int,
    SENDERID int,
    SESSION_ID int
);

CREATE TABLE CIV_MAP_MOBILE (
    ID int IDENTITY(1,1) NOT NULL,
    Name varchar(100) NOT NULL,
    MapConfig varchar(max) NOT NULL,
    ClientType varchar(20) NOT NULL,
    TransParamConfig varchar(1500) NULL
);
