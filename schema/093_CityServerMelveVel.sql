-- Tables of 093_CityServerMelveVel (CityServer.MelveVel). On its scada connection (here this database): the
-- revenue system's meters (用户分类, 用户性质, 交款方式, 用户状态) and their monthly use (R1 the billing month
-- yyyy-MM, YSL the water used, XZJE the charge, 滞纳金 the late fee); the hourly readings of the supply sensors are
-- 018's HourCacheData; SupplySaleWaterVolume (the months' supply and sale entered by hand) the service makes itself.
-- On the main connection: the hotline's reported events and the patrollers' reported events.
-- WaterMeterData and WaterMeterMonthUseData stand in 020_CityServerZalnoRix.sql: the columns 093 reads are added.
ALTER TABLE WaterMeterData ADD 用户分类 nvarchar(50) NULL;
ALTER TABLE WaterMeterData ADD 用户性质 nvarchar(50) NULL;
ALTER TABLE WaterMeterData ADD 交款方式 nvarchar(50) NULL;
ALTER TABLE WaterMeterData ADD 用户状态 nvarchar(50) NULL;
ALTER TABLE WaterMeterMonthUseData ADD 滞纳金 float NULL;

CREATE TABLE 热线上报事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    上报时间 datetime,
    事件类型 nvarchar(50),
    反映区域 nvarchar(50),
    满意度 nvarchar(20),
    是否删除 int,
    -- 169's promised service cases (the event type's main table, the hot line's send time) and 174's hot line statistics
    事件名称 nvarchar(50),
    事件状态 nvarchar(20),
    地址 nvarchar(200),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(50),
    上报站点 nvarchar(50),
    处理站点 nvarchar(50),
    坐标位置 nvarchar(100),
    更新状态 nvarchar(50),
    更新时间 datetime,
    工单编号 nvarchar(50),
    SEND_TIME datetime,
    HOTXX_2 nvarchar(100),
    HOTXX_5 nvarchar(100),
    HOTXX_7 nvarchar(200),
    HOTXX_9 nvarchar(100),
    HOTXX_10 nvarchar(100),
    HOTXX_16 nvarchar(100),
    HOTXX_17 nvarchar(100),
    HOTXX_27 nvarchar(50),
    X float,
    Y float
);

CREATE TABLE 巡检上报事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    上报人名称 nvarchar(50),
    上报时间 datetime,
    事件内容 nvarchar(200),
    事件状态 nvarchar(20),
    是否删除 int
);
