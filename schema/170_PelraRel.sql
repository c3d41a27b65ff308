-- 170 PelraRel: the meter installation projects (户表报装流程, its partial audit and rework flows), the pipeline
-- projects (招标 and 自建), the hotline repair flows' records and the patrol maintenance records that its
-- project lists, case boxes, statistics and flow hooks (PatrolInterface) read and write. Event tables carry the
-- case manager's event columns (事件编号 ... 更新状态); the others what the jobs name.

-- The meter installation applications (户表报装流程's events).
CREATE TABLE [户表报装申请] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [受理编号] NVARCHAR(50) NULL,
    [业务性质] NVARCHAR(50) NULL,
    [申报业务类型] NVARCHAR(50) NULL,
    [申报人姓名] NVARCHAR(50) NULL,
    [申报人电话号码] NVARCHAR(50) NULL,
    [联系人姓名] NVARCHAR(50) NULL,
    [联系人电话号码] NVARCHAR(50) NULL,
    [工程名称] NVARCHAR(200) NULL,
    [工程地址] NVARCHAR(200) NULL,
    [工程区域] NVARCHAR(50) NULL,
    [工程编号] NVARCHAR(50) NULL,
    [办件编号] NVARCHAR(50) NULL,
    [工改标识] NVARCHAR(50) NULL,
    [申请来源] NVARCHAR(50) NULL,
    [报装备注] NVARCHAR(500) NULL,
    [附件] NVARCHAR(2000) NULL,
    [房屋及身份证件] NVARCHAR(2000) NULL,
    [施工队] NVARCHAR(50) NULL,
    [勘察设计费] FLOAT NULL,
    [工程预算造价] FLOAT NULL,
    [工程造价] FLOAT NULL,
    [预算总价] FLOAT NULL,
    [用水押金] FLOAT NULL,
    [消防预付款] FLOAT NULL,
    [设计图] NVARCHAR(500) NULL,
    [设计图编号] NVARCHAR(50) NULL,
    [竣工图] NVARCHAR(500) NULL,
    [竣工图编号] NVARCHAR(50) NULL,
    [短信发送时间] DATETIME NULL,
    [用户评价] NVARCHAR(50) NULL,
    [用户评价时间] DATETIME NULL,
    [评价内容] NVARCHAR(200) NULL,
    [施工人员] NVARCHAR(50) NULL,
    [施工负责人] NVARCHAR(50) NULL,
    [现场图片] NVARCHAR(2000) NULL,
    [现场录音] NVARCHAR(2000) NULL,
    [工程用水科监理人] NVARCHAR(50) NULL
);

-- The users and meters of an installation project (one row a meter).
CREATE TABLE [户表报装用户水表表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(50) NULL,
    [工程编号] NVARCHAR(50) NULL,
    [CID] NVARCHAR(50) NULL,
    [是否删除] INT NULL,
    [档案编号] NVARCHAR(50) NULL,
    [用户名称] NVARCHAR(100) NULL,
    [用户身份证号] NVARCHAR(50) NULL,
    [用户固定电话] NVARCHAR(50) NULL,
    [用户移动电话] NVARCHAR(50) NULL,
    [用户地址] NVARCHAR(200) NULL,
    [用水性质] NVARCHAR(50) NULL,
    [安装水表口径] NVARCHAR(50) NULL,
    [安装水表数] INT NULL,
    [抄表类型] NVARCHAR(50) NULL,
    [水表类型] NVARCHAR(50) NULL,
    [水表产地] NVARCHAR(50) NULL,
    [表身号] NVARCHAR(50) NULL,
    [新水表行度] NVARCHAR(50) NULL,
    [申请用水量] NVARCHAR(50) NULL,
    [供用水合同号] NVARCHAR(50) NULL,
    [供用水合同签字日期] DATETIME NULL,
    [开户行编号] NVARCHAR(50) NULL,
    [银行账号] NVARCHAR(50) NULL,
    [银行开户名] NVARCHAR(100) NULL,
    [是否立即供水] NVARCHAR(20) NULL,
    [线路编号] NVARCHAR(50) NULL,
    [抄表册号] NVARCHAR(50) NULL,
    [分区] NVARCHAR(50) NULL,
    [受理编号] NVARCHAR(50) NULL,
    [横坐标] NVARCHAR(50) NULL,
    [纵坐标] NVARCHAR(50) NULL,
    [水表坐标] NVARCHAR(100) NULL,
    [备注] NVARCHAR(500) NULL,
    [领表时间] DATETIME NULL,
    [装表日期] DATETIME NULL,
    [装表状态] NVARCHAR(20) NULL,
    [装表负责人] NVARCHAR(50) NULL,
    [户表审核负责人] NVARCHAR(50) NULL,
    [审核状态] NVARCHAR(20) NULL,
    [用户确认] NVARCHAR(20) NULL,
    [装表通知提交时间] DATETIME NULL,
    [装表提交时间] DATETIME NULL,
    [装表审核提交时间] DATETIME NULL,
    [部分审核发起状态] NVARCHAR(20) NULL,
    [部分审核工单编号] NVARCHAR(50) NULL,
    [施工返工工单编号] NVARCHAR(50) NULL,
    [施工返工状态] NVARCHAR(20) NULL,
    [施工队] NVARCHAR(200) NULL,
    [表位合理性] NVARCHAR(200) NULL,
    [表身号一致性] NVARCHAR(200) NULL,
    [表径相符性] NVARCHAR(200) NULL,
    [实际用水性质] NVARCHAR(200) NULL,
    [重复装表审核] NVARCHAR(200) NULL,
    [表后管错乱] NVARCHAR(200) NULL,
    [抄表审核意见] NVARCHAR(200) NULL
);
-- An installation project's construction record: its team, start and completion drawing.
CREATE TABLE [户表报装工程信息表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [施工队] NVARCHAR(200) NULL,
    [实际开工时间] DATETIME NULL,
    [竣工图负责人] NVARCHAR(200) NULL,
    [竣工图] NVARCHAR(200) NULL,
    [竣工图编号] NVARCHAR(200) NULL
);

-- Its survey and design.
CREATE TABLE [户表报装勘察设计表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [勘察时间] DATETIME NULL,
    [设计时间] DATETIME NULL,
    [设计人] NVARCHAR(200) NULL,
    [设计图] NVARCHAR(200) NULL,
    [设计图编号] NVARCHAR(200) NULL,
    [建设工程名称] NVARCHAR(200) NULL,
    [建设单位] NVARCHAR(200) NULL,
    [工程区域] NVARCHAR(200) NULL,
    [校对时间] DATETIME NULL,
    [审核时间] DATETIME NULL
);

