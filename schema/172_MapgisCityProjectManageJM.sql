-- Tables of 172_MapgisCityProjectManageJM (the manhole cover projects): the project events, the main table of the event type whose
-- work orders run on the flow 工程信息管理, with the project's name, place and type that its boxes show and search.
CREATE TABLE 工程信息管理事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50) NULL,
    事件名称 nvarchar(50) NULL,
    事件状态 nvarchar(20) NULL,
    上报人名称 nvarchar(50) NULL,
    上报人部门 nvarchar(50) NULL,
    上报时间 datetime NULL,
    上报站点 nvarchar(50) NULL,
    处理站点 nvarchar(50) NULL,
    坐标位置 nvarchar(100) NULL,
    是否删除 int NULL,
    更新状态 nvarchar(50) NULL,
    更新时间 datetime NULL,
    工单编号 nvarchar(50) NULL,
    工程名称 nvarchar(200) NULL,
    工程地点 nvarchar(200) NULL,
    工程类型 nvarchar(50) NULL
);
