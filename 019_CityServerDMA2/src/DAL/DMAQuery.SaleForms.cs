/*
 * Builds report data for a water network divided into metered areas: usage totals per day or per
 * hour summed over the top-level areas, per-area sales-form JSON, monthly loss rates, alarm lists
 * and the table of the area tree. Most methods build SQL text, run it with
 * DataBaseHelper.ExecuteDataTable on the DMA connection, then filter the returned DataTable in
 * memory with DataTable.Select. Results are wrapped in a Results container: say.errMsg and
 * say.statusCode report a failure, and getMe holds the data. GetAllAreaDailyUseFlow and
 * GetPlanForms also call QueryDMADailyUse, QueryDMATimeFlow and GetStationMount.
 */
using CityServer.DMA2.DataService;
using CityServer.DMA2.DataService.Handler;
using CityServer.DMA2.Model;
using CityServer.DMA2.SupportClasses;
using CityServer.Lawer;
using CityServer.Lawer.SPBS;
using CityWorkFlow;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.DMA2.DAL
{
    public partial class DMAQuery
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, e.g. it's
        /// becomes it''s. A null input comes back as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 每日用量汇总
        /// </summary>
        /// <param name="dayFrom"></param>
        /// <param name="dayTo"></param>
        /// <param name="type">day：天为单位，hour：小时为单位</param>
        /// <returns></returns>
        public System.Collections.Generic.Dictionary<string, double> GetAllAreaDailyUseFlow(string dayFrom, string dayTo, string type)
        {
            // Only one of the two type branches below runs. Any type other than "day" or "hour"
            // returns an empty dictionary.
            List<DailyUseData> useflow = new List<DailyUseData>();
            Dictionary<string, double> res = new Dictionary<string, double>();
            // Holds the keys already set once from query data. The first value for a key
            // overwrites the zero seed, and later values from other areas are added to it.
            // FindIndex searches the list linearly.
            List<string> lDictTime = new List<string>();//检查相同的时段
            string yBmsg;
            if (string.IsNullOrWhiteSpace(type))
            {
                type = "day";
            }

            // Selects only top-level areas (ParentId -1, AreaLevel 1) that are not marked deleted.
            // Their figures are summed into one series.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA2_AREA where ParentId=-1 and AreaLevel=1 and (isDel is null or isDel <>1)", DMA, out yBmsg);
            if (type == "day")
            {
                #region 初始化字典
                // Seeds every day from dayFrom to dayTo inclusive with 0 under a yyyy-MM-dd key,
                // so days with no data still appear. DateTime.Parse throws on text it cannot read.
                DateTime from = DateTime.Parse(dayFrom);
                DateTime to = DateTime.Parse(dayTo);
                for (DateTime date = from; date <= to; date = date.AddDays(1))
                {
                    res[date.ToString("yyyy-MM-dd")] = 0;
                }
                #endregion
                foreach (DataRow dr in dt.Rows)
                {
                    useflow = QueryDMADailyUse(DBTool.ToString(dr["ID"]), dayFrom, dayTo);
                    if (useflow.Count > 0)
                    {
                        // Example: if two areas report 120 and 80 for the same date, the first
                        // sets the key to 120 and the second adds 80, giving 200. A date returned
                        // outside the seeded range is added as a new key.
                        for (int j = 0; j < useflow.Count; j++)
                        {
                            //检查是否添加过此字典项，没有则新增然后赋值，有的话累加赋值
                            if (lDictTime.FindIndex(v => v == useflow[j].date) == -1)
                            {
                                lDictTime.Add(useflow[j].date);
                                res[useflow[j].date] = useflow[j].totalUse;
                            }
                            else
                            {
                                res[useflow[j].date] += useflow[j].totalUse;
                            }
                        }
                    }
                }
            }
            if (type == "hour")
            {
                foreach (DataRow dr in dt.Rows)
                {
                    #region 初始化字典
                    // In hour mode the whole date range is walked again for each area, so
                    // QueryDMATimeFlow is called once per area per day.
                    DateTime from = DateTime.Parse(dayFrom);
                    DateTime to = DateTime.Parse(dayTo);
                    for (DateTime date = from; date <= to; date = date.AddDays(1))
                    {
                        DailyUseData tempData = new DailyUseData();
                        tempData.date = date.ToString("yyyy-MM-dd");
                        Dictionary<string, double> tempDict = QueryDMATimeFlow(DBTool.ToString(dr["ID"]), date.ToString("yyyy-MM-dd"));
                        for (int i = 0; i < 24; i++)
                        {
                            // Builds the key by concatenation instead of the yyyy-MM-dd format
                            // used in day mode. Only the hour goes through PadLeft, so hour 7 ends
                            // the key with " 07:00:00".
                            string time = DBTool.ToString(date.Year) + "-" + DBTool.ToString(date.Month) + "-" + DBTool.ToString(date.Day) + " " + DBTool.ToString(i).PadLeft(2, '0') + ":00:00";
                            //检查是否添加过此字典项，没有则新增然后赋值，有的话累加赋值
                            if (lDictTime.FindIndex(v => v == time) == -1)
                            {
                                lDictTime.Add(time);
                                double tDouble;
                                // QueryDMATimeFlow keys its result by the two-digit hour followed
                                // by 时. An hour missing from it counts as 0, so all 24 hours of
                                // every day get a key.
                                if (tempDict.TryGetValue(DBTool.ToString(i).PadLeft(2, '0') + "时", out tDouble))
                                {
                                    res[time] = tDouble;
                                }
                                else 
                                {
                                    res[time] = 0;
                                }
                            }
                            else 
                            {
                                double tDouble;
                                if (tempDict.TryGetValue(DBTool.ToString(i).PadLeft(2, '0') + "时", out tDouble))
                                {
                                    res[time] += tDouble;
                                }
                                else
                                {
                                    res[time] += 0;
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            return res;
        }

        public List<string> GetChildrenID(List<string> IDs, DataTable dt, string ID)
        {
            // Res is the caller's list itself, not a copy. The IDs found are appended to the list
            // passed in, and that same list is returned.
            List<string> Res = new List<string>();
            Res = IDs;
            // Matches ParentId against ID as text in the in-memory table, without a further query.
            DataRow[] drs = dt.Select("ParentId='" + ID + "'");
            foreach (DataRow dr in drs)
            {
                string IDA = DBTool.ToString(dr["ID"]);
                Res.Add(IDA);
                // Recursing right after each child makes the order depth-first. Example: with A→B,
                // B→C and A→D, calling for A appends B, C, D in the order dt.Select returns the
                // rows.
                Res = GetChildrenID(Res, dt, IDA);
            }
            return Res;
        }

        public Results<string> GetSaleFormsInfo(string name, string year)
        {
            // Produces one JSON string shaped as first-level name → area name → five named arrays.
            // Each array comes from a comma-separated column of the history table.
            Results<string> myRes = new Results<string>();
            try
            {
                // Each comma-separated name becomes a top-level key of the output, even when no
                // rows match it.
                string[] names = name.Split(new char[] { ',' });
                string yBmsg;
                // One query fetches the rows for all requested names. yearTime is compared as text
                // with the year given.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA2_SaleForms_HIS where fisrtAreaName in ('" + string.Join("','", names.Select(n => EscapeSqlLiteral(n))) + "') and yearTime='" + EscapeSqlLiteral(year) + "'", DMA, out yBmsg);
                if (!string.IsNullOrWhiteSpace(yBmsg))
                {
                    myRes.say.errMsg = yBmsg;
                    // Status "0001" marks a query error reported by DataBaseHelper. "0002" below
                    // marks an exception thrown during the work.
                    myRes.say.statusCode = "0001";
                    return myRes;
                }
                JObject res = new JObject();
                foreach (string item in names)
                {
                    // Splits the single result set back into one group of rows per name, in
                    // memory.
                    DataRow[] drs = dt.Select("fisrtAreaName='" + EscapeSqlLiteral(item) + "'");
                    res[item] = new JObject();
                    foreach (DataRow dr in drs)
                    {
                        res[item][DBTool.ToString(dr["areaName"])] = new JObject();
                        JArray items = new JArray();
                        JArray items1 = new JArray();
                        JArray items2 = new JArray();
                        JArray items3 = new JArray();
                        JArray items4 = new JArray();
                        // Values stay strings, one element per comma piece. An empty column value
                        // still gives an array holding one empty string.
                        foreach (var ite in DBTool.ToString(dr["supplyWater"]).Split(new char[] { ',' }))
                        {
                            items.Add(ite);
                        }
                        foreach (var ite in DBTool.ToString(dr["salesWater"]).Split(new char[] { ',' }))
                        {
                            items1.Add(ite);
                        }
                        foreach (var ite in DBTool.ToString(dr["Nrw"]).Split(new char[] { ',' }))
                        {
                            items2.Add(ite);
                        }
                        foreach (var ite in DBTool.ToString(dr["NrwRate"]).Split(new char[] { ',' }))
                        {
                            items3.Add(ite);
                        }
                        foreach (var ite in DBTool.ToString(dr["minMNF"]).Split(new char[] { ',' }))
                        {
                            items4.Add(ite);
                        }
                        JObject tItem = new JObject();
                        tItem["供水量(吨)"] = items;
                        tItem["售水量(吨)"] = items1;
                        tItem["产销差(吨)"] = items2;
                        tItem["产销差率(%)"] = items3;
                        tItem["夜间最小流量最小值(m³/h)"] = items4;
                        // DataRow column lookup ignores case here, so this replaces the empty
                        // object set under the same area key a few lines above.
                        res[item][DBTool.ToString(dr["AreaName"])] = tItem;
                    }
                }
                // getMe receives exactly one element: the whole object serialized as JSON text.
                myRes.getMe.Add(res.ToString());
            }
            catch (Exception excep)
            {

                myRes.say.errMsg = excep.Message;
                myRes.say.statusCode = "0002";
                return myRes;
            }
            return myRes;
        }

        /// <summary>
        /// 获取一级分区名称
        /// </summary>
        public Results<string> GetFisrtLevelAreaName()
        {
            Results<string> myRes = new Results<string>();
            string yBmsg;
            // Unlike the area query in GetAllAreaDailyUseFlow, this one does not require ParentId
            // -1. Every non-deleted area at level 1 is listed.
            DataTable dt=DataBaseHelper.ExecuteDataTable("select AreaName from CIV_DMA2_AREA where AreaLevel=1 and (IsDel<>1 or IsDel is null)",DMA,out yBmsg);
            if (!string.IsNullOrWhiteSpace(yBmsg))
            {
                myRes.say.errMsg = yBmsg;
                myRes.say.statusCode = "0001";
                return myRes;
            }
            foreach (DataRow dr in dt.Rows)
            {
                myRes.getMe.Add(DBTool.ToString(dr["AreaName"]));
            }
            return myRes;
        }

        public Results<saleDepartModal> GetSaleDepartment(string name, string year)
        {
            // For each first-level area, lists per month the share of supplied water that was not
            // billed, as a percent string. When no name is given it also lists the same rate for
            // all areas combined.
            Results<saleDepartModal> myRes = new Results<saleDepartModal>();
            saleDepartModal item = new saleDepartModal();
            List<salesumModal> items = new List<salesumModal>();
            string yBmsg = "";
            // The first day of the next year is the upper bound of the query and of the December
            // range.
            string ddt = DBTool.ToString(DBTool.ToInt(year) + 1);
            // One query loads the balance rows of every first-level area for the whole year.
            // Narrowing to one area happens by area name when the rows are filtered in memory.
            string asql = "select AreaName, 供水总量, 计费计量用水量, 计费未计量用水量, 年月  from CIV_DMA2_AREA_WATER_BALANCE t join CIV_DMA2_AREA t1 on t.AreaID=t1.ID and AreaLevel =1 and (IsDel<>1 or IsDel is null) and 年月 >= '"+EscapeSqlLiteral(year)+"-01-01' and 年月< '" + ddt + "-01-01' order by AreaID,年月 ";
            string asql1 = "select AreaName from CIV_DMA2_AREA where AreaLevel=1 and (IsDel<>1 or IsDel is null)";
            // A name limits the areas listed and also turns off the combined figures further down.
            if (!string.IsNullOrWhiteSpace(name))
            {
                asql1 += " and AreaName = '" + EscapeSqlLiteral(name) + "' ";
            }
            DataTable allArea = DataBaseHelper.ExecuteDataTable(asql1, DMA, out yBmsg);
            DataTable adt = DataBaseHelper.ExecuteDataTable(asql, DMA, out yBmsg);
            if (!string.IsNullOrWhiteSpace(yBmsg))
            {
                myRes.say.errMsg = yBmsg;
                myRes.say.statusCode = "0001";
                return myRes;
            }
            foreach (DataRow temp in allArea.Rows)
            {
                salesumModal arr = new salesumModal();
                arr.areaName = DBTool.ToString(temp["AreaName"]);
                List<string> sale = new List<string>();
                for (int i = 1; i < 13; i++)
                {
                    // Builds a half-open range from the first of month i to the first of the next
                    // month. For December, i + 1 would give month 13, so the bound is replaced by
                    // ddt-01-01.
                    var date1 = year + "-" + DBTool.ToString(i).PadLeft(2, '0') + "-01";
                    var date2 = year + "-" + DBTool.ToString(i + 1).PadLeft(2, '0') + "-01";
                    if (i == 12)
                    {
                        date2 = ddt + "-01-01";
                    }
                    // The bounds go through DateTime.Parse and back to text inside the filter, so
                    // DataTable.Select compares them with the 年月 column as dates.
                    DataRow[] drs = adt.Select(string.Format("AreaName='{0}' and 年月>='{1}' and 年月<'{2}' ", arr.areaName, DateTime.Parse(date1), DateTime.Parse(date2)));
                    if (drs.Count() > 0)
                    {
                        // Each matching row adds its own entry, so a month with two balance rows
                        // adds two entries and the list grows past 12.
                        foreach (DataRow dr in drs)
                        {
                            double su = string.IsNullOrWhiteSpace(DBTool.ToString(dr["供水总量"])) ? 0 : DBTool.ToDouble(dr["供水总量"]);
                            // Billed volume is metered plus unmetered billing. It counts as 0 when
                            // the metered column is blank, even if the unmetered one has a value.
                            double sa = string.IsNullOrWhiteSpace(DBTool.ToString(dr["计费计量用水量"])) ? 0 : DBTool.ToDouble(dr["计费计量用水量"]) + DBTool.ToDouble(dr["计费未计量用水量"]);
                            double re = su - sa;
                            // Example: supply 1000 and billed 850 give 150 / 1000 = 0.15, written
                            // as "15%". A zero supply or zero billed volume gives 0 instead of
                            // dividing.
                            double rew = su == 0 || sa == 0 ? 0 : Math.Round(re / su, 4);
                            sale.Add(DBTool.ToString(rew * 100 + "%"));
                        }
                    }
                    else
                    {
                        // A month with no rows still adds "0%", so each area gets at least 12
                        // entries.
                        sale.Add("0%");
                    }
                }
                arr.sale = sale;
                items.Add(arr);
            }
            List<string> sumOfAll = new List<string>();
            // Combined figures are built only when no name was given. Otherwise sumAll stays an
            // empty list.
            if (string.IsNullOrWhiteSpace(name))
            {
                for (int i = 1; i < 13; i++)
                {
                    double a = 0;
                    double b = 0;
                    var date1 = year + "-" + DBTool.ToString(i).PadLeft(2, '0') + "-01";
                    var date2 = year + "-" + DBTool.ToString(i + 1).PadLeft(2, '0') + "-01";
                    if (i == 12)
                    {
                        date2 = ddt + "-01-01";
                    }
                    // No area filter here: all areas' rows for the month are pooled.
                    DataRow[] drs = adt.Select(string.Format(" 年月>='{0}' and 年月<'{1}' ", DateTime.Parse(date1), DateTime.Parse(date2)));
                    if (drs.Count() > 0)
                    {
                        foreach (DataRow dr in drs)
                        {
                            double su = string.IsNullOrWhiteSpace(DBTool.ToString(dr["供水总量"])) ? 0 : DBTool.ToDouble(dr["供水总量"]);
                            double sa = string.IsNullOrWhiteSpace(DBTool.ToString(dr["计费计量用水量"])) ? 0 : DBTool.ToDouble(dr["计费计量用水量"]) + DBTool.ToDouble(dr["计费未计量用水量"]);
                            b += su;
                            a += sa;
                        }
                        // The rate uses summed volumes, not an average of area rates. Example:
                        // 1000/800 and 500/450 give 250 / 1500 ≈ 0.1667, about "16.67%".
                        double re = b - a;
                        double rew = b == 0 || a == 0 ? 0 : Math.Round(re / b, 4);
                        string res = DBTool.ToString(rew * 100 + "%");
                        sumOfAll.Add(res);
                    }
                    else
                    {
                        sumOfAll.Add("0%");
                    }
                }
            }
            item.sumAll = sumOfAll;
            item.list = items;
            myRes.getMe.Add(item);
            return myRes;
        }



        public Results<saleDepartModal> GetSaleDepartmentOfSelmeNix(string name, string year)
        {
            // Same output as GetSaleDepartment, except that recent months of the current year are
            // reported as "0%". Any exception is caught and returned as status "0001".
            Results<saleDepartModal> myRes = new Results<saleDepartModal>();
            saleDepartModal item = new saleDepartModal();
            List<salesumModal> items = new List<salesumModal>();
            try
            {
                string yBmsg = "";
                string ddt = DBTool.ToString(DBTool.ToInt(year) + 1);
                string asql = "select AreaName, 供水总量, 计费计量用水量, 计费未计量用水量, 年月  from CIV_DMA2_AREA_WATER_BALANCE t join CIV_DMA2_AREA t1 on t.AreaID=t1.ID and AreaLevel =1 and (IsDel<>1 or IsDel is null) and 年月 >= '" + EscapeSqlLiteral(year) + "-01-01' and 年月< '" + ddt + "-01-01' order by AreaID,年月 ";
                string asql1 = "select AreaName from CIV_DMA2_AREA where AreaLevel=1 and (IsDel<>1 or IsDel is null)";
                if (!string.IsNullOrWhiteSpace(name))
                {
                    asql1 += " and AreaName = '" + EscapeSqlLiteral(name) + "' ";
                }
                DataTable allArea = DataBaseHelper.ExecuteDataTable(asql1, DMA, out yBmsg);
                DataTable adt = DataBaseHelper.ExecuteDataTable(asql, DMA, out yBmsg);
                if (!string.IsNullOrWhiteSpace(yBmsg))
                {
                    myRes.say.errMsg = yBmsg;
                    myRes.say.statusCode = "0001";
                    return myRes;
                }
                // Read once, so every area is judged against the same moment.
                DateTime nowd = DateTime.Now;
                foreach (DataRow temp in allArea.Rows)
                {
                    salesumModal arr = new salesumModal();
                    arr.areaName = DBTool.ToString(temp["AreaName"]);
                    List<string> sale = new List<string>();
                    for (int i = 1; i < 13; i++)
                    {
                        // Months of the current year count only once complete and at least 3 days
                        // past. Example: on 2 March only January counts; from 4 March February
                        // counts too. For any other year all 12 months count.
                        bool ifadd = false;
                        if (i < nowd.Month - 1)
                        {
                            ifadd = true;
                        }
                        else
                        {
                            if (i == nowd.Month - 1 && nowd.Day > 3)
                            {
                                ifadd = true;
                            }
                        }
                        if (nowd.Year != DBTool.ToInt(year))
                        {
                            ifadd = true;
                        }
                        var date1 = year + "-" + DBTool.ToString(i).PadLeft(2, '0') + "-01";
                        var date2 = year + "-" + DBTool.ToString(i + 1).PadLeft(2, '0') + "-01";
                        if (i == 12)
                        {
                            date2 = ddt + "-01-01";
                        }
                        DataRow[] drs = adt.Select(string.Format("AreaName='{0}' and 年月>='{1}' and 年月<'{2}' ", arr.areaName, DateTime.Parse(date1), DateTime.Parse(date2)));

                        // A month that does not count adds "0%" even when rows exist.
                        if (drs.Count() > 0 && ifadd)
                        {
                            foreach (DataRow dr in drs)
                            {
                                double su = string.IsNullOrWhiteSpace(DBTool.ToString(dr["供水总量"])) ? 0 : DBTool.ToDouble(dr["供水总量"]);
                                double sa = string.IsNullOrWhiteSpace(DBTool.ToString(dr["计费计量用水量"])) ? 0 : DBTool.ToDouble(dr["计费计量用水量"]) + DBTool.ToDouble(dr["计费未计量用水量"]);
                                double re = su - sa;
                                double rew = su == 0 || sa == 0 ? 0 : Math.Round(re / su, 4);
                                sale.Add(DBTool.ToString(rew * 100 + "%"));
                            }
                        }
                        else
                        {
                            sale.Add("0%");
                        }
                    }
                    arr.sale = sale;
                    items.Add(arr);
                }
                List<string> sumOfAll = new List<string>();
                // The combined figures do not apply the month rule, so they can show a rate where
                // the per-area lists show "0%".
                if (string.IsNullOrWhiteSpace(name))
                {
                    for (int i = 1; i < 13; i++)
                    {

                        double a = 0;
                        double b = 0;
                        var date1 = year + "-" + DBTool.ToString(i).PadLeft(2, '0') + "-01";
                        var date2 = year + "-" + DBTool.ToString(i + 1).PadLeft(2, '0') + "-01";
                        if (i == 12)
                        {
                            date2 = ddt + "-01-01";
                        }
                        DataRow[] drs = adt.Select(string.Format(" 年月>='{0}' and 年月<'{1}' ", DateTime.Parse(date1), DateTime.Parse(date2)));
                        if (drs.Count() > 0)
                        {
                            foreach (DataRow dr in drs)
                            {
                                double su = string.IsNullOrWhiteSpace(DBTool.ToString(dr["供水总量"])) ? 0 : DBTool.ToDouble(dr["供水总量"]);
                                double sa = string.IsNullOrWhiteSpace(DBTool.ToString(dr["计费计量用水量"])) ? 0 : DBTool.ToDouble(dr["计费计量用水量"]) + DBTool.ToDouble(dr["计费未计量用水量"]);
                                b += su;
                                a += sa;
                            }
                            {
                                double re = b - a;
                                double rew = b == 0 || a == 0 ? 0 : Math.Round(re / b, 4);
                                string res = DBTool.ToString(rew * 100 + "%");
                                sumOfAll.Add(res);
                            }
                        }
                        else
                        {
                            sumOfAll.Add("0%");
                        }

                    }
                }
                item.sumAll = sumOfAll;
                item.list = items;
                myRes.getMe.Add(item);

            }
            catch (Exception e)
            {
                myRes.say.errMsg = e.Message;
                myRes.say.statusCode = "0001";
                return myRes;
            }

            return myRes;
        }

        /// <summary>
        /// Merges two alarm sources into one list sorted by time: leakage-index history rows scored
        /// other than A, and night-minimum-flow alarms. Both are limited to state 1 and to
        /// non-deleted DMA areas.
        /// </summary>
        public Results<AlarmForm> GetAlarmFormsInfo(string areaID, string dateFrom, string dateTo)
        {
            Results<AlarmForm> myRes = new Results<AlarmForm>();
            List<AlarmForm> items = new List<AlarmForm>();
            string asql = "select *,t1.AreaName from CIV_DMA2_AREA_STOCKLEAKAGE_INDEX_HIS t join CIV_DMA2_AREA t1 on t.AreaId=t1.ID where t.State=1 and t1.ISDMAArea=1 and t.score!='A' and (t1.IsDel<>1 or t1.IsDel is null)";
            string bsql = "select t.*,t1.AreaName from CIV_DMA2_MNF_ALARM t join CIV_DMA2_AREA t1 on t.AreaID=t1.ID where t.state=1 and t1.ISDMAArea=1 and (t1.IsDel<>1 or t1.IsDel is null)";
            // An areaID, if given, filters both sources.
            if (!string.IsNullOrWhiteSpace(areaID))
            {
                asql += " and t.AreaId='" + EscapeSqlLiteral(areaID) + "'";
                bsql += " and t.AreaID='" + EscapeSqlLiteral(areaID) + "'";
            }
            // Dates filter only when both are given, with BETWEEN, which includes both ends. One
            // date alone is ignored.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                asql += " and t.IndexTime between '" + EscapeSqlLiteral(dateFrom) + "' and '" + EscapeSqlLiteral(dateTo) + "'";
                bsql += " and t.Date between '" + EscapeSqlLiteral(dateFrom) + "' and '" + EscapeSqlLiteral(dateTo) + "'";
            }

            string yBmsg;
            DataTable adt = DataBaseHelper.ExecuteDataTable(asql, DMA, out yBmsg);
            if (!string.IsNullOrWhiteSpace(yBmsg))
            {
                myRes.say.errMsg = yBmsg;
                myRes.say.statusCode = "0001";
                return myRes;
            }
            foreach (DataRow dr in adt.Rows)
            {
                AlarmForm tMode = new AlarmForm();
                tMode.areaName = DBTool.ToString(dr["AreaName"]);
                tMode.alarmTime = DBTool.ToString(dr["IndexTime"]);
                tMode.alarmType = DBTool.ToString(dr["IndexName"]);
                tMode.threshold = DBTool.ToString(dr["BCLimit"]);
                tMode.alarmValue = DBTool.ToString(dr["IndexVal"]);
                items.Add(tMode);
            }
            DataTable bdt = DataBaseHelper.ExecuteDataTable(bsql, DMA, out yBmsg);
            if (!string.IsNullOrWhiteSpace(yBmsg))
            {
                myRes.say.errMsg = yBmsg;
                myRes.say.statusCode = "0001";
                return myRes;
            }
            foreach (DataRow dr in bdt.Rows)
            {
                AlarmForm tMode = new AlarmForm();
                tMode.areaName = DBTool.ToString(dr["AreaName"]);
                tMode.alarmTime = DBTool.ToString(dr["Date"]);
                // The night-flow table has no alarm-name column, so these alarms get a fixed type.
                tMode.alarmType = "夜间最小流量报警";
                tMode.threshold = DBTool.ToString(dr["AreaMNFMax"]);
                tMode.alarmValue = DBTool.ToString(dr["MNF"]);
                items.Add(tMode);
            }
            // Sorting calls DateTime.Parse on every alarmTime, so each IndexTime and Date value
            // must read as a date or the sort throws.
            myRes.getMe = items.OrderBy(t => DateTime.Parse(t.alarmTime)).ToList();
            return myRes;
        }

        public Results<PlanFormModal> GetPlanForms(string name)
        {
            Results<PlanFormModal> myRes = new Results<PlanFormModal>();
            List<PlanFormModal> items = new List<PlanFormModal>();
            string yBmsg = "";
            // Self-joins the area table three times from each root (ParentId -1). Each row is one
            // path root → level 1 → level 2 → level 3, with nulls where the path stops early.
            var aSql = "SELECT a.AreaName 名称,b.AreaName 子分区1,c.AreaName 子分区2 , d.AreaName 子分区3,a.AreaState as aState, b.AreaState as bState, c.AreaState as cState, d.AreaState as dState, a.ID as aID, b.ID as bID, c.ID as cID, d.ID as dID FROM CIV_DMA2_AREA  a left JOIN CIV_DMA2_AREA  b ON a.ID = b.ParentId left JOIN  CIV_DMA2_AREA c ON b.ID = c.ParentId  left JOIN  CIV_DMA2_AREA d ON c.ID = d.ParentId  where a.[ParentId] = -1 ";
            if (!string.IsNullOrWhiteSpace(name))
            {
                aSql += " and a.AreaName = '"+EscapeSqlLiteral(name)+"' ";
            }
            // Only the root's deleted flag is checked. The ordering puts rows with a first-level
            // child ahead of the others.
            aSql += " and (a.IsDel<>1 or a.IsDel is null) order by 子分区1 desc";
            DataTable dt = DataBaseHelper.ExecuteDataTable(aSql, DMA, out yBmsg);
            foreach (DataRow dr in dt.Rows)
            {
                PlanFormModal item = new PlanFormModal();
                item.name = DBTool.ToString(dr["名称"]);
                item.children1 = DBTool.ToString(dr["子分区1"]);
                item.children2 = DBTool.ToString(dr["子分区2"]);
                item.children3 = DBTool.ToString(dr["子分区3"]);
                string aState = DBTool.ToString(dr["aState"]);
                string bState = DBTool.ToString(dr["bState"]);
                string cState = DBTool.ToString(dr["cState"]);
                string dState = DBTool.ToString(dr["dState"]);
                // State and ID come from the deepest non-blank level of the row. Example: a path
                // with only a root and one child takes bState and bID.
                string nowState = !string.IsNullOrWhiteSpace(dState) ? dState : !string.IsNullOrWhiteSpace(cState) ? cState : !string.IsNullOrWhiteSpace(bState) ? bState : aState;
                item.areaState = nowState;

                string aID = DBTool.ToString(dr["aID"]);
                string bID = DBTool.ToString(dr["bID"]);
                string cID = DBTool.ToString(dr["cID"]);
                string dID = DBTool.ToString(dr["dID"]);
                string areaID = !string.IsNullOrWhiteSpace(dID) ? dID : !string.IsNullOrWhiteSpace(cID) ? cID : !string.IsNullOrWhiteSpace(bID) ? bID : aID;
                List<string> sensor = new List<string>();
                // Sensor names come from GetStationMount for that deepest area only, with an empty
                // second argument.
                foreach (var ite in GetStationMount(areaID, "").getMe)
                {
                    sensor.Add(ite.name);
                }
                string allit = string.Join(",", sensor);
                // Joins the names and splits them again on commas, so names that themselves hold
                // commas are split apart. Distinct then removes repeated pieces.
                item.sensor = string.Join(",", allit.Split(new char[] { ',' }).Distinct().ToArray());
                items.Add(item);
            }
            myRes.getMe = items;
            return myRes;
        }
    }
}
