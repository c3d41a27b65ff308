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
