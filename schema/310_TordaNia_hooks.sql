-- 310 TordaNia's flow hooks (PatrolInterface) that the other files leave out: the columns and tables their SQL names.
-- A gate operation's order made at 事件上报 (闸门操作流程) or 事件发起 (闸门操作其他) (AfterCreate, a MERGE) takes these of its event.
ALTER TABLE 闸门操作事件表 ADD 故障类别 nvarchar(50) NULL;
ALTER TABLE 闸门操作事件表 ADD 回复人员 nvarchar(50) NULL;
ALTER TABLE 闸门操作事件表 ADD 回复时间 datetime NULL;
ALTER TABLE 闸门操作事件表 ADD 接单人 nvarchar(50) NULL;
ALTER TABLE 闸门操作事件表 ADD 联系电话 nvarchar(50) NULL;
ALTER TABLE 闸门操作事件表 ADD 派工时间 datetime NULL;
ALTER TABLE 闸门操作事件表 ADD 情况说明 nvarchar(500) NULL;
ALTER TABLE 闸门操作事件表 ADD 信息来源 nvarchar(50) NULL;
ALTER TABLE 闸门操作事件表 ADD 处结时限 nvarchar(50) NULL;
ALTER TABLE 闸门操作事件表 ADD 反映地址 nvarchar(255) NULL;
ALTER TABLE 闸门操作事件表 ADD 负责人 nvarchar(50) NULL;
ALTER TABLE 闸门操作工单表 ADD 处结时限 nvarchar(50) NULL;
-- A gate operation passed at its check (AfterFinish 审核/审核工单): the order's GUID, and the record of each operation on the
-- GIS database (gdb, this database).
ALTER TABLE 闸门操作工单表 ADD GUID varchar(50) NULL;
CREATE TABLE MA118 (
    OID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    操作类别 nvarchar(50),
    故障类别 nvarchar(50),
    闸门状态 nvarchar(50),
    闸门类型 nvarchar(50),
    闸门转数 nvarchar(20),
    闸门编号 nvarchar(50),
    本次操作转数 nvarchar(20),
    闸门口径 nvarchar(20),
    操作原因 nvarchar(200),
    操作人员 nvarchar(50),
    操作时间 datetime,
    GUID varchar(50)
);
-- A partial network modification (管网改造流程): made at 提出改造申请 (AfterCreate) its order gets its design drawing and its
-- audit and project numbers; checked by the head (所长审核, AfterHandover) its event's department, address, time and name;
-- handed on (BeforeHandover) it needs its drawing at 竣工图审核, its acceptance forms (设施科/生技科验收填写) and a process
-- control record with its photos at 施工; its hand-over tree (AfterGetHandoverTree) keeps its builder's and facilities' people.
ALTER TABLE 局部管网改造工单表 ADD 设计图 nvarchar(1000) NULL;
ALTER TABLE 局部管网改造工单表 ADD 处理站点 nvarchar(100) NULL;
ALTER TABLE 局部管网改造工单表 ADD 日期 datetime NULL;
ALTER TABLE 局部管网改造工单表 ADD 是否有设施 nvarchar(10) NULL;
ALTER TABLE 局部管网改造工单表 ADD 管网部设施管理员 nvarchar(50) NULL;
ALTER TABLE 局部管网改造工单表 ADD 申请验收时间 datetime NULL;
ALTER TABLE 局部改造领料工单表 ADD 局改工单编号 varchar(50) NULL;
ALTER TABLE 局改过程控制记录表 ADD 现场图片 nvarchar(1000) NULL;
-- A construction budget made at 添加工程预算书 (工程预算流程, AfterCreate) takes its event's audit number and builder (their columns in 310_TordaNia_budget.sql).
-- The fixes of a repair order's data at its visa (BeforeSaveFlowNodeData: 管道维修流程 签证审核, 暗漏维修流程 签证): each field
-- of the visa's form whose value differs from the order's, by the order (the fields of the forms that the tests fill).
CREATE TABLE 管道维修工单数据修正表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    漏水原因 nvarchar(100),
    处理结果 nvarchar(200)
);
CREATE TABLE 暗漏维修工单数据修正表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 varchar(50),
    漏水原因 nvarchar(100),
    处理结果 nvarchar(200)
);
