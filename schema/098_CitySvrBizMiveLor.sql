-- 098_CitySvrBizMiveLor: the repair orders' task points (the case of the second platform an order of
-- CIV_GD_WX_CASELIST, 179's, is handed to), and the delay and return requests the crews make of an order,
-- which the order's first platform reviews (PDAVerifyDelay, PDAVerifyBack, as 304 calls them).
-- The columns the orders' own table gets are in 179_MapgisCityBRITENIXProduct_098.sql (after 179's table).
CREATE TABLE [CIV_GD_TaskPoint] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [GDID] INT NULL,
    [CaseNo] NVARCHAR(50) NULL
);

CREATE TABLE [CIV_GD_ApplyDelay] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [GDID] INT NULL,
    [一级平台CASENO] NVARCHAR(50) NULL,
    [申请延期用户ID] INT NULL,
    [申请延期用户名] NVARCHAR(50) NULL,
    [申请延期时间] DATETIME NULL,
    [延期至] DATETIME NULL,
    [延期原因] NVARCHAR(500) NULL,
    [审核状态] INT NULL,
    [是否存在] NVARCHAR(10) NULL,
    [审核人用户名] NVARCHAR(50) NULL,
    [同意延期时间] DATETIME NULL,
    [审核备注] NVARCHAR(500) NULL
);

CREATE TABLE [CIV_GD_ApplyBack] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [GDID] INT NULL,
    [一级平台CASENO] NVARCHAR(50) NULL,
    [申请退单用户ID] INT NULL,
    [申请退单用户名] NVARCHAR(50) NULL,
    [申请退单时间] DATETIME NULL,
    [退单原因] NVARCHAR(500) NULL,
    [审核状态] INT NULL,
    [是否存在] NVARCHAR(10) NULL,
    [审核人用户名] NVARCHAR(50) NULL,
    [同意退单时间] DATETIME NULL,
    [审核备注] NVARCHAR(500) NULL
);
