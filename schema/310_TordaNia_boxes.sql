-- 310 TordaNia: what its work sheet details, partial modifications' processes and pressure tests read (the columns their SQL
-- names, exactly those).
-- A pipe repair's work sheet (GetWorkSheetDetailInfo): its orders not deleted.
ALTER TABLE 管道维修工单表 ADD 是否删除 int NULL;
-- A partial modification's order as its process records and pressure tests show it: the client's site manager, team,
-- project name and address.
ALTER TABLE 局部管网改造工单表 ADD 甲方现场负责人 nvarchar(50) NULL;
ALTER TABLE 局部管网改造工单表 ADD 配属队伍 nvarchar(50) NULL;
ALTER TABLE 局部管网改造工单表 ADD 工程名称 nvarchar(200) NULL;
ALTER TABLE 局部管网改造工单表 ADD 工程地址 nvarchar(255) NULL;
-- A partial modification's process control records (GetProcessListInfo): each check point's date, state and progress, and
-- the trench, bedding, fill, masonry, road, pipe, anticorrosion, joint and weld checks of the works.
CREATE TABLE 局改过程控制记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    日期 datetime,
    控制点状态 nvarchar(50),
    目前进度 nvarchar(200),
    沟槽断面长 nvarchar(20),
    沟槽断面宽 nvarchar(20),
    沟槽断面深 nvarchar(20),
    管底垫层材料 nvarchar(50),
    管底垫层回填深度 nvarchar(20),
    沟槽回填材料 nvarchar(50),
    沟槽回填深度 nvarchar(20),
    支墩砌筑材料 nvarchar(50),
    支墩砌筑尺寸长 nvarchar(20),
    支墩砌筑尺寸宽 nvarchar(20),
    支墩砌筑尺寸深 nvarchar(20),
    阀门井室砌筑材料 nvarchar(50),
    阀门井室砌筑长 nvarchar(20),
    阀门井室砌筑宽 nvarchar(20),
    阀门井室砌筑深 nvarchar(20),
    水表井室砌筑材料 nvarchar(50),
    水表井室砌筑长 nvarchar(20),
    水表井室砌筑宽 nvarchar(20),
    水表井室砌筑深 nvarchar(20),
    路面恢复材料 nvarchar(50),
    路面恢复是否平整 nvarchar(10),
    路面恢复是否下折 nvarchar(10),
    管道口径 nvarchar(20),
    管材 nvarchar(50),
    钢管壁厚 nvarchar(20),
    PE管壁厚 nvarchar(20),
    钢管外防腐 nvarchar(50),
    钢管内防腐 nvarchar(50),
    焊缝防腐 nvarchar(50),
    球磨管接口 nvarchar(50),
    PE管接口 nvarchar(50),
    焊缝探伤 nvarchar(50),
    备注 nvarchar(500),
    填写人 nvarchar(50)
);
-- A partial modification's pressure test certificates (GetWaterPressureTestListInfo, GetWaterPressureTestCheckList): the
-- test applied for, its pipes, standard and length, its times and pressures, and its state.
CREATE TABLE 局改工程水压试验合格证明表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    申请试压时间 datetime,
    起止地址 nvarchar(255),
    管材名称 nvarchar(50),
    生产厂家 nvarchar(100),
    管径 nvarchar(20),
    接口方式 nvarchar(50),
    试压标准 nvarchar(50),
    试压长度 nvarchar(20),
    开始时间 datetime,
    结束时间 datetime,
    管道始端压力 nvarchar(20),
    管道末端压力 nvarchar(20),
    试压时间 datetime,
    落压值 nvarchar(20),
    表针值 nvarchar(20),
    状态 nvarchar(20)
);
