-- 168 MapgisCity_PatrolRepair_Lordazo: its tables, as its code reads and writes them.
-- The ERP's (SAP) master data as the part keeps it: materials (WL_BASIC, by works and store in WL_Relation), suppliers (GYS_BASIC,
-- by company in GYS_Relation), the enterprises, their companies and works, their databases (the master data is distributed to them),
-- the stations' works, stores and cost centres, the business types (movement types, business area, cost centre wanted), the
-- purchase organisation of a works.
CREATE TABLE WL_BASIC (
    MATNR nvarchar(50) NULL,
    MAKTX nvarchar(200) NULL,
    MATKL nvarchar(50) NULL,
    WGBEZ nvarchar(100) NULL,
    MEINS nvarchar(20) NULL,
    MSEHT nvarchar(50) NULL,
    MTART nvarchar(20) NULL,
    LVORM nvarchar(10) NULL,
    STARTTIME datetime NULL,
    UPDATETIME datetime NULL
);

CREATE TABLE WL_Relation (
    ID int IDENTITY(1,1) PRIMARY KEY,
    MATNR nvarchar(50) NULL,
    WERKS nvarchar(50) NULL,
    NAME1 nvarchar(100) NULL,
    LGORT nvarchar(50) NULL,
    LGOBE nvarchar(100) NULL,
    STARTTIME datetime NULL
);

CREATE TABLE GYS_BASIC (
    LIFNR nvarchar(50) NULL,
    NAME1 nvarchar(200) NULL,
    LOEVM nvarchar(10) NULL,
    STARTTIME datetime NULL,
    UPDATETIME datetime NULL
);

CREATE TABLE GYS_Relation (
    ID int IDENTITY(1,1) PRIMARY KEY,
    LIFNR nvarchar(50) NULL,
    BUKRS nvarchar(50) NULL,
    BUTXT nvarchar(100) NULL,
    STARTTIME datetime NULL
);

CREATE TABLE CIV_SAP_企业数据库配置表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    企业代码 nvarchar(50) NULL,
    企业名称 nvarchar(100) NULL,
    数据库IP nvarchar(100) NULL,
    数据库名称 nvarchar(100) NULL,
    用户名 nvarchar(50) NULL,
    密码 nvarchar(50) NULL
);

CREATE TABLE CIV_SAP_企业公司关系表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    企业代码 nvarchar(50) NULL,
    公司代码 nvarchar(50) NULL,
    工厂代码 nvarchar(50) NULL
);

CREATE TABLE CIV_SAP_属地对应表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    站点名称 nvarchar(100) NULL,
    企业代码 nvarchar(50) NULL,
    企业名称 nvarchar(100) NULL,
    公司代码 nvarchar(50) NULL,
    公司名称 nvarchar(100) NULL,
    工厂代码 nvarchar(50) NULL,
    工厂名称 nvarchar(100) NULL,
    物料库代码 nvarchar(50) NULL,
    物料库名称 nvarchar(100) NULL,
    成本中心代码 nvarchar(50) NULL,
    成本中心名称 nvarchar(100) NULL
);

CREATE TABLE CIV_SAP_业务类型表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    业务流程编码 nvarchar(200) NULL,
    操作类型 nvarchar(50) NULL,
    类型 nvarchar(50) NULL,
    业务范围 nvarchar(50) NULL,
    移动类型代码 nvarchar(50) NULL,
    采购订单物料编号 nvarchar(50) NULL,
    有无成本中心 int NULL
);

-- Its first column is what the purchase order reads of a works (SELECT * ... scalar): the purchase organisation.
CREATE TABLE CIV_SAP_采购组织工厂表 (
    采购组织 nvarchar(50) NULL,
    工厂 nvarchar(50) NULL
);

