-- 025 DorleLix (second file): the maintenance tasks of the regulators, valves, test piles and wave compensators
-- (港华*任务表: a task's number, its ledger's plan, its window, its feedback (反馈ID -1 none) and its state, which
-- UpdateYHTaskState moves by the window and TaskYHExamination sets 已审核; GetBizTask counts those of live ledgers in a
-- cycle and those 已完成) and their ledgers (港华*台账表, the compensators' and test piles' named without 表), the emergency cases counted from a flow's
-- step (CIV_EMERGENCYCASE) and the plans launched for a case (CIV_CASELAUNCHPLAN) and its summings-up (CIV_GD_CASESUMUP), the client's and the
-- contractors' staff of the connections (甲方人员信息表, 施工方人员信息表), and the regulators' readings of the city's
-- database (view_ymwwbsj, read through the viewDB connection, here this database: a regulator's number, the reading's
-- time, its branch and the branch's pressures).
CREATE TABLE 港华调压器任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    任务编号 nvarchar(50),
    计划ID int,
    开始时间 datetime,
    结束时间 datetime,
    反馈ID int,
    任务状态 nvarchar(20),
    审核状态 nvarchar(20),
    是否存在 int
);

CREATE TABLE 港华阀门任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    任务编号 nvarchar(50),
    计划ID int,
    开始时间 datetime,
    结束时间 datetime,
    反馈ID int,
    任务状态 nvarchar(20),
    审核状态 nvarchar(20),
    是否存在 int
);

CREATE TABLE 港华测试桩任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    任务编号 nvarchar(50),
    计划ID int,
    开始时间 datetime,
    结束时间 datetime,
    反馈ID int,
    任务状态 nvarchar(20),
    审核状态 nvarchar(20),
    是否存在 int
);

CREATE TABLE 港华波形补偿器任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    任务编号 nvarchar(50),
    计划ID int,
    开始时间 datetime,
    结束时间 datetime,
    反馈ID int,
    任务状态 nvarchar(20),
    审核状态 nvarchar(20),
    是否存在 int
);

CREATE TABLE 港华调压器台账表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    GIS编号 nvarchar(50),
    材质 nvarchar(50),
    是否删除 int
);

CREATE TABLE 港华阀门台账表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    GIS编号 nvarchar(50),
    是否删除 int
);

CREATE TABLE 港华测试桩台账 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    GIS编号 nvarchar(50),
    是否删除 int
);

CREATE TABLE 港华波形补偿器台账 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    GIS编号 nvarchar(50),
    是否删除 int
);

CREATE TABLE CIV_EMERGENCYCASE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    FLOWNAME nvarchar(100),
    STEPNAME nvarchar(100),
    CASENO nvarchar(50),
    USERNAME nvarchar(50),
    EMERGENCYTIME datetime,
    EMERGENCYSTATUS int
);

CREATE TABLE CIV_CASELAUNCHPLAN (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CASENO nvarchar(50),
    PLANNAME nvarchar(200),
    USERNAME nvarchar(50),
    LAUNCHTIME datetime
);

CREATE TABLE CIV_GD_CASESUMUP (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CASENO nvarchar(50),
    SUMUPNAME nvarchar(50),
    SUMUPTIME datetime
);

CREATE TABLE 甲方人员信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    单位 nvarchar(100),
    姓名 nvarchar(50),
    职务 nvarchar(50),
    联系电话 nvarchar(50),
    录入时间 datetime,
    是否删除 nvarchar(10)
);

CREATE TABLE 施工方人员信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    单位 nvarchar(100),
    姓名 nvarchar(50),
    职务 nvarchar(50),
    联系电话 nvarchar(50),
    录入时间 datetime,
    是否删除 nvarchar(10)
);

CREATE TABLE view_ymwwbsj (
    ID int IDENTITY(1,1) PRIMARY KEY,
    TYZ_BH nvarchar(50),
    vmdate datetime,
    VdAccTypeName nvarchar(50),
    VdExitPress nvarchar(20),
    VdCutOffPress nvarchar(20),
    SingleClosePress nvarchar(20),
    VdBleePerss nvarchar(20)
);
