-- 322's patrol service on its SQL Server DAL (297): the patrol men (PATROLMEN, their user of FLOW_USERS by the same id), their
-- phones (PHONE), whether each is on line (PATROLSTATE) and the gaps in their tracks (PATROLERROR). Their positions and tracks
-- are 315's PATROLPOSITON and PATROLHISTORY, the short messages 315's PATROLSHORTMESSAGE (315_SyraTix.sql).
CREATE TABLE PATROLMEN (
    PATROLMANID int NOT NULL PRIMARY KEY,
    PHONEID int NULL,
    PATROLMANNAME nvarchar(50) NULL,
    PATROLDETAIL nvarchar(200) NULL,
    EXIST int NULL,
    DEPARTMENT nvarchar(100) NULL
)
GO
CREATE TABLE PHONE (
    PHONE_ID int IDENTITY(1,1) PRIMARY KEY,
    PHONE_NUMBER varchar(20) NULL,
    PHONE_USED int NULL,
    PHONE_FACTORY nvarchar(50) NULL,
    PHONE_MODEL nvarchar(20) NULL,
    REMARK nvarchar(50) NULL
)
GO
CREATE TABLE PATROLSTATE (
    PATROLERID int NOT NULL PRIMARY KEY,
    PATROLERSTATE int NULL
)
GO
-- A gap in a patrol man's track: pending (isexist 1) until it is handled with its reason (isexist 0); its kind in ERRORTYPE.
CREATE TABLE PATROLERROR (
    PATROLERRID int IDENTITY(1,1) PRIMARY KEY,
    PATROLERID int NULL,
    PATROLERRTYPEID int NULL,
    ERRTIMESTART datetime NULL,
    ERRTIMEEND datetime NULL,
    REASON nvarchar(100) NULL,
    ISEXIST int NULL DEFAULT 1
)
GO
CREATE TABLE ERRORTYPE (
    CHECKERR_TYPEID int NOT NULL PRIMARY KEY,
    CHECKERR_DETAIL nvarchar(100) NULL
)
GO
-- The plan types (one table each, made from PatrolPieceModel or from another type's table), their feedback words and the
-- feedback of their rows, the events linked to a row and the words that link them, the points of a line plan, the plans
-- handed out (PATROLPLAN) and the area plans (区域巡检); the descriptions of the flows' events (EVENTWORDS).
CREATE TABLE PTMTTBL (
    ID int IDENTITY(1,1) PRIMARY KEY,
    计划表名 nvarchar(128) NULL,
    计划别名 nvarchar(128) NULL,
    父类表名 nvarchar(128) NULL,
    有无子类 int NULL,
    设备类型 nvarchar(50) NULL,
    设备图层 int NULL DEFAULT -1,
    区域类型 nvarchar(50) NULL,
    是否需反馈 int NULL,
    db nvarchar(50) NULL,
    owner nvarchar(50) NULL,
    DATABASEUSER nvarchar(50) NULL,
    是否分组 int NULL
)
GO
CREATE TABLE PatrolPieceModel (
    ID int IDENTITY(1,1) PRIMARY KEY,
    计划编号 int NULL,
    区域 nvarchar(4000) NULL,
    巡检员编号 int NULL,
    巡检员名称 nvarchar(50) NULL,
    巡检单位 nvarchar(100) NULL,
    计划开始时间 datetime NULL,
    计划结束时间 datetime NULL,
    是否已分配 int NULL,
    分配时间 datetime NULL,
    分配人 nvarchar(50) NULL,
    分配类型 nvarchar(50) NULL,
    是否已获取 int NULL,
    获取时间 datetime NULL,
    是否已到位 int NULL,
    到位时间 datetime NULL,
    是否已反馈 int NULL,
    反馈时间 datetime NULL,
    是否已超时 int NULL,
    计划录入人 nvarchar(50) NULL,
    计划录入时间 datetime NULL,
    是否常规 int NULL,
    是否启用 int NULL
)
GO
CREATE TABLE PatrolFeedBackWords (
    ID int IDENTITY(1,1) PRIMARY KEY,
    计划表名称 nvarchar(128) NULL,
    反馈属性名称 nvarchar(128) NULL,
    反馈属性标题 nvarchar(128) NULL,
    反馈属性数据类型 nvarchar(50) NULL,
    反馈属性可否为空 int NULL,
    反馈属性默认值 nvarchar(256) NULL,
    反馈属性描述 nvarchar(256) NULL,
    反馈描述 nvarchar(128) NULL,
    反馈值类型 nvarchar(50) NULL,
    反馈分组 nvarchar(128) NULL
)
GO
CREATE TABLE PATROLFEEDBACK (
    ID int IDENTITY(1,1) PRIMARY KEY,
    计划表名称 nvarchar(128) NULL,
    计划编号 int NULL,
    反馈描述 nvarchar(128) NULL,
    反馈值类型 nvarchar(50) NULL,
    反馈值 nvarchar(4000) NULL,
    多媒体 image NULL,
    反馈时间 datetime NULL
)
GO
CREATE TABLE EVENTLINKWORDS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    计划表名 nvarchar(128) NULL,
    存储字段名 nvarchar(128) NULL,
    显示字段名 nvarchar(128) NULL,
    源表名 nvarchar(128) NULL,
    事件ID类型 nvarchar(50) NULL
)
GO
CREATE TABLE EVENTLINK (
    ID int IDENTITY(1,1) PRIMARY KEY,
    计划表名 nvarchar(128) NULL,
    计划ID int NULL,
    事件编号 nvarchar(50) NULL,
    上报时间 datetime NULL,
    关联字段 nvarchar(128) NULL,
    字段值 nvarchar(256) NULL,
    GUID nvarchar(50) NULL
)
GO
CREATE TABLE LINEPOINTS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    计划表名 nvarchar(128) NULL,
    计划ID int NULL,
    区域 nvarchar(100) NULL,
    位置 nvarchar(256) NULL,
    备注 nvarchar(256) NULL,
    开始时间 nvarchar(50) NULL,
    结束时间 nvarchar(50) NULL,
    是否已到位 int NULL,
    到位时间 datetime NULL,
    是否已超时 int NULL
)
GO
CREATE TABLE PATROLPLAN (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CHECKUSERID int NULL,
    ISGET int NULL,
    PLANTYPEID int NULL
)
GO
CREATE TABLE 区域巡检 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    区域名称 nvarchar(100) NULL,
    原始区域 nvarchar(4000) NULL,
    外接矩形 nvarchar(200) NULL,
    区域格网 image NULL,
    区域边界 nvarchar(4000) NULL,
    备注 nvarchar(256) NULL,
    巡检员编号 int NULL,
    巡检员名称 nvarchar(50) NULL,
    巡检单位 nvarchar(100) NULL,
    计划编号 int NULL,
    计划开始时间 datetime NULL,
    计划结束时间 datetime NULL,
    是否已分配 int NULL,
    分配时间 datetime NULL,
    分配人 nvarchar(50) NULL,
    分配类型 nvarchar(50) NULL,
    是否已获取 int NULL,
    获取时间 datetime NULL,
    是否已到位 int NULL,
    到位时间 datetime NULL,
    计划录入人 nvarchar(50) NULL,
    计划录入时间 datetime NULL,
    是否已处理 int NULL,
    处理时间 datetime NULL
)
GO
CREATE TABLE EVENTWORDS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    flowid int NULL,
    worddetail nvarchar(256) NULL
)
GO
-- The stored procedures the DAL calls, each doing what its caller reads back.
CREATE PROCEDURE P67_ADDPATROLMEN @PTMen_ID int, @PTMen_PhoneNumID int, @PTMen_Name varchar(50), @PTMen_Dept varchar(50) AS
INSERT INTO PATROLMEN (PATROLMANID, PHONEID, PATROLMANNAME, PATROLDETAIL, EXIST, DEPARTMENT) VALUES (@PTMen_ID, @PTMen_PhoneNumID, @PTMen_Name, '', 1, @PTMen_Dept);
UPDATE PHONE SET PHONE_USED = 1 WHERE PHONE_ID = @PTMen_PhoneNumID
GO
CREATE PROCEDURE P67_DELPATROLMEN @USERID int AS
DELETE FROM PATROLMEN WHERE PATROLMANID = @USERID
GO
CREATE PROCEDURE P67_GETPATROLMEN_BY_ID @USERID int AS
SELECT A.PATROLMANID, B.PHONE_NUMBER, A.PATROLMANNAME, A.PATROLDETAIL, A.EXIST, A.DEPARTMENT FROM PATROLMEN A LEFT JOIN PHONE B ON A.PHONEID = B.PHONE_ID WHERE A.PATROLMANID = @USERID
GO
CREATE PROCEDURE P67_ADDPHONE @PHONE_Number varchar(20), @PHONE_Factory varchar(50), @PHONE_Model varchar(20), @PHONE_Remark varchar(50) AS
INSERT INTO PHONE (PHONE_NUMBER, PHONE_USED, PHONE_FACTORY, PHONE_MODEL, REMARK) VALUES (@PHONE_Number, 0, @PHONE_Factory, @PHONE_Model, @PHONE_Remark)
GO
CREATE PROCEDURE P67_DELPHONE @PHONE_ID int AS
DELETE FROM PHONE WHERE PHONE_ID = @PHONE_ID
GO
CREATE PROCEDURE P67_GETPHONE AS
SELECT PHONE_ID, ISNULL(PHONE_NUMBER, '') AS PHONE_NUMBER, ISNULL(PHONE_USED, 0) AS PHONE_USED, ISNULL(PHONE_FACTORY, '') AS PHONE_FACTORY, ISNULL(PHONE_MODEL, '') AS PHONE_MODEL, ISNULL(REMARK, '') AS REMARK FROM PHONE ORDER BY PHONE_ID
GO
-- A patrol man's phone: his former one is free again, the new one in use; nothing changes for a patrol man who is not there.
CREATE PROCEDURE PT_P_SETPATROLPHONE @PHONE_ID int, @PTMen_ID int AS
UPDATE PHONE SET PHONE_USED = 0 WHERE PHONE_ID IN (SELECT PHONEID FROM PATROLMEN WHERE PATROLMANID = @PTMen_ID);
UPDATE PHONE SET PHONE_USED = 1 WHERE PHONE_ID = @PHONE_ID AND EXISTS (SELECT 1 FROM PATROLMEN WHERE PATROLMANID = @PTMen_ID);
UPDATE PATROLMEN SET PHONEID = @PHONE_ID WHERE PATROLMANID = @PTMen_ID
GO
CREATE PROCEDURE PT_P_GETALLCURLOCATION AS
SELECT PATROLERID, PATROLPOSITION FROM PATROLPOSITON WHERE PATROLPOSITION IS NOT NULL ORDER BY PATROLERID
GO
CREATE PROCEDURE P67_GETCURLOCATOIN @PATROLERID int AS
SELECT PATROLPOSITION FROM PATROLPOSITON WHERE PATROLERID = @PATROLERID
GO
CREATE PROCEDURE P67_GETHISLOCATOIN @PATROLERID int, @PATROSTARTLTIME datetime, @PATROLENDTIME datetime AS
SELECT PATROLTIME, TRACESTR FROM PATROLHISTORY WHERE PATROLERID = @PATROLERID AND PATROLTIME BETWEEN @PATROSTARTLTIME AND @PATROLENDTIME ORDER BY PATROLTIME
GO
CREATE PROCEDURE PK9_GetMetaType AS
SELECT * FROM PTMTTBL ORDER BY ID
GO
-- A table's columns, their types and whether they take nulls.
CREATE PROCEDURE PK9_GetBaseTableColumn @tableName varchar(50) AS
SELECT A.NAME AS 列名, C.NAME AS 类型, A.ISNULLABLE AS 可为空 FROM SYSCOLUMNS A JOIN SYSOBJECTS B ON A.ID = B.ID JOIN SYSTYPES C ON A.XUSERTYPE = C.XUSERTYPE WHERE B.NAME = @tableName ORDER BY A.COLID
GO
-- A plan row's feedback: its words and values, and its pictures (kept without a word).
CREATE PROCEDURE PK9_GetRowPlanFeedBack @tableName varchar(50), @ID int AS
SELECT 反馈描述, 反馈值类型, 反馈值 FROM PATROLFEEDBACK WHERE 计划表名称 = @tableName AND 计划编号 = @ID AND 反馈描述 IS NOT NULL ORDER BY ID
GO
CREATE PROCEDURE PK9_GetRowPlanFeedMedia @tableName varchar(50), @ID int AS
SELECT 多媒体 FROM PATROLFEEDBACK WHERE 计划表名称 = @tableName AND 计划编号 = @ID AND 多媒体 IS NOT NULL ORDER BY ID
GO
CREATE PROCEDURE PK9_GetAllEventLinkWords @tableName varchar(50) AS
SELECT ID, 存储字段名 AS 关联字段, 显示字段名, 源表名, 事件ID类型 FROM EVENTLINKWORDS WHERE 计划表名 = @tableName ORDER BY ID
GO
CREATE PROCEDURE PK9_GetCaseLinks @tableName varchar(50), @ID int AS
SELECT ID, 计划ID, 计划表名, 事件编号, 上报时间, 关联字段, 字段值, GUID FROM EVENTLINK WHERE 计划表名 = @tableName AND 计划ID = @ID ORDER BY ID
GO
CREATE PROCEDURE PK9_GetPatrolAbnormities AS
SELECT E.PATROLERRID, M.PATROLMANNAME, M.DEPARTMENT, E.ERRTIMESTART, E.ERRTIMEEND, T.CHECKERR_DETAIL, E.REASON, E.ISEXIST FROM PATROLERROR E
LEFT JOIN PATROLMEN M ON M.PATROLMANID = E.PATROLERID LEFT JOIN ERRORTYPE T ON T.CHECKERR_TYPEID = E.PATROLERRTYPEID ORDER BY E.ERRTIMESTART
GO
CREATE PROCEDURE PK9_DeleteAbnormity @patrolerrid int AS
DELETE FROM PATROLERROR WHERE PATROLERRID = @patrolerrid
GO
-- A gap handled: its reason kept, no longer pending.
CREATE PROCEDURE PK9_ManageAbnormity @patrolerrid int, @reason varchar(100) AS
UPDATE PATROLERROR SET REASON = @reason, ISEXIST = 0 WHERE PATROLERRID = @patrolerrid
GO
-- An event a patrol man reports, kept under its case's number (the columns 322's schema adds to 315's EVENTINFO), and its pictures.
CREATE PROCEDURE PATROL_ADDEVENT @CASENO varchar(50), @USERNAME varchar(20), @ROADNAME varchar(50), @CONTENT varchar(250), @USERID int,
    @POSITION varchar(50), @PIPEID0 varchar(50), @TABLENAME varchar(50) AS
INSERT INTO EVENTINFO (CASENO, REPORT_NAME, EVENT_ROAD, EVENT_DETAIL, CHECKER_ID, EVENT_POSITION, PIPEID0, TABLENAME, HAPPENTIME)
VALUES (@CASENO, @USERNAME, @ROADNAME, @CONTENT, @USERID, @POSITION, @PIPEID0, @TABLENAME, GETDATE())
GO
CREATE PROCEDURE PATROL_UPDATEEVENTMEDIA @CASENO varchar(50), @FIRSTPICS image AS
UPDATE EVENTINFO SET FIRSTPICS = @FIRSTPICS WHERE CASENO = @CASENO
GO
