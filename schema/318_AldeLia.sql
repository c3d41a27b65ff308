-- 318_AldeLia: the new task notices' cache of each user's count per menu (written by the notice plugs'
-- WriteCacheNotification, read by NewNotificationREST).
CREATE TABLE 工单用户工单数量缓存表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    所属系统 nvarchar(50),
    菜单ID nvarchar(50),
    父菜单名称 nvarchar(100),
    菜单名称 nvarchar(100),
    用户ID nvarchar(50),
    用户名称 nvarchar(50),
    当前数量 int,
    消息描述 nvarchar(200)
);
