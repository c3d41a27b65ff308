namespace CityServer.RenmeVex
{
    /// <summary>
    /// Hydrant maintenance totals per first-level area; the rates are doubles, while the counts are
    /// integers.
    /// </summary>
    public class FirePlugTask
    {
        /// <summary>
        /// 消火栓养护区域名称
        /// </summary>
        public string oneLevelAreaName;
        /// <summary>
        /// 计划数量
        /// </summary>
        public int planCount;
        /// <summary>
        /// 完成数量
        /// </summary>
        public int finishCount;
        /// <summary>
        /// 未完成数量
        /// </summary>
        public int unFinishCount;
        /// <summary>
        /// 完成率
        /// </summary>
        public double finishRate;
        /// <summary>
        /// 出现率
        /// </summary>
        public double fsl;
    }

    /// <summary>
    /// Hydrant maintenance counts per second-level area and worker.
    /// </summary>
    public class FirePlugManTask
    {
        /// <summary>
        /// 消火栓养护的二级区域名称
        /// </summary>
        public string areaName;
        /// <summary>
        /// 消火栓养护人员的名称或者id
        /// </summary>
        public string taskMan;
        /// <summary>
        /// 对应人员未完成的个数
        /// </summary>
        public int unFinishCount;
        /// <summary>
        /// 完成的个数
        /// </summary>
        public int finishCount;
    }
    /// <summary>
    /// Holds no fields.
    /// </summary>
    public class FirePlugTaskDetail
    {

    }
}
