-- Tables of 188_MelveTecCommunication (inner messages) that the workflow jobs read and write (from the entity mappings: column names and
-- lengths as the ORM writes them).

CREATE TABLE [MESSAGECOMMONTBL] (
    [ID] BIGINT NOT NULL,
    [MSGID] BIGINT NULL,
    [RECEIVE] NVARCHAR(50) NULL,
    PRIMARY KEY ([ID])
);

CREATE TABLE [MESSAGETBL] (
    [ID] BIGINT NOT NULL,
    [SEND] NVARCHAR(50) NULL,
    [RECEIVE] NVARCHAR(50) NULL,
    [MESSAGE] NVARCHAR(1024) NULL,
    [COMEFROM] NVARCHAR(50) NULL,
    [COMETIME] DATETIME NULL,
    [ZT] NVARCHAR(1) NULL,
    [MSGTYPE] NVARCHAR(30) NULL,
    [SENDHIS] NVARCHAR(1) NULL,
    [RECEIVEHIS] NVARCHAR(1) NULL,
    PRIMARY KEY ([ID])
);

