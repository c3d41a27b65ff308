-- 055 LORROVEX: the columns its statistics (StatisticOper: the settlements, water losses, meters taken, reviews) read
-- from the installation orders and events (029's and 055's tables), and the meters budgeted, taken and returned for an order
-- (户表_水表领用记录表, its columns in the order of the part's positional inserts: 类型 0 budget, 1 taken, -1 returned).

CREATE TABLE 户表_水表领用记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(200),
    水表名称 nvarchar(200),
    表径 nvarchar(200),
    单价 decimal(18, 2),
    厂家 nvarchar(200),
    个数 int,
    备注 nvarchar(200),
    总价 decimal(18, 2),
    操作人 nvarchar(200),
    操作时间 datetime,
    类型 int,
    是否删除 int
);
ALTER TABLE 户表报装工单表 ADD 受理号 nvarchar(200) NULL, 施工单位 nvarchar(200) NULL, 站点 nvarchar(200) NULL, 分中心 nvarchar(200) NULL, 建议性质 nvarchar(200) NULL, 工程名称 nvarchar(200) NULL, 工程地址 nvarchar(200) NULL, 损失水量 decimal(18, 2) NULL, 水损单价 decimal(18, 2) NULL, 水损总价 decimal(18, 2) NULL, 结算人 nvarchar(200) NULL, 用户结算金额 decimal(18, 2) NULL, 签订合同工程款 decimal(18, 2) NULL, 拟标协议付款金额 decimal(18, 2) NULL, 最终工程造价 decimal(18, 2) NULL, 实际工程材料款 decimal(18, 2) NULL, 水表维护汇总价格 decimal(18, 2) NULL, 管理费 decimal(18, 2) NULL, 施工进度款已付总金额 decimal(18, 2) NULL, 其他扣款 decimal(18, 2) NULL, 结算编号 nvarchar(200) NULL, 最终结算金额 decimal(18, 2) NULL, 盈亏情况 nvarchar(200) NULL, 结算时间 datetime NULL, 二次加压形式 nvarchar(200) NULL, 二供设备厂家 nvarchar(200) NULL, 计划结束时间 datetime NULL, 预计设计完成时间 datetime NULL, 合同工期 nvarchar(200) NULL, 是否按合同工期完成 nvarchar(200) NULL, 调整后的合同工期 nvarchar(200) NULL, 合同工期相关资料上传 nvarchar(200) NULL, 备注详情 nvarchar(200) NULL, 是否需要挂表验证 nvarchar(200) NULL, 允许挂表 nvarchar(200) NULL, 当前挂接人 nvarchar(200) NULL, 水表预算汇总价格 decimal(18, 2) NULL;
ALTER TABLE 户表报装事件表 ADD 受理时间 datetime NULL, 联系人 nvarchar(200) NULL, 联系电话 nvarchar(200) NULL;

-- An order's customers and their meters (the design's user list, hooked up on site: 是否挂接, 挂接人, 条形码, 钢印号, 水表度数;
-- their partial acceptance 局验工单编号, the 3H interface's customer number 客户号, the fees of a customer), as 055 and 218 read and write them.
CREATE TABLE 户表_用户信息整合表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    PROJECTID nvarchar(50),
    开账分类 nvarchar(50),
    客户号 nvarchar(50),
    客户名称 nvarchar(200),
    客户地址 nvarchar(500),
    手机号码 nvarchar(50),
    分中心 nvarchar(50),
    站点 nvarchar(50),
    表务类型 nvarchar(50),
    METEREDITTYPE nvarchar(50),
    水表类型 nvarchar(100),
    表径 nvarchar(50),
    简号 nvarchar(50),
    水表集号 nvarchar(50),
    册本号 nvarchar(50),
    GISX nvarchar(50),
    GISY nvarchar(50),
    GIS工单编号 nvarchar(50),
    条形码 nvarchar(100),
    原表条形码 nvarchar(100),
    钢印号 nvarchar(100),
    原表钢印号 nvarchar(100),
    水表度数 nvarchar(50),
    原表底数 nvarchar(50),
    是否挂接 nvarchar(10),
    挂接时间 datetime,
    挂接人 nvarchar(50),
    是否立即供水 nvarchar(10),
    是否签字 nvarchar(500),
    是否验收 nvarchar(10),
    是否发起局部验收 nvarchar(10),
    局验工单编号 nvarchar(50),
    楼层 int,
    标准工程款 decimal(18, 2),
    增加其他费用 decimal(18, 2),
    勘察设计费 decimal(18, 2),
    批减 decimal(18, 2),
    合计 decimal(18, 2),
    总金额 decimal(18, 2),
    备注 nvarchar(500),
    IsEnsure int,
    IsConfirm int,
    EXIST int,
    是否删除 int
);

