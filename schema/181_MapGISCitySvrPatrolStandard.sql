-- 181's patrol standard (MapGISCitySvr_Patrol_Standard): the patrol plans (CIV_PATROL_PLAN) with their cycles
-- (CIV_PATROL_CYCLE, each a length, unit and frequency as PatrolOper.GetCycleEnum reads them) and the equipment layers
-- of a plan or task (CIV_PATROL_PLAN_LAYERS, 工单设备反馈配置表's IDs); the key points of the areas
-- (CIV_PATROL_KEYPOINT); the task checks (CIV_PATROL_CHECK, a check work order's main table); the patrollers' notes
-- (CIV_PATROL_NOTE), live streams (CIV_MONITOR_LIVE), tasks' fences (CIV_TRACE_FENCE) and task logs (CIV_PATROL_LOG).
-- The tasks, their points and the areas are 329's and 030's tables (with the columns this part reads added there);
-- the traces are 315's PATROLHISTORY and PATROLPOSITON and 319's CIV_TRACE_HISTORY.
CREATE TABLE CIV_PATROL_PLAN (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(200),
    CycleID int,
    AreaID int,
    FilterIDs nvarchar(500),
    FilterNames nvarchar(1000),
    TolenceTime nvarchar(50),
    Travel nvarchar(50),
    StartTime datetime,
    EndTime datetime,
    StartMonth nvarchar(50),
    StartWeek nvarchar(50),
    StartWeekday nvarchar(50),
    UserIDs nvarchar(500),
    UserNames nvarchar(500),
    SeedID int,
    Station nvarchar(500),
    CreateTime datetime,
    Creator nvarchar(50),
    CreatorDept nvarchar(100),
    Description nvarchar(500),
    IsSend int,
    UseFlag int,
    IsExist int,
    time1 nvarchar(50),
    time2 nvarchar(50),
    NeedFeedBack nvarchar(50),
    WeekEndTask nvarchar(50),
    Condition nvarchar(2000),
    TimeSapnForTwoOnDay nvarchar(2000),
    PatrolType nvarchar(50),
    fangxunLevel nvarchar(50),
    计划分类 nvarchar(50)
);

CREATE TABLE CIV_PATROL_CYCLE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(50),
    CycleLen int,
    Unit nvarchar(10),
    Frequency int,
    IsExist int DEFAULT 1
);

CREATE TABLE CIV_PATROL_PLAN_LAYERS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PlanID int,
    TaskID int,
    LayerID int
);

CREATE TABLE CIV_PATROL_KEYPOINT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Geometry nvarchar(max),
    AreaID int,
    AreaName nvarchar(200),
    Class nvarchar(100),
    LayerName nvarchar(200),
    Remark nvarchar(500)
);

CREATE TABLE CIV_PATROL_CHECK (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    工单编号 nvarchar(50),
    Name nvarchar(500),
    CheckerID nvarchar(50),
    CheckerName nvarchar(50),
    CheckTime datetime,
    上报人ID nvarchar(50),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(100),
    上报时间 datetime,
    上报站点 nvarchar(500),
    Reason nvarchar(500),
    IsPass nvarchar(10),
    事件名称 nvarchar(50),
    事件状态 nvarchar(20),
    处理站点 nvarchar(500),
    坐标位置 nvarchar(100),
    更新时间 datetime,
    更新状态 nvarchar(50)
);

CREATE TABLE CIV_PATROL_NOTE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserID int,
    NoteTime datetime,
    Detail nvarchar(2000),
    Remark nvarchar(2000)
);

CREATE TABLE CIV_MONITOR_LIVE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserID int,
    UserName nvarchar(50),
    STREAMID nvarchar(200),
    OPERTIME datetime,
    PreviewImage nvarchar(500),
    LIVESTATE int
);

CREATE TABLE CIV_TRACE_FENCE (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    任务编号 varchar(50),
    区域坐标 varchar(5000),
    用户ID bigint,
    是否执行 int DEFAULT 1,
    是否删除 int DEFAULT 0
);

CREATE TABLE CIV_PATROL_LOG (
    ID int IDENTITY(1,1) PRIMARY KEY,
    任务编号 nvarchar(50),
    日志描述 nvarchar(2000),
    填报人员 nvarchar(50),
    上报日期 datetime
);

-- The pressure regulator stations' patrol records (the feedback table of the layer 调压站), as the regulators' feedback report reads them.
CREATE TABLE 巡检调压站记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    GIS图层 nvarchar(50), GIS编号 nvarchar(50), GIS坐标 nvarchar(100), 反馈人 nvarchar(50), 反馈时间 datetime,
    反馈类型 nvarchar(50), 箱体是否完好 nvarchar(10), 状态 nvarchar(50), 反馈距离 nvarchar(50), 反馈坐标 nvarchar(100), 调压器类型 nvarchar(50),
    供气类型 nvarchar(50), 调压器设备是否锈蚀 nvarchar(10), 进口压力 nvarchar(50), 过滤器压力表 nvarchar(50), 过滤器排污时间 datetime, 出口压力 nvarchar(50),
    主辅路切换时间 datetime, 大修时间 datetime, 备注 nvarchar(500)
);

-- The collision points recorded on a collision work order (碰接点记录表, read by the monthly collision workbook) and the team that
-- did a collision plan's work order (碰接方案工单表.班组, read by the gas-on statistics).
CREATE TABLE 碰接点记录表 (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 nvarchar(50));
ALTER TABLE 碰接方案工单表 ADD 班组 nvarchar(50) NULL;
-- Whether a third-party work's supervision record was a watch on site (第三方施工监管表.是否监护, read by the third-party works' workbook).
ALTER TABLE 第三方施工监管表 ADD 是否监护 nvarchar(10) NULL;
-- The work orders the performance appraisal counts (their work order number, joined to the case; the temporary gas supply's
-- watch times and who applied to close it) and the supervision records' watch times.
CREATE TABLE 事件临时供气点工单表 (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 nvarchar(50), 申请关单人 nvarchar(50), 值守开始时间 datetime, 值守结束时间 datetime);
CREATE TABLE 置换通气工单表 (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 nvarchar(50));
CREATE TABLE 管网及设备维修方案工单表 (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 nvarchar(50));
CREATE TABLE 事件处理工单表 (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 nvarchar(50));
CREATE TABLE 隐患处理工单表 (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 nvarchar(50));
ALTER TABLE 第三方施工监管表 ADD 监护开始时间 datetime NULL;
ALTER TABLE 第三方施工监管表 ADD 监护结束时间 datetime NULL;
ALTER TABLE 工商户抄表任务表 ADD 任务养护人 nvarchar(200) NULL;
