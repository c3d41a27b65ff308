-- Tables of 167_MapgisCityPatrolRepairEVLENOR (the patrol repairs and the hot line's work forms; its repair events are 094's
-- 巡检维修事件表, with the columns it reads): the work orders of the patrol and the general repairs, with their department, repair man,
-- validity and handling.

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
    年限 nvarchar(50) NULL,
    -- the arrival and the digging, as the case overview's export (ExportCaseOverviewBoxWithPaging) reads them
    到场照片 nvarchar(1000) NULL,
    事件是否属实 nvarchar(10) NULL,
    到场描述 nvarchar(500) NULL,
    设备类型 nvarchar(50) NULL,
    开挖时间 datetime NULL,
    维修时间 datetime NULL,
    开挖后图片 nvarchar(1000) NULL,
    处理完成后图片 nvarchar(1000) NULL,
    恢复现场后图片 nvarchar(1000) NULL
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
    处理方式 nvarchar(50) NULL,
    到场照片 nvarchar(1000) NULL,
    事件是否属实 nvarchar(10) NULL,
    到场描述 nvarchar(500) NULL,
    设备类型 nvarchar(50) NULL
);
