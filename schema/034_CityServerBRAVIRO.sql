-- 034 BRAVIRO (rest/services/braviro.svc): the district metered areas of the DMA database (connection "dma",
-- here the main database) whose alarms it lists: the areas and their parents, the stock leakage indexes
-- graded by area (score A/B/C against ABLimit/BCLimit), the night minimum flow alarms and the stations of each
-- area. The meters of the areas are in the water user database (connection "usercharge"), the readings in the
-- SCADA database (HISyyyyMMdd, hourcachedata, daycachedata: 018's).
CREATE TABLE CIV_DMA2_AREA (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AreaName nvarchar(100),
    ParentId int
);

CREATE TABLE CIV_DMA2_AREA_STOCKLEAKAGE_INDEX_HIS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AreaID int,
    IndexName nvarchar(50),
    IndexVal float,
    IndexTime datetime,
    score nvarchar(10),
    ABLimit float,
    BCLimit float,
    State int
);

CREATE TABLE CIV_DMA2_MNF_ALARM (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AreaID int,
    Date datetime,
    MNF float,
    AreaMNFMax float,
    State int
);

CREATE TABLE CIV_DMA2_AREA_SENSOR (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AreaId int,
    StationId nvarchar(50)
);
