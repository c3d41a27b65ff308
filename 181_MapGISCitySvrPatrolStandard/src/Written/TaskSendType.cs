namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// A plan's and its tasks' IsSend (CIV_PATROL_PLAN, CIV_PATROL_TASK): 0 not sent, 1 sent ("已派发", the
    /// lists' sent tasks, the examination's IsSend=1), 2 a plan whose tasks are sent and may still be changed.
    /// Written from PatrolOper's task creation, which names the last two.
    /// </summary>
    public enum TaskSendType
    {
        NOT_SEND = 0,
        CREATE_SEND = 1,
        CAN_MODIRY_AFTER_SENDING = 2
    }
}
