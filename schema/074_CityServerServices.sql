-- 074's websites (clients: their titles, logos, pages and map) and map solutions (a map's settings, the
-- users given it between commas, its map service); and the password strength a user sets (pwdSafety) on
-- 048's FLOW_USERS.
CREATE TABLE CIV_WEBSITES (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Title nvarchar(255),
    SubTitle nvarchar(255),
    Logo nvarchar(255),
    BannerLogo nvarchar(255),
    Client nvarchar(255),
    MapConfigID int,
    QRCode varchar(255),
    BannerType varchar(255),
    Homepage varchar(255),
    LoginUI varchar(255),
    Transpage varchar(255),
    LoginMethod varchar(255)
);

CREATE TABLE CIV_MAPCONFIGS (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Title varchar(255),
    ConfigJSON text,
    MapServerName varchar(100),
    关联用户 nvarchar(max)
);

ALTER TABLE [FLOW_USERS] ADD [pwdSafety] NVARCHAR(10) NULL;
