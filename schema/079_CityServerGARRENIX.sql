-- Tables of 079_CityServerGARRENIX (CityServer.GARRENIX): the links of child events to their parent event
-- (a box's event with a parent shows no actions), and the patrol events whose reports its hooks complete (the
-- event's code, state, reporter's ID, position and its longitude and latitude).
CREATE TABLE 工单事件关联表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    父事件名称 nvarchar(50),
    父事件编号 nvarchar(50),
    子事件名称 nvarchar(50),
    子事件编号 nvarchar(50)
);

CREATE TABLE CIV_GD_PATROLEVENT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件名称 nvarchar(50),
    事件状态 nvarchar(20),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(50),
    上报时间 datetime,
    更新时间 datetime,
    上报站点 nvarchar(200),
    处理站点 nvarchar(200),
    更新状态 nvarchar(200),
    坐标位置 nvarchar(100),
    是否置顶 int,
    是否删除 int,
    REPORTERNAME nvarchar(50),
    POSITION nvarchar(100),
    EVENTCODE nvarchar(50),
    EVENTSTATE nvarchar(20),
    REPORTERID int,
    经度 float,
    纬度 float,
    -- 175's field events (EventManagerREST: the events waiting to be made cases, their state EVENTSTATE).
    -- (spelt as 179's case tables read them)
    EVENTTYPE nvarchar(500),
    EVENTCLASS nvarchar(500),
    ADDRESS nvarchar(500),
    DESCRIPTION nvarchar(1000),
    IMAGES nvarchar(1000),
    REPORTTIME datetime,
    LayerName nvarchar(500),
    DeviceNo nvarchar(50),
    PhoneNum nvarchar(50)
);
