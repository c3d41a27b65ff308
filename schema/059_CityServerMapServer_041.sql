-- 041's hydrant jobs (TimeRequestOper.UpdateSFSNumberOnTime, UpdateSFSArea) on the GIS database (the gdb connection,
-- here this database): the hydrant layer 市政消防栓 (the jobs' default) in the catalog of classes (059's MPDB_FCLS) and its
-- features' attributes MA<FCLSID>: the feature, its GIS number, hydrant number, area and coordinates.
INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (4101, N'市政消防栓');
CREATE TABLE MA4101 (
    OID bigint IDENTITY(1,1) PRIMARY KEY,
    编号 nvarchar(50),
    GIS编号 nvarchar(50),
    消防栓编号 nvarchar(50),
    所属区域 nvarchar(50),
    横座标 float,
    纵座标 float
);
-- The hydrant layer 消火栓 of the map service rv041map (mapdrawing's document) in its GIS database (the connection rv041mapDB, here this database), whose
-- running years MaintainEquipRuningLife reckons from the build date field that the dictionary <map>管网年限计算字段配置 names.
INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (4103, N'消火栓');
CREATE TABLE MA4103 (
    OID bigint PRIMARY KEY,
    编号 nvarchar(50),
    运行年限 int,
    建设年代 nvarchar(20)
);
