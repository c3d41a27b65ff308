-- Tables of 230_MapgisCityPRINOTOMobileCode beside 158's meter project tables: the patrol events the mobile client reports
-- (158's MobileBussinessMgr lists them and their places for the heat map).
CREATE TABLE CIV_GD_PATROLEVENT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    EventState nvarchar(20),
    EventType nvarchar(50),
    EventClass nvarchar(50),
    Position nvarchar(200),
    Address nvarchar(200),
    Description nvarchar(1000),
    Images nvarchar(1000),
    Audios nvarchar(1000),
    ReporterID int,
    ReporterName nvarchar(50),
    ReportTime nvarchar(30)
);
