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
-- The site pictures a case's handheld sends, one zip's bytes a case (TransImg unpacks them under DownPic/<case>/ and
-- names them on the order's 现场图片), with the error of their unpacking.
CREATE TABLE [ImageTemp] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [caseno] NVARCHAR(50) NULL,
    [现场图片] VARBINARY(MAX) NULL,
    [exist] INT NULL,
    [loginfo] NVARCHAR(500) NULL
);
-- The task points handed to a department (the order's task points a department sees, as 098's GetTaskPointSql joins them).
CREATE TABLE [CIV_EVENT_TASKDISPATCH] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [TaskID] INT NULL,
    [DisPatchToID] INT NULL
);
GO
-- The stored procedures of its jobs that their callers show (the parameters they pass, the rows they take back).
-- A crew's delay request of an order that stands: the request (as its PDA_UPGRADE path writes it) and the order's state 4;
-- the request read back (ApplyDelay takes a row as done, none as refused).
CREATE PROCEDURE GD_PROC_ApplyDelay @uid int, @userName varchar(50), @GDID int, @CaseNoOne varchar(50), @delayTo varchar(50), @delayReason varchar(200) AS
INSERT INTO [CIV_GD_ApplyDelay] ([GDID], [一级平台CASENO], [申请延期用户ID], [申请延期用户名], [申请延期时间], [延期至], [延期原因], [审核状态], [是否存在])
SELECT [ID], @CaseNoOne, @uid, @userName, GETDATE(), @delayTo, @delayReason, 0, '是' FROM [CIV_GD_WX_CASELIST] WHERE [ID] = @GDID AND [是否存在] = 1;
UPDATE [CIV_GD_WX_CASELIST] SET [工单状态] = 4 WHERE [ID] = @GDID AND [是否存在] = 1;
SELECT TOP(1) * FROM [CIV_GD_ApplyDelay] WHERE [GDID] = @GDID AND [审核状态] = 0 ORDER BY [ID] DESC
GO
-- A crew's return request of an order that stands (level 1): the request and the order's state 5; the request read back.
CREATE PROCEDURE GD_PROC_ApplyBack @uid int, @userName varchar(50), @GDID int, @CaseNoOne varchar(50), @backReason varchar(200) AS
INSERT INTO [CIV_GD_ApplyBack] ([GDID], [一级平台CASENO], [申请退单用户ID], [申请退单用户名], [申请退单时间], [退单原因], [审核状态], [是否存在])
SELECT [ID], @CaseNoOne, @uid, @userName, GETDATE(), @backReason, 0, '是' FROM [CIV_GD_WX_CASELIST] WHERE [ID] = @GDID AND [是否存在] = 1;
UPDATE [CIV_GD_WX_CASELIST] SET [工单状态] = 5 WHERE [ID] = @GDID AND [是否存在] = 1;
SELECT TOP(1) * FROM [CIV_GD_ApplyBack] WHERE [GDID] = @GDID AND [审核状态] = 0 ORDER BY [ID] DESC
GO
-- The orders whose delay is asked and not yet reviewed (still in state 4: those finished meanwhile are left out), with the
-- request and their second-platform case; a user's own requests, all of them for the administrator (level 0).
CREATE PROCEDURE GD_PROC_GetApplyDelayGDList @uid int, @level int, @departCode varchar(50) AS
SELECT g.*, t.[CaseNo] AS 二级平台CASENO, d.[申请延期用户名], d.[申请延期时间], d.[延期至], d.[延期原因]
FROM [CIV_GD_ApplyDelay] d INNER JOIN [CIV_GD_WX_CASELIST] g ON d.[GDID] = g.[ID] LEFT JOIN [CIV_GD_TaskPoint] t ON t.[GDID] = g.[ID]
WHERE d.[审核状态] = 0 AND g.[是否存在] = 1 AND g.[工单状态] = 4 AND (@level = 0 OR d.[申请延期用户ID] = @uid)
ORDER BY d.[ID] DESC
GO
-- The orders whose return is asked and not yet reviewed (state 5), as the delays.
CREATE PROCEDURE GD_PROC_GetApplyBackGDList @uid int, @level int, @departCode varchar(50) AS
SELECT g.*, t.[CaseNo] AS 二级平台CASENO, d.[申请退单用户名], d.[申请退单时间], d.[退单原因]
FROM [CIV_GD_ApplyBack] d INNER JOIN [CIV_GD_WX_CASELIST] g ON d.[GDID] = g.[ID] LEFT JOIN [CIV_GD_TaskPoint] t ON t.[GDID] = g.[ID]
WHERE d.[审核状态] = 0 AND g.[是否存在] = 1 AND g.[工单状态] = 5 AND (@level = 0 OR d.[申请退单用户ID] = @uid)
ORDER BY d.[ID] DESC
GO
-- An order's earlier requests with their reviews (GetSomeGDApplyTDOrYQDetail: YQ the delays, type 1, TD the returns, type 2,
-- as the YQ and TD lists name them), in their order.
CREATE PROCEDURE GD_Proc_GetSomeGDApplyTDOrYQDetail @GDID int, @type int AS
SELECT [ID], [GDID], [一级平台CASENO], [申请延期用户名] AS 申请人, [申请延期时间] AS 申请时间, [延期原因] AS 原因, [延期至], [审核状态], [审核人用户名], [同意延期时间] AS 审核时间, [审核备注]
FROM [CIV_GD_ApplyDelay] WHERE @type = 1 AND [GDID] = @GDID
UNION ALL
SELECT [ID], [GDID], [一级平台CASENO], [申请退单用户名], [申请退单时间], [退单原因], NULL, [审核状态], [审核人用户名], [同意退单时间], [审核备注]
FROM [CIV_GD_ApplyBack] WHERE @type = 2 AND [GDID] = @GDID
ORDER BY [ID]
GO
-- An order's feedbacks (179's CIV_GD_WX_FEEDBACK, by the order's CaseID as 233 and 234 join them), in their order.
CREATE PROCEDURE GD_PROC_GetSomeGDAllFB @GDID int, @fullPath int AS
SELECT f.* FROM [CIV_GD_WX_FEEDBACK] f INNER JOIN [CIV_GD_WX_CASELIST] g ON f.[CaseID] = g.[CASEID] WHERE g.[ID] = @GDID ORDER BY f.[ID]
GO
-- An order's flow: the steps of its task points' cases on the second platform, in their order, with the node and handler named.
CREATE PROCEDURE GD_PRO_FetchSomeGDFlows @GDID int AS
SELECT l.[ID0], l.[案件编号], l.[活动ID], n.[节点名称], l.[承办人ID], u.[名称] AS 承办人, l.[承办时间], l.[办结时间], l.[承办意见]
FROM [LANDFLOWGLOB] l INNER JOIN [CIV_GD_TaskPoint] t ON t.[CaseNo] = l.[案件编号] LEFT JOIN [FLOWNODE] n ON n.[活动ID] = l.[活动ID] LEFT JOIN [FLOW_USERS] u ON u.[用户ID] = l.[承办人ID]
WHERE t.[GDID] = @GDID ORDER BY l.[ID0]
GO
-- An order's task points: all of them for an area head (level 1), else those handed to the user's departments (as GetTaskPointSql).
CREATE PROCEDURE GD_PROC_WAIT_DISPACT_TASKPOINT @GDID int, @uid int, @level int AS
SELECT t.* FROM [CIV_GD_TaskPoint] t WHERE t.[GDID] = @GDID AND (@level = 1 OR t.[ID] IN (SELECT d.[TaskID] FROM [CIV_EVENT_TASKDISPATCH] d
WHERE d.[DisPatchToID] IN (SELECT r.[机构ID] FROM [FLOW_USER_ROLE] r WHERE r.[用户ID] = @uid))) ORDER BY t.[ID]
GO
-- The repair objects an area head (level 1) or an area's member dispatches to, as GetQXZOrQXYsSql names them: the departments under
-- the user's department, or the users of the department but its station heads (those of a 站长 group).
CREATE PROCEDURE GetQXZOrQXRY_Proc @level int, @uid int, @departCode varchar(50) AS
SELECT [机构ID] AS RepaireObjectID, [名称] AS RepaireObjectName FROM [FLOW_GROUPS] WHERE @level = 1 AND [编码] LIKE @departCode + '%' AND [编码] <> @departCode
UNION ALL
SELECT u.[用户ID] AS RepaireObjectID, u.[名称] AS RepaireObjectName FROM [FLOW_USERS] u WHERE @level <> 1
AND u.[用户ID] IN (SELECT r.[用户ID] FROM [FLOW_USER_ROLE] r WHERE r.[机构ID] = (SELECT TOP(1) g.[机构ID] FROM [FLOW_GROUPS] g WHERE g.[编码] = @departCode))
AND u.[用户ID] NOT IN (SELECT r.[用户ID] FROM [FLOW_USER_ROLE] r INNER JOIN [FLOW_GROUPS] g ON g.[机构ID] = r.[机构ID] WHERE g.[名称] LIKE '%站长%')
GO
-- The station heads of an area (the users of the 站长 groups under the area's department), whom a dispatch hands the order to (GetUnderTakeMan).
CREATE PROCEDURE Gd_getsomeqxzzz @QXZID int AS
SELECT DISTINCT u.[用户ID], u.[名称] FROM [FLOW_USERS] u INNER JOIN [FLOW_USER_ROLE] r ON r.[用户ID] = u.[用户ID] INNER JOIN [FLOW_GROUPS] g ON g.[机构ID] = r.[机构ID]
INNER JOIN [FLOW_GROUPS] q ON q.[机构ID] = @QXZID WHERE g.[编码] LIKE q.[编码] + '%' AND g.[名称] LIKE '%站长%'
GO
