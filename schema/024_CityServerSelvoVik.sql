-- 024 SelvoVik (rest/services/selvovik.svc): the customer service system's orders reported as events of
-- 客服上报 (SyncKeFuDataToGis; the order's fields as the job fills them in). Its meters, readings and
-- messages are in the water user database (connection "user"), made by its jobs.
CREATE TABLE [客服上报信息表] (
    ID int IDENTITY(1,1) PRIMARY KEY,
    [事件编号] nvarchar(50),
    [事件名称] nvarchar(50),
    [事件状态] nvarchar(20),
    [案件编号] nvarchar(50),
    [业务类型] nvarchar(50),
    [反应类别] nvarchar(100),
    [反应内容] nvarchar(200),
    [反应来源] nvarchar(100),
    [反应区域] nvarchar(100),
    [反应方式] nvarchar(100),
    [地址] nvarchar(200),
    [客户名称] nvarchar(100),
    [联系电话] nvarchar(50),
    [来电号码] nvarchar(50),
    [户号] nvarchar(50),
    [表身号] nvarchar(50),
    [备注] nvarchar(500),
    [到场时限] nvarchar(50),
    [完成时限] nvarchar(50),
    [上报时间] datetime,
    [上报人名称] nvarchar(50),
    [上报人部门] nvarchar(50),
    [处理站点] nvarchar(100),
    [上报站点] nvarchar(100),
    [坐标位置] nvarchar(100),
    [更新时间] datetime,
    [更新状态] nvarchar(50),
    [是否删除] int
);
