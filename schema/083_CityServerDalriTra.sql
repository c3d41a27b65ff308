-- Tables of 083_CityServerDalriTra (CityServer.DalriTra), on three connections of the solution
-- (ConfCenter/default/ConnectionString.xml), all in this database here:
--   scada:    stations, sensors and their readings (Station, StationType, Sensor, SensorType and
--             HourCacheData stand in 018_TaldaLor.sql, which 018 shares) (real-time, history, hourly cache), the
--             district (分区) and green-project (绿化项目) tables, reclaimed-water users and
--             water-quality check points;
--   patrol:   the customer-service events (客服事件表), their work-order flows and flow settings;
--   wsReport: the sewage plant's report data and the stored procedures the reports call.
CREATE TABLE SensorRealTime (
    SensorID int PRIMARY KEY,
    LastTime datetime,
    LastValue float,
    AlarmFlag int,
    State int,
    -- 012's sync jobs: the value before the last one (as 048's ScadaHelper adds it)
    FirstValue float
);

CREATE TABLE HIS (
    SensorID int,
    ValueTime datetime,
    Value float
);

CREATE TABLE 分区表 (
    OID int IDENTITY(1,1) PRIMARY KEY,
    分区编码 nvarchar(50),
    分区名称 nvarchar(100),
    分区面积 float,
    管道长度 float,
    管道口径 nvarchar(50),
    绿化面积 float,
    小区数量 int,
    居民数量 int
);

CREATE TABLE 分区传感器对应表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    分区编码 nvarchar(50),
    sensorID int,
    sensorType nvarchar(50),
    FlowType nvarchar(20),
    计量方位 nvarchar(20)
);

CREATE TABLE 绿化项目表 (
    编号 nvarchar(50) PRIMARY KEY,
    项目名称 nvarchar(100),
    分区编码 nvarchar(50),
    绿化面积 float
);

CREATE TABLE 绿化项目与大表关系表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    编号 nvarchar(50),
    水表编号 nvarchar(50),
    sensorid int
);

CREATE TABLE 小区编码对应表 (
    小区编号 nvarchar(50) PRIMARY KEY,
    小区名称 nvarchar(100)
);

CREATE TABLE MA29 (
    用户编号 nvarchar(50) PRIMARY KEY,
    用户名称 nvarchar(100),
    使用状态 nvarchar(20)
);

CREATE TABLE WASTEWATER_HB (
    ID int IDENTITY(1,1) PRIMARY KEY,
    用户编号 nvarchar(50),
    累计流量 float,
    采集时间 datetime
);

CREATE TABLE WaterMonitorPoint (
    ID int IDENTITY(1,1) PRIMARY KEY,
    GisCode nvarchar(50),
    Name nvarchar(100),
    WaterBody nvarchar(100),
    X float,
    Y float,
    PointType int
);

CREATE TABLE WaterMonitorData (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PointID int,
    CheckTime datetime,
    Temperature float,
    PH float,
    UDO float,
    COD float,
    BOD5 float,
    NH3 float,
    TP float,
    阴离子表面活性剂 float,
    粪大肠菌群 float,
    TDS float,
    叶绿素 float,
    TDS盐度 float,
    悬浮物 float,
    HNO3 float,
    TOC float,
    COND float,
    SS float,
    硝氮 float
);

CREATE TABLE 客服事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    房间编号 nvarchar(50),
    地址 nvarchar(200),
    坐标 varchar(100),
    工单类别 nvarchar(50),
    事件状态 nvarchar(20),
    来电时间 datetime,
    上报时间 datetime
);

-- 工单流程状态表, 工单事件流程配置表 and 工单流程节点配置表 as 062's case manager defines them (Initialization.SystemTables).
CREATE TABLE 工单流程状态表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    事件编号 varchar(50),
    工单编号 varchar(50),
    事件名称 varchar(50),
    流程名称 varchar(50),
    开始时间 datetime,
    结束时间 datetime,
    -- 029's GetPojHistory: 3 or 4 when the order is deposited.
    是否结束 int,
    更新状态 varchar(200),
    更新时间 datetime
);

CREATE TABLE 工单事件流程配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    业务类型 varchar(50),
    事件名称 varchar(50),
    流程名称 varchar(50),
    流程权限 varchar(500),
    显示顺序 int
);

