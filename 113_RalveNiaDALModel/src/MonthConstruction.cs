/*
 * Holds one month's construction figures for a project in a plain property bag with no logic.
 * Every value except ID is a string.
 */
namespace RalveNia.DAL.Model
{
    /// <summary>
    /// Pipe lengths and money are text here, so sums or comparisons need parsing first.
    /// MonthDesign, by contrast, keeps PIPELENGTH as a float.
    /// </summary>
    public class MonthConstruction
    {
        //编号
        public int ID { get; set; }

        //计划名称
        public string PROJECTNAME { get; set; }
        //计划单号
        public string PROJECTNUM { get; set; }

        //年度
        public string YEAR { get; set; }
        //月度
        public string MONTH { get; set; }

        //管径
        public string PIPEDIAMETER { get; set; }
        //管长
        public string PIPELENGTH { get; set; }
        //资金
        public string CURRENCY { get; set; }
        //累计完成管长
        public string COMPLETELENGTH { get; set; }
        //月度完成管长
        public string MTHCOMPLETELENGTH { get; set; }
        //备注
        public string REMARK { get; set; }

        //材料
        public string MATERIAL { get; set; }
    }
}
