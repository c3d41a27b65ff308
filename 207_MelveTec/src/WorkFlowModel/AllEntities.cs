using System;

namespace MelveTec.WorkFlowModel
{
    /// <summary>
    /// 流程节点行操作类型
    /// </summary>
    public enum InOutFlag
    {
        /// <summary>
        /// 输入
        /// </summary>
        In = 0,
        /// <summary>
        /// 输出
        /// </summary>
        Out = 1,
    }

    /// <summary>
    /// 流程节点类型
    /// </summary>
    public enum FlowNodeType
    {
        /// <summary>
        /// 所有的节点
        /// </summary>
        AllNode = -1,
        /// <summary>
        /// 常规节点
        /// </summary>
        NormalNode = 0,
        /// <summary>
        /// 开始节点
        /// </summary>
        StartNode = 1,
        /// <summary>
        /// 结束节点
        /// </summary>
        EndNode = 2,
        /// <summary>
        /// 子链节点
        /// </summary>
        SubFlowNode = 3,
        // The names the hand-over code uses: a sub-flow node, and the node that pauses the parent
        // flow while its sub-flow runs.
        SUB_Process = SubFlowNode,
        Pause_To_SUB_Process = 4,
    }        
    /// <summary>
    /// 多人办理模式[成员方式的工作节点起作用]
    /// </summary>
    public enum NodeCooperateFlag
    {
        /// <summary>
        /// 合作办理:参加者顺序执行
        /// </summary>
        Cooperate = 0,
        /// <summary>
        /// 辅助办理:一个人负责，参加者有辅助权限
        /// </summary>
        Assist = 1,
        /// <summary>
        /// 单人办理模式[等效于不选择合作] 
        /// </summary>
        Single = 2,
        // The further modes the hand-over, meeting and modify code test for.
        NoneCooperation = Single,
        One_One = 3,
        One_Many = 4,
        One_One_No_Jump = 5,
        Many = 6,
        Every = 7,
        Combin = 8,
        List = 9,
        MorounitType = 10,
        Personfile = 11
    }

    /// <summary>
    /// 节点事件合并办理模式
    /// </summary>
    public enum NodeEventCooperateFlag
    {
        /// <summary>
        /// 完成其中一人就可以结束
        /// </summary>
        FinishOne = 0,
        /// <summary>
        ///  完成所有人才能结束
        /// </summary>
        FinishAll = 1,
        /// <summary>
        /// 各自结束
        /// </summary>
        UnCheckFinish = 2,
        // The names the hand-over check uses for the same modes.
        Alternative = FinishOne,
        Multi = FinishAll,
        None = UnCheckFinish
    }
}
