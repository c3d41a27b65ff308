-- 107's SmallProjectBox (through 237's plug-in): the residential areas by their meter books, their buildings, the users and
-- their monthly water use (the tables and fields that ConfCenter/CityInterface/conf/Peldavia_MapGISCitySvr_SmallProjectBox/
-- SelbeTiaConfig.xml names), the meter changes and the water users' layers and devices.
CREATE TABLE 小区信息 (
    ID INT IDENTITY(1,1) PRIMARY KEY,
    小区名称 NVARCHAR(100),
    表本号 NVARCHAR(50)
);
CREATE TABLE 小区楼栋信息 (
    ID INT IDENTITY(1,1) PRIMARY KEY,
    表本号 NVARCHAR(50),
    楼栋号 NVARCHAR(50)
);
CREATE TABLE 用户基本信息 (
    用户号 NVARCHAR(50) PRIMARY KEY,
    用户名 NVARCHAR(100),
    用户地址 NVARCHAR(200),
    表本号 NVARCHAR(50),
    楼栋号 NVARCHAR(50)
);
CREATE TABLE 用户用水情况 (
    ID INT IDENTITY(1,1) PRIMARY KEY,
    用户号 NVARCHAR(50),
    水费年月 NVARCHAR(20),
    用水量 FLOAT
);
CREATE TABLE MeterChangeHistory (
    ID INT IDENTITY(1,1) PRIMARY KEY,
    客户编号 NVARCHAR(50),
    表码 NVARCHAR(50),
    换表原因 NVARCHAR(100),
    换表日期 DATETIME,
    水表底度 NVARCHAR(50),
    水表口径 NVARCHAR(50),
    水表厂家 NVARCHAR(100),
    水表状态 NVARCHAR(50),
    装表类型 NVARCHAR(50),
    水表型号 NVARCHAR(50),
    换表人员 NVARCHAR(50),
    tag1 NVARCHAR(100),
    tag2 NVARCHAR(100),
    tag3 NVARCHAR(100)
);
CREATE TABLE WATERUSERINFO (
    用户号 NVARCHAR(50) PRIMARY KEY,
    图层名 NVARCHAR(100),
    设备编号 NVARCHAR(50),
    -- 312's SMS jobs read the users' names, mobile numbers and addresses (WaterAnalysisDataSourceForStagingTables.xml).
    用户名 NVARCHAR(100),
    移动电话 NVARCHAR(50),
    用户地址 NVARCHAR(255)
);
