/*
 * Plain data holders for the patrol-and-repair reports and a user profile, with no behaviour
 * beyond default initialisation; most classes carry one report row, made of a grid, site or name
 * label followed by counters. Classes with constructors start their label at an empty string and
 * their counters at zero. ProductDaily, ValveMaintaince, CourtyardBizModel and UserInfoModel have
 * no constructor, so their string members start as null. ProductDaily and ThirdConstructControl
 * expose properties, and the other classes expose public fields.
 */
namespace MapgisCity_PatrolRepair_Lordazo
{
    /// <summary>
    /// 产销日报报表
    /// </summary>
    public class ProductDaily
    {
        /// <summary>
        /// Every column here is typed as string, including counts and ratios such as 阀门维护当月完成比例,
        /// and with no constructor any column that is never assigned stays null rather than empty.
        /// </summary>
        public string 站点 { set; get; }
        public string 巡线员应上线人数 { set; get; }
        public string 巡线员实际上线人数 { set; get; }
        public string 日均在线时长低于5点5小时 { set; get; }
        public string 管网巡查覆盖总长 { set; get; }
        public string 已探明管道 { set; get; }
        public string 已签订施工保护方案 { set; get; }
        public string 已交底 { set; get; }
        public string 今日上报施工点个数 { set; get; }
        public string 监管到位个数 { set; get; }
        public string 计划碰接总数 { set; get; }
        public string 计划碰接A类 { set; get; }
        public string 计划碰接B类 { set; get; }
        public string 计划碰接C类 { set; get; }
        public string 碰接执行完成 { set; get; }
        public string 延迟恢复供气 { set; get; }
        public string 取消 { set; get; }
        public string 扩大影响范围 { set; get; }
        public string 调压器维护日计划总数 { set; get; }
        public string 调压器维护日完成 { set; get; }
        public string 调压器维护退单 { set; get; }
        public string 调压器维护本月计划数 { set; get; }
        public string 调压器维护本月累计完成 { set; get; }
        public string 调压器维护本月退单数 { set; get; }
        public string 阀门维护本月计划数 { set; get; }
        public string 阀门维护本月累计完成 { set; get; }
        public string 阀门维护本月退单数 { set; get; }
        public string 阀门维护当月完成比例 { set; get; }
        public string 管网隐患日上报隐患 { set; get; }
        public string 日完成整改 { set; get; }
        public string 处理中隐患数A类 { set; get; }
        public string 处理中隐患数B类 { set; get; }
        public string 处理中隐患数C类 { set; get; }
        public string 漏气隐患 { set; get; }
        public string 管道隐患 { set; get; }
        public string 调压器隐患 { set; get; }
        public string 阀门隐患 { set; get; }
        public string 用户责任 { set; get; }
        public string 公司责任 { set; get; }
        public string 工商户安检月安检计划 { set; get; }
        public string 工商户月完成安检 { set; get; }
        public string 工商户当月完成比例 { set; get; }
        public string 故障上报总数 { set; get; }
        public string 故障上报已处理 { set; get; }
        public string 故障上报处理中 { set; get; }
        public string 故障上报未处理 { set; get; }
        public string 险情上报总数 { set; get; }
        public string 险情上报已处理 { set; get; }
        public string 险情上报处理中 { set; get; }
        public string 险情上报未处理 { set; get; }
        public string 管网保护情况 { set; get; }
    }

    /// <summary>
    /// 专盖管理报表
    /// </summary>
    public class ThirdConstructControl
    {
        /// <summary>
        /// Sets 网格 to an empty string so the row label is never null; the zero assignments only
        /// restate the int defaults.
        /// </summary>
        public ThirdConstructControl()
        {
            网格 = "";
            期初数 = 0;
            上报数 = 0;
            关闭数 =0;
            总数 = 0;
            告知函是否签订 = 0;
            管线定位 = 0;
            施工方案是否获取 = 0;
            保护方案是否制定 = 0;
            是否制定应急预案 = 0;
        }
        public string 网格 { set; get; }
        public int 期初数 { set; get; }
        public int 上报数 { set; get; }
        public int 关闭数 { set; get; }
        public int 总数 { set; get; }
        public int 告知函是否签订 { set; get; }
        public int 管线定位 { set; get; }
        public int 施工方案是否获取 { set; get; }
        public int 保护方案是否制定 { set; get; }
        public int 是否制定应急预案 { set; get; }
    }

    /// <summary>
    /// 阀门井维护管理报表
    /// </summary>
    public class ValveMaintaince
    {
        /// <summary>
        /// With no constructor, 网格 starts as null while every int counter starts at 0.
        /// </summary>
        public string 网格;
        public int 计划数;
        public int 完成数;
        /// <summary>
        /// Each defect type (井盖无法开启, 其他, 阀体漏气, 阀杆无法开启, 发散口丝扣打滑) has the same four counters, 上报数,
        /// 关闭数, 期初数 and 总数, so adding a defect type means adding all four.
        /// </summary>
        public int 井盖无法开启上报数;
        public int 井盖无法开启关闭数;
        public int 井盖无法开启期初数;
        public int 井盖无法开启总数;
        public int 其他上报数;
        public int 其他关闭数;
        public int 其他期初数;
        public int 其他总数;
        public int 阀体漏气上报数;
        public int 阀体漏气关闭数;
        public int 阀体漏气期初数;
        public int 阀体漏气总数;
        public int 阀杆无法开启上报数;
        public int 阀杆无法开启关闭数;
        public int 阀杆无法开启期初数;
        public int 阀杆无法开启总数;
        public int 发散口丝扣打滑上报数;
        public int 发散口丝扣打滑关闭数;
        public int 发散口丝扣打滑期初数;
        public int 发散口丝扣打滑总数;

    }

