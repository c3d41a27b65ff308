-- Tables of 040_TaldaLor (CityServer.IntegratedServer.GarteRel), on the scada connection
-- (ConfCenter/default/ConnectionString.xml), in this database here: the plants' daily costs, the SCADA
-- platform's tags and the report forms.
CREATE TABLE 制水成本信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    日期 datetime,
    耗电量 float,
    盐酸 float,
    亚氯酸钠 float,
    聚合氯化铝铁 float,
    水厂名称 nvarchar(50)
);

-- The sewage plants' daily costs (DirtyFactoryCostSelect, DirtyFactoryCostResultReport, DirtyFactoryExportToExcel).
CREATE TABLE 污水处理成本信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    日期 datetime,
    耗电量 float,
    聚合硫酸铁 float,
    聚合氯化铝 float,
    聚丙烯酰胺 float,
    污水厂名称 nvarchar(50)
);

-- The SCADA platform's stations, tags and readings (GetDDTableDataNew, VillageSupply, ScadaHistory...).
CREATE TABLE CIV_DIC_STATION (
    StationID int PRIMARY KEY,
    StationCategory nvarchar(50),
    StationArea nvarchar(100)
);

CREATE TABLE CIV_MONITOR_TAG (
    TagID int PRIMARY KEY,
    StationID int,
    ParamName nvarchar(50),
    ParamUnit nvarchar(20)
);

CREATE TABLE CIV_MONITOR_REALTIMEDATA (
    TagID int PRIMARY KEY,
    Time datetime,
    PV float
);

CREATE TABLE CIV_MONITOR_HISTORYDATA (
    TagID int,
    Time datetime,
    PV float
);

CREATE TABLE CIV_MONITOR_BOUNDARY (
    TagID int,
    dLow float,
    dHigh float,
    nLow float,
    nHigh float,
    containValue nvarchar(50)
);

-- The report forms' values (the daily and monthly forms, GetWaterWorksReportForm).
CREATE TABLE CIV_REPORTFORM_DATA (
    ID int IDENTITY(1,1) PRIMARY KEY,
    StationName nvarchar(50),
    Type nvarchar(50),
    ParamName nvarchar(50),
    Value nvarchar(50),
    Time datetime,
    FormType nvarchar(50),
    Unit nvarchar(20),
    ThresholdValue nvarchar(50)
);

-- The report forms' blank templates (the month and daily check forms read them when no values are kept): each
-- parameter of a form and station with its unit and limit.
CREATE TABLE CIV_REPORTFORM_INIT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    StationName nvarchar(50),
    Type nvarchar(50),
    ParamName nvarchar(50),
    FormType nvarchar(50),
    Unit nvarchar(20),
    ThresholdValue nvarchar(50)
);
