-- The case box that CaseBoxDoing.ashx lists (203_MelveTecWFServices): one row per supervised case,
-- its workflow case is CASENUMBER (LANDFLOWGLOB.案件编号); the columns are named after the handler's
-- fields (FieldEnum.BoxTitle -> BOXTITLE ...). What the engine holds of the case (its number, step,
-- current handler, begin and end) is read from the engine, not kept here.

CREATE TABLE [CASEBOX] (
    [BOXID] INT NOT NULL,
    [CASENUMBER] NVARCHAR(50) NULL,
    [BOXTITLE] NVARCHAR(256) NULL,
    [BOXDESCRIBE] NVARCHAR(2000) NULL,
    [BOXSPONSOR] INT NULL,
    [DEADLINE] DATETIME NULL,
    [RESOLUTION] NVARCHAR(2000) NULL,
    [BOXATTACHMENT] NVARCHAR(512) NULL,
    [BUSINESENAME] NVARCHAR(128) NULL,
    [BUSINESSTYPE] NVARCHAR(64) NULL,
    [CASETYPE] NVARCHAR(64) NULL,
    [CASEBOXID] INT NULL,
    [TEMPSTEP] NVARCHAR(64) NULL,
    [ESTABLISH] NVARCHAR(64) NULL,
    [RIGHTETEREFORMCASE] NVARCHAR(64) NULL,
    [BOXSTATUS] NVARCHAR(32) NULL,
    [BOXCREATETIME] DATETIME NULL,
    [BOXFINISHTIME] DATETIME NULL,
    [CITYS] NVARCHAR(256) NULL,
    PRIMARY KEY ([BOXID])
);
