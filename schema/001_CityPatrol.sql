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
GO
-- A dispatched plan's task units (160's and 001's DispatchPlan, 178's and 316's task making): the span of the case's latest plan flow
-- for the user cut by the cycle as 178's task preview (GetPatrolTaskPreviewInfo) cuts it: units of TIMELEN days, weeks or months
-- (ONCE: the whole span), the last one ending a second after the span; the cycle's TIMES units in each; none over a holiday
-- (HOLIDAYTBL), none of a day on a Saturday or Sunday, or of two days from a Saturday, unless @vweekend is 1. Each unit holds a 0 a
-- point of the plan (its equipment, '|' or ',' between them, else its path's segments) in ISARRIVE and ISFEEDBACK. The units of the
-- cycle made before for the case and user are made again. (Times are compared by DATEDIFF: the stand-in keeps them as texts.) (@oRtn: the stand-in hands no output parameter back.)
CREATE PROCEDURE InitTaskTBL @icaseno nvarchar(50), @iuserid nvarchar(50), @cycleid int, @vweekend int, @oRtn int OUTPUT AS
DELETE FROM PATROL_TASKUNIT WHERE TASKCYCLEID = @cycleid AND PLANFLOWID IN (SELECT ID FROM PATROL_PLANFLOW WHERE CASENO = @icaseno AND USERID = @iuserid);
WITH F AS (
    SELECT f.ID, f.USERID, f.PLAN_STARTTIME AS S0, f.PLAN_ENDTIME AS E0, UPPER(c.TIMEUNIT) AS UNIT, c.TIMELEN AS LEN0, ISNULL(c.TIMES, 1) AS TIMES,
        CASE WHEN ISNULL(e.EQUIP_ENTITIES, '') <> '' THEN LEN(REPLACE(e.EQUIP_ENTITIES, '|', ',')) - LEN(REPLACE(REPLACE(e.EQUIP_ENTITIES, '|', ''), ',', '')) + 1
             WHEN ISNULL(p.PATHRANGE, '') <> '' THEN (LEN(p.PATHRANGE) - LEN(REPLACE(p.PATHRANGE, '],[', ''))) / 3 + 1 ELSE 0 END AS POINTS
    FROM PATROL_PLANFLOW f JOIN PATROL_PLANCYCLE c ON c.ID = @cycleid LEFT JOIN PATROL_PLANTBL t ON t.ID = f.PLAN_ID
        LEFT JOIN PATROL_EQUIPS e ON e.ID = t.EQUIP_ENTITYIDS LEFT JOIN PATROL_PLANPATH p ON p.ID = t.PATHID
    WHERE f.ID = (SELECT MAX(ID) FROM PATROL_PLANFLOW WHERE CASENO = @icaseno AND USERID = @iuserid)
        AND UPPER(c.TIMEUNIT) IN ('DAY', 'WEEK', 'MONTH', 'ONCE') AND (UPPER(c.TIMEUNIT) = 'ONCE' OR c.TIMELEN > 0)
), U (S, E) AS (
    SELECT S0, CASE UNIT WHEN 'DAY' THEN DATEADD(day, LEN0, S0) WHEN 'WEEK' THEN DATEADD(day, 7 * LEN0, S0) WHEN 'MONTH' THEN DATEADD(month, LEN0, S0) ELSE E0 END FROM F WHERE DATEDIFF(second, S0, E0) >= 0
    UNION ALL
    SELECT U.E, CASE F.UNIT WHEN 'DAY' THEN DATEADD(day, F.LEN0, U.E) WHEN 'WEEK' THEN DATEADD(day, 7 * F.LEN0, U.E) ELSE DATEADD(month, F.LEN0, U.E) END
    FROM U, F WHERE DATEDIFF(second, U.E, F.E0) >= 0 AND F.UNIT <> 'ONCE'
), C (S, E) AS (
    SELECT U.S, CASE WHEN DATEDIFF(second, F.E0, U.E) > 0 OR F.UNIT = 'ONCE' THEN DATEADD(second, 1, F.E0) ELSE U.E END FROM U, F
), K (N) AS (
    SELECT 1 UNION ALL SELECT N + 1 FROM K, F WHERE N < F.TIMES
), Z (N, FLAGS) AS (
    SELECT 1, '0' FROM F WHERE F.POINTS > 0 UNION ALL SELECT Z.N + 1, Z.FLAGS + ',0' FROM Z, F WHERE Z.N < F.POINTS
)
INSERT INTO PATROL_TASKUNIT (PLANFLOWID, USERID, TASKSTART, TASKEND, ISARRIVE, ISFEEDBACK, TASKSTATE, POINTNUM, TASKCYCLEID)
SELECT F.ID, F.USERID, C.S, C.E, (SELECT FLAGS FROM Z WHERE Z.N = F.POINTS), (SELECT FLAGS FROM Z WHERE Z.N = F.POINTS), 0, F.POINTS, @cycleid
FROM C, F, K
WHERE NOT EXISTS (SELECT 1 FROM HOLIDAYTBL h WHERE DATEDIFF(second, h.DATESTART, C.S) >= 0 AND DATEDIFF(second, C.E, h.DATEEND) >= -1)
    AND NOT (ISNULL(@vweekend, 0) = 0 AND ((DATEDIFF(second, C.S, C.E) = 86400 AND DATEPART(weekday, C.S) IN (1, 7))
        OR (DATEDIFF(second, C.S, C.E) = 172800 AND DATEPART(weekday, C.S) = 7)))
ORDER BY C.S, K.N
GO
