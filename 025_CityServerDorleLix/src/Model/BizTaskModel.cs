/*
 * Holds one task's progress summary for display, with every field kept as a string. The
 * constructor gives each field an empty string and the two percentage fields "0%", so a new
 * instance never returns null from any property.
 */
using System.Data.OleDb;
using CityServer.Lawer;
using System.Linq.Expressions;

namespace CityServer.DorleLix.Model
{
    public class BizTaskModel
    {
        /// <summary>
        /// The percentage fields start at "0%" rather than empty, so a task with no computed
        /// progress still shows a zero rate.
        /// </summary>
        public BizTaskModel()
        {
            工作内容 = "";
            任务周期 = "";
            开始时间 = "";
            结束时间 = "";
            周期内计划工作量 = "";
            周期内完成工作量 = "";
            周期计划完成百分比 = "0%";
            当月计划工作量 = "";
            当月完成工作量 = "";
            月计划完成百分比 = "0%";
        }
        /// <summary>
        /// 任务类型:巡线,泄漏普查,通风,警戒,维修
        /// </summary>
        public string 工作内容
        {
            get;
            set;
        }

        /// <summary>
        /// 年度,季度,月度
        /// </summary>
        public string 任务周期
        {
            get;
            set;
        }

        /// <summary>
        /// 任务开始时间
        /// </summary>
        public string 开始时间
        {
            get;
            set;
        }

        /// <summary>
        /// 任务结束时间
        /// </summary>
        public string 结束时间
        {
            get;
            set;
        }

        /// <summary>
        /// 任务周期内计划工作量
        /// </summary>
        public string 周期内计划工作量
        {
            get;
            set;
        }

        /// <summary>
        /// 任务周期内完成工作量
        /// </summary>
        public string 周期内完成工作量
        {
            get;
            set;
        }

        /// <summary>
        /// 周期计划完成百分比
        /// </summary>
        public string 周期计划完成百分比
        {
            get;
            set;
        }

        /// <summary>
        /// 月度任务计划工作量
        /// </summary>
        public string 当月计划工作量
        {
            get;
            set;
        }

        /// <summary>
        /// 月度任务完成工作量
        /// </summary>
        public string 当月完成工作量
        {
            get;
            set;
        }

        /// <summary>
        /// 月计划完成百分比
        /// </summary>
        public string 月计划完成百分比
        {
            get;
            set;
        }
    }
}
