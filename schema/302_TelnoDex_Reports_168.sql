-- 168's day production report (StatisticReport/GetProductDailyInfo): the regulator, valve and commercial safety check
-- tasks' station and audit state (所属站点, 审核状态: 未审核, 退单, 已完成), as its counts read them.
ALTER TABLE 调压器任务表 ADD 所属站点 varchar(200) NULL;
ALTER TABLE 调压器任务表 ADD 审核状态 nvarchar(20) NULL;
ALTER TABLE 阀门任务表 ADD 所属站点 varchar(200) NULL;
ALTER TABLE 阀门任务表 ADD 审核状态 nvarchar(20) NULL;
ALTER TABLE 工商户安检任务表 ADD 所属站点 varchar(200) NULL;
-- Its third-party construction and danger counts: pipes found and safety briefed at a site; a danger's grade, the party
-- that puts it right (用户负责整改, 公司负责整改) and its deleted mark.
ALTER TABLE 第三方施工事件表 ADD 是否探明管道 nvarchar(10) NULL;
ALTER TABLE 第三方施工事件表 ADD 是否完成交底 nvarchar(10) NULL;
ALTER TABLE 事件隐患上报表 ADD 是否删除 int NULL;
ALTER TABLE 事件隐患上报表 ADD 隐患级别 nvarchar(10) NULL;
ALTER TABLE 事件隐患上报表 ADD 整改责任主体 nvarchar(50) NULL;
-- Its collisions: when gas came back, and whether the cut reached further than planned.
ALTER TABLE 碰接置换事件表 ADD 恢复供气时间 datetime NULL;
ALTER TABLE 碰接置换事件表 ADD 是否扩大影响范围 int NULL;
-- Its maintenance performance points (StatisticReport/GetEquipmentMaintanceInfo) over the businesses 调压器养护, 工商户安检 and
-- 工商户表具检定 as 设备养护配置表 and 设备养护反馈配置表 name their tables: a regulator's points and gas users' kind (民用户,
-- 工商户), each task's feedback row and the safety check's maintainers, and the feedback tables, each named as the tree's other
-- businesses' (业务名称 + 反馈表; 025 writes 调压器养护反馈表): the maintainers ("甲,乙"), the filter cleaned, the buried valves.
ALTER TABLE 调压器台账表 ADD 绩效分值 decimal(10,2) NULL;
ALTER TABLE 调压器台账表 ADD 用气类别 nvarchar(20) NULL;
ALTER TABLE 调压器任务表 ADD 反馈ID int NULL;
ALTER TABLE 工商户安检任务表 ADD 反馈ID int NULL;
ALTER TABLE 工商户安检任务表 ADD 任务养护人 nvarchar(200) NULL;
ALTER TABLE 工商户表具检定任务表 ADD 反馈ID int NULL;
ALTER TABLE 工商户表具检定任务表 ADD 完成时间 datetime NULL;
CREATE TABLE 调压器养护反馈表 (ID int IDENTITY(1,1) PRIMARY KEY, 养护类型 nvarchar(20), 维护执行人 nvarchar(200), 是否进行表前过滤器清洗 nvarchar(10),
    是否完成埋地阀维护 nvarchar(10), 前后埋地阀数量 int);
CREATE TABLE 工商户安检反馈表 (ID int IDENTITY(1,1) PRIMARY KEY, 是否完成表具前过滤器清洗 nvarchar(10));
CREATE TABLE 工商户表具检定反馈表 (ID int IDENTITY(1,1) PRIMARY KEY, 检定人 nvarchar(200));
-- The ignition work orders of the replacements (户内置换, 民用户置换: the table of their flows' 办理 step, 工单流程节点配置表's
-- 表名; 181's ignition count reads 工商户置换工单表): who lit the gas ("甲,乙") and the regulator's size (a number, or 70及以下,
-- 70以上300以下, 300及以上).
CREATE TABLE 工商户置换工单表 (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 varchar(50), 点火执行人 nvarchar(200), 调压器大小 nvarchar(20));
