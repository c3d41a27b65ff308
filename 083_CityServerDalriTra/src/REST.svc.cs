/*
 * Builds a one-day, hour-by-hour report of running figures for a fixed set of 27 equipment IDs. It
 * returns 24 hourly rows followed by a totals row. The ID list and the date go to AddData, which
 * returns one DataTable, and each hour's rows are picked out of it with DataTable.Select on the
 * hourPart and dateTime columns. Within an hour, each row's hourNum is added to the field matched
 * by its ID, then each sum is divided by 3600 and formatted to two decimals. The totals row then
 * parses and sums the already formatted hourly strings, so it relies on the hourly pass finishing
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;

using CityServer.DalriTra.supportClasses;
using CityServer.DalriTra.util;
using CityServer.DataTypes;

using System.Web.Script.Serialization;
using Newtonsoft.Json.Linq;

using Newtonsoft.Json;
using System.Security.Cryptography;
using NPOI.HSSF.UserModel;
using System.Web.Services;
using System.Net.Security;
using CityServer.Lawer;



namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        /// <summary>
        /// 设备运行报告(按小时)
        /// </summary>
        /// <returns></returns>
        public List<EquRunReportData1> EquRunDayReportbySql1(string queryDate)
        {
            // Result list. When no exception occurs it ends with 25 entries: one per hour from 0
            // to 23, then the totals row last.
            List<EquRunReportData1> rlt = new List<EquRunReportData1>();
            // Reused for each hour's row and then for the totals row. A new instance is created
            // each time, so rows already added to rlt are not changed afterwards.
            EquRunReportData1 rltByOneHour = null;

            // Fixed set of 27 IDs, each with its own branch in the loop below. A table row
            // carrying any other ID would be read but added to no field. Adding equipment means
            // extending this string, the branch list, the division block and the totals block
            // together.
            string strEquNameIDA = "185,150,73,88,87,211,214,191,117,221,201,124,127,45,167,286,287,178,144,141,133,161,100,223,187,200,111";
            // The list goes through QuickConvert.ToCommaString before use, and AddData receives
            // that result, not the raw literal.
            strEquNameIDA = QuickConvert.ToCommaString(strEquNameIDA, "");
            try
            {
                // Every hour is filtered out of this single table, so AddData runs once per call
                // rather than once per hour.
                DataTable dtHead = AddData(strEquNameIDA, queryDate);
                DataRow[]  drrs = null;
                // Runs exactly 24 times, so a row is produced for every hour even when the table
                // holds nothing for it.
                for (int hourI = 0; hourI < 24; hourI++)
                {
                    rltByOneHour = new EquRunReportData1();
                    // The filter is built by concatenation. Hour 7 gives hourPart = '7:00 ', with
                    // no leading zero and a trailing space, so only column values in exactly that
                    // form match. Single quotes in queryDate are doubled so the date stays a valid
                    // quoted literal in the Select expression. A null queryDate concatenates as
                    // empty text, giving dateTime=''.
                    drrs = dtHead.Select(" hourPart = '" + hourI + ":00 ' and dateTime='" + (queryDate == null ? null : queryDate.Replace("'", "''")) + "'");
                    // The label has no trailing space, unlike the filter value; hour 7 is shown as
                    // "7:00".
                    rltByOneHour.time = hourI+":00";
                    // When no rows match, both the summing and the division step are skipped. That
                    // hour's fields then keep whatever initial values a new EquRunReportData1 has.
                    if (drrs.Length != 0)
                    {
                        // Several rows may carry the same ID in one hour, and their hourNum values
                        // all add into the same field.
                        for (int i = 0; i < drrs.Length; i++)
                        {
                            if (drrs[i]["ID"].ToString() == "185")
                            {
                                // Example: two rows with ID 185 and hourNum 1800 and 2700 leave
                                // chuGeShan1 as "4500" before the division step.
                                rltByOneHour.chuGeShan1 = (Convert.ToDouble(rltByOneHour.chuGeShan1) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "150")
                            {
                                rltByOneHour.chuGeShan2 = (Convert.ToDouble(rltByOneHour.chuGeShan2) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "73")
                            {
                                rltByOneHour.chuGeShan3 = (Convert.ToDouble(rltByOneHour.chuGeShan3) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "88")
                            {
                                rltByOneHour.cShuSongJi = (Convert.ToDouble(rltByOneHour.cShuSongJi) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "87")
                            {
                                rltByOneHour.yaShiJi = (Convert.ToDouble(rltByOneHour.yaShiJi) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            // The branches do not follow the order of the ID string (221 is
                            // handled here, 211 further down). Each field is paired with its ID by
                            // the comparison, not by position in the list.
                            if (drrs[i]["ID"].ToString() == "221")
                            {
                                rltByOneHour.jinShuiBeng1 = (Convert.ToDouble(rltByOneHour.jinShuiBeng1) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "214")
                            {
                                rltByOneHour.jinShuiBeng2 = (Convert.ToDouble(rltByOneHour.jinShuiBeng2) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "191")
                            {
                                rltByOneHour.jinShuiBeng3 = (Convert.ToDouble(rltByOneHour.jinShuiBeng3) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "117")
                            {
                                rltByOneHour.jinShuiBeng4 = (Convert.ToDouble(rltByOneHour.jinShuiBeng4) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "211")
                            {
                                rltByOneHour.xiGeShan1 = (Convert.ToDouble(rltByOneHour.xiGeShan1) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "201")
                            {
                                rltByOneHour.xiGeShan2 = (Convert.ToDouble(rltByOneHour.xiGeShan2) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "124")
                            {
                                rltByOneHour.xiGeShan3 = (Convert.ToDouble(rltByOneHour.xiGeShan3) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "127")
                            {
                                rltByOneHour.xShuSongJi = (Convert.ToDouble(rltByOneHour.xShuSongJi) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "45")
                            {
                                rltByOneHour.xiCongXiBeng1 = (Convert.ToDouble(rltByOneHour.xiCongXiBeng1) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "167")
                            {
                                rltByOneHour.xiCongXiBeng2 = (Convert.ToDouble(rltByOneHour.xiCongXiBeng2) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "286")
                            {
                                rltByOneHour.chenShaJi1 = (Convert.ToDouble(rltByOneHour.chenShaJi1) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "287")
                            {
                                rltByOneHour.chenShaJi2 = (Convert.ToDouble(rltByOneHour.chenShaJi2) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "178")
                            {
                                rltByOneHour.fenLiQi1 = (Convert.ToDouble(rltByOneHour.fenLiQi1) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "144")
                            {
                                rltByOneHour.fenLiQi2 = (Convert.ToDouble(rltByOneHour.fenLiQi2) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "141")
                            {
                                rltByOneHour.xuanGuFengJi1 = (Convert.ToDouble(rltByOneHour.xuanGuFengJi1) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "133")
                            {
                                rltByOneHour.xuanGuFengJi2 = (Convert.ToDouble(rltByOneHour.xuanGuFengJi2) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "161")
                            {
                                rltByOneHour.xuanCongXiBeng1 = (Convert.ToDouble(rltByOneHour.xuanCongXiBeng1) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "100")
                            {
                                rltByOneHour.xuanCongXiBeng2 = (Convert.ToDouble(rltByOneHour.xuanCongXiBeng2) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "223")
                            {
                                rltByOneHour.xiNiJi1 = (Convert.ToDouble(rltByOneHour.xiNiJi1) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "187")
                            {
                                rltByOneHour.xiNiJi2 = (Convert.ToDouble(rltByOneHour.xiNiJi2) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "200")
                            {
                                rltByOneHour.xiNiJi3 = (Convert.ToDouble(rltByOneHour.xiNiJi3) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }
                            if (drrs[i]["ID"].ToString() == "111")
                            {
                                rltByOneHour.xiNiJi4 = (Convert.ToDouble(rltByOneHour.xiNiJi4) + Convert.ToDouble(drrs[i]["hourNum"])).ToString();
                            }

                        }
                        // Reached only when the hour had at least one row. Each raw sum is divided
                        // by 3600, rounded to two places and formatted "0.00". Continuing the
                        // example, 4500 / 3600 = 1.25 gives "1.25". Math.Round uses its default
                        // to-even rule, so a sum of 450 gives 0.125, which becomes "0.12". A field
                        // with no matching row in such an hour is converted from its initial
                        // value; a null initial value becomes "0.00".
                        rltByOneHour.chuGeShan1 = Math.Round(Convert.ToDouble(rltByOneHour.chuGeShan1) / 3600,2).ToString("0.00");
                        rltByOneHour.chuGeShan2 = Math.Round(Convert.ToDouble(rltByOneHour.chuGeShan2) / 3600,2).ToString("0.00");
                        rltByOneHour.chuGeShan3 = Math.Round(Convert.ToDouble(rltByOneHour.chuGeShan3) / 3600,2).ToString("0.00");
                        rltByOneHour.cShuSongJi = Math.Round(Convert.ToDouble(rltByOneHour.cShuSongJi) / 3600,2).ToString("0.00");
                        rltByOneHour.yaShiJi = Math.Round(Convert.ToDouble(rltByOneHour.yaShiJi) / 3600,2).ToString("0.00");
                        rltByOneHour.jinShuiBeng1 = Math.Round(Convert.ToDouble(rltByOneHour.jinShuiBeng1) / 3600,2).ToString("0.00");
                        rltByOneHour.jinShuiBeng2 = Math.Round(Convert.ToDouble(rltByOneHour.jinShuiBeng2) / 3600,2).ToString("0.00");
                        rltByOneHour.jinShuiBeng3 = Math.Round(Convert.ToDouble(rltByOneHour.jinShuiBeng3) / 3600,2).ToString("0.00");
                        rltByOneHour.jinShuiBeng4 = Math.Round(Convert.ToDouble(rltByOneHour.jinShuiBeng4) / 3600,2).ToString("0.00");
                        rltByOneHour.xiGeShan1 = Math.Round(Convert.ToDouble(rltByOneHour.xiGeShan1) / 3600,2).ToString("0.00");
                        rltByOneHour.xiGeShan2 = Math.Round(Convert.ToDouble(rltByOneHour.xiGeShan2) / 3600,2).ToString("0.00");
                        rltByOneHour.xiGeShan3 = Math.Round(Convert.ToDouble(rltByOneHour.xiGeShan3) / 3600,2).ToString("0.00");
                        rltByOneHour.xShuSongJi = Math.Round(Convert.ToDouble(rltByOneHour.xShuSongJi) / 3600,2).ToString("0.00");
                        rltByOneHour.xiCongXiBeng1 = Math.Round(Convert.ToDouble(rltByOneHour.xiCongXiBeng1) / 3600,2).ToString("0.00");
                        rltByOneHour.xiCongXiBeng2 = Math.Round(Convert.ToDouble(rltByOneHour.xiCongXiBeng2) / 3600,2).ToString("0.00");
                        rltByOneHour.chenShaJi1 = Math.Round(Convert.ToDouble(rltByOneHour.chenShaJi1) / 3600,2).ToString("0.00");
                        rltByOneHour.chenShaJi2 = Math.Round(Convert.ToDouble(rltByOneHour.chenShaJi2) / 3600,2).ToString("0.00");
                        rltByOneHour.fenLiQi1 = Math.Round(Convert.ToDouble(rltByOneHour.fenLiQi1) / 3600,2).ToString("0.00");
                        rltByOneHour.fenLiQi2 = Math.Round(Convert.ToDouble(rltByOneHour.fenLiQi2) / 3600,2).ToString("0.00");
                        rltByOneHour.xuanGuFengJi1 = Math.Round(Convert.ToDouble(rltByOneHour.xuanGuFengJi1) / 3600,2).ToString("0.00");
                        rltByOneHour.xuanGuFengJi2 = Math.Round(Convert.ToDouble(rltByOneHour.xuanGuFengJi2) / 3600,2).ToString("0.00");
                        rltByOneHour.xuanCongXiBeng1 = Math.Round(Convert.ToDouble(rltByOneHour.xuanCongXiBeng1) / 3600,2).ToString("0.00");
                        rltByOneHour.xuanCongXiBeng2 = Math.Round(Convert.ToDouble(rltByOneHour.xuanCongXiBeng2) / 3600,2).ToString("0.00");
                        rltByOneHour.xiNiJi1 = Math.Round(Convert.ToDouble(rltByOneHour.xiNiJi1) / 3600,2).ToString("0.00");
                        rltByOneHour.xiNiJi2 = Math.Round(Convert.ToDouble(rltByOneHour.xiNiJi2) / 3600,2).ToString("0.00");
                        rltByOneHour.xiNiJi3 = Math.Round(Convert.ToDouble(rltByOneHour.xiNiJi3) / 3600,2).ToString("0.00");
                        // Last of the 27 conversions. Any field summed in the loop above must also
                        // be converted here, or its raw sum would be reported and carried into the
                        // totals unscaled.
                        rltByOneHour.xiNiJi4 = Math.Round(Convert.ToDouble(rltByOneHour.xiNiJi4) / 3600, 2).ToString("0.00");
                    }


                    // Added whether or not the hour had data, so the list stays in hour order from
                    // 0 through 23.
                    rlt.Add(rltByOneHour);
                }
                // A fresh object holds the totals, so summing starts from initial values rather
                // than from hour 23's figures.
                rltByOneHour = new EquRunReportData1();
                // This label marks the last row as the totals row for whoever reads the list.
                rltByOneHour.time = "合计";
                
                // Sums over the 24 hourly rows only, because the totals row is not yet in rlt.
                for (int j = 0; j < rlt.Count; j++)
                {
                    
                    rltByOneHour.chuGeShan1 = (Convert.ToDouble(rltByOneHour.chuGeShan1) + Convert.ToDouble(rlt[j].chuGeShan1)).ToString("0.00");
                    rltByOneHour.chuGeShan2 = (Convert.ToDouble(rltByOneHour.chuGeShan2) + Convert.ToDouble(rlt[j].chuGeShan2)).ToString("0.00");
                    rltByOneHour.chuGeShan3 = (Convert.ToDouble(rltByOneHour.chuGeShan3) + Convert.ToDouble(rlt[j].chuGeShan3)).ToString("0.00");
                    rltByOneHour.cShuSongJi = (Convert.ToDouble(rltByOneHour.cShuSongJi) + Convert.ToDouble(rlt[j].cShuSongJi)).ToString("0.00");
                    rltByOneHour.yaShiJi = (Convert.ToDouble(rltByOneHour.yaShiJi) + Convert.ToDouble(rlt[j].yaShiJi)).ToString("0.00");
                    rltByOneHour.jinShuiBeng1 = (Convert.ToDouble(rltByOneHour.jinShuiBeng1) + Convert.ToDouble(rlt[j].jinShuiBeng1)).ToString("0.00");
                    rltByOneHour.jinShuiBeng2 = (Convert.ToDouble(rltByOneHour.jinShuiBeng2) + Convert.ToDouble(rlt[j].jinShuiBeng2)).ToString("0.00");
                    rltByOneHour.jinShuiBeng3 = (Convert.ToDouble(rltByOneHour.jinShuiBeng3) + Convert.ToDouble(rlt[j].jinShuiBeng3)).ToString("0.00");
                    rltByOneHour.jinShuiBeng4 = (Convert.ToDouble(rltByOneHour.jinShuiBeng4) + Convert.ToDouble(rlt[j].jinShuiBeng4)).ToString("0.00");
                    rltByOneHour.xiGeShan1 = (Convert.ToDouble(rltByOneHour.xiGeShan1) + Convert.ToDouble(rlt[j].xiGeShan1)).ToString("0.00");
                    rltByOneHour.xiGeShan2 = (Convert.ToDouble(rltByOneHour.xiGeShan2) + Convert.ToDouble(rlt[j].xiGeShan2)).ToString("0.00");
                    rltByOneHour.xiGeShan3 = (Convert.ToDouble(rltByOneHour.xiGeShan3) + Convert.ToDouble(rlt[j].xiGeShan3)).ToString("0.00");
                    rltByOneHour.xShuSongJi = (Convert.ToDouble(rltByOneHour.xShuSongJi) + Convert.ToDouble(rlt[j].xShuSongJi)).ToString("0.00");
                    rltByOneHour.xiCongXiBeng1 = (Convert.ToDouble(rltByOneHour.xiCongXiBeng1) + Convert.ToDouble(rlt[j].xiCongXiBeng1)).ToString("0.00");
                    rltByOneHour.xiCongXiBeng2 = (Convert.ToDouble(rltByOneHour.xiCongXiBeng2) + Convert.ToDouble(rlt[j].xiCongXiBeng2)).ToString("0.00");
                    rltByOneHour.chenShaJi1 = (Convert.ToDouble(rltByOneHour.chenShaJi1) + Convert.ToDouble(rlt[j].chenShaJi1)).ToString("0.00");
                    rltByOneHour.chenShaJi2 = (Convert.ToDouble(rltByOneHour.chenShaJi2) + Convert.ToDouble(rlt[j].chenShaJi2)).ToString("0.00");
                    rltByOneHour.fenLiQi1 = (Convert.ToDouble(rltByOneHour.fenLiQi1) + Convert.ToDouble(rlt[j].fenLiQi1)).ToString("0.00");
                    rltByOneHour.fenLiQi2 = (Convert.ToDouble(rltByOneHour.fenLiQi2) + Convert.ToDouble(rlt[j].fenLiQi2)).ToString("0.00");
                    rltByOneHour.xuanGuFengJi1 = (Convert.ToDouble(rltByOneHour.xuanGuFengJi1) + Convert.ToDouble(rlt[j].xuanGuFengJi1)).ToString("0.00");
                    rltByOneHour.xuanGuFengJi2 = (Convert.ToDouble(rltByOneHour.xuanGuFengJi2) + Convert.ToDouble(rlt[j].xuanGuFengJi2)).ToString("0.00");
                    rltByOneHour.xuanCongXiBeng1 = (Convert.ToDouble(rltByOneHour.xuanCongXiBeng1) + Convert.ToDouble(rlt[j].xuanCongXiBeng1)).ToString("0.00");
                    rltByOneHour.xuanCongXiBeng2 = (Convert.ToDouble(rltByOneHour.xuanCongXiBeng2) + Convert.ToDouble(rlt[j].xuanCongXiBeng2)).ToString("0.00");
                    rltByOneHour.xiNiJi1 = (Convert.ToDouble(rltByOneHour.xiNiJi1) + Convert.ToDouble(rlt[j].xiNiJi1)).ToString("0.00");
                    rltByOneHour.xiNiJi2 = (Convert.ToDouble(rltByOneHour.xiNiJi2) + Convert.ToDouble(rlt[j].xiNiJi2)).ToString("0.00");
                    rltByOneHour.xiNiJi3 = (Convert.ToDouble(rltByOneHour.xiNiJi3) + Convert.ToDouble(rlt[j].xiNiJi3)).ToString("0.00");
                    rltByOneHour.xiNiJi4 = (Convert.ToDouble(rltByOneHour.xiNiJi4) + Convert.ToDouble(rlt[j].xiNiJi4)).ToString("0.00");
                }
                // Appended last, so consumers find the totals at index 24.
                rlt.Add(rltByOneHour);
            }
            catch (Exception e)
            {
                // Any failure, including a DBNull or non-numeric hourNum, reaches the caller as a
                // plain Exception carrying only the original message. The original exception type
                // and its stack trace are not attached.
                throw new Exception(e.Message);
            }
            // Reached only when the whole build succeeded; on error no partial list is returned.
            return rlt;
        }
    }
}
