-- 020 ZalnoRix (rest/services/zalnorix.svc). Monitoring database (connection "scada"): the revenue
-- system's meters (GS number, HM name, B2 use code, MI maker, KJ caliber, IsHB household meter) and
-- their monthly use (R1 the reading month yyyy-MM, YSL volume, XZJE amount, isCharge), the plants'
-- daily and monthly flow reports; the supply readings are 018's hourcachedata. GIS database
-- (connection "gdb"): the water users' class table MA81. Main database: the records of the reminders
-- sent for the cases at hand and for the events waiting (工单短信发送记录表, 事件短信发送记录表).
CREATE TABLE WaterMeterData (
    GS nvarchar(50),
    HM nvarchar(100),
    B2 nvarchar(10),
    MI nvarchar(50),
    KJ nvarchar(20),
    IsHB bit
);

CREATE TABLE WaterMeterMonthUseData (
    GS nvarchar(50),
    R1 nvarchar(7),
    YSL float,
    XZJE float,
    isCharge nvarchar(20)
);

CREATE TABLE [水厂流量日报数据] (
    [时间] datetime,
    [总累计流量] float
);

CREATE TABLE [水厂流量月报数据] (
    [日期] datetime,
    [总累计流量] float
);

CREATE TABLE MA81 (
    OID int,
    [用水性质] nvarchar(50),
    [接管状态] nvarchar(20)
);

CREATE TABLE [工单短信发送记录表] (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ID0 int,
    [工单编号] nvarchar(50),
    [流程名称] nvarchar(80),
    [活动名称] nvarchar(40),
    [接收人] nvarchar(64),
    [短信发送时间] nvarchar(50),
    [短信发送状态] int,
    [微信发送时间] nvarchar(50),
    [微信发送状态] int
);

CREATE TABLE [事件短信发送记录表] (
    ID int IDENTITY(1,1) PRIMARY KEY,
    [事件编号] nvarchar(50),
    [事件名称] nvarchar(50),
    [上报人名称] nvarchar(50),
    [上报时间] nvarchar(50),
    [更新时间] nvarchar(50),
    [接收人] nvarchar(50),
    [接收人电话] nvarchar(50),
    [短信发送时间] nvarchar(50),
    [短信发送状态] int
);
