-- 310 TordaNia's tables: the repairs of pipes (管道维修), hidden leaks (暗漏维修) and facilities (附属设施), each an event
-- table and an order (工单) table joined through 083's 工单流程状态表 by 事件编号/工单编号, and the materials an order uses.
-- Plainest form: the columns the jobs tried read and write.
CREATE TABLE 管道维修事件表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    事件编号 varchar(50),
    热线工单号 varchar(50),
    漏水地址 nvarchar(255),
    上报人部门 nvarchar(100)
);
CREATE TABLE 管道维修工单表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    事件编号 varchar(50),
    定点编号 varchar(50),
    坐标位置 varchar(100),
    漏水原因 nvarchar(100),
    材料安装明细 nvarchar(2000),
    填单时间 datetime,
    GIS编号 varchar(50),
    GIS图层 nvarchar(100)
);
CREATE TABLE 暗漏维修事件表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    事件编号 varchar(50),
    定点编号 varchar(50),
    漏水地址 nvarchar(255),
    上报人部门 nvarchar(100)
);
CREATE TABLE 暗漏维修工单表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    事件编号 varchar(50),
    坐标位置 varchar(100),
    漏水原因 nvarchar(100),
    材料安装明细 nvarchar(2000),
    填表日期 datetime,
    GIS编号 varchar(50),
    GIS图层 nvarchar(100)
);
CREATE TABLE 附属设施事件表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    事件编号 varchar(50),
    上报人部门 nvarchar(100)
);
CREATE TABLE 附属设施工单表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    事件编号 varchar(50),
    设施类别 nvarchar(50),
    材料安装明细 nvarchar(2000)
);
-- The materials an order uses (MaterialOper: added, listed with the order's event, their summary written to the order).
CREATE TABLE 工单材料使用表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    材料类型 nvarchar(50),
    材料编号 varchar(50),
    材料名称 nvarchar(100),
    材质 nvarchar(50),
    规格 nvarchar(50),
    单位 nvarchar(20),
    价格 float,
    数量 float,
    厂商 nvarchar(100),
    供货方式 nvarchar(50),
    添加人员 nvarchar(50),
    添加时间 varchar(50),
    总价 float,
    使用情况 nvarchar(50)
);
-- The stock of materials (062's 工单材料库表): their texture, size, unit and price, which the material picker lists.
ALTER TABLE 工单材料库表 ADD 材质 nvarchar(50);
ALTER TABLE 工单材料库表 ADD 规格 nvarchar(50);
ALTER TABLE 工单材料库表 ADD 单位 nvarchar(20);
ALTER TABLE 工单材料库表 ADD 价格 float;

-- The gates operated in a case (its gate history records, as GatesHistoryModel holds them; the hooks mark each
-- record's sync, the gate lists join them to the case): the gate's number, size, kind and turns, this operation's
-- turns, fault and operation kind, remark, state, the gate's class (1 闸门, 2 消火栓, 3 机井) and its GUID.
CREATE TABLE 闸门操作内容表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    闸门编号 nvarchar(50),
    口径 nvarchar(20),
    闸门类型 nvarchar(50),
    闸门转数 nvarchar(20),
    本次操作转数 nvarchar(20),
    故障类别 nvarchar(50),
    操作类别 nvarchar(50),
    备注 nvarchar(500),
    闸门状态 nvarchar(50),
    闸门类别 nvarchar(10),
    GUID varchar(50),
    是否同步成功 nvarchar(10)
);

-- What the hooks (PatrolInterface) read and write on DB_JNWater (this database) and on the repairs' tables: a leak
-- area's pipe length (AfterEventReport, as 009's UpdateAreaPipeInfo fills it), a hidden leak's area and its pipe
-- length, the events matching its address, and the case manager's report of it (302's EventMethod); a facility
-- order's station and visa remark; a survey problem's reply (AfterHandover 回复) and its return (BeforeHandback 接单).
ALTER TABLE CIV_PATROL_AREA ADD PipeLen float NULL;
ALTER TABLE 暗漏维修事件表 ADD 区域内管线长度 float NULL;
ALTER TABLE 暗漏维修事件表 ADD 区域ID int NULL;
ALTER TABLE 暗漏维修事件表 ADD 区域 nvarchar(100) NULL;
ALTER TABLE 暗漏维修事件表 ADD 地址匹配 nvarchar(1000) NULL;
ALTER TABLE 暗漏维修事件表 ADD 事件状态 nvarchar(20) NULL;
ALTER TABLE 暗漏维修事件表 ADD 上报站点 nvarchar(50) NULL;
ALTER TABLE 暗漏维修事件表 ADD 上报人名称 nvarchar(50) NULL;
ALTER TABLE 暗漏维修事件表 ADD 上报时间 datetime NULL;
ALTER TABLE 暗漏维修事件表 ADD 更新时间 datetime NULL;
ALTER TABLE 暗漏维修事件表 ADD 处理站点 nvarchar(50) NULL;
ALTER TABLE 暗漏维修事件表 ADD 更新状态 nvarchar(50) NULL;
ALTER TABLE 管道维修事件表 ADD 事件状态 nvarchar(20) NULL;
ALTER TABLE 附属设施工单表 ADD 处理站点 nvarchar(50) NULL;
ALTER TABLE 附属设施工单表 ADD 签证说明 nvarchar(500) NULL;
ALTER TABLE 普查问题上报事件表 ADD 配属队伍 nvarchar(50) NULL;
ALTER TABLE 普查问题上报事件表 ADD 回复人联系电话 nvarchar(50) NULL;
ALTER TABLE 普查问题上报事件表 ADD 更新状态 nvarchar(50) NULL;
ALTER TABLE 普查问题上报事件表 ADD 更新时间 datetime NULL;
-- A facility order's visa (its time, which a send-back from 签证 clears) and what its finish (AfterFinish 签证) writes to the
-- GIS database (gdb, this database): the valves' (MA116) and hydrants' (MA117) repair records, from the order and its event
-- (041's device records read them by GUID, newest OID first).
ALTER TABLE 附属设施工单表 ADD 签证时间 datetime NULL;
ALTER TABLE 附属设施工单表 ADD 派工时间 datetime NULL;
ALTER TABLE 附属设施工单表 ADD 处理结果 nvarchar(200) NULL;
ALTER TABLE 附属设施事件表 ADD GUID varchar(50) NULL;
CREATE TABLE MA116 (
    OID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    派工时间 datetime,
    设施编号 nvarchar(50),
    设施类别 nvarchar(50),
    设施口径 nvarchar(50),
    处理结果 nvarchar(200),
    故障原因 nvarchar(200),
    工作内容 nvarchar(500),
    GUID varchar(50)
);
CREATE TABLE MA117 (
    OID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    派工时间 datetime,
    设施编号 nvarchar(50),
    设施类别 nvarchar(50),
    设施口径 nvarchar(50),
    处理结果 nvarchar(200),
    故障原因 nvarchar(200),
    工作内容 nvarchar(500),
    GUID varchar(50)
);
-- The repair orders' hand-over checks and stations (BeforeHandover, AfterHandover): a pipe repair's kind, result, photos
-- before and after and leak area, the station of a pipe repair and of a hidden leak's order; a pipe repair event's state
-- as 302's hand-over writes it.
ALTER TABLE 管道维修工单表 ADD 维修类别 nvarchar(50) NULL;
ALTER TABLE 管道维修工单表 ADD 处理结果 nvarchar(200) NULL;
ALTER TABLE 管道维修工单表 ADD 维修前照片 nvarchar(1000) NULL;
ALTER TABLE 管道维修工单表 ADD 维修后照片 nvarchar(1000) NULL;
ALTER TABLE 管道维修工单表 ADD 漏水区域 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 处理站点 nvarchar(50) NULL;
ALTER TABLE 管道维修事件表 ADD 更新状态 nvarchar(50) NULL;
ALTER TABLE 管道维修事件表 ADD 更新时间 datetime NULL;
ALTER TABLE 暗漏维修工单表 ADD 处理站点 nvarchar(50) NULL;
-- A facility order made at 派单 (AfterCreate): what it takes of its event (the first order's number, whom it is sent to)
-- and its dispatch number.
ALTER TABLE 附属设施事件表 ADD 原始工单号 varchar(50) NULL;
ALTER TABLE 附属设施事件表 ADD 派工至 nvarchar(50) NULL;
ALTER TABLE 附属设施工单表 ADD 原始工单号 varchar(50) NULL;
ALTER TABLE 附属设施工单表 ADD 故障地址 nvarchar(200) NULL;
ALTER TABLE 附属设施工单表 ADD 设施故障地址 nvarchar(200) NULL;
ALTER TABLE 附属设施工单表 ADD 维护内容 nvarchar(200) NULL;
ALTER TABLE 附属设施工单表 ADD 派工至 nvarchar(50) NULL;
ALTER TABLE 附属设施工单表 ADD 处结时限 nvarchar(50) NULL;
ALTER TABLE 附属设施工单表 ADD 联系人 nvarchar(50) NULL;
ALTER TABLE 附属设施工单表 ADD 联系电话 nvarchar(50) NULL;
ALTER TABLE 附属设施工单表 ADD 信息来源 nvarchar(50) NULL;
ALTER TABLE 附属设施工单表 ADD GIS编号 nvarchar(50) NULL;
ALTER TABLE 附属设施工单表 ADD 派单编号 varchar(50) NULL;
-- The gate operations' event and order tables (闸门操作流程: an order filled at 填单 takes its filler's group as its station).
CREATE TABLE 闸门操作事件表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    事件编号 varchar(50),
    工单编号 varchar(50),
    上报人部门 nvarchar(100),
    事件状态 nvarchar(20),
    更新状态 nvarchar(50),
    更新时间 datetime
);
CREATE TABLE 闸门操作工单表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    事件编号 varchar(50),
    处理站点 nvarchar(50),
    GIS图层 nvarchar(100)
);
-- A hidden leak's order made at 事件审核 (AfterCreate) takes its event's unit, detecting company, address, area, way of
-- report, point and its picture and fault kind.
ALTER TABLE 暗漏维修事件表 ADD 单位 nvarchar(100) NULL;
ALTER TABLE 暗漏维修事件表 ADD 检漏单位 nvarchar(100) NULL;
ALTER TABLE 暗漏维修事件表 ADD 漏水区域 nvarchar(100) NULL;
ALTER TABLE 暗漏维修事件表 ADD 报漏形式 nvarchar(50) NULL;
ALTER TABLE 暗漏维修事件表 ADD 定点图 nvarchar(1000) NULL;
ALTER TABLE 暗漏维修事件表 ADD 故障类别 nvarchar(50) NULL;
ALTER TABLE 暗漏维修工单表 ADD 单位 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 检漏单位 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 漏水地址 nvarchar(255) NULL;
ALTER TABLE 暗漏维修工单表 ADD 漏水区域 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 报漏形式 nvarchar(50) NULL;
ALTER TABLE 暗漏维修工单表 ADD 定点编号 varchar(50) NULL;
ALTER TABLE 暗漏维修工单表 ADD 定点图 nvarchar(1000) NULL;
ALTER TABLE 暗漏维修工单表 ADD 故障类别 nvarchar(50) NULL;
-- A pipe repair's order made at 事件上报 (AfterCreate) takes its event's address, hotline number, dispatch time and fault
-- kind, and the event is matched to the others by its address.
ALTER TABLE 管道维修事件表 ADD 工单编号 varchar(50) NULL;
ALTER TABLE 管道维修事件表 ADD 派工时间 datetime NULL;
ALTER TABLE 管道维修事件表 ADD 故障类别 nvarchar(50) NULL;
ALTER TABLE 管道维修事件表 ADD 地址匹配 nvarchar(1000) NULL;
ALTER TABLE 管道维修工单表 ADD 漏水地址 nvarchar(255) NULL;
ALTER TABLE 管道维修工单表 ADD 热线工单号 varchar(50) NULL;
ALTER TABLE 管道维修工单表 ADD 派工时间 datetime NULL;
ALTER TABLE 管道维修工单表 ADD 故障类别 nvarchar(50) NULL;
-- The pipe maintenance list and its exports (GetPipeMaintenanceCaseListSql): an event's reporter, report time,
-- stations, responsible unit, help asked, reply and finish; an order's feedback, visa, pipe, report way, remarks,
-- closing time, department, team and amount leaked (the event's name and deletion are 310_TordaNia_041.sql's).
ALTER TABLE 管道维修事件表 ADD 上报人名称 nvarchar(50) NULL;
ALTER TABLE 管道维修事件表 ADD 上报时间 datetime NULL;
ALTER TABLE 管道维修事件表 ADD 上报站点 nvarchar(50) NULL;
ALTER TABLE 管道维修事件表 ADD 处理站点 nvarchar(50) NULL;
ALTER TABLE 管道维修事件表 ADD 责任单位 nvarchar(100) NULL;
ALTER TABLE 管道维修事件表 ADD 求助内容 nvarchar(500) NULL;
ALTER TABLE 管道维修事件表 ADD 回单信息 nvarchar(500) NULL;
ALTER TABLE 管道维修事件表 ADD 完成时间 datetime NULL;
ALTER TABLE 管道维修工单表 ADD 反馈时间 datetime NULL;
ALTER TABLE 管道维修工单表 ADD 签证时间 datetime NULL;
ALTER TABLE 管道维修工单表 ADD 管材 nvarchar(50) NULL;
ALTER TABLE 管道维修工单表 ADD 管道口径 float NULL;
ALTER TABLE 管道维修工单表 ADD 报漏形式 nvarchar(50) NULL;
ALTER TABLE 管道维修工单表 ADD 反馈人员 nvarchar(50) NULL;
ALTER TABLE 管道维修工单表 ADD 情况说明 nvarchar(500) NULL;
ALTER TABLE 管道维修工单表 ADD 用户意见 nvarchar(500) NULL;
ALTER TABLE 管道维修工单表 ADD 处结时间 datetime NULL;
ALTER TABLE 管道维修工单表 ADD 上报人部门 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 配属队伍 nvarchar(50) NULL;
ALTER TABLE 管道维修工单表 ADD 漏水量 nvarchar(50) NULL;
-- The water leak (hidden leak) list, its exports and its counts by state (GetWaterLeakCaseListSql): an order's report kind,
-- remarks, site reply, pipe, result, visa, kind of repair, amount leaked and team.
ALTER TABLE 暗漏维修工单表 ADD 上报类型 nvarchar(50) NULL;
ALTER TABLE 暗漏维修工单表 ADD 情况说明 nvarchar(500) NULL;
ALTER TABLE 暗漏维修工单表 ADD 现场回复说明 nvarchar(500) NULL;
ALTER TABLE 暗漏维修工单表 ADD 管道口径 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 管材 nvarchar(50) NULL;
ALTER TABLE 暗漏维修工单表 ADD 处理结果 nvarchar(200) NULL;
ALTER TABLE 暗漏维修工单表 ADD 签证通过时间 datetime NULL;
ALTER TABLE 暗漏维修工单表 ADD 维修类别 nvarchar(50) NULL;
ALTER TABLE 暗漏维修工单表 ADD 漏水量 nvarchar(50) NULL;
ALTER TABLE 暗漏维修工单表 ADD 配属队伍 nvarchar(50) NULL;
-- The gate operations' list and its exports (GetGateCaseListSql): an event's name, reporter, time, stations, position and
-- deletion; an order's first number, dispatch, address, source, fault, operation (who, when, why, kind), remarks, takers,
-- phone, reply, filling, check and responsible department.
ALTER TABLE 闸门操作事件表 ADD 事件名称 nvarchar(50) NULL;
ALTER TABLE 闸门操作事件表 ADD 上报人名称 nvarchar(50) NULL;
ALTER TABLE 闸门操作事件表 ADD 上报时间 datetime NULL;
ALTER TABLE 闸门操作事件表 ADD 上报站点 nvarchar(50) NULL;
ALTER TABLE 闸门操作事件表 ADD 处理站点 nvarchar(50) NULL;
ALTER TABLE 闸门操作事件表 ADD 坐标位置 varchar(100) NULL;
ALTER TABLE 闸门操作事件表 ADD 是否删除 int NULL;
ALTER TABLE 闸门操作工单表 ADD 原始单编号 varchar(50) NULL;
ALTER TABLE 闸门操作工单表 ADD 派工时间 datetime NULL;
ALTER TABLE 闸门操作工单表 ADD 反映地址 nvarchar(255) NULL;
ALTER TABLE 闸门操作工单表 ADD 信息来源 nvarchar(50) NULL;
ALTER TABLE 闸门操作工单表 ADD 故障类别 nvarchar(50) NULL;
ALTER TABLE 闸门操作工单表 ADD 操作人员 nvarchar(50) NULL;
ALTER TABLE 闸门操作工单表 ADD 操作时间 datetime NULL;
ALTER TABLE 闸门操作工单表 ADD 操作原因 nvarchar(200) NULL;
ALTER TABLE 闸门操作工单表 ADD 情况说明 nvarchar(500) NULL;
ALTER TABLE 闸门操作工单表 ADD 接单人 nvarchar(50) NULL;
ALTER TABLE 闸门操作工单表 ADD 负责人 nvarchar(50) NULL;
ALTER TABLE 闸门操作工单表 ADD 联系电话 nvarchar(50) NULL;
ALTER TABLE 闸门操作工单表 ADD 回复人员 nvarchar(50) NULL;
ALTER TABLE 闸门操作工单表 ADD 回复时间 datetime NULL;
ALTER TABLE 闸门操作工单表 ADD 操作类别 nvarchar(50) NULL;
ALTER TABLE 闸门操作工单表 ADD 填单人 nvarchar(50) NULL;
ALTER TABLE 闸门操作工单表 ADD 填单时间 datetime NULL;
ALTER TABLE 闸门操作工单表 ADD 审核人 nvarchar(50) NULL;
ALTER TABLE 闸门操作工单表 ADD 审核时间 datetime NULL;
ALTER TABLE 闸门操作工单表 ADD 审核说明 nvarchar(500) NULL;
ALTER TABLE 闸门操作工单表 ADD 责任部门 nvarchar(100) NULL;
-- The gate operations' account and its export (GetGateOperationAccountList): an order's deletion, remark (the operation's
-- content) and its check's opinion.
ALTER TABLE 闸门操作工单表 ADD 是否删除 int NULL;
ALTER TABLE 闸门操作工单表 ADD 备注 nvarchar(500) NULL;
ALTER TABLE 闸门操作工单表 ADD 审核意见 nvarchar(200) NULL;
-- The partial modification (管网改造流程) account (GetPartialModificationAccountSql): its order table (the project's number,
-- builder, costs asked, checked and audited, the materials used, who drew it up and when, the building department, the
-- kind) and what it joins of its event (its order, the applying department and kind).
CREATE TABLE 局部管网改造工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    工程编号 nvarchar(50),
    施工单位 nvarchar(200),
    报审造价 float,
    初审值 float,
    审计值 float,
    使用材料材质 nvarchar(50),
    使用材料口径 nvarchar(50),
    使用材料长度 nvarchar(50),
    编制人 nvarchar(50),
    编制日期 datetime,
    建设部门 nvarchar(100),
    工程类别 nvarchar(50),
    是否删除 int,
    -- the case boxes' (GetCaseOverviewBoxSqlV2, GetDoingBoxSql): its visa, valid completion order, facility order and visa state
    工程签证 nvarchar(200),
    有效竣工单ID varchar(50),
    是否有设施单 int,
    签证状态 nvarchar(50)
);
ALTER TABLE 局部管网改造事件表 ADD 工单编号 varchar(50) NULL;
ALTER TABLE 局部管网改造事件表 ADD 申请部门 nvarchar(100) NULL;
ALTER TABLE 局部管网改造事件表 ADD 工程类别 nvarchar(50) NULL;
-- Its events in the case overview and doing boxes: the reporter's department and station, update, hotline order, address,
-- and the application's time (which the doing box's count reads as a column).
ALTER TABLE 局部管网改造事件表 ADD 上报人部门 nvarchar(100) NULL;
ALTER TABLE 局部管网改造事件表 ADD 上报站点 nvarchar(50) NULL;
ALTER TABLE 局部管网改造事件表 ADD 更新时间 datetime NULL;
ALTER TABLE 局部管网改造事件表 ADD 更新状态 nvarchar(50) NULL;
ALTER TABLE 局部管网改造事件表 ADD 原始热线工单号 varchar(50) NULL;
ALTER TABLE 局部管网改造事件表 ADD 工程地址 nvarchar(255) NULL;
ALTER TABLE 局部管网改造事件表 ADD 申请时间 datetime NULL;
-- Its materials drawn and returned (GetPartialModificationMaterialsInfo): each order's project, applicant and confirmer.
CREATE TABLE 局部改造领料工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 varchar(50),
    工单编号 varchar(50),
    工程名称 nvarchar(200),
    申请人 nvarchar(50),
    申请时间 datetime,
    确认人 nvarchar(50),
    确认时间 datetime,
    备注 nvarchar(500)
);
CREATE TABLE 局部改造退料工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 varchar(50),
    工单编号 varchar(50),
    工程名称 nvarchar(200),
    申请人 nvarchar(50),
    申请时间 datetime,
    确认人 nvarchar(50),
    确认时间 datetime,
    备注 nvarchar(500)
);
-- The accounts of the finished repairs whose visa passed: a pipe repair's visa opinion (GetPipelineAccountListSql); a hidden
-- leak order's deletion, taking, dispatch and feedback times, feedback, client's check opinion, visa department, safety
-- officer and warranty (GetDarkLeakDetectionAccountList, GetMaintenanceAccountList and their exports); and the works measured on both orders,
-- which the accounts' exports total (GetPipelineAccountListByDt: road, digging, fill, masonry, pumps, generators...).
ALTER TABLE 管道维修工单表 ADD 签证意见 nvarchar(50) NULL;
ALTER TABLE 暗漏维修工单表 ADD 是否删除 int NULL;
ALTER TABLE 暗漏维修工单表 ADD 接单时间 datetime NULL;
ALTER TABLE 暗漏维修工单表 ADD 派工时间 datetime NULL;
ALTER TABLE 暗漏维修工单表 ADD 反馈时间 datetime NULL;
ALTER TABLE 暗漏维修工单表 ADD 反馈结果 nvarchar(200) NULL;
ALTER TABLE 暗漏维修工单表 ADD 甲方审核意见 nvarchar(50) NULL;
ALTER TABLE 暗漏维修工单表 ADD 签证人部门 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 质保期 nvarchar(50) NULL;
ALTER TABLE 管道维修工单表 ADD 人孔井拆值 float NULL;
ALTER TABLE 管道维修工单表 ADD 人孔井拆方式 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 人孔井砌值 float NULL;
ALTER TABLE 管道维修工单表 ADD 余土外运体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 余土外运距离 float NULL;
ALTER TABLE 管道维修工单表 ADD 其他 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 其它构筑物拆体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 其它构筑物拆方式 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 其它构筑物砌体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 发电机10KW消耗 float NULL;
ALTER TABLE 管道维修工单表 ADD 发电机30KW消耗 float NULL;
ALTER TABLE 管道维修工单表 ADD 发电机50KW消耗 float NULL;
ALTER TABLE 管道维修工单表 ADD 发电机其它消耗 float NULL;
ALTER TABLE 管道维修工单表 ADD 回填水稳体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 回填灰土体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 回填石硝体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 垫层体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 垫层方式 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 垫层类型 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 夯填原土体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 安全负责人 nvarchar(50) NULL;
ALTER TABLE 管道维修工单表 ADD 恢复路面宽 float NULL;
ALTER TABLE 管道维修工单表 ADD 恢复路面深 float NULL;
ALTER TABLE 管道维修工单表 ADD 恢复路面类型 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 恢复路面长 float NULL;
ALTER TABLE 管道维修工单表 ADD 恢复路面面积 float NULL;
ALTER TABLE 管道维修工单表 ADD 抽水三寸泵消耗 float NULL;
ALTER TABLE 管道维修工单表 ADD 抽水二寸泵消耗 float NULL;
ALTER TABLE 管道维修工单表 ADD 抽水其它消耗 float NULL;
ALTER TABLE 管道维修工单表 ADD 抽水四寸泵消耗 float NULL;
ALTER TABLE 管道维修工单表 ADD 抽水汽油机消耗 float NULL;
ALTER TABLE 管道维修工单表 ADD 拆表测压内容 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 松填原土体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 柏油体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 柏油方式 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 沟槽支撑类型 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 沟槽支撑面积 float NULL;
ALTER TABLE 管道维修工单表 ADD 混凝土体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 混凝土支墩拆体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 混凝土支墩拆方式 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 混凝土支墩砌体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 混凝土方式 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 现场施工 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 甲方审核人 nvarchar(50) NULL;
ALTER TABLE 管道维修工单表 ADD 甲方负责人 nvarchar(50) NULL;
ALTER TABLE 管道维修工单表 ADD 砖砌构筑物拆体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 砖砌构筑物拆方式 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 砖砌构筑物砌体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 稀泥体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 稀泥方式 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 管道体积值 float NULL;
ALTER TABLE 管道维修工单表 ADD 素土体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 素土方式 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 素土类型 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 花砖体积 float NULL;
ALTER TABLE 管道维修工单表 ADD 花砖方式 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 表井拆值 float NULL;
ALTER TABLE 管道维修工单表 ADD 表井拆方式 nvarchar(100) NULL;
ALTER TABLE 管道维修工单表 ADD 表井砌值 float NULL;
ALTER TABLE 管道维修工单表 ADD 覆土深度 float NULL;
ALTER TABLE 管道维修工单表 ADD 路面切割周长 float NULL;
ALTER TABLE 管道维修工单表 ADD 路面刨掘宽 float NULL;
ALTER TABLE 管道维修工单表 ADD 路面刨掘深 float NULL;
ALTER TABLE 管道维修工单表 ADD 路面刨掘长 float NULL;
ALTER TABLE 管道维修工单表 ADD 路面性质 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 人孔井拆值 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 人孔井拆方式 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 人孔井砌值 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 余土外运体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 余土外运距离 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 其他 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 其它构筑物拆体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 其它构筑物拆方式 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 其它构筑物砌体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 发电机10KW消耗 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 发电机30KW消耗 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 发电机50KW消耗 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 发电机其它消耗 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 回填水稳体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 回填灰土体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 回填石硝体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 垫层体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 垫层方式 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 垫层类型 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 夯填原土体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 安全负责人 nvarchar(50) NULL;
ALTER TABLE 暗漏维修工单表 ADD 恢复路面宽 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 恢复路面深 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 恢复路面类型 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 恢复路面长 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 恢复路面面积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 抽水三寸泵消耗 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 抽水二寸泵消耗 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 抽水其它消耗 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 抽水四寸泵消耗 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 抽水汽油机消耗 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 松填原土体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 柏油体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 柏油方式 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 沟槽支撑类型 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 沟槽支撑面积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 混凝土体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 混凝土支墩拆体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 混凝土支墩拆方式 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 混凝土支墩砌体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 混凝土方式 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 现场施工 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 甲方审核人 nvarchar(50) NULL;
ALTER TABLE 暗漏维修工单表 ADD 甲方负责人 nvarchar(50) NULL;
ALTER TABLE 暗漏维修工单表 ADD 砖砌构筑物拆体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 砖砌构筑物拆方式 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 砖砌构筑物砌体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 稀泥体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 稀泥方式 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 管道体积值 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 素土体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 素土方式 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 素土类型 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 花砖体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 花砖方式 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 表井拆值 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 表井拆方式 nvarchar(100) NULL;
ALTER TABLE 暗漏维修工单表 ADD 表井砌值 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 覆土深度 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 路面切割周长 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 路面刨掘宽 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 路面刨掘深 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 路面刨掘长 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 路面性质 nvarchar(100) NULL;
-- The facilities' finished orders packed into a construction budget (FetchAttachmentList, TakePakagewithRecords,
-- CreateProNameAndNo, GetAttachmentListInfo): an order's remarks, whether it is packed and its budget order; the budget's
-- event (its order, the facility kind and work packed, its report time and audit number) and order (its audit number).
ALTER TABLE 附属设施工单表 ADD 情况说明 nvarchar(500) NULL;
ALTER TABLE 附属设施工单表 ADD 是否打包 int NULL;
ALTER TABLE 附属设施工单表 ADD 预算工单编号 varchar(50) NULL;
CREATE TABLE 附属设施施工预算事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    设施类别 nvarchar(50),
    维护内容 nvarchar(200),
    上报时间 datetime,
    审计编号 varchar(50),
    -- the budget lists' (GetAttachmentListSql, QueryAttachmentListSql: 附属预算 events): the event and its project
    事件名称 nvarchar(50),
    事件编号 varchar(50),
    事件状态 nvarchar(20),
    工程名称 nvarchar(200),
    建设单位 nvarchar(200),
    上报人名称 nvarchar(50),
    更新时间 datetime,
    上报站点 nvarchar(50),
    处理站点 nvarchar(50),
    更新状态 nvarchar(50),
    坐标位置 varchar(100),
    是否删除 int
);
CREATE TABLE 附属设施施工预算工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    审计编号 varchar(50),
    -- the budget lists': its costs asked, first and final checked, who drew it up, when and for whom
    报审造价 float,
    初审值 float,
    终审值 float,
    编制人 nvarchar(50),
    编制日期 datetime,
    编制单位 nvarchar(200)
);
-- A pipe repair event in the event overview (GetEventOverviewWithPagingJN, GetEventOverviewStateNumJN, through 302's
-- EventMethod.GetEventOverviewSql[Main]): whether it is pinned on top.
ALTER TABLE 管道维修事件表 ADD 是否置顶 int NULL;
