-- 331's water meter copy-out on Oracle (ConfCenter/CityInterface/Conf/CityInterface/DataSource: DBOper and GisDBOpr).
-- The meter reading plans (移动抄表计划) and their meters (移动抄表记录); the plans assigned to a reader for a month
-- (移动抄表执行计划, 资源ID the plan) and their meters (移动抄表执行记录), with the readers' feedback (抄表反馈) and
-- exceptions (抄表异常). Each numbers its rows from seq_<table>, whose CURRVAL GetNewPlanId and AssignPlan read
-- after an insert.
CREATE SEQUENCE seq_移动抄表计划;
CREATE TABLE 移动抄表计划 (
    ID NUMBER DEFAULT (seq_移动抄表计划.NEXTVAL) NOT NULL PRIMARY KEY,
    编码 VARCHAR2(50),
    名称 VARCHAR2(100),
    描述 VARCHAR2(500),
    范围 VARCHAR2(4000),
    录入人 VARCHAR2(50),
    录入日期 DATE
);

CREATE SEQUENCE seq_移动抄表记录;
CREATE TABLE 移动抄表记录 (
    ID NUMBER DEFAULT (seq_移动抄表记录.NEXTVAL) NOT NULL PRIMARY KEY,
    计划ID NUMBER,
    给水号 VARCHAR2(50),
    本点号 VARCHAR2(50),
    地址 VARCHAR2(200),
    口径 NUMBER,
    编码 VARCHAR2(50),
    户名 VARCHAR2(100),
    钢印 VARCHAR2(50),
    单价 NUMBER,
    横座标 NUMBER,
    纵座标 NUMBER
);

CREATE SEQUENCE seq_移动抄表执行计划;
CREATE TABLE 移动抄表执行计划 (
    ID NUMBER DEFAULT (seq_移动抄表执行计划.NEXTVAL) NOT NULL PRIMARY KEY,
    编码 VARCHAR2(50),
    名称 VARCHAR2(100),
    描述 VARCHAR2(500),
    范围 VARCHAR2(4000),
    分配人 VARCHAR2(50),
    分配日期 DATE,
    执行日期 DATE,
    年月 VARCHAR2(20),
    抄表员代码 VARCHAR2(50),
    抄表员名称 VARCHAR2(50),
    资源ID NUMBER
);

CREATE SEQUENCE seq_移动抄表执行记录;
CREATE TABLE 移动抄表执行记录 (
    ID NUMBER DEFAULT (seq_移动抄表执行记录.NEXTVAL) NOT NULL PRIMARY KEY,
    执行计划ID NUMBER,
    给水号 VARCHAR2(50),
    本点号 VARCHAR2(50),
    地址 VARCHAR2(200),
    口径 NUMBER,
    编码 VARCHAR2(50),
    户名 VARCHAR2(100),
    钢印 VARCHAR2(50),
    单价 NUMBER,
    横座标 NUMBER,
    纵座标 NUMBER,
    抄表员代码 VARCHAR2(50),
    抄表员名称 VARCHAR2(50),
    巡检员编号 NUMBER,
    执行日期 DATE,
    抄表时间 DATE,
    是否缓抄 NUMBER,
    缓抄时间 DATE,
    是否不出单 NUMBER
);

CREATE TABLE 抄表反馈 (
    ID NUMBER NOT NULL PRIMARY KEY,
    执行记录ID NUMBER,
    给水号 VARCHAR2(50),
    水表读数 NUMBER,
    抄表时间 DATE,
    估数 NUMBER,
    水量 NUMBER,
    多媒体 BLOB
);

CREATE TABLE 抄表异常 (
    ID NUMBER NOT NULL PRIMARY KEY,
    执行记录ID NUMBER,
    异常描述 VARCHAR2(500),
    备注 VARCHAR2(500),
    给水号 VARCHAR2(50),
    上报时间 DATE,
    多媒体 BLOB
);

-- The readers (GetPatrolMen, GetPatrolManStatistics) with their phones, and what the statistics count: their
-- traces (TRACESTR: points "n,x,y" separated by '|'), the events they reported by type, and their readings
-- (抄表计划: 反馈时间 when fed back).
-- (PHONE's use and make, and the end of a gap in PATROLERROR, are what 296's patrol DAL reads of the same tables.)
CREATE TABLE PHONE (
    PHONE_ID NUMBER NOT NULL PRIMARY KEY,
    PHONE_NUMBER VARCHAR2(20),
    PHONE_USED NUMBER,
    PHONE_FACTORY VARCHAR2(50),
    PHONE_MODEL VARCHAR2(20),
    REMARK VARCHAR2(50)
);

CREATE TABLE PATROLMEN (
    PATROLMANID NUMBER NOT NULL PRIMARY KEY,
    PHONEID NUMBER,
    PATROLMANNAME VARCHAR2(50),
    PATROLDETAIL VARCHAR2(200),
    EXIST NUMBER,
    DEPARTMENT VARCHAR2(100),
    PATROLERCODE VARCHAR2(50)
);

CREATE TABLE PATROLHISTORY (
    PATROLERID NUMBER,
    PATROLTIME DATE,
    TRACESTR CLOB
);

CREATE TABLE ERRORTYPE (
    CHECKERR_TYPEID NUMBER NOT NULL PRIMARY KEY,
    CHECKERR_DETAIL VARCHAR2(100)
);

CREATE TABLE PATROLERROR (
    PATROLERRID NUMBER NOT NULL PRIMARY KEY,
    PATROLERID NUMBER,
    PATROLERRTYPEID NUMBER,
    ERRTIMESTART DATE,
    ERRTIMEEND DATE
);

CREATE TABLE 抄表计划 (
    ID NUMBER NOT NULL PRIMARY KEY,
    巡检员编号 NUMBER,
    反馈时间 DATE
);

-- The GIS database's water meters (GisDBOpr, owner PIPEUSER), found by their point number (本点号) when plans
-- are made from the map (GenerateWatermeterInfos).
CREATE TABLE 在线总表091113总TBL (
    本点号 VARCHAR2(50),
    给水号 VARCHAR2(50),
    地址 VARCHAR2(200),
    口径 NUMBER,
    编码 VARCHAR2(50),
    户名 VARCHAR2(100),
    钢印 VARCHAR2(50),
    单价 NUMBER
);
