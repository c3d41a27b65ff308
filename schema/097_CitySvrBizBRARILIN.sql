-- 097_CitySvrBizBRARILIN: the tables its jobs read and write that no other part's schema creates.

-- The apps of each device of the three-defence system (ReportAppInfo writes a device's list in the columns' order, after deleting its rows).
CREATE TABLE [APPLICATION_INFO] (
    [上报时间] NVARCHAR(500) NULL,
    [DEVICE_SERIAL_NUM] NVARCHAR(100) NULL,
    [设备品牌] NVARCHAR(500) NULL,
    [人员编号] NVARCHAR(500) NULL,
    [警号] NVARCHAR(500) NULL,
    [人员姓名] NVARCHAR(500) NULL,
    [应用名称] NVARCHAR(500) NULL,
    [应用包名] NVARCHAR(500) NULL,
    [版本编号] NVARCHAR(500) NULL,
    [版本名称] NVARCHAR(500) NULL,
    [第一次安装时间] NVARCHAR(500) NULL,
    [最后一次更新时间] NVARCHAR(500) NULL
);

-- Who read which case (ReadCase).
CREATE TABLE [CIV_GD_READRECORD] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [CASENO] NVARCHAR(500) NULL,
    [FLOWNAME] NVARCHAR(500) NULL,
    [USERID] NVARCHAR(500) NULL,
    [USERNAME] NVARCHAR(500) NULL,
    [TIME] NVARCHAR(500) NULL
);

-- A case's feedbacks of the disposal flow (FetchFeedbackList lists a case's rows, whatever columns they have: no file names
-- others than the case's number).
CREATE TABLE [CIV_GD_CASEFEEDBACK] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [CASENO] NVARCHAR(500) NULL
);

-- The connections (碰通) that the valve and regulator events belong to, and their tests (TouchNotification counts those due).
CREATE TABLE [CIV_TOUCHPASS] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [碰通日期] DATETIME NULL,
    [事件状态] INT NULL,
    [是否存在] INT NULL,
    [检测人员ID] INT NULL
);

CREATE TABLE [CIV_TOUCHPASS_TEST] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [TOUCHPASS_ID] INT NULL,
    [检测日期] DATETIME NULL
);

-- The valve and regulator jobs of a connection and their feedbacks (AssistEventManager).
CREATE TABLE [阀门事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [碰通ID] INT NULL,
    [工程名称] NVARCHAR(500) NULL,
    [施工队] NVARCHAR(500) NULL,
    [施工地点] NVARCHAR(500) NULL,
    [阀门人员ID] NVARCHAR(500) NULL,
    [阀门人员] NVARCHAR(500) NULL,
    [新增阀门] NVARCHAR(500) NULL,
    [老阀门] NVARCHAR(500) NULL,
    [坐标] NVARCHAR(500) NULL,
    [上报时间] NVARCHAR(500) NULL,
    [状态] NVARCHAR(500) NULL
);

CREATE TABLE [调压事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [碰通ID] INT NULL,
    [工程名称] NVARCHAR(500) NULL,
    [施工队] NVARCHAR(500) NULL,
    [施工地点] NVARCHAR(500) NULL,
    [调压人员ID] INT NULL,
    [调压人员] NVARCHAR(500) NULL,
    [新开通调压器] NVARCHAR(500) NULL,
    [老调压器] NVARCHAR(500) NULL,
    [坐标] NVARCHAR(500) NULL,
    [上报时间] NVARCHAR(500) NULL,
    [状态] NVARCHAR(500) NULL
);

CREATE TABLE [阀门碰通反馈表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [阀门事件ID] INT NULL,
    [日期] NVARCHAR(500) NULL,
    [配合施工工程名称] NVARCHAR(500) NULL,
    [问题类型] NVARCHAR(500) NULL,
    [问题描述] NVARCHAR(500) NULL,
    [开关操作人员] NVARCHAR(500) NULL,
    [现场负责人] NVARCHAR(500) NULL,
    [开关阀门前查看图CAD或GIS] NVARCHAR(500) NULL,
    [事先到现场勘察阀门] NVARCHAR(500) NULL,
    [事先到现场勘察需关闭阀门] NVARCHAR(500) NULL,
    [阀门名称] NVARCHAR(500) NULL,
    [阀门编号] NVARCHAR(500) NULL,
    [阀门位置] NVARCHAR(500) NULL,
    [阀门口径] NVARCHAR(500) NULL,
    [阀门压力] NVARCHAR(500) NULL,
    [阀门情况] NVARCHAR(500) NULL,
    [阀门开关情况] NVARCHAR(500) NULL,
    [阀门关闭时间] NVARCHAR(500) NULL,
    [是否通知调度_关闭] NVARCHAR(500) NULL,
    [阀门开启时间] NVARCHAR(500) NULL,
    [是否通知调度_开启] NVARCHAR(500) NULL,
    [新旧阀门] NVARCHAR(500) NULL
);

