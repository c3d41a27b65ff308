/*
 * Holds per-unit event counts and a summary that carries a list of those rows plus matching 合计
 * counters. Nothing here adds the rows up. For example, two rows with 事件总数 3 and 5 leave 事件总数合计 at
 * 0 until the caller sets it to 8. No rule ties the status counts to 事件总数 either.
 */
using System.Collections.Generic;

namespace TordaNia
{
    /// <summary>
    /// This summary pairs each 合计 counter with the same-named counter in EventOrderStatisticInfo,
    /// without the suffix. Keeping the two consistent is left to the caller.
    /// </summary>
    public class EventOrderStatisticSumInfo
    {
        public EventOrderStatisticSumInfo()
        {
            // The list is created empty so rows can be added straight away. Assigning through the
            // public setter can still replace it, including with null.
            info = new List<EventOrderStatisticInfo>();
            事件总数合计 = 0;
            无效数合计 = 0;
            待处理合计 = 0;
            处理中合计 = 0;
            已关闭合计 = 0;
            管网所派单合计 = 0;
            接单鉴定合计 = 0;
            维修回复合计 = 0;
            协调回复合计 = 0;
            维修现场回复合计 = 0;
            回复合计 = 0;
            审核合计 = 0;
            填写工作单合计 = 0;
            签证合计 = 0;
        }
        /// <summary>
        /// These are the per-unit rows that the 合计 counters are meant to summarise, but the
        /// counters are not recomputed when rows are added.
        /// </summary>
        public List<EventOrderStatisticInfo> info { get; set; }
        public int 事件总数合计 { get; set; }
        public int 无效数合计 { get; set; }
        public int 待处理合计 { get; set; }
        public int 处理中合计 { get; set; }
        public int 已关闭合计 { get; set; }
        public int 管网所派单合计 { get; set; }
        public int 接单鉴定合计 { get; set; }
        public int 维修回复合计 { get; set; }
        public int 协调回复合计 { get; set; }
        public int 维修现场回复合计 { get; set; }
        public int 回复合计 { get; set; }
        public int 审核合计 { get; set; }
        public int 填写工作单合计 { get; set; }
        public int 签证合计 { get; set; }
    }

    /// <summary>
    /// One statistics row per unit, named by leakageUnit. All counters start at 0.
    /// </summary>
    public class EventOrderStatisticInfo
    {
        public EventOrderStatisticInfo()
        {
            // The unit name starts as "" rather than null. A row whose name was never set is
            // therefore an empty string.
            leakageUnit = "";
            事件总数 = 0;
            无效数 = 0;
            待处理 = 0;
            处理中 = 0;
            已关闭 = 0;
            管网所派单 = 0;
            接单鉴定 = 0;
            维修回复 = 0;
            协调回复 = 0;
            维修现场回复 = 0;
            回复 = 0;
            审核 = 0;
            填写工作单 = 0;
            签证 = 0;
        }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string leakageUnit { get; set; }
        /// <summary>
        /// 事件总数
        /// </summary>
        public int 事件总数 { get; set; }
        /// <summary>
        /// 无效数
        /// </summary>
        public int 无效数 { get; set; }
        /// <summary>
        /// 待处理
        /// </summary>
        public int 待处理 { get; set; }
        /// <summary>
        /// 处理中
        /// </summary>
        public int 处理中 { get; set; }
        /// <summary>
        /// 已关闭
        /// </summary>
        public int 已关闭 { get; set; }
        /// <summary>
        /// 管网所派单
        /// </summary>
        public int 管网所派单 { get; set; }
        /// <summary>
        /// 接单鉴定
        /// </summary>
        public int 接单鉴定 { get; set; }
        /// <summary>
        /// 维修回复
        /// </summary>
        public int 维修回复 { get; set; }
        /// <summary>
        /// 协调回复
        /// </summary>
        public int 协调回复 { get; set; }
        /// <summary>
        /// 维修现场回复
        /// </summary>
        public int 维修现场回复 { get; set; }
        /// <summary>
        /// 回复
        /// </summary>
        public int 回复 { get; set; }
        /// <summary>
        /// 审核
        /// </summary>
        public int 审核 { get; set; }
        /// <summary>
        /// 填写工作单
        /// </summary>
        public int 填写工作单 { get; set; }
        /// <summary>
        /// 签证
        /// </summary>
        public int 签证 { get; set; }
    }
}
