-- 031 PELDELIO (rest/services/peldelio.svc): the patrol, repair and upkeep events and their work orders,
-- whose description, place, repairers and materials the case overview adds to each case of an event.
CREATE TABLE [巡检维修养护事件表] (
    ID int IDENTITY(1,1) PRIMARY KEY,
    [事件编号] nvarchar(50),
    [事件名称] nvarchar(50),
    [事件状态] nvarchar(20),
    [事件内容] nvarchar(500),
    [事件位置描述] nvarchar(200),
    [上报人名称] nvarchar(50),
    [上报人部门] nvarchar(50),
    [上报时间] datetime,
    [更新时间] datetime,
    [上报站点] nvarchar(50),
    [处理站点] nvarchar(50),
    [更新状态] nvarchar(50),
    [坐标位置] nvarchar(100),
    [是否删除] int
);

CREATE TABLE [巡检维修养护工单表] (
    ID int IDENTITY(1,1) PRIMARY KEY,
    [工单编号] nvarchar(50),
    [处理人员] nvarchar(100),
    [耗材] nvarchar(200)
);
