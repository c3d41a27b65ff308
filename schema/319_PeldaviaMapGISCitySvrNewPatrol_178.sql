-- 178_MapgisCityBRITENIXPatrol's patrol plans on the tables of 319's schema (319_PeldaviaMapGISCitySvrNewPatrol.sql, which this
-- file follows in name order): the columns 178's classes read and write that those tables lack (178's own tables are
-- schema/178_MapgisCityBRITENIXPatrol.sql).

-- The cycles a plan is done in (TIMEUNIT DAY, WEEK, MONTH or ONCE, TIMELEN of them).
-- TIMES, the units a cycle holds (1 when null), which the task preview reads beside the cycle's unit and length (178's
-- query names it unqualified; it is the cycle's, not the plan's: 260 copies a plan by its 14 columns in their order).
-- (319's schema holds ISEXIST and TIMES.)

-- A plan flow's task units, one a cycle: the points arrived at and fed back on (ISARRIVE, ISFEEDBACK: 0 or 1 a point,
-- by commas) and their sums; TASKSTATE -2 deleted, 100 done (097), else a USERSTATETYPE.
ALTER TABLE [PATROL_TASKUNIT] ADD [ISREAD] INT NULL, [TASKCYCLEID] INT NULL, [ARRIVE] INT NULL, [ARRIVESUM] INT NULL, [FEEDBACK] INT NULL, [PLANLB] INT NULL;

-- The feedback items of a plan type (FB_TYPE text, multi, image ...), grouped and ordered.
ALTER TABLE [PATROL_FBBASEINFO] ADD [MUST] NVARCHAR(10) NULL, [ORDERID] INT NULL;
