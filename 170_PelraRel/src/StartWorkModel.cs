/// <summary>
/// 开工进度统计-UC-开工进度统计表-P-开工进度统计
/// </summary>
namespace PelraRel
{
    /// <summary>
    /// Counts and amounts are all held as strings, so format them before display and parse them
    /// before summing.
    /// </summary>
    public class StartWorkModel
    {
        //时间  时间是当月的时间：例如2016年9月份; （年月日，年月）
        public string 时间;
        //开工项目数量
        public string 开工项目数目;

        //工程预算费用
        public string 工程预算费用;

        //工程结算项目数 //结算项目数
        public string 工程结算项目数;

        //工程结算费用
        public string 工程结算费用;
    }
}
