-- 117's material library (RalveNia's MaterialItemInfo DAL, 283): the materials and their use on projects (PROJECTBASEINFO.ID).
CREATE TABLE PROJECTMATERIALS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    MATERIALTYPE nvarchar(500) NULL,
    MATERIALSUBTYPE nvarchar(500) NULL,
    SPEC nvarchar(500) NULL,
    LENGTH real NULL,
    PRICE real NULL,
    SUPPLIER nvarchar(500) NULL,
    DELIVERYDATE nvarchar(500) NULL,
    REMARK nvarchar(500) NULL,
    MATERIALFILE nvarchar(500) NULL
)
GO
CREATE TABLE PROJECTMATERIALSUSEDRECORD (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    APPLYDATE nvarchar(500) NULL,
    APPLYLENGTH nvarchar(500) NULL,
    RECEIVEDATE nvarchar(500) NULL,
    RECEIVELENGTH nvarchar(500) NULL,
    SUMPRICE nvarchar(500) NULL,
    REMARK nvarchar(500) NULL,
    MATERIALFILE nvarchar(500) NULL,
    MATERIALTYPE nvarchar(500) NULL,
    MATERIALSUBTYPE nvarchar(500) NULL,
    SPEC nvarchar(500) NULL,
    PRICE nvarchar(500) NULL,
    SUPPLIER nvarchar(500) NULL
)
GO
