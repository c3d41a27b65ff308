-- 044 VALVORIO (rest/services/valvorio.svc): the project report's applications (工程立项申请表: each project's number,
-- name, pipe kind and size, main and household meters, planned completion, constructor, report time), the pipe upkeep
-- department's dispatched repairs (管网运维部派单信息表, which its department fix also sets 处理部门 and 处理站点 of) and the
-- repairs' feedback (维修处理反馈表: the pipe's size, material, the leak's place and cause, the photos after the repair), which
-- its month report reads through their work orders' steps (302's 工单流程状态表, LANDFLOWGLOB, the flow's 现场维修 node).
CREATE TABLE 工程立项申请表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工程编号 varchar(50),
    工程名称 nvarchar(200),
    管道类型 nvarchar(50),
    管道尺寸 nvarchar(50),
    总表型号 nvarchar(50),
    总表数量 nvarchar(20),
    户表型号 nvarchar(50),
    户表数量 nvarchar(20),
    计划完工时间 datetime,
    施工单位 nvarchar(200),
    上报时间 datetime,
    是否删除 int
);

CREATE TABLE 管网运维部派单信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 varchar(50),
    事件名称 nvarchar(50),
    事件状态 nvarchar(20),
    派单时间 datetime,
    维修地址 nvarchar(200),
    现场图片 nvarchar(1000),
    上报区域 nvarchar(100),
    派单部门 nvarchar(100),
    接收部门 nvarchar(100),
    处理部门 nvarchar(200),
    处理站点 nvarchar(200),
    是否删除 int
);

CREATE TABLE 维修处理反馈表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    管段口径 nvarchar(50),
    现场照片 nvarchar(1000),
    漏水部位 nvarchar(100),
    管材 nvarchar(50),
    漏水原因 nvarchar(200)
);
