namespace CityServer.OMS.CaseManager
{
    /// <summary>
    /// 案件的产生方式
    /// </summary>
    public enum EventCreateMode
    {
        /// <summary>
        /// Values run 0 to 2, so Report is the value of an unset field.
        /// </summary>
        Report,
        Dispatch,
        ByUser
    }

    /// <summary>
    /// 流程结束后处理方式
    /// </summary>
    public enum FlowEndBehavior
    {
        /// <summary>
        /// 什么都不做
        /// </summary>
        DoNothing,
        /// <summary>
        /// 结案
        /// </summary>
        CloseEvent,
        /// <summary>
        /// 复查
        /// </summary>
        CheckEvent,
        /// <summary>
        /// 重启
        /// </summary>
        ReopenEvent
    }
}
