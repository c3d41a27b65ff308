-- 259 Plug.Mobile, the mobile service's plug-in: the patrol plan tables a patroller may be given (PTMTTBL),
-- the photos' records (PHOTOINFO) and the landmark checks (FastSlowRecords, written without a column list:
-- circle number, axis, start time, checker). Its events, messages and patrol men are 315's tables.
CREATE TABLE PTMTTBL (
    计划表名 nvarchar(100),
    计划别名 nvarchar(100),
    是否需反馈 int,
    区域类型 nvarchar(50),
    有无子类 int
);

CREATE TABLE PHOTOINFO (
    GUID nvarchar(50),
    PHOTONAME nvarchar(200),
    TIME datetime,
    REMARK nvarchar(500)
);

CREATE TABLE FastSlowRecords (
    CIRCLENO int,
    AXIS nvarchar(50),
    STARTTIME nvarchar(50),
    CHECKER nvarchar(50)
);
