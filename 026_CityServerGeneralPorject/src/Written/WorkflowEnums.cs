namespace CityServer.GeneralPorject.DAL.nortetec
{
    /// <summary>
    /// 流程状态 (FLOWCTRLTBL.流程状态), as the flow tables hold it: 1 is a flow under way.
    /// </summary>
    public enum FlowState
    {
        FlowDoing = 1
    }

    /// <summary>
    /// 节点类型 (FLOWNODE.节点类型), as the flow tables hold it: 1 is the flow's start activity.
    /// </summary>
    public enum ActionType
    {
        StartAction = 1
    }
}
