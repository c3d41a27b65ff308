-- Tables of 072_CityServerSCADAServer (CityServer.SCADAServer), on the scada connection (here the one database).
-- The stations, sensors, their types, data kinds, divisions, real-time values, day tables (HISyyyyMMdd),
-- hourly and daily caches, alarms and the DMA areas are the tables 012, 018, 083 and 125 make (with the
-- columns 072 reads added there).

-- The stations a user follows (048's ScadaHelper: follows/, AddStationAttention).
CREATE TABLE FOLLOW_STATION (
    UserID nvarchar(50),
    StationID int,
    FollowDate datetime
);

-- The stations each group (FLOW_GROUPS.机构ID) may see.
CREATE TABLE STATION_ROLE (
    GroupID int,
    StationID int
);

-- A sensor's limits in date and time windows.
CREATE TABLE SensorLimitValue (
    ID int IDENTITY(1,1) PRIMARY KEY,
    SensorID nvarchar(50),
    StartDate nvarchar(20),
    EndDate nvarchar(20),
    StartTime nvarchar(20),
    EndTime nvarchar(20),
    Uplimit float,
    Lowlimit float,
    ShortName varchar(100),
    stationID varchar(100),
    sensorTypeID varchar(100)
);

-- Alert plans and their levels.
CREATE TABLE SCADA_ALERT_PROJECT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(100),
    AlertType nvarchar(20),
    DataKindID nvarchar(20),
    DataKind nvarchar(50),
    Sensors nvarchar(max),
    Stations nvarchar(max),
    Divisions nvarchar(max),
    UseFlag nvarchar(10),
    Person nvarchar(200),
    Notify nvarchar(200)
);

CREATE TABLE SCADA_ALERT_PROJECT_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProjectID int,
    AlertState nvarchar(50),
    AlertReferValue float
);

-- The SCADA areas of the map (Product's AddScadaArea...): a polygon, the stations in it and its area.
CREATE TABLE Scada_Area (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(100),
    AreaPolygon nvarchar(max),
    StationIDs nvarchar(max),
    Area float
);

-- The 3D scene of the stations (TorveZa's, ZallaTo's floors): videos, labels, areas, scenes and their
-- points, floors, structures and pipes.
CREATE TABLE VideoTable (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(100),
    x varchar(50),
    y varchar(50),
    z varchar(50),
    link nvarchar(500),
    stationTypeID int
);

CREATE TABLE LabelTable (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(100),
    x varchar(50),
    y varchar(50),
    z varchar(50),
    remarks nvarchar(500),
    imgUrl nvarchar(500),
    stationTypeID int,
    viewParam varchar(max),
    isRotate int
);

CREATE TABLE CIV_SCENE_AREA (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AreaName nvarchar(100),
    AreaLevel nvarchar(50),
    Color varchar(50),
    Alpha varchar(50),
    Geometry nvarchar(max),
    parentID int,
    viewParam varchar(max),
    linkArea varchar(500)
);

CREATE TABLE SceneTable (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(100)
);

CREATE TABLE ScenePointTable (
    ID int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(100),
    viewParam varchar(max),
    jumpTime varchar(50),
    isRotate int,
    IsSnow int,
    imgUrl nvarchar(500),
    sceneID int,
    stationTypeID varchar(50),
    layerNames varchar(5000),
    color varchar(50),
    alpha float,
    [order] int,
    baseMapName varchar(200),
    flowLayerNames varchar(5000),
    baseMapOpacity float,
    X varchar(50),
    Y varchar(50),
    Z varchar(50),
    HasVideo int,
    hasArea int
);

CREATE TABLE FloorDetails (
    ID int IDENTITY(1,1) PRIMARY KEY,
    floorName nvarchar(100),
    floorViewParam varchar(max),
    subItems varchar(max)
);

CREATE TABLE SensorDivision (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name varchar(100),
    StationID int,
    endPoints varchar(200),
    panelHeight float,
    heightOffset float,
    followCamera int,
    SensorIDs varchar(500)
);

CREATE TABLE StructureData (
    ID int IDENTITY(1,1) PRIMARY KEY,
    structureName varchar(500),
    structureView varchar(500),
    structurePosition varchar(500),
    stationID int,
    rooms varchar(max)
);

CREATE TABLE PipeLineData (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name varchar(100),
    positions varchar(max),
    type varchar(100),
    sensorID varchar(100),
    heightOffset float
);

-- The DMA areas' crossing points with the pipes, the binding history, the reports' comments and likes.
CREATE TABLE CIV_DMA_CROSSPOINT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AreaID int,
    Coordinate nvarchar(100),
    Caliber nvarchar(20),
    Direction nvarchar(20)
);

