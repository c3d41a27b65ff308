-- Tables of 195_MelveTec (users, groups and roles of the workflow) that the workflow jobs read and write (from the entity mappings: column names and
-- lengths as the ORM writes them).

CREATE TABLE [FLOW_GROUPS] (
    [机构ID] INT NOT NULL,
    [名称] NVARCHAR(64) NULL,
    [类型] INT NULL,
    [编码] NVARCHAR(40) NULL,
    [描述] NVARCHAR(50) NULL,
    [级别] INT NULL,
    [备注] NVARCHAR(128) NULL,
    [PASSWORD] NVARCHAR(128) NULL,
    [INDEXORDER] INT NULL,
    [行政区划] NVARCHAR(20) NULL,
    [主管人] INT NULL,
    PRIMARY KEY ([机构ID])
);

CREATE TABLE [FLOW_USER_FROZEN] (
    [ID0] BIGINT NOT NULL,
    [USERID] INT NULL,
    [FROZEN] INT NULL,
    [REMAEK] NVARCHAR(50) NULL,
    [FROZENTIME] DATETIME NULL,
    [OPERATER] INT NULL,
    PRIMARY KEY ([ID0])
);

CREATE TABLE [FLOW_USERS] (
    [用户ID] INT NOT NULL,
    [名称] NVARCHAR(64) NULL,
    [工号] NVARCHAR(40) NULL,
    [备注] NVARCHAR(128) NULL,
    [PASSWORD] NVARCHAR(128) NULL,
    [INDEXORDER] INT NULL,
    PRIMARY KEY ([用户ID])
);

CREATE TABLE [FLOW_GROUPMANEGE] (
    [机构用户ID] INT NOT NULL,
    [类型] INT NOT NULL,
    [机构ID] INT NOT NULL,
    PRIMARY KEY ([机构用户ID], [类型], [机构ID])
);

CREATE TABLE [FLOW_USER_HISTORY] (
    [ID0] INT NOT NULL,
    [用户ID] INT NULL,
    [工号] NVARCHAR(40) NULL,
    [名称] NVARCHAR(64) NULL,
    [变更时间] DATETIME NULL,
    [变更类型] NVARCHAR(20) NULL,
    [部门] NVARCHAR(100) NULL,
    [岗位] NVARCHAR(100) NULL,
    [行政级别] NVARCHAR(100) NULL,
    [职能] NVARCHAR(512) NULL,
    [职称] NVARCHAR(20) NULL,
    [生日] DATETIME NULL,
    [民族] NVARCHAR(20) NULL,
    [政治面貌] NVARCHAR(20) NULL,
    [身份证号] NVARCHAR(30) NULL,
    [性别] INT NULL,
    [籍贯] NVARCHAR(20) NULL,
    [学历] NVARCHAR(20) NULL,
    [毕业院校] NVARCHAR(40) NULL,
    [所学专业] NVARCHAR(40) NULL,
    [毕业时间] DATETIME NULL,
    [外语水平] NVARCHAR(20) NULL,
    [家庭住址] NVARCHAR(512) NULL,
    [工作电话] NVARCHAR(50) NULL,
    [住宅电话] NVARCHAR(50) NULL,
    [移动电话] NVARCHAR(50) NULL,
    [电子邮件] NVARCHAR(50) NULL,
    [邮政编码] NVARCHAR(20) NULL,
    [工作状态] INT NULL,
    [记录状态] INT NULL,
    [备注] NVARCHAR(512) NULL,
    [相片] VARBINARY(MAX) NULL,
    [工作时间] DATETIME NULL,
    [职称评定时间] DATETIME NULL,
    [文化程度] NVARCHAR(200) NULL,
    [入党年月] DATETIME NULL,
    [职级] NVARCHAR(200) NULL,
    [任现职时间] DATETIME NULL,
    [审核签字] NVARCHAR(200) NULL,
    [现任职务] NVARCHAR(200) NULL,
    [单位] NVARCHAR(200) NULL,
    [办公室房号] NVARCHAR(200) NULL,
    [廉政档案标志] INT NULL,
    PRIMARY KEY ([ID0])
);

CREATE TABLE [FLOW_USER_ROLE] (
    [用户ID] INT NOT NULL,
    [机构ID] INT NOT NULL,
    PRIMARY KEY ([用户ID], [机构ID])
);

CREATE TABLE [USERLOGINFO] (
    [ID0] INT NOT NULL,
    [USERID] INT NULL,
    [IP] NVARCHAR(256) NULL,
    [LINE] NVARCHAR(1) NULL,
    [LINEDATE] DATETIME NULL,
    [PAGESIZE] INT NULL,
    [MESSAGETYPE] INT NULL,
    [SKIN] NVARCHAR(100) NULL,
    [FUNMENUEXPAND] NVARCHAR(500) NULL,
    [ATT1] NVARCHAR(100) NULL,
    [ATT2] NVARCHAR(100) NULL,
    [ATT3] NVARCHAR(100) NULL,
    [LSLOADTIME] DATETIME NULL,
    [LSOFFTIME] DATETIME NULL,
    [HOURS] FLOAT NULL,
    [LOADCOUNT] INT NULL,
    PRIMARY KEY ([ID0])
);

