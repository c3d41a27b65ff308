-- Tables of 205_MelveTec (the workflow engine: case steps and their records) that the workflow jobs read and write (from the entity mappings: column names and
-- lengths as the ORM writes them).

CREATE TABLE [FLOWDOINGCASE] (
    [案件编号] NVARCHAR(50) NULL,
    [案件名称] NVARCHAR(128) NULL,
    [案件状态] NVARCHAR(10) NULL,
    [绑定案件个数] INT NULL,
    [备注] NVARCHAR(40) NULL,
    [承办人] NVARCHAR(64) NULL,
    [承办人ID] INT NULL,
    [承办时间] DATETIME NULL,
    [承办意见] NVARCHAR(512) NULL,
    [活动ID] INT NULL,
    [活动名称] NVARCHAR(40) NULL,
    [活动时限] FLOAT NULL,
    [ID0] INT NOT NULL,
    [流程ID] INT NULL,
    [流程名称] NVARCHAR(80) NULL,
    [前承办人] NVARCHAR(64) NULL,
    [前活动] NVARCHAR(40) NULL,
    [剩余时限] FLOAT NULL,
    [延迟时间] FLOAT NULL,
    [移交方向] INT NULL,
    [主承办人ID] INT NULL,
    PRIMARY KEY ([ID0])
);

CREATE TABLE [FLOW_CASEMEETING] (
    [ACTIVEID] INT NULL,
    [CASENO] NVARCHAR(250) NULL,
    [CHARGEMANID] INT NULL,
    [ENDTIME] DATETIME NULL,
    [ID0] INT NOT NULL,
    [RESULTOPINION] NVARCHAR(800) NULL,
    [STARTTIME] DATETIME NULL,
    [STATE] INT NULL,
    [SUBMITUSERID] INT NULL,
    PRIMARY KEY ([ID0])
);

CREATE TABLE [FLOW_CASEMEETINGDETAIL] (
    [ID0] INT NOT NULL,
    [MEETINGID0] INT NULL,
    [OPINION] INT NULL,
    [OPINIONEX] NVARCHAR(600) NULL,
    [UPDATETIME] DATETIME NULL,
    [USERID] INT NULL,
    PRIMARY KEY ([ID0])
);

CREATE TABLE [FLOW_DEPOIST] (
    [案件记录] INT NULL,
    [备注] NVARCHAR(256) NULL,
    [沉淀ID] INT NOT NULL,
    [沉淀人] INT NULL,
    [沉淀时间] DATETIME NULL,
    [沉淀天数] INT NULL,
    [沉淀意见] NVARCHAR(256) NULL,
    [沉淀状态] INT NULL,
    [是否永久沉淀] INT NULL,
    PRIMARY KEY ([沉淀ID])
);

CREATE TABLE [FLOW_ENTRUST] (
    [备注] NVARCHAR(512) NULL,
    [代理人] NVARCHAR(64) NULL,
    [代理人ID] INT NULL,
    [取消日期] DATETIME NULL,
    [生效日期] DATETIME NULL,
    [是否全权委托] INT NULL,
    [是否手动注销] INT NULL,
    [是否需要确认] INT NULL,
    [委托ID] INT NOT NULL,
    [委托类型] NVARCHAR(64) NULL,
    [委托人] NVARCHAR(64) NULL,
    [委托人ID] INT NULL,
    [委托日期] DATETIME NULL,
    [状态] INT NULL,
    [主管人ID] INT NULL,
    PRIMARY KEY ([委托ID])
);

CREATE TABLE [FLOW_ENTRUST_TASK] (
    [活动ID] INT NOT NULL,
    [是否有委托权] INT NULL,
    [委托ID] INT NOT NULL,
    PRIMARY KEY ([活动ID], [委托ID])
);

CREATE TABLE [FLOW_SUPERVISION] (
    [督办ID] INT NOT NULL,
    [督办人ID] INT NULL,
    [督办人名称] NVARCHAR(64) NULL,
    [督办时间] DATETIME NULL,
    [督办意见] NVARCHAR(2000) NULL,
    PRIMARY KEY ([督办ID])
);

