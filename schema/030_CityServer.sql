-- 030_CityServer (CityServer.GPServer): the CAD export log that the map download writes (MapDownloadNew) and
-- getCADLog/getCADLogNew read, joined to the users and departments of 048's FLOW_USERS, FLOW_USER_ROLE, FLOW_GROUPS.
CREATE TABLE 导出CAD记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    用户ID int NOT NULL,
    导出时间 datetime NOT NULL,
    地图服务名 varchar(50) NOT NULL,
    导出图层 varchar(500) NOT NULL,
    范围 varchar(300) NOT NULL,
    文件名 varchar(300) NOT NULL,
    接收人 varchar(50),
    接收人部门 varchar(50),
    接收人电话 varchar(50),
    用途 varchar(300),
    IP地址 varchar(50)
);

-- The patrol areas (on the patrol connection, here this database) by which the pipe network health and patrol
-- statistics are totalled: the areas in use (ISEXIST 1) of the first kind (AREATYPE 0), each with its polygon.
CREATE TABLE CIV_PATROL_AREA (
    ID int IDENTITY(1,1) PRIMARY KEY,
    NAME nvarchar(100),
    AREAPOLYGON nvarchar(max),
    AREATYPE int,
    ISEXIST int,
    -- 181's patrol standard: the area's route, station, patrollers, parent area, fill and size.
    PathPolygon nvarchar(max),
    Station nvarchar(500),
    UserIDs nvarchar(500),
    UserNames nvarchar(500),
    ParentID int DEFAULT 0,
    FillColor nvarchar(50),
    FillAlpha nvarchar(50),
    Area float,
    PatrolType nvarchar(50)
);

-- The feature classes of the GIS database's pipe networks (072's MPDB_NCLS; on the gdb connection, here this
-- database) that the pipe intersection check (GetPiplineintersection) reads with 059's MPDB_FCLS; each network's
-- edges MNE<NCLSID> (FCLSID, FID, FROMNOD, TONOD, ENABLE) and nodes MNN<NCLSID> (ELEMID, FCLSID, FID, ENABLE),
-- each class's attributes MA<FCLSID> and shapes MF<FCLSID> (FID, data) stand beside them.
CREATE TABLE MPDB_NETFCLS (
    FCLSID int,
    NCLSID int
);
