-- 025 DorleLix: the columns of the connections (碰通, 097's CIV_TOUCHPASS) that its feedback states read and write: the
-- event's number, the old valves and regulators and the new regulators it holds (counts), and the state of each
-- feedback (未完成|已完成|无需反馈) and of its test (the 24-hour check and the week's recheck). (After 097's file, which creates the table.)
ALTER TABLE [CIV_TOUCHPASS] ADD [事件编号] NVARCHAR(50) NULL, [老阀门] INT NULL, [老调压器] INT NULL, [新开通调压器] INT NULL,
    [阀门反馈状态] NVARCHAR(20) NULL, [调压器反馈状态] NVARCHAR(20) NULL, [调压器开通状态] NVARCHAR(20) NULL, [检测状态] NVARCHAR(20) NULL,
    [二十四小时检测] INT NULL, [一周复检] INT NULL;
