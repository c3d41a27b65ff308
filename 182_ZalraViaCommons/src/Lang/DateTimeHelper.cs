/*
 * Formats dates as yyyy-MM-dd and times as HH:mm:ss, from either a DateTime or a string that can
 * be parsed. It also truncates a DateTime to midnight and spells a day number from 0 to 31 in
 * Chinese numerals. The string overloads never throw on bad input and return an all-zero
 * placeholder instead.
 */
using System;
using System.Globalization;

namespace ZalraVia.Commons.Lang
{
    public class DateTimeHelper
    {
        /// <summary>
        /// 将字符串转换为 时间
        /// </summary>
        /// <param name="strDate"></param>
        /// <returns></returns>
        public static string GetShortDateString(string strDate)
        {
            // Null or empty input returns the placeholder without parsing.
            if (string.IsNullOrEmpty(strDate))
            {
                return "0000-00-00";
            }
            DateTime time = DateTime.Now;
            try
            {
                // The provider is a NumberFormatInfo, which supplies no date format, so parsing
                // and the later ToString fall back to the current culture's date rules.
                time = Convert.ToDateTime(strDate, NumberFormatInfo.CurrentInfo);
            }
            catch(Exception)
            {
                //如果转换失败 返回 默认时间
                return "0000-00-00";
            }
            // A parsed value with a time part keeps only its date here.
            return (time.ToString("yyyy-MM-dd", NumberFormatInfo.CurrentInfo));
        }

        public static string GetShortDateString(DateTime date)
        {
            return date.ToString("yyyy-MM-dd", NumberFormatInfo.CurrentInfo);
        }

        public static string GetShortTimeString(DateTime date)
        {
            // ':' in a custom format is the time separator, taken here from the current culture.
            return date.ToString("HH:mm:ss", NumberFormatInfo.CurrentInfo);
        }

        /// <summary>
        /// 将字符串转换为 时间
        /// </summary>
        /// <param name="strDate"></param>
        /// <returns></returns>
        public static string GetShortTimeString(string strDate)
        {
            if (string.IsNullOrEmpty(strDate))
            {
                return "00:00:00";
            }
            DateTime time = DateTime.Now;
            try
            {
                time = Convert.ToDateTime(strDate, NumberFormatInfo.CurrentInfo);
            }
            catch(Exception)
            {
                return "00:00:00";
            }
            // A date-only string parses to midnight, so it formats as 00:00:00, the same as a
            // failed parse.
            return (time.ToString("HH:mm:ss", NumberFormatInfo.CurrentInfo));
        }

        /// <summary>
        /// 获取 年月日 0时0分0秒
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        public static DateTime GetDate(DateTime datetime)
        {
            // Formats the date part and parses it back with a zero time, so a value at 15:30
            // becomes midnight of the same day; the result's Kind comes from Parse, not from the
            // input.
            string str = datetime.ToString("yyyy-MM-dd");
            return DateTime.Parse(str + " 00:00:00");
        }
        /// <summary>
        /// 将数字转换为 汉语
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        public static string ConvertDayToUpper(int day)
        {
            if (day < 0 || day > 32) throw new ArgumentException("day 必须介于0与31之间");
            string daystr = "";
            // 11 to 19 put 十 before the unit digit, 20 and 30 put the tens digit before 十, and 21
            // to 31 add the unit after, so 24 gives 二十四; 0 uses 〇.
            switch (day)
            {
                case 0:
                    daystr = "〇"; break;
                case 1:
                    daystr = "一"; break;
                case 2:
                    daystr = "二"; break;
                case 3:
                    daystr = "三"; break;
                case 4:
                    daystr = "四"; break;
                case 5:
                    daystr = "五"; break;
                case 6:
                    daystr = "六"; break;
                case 7:
                    daystr = "七"; break;
                case 8:
                    daystr = "八"; break;
                case 9:
                    daystr = "九"; break;
                case 10:
                    daystr = "十"; break;
                case 11:
                    daystr = "十一"; break;
                case 12:
                    daystr = "十二"; break;
                case 13:
                    daystr = "十三"; break;
                case 14:
                    daystr = "十四"; break;
                case 15:
                    daystr = "十五"; break;
                case 16:
                    daystr = "十六"; break;
                case 17:
                    daystr = "十七"; break;
                case 18:
                    daystr = "十八"; break;
                case 19:
                    daystr = "十九"; break;
                case 20:
                    daystr = "二十"; break;
                case 21:
                    daystr = "二十一"; break;
                case 22:
                    daystr = "二十二"; break;
                case 23:
                    daystr = "二十三"; break;
                case 24:
                    daystr = "二十四"; break;
                case 25:
                    daystr = "二十五"; break;
                case 26:
                    daystr = "二十六"; break;
                case 27:
                    daystr = "二十七"; break;
                case 28:
                    daystr = "二十八"; break;
                case 29:
                    daystr = "二十九"; break;
                case 30:
                    daystr = "三十"; break;
                case 31:
                    daystr = "三十一"; break;
            }
            return daystr;
        }
    }
}
