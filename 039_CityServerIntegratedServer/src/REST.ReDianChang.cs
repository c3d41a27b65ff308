/*
 * Reads the latest sensor values for one station from the SCADA database and shapes them into a
 * ReDianChang object. That object holds the station's coordinates, a tip list chosen by station
 * name, and three fixed groups of ReDianChangRow entries. The query returns rows ordered by SHB,
 * and the loop relies on that order. A change in SHB starts a new row, while a repeated SHB fills
 * in fields of the row added last. The SHB suffix picks the group: 锅炉 goes to group 0, 汽机 to group
 * 1, and anything else to group 2. Each stored value is rounded to three decimals and kept as a
 * string, and its SensorID is recorded in that row's listIndex.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.ServiceModel.Activation;
using CityServer.DataTypes;

using System.Collections.Generic;
using Peldavia.Security;
using System.ServiceModel;
using Peldavia.Common;

using CityServer.Lawer;
using CityServer.MapServer;
using CityServer.AICares;

using Newtonsoft.Json;


namespace CityServer.IntegratedServer
{
    #region 字段及构造函数
    public partial class REST : IREST
    {
        /// <summary>
        /// Builds the result for a single station name. With no matching rows the result still
        /// carries the name, the tip list and the three groups, each with no rows, and x and y are
        /// left as the ReDianChang constructor set them.
        /// </summary>
        private ReDianChang GetPIMSReDianChangFunction(string stationName)
        {
            ReDianChang c = new ReDianChang();
            // Joins Station, the PIMS SelectIndex table and SensorRealTime, keeping only stations
            // of type '4' and index rows whose CHQ is '热电厂'. A single quote in the name is
            // doubled, so O'X becomes O''X inside the SQL literal. A null name becomes an empty
            // string, so the query then looks for a station whose name is empty. The ORDER BY on
            // SHB is what lets the loop below treat a run of equal SHB values as one unit.
            string sql = @"select t1.Name,t1.X,t1.Y,t2.SHB,t2.NR,t3.SensorID, t3.LastValue,t3.LastTime
                            from Station t1, [PIMS].[dbo].[SelectIndex] t2, SensorRealTime t3
                            where StationTypeID = '4' and t2.CHQ = '热电厂'
                            and t1.Name = t2.DC
                            and t1.Name = '" + (stationName ?? "").Replace("'", "''") + @"'
                            and t2.TagName = t3.SensorID
                            order by SHB";
            string message;
            // The database error text is written to message.
            DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out message);
            // The name is stored exactly as passed, null included, not in its escaped form.
            c.stationName = stationName;
            if (dt.Rows.Count > 0)
            {
                // Coordinates come from the first row only, since every row belongs to the same
                // station. The lowercase "x" and "y" still find the X and Y columns because
                // DataTable column lookup by name falls back to a case-insensitive match.
                c.x = dt.Rows[0]["x"].ToString();
                c.y = dt.Rows[0]["y"].ToString();
            }
            // The tip labels depend on an exact match with one of the station names listed here.
            // Any other name, including null, leaves tipList empty.
            switch (stationName)
            {
                case "即墨热电":
                case "新源热电":
                case "丰泰源热电":
                    c.tipList.Add("供水温度");
                    c.tipList.Add("室外温度");
                    c.tipList.Add("供水压力");
                    c.tipList.Add("补水流量");
                    c.tipList.Add("供水流量");
                    break;
                case "永泰源热电":
                case "盛秀源热电":
                    c.tipList.Add("流量");
                    c.tipList.Add("压力");
                    c.tipList.Add("温度");
                    break;
                default:
                    break;
            }
            // The order in which these groups are added fixes their indexes: 0 for 锅炉, 1 for 汽机
            // and 2 for 热网. Every list[0], list[1] and list[2] below depends on that order.
            c.list.Add(new ReDianChangClass("锅炉"));
            c.list.Add(new ReDianChangClass("汽机"));
            c.list.Add(new ReDianChangClass("热网"));
            // Holds the SHB of the last row that was not skipped. Starting from an empty string
            // means the first row with a value normally opens a new unit.
            string temp = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // A row with no live value leaves its field blank and its SensorID unlisted.
                if (dt.Rows[i]["LastValue"] == DBNull.Value) continue;
                // Compares only with the immediately preceding accepted row, so equal SHB values
                // are merged only when they are adjacent. The ORDER BY SHB in the query guarantees
                // that.
                if (temp == dt.Rows[i]["SHB"].ToString())
                {
                    // A continuing 锅炉 unit updates the last row of group 0. That row is the one
                    // created when this SHB first appeared.
                    if (dt.Rows[i]["SHB"].ToString().EndsWith("锅炉"))
                    {
                        switch (dt.Rows[i]["NR"].ToString())
                        {
                            case "流量":
                                // Example: a LastValue of 12.34567 is turned into a string, parsed
                                // back into a double, rounded to 12.346 and stored as "12.346". If
                                // the same NR appears twice for one unit, the later value
                                // overwrites the field and listIndex gains a second entry.
                                c.list[0].list.Last().流量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[0].list.Last().listIndex.Add(new ReDianChangIndex("流量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "压力":
                                c.list[0].list.Last().压力 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[0].list.Last().listIndex.Add(new ReDianChangIndex("压力", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "温度":
                                c.list[0].list.Last().温度 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[0].list.Last().listIndex.Add(new ReDianChangIndex("温度", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            // An NR that is not listed for this kind of unit is dropped, and its
                            // SensorID is not recorded.
                            default:
                                break;
                        }
                    }
                    else if (dt.Rows[i]["SHB"].ToString().EndsWith("汽机"))
                    {
                        // A continuing 汽机 unit updates the last row of group 1. Each of the eight
                        // NR names sets its matching field and records that field's SensorID.
                        switch (dt.Rows[i]["NR"].ToString())
                        {
                            case "进汽压力":
                                c.list[1].list.Last().进汽压力 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[1].list.Last().listIndex.Add(new ReDianChangIndex("进汽压力", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "机电负荷":
                                c.list[1].list.Last().机电负荷 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[1].list.Last().listIndex.Add(new ReDianChangIndex("机电负荷", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "抽汽压力":
                                c.list[1].list.Last().抽汽压力 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[1].list.Last().listIndex.Add(new ReDianChangIndex("抽汽压力", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "排汽压力":
                                c.list[1].list.Last().排汽压力 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[1].list.Last().listIndex.Add(new ReDianChangIndex("排汽压力", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "进汽量":
                                c.list[1].list.Last().进汽量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[1].list.Last().listIndex.Add(new ReDianChangIndex("进汽量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "排汽量":
                                c.list[1].list.Last().排汽量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[1].list.Last().listIndex.Add(new ReDianChangIndex("排汽量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "抽汽量":
                                c.list[1].list.Last().抽汽量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[1].list.Last().listIndex.Add(new ReDianChangIndex("抽汽量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "排汽温度":
                                c.list[1].list.Last().排汽温度 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[1].list.Last().listIndex.Add(new ReDianChangIndex("排汽温度", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Any SHB that ends in neither 锅炉 nor 汽机 is treated as belonging to group
                        // 2.
                        switch (dt.Rows[i]["NR"].ToString())
                        {
                            case "供水温度":
                                c.list[2].list.Last().供水温度 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[2].list.Last().listIndex.Add(new ReDianChangIndex("供水温度", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "室外温度":
                                c.list[2].list.Last().室外温度 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[2].list.Last().listIndex.Add(new ReDianChangIndex("室外温度", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "供水压力":
                                c.list[2].list.Last().供水压力 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[2].list.Last().listIndex.Add(new ReDianChangIndex("供水压力", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "补水流量":
                                c.list[2].list.Last().补水流量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[2].list.Last().listIndex.Add(new ReDianChangIndex("补水流量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "供水流量":
                                c.list[2].list.Last().供水流量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[2].list.Last().listIndex.Add(new ReDianChangIndex("供水流量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            // The last three cases here have no entry in either tip list above.
                            // Their values still land in the row and in listIndex.
                            case "加热器进汽流量":
                                c.list[2].list.Last().加热器进汽流量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[2].list.Last().listIndex.Add(new ReDianChangIndex("加热器进汽流量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "城北供汽流量":
                                c.list[2].list.Last().城北供汽流量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[2].list.Last().listIndex.Add(new ReDianChangIndex("城北供汽流量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "城南供汽流量":
                                c.list[2].list.Last().城南供汽流量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                c.list[2].list.Last().listIndex.Add(new ReDianChangIndex("城南供汽流量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            default:
                                break;
                        }
                    }

                }
                else
                {
                    // A new SHB starts a unit. The next rows with the same SHB will be merged into
                    // the row built here.
                    temp = dt.Rows[i]["SHB"].ToString();
                    ReDianChangRow r = new ReDianChangRow();
                    r.名称 = dt.Rows[i]["SHB"].ToString();
                    if (dt.Rows[i]["SHB"].ToString().EndsWith("锅炉"))
                    {
                        // Only the three 锅炉 fields are blanked, so a reading that never arrives
                        // shows as an empty string. Fields belonging to the other kinds are not
                        // touched on this row.
                        r.流量 = "";
                        r.压力 = "";
                        r.温度 = "";
                        // The row that opens a unit is handled like a continuing row, so its own
                        // reading is not lost.
                        switch (dt.Rows[i]["NR"].ToString())
                        {
                            case "流量":
                                r.流量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("流量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "压力":
                                r.压力 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("压力", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "温度":
                                r.温度 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("温度", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            default:
                                break;
                        }
                        // The ID number is the group's count before this row is added, so IDs
                        // start at zero. For example, the first boiler unit becomes G0 and the
                        // third becomes G2.
                        r.ID = "G" + c.list[0].list.Count.ToString();
                        c.list[0].list.Add(r);
                    }
                    else if (dt.Rows[i]["SHB"].ToString().EndsWith("汽机"))
                    {
                        // Only the eight 汽机 fields are blanked here, in the same way as the 锅炉
                        // fields above.
                        r.进汽压力 = "";
                        r.机电负荷 = "";
                        r.抽汽压力 = "";
                        r.排汽压力 = "";
                        r.进汽量 = "";
                        r.排汽量 = "";
                        r.抽汽量 = "";
                        r.排汽温度 = "";
                        // The NR names are the same eight as in the continuing-row branch, so a
                        // field can be filled by whichever row of the unit carries it.
                        switch (dt.Rows[i]["NR"].ToString())
                        {
                            case "进汽压力":
                                r.进汽压力 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("进汽压力", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "机电负荷":
                                r.机电负荷 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("机电负荷", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "抽汽压力":
                                r.抽汽压力 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("抽汽压力", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "排汽压力":
                                r.排汽压力 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("排汽压力", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "进汽量":
                                r.进汽量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("进汽量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "排汽量":
                                r.排汽量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("排汽量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "抽汽量":
                                r.抽汽量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("抽汽量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "排汽温度":
                                r.排汽温度 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("排汽温度", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            default:
                                break;
                        }
                        // Same zero-based numbering as above with a Q prefix, so the second 汽机
                        // unit gets Q1.
                        r.ID = "Q" + c.list[1].list.Count.ToString();
                        c.list[1].list.Add(r);
                    }
                    else
                    {
                        // Rows that fall through to group 2 get their eight fields blanked. This
                        // happens whatever the SHB suffix actually is.
                        r.供水温度 = "";
                        r.室外温度 = "";
                        r.供水压力 = "";
                        r.补水流量 = "";
                        r.供水流量 = "";
                        r.加热器进汽流量 = "";
                        r.城北供汽流量 = "";
                        r.城南供汽流量 = "";
                        switch (dt.Rows[i]["NR"].ToString())
                        {
                            case "供水温度":
                                r.供水温度 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("供水温度", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "室外温度":
                                r.室外温度 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("室外温度", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "供水压力":
                                r.供水压力 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("供水压力", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "补水流量":
                                r.补水流量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("补水流量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "供水流量":
                                r.供水流量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("供水流量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "加热器进汽流量":
                                r.加热器进汽流量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("加热器进汽流量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "城北供汽流量":
                                r.城北供汽流量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("城北供汽流量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            case "城南供汽流量":
                                r.城南供汽流量 = Math.Round(Convert.ToDouble(dt.Rows[i]["LastValue"].ToString()), 3).ToString();
                                r.listIndex.Add(new ReDianChangIndex("城南供汽流量", dt.Rows[i]["SensorID"].ToString()));
                                break;
                            default:
                                break;
                        }
                        // Same zero-based numbering with an R prefix. IDs are unique within a
                        // group, and the prefixes keep them apart across groups.
                        r.ID = "R" + c.list[2].list.Count.ToString();
                        c.list[2].list.Add(r);
                    }
                }
            }
            // Each group's rows keep the order in which their SHB values were first met, which is
            // the query's SHB order.
            return c;
        }
    }
    #endregion
}
