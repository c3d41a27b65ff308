-- 025 DorleLix: the pressure regulators' rectification orders (调压器整改工单事件表: the regulator and its work order)
-- and their feedback items (调压器整改反馈表), whose open orders' items a regulator's rectification list reads.
CREATE TABLE 调压器整改工单事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    调压器编号 nvarchar(50),
    工单编号 nvarchar(50),
    是否删除 int
);

CREATE TABLE 调压器整改反馈表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    整改项 nvarchar(100),
    整改描述 nvarchar(500),
    整改时间 datetime,
    备注 nvarchar(500),
    整改前照片 nvarchar(1000),
    整改后照片 nvarchar(1000),
    是否删除 int
);
