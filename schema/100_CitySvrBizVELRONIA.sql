-- 100_CitySvrBizVELRONIA: the tables its jobs read and write that no other part's schema creates, written from the
-- columns its code names (EventManageOper, PatrolInterface, CaseMethod, StatisticsOper, the service). The flow's
-- state of an order (工单流程状态表) is 083's, the event configuration (工单事件配置表 ...) 062's, the patrol tasks 329's.

-- The hidden dangers (隐患点) kept from the pipe network's key points (隐患管网关键点, SyncHiddenDangerEvent), events of
-- the flow 绍兴隐患事件 (事件编号 YH..): where, who builds there, whether the guard arrived and fed back.
CREATE TABLE [绍兴隐患事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [ID0] INT NULL,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(100) NULL,
    [事件类型] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(50) NULL,
    [事发地址] NVARCHAR(500) NULL,
    [隐患位置] NVARCHAR(500) NULL,
    [坐标位置] NVARCHAR(200) NULL,
    [区域位置] NVARCHAR(MAX) NULL,
    [施工单位] NVARCHAR(200) NULL,
    [施工方联系人] NVARCHAR(100) NULL,
    [施工周期] NVARCHAR(100) NULL,
    [影响管径] NVARCHAR(200) NULL,
    [与管道距离] NVARCHAR(100) NULL,
    [存在问题] NVARCHAR(MAX) NULL,
    [采取措施] NVARCHAR(MAX) NULL,
    [是否盯防] NVARCHAR(20) NULL,
    [隐患级别] NVARCHAR(50) NULL,
    [是否施工] NVARCHAR(20) NULL,
    [备注] NVARCHAR(MAX) NULL,
    [上报时间] DATETIME NULL,
    [更新时间] DATETIME NULL,
    [隐患生成时间] DATETIME NULL,
    [处理站点] NVARCHAR(100) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(100) NULL,
    [是否已到位] NVARCHAR(10) NULL,
    [是否已反馈] NVARCHAR(10) NULL,
    -- What an event's state change writes (EditEventState): the change's note, and its pin taken off once dealt with.
    [更新状态] NVARCHAR(500) NULL,
    [是否置顶] INT NULL
);

-- The hidden danger's orders (a flow case of it), as the doing cases' coordinates read them.
CREATE TABLE [绍兴隐患工单表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(50) NULL
);

-- A guard's arrival in the fence of an order (ReportInFence), checked later (到位状态).
CREATE TABLE [绍兴隐患到位表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(200) NULL,
    [区域位置] NVARCHAR(MAX) NULL,
    [UserID] INT NULL,
    [到位人] NVARCHAR(50) NULL,
    [到位时间] NVARCHAR(50) NULL,
    [到位坐标] NVARCHAR(200) NULL,
    [到位状态] NVARCHAR(50) NULL
);

-- The feedbacks on a hidden danger (from the key points' details, or of an order of it).
CREATE TABLE [绍兴隐患反馈表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [ID0] INT NULL,
    [事件编号] NVARCHAR(50) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [是否到位] NVARCHAR(20) NULL,
    [现场描述] NVARCHAR(MAX) NULL,
    [现场照片] NVARCHAR(MAX) NULL,
    [坐标位置] NVARCHAR(200) NULL,
    [上报时间] DATETIME NULL,
    [上报人] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(100) NULL,
    [备注] NVARCHAR(MAX) NULL,
    [是否删除] INT NULL
);

-- The disposal opinions sent about a hidden danger (to whom, how).
CREATE TABLE [绍兴隐患处置意见表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [处置意见] NVARCHAR(MAX) NULL,
    [发送人名称] NVARCHAR(50) NULL,
    [发送时间] DATETIME NULL,
    [接收人] NVARCHAR(200) NULL,
    [发送方式] NVARCHAR(50) NULL
);

-- The RTX accounts of the key points' owners ([1001] the key point's UNO; 管理员, 综合管理 the station).
CREATE TABLE [绍兴隐患RTX账户人员对照表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [1001] NVARCHAR(50) NULL,
    [管理员] NVARCHAR(50) NULL,
    [综合管理] NVARCHAR(100) NULL
);

-- The pipe network's key points and their details, kept by another system (the source of SyncHiddenDangerEvent).
CREATE TABLE [隐患管网关键点] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [UNO] NVARCHAR(50) NULL,
    [关键点名称] NVARCHAR(500) NULL,
    [施工单位] NVARCHAR(200) NULL,
    [联系人] NVARCHAR(100) NULL,
    [施工周期] NVARCHAR(100) NULL,
    [影响管段及口径] NVARCHAR(200) NULL,
    [与管道距离] NVARCHAR(100) NULL,
    [存在问题] NVARCHAR(MAX) NULL,
    [采取措施] NVARCHAR(MAX) NULL,
    [是否盯防] NVARCHAR(20) NULL,
    [备注] NVARCHAR(MAX) NULL,
    [有效] INT NULL,
    [AddTime] DATETIME NULL,
    [Lastime] DATETIME NULL,
    [坐标] NVARCHAR(200) NULL,
    [isdel] INT NULL
);

CREATE TABLE [隐患管网关键点_明细] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [UNO] NVARCHAR(50) NULL,
    [CONTENT] NVARCHAR(MAX) NULL,
    [ADDER] NVARCHAR(50) NULL,
    [ADDTIME] DATETIME NULL,
    [ZB] NVARCHAR(200) NULL,
    [isdel] INT NULL
);

