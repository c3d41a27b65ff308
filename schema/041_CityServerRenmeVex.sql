-- 041 (CityServer.RenmeVex): the tables its SQL names and no other schema file creates, with the columns it reads
-- and writes. The columns it reads of other parts' tables are added in 042_CityServerMelriLio_041.sql,
-- 302_TelnoDex_Reports_041.sql and 310_TordaNia_041.sql (run after their tables are created).

-- A valve's maintenance feedback (StatisticsManageOper.GetValveMaintenanceInfo, DeviceManageOper.JN_TabPushTest).
CREATE TABLE 设备养护阀门记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    规格型号 nvarchar(50),
    材质 nvarchar(50),
    阀门类型 nvarchar(50),
    使用状态 nvarchar(50),
    到场拍照 nvarchar(1000),
    结束拍照 nvarchar(1000),
    维护耗材 nvarchar(200),
    GIS图层 nvarchar(50),
    GIS编号 nvarchar(50),
    备注 nvarchar(500),
    到场时间 datetime,
    反馈坐标 nvarchar(100),
    GIS坐标 nvarchar(100),
    反馈距离 nvarchar(50),
    阀门是否完好 nvarchar(20),
    阀门故障类型 nvarchar(50),
    阀门开关状态 nvarchar(20),
    阀门开启度 nvarchar(20),
    反馈人 nvarchar(50),
    阀门口径 nvarchar(20),
    人员到场照片 nvarchar(1000),
    打开井盖照片 nvarchar(1000),
    井盖复位照片 nvarchar(1000),
    操作是否灵活 nvarchar(20),
    有无异常 nvarchar(20),
    是否与GIS不符 nvarchar(20),
    闸门编号 nvarchar(50)
);

-- A hydrant's maintenance task: its plan (消防栓台账表), feedback (设备养护消防栓记录表) and state
-- (StatisticsManageOper.GetHydrantsMaintenanceInfo, FirePlugOper's statistics).
CREATE TABLE 消防栓任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    任务编号 nvarchar(50),
    计划ID int,
    反馈ID int,
    开始时间 datetime,
    结束时间 datetime,
    是否完成 int,
    是否存在 int DEFAULT 1,
    审核状态 nvarchar(20),
    任务养护人 nvarchar(50)
);

-- A trace fence's day: when its user first came and last left, time and distance inside
-- (PartialModificationOper.inFenceDailyStatistic writes it; the custody logs read it).
CREATE TABLE CIV_TRACE_FENCE_DAY (
    ID int IDENTITY(1,1) PRIMARY KEY,
    围栏ID bigint,
    到场时间 datetime,
    离场时间 datetime,
    区域内时长 float,
    区域内里程 float,
    记录日期 datetime,
    区域内非工作时长 nvarchar(50)
);

-- The custody (site supervision) log of a work order (REST.GetCustodyLog, GetCustodyScrollLog).
CREATE TABLE 监护管理日志 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    上报人 nvarchar(50),
    上报时间 datetime,
    市政施工进度 nvarchar(500),
    现场照片 nvarchar(2000)
);

-- The user of the repair subsystem that matches a user here (SystemOper; its own CREATE when missing).
CREATE TABLE 子系统用户关联关系表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    gonghao varchar(50),
    wxgonghao varchar(50),
    名称 varchar(50)
);

-- The work flow's processes and the survey ledger's attributes of each (REST.UpdatePCAccountInfo copies a
-- process's case number and flow name by ProcessID; the contract's comments name these tables and columns).
CREATE TABLE node_wF_ProcessInfo (
    ProcessID int PRIMARY KEY,
    CaseNo nvarchar(50),
    FlowName nvarchar(100)
);

CREATE TABLE node_wF_AOAttr (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProcessID int,
    CaseNo nvarchar(50),
    FlowName nvarchar(100),
    WFFinishState nvarchar(50),
    FlowNodeName nvarchar(100)
);

-- The local network renewal events (RegionCase.GetRegionAnalysisCase reads them beside the repair events; the event
-- statistics read an event's main table's number, name, time and position).
-- The table is 039's: the columns 041 reads that 039's has not.
ALTER TABLE 局部管网改造事件表 ADD 事件名称 nvarchar(50) NULL;
ALTER TABLE 局部管网改造事件表 ADD 坐标位置 varchar(100) NULL;
ALTER TABLE 局部管网改造事件表 ADD 是否删除 int NULL;

-- A construction site's custody work order (PojOper.GetPojList, the custody box and its logs' filters).
CREATE TABLE 工程监护工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(100),
    上报时间 datetime,
    工程名称 nvarchar(200),
    工程类型 nvarchar(50),
    施工区域 varchar(max),
    监护路段 nvarchar(200),
    是否已经打印图纸 nvarchar(10),
    集团公司是否进行供水管线改造 nvarchar(10),
    是否有施工交底记录 nvarchar(10),
    管线保护协议签订情况 nvarchar(50),
    监护方案 nvarchar(500),
    监护状态 nvarchar(50)
);

-- The survey ledger: a surveyed device by its GIS number and the road (patrol area) it stands on
-- (PCPatrolOper.GetPCStatisticsInfo, GetPCStatisticsDetailInfo).
CREATE TABLE 普查台账表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    GIS编号 nvarchar(50),
    道路名称 nvarchar(100),
    检查时间 datetime,
    是否删除 int,
    -- the survey statistics' details (GetPCStatisticsDetailInfo) select and show a facility's layer
    GIS图层 nvarchar(50)
);

-- The DMA platform's areas and their daily evaluations (DmaInterfaceOper: SynDailyDmaEvalInfo merges the platform's answer
-- into them, GetDmaEvalInfo and QueryDmaAnalysisData read them); each indicator is the area's status (0 offline, 1-3).
CREATE TABLE AH_DMA_INFO (
    ID varchar(50) PRIMARY KEY,
    Name nvarchar(100),
    QX float,
    QY float,
    X float,
    Y float,
    House int,
    MnfAvgRate int,
    FlowPerPipe int,
    FlowPerService int,
    ILI int,
    NewLeakage int
);
CREATE TABLE AH_DMA_EVAL_HIS (
    DmaID varchar(50),
    EvalDate datetime,
    Mnf float,
    DaySum float,
    AvgPress float,
    MnfAvgRate int,
    FlowPerPipe int,
    FlowPerService int,
    ILI int,
    NewLeakage int
);
