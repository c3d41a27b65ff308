namespace TelnoDex
{
    /// <summary>
    /// The case manager's event tables' flag that 172's boxes add to a main table that lacks it (as 302's EventMethod adds it):
    /// 是否删除, an int.
    /// </summary>
    public static class EventSupport
    {
        public static readonly string[] WFJbxxField = { "是否删除" };
        public static readonly string[] WFJbxxFieldType = { "int" };
    }
}
