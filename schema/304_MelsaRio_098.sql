-- 098_CitySvrBizMiveLor: a crew's feedback from the plug-in (FBInfoPlug) and a batch return (BateBack2PDA) write the orders of
-- the first platform (its [landatra].[dbo] tables, here in the one database) and the events they came from: the columns they set.
ALTER TABLE [常州供水工单表] ADD [备注] NVARCHAR(500) NULL, [到场时间] DATETIME NULL, [处理时间] DATETIME NULL, [施工时间] DATETIME NULL, [结束时间] DATETIME NULL, [事件描述] NVARCHAR(500) NULL;
ALTER TABLE [维修养护工单表] ADD [备注] NVARCHAR(500) NULL, [到场时间] DATETIME NULL, [施工时间] DATETIME NULL, [结束时间] DATETIME NULL, [事件描述] NVARCHAR(500) NULL;
ALTER TABLE [检漏管理流程工单表] ADD [处理时间] DATETIME NULL, [到场时间] DATETIME NULL, [结束时间] DATETIME NULL;
CREATE TABLE [应急预案工单表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(50) NULL,
    [口径] NVARCHAR(500) NULL,
    [处理备注] NVARCHAR(500) NULL,
    [抢修队名] NVARCHAR(500) NULL,
    [处理时间] DATETIME NULL,
    [到场时间] DATETIME NULL,
    [结束时间] DATETIME NULL
);
ALTER TABLE [管网部上报事件表] ADD [维修队] NVARCHAR(500) NULL, [处理备注] NVARCHAR(500) NULL, [口径] NVARCHAR(500) NULL;
ALTER TABLE [热线上报事件表] ADD [维修队] NVARCHAR(500) NULL, [处理备注] NVARCHAR(500) NULL;
ALTER TABLE [巡检上报事件表] ADD [维修队] NVARCHAR(500) NULL, [处理备注] NVARCHAR(500) NULL, [口径] NVARCHAR(500) NULL;
