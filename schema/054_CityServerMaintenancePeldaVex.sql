-- 054 PeldaVex: the well-entry applications (an event's case, 台账编号 the ledger devices it names, comma-separated),
-- their work tickets (下井作业票, one a device 台账ID and case) and the check tasks that feed them back.
CREATE TABLE 下井申请表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    台账编号 nvarchar(1000)
);

CREATE TABLE 下井作业票 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    台账ID int,
    工单编号 nvarchar(50),
    作业开始时间 datetime,
    作业结束时间 datetime,
    填报日期 datetime,
    作业单位 nvarchar(100),
    备注 nvarchar(500),
    作业人员 nvarchar(200),
    作业人员身体状况 nvarchar(100),
    作业票填报人 nvarchar(50),
    作业地点 nvarchar(200),
    作业任务 nvarchar(500),
    监护人 nvarchar(50),
    GIS图层 nvarchar(100),
    防护措施 nvarchar(500),
    工厂污水排放情况 nvarchar(200),
    潮汐影响 nvarchar(200),
    水深 nvarchar(50)
);

CREATE TABLE 检查下井任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    计划ID int,
    反馈ID int,
    工单编号 nvarchar(50)
);

-- The road repair expenses (setExpense's fields; 费用类别 1 direct, 2 indirect), who entered and who last changed each.
CREATE TABLE 路面修复费用表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    费用类别 nvarchar(20),
    类型 nvarchar(50),
    名称 nvarchar(200),
    收款人 nvarchar(100),
    初审金额 nvarchar(50),
    审计调整金额 nvarchar(50),
    调整时间 nvarchar(50),
    累计初审金额 nvarchar(50),
    本次付款金额 nvarchar(50),
    付款时间 nvarchar(50),
    累计付款金额 nvarchar(50),
    说明 nvarchar(1000),
    登记人 nvarchar(50),
    登记时间 datetime,
    修改人 nvarchar(50),
    修改时间 datetime
);

-- The weather warnings of the flood season: each issued at a level, open until released (one open at a time).
CREATE TABLE 气象预警表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    发布时间 datetime,
    解除时间 datetime,
    预警等级 nvarchar(50)
);
