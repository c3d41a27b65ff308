-- The BRITENIX product's case tables (179's web service and 101, 176, 180, 233, 234 on them; 097's
-- and 179's third-party construction): the columns their jobs read and write.

-- The events reported (by patrol, hotline or the mobile client) before they become work orders.
-- (079's schema (079_CityServerGARRENIX.sql) creates the table, with 175's columns; the columns it lacks:)
ALTER TABLE [CIV_GD_PATROLEVENT] ADD [EVENTSOURCE] NVARCHAR(500) NULL, [DISTRICTNAME] NVARCHAR(500) NULL, [USERCODE] NVARCHAR(500) NULL, [USERTEL] NVARCHAR(500) NULL, [USERNAME] NVARCHAR(500) NULL, [AUDIOS] NVARCHAR(500) NULL, [REPORTERGROUP] NVARCHAR(500) NULL, [REASON] NVARCHAR(500) NULL, [BACKMAN] NVARCHAR(500) NULL, [DEALERGROUP] NVARCHAR(500) NULL, [DEALERNAME] NVARCHAR(500) NULL, [DEALTIME] DATETIME NULL, [EXIST] INT NULL, [ISREAD] INT NULL, [FieldName] NVARCHAR(500) NULL, [FieldValue] NVARCHAR(500) NULL;

-- The work orders (a case of the maintenance flow each, CASENO its case number; CASEID the ID its saving gives it; the
-- order read back names the reported area 反应区域, the order saved 反映区域).
CREATE TABLE [CIV_GD_WX_CASELIST] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [CASEID] INT NULL,
    [CASENO] NVARCHAR(500) NULL,
    [CASECODE] NVARCHAR(500) NULL,
    [EVENTID] INT NULL,
    [EVENTSOURCE] NVARCHAR(500) NULL,
    [EXIST] INT NULL,
    [TASKID] NVARCHAR(500) NULL,
    [HotLineUserID] NVARCHAR(500) NULL,
    [信息编号] NVARCHAR(500) NULL,
    [工单编号] NVARCHAR(500) NULL,
    [事件描述] NVARCHAR(500) NULL,
    [反映人] NVARCHAR(500) NULL,
    [反映人ID] NVARCHAR(500) NULL,
    [反映人部门] NVARCHAR(500) NULL,
    [反映内容] NVARCHAR(500) NULL,
    [反映区域] NVARCHAR(500) NULL,
    [反应区域] NVARCHAR(500) NULL,
    [反映单位] NVARCHAR(500) NULL,
    [反映形式] NVARCHAR(500) NULL,
    [反映来源] NVARCHAR(500) NULL,
    [反映类别] NVARCHAR(500) NULL,
    [发生地址] NVARCHAR(500) NULL,
    [发生时间] DATETIME NULL,
    [受理单位] NVARCHAR(500) NULL,
    [受理备注] NVARCHAR(500) NULL,
    [图片] NVARCHAR(500) NULL,
    [录音] NVARCHAR(500) NULL,
    [坐标] NVARCHAR(500) NULL,
    [处理级别] NVARCHAR(500) NULL,
    [客户号] NVARCHAR(500) NULL,
    [手机] NVARCHAR(500) NULL,
    [Email] NVARCHAR(500) NULL,
    [接报时间] DATETIME NULL,
    [派单员] NVARCHAR(500) NULL,
    [派单员ID] NVARCHAR(500) NULL,
    [用户姓名] NVARCHAR(500) NULL,
    [用户电话] NVARCHAR(500) NULL,
    [用户编号] NVARCHAR(500) NULL,
    [登录员] NVARCHAR(500) NULL,
    [登录站点] NVARCHAR(500) NULL,
    [紧急程度] NVARCHAR(500) NULL,
    [联系电话] NVARCHAR(500) NULL,
    [表位状态] NVARCHAR(500) NULL,
    [表卡号] NVARCHAR(500) NULL,
    [预约时间] NVARCHAR(500) NULL,
    [lookTime] DATETIME NULL,
    [isLook] INT NULL,
    [派遣时间] DATETIME NULL,
    [当前受理人员] NVARCHAR(500) NULL,
    [派遣备注] NVARCHAR(500) NULL,
    -- 175's (EventManagerREST's) columns of a case.
    [流水号] NVARCHAR(50) NULL, [ProcessTimeLimit] NVARCHAR(50) NULL, [Position] NVARCHAR(200) NULL, [Remark] NVARCHAR(500) NULL, [事件类型] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL, [客户编号] NVARCHAR(50) NULL, [客户名称] NVARCHAR(100) NULL, [客户地址] NVARCHAR(200) NULL, [信息类型] NVARCHAR(50) NULL,
    [发送部门] NVARCHAR(50) NULL, [事项内容] NVARCHAR(1000) NULL, [派单时间] DATETIME NULL
);

