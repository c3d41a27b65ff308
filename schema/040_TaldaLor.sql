-- Tables of 040_TaldaLor (CityServer.IntegratedServer.GarteRel), on the scada connection
-- (ConfCenter/default/ConnectionString.xml), in this database here: the plants' daily costs.
CREATE TABLE 制水成本信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    日期 datetime,
    耗电量 float,
    盐酸 float,
    亚氯酸钠 float,
    聚合氯化铝铁 float,
    水厂名称 nvarchar(50)
);
