-- 015 DataCollection (rest/services/datacollection.svc): the archive jobs copy a past year's rows into tables named
-- after the table and the year (made by the jobs from INFORMATION_SCHEMA.COLUMNS) and delete them from these:
-- PATROLHISTORY (315's), CIV_TRACE_HISTORY (319's), CIV_PATROL_TASK_POINT
-- (329's), and an event type's main table, its work orders' tables, 工单流程状态表, 工单历史操作记录表, FLOW_CASEINFO and
-- LANDFLOWGLOB. Each archive is recorded in 数据归档操作记录表.
CREATE TABLE 数据归档操作记录表 (
    ID int IDENTITY(1,1) NOT NULL,
    归档人 varchar(50) NULL,
    归档操作时间 datetime NULL,
    归档数据 varchar(1000) NULL,
    归档数据所在时间 varchar(100) NULL,
    归档说明 varchar(1000) NULL
);
