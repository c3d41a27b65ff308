-- 026's bills of the outside workflow platform: the bill number its events get there (SubmitFlowInfoOfEldeTor,
-- SyncPatrolTaskInfoOfEldeTor).
ALTER TABLE 巡检维修事件表 ADD 单据编号 nvarchar(50);
