namespace MelveTec.WorkFlowDotNet.Parameter
{
    #region  class HandOverInfo 参数：案件事件移交信息包

    /// <summary>
    /// 参数：案件事件移交信息包
    /// </summary>
    /// <remarks>
    ///  该包含信息是参数移交到后台
    /// 说明:
    ///        方向属性是标识具体的移交线路，表示上一模型到下一模型的线路;
    /// </remarks>
    public class HandOverInfo : BaseInfoImpl
    {
        /// <summary>
        /// 工作流步骤编码
        /// </summary>
        public int ID0;
        /// <summary>
        /// 案件参数
        /// </summary>
        public string CaseOption;
        /// <summary>
        /// 案件编号
        /// </summary>
        public string CaseNo;
        /// <summary>
        /// 事件移交方向
        /// </summary>
        public string HandDirect;
        /// <summary>
        /// 案件成办人
        /// </summary>
        public int UnderTakeMan;
        /// <summary>
        ///  案件成办人姓名
        /// </summary>
        public string CurrentnManName;
        /// <summary>
        /// 工作流步骤编码
        /// </summary>
        public int FlowID;
        /// <summary>
        /// 办理活动标识(指定哪个流程模块)
        /// </summary>
        public int ActiveID;
        /// <summary>
        /// 移交前一成办人
        /// </summary>
        public int preUndertakeManCode;
        /// <summary>
        /// 移交前一活动标识
        /// </summary>
        public int preActiveID;
        /// <summary>
        /// 当前执行人编码 
        /// </summary>
        public int CurrentManCode;

    }
    #endregion
}
