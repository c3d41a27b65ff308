-- 042 MelriLio (rest/services/melrilio.svc): the smart fire hydrants' ledger (a hydrant by its QR code 消防栓识别码
-- or number, its GIS feature 本点号/GIS编号 in layer GIS图层, its place and maker), the patrols and upkeep
-- done on them, the survey problems reported (普查问题上报事件表) and the mini program's scans.
CREATE TABLE [消防栓台账表] (
    ID int IDENTITY(1,1) PRIMARY KEY,
    [消防栓识别码] nvarchar(100),
    [消防栓编号] nvarchar(50),
    [本点号] nvarchar(50),
    [GIS编号] nvarchar(50),
    [GIS图层] nvarchar(50),
    [厂家] nvarchar(100),
    [位置] nvarchar(200),
    [所在位置] nvarchar(200),
    [所在道路] nvarchar(200),
    [详细地址] nvarchar(200),
    [生产厂家] nvarchar(100),
    [安装日期] datetime,
    [绑定人] nvarchar(50),
    [绑定时间] datetime,
    -- what the APP scan shows and saves of a hydrant: its managing unit, manager and phone, pressure and state
    [管理单位] nvarchar(100),
    [管理人员] nvarchar(50),
    [联系电话] nvarchar(50),
    [压力] nvarchar(20),
    [运行状态] nvarchar(20)
);

CREATE TABLE [巡检消防栓记录表] (
    ID int IDENTITY(1,1) PRIMARY KEY,
    [GIS编号] nvarchar(50),
    [巡检时间] datetime,
    [巡检人] nvarchar(50),
    [巡检结果] nvarchar(200),
    -- 170's hydrant maintenance records (its maintenance statistics).
    [GIS图层] NVARCHAR(200) NULL,
    [设备编号] NVARCHAR(200) NULL,
    [反馈人] NVARCHAR(200) NULL,
    [反馈时间] DATETIME NULL,
    [是否完好] NVARCHAR(200) NULL,
    [是否转动保养] NVARCHAR(200) NULL,
    [是否加油] NVARCHAR(200) NULL,
    [是否换螺丝] NVARCHAR(200) NULL,
    [是否加填料] NVARCHAR(200) NULL,
    [是否更换配件] NVARCHAR(200) NULL,
    [更换配件] NVARCHAR(200) NULL
);

CREATE TABLE [设备养护消防栓记录表] (
    ID int IDENTITY(1,1) PRIMARY KEY,
    [GIS编号] nvarchar(50),
    [养护时间] datetime,
    [养护人] nvarchar(50),
    [养护内容] nvarchar(200)
);

CREATE TABLE [普查问题上报事件表] (
    ID int IDENTITY(1,1) PRIMARY KEY,
    [事件编号] nvarchar(50),
    [事件名称] nvarchar(50),
    [事件状态] nvarchar(20),
    [GIS编号] nvarchar(50),
    [上报人部门] nvarchar(50),
    [上报人名称] nvarchar(50),
    [上报时间] datetime,
    [联系人] nvarchar(50),
    [现场图片] nvarchar(1000),
    [事件类型] nvarchar(50),
    [事件内容] nvarchar(200),
    [事件地址] nvarchar(200),
    [事件描述] nvarchar(500),
    [处理结果] nvarchar(200),
    [回复人] nvarchar(50),
    [回复时间] datetime,
    [现场负责人] nvarchar(50),
    [坐标位置] nvarchar(100),
    [是否删除] int
);

CREATE TABLE [小程序扫码记录表] (
    ID int IDENTITY(1,1) PRIMARY KEY,
    recordTime datetime,
    type int,
    hydrantCode nvarchar(100)
);
