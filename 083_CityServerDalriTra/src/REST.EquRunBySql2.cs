/*
 * Builds a one-day report of 25 rows for a fixed list of 28 equipment IDs: one row per hour from
 * 0:00 to 23:00, then a totals row. A single AddData call loads the data for the whole ID list and
 * date. EquRunDayReportbySql2 then filters that table in memory once per hour with
 * DataTable.Select. For each hour it adds the hourNum values per ID into the matching property of
 * EquRunReportData2, divides each sum by 3600 and formats it with two decimals. The totals row
 * adds up those formatted hourly strings. The ID string and the chain of ID checks must stay in
 * step: an ID with no branch is loaded but never counted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CityServer.DalriTra.supportClasses;
using CityServer.DalriTra.util;
using DataTable = System.Data.DataTable;
using DataRow = System.Data.DataRow;


namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        #region 养护沟

        /// <summary>
        /// Returns the hourly rows in hour order, followed by one summary row. The first 12 IDs in
        /// the list feed the yangHuaGouBiaoBaoJi1..12 properties and the other 16 feed
        /// yangHuaGouTuiJinQi1..16. Every value is a string and is parsed back to double whenever
        /// it is added to, so the current culture is used for both formatting and parsing.
        /// </summary>
        public List<EquRunReportData2> EquRunDayReportbySql2(string queryDate)
        {
            // Filled with exactly 24 hourly rows in the loop below; the summary row is appended
            // after them.
            List<EquRunReportData2> datans = new List<EquRunReportData2>();

            // One variable is reused: it holds a new hourly row on each pass of the hour loop,
            // then the summary row.
            EquRunReportData2 rto_data = null;

            // Each ID here needs its own branch in the inner loop below, tied to one fixed
            // property. Reordering this list does not change which property an ID feeds, because
            // the branches compare IDs by value.
            string Ids = "91,130,218,134,159,192,53,165,219,36,46,169,157,205,198,190,204,40,108,197,152,41,179,145,132,222,213,207";

            //设备
            Ids = QuickConvert.ToCommaString(Ids, "");

 
            // Covers the data load and all the aggregation, so an error at any step ends up in the
            // single catch at the bottom.
            try
            {

                // The only data access in the method; every later lookup runs against this
                // in-memory table. It must supply the columns hourPart, dateTime, ID and hourNum,
                // or Select and the indexers below throw.
                DataTable dt = AddData(Ids, queryDate);
                // Holds the rows that match the current hour and date; it is replaced on every
                // pass of the hour loop.
                DataRow[] dr = null;
                // A null queryDate becomes an empty string so Replace cannot throw. Doubling
                // single quotes keeps a date that contains an apostrophe inside the quoted literal
                // of the Select filter instead of ending it early.
                string dateFilter = (queryDate ?? string.Empty).Replace("'", "''");


                // i runs from 0 to 23, giving exactly 24 hourly rows whether or not any data
                // exists for a given hour.
                for (int i = 0; i < 24; i++)
                {
                    // A fresh object for each hour, so the sums from one hour never carry into the
                    // next.
                    rto_data = new EquRunReportData2();

                    // For i = 7 the filter asks for hourPart equal to '7:00 ', with no leading
                    // zero and a trailing space, and dateTime equal to the escaped date. hourPart
                    // text in any other shape matches nothing, and that hour is left empty.
                    dr = dt.Select(" hourPart = '" + i + @":00 ' and dateTime='" + dateFilter + "'");

                    // The label has no trailing space, unlike the filter value above; for i = 7 it
                    // is "7:00".
                    rto_data.time = i + ":00";

                    // When no row matches, the hour skips both the summing and the division by
                    // 3600. The row keeps the starting values of a new EquRunReportData2 and is
                    // still added to the list.
                    if (dr.Length > 0)
                    {
                        
                        // Every matching row is checked against all 28 IDs with separate if
                        // statements. Several rows with the same ID in one hour are added
                        // together: two rows of 1800 and 3600 give 5400.
                        for (int j = 0; j < dr.Length; j++)
                        {
                            if (dr[j]["ID"].ToString() == "91")
                            {   
                                // ToString() without a format keeps full precision between
                                // additions; rounding happens only once, after all rows for the
                                // hour are summed.
                                rto_data.yangHuaGouBiaoBaoJi1 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi1) + Convert.ToDouble(dr[j]["hourNum"])).ToString();
                            }
                            if (dr[j]["ID"].ToString() == "130")
                            {

                                rto_data.yangHuaGouBiaoBaoJi2 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi2) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "218")
                            {
                               
                                rto_data.yangHuaGouBiaoBaoJi3 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi3) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "134")
                            {

                                rto_data.yangHuaGouBiaoBaoJi4 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi4) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "159")
                            {

                                rto_data.yangHuaGouBiaoBaoJi5 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi5) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "192")
                            {
                              
                                rto_data.yangHuaGouBiaoBaoJi6 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi6) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "53")
                            {


                                rto_data.yangHuaGouBiaoBaoJi7 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi7) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "165")
                            {

                                rto_data.yangHuaGouBiaoBaoJi8 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi8) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "219")
                            {

                                rto_data.yangHuaGouBiaoBaoJi9 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi9) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "36")
                            {
                                rto_data.yangHuaGouBiaoBaoJi10 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi10) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "46")
                            {

                                rto_data.yangHuaGouBiaoBaoJi11 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi11) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "169")
                            {

                                rto_data.yangHuaGouBiaoBaoJi12 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi12) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }



                            // The remaining 16 IDs feed the yangHuaGouTuiJinQi properties in list
                            // order, from 157 to 207.
                            if (dr[j]["ID"].ToString() == "157")
                            {

                                rto_data.yangHuaGouTuiJinQi1 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi1) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "205")
                            {

                                rto_data.yangHuaGouTuiJinQi2 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi2) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "198")
                            {

                                rto_data.yangHuaGouTuiJinQi3 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi3) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "190")
                            {

                                // Same accumulation as the other branches, for ID 190.
                                rto_data.yangHuaGouTuiJinQi4= (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi4) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "204")
                            {

                                rto_data.yangHuaGouTuiJinQi5 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi5) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "40")
                            {

                                rto_data.yangHuaGouTuiJinQi6 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi6) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "108")
                            {

                                rto_data.yangHuaGouTuiJinQi7 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi7) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "197")
                            {

                                rto_data.yangHuaGouTuiJinQi8 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi8) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "152")
                            {

                                rto_data.yangHuaGouTuiJinQi9 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi9) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "41")
                            {

                                rto_data.yangHuaGouTuiJinQi10 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi10) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "179")
                            {

                                rto_data.yangHuaGouTuiJinQi11 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi11) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "145")
                            {

                                rto_data.yangHuaGouTuiJinQi12 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi12) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "132")
                            {

                                rto_data.yangHuaGouTuiJinQi13 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi13) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "222")
                            {

                                rto_data.yangHuaGouTuiJinQi14 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi14) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "213")
                            {

                                rto_data.yangHuaGouTuiJinQi15 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi15) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                            if (dr[j]["ID"].ToString() == "207")
                            {

                                // The last ID in the list; any ID added to the list needs a branch
                                // like this one and a matching property to be counted.
                                rto_data.yangHuaGouTuiJinQi16 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi16) + Convert.ToDouble(dr[j]["hourNum"])).ToString();

                            }
                           
                        }

                        // Runs only for hours that had matching rows. A sum of 5400 becomes 1.5
                        // and then "1.50". Math.Round uses round-half-to-even by default, so a sum
                        // of 450 gives 0.125, which rounds to 0.12 rather than 0.13. Format "0.00"
                        // always writes two decimals, so 0 becomes "0.00".
                        rto_data.yangHuaGouBiaoBaoJi1 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi1) / 3600,2)).ToString("0.00");
                        rto_data.yangHuaGouBiaoBaoJi2 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi2) / 3600,2)).ToString("0.00");
                        rto_data.yangHuaGouBiaoBaoJi3 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi3) / 3600,2)).ToString("0.00");
                        rto_data.yangHuaGouBiaoBaoJi4 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi4) / 3600,2)).ToString("0.00");
                        rto_data.yangHuaGouBiaoBaoJi5 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi5) / 3600,2)).ToString("0.00");
                        rto_data.yangHuaGouBiaoBaoJi6 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi6) / 3600,2)).ToString("0.00");
                        rto_data.yangHuaGouBiaoBaoJi7 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi7) / 3600,2)).ToString("0.00");
                        rto_data.yangHuaGouBiaoBaoJi8 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi8) / 3600,2)).ToString("0.00");
                        rto_data.yangHuaGouBiaoBaoJi9 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi9) / 3600,2)).ToString("0.00");
                        rto_data.yangHuaGouBiaoBaoJi10 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi10) / 3600,2)).ToString("0.00");
                        rto_data.yangHuaGouBiaoBaoJi11 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi11) / 3600,2)).ToString("0.00");
                        rto_data.yangHuaGouBiaoBaoJi12 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi12) / 3600,2)).ToString("0.00");

                        // The same divide, round and format step for the 16 yangHuaGouTuiJinQi
                        // properties. It must stay inside this block so that empty hours keep
                        // their starting values.
                        rto_data.yangHuaGouTuiJinQi1 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouTuiJinQi1) / 3600,2)).ToString("0.00");
                        rto_data.yangHuaGouTuiJinQi2 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouTuiJinQi2) / 3600, 2)).ToString("0.00");
                        rto_data.yangHuaGouTuiJinQi3 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouTuiJinQi3) / 3600, 2)).ToString("0.00");
                        rto_data.yangHuaGouTuiJinQi4 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouTuiJinQi4) / 3600, 2)).ToString("0.00");
                        rto_data.yangHuaGouTuiJinQi5 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouTuiJinQi5) / 3600, 2)).ToString("0.00");
                        rto_data.yangHuaGouTuiJinQi6 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouTuiJinQi6) / 3600, 2)).ToString("0.00");
                        rto_data.yangHuaGouTuiJinQi7 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouTuiJinQi7) / 3600, 2)).ToString("0.00");
                        rto_data.yangHuaGouTuiJinQi8 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouTuiJinQi8) / 3600, 2)).ToString("0.00");
                        rto_data.yangHuaGouTuiJinQi9 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouTuiJinQi9) / 3600, 2)).ToString("0.00");
                        rto_data.yangHuaGouTuiJinQi10 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouTuiJinQi10) / 3600, 2)).ToString("0.00");
                        rto_data.yangHuaGouTuiJinQi11 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouTuiJinQi11) / 3600, 2)).ToString("0.00");
                        rto_data.yangHuaGouTuiJinQi12 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouTuiJinQi12) / 3600, 2)).ToString("0.00");
                        rto_data.yangHuaGouTuiJinQi13 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouTuiJinQi13) / 3600, 2)).ToString("0.00");
                        rto_data.yangHuaGouTuiJinQi14 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouTuiJinQi14) / 3600, 2)).ToString("0.00");
                        rto_data.yangHuaGouTuiJinQi15 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouTuiJinQi15) / 3600, 2)).ToString("0.00");
                        rto_data.yangHuaGouTuiJinQi16 = (Math.Round(Convert.ToDouble(rto_data.yangHuaGouTuiJinQi16) / 3600, 2)).ToString("0.00");

                    }


                    // Added whether or not the hour had data, which keeps index i equal to hour i
                    // in the list.
                    datans.Add(rto_data);

                }

                // 增加合计列
                rto_data = new EquRunReportData2();
                // Fixed label that tells the summary row apart from the hourly "H:00" rows.
                rto_data.time = "合计"; 

                // datans.Count is 24 at this point, because the summary row is appended only after
                // the loop.
                for (int i = 0; i < datans.Count; i++)
                {
                    // Adds the already rounded hourly strings, not the raw sums, so the total can
                    // differ from rounding the day's raw sum. For example, 10 per hour gives
                    // "0.00" each hour and a total of "0.00", while 240 / 3600 would be about
                    // 0.07. Reformatting with "0.00" after each addition is exact here, because
                    // every term already has two decimals.
                    rto_data.yangHuaGouBiaoBaoJi1 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi1) + Convert.ToDouble(datans[i].yangHuaGouBiaoBaoJi1)).ToString("0.00");
                    rto_data.yangHuaGouBiaoBaoJi2 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi2) + Convert.ToDouble(datans[i].yangHuaGouBiaoBaoJi2)).ToString("0.00");
                    rto_data.yangHuaGouBiaoBaoJi3 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi3) + Convert.ToDouble(datans[i].yangHuaGouBiaoBaoJi3)).ToString("0.00");
                    rto_data.yangHuaGouBiaoBaoJi4 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi4) + Convert.ToDouble(datans[i].yangHuaGouBiaoBaoJi4)).ToString("0.00");
                    rto_data.yangHuaGouBiaoBaoJi5 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi5) + Convert.ToDouble(datans[i].yangHuaGouBiaoBaoJi5)).ToString("0.00");
                    rto_data.yangHuaGouBiaoBaoJi6 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi6) + Convert.ToDouble(datans[i].yangHuaGouBiaoBaoJi6)).ToString("0.00");
                    rto_data.yangHuaGouBiaoBaoJi7 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi7) + Convert.ToDouble(datans[i].yangHuaGouBiaoBaoJi7)).ToString("0.00");
                    rto_data.yangHuaGouBiaoBaoJi8 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi8) + Convert.ToDouble(datans[i].yangHuaGouBiaoBaoJi8)).ToString("0.00");
                    rto_data.yangHuaGouBiaoBaoJi9 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi9) + Convert.ToDouble(datans[i].yangHuaGouBiaoBaoJi9)).ToString("0.00");
                    rto_data.yangHuaGouBiaoBaoJi10 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi10) + Convert.ToDouble(datans[i].yangHuaGouBiaoBaoJi10)).ToString("0.00");
                    rto_data.yangHuaGouBiaoBaoJi11 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi11) + Convert.ToDouble(datans[i].yangHuaGouBiaoBaoJi11)).ToString("0.00");
                    rto_data.yangHuaGouBiaoBaoJi12 = (Convert.ToDouble(rto_data.yangHuaGouBiaoBaoJi12) + Convert.ToDouble(datans[i].yangHuaGouBiaoBaoJi12)).ToString("0.00");


                    // The same column totals for the 16 yangHuaGouTuiJinQi properties. Hours
                    // without data add whatever their starting values parse to, which is 0 for
                    // null.
                    rto_data.yangHuaGouTuiJinQi1 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi1) + Convert.ToDouble(datans[i].yangHuaGouTuiJinQi1)).ToString("0.00");
                    rto_data.yangHuaGouTuiJinQi2 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi2) + Convert.ToDouble(datans[i].yangHuaGouTuiJinQi2)).ToString("0.00");
                    rto_data.yangHuaGouTuiJinQi3 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi3) + Convert.ToDouble(datans[i].yangHuaGouTuiJinQi3)).ToString("0.00");
                    rto_data.yangHuaGouTuiJinQi4 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi4) + Convert.ToDouble(datans[i].yangHuaGouTuiJinQi4)).ToString("0.00");
                    rto_data.yangHuaGouTuiJinQi5 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi5) + Convert.ToDouble(datans[i].yangHuaGouTuiJinQi5)).ToString("0.00");
                    rto_data.yangHuaGouTuiJinQi6 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi6) + Convert.ToDouble(datans[i].yangHuaGouTuiJinQi6)).ToString("0.00");
                    rto_data.yangHuaGouTuiJinQi7 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi7) + Convert.ToDouble(datans[i].yangHuaGouTuiJinQi7)).ToString("0.00");
                    rto_data.yangHuaGouTuiJinQi8 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi8) + Convert.ToDouble(datans[i].yangHuaGouTuiJinQi8)).ToString("0.00");
                    rto_data.yangHuaGouTuiJinQi9 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi9) + Convert.ToDouble(datans[i].yangHuaGouTuiJinQi9)).ToString("0.00");
                    rto_data.yangHuaGouTuiJinQi10 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi10) + Convert.ToDouble(datans[i].yangHuaGouTuiJinQi10)).ToString("0.00");
                    rto_data.yangHuaGouTuiJinQi11 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi11) + Convert.ToDouble(datans[i].yangHuaGouTuiJinQi11)).ToString("0.00");
                    rto_data.yangHuaGouTuiJinQi12 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi12) + Convert.ToDouble(datans[i].yangHuaGouTuiJinQi12)).ToString("0.00");
                    rto_data.yangHuaGouTuiJinQi13 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi13) + Convert.ToDouble(datans[i].yangHuaGouTuiJinQi13)).ToString("0.00");
                    rto_data.yangHuaGouTuiJinQi14 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi14) + Convert.ToDouble(datans[i].yangHuaGouTuiJinQi14)).ToString("0.00");
                    rto_data.yangHuaGouTuiJinQi15 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi15) + Convert.ToDouble(datans[i].yangHuaGouTuiJinQi15)).ToString("0.00");
                    rto_data.yangHuaGouTuiJinQi16 = (Convert.ToDouble(rto_data.yangHuaGouTuiJinQi16) + Convert.ToDouble(datans[i].yangHuaGouTuiJinQi16)).ToString("0.00");


                }

                // Appended last, so callers find the summary row at index 24 of the 25 entries.
                datans.Add(rto_data);
            }
            catch(Exception ee)
            {
                // Callers get a plain Exception that carries only the original message; the
                // original exception type and stack trace are not attached as an inner exception.
                throw new Exception(ee.Message);
            }

            // Reached only when no exception was thrown, so a returned list always holds 24 hourly
            // rows and one summary row.
            return datans;
        }

        #endregion
    }
}
