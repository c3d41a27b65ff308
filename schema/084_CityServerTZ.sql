-- Tables of 084_CityServerTZ (CityServer.TZ). On its TZ_CLDB connection (here this database): the materials' word book
-- (WBNAME materialType, materialName, materialSpec, materialUnit; a name's WBVAL3 is its type's WBNO, a specification's
-- WBVAL1, WBVAL3 and WBVAL4 its type's, name's and unit's), whose new rows the service inserts by place: the columns it
-- never names (the 6th, 9th, 11th and 12th) are named here only for their place. On the main connection: the burst repairs'
-- work orders and their hotline bills, the materials used on them, the departments' hotline codes and the burst repair events.
CREATE TABLE TB_SYS_WORDBOOK (
    WBNO nvarchar(50),
    WBNAME nvarchar(50),
    WBVAL1 nvarchar(50),
    WBVAL2 nvarchar(200),
    WBVAL3 nvarchar(50),
    WBFLAG nvarchar(10),
    UPDATEMAN nvarchar(50),
    UPDATETIME datetime,
    WBEXTRA1 nvarchar(50),
    STATE int,
    WBEXTRA2 nvarchar(50),
    WBDESC nvarchar(50),
    WBVAL4 nvarchar(50),
    DATAFROM int
);

CREATE TABLE 爆漏维修工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    热线单据编号 nvarchar(50),
    上报时间 datetime,
    维修开始时间 datetime,
    维修完成时间 datetime,
    维修人员 nvarchar(100),
    发生地址 nvarchar(200),
    反映问题大类 nvarchar(50),
    反映问题小类 nvarchar(50),
    反映来源 nvarchar(50),
    口径 nvarchar(50),
    备注 nvarchar(500)
);

CREATE TABLE 材料信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    材料类型 nvarchar(50),
    材料名称 nvarchar(100),
    材料规格 nvarchar(100),
    材料单位 nvarchar(20),
    数量 nvarchar(20),
    录入时间 datetime,
    录入人 nvarchar(50),
    录入部门 nvarchar(100),
    批次号 nvarchar(50),
    是否删除 int
);

-- The burst repair events (爆漏维修事件) that the repair forms and the event statistics read beside 082's 热线事件表.
CREATE TABLE 爆漏维修事件 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件名称 nvarchar(50),
    事件状态 nvarchar(20),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(100),
    上报时间 datetime,
    更新时间 datetime,
    上报站点 nvarchar(200),
    处理站点 nvarchar(200),
    更新状态 nvarchar(200),
    坐标位置 nvarchar(100),
    地址 nvarchar(200),
    反映问题大类 nvarchar(50),
    反映问题小类 nvarchar(50),
    GIS图层 nvarchar(100),
    现场图片 nvarchar(1000),
    备注 nvarchar(500),
    是否删除 int
);

CREATE TABLE 部门信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    部门名称 nvarchar(100),
    部门编号 nvarchar(50)
);
