/*
 * Holds one row of production-task statistics as string properties, with no logic and no
 * constructor, so every property reads as null until a caller sets it. The properties form groups:
 * construction and supervision counts, planned connections split into A类, B类 and C类, regulator and
 * valve maintenance figures with monthly values, and hidden-danger, fault and danger reports.
 */
namespace MapGISCitySvr_Patrol_Standard.Entity {
    public class ProductionTask
    {
        public string ID { get; set; }
        /// <summary>
        /// All counts are strings, so any sum across rows has to parse them first, and an unset
        /// value is null rather than "0".
        /// </summary>
        public string station
        {
            get;
            set;
        }
        public string 施工点个数
        {
            get;
            set;
        }
        public string 干管
        {
            get;
            set;
        }
        public string 庭院
        {
            get;
            set;
        }
        public string 监管到位个数
        {
            get;
            set;
        }
        public string 未监护到位明细
        {
            get;
            set;
        }
        /// <summary>
        /// A类, B类 and C类 are stored beside this total, and nothing here checks that they add up to
        /// it.
        /// </summary>
        public string 计划碰接总数
        {
            get;
            set;
        }public string A类
        {
            get;
            set;
        }public string B类
        {
            get;
            set;
        }public string C类
        {
            get;
            set;
        }
        public string 完成碰接
        {
            get;
            set;
        }
        public string 延迟恢复供气
        {
            get;
            set;
        }
        public string 取消
        {
            get;
            set;
        }
        public string 调压器维护计划总数
        {
            get;
            set;
        }
        public string 调压器维护完成数
        {
            get;
            set;
        }
        public string 调压器维护退单数
        {
            get;
            set;
        }
        /// <summary>
        /// The monthly plan, completion and return counts sit next to the overall ones, and the
        /// class does not relate the two sets.
        /// </summary>
        public string 调压器维护本月计划数
        {
            get;
            set;
        }
        public string 调压器维护本月累计完成数
        {
            get;
            set;
        }
        public string 调压器维护本月累计退单数
        {
            get;
            set;
        }
        public string 阀门维护计划总数
        {
            get;
            set;
        }
        public string 阀门维护完成数
        {
            get;
            set;
        }
        public string 阀门维护退单数
        {
            get;
            set;
        }
        public string 阀门维护本月计划数
        {
            get;
            set;
        }
        public string 阀门维护本月累计完成数
        {
            get;
            set;
        }
        public string 阀门维护本月累计退单数
        {
            get;
            set;
        }
        /// <summary>
        /// Each report group has a total plus 已处理, 处理中 and 未处理 counts, and the class does not
        /// enforce that these statuses sum to the total.
        /// </summary>
        public string 隐患上报总数
        {
            get;
            set;
        }
        public string 隐患上报已处理
        {
            get;
            set;
        }
        public string 隐患上报处理中
        {
            get;
            set;
        }
        public string 隐患上报未处理
        {
            get;
            set;
        }
        public string 故障上报总数
        {
            get;
            set;
        }
        public string 故障上报已处理
        {
            get;
            set;
        }
        public string 故障上报处理中
        {
            get;
            set;
        }
        public string 故障上报未处理
        {
            get;
            set;
        }
        public string 险情上报总数
        {
            get;
            set;
        }
        public string 险情上报已处理
        {
            get;
            set;
        }
        public string 险情上报处理中
        {
            get;
            set;
        }
        public string 险情上报未处理
        {
            get;
            set;
        }
        /// <summary>
        /// This is kept separate from 施工点个数, and the class does not derive one from the other.
        /// </summary>
        public string 今日上报施工点个数
        {
            get;
            set;
        }
    }
}
