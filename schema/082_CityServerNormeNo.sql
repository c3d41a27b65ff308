-- Tables of 082_CityServerNormeNo (CityServer.NormeNo): the patrol and hotline events whose cases its UpdateDealStation
-- hands to the station of the undertaker of their last 现场施工 step (原处理站点, which the service adds when missing,
-- keeps the station before). 热线事件表 is also 084's hotline event table (its address, sources, contents, photos,
-- acceptance, the hotline's bill number and attachments).
CREATE TABLE 巡检事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件名称 nvarchar(50),
    事件状态 nvarchar(20),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(50),
    上报时间 datetime,
    更新时间 datetime,
    上报站点 nvarchar(200),
    处理站点 nvarchar(800),
    更新状态 nvarchar(200),
    坐标位置 nvarchar(100),
    是否置顶 int,
    是否删除 nvarchar(10)
);

CREATE TABLE 热线事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件名称 nvarchar(50),
    事件状态 nvarchar(20),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(50),
    上报时间 datetime,
    更新时间 datetime,
    上报站点 nvarchar(200),
    处理站点 nvarchar(800),
    更新状态 nvarchar(200),
    坐标位置 nvarchar(100),
    是否置顶 int,
    是否删除 nvarchar(10),
    发生地址 nvarchar(200),
    反映来源 nvarchar(50),
    反映内容 nvarchar(500),
    现场图片 nvarchar(1000),
    受理内容 nvarchar(500),
    热线单据编号 nvarchar(50),
    上传附件 nvarchar(1000)
);
