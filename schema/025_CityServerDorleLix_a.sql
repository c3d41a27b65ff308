-- 025 DorleLix (its case boxes): the regulators commissioned at a connection (新开通调压器碰通反馈表: the event and order, the
-- regulator, its commissioning; 025's connection flow hook writes the event number and report time of an order's row) that the
-- commissioning box and the connections' case overview join; the rectification orders' regulator and commissioning, and the
-- commissioning order they follow (开通工单编号), that the rectification box and the overview join.
CREATE TABLE 新开通调压器碰通反馈表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    工单编号 nvarchar(50),
    上报时间 datetime,
    调压器名称 nvarchar(100),
    调压器编号 nvarchar(50),
    调压器型号 nvarchar(50),
    开通单日期 datetime,
    施工单位 nvarchar(200),
    是否开通调压器 nvarchar(20)
);

ALTER TABLE 调压器整改工单事件表 ADD 调压器名称 nvarchar(100), 开通单日期 datetime, 施工单位 nvarchar(200), 是否开通调压器 nvarchar(20),
    通气时间 datetime, 开通工单编号 nvarchar(50);
