namespace RalveNia.DAL.Common_Model.Security
{
    /// <summary>
    /// One count result per menu. Count is a string, so callers parse it themselves if they need a
    /// number.
    /// </summary>
    public class MenuFigure
    {
        /// <summary>
        /// 对应菜单的名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 对应的数量
        /// </summary>
        public string Count { set; get; }
        /// <summary>
        /// 对应的句子
        /// </summary>
        public string Sentence { get; set; }
    }
}