-- The partial acceptances of an order (主工单编号) that its customers' 局验工单编号 name.
CREATE TABLE 户表局部验收事件工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    工单编号 nvarchar(50),
    主工单编号 nvarchar(50),
    事件状态 nvarchar(50)
);

-- Whether an order's meters may be fitted (IsAdbleLinkWaterMeter): its check before fitting and the secondary pressurisation it needs.
ALTER TABLE 户表报装工单表 ADD 是否需要二次加压 nvarchar(10) NULL;

-- The order's contract sum its payments are shown with (GetPayRecordInfoList; the payments' columns are in schema/152).
ALTER TABLE 户表报装工单表 ADD 合同工程款 decimal(18, 2) NULL;

-- The case boxes (GetProjectQueryviewBoxWithPaging, GetCaseOverviewBoxWithPaging's 分中心, StardEventDoingBox_GL's 预算工程款 over 30000):
-- an order's contact and designer, and the simple flow's orders (户表简易流程, 工程单号 JYLC), the columns the code reads of both.
ALTER TABLE 户表报装工单表 ADD 联系人 nvarchar(200) NULL, 联系电话 nvarchar(200) NULL, 设计人姓名 nvarchar(200) NULL, 预算工程款 decimal(18, 2) NULL;
CREATE TABLE 户表简易流程工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(200),
    申请号 nvarchar(200),
    受理号 nvarchar(200),
    建议性质 nvarchar(200),
    工程名称 nvarchar(200),
    工程地址 nvarchar(200),
    联系人 nvarchar(200),
    联系电话 nvarchar(200),
    设计人姓名 nvarchar(200),
    分中心 nvarchar(200),
    站点 nvarchar(200),
    施工单位 nvarchar(200),
    是否删除 int
);

-- The budget and contract columns of an order that its acceptance-budget (GCYSStatistic), signing (GCQFYHStatistic)
-- and payment-detail (GetPaymentDetailInfoList) statistics read (its simple-flow orders, contact and designer are above).
ALTER TABLE 户表报装工单表 ADD 预算人姓名 nvarchar(50) NULL, 预算时间 datetime NULL, 合同款批减 decimal(18, 2) NULL, 客户签订合同日期 datetime NULL, 红线外预算 decimal(18, 2) NULL, 设计费 decimal(18, 2) NULL, 监理费 decimal(18, 2) NULL;

