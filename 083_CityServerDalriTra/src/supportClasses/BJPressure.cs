/*
 * Defines a label/value pair and two wide report-row classes. Each row has a time string and one
 * string field per named column. Both row constructors preset every column except time to "0.00",
 * so any column the caller never fills shows as zero with two decimals instead of null.
 */
using System.Runtime.CompilerServices;

namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// 压力设备详情图类
    /// </summary>
    public class EquRunParamReportItem
    {
        public EquRunParamReportItem()
        {

        }

        /// <summary>
        /// 标签名
        /// </summary>
        public string lablName { get; set; }
        /// <summary>
        /// 标签值
        /// </summary>
        public string lablValue { get; set; }

    }

    /// <summary>
    /// One report row. All values are text, and the time field is not preset, so it stays null
    /// until the caller assigns it.
    /// </summary>
    public class EquRunReportData1
    {
        public string time;
        public string chuGeShan1;
        public string chuGeShan2;
        public string chuGeShan3;
        public string cShuSongJi;
        public string yaShiJi;
        public string jinShuiBeng1;
        public string jinShuiBeng2;
        public string jinShuiBeng3;
        public string jinShuiBeng4;
        public string xiGeShan1;
        public string xiGeShan2;
        public string xiGeShan3;
        public string xShuSongJi;
        public string xiCongXiBeng1;
        public string xiCongXiBeng2;
        public string chenShaJi1;
        public string chenShaJi2;
        public string fenLiQi1;
        public string fenLiQi2;
        public string xuanGuFengJi1;
        public string xuanGuFengJi2;
        public string xuanCongXiBeng1;
        public string xuanCongXiBeng2;
        public string xiNiJi1;
        public string xiNiJi2;
        public string xiNiJi3;
        public string xiNiJi4;

        /// <summary>
        /// Presetting each column here is what makes unset readings come out as "0.00". A column
        /// added to the field list must also be added here, or it will default to null.
        /// </summary>
        public EquRunReportData1()
        {
            chuGeShan1 = "0.00";
            chuGeShan2 = "0.00";
            chuGeShan3 = "0.00";
            cShuSongJi = "0.00";
            yaShiJi = "0.00";
            jinShuiBeng1 = "0.00";
            jinShuiBeng2 = "0.00";
            jinShuiBeng3 = "0.00";
            jinShuiBeng4 = "0.00";
            xiGeShan1 = "0.00";
            xiGeShan2 = "0.00";
            xiGeShan3 = "0.00";
            xShuSongJi = "0.00";
            xiCongXiBeng1 = "0.00";
            xiCongXiBeng2 = "0.00";
            chenShaJi1 = "0.00";
            chenShaJi2 = "0.00";
            fenLiQi1 = "0.00";
            fenLiQi2 = "0.00";
            xuanGuFengJi1 = "0.00";
            xuanGuFengJi2 = "0.00";
            xuanCongXiBeng1 = "0.00";
            xuanCongXiBeng2 = "0.00";
            xiNiJi1 = "0.00";
            xiNiJi2 = "0.00";
            xiNiJi3 = "0.00";
            xiNiJi4 = "0.00";
        }
    }

    /// <summary>
    /// Follows the same pattern as EquRunReportData1 with a different column set: twelve numbered
    /// columns of one group and sixteen of another, all text.
    /// </summary>
    public class EquRunReportData2
    {
        /// <summary>
        /// Like the time field in EquRunReportData1, this one is not set by the constructor and
        /// stays null until it is assigned.
        /// </summary>
        public string time;
        public string yangHuaGouBiaoBaoJi1;
        public string yangHuaGouBiaoBaoJi2;
        public string yangHuaGouBiaoBaoJi3;
        public string yangHuaGouBiaoBaoJi4;
        public string yangHuaGouBiaoBaoJi5;
        public string yangHuaGouBiaoBaoJi6;
        public string yangHuaGouBiaoBaoJi7;
        public string yangHuaGouBiaoBaoJi8;
        public string yangHuaGouBiaoBaoJi9;
        public string yangHuaGouBiaoBaoJi10;
        public string yangHuaGouBiaoBaoJi11;
        public string yangHuaGouBiaoBaoJi12;
        public string yangHuaGouTuiJinQi1;
        public string yangHuaGouTuiJinQi2;
        public string yangHuaGouTuiJinQi3;
        public string yangHuaGouTuiJinQi4;
        public string yangHuaGouTuiJinQi5;
        public string yangHuaGouTuiJinQi6;
        public string yangHuaGouTuiJinQi7;
        public string yangHuaGouTuiJinQi8;
        public string yangHuaGouTuiJinQi9;
        public string yangHuaGouTuiJinQi10;
        public string yangHuaGouTuiJinQi11;
        public string yangHuaGouTuiJinQi12;
        public string yangHuaGouTuiJinQi13;
        public string yangHuaGouTuiJinQi14;
        public string yangHuaGouTuiJinQi15;
        public string yangHuaGouTuiJinQi16;

        /// <summary>
        /// Every numbered column starts as "0.00" so missing values do not serialize as null. A new
        /// column needs a matching line here.
        /// </summary>
        public EquRunReportData2()
        {
            yangHuaGouBiaoBaoJi1 = "0.00";
            yangHuaGouBiaoBaoJi2 = "0.00";
            yangHuaGouBiaoBaoJi3 = "0.00";
            yangHuaGouBiaoBaoJi4 = "0.00";
            yangHuaGouBiaoBaoJi5 = "0.00";
            yangHuaGouBiaoBaoJi6 = "0.00";
            yangHuaGouBiaoBaoJi7 = "0.00";
            yangHuaGouBiaoBaoJi8 = "0.00";
            yangHuaGouBiaoBaoJi9 = "0.00";
            yangHuaGouBiaoBaoJi10 = "0.00";
            yangHuaGouBiaoBaoJi11 = "0.00";
            yangHuaGouBiaoBaoJi12 = "0.00";
            yangHuaGouTuiJinQi1 = "0.00";
            yangHuaGouTuiJinQi2 = "0.00";
            yangHuaGouTuiJinQi3 = "0.00";
            yangHuaGouTuiJinQi4 = "0.00";
            yangHuaGouTuiJinQi5 = "0.00";
            yangHuaGouTuiJinQi6 = "0.00";
            yangHuaGouTuiJinQi7 = "0.00";
            yangHuaGouTuiJinQi8 = "0.00";
            yangHuaGouTuiJinQi9 = "0.00";
            yangHuaGouTuiJinQi10 = "0.00";
            yangHuaGouTuiJinQi11 = "0.00";
            yangHuaGouTuiJinQi12 = "0.00";
            yangHuaGouTuiJinQi13 = "0.00";
            yangHuaGouTuiJinQi14 = "0.00";
            yangHuaGouTuiJinQi15 = "0.00";
            yangHuaGouTuiJinQi16 = "0.00";

        }
    }
}