CREATE TABLE CIV_DMA_BIND_HISTORY (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserID nvarchar(50),
    UserName nvarchar(50),
    BindType nvarchar(20),
    BindLayer nvarchar(100),
    BindUserNum nvarchar(50),
    BindEquipNum nvarchar(50),
    BindDatetime datetime
);

CREATE TABLE CIV_DMA_COMMENT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AreaID int,
    ReportTime nvarchar(20),
    CommentText nvarchar(max),
    CommentTime nvarchar(20),
    CommentName nvarchar(50),
    ReplyID nvarchar(20)
);

CREATE TABLE CIV_DMA_FABULOUS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AreaID int,
    ReportTime nvarchar(20),
    CommentID int,
    CommentName nvarchar(50)
);

-- The water balance's raw figures (分类: 供水, 计量, 漏失, 表具误差, 其他损失).
CREATE TABLE CIV_BALANCE_RAW (
    ID int IDENTITY(1,1) PRIMARY KEY,
    分类 nvarchar(20),
    区域名称 nvarchar(100),
    年月 nvarchar(10),
    类型 nvarchar(50),
    计费类型 nvarchar(20),
    计量类型 nvarchar(20),
    居民类型 nvarchar(20),
    水量 float,
    损失水量 float,
    漏损率 nvarchar(20),
    说明 nvarchar(500),
    创建人 nvarchar(50),
    创建时间 datetime,
    最后修改人 nvarchar(50),
    最后修改时间 datetime
);

-- The map's drawn graphics.
CREATE TABLE CIV_GRAPHIC_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Numbering nvarchar(50),
    Type nvarchar(50),
    Geo nvarchar(max),
    Img nvarchar(500),
    Color nvarchar(50),
    Weight nvarchar(20),
    Name nvarchar(100),
    Remark nvarchar(500)
);

-- The research reports: a report, its parts (each with its state 完成状态), the water works' tables, the
-- reports' events (the editable fields of each table are 062's 工单表字段配置表).
CREATE TABLE 调研记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    调研编号 nvarchar(50),
    用户ID nvarchar(50),
    提交时间 datetime,
    是否提交 nvarchar(10),
    供水概况完成度 nvarchar(100),
    水厂基本情况完成度 nvarchar(100),
    管网基本情况完成度 nvarchar(100),
    用户基本情况完成度 nvarchar(100),
    管理基本情况完成度 nvarchar(100),
    信息化建设完成度 nvarchar(100),
    现场考察完成度 nvarchar(100),
    加压泵站配置完成度 nvarchar(100)
);

CREATE TABLE 供水概况调研表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    调研编号 nvarchar(50),
    完成状态 nvarchar(20),
    供水人口 nvarchar(50),
    供水能力 nvarchar(50)
);

CREATE TABLE 管网基本情况调研表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    调研编号 nvarchar(50),
    完成状态 nvarchar(20),
    管网长度 nvarchar(50)
);

CREATE TABLE 用户基本情况调研表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    调研编号 nvarchar(50),
    完成状态 nvarchar(20),
    用户数量 nvarchar(50)
);

CREATE TABLE 管理基本情况调研表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    调研编号 nvarchar(50),
    完成状态 nvarchar(20),
    管理机构 nvarchar(100)
);

CREATE TABLE 信息化建设基本情况调研表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    调研编号 nvarchar(50),
    完成状态 nvarchar(20),
    系统名称 nvarchar(100)
);

CREATE TABLE 现场考察表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    调研编号 nvarchar(50),
    完成状态 nvarchar(20),
    考察内容 nvarchar(500)
);

CREATE TABLE 加压泵站配置表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    调研编号 nvarchar(50),
    完成状态 nvarchar(20),
    泵站名称 nvarchar(100)
);

CREATE TABLE 水厂基本情况调研表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    调研编号 nvarchar(50),
    完成状态 nvarchar(20),
    水厂名称 nvarchar(100)
);

