-- 064's (CityServer.OMSNew) map regions: the regions of a map plan (a rectangle "X1,Y1;X2,Y2" each), the region plans of a map
-- with the regions they join (MAP_REGION_PLAN, which 041, 059 and 315 read for a user's map range) and their users.
CREATE TABLE MAP_REGION (
    ID int IDENTITY(1,1) PRIMARY KEY,
    mapPlan nvarchar(100),
    regionName nvarchar(100),
    regionRange nvarchar(500)
);
GO
CREATE TABLE MAP_REGION_PLAN (
    ID int IDENTITY(1,1) PRIMARY KEY,
    mapPlan nvarchar(100),
    mapName nvarchar(100),
    regionName nvarchar(1000),
    systemType nvarchar(50),
    sRegionName nvarchar(500),
    regionRange nvarchar(1000),
    creator nvarchar(50),
    createTime datetime
);
GO
CREATE TABLE REGION_USER_CONTACT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    planID int,
    userID int
);
GO
-- The device tree's order and parent (064's device ledger configuration).
ALTER TABLE 设备关系配置表 ADD 顺序 int NULL;
ALTER TABLE 设备关系配置表 ADD 父设备ID int NULL;
GO
