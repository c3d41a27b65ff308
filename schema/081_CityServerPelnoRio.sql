-- Tables of 081_CityServerPelnoRio (CityServer.PelnoRio): the repairers' feedback on the repair flow's cases
-- (抢修流程: who repaired, his department, what was done, when it ended), and the hotline's and the line patrol's
-- reported events whose content and address a repairer's case list shows.
CREATE TABLE 抢修反馈表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    抢修人部门 nvarchar(100),
    抢修人 nvarchar(50),
    处理内容 nvarchar(500),
    结束时间 datetime
);

CREATE TABLE 热线事件上报表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    服务内容 nvarchar(500),
    地址 nvarchar(200)
);

CREATE TABLE 巡线事件上报表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件内容 nvarchar(500),
    地址 nvarchar(200)
);
