namespace System.Json
{
    /// <summary>
    /// 属性集合定义的委托
    /// </summary>
    public delegate void SetProperties(JsonObject Property);
}
