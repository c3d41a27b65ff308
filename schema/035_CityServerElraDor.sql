-- 035 ElraDor (rest/services/elrador.svc): the planned patrol routes (name, planned path, the path walked
-- since, state 待执行/已执行, who made it and who walks it; 是否删除 1 when deleted).
CREATE TABLE [线路规划记录表] (
    ID int IDENTITY(1,1) PRIMARY KEY,
    [名称] nvarchar(100),
    [路径] nvarchar(max),
    [新路径] nvarchar(max),
    [状态] nvarchar(20),
    [创建人] nvarchar(50),
    [创建人ID] nvarchar(50),
    [创建时间] datetime,
    [执行人] nvarchar(50),
    [执行人ID] nvarchar(50),
    [勘察完成时间] datetime,
    [是否删除] nvarchar(1)
);
