-- 120's audit of the data corrections that users report (its plug-in, 248's Audit): attribute and feature changes waiting for,
-- and after, an auditor's decision.
CREATE TABLE ATTR_AUDIT (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    图层标识 nvarchar(100) NULL,
    设备标识 nvarchar(100) NULL,
    操作 nvarchar(50) NULL,
    属性字段 nvarchar(500) NULL,
    原值 nvarchar(2000) NULL,
    新值 nvarchar(2000) NULL,
    提交人 nvarchar(50) NULL,
    提交时间 datetime NULL,
    审核人 nvarchar(50) NULL,
    审核时间 datetime NULL,
    审核状态 nvarchar(50) NULL,
    审核信息 nvarchar(2000) NULL,
    几何类型 nvarchar(50) NULL,
    几何范围 nvarchar(max) NULL,
    描述 nvarchar(2000) NULL,
    EVENT_ID nvarchar(50) NULL,
    CASENO nvarchar(50) NULL,
    -- 114's (CityServer.FeatureServer) audit: the map service and layer id of the edit, its operation's alias, the
    -- reporter's department (and its short name) and station, the first reviewer.
    服务名 nvarchar(100) NULL,
    图层ID int NULL,
    操作别名 nvarchar(100) NULL,
    提交部门 nvarchar(100) NULL,
    部门简写 nvarchar(50) NULL,
    提交站点 nvarchar(100) NULL,
    初审人 nvarchar(50) NULL,
    -- 043's (CityServer.FenlaVo) geometry errors: their event type and source, address, phone, station to handle them,
    -- the reporter's and auditor's names, the layers and features concerned, the geometry as audited and the files
    -- before, during and after the audit.
    事件类型 nvarchar(50) NULL,
    事件来源 nvarchar(50) NULL,
    地址 nvarchar(255) NULL,
    联系电话 nvarchar(50) NULL,
    处理站点 nvarchar(100) NULL,
    提交人姓名 nvarchar(50) NULL,
    审核人姓名 nvarchar(50) NULL,
    图层IDs nvarchar(500) NULL,
    设备IDs nvarchar(2000) NULL,
    改后几何 nvarchar(max) NULL,
    审核前文件 nvarchar(500) NULL,
    审核中文件 nvarchar(500) NULL,
    审核后文件 nvarchar(500) NULL
)
GO
