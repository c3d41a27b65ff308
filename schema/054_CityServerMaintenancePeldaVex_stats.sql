-- 054 PeldaVex: the tables its statistics (StatisticsManageOper) read, with the columns their SQL and readers name:
-- the drainage facilities' ledgers, their maintenance tasks and periodic check records, the problem events of the devices,
-- tunnels, pump stations and weirs with their work orders, the illegal drainage and construction-site events, the police
-- (waterlogging) reports and their rescue orders, the flood-season preparations and the large maintenance projects;
-- and the devices' defect records that EquipmentOpr reads (their number and place; it lists whatever other columns they hold).

CREATE TABLE 违法排水问题事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(200),
    工地名称 nvarchar(200),
    工地类别 nvarchar(200),
    工地地点 nvarchar(200),
    事件内容 nvarchar(1000),
    整改措施 nvarchar(200),
    上报人名称 nvarchar(200),
    上报时间 datetime,
    现场图片 nvarchar(1000),
    事件状态 nvarchar(200),
    是否删除 int,
    影响设施 nvarchar(200),
    责任单位及联系电话 nvarchar(200),
    位置 nvarchar(200),
    事件类型 nvarchar(200),
    工单编号 nvarchar(200)
);

CREATE TABLE 违法问题处置信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(200),
    是否发放整改通知书 nvarchar(200),
    核实人 nvarchar(200),
    核实时间 datetime,
    整改中图片 nvarchar(1000),
    整改后图片 nvarchar(1000),
    核实意见 nvarchar(1000)
);

CREATE TABLE 建设工地事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工地类别 nvarchar(200),
    工单编号 nvarchar(200),
    事件编号 nvarchar(200),
    工地地点 nvarchar(200)
);

CREATE TABLE 建设工地工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(200),
    工地名称 nvarchar(200),
    施工单位 nvarchar(200),
    施工单位联系人 nvarchar(200)
);

CREATE TABLE 井水位定期检查记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    GIS编号 nvarchar(200),
    反馈时间 datetime,
    位置 nvarchar(200),
    带压高度 nvarchar(200),
    GIS坐标 nvarchar(200),
    反馈人 nvarchar(200),
    反馈人部门 nvarchar(200),
    备注 nvarchar(200),
    病害 nvarchar(200),
    站点 nvarchar(200),
    井底深 nvarchar(200),
    水位 nvarchar(200),
    水至路面 nvarchar(200),
    管段口径 nvarchar(200),
    运行状况 nvarchar(200),
    监测日期 datetime
);

CREATE TABLE 检查井定期巡查表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    反馈时间 datetime,
    处置建议 nvarchar(200),
    病害 nvarchar(200),
    位置 nvarchar(200),
    GIS坐标 nvarchar(200),
    GIS编号 nvarchar(200),
    反馈人 nvarchar(200),
    反馈人部门 nvarchar(200),
    备注 nvarchar(200),
    站点 nvarchar(200),
    井内拍摄 nvarchar(200),
    带压高度 nvarchar(200),
    水位 nvarchar(200),
    水至路面 nvarchar(200),
    运行状况 nvarchar(200)
);

CREATE TABLE 倒虹管定期检查记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    反馈时间 datetime,
    处置建议 nvarchar(200),
    病害 nvarchar(200),
    位置 nvarchar(200),
    GIS坐标 nvarchar(200),
    GIS编号 nvarchar(200),
    反馈人 nvarchar(200),
    反馈人部门 nvarchar(200),
    备注 nvarchar(200),
    站点 nvarchar(200),
    上游井号 nvarchar(200),
    下游井号 nvarchar(200),
    拍照 nvarchar(200),
    水位差 nvarchar(200)
);

CREATE TABLE 闸阀定期检查记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    处置建议 nvarchar(200),
    病害 nvarchar(200),
    反馈时间 datetime,
    位置 nvarchar(200),
    GIS坐标 nvarchar(200),
    GIS编号 nvarchar(200),
    反馈人 nvarchar(200),
    反馈人部门 nvarchar(200),
    备注 nvarchar(200),
    站点 nvarchar(200),
    拍照 nvarchar(200)
);

CREATE TABLE 管道定期检查记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    处置建议 nvarchar(200),
    病害 nvarchar(200),
    反馈时间 datetime,
    位置 nvarchar(200),
    GIS坐标 nvarchar(200),
    GIS编号 nvarchar(200),
    反馈人 nvarchar(200),
    反馈人部门 nvarchar(200),
    备注 nvarchar(200),
    站点 nvarchar(200),
    拍照 nvarchar(200)
);

CREATE TABLE 雨水口台账表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    位置 nvarchar(200),
    是否删除 int
);

CREATE TABLE 管道台账表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    位置 nvarchar(200),
    是否删除 int,
    管线类型 nvarchar(200)
);

