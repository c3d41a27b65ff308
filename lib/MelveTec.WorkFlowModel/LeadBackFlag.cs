namespace MelveTec.WorkFlowModel
{
    /// <summary>
    /// What a flow line's BackFlag (FLOWTEMPRLA.退回标记) marks besides the return lines (1, 2):
    /// a collecting line, along which a step goes back to the user who handed it out.
    /// </summary>
    public enum LeadBackFlag
    {
        IsCollection = 3
    }
}
