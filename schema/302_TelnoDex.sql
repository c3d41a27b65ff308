-- 302_TelnoDex: the tables its jobs use that no other part's schema creates.

-- The case optimization's copy of each case's current step (CaseOptimizationOper.UpdateNowLandflowglob fills it
-- from LANDFLOWGLOB after a case is handed back, withdrawn, deposited or deleted).
CREATE TABLE CIV_NOW_LANDFLOWGLOB (
    [ID0] INT NOT NULL,
    [案件编号] NVARCHAR(50) NULL,
    [案件名称] NVARCHAR(128) NULL,
    [流程ID] INT NULL,
    [活动ID] INT NULL,
    [承办人ID] INT NULL,
    [承办意见] NVARCHAR(512) NULL,
    [承办时间] DATETIME NULL,
    [备注] NVARCHAR(40) NULL,
    [历史标志] INT NULL,
    [现状标志] INT NULL,
    [案件状态] NVARCHAR(10) NULL,
    [已办事件] NVARCHAR(200) NULL,
    [主承办人] INT NULL,
    [PRESTEP] INT NULL,
    [STATES] INT NULL,
    [移交方向] INT NULL,
    [办结时间] DATETIME NULL
);
