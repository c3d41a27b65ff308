-- 267's Security plug-in on Oracle (326's contacts, ConfCenter/CityInterface/Conf/CityInterface/DataSource.xml):
-- the users with their departments (flow_groups, 编码 "1-2-3" under its parent's code) that GetUserContactInfoListByCode
-- lists, and the contacts of a department (linkman, by its code OUCODE), numbered by AddLinkMan through
-- syssequencetbl's LINKMAN/ID row.
CREATE TABLE FLOW_USERS (
    用户ID NUMBER NOT NULL PRIMARY KEY,
    名称 VARCHAR2(50),
    工号 VARCHAR2(50),
    PASSWORD VARCHAR2(100),
    PHONE VARCHAR2(50),
    EMAIL VARCHAR2(100)
);

CREATE TABLE FLOW_GROUPS (
    机构ID NUMBER NOT NULL PRIMARY KEY,
    名称 VARCHAR2(100),
    编码 VARCHAR2(100)
);

CREATE TABLE FLOW_USER_ROLE (
    用户ID NUMBER NOT NULL,
    机构ID NUMBER NOT NULL
);

CREATE TABLE LINKMAN (
    ID NUMBER NOT NULL PRIMARY KEY,
    NAME VARCHAR2(50),
    PHONE VARCHAR2(50),
    EMAIL VARCHAR2(100),
    OUCODE VARCHAR2(100)
);

CREATE TABLE SYSSEQUENCETBL (
    TBLNAME VARCHAR2(50) NOT NULL,
    FIELDNAME VARCHAR2(50) NOT NULL,
    CURRENTVALUE NUMBER
);
