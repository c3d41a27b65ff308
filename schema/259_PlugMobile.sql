-- 259 Plug.Mobile, the mobile service's plug-in: the photos' records (PHOTOINFO) and the landmark checks
-- (FastSlowRecords, written without a column list: circle number, axis, start time, checker). The patrol plan
-- tables a patroller may be given are the patrol service's PTMTTBL (297_PeldaviaMapGISCitySvrPatrolServi.sql).
-- Its events, messages and patrol men are 315's tables.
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
