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
