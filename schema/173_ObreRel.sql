-- Tables of 173_ObreRel (the project and maintenance services): the planned projects and the year's money plans that its lists read,
-- and the building water-well business: its ledger and tasks (as 302's maintenance businesses keep theirs, named in 设备养护配置表)
-- and the main tasks that gather its tasks for their executors.
CREATE TABLE 工程计划事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50) NULL,
    工程编号 nvarchar(50) NULL,
    建设单位 nvarchar(100) NULL,
    项目名称 nvarchar(200) NULL,
    责任单位 nvarchar(100) NULL,
    项目分类 nvarchar(50) NULL,
    项目性质 nvarchar(50) NULL,
    用地面积 nvarchar(50) NULL,
    项目位置 nvarchar(200) NULL,
    资金来源 nvarchar(100) NULL,
    总投资 nvarchar(50) NULL,
    计划开工时间 datetime NULL,
    计划竣工时间 datetime NULL,
    建设内容 nvarchar(1000) NULL,
    -- the event's columns, as the case overview and annual plan boxes read an event's main table (工单事件配置表.事件主表)
    事件名称 nvarchar(50) NULL,
    事件状态 nvarchar(50) NULL,
    上报人名称 nvarchar(50) NULL,
    上报人部门 nvarchar(100) NULL,
    上报时间 datetime NULL,
    更新时间 datetime NULL,
    上报站点 nvarchar(100) NULL,
    处理站点 nvarchar(100) NULL,
    更新状态 nvarchar(200) NULL,
    坐标位置 nvarchar(200) NULL,
    是否删除 int NULL,
    是否置顶 int NULL,
    -- the annual plan box's project columns
    项目编号 nvarchar(50) NULL,
    二级目录 nvarchar(100) NULL,
    是否重点项目 nvarchar(10) NULL,
    年度投资 nvarchar(50) NULL,
    已完成投资 nvarchar(50) NULL,
    负责人 nvarchar(50) NULL,
    项目负责人电话 nvarchar(50) NULL
);

-- The year's planned projects that its export (ExportYearProjectInfo) writes to a workbook, with the columns it reads.
CREATE TABLE 工程年度计划 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工程编号 nvarchar(100) NULL,
    建设单位 nvarchar(200) NULL,
    项目名称 nvarchar(200) NULL,
    责任单位 nvarchar(100) NULL,
    项目分类 nvarchar(100) NULL,
    计划状态 nvarchar(100) NULL,
    项目性质 nvarchar(100) NULL,
    建筑面积 nvarchar(100) NULL,
    用地面积 nvarchar(100) NULL,
    计划开始时间 datetime NULL,
    计划竣工时间 datetime NULL,
    项目位置 nvarchar(200) NULL,
    用地类型 nvarchar(100) NULL,
    建设内容 nvarchar(200) NULL,
    资金来源 nvarchar(100) NULL,
    总投资 nvarchar(100) NULL,
    去年投资 nvarchar(100) NULL,
    本年投资 nvarchar(100) NULL,
    明年投资 nvarchar(100) NULL,
    更多投资 nvarchar(100) NULL,
    一季度投资 nvarchar(100) NULL,
    二季度投资 nvarchar(100) NULL,
    三季度投资 nvarchar(100) NULL,
    四季度投资 nvarchar(100) NULL,
    出让开竣工时间 nvarchar(100) NULL,
    督办部门 nvarchar(100) NULL,
    督办人 nvarchar(100) NULL,
    落实单位 nvarchar(100) NULL,
    负责人 nvarchar(100) NULL,
    电话 nvarchar(100) NULL,
    招商 nvarchar(100) NULL,
    土地转让 nvarchar(100) NULL,
    项目核准备案时间 nvarchar(100) NULL,
    勘查设计招标 nvarchar(100) NULL,
    修详规 nvarchar(100) NULL,
    用地规证 nvarchar(100) NULL,
    建设方案 nvarchar(100) NULL,
    建设规证 nvarchar(100) NULL,
    投资计划 nvarchar(100) NULL,
    施工招标 nvarchar(100) NULL,
    施工证办理 nvarchar(100) NULL,
    施工进度 nvarchar(100) NULL,
    规划验收 nvarchar(100) NULL,
    竣工验收 nvarchar(100) NULL,
    竣工验收备案 nvarchar(100) NULL,
    档案验收 nvarchar(100) NULL,
    本月完成投资 nvarchar(100) NULL,
    本年累计完成投资 nvarchar(100) NULL,
    土地费调剂 nvarchar(100) NULL,
    自开工累计完成 nvarchar(100) NULL
);

CREATE TABLE 资金收入计划明细表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    编号 nvarchar(50) NULL,
    项目名称 nvarchar(200) NULL,
    合同名称 nvarchar(200) NULL,
    合同编号 nvarchar(50) NULL,
    合同金额 nvarchar(50) NULL,
    对方单位 nvarchar(100) NULL,
    上月计划收入 nvarchar(50) NULL,
    上月实际收入 nvarchar(50) NULL,
    上月偏差率 nvarchar(50) NULL,
    本月计划收入 nvarchar(50) NULL,
    备注 nvarchar(500) NULL,
    日期 datetime NULL
);

CREATE TABLE 资金支出计划明细表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    编号 nvarchar(50) NULL,
    项目名称 nvarchar(200) NULL,
    项目负责人 nvarchar(50) NULL,
    合同名称 nvarchar(200) NULL,
    合同编号 nvarchar(50) NULL,
    合同金额 nvarchar(50) NULL,
    合同结算金额 nvarchar(50) NULL,
    对方单位 nvarchar(100) NULL,
    上月计划付款 nvarchar(50) NULL,
    上月实际付款 nvarchar(50) NULL,
    上月偏差率 nvarchar(50) NULL,
    本月计划付款 nvarchar(50) NULL,
    备注 nvarchar(500) NULL,
    日期 datetime NULL
);