CREATE TABLE 工单流程节点配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    流程名称 varchar(50),
    节点名称 varchar(50),
    节点别名 varchar(50),
    移交方式 varchar(50),
    操作类型 varchar(50),
    表名 varchar(50),
    查看字段集 varchar(8000),
    字段集 varchar(8000),
    视图模块 varchar(100),
    手持视图模块 varchar(100),
    视图参数 varchar(50),
    可否补正 int,
    可否回退 int,
    回退至节点 varchar(50),
    反馈名称 varchar(50),
    反馈显示到事件 int,
    可否平级移交 int,
    显示事件信息 int,
    关联事件 varchar(500),
    回退方式 int DEFAULT 0 NOT NULL,
    -- 064's flow users: whether the node may copy its case to others (set when its copy-to groups are bound).
    可否抄送 int
);

-- wsReport: a day's run parameters of the plant's equipment (label, value).
CREATE TABLE EquRunParam (
    ID int IDENTITY(1,1) PRIMARY KEY,
    QueryDate datetime,
    colName nvarchar(50),
    colValue nvarchar(50)
);

-- wsReport: hours each machine of equipment report ReportNo (1 to 5; col01, col02... in the
-- report's order) ran in one hour (RunHour 0 to 23) of a day.
CREATE TABLE EquRunReport (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ReportNo int,
    RunDate datetime,
    RunHour int,
    col01 float,
    col02 float,
    col03 float,
    col04 float,
    col05 float,
    col06 float,
    col07 float,
    col08 float,
    col09 float,
    col10 float,
    col11 float,
    col12 float,
    col13 float,
    col14 float,
    col15 float,
    col16 float,
    col17 float,
    col18 float,
    col19 float,
    col20 float,
    col21 float,
    col22 float,
    col23 float,
    col24 float,
    col25 float,
    col26 float,
    col27 float,
    col28 float,
    col29 float,
    col30 float,
    col31 float,
    col32 float
);

-- wsReport: a pump station's (PumpType) hour: hours pumps 1 to 5 ran (col01 to col05), water
-- pumped (col06) and power used (col07).
CREATE TABLE PumpRunReport (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PumpType varchar(10),
    RunDate datetime,
    RunHour int,
    col01 float,
    col02 float,
    col03 float,
    col04 float,
    col05 float,
    col06 float,
    col07 float
);

-- wsReport: each start and stop of a pump: times, water levels, hours run, water pumped, power.
CREATE TABLE PumpState (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PumpType varchar(10),
    PumpNo int,
    StartTime datetime,
    StartLevel float,
    StopTime datetime,
    StopLevel float,
    RunHours float,
    Drain float,
    Power float
);
GO
CREATE PROCEDURE Real_RunReportEquipmentSearch @QueryDate datetime AS
SELECT colName, colValue FROM EquRunParam WHERE DATEDIFF(day, QueryDate, @QueryDate) = 0 ORDER BY ID
GO
CREATE PROCEDURE Real_EquRunDayReport1 @rundate datetime AS
SELECT RunHour AS orderno, CASE WHEN RunHour < 10 THEN '0' ELSE '' END + CAST(RunHour AS varchar(2)) + ':00' AS InspectDate, col01, col02, col03, col04, col05, col06, col07, col08, col09, col10, col11, col12, col13, col14, col15, col16, col17, col18, col19, col20, col21, col22, col23, col24, col25, col26, col27, col28, col29, col30, col31, col32
FROM EquRunReport WHERE ReportNo = 1 AND DATEDIFF(day, RunDate, @rundate) = 0
UNION ALL
SELECT 24, '合计', SUM(col01) AS col01, SUM(col02) AS col02, SUM(col03) AS col03, SUM(col04) AS col04, SUM(col05) AS col05, SUM(col06) AS col06, SUM(col07) AS col07, SUM(col08) AS col08, SUM(col09) AS col09, SUM(col10) AS col10, SUM(col11) AS col11, SUM(col12) AS col12, SUM(col13) AS col13, SUM(col14) AS col14, SUM(col15) AS col15, SUM(col16) AS col16, SUM(col17) AS col17, SUM(col18) AS col18, SUM(col19) AS col19, SUM(col20) AS col20, SUM(col21) AS col21, SUM(col22) AS col22, SUM(col23) AS col23, SUM(col24) AS col24, SUM(col25) AS col25, SUM(col26) AS col26, SUM(col27) AS col27, SUM(col28) AS col28, SUM(col29) AS col29, SUM(col30) AS col30, SUM(col31) AS col31, SUM(col32) AS col32
FROM EquRunReport WHERE ReportNo = 1 AND DATEDIFF(day, RunDate, @rundate) = 0 GROUP BY ReportNo
ORDER BY orderno
GO
CREATE PROCEDURE Real_EquRunDayReport2 @rundate datetime AS
SELECT RunHour AS orderno, CASE WHEN RunHour < 10 THEN '0' ELSE '' END + CAST(RunHour AS varchar(2)) + ':00' AS InspectDate, col01, col02, col03, col04, col05, col06, col07, col08, col09, col10, col11, col12, col13, col14, col15, col16, col17, col18, col19, col20, col21, col22, col23, col24, col25, col26, col27, col28, col29, col30, col31, col32
FROM EquRunReport WHERE ReportNo = 2 AND DATEDIFF(day, RunDate, @rundate) = 0
UNION ALL
SELECT 24, '合计', SUM(col01) AS col01, SUM(col02) AS col02, SUM(col03) AS col03, SUM(col04) AS col04, SUM(col05) AS col05, SUM(col06) AS col06, SUM(col07) AS col07, SUM(col08) AS col08, SUM(col09) AS col09, SUM(col10) AS col10, SUM(col11) AS col11, SUM(col12) AS col12, SUM(col13) AS col13, SUM(col14) AS col14, SUM(col15) AS col15, SUM(col16) AS col16, SUM(col17) AS col17, SUM(col18) AS col18, SUM(col19) AS col19, SUM(col20) AS col20, SUM(col21) AS col21, SUM(col22) AS col22, SUM(col23) AS col23, SUM(col24) AS col24, SUM(col25) AS col25, SUM(col26) AS col26, SUM(col27) AS col27, SUM(col28) AS col28, SUM(col29) AS col29, SUM(col30) AS col30, SUM(col31) AS col31, SUM(col32) AS col32
FROM EquRunReport WHERE ReportNo = 2 AND DATEDIFF(day, RunDate, @rundate) = 0 GROUP BY ReportNo
ORDER BY orderno
GO
CREATE PROCEDURE Real_EquRunDayReport3 @rundate datetime AS
SELECT RunHour AS orderno, CASE WHEN RunHour < 10 THEN '0' ELSE '' END + CAST(RunHour AS varchar(2)) + ':00' AS InspectDate, col01, col02, col03, col04, col05, col06, col07, col08, col09, col10, col11, col12, col13, col14, col15, col16, col17, col18, col19, col20, col21, col22, col23, col24, col25, col26, col27, col28, col29, col30, col31, col32
FROM EquRunReport WHERE ReportNo = 3 AND DATEDIFF(day, RunDate, @rundate) = 0
UNION ALL
SELECT 24, '合计', SUM(col01) AS col01, SUM(col02) AS col02, SUM(col03) AS col03, SUM(col04) AS col04, SUM(col05) AS col05, SUM(col06) AS col06, SUM(col07) AS col07, SUM(col08) AS col08, SUM(col09) AS col09, SUM(col10) AS col10, SUM(col11) AS col11, SUM(col12) AS col12, SUM(col13) AS col13, SUM(col14) AS col14, SUM(col15) AS col15, SUM(col16) AS col16, SUM(col17) AS col17, SUM(col18) AS col18, SUM(col19) AS col19, SUM(col20) AS col20, SUM(col21) AS col21, SUM(col22) AS col22, SUM(col23) AS col23, SUM(col24) AS col24, SUM(col25) AS col25, SUM(col26) AS col26, SUM(col27) AS col27, SUM(col28) AS col28, SUM(col29) AS col29, SUM(col30) AS col30, SUM(col31) AS col31, SUM(col32) AS col32
FROM EquRunReport WHERE ReportNo = 3 AND DATEDIFF(day, RunDate, @rundate) = 0 GROUP BY ReportNo
ORDER BY orderno
GO
CREATE PROCEDURE Real_EquRunDayReport4 @rundate datetime AS
SELECT RunHour AS orderno, CASE WHEN RunHour < 10 THEN '0' ELSE '' END + CAST(RunHour AS varchar(2)) + ':00' AS InspectDate, col01, col02, col03, col04, col05, col06, col07, col08, col09, col10, col11, col12, col13, col14, col15, col16, col17, col18, col19, col20, col21, col22, col23, col24, col25, col26, col27, col28, col29, col30, col31, col32
FROM EquRunReport WHERE ReportNo = 4 AND DATEDIFF(day, RunDate, @rundate) = 0
UNION ALL
SELECT 24, '合计', SUM(col01) AS col01, SUM(col02) AS col02, SUM(col03) AS col03, SUM(col04) AS col04, SUM(col05) AS col05, SUM(col06) AS col06, SUM(col07) AS col07, SUM(col08) AS col08, SUM(col09) AS col09, SUM(col10) AS col10, SUM(col11) AS col11, SUM(col12) AS col12, SUM(col13) AS col13, SUM(col14) AS col14, SUM(col15) AS col15, SUM(col16) AS col16, SUM(col17) AS col17, SUM(col18) AS col18, SUM(col19) AS col19, SUM(col20) AS col20, SUM(col21) AS col21, SUM(col22) AS col22, SUM(col23) AS col23, SUM(col24) AS col24, SUM(col25) AS col25, SUM(col26) AS col26, SUM(col27) AS col27, SUM(col28) AS col28, SUM(col29) AS col29, SUM(col30) AS col30, SUM(col31) AS col31, SUM(col32) AS col32
FROM EquRunReport WHERE ReportNo = 4 AND DATEDIFF(day, RunDate, @rundate) = 0 GROUP BY ReportNo
ORDER BY orderno
GO
CREATE PROCEDURE Real_EquRunDayReport5 @rundate datetime AS
SELECT RunHour AS orderno, CASE WHEN RunHour < 10 THEN '0' ELSE '' END + CAST(RunHour AS varchar(2)) + ':00' AS InspectDate, col01, col02, col03, col04, col05, col06, col07, col08, col09, col10, col11, col12, col13, col14, col15, col16, col17, col18, col19, col20, col21, col22, col23, col24, col25, col26, col27, col28, col29, col30, col31, col32
FROM EquRunReport WHERE ReportNo = 5 AND DATEDIFF(day, RunDate, @rundate) = 0
UNION ALL
SELECT 24, '合计', SUM(col01) AS col01, SUM(col02) AS col02, SUM(col03) AS col03, SUM(col04) AS col04, SUM(col05) AS col05, SUM(col06) AS col06, SUM(col07) AS col07, SUM(col08) AS col08, SUM(col09) AS col09, SUM(col10) AS col10, SUM(col11) AS col11, SUM(col12) AS col12, SUM(col13) AS col13, SUM(col14) AS col14, SUM(col15) AS col15, SUM(col16) AS col16, SUM(col17) AS col17, SUM(col18) AS col18, SUM(col19) AS col19, SUM(col20) AS col20, SUM(col21) AS col21, SUM(col22) AS col22, SUM(col23) AS col23, SUM(col24) AS col24, SUM(col25) AS col25, SUM(col26) AS col26, SUM(col27) AS col27, SUM(col28) AS col28, SUM(col29) AS col29, SUM(col30) AS col30, SUM(col31) AS col31, SUM(col32) AS col32
FROM EquRunReport WHERE ReportNo = 5 AND DATEDIFF(day, RunDate, @rundate) = 0 GROUP BY ReportNo
ORDER BY orderno
GO
CREATE PROCEDURE Real_EXECEquRunMonthReport @y int, @m int, @no int AS
SELECT DAY(RunDate) AS orderno, CAST(DAY(RunDate) AS varchar(2)) AS InspectDate, SUM(col01) AS col01, SUM(col02) AS col02, SUM(col03) AS col03, SUM(col04) AS col04, SUM(col05) AS col05, SUM(col06) AS col06, SUM(col07) AS col07, SUM(col08) AS col08, SUM(col09) AS col09, SUM(col10) AS col10, SUM(col11) AS col11, SUM(col12) AS col12, SUM(col13) AS col13, SUM(col14) AS col14, SUM(col15) AS col15, SUM(col16) AS col16, SUM(col17) AS col17, SUM(col18) AS col18, SUM(col19) AS col19, SUM(col20) AS col20, SUM(col21) AS col21, SUM(col22) AS col22, SUM(col23) AS col23, SUM(col24) AS col24, SUM(col25) AS col25, SUM(col26) AS col26, SUM(col27) AS col27, SUM(col28) AS col28, SUM(col29) AS col29, SUM(col30) AS col30, SUM(col31) AS col31, SUM(col32) AS col32
FROM EquRunReport WHERE ReportNo = @no AND YEAR(RunDate) = @y AND MONTH(RunDate) = @m GROUP BY DAY(RunDate)
UNION ALL
SELECT 99, '合计', SUM(col01) AS col01, SUM(col02) AS col02, SUM(col03) AS col03, SUM(col04) AS col04, SUM(col05) AS col05, SUM(col06) AS col06, SUM(col07) AS col07, SUM(col08) AS col08, SUM(col09) AS col09, SUM(col10) AS col10, SUM(col11) AS col11, SUM(col12) AS col12, SUM(col13) AS col13, SUM(col14) AS col14, SUM(col15) AS col15, SUM(col16) AS col16, SUM(col17) AS col17, SUM(col18) AS col18, SUM(col19) AS col19, SUM(col20) AS col20, SUM(col21) AS col21, SUM(col22) AS col22, SUM(col23) AS col23, SUM(col24) AS col24, SUM(col25) AS col25, SUM(col26) AS col26, SUM(col27) AS col27, SUM(col28) AS col28, SUM(col29) AS col29, SUM(col30) AS col30, SUM(col31) AS col31, SUM(col32) AS col32
FROM EquRunReport WHERE ReportNo = @no AND YEAR(RunDate) = @y AND MONTH(RunDate) = @m GROUP BY ReportNo
ORDER BY orderno
GO
CREATE PROCEDURE Real_EXECEquRunYearReport @y int, @no int AS
SELECT MONTH(RunDate) AS orderno, CAST(MONTH(RunDate) AS varchar(2)) AS InspectDate, SUM(col01) AS col01, SUM(col02) AS col02, SUM(col03) AS col03, SUM(col04) AS col04, SUM(col05) AS col05, SUM(col06) AS col06, SUM(col07) AS col07, SUM(col08) AS col08, SUM(col09) AS col09, SUM(col10) AS col10, SUM(col11) AS col11, SUM(col12) AS col12, SUM(col13) AS col13, SUM(col14) AS col14, SUM(col15) AS col15, SUM(col16) AS col16, SUM(col17) AS col17, SUM(col18) AS col18, SUM(col19) AS col19, SUM(col20) AS col20, SUM(col21) AS col21, SUM(col22) AS col22, SUM(col23) AS col23, SUM(col24) AS col24, SUM(col25) AS col25, SUM(col26) AS col26, SUM(col27) AS col27, SUM(col28) AS col28, SUM(col29) AS col29, SUM(col30) AS col30, SUM(col31) AS col31, SUM(col32) AS col32
FROM EquRunReport WHERE ReportNo = @no AND YEAR(RunDate) = @y GROUP BY MONTH(RunDate)
UNION ALL
SELECT 99, '合计', SUM(col01) AS col01, SUM(col02) AS col02, SUM(col03) AS col03, SUM(col04) AS col04, SUM(col05) AS col05, SUM(col06) AS col06, SUM(col07) AS col07, SUM(col08) AS col08, SUM(col09) AS col09, SUM(col10) AS col10, SUM(col11) AS col11, SUM(col12) AS col12, SUM(col13) AS col13, SUM(col14) AS col14, SUM(col15) AS col15, SUM(col16) AS col16, SUM(col17) AS col17, SUM(col18) AS col18, SUM(col19) AS col19, SUM(col20) AS col20, SUM(col21) AS col21, SUM(col22) AS col22, SUM(col23) AS col23, SUM(col24) AS col24, SUM(col25) AS col25, SUM(col26) AS col26, SUM(col27) AS col27, SUM(col28) AS col28, SUM(col29) AS col29, SUM(col30) AS col30, SUM(col31) AS col31, SUM(col32) AS col32
FROM EquRunReport WHERE ReportNo = @no AND YEAR(RunDate) = @y GROUP BY ReportNo
ORDER BY orderno
GO
CREATE PROCEDURE Real_pumpDayReport @dt varchar(20), @PumpType varchar(10) AS
SELECT RunHour AS orderno, CASE WHEN RunHour < 10 THEN '0' ELSE '' END + CAST(RunHour AS varchar(2)) + ':00' AS InspectDate, col01, col02, col03, col04, col05, col06, col07
FROM PumpRunReport WHERE PumpType = @PumpType AND DATEDIFF(day, RunDate, @dt) = 0
UNION ALL
SELECT 24, '合计', SUM(col01) AS col01, SUM(col02) AS col02, SUM(col03) AS col03, SUM(col04) AS col04, SUM(col05) AS col05, SUM(col06) AS col06, SUM(col07) AS col07
FROM PumpRunReport WHERE PumpType = @PumpType AND DATEDIFF(day, RunDate, @dt) = 0 GROUP BY PumpType
ORDER BY orderno
GO
CREATE PROCEDURE Real_EXECPumpMonthReport @y int, @m int, @PumpType varchar(10) AS
SELECT DAY(RunDate) AS orderno, CAST(DAY(RunDate) AS varchar(2)) AS InspectDate, SUM(col01) AS col01, SUM(col02) AS col02, SUM(col03) AS col03, SUM(col04) AS col04, SUM(col05) AS col05, SUM(col06) AS col06, SUM(col07) AS col07
FROM PumpRunReport WHERE PumpType = @PumpType AND YEAR(RunDate) = @y AND MONTH(RunDate) = @m GROUP BY DAY(RunDate)
UNION ALL
SELECT 99, '合计', SUM(col01) AS col01, SUM(col02) AS col02, SUM(col03) AS col03, SUM(col04) AS col04, SUM(col05) AS col05, SUM(col06) AS col06, SUM(col07) AS col07
FROM PumpRunReport WHERE PumpType = @PumpType AND YEAR(RunDate) = @y AND MONTH(RunDate) = @m GROUP BY PumpType
ORDER BY orderno
GO
CREATE PROCEDURE Real_EXECPumpYearReport @y int, @PumpType varchar(10) AS
SELECT MONTH(RunDate) AS orderno, CAST(MONTH(RunDate) AS varchar(2)) AS InspectDate, SUM(col01) AS col01, SUM(col02) AS col02, SUM(col03) AS col03, SUM(col04) AS col04, SUM(col05) AS col05, SUM(col06) AS col06, SUM(col07) AS col07
FROM PumpRunReport WHERE PumpType = @PumpType AND YEAR(RunDate) = @y GROUP BY MONTH(RunDate)
UNION ALL
SELECT 99, '合计', SUM(col01) AS col01, SUM(col02) AS col02, SUM(col03) AS col03, SUM(col04) AS col04, SUM(col05) AS col05, SUM(col06) AS col06, SUM(col07) AS col07
FROM PumpRunReport WHERE PumpType = @PumpType AND YEAR(RunDate) = @y GROUP BY PumpType
ORDER BY orderno
GO
-- Per pump of the station: a head row (mark 1), then each start and stop (mark 0) within the dates.
CREATE PROCEDURE Real_PumpStateOfDate @begindate datetime, @enddate datetime, @PumpType varchar(10) AS
SELECT PumpNo AS orderno, 1 AS mark, NULL AS StartTime, CAST(PumpNo AS varchar(2)) + '号泵' AS col, CAST(PumpNo AS varchar(2)) + '号泵' AS col01,
    '' AS col02, '' AS col03, '' AS col04, '' AS col05, '' AS col06, '' AS col07, '' AS col08
FROM PumpState WHERE PumpType = @PumpType
    AND (DATEDIFF(day, @begindate, StartTime) >= 0 AND DATEDIFF(day, StartTime, @enddate) >= 0 OR DATEDIFF(day, @begindate, StopTime) >= 0 AND DATEDIFF(day, StopTime, @enddate) >= 0)
GROUP BY PumpNo
UNION ALL
SELECT PumpNo, 0, StartTime, CAST(PumpNo AS varchar(2)) + '号泵', CAST(PumpNo AS varchar(2)) + '号泵',
    CONVERT(varchar(19), StartTime, 120), StartLevel, CONVERT(varchar(19), StopTime, 120), StopLevel, RunHours, Drain, Power
FROM PumpState WHERE PumpType = @PumpType
    AND (DATEDIFF(day, @begindate, StartTime) >= 0 AND DATEDIFF(day, StartTime, @enddate) >= 0 OR DATEDIFF(day, @begindate, StopTime) >= 0 AND DATEDIFF(day, StopTime, @enddate) >= 0)
ORDER BY orderno, mark DESC, StartTime
GO
