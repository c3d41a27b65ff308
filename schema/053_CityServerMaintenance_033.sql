-- 033's syncs from the equipment office system (287's PriteLio web service, SyncOper.SyncEquipInfo): the columns of
-- the device ledger that they write beside 053's.
ALTER TABLE 设备管理_设备台账表_设备 ADD 制造商 nvarchar(200) NULL, 备注 nvarchar(500) NULL, 采购时间 datetime NULL, 操作人 nvarchar(50) NULL, 操作时间 datetime NULL, 操作人ID nvarchar(50) NULL;

-- The repair records the office system's repairs become (SyncOper.SyncEquipMaintenanceInfo: an event of 设备维修 started
-- in the flow 设备维修流程, its fields as the sync writes them), and their materials.
ALTER TABLE 设备管理_维修记录表 ADD 事件名称 nvarchar(50) NULL, 上报站点 nvarchar(200) NULL, 处理站点 nvarchar(200) NULL, 更新时间 datetime NULL, 更新状态 nvarchar(200) NULL, 坐标位置 varchar(100) NULL, 是否删除 int NULL,
    维修人 nvarchar(50) NULL, 维修原因 nvarchar(1000) NULL, 处理过程 nvarchar(1000) NULL, 处理结果 nvarchar(1000) NULL, 来源 nvarchar(50) NULL, 上报人ID nvarchar(50) NULL, 维修人ID nvarchar(50) NULL,
    操作人ID nvarchar(50) NULL, 操作人 nvarchar(50) NULL, 操作时间 datetime NULL, PcUrl nvarchar(500) NULL, AppUrl nvarchar(500) NULL, SendOAFlag int NULL;
CREATE TABLE 设备管理_维修耗材记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    工单编号 nvarchar(50),
    耗材编号 nvarchar(50),
    材料名称 nvarchar(200),
    单价 nvarchar(50),
    单位 nvarchar(50),
    数量 nvarchar(50),
    费用消耗 nvarchar(50),
    录入时间 datetime,
    设备编号 nvarchar(100),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(100),
    设备类别 nvarchar(100),
    规格型号 nvarchar(100),
    PcUrl nvarchar(500),
    维修时间 datetime
);

-- The office system's ids of a user and a department, which the repair flow's push to the office workflow sends as the
-- request's creator and department (Interface.PatrolInterface.BeforeHandover).
ALTER TABLE FLOW_USERS ADD OA用户ID nvarchar(50);
ALTER TABLE FLOW_GROUPS ADD MidDepartID nvarchar(50);

-- The parent device that a plan's device point and its tasks' points keep (REST.AddEquipToPlan).
ALTER TABLE 设备管理_养护计划设备点表 ADD 父设备ID int NULL;
ALTER TABLE 设备管理_养护任务设备点表 ADD 父设备ID int NULL;

-- The machine rooms' and IT devices' ledgers beside the devices' (REST.GetEquipListForPlan by type 机房, IT类; ReportForm's counts).
CREATE TABLE 设备管理_设备台账表_机房 (ID int IDENTITY(1,1) PRIMARY KEY, 业务名称 nvarchar(100), 设备类别 nvarchar(100), 设备名称 nvarchar(200), 设备编号 nvarchar(100), 机房名称 nvarchar(200),
    父设备ID int, 所属部门 nvarchar(100), 规格型号 nvarchar(100), 安装地点 nvarchar(200), 状态 nvarchar(50), 故障 nvarchar(50), 责任人 nvarchar(50), 启用时间 datetime, 是否删除 int);
CREATE TABLE 设备管理_设备台账表_IT类 (ID int IDENTITY(1,1) PRIMARY KEY, 业务名称 nvarchar(100), 设备类别 nvarchar(100), 设备名称 nvarchar(200), 设备编号 nvarchar(100),
    父设备ID int, 所属部门 nvarchar(100), 规格型号 nvarchar(100), 安装地点 nvarchar(200), 状态 nvarchar(50), 故障 nvarchar(50), 责任人 nvarchar(50), 启用时间 datetime, 是否删除 int);
-- The systems' ledger (ReportForm.GetTaskDetailXT: a system point's 设备名称, shown as its IP, and its 所属部门).
CREATE TABLE 设备管理_设备台账表_系统 (ID int IDENTITY(1,1) PRIMARY KEY, 业务名称 nvarchar(100), 设备类别 nvarchar(100), 设备名称 nvarchar(200), 设备编号 nvarchar(100),
    父设备ID int, 所属部门 nvarchar(100), 规格型号 nvarchar(100), 状态 nvarchar(50), 故障 nvarchar(50), 责任人 nvarchar(50), 启用时间 datetime, 是否删除 int);
