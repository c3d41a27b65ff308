using System;
using System.Collections.Generic;
using System.Linq;

namespace CityServer.OMS.CaseManager
{
    /// <summary>
    /// UpMeta子集的表
    /// </summary>
    public class Table : IEquatable<Table>
    {
        /// <summary>
        /// 非数据库ID
        /// </summary>
        public int ID = 0;

        /// <summary>
        /// 名称
        /// </summary>
        public string Name;

        /// <summary>
        /// 别名
        /// </summary>
        public string Alias;

        /// <summary>
        /// 样式
        /// </summary>
        public string Style;

        /// <summary>
        /// 离线表单模板
        /// </summary>
        public string OfficeTmpl;

        /// <summary>
        /// 网页表单模板
        /// </summary>
        public string WebTmpl;

        /// <summary>
        /// 接口
        /// </summary>
        public string Interface;

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Name is compared without case and the rest with case; ID and Style are ignored. Through
        /// CompareString a null text equals "". other must not be null. List&lt;Table&gt;.Contains
        /// and IndexOf reach this method through EqualityComparer&lt;Table&gt;.Default.
        /// </summary>
        public bool Equals(Table other)
        {
            if (Utilties.CompareString(Name, other.Name, true) != 0)
                return false;
            if (Utilties.CompareString(Alias, other.Alias) != 0)
                return false;
            if (Utilties.CompareString(OfficeTmpl, other.OfficeTmpl) != 0)
                return false;
            if (Utilties.CompareString(WebTmpl, other.WebTmpl) != 0)
                return false;
            if (Utilties.CompareString(Interface, other.Interface) != 0)
                return false;
            return true;
        }
    }

    public class TableStatistics
    {
        public int TableID;
        public string TableName;
        public int FieldCount;
        public int MissingFieldCount;
        public int RepeatFieldCount;
        public int ExtraFieldCount;
        public int GroupCount;
        public int ExceptionFields;
        public int ExceptionEvents;
    }

    /// <summary>
    /// UpMeta子集表的字段
    /// </summary>
    public class Field : IEquatable<Field>
    {
        /// <summary>
        /// 非数据库ID
        /// </summary>
        public int ID = 0;

        /// <summary>
        /// 字段名
        /// </summary>
        public string Name;

        /// <summary>
        /// 别名
        /// </summary>
        public string Alias;

        /// <summary>
        /// 分组
        /// </summary>
        public string Group;

        /// <summary>
        /// 存储类型
        /// </summary>
        public string StoreType;

        /// <summary>
        /// 控件类型
        /// </summary>
        public string Shape;

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit;

        /// <summary>
        /// 控件配置
        /// </summary>
        public string Config;

        /// <summary>
        /// 预置
        /// </summary>
        public string Preset;

        /// <summary>
        /// 行跨度
        /// </summary>
        public int RowSpan = 1;

        /// <summary>
        /// 列跨度
        /// </summary>
        public int ColSpan = 1;

        /// <summary>
        /// 只读
        /// </summary>
        public bool ReadOnly = false;

        /// <summary>
        /// 上报校验
        /// </summary>
        public string ValidationRule;

        /// <summary>
        /// 是否可后期修改设置为必要属性
        /// </summary>
        public bool EditableLater = false;

        /// <summary>
        /// 是否巡查记录上报事件同步字段要素：0 不同步 1 巡查记录中要素 2 事件中要素
        /// </summary>
        public int SyncEvent = 0;

        /// <summary>
        /// 例外值
        /// </summary>
        public string ExceptionValue;

        /// <summary>
        /// 例外事件
        /// </summary>
        public string ExceptionEvent;

        /// <summary>
        /// 例外关联要素
        /// </summary>
        public string ExceptionEventFields;

        /// <summary>
        /// 填报顺序
        /// </summary>
        public int Order = 0;

        public override string ToString()
        {
            // The alias is shown only when it is non-empty and differs from the name by an exact
            // match, e.g. Name "DN" with Alias "DN" shows "DN".
            if (string.IsNullOrEmpty(Alias))
                return Name;
            if (Alias == Name)
                return Name;
            return Alias;
        }

        /// <summary>
        /// Name, Shape and ValidationRule are compared without case, the other texts with case. ID,
        /// StoreType, ExceptionEvent, ExceptionEventFields and Order are not compared. other must
        /// not be null.
        /// </summary>
        public bool Equals(Field other)
        {
            if (Utilties.CompareString(Name, other.Name, true) != 0)
                return false;
            if (Utilties.CompareString(Alias, other.Alias) != 0)
                return false;
            if (Utilties.CompareString(this.Group, other.Group) != 0)
                return false;
            if (Utilties.CompareString(Shape, other.Shape, true) != 0)
                return false;
            if (Utilties.CompareString(Unit, other.Unit) != 0)
                return false;
            if (Utilties.CompareString(Config, other.Config) != 0)
                return false;
            if (Utilties.CompareString(Preset, other.Preset) != 0)
                return false;
            if (RowSpan != other.RowSpan)
                return false;
            if (ColSpan != other.ColSpan)
                return false;
            if (ReadOnly != other.ReadOnly)
                return false;
            if (Utilties.CompareString(ValidationRule, other.ValidationRule, true) != 0)
                return false;
            if (EditableLater != other.EditableLater)
                return false;
            if (SyncEvent != other.SyncEvent)
                return false;
            // Unlike the fields above, this uses plain ==, so a null ExceptionValue and an empty
            // one count as different.
            if (ExceptionValue != other.ExceptionValue)
                return false;
            return true;
        }
    }

