-- 041's reads of 302's valve tables: a valve's GUID and its task's feedback (StatisticsManageOper.GetValveMaintenanceInfo).
ALTER TABLE 阀门台账表 ADD GUID varchar(50) NULL;
ALTER TABLE 阀门任务表 ADD 反馈ID int NULL;
