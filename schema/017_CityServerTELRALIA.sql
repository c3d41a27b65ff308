-- 017's repair materials (rest/services/telralia.svc): the material library (维修_材料库: type, name, spec and unit)
-- and the materials a case used (维修_工单材料使用表). Its district metered areas are 019's tables, its cases 302's.
CREATE TABLE 维修_材料库 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    材料类型 nvarchar(100),
    材料名称 nvarchar(100),
    材料规格 nvarchar(100),
    单位 nvarchar(20),
    是否删除 int
);

CREATE TABLE 维修_工单材料使用表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    数量 nvarchar(20),
    操作人 nvarchar(50),
    操作时间 datetime,
    材料类型 nvarchar(100),
    材料名称 nvarchar(100),
    材料规格 nvarchar(100),
    单位 nvarchar(20),
    是否删除 int
);

-- The revenue database's meter cards and their monthly readings, which SyncZSUserData reads through the linked server
-- [192.168.9.105].[water] (the stand-in's own database; its "userdb" connection, the meters WaterMeterInfo and the
-- year's readings WaterUseInfo<year>, is this database too).
CREATE TABLE IMETERCARD (
    c_cardno varchar(50),
    c_cardname nvarchar(200),
    c_contname nvarchar(100),
    c_contcell varchar(50),
    c_conttel varchar(50),
    i_cardstatus int,
    i_cardtype int,
    i_factory int,
    i_metersort int,
    i_caliber int,
    c_cardaddr nvarchar(500),
    c_metermark varchar(50),
    d_createDATE datetime,
    c_stcode varchar(10)
);

CREATE TABLE RREADRECORD (
    C_CARDNO varchar(50),
    I_READYEAR int,
    I_READMONTH int,
    I_READTYPE int,
    D_READDATE datetime,
    I_OPERID int,
    I_READDEGREE0 float,
    I_READDEGREE float,
    I_READQUANTITY float,
    I_READINDEX bigint
);
