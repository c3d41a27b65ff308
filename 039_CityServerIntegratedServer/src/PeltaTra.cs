/*
 * Serves city gas dashboard queries. Each public method builds a SQL string, runs it through
 * DataBaseHelper.ExecuteDataTable and maps the DataTable rows into lists or result wrappers.
 * Caller text is placed in the SQL only after EscapeSql doubles its single quotes. Two error
 * styles exist side by side. The lookup methods return either a list of strings or the error text,
 * typed as object. The others set a status code and message on a ProductResults or Results
 * wrapper. GetGasVolume and GetGasVolumeAndIncome share a pattern that folds consecutive rows with
 * the same key into one parent item, and no state is kept between calls.
 */
using CityServer.Lawer;
using Newtonsoft.Json;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.IntegratedServer {
    using System.ServiceModel;

    /// <summary>
    /// 城市燃气接口及数据处理逻辑
    /// </summary>
    public static partial class PeltaTra {
        //获取区域公司
        public static object GetCompanyList() {
            List<string> lstName = new List<string>();
            string sql = "select areaName from [WaterAreaType]";
            string err = "";
            DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql, out err);
            // When the helper reports an error, its text is returned in place of the list, so
            // callers must test whether the result is a string or a List<string>.
            if (!string.IsNullOrEmpty(err)) {
                return err;
            }
            else {
                try {
                    // Convert.ToString turns a DBNull areaName into an empty string, so such rows
                    // stay in the list as empty entries.
                    foreach (DataRow row in dt.Rows) {
                        lstName.Add(Convert.ToString(row["areaName"]));
                    }
                    return lstName;
                }
                catch (Exception e) {
                    err = e.Message;
                    return err;
                }
            }
        }

        /// <summary>
        /// 近三年用气总量趋势图表
        /// </summary>
        /// <param name="company">公司</param>
        /// <param name="nature">用气性质</param>
        /// <returns></returns>
        public static object GetGasVolume(string company, string nature) {
            ProductResults<GasVolume> results = new ProductResults<GasVolume>();
            string dberro = "";
            string sqlcondition = "";
            // 日常下查询的是近三年的所有数据
            //年份
            string Year, Year1, Year2;
            // The three year strings are the current calendar year and the two before it: for year
            // N they are N, N-1 and N-2. They come from DateTime formatting, which is why they are
            // joined into the SQL without EscapeSql.
            Year = DateTime.Now.ToString("yyyy");
            Year1 = DateTime.Now.AddYears(-1).ToString("yyyy");
            Year2 = DateTime.Now.AddYears(-2).ToString("yyyy");
            // With a company, the query returns that area's rows one per ReadDate. Without one,
            // the inner query's rows are summed per ReadDate across all areas, so the result has
            // no AreaName column.
            if (!string.IsNullOrEmpty(company)) {
                //公司是具体条件
                sqlcondition = @" select sumVolume,AreaName,ReadDate
                  from WaterSumVolume
                  where (convert(varchar(4),ReadDate,120) = '" + Year + @"' 
                  or convert(varchar(4),ReadDate,120) = '" + Year1 + @"' 
                  or convert(varchar(4),ReadDate,120) = '" + Year2 + @"')
                  and AreaName = '" + EscapeSql(company) + @"'
                  and 用水性质 = '" + EscapeSql(nature) + @"'
                  order by ReadDate";
            }
            else {
                // 公司为空，查询所有公司
                sqlcondition = @" select  sum(sumVolume) sumVolume,ReadDate 
                  from(
                  select sumVolume,AreaName,ReadDate
                  from WaterSumVolume
                  where (convert(varchar(4),ReadDate,120) = '" + Year + @"'
                  or convert(varchar(4),ReadDate,120) = '" + Year1 + @"' 
                  or convert(varchar(4),ReadDate,120) = '" + Year2 + @"')
                  and 用水性质 = '" + EscapeSql(nature) + @"')t
                  group by t.ReadDate";
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(sqlcondition, out dberro);
            if (!string.IsNullOrWhiteSpace(dberro)) {
                results.success = false;
                results.statusCode = "-1003";
                results.errMsg = dberro;
                return results;
            }

            // Holds the year of the previous row. Because it starts empty, the first row always
            // opens a new GasVolume.
            string Years = "";
            foreach (DataRow row in dt.Rows) {
                GasVolume gasVolume = new GasVolume();
                // The year is the first four characters of ReadDate's string form, so the date
                // text must start with the year.
                string Year_ = row["ReadDate"].ToString().Substring(0, 4);
                // Only consecutive rows are merged. Rows with years A, A, B give two GasVolume
                // entries, the first holding two items; a later A after B would open a third
                // entry.
                if (Year_ == Years) {
                    gasVolume = results.data[results.data.Count - 1];
                }
                else {
                    gasVolume.year = DBTool.ToString(row["ReadDate"]).Substring(0, 4);
                    results.data.Add(gasVolume);
                }

                // The year entry was already added above, so a year whose rows all lack ReadDate
                // or sumVolume still appears with an empty item list.
                if (!string.IsNullOrEmpty(DBTool.ToString(row["ReadDate"])) && !string.IsNullOrEmpty(DBTool.ToString(row["sumVolume"]))) {
                    GasItem gasItem = new GasItem();
                    gasVolume.data.Add(gasItem);
                    gasItem.time = DBTool.ToString(row["ReadDate"]);
                    gasItem.sumVolume = DBTool.ToString(row["sumVolume"]);
                }
                Years = Year_;
            }
            // Success is reported even when no rows matched, in which case data holds no entries.
            results.success = true;
            return results;
        }

        /// <summary>
        /// 获取燃气性质比例
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public static Results<NatureData> GetGasNatureProportion(string year) {
            string statusCode = "0000";
            string errMsg = "";
            string sql = "";
            Results<NatureData> results = new Results<NatureData>();
            List<NatureData> lstNatures = new List<NatureData>();
            try {
                // Totals the volume per WaterNature for the requested year, largest total first.
                sql = @"select sum(sumVolume) sumVolume,WaterNature FROM [WaterVolumeAndIncome] 
                  where CONVERT(varchar(4),ReadDate) = '" + EscapeSql(year) + @"' 
                  group by WaterNature
                  order by sumVolume desc";
                DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                foreach (DataRow dr in dt.Rows) {
                    NatureData naData = new NatureData();
                    // Rows with a NULL nature are dropped, so their volume appears in no share.
                    if (dr["WaterNature"] != DBNull.Value) {
                        naData.name = DBTool.ToString(dr["WaterNature"]);
                        // A fractional sum is rounded by Convert.ToInt32 to the nearest integer,
                        // with ties going to the even number, so 12.5 becomes 12.
                        naData.value = Convert.ToInt32(dr["sumVolume"]);
                        lstNatures.Add(naData);
                    }
                }
            }
            catch (Exception e) {
                // Any exception returns "-202" with getMe left as the wrapper was constructed,
                // discarding rows already mapped.
                results.say.errMsg = e.Message;
                results.say.statusCode = "-202";
                return results;
            }
            // The status keeps its initial value here, and any error text the helper gave goes out
            // in errMsg beside it.
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = lstNatures;
            return results;
        }

        /// <summary>
        /// 获取燃气报警信息
        /// </summary>
        /// <param name="year"></param>
        /// <returns></returns>
        public static Results<AlarmDatas> GetGasAlarmInfos(string year) {
            string statusCode = "0000";
            string errMsg = "";
            string sql = "";
            Results<AlarmDatas> results = new Results<AlarmDatas>();
            List<AlarmDatas> lstNatures = new List<AlarmDatas>();
            try {
                sql = @"select ReadDate,AreaName,xiaoqu,sumVolume,sumVolumeLastMonth,sumVolumeLastYearM,avgVolLastY from WaterSumVolume
                        where convert(varchar(4),ReadDate,120) = '" + EscapeSql(year) + @"' and 用水性质 = '工商'";
                DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                foreach (DataRow dr in dt.Rows) {
                    AlarmDatas naData = new AlarmDatas();
                    // The month label is ReadDate formatted as year and month, so rows for
                    // different days of one month share a label.
                    naData.month = Convert.ToDateTime(dr["ReadDate"]).ToString("yyyy-MM");
                    naData.company = DBTool.ToString(dr["AreaName"]);
                    naData.areaId = DBTool.ToString(dr["xiaoqu"]);
                    // Each of the four volume columns maps DBNull to 0, so a missing reading
                    // becomes zero instead of reaching Convert.ToInt32 as DBNull.
                    if (dr["sumVolume"] == DBNull.Value) {
                        naData.sumVolume = Convert.ToInt32(0);
                    }
                    else {
                        naData.sumVolume = Convert.ToInt32(dr["sumVolume"]);
                    }
                    if (dr["sumVolumeLastMonth"] == DBNull.Value) {
                        naData.sumVolumeLastMonth = Convert.ToInt32(0);
                    }
                    else {
                        naData.sumVolumeLastMonth = Convert.ToInt32(dr["sumVolumeLastMonth"]);
                    }
                    if (dr["sumVolumeLastYearM"] == DBNull.Value) {
                        naData.sumVolumeLastYearM = Convert.ToInt32(0);
                    }
                    else {
                        naData.sumVolumeLastYearM = Convert.ToInt32(dr["sumVolumeLastYearM"]);
                    }
                    if (dr["avgVolLastY"] == DBNull.Value) {
                        naData.avgVolLastY = Convert.ToInt32(0);
                    }
                    else {
                        naData.avgVolLastY = Convert.ToInt32(dr["avgVolLastY"]);
                    }
                    // Every row is kept, including ones whose volumes were all NULL.
                    lstNatures.Add(naData);
                }
            }
            catch (Exception e) {
                results.say.errMsg = e.Message;
                results.say.statusCode = "-202";
                return results;
            }
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe = lstNatures;
            return results;
        }

        /// <summary>
        /// 获取燃气性质类型
        /// </summary>
        /// <returns></returns>
        public static object GetWaterNatureType() {
            List<string> lstName = new List<string>();
            string sql = "select WaterNature from [WaterNatureType]";
            string err = "";
            // Same contract as GetCompanyList: the error text or a List<string> of nature names,
            // as object.
            DataTable dt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql, out err);
            if (!string.IsNullOrEmpty(err)) {
                return err;
            }
            else {
                try {
                    foreach (DataRow row in dt.Rows) {
                        lstName.Add(Convert.ToString(row["WaterNature"]));
                    }
                    return lstName;
                }
                catch (Exception e) {
                    err = e.Message;
                    return err;
                }
            }
        }

        /// <summary>
        /// 获取统计用户数
        /// </summary>
        /// <param name="time">时间：年月</param>
        /// <returns></returns>
        public static object GetNewUsers(string time) {
            string statusCode = "0000";
            string errMsg = "";
            string sql = "";
            Results<NatureUser> results = new Results<NatureUser>();
            List<NatureUser> lstNaUser = new List<NatureUser>();
            // Runs one query for the nature types, then one count query per type, so N types cost
            // N+1 database calls.
            try {
                sql = @"select WaterNature from [WaterNatureType]";
                DataTable natures = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                // A failure listing the types ends the call with "-1001" before any counting.
                if (!string.IsNullOrEmpty(errMsg)) {
                    results.say.errMsg = errMsg;
                    results.say.statusCode = "-1001";
                    return results;
                }
                foreach (DataRow natureName in natures.Rows) {
                    NatureUser natrueUser = new NatureUser();
                    // Natures stored as NULL are skipped and produce no entry.
                    if (natureName["WaterNature"] != DBNull.Value) {
                        natrueUser.name = DBTool.ToString(natureName["WaterNature"]);
                        // Both sides are cut to the first seven characters of style 120, year and
                        // month, so any day in the given month matches.
                        sql = @"SELECT count(*) counts FROM [WaterMeterInfo]
                                where CONVERT(varchar(7),OpenAccountDate,120) = CONVERT(varchar(7),convert(datetime,'" + EscapeSql(time) + @"'),120)
                                and WaterNature = '" + EscapeSql(natrueUser.name) + @"'";
                        DataTable user = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                        // A failure on any single count ends the whole call with "-1002" and drops
                        // the counts gathered so far.
                        if (!string.IsNullOrEmpty(errMsg)) {
                            results.say.errMsg = errMsg;
                            results.say.statusCode = "-1002";
                            return results;
                        }
                        // count(*) yields exactly one row, so value is set once. A nature with no
                        // new meters gets 0.
                        foreach (DataRow count in user.Rows) {
                            natrueUser.value = Convert.ToInt32(count["counts"]);
                        }
                        lstNaUser.Add(natrueUser);
                    }
                }
            }
            catch (Exception e) {
                results.say.errMsg = e.Message;
                results.say.statusCode = "-202";
                return results;
            }
            results.say.statusCode = statusCode;
            // The error text from the last count query is passed on here.
            results.say.errMsg = errMsg;
            results.getMe = lstNaUser;
            return results;
        }

        /// <summary>
        /// 根据年月获取所有企业的用气量和用气收入
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static object GetGasVolumeAndIncome(string date) {
            ProductResults<GasWaterSupplyItem> results = new ProductResults<GasWaterSupplyItem>();
            string dberro = "";
            string sqlcondition = "";

            // ReadDate must equal the given text exactly. Ordering by AreaName puts each area's
            // rows next to each other, which the folding below needs.
            sqlcondition = "select * from WaterVolumeAndIncome where ReadDate = '" + EscapeSql(date) + "' order by AreaName";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sqlcondition, out dberro);
            if (!string.IsNullOrWhiteSpace(dberro)) {
                results.success = false;
                results.statusCode = "-1003";
                results.errMsg = dberro;
                return results;
            }

            // Holds the previous row's area name. It works like the year key in GetGasVolume: a
            // new area opens a GasWaterSupplyItem, and a repeated area adds to the last one.
            string areaName_ = "";
            foreach (DataRow row in dt.Rows) {
                GasWaterSupplyItem gasSupply = new GasWaterSupplyItem();
                string areaName = row["AreaName"].ToString();
                if (areaName == areaName_) {
                    gasSupply = results.data[results.data.Count - 1];
                }
                else {
                    gasSupply.areaName = DBTool.ToString(row["AreaName"]);
                    results.data.Add(gasSupply);
                }

                // An item is added only when nature, volume and actual charge are all non-empty.
                // An area whose rows all fail this check still appears with no items.
                if (!string.IsNullOrEmpty(DBTool.ToString(row["WaterNature"])) && !string.IsNullOrEmpty(DBTool.ToString(row["sumVolume"])) && !string.IsNullOrEmpty(DBTool.ToString(row["sumActualCharge"]))) {
                    ValueItem gasItem = new ValueItem();
                    gasSupply.data.Add(gasItem);
                    gasItem.gasNature = DBTool.ToString(row["WaterNature"]);
                    gasItem.sumVolume = DBTool.ToString(row["sumVolume"]);
                    gasItem.sumActualCharge = DBTool.ToString(row["sumActualCharge"]);
                }
                areaName_ = areaName;
            }
            results.success = true;
            return results;

        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value) {
            // Doubles every single quote, so O'Neil becomes O''Neil, which SQL Server reads as one
            // quote inside the literal. Null is passed through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
