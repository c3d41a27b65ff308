/*
 * Holds one row of a daily form as public string fields, with no data-contract attributes.
 * Measures come as pairs of _源水 and _出厂水 fields, except 氨氮 with only the first and 二氧化氯 with only
 * the second. Both constructors set every field to an empty string, so none starts null; the dated
 * constructor also fills No and Time.
 */
using System;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    public class SecondWaterworksDailyForm
    {
        /// <summary>
        /// The dated constructor fills No with the day number; the parameterless one leaves it
        /// empty.
        /// </summary>
        public String No;

        public String 色度_源水;
        public String 色度_出厂水;
        public String 浑浊度_源水;
        public String 浑浊度_出厂水;
        public String 臭和味_源水;
        public String 臭和味_出厂水;
        public String 肉眼可见物_源水;
        public String 肉眼可见物_出厂水;
        public String 氨氮_源水;
        public String 耗氧量_源水;
        public String 耗氧量_出厂水;
        public String 二氧化氯_出厂水;
        public String 细菌总数_源水;
        public String 细菌总数_出厂水;
        public String 总大肠菌群_源水;
        public String 总大肠菌群_出厂水;
        public String 耐热菌群_源水;
        public String 耐热菌群_出厂水;
        public String Time;

        public SecondWaterworksDailyForm()
        {
            No = "";
            色度_源水 = "";
            色度_出厂水 = "";
            浑浊度_源水 = "";
            浑浊度_出厂水 = "";
            臭和味_源水 = "";
            臭和味_出厂水 = "";
            肉眼可见物_源水 = "";
            肉眼可见物_出厂水 = "";
            氨氮_源水 = "";
            耗氧量_源水 = "";
            耗氧量_出厂水 = "";
            二氧化氯_出厂水 = "";
            细菌总数_源水 = "";
            细菌总数_出厂水 = "";
            总大肠菌群_源水 = "";
            总大肠菌群_出厂水 = "";
            耐热菌群_源水 = "";
            耐热菌群_出厂水 = "";
            Time = "";
        }

        /// <summary>
        /// Builds the row for one day: No is the day of month without padding and Time is the full
        /// date as yyyy-MM-dd, so d = 7 gives No "7" and a Time ending in "-07". An impossible y,
        /// m, d combination, such as month 13 or day 31 in a 30-day month, makes the DateTime
        /// constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public SecondWaterworksDailyForm(int y, int m, int d)
        {
            No = d.ToString();
            色度_源水 = "";
            色度_出厂水 = "";
            浑浊度_源水 = "";
            浑浊度_出厂水 = "";
            臭和味_源水 = "";
            臭和味_出厂水 = "";
            肉眼可见物_源水 = "";
            肉眼可见物_出厂水 = "";
            氨氮_源水 = "";
            耗氧量_源水 = "";
            耗氧量_出厂水 = "";
            二氧化氯_出厂水 = "";
            细菌总数_源水 = "";
            细菌总数_出厂水 = "";
            总大肠菌群_源水 = "";
            总大肠菌群_出厂水 = "";
            耐热菌群_源水 = "";
            耐热菌群_出厂水 = "";
            Time = new DateTime(y, m, d).ToString("yyyy-MM-dd");
        }
    }
}
