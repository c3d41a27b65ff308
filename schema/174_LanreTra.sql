-- 174_LanreTra's leak repair events, which its pipe burst list, leak and repair statistics read beside 093's hot line events:
-- 明漏/暗漏 (事件类型), 管道漏水 or 施工损坏 (事件内容), the diameter reported and verified (口径, 口径_验证: 'DN100'...), the station
-- that reported it and the one that deals with it.
CREATE TABLE 检漏维修事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件名称 nvarchar(50),
    事件类型 nvarchar(50),
    事件内容 nvarchar(200),
    事件状态 nvarchar(20),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(100),
    上报站点 nvarchar(100),
    上报时间 datetime,
    处理站点 nvarchar(100),
    -- 039's patrol summary reads its area too.
    所属区域 nvarchar(100),
    口径 nvarchar(20),
    口径_验证 nvarchar(20),
    漏点位置 nvarchar(200),
    坐标位置 nvarchar(100)
);

-- The hot line events' kind of fault (HOTXX_20: 爆管, a pipe burst) that its burst list reads beside them (093's table).
ALTER TABLE 热线上报事件表 ADD HOTXX_20 nvarchar(100) NULL;

-- The projects (工程管理项目表: its kind 外来资金/技改/大修理, whether it is a major one, its station and dates) and their site logs
-- (工程管理现场信息表: a day's progress in percent, its pictures by kind, what was done and where), which its project jobs read.
CREATE TABLE 工程管理项目表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    项目类别 nvarchar(50),
    项目名称 nvarchar(200),
    项目批复号 nvarchar(100),
    工程合同编号 nvarchar(100),
    计划资金 nvarchar(50),
    资金来源 nvarchar(100),
    计划区域 nvarchar(200),
    计划开始实施时间 datetime,
    计划结束实施时间 datetime,
    立项申请时间 datetime,
    处理站点 nvarchar(100),
    施工班组 nvarchar(100),
    工程概况 nvarchar(2000),
    是否重大项目 nvarchar(10),
    立项会签部门 nvarchar(500),
    项目实施计划批复单 nvarchar(500),
    竣工会签部门 nvarchar(500),
    竣工批复意见 nvarchar(500),
    上报人名称 nvarchar(50),
    上报时间 datetime,
    -- the project's event, as the project overview (GetProjectOverviewWithPaging) joins it to its configuration
    事件名称 nvarchar(50),
    事件编号 nvarchar(50),
    事件状态 nvarchar(20),
    上报人部门 nvarchar(100)
);
CREATE TABLE 工程管理现场信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    当日日期 datetime,
    天气 nvarchar(50),
    完成进度 nvarchar(20),
    工程完成情况 nvarchar(2000),
    当前位置 nvarchar(200),
    需要协调问题 nvarchar(2000),
    隐蔽工程 nvarchar(2000),
    覆土深度 nvarchar(2000),
    回填材料 nvarchar(2000),
    管道接点 nvarchar(2000),
    管沟深度 nvarchar(2000),
    试验照片 nvarchar(2000),
    录音说明 nvarchar(2000),
    录入人 nvarchar(50)
);

-- The other project records its project jobs list: the plans, the progress payments, the equipment bought, the former projects, the
-- odd (small) projects with their GIS update state, and the major projects' progress.
CREATE TABLE 工程管理计划表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    项目类别 nvarchar(50),
    项目名称 nvarchar(200),
    计划资金 nvarchar(50),
    计划区域 nvarchar(200),
    计划开始实施时间 datetime,
    计划结束实施时间 datetime,
    工程概况 nvarchar(2000),
    计划制定人 nvarchar(50),
    计划制定时间 datetime,
    是否发起 nvarchar(10)
);
CREATE TABLE 工程管理进度款信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    支付类型 nvarchar(50),
    支付单位 nvarchar(200),
    支付金额 nvarchar(50),
    支付日期 datetime,
    相关附件 nvarchar(2000),
    备注 nvarchar(2000),
    录入人 nvarchar(50)
);
CREATE TABLE 工程管理设备采购进度表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    名称 nvarchar(200),
    采购日期 datetime,
    采购清单 nvarchar(2000),
    支出金额 float,
    支出说明 nvarchar(2000),
    是否项目计划中 nvarchar(10),
    发票 nvarchar(2000),
    录入人 nvarchar(50)
);
CREATE TABLE 工程管理项目情况表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    项目类型 nvarchar(50),
    工程名称 nvarchar(200),
    建设单位 nvarchar(200),
    项目部 nvarchar(100),
    合同编号 nvarchar(100),
    合同金额 nvarchar(50),
    预收款 nvarchar(50),
    工程成本 nvarchar(50),
    劳务支出 nvarchar(50),
    决算金额 nvarchar(50),
    工程状态 nvarchar(50),
    备注 nvarchar(2000)
);
CREATE TABLE 工程管理零星工程信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    项目类型 nvarchar(50),
    项目名称 nvarchar(200),
    工程地点 nvarchar(200),
    施工区域 nvarchar(200),
    施工日期 datetime,
    预计工程金额 nvarchar(50),
    结算工程金额 nvarchar(50),
    工程状态 nvarchar(50),
    GIS完成情况 nvarchar(20),
    附件 nvarchar(2000),
    备注 nvarchar(2000)
);
CREATE TABLE 工程管理重大工程进度表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    工程进度情况 nvarchar(2000),
    附件 nvarchar(2000),
    录入人 nvarchar(50),
    录入时间 datetime
);

