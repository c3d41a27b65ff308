-- 026's bills of the outside workflow platform: the bill number its events get there (SubmitFlowInfoOfEldeTor,
-- SyncPatrolTaskInfoOfEldeTor).
ALTER TABLE 巡检维修事件表 ADD 单据编号 nvarchar(50);
-- The work sheet platform's order of an event (its id and number; QDProject/GetCaseNumberByEventNo, CaseStatusUpdate).
ALTER TABLE 巡检维修事件表 ADD 对接工单ID varchar(50), 对接工单编号 varchar(100);
