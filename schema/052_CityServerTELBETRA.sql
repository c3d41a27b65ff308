-- Table of 052_CityServerTELBETRA (CityServer.TELBETRA): the hydrants' flushing records (the hydrant's GIS number, layer,
-- position and road, the department and who flushed it, when, how long and how much water, the water's turbidity and
-- residual chlorine as the assayer found them, when the record was entered).
CREATE TABLE 消火栓排放记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    GIS编号 nvarchar(50),
    GIS图层 nvarchar(50),
    GIS坐标 nvarchar(100),
    所属道路 nvarchar(100),
    详细地址 nvarchar(200),
    部门 nvarchar(100),
    排放人 nvarchar(50),
    排放时间 datetime,
    排水历时 nvarchar(20),
    排水量 nvarchar(20),
    拍照 nvarchar(1000),
    浊度 nvarchar(20),
    余氯 nvarchar(20),
    检验结论 nvarchar(100),
    化验员 nvarchar(50),
    化验时间 datetime,
    备注 nvarchar(500),
    录入时间 datetime
);

-- The gathering work areas (its 采集作业区台账, CollectOper): each area's name, its heads' names and IDs, and its extent
-- (X1,Y1,X2,Y2...), as CollectModal holds them.
CREATE TABLE 采集作业区台账 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    作业区名称 nvarchar(100),
    作业区负责人名称 nvarchar(500),
    作业区负责人ID nvarchar(500),
    作业区范围 nvarchar(max)
);
