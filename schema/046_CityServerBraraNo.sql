-- 046 BraraNo (rest/services/brarano.svc): the supervision records of the third-party works (each of a work order of
-- 第三方施工工单表, its event in 302's 第三方施工事件表 through 工单流程状态表), which its list and export read, and the
-- supervision times of the projects' work orders, which its case overview shows.
CREATE TABLE 第三方施工监管表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    施工进度 varchar(100),
    施工点与管道距离 varchar(100),
    施工动态 varchar(200),
    上报人 varchar(50),
    上报时间 datetime,
    现场照片 varchar(500)
);

CREATE TABLE 工程施工监管表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    监管时间 datetime,
    是否删除 int
);
