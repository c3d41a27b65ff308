-- Tables of 018_TaldaLor (CityServer.DMA): district metered areas and the sensors bound to them,
-- their night flow limits and alarms, daily and monthly figures, water balance, evaluation indexes
-- and settings; the meters' points (GISMeterRelation, _X) and the sale records they are billed by.
-- station, stationtype, sensor, sensortype, SensorAlertHistory, hourcachedata and daycachedata are
-- the SCADA database's (the scada connection); its readings of a day stand in HISyyyyMMdd tables.
CREATE TABLE CIV_DMA_AREA (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ParentID int,
    区域名称 nvarchar(100),
    Geometry nvarchar(max),
    完成状态 nvarchar(20),
    用户数量 int,
    负责人 nvarchar(50),
    建成时间 datetime,
    管网长度 float,
    干管长度 float,
    服务支管个数 int,
    营业所 nvarchar(100),
    最小服务压力 float,
    排序 int,
    是否删除 int DEFAULT 0,
    -- 072's metering areas and DMA pages: code, level, meters' brand, transmission, target leakage rate (%),
    -- night flow limit and background leakage, pipe material, start, creator
    Code nvarchar(50),
    区域等级 nvarchar(20),
    水表品牌 nvarchar(50),
    传输方式 nvarchar(50),
    目标漏损率 float,
    控制损失 float,
    背景损失 float,
    管道材料 nvarchar(50),
    开始时间 datetime,
    创建人 nvarchar(50),
    创建时间 datetime
);

CREATE TABLE CIV_DMA_SENSOR (
    ID int IDENTITY(1,1) PRIMARY KEY,
    区域ID int,
    SensorID nvarchar(50),
    SensorType nvarchar(20),
    FlowType nvarchar(20),
    计量方位 nvarchar(20),
    最小值 float
);

CREATE TABLE CIV_DMA_MNF_SET (
    AreaID int,
    WarnValue float,
    AlarmValue float
);

CREATE TABLE CIV_DMA_MNF_ALARM (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AreaID int,
    Date nvarchar(20),
    MNF float,
    警告阈值 float,
    报警阈值 float
);

CREATE TABLE CIV_DMA_OPER_DAYSTAT (
    AreaID int,
    日期 nvarchar(20),
    单位管长夜间净流量 float,
    最小夜间流量 float,
    平均流量 float,
    累计供水量 float,
    单位服务连接夜间净流量 float,
    最大流量 float
);

CREATE TABLE CIV_DMA_OPER_MONTHSTAT (
    AreaID int,
    Date nvarchar(20),
    PressurePass float,
    ILI float
);

CREATE TABLE CIV_DMA_EVAL_INDEX (
    指标 nvarchar(50),
    AB界限 float,
    BC界限 float
);

CREATE TABLE CIV_DMA_SYS_SET (
    ID int IDENTITY(1,1) PRIMARY KEY,
    上级配置ID int,
    配置名称 nvarchar(100),
    配置值 nvarchar(200)
);

CREATE TABLE CIV_DMA_SYS_SET_HIS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    年份 int,
    上级配置ID int,
    配置名称 nvarchar(100),
    配置值 nvarchar(200)
);

CREATE TABLE CIV_DMA_WATER_BALANCE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AreaID int,
    年月 nvarchar(20),
    分析时间 datetime,
    供水总量 float,
    自供产水量 float,
    外购供水量 float,
    注册总量 float,
    漏损总量 float,
    计费用水量 float,
    免费用水量 float,
    计费计量用水量 float,
    计费未计量用水量 float,
    免费计量用水量 float,
    免费未计量用水量 float,
    居民抄表到户水量 float,
    现状测试漏失量 float,
    目标漏损率 float,
    创建人 nvarchar(50),
    创建日期 datetime,
    修改人 nvarchar(50),
    修改日期 datetime,
    是否删除 int DEFAULT 0,
    -- 072's water balance entry and DMA pages: the losses and their kinds, warning values
    实际漏损 float,
    漏失水量 float,
    计量损失水量 float,
    其他损失水量 float,
    明漏水量 float,
    暗漏水量 float,
    背景漏失 float,
    水箱水池渗漏水量 float,
    居民用户总分表差损失水量 float,
    非居民用户表具误差损失水量 float,
    未知因素损失水量 float,
    产销差警戒值 float,
    可降漏空间警戒值 float,
    最近修改人 nvarchar(50),
    最近修改日期 datetime
);

CREATE TABLE GISMeterRelation (
    图层名称 nvarchar(100),
    设备编号 nvarchar(50),
    水表编号 nvarchar(50),
    X float,
    Y float
);

CREATE TABLE GISMeterRelation_X (
    图层名称 nvarchar(100),
    设备编号 nvarchar(50),
    水表编号 nvarchar(50),
    X float,
    Y float
);

