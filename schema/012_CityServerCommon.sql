-- 012 Common (rest/services/common.svc). Main database: map marks, complex items with their floor
-- pictures and files, map show areas, rolling display, saved SQL and statistics conditions, the
-- knowledge base, project management, meter reading (meter books, reading teams and plans,
-- readings, service places and orders), special places, meter projects, weather history, hotline
-- cases and company KPIs (the big screen), SMS drafts and water users, equipment info and life
-- cycle, booster assets, water quality samples, revenue readings, device states, partitions.
-- Monitoring database (connection "scada"): data kinds, divisions and day statistics here; stations,
-- sensors, their types, real-time values and alarms in 018's and 083's files (readings go to one
-- HISyyyyMMdd table a day, made by the jobs).
CREATE TABLE WebMapMarkTBL (
    id int IDENTITY(1,1) PRIMARY KEY,
    markName nvarchar(50),
    geometry nvarchar(max),
    geometryType nvarchar(50),
    gonghao nvarchar(50),
    ctreateTime bigint,
    站点 nvarchar(100),
    symbol nvarchar(255),
    permission nvarchar(20),
    分组ID int
);

CREATE TABLE CIV_COMPLEXITEM (
    ID int IDENTITY(1,1) PRIMARY KEY,
    NAME nvarchar(100),
    FLOOR nvarchar(20),
    UNDERGROUND nvarchar(20),
    GEOMETRY nvarchar(max),
    USERID nvarchar(50),
    USERNAME nvarchar(100),
    ADDRESS nvarchar(255),
    ORGANIZATION nvarchar(100),
    MASTER nvarchar(100),
    DESCRIPTION nvarchar(1000),
    CREATETIME datetime
);

CREATE TABLE CIV_COMPLEX_PICTURE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ITEMID int,
    FLOOR nvarchar(20),
    TITLE nvarchar(100),
    FILENAME nvarchar(255),
    PATH nvarchar(500),
    USERNAME nvarchar(100),
    UPLOADTIME datetime
);

CREATE TABLE CIV_COMPLEX_FILE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ITEMID int,
    TYPE nvarchar(50),
    SIZE nvarchar(50),
    FILENAME nvarchar(255),
    PATH nvarchar(500),
    USERNAME nvarchar(100),
    UPLOADTIME datetime
);

CREATE TABLE CIV_MAPSHOWAREA (
    ID int IDENTITY(1,1) PRIMARY KEY,
    NAME nvarchar(100),
    GONGHAO nvarchar(50),
    AREA nvarchar(max),
    LAYERS nvarchar(max),
    CREATETIME datetime
);

CREATE TABLE CIV_ROLLINGDISPLAY (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CLIENT nvarchar(50),
    CONTENT nvarchar(1000),
    STARTTIME datetime,
    ENDTIME datetime,
    ORDERID int
);

CREATE TABLE CIV_SQLCONDITION (
    ID int IDENTITY(1,1) PRIMARY KEY,
    GONGHAO nvarchar(50),
    NAME nvarchar(100),
    CONDITION nvarchar(max),
    CREATETIME float
);

CREATE TABLE CIV_STATISTICSCONDITION (
    ID int IDENTITY(1,1) PRIMARY KEY,
    GONGHAO nvarchar(50),
    NAME nvarchar(100),
    LAYERNAME nvarchar(100),
    CONDITION nvarchar(max),
    OUTSTATISTICS nvarchar(max),
    GROUPBYFIELDS nvarchar(500),
    GEOMETRY nvarchar(max),
    GEOMETRYTYPE nvarchar(50),
    CREATETIME float
);

CREATE TABLE CIV_KNOWLEDGE_CLASSIFY (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CLASSIFY nvarchar(100),
    CLIENT nvarchar(50)
);

CREATE TABLE CIV_KNOWLEDGE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CLASSIFYID int,
    GONGHAO nvarchar(50),
    TITLE nvarchar(200),
    CONTENT nvarchar(max),
    ATTECHMENTIDS nvarchar(1000),
    ATTECHMENTS nvarchar(2000),
    CREATETIME datetime
);

