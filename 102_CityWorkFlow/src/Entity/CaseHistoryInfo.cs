/*
 * Carries one step of a case's processing history, meaning the node reached, who handled it, and
 * the timing figures. It holds plain settable properties with no behavior and no defaults.
 */
namespace CityWorkFlow.Entity
{
    public class CaseHistoryInfo
    {
        /// <summary>
        /// 接受时间
        /// </summary>
        public string acceptTime { get; set; }
        public int activeId { get; set; }
        /// <summary>
        /// 节点名称
        /// </summary>
        public string activeName { get; set; }
        public string caseNum { get; set; }
        public string caseName { get; set; }
        public string caseState { get; set; }
        /// <summary>
        /// 延迟时间
        /// </summary>
        public double delayTime { get; set; }
        public string doneTime { get; set; }
        /// <summary>
        /// 流程id
        /// </summary>
        public int flowId { get; set; }
        /// <summary>
        /// 耗时
        /// </summary>
        public string elapsedTime { get; set; }

        public int handOverTo { get; set; }

        public int mainUnderTakeManId { get; set; }
        public string mainUnderTakeMan { get; set; }

        public int preStep { get; set; }

        public int underTakeManId { get; set; }
        public string underTakeMan { get; set; }
        public string underTakeManOpinion { get; set; }
        public string spendTime { get; set; }
        public int state { get; set; }
        /// <summary>
        /// baseInfo is typed as object, so it accepts any value and readers must cast it
        /// themselves.
        /// </summary>
        public object baseInfo
        {
            get;
            set;
        }
    }
}
