-- 028's GIS gathering projects (rest/services/gisproject.svc) are 302's CIV_PATROL_ATT_PROJECT and CIV_PATROL_ATT_REPORT
-- (with the columns 028 reads added there), the layers gathered 062's 工单设备编辑配置表 (with their legend and order);
-- here the saved query conditions (QUERY_FILTER_INFO), the export records (EXPORT_RECORD) and the four-parameter
-- transforms of the exports (CIV_PATROL_ATT_转换参数管理台账: the central meridian, source ellipsoid, shifts north and
-- east, rotation in seconds, scale and height correction).
CREATE TABLE QUERY_FILTER_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    LayerName varchar(50),
    QueryLabel varchar(200),
    QueryRule text,
    SaveUser varchar(50),
    SaveTime datetime
);

CREATE TABLE EXPORT_RECORD (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserID varchar(50),
    UserName varchar(50),
    SystemName varchar(100),
    WidgetName varchar(100),
    ExportDate varchar(30),
    ServerIP varchar(50)
);

CREATE TABLE CIV_PATROL_ATT_转换参数管理台账 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    转换参数名称 varchar(100),
    所属站点 varchar(1000),
    投影参数 float,
    源椭球体系 varchar(50),
    北平移 float,
    东平移 float,
    旋转角 float,
    比例因子 float,
    高程修正h float,
    录入时间 datetime,
    是否删除 int
);
