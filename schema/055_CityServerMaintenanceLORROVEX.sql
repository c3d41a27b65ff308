-- 055 LORROVEX: the office system's staff view that GLProject_SynUserInfo reads through the linked server OAORCL
-- (JALDARIA.WV_hrmresource: login, name, mobile, mail, state 0-7, order); the stand-in's linked servers are its own database.
CREATE TABLE WV_hrmresource (
    ID int IDENTITY(1,1) PRIMARY KEY,
    LOGINID nvarchar(50),
    LASTNAME nvarchar(50),
    MOBILE nvarchar(50),
    EMAIL nvarchar(100),
    STATUS nvarchar(10),
    DSPORDER int
);
