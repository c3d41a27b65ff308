-- 026's general project service (rest/services/generalporject.svc): the burst pipes' frequency colours (BURST_SHOW_SETTING)
-- and the valve open/close request events (阀门启闭申请事件表) whose valves AddValveOrderInfo keeps in 011's 阀门开关信息表,
-- with their order in 083's 工单流程状态表.
CREATE TABLE BURST_SHOW_SETTING (
    ID int IDENTITY(1,1) PRIMARY KEY,
    burstmin varchar(50),
    burstmax varchar(50),
    color varchar(50),
    remark varchar(200)
);

CREATE TABLE 阀门启闭申请事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 varchar(50)
);

-- The water meters and valves of a meter box (表箱, a gathered point of 302's CIV_PATROL_ATT_REPORT by its 业务编码, its
-- counts in its NewAtt): GetMeterBoxInnerDevice, UpdateMeterBoxInnerDeviceCount, DeleteWaterMeterDevice, DeleteValveDevice.
-- The shown attributes beyond these are the data dictionary's 手持参数配置/表箱水表显示字段 and 表箱阀门显示字段.
CREATE TABLE 表箱内水表属性信息 (
    OID int IDENTITY(1,1) PRIMARY KEY,
    业务编码 varchar(50),
    父级业务编码 varchar(50),
    水表口径 varchar(50)
);

CREATE TABLE 表箱内阀门属性信息 (
    OID int IDENTITY(1,1) PRIMARY KEY,
    业务编码 varchar(50),
    父级业务编码 varchar(50),
    水表业务编码 varchar(50),
    阀门口径 varchar(50)
);

-- The geometry of a gathered point or line reported through the case manager (GisUpdateReport, its report_id the
-- CIV_PATROL_ATT_REPORT row), which QueryGisUpdateData finds by position (STWithin a buffer of the point).
CREATE TABLE CIV_PATROL_ATT_REPORT_GEOM (
    ID int IDENTITY(1,1) PRIMARY KEY,
    report_id int,
    geom geometry
);

-- The work sheet platform's orders of the events (QDProject/GetCaseNumberByEventNo asks the platform for the number of each
-- pushed event's order id, QDProject/CaseStatusUpdate takes the platform's state of an order): the order's id and number on
-- the water supply events (on the patrol repair events in 094_CityServerCalriTra_026.sql).
CREATE TABLE 供水巡检维修事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 varchar(50),
    事件状态 nvarchar(20),
    对接工单ID varchar(50),
    对接工单编号 varchar(100)
);

-- The unified platform's organisations, users and their memberships, which SyncUserAddData reads through the linked server
-- SQL (OPENQUERY(SQL, ...), run on this database) and adds to FLOW_GROUPS and FLOW_USERS where missing.
CREATE TABLE tb_sys_org (
    id int PRIMARY KEY,
    name nvarchar(100),
    parent_id int,
    remark nvarchar(200)
);
CREATE TABLE tb_sys_user (
    id int PRIMARY KEY,
    username nvarchar(50),
    real_name nvarchar(50),
    mobile nvarchar(20),
    email nvarchar(100),
    remark nvarchar(200)
);
CREATE TABLE tb_sys_org_user (
    org_id int,
    user_id int
);
