namespace MelveTec.EgovInterface
{
    /// <summary>
    /// 流程字典类
    /// </summary>
    public class WorkFlowDict
    {
        /// <summary>
        /// 应用模块页面代码字典名称
        /// </summary>
        public const string AppPageCodeName = "AppPageCodeName";

    }
}