-- Its budget.
CREATE TABLE [户表报装预算表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [工程预算造价] FLOAT NULL,
    [用水押金] FLOAT NULL,
    [消防预付款] FLOAT NULL
);

-- Its data entry.
CREATE TABLE [户表报装资料录入] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [工程名称] NVARCHAR(200) NULL,
    [工程地址] NVARCHAR(200) NULL,
    [工程区域] NVARCHAR(200) NULL,
    [用水押金] FLOAT NULL,
    [消防预付款] FLOAT NULL,
    [房屋及身份证件] NVARCHAR(2000) NULL,
    [其他资料] NVARCHAR(2000) NULL
);

-- Its meter installation's opinions (171's form times).
CREATE TABLE [户表报装装表意见表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(50) NULL,
    [水表安装汇报时间] DATETIME NULL,
    [装表审核时间] DATETIME NULL,
    [装表营业审核时间] DATETIME NULL
);

-- Its settlement.
CREATE TABLE [户表报装结算表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [收费时间] DATETIME NULL,
    [工程造价] FLOAT NULL
);

-- Its contract.
CREATE TABLE [户表报装合同] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [工程名称] NVARCHAR(200) NULL,
    [合同签订时间] DATETIME NULL,
    [合同制定时间] DATETIME NULL
);

-- Its preliminary formalities.
CREATE TABLE [户表报装前期手续] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [交费依据] NVARCHAR(200) NULL
);

-- Its acceptance (竣工图: the completion drawing).
CREATE TABLE [户表报装验收表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [验收时间] DATETIME NULL,
    [验收状态] NVARCHAR(200) NULL,
    [竣工图] NVARCHAR(200) NULL,
    [竣工图编号] NVARCHAR(200) NULL,
    [竣工图审核] NVARCHAR(200) NULL,
    [点线表上传时间] DATETIME NULL,
    [竣工图挂接时间] DATETIME NULL
);

-- Its completion drawings.
CREATE TABLE [户表报装竣工图信息表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [受理编号] NVARCHAR(200) NULL,
    [工程名称] NVARCHAR(200) NULL,
    [工程地址] NVARCHAR(200) NULL,
    [上报人] NVARCHAR(200) NULL,
    [上报日期] DATETIME NULL,
    [竣工图] NVARCHAR(200) NULL,
    [竣工图编号] NVARCHAR(200) NULL
);

-- The pipes of its design drawing (maintained by AddDesignPaperMaintain and the import).
CREATE TABLE [户表报装设计图信息表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [管材] NVARCHAR(200) NULL,
    [管径] NVARCHAR(200) NULL,
    [管长] FLOAT NULL,
    [设计图号] NVARCHAR(200) NULL
);

-- Its construction reports.
CREATE TABLE [户表报装施工过程表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [上报人名称] NVARCHAR(200) NULL,
    [上报时间] DATETIME NULL,
    [施工进度百分比] NVARCHAR(200) NULL,
    [施工状态] NVARCHAR(200) NULL,
    [上报图片] NVARCHAR(2000) NULL,
    [上报坐标] NVARCHAR(200) NULL
);

-- Its supervision reports.
CREATE TABLE [户表报装施工监管表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [上报人名称] NVARCHAR(200) NULL,
    [上报时间] DATETIME NULL,
    [监管类型] NVARCHAR(200) NULL,
    [上报图片] NVARCHAR(2000) NULL,
    [上报坐标] NVARCHAR(200) NULL
);

-- Its progress reports.
CREATE TABLE [户表报装施工进度表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [上报人名称] NVARCHAR(200) NULL,
    [上报时间] DATETIME NULL,
    [施工进度百分比] NVARCHAR(200) NULL
);

-- The GIS update orders of a project (工程编号: the project's work order).
CREATE TABLE [GIS更新工单表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [工程编号] NVARCHAR(200) NULL,
    [设计图] NVARCHAR(200) NULL,
    [设计图编号] NVARCHAR(200) NULL,
    [竣工图] NVARCHAR(200) NULL,
    [竣工图编号] NVARCHAR(200) NULL,
    [竣工图审核] NVARCHAR(200) NULL
);

-- Rework events of an installation project (户表工程编号: its work order).
CREATE TABLE [返工事件] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [户表工程编号] NVARCHAR(200) NULL,
    [发起返工原因] NVARCHAR(500) NULL,
    [发起返工时间] DATETIME NULL,
    [发起返工人姓名] NVARCHAR(200) NULL,
    [原施工人姓名] NVARCHAR(200) NULL,
    [工程地址] NVARCHAR(200) NULL,
    [联系人姓名] NVARCHAR(200) NULL,
    [联系人电话号码] NVARCHAR(200) NULL
);

-- Partial installation audits (户表工单编号: the project's work order).
CREATE TABLE [部分装表审核事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [户表工单编号] NVARCHAR(200) NULL,
    [报装备注] NVARCHAR(500) NULL,
    [工程名称] NVARCHAR(200) NULL,
    [工程地址] NVARCHAR(200) NULL,
    [工程区域] NVARCHAR(200) NULL,
    [申报人电话号码] NVARCHAR(200) NULL,
    [报装申请人姓名] NVARCHAR(200) NULL,
    [申报业务类型] NVARCHAR(200) NULL,
    [用户名称] NVARCHAR(200) NULL,
    [施工人员] NVARCHAR(200) NULL,
    [施工队] NVARCHAR(200) NULL,
    [施工负责人] NVARCHAR(200) NULL
);

-- Account confusion events.
CREATE TABLE [立户信息错乱事件] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [错乱用户档案编号] NVARCHAR(200) NULL,
    [立户信息错乱] NVARCHAR(200) NULL
);

-- The tendered pipeline projects (管道工程招标流程's events).
CREATE TABLE [管道招标立项事件] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [工程名称] NVARCHAR(200) NULL,
    [工程地址] NVARCHAR(200) NULL,
    [工程来源] NVARCHAR(200) NULL,
    [工程性质] NVARCHAR(200) NULL,
    [立项日期] DATETIME NULL,
    [竣工图] NVARCHAR(200) NULL,
    [竣工图编号] NVARCHAR(200) NULL,
    [工程区域] NVARCHAR(200) NULL
);

