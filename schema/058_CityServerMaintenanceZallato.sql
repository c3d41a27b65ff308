-- 058: the hotline's orders queued by GetHotlineInfo (by 热线编号, the order as JSON) for the dispatch job
-- (GetHotlineInfoForForRxCase, IsDeal set once posted into the flow), and the orders it failed on, kept for
-- GetHotlineInfoForFailCase.
CREATE TABLE 热线派单数据记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    热线编号 nvarchar(50),
    热线工单信息 nvarchar(max),
    IsDeal int
);

CREATE TABLE 热线派单失败数据记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    热线编号 nvarchar(50),
    热线工单信息 nvarchar(max),
    IsDeal int
);

-- The hotline's dispatch events and their repair work orders (the dispatch flow's tables; UpdateHotlineInfo sets
-- the order's fields on both by 热线工单编号, the dispatch photos on the event only).
CREATE TABLE 热线派单事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    工单编号 nvarchar(50),
    事件名称 nvarchar(50),
    事件状态 nvarchar(50),
    热线工单编号 nvarchar(200),
    任务编号 nvarchar(200),
    登录站点 nvarchar(200),
    受理登录员 nvarchar(200),
    接报日期 datetime,
    联系电话 nvarchar(200),
    反应类别 nvarchar(200),
    反应内容 nvarchar(1000),
    反应形式 nvarchar(200),
    紧急程度 nvarchar(200),
    处理级别 nvarchar(200),
    发生日期 datetime,
    发生地址 nvarchar(200),
    反应单位 nvarchar(200),
    反应来源 nvarchar(200),
    反应人 nvarchar(200),
    客户编号 nvarchar(200),
    手机 nvarchar(200),
    受理备注 nvarchar(1000),
    反应区名 nvarchar(200),
    处理截至时间 datetime,
    爆管信息来源 nvarchar(200),
    处理站点 nvarchar(200),
    处理部门 nvarchar(200),
    热线分派照片 nvarchar(1000)
);

CREATE TABLE 热线维修工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    热线工单编号 nvarchar(200),
    任务编号 nvarchar(200),
    登录站点 nvarchar(200),
    受理登录员 nvarchar(200),
    接报日期 datetime,
    联系电话 nvarchar(200),
    反应类别 nvarchar(200),
    反应内容 nvarchar(1000),
    反应形式 nvarchar(200),
    紧急程度 nvarchar(200),
    处理级别 nvarchar(200),
    发生日期 datetime,
    发生地址 nvarchar(200),
    反应单位 nvarchar(200),
    反应来源 nvarchar(200),
    反应人 nvarchar(200),
    客户编号 nvarchar(200),
    手机 nvarchar(200),
    受理备注 nvarchar(1000),
    反应区名 nvarchar(200),
    处理截至时间 datetime,
    爆管信息来源 nvarchar(200),
    处理站点 nvarchar(200),
    处理部门 nvarchar(200)
);

-- The transfer projects (058's TransList, GetTransformate/TransformInset/DeleteTransformate; OneMap's
-- GetTransformAnalysis counts and sums them by PROTYPES): the members' names in capitals.
CREATE TABLE 工单改造情况表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    NAME nvarchar(200),
    PRODUCENAME nvarchar(200),
    TIME datetime,
    CONSTRUCTION nvarchar(200),
    SUPERVISION nvarchar(200),
    CHANGEDETAIL nvarchar(500),
    PROTYPES nvarchar(100),
    PROSTATUS nvarchar(100),
    PEOPLENUM int,
    MONEY decimal(18, 2),
    PNG nvarchar(1000),
    AREAPOLYGON nvarchar(max),
    ISDELETE int
);

-- The patrol work orders' events (工单编号 of a patrol task as 任务编号) whose feedback GetJLFeedbackTableList lists.
CREATE TABLE 工单事件工单关联表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    任务编号 nvarchar(50),
    事件编号 nvarchar(50)
);

-- The valves of an event as 058's ValveModel holds them (AddValveOrderInfo, AttachValveWithEvent, GetValveOrderInfo):
-- 011's 阀门开关信息表 with the columns this model adds.
ALTER TABLE 阀门开关信息表 ADD 地理位置 nvarchar(200) NULL;
ALTER TABLE 阀门开关信息表 ADD 最新阀门状态 nvarchar(50) NULL;
ALTER TABLE 阀门开关信息表 ADD 开关圈数 nvarchar(50) NULL;
ALTER TABLE 阀门开关信息表 ADD 最新开关圈数 nvarchar(50) NULL;
ALTER TABLE 阀门开关信息表 ADD 开关度数 nvarchar(50) NULL;
ALTER TABLE 阀门开关信息表 ADD 最新开关度数 nvarchar(50) NULL;

