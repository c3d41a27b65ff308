-- Tables of 039_CityServerIntegratedServer (CityServer.IntegratedServer), on the connections of the solution
-- (ConfCenter/default/ConnectionString.xml), all in this database here:
--   scada: the duty rosters (业务类型, 当班人员, 当班信息) and the main valves (主控阀门);
--   cis:   the gas users' monthly consumption (chanzhi_mx);
--   gas:   the gas suppliers (supplier).
-- The hotline, video link and emergency tables (HotlineCase, VideoLinkData, 应急物资...) are made by the service itself.
CREATE TABLE 业务类型 (
    编号 int IDENTITY(1,1) PRIMARY KEY,
    业务类型 nvarchar(50)
);

CREATE TABLE 当班人员 (
    编号 int PRIMARY KEY,
    姓名 nvarchar(50),
    部门 nvarchar(100)
);

CREATE TABLE 当班信息 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    换班时间 datetime,
    当班人员 int,
    登录名 nvarchar(50),
    业务类型 int,
    角色 nvarchar(50)
);

CREATE TABLE 主控阀门 (
    编号 nvarchar(50) PRIMARY KEY,
    SIM编号 nvarchar(50),
    名称 nvarchar(100),
    类型 nvarchar(50),
    区域 nvarchar(100),
    x float,
    y float,
    LastValue int,
    LastTime datetime,
    目的指令 int,
    操作状态 nvarchar(50),
    上次操作时间 datetime,
    指令超时时间 int
);

CREATE TABLE chanzhi_mx (
    yhm nvarchar(100),
    yhh nvarchar(50),
    nian int,
    yue int,
    ql float
);

CREATE TABLE supplier (
    ID int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(100),
    gastype nvarchar(50),
    InorOut nvarchar(50),
    readme nvarchar(200),
    contacts nvarchar(50),
    tel nvarchar(50),
    pipename nvarchar(100),
    gasline nvarchar(100),
    upFileList nvarchar(max)
);
