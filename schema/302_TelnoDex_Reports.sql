-- 302_TelnoDex: the event tables and purchase order records that its enterprise reports count
-- (EnterpriseCompanyOper, per station: the station that handles an event, 处理站点) with the work orders and
-- tasks of its task report, and its GIS gathering projects, in their plainest form.

-- The events of each kind: hazards, faults, dangers, third-party works, small relocations, tie-ins and others.
CREATE TABLE 事件隐患上报表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件类型 varchar(50), 事件状态 varchar(20), 上报人名称 varchar(50), 上报时间 datetime, 处理站点 varchar(200), 更新时间 datetime);
CREATE TABLE 事件故障上报表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 上报人名称 varchar(50), 上报时间 datetime, 处理站点 varchar(200), 更新时间 datetime);
CREATE TABLE 事件险情上报表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 上报人名称 varchar(50), 上报时间 datetime, 处理站点 varchar(200), 更新时间 datetime);
-- 第三方施工事件表 with the columns 181's third-party construction list reads (the site, station, reporter's ID and department, source, place, kind, position, remark),
-- those of 046's list (上报站点) and of its sync of the site's details into the work order (第三方施工工单表's columns of the same names),
-- and those with which 170 takes the hotline's cases in (GetHotlineEventInfo) and reports their handling back (受理编号).
CREATE TABLE 第三方施工事件表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 上报人名称 varchar(50), 上报时间 datetime, 处理站点 varchar(200), 更新时间 datetime, 是否删除 int,
    施工点名称 varchar(200), 站点名称 varchar(200), 上报人ID int, 上报人部门 varchar(50), 上报来源 varchar(50), 施工地点 varchar(200), 施工类型 varchar(50), 坐标位置 varchar(100), 备注 varchar(500), 上报站点 varchar(200), 施工行业 varchar(200), 施工方式 varchar(200),
    开工时间 datetime, 计划完工时间 datetime, 建设单位 varchar(200), 建设方联系人 varchar(200), 建设方联系人电话 varchar(200), 施工单位 varchar(200), 施工方联系人 varchar(200), 施工方联系人电话 varchar(200), 现场录音 varchar(500), 现场照片 varchar(500), 专项监护方案 varchar(500), 安全交底告知书 varchar(500),
    安全警示标识 varchar(500), 安全监护联系卡 varchar(500), 安全保护协议 varchar(500), 热线工单编号 varchar(50), 受理编号 varchar(50), 事件类型 varchar(50), 事件内容 varchar(200), 事发地址 varchar(200), 事件描述 varchar(500), 用户电话 varchar(50), 用户名称 varchar(50), 事件来源 varchar(50),
    更新状态 varchar(50));
CREATE TABLE 事件拆改移上报表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 上报人名称 varchar(50), 上报时间 datetime, 处理站点 varchar(200), 更新时间 datetime);
CREATE TABLE 碰接置换事件表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 上报人名称 varchar(50), 上报时间 datetime, 处理站点 varchar(200), 更新时间 datetime);
CREATE TABLE 其他事件上报表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 上报人名称 varchar(50), 上报时间 datetime, 处理站点 varchar(200), 更新时间 datetime);

-- The materials records of a work order (生成采购订单, 删除采购订单...) and their lines with their amounts.
CREATE TABLE CIV_SAP_耗材记录表 (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 varchar(50), 操作类型 varchar(50), 操作时间 datetime, 是否发料失败 int DEFAULT 0);
CREATE TABLE CIV_SAP_耗材记录明细表 (ID int IDENTITY(1,1) PRIMARY KEY, PID int, 金额 decimal(18,2));

