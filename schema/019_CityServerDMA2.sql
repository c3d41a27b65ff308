-- Tables of 019_CityServerDMA2 (CityServer.DMA2) on its dma connection: the areas (CIV_DMA2_AREA, IsDel 1 deleted,
-- ISDMAArea 1 a metered district), the stations and sensors mounted in them, their settings (and each year's),
-- water balance, daily flow, night flow indexes and alarms, yearly NRW forms and the sensors' offsets.
CREATE TABLE CIV_DMA2_AREA (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ParentId int,
    AreaName nvarchar(100),
    AreaLevel int,
    AreaPos nvarchar(max),
    blSite nvarchar(200),
    AreaChargeMan nvarchar(50),
    AreaState nvarchar(20),
    AreaBuildStartTime datetime,
    AreaBuildEndTime datetime,
    AreaSize float,
    AreaUserCount int,
    AreaLineLen float,
    AreaLineLen75 float,
    AreaDMACount int,
    AreaTargetLeakageRate float,
    AreaCurLeakageRate float,
    AreaTargetProductionSaleDIff float,
    AreaCurProductionSaleDIff float,
    AreaMNFMax float,
    AreaMNFTarget float,
    AreaFlowCount nvarchar(200),
    AreaPressureCount nvarchar(200),
    CreateMan nvarchar(50),
    CreateManId nvarchar(50),
    LastModifyMan nvarchar(50),
    LastModifyManId nvarchar(50),
    LastModifyTime datetime,
    ISDMAArea int DEFAULT 0,
    SORT int,
    BusinessOffice nvarchar(100),
    IsDel int DEFAULT 0
);

CREATE TABLE CIV_DMA2_AREA_SENSOR (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AreaId int,
    StationId nvarchar(50),
    sensorId nvarchar(50),
    StationType nvarchar(50),
    MeterPosition nvarchar(20),
    SensorType nvarchar(50),
    DMASensorType nvarchar(50),
    CreateMan nvarchar(50),
    CreateManId nvarchar(50),
    CreateTime datetime
);

CREATE TABLE CIV_DMA2_SYSCONFIG (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ParentId int,
    ConfigName varchar(50),
    ConfigDes varchar(200),
    ConfigVal varchar(50)
);

CREATE TABLE CIV_DMA2_SYSCONFIG_HIS (
    ID int,
    ParentId int,
    ConfigName varchar(50),
    ConfigDes varchar(200),
    ConfigVal varchar(50),
    Year int
);

CREATE TABLE CIV_DMA2_AREA_WATER_BALANCE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AreaID int,
    年月 datetime,
    dataType varchar(50),
    描述 nvarchar(200),
    自供产水量 float,
    外购供水量 float,
    供水总量 float,
    注册总量 float,
    目标漏损率 float,
    计费计量用水量 float,
    计费未计量用水量 float,
    免费计量用水量 float,
    免费未计量用水量 float,
    明漏水量 float,
    暗漏水量 float,
    背景漏失 float,
    水箱水池渗漏水量 float,
    居民用户总分表差损失水量 float,
    非居民用户表具误差损失水量 float,
    未知因素损失水量 float,
    居民抄表到户水量 float,
    产销差警戒值 float,
    可降漏空间警戒值 float,
    创建人 nvarchar(50),
    创建日期 datetime,
    最近修改人 nvarchar(50),
    最近修改日期 datetime
);

CREATE TABLE CIV_DMA2_Day_HIS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AreaId int,
    DayTime datetime,
    AveFlow float,
    MNF float
);

-- The night flow indexes' limits of each area (夜间最小流量/日平均流量, 单位管长夜间净流量: A up to ABLimit, B up to BCLimit, else C) and each day's grade.
CREATE TABLE CIV_DMA2_AREA_STOCKLEAKAGE_INDEX (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AreaId int,
    IndexName nvarchar(50),
    ABLimit float,
    BCLimit float
);

CREATE TABLE CIV_DMA2_AREA_STOCKLEAKAGE_INDEX_HIS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AreaId int,
    IndexName nvarchar(50),
    IndexVal float,
    score varchar(10),
    IndexTime datetime,
    ABLimit float,
    BCLimit float,
    State int DEFAULT 1
);

CREATE TABLE CIV_DMA2_MNF_ALARM (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AreaID int,
    Date datetime,
    MNF float,
    AreaMNFMax float,
    State int DEFAULT 1
);

-- A first level area's and its children's monthly figures of a year, each a list of 12 values.
CREATE TABLE CIV_DMA2_SaleForms_HIS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    fisrtAreaName nvarchar(100),
    AreaName nvarchar(100),
    yearTime varchar(10),
    supplyWater nvarchar(max),
    salesWater nvarchar(max),
    Nrw nvarchar(max),
    NrwRate nvarchar(max),
    minMNF nvarchar(max)
);