    /// <summary>
    /// UpMeta子集的事件类型
    /// </summary>
    public class EventType
    {
        /// <summary>
        /// 非数据库ID
        /// </summary>
        public int ID = 0;

        /// <summary>
        /// 事件类型名
        /// </summary>
        public string Name;

        /// <summary>
        /// 事件类型的代码
        /// </summary>
        public string Code;

        /// <summary>
        /// 单号规则
        /// </summary>
        public string BusinessType;

        /// <summary>
        /// 表名
        /// </summary>
        public string TableName;

        /// <summary>
        /// 捡要
        /// </summary>
        public string SummaryFields;

        /// <summary>
        /// 创建方式
        /// </summary>
        public int CreateMode;

        /// <summary>
        /// 能否上报
        /// </summary>
        public bool Reportable = false;

        /// <summary>
        /// 是否可移动端上报
        /// </summary>
        public bool ReportFromMobile = true;

        /// <summary>
        /// 是否可PC上报
        /// </summary>
        public bool ReportFromWeb = true;

        /// <summary>
        /// 上报字段
        /// </summary>
        public string ReportFields;

        /// <summary>
        /// 能否编辑
        /// </summary>
        public bool Editable = false;

        /// <summary>
        /// 可编辑字段
        /// </summary>
        public string EditableFields;

        /// <summary>
        /// 顺序
        /// </summary>
        public int Order = 0;

        /// <summary>
        /// 显示字段
        /// </summary>
        public string DisplayFields;

        /// <summary>
        /// 周转字段
        /// </summary>
        public string TransitFields;

        /// <summary>
        /// 本事件内部流程所涉及的角色
        /// </summary>
        public string Roles;

        /// <summary>
        /// 第一层流程数量
        /// </summary>
        public int FlowCount = 0;

        /// <summary>
        /// 顶级显示的条件
        /// </summary>
        public string TopWhere;

        /// <summary>
        /// 关联事件
        /// </summary>
        public string RelatedEvents;

        /// <summary>
        /// 关联事件字段
        /// </summary>
        public string RelatedEventFields;

        /// <summary>
        /// 报表页面
        /// </summary>
        public string ReportPage;

        /// <summary>
        /// 办理页面
        /// </summary>
        public string DealPage;

        /// <summary>
        /// 接口配置
        /// </summary>
        public string InterfaceConfig;

        /// <summary>
        /// 图片表达式
        /// </summary>
        public string ImageExpression;

        /// <summary>
        /// 是否已办理 1表示需要在事件列表排除本人已办结的 2表示需要在事件列表排除本人正办结的
        /// </summary>
        public int IncludDoing;

        /// <summary>
        /// 自定义页面报头
        /// </summary>
        public string CustomHeader;

        /// <summary>
        /// 自定义查询过滤字段
        /// </summary>
        public string CustomFileter;

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// 事件类型关联(这是一个需要关注重复插入的类型)
    /// </summary>
    public class EventRelation
    {
        public int ID = 0;
        public string EventName;
        public string EventID;
        public string EventTable;
        public string ChildName;
        public string ChildID;
        public string ChildTable;
    }

    /// <summary>
    /// UpMeta子集的分组(由于分组排序的特殊性，需要特殊处理)
    /// </summary>
    public class Group
    {
        /// <summary>
        /// 非数据库ID
        /// </summary>
        public int ID = 0;

        /// <summary>
        /// 名称
        /// </summary>
        public string Name;

        /// <summary>
        /// 编码
        /// </summary>
        public string Code;

        /// <summary>
        /// 类型
        /// </summary>
        public int Type = 0;

        /// <summary>
        /// 层级
        /// </summary>
        public int Level = 0;

        /// <summary>
        /// 顺序
        /// </summary>
        public int Order = 0;

        /// <summary>
        /// 可见范围
        /// </summary>
        public string Visible;

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// 事件类型对应的流程
    /// </summary>
    public class Flow
    {
        /// <summary>
        /// 非数据库ID
        /// </summary>
        public int ID = 0;

        /// <summary>
        /// 名称
        /// </summary>
        public string Name;

        /// <summary>
        /// 编码
        /// </summary>
        public string Code;

        /// <summary>
        /// 上报页面
        /// </summary>
        public string Prefix;

        /// <summary>
        /// 项目名
        /// </summary>
        public string System;

        /// <summary>
        /// 扩展信息
        /// </summary>
        public FlowExtend Extend = null;

        /// <summary>
        /// 扩展页面数
        /// </summary>
        public int ExtendPageCount = 0;

        public override string ToString()
        {
            // With a System the text is "System\Name", e.g. System "Gas" and Name "Repair" give
            // "Gas\Repair".
            if (string.IsNullOrEmpty(System))
                return Name;
            else
                return string.Format("{0}\\{1}", System, Name);
        }
    }

    /// <summary>
    /// 事件类型对应的流程的扩展信息
    /// </summary>
    public class FlowExtend
    {
        /// <summary>
        /// 非数据库ID
        /// </summary>
        public int ID = 0;

        /// <summary>
        /// 流程名
        /// </summary>
        public string FlowName;

        /// <summary>
        /// 流程办结行为
        /// </summary>
        public FlowEndBehavior FlowEndBehavior = FlowEndBehavior.DoNothing;

        /// <summary>
        /// 网页办理
        /// </summary>
        public string WebPage;

