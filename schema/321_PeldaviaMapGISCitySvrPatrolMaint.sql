-- 321's patrol maintenance (261's PatrolMaintain plug-in): the special areas (特定区域) set by the patrol,
-- the temporary valve records of an event (SZ_FMTMP), the maintenance feedback of a piece of equipment
-- (SZ_WBJGFK), the leak detections (SZ_JLSJ), the hotline's events (SZ_EVENTEXPAND) and the valve operations
-- (VALVE_RECORD). The events themselves are EVENTINFO and EVENTTYPE (315_SyraTix.sql).
CREATE TABLE EspecialArea (
    EAreaID int IDENTITY(1,1) PRIMARY KEY,
    EVENT_ID int NULL,
    AreaType nvarchar(50) NULL,
    AreaWorkType nvarchar(50) NULL,
    EArea_name nvarchar(200) NULL,
    EArea_DESC nvarchar(500) NULL,
    EAreaRange nvarchar(4000) NULL,
    GEOMType nvarchar(50) NULL,
    CHECKER_ID nvarchar(50) NULL,
    CHECKER_NAME nvarchar(50) NULL,
    RECORDTime datetime NULL
)
GO
CREATE TABLE SZ_FMTMP (
    fm_id int IDENTITY(1,1) PRIMARY KEY,
    EVENTID nvarchar(50) NULL,
    CZLX nvarchar(50) NULL,
    CZRY nvarchar(50) NULL,
    CZSJ nvarchar(50) NULL,
    CZYY nvarchar(200) NULL,
    FMBH nvarchar(50) NULL,
    KJ nvarchar(50) NULL,
    FMLB nvarchar(50) NULL,
    FMLX nvarchar(50) NULL,
    FMZS nvarchar(50) NULL,
    BCCZZS nvarchar(50) NULL,
    CZLB nvarchar(50) NULL,
    XSBL nvarchar(50) NULL,
    ZB nvarchar(200) NULL,
    DMBG nvarchar(50) NULL,
    MS nvarchar(50) NULL,
    SZWZ nvarchar(200) NULL,
    GG nvarchar(50) NULL,
    JSND nvarchar(50) NULL,
    LRSJ nvarchar(50) NULL
)
GO
CREATE TABLE SZ_WBJGFK (
    ID int IDENTITY(1,1) PRIMARY KEY,
    编号 nvarchar(50) NULL,
    维护时间 nvarchar(50) NULL,
    维护内容 nvarchar(500) NULL
)
GO
CREATE TABLE SZ_JLSJ (
    ID int IDENTITY(1,1) PRIMARY KEY,
    检漏时间 nvarchar(50) NULL,
    漏点位置 nvarchar(200) NULL
)
GO
CREATE TABLE SZ_EVENTEXPAND (
    ID int IDENTITY(1,1) PRIMARY KEY,
    信息编号 nvarchar(50) NULL
)
GO
CREATE TABLE VALVE_RECORD (
    ID0 int IDENTITY(1,1) PRIMARY KEY,
    记录编号 nvarchar(50) NULL,
    开启时间 nvarchar(50) NULL,
    关闭时间 nvarchar(50) NULL,
    系统中的开关状态 nvarchar(50) NULL,
    需要更新启闭状态 nvarchar(50) NULL,
    操作人员 nvarchar(50) NULL,
    目前状况 nvarchar(200) NULL,
    操作原因 nvarchar(200) NULL,
    井内情况 nvarchar(200) NULL,
    备注 nvarchar(500) NULL,
    图层名称 nvarchar(100) NULL,
    阀门编号 nvarchar(50) NULL
)
GO
-- 261's InsertValvetemp (录入阀门巡检临时信息表): the insert statement it is given (text) is run, and the temporary valve
-- rows it adds without an event are put under the key the call answers (iguid), the EVENTID by which
-- GetValveInfoByEventID and GetTemFmByID read them back.
CREATE PROCEDURE InsertValvetemp @itext varchar(8000), @iguid varchar(50), @oRtn int OUTPUT AS
EXEC (@itext);
UPDATE SZ_FMTMP SET EVENTID = @iguid WHERE EVENTID IS NULL
GO