-- The self-built pipeline projects (管道工程自建流程's events).
CREATE TABLE [管道自建立项事件] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [工程名称] NVARCHAR(200) NULL,
    [工程地址] NVARCHAR(200) NULL,
    [工程来源] NVARCHAR(200) NULL,
    [工程性质] NVARCHAR(200) NULL,
    [立项日期] DATETIME NULL,
    [竣工图] NVARCHAR(200) NULL,
    [竣工图编号] NVARCHAR(200) NULL,
    [工程区域] NVARCHAR(200) NULL
);

-- A tendered project's deposits.
CREATE TABLE [管道招标施工前准备] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [施工质量保证金] FLOAT NULL,
    [施工质量保证金到期日期] DATETIME NULL,
    [施工质量保证金退回确认] NVARCHAR(200) NULL,
    [道路修复质量保证金] FLOAT NULL,
    [道路修复质量保证金到期日期] DATETIME NULL,
    [道路修复质量保证金退回确认] NVARCHAR(200) NULL,
    [农民工保证金金额] FLOAT NULL,
    [农民工保证金退回确认] NVARCHAR(200) NULL
);

-- A self-built project's deposits.
CREATE TABLE [管道自建施工前准备] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [施工质量保证金] FLOAT NULL,
    [施工质量保证金到期日期] DATETIME NULL,
    [施工质量保证金退回确认] NVARCHAR(200) NULL,
    [道路修复质量保证金] FLOAT NULL,
    [道路修复质量保证金到期日期] DATETIME NULL,
    [道路修复质量保证金退回确认] NVARCHAR(200) NULL,
    [农民工保证金金额] FLOAT NULL,
    [农民工保证金退回确认] NVARCHAR(200) NULL
);

-- A tendered project's construction.
CREATE TABLE [管道招标施工] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [竣工图负责人] NVARCHAR(200) NULL
);

-- A self-built project's construction.
CREATE TABLE [管道自建施工] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [竣工图负责人] NVARCHAR(200) NULL
);

-- A tendered project's acceptance.
CREATE TABLE [管道招标竣工验收] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [竣工图] NVARCHAR(200) NULL,
    [竣工图编号] NVARCHAR(200) NULL
);

-- A self-built project's acceptance.
CREATE TABLE [管道自建竣工验收] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [竣工图] NVARCHAR(200) NULL,
    [竣工图编号] NVARCHAR(200) NULL
);

-- A tendered project's settlement.
CREATE TABLE [管道招标结算] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [质保金] FLOAT NULL,
    [质保金到期日期] DATETIME NULL,
    [保质金到期确认] NVARCHAR(200) NULL
);

-- A self-built project's settlement.
CREATE TABLE [管道自建结算] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [质保金] FLOAT NULL,
    [质保金到期日期] DATETIME NULL,
    [保质金到期确认] NVARCHAR(200) NULL
);

-- The payments of a pipeline project.
CREATE TABLE [管道工程支出管理信息表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [支出类别] NVARCHAR(200) NULL,
    [拨款金额] FLOAT NULL,
    [收款单位] NVARCHAR(200) NULL,
    [收款单位负责人] NVARCHAR(200) NULL,
    [负责人电话] NVARCHAR(200) NULL,
    [拨款备注] NVARCHAR(200) NULL,
    [拨款申请表] NVARCHAR(200) NULL
);

-- A pipeline project's construction reports.
CREATE TABLE [管道工程施工过程表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [上报人名称] NVARCHAR(200) NULL,
    [上报时间] DATETIME NULL,
    [施工进度百分比] NVARCHAR(200) NULL,
    [施工状态] NVARCHAR(200) NULL,
    [上报图片] NVARCHAR(2000) NULL,
    [上报坐标] NVARCHAR(200) NULL
);

-- A pipeline project's supervision reports.
CREATE TABLE [管道工程施工监管表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [上报人名称] NVARCHAR(200) NULL,
    [上报时间] DATETIME NULL,
    [监管类型] NVARCHAR(200) NULL,
    [上报图片] NVARCHAR(2000) NULL,
    [上报坐标] NVARCHAR(200) NULL
);

-- The former system's users.
CREATE TABLE [olduser] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [s01_bzbh] NVARCHAR(200) NULL,
    [s01_yhmc] NVARCHAR(200) NULL,
    [s01_dz] NVARCHAR(200) NULL,
    [s01_lxdh] NVARCHAR(200) NULL,
    [s01_sbkj] NVARCHAR(200) NULL,
    [s02_azd] NVARCHAR(200) NULL,
    [s06_yhbh] NVARCHAR(200) NULL,
    [s07_bsh] NVARCHAR(200) NULL,
    [s07_zbrq] NVARCHAR(200) NULL
);

-- The cases a user follows, as 062's case manager defines them.
CREATE TABLE [工单用户关注表] (
    [ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [用户ID] int NULL,
    [流程名称] varchar(200) NULL,
    [工单编号] varchar(200) NULL
);

-- The installation flow's time limits by business type (ywType), nature (ywXz) and node.
CREATE TABLE [户表报装流程_时限配置表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [groupName] NVARCHAR(200) NULL,
    [ywType] NVARCHAR(200) NULL,
    [ywXz] NVARCHAR(200) NULL,
    [nodeName] NVARCHAR(200) NULL,
    [time] INT NULL,
    [sortId] INT NULL,
    [unit] NVARCHAR(200) NULL
);

-- Holidays (the time limits counted in working days skip them), as 062's case manager defines them.
CREATE TABLE [节假日申请表] (
    [ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [节假名称] varchar(100) NULL,
    [节假日期] date NULL
);

-- The sequences of the file numbers (FilesNOCreate).
CREATE TABLE [表数据序列标识表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [表名] NVARCHAR(200) NULL,
    [序列号] INT NULL,
    [档案编号] NVARCHAR(200) NULL
);

-- The user bindings made in the GIS.
CREATE TABLE [BindUserLog] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [操作人名称] NVARCHAR(200) NULL,
    [操作时间] DATETIME NULL,
    [挂接用户号] NVARCHAR(200) NULL
);
-- The repair events, which the hotline's cases become (热线工单编号: the hotline's number, 受理编号: its acceptance).
CREATE TABLE [爆管事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [事件来源] NVARCHAR(200) NULL,
    [事件类型] NVARCHAR(200) NULL,
    [事件内容] NVARCHAR(200) NULL,
    [事件描述] NVARCHAR(200) NULL,
    [事发地址] NVARCHAR(200) NULL,
    [用户名称] NVARCHAR(200) NULL,
    [用户电话] NVARCHAR(200) NULL,
    [热线工单编号] NVARCHAR(200) NULL,
    [受理编号] NVARCHAR(200) NULL
);

