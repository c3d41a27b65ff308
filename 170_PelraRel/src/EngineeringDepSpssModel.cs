/*
 * Holds one month of engineering statistics: two survey counts and three amounts, a nested date
 * for the year text, and a count for totals of the same five measures. The constructor builds both
 * nested objects, so neither is null.
 */
namespace PelraRel
{
    public class EngineeringDepSpssModel
    {
        public string 月份=string.Empty;
        public int 散户勘察=0;
        public int 单位户勘察=0;
        public double 工程预算造价=0;
        public double 用水押金=0;
        public double 消防预付款=0;
        public date 年份;
        public count count;

        public EngineeringDepSpssModel()
        {
            月份 = string.Empty;
            散户勘察 = 0;
            单位户勘察 = 0;
            工程预算造价 = 0;
            用水押金 = 0;
            消防预付款 = 0;
            年份 = new date();
            this.count = new count();
        }
    }
    public class count
    {
        public int 散户勘察合计=0;
        public int 单位户勘察合计=0;
        public double 工程预算造价合计=0;
        public double 用水押金合计=0;
        public double 消防预付款合计=0;


        public count()
        {
            散户勘察合计 = 0;
            单位户勘察合计 = 0;
            工程预算造价合计 = 0;
            用水押金合计 = 0;
            消防预付款合计 = 0;
        }
    }

    public class date
    {
        public string 年份;
        public date()
        {
            // Presets a fixed year literal, so an unset year never reads as null.
            年份 = "2016";
        }
    }
}
