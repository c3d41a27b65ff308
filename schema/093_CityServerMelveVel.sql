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
    是否删除 int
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
