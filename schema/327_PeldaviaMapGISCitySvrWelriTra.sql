-- 327's water meter queries read the GIS database's tables: the catalog of point classes (059's MPDB_FCLS) and of
-- attribute classes (MPDB_OCLS) gives each class's number, and class n keeps its shapes in MFn (FID, bounding box) and
-- its attributes in MAn (OID). The classes that ConfCenter/CityInterface/Conf/CityInterface/Config.xml names:
-- 水表 (the users' meters, UserSFCls), 接水点 (the connection points and larger meters, GroupSFCls), 用户 (the users
-- hanging on a connection point, UserOCls) and 考核表 (the district meters above them, HighLevelSFCls).
CREATE TABLE MPDB_OCLS (
    OCLSID int PRIMARY KEY,
    Name nvarchar(100)
);

INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (32701, N'水表');
INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (32702, N'接水点');
INSERT INTO MPDB_OCLS (OCLSID, Name) VALUES (32703, N'用户');
INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (32704, N'考核表');

CREATE TABLE MF32701 (
    FID bigint,
    XMIN float,
    YMIN float,
    XMAX float,
    YMAX float
);

CREATE TABLE MA32701 (
    OID bigint,
    用户号 nvarchar(50),
    上一级用户号 nvarchar(50),
    户名 nvarchar(100),
    抄表号 nvarchar(50),
    装表位置 nvarchar(200),
    接水点编号 nvarchar(50)
);

CREATE TABLE MF32702 (
    FID bigint,
    XMIN float,
    YMIN float,
    XMAX float,
    YMAX float
);

CREATE TABLE MA32702 (
    OID bigint,
    用户号 nvarchar(50),
    上一级用户号 nvarchar(50),
    户名 nvarchar(100),
    抄表号 nvarchar(50),
    装表位置 nvarchar(200),
    接水点编号 nvarchar(50)
);

CREATE TABLE MA32703 (
    OID bigint,
    用户号 nvarchar(50),
    上一级用户号 nvarchar(50),
    户名 nvarchar(100),
    抄表号 nvarchar(50),
    装表位置 nvarchar(200),
    接水点编号 nvarchar(50)
);

CREATE TABLE MF32704 (
    FID bigint,
    XMIN float,
    YMIN float,
    XMAX float,
    YMAX float
);

CREATE TABLE MA32704 (
    OID bigint,
    用户号 nvarchar(50),
    上一级用户号 nvarchar(50),
    户名 nvarchar(100),
    抄表号 nvarchar(50),
    装表位置 nvarchar(200),
    接水点编号 nvarchar(50)
);
