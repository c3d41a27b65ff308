-- 302_TelnoDex: the tables its jobs use that no other part's schema creates.

-- The case optimization's copy of each case's current step (CaseOptimizationOper.UpdateNowLandflowglob fills it
-- from LANDFLOWGLOB after a case is handed back, withdrawn, deposited or deleted).
CREATE TABLE CIV_NOW_LANDFLOWGLOB (
    [ID0] INT NOT NULL,
    [案件编号] NVARCHAR(50) NULL,
    [案件名称] NVARCHAR(128) NULL,
    [流程ID] INT NULL,
    [活动ID] INT NULL,
    [承办人ID] INT NULL,
    [承办意见] NVARCHAR(512) NULL,
    [承办时间] DATETIME NULL,
    [备注] NVARCHAR(40) NULL,
    [历史标志] INT NULL,
    [现状标志] INT NULL,
    [案件状态] NVARCHAR(10) NULL,
    [已办事件] NVARCHAR(200) NULL,
    [主承办人] INT NULL,
    [PRESTEP] INT NULL,
    [STATES] INT NULL,
    [移交方向] INT NULL,
    [办结时间] DATETIME NULL
);

-- The field reports of asset edits, an event main table (GisGatherOper's GIS info list, count per layer,
-- export and update; FlowConfigOper reads a case's report): the layer, the operation, the old and new
-- geometry and attributes (key:value pairs), and whether the edit is in the map data (IsUpdate 1, 2 closed).
CREATE TABLE CIV_PATROL_ATT_REPORT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 varchar(50),
    工单编号 varchar(50),
    事件名称 varchar(50),
    事件状态 varchar(20),
    上报人名称 varchar(50),
    上报人部门 varchar(50),
    上报站点 varchar(200),
    上报时间 datetime,
    处理站点 varchar(200),
    坐标位置 varchar(200),
    现场图片 varchar(2000),
    现场录音 varchar(2000),
    LayerName varchar(50),
    Operation varchar(20),
    OldGeom varchar(max),
    NewGeom varchar(max),
    OldAtt varchar(max),
    NewAtt varchar(max),
    IsUpdate int DEFAULT 0,
    是否删除 int,
    更新状态 varchar(50),
    更新时间 datetime,
    -- A GIS data gathered for a project (GisGatherOper's gathering projects, CIV_PATROL_ATT_PROJECT):
    -- its project, geometry kind (管点, 管线), source, coordinates and the field an edit changed.
    ProjectID int,
    业务编码 varchar(50),
    -- 026's meter boxes: 0 while the point's 业务编码 is its current one.
    IsBizNoStale int DEFAULT 0,
    GeomType varchar(20),
    NewGeomProvider varchar(50),
    LatLng varchar(200),
    经纬度 varchar(200),
    OldLayerName varchar(50),
    FieldName varchar(200),
    FieldValue varchar(max),
    -- 028's imports: where the report came from.
    来源 varchar(50)
);

-- The maintenance areas of a business (EquipmentMaintenance's area names of a business and of a station,
-- the station of an area; 181's plans write them): the stations an area belongs to, its parent area.
CREATE TABLE 设备养护区域表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    区域名称 varchar(100),
    路径坐标 varchar(max),
    区域坐标 varchar(max),
    区域类型 int,
    站点 varchar(500),
    用户ID varchar(50),
    用户名称 varchar(50),
    上级区域ID int,
    业务名称 varchar(50),
    IsExist int DEFAULT 1
);

-- The batch checks of maintenance tasks (EquipmentMaintenance's submission, check list, verification and
-- send-back): the event main table of the check's work order, whose tasks point at it by 审核ID.
CREATE TABLE 设备养护审核表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 varchar(50),
    事件名称 varchar(50),
    事件状态 varchar(20),
    送审名称 varchar(max),
    业务名称 varchar(50),
    上报人ID int,
    上报人名称 varchar(50),
    上报人部门 varchar(50),
    上报时间 datetime,
    上报站点 varchar(50),
    处理站点 varchar(50),
    坐标位置 varchar(100),
    审核人ID int,
    审核人姓名 varchar(50),
    审核时间 datetime,
    是否通过 int,
    不通过原因 varchar(500),
    工单编号 varchar(50),
    是否删除 int,
    是否置顶 int,
    更新状态 varchar(50),
    更新时间 datetime
);

-- The copy-to groups of a flow node with their default undertakers (user IDs, comma separated), as 064's
-- WMUpdateFlowUserInfo writes them beside FLOW_ROLE_PURVIEW; WorkFlowSupport.CM_WMGetFlowUser reads them
-- for 302's copy-to tree (GetNodeMenCCTree).
CREATE TABLE [FLOW_ROLE_PURVIEWCC] (
    [活动ID] INT NOT NULL,
    [机构ID] INT NOT NULL,
    [默认承办人] NVARCHAR(200) NULL,
    [备注] NVARCHAR(100) NULL,
    PRIMARY KEY ([活动ID], [机构ID])
);
