/*
 * Turns stored report tables into typed row lists, one call per report layout and period. Each
 * public method takes a period string and fetches a DataTable through GetMonthData or GetYearData
 * with a report number from 1 to 5. It then copies every row into a new report object: InspectDate
 * goes to time, and the numbered colNN columns go to fixed fields in ascending order. The report
 * number and the typed class must stay paired, because each mapping reads a set count of numbered
 * columns: 27, 28, 32, 24 and 17 for reports 1 to 5. A blank period or a null or empty table gives
 * an empty list, and any exception is rethrown as a plain Exception that carries only the message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using CityServer.Lawer;
using CityServer.DalriTra.supportClasses;
using CityServer.DalriTra.util;

namespace CityServer.DalriTra {
    // 注意: 如果更改此处的类名 "REST"，也必须更新 Web.config 和 WcfTestClient.config 中对 "REST" 的引用。
    public partial class REST : IREST {

        #region 报表发布

        /// <summary>
        /// Monthly twin of EquRunYearReport5: it reads the same InspectDate and col01 to col17
        /// columns into EquRunReportData5 and differs only in fetching through GetMonthData, so
        /// both mappings must change together if the report 5 column layout changes.
        /// </summary>
        public List<EquRunReportData5> EquRunMonthReport5(string queryMonth) {
            // Created before the try, so every early exit, blank input included, returns an empty
            // list rather than null.
            List<EquRunReportData5> result = new List<EquRunReportData5>();
            try {
                // A null, empty or whitespace-only month such as "  " returns the empty list
                // without calling GetMonthData at all.
                if (string.IsNullOrWhiteSpace(queryMonth)) {
                    return result;
                }
                // The 5 picks the layout that the column reads below expect; the month string is
                // passed on as given, with no format check in this method.
                DataTable dt_Table = GetMonthData(queryMonth, 5);
                // A null table and a table with zero rows both skip the loop and return the empty
                // list.
                if (dt_Table != null && dt_Table.Rows.Count > 0) {
                    // One EquRunReportData5 is built per row and appended in table order, so a
                    // table of 31 rows gives a list of 31 entries, with result[0] taken from row
                    // 0.
                    for (int i = 0; i < dt_Table.Rows.Count; i++) {
                        EquRunReportData5 data = new EquRunReportData5();
                        // Cells are read by column name through the DataRow indexer, which throws
                        // if the table has no such column. Each cell passes through
                        // QuickConvert.ToStringSafe with String.Empty as its second argument, so
                        // every field is filled with a string.
                        data.time = QuickConvert.ToStringSafe(dt_Table.Rows[i]["InspectDate"], String.Empty);
                        // col01 to col17 are read in ascending order and assigned to the fields in
                        // the same order; any further columns in the table are ignored.
                        data.yuShuiBengBig1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col01"], String.Empty);
                        data.yuShuiBengBig2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col02"], String.Empty);
                        data.yuShuiBengSmart = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col03"], String.Empty);
                        data.dGuFengJi1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col04"], String.Empty);
                        data.dGuFengJi2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col05"], String.Empty);
                        data.dGuFengJi3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col06"], String.Empty);
                        data.dGuFengJi4 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col07"], String.Empty);
                        data.xGuFengJi1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col08"], String.Empty);
                        data.xGuFengJi2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col09"], String.Empty);
                        data.penLinShuiBeng = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col10"], String.Empty);
                        data.xunHuanShuiBeng1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col11"], String.Empty);
                        data.xunHuanShuiBeng2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col12"], String.Empty);
                        data.chongXiBeng1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col13"], String.Empty);
                        data.chongXiBeng2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col14"], String.Empty);
                        data.chongXiBeng3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col15"], String.Empty);
                        data.chongXiBeng4 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col16"], String.Empty);
                        data.chongXiBeng5 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col17"], String.Empty);
                        // The object is added only after all 18 fields are set, so a missing
                        // column aborts the whole call rather than leaving a half-filled entry
                        // behind.
                        result.Add(data);
                    }
                }
            }
            catch (Exception ex) {
                // Any failure, whether from the fetch, a missing column or the conversion,
                // surfaces as a new Exception holding only the original message. The original
                // exception type and stack trace are not carried into it, so callers can catch
                // only Exception.
                throw new Exception(ex.Message);
            }
            // Returns the filled list, or the empty list when the table was null or had no rows.
            return result;
        }

        /// <summary>
        /// 设备运行情况-传绩-年报表1
        /// </summary>
        /// <param name="queryYear">填报年份</param>
        /// <returns></returns>
        public List<EquRunReportData1> EquRunYearReport1(string queryYear) {
            // Same shape as the monthly method: the list exists before any check, so a blank year
            // yields an empty list, never null.
            List<EquRunReportData1> result = new List<EquRunReportData1>();
            try {
                if (string.IsNullOrWhiteSpace(queryYear)) {
                    return result;
                }
                // Report number 1 pairs with EquRunReportData1 and the 27 reads from col01 to
                // col27 below; passing another number would feed this mapping a table whose
                // numbered columns may hold other values.
                DataTable dt_Table = GetYearData(queryYear, 1);
                if (dt_Table != null && dt_Table.Rows.Count > 0) {
                    // Each row gives one entry, in the order GetYearData returned the rows; no
                    // sorting or grouping by InspectDate is done here.
                    for (int i = 0; i < dt_Table.Rows.Count; i++) {
                        EquRunReportData1 data = new EquRunReportData1();
                        // time is a string, not a DateTime, so its text is whatever
                        // QuickConvert.ToStringSafe produces for the InspectDate cell.
                        data.time = QuickConvert.ToStringSafe(dt_Table.Rows[i]["InspectDate"], String.Empty);
                        // Fields take col01 onward in declaration order, from the chuGeShan fields
                        // on col01 to col03 through to xiNiJi4 on col27, with no column skipped or
                        // read twice.
                        data.chuGeShan1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col01"], String.Empty);
                        data.chuGeShan2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col02"], String.Empty);
                        data.chuGeShan3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col03"], String.Empty);
                        data.cShuSongJi = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col04"], String.Empty);
                        data.yaShiJi = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col05"], String.Empty);
                        data.jinShuiBeng1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col06"], String.Empty);
                        data.jinShuiBeng2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col07"], String.Empty);
                        data.jinShuiBeng3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col08"], String.Empty);
                        data.jinShuiBeng4 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col09"], String.Empty);
                        data.xiGeShan1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col10"], String.Empty);
                        data.xiGeShan2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col11"], String.Empty);
                        data.xiGeShan3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col12"], String.Empty);
                        data.xShuSongJi = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col13"], String.Empty);
                        data.xiCongXiBeng1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col14"], String.Empty);
                        data.xiCongXiBeng2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col15"], String.Empty);
                        data.chenShaJi1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col16"], String.Empty);
                        data.chenShaJi2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col17"], String.Empty);
                        data.fenLiQi1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col18"], String.Empty);
                        data.fenLiQi2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col19"], String.Empty);
                        data.xuanGuFengJi1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col20"], String.Empty);
                        data.xuanGuFengJi2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col21"], String.Empty);
                        data.xuanCongXiBeng1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col22"], String.Empty);
                        data.xuanCongXiBeng2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col23"], String.Empty);
                        data.xiNiJi1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col24"], String.Empty);
                        data.xiNiJi2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col25"], String.Empty);
                        data.xiNiJi3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col26"], String.Empty);
                        data.xiNiJi4 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col27"], String.Empty);
                        // Appended only once all 28 fields are set.
                        result.Add(data);
                    }
                }
            }
            catch (Exception ex) {
                // Rethrows with the message alone, as in the other report methods, so the caller
                // loses the original exception type.
                throw new Exception(ex.Message);
            }
            // Holds one entry per table row, or none when the year was blank or the table was null
            // or empty.
            return result;
        }

        /// <summary>
        /// 设备运行情况-传绩-年报表2
        /// </summary>
        /// <param name="queryYear">填报年份</param>
        /// <returns></returns>
        public List<EquRunReportData2> EquRunYearReport2(string queryYear) {
            // Starts empty so blank input and an empty table share the same result.
            List<EquRunReportData2> result = new List<EquRunReportData2>();
            try {
                if (string.IsNullOrWhiteSpace(queryYear)) {
                    return result;
                }
                // Report number 2 matches the 28 numbered columns read below and the
                // EquRunReportData2 fields they fill.
                DataTable dt_Table = GetYearData(queryYear, 2);
                if (dt_Table != null && dt_Table.Rows.Count > 0) {
                    // Rows map one to one onto list entries in table order.
                    for (int i = 0; i < dt_Table.Rows.Count; i++) {
                        EquRunReportData2 data = new EquRunReportData2();
                        data.time = QuickConvert.ToStringSafe(dt_Table.Rows[i]["InspectDate"], String.Empty);
                        // col01 to col12 fill the twelve yangHuaGouBiaoBaoJi fields and col13 to
                        // col28 fill the sixteen yangHuaGouTuiJinQi fields. In the first group the
                        // field number equals the column number; in the second it is the column
                        // number minus 12, so yangHuaGouTuiJinQi5 reads col17.
                        data.yangHuaGouBiaoBaoJi1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col01"], String.Empty);
                        data.yangHuaGouBiaoBaoJi2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col02"], String.Empty);
                        data.yangHuaGouBiaoBaoJi3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col03"], String.Empty);
                        data.yangHuaGouBiaoBaoJi4 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col04"], String.Empty);
                        data.yangHuaGouBiaoBaoJi5 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col05"], String.Empty);
                        data.yangHuaGouBiaoBaoJi6 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col06"], String.Empty);
                        data.yangHuaGouBiaoBaoJi7 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col07"], String.Empty);
                        data.yangHuaGouBiaoBaoJi8 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col08"], String.Empty);
                        data.yangHuaGouBiaoBaoJi9 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col09"], String.Empty);
                        data.yangHuaGouBiaoBaoJi10 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col10"], String.Empty);
                        data.yangHuaGouBiaoBaoJi11 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col11"], String.Empty);
                        data.yangHuaGouBiaoBaoJi12 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col12"], String.Empty);
                        // First field of the second group: the offset of 12 starts here, with
                        // yangHuaGouTuiJinQi1 on col13.
                        data.yangHuaGouTuiJinQi1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col13"], String.Empty);
                        data.yangHuaGouTuiJinQi2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col14"], String.Empty);
                        data.yangHuaGouTuiJinQi3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col15"], String.Empty);
                        data.yangHuaGouTuiJinQi4 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col16"], String.Empty);
                        data.yangHuaGouTuiJinQi5 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col17"], String.Empty);
                        data.yangHuaGouTuiJinQi6 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col18"], String.Empty);
                        data.yangHuaGouTuiJinQi7 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col19"], String.Empty);
                        data.yangHuaGouTuiJinQi8 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col20"], String.Empty);
                        data.yangHuaGouTuiJinQi9 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col21"], String.Empty);
                        data.yangHuaGouTuiJinQi10 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col22"], String.Empty);
                        data.yangHuaGouTuiJinQi11 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col23"], String.Empty);
                        data.yangHuaGouTuiJinQi12 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col24"], String.Empty);
                        data.yangHuaGouTuiJinQi13 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col25"], String.Empty);
                        data.yangHuaGouTuiJinQi14 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col26"], String.Empty);
                        data.yangHuaGouTuiJinQi15 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col27"], String.Empty);
                        data.yangHuaGouTuiJinQi16 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col28"], String.Empty);
                        // Added after all 29 fields, InspectDate included, have been set.
                        result.Add(data);
                    }
                }
            }
            catch (Exception ex) {
                // Any error in fetching or reading is rethrown as a plain Exception with only the
                // original message.
                throw new Exception(ex.Message);
            }
            // Empty when the year was blank or the table had no rows.
            return result;
        }

        /// <summary>
        /// 设备运行情况-传绩-年报表3
        /// </summary>
        /// <param name="queryYear">填报年份</param>
        /// <returns></returns>
        public List<EquRunReportData3> EquRunYearReport3(string queryYear) {
            // Same early-empty pattern as the other report methods.
            List<EquRunReportData3> result = new List<EquRunReportData3>();
            try {
                if (string.IsNullOrWhiteSpace(queryYear)) {
                    return result;
                }
                // Report number 3 pairs with the 32 numbered columns, the widest of the five
                // layouts.
                DataTable dt_Table = GetYearData(queryYear, 3);
                if (dt_Table != null && dt_Table.Rows.Count > 0) {
                    // One EquRunReportData3 per row, in table order.
                    for (int i = 0; i < dt_Table.Rows.Count; i++) {
                        EquRunReportData3 data = new EquRunReportData3();
                        data.time = QuickConvert.ToStringSafe(dt_Table.Rows[i]["InspectDate"], String.Empty);
                        // Five groups share col01 to col32 back to back. The six
                        // xuanZheChiJiaoBanQi fields take col01 to col06, with the field number
                        // equal to the column number.
                        data.xuanZheChiJiaoBanQi1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col01"], String.Empty);
                        data.xuanZheChiJiaoBanQi2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col02"], String.Empty);
                        data.xuanZheChiJiaoBanQi3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col03"], String.Empty);
                        data.xuanZheChiJiaoBanQi4 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col04"], String.Empty);
                        data.xuanZheChiJiaoBanQi5 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col05"], String.Empty);
                        data.xuanZheChiJiaoBanQi6 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col06"], String.Empty);
                        // The eight yanYangChiJiaoBanQi fields take col07 to col14, so the column
                        // is the field number plus 6; yanYangChiJiaoBanQi3 reads col09.
                        data.yanYangChiJiaoBanQi1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col07"], String.Empty);
                        data.yanYangChiJiaoBanQi2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col08"], String.Empty);
                        data.yanYangChiJiaoBanQi3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col09"], String.Empty);
                        data.yanYangChiJiaoBanQi4 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col10"], String.Empty);
                        data.yanYangChiJiaoBanQi5 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col11"], String.Empty);
                        data.yanYangChiJiaoBanQi6 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col12"], String.Empty);
                        data.yanYangChiJiaoBanQi7 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col13"], String.Empty);
                        data.yanYangChiJiaoBanQi8 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col14"], String.Empty);
                        // The twelve yangHuaGouZhouLiuFengJi fields take col15 to col26, field
                        // number plus 14; yangHuaGouZhouLiuFengJi12 reads col26.
                        data.yangHuaGouZhouLiuFengJi1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col15"], String.Empty);
                        data.yangHuaGouZhouLiuFengJi2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col16"], String.Empty);
                        data.yangHuaGouZhouLiuFengJi3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col17"], String.Empty);
                        data.yangHuaGouZhouLiuFengJi4 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col18"], String.Empty);
                        data.yangHuaGouZhouLiuFengJi5 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col19"], String.Empty);
                        data.yangHuaGouZhouLiuFengJi6 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col20"], String.Empty);
                        data.yangHuaGouZhouLiuFengJi7 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col21"], String.Empty);
                        data.yangHuaGouZhouLiuFengJi8 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col22"], String.Empty);
                        data.yangHuaGouZhouLiuFengJi9 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col23"], String.Empty);
                        data.yangHuaGouZhouLiuFengJi10 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col24"], String.Empty);
                        data.yangHuaGouZhouLiuFengJi11 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col25"], String.Empty);
                        data.yangHuaGouZhouLiuFengJi12 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col26"], String.Empty);
                        // The three huiLiuBeng fields take col27 to col29, and the three
                        // shenYuBeng fields after them take col30 to col32, so shenYuBeng2 reads
                        // col31.
                        data.huiLiuBeng1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col27"], String.Empty);
                        data.huiLiuBeng2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col28"], String.Empty);
                        data.huiLiuBeng3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col29"], String.Empty);
                        data.shenYuBeng1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col30"], String.Empty);
                        data.shenYuBeng2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col31"], String.Empty);
                        data.shenYuBeng3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col32"], String.Empty);
                        // Reached only after all 32 numbered columns and InspectDate were read
                        // without error.
                        result.Add(data);
                    }
                }
            }
            catch (Exception ex) {
                // Rethrows with the message only, dropping the original exception type and stack
                // trace.
                throw new Exception(ex.Message);
            }
            // Returns the built list, or the empty one from the start of the method.
            return result;
        }

        /// <summary>
        /// 设备运行情况-传绩-年报表4
        /// </summary>
        /// <param name="queryYear">填报年份</param>
        /// <returns></returns>
        public List<EquRunReportData4> EquRunYearReport4(string queryYear) {
            // Empty result ready for blank input or an empty table.
            List<EquRunReportData4> result = new List<EquRunReportData4>();
            try {
                if (string.IsNullOrWhiteSpace(queryYear)) {
                    return result;
                }
                // Report number 4 pairs with the 24 numbered columns read below.
                DataTable dt_Table = GetYearData(queryYear, 4);
                if (dt_Table != null && dt_Table.Rows.Count > 0) {
                    // Each table row becomes one EquRunReportData4, kept in table order.
                    for (int i = 0; i < dt_Table.Rows.Count; i++) {
                        EquRunReportData4 data = new EquRunReportData4();
                        data.time = QuickConvert.ToStringSafe(dt_Table.Rows[i]["InspectDate"], String.Empty);
                        // Single-unit fields such as jiaoBanQi, wuGuFengJi and xuNingJiZhiBei take
                        // one column each, and numbered groups take consecutive columns, so col01
                        // to col24 are each read exactly once.
                        data.jiaoBanQi = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col01"], String.Empty);
                        data.wuNiLuoGanBeng1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col02"], String.Empty);
                        data.wuNiLuoGanBeng2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col03"], String.Empty);
                        data.wuNiLuoGanBeng3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col04"], String.Empty);
                        data.wuNiQieGeJi1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col05"], String.Empty);
                        data.wuNiQieGeJi2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col06"], String.Empty);
                        data.wuNiQieGeJi3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col07"], String.Empty);
                        data.wuGuFengJi = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col08"], String.Empty);
                        // The three nongSuoTuoShuiJi fields take col09 to col11, so
                        // nongSuoTuoShuiJi2 reads col10.
                        data.nongSuoTuoShuiJi1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col09"], String.Empty);
                        data.nongSuoTuoShuiJi2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col10"], String.Empty);
                        data.nongSuoTuoShuiJi3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col11"], String.Empty);
                        data.xuNingJiZhiBei = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col12"], String.Empty);
                        data.yaoJiTouJiaBeng1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col13"], String.Empty);
                        data.yaoJiTouJiaBeng2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col14"], String.Empty);
                        data.yaoJiTouJiaBeng3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col15"], String.Empty);
                        data.wuShuSongJi = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col16"], String.Empty);
                        data.chongXiJiaYaBeng1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col17"], String.Empty);
                        data.chongXiJiaYaBeng2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col18"], String.Empty);
                        data.wuNiLiaoCang = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col19"], String.Empty);
                        data.shuSongBengDianQi = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col20"], String.Empty);
                        // The last four fields, shuiBengSmart1, shuiBengSmart2, shuiBengBig1 and
                        // shuiBengBig2, take col21 to col24 in that order.
                        data.shuiBengSmart1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col21"], String.Empty);
                        data.shuiBengSmart2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col22"], String.Empty);
                        data.shuiBengBig1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col23"], String.Empty);
                        data.shuiBengBig2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col24"], String.Empty);
                        // Appended once all 25 fields are filled.
                        result.Add(data);
                    }
                }
            }
            catch (Exception ex) {
                // Failure surfaces as a plain Exception carrying only the original message.
                throw new Exception(ex.Message);
            }
            // One entry per row, or none.
            return result;
        }

        /// <summary>
        /// 设备运行情况-传绩-年报表5
        /// </summary>
        /// <param name="queryYear">填报年份</param>
        /// <returns></returns>
        public List<EquRunReportData5> EquRunYearReport5(string queryYear) {
            // As in the monthly version, the list is made first so every exit path returns a list.
            List<EquRunReportData5> result = new List<EquRunReportData5>();
            try {
                if (string.IsNullOrWhiteSpace(queryYear)) {
                    return result;
                }
                // Report number 5 is the same layout that EquRunMonthReport5 requests from
                // GetMonthData, here read through GetYearData.
                DataTable dt_Table = GetYearData(queryYear, 5);
                if (dt_Table != null && dt_Table.Rows.Count > 0) {
                    // One EquRunReportData5 per row, in the order the table holds them.
                    for (int i = 0; i < dt_Table.Rows.Count; i++) {
                        EquRunReportData5 data = new EquRunReportData5();
                        data.time = QuickConvert.ToStringSafe(dt_Table.Rows[i]["InspectDate"], String.Empty);
                        // The mapping matches EquRunMonthReport5 line for line, col01 to col17
                        // into the same 17 fields, so a change to one should be mirrored in the
                        // other.
                        data.yuShuiBengBig1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col01"], String.Empty);
                        data.yuShuiBengBig2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col02"], String.Empty);
                        data.yuShuiBengSmart = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col03"], String.Empty);
                        data.dGuFengJi1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col04"], String.Empty);
                        data.dGuFengJi2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col05"], String.Empty);
                        data.dGuFengJi3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col06"], String.Empty);
                        data.dGuFengJi4 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col07"], String.Empty);
                        data.xGuFengJi1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col08"], String.Empty);
                        data.xGuFengJi2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col09"], String.Empty);
                        // penLinShuiBeng is the only single column among the pump fields, col10,
                        // between the xGuFengJi pair on col08 and col09 and the xunHuanShuiBeng
                        // pair on col11 and col12.
                        data.penLinShuiBeng = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col10"], String.Empty);
                        data.xunHuanShuiBeng1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col11"], String.Empty);
                        data.xunHuanShuiBeng2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col12"], String.Empty);
                        // The five chongXiBeng fields take col13 to col17, field number plus 12;
                        // chongXiBeng5 reads col17, the last column this layout uses.
                        data.chongXiBeng1 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col13"], String.Empty);
                        data.chongXiBeng2 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col14"], String.Empty);
                        data.chongXiBeng3 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col15"], String.Empty);
                        data.chongXiBeng4 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col16"], String.Empty);
                        data.chongXiBeng5 = QuickConvert.ToStringSafe(dt_Table.Rows[i]["col17"], String.Empty);
                        // Added after all 18 fields are set.
                        result.Add(data);
                    }
                }
            }
            catch (Exception ex) {
                // Any exception from the fetch or the row reads is replaced by a new Exception
                // with the same message and no inner exception.
                throw new Exception(ex.Message);
            }
            // Returns the filled list, or the empty one for a blank year or an empty table.
            return result;
        }

        #endregion
    }
}
