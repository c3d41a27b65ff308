/*
 * Holds one time-stamped row of another equipment run report, with a public string field per unit
 * and a constructor that presets each unit to "0.00".
 */
namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// Follows the same layout as the other run report rows: formatted text values, public fields,
    /// and a time field that stays null until the caller sets it.
    /// </summary>
    public class EquRunReportData4
    {
        public string time;
        /// <summary>
        /// jiaoBanQi is a single unsuffixed unit, alongside numbered groups of two or three units.
        /// </summary>
        public string jiaoBanQi;
        public string wuNiLuoGanBeng1;
        public string wuNiLuoGanBeng2;
        public string wuNiLuoGanBeng3;
        public string wuNiQieGeJi1;
        public string wuNiQieGeJi2;
        public string wuNiQieGeJi3;
        public string wuGuFengJi;
        public string nongSuoTuoShuiJi1;
        public string nongSuoTuoShuiJi2;
        public string nongSuoTuoShuiJi3;
        public string xuNingJiZhiBei;
        public string yaoJiTouJiaBeng1;
        public string yaoJiTouJiaBeng2;
        public string yaoJiTouJiaBeng3;
        public string wuShuSongJi;
        public string chongXiJiaYaBeng1;
        public string chongXiJiaYaBeng2;
        public string wuNiLiaoCang;
        public string shuSongBengDianQi;
        public string shuiBengSmart1;
        public string shuiBengSmart2;
        public string shuiBengBig1;
        public string shuiBengBig2;
        /// <summary>
        /// The wShuSongBeng fields are declared after shuiBengBig but assigned last in the
        /// constructor; the order of assignment has no effect, only that each field gets one.
        /// </summary>
        public string wShuSongBeng1;
        public string wShuSongBeng2;
        public string wShuSongBeng3;
        public string wuNiJinLiaoBeng1;
        public string wuNiJinLiaoBeng2;
        public string wuNiJinLiaoBeng3;
        public string poSuiJi1;
        public string poSuiJi2;
        public string poSuiJi3;
        /// <summary>
        /// Presets all 33 unit fields to "0.00"; a field added above without a matching line here
        /// starts as null.
        /// </summary>
        public EquRunReportData4()
        {
            jiaoBanQi = "0.00";
            wuNiLuoGanBeng1 = "0.00";
            wuNiLuoGanBeng2 = "0.00";
            wuNiLuoGanBeng3 = "0.00";
            wuNiQieGeJi1 = "0.00";
            wuNiQieGeJi2 = "0.00";
            wuNiQieGeJi3 = "0.00";
            wuGuFengJi = "0.00";
            nongSuoTuoShuiJi1 = "0.00";
            nongSuoTuoShuiJi2 = "0.00";
            nongSuoTuoShuiJi3 = "0.00";
            xuNingJiZhiBei = "0.00";
            yaoJiTouJiaBeng1 = "0.00";
            yaoJiTouJiaBeng2 = "0.00";
            yaoJiTouJiaBeng3 = "0.00";
            wuShuSongJi = "0.00";
            chongXiJiaYaBeng1 = "0.00";
            chongXiJiaYaBeng2 = "0.00";
            wuNiLiaoCang = "0.00";
            shuSongBengDianQi = "0.00";
            shuiBengSmart1 = "0.00";
            shuiBengSmart2 = "0.00";
            shuiBengBig1 = "0.00";
            shuiBengBig2 = "0.00";
            wuNiJinLiaoBeng1 = "0.00";
            wuNiJinLiaoBeng2 = "0.00";
            wuNiJinLiaoBeng3 = "0.00";
            poSuiJi1 = "0.00";
            poSuiJi2 = "0.00";
            poSuiJi3 = "0.00";
            wShuSongBeng1 = "0.00";
            wShuSongBeng2 = "0.00";
            wShuSongBeng3 = "0.00";
        }
    }
}
