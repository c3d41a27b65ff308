-- 059_CityServerMapServer (CityServer.MapServer), on the gdb connection (ConfCenter/default/ConnectionString.xml, here this database):
-- the GIS database's catalog of feature classes, whose data stand in tables MA<FCLSID> (the pipe statistics read
-- them; Query3DFlowInfo reads each class's model colour "type|r,g,b"); and, on the main connection, the damage points.
CREATE TABLE MPDB_FCLS (
    FCLSID int PRIMARY KEY,
    Name nvarchar(100),
    模型颜色 nvarchar(100)
);

CREATE TABLE DamagePoint (
    损坏位置 nvarchar(200)
);

-- The routes of a map service's scene (SavePathOperate, RoamSavePathOperate): a route by its kind (路线, 漫游)
-- and name, its settings as JSON.
CREATE TABLE MAPSERVER_PATH (
    MAPSERVERNAME nvarchar(100) NOT NULL,
    PATHTYPE nvarchar(20) NOT NULL,
    PATHNAME nvarchar(200) NOT NULL,
    PATHINFO nvarchar(max),
    PRIMARY KEY (MAPSERVERNAME, PATHTYPE, PATHNAME)
);

-- The damaged pipes' places (queryDamagePipeCoordinate), as DamagePoint holds the damage points'.
CREATE TABLE DamagePipe (
    损坏位置 nvarchar(200)
);
