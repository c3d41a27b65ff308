-- 178_MapgisCityBRITENIXPatrol: the patrol plans' tables that no other part's schema creates, written from the columns its
-- classes (PatrolManageOper, PatrolManOper, PatrolPlanOper, its service PatrolManage_REST) read and write. The plans, their
-- types, cycles, areas, routes, equipment, flows, task units and feedbacks are 319's tables (schema/319_PeldaviaMapGISCitySvrNewPatrol.sql,
-- with the columns 178 adds in schema/319_PeldaviaMapGISCitySvrNewPatrol_178.sql); PATROLMAN, PATROL_PHONE, PATROLHISTORY and
-- WORKTIMESET are 315's (schema/315_SyraTix.sql), the phones' maker and model 319's.

-- The holidays on which no task unit falls (the task preview leaves out a unit within one).
CREATE TABLE [HOLIDAYTBL] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [DATESTART] DATETIME NULL,
    [DATEEND] DATETIME NULL
);
