/*
 * Six report methods turn rows of a DataTable into lists of typed report objects, one object per
 * row. Each method answers a blank date or month string with an empty list. Otherwise it asks
 * GetDayData or GetMonthData for the table, passing the caller's string unchanged together with a
 * fixed report number. The InspectDate column fills the time field, and the numbered columns
 * col01, col02 and onward fill the equipment fields in a fixed order, each value passed through
 * QuickConvert.ToStringSafe. The day and month versions of report 4 share one result type and one
 * column layout.
 */
using System;
using System.Collections.Generic;
using CityServer.DataTypes;
using CityServer.DalriTra.supportClasses;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;
using CityServer.DalriTra.util;

namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        #region
        /// <summary>
        /// 设备运行日报4
        /// </summary>
        /// <param name="queryDate">查询时间 格式(yyyy-MM-dd)</param>
        public List<EquRunReportData4> EquRunDayReport4(string queryDate)
        {
            // The list is created before the try block so that the blank-input branch and the
            // no-rows path both return this empty list rather than null.
            List<EquRunReportData4> returnData = new List<EquRunReportData4>();
            try
            {
                // Only null, empty or whitespace-only input is rejected here. A string that is not
                // in yyyy-MM-dd form goes on to GetDayData as it stands, and that call decides
                // what happens to it.
                if (string.IsNullOrWhiteSpace(queryDate))
                {
                    return returnData;
                }
                // The second argument 4 picks the report group. EquRunMonthReport4 passes the same
                // number to GetMonthData and maps its result to the same EquRunReportData4 type,
                // so both tables are read with one column layout.
                DataTable dt = GetDayData(queryDate, 4);
                // A null table and a table with zero rows are treated alike: the loop is skipped
                // and the empty list is returned.
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Rows are converted in table order, so the returned list keeps whatever order
                    // the table has; nothing here sorts by InspectDate.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        EquRunReportData4 tmpData = new EquRunReportData4();
                        // The time text is whatever ToStringSafe produces for the InspectDate
                        // cell, so its format follows that helper and the column's data type, not
                        // the yyyy-MM-dd input string.
                        tmpData.time = QuickConvert.ToStringSafe(dt.Rows[i]["InspectDate"], "");
                        // Columns are read by name, col01 through col24 here, and each name is
                        // bound to one field by its place in this list. If the table lacks one of
                        // these names, the DataRow indexer throws ArgumentException, which the
                        // catch below turns into a plain Exception. Any change to this mapping has
                        // to be repeated in EquRunMonthReport4, which reads the same 24 columns
                        // into the same fields.
                        tmpData.jiaoBanQi = QuickConvert.ToStringSafe(dt.Rows[i]["col01"], "");//焦碳池-齿格栅
                        tmpData.wuNiLuoGanBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col02"], "");//污泥螺杆泵(1)
                        tmpData.wuNiLuoGanBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col03"], "");//污泥螺杆泵(2)
                        tmpData.wuNiLuoGanBeng3 = QuickConvert.ToStringSafe(dt.Rows[i]["col04"], "");//污泥螺杆泵（3）
                        tmpData.wuNiQieGeJi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col05"], "");//污泥切割机1
                        tmpData.wuNiQieGeJi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col06"], "");//污泥切割机2
                        tmpData.wuNiQieGeJi3 = QuickConvert.ToStringSafe(dt.Rows[i]["col07"], "");//污泥切割机3
                        tmpData.wuGuFengJi = QuickConvert.ToStringSafe(dt.Rows[i]["col08"], "");//污泥鼓风机
                        // The three nongSuoTuoShuiJi fields read col09, col10 and col11 in order,
                        // so a field's suffix plus eight gives its column: nongSuoTuoShuiJi2 reads
                        // col10.
                        tmpData.nongSuoTuoShuiJi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col09"], "");//脱水机
                        tmpData.nongSuoTuoShuiJi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col10"], "");//脱水机
                        tmpData.nongSuoTuoShuiJi3 = QuickConvert.ToStringSafe(dt.Rows[i]["col11"], "");//脱水机
                        tmpData.xuNingJiZhiBei = QuickConvert.ToStringSafe(dt.Rows[i]["col12"], "");//絮凝剂制备机
                        // The yaoJiTouJiaBeng fields follow the same stepping, suffix plus 12:
                        // yaoJiTouJiaBeng3 reads col15.
                        tmpData.yaoJiTouJiaBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col13"], "");//药剂投加泵
                        tmpData.yaoJiTouJiaBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col14"], "");//药剂投加泵
                        tmpData.yaoJiTouJiaBeng3 = QuickConvert.ToStringSafe(dt.Rows[i]["col15"], "");//药剂投加泵
                        tmpData.wuShuSongJi = QuickConvert.ToStringSafe(dt.Rows[i]["col16"], "");//污泥输送机
                        tmpData.chongXiJiaYaBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col17"], "");//冲洗水加压泵
                        tmpData.chongXiJiaYaBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col18"], "");//冲洗水加压泵
                        tmpData.wuNiLiaoCang = QuickConvert.ToStringSafe(dt.Rows[i]["col19"], "");//污泥料仓
                        tmpData.shuSongBengDianQi = QuickConvert.ToStringSafe(dt.Rows[i]["col20"], "");//输送泵电气
                        tmpData.shuiBengSmart1 = QuickConvert.ToStringSafe(dt.Rows[i]["col21"], "");//排水泵smart(1)
                        tmpData.shuiBengSmart2 = QuickConvert.ToStringSafe(dt.Rows[i]["col22"], "");//排水泵smart(2)
                        tmpData.shuiBengBig1 = QuickConvert.ToStringSafe(dt.Rows[i]["col23"], "");//排水泵大(1)
                        tmpData.shuiBengBig2 = QuickConvert.ToStringSafe(dt.Rows[i]["col24"], "");//排水泵大(2)

                        // The object is added only after all 25 assignments for the row succeed. A
                        // failed read leaves no half-filled entry, because the whole call fails
                        // instead.
                        returnData.Add(tmpData);
                    }
                }
            }
            catch (Exception ex)
            {
                // The new Exception keeps only the message text. The original exception type, its
                // stack trace and any inner exception are not attached, so callers can only catch
                // Exception and read Message.
                throw new Exception(ex.Message);
            }

            // Reached with the filled list when rows were present, or with the empty list when the
            // table was null or had no rows.
            return returnData;
        }

        /// <summary>
        /// 设备运行日报5
        /// </summary>
        /// <param name="queryDate">查询时间 格式(yyyy-MM-dd)</param>
        public List<EquRunReportData5> EquRunDayReport5(string queryDate)
        {
            // Same structure as EquRunDayReport4; only the report number, the result type and the
            // column count differ.
            List<EquRunReportData5> returnData = new List<EquRunReportData5>();
            try
            {
                // Blank input returns the empty list without calling GetDayData.
                if (string.IsNullOrWhiteSpace(queryDate))
                {
                    return returnData;
                }
                // Report number 5 is requested only in day form in this file; none of the month
                // methods here ask for group 5.
                DataTable dt = GetDayData(queryDate, 5);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        EquRunReportData5 tmpData = new EquRunReportData5();
                        tmpData.time = QuickConvert.ToStringSafe(dt.Rows[i]["InspectDate"], "");
                        // This report reads 17 columns, col01 through col17. The four dGuFengJi
                        // fields take col04 to col07, so dGuFengJi3 reads col06, and the xGuFengJi
                        // pair follows at col08 and col09.
                        tmpData.yuShuiBengBig1 = QuickConvert.ToStringSafe(dt.Rows[i]["col01"], "");//雨水泵大(1)
                        tmpData.yuShuiBengBig2 = QuickConvert.ToStringSafe(dt.Rows[i]["col02"], "");//雨水泵大(2)
                        tmpData.yuShuiBengSmart = QuickConvert.ToStringSafe(dt.Rows[i]["col03"], "");//雨水泵smart
                        tmpData.dGuFengJi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col04"], "");//D区鼓风机(1)
                        tmpData.dGuFengJi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col05"], "");//D区鼓风机(2)
                        tmpData.dGuFengJi3 = QuickConvert.ToStringSafe(dt.Rows[i]["col06"], "");//D区鼓风机(3)
                        tmpData.dGuFengJi4 = QuickConvert.ToStringSafe(dt.Rows[i]["col07"], "");//D区鼓风机(4)
                        tmpData.xGuFengJi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col08"], "");//污泥鼓风机(1)
                        tmpData.xGuFengJi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col09"], "");//污泥鼓风机(2)
                        tmpData.penLinShuiBeng = QuickConvert.ToStringSafe(dt.Rows[i]["col10"], "");//喷淋水泵
                        tmpData.xunHuanShuiBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col11"], "");//循环水泵(1)
                        tmpData.xunHuanShuiBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col12"], "");//循环水泵(2)
                        // The chongXiBeng fields 1 to 5 take the last five columns, col13 to
                        // col17. Adding a column after them needs a new colNN read here and a
                        // matching field on EquRunReportData5.
                        tmpData.chongXiBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col13"], "");//冲洗泵(1)
                        tmpData.chongXiBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col14"], "");//冲洗泵(2)
                        tmpData.chongXiBeng3 = QuickConvert.ToStringSafe(dt.Rows[i]["col15"], "");//冲洗泵(3)
                        tmpData.chongXiBeng4 = QuickConvert.ToStringSafe(dt.Rows[i]["col16"], "");//冲洗泵(4)
                        tmpData.chongXiBeng5 = QuickConvert.ToStringSafe(dt.Rows[i]["col17"], "");//冲洗泵(5)

                        returnData.Add(tmpData);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures reach the caller the same way as in the other methods: a plain
                // Exception carrying the original message only.
                throw new Exception(ex.Message);
            }

            return returnData;
        }

        /// <summary>
        /// 设备运行月报1
        /// </summary>
        /// <param name="queryMonth">查询时间 格式(yyyy-MM)</param>
        public List<EquRunReportData1> EquRunMonthReport1(string queryMonth)
        {
            // The month reports follow the day pattern, but they take a yyyy-MM string and call
            // GetMonthData.
            List<EquRunReportData1> returnData = new List<EquRunReportData1>();
            try
            {
                // The yyyy-MM format named in the parameter comment is not checked here; only a
                // blank string is caught before the data call.
                if (string.IsNullOrWhiteSpace(queryMonth))
                {
                    return returnData;
                }
                // Report number 1 selects the group whose rows fill EquRunReportData1.
                DataTable dt = GetMonthData(queryMonth, 1);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        EquRunReportData1 tmpData = new EquRunReportData1();
                        // As in the day reports, time comes from InspectDate, so each list item
                        // stands for one row of the month table, not for one piece of equipment.
                        tmpData.time = QuickConvert.ToStringSafe(dt.Rows[i]["InspectDate"], "");
                        // Twenty-seven columns are mapped, col01 to col27, which gives 28
                        // assignments per row once time is counted. Each field has a fixed slot:
                        // jinShuiBeng3 reads col08 and xiNiJi4 reads the last one, col27.
                        tmpData.chuGeShan1 = QuickConvert.ToStringSafe(dt.Rows[i]["col01"], "");//除砂格栅(1)
                        tmpData.chuGeShan2 = QuickConvert.ToStringSafe(dt.Rows[i]["col02"], "");//除砂格栅(2)
                        tmpData.chuGeShan3 = QuickConvert.ToStringSafe(dt.Rows[i]["col03"], "");//除砂格栅(3)
                        tmpData.cShuSongJi = QuickConvert.ToStringSafe(dt.Rows[i]["col04"], "");//C输送机
                        tmpData.yaShiJi = QuickConvert.ToStringSafe(dt.Rows[i]["col05"], "");//压实机
                        tmpData.jinShuiBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col06"], "");//进水泵(1)
                        tmpData.jinShuiBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col07"], "");//进水泵(2)
                        tmpData.jinShuiBeng3 = QuickConvert.ToStringSafe(dt.Rows[i]["col08"], "");//进水泵(3)
                        tmpData.jinShuiBeng4 = QuickConvert.ToStringSafe(dt.Rows[i]["col09"], "");//进水泵(4)
                        tmpData.xiGeShan1 = QuickConvert.ToStringSafe(dt.Rows[i]["col10"], "");//细格栅(1)
                        tmpData.xiGeShan2 = QuickConvert.ToStringSafe(dt.Rows[i]["col11"], "");//细格栅(2)
                        tmpData.xiGeShan3 = QuickConvert.ToStringSafe(dt.Rows[i]["col12"], "");//细格栅(3)
                        tmpData.xShuSongJi = QuickConvert.ToStringSafe(dt.Rows[i]["col13"], "");//X输送机
                        tmpData.xiCongXiBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col14"], "");//细砂洗分机(1)
                        tmpData.xiCongXiBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col15"], "");//细砂洗分机(2)
                        // chenShaJi1 and chenShaJi2 take col16 and col17. Across this method the
                        // column number climbs by one from field to field with no gaps, so
                        // inserting a field shifts every later slot.
                        tmpData.chenShaJi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col16"], "");//沉砂池桁车(1)
                        tmpData.chenShaJi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col17"], "");//沉砂池桁车(2)
                        tmpData.fenLiQi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col18"], "");//分离器(1)
                        tmpData.fenLiQi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col19"], "");//分离器(2)
                        tmpData.xuanGuFengJi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col20"], "");//旋涡鼓风机(1)
                        tmpData.xuanGuFengJi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col21"], "");//旋涡鼓风机(2)
                        tmpData.xuanCongXiBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col22"], "");//洗砂洗分机(1)
                        tmpData.xuanCongXiBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col23"], "");//洗砂洗分机(2)
                        tmpData.xiNiJi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col24"], "");//洗涤器(1)
                        tmpData.xiNiJi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col25"], "");//洗涤器(2)
                        tmpData.xiNiJi3 = QuickConvert.ToStringSafe(dt.Rows[i]["col26"], "");//洗涤器(3)
                        tmpData.xiNiJi4 = QuickConvert.ToStringSafe(dt.Rows[i]["col27"], "");//洗涤器(4)

                        // The item is added only after every read for its row has succeeded.
                        returnData.Add(tmpData);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the data call or the column reads reaches the caller as a plain
                // Exception with the original message only.
                throw new Exception(ex.Message);
            }

            return returnData;
        }

        /// <summary>
        /// 设备运行月报2
        /// </summary>
        /// <param name="queryMonth">查询时间 格式(yyyy-MM)</param>
        public List<EquRunReportData2> EquRunMonthReport2(string queryMonth)
        {
            List<EquRunReportData2> returnData = new List<EquRunReportData2>();
            try
            {
                // Blank input returns the empty list without calling GetMonthData.
                if (string.IsNullOrWhiteSpace(queryMonth))
                {
                    return returnData;
                }
                // Report number 2 selects the table for EquRunReportData2, whose 28 equipment
                // fields fall into two numbered runs.
                DataTable dt = GetMonthData(queryMonth, 2);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        EquRunReportData2 tmpData = new EquRunReportData2();
                        tmpData.time = QuickConvert.ToStringSafe(dt.Rows[i]["InspectDate"], "");
                        // The yangHuaGouBiaoBaoJi fields 1 to 12 read col01 to col12, so in this
                        // run a field's suffix equals its column number.
                        tmpData.yangHuaGouBiaoBaoJi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col01"], "");//氧化沟表曝机(1)
                        tmpData.yangHuaGouBiaoBaoJi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col02"], "");//氧化沟表曝机(2)
                        tmpData.yangHuaGouBiaoBaoJi3 = QuickConvert.ToStringSafe(dt.Rows[i]["col03"], "");//氧化沟表曝机(3)
                        tmpData.yangHuaGouBiaoBaoJi4 = QuickConvert.ToStringSafe(dt.Rows[i]["col04"], "");//氧化沟表曝机(4)
                        tmpData.yangHuaGouBiaoBaoJi5 = QuickConvert.ToStringSafe(dt.Rows[i]["col05"], "");//氧化沟表曝机(5)
                        tmpData.yangHuaGouBiaoBaoJi6 = QuickConvert.ToStringSafe(dt.Rows[i]["col06"], "");//氧化沟表曝机(6)
                        tmpData.yangHuaGouBiaoBaoJi7 = QuickConvert.ToStringSafe(dt.Rows[i]["col07"], "");//氧化沟表曝机(7)
                        tmpData.yangHuaGouBiaoBaoJi8 = QuickConvert.ToStringSafe(dt.Rows[i]["col08"], "");//氧化沟表曝机(8)
                        tmpData.yangHuaGouBiaoBaoJi9 = QuickConvert.ToStringSafe(dt.Rows[i]["col09"], "");//氧化沟表曝机(9)
                        tmpData.yangHuaGouBiaoBaoJi10 = QuickConvert.ToStringSafe(dt.Rows[i]["col10"], "");//氧化沟表曝机(10)
                        tmpData.yangHuaGouBiaoBaoJi11 = QuickConvert.ToStringSafe(dt.Rows[i]["col11"], "");//氧化沟表曝机(11)
                        tmpData.yangHuaGouBiaoBaoJi12 = QuickConvert.ToStringSafe(dt.Rows[i]["col12"], "");//氧化沟表曝机(12)
                        // From here the yangHuaGouTuiJinQi fields 1 to 16 read col13 to col28, an
                        // offset of 12: yangHuaGouTuiJinQi5 reads col17 and yangHuaGouTuiJinQi16
                        // reads col28, the last column of this report.
                        tmpData.yangHuaGouTuiJinQi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col13"], "");//氧化沟推进器(1)
                        tmpData.yangHuaGouTuiJinQi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col14"], "");//氧化沟推进器(2)
                        tmpData.yangHuaGouTuiJinQi3 = QuickConvert.ToStringSafe(dt.Rows[i]["col15"], "");//氧化沟推进器(3)
                        tmpData.yangHuaGouTuiJinQi4 = QuickConvert.ToStringSafe(dt.Rows[i]["col16"], "");//氧化沟推进器(4)
                        tmpData.yangHuaGouTuiJinQi5 = QuickConvert.ToStringSafe(dt.Rows[i]["col17"], "");//氧化沟推进器(5)
                        tmpData.yangHuaGouTuiJinQi6 = QuickConvert.ToStringSafe(dt.Rows[i]["col18"], "");//氧化沟推进器(6)
                        tmpData.yangHuaGouTuiJinQi7 = QuickConvert.ToStringSafe(dt.Rows[i]["col19"], "");//氧化沟推进器(7)
                        tmpData.yangHuaGouTuiJinQi8 = QuickConvert.ToStringSafe(dt.Rows[i]["col20"], "");//氧化沟推进器(8)
                        tmpData.yangHuaGouTuiJinQi9 = QuickConvert.ToStringSafe(dt.Rows[i]["col21"], "");//氧化沟推进器(9)
                        tmpData.yangHuaGouTuiJinQi10 = QuickConvert.ToStringSafe(dt.Rows[i]["col22"], "");//氧化沟推进器(10)
                        tmpData.yangHuaGouTuiJinQi11 = QuickConvert.ToStringSafe(dt.Rows[i]["col23"], "");//氧化沟推进器(11)
                        tmpData.yangHuaGouTuiJinQi12 = QuickConvert.ToStringSafe(dt.Rows[i]["col24"], "");//氧化沟推进器(12)
                        tmpData.yangHuaGouTuiJinQi13 = QuickConvert.ToStringSafe(dt.Rows[i]["col25"], "");//氧化沟推进器(13)
                        tmpData.yangHuaGouTuiJinQi14 = QuickConvert.ToStringSafe(dt.Rows[i]["col26"], "");//氧化沟推进器(14)
                        tmpData.yangHuaGouTuiJinQi15 = QuickConvert.ToStringSafe(dt.Rows[i]["col27"], "");//氧化沟推进器(15)
                        tmpData.yangHuaGouTuiJinQi16 = QuickConvert.ToStringSafe(dt.Rows[i]["col28"], "");//氧化沟推进器(16)

                        returnData.Add(tmpData);
                    }
                }
            }
            catch (Exception ex)
            {
                // The caller sees a plain Exception carrying only the original message, whichever
                // step failed.
                throw new Exception(ex.Message);
            }

            // Returns the filled list, or the empty list when the table was null or had no rows.
            return returnData;
        }

        /// <summary>
        /// 设备运行月报3
        /// </summary>
        /// <param name="queryMonth">查询时间 格式(yyyy-MM)</param>
        public List<EquRunReportData3> EquRunMonthReport3(string queryMonth)
        {
            List<EquRunReportData3> returnData = new List<EquRunReportData3>();
            try
            {
                if (string.IsNullOrWhiteSpace(queryMonth))
                {
                    return returnData;
                }
                // Report number 3 gives the widest layout in this file, 32 columns.
                DataTable dt = GetMonthData(queryMonth, 3);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        EquRunReportData3 tmpData = new EquRunReportData3();
                        tmpData.time = QuickConvert.ToStringSafe(dt.Rows[i]["InspectDate"], "");
                        // The fields fill col01 to col32 in runs: six xuanZheChiJiaoBanQi at col01
                        // to col06, eight yanYangChiJiaoBanQi at col07 to col14, twelve
                        // yangHuaGouZhouLiuFengJi at col15 to col26, then three huiLiuBeng and
                        // three shenYuBeng at col27 to col32. That makes 6 + 8 + 12 + 3 + 3 = 32.
                        tmpData.xuanZheChiJiaoBanQi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col01"], "");//旋褶池搅拌器(1)
                        tmpData.xuanZheChiJiaoBanQi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col02"], "");//旋褶池搅拌器(2)
                        tmpData.xuanZheChiJiaoBanQi3 = QuickConvert.ToStringSafe(dt.Rows[i]["col03"], "");//旋褶池搅拌器(3)
                        tmpData.xuanZheChiJiaoBanQi4 = QuickConvert.ToStringSafe(dt.Rows[i]["col04"], "");//旋褶池搅拌器(4)
                        tmpData.xuanZheChiJiaoBanQi5 = QuickConvert.ToStringSafe(dt.Rows[i]["col05"], "");//旋褶池搅拌器(5)
                        tmpData.xuanZheChiJiaoBanQi6 = QuickConvert.ToStringSafe(dt.Rows[i]["col06"], "");//旋褶池搅拌器(6)
                        tmpData.yanYangChiJiaoBanQi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col07"], "");//厌氧池搅拌器(1)
                        tmpData.yanYangChiJiaoBanQi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col08"], "");//厌氧池搅拌器(2)
                        tmpData.yanYangChiJiaoBanQi3 = QuickConvert.ToStringSafe(dt.Rows[i]["col09"], "");//厌氧池搅拌器(3)
                        tmpData.yanYangChiJiaoBanQi4 = QuickConvert.ToStringSafe(dt.Rows[i]["col10"], "");//厌氧池搅拌器(4)
                        tmpData.yanYangChiJiaoBanQi5 = QuickConvert.ToStringSafe(dt.Rows[i]["col11"], "");//厌氧池搅拌器(5)
                        tmpData.yanYangChiJiaoBanQi6 = QuickConvert.ToStringSafe(dt.Rows[i]["col12"], "");//厌氧池搅拌器(6)
                        tmpData.yanYangChiJiaoBanQi7 = QuickConvert.ToStringSafe(dt.Rows[i]["col13"], "");//厌氧池搅拌器(7)
                        tmpData.yanYangChiJiaoBanQi8 = QuickConvert.ToStringSafe(dt.Rows[i]["col14"], "");//厌氧池搅拌器(8)
                        // In this run the suffix plus 14 gives the column, so
                        // yangHuaGouZhouLiuFengJi12 reads col26.
                        tmpData.yangHuaGouZhouLiuFengJi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col15"], "");//氧化沟轴流风机(1)
                        tmpData.yangHuaGouZhouLiuFengJi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col16"], "");//氧化沟轴流风机(2)
                        tmpData.yangHuaGouZhouLiuFengJi3 = QuickConvert.ToStringSafe(dt.Rows[i]["col17"], "");//氧化沟轴流风机(3)
                        tmpData.yangHuaGouZhouLiuFengJi4 = QuickConvert.ToStringSafe(dt.Rows[i]["col18"], "");//氧化沟轴流风机(4)
                        tmpData.yangHuaGouZhouLiuFengJi5 = QuickConvert.ToStringSafe(dt.Rows[i]["col19"], "");//氧化沟轴流风机(5)
                        tmpData.yangHuaGouZhouLiuFengJi6 = QuickConvert.ToStringSafe(dt.Rows[i]["col20"], "");//氧化沟轴流风机(6)
                        tmpData.yangHuaGouZhouLiuFengJi7 = QuickConvert.ToStringSafe(dt.Rows[i]["col21"], "");//氧化沟轴流风机(7)
                        tmpData.yangHuaGouZhouLiuFengJi8 = QuickConvert.ToStringSafe(dt.Rows[i]["col22"], "");//氧化沟轴流风机(8)
                        tmpData.yangHuaGouZhouLiuFengJi9 = QuickConvert.ToStringSafe(dt.Rows[i]["col23"], "");//氧化沟轴流风机(9)
                        tmpData.yangHuaGouZhouLiuFengJi10 = QuickConvert.ToStringSafe(dt.Rows[i]["col24"], "");//氧化沟轴流风机(10)
                        tmpData.yangHuaGouZhouLiuFengJi11 = QuickConvert.ToStringSafe(dt.Rows[i]["col25"], "");//氧化沟轴流风机(11)
                        tmpData.yangHuaGouZhouLiuFengJi12 = QuickConvert.ToStringSafe(dt.Rows[i]["col26"], "");//氧化沟轴流风机(12)
                        tmpData.huiLiuBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col27"], "");//回流泵(1)
                        tmpData.huiLiuBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col28"], "");//回流泵(2)
                        tmpData.huiLiuBeng3 = QuickConvert.ToStringSafe(dt.Rows[i]["col29"], "");//回流泵(3)
                        // The shenYuBeng fields read their suffix plus 29, ending at col32 for
                        // shenYuBeng3.
                        tmpData.shenYuBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col30"], "");//剩余泵(1)
                        tmpData.shenYuBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col31"], "");//剩余泵(2)
                        tmpData.shenYuBeng3 = QuickConvert.ToStringSafe(dt.Rows[i]["col32"], "");//剩余泵(3)
                        returnData.Add(tmpData);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a plain Exception with the original message only, as in
                // the other methods.
                throw new Exception(ex.Message);
            }

            return returnData;
        }

        /// <summary>
        /// 设备运行月报4
        /// </summary>
        /// <param name="queryMonth">查询时间 格式(yyyy-MM)</param>
        public List<EquRunReportData4> EquRunMonthReport4(string queryMonth)
        {
            // Builds the same EquRunReportData4 list as EquRunDayReport4, but from a month table
            // instead of a day table.
            List<EquRunReportData4> returnData = new List<EquRunReportData4>();
            try
            {
                // Blank input returns the empty list without calling GetMonthData.
                if (string.IsNullOrWhiteSpace(queryMonth))
                {
                    return returnData;
                }
                // GetMonthData is given report number 4, the same number that EquRunDayReport4
                // passes to GetDayData.
                DataTable dt = GetMonthData(queryMonth, 4);
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        EquRunReportData4 tmpData = new EquRunReportData4();
                        tmpData.time = QuickConvert.ToStringSafe(dt.Rows[i]["InspectDate"], "");
                        // The 24 column reads below match those in EquRunDayReport4 one for one.
                        // Keep both lists identical, or the same EquRunReportData4 field would
                        // carry different equipment in the day and month results.
                        tmpData.jiaoBanQi = QuickConvert.ToStringSafe(dt.Rows[i]["col01"], "");//焦碳池-齿格栅
                        tmpData.wuNiLuoGanBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col02"], "");//污泥螺杆泵(1)
                        tmpData.wuNiLuoGanBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col03"], "");//污泥螺杆泵(2)
                        tmpData.wuNiLuoGanBeng3 = QuickConvert.ToStringSafe(dt.Rows[i]["col04"], "");//污泥螺杆泵（3）
                        tmpData.wuNiQieGeJi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col05"], "");//污泥切割机1
                        tmpData.wuNiQieGeJi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col06"], "");//污泥切割机2
                        tmpData.wuNiQieGeJi3 = QuickConvert.ToStringSafe(dt.Rows[i]["col07"], "");//污泥切割机3
                        tmpData.wuGuFengJi = QuickConvert.ToStringSafe(dt.Rows[i]["col08"], "");//污泥鼓风机
                        tmpData.nongSuoTuoShuiJi1 = QuickConvert.ToStringSafe(dt.Rows[i]["col09"], "");//脱水机
                        tmpData.nongSuoTuoShuiJi2 = QuickConvert.ToStringSafe(dt.Rows[i]["col10"], "");//脱水机
                        tmpData.nongSuoTuoShuiJi3 = QuickConvert.ToStringSafe(dt.Rows[i]["col11"], "");//脱水机
                        tmpData.xuNingJiZhiBei = QuickConvert.ToStringSafe(dt.Rows[i]["col12"], "");//絮凝剂制备机
                        tmpData.yaoJiTouJiaBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col13"], "");//药剂投加泵
                        tmpData.yaoJiTouJiaBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col14"], "");//药剂投加泵
                        tmpData.yaoJiTouJiaBeng3 = QuickConvert.ToStringSafe(dt.Rows[i]["col15"], "");//药剂投加泵
                        tmpData.wuShuSongJi = QuickConvert.ToStringSafe(dt.Rows[i]["col16"], "");//污泥输送机
                        tmpData.chongXiJiaYaBeng1 = QuickConvert.ToStringSafe(dt.Rows[i]["col17"], "");//冲洗水加压泵
                        tmpData.chongXiJiaYaBeng2 = QuickConvert.ToStringSafe(dt.Rows[i]["col18"], "");//冲洗水加压泵
                        tmpData.wuNiLiaoCang = QuickConvert.ToStringSafe(dt.Rows[i]["col19"], "");//污泥料仓
                        tmpData.shuSongBengDianQi = QuickConvert.ToStringSafe(dt.Rows[i]["col20"], "");//输送泵电气
                        // The two shuiBengSmart fields read col21 and col22, and the two
                        // shuiBengBig fields read col23 and col24, the last column this report
                        // reads.
                        tmpData.shuiBengSmart1 = QuickConvert.ToStringSafe(dt.Rows[i]["col21"], "");//排水泵smart(1)
                        tmpData.shuiBengSmart2 = QuickConvert.ToStringSafe(dt.Rows[i]["col22"], "");//排水泵smart(2)
                        tmpData.shuiBengBig1 = QuickConvert.ToStringSafe(dt.Rows[i]["col23"], "");//排水泵大(1)
                        tmpData.shuiBengBig2 = QuickConvert.ToStringSafe(dt.Rows[i]["col24"], "");//排水泵大(2)

                        returnData.Add(tmpData);
                    }
                }
            }
            catch (Exception ex)
            {
                // The caller receives a plain Exception holding only the original message, as in
                // every method of this class part.
                throw new Exception(ex.Message);
            }

            // Returns one item per month-table row, or an empty list when the table was null or
            // had no rows.
            return returnData;
        }
        #endregion
    }
}