CREATE TABLE [LANDFLOWGLOB] (
    [案件编号] NVARCHAR(50) NULL,
    [案件名称] NVARCHAR(128) NULL,
    [案件状态] NVARCHAR(10) NULL,
    [办结时间] DATETIME NULL,
    [保留字段1] NVARCHAR(40) NULL,
    [保留字段2] NVARCHAR(80) NULL,
    [备注] NVARCHAR(40) NULL,
    [承办人ID] INT NULL,
    [承办时间] DATETIME NULL,
    [承办意见] NVARCHAR(512) NULL,
    [COID] NVARCHAR(32) NULL,
    [督办ID] INT NULL,
    [分组ID] INT NULL,
    [工作所花时间] NVARCHAR(40) NULL,
    [会办标志] INT NULL,
    [活动ID] INT NULL,
    [ID0] INT NOT NULL,
    [IP] NVARCHAR(100) NULL,
    [ISDEL] NVARCHAR(1) NULL,
    [JOINTID] NVARCHAR(32) NULL,
    [历史标志] INT NULL DEFAULT 0,
    [流程ID] INT NULL,
    [流水号] INT NULL,
    [母流程入口ID0] INT NULL,
    [PRESET_HOUR] INT NULL,
    [PRESTEP] INT NULL,
    [时限] FLOAT NULL,
    [STATES] INT NULL,
    [TYPE] NVARCHAR(1) NULL,
    [现状标志] INT NULL,
    [延迟时间] FLOAT NULL,
    [已办事件] NVARCHAR(200) NULL,
    [移交方向] INT NULL,
    [主承办人] INT NULL,
    PRIMARY KEY ([ID0])
);

CREATE TABLE [SUPERVISEINFO] (
    [FLOWIDS] NVARCHAR(2000) NULL,
    [FLOWNAMES] NVARCHAR(2000) NULL,
    [ID0] INT NOT NULL,
    [OWNERCODE] NVARCHAR(60) NULL,
    [OWNERNAME] NVARCHAR(60) NULL,
    PRIMARY KEY ([ID0])
);

CREATE TABLE [ZDBwf_Joint] (
    [AllSubUser] NVARCHAR(50) NULL,
    [IsBack] NVARCHAR(1) NULL,
    [NeedUsers] INT NULL,
    [stepId] INT NULL,
    [toNode] INT NULL,
    [toUser] INT NULL,
    [UID] INT NOT NULL,
    [UserId] INT NULL,
    [UTime] DATETIME NULL,
    PRIMARY KEY ([UID])
);

-- One row per case: the engine adds it when it creates the case and updates its counts.
CREATE TABLE [FLOW_CASEINFO] (
    [案件编号] NVARCHAR(50) NOT NULL,
    [案件名称] NVARCHAR(128) NULL,
    [流程ID] INT NULL,
    [申请单位] NVARCHAR(128) NULL,
    [联系方式] NVARCHAR(64) NULL,
    [开始时间] DATETIME NULL,
    [办结时间] DATETIME NULL,
    [历史标志] INT NULL,
    [状态标志] INT NULL,
    [回退总次数] INT NULL,
    [环节回退最大次数] INT NULL,
    [挂起次数] INT NULL,
    [会办次数] INT NULL,
    [案件时限] FLOAT NULL,
    PRIMARY KEY ([案件编号])
);

-- The flow rules that a flow line's 规则ID names (MelveTec.RuleLib): a SELECT whose first value
-- says whether the line may be taken, with $Name for the hand-over's values.
CREATE TABLE [FLOW_RULE] (
    [规则ID] INT NOT NULL,
    [规则描述] NVARCHAR(256) NULL,
    [规则表达式] NVARCHAR(MAX) NULL,
    PRIMARY KEY ([规则ID])
);
