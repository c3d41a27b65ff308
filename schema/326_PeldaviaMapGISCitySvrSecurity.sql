-- 326's security service on 267's plug-in, beside 048's FLOW_USERS, FLOW_GROUPS, FLOW_USER_ROLE, SYSMENUTREE and
-- SYSPURVIEW, 195's USERLOGINFO and 062's CIV_OUTPUT_AUTHORITY.

-- A menu's button group, its label and the view it opens (the sign-in's menu list).
ALTER TABLE [SYSMENUTREE] ADD [BUTTONGROUP] NVARCHAR(100) NULL;
ALTER TABLE [SYSMENUTREE] ADD [GROUPLABEL] NVARCHAR(100) NULL;
ALTER TABLE [SYSMENUTREE] ADD [MENUVIEW] NVARCHAR(200) NULL;

-- The task services the client is given at sign-in.
CREATE TABLE TASKSERVICES (
    NAME nvarchar(100),
    URL nvarchar(500),
    CTIME datetime
);

-- The widgets each user has.
CREATE TABLE WIDGETFILTER (
    用户ID int,
    STYLE nvarchar(100),
    WIDGET nvarchar(200)
);

-- Menus granted to a department directly.
CREATE TABLE RELATIONOUMENU (
    机构ID int,
    NODEID int
);

-- The function rights: all of them, and those of each role (FLOW_GROUPS of 类型 2).
CREATE TABLE FUNCTIONPOWER (
    FUNCTIONNAME nvarchar(100)
);

CREATE TABLE FUNCTIONRELATION (
    ROLEID int,
    FUNCTIONNAME nvarchar(100)
);

-- The services' call log (the users' last sign-in address; 332 moves the logged operation history here).
CREATE TABLE SVC_LOG (
    LID int,
    USERNAME nvarchar(50),
    [TIME] datetime,
    CONTRACT nvarchar(200),
    OPERATIONNAME nvarchar(200),
    IPADDRESS nvarchar(50),
    BROWSERINFO nvarchar(500),
    ELAPSEDMILLISECOND nvarchar(50),
    THROUGHPUT nvarchar(50),
    [FUNCTION] nvarchar(200),
    SERVICE nvarchar(200),
    PORT nvarchar(20)
);
