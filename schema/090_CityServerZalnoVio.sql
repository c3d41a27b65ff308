-- Tables of 090_CityServerZalnoVio (CityServer.ZalnoVio): the departments' shifts (钉钉考勤排班表, each person's shift
-- 白班/夜班 from dateFrom to dateTo), the market summary's monthly values (date yyyyMM, its value entered by hand
-- CurrentValue over last year's LastValue), and the hand-over, dispatch hand-over and dispatch order events whose
-- cases the notices read.
CREATE TABLE 钉钉考勤排班表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    userID nvarchar(50),
    userName nvarchar(50),
    company nvarchar(100),
    department nvarchar(100),
    position nvarchar(50),
    Shift nvarchar(20),
    dateFrom datetime,
    dateTo datetime,
    workDate datetime
);

CREATE TABLE 营销汇总表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(100),
    Date nvarchar(10),
    CurrentValue float,
    LastValue float,
    Value float
);

CREATE TABLE 事件工单表交接班 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    工单编号 nvarchar(50),
    事件状态 nvarchar(20),
    上报人名称 nvarchar(50),
    上报时间 datetime,
    是否删除 nvarchar(10)
);

CREATE TABLE 事件工单表调度交接班 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    工单编号 nvarchar(50),
    事件状态 nvarchar(20),
    上报人名称 nvarchar(50),
    上报时间 datetime,
    是否删除 nvarchar(10)
);

CREATE TABLE 事件工单表调度指令 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    工单编号 nvarchar(50),
    事件状态 nvarchar(20),
    上报人名称 nvarchar(50),
    上报时间 datetime,
    调度指令内容 nvarchar(500),
    是否删除 nvarchar(10)
);
