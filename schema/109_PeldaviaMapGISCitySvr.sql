-- 109's water analysis plug-in: the staging table of the water users that are bound to the GIS devices (the
-- userInfoTableName of ConfCenter/CityInterface/conf/Peldavia_MapGISCitySvr_WaterAnalysis/
-- WaterAnalysisDataSourceForStagingTables.xml) and the log of the bindings.
CREATE TABLE WA_USERINFO (
    用户号 nvarchar(50) PRIMARY KEY,
    用户名 nvarchar(100),
    图层名 nvarchar(100),
    设备编号 nvarchar(50)
);
CREATE TABLE BindUserLog (
    ID int IDENTITY(1,1) PRIMARY KEY,
    操作人ID varchar(50),
    操作人名称 varchar(50),
    操作类型 varchar(50),
    操作时间 datetime,
    挂接用户号 text,
    挂接图层 varchar(50),
    挂接设备编号 varchar(50)
);