    /// <summary>
    /// 庭院管报表实体类
    /// </summary>
    public class CourtyardBizModel
    {
        public string 网格;
        /// <summary>
        /// The courtyard plan and completion counts are strings, while the four 隐患上报 counters below
        /// are ints, so only the 隐患上报 counters can be summed without conversion.
        /// </summary>
        public string 庭院管巡查计划数;
        public string 庭院管巡查完成数;
        public string 庭院阀门养护计划数;
        public string 庭院阀门养护完成数;
        public string 庭院调压器计划数;
        public string 庭院调压器完成数;
        public int 隐患上报上报数;
        public int 隐患上报关闭数;
        public int 隐患上报期初数;
        public int 隐患上报总数;
    }
    /// <summary>
    /// 客服部考核统计表
    /// </summary>
    public class XDepart
    {
        /// <summary>
        /// Starts Name at an empty string and every score at zero, with the two completion rates
        /// set from float literals (0F).
        /// </summary>
        public  XDepart()
        {
            Name = "";
            管网巡视完成率 = 0F;
            第三方施工巡查数 =0;
            工商户安检 = 0;
            庭院巡查完成率 = 0F;
            月抄表 = 0;
            阀门井 = 0;
            调压器维护 = 0;
            第三方监护单 = 0;
            安全隐患整改 = 0;
            碰接置换 = 0;
            应急处置 = 0;
        }
        public string Name;
        /// <summary>
        /// The two completion rates are float, while every other score is an int count.
        /// </summary>
        public float 管网巡视完成率;
        public int 第三方施工巡查数;
        public int 工商户安检;
        public float 庭院巡查完成率;
        public int 月抄表;
        public int 阀门井;
        public int 调压器维护;
        public int 第三方监护单;
        public int 安全隐患整改;
        public int 碰接置换;
        public int 应急处置;

    }
    /// <summary>
    /// 维修大项统计表
    /// </summary>
    public class MaintainGroup
    {
        /// <summary>
        /// Starts Name empty and all nine counters at zero.
        /// </summary>
        public MaintainGroup()
        {
            Name = "";
            表计检定 = 0;
            设备维修 = 0;
            管线定位 = 0;
            隐患整改 = 0;
            碰接置换 = 0;
            应急处置 = 0;
            表计远传维修 = 0;
            管道刷漆 = 0;
            阀门箱更换 = 0;
        }
        public string Name;
        public int 表计检定;
        public int 设备维修; 
        public int 管线定位; 
        public int 隐患整改; 
        public int 碰接置换; 
        public int 应急处置; 
        public int 表计远传维修; 
        public int 管道刷漆; 
        public int 阀门箱更换; 
    }
    /// <summary>
    /// 检测大项统计表
    /// </summary>
    public class TestGroup
    {
        /// <summary>
        /// Starts Name empty and all six inspection counters at zero.
        /// </summary>
        public TestGroup()
        {
            Name = "";
            高中压泄漏检测=0;
            管网末端压力检测=0;
            四氢噻吩浓度检测=0;
            阴极保护检测=0;
            防腐层检测=0;
            GIS数据维护=0;
        }
        public string Name;
        public int 高中压泄漏检测; 
        public int 管网末端压力检测; 
        public int 四氢噻吩浓度检测; 
        public int 阴极保护检测; 
        public int 防腐层检测; 
        public int GIS数据维护; 
    }
    /// <summary>
    /// 技术岗统计表
    /// </summary>
    public class TechRole
    {
        /// <summary>
        /// Starts Name empty and all seven counters at zero.
        /// </summary>
        public TechRole()
        {
            Name = "";
            设备管理 = 0;
            管网信息维护 = 0;
            库房物资管理 = 0;
            气量管理 = 0;
            工程验收 = 0;
            工商户改管 = 0;
            碰接置换方案 = 0;
        }
        public string Name;
        public int 设备管理;
        public int 管网信息维护; 
        public int 库房物资管理; 
        public int 气量管理; 
        public int 工程验收; 
        public int 工商户改管; 
        public int 碰接置换方案; 
    }
    /// <summary>
    /// Holds a user's identity, database location and enterprise codes, all as strings; with no
    /// constructor, unset fields stay null.
    /// </summary>
    public class UserInfoModel
    {
        public string 用户名;
        public string 工号; 
        public string 数据库名称; 
        public string 数据库IP; 
        public string PC服务地址; 
        public string 企业名称; 
        public string 企业编码;
    }
}
