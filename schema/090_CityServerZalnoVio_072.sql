-- 072's dispatch logs (rest/services/scadaserver.svc getDispatchLog, getReportData): the columns they read of 090's
-- dispatch instructions (the station, the pressure raised or lowered, the reply and who gave it) and of the two
-- shift handovers (planned and actual successor, the stations, the second men, signatures and pictures, the time taken over).
ALTER TABLE 事件工单表调度指令 ADD 增压数值 float, 减压数值 float, 回复人 nvarchar(50), 内容回复 nvarchar(500), 回复时间 datetime, 备注 nvarchar(500), 水站水源地 nvarchar(100);
ALTER TABLE 事件工单表调度交接班 ADD 事件名称 nvarchar(50), 计划接班人 nvarchar(50), 上报站点 nvarchar(100), 上报人部门 nvarchar(100), 交班人1 nvarchar(50), 交班签字 nvarchar(max), 交班签字1 nvarchar(max), 交班图片 nvarchar(max), 接班人 nvarchar(50), 接班人1 nvarchar(50), 接班时间 datetime, 接班签字 nvarchar(max), 接班签字1 nvarchar(max), 接班图片 nvarchar(max);
ALTER TABLE 事件工单表交接班 ADD 事件名称 nvarchar(50), 计划接班人 nvarchar(50), 上报站点 nvarchar(100), 水站水源地 nvarchar(100), 交班人1 nvarchar(50), 交班签字 nvarchar(max), 交班签字1 nvarchar(max), 交班图片 nvarchar(max), 接班人 nvarchar(50), 接班人1 nvarchar(50), 接班时间 datetime, 接班签字 nvarchar(max), 接班签字1 nvarchar(max), 接班图片 nvarchar(max);
