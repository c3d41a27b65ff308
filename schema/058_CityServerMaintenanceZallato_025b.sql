-- 025's arrival statistics (StaticArriveByPerGH, ExportToXlsArriveGH) count the events a task reported in the span by
-- the link's report time.
ALTER TABLE 工单事件工单关联表 ADD 上报时间 datetime NULL;