CREATE TABLE WaterMeterInfo (
    USERID float,
    BOOKNO nvarchar(50),
    STATIONNAME nvarchar(50),
    WATERNATURE nvarchar(50),
    -- 072's meter records and their areas (HandleWaterMeterInfo, BindUserToArea, GetAbnormalMeters; 019's file adds OID, X and Y)
    ID int IDENTITY(1,1) PRIMARY KEY,
    MeterID nvarchar(50),
    MeterName nvarchar(100),
    ParentID int,
    Geometry nvarchar(max),
    AreaID nvarchar(20),
    CheckSensorID nvarchar(50),
    ChargeMode nvarchar(50),
    PhoneNumber nvarchar(50),
    Address nvarchar(200),
    MeterRadeMethod nvarchar(50),
    MeterReadMethod nvarchar(50),
    OpenAccountDate nvarchar(20),
    TransferDate nvarchar(20),
    CancelDate nvarchar(20),
    MeterRadeFreq nvarchar(20),
    Type nvarchar(50),
    Model nvarchar(50),
    Caliber nvarchar(20),
    OverloadQ nvarchar(20),
    MinQ nvarchar(20),
    StartQ nvarchar(20),
    NormalQ nvarchar(20),
    BoundaryQ nvarchar(20),
    Kh nvarchar(20),
    InstallDate nvarchar(20)
);

-- The month's water balance (SelveLia): the plants' supply of each day (SG_PRODUCE_QSGS, one column a plant)
-- and the month's billed sale of each station (SG_WATER_SALE_STA, by account month yyyy-MM); the meters'
-- readings of a year stand in WaterUseInfoyyyy tables (USERID, READDATE, WATERVOLUME, ISCHARGE, ID).
CREATE TABLE SG_PRODUCE_QSGS (
    dTIME datetime,
    CB_GS float,
    DZ_GS float,
    DJ_GS float,
    WY_GS float,
    EC_GS float
);

CREATE TABLE SG_WATER_SALE_STA (
    S_ZHANGWUNY nvarchar(20),
    S_ST nvarchar(50),
    I_KAIZHANGSL float
);

CREATE TABLE stationtype (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(50),
    -- 062's SCADA management: the type's picture
    SiteImg varchar(100)
);

CREATE TABLE station (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(100),
    StationNO nvarchar(50),
    StationTypeID int,
    SubType nvarchar(50),
    Address nvarchar(200),
    ExternalID nvarchar(50),
    X float,
    Y float,
    MinScale float,
    MaxScale float,
    Gongyitu nvarchar(200),
    Width int,
    Height int,
    DivisionID nvarchar(50),
    项目编号 nvarchar(50),
    areaName nvarchar(100),
    -- 012's sync jobs: height, out of use, display order (as 048's ScadaHelper adds them)
    Z int,
    是否停用 int DEFAULT 0,
    [Order] int DEFAULT 9999,
    -- 062's SCADA management: alias, picture, the GIS feature it is hooked up to
    AliasName varchar(200),
    SiteImg varchar(100),
    gisNum varchar(max),
    gisLayer varchar(max),
    OID varchar(max),
    -- 072's scene: the station's view inside; its place in longitude and latitude; its ground level and elevation
    insideViewParam varchar(max),
    Lon float,
    Lat float,
    地面标高 float,
    高程 float
);

CREATE TABLE sensortype (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(50),
    Unit nvarchar(20),
    DecimalPoint int,
    Style nvarchar(20),
    Format nvarchar(50),
    OrderIndex int,
    -- 012's sync jobs: the data kind (DataKind) of the type
    DataKindID int
);

CREATE TABLE sensor (
    ID nvarchar(50),
    Name nvarchar(100),
    ShortName nvarchar(50),
    StationID int,
    SensorTypeID int,
    Unit nvarchar(20),
    Uplimit float,
    Lowlimit float,
    Delay int,
    TipVisible int,
    -- 012's sync jobs: sudden-change threshold, out of use, display order (as 048's ScadaHelper adds them)
    mutation float,
    是否停用 int DEFAULT 0,
    [Order] int DEFAULT 9999,
    -- 062's SCADA management: alarm switch, connection name
    alarmState varchar(max),
    ConName varchar(100),
    -- 072's scene: the sensor's place
    X float,
    Y float,
    Z float
);

CREATE TABLE SensorAlertHistory (
    ID int IDENTITY(1,1) PRIMARY KEY,
    SensorID nvarchar(50),
    StartTime datetime,
    EndTime datetime,
    Flag nvarchar(50),
    Value float,
    LimitValue float,
    -- 012's alarm list: the value before the alarm
    FirstValue float,
    -- 072's alarms: the reason given, reported (1) or not (019's file adds whether it was handled, Status)
    AlarmReason varchar(500),
    IsReport int
);

-- The hourly and daily caches in the order 032's history copy writes them by position (the others name their columns).
CREATE TABLE hourcachedata (
    ID int,
    SensorID nvarchar(50),
    PV float,
    PT datetime
);

CREATE TABLE daycachedata (
    ID int,
    SensorID nvarchar(50),
    PV float,
    PT datetime
);
