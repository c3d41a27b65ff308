/*
 * Holds one time-stamped row of an equipment run report as one public string field per unit. The
 * constructor presets every unit field to "0.00", so a row built from partial data still shows a
 * zero for any unit that was never filled in.
 */
namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// Values are text, not numbers, and the defaults use two decimals, so a column mixes formats
    /// if callers write values in another form. These are public fields rather than properties, so
    /// code that reflects only over properties will not see them.
    /// </summary>
    public class EquRunReportData3
    {
        /// <summary>
        /// time is the only field the constructor leaves unset, so it stays null until the caller
        /// assigns the row's timestamp.
        /// </summary>
        public string time;
        /// <summary>
        /// The numbered groups run 1 to 6, 1 to 8, 1 to 12, 1 to 3 and 1 to 3; adding a unit means
        /// adding both a field here and its default in the constructor.
        /// </summary>
        public string xuanZheChiJiaoBanQi1;
        public string xuanZheChiJiaoBanQi2;
        public string xuanZheChiJiaoBanQi3;
        public string xuanZheChiJiaoBanQi4;
        public string xuanZheChiJiaoBanQi5;
        public string xuanZheChiJiaoBanQi6;
        public string yanYangChiJiaoBanQi1;
        public string yanYangChiJiaoBanQi2;
        public string yanYangChiJiaoBanQi3;
        public string yanYangChiJiaoBanQi4;
        public string yanYangChiJiaoBanQi5;
        public string yanYangChiJiaoBanQi6;
        public string yanYangChiJiaoBanQi7;
        public string yanYangChiJiaoBanQi8;
        public string yangHuaGouZhouLiuFengJi1;
        public string yangHuaGouZhouLiuFengJi2;
        public string yangHuaGouZhouLiuFengJi3;
        public string yangHuaGouZhouLiuFengJi4;
        public string yangHuaGouZhouLiuFengJi5;
        public string yangHuaGouZhouLiuFengJi6;
        public string yangHuaGouZhouLiuFengJi7;
        public string yangHuaGouZhouLiuFengJi8;
        public string yangHuaGouZhouLiuFengJi9;
        public string yangHuaGouZhouLiuFengJi10;
        public string yangHuaGouZhouLiuFengJi11;
        public string yangHuaGouZhouLiuFengJi12;
        public string huiLiuBeng1;
        public string huiLiuBeng2;
        public string huiLiuBeng3;
        public string shenYuBeng1;
        public string shenYuBeng2;
        public string shenYuBeng3;

        /// <summary>
        /// Presets all 32 unit fields; without these lines they would be null and would come out as
        /// missing instead of zero.
        /// </summary>
        public EquRunReportData3()
        {
            xuanZheChiJiaoBanQi1 = "0.00";
            xuanZheChiJiaoBanQi2 = "0.00";
            xuanZheChiJiaoBanQi3 = "0.00";
            xuanZheChiJiaoBanQi4 = "0.00";
            xuanZheChiJiaoBanQi5 = "0.00";
            xuanZheChiJiaoBanQi6 = "0.00";
            yanYangChiJiaoBanQi1 = "0.00";
            yanYangChiJiaoBanQi2 = "0.00";
            yanYangChiJiaoBanQi3 = "0.00";
            yanYangChiJiaoBanQi4 = "0.00";
            yanYangChiJiaoBanQi5 = "0.00";
            yanYangChiJiaoBanQi6 = "0.00";
            yanYangChiJiaoBanQi7 = "0.00";
            yanYangChiJiaoBanQi8 = "0.00";
            yangHuaGouZhouLiuFengJi1 = "0.00";
            yangHuaGouZhouLiuFengJi2 = "0.00";
            yangHuaGouZhouLiuFengJi3 = "0.00";
            yangHuaGouZhouLiuFengJi4 = "0.00";
            yangHuaGouZhouLiuFengJi5 = "0.00";
            yangHuaGouZhouLiuFengJi6 = "0.00";
            yangHuaGouZhouLiuFengJi7 = "0.00";
            yangHuaGouZhouLiuFengJi8 = "0.00";
            yangHuaGouZhouLiuFengJi9 = "0.00";
            yangHuaGouZhouLiuFengJi10 = "0.00";
            yangHuaGouZhouLiuFengJi11 = "0.00";
            yangHuaGouZhouLiuFengJi12 = "0.00";
            huiLiuBeng1 = "0.00";
            huiLiuBeng2 = "0.00";
            huiLiuBeng3 = "0.00";
            shenYuBeng1 = "0.00";
            shenYuBeng2 = "0.00";
            shenYuBeng3 = "0.00";
        }
    }
}
