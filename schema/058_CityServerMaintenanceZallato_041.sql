-- 041's event box (CaseManageOper.GetEventBoxSql) reads the fault kind of a survey problem's event from its link to a work
-- order: the link's event name and business type.
ALTER TABLE 工单事件工单关联表 ADD 事件名称 nvarchar(50) NULL;
ALTER TABLE 工单事件工单关联表 ADD 业务类型 nvarchar(50) NULL;
