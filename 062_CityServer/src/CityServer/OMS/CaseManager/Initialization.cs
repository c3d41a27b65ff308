/*
 * Keeps the SQL Server workflow database in line with table layouts declared in code, and either
 * reports or applies the differences. Static DbTable arrays describe the system tables, the shared
 * event-table template and the Web5 tables. Event main tables are found at runtime from 工单事件配置表.
 * Each Check method compares these layouts with sys.tables and information_schema and appends a
 * readable report to message, while the matching Fix method creates missing tables, adds columns,
 * changes types and widens lengths. Patrol indexes and keys go through a separate check and fix
 * pair linked by static flags, and the Web5 pair also handles stored procedure scripts from the
 * install folder, with the fix first running a REST upgrade call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using CityServer.Lawer;
using System.Data;
using CityServer.OMS;
using System.IO;
using Peldavia.GISWebService.ClientHelper;

namespace CityServer.OMS.CaseManager
{
    /// <summary>
    /// Every member is static, so the table definitions and the patrol flags are shared by all
    /// callers in the process. The patrol part of a Fix method depends on a Check method having run
    /// before it, so the expected order is a Check call followed by the matching Fix call. Two runs
    /// at the same time would overwrite each other's flags.
    /// </summary>
    public class Initialization
    {
        /// <summary>
        /// 不需要修复的表 (不包含事件表)
        /// </summary>
        public static List<string> NotFixTables = new List<string>() { "CIV_NOW_LANDFLOWGLOB" };

        /// <summary>
        /// Hand-off between the two patrol routines. CheckPatrolTables sets these flags to true for
        /// each missing item, and FixPatrolTables acts only on the flags that are set. The fix
        /// therefore changes nothing unless a check has run earlier in the same process. The flags
        /// are static, so every caller shares them. CheckPatrolTables clears them before it checks,
        /// and FixPatrolTables clears them once every step has succeeded.
        /// </summary>
        public static PatrolTableIndexAndPK patrolTableIndexAndPK = new PatrolTableIndexAndPK();

        /// <summary>
        /// Column template for every event main table. It has no Name of its own: 工单事件模板表 in
        /// SystemTables and each table built by GetEventTables reuse this same Columns array
        /// object, so editing an entry here changes the expected layout of all of them at once.
        /// Each DbColumn is given a name, an SQL type, an extra clause such as IDENTITY(1,1), and a
        /// nullability clause, and Primary names the key column.
        /// </summary>
        public static DbTable EventTableTmpl = new DbTable
        {
            Columns = new DbColumn[] {
				new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                           "NOT NULL"),
                new DbColumn("事件编号",    "varchar(50)",  "",                                 "NULL"),
                new DbColumn("事件状态",    "varchar(50)",  "",                                 "NULL"),
                new DbColumn("事件名称",    "varchar(50)",  "",                                 "NULL"),
                new DbColumn("上报站点",    "varchar(500)",  "",                                 "NULL"),
                new DbColumn("处理站点",    "varchar(50)",  "",                                 "NULL"),
                new DbColumn("上报人名称",  "varchar(50)",  "",                                 "NULL"),
                new DbColumn("上报人部门",  "varchar(50)",  "",                                 "NULL"),
                new DbColumn("上报时间",    "datetime",     "",                                 "NULL"),
                new DbColumn("现场图片",    "varchar(1000)", "",                                 "NULL"),
                new DbColumn("现场录音",    "varchar(1000)", "",                                 "NULL"),
                new DbColumn("坐标位置",    "varchar(max)", "",                                 "NULL"),
                new DbColumn("更新时间",    "datetime",     "",                                 "NULL"),
                new DbColumn("更新状态",    "varchar(200)", "",                                 "NULL"),
                new DbColumn("是否置顶",    "int",          "",                                 "NULL"),
                new DbColumn("是否删除",    "int",          "",                                 "NULL"),
            },
            Primary = "ID",
        };

        /// <summary>
        /// Fixed layouts that CheckTables, FixTables and both Web5 methods compare against the
        /// database. This field must stay below EventTableTmpl, because static initializers run in
        /// text order and one entry reads EventTableTmpl.Columns while this array is built. Only
        /// the listed columns are ever compared, so an entry that lists one column, such as
        /// CIV_PATROL_TASK or 设备养护审核表 near the end, only makes sure of that column on an existing
        /// table and leaves the rest alone. The fourth argument can carry a default, as in DEFAULT
        /// 1 NOT NULL, in the slot that otherwise holds NULL or NOT NULL.
        /// </summary>
        public static DbTable[] SystemTables = new DbTable[]
        {
            /*
             * 任务管理
             */
			new DbTable
			{
				// Table names are matched exactly. The check and fix methods compare them with
				// sys.tables.name through a parameter, and CheckWeb5Tables compares them with its
				// solution list using ==, which is case-sensitive in C#. If an entry is renamed,
				// the old table is treated as unrelated and the new name as missing.
				Name = "工单表配置表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
                    new DbColumn("表名",        "varchar(50)",  "",                                 "NULL"),                    
                    new DbColumn("别名",        "varchar(50)",  "",                                 "NULL"),     
                    new DbColumn("表格样式",    "varchar(10)",  "",                                 "NULL"),      
                    new DbColumn("导出模板",    "varchar(500)", "",                                 "NULL"),      
                    new DbColumn("显示模板",    "varchar(500)", "",                                 "NULL"),  
                    new DbColumn("接口配置",    "varchar(500)", "",                                 "NULL"),   
				},
				Primary = "ID",
			},

			new DbTable
			{
				Name = "工单表字段配置表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("表名",        "varchar(100)", "",                                 "NULL"),     
					new DbColumn("字段名",      "varchar(100)", "",                                 "NULL"),     
					new DbColumn("别名",        "varchar(100)", "",                                 "NULL"),     
					new DbColumn("界面分组",    "varchar(50)",  "",                                 "NULL"),  
					new DbColumn("类型",        "varchar(50)",  "",                                 "NULL"),     
					new DbColumn("形态",        "varchar(50)",  "",                                 "NULL"),     
					new DbColumn("单位",        "nvarchar(50)",  "",                                 "NULL"),     
					new DbColumn("配置信息",    "varchar(500)", "",                                 "NULL"),     
					new DbColumn("预设值",      "varchar(50)",  "",                                 "NULL"),  
					new DbColumn("横跨距",      "int",          "",                                 "NULL"),  
					new DbColumn("纵跨距",      "int",          "",                                 "NULL"),  
					new DbColumn("只读",        "int",          "",                                 "NULL"),  
					new DbColumn("验证规则",    "varchar(100)", "",                                 "NULL"),  
					new DbColumn("可否补正",    "int",          "",                                 "NULL"),  
					new DbColumn("显示顺序",    "int",          "",                                 "NULL"),  
					new DbColumn("同步到事件",  "int",          "",                                 "NULL"),  
					new DbColumn("触发异常值",  "varchar(100)", "",                                 "NULL"),  
					new DbColumn("触发事件",    "varchar(50)",  "",                                 "NULL"),  
					new DbColumn("触发事件字段集",  "varchar(500)", "",                             "NULL"),  
				},
				Primary = "ID",
			},
			
			new DbTable
			{
				Name = "工单表字段覆盖配置表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
                    new DbColumn("流程名称",    "varchar(100)", "",                                 "NULL"),        
					new DbColumn("表名",        "varchar(100)", "",                                 "NULL"),     
					new DbColumn("字段名",      "varchar(100)", "",                                 "NULL"),     
					new DbColumn("别名",        "varchar(100)", "",                                 "NULL"),     
					new DbColumn("界面分组",    "varchar(50)",  "",                                 "NULL"),  
					new DbColumn("类型",        "varchar(50)",  "",                                 "NULL"),     
					new DbColumn("形态",        "varchar(50)",  "",                                 "NULL"),     
					new DbColumn("单位",        "nvarchar(50)",  "",                                 "NULL"),     
					new DbColumn("配置信息",    "varchar(500)", "",                                 "NULL"),     
					new DbColumn("预设值",      "varchar(50)",  "",                                 "NULL"),  
					new DbColumn("横跨距",      "int",          "",                                 "NULL"),  
					new DbColumn("纵跨距",      "int",          "",                                 "NULL"),  
					new DbColumn("只读",        "int",          "",                                 "NULL"),  
					new DbColumn("验证规则",    "varchar(100)", "",                                 "NULL"),  
					new DbColumn("可否补正",    "int",          "",                                 "NULL"),  
				},
				Primary = "ID",
			},
            
            new DbTable
			{
				Name = "工单事件配置表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("业务编码",    "varchar(50)",  "",                                 "NULL"),     
					new DbColumn("业务类型",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("事件名称",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("事件主表",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("字段集",      "varchar(8000)",  "",                               "NULL"),    
					new DbColumn("摘要字段",    "varchar(500)", "",                                 "NULL"),    
					new DbColumn("事件权限",    "varchar(500)", "",                                 "NULL"),    
					new DbColumn("是否编辑",    "int",          "",                                 "NULL"),    
					new DbColumn("编辑字段集",  "varchar(8000)",   "",                              "NULL"),    
					new DbColumn("是否发起",    "int",          "",                                 "NULL"),    
					new DbColumn("是否上报",    "int",          "",                                 "NULL"),    
					new DbColumn("显示字段集",  "varchar(8000)",   "",                              "NULL"),   
					new DbColumn("转单字段集",  "varchar(8000)",  "",                               "NULL"),    
					new DbColumn("显示顺序",    "int",          "",                                 "NULL"),    
					new DbColumn("前端权限",    "int",          "",                                 "NULL"),    
					new DbColumn("手持权限",    "int",          "",                                 "NULL"),    
					new DbColumn("置顶条件",    "varchar(500)", "",                                 "NULL"),    
					new DbColumn("视图模块",    "varchar(200)", "",                                 "NULL"),    
					new DbColumn("前端处理视图","varchar(200)", "",                                 "NULL"),    
					new DbColumn("关联事件",    "varchar(200)", "",                                 "NULL"),    
					new DbColumn("关联字段集",  "varchar(8000)",  "",                               "NULL"),    
					new DbColumn("事件接口配置","varchar(100)", "",                                 "NULL"),    
					new DbColumn("图片表达",    "varchar(200)", "",                                 "NULL"),  
					new DbColumn("是否计入在办", "int",          "",                                "DEFAULT 1 NOT NULL"),  
					new DbColumn("列表表头",    "varchar(1000)", "",                                "NULL"),  
					new DbColumn("筛选条件",    "varchar(1000)", "",                                "NULL"),  
				},
				Primary = "ID",
			},
            
			new DbTable
			{
				Name = "工单事件模板表",
				Columns = EventTableTmpl.Columns,
				Primary = "ID",
			},
            
            new DbTable
			{
				Name = "工单事件工单关联表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("业务类型",    "varchar(50)",  "",                                 "NULL"),     
					new DbColumn("任务编号",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("事件名称",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("事件编号",    "varchar(50)",  "",                                 "NULL"),    
				},
				Primary = "ID",
			},
            
            new DbTable
			{
				Name = "工单事件关联表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("父事件名称",  "varchar(50)",  "",                                 "NULL"),     
					new DbColumn("父事件编号",  "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("父事件主表",  "varchar(50)",  "",                                 "NULL"),
					new DbColumn("子事件名称",  "varchar(50)",  "",                                 "NULL"),
					new DbColumn("子事件编号",  "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("子事件主表",  "varchar(50)",  "",                                 "NULL"),
				},
				Primary = "ID",
			},
            
            new DbTable
			{
				Name = "工单事件流程配置表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("业务类型",    "varchar(50)",  "",                                 "NULL"),     
					new DbColumn("事件名称",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("流程名称",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("流程权限",    "varchar(500)",  "",                                 "NULL"), 
					new DbColumn("显示顺序",    "int",  "",                                 "NULL"),     
				},
				Primary = "ID",
			},

            new DbTable
			{
				Name = "工单流程配置表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("流程名称",    "varchar(50)",  "",                                 "NULL"),   
					new DbColumn("办理页面",    "varchar(500)", "",                                 "NULL"),      
					new DbColumn("手持办理页面","varchar(500)", "",                                 "NULL"),      
					new DbColumn("关闭事件",    "int",          "",                                 "NULL"),   
					new DbColumn("列表表头",    "varchar(1000)", "",                                "NULL"),    
					new DbColumn("筛选条件",    "varchar(1000)", "",                                "NULL"),    
					new DbColumn("接口配置",    "varchar(500)", "",                                 "NULL"),  
					new DbColumn("自定义前缀",  "int",            "",                               "NULL"),   
					new DbColumn("显示顺序",    "int",          "",                                 "NULL"),   
				},
				Primary = "ID",
			},
            
            new DbTable
			{
				Name = "工单流程节点配置表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("流程名称",    "varchar(50)",  "",                                 "NULL"),     
					new DbColumn("节点名称",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("节点别名",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("移交方式",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("操作类型",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("表名",        "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("查看字段集",  "varchar(8000)",   "",                              "NULL"),    
					new DbColumn("字段集",      "varchar(8000)",   "",                              "NULL"),   
					new DbColumn("视图模块",    "varchar(100)", "",                                 "NULL"),    
					new DbColumn("手持视图模块","varchar(100)", "",                                 "NULL"),    
					new DbColumn("视图参数",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("可否补正",    "int",          "",                                 "NULL"),    
					new DbColumn("可否回退",    "int",          "",                                 "NULL"),    
					new DbColumn("回退至节点",  "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("反馈名称",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("反馈显示到事件", "int",        "",                                 "NULL"),    
					new DbColumn("可否平级移交", "int",          "",                                 "NULL"),   
					new DbColumn("显示事件信息", "int",          "",                                 "NULL"),   
					new DbColumn("关联事件",    "varchar(500)", "",                                 "NULL"),  
					new DbColumn("回退方式", "int", "",                                     "DEFAULT 0 NOT NULL"),   
				},
				Primary = "ID",
			},
            
            new DbTable
			{
				Name = "工单历史操作记录表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("工单编号",    "varchar(50)",  "",                                 "NULL"),     
					new DbColumn("流程名称",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("节点名称",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("移交方向",    "int",          "",                                 "NULL"),    
					new DbColumn("操作人名称",  "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("操作人部门",  "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("操作时间",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("图片",        "varchar(1000)", "",                                 "NULL"),    
					new DbColumn("录音",        "varchar(1000)", "",                                 "NULL"),   
					new DbColumn("附件",      "varchar(1000)", "",                                 "NULL"),   
					new DbColumn("描述",        "varchar(500)", "",                                 "NULL"),   
				},
				Primary = "ID",
			},
            
            new DbTable
			{
				Name = "工单流程辅助视图配置表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("流程名称",    "varchar(50)",  "",                                 "NULL"),     
					new DbColumn("节点名称",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("视图标签",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("视图模块",    "varchar(100)",  "",                                "NULL"),    
					new DbColumn("视图参数",    "varchar(50)", "",                                 "NULL"),    
					new DbColumn("手持视图标签",  "varchar(50)",  "",                               "NULL"),   
					new DbColumn("手持视图模块",    "varchar(100)", "",                            "NULL"),    
					new DbColumn("手持视图参数",    "varchar(50)",  "",                             "NULL"),    
					new DbColumn("显示顺序",    "int",          "",                                 "NULL"),    
				},
				Primary = "ID",
			},

            new DbTable
			{
				Name = "工单流程状态表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("事件编号",    "varchar(50)",  "",                                 "NULL"),     
					new DbColumn("工单编号",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("事件名称",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("流程名称",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("开始时间",    "datetime",  "",                                 "NULL"),    
					new DbColumn("结束时间",    "datetime",     "",                                 "NULL"),    
					new DbColumn("是否结束",    "int",          "",                                 "NULL"),   
                    new DbColumn("更新状态",    "varchar(200)",          "",                                 "NULL"),   
                    new DbColumn("更新时间",    "datetime",          "",                                 "NULL"),   
				},
				Primary = "ID",
			}, 
            
            new DbTable
			{
				Name = "工单时限规则配置表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("流程名称",    "varchar(50)",  "",                                 "NULL"),     
					new DbColumn("规则名称",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("开始节点",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("结束节点",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("默认时限",    "float",        "",                                 "NULL"),    
					new DbColumn("时限单位",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("时限对应字段",    "varchar(100)",      "",                            "NULL"),    
					new DbColumn("超期对应字段",    "varchar(100)",      "",                            "NULL"), 
				},
				Primary = "ID",
			},
            
            new DbTable
			{
				Name = "工单时限记录表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("规则ID",    "bigint",  "",                                 "NULL"),     
					new DbColumn("工单编号",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("开始时间",    "datetime",  "",                                 "NULL"),    
					new DbColumn("预计完成时间",    "datetime",     "",                                 "NULL"),    
					new DbColumn("实际完成时间",    "datetime",          "",                                 "NULL"),    
					new DbColumn("现状标志",    "int",          "",                                "NULL"),   
				},
				Primary = "ID",
			}, 

            new DbTable
			{
				Name = "报表方案配置表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("查询数据库",    "varchar(100)",  "",                                 "NULL"),     
					new DbColumn("方案名",    "varchar(100)",  "",                                 "NULL"),    
					new DbColumn("方案分组",    "varchar(100)",  "",                                 "NULL"),    
					new DbColumn("导出方式",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("导出模板",    "varchar(200)",     "",                                 "NULL"),    
					new DbColumn("前端模板",    "varchar(200)",          "",                                 "NULL"),    
					new DbColumn("显示顺序",    "int",          "",                                "NULL"),   
					new DbColumn("排序字段",    "varchar(1000)",          "",                                "NULL"),   
				},
				Primary = "ID",
			}, 

            new DbTable
			{
				Name = "报表视图配置表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("方案名",    "varchar(100)",  "",                                 "NULL"),     
					new DbColumn("视图名",    "varchar(100)",  "",                                 "NULL"),    
					new DbColumn("表达式",    "varchar(max)",  "",                                 "NULL"),    
				},
				Primary = "ID",
			}, 

            new DbTable
			{
				Name = "报表视图子句配置表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("方案名",    "varchar(100)",  "",                                 "NULL"),     
					new DbColumn("视图名",    "varchar(100)",  "",                                 "NULL"),    
                    new DbColumn("子句名",    "varchar(100)",  "",                                 "NULL"),    
					new DbColumn("条件名",    "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("参数序号",    "int",  "",                                 "NULL"),    
					new DbColumn("表达式",    "varchar(max)",  "",                                 "NULL"),   
				},
				Primary = "ID",
			}, 

            new DbTable
			{
				Name = "报表条件配置表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("方案名",    "varchar(100)",  "",                                 "NULL"),     
					new DbColumn("条件名",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("别名",    "varchar(100)",  "",                                 "NULL"),    
					new DbColumn("形态",    "varchar(50)",  "",                                 "NULL"),    
					new DbColumn("单位",    "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("跨距",      "int",          "",                               "NULL"),
					new DbColumn("配置信息",    "varchar(500)", "",                              "NULL"),   
                    new DbColumn("预设值",      "varchar(50)",  "",                             "NULL"),
				},
				Primary = "ID",
			},

			new DbTable
			{
				Name = "设备养护配置表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("业务名称",    "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("任务编码前缀","varchar(50)",  "",                                 "NULL"),
					new DbColumn("计划养护类型", "varchar(100)", "",                                 "NULL"),
					new DbColumn("关联事件",    "varchar(500)", "",                                  "NULL"),
                    new DbColumn("站点",        "varchar(500)", "",                                  "NULL"),
					new DbColumn("设备台账表",  "varchar(100)", "",                                  "NULL"),
					new DbColumn("台账字段集",  "varchar(8000)","",                                  "NULL"),
                    new DbColumn("台账显示字段", "varchar(8000)", "",                                "NULL"),
                    new DbColumn("台账检索字段",       "varchar(8000)",   "",                              "NULL"),
                    new DbColumn("能否添加台账", "int",           "",                                 "NULL"),
                    new DbColumn("能否编辑台账", "int",           "",                                 "NULL"),
					new DbColumn("能否GIS分区",  "int",           "",                                 "NULL"),
					new DbColumn("能否同步数据", "int",           "",                                 "NULL"),
					new DbColumn("GIS图层",      "varchar(50)",   "",                                 "NULL"),
					new DbColumn("GIS条件",      "varchar(200)",  "",                                 "NULL"),
					new DbColumn("设备任务表",  "varchar(100)", "",                                  "NULL"),
					new DbColumn("任务字段集",  "varchar(8000)","",                                  "NULL"),
					new DbColumn("任务显示字段集", "varchar(8000)","",                               "NULL"),
					new DbColumn("任务审核列表字段", "varchar(8000)","",                                       "NULL"),
                    new DbColumn("手持任务列表字段", "varchar(8000)","",                                       "NULL"),
                    new DbColumn("手持任务列表字段描述", "varchar(8000)","",                                       "NULL"),

					new DbColumn("是否自动派发",  "int",           "",                                 "NULL"),
                    new DbColumn("能否退单",  "int",           "",                                 "NULL"),
                    new DbColumn("能否延期",        "int",          "",                               "NULL"),
                    new DbColumn("容忍延期天数", "int", "", "NULL"),
                    new DbColumn("任务生成时长", "int", "", "NULL"),
					new DbColumn("养护人员角色","varchar(500)",  "",                                 "NULL"),
					new DbColumn("添加到停气列表","int",  "",                                 "NULL"),
					new DbColumn("能否添加材料","int",  "",                                 "NULL"),
					new DbColumn("能否添加耗材","int",  "",                                 "NULL"),
					new DbColumn("基准时间字段","varchar(30)", "",                               "NULL"),
					new DbColumn("手持能否编辑台账","int", "",                               "NULL"),
                    new DbColumn("接口配置",    "varchar(100)", "",                              "NULL"),
				},
				Primary = "ID",
			},

			new DbTable
			{
				Name = "设备养护反馈配置表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("业务名称",    "varchar(50)",  "",                                 "NULL"),
					new DbColumn("反馈类型",    "varchar(50)",  "",                                 "NULL"),
					new DbColumn("设备名称",    "varchar(50)",  "",                                 "NULL"),
					new DbColumn("部件名称",    "varchar(50)",  "",                                 "NULL"),
					new DbColumn("养护内容",    "varchar(100)","",                                 "NULL"),
					new DbColumn("过滤条件字段","varchar(100)","",                                 "NULL"),
					new DbColumn("过滤条件值",  "varchar(100)","",                                 "NULL"),
					new DbColumn("设备反馈表",  "varchar(50)","",                                 "NULL"),
					new DbColumn("包含字段集",  "varchar(8000)","",                                "NULL"),
                    new DbColumn("排除字段集",  "varchar(8000)",  "",                             "NULL"),
					new DbColumn("前端列表字段","varchar(8000)","",                                "NULL"),
					new DbColumn("手持列表字段","varchar(8000)","",                                "NULL"),
					new DbColumn("周期",        "varchar(50)","",                                  "NULL"),
					new DbColumn("触发异常值",  "varchar(100)","",                                 "NULL"),
					new DbColumn("触发事件",    "varchar(50)","",                                  "NULL"),
					new DbColumn("触发事件字段集",  "varchar(500)","",                             "NULL"),
					new DbColumn("反馈角色",  "varchar(500)","",                                      "NULL"),
                    new DbColumn("是否允许多次反馈",     "int", "",                    "DEFAULT 0 NOT NULL"),
				},
				Primary = "ID",
			},
            
            new DbTable
			{
				Name = "设备关系配置表",
				Columns = new DbColumn[] {
					new DbColumn("ID",          "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
					new DbColumn("设备名称",    "varchar(50)",  "",                                 "NULL"),
					new DbColumn("设备台账表",  "varchar(50)",  "",                                 "NULL"), 
					new DbColumn("台账字段集",  "varchar(8000)","",                                  "NULL"),
					new DbColumn("台账显示字段集", "varchar(8000)","",                               "NULL"),
					new DbColumn("手持台账显示字段集", "varchar(8000)","",                               "NULL"),
					new DbColumn("GIS图层",      "varchar(50)",   "",                                 "NULL"),
					new DbColumn("GIS条件",      "varchar(50)",   "",                                 "NULL"),
					new DbColumn("父设备名称",   "varchar(200)",  "",                                 "NULL"),
					new DbColumn("业务类型",    "varchar(50)",  "",                                 "NULL"),
					new DbColumn("级别",      "int",           "",                                 "NULL"),
				},
				Primary = "ID",
			},
            
            new DbTable
			{
				Name = "工单事件辅助视图配置表",
				Columns = new DbColumn[] {
					new DbColumn("ID",                  "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
                    new DbColumn("事件名称",            "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("视图标签",            "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("视图模块",            "varchar(100)",  "",                                "NULL"),
                    new DbColumn("视图参数",            "varchar(50)", "",                                 "NULL"),
                    new DbColumn("手持视图标签",        "varchar(50)",  "",                                "NULL"),
                    new DbColumn("手持视图模块",        "varchar(100)", "",                            "NULL"),
                    new DbColumn("手持视图参数",        "varchar(50)",  "",                            "NULL"),
                    new DbColumn("显示顺序",            "int",          "",                                 "NULL"),
                    new DbColumn("上报视图",           "int",          "",                         "DEFAULT 1 NOT NULL"),
				},
				Primary = "ID",
			},

            new DbTable
			{
                Name = "工单设备反馈配置表",                                               
				Columns = new DbColumn[] {
                    new DbColumn("ID",                 "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
                    new DbColumn("图层名称",           "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("流程名称",           "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("节点名称",           "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("反馈表名",           "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("字段集",              "varchar(500)",  "",                               "NULL"),
                    new DbColumn("GIS图层",             "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("GIS过滤条件",       "varchar(200)", "",                                 "NULL"),
                    new DbColumn("触发异常值",          "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("触发事件",            "varchar(200)",  "",                                "NULL"),
                    new DbColumn("是否删除",            "int",          "",                                 "NULL"),
                    new DbColumn("分组类型",            "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("站点",               "varchar(200)", "",                                 "NULL"),
                    new DbColumn("顺序",              "int",                  "",                                "NULL"),
				},
				Primary = "ID",
			},

            new DbTable
			{
                Name = "工单设备编辑配置表",                                               
				Columns = new DbColumn[] {
                    new DbColumn("ID",                 "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
                    new DbColumn("图层名称",           "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("反馈表名",           "varchar(50)",  "",                                "NULL"),
                    new DbColumn("字段集",              "varchar(MAX)",  "",                               "NULL"),
                    new DbColumn("GIS图层",             "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("GIS过滤条件",       "varchar(200)", "",                                 "NULL"),
                    new DbColumn("图层类型",       "int", "",                                 "NULL"),
				},
				Primary = "ID",
			},

            new DbTable
			{
                Name = "工单台账模型配置表",                                               
				Columns = new DbColumn[] {
                    new DbColumn("ID",         "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
                    new DbColumn("业务类型",   "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("台账名称",   "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("台账表名",   "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("台账字段集", "varchar(8000)","",                                "NULL"),
                    new DbColumn("台账添加字段集", "varchar(8000)","",                            "NULL"),
                    new DbColumn("台账编辑字段集", "varchar(8000)","",                            "NULL"),
                    new DbColumn("前端显示字段集", "varchar(8000)","",                             "NULL"),
                    new DbColumn("手持显示字段集", "varchar(8000)","",                             "NULL"),
                    new DbColumn("接口配置",       "varchar(100)",  "",                            "NULL"),
                    new DbColumn("检索字段集",     "varchar(8000)","",                                 "NULL"),
                    new DbColumn("顺序",           "int",                  "",                        "NULL"),
				},
				Primary = "ID",
			},
			
			new DbTable
			{
                Name = "工单用户关注表",                                               
				Columns = new DbColumn[] {
                    new DbColumn("ID",                 "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
                    new DbColumn("用户ID",             "int",          "",                                 "NULL"),
                    new DbColumn("流程名称",           "varchar(200)", "",                                 "NULL"),
                    new DbColumn("工单编号",           "varchar(200)", "",                                 "NULL"),
				},
				Primary = "ID",
			}, 
			
			new DbTable
			{
                Name = "CIV_PATROL_LOG",	
				Columns = new DbColumn[] {
                    new DbColumn("ID",                 "bigint",       "IDENTITY(1,1)",                    "NOT NULL"),
                    new DbColumn("任务编号",           "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("上报日期",           "varchar(50)",  "",                                 "NULL"),
                    new DbColumn("日志描述",           "varchar(500)", "",                                 "NULL"),
                    new DbColumn("填报人员",           "varchar(50)",  "",                                 "NULL"),
				},
				Primary = "ID",
			},

			new DbTable
			{
                Name = "节假日申请表",	                                                                                  
				Columns = new DbColumn[] {
                new DbColumn("ID",        "bigint",        "IDENTITY(1,1)",        "NOT NULL"),
                new DbColumn("节假名称",   "varchar(100)", "",                    "NULL"),
                new DbColumn("节假日期",   "date",         "",                    "NULL"),
				},
				Primary = "ID",
			},
            
            new DbTable
			{
                Name = "CIV_PATROL_TASK",
				Columns = new DbColumn[] {
                new DbColumn("TaskState",  "varchar(100)", "",                    "NULL"),
				},
				Primary = "ID",
			},
			
			new DbTable
			{
                Name = "设备养护审核表",
				Columns = new DbColumn[] {
                new DbColumn("送审名称",  "varchar(max)", "",                    "NULL"),
				},
			},

            new DbTable
            {
                Name = "CIV_MAP_MOBILE",
                Columns = new DbColumn[]{
                    new DbColumn("ID","int","IDENTITY(1,1)"," NOT NULL"),
                    new DbColumn("Name","varchar(100)","","NOT NULL"),
                    new DbColumn("MapConfig","varchar(max)","","NOT NULL"),
                    new DbColumn("ClientType","varchar(20)","", " NOT NULL"),
                    new DbColumn("TransParamConfig","varchar(1500)","","NULL")
                },
				Primary = "ID",
            },           
        };

        /// <summary>
        /// 检查工作流数据表, v5.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool CheckTables(out string message)
        {
            // result is set to true when any step reports failure, and the method returns its
            // negation, so a return of true means no step failed.
            bool result = false;
            List<DbTable> tables = new List<DbTable>();
            // System tables are checked before event tables, and the report text follows this
            // order.
            tables.AddRange(SystemTables);
            // GetEventTables swallows its own errors and may return fewer tables or none, in which
            // case those event tables are simply absent from the check.
            tables.AddRange(GetEventTables());
            message = "";
            foreach (var table in tables)
            {
                // CheckTableAndColumns returns false only for a missing table flagged CanntFix.
                // Missing columns and type or length differences go into message while it still
                // returns true. This method can therefore return true together with a non-empty
                // report, and callers must read message to learn what the fix would change.
                if (!CheckTableAndColumns(table, ref message))
                    result = true;
            }

            // CheckPatrolTables resets and refills the shared patrol flags that a later FixTables
            // or FixWeb5Tables call reads. It returns true whenever it completes. A database error
            // inside it is not caught here and leaves this method as an exception.
            if (!CheckPatrolTables(ref message))
                result = true;

            return !result;
        }

        /// <summary>
        /// 修复工作流数据表, v5.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool FixTables(out string message)
        {
            // Same convention as CheckTables: true means no step failed. Every step here changes
            // the schema.
            bool result = false;
            List<DbTable> tables = new List<DbTable>();
            tables.AddRange(SystemTables);
            tables.AddRange(GetEventTables());
            message = "";
            foreach (var table in tables)
            {
                // The arguments allow type changes but forbid shortening, so only columns that are
                // shorter than declared are widened. FixTableAndColumns decides its answer from
                // whether the whole accumulated message is empty. After one table appends an
                // error, every later table also reports false, although each later table is still
                // processed.
                if (!FixTableAndColumns(table, ref message,true,false))
                    result = true;
            }

            // No check runs here first, so the patrol repair acts on whatever flags the last
            // CheckTables or CheckWeb5Tables call left set.
            if (!FixPatrolTables(ref message))
                result = true;

            return !result;
        }

        /// <summary>
        /// 检查5.6.0+工作流数据表.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool CheckWeb5Tables(out string message)
        {
            // Same true-means-no-failure convention as CheckTables, over a wider set of tables
            // plus the stored procedures.
            bool result = false;
            List<DbTable> tables = new List<DbTable>();
            message = "";
            List<string> solutionTables = new List<string>();
            REST rest = new REST();
            // The database settings returned by the REST helper are reused below, when the stored
            // procedure scripts are compared with the procedures already in that database.
            var config = rest.S_GetDataBaseConfigResult("");
            // message is passed as an out argument here, so the empty string assigned above is
            // replaced by whatever this call writes, and the rest of the report is appended after
            // that text.
            solutionTables = rest.GetSolutionDbTableList(config, out message);

            // Web5Tables are reported first, then the system tables, then the event tables
            // discovered at runtime.
            tables.AddRange(Web5Tables);
            tables.AddRange(SystemTables);
            tables.AddRange(GetEventTables());
            // Each solution table that is neither in NotFixTables nor already declared is added by
            // name only, and with Columns left null CheckTableAndColumns only tests that it
            // exists. Example: a list of CIV_WEBSITES, T1 and CIV_NOW_LANDFLOWGLOB adds only T1,
            // because the first is declared in Web5Tables and the last is excluded.
            foreach (var tableName in solutionTables)
            {
                // FindIndex compares names with ==, which is case-sensitive, so a solution name
                // that differs from a declared table only in case is added a second time as a
                // name-only entry.
                if (!NotFixTables.Contains(tableName) && tables.FindIndex(t => t.Name == tableName) < 0)
                {
                    tables.Add(new DbTable
                    {
                        Name = tableName,
                    });
                }
            }
            foreach (var table in tables)
            {
                if (!CheckTableAndColumns(table, ref message))
                    result = true;
            }

            // Resets and refills the patrol flags, which FixWeb5Tables later reads.
            if (!CheckPatrolTables(ref message))
                result = true;
            // Adds one line for each stored procedure whose script is in the install folder but
            // whose name is absent from the database. It does not make the result false.
            if (!CheckFixProcess(config, ref message))
                result = true;
            return !result;
        }

        /// <summary>
        /// 修复5.6.0+工作流数据表.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool FixWeb5Tables(out string message)
        {
            // Same true-means-no-failure convention. The upgrade call, the table fixes, the patrol
            // repair and the procedure scripts run in that order.
            bool result = false;
            List<DbTable> tables = new List<DbTable>();
            message = "";
            REST rest = new REST();
            var config = rest.S_GetDataBaseConfigResult("");
            // The upgrade call receives the connection details from config and the NotFixTables
            // list before any table is fixed here.
            var result1 = rest.S_DatabaseUpgradeBaseResult(config.ip, config.dbName, config.userName, config.password,NotFixTables);
            // A failed upgrade replaces message with its text and marks the result failed, but the
            // method goes on. Because message is now non-empty, each FixTableAndColumns call below
            // returns false even when its own work succeeds, though each one still runs.
            if (!result1.GetMe)
            {
                result = true;
                message = result1.Say.Message;
            }
            // The fix order is system tables, event tables, then Web5Tables. Unlike the check,
            // name-only solution tables are not added to this list.
            tables.AddRange(SystemTables);
            tables.AddRange(GetEventTables());
            tables.AddRange(Web5Tables);
            foreach (var table in tables)
            {
                // Uses the default arguments, so types may change and lengths are only ever
                // widened.
                if (!FixTableAndColumns(table, ref message))
                    result = true;
            }

            // Needs a CheckWeb5Tables or CheckTables call earlier in the same process. Otherwise
            // every patrol flag is false and nothing is changed.
            if (!FixPatrolTables(ref message))
                result = true;
            // Runs the script of each stored procedure that is missing from the database. It
            // returns true whenever it returns, so script problems there do not change the result.
            if (!FixProcess(config, ref message))
                result = true;
            return !result;
        }

        /// <summary>
        /// Builds the list of event main tables to compare from 工单事件配置表. Each entry gets the shared
        /// template columns and ID key, so every event table is expected to carry the same columns.
        /// </summary>
        public static DbTable[] GetEventTables()
        {
            List<DbTable> result = new List<DbTable>();
            try
            {
                // Uses the workflow connection string, the same database every other table check
                // here targets.
                using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        // The join with sys.tables keeps only configured names that exist as
                        // tables, so a configured but missing table is neither reported nor
                        // created. A name configured in two rows comes back twice and is then
                        // checked or fixed twice.
                        cmd.CommandText = "select 事件主表 from 工单事件配置表, sys.tables where 事件主表 = sys.tables.name";
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                result.Add(new DbTable
                                {
                                    Name = Convert.ToString(reader["事件主表"]),
                                    Columns = EventTableTmpl.Columns,
                                    Primary = "ID",
                                });
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // Any exception above is swallowed, so the array holds only the rows read before a
            // failure, or none. An empty result can come either from an empty configuration or
            // from a failed query.
            return result.ToArray();
        }

        /// <summary>
        /// 【显示用】检查工作流巡检表是否正常
        /// </summary>
        /// <param name="message">没有通过检查的修复项</param>
        /// <returns></returns>
        public static bool CheckPatrolTables(ref string message)
        { 
           // The flags are replaced before checking, so a finding from an earlier run cannot
           // linger. Every flag set after this point comes from the queries below.
           patrolTableIndexAndPK = new PatrolTableIndexAndPK();
           // One connection serves all four table sections, and each section runs only if its
           // table exists.
           using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {   
                    // s1 to s4 collect the findings for CIV_PATROL_TASK_POINT, PATROLSTATISTICS,
                    // PATROLHISTORY and LANDFLOWGLOB. Each one gets a bracketed table header only
                    // when it holds at least one finding.
                    string s1 = "";
                    string s2 = "";
                    string s3 = "";
                    string s4 = "";
            
                    //  判断数据表是否存在，数据表是否存在
                    cmd.CommandText = "SELECT  * FROM dbo.SysObjects WHERE name = 'CIV_PATROL_TASK_POINT'";
                    // ExecuteScalar returns null when the query yields no rows, so a non-null
                    // value means some object with this name exists in dbo.SysObjects. The lookup
                    // is by name alone, not by object type.
                    if (cmd.ExecuteScalar() != null)
                    {
                        //  数据表存在，检查 索引 和 主键 是否存在
                        //  检查是否有Radius字段
                        cmd.CommandText = "select * from syscolumns where id=object_id('CIV_PATROL_TASK_POINT') and name='Radius'";
                        // Looks for a Radius column in syscolumns. If it is absent, the flag is
                        // set that makes the fix add Radius INT NULL.
                        if (cmd.ExecuteScalar() == null)
                        {
                            s1 += "    补充字段： Radius \n";
                            patrolTableIndexAndPK.alterFiledRadius = true;
                        }
                        //  检查 CIV_PATROL_TASK_POINT[上报表] 主键
                        cmd.CommandText = "SELECT * FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE WHERE TABLE_NAME = 'CIV_PATROL_TASK_POINT' and COLUMN_NAME = 'ID'";
                        // KEY_COLUMN_USAGE lists the columns that take part in key constraints, so
                        // any constraint on ID counts as present here, not only a primary key.
                        if (cmd.ExecuteScalar() == null)
                        {
                            s1 += "    创建主键 PK_CIV_PATROL_TASK_POINT 主键字段： ID \n";
                            patrolTableIndexAndPK.createPK = true;
                        }
                        //  检查 CIV_PATROL_TASK_POINT[上报表] 聚集索引 TaskID
                        cmd.CommandText = "select name from sys.columns \r\n" +
                                                "where column_id in(\r\n\t" +
                                                "select column_id from sys.index_columns \r\n\t" +
                                                "where index_id in(\r\n\t\t" +
                                                "select index_id from sys.indexes \r\n\t\t    " +
                                                "where object_id in(\r\n" +
                                                "               select object_id from sys.tables \r\n" +
                                                "               where name='CIV_PATROL_TASK_POINT') \r\n\t\t" +
                                                "and name = 'TaskID') \r\n\t" +
                                                "and object_id = object_id('CIV_PATROL_TASK_POINT')) \r\n" +
                                                "and object_id = object_id('CIV_PATROL_TASK_POINT')";
                        // The nested query returns the columns of an index named TaskID on this
                        // table. Only the name is looked for, and whether that index is clustered
                        // is not tested. A clustered index on TaskID under another name therefore
                        // still sets the flag. The fix step then inspects the actual clustered
                        // index before changing anything.
                        if (cmd.ExecuteScalar() == null)
                        {
                            s1 += "    建立 聚集索引 TaskID 索引字段： TaskID \n";
                            patrolTableIndexAndPK.createIndex_TakID = true;
                        }
                        // Wraps the findings in a header: the line [CIV_PATROL_TASK_POINT]:
                        // followed by the indented items and a blank line.
                        if (!string.IsNullOrEmpty(s1))
                            s1 = "[CIV_PATROL_TASK_POINT]: \n" + s1 + "\n";
                    }
                    //  判断数据表是否存在，数据表是否存在
                    cmd.CommandText = "SELECT  * FROM dbo.SysObjects WHERE name = 'PATROLSTATISTICS'";
                    if (cmd.ExecuteScalar() != null)
                    {
                        //  数据表存在，检查 索引 和 主键 是否存在
                        cmd.CommandText = "";
                        //  检查 PATROLSTATISTICS[总览表] 非聚集索引 用户日期
                        cmd.CommandText = "SELECT * FROM sys.indexes WHERE object_id = OBJECT_ID('PATROLSTATISTICS', N'U') and NAME = '用户日期'";
                        // The nonclustered index is recognised by its name 用户日期 only.
                        if (cmd.ExecuteScalar() == null)
                        {
                            s2 += "    建立 非聚集索引 用户日期 索引字段： 用户编号，在线日期 \n";
                            patrolTableIndexAndPK.createIndex_UserTime = true;
                        }
                        

                        
                        //  检查 PATROLSTATISTICS[总览表] 聚集索引 在线日期
                        cmd.CommandText = "SELECT * FROM sys.indexes WHERE object_id = OBJECT_ID('PATROLSTATISTICS', N'U') and type_desc = 'CLUSTERED'";
                        // Unlike the name lookup above, this looks for any index of the clustered
                        // type. A clustered index under any name satisfies it, and the flag then
                        // stays false.
                        if (cmd.ExecuteScalar() == null)
                        {
                            s2 += "    建立 聚集索引 在线日期 索引字段： 在线日期 \n";
                            patrolTableIndexAndPK.createIndex_OnlineTime = true;
                        }

                        
                        
                        if (!string.IsNullOrEmpty(s2))
                            s2 = "[PATROLSTATISTICS]: \n" + s2 + "\n";
                    }
                    //  判断数据表是否存在，数据表是否存在
                    cmd.CommandText = "SELECT  * FROM dbo.SysObjects WHERE name = 'PATROLHISTORY'";
                    if (cmd.ExecuteScalar() != null)
                    {
                        //  数据表存在，检查 索引 和 主键 是否存在
                        //  检查 PATROLHISTORY[操作日志表] 聚集索引 PATROLERID
                        cmd.CommandText = "SELECT * FROM sys.indexes WHERE object_id = OBJECT_ID('PATROLHISTORY', N'U') and NAME = 'PATROLERID'";
                        // Looks for an index named PATROLERID. Its kind is not checked.
                        if (cmd.ExecuteScalar() == null)
                        {
                            s3 += "    建立 聚集索引 PATROLERID 索引字段： PATROLERID \n";
                            patrolTableIndexAndPK.createIndex_PatrolerID = true;
                        }
                        if (!string.IsNullOrEmpty(s3))
                            s3 = "[PATROLHISTORY]: \n" + s3 + "\n";
                    }
                    //  Index_004 - LANDFLOWGLOB
                    cmd.CommandText = "SELECT  * FROM dbo.SysObjects WHERE name = 'LANDFLOWGLOB'";
                    // Two nonclustered indexes are checked by name, and each missing one gets its
                    // own flag, so the fix can create them independently.
                    if (cmd.ExecuteScalar() != null)
                    {
                        //  数据表存在，检查 索引 和 主键 是否存在
                        //  检查 LANDFLOWGLOB 非聚集索引  MI_LANDFLOWGLOB_DONESTEP
                        cmd.CommandText = "SELECT * FROM sys.indexes WHERE object_id = OBJECT_ID(N'[dbo].[LANDFLOWGLOB]') AND name = N'MI_LANDFLOWGLOB_DONESTEP'";
                        if (cmd.ExecuteScalar() == null)
                        {
                            s4 += "    建立 非聚集索引 [MI_LANDFLOWGLOB_DONESTEP] 索引字段： 承办人ID，现状标志，历史标志，已办事件\n";
                            patrolTableIndexAndPK.createIndex_MI_LANDFLOWGLOB_DONESTEP = true;
                        }
                        //  检查 LANDFLOWGLOB 非聚集索引  MI_LANDFLOWGLOB_NEXTSTEP
                        cmd.CommandText = "SELECT * FROM sys.indexes WHERE object_id = OBJECT_ID(N'[dbo].[LANDFLOWGLOB]') AND name = N'MI_LANDFLOWGLOB_NEXTSTEP'";
                        if (cmd.ExecuteScalar() == null)
                        {
                            s4 += "    建立 非聚集索引 [MI_LANDFLOWGLOB_NEXTSTEP] 索引字段： 现状标志，历史标志\n";
                            patrolTableIndexAndPK.createIndex_MI_LANDFLOWGLOB_NEXTSTEP = true;
                        }

                        if (!string.IsNullOrEmpty(s4))
                            s4 = "[LANDFLOWGLOB]: \n" + s4 + "\n";
                    }
                    
                    // The four blocks are joined and trimmed, which removes the blank line after
                    // the last block, and then appended to whatever message already holds. A
                    // single newline is added when the whole message is non-empty, so it is also
                    // added when only earlier text exists.
                    message += (s1 + s2 + s3 + s4).Trim();
                    if (!string.IsNullOrEmpty(message))
                        message += "\n";


                }
            }
            // Findings never make this return false. They reach the caller only through message
            // and the flags, while a database error in the queries above propagates as an
            // exception.
            return true;
        }

        /// <summary>
        /// 【修复用】修复工作流巡检表相关
        /// </summary>
        public static bool FixPatrolTables(ref string message)
        {
            // Steps run in a fixed order on one connection: the Radius column, the primary key,
            // the TaskID clustered index, the PATROLSTATISTICS indexes, the PATROLHISTORY index,
            // then the LANDFLOWGLOB indexes. The first step that throws appends its error and
            // returns false. Later steps are then skipped and the flags stay set.
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    //  补充 Radius 字段
                    try
                    {
                        // CommandText is cleared before each step so the += below starts from
                        // empty. A step whose flag is false runs nothing.
                        cmd.CommandText = "";
                        if (patrolTableIndexAndPK.alterFiledRadius)
                        {
                            // Radius is added as nullable, so existing rows need no value.
                            cmd.CommandText += "ALTER TABLE [dbo].[CIV_PATROL_TASK_POINT] ADD Radius INT NULL;";
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception e)
                    {
                        message += "[CIV_PATROL_TASK_POINT] 补充字段时发生错误: " + e.Message + "。\n";
                        return false;
                    }

                    //  修复 CIV_PATROL_TASK_POINT[上报表] 主键
                    try
                    {
                        cmd.CommandText = "";
                        if (patrolTableIndexAndPK.createPK)
                        {
                            // The key is NONCLUSTERED, so it does not take the table's single
                            // clustered slot, which the TaskID step needs.
                            cmd.CommandText += "ALTER TABLE [dbo].[CIV_PATROL_TASK_POINT] ADD CONSTRAINT [PK_CIV_PATROL_TASK_POINT] PRIMARY KEY NONCLUSTERED \r\n" +
                                                    "(\r\n" +
                                                        "[ID] ASC\r\n" +
                                                    ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, \r\n" +
                                                    "ONLINE = OFF,ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY];";
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception e)
                    {
                        message += "[CIV_PATROL_TASK_POINT] 创建主键时发生错误: " + e.Message + "。\n";
                        return false;
                    }
                    //  修复 CIV_PATROL_TASK_POINT[上报表] 聚集索引
                    try
                    {
                        cmd.CommandText = "";
                        if (patrolTableIndexAndPK.createIndex_TakID)
                        {
                            //设计到建聚集索引时，修复方式为把原来的聚集索引删除，重新建立聚集索引
                            cmd.CommandText = "SELECT * FROM sys.indexes " +
                                                "WHERE object_id = OBJECT_ID('CIV_PATROL_TASK_POINT', N'U') and type_desc = 'CLUSTERED'";
                            // The check only noted that no index is named TaskID. The repair first
                            // asks whether the table has any clustered index, since a table can
                            // hold only one.
                            if (cmd.ExecuteScalar() == null)
                            {
                                // No clustered index exists, so TaskID can be created directly.
                                // The create text is appended to the lookup query still in
                                // CommandText, so the batch executed below runs that query once
                                // more and then creates the index.
                                cmd.CommandText += "CREATE CLUSTERED INDEX [TaskID] ON [dbo].[CIV_PATROL_TASK_POINT] \r\n" +
                                                    "(\r\n\t" +
                                                    "[TaskID] DESC\r\n" +
                                                    ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF,SORT_IN_TEMPDB = OFF,IGNORE_DUP_KEY = OFF, \r\n" +
                                                    "DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY];";
                                cmd.CommandText += "\n";
                            }
                            else {
                                // A clustered index exists, and this reads the name of its key
                                // column. ExecuteScalar returns a single value, so for a
                                // multi-column clustered index only one of its column names is
                                // seen.
                                cmd.CommandText = "select name from sys.columns \r\n" +
                                                        "where column_id in(\r\n\t" +
                                                        "select column_id from sys.index_columns \r\n\t" +
                                                        "where index_id in(\r\n\t\t" +
                                                        "select index_id from sys.indexes \r\n\t\t    " +
                                                        "where object_id in(\r\n" +
                                                        "                    select object_id from sys.tables \r\n" +
                                                        "                    where name='CIV_PATROL_TASK_POINT') \r\n\t\t" +
                                                        "and type_desc = 'CLUSTERED') \r\n\t" +
                                                        "and object_id = object_id('CIV_PATROL_TASK_POINT')) \r\n" +
                                                        "and object_id = object_id('CIV_PATROL_TASK_POINT')";

                                // If that column is already TaskID, nothing is rebuilt, whatever
                                // the index is called.
                                Object obj = cmd.ExecuteScalar();
                                //TaskID 作为聚集索引字段，上报表，如果 2016 年 12 月 30 号之前创建了检查任务，需要把原来的索引删除，创建新索引。
                                if (obj.ToString() != "TaskID")
                                {
                                    // The displaced key column is kept so the old index can be
                                    // recreated on it below. Example: a clustered primary key PK_A
                                    // on ID becomes one batch that drops PK_A, adds PK_A back as a
                                    // nonclustered primary key on ID, and creates the clustered
                                    // TaskID index.
                                    String name = obj.ToString();

                                    // The existing clustered index may have any name and may be the
                                    // primary key, so its real name and kind are read first.
                                    cmd.CommandText = "SELECT name, is_primary_key FROM sys.indexes " +
                                                        "WHERE object_id = OBJECT_ID('CIV_PATROL_TASK_POINT', N'U') and type_desc = 'CLUSTERED'";
                                    String indexName;
                                    bool isPrimaryKey;
                                    using (SqlDataReader reader = cmd.ExecuteReader())
                                    {
                                        // The result of Read is not tested. This relies on the
                                        // clustered index found just above still being present on
                                        // the same connection.
                                        reader.Read();
                                        indexName = reader.GetString(0);
                                        isPrimaryKey = reader.GetBoolean(1);
                                    }

                                    // Only one clustered index can exist per table, so the old one
                                    // is dropped before TaskID is created.
                                    if (isPrimaryKey)
                                        cmd.CommandText = "ALTER TABLE [dbo].[CIV_PATROL_TASK_POINT] DROP CONSTRAINT [" + indexName + "];" + "\n";
                                    else
                                        cmd.CommandText = "drop index CIV_PATROL_TASK_POINT.[" + indexName + "];" + "\n";
                                    // The old key is recreated under the same name, as a nonclustered
                                    // primary key when it was one, otherwise as a descending
                                    // nonclustered index. Lookups on that column keep an index
                                    // after the clustered slot is given to TaskID.
                                    if (isPrimaryKey)
                                        cmd.CommandText += "ALTER TABLE [dbo].[CIV_PATROL_TASK_POINT] ADD CONSTRAINT [" + indexName + "] PRIMARY KEY NONCLUSTERED \r\n" +
                                                    "(\r\n\t" +
                                                    "["+name+"] ASC\r\n" +
                                                    ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, \r\n" +
                                                    "ONLINE = OFF,ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY];";
                                    else
                                        cmd.CommandText += "CREATE NONCLUSTERED INDEX [" + indexName + "] ON [dbo].[CIV_PATROL_TASK_POINT] \r\n" +
                                                    "(\r\n\t" +
                                                    "["+name+"] DESC\r\n" +
                                                    ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF,SORT_IN_TEMPDB = OFF,IGNORE_DUP_KEY = OFF, \r\n" +
                                                    "DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY];";
                                    cmd.CommandText += "\n";

                                    // TaskID is created clustered in descending order, the same
                                    // definition used when no clustered index existed.
                                    cmd.CommandText += "CREATE CLUSTERED INDEX [TaskID] ON [dbo].[CIV_PATROL_TASK_POINT] \r\n" +
                                                    "(\r\n\t" +
                                                    "[TaskID] DESC\r\n" +
                                                    ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF,SORT_IN_TEMPDB = OFF,IGNORE_DUP_KEY = OFF, \r\n" +
                                                    "DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY];";
                                    cmd.CommandText += "\n";


                                }
                            }
                        }
                        // A single ExecuteNonQuery sends the whole assembled batch, so the drop,
                        // the re-creation and the new clustered index share one error message.
                        // When TaskID already leads the clustered index, CommandText still holds
                        // the column lookup, which simply runs again here.
                        if(!string.IsNullOrEmpty(cmd.CommandText))
                            cmd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        message += "[CIV_PATROL_TASK_POINT] 创建索引时发生错误: " + e.Message + "。\n";
                        return false;
                    }


                    //  修复 PATROLSTATISTICS[总览表] 聚集索引 在线日期
                    try
                    {
                        // Both PATROLSTATISTICS statements can go into one batch, and a failure in
                        // either reports the single error below and returns false.
                        cmd.CommandText = "";
                        //2017年3月10日 10:50:20 索引优化
                        //  修复 PATROLSTATISTICS[总览表] 非聚集索引 用户日期
                        if (patrolTableIndexAndPK.createIndex_UserTime)
                        {
                            // Keyed on 用户编号 ascending, then 在线日期 descending, so rows for one user
                            // are ordered from the newest date.
                            cmd.CommandText += "CREATE NONCLUSTERED INDEX [用户日期] ON [dbo].[PATROLSTATISTICS] \r\n" +
                                                    "(\r\n\t" +
                                                        "[用户编号] ASC,\r\n\t" +
                                                        "[在线日期] DESC\r\n" +
                                                    ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF,\r\n" +
                                                    "DROP_EXISTING = OFF,ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY];";
                            cmd.CommandText += "\n";
                        }
                        //  修复 PATROLSTATISTICS[总览表] 聚集索引 在线日期
                        if (patrolTableIndexAndPK.createIndex_OnlineTime)
                        {
                            // Named 在线日期. The check accepted a clustered index of any name, so
                            // this statement only runs when the table had no clustered index at
                            // all.
                            cmd.CommandText += "CREATE CLUSTERED INDEX [在线日期] ON [dbo].[PATROLSTATISTICS] \r\n" +
                                                    "(\r\n\t" +
                                                        "[在线日期] ASC\r\n" +
                                                    ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, \r\n" +
                                                    "DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY];";
                            cmd.CommandText += "\n";
                        }
                        if (!string.IsNullOrEmpty(cmd.CommandText))   
                            cmd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        message += "[PATROLSTATISTICS] 创建索引时发生错误: " + e.Message + "。\n";
                        return false;
                    }

                    //  修复 PATROLHISTORY[人员总览] 聚集索引 PATROLERID
                    try
                    {
                        cmd.CommandText = "";
                        if (patrolTableIndexAndPK.createIndex_PatrolerID)
                        {
                            // PATROLERID becomes the clustered index of PATROLHISTORY. The check
                            // only looked for an index by this name, so if another clustered index
                            // already exists, the server rejects this statement and the method
                            // returns false.
                            cmd.CommandText += "CREATE CLUSTERED INDEX [PATROLERID] ON [dbo].[PATROLHISTORY] \r\n" +
                                                    "(\r\n\t" +
                                                        "[PATROLERID] ASC\r\n" +
                                                    ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, \r\n" +
                                                    "DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY];";
                            cmd.CommandText += "\n";
                        }
                        if (!string.IsNullOrEmpty(cmd.CommandText))   
                            cmd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        message += "[PATROLHISTORY] 创建索引时发生错误: " + e.Message + "。\n";
                        return false;
                    }
                    try
                    {
                        // The two LANDFLOWGLOB indexes are created by separate commands, each
                        // assigned rather than appended. If the second one fails, the first one
                        // stays in place.
                        cmd.CommandText = "";
                        if (patrolTableIndexAndPK.createIndex_MI_LANDFLOWGLOB_DONESTEP)
                        {
                            // The key columns 承办人ID, 现状标志, 历史标志 and 已办事件 serve lookups filtered on
                            // those fields. The INCLUDE list stores the other listed columns in
                            // the index leaf, so such queries can be answered without reading the
                            // table rows.
                            cmd.CommandText = "CREATE NONCLUSTERED INDEX [MI_LANDFLOWGLOB_DONESTEP] ON [dbo].[LANDFLOWGLOB] \r\n" +
                                                    "(\r\n\t" +
                                                        "[承办人ID] ASC,\r\n\t" +
                                                        "[现状标志] ASC,\r\n\t" +
                                                        "[历史标志] ASC,\r\n\t" +
                                                        "[已办事件] ASC\r\n" +
                                                    ")\r\n" +
                                                    "INCLUDE \r\n" +
                                                    "(\r\n" +
                                                        "[ID0],\r\n" +
                                                        "[案件编号],\r\n" +
                                                        "[流程ID],\r\n" +
                                                        "[活动ID],\r\n" +
                                                        "[承办时间],\r\n" +
                                                        "[移交方向],\r\n" +
                                                        "[办结时间]\r\n" +
                                                    ") WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, \r\n" +
                                                    "IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, \r\n" +
                                                    "ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]";
                            
                            // ExecuteScalar runs the DDL statement here, and its null return is
                            // ignored.
                            cmd.ExecuteScalar();
                        }
                        if (patrolTableIndexAndPK.createIndex_MI_LANDFLOWGLOB_NEXTSTEP)
                        {
                            // Keys only on 现状标志 and 历史标志, and includes PRESTEP among the stored
                            // columns.
                            cmd.CommandText = "CREATE NONCLUSTERED INDEX [MI_LANDFLOWGLOB_NEXTSTEP] ON [dbo].[LANDFLOWGLOB] \r\n" +
                                                    "(\r\n\t" +
                                                        "[现状标志] ASC,\r\n\t" +
                                                        "[历史标志] ASC\r\n" +
                                                    ")\r\n" +
                                                    "INCLUDE \r\n" +
                                                    "( \r\n" +
                                                        "[ID0],\r\n" +
                                                        "[案件编号],\r\n" +
                                                        "[流程ID],\r\n" +
                                                        "[活动ID],\r\n" +
                                                        "[PRESTEP]\r\n" +
                                                    ") WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, \r\n" +
                                                    "IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, \r\n" +
                                                    "ALLOW_PAGE_LOCKS  = ON) ON [PRIMARY]";
                            cmd.ExecuteScalar();
                        }
                        
                    }
                    catch (Exception e)
                    {
                        message += "[LANDFLOWGLOB] 创建索引时发生错误: " + e.Message + "。\n";
                        return false;
                    }
                }
            }
            // Every step succeeded, so the flags are cleared. A second fix without a new check
            // therefore changes nothing.
            patrolTableIndexAndPK = new PatrolTableIndexAndPK();
            return true;
        }

        /// <summary>
        /// 修复数据表, v5.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool FixTableAndColumns(DbTable table, ref string message, bool allowChangeColumnType = true, bool allowReduceColumnLength = false)
        {
            // Each table opens its own connection. A missing table is created whole from its
            // definition. An existing table gets missing columns added, mismatched types altered
            // when allowChangeColumnType is true, and var-type lengths changed as
            // allowReduceColumnLength permits.
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select name from sys.tables where name = @tableName";
                    // The parameter stays on the command and is reused by the column query below,
                    // which also filters on @tableName. A null Name is sent as an empty string.
                    cmd.Parameters.AddWithValue("@tableName", table.Name ?? "");
                    if (cmd.ExecuteScalar() == null)
                    {
                        // A table flagged CanntFix is never created here. The caller gets false
                        // and a message saying the workflow must be initialised first.
                        if (table.CanntFix)
                        {
                            message += "[" + table.Name + "] 不支持创建: 请先初始化工作流\n";
                            return false;
                        }
                        try
                        {
                            // The table's string form is executed as its creation statement.
                            // Column comparison is skipped afterwards, because the new table comes
                            // from this same definition.
                            cmd.CommandText = table.ToString();
                            cmd.ExecuteNonQuery();
                        }
                        catch (Exception e)
                        {
                            message += "[" + table.Name + "] 创建时发生错误: " + e.Message + "\n";
                        }
                        // Returns true even when creation failed. The error is kept only in
                        // message, where the final IsNullOrEmpty test of this and later calls will
                        // see it.
                        return true;
                    }
                    // Name-only tables, such as the solution tables, stop after the existence
                    // step.
                    if (table.Columns == null || table.Columns.Length < 1)
                        return true;
                    string columns = "";
                    foreach (var column in table.Columns)
                    {
                        // Builds a quoted list for the IN filter. For example, columns ID and 表名
                        // give 'ID','表名'. The names are inserted as text, not as parameters.
                        columns += string.Format("'{0}',", column.Name);
                    }
                    columns = columns.TrimEnd(',');
                    cmd.CommandText = "select COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH from information_schema.columns\n";
                    cmd.CommandText += "where TABLE_NAME = @tableName\n";
                    cmd.CommandText += "\tand COLUMN_NAME in (" + columns + ")\n";
                    List<DbColumn> foundColumns = new List<DbColumn>();
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each found column starts from DATA_TYPE, for example varchar. The
                            // length is appended only for types containing var, giving for example
                            // varchar(50) or nvarchar(255). A max-length column reports -1 and
                            // becomes varchar(-1). Other types, such as int, text or decimal, keep
                            // the bare name.
                            var column = new DbColumn(
                                Convert.ToString(reader["COLUMN_NAME"]),
                                Convert.ToString(reader["DATA_TYPE"]), "", "NULL");
                            if (column.Type.Contains("var") && reader["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value)
                                column.Type = string.Format("{0}({1})", column.Type, reader["CHARACTER_MAXIMUM_LENGTH"]);
                            foundColumns.Add(column);
                        }
                    }
                    List<DbColumn> newColumns = new List<DbColumn>();
                    // 找出相同字段名中类型不同的字段.
                    List<DbColumn> differentTypeColumns = new List<DbColumn>();
                    // 找出相同字段名中长度不同的字段.
                    List<DbColumn> differentLengthColumns = new List<DbColumn>();
                    // Declared columns are matched to found ones by case-insensitive name. A
                    // declared column with no match is queued for adding.
                    foreach (var column in table.Columns)
                    {
                        DbColumn foundColumn = null;
                        foreach (var c in foundColumns)
                        {
                            if (string.Compare(column.Name, c.Name, true) == 0)
                            {
                                foundColumn = c;
                                break;
                            }
                        }
                        if (foundColumn == null)
                        {
                            newColumns.Add(column);
                            continue;
                        }
                        int foundLength;
                        string foundType;
                        int length;
                        string type;
                        // ParseColumnType splits both types. Example: declared varchar(500) gives
                        // varchar and 500, while found varchar(-1) gives varchar and -1, which the
                        // next test skips. Declared varchar(max) gives varchar(max) with length 0,
                        // so against a found varchar(100) the names differ and the column is
                        // queued for a type change to varchar(max).
                        ParseColumnType(column.Type, out type, out length);
                        ParseColumnType(foundColumn.Type, out foundType, out foundLength);
                        // A column that is already max length reports -1 and is left alone, as in
                        // CheckTableAndColumns.
                        if (foundLength == -1)
                            continue;
                        // Type names are compared with !=, which is case-sensitive. A declared
                        // varchar(MAX) keeps that spelling and differs from every found sized
                        // varchar.
                        if (foundType != type)
                        {
                            differentTypeColumns.Add(column);
                            continue;
                        }
                        if (type.Contains("var"))
                        {
                            // With allowReduceColumnLength set, any length difference is queued.
                            // Otherwise only a found length shorter than the declared one is
                            // queued. Example: declared varchar(500) is widened over a found
                            // varchar(100), but is left as it is over a found varchar(1000) unless
                            // reducing is allowed.
                            if (allowReduceColumnLength)
                            {
                                if (foundLength != length)
                                    differentLengthColumns.Add(column);
                            }else
                            {
                                if (foundLength < length)
                                    differentLengthColumns.Add(column);
                            }
                        }
                    }
                    // 补充新字段.
                    if (newColumns.Count > 0)
                    {
                        try
                        {
                            // All new columns go into one ALTER TABLE ... ADD statement, with the
                            // trailing comma and newline trimmed. A failure therefore adds none of
                            // them and records one error.
                            cmd.CommandText = "alter table " + table.Name + " add\n";
                            foreach (var column in newColumns)
                                cmd.CommandText += "\t" + column.ToString() + ",\n";
                            cmd.CommandText = cmd.CommandText.TrimEnd(',', '\n');
                            cmd.ExecuteNonQuery();
                        }
                        catch (Exception e)
                        {
                            message += "[" + table.Name + "] 补充字段时发生错误: " + e.Message + "\n";
                        }
                    }
                    // 修改字段类型.
                    if (allowChangeColumnType)
                    { 
                        // Type changes run as one ALTER COLUMN per column inside a single try, so
                        // the first failure stops the remaining changes for this table. Only the
                        // declared type is sent, without the nullability clause.
                        if (differentTypeColumns.Count > 0)
                        {
                            try
                            {
                                foreach (var column in differentTypeColumns)
                                {
                                    cmd.CommandText = "alter table " + table.Name + "\n";
                                    cmd.CommandText += "alter column " + column.Name + " " + column.Type;
                                    cmd.ExecuteNonQuery();
                                }
                            }
                            catch (Exception e)
                            {
                                message += "[" + table.Name + "] 修改字段类型时发生错误: " + e.Message + "\n";
                            }
                        }
                    }
                    // 修改字段长度.
                    if (differentLengthColumns.Count > 0)
                    {
                        // Length changes follow the same pattern: one statement per column,
                        // stopping at the first error. A column is never queued for both a type
                        // change and a length change.
                        try
                        {
                            foreach (var column in differentLengthColumns)
                            {
                                cmd.CommandText = "alter table " + table.Name + "\n";
                                cmd.CommandText += "alter column " + column.Name + " " + column.Type;
                                cmd.ExecuteNonQuery();
                            }
                        }
                        catch (Exception e)
                        {
                            message += "[" + table.Name + "] 修改字段类型时发生错误: " + e.Message + "\n";
                        }
                    }
                    // Success is judged from message as a whole, including text left by earlier
                    // tables or calls, not only from this table.
                    return string.IsNullOrEmpty(message);
                }
            }
        }

        /// <summary>
        /// Splits a type such as varchar(50) into its name and number. The name is cut only when
        /// the text between the first ( and ) parses as an integer. Otherwise the whole text stays
        /// as the name and length is 0. Examples: int gives int and 0, nvarchar(255) gives nvarchar
        /// and 255, varchar(max) gives varchar(max) and 0, decimal(18,2) gives decimal(18,2) and 0,
        /// and varchar() keeps its text because the parentheses enclose nothing.
        /// </summary>
        public static void ParseColumnType(string columnType, out string typeName, out int length)
        {
            typeName = columnType;
            length = 0;
            int p1 = columnType.IndexOf('(');
            int p2 = columnType.IndexOf(')');
            if (p1 < 0 || p2 < 0 || p2 - p1 < 2)
                return;

            string tmpLength = columnType.Substring(p1 + 1, p2 - p1 - 1);
            // int.TryParse sets length to 0 on failure, so a non-numeric inner part leaves length
            // 0 along with the full type name.
            if (!int.TryParse(tmpLength, out length))
                return;
            typeName = columnType.Substring(0, p1);
        }

        /// <summary>
        /// 检查某个表及其相关字段是否存在.
        /// </summary>
        /// <param name="table">表</param>
        /// <param name="message">返回的消息</param>
        /// <returns></returns>
        private static bool CheckTableAndColumns(DbTable table, ref string message)
        {
            // Runs the same queries and comparisons as FixTableAndColumns and applies the same
            // CanntFix rule, but only writes report lines and changes nothing.
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select name from sys.tables where name = @tableName";
                    cmd.Parameters.AddWithValue("@tableName", table.Name ?? "");
                    if (cmd.ExecuteScalar() == null)
                    {
                        // A missing table flagged CanntFix is the only case that returns false.
                        // Any other missing table is reported as one to create, and the method
                        // returns true.
                        if (table.CanntFix)
                        {
                            message += "缺少 [" + table.Name + "] (无法修复)\n";
                            message += "\n";
                            return false;
                        }
                        message += "创建 [" + table.Name + "]\n";
                        message += "\n";
                        return true;
                    }
                    // Name-only tables stop here, after the existence test.
                    if (table.Columns == null)
                        return true;
                    string columns = "";
                    foreach(var column in table.Columns)
                    {
                        columns += string.Format("'{0}',", column.Name);
                    }
                    columns = columns.TrimEnd(',');
                    cmd.CommandText = "select COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH from information_schema.columns\n";
                    cmd.CommandText += "where TABLE_NAME = @tableName\n";
                    cmd.CommandText += "\tand COLUMN_NAME in (" + columns + ")\n";
                    List<DbColumn> foundColumns = new List<DbColumn>();
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var column = new DbColumn(
                                Convert.ToString(reader["COLUMN_NAME"]),
                                Convert.ToString(reader["DATA_TYPE"]), "", "NULL");
                            // Unlike the fix path, a length of -1 is written as max. The parsed
                            // type of a max column then keeps (max) in its name, and the
                            // comparison below skips it.
                            if (column.Type.Contains("var") && reader["CHARACTER_MAXIMUM_LENGTH"] != DBNull.Value)
                            {
                                var length = Convert.ToInt32(reader["CHARACTER_MAXIMUM_LENGTH"]);
                                if (length == -1)
                                    column.Type = string.Format("{0}({1})", column.Type, "max");
                                else
                                    column.Type = string.Format("{0}({1})", column.Type, length);
                            }
                            foundColumns.Add(column);
                        }
                    }
                    List<string> newColumns = new List<string>();
                    // 找出相同字段名中长度不同的字段.
                    List<string> differentLengthColumns = new List<string>();
                    // 找出相同字段名中类型不同的字段.
                    List<string> differentTypeColumns = new List<string>();
                    foreach (var column in table.Columns)
                    {
                        DbColumn foundColumn = null;
                        foreach (var c in foundColumns)
                        {
                            if (string.Compare(column.Name, c.Name, true) == 0)
                            {
                                foundColumn = c;
                                break;
                            }
                        }
                        if (foundColumn == null)
                        {
                            newColumns.Add(column.Name);
                            continue;
                        }
                        int foundLength;
                        string foundType;
                        int length;
                        string type;
                        ParseColumnType(column.Type, out type, out length);
                        ParseColumnType(foundColumn.Type, out foundType, out foundLength);
                        // Example: found varchar(max) parses to varchar(max) with length 0 and is
                        // skipped. Found varchar(50) against declared varchar(max) differs by name
                        // and is reported as 坐标位置 (varchar->varchar(max)).
                        if (foundType.ToLower().Contains("(max)"))
                        {
                            // 已经是最大长度了. do nothing.
                        }
                        else if (foundType != type)
                        {
                            differentTypeColumns.Add(string.Format("{0} ({1}->{2})", column.Name, foundType, type));
                        }
                        else if (type.Contains("var"))
                        {
                            // Only shorter columns are reported, in line with the default fix,
                            // which never shortens. Example: found 50 against declared 500 is
                            // reported as 上报站点 (50->500).
                            if (foundLength < length)
                                differentLengthColumns.Add(string.Format("{0} ({1}->{2})", column.Name, foundLength, length));
                        }
                    }
                    // A table with no differences adds no text to the report.
                    if (newColumns.Count < 1 && differentTypeColumns.Count < 1 && differentLengthColumns.Count < 1)
                        return true;
                    // Each table with differences gets a header line, then up to three indented
                    // lines for columns to add, type changes and length changes, then a blank
                    // line.
                    message += "[" + table.Name + "]: \n";
                    if (newColumns.Count > 0)
                        message += "    补充字段: " + string.Join(", ", newColumns.ToArray()) + "\n";
                    if (differentTypeColumns.Count > 0)
                        message += "    字段类型: " + string.Join(", ", differentTypeColumns.ToArray()) + "\n";
                    if (differentLengthColumns.Count > 0)
                        message += "    字段长度: " + string.Join(", ", differentLengthColumns.ToArray()) + "\n";
                    message += "\n";
                    // Differences are reported but still return true. Only the CanntFix case above
                    // returns false.
                    return true;
                }
            }
        }

        /// <summary>
        /// 核查存储过程
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private static bool CheckFixProcess(GetDataBaseConfigResult config, ref string message)
        {
            // result is never changed, so this method returns true. It only adds report lines.
            bool result = true;
            List<List<string>> ist = new List<List<string>>();
            // ProcessNameAndPath returns two lists paired by position: index 0 holds the procedure
            // names and index 1 the script paths.
            ist = ProcessNameAndPath(config);
            if (ist != null)
            {
                if (ist[0].Count > 0)
                {
                    for (int j = 0; j < ist[0].Count; j++)
                    {
                        message += "创建存储过程： [" + ist[0][j] + "]\n";
                        message += "\n";
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 修复存储过程
        /// </summary>
        /// <param name="config"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private static bool FixProcess(GetDataBaseConfigResult config, ref string message)
        {
            // For each script in the install folder whose procedure is missing, executes the
            // statements from that script against the database described by config. It returns
            // true whenever it returns.
            bool result = true;
            List<List<string>> ist = new List<List<string>>();
            ist = ProcessNameAndPath(config);
            string path = "";
            // This connection string is built from the configured server, user, password and
            // database name, not from the workflow connection string used by the table methods.
            string connStr = string.Format("Data Source={0};User ID={1};pwd={2};database = {3};", config.ip, config.userName, config.password, config.dbName);
            REST rest = new REST();
            if (ist != null)
            {
                if (ist[1].Count > 0)
                {
                    for (int j = 0; j < ist[1].Count; j++)
                    {
                        List<string> list = new List<string>();
                        path = ist[1][j];
                        // The REST helper detects the file's encoding, and the reader then decodes
                        // the file with it.
                        Encoding coding = rest.GetFileEncodeType(path);
                        string sqlString = null;
                        StreamReader sr = new StreamReader(path, coding);
                        using (sr)
                        {
                            sqlString = sr.ReadToEnd();
                        }
                        sr.Close();
                        if (!string.IsNullOrEmpty(sqlString))
                        {
                            // When IndexOf finds the %#Name#% placeholder after the first
                            // character, Replace puts config.dbName in place of every occurrence.
                            if (sqlString.IndexOf("%#Name#%") > 0)
                            {
                                sqlString = sqlString.Replace("%#Name#%", config.dbName);
                            }
                            // AnalyzeBatchSQL, called with SQLSERVER, returns the separate
                            // statements, which are collected into list. A null or empty result
                            // adds nothing.
                            var strList = rest.AnalyzeBatchSQL(sqlString, "SQLSERVER");
                            if (strList != null && strList.Length > 0)
                            {
                                foreach (var value in strList)
                                {
                                    list.Add(value);
                                }
                            }
                        }
                        // Runs even when the file was empty, in which case it passes an empty
                        // list.
                        DbOper.ExecuteNonQuery(list, connStr);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获取存储过程名字与路径 list中0是名字；1是路径
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private static List<List<string>> ProcessNameAndPath(GetDataBaseConfigResult config)
        {
            // Compares the procedures already in the database with the .sql scripts in the install
            // folder, and returns the names and paths of the scripts whose procedures are missing.
            List<List<string>> result = new List<List<string>>();
            List<string> data = new List<string>();
            List<string> dataName = new List<string>();
            List<string> path = new List<string>();
            string connStr = string.Format("Data Source={0};User ID={1};pwd={2};database = {3};", config.ip, config.userName, config.password, config.dbName);
            string fileName = "";
            // Scripts are read from the Install\SQL\cityStoreProcess\MSSQL\ folder under
            // OMSPath.pathOMSDbInit.
            string filePath = OMSPath.pathOMSDbInit + "\\Install";
            filePath += "\\SQL\\cityStoreProcess\\MSSQL\\";
            DirectoryInfo directory = new DirectoryInfo(filePath);
            // Existing procedure names come from the name column of the table that
            // GetDbProcessName returns.
            DataTable dt = DbOper.GetDbProcessName(connStr);
            foreach (DataRow dr in dt.Rows)
            {
                data.Add(DBTool.ToString(dr["name"]));
            }
            foreach (FileInfo file in directory.GetFiles())
            {
                fileName = file.Name;
                // The extension test is case-insensitive through ToUpper, but the suffix test
                // below is case-sensitive.
                if (Path.GetExtension(fileName).ToUpper() != ".SQL")
                {
                    continue;
                }
                if (fileName.IndexOf(".StoredProcedure.sql") > -1)
                {
                    // Removes 4 characters from the front and the 20-character
                    // .StoredProcedure.sql suffix. Example: xxx.P_Foo.StoredProcedure.sql has 29
                    // characters, so Substring(4, 5) yields P_Foo. List.Contains then compares
                    // that name with the existing procedures case-sensitively.
                    fileName = fileName.Substring(4, fileName.Length - 4 - 20);
                    if (!data.Contains(fileName))
                    {
                        dataName.Add(fileName);
                        path.Add(file.FullName);
                    }
                }
            }
            // Names go first and paths second, keeping the index pairing that both callers rely
            // on.
            result.Add(dataName);
            result.Add(path);
            return result;
        }

        /// <summary>
        /// 5.6.0+新数据
        /// </summary>
        public static DbTable[] Web5Tables = new DbTable[]{
            new DbTable
            {
                // Extra tables that only CheckWeb5Tables and FixWeb5Tables compare. This field is
                // declared after the methods but is still initialized before any method runs,
                // because no earlier initializer reads it. SYSMENUTREE has no Primary and lists
                // only CONFIG, so on an existing table only that column is compared. The third
                // DbColumn argument can also hold a default, as in the isexist column of
                // CIV_FILES.
                Name = "SYSMENUTREE",
                Columns = new DbColumn[]
                {
                    new DbColumn("CONFIG", "text", "", "NULL")
                }
            },
            new DbTable
            {
                Name = "CIV_WEBSITES",
                Columns = new DbColumn[]
                {
                    new DbColumn("ID", "int", "IDENTITY(1,1)", "NOT NULL"),
                    new DbColumn("Title", "nvarchar(255)", "", "NULL"),
                    new DbColumn("SubTitle", "nvarchar(255)", "", "NULL"),
                    new DbColumn("Logo", "nvarchar(255)", "", "NULL"),
                    new DbColumn("BannerLogo", "nvarchar(255)", "", "NULL"),
                    new DbColumn("Client", "nvarchar(255)", "", "NULL"),
                    new DbColumn("MapConfigID", "int", "", "NULL"),
                    new DbColumn("QRCode", "varchar(255)", "", "NULL"),
                    new DbColumn("BannerType","varchar(255)","","NULL"),
                    new DbColumn("Homepage","varchar(255)","","NULL"),
                    new DbColumn("LoginUI","varchar(255)","","NULL"),
                    new DbColumn("Transpage","varchar(255)","","NULL"),
                    new DbColumn("LoginMethod","varchar(255)","","NULL")
                },
                Primary = "ID",
            },
             new DbTable
            {
                Name = "CIV_MAPCONFIGS",
                Columns = new DbColumn[]
                {
                   new DbColumn("ID", "bigint", "IDENTITY(1,1)", "NOT NULL"),
                   new DbColumn("Title", "varchar(255)", "", "NULL"),
                   new DbColumn("ConfigJSON", "text", "", "NULL"),
                   new DbColumn("MapServerName", "varchar(100)", "", "NULL")
                },
                Primary = "ID"
            },
            new DbTable
            {
                Name = "CIV_PROCESS",
                Columns = new DbColumn[]
                {
                    new DbColumn("ID", "int", "IDENTITY(1,1)", "NOT NULL"),
                    new DbColumn("Name", "nvarchar(500)", "", "NULL"),
                    new DbColumn("URL", "nvarchar(500)", "", "NULL"),
                    new DbColumn("Tags", "text", "", "NULL"),
                    new DbColumn("GroupID", "int", "", "NULL"),
                    new DbColumn("OrderID", "int", "", "NULL"),
                    new DbColumn("StationID","varchar(255)","","NULL"),
                    new DbColumn("IsExist", "bit", "", "NULL")
                },
                Primary = "ID"
            },
            new DbTable
            {
                Name = "CIV_GRIDSCHEME",
                Columns = new DbColumn[]
                {
                    new DbColumn("ID", "int", "IDENTITY(1,1)", "NOT NULL"),
                    new DbColumn("Name", "varchar(255)", "", "NULL"),
                    new DbColumn("Grid", "text", "", "NULL"),
                    new DbColumn("GroupID", "int", "", "NULL"),
                    new DbColumn("OrderID", "int", "", "NULL"),
                    new DbColumn("IsExist", "bit", "", "NULL")
                },
                Primary = "ID"
            },
            new DbTable
            {
                Name = "CIV_FILES",
                Columns = new DbColumn[]
                {
                    new DbColumn("id","bigint","IDENTITY(1,1)","NOT NULL"),
                    new DbColumn("parentid","bigint","","NOT NULL"),
                    new DbColumn("parentids","nvarchar(1000)","","NOT NULL"),
                    new DbColumn("name","nvarchar(1000)","","NOT NULL"),
                    new DbColumn("path","nvarchar(max)","","NOT NULL"),
                    new DbColumn("size","decimal","","NOT NULL"),
                    new DbColumn("creatorid","int","","NOT NULL"),
                    new DbColumn("createtime","datetime","","NOT NULL"),
                    new DbColumn("lasteditorid","int","","NOT NULL"),
                    new DbColumn("lastedittime","datetime","","NOT NULL"),
                    new DbColumn("isexist","bit","default 1","NOT NULL")
                },
                Primary = "id"
            },
            new DbTable
            {
                Name = "CIV_FILES_LOG",
                Columns= new DbColumn[]
                {
                    new DbColumn("id","bigint","IDENTITY(1,1)","NOT NULL"),
                    new DbColumn("fileid","bigint","","NOT NULL"),
                    new DbColumn("log","text","","NOT NULL"),
                    new DbColumn("editorid","int","","NOT NULL"),
                    new DbColumn("edittime","datetime","","NOT NULL")
                },
                Primary = "id"
            },
            new DbTable
            {
                Name = "CIV_FILES_WHITELIST",
                Columns=new DbColumn[]
                {
                    new DbColumn("id","bigint","IDENTITY(1,1)","NOT NULL"),
                    new DbColumn("fileid","bigint","","NOT NULL"),
                    new DbColumn("userids","nvarchar(max)","","NOT NULL")
                },
                Primary = "id"
            },
             new DbTable
            {
                Name = "CIV_HIK_REGIONS",
                Columns = new DbColumn[]
                {
                    new DbColumn("id", "bigint", "IDENTITY(1,1)", "NOT NULL"),
                    new DbColumn("code","nvarchar(1000)","","NOT NULL"),
                    new DbColumn("geometry","nvarchar(max)","","NOT NULL")
                },
                Primary = "id",
            }
        };
    }
}