CREATE TABLE 科研经费明细表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    编号 nvarchar(50) NULL,
    项目名称 nvarchar(200) NULL,
    项目类别 nvarchar(50) NULL,
    项目负责人 nvarchar(50) NULL,
    经费类型 nvarchar(50) NULL,
    上月计划额 nvarchar(50) NULL,
    上月发生额 nvarchar(50) NULL,
    上月偏差率 nvarchar(50) NULL,
    本月计划额 nvarchar(50) NULL,
    备注 nvarchar(500) NULL,
    日期 datetime NULL
);

CREATE TABLE 固定无形资产资金计划明细表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    资产名称 nvarchar(200) NULL,
    资产大类 nvarchar(50) NULL,
    资产类别 nvarchar(50) NULL,
    使用部门 nvarchar(100) NULL,
    上月计划额 nvarchar(50) NULL,
    上月发生额 nvarchar(50) NULL,
    上月偏差率 nvarchar(50) NULL,
    本月计划额 nvarchar(50) NULL,
    备注 nvarchar(500) NULL,
    日期 datetime NULL
);

CREATE TABLE 楼宇水暖井台账表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    设备名称 nvarchar(100) NULL,
    GIS编号 nvarchar(50) NULL,
    水表编号 nvarchar(50) NULL,
    坐标位置 nvarchar(100) NULL,
    所属站点 nvarchar(50) NULL,
    用户编号 nvarchar(50) NULL,
    用户姓名 nvarchar(100) NULL,
    用户电话 nvarchar(50) NULL,
    开通水状态 nvarchar(20) NULL,
    计划养护开始时间 nvarchar(50) NULL,
    计划养护结束时间 nvarchar(50) NULL,
    养护人 nvarchar(200) NULL,
    是否删除 int NULL
);

CREATE TABLE 楼宇水暖井任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    任务编号 nvarchar(50) NULL,
    计划ID int NULL,
    反馈ID int NULL,
    是否存在 int NULL,
    是否完成 int NULL,
    任务养护人 nvarchar(200) NULL,
    开始时间 datetime NULL,
    结束时间 datetime NULL,
    完成时间 datetime NULL,
    审核状态 nvarchar(20) NULL,
    养护类型 nvarchar(20) NULL,
    延期时间 nvarchar(50) NULL,
    所属站点 nvarchar(50) NULL,
    -- who fed a task back, its plan's kind and business, as the feedback count by person (StationFeedBackManTotal) reads them
    反馈人 nvarchar(50) NULL,
    计划类型 nvarchar(50) NULL,
    业务名称 nvarchar(50) NULL,
    养护人ID nvarchar(200) NULL,
    养护任务名称 nvarchar(200) NULL
);

CREATE TABLE 楼宇水暖井主任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    任务名称 nvarchar(200) NULL,
    创建人ID nvarchar(50) NULL,
    创建人姓名 nvarchar(50) NULL,
    任务ID nvarchar(2000) NULL,
    执行人ID nvarchar(200) NULL,
    执行人 nvarchar(200) NULL,
    计划开始时间 nvarchar(50) NULL,
    计划结束时间 nvarchar(50) NULL,
    备注 nvarchar(500) NULL,
    是否完成 int NULL
);
-- The stations of the station maintenance (场站养护: 设备类型 '一级A'...) and their patrol points (PID the station, 父设备类型 the
-- station's type), which 173 lists with their tasks (174's 场站设备养护任务表), makes each day's tasks for and feeds back on.
CREATE TABLE 设备养护场站台帐表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    名称 nvarchar(100),
    编号 nvarchar(50),
    设备类型 nvarchar(50),
    是否删除 int
);
CREATE TABLE 设备养护巡检点台帐表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PID int,
    名称 nvarchar(100),
    编号 nvarchar(50),
    设备类型 nvarchar(50),
    父设备类型 nvarchar(50),
    上次养护时间 datetime,
    任务养护人 nvarchar(50),
    是否删除 int
);
-- The GIS users' table MA29 (083's) as User2GisMA29 fills it from the water-well ledger's users: its number, contact and code.
ALTER TABLE MA29 ADD oid int NULL;
ALTER TABLE MA29 ADD 联系人电话 nvarchar(50) NULL;
ALTER TABLE MA29 ADD 编码 nvarchar(20) NULL;
-- The reclaimed water plant's RO lines' sensor readings (connection sw) and their history, which SyncZSWaterHisData copies.
CREATE TABLE 再生水1号2号RO数据 (
    SensorID nvarchar(50),
    SensorName nvarchar(100),
    SensorDesc nvarchar(200),
    Value nvarchar(50)
);
CREATE TABLE 再生水3号4号RO数据 (
    SensorID nvarchar(50),
    SensorName nvarchar(100),
    SensorDesc nvarchar(200),
    Value nvarchar(50)
);
CREATE TABLE 再生水历史数据 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    SensorID nvarchar(50),
    SensorName nvarchar(100),
    SensorDesc nvarchar(200),
    ValueTime datetime,
    Value nvarchar(50)
);
-- The water wells' patrol feedback, which the scheduled tasks' lists, counts and export filter by (是否正常) through a task's 反馈ID.
CREATE TABLE 楼宇水暖井设备巡查反馈表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    是否正常 nvarchar(10)
);
