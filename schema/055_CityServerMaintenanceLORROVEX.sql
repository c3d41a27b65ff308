-- 055 LORROVEX: the office system's staff view that GLProject_SynUserInfo reads through the linked server OAORCL
-- (JALDARIA.WV_hrmresource: login, name, mobile, mail, state 0-7, order); the stand-in's linked servers are its own database.
CREATE TABLE WV_hrmresource (
    ID int IDENTITY(1,1) PRIMARY KEY,
    LOGINID nvarchar(50),
    LASTNAME nvarchar(50),
    MOBILE nvarchar(50),
    EMAIL nvarchar(100),
    STATUS nvarchar(10),
    DSPORDER int
);

-- The meter installation events (户表报装's event table: an application 申请号 of the billing system's 3H interface
-- becomes one event and its case 工单编号).
CREATE TABLE 户表报装事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    工单编号 nvarchar(50),
    申请号 nvarchar(50),
    热线编号 nvarchar(50),
    建议性质 nvarchar(50),
    分中心 nvarchar(50),
    上报时间 datetime,
    是否删除 int
);

-- The applications that 218's 3H interface could not accept (AcceptProject and the other calls write them; 055 lists
-- them and marks them dealt with, DealStatus 1).
CREATE TABLE 三高接口业务受理失败信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    FlowName nvarchar(50),
    NodeName nvarchar(50),
    ApplyNo nvarchar(50),
    ApplyMan nvarchar(50),
    ApplyTime datetime,
    ErrorTime datetime,
    ErrorReson nvarchar(2000),
    DealStatus int DEFAULT 0
);