        /// <summary>
        /// 移动办理
        /// </summary>
        public string MobilePage;

        /// <summary>
        /// 本流程的显示顺序
        /// </summary>
        public int Order = 0;

        /// <summary>
        /// 接口配置
        /// </summary>
        public string InterfaceConfig;

        /// <summary>
        /// 自定义页面报头
        /// </summary>
        public string CustomHeader;

        /// <summary>
        /// 自定义查询过滤字段
        /// </summary>
        public string CustomFileter;

        /// <summary>
        /// 使用统一编码规则
        /// </summary>
        public int UseFixedCodingRule;
    }

    /// <summary>
    /// 流程节点
    /// </summary>
    public class FlowNode
    {
        /// <summary>
        /// 非数据库ID
        /// </summary>
        public int ID = 0;

        /// <summary>
        /// 流程名
        /// </summary>
        public string FlowName;

        /// <summary>
        /// 节点名
        /// </summary>
        public string Name;

        /// <summary>
        /// 流程ID
        /// </summary>
        public int FlowID = 0;

        /// <summary>
        /// 节点ID
        /// </summary>
        public int NodeID = 0;

        /// <summary>
        /// 节点类型
        /// </summary>
        public int Type = 0;

        /// <summary>
        /// 扩展信息
        /// </summary>
        public FlowNodeExtend Extend = null;

        /// <summary>
        /// 扩展页面数
        /// </summary>
        public int ExtendPageCount = 0;

        /// <summary>
        /// 在一个流程的内部的序号
        /// </summary>
        public int Order = 0;

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// 流程节点的扩展
    /// </summary>
    public class FlowNodeExtend
    {
        /// <summary>
        /// 非数据库ID
        /// </summary>
        public int ID = 0;

        /// <summary>
        /// 流程名
        /// </summary>
        public string FlowName;

        /// <summary>
        /// 节点名
        /// </summary>
        public string NodeName;

        /// <summary>
        /// 交接获取数据源（覆盖FlowNode的名字）
        /// </summary>
        public string Handover;

        /// <summary>
        /// 节点类型
        /// </summary>
        public string NodeType;
        
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName;

        /// <summary>
        /// 只读可见字段
        /// </summary>
        public string SeeFields;

        /// <summary>
        /// 必填字段
        /// </summary>
        public string Fields;

        /// <summary>
        /// 网页办理页面
        /// </summary>
        public string WebPage;

        /// <summary>
        /// 移动办理页面
        /// </summary>
        public string MobilePage;

        /// <summary>
        /// 页面参数
        /// </summary>
        public string PageParam;

        /// <summary>
        /// 可回退节点
        /// </summary>
        public string RollbackNode;

        /// <summary>
        /// 可回退
        /// </summary>
        public bool Rollbackable = false;

        /// <summary>
        /// 回复名
        /// </summary>
        public string FeedbackName;

        /// <summary>
        /// 回复消息到事件
        /// </summary>
        public bool FeedbackToEvent;

        /// <summary>
        /// 本流程中的显示名
        /// </summary>
        public string NodeAliasName;

        /// <summary>
        /// 转交节点
        /// </summary>
        public string Transferable;

        /// <summary>
        /// 事件填报字段
        /// </summary>
        public string EventsInformation;

        /// <summary>
        /// 关联事件类型
        /// </summary>
        public string RelativeEvents;

        /// <summary>
        /// 事件后期可填报
        /// </summary>
        public bool EditableLater = false;

        /// <summary>
        /// 合并环节标记 0不可合并,1表示需要环节合并 
        /// </summary>
        public int UnionMark = 0;
        
        /// <summary>
        /// 回退方式MODE1:同一环节回退（也就是指只能回退本环节，不可回退其它环节） MODE2:任意环节回退（也就是可以回退其它环节）
        /// </summary>
        public int RollbackMode;

        /// <summary>
        /// 是否校验上一环节是否已完成：0表示不校验，1表示校验
        /// </summary>
        public int IsCheckPreviousDoing = 1;

        /// <summary>
        /// 节点标记：0不做特殊处理 1到期后=>清空处理结果 2到期后=>流转到下个环节 3到期后=>清空处理结果并流转到规定环节
        /// </summary>
        public int MarkOfThisNode = 1;
    }

    /// <summary>
    /// 流程节点的扩展页面
    /// </summary>
    public class FlowNodeExtendPage
    {
        /// <summary>
        /// 非数据库ID
        /// </summary>
        public int ID = 0;

        /// <summary>
        /// 流程名
        /// </summary>
        public string FlowName;

        /// <summary>
        /// 节点名
        /// </summary>
        public string NodeName;

        /// <summary>
        /// 网页标签名
        /// </summary>
        public string WebLabel;

        /// <summary>
        /// 网页办理页面
        /// </summary>
        public string WebPage;

        /// <summary>
        /// 网页页面参数
        /// </summary>
        public string WebParam;

        /// <summary>
        /// 移动端标签名
        /// </summary>
        public string MobileLabel;

        /// <summary>
        /// 移动办理页面
        /// </summary>
        public string MobilePage;

        /// <summary>
        /// 移动端页面参数
        /// </summary>
        public string MobileParam;

        /// <summary>
        /// 排序
        /// </summary>
        public int Order;
    }

    /// <summary>
    /// 流程计时器
    /// </summary>
    public class FlowTimer
    {
        /// <summary>
        /// 非数据库ID
        /// </summary>
        public int ID = 0;

        /// <summary>
        /// 名字 
        /// </summary>
        public string Name;