-- The leak reports (检漏事件上报's event table: the flow hook numbers their 漏点编号 by day and sends them to the hotline), whose
-- rows are the leak ledger (GetLeakAccountInfo, the columns of LeakAccountModel).
CREATE TABLE 检漏事件上报表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件名称 nvarchar(50),
    更新时间 datetime,
    更新状态 nvarchar(50),
    上报站点 nvarchar(100),
    处理站点 nvarchar(100),
    坐标位置 nvarchar(100),
    是否置顶 int,
    工单编号 nvarchar(50),
    事件状态 nvarchar(50),
    热线工单编号 nvarchar(200),
    上报时间 datetime,
    上报人名称 nvarchar(50),
    上报人电话 nvarchar(50),
    上报人部门 nvarchar(100),
    处理部门 nvarchar(100),
    漏点编号 nvarchar(50),
    反应区名 nvarchar(200),
    漏点地址 nvarchar(200),
    管材 nvarchar(50),
    管径 nvarchar(50),
    埋深 nvarchar(50),
    漏口位置 nvarchar(100),
    腐蚀情况 nvarchar(100),
    结垢情况 nvarchar(100),
    漏点类型 nvarchar(50),
    报漏日期 datetime,
    是否已开挖 nvarchar(10),
    修漏日期 datetime,
    审核前面积 nvarchar(50),
    审核后面积 nvarchar(50),
    信息编号 nvarchar(50),
    是否为小区 nvarchar(10),
    估算漏量 nvarchar(50),
    审核后漏量 nvarchar(50),
    备注 nvarchar(500),
    是否删除 int
);

-- The hotline's water delivery orders (GetHotlineInfo keeps an order of 送水 by its 热线工单编号, the order as JSON in 数据信息,
-- IsDeal cleared when it is sent again; GetHotlineInfoForSS posts those not dealt with into 送水流程 and sets IsDeal 1).
CREATE TABLE 热线送水数据记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    热线工单编号 nvarchar(50),
    数据信息 nvarchar(max),
    IsDeal int
);

-- The time an event's order was first taken (the flow hook's RecordJdTime, read back for the time limit of the closing).
CREATE TABLE 接单时间记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    eventCode nvarchar(50),
    接单时间 datetime
);

-- A repair order's handling as its closing message to the hotline reads it (HistoryThreeCaseOper.HotLineFinish: RxCaseStatusUpdate).
ALTER TABLE 热线维修工单表 ADD 处理人 nvarchar(200), 处理类别 nvarchar(200), 处理内容 nvarchar(1000), 发生原因 nvarchar(200), 处理备注 nvarchar(1000), 处理登录员 nvarchar(200), 口径 nvarchar(50), 管材 nvarchar(50), 维修分类 nvarchar(200), 到场照片 nvarchar(1000), 开始维修照片 nvarchar(1000), 抢修中照片 nvarchar(1000), 抢修完成照片 nvarchar(1000), 到场时间 datetime, 开始维修时间 datetime, 抢修完成时间 datetime, 是否有效 nvarchar(20);
-- A leak report's handling level, sent with it to the hotline (Report2HotlineOper.RePort2Hotline).
ALTER TABLE 检漏事件上报表 ADD 处理级别 nvarchar(50);
-- The users' and groups' columns that the copy into the water delivery database names (SynscUserInfoForSS).
ALTER TABLE FLOW_USERS ADD qywxid nvarchar(50);
ALTER TABLE FLOW_GROUPS ADD 城市 nvarchar(50), ECODE nvarchar(50), 功能访问规则 nvarchar(2000), 数据访问规则 nvarchar(2000);
-- A hotline event's deletion and the reason of its state, which the voiding of overdue and twice dispatched orders writes (RxCaseOverTimeUpdate,
-- RxCaseHandBackUpdate), and its reporter, which the case manager's report of the event writes (302's PostFlowNodeData: GetHotlineInfoForForRxCase).
ALTER TABLE 热线派单事件表 ADD 是否删除 int, 更新状态 nvarchar(200), 上报站点 nvarchar(200), 上报人名称 nvarchar(200), 上报人部门 nvarchar(200), 上报时间 datetime, 更新时间 datetime;
