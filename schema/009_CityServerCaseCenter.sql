-- 009: a device's life cycle records by its GIS code (GetDeviceLifecycleByGisCode; is_deleted 1 for a
-- record taken back).
CREATE TABLE CIV_DEVICE_LIFECYCLE (
    id int IDENTITY(1,1) PRIMARY KEY,
    gis_code nvarchar(100),
    gis_layer nvarchar(100),
    source_table nvarchar(100),
    source_record_id int,
    source_record_no nvarchar(100),
    source_type int,
    source_biz_name nvarchar(100),
    desc_info nvarchar(max),
    creator nvarchar(50),
    create_time datetime,
    is_deleted int DEFAULT 0
);

-- The life cycle configurations: for a layer, each kind of record (记录名称) with its business table and the
-- fields shown, its time and operator fields (EmentLifeCycle/GetLayerConfigs, AddLayerConfig, UpdateLayerConfig, DelLayerConfigs sets 是否删除).
CREATE TABLE 生命周期记录配置表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    图层名称 nvarchar(100),
    记录名称 nvarchar(100),
    业务类型 nvarchar(100),
    业务主表 nvarchar(100),
    摘要字段 nvarchar(max),
    详情字段 nvarchar(max),
    操作人 nvarchar(100),
    操作时间 nvarchar(100),
    描述 nvarchar(max),
    是否删除 int
);

-- The devices' repair records, counted by device (EmentRepair/GetEmentRepairInfo).
CREATE TABLE 设备维修记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    设备ID nvarchar(100)
);

-- A patrol plan's arrival radii (PatrolPlan/TaskAdvancedSet, GetTaskAdvancedSet; 181's task making reads them by plan).
CREATE TABLE CIV_PATROL_RADIUS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PlanID int,
    PointRadius int,
    LineRadius int,
    SpecialPoints nvarchar(max),
    SpecialRadius nvarchar(max)
);

-- The copies of a case sent to a person (PatrolPlan/addCopyGiveRecord; 302's copy box reads them by receiver).
CREATE TABLE 工单抄送记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    发送人ID nvarchar(50),
    接收人ID nvarchar(50),
    工单编号 nvarchar(50),
    事件编号 nvarchar(50),
    流程名称 nvarchar(50),
    节点名称 nvarchar(50),
    抄送时间 datetime
);

-- The pipe segments of a patrol area and the patrollers' passes over them (as the area pipe and cover
-- jobs create them), and the leak tasks whose covered length the cover job adds up (with the columns 049's leak tasks write).
CREATE TABLE CIV_PATROL_AREA_LINE (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AreaId bigint NULL,
    Position varchar(50) NULL,
    Geom varchar(200) NULL,
    FieldName varchar(50) NULL,
    FieldValue varchar(50) NULL,
    LayerName varchar(50) NULL,
    PipeLen float NULL
);
CREATE TABLE CIV_PATROL_AREA_LINE_ARRIVE (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    LayerName varchar(50) NULL,
    FieldName varchar(50) NULL,
    FieldValue varchar(50) NULL,
    ArrivePos varchar(200) NULL,
    ArriveManId varchar(50) NULL,
    ArriveTime datetime NULL
);
CREATE TABLE CIV_LEAK_TASK (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PlanID int NULL,
    Type nvarchar(50) NULL,
    Name nvarchar(200) NULL,
    Code nvarchar(50) NULL,
    CycleID int NULL,
    CycleName nvarchar(50) NULL,
    AreaID int NULL,
    FilterID int NULL,
    FilterName nvarchar(200) NULL,
    TolenceTime nvarchar(50) NULL,
    Travel nvarchar(50) NULL,
    StartTime datetime NULL,
    EndTime datetime NULL,
    CheckState nvarchar(50) NULL,
    CheckID int NULL,
    UserIDs nvarchar(500) NULL,
    UserNames nvarchar(500) NULL,
    IsSend int NULL,
    IsFinish int NULL,
    ArriveSum int NULL,
    FeedbackSum int NULL,
    PipeLenth float NULL,
    TotalSum int NULL,
    TotalLenth float NULL,
    TotalFBSum int NULL,
    CreateTime datetime NULL,
    Creator nvarchar(50) NULL,
    Station nvarchar(200) NULL,
    Description nvarchar(500) NULL,
    IsExist int NULL
);