-- The safety hazards reported, the device faults with their repair work orders and the water works' water quality events with
-- theirs (each work order joined through 工单流程状态表's 事件编号).
CREATE TABLE 安全隐患上报表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件名称 nvarchar(50),
    事件状态 nvarchar(20),
    隐患级别 nvarchar(20),
    隐患内容 nvarchar(2000),
    产生原因 nvarchar(2000),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(100),
    上报时间 datetime,
    处理站点 nvarchar(100),
    坐标位置 nvarchar(100),
    是否删除 int
);
CREATE TABLE 故障上报事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件名称 nvarchar(50),
    事件状态 nvarchar(20),
    设备名称 nvarchar(200),
    保管地点 nvarchar(200),
    故障问题 nvarchar(2000),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(100),
    上报时间 datetime,
    更新状态 nvarchar(100),
    更新时间 datetime
);
CREATE TABLE 维修执行工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    受理人 nvarchar(50),
    受理时间 datetime,
    维修内容 nvarchar(2000)
);
CREATE TABLE 水厂水质事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件名称 nvarchar(50),
    事件状态 nvarchar(20),
    异常情况 nvarchar(2000),
    发生原因 nvarchar(2000),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(100),
    上报站点 nvarchar(100),
    上报时间 datetime,
    更新时间 datetime,
    处理人 nvarchar(50)
);
CREATE TABLE 水厂水质事件工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    解决措施 nvarchar(2000)
);
-- The water plants' three patrols (Feedback/...): the plants (舟山三巡场站台账表) and their patrol points (舟山三巡点台账表, PID the
-- plant, 巡检类型 '班巡'...), the station maintenance tasks fed back on a point (场站设备养护任务表, 设备ID the point, 是否反馈 1 when fed
-- back; 302's station maintenance writes its business, days, maintainer and remark and reads its 反馈ID; 173's station
-- tasks are its rows too), the month's cache of the teams' patrols and the assets reported faulty by department.
CREATE TABLE 舟山三巡场站台账表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    名称 nvarchar(100)
);
CREATE TABLE 舟山三巡点台账表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PID int,
    名称 nvarchar(100),
    编码 nvarchar(50),
    种类 nvarchar(50),
    巡检类型 nvarchar(20),
    状态 nvarchar(20)
);
CREATE TABLE 场站设备养护任务表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    任务编号 nvarchar(50),
    业务名称 nvarchar(50),
    设备ID int,
    任务养护人 nvarchar(50),
    开始时间 datetime,
    结束时间 datetime,
    完成时间 datetime,
    备注 nvarchar(500),
    是否反馈 int,
    反馈人 nvarchar(50),
    反馈ID int
);
CREATE TABLE 班组巡查统计分析缓存表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    水厂 nvarchar(100),
    巡检点名称 nvarchar(100),
    巡检班次 nvarchar(20),
    反馈状态 nvarchar(20),
    开始时间 datetime,
    结束时间 datetime
);
CREATE TABLE 资产报故表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件名称 nvarchar(50),
    事件状态 nvarchar(20),
    使用部门名称 nvarchar(100),
    故障描述 nvarchar(2000),
    报故人 nvarchar(50),
    报故时间 datetime,
    处理人 nvarchar(50),
    处理时间 datetime
);
