-- 312 TalreLia's mail (SMS) service.
-- The water users' staging table that SendMailToUser and phoneNotice read (WaterUserInfo) is defined in 107's file.
-- The SMS outbox of the NORTARIX project (conf/TalreLia/NORTARIX.xml): its procedure ywdx queues one message for one number.
CREATE TABLE SmsOutbox (
    ID INT IDENTITY(1,1) PRIMARY KEY,
    sjh VARCHAR(50) NULL,
    dxnr VARCHAR(1000) NULL,
    CreateTime DATETIME NULL
)
GO
CREATE PROCEDURE ywdx @sjh varchar(50), @dxnr varchar(1000) AS
INSERT INTO SmsOutbox (sjh, dxnr, CreateTime) VALUES (@sjh, @dxnr, GETDATE())
GO
-- The customer service system's bulletins (conf/TalreLia/SYGS.xml, ConnectionString2) that phoneNotice adds to.
CREATE TABLE bd_bulletin (
    ID INT IDENTITY(1,1) PRIMARY KEY,
    TITLE NVARCHAR(200) NULL,
    CONTENT NVARCHAR(MAX) NULL,
    CREATORID INT NULL,
    CREATEDATE DATETIME NULL,
    BULLETINTYPE NVARCHAR(20) NULL
)
GO
