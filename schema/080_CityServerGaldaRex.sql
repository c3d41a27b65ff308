-- 080: the hotline orders' events (热线工单事件, reported through 154's HotlineEventReport from ReceiveWork with the
-- columns it hands on) and their handling records (the arrival and handling that the case box and the hotline push
-- read, by 工单编号).
CREATE TABLE 热线工单事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件名称 nvarchar(50),
    事件状态 nvarchar(50),
    热线编号 nvarchar(50),
    发生时间 datetime,
    联系电话 nvarchar(50),
    反映形式 nvarchar(50),
    反映地区 nvarchar(100),
    反映类别 nvarchar(100),
    反映内容 nvarchar(1000),
    表位状态 nvarchar(50),
    反映来源 nvarchar(50),
    预约时间 nvarchar(50),
    用户编号 nvarchar(50),
    受理备注 nvarchar(500),
    发生地址 nvarchar(200),
    处理时限 nvarchar(50),
    受理单位 nvarchar(100),
    反映人 nvarchar(50),
    来电电话 nvarchar(50),
    处理站点 nvarchar(200),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(50),
    上报时间 datetime,
    坐标位置 nvarchar(200),
    是否删除 int
);

CREATE TABLE 热线工单处理过程表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    到场人员 nvarchar(50),
    到场时间 datetime,
    到场描述 nvarchar(500),
    处理描述 nvarchar(500),
    处理备注 nvarchar(500)
);

-- ReceiveWork's source: the hotline system's order view (linked server ORCL, tazls.view_gis_order; the stand-in's
-- linked servers are its own database) with the columns it reads; and the event columns that the event report it
-- hands on to (154's HotlineEventReport, 302's event save) writes: the hotline order, stations and update.
CREATE TABLE view_gis_order (
    ORDERID nvarchar(50),
    OCCTIME nvarchar(50),
    PHONE nvarchar(50),
    REFMODE nvarchar(50),
    REFAREA nvarchar(100),
    REFTYPE nvarchar(100),
    REFCONTENT nvarchar(1000),
    METERSTATE nvarchar(50),
    INRESOURCE nvarchar(50),
    PRETIME nvarchar(50),
    CONNUM nvarchar(50),
    REMARK nvarchar(500),
    ADDRESS nvarchar(200),
    DISLEVEL nvarchar(50),
    CUSERDEPT nvarchar(100),
    CUSERNAME nvarchar(50),
    MOBILEPHONE nvarchar(50),
    STATE nvarchar(50)
);
ALTER TABLE 热线工单事件表 ADD 热线工单编号 varchar(100), 上报站点 nvarchar(200), 更新时间 datetime, 更新状态 nvarchar(200);