CREATE TABLE 取供售水量情况表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    水厂ID int,
    调研编号 nvarchar(50),
    完成状态 nvarchar(20),
    取水量 nvarchar(50)
);

CREATE TABLE 泵房及相关设备设施表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    水厂ID int,
    调研编号 nvarchar(50),
    完成状态 nvarchar(20),
    设备名称 nvarchar(100)
);

CREATE TABLE 水厂三耗 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    水厂ID int,
    调研编号 nvarchar(50),
    完成状态 nvarchar(20),
    电耗 nvarchar(50)
);

CREATE TABLE CIV_RESEARCH_EVENT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    调研编号 nvarchar(50),
    事件名称 nvarchar(100),
    部门ID int,
    部门名称 nvarchar(100),
    用户ID int,
    用户名称 nvarchar(50),
    创建时间 datetime
);
GO
-- The SCADA database's check of a reading (as 048's ScadaHelper creates it): 3 a reading late past its delay (minutes),
-- 4 one changed by more than its mutation since the one before, 2 above its upper limit, 1 below its lower one, else 0.
CREATE FUNCTION [dbo].[func_checkValue](@value float,@time datetime,@dlow float,@dhigh float,@delay int,@mutation float,@firstValue float)
RETURNS int
AS
BEGIN
    IF (@delay > 0 AND GETDATE() > DATEADD(mi,@delay,@time))
    BEGIN
        RETURN 3;
    END
    IF (@mutation > 0 AND ABS(@value-@firstValue) > @mutation)
    BEGIN
        RETURN 4;
    END
    IF ((@dlow IS NULL AND @dhigh IS NULL) OR (@dlow = 0 AND @dhigh = 0))
    BEGIN
        RETURN 0;
    END
    ELSE
    BEGIN
        IF (@value > @dhigh)
        BEGIN
            RETURN 2;
        END
        IF (@value < @dlow)
        BEGIN
            RETURN 1;
        END
    END
    RETURN 0;
END
GO
-- The booster pump stations by their DTU (PandaDTU is 070's), their repairmen and contacts (FLOW_USERS).
CREATE TABLE 泵站信息表 (
    DTU编号 nvarchar(50) PRIMARY KEY,
    泵站名称 nvarchar(100),
    自定义泵站名 nvarchar(100),
    采集频率 nvarchar(20),
    手机号码 nvarchar(50),
    数据长度 nvarchar(20),
    设备类型 nvarchar(50),
    运行泵数 nvarchar(20),
    辅泵数量 nvarchar(20),
    排水泵数 nvarchar(20),
    读取模式 nvarchar(20),
    重点监控 nvarchar(20),
    客户名称 nvarchar(100),
    省份 nvarchar(50),
    城市 nvarchar(50),
    地址 nvarchar(200),
    限制人数 nvarchar(20),
    短信提醒 nvarchar(20),
    创建时间 datetime,
    预留1 nvarchar(100),
    预留2 nvarchar(100),
    预留3 nvarchar(100),
    预留4 nvarchar(100)
);

CREATE TABLE 泵站维修人员对应表 (
    泵站编号 nvarchar(50),
    用户ID int
);

CREATE TABLE 泵站联系人员对应表 (
    泵站编号 nvarchar(50),
    用户ID int
);

-- The process pictures of the stations and the grid schemes, each in groups (GroupID: the group it is in, -1 at the top).
CREATE TABLE CIV_PROCESS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(100),
    URL nvarchar(500),
    Tags nvarchar(max),
    GroupID int,
    stationID nvarchar(50),
    OrderID int,
    IsExist int
);

CREATE TABLE CIV_GRIDSCHEME (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(100),
    GRID nvarchar(max),
    GroupID int,
    OrderID int,
    IsExist int
);
GO
-- The water plants' daily figures entered by hand (saveReportData) and the daily figures worked out from the
-- readings (syncDailySupplyData).
CREATE TABLE 吨水耗电量记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    站点 varchar(50),
    日期 varchar(50),
    产水量 float,
    耗电量 float,
    照明电 float,
    产水量调整 float,
    耗电量调整 float,
    吨水耗电量 float
);

CREATE TABLE DailyCacheData (
    ID int IDENTITY(1,1) PRIMARY KEY,
    stationName varchar(50),
    gsl float,
    hdl float,
    zmdhdl float,
    dh float,
    yewei varchar(200),
    date varchar(50)
);