-- A work order's handling: dispatch, acceptance, arrival, repair and the feedback to the hotline system.
CREATE TABLE [CIV_GD_WX_FEEDBACK] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [CaseID] INT NULL,
    [处理状态] NVARCHAR(500) NULL,
    [上报人] NVARCHAR(500) NULL,
    [上报人ID] NVARCHAR(500) NULL,
    [上报人部门] NVARCHAR(500) NULL,
    [上报时间] DATETIME NULL,
    [分派人员] NVARCHAR(500) NULL,
    [分派人员ID] NVARCHAR(500) NULL,
    [分派部门] NVARCHAR(500) NULL,
    [分派时间] DATETIME NULL,
    [接单时间] DATETIME NULL,
    [阅单时间] DATETIME NULL,
    [到场时间] DATETIME NULL,
    [维修人员] NVARCHAR(500) NULL,
    [维修人员ID] NVARCHAR(500) NULL,
    [维修人员部门] NVARCHAR(500) NULL,
    [维修部门] NVARCHAR(500) NULL,
    [维修时间] DATETIME NULL,
    [修复时间] DATETIME NULL,
    [预计完成时间] DATETIME NULL,
    [延期完成时间] DATETIME NULL,
    [审核人员] NVARCHAR(500) NULL,
    [审核部门] NVARCHAR(500) NULL,
    [审核时间] DATETIME NULL,
    [Desc] NVARCHAR(500) NULL,
    [Photo] NVARCHAR(500) NULL,
    [Record] NVARCHAR(500) NULL,
    [fbCommet] NVARCHAR(500) NULL,
    [fbContent] NVARCHAR(500) NULL,
    [fbDepartment] NVARCHAR(500) NULL,
    [fbLeiBie] NVARCHAR(500) NULL,
    [fbMaintenancePerson] NVARCHAR(500) NULL,
    [fbReason] NVARCHAR(500) NULL,
    [fbResult] NVARCHAR(500) NULL,
    [fbSolution] NVARCHAR(500) NULL
);

-- The reports made on a work order (arrival, process, done...).
CREATE TABLE [CIV_GD_WX_REPORT] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [CaseID] INT NULL,
    [类型名] NVARCHAR(500) NULL,
    [上报人] NVARCHAR(500) NULL,
    [上报人ID] NVARCHAR(500) NULL,
    [上报人部门] NVARCHAR(500) NULL,
    [上报时间] DATETIME NULL,
    [描述] NVARCHAR(500) NULL,
    [照片] NVARCHAR(500) NULL,
    [录音] NVARCHAR(500) NULL
);

-- The flow cases created for work orders.
CREATE TABLE [CIV_GD_WX_CASE_FLOW] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [CaseID] INT NULL,
    [CaseNO] NVARCHAR(500) NULL,
    [CreateTime] DATETIME NULL,
    [FinishFlag] INT NULL
);

