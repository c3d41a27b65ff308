-- 163's pipeline projects (beside 158's CIV_GLGD_PIPELINEPRO_MAIN and 228's bid sections and cases): the fees paid out and
-- taken in (ProjectFeeManage), the material types, store and a project's material applications (MaterialManage).
CREATE TABLE CIV_GLGD_PIPELINEPRO_FEEPAYOUT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProjectID nvarchar(50) NULL,
    PayoutType nvarchar(50) NULL,
    Money nvarchar(50) NULL,
    IsOverSpend nvarchar(10) NULL,
    Reason nvarchar(500) NULL,
    ReceiveDepartment nvarchar(100) NULL,
    PayoutDate nvarchar(50) NULL,
    Operator nvarchar(50) NULL
);

CREATE TABLE CIV_GLGD_PIPELINEPRO_FEEINCOME (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProjectID nvarchar(50) NULL,
    IncomeType nvarchar(50) NULL,
    Money nvarchar(50) NULL,
    Remark nvarchar(500) NULL,
    PayoutDepartment nvarchar(100) NULL,
    IncomeDate nvarchar(50) NULL,
    Operator nvarchar(50) NULL
);

CREATE TABLE CIV_GLGD_PIPELINEPRO_MATERIAL_TYPE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    TypeID int NULL,
    TypeName nvarchar(100) NULL
);

CREATE TABLE CIV_GLGD_PIPELINEPRO_MATERIAL_LIB (
    ID int IDENTITY(1,1) PRIMARY KEY,
    TYPEID int NULL,
    MATERIALCODE nvarchar(50) NULL,
    MATERIALNAME nvarchar(100) NULL,
    SPEC nvarchar(100) NULL,
    UNIT nvarchar(20) NULL,
    COUNT nvarchar(50) NULL,
    PRICE nvarchar(50) NULL,
    MAKER nvarchar(100) NULL,
    MARK nvarchar(500) NULL,
    SUREPRICETIME nvarchar(50) NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GLGD_PIPELINEPRO_MATERIAL_AMOUNT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    MATERIALCODE nvarchar(50) NULL,
    TYPE nvarchar(100) NULL,
    TYPEID int NULL,
    MATERIALNAME nvarchar(100) NULL,
    SPEC nvarchar(100) NULL,
    UNIT nvarchar(20) NULL,
    COUNT nvarchar(50) NULL,
    PRICE nvarchar(50) NULL,
    MAKER nvarchar(100) NULL,
    MODIFYMAN nvarchar(50) NULL,
    MODIFYMANID int NULL,
    MODIFYTIME datetime NULL,
    SUREPRICETIME nvarchar(50) NULL,
    EXIST int NULL,
    审核人 nvarchar(50) NULL,
    审核人ID int NULL,
    审核时间 datetime NULL,
    是否打印 int NULL,
    打印时间 datetime NULL,
    Status int NULL,
    付款单位 nvarchar(100) NULL,
    使用单位 nvarchar(100) NULL,
    领料单位 nvarchar(100) NULL,
    标段名称 nvarchar(255) NULL,
    标段ID int NULL
);

CREATE TABLE CIV_GLGD_PIPELINEPRO_MATERIAL_AMOUNT_APPLY (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    MATERIALCODE nvarchar(50) NULL,
    TYPE nvarchar(100) NULL,
    TYPEID int NULL,
    MATERIALNAME nvarchar(100) NULL,
    SPEC nvarchar(100) NULL,
    UNIT nvarchar(20) NULL,
    COUNT nvarchar(50) NULL,
    PRICE nvarchar(50) NULL,
    MAKER nvarchar(100) NULL,
    MODIFYMAN nvarchar(50) NULL,
    MODIFYMANID int NULL,
    MODIFYTIME datetime NULL,
    SUREPRICETIME nvarchar(50) NULL,
    EXIST int NULL,
    审核人 nvarchar(50) NULL,
    审核人ID int NULL,
    审核时间 datetime NULL,
    是否打印 int NULL,
    打印时间 datetime NULL,
    Status int NULL,
    付款单位 nvarchar(100) NULL,
    使用单位 nvarchar(100) NULL,
    领料单位 nvarchar(100) NULL,
    标段名称 nvarchar(255) NULL,
    标段ID int NULL,
    计划名称 nvarchar(100) NULL,
    计划使用时间 datetime NULL,
    计划到货时间 datetime NULL,
    备注 nvarchar(500) NULL
);

-- The applications of a project's case (a finished case of 桂林管道审批申请 whose form, CASEFLOW.TABLENAME, is 材料款支付表,
-- 施工款支付表, 监理款支付表, 停水审批表 or 管道冲洗表), by its case number, with the columns its statistics read; a case of a
-- project's bid section is finished when its FinishFlag is 1 (schema/228_..._163.sql).

CREATE TABLE CIV_GLGD_PIPELINEPRO_APPLY_PAYMENT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    案件编号 nvarchar(50) NULL,
    类型 nvarchar(50) NULL,
    本期申请拨款 nvarchar(50) NULL,
    实付金额 nvarchar(50) NULL,
    申请日期 datetime NULL
);

CREATE TABLE CIV_GLGD_PIPELINEPRO_APPLY_STOP (
    ID int IDENTITY(1,1) PRIMARY KEY,
    案件编号 nvarchar(50) NULL,
    影响范围 nvarchar(255) NULL,
    水损单价 float NULL,
    水损总量 float NULL,
    水损总价 float NULL,
    申请停水结束日期 datetime NULL,
    操作人 nvarchar(50) NULL,
    操作时间 datetime NULL,
    备注 nvarchar(500) NULL
);

CREATE TABLE CIV_GLGD_PIPELINEPRO_APPLY_WASH (
    ID int IDENTITY(1,1) PRIMARY KEY,
    案件编号 nvarchar(50) NULL,
    影响范围 nvarchar(255) NULL,
    水损单价 float NULL,
    水损总量 float NULL,
    水损总价 float NULL,
    申请冲洗结束日期 datetime NULL,
    操作人 nvarchar(50) NULL,
    操作时间 datetime NULL,
    备注 nvarchar(500) NULL
);