CREATE TABLE [新增调压器碰通反馈表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [调压事件ID] INT NULL,
    [调压器名称] NVARCHAR(500) NULL,
    [调压器编号] NVARCHAR(500) NULL,
    [调压器地址] NVARCHAR(500) NULL,
    [调压器型号] NVARCHAR(500) NULL,
    [调压器形式] NVARCHAR(500) NULL,
    [调压器厂家] NVARCHAR(500) NULL,
    [调压器厂家人员] NVARCHAR(500) NULL,
    [开通人员] NVARCHAR(500) NULL,
    [开通日期] NVARCHAR(500) NULL,
    [施工单位] NVARCHAR(500) NULL,
    [施工单位人员] NVARCHAR(500) NULL,
    [甲方代表] NVARCHAR(500) NULL,
    [管网级制] NVARCHAR(500) NULL,
    [配置简述] NVARCHAR(500) NULL,
    [进口_最高压力] NVARCHAR(500) NULL,
    [进口_最低压力] NVARCHAR(500) NULL,
    [出口_最高压力] NVARCHAR(500) NULL,
    [出口_最低压力] NVARCHAR(500) NULL,
    [主路运行压力] NVARCHAR(500) NULL,
    [主路_关闭压力] NVARCHAR(500) NULL,
    [主路_切断压力] NVARCHAR(500) NULL,
    [辅路运行压力] NVARCHAR(500) NULL,
    [辅路_关闭压力] NVARCHAR(500) NULL,
    [辅路_切断压力] NVARCHAR(500) NULL,
    [放散压力] NVARCHAR(500) NULL,
    [流量] NVARCHAR(500) NULL,
    [压力表] NVARCHAR(500) NULL,
    [放散管高度及油漆颜色等是否匹配] NVARCHAR(500) NULL,
    [护栏及护栏门及基座是否完好] NVARCHAR(500) NULL,
    [其他进出口阀门是否清洁] NVARCHAR(500) NULL,
    [灭火器U型管及胶管] NVARCHAR(500) NULL,
    [调压器内外地坪及通道是否浇筑及平整] NVARCHAR(500) NULL,
    [调压箱箱体标识是否正确] NVARCHAR(500) NULL,
    [调压箱门开关是否正常] NVARCHAR(500) NULL,
    [进出口法兰和调压器所有接口处是否存在漏气] NVARCHAR(500) NULL,
    [阀门手柄及切断阀扳手] NVARCHAR(500) NULL
);

CREATE TABLE [老调压器碰通反馈表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [调压事件ID] INT NULL,
    [日期] NVARCHAR(500) NULL,
    [配合施工工程名称] NVARCHAR(500) NULL,
    [调压器名称] NVARCHAR(500) NULL,
    [调压器编号] NVARCHAR(500) NULL,
    [调压器位置] NVARCHAR(500) NULL,
    [开关操作人员] NVARCHAR(500) NULL,
    [现场负责人] NVARCHAR(500) NULL,
    [开关调压器前查看图CAD或GIS] NVARCHAR(500) NULL,
    [事先到现场勘察需关闭调压器] NVARCHAR(500) NULL,
    [关闭前压力] NVARCHAR(500) NULL,
    [关闭时间] NVARCHAR(500) NULL,
    [开启后压力] NVARCHAR(500) NULL,
    [开启时间] NVARCHAR(500) NULL,
    [放散测试浓度] NVARCHAR(500) NULL,
    [是否通知调度] NVARCHAR(500) NULL,
    [测试在场人员] NVARCHAR(500) NULL
);