        /// <summary>
        /// 流程名
        /// </summary>
        public string FlowName;

        /// <summary>
        /// 起始节点
        /// </summary>
        public string StartNode;

        /// <summary>
        /// 终止节点
        /// </summary>
        public string EndNode;

        /// <summary>
        /// 限时
        /// </summary>
        public double TimeLimit;

        /// <summary>
        /// 限时单位
        /// </summary>
        public string TimeUnit;

        /// <summary>
        /// 限时时间字段
        /// </summary>
        public string TimeLimitField;

        /// <summary>
        /// 超时时间字段
        /// </summary>
        public string TimeoutField;
    }

    public class EventFlow
    {
        public int ID = 0;

        public string BusinessType;
        public string EventName;
        public string FlowName;
        public string FlowRoles;
        public int Order;
    }

    /// <summary>
    /// 报表
    /// </summary>
    public class Report : ICloneable
    {
        /// <summary>
        /// 非数据库ID
        /// </summary>
        public int ID = 0;

        /// <summary>
        /// 真实报表名
        /// </summary>
        public string Name;

        /// <summary>
        /// 报表组
        /// </summary>
        public string Group;

        /// <summary>
        /// 导出模板
        /// </summary>
        public string ExportTmpl;

        /// <summary>
        /// 报表查看模板
        /// </summary>
        public string WebTmpl;

        /// <summary>
        /// 导出文件类型
        /// </summary>
        public string ExportType;

        /// <summary>
        /// 表头整体排序字段
        /// </summary>
        public string HeaderSort;

        /// <summary>
        /// 报表显示排序号
        /// </summary>
        public int Order = 0;

        /// <summary>
        /// 默认视图(该视图不属于视图列表中的)
        /// </summary>
        public ReportView DefaultView;

        /// <summary>
        /// 报表的视图列表
        /// </summary>
        public readonly List<ReportView> Views = new List<ReportView>();

        /// <summary>
        /// 报表的查询参数列表
        /// </summary>
        public readonly List<ReportFilter> Filters = new List<ReportFilter>();

        /// <summary>
        /// Name given to DefaultView. The constructor does not put DefaultView into Views, so
        /// GetView with this name finds it only if such a view was added.
        /// </summary>
        public static readonly string DefaultViewName = "(属性视图)";

        /// <summary>
        /// 对应数据库存储位置
        /// </summary>
        public string QueryDB;

        public Report()
        {
            // This runs before any object initializer, so in new Report { Name = ... } the default
            // view gets a null ReportName.
            DefaultView = CreateView();
            DefaultView.Name = DefaultViewName;
        }

        /// <summary>
        /// 创建一个属于本报表的视图(不加入视图列表)
        /// </summary>
        /// <returns></returns>
        public ReportView CreateView()
        {
            // ReportName is copied at call time; renaming the report later does not update views
            // made earlier.
            var report = new ReportView()
            {
                ReportName = Name
            };
            return report;
        }

        /// <summary>
        /// 向视图列表添加一个视图
        /// </summary>
        /// <param name="view">视图</param>
        /// <returns>添加成功的视图</returns>
        public ReportView AddView(ReportView view)
        {
            // ReportView does not override Equals, so only the same instance is rejected; two
            // views with the same name can both be added.
            var index = Views.IndexOf(view);
            if (index >= 0)
                throw new InvalidOperationException("重复插入");
            Views.Add(view);
            // The list is kept sorted by name after each add. List.Sort is not stable, so views
            // with equal names may swap places.
            SortViews();
            return view;
        }

        /// <summary>
        /// 根据名称获得视图
        /// </summary>
        /// <param name="viewName">视图名</param>
        /// <returns>视图</returns>
        public ReportView GetView(string viewName)
        {
            // Matching is case-sensitive and returns the first hit. A null viewName matches a view
            // whose name is null or empty.
            foreach (var view in Views)
            {
                if (Utilties.CompareString(viewName, view.Name) == 0)
                    return view;
            }
            return null;
        }

