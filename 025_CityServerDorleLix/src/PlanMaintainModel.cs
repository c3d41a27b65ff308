namespace CityServer.DorleLix
{
    /// <summary>
    /// 工程巡查计划上报、审核实体类
    /// </summary>
    public class PlanMaintainModel
    {
        /// <summary>
        /// 用户编码
        /// </summary>
        public string userID;

        /// <summary>
        /// 事件编号
        /// </summary>
        public string eventCode;

        /// <summary>
        /// 案件编号
        /// </summary>
        public string caseNo;

        /// <summary>
        /// 业务流程名称
        /// </summary>
        public string flowName;

        /// <summary>
        /// 事件编码表
        /// </summary>
        public string eventTable;

        /// <summary>
        /// 步骤编码
        /// </summary>
        public string stepID;

        /// <summary>
        /// 是否通过（同意、不同意）
        /// </summary>
        public string isPass;

        /// <summary>
        /// 审核批语
        /// </summary>
        public string opinion;
    }
}