CREATE TABLE [原水爆管事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [事件来源] NVARCHAR(200) NULL,
    [事件类型] NVARCHAR(200) NULL,
    [事件内容] NVARCHAR(200) NULL,
    [事件描述] NVARCHAR(200) NULL,
    [事发地址] NVARCHAR(200) NULL,
    [用户名称] NVARCHAR(200) NULL,
    [用户电话] NVARCHAR(200) NULL,
    [热线工单编号] NVARCHAR(200) NULL,
    [受理编号] NVARCHAR(200) NULL
);

CREATE TABLE [消防栓问题事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [事件来源] NVARCHAR(200) NULL,
    [事件类型] NVARCHAR(200) NULL,
    [事件内容] NVARCHAR(200) NULL,
    [事件描述] NVARCHAR(200) NULL,
    [事发地址] NVARCHAR(200) NULL,
    [用户名称] NVARCHAR(200) NULL,
    [用户电话] NVARCHAR(200) NULL,
    [热线工单编号] NVARCHAR(200) NULL,
    [受理编号] NVARCHAR(200) NULL
);

CREATE TABLE [阀门井问题事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [事件来源] NVARCHAR(200) NULL,
    [事件类型] NVARCHAR(200) NULL,
    [事件内容] NVARCHAR(200) NULL,
    [事件描述] NVARCHAR(200) NULL,
    [事发地址] NVARCHAR(200) NULL,
    [用户名称] NVARCHAR(200) NULL,
    [用户电话] NVARCHAR(200) NULL,
    [热线工单编号] NVARCHAR(200) NULL,
    [受理编号] NVARCHAR(200) NULL
);

CREATE TABLE [阀门问题事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [事件来源] NVARCHAR(200) NULL,
    [事件类型] NVARCHAR(200) NULL,
    [事件内容] NVARCHAR(200) NULL,
    [事件描述] NVARCHAR(200) NULL,
    [事发地址] NVARCHAR(200) NULL,
    [用户名称] NVARCHAR(200) NULL,
    [用户电话] NVARCHAR(200) NULL,
    [热线工单编号] NVARCHAR(200) NULL,
    [受理编号] NVARCHAR(200) NULL
);

CREATE TABLE [管道漏水问题事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [事件来源] NVARCHAR(200) NULL,
    [事件类型] NVARCHAR(200) NULL,
    [事件内容] NVARCHAR(200) NULL,
    [事件描述] NVARCHAR(200) NULL,
    [事发地址] NVARCHAR(200) NULL,
    [用户名称] NVARCHAR(200) NULL,
    [用户电话] NVARCHAR(200) NULL,
    [热线工单编号] NVARCHAR(200) NULL,
    [受理编号] NVARCHAR(200) NULL
);

CREATE TABLE [水质问题事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [事件来源] NVARCHAR(200) NULL,
    [事件类型] NVARCHAR(200) NULL,
    [事件内容] NVARCHAR(200) NULL,
    [事件描述] NVARCHAR(200) NULL,
    [事发地址] NVARCHAR(200) NULL,
    [用户名称] NVARCHAR(200) NULL,
    [用户电话] NVARCHAR(200) NULL,
    [热线工单编号] NVARCHAR(200) NULL,
    [受理编号] NVARCHAR(200) NULL
);

CREATE TABLE [水压问题事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [事件来源] NVARCHAR(200) NULL,
    [事件类型] NVARCHAR(200) NULL,
    [事件内容] NVARCHAR(200) NULL,
    [事件描述] NVARCHAR(200) NULL,
    [事发地址] NVARCHAR(200) NULL,
    [用户名称] NVARCHAR(200) NULL,
    [用户电话] NVARCHAR(200) NULL,
    [热线工单编号] NVARCHAR(200) NULL,
    [受理编号] NVARCHAR(200) NULL
);

CREATE TABLE [违章用水事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [事件来源] NVARCHAR(200) NULL,
    [事件类型] NVARCHAR(200) NULL,
    [事件内容] NVARCHAR(200) NULL,
    [事件描述] NVARCHAR(200) NULL,
    [事发地址] NVARCHAR(200) NULL,
    [用户名称] NVARCHAR(200) NULL,
    [用户电话] NVARCHAR(200) NULL,
    [热线工单编号] NVARCHAR(200) NULL,
    [受理编号] NVARCHAR(200) NULL
);

CREATE TABLE [巡检维修水厂事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [事件来源] NVARCHAR(200) NULL,
    [事件类型] NVARCHAR(200) NULL,
    [事件内容] NVARCHAR(200) NULL,
    [事件描述] NVARCHAR(200) NULL,
    [事发地址] NVARCHAR(200) NULL,
    [用户名称] NVARCHAR(200) NULL,
    [用户电话] NVARCHAR(200) NULL,
    [热线工单编号] NVARCHAR(200) NULL,
    [受理编号] NVARCHAR(200) NULL
);

CREATE TABLE [关阀事件表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [事件来源] NVARCHAR(200) NULL,
    [事件类型] NVARCHAR(200) NULL,
    [事件内容] NVARCHAR(200) NULL,
    [事件描述] NVARCHAR(200) NULL,
    [事发地址] NVARCHAR(200) NULL,
    [用户名称] NVARCHAR(200) NULL,
    [用户电话] NVARCHAR(200) NULL,
    [热线工单编号] NVARCHAR(200) NULL,
    [受理编号] NVARCHAR(200) NULL
);

-- Location events (管线定位, 漏点定位) and who located.
CREATE TABLE [定位事件] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [事件编号] NVARCHAR(50) NULL,
    [事件名称] NVARCHAR(50) NULL,
    [事件状态] NVARCHAR(20) NULL,
    [工单编号] NVARCHAR(50) NULL,
    [上报人名称] NVARCHAR(50) NULL,
    [上报人部门] NVARCHAR(50) NULL,
    [上报时间] DATETIME NULL,
    [上报站点] NVARCHAR(50) NULL,
    [处理站点] NVARCHAR(50) NULL,
    [坐标位置] NVARCHAR(100) NULL,
    [是否删除] INT NULL,
    [更新时间] DATETIME NULL,
    [更新状态] NVARCHAR(50) NULL,
    [事件来源] NVARCHAR(200) NULL,
    [事件类型] NVARCHAR(200) NULL,
    [事件内容] NVARCHAR(200) NULL,
    [事件描述] NVARCHAR(200) NULL,
    [事发地址] NVARCHAR(200) NULL,
    [用户名称] NVARCHAR(200) NULL,
    [用户电话] NVARCHAR(200) NULL,
    [热线工单编号] NVARCHAR(200) NULL,
    [受理编号] NVARCHAR(200) NULL,
    [调度时间] DATETIME NULL,
    [到场时间] DATETIME NULL,
    [处理时间] DATETIME NULL,
    [定位人] NVARCHAR(200) NULL
);

