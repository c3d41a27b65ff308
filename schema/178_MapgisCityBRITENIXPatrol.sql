-- 178_MapgisCityBRITENIXPatrol: the patrol plans' tables, written from the columns that its classes (PatrolManageOper,
-- PatrolManOper, PatrolPlanOper, its service PatrolManage_REST) and 260's patrol plug-in read and write; 097 sets its
-- task units done (TASKSTATE 100, those of PLANLB 0). PATROLMAN, PATROL_PHONE, PATROLHISTORY and WORKTIMESET are
-- 315's (schema/315_SyraTix.sql); the phone's maker and model, which 178 writes, are added after it
-- (schema/315_SyraTix_178.sql: the files run in name order).

-- The plan kinds (PID 0: 区域巡检 1, 路径巡检 2, 设备巡检 3 as GetPlanListWithPaging names them) and the plan types below them.
CREATE TABLE [PATROL_PLANTYPE] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [PID] INT NULL,
    [PLANTYPE] NVARCHAR(200) NULL,
    [LAYERFILTER] NVARCHAR(2000) NULL,
    [EXIST] INT NULL
);

-- The areas (AREATYPE 1 a patrol area, 2 an equipment area), out of use at ISEXIT 0.
CREATE TABLE [PATROL_PLANAREA] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [AREANAME] NVARCHAR(200) NULL,
    [AREARANGE] NVARCHAR(MAX) NULL,
    [AREATYPE] INT NULL,
    [PATROLMANID] NVARCHAR(200) NULL,
    [PARENTID] NVARCHAR(50) NULL,
    [FILLCOLOR] NVARCHAR(50) NULL,
    [FILLALPHA] NVARCHAR(50) NULL,
    [ISEXIT] INT NULL
);

CREATE TABLE [PATROL_PLANPATH] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [PATHNAME] NVARCHAR(200) NULL,
    [PATHRANGE] NVARCHAR(MAX) NULL,
    [PATHPOLY] NVARCHAR(MAX) NULL
);

-- A plan's equipment or pipes: the layers by commas, each layer's ids by commas and the layers by '|', the positions alike.
CREATE TABLE [PATROL_EQUIPS] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [EQUIP_TYPE] NVARCHAR(1000) NULL,
    [EQUIP_ENTITIES] NVARCHAR(MAX) NULL,
    [EQUIPAREA] NVARCHAR(50) NULL,
    [EQUIP_POS] NVARCHAR(MAX) NULL
);

-- The cycles a plan is done in (TIMEUNIT DAY, WEEK, MONTH or ONCE, TIMELEN of them).
CREATE TABLE [PATROL_PLANCYCLE] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [PLANCYCLE] NVARCHAR(100) NULL,
    [TIMELEN] INT NULL,
    [TIMEUNIT] NVARCHAR(20) NULL,
    [ISEXIST] INT NULL
);

CREATE TABLE [PATROL_PLANTBL] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [PLANNAME] NVARCHAR(200) NULL,
    [PLANTYPEID] INT NULL,
    [AREAID] INT NULL,
    [PATHID] INT NULL,
    [EQUIP_ENTITYIDS] INT NULL,
    [PIPE_ENTITYIDS] INT NULL,
    [ISFEEDBACK] INT NULL,
    [PLAN_MAKER] NVARCHAR(100) NULL,
    [PLAN_MAKERID] INT NULL,
    [PLAN_CREATETIME] DATETIME NULL,
    [PLANCYCLEID] INT NULL,
    [ISOPEN] INT NULL,
    [ISTEMP] INT NULL,
    [ISEXIT] INT NULL,
    [TIMES] INT NULL
);

-- A plan handed to a patrol man: the case of the flow 巡检计划 it goes in.
CREATE TABLE [PATROL_PLANFLOW] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [PLAN_ID] INT NULL,
    [CASENO] NVARCHAR(50) NULL,
    [USERID] INT NULL,
    [PATROLMANNAME] NVARCHAR(100) NULL,
    [PATROL_AGENCY] NVARCHAR(200) NULL,
    [ASSIGN_TIME] DATETIME NULL,
    [ASSIGNER] NVARCHAR(100) NULL,
    [PLAN_STARTTIME] DATETIME NULL,
    [PLAN_ENDTIME] DATETIME NULL,
    [ISFEEDBACKED] INT NULL
);

-- A plan flow's task units, one a cycle: the points arrived at and fed back on (ISARRIVE, ISFEEDBACK: 0 or 1 a point,
-- by commas) and their sums; TASKSTATE -2 deleted, 100 done (097), else a USERSTATETYPE.
CREATE TABLE [PATROL_TASKUNIT] (
    [TASK_ID] INT IDENTITY(1,1) PRIMARY KEY,
    [PLANFLOWID] INT NULL,
    [USERID] INT NULL,
    [TASKSTART] DATETIME NULL,
    [TASKEND] DATETIME NULL,
    [ISARRIVE] NVARCHAR(MAX) NULL,
    [ISFEEDBACK] NVARCHAR(MAX) NULL,
    [ISREAD] INT NULL,
    [TASKSTATE] INT NULL,
    [TASKCYCLEID] INT NULL,
    [ARRIVE] INT NULL,
    [ARRIVESUM] INT NULL,
    [FEEDBACK] INT NULL,
    [FEEDBACKSUM] INT NULL,
    [PLANLB] INT NULL
);

-- The feedback items of a plan type (FB_TYPE text, multi, image ...), grouped and ordered.
CREATE TABLE [PATROL_FBBASEINFO] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [PLANTYPEID] INT NULL,
    [FB_DESC] NVARCHAR(200) NULL,
    [FB_TYPE] NVARCHAR(50) NULL,
    [ISTRIGGER] NVARCHAR(10) NULL,
    [TRIG_CONDITION] NVARCHAR(200) NULL,
    [EVENT_DESC] NVARCHAR(200) NULL,
    [FB_GROUP] NVARCHAR(100) NULL,
    [MUST] NVARCHAR(10) NULL,
    [ORDERID] INT NULL
);

-- A task unit's feedbacks: one row an item, those of one feedback sharing its FB_TIME.
CREATE TABLE [PATROL_FBRESULTS] (
    [FB_RESULTID] INT IDENTITY(1,1) PRIMARY KEY,
    [TASKID] INT NULL,
    [FB_TIME] DATETIME NULL,
    [FB_DESC] NVARCHAR(200) NULL,
    [FB_VALUE] NVARCHAR(MAX) NULL,
    [FB_IMAGE] VARBINARY(MAX) NULL
);

-- The holidays on which no task unit falls.
CREATE TABLE [HOLIDAYTBL] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [DATESTART] DATETIME NULL,
    [DATEEND] DATETIME NULL
);

-- The states of a task unit other than normal (正常).
CREATE TABLE [USERSTATETYPE] (
    [TYPEID] INT NOT NULL PRIMARY KEY,
    [TYPENAME] NVARCHAR(50) NULL
);
