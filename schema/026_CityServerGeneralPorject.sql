-- 026's general project service (rest/services/generalporject.svc): the burst pipes' frequency colours (BURST_SHOW_SETTING)
-- and the valve open/close request events (阀门启闭申请事件表) whose valves AddValveOrderInfo keeps in 011's 阀门开关信息表,
-- with their order in 083's 工单流程状态表.
CREATE TABLE BURST_SHOW_SETTING (
    ID int IDENTITY(1,1) PRIMARY KEY,
    burstmin varchar(50),
    burstmax varchar(50),
    color varchar(50),
    remark varchar(200)
);

CREATE TABLE 阀门启闭申请事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 varchar(50)
);
