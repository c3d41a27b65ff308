namespace SyraTix.Entity
{
    /// <summary>
    /// A mobile setting: a node under 手持参数配置 in SYSDATADICTIONARY, by name and value.
    /// </summary>
    public class MobileConfig
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
