-- 056 RENTERA: the walkie-talkie platform's handsets and their tracks (the duijiangjiDB connection), as DJJOper reads them:
-- gps "lat,lng", xy "x,y", the time of each report.
CREATE TABLE 对讲机台账表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    equipNo nvarchar(50)
);

CREATE TABLE 对讲机轨迹记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    equipNo nvarchar(50),
    gps nvarchar(100),
    xy nvarchar(100),
    speed float,
    jd float,
    gd float,
    time datetime
);
