-- Tables of 207_MelveTec (the workflow model: flows, activities, lines, tasks, permissions, work days) that the workflow jobs read and write (from the entity mappings: column names and
-- lengths as the ORM writes them).

CREATE TABLE [FLOWCTRLTBL] (
    [流程ID] INT NOT NULL,
    [流程名称] NVARCHAR(80) NULL,
    [流程编码] INT NULL,
    [流程描述] NVARCHAR(80) NULL,
    [流程时限] FLOAT NULL,
    [备注] NVARCHAR(80) NULL,
    [流程状态] INT NULL,
    [创建人] NVARCHAR(40) NULL,
    [创建时间] DATETIME NULL,
    [流程版本] NVARCHAR(10) NULL,
    [年份] INT NULL,
    [NEXTCASENO] INT NULL,
    [编号前缀] NVARCHAR(20) NULL,
    [所属系统] NVARCHAR(50) NULL,
    [流程类型] INT NULL,
    PRIMARY KEY ([流程ID])
);

CREATE TABLE [FLOWNODE] (
    [活动ID] INT NOT NULL,
    [流程ID] INT NULL,
    [节点ID] INT NULL,
    [节点名称] NVARCHAR(40) NULL,
    [节点类型] INT NULL,
    [联合标志] INT NULL,
    [办理时限] FLOAT NULL,
    [本节点协办标志] INT NULL,
    [备注] NVARCHAR(256) NULL,
    [是否检查前面在办] INT NULL,
    [子流程ID] INT NULL,
    [子流程属性] NVARCHAR(40) NULL,
    [角色过滤深度] INT NULL,
    [类型] INT NULL,
    [参照活动] INT NULL,
    [序号] INT NULL,
    [最短时限] NVARCHAR(255) NULL,
    [限时提醒] NVARCHAR(255) NULL,
    [会办角色ID] INT NULL,
    [补正功能] INT NULL,
    [汇总节点] INT NULL,
    [计算时限] INT NULL,
    [KEYNODE] NVARCHAR(1) NULL,
    [SENDSMS] NVARCHAR(1) NULL,
    [CANEND] NVARCHAR(1) NULL,
    [SENDMSM] NVARCHAR(1) NULL,
    [PRENODES] NVARCHAR(1024) NULL,
    [READONLY] NVARCHAR(1) NULL,
    PRIMARY KEY ([活动ID])
);

CREATE TABLE [FLOW_FUNCODELIB] (
    [事件号] INT NOT NULL,
    [活动ID] INT NOT NULL,
    [事件名称] NVARCHAR(40) NULL,
    [页面URL] NVARCHAR(1024) NULL,
    [PAGETOOLCODES] NVARCHAR(1000) NULL,
    [FORMID] INT NULL,
    [备用1] NVARCHAR(100) NULL,
    [备用2] NVARCHAR(100) NULL,
    PRIMARY KEY ([事件号], [活动ID])
);

CREATE TABLE [FLOW_HOLIDAY] (
    [ID0] INT NOT NULL,
    [DAYTYPE] INT NULL,
    [DAYNAME] NVARCHAR(20) NULL,
    [DAYDATE] DATETIME NULL,
    [WORKTIME_MOR_FROM] DATETIME NULL,
    [WORKTIME_MOR_TO] DATETIME NULL,
    [WORKTIME_AFT_FROM] DATETIME NULL,
    [WORKTIME_AFT_TO] DATETIME NULL,
    [WORKTIME_EVE_FROM] DATETIME NULL,
    [WORKTIME_EVE_TO] DATETIME NULL,
    [ISDEFAULTTIME] INT NULL,
    [REMARK] NVARCHAR(256) NULL,
    PRIMARY KEY ([ID0])
);

CREATE TABLE [FLOW_ROLE_PURVIEW] (
    [活动ID] INT NOT NULL,
    [机构ID] INT NOT NULL,
    [默认承办人] NVARCHAR(200) NULL,
    [备注] NVARCHAR(100) NULL,
    PRIMARY KEY ([活动ID], [机构ID])
);

CREATE TABLE [FLOWTEMPRLA] (
    [流程ID] INT NOT NULL,
    [线ID] INT NOT NULL,
    [STNOD] INT NULL,
    [ENDNOD] INT NULL,
    [LEN] INT NULL,
    [DAT] VARBINARY(MAX) NULL,
    [规则ID] INT NULL,
    [分组] INT NULL,
    [退回标记] INT NULL,
    [备注] NVARCHAR(256) NULL,
    [条件表达式] NVARCHAR(512) NULL,
    PRIMARY KEY ([流程ID], [线ID])
);

CREATE TABLE [FLOWTEMPRNA] (
    [流程ID] INT NOT NULL,
    [节点ID] INT NOT NULL,
    [X] INT NULL,
    [Y] INT NULL,
    [节点名称] NVARCHAR(40) NULL,
    [正常图象] NVARCHAR(40) NULL,
    [反转图象] NVARCHAR(40) NULL,
    [显示颜色] INT NULL,
    [显示高度] INT NULL,
    [显示宽度] INT NULL,
    [字符尺寸] INT NULL,
    [正常图象源] VARBINARY(MAX) NULL,
    [反转图象源] VARBINARY(MAX) NULL,
    [字体号] INT NULL,
    [字体高] INT NULL,
    [字体宽] INT NULL,
    [备注] NVARCHAR(256) NULL,
    PRIMARY KEY ([流程ID], [节点ID])
);

CREATE TABLE [ZdBwf_tempRight] (
    [UID] INT NOT NULL,
    [nodeAttribleId] INT NULL,
    [GrantType] INT NULL,
    [GrantObjId] NVARCHAR(50) NULL,
    PRIMARY KEY ([UID])
);

CREATE TABLE [ZDBWF_TEMPNODEBUSSATT] (
    [UID] INT NOT NULL,
    [NodeId] INT NULL,
    [Type] INT NULL,
    [BtnText] NVARCHAR(50) NULL,
    [IsLinkToDep] NVARCHAR(10) NULL,
    [IsToUsers] NVARCHAR(10) NULL,
    [IsAllUsers] NVARCHAR(10) NULL,
    [Enabled] NVARCHAR(10) NULL,
    PRIMARY KEY ([UID])
);

