-- 319's patrol service (260's NewPatrol plug-in): the patrol plans (PATROL_PLANTBL) with their types, cycles,
-- areas, routes and equipment, the plans handed out (PATROL_PLANFLOW) and their tasks (PATROL_TASKUNIT) with
-- their feedback (PATROL_FBRESULTS, the items of a plan type in PATROL_FBBASEINFO), the patrollers' GPS points
-- (CIV_TRACE_HISTORY, which the plug-in would make itself), mileage and leave. The patrollers, phones, events,
-- positions, traces and online statistics are 315's (315_SyraTix.sql); the users and departments 048's.
CREATE TABLE PATROL_PLANTYPE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PID int NULL,
    PLANTYPE nvarchar(100) NULL,
    LAYERFILTER nvarchar(2000) NULL,
    EXIST int NULL
);
CREATE TABLE PATROL_PLANCYCLE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PLANCYCLE nvarchar(100) NULL,
    TIMELEN int NULL,
    TIMEUNIT nvarchar(20) NULL,
    -- 001's patrol manager and 160's plans.
    TIMES int,
    ISEXIST int DEFAULT 1
);
CREATE TABLE PATROL_PLANAREA (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AREANAME nvarchar(200) NULL,
    AREARANGE nvarchar(max) NULL,
    AREATYPE int NULL,
    PATROLMANID nvarchar(2000) NULL,
    PARENTID nvarchar(50) NULL,
    FILLCOLOR nvarchar(50) NULL,
    FILLALPHA nvarchar(50) NULL,
    ISEXIT int NULL,
    -- 001's patrol manager and 160's plans.
    AREAPOLYGON nvarchar(max)
);
CREATE TABLE PATROL_PLANPATH (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PATHNAME nvarchar(200) NULL,
    PATHRANGE nvarchar(max) NULL,
    PATHPOLY nvarchar(max) NULL
);
CREATE TABLE PATROL_EQUIPS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    EQUIP_TYPE nvarchar(2000) NULL,
    EQUIP_ENTITIES nvarchar(max) NULL,
    EQUIPAREA nvarchar(50) NULL,
    EQUIP_POS nvarchar(max) NULL
);
CREATE TABLE PATROL_PLANTBL (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PLANNAME nvarchar(200) NULL,
    PLANTYPEID int NULL,
    AREAID int NULL,
    PATHID int NULL,
    EQUIP_ENTITYIDS int NULL,
    PIPE_ENTITYIDS int NULL,
    ISFEEDBACK nvarchar(10) NULL,
    PLAN_MAKER nvarchar(50) NULL,
    PLAN_CREATETIME datetime NULL,
    PLANCYCLEID int NULL,
    ISOPEN nvarchar(10) NULL,
    ISTEMP int NULL,
    ISEXIT int NULL,
    -- after the others: a plan's edit copies it by position (INSERT ... SELECT without a column list)
    PLAN_MAKERID int NULL
);
CREATE TABLE PATROL_PLANFLOW (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PLAN_ID int NULL,
    CASENO nvarchar(50) NULL,
    PLAN_STARTTIME datetime NULL,
    PLAN_ENDTIME datetime NULL,
    USERID int NULL,
    PATROLMANNAME nvarchar(50) NULL,
    PATROL_AGENCY nvarchar(100) NULL,
    ASSIGN_TIME datetime NULL,
    ASSIGNER nvarchar(50) NULL,
    ISFEEDBACKED int NULL
);
CREATE TABLE PATROL_TASKUNIT (
    TASK_ID int IDENTITY(1,1) PRIMARY KEY,
    PLANFLOWID int NULL,
    USERID int NULL,
    TASKSTART datetime NULL,
    TASKEND datetime NULL,
    ISARRIVE nvarchar(max) NULL,
    ISFEEDBACK nvarchar(max) NULL,
    -- 001's patrol manager and 160's plans.
    TASKSTATE int DEFAULT 0,
    ARRIVENUM int DEFAULT 0,
    POINTNUM int DEFAULT 0,
    FEEDBACKNUM int DEFAULT 0,
    FEEDBACKSUM int DEFAULT 0
);
CREATE TABLE PATROL_FBRESULTS (
    -- The key by the name 062's case manager upgrade (Transfrom) and 178's feedback pictures read (260 names none).
    FB_RESULTID int IDENTITY(1,1) PRIMARY KEY,
    TASKID int NULL,
    FB_TIME datetime NULL,
    FB_DESC nvarchar(100) NULL,
    FB_VALUE nvarchar(2000) NULL,
    FB_IMAGE image NULL
);
CREATE TABLE PATROL_FBBASEINFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PLANTYPEID int NULL,
    FB_DESC nvarchar(100) NULL,
    FB_TYPE nvarchar(20) NULL,
    -- 001's patrol manager and 160's plans.
    FB_GROUP nvarchar(100),
    EVENT_DESC nvarchar(200),
    ISTRIGGER int,
    TRIG_CONDITION nvarchar(200)
);
CREATE TABLE CIV_TRACE_HISTORY (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID int NULL,
    ReportTime datetime NULL,
    X float NULL,
    Y float NULL,
    Longitude float NULL,
    Latitude float NULL,
    Provider varchar(50) NULL,
    Accuracy float NULL,
    Speed float NULL,
    CPU varchar(50) NULL,
    Memory varchar(50) NULL,
    Battery varchar(50) NULL
);
CREATE TABLE PATROLMIL (
    PATROLERID int NULL,
    PATROLTIME datetime NULL,
    REALDISTANCE float NULL,
    TIMELEN float NULL
);
CREATE TABLE USERSTATETYPE (
    TYPEID int NULL,
    TYPENAME nvarchar(50) NULL,
    -- 001's patrol manager and 160's plans.
    TYPEORDER int
);
CREATE TABLE USERLEAVELOG (
    ID int IDENTITY(1,1) PRIMARY KEY,
    USERID int NULL,
    LEAVETYPEID int NULL,
    DATESTART datetime NULL,
    DATEEND datetime NULL,
    -- 001's patrol manager and 160's plans.
    REMARK nvarchar(500)
);
ALTER TABLE [PATROL_PHONE] ADD [PHONE_FACTORY] NVARCHAR(50) NULL;
ALTER TABLE [PATROL_PHONE] ADD [PHONE_MODEL] NVARCHAR(50) NULL;
ALTER TABLE [PATROL_PHONE] ADD [REMARK] NVARCHAR(200) NULL;