-- The repair flows' process records: arrival, repair and handling (the maintenance statistics and the hotline reports read them).
CREATE TABLE [一般设备维修过程表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [事件编号] NVARCHAR(200) NULL,
    [到场时间] DATETIME NULL,
    [到场描述] NVARCHAR(200) NULL,
    [到场结果] NVARCHAR(200) NULL,
    [到场人姓名] NVARCHAR(200) NULL,
    [到场人部门] NVARCHAR(200) NULL,
    [维修时间] DATETIME NULL,
    [维修描述] NVARCHAR(200) NULL,
    [维修方式] NVARCHAR(200) NULL,
    [维修人员] NVARCHAR(200) NULL,
    [维修部门] NVARCHAR(200) NULL,
    [完工描述] NVARCHAR(200) NULL,
    [处理时间] DATETIME NULL,
    [处理人员] NVARCHAR(200) NULL,
    [处理部门] NVARCHAR(200) NULL,
    [处理方式] NVARCHAR(200) NULL,
    [处理结论] NVARCHAR(200) NULL,
    [处理描述] NVARCHAR(200) NULL,
    [处理结果] NVARCHAR(200) NULL,
    [造成原因] NVARCHAR(200) NULL,
    [阀门口径] FLOAT NULL,
    [换阀口径] FLOAT NULL,
    [换管口径] FLOAT NULL,
    [换管长度] FLOAT NULL,
    [换哈夫节口径] FLOAT NULL,
    [换哈夫节个数] FLOAT NULL,
    [换快速接头口径] FLOAT NULL,
    [换快速接头个数] FLOAT NULL,
    [移表时间] DATETIME NULL,
    [次数] FLOAT NULL
);

CREATE TABLE [原水管道维修过程表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [事件编号] NVARCHAR(200) NULL,
    [到场时间] DATETIME NULL,
    [到场描述] NVARCHAR(200) NULL,
    [到场结果] NVARCHAR(200) NULL,
    [到场人姓名] NVARCHAR(200) NULL,
    [到场人部门] NVARCHAR(200) NULL,
    [维修时间] DATETIME NULL,
    [维修描述] NVARCHAR(200) NULL,
    [维修方式] NVARCHAR(200) NULL,
    [维修人员] NVARCHAR(200) NULL,
    [维修部门] NVARCHAR(200) NULL,
    [完工描述] NVARCHAR(200) NULL,
    [处理时间] DATETIME NULL,
    [处理人员] NVARCHAR(200) NULL,
    [处理部门] NVARCHAR(200) NULL,
    [处理方式] NVARCHAR(200) NULL,
    [处理结论] NVARCHAR(200) NULL,
    [处理描述] NVARCHAR(200) NULL,
    [处理结果] NVARCHAR(200) NULL,
    [造成原因] NVARCHAR(200) NULL,
    [阀门口径] FLOAT NULL,
    [换阀口径] FLOAT NULL,
    [换管口径] FLOAT NULL,
    [换管长度] FLOAT NULL,
    [换哈夫节口径] FLOAT NULL,
    [换哈夫节个数] FLOAT NULL,
    [换快速接头口径] FLOAT NULL,
    [换快速接头个数] FLOAT NULL,
    [移表时间] DATETIME NULL,
    [次数] FLOAT NULL
);

CREATE TABLE [供水管道维修过程表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [事件编号] NVARCHAR(200) NULL,
    [到场时间] DATETIME NULL,
    [到场描述] NVARCHAR(200) NULL,
    [到场结果] NVARCHAR(200) NULL,
    [到场人姓名] NVARCHAR(200) NULL,
    [到场人部门] NVARCHAR(200) NULL,
    [维修时间] DATETIME NULL,
    [维修描述] NVARCHAR(200) NULL,
    [维修方式] NVARCHAR(200) NULL,
    [维修人员] NVARCHAR(200) NULL,
    [维修部门] NVARCHAR(200) NULL,
    [完工描述] NVARCHAR(200) NULL,
    [处理时间] DATETIME NULL,
    [处理人员] NVARCHAR(200) NULL,
    [处理部门] NVARCHAR(200) NULL,
    [处理方式] NVARCHAR(200) NULL,
    [处理结论] NVARCHAR(200) NULL,
    [处理描述] NVARCHAR(200) NULL,
    [处理结果] NVARCHAR(200) NULL,
    [造成原因] NVARCHAR(200) NULL,
    [阀门口径] FLOAT NULL,
    [换阀口径] FLOAT NULL,
    [换管口径] FLOAT NULL,
    [换管长度] FLOAT NULL,
    [换哈夫节口径] FLOAT NULL,
    [换哈夫节个数] FLOAT NULL,
    [换快速接头口径] FLOAT NULL,
    [换快速接头个数] FLOAT NULL,
    [移表时间] DATETIME NULL,
    [次数] FLOAT NULL
);

CREATE TABLE [阀门维修过程表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [事件编号] NVARCHAR(200) NULL,
    [到场时间] DATETIME NULL,
    [到场描述] NVARCHAR(200) NULL,
    [到场结果] NVARCHAR(200) NULL,
    [到场人姓名] NVARCHAR(200) NULL,
    [到场人部门] NVARCHAR(200) NULL,
    [维修时间] DATETIME NULL,
    [维修描述] NVARCHAR(200) NULL,
    [维修方式] NVARCHAR(200) NULL,
    [维修人员] NVARCHAR(200) NULL,
    [维修部门] NVARCHAR(200) NULL,
    [完工描述] NVARCHAR(200) NULL,
    [处理时间] DATETIME NULL,
    [处理人员] NVARCHAR(200) NULL,
    [处理部门] NVARCHAR(200) NULL,
    [处理方式] NVARCHAR(200) NULL,
    [处理结论] NVARCHAR(200) NULL,
    [处理描述] NVARCHAR(200) NULL,
    [处理结果] NVARCHAR(200) NULL,
    [造成原因] NVARCHAR(200) NULL,
    [阀门口径] FLOAT NULL,
    [换阀口径] FLOAT NULL,
    [换管口径] FLOAT NULL,
    [换管长度] FLOAT NULL,
    [换哈夫节口径] FLOAT NULL,
    [换哈夫节个数] FLOAT NULL,
    [换快速接头口径] FLOAT NULL,
    [换快速接头个数] FLOAT NULL,
    [移表时间] DATETIME NULL,
    [次数] FLOAT NULL
);