-- A work order's postponement requests.
CREATE TABLE [CIV_GD_CASEDELAY] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [CASEID] INT NULL,
    [CaseNo] NVARCHAR(500) NULL,
    [CaseStep] NVARCHAR(500) NULL,
    [APPLYMAN] NVARCHAR(500) NULL,
    [APPLYGROUP] NVARCHAR(500) NULL,
    [APPLYTIME] DATETIME NULL,
    [APPLYFINISHTIME] DATETIME NULL,
    [REASON] NVARCHAR(500) NULL,
    [STATE] NVARCHAR(500) NULL,
    -- Its check (179's CaseManageV2.UpdateDelayVerifyState, on 176's review of the hotline too).
    [VERIFYMAN] NVARCHAR(500) NULL,
    [VERIFYGROUP] NVARCHAR(500) NULL,
    [VERIFYTIME] DATETIME NULL,
    [Applicator] NVARCHAR(500) NULL,
    [ApplicationTime] DATETIME NULL,
    [CurrentEndTime] DATETIME NULL,
    [DelayCaseNo] NVARCHAR(500) NULL,
    [DelayTimeLength] NVARCHAR(500) NULL
);

-- A work order's hand-backs.
CREATE TABLE [CIV_GD_CASEBACK] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [CaseID] INT NULL,
    [CaseNo] NVARCHAR(500) NULL,
    [CaseStep] NVARCHAR(500) NULL,
    [ACTIVENAME] NVARCHAR(500) NULL,
    [BACKMAN] NVARCHAR(500) NULL,
    [BACKMANDEPART] NVARCHAR(500) NULL,
    [BACKTIME] DATETIME NULL,
    [REASON] NVARCHAR(500) NULL,
    [Applicator] NVARCHAR(500) NULL,
    [ApplicationTime] DATETIME NULL
);

-- The third-party construction projects and their follow-ups (179's and 097's ThreePartConstruction).
CREATE TABLE [CIV_THREEPART_CONSTRUCTION] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(500) NULL,
    [工程名称] NVARCHAR(500) NULL,
    [工程基本情况] NVARCHAR(500) NULL,
    [工程状态] NVARCHAR(500) NULL,
    [施工地点] NVARCHAR(500) NULL,
    [坐标] NVARCHAR(500) NULL,
    [建设方] NVARCHAR(500) NULL,
    [施工方] NVARCHAR(500) NULL,
    [施工代表] NVARCHAR(500) NULL,
    [施工代表联系电话] NVARCHAR(500) NULL,
    [甲方代表] NVARCHAR(500) NULL,
    [甲方联系电话] NVARCHAR(500) NULL,
    [受影响区域] NVARCHAR(500) NULL,
    [处置部门] NVARCHAR(500) NULL,
    [管控级别] NVARCHAR(500) NULL,
    [开工日期] DATETIME NULL,
    [完工日期] DATETIME NULL,
    [发现时间] DATETIME NULL,
    [上报人] NVARCHAR(500) NULL,
    [上报人ID] NVARCHAR(500) NULL,
    [上报人电话] NVARCHAR(500) NULL,
    [上报时间] DATETIME NULL,
    [照片] NVARCHAR(500) NULL,
    [备注] NVARCHAR(500) NULL,
    [是否存在] INT NULL
);

CREATE TABLE [CIV_THREEPART_CONSTUCTION_FOLLOW] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [CONSTRUCTIONID] INT NULL,
    [跟进时间] DATETIME NULL,
    [上报人] NVARCHAR(500) NULL,
    [上报人ID] NVARCHAR(500) NULL,
    [工程状态] NVARCHAR(500) NULL,
    [保护协议编号] NVARCHAR(500) NULL,
    [工作联系单编号] NVARCHAR(500) NULL,
    [图纸发放] NVARCHAR(500) NULL,
    [现场交底] NVARCHAR(500) NULL,
    [插旗] NVARCHAR(500) NULL,
    [喷漆标志] NVARCHAR(500) NULL,
    [照片] NVARCHAR(500) NULL,
    [备注] NVARCHAR(500) NULL,
    [是否存在] INT NULL
);

