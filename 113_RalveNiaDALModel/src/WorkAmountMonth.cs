namespace RalveNia.DAL.Model
{
    /// <summary>
    /// Monthly workload entry for one project. YEAR and MONTH are strings here.
    /// </summary>
    public class WorkAmountMonth
    {
        /// <summary>
        /// 工作量月报ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string PROJECTNAME { get; set; }

        /// <summary>
        /// 项目编号
        /// </summary>
        public string PROJECTNUM { get; set; }

        /// <summary>
        /// 年份
        /// </summary>
        public string YEAR { get; set; }

        /// <summary>
        /// 月份
        /// </summary>
        public string MONTH { get; set; }

        /// <summary>
        /// 管径
        /// </summary>
        public string PIPEDIAMETER { get; set; }//管径

        /// <summary>
        /// 管线长度
        /// </summary>
        public string PIPELENGTH { get; set; }//管线长度

        /// <summary>
        /// 工程量
        /// </summary>
        public float CURRENCY { get; set; }//工程量

        /// <summary>
        /// 监理完成长度
        /// </summary>
        public float COMPLETELENGTH { get; set; }//监理完成长度

        /// <summary>
        /// 单位完成长度
        /// </summary>
        public float MTHCOMPLETELENGTH { get; set; }//单位完成长度

        /// <summary>
        /// 备注
        /// </summary>
        public string REMARK { get; set; }

        /// <summary>
        /// 主要材料描述
        /// </summary>
        public string MATERIAL { get; set; }//主要材料描述
    }
}