CREATE TABLE ZD_ProjectManager (
    AssignmentID nvarchar(50) PRIMARY KEY,
    AssignmentContent nvarchar(1000),
    ProjectName nvarchar(200),
    AssBeginTime nvarchar(50),
    Construction nvarchar(200),
    ProjectManager nvarchar(100),
    Linkman nvarchar(100),
    LinkmanNum nvarchar(50),
    AssignmentPrjMan nvarchar(100),
    ProjectContent nvarchar(1000),
    Remark nvarchar(500),
    PublicRemark int,
    FinishRemark int
);

CREATE TABLE 抄表册信息表 (
    抄表册号 nvarchar(50) PRIMARY KEY,
    录入人 nvarchar(100),
    录入时间 nvarchar(50),
    区域中心坐标 nvarchar(100),
    区域点 nvarchar(max),
    面积 float
);

CREATE TABLE bumen (
    bm_id int PRIMARY KEY,
    bm_mc nvarchar(100),
    bm_sfhqz nvarchar(10)
);

CREATE TABLE ruhujihua (
    rh_id nvarchar(50),
    rh_yys_id int
);

CREATE TABLE 抄表记录 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    抄表册号 nvarchar(50),
    户号 nvarchar(50),
    抄表员 nvarchar(100),
    抄表日期 datetime,
    用气量 float
);

CREATE TABLE ServicePlaceInfo (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(100),
    State nvarchar(50),
    Geometry nvarchar(max),
    -- 307's service places (RENTELINProjectBox) by their Chinese names, and where each came from.
    名称 nvarchar(100),
    来源 int,
    状态 nvarchar(50),
    坐标 nvarchar(max)
);

CREATE TABLE OrderDetailInfo (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    工单类型 nvarchar(50),
    工单创建日期 datetime,
    X float,
    Y float
);

CREATE TABLE SpecialPlace (
    ID int IDENTITY(1,1) PRIMARY KEY,
    名称 nvarchar(100),
    类型 nvarchar(50),
    地址 nvarchar(255),
    X float,
    Y float,
    录入时间 nvarchar(50)
);

CREATE TABLE METER_PROJECT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    名称 nvarchar(100),
    类型 nvarchar(50),
    户数 int,
    采集盒数 int,
    区域范围 nvarchar(max),
    进度 nvarchar(50)
);

CREATE TABLE WEATHER_HISTORY (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CITY nvarchar(50),
    WEATHERDATE nvarchar(10),
    WEEK nvarchar(10),
    WEATHER_DAY nvarchar(50),
    WEATHER_NIGHT nvarchar(50),
    TEMPHIGH nvarchar(10),
    TEMPLOW nvarchar(10),
    WINDDIRECT nvarchar(50),
    WINDPOWER nvarchar(50),
    UPDATETIME datetime
);

CREATE TABLE HOTLINE_CASE (
    CASE_NO nvarchar(50) PRIMARY KEY,
    SOURCE nvarchar(50),
    REGION nvarchar(50),
    CASE_TYPE nvarchar(50),
    ADDRESS nvarchar(255),
    X float,
    Y float,
    REPORT_TIME datetime,
    LIMIT_TIME datetime,
    FINISH_TIME datetime,
    STATE nvarchar(20)
);

CREATE TABLE COMPANY_KPI (
    ID int IDENTITY(1,1) PRIMARY KEY,
    KPI_MONTH nvarchar(7),
    KPI_NAME nvarchar(100),
    UNIT nvarchar(20),
    KPI_VALUE float,
    TARGET_VALUE float,
    ORDERID int
);

CREATE TABLE SMS_DRAFT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    TITLE nvarchar(100),
    OPER nvarchar(100),
    OPERDEPART nvarchar(100),
    SMSCONTENT nvarchar(1000),
    GSNUM int,
    RECORDTIME datetime
);

CREATE TABLE YHXX (
    GS nvarchar(50) PRIMARY KEY,
    BM nvarchar(50),
    HM nvarchar(100),
    MP nvarchar(255),
    KJ int,
    SBLX nvarchar(50),
    LXDH nvarchar(50),
    LXDH1 nvarchar(50),
    GPSLONGITUDE nvarchar(50),
    GPSLATITUDE nvarchar(50),
    CHAOBIAORQ nvarchar(50),
    DANGQIANZHIDU float
);