-- The current alarms closed by hand (CloseAlarm): left out of the current alarms for 30 minutes.
CREATE TABLE SensorALarmCLosedData (
    ID int IDENTITY(1,1) PRIMARY KEY,
    alarmID int,
    StationName varchar(50),
    SensorID varchar(50),
    SensorName varchar(50),
    CloseUser varchar(50),
    CloseTime datetime
);

-- The marketing figures of each month (营销汇总表: Name, Value, Date yyyyMM) stand in 090's file, with its columns.

-- Special readings kept by hand, by sensor and time.
CREATE TABLE SpecialProject (
    ID int IDENTITY(1,1) PRIMARY KEY,
    SensorID varchar(50),
    PV varchar(200),
    PT datetime
);

-- The high-risk alarms that devices report (report_alarm, risk 1).
CREATE TABLE RecordRisk (
    ID int IDENTITY(1,1) PRIMARY KEY,
    risk int,
    alarmTime datetime,
    sensorID varchar(50),
    lon varchar(50),
    lat varchar(50),
    deviceid varchar(50),
    userid varchar(50),
    username varchar(50),
    location varchar(200),
    areacontact varchar(100),
    phone varchar(50)
);

-- The DingTalk attendance schedule (钉钉考勤排班表: username, department, shift, dateFrom, dateTo) stands in 090's file.

-- The month's water (or gas) volumes by the users' nature, and the partitions' information that getDMAData lists whole.
CREATE TABLE WaterVolumData (
    date nvarchar(20),
    WaterNature nvarchar(50),
    WaterVolum float
);

CREATE TABLE 汇中分区信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    分区编码 nvarchar(50),
    分区名称 nvarchar(100)
);

-- The DMA pages' abnormal meters (GetAbnormalMeters): a meter's abnormal state and the advice on a day, and the users'
-- water use over a period (joined on WaterMeterInfo's MeterID and UserID).
CREATE TABLE AbnormalMeterHistory (
    ID int IDENTITY(1,1) PRIMARY KEY,
    MeterID nvarchar(50),
    State nvarchar(50),
    Suggest nvarchar(200),
    Date datetime
);

CREATE TABLE WaterUseHistory (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserID float,
    WaterVolume float,
    StartDate datetime,
    EndDate datetime
);

-- The GIS database's catalog of pipe networks (on the gdb connection): a network's edges and nodes stand in tables
-- MNE<NClsID> and MNN<NClsID>, whose FClsID names the classes (059's MPDB_FCLS) of its features (GetLineModel,
-- GetPonitModel, GetLineTableData, GetPonitTableData, GetGISDataChanges, GetStaffWorkload).
CREATE TABLE MPDB_NCLS (
    NClsID int PRIMARY KEY,
    Name nvarchar(100)
);

-- The unattended stations' dispatch instructions, made by the system (getDispatchLog's 调度指令查询, getReportData).
CREATE TABLE 无人值守调度指令记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    站点 nvarchar(100),
    生成时间 datetime,
    调度指令内容 nvarchar(500),
    反馈内容 nvarchar(500)
);

-- The flow reports by day, month and year (updateFlowReport writes the day's, and sums it into the month's and the
-- year's; getWaterSupplyDataQhd reads one by name): a station's value at a time, as the job makes the table it writes.
CREATE TABLE FlowDayReport (ID int IDENTITY(1,1) PRIMARY KEY, StationID int, StationName varchar(50), PT varchar(50), PV float);
CREATE TABLE FlowMonthReport (ID int IDENTITY(1,1) PRIMARY KEY, StationID int, StationName varchar(50), PT varchar(50), PV float);
CREATE TABLE FlowYearReport (ID int IDENTITY(1,1) PRIMARY KEY, StationID int, StationName varchar(50), PT varchar(50), PV float);

-- The stations' stake mark (桩号), which the daily pressure report (getDailyPressureData) gives beside the pipe's elevation Z.
ALTER TABLE station ADD 桩号 nvarchar(50);

-- The sum meters' sensors (总表测点), whose hourly values the report history (getReportHistoryData) gives as not editable.
CREATE TABLE sumConnect (
    sensorID nvarchar(50)
);

-- The sensor types' second name, which the Yiyuan hydrant sync (SyncYYHydrantData) writes with the name.
ALTER TABLE sensortype ADD Name2 nvarchar(50);