-- A work order's materials and purchases: the consumables its operations name and what it has taken of each (the operations and
-- their lines, CIV_SAP_耗材记录表 and _耗材记录明细表, are 302's reports' tables, in schema/302_TelnoDex_Reports.sql, with the
-- columns 168 writes).
CREATE TABLE CIV_SAP_耗材实体表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    公司代码 nvarchar(50) NULL,
    公司名称 nvarchar(100) NULL,
    工厂代码 nvarchar(50) NULL,
    工厂名称 nvarchar(100) NULL,
    成本中心代码 nvarchar(50) NULL,
    成本中心名称 nvarchar(100) NULL,
    物料库代码 nvarchar(50) NULL,
    物料库名称 nvarchar(100) NULL,
    物料组代码 nvarchar(50) NULL,
    物料组名称 nvarchar(100) NULL,
    物料代码 nvarchar(50) NULL,
    物料名称 nvarchar(200) NULL,
    物料单位 nvarchar(20) NULL,
    供应商代码 nvarchar(50) NULL,
    供应商名称 nvarchar(200) NULL
);

CREATE TABLE CIV_SAP_工单耗材结果表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50) NULL,
    耗材ID int NULL,
    物料数量 float NULL,
    耗材类型 nvarchar(20) NULL,
    金额 float NULL,
    税码 nvarchar(10) NULL,
    操作时间 nvarchar(50) NULL,
    操作人 nvarchar(50) NULL,
    采购订单号 nvarchar(50) NULL,
    物料凭证 nvarchar(50) NULL,
    是否已删除 int NULL
);

-- The commercial users' indoor replacements that the SOAP service files in an enterprise's database (IndoorReplacement; the
-- flow interface hands a handled one on), and the meters of a replacement project's acceptance (置换表具记录表 when it is filed,
-- 工商户置换表具记录表 when it is filed again).
CREATE TABLE 工商户户内置换事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件名称 nvarchar(50),
    事件状态 nvarchar(20),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(50),
    上报站点 nvarchar(200),
    上报时间 datetime,
    处理站点 nvarchar(200),
    更新时间 datetime,
    更新状态 nvarchar(200),
    是否置顶 int,
    工程编号 nvarchar(50),
    触发条件 nvarchar(50),
    发起人 nvarchar(50),
    用户名称 nvarchar(100),
    用气地址 nvarchar(200),
    用户类别 nvarchar(50),
    联系人 nvarchar(50),
    联系电话 nvarchar(50),
    计划开始时间 datetime,
    计划完成时间 datetime,
    -- the replacement ledger's (StatisticReport/GetPermuteInfo)
    所属区域 nvarchar(50),
    位置 nvarchar(200),
    置换类型 nvarchar(50),
    工程名称 nvarchar(200),
    工程地点 nvarchar(200),
    是否删除 int
);

CREATE TABLE 置换表具记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    类型 nvarchar(50),
    型号 nvarchar(50)
);

CREATE TABLE 工商户置换表具记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    类型 nvarchar(50),
    型号 nvarchar(50)
);

-- The collision plans' work orders (by the collision's grade), which the technicians' statistics count (StatisticReport/GetTechRoleInfo).
CREATE TABLE 碰接方案工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    碰接等级 nvarchar(20)
);

-- The commercial users' meter reading ledger (by maintenance area) and its tasks, as 302's other maintenance ledgers and tasks,
-- which the meter reading statistics (StatisticReport/GetGSHMeterReadingInfo) and the patrol department statistics count.
CREATE TABLE 工商户抄表信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    用户名称 nvarchar(100),
    所属站点 nvarchar(200),
    区域名称 nvarchar(100),
    是否删除 int
);

CREATE TABLE 工商户抄表任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    任务编号 nvarchar(50),
    计划ID int,
    是否存在 int DEFAULT 1,
    是否完成 int,
    开始时间 datetime,
    结束时间 datetime,
    反馈人 nvarchar(50),
    完成时间 datetime
);

-- The commercial users' meters verified, removed and fitted (StatisticReport/GetMaintainGroupInfo counts them by person).
CREATE TABLE 工商户表具检定记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    检定人 nvarchar(50),
    拆表人 nvarchar(50),
    装表人 nvarchar(50),
    检定时间 datetime
);