CREATE TABLE 检查井台账表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    位置 nvarchar(200),
    是否删除 int,
    GIS图层 nvarchar(200)
);

CREATE TABLE 检查井任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    结束时间 datetime,
    开始时间 datetime,
    任务编号 nvarchar(200),
    计划ID int
);

CREATE TABLE 管道任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    结束时间 datetime,
    开始时间 datetime,
    任务编号 nvarchar(200),
    计划ID int
);

CREATE TABLE 雨水口任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    结束时间 datetime,
    开始时间 datetime,
    任务编号 nvarchar(200),
    计划ID int
);

CREATE TABLE 设备问题事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    位置 nvarchar(200),
    事件编号 nvarchar(200),
    事件状态 nvarchar(200),
    GIS图层 nvarchar(200),
    事件来源 nvarchar(200),
    是否删除 int,
    上报时间 datetime,
    处置方式 nvarchar(200),
    事件类型 nvarchar(200),
    事件级别 nvarchar(200),
    设施类别 nvarchar(200),
    GIS编号 nvarchar(200),
    坐标位置 nvarchar(200),
    事件描述 nvarchar(1000),
    现场图片 nvarchar(1000),
    事件内容 nvarchar(1000),
    上报人名称 nvarchar(200),
    属地街道 nvarchar(200),
    处理站点 nvarchar(200)
);

CREATE TABLE 设备维修过程表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    维修图片 nvarchar(1000),
    完工图片 nvarchar(1000),
    工单编号 nvarchar(200),
    现场核实人 nvarchar(200),
    现场核实时间 datetime,
    处理部门 nvarchar(200)
);

CREATE TABLE 设备维修调度审核表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    完成内容 nvarchar(1000),
    是否计量 nvarchar(200),
    备注 nvarchar(200),
    工单编号 nvarchar(200)
);

CREATE TABLE 专项维修立项信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(200),
    事件状态 nvarchar(200),
    任务来源 nvarchar(200),
    立项编号 nvarchar(200),
    立项申请项目名称 nvarchar(200),
    项目描述 nvarchar(1000),
    计划开始时间 datetime,
    计划结束时间 datetime,
    立项申请估算金额 nvarchar(200),
    是否删除 int,
    立项时间 datetime,
    工单编号 nvarchar(200),
    处理站点 nvarchar(200)
);

CREATE TABLE 专项维修调度审核表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    施工单位 nvarchar(200),
    项目负责人 nvarchar(200),
    工单编号 nvarchar(200)
);

CREATE TABLE 警情信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件状态 nvarchar(200),
    是否删除 int,
    上报时间 datetime,
    事件编号 nvarchar(200),
    事件内容 nvarchar(1000),
    事件来源 nvarchar(200),
    上报人名称 nvarchar(200),
    上报人部门 nvarchar(200),
    积水面积 nvarchar(200),
    积水深度 nvarchar(200),
    事件描述 nvarchar(1000),
    所属设施 nvarchar(200),
    积水时长 nvarchar(200),
    事发地址 nvarchar(200),
    处理站点 nvarchar(200)
);

CREATE TABLE 抢险工单信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    积水原因描述 nvarchar(1000),
    处理前照片 nvarchar(1000),
    处理时照片 nvarchar(1000),
    处理后照片 nvarchar(1000),
    评价 nvarchar(200),
    出动人员 nvarchar(200),
    出动车次 nvarchar(200),
    费用 nvarchar(200),
    到场时间 datetime,
    工单编号 nvarchar(200),
    总结时间 datetime,
    功能性问题内容 nvarchar(1000),
    电源问题内容 nvarchar(1000),
    结构性问题内容 nvarchar(1000),
    其他问题内容 nvarchar(1000)
);

CREATE TABLE 截污堰问题事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    截污堰名称 nvarchar(200),
    事件名称 nvarchar(200),
    事件编号 nvarchar(200),
    事件状态 nvarchar(200),
    上报人名称 nvarchar(200),
    上报人部门 nvarchar(200),
    上报时间 datetime,
    故障设施类型 nvarchar(200),
    事件类型 nvarchar(200),
    事件描述 nvarchar(1000),
    是否删除 int
);

CREATE TABLE 泵站设备问题事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件名称 nvarchar(200),
    事件编号 nvarchar(200),
    事件状态 nvarchar(200),
    上报人名称 nvarchar(200),
    上报人部门 nvarchar(200),
    上报时间 datetime,
    故障设施类型 nvarchar(200),
    事件类型 nvarchar(200),
    事件描述 nvarchar(1000),
    是否删除 int,
    隧道名称 nvarchar(200)
);

