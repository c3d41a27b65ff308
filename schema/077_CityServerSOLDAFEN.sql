-- 077 SOLDAFEN: the temporary repair events (绍兴临时事件表) that a device's history lists: those of the device (its
-- layer and GIS number) or reported within 50 of its place, not deleted and not void, of the kinds the history counts.
CREATE TABLE 绍兴临时事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件状态 nvarchar(20),
    类型 nvarchar(50),
    GIS编号 nvarchar(50),
    GIS图层 nvarchar(50),
    坐标位置 nvarchar(100),
    地址 nvarchar(200),
    事件描述 nvarchar(500),
    现场图片 nvarchar(1000),
    上报人名称 nvarchar(50),
    上报时间 datetime,
    是否删除 int
);

-- Whether a patrol area (030's CIV_PATROL_AREA) is patrolled (巡检) and leak-checked (检漏): the area list reads them,
-- SetArea2Type sets them.
ALTER TABLE CIV_PATROL_AREA ADD 巡检 int, 检漏 int;

-- FixxfsPatrolData: the hydrant patrol feedback rows (巡检消防栓新记录表) that it copies into 042's 巡检消防栓记录表
-- (the columns of its insert), pointing the task points' FeedbackID at the copies.
CREATE TABLE 巡检消防栓新记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    GIS图层 nvarchar(200),
    GIS编号 nvarchar(50),
    备注 nvarchar(500),
    拍照 nvarchar(1000),
    GIS坐标 nvarchar(100),
    反馈坐标 nvarchar(100),
    反馈距离 nvarchar(50),
    堆压 nvarchar(50),
    进水阀 nvarchar(50),
    出水情况 nvarchar(50),
    阀门井所处环境 nvarchar(200),
    现场情况 nvarchar(500)
);
ALTER TABLE [巡检消防栓记录表] ADD 备注 nvarchar(500), 拍照 nvarchar(1000), GIS坐标 nvarchar(100), 反馈坐标 nvarchar(100), 反馈距离 nvarchar(50),
    堆压 nvarchar(50), 进水阀 nvarchar(50), 出水情况 nvarchar(50), 阀门井所处环境 nvarchar(200), 现场情况 nvarchar(500);
