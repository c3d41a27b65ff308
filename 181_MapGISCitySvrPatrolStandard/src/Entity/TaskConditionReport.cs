using System.Collections.Generic;

namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 明细任务情况统计类
    /// </summary>
    public class TaskConditionReport
    {
        /// <summary>
        /// 类构架，为属性赋初值
        /// </summary>
        public TaskConditionReport()
        {
            // Totals start at zero and the rates start empty; the rates are text and are meant to
            // be filled once the sums are known.
            totalSum = 0.0;
            filterTotalNum = 0;
            arriveTotalNum = 0;
            arriveTotalRate = "";
            feedbackTotalNum = 0;
            feedbackTotalRate = "";
            feedbackErrorTotalNum = 0;
            eventFinishTotalNum = 0;
            // TaskCondition starts as an empty list of per-person rows, which the totals above are
            // meant to sum.
            TaskCondition = new List<TaskCondition>();
        }

        /// <summary>
        /// 巡线情距离
        /// </summary>
        public double totalSum { get; set; }

        /// <summary>
        /// 过滤时间里程(&lt;=1000m并且&lt;=30分钟) 合计
        /// </summary>
        public int filterTotalNum { get; set; }

        ///<summary>
        ///到位合计
        ///</summary>
        public int arriveTotalNum { get; set; }

        ///<summary>
        ///到位率合计
        ///</summary>
        public string arriveTotalRate { get; set; }

        ///<summary>
        ///提交合计
        ///</summary>
        public int feedbackTotalNum { get; set; }

        ///<summary>
        ///提交率合计
        ///</summary>
        public string feedbackTotalRate { get; set; }

        ///<summary>
        ///关键点核查反馈错误 合计
        ///</summary>
        public int feedbackErrorTotalNum { get; set; }

        ///<summary>
        ///事故处理完成 合计
        ///</summary>
        public int eventFinishTotalNum { get; set; }

        /// <summary>
        /// 情况统计列表
        /// </summary>
        public List<TaskCondition> TaskCondition;
    }

    /// <summary>
    /// 任务情况统计类
    /// </summary>
    public class TaskCondition
    {
        /// <summary>
        /// 单位名
        /// </summary>
        public string companyName { get; set; }

        /// <summary>
        /// 用户名称
        /// </summary>
        public string userName { get; set; }

        /// <summary>
        /// 过滤时间里程(&lt;=1000m并且&lt;=30分钟)
        /// </summary>
        public int filterNum { get; set; }

        ///<summary>
        ///到位
        ///</summary>
        public int arriveNum { get; set; }

        ///<summary>
        ///到位率
        ///</summary>
        public string arriveRate { get; set; }

        ///<summary>
        ///提交轨迹
        ///</summary>
        public int feedbackNum { get; set; }

        ///<summary>
        ///提交率
        ///</summary>
        public string feedbackRate { get; set; }

        ///<summary>
        ///关键点核查反馈错误
        ///</summary>
        public int feedbackErrorNum { get; set; }

        ///<summary>
        ///事故处理完成数
        ///</summary>
        public int eventFinishNum { get; set; }

        /// <summary>
        /// 巡线总里程
        /// </summary>
        public double sum { get; set; }
    }
}
