-- 302_TelnoDex: the event tables and purchase order records that its enterprise reports count
-- (EnterpriseCompanyOper, per station: the station that handles an event, 处理站点) with the work orders and
-- tasks of its task report, and its GIS gathering projects, in their plainest form.

-- The events of each kind: hazards, faults, dangers, third-party works, small relocations, tie-ins and others.
-- The hidden dangers found on a device (by its GIS编号, what was found in 事件内容), which 168's valve and commercial safety check statistics count
-- by the devices' areas (阀门台账表's and 工商户安检信息表's GIS编号 and 区域名称).
CREATE TABLE 事件隐患上报表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件类型 varchar(50), 事件状态 varchar(20), 上报人名称 varchar(50), 上报时间 datetime, 处理站点 varchar(200), 更新时间 datetime, 所属区域 nvarchar(50), GIS编号 nvarchar(50), 事件内容 nvarchar(200));
-- The fault and removal events hold what 168's repair and removal ledger reads (StatisticReport/GetRepairRemoveChangeinfo).
CREATE TABLE 事件故障上报表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 上报人名称 varchar(50), 上报时间 datetime, 处理站点 varchar(200), 更新时间 datetime, 所属区域 nvarchar(50), 事发地址 nvarchar(200), GIS图层 nvarchar(100), 设备类型 nvarchar(50), 事件内容 nvarchar(200), 事件描述 nvarchar(1000), 事件类型 nvarchar(50));
-- 事件险情上报表 also holds what 168's emergency repair ledger reads: the danger's class as confirmed, its description, address and place,
-- the repair's time and its men, the position and the deletion flag.
CREATE TABLE 事件险情上报表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 上报人名称 varchar(50), 上报时间 datetime, 处理站点 varchar(200), 更新时间 datetime, 抢修分类确认 nvarchar(50), 事件描述 nvarchar(1000), 事发地址 nvarchar(200), 险情地点 nvarchar(200), 抢修时间描述 nvarchar(500), 抢险人员 nvarchar(200), 坐标位置 nvarchar(100), 是否删除 int, 所属区域 nvarchar(50));
-- 第三方施工事件表 with the columns 181's third-party construction list reads (the site, station, reporter's ID and department, source, place, kind, position, remark),
-- those of 046's list (上报站点) and of its sync of the site's details into the work order (第三方施工工单表's columns of the same names),
-- and those with which 170 takes the hotline's cases in (GetHotlineEventInfo) and reports their handling back (受理编号);
-- 168's third-party construction control reads its area (所属区域, also of the other event tables its unplanned work statistics count) and the site's safety steps.
CREATE TABLE 第三方施工事件表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 上报人名称 varchar(50), 上报时间 datetime, 处理站点 varchar(200), 更新时间 datetime, 是否删除 int,
    施工点名称 varchar(200), 站点名称 varchar(200), 上报人ID int, 上报人部门 varchar(50), 上报来源 varchar(50), 施工地点 varchar(200), 施工类型 varchar(50), 坐标位置 varchar(100), 备注 varchar(500), 上报站点 varchar(200), 施工行业 varchar(200), 施工方式 varchar(200),
    开工时间 datetime, 计划完工时间 datetime, 建设单位 varchar(200), 建设方联系人 varchar(200), 建设方联系人电话 varchar(200), 施工单位 varchar(200), 施工方联系人 varchar(200), 施工方联系人电话 varchar(200), 现场录音 varchar(500), 现场照片 varchar(500), 专项监护方案 varchar(500), 安全交底告知书 varchar(500),
    安全警示标识 varchar(500), 安全监护联系卡 varchar(500), 安全保护协议 varchar(500), 热线工单编号 varchar(50), 受理编号 varchar(50), 事件类型 varchar(50), 事件内容 varchar(200), 事发地址 varchar(200), 事件描述 varchar(500), 用户电话 varchar(50), 用户名称 varchar(50), 事件来源 varchar(50),
    更新状态 varchar(50), 所属区域 nvarchar(50), 告知函是否签订 nvarchar(10), 是否人工开挖确认管位 nvarchar(10), 是否使用仪器探测确认管位 nvarchar(10), 施工方案是否获取 nvarchar(10), 保护方案是否制定 nvarchar(10), 是否制定应急预案 nvarchar(10));