CREATE TABLE [水压处理过程表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [事件编号] NVARCHAR(200) NULL,
    [到场时间] DATETIME NULL,
    [到场描述] NVARCHAR(200) NULL,
    [到场结果] NVARCHAR(200) NULL,
    [到场人姓名] NVARCHAR(200) NULL,
    [到场人部门] NVARCHAR(200) NULL,
    [维修时间] DATETIME NULL,
    [维修描述] NVARCHAR(200) NULL,
    [维修方式] NVARCHAR(200) NULL,
    [维修人员] NVARCHAR(200) NULL,
    [维修部门] NVARCHAR(200) NULL,
    [完工描述] NVARCHAR(200) NULL,
    [处理时间] DATETIME NULL,
    [处理人员] NVARCHAR(200) NULL,
    [处理部门] NVARCHAR(200) NULL,
    [处理方式] NVARCHAR(200) NULL,
    [处理结论] NVARCHAR(200) NULL,
    [处理描述] NVARCHAR(200) NULL,
    [处理结果] NVARCHAR(200) NULL,
    [造成原因] NVARCHAR(200) NULL,
    [阀门口径] FLOAT NULL,
    [换阀口径] FLOAT NULL,
    [换管口径] FLOAT NULL,
    [换管长度] FLOAT NULL,
    [换哈夫节口径] FLOAT NULL,
    [换哈夫节个数] FLOAT NULL,
    [换快速接头口径] FLOAT NULL,
    [换快速接头个数] FLOAT NULL,
    [移表时间] DATETIME NULL,
    [次数] FLOAT NULL
);

CREATE TABLE [水质水压处理过程表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [事件编号] NVARCHAR(200) NULL,
    [到场时间] DATETIME NULL,
    [到场描述] NVARCHAR(200) NULL,
    [到场结果] NVARCHAR(200) NULL,
    [到场人姓名] NVARCHAR(200) NULL,
    [到场人部门] NVARCHAR(200) NULL,
    [维修时间] DATETIME NULL,
    [维修描述] NVARCHAR(200) NULL,
    [维修方式] NVARCHAR(200) NULL,
    [维修人员] NVARCHAR(200) NULL,
    [维修部门] NVARCHAR(200) NULL,
    [完工描述] NVARCHAR(200) NULL,
    [处理时间] DATETIME NULL,
    [处理人员] NVARCHAR(200) NULL,
    [处理部门] NVARCHAR(200) NULL,
    [处理方式] NVARCHAR(200) NULL,
    [处理结论] NVARCHAR(200) NULL,
    [处理描述] NVARCHAR(200) NULL,
    [处理结果] NVARCHAR(200) NULL,
    [造成原因] NVARCHAR(200) NULL,
    [阀门口径] FLOAT NULL,
    [换阀口径] FLOAT NULL,
    [换管口径] FLOAT NULL,
    [换管长度] FLOAT NULL,
    [换哈夫节口径] FLOAT NULL,
    [换哈夫节个数] FLOAT NULL,
    [换快速接头口径] FLOAT NULL,
    [换快速接头个数] FLOAT NULL,
    [移表时间] DATETIME NULL,
    [次数] FLOAT NULL
);

CREATE TABLE [事件处理过程表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [事件编号] NVARCHAR(200) NULL,
    [到场时间] DATETIME NULL,
    [到场描述] NVARCHAR(200) NULL,
    [到场结果] NVARCHAR(200) NULL,
    [到场人姓名] NVARCHAR(200) NULL,
    [到场人部门] NVARCHAR(200) NULL,
    [维修时间] DATETIME NULL,
    [维修描述] NVARCHAR(200) NULL,
    [维修方式] NVARCHAR(200) NULL,
    [维修人员] NVARCHAR(200) NULL,
    [维修部门] NVARCHAR(200) NULL,
    [完工描述] NVARCHAR(200) NULL,
    [处理时间] DATETIME NULL,
    [处理人员] NVARCHAR(200) NULL,
    [处理部门] NVARCHAR(200) NULL,
    [处理方式] NVARCHAR(200) NULL,
    [处理结论] NVARCHAR(200) NULL,
    [处理描述] NVARCHAR(200) NULL,
    [处理结果] NVARCHAR(200) NULL,
    [造成原因] NVARCHAR(200) NULL,
    [阀门口径] FLOAT NULL,
    [换阀口径] FLOAT NULL,
    [换管口径] FLOAT NULL,
    [换管长度] FLOAT NULL,
    [换哈夫节口径] FLOAT NULL,
    [换哈夫节个数] FLOAT NULL,
    [换快速接头口径] FLOAT NULL,
    [换快速接头个数] FLOAT NULL,
    [移表时间] DATETIME NULL,
    [次数] FLOAT NULL
);

CREATE TABLE [违章用水处理过程表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [事件编号] NVARCHAR(200) NULL,
    [到场时间] DATETIME NULL,
    [到场描述] NVARCHAR(200) NULL,
    [到场结果] NVARCHAR(200) NULL,
    [到场人姓名] NVARCHAR(200) NULL,
    [到场人部门] NVARCHAR(200) NULL,
    [维修时间] DATETIME NULL,
    [维修描述] NVARCHAR(200) NULL,
    [维修方式] NVARCHAR(200) NULL,
    [维修人员] NVARCHAR(200) NULL,
    [维修部门] NVARCHAR(200) NULL,
    [完工描述] NVARCHAR(200) NULL,
    [处理时间] DATETIME NULL,
    [处理人员] NVARCHAR(200) NULL,
    [处理部门] NVARCHAR(200) NULL,
    [处理方式] NVARCHAR(200) NULL,
    [处理结论] NVARCHAR(200) NULL,
    [处理描述] NVARCHAR(200) NULL,
    [处理结果] NVARCHAR(200) NULL,
    [造成原因] NVARCHAR(200) NULL,
    [阀门口径] FLOAT NULL,
    [换阀口径] FLOAT NULL,
    [换管口径] FLOAT NULL,
    [换管长度] FLOAT NULL,
    [换哈夫节口径] FLOAT NULL,
    [换哈夫节个数] FLOAT NULL,
    [换快速接头口径] FLOAT NULL,
    [换快速接头个数] FLOAT NULL,
    [移表时间] DATETIME NULL,
    [次数] FLOAT NULL
);

