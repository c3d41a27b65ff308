using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
namespace CityServer.DalriTra
{
    public partial class REST :IREST
    {
        
        /// <summary>
        /// Returns 25 EquRunReportData3 rows for queryDate. Indices 0–23 are the hours 0:00 to
        /// 23:00 in order, and index 24 is the total. queryDate goes to AddData and is also the
        /// dateTime text matched in every hourly filter, so it must have the same textual form as
        /// that column's values or every hour comes out without figures.
        /// </summary>
        public List<supportClasses.EquRunReportData3> EquRunDayReportbySql3(string queryDate)
        {
            // Filled in hour order, so a row's position in the list equals its hour; the total row
            // is appended last, after the loop.
            List<supportClasses.EquRunReportData3> result = new List<supportClasses.EquRunReportData3>();
            // Reused for each hourly row and finally for the total. Each iteration assigns a new
            // instance before use, so no two hours share an object.
            supportClasses.EquRunReportData3 EquRunReportData = null;

            // Twenty device IDs, one per report field, in the same order as the if chain below.
            // The first six feed xuanZheChiJiaoBanQi1–6, the next eight yanYangChiJiaoBanQi1–8,
            // then three huiLiuBeng and three shenYuBeng. Adding a device means adding it here
            // plus a matching branch and rounding line; an ID listed here with no branch is
            // fetched and then ignored.
            string ids1 = "173,226,164,225,110,151,48,154,194,139,101,113,116,217,136,104,182,126,183,206";
            // AddData receives the converted string, not the raw list.
            ids1 = util.QuickConvert.ToCommaString(ids1, "");
            try
            {
                // AddData is called once for the whole day. The 24 hourly passes below only filter
                // the returned DataTable in memory.
                System.Data.DataTable allData = AddData(ids1, queryDate);

                // Reassigned each hour with that hour's matching rows; nothing carries over
                // between hours.
                System.Data.DataRow[] tempRows = null;

                // Hours run from 0 to 23, and every hour gets a row even when the table holds
                // nothing for it.
                for (int i = 0; i < 24; i++)
                {
                    // A fresh row per hour, so sums never carry over from the previous hour.
                    EquRunReportData = new supportClasses.EquRunReportData3();
                    // The DataTable.Select filter requires hourPart to equal the unpadded hour
                    // followed by ":00 " (hour 7 gives '7:00 ', hour 13 gives '13:00 ') and
                    // dateTime to equal queryDate. Doubling single quotes keeps a queryDate
                    // containing ' from closing the literal early, so a'b is written as 'a''b'.
                    tempRows = allData.Select(" hourPart = '" + i + ":00 ' and dateTime='" + queryDate.Replace("'", "''") + "'");
                    // The label has no trailing space, unlike the filter text; hour 7 is labelled
                    // "7:00".
                    EquRunReportData.time = i.ToString() + ":00";
                    // When no row matches, the summing and rounding are both skipped. The fields
                    // then keep whatever value a new EquRunReportData3 starts with instead of
                    // being formatted as "0.00".
                    if (tempRows.Length > 0)
                    {
                        // Several rows may share an ID within one hour. Each is added into the
                        // same field, so duplicates are summed rather than overwritten.
                        for (int j = 0; j < tempRows.Length; j++)
                        {
                            if (tempRows[j]["ID"].ToString() == "173")
                            {
                                // Two rows for ID 173 with hourNum 1800 and 900 leave "2700" in
                                // this field before the conversion step.
                                EquRunReportData.xuanZheChiJiaoBanQi1 = (System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi1) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "226")
                            {
                                EquRunReportData.xuanZheChiJiaoBanQi2 = (System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi2) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "164")
                            {
                                EquRunReportData.xuanZheChiJiaoBanQi3 = (System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi3) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "225")
                            {
                                EquRunReportData.xuanZheChiJiaoBanQi4 = (System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi4) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "110")
                            {
                                EquRunReportData.xuanZheChiJiaoBanQi5 = (System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi5) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "151")
                            {
                                EquRunReportData.xuanZheChiJiaoBanQi6 = (System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi6) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "48")
                            {
                                EquRunReportData.yanYangChiJiaoBanQi1 = (System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi1) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "154")
                            {
                                EquRunReportData.yanYangChiJiaoBanQi2 = (System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi2) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "194")
                            {
                                EquRunReportData.yanYangChiJiaoBanQi3 = (System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi3) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "139")
                            {
                                EquRunReportData.yanYangChiJiaoBanQi4 = (System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi4) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "101")
                            {
                                EquRunReportData.yanYangChiJiaoBanQi5 = (System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi5) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "113")
                            {
                                EquRunReportData.yanYangChiJiaoBanQi6 = (System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi6) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "116")
                            {
                                EquRunReportData.yanYangChiJiaoBanQi7 = (System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi7) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "217")
                            {
                                EquRunReportData.yanYangChiJiaoBanQi8 = (System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi8) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "136")
                            {
                                // The three huiLiuBeng fields take IDs 136, 104 and 182 in that
                                // order; the shenYuBeng fields below take 126, 183 and 206.
                                EquRunReportData.huiLiuBeng1 = (System.Convert.ToDouble(EquRunReportData.huiLiuBeng1) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "104")
                            {
                                EquRunReportData.huiLiuBeng2 = (System.Convert.ToDouble(EquRunReportData.huiLiuBeng2) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "182")
                            {
                                EquRunReportData.huiLiuBeng3 = (System.Convert.ToDouble(EquRunReportData.huiLiuBeng3) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "126")
                            {
                                EquRunReportData.shenYuBeng1 = (System.Convert.ToDouble(EquRunReportData.shenYuBeng1) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "183")
                            {
                                EquRunReportData.shenYuBeng2 = (System.Convert.ToDouble(EquRunReportData.shenYuBeng2) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "206")
                            {
                                EquRunReportData.shenYuBeng3 = (System.Convert.ToDouble(EquRunReportData.shenYuBeng3) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                        }
                        // Runs once per hour after all rows are summed, dividing each sum by 3600
                        // and rounding to two decimals: 2700 becomes "0.75" and 1200 becomes
                        // "0.33". Math.Round uses its default to-even rule at the midpoint, so 450
                        // gives 0.125, which is stored as "0.12", not "0.13". A field with no row
                        // this hour is still converted, so a null field ends as "0.00".
                        EquRunReportData.xuanZheChiJiaoBanQi1 = Math.Round(System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi1) / 3600, 2).ToString("0.00");
                        EquRunReportData.xuanZheChiJiaoBanQi2 = Math.Round(System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi2) / 3600, 2).ToString("0.00");
                        EquRunReportData.xuanZheChiJiaoBanQi3 = Math.Round(System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi3) / 3600, 2).ToString("0.00");
                        EquRunReportData.xuanZheChiJiaoBanQi4 = Math.Round(System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi4) / 3600, 2).ToString("0.00");
                        EquRunReportData.xuanZheChiJiaoBanQi5 = Math.Round(System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi5) / 3600, 2).ToString("0.00");
                        EquRunReportData.xuanZheChiJiaoBanQi6 = Math.Round(System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi6) / 3600, 2).ToString("0.00");

                        // The eight yanYangChiJiaoBanQi, three huiLiuBeng and three shenYuBeng
                        // fields get the same division and rounding. A field left out of this
                        // block would keep its raw hourNum sum.
                        EquRunReportData.yanYangChiJiaoBanQi1 = Math.Round(System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi1) / 3600, 2).ToString("0.00");
                        EquRunReportData.yanYangChiJiaoBanQi2 = Math.Round(System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi2) / 3600, 2).ToString("0.00");
                        EquRunReportData.yanYangChiJiaoBanQi3 = Math.Round(System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi3) / 3600, 2).ToString("0.00");
                        EquRunReportData.yanYangChiJiaoBanQi4 = Math.Round(System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi4) / 3600, 2).ToString("0.00");
                        EquRunReportData.yanYangChiJiaoBanQi5 = Math.Round(System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi5) / 3600, 2).ToString("0.00");
                        EquRunReportData.yanYangChiJiaoBanQi6 = Math.Round(System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi6) / 3600, 2).ToString("0.00");
                        EquRunReportData.yanYangChiJiaoBanQi7 = Math.Round(System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi7) / 3600, 2).ToString("0.00");
                        EquRunReportData.yanYangChiJiaoBanQi8 = Math.Round(System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi8) / 3600, 2).ToString("0.00");

                        EquRunReportData.huiLiuBeng1 = Math.Round(System.Convert.ToDouble(EquRunReportData.huiLiuBeng1) / 3600, 2).ToString("0.00");
                        EquRunReportData.huiLiuBeng2 = Math.Round(System.Convert.ToDouble(EquRunReportData.huiLiuBeng2) / 3600, 2).ToString("0.00");
                        EquRunReportData.huiLiuBeng3 = Math.Round(System.Convert.ToDouble(EquRunReportData.huiLiuBeng3) / 3600, 2).ToString("0.00");

                        EquRunReportData.shenYuBeng1 = Math.Round(System.Convert.ToDouble(EquRunReportData.shenYuBeng1) / 3600, 2).ToString("0.00");
                        EquRunReportData.shenYuBeng2 = Math.Round(System.Convert.ToDouble(EquRunReportData.shenYuBeng2) / 3600, 2).ToString("0.00");
                        EquRunReportData.shenYuBeng3 = Math.Round(System.Convert.ToDouble(EquRunReportData.shenYuBeng3) / 3600, 2).ToString("0.00");
                    }
                    // The row is added whether or not the hour had data, which keeps exactly 24
                    // hourly rows ahead of the total.
                    result.Add(EquRunReportData);
                }
                // The total row is a fresh object, so its fields start from the type's initial
                // values and only the sums below are written to it.
                EquRunReportData = new supportClasses.EquRunReportData3();
                // This label, in place of an hour, marks the last row as the total.
                EquRunReportData.time = "合计";
                // At this point result holds only the 24 hourly rows, because the total is added
                // after this loop and is never summed into itself.
                for (int k = 0; k < result.Count; k++)
                {
                    // Totals add the already rounded hourly strings, so they can differ from
                    // rounding the day's raw sum. Three hours of 1200 each give 0.33 + 0.33 + 0.33
                    // = "0.99", while rounding the 3600 raw in one step would give 1.00. An hour
                    // with no data contributes whatever its untouched field parses to, which is 0
                    // for a null string.
                    EquRunReportData.xuanZheChiJiaoBanQi1 = (System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi1) + System.Convert.ToDouble(result[k].xuanZheChiJiaoBanQi1)).ToString("0.00");
                    EquRunReportData.xuanZheChiJiaoBanQi2 = (System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi2) + System.Convert.ToDouble(result[k].xuanZheChiJiaoBanQi2)).ToString("0.00");
                    EquRunReportData.xuanZheChiJiaoBanQi3 = (System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi3) + System.Convert.ToDouble(result[k].xuanZheChiJiaoBanQi3)).ToString("0.00");
                    EquRunReportData.xuanZheChiJiaoBanQi4 = (System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi4) + System.Convert.ToDouble(result[k].xuanZheChiJiaoBanQi4)).ToString("0.00");
                    EquRunReportData.xuanZheChiJiaoBanQi5 = (System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi5) + System.Convert.ToDouble(result[k].xuanZheChiJiaoBanQi5)).ToString("0.00");
                    EquRunReportData.xuanZheChiJiaoBanQi6 = (System.Convert.ToDouble(EquRunReportData.xuanZheChiJiaoBanQi6) + System.Convert.ToDouble(result[k].xuanZheChiJiaoBanQi6)).ToString("0.00");
                    EquRunReportData.yanYangChiJiaoBanQi1 = (System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi1) + System.Convert.ToDouble(result[k].yanYangChiJiaoBanQi1)).ToString("0.00");
                    EquRunReportData.yanYangChiJiaoBanQi2 = (System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi2) + System.Convert.ToDouble(result[k].yanYangChiJiaoBanQi2)).ToString("0.00");
                    EquRunReportData.yanYangChiJiaoBanQi3 = (System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi3) + System.Convert.ToDouble(result[k].yanYangChiJiaoBanQi3)).ToString("0.00");
                    EquRunReportData.yanYangChiJiaoBanQi4 = (System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi4) + System.Convert.ToDouble(result[k].yanYangChiJiaoBanQi4)).ToString("0.00");
                    EquRunReportData.yanYangChiJiaoBanQi5 = (System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi5) + System.Convert.ToDouble(result[k].yanYangChiJiaoBanQi5)).ToString("0.00");
                    EquRunReportData.yanYangChiJiaoBanQi6 = (System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi6) + System.Convert.ToDouble(result[k].yanYangChiJiaoBanQi6)).ToString("0.00");
                    EquRunReportData.yanYangChiJiaoBanQi7 = (System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi7) + System.Convert.ToDouble(result[k].yanYangChiJiaoBanQi7)).ToString("0.00");
                    EquRunReportData.yanYangChiJiaoBanQi8 = (System.Convert.ToDouble(EquRunReportData.yanYangChiJiaoBanQi8) + System.Convert.ToDouble(result[k].yanYangChiJiaoBanQi8)).ToString("0.00");
                    EquRunReportData.huiLiuBeng1 = (System.Convert.ToDouble(EquRunReportData.huiLiuBeng1) + System.Convert.ToDouble(result[k].huiLiuBeng1)).ToString("0.00");
                    EquRunReportData.huiLiuBeng2 = (System.Convert.ToDouble(EquRunReportData.huiLiuBeng2) + System.Convert.ToDouble(result[k].huiLiuBeng2)).ToString("0.00");
                    EquRunReportData.huiLiuBeng3 = (System.Convert.ToDouble(EquRunReportData.huiLiuBeng3) + System.Convert.ToDouble(result[k].huiLiuBeng3)).ToString("0.00");
                    EquRunReportData.shenYuBeng1 = (System.Convert.ToDouble(EquRunReportData.shenYuBeng1) + System.Convert.ToDouble(result[k].shenYuBeng1)).ToString("0.00");
                    EquRunReportData.shenYuBeng2 = (System.Convert.ToDouble(EquRunReportData.shenYuBeng2) + System.Convert.ToDouble(result[k].shenYuBeng2)).ToString("0.00");
                    EquRunReportData.shenYuBeng3 = (System.Convert.ToDouble(EquRunReportData.shenYuBeng3) + System.Convert.ToDouble(result[k].shenYuBeng3)).ToString("0.00");
                }
                // Appended as the 25th and last element.
                result.Add(EquRunReportData);                
            }
            catch (Exception e)
            {
                // Only the message is kept. The original exception type, inner exception and stack
                // trace are dropped, so callers see a plain Exception.
                throw new Exception(e.Message);
            }
            // Reached only when nothing above threw.
            return result;
        }
        /// <summary>
        /// Same 24-plus-total layout as EquRunDayReportbySql3, filled into EquRunReportData4 from
        /// its own 18 device IDs. The hourly filter, the division by 3600 and the summing of
        /// rounded hourly values into the total work the same way.
        /// </summary>
        public List<supportClasses.EquRunReportData4> EquRunDayReportbySql4(string queryDate)
        {
            List<supportClasses.EquRunReportData4> result = new List<supportClasses.EquRunReportData4>();

            supportClasses.EquRunReportData4 EquRunReportData = null;

            // Eighteen IDs mapped in order to wuNiLuoGanBeng1–3, wuNiQieGeJi1–3,
            // nongSuoTuoShuiJi1–3, yaoJiTouJiaBeng1–3, chongXiJiaYaBeng1–2, shuiBengSmart1–2 and
            // shuiBengBig1–2. The mapping comes from the if chain, where each ID is tested against
            // one field.
            string ids2 = "66,67,69,60,61,62,49,50,51,56,57,59,63,64,98,176,209,196";
            ids2 = util.QuickConvert.ToCommaString(ids2, "");

            try
            {
                // A single AddData call for this group and date; the loop below only filters the
                // returned table.
                System.Data.DataTable allData = AddData(ids2, queryDate);

                // Holds the current hour's rows, replaced on every pass.
                System.Data.DataRow[] tempRows = null;

                for (int i = 0; i < 24; i++)
                {
                    // New object per hour, so no field starts from a previous hour's sum.
                    EquRunReportData = new supportClasses.EquRunReportData4();
                    // Same filter shape as the other reports: hourPart must read like '9:00 ', and
                    // dateTime must equal queryDate as text.
                    tempRows = allData.Select(" hourPart = '" + i + ":00 ' and dateTime='" + queryDate.Replace("'", "''") + "'");
                    EquRunReportData.time = i.ToString() + ":00";
                    // Hours without any matching row keep the fields' initial values and skip the
                    // conversion.
                    if (tempRows.Length > 0)
                    {
                        for (int j = 0; j < tempRows.Length; j++)
                        {
                            // Same text comparison on ID and summing of hourNum as in the first
                            // report. An hour with rows only for IDs 66 and 67 leaves the other
                            // sixteen fields unsummed, so they reach the conversion with their
                            // initial values.
                            if (tempRows[j]["ID"].ToString() == "66")
                            {
                                EquRunReportData.wuNiLuoGanBeng1 = (System.Convert.ToDouble(EquRunReportData.wuNiLuoGanBeng1) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "67")
                            {
                                EquRunReportData.wuNiLuoGanBeng2 = (System.Convert.ToDouble(EquRunReportData.wuNiLuoGanBeng2) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "69")
                            {
                                EquRunReportData.wuNiLuoGanBeng3 = (System.Convert.ToDouble(EquRunReportData.wuNiLuoGanBeng3) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "60")
                            {
                                EquRunReportData.wuNiQieGeJi1 = (System.Convert.ToDouble(EquRunReportData.wuNiQieGeJi1) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "61")
                            {
                                EquRunReportData.wuNiQieGeJi2 = (System.Convert.ToDouble(EquRunReportData.wuNiQieGeJi2) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "62")
                            {
                                EquRunReportData.wuNiQieGeJi3 = (System.Convert.ToDouble(EquRunReportData.wuNiQieGeJi3) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "49")
                            {
                                EquRunReportData.nongSuoTuoShuiJi1 = (System.Convert.ToDouble(EquRunReportData.nongSuoTuoShuiJi1) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "50")
                            {
                                EquRunReportData.nongSuoTuoShuiJi2 = (System.Convert.ToDouble(EquRunReportData.nongSuoTuoShuiJi2) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "51")
                            {
                                EquRunReportData.nongSuoTuoShuiJi3 = (System.Convert.ToDouble(EquRunReportData.nongSuoTuoShuiJi3) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "56")
                            {
                                EquRunReportData.yaoJiTouJiaBeng1 = (System.Convert.ToDouble(EquRunReportData.yaoJiTouJiaBeng1) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "57")
                            {
                                EquRunReportData.yaoJiTouJiaBeng2 = (System.Convert.ToDouble(EquRunReportData.yaoJiTouJiaBeng2) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "59")
                            {
                                EquRunReportData.yaoJiTouJiaBeng3 = (System.Convert.ToDouble(EquRunReportData.yaoJiTouJiaBeng3) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "63")
                            {
                                EquRunReportData.chongXiJiaYaBeng1 = (System.Convert.ToDouble(EquRunReportData.chongXiJiaYaBeng1) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "64")
                            {
                                EquRunReportData.chongXiJiaYaBeng2 = (System.Convert.ToDouble(EquRunReportData.chongXiJiaYaBeng2) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            // IDs 98 and 176 feed the two shuiBengSmart fields, and 209 and 196
                            // feed the two shuiBengBig fields, so the numeric order of the IDs
                            // does not follow the field order.
                            if (tempRows[j]["ID"].ToString() == "98")
                            {
                                EquRunReportData.shuiBengSmart1 = (System.Convert.ToDouble(EquRunReportData.shuiBengSmart1) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "176")
                            {
                                EquRunReportData.shuiBengSmart2 = (System.Convert.ToDouble(EquRunReportData.shuiBengSmart2) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "209")
                            {
                                EquRunReportData.shuiBengBig1 = (System.Convert.ToDouble(EquRunReportData.shuiBengBig1) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                            if (tempRows[j]["ID"].ToString() == "196")
                            {
                                EquRunReportData.shuiBengBig2 = (System.Convert.ToDouble(EquRunReportData.shuiBengBig2) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                        }
                        // Converts all eighteen sums by dividing each by 3600, rounding to two
                        // decimals and formatting with two places; 5400 becomes "1.50".
                        EquRunReportData.wuNiLuoGanBeng1 = Math.Round(System.Convert.ToDouble(EquRunReportData.wuNiLuoGanBeng1) / 3600, 2).ToString("0.00");
                        EquRunReportData.wuNiLuoGanBeng2 = Math.Round(System.Convert.ToDouble(EquRunReportData.wuNiLuoGanBeng2) / 3600, 2).ToString("0.00");
                        EquRunReportData.wuNiLuoGanBeng3 = Math.Round(System.Convert.ToDouble(EquRunReportData.wuNiLuoGanBeng3) / 3600, 2).ToString("0.00");

                        EquRunReportData.wuNiQieGeJi1 = Math.Round(System.Convert.ToDouble(EquRunReportData.wuNiQieGeJi1) / 3600, 2).ToString("0.00");
                        EquRunReportData.wuNiQieGeJi2 = Math.Round(System.Convert.ToDouble(EquRunReportData.wuNiQieGeJi2) / 3600, 2).ToString("0.00");
                        EquRunReportData.wuNiQieGeJi3 = Math.Round(System.Convert.ToDouble(EquRunReportData.wuNiQieGeJi3) / 3600, 2).ToString("0.00");

                        EquRunReportData.nongSuoTuoShuiJi1 = Math.Round(System.Convert.ToDouble(EquRunReportData.nongSuoTuoShuiJi1) / 3600, 2).ToString("0.00");
                        EquRunReportData.nongSuoTuoShuiJi2 = Math.Round(System.Convert.ToDouble(EquRunReportData.nongSuoTuoShuiJi2) / 3600, 2).ToString("0.00");
                        EquRunReportData.nongSuoTuoShuiJi3 = Math.Round(System.Convert.ToDouble(EquRunReportData.nongSuoTuoShuiJi3) / 3600, 2).ToString("0.00");

                        EquRunReportData.yaoJiTouJiaBeng1 = Math.Round(System.Convert.ToDouble(EquRunReportData.yaoJiTouJiaBeng1) / 3600, 2).ToString("0.00");
                        EquRunReportData.yaoJiTouJiaBeng2 = Math.Round(System.Convert.ToDouble(EquRunReportData.yaoJiTouJiaBeng2) / 3600, 2).ToString("0.00");
                        EquRunReportData.yaoJiTouJiaBeng3 = Math.Round(System.Convert.ToDouble(EquRunReportData.yaoJiTouJiaBeng3) / 3600, 2).ToString("0.00");

                        EquRunReportData.chongXiJiaYaBeng1 = Math.Round(System.Convert.ToDouble(EquRunReportData.chongXiJiaYaBeng1) / 3600, 2).ToString("0.00");
                        EquRunReportData.chongXiJiaYaBeng2 = Math.Round(System.Convert.ToDouble(EquRunReportData.chongXiJiaYaBeng2) / 3600, 2).ToString("0.00");

                        EquRunReportData.shuiBengSmart1 = Math.Round(System.Convert.ToDouble(EquRunReportData.shuiBengSmart1) / 3600, 2).ToString("0.00");
                        EquRunReportData.shuiBengSmart2 = Math.Round(System.Convert.ToDouble(EquRunReportData.shuiBengSmart2) / 3600, 2).ToString("0.00");

                        EquRunReportData.shuiBengBig1 = Math.Round(System.Convert.ToDouble(EquRunReportData.shuiBengBig1) / 3600, 2).ToString("0.00");
                        EquRunReportData.shuiBengBig2 = Math.Round(System.Convert.ToDouble(EquRunReportData.shuiBengBig2) / 3600, 2).ToString("0.00");

                    }
                    // Added with or without data, so the 24 hourly rows always come before the
                    // total.
                    result.Add(EquRunReportData);
                }
                EquRunReportData = new supportClasses.EquRunReportData4();
                // Marks the closing row of this report as the total.
                EquRunReportData.time = "合计";
                // Runs before the total is appended, so only the 24 hourly rows are summed.
                for (int k = 0; k < result.Count; k++)
                {
                    // Each total is a running sum of the rounded hourly strings, reformatted to
                    // two places at every step. With 0.75 in one hour, 1.50 in another and fields
                    // that parse as 0 elsewhere, wuNiLuoGanBeng1 totals "2.25".
                    EquRunReportData.wuNiLuoGanBeng1 = (System.Convert.ToDouble(EquRunReportData.wuNiLuoGanBeng1) + System.Convert.ToDouble(result[k].wuNiLuoGanBeng1)).ToString("0.00");
                    EquRunReportData.wuNiLuoGanBeng2 = (System.Convert.ToDouble(EquRunReportData.wuNiLuoGanBeng2) + System.Convert.ToDouble(result[k].wuNiLuoGanBeng2)).ToString("0.00");
                    EquRunReportData.wuNiLuoGanBeng3 = (System.Convert.ToDouble(EquRunReportData.wuNiLuoGanBeng3) + System.Convert.ToDouble(result[k].wuNiLuoGanBeng3)).ToString("0.00");
                    EquRunReportData.wuNiQieGeJi1 = (System.Convert.ToDouble(EquRunReportData.wuNiQieGeJi1) + System.Convert.ToDouble(result[k].wuNiQieGeJi1)).ToString("0.00");
                    EquRunReportData.wuNiQieGeJi2 = (System.Convert.ToDouble(EquRunReportData.wuNiQieGeJi2) + System.Convert.ToDouble(result[k].wuNiQieGeJi2)).ToString("0.00");
                    EquRunReportData.wuNiQieGeJi3 = (System.Convert.ToDouble(EquRunReportData.wuNiQieGeJi3) + System.Convert.ToDouble(result[k].wuNiQieGeJi3)).ToString("0.00");
                    EquRunReportData.nongSuoTuoShuiJi1 = (System.Convert.ToDouble(EquRunReportData.nongSuoTuoShuiJi1) + System.Convert.ToDouble(result[k].nongSuoTuoShuiJi1)).ToString("0.00");
                    EquRunReportData.nongSuoTuoShuiJi2 = (System.Convert.ToDouble(EquRunReportData.nongSuoTuoShuiJi2) + System.Convert.ToDouble(result[k].nongSuoTuoShuiJi2)).ToString("0.00");
                    EquRunReportData.nongSuoTuoShuiJi3 = (System.Convert.ToDouble(EquRunReportData.nongSuoTuoShuiJi3) + System.Convert.ToDouble(result[k].nongSuoTuoShuiJi3)).ToString("0.00");
                    EquRunReportData.yaoJiTouJiaBeng1 = (System.Convert.ToDouble(EquRunReportData.yaoJiTouJiaBeng1) + System.Convert.ToDouble(result[k].yaoJiTouJiaBeng1)).ToString("0.00");
                    EquRunReportData.yaoJiTouJiaBeng2 = (System.Convert.ToDouble(EquRunReportData.yaoJiTouJiaBeng2) + System.Convert.ToDouble(result[k].yaoJiTouJiaBeng2)).ToString("0.00");
                    EquRunReportData.yaoJiTouJiaBeng3 = (System.Convert.ToDouble(EquRunReportData.yaoJiTouJiaBeng3) + System.Convert.ToDouble(result[k].yaoJiTouJiaBeng3)).ToString("0.00");
                    EquRunReportData.chongXiJiaYaBeng1 = (System.Convert.ToDouble(EquRunReportData.chongXiJiaYaBeng1) + System.Convert.ToDouble(result[k].chongXiJiaYaBeng1)).ToString("0.00");
                    EquRunReportData.chongXiJiaYaBeng2 = (System.Convert.ToDouble(EquRunReportData.chongXiJiaYaBeng2) + System.Convert.ToDouble(result[k].chongXiJiaYaBeng2)).ToString("0.00");
                    EquRunReportData.shuiBengSmart1 = (System.Convert.ToDouble(EquRunReportData.shuiBengSmart1) + System.Convert.ToDouble(result[k].shuiBengSmart1)).ToString("0.00");
                    EquRunReportData.shuiBengSmart2 = (System.Convert.ToDouble(EquRunReportData.shuiBengSmart2) + System.Convert.ToDouble(result[k].shuiBengSmart2)).ToString("0.00");
                    EquRunReportData.shuiBengBig1 = (System.Convert.ToDouble(EquRunReportData.shuiBengBig1) + System.Convert.ToDouble(result[k].shuiBengBig1)).ToString("0.00");
                    EquRunReportData.shuiBengBig2 = (System.Convert.ToDouble(EquRunReportData.shuiBengBig2) + System.Convert.ToDouble(result[k].shuiBengBig2)).ToString("0.00");
                }
                // Appended as the 25th element, after all hours.
                result.Add(EquRunReportData);                
            }
            catch (Exception e)
            {
                // Rethrows with only the message, as in the other reports.
                throw new Exception(e.Message);
            }
            return result;
        }
        /// <summary>
        /// The smallest of the three reports, covering four devices with IDs 70, 75, 79 and 83. It
        /// fills dGuFengJi1–4 of EquRunReportData5 with the same hourly filtering, conversion and
        /// total row.
        /// </summary>
        public List<supportClasses.EquRunReportData5> EquRunDayReportbySql5(string queryDate)
        {
            List<supportClasses.EquRunReportData5> result = new List<supportClasses.EquRunReportData5>();

            supportClasses.EquRunReportData5 EquRunReportData = null;
            // The order here matches dGuFengJi1 to dGuFengJi4. The variable name is reused from
            // the second report, but it holds only these four IDs.
            string ids2 = "70,75,79,83";
            ids2 = util.QuickConvert.ToCommaString(ids2, "");

            try
            {
                // Fetched once; every hourly Select below reads from this table.
                System.Data.DataTable allData = AddData(ids2, queryDate);

                System.Data.DataRow[] tempRows = null;

                for (int i = 0; i < 24; i++)
                {
                    // A new row per hour, so the four device sums restart at each hour.
                    EquRunReportData = new supportClasses.EquRunReportData5();
                    // Filters on the hour text with its trailing space and on queryDate, with
                    // single quotes doubled as in the other reports.
                    tempRows = allData.Select(" hourPart = '" + i + ":00 ' and dateTime='" + queryDate.Replace("'", "''") + "'");
                    EquRunReportData.time = i.ToString() + ":00";
                    // With no rows for the hour, the four fields keep their initial values and are
                    // not formatted.
                    if (tempRows.Length > 0)
                    {
                        for (int j = 0; j < tempRows.Length; j++)
                        {
                            // Each of the four branches adds hourNum into its own field. Rows for
                            // any other ID found in the table are skipped.
                            if (tempRows[j]["ID"].ToString() == "70")
                            {
                                EquRunReportData.dGuFengJi1 = (System.Convert.ToDouble(EquRunReportData.dGuFengJi1) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }

                            if (tempRows[j]["ID"].ToString() == "75")
                            {
                                EquRunReportData.dGuFengJi2 = (System.Convert.ToDouble(EquRunReportData.dGuFengJi2) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }

                            if (tempRows[j]["ID"].ToString() == "79")
                            {
                                EquRunReportData.dGuFengJi3 = (System.Convert.ToDouble(EquRunReportData.dGuFengJi3) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }

                            if (tempRows[j]["ID"].ToString() == "83")
                            {
                                EquRunReportData.dGuFengJi4 = (System.Convert.ToDouble(EquRunReportData.dGuFengJi4) + System.Convert.ToDouble(tempRows[j]["hourNum"])).ToString();
                            }
                        }
                        // dGuFengJi1 summed to 3600 becomes "1.00", and a sum of 180 becomes
                        // "0.05".
                        EquRunReportData.dGuFengJi1 = Math.Round(System.Convert.ToDouble(EquRunReportData.dGuFengJi1) / 3600, 2).ToString("0.00");
                        EquRunReportData.dGuFengJi2 = Math.Round(System.Convert.ToDouble(EquRunReportData.dGuFengJi2) / 3600, 2).ToString("0.00");
                        EquRunReportData.dGuFengJi3 = Math.Round(System.Convert.ToDouble(EquRunReportData.dGuFengJi3) / 3600, 2).ToString("0.00");
                        EquRunReportData.dGuFengJi4 = Math.Round(System.Convert.ToDouble(EquRunReportData.dGuFengJi4) / 3600, 2).ToString("0.00");
                    }
                    // Always added, giving exactly 24 hourly rows.
                    result.Add(EquRunReportData);
                }
                // The total row is built only after all hours are in the list.
                EquRunReportData = new supportClasses.EquRunReportData5();
                EquRunReportData.time = "合计";
                // Covers only the 24 hourly rows, since the total is not in the list yet.
                for (int k = 0; k < result.Count; k++)
                {
                    // Sums the four rounded hourly values per device. Hours left at their initial
                    // value count as whatever that value parses to.
                    EquRunReportData.dGuFengJi1 = (System.Convert.ToDouble(EquRunReportData.dGuFengJi1) + System.Convert.ToDouble(result[k].dGuFengJi1)).ToString("0.00");
                    EquRunReportData.dGuFengJi2 = (System.Convert.ToDouble(EquRunReportData.dGuFengJi2) + System.Convert.ToDouble(result[k].dGuFengJi2)).ToString("0.00");
                    EquRunReportData.dGuFengJi3 = (System.Convert.ToDouble(EquRunReportData.dGuFengJi3) + System.Convert.ToDouble(result[k].dGuFengJi3)).ToString("0.00");
                    EquRunReportData.dGuFengJi4 = (System.Convert.ToDouble(EquRunReportData.dGuFengJi4) + System.Convert.ToDouble(result[k].dGuFengJi4)).ToString("0.00");
                }
                // Final, 25th element.
                result.Add(EquRunReportData);                
            }
            catch (Exception e)
            {
                // Same message-only rethrow as the other two reports.
                throw new Exception(e.Message);
            }
            // Returns hours 0 to 23 followed by the total.
            return result;
        }
    }
}
