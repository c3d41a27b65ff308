-- 029 LORROVEX WeiXin: the meter installation orders (by the applicant's number) and their history of
-- steps, which GetPojHistory and the WeChat state push read; the orders' state (工单流程状态表) is
-- defined with 083's tables.
CREATE TABLE [户表报装工单表] (
    [工单编号] NVARCHAR(50) NULL,
    [申请号] NVARCHAR(50) NULL,
    [是否删除] INT NULL
);

CREATE TABLE [工单历史操作记录表] (
    -- the record's number, by which 302's flow log and 015's archive count and order the records
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(50) NULL,
    [节点名称] NVARCHAR(40) NULL,
    [操作人名称] NVARCHAR(50) NULL,
    [操作时间] DATETIME NULL,
    [移交方向] INT NULL,
    -- 302's case handling: the flow, the handler's department, the opinion and the attachments of each step.
    [流程名称] NVARCHAR(50) NULL,
    [操作人部门] NVARCHAR(50) NULL,
    [图片] NVARCHAR(2000) NULL,
    [录音] NVARCHAR(2000) NULL,
    [描述] NVARCHAR(2000) NULL,
    [附件] NVARCHAR(2000) NULL
);