CREATE TABLE CIV_DMA2_SENSOR_OFFSET_VALUE (
    id int IDENTITY(1,1) PRIMARY KEY,
    sensor_id nvarchar(50),
    start_time nvarchar(30),
    end_time nvarchar(30),
    offset_value float
);

-- The usercharge connection: the meters (018's WaterMeterInfo with the meter book's columns) and their links to the areas.
ALTER TABLE WaterMeterInfo ADD OID int NULL;
ALTER TABLE WaterMeterInfo ADD 用户号 nvarchar(50) NULL;
ALTER TABLE WaterMeterInfo ADD 用户名 nvarchar(100) NULL;
ALTER TABLE WaterMeterInfo ADD 用户地址 nvarchar(200) NULL;
ALTER TABLE WaterMeterInfo ADD sys_GISLinkKey nvarchar(50) NULL;
ALTER TABLE WaterMeterInfo ADD 联系人 nvarchar(50) NULL;
ALTER TABLE WaterMeterInfo ADD 主要联系电话 nvarchar(50) NULL;
ALTER TABLE WaterMeterInfo ADD 备用联系电话 nvarchar(50) NULL;
ALTER TABLE WaterMeterInfo ADD 用户状态 nvarchar(20) NULL;
ALTER TABLE WaterMeterInfo ADD 用户类型 nvarchar(50) NULL;
ALTER TABLE WaterMeterInfo ADD 用户类型ID nvarchar(20) NULL;
ALTER TABLE WaterMeterInfo ADD 水表厂家 nvarchar(50) NULL;
ALTER TABLE WaterMeterInfo ADD 水表类型 nvarchar(50) NULL;
ALTER TABLE WaterMeterInfo ADD 水表口径 nvarchar(20) NULL;
ALTER TABLE WaterMeterInfo ADD 水表号 nvarchar(50) NULL;
ALTER TABLE WaterMeterInfo ADD 水表条形码 nvarchar(50) NULL;
ALTER TABLE WaterMeterInfo ADD 水表钢印号 nvarchar(50) NULL;
ALTER TABLE WaterMeterInfo ADD 抄表方式 nvarchar(20) NULL;
ALTER TABLE WaterMeterInfo ADD 抄表方式ID nvarchar(20) NULL;
ALTER TABLE WaterMeterInfo ADD 抄表周期 nvarchar(20) NULL;
ALTER TABLE WaterMeterInfo ADD 装表日期 datetime NULL;
ALTER TABLE WaterMeterInfo ADD 通水日期 datetime NULL;
ALTER TABLE WaterMeterInfo ADD 停用日期 datetime NULL;
ALTER TABLE WaterMeterInfo ADD 所属营业所 nvarchar(100) NULL;
ALTER TABLE WaterMeterInfo ADD X float NULL;
ALTER TABLE WaterMeterInfo ADD Y float NULL;
ALTER TABLE WaterMeterInfo ADD Lon float NULL;
ALTER TABLE WaterMeterInfo ADD Lat float NULL;

CREATE TABLE CIV_DMA2_AREA_WATERMETER (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AreaId int,
    LinkId nvarchar(50),
    WmUserNo nvarchar(50),
    LinkState int,
    CreateMan nvarchar(50),
    CreateManId nvarchar(50),
    CreateTime datetime
);

-- The SCADA database: an alarm closed by hand (CloseAlarm type 3) has Status 0.
ALTER TABLE SensorAlertHistory ADD Status int NULL;

-- The main database: the leak detection and repair events, each with the DMA areas it lies in (DMA分区, ",name,").
CREATE TABLE 检漏_明漏事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    降低漏失量 float,
    坐标位置 nvarchar(100),
    确认点地址 nvarchar(200),
    检漏公司 nvarchar(100),
    上报时间 datetime,
    DMA分区 nvarchar(200),
    是否删除 int DEFAULT 0
);

CREATE TABLE 检漏_暗漏事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    降低漏失量 float,
    坐标位置 nvarchar(100),
    确认点地址 nvarchar(200),
    检漏公司 nvarchar(100),
    上报时间 datetime,
    DMA分区 nvarchar(200),
    是否删除 int DEFAULT 0
);

CREATE TABLE 维修_抢维修事件工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    上报时间 datetime,
    上报人名称 nvarchar(50),
    详细地址 nvarchar(200),
    坐标位置 nvarchar(100),
    维修队 nvarchar(100),
    事件状态 nvarchar(20),
    DMA分区 nvarchar(200),
    是否删除 int DEFAULT 0
);