CREATE TABLE 隧道问题事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件名称 nvarchar(200),
    事件编号 nvarchar(200),
    事件状态 nvarchar(200),
    上报人名称 nvarchar(200),
    上报人部门 nvarchar(200),
    上报时间 datetime,
    故障设施类型 nvarchar(200),
    事件类型 nvarchar(200),
    事件描述 nvarchar(1000),
    是否删除 int,
    隧道名称 nvarchar(200)
);

CREATE TABLE 隧道设备维修过程表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(200),
    维修前照片 nvarchar(1000),
    维修中照片 nvarchar(1000),
    维修后照片 nvarchar(1000),
    处理人员 nvarchar(200),
    维修时间 datetime
);

CREATE TABLE 截污堰台账表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    名称 nvarchar(200)
);

CREATE TABLE 截污堰设备台账表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PID int,
    设备类型 nvarchar(200)
);

CREATE TABLE 截污堰设备养护内容表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PID int,
    设备类型 nvarchar(200),
    业务名称 nvarchar(200)
);

CREATE TABLE 截污堰设备养护任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    开始时间 datetime,
    结束时间 datetime,
    审核状态 nvarchar(200),
    设备ID int,
    是否存在 int
);

CREATE TABLE 泵站台账表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    名称 nvarchar(200)
);

CREATE TABLE 泵站设备台账表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PID int,
    设备类型 nvarchar(200)
);

CREATE TABLE 泵站设备养护内容表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PID int,
    设备类型 nvarchar(200),
    业务名称 nvarchar(200)
);

CREATE TABLE 泵站设备养护任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    开始时间 datetime,
    结束时间 datetime,
    审核状态 nvarchar(200),
    设备ID int,
    是否存在 int
);

CREATE TABLE 隧道台账表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    名称 nvarchar(200)
);

CREATE TABLE 隧道设备台账表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PID int,
    设备类型 nvarchar(200)
);

CREATE TABLE 隧道设备养护内容表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PID int,
    设备类型 nvarchar(200),
    业务名称 nvarchar(200)
);

CREATE TABLE 隧道设备养护任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    开始时间 datetime,
    结束时间 datetime,
    审核状态 nvarchar(200),
    设备ID int,
    是否存在 int
);

CREATE TABLE 汛防试验事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(200),
    事件名称 nvarchar(200),
    保养要求 nvarchar(1000),
    上报时间 datetime,
    备注 nvarchar(200),
    事件状态 nvarchar(200),
    是否删除 int,
    工单编号 nvarchar(200)
);

CREATE TABLE 汛防实验工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    备注 nvarchar(200),
    反馈时间 datetime,
    工单编号 nvarchar(200)
);

CREATE TABLE 汛前设施检查事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(200),
    事件名称 nvarchar(200),
    上报时间 datetime,
    事件状态 nvarchar(200),
    是否删除 int,
    工单编号 nvarchar(200),
    检查要求 nvarchar(1000)
);

CREATE TABLE 汛前设施检查工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(200),
    完成情况 nvarchar(200),
    核实时间 datetime
);

CREATE TABLE 汛前设备保养事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(200),
    事件名称 nvarchar(200),
    保养要求 nvarchar(1000),
    上报时间 datetime,
    备注 nvarchar(200),
    事件状态 nvarchar(200),
    是否删除 int,
    工单编号 nvarchar(200)
);

CREATE TABLE 汛前设备保养工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    备注 nvarchar(200),
    工单编号 nvarchar(200),
    结案时间 datetime
);

CREATE TABLE 防汛准备立项信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(200),
    事件名称 nvarchar(200),
    事件状态 nvarchar(200),
    是否删除 int,
    工单编号 nvarchar(200),
    防汛准备内容 nvarchar(1000),
    立项时间 datetime
);

CREATE TABLE 防汛准备工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(200),
    结案时间 datetime,
    检查情况汇报 nvarchar(1000)
);

CREATE TABLE 大型养护事件信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(200),
    养护维修类型 nvarchar(200),
    项目编号 nvarchar(200),
    养护维修任务名称 nvarchar(200),
    养护维修任务要求 nvarchar(1000),
    计划开始时间 datetime,
    计划结束时间 datetime,
    事件状态 nvarchar(200),
    是否删除 int,
    工单编号 nvarchar(200)
);

CREATE TABLE 大型养护处理信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    养护维修人名称 nvarchar(200),
    养护维修单位 nvarchar(200),
    负责人名称 nvarchar(200),
    工单编号 nvarchar(200)
);

CREATE TABLE 检查井缺陷基本信息 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    检查井编号 nvarchar(200),
    坐标位置 nvarchar(200)
);

CREATE TABLE 雨水口缺陷基本信息 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    雨水口编号 nvarchar(200),
    坐标位置 nvarchar(200)
);

