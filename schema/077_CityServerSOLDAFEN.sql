-- 077 SOLDAFEN: the temporary repair events (绍兴临时事件表) that a device's history lists: those of the device (its
-- layer and GIS number) or reported within 50 of its place, not deleted and not void, of the kinds the history counts.
CREATE TABLE 绍兴临时事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件状态 nvarchar(20),
    类型 nvarchar(50),
    GIS编号 nvarchar(50),
    GIS图层 nvarchar(50),
    坐标位置 nvarchar(100),
    地址 nvarchar(200),
    事件描述 nvarchar(500),
    现场图片 nvarchar(1000),
    上报人名称 nvarchar(50),
    上报时间 datetime,
    是否删除 int
);

-- Whether a patrol area (030's CIV_PATROL_AREA) is patrolled (巡检) and leak-checked (检漏): the area list reads them,
-- SetArea2Type sets them.
ALTER TABLE CIV_PATROL_AREA ADD 巡检 int, 检漏 int;

-- FixxfsPatrolData: the hydrant patrol feedback rows (巡检消防栓新记录表) that it copies into 042's 巡检消防栓记录表
-- (the columns of its insert), pointing the task points' FeedbackID at the copies.
CREATE TABLE 巡检消防栓新记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    GIS图层 nvarchar(200),
    GIS编号 nvarchar(50),
    备注 nvarchar(500),
    拍照 nvarchar(1000),
    GIS坐标 nvarchar(100),
    反馈坐标 nvarchar(100),
    反馈距离 nvarchar(50),
    堆压 nvarchar(50),
    进水阀 nvarchar(50),
    出水情况 nvarchar(50),
    阀门井所处环境 nvarchar(200),
    现场情况 nvarchar(500)
);
ALTER TABLE [巡检消防栓记录表] ADD 备注 nvarchar(500), 拍照 nvarchar(1000), GIS坐标 nvarchar(100), 反馈坐标 nvarchar(100), 反馈距离 nvarchar(50),
    堆压 nvarchar(50), 进水阀 nvarchar(50), 出水情况 nvarchar(50), 阀门井所处环境 nvarchar(200), 现场情况 nvarchar(500);

-- The binocular cameras' tasks, tracks, events and the events' pipe distances (cameraDB, here the main database), in the
-- column order of the sync's inserts; the lists read them, ReadCameraEvent sets the events read.
CREATE TABLE 双目摄像头任务表 (
    TASKID nvarchar(50),
    TASKNAME nvarchar(200),
    STARTTIME nvarchar(50),
    ENDTIME nvarchar(50),
    CAR nvarchar(50),
    TASKSTATUS nvarchar(10),
    CREATETIME nvarchar(50),
    UPDATETIME nvarchar(50)
);
CREATE TABLE 双目摄像头轨迹表 (
    TASKID nvarchar(50),
    FRAME nvarchar(50),
    ADDRESS nvarchar(200),
    LAT nvarchar(50),
    LON nvarchar(50),
    X nvarchar(50),
    Y nvarchar(50),
    GPSTIME nvarchar(50)
);
CREATE TABLE 双目摄像头事件表 (
    EVENTID nvarchar(50),
    TASKID nvarchar(50),
    STARTFRAME nvarchar(50),
    ENDFRAME nvarchar(50),
    LAT nvarchar(50),
    LON nvarchar(50),
    X nvarchar(50),
    Y nvarchar(50),
    GPSTIME nvarchar(50),
    TYPE nvarchar(50),
    SORTNO nvarchar(50),
    CAR nvarchar(50),
    ISWARN nvarchar(10),
    DISTANCE nvarchar(50),
    WARNDISTANCE nvarchar(50),
    IsRead int,
    CREATETIME nvarchar(50)
);
CREATE TABLE 双目摄像头管段距离表 (
    EVENTID nvarchar(50),
    LAYERID nvarchar(50),
    LAYERNAME nvarchar(200),
    WARNKEY nvarchar(100),
    WARNDISTANCE nvarchar(50)
);

-- The camera vendor's views that SyncCameraViewData copies from (the linked server's [cameraViewDB].[PATROL_AI].[dbo].VIEW_*,
-- standing in this database), with the columns the sync reads: tasks, their tracks and events, the events' pipe warnings.
CREATE TABLE VIEW_TASK (TASKID nvarchar(50), TASKNAME nvarchar(200), STARTTIME nvarchar(50), ENDTIME nvarchar(50), CAR nvarchar(50),
    TASKSTATUS nvarchar(10), CREATETIME nvarchar(50), UPDATETIME nvarchar(50));
CREATE TABLE VIEW_TRACE (TASKID nvarchar(50), FRAME nvarchar(50), ADDRESS nvarchar(200), LAT float, LON float, GPSTIME nvarchar(50));
CREATE TABLE VIEW_EVENT (EVENTID nvarchar(50), TASKID nvarchar(50), STARTFRAME nvarchar(50), ENDFRAME nvarchar(50), LAT float, LON float,
    GPSTIME nvarchar(50), TYPE nvarchar(50), SORTNO nvarchar(50), CAR nvarchar(50), ISWARN nvarchar(10), DISTANCE nvarchar(50), WARNDISTANCE nvarchar(50));
CREATE TABLE VIEW_WARN (EVENTID nvarchar(50), LAYERID nvarchar(50), LAYERNAME nvarchar(200), WARNKEY nvarchar(100), WARNDISTANCE nvarchar(50));

-- The patrol robot's tasks (robotDB, here the main database), in the column order of the sync's insert (the equipment
-- lists as JSON); GetRobotPatrolTask lists them.
CREATE TABLE 机器人巡检任务表 (
    taskid nvarchar(50),
    taskname nvarchar(200),
    starttime nvarchar(50),
    endtime nvarchar(50),
    totaltime nvarchar(50),
    taskstate nvarchar(20),
    taskstateValue nvarchar(50),
    taskallnum int,
    taskfinishednum int,
    taskunfinishednum int,
    normalnum int,
    alarmdnum int,
    unrecognizednum int,
    temprature nvarchar(50),
    humidity nvarchar(50),
    normalList nvarchar(max),
    alarmList nvarchar(max),
    unrecognizedList nvarchar(max)
);

-- The patrol management platform's areas and their key points (SX_AREA_MANAGE, SX_AREA_KEYPOINT): AddNewArea writes them,
-- GetAreaHasChild reads an area's live sub-areas, setting an area patrolled marks its 巡检.
CREATE TABLE SX_AREA_MANAGE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(200),
    PathPolygon nvarchar(max),
    AreaPolygon nvarchar(max),
    AreaType int,
    station nvarchar(500),
    UserIDs nvarchar(500),
    UserNames nvarchar(500),
    ParentID int,
    IsExist int,
    Area float,
    巡检 int
);
CREATE TABLE SX_AREA_KEYPOINT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Geometry nvarchar(max),
    AreaID int,
    AreaName nvarchar(200),
    Class nvarchar(100),
    LayerName nvarchar(100),
    Remark nvarchar(500)
);
