-- 086's system notices (CityServer.WebSocket): each notice to a user (接收人 a user ID, -1 for all), read or not,
-- as its RecordSysNofication writes them and other parts' flow hooks insert them.
CREATE TABLE CIV_系统通知记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    通知类型 nvarchar(100),
    通知内容 nvarchar(2000),
    通知时间 datetime,
    发送人 nvarchar(50),
    发送人名称 nvarchar(100),
    发送人头像 nvarchar(500),
    接收人 nvarchar(50),
    是否已阅读 int DEFAULT 0,
    是否有效 int DEFAULT 1,
    通知详情 nvarchar(1000)
);
