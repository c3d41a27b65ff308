-- 058: the hotline's orders queued by GetHotlineInfo (by 热线编号, the order as JSON) for the dispatch job
-- (GetHotlineInfoForForRxCase, IsDeal set once posted into the flow), and the orders it failed on, kept for
-- GetHotlineInfoForFailCase.
CREATE TABLE 热线派单数据记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    热线编号 nvarchar(50),
    热线工单信息 nvarchar(max),
    IsDeal int
);

CREATE TABLE 热线派单失败数据记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    热线编号 nvarchar(50),
    热线工单信息 nvarchar(max),
    IsDeal int
);
