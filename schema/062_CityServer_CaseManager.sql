-- Tables of 062's case manager (CityServer.OMS.CaseManager, the OMS service's CM_ operations): the catalogue of
-- tables and fields, event types, flows and their nodes, time limits, reports, equipment ledgers, curings and
-- feedbacks, as Initialization.SystemTables defines them. 工单流程状态表, 工单事件流程配置表 and 工单流程节点配置表 are defined
-- in 083's file. The other tables of SystemTables are created by the case manager's own repair job
-- (CM_Table_UpdateDataBase). Beside what SystemTables lists: the stations and group of 工单设备编辑配置表 and the
-- data source of 工单台账模型配置表 (Access.Feedbacks writes them), and the curings' materials (Access.Curings).

CREATE TABLE 工单表配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    表名 varchar(50),
    别名 varchar(50),
    表格样式 varchar(10),
    导出模板 varchar(500),
    显示模板 varchar(500),
    接口配置 varchar(500)
);

CREATE TABLE 工单表字段配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    表名 varchar(100),
    字段名 varchar(100),
    别名 varchar(100),
    界面分组 varchar(50),
    类型 varchar(50),
    形态 varchar(50),
    单位 nvarchar(50),
    配置信息 varchar(500),
    预设值 varchar(50),
    横跨距 int,
    纵跨距 int,
    只读 int,
    验证规则 varchar(100),
    可否补正 int,
    显示顺序 int,
    同步到事件 int,
    触发异常值 varchar(100),
    触发事件 varchar(50),
    触发事件字段集 varchar(500)
);

CREATE TABLE 工单表字段覆盖配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    流程名称 varchar(100),
    表名 varchar(100),
    字段名 varchar(100),
    别名 varchar(100),
    界面分组 varchar(50),
    类型 varchar(50),
    形态 varchar(50),
    单位 nvarchar(50),
    配置信息 varchar(500),
    预设值 varchar(50),
    横跨距 int,
    纵跨距 int,
    只读 int,
    验证规则 varchar(100),
    可否补正 int
);

CREATE TABLE 工单事件配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    业务编码 varchar(50),
    业务类型 varchar(50),
    事件名称 varchar(50),
    事件主表 varchar(50),
    字段集 varchar(8000),
    摘要字段 varchar(500),
    事件权限 varchar(500),
    是否编辑 int,
    编辑字段集 varchar(8000),
    是否发起 int,
    是否上报 int,
    显示字段集 varchar(8000),
    转单字段集 varchar(8000),
    显示顺序 int,
    前端权限 int,
    手持权限 int,
    置顶条件 varchar(500),
    视图模块 varchar(200),
    前端处理视图 varchar(200),
    关联事件 varchar(200),
    关联字段集 varchar(8000),
    事件接口配置 varchar(100),
    图片表达 varchar(200),
    是否计入在办 int DEFAULT 1 NOT NULL,
    列表表头 varchar(1000),
    筛选条件 varchar(1000),
    -- 302's event box (EventMethod's box SQL reads it).
    附加参数 varchar(1000)
);

CREATE TABLE 工单流程配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    流程名称 varchar(50),
    办理页面 varchar(500),
    手持办理页面 varchar(500),
    关闭事件 int,
    列表表头 varchar(1000),
    筛选条件 varchar(1000),
    接口配置 varchar(500),
    自定义前缀 int,
    显示顺序 int
);

CREATE TABLE 工单流程辅助视图配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    流程名称 varchar(50),
    节点名称 varchar(50),
    视图标签 varchar(50),
    视图模块 varchar(100),
    视图参数 varchar(50),
    手持视图标签 varchar(50),
    手持视图模块 varchar(100),
    手持视图参数 varchar(50),
    显示顺序 int
);

CREATE TABLE 工单时限规则配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    流程名称 varchar(50),
    规则名称 varchar(50),
    开始节点 varchar(50),
    结束节点 varchar(50),
    默认时限 float,
    时限单位 varchar(50),
    时限对应字段 varchar(100),
    超期对应字段 varchar(100)
);

CREATE TABLE 报表方案配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    查询数据库 varchar(100),
    方案名 varchar(100),
    方案分组 varchar(100),
    导出方式 varchar(50),
    导出模板 varchar(200),
    前端模板 varchar(200),
    显示顺序 int,
    排序字段 varchar(1000)
);

CREATE TABLE 报表视图配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    方案名 varchar(100),
    视图名 varchar(100),
    表达式 varchar(max)
);

CREATE TABLE 报表视图子句配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    方案名 varchar(100),
    视图名 varchar(100),
    子句名 varchar(100),
    条件名 varchar(50),
    参数序号 int,
    表达式 varchar(max)
);

