namespace CityWorkFlow.Entity
{
    /// <summary>
    /// One common phrase, grouped by case type and notice type.
    /// </summary>
    public class CommonWords
    {
        /// <summary>
        /// 案件类别
        /// </summary>
        public string CASETYPE { get; set; }

        /// <summary>
        /// 通知类型
        /// </summary>
        public string TCTYPE { get; set; }

        /// <summary>
        /// 常用语
        /// </summary>
        public string WORDS { get; set; }
    }
}
