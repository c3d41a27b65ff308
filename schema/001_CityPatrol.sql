-- 001 CityPatrol (the patrol manager's pages and handlers) with 160 RalveNia.PatrolPlan (its plans) and the data classes
-- written for them (lib/MapgisCity.*): the patrol plans, their kinds, cycles and areas, the plans handed to the patrol
-- men (a case of the plan flow each) and their tasks, the feedback asked for and given, the events reported and their
-- kinds, the patrol men's leaves, states and working hours, the holidays, the drawing of the flows.
CREATE TABLE PATROL_PLANTYPE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PID int,
    PLANTYPE nvarchar(100),
    EXIST int DEFAULT 1
);

CREATE TABLE PATROL_PLANCYCLE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PLANCYCLE nvarchar(100),
    TIMELEN int,
    TIMEUNIT nvarchar(20),
    TIMES int,
    ISEXIST int DEFAULT 1
);

-- AREATYPE 1 a street, 0 an area drawn by hand.
CREATE TABLE PATROL_PLANAREA (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AREANAME nvarchar(100),
    AREATYPE int,
    AREAPOLYGON nvarchar(max)
);

CREATE TABLE PATROL_EQUIPS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    EQUIP_TYPE nvarchar(200),
    EQUIP_ENTITIES nvarchar(2000),
    EquipAREA nvarchar(50),
    EQUIP_POS nvarchar(2000)
);

CREATE TABLE PATROL_PLANTBL (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PLANNAME nvarchar(200),
    PLANTYPEID int,
    AREAID int,
    PATHID nvarchar(200),
    EQUIP_ENTITYIDS nvarchar(2000),
    PIPEENTITYID nvarchar(2000),
    ISFEEDBACK int DEFAULT 0,
    PLAN_MAKER nvarchar(50),
    PLAN_MAKERID int,
    PLAN_CREATETIME datetime,
    PLANCYCLEID int,
    ISOPEN int DEFAULT 1,
    ISTEMP int DEFAULT 0,
    ISEXIT int DEFAULT 1,
    PLANLB nvarchar(50),
    PRESSURE nvarchar(50),
    BEGINDATE datetime,
    WEEKDAY int,
    WEEKINDEX int,
    ADVICE nvarchar(500)
);

-- A plan handed to a patrol man: its case of the plan flow.
CREATE TABLE PATROL_PLANFLOW (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Plan_ID int,
    CASENO nvarchar(50),
    USERID int,
    PATROLMANNAME nvarchar(50),
    PATROL_AGENCY nvarchar(100),
    ASSIGN_TIME datetime,
    ASSIGNER nvarchar(50),
    PLAN_STARTTIME datetime,
    PLAN_ENDTIME datetime,
    ISFEEDBACKED int DEFAULT 0,
    CYCLEID int,
    WEEKEND int
);

CREATE TABLE PATROL_AGENCY (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AGENCYNAME nvarchar(100),
    USERID int
);

-- The tasks of a plan handed on (one a period of its cycle): the points arrived at and the feedback given.
CREATE TABLE PATROL_TASKUNIT (
    TASK_ID int IDENTITY(1,1) PRIMARY KEY,
    PLANFLOWID int,
    USERID int,
    TASKSTART datetime,
    TASKEND datetime,
    TASKSTATE int DEFAULT 0,
    ARRIVENUM int DEFAULT 0,
    POINTNUM int DEFAULT 0,
    FEEDBACKNUM int DEFAULT 0,
    FEEDBACKSUM int DEFAULT 0
);

-- The feedback items a plan kind asks for (FB_TYPE text, multi, image...), and the values given (a record of items each).
CREATE TABLE PATROL_FBBASEINFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PLANTYPEID int,
    FB_GROUP nvarchar(100),
    FB_TYPE nvarchar(50),
    FB_DESC nvarchar(100),
    EVENT_DESC nvarchar(200),
    ISTRIGGER int,
    TRIG_CONDITION nvarchar(200)
);

CREATE TABLE PATROL_FEEDBACK (
    ID int IDENTITY(1,1) PRIMARY KEY,
    FB_RECORDID int,
    PLANTYPEID int,
    TASK_ID int,
    USERID int,
    FB_TIME datetime,
    FB_DESC nvarchar(100),
    FB_VALUE nvarchar(2000)
);

