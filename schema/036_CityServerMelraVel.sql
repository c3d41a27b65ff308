-- Tables of 036_CityServerMelraVel (CityServer.MelraVel): the daily dispatch orders (their repairers and helpers, times
-- and state), the work types given to an order with their scores, and each repairer's share of an order's score.
CREATE TABLE 日常派单信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    事件编号 nvarchar(50),
    事件状态 nvarchar(20),
    派单人员 nvarchar(50),
    派单时间 datetime,
    维修人员 nvarchar(200),
    协助人员 nvarchar(200),
    完成时间 datetime,
    审核时间 datetime,
    所属换热站 nvarchar(100),
    是否删除 int
);
CREATE TABLE 日常派工类别记录 (
    id int IDENTITY(1,1) PRIMARY KEY,
    派工大类 nvarchar(50),
    派工小类 nvarchar(50),
    工单编号 nvarchar(50),
    事件编号 nvarchar(50),
    操作人 nvarchar(50),
    操作时间 datetime,
    分值 float,
    初始分值 float
);
CREATE TABLE 维修人员工分记录 (
    id int IDENTITY(1,1) PRIMARY KEY,
    维修人员 nvarchar(50),
    维修工分 float,
    初始工分 float,
    工单编号 nvarchar(50),
    操作人 nvarchar(50),
    操作时间 datetime
);
