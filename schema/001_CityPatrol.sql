-- 001 CityPatrol (the patrol manager's pages and handlers) with 160 RalveNia.PatrolPlan (its plans) and the data classes
-- written for them (lib/MapgisCity.*). The plans, their kinds, cycles, areas, the plans handed to the patrol men and their
-- tasks, the feedback items asked for, the leaves and the kinds of state are 319's tables (with the columns these read,
-- added there); here: the patrol agencies, the feedback values given, the pictures' notes, the holidays and working hours,
-- the menus' counts, the drawing of the flows and the former patrol system's tables.
CREATE TABLE PATROL_AGENCY (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AGENCYNAME nvarchar(100),
    USERID int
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
