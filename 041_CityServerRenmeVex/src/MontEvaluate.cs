namespace CityServer.RenmeVex
{
    /// <summary>
    /// Monthly evaluation that adds previous-month meter-reading figures to the patrol summary; the
    /// base constructor runs first, so the patrol defaults are already set.
    /// </summary>
    public class MontEvaluate : RegionPatrolMonthly
    {
        public MontEvaluate()
        {
            ZBLAge = "";
            ZBLPJAge = "";
            GXFGLPJAge = "";
            GJDDWLPJAge = "";
            SSDWLPJAge = "";
            ZDFAge = "";
            // Starts as a dash like the rates in the base class, while the other fields here start
            // empty.
            PJAge = "—";
            DDWLAge = "";
            DDWLPJAge = "";
            QYNPJSD = "";
        }

        /// <summary>
        /// 走表率
        /// </summary>
        public string ZBLAge { get; set; }
        /// <summary>
        /// 走表率平均
        /// </summary>
        public string ZBLPJAge { get; set; }
        /// <summary>
        /// 表访刚完成的用户数与用户总数之比
        /// </summary>
        public string GXFGLPJAge { get; set; }
        /// <summary>
        /// 刁顿戴未录入的用户数与用户总数之比
        /// </summary>
        public string GJDDWLPJAge { get; set; }
        /// <summary>
        /// 算收的用户数与用户总数之比
        /// </summary>
        public string SSDWLPJAge { get; set; }
        /// <summary>
        /// 正读费
        /// </summary>
        public string ZDFAge { get; set; }
        /// <summary>
        /// 漏读率
        /// </summary>
        public string PJAge { get; set; }
        /// <summary>
        /// 人均生产率
        /// </summary>
        public string RJSCPJAge { get; set; }
        /// <summary>
        /// 全月内漏抄表或不合格表数量
        /// </summary>
        public string QYNPJSD { get; set; }
        /// <summary>
        /// 带读表未抄读
        /// </summary>
        public string DDWLAge { get; set; }
        /// <summary>
        /// 带读表未抄读率
        /// </summary>
        public string DDWLPJAge { get; set; }
    }
}