        /// <summary>
        /// 根据名称删除视图
        /// </summary>
        /// <param name="viewName">视图名</param>
        /// <returns>是否删除成功</returns>
        public bool RemoveView(string viewName)
        {
            foreach (var view in Views)
            {
                if (Utilties.CompareString(viewName, view.Name) == 0)
                {
                    // Returning right after Remove keeps the foreach from moving on over the
                    // changed list; only the first match is removed.
                    Views.Remove(view);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Culture-sensitive and case-sensitive; unnamed views sort first because null counts as
        /// "".
        /// </summary>
        private static int ComparView(ReportView x, ReportView y)
        {
            return Utilties.CompareString(x.Name, y.Name);
        }

        /// <summary>
        /// 给视图列表排序
        /// </summary>
        public void SortViews()
        {
            Views.Sort(ComparView);
        }

        /// <summary>
        /// 创建一个属于本报表的筛选器(不加入筛选器列表)
        /// </summary>
        /// <returns></returns>
        public ReportFilter CreateFilter()
        {
            var filter = new ReportFilter()
            {
                ReportName = Name
            };
            return filter;
        }

        /// <summary>
        /// 向筛选器列表添加一个筛选器
        /// </summary>
        /// <param name="filter">筛选器</param>
        /// <returns>添加成功的筛选器</returns>
        public ReportFilter AddFilter(ReportFilter filter)
        {
            var index = Filters.IndexOf(filter);
            if (index >= 0)
                throw new InvalidOperationException("重复插入");
            Filters.Add(filter);
            SortFilters();
            return filter;
        }

        /// <summary>
        /// 根据名称获得筛选器
        /// </summary>
        /// <param name="filterName">筛选器名</param>
        /// <returns>筛选器</returns>
        public ReportFilter GetFilter(string filterName)
        {
            foreach (ReportFilter filter in Filters)
            {
                if (Utilties.CompareString(filterName, filter.Name) == 0)
                    return filter;
            }
            return null;
        }

        /// <summary>
        /// 根据名称删除筛选器
        /// </summary>
        /// <param name="filterName">筛选器名</param>
        /// <returns>是否删除成功</returns>
        public bool RemoveFilter(string filterName)
        {
            foreach (ReportFilter filter in Filters)
            {
                if (Utilties.CompareString(filterName, filter.Name) == 0)
                {
                    Filters.Remove(filter);
                    return true;
                }
            }
            return false;
        }

        private static int CompareFilter(ReportFilter x, ReportFilter y)
        {
            return Utilties.CompareString(x.Name, y.Name);
        }

        /// <summary>
        /// 给筛选器列表排序
        /// </summary>
        public void SortFilters()
        {
            Filters.Sort(CompareFilter);
        }

        /// <summary>
        /// 克隆报表对象
        /// </summary>
        /// <returns>报表对象</returns>
        public Report Clone()
        {
            // DefaultView is a copy of this report's, not the fresh one made by the constructor.
            var newReport = new Report()
            {
                ID = this.ID,
                Name = this.Name,
                Group = this.Group,
                ExportTmpl = this.ExportTmpl,
                WebTmpl = this.WebTmpl,
                ExportType = this.ExportType,
                HeaderSort = this.HeaderSort,
                QueryDB = this.QueryDB,
                DefaultView = this.DefaultView == null ? null : this.DefaultView.Clone(),
                Order = this.Order
            };

            // Views and filters are cloned one by one, so editing the copy does not touch this
            // report's lists. They are added directly, with the order they have here.
            foreach (var view in this.Views)
                newReport.Views.Add(view.Clone());

            foreach (var filter in this.Filters)
                newReport.Filters.Add(filter.Clone());

            return newReport;
        }

        #region ICloneable 成员

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion ICloneable 成员
    }

    /// <summary>
    /// 报表视图
    /// </summary>
    public class ReportView : ICloneable
    {
        /// <summary>
        /// 视图名
        /// </summary>
        public string Name;

        /// <summary>
        /// 报表名
        /// </summary>
        public string ReportName;

        /// <summary>
        /// 表达式
        /// </summary>
        public string Express;

        /// <summary>
        /// 视图中的条款列表
        /// </summary>
        public readonly List<ReportViewClause> Clauses = new List<ReportViewClause>();
        /// <summary>
        /// 获得所有需要的条款名称
        /// </summary>
        public string[] NeededClauses { get { return ParseClauses(Express); } }

        /// <summary>
        /// 获得表达式中没有被{}包围的部分
        /// </summary>
        public string PureExpress
        {
            get
            {
                // A null Express gives null. Only exact "{name}" text is removed, so "{a }" stays
                // in the result even though ParseClauses yields "a" for it.
                var express = Express;
                foreach (var name in ParseClauses(express))
                    express = express.Replace("{" + name + "}", "");
                return express;
            }
        }

        /// <summary>
        /// Returns the distinct trimmed names inside {}, in order of first appearance, e.g. "{a} or
        /// {b} and {a}" gives ["a", "b"]. Duplicates are found by exact, case-sensitive match.
        /// </summary>
        public static string[] ParseClauses(string express)
        {
            var list = new List<string>();

            var lastIndex = 0;
            // Null or empty input gives an empty array, never null.
            if (string.IsNullOrEmpty(express))
                return list.ToArray();
            while (true)
            {
                var start = express.IndexOf('{', lastIndex);
                if (start < 0)
                    break;

                // lastIndex only grows, either to the character after a '{' or past a '}', so the
                // loop always ends.
                ++start; // 指向{右边的一个字符
                if (start < express.Length)
                {
                    // A '{' followed by whitespace does not start a name, e.g. "{ a}" gives
                    // nothing. A later '{' is searched for instead.
                    if (char.IsWhiteSpace(express[start]))
                    {
                        lastIndex = start;  // 从{右边的一个字符继续向下
                        continue;
                    }
                    // A '{' followed by another '{' is passed over and the scan goes on from the
                    // second one, so "{{x}}" still gives "x".
                    if (express[start] == '{')
                    {
                        lastIndex = start;  // 从{右边的一个字符继续向下
                        continue;
                    }
                }
                // A '{' with no '}' after it ends the scan. This includes a '{' as the last
                // character, where IndexOf is called at Length and returns -1.
                var stop = express.IndexOf('}', start);
                if (stop < 0)
                    break;

                // When another '{' lies before the '}', the name starts after the last such '{',
                // e.g. "{a{b}" gives "b", not "a{b".
                var i = express.IndexOf('{', start) + 1;
                while (i > 0 && i < stop)
                {
                    start = i;
                    i = express.IndexOf('{', start) + 1;
                }
                // Trim lets "{a }" give "a".
                var item = express.Substring(start, stop - start).Trim();
                lastIndex = stop + 1;
                // "{}" or braces holding only whitespace give an empty name, which is dropped.
                if (string.IsNullOrEmpty(item))
                {
                    // Nope
                }
                else if (!list.Contains(item))
                    list.Add(item);
            }

            return list.ToArray();
        }

        /// <summary>
        /// 添加一个条款
        /// </summary>
        /// <param name="clauseName">条款名</param>
        /// <returns>条款</returns>
        public ReportViewClause AddClause(string clauseName)
        {
            // There is no duplicate check. The clause takes the view's current Name and
            // ReportName, which later renames do not update. The list is sorted by name after the
            // add.
            var clause = new ReportViewClause()
            {
                Name = clauseName,
                ReportName = ReportName,
                ViewName = Name,
            };
            Clauses.Add(clause);
            SortClauses();
            return clause;
        }

        /// <summary>
        /// 根据名称获得条款
        /// </summary>
        /// <param name="clauseName">条款名</param>
        /// <returns>条款</returns>
        public ReportViewClause GetClause(string clauseName)
        {
            foreach (ReportViewClause clause in Clauses)
            {
                if (Utilties.CompareString(clauseName, clause.Name) == 0)
                    return clause;
            }
            return null;
        }

        /// <summary>
        /// 根据名称删除条款
        /// </summary>
        /// <param name="clauseName">条款名</param>
        /// <returns>是否删除成功</returns>
        public bool RemoveClause(string clauseName)
        {
            foreach (ReportViewClause clause in Clauses)
            {
                if (Utilties.CompareString(clauseName, clause.Name) == 0)
                {
                    Clauses.Remove(clause);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 修改条款名字
        /// </summary>
        /// <param name="oldName">旧名</param>
        /// <param name="newName">新名</param>
        /// <returns>是否更名成功</returns>
        public bool RenameClause(string oldName, string newName)
        {
            // Equal names return true even when no clause of that name exists.
            if (oldName == newName)
                return true;
            // A rename onto a name already in use is refused, so names added through RenameClause
            // stay unique.
            if (GetClause(newName) != null)
                return false;

            var clause = GetClause(oldName);
            if (clause == null)
                return false;

            // The list is not re-sorted after the rename.
            clause.Name = newName;
            return true;
        }

        private static int CompareClause(ReportViewClause x, ReportViewClause y)
        {
            return Utilties.CompareString(x.Name, y.Name);
        }

        /// <summary>
        /// 给条款列表排序
        /// </summary>
        public void SortClauses()
        {
            Clauses.Sort(CompareClause);
        }

        /// <summary>
        /// 使条款和表并自动适合
        /// </summary>
        /// <param name="removeExtra">是否移除多余的</param>
        /// <returns>需要的条款名</returns>
        /// <remarks>
        /// 1. 将缺少的条款添加
        /// 2. 移除多余的空条款，若参数要求则移除所有多余的条款
        /// </remarks>
        public string[] ArrangeClauses(bool removeExtra = false)
        {
            // Express is parsed once here and the result is used for both passes and the return
            // value.
            var needed = NeededClauses;
            // 补足
            foreach (var name in needed)
            {
                if (GetClause(name) != null)
                    continue;
                AddClause(name);
            }

            // Clauses to drop are collected first and removed after the loop, because removing
            // from Clauses inside the foreach would throw.
            var extraClauses = new List<ReportViewClause>();
            foreach (var clause in Clauses)
            {
                bool is_needed = false;
                foreach (var name in needed)
                {
                    if (Utilties.CompareString(name, clause.Name) == 0)
                        is_needed = true;
                }

                if (is_needed)
                    continue;
                // A clause not named in Express is kept only when removeExtra is false and it has
                // a filter or an expression. For example, with Express "{a} and {b}" and clauses
                // a, c (empty) and d (has a filter), b is added, c is removed, d is kept, and
                // ["a", "b"] is returned.
                if (removeExtra || clause.IsEmpty())
                {
                    extraClauses.Add(clause);
                    continue;
                }
            }

            foreach (var clause in extraClauses)
                Clauses.Remove(clause);

            return needed;
        }

        public ReportView Clone()
        {
            // Clauses are deep-copied, and the copies keep their own ViewName and ReportName
            // values.
            var newView = new ReportView()
            {
                Name = this.Name,
                ReportName = this.ReportName,
                Express = this.Express,
            };
            foreach (var clause in this.Clauses)
                newView.Clauses.Add(clause.Clone());
            return newView;
        }

        #region ICloneable 成员

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion ICloneable 成员
    }

    /// <summary>
    /// 报表视图条款
    /// </summary>
    public class ReportViewClause : ICloneable
    {
        /// <summary>
        /// 条款名
        /// </summary>
        public string Name;

        /// <summary>
        /// 报表名
        /// </summary>
        public string ReportName;

        /// <summary>
        /// 视图名
        /// </summary>
        public string ViewName;

        /// <summary>
        /// 筛选器名
        /// </summary>
        public string FilterName;

        /// <summary>
        /// 筛选器对应的参数索引
        /// </summary>
        public int ParamIndex = 0;

        /// <summary>
        /// 表达式
        /// </summary>
        public string Express;

        /// <summary>
        /// ParamIndex is not considered; a clause with only a ParamIndex still counts as empty.
        /// </summary>
        public bool IsEmpty()
        {
            if (string.IsNullOrEmpty(FilterName) && string.IsNullOrEmpty(Express))
                return true;
            return false;
        }

        #region ICloneable 成员

        public ReportViewClause Clone()
        {
            return new ReportViewClause()
            {
                Name = this.Name,
                ReportName = this.ReportName,
                ViewName = this.ViewName,
                FilterName = this.FilterName,
                ParamIndex = this.ParamIndex,
                Express = this.Express,
            };
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion ICloneable 成员
    }

    /// <summary>
    /// 报表查询筛选器
    /// </summary>
    public class ReportFilter : ICloneable
    {
        /// <summary>
        /// 名字
        /// </summary>
        public string Name;

        /// <summary>
        /// 报表名
        /// </summary>
        public string ReportName;

        /// <summary>
        /// 标签
        /// </summary>
        public string Alias;

        /// <summary>
        /// 控制类型
        /// </summary>
        public string Shape;

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit;

        /// <summary>
        /// 所占跨度
        /// </summary>
        public int Span = 6;

        /// <summary>
        /// 控制配置
        /// </summary>
        public string Config;

        /// <summary>
        /// 预置数据
        /// </summary>
        public string Preset;

        /// <summary>
        /// The label falls back to Name when Alias is null or empty.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(Alias))
                return Name;
            return Alias;
        }

        #region ICloneable 成员

        public ReportFilter Clone()
        {
            return new ReportFilter()
            {
                Name = this.Name,
                ReportName = this.ReportName,
                Alias = this.Alias,
                Shape = this.Shape,
                Unit = this.Unit,
                Span = this.Span,
                Config = this.Config,
                Preset = this.Preset,
            };
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion ICloneable 成员
    }

    /// <summary>
    /// UpMeta子集的台帐
    /// </summary>
    public class Ledger
    {
        public int ID;

        /// <summary>
        /// 名称
        /// </summary>
        public string Name;

        /// <summary>
        /// 台帐类型
        /// </summary>
        public string Type;

        /// <summary>
        /// 表名
        /// </summary>
        public string TableName;

        /// <summary>
        /// 上级台帐
        /// </summary>
        public string Parents;

        /// <summary>
        /// 台帐字段
        /// </summary>
        public string Fields;

        /// <summary>
        /// 取台帐列表需要的字段
        /// </summary>
        public string ListFields;

        /// <summary>
        /// 图层
        /// </summary>
        public string GisLayer;

        /// <summary>
        /// GIS过滤字段
        /// </summary>
        public string GisFilter;

        /// <summary>
        /// GIS层级
        /// </summary>
        public string Level;
    }

    public class Curing
    {
        /// <summary>
        /// 数据库ID
        /// </summary>
        public int ID;

        /// <summary>
        /// 名称
        /// </summary>
        public string Name;

        /// <summary>
        /// 编码
        /// </summary>
        public string Code;

        /// <summary>
        /// 养护类型
        /// </summary>
        public string Types;

        /// <summary>
        /// 养护类型关联事件
        /// </summary>
        public string RelativeEvents;

        /// <summary>
        /// 台帐表名
        /// </summary>
        public string LedgerTable;

        /// <summary>
        /// 台帐字段
        /// </summary>
        public string LedgerFields;

        /// <summary>
        /// 台帐快速索引
        /// </summary>
        public string LedgerFastIndexes;
        /// <summary>
        /// 列表查询台帐需要的字段名
        /// </summary>
        public string LedgerListFields;

        /// <summary>
        /// 台帐可添加
        /// </summary>
        public bool LedgerAddable;

        /// <summary>
        /// WEB可编辑台帐
        /// </summary>
        public bool LedgerEditable;

        /// <summary>
        /// 移动端可编辑台帐
        /// </summary>
        public bool LedgerEditableForMobile;

        /// <summary>
        /// 台帐来自GIS
        /// </summary>
        public int LedgerFromGis;

        /// <summary>
        /// 台帐来自GIS的图层
        /// </summary>
        public string LedgerGisLayer;

        /// <summary>
        /// 台帐可按GIS图拆分
        /// </summary>
        public bool LedgerGisPatitionable;

        /// <summary>
        /// 台帐GIS过滤字段
        /// </summary>
        public string LedgerGisFilter;

        /// <summary>
        /// 养护任务表名
        /// </summary>
        public string TaskTable;

        /// <summary>
        /// 养护任务字段
        /// </summary>
        public string TaskFields;

        /// <summary>
        /// 养护任务列表查询字段
        /// </summary>
        public string TaskListFields;

        /// <summary>
        /// 审核环节显示字段
        /// </summary>
        public string TaskReviewFields;

        /// <summary>
        /// 移动端处理环节显示字段（需根据关联事件类型判断是否字段附加关联事件类别名称为前缀）
        /// </summary>
        public string TaskMobileFields;

        /// <summary>
        /// 养护任务自动派遣角色
        /// </summary>
        public int TaskAutoDispatch;

        /// <summary>
        /// 养护任务延期办理
        /// </summary>
        public bool TaskDelayAllowed;

        /// <summary>
        /// 养护任务延期不能超过天数
        /// </summary>
        public int TaskDelayDays;

        /// <summary>
        /// 养护任务数据可回退
        /// </summary>
        public bool TaskRollbackable;

        /// <summary>
        /// 养护制度执行周期
        /// </summary>
        public int TaskCycle;

        /// <summary>
        /// 养护制度负责人
        /// </summary>
        public string TaskRoles;

        /// <summary>
        /// 生成停气清单
        /// </summary>
        public bool AddToGasStopList;

        /// <summary>
        /// 生成供气清单
        /// </summary>
        public int AddToSupplyList;

        /// <summary>
        /// 生成材料消耗清单
        /// </summary>
        public bool AddToMaterialList;

        /// <summary>
        /// 养护制度负责人
        /// </summary>
        public string Roles;

        /// <summary>
        /// 基准时间字段
        /// </summary>
        public string BaseTimeField;

        /// <summary>
        /// 接口配置
        /// </summary>
        public string InterfaceConfig;

        public List<SelectedMaterial> SelectedMaterial;

        public Curing()
        {
            // The list is created here, so SelectedMaterial is non-null on a new instance.
            this.SelectedMaterial = new List<SelectedMaterial>();
        }
    }

    public class Feedback
    {
        public int ID;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name;
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName;
        /// <summary>
        /// 过滤字段
        /// </summary>
        public string FilterField;
        /// <summary>
        /// 过滤字段数据
        /// </summary>
        public string FilterValue;
        /// <summary>
        /// 作业内容
        /// </summary>
        public string IncludeFields;
        /// <summary>
        /// 检查要素
        /// </summary>
        public string ExcludeFields;
        /// <summary>
        /// 列表查询字段
        /// </summary>
        public string WebListFields;
        /// <summary>
        /// 移动端列表查询字段
        /// </summary>
        public string MobileListFields;
        /// <summary>
        /// 例外值
        /// </summary>
        public string ExceptionValue;
        /// <summary>
        /// 例外值关联事件
        /// </summary>
        public string EventName;
        /// <summary>
        /// 事件类型需携带的字段
        /// </summary>
        public string EventFields;
        /// <summary>
        /// 类型代码
        /// </summary>
        public string TypeCode;
        /// <summary>
        /// 设备名称
        /// </summary>
        public string EquipmentName;
        /// <summary>
        /// 部件名称
        /// </summary>
        public string PartName;
        /// <summary>
        /// 内容摘要
        /// </summary>
        public string ContentText;
        /// <summary>
        /// 回访周期/天
        /// </summary>
        public string Cycle;
        /// <summary>
        /// 回访角色
        /// </summary>
        public string FeedbackRoles;
        /// <summary>
        /// 允许多次回访
        /// </summary>
        public int AllowFeedbacks;
    }

    public class PatrolFeedback
    {
        public int ID;
        public string FlowName;
        public string NodeName;
        public string LayerName;
        public string TableName;
        public string Fields;
        public string GISLayer;
        public string GISFilterValue;
        public string ExceptionValue;
        public string EventName;
        public string Deleteable;
        public string GroupType;
        public string Roles;
        public string Order;
    }

    public class JobFeedback
    {
        public int ID;
        public string LayerName;
        public string TableName;
        public string Fields;
        public string GISLayer;
        public string GISFilterValue;
        public string LayerType;
        public string Stations;
        public string GroupName;
    }

    public class SyncPair
    {
        public string TableName;

        public Table SrcTable;
        public DbTable SrcDbTable;
        public List<Field> SrcFields;

        public Table DestTable;
        public DbTable DestDbTable;
        public List<Field> DestFields;

        // 更新操作需要父字段
        public bool NeedSync = false;
        public SyncDiffType DiffType = SyncDiffType.None;
        public List<DbColumn> DiffDbColumns = new List<DbColumn>();
        // 字符型列长度变大
        public List<DbColumn> DiffLengthDbColumns = new List<DbColumn>();
        public List<DbColumn> MissDbColumns = new List<DbColumn>();
        public List<Field> DiffFields = new List<Field>();
        public List<Field> MissFields = new List<Field>();
        public List<Field> ExtraFields = new List<Field>();
        public List<Field> DiffOrderFields = new List<Field>();

        public override string ToString()
        {
            // A missing destination table is reported as MISS whatever DiffType holds.
            if (DestTable == null)
                return string.Format("*MISS* [{0}]", SrcTable);

            if (DiffType == SyncDiffType.None)
                return string.Format("*SAME* [{0}]", SrcTable);

            // Example output: "*DIFF* [Road], [ColumnType], DIFF [2], MISS [1], EXTRA [0]". Only
            // the three Field lists are counted; column lists and DiffOrderFields are not shown.
            return string.Format("*DIFF* [{0}], [{1}], DIFF [{2}], MISS [{3}], EXTRA [{4}]", SrcTable, DiffType, DiffFields.Count, MissFields.Count, ExtraFields.Count);
        }
    }

    public class EventExtendPage
    {
        public int ID = 0;

        public string EventName;

        public string WebLabel;
        public string WebPage;
        public string WebParam;

        public string MobileLabel;
        public string MobilePage;
        public string MobileParam;

        public string ReportView;

        public int Order;
    }
    public class PatrolTableIndexAndPK
    {
        public bool alterFiledRadius = false;
        public bool createPK = false;
        public bool createIndex_TakID = false;
        public bool createIndex_ArriveIndex = false;
        public bool createIndex_FeedBackIndex = false;
        public bool createIndex_UserTime = false;
        public bool createIndex_OnlineTime = false;
        public bool createIndex_PatrolerID = false;
        public bool createIndex_MI_LANDFLOWGLOB_DONESTEP = false;
        public bool createIndex_MI_LANDFLOWGLOB_NEXTSTEP = false;
    }
    public class LedgerConfig
    {
        public int ID;
        public string Type;
        public string Name;
        public string TableName;
        public string Fields;
        public string AddFields;
        public string EditFields;
        public string WebFields;
        public string MobileFields;
        public string SearchFields;
        public string Interface;
        /// <summary>
        /// 在GIS中的顺序
        /// </summary>
        public int Order;
        public string DataBase;
    }
}