CREATE TABLE EQUIPMENT_INFO (
    EVENTNUM nvarchar(50),
    ID nvarchar(50),
    GUARDIANSHIPROAD nvarchar(100),
    PIPERADIUS nvarchar(50),
    PIPEMATERIAL nvarchar(50),
    ADDRESS nvarchar(255),
    LENGTH nvarchar(50),
    REMARKS nvarchar(500),
    CODE nvarchar(50),
    NAME nvarchar(100),
    CALIBER nvarchar(50),
    TYPE nvarchar(50),
    LAYERNAME nvarchar(100),
    ISPIPE int
);

CREATE TABLE EQUIPMENT_LIFECYCLE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    GUID nvarchar(50),
    OPRTYPE nvarchar(50),
    EQUIPMENTTYPE nvarchar(50),
    OPRUSER nvarchar(100),
    OPRTIME datetime
);

CREATE TABLE BOOSTER_PROPERTY (
    ID int IDENTITY(1,1) PRIMARY KEY,
    BOOSTERID nvarchar(50),
    NAME nvarchar(100),
    STATE nvarchar(50),
    PREVMAINTAINTIME datetime,
    NEXTMAINTAINTIME datetime
);

CREATE TABLE BOOSTER_RECORD (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROPERTYID int,
    MAINTAINMAN nvarchar(100),
    DESCRIPTION nvarchar(1000),
    TIME datetime
);

CREATE TABLE WATERQUALITY_SAMPLE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    KIND nvarchar(20),
    POINT nvarchar(100),
    SAMPLETIME nvarchar(50),
    ITEM nvarchar(100),
    VALUE nvarchar(50)
);

CREATE TABLE WATERMETER_USE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    GS nvarchar(50),
    CHAOBIAOSJ nvarchar(50),
    ZHIDU float,
    TONGXINSJ nvarchar(50),
    YALI float,
    YIBIAOZT nvarchar(50),
    YICHANGZT nvarchar(50)
);

CREATE TABLE WATERMETER_MONTHUSE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    YEAR nvarchar(4),
    MONTH nvarchar(10),
    GS nvarchar(50),
    HM nvarchar(100),
    MP nvarchar(255),
    KJ int,
    XZSL float,
    XZJE float,
    XZRQ nvarchar(50)
);

CREATE TABLE tb_SensorData (
    SENSORID nvarchar(50) PRIMARY KEY,
    STATE nvarchar(10),
    UPDATETIME datetime
);

CREATE TABLE PARTITION_PMUSUM (
    ID int IDENTITY(1,1) PRIMARY KEY,
    MONTH nvarchar(7),
    METERCODE nvarchar(50),
    CUMULATIVEFLOW nvarchar(50),
    POSITIVEFLOW nvarchar(50),
    NEGATIVEFLOW nvarchar(50)
);

CREATE TABLE PARTITION_INFO (
    PIID bigint PRIMARY KEY,
    ENTITYID bigint,
    TENANTID bigint,
    PIVALUE int,
    ATTRIBUTES nvarchar(max),
    REVISETIME nvarchar(50)
);

-- The warehouse's copy of the remote stations (DataSync/warehouse.json).
CREATE TABLE WH_STATION (
    StationNo nvarchar(50),
    Name nvarchar(100),
    StationType nvarchar(50),
    Address nvarchar(100)
);

-- The monitoring database: its stations, sensors, their types, real-time values and alarms are the
-- tables 018_TaldaLor.sql and 083_CityServerDalriTra.sql make (with the columns 012's jobs write there).
CREATE TABLE DataKind (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(50),
    ExName nvarchar(50),
    ShortName nvarchar(50),
    Style nvarchar(50),
    Format nvarchar(20)
);

CREATE TABLE StationDivision (
    -- an identity (as 048's ScadaHelper creates it): 062's SCADA management adds area types by name
    ID int IDENTITY(1,1) PRIMARY KEY,
    NAME nvarchar(100),
    GEOMETRY nvarchar(max),
    PARENTID bigint,
    COLOUR int,
    DASHARRAY int,
    GEOMINFO nvarchar(max)
);

CREATE TABLE SENSOR_DAY_STAT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    SENSORID nvarchar(50),
    STATDATE nvarchar(10),
    MINVALUE float,
    MAXVALUE float,
    AVGVALUE float,
    NUM int
);
