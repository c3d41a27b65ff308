-- Tables of 167_MapgisCityPatrolRepairEVLENOR (the patrol repairs and the hot line's work forms): the repair events, the main table
-- of the event type the hot line's forms are reported as (事件上报), with the form's number and what the hot line received; and the
-- work orders of the patrol and the general repairs, with their department, repair man, validity and handling.
CREATE TABLE 巡检维修事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50) NULL,
    事件名称 nvarchar(50) NULL,
    事件状态 nvarchar(20) NULL,
    地址 nvarchar(200) NULL,
    上报人名称 nvarchar(50) NULL,
    上报人部门 nvarchar(50) NULL,
    上报时间 datetime NULL,
    上报站点 nvarchar(50) NULL,
    处理站点 nvarchar(50) NULL,
    坐标位置 nvarchar(100) NULL,
    是否删除 int NULL,
    更新状态 nvarchar(50) NULL,
    更新时间 datetime NULL,
    工单编号 nvarchar(50) NULL,
    热线工单编号 nvarchar(50) NULL,
    事件类型 nvarchar(50) NULL,
    事件内容 nvarchar(200) NULL,
    事发地址 nvarchar(200) NULL,
    用户编号 nvarchar(50) NULL,
    用户电话 nvarchar(50) NULL,
    用户名称 nvarchar(50) NULL,
    处理部门 nvarchar(50) NULL,
    反映地区 nvarchar(50) NULL,
    事件描述 nvarchar(1000) NULL,
    备注 nvarchar(500) NULL,
    错误 nvarchar(500) NULL,
    处理时限 nvarchar(50) NULL
);

CREATE TABLE 巡检维修工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50) NULL,
    处理部门 nvarchar(50) NULL,
    工单有效性 nvarchar(20) NULL,
    维修人员 nvarchar(50) NULL,
    分派时间 datetime NULL,
    到场时间 datetime NULL,
    完工时间 datetime NULL,
    恢复时间 datetime NULL,
    处理结果 nvarchar(500) NULL,
    备注 nvarchar(500) NULL,
    审核意见 nvarchar(500) NULL,
    口径 nvarchar(50) NULL,
    材质 nvarchar(50) NULL,
    年限 nvarchar(50) NULL
);

CREATE TABLE 一般维修工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50) NULL,
    处理部门 nvarchar(50) NULL,
    工单有效性 nvarchar(20) NULL,
    维修人员 nvarchar(50) NULL,
    分派时间 datetime NULL,
    到场时间 datetime NULL,
    完工时间 datetime NULL,
    恢复时间 datetime NULL,
    处理结果 nvarchar(500) NULL,
    备注 nvarchar(500) NULL,
    审核意见 nvarchar(500) NULL,
    口径 nvarchar(50) NULL,
    材质 nvarchar(50) NULL,
    年限 nvarchar(50) NULL,
    现场处理图片 nvarchar(1000) NULL,
    处理方式 nvarchar(50) NULL
);
