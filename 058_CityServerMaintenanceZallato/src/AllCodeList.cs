namespace CityServer.Maintenance.Zallato
{
    /// <summary>
    /// Work-order identifiers grouped together. The first three default to empty strings, but hotNo
    /// has no initializer and stays null until it is set.
    /// </summary>
    public class AllCodeList
    {
        /// <summary>
        /// 事件编号
        /// </summary>
        public string eventCode = "";

        /// <summary>
        /// 案卷编号
        /// </summary>
        public string caseCode = "";

        /// <summary>
        /// 流程名称
        /// </summary>
        public string flowName = "";

        /// <summary>
        /// 工单编号
        /// </summary>
        public string hotNo;
    }
}
