-- 025 DorleLix (the event box, its export and the cases' GIS view box): the temporary event reports (临时事件上报表, the main table
-- of the event 临时事件: an event's columns the boxes read and those its event information reads), the repair work orders (港华抢修工单表, as 025's PatrolDataOper writes them), and
-- the columns the boxes read of 081's patrol and hotline reports and 058's leak reports (179_..._025a already added the leak
-- reports' 事件地址 and 事件描述, 058 its 上报人电话), so this file loads after 058's, 081's, 179's and 205's (whose LANDFLOWGLOB it also extends).
CREATE TABLE 临时事件上报表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件名称 nvarchar(50),
    事件状态 nvarchar(50),
    上报人部门 nvarchar(100),
    上报站点 nvarchar(100),
    更新时间 datetime,
    更新状态 nvarchar(50),
    是否置顶 int,
    是否删除 int,
    处理站点 nvarchar(100),
    上报人名称 nvarchar(50),
    上报人电话 nvarchar(50),
    上报时间 datetime,
    事件地址 nvarchar(200),
    事件类型 nvarchar(50),
    事件描述 nvarchar(500),
    备注 nvarchar(500),
    坐标位置 nvarchar(200),
    现场图片 nvarchar(1000),
    现场录音 nvarchar(1000),
    协作单位 nvarchar(200)
);

CREATE TABLE 港华抢修工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    紧急程度 nvarchar(50),
    事故级别 nvarchar(50),
    反馈人 nvarchar(50),
    抢修人 nvarchar(50)
);

ALTER TABLE 巡线事件上报表 ADD 协作单位 nvarchar(200), 事件地址 nvarchar(200), 事件描述 nvarchar(500), 上报人电话 nvarchar(50);
ALTER TABLE 热线事件上报表 ADD 事件地址 nvarchar(200), 事件描述 nvarchar(500), 上报人电话 nvarchar(50);
ALTER TABLE 检漏事件上报表 ADD 协作单位 nvarchar(200);

-- The flow steps' columns (205's LANDFLOWGLOB) the cases' GIS view box selects of each case's latest step.
ALTER TABLE [LANDFLOWGLOB] ADD [票面数据] NVARCHAR(MAX) NULL, [票面结构] NVARCHAR(MAX) NULL, [接收意见] NVARCHAR(512) NULL,
    [操作类型] NVARCHAR(50) NULL, [停留时限] FLOAT NULL, [起始标志] INT NULL, [挂起标志] INT NULL, [办理标志] INT NULL,
    [发送人活动ID] INT NULL, [接收人流程ID] INT NULL, [接收人活动ID] INT NULL, [反馈人活动ID] INT NULL, [完成时限] DATETIME NULL,
    [子流程名称] NVARCHAR(100) NULL, [并拢活动] NVARCHAR(100) NULL, [撤销时间] DATETIME NULL, [子流程ID] INT NULL;
