-- Tables of 051_CityServerBravaFen (CityServer.BravaFen): the pump stations' reported events (their running state,
-- lifted water, power, overflow and photos) and the manhole entry events with the first entry they follow.
CREATE TABLE 泵站上报事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件状态 nvarchar(20),
    泵站名称 nvarchar(100),
    运行情况 nvarchar(100),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(50),
    上报时间 datetime,
    更新时间 datetime,
    提升水量 float,
    用电量 float,
    溢流口情况 nvarchar(200),
    现场图片 nvarchar(2000),
    是否删除 int
);
CREATE TABLE 下井管理事件工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    首次下井编号 nvarchar(50),
    是否删除 int
);