-- The GIS gathering projects (GisGatherOper; 026 and 028 read them too): the event and work order a project
-- gathers for, who gathers, whether its gathering is finished with the range it covers, and whether its point
-- and line tables were exported. Its GIS data are the CIV_PATROL_ATT_REPORT rows whose ProjectID is its ID.
CREATE TABLE CIV_PATROL_ATT_PROJECT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 varchar(50),
    工单编号 varchar(50),
    事件名称 varchar(50),
    事件状态 varchar(20),
    工程名称 varchar(200),
    工程状态 varchar(50),
    上报人名称 varchar(50),
    上报人部门 varchar(50),
    上报时间 datetime,
    采集人名称 varchar(50),
    处理站点 varchar(200),
    更新状态 varchar(50),
    更新时间 datetime,
    IsUpdate int DEFAULT 0,
    BoundRect varchar(max),
    IsGatherFinish int DEFAULT 0,
    IsExportedPointLineTable varchar(10),
    是否删除 int,
    -- 028's gathering projects: the project's place, range and network class, the stations it was reported from, where
    -- it came from (来源: 点线表导入, 历史成果导入, 开放接口), who audited it and for which department it was committed,
    -- who handled its pipes' connection and hook-up conflicts and when.
    坐标位置 varchar(200),
    采集范围 varchar(max),
    NetworkClass varchar(50),
    上报站点 varchar(200),
    来源 varchar(50),
    审批人 varchar(50),
    审批时间 datetime,
    审批意见 varchar(500),
    审核部门 varchar(200),
    连接人 varchar(50),
    连接时间 datetime,
    挂接人 varchar(50),
    挂接时间 datetime
);

-- The work orders of the events (each joined to its event through 工单流程状态表) and the maintenance and
-- inspection tasks with their devices (the task's 计划ID is the device's ID), that the task report counts.
CREATE TABLE 第三方施工工单表 (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 varchar(50), 施工地点 varchar(200), 施工点名称 varchar(200), 施工类型 varchar(200), 施工行业 varchar(200), 施工方式 varchar(200), 开工时间 datetime, 计划完工时间 datetime,
    建设单位 varchar(200), 建设方联系人 varchar(200), 建设方联系人电话 varchar(200), 施工单位 varchar(200), 施工方联系人 varchar(200), 施工方联系人电话 varchar(200), 备注 varchar(500), 现场录音 varchar(500), 现场照片 varchar(500), 专项监护方案 varchar(500), 安全交底告知书 varchar(500), 安全警示标识 varchar(500),
    安全监护联系卡 varchar(500), 安全保护协议 varchar(500), 巡线计划描述 nvarchar(500), 施工详情 nvarchar(500));
CREATE TABLE 碰接执行工单表 (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 varchar(50));
CREATE TABLE 管网及设备维修执行工单表 (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 varchar(50));
CREATE TABLE 拆改移执行工单表 (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 varchar(50));
CREATE TABLE 阀门台账表 (ID int IDENTITY(1,1) PRIMARY KEY, 设备名称 varchar(100), 所属站点 varchar(200), 是否删除 int);
CREATE TABLE 阀门任务表 (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 计划ID int, 是否存在 int DEFAULT 1, 是否完成 int, 开始时间 datetime, 结束时间 datetime);
CREATE TABLE 调压器台账表 (ID int IDENTITY(1,1) PRIMARY KEY, 设备名称 varchar(100), 所属站点 varchar(200), 是否删除 int);
CREATE TABLE 调压器任务表 (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 计划ID int, 是否存在 int DEFAULT 1, 是否完成 int, 开始时间 datetime, 结束时间 datetime);
CREATE TABLE 工商户安检信息表 (ID int IDENTITY(1,1) PRIMARY KEY, 用户名称 varchar(100), 所属站点 varchar(200), 是否删除 int);
CREATE TABLE 工商户安检任务表 (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 计划ID int, 是否存在 int DEFAULT 1, 是否完成 int, 开始时间 datetime, 结束时间 datetime);
CREATE TABLE 工商户表具检定信息表 (ID int IDENTITY(1,1) PRIMARY KEY, 用户名称 varchar(100), 所属站点 varchar(200), 是否删除 int);
CREATE TABLE 工商户表具检定任务表 (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 计划ID int, 是否存在 int DEFAULT 1, 是否完成 int, 开始时间 datetime, 结束时间 datetime);