CREATE TABLE 报表条件配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    方案名 varchar(100),
    条件名 varchar(50),
    别名 varchar(100),
    形态 varchar(50),
    单位 varchar(50),
    跨距 int,
    配置信息 varchar(500),
    预设值 varchar(50)
);

CREATE TABLE 设备养护配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    业务名称 varchar(50),
    任务编码前缀 varchar(50),
    计划养护类型 varchar(100),
    关联事件 varchar(500),
    站点 varchar(500),
    设备台账表 varchar(100),
    台账字段集 varchar(8000),
    台账显示字段 varchar(8000),
    台账检索字段 varchar(8000),
    能否添加台账 int,
    能否编辑台账 int,
    能否GIS分区 int,
    能否同步数据 int,
    GIS图层 varchar(50),
    GIS条件 varchar(200),
    设备任务表 varchar(100),
    任务字段集 varchar(8000),
    任务显示字段集 varchar(8000),
    任务审核列表字段 varchar(8000),
    手持任务列表字段 varchar(8000),
    手持任务列表字段描述 varchar(8000),
    是否自动派发 int,
    能否退单 int,
    能否延期 int,
    容忍延期天数 int,
    任务生成时长 int,
    养护人员角色 varchar(500),
    添加到停气列表 int,
    能否添加材料 int,
    能否添加耗材 int,
    基准时间字段 varchar(30),
    手持能否编辑台账 int,
    接口配置 varchar(100)
);

CREATE TABLE 设备养护反馈配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    业务名称 varchar(50),
    反馈类型 varchar(50),
    设备名称 varchar(50),
    部件名称 varchar(50),
    养护内容 varchar(100),
    过滤条件字段 varchar(100),
    过滤条件值 varchar(100),
    设备反馈表 varchar(50),
    包含字段集 varchar(8000),
    排除字段集 varchar(8000),
    前端列表字段 varchar(8000),
    手持列表字段 varchar(8000),
    周期 varchar(50),
    触发异常值 varchar(100),
    触发事件 varchar(50),
    触发事件字段集 varchar(500),
    反馈角色 varchar(500),
    是否允许多次反馈 int DEFAULT 0 NOT NULL
);

CREATE TABLE 设备关系配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    设备名称 varchar(50),
    设备台账表 varchar(50),
    台账字段集 varchar(8000),
    台账显示字段集 varchar(8000),
    手持台账显示字段集 varchar(8000),
    GIS图层 varchar(50),
    GIS条件 varchar(50),
    父设备名称 varchar(200),
    业务类型 varchar(50),
    级别 int
);

CREATE TABLE 工单事件辅助视图配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    事件名称 varchar(50),
    视图标签 varchar(50),
    视图模块 varchar(100),
    视图参数 varchar(50),
    手持视图标签 varchar(50),
    手持视图模块 varchar(100),
    手持视图参数 varchar(50),
    显示顺序 int,
    上报视图 int DEFAULT 1 NOT NULL
);

CREATE TABLE 工单设备反馈配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    图层名称 varchar(50),
    流程名称 varchar(50),
    节点名称 varchar(50),
    反馈表名 varchar(50),
    字段集 varchar(500),
    GIS图层 varchar(50),
    GIS过滤条件 varchar(200),
    触发异常值 varchar(50),
    触发事件 varchar(200),
    是否删除 int,
    分组类型 varchar(50),
    站点 varchar(200),
    顺序 int
);

CREATE TABLE 工单设备编辑配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    图层名称 varchar(50),
    反馈表名 varchar(50),
    字段集 varchar(MAX),
    GIS图层 varchar(50),
    GIS过滤条件 varchar(200),
    图层类型 int,
    所属站点 varchar(200),
    分组 varchar(50),
    -- 028's gathering layers: their legend and order.
    图例 varchar(200),
    序号 int
);

CREATE TABLE 工单台账模型配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    业务类型 varchar(50),
    台账名称 varchar(50),
    台账表名 varchar(50),
    台账字段集 varchar(8000),
    台账添加字段集 varchar(8000),
    台账编辑字段集 varchar(8000),
    前端显示字段集 varchar(8000),
    手持显示字段集 varchar(8000),
    接口配置 varchar(100),
    检索字段集 varchar(8000),
    顺序 int,
    数据源 varchar(100)
);

CREATE TABLE 工单材料库表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    材料名称 varchar(100)
);

CREATE TABLE 工单材料配置表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    业务名称 varchar(50),
    设备类型 varchar(50),
    保养类型 varchar(50),
    材料名称 varchar(500),
    材料默认值 varchar(500)
);