CREATE TABLE 事件拆改移上报表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 上报人名称 varchar(50), 上报时间 datetime, 处理站点 varchar(200), 更新时间 datetime, 所属区域 nvarchar(50), 事件描述 nvarchar(1000), 类型 nvarchar(50), 事件类型 nvarchar(50));
-- 碰接置换事件表 also holds what 168's SOAP service files (the collision application and the acceptance of its project), its flow interface's state
-- and what its collision ledger reads (the area and the collision's grade).
CREATE TABLE 碰接置换事件表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 上报人名称 varchar(50), 上报时间 datetime, 处理站点 varchar(200), 更新时间 datetime, 上报人部门 nvarchar(50), 上报站点 nvarchar(200), 更新状态 nvarchar(200), 是否置顶 int, 工程编号 nvarchar(50), 工程名称 nvarchar(200), 工程地点 nvarchar(200), 工程范围 nvarchar(200), 工程性质 nvarchar(50), 施工队伍 nvarchar(100), 施工方负责人 nvarchar(50), 设计压力 nvarchar(50), 长度 nvarchar(50), 管道性质 nvarchar(50), 现场管理员 nvarchar(50), 现场管理员电话 nvarchar(50), 现场图片 nvarchar(2000), 已建管道材质及管径 nvarchar(200), 新建管道材质及管径 nvarchar(200), 验收时间 datetime, 验收情况 nvarchar(200), 验收详情 nvarchar(1000), 碰接置换状态 nvarchar(20), 碰接点 nvarchar(200), 碰接点位置 nvarchar(200), 碰接点敷设方式 nvarchar(50), 碰接总体方案 nvarchar(2000), 工程是否具备通气条件 nvarchar(10), 不具备原因 nvarchar(500), 是否立即置换 nvarchar(10), 起止点 nvarchar(200), 申请碰接时间 datetime, 计划碰接开始时间 datetime, 计划碰接结束时间 datetime, 所属区域 nvarchar(50), 碰接等级 nvarchar(20), 是否删除 int);
CREATE TABLE 其他事件上报表 (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 上报人名称 varchar(50), 上报时间 datetime, 处理站点 varchar(200), 更新时间 datetime, 所属区域 nvarchar(50), 事件类型 nvarchar(50));

-- The materials records of a work order (生成采购订单, 删除采购订单...) and their lines with their amounts.
CREATE TABLE CIV_SAP_耗材记录表 (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 varchar(50), 操作类型 varchar(50), 操作时间 datetime, 是否发料失败 int DEFAULT 0, 业务流程编码 nvarchar(50), 操作人 nvarchar(50), 预留号 nvarchar(50), 采购订单号 nvarchar(50), 物料凭证 nvarchar(50));
CREATE TABLE CIV_SAP_耗材记录明细表 (ID int IDENTITY(1,1) PRIMARY KEY, PID int, 金额 decimal(18,2), 耗材ID int, 物料数量 float, 税码 nvarchar(10));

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
CREATE TABLE 阀门台账表 (ID int IDENTITY(1,1) PRIMARY KEY, 设备名称 varchar(100), 所属站点 varchar(200), 是否删除 int, GIS编号 nvarchar(50), 区域名称 nvarchar(100));
CREATE TABLE 阀门任务表 (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 计划ID int, 是否存在 int DEFAULT 1, 是否完成 int, 开始时间 datetime, 结束时间 datetime, 反馈人 nvarchar(50), 完成时间 datetime);
-- The tasks' feedback person and time are those 168's patrol department statistics count (StatisticReport/GetXDepartInfo).
CREATE TABLE 调压器台账表 (ID int IDENTITY(1,1) PRIMARY KEY, 设备名称 varchar(100), 所属站点 varchar(200), 是否删除 int);
CREATE TABLE 调压器任务表 (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 计划ID int, 是否存在 int DEFAULT 1, 是否完成 int, 开始时间 datetime, 结束时间 datetime, 反馈人 nvarchar(50), 完成时间 datetime);
CREATE TABLE 工商户安检信息表 (ID int IDENTITY(1,1) PRIMARY KEY, 用户名称 varchar(100), 所属站点 varchar(200), 是否删除 int, GIS编号 nvarchar(50));
CREATE TABLE 工商户安检任务表 (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 计划ID int, 是否存在 int DEFAULT 1, 是否完成 int, 开始时间 datetime, 结束时间 datetime, 反馈人 nvarchar(50), 完成时间 datetime);
CREATE TABLE 工商户表具检定信息表 (ID int IDENTITY(1,1) PRIMARY KEY, 用户名称 varchar(100), 所属站点 varchar(200), 是否删除 int);
CREATE TABLE 工商户表具检定任务表 (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 计划ID int, 是否存在 int DEFAULT 1, 是否完成 int, 开始时间 datetime, 结束时间 datetime);