CREATE TABLE [移表过程表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [事件编号] NVARCHAR(200) NULL,
    [到场时间] DATETIME NULL,
    [到场描述] NVARCHAR(200) NULL,
    [到场结果] NVARCHAR(200) NULL,
    [到场人姓名] NVARCHAR(200) NULL,
    [到场人部门] NVARCHAR(200) NULL,
    [维修时间] DATETIME NULL,
    [维修描述] NVARCHAR(200) NULL,
    [维修方式] NVARCHAR(200) NULL,
    [维修人员] NVARCHAR(200) NULL,
    [维修部门] NVARCHAR(200) NULL,
    [完工描述] NVARCHAR(200) NULL,
    [处理时间] DATETIME NULL,
    [处理人员] NVARCHAR(200) NULL,
    [处理部门] NVARCHAR(200) NULL,
    [处理方式] NVARCHAR(200) NULL,
    [处理结论] NVARCHAR(200) NULL,
    [处理描述] NVARCHAR(200) NULL,
    [处理结果] NVARCHAR(200) NULL,
    [造成原因] NVARCHAR(200) NULL,
    [阀门口径] FLOAT NULL,
    [换阀口径] FLOAT NULL,
    [换管口径] FLOAT NULL,
    [换管长度] FLOAT NULL,
    [换哈夫节口径] FLOAT NULL,
    [换哈夫节个数] FLOAT NULL,
    [换快速接头口径] FLOAT NULL,
    [换快速接头个数] FLOAT NULL,
    [移表时间] DATETIME NULL,
    [次数] FLOAT NULL
);

-- The dispatch of repair orders.
CREATE TABLE [巡检维修调度审核表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [工单编号] NVARCHAR(200) NULL,
    [事件编号] NVARCHAR(200) NULL,
    [部门调度时间] DATETIME NULL,
    [是否结束] NVARCHAR(200) NULL,
    [机构ID] NVARCHAR(200) NULL,
    [用户ID] NVARCHAR(200) NULL
);

-- Patrol maintenance records (是否*: 是 or 否).
CREATE TABLE [巡检蝶阀养护记录表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [GIS图层] NVARCHAR(200) NULL,
    [设备编号] NVARCHAR(200) NULL,
    [反馈人] NVARCHAR(200) NULL,
    [反馈时间] DATETIME NULL,
    [是否完好] NVARCHAR(200) NULL,
    [是否转动保养] NVARCHAR(200) NULL,
    [是否加油] NVARCHAR(200) NULL,
    [是否换螺丝] NVARCHAR(200) NULL,
    [是否加填料] NVARCHAR(200) NULL,
    [是否更换配件] NVARCHAR(200) NULL,
    [更换配件] NVARCHAR(200) NULL
);

CREATE TABLE [巡检闸阀养护记录表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [GIS图层] NVARCHAR(200) NULL,
    [设备编号] NVARCHAR(200) NULL,
    [反馈人] NVARCHAR(200) NULL,
    [反馈时间] DATETIME NULL,
    [是否完好] NVARCHAR(200) NULL,
    [是否转动保养] NVARCHAR(200) NULL,
    [是否加油] NVARCHAR(200) NULL,
    [是否换螺丝] NVARCHAR(200) NULL,
    [是否加填料] NVARCHAR(200) NULL,
    [是否更换配件] NVARCHAR(200) NULL,
    [更换配件] NVARCHAR(200) NULL
);

CREATE TABLE [巡检阀门井清理记录表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [GIS图层] NVARCHAR(200) NULL,
    [设备编号] NVARCHAR(200) NULL,
    [反馈人] NVARCHAR(200) NULL,
    [反馈时间] DATETIME NULL,
    [是否完好] NVARCHAR(200) NULL,
    [是否转动保养] NVARCHAR(200) NULL,
    [是否加油] NVARCHAR(200) NULL,
    [是否换螺丝] NVARCHAR(200) NULL,
    [是否加填料] NVARCHAR(200) NULL,
    [是否更换配件] NVARCHAR(200) NULL,
    [更换配件] NVARCHAR(200) NULL
);

CREATE TABLE [巡检阀门井巡查记录表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [GIS图层] NVARCHAR(200) NULL,
    [设备编号] NVARCHAR(200) NULL,
    [反馈人] NVARCHAR(200) NULL,
    [反馈时间] DATETIME NULL,
    [是否完好] NVARCHAR(200) NULL,
    [是否转动保养] NVARCHAR(200) NULL,
    [是否加油] NVARCHAR(200) NULL,
    [是否换螺丝] NVARCHAR(200) NULL,
    [是否加填料] NVARCHAR(200) NULL,
    [是否更换配件] NVARCHAR(200) NULL,
    [更换配件] NVARCHAR(200) NULL
);

CREATE TABLE [巡检排气阀巡查记录表] (
    [ID] INT IDENTITY(1,1) PRIMARY KEY,
    [GIS图层] NVARCHAR(200) NULL,
    [设备编号] NVARCHAR(200) NULL,
    [反馈人] NVARCHAR(200) NULL,
    [反馈时间] DATETIME NULL,
    [是否完好] NVARCHAR(200) NULL,
    [是否转动保养] NVARCHAR(200) NULL,
    [是否加油] NVARCHAR(200) NULL,
    [是否换螺丝] NVARCHAR(200) NULL,
    [是否加填料] NVARCHAR(200) NULL,
    [是否更换配件] NVARCHAR(200) NULL,
    [更换配件] NVARCHAR(200) NULL
);

