-- 296's Oracle DAL of the patrol service (the Oracle stand-in's CITYORA, OracleConnectionString): whether a patrol man is on
-- line and the short messages sent to him. Its patrol men, phones, tracks and their gaps are the tables of
-- 331_PeldaviaMapGISCitySvrWatermeterC.sql, its users 267_PeldaviaMapGISCitySvrPlugService.sql's.
CREATE TABLE PATROLSTATE (
    PATROLERID NUMBER NOT NULL PRIMARY KEY,
    PATROLERSTATE NUMBER
);

CREATE TABLE PATROLSHORTMESSAGE (
    MSG_ID NUMBER,
    MSG_TIME DATE,
    PATROLERID NUMBER,
    MSG_DETAIL VARCHAR2(2000),
    ISGET NUMBER
);
