-- 078 MELREDEX: the columns of 302's event tables that its jobs read. The third-party construction events
-- (第三方施工事件表): the safety protection agreement (安全保护协议书), one of the five documents its one-picture board
-- counts, and the device an event is of (GIS图层, GIS编号), by which a device's repairs are listed. The fault reports
-- (事件故障上报表): the device, place, pictures and recording, address and description a device's repairs list, whether
-- deleted, and whether related to the Asian Games (是否亚运相关), which its Asian Games figures count.
-- The events' pressure level, burying and how the site was found (压力级别, 埋设方式, 施工点发现类型), the length of pipe
-- they touch (影响管段长度, metres, summed by the day's board), and the grading
-- and side-watch reports (第三方施工分级管理, 第三方施工旁站人员表) by which its board counts the open events.
-- (After 302's file, which creates the tables with some of them: GIS图层, 事发地址, 事件描述 of the fault reports.)
ALTER TABLE 第三方施工事件表 ADD 安全保护协议书 varchar(500), GIS图层 varchar(100), GIS编号 varchar(100),
    压力级别 varchar(50), 埋设方式 varchar(50), 施工点发现类型 varchar(50), 是否置顶 int,
    影响管段长度 varchar(50);
ALTER TABLE 事件故障上报表 ADD GIS编号 varchar(100), 坐标位置 varchar(100), 现场图片 varchar(1000), 现场录音 varchar(500),
    是否删除 int, 是否亚运相关 varchar(10);
CREATE TABLE 第三方施工分级管理 (工单编号 varchar(100), 重要程度 varchar(50), 上报时间 datetime);
CREATE TABLE 第三方施工旁站人员表 (工单编号 varchar(100), 是否旁站 varchar(10), 上报时间 datetime);
-- Whether an event is pinned (是否置顶), by which the events' overview (EventManage/*) sorts every configured event
-- table, the construction events and 287's device repairs (设备管理_维修记录表, 053's) among them.
ALTER TABLE 设备管理_维修记录表 ADD 是否置顶 int;
