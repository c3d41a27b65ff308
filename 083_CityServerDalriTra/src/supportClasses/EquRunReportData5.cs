/*
 * Holds one time-stamped row of a smaller equipment run report with 17 unit fields, each preset to
 * "0.00" by the constructor.
 */
namespace CityServer.DalriTra.supportClasses
{
    public class EquRunReportData5
    {
        /// <summary>
        /// The constructor leaves this field unset, so it is null until assigned.
        /// </summary>
        public string time;
        public string yuShuiBengBig1;
        public string yuShuiBengBig2;
        public string yuShuiBengSmart;
        public string dGuFengJi1;
        public string dGuFengJi2;
        public string dGuFengJi3;
        public string dGuFengJi4;
        public string xGuFengJi1;
        public string xGuFengJi2;
        public string penLinShuiBeng;
        public string xunHuanShuiBeng1;
        public string xunHuanShuiBeng2;
        public string chongXiBeng1;
        public string chongXiBeng2;
        public string chongXiBeng3;
        public string chongXiBeng4;
        public string chongXiBeng5;
        /// <summary>
        /// Every unit field from yuShuiBengBig1 through chongXiBeng5 gets the text default, and
        /// only time keeps null. Summing these values needs the strings parsed first.
        /// </summary>
        public EquRunReportData5()
        {
            yuShuiBengBig1 = "0.00";
            yuShuiBengBig2 = "0.00";
            yuShuiBengSmart = "0.00";
            dGuFengJi1 = "0.00";
            dGuFengJi2 = "0.00";
            dGuFengJi3 = "0.00";
            dGuFengJi4 = "0.00";
            xGuFengJi1 = "0.00";
            xGuFengJi2 = "0.00";
            penLinShuiBeng = "0.00";
            xunHuanShuiBeng1 = "0.00";
            xunHuanShuiBeng2 = "0.00";
            chongXiBeng1 = "0.00";
            chongXiBeng2 = "0.00";
            chongXiBeng3 = "0.00";
            chongXiBeng4 = "0.00";
            chongXiBeng5 = "0.00";
        }
    }
}
