-- 033: the office system's PDA use applications and system change applications that its syncs record (287's
-- SyncApllyPDAInfo, SyncSystemChangeInfo; the columns their inserts name).
CREATE TABLE 设备管理_PDA申请变更记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    申请部门 nvarchar(100),
    申请人 nvarchar(50),
    岗位名称 nvarchar(100),
    上岗证编号 nvarchar(100),
    复印件 nvarchar(500),
    申请类型 nvarchar(50),
    设备使用时长 nvarchar(50),
    情况说明 nvarchar(1000),
    设备系统编号 nvarchar(100),
    相关附件 nvarchar(500),
    PCUrl nvarchar(1000),
    AppUrl nvarchar(1000),
    申请人ID nvarchar(50),
    申请时间 datetime,
    操作人 nvarchar(50),
    操作人ID nvarchar(50),
    操作时间 datetime,
    录入时间 datetime,
    上次申请时间 datetime
);

CREATE TABLE 设备管理_系统变更记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    申请部门 nvarchar(100),
    申请人 nvarchar(50),
    系统名称 nvarchar(200),
    设备系统编号 nvarchar(100),
    变更类型 nvarchar(50),
    备注 nvarchar(1000),
    PCUrl nvarchar(1000),
    AppUrl nvarchar(1000),
    申请人ID nvarchar(50),
    申请时间 datetime,
    操作人 nvarchar(50),
    操作人ID nvarchar(50),
    操作时间 datetime,
    录入时间 datetime
);

-- 287's SyncEquipAllocateInfo: a device handed to another user and department, reported as the event 设备调拨 (the
-- values it hands on, and the event columns 302's event save writes).
CREATE TABLE 设备管理_调拨记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件名称 nvarchar(50),
    事件状态 nvarchar(20),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(100),
    上报时间 datetime,
    更新时间 datetime,
    上报站点 nvarchar(200),
    处理站点 nvarchar(200),
    更新状态 nvarchar(200),
    是否删除 int,
    接收人名称 nvarchar(50),
    接收部门 nvarchar(100),
    原部门 nvarchar(100),
    原使用人 nvarchar(50),
    调拨备注 nvarchar(500),
    设备编号 nvarchar(100),
    接收人ID nvarchar(50),
    原使用人ID nvarchar(50),
    操作时间 datetime,
    操作人ID nvarchar(50),
    PcUrl nvarchar(1000),
    AppUrl nvarchar(1000),
    设备名称 nvarchar(200),
    规格型号 nvarchar(100)
);
