-- 311's point tips (PointTipsOper, GetPointTips): a place a reporter marked, its code (TIP and the ID), point and
-- description; deleted tips stay with EXIST 0.
CREATE TABLE PointTips (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CODE nvarchar(50),
    TYPE nvarchar(50),
    ADDRESS nvarchar(255),
    x float,
    y float,
    DESCRIPTION nvarchar(1000),
    MEDIA nvarchar(1000),
    REPORTER nvarchar(100),
    TIME datetime,
    EXIST int
);