-- The events reported are 315's EVENTINFO (with their kinds, EVENTTYPE); the pictures' notes:
CREATE TABLE PATROL_PHOTOINFO (
    GUID nvarchar(50) PRIMARY KEY,
    REMARK nvarchar(500),
    TIME datetime
);

-- The patrol men's leaves and the kinds of state or leave; the holidays; the working hours.
CREATE TABLE USERSTATETYPE (
    TYPEID int IDENTITY(1,1) PRIMARY KEY,
    TYPENAME nvarchar(50),
    TYPEORDER int
);

CREATE TABLE USERLEAVELOG (
    ID int IDENTITY(1,1) PRIMARY KEY,
    USERID int,
    DATESTART datetime,
    DATEEND datetime,
    LEAVETYPEID int,
    REMARK nvarchar(500)
);

CREATE TABLE PATROL_HOLIDAY (
    ID int IDENTITY(1,1) PRIMARY KEY,
    DATESTART datetime,
    DATEEND datetime,
    REMARK nvarchar(500),
    HOLIDAYTYPE nvarchar(50)
);

CREATE TABLE PATROL_WORKTIME (
    TIMEID int IDENTITY(1,1) PRIMARY KEY,
    TIMESTART nvarchar(20),
    TIMEEND nvarchar(20),
    REMARK nvarchar(200)
);

-- The menus' counts: the patrol's tips (a page, the query counting its things to do for @userID, whether shown) and the
-- cases of a flow (and activity) under a menu.
CREATE TABLE PATROL_TIPCONFIG (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PAGEURL nvarchar(200),
    COUNTSQL nvarchar(2000),
    ISSHOW int DEFAULT 1
);

CREATE TABLE PATROL_CASECOUNTCONFIG (
    ID int IDENTITY(1,1) PRIMARY KEY,
    FIRSTMENU nvarchar(100),
    SECONDMENU nvarchar(100),
    FLOWID int,
    ACTIVENAME nvarchar(100)
);

-- The drawing of a flow: its nodes (FLOWNODE's 节点ID) where they stand with their pictures, and the lines between them.
CREATE TABLE FLOWGRAPHNODE (
    流程ID int,
    节点ID int,
    X float,
    Y float,
    正常图象源 image
);

CREATE TABLE FLOWGRAPHLINE (
    流程ID int,
    线ID int,
    STNOD int,
    ENDNOD int
);

-- The former patrol system's data that 001's OldPatrolData shows (its oldConnectionString, here the main database): its
-- patrol men (297's PATROLMEN), the kinds of points and lines to patrol, the fire plugs, valves and lines planned (and its events, the
-- columns 322 adds to 315's EVENTINFO).
CREATE TABLE PATROLTYPE (
    PATROLTYPEID int PRIMARY KEY,
    PATROLTYPENAME nvarchar(100)
);

CREATE TABLE PATROLTYPELINE (
    PATROLTYPEID int PRIMARY KEY,
    PATROLTYPENAME nvarchar(100)
);

CREATE TABLE FIREPLUGPOINTS (
    FIREPLUGID int IDENTITY(1,1) PRIMARY KEY,
    PLANTIMESTART datetime,
    PLANTIMEEND datetime,
    PATROLTYPEID int,
    CHECKUSERID int,
    PATROLPOINTPOSITION nvarchar(200),
    PATROLDEPT nvarchar(100),
    ADDBY nvarchar(50),
    ADDTIME datetime,
    ASSIGNTIME datetime,
    POINTX float,
    POINTY float
);

CREATE TABLE PATROLPOINTS (
    PATROLPOINTID int IDENTITY(1,1) PRIMARY KEY,
    PLANTIMESTART datetime,
    PLANTIMEEND datetime,
    PATROLTYPEID int,
    CHECKUSERID int,
    PATROLPOINTPOSITION nvarchar(200),
    PATROLDEPT nvarchar(100),
    ADDBY nvarchar(50),
    ADDTIME datetime,
    ASSIGNTIME datetime,
    PATROLPOSITONX float,
    PATROLPOSITONY float
);

CREATE TABLE PATROLPOINTSLINE (
    PATROLPOINTID int IDENTITY(1,1) PRIMARY KEY,
    PATROLTYPEID int,
    CHECKUSERID int,
    PATROLPOINTPOSITION nvarchar(200),
    PATROLDEPT nvarchar(100),
    ADDBY nvarchar(50),
    ADDTIME datetime,
    PATROLPOSITONX float,
    PATROLPOSITONY float
);
