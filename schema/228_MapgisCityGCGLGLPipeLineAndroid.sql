-- Tables of the pipeline projects' supervision (228's mobile reports and 229's Flex views) beside 158's CIV_GLGD_PIPELINEPRO_MAIN:
-- a project's extent (the CityIGS geometry), its bid sections, the cases of its flow by bid section, the construction states
-- and the supervision reports the mobile client sends.
CREATE TABLE CIV_GLGD_PIPELINEPRO_GEOM (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProjectID int NULL,
    Geometry nvarchar(max) NULL
);

CREATE TABLE CIV_GLGD_PIPELINEPRO_BIDSECTION (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    BIDSECTIONID nvarchar(50) NULL,
    BIDSECTIONNAME nvarchar(255) NULL,
    BIDCASENO nvarchar(50) NULL
);

CREATE TABLE CIV_GLGD_PIPELINEPRO_CASEFLOW (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProjectID int NULL,
    BIDSECTIONID int NULL,
    CaseNO nvarchar(50) NULL,
    -- 032's project statistics: the flow finished or not, opened and closed
    FinishFlag int NULL,
    CreateTime datetime NULL,
    EndTime datetime NULL
);

CREATE TABLE CIV_GLGD_PIPELINEPRO_STATE_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    BIDID nvarchar(50) NULL,
    STATE nvarchar(50) NULL,
    STATEID int NULL,
    REPORTERID int NULL,
    REPORTER nvarchar(50) NULL,
    REPORTTIME datetime NULL,
    POSITION nvarchar(255) NULL,
    PHOTO nvarchar(max) NULL,
    REMARK nvarchar(500) NULL,
    ISFINISH int NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GLGD_PIPELINEPRO_EVENT_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    BIDSECTIONID int NULL,
    CASENO nvarchar(50) NULL,
    TYPE nvarchar(50) NULL,
    TYPEID nvarchar(50) NULL,
    SUBTYPE nvarchar(50) NULL,
    MONEY nvarchar(50) NULL,
    REPORTERID nvarchar(50) NULL,
    REPORTER nvarchar(50) NULL,
    POSITION nvarchar(255) NULL,
    REPORTTIME datetime NULL,
    DETAIL nvarchar(2000) NULL,
    PHOTO nvarchar(max) NULL,
    REMARK nvarchar(500) NULL,
    EXIST int NULL
);
