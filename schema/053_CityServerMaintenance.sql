-- 053's equipment maintenance (CityServer.Maintenance): the plans (设备管理_养护计划模板表) and their devices
-- (设备管理_养护计划设备点表), the tasks made from them (设备管理_养护任务表, 任务编号 RWYH<ID>) and their device points
-- (设备管理_养护任务设备点表: reached, fed back), a department's feedback on a task (设备管理_部门巡检反馈表), the
-- departments' QR codes (设备管理_部门二维码信息表), every device's life cycle (设备管理_设备生命周期记录表: 入库, 调拨,
-- 维修, 养护, 报废...), and a ledger table (设备管理_设备台账表_设备) as 设备养护配置表 names ledgers for its businesses.
-- The configuration (设备养护配置表, 设备养护反馈配置表, 设备关系配置表, 工单表字段配置表) is 062's; the cycles are 181's.
CREATE TABLE 设备管理_养护计划模板表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    计划编号 nvarchar(50),
    计划名称 nvarchar(200),
    计划开始时间 datetime,
    计划结束时间 datetime,
    StartMonth nvarchar(50),
    StartWeek nvarchar(50),
    StartWeekday nvarchar(50),
    执行周期 nvarchar(50),
    执行周期ID int,
    执行人 nvarchar(500),
    执行人ID nvarchar(500),
    创建时间 datetime,
    创建人 nvarchar(50),
    所属站点 nvarchar(500),
    备注 nvarchar(500),
    是否删除 int
);

CREATE TABLE 设备管理_养护计划设备点表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    计划ID int,
    设备ID int,
    设备名称 nvarchar(200),
    设备编号 nvarchar(100),
    设备业务名称 nvarchar(100),
    设备类别 nvarchar(100),
    设备记录表 nvarchar(100),
    需要反馈 int,
    需要扫码 int,
    所属部门 nvarchar(100),
    规格型号 nvarchar(100),
    安装地点 nvarchar(200),
    是否删除 int
);

CREATE TABLE 设备管理_养护任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    计划ID int,
    任务编号 nvarchar(50),
    任务类型 nvarchar(50),
    任务名称 nvarchar(200),
    任务开始时间 datetime,
    任务结束时间 datetime,
    执行人Id nvarchar(500),
    执行人 nvarchar(500),
    执行周期 nvarchar(50),
    创建时间 datetime,
    创建人 nvarchar(50),
    任务状态 nvarchar(50),
    所属站点 nvarchar(500),
    备注 nvarchar(500),
    是否删除 int
);

CREATE TABLE 设备管理_养护任务设备点表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    计划ID int,
    任务ID int,
    设备ID int,
    设备名称 nvarchar(200),
    设备编号 nvarchar(100),
    设备业务名称 nvarchar(100),
    设备类别 nvarchar(100),
    设备记录表 nvarchar(100),
    设备巡检状态 nvarchar(50),
    需要反馈 int,
    需要扫码 int,
    是否到位 int,
    到位人 nvarchar(50),
    到位时间 datetime,
    是否反馈 int,
    反馈人 nvarchar(50),
    反馈时间 datetime,
    反馈手机型号 nvarchar(100),
    所属部门 nvarchar(100),
    责任人 nvarchar(50),
    规格型号 nvarchar(100),
    安装地点 nvarchar(200),
    是否删除 int
);

CREATE TABLE 设备管理_部门巡检反馈表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    任务ID int,
    部门名称 nvarchar(100),
    图片 nvarchar(1000),
    反馈人 nvarchar(50),
    反馈时间 datetime,
    备注 nvarchar(500)
);

CREATE TABLE 设备管理_部门二维码信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    部门名称 nvarchar(100),
    二维码 nvarchar(500),
    创建人 nvarchar(50),
    创建时间 datetime,
    是否删除 int
);

CREATE TABLE 设备管理_设备生命周期记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    业务类型 nvarchar(100),
    设备ID int,
    设备名称 nvarchar(200),
    操作类型 nvarchar(50),
    操作人 nvarchar(50),
    操作时间 datetime,
    操作描述 nvarchar(500),
    操作详情记录表 nvarchar(100),
    操作详情记录ID nvarchar(50),
    上报人 nvarchar(50),
    PCUrl nvarchar(1000),
    AppUrl nvarchar(1000),
    是否删除 int
);

CREATE TABLE 设备管理_设备台账表_设备 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    业务名称 nvarchar(100),
    设备类别 nvarchar(100),
    TYPEID int,
    设备名称 nvarchar(200),
    设备编号 nvarchar(100),
    父设备ID int,
    所属部门 nvarchar(100),
    所属站点 nvarchar(200),
    规格型号 nvarchar(100),
    安装地点 nvarchar(200),
    状态 nvarchar(50),
    故障 nvarchar(50),
    责任人 nvarchar(50),
    启用时间 datetime,
    报废时间 datetime,
    上次养护时间 datetime,
    二维码 nvarchar(500),
    附件 nvarchar(1000),
    GIS编号 nvarchar(100),
    GIS图层 nvarchar(100),
    坐标位置 nvarchar(200),
    是否删除 int
);

-- A business's device feedback table (设备养护反馈配置表's 设备反馈表; 033's reports read its 设备综合评价): each row a
-- device point's feedback, by 任务设备点ID.
CREATE TABLE 设备管理_设备巡检反馈表_设备 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    任务设备点ID int,
    设备综合评价 nvarchar(100),
    检查情况 nvarchar(1000),
    图片 nvarchar(1000),
    备注 nvarchar(500)
);

-- The repair records (an event table: 053's addRepairRecord links its devices by 事件编号, the life cycle's 维修 names a
-- record by its ID; 033's device services fill the rest).
CREATE TABLE 设备管理_维修记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    工单编号 nvarchar(50),
    flowId nvarchar(50),
    资产号 nvarchar(100),
    设备名称 nvarchar(200),
    型号规格 nvarchar(100),
    业务名称 nvarchar(100),
    故障描述 nvarchar(1000),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(100),
    上报时间 datetime,
    维修时间 datetime,
    事件状态 nvarchar(50)
);