-- The materials system's tables (connection materialdb) that an application's material budget (the quotation's lines) and
-- its materials issued and returned (the stock records' lines, by business type 领料/退料) are read from; 申请号 of a project
-- is the OMS application's number.
CREATE TABLE AA_Inventory (id int PRIMARY KEY, name nvarchar(200), specification nvarchar(200));
CREATE TABLE AA_Unit (id int PRIMARY KEY, name nvarchar(50));
CREATE TABLE AA_Project (id int PRIMARY KEY, Code nvarchar(100), Name nvarchar(200), 申请号 nvarchar(100));
CREATE TABLE AA_Department (id int PRIMARY KEY, name nvarchar(200));
CREATE TABLE AA_BusiType (id int PRIMARY KEY, name nvarchar(100));
CREATE TABLE SA_SaleQuotation (id int PRIMARY KEY, iddepartment int);
CREATE TABLE SA_SaleQuotation_b (id int IDENTITY(1,1) PRIMARY KEY, idSaleQuotationDTO int, idinventory int, idunit int, idproject int, quantity decimal(18, 4), origDiscountPrice decimal(18, 4));
CREATE TABLE ST_RDRecord (id int PRIMARY KEY, idbusitype int);
CREATE TABLE ST_RDRecord_b (id int IDENTITY(1,1) PRIMARY KEY, idRDRecordDTO int, idinventory int, idunit int, idproject int, quantity decimal(18, 4), price decimal(18, 4), amount decimal(18, 4));

-- The event columns the installation orders' deposit box (CaseManage/GetCaseDepositBoxWithPagingForGL) lists, as the case manager's event tables hold them.
IF NOT EXISTS (SELECT 1 FROM syscolumns WHERE id = OBJECT_ID('户表报装事件表') AND name = '事件名称') ALTER TABLE 户表报装事件表 ADD 事件名称 nvarchar(100) NULL;
IF NOT EXISTS (SELECT 1 FROM syscolumns WHERE id = OBJECT_ID('户表报装事件表') AND name = '事件状态') ALTER TABLE 户表报装事件表 ADD 事件状态 nvarchar(50) NULL;
IF NOT EXISTS (SELECT 1 FROM syscolumns WHERE id = OBJECT_ID('户表报装事件表') AND name = '上报人名称') ALTER TABLE 户表报装事件表 ADD 上报人名称 nvarchar(50) NULL;
IF NOT EXISTS (SELECT 1 FROM syscolumns WHERE id = OBJECT_ID('户表报装事件表') AND name = '上报人部门') ALTER TABLE 户表报装事件表 ADD 上报人部门 nvarchar(100) NULL;
IF NOT EXISTS (SELECT 1 FROM syscolumns WHERE id = OBJECT_ID('户表报装事件表') AND name = '更新时间') ALTER TABLE 户表报装事件表 ADD 更新时间 datetime NULL;
IF NOT EXISTS (SELECT 1 FROM syscolumns WHERE id = OBJECT_ID('户表报装事件表') AND name = '上报站点') ALTER TABLE 户表报装事件表 ADD 上报站点 nvarchar(100) NULL;
IF NOT EXISTS (SELECT 1 FROM syscolumns WHERE id = OBJECT_ID('户表报装事件表') AND name = '处理站点') ALTER TABLE 户表报装事件表 ADD 处理站点 nvarchar(100) NULL;
IF NOT EXISTS (SELECT 1 FROM syscolumns WHERE id = OBJECT_ID('户表报装事件表') AND name = '更新状态') ALTER TABLE 户表报装事件表 ADD 更新状态 int NULL;
IF NOT EXISTS (SELECT 1 FROM syscolumns WHERE id = OBJECT_ID('户表报装事件表') AND name = '坐标位置') ALTER TABLE 户表报装事件表 ADD 坐标位置 nvarchar(200) NULL;
IF NOT EXISTS (SELECT 1 FROM syscolumns WHERE id = OBJECT_ID('户表报装事件表') AND name = '工程名称') ALTER TABLE 户表报装事件表 ADD 工程名称 nvarchar(200) NULL;

-- The order's survey and drawing columns a partial acceptance (ReportPartialAcceptInfo) copies into its event.
ALTER TABLE 户表报装工单表 ADD 勘察资料填写人员 nvarchar(50) NULL, 工程区域 nvarchar(200) NULL, 定稿设计图 nvarchar(500) NULL, 设计图纸 nvarchar(500) NULL;

-- ReportPartialAcceptInfo's case (户表局部验收): the installation order's fields it fills into the partial acceptance, and
-- the event columns every flow's box reads from each configured event table.
ALTER TABLE 户表局部验收事件工单表 ADD 主事件编号 nvarchar(50), 申请号 nvarchar(200), 受理号 nvarchar(200), 联系人 nvarchar(200), 联系电话 nvarchar(200), 建议性质 nvarchar(200),
    工程区域 nvarchar(200), 工程名称 nvarchar(200), 工程地址 nvarchar(200), 分中心 nvarchar(200), 设计图纸 nvarchar(500),
    事件名称 nvarchar(100), 上报人名称 nvarchar(50), 上报人部门 nvarchar(100), 上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(100), 处理站点 nvarchar(100),
    更新状态 int, 坐标位置 nvarchar(200), 是否删除 int;

-- The 3H billing system's users that FixSyncUser3H compares with an order's customers (its customer number and user id, the
-- columns it reads): one no longer among the order's is removed from the billing system.
CREATE TABLE 三高用户信息临时表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    客户号 nvarchar(50),
    USERID nvarchar(50)
);
-- A customer's identity and bank account, which the user sync sends to the 3H billing system (DesignChangeOper.CreateModifyUsers).
ALTER TABLE 户表_用户信息整合表 ADD 身份证号 nvarchar(50) NULL, 开户银行 nvarchar(200) NULL, 银行户名 nvarchar(200) NULL, 银行账号 nvarchar(100) NULL;
-- The order's sub-centre and station the user sync sends with each customer.
IF NOT EXISTS (SELECT 1 FROM syscolumns WHERE id = OBJECT_ID('户表报装事件表') AND name = '站点') ALTER TABLE 户表报装事件表 ADD 站点 nvarchar(100) NULL;

-- The 3H interface's marks on an order: its design confirmed (ConfirmDesignOper's IsConfirm) and its meters' installation confirmed
-- (WaterMeterOper's 是否装表确认).
ALTER TABLE 户表报装工单表 ADD IsConfirm int NULL, 是否装表确认 int NULL;

-- The pipe network measurement applications: the columns GetPipeMeasureApplyInfo reads and PatrolInterface's update writes.
CREATE TABLE 户表_管网测量申请表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    编号 nvarchar(50), 申请号 nvarchar(200), 受理号 nvarchar(200), 提出单位 nvarchar(200), 提出人 nvarchar(50), 录入时间 datetime,
    接受部门 nvarchar(200), 接收人 nvarchar(50), 接收时间 datetime, 工程名称 nvarchar(200), 工程地址 nvarchar(200), 工程区域 nvarchar(200),
    设计图 nvarchar(500), 技术员 nvarchar(50), 技术员电话 nvarchar(50), 施工现场负责人 nvarchar(50), 施工现场负责人电话 nvarchar(50),
    施工单位 nvarchar(200), 阀门品牌 nvarchar(100)
);