-- The revenue database's user files (YHDA), meter files (SBDA) and meter places (bhhwc's hwda) that GetPrjOldUserInfo and
-- GetUserMaterProfessionInfo read and UserMeterDataSync writes (GalrenoConnectionString; its linked-server and database names name the stand-in's own tables).
CREATE TABLE [YHDA] (
    [yhid] INT IDENTITY(1,1) PRIMARY KEY,
    [bh] NVARCHAR(50) NULL, [hm] NVARCHAR(100) NULL, [dz] NVARCHAR(200) NULL, [dh1] NVARCHAR(50) NULL, [Mpn2] NVARCHAR(50) NULL,
    [sfzh] NVARCHAR(50) NULL, [khyh] NVARCHAR(50) NULL, [yhzh] NVARCHAR(50) NULL, [yhkhm] NVARCHAR(100) NULL, [khrq] DATETIME NULL,
    [lxr] NVARCHAR(50) NULL, [yysh] NVARCHAR(50) NULL, [zhbh] NVARCHAR(50) NULL, [sffs] NVARCHAR(50) NULL, [gsmph] NVARCHAR(50) NULL, [ycwq] NVARCHAR(50) NULL,
    [sshy] NVARCHAR(50) NULL, [swdjh] NVARCHAR(50) NULL, [fDZBM] NVARCHAR(50) NULL, [fYHXZ] NVARCHAR(50) NULL, [fLH_YJSF] NVARCHAR(50) NULL, [fLH_YJCLF] NVARCHAR(50) NULL,
    [fTF_ZNJ] NVARCHAR(50) NULL, [fUpWSFBZ] NVARCHAR(50) NULL, [fNew_CardBH] NVARCHAR(50) NULL, [fNew_FLAG] NVARCHAR(50) NULL, [hth] NVARCHAR(50) NULL, [Mpn1] NVARCHAR(50) NULL,
    [TZDSF] NVARCHAR(50) NULL
);
CREATE TABLE [SBDA] (
    [sbid] INT IDENTITY(1,1) PRIMARY KEY,
    [bbh] NVARCHAR(50) NULL, [yhid] INT NULL,
    [bsh] NVARCHAR(50) NULL, [bj] NVARCHAR(50) NULL, [zbrq] DATETIME NULL, [sbzt] NVARCHAR(50) NULL, [sbzs] NVARCHAR(50) NULL, [bw] NVARCHAR(50) NULL,
    [cbxx] NVARCHAR(50) NULL, [bk] NVARCHAR(50) NULL, [sfh] NVARCHAR(50) NULL, [slfh] NVARCHAR(50) NULL, [qfh] NVARCHAR(50) NULL, [sbbh] NVARCHAR(50) NULL,
    [sbcj] NVARCHAR(50) NULL, [cbch] NVARCHAR(50) NULL, [syysl] NVARCHAR(50) NULL, [jlfs] NVARCHAR(50) NULL, [cblx] NVARCHAR(50) NULL, [sfzk] NVARCHAR(50) NULL,
    [tfjt] NVARCHAR(50) NULL, [tfjh] NVARCHAR(50) NULL, [tfde] NVARCHAR(50) NULL, [desf] NVARCHAR(50) NULL, [tfrl] NVARCHAR(50) NULL, [rljs] NVARCHAR(50) NULL,
    [tfbg] NVARCHAR(50) NULL, [bgsf] NVARCHAR(50) NULL, [tfdd] NVARCHAR(50) NULL, [ysjs] NVARCHAR(50) NULL, [sshy] NVARCHAR(50) NULL, [yslx] NVARCHAR(50) NULL,
    [ysdl1] NVARCHAR(50) NULL, [ysdl2] NVARCHAR(50) NULL, [ysdl3] NVARCHAR(50) NULL, [ysdl4] NVARCHAR(50) NULL, [ysdl5] NVARCHAR(50) NULL, [ysdl6] NVARCHAR(50) NULL,
    [ysdl7] NVARCHAR(50) NULL, [ysdl8] NVARCHAR(50) NULL, [cdl] NVARCHAR(50) NULL, [ysdldw1] NVARCHAR(50) NULL, [ysdldw2] NVARCHAR(50) NULL, [ysdldw3] NVARCHAR(50) NULL,
    [ysdldw4] NVARCHAR(50) NULL, [ysdldw5] NVARCHAR(50) NULL, [ysdldw6] NVARCHAR(50) NULL, [ysdldw7] NVARCHAR(50) NULL, [ysdldw8] NVARCHAR(50) NULL, [ysbl1] NVARCHAR(50) NULL,
    [ysbl2] NVARCHAR(50) NULL, [ysbl3] NVARCHAR(50) NULL, [ysbl4] NVARCHAR(50) NULL, [ysbl5] NVARCHAR(50) NULL, [ysbl6] NVARCHAR(50) NULL, [ysbl7] NVARCHAR(50) NULL,
    [ysbl8] NVARCHAR(50) NULL, [cbl] NVARCHAR(50) NULL, [ysblbfb1] NVARCHAR(50) NULL, [ysblbfb2] NVARCHAR(50) NULL, [ysblbfb3] NVARCHAR(50) NULL, [ysblbfb4] NVARCHAR(50) NULL,
    [ysblbfb5] NVARCHAR(50) NULL, [ysblbfb6] NVARCHAR(50) NULL, [ysblbfb7] NVARCHAR(50) NULL, [ysblbfb8] NVARCHAR(50) NULL, [fjf1] NVARCHAR(50) NULL, [fjf2] NVARCHAR(50) NULL,
    [fjf3] NVARCHAR(50) NULL, [fjf4] NVARCHAR(50) NULL, [fjf5] NVARCHAR(50) NULL, [fjf6] NVARCHAR(50) NULL, [fjf7] NVARCHAR(50) NULL, [fjf8] NVARCHAR(50) NULL,
    [zbid] NVARCHAR(50) NULL, [bz] NVARCHAR(50) NULL, [sb_xhgg] NVARCHAR(50) NULL, [fLastJFRQ] DATETIME NULL, [fLastCBZK] NVARCHAR(50) NULL, [XHRQ] DATETIME NULL,
    [fN_ZGBZ] NVARCHAR(50) NULL, [fN_HHSBLBZ] NVARCHAR(50) NULL, [fN_LJF_MonthBase] NVARCHAR(50) NULL, [fN_LJF_Multiple] NVARCHAR(50) NULL, [fN_DJLJFBZ] NVARCHAR(50) NULL, [fN_CNBH] NVARCHAR(50) NULL,
    [fN_DLJBSL] NVARCHAR(50) NULL, [fN_PriTypeId] NVARCHAR(50) NULL, [fn_FQ] NVARCHAR(50) NULL, [RKJS] NVARCHAR(50) NULL
);
CREATE TABLE [hwda] (
    [hwid] INT NULL, [yhid] INT NULL, [yhbh] NVARCHAR(50) NULL, [bz] NVARCHAR(200) NULL, [khrq] DATETIME NULL, [fn_djljfbz] INT NULL, [yysh] INT NULL
);