-- The valve orders: an event of the valve order flow and the valves it opens or closes, in their order.
CREATE TABLE [开关阀指令事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL
);

CREATE TABLE [开关阀指令执行记录表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [GIS图层] NVARCHAR(100) NULL,
    [阀门编号] NVARCHAR(100) NULL,
    [GIS编号] NVARCHAR(100) NULL,
    [规格] NVARCHAR(100) NULL,
    [位置] NVARCHAR(500) NULL,
    [图片] NVARCHAR(MAX) NULL,
    [X] NVARCHAR(50) NULL,
    [Y] NVARCHAR(50) NULL,
    [开关状态] NVARCHAR(50) NULL,
    [指令内容] NVARCHAR(MAX) NULL,
    [完成情况] NVARCHAR(200) NULL,
    [备注] NVARCHAR(MAX) NULL,
    [操作时间] DATETIME NULL,
    [操作顺序] INT NULL
);

-- The rectifications: the events AutoCreateReformEvent reports from the patrol tasks' points fed back on, and their orders.
CREATE TABLE [绍兴整改事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [巡检计划编号] NVARCHAR(100) NULL,
    [巡检计划名称] NVARCHAR(200) NULL,
    [GIS图层] NVARCHAR(100) NULL,
    [GIS编号] NVARCHAR(100) NULL
);

CREATE TABLE [绍兴整改工单表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(50) NULL,
    [整改处理时限] DATETIME NULL,
    [反馈时间] DATETIME NULL,
    [需整改项] NVARCHAR(MAX) NULL,
    [整改情况] NVARCHAR(MAX) NULL,
    [备注] NVARCHAR(MAX) NULL,
    [现场照片] NVARCHAR(MAX) NULL,
    [整改单位] NVARCHAR(200) NULL,
    [整改人员] NVARCHAR(50) NULL,
    [整改时间] DATETIME NULL,
    [审核意见] NVARCHAR(MAX) NULL,
    [发送信息] NVARCHAR(10) NULL
);

-- The leak detection events and their details in the old system (JIANLOUDETAIL, keyed by EVENTINFO's EVENT_ID).
CREATE TABLE [绍兴检漏事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(200) NULL,
    [管线位置] NVARCHAR(500) NULL,
    [GIS编号] NVARCHAR(100) NULL,
    [GIS图层] NVARCHAR(100) NULL,
    [现场图片] NVARCHAR(MAX) NULL,
    [漏点类型] NVARCHAR(100) NULL,
    [初判级别] NVARCHAR(100) NULL,
    [漏点大小] NVARCHAR(100) NULL,
    [漏点管径] NVARCHAR(100) NULL,
    [材质] NVARCHAR(100) NULL,
    [漏点地面] NVARCHAR(100) NULL,
    -- What 302's event report writes (the hook of 事件接口配置 CitySvr_Biz_VELRONIA.dll syncs the leak reported).
    [事件名称] NVARCHAR(100) NULL,
    [上报站点] NVARCHAR(100) NULL,
    [上报人部门] NVARCHAR(100) NULL,
    [更新时间] DATETIME NULL,
    [处理站点] NVARCHAR(100) NULL,
    [更新状态] NVARCHAR(500) NULL
);

CREATE TABLE [JIANLOUDETAIL] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [漏点类型] NVARCHAR(100) NULL,
    [初判级别] NVARCHAR(100) NULL,
    [漏点大小] NVARCHAR(100) NULL,
    [漏点管径] NVARCHAR(100) NULL,
    [材质] NVARCHAR(100) NULL,
    [漏点地面] NVARCHAR(100) NULL,
    [管线位置] NVARCHAR(500) NULL,
    [坐标] NVARCHAR(200) NULL,
    [登记时间] DATETIME NULL,
    [EVENT_ID] INT NULL
);

-- The drainage faults reported, that the booster statistics read by time and area.
CREATE TABLE [排水故障上报事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [泵站名称] NVARCHAR(200) NULL,
    [故障内容] NVARCHAR(MAX) NULL,
    [上报人] NVARCHAR(50) NULL,
    [上报站点] NVARCHAR(100) NULL,
    [坐标位置] NVARCHAR(200) NULL,
    [上报时间] DATETIME NULL,
    [是否删除] INT NULL
);

-- The RTX messages and short messages queued for their senders (STATE, Sended 0 until sent).
CREATE TABLE [RTXINFO] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [RTXNO] NVARCHAR(50) NULL,
    [RTXMSG] NVARCHAR(MAX) NULL,
    [STATE] INT NULL,
    [ADDTIME] DATETIME NULL
);

CREATE TABLE [SMSendWS] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [DestTermID] NVARCHAR(50) NULL,
    [MsgContent] NVARCHAR(MAX) NULL,
    [MsgLen] INT NULL,
    [Sended] INT NULL,
    [AddTime] DATETIME NULL,
    [FromID] INT NULL
);

-- 077's temporary events (绍兴临时事件表) reported through 302's case manager, whose hook (PatrolInterface) archives them and
-- reports them as patrol events: the columns 302's event report writes into every event main table.
ALTER TABLE [绍兴临时事件表] ADD [事件名称] NVARCHAR(100) NULL, [上报站点] NVARCHAR(100) NULL, [上报人部门] NVARCHAR(100) NULL,
    [更新时间] DATETIME NULL, [处理站点] NVARCHAR(100) NULL, [更新状态] NVARCHAR(500) NULL;
