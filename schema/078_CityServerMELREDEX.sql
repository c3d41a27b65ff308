-- 078 MELREDEX: the bellows compensators' maintenance (low and medium pressure: the tasks, their feedback, the ledgers),
-- as its maintenance report (Maintenance/BWBCQReport) and the task's reading (Maintenance/ReadAccountTask; 已读 is
-- added by the job) name them, and the maintenance's hidden danger reports that the maintenance report form
-- (Maintenance/YHReportForm) joins to the tasks.
CREATE TABLE 波纹补偿器任务表 (任务编号 varchar(50), 计划ID int, 养护任务名称 varchar(200), 完成时间 datetime);
CREATE TABLE 波纹补偿器任务表_中压 (任务编号 varchar(50), 计划ID int, 养护任务名称 varchar(200), 完成时间 datetime);
CREATE TABLE 波纹补偿器养护反馈表 (任务编号 varchar(50), 现状补偿器上口长度 varchar(50), 现状补偿器下口长度 varchar(50));
CREATE TABLE 波纹补偿器台账表 (ID int IDENTITY(1,1) PRIMARY KEY, GIS编号 varchar(100), 波纹补偿器编号 varchar(100), 原始补偿器长度 varchar(50), 区域名称 varchar(100));
CREATE TABLE 波纹补偿器台账表_中压 (ID int IDENTITY(1,1) PRIMARY KEY, GIS编号 varchar(100), 波纹补偿器编号 varchar(100), 原始补偿器长度 varchar(50), 区域名称 varchar(100));
CREATE TABLE 养护隐患上报表 (事件编号 varchar(50), 事件内容 varchar(200), 业务名称 varchar(100), 任务编号 varchar(50), 坐标位置 varchar(100), 上报类型 varchar(50), 事件状态 varchar(20), 是否删除 int);
-- The valve dispatch orders and the valve opening/closing requests (their flows' forms), which the valves' change
-- form lists (FMChangeFormsInfo) and the flows' hook reads (PatrolInterface: the valve's layer, number, target state).
CREATE TABLE 阀门调度指令报表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 工单编号 varchar(50), 是否删除 int, 压力级别 varchar(50), 所属区域 varchar(100),
    上报时间 datetime, 调度人名称 varchar(50), 调度时间 datetime, 阀门启闭原因 varchar(500), 申请启闭类型 varchar(50), 阀门编号 varchar(100), 本点号 varchar(100), 阀门位置 varchar(100),
    GIS图层 varchar(100), GIS编号 varchar(100), GIS开关状态 varchar(20), 目标开关状态 varchar(20), 是否执行成功 varchar(10));
CREATE TABLE 阀门启闭申请报表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 工单编号 varchar(50), 是否删除 int, 压力级别 varchar(50), 所属区域 varchar(100),
    上报时间 datetime, 上报人名称 varchar(50), 申请启闭原因 varchar(500), 申请启闭类型 varchar(50), 阀门编号 varchar(100), 本点号 varchar(100), 阀门位置 varchar(100),
    GIS图层 varchar(100), GIS编号 varchar(100), GIS开关状态 varchar(20), 目标开关状态 varchar(20), 是否执行成功 varchar(10));
