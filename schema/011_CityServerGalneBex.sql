-- 011 GalneBex (rest/services/galnebex.svc): the valves of the cases and their operations, whose latest
-- record per valve GetValveSwitchRecord answers (the columns the case jobs write: the valve's number,
-- layer, caliber and place, the operation, who did it and when). Its map marks are 012's WebMapMarkTBL.
CREATE TABLE [阀门开关信息表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [编号] NVARCHAR(50) NULL,
    [GIS图层] NVARCHAR(50) NULL,
    [口径] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [阀门类型] NVARCHAR(50) NULL,
    [操作类型] NVARCHAR(50) NULL,
    [开度要求] NVARCHAR(50) NULL,
    [阀门状态] NVARCHAR(50) NULL,
    [操作人] NVARCHAR(50) NULL,
    [操作时间] DATETIME NULL,
    [备注] NVARCHAR(500) NULL,
    -- 170's valves of an event (GetValveNotifyInfo, GetValveOrderInfo, the valve statistics): each one's opening and closing.
    [阀门编号] NVARCHAR(200) NULL,
    [设备规格] NVARCHAR(200) NULL,
    [位置] NVARCHAR(200) NULL,
    [坐标] NVARCHAR(200) NULL,
    [开关状态] NVARCHAR(200) NULL,
    [开阀人] NVARCHAR(200) NULL,
    [开阀时间] DATETIME NULL,
    [关阀人] NVARCHAR(200) NULL,
    [关阀时间] DATETIME NULL,
    [开阀图片] NVARCHAR(2000) NULL,
    [开阀描述] NVARCHAR(500) NULL,
    [关阀图片] NVARCHAR(2000) NULL,
    [关阀描述] NVARCHAR(500) NULL
);
