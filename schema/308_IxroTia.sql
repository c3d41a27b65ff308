-- Tables of 308_IxroTia (the high floor service): the valve closings that the mobile client reports
-- (MobileReportInfos writes them, FetchMobileReportInfos lists them; ReportTime is kept as text).
CREATE TABLE CIV_GC_EFFECTEDUSER_SX (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserID int,
    UserName nvarchar(50),
    Position nvarchar(200),
    ReportTime nvarchar(50),
    MeterNo nvarchar(50),
    ValveNum int,
    ValveList nvarchar(max)
);
