-- Table of 094_CityServerCalriTra (CityServer.CalriTra): the patrol repair events, which its hook sends on to the
-- hotline system (the 通用配置 node 热线系统IP of SYSDATADICTIONARY names its address) as they are reported.
CREATE TABLE 巡检维修事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件名称 nvarchar(50),
    事件状态 nvarchar(20),
    事件类型 nvarchar(50),
    事件内容 nvarchar(200),
    事件描述 nvarchar(500),
    事发地址 nvarchar(200),
    用户电话 nvarchar(50),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(50),
    上报时间 datetime,
    更新时间 datetime,
    上报站点 nvarchar(200),
    处理站点 nvarchar(200),
    更新状态 nvarchar(200),
    坐标位置 nvarchar(100),
    是否置顶 int,
    是否删除 int,
    -- 004's one picture: the event's grade (一级, 二级, 三级).
    级别 nvarchar(20),
    -- 091's hotline backfill: the hotline's bill, the handling and its photos.
    热线ID nvarchar(50),
    处理结果 nvarchar(500),
    现场图片 nvarchar(2000),
    完工照片 nvarchar(2000)
);
