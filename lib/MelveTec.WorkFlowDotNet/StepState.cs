namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    /// The state of a case's step in its history (the 现状标志 of its LANDFLOWGLOB row): handled, or
    /// being handled.
    /// </summary>
    public enum StepState
    {
        已办理 = 0,
        正在办理 = 1
    }
}