CREATE TABLE 管段缺陷基本信息 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    管段编号 nvarchar(200),
    坐标位置 nvarchar(200)
);

-- The well-entry check tasks (schema/054) by their task number (GetGasFeedBackIDInfo).
ALTER TABLE 检查下井任务表 ADD 任务编号 nvarchar(50) NULL;

-- The manhole maintenance business as 设备养护配置表 names it for GetFacilityMaintenanceList: the ledger's number, place
-- and station, the tasks' feedback and business, and the feedback table (设备养护反馈配置表's 设备反馈表) with the
-- columns that list reads and the station UpdateStationByTable fills from the patrol task of its point.
ALTER TABLE 检查井台账表 ADD GIS编号 nvarchar(200), 坐标位置 nvarchar(500), 所属站点 nvarchar(200);
ALTER TABLE 检查井任务表 ADD 反馈ID int, 业务名称 nvarchar(200);
-- CreateMultPlanInfo's plan of a ledger row (its dates and maintainers) and the task 302's MultiTentativeInfoSave
-- writes from it into the business's task table.
ALTER TABLE 检查井台账表 ADD 计划养护开始时间 datetime, 计划养护结束时间 datetime, 养护人 nvarchar(500);
ALTER TABLE 检查井任务表 ADD 计划类型 nvarchar(50), 审核状态 nvarchar(20), 任务养护人 nvarchar(500), 养护人ID nvarchar(500), 是否存在 int, 养护类型 nvarchar(50), 所属站点 nvarchar(200), 养护任务名称 varchar(200);
CREATE TABLE 检查井养护反馈表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    养护描述 nvarchar(1000),
    反馈时间 datetime,
    人工 nvarchar(200),
    材料 nvarchar(200),
    机械 nvarchar(200),
    养护前拍照 nvarchar(1000),
    养护中拍照 nvarchar(1000),
    养护后拍照 nvarchar(1000),
    站点 nvarchar(200)
);

-- SynPatrolArea: a site order's patrol area (its ring, patrollers and the CIV_PATROL_AREA row it keeps) and the site's
-- point, which the area's key point takes.
ALTER TABLE 建设工地工单表 ADD AreaID int, 位置区域 nvarchar(max), 巡查人员 nvarchar(500);
ALTER TABLE 建设工地事件表 ADD 坐标位置 nvarchar(500);
-- The sites' key points synced into the GIS layer 工地关键点 (CaseManageOper.SyncSitekeyDataToGIS).
ALTER TABLE 建设工地工单表 ADD 档案编号 nvarchar(200), 位置 nvarchar(200), 施工单位联系人电话 nvarchar(200);
ALTER TABLE 建设工地事件表 ADD 工地名称 nvarchar(200), 事件状态 nvarchar(50);

-- The police reports as an event of the event box (GetEventOverviewWithPagingForPoliceEvent): the event columns that box
-- selects from each configured main table.
ALTER TABLE 警情信息表 ADD 事件名称 nvarchar(200), 更新时间 datetime, 上报站点 nvarchar(200), 更新状态 nvarchar(200), 坐标位置 nvarchar(500), 是否置顶 int;

-- The flood season's pump station ledger (泵站防汛任务 of 设备养护配置表) as the automatic warning tasks read it
-- (AutoCreateAlarmTaskOper: its GIS number and layer, the warning levels of its upkeep 养护类型, planned start and end, cycle, keeper).
ALTER TABLE 泵站台账表 ADD GIS编号 nvarchar(200) NULL, GIS图层 nvarchar(200) NULL, 业务名称 nvarchar(200) NULL, 养护类型 nvarchar(200) NULL, 计划养护开始时间 datetime NULL, 计划养护结束时间 datetime NULL, 养护周期 nvarchar(200) NULL, 养护人 nvarchar(200) NULL, 养护人ID nvarchar(200) NULL, 是否删除 int NULL;

-- The pump stations' flood-season upkeep tasks (泵站防汛任务's task table, AutoCreateAlarmTaskOper's yhBizTaskTableDic): the columns
-- 302's MultiTentativeInfoSave writes and the alarm tasks count, complete and assign by.
CREATE TABLE 泵站任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    计划ID int,
    计划类型 nvarchar(50),
    开始时间 datetime,
    结束时间 datetime,
    审核状态 nvarchar(20),
    任务养护人 nvarchar(500),
    养护人ID nvarchar(500),
    业务名称 nvarchar(200),
    是否存在 int,
    是否完成 int,
    养护类型 nvarchar(50),
    所属站点 nvarchar(200),
    养护任务名称 varchar(200),
    任务编号 nvarchar(200)
);
-- The station 302's MultiTentativeInfoSave gives a ledger's task.
ALTER TABLE 泵站台账表 ADD 所属站点 nvarchar(200) NULL;
