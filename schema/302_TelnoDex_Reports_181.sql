-- 181: the third-party works' columns that their station's workbook reads and filters by (管控级别, the drawings had, the safety
-- publicity photos, the progress).
ALTER TABLE 第三方施工事件表 ADD 管控级别 nvarchar(50) NULL;
ALTER TABLE 第三方施工事件表 ADD 是否有GIS图 nvarchar(10) NULL;
ALTER TABLE 第三方施工事件表 ADD 是否有竣工图 nvarchar(10) NULL;
ALTER TABLE 第三方施工事件表 ADD 安全宣传照片 nvarchar(2000) NULL;
ALTER TABLE 第三方施工事件表 ADD 施工进度 nvarchar(100) NULL;
-- Who kept a valve's and a regulator's maintenance task (任务养护人, read by the performance appraisal).
ALTER TABLE 阀门任务表 ADD 任务养护人 nvarchar(200) NULL;
ALTER TABLE 调压器任务表 ADD 任务养护人 nvarchar(200) NULL;
-- How an other event was dealt with (其他事件上报表.事件处理: 自行处理, counted by the performance appraisal).
ALTER TABLE 其他事件上报表 ADD 事件处理 nvarchar(50) NULL;
-- The maintenance ledgers' and tasks' columns the year's plan completion reads: when a regulator or valve went into use, its
-- maintenance's planned span, a regulator's state, type and cycle, and a task's kind of plan (常规).
ALTER TABLE 调压器台账表 ADD 投运时间 datetime NULL;
ALTER TABLE 调压器台账表 ADD 计划养护开始时间 datetime NULL;
ALTER TABLE 调压器台账表 ADD 计划养护结束时间 datetime NULL;
ALTER TABLE 调压器台账表 ADD 状态 nvarchar(20) NULL;
ALTER TABLE 调压器台账表 ADD 调压器类型 nvarchar(20) NULL;
ALTER TABLE 调压器台账表 ADD 养护周期 nvarchar(20) NULL;
ALTER TABLE 阀门台账表 ADD 投运时间 datetime NULL;
ALTER TABLE 阀门台账表 ADD 计划养护开始时间 datetime NULL;
ALTER TABLE 阀门台账表 ADD 计划养护结束时间 datetime NULL;
ALTER TABLE 调压器任务表 ADD 计划类型 nvarchar(20) NULL;
ALTER TABLE 阀门任务表 ADD 计划类型 nvarchar(20) NULL;
