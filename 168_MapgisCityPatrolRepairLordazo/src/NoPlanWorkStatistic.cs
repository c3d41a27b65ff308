/*
 * Per-grid (网格) tally of unplanned work, with one total-and-finished pair of int properties for
 * each kind of work. The constructor starts every count at zero and the grid name as an empty
 * string.
 */
namespace MapgisCity_PatrolRepair_Lordazo
{
    public class NoPlanWorkStatistic
    {
        /// <summary>
        /// For the int properties these assignments only repeat the C# default of zero. The 网格
        /// assignment is the one that changes anything, turning the default null into an empty
        /// string.
        /// </summary>
        public NoPlanWorkStatistic()
        {
            网格 = "";
            客户报修总数 = 0;
            客户报修完成数 = 0;
            工程验收总数 = 0;
            工程验收完成数 = 0;
            碰接置换总数 = 0;
            碰接置换完成数 = 0;
            第三方监护单总数 = 0;
            第三方监护单完成数 = 0;
            隐患整改总数 = 0;
            隐患整改完成数 = 0;
            GIS数据维护总数 = 0;
            GIS数据维护完成数 = 0;
            维修总数 = 0;
            维修完成数 = 0;
            小型拆改移总数 = 0;
            小型拆改移完成数 = 0;
            高中压泄露检测总数 = 0;
            高中压泄露检测完成数 = 0;
            险情处理总数 = 0;
            险情处理完成数 = 0;
        }
        /// <summary>
        /// Each 总数 property is meant to be read with its matching 完成数 property. For example, a grid
        /// with 客户报修总数 = 5 and 客户报修完成数 = 3 has two customer repairs still open.
        /// </summary>
        public string 网格 { get; set; }
        public int 客户报修总数 { get; set; }
        public int 客户报修完成数 { get; set; }
        public int 工程验收总数 { get; set; }
        public int 工程验收完成数 { get; set; }
        public int 碰接置换总数 { get; set; }
        public int 碰接置换完成数 { get; set; }
        public int 第三方监护单总数 { get; set; }
        public int 第三方监护单完成数 { get; set; }
        public int 隐患整改总数 { get; set; }
        public int 隐患整改完成数 { get; set; }
        public int GIS数据维护总数 { get; set; }
        public int GIS数据维护完成数 { get; set; }
        public int 维修总数 { get; set; }
        public int 维修完成数 { get; set; }
        public int 小型拆改移总数 { get; set; }
        public int 小型拆改移完成数 { get; set; }
        public int 高中压泄露检测总数 { get; set; }
        public int 高中压泄露检测完成数 { get; set; }
        public int 险情处理总数 { get; set; }
        public int 险情处理完成数 { get; set; }

    }
}
